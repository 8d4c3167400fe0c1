/*
 * Runs the chest reward sequence. OpenUI shuffles the popup points, clones one hidden goods icon
 * per reward at those points, and prepares a star effect with a sound player for the bag.
 * PopupRewardIcon throws an icon from the centre along a five-point arc to its point, and
 * FloatMotion then keeps it drifting. CollectReward shrinks each shown icon, flies a trail effect
 * into the bag and then calls the completion delegate. TreasureHuntExpUp animates the exp bar
 * through level-ups, and ClosedUI destroys the icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WelbeDex.Classes.Utility;
using WelbeDex.Classes.DataDesc.Serialize;


public class UI_ChestEventView : BaseUIView {
    public GameObject ClickChestUI;
    public UITexture ClickCountNum;
    //-button node id:932400005

	public GameObject RewardTemple;	
	//-button node id:932400006
	public Transform[] RewardsPoints;	
	public Transform BagIcon;	

    /// <summary>
    /// Sound player on mEnterBagEffect. If the effect has none, one is added with a Custom trigger.
    /// It is played once for each reward that enters the bag.
    /// </summary>
    private UtilPlaySound mEnterBagSoundPlayer = null;
    
    private GameObject mEnterBagEffect = null;

    private GameObject mChestOpenEffect = null;

    /// <summary>
    /// Cloned reward icons in goods order; a list index is the rewardIdx that PopupRewardIcon
    /// takes. OpenUI fills the list and ClosedUI empties it.
    /// </summary>
    private List<GameObject> mRewards = new List<GameObject>();

    public GameObject TreasureHuntLvUpWnd;
    public UISlider TreasureHuntExpSlider;
    public UILabel TreasureHuntLv;
    public UISprite LvUpIcon;
    public UILabel AddTreasureHuntExpTips;
    public GameObject TreasureHuntLvUpTips;
    public GameObject AddExpAnimationWnd;
    public GameObject LvUpRelatedTips;
    public GameObject FrontGroundCollider;

    /// <summary>
    /// The level label uses the first color for the starting level and switches to the second once
    /// a level-up occurs.
    /// </summary>
    private Color YellowLvLabelColor = new Color(246f / 255, 237f / 255, 202f / 255);
    private Color GreenLvLabelColor = new Color(0, 234f / 255 , 79f / 255);

    public void OpenUI(Goods[] goods)
    {
        ClickCountNum.gameObject.SetActive(false);
        AddTreasureHuntExpTips.gameObject.SetActive(false);

        TreasureHuntLvUpTips.SetActive(false);
        
        // 重置点位
        ResetRewardPoint();
        
        // Each icon's depth is 10 above the previous one (10, 20, 30 and so on), so later rewards
        // draw over earlier ones.
        int baseDepth = 10;
        for (int i = 0; i < goods.Length; i++)
        {
            GameObject icon = GameObject.Instantiate(RewardTemple.gameObject) as GameObject;
            icon.SetActive(true);
            icon.transform.parent = RewardTemple.transform.parent;
            UI_Goods_Element script = icon.GetComponent<UI_Goods_Element>();
            script.SetValue(goods[i], true);
            icon.name = goods[i].Idx.ToString();
            // When there are more rewards than points, each extra icon takes a randomly chosen
            // point plus a random offset of about 30 units on each axis.
            if (i >= RewardsPoints.Length)
            {
                icon.transform.localPosition = RewardsPoints[UnityEngine.Random.Range(0, RewardsPoints.Length - 1)].transform.localPosition + Vector3.up * UnityEngine.Random.Range(-30, 30) + Vector3.right * UnityEngine.Random.Range(-30, 30);
            }
            else
            {
                icon.transform.localPosition = RewardsPoints[i].localPosition;
            }
            icon.transform.localScale = Vector3.one;
            GUIBridge.ChangeWidgetDepth(icon, baseDepth);
            baseDepth += 10;
            icon.SetActive(false);
            mRewards.Add(icon);
        }
        BagIcon.gameObject.SetActive(false);

        // 初始化进入背包的特效
        mEnterBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_star");
        // A failed spawn is replaced by an empty named object. Later parenting, SetActive and
        // sound calls still get a target.
        if (mEnterBagEffect == null)
        {
            mEnterBagEffect = new GameObject("ERROR_Fx_ui_star");
        }

        mEnterBagEffect.SetActive(false);

        mEnterBagSoundPlayer = mEnterBagEffect.GetComponent<UtilPlaySound>();
        if (mEnterBagSoundPlayer == null)
        {
            mEnterBagSoundPlayer = mEnterBagEffect.AddComponent<UtilPlaySound>();
            mEnterBagSoundPlayer.trigger = UtilPlaySound.Trigger.Custom;
        }
        
        ClickChestUI.SetActive(true);

        TreasureHuntLvUpWnd.SetActive(false);

        base.OpenUI();
    }

    /// <summary>
    /// Destroys every reward clone and clears the list so the next OpenUI starts empty. The base
    /// close always gets a 1 second delay, whatever delay is passed in.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        for (int i = 0; i < mRewards.Count; ++i)
        {
            GameObject.Destroy(mRewards[i]);
            mRewards[i] = null;
        }
        
        mRewards.Clear();

        gameObject.SetActive(false);
        
        base.ClosedUI(1.0f);
    }

    // 重置奖励弹出点位置
    private void ResetRewardPoint()
    {
        // Shuffles positions among the existing points. Random draws, with repeats dropped, build
        // part of the order, and a sweep then appends the positions never drawn. For example, with
        // 4 points, draws 2, 2, 0, 3 give p2, p0, p3, and the sweep adds p1. Positions are
        // compared by value.
        int length = RewardsPoints.Length;

        int randomNum = 0;

        Vector3[] points = new Vector3[length];

        //随机己有奖励点位置赋值给新数组
        List<Vector3> newPoints = new List<Vector3>();
        for (int i = 0; i < length; i++)
        {
            randomNum = UnityEngine.Random.Range(0, length);
            if (!newPoints.Contains(RewardsPoints[randomNum].localPosition))
            {
                newPoints.Add(RewardsPoints[randomNum].localPosition);
            }            
        }

        //所有奖励点遍历，检测不在新数组中的坐标，插入新数组
        for (int i = 0; i < length; i++)
        {
            if (!newPoints.Contains(RewardsPoints[i].localPosition))
            {
                newPoints.Add(RewardsPoints[i].localPosition);
            }
        }

        //坐标新数组赋值给弹出点
        for (int i = 0; i < length; i++)
        {
            RewardsPoints[i].localPosition = newPoints[i];
        }
    }

    // 更新剩余点击次数
    public void UpdateRemainClickNum(int remainClickNum)
    {
        // Frees the previous count texture before the asynchronous load assigns the new one. The
        // texture name is a fixed prefix plus the remaining count.
        if (ClickCountNum.mainTexture != null)
        {
            Destroy(ClickCountNum.mainTexture);
        }

        ClickCountNum.gameObject.SetActive(remainClickNum > 0);
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_UI_Adventure, "yuyuenengliang" + remainClickNum,
            (tex) =>
            {
                if (tex != null)
                {
                    ClickCountNum.mainTexture = tex;
                }
            });
    }

    public void HideClickTips()
    {
        ClickCountNum.gameObject.SetActive(false);
    }

    //奖励点
    public void PopupAllRewards()
    {
        for (int i = 0; i < mRewards.Count; ++i)
        {
            PopupRewardIcon(i);
        }
    }

    /// <summary>
    /// Throws one icon from the local origin to its stored position while it scales up from zero
    /// over 0.3 s. The arc's apex lies at half the end x, at GetParabolaHeight of half the absolute
    /// x. For example, end x = -200 gives an apex at x -100 with height -0.0025*100*100 + 2*100 =
    /// 175.
    /// </summary>
    public void PopupRewardIcon(int rewardIdx)
    {
        float oriX = Mathf.Abs(mRewards[rewardIdx].transform.localPosition.x);

        Vector3 heightParabola = Vector3.zero;
        Vector3 endPos = mRewards[rewardIdx].transform.localPosition;

        heightParabola.x = endPos.x * 0.5f;
        heightParabola.y = GetParabolaHeight(oriX * 0.5f);

        // The icon snaps to the origin only after endPos has been captured.
        mRewards[rewardIdx].transform.localPosition = Vector3.zero;

        mRewards[rewardIdx].SetActive(true);
        // Stops tweens already running on the icon so a repeated popup starts clean.
        iTween.Stop(mRewards[rewardIdx]);

        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.zero);
        scaleParam.Add("easetype", iTween.EaseType.easeOutSine);
        scaleParam.Add("time", 0.3f);

        iTween.ScaleFrom(mRewards[rewardIdx], scaleParam);

        float parabolaTime = 0.5f;

        // The path runs through the origin, a point halfway to the apex at half height, the apex,
        // a point halfway from the apex to the end at half height, and the end.
        Vector3[] arrivalPath = new Vector3[] { 
            Vector3.zero,
            new Vector3(0 + heightParabola.x * 0.5f, heightParabola.y * 0.5f),
            heightParabola,
            new Vector3(heightParabola.x + (endPos.x - heightParabola.x) * 0.5f, heightParabola.y * 0.5f),
            endPos
        };

        Hashtable moveParam = new Hashtable();
        moveParam.Add("path", arrivalPath);
        moveParam.Add("movetopath", false);
        moveParam.Add("islocal", true);
        moveParam.Add("easetype", iTween.EaseType.easeOutInSine);
        moveParam.Add("time", parabolaTime);
        
        iTween.MoveTo(mRewards[rewardIdx], moveParam);
        
        // A second move starts once the arc finishes, settles on endPos over 0.1 s, and then calls
        // FloatMotion on this object with the icon.
        Hashtable floatParam = new Hashtable();
        floatParam.Add("position", endPos);
        floatParam.Add("islocal", true);
        floatParam.Add("delay", parabolaTime);
        floatParam.Add("time", 0.1f);
        floatParam.Add("oncomplete", "FloatMotion");
        floatParam.Add("oncompletetarget", this.gameObject);
        floatParam.Add("oncompleteparams", mRewards[rewardIdx].gameObject);

        iTween.MoveTo(mRewards[rewardIdx], floatParam);
    }

    /// <summary>
    /// Random.Range(1, 5) returns 1 to 4, picking one of four 20-unit directions. The icon then
    /// ping-pongs between its position and that offset on a 3 second leg until its tweens are
    /// stopped.
    /// </summary>
    private void FloatMotion(GameObject floatObj)
    {
        iTween.Stop(floatObj);
        Vector3 offset = Vector3.zero;

        int rand = UnityEngine.Random.Range(1, 5);
        switch (rand)
        {
            case 1:
                offset = Vector3.up * 20;
                break;
            case 2:
                offset = Vector3.left * 20;
                break;
            case 3:
                offset = Vector3.down * 20;
                break;
            case 4:
                offset = Vector3.right * 20;
                break;
            default:
                offset = Vector3.zero;
                break;
        }

        Vector3[] floatPath = new Vector3[] { floatObj.transform.localPosition, floatObj.transform.localPosition + offset };
        Hashtable floatParam = new Hashtable();
        floatParam.Add("path", floatPath);
        floatParam.Add("time", 3);
        floatParam.Add("islocal", true);
        floatParam.Add("movetopath", false);
        floatParam.Add("loopType", iTween.LoopType.pingPong);
        floatParam.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(floatObj, floatParam);
    }

    /// <summary>
    /// Downward parabola h = -0.0025*d*d + 2*d. It peaks at d = 400 with h = 400 and falls back to
    /// 0 at d = 800.
    /// </summary>
    public static float GetParabolaHeight(float parabolaHorizontalDistance)
    {
        float height = 0.0f;

        float upConst = -0.0025f;
        float maxHeight = 2f;

        height = upConst * parabolaHorizontalDistance * parabolaHorizontalDistance + maxHeight * parabolaHorizontalDistance;
        return height;
    }

    /// <summary>
    /// Coroutine that waits delayTime and then handles shown rewards one at a time. Each icon
    /// shrinks over 0.1 s, and a trail effect flies from it to the bag through a randomly offset
    /// midpoint over 0.18 s. Halfway through the flight, the bag star shows, the sound plays and
    /// the bag gets a punch-scale.
    /// </summary>
    public IEnumerator CollectReward(GameObject chestObj, float delayTime, CompleteCollectionRewards completeCollectionDelegate)
    {
        yield return new WaitForSeconds(delayTime);

        // The star effect moves under the bag once per collection and is then switched on for each
        // reward.
        mEnterBagEffect.transform.parent = BagIcon;
        mEnterBagEffect.transform.localPosition = Vector3.zero;
        float rewardScaleTime = 0.1f;
        float rewardEffectFlyTime = 0.18f;
        float flyPathRandomOffsetX = 0;
        float flyPathRandomOffsetY = 0;
        float randomRange = 0.3f;
        Vector3 midFlyPathPoint = Vector3.zero;

        // bag active
        BagIcon.gameObject.SetActive(true);
        for (int i = 0; i < mRewards.Count; ++i)
        {
            // Icons that were never popped stay inactive and are skipped.
            if (!mRewards[i].activeSelf)
            {
                continue;
            }

            iTween.ScaleTo(mRewards[i], Vector3.zero, rewardScaleTime);

            yield return new WaitForSeconds(rewardScaleTime);

            GameObject flyToBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
            if (flyToBagEffect == null)
            {
                flyToBagEffect = new GameObject("ERROR_Fx_ui_trail");
            }

            flyToBagEffect.SetActive(false);
            // The trail shares the icons' parent, so the icon's local position places it in the
            // same space.
            flyToBagEffect.transform.parent = mRewards[0].transform.parent;
            flyToBagEffect.transform.localScale = Vector3.one;
            flyToBagEffect.transform.localPosition = mRewards[i].transform.localPosition;
            flyToBagEffect.SetActive(true);
            flyPathRandomOffsetX = UnityEngine.Random.Range(-randomRange, randomRange);
            flyPathRandomOffsetY = UnityEngine.Random.Range(-randomRange, randomRange);
            // The midpoint is in world space and is offset by up to 0.3 on each axis, so each
            // trail curves a little differently.
            midFlyPathPoint = (flyToBagEffect.transform.position + BagIcon.position) * 0.5f;
            midFlyPathPoint += Vector3.right * flyPathRandomOffsetX + Vector3.up * flyPathRandomOffsetY;

            Vector3[] flyPath = new Vector3[3];
            flyPath[0] = flyToBagEffect.transform.position;
            flyPath[1] = midFlyPathPoint;
            flyPath[2] = BagIcon.position;

            Hashtable moveParam = new Hashtable();
            moveParam.Add("path", flyPath);
            moveParam.Add("time", rewardEffectFlyTime);
            moveParam.Add("easetype", iTween.EaseType.easeOutQuad);
            moveParam.Add("oncomplete", "FlyEffectComplete");
            moveParam.Add("oncompletetarget", this.gameObject);
            moveParam.Add("oncompleteparams", flyToBagEffect);

            iTween.MoveTo(flyToBagEffect.gameObject, moveParam);

            yield return new WaitForSeconds(rewardEffectFlyTime * 0.5f);

            // Destroyed two seconds later. FlyEffectComplete hides it earlier, when its move ends.
            Destroy(flyToBagEffect, 2f);
            flyToBagEffect = null;

            mEnterBagEffect.gameObject.SetActive(true);
            mEnterBagSoundPlayer.Play();

            iTween.PunchScale(BagIcon.gameObject, Vector3.one * 1.2f, 0.1f);
        }

        mEnterBagEffect.gameObject.SetActive(false);
        yield return new WaitForSeconds(rewardEffectFlyTime);

        BagIcon.gameObject.SetActive(false);

        // Runs only after every reward has flown and the bag icon is hidden again.
        completeCollectionDelegate();
    }

    private void FlyEffectComplete(GameObject flyToBagEffect)
    {
        if (flyToBagEffect != null)
        {
            flyToBagEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine that scales in the exp window, waits 0.5 s, then raises the slider by
    /// Time.deltaTime per frame, about one full bar per second. Each level before the new one fills
    /// to 1, then the bar resets, the level increments and the label turns green. The last level
    /// fills only to finalExpRatio. For example, Lv3 to Lv5 with a final ratio of 0.4 fills to 1
    /// twice, then to 0.4.
    /// </summary>
    public IEnumerator TreasureHuntExpUp(int treasureHuntLv, int treasureHuntNewLv, float oriExpRatio, float finalExpRatio, int addExp, UIEventListener.VoidDelegate _OnExitGameDelegate)
    {
        int oriLv = treasureHuntLv;
        float delayCloseUI = 0.3f;
        
        // With no level-up, the target is finalExpRatio straight away.
        float expRatio = treasureHuntLv < treasureHuntNewLv ? 1 : finalExpRatio;
        // The exit handler is attached now, but its collider stays inactive until the animation
        // ends, so the click works only afterwards.
        UIEventListener.Get(FrontGroundCollider).onClick = _OnExitGameDelegate;
        TreasureHuntLv.text = "Lv" + treasureHuntLv;
        TreasureHuntLv.color = YellowLvLabelColor;
        AddTreasureHuntExpTips.text = LTLocalization.Get(920330004, new string[] { addExp.ToString() });
        TreasureHuntExpSlider.value = oriExpRatio;
        AddTreasureHuntExpTips.gameObject.SetActive(false);
        TreasureHuntLvUpTips.SetActive(false);
        LvUpIcon.gameObject.SetActive(false);
        LvUpRelatedTips.SetActive(false);
        FrontGroundCollider.SetActive(false);
        TreasureHuntLvUpWnd.SetActive(true);
        AddExpAnimationWnd.SetActive(true);
        Hashtable expSliderScaleParam = new Hashtable();
        expSliderScaleParam.Add("scale", Vector3.one * 3);
        expSliderScaleParam.Add("time", 0.3f);
        expSliderScaleParam.Add("easetype", iTween.EaseType.easeOutBack);
        iTween.ScaleFrom(AddExpAnimationWnd, expSliderScaleParam);
        yield return new WaitForSeconds(0.5f);
        AddTreasureHuntExpTips.gameObject.SetActive(true);
        // The break ends the loop once the bar has filled at the new level. If the starting level
        // is already above the new one, the loop is skipped.
        while (treasureHuntLv <= treasureHuntNewLv)
        {
            while (TreasureHuntExpSlider.value < expRatio)
            {
                // The value can pass expRatio by up to one frame's delta.
                TreasureHuntExpSlider.value += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            if (treasureHuntLv < treasureHuntNewLv)
            {
                treasureHuntLv++;
                TreasureHuntLvUpTips.SetActive(true);
                LvUpIcon.gameObject.SetActive(true);
                TreasureHuntLv.text = "Lv" + treasureHuntLv;
                TreasureHuntLv.color = GreenLvLabelColor;
                TreasureHuntExpSlider.value = 0;
                expRatio = treasureHuntLv < treasureHuntNewLv ? 1 : finalExpRatio;
                Hashtable expTipsScaleParam = new Hashtable();
                expTipsScaleParam.Add("scale", Vector3.one * 3);
                expTipsScaleParam.Add("time", 0.3f);
                expTipsScaleParam.Add("easetype", iTween.EaseType.easeOutBack);
                iTween.ScaleFrom(TreasureHuntLvUpTips, expTipsScaleParam);
                Hashtable lvTipsScaleParam = new Hashtable();
                lvTipsScaleParam.Add("scale", Vector3.one * 3);
                lvTipsScaleParam.Add("time", 0.3f);
                lvTipsScaleParam.Add("easetype", iTween.EaseType.easeOutBack);
                iTween.ScaleFrom(TreasureHuntLv.gameObject, lvTipsScaleParam);
            }
            else if (treasureHuntLv == treasureHuntNewLv)
            {
                break;
            }
        }
        yield return new WaitForSeconds(delayCloseUI);
        LvUpRelatedTips.SetActive(true);
        FrontGroundCollider.SetActive(true);
    }
}
