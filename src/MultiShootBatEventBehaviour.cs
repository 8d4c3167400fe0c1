/*
 * Runs a bat-shooting minigame attached to a multi-dungeon map event. Starting the event registers
 * two server handlers and plays a dialogue, and after a 2-second delay it loads the player's
 * foster-level data and opens the game UI. Each frame, Doing spawns bats on a random timer
 * weighted by per-level proportions, and CalculateHit handles escapes, arrow hits and the cannon
 * phase. When no bats remain or life reaches zero, GameOver reports the round to the server, whose
 * reply either advances to the next level or offers a diamond retry. Leaving requests rewards,
 * then chests are opened, experience is settled, and End restores the map. mState/mLastState gate
 * input and spawning, while pState sequences cannon shots.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.DataDesc.Serialize;
/// <summary>
/// Event behaviour whose overrides (Visible, Beging, Doing, End, Destroy) are called from outside;
/// every round's data lives in instance fields, and BeginGame re-initialises them for each level.
/// </summary>
public class MultiShootBatEventBehaviour : EventBehaviour
{
    #region [filed]
    //子界面
    UI_ShootBatEvent_Logic mShootBatEvent_Logic = null;
    public UI_PreEventTips_Logic mPreEventTipsView = null;

    //奖励宝箱
    private List<Chest> mRewards = null;
    //下一关座驾
    Chest NextChest = null;
    /// <summary>
    /// Zero-based index into every per-level foster array; it is reset to 0 on activation and
    /// incremented on each passed level, and the UI shows mGameLevel + 1.
    /// </summary>
    private int mGameLevel = 0;

    //养成信息
    private int mForterLv = 0;
    private int mForterExp = 0;
    /// <summary>
    /// Config for the player's foster level: BatLife, ArrowCount, BatAmount, BatProportion,
    /// BatSpeed, BatApear and Cost are indexed by mGameLevel, while BatEffect and EscapeLife are
    /// indexed by (int)bat type.
    /// </summary>
    private ShootBatEventFoster mFoster = null;
    //特效
    GameObject mQuestionMarkEffect = null;
    /// <summary>
    /// 记录是否是消耗钻石挑战    打完回来需要免费重新挑战
    /// </summary>
    bool IsDiamond = false;

    /// <summary>
    /// 当前从这个地图上获得的秘宝块数量
    /// </summary>
    private int mCurrentTreasurePieceCount = 0;
    /// <summary>
    /// 角色当前是否已经获得了秘宝碎片
    /// </summary>
    private bool mHasTreasurePiece = false;

    /// <summary>
    /// Treasure-piece window opened in _OnExitDelegate and closed in Destroy.
    /// </summary>
    private UI_SmallEvent_Logic mSmallEventUI = null;
    //游戏状态
    private PromotionState pState;
    /// <summary>
    /// Doing and CalculateHit act only in Start or ArrowPromotion, and _OnShoot reads it to choose
    /// between crossbow and cannon.
    /// </summary>
    private GameState mState;//当前游戏状态
    /// <summary>
    /// State restored by StartGame. PauseGame, GameOver and _OnTryAgainDelegate write it, and
    /// _ContinueDelegate reads it to pick the weapon for the next level.
    /// </summary>
    private GameState mLastState;//上一个游戏状态
    #endregion






    //游戏数据
    #region [Filed]
    /// <summary>
    /// 已经刷出来的蝙蝠
    /// </summary>
    private List< UI_ShootBatEvent_Bat> mBatlist = null;
    /// <summary>
    /// 蝙蝠出生的位置
    /// </summary>
    private List<Vector3> mBatBornPoslist = null;
    /// <summary>
    /// 子弹集合
    /// </summary>
    private List<GameObject> mArrowList = null;
    /// <summary>
    /// 剩余蝙蝠数量
    /// </summary>
    private int mBatCount = 0;
    /// <summary>
    /// 蝙蝠出现时间间隔
    /// </summary>
    private float mSpacingTime = 0;
    /// <summary>
    /// 蝙蝠出现计时
    /// </summary>
    private float mBornTime = 0f;
    /// <summary>
    /// 箭矢数量
    /// </summary>
    private int mArrowCount = 0;
    /// <summary>
    /// 进入限时箭矢之前的箭矢数量
    /// </summary>
    private int mLastlvArrowCount = 0;
    /// <summary>
    /// 超级箭矢数量
    /// </summary>
    private int mPromotionArrowCount = 0;
    /// <summary>
    /// 人物的血量
    /// </summary>
    private int mPlyerLife = 0;
    /// <summary>
    /// 允许生成蝙蝠的范围偏移量
    /// </summary>
    protected Vector2 Offset;
    /// <summary>
    /// 屏幕边界
    /// </summary>
    protected Vector2 mBorder;
    /// <summary>
    /// 血量上限
    /// </summary>
    private int MaxLife = 0;
    /// <summary>
    /// 碰撞范围
    /// </summary>
    protected float JudgeRange = 50;

    /// <summary>
    /// 游戏状态
    /// </summary>
    private enum GameState
    {
        /// <summary>
        /// Default before the first BeginGame; the frame logic ignores it.
        /// </summary>
        None,
        Pause, //游戏暂停界面
        /// <summary>
        /// Set by BeginGame; spawning and hit checks stay idle until a UI callback runs StartGame.
        /// </summary>
        Wait,//等待开局状态
        Start,//正常状态
        ArrowPromotion,//触发箭矢转换状态
        End,//游戏结束
    }
    /// <summary>
    /// Cannon sub-state: Waiting after a gold bat is killed, None once BecomeSuperWeapon switches
    /// the weapon, Begin while a cannon shot flies, Over on its explosion, and None again after
    /// CalculateHit clears the bats.
    /// </summary>
    private enum PromotionState
    {
        None,
        Waiting,//等待升级
        Begin,//开始升级
        Over,//超级箭矢爆炸后 升级状态才结束
    }
    #endregion



    /// <summary>
    /// Empty override that does not call base.Awake, so no base Awake logic runs for this
    /// behaviour.
    /// </summary>
    protected override void Awake()
    {
    }
    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);
    } 
    /// <summary>
    /// 事件闪烁
    /// 在MapEvent_Logic中会被调用
    /// </summary>
    public override void Visible()
    {
        // Returns early if the marker already exists, so repeated calls create no duplicate effect
        // or label.
        if (mQuestionMarkEffect != null)
            return;

        //创建问好特效
        mQuestionMarkEffect = GUIBridge.Instance.CreatEffect(mEvent.ResName, mEvent.Position, Quaternion.identity, this.transform);

        //加载文字一闪一闪，引导玩家
        GameObject sceneUI = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, this.transform);
        if (sceneUI != null)
        {
            // Reparents the label and sets its position and scale in local space, placing it 2.5
            // units above the event.
            sceneUI.transform.parent = this.transform;
            sceneUI.transform.localPosition = Vector3.up * 2.5f;
            sceneUI.transform.localScale = Vector3.one;

            SceneUI_Logic logic = sceneUI.AddComponent<SceneUI_Logic>();
            logic.ShowWordTitle(LTLocalization.Get(920870007), false);
        }
        
        // The event counts as Over while it only shows its marker; Beging moves it to Doing.
        mEvent.State = BaseEvent.EState.Over;
    }


    /// <summary>
    /// 事件开始
    /// 在MapEvent_Logic中会被调用
    /// </summary>
    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Doing;
        // Calls the confirm handler directly with a null button, so no confirmation click is
        // needed before the handlers are registered.
        _OnConfirmDelegate(null);
        return false;
    }
    /// <summary>
    /// 高亮显示预开始界面
    /// </summary>
    /// <param name="btn"></param>
    private void _OnConfirmDelegate(GameObject btn)
    {
        // Doing is set again here because this handler can also be reached through the tips view.
        mEvent.State = BaseEvent.EState.Doing;
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.HideTipsWnd();
            mPreEventTipsView = null;
        }

        //注册射击蝙蝠关卡成功
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GAME, (short)ProtocolGame.MULTIDUNGEONSSHOOTBATEVENT, S2C_ShootBatEvent);
        //注册射击返回奖励成功
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GAME, (short)ProtocolGame.MULTIDUNGEONSSHOOTBATEVENTREWARD, S2C_ShootBatEventReward);
        // Both handlers must be registered before GameOver sends its first result. Closing the
        // dialogue calls ActiveShootBatEvent, which starts the event.
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ActiveShootBatEvent, false, false);
        
    }
    private void ActiveShootBatEvent(GameObject btn)
    {
        // Hides the top bar and dungeon view for the whole minigame; End shows them again.
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        ((MultiDungeonsApp)mBaseApp).MultiDungeonsView.HideUI(false);

        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);
        if (go != null)
        {
            UI_AdventureTips_Logic tipsLogic = go.AddComponent<UI_AdventureTips_Logic>();
            tipsLogic.OpenUI();
            tipsLogic.ShowPreEventTips(mEvent, null);
        }

        // Each activation starts from level 0 with an empty reward list, reusing the list when it
        // already exists.
        mGameLevel = 0;
        if (mRewards == null)
            mRewards = new List<Chest>();
        else
            mRewards.Clear();


        // The first run is never a diamond retry. OnGameReady is called by name through Invoke
        // after 2 seconds, so renaming it breaks that call without a compile error.
        IsDiamond = false;
        //等待UI界面加载
        Invoke("OnGameReady", 2.0f);
    }


    /// <summary>
    /// 射击蝙蝠-服务器返回关卡结果
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_ShootBatEvent(BinaryReader ios)
    {
        // Parses the round result that GameOver requested.
        MultiDungeonsShootBatEvent msg = ProtocolBridge.Instance.MultiDungeonsShootBatEvent(ios);

        // Both chest lookups may return null; the pass branch tests for that.
        Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(msg.S_ChestIdx);
        NextChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(msg.S_NextChestIdx);//服务器发来下一关的宝箱
        // mGameLevel is incremented before any lookup, so the arrays below are read at the index
        // of the level about to be played.
        if (msg.Passed == true)
        {
            //游戏逻辑层累加关卡宝箱
            mGameLevel++;
            if (chest != null && !mRewards.Contains(chest))
                mRewards.Add(chest);

            //监测超级箭矢
            int[] batNum;
            bool isPromotion = false;
            // A further level exists only while mGameLevel < Cost.Length. Example: with Cost
            // length 3, passing index 1 makes mGameLevel 2, so that level's bat range and arrows
            // are used. Passing index 2 makes it 3, which gives batNum {0,0} and no added arrows.
            if (mGameLevel < mFoster.Cost.Length)
            {
                batNum = mFoster.BatAmount[mGameLevel];
                isPromotion = true;
            }
            else//超过关卡上限，直接给奖励
            {
                batNum = new int[2] { 0, 0 };
            }
            // With no current and no next chest, the event ends immediately and no GameWin screen
            // appears.
            if (chest == null && NextChest == null)
            {
                LogListener.LogError("获得宝箱为空，跳出游戏");
                End();
                return;
            }
            // Arrows carry over between levels and the next level's ArrowCount is added on top.
            // mLastlvArrowCount stores the total so a failed attempt can return to it.
            int addArrow = isPromotion? mFoster.ArrowCount[mGameLevel]:0;
            mArrowCount += addArrow;
            mLastlvArrowCount = mArrowCount;
            // GameWin offers Continue (_ContinueDelegate) or Leave (_WinLeaveDelegate, which
            // claims the rewards).
            mShootBatEvent_Logic.GameWin(mRewards, NextChest, isPromotion, mArrowCount,addArrow, batNum, _ContinueDelegate, _WinLeaveDelegate);
            NextChest = null;
        }
        else
        {
            // On failure the arrow count goes back to the value saved at the last pass, so arrows
            // spent in the failed attempt are restored.
            mArrowCount = mLastlvArrowCount;
            //当前关卡的消费
            int lv = Mathf.Min(mGameLevel, mFoster.Cost.Length-1);
            // Clamps the index to the last Cost entry. Example: Cost length 3 with mGameLevel 5
            // gives lv 2.
            int cost = mFoster.Cost[lv];
            // GameFail offers a paid retry (_AgainDelegate) or leaving without rewards.
            mShootBatEvent_Logic.GameFail(mRewards,cost, _AgainDelegate, _FailedLeaveDelegate);
        }
    }
    /// <summary>
    /// 等待UI动画一帧后加载游戏正文
    /// </summary>
    private void OnGameReady()
    {
        //养成信息
        mForterLv = PlayerPrefsBridge.Instance.GetFosterEventLevel(EventFoster.EType.ShootBat);
        // A stored level of 0 is read as level 1, so the foster lookup always asks for level 1 or
        // higher.
        mForterLv = Mathf.Max(1, mForterLv);
        mForterExp = PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.ShootBat);

        mFoster = EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.ShootBat, mForterLv) as ShootBatEventFoster;
        // Without foster data the method returns before the game UI exists, so
        // mShootBatEvent_Logic stays null.
        if (mFoster == null)
        {
            LogListener.LogError("获取Foster失败");
            return;
        }
        ((MultiDungeonsApp)mBaseApp).DungeonsCamera.IfForbitGestureControl = true;
        // Fresh lists for every game; Doing, CalculateHit and GameOver use them without null
        // checks in the hit loops.
        mBatlist = new List<UI_ShootBatEvent_Bat>();
        mBatBornPoslist = new List<Vector3>();
        mArrowList = new List<GameObject>();

        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ShootBatEvent, GUIBridge.UI_Root);
        if (go != null)
        {
            mShootBatEvent_Logic = go.AddComponent<UI_ShootBatEvent_Logic>();
            // First level's values; mGameLevel is 0 here after ActiveShootBatEvent.
            int batLife = mFoster.BatLife[mGameLevel];//血量
            int arrowCount = mFoster.ArrowCount[mGameLevel];//箭矢数
            // Random.Range with ints excludes the upper bound, so +1 makes it inclusive: {3,5}
            // yields 3, 4 or 5 bats.
            int batCount = UnityEngine.Random.Range(mFoster.BatAmount[mGameLevel][0], mFoster.BatAmount[mGameLevel][1]+1);//蝙蝠数量
            // BeginGame leaves the state at Wait. Setting mLastState to Start means StartGame,
            // passed to OpenUI, moves the game into Start.
            mLastState = GameState.Start;
            BeginGame(batLife, arrowCount, batCount);

            // OpenUI receives the rule, resume, shoot and start callbacks; all player input
            // reaches this class through them.
            mShootBatEvent_Logic.OpenUI(batLife,arrowCount, UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow, _OncheckRule, _OnContinueGame, _OnShoot,StartGame);
            //初始化特效为隐藏
            if (mQuestionMarkEffect != null)
            {
                // Hides the map marker while the minigame is open.
                mQuestionMarkEffect.SetActive(false);
            }


            //换背景音乐
            LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.ShootBatBg);
        }
    }
    /// <summary>
    /// Cancelling marks the event Over and closes the tips window; no handlers or UI are set up on
    /// this path.
    /// </summary>
    private void _OnCancleDelegate(GameObject btn)
    {
        mEvent.State = BaseEvent.EState.Over;
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.HideTipsWnd();
            mPreEventTipsView = null;
        }
    }
    /// <summary>
    /// 胜利离开事件
    /// </summary>
    private void _WinLeaveDelegate(GameObject obj)
    {
        //隐藏特效
        if (mQuestionMarkEffect != null)
        {
            mQuestionMarkEffect.SetActive(false);
        }
        // Asks the server for the rewards; the reply arrives at S2C_ShootBatEventReward.
        C2S_GetShootBatReward(true);
    }
    /// <summary>
    /// 战败离开事件
    /// </summary>
    /// <param name="obj"></param>
    private void _FailedLeaveDelegate(GameObject obj)
    {
        //隐藏特效
        if (mQuestionMarkEffect != null)
        {
            mQuestionMarkEffect.SetActive(false);
        }
        C2S_GetShootBatReward(false);//不获取奖励
    }
    /// <summary>
    /// 请求拿本次的奖励 同时消除事件
    /// </summary>
    private void C2S_GetShootBatReward(bool iswin)
    {
        // The same request serves win and loss; the flag tells the server whether the chests are
        // claimed.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsShootBatEventReward(iswin));
    }

    /// <summary>
    /// 射击蝙蝠-返回奖励
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_ShootBatEventReward(BinaryReader ios)
    {
        // Reply to C2S_GetShootBatReward.
        MultiDungeonsShootBatEventReward msg = ProtocolBridge.Instance.MultiDungeonsShootBatEventReward(ios);

        // Only logs; the rewards are processed either way.
        if (msg.S_Gid != mGid && msg.S_Idx != mId)
        {
            LogListener.LogError("无法消除事件！事件id和gid与服务器不匹配 \n msg.S_Gid = " + msg.S_Gid + "\n mGid = " + mGid + "\n msg.S_Idx = " + msg.S_Idx + "\n mId = " + mId);
        }

        MultiDungeonsApp mapApp = mBaseApp as MultiDungeonsApp;
        // A count mismatch is only logged, because the server's list replaces the local one right
        // after.
        if (mRewards.Count != msg.S_Rewards.Length)
            LogListener.LogError("累积的宝箱数量和获得的宝箱数量不一致！");

        mRewards.Clear();
        //收获奖励 小地图感叹号消失
        for (int i = 0; i < msg.S_Rewards.Length; i++)
        {
            // Null entries are skipped. Each valid chest is kept for the opening screen and also
            // added to the map's drop list.
            if (msg.S_Rewards[i] != null)
            {
                mRewards.Add(msg.S_Rewards[i]);
                mapApp.AddDropList(msg.S_Rewards[i]);
            }
        }
        //handle treasure event
        mCurrentTreasurePieceCount = 0;
        if (mCurrentTreasurePieceCount > mapApp.CurrentTreasureNum)
        {
            mapApp.CurrentTreasureNum = mCurrentTreasurePieceCount;
            mHasTreasurePiece = true;
        }


        // 播放独占奖励
        if (msg.Result && msg.S_Rewards.Length > 0)
        {
            // On a win with chests, the game UI is hidden while the chest-list screen runs, and
            // _OnOpenChestsEnd shows it again. Otherwise the rewards are dropped and GiveUpRewards
            // leads to SettlementExp.
            mShootBatEvent_Logic.gameObject.SetActive(false);
            GUIBridge.Instance.OpenChestListUI(mRewards, _OnOpenChestsEnd);
        }
        else
        {
            mRewards.Clear();
            mShootBatEvent_Logic.GiveUpRewards(SettlementExp);
        }
        return;
    }


    /// <summary>
    /// 开奖励结束后回调
    /// </summary>
    /// <param name="btn"></param>
    private void _OnOpenChestsEnd(GameObject btn)
    {
        // Clearing the list makes SettlementExp skip the chest step and go straight to experience.
        mRewards.Clear();
        mShootBatEvent_Logic.gameObject.SetActive(true);
        SettlementExp(null);
    }
    /// <summary>
    /// Runs when a chest is clicked on the settlement screen. It finds the chest by Idx, builds
    /// goods copies with their loot amounts, removes the chest, and lets the UI return to
    /// SettlementExp, which repeats until no chests remain.
    /// </summary>
    private void _OpenChest(GameObject btn)
    {
        UI_GameEvent_Chest gec = btn.GetComponent<UI_GameEvent_Chest>();
        Chest currentChest = null;
        for (int i = 0; i < mRewards.Count; i++)
        {
            if (mRewards[i].Idx == gec.ChestIdx)
            {
                currentChest = mRewards[i];
                break;
            }
            
        }
        // Each loot entry becomes a fresh goods copy whose Count is set to the loot Amount.
        List<Goods> goodsList = new List<Goods>();
        for (int i = 0; i < currentChest.Loots.Length; i++)
        {
            Goods goods = Goods.GoodsFetcher.GetGoodsCopy(currentChest.Loots[i].Idx);
            goods.Count = currentChest.Loots[i].Amount;
            goodsList.Add(goods);
        }
        if (mRewards.Count > 0)
        {
            mRewards.Remove(currentChest);
        }
        mShootBatEvent_Logic.OpenChest(gec, goodsList, SettlementExp);
    }
    /// <summary>
    /// 游戏结算
    /// </summary>
    /// <param name="btn"></param>
    private void SettlementExp(GameObject btn)
    {
        //开宝箱
        if (mRewards.Count > 0)
        {
            // While chests remain, the chest screen is shown, and every opened chest returns here
            // through _OpenChest. Experience is settled only once the list is empty.
            mShootBatEvent_Logic.EnterSettlement(
                new UIEventListener.VoidDelegate(_OpenChest),
                null
                );
            return;
        }


        //经验
        float preEventExp = (float)mForterExp / mFoster.NextExp;
        //现在等级
        int nowLv = PlayerPrefsBridge.Instance.GetFosterEventLevel(EventFoster.EType.ShootBat);
        // preEventExp and nowEventExp are fractions of each level's NextExp; 30 of 100 gives 0.3.
        int nowExp = PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.ShootBat);
        ShootBatEventFoster nowFoster = EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.ShootBat, nowLv) as ShootBatEventFoster;
        if (nowFoster == null)
        {
            LogListener.LogError("获取ShootBatEventFoster失败");
            _OnExitDelegate(null);
            return;
        }
        float nowEventExp = (float)nowExp / nowFoster.NextExp;
        int addExp = 0;
        // At the same level the gain is the plain difference. After a level-up the rest of the old
        // level is added: old level 2 at 80/100 and new level 3 at 30 gives 100 + 30 - 80 = 50.
        if (mForterLv == nowLv)
        {
            addExp = nowExp - mForterExp;
        }
        else
        {
            addExp = mFoster.NextExp + nowExp - mForterExp;
        }
        // A gain of zero or less skips the experience screen, exits at once and logs the value.
        if (addExp > 0)
        {
            mShootBatEvent_Logic.SettleGameExp(mForterLv, preEventExp, nowLv, nowEventExp, addExp, nowFoster.Cost.Length, _OnExitDelegate);
        }
        else
        {
            _OnExitDelegate(null);
            LogListener.LogError("获得经验有误 addExp = " + addExp);
        }
    }


    /// <summary>
    /// 离开游戏
    /// </summary>
    /// <param name="btn"></param>
    private void _OnExitDelegate(GameObject btn)
    {
        // When a treasure piece is flagged, the small-event window plays before leaving. If it
        // fails to open, the exit goes ahead directly.
        if (mHasTreasurePiece)
        {
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
            if (go == null)
            {
                _OnExitGameDelegate(null);
            }
            else
            {
                mSmallEventUI = go.AddComponent<UI_SmallEvent_Logic>();
                mSmallEventUI.OpenUI();
                mSmallEventUI.GetMapTreasurePieces(null, Vector3.zero, _OnExitGameDelegate);
            }
        }
        else
        {
            _OnExitGameDelegate(null);
        }
    }

    private void _OnExitGameDelegate(GameObject btn)
    {
        // End calls Destroy, so every minigame UI is closed before the closing dialogue opens.
        End();
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx, null, false, false);
    }

    /// <summary>
    /// 继续挑战这场射击蝙蝠游戏界面
    /// </summary>
    /// <param name="btn"></param>
    private void _ContinueDelegate(GameObject btn)
    {
        // Continuing after a pass is free, so the next result is reported without the diamond
        // flag.
        IsDiamond = false;
        // Guards against a level index beyond the configured levels; in that case nothing starts
        // and only an error is logged.
        if (mGameLevel < mFoster.BatLife.Length)
        {
            int batLife = mFoster.BatLife[mGameLevel];
            //箭矢数,如果保留的箭矢更多，则用剩余箭矢继续
            int arrowCount= mFoster.ArrowCount[mGameLevel];
            // Carried arrows win if there are more: 7 left against a level value of 5 gives 7.
            arrowCount = Mathf.Max(mArrowCount, arrowCount);
            int batCount = UnityEngine.Random.Range(mFoster.BatAmount[mGameLevel][0], mFoster.BatAmount[mGameLevel][1]+1);//蝙蝠数量
            // BeginGame sets Wait; play resumes when TryContinue calls StartGame, which restores
            // mLastState.
            BeginGame(batLife, arrowCount, batCount);

            UI_ShootBatEvent_Weapon_Logic.WeaponType weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow;
            // mLastState holds the state at the end of the last round. If it ended during the
            // cannon phase, the next level opens with the cannon and its remaining shots.
            if (mLastState == GameState.Start)
            {
                weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow;
            }
            else if (mLastState == GameState.ArrowPromotion)
            {
                weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Cannon;
                arrowCount = mPromotionArrowCount;
            }
            mShootBatEvent_Logic.TryContinue(arrowCount, batLife, mGameLevel+1, weaponType,StartGame);
        }
        else
        {
            LogListener.LogError("射击蝙蝠的关卡越界了");
        }
    }
    /// <summary>
    /// 再次挑战这场射击蝙蝠游戏界面
    /// </summary>
    /// <param name="btn"></param>
    private void _AgainDelegate(GameObject btn)
    {
        // The warning shows this level's Cost; confirming leads to _OnTryAgainDelegate.
        string title = LTLocalization.Get(928220001);
        string info = LTLocalization.Get(928220002, mFoster.Cost[mGameLevel]);
        GUIBridge.Instance.ShowWarningTips(title, info, LTLocalization.Get(928220003), LTLocalization.Get(928220004), _OnTryAgainDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate);
    }
    /// <summary>
    /// 确保钻石足够进行游戏
    /// </summary>
    /// <param name="obj"></param>
    private void _OnTryAgainDelegate(GameObject obj)
    {
        // Closes the warning before anything else, in both the affordable and unaffordable cases.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        // Because mLastState is set to Start here, the weapon check below always chooses the
        // crossbow on a retry.
        mLastState = GameState.Start;
        int cost = mFoster.Cost[mGameLevel];
        // Only compares the cost with the local diamond total; this method deducts nothing.
        // IsDiamond = true is sent with the next round result from GameOver.
        if (cost <= PlayerPrefsBridge.Instance.TotalDiamond)
        {
            IsDiamond = true;
            if (mGameLevel < mFoster.BatLife.Length)
            {
                int batLife = mFoster.BatLife[mGameLevel];
                //箭矢数,如果保留的箭矢更多，则用剩余箭矢继续
                int arrowCount = mFoster.ArrowCount[mGameLevel];
                // mArrowCount was reset to mLastlvArrowCount when the failure arrived, so the
                // retry starts from the arrows held at the last pass.
                arrowCount = Mathf.Max(mArrowCount, arrowCount);
                int batCount = UnityEngine.Random.Range(mFoster.BatAmount[mGameLevel][0], mFoster.BatAmount[mGameLevel][1]+1);//蝙蝠数量
                BeginGame(batLife, arrowCount, batCount);

                UI_ShootBatEvent_Weapon_Logic.WeaponType weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow;
                if (mLastState == GameState.Start)
                {
                    weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow;
                }
                else if (mLastState == GameState.ArrowPromotion)
                {
                    weaponType = UI_ShootBatEvent_Weapon_Logic.WeaponType.Cannon;
                    arrowCount = mPromotionArrowCount;
                }

                mShootBatEvent_Logic.TryContinue(arrowCount, batLife, mGameLevel + 1, weaponType, StartGame);
            }
            else
            {
                LogListener.LogError("射击蝙蝠的关卡越界了");
            }
        }
        else
        {
            // Not enough diamonds: a system tip is shown and the game stays on the failure screen.
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928150009), null, false);
        }
    }




    /// <summary>
    /// 开局
    /// </summary>
    /// <param name="life"></param>
    /// <param name="arrow"></param>
    /// <param name="batCount"></param>
    private void BeginGame(int life, int arrow, int batCount)
    {
        // Bounds come from the UIRoot's manual resolution. A 1280x720 root gives mBorder
        // (640,360), and with Offset (85,125) objects count as out of bounds past |x| > 725 or |y|
        // > 485.
        UIRoot root = GUIBridge.UI_Root.GetComponent<UIRoot>();
        int width = root.manualWidth;
        int height = root.manualHeight;
        Offset = new Vector2(85.0f, 125.0f);
        mBorder = new Vector2(width / 2, height / 2);
        // Wait keeps Doing and CalculateHit idle until StartGame.
        mState = GameState.Wait;

        mPlyerLife = life;
        MaxLife = life;
        mArrowCount = arrow;
        mBatCount = batCount;
        // With the spawn timer and interval both zero, the first bat appears on the first active
        // frame.
        mSpacingTime = 0;
        mBornTime = 0;

    }
    private void StartGame(GameObject btn)
    {
        // Restores the state saved by PauseGame or set before BeginGame, and resumes any bat
        // tweens paused by PauseGame.
        mState = mLastState;
        //恢复蝙蝠上下运动
        for (int i = 0; i < mBatlist.Count; i++)
        {
            iTween.Resume(mBatlist[i].Bat);
        }
    }
    /// <summary>
    /// 暂停游戏
    /// </summary>
    private void PauseGame()
    {
        // Saves the current state so StartGame can return to it. Game speed 0 freezes play until
        // _OnContinueGame restores the default speed.
        mLastState = mState;
        mState = GameState.Pause;

        AppBridge.Instance.SetGameSpeed(0);

        //暂停蝙蝠上下运动
        for (int i = 0; i < mBatlist.Count; i++)
        {
            iTween.Pause(mBatlist[i].Bat);
        }
    }


    //end
    IEnumerator GameOver(bool iswin)
    {
        // The state becomes End at once, so Doing and CalculateHit stop during the 0.7-second
        // delay and the end-of-round check cannot start a second GameOver.
        mLastState = mState;
        mState = MultiShootBatEventBehaviour.GameState.End;
        yield return new WaitForSeconds(0.7f);

        // The result also carries IsDiamond, which is true only for a retry confirmed in
        // _OnTryAgainDelegate.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsShootBatEvent(iswin, IsDiamond));


        // Arrows and bats are destroyed immediately and the parallel lists are cleared, so the
        // next level starts with an empty screen.
        if (mArrowList != null)
        {
            for (int i = 0; i < mArrowList.Count; i++)
            {
                if (mArrowList[i] != null)
                    GameObject.DestroyImmediate(mArrowList[i]);
            }
            mArrowList.Clear();
        }

        if (mBatlist != null)
        {
            for (int i = 0; i < mBatlist.Count; i++)
            {
                if (mBatlist[i] != null && mBatlist[i].Bat != null)
                    GameObject.DestroyImmediate(mBatlist[i].Bat);
            }
            mBatlist.Clear();
        }
        if (mBatBornPoslist != null)
            mBatBornPoslist.Clear();
    }

    #region [射击特效部分]


    /// <summary>
    /// 射箭
    /// </summary>
    private void _OnShoot(GameObject btn)
    {
        // Crossbow mode uses one arrow per shot. With no arrows the tap is ignored; running out of
        // arrows does not end the round, only life or the bat queue does.
        if (mState == GameState.Start)
        {
            if (mArrowCount == 0)
            {
                LogListener.Log("箭矢数量为0");
                return;
            }
            mArrowCount--;
            // Crossbow arrows are tracked in mArrowList for the bounds and collision checks.
            GameObject go = mShootBatEvent_Logic.ShootBot(mArrowCount, UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow, null);
            mArrowList.Add(go);
        }
        else if (mState == GameState.ArrowPromotion)
        {
            // Only one cannon shot at a time: firing waits until pState returns to None.
            if (pState != PromotionState.None)
                return;
            if (mPromotionArrowCount <= 0)
            {
                LogListener.LogError("超级箭矢数量为0 mState = " + mState);
                return;
            }
            mPromotionArrowCount--;
            //伪判断还没结束
            UI_ShootBatEvent_Weapon_Logic.WeaponType type;
            int arrowCount;
            // Chooses the weapon shown after this shot: the cannon while shots remain, otherwise
            // the crossbow with the normal arrow count.
            if (mPromotionArrowCount > 0)
            {
                //大炮可继续发射
                arrowCount = mPromotionArrowCount;
                type = UI_ShootBatEvent_Weapon_Logic.WeaponType.Cannon;
            }
            else
            {
                arrowCount = mArrowCount;
                type = UI_ShootBatEvent_Weapon_Logic.WeaponType.Crossbow;
            }
            // Cannon shots are not added to mArrowList. Their effect comes from OnBoom setting
            // Over, after which CalculateHit kills the bats.
            pState = PromotionState.Begin;
            //变回大弓
            GameObject go = mShootBatEvent_Logic.ShootBot(arrowCount, type, OnBoom);
        }
    }
    /// <summary>
    /// Runs when the cannon shot explodes. On the last shot, the game returns to Start so the
    /// crossbow is used again.
    /// </summary>
    private void OnBoom(GameObject btn)
    {
        pState = PromotionState.Over;
        //大炮箭射完，变回大弓
        if (mPromotionArrowCount <= 0)
        {
            mState = GameState.Start;
        }
    }


    #endregion

    #region [规则界面]
    /// <summary>
    /// 查看蝙蝠规则
    /// </summary>
    /// <param name="btn"></param>
    private void _OncheckRule(GameObject btn)
    {
        // Rules open only during active play, and opening them pauses the game.
        if (mState != GameState.Start && mState != GameState.ArrowPromotion)
            return;
        PauseGame();
        
        // Each entry's index i selects that bat's column in BatEffect and EscapeLife. OnShootBat
        // and CalculateHit index those arrays by (int)CurBatType, so these constants must match
        // the BatType order.
        UI_ShootBatEvent_Logic.RuleInfo[] info = new UI_ShootBatEvent_Logic.RuleInfo[5];
        info[0].BatType = UI_ShootBatEvent_Bat.BatType.NormalBat;
        info[0].Name = LTLocalization.Get(920770035);
        info[0].Desc =  LTLocalization.Get(920770036);
        int i = 0;
        // Mathf.Abs shows effects as magnitudes, since life penalties are stored as values added
        // to life.
        info[0].Effect = LTLocalization.Get(920770037, Mathf.Abs( mFoster.EscapeLife[i]));

        info[1].BatType = UI_ShootBatEvent_Bat.BatType.BlueBat;
        info[1].Name = LTLocalization.Get(920770038);
        info[1].Desc =  LTLocalization.Get(920770039);
        i = 3;
        info[1].Effect = LTLocalization.Get(920770040, Mathf.Abs(mFoster.BatEffect[i]), Mathf.Abs(mFoster.EscapeLife[i]));

        info[2].BatType = UI_ShootBatEvent_Bat.BatType.FlyMushroom;
        info[2].Name = LTLocalization.Get(920770041);
        info[2].Desc = LTLocalization.Get(920770042);
        i = 4;
        info[2].Effect = LTLocalization.Get(920770043, Mathf.Abs(mFoster.BatEffect[i]));

        info[3].BatType = UI_ShootBatEvent_Bat.BatType.GoldBat;
        info[3].Name = LTLocalization.Get(920770044);
        info[3].Desc = LTLocalization.Get(920770045);
        i = 2;
        info[3].Effect = LTLocalization.Get(920770046, Mathf.Abs(mFoster.BatEffect[i]), Mathf.Abs(mFoster.EscapeLife[i]));

        info[4].BatType = UI_ShootBatEvent_Bat.BatType.RedBat;
        info[4].Name = LTLocalization.Get(920770047);
        info[4].Desc = LTLocalization.Get(920770048);
        i = 1;
        info[4].Effect = LTLocalization.Get(920770049, Mathf.Abs(mFoster.BatEffect[i]), Mathf.Abs(mFoster.EscapeLife[i]));

        // _OnContinueGame closes this rule view.
        mShootBatEvent_Logic.ShowRule(info);
    }
    /// <summary>
    /// 查看规则后返回继续游戏
    /// </summary>
    /// <param name="btn"></param>
    private void _OnContinueGame(GameObject btn)
    {
        // Restores normal speed after the pause. If the game was paused, ResumeGame calls
        // StartGame back, which restores the saved state.
        mShootBatEvent_Logic.HideRule();
        AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);
        if (mState == GameState.Pause)
        {
            mShootBatEvent_Logic.ResumeGame(StartGame);
        }
    }
    #endregion

    #region [游戏算法部分]


    /// <summary>
    /// Per-frame update: it spawns bats only in the two active states, then runs the hit checks.
    /// </summary>
    public override void Doing()
    {
        if (mState == GameState.Start || mState == GameState.ArrowPromotion)
        {
            // Spawns when the timer has reached the interval and bats remain in the queue;
            // otherwise time is added. Frames that spawn do not add time.
            if (mBornTime >= mSpacingTime && mBatCount > 0)
            {
                // r is in [0,9999] and the proportions are made cumulative. Example:
                // {6000,2000,1000,500,500} becomes {6000,8000,9000,9500,10000}, and r = 8500 picks
                // index 2. If the proportions sum below 10000, a high r spawns nothing, but the
                // timer still resets.
                int r = UnityEngine.Random.Range(0, 10000);
                int[] batPro = new int[mFoster.BatProportion[mGameLevel].Length];
                for (int i = 0; i < mFoster.BatProportion[mGameLevel].Length; i++)
                {
                    batPro[i] = mFoster.BatProportion[mGameLevel][i];
                    if (i > 0)
                    {
                        batPro[i] += batPro[i - 1];
                    }
                }
                for (int i = 0; i < batPro.Length; i++)
                {
                    if (r < batPro[i])
                    {
                        //升级状态下蘑菇妖精不能出(因为击杀蘑菇妖精会结束状态)
                        if (!(mState == GameState.ArrowPromotion && i == (int)UI_ShootBatEvent_Bat.BatType.FlyMushroom))
                        {
                            UI_ShootBatEvent_Bat.BatType type = (UI_ShootBatEvent_Bat.BatType)i;
                            // The index i is cast straight to a bat type, so the order of the
                            // proportion columns follows the enum.
                            UI_ShootBatEvent_Bat bat = mShootBatEvent_Logic.CreateBat(type, mFoster.BatSpeed[mGameLevel]);
                            mBatlist.Add(bat);
                            // The spawn position is stored at the same index as the bat. Every
                            // removal must remove from both lists together.
                            mBatBornPoslist.Add(bat.transform.localPosition);
                            mBatCount--;
                        }
                        else
                        {
                            LogListener.Log("升级状态不生成蘑菇，跳过这个生成CD");
                        }
                        break;
                    }
                }
                mBornTime = 0;
                // BatApear holds milliseconds: {500,1500} gives a next interval between 0.5 and
                // 1.5 seconds.
                float max = mFoster.BatApear[mGameLevel][1] / 1000.0f;
                float min = mFoster.BatApear[mGameLevel][0] / 1000.0f;
                mSpacingTime = UnityEngine.Random.Range(min, max);
            }
            else
            {
                mBornTime += Time.deltaTime;
            }

            // Runs every active frame, whether or not a bat spawned.
            CalculateHit();
        }
    }
    /// <summary>
    /// 计算命中
    /// </summary>
    private void CalculateHit()
    {
        // Rechecked because Doing can change the state within the same frame.
        if (mState == GameState.Start || mState == GameState.ArrowPromotion)
        {
            //超出边界
            for (int i = 0; i < mArrowList.Count; )
            {
                // Arrows beyond the padded screen bounds are destroyed; the index advances only
                // when nothing is removed.
                if (Mathf.Abs(mArrowList[i].transform.localPosition.x) > mBorder.x + Offset.x || Mathf.Abs(mArrowList[i].transform.localPosition.y) > mBorder.y + Offset.y)
                {
                    if (mArrowList != null)
                        GameObject.Destroy(mArrowList[i]);
                    mArrowList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            //超出范围没被命中会扣血
            for (int i = 0; i < mBatlist.Count; )
            {
                // A bat counts as escaped only when it is out of bounds and has moved more than
                // the full screen width or height from its spawn point. With mBorder.x 640 it must
                // travel over 1280 horizontally.
                if (Mathf.Abs(mBatlist[i].transform.localPosition.x) > (mBorder.x + Offset.x) || Mathf.Abs(mBatlist[i].transform.localPosition.y) > (mBorder.y + Offset.y))
                {
                    //出发点和目前的摧毁点距离超过一定距离
                    if (Mathf.Abs(mBatBornPoslist[i].x - mBatlist[i].transform.localPosition.x) > 2 * mBorder.x || Mathf.Abs(mBatBornPoslist[i].y - mBatlist[i].transform.localPosition.y) > 2 * mBorder.y)
                    {
                        //红球被玩家错误击落后 玩家血量不会增加
                        if (mBatlist[i].CurBatType != UI_ShootBatEvent_Bat.BatType.FlyMushroom)
                        {
                            int Life = mPlyerLife;
                            // EscapeLife is added to life and shown as a decrease. Escaping
                            // mushrooms cost nothing.
                            mPlyerLife += mFoster.EscapeLife[(int)mBatlist[i].CurBatType];
                            mShootBatEvent_Logic.DecreaseHP(Life, mPlyerLife);
                        }

                        GameObject.Destroy(mBatlist[i].Bat);
                        mBatlist.RemoveAt(i);
                        mBatBornPoslist.RemoveAt(i);
                        // Returning stops the rest of this frame's checks once GameOver has
                        // started.
                        if (mPlyerLife <= 0)
                        {
                            StartCoroutine(GameOver(false));
                            return;
                        }
                        continue;
                    }
                }
                i++;
            }

            //碰撞检测
            for (int i = 0; i < mArrowList.Count; i++)
            {
                // j does not advance after a hit because OnShootBat removes index j. An arrow is
                // not removed when it hits, so it can hit several bats.
                for (int j = 0; j < mBatlist.Count; )
                {
                    //碰到蝙蝠了  因为切片边角问题 判断范围稍微设置大些
                    if ((Mathf.Abs(mArrowList[i].transform.localPosition.x - mBatlist[j].transform.localPosition.x) < JudgeRange) 
                        && (Mathf.Abs(mArrowList[i].transform.localPosition.y - mBatlist[j].transform.localPosition.y) < JudgeRange))
                    {
                        OnShootBat(mBatlist[j], j);
                        continue;
                    }
                    j++;
                }
            }

            ///蘑菇妖精飞走效果完全播放完后，重置升级状态
            if (pState == PromotionState.Over)
            {
                // After a cannon explosion, every bat except mushrooms goes through OnShootBat, so
                // their effects (arrows, healing, cannon shots) apply as if they were shot.
                pState = PromotionState.None;
                //清除此时的蝙蝠
                for (int i = 0; i < mBatlist.Count; )
                {
                    //没被击中的蘑菇就不管
                    if (mBatlist[i].CurBatType == UI_ShootBatEvent_Bat.BatType.FlyMushroom)
                    {
                        i++;
                        continue;
                    }
                    OnShootBat(mBatlist[i], i);
                }
            }

            // The round ends once the spawn queue and the screen are both empty. The End check
            // avoids a second coroutine, since GameOver sets End immediately.
            if (mBatCount <= 0 && mBatlist.Count <= 0 && mState != GameState.End)
            {
                //掉血
                if (mPlyerLife > 0)
                {
                    StartCoroutine(GameOver(true));
                }
                else
                {
                    StartCoroutine(GameOver(false));
                }
            }
        }
    }
    /// <summary>
    /// 击杀蝙蝠结果
    /// </summary>
    /// <param name="bat"></param>
    /// <param name="key"></param>
    private void OnShootBat(UI_ShootBatEvent_Bat bat, int key)
    {
        // Removes from both parallel lists before anything else; callers rely on this shrinking
        // when they choose their next loop index.
        mBatlist.RemoveAt(key);
        mBatBornPoslist.RemoveAt(key);
        string tip = string.Empty;

        // Each bat type's effect is read from BatEffect at its enum index.
        int effect = mFoster.BatEffect[(int)bat.CurBatType];
        switch (bat.CurBatType)
        {
            case UI_ShootBatEvent_Bat.BatType.NormalBat:
                tip = string.Empty;
                break;
            case UI_ShootBatEvent_Bat.BatType.RedBat:
                // A red bat adds its effect to the crossbow arrows.
                tip = LTLocalization.Get(920770050, Mathf.Abs(effect));
                //红色蝙蝠效果
                mArrowCount += effect;
                mShootBatEvent_Logic.UpdateBoltNum(mArrowCount);
                break;
            case UI_ShootBatEvent_Bat.BatType.GoldBat:
                tip = LTLocalization.Get(920770051, Mathf.Abs(effect));
                //进入升级状态
                if (mState != GameState.ArrowPromotion)
                {
                    // The first gold bat switches to the cannon phase and starts the mushroom
                    // flight. A gold bat killed during the phase sets the cannon shots to its
                    // effect, replacing the old count: 2 left with an effect of 3 gives 3.
                    mState = GameState.ArrowPromotion;
                    StartCoroutine(MushRoomFlee());
                    pState = PromotionState.Waiting;
                }
                //金色蝙蝠效果
                mPromotionArrowCount = effect;
                mShootBatEvent_Logic.UpdateBoltNum(mPromotionArrowCount);
                break;
            case UI_ShootBatEvent_Bat.BatType.BlueBat:
                tip = LTLocalization.Get(920770052, effect);
                //蓝色蝙蝠效果
                if (mPlyerLife < MaxLife)
                {
                    // Healing happens only below MaxLife, and the check comes before the addition:
                    // MaxLife 5, life 4 and effect 2 gives 6.
                    mPlyerLife += effect;
                    mShootBatEvent_Logic.AddHP(mPlyerLife - effect, mPlyerLife);
                }
                break;
            case UI_ShootBatEvent_Bat.BatType.FlyMushroom:
                //飞天蘑菇妖精效果
                tip = LTLocalization.Get(920770053, effect);
                //血量减少，少于0 游戏失败
                mPlyerLife += effect;
                // The mushroom effect is added to life and shown as a decrease; at zero or below
                // the round is lost unless it has already ended.
                mShootBatEvent_Logic.DecreaseHP(mPlyerLife - effect, mPlyerLife);
                if (mPlyerLife <= 0 && mState != GameState.End)
                {
                    StartCoroutine(GameOver(false));
                }
                break;
            default:
                break;
        }
        //播放字体特效
        mShootBatEvent_Logic.ShowKillBatEffect(bat.gameObject, tip);
        // Die receives BecomeSuperWeapon as its callback for every bat type; what Die does with it
        // is decided by the bat.
        bat.Die(mShootBatEvent_Logic.Weapon, BecomeSuperWeapon);
    }
    /// <summary>
    /// 升级状态转换武器表现
    /// </summary>
    private void BecomeSuperWeapon(GameObject btn)
    {
        // Shows the cannon and returns pState from Waiting to None, which allows the first cannon
        // shot.
        mShootBatEvent_Logic.SwitchCrossbowState(UI_ShootBatEvent_Weapon_Logic.WeaponType.Cannon, null);


        pState = PromotionState.None;
    }
    /// <summary>
    /// 蘑菇妖精逃跑
    /// </summary>
    /// <returns></returns>
    IEnumerator MushRoomFlee()
    {
        //播放转身动画
        for (int i = 0; i < mBatlist.Count; i++)
        {
            // Mushrooms stop their tween, turn around and play an animation. After 0.5 seconds
            // each flies 1000 units outward at speed 500, about 2 seconds, and CalculateHit treats
            // it as escaped once it is far enough, at no life cost.
            if (mBatlist[i].CurBatType == UI_ShootBatEvent_Bat.BatType.FlyMushroom)
            {
                iTween.Stop(mBatlist[i].Bat);
                mBatlist[i].Bat.transform.localEulerAngles = new Vector3(0, -180, 0);
                mBatlist[i].tSprite.AnimationPlay(Hero.AnimationName.FANF, true);
            }
        }
        yield return new WaitForSeconds(0.5f);
        int dir = 1;
        //蘑菇妖精朝自己原始出生相反方向飞
        for (int i = 0; i < mBatlist.Count; i++)
        {
            if (mBatlist[i].CurBatType == UI_ShootBatEvent_Bat.BatType.FlyMushroom)
            {
                mBatlist[i].tSprite.AnimationPlay(Hero.AnimationName.FEIX, true);

                // Bats at positive x fly right and the rest fly left, including those at exactly x
                // = 0.
                dir = mBatlist[i].transform.localPosition.x > 0 ? 1 : -1;
                Vector3 targetPos = mBatlist[i].transform.localPosition + dir * Vector3.right * 1000;
                //默认朝外飞
                mBatlist[i].Bat.transform.localEulerAngles = new Vector3(0, dir * 135, 0);
                float speed = 500;
                /*实例化iTween*/
                Hashtable harg = new Hashtable();
                harg.Add("position", targetPos);
                harg.Add("islocal", true);
                harg.Add("speed", speed);
                harg.Add("easetype", iTween.EaseType.linear);
                iTween.MoveTo(mBatlist[i].Bat, harg);
            }
        }
    }
    #endregion

    /// <summary>
    /// 检测范围
    /// </summary>
    /// <param name="playerPos"></param>
    public override void CheckRange(Vector3 playerPos)
    {
    }
    /// <summary>
    /// Overload with a button parameter so End can be passed as a UI callback.
    /// </summary>
    private void End(GameObject go)
    {
        End();
    }
    public override void End()
    {
        // Closing steps: release rewards, restore camera and player collider, switch the music
        // back, show the map views, then remove this behaviour, update treasure, report the event
        // over to the app, and destroy the UI.
        MultiDungeonsApp mapApp = mBaseApp as MultiDungeonsApp;

        mRewards.Clear();
        mRewards = null;
        //玩家控制
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        Collider VirtualPlayer = mapApp.Controller.GetComponent<Collider>();
        VirtualPlayer.enabled = true;

        //切换背景音乐
        LocalAppSetting.Instance.ChangeBGM(((MultiDungeonsApp)mBaseApp).DungeonsBGM);


        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        mapApp.MultiDungeonsView.ShowUI(false);

        // The app stops tracking this behaviour before the event is committed as over.
        mapApp.RemoveEventBehaviour(Id);
        mapApp.UpdateTreasureNum(mCurrentTreasurePieceCount);
        mapApp.CommitEventOver(Event.Idx);
        Destroy();
    }


    /// <summary>
    /// Each reference is set to null after release, so a second call, such as from OnDestroy after
    /// End, does not close anything twice.
    /// </summary>
    public override void Destroy()
    {
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.ClosedUI(0);
            mPreEventTipsView = null;
        }
        if (mShootBatEvent_Logic != null)
        {
            mShootBatEvent_Logic.ClosedUI(1);
            mShootBatEvent_Logic = null;
        }
        if (mSmallEventUI != null)
        {
            mSmallEventUI.ClosedUI(0);
            mSmallEventUI = null;
        }
        if (mRewards != null)
        {
            mRewards.Clear();
            mRewards = null;
        }
        if (mArrowList != null)
        {
            for (int i = 0; i < mArrowList.Count; i++)
            {
                if (mArrowList[i] != null)
                    GameObject.Destroy(mArrowList[i]);
            }
            mArrowList.Clear();
            mArrowList = null;
        }
        if (mBatlist != null)
        {
            for (int i = 0; i < mBatlist.Count; i++)
            {
                if (mBatlist[i] != null)
                    GameObject.Destroy(mBatlist[i].Bat);
            }
            mBatlist.Clear();
            mBatlist = null;
        }
        if (mBatBornPoslist != null)
        {
            mBatBornPoslist.Clear();
            mBatBornPoslist = null;
        }

        // The event's ground object is destroyed as well, on every call while it exists.
        if (mEvent.Ground != null)
        {
            GameObject.Destroy(mEvent.Ground);
        }
    }
    /// <summary>
    /// Unity hook that also releases everything when the object is destroyed without going through
    /// End.
    /// </summary>
    void OnDestroy()
    {
        Destroy();
    }
}
