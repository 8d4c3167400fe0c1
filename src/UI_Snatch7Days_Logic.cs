/*
 * Runs the screen for a dice-board event: a die roll moves a marker along a chain of map points,
 * and the screen shows point rewards, a final mushroom, and a collection row of mushroom icons.
 * OpenUI must run first, because it fetches the view, creates a hidden goods template, and loads
 * the 3D die; Init then adds logic components to the view's points, collection icons and reward
 * slots. The caller then drives each turn in order: ThrowDice, ActiveMarker, and optionally
 * ShowRewards, ThrowSpecialNum6, ActiveFinalMushroom, then MushroomTurnIntoDiamond or
 * CollectMushroom. Each step reports back through a stored callback. While animations play,
 * ScreenProtectMask blocks input and the throw button's collider is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

/// <summary>
/// Screen controller for the event. It overrides Update only to time the dice animation; every
/// other animation is driven by iTween or coroutines.
/// </summary>
public class UI_Snatch7Days_Logic : BaseUIView {
    /// <summary>
    /// 最小掷骰子点数
    /// </summary>
    private const int DiceMinNum = 1;
    /// <summary>
    /// 最大掷骰子点数
    /// </summary>
    private const int DiceMaxNum = 6;
    
    /// <summary>
    /// Fetched in OpenUI and dereferenced by nearly every other member, so no other public method
    /// works before OpenUI has run.
    /// </summary>
    private UI_Snatch7Days_View mView;

    /// <summary>
    /// 关卡地图点列表
    /// </summary>
    private List<UI_Snatch7Days_Point_Logic> mPointList;
    /// <summary>
    /// 下级收集奖励一览
    /// </summary>
    private List<UI_Goods_Element> mNextGradeRewards;
    /// <summary>
    /// 猫头鹰图标列表
    /// </summary>
    private List<UI_Snatch7Days_Collection_Logic> mCollectionList;
    /// <summary>
    /// 每日签到奖励描述管理器列表
    /// </summary>
    private List<UI_Snatch7Days_RewardsInfo_Logic> mRewardInfo;

    /// <summary>
    /// 原始角标
    /// </summary>
    private int mOriIdx;
    /// <summary>
    /// 当前角标
    /// </summary>
    private int mCurIdx;
    /// <summary>
    /// 目的角标
    /// </summary>
    private int mDestIdx;
    /// <summary>
    /// 完成动作回调
    /// </summary>
    private UIEventListener.VoidDelegate mCompleteAnimCb;
    /// <summary>
    /// 领取蘑菇
    /// </summary>
    private UIEventListener.VoidDelegate mReceiveFinalMushroomCb;
    /// <summary>
    /// 确定领取礼包
    /// </summary>
    private UIEventListener.VoidDelegate mShowRewardCb;

    /// <summary>
    /// 动作计时器
    /// </summary>
    private float mTimer;
    /// <summary>
    /// 动作播放的时间长度
    /// </summary>
    private float mAnimLength;
    /// <summary>
    /// 是否活动动作
    /// </summary>
    private bool mActiveAnim;

    /// <summary>
    /// 奖励展示
    /// </summary>
    private UI_Snatch7Days_RewardsInfo_Logic[] mRewardsInfo;

    /// <summary>
    /// 临时展示的蘑菇模型
    /// </summary>
    private GameObject mMushroomModel;
    /// <summary>
    /// 粒子特效列表
    /// </summary>
    private List<GameObject> mEffectList;
    /// <summary>
    /// 当前蘑菇类型
    /// </summary>
    private UI_Snatch7Days_Collection_Logic.MushroomType mMushroomType;

    /// <summary>
    /// 礼包奖励一览
    /// </summary>
    private List<UI_Goods_Element> mGetRewardsTips_Rewards;

    /// <summary>
    /// 云雾特效
    /// </summary>
    private GameObject mCloudEffect;

    /// <summary>
    /// 掉落在界面奖励
    /// </summary>
    private UI_Goods_Element mRewards;

    /// <summary>
    /// Spawned once by LoadDice and kept across reopenings; ThrowDice shows it, and it starts
    /// hidden.
    /// </summary>
    private GameObject mDice;
    /// <summary>
    /// Cached from the spawned die's children; while it is null, PlayDiceAnimation returns without
    /// doing anything.
    /// </summary>
    private Animator DiceAnimator = null;
    /// <summary>
    /// The die is rendered through this child camera, so SetDiceState hides the die by deactivating
    /// the camera object rather than the die itself.
    /// </summary>
    private Camera DiceCamera = null;

    /// <summary>
    /// 界面渲染奖励详情
    /// </summary>
    private UI_GoodsTips_View mGoodsTipsView;
    /// <summary>
    /// 保存点击哪一个物品
    /// </summary>
    UI_Goods_Element mCurrentObj;
    /// <summary>
    /// 蘑菇闪动 二期程序特效
    /// </summary>
    private GameObject mNewMushroomShineEffect;

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="quitDelegate">退出回调</param>
    /// <param name="checkRewardDelegate">检查进度奖励回调</param>
    /// <param name="throwDiceDelegate">投掷骰子回调</param>
    public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate checkRewardDelegate, UIEventListener.VoidDelegate throwDiceDelegate) {
        // Must come first, because the button wiring below and every later call read from mView.
        mView = gameObject.GetComponent<UI_Snatch7Days_View>();

        // The caller's handlers are attached directly, and ClosedUI sets them back to null.
        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.CheckRewardBtn).onClick = checkRewardDelegate;
        UIEventListener.Get(mView.ThrowDiceBtn).onClick = throwDiceDelegate;

        UIEventListener.Get(mView.CheckRuleBtn).onClick = _OnCheckRuleDelegate;

        // Created once and kept inactive as a template. SetNextRewards, _ShowRewards and
        // CheckRewardsInfo clone it or pass it on, so they all depend on this having run.
        if (mRewards == null) {
            mRewards = GUIBridge.Instance.CreateGoodsElement(transform);
            mRewards.gameObject.SetActive(false);
        }

        // Resets the dice timer so Update cannot fire a stale completion callback left over from
        // an earlier session.
        mTimer = 0;
        mAnimLength = 0;
        mActiveAnim = false;

        // Effects left from a previous session are destroyed, so each open starts with an empty
        // list; ReBeginGame and ShowRewards repeat this same cleanup.
        if (mEffectList == null) {
            mEffectList = new List<GameObject>();
        } else {
            for (int i = 0; i < mEffectList.Count; i++) {
                Destroy(mEffectList[i]);
            }
            mEffectList.Clear();
        }

        // A new cloud effect is created on each open; ClosedUI and OnDestroy destroy it with
        // DestroyImmediate and null the field.
        mCloudEffect = GUIBridge.Instance.CreatEffect("Fx_ui_cloud");
        if (mCloudEffect != null) {
            mCloudEffect.transform.parent = mView.CloudParent;
            mCloudEffect.transform.localScale = Vector3.one;
            mCloudEffect.transform.localPosition = Vector3.zero;
        }

        // LoadDice spawns the die only when mDice is null, so reopening reuses the same die.
        LoadDice();
        ShowAnim();

        // The view must be wired and populated before the base class runs.
        base.OpenUI();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="progressIdx"></param>
    /// <param name="nextReward"></param>
    /// <param name="remainThrowTimes"></param>
    /// <param name="collection"></param>
    /// <param name="collectionState"></param>
    /// <param name="pointsInfo"></param>
    /// <param name="checkGoodsInfoDelegate">显示奖励详情回调</param>
    public void Init(int progressIdx, int[,] nextReward, int remainThrowTimes, UI_Snatch7Days_Collection_Logic.MushroomType[] collection,
                     UI_Snatch7Days_Collection_Logic.ActiveState[] collectionState, List<UI_Snatch7Days_Point_Logic.PointInfo> pointsInfo, UIEventListener.BoolDelegate checkGoodsInfoDelegate) {
        //初始化进度点
        mPointList = new List<UI_Snatch7Days_Point_Logic>();
        // PointArray[i] is paired with pointsInfo[i], so pointsInfo needs at least as many entries
        // as the view has points. A new component is added here, while ReBeginGame reuses the
        // components kept in mPointList.
        UI_Snatch7Days_Point_Logic pointObj = null;
        for (int i = 0; i < mView.PointArray.Length; ++i) {
            pointObj = mView.PointArray[i].gameObject.AddComponent<UI_Snatch7Days_Point_Logic>();
            pointObj.OpenUI(pointsInfo[i], checkGoodsInfoDelegate);
            mPointList.Add(pointObj);

            //设置初始进度
            if (i == progressIdx) {
                // Snaps the marker to the current point and then raises it 40 units in local
                // space. This is the same offset GotoDestination applies to each step target.
                mView.ProgressMarker.transform.position = mView.PointArray[i].transform.position;
                mView.ProgressMarker.transform.localPosition += Vector3.up * 40;
            }
        }
        // A progress index of -1 means no point has been reached yet, so the marker sits on the
        // Origin object instead.
        if (progressIdx == -1) {
            mView.ProgressMarker.transform.position = mView.Origin.transform.position;
        }

        //初始化下级奖励
        SetNextRewards(nextReward);

        //初始化收集蘑菇信息
        mCollectionList = new List<UI_Snatch7Days_Collection_Logic>();
        UI_Snatch7Days_Collection_Logic collectionObj = null;
        // collection[i] and collectionState[i] are parallel to MushroomCollection[i]; both arrays
        // need at least that many entries.
        for (int i = 0; i < mView.MushroomCollection.Length; ++i) {
            collectionObj = mView.MushroomCollection[i].gameObject.AddComponent<UI_Snatch7Days_Collection_Logic>();
            collectionObj.Init(collection[i], collectionState[i]);
            mCollectionList.Add(collectionObj);
        }

        //设置剩余投掷次数
        mView.RemainThrowTimes.text = LTLocalization.Get(920000009, remainThrowTimes);
        //设置投掷按钮状态
        UpdateThrowBtnState(remainThrowTimes);
    }

    /// <summary>
    /// 设置进度奖励
    /// </summary>
    /// <param name="nextReward"></param>
    private void SetNextRewards(int[,] nextReward) {
        // The two reward slots are built only on the first call, as clones of the mRewards
        // template. At most two next-grade rewards can therefore be shown, and any later call only
        // refills these same two slots.
        if (mNextGradeRewards == null) {
            mNextGradeRewards = new List<UI_Goods_Element>();

            GameObject rewardObj;
            for (int i = 0; i < 2; i++) {
                // Depends on mRewards, which OpenUI creates.
                rewardObj = GameObject.Instantiate(mRewards.gameObject) as GameObject;
                rewardObj.transform.SetParent(mView.NextLevelRewardsParent.transform);
                rewardObj.SetActive(true);

                mNextGradeRewards.Add(rewardObj.GetComponent<UI_Goods_Element>());
            }

            // Layout is applied only when the slots are created; refills keep the same positions
            // and scale.
            ProcessNextRewardsFormat();
        }

        // Passing null hides the whole next-reward group instead of clearing each slot.
        if (nextReward == null) {
            mView.NextLevelRewardsParent.SetActive(false);
        } else {
            mView.NextLevelRewardsParent.SetActive(true);

            Goods goods = null;
            // Each row of nextReward holds a goods id in column 0 and a count in column 1. For
            // example, a one-row array {{id, 5}} fills slot 0 with that goods showing count 5 and
            // hides slot 1. Rows past the second are ignored.
            for (int i = 0; i < mNextGradeRewards.Count; i++) {
                if (i >= nextReward.GetLength(0)) {
                    mNextGradeRewards[i].gameObject.SetActive(false);
                    continue;
                }

                mNextGradeRewards[i].gameObject.SetActive(true);

                // If the lookup returns null, the count is not set and SetValue receives null for
                // that slot.
                goods = Goods.GoodsFetcher.GetGoodsCopy(nextReward[i, 0]);
                if (goods != null) {
                    goods.Count = nextReward[i, 1];
                }
                mNextGradeRewards[i].SetValue(goods);
            }
        }
    }

    /// <summary>
    /// 预处理进度奖励格式
    /// </summary>
    private void ProcessNextRewardsFormat() {
        // Exactly two fixed local positions, one per slot; more slots than this would index past
        // the end of posArray.
        Vector3[] posArray = new Vector3[] {
            new Vector3(110.4f, -411.84f, 0f),
            new Vector3(204.8f, -411.84f, 0f)
        };

        for (int i = 0; i < mNextGradeRewards.Count; i++) {
            mNextGradeRewards[i].transform.localPosition = posArray[i];
            // Shrinks each slot to 0.6 scale, hides its name and sets a fixed count font size so
            // the two icons fit the compact row.
            mNextGradeRewards[i].transform.localScale = Vector3.one * 0.6f;
            mNextGradeRewards[i].Name.gameObject.SetActive(false);
            mNextGradeRewards[i].CountLabel.fontSize = 28;
        }
    }

    /// <summary>
    /// 重置入口锚点，完善活动的间歇性体验
    /// </summary>
    /// <param name="progressIdx"></param>
    /// <param name="nextReward"></param>
    /// <param name="remainThrowTimes"></param>
    /// <param name="collection"></param>
    /// <param name="collectionState"></param>
    /// <param name="pointsInfo"></param>
    public void ReBeginGame(int progressIdx, int[,] nextReward, int remainThrowTimes, UI_Snatch7Days_Collection_Logic.MushroomType[] collection,
                            UI_Snatch7Days_Collection_Logic.ActiveState[] collectionState, List<UI_Snatch7Days_Point_Logic.PointInfo> pointsInfo) {
        //可以投掷骰子
        Collider collider = mView.ThrowDiceBtn.GetComponent<Collider>();
        // Re-enables the throw button, whose collider ThrowDice, _ShowRewards or
        // _ActiveFinalMushroom may have left disabled.
        collider.enabled = true;

        //重置进度点
        for (int i = 0; i < mPointList.Count; ++i) {
            // Reuses the point components created by Init, so Init must have run once. pointsInfo
            // is indexed in the same order as in Init.
            mPointList[i].UpdatePointInfo(pointsInfo[i]);

            //设置初始进度
            if (i == progressIdx) {
                mView.ProgressMarker.transform.position = mView.PointArray[i].transform.position;
            }
        }
        // As in Init, an index of -1 returns the marker to the Origin object.
        if (progressIdx == -1) {
            mView.ProgressMarker.transform.position = mView.Origin.transform.position;
        }

        //重新初始化下级奖励
        SetNextRewards(nextReward);

        //重置收集蘑菇信息
        for (int i = 0; i < mCollectionList.Count; ++i) {
            // Collection icons are reinitialized in place, in the same order as the arrays given
            // to Init.
            mCollectionList[i].Init(collection[i], collectionState[i]);
        }

        //重置剩余投掷次数
        mView.RemainThrowTimes.text = LTLocalization.Get(920000009, remainThrowTimes);

        // Clears any effects still alive from the previous round.
        if (mEffectList == null) {
            mEffectList = new List<GameObject>();
        } else {
            for (int i = 0; i < mEffectList.Count; i++) {
                Destroy(mEffectList[i]);
            }
            mEffectList.Clear();
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="delayTime"></param>
    public override void ClosedUI(float delayTime = 1) {
        // Detaches the caller's handlers so the closing view's buttons can no longer call back
        // into the caller.
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.CheckRewardBtn).onClick = null;
        UIEventListener.Get(mView.ThrowDiceBtn).onClick = null;
        UIEventListener.Get(mView.CheckRuleBtn).onClick = null;

        // Restores the shared top bar's left info and plays the hide animation, if a UIAnimator is
        // attached.
        HideAnim();

        // The cloud is destroyed immediately and the field nulled, so OnDestroy's identical check
        // finds nothing left to destroy.
        if (mCloudEffect != null) {
            mCloudEffect.SetActive(false);
            DestroyImmediate(mCloudEffect);
            mCloudEffect = null;
        }

        // Closes any goods tip still open from the rewards page.
        if (mGoodsTipsView != null) {
            mGoodsTipsView.CloseTips();
        }

        base.ClosedUI(delayTime);
    }

    /// <summary>
    /// Only ThrowDice arms this timer. Once the elapsed time reaches mAnimLength, the callback
    /// fires once, because mActiveAnim is cleared first. For a roll of 1 to 6, mAnimLength is 0.6,
    /// so the callback runs on the first frame at or after 0.6 s. For a number out of range,
    /// mAnimLength keeps its last value: 0 after OpenUI, which fires on the next frame.
    /// </summary>
    protected override void Update() {
        if (mActiveAnim) {
            mTimer += Time.deltaTime;
            if (mTimer >= mAnimLength) {
                mActiveAnim = false;

                if (mCompleteAnimCb != null) {
                    mCompleteAnimCb(null);
                }
            }
        }

        base.Update();
    }

    /// <summary>
    /// 步进动作
    /// </summary>
    private void GotoDestination() {
        // Input stays blocked for the whole walk. On the first call, mCurIdx equals mOriIdx, so
        // the starting point shows no reward and is not marked explored. Each later call shows the
        // reward of the point just reached and marks that point explored before moving on.
        mView.ScreenProtectMask.SetActive(true);

        //初始点不显示为已探索状态
        if (mCurIdx != mOriIdx) {
            //先播放收集动画，最后播放状态切换动画
            mPointList[mCurIdx].GetRewardTips();
            //设置已探索点为已走过点状态
            mPointList[mCurIdx].SwitchExploreState(UI_Snatch7Days_Point_Logic.ExploreState.Explored);
        }

        // The walk is a chain: each tween's oncomplete calls this method again until the current
        // index reaches the destination. For a walk from 2 to 5: the first call moves to 3, the
        // second moves to 4, the third moves to 5, and the fourth handles point 5 and finishes.
        // That is three tweens of 0.1 s delay plus 0.3 s each, about 1.2 s in total.
        if (mCurIdx != mDestIdx) {
            mCurIdx++;

            //设置下一个能步进的点位
            Vector3 destPos = mPointList[mCurIdx].transform.localPosition + Vector3.up * 40.0f;
            // The target is the next point's local position plus the same 40-unit lift used in
            // Init.
            Hashtable movePara = new Hashtable();
            movePara.Add("position", destPos);
            movePara.Add("islocal", true);
            movePara.Add("delay", 0.1f);
            movePara.Add("time", 0.3f);
            movePara.Add("easetype", iTween.EaseType.easeOutCubic);
            // The method is found by its name string on this GameObject, so renaming
            // GotoDestination would break the chain without a compile error.
            movePara.Add("oncomplete", "GotoDestination");
            movePara.Add("oncompletetarget", gameObject);
            iTween.MoveTo(mView.ProgressMarker, movePara);
        } else {
            // End of the walk: input is unblocked, the throw button and quit button come back, and
            // the shared completion callback runs. If the origin equals the destination, the first
            // call lands here directly and shows no rewards.
            mView.ScreenProtectMask.SetActive(false);

            //抵达终点，可以继续投掷骰子
            Collider collider = mView.ThrowDiceBtn.GetComponent<Collider>();
            collider.enabled = true;

            mView.QuitBtn.SetActive(true);

            // mCompleteAnimCb is the same field that ThrowDice used, so whichever call set it last
            // is the one notified.
            if (mCompleteAnimCb != null) {
                mCompleteAnimCb(null);
            }
        }
    }

    /// <summary>
    /// 查看规则说明
    /// </summary>
    /// <param name="btn"></param>
    private void _OnCheckRuleDelegate(GameObject btn) {
        // The die is drawn by its own camera, so it is hidden while the rule page is open.
        mView.RuleParent.SetActive(true);
        SetDiceState(false);
        // The close handler is attached only while the page is open and is cleared again on close.
        UIEventListener.Get(mView.QuitRulePageBtn).onClick = _OnCloseRulePageDelegate;
    }

    /// <summary>
    /// 关闭规则说明
    /// </summary>
    /// <param name="btn"></param>
    private void _OnCloseRulePageDelegate(GameObject btn) {
        mView.RuleParent.SetActive(false);
        SetDiceState(true);
        UIEventListener.Get(mView.QuitRulePageBtn).onClick = null;
    }

    /// <summary>
    /// 查看奖励
    /// </summary>
    /// <param name="rewardsInfoArray"></param>
    public void CheckRewardsInfo(UI_Snatch7Days_RewardsInfo_Logic.RewardsInfo[] rewardsInfoArray) {
        // The panel components are created once; later calls only push new state into them.
        mView.RewardsPage.SetActive(true);

        // rewardsInfoArray needs at least as many entries as the view has reward panels, on both
        // the first call and later calls.
        if (mRewardsInfo == null) {
            int length = mView.RewardsInfoArray.Length;
            mRewardsInfo = new UI_Snatch7Days_RewardsInfo_Logic[mView.RewardsInfoArray.Length];
            for (int i = 0; i < length; i++) {
                mRewardsInfo[i] = mView.RewardsInfoArray[i].gameObject.AddComponent<UI_Snatch7Days_RewardsInfo_Logic>();
                // Each panel receives the hidden goods template to clone its own goods icons from.
                mRewardsInfo[i].OpenUI(rewardsInfoArray[i], mRewards.gameObject);

                // Clicks on goods inside the panels are routed to ShowGoodsTips.
                mRewardsInfo[i].SetGoodsDelegate(ShowGoodsTips);
            }
        } else {
            for (int i = 0; i < mRewardsInfo.Length; i++) {
                mRewardsInfo[i].UpdateState(rewardsInfoArray[i]);
            }
        }

        UIEventListener.Get(mView.QuitRewardsPageBtn).onClick = _OnClosedRewardsPage;
    }

    /// <summary>
    /// 显示物品详情信息登记回调
    /// 重复点击只执行关闭动作
    /// </summary>
    /// <param name="btn"></param>
    void ShowGoodsTips(GameObject btn)
    {
        // Clicks on anything without a UI_Goods_Element are ignored.
        UI_Goods_Element goodsElement = btn.GetComponent<UI_Goods_Element>();
        if (goodsElement == null)
        {
            return;
        }
        // Clicking the same element again while a tips view exists hides that view instead of
        // refreshing it.
        if (mCurrentObj == goodsElement && mGoodsTipsView != null)
        {
            mGoodsTipsView.gameObject.SetActive(false) ;
            return;
        }
        mCurrentObj = goodsElement;
        if (mGoodsTipsView == null)
        {
            // The tips view is created on the first click and then reused: later clicks on other
            // goods only change its content through SetValue.
            mGoodsTipsView = GUIBridge.Instance.ShowGoodsTips(btn) ;
        }
        else
        {
            mGoodsTipsView.SetValue(goodsElement);
        }
    }


    /// <summary>
    /// 关闭奖励页
    /// </summary>
    /// <param name="btn"></param>
    private void _OnClosedRewardsPage(GameObject btn) {
        // Closing takes two steps: if a goods tip is showing, the first click only hides that tip,
        // and a further click closes the page.
        if (mGoodsTipsView != null && mGoodsTipsView.gameObject.activeInHierarchy)
        {
            mGoodsTipsView.gameObject.SetActive(false);
            return;
        }
        mView.RewardsPage.SetActive(false); 
        // Brings the die back; the rule page's close handler does the same.
        SetDiceState(true);

        UIEventListener.Get(mView.QuitRewardsPageBtn).onClick = null;
    }

    /// <summary>
    /// Always shows the no-cost button content. The button is drawn active when throws remain and
    /// greyed otherwise; whether it can be clicked is controlled separately through its collider.
    /// </summary>
    private void UpdateThrowBtnState(int remainThrowTimes) {
        //显示默认按钮， 隐藏有货币文字
        mView.BtnContentWithoutCostInfo.SetActive(true);
        mView.BtnContentWithCostInfo.SetActive(false);

        if (remainThrowTimes > 0) {
            GUIBridge.ActiveBtn(mView.ThrowDiceBtn, false, Color.white);
        } else {
            GUIBridge.DeactiveBtn(mView.ThrowDiceBtn, false, Color.white);
        }
    }

    /// <summary>
    /// 更新收集
    /// </summary>
    /// <param name="collectionState"></param>
    public void UpdateCollection(UI_Snatch7Days_Collection_Logic.ActiveState[] collectionState) {
        // collectionState is indexed in the same order as the icons created in Init.
        for (int i = 0; i < mCollectionList.Count; ++i) {
            mCollectionList[i].UpdateIconState(collectionState[i]);
        }
    }

    /// <summary>
    /// 掷骰子开始
    /// </summary>
    /// <param name="diceNum"></param>
    /// <param name="remainThrowTimes"></param>
    /// <param name="completeAnimCb">完成动作回调</param>
    public void ThrowDice(int diceNum, int remainThrowTimes, UIEventListener.VoidDelegate completeAnimCb) {
        mView.RemainThrowTimes.text = LTLocalization.Get(920000009, remainThrowTimes);
        // Blocks input and hides the quit button until the walk ends; GotoDestination restores
        // both.
        mView.ScreenProtectMask.SetActive(true);
        mView.QuitBtn.SetActive(false);

        UpdateThrowBtnState(remainThrowTimes);

        // Update invokes this callback once the 0.6 s dice animation time has passed.
        mCompleteAnimCb = completeAnimCb;

        //投掷骰子的按钮变灰
        Collider collder = mView.ThrowDiceBtn.GetComponent<Collider>();
        // Disabled until GotoDestination reaches the destination, or until ReBeginGame or
        // _OnCloseRewardTips re-enables it.
        collder.enabled = false;

        mTimer = 0;

        // Only values 1 to 6 show the 3D die in place of the flat icon. The Animator state name is
        // the number as text, so a roll of 4 plays the state named "4".
        if (diceNum >= DiceMinNum && diceNum <= DiceMaxNum) {
            //显示骰子
            if (mDice != null) {
                mDice.SetActive(true);
            }
            mView.DiceIcon.SetActive(false);
            PlayDiceAnimation(diceNum + "");
            mAnimLength = 0.6f;
        }
        mActiveAnim = true;
    }

    /// <summary>
    /// 点数为6的骰子投掷
    /// </summary>
    /// <param name="remainThrowTimes"></param>
    /// <param name="completeAnimCb">完成动作回调</param>
    public void ThrowSpecialNum6(int remainThrowTimes, UIEventListener.VoidDelegate completeAnimCb) {
        // Replaces any completion callback set by an earlier step.
        mCompleteAnimCb = completeAnimCb;

        // SpecialNumTips needs at least three labels; only the first and third get text here.
        mView.SpecialNumTips[0].text = LTLocalization.Get(920500009, 6);
        mView.SpecialNumTips[2].text = LTLocalization.Get(920500010);

        StartCoroutine(_ThrowSpecialNum6(remainThrowTimes));
    }

    /// <summary>
    /// 掷出特殊骰子
    /// </summary>
    /// <param name="remainThrowTimes"></param>
    /// <returns></returns>
    private IEnumerator _ThrowSpecialNum6(int remainThrowTimes) {
        // Input is blocked for the whole sequence, which takes roughly 2.2 s when the trail effect
        // exists.
        mView.ScreenProtectMask.SetActive(true);
        mView.ThrowSpecialNumTips.SetActive(true);

        // All labels start at zero scale so that each one appears only when its turn comes.
        for (int i = 0; i < mView.SpecialNumTips.Length; i++) {
            mView.SpecialNumTips[i].transform.localScale = Vector3.zero;
        }

        // The glow removes itself after 3 s through Destroy's delay argument.
        GameObject landGlow = GUIBridge.Instance.CreatEffect("Fx_ui_land_glow");
        if (landGlow != null) {
            landGlow.transform.parent = mView.ThrowSpecialNumTips.transform;
            landGlow.transform.localPosition = Vector3.up * 75.5f;
            landGlow.transform.localScale = Vector3.one;
            landGlow.SetActive(true);

            Destroy(landGlow, 3);
        }

        //播放第一个文字
        mView.SpecialNumTips[0].transform.localScale = Vector3.one * 3;
        // Each label jumps to 3x and shrinks back to 1x. The labels start at 0 s, 0.2 s and 0.7 s,
        // with tweens of 0.3 s, 0.2 s and 0.15 s.
        Hashtable scaleParam1 = new Hashtable();
        scaleParam1.Add("scale", Vector3.one);
        scaleParam1.Add("time", 0.3f);
        scaleParam1.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(mView.SpecialNumTips[0].gameObject, scaleParam1);
        yield return new WaitForSeconds(0.2f);
        //播放第二个文字
        mView.SpecialNumTips[1].transform.localScale = Vector3.one * 3;
        Hashtable scaleParam2 = new Hashtable();
        scaleParam2.Add("scale", Vector3.one);
        scaleParam2.Add("time", 0.2f);
        scaleParam2.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(mView.SpecialNumTips[1].gameObject, scaleParam2);
        yield return new WaitForSeconds(0.5f);
        //播放第三个文字
        mView.SpecialNumTips[2].transform.localScale = Vector3.one * 3;
        Hashtable scaleParam3 = new Hashtable();
        scaleParam3.Add("scale", Vector3.one);
        scaleParam3.Add("time", 0.15f);
        scaleParam3.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(mView.SpecialNumTips[2].gameObject, scaleParam3);
        yield return new WaitForSeconds(0.5f);

        //飞入效果
        GameObject flyEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
        // If the trail effect cannot be created, the 1 s flight wait is skipped too and the
        // counter updates right away.
        if (flyEffect != null) {
            flyEffect.SetActive(false);
            flyEffect.transform.parent = mView.SpecialNumTips[1].transform;
            flyEffect.transform.localPosition = Vector3.zero;
            flyEffect.transform.localScale = Vector3.one;
            flyEffect.SetActive(true);

            Destroy(flyEffect, 3);

            // A three-point curve from the second label to the throw button, with the middle point
            // halfway along plus a random offset. Random.Range(int, int) excludes its maximum, so
            // each offset is from -100 to 99. For a button at (300, -400), the middle point's x
            // falls in 50 to 249 and its y in -300 to -101.
            Vector3[] path = new Vector3[3];
            path[0] = Vector3.zero;
            path[2] = mView.ThrowDiceBtn.transform.localPosition;
            path[1] = Vector3.right * (path[2].x * 0.5f + UnityEngine.Random.Range(-100, 100)) + Vector3.up * (path[2].y * 0.5f + UnityEngine.Random.Range(-100, 100));

            Hashtable moveParam = new Hashtable();
            moveParam.Add("path", path);
            moveParam.Add("time", 0.75f);
            moveParam.Add("islocal", true);
            moveParam.Add("movetopath", false);
            moveParam.Add("easetype", iTween.EaseType.easeOutCubic);
            iTween.MoveTo(flyEffect, moveParam);
            yield return new WaitForSeconds(1f);
            Destroy(flyEffect);
        }

        // The remaining count changes only after the trail has reached the button.
        mView.RemainThrowTimes.text = LTLocalization.Get(920000009, remainThrowTimes);

        // A zero wait still yields for one frame before the tips are hidden.
        yield return new WaitForSeconds(0);

        mView.ThrowSpecialNumTips.SetActive(false);
        mView.ScreenProtectMask.SetActive(false);

        // mCompleteAnimCb could have been replaced by another call while this coroutine was
        // waiting.
        if (mCompleteAnimCb != null) {
            mCompleteAnimCb(null);
        }
    }

    /// <summary>
    /// 激活下一个位置的标记
    /// </summary>
    /// <param name="oriIdx"></param>
    /// <param name="destIdx"></param>
    /// <param name="rewards"></param>
    /// <param name="completeAnimCb"></param>
    public void ActiveMarker(int oriIdx, int destIdx, Goods[] rewards, UIEventListener.VoidDelegate completeAnimCb) {
        // The three indices and the callback are shared with GotoDestination, which reads them on
        // every step.
        mView.ScreenProtectMask.SetActive(true);

        mOriIdx = oriIdx;
        mCurIdx = mOriIdx;
        mDestIdx = destIdx;
        mCompleteAnimCb = completeAnimCb;

        int index = 0;
        // rewards[0] goes to point oriIdx + 1, and so on up to destIdx, so rewards needs destIdx -
        // oriIdx entries. A walk from 2 to 5 fills points 3, 4 and 5 from rewards[0] to
        // rewards[2].
        for (int i = oriIdx + 1; i <= destIdx; ++i) {
            mPointList[i].InitRewards(rewards[index]);
            index++;
        }

        // Starts the step chain; the callback fires when the marker reaches destIdx.
        GotoDestination();
    }

    #region 藏宝图

    /// <summary>
    /// 展示奖励
    /// </summary>
    /// <param name="rewards"></param>
    /// <param name="showRewardCb">开启礼包回调</param>
    public void ShowRewards(List<Goods> rewards, UIEventListener.VoidDelegate showRewardCb) {
        // This is a one-shot callback: _OnCloseRewardTips invokes it and then clears it, unlike
        // mCompleteAnimCb.
        mShowRewardCb = showRewardCb;

        // Effects from an earlier stage are destroyed before the popup is shown.
        if (mEffectList == null) {
            mEffectList = new List<GameObject>();
        } else {
            for (int i = 0; i < mEffectList.Count; i++) {
                Destroy(mEffectList[i]);
            }
            mEffectList.Clear();
        }

        StartCoroutine(_ShowRewards(rewards));
    }

    private IEnumerator _ShowRewards(List<Goods> rewards) {
        mView.ScreenProtectMask.SetActive(true);

        //投掷骰子的按钮变灰
        Collider collder = mView.ThrowDiceBtn.GetComponent<Collider>();
        // Stays disabled until the popup is closed.
        collder.enabled = false;

        //生成展示奖励的物体
        if (mGetRewardsTips_Rewards == null) {
            mGetRewardsTips_Rewards = new List<UI_Goods_Element>();

            GameObject rewardObj;
            for (int i = 0; i < 2; i++) {
                rewardObj = GameObject.Instantiate(mRewards.gameObject) as GameObject;
                rewardObj.transform.SetParent(mView.GetRewardsTips_RewardsParent.transform);
                rewardObj.SetActive(true);

                mGetRewardsTips_Rewards.Add(rewardObj.GetComponent<UI_Goods_Element>());
            }

            ProcessGotRewardsFormat();
        }

        UI_Goods_Element heroGift = null;
        for (int i = 0; i < mGetRewardsTips_Rewards.Count; i++) {
            // A null list, or a list shorter than the slot count, hides the unused slots.
            if (rewards == null || i >= rewards.Count) {
                mGetRewardsTips_Rewards[i].gameObject.SetActive(false);

                continue;
            }

            mGetRewardsTips_Rewards[i].gameObject.SetActive(true);
            mGetRewardsTips_Rewards[i].SetValue(rewards[i]);
        }
        // An empty list is logged but the popup is still shown, with every slot hidden.
        if (rewards == null || rewards.Count == 0) {
            LogListener.LogError("出错！收集奖励为空");
        }

        //播放弹窗动作
        mView.GetRewardsTips.transform.localPosition = Vector3.up * 1500;
        mView.GetRewardsTips_Title.transform.localScale = Vector3.zero;
        mView.GetRewardsTips.SetActive(true);

        // Lays out the slots again after their visibility has changed.
        mView.GetRewardsTips_RewardsParent.Reposition();

        Hashtable moveParam = new Hashtable();
        moveParam.Add("position", Vector3.zero);
        moveParam.Add("islocal", true);
        moveParam.Add("time", 0.5f);
        moveParam.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.MoveTo(mView.GetRewardsTips, moveParam);
        yield return new WaitForSeconds(0.57f);
        mView.GetRewardsTips_Title.transform.localScale = Vector3.one * 3;
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.25f);
        scaleParam.Add("easetype", iTween.EaseType.easeOutExpo);
        iTween.ScaleTo(mView.GetRewardsTips_Title, scaleParam);
        yield return new WaitForSeconds(0.45f);


        if (heroGift != null) {
            heroGift.gameObject.SetActive(false);
            Destroy(heroGift.gameObject);
            heroGift = null;
        }
        // The close handler is attached only after the popup animation has finished.
        UIEventListener.Get(mView.QuitGetRewardsTipsBtn).onClick = _OnCloseRewardTips;
    }

    /// <summary>
    /// 处理格式
    /// </summary>
    private void ProcessGotRewardsFormat() {
        // Slots are scaled to 0.9 with a white, outlined name. The outline color is built from 0
        // to 255 components divided by 255.
        for (int i = 0; i < mGetRewardsTips_Rewards.Count; i++) {
            mGetRewardsTips_Rewards[i].transform.localScale = Vector3.one * 0.9f;
            mGetRewardsTips_Rewards[i].Name.color = Color.white;
            mGetRewardsTips_Rewards[i].Name.effectStyle = UILabel.Effect.Outline8;
            mGetRewardsTips_Rewards[i].Name.effectColor = new Color(98 / 255.0f, 73 / 255.0f, 39 / 255.0f);
            mGetRewardsTips_Rewards[i].GiftStarParent.transform.localPosition = Vector3.up * 6.7f;
        }
    }

    /// <summary>
    /// 关闭展示奖励
    /// </summary>
    /// <param name="btn"></param>
    public void _OnCloseRewardTips(GameObject btn) {
        // Undoes the input block and the disabled throw button set up by _ShowRewards.
        mView.ScreenProtectMask.SetActive(false);

        UIEventListener.Get(mView.QuitGetRewardsTipsBtn).onClick = null;

        mView.GetRewardsTips.SetActive(false);

        //投掷骰子的按钮可以点
        Collider collder = mView.ThrowDiceBtn.GetComponent<Collider>();
        collder.enabled = true;

        // The callback is invoked once and then cleared, so a later close without a new
        // ShowRewards calls nothing.
        if (mShowRewardCb != null) {
            mShowRewardCb(null);
            mShowRewardCb = null;
        }
    }

    /// <summary>
    /// 关闭奖励窗口
    /// </summary>
    /// <returns></returns>
    public void CloseRewardsTips() {
        // Hides only the popup; the mask, the collider and the close handler keep their current
        // state.
        mView.GetRewardsTips.SetActive(false);
    }

    /// <summary>
    /// 激活最后的蘑菇
    /// </summary>
    /// <param name="mushroomType">蘑菇类型</param>
    /// <param name="isNewMushroom">是否全新的类型</param>
    /// <param name="receiveFinalMushroomCb"></param>
    public void ActiveFinalMushroom(UI_Snatch7Days_Collection_Logic.MushroomType mushroomType, bool isNewMushroom, UIEventListener.VoidDelegate receiveFinalMushroomCb) {
        // Stored for _OnReceiveMushroomDelegate, which invokes it and then clears it.
        mReceiveFinalMushroomCb = receiveFinalMushroomCb;
        StartCoroutine(_ActiveFinalMushroom(mushroomType, isNewMushroom));
    }

    /// <summary>
    /// 展示终点蘑菇
    /// </summary>
    /// <param name="mushroomType"></param>
    /// <param name="isNewMushroom"></param>
    /// <returns></returns>
    private IEnumerator _ActiveFinalMushroom(UI_Snatch7Days_Collection_Logic.MushroomType mushroomType, bool isNewMushroom) {
        mView.ScreenProtectMask.SetActive(true);

        //投掷骰子的按钮变灰
        Collider collder = mView.ThrowDiceBtn.GetComponent<Collider>();
        collder.enabled = false;

        // The last map point is treated as the final point.
        int finalIdx = mView.PointArray.Length - 1;

        // Saved so the point can go back to its map position after being zoomed to the center.
        Vector3 oriPos = mPointList[finalIdx].transform.localPosition;

        GameObject swingEffect = GUIBridge.Instance.CreatEffect("Fx_ui_qiriduobao_color");
        if (swingEffect != null) {
            swingEffect.transform.parent = transform;
            swingEffect.transform.localScale = Vector3.one;
            swingEffect.transform.localPosition = Vector3.zero;
        }

        //大蘑菇的初始形态是存在的，需要这边来处理掉
        mPointList[finalIdx].SimplifyFinalPoint();
        // Moves the final point to the local center and scales it to 3x over 0.5 s, then holds
        // until 1.5 s has passed.
        Hashtable centeredParam = new Hashtable();
        centeredParam.Add("position", Vector3.zero);
        centeredParam.Add("islocal", true);
        centeredParam.Add("time", 0.5f);
        centeredParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.MoveTo(mPointList[finalIdx].gameObject, centeredParam);

        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one * 3);
        scaleParam.Add("time", 0.5f);
        scaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleTo(mPointList[finalIdx].gameObject, scaleParam);
        yield return new WaitForSeconds(1.5f);

        // The color effect is removed before the light effect takes over.
        if (swingEffect != null) {
            swingEffect.SetActive(false);
            Destroy(swingEffect);

            swingEffect = null;
        }

        //展示光芒特效
        GameObject settledEffect = GUIBridge.Instance.CreatEffect("Fx_ui_qiriduobao_light");
        // Added to mEffectList so the clearing step below destroys it.
        if (settledEffect != null) {
            settledEffect.transform.parent = transform;
            settledEffect.transform.localScale = Vector3.one;
            settledEffect.transform.localPosition = Vector3.zero;
            mEffectList.Add(settledEffect);
        }

        yield return new WaitForSeconds(0.5f);

        //展示光芒逐渐褪去特效
        GameObject explosionEffect = GUIBridge.Instance.CreatEffect("Fx_ui_qiriduobao_flash");
        // The flash is offset 100 units along local -z.
        if (explosionEffect != null) {
            explosionEffect.transform.parent = transform;
            explosionEffect.transform.localScale = Vector3.one;
            explosionEffect.transform.localPosition = Vector3.back * 100;
            mEffectList.Add(explosionEffect);
        }

        // The point's map position is restored here, while the model takes its place at the
        // center.
        mPointList[finalIdx].RecoverFinalPoint();
        mPointList[finalIdx].transform.localPosition = oriPos;

        mMushroomType = mushroomType;
        // Stored so CollectMushroom can find the matching icon. For a type of None, the model is
        // null, and the later steps skip it.
        mMushroomModel = GetMushrommAssets(mushroomType);
        if (mMushroomModel != null) {
            mMushroomModel.transform.parent = transform;
            // The model is scaled to 150 and turned 180 degrees around y.
            mMushroomModel.transform.localScale = Vector3.one * 150;
            mMushroomModel.transform.localEulerAngles = Vector3.up * 180;
            mMushroomModel.transform.localPosition = Vector3.zero;
        }
        yield return new WaitForSeconds(1.0f);

        // One second after the model appears, the light and flash effects are destroyed; the model
        // and the shine effect stay.
        if (mEffectList == null) {
            mEffectList = new List<GameObject>();
        } else {
            for (int i = 0; i < mEffectList.Count; i++) {
                Destroy(mEffectList[i]);
            }
            mEffectList.Clear();
        }

        mView.ScreenProtectMask.SetActive(true);

        // A new type shows the new-partner tips with a shine effect; a repeated type shows the
        // diamond-conversion tips. In both cases the continue prompt appears 1 s later.
        if (isNewMushroom) {
            //展示获得新伙伴信息
            mView.GetNewMushroomTips.SetActive(true);
            //播放新伙伴出现后的闪动效果
            mNewMushroomShineEffect = GUIBridge.Instance.CreatEffect("Fx_ui_qiriduobao_back");
            if (mNewMushroomShineEffect != null) {
                mNewMushroomShineEffect.transform.parent = mView.GetNewMushroomTips_ShineEffectPoint;
                mNewMushroomShineEffect.transform.localScale = Vector3.one;
                mNewMushroomShineEffect.transform.localPosition = Vector3.zero;
            }

            //1秒后显示点击继续的按钮
            yield return new WaitForSeconds(1);
            mView.ClickReceiveNewMushroomTips.SetActive(true);
        } else {
            //显示获得碎片信息
            mView.MushroomBecomeDiamondTips.SetActive(true);

            //1秒后显示点击继续的按钮
            yield return new WaitForSeconds(1);
            mView.ClickReceiveRepeatMushroomTips.SetActive(true);
        }

        // The mask itself becomes the click-to-continue target, and only after the prompt is
        // showing.
        UIEventListener.Get(mView.ScreenProtectMask).onClick = _OnReceiveMushroomDelegate;
    }

    /// <summary>
    /// 领取终点奖励
    /// </summary>
    /// <param name="btn"></param>
    private void _OnReceiveMushroomDelegate(GameObject btn) {
        // Detaching first means a second click on the mask cannot receive the reward twice. The
        // mask stays active here; _MushroomTurnIntoDiamond turns it off.
        UIEventListener.Get(mView.ScreenProtectMask).onClick = null;
        //激活下一个状态
        mView.MushroomBecomeDiamondTips.SetActive(false);
        mView.GetNewMushroomTips.SetActive(false); ;
        mView.GetDiamondTips.SetActive(false);
        mView.ClickReceiveNewMushroomTips.SetActive(false);
        mView.ClickReceiveRepeatMushroomTips.SetActive(false);

        // A one-shot callback, cleared once it has run.
        if (mReceiveFinalMushroomCb != null) {
            mReceiveFinalMushroomCb(null);
            mReceiveFinalMushroomCb = null;
        }
    }

    #endregion
    /// <summary>
    /// 取得蘑菇资源
    /// </summary>
    /// <param name="mushroomType"></param>
    /// <returns></returns>
    private GameObject GetMushrommAssets(UI_Snatch7Days_Collection_Logic.MushroomType mushroomType) {
        // Each color maps to one asset name in the mushroom_baby bundle. None and unlisted types
        // return null, and the lighting step is then skipped.
        GameObject obj = null;
        switch (mushroomType) {
            case UI_Snatch7Days_Collection_Logic.MushroomType.None:
                obj = null;
                break;

            case UI_Snatch7Days_Collection_Logic.MushroomType.Blue:
                obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby_lan", transform);
                break;

            case UI_Snatch7Days_Collection_Logic.MushroomType.Green:
                obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby_lv", transform);
                break;

            case UI_Snatch7Days_Collection_Logic.MushroomType.Purple:
                obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby_zi", transform);
                break;

            case UI_Snatch7Days_Collection_Logic.MushroomType.Red:
                obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby", transform);
                break;

            case UI_Snatch7Days_Collection_Logic.MushroomType.Yellow:
                obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", "mushroom_baby_huang", transform);
                break;

            default:
                obj = null;
                break;
        }

        if (obj != null) {
            // Every skinned mesh is moved to layer 5, Unity's built-in UI layer.
            var mrs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
            //设置层级
            for (int i = 0; i < mrs.Length; i++) {
                mrs[i].gameObject.layer = 5;
            }


            // A light is attached as a child, 9 units along z and turned 180 degrees, so it moves
            // with the model.
            GameObject light = GUIBridge.Instance.SharedAssetsLoadUI("UI/UI_Day_light");
            if (light != null) {
                light.transform.SetParent(obj.transform);
                light.transform.localPosition = new Vector3(0f, 0f, 9f);
                light.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            }
        }
        return obj;
    }

    /// <summary>
    /// 蘑菇转变为钻石
    /// </summary>
    /// <param name="diamondCount"></param>
    /// <param name="completeAnimCb"></param>
    public void MushroomTurnIntoDiamond(int diamondCount, UIEventListener.VoidDelegate completeAnimCb) {
        // Replaces mCompleteAnimCb, which the coroutine calls when it finishes.
        mCompleteAnimCb = completeAnimCb;
        StartCoroutine(_MushroomTurnIntoDiamond(diamondCount));
    }

    private IEnumerator _MushroomTurnIntoDiamond(int diamondCount) {
        // The shown mushroom is removed before the diamond tips appear.
        if (mMushroomModel != null) {
            mMushroomModel.SetActive(false);
            Destroy(mMushroomModel);
            mMushroomModel = null;
        }

        mView.GetDiamondTips.transform.localScale = Vector3.one;
        // The diamond count is shown as a plain number.
        mView.GetDiamondInfo.text = diamondCount.ToString();
        mView.GetDiamondTips.SetActive(true);

        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.35f);
        iTween.ScaleTo(mView.GetDiamondTips, scaleParam);
        // The tips stay up for 1 s before they are hidden and the input block from the
        // final-mushroom sequence is lifted.
        yield return new WaitForSeconds(1);

        mView.GetDiamondTips.SetActive(false);
        mView.ScreenProtectMask.SetActive(false);

        if (mCompleteAnimCb != null) {
            mCompleteAnimCb(null);
        }
    }

    /// <summary>
    /// 收集蘑菇
    /// </summary>
    /// <param name="completeAnimCb"></param>
    public void CollectMushroom(UIEventListener.VoidDelegate completeAnimCb) {
        // Replaces mCompleteAnimCb, which the coroutine calls after the model has flown away.
        mCompleteAnimCb = completeAnimCb;
        StartCoroutine(_CollectMushroom());
    }

    /// <summary>
    /// 飞入对应的收集处
    /// </summary>
    /// <returns></returns>
    private IEnumerator _CollectMushroom() {
        // iTween gets no islocal flag here, so the move targets a world position, which matches
        // the icon's transform.position. With no matching icon, the target is the world origin.
        Vector3 targetPos = GetMatchMushroomPos();

        Hashtable moveParam = new Hashtable();
        moveParam.Add("position", targetPos);
        moveParam.Add("time", 0.5f);
        moveParam.Add("easetype", iTween.EaseType.linear);
        if (mMushroomModel != null) {
            iTween.MoveTo(mMushroomModel, moveParam);
        }
        
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.zero);
        scaleParam.Add("time", 0.5f);
        scaleParam.Add("easetype", iTween.EaseType.linear);
        if (mMushroomModel != null) {
            iTween.ScaleTo(mMushroomModel, scaleParam);
        }

        // The wait is slightly longer than the 0.5 s tweens, so the model is destroyed only after
        // it has shrunk away.
        yield return new WaitForSeconds(0.55f);

        if (mMushroomModel != null) {
            mMushroomModel.SetActive(false);
            Destroy(mMushroomModel);
        }
        // Cleared even when the model was null, so a later call never sees a stale reference.
        mMushroomModel = null;

        if (mCompleteAnimCb != null) {
            mCompleteAnimCb(null);
        }
    }

    /// <summary>
    /// 获取匹配的蘑菇位置
    /// </summary>
    /// <returns></returns>
    private Vector3 GetMatchMushroomPos() {
        // The loop does not stop at the first match, so if several icons share the type, the last
        // one wins.
        Vector3 targetPos = Vector3.zero;
        for (int i = 0; i < mCollectionList.Count; ++i) {
            if (mCollectionList[i].Type == mMushroomType) {
                targetPos = mCollectionList[i].transform.position;
            }
        }

        return targetPos;
    }
    #region 立体骰子接口
    /// <summary>
    /// 加载骰子
    /// </summary>
    private void LoadDice() {
        // Only the first call spawns the die; its child Animator and Camera are cached for
        // PlayDiceAnimation and SetDiceState.
        if (mDice == null) {
            mDice = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_dice", "dice", transform);

            if (mDice != null) {
                DiceAnimator = mDice.transform.GetComponentInChildren<Animator>();
                DiceCamera = mDice.transform.GetComponentInChildren<Camera>();
            }
            mDice.SetActive(false);
        }
    }

    /// <summary>
    /// 播放骰子动画
    /// </summary>
    /// <param name="name"></param>
    private void PlayDiceAnimation(string name) {
        // Without an Animator, no animation and no sound play.
        if (DiceAnimator == null) {
            return;
        }

        // Toggling the die off and on resets its Animator, so the roll restarts even when the same
        // number is rolled twice.
        mDice.SetActive(false);
        mDice.SetActive(true);

        var anr = DiceAnimator.GetNextAnimatorStateInfo(0);
        // The state name must match one of the Animator's states, for example "1" to "6".
        DiceAnimator.Play(name.ToString());

        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "dice");
    }

    /// <summary>
    /// Hide骰子的显示
    /// </summary>
    /// <param name="visibale"></param>
    public void SetDiceState(bool visibale) {
        // This affects only the camera object; the die itself stays in whatever state ThrowDice
        // left it.
        if (DiceCamera != null) {
            DiceCamera.gameObject.SetActive(visibale);
        }
    }

    #endregion

	/// <summary>
	/// Repeats the cloud cleanup from ClosedUI, for the case where the object is destroyed without
	/// being closed; the null check prevents a double destroy.
	/// </summary>
	private void OnDestroy()
    {
        if (mCloudEffect != null)
        {
            mCloudEffect.SetActive(false);
            DestroyImmediate(mCloudEffect);
            mCloudEffect = null;
        }
    }

    /// <summary>
    /// Called from OpenUI. It hides the left info on the shared top bar, shows the bar, and then
    /// plays the open animation if a UIAnimator is attached.
    /// </summary>
    public void ShowAnim() {
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        UIAnimator ua = gameObject.GetComponent<UIAnimator>();
        if (ua == null)
            return;
        ua.ShowAnim();
    }

    /// <summary>
    /// Called from ClosedUI; it brings back the top bar's left info before the hide animation
    /// plays.
    /// </summary>
    public void HideAnim(bool notCloseBg = false) {
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
        UIAnimator ua = gameObject.GetComponent<UIAnimator>();
        if (ua == null)
            return;
        ua.HideAnim(true);
    }
}
