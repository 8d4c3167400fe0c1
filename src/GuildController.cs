/*
 * Runs the client side of the guild feature as one MonoBehaviour. Awake binds a server-to-client
 * handler to each guild packet type, and UI callbacks send the matching requests. OpenGuild sends
 * a new-guild query when the player has no stored guild name and an enter-guild query otherwise.
 * The replies lazily create the join screen or the guild hall, and the hall leads to the lobby,
 * management, member, application, ranking, banner, war and GVG panels. Replies update shared
 * cached state (MyGuild, Mine, the applicant dictionary, war counters) and push it to whichever
 * panels exist through onGuildInfoChange and OnMemberChange. CloseGuild destroys every panel and
 * clears that state.
 */
using System.Collections.Generic;
using UnityEngine;

using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Guilds;
using static WelbeDex.Classes.DataDesc.Serialize.Building;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Product;
using ElvaZoEngine.Utils;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// Packet handlers are registered only in Awake, so the component must have woken before OpenGuild
/// sends its first request. Each panel field below stays null until its screen is first opened, and
/// many handlers use null to mean the screen does not exist and skip refreshing it.
/// </summary>
public class GuildController : MonoBehaviour
{
    #region UI对象
    /// <summary>
    /// Join screen used while the player has no guild; OpenGuildeHall and CloseGuild close it and
    /// set it back to null.
    /// </summary>
    UI_GuildJoin_Logic mGuildJoinUI;
    UI_GuildCreate_Logic mGuildCreateUI;
    /// <summary>
    /// Guild hall, the root screen once in a guild; most close callbacks fall back to showing it
    /// again.
    /// </summary>
    UI_GuildHall_Logic mGuildHallUI;
    UI_GuildLobby_Logic mGuildLobbyUI;
    UI_GuildManage_Logic mGuildManageUI;
    UI_GuildMember_Logic mGuildMemberUI;
    UI_GuildApply_Logic mGuildApplyUI;
    UI_GuildRanking_Logic mGuildRankUI;
    UI_GuildBanner_Logic mGuildBannerUI;

    /// <summary>
    /// The war panel and the GVG panel share the sign-up, hero and heirloom callbacks; mIsGVG
    /// records which of the two a chooser returns to.
    /// </summary>
    UI_GuildCombat_Logic mGuildBattleUI;
    UI_GuildGVG_Logic mGuildGVGUI;

    /// <summary>
    /// Result popup after a war fight; _CloseBattleTips closes it and nulls the field, so the next
    /// result creates a fresh one.
    /// </summary>
    UI_GuildCombatTips_Logic mBattleTipsUI;
    #endregion

    #region UI数据
    /// <summary>
    /// Callbacks supplied by OpenGuild. OnOpenDelegate is invoked by the first enter or new-guild
    /// reply and then cleared. OnClosedDelegate is handed to the join and hall screens and is also
    /// called when a screen fails to load, after leaving the guild, and when CloseBanner has
    /// nowhere to return.
    /// </summary>
    UIEventListener.VoidDelegate OnClosedDelegate = null;
    UIEventListener.VoidDelegate OnOpenDelegate = null;
    /// <summary>
    /// Page size for both member and application paging: the next request asks for page ceil(loaded
    /// / 6), so 12 loaded entries ask for page 2 and 13 ask for page 3.
    /// </summary>
    readonly int PerPage = 6;
    /// <summary>
    /// Last page number the server answered for members and for applications. The value -1 lets the
    /// first request (page 0) through, and OpenGuild resets both so each opening pages from the
    /// start.
    /// </summary>
    int mLastMemberPage = -1;
    int mLastApplyPage = -1;
    /// <summary>
    /// Total pending applications as reported by the server, not the number loaded; it bounds the
    /// application paging loop and is the count shown on the management panel.
    /// </summary>
    int ApplyMemberCount = 0;
    /// <summary>
    /// The player's own guild rank, taken from the last rank reply.
    /// </summary>
    int MyRank = 1;
    /// <summary>
    /// Set when a create request is sent, so the next hall built receives true; it is cleared right
    /// after that hall opens.
    /// </summary>
    bool isNewBuild = false;
    #endregion

    #region 数据信息
    /// <summary>
    /// Owner app passed to OpenGuild. S2C_EnterGuild opens the hall only while it is set, so a
    /// reply that arrives after CloseGuild opens nothing.
    /// </summary>
    GameApp mGameApp = null;

    /// <summary>
    /// Cached guild from the enter reply. Its MemberList grows as member pages arrive, and changes
    /// to members, leader, vice-chairman count, notice and banner are written into it locally
    /// before the panels refresh. Most handlers read it without a null check.
    /// </summary>
    Guild MyGuild = null;
    /// <summary>
    /// Guilds the player has applied to. ApplyGuild adds entries and CancleApplyGuild removes them
    /// locally, before the server answers.
    /// </summary>
    ArrayList<Guild> mApplyGuildlist = null;
    ArrayList<Guild> mRankGuildList = null;
    ArrayList<Guild> mSrarchGuildList = null;
    /// <summary>
    /// Pending applicants keyed by member Idx. It is created on the first application reply, and
    /// keying by Idx drops repeats that arrive on later pages.
    /// </summary>
    Dictionary<int, GuildMember> mApplyMemberDic = null;
    /// <summary>
    /// Mine is the player's own member record, replaced whenever a member page contains the player.
    /// ChangeMember is the target picked in the kick or transfer dialog, and its confirm callback
    /// reads it.
    /// </summary>
    GuildMember Mine = null;
    GuildMember ChangeMember = null;
    /// <summary>
    /// Limits passed to panels: the application count is shown against 50 and the vice-chairman
    /// count against 2.
    /// </summary>
    readonly int MaxApplyCount = 50;
    readonly int MaxGuildChairman = 2;
    #endregion

    #region Activity使用字段
    /// <summary>
    /// Registration or settlement time of the war, compared with GameClient.ServerTime to decide
    /// when a finished phase needs fresh data. GVG dungeon info replies overwrite it with their
    /// settlement time.
    /// </summary>
    long BattleTime;
    /// <summary>
    /// GVG battle index from the dungeon info reply; it is sent back when entering a GVG dungeon.
    /// </summary>
    int GVGBattleIdx;
    /// <summary>
    /// IsSignUp comes from the enter reply and is set to true by a sign-up reply. IsOpenFight makes
    /// the next hall opening report the last fight result, once.
    /// </summary>
    bool IsSignUp = false;
    bool IsOpenFight;
    /// <summary>
    /// mRound is the index of the next opponent in mEnemyList and mWinRound is the server's win
    /// total. mTotleRound caps challenges at the smaller of the enemy count and mDefaultRound.
    /// </summary>
    int mRound;
    int mWinRound;
    readonly int mDefaultRound = 5;
    int mTotleRound = 5;
    /// <summary>
    /// Current war phase, cast straight from the server status integer in S2C_EnterGuild and set to
    /// Report after a sign-up.
    /// </summary>
    BattleState mBattleState = BattleState.None;
    /// <summary>
    /// Opponents of the current war, sorted by EnemyFight ascending and indexed by mRound; the list
    /// is reused and cleared on each info reply.
    /// </summary>
    List<UI_GuildCombat_Logic.EnemyPepole> mEnemyList = null;
    bool mIsGVG = false;

    /// <summary>
    /// The numeric order matters: OpenGuildBattle and OpenGuildGVG use &gt;= Batting to mean
    /// Batting or Settlement.
    /// </summary>
    public enum BattleState
    {
        None = 0,
        Report = 1,
        Batting = 2,
        Settlement = 3
    }

    /// <summary>
    /// Selects which panels onGuildInfoChange refreshes from the cached MyGuild.
    /// </summary>
    public enum OnGuildInfoChange
    {
        Leader,
        Exp,
        Banner,
        Notice,
        Apply
    }
    #endregion

