/*
 * Runs the screen for a bat-shooting event on top of its view component. OpenUI fetches the view,
 * adds the settlement and weapon components, wires the buttons, fills the heart icons and starts
 * the level intro coroutine; when that coroutine ends it fires the caller's callback and enables
 * shooting. During play the caller updates hearts and bolt counts, fires through ShootBot and
 * spawns flying targets with CreateBat. GameWin or GameFail builds the accumulated chest row and
 * animates the result panel in. TryContinue clears it and replays the intro, while EnterSettlement
 * arms chest clicks that Update turns into raycast hits until OpenChest disarms them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// Game values such as HP, bolt counts, levels and chest lists arrive as arguments from the caller,
/// and progress goes back through the VoidDelegate callbacks the caller passes in.
/// </summary>
public class UI_ShootBatEvent_Logic : BaseUIView
{
    public enum CrossbowState
    {
        SingleBolt = 0,
        SevenBolt,
    }

    private UI_ShootBatEvent_View mView;

    /// <summary>
    /// Sprite names for the heart icons: the full name marks remaining life and the empty name
    /// marks lost life.
    /// </summary>
    private string mFullHeartIcon = "xin1";
    private string mEmptyHeartIcon = "xin2";

    /// <summary>
    /// Seven z-axis rotations paired by index with mSevenBoltAdjust: six run from -45 to 45 degrees
    /// in 15-degree steps, skipping 0, and the centre bolt comes last.
    /// </summary>
    private UnityEngine.Vector3[] mSevenBoltRotation = new Vector3[]{Vector3.forward * -45f, Vector3.forward * -30f, Vector3.forward * -15f,
                Vector3.forward * 15f, Vector3.forward * 30f, Vector3.forward * 45f, Vector3.forward * 0f};
    /// <summary>
    /// Offsets matched index by index with mSevenBoltRotation. Index 0, the -45 degree bolt, shifts
    /// by (105, -42), and the last, centre entry does not move.
    /// </summary>
    private Vector3[] mSevenBoltAdjust = new Vector3[]{new Vector3(105f, -42f, 0f), new Vector3(71f, -22f, 0f), new Vector3(38f, -4f, 0f),
            new Vector3(-40f, -2f, 0f), new Vector3(-75f, -19f, 0f), new Vector3(-108f, -42f, 0f), Vector3.zero};

    private Vector3 mBoltTargetPos;

    /// <summary>
    /// Chest widgets in the accumulated row. GameWin and GameFail fill it, EnterSettlement adds
    /// colliders, and TryContinue or GiveUpRewards empties it.
    /// </summary>
    private List<UI_GameEvent_Chest> mAccumulativeChest;
    /// <summary>
    /// Preview chest for the next level; only GameWin replaces it, and it destroys the previous one
    /// first.
    /// </summary>
    private UI_GameEvent_Chest mNextChest;
    /// <summary>
    /// A raycast hit counts as a chest click in Update only when the hit object's name contains
    /// this substring.
    /// </summary>
    private string mRewardChestName = "RewardChest";

    /// <summary>
    /// OpenUI, TryContinue and ResumeGame each set this just before starting their coroutine, which
    /// calls it with null when it finishes.
    /// </summary>
    private UIEventListener.VoidDelegate mCompleteAnimCB;
    private UIEventListener.VoidDelegate mCompleteReceiveRewardCB;
    private UIEventListener.VoidDelegate mExitGameCB;

    /// <summary>
    /// Gates the raycast in Update; EnterSettlement sets it true and OpenChest sets it back to
    /// false.
    /// </summary>
    private bool mChestClickState = false;
    private RaycastHit mRayHit;
    private int mRemainsRewardsCount;
    private UIEventListener.VoidDelegate mClickChestDelegate;

    /// <summary>
    /// GameWin and GameFail reset this to the chest count, and Update lowers it on chest hits,
    /// clamped at zero.
    /// </summary>
    private int mRemainUnopenChest;

    private UI_EventSettlement_Logic mEventSettlement;

    private UI_ShootBatEvent_Weapon_Logic mWeapon;

    private List<GameObject> mRewards=new List<GameObject>();
    /// <summary>
    /// Heart count from the last InitHP call. The HP refresh loops index HPIcon up to this value,
    /// so it must not exceed HPIcon.Length.
    /// </summary>
    private int mTotalHp;
    /// <summary>
    /// One entry for ShowRule; each entry becomes one row cloned from the rule template.
    /// </summary>
    public struct RuleInfo
    {
        public UI_ShootBatEvent_Bat.BatType BatType;
        public string Name;
        public string Desc;
        public string Effect;
        public int Index;
    }

    /// <summary>
    /// mView must be fetched first because every later step reads it. mWeapon must exist before
    /// _BeginAnimation reaches ActiveShootBtn, which happens about 2.6 s after the coroutine
    /// starts.
    /// </summary>
    public void OpenUI(int oriHp, int shootTimes, UI_ShootBatEvent_Weapon_Logic.WeaponType oriWeaponType,
        UIEventListener.VoidDelegate checkRuleDelegate, UIEventListener.VoidDelegate continueGameDelegate, UIEventListener.VoidDelegate shootDelegate, UIEventListener.VoidDelegate completePrepareAnimCB)
    {
        mView = this.gameObject.GetComponent<UI_ShootBatEvent_View>();

        mEventSettlement = mView.SettlementView.gameObject.AddComponent<UI_EventSettlement_Logic>();

        UIEventListener.Get(mView.CheckRuleBtn).onClick = checkRuleDelegate;
        UIEventListener.Get(mView.ContinueGameBtn).onClick = continueGameDelegate;

        mAccumulativeChest = new List<UI_GameEvent_Chest>();
        mChestClickState = false;

        mWeapon = mView.Weapon.gameObject.AddComponent<UI_ShootBatEvent_Weapon_Logic>();
        mWeapon.OpenUI(shootDelegate, shootTimes, oriWeaponType);

        InitHP(oriHp);

        mCompleteAnimCB = completePrepareAnimCB;

        // The intro always shows level 1 here; TryContinue passes the real level.
        StartCoroutine(_BeginAnimation(1));

        // Spawned at most once per component. It is parented under RewardSettlementParent, so it
        // shows and hides with that panel.
        if (mLight == null)
        {
            mLight = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_bianfuxiangzi_lightgroup_prefab", "bianfuxiangzi_lightgroup_prefab", mView.RewardSettlementParent.transform);
            if (mLight != null)
            {
                mLight.transform.localPosition = new Vector3(0f, 0f, -941f);
            }
        }

        base.OpenUI();
    }

    public override void ClosedUI(float delayTime = 1f)
    {
        // Deactivates the object at once, then passes the delay on to the base class.
        this.gameObject.SetActive(false);
        base.ClosedUI(delayTime);
    }

    protected override void Update()
    {
        if (mChestClickState)
        {
            // GetMouseButton is true on every frame the button stays down, so the delegate can
            // fire on several consecutive frames. The ray comes from the UI camera through the
            // cursor and reaches 5 units.
            if (Input.GetMouseButton(0) && Physics.Raycast(GUIBridge.Instance.UICamera.ScreenPointToRay(Input.mousePosition),out mRayHit,5f))
            {
                if (mRayHit.collider.gameObject.name.Contains(mRewardChestName))
                {
                    if (mClickChestDelegate != null)
                    {
                        mClickChestDelegate(mRayHit.collider.gameObject);
                    }

                    // Max keeps the count at zero or above, however many hits arrive.
                    mRemainUnopenChest = Mathf.Max(0, mRemainUnopenChest - 1);
                }
            }
        }

        base.Update();
    }

    /// <summary>
    /// Shows the first hp icons as full hearts, hides the rest, then repositions the parent so
    /// hidden icons leave no gap. For example, hp 3 with 5 icons shows indices 0-2 as full and
    /// hides 3-4. An hp above the icon count shows every icon.
    /// </summary>
    private void InitHP(int hp)
    {
        mTotalHp = hp;

        for (int i = 0; i < mView.HPIcon.Length; i++)
        {
            if (i >= hp)
            {
                mView.HPIcon[i].gameObject.SetActive(false);
            }
            else
            {
                mView.HPIcon[i].gameObject.SetActive(true);
                mView.HPIcon[i].spriteName = this.mFullHeartIcon;
            }
        }

        mView.HPIconParent.Reposition();
    }

    /// <summary>
    /// Over the mTotalHp icons, icon i is full when i &lt; newHP and empty otherwise. For example,
    /// with mTotalHp 5 and newHP 2, icons 0-1 are full and 2-4 are empty.
    /// </summary>
    public void DecreaseHP(int oriHP, int newHP)
    {
        for (int i = 0; i < mTotalHp; i++)
        {
            // (newHP - 1) >= i is the same test as i < newHP, so a newHP of 0 or less empties
            // every icon.
            if ((newHP - 1) >= i)
            {
                mView.HPIcon[i].spriteName = this.mFullHeartIcon;
            }
            else
            {
                mView.HPIcon[i].spriteName = this.mEmptyHeartIcon;
            }
        }
    }

    /// <summary>
    /// Same per-icon rule as DecreaseHP, so both give identical hearts for the same newHP.
    /// </summary>
    public void AddHP(int oriHP, int newHP)
    {
        for (int i = 0; i < mTotalHp; i++)
        {
            if ((newHP - 1) >= i)
            {
                mView.HPIcon[i].spriteName = this.mFullHeartIcon;
            }
            else
            {
                mView.HPIcon[i].spriteName = this.mEmptyHeartIcon;
            }
        }
    }

    /// <summary>
    /// Same full/empty rule, taking the HP count directly.
    /// </summary>
    private void UpdateHP(int hp)
    {
        for (int i = 0; i < mTotalHp; i++)
        {
            if ((hp - 1) >= i)
            {
                mView.HPIcon[i].spriteName = this.mFullHeartIcon;
            }
            else
            {
                mView.HPIcon[i].spriteName = this.mEmptyHeartIcon;
            }
        }
    }

    public void UpdateBoltNum(int shootTimes)
    {
        mWeapon.UpdateRemainTimes(shootTimes);
    }

    /// <summary>
    /// The weapon fires with the remaining count and the next weapon type, and the bolt object it
    /// creates is handed back to the caller.
    /// </summary>
    public GameObject ShootBot(int remainShootTimes, UI_ShootBatEvent_Weapon_Logic.WeaponType nextWeaponType, UIEventListener.VoidDelegate completeShootCb)
    {
        GameObject bolt = mWeapon.Shoot(remainShootTimes, nextWeaponType, completeShootCb);

        return bolt;
    }

    /// <summary>
    /// Spawns a target of the given type at a random point on a random side, shows a short-lived
    /// appear tip beside it, and tweens it 1000 units horizontally. batSpeed needs at least two
    /// entries, giving the speed range.
    /// </summary>
    public UI_ShootBatEvent_Bat CreateBat(UI_ShootBatEvent_Bat.BatType batType ,int[] batSpeed)
    {
        // The integer Random.Range excludes its maximum, so this yields 0 or 1, cast to the first
        // two BatFlyDirection values.
        UI_ShootBatEvent_Bat.BatFlyDirection direction = (UI_ShootBatEvent_Bat.BatFlyDirection)UnityEngine.Random.Range(0, 2);

        GameObject targetBat = CreateBatObj(batType);

        UI_ShootBatEvent_Bat bat = targetBat.AddComponent<UI_ShootBatEvent_Bat>();
        bat.InitBat(batType);

        GameObject batAppearTipsObj = GameObject.Instantiate(mView.BatAppearTipsTemplate) as GameObject;
        batAppearTipsObj.transform.parent = targetBat.transform.parent;
        batAppearTipsObj.transform.localScale = Vector3.one;
        batAppearTipsObj.SetActive(true);

        // Only the left branch uses this index; the right branch draws its own index from
        // RightBatPoint.
        int batPointIndex = UnityEngine.Random.Range(0, mView.LeftBatPoint.Length);

        UnityEngine.Vector3 destinaryPos = Vector3.zero;

        UnityEngine.Vector3 tipsObjPos = Vector3.zero;

        if (direction == UI_ShootBatEvent_Bat.BatFlyDirection.Left)
        {
            bat.transform.localPosition = mView.LeftBatPoint[batPointIndex].localPosition;
            // Left-start bats get +135 degrees of yaw and right-start bats get -135, so the two
            // sides mirror each other.
            bat.transform.localEulerAngles = Vector3.up * (0 + 135f);

            // The destination is 1000 units to the right of the start. The tween moves at a fixed
            // speed, so speed alone sets the crossing time.
            destinaryPos = bat.transform.localPosition + Vector3.right * 1000f;

            // The tip sits 120 units to the right of the spawn point, raised 40 for FlyMushroom
            // and 120 for bats.
            tipsObjPos = batType == UI_ShootBatEvent_Bat.BatType.FlyMushroom ? (Vector3.right * 120f + Vector3.up * 40f) : (Vector3.right * 120f + Vector3.up * 120f);
        }
        else if (direction == UI_ShootBatEvent_Bat.BatFlyDirection.Right)
        {
            bat.transform.localPosition = mView.RightBatPoint[UnityEngine.Random.Range(0, mView.RightBatPoint.Length)].localPosition;
            bat.transform.localEulerAngles = Vector3.up * (0 - 135f);

            destinaryPos = bat.transform.localPosition + Vector3.left * 1000f;

            // Turning the tip 180 degrees about y mirrors it for targets that enter from the
            // right.
            batAppearTipsObj.transform.eulerAngles = (Vector3.up * 180f);
            tipsObjPos = batType == UI_ShootBatEvent_Bat.BatType.FlyMushroom ? (Vector3.left * 120f + Vector3.up * 40f) : (Vector3.left * 120f + Vector3.up * 120f);
        }

        batAppearTipsObj.transform.localPosition = bat.transform.localPosition + tipsObjPos;
        // The tip lives 0.5 s, the same as the tween delay below, so it disappears as the target
        // starts moving.
        GameObject.Destroy(batAppearTipsObj, 0.5f);

        // The integer overload returns a value in [batSpeed[0], batSpeed[1]) and gives back the
        // bound itself when both are equal. For example, {200, 300} yields 200 to 299.
        float speed = UnityEngine.Random.Range(batSpeed[0], batSpeed[1]);
        Hashtable destinationParam = new Hashtable();
        destinationParam.Add("position", destinaryPos);
        // islocal makes the tween read destinaryPos in local space, which matches how it was built
        // from localPosition.
        destinationParam.Add("islocal", true);
        destinationParam.Add("delay", 0.5f);
        destinationParam.Add("speed", speed);
        destinationParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(bat.Bat, destinationParam);

        return bat;
    }

    /// <summary>
    /// Maps each target type to a prefab spawned under BatAreaParent, then resets its parent, scale
    /// and position. CreateBat places it afterwards.
    /// </summary>
    private GameObject CreateBatObj(UI_ShootBatEvent_Bat.BatType batType)
    {
        GameObject targetBat = null;

        switch (batType)
        {
            case UI_ShootBatEvent_Bat.BatType.NormalBat:
                targetBat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("firebat", "firebat", mView.BatAreaParent);
                break;
            case UI_ShootBatEvent_Bat.BatType.BlueBat:
                targetBat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("firebat", "firebat_lan", mView.BatAreaParent);
                break;
            case UI_ShootBatEvent_Bat.BatType.GoldBat:
                targetBat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("firebat", "firebat_huang", mView.BatAreaParent);
                break;
            case UI_ShootBatEvent_Bat.BatType.RedBat:
                targetBat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("firebat", "firebat_hong", mView.BatAreaParent);
                break;
            case UI_ShootBatEvent_Bat.BatType.FlyMushroom:
                targetBat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby_lv_ui", mView.BatAreaParent);
                break;
            default:

                break;
        }

        targetBat.transform.parent = mView.BatAreaParent;
        targetBat.transform.localScale = Vector3.one * 100f;
        targetBat.transform.localPosition = Vector3.zero;
        return targetBat;
    }

    /// <summary>
    /// Clones the kill label under this object, 100 units above the target's local position, sets
    /// its text and destroys it after 0.8 s. If the clone is not a UILabel, nothing is shown.
    /// </summary>
    public void ShowKillBatEffect(GameObject bat, string tipsContent)
    {
        UILabel tipsObj = GameObject.Instantiate(mView.KillBatEffect) as UILabel;
        if (tipsObj != null)
        {
            tipsObj.transform.parent = this.transform;
            tipsObj.transform.localScale = Vector3.one;
            tipsObj.transform.localPosition = bat.transform.localPosition + Vector3.up * 100f;
            tipsObj.transform.localEulerAngles = Vector3.zero;

            tipsObj.text = tipsContent;

            tipsObj.gameObject.SetActive(true);

            GameObject.Destroy(tipsObj.gameObject, 0.8f);
        }
    }

    /// <summary>
    /// The level text shows for 1 s. Then the ready icon and then the go icon each drop to 3x scale
    /// and shrink to 1x over 0.8 s. That is about 2.64 s in all (1 + 2 x (0.02 + 0.8)) before the
    /// callback fires and shooting is enabled.
    /// </summary>
    IEnumerator _BeginAnimation(int levelNum)
    {
        mView.GamePrepareParent.SetActive(true);
        mView.GameStateParent.SetActive(true);

        mView.LevelInfo.text = LTLocalization.Get(920770003, new object[] { levelNum });
        mView.LevelInfo.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        mView.LevelInfo.gameObject.SetActive(false);

        mView.ReadyIcon.SetActive(true);
        // Stopping any running tween on the icon first keeps a replay from TryContinue from
        // competing with a leftover scale tween.
        iTween.Stop(mView.ReadyIcon);
        mView.ReadyIcon.transform.localScale = Vector3.one * 3f;
        // The short wait lets the 3x scale take effect before ScaleTo reads it as the starting
        // size.
        yield return new WaitForSeconds(0.02f);
        Hashtable readyScaleParam = new Hashtable();
        readyScaleParam.Add("scale", Vector3.one);
        readyScaleParam.Add("time", 0.8f);
        iTween.ScaleTo(mView.ReadyIcon.gameObject, readyScaleParam);
        yield return new WaitForSeconds(0.8f);
        mView.ReadyIcon.SetActive(false);

        mView.GoIcon.SetActive(true);
        iTween.Stop(mView.GoIcon);
        mView.GoIcon.transform.localScale = Vector3.one * 3f;
        yield return new WaitForSeconds(0.02f);
        Hashtable goScaleParam = new Hashtable();
        goScaleParam.Add("scale", Vector3.one);
        goScaleParam.Add("time", 0.8f);
        iTween.ScaleTo(mView.GoIcon.gameObject, goScaleParam);
        yield return new WaitForSeconds(0.8f);
        mView.GoIcon.SetActive(false);

        // The callback runs before the shoot button is enabled and before the prepare node hides.
        if (mCompleteAnimCB != null)
        {
            mCompleteAnimCB(null);
        }

        mWeapon.ActiveShootBtn();

        mView.GamePrepareParent.SetActive(false);
    }

    public void SwitchCrossbowState(UI_ShootBatEvent_Weapon_Logic.WeaponType weaponType, UIEventListener.VoidDelegate completeSwitchCb)
    {
        mWeapon.SwitchWeaponState(weaponType, completeSwitchCb);
    }

    public Transform Weapon
    {
        get
        {
            return mView.Weapon.Crossbow.transform;
        }
    }

    /// <summary>
    /// Replaces the shared completion callback, then runs the countdown coroutine.
    /// </summary>
    public void ResumeGame(UIEventListener.VoidDelegate completeAnimCB)
    {
        mCompleteAnimCB = completeAnimCB;
        StartCoroutine(_CountDown());
    }

    /// <summary>
    /// Hides the rule panel and both buttons. Each digit starts at 3x scale and shrinks to 1x over
    /// 1 s, and the three 1.02 s waits add up to about 3.06 s. Only CheckRuleBtn comes back at the
    /// end; ContinueGameBtn stays hidden until ShowRule shows it.
    /// </summary>
    IEnumerator _CountDown()
    {
        mView.RuleNode.gameObject.SetActive(false);
        mView.ResumeGameNode.SetActive(true);
        mView.ContinueGameBtn.SetActive(false);
        mView.CheckRuleBtn.SetActive(false);

        mView.CountDownNum.text = "3";
        mView.CountDownNum.transform.localScale = Vector3.one * 3f;
        Hashtable firstScaleParam = new Hashtable();
        firstScaleParam.Add("scale", Vector3.one);
        firstScaleParam.Add("time", 1f);
        iTween.ScaleTo(mView.CountDownNum.gameObject, firstScaleParam);
        yield return new WaitForSeconds(1.02f);
        mView.CountDownNum.text = "2";
        mView.CountDownNum.transform.localScale = Vector3.one * 3f;
        Hashtable secondScaleParam = new Hashtable();
        secondScaleParam.Add("scale", Vector3.one);
        secondScaleParam.Add("time", 1f);
        iTween.ScaleTo(mView.CountDownNum.gameObject, secondScaleParam);
        yield return new WaitForSeconds(1.02f);
        mView.CountDownNum.text = "1";
        mView.CountDownNum.transform.localScale = Vector3.one * 3f;
        Hashtable thirdScaleParam = new Hashtable();
        thirdScaleParam.Add("scale", Vector3.one);
        thirdScaleParam.Add("time", 1f);
        iTween.ScaleTo(mView.CountDownNum.gameObject, thirdScaleParam);
        yield return new WaitForSeconds(1.02f);

        mView.ResumeGameNode.SetActive(false);
        mView.CheckRuleBtn.SetActive(true);

        if (mCompleteAnimCB != null)
        {
            mCompleteAnimCB(null);
        }
    }

    /// <summary>
    /// Rows are built only while RuleParent has at most one child, so later calls reuse the rows
    /// from the first call. The second OpenUI argument tells each row whether it is the last one.
    /// </summary>
    public void ShowRule(RuleInfo[] rules)
    {
        mView.RuleNode.gameObject.SetActive(true);

        if (mView.RuleParent.transform.childCount <= 1)
        {
            GameObject ruleObj=null;

            UI_ShootBatEvent_Rule_Logic ruleLogic = null;

            for (int i = 0; i < rules.Length; i++)
            {
                ruleObj = GameObject.Instantiate(mView.RuleTemplate.gameObject) as GameObject;
                ruleObj.transform.parent = mView.RuleParent.transform;
                ruleObj.transform.localScale = Vector3.one;
                ruleObj.transform.localPosition = Vector3.zero;

                ruleLogic = ruleObj.AddComponent<UI_ShootBatEvent_Rule_Logic>();

                // The index test is true only for the final rule, for example i == 2 when there
                // are three rules.
                ruleLogic.OpenUI(rules[i], i == rules.Length - 1);
            }

            mView.RuleParent.Reposition();
        }

        mView.CheckRuleBtn.SetActive(false);
        mView.ContinueGameBtn.SetActive(true);
    }

    /// <summary>
    /// Only the panel is hidden; the buttons stay as ShowRule left them until _CountDown resets
    /// them.
    /// </summary>
    public void HideRule()
    {
        mView.RuleNode.gameObject.SetActive(false);
    }

    private GameObject mLight;

    /// <summary>
    /// Clears bolts, swaps the play HUD for the result panel with every button hidden, builds the
    /// accumulated chests and, when existNextChest is true, the next-level preview. Those parts are
    /// then hidden again so _GameWinAnim can pop them in one at a time.
    /// </summary>
    public void GameWin(List<Chest> accumulativeChest, Chest nextChest, bool existNextChest, int nextLvBolt, int newBolt, int[] nextLvBatCount,
        UIEventListener.VoidDelegate continueChallenge, UIEventListener.VoidDelegate giveUpChallenge)
    {
        mWeapon.ClearBolt();

        mView.GameWinNode.SetActive(false);
        mView.GameFailNode.SetActive(false);

        mView.GameStateParent.SetActive(false);
        mView.GameResultParent.SetActive(true);
        mView.RewardSettlementParent.SetActive(true);

        mView.WinContinueBtn.SetActive(false);
        mView.WinGiveUpBtn.SetActive(false);
        mView.FailContinueBtn.SetActive(false);
        mView.FailGiveUpBtn.SetActive(false);

        mView.NextLvInfoParent.SetActive(true);
        mView.AccumulativeChestParent.gameObject.SetActive(true);
        
        UIEventListener.Get(mView.WinContinueBtn).onClick = continueChallenge;
        UIEventListener.Get(mView.WinGiveUpBtn).onClick = giveUpChallenge;

        //累计宝箱
        int i = 0;
        UI_GameEvent_Chest tempAccumulativeChest = null;
        
        // Chests are appended without clearing the list; only TryContinue and GiveUpRewards empty
        // it. A null from OpenChest is skipped, so the list can hold fewer chests than the input.
        for (; i < accumulativeChest.Count; i++)
        {
            tempAccumulativeChest = GUIBridge.Instance.OpenChest(accumulativeChest[i], mView.AccumulativeChestParent.transform);
            if (tempAccumulativeChest != null)
            {
                // Moves the chest mesh onto Unity's built-in UI layer, index 5.
                tempAccumulativeChest.MeshRenderer.gameObject.layer = 5;
                mAccumulativeChest.Add(tempAccumulativeChest);
            }
        }

        // Counts only the chests that were actually created.
        mRemainUnopenChest = mAccumulativeChest.Count;
        mView.AccumulativeChestParent.Reposition();

        //下一等级
        if (!existNextChest)
        {
            mView.NextLvInfoParent.SetActive(false);
            mView.GameResultTips.text = LTLocalization.Get(920770013);
        }
        else
        {
            mView.NextLvInfoParent.SetActive(true);
            mView.RemainsBoltInfo.text = LTLocalization.Get(920770059, new object[] { nextLvBolt, newBolt });

            // Deactivating before Destroy hides the old preview at once, because Destroy takes
            // effect only at the end of the frame.
            if (mNextChest != null)
            {
                mNextChest.gameObject.SetActive(false);
                GameObject.Destroy(mNextChest.gameObject);
                mNextChest = null;
            }

            mNextChest = GUIBridge.Instance.OpenChest(nextChest, mView.NextLvInfoParent.transform);
            if (mNextChest != null)
            {
                mNextChest.MeshRenderer.gameObject.layer = 5;
                mNextChest.transform.localPosition = new Vector3(0f, -70.3f, 0f);
            }

            mView.GameResultTips.text = LTLocalization.Get(920770009);
        }

        // Hidden again so the animation can reveal these parts in order.
        mView.GameResultTips.gameObject.SetActive(false);
        mView.NextLvInfoParent.gameObject.SetActive(false);
        mView.AccumulativeChestParent.transform.gameObject.SetActive(false);

        StartCoroutine(_GameWinAnim(existNextChest));
    }

    /// <summary>
    /// Each part pops from 3x to 1x scale over 0.35 s, with 0.5 s between steps: win image, chest
    /// row, then either the next-level info plus both buttons or the give-up button alone. The tips
    /// appear last, about 2 s in when there is a next level and 1.5 s in when there is not.
    /// </summary>
    IEnumerator _GameWinAnim(bool existNextLv)
    {
        //胜利图
        mView.GameWinNode.SetActive(true);
        mView.GameWinNode.transform.localScale = Vector3.one * 3f;
        Hashtable winScaleParam = new Hashtable();
        winScaleParam.Add("scale", Vector3.one);
        winScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.GameWinNode.gameObject, winScaleParam);
        yield return new WaitForSeconds(0.5f);

        //累计宝箱
        mView.AccumulativeChestParent.gameObject.SetActive(true);
        mView.AccumulativeChestParent.transform.localScale = Vector3.one * 3f;

        Hashtable accumulativeScaleParam = new Hashtable();
        accumulativeScaleParam.Add("scale", Vector3.one);
        accumulativeScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.AccumulativeChestParent.gameObject, accumulativeScaleParam);
        yield return new WaitForSeconds(0.5f);

        //下一等级
        if (existNextLv)
        {
            //下一等级才显示的
            mView.NextLvInfoParent.gameObject.SetActive(true);

            mView.NextLvInfoParent.transform.localScale = Vector3.one * 3f;

            Hashtable nextLvInfoScaleParam = new Hashtable();
            nextLvInfoScaleParam.Add("scale", Vector3.one);
            nextLvInfoScaleParam.Add("time", 0.35f);
            iTween.ScaleTo(mView.NextLvInfoParent.gameObject, nextLvInfoScaleParam);
            yield return new WaitForSeconds(0.5f);

            // When both buttons show, they sit side by side at x = -130 and x = +130. The give-up
            // button sits alone at x = 0 otherwise.
            mView.WinContinueBtn.transform.localPosition = Vector3.left * 130f + Vector3.down * 334f;
            mView.WinGiveUpBtn.transform.localPosition = Vector3.right * 130f + Vector3.down * 347f;

            mView.WinContinueBtn.SetActive(true);
            mView.WinContinueBtn.transform.localScale = Vector3.one * 3f;

            Hashtable continueScaleParam = new Hashtable();
            continueScaleParam.Add("scale", Vector3.one);
            continueScaleParam.Add("time", 0.35f);
            iTween.ScaleTo(mView.WinContinueBtn.gameObject, continueScaleParam);
        }
        else
        {
            mView.WinContinueBtn.SetActive(false);
            mView.WinGiveUpBtn.transform.localPosition = Vector3.down * 347f;
        }

        //放弃奖励按键
        mView.WinGiveUpBtn.SetActive(true);
        mView.WinGiveUpBtn.transform.localScale = Vector3.one * 3f;

        Hashtable giveUpScaleParam = new Hashtable();
        giveUpScaleParam.Add("scale", Vector3.one);
        giveUpScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.WinGiveUpBtn.gameObject, giveUpScaleParam);
        yield return new WaitForSeconds(0.5f);

        mView.GameResultTips.gameObject.SetActive(true);
    }

    /// <summary>
    /// Follows the same setup as GameWin without the next-level part, and adds the retry cost
    /// label.
    /// </summary>
    public void GameFail(List<Chest> accumulativeChest, int continueCost, UIEventListener.VoidDelegate continueChallenge, UIEventListener.VoidDelegate giveUpChallenge)
    {
        mWeapon.ClearBolt();

        mView.GameWinNode.SetActive(false);
        mView.GameFailNode.SetActive(false);

        mView.GameStateParent.SetActive(false);
        mView.GameResultParent.SetActive(true);
        mView.RewardSettlementParent.SetActive(true);

        mView.WinContinueBtn.SetActive(false);
        mView.WinGiveUpBtn.SetActive(false);
        mView.FailContinueBtn.SetActive(false);
        mView.FailGiveUpBtn.SetActive(false);

        mView.NextLvInfoParent.SetActive(false);
        mView.AccumulativeChestParent.gameObject.SetActive(true);

        UIEventListener.Get(mView.FailContinueBtn).onClick = continueChallenge;
        UIEventListener.Get(mView.FailGiveUpBtn).onClick = giveUpChallenge;

        mView.TryAgainCost.text = LTLocalization.Get(920000009, new object[] { continueCost });
        mView.GameResultTips.text = LTLocalization.Get(920770023);

        //累计宝箱
        int i = 0;
        UI_GameEvent_Chest tempAccumulativeChest = null;

        for (; i < accumulativeChest.Count; i++)
        {
            tempAccumulativeChest = GUIBridge.Instance.OpenChest(accumulativeChest[i], mView.AccumulativeChestParent.transform);
            if (tempAccumulativeChest != null)
            {
                tempAccumulativeChest.MeshRenderer.gameObject.layer = 5;
                mAccumulativeChest.Add(tempAccumulativeChest);
            }
        }

        mRemainUnopenChest = mAccumulativeChest.Count;
        mView.AccumulativeChestParent.Reposition();

        mView.GameResultTips.gameObject.SetActive(false);
        mView.AccumulativeChestParent.transform.gameObject.SetActive(false);

        StartCoroutine(_GameFailAnim());
    }

    /// <summary>
    /// Fail image, then chest row, then both buttons together, 0.5 s apart; the tips appear about
    /// 1.5 s in.
    /// </summary>
    IEnumerator _GameFailAnim()
    {
        //失败图
        mView.GameFailNode.SetActive(true);
        mView.GameFailNode.transform.localScale = Vector3.one * 3f;
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.GameFailNode.gameObject, scaleParam);
        yield return new WaitForSeconds(0.5f);

        //累计宝箱
        mView.AccumulativeChestParent.gameObject.SetActive(true);
        mView.AccumulativeChestParent.transform.localScale = Vector3.one * 3f;

        Hashtable accumulativeScaleParam = new Hashtable();
        accumulativeScaleParam.Add("scale", Vector3.one);
        accumulativeScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.AccumulativeChestParent.gameObject, accumulativeScaleParam);
        yield return new WaitForSeconds(0.5f);

        //重试和放弃

        mView.FailContinueBtn.SetActive(true);
        mView.FailContinueBtn.transform.localScale = Vector3.one * 3f;

        Hashtable continueScaleParam = new Hashtable();
        continueScaleParam.Add("scale", Vector3.one);
        continueScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.FailContinueBtn.gameObject, continueScaleParam);

        mView.FailGiveUpBtn.SetActive(true);
        mView.FailGiveUpBtn.transform.localScale = Vector3.one * 3f;

        Hashtable giveUpScaleParam = new Hashtable();
        giveUpScaleParam.Add("scale", Vector3.one);
        giveUpScaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.FailGiveUpBtn.gameObject, giveUpScaleParam);
        yield return new WaitForSeconds(0.5f);

        mView.GameResultTips.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the accumulated chest objects, returns to the play HUD, resets the weapon type,
    /// creates a bolt, restores the bolt count and hearts, then replays the intro for the given
    /// level. mNextChest stays in place until GameWin replaces it.
    /// </summary>
    public void TryContinue(int boltCount, int hpCount, int level, UI_ShootBatEvent_Weapon_Logic.WeaponType weaponType, UIEventListener.VoidDelegate completePrepareCB)
    {
        for (int i = 0; i < mAccumulativeChest.Count; i++)
        {
            GameObject.Destroy(mAccumulativeChest[i].gameObject);
        }

        mAccumulativeChest.Clear();

        mView.GameStateParent.SetActive(true);
        mView.GameResultParent.SetActive(false);

        mWeapon.SwitchWeaponState(weaponType, null);
        mWeapon.CreateBolt();
        mWeapon.UpdateRemainTimes(boltCount);

        InitHP(hpCount);

        mCompleteAnimCB = completePrepareCB;

        StartCoroutine(_BeginAnimation(level));
    }

    /// <summary>
    /// Stores the click delegate, then turns chest clicks on last, after every chest has a
    /// collider.
    /// </summary>
    public void EnterSettlement(UIEventListener.VoidDelegate openChestDelegate, UIEventListener.VoidDelegate completeAnimCb)
    {
        mView.NextLvInfoParent.SetActive(false);

        mView.GameResultTips.gameObject.SetActive(false);
        mView.WinContinueBtn.SetActive(false);
        mView.WinGiveUpBtn.SetActive(false);
        mView.FailContinueBtn.SetActive(false);
        mView.FailGiveUpBtn.SetActive(false);

        mClickChestDelegate = openChestDelegate;

        BoxCollider chestCollider = null;
        for (int i = 0; i < mAccumulativeChest.Count; i++)
        {
            // A 0.6-unit box, offset 0.25 up and 0.25 forward in the chest's space. Without it,
            // Physics.Raycast in Update has nothing to hit.
            chestCollider = mAccumulativeChest[i].gameObject.AddComponent<BoxCollider>();
            chestCollider.size = Vector3.one * 0.6f;
            chestCollider.center = Vector3.up * 0.25f + Vector3.forward * 0.25f;

            mAccumulativeChest[i].ActiveClickTips();
        }

        mChestClickState = true;
    }

    /// <summary>
    /// Plays the chest's open, hands the goods to the settlement component, and turns clicks off.
    /// Another chest can be opened only after EnterSettlement runs again.
    /// </summary>
    public void OpenChest(UI_GameEvent_Chest chest, List<Goods> goods, UIEventListener.VoidDelegate completeCB)
    {
        chest.OpenChest();

        mEventSettlement.OpenChest(goods, completeCB);
        mChestClickState = false;
    }

    /// <summary>
    /// Each chest removes itself through SelfDestroy, the list is emptied, and exitCB is then
    /// called synchronously with null.
    /// </summary>
    public void GiveUpRewards(UIEventListener.VoidDelegate exitCB)
    {
        mExitGameCB = exitCB;

        for (int i = 0; i < mAccumulativeChest.Count; i++)
        {
            mAccumulativeChest[i].SelfDestroy();
        }

        mAccumulativeChest.Clear();

        if (mExitGameCB != null)
        {
            mExitGameCB(null);
        }
    }

    /// <summary>
    /// Swaps the reward panel for the experience panel and forwards every value unchanged to the
    /// settlement component, tagged with the ShootBat event type.
    /// </summary>
    public void SettleGameExp(int oriLv, float oriPercent, int newLv, float newPercent, int addExp, int length, UIEventListener.VoidDelegate exitDelegate)
    {
        mView.RewardSettlementParent.SetActive(false);
        mView.GameExpSettlementParent.SetActive(true);

        mEventSettlement.SettleGameExp(oriLv, oriPercent, newLv, newPercent, addExp, length, WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.ShootBat, exitDelegate);
    }
}
