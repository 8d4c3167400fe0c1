/*
 * Drives an event settlement screen in two stages: a chest-reward sequence and an experience-bar
 * sequence. OpenChest clones one goods element per item and parks each clone at a shuffled landing
 * point. PopupAllRewards then throws each clone out from the origin along an arc. Each arc ends by
 * calling FloatMotion through iTween, which counts down the remaining rewards and shows the
 * receive button at zero. The click runs _CollectReward, which flies each reward into the bag,
 * destroys them and invokes the stored callback. SettleGameExp animates the level bar and destroys
 * the bag effect, so it has to follow the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_EventSettlement_Logic : MonoBehaviour
{
    private UI_EventSettlement_View mView;

    /// <summary>
    /// Completion callback given to OpenChest, invoked with null after every reward has been
    /// collected and destroyed.
    /// </summary>
    private UIEventListener.VoidDelegate mCompleteAnimCB;
    /// <summary>
    /// Sound player on the star effect's own object, played once per reward that reaches the bag.
    /// </summary>
    private UtilPlaySound mEnterBagSoundPlayer;
    /// <summary>
    /// Star effect shown at the bag as rewards arrive; created once in Awake and hidden until the
    /// first arrival.
    /// </summary>
    private GameObject mEnterBagEffect;

    private List<GameObject> mRewards = new List<GameObject>(); //所有掉落物,动画完成后释放内存
     //没做完动画的掉落物个数,初始值等于所有掉落物个数,每做完一个掉落物动画,该数值减1,减至0时出领取按钮

    private int mRemainsRewardsCount;

    protected void Awake()
    {
        mView = gameObject.GetComponent<UI_EventSettlement_View>();
        // A bare placeholder replaces a null effect, so the later SetActive, reparenting and
        // component calls still have an object to work on.
        mEnterBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_star");

        if (mEnterBagEffect == null)
            mEnterBagEffect = new GameObject("ERROR_Fx_ui_star");

        mEnterBagEffect.SetActive(false);
        mEnterBagSoundPlayer = mEnterBagEffect.GetComponent<UtilPlaySound>();

        // The component is added only when missing and is set to the Custom trigger;
        // _CollectReward calls Play on it explicitly.
        if (mEnterBagSoundPlayer == null)
        {
            mEnterBagSoundPlayer = mEnterBagEffect.AddComponent<UtilPlaySound>();
            mEnterBagSoundPlayer.trigger = UtilPlaySound.Trigger.Custom;
        }
    }

    /// <summary>
    /// 箱子掉落物品
    /// </summary>
    /// <param name="goods"></param>
    public void OpenChest(List<Goods> goods, UIEventListener.VoidDelegate completeCB)
    {
        // The button stays hidden until every reward has finished its arc, and its click handler
        // is rebound on every call.
        mView.ReceiveRewardsBtn.SetActive(false);
        mCompleteAnimCB = completeCB;
        UIEventListener.Get(mView.ReceiveRewardsBtn).onClick = _OnReceiveRewardDelegate;

        // Shuffles the landing points before any clone reads them.
        ResetRewardPoint();

        // Template for cloning; if it cannot be opened, a tip is shown and the method returns with
        // the button hidden and no rewards created.
        GameObject itemElementPrefab = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);

        if(itemElementPrefab == null)
        {         
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620034), null, false);
            return;
        }

        // Depth starts at 10 and rises by 10 per item, so later rewards draw above earlier ones:
        // the third item gets depth 30.
        int depth = 10;
        GameObject itemElement = null;
        UI_Goods_Element uiGoodsElement = null;

        for (int i = 0; i < goods.Count; i++ )
        {
            itemElement = GameObject.Instantiate(itemElementPrefab) as GameObject;

            itemElement.SetActive(true);
            uiGoodsElement = itemElement.GetComponent<UI_Goods_Element>();
            uiGoodsElement.SetValue(goods[i], true);
            uiGoodsElement.Name.MakePixelPerfect();

            // Clones share the landing points' parent, so positions copied from RewardsPoint apply
            // directly as local positions.
            itemElement.transform.parent = mView.RewardsPoint[0].transform.parent;

            itemElement.name = goods[i].Idx.ToString();

            itemElement.transform.localScale = Vector3.one;

            // The first RewardsPoint.Length items take distinct points in order; further items
            // reuse a random point, so with 5 points and 7 goods, items 5 and 6 overlap earlier
            // ones.
            if (i < mView.RewardsPoint.Length)
            {
                itemElement.transform.localPosition = mView.RewardsPoint[i].localPosition;
            }
            else
            {
                itemElement.transform.localPosition = mView.RewardsPoint[UnityEngine.Random.Range(0, mView.RewardsPoint.Length)].localPosition;
            }

            if (uiGoodsElement.CountLabel != null)
            {
                uiGoodsElement.CountLabel.color = Color.yellow;
                uiGoodsElement.CountLabel.effectStyle = UILabel.Effect.Outline8;
                uiGoodsElement.CountLabel.effectDistance = Vector2.one * 1.5f;
            }

            if (uiGoodsElement.Name != null)
            {
                uiGoodsElement.Name.color = Color.white;
                uiGoodsElement.Name.effectStyle = UILabel.Effect.Outline8;
                uiGoodsElement.Name.effectColor = Color.black;
                // Places the name label 55 units below the icon.
                uiGoodsElement.Name.transform.localPosition = Vector3.down * 55f;
            }

            GUIBridge.ChangeWidgetDepth(itemElement, depth);
            depth += 10;

            // Hidden until PopupRewardIcon moves it to the origin and activates it.
            itemElement.SetActive(false);

            mRewards.Add(itemElement);
        }

        // The counter equals the number of clones; FloatMotion decrements it once per reward.
        mRemainsRewardsCount = mRewards.Count;

        // With no goods, FloatMotion is never called to reach zero, so the button is shown at
        // once.
        if (mRemainsRewardsCount == 0)
            mView.ReceiveRewardsBtn.SetActive(true);

        if (itemElementPrefab != null)
        {
            itemElementPrefab.SetActive(false);
            // The template served only as a clone source and is destroyed once all copies exist.
            GameObject.Destroy(itemElementPrefab);
            itemElementPrefab = null;
        }

        // All arcs start in the same frame, so the rewards fly out together.
        PopupAllRewards();
    }

    /// <summary>
    /// 通过随机设置掉落物位置域下标的关系,打乱掉落物落地点的顺序
    /// </summary>
    private void ResetRewardPoint()
    {
        // Draws rewardsPointCount random indices, keeping each position the first time it is
        // drawn, then appends undrawn positions in original order. Example with points A, B, C:
        // draws 2, 2, 0 give [C, A], then B is appended, giving [C, A, B].
        int rewardsPointCount = mView.RewardsPoint.Length;
        int rewardsPointRandomIdx = 0; //随机数产生的下标
        List<Vector3> newRewardsPointPos = new List<Vector3>();//新落地点的位置

        //设置随机落地点
        for (int i = 0; i < rewardsPointCount; i++)
        {
            rewardsPointRandomIdx = UnityEngine.Random.Range(0, rewardsPointCount);

            if (!newRewardsPointPos.Contains(mView.RewardsPoint[rewardsPointRandomIdx].localPosition))
            {
                newRewardsPointPos.Add(mView.RewardsPoint[rewardsPointRandomIdx].localPosition);
            }
        }

        for (int i = 0; i < rewardsPointCount; i++)
        {
            if (!newRewardsPointPos.Contains(mView.RewardsPoint[i].localPosition))//如果有丢失的落地点,则添加进去
            {
                newRewardsPointPos.Add(mView.RewardsPoint[i].localPosition);
            }
        }

        // Writes the shuffled positions back onto the view's transforms, so the new layout also
        // becomes the starting order for the next call.
        for (int i = 0; i < rewardsPointCount; i++)
        {
            mView.RewardsPoint[i].localPosition = newRewardsPointPos[i];
        }
    }

    public void PopupAllRewards()
    {
        for (int i = 0; i < mRewards.Count; i++)
        {
            PopupRewardIcon(i);
        }
    }

    /// <summary>
    /// 宝箱掉落
    /// </summary>
    /// <param name="rewardIdx"></param>
    private void PopupRewardIcon(int rewardIdx)
    {
        //x偏移
        float offsetX = Mathf.Abs(mRewards[rewardIdx].transform.localPosition.x);
        // The arc's peak sits halfway along x, at the parabola height for half the horizontal
        // distance. For an end point at x = -200, the peak is at x = -100 with height
        // GetParabolaHeight(100) = -25 + 200 = 175.
        Vector3 middlePosition = Vector3.zero;
        Vector3 endPosition = mRewards[rewardIdx].transform.localPosition;

        middlePosition.x = endPosition.x * 0.5f;
        middlePosition.y = GetParabolaHeight(offsetX * 0.5f);

        // The reward starts from the parent's local origin; any tween still running on it is
        // stopped first.
        mRewards[rewardIdx].transform.localPosition = Vector3.zero;
        mRewards[rewardIdx].SetActive(true);
        iTween.Stop(mRewards[rewardIdx]);

        Hashtable ht0 = new Hashtable();
        ht0.Add("scale", Vector3.zero);
        ht0.Add("easetype", iTween.EaseType.easeOutSine);
        ht0.Add("time", 0.3f);

        // Grows from zero to its set scale over 0.3 s while it moves.
        iTween.ScaleFrom(mRewards[rewardIdx], ht0);

        float uiMoveTime = 0.5f;

        // Five points: origin, halfway to the peak, the peak, halfway down on the far side, and
        // the landing point; the second and fourth points sit at half the peak height.
        Vector3[] path = new Vector3[] { new Vector3(0, 0, 0),
                                         new Vector3(middlePosition.x * 0.5f, middlePosition.y * 0.5f, 0),        
                                         new Vector3(middlePosition.x, middlePosition.y, 0),
                                         new Vector3(middlePosition.x + (endPosition.x - middlePosition.x) * 0.5f, middlePosition.y * 0.5f, 0),
                                         endPosition
                                       };

        Hashtable ht = new Hashtable();
        ht.Add("path", path);
        ht.Add("movetopath", false);
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutInSine);
        ht.Add("time", uiMoveTime);

        // Follows the path in local space over 0.5 s without turning to face the direction of
        // travel.
        iTween.MoveTo(mRewards[rewardIdx], ht);

        // A second MoveTo, delayed until the path ends, settles on the end point over 0.1 s and
        // then calls FloatMotion on this object with the reward. The method is named by string, so
        // renaming FloatMotion breaks the chain and the receive button never appears.
        Hashtable completeHt = new Hashtable();
        completeHt.Add("position", endPosition);
        completeHt.Add("islocal", true);
        completeHt.Add("delay", uiMoveTime);
        completeHt.Add("time", 0.1f);
        completeHt.Add("oncomplete", "FloatMotion");
        completeHt.Add("oncompletetarget", this.gameObject);
        completeHt.Add("oncompleteparams", mRewards[rewardIdx]);
        iTween.MoveTo(mRewards[rewardIdx], completeHt);
    }

    /// <summary>
    /// 奖励物品上下浮动效果
    /// </summary>
    /// <param name="floatObj"></param>
    private void FloatMotion(GameObject floatObj)
    {
        // Stops the settling tween before starting the looping float.
        iTween.Stop(floatObj);

        Vector3 randomOffset = Vector3.zero;

        // Range with integer bounds excludes the upper bound, so only 1 to 4 are drawn.
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1:
                {
                    randomOffset = Vector3.up * 20;
                    break;
                }
            case 2:
                {
                    randomOffset = Vector3.left * 20;
                    break;
                }
            case 3:
                {
                    randomOffset = Vector3.down * 20;
                    break;
                }
            case 4:
                {
                    randomOffset = Vector3.right * 20;
                    break;
                }
            default:
                {
                    randomOffset = Vector3.zero;
                    break;
                }
        }

        // Moves 20 units in one direction and back, ping-ponging every 3 s until _CollectReward
        // stops it.
        Vector3[] path = new Vector3[2];
        path[0] = floatObj.transform.localPosition;
        path[1] = floatObj.transform.localPosition + randomOffset;

        Hashtable ht = new Hashtable();
        ht.Add("path", path);
        ht.Add("time", 3);
        ht.Add("islocal", true);
        ht.Add("movetopath", false);
        ht.Add("loopType", iTween.LoopType.pingPong);
        ht.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(floatObj, ht);

        //每做完一个掉落物,该值减1,减至0时,出现领取按钮
        mRemainsRewardsCount--;

        if (mRemainsRewardsCount == 0)
        {
            mView.ReceiveRewardsBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Evaluates y = -0.0025x² + 2x, which is 0 at x = 0, peaks at 400 when x = 400 and returns to
    /// 0 at x = 800. Beyond that the result is negative, so rewards more than 1600 units off-centre
    /// arc below the origin.
    /// </summary>
    private float GetParabolaHeight(float parabolaHorizontalDistance)
    {
        float parabolaVerticalHeight = 0;

        float a = -0.0025f;
        float b = 2f;

        parabolaVerticalHeight = a * parabolaHorizontalDistance * parabolaHorizontalDistance + b * parabolaHorizontalDistance;

        return parabolaVerticalHeight;
    }

    private void _OnReceiveRewardDelegate(GameObject btn)
    {
        // Hiding the button first keeps a second click from starting another collection.
        mView.ReceiveRewardsBtn.SetActive(false);

        StartCoroutine(_CollectReward());
    }

    private IEnumerator _CollectReward()
    {
        // Parents the star effect to the bag and centres it there before any reward arrives.
        mEnterBagEffect.transform.parent = mView.Bag.transform;
        mEnterBagEffect.transform.localPosition = Vector3.zero;

        float rewardScaleTime = 0.1f;
        float rewardEffectFlyTime = 0.18f;

        float flyPathRandomOffsetX = 0;
        float flyPathRandomOffsetY = 0;
        float randomRange = 0.3f;
        Vector3 midFlyPathPoint = Vector3.zero;

        mView.ReceiveRewardsBtn.SetActive(false);
        mView.Bag.SetActive(true);

        // Rewards are collected one at a time. Each takes 0.1 s of shrinking plus 0.09 s of flight
        // before the next starts, so five rewards take about 0.95 s.
        for (int i = 0; i < mRewards.Count; i++)
        {
            // Inactive rewards are skipped.
            if (!mRewards[i].activeSelf)
                continue;

            iTween.Stop(mRewards[i].gameObject);
            iTween.ScaleTo(mRewards[i], Vector3.zero, rewardScaleTime);
            yield return new WaitForSeconds(rewardScaleTime);

            GameObject flyToBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");

            if (flyToBagEffect == null)
                flyToBagEffect = new GameObject("ERROR_Fx_ui_trail");

            flyToBagEffect.SetActive(false);
            // The trail starts at the reward's local position under the shared reward parent; its
            // world position then feeds the flight path.
            flyToBagEffect.transform.parent = mRewards[0].transform.parent;
            flyToBagEffect.transform.localScale = Vector3.one;
            flyToBagEffect.transform.localPosition = mRewards[i].transform.localPosition;
            flyToBagEffect.SetActive(true);

            flyPathRandomOffsetX = UnityEngine.Random.Range(-randomRange, randomRange);
            flyPathRandomOffsetY = UnityEngine.Random.Range(-randomRange, randomRange);

            // The middle path point is the world-space midpoint between trail and bag, shifted by
            // up to 0.3 on each axis to vary the curve.
            midFlyPathPoint = (flyToBagEffect.transform.position + mView.Bag.transform.position) * 0.5f;
            midFlyPathPoint += (Vector3.right * flyPathRandomOffsetX + Vector3.up * flyPathRandomOffsetY); //设置飞行路径随机的抛物线

            Vector3[] flyPath = new Vector3[3]
                                    {  flyToBagEffect.transform.position,
                                       midFlyPathPoint, 
                                       mView.Bag.transform.position 
                                    };    
                                     

            Hashtable moveParam = new Hashtable();
            moveParam.Add("path", flyPath);
            moveParam.Add("time", rewardEffectFlyTime);
            moveParam.Add("easetype", iTween.EaseType.easeOutQuad);

            iTween.MoveTo(flyToBagEffect.gameObject, moveParam);

            // Waits only half of the 0.18 s flight, then schedules the trail's destruction 0.18 s
            // later, after it has reached the bag.
            yield return new WaitForSeconds(rewardEffectFlyTime * 0.5f);
            GameObject.Destroy(flyToBagEffect, rewardEffectFlyTime);
            flyToBagEffect = null;

            // Each arrival shows the star effect, plays its sound and punches the bag's scale.
            mEnterBagEffect.gameObject.SetActive(true);
            mEnterBagSoundPlayer.Play();
            iTween.PunchScale(mView.Bag.gameObject, Vector3.one * 1.2f, 0.1f);
        }

        mEnterBagEffect.gameObject.SetActive(false);
        mView.Bag.SetActive(false);

        // After a 1 s pause, every reward object is destroyed, the list is replaced and the
        // callback runs with null.
        yield return new WaitForSeconds(1.0f);

        if (mRewards != null)
        {
            for (int i = 0; i < mRewards.Count; i++)
            {
                Destroy(mRewards[i]);
                mRewards[i] = null;
            }
        }

        mRewards = new List<GameObject>();

        if (mCompleteAnimCB != null)
        {
            mCompleteAnimCB(null);
        }
    }

    public void SettleGameExp(int oriLv, float oriPercent, int newLv, float newPercent, int addExp, int length, BaseEvent.EType eventType, UIEventListener.VoidDelegate exitDelegate)
    {
        // Destroys the bag star effect, so _CollectReward cannot run correctly after this call.
        if (mEnterBagEffect != null)
        {
            Destroy(mEnterBagEffect);
            mEnterBagEffect = null;
        }

        // The exit button gets the caller's delegate but stays hidden until _AddExpAnim finishes.
        UIEventListener.Get(mView.ExitBtn).onClick = exitDelegate;
        mView.ExitBtn.SetActive(false);
        // The level bar starts at triple size and shrinks back to normal over 0.35 s.
        mView.LevelExp.transform.localScale = Vector3.one * 3;

        Hashtable scaleHt = new Hashtable();
        scaleHt.Add("scale", Vector3.one);
        scaleHt.Add("time", 0.35f);
        iTween.ScaleTo(mView.LevelExp.gameObject, scaleHt);

        mView.LvInfo.text = LTLocalization.Get(920000007, new object[] { oriLv });
        mView.LevelExp.value = oriPercent;

        StartCoroutine(_AddExpAnim(oriLv, oriPercent, newLv, newPercent, addExp, length, eventType));
    }

    private IEnumerator _AddExpAnim(int oriLv, float oriPercent, int newLv, float newPercent, int addExp, int length, BaseEvent.EType eventType)
    {
        yield return new WaitForSeconds(0.5f);

        // The fill target is a full bar while a level-up is still pending, and newPercent on the
        // final level. For oriLv 3 and newLv 5, the bar fills to 1, resets as level 4, fills to 1,
        // resets as level 5, then fills to newPercent and stops.
        float expRatio = oriLv < newLv ? 1 : newPercent;
        int curLv = oriLv;

        // If newLv is below oriLv, the loop body never runs and the bar stays at oriPercent.
        while (curLv <= newLv)
        {
            while (mView.LevelExp.value < expRatio)
            {
                // Adds the frame's deltaTime, so filling from empty to full takes about one
                // second; the value can overshoot the target by one frame's step.
                mView.LevelExp.value += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            // The level-up icon shows after a fill only when another level follows.
            mView.LvUpIcon.SetActive(curLv < newLv);

            if (curLv < newLv)
            {
                curLv += 1;
                mView.LvInfo.text = LTLocalization.Get(920000007, new object[] { curLv });
                mView.LevelExp.value = 0;
                expRatio = curLv < newLv ? 1 : newPercent;
            }
            else if (curLv == newLv)
            {
                break;
            }
        }

        // Level-up tips appear only if at least one level was gained; their text includes length.
        mView.LvUpTips.SetActive(oriLv < newLv);

        if (oriLv < newLv)
        {
            if (mView.LvUpDsc != null)
            {
                mView.LvUpDsc.text = LTLocalization.Get(920450016, new object[] { length.ToString() });
            }

            mView.LvUpTips.transform.localScale = Vector3.one * 3;
            Hashtable ht = new Hashtable();
            ht.Add("scale", Vector3.one);
            ht.Add("time", 0.35f);
            iTween.ScaleTo(mView.LvUpTips.gameObject, ht);
        }

        // For any other event type, the AddExp text is left unchanged but the label is still
        // shown.
        if (eventType == BaseEvent.EType.NORMAL_GAME)
        {
            mView.AddExp.text = LTLocalization.Get(920450018, new object[] { addExp.ToString() });
        }
        else if (eventType == BaseEvent.EType.CHALLENGE_BOSS_GAME)
        {
            mView.AddExp.text = LTLocalization.Get(920770026, new object[] { addExp.ToString() });
        }
        mView.AddExp.gameObject.SetActive(true);

        float delayCloseUI = 0.5f;

        // The exit button appears 0.5 s after the experience text.
        yield return new WaitForSeconds(delayCloseUI);
        mView.ExitBtn.SetActive(true);
    }

    private void OnDestroy()
    {
        // The sound player lives on the star effect's own object, so both branches release that
        // same object.
        if (mEnterBagEffect != null)
        {
            mEnterBagEffect.SetActive(false);
            Destroy(mEnterBagEffect);
            mEnterBagEffect = null;
        }

        if (mEnterBagSoundPlayer != null)
        {
            mEnterBagSoundPlayer.gameObject.SetActive(false);
            Destroy(mEnterBagSoundPlayer.gameObject);
            mEnterBagSoundPlayer = null;
        }
    }
}