    #region 初始化
    /// <summary>
    /// Binds one handler per guild packet type, so each reply reaches the S2C_ method of the same
    /// feature. Each handler passes the BinaryReader it receives to the ProtocolBridge parse
    /// overload of the same name.
    /// </summary>
    void Awake()
    {
        // 公会首页 get
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.EnterGuild, new ServPacketHander(S2C_EnterGuild));
        // 公会首页 新公会主页get
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GetNewGuild, new ServPacketHander(S2C_GetNewGuild));
        // 公会首页  search
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.SearchGuild, new ServPacketHander(S2C_SearchGuild));
        //公会商店 购买公会道具
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.BuyGuildGoods, new ServPacketHander(S2C_BuyGoods));
        // 创建公会 create
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.CreateGuild, new ServPacketHander(S2C_CreateGuild));
        // 公会申请 attempt
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.ApplyJoinGuild, new ServPacketHander(S2C_ApplyJoinGuild));
        // 取消申请 cancel
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.CancelApply, new ServPacketHander(S2C_CancelGuildApply));
        // 公会申请信息 get
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GetGuildApply, new ServPacketHander(S2C_GetGuildApply));
        // 公会申请处理 apply
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.AcceptGuildApply, new ServPacketHander(S2C_AcceptGuildApply));
        // 公会排名 ranking
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GetGuildRank, new ServPacketHander(S2C_GetGuildRank));
        // 公会管理 members
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GetGuildBaseMemberLIst, new ServPacketHander(S2C_GetGuildMembers));
        // 公会管理 admin set
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.SetGuildAdmin, new ServPacketHander(S2C_SetGuildAdmin));
        // 公会旗帜 banner set
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.SetGuildBanner, new ServPacketHander(S2C_SetGuildBanner));
        // 公会管理 remove
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.RemoveGuildMember, new ServPacketHander(S2C_RemoveGuildMember));
        // 公会退出
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.ExitGuild, new ServPacketHander(S2C_ExitGuild));

        // 公会战报名
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.JoiningGuildWar, new ServPacketHander(S2C_JoiningGuildWar));
        // 公会战列表
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GuildWarInfo, new ServPacketHander(S2C_GuildWarInfo));
        // 战斗报告
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GuildWarReportInfo, new ServPacketHander(S2C_GuildWarReport));
        // 战报列表
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GuildWarReportList, new ServPacketHander(S2C_GuildWarReportList));

        // 公会战获取地下城信息
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GVGDungeonsInfo, new ServPacketHander(S2C_GVGDungeonsInfo));
        // 公会战进入地下城
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MISC, (short)NetPacket.MiscType.GVGDungeonsEnter, new ServPacketHander(S2C_GVGDungeonsEnter));
    }
    #endregion

    #region 公会首页 ChatListDelegages
    /// <summary>
    /// 打开公会界面
    /// </summary>
    public void OpenGuild(UIEventListener.VoidDelegate onClosedDelegate, UIEventListener.VoidDelegate onOpenDelegate, GameApp app, bool openFight)
    {
        // Stores the caller's callbacks and the app before any request goes out, since the replies
        // read them.
        OnOpenDelegate = onOpenDelegate;
        OnClosedDelegate = onClosedDelegate;
        mGameApp = app;
        IsOpenFight = openFight;
        // 每次进入初始加载申请列表与公会列表(UI面板调用，非发包)
        ApplyMemberCount = 0;
        mLastMemberPage = -1;
        mLastApplyPage = -1;
        // 发送请求（服务器返回，发包）
        if (string.IsNullOrEmpty(PlayerPrefsBridge.Instance.GuildName))
        {//未加入工会
            // With no stored guild name, asks for the recommended and applied guild lists;
            // S2C_GetNewGuild handles the reply.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetNewGuild());
        }
        else
        {// 加入工会
            // With a stored guild name, asks for the full guild data; S2C_EnterGuild handles the
            // reply.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EnterGuild());
        }

        // Raises the message collider while waiting; each S2C handler lowers it again with
        // SetMsgColliderState(false, …).
        GUIBridge.Instance.SetMsgColliderState(true, 20f);
    }

    /// <summary>
    /// 公会首页  get
    /// </summary>
    public void S2C_GetNewGuild(BinaryReader ios)
    {
        // Parses the reply and lowers the collider raised by OpenGuild before anything that can
        // return early.
        NetPacket.GetNewGuild p = ProtocolBridge.Instance.GetNewGuild((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        mApplyGuildlist = p.S_ApplyGuildList;

        // Fires the open callback once and clears it, so a later reply does not fire it again.
        if (OnOpenDelegate != null)
        {
            OnOpenDelegate(null);
            OnOpenDelegate = null;
        }

        // The join screen is created once; later replies reopen the same instance and refill it.
        if (mGuildJoinUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildJoin, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildJoinUI = obj.AddComponent<UI_GuildJoin_Logic>();
            }
            else
            {
                // If the prefab fails to load, the caller is told the guild closed, an error is
                // logged and nothing else runs.
                OnClosedDelegate(this.gameObject);
                LogListener.LogError("生成UI_GuildJoin失败");
                return;
            }
        }

        // Wires the join screen's buttons: create, search, rank tab, apply and cancel each call
        // back into this controller.
        mGuildJoinUI.OpenUI(
            OnClosedDelegate,
            new UIEventListener.VoidDelegate(CreatGuild),
            new UIEventListener.VoidDelegate(SearchGuild),
            new UIEventListener.VoidDelegate(_OnShowGuildRank),
            new UIEventListener.VoidDelegate(ApplyGuild),
            new UIEventListener.VoidDelegate(CancleApplyGuild)
            );

        // Fills the applied list from the cached field, which ApplyGuild and CancleApplyGuild
        // later edit in place, and the recommended list straight from the packet.
        if (mGuildJoinUI != null && p != null)
        {
            mGuildJoinUI.RefreshApplyList(mApplyGuildlist);
            mGuildJoinUI.RefreshRecommendList(p.S_NewGuildList);
        }
    }
    #endregion

    #region 搜索
    /// <summary>
    /// 搜索公会  search
    /// </summary>
    void SearchGuild(GameObject btn)
    {
        // Reads the typed text and switches the join screen to search mode before sending; the
        // text is sent without any check here, so an empty word is sent as is.
        if (mGuildJoinUI != null)
        {
            string name = mGuildJoinUI.SeachWords;
            mGuildJoinUI.ShowSearch();
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SearchGuild(name));
            GUIBridge.Instance.SetMsgColliderState(true, 20f);
        }
    }

    /// <summary>
    /// 搜索公会  search
    /// </summary>
    void S2C_SearchGuild(BinaryReader ios)
    {
        NetPacket.SearchGuild p = ProtocolBridge.Instance.SearchGuild((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        
        if (mSrarchGuildList != null)
        {
            mSrarchGuildList = null;
        }
        // Replaces the cached search results wholesale with the reply's list and hands it to the
        // join screen.
        mSrarchGuildList = p.S_GuildList;

        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.RefreshSearchList(mSrarchGuildList);
        }
    }
    #endregion

    #region 创建公会
    /// <summary>
    /// 创建公会
    /// </summary>
    void CreatGuild(GameObject btn)
    {
        // Creation requires the Altar building level to reach GameSetting's CreateGuildLevel;
        // below that only a tip is shown and no screen opens.
        if (PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.Altar).Level < GameSetting.Instance.CreateGuildLevel)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920370003), null);
            return;
        }

        // Hides the join screen while creation is shown; CloseCreatGuildUI shows it again.
        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.HideUI(false);
        }

        if (mGuildCreateUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildCreate, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildCreateUI = obj.AddComponent<UI_GuildCreate_Logic>();
                // CreateGuildItem is read as a pair, element 0 and element 1, with CreateGuildGold
                // as the gold cost; the purchase request and the material refresh use the same
                // pair.
                mGuildCreateUI.OpenUI(
                GameSetting.Instance.CreateGuildItem[0], 
                GameSetting.Instance.CreateGuildItem[1],
                GameSetting.Instance.CreateGuildGold,
                new UIEventListener.VoidDelegate(CloseCreatGuildUI),
                new UIEventListener.VoidDelegate(C2S_CreateGuild),
                new UIEventListener.VoidDelegate(_OnBuyGoods),
                new UIEventListener.VoidDelegate(OpenBanner));
            }
            else
            {
                CloseCreatGuildUI(null);
                LogListener.LogError("生成UI_GuildCreate失败");
                return;
            }
        }
        else
        {
            // An existing create screen is just shown again, keeping its previous input.
            mGuildCreateUI.ShowUI(false);
        }

        // Shows the top bar while the create screen is up; CloseCreatGuildUI and OpenGuildeHall
        // hide it again.
        ShowTop();
    }

    void CloseCreatGuildUI(GameObject btn)
    {
        if (mGuildCreateUI != null)
        {
            mGuildCreateUI.HideUI(false);
            HideTop();
        }
        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.ShowUI(false);
        }
    }

    /// <summary>
    /// Opens the goods guide with the pair in the opposite order to C2S_BuyGoods (element 1, then
    /// element 0); confirming there sends the purchase.
    /// </summary>
    void _OnBuyGoods(GameObject btn)
    {
        mGameApp.ShowGoodsGuideInfo(null, GameSetting.Instance.CreateGuildItem[1],
            GameSetting.Instance.CreateGuildItem[0], new UIEventListener.VoidDelegate(C2S_BuyGoods));
    }

    void C2S_BuyGoods(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyGuildGoods(
            GameSetting.Instance.CreateGuildItem[0],
            GameSetting.Instance.CreateGuildItem[1]));

        // The purchase reply, S2C_BuyGoods, lowers the collider and refreshes the material counts.
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    /// <summary>
    /// 创建公会
    /// </summary>
    void S2C_BuyGoods(BinaryReader ios)
    {
        NetPacket.BuyGuildGoods p = ProtocolBridge.Instance.BuyGuildGoods((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Redraws the create screen's materials with the same item pair and gold cost it was
        // opened with.
        mGuildCreateUI.RefreshMat(
            GameSetting.Instance.CreateGuildItem[0],
            GameSetting.Instance.CreateGuildItem[1],
            GameSetting.Instance.CreateGuildGold);
    }

    /// <summary>
    /// 创建公会
    /// </summary>
    void C2S_CreateGuild(GameObject btn)
    {
        if (mGuildCreateUI != null)
        {
            // IsFits is the create screen's own validity check; when it fails, IsFitsTips supplies
            // the message, and an empty message shows nothing.
            if (mGuildCreateUI.IsFits)
            {
                // Marks the hall that the coming enter reply will open as newly built.
                isNewBuild = true;
                string guildname = mGuildCreateUI.GuildName;
                int idx = mGuildCreateUI.BannerIdx;
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.CreateGuild(guildname,idx));
                GUIBridge.Instance.SetMsgColliderState(true, 20f);
            }
            else
            {
                string tips = mGuildCreateUI.IsFitsTips();
                if (!string.IsNullOrEmpty(tips))
                {
                    GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
                }
            }
        }
    }

    /// <summary>
    /// A create reply is followed at once by an enter request, so S2C_EnterGuild replaces the
    /// create flow with the guild hall.
    /// </summary>
    void S2C_CreateGuild(BinaryReader ios)
    { 
		NetPacket.BuyGuildGoods p = ProtocolBridge.Instance.BuyGuildGoods((BinaryReader)ios);

        // 发送请求（服务器返回，发包）
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EnterGuild());
    }
    #endregion

    #region 申请公会
    /// <summary>
    /// 申请公会 attempt
    /// </summary>
    void ApplyGuild(GameObject btn)
    {
        // Finds the guild row that owns the pressed button; a press outside a row does nothing.
        UI_Guild_Element_Logic ele = NGUITools.FindInParents<UI_Guild_Element_Logic>(btn);
        if (ele != null)
        {
            // A cooldown blocks applying until NextApplyGuildTime passes server time; the join
            // screen shows the wait on the pressed button instead.
            if (PlayerPrefsBridge.Instance.NextApplyGuildTime > GameClient.ServerTime)
            {
                mGuildJoinUI.ShowCanotTips(PlayerPrefsBridge.Instance.NextApplyGuildTime, btn);
            }
            else
            {
                // The guild is added to the applied list and marked in the UI before the server
                // answers; the reply only redraws the list.
                mApplyGuildlist.Add(ele.GuildInfo);
                mGuildJoinUI.ApplyGuild(ele.GuildInfo.Idx);
                string guild_name = ele.GuildInfo.Name;
                // 发送请求（服务器返回，发包）
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ApplyJoinGuild(guild_name));
                GUIBridge.Instance.SetMsgColliderState(true, 2f);
            }
        }
    }

    /// <summary>
    /// 申请公会 attempt
    /// </summary>
    void S2C_ApplyJoinGuild(BinaryReader ios)
    {
        NetPacket.ApplyJoinGuild p = ProtocolBridge.Instance.ApplyJoinGuild((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.RefreshApplyList(mApplyGuildlist);
        }
    }
    /// <summary>
    /// 取消申请
    /// </summary>
    void CancleApplyGuild(GameObject btn)
    {
        UI_Guild_Element_Logic ele = NGUITools.FindInParents<UI_Guild_Element_Logic>(btn);
        if (ele != null)
        {
            // Cancel updates the local list and UI at once and sends the request without raising
            // the collider; its reply lowers the collider anyway.
            mApplyGuildlist.Remove(ele.GuildInfo);

            if (mGuildJoinUI != null)
            {
                mGuildJoinUI.CancleApplyGuild(ele.GuildInfo.Idx);
                mGuildJoinUI.RefreshApplyList(mApplyGuildlist);
            }

            string guild_name = ele.GuildInfo.Name;
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.CancelGuildApply(guild_name));
        }
    }

    void S2C_CancelGuildApply(BinaryReader ios)
    { 
		NetPacket.CancelGuildApply p = ProtocolBridge.Instance.CancelGuildApply((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
    }
    #endregion

    #region 公会管理界面
    //公会管理界面
    /// <summary>
    /// 公会首页  get
    /// </summary>
    void S2C_EnterGuild(BinaryReader ios)
    {
        // Copies the war phase, own member record, guild, registration time and sign-up flag from
        // the reply; these drive RefreshGuildBattleBtn and the war screens.
        NetPacket.EnterGuild p = ProtocolBridge.Instance.EnterGuild((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        mBattleState = (BattleState)p.S_GuildWarStatus;
        Mine = p.S_SelfInfo;
        MyGuild = p.S_GuildInfo;
        BattleTime = p.S_GuildWarRegistrationTime;
        IsSignUp = p.S_JoinedGuildWar;
        // Pushes every already loaded member to any open lobby or member panel; further members
        // arrive page by page through S2C_GetGuildMembers.
        if (MyGuild != null && MyGuild.MemberList != null)
        {
            OnMemberChange(MyGuild.MemberList, true);
        }

        if (OnOpenDelegate != null)
        {
            OnOpenDelegate(null);
            OnOpenDelegate = null;
        }

        // The hall opens only while mGameApp is set, that is, between OpenGuild and CloseGuild.
        if (mGameApp != null)
        {
            OpenGuildeHall(p.S_GuildInfo);
        }
    }

    /// <summary>
    /// Called from the enter reply. It tears down the join, create and banner screens that lead
    /// into a guild, then builds the hall once; later enter replies reuse the hall and only refresh
    /// the war button and any pending fight report.
    /// </summary>
    void OpenGuildeHall(Guild guild)
    {
        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.CloseUI();
            mGuildJoinUI = null;
        }

        if (mGuildCreateUI != null)
        {
            mGuildCreateUI.CloseUI();
            HideTop();
            mGuildCreateUI = null;
        }

        if (mGuildBannerUI != null)
        {
            mGuildBannerUI.CloseUI(0);
            mGuildBannerUI = null;
        }
        
        if (mGuildHallUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildHall, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildHallUI = obj.AddComponent<UI_GuildHall_Logic>();
                // Hall buttons route to the lobby, the app's chat, GVG, the shop and the war
                // panel; the null slots get no callback from here.
                mGuildHallUI.OpenUI(
                    guild,
                    OnClosedDelegate,
                    new UIEventListener.VoidDelegate(OpenGuildLobby),
                    new UIEventListener.VoidDelegate(mGameApp._OnOpenChatDelegate),
                    new UIEventListener.VoidDelegate(OpenGuildGVG),
                    null,
                    new UIEventListener.VoidDelegate(_OnOpenShop),
                    new UIEventListener.VoidDelegate(OpenGuildBattle),
                    null,
                    null,
                    isNewBuild);
                isNewBuild = false;

                // Seeds the hall's chat tip from the newest chat entry as the sender name, a
                // full-width colon and the text, or an empty string when there is no entry. The
                // chat type comes from the chat bridge when one exists, else guild chat.
                UI_GuildChat_Logic.ChatType type = UI_GuildChat_Logic.ChatType.GuildChat;
                string curChat = string.Empty;
                if (AppBridge.Instance.ChatUIBridge != null)
                {
                    if (AppBridge.Instance.ChatUIBridge.ChatList != null)
                    {
                        int length = AppBridge.Instance.ChatUIBridge.ChatList.Count;
                        if (length > 0)
                        {
                            curChat = AppBridge.Instance.ChatUIBridge.ChatList[length - 1].SenderName
                                + "：" + AppBridge.Instance.ChatUIBridge.ChatList[length - 1].Context;
                        }
                    }
                    type = AppBridge.Instance.ChatUIBridge.ChatType;
                }
                mGuildHallUI.UpdateLastChatTips(curChat, type);
            }
            else
            {
                OnClosedDelegate(this.gameObject);
                LogListener.LogError("生成UI_GuildHall失败");
                return;
            }
        }

        RefreshGuildBattleBtn();

        // 战斗结束，返回后的处理
        if (IsOpenFight)
        {
            // After returning from a war fight, reports the win flag recorded on SceneBridge,
            // once; the position sent is the one _EnterFight stored.
            C2S_GuildWarReport(SceneBridge.IsGuildFightWin);
            IsOpenFight = false;
        }
    }

    /// <summary>
    /// Lets chat keep the hall's last-message tip current; ignored while no hall exists.
    /// </summary>
    public void UpdateLastChatTips(string curChat, UI_GuildChat_Logic.ChatType chatType)
    {
        if (mGuildHallUI != null)
        {
            mGuildHallUI.UpdateLastChatTips(curChat, chatType);
        }
    }

    public void ShowLastChat()
    {
        mGuildHallUI.SetLastChat(true);
    }

    public void HideLastChat()
    {
        mGuildHallUI.SetLastChat(false);
    }

    // 战斗按钮状态刷新
    void RefreshGuildBattleBtn()
    {
        // Maps phase and sign-up to the hall button: None gives miss; Report gives signup when
        // signed up, else aplly; Batting or Settlement give start when signed up, else miss. A
        // status integer outside the enum keeps this aplly default.
        UI_GuildHall_Logic.GuildApplyState GuildState = UI_GuildHall_Logic.GuildApplyState.aplly;
        if (mBattleState == BattleState.None)
        {
            GuildState = UI_GuildHall_Logic.GuildApplyState.miss;
        }
        else if (mBattleState == BattleState.Report)//报名时段1
        {
            if (IsSignUp)
            {
                GuildState = UI_GuildHall_Logic.GuildApplyState.signup;
            }
            else
            {
                GuildState = UI_GuildHall_Logic.GuildApplyState.aplly;
            }
        }
        else if (mBattleState == BattleState.Batting || mBattleState == BattleState.Settlement)//公会战
        {
            if (IsSignUp)
            {
                GuildState = UI_GuildHall_Logic.GuildApplyState.start;
            }
            else
            {
                GuildState = UI_GuildHall_Logic.GuildApplyState.miss;
            }
        }

        // Needs the hall; it is reached from OpenGuildeHall after the hall is built and from
        // RefreshBattleInfo.
        mGuildHallUI.RefeshGuildCombat(GuildState, BattleTime);
    }

    /// <summary>
    /// 打开公会管理界面
    /// </summary>
    void OpenGuildLobby(GameObject btn)
    {
        // Hides the hall and shows the top bar; CloseGuildLobby reverses both.
        if (mGuildHallUI != null)
        {
            mGuildHallUI.HideUI(true);
            ShowTop();
        }

        #region 关闭各子菜单
        // Hides any sub-panel left open so only the lobby shows.
        if (mGuildManageUI != null)
        {
            mGuildManageUI.HideUI(false);
        }

        if (mGuildMemberUI != null)
        {
            mGuildMemberUI.HideUI(false);
        }

        if (mGuildApplyUI != null)
        {
            mGuildApplyUI.HideUI(false);
        }

        if (mGuildRankUI != null)
        {
            mGuildRankUI.HideUI(false);
        }
        #endregion

        if (mGuildLobbyUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildLobby, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildLobbyUI = obj.AddComponent<UI_GuildLobby_Logic>();
                // C# evaluates arguments left to right, so MaxHoner runs first and may raise
                // MyGuild.Level before MaxMemberCount reads it. The type passed is Normal; the
                // player's real type is applied by RefeshPlayerType when the page containing the
                // player arrives.
                mGuildLobbyUI.OpenUI(
                    MyGuild,
                    MaxHoner,
                    MaxMemberCount,
                    GuildMember.GuildMemberType.Normal,
                    new UIEventListener.VoidDelegate(CloseGuildLobby),
                    new UIEventListener.VoidDelegate(OpenGuildManagement),
                    new UIEventListener.VoidDelegate(OpenGuildRank),
                    new UIEventListener.VoidDelegate(ShowExitTips),
                    new UIEventListener.VoidDelegate(_OnShowFriendDetail));

                // Starts the member paging loop the first time the lobby is built.
                C2S_GetGuildMembers(null);
            }
            else
            {
                CloseGuildLobby(null);
                LogListener.LogError("生成UI_GuildLobby失败");
                return;
            }
        }
        else
        {
            mGuildLobbyUI.ShowUI(false);
        }
    }

    /// <summary>
    /// 申请公会成员列表   getmemberlist
    /// </summary>
    void C2S_GetGuildMembers(GameObject btn)
    {
        // Paging stops once the loaded list reaches MemberAmount. Otherwise the next page is
        // ceil(loaded / PerPage): 0 loaded asks page 0, 6 loaded ask page 1. A page not above
        // mLastMemberPage is logged instead of sent, which also ends the loop when a reply adds no
        // new members.
        int readcount = MyGuild.MemberList.Count;
        if (readcount < MyGuild.MemberAmount)
        {
            int idx = MyGuild.Idx;
            int page = Mathf.CeilToInt((float)readcount / (float)PerPage);

            if (mLastMemberPage < page)
            {
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildMembers(page));
                GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
            }
            else
            {
                LogListener.LogError("重复请求公会成员列表第" + mLastMemberPage + "页");
            }
        }
        else
        {
            LogListener.Log("成员获取完毕，不再请求");
        }
    }

    /// <summary>
    /// 申请公会成员列表   getmemberlist
    /// </summary>
    void S2C_GetGuildMembers(BinaryReader ios)
    {
        NetPacket.GetGuildMembers p = ProtocolBridge.Instance.GetGuildMembers((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Records the answered page number; C2S_GetGuildMembers compares the next page with it.
        mLastMemberPage = p.Page;

        for (int idx = 0; idx < p.S_MemberList.Count; idx++)
        {
            // The player's own record takes the locally stored icon and becomes Mine, which is how
            // the lobby learns the player's real member type.
            if (p.S_MemberList[idx].Idx == PlayerPrefsBridge.Instance.PlayerIdx)
            {
                if(p.S_MemberList[idx].IconIdx != PlayerPrefsBridge.Instance.IconIdx) {
                    p.S_MemberList [idx].IconIdx = PlayerPrefsBridge.Instance.IconIdx;
                }
                Mine = p.S_MemberList[idx];
            }

            // Members already in MyGuild.MemberList with the same Idx are not added again, so
            // overlapping pages do not create duplicates.
            bool isadd = true;
            for (int sort = 0; sort < MyGuild.MemberList.Count; sort++)
            {
                if (MyGuild.MemberList[sort].Idx == p.S_MemberList[idx].Idx)
                {
                    isadd = false;
                    break;
                }
            }
            if (isadd)
            {
                MyGuild.MemberList.Add(p.S_MemberList[idx]);
            }
        }
        if (Mine != null && mGuildLobbyUI != null)
        {
            mGuildLobbyUI.RefeshPlayerType(Mine.Type);
        }
        // Pushes the whole list, including members loaded earlier, to the open panels.
        OnMemberChange(MyGuild.MemberList, true);

        // Asks for the next page; the chain ends inside C2S_GetGuildMembers when all members are
        // loaded or the page number does not advance.
        C2S_GetGuildMembers(null);
    }
    
    /// <summary>
    /// 关闭公会管理界面
    /// </summary>
    void CloseGuildLobby(GameObject btn)
    {
        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.HideUI(false);
        }

        if (mGuildHallUI != null)
        {
            mGuildHallUI.ShowUI(false);
            HideTop();
        }
    }

    /// <summary>
    /// 打开公会领地管理界面
    /// </summary>
    void OpenGuildManagement(GameObject btn)
    {
        // Only members whose type is not Normal reach management; an unset Mine also blocks it
        // with the same tip.
        if (Mine == null || Mine.Type == GuildMember.GuildMemberType.Normal)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928040002), null);
            return;
        }

        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.HideUI(false);
        }

        if (mGuildHallUI != null)
        {
            mGuildHallUI.HideUI(true);
        }

        if (mGuildManageUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildManage, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildManageUI = obj.AddComponent<UI_GuildManage_Logic>();
                // Counts go to the panel as [current, max] pairs. ApplyMemberCount here is the
                // value from the last application reply; the request below then refreshes it.
                int[] chairmans = new int[2] { MyGuild.ViceChairmanAmount, MaxGuildChairman };
                int[] applys = new int[2] { ApplyMemberCount, MaxApplyCount };
                mGuildManageUI.OpenUI(
                    MyGuild, MaxMemberCount,
                    chairmans, applys,
                    new UIEventListener.VoidDelegate(CloseGuildManageUI),
                    new UIEventListener.VoidDelegate(OpenBanner),
                    new UIEventListener.VoidDelegate(OpenMemberManagement),
                    new UIEventListener.VoidDelegate(ChangeNotify),
                    new UIEventListener.VoidDelegate(OpenApplyManagement));
                // Starts the application paging loop from page 0 the first time management opens.
                C2S_GetGuildApply(true);
            }
            else
            {
                CloseGuildManageUI(null);
                LogListener.LogError("生成UI_GuildLobby失败");
                return;
            }
        }
        else
        {
            mGuildManageUI.ShowUI(false);
        }
    }

    void CloseGuildManageUI(GameObject btn)
    {
        if (mGuildManageUI != null)
        {
            mGuildManageUI.HideUI(false);
        }

        // Returns to the lobby when one exists, otherwise to the hall.
        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.ShowUI(false);
        }
        else if (mGuildHallUI != null)
        {
            mGuildHallUI.ShowUI(false);
        }
    }
    #endregion

    #region 工会名册管理
    /// <summary>
    /// 打开工会公会成员管理界面
    /// </summary>
    void OpenMemberManagement(GameObject btn)
    {
        if (mGuildManageUI != null)
        {
            mGuildManageUI.HideUI(false);
        }

        if (mGuildMemberUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildMember, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildMemberUI = obj.AddComponent<UI_GuildMember_Logic>();
                // Opening reads Mine.Type, so Mine must already be set; the gate in
                // OpenGuildManagement, which leads here, checks that on the way in.
                mGuildMemberUI.OpenUI(
                    MyGuild.MemberList,
                    Mine.Type,
                    new UIEventListener.VoidDelegate(CloseMemberManageUI),
                    new UIEventListener.VoidDelegate(_OnShowFriendDetail), this);
            }
            else
            {
                CloseMemberManageUI(null);
                LogListener.LogError("生成UI_GuildMember失败");
                return;
            }
        }
        else
        {
            mGuildMemberUI.ShowUI(false);
        }
    }

    void CloseMemberManageUI(GameObject btn)
    {
        if (mGuildMemberUI != null)
        {
            mGuildMemberUI.HideUI(false);
        }

        if (mGuildManageUI != null)
        {
            mGuildManageUI.ShowUI(false);
        }
    }

    /// <summary>
    /// 设置公会职位  
    /// </summary>
    public void OnSetGuildAdmin(int idx, GuildMember.GuildMemberType type)
    {
        //公会管理 admin set
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetGuildAdmin(idx, (int)type));
        // The reply is handled by S2C_SetGuildAdmin, which also closes the warning dialog and
        // lowers the collider.
        GUIBridge.Instance.SetMsgColliderState(true, 5f);
    }

    void _OnSetTransferLeader(GameObject btn)
    {
        // Confirm callback of the transfer dialog; the target comes from ChangeMember, set in
        // ShowChangeMemberTips.
        if (ChangeMember != null)
        {
            OnSetGuildAdmin(ChangeMember.Idx, GuildMember.GuildMemberType.Leader);
        }
    }

    /// <summary>
    /// 设置公会职位  
    /// </summary>
    void S2C_SetGuildAdmin(BinaryReader ios)
    {
        NetPacket.SetGuildAdmin p = ProtocolBridge.Instance.SetGuildAdmin((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);

        // Applies the change to the first member whose Idx matches; with no match the list is
        // unchanged but the panels still refresh.
        for (int idx = 0; idx < MyGuild.MemberList.Count; idx++)
        {
            if (MyGuild.MemberList[idx].Idx == p.TargetIdx)
            {
                MyGuild.MemberList[idx].Type = (GuildMember.GuildMemberType)p.TargetType;
                if (p.TargetIdx == PlayerPrefsBridge.Instance.PlayerIdx && Mine != null)
                {
                    Mine.Type = (GuildMember.GuildMemberType)p.TargetType;
                }

                // Type 2 makes the target leader through SetLeader and then, if Mine's type is
                // Leader at that point, rewrites Mine to ViceChairman. Types 1 and 0 raise or
                // lower the vice-chairman count by one.
                if (p.TargetType == 2)
                {
                    MyGuild.SetLeader(MyGuild.MemberList[idx]);

                    if (Mine.Type == GuildMember.GuildMemberType.Leader)
                    {
                        Mine.Type = GuildMember.GuildMemberType.ViceChairman;
                    }
                }
                else if (p.TargetType == 1)
                {
                    MyGuild.ViceChairmanAmount++;
                }
                else if (p.TargetType == 0)
                {
                    MyGuild.ViceChairmanAmount--;
                }
                break;
            }
        }

        // Refreshes the leader name, member rows and counts on whichever panels are open.
        onGuildInfoChange(OnGuildInfoChange.Leader);
    }
    #endregion

    #region 公会退出与辞退
    /// <summary>
    /// 脱离工会
    /// </summary>
    void _RemoveGuildMember(GameObject btn)
    {
        // Confirm callback of the kick dialog; ChangeMember must have been set by
        // ShowChangeMemberTips, otherwise only an error is logged and nothing is sent.
        if (ChangeMember != null)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RemoveGuildMember(ChangeMember.Idx));
            GUIBridge.Instance.SetMsgColliderState(true, 2f);
        }
        else
        {
            LogListener.LogError("ID未赋值");
        }
    }

    /// <summary>
    /// 脱离工会
    /// </summary>
    void S2C_RemoveGuildMember(BinaryReader ios)
    {
        NetPacket.RemoveGuildMember p = ProtocolBridge.Instance.RemoveGuildMember((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);

        GuildMember removeP = null;
        // Removes the first member with the target Idx and lowers MemberAmount by one. If none
        // matches, removeP stays null and is still passed on to the panels.
        for (int idx = 0; idx < MyGuild.MemberList.Count; idx++)
        {
            if (MyGuild.MemberList[idx].Idx == p.TargetIdx)
            {
                removeP = MyGuild.MemberList[idx];
                MyGuild.MemberList.Remove(MyGuild.MemberList[idx]);
                MyGuild.MemberAmount--;
                break;
            }
        }

        OnMemberChange(removeP, false);
    }
    
    /// <summary>
    /// 退出工会  提示
    /// </summary>
    void ShowExitTips(GameObject btn)
    {
        // Localized texts for the exit dialog; the third line is blanked while other members
        // remain, so only a guild's last member sees it.
        string sure_tips = LTLocalization.Get(920370092);
        string exit_tips = LTLocalization.Get(920370093);
        string del_tips = LTLocalization.Get(920370094);
        string enter_tips = LTLocalization.Get(920370095);
        string canel_tips = LTLocalization.Get(920370107);
        if (MyGuild.MemberAmount > 1)
        {
            del_tips = string.Empty;
        }
        GUIBridge.Instance.ShowWarningTips(sure_tips, exit_tips, del_tips, enter_tips, canel_tips,
            new UIEventListener.VoidDelegate(_OnEnsureExitGuild), new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
    }

    /// <summary>
    /// 踢出成员或禅让职位  提示
    /// </summary>
    public void ShowChangeMemberTips(GuildMember member, string time, bool isRemoveMember = true, bool isAgain = false)
    {
        string currentTips;
        // One dialog serves two actions: isRemoveMember selects the kick texts and
        // _RemoveGuildMember as confirm, otherwise the transfer texts and _OnSetTransferLeader.
        if (isRemoveMember)
        {
            currentTips = LTLocalization.Get(928040007);//踢出职位
        }
        else
        {
            currentTips = LTLocalization.Get(928040010);//禅让职位
        }

        // The member line is the name, two spaces, then a localized level text built from
        // member.Level.
        string member_info = member.Name + "  " + LTLocalization.Get(920000007, member.Level);
        string time_remaining = time;
        string sure_tips;
        if (isRemoveMember)
        {
            sure_tips = LTLocalization.Get(928040008);
        }
        else
        {
            sure_tips = LTLocalization.Get(920000002);
        }
        string cancel_tips = LTLocalization.Get(920370107);

        // Stores the target for the confirm callback, which reads it from the field rather than
        // receiving it.
        ChangeMember = member;

        UIEventListener.VoidDelegate SurePosition;
        if (isRemoveMember)
        {
            SurePosition = _RemoveGuildMember;
        }
        else
        {
            SurePosition = _OnSetTransferLeader;
        }

        GUIBridge.Instance.ShowWarningTips(
            currentTips, member_info, time_remaining, sure_tips, cancel_tips,
            SurePosition, new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
    }

    /// <summary>
    /// 确认退出工会			exit
    /// </summary>
    void _OnEnsureExitGuild(GameObject btn)
    {
        // Closes the dialog before sending the exit request; the reply calls OnClosedDelegate.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ExitGuild());
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    /// <summary>
    /// 确认退出工会			exit
    /// </summary>
    void S2C_ExitGuild(BinaryReader ios)
    {
        NetPacket.ExitGuild p = ProtocolBridge.Instance.ExitGuild((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        // Only logs the next allowed apply time from the reply; the value is not stored here.
        LogListener.Log("退出公会,下次申请时间 = " + p.S_NextApplyGuildTime);
        OnClosedDelegate(this.gameObject);
    }

    void _OnShowFriendDetail(GameObject btn)
    {
        // Opens a friend lookup for the pressed row, passing ShowExitTips along as its callback.
        AppBridge.Instance.FriendBridge._OnSearchFriend(btn, new UIEventListener.VoidDelegate(ShowExitTips));
    }
    #endregion

    #region 修改公告
    void ChangeNotify(GameObject btn)
    {
        if (mGuildManageUI != null)
        {
            // An empty notice, or one the chat bridge flags with IsContainsNGworld, is rejected
            // with a tip and nothing is sent.
            string notice = mGuildManageUI.PublishNoticeContent;
            if (string.IsNullOrEmpty(notice))
            {
                string tips = LTLocalization.Get(928040003);
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
                return;
            }

            if (AppBridge.Instance.ChatUIBridge.IsContainsNGworld(notice))
            {
                string tips = LTLocalization.Get(920020025);
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
                return;
            }

            // Updates the cached notice and the panels before sending, so the UI changes without
            // waiting; Awake registers no reply handler for this request.
            MyGuild.Notice = notice;
            mGuildManageUI._OnClosePublishNoticeDelegate(null);
            onGuildInfoChange(OnGuildInfoChange.Notice);

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PublishGuildNotice(notice));
        }
    }
    #endregion

    #region 公会排名
    /// <summary>
    /// 打开公会排名
    /// </summary>
    void OpenGuildRank(GameObject btn)
    {
        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.HideUI(false);
        }


        if (mGuildRankUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildRank, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildRankUI = obj.AddComponent<UI_GuildRanking_Logic>();
                mGuildRankUI.OpenUI(MyGuild, MaxMemberCount, new UIEventListener.VoidDelegate(CloseGuildRankUI), new UIEventListener.VoidDelegate(NearByRank));
            }
            else
            {
                LogListener.LogError("生成UI_GuildRank失败");
                return;
            }
        }
        else
        {
            mGuildRankUI.ShowUI(false);
        }
        
        // Asks for the type 0 list only while the rank panel holds no world list yet.
        if(!mGuildRankUI.WorldListValued)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildRank(0));
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
        }
    }

    /// <summary>
    /// 关闭公会排名
    /// </summary>
    void CloseGuildRankUI(GameObject btn)
    {
        if (mGuildRankUI != null)
        {
            mGuildRankUI.HideUI(false);
        }

        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.ShowUI(false);
        }
    }

    void NearByRank(GameObject btn)
    {
        if (mGuildRankUI != null)
        {
            // Sends type 1 once the world list is filled, else type 0; S2C_GetGuildRank handles
            // the reply.
            int type = mGuildRankUI.WorldListValued ? 1 : 0;
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildRank(type));
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
        }
    }
    #endregion

    #region 申请管理
    /// <summary>
    /// 打开申请管理
    /// </summary>
    void OpenApplyManagement(GameObject btn)
    {
        if (mGuildManageUI != null)
        {
            mGuildManageUI.HideUI(false);
        }

        if (mGuildApplyUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildApply, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildApplyUI = obj.AddComponent<UI_GuildApply_Logic>();
                // Fills the panel from the cached dictionary; the full flag is MemberAmount >=
                // MaxMemberCount.
                mGuildApplyUI.OpenUI(new UIEventListener.VoidDelegate(CloseApplyUI), new UIEventListener.VoidDelegate(_OnRemoveAllApply));
                mGuildApplyUI.RefreshApplyMember(
                    mApplyMemberDic,
                    (MyGuild.MemberAmount >= MaxMemberCount),
                    MaxApplyCount,
                new UIEventListener.VoidDelegate(C2S_AcceptGuildApply),
                new UIEventListener.VoidDelegate(C2S_RemoveGuildApply),
                new UIEventListener.VoidDelegate(_OnShowFriendDetail));
            }
            else
            {
                LogListener.LogError("生成UI_GuildRank失败");
                return;
            }
        }
        else
        {
            mGuildApplyUI.ShowUI(false);
        }
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void C2S_GetGuildApply(bool isFirst)
    {
        // isFirst always asks page 0. Later calls stop when ApplyMemberCount is not above the
        // loaded count, or when more than 50 are loaded, and otherwise ask page ceil(loaded /
        // PerPage) only if it is past mLastApplyPage; with 12 of 20 loaded that is page 2.
        if (isFirst)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildApply(0));
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
        }
        else
        {
            int readcount = mApplyMemberDic == null ? 0 : mApplyMemberDic.Count;
            if (ApplyMemberCount > readcount)
            {
                if (readcount > MaxApplyCount)
                {
                    LogListener.LogError("公会申请列表已达50条!不再继续发送请求申请列表消息");
                    return;
                }

                int page = Mathf.CeilToInt((float)readcount / (float)PerPage);

                if (mLastApplyPage < page)
                {
                    NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildApply(page));
                    GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
                }
                else
                {
                    LogListener.LogError("重复请求公会申请列表第" + mLastApplyPage + "页");
                }
            }
            else
            {
                LogListener.Log("公会申请列表获取完毕，不再请求");
            }
        }
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void S2C_GetGuildApply(BinaryReader ios)
    {
        NetPacket.GetGuildApply p = ProtocolBridge.Instance.GetGuildApply((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Page number and total are taken from every reply, so the total can change between pages.
        mLastApplyPage = p.Page;

        ApplyMemberCount = p.S_ApplyAmount;

        if (mApplyMemberDic == null)
        {
            mApplyMemberDic = new Dictionary<int, GuildMember>();
        }

        // Copies each new applicant into a GuildMember keyed by Idx; entries already present are
        // skipped.
        for (int idx = 0; idx < p.S_ApplyList.Count; idx++)
        {
            if (!mApplyMemberDic.ContainsKey(p.S_ApplyList[idx].Idx))
            {
                GuildMember member = new GuildMember();
                member.Level = p.S_ApplyList[idx].PlayerLevel;
                member.Name = p.S_ApplyList[idx].Name;
                member.Idx = p.S_ApplyList[idx].Idx;
                member.IconIdx = p.S_ApplyList[idx].PlayerIdx;
                member.LastLoginTime = p.S_ApplyList[idx].ApplyTime;
                mApplyMemberDic.Add(member.Idx, member);
            }
        }

        // Refreshes the application and management panels, then continues paging.
        onGuildInfoChange(OnGuildInfoChange.Apply);

        C2S_GetGuildApply(false);
    }

    void CloseApplyUI(GameObject btn)
    {
        if (mGuildApplyUI != null)
        {
            mGuildApplyUI.HideUI(false);
        }

        if (mGuildManageUI != null)
        {
            mGuildManageUI.ShowUI(false);
        }
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void C2S_AcceptGuildApply(GameObject btn)
    {
        // The pressed button's applicant row supplies the Idx; the request's arguments are accept,
        // all, and that Idx.
        UI_GuildMember_Temp_Logic temp = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
        if (temp != null)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AcceptGuildApply(true, false, temp.Member.Idx));
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
        }
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void S2C_AcceptGuildApply(BinaryReader ios)
    {
        NetPacket.AcceptGuildApply p = ProtocolBridge.Instance.AcceptGuildApply((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Removes the answered applicant from panel and cache whether accepted or rejected.
        if (mGuildApplyUI != null)
        {
            mGuildApplyUI.RemoveApply(p.S_Member.Idx);
        }

        if (mApplyMemberDic.ContainsKey(p.S_Member.Idx))
        {
            mApplyMemberDic.Remove(p.S_Member.Idx);
        }

        // Accepted: the member joins the cached list and count, and the pending total drops by
        // one. A reject-all reply empties the cache and total. A single rejection only removes the
        // one entry.
        if (p.IsAccept)
        {
            MyGuild.MemberList.Add(p.S_Member);
            MyGuild.MemberAmount++;
            OnMemberChange(p.S_Member, true);

            ApplyMemberCount--;
        }
        else if (p.IsAll)
        {
            mApplyMemberDic.Clear();
            ApplyMemberCount = 0;
        }

        onGuildInfoChange(OnGuildInfoChange.Apply);
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void C2S_RemoveGuildApply(GameObject btn)
    {
        UI_GuildMember_Temp_Logic temp = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
        if (temp != null)
        {
            // Single rejection: accept false, all false.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AcceptGuildApply(false, false, temp.Member.Idx));
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
        }
    }

    /// <summary>
    /// 打开申请管理
    /// </summary>
    void _OnRemoveAllApply(GameObject btn)
    {
        // Reject all: accept false, all true, Idx 0.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AcceptGuildApply(false, true, 0));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    /// <summary>
    /// 公会信息改变
    /// </summary>
    void onGuildInfoChange(OnGuildInfoChange changeinfo)
    {
        // Does nothing without a cached guild, as after CloseGuild.
        if (MyGuild == null)
        {
            return;
        }

        switch (changeinfo)
        {
            case OnGuildInfoChange.Exp:
                {
                    if (mGuildLobbyUI != null)
                    {
                        mGuildLobbyUI.RefeshHRGuild(MyGuild, MaxHoner);
                    }

                    if (mGuildRankUI != null)
                    {
                        mGuildRankUI.RefeshGlory(MyGuild.Glory);
                    }
                }
                break;
            case OnGuildInfoChange.Banner:
                {
                    // Looks up the flag configuration by BannerIdx and sends its resource name to
                    // the lobby, management and rank panels.
                    GuildFlag banner = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(MyGuild.BannerIdx);
                    if (mGuildLobbyUI != null)
                    {
                        mGuildLobbyUI.RefeshIcon(banner.ResName);
                    }

                    if (mGuildManageUI != null)
                    {
                        mGuildManageUI.RefeshGuildIcon(banner.ResName);
                    }

                    if (mGuildRankUI != null)
                    {
                        mGuildRankUI.RefeshBanner(banner.ResName);
                    }
                }
                break;
            case OnGuildInfoChange.Notice:
                {
                    if (mGuildLobbyUI != null)
                    {
                        mGuildLobbyUI.RefeshNotice(MyGuild.Notice);
                    }

                    if (mGuildManageUI != null)
                    {
                        mGuildManageUI.RefeshNotice(MyGuild.Notice);
                    }
                }
                break;
            case OnGuildInfoChange.Apply:
                {
                    if (mGuildApplyUI != null)
                    {
                        mGuildApplyUI.RefreshApplyMember(mApplyMemberDic,
                            (MyGuild.MemberAmount >= MaxMemberCount), MaxApplyCount,
                        new UIEventListener.VoidDelegate(C2S_AcceptGuildApply),
                        new UIEventListener.VoidDelegate(C2S_RemoveGuildApply),
                        new UIEventListener.VoidDelegate(_OnShowFriendDetail));
                    }

                    if (mGuildManageUI != null)
                    {
                        mGuildManageUI.RefeshApplyCount(ApplyMemberCount, MaxApplyCount);
                    }

                    // The join screen is redrawn only when the applied list has entries.
                    if (mGuildJoinUI != null)
                    {
                        if (mApplyGuildlist != null && mApplyGuildlist.Count > 0)
                        {
                            mGuildJoinUI.RefreshApplyList(mApplyGuildlist);
                        }
                    }
                }
                break;
            case OnGuildInfoChange.Leader:
                {
                    if (mGuildLobbyUI != null)
                    {
                        // The member panel refresh sits inside the lobby check, so it runs only
                        // while a lobby exists; every member row is sent to the lobby again.
                        mGuildLobbyUI.RefeshLeader(MyGuild.GetLeader().Name);
                        for (int idx = 0; idx < MyGuild.MemberList.Count; idx++)
                        {
                            mGuildLobbyUI.RefeshAddMembers(MyGuild.MemberList[idx], MyGuild.MemberAmount);
                        }
                        if (mGuildMemberUI != null)
                        {
                            mGuildMemberUI.RefeshAll(MyGuild.MemberList, Mine.Type);
                        }
                    }
                    if (mGuildManageUI != null)
                    {
                        mGuildManageUI.RefeshMember(MyGuild.GetLeader().Name,
                            MyGuild.ViceChairmanAmount, MaxGuildChairman,
                            MyGuild.MemberAmount, MaxMemberCount);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 成员变动
    /// </summary>
    void OnMemberChange(GuildMember member, bool isAdd)
    {
        // Sends one member change to the lobby and member panels, giving the lobby the current
        // MemberAmount; management always gets the recomputed leader and counts.
        if (isAdd)
        {
            if (mGuildLobbyUI != null)
            {
                mGuildLobbyUI.RefeshAddMembers(member, MyGuild.MemberAmount);
            }

            if (mGuildMemberUI != null)
            {
                mGuildMemberUI.RefeshAddMembers(member);
            }
        }
        else
        {
            if (mGuildLobbyUI != null)
            {
                mGuildLobbyUI.RefeshRemoveMember(member, MyGuild.MemberAmount);
            }

            if (mGuildMemberUI != null)
            {
                mGuildMemberUI.RefeshRemoveMember(member);
            }
        }

        if (mGuildManageUI != null)
        {
            mGuildManageUI.RefeshMember(MyGuild.GetLeader().Name,
                MyGuild.ViceChairmanAmount, MaxGuildChairman,
                MyGuild.MemberAmount, MaxMemberCount);
        }
    }
    /// <summary>
    /// 成员变动
    /// </summary>
    void OnMemberChange(ArrayList<GuildMember> memberlist, bool isAdd)
    {
        // Applies the single-member overload to each entry in order.
        for (int idx = 0; idx < memberlist.Count; idx++)
            OnMemberChange(memberlist[idx], isAdd);
    }

    /// <summary>
    /// Member cap for the guild level: round(arr[0]^Level) + arr[1]*Level + arr[2] from
    /// GameSetting.GuildMember, or 0 without a guild. With arr {2, 3, 10} and level 3: 8 + 9 + 10 =
    /// 27.
    /// </summary>
    int MaxMemberCount
    {
        get
        {
            if (MyGuild != null)
            {
                int[] arr = GameSetting.Instance.GuildMember;
                return Mathf.RoundToInt(Mathf.Pow(arr[0], MyGuild.Level)) + arr[1] * MyGuild.Level + arr[2];
            }
            return 0;
        }
    }

    /// <summary>
    /// Honor total for the current level, summed per level: for each i from 1 to Level it adds
    /// round(arr[0]^i) + arr[1]*i + arr[2] from GameSetting.GuildLevel. While Glory still exceeds
    /// the sum, the getter raises MyGuild.Level and adds the next term.
    /// </summary>
    int MaxHoner
    {
        get
        {
            if (MyGuild != null)
            {
                int[] arr = GameSetting.Instance.GuildLevel;
                int sum = 0;
                for (int idx = 1; idx <= MyGuild.Level; idx++)
                {
                    sum += Mathf.RoundToInt(Mathf.Pow(arr[0], idx)) + arr[1] * idx + arr[2];
                }
                // Example with arr {2, 1, 0} and Level 2: sum 3 + 6 = 9. With Glory 12, Level
                // becomes 3 and sum 9 + 11 = 20, which is returned. Reading this property
                // therefore writes MyGuild.Level.
                while (sum < MyGuild.Glory)
                {
                    MyGuild.Level++;
                    sum += Mathf.RoundToInt(Mathf.Pow(arr[0], MyGuild.Level)) + arr[1] * MyGuild.Level + arr[2];
                }
                return sum;
            }
            return 0;
        }
    }
    #endregion


    #region 公会战相关
    /// <summary>
    /// 打开公会战UI
    /// </summary>
    void OpenGuildBattle(GameObject btn)
    {
        // No phase, or Batting or Settlement without sign-up, shows a tip instead of opening the
        // panel.
        if (mBattleState == BattleState.None || (!IsSignUp && mBattleState >= BattleState.Batting))
        {
            string tips = LTLocalization.Get(920980032);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
            return;
        }

        if (mGuildHallUI != null)
        {
            mGuildHallUI.HideUI(false);
        }

        if (mGuildBattleUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildCombat, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildBattleUI = obj.AddComponent<UI_GuildCombat_Logic>();
                mGuildBattleUI.OpenUI(
                new UIEventListener.VoidDelegate(CloseGuildBattle),
                new UIEventListener.VoidDelegate(_OnSignUp),
                new UIEventListener.VoidDelegate(_OnOpenRecord),
                new UIEventListener.VoidDelegate(_OnOpenShop),
                new UIEventListener.VoidDelegate(_OnOpenEnemyDetail),
                new UIEventListener.VoidDelegate(_OnOpenFight),
                new UIEventListener.VoidDelegate(_ChooseBattleHero),
                new UIEventListener.VoidDelegate(_ChooseBattleHeirloom),
                new UIEventListener.VoidDelegate(_EnterFight));

                // A new panel starts in lobby state with empty records and an empty top bar until
                // the info reply fills them.
                mGuildBattleUI.State = UI_GuildCombat_Logic.UIState.ShowLobby;
                mGuildBattleUI.RefreshRecordList(null);

                mGuildBattleUI.RefreshTop(string.Empty, 0, string.Empty, 0);
            }
            else if (mGuildHallUI != null)
            {
                // If the panel fails to load, the hall hidden above is shown again.
                mGuildHallUI.ShowUI(false);
                return;
            }
        }
        else
        {
            mGuildBattleUI.ShowUI(false);
        }

        //设置刷新界面状态
        UI_GuildCombat_Logic.UIState state = UI_GuildCombat_Logic.UIState.ShowSignUp;
        // Report phase shows sign-up; Batting shows the lobby and Settlement the result, both also
        // requesting war info whose reply redraws the panel.
        if (mBattleState == BattleState.Batting)
        {
            state = UI_GuildCombat_Logic.UIState.ShowLobby;
            C2S_GuildWarInfo(20f);
        }
        else if (mBattleState == BattleState.Settlement)
        {
            state = UI_GuildCombat_Logic.UIState.BattleOver;
            C2S_GuildWarInfo(20f);
        }
        RefreshBattleInfo(state, BattleTime);
    }

    /// <summary>
    /// 刷新公会战UI
    /// </summary>
    void RefreshBattleInfo(UI_GuildCombat_Logic.UIState state, long battletime, List<UI_GuildCombat_Logic.EnemyPepole> enemies = null)
    {
        if (mGuildBattleUI == null)
        {
            return;
        }

        if (state == UI_GuildCombat_Logic.UIState.ShowSignUp)
        {
            // Sign-up is offered only with at least 10 members; the GVG panel uses the same
            // threshold.
            bool canSignUp = MyGuild.MemberAmount >= 10;
            mGuildBattleUI.RefreshSignUp(battletime, canSignUp, IsSignUp);
        }
        else if (state == UI_GuildCombat_Logic.UIState.BattleOver)
        {
            mGuildBattleUI.RefreshBattleOver(false, battletime);
        }
        else
        {
            mGuildBattleUI.RefreshLobby(mTotleRound, mRound, mWinRound, battletime, enemies);
        }

        mGuildBattleUI.State = state;
        // Keeps the hall's war button in step with the state just shown.
        RefreshGuildBattleBtn();
    }

    /// <summary>
    /// 战斗报名
    /// </summary>
    void _OnSignUp(GameObject btn)
    {
        // Normal members get a tip; an unset Mine lets the request through.
        if (Mine != null && Mine.Type == GuildMember.GuildMemberType.Normal)
        {
            string tips = LTLocalization.Get(920980033);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
            return;
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.JoiningGuildWar());
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    /// <summary>
    /// 战斗报名
    /// </summary>
    void S2C_JoiningGuildWar(BinaryReader ios)
    {
        NetPacket.JoiningGuildWar p = ProtocolBridge.Instance.JoiningGuildWar((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Ignored unless a war or GVG panel exists; otherwise marks the guild signed up in Report
        // phase and redraws whichever of the two panels is open.
        if (mGuildBattleUI == null && mGuildGVGUI == null)
        {
            return;
        }

        IsSignUp = true;
        mBattleState = BattleState.Report;

        if (mGuildBattleUI != null)
        {
            UI_GuildCombat_Logic.UIState state = UI_GuildCombat_Logic.UIState.ShowSignUp;
            RefreshBattleInfo(state, BattleTime);
        }

        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.State = UI_GuildGVG_Logic.UIState.ShowSignUp;
            bool canSignUp = MyGuild.MemberAmount >= 10;
            mGuildGVGUI.RefreshSignUp(canSignUp, IsSignUp);
        }
    }

    //获取战斗列表信息
    void C2S_GuildWarInfo(float wait)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GuildWarInfo());
        GUIBridge.Instance.SetMsgColliderState(true, wait);
    }

    /// <summary>
    /// 公会战信息
    /// </summary>
    void S2C_GuildWarInfo(BinaryReader ios)
    {
        NetPacket.GuildWarInfo p = ProtocolBridge.Instance.GuildWarInfo((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        // Rounds are capped at mDefaultRound: 8 enemies give 5. mRound counts the indices among
        // those whose GetBit of S_TotalBattleResult is 0; if two are 0, mRound is 2 and the third
        // sorted opponent comes next.
        mTotleRound = Mathf.Min(p.S_EnemyList.Count, mDefaultRound);
        mWinRound = p.S_TotalWinCount;
        mRound = 0;

        for (int idx = 0; idx < mTotleRound; idx++)
        {
            if (TUtils.GetBit(p.S_TotalBattleResult, idx) == 0)
            {
                mRound++;
            }
        }

        // The counters are stored even when the panel is gone; the enemy list and display are
        // rebuilt only while it exists.
        if (mGuildBattleUI == null)
        {
            return;
        }

        if (mEnemyList == null)
        {
            mEnemyList = new List<UI_GuildCombat_Logic.EnemyPepole>();
        }
        else
        {
            mEnemyList.Clear();
        }

        for (int idx = 0; idx < p.S_EnemyList.Count; idx++)
        {
            // Each enemy gets its index in the reply as the first constructor argument, and Sort
            // then reorders the list by RankEnemy.
            mEnemyList.Add(new UI_GuildCombat_Logic.EnemyPepole(idx, p.S_EnemyList[idx].Name,
                p.S_EnemyList[idx].HeroPresetQueue, null, null));
        }
        mEnemyList.Sort(RankEnemy);

        mGuildBattleUI.RefreshTop(MyGuild.Name, p.S_MyScore, p.S_EnemyGuild, p.S_EnemyScore);
        // Outside Settlement the report list is requested so wins can be marked per enemy. In
        // Settlement the result is shown with a tied score counting as our win.
        if (mBattleState != BattleState.Settlement)
        {
            //请求战报列表
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GuildWarReportList());

            RefreshBattleInfo(UI_GuildCombat_Logic.UIState.ShowLobby, BattleTime, mEnemyList);
        }
        else
        {
            RefreshBattleInfo(UI_GuildCombat_Logic.UIState.BattleOver, BattleTime, mEnemyList);
            mGuildBattleUI.RefreshBattleOver(p.S_MyScore >= p.S_EnemyScore, BattleTime);
        }
    }

    /// <summary>
    /// 打开对手信息
    /// </summary>
    void _OnOpenEnemyDetail(GameObject btn)
    {
        if (mEnemyList != null && mEnemyList.Count > 0)
        {
            // mRound indexes the sorted opponent list, so it must be below the list's length.
            if (mRound >= mEnemyList.Count)
            {
                LogListener.LogError("出错！对手数量不足！");
                return;
            }
            mGuildBattleUI.RefreshEnemyDetail(mEnemyList[mRound]);
            mGuildBattleUI.State = UI_GuildCombat_Logic.UIState.ShowEnemy;
        }
        else
        {
            LogListener.LogError("对手信息为空");
        }
    }

    /// <summary>
    /// 战报列表
    /// </summary>
    void S2C_GuildWarReportList(BinaryReader ios)
    {
        NetPacket.GuildWarReportList p = ProtocolBridge.Instance.GuildWarReportList((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // For each report whose Name is the player's, sets IsWin on the first enemy with the same
        // EnemyName; names are the only link between reports and enemies.
        if (mEnemyList != null && mEnemyList.Count > 0)
        {
            for (int idx = 0; idx < p.S_ReportList.Count; idx++)
            {
                if (p.S_ReportList[idx].Name == PlayerPrefsBridge.Instance.PlayerName)
                {
                    for (int judge = 0; judge < mEnemyList.Count; judge++)
                    {
                        if (p.S_ReportList[idx].EnemyName == mEnemyList[judge].EnemyName)
                        {
                            mEnemyList[judge].IsWin = p.S_ReportList[idx].IsWin;
                            break;
                        }
                    }
                }
            }
        }

        if (mGuildBattleUI == null)
        {
            return;
        }
        // Redraws the lobby with the updated enemies, then the report list.
        RefreshBattleInfo(UI_GuildCombat_Logic.UIState.ShowLobby, BattleTime, mEnemyList);
        mGuildBattleUI.RefreshRecordList(p.S_ReportList);
    }

    /// <summary>
    /// 打开对手战报
    /// </summary>
    void _OnOpenRecord(GameObject btn)
    {
        mGuildBattleUI.State = UI_GuildCombat_Logic.UIState.ShowRecord;
    }

    /// <summary>
    /// 打开商店
    /// </summary>
    void _OnOpenShop(GameObject obj)
    {
        // Opens the common shop for guild products; its open and close callbacks hide and show the
        // hall.
        CommonShopApp.Instance.OpenUI(ProductType.Guild
            , new UIEventListener.VoidDelegate(_OnShopOpenDelegate)
            , new UIEventListener.VoidDelegate(_OnShopCloseDelegate));
    }

    /// <summary>
    /// 打开商店
    /// </summary>
    void _OnShopOpenDelegate(GameObject go)
    {
        if (mGuildHallUI != null)
        {
            mGuildHallUI.HideUI(false);
        }
    }

    /// <summary>
    /// 关闭商店
    /// </summary>
    void _OnShopCloseDelegate(GameObject go)
    {
        if (mGuildHallUI != null)
        {
            mGuildHallUI.ShowUI(false);
            HideTop();
        }
    }

    /// <summary>
    /// 打开战斗
    /// </summary>
    void _OnOpenFight(GameObject btn)
    {
        // Returns when all capped rounds are used; otherwise opens fight preparation against
        // mEnemyList[mRound] with the stored preset.
        if (mRound >= mTotleRound)
        {
            LogListener.Log("挑战次数已用尽");
            return;
        }

        if (mEnemyList != null && mEnemyList.Count > 0)
        {
            if (mRound >= mEnemyList.Count)
            {
                LogListener.LogError("出错！对手数量不足！");
                return;
            }
            mGuildBattleUI.RefreshPreparFight(PlayerPrefsBridge.Instance.MultiPresetQueue, mEnemyList[mRound]);
            mGuildBattleUI.State = UI_GuildCombat_Logic.UIState.ShowFight;
        }
        else
        {
            LogListener.LogError("对手信息为空");
        }
    }

    //布阵后直接战斗
    void _EnterFight(GameObject btn)
    {
        // Same round cap as _OnOpenFight, but with a visible tip.
        if (mRound >= mTotleRound)
        {
            string tips = LTLocalization.Get(928010054);
            GUIBridge.Instance.ShowSystemTips(UnityEngine.Vector3.zero, tips, null);
            return;
        }

        Hero hero = null;
        int[] teams = PlayerPrefsBridge.Instance.MultiPresetQueue;
        // Every preset slot must resolve to an owned hero; the first that does not sends the
        // player to the hero chooser instead of fighting.
        for (int idx = 0; idx < teams.Length; idx++)
        {
            hero = PlayerPrefsBridge.Instance.GetHeroByGId(teams[idx]);
            if (hero == null)
            {
                _ChooseBattleHero(btn);
                return;
            }
        }

        if (mRound >= mEnemyList.Count)
        {
            LogListener.LogError("出错！对手数量不足！");
            return;
        }
        // Stores the opponent's position and heroes on SceneBridge; after the scene returns,
        // OpenGuildeHall reports the result with that position.
        SceneBridge.GuildFightPos = mEnemyList[mRound].Pos;
        SceneBridge.GuildFightHeroInfo = mEnemyList[mRound].EnemyHeros;
        //尖塔地下城匹配
        string name = UnityEngine.Random.Range(0, 2) > 0 ? SceneBridge.EndLessTower1 : SceneBridge.EndLessTower2;

        // The scene name above comes from Random.Range(0, 2), which for ints yields 0 or 1, so
        // each tower scene is picked about half the time.
        SceneBridge.Instance.OnLoadLevel(name, LevelType.GuildTrialApp);
    }

    /// <summary>
    /// 关闭公会战列表
    /// </summary>
    void CloseGuildBattle(GameObject btn)
    {
        // Backing out of fight preparation returns to the lobby state; otherwise the panel is
        // hidden and the hall shown.
        if (mGuildBattleUI != null && mGuildBattleUI.State == UI_GuildCombat_Logic.UIState.ShowFight)
        {
            mGuildBattleUI.State = UI_GuildCombat_Logic.UIState.ShowLobby;
        }
        else
        {
            if (mGuildBattleUI != null)
            {
                mGuildBattleUI.HideUI(false);
            }
            if (mGuildHallUI != null)
            {
                mGuildHallUI.ShowUI(false);
            }

            //放置mGuildBattleUI关闭前发送数据
            if (BattleTime < GameClient.ServerTime && mBattleState != BattleState.Settlement)
            {
                // Once the registration time has passed and the war is not in Settlement, fresh
                // guild data is requested so the phase and the hall button update.
                C2S_EnterGuild();
            }
        }
    }

    /// <summary>
    /// 请求公会信息  GET
    /// </summary>
    void C2S_EnterGuild()
    {
        // Skipped when no hall exists; raises the collider before sending.
        if (mGuildHallUI != null)
        {
            GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EnterGuild());
        }
    }

    /// <summary>
    /// 用于完成战斗后的数据交互
    /// </summary>
    void C2S_GuildWarReport(bool iswin)
    {
        // Sends the fight result with the opponent position saved by _EnterFight.
        int posidx = SceneBridge.GuildFightPos;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GuildWarReportInfo(iswin, posidx));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    /// <summary>
    /// 用于完成战斗后的数据交互
    /// </summary>
    void S2C_GuildWarReport(BinaryReader ios)
    {
        NetPacket.GuildWarReportInfo p = ProtocolBridge.Instance.GuildWarReportInfo((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        // Shows the win flag, the total score and the gained score; the last two values are passed
        // as 0.
        ShowBattleTips(p.IsWin, p.S_TotalScore, p.S_Score, 0, 0);
    }

    void ShowBattleTips(bool iswin, int totlePoint, int addPoint, int totleCurrent, int addCurrent)
    {
        // Creates the popup on first use; otherwise reopens the existing one with the new values.
        if (mBattleTipsUI == null)
        {
            GameObject battletip = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildCombattips, GUIBridge.UI_Root);
            if (battletip != null)
            {
                mBattleTipsUI = battletip.AddComponent<UI_GuildCombatTips_Logic>();
                mBattleTipsUI.OpenUI(iswin, totlePoint, addPoint, totleCurrent, addCurrent, new UIEventListener.VoidDelegate(_CloseBattleTips));
            }
        }
        else
        {
            mBattleTipsUI.OpenUI(iswin, totlePoint, addPoint, totleCurrent, addCurrent, new UIEventListener.VoidDelegate(_CloseBattleTips));
        }
    }

    void _CloseBattleTips(GameObject btn)
    {
        if (mBattleTipsUI != null)
        {
            mBattleTipsUI.CloseUI(0);
            mBattleTipsUI = null;
        }

        // Closing the popup reopens whichever war panel exists, which runs its phase checks and
        // info requests again.
        if (mGuildBattleUI != null)
        {
            OpenGuildBattle(null);
        }

        if (mGuildGVGUI != null)
        {
            OpenGuildGVG(null);
        }
    }
    #endregion


    #region 公会战攻城相关

    void C2S_GVGDungeonsInfo(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGDungeonsInfo());
        // Asks for dungeon info; the reply sets BattleTime, GVGBattleIdx and the player's GVG
        // cooldown.
        GUIBridge.Instance.SetMsgColliderState(false, 20f);
    }

    void S2C_GVGDungeonsInfo(BinaryReader ios)
    {
        NetPacket.GVGDungeonsInfo p = ProtocolBridge.Instance.GVGDungeonsInfo((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        BattleTime = p.S_SettlementTime;
        GVGBattleIdx = p.S_GVGIdx;
        PlayerPrefsBridge.Instance.PlayerGVGCD = p.S_PlayerCD;

        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.RefeshLobby(IsSignUp, PlayerPrefsBridge.Instance.PlayerGVGCD);
            // Index 1 is shown first in the top bar, with index 0 as the other side.
            mGuildGVGUI.RefreshTop(p.S_GuildName[1], p.S_GuildScore[1], p.S_GuildName[0], p.S_GuildScore[0]);
        }

        // Once settlement time has passed, the index 1 side wins with a score >= index 0. If our
        // guild name is at index 1 that result is shown, at index 0 its opposite, and with neither
        // name a loss is shown and an error logged.
        if (p.S_SettlementTime < GameClient.ServerTime)
        {
            bool iswin = p.S_GuildScore[1] >= p.S_GuildScore[0];

            if (p.S_GuildName[0] != PlayerPrefsBridge.Instance.GuildName && p.S_GuildName[1] != PlayerPrefsBridge.Instance.GuildName)
            {
                mGuildGVGUI.RefreshBattleOver(false);
                ElvaZoEngine.Utils.TLog.Error("战斗双方不包含我方公会！");
            }
            else if (p.S_GuildName[1] == PlayerPrefsBridge.Instance.GuildName)
            {
                mGuildGVGUI.RefreshBattleOver(iswin);
            }
            else
            {
                mGuildGVGUI.RefreshBattleOver(!iswin);
            }

            // 提示战斗已结束
            string tips = LTLocalization.Get(920980074);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
        }
    }

    //打开工会GVG
    void OpenGuildGVG(GameObject btn)
    {
        // Same gate as OpenGuildBattle.
        if (mBattleState == BattleState.None || (!IsSignUp && mBattleState >= BattleState.Batting))
        {
            string tips = LTLocalization.Get(920980032);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
            return;
        }

        if (mGuildHallUI != null)
        {
            mGuildHallUI.HideUI(false);
        }

        if (mGuildGVGUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildGVG, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildGVGUI = obj.AddComponent<UI_GuildGVG_Logic>();
                mGuildGVGUI.OpenUI(
                BattleTime,
                new UIEventListener.VoidDelegate(CloseGuildGVG),
                new UIEventListener.VoidDelegate(_OnSignUp),
                new UIEventListener.VoidDelegate(_ChooseGVGHero),
                new UIEventListener.VoidDelegate(_ChooseGVGHeirloom),
                new UIEventListener.VoidDelegate(_EnterGVGDungeons));

                // A new panel starts in lobby state with the stored cooldown.
                mGuildGVGUI.State = UI_GuildGVG_Logic.UIState.ShowLobby;
                mGuildGVGUI.RefeshLobby(IsSignUp, PlayerPrefsBridge.Instance.PlayerGVGCD);
            }
            else if (mGuildHallUI != null)
            {
                mGuildHallUI.ShowUI(false);
                return;
            }
        }
        else
        {
            mGuildGVGUI.ShowUI(false);
        }

        //设置刷新界面状态
        if (mBattleState == BattleState.Report)
        {
            // Report phase shows sign-up with the 10-member threshold; every later phase requests
            // dungeon info instead.
            mGuildGVGUI.State = UI_GuildGVG_Logic.UIState.ShowSignUp;
            bool canSignUp = MyGuild.MemberAmount >= 10;
            mGuildGVGUI.RefreshSignUp(canSignUp, IsSignUp);
        }
        else
        {
            C2S_GVGDungeonsInfo(null);
        }
    }

    void CloseGuildGVG(GameObject btn)
    {
        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.HideUI(false);
        }
        if (mGuildHallUI != null)
        {
            mGuildHallUI.ShowUI(false);
        }
    }

    void _EnterGVGDungeons(GameObject btn)
    {
        // Sends the battle index from the last dungeon info reply together with the stored preset
        // heroes.
        int[] heroIdxs = PlayerPrefsBridge.Instance.MultiPresetQueue;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGDungeonsEnter(GVGBattleIdx, heroIdxs));
        GUIBridge.Instance.SetMsgColliderState(true, 20f);
    }

    void S2C_GVGDungeonsEnter(BinaryReader ios)
    {
        NetPacket.GVGDungeonsEnter p = ProtocolBridge.Instance.GVGDungeonsEnter((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 20f);

        // 战斗已结束，由于没有下发战斗时间，只能用这种方法了
        if (p.S_SettleTime < GameClient.ServerTime)
        {
            // A settlement time already past server time means the war is over: the scores are
            // shown, a tie counts for the index 1 side, and no dungeon is loaded.
            mGuildGVGUI.RefreshTop(p.S_GuildNames[1], p.S_Scores[1], p.S_GuildNames[0], p.S_Scores[0]);

            bool iswin = p.S_Scores[1] >= p.S_Scores[0];

            if (p.S_GuildNames[1] == PlayerPrefsBridge.Instance.GuildName)
            {
                mGuildGVGUI.RefreshBattleOver(iswin);
            }
            else
            {
                mGuildGVGUI.RefreshBattleOver(!iswin);
            }

            string tips = LTLocalization.Get(920980074);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, tips, null);
            return;
        }

        // Otherwise the dungeon configuration for S_DungeonsIdx names the scene, which is loaded
        // with the reply packet; an unknown index only logs an error.
        Dungeons dun = Dungeons.DungeonsFetcher.GetDungeonsCopy(p.S_DungeonsIdx);
        if (dun == null)
        {
            TLog.Error("地下城信息不存在,无法进入地下城");
            return;
        }
        string dunname = dun.LevelName;

        SceneBridge.Instance.OnLoadLevel(dunname, LevelType.GVGApp, p);
    }
    #endregion

    #region 公会旗帜
    /// <summary>
    /// 设置公会旗帜 banner
    /// </summary>
    void ShowChangeBannerTips(GameObject btn)
    {
        // Choosing the banner the guild already has just closes the picker without a dialog.
        if (mGuildBannerUI != null)
        {
            int iconIdx = mGuildBannerUI.SelectIconIdx;
            if (iconIdx == MyGuild.BannerIdx)
            {
                CloseBanner(null);
                return;
            }
        }

        // -1 marks that no cost was read; isCost then stays false and the dialog offers only
        // closing.
        int changeCost = -1;
        bool isCost = false;
        if (mGuildBannerUI != null)
        {
            changeCost = mGuildBannerUI.ChooseIcon.BanerData.ChangeFlagCost;
        }
        if (changeCost != -1)
        {
            // Affordable when Gold is at least ChangeFlagCost; only then does confirm call
            // EnsureBanner.
            isCost = PlayerPrefsBridge.Instance.Gold >= mGuildBannerUI.ChooseIcon.BanerData.ChangeFlagCost;
        }

        string sure_tips = LTLocalization.Get(920370125);
        string can_not_tips = LTLocalization.Get(928010128);
        string member_info = LTLocalization.Get(920370126, changeCost);
        string price = LTLocalization.Get(928010129);

        // The dialog texts switch together on isCost: confirm text with the cost line, or
        // not-enough text with the price line.
        string currentTips = isCost ? sure_tips : can_not_tips;
        string disappear_tips = isCost ? member_info : price;
        UIEventListener.VoidDelegate delegateFunction = null;
        if (isCost) { delegateFunction = new UIEventListener.VoidDelegate(EnsureBanner); }
        else { delegateFunction = new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate); }
        string cancel_tips = string.Empty;
        string sure = LTLocalization.Get(920190001);
        string cancel = LTLocalization.Get(920190002);

        GUIBridge.Instance.ShowWarningTips(
            currentTips, disappear_tips, cancel_tips, sure, cancel,
            delegateFunction, new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
    }

    void OpenBanner(GameObject btn)
    {
        // The picker serves two flows. From creation it starts at the create screen's index and
        // confirms straight into EnsureBanner; from management it starts at MyGuild.BannerIdx and
        // confirms through the cost dialog. With neither screen open nothing happens.
        int Banneridx = 0;
        UIEventListener.VoidDelegate changebanner = null;
        if (mGuildCreateUI != null)
        {
            mGuildCreateUI.HideUI(false);
            Banneridx = mGuildCreateUI.BannerIdx;  // 从0开始
            changebanner = new UIEventListener.VoidDelegate(EnsureBanner);
        }
        else if (mGuildManageUI != null)
        {
            Banneridx = MyGuild.BannerIdx;
            mGuildManageUI.HideUI(false);
            changebanner = new UIEventListener.VoidDelegate(ShowChangeBannerTips);
        }
        else
        {
            return;
        }

        if (mGuildBannerUI == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildBanner, GUIBridge.UI_Root);
            if (obj != null)
            {
                mGuildBannerUI = obj.AddComponent<UI_GuildBanner_Logic>();
                mGuildBannerUI.OpenUI(Banneridx, new UIEventListener.VoidDelegate(CloseBanner), changebanner);

                // In the management flow the picker's ChangeIcon is called right after opening.
                if (mGuildManageUI != null)
                {
                    mGuildBannerUI.ChangeIcon();
                }
            }
            else
            {
                CloseBanner(null);
                LogListener.LogError("生成公会旗帜UI失败");
                return;
            }
        }
        else
        {
            mGuildHallUI.ShowUI(false);
        }
    }

    void EnsureBanner(GameObject btn)
    {
        // In the create flow only the create screen's icon and index change, and they are sent
        // later with the create request. In management the icon updates locally and a banner
        // request is sent. Both paths end by closing the picker.
        if (mGuildBannerUI != null)
        {
            if (mGuildCreateUI != null)
            {
                mGuildCreateUI.SetGuildIcon(mGuildBannerUI.SelectIcon, mGuildBannerUI.SelectIconIdx);
            }
            else if (mGuildManageUI != null)
            {
                mGuildManageUI.RefeshGuildIcon(mGuildBannerUI.SelectIcon.name);
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetGuildBanner(mGuildBannerUI.SelectIconIdx));
                GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
            }
        }
        CloseBanner(btn);
    }

    void S2C_SetGuildBanner(BinaryReader ios)
    {
        NetPacket.SetGuildBanner p = ProtocolBridge.Instance.SetGuildBanner((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        // Stores the server's flag index, refreshes the panels and the main top bar, and closes
        // the cost dialog.
        MyGuild.BannerIdx = p.FlagIdx;
        onGuildInfoChange(OnGuildInfoChange.Banner);
        //主界面公会旗帜
        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    void CloseBanner(GameObject btn)
    {
        // Destroys the picker and returns to the screen that opened it, create first, then
        // management; with neither open, the whole guild is reported closed.
        if (mGuildBannerUI != null)
        {
            mGuildBannerUI.CloseUI(0);
            mGuildBannerUI = null;
        }

        if (mGuildCreateUI != null)
        {
            mGuildCreateUI.ShowUI(false);
        }
        else if (mGuildManageUI != null)
        {
            mGuildManageUI.ShowUI(false);
        }
        else
        {
            OnClosedDelegate(this.gameObject);
        }
    }
    #endregion

    #region 搜索
    /// <summary>
    /// 打开公会排名
    /// </summary>
    void _OnShowGuildRank(GameObject btn)
    {
        // Switches the join screen's tab; if it already holds a ranking, no request is sent.
        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.ChooseTag(btn);
            if (mGuildJoinUI.IsRanked)
            {
                return;
            }
        }

        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetGuildRank(0));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    /// <summary>
    /// 打开公会排名
    /// </summary>
    void S2C_GetGuildRank(BinaryReader ios)
    {
        NetPacket.GetGuildRank p = ProtocolBridge.Instance.GetGuildRank((BinaryReader)ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        // The reply feeds both the join screen's rank tab and the rank panel, whichever exist.
        MyRank = p.S_MyRank;

        if (mRankGuildList != null)
        {
            mRankGuildList = null;
        }
        mRankGuildList = p.S_GuildList;

        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.RefreshRankList(p.S_GuildList);
        }

        if (mGuildRankUI != null)
        {
            mGuildRankUI.RefreshRankList(mRankGuildList);
            mGuildRankUI.RefreshRank(MyRank);
        }
    }
    #endregion

    #region 选择阵型
    /// <summary>
    /// 选择英雄状况， 菜单内打开
    /// </summary>
    //点击“挑战英雄阵”按钮 
    void _ChooseBattleHero(GameObject btn)
    {
        if (mGuildBattleUI != null)
        {
            mGuildBattleUI.HideUI(false);
        }
        // mIsGVG tells the shared chooser callbacks which panel to return to.
        mIsGVG = false;
        _ChooseHero();
    }

    //点击"挑战按钮设置英雄阵"按钮
    void _ChooseGVGHero(GameObject btn)
    {
        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.HideUI(false);
        }
        mIsGVG = true;
        _ChooseHero();
    }

    void _ChooseHero()
    {
        // Opens the team picker with the stored multi preset; confirm goes to _OnChooseHeroSure
        // and close to _CloseChooseHero.
        UI_ChangeTeam_Logic temple = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928090009),
            new UIEventListener.VoidDelegate(_CloseChooseHero));
        temple.InitFight(PlayerPrefsBridge.Instance.MultiPresetQueue, null,
            new UIEventListener.VoidDelegate(_OnChooseHeroSure), UI_ChangeTeam_Logic.TeamType.Fight, 0, string.Empty);
    }

    void _CloseChooseHero(GameObject btn)
    {
        // Closes the picker and shows the war or GVG panel according to mIsGVG.
        GUIBridge.Instance.CloseChangeTeamUI(btn);
        if (!mIsGVG)
        {
            if (mGuildBattleUI != null)
            {
                mGuildBattleUI.ShowUI(false);
            }
        }
        else
        {
            if (mGuildGVGUI != null)
            {
                mGuildGVGUI.ShowUI(false);
            }
        }
    }

    void _OnChooseHeroSure(GameObject btn)
    {
        // Reads the picked team before closing the picker, then writes it into the preset slot by
        // slot. Slots beyond the picked count take the first pick: a preset of length 3 with picks
        // {7, 9} becomes {7, 9, 7}.
        int[] idxs = GUIBridge.Instance.GetTeam(true);
        int[] preset = PlayerPrefsBridge.Instance.MultiPresetQueue;

        _CloseChooseHero(btn);

        for (int idx = 0; idx < preset.Length; idx++)
        {
            if (idxs.Length > idx)
            {
                preset[idx] = idxs[idx];
            }
            else
            {
                preset[idx] = idxs[0];
            }
        }
        // Writes the preset back, where _EnterFight and _EnterGVGDungeons read it.
        PlayerPrefsBridge.Instance.MultiPresetQueue = preset;

        // The war flow goes straight to fight preparation; GVG redraws its lobby with cooldown 0.
        if (!mIsGVG)
        {
            if (mGuildBattleUI != null)
            {
                _OnOpenFight(btn);
            }
        }
        else
        {
            if (mGuildGVGUI != null)
            {
                mGuildGVGUI.RefeshLobby(IsSignUp, 0);
            }
        }
    }

    /// <summary>
    /// 选择装备状况， 菜单内打开
    /// </summary>
    //点击"挑战设置住宝"按钮
    void _ChooseBattleHeirloom(GameObject btn)
    {
        // Same return logic as the hero chooser, using the heirloom picker.
        mIsGVG = false;
        if (mGuildBattleUI != null)
        {
            mGuildBattleUI.HideUI(false);
        }
        GUIBridge.Instance.OpenChooseHeirloomUI(new UIEventListener.VoidDelegate(_EnSureHeirloomUI),
            new UIEventListener.VoidDelegate(_CloesHeirloomUI));
    }

    //点击“挑战设置住宝”
    void _ChooseGVGHeirloom(GameObject btn)
    {
        mIsGVG = true;
        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.HideUI(false);
        }
        GUIBridge.Instance.OpenChooseHeirloomUI(new UIEventListener.VoidDelegate(_EnSureHeirloomUI),
            new UIEventListener.VoidDelegate(_CloesHeirloomUI));
    }

    void _EnSureHeirloomUI(GameObject btn)
    {
        // Saves the picked heirloom indices before closing; closing returns to war fight
        // preparation or to the GVG lobby.
        int[] idxs = GUIBridge.Instance.GetHeirloomIdx();
        PlayerPrefsBridge.Instance.SaveHeirloomSkillQueue(idxs);

        _CloesHeirloomUI(btn);
    }

    void _CloesHeirloomUI(GameObject btn)
    {
        GUIBridge.Instance.CloseChangeHeirloomUI(btn);
        if (!mIsGVG)
        {
            if(mGuildBattleUI != null)
            {
                mGuildBattleUI.ShowUI(false);
                _OnOpenFight(btn);
            }
        }
        else
        {
            if (mGuildGVGUI != null)
            {
                mGuildGVGUI.ShowUI(false);
                mGuildGVGUI.RefeshLobby(IsSignUp, 0);
            }
        }
    }
    #endregion

    #region 内部接口
    /// <summary>
    /// 关闭公会UI
    /// </summary>
    public void CloseGuild(GameObject btn)
    {
        // Closes and nulls every panel, then clears callbacks and cached data so later replies
        // find nothing to refresh.
        if (mGuildJoinUI != null)
        {
            mGuildJoinUI.CloseUI();
            mGuildJoinUI = null;
        }
        if (mGuildCreateUI != null)
        {
            mGuildCreateUI.CloseUI();
            mGuildCreateUI = null;
        }
        if (mGuildHallUI != null)
        {
            mGuildHallUI.CloseUI();
            mGuildHallUI = null;
        }
        if (mGuildBannerUI != null)
        {
            mGuildBannerUI.CloseUI(0);
            mGuildBannerUI = null;
        }

        if (mGuildLobbyUI != null)
        {
            mGuildLobbyUI.CloseUI();
            mGuildLobbyUI = null;
        }

        if (mGuildManageUI != null)
        {
            mGuildManageUI.CloseUI();
            mGuildManageUI = null;
        }

        if (mGuildApplyUI != null)
        {
            mGuildApplyUI.CloseUI();
            mGuildApplyUI = null;
        }

        if (mGuildRankUI != null)
        {
            mGuildRankUI.CloseUI();
            mGuildRankUI = null;
        }

        if (mGuildMemberUI != null)
        {
            mGuildMemberUI.CloseUI();
            mGuildMemberUI = null;
        }

        if (mGuildBattleUI != null)
        {
            mGuildBattleUI.CloseUI();
            mGuildBattleUI = null;
        }

        if (mBattleTipsUI != null)
        {
            mBattleTipsUI.CloseUI(1f);
            mBattleTipsUI = null;
        }

        if (mGuildGVGUI != null)
        {
            mGuildGVGUI.CloseUI();
            mGuildGVGUI = null;
        }
        if (mGuildBattleUI != null)
        {
            mGuildBattleUI.CloseUI();
            mGuildBattleUI = null;
        }

        OnClosedDelegate = null;
        OnOpenDelegate = null;
        mGameApp = null;
        mApplyGuildlist = null;
        mApplyMemberDic = null;
        mRankGuildList = null;
        mSrarchGuildList = null;
        ChangeMember = null;
        MyGuild = null;
        Mine = null;
        // Restores the top bar that the guild screens hid; CancelInvoke cancels every Invoke
        // pending on this component.
        ShowTop();
        CancelInvoke();
    }
    #endregion

    #region 公共接口
    /// <summary>
    /// True while the join screen or the hall exists, the two root screens of guild mode.
    /// </summary>
    public bool IsUIActive
    {
        get
        {
            if (mGuildJoinUI != null || mGuildHallUI != null)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region tool

    /// <summary>
    /// 仅用于客户端初步判断公会名是否合法，字母和数字计1，中文计2，合计4-14
    /// </summary>
    bool _ValidateGuildName(string guildName, out int errorIdx)
    {
        // Returns false with errorIdx set on failure and -1 on success. The raw length must be 2
        // to 14 characters; any character that is neither an ASCII letter, a digit nor in the
        // checked range fails at once with its own index.
        errorIdx = 920370002;
        if (string.IsNullOrEmpty(guildName))
        {
            return false;
        }

        int min = 2;//最小字符数
        int max = 14;//字母+数字个数
        if (guildName.Length < min || guildName.Length > max)
        {
            return false;
        }

        int realMin = 4;
        int realMax = 14;

        char c;
        int letterAndNum = 0;
        for (int i = 0; i < guildName.Length; i++)
        {
            // Each character is counted once, and a character inside the range is counted a second
            // time.
            c = guildName.ToCharArray()[i];
            letterAndNum++;
            if (c >= '\u4e00' && c <= '\u9fa5')//判断是否汉字
            {
                letterAndNum++;
            }
            else if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))//判断是否字母
            {
                errorIdx = 920370007;
                return false;
            }
        }

        // Examples: "ab" passes the length check but counts 2, below 4; "abcd" counts 4 and
        // passes; 7 characters of the range count 14 and pass, while 8 count 16 and fail.
        if (letterAndNum < realMin)
        {
            errorIdx = 920370002;
            return false;
        }

        if (letterAndNum > realMax)
        {
            errorIdx = 920370002;
            return false;
        }

        errorIdx = -1;
        return (letterAndNum <= realMax && letterAndNum >= realMin);
    }


    /// <summary>
    /// Orders opponents by EnemyFight ascending, with ties equal; List.Sort does not keep the order
    /// of equal entries.
    /// </summary>
    int RankEnemy(UI_GuildCombat_Logic.EnemyPepole e1, UI_GuildCombat_Logic.EnemyPepole e2)
    {
        if (e1.EnemyFight > e2.EnemyFight)
        {
            return 1;
        }
        if (e1.EnemyFight < e2.EnemyFight)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// ShowTop shows the top bar with its left-top info hidden; HideTop hides the whole bar.
    /// </summary>
    void ShowTop()
    {
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
    }

    void HideTop()
    {
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
    }
    #endregion

}
