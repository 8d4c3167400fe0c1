/*
 * Runs the auto-battle ("rake") panel for one map chapter. The player can pick a team, then start,
 * speed up, collect or cancel an idle run, and the server replies to those requests are handled
 * here. OpenRakeMapUI is the entry point. It stores the owner controller, the close callback and
 * the chapter, then looks for a stored ChapterBotting notification to choose between a
 * running-timer view, an automatic collect request and an empty setup view. All panel views go
 * through _OpenStayPanel. Button callbacks send requests with SetMsgColliderState(true, 2), and
 * each S2C_ handler registered in Awake calls SetMsgColliderState(false, 2) on reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize.BaseData;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;

public class RakeMapUIController : MonoBehaviour
{
    /// <summary>
    /// Owner on-hook controller, used only to hide its UI; every use checks it for null.
    /// </summary>
    private OnHookUIController mOnHookUIController;
    /// <summary>
    /// Close callback from the caller. It is invoked with this gameObject when a run is added or
    /// cancelled, and cleared in ClosedRakeMapUI.
    /// </summary>
    private UIEventListener.VoidDelegate OnClosedDelegate;

    /// <summary>
    /// Panel component; null means closed. IsUIActive reports this, and _OpenStayPanel builds a new
    /// panel when it is null.
    /// </summary>
    private UI_RakeLevel_Logic mRakeLevelUI;

    /// <summary>
    /// Chapter passed to OpenRakeMapUI and read by the button handlers for index, costs and team
    /// rules. The collect reply instead looks its chapter up by the index in the packet.
    /// </summary>
    private WelbeDex.Classes.DataDesc.Serialize.Chapters mCurChapters;

    /// <summary>
    /// Hero positions for the current run, one per slot, with -1 marking an empty slot. The collect
    /// reply reads the level and experience of each of them.
    /// </summary>
    private int[] mBotHeroPos;

    private void Awake()
    {
        // Reply handlers for adding, collecting and cancelling chapter runs are registered once,
        // when the component wakes.
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Chapter,
            (short)ECSType.S2C_AddChapterBot, S2C_AddChapterBot);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Chapter,
           (short)ECSType.S2C_ReceiveChapterBot, S2C_ReceiveChapterBot);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Chapter,
            (short)ECSType.S2C_CancelChapterBot, S2C_CancelChapterBot);
    }

    public void OpenRakeMapUI(OnHookUIController onHookUIController, UIEventListener.VoidDelegate onClosedDelegate, WelbeDex.Classes.DataDesc.Serialize.Chapters chapters)
    {
        mOnHookUIController = onHookUIController;
        OnClosedDelegate = onClosedDelegate;

        mCurChapters = chapters;

        List<Notification> tNoitifactionList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.ChapterBot);
        ChapterBotting tChapterBot = null;
        // The first notification with a matching Idx wins, and it is cast to ChapterBotting, so
        // chapter bot notifications must be of that type.
        for (int i = 0; i < tNoitifactionList.Count; i++)
        {
            if (tNoitifactionList[i].Idx == chapters.Idx)
            {
                tChapterBot = (ChapterBotting)tNoitifactionList[i];
                break;
            }
        }
        if (tChapterBot != null)
        {
            mBotHeroPos = tChapterBot.HeroPos;
            _ChapterBotInfo(tChapterBot, chapters);
        }
        else
        {
            // Slot count follows the length of DoubleDropHeroIdx; for example, length 3 gives {-1,
            // -1, -1}, meaning no hero chosen yet.
            mBotHeroPos = new int[chapters.DoubleDropHeroIdx.Length];
            for (int i = 0; i < mBotHeroPos.Length; i++)
            {
                mBotHeroPos[i] = -1;
            }

            int vigor = PlayerPrefsBridge.Instance.Vigor;

            // Setup view: no heroes, end time 0, not running, and the last argument hides the
            // on-hook UI.
            _OpenStayPanel(vigor, null, 0, false, chapters, OnClosedDelegate,
            new UIEventListener.VoidDelegate(_ChooseRakeTeamDelegate),
            new UIEventListener.VoidDelegate(_StartRakeDelegate),
            new UIEventListener.VoidDelegate(_GetRakeRewardDelegate),
            new UIEventListener.VoidDelegate(_OnGiveUpRake),
            new UIEventListener.BoolDelegate(GUIBridge.Instance.ShowGoodsInfo), true);
        }
    }

    private void _OpenStayPanel(int curVigor, int[] heroPos, long endTime, bool isStayAlone,
        WelbeDex.Classes.DataDesc.Serialize.Chapters chapters,
        UIEventListener.VoidDelegate quitDelegate,
        UIEventListener.VoidDelegate chooseTeamDelegate,
        UIEventListener.VoidDelegate rakeDelegate,
        UIEventListener.VoidDelegate addRakeSpeedDelegate,
        UIEventListener.VoidDelegate giveupDelegate,
        UIEventListener.BoolDelegate pressGoodsDelegate,
        bool IsCloseHookManager = false)
    {
        // isFirstSlide is true only when this call creates the panel; later calls refresh the same
        // instance.
        bool isFirstSlide = mRakeLevelUI == null;
        if (mRakeLevelUI == null)
        {
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RakeLevel, GUIBridge.UI_Root);
            mRakeLevelUI = go.AddComponent<UI_RakeLevel_Logic>();
        }

        // Type is the hundreds digit of the index: Idx 10203 gives 10203 % 1000 = 203, and 203 /
        // 100 = 2.
        int tType = chapters.Idx % 1000 / 100;
        // The argument order differs from this method's own parameters: rakeDelegate comes before
        // chooseTeamDelegate, and giveupDelegate before addRakeSpeedDelegate.
        mRakeLevelUI.OpenUI(chapters, heroPos, tType, endTime, quitDelegate, rakeDelegate, chooseTeamDelegate,
            giveupDelegate, addRakeSpeedDelegate, pressGoodsDelegate, isFirstSlide,
            new UIEventListener.VoidDelegate(_OnAddQueueDelegate));
        if (IsCloseHookManager)
        {
            if (mOnHookUIController != null)
            {
                mOnHookUIController.HideOnHookUI();
            }
        }
    }

    private void _ChapterBotInfo(ChapterBotting chapterBot, WelbeDex.Classes.DataDesc.Serialize.Chapters chapters)
    {
        long endTime = chapterBot.EndTime;
        // A positive difference from the server clock means the run is still going, so the running
        // view is shown with the stored heroes and end time. Otherwise a collect request is sent
        // with the speed-up flag false, and S2C_ReceiveChapterBot redraws the panel when the reply
        // arrives.
        if (endTime - GameClient.ServerTime > 0)
        {
            int vigor = PlayerPrefsBridge.Instance.Vigor;

            _OpenStayPanel(vigor, chapterBot.HeroPos, endTime, true, chapters, OnClosedDelegate,
            new UIEventListener.VoidDelegate(_ChooseRakeTeamDelegate),
            new UIEventListener.VoidDelegate(_StartRakeDelegate),
            new UIEventListener.VoidDelegate(_GetRakeRewardDelegate),
            new UIEventListener.VoidDelegate(_OnGiveUpRake),
            new UIEventListener.BoolDelegate(GUIBridge.Instance.ShowGoodsInfo), true);
        }
        else
        {
            //自动领取
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveChapterBot(chapters.Idx, false));
            GUIBridge.Instance.SetMsgColliderState(true, 2);
        }
    }

    //发送添加章节挂机
    public void S2C_AddChapterBot(BinaryReader ios)
    {
        NetPacket.AddChapterBot packet = ProtocolBridge.Instance.AddChapterBot(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2);
        // The panel closes through the caller's callback, then the player info bar is refreshed.
        OnClosedDelegate(this.gameObject);
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    //领取章节挂机
    public void S2C_ReceiveChapterBot(BinaryReader ios)
    {
        NetPacket.ReceiveChapterBot packet = ProtocolBridge.Instance.ReceiveChapterBot(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2);
        // Without a chest, it logs and stops, leaving the panel unchanged and showing no reward
        // screen.
        if (packet.S_Chest == null)
        {
            LogListener.LogError("出错！地图扫荡 服务器返回的箱子是空");
            return;
        }
        // One row per hero slot, with column 0 for level and column 1 for experience. Old values
        // come from the hero records as they stand now; new values come from
        // GameUtils.GetHerosOriLvAndExp given the positions and packet.S_AddExps. Both tables feed
        // the chest screen.
        int[,] tNewLvAndExp = new int[mBotHeroPos.Length, 2];
        int[,] tOldLvAndExp = new int[mBotHeroPos.Length, 2];
        int[][] tLvAndExp = GameUtils.GetHerosOriLvAndExp(mBotHeroPos, packet.S_AddExps);
        for (int i = 0; i < mBotHeroPos.Length; i++)
        {
            Hero tHero = PlayerPrefsBridge.Instance.GetHeroByPos(mBotHeroPos[i]);
            tOldLvAndExp[i, 0] = tHero.Level;
            tOldLvAndExp[i, 1] = tHero.Exp;
            tNewLvAndExp[i, 0] = tLvAndExp[i][0];
            tNewLvAndExp[i, 1] = tLvAndExp[i][1];
        }
        if (mOnHookUIController != null)
        {
            mOnHookUIController.HideOnHookUI();
        }
        // The chapter comes from the index in the packet, not from mCurChapters, so a collect
        // started from a list element shows that element's chapter.
        WelbeDex.Classes.DataDesc.Serialize.Chapters tChapterData = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(packet.ChapterIdx);
        int vigor = PlayerPrefsBridge.Instance.Vigor;

        // The panel reopens in setup state with the same heroes preselected and no end time. The
        // last flag is false because the on-hook UI was already hidden above.
        _OpenStayPanel(vigor, mBotHeroPos, 0, false, tChapterData, OnClosedDelegate,
        new UIEventListener.VoidDelegate(_ChooseRakeTeamDelegate),
        new UIEventListener.VoidDelegate(_StartRakeDelegate),
        new UIEventListener.VoidDelegate(_GetRakeRewardDelegate),
        new UIEventListener.VoidDelegate(_OnGiveUpRake),
        new UIEventListener.BoolDelegate(GUIBridge.Instance.ShowGoodsInfo), false);

        GUIBridge.Instance.OpenChestUIWithHeroExp(packet.S_Chest, tNewLvAndExp, tOldLvAndExp, mBotHeroPos, false, true);
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    private void _ChooseRakeTeamDelegate(GameObject btn)
    {
        // Choosing a team requires owning this heirloom. If it is missing, a tip is built from the
        // catalogue copy's Description3 and the team picker does not open.
        int tHeirloomId = 130130081;
        Heirloom tHeirloomInfo = PlayerPrefsBridge.Instance.GetHeirloomById(tHeirloomId);
        if (tHeirloomInfo == null)
        {
            tHeirloomInfo = (Heirloom)GoodsFetcher.GetGoodsCopy(tHeirloomId);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010075, new object[] { tHeirloomInfo.Description3 }), null);
            return;
        }

        UI_ChangeTeam_Logic tTeamUI = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928090009), new UIEventListener.VoidDelegate(_OnCloseChangTeamUI));
        // The picker starts from the panel's current team, the chapter's fight point requirement
        // and its double-drop hero list; confirming calls _OnSureChooseTeam.
        tTeamUI.InitChapterBot(mRakeLevelUI.StayTeamPos, mCurChapters.BottingFightPoint, mCurChapters.DoubleDropHeroIdx,
            new UIEventListener.VoidDelegate(_OnSureChooseTeam));

        // The panel stays hidden while the picker is open; _OnCloseChangTeamUI shows it again on
        // both cancel and confirm.
        mRakeLevelUI.HideUI(false);
    }

    private void _OnCloseChangTeamUI(GameObject btn)
    {
        GUIBridge.Instance.CloseChangeTeamUI(btn);
        if (mRakeLevelUI != null)
        {
            mRakeLevelUI.ShowUI(false);
        }
    }

    private void _OnSureChooseTeam(GameObject btn)
    {
        int[] tTeam = GUIBridge.Instance.GetTeam(false);
        // The picked team goes to the panel along with BottingHeroCount, then the same close path
        // as cancel runs.
        mRakeLevelUI.Refresh(tTeam, mCurChapters.BottingHeroCount);
        _OnCloseChangTeamUI(btn);
    }

    private void _OnGiveUpRake(GameObject btn)
    {
        // Confirming runs CancelChapterBot, and the current chapter index is handed to the tips
        // window.
        GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(928010077), LTLocalization.Get(928010078), LTLocalization.Get(928010079),
            LTLocalization.Get(928020062), LTLocalization.Get(928020063), mCurChapters.Idx,
            new UIEventListener.VoidDelegate(CancelChapterBot), new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
    }

    private void CancelChapterBot(GameObject btn)
    {
        // The chapter index is parsed from the confirm button's name, which is expected to carry
        // the index given to ShowWarningTips; int.Parse throws on a non-numeric name.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.CancelChapterBot(int.Parse(btn.name)));
        GUIBridge.Instance.SetMsgColliderState(true, 2);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    //地图章节取消挂机
    private void S2C_CancelChapterBot(BinaryReader ios)
    {
        NetPacket.CancelChapterBot packet = ProtocolBridge.Instance.CancelChapterBot(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2);

        // Like the add reply, a cancel reply closes the map UI through the caller's callback.
        OnClosedDelegate(this.gameObject);
    }

    private void _StartRakeDelegate(GameObject btn)
    {
        // Starting needs a team whose first slot is filled; otherwise a tip is shown. The team is
        // copied to mBotHeroPos so the collect reply can find the heroes later.
        if (mRakeLevelUI.StayTeamPos != null && mRakeLevelUI.StayTeamPos[0] != -1)
        {
            mBotHeroPos = mRakeLevelUI.StayTeamPos;
            UIEventListener.VoidDelegate OnCloseWarningTipsDelegate = null;
            // The buy-vigor target depends on the running app type, and stays null when the app is
            // neither type.
            if (SceneBridge.Instance.BaseApp is GameApp)
            {
                OnCloseWarningTipsDelegate = ((GameApp)SceneBridge.Instance.BaseApp).GotoBuyVigor;
            }
            else if (SceneBridge.Instance.BaseApp is WorldApp)
            {
                OnCloseWarningTipsDelegate = ((WorldApp)SceneBridge.Instance.BaseApp).GotoBuyVigor;
            }
            
            // The add request is sent only when the vigor check passes for BottingCostVigor.
            if (GUIBridge.CheckIfVigorFit(mCurChapters.BottingCostVigor, OnCloseWarningTipsDelegate))
            {
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AddChapterBot(mCurChapters.Idx, mBotHeroPos));
                GUIBridge.Instance.SetMsgColliderState(true, 2);
            }
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010025), null);
        }
    }

    private void _GetRakeRewardDelegate(GameObject btn)
    {
        // One handler serves both speed-up and collect buttons, telling them apart by GameObject
        // name; any other name is only logged.
        if (btn.name == "AddSpeed")
        {
            // With the panel open, the cost comes from the panel and the index from mCurChapters.
            // Otherwise the button sits inside a UI_OnHook_RakeElement, and the index is its
            // grandparent's name.
            if (mRakeLevelUI != null)
            {
                GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(928010080), LTLocalization.Get(928010081, new object[] { mRakeLevelUI.CostDimond }),
                    LTLocalization.Get(928010033), LTLocalization.Get(928010015), mCurChapters.Idx,
                    new UIEventListener.VoidDelegate(_OnConfirmChooseMapAddSpeedDelegate), new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
            }
            else
            {
                UI_OnHook_RakeElement tele = NGUITools.FindInParents<UI_OnHook_RakeElement>(btn);
                GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(928010080), LTLocalization.Get(928010081, new object[] { tele.CostDiamond }),
                    LTLocalization.Get(928010033), LTLocalization.Get(928010015), int.Parse(btn.transform.parent.parent.name),
                    new UIEventListener.VoidDelegate(_OnConfirmChooseMapAddSpeedDelegate), new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
            }
        }
        else if (btn.name == "btnGet")
        {
            // Collect from a list: the index is the parent's name. Flag false means a normal
            // collect; the speed-up confirm sends true.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveChapterBot(int.Parse(btn.transform.parent.name), false));
            GUIBridge.Instance.SetMsgColliderState(true, 2);
        }
        else
        {
            LogListener.LogError("btn名字不正确 btn.name = " + btn.name);
        }
    }

    private void _OnConfirmChooseMapAddSpeedDelegate(GameObject obj)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);

        // As in CancelChapterBot, the chapter index is the confirm button's name.
        int chapterIdx = int.Parse(obj.name);

        List<Notification> tNoitifactionList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.ChapterBot);
        WelbeDex.Classes.DataDesc.Serialize.Chapters tChapterData = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(chapterIdx);
        long endTime = 0;
        for (int i = 0; i < tNoitifactionList.Count; i++)
        {
            if (tNoitifactionList[i].Idx == chapterIdx)
            {
                endTime = ((ChapterBotting)tNoitifactionList[i]).EndTime;
                break;
            }
        }
        // Diamond cost from remaining milliseconds: seconds divided by ChangeTimeCost[0], times
        // ChangeTimeCost[1], plus 1. For example, 120000 ms left with {60, 5}: 120 / 60 = 2, 2 * 5
        // = 10, 10 + 1 = 11. endTime stays 0 when no notification matches.
        int cost = Mathf.RoundToInt((endTime - GameClient.ServerTime) / 1000 / tChapterData.ChangeTimeCost[0] * tChapterData.ChangeTimeCost[1] + 1);

        UIEventListener.VoidDelegate OnCloseWarningTipsDelegate = null;
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            OnCloseWarningTipsDelegate = ((GameApp)SceneBridge.Instance.BaseApp).GotoBuyDiamond;
        }
        else if (SceneBridge.Instance.BaseApp is WorldApp)
        {
            OnCloseWarningTipsDelegate = ((WorldApp)SceneBridge.Instance.BaseApp).GotoBuyDiamond;
        }
        
        // The cost is used only for this local check; the request carries just the index and the
        // true flag.
        if (GUIBridge.CheckIfDiamondFit(cost, OnCloseWarningTipsDelegate))
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveChapterBot(chapterIdx, true));
            GUIBridge.Instance.SetMsgColliderState(true, 2);
        }
    }

    //分队相关
    private void _OnAddQueueDelegate(GameObject btn)
    {
        // Either app type opens the formation queue building; for any other type the button does
        // nothing.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp).GotoBuilding(Building.Type.FormationQueue);
        }
        else if (SceneBridge.Instance.BaseApp is WorldApp)
        {
            ((WorldApp)SceneBridge.Instance.BaseApp).GotoBuilding(Building.Type.FormationQueue);
        }
    }

    /// <summary>
    /// Closes the panel, team picker and tips, and drops the callback. Resetting mRakeLevelUI makes
    /// the next open build a fresh panel with isFirstSlide true, and calling this again skips the
    /// panel close.
    /// </summary>
    public void ClosedRakeMapUI()
    {
        if (mRakeLevelUI != null)
        {
            mRakeLevelUI.CloseUI();
            mRakeLevelUI = null;
        }

        GUIBridge.Instance.CloseChangeTeamUI(null);
        GUIBridge.Instance.CloseGetTipsUI();

        OnClosedDelegate = null;
    }

    public bool IsUIActive
    {
        get
        {
            return mRakeLevelUI != null;
        }
    }
    /// <summary>
    /// Destruction runs the same teardown as closing.
    /// </summary>
    private void OnDestroy()
    {
        ClosedRakeMapUI();
    }
}
