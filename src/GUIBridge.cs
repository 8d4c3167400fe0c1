/*
 * Runs the game's UI layer from one MonoBehaviour that registers itself as the shared instance in
 * Awake, finds the "UI Root" object, hooks two full-screen click blockers and installs default
 * handlers for server status codes. Each singleton popup (waiting bars, progress bar, top bar,
 * warning dialog, system tips, notifications, chest rewards, goods and reward tips, team and
 * heirloom pickers) is created on first use through OpenUISync or SharedAssetsLoadUI, and its
 * logic component is cached in a field. Closing a popup nulls that field, so the next request
 * builds it again. Chest screens are serialized: a chest requested while one is showing waits in a
 * queue, and the close handler opens the next one. Static helpers cover duration formatting, hero
 * enum to icon and text lookups, button tinting, chat truncation, currency checks and working out
 * which skill-card slots a level-up unlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Map;
using WelbeDex.Classes.NetWork;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Utils.Singleton;
using WelbeDex.Game.Bridge;
using UnityEngine;

/// <summary>
/// Instance returns whatever component ran Awake last, so the static helpers that call Instance
/// only work after this component has awoken in the scene.
/// </summary>
public class GUIBridge : MonoBehaviour
{
    /// <summary>
    /// Keys passed to AssetsBridge to spawn or load UI prefabs, compared exactly as written, mixed
    /// and lower case included. These are mutable static fields rather than constants, so any code
    /// that assigns one changes the key every later call uses.
    /// </summary>
    public static string UI_SkillCard = "UI_SkillCard";
    public static string UI_HeroNameTagElement = "UI_HeroNameTagElement";
    public static string UI_HeroFightPointElement = "UI_HeroFightPointElement";
    public static string UI_GoodsElement = "UI_GoodsElement";
    public static string UI_HeroElement = "UI_HeroElement";
    public static string UI_HeroIdle = "UI_HeroIdleElement";
    public static string UI_HeirloomElement = "UI_HeirloomElement";
    public static string UI_HeirloomFightElement = "ui_heirloomfightelement";
    public static string UI_BuildingLvInfoElement = "UI_BuildingLvInfoElement";
    public static string UI_TaskElement = "UI_TaskElement";

    public static string UI_GameTips = "UI_GameTips";
    public static string UI_PlayerInfo = "UI_PlayerInfo";
    public static string UI_Dialogue = "UI_Dialogue";
    public static string UI_Top = "UI_Top";
    public static string UI_GetTips = "UI_GetTips";
    public static string UI_GoodsTips = "ui_goodstips";
    public static string UI_HeirloomTips = "UI_HeirloomTips";
    public static string UI_CompleteTaskTips = "UI_CompleteTaskTips";
    public static string UI_BuildingLvUpTips = "UI_BuildingLvUpTips";
    public static string UI_ChangeTeam = "UI_ChangeTeam";
    public static string UI_ChangeHeirloom = "UI_ChangeHeirloom";

    public static string UI_SystemTips = "UI_SystemTips";
    /// <summary>
    /// The three keys with a "UI/" prefix here and below are loaded through SharedAssetsLoadUI
    /// (AssetsBridge.LoadLocalAsset) rather than spawned from a bundle.
    /// </summary>
    public static string UI_WifiConnectTips = "UI/UI_WifiConnectTips";
    /// <summary>
    /// OpenUISync compares its key to this one to avoid showing the waiting bar around its own
    /// load. UICount also looks for this string followed by "(Clone)" when excluding persistent
    /// screens.
    /// </summary>
    public static string UI_WaitingBar = "UI/UI_Waiting";
    public static string UI_ProgressBar = "UI_ProgressBar";
    public static string UI_WarningTips = "UI/UI_WarningTips";
    public static string UI_RollNotification = "UI_RollNotification";
    public static string UI_UnlockSkillCardTips = "UI_UnlockSkillCardTips";

    public static string UI_ChestItem_New = "UI_ChestItem_New";
    public static string UI_ChestReward = "UI_ChestReward_New";
    public static string UI_AddVigorTips = "UI_AddVigorTips";
    public static string UI_ChestDescriptionElement = "UI_ChestDescriptionElement";

    public static string UI_Prologue = "UI_Prologue";
    public static string UI_NewbieGuide = "UI_NewbieGuide";
    public static string UI_NewGuideTips = "UI_NewGuideTips";
    public static string UI_Login = "ui_login";
    public static string UI_Notice = "UI_Notice";
    public static string UI_Patch = "UI_Patch";
    public static string UI_Main = "UI_Main";
    public static string UI_PlayerIcon = "UI_PlayerIcon";
    public static string UI_EndlessTower = "UI_EndlessTower";
    public static string UI_SpecialHalo = "UI_SpecialHalo_Element";
    public static string UI_Storage = "UI_Storage";
    public static string UI_Snatch7Days = "UI_Snatch7Days";
    public static string UI_Drawcard = "UI_Drawcard";
    public static string UI_Warrior = "UI_WarriorQueue";
    public static string UI_BatchOperationTips = "ui_batchoperationtips";

    public static string UI_Sorter = "UI_Sorter";
    public static string UI_HeroDetail = "UI_HeroDetail";
    public static string UI_FightHeroDetail = "ui_fightherodetail";
    public static string UI_HeroFullScreenDisplay = "UI_FullScreenHero";
    public static string UI_HeroLvUp = "UI_HeroLvUp";
    public static string UI_HeroQualityUp = "UI_HeroQualityUp_InfoPage";
    public static string UI_HeroQualityUp_ResultPage = "UI_HeroQualityUp_ResultPage";
    public static string UI_PassiveSkill = "ui_passiveelement";
    public static string UI_DailyTask = "UI_DailyTask";
    public static string UI_Kitchen = "UI_Kitchen";
    public static string UI_Mail = "UI_Mail";
    public static string UI_VIP = "UI_VIP";
    public static string UI_Equipment = "ui_heroequip";
    public static string UI_EquipDetail = "ui_equip_detail";
    public static string UI_EquipSmithing = "ui_equipsmithing";
    public static string UI_EquipElement = "ui_equip_element";
    public static string UI_Activities = "UI_Activities";
    public static string UI_ActivityList = "ui_activitylist";
    public static string UI_DailySignin = "ui_dailysignin";
    public static string UI_HeroConversine = "UI_HeroConversine";
    public static string UI_Heirloom = "UI_Heirloom";
    public static string UI_HeroDestiny = "UI_HeroDestiny";
    public static string UI_RechargeShop = "UI_RechargeShop";
    public static string UI_RewardTips = "UI_RewardTips";
    public static string UI_ChestShop = "UI_ChestShopJapan";
    public static string UI_VigorIncrease = "UI_VigorIncrease";
    public static string UI_Setting = "UI_Setting";
    public static string UI_LegalTreaty = "ui_legaltreaty";
    public static string UI_PlayerHelp = "ui_playerhelp";
    public static string UI_Champions = "UI_Champions";
    public static string UI_OnHookManager = "UI_OnHookManager";
    public static string UI_NewGuidTask = "UI_NewGuidTask";
    public static string UI_BuyGold = "UI_BuyGold";
    public static string UI_BranchActivity = "UI_BranchActivity";
    public static string UI_BuildingDevelop = "UI_BuildingDevelop";
    public static string UI_RecruitHero = "UI_RecruitHero";

    public static string UI_Guild = "UI_Guild";
    public static string UI_GuildChat = "UI_GuildChat";
    public static string UI_GuildJoin = "ui_guildjoin";
    public static string UI_GuildCreate = "ui_guildcreate";
    public static string UI_GuildHall = "ui_guildhall";
    public static string UI_GuildLobby = "ui_guildlobby";
    public static string UI_GuildManage = "ui_guildManage";
    public static string UI_GuildMember = "ui_guildmember";
    public static string UI_GuildMemberTemp = "ui_guildmembertemp";
    public static string UI_GuildApply = "ui_guildapply";
    public static string UI_GuildRank = "ui_guildranking";
    public static string UI_GuildBanner = "ui_guildbanner";
    public static string UI_GuildDailyTask = "UI_GuildDailyTask";
    public static string UI_GuildDonation = "UI_GuildDonation";
    public static string UI_GuildCombat = "ui_guildcombat";
    public static string UI_GuildCombattips = "ui_guildcombattips";
    public static string UI_GuildGVG = "ui_guildgvg";
    public static string UI_GuildGVGCombat = "ui_guildgvgcombat";
    public static string UI_GuildGVGMap = "ui_gvgmap";
    public static string UI_GuildGVGEvent = "ui_gvgevent";

    public static string UI_PVPPopup = "UI_PVPPopup";
    public static string UI_CountDown = "UI_CountDown";

    public static string UI_FBFriend = "UI_FBFriend";
    public static string UI_PlayerFriend = "ui_playerfriend";
    public static string UI_PlayerFriendInfo = "ui_playerfriendinfo";

    public static string UI_BossFight = "UI_BossFight";
    public static string UI_RankingTemp = "UI_RankingTemp";
    public static string UI_TokenTips = "ui_tokentips";
    public static string UI_ChooseMap = "UI_ChooseMap";
    public static string UI_MainLevel = "UI_MainLevel";
    public static string UI_RakeLevel = "UI_RakeLevel";
    public static string UI_ChanllengeLevel = "UI_ChanllengeLevel";
    public static string UI_MultiLevel = "UI_MultiLevel";
    public static string UI_BossLevel = "UI_BossLevel";

    public static string UI_Adventure = "UI_Adventure";
    public static string UI_AdventureSettlement = "UI_AdventureSettlement";
    public static string UI_AdventureTips = "UI_AdventureTips";
    public static string UI_PreEventTips = "UI_PreEventTips";
    public static string UI_ShootBatEvent = "UI_ShootBatEvent";
    public static string UI_CardEvent = "UI_CardEvent";
    public static string UI_FrozenTrapEvent = "UI_FrozenTrapEvent";
    public static string UI_TrapSnowflake = "UI_TrapSnowflake";
    public static string UI_LurkerTrapEvent = "UI_LurkerTrapEvent";
    public static string UI_SpinousBallTrapEvent = "UI_SpinousBallTrapEvent";
    public static string UI_SmallEvent = "UI_SmallEvent";
    public static string UI_ChestEvent = "UI_ChestEvent";
    public static string UI_ChestMonsterEvent = "UI_ChestMonsterEvent";
    public static string UI_GoblinEvent = "UI_GoblinEvent";
    public static string UI_DungeonsMissionEvent = "UI_DungeonsMissionEvent";
    public static string UI_HeirloomEvent = "UI_HeirloomEvent";
    public static string UI_ChooseEvent = "UI_ChooseEvent";
    public static string UI_RecruitTips = "UI_RecruitTips";
    public static string UI_BeforeFight = "UI_BeforeFight";
    public static string UI_OnFight = "UI_OnFight";
    public static string UI_AfterFight = "UI_AfterFight";

    public static string UI_PopNum = "UI_PopNum";
    public static string UI_PVP_Main = "UI_MainPVP";
    public static string UI_PVPReady = "UI_PVPReady";
    public static string UI_ChooseHeirloom = "ui_chooseHeirloom";

    public static string UI_MultiActivity = "UI_MultiActivity";
    public static string UI_MultiDungeons = "UI_MultiDungeons";
    public static string UI_MultiDunTip = "UI_MultiDungeonsTips";
    public static string UI_MultiDunRanking = "UI_MultiDunRanking";
    public static string UI_MultiDunShop = "UI_MultiDunShop";
    public static string UI_CommonShop = "UI_CommonShop";
    public static string UI_MultiDungeonsBossHelpTips = "UI_MultiDungeonsBossHelpTips";
    public static string UI_MultiDungeonsCampsiteTask = "UI_MultiDungeonsCampsiteTask";
    public static string UI_CampsiteTaskTemplate = "UI_CampsiteTaskTemplate";
    public static string UI_MultiCampsiteSettlement = "UI_MultiDungeonsCampsiteSettlement";
    /// <summary>
    /// Declared const, unlike its neighbours, so its value is compiled into callers and cannot be
    /// reassigned at run time.
    /// </summary>
    public const string UI_MultiDungeonsSceneTips = "UI_MultiDungeonsSceneTips";

    public static string UI_SceneUIPrefab = "UI_SceneUIPrefab";
    public static string UI_LevelUIPrefab = "UI_LevelUIPrefab";
    public const string UI_TreasureCollectAll = "UI_TreasureCollectAll";

    /// <summary>
    /// Texture asset keys kept next to the UI keys; callers pass them to the asset loader by name.
    /// </summary>
    public static string Tex_Characters = "Tex_Characters";
    public static string Tex_GoodsIcon = "Tex_GoodsIcon";
    public static string Tex_GuildFlag = "Tex_GuildFlag";
    public static string Tex_HeadPortrait = "Tex_HeadPortrait";
    public static string Tex_SkillIcon = "Tex_SkillIcon";
    public static string Tex_Equip = "Tex_Equip";
    public static string Tex_UI_Adventure = "Tex_UI_Adventure";
    public static string Tex_MapName = "Tex_MapName";
    public static string Tex_Chapter = "Tex_Chapter";
    public static string Tex_HeroEthnicity = "Tex_HeroEthnicity";
    public static string Tex_BranchActivity = "Tex_BranchActivity";
    public static string Tex_ActIcon = "Tex_ActIcon";
    public static string Tex_Building = "Tex_Building";
    public static string Tex_Mushroom = "Tex_Mushroom";
    public static string Tex_ChestIcon = "Tex_ChestIcon";
    public static string Tex_WT_UI = "WT_UI";
    public static string Tex_MultiGame = "Tex_MultiGame";
    public static string Tex_Activities = "Tex_Activities";

    /// <summary>
    /// Colour values are stored as six hex digits with no leading '#'.
    /// </summary>
    public static string SatisfyColorH = "127E5A";    // 绿色
    public static string DissatisfyColorH = "FF3636"; //红色

    /// <summary>
    /// Slot ids for skill-card slots that level-ups unlock. CheckIfLvUnlockSkillCard builds them
    /// from a position (row x, column y) in Hero.SkillCardPoolLimit: for rows above 0 the id is
    /// x*2+3+y, so (1,0)→5 Pos1_0, (1,1)→6 Pos1_1, (2,0)→7 Pos2_0 and (2,1)→8 Pos2_1. Row 0 casts y
    /// straight to the enum.
    /// </summary>
    public enum ReleaseCardType
    {
        None = 0,
        Pos1_0 = 5,
        Pos1_1 = 6,
        Pos2_0 = 7,
        Pos2_1 = 8,
    }

    /// <summary>
    /// Chooses which branch of ConvertToTimeString builds the text. Only HHMMSS yields three
    /// colon-separated parts, which the isChinese path needs.
    /// </summary>
    public enum TimeFormat
    {
        HHMMSS = 0,
        HHMM   = 1,
        MMSS   = 2,
    }

    /// <summary>
    /// Holds the arguments of an OpenChestUI call that came in while a chest screen was already
    /// open. Entries wait in mWaitChest and are replayed first-in first-out by _OnCloseChestUI.
    /// </summary>
    public class WaitChestData
    {
        public Chest chest;
        public UIEventListener.VoidDelegate callback;
        public bool visibility;
        public bool shouldOpenGate;
        public List<Hero> playerHeros;
    }

    /// <summary>
    /// Set in Awake and read through the Instance property; null until Awake has run.
    /// </summary>
    private static GUIBridge mInstance;

    /// 全局的UI_Root
    public static Transform UI_Root;
    /// <summary>
    /// Filled lazily by the UICamera getter with the first Camera found under UI_Root.
    /// </summary>
    private Camera mUICamera;

    /// UI_Root上端进度条
    private UI_Top_Logic mTopView;

    /// 断线的提示
    private UI_Waiting_Logic mWaitingView;
    /// <summary>
    /// Each cached view below is null while its popup has never been created or has been closed;
    /// the matching Show/Open method creates it on demand and the Close method nulls it again.
    /// </summary>
    private UI_ProgressBar_Logic mProgressBarView;
    private UI_SystemNPCTips_Logic mSystemNPCTips;
    private UI_WarningTips_Logic mWarningView;
    private UI_Wifi_Logic mWifiConnectTips;
    private UI_RollNotification_Logic mRollNotificationView;
    private UI_UnlockSkillCardTips_Logic mUnlockSkillCardTips;

    /// 消息提示碰撞，提示是否结束
    private GameObject mUIMsgCollider;
    /// <summary>
    /// Found under UI_Root at "BlackPanel/AniCollider". Switched on by UIAnimMove for animations
    /// that start at the origin and switched off by HideAniBg when they end.
    /// </summary>
    private GameObject mUIAniCollider;

    // 对话
    public UI_Dialogue_Logic DialogueUI;

    /// <summary>
    /// Set when the player clicks the drop-out prompt of the waiting bar. HideWaitingBar(true)
    /// clears it and closes the warning dialog at the same time.
    /// </summary>
    private bool mDropOut;

    /// <summary>
    /// mChestIndex is reset to 0 by every chest open and close path below; mChestList is only
    /// emptied in OnDestroy.
    /// </summary>
    private List<Chest> mChestList;
    private int mChestIndex;
    /// <summary>
    /// Non-null means a chest reward screen is showing. OpenChestUI queues new chests while it is
    /// set, and _OnCloseChestUI nulls it before opening the next queued chest.
    /// </summary>
    private UI_ChestRewardNew_Logic mChestRewardUI;
    /// <summary>
    /// Callback from OpenChestUI and callback from OpenChestListUI. _OnCloseChestUI calls each one
    /// with null and then clears it, so each fires at most once per screen.
    /// </summary>
    private UIEventListener.VoidDelegate mGetChestHeroCallBack;
    private UIEventListener.VoidDelegate mOpenAllChestCallBack;

    /// <summary>
    /// Assigned once by ResetFontSize for the JP, CN and KR languages and never replaced after
    /// that.
    /// </summary>
    private UIFont mMainBodyFont;
    private UIFont mTitleFont;

    public UIFont MainBodyFont { get { return mMainBodyFont; } }
    public UIFont TitleFont { get { return mTitleFont; } }

    /// <summary>
    /// Maps a hero's team position to the skill-card slots its level-ups have unlocked and that are
    /// still waiting to be consumed. Created on first AddLvUpHero and dropped in OnDestroy.
    /// </summary>
    private Dictionary<int, List<ReleaseCardType>> mWaitFreeHeroDic;

    /// <summary>
    /// A second waiting-bar instance kept apart from mWaitingView, so pay waits and network waits
    /// are shown and hidden independently.
    /// </summary>
    private UI_Waiting_Logic mPayWaitingView;

    /// <summary>
    /// Queue of chests waiting for the chest screen; created on the first WaitToOpen call.
    /// </summary>
    private List<WaitChestData> mWaitChest;

    /// <summary>
    /// Counts the open screens registered through AddUI, leaving out the persistent ones (guide
    /// task, top bar, main, newbie guide, vigor increase, waiting bar). Names are matched with the
    /// "(Clone)" suffix Unity gives instantiated objects. For example, a list holding
    /// UI_Main(Clone), UI_Top(Clone) and UI_Mail(Clone) gives 3 − 2 = 1.
    /// </summary>
    public int UICount
    {
        get
        {
            int size = mOpenUIList.Count;
            if (mOpenUIList.Contains(UI_NewGuidTask + "(Clone)"))
            {
                size -= 1;
            }
            if (mOpenUIList.Contains(UI_Top + "(Clone)"))
            {
                size -= 1;
            }
            if (mOpenUIList.Contains(UI_Main + "(Clone)"))
            {
                size -= 1;
            }
            if (mOpenUIList.Contains(UI_NewbieGuide + "(Clone)"))
            {
                size -= 1;
            }
            if (mOpenUIList.Contains(UI_VigorIncrease + "(Clone)"))
            {
                size -= 1;
            }
            if (mOpenUIList.Contains(UI_WaitingBar + "(Clone)"))
            {
                size -= 1;
            }
            return size;
        }
    }

    /// <summary>
    /// UI_Root is found by the exact name "UI Root". If that object is missing, Find returns null
    /// and reading .transform throws, so the scene must contain it before this component awakes.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
        UI_Root = GameObject.Find("UI Root").transform;
        // The first Find only tests whether the child exists, using Transform's implicit bool; the
        // second fetches it.
        if (UI_Root.Find("BlackPanel/MsgCollider"))
        {
            mUIMsgCollider = UI_Root.Find("BlackPanel/MsgCollider").gameObject;
            // Both blockers share OnClickMsgBG, which does nothing, so while one is active a click
            // on it is consumed and does nothing else.
            UIEventListener.Get(mUIMsgCollider).onClick = OnClickMsgBG;
        }

        if (UI_Root.Find("BlackPanel/AniCollider"))
        {
            mUIAniCollider = UI_Root.Find("BlackPanel/AniCollider").gameObject;
            UIEventListener.Get(mUIAniCollider).onClick = OnClickMsgBG;
        }

        // Registered after UI_Root is set, because the default handlers show tips and dialogs
        // under it.
        RegisterStatusCodeHandlers();
    }

    /// <summary>
    /// Intentionally empty click sink for the two blocker colliders.
    /// </summary>
    private void OnClickMsgBG(GameObject obj)
    {
    }

    /// <summary>
    /// 显示等待条，可以设置显示的文字提示
    /// </summary>
    public void ShowWaitingBar(string tips = "", bool isNetTips = true)
    {
        // Only the first call decides whether the bar gets the drop-out callback: isNetTips is
        // read only while the view is being created. Later calls reuse the view through ShowUI,
        // keeping the original tips text and callback. A bar first created by OpenUISync
        // (isNetTips false) therefore never gains _OnDropOut.
        if (mWaitingView == null)
        {
            GameObject wait = SharedAssetsLoadUI(UI_WaitingBar, UI_Root);
            if (wait != null)
            {
                mWaitingView = wait.AddComponent<UI_Waiting_Logic>();
                if (isNetTips)
                {
                    mWaitingView.OpenUI(tips, _OnDropOut);
                }
                else
                {
                    mWaitingView.OpenUI(tips);
                }
            }
        }
        else if (!mWaitingView.gameObject.activeSelf)
        {
            // 使用已经加载的进度条
            mWaitingView.ShowUI();
        }
    }

    // 当点击了断线的提示
    private void _OnDropOut(GameObject btn)
    {
        // Records the drop-out so HideWaitingBar(true) can close the resulting dialog later. The
        // message gets the code of the last protocol NetworkApp sent appended whenever NetworkApp
        // exists, and AppBridge handles the disconnect confirmation with an empty detail string.
        mDropOut = true;
        string errorText = LTLocalization.Get(920010005);
        if (NetworkApp.Instance != null)
        {
            errorText += "\r\n Error:" + NetworkApp.Instance.SentProtocolCode;
        }

        AppBridge.Instance.OnConfirmDisconnect(errorText, string.Empty);
    }

    /// <summary>
    /// 隐藏等待条
    /// </summary>
    /// <param name="closeDropTips">关闭“重连”的提示，一般在重连之后使用</param>
    public bool HideWaitingBar(bool closeDropTips = false)
    {
        // The return value says whether a waiting view exists, not whether it was visible. With
        // closeDropTips set after a drop-out, whatever dialog mWarningView currently holds is
        // closed as well.
        if (mWaitingView != null)
        {
            mWaitingView.HideUI();
            if (closeDropTips && mDropOut)
            {
                mDropOut = false;
                _OnCloseWarningTipsDelegate(null);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// UI_Waiting_logic是否显示
    /// </summary>
    public bool IsShowWaitingBar
    {
        get
        {
            // Visible means the view exists and its own GameObject is active; the active state of
            // its parents is not checked.
            return mWaitingView != null && mWaitingView.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 显示支付等待条，可以设置显示的文字提示
    /// </summary>
    public void ShowPayWaiting(string tips = "", bool isNetTips = true)
    {
        // Shares the waiting-bar prefab key but keeps its own component. Renaming the object tells
        // the two instances apart in the hierarchy. isNetTips is not read, OpenUI gets no drop-out
        // callback, and the black overlay delay is set to zero right after opening.
        if (mPayWaitingView == null)
        {
            GameObject wait = SharedAssetsLoadUI(UI_WaitingBar, UI_Root);
            if (wait != null)
            {
                mPayWaitingView = wait.AddComponent<UI_Waiting_Logic>();
                wait.name = "mPayWaitingView";
                mPayWaitingView.OpenUI(tips);
                mPayWaitingView.SetShowBlackTime(0.0f);
            }
        }
        else if (!mPayWaitingView.gameObject.activeSelf)
        {
            mPayWaitingView.ShowUI();
        }
    }

    /// <summary>
    /// 隐藏等待条
    /// </summary>
    public bool HidePayWaiting()
    {
        if (mPayWaitingView != null)
        {
            mPayWaitingView.HideUI();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Each call reopens the bar with the new map name, whether the view is new or cached.
    /// ShowUI(false) is passed the same way on both paths.
    /// </summary>
    public void ShowProgressBar(string mapName)
    {
        if (mProgressBarView == null)
        {
            GameObject go = OpenUISync(UI_ProgressBar, UI_Root);
            if (go != null)
            {
                mProgressBarView = go.AddComponent<UI_ProgressBar_Logic>();
                if (mProgressBarView != null)
                {
                    mProgressBarView.OpenUI(mapName);
                    mProgressBarView.ShowUI(false);
                }
            }
        }
        else
        {
            mProgressBarView.OpenUI(mapName);
            mProgressBarView.ShowUI(false);
        }
    }

    /// <summary>
    /// Closes with ClosedUI(0) and drops the reference, so the next ShowProgressBar spawns a fresh
    /// bar.
    /// </summary>
    public void HideProgressBarBar()
    {
        if (mProgressBarView != null)
        {
            mProgressBarView.ClosedUI(0);
            mProgressBarView = null;
        }
    }

    public UI_ProgressBar_Logic ProgressBarView
    {
        get
        {
            return mProgressBarView;
        }
    }

    /// <summary>
    /// UICamera
    /// </summary>
    public Camera UICamera
    {
        // Searched again on every call until a camera is found, then cached for later calls.
        get
        {
            if (mUICamera == null)
            {
                mUICamera = UI_Root.GetComponentInChildren<Camera>();
            }
            return mUICamera;
        }
    }

    /// <summary>
    /// Looked up with GetComponent on each access and null until OpenTopView has created the top
    /// bar.
    /// </summary>
    public UI_TopController TopController
    {
        get
        {
            if (mTopView != null)
            {
                return mTopView.gameObject.GetComponent<UI_TopController>();
            }
            return null;
        }
    }

    /// <summary>
    /// On first use this spawns the bar, adds both the logic and controller components and links
    /// them, then opens it. On every call the button delegates are rebound and the left-top info
    /// refreshed. The view is hidden and then shown at the end, so it always ends up visible when
    /// the spawn succeeded.
    /// </summary>
    public void OpenTopView(
        UIEventListener.VoidDelegate showPlayerInfoDelegate,
        UIEventListener.VoidDelegate addVigorDelegate,
        UIEventListener.VoidDelegate addGoldDelegate,
        UIEventListener.VoidDelegate addDiamondDelegate,
        UIEventListener.VoidDelegate vipDelegate,
        UIEventListener.BoolDelegate checkVigorRecoverDelegate,
        UIEventListener.BoolDelegate checkKeyRecoverDelegate)
    {
        if (mTopView == null)
        {
            GameObject topgo = OpenUISync(UI_Top, UI_Root);
            if (topgo != null)
            {
                mTopView = topgo.AddComponent<UI_Top_Logic>();
                UI_TopController ui_controller = topgo.AddComponent<UI_TopController>();
                ui_controller.MyVeiw = mTopView;
                mTopView.OpenUI();
                mTopView.SetTopViewBtnsDelegate(showPlayerInfoDelegate,
                    addVigorDelegate,
                    addGoldDelegate,
                    addDiamondDelegate,
                    vipDelegate,
                    checkVigorRecoverDelegate,
                    checkKeyRecoverDelegate);
                mTopView.ShowLeftTopInfo();
                mTopView.HideUI();
            }
        }
        else
        {
            mTopView.SetTopViewBtnsDelegate(showPlayerInfoDelegate,
                    addVigorDelegate,
                    addGoldDelegate,
                    addDiamondDelegate,
                    vipDelegate,
                    checkVigorRecoverDelegate,
                    checkKeyRecoverDelegate);
            mTopView.ShowLeftTopInfo();
            mTopView.HideUI();
        }
        if (mTopView != null)
        {
            mTopView.ShowUI();
        }
    }

    /// <summary>
    /// 设置消息处理事件监控
    /// </summary>
    public void SetMsgColliderState(bool isopen, float times = 2f)
    {
        // Opening schedules an automatic close after times seconds (2 by default). CancelInvoke
        // first means repeated calls restart the countdown rather than stacking: open with 2 at
        // t=0 and again at t=1.5, and it closes at t=3.5. Closing does not cancel a pending
        // invoke.
        if (mUIMsgCollider != null)
        {
            mUIMsgCollider.SetActive(isopen);
        }

        if (isopen)
        {
            CancelInvoke("CloseMsgCollider");
            Invoke("CloseMsgCollider", times);
        }
    }

    // 关闭消息处理事件监控
    private void CloseMsgCollider()
    {
        // Invoked by name through Invoke, so renaming this method breaks the automatic close.
        SetMsgColliderState(false);
    }

    /// <summary>
    /// 设置动画结束处理事件监控
    /// </summary>
    public void SetAniColliderState(bool isopen)
    {
        // Only toggles the object; unlike SetMsgColliderState, nothing closes it automatically.
        if (mUIAniCollider != null)
        {
            mUIAniCollider.SetActive(isopen);
        }
    }

    /// <summary>
    /// 设置 系统提示
    /// </summary>
    public void ShowSystemTips(Vector3 npcPos, string content, Transform parent = null, bool hasNoNpc = false)
    {
        // The tips view is created once with _CloseNPCTipsDelegate as its close callback and
        // reused for later messages. Showing a tip also switches off the message blocker, giving
        // input back to the player.
        if (mSystemNPCTips == null)
        {
            GameObject go = OpenUISync(UI_SystemTips, UI_Root);
            mSystemNPCTips = go.AddComponent<UI_SystemNPCTips_Logic>();
            mSystemNPCTips.OpenUI(_CloseNPCTipsDelegate);
        }
        if (mSystemNPCTips != null)
        {
            mSystemNPCTips.ShowNpcTips(npcPos, content, hasNoNpc);
        }

        SetMsgColliderState(false);
    }

    /// <summary>
    /// Passed to the tips view as its close callback; does the same as CloseSystemTips, and a later
    /// ShowSystemTips spawns a new view.
    /// </summary>
    public void _CloseNPCTipsDelegate(GameObject obj)
    {
        if (mSystemNPCTips != null)
        {
            mSystemNPCTips.ClosedUI(0);
            mSystemNPCTips = null;
        }
    }

    public void CloseSystemTips()
    {
        if (mSystemNPCTips != null)
        {
            mSystemNPCTips.ClosedUI(0);
            mSystemNPCTips = null;
        }
    }

    /// <summary>
    /// All dialog methods share the single view from LoadWarningTipsUI, so calling one while a
    /// dialog is open replaces its text and callbacks instead of stacking a second dialog.
    /// </summary>
    public void ShowConfirmTips(string content, string title, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancelDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.ShowConfirmTips(content, title, confirmDelegate, cancelDelegate);
        }
    }

    public void ShowConfirmTips(string content, string title, UIEventListener.VoidDelegate confirmDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.ShowConfirmTips(content, title, confirmDelegate);
        }
    }

    /// <summary>
    /// Acts only on a dialog that is already open; call it after one of the Show methods.
    /// </summary>
    public void SetConfirmTipsBtnState(bool showConfirm, bool showCancle)
    {
        if (mWarningView != null)
        {
            mWarningView.SetBtnState(showConfirm, showCancle);
        }
    }

    /// <summary>
    /// Same shared dialog, shown in its copy layout with a diamond count and custom button
    /// captions.
    /// </summary>
    public void ShowCopyTips(
        GameObject copyObj,
        string title,
        string context,
        int daimondNum,
        string confirm, 
        string cancle, 
        UIEventListener.VoidDelegate confirmDelegate, 
        UIEventListener.VoidDelegate cancelDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.ShowCopyTips(copyObj, title, context, daimondNum, confirm, cancle, confirmDelegate, cancelDelegate);
        }
    }

    /// <summary>
    /// The first call spawns and opens the indicator with the given state; later calls only refresh
    /// the state of the existing one.
    /// </summary>
    public void ShowWifiConnectState(UI_Wifi_Logic.WifiConnectState connectState)
    {
        if (mWifiConnectTips == null)
        {
            GameObject go = SharedAssetsLoadUI(UI_WifiConnectTips, UI_Root);
            if (go != null)
            {
                mWifiConnectTips = go.AddComponent<UI_Wifi_Logic>();
                if (mWifiConnectTips != null)
                {
                    mWifiConnectTips.OpenUI(connectState);
                }
            }
        }
        else
        {
            mWifiConnectTips.RefreshState(connectState);
        }
    }

    /// <summary>
    /// This view closes through CloseUI rather than the ClosedUI(0) the other views use; the
    /// reference is dropped so the next call spawns it again.
    /// </summary>
    public void CloseWifiConnectTips()
    {
        if (mWifiConnectTips != null)
        {
            mWifiConnectTips.CloseUI(0);
            mWifiConnectTips = null;
        }
    }


    /// <summary>
    /// Renames the confirm button of the dialog currently open; does nothing when no dialog exists.
    /// </summary>
    public void SetWarningBtnName(string btnName)
    {
        if (mWarningView != null)
        {
            mWarningView.SetConfirmBtnName(btnName);
        }
    }

    /// <summary>
    /// Every ShowWarningTips overload goes through LoadWarningTipsUI and forwards to a matching
    /// OpenUI overload; they differ only in which buttons, captions and cost display are passed.
    /// </summary>
    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string confirmContent,
        string cancleContent,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, cancleContent, confirmDelegate, cancleDelegate);
        }
    }

    /// <summary>
    /// The int overload forwards confirmBtnName to OpenUI as a number rather than a caption string.
    /// </summary>
    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string confirmContent,
        string cancleContent,
        int confirmBtnName,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, cancleContent, confirmBtnName, confirmDelegate, cancleDelegate);
        }
    }

    /// <summary>
    /// Adds a resource icon and amount to the confirm button, forwarded unchanged to OpenUI.
    /// </summary>
    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string confirmContent,
        string cancleContent,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate,
        string confirmCostResIcon,
        string confirmCostResValue)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, cancleContent, confirmDelegate, cancleDelegate, confirmCostResIcon, confirmCostResValue);
        }
    }

    /// <summary>
    /// Same as the overload above plus copyObj, which is forwarded to OpenUI as its first argument.
    /// </summary>
    public void ShowWarningTips(
        GameObject copyObj,
        string mainTitle,
        string warningInfo,
        string confirmContent,
        string cancleContent,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate,
        string confirmCostResIcon,
        string confirmCostResValue)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.OpenUI(copyObj, mainTitle, warningInfo, confirmContent, cancleContent, confirmDelegate, cancleDelegate, confirmCostResIcon, confirmCostResValue);
        }
    }

    /// <summary>
    /// Single-button form: only a confirm caption and delegate are passed.
    /// </summary>
    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string confirmContent,
        UIEventListener.VoidDelegate confirmDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, confirmDelegate);
        }
    }

    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string tips,
        string confirmContent,
        string cancleContent,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        mWarningView = LoadWarningTipsUI();
        // The tips line is joined to warningInfo with "\r\n": "A" and "B" become "A\r\nB". An
        // empty tips value still adds the line break, so "A" and "" give "A\r\n".
        warningInfo = warningInfo + "\r\n" + tips;
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, cancleContent, confirmDelegate, cancleDelegate);
        }
    }

    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string tips,
        string confirmContent,
        string cancleContent,
        int confirmBtnName,
        UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        // Same joining as the overload above, with the numeric confirm button name.
        mWarningView = LoadWarningTipsUI();
        warningInfo = warningInfo + "\r\n" + tips;
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, cancleContent, confirmBtnName, confirmDelegate, cancleDelegate);
        }
    }

    public void ShowWarningTips(
        string mainTitle,
        string warningInfo,
        string tips,
        string confirmContent,
        UIEventListener.VoidDelegate confirmDelegate)
    {
        // Same joining with a single confirm button.
        mWarningView = LoadWarningTipsUI();
        warningInfo = warningInfo + "\r\n" + tips;
        if (mWarningView != null)
        {
            mWarningView.OpenUI(mainTitle, warningInfo, confirmContent, confirmDelegate);
        }
    }

    /// <summary>
    /// Returns the existing dialog when there is one, so at most one warning dialog exists at a
    /// time. On creation it first asks the top bar to move its asset bar to GUIDepth.Depth_49, then
    /// loads the shared asset, parents it to UI_Root and resets its local transform. On load
    /// failure it logs and returns null, which every caller checks.
    /// </summary>
    private UI_WarningTips_Logic LoadWarningTipsUI()
    {
        if (mWarningView != null)
        {
            return mWarningView;
        }
        else
        {
            if (mTopView != null)
            {
                mTopView.SetAssetBarTopMost(GUIDepth.Depth_49);
            }

            GameObject go = SharedAssetsLoadUI(UI_WarningTips);
            if (go == null)
            {
                LogListener.LogError("加载 [" + UI_WarningTips + "] 失败");
                return null;
            }
            go.transform.parent = UI_Root;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            mWarningView = go.AddComponent<UI_WarningTips_Logic>();
            return mWarningView;
        }
    }

    /// <summary>
    /// Public so callers can pass it as a cancel delegate. Nulling the field makes the next Show
    /// create a fresh dialog.
    /// </summary>
    public void _OnCloseWarningTipsDelegate(GameObject obj)
    {
        if (mWarningView != null)
        {
            mWarningView.ClosedUI(0);
            mWarningView = null;
        }
    }

    /// <summary>
    /// Reports whether a dialog object is held, not whether it is on screen.
    /// </summary>
    public bool IsWarningTipsShow()
    {
        return mWarningView != null;
    }

    /// <summary>
    /// Parses the dialog's resource label: the text is split on 'x' and the first part read as an
    /// integer, so "120x3" gives 120, and "35" (no 'x') gives 35. Returns true only when that
    /// number is at most num. It returns false when no dialog exists, when TipsIconActiveState is
    /// true, or when the text does not parse.
    /// </summary>
    public bool CheckPlayerInfoCondition(int num)
    {
        if (mWarningView == null || mWarningView.TipsIconActiveState)
        {
            return false;
        }

        int tipsNum = 0;
        string[] tipsStr = mWarningView.TipsResNum.text.Split('x');
        if (!int.TryParse(tipsStr[0], out tipsNum))
        {
            return false;
        }

        if (tipsNum <= num)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 播放Notification
    /// </summary>
    public void ShowNotification(string notification, int delay)
    {
        // Notifications queue inside the view: the first call spawns and opens it, and every call,
        // first included, appends through AddNotification with its own delay.
        if (mRollNotificationView == null)
        {
            GameObject go = OpenUISync(UI_RollNotification, UI_Root);
            if (go != null)
            {
                mRollNotificationView = go.AddComponent<UI_RollNotification_Logic>();
                mRollNotificationView.OpenUI();
                mRollNotificationView.AddNotification(notification, delay);
            }
        }
        else
        {
            mRollNotificationView.AddNotification(notification, delay);
        }
    }

    /// <summary>
    /// Pause and RecoverPlay act only on an existing view; with no view they do nothing.
    /// </summary>
    public void PauseRollNotification()
    {
        if (mRollNotificationView != null)
        {
            mRollNotificationView.Pause();
        }
    }

    public void RecoverRollNotification()
    {
        if (mRollNotificationView != null)
        {
            mRollNotificationView.RecoverPlay();
        }
    }

    /// <summary>
    /// 计算副本基础英雄信息
    /// </summary>
    public static Hero[] MultiDungeonsCaculateHeroProperties(int[,] infoList)
    {
        // Each row of infoList is read as [heroId, level, hp], and the result has one slot per row
        // so indices stay aligned. Rows with id ≤ 0, or ids whose copy comes back null, leave a
        // null slot. For example {{101,5,300},{0,0,0}} gives [copy of hero 101 at level 5 with 300
        // hp, null]. Level and Hp are set before CalculatedProperties runs.
        if (infoList == null)
        {
            return null;
        }
        int len = infoList.GetLength(0);
        Hero[] heroList = new Hero[len];
        for (int i = 0; i < len; ++i)
        {
            if (infoList[i, 0] <= 0)
            {
                continue;
            }

            heroList[i] = Hero.HeroFetcher.GetHeroCopy(infoList[i, 0]);
            if (heroList[i] != null)
            {
                heroList[i].Level = infoList[i, 1];
                heroList[i].Hp = infoList[i, 2];
                heroList[i].CalculatedProperties(null);
            }
        }

        return heroList;
    }

    /// <summary>
    /// Snapshots the OpenChestUI arguments and appends them to the end of mWaitChest.
    /// </summary>
    private void WaitToOpen(
        Chest chest,
        UIEventListener.VoidDelegate callback,
        bool visibility,
        bool shouldOpenGate,
        List<Hero> playerHeros)
    {
        WaitChestData chestData = new WaitChestData();
        chestData.chest = chest;
        chestData.callback = callback;
        chestData.visibility = visibility;
        chestData.shouldOpenGate = shouldOpenGate;
        chestData.playerHeros = playerHeros;
        if (mWaitChest == null)
        {
            mWaitChest = new List<WaitChestData>();
        }

        mWaitChest.Add(chestData);
    }
 
    /// <summary>
    /// A null or empty list does nothing, and the callback is never called. If a chest screen is
    /// open it is closed first, which fires its pending callbacks. The new callback is stored after
    /// that close, so the close cannot consume it. If the spawn fails, _OnCloseChestUI runs at once
    /// so the callback still fires.
    /// </summary>
    public void OpenChestListUI(List<Chest> chestList, UIEventListener.VoidDelegate openAllChestCallBack)
    {
        mChestIndex = 0;
        if (chestList != null && chestList.Count > 0)
        {
            if (mChestRewardUI != null)
            {
                _OnCloseChestUI();
            }
            mOpenAllChestCallBack = openAllChestCallBack;
            GameObject go = Instance.OpenUISync(UI_ChestReward, UI_Root);
            if (go != null)
            {
                mChestRewardUI = go.AddComponent<UI_ChestRewardNew_Logic>();
                mChestRewardUI.OpenUI(chestList, true, _OnCloseChestUI);
            }
            else
            {
                _OnCloseChestUI();
            }
        }
    }

    /// <summary>
    /// 箱子打开界面
    /// </summary>
    public void OpenChestUI(Chest chest, UIEventListener.VoidDelegate callback = null, bool visibility = true, bool shouldOpenGate = false, List<WelbeDex.Classes.DataDesc.Serialize.Hero> playerHeros = null)
    {
        // A null chest is ignored and its callback never fires. While a screen is open the chest
        // is queued and opened later by _OnCloseChestUI. If the spawn fails, _OnCloseChestUI runs
        // immediately so the callback is still invoked and the queue keeps moving.
        mChestIndex = 0;
        if (chest != null)
        {
            if (mChestRewardUI != null)
            {
                WaitToOpen(chest, callback, visibility, shouldOpenGate, playerHeros);
                return;
            }
            else
            {
                mGetChestHeroCallBack = callback;
                GameObject go = Instance.OpenUISync(UI_ChestReward, UI_Root);
                if (go != null)
                {
                    mChestRewardUI = go.AddComponent<UI_ChestRewardNew_Logic>();
                    mChestRewardUI.OpenUI(chest, visibility, _OnCloseChestUI, playerHeros);
                    mChestRewardUI.SetOpenGate(shouldOpenGate);
                }
                else
                {
                    _OnCloseChestUI();
                }
            }
        }
    }

    public void OpenChestUIWithHeroExp(Chest chest, int[,] lastheroInfo, int[,] heroInfo, int[] heroPos, bool showDouble = false, bool visibility = true,UIEventListener.VoidDelegate callback = null)
    {
        // OpenChestUI may only queue the chest. In that case mChestRewardUI is the screen that was
        // already open, so the experience data below is applied only when a new screen opened.
        UI_ChestRewardNew_Logic openedUI = mChestRewardUI;
        OpenChestUI(chest, callback, visibility);
        if (mChestRewardUI != null && mChestRewardUI != openedUI)
        {
            // Heroes are resolved in heroPos order, so row i of lastheroInfo and heroInfo must
            // describe the hero at heroPos[i].
            Hero[] heros = new Hero[heroPos.Length];
            for (int i = 0; i < heroPos.Length; i++)
            {
                heros[i] = PlayerPrefsBridge.Instance.GetHeroByPos(heroPos[i]);
            }
            ShowAddExpData[] data = GetHeroExpData(lastheroInfo, heroInfo, heros);
            Instance.mChestRewardUI.ProcessHeroExpUp(data, heros);
            // The lucky-goods marker is applied only to the newly opened screen, inside the same
            // check as the experience data.
            if (showDouble)
            {
                Instance.mChestRewardUI.SetLuckyGoods();
            }
        }
    }

    /// <summary>
    /// Each row of lastheroInfo and heroInfo is read as [level, exp]; the output has one entry per
    /// heroInfo row. Both lastheroInfo and heros need at least that many rows. ShowAddExpData is a
    /// struct, and assigning to fields of an array element writes straight into the array. The gain
    /// itself is computed by GameUtils.GetHeroAddExp.
    /// </summary>
    private ShowAddExpData[] GetHeroExpData(int[,] lastheroInfo, int[,] heroInfo, Hero[] heros)
    {
        ShowAddExpData[] dataList = new ShowAddExpData[heroInfo.GetLength(0)];
        for (int i = 0; i < heroInfo.GetLength(0); i++)
        {
            dataList[i].HeroId = heros[i].Idx;
            dataList[i].OriExp = lastheroInfo[i, 1];
            dataList[i].OriLv = lastheroInfo[i, 0];
            dataList[i].NewExp = heroInfo[i, 1];
            dataList[i].NewLv = heroInfo[i, 0];
            dataList[i].AddExp = GameUtils.GetHeroAddExp(dataList[i].OriLv, dataList[i].OriExp, dataList[i].NewLv, dataList[i].NewExp, dataList[i].HeroId);
        }
        return dataList;
    }

    /// <summary>
    /// Forwards to the open chest screen; does nothing when none is showing.
    /// </summary>
    public void SetIdleDontFly()
    {
        if (mChestRewardUI != null)
        {
            mChestRewardUI.SetIdleDontFly();
        }
    }

    /// <summary>
    /// The screen is closed and nulled before the queue is read, so the OpenChestUI below finds no
    /// open screen and shows the dequeued chest instead of queuing it again. Callbacks run before
    /// that: if one of them opens a chest itself, that chest takes the screen, and the dequeued
    /// chest goes to the back of the queue through WaitToOpen.
    /// </summary>
    private void _OnCloseChestUI()
    {
        mChestIndex = 0;
        if (mChestRewardUI != null)
        {
            mChestRewardUI.ClosedUI(0);
            mChestRewardUI = null;
        }

        if (mOpenAllChestCallBack != null)
        {
            mOpenAllChestCallBack(null);
            mOpenAllChestCallBack = null;
        }
        if (mGetChestHeroCallBack != null)
        {
            mGetChestHeroCallBack(null);
            mGetChestHeroCallBack = null;
        }
        if (mWaitChest != null && mWaitChest.Count > 0)
        {
            // Removing index 0 keeps the queue first-in first-out; the dequeued callback becomes
            // the new mGetChestHeroCallBack inside OpenChestUI.
            WaitChestData chestTmp = mWaitChest[0];
            mWaitChest.RemoveAt(0);
            OpenChestUI(chestTmp.chest, chestTmp.callback, chestTmp.visibility, chestTmp.shouldOpenGate, chestTmp.playerHeros);
        }
    }

    public UI_GameEvent_Chest OpenChest(Chest chest, Transform parent)
    {
        if (chest == null)
        {
            return null;
        }

        UI_GameEvent_Chest go = null;
        // Prefab names indexed by chest quality; each one also names its bundle through the
        // "assets_" prefix.
        string[] chestNames = new string[6]{
            "baoxiang_1",
            "baoxiang_2",
            "baoxiang_3",
            "baoxiang_4",
            "baoxiang_5",
            "baoxiang_6",
        };
        // GoodsQuality must cast to 0–5; any other value throws IndexOutOfRangeException before
        // anything spawns.
        int index = (int)chest.GoodsQuality;
        string name = chestNames[index];
        GameObject obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + name, name, parent);
        // If the chosen prefab fails to spawn, the first entry is spawned instead and the failure
        // is logged. The result is null when that also fails or the prefab lacks
        // UI_GameEvent_Chest.
        if (obj == null)
        {
            obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + chestNames[0], chestNames[0], parent);
            LogListener.LogError("未正确加载到宝箱资源 chestName = " + name);
        }

        if (obj != null)
        {
            obj.transform.SetParent(parent);
            go = obj.GetComponent<UI_GameEvent_Chest>();
            if (go != null)
            {
                go.InitChest(chest);
            }
        }

        return go;
    }

    /// <summary>
    /// False when no chest screen is open. Transform.IsChildOf is also true for the screen's own
    /// transform, not only its descendants.
    /// </summary>
    public bool IsChestChildren(Transform trans)
    {
        return mChestRewardUI != null && trans.IsChildOf(mChestRewardUI.transform);
    }

    /// <summary>
    /// tiem1 - time2
    /// </summary>
    public static string ConvertToTimeString(long time1, long time2, bool isChinese = false, TimeFormat format = TimeFormat.HHMMSS)
    {
        string timestr = string.Empty;
        TimeSpan diffTime = TUtils.DiffTime(time1, time2);
        int day = diffTime.Days;
        int hors = diffTime.Hours;
        int mins = diffTime.Minutes;
        int secs = diffTime.Seconds;
        if (format == TimeFormat.HHMMSS)
        {
            // Any span of a day or more returns only the localized day text, skipping the clock
            // format and the isChinese step.
            if (day > 0)
            {
                timestr += LTLocalization.Get(928020003, day);
                return timestr;
            }
            else
            {
                if (hors > 0)
                {
                    // Values 1–9 get a leading zero, so 7 becomes "07"; 10 and above print as they
                    // are.
                    if (hors < 10)
                    {
                        timestr += "0";
                    }
                    timestr += hors + ":";
                }
                else
                {
                    timestr += "00:";
                }

                if (mins > 0)
                {
                    if (mins < 10)
                    {
                        timestr += "0";
                    }
                    timestr += mins + ":";
                }
                else
                {
                    timestr += "00:";
                }

                if (secs > 0)
                {
                    if (secs < 10)
                    {
                        timestr += "0";
                    }
                    timestr += secs;
                }
                else
                {
                    timestr += "00";
                }
            }
        }
        else if (format == TimeFormat.HHMM)
        {
            // HHMM ignores days, so a span of 1 day 2 hours prints its hours as "02".
            if (hors > 0)
            {
                if (hors < 10)
                {
                    timestr += "0";
                }
                timestr += hors + ":";
            }
            else
            {
                timestr += "00:";
            }

            // Minutes are rounded up by adding one: 2h 30m 20s prints "02:31". A span of 59
            // minutes prints "60", and an exact hour with 0 minutes prints ":01".
            mins += 1;
            if (mins > 0)
            {
                if (mins < 10)
                {
                    timestr += "0";
                }
                timestr += mins + string.Empty;
            }
            else
            {
                timestr += "00";
            }
        }
        else
        {
            // MMSS ignores hours and days: 1h 5m 9s prints "05:09".
            if (mins > 0)
            {
                if (mins < 10)
                {
                    timestr += "0";
                }
                timestr += mins + ":";
            }
            else
            {
                timestr += "00:";
            }

            if (secs > 0)
            {
                if (secs < 10)
                {
                    timestr += "0";
                }
                timestr += secs;
            }
            else
            {
                timestr += "00";
            }
        }

        // Needs three colon-separated parts, which only the HHMMSS clock output has. HHMM and MMSS
        // strings log an error and are returned unchanged.
        if (isChinese)
        {
            string[] times = timestr.Split(':');
            if (times.Length >= 3)
            {
                timestr = LTLocalization.Get(928020004, times[0], times[1], times[2]);
            }
            else
            {
                LogListener.LogError("时间格式不对 timeStr = " + timestr);
            }
        }

        return timestr;
    }

    // 从SharedAssets拿出来的resource，不用Instantiate，不能destroy！
    public GameObject SharedAssetsLoadUI(string key, Transform parent = null)
    {
        // With no parent the object goes under UI_Root; either way its local position, rotation
        // and scale are reset. A missing asset returns null without logging.
        GameObject loadObj = (GameObject)AssetsBridge.Instance.LoadLocalAsset(key);
        if (loadObj != null)
        {
            loadObj.transform.parent = parent == null ? UI_Root : parent;
            loadObj.transform.localPosition = Vector3.zero;
            loadObj.transform.localRotation = Quaternion.identity;
            loadObj.transform.localScale = Vector3.one;
        }
        return loadObj;
    }

    /// <summary>
    /// Wraps the synchronous spawn in the waiting bar, shown without a drop-out callback.
    /// HideWaitingBar then hides that bar whoever showed it, so a bar shown for a network wait is
    /// also hidden once any UI finishes loading here.
    /// </summary>
    public GameObject OpenUISync(string key, Transform parent)
    {
        if (key != UI_WaitingBar)
        {
            Instance.ShowWaitingBar(string.Empty, false);
        }

        GameObject go = AssetsBridge.Instance.ImmediateSpawn<GameObject>(key, parent);
        if (go == null)
        {
            LogListener.Log("加载UI[" + key + "]失败");
            // On failure the waiting bar shown above is hidden as well.
            Instance.HideWaitingBar();
            return null;
        }

        Instance.HideWaitingBar();

        return go;
    }

    /// <summary>
    /// Spawns asynchronously under UI_Root and hands the result to cb; unlike OpenUISync it does
    /// not touch the waiting bar.
    /// </summary>
    public void OpenUiAsync<T>(string key, Transform parent, AsyncLoadBundleCallback<T> cb, bool failContinue = true) where T : UnityEngine.Object
    {
        AssetsBridge.Instance.AsyncSpawnBunlde<T>(key, UI_Root, cb);
    }

    public GameObject CreatEffect(string effectname)
    {
        return CreatEffect(effectname, Vector3.zero, Quaternion.identity, null);
    }

    /// <summary>
    /// Names containing "_ui_" are spawned from the "fx_ui" bundle and all others from "fx_scene".
    /// After parenting, position and rotation are set in world space, not local space, and scale is
    /// reset to one. A null effectname throws on Contains.
    /// </summary>
    public GameObject CreatEffect(string effectname, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject effectObj = null;
        if (effectname.Contains("_ui_"))
        {
            effectObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("fx_ui", effectname, parent);
        }
        else
        {
            effectObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("fx_scene", effectname, parent);
        }
        if (effectObj != null)
        {
            effectObj.transform.position = position;
            effectObj.transform.rotation = rotation;
            effectObj.transform.localScale = Vector3.one;
        }
        return effectObj;
    }

    public void ResetFontSize(UIFont mainBodyFont, UIFont titleFont)
    {
        // Applies only when the language code is exactly "JP", "CN" or "KR". Each font is stored
        // only if none is set yet, so later calls with other fonts are ignored.
        if (LTLocalization.Instance.Language == "JP" || LTLocalization.Instance.Language == "CN" || LTLocalization.Instance.Language == "KR")
        {
            if (MainBodyFont == null && mainBodyFont != null)
            {
                mMainBodyFont = mainBodyFont;
                // Pre-requests every character in the text asset so the dynamic font's texture
                // already holds them. The asset must exist under Resources, or ToString on the
                // null result throws.
                TextAsset chars = Resources.Load("SmallAssets/1024x1024") as TextAsset;
                mMainBodyFont.dynamicFont.RequestCharactersInTexture(chars.ToString());
            }

            if (TitleFont == null && titleFont != null)
            {
                mTitleFont = titleFont;
                TextAsset chars = Resources.Load("SmallAssets/512x512") as TextAsset;
                mTitleFont.dynamicFont.RequestCharactersInTexture(chars.ToString());
            }
        }
    }

    /// <summary>
    /// Names of the screens currently registered as open; AddUI keeps entries unique and UICount
    /// reads the list.
    /// </summary>
    private List<string> mOpenUIList = new List<string>();

    /// <summary>
    /// A name already present is rejected with a warning rather than added twice, so each name
    /// appears at most once.
    /// </summary>
    public void AddUI(string key)
    {
        if (!mOpenUIList.Contains(key))
        {
            mOpenUIList.Add(key);
        }
        else
        {
            LogListener.LogWarning("添加UI失败 " + key + " 已存在mOpenUIList中！");
        }
    }

    /// <summary>
    /// Removing a name that is not present only logs a warning.
    /// </summary>
    public void RemoveUI(string key)
    {
        if (mOpenUIList.Contains(key))
        {
            mOpenUIList.Remove(key);
        }
        else
        {
            LogListener.LogWarning("删除UI失败 " + key + " 不存在mOpenUIList中！");
        }
    }

    /// <summary>
    /// UI执行移动动画
    /// </summary>
    public void UIAnimMove(GameObject animPart, Vector3 oriPos, Vector3 targetPos, float delay, bool bounce = false)
    {
        // Stops any running tween on the object and snaps it to oriPos before starting, so a new
        // call always restarts from the origin.
        iTween.Stop(animPart);
        float time = 0;
        animPart.transform.localPosition = oriPos;
        Hashtable hash = new Hashtable();
        if (bounce)
        {
            Vector3 offset = Vector3.zero;
            float delay_time = 0;
            // For moves longer than 600 units the first waypoint is pulled 40 units back toward
            // the origin and the move takes 0.5 s longer.
            if (Vector3.Distance(oriPos, targetPos) > 600.0f)
            {
                offset = (oriPos - targetPos).normalized * 40.0f;
                delay_time = 0.5f;
            }
            // Path from (0,0,0) to (0,800,0): 800 > 600, so the offset is (0,−40,0) and the
            // waypoints run 0, 760.3, 798, 800.6, 799.5, 800 on the y axis, over 1.05 s. Shorter
            // moves skip the offset and take 0.55 s.
            hash.Add("path", new Vector3[] 
            { 
                oriPos, 
                targetPos + (targetPos - oriPos).normalized * 0.3f + offset, 
                targetPos + (oriPos - targetPos).normalized * 2.0f, 
                targetPos + (targetPos - oriPos).normalized * 0.6f, 
                targetPos + (oriPos - targetPos).normalized * 0.5f, 
                targetPos 
            });
            hash.Add("movetopath", false);
            hash.Add("time", 0.55f + delay_time);
            time = 0.55f + delay_time;
        }
        else
        {
            // Without bounce it is a straight 0.2 s move to targetPos.
            hash.Add("position", targetPos);
            hash.Add("time", 0.2f);
            time = 0.2f;
        }
        hash.Add("delay", delay);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(animPart, hash);
        // Only moves that start at the zero vector raise the animation blocker, for delay plus
        // duration seconds. Each such call schedules its own HideAniBg without cancelling earlier
        // ones, so with overlapping animations the first timer to fire releases the blocker.
        if (oriPos == Vector3.zero)
        {
            SetAniColliderState(true);
            time += delay;
            Invoke("HideAniBg", time);
        }
    }

    /// <summary>
    /// Invoked by name from UIAnimMove; renaming it breaks the blocker release.
    /// </summary>
    private void HideAniBg()
    {
        SetAniColliderState(false);
    }

    /// <summary>
    /// Stops running tweens and snaps to oriScale before scaling, so repeated calls restart the
    /// effect. The defaults are 0.2 s with easeOutBounce.
    /// </summary>
    public void UIAnimScale(GameObject animPart, Vector3 oriScale, Vector3 targetScale, float delay = 0f, float time = 0.2f, iTween.EaseType easeType = iTween.EaseType.easeOutBounce)
    {
        iTween.Stop(animPart);
        animPart.transform.localScale = oriScale;
        Hashtable hash = new Hashtable();
        hash.Add("scale", targetScale);
        hash.Add("delay", delay);
        hash.Add("time", time);
        hash.Add("easetype", easeType);
        iTween.ScaleTo(animPart, hash);
    }

    /// <summary>
    /// 取消一个 btn 的效果
    /// </summary>
    public static void DeactiveBtn(GameObject btn, bool deactiveLabel = false, Color labelColoer = default(Color))
    {
        // Collects UIWidgets from the button and its direct children only; grandchildren are not
        // touched.
        Transform btnView = btn.transform;
        List<UIWidget> widgets = new List<UIWidget>();
        UIWidget widgetViewT = btnView.GetComponent<UIWidget>();
        if (widgetViewT != null)
        {
            widgets.Add(widgetViewT);
        }

        for (int i = 0; i < btnView.childCount; ++i)
        {
            widgetViewT = btnView.GetChild(i).GetComponent<UIWidget>();
            if (widgetViewT != null)
            {
                widgets.Add(widgetViewT);
            }
        }

        if (widgets != null && widgets.Count > 0)
        {
            for (int i = 0; i < widgets.Count; ++i)
            {
                // Labels change only when deactiveLabel is set: colour, no effect, markup stripped
                // from the text and gradient off. ActiveBtn restores none of the stripped markup
                // or the gradient. labelColoer defaults to default(Color), which is all zeros and
                // so fully transparent.
                if (deactiveLabel && widgets[i] is UILabel)
                {
                    widgets[i].color = labelColoer;
                    (widgets[i] as UILabel).effectStyle = UILabel.Effect.None;
                    (widgets[i] as UILabel).text = NGUIText.StripSymbols((widgets[i] as UILabel).text);
                    (widgets[i] as UILabel).applyGradient = false;
                }
                else if (!(widgets[i] is UILabel))
                {
                    // Non-label widgets are tinted black; with deactiveLabel false, labels keep
                    // their current look.
                    widgets[i].color = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// 激活一个 btn 的效果
    /// </summary>
    public static void ActiveBtn(GameObject btn, bool activeLabel = false, Color labelColoer = default(Color))
    {
        // Same widget collection as DeactiveBtn: the button and its direct children.
        Transform btnView = btn.transform;
        List<UIWidget> widgets = new List<UIWidget>();
        UIWidget widgetViewT = btnView.GetComponent<UIWidget>();
        if (widgetViewT != null)
        {
            widgets.Add(widgetViewT);
        }

        for (int i = 0; i < btnView.childCount; ++i)
        {
            widgetViewT = btnView.GetChild(i).GetComponent<UIWidget>();
            if (widgetViewT != null)
            {
                widgets.Add(widgetViewT);
            }
        }

        if (widgets != null)
        {
            for (int i = 0; i < widgets.Count; ++i)
            {
                // With activeLabel set, labels get the given colour and an Outline8 effect;
                // without it they fall through to white like every other widget.
                if (activeLabel && widgets[i] is UILabel)
                {
                    widgets[i].color = labelColoer;
                    (widgets[i] as UILabel).effectStyle = UILabel.Effect.Outline8;
                }
                else
                {
                    widgets[i].color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// 禁用一个 btn 的碰撞
    /// </summary>
    public static void DeactiveCollider(GameObject btn)
    {
        // Toggles the first Collider on the object; an object without one is left as it is.
        Collider collider = btn.GetComponent<Collider>();
        if (btn != null && collider != null)
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// 激活一个 btn 的碰撞
    /// </summary>
    public static void ActiveCollider(GameObject btn)
    {
        // Enables the first Collider on the object, mirroring DeactiveCollider.
        Collider collider = btn.GetComponent<Collider>();
        if (btn != null && collider != null)
        {
            collider.enabled = true;
        }
    }

    /// <summary>
    /// 获取英雄职业的图标
    /// </summary>
    public static string GetHeroProfIcon(Hero.Profession prof)
    {
        // Returns the same sprite names as GetHeorTypeIconName for the six professions, and an
        // empty string for any other value.
        string desc = string.Empty;
        switch (prof)
        {
            case Hero.Profession.Assist:
                desc = "fuzhu1";
                break;
            case Hero.Profession.Magic:
                desc = "fuzhu0";
                break;
            case Hero.Profession.Attack:
                desc = "mogong0";
                break;
            case Hero.Profession.Shoot:
                desc = "shuchu0";
                break;
            case Hero.Profession.Settlement:
                desc = "fangyu1";
                break;
            case Hero.Profession.Tank:
                desc = "fangyu0";
                break;
            default:
                break;
        }
        return desc;
    }

    /// <summary>
    /// 获取英雄职业的名称
    /// </summary>
    public static string GetHeroProfDesc(Hero.Profession prof)
    {
        // Each profession maps to its own localization id; other values give an empty string.
        string desc = string.Empty;
        switch (prof)
        {
            case Hero.Profession.Assist:
                desc = LTLocalization.Get(928020013);
                break;
            case Hero.Profession.Magic:
                desc = LTLocalization.Get(928020014);
                break;
            case Hero.Profession.Attack:
                desc = LTLocalization.Get(928020015);
                break;
            case Hero.Profession.Shoot:
                desc = LTLocalization.Get(928020016);
                break;
            case Hero.Profession.Settlement:
                desc = LTLocalization.Get(928020017);
                break;
            case Hero.Profession.Tank:
                desc = LTLocalization.Get(928020018);
                break;
            default:
                break;
        }
        return desc;
    }

    /// <summary>
    /// 获取英雄种类 Icon
    /// </summary>
    public static string GetHeroRaceIcon(Hero.Race heroRace)
    {
        // Unlisted races return an empty string.
        switch (heroRace)
        {
            case Hero.Race.Dwarf: return "ZZ_Gnome";
            case Hero.Race.Halfling: return "ZZ_Halfling";
            case Hero.Race.Human: return "ZZ_Human";
            case Hero.Race.Orc: return "ZZ_Orc";
            case Hero.Race.Plant: return "ZZ_Plant";
            case Hero.Race.Undead: return "ZZ_Undead";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取英雄种类
    /// </summary>
    public static string GetHeroRaceName(Hero.Race heroRace)
    {
        // Halfling and Plant return an empty string, as unlisted races do.
        switch (heroRace)
        {
            case Hero.Race.Dwarf: return LTLocalization.Get(928020043);
            case Hero.Race.Halfling: return string.Empty;
            case Hero.Race.Human: return LTLocalization.Get(928020040);
            case Hero.Race.Orc: return LTLocalization.Get(928020041);
            case Hero.Race.Plant: return string.Empty;
            case Hero.Race.Undead: return LTLocalization.Get(928020042);
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取英雄职业 Icon
    /// </summary>
    public static string GetHeroProfessionIcon(Hero.RaceProfession profession)
    {
        // Sprite names follow a "ZZ_" + profession pattern; other values give an empty string.
        switch (profession)
        {
            case Hero.RaceProfession.Aviator: return "ZZ_Aviator";
            case Hero.RaceProfession.Chaldean: return "ZZ_Chaldean";
            case Hero.RaceProfession.Fighter: return "ZZ_Fighter";
            case Hero.RaceProfession.Illusionist: return "ZZ_Illusionist";
            case Hero.RaceProfession.Knight: return "ZZ_Knight";
            case Hero.RaceProfession.Marksman: return "ZZ_Marksman";
            case Hero.RaceProfession.Pastor: return "ZZ_Pastor";
            case Hero.RaceProfession.Summoner: return "ZZ_Summoner";
            case Hero.RaceProfession.Swordman: return "ZZ_Swordman";
            case Hero.RaceProfession.Troubadour: return "ZZ_Troubadour";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取英雄职业
    /// </summary>
    public static string GetHeroProfessionName(Hero.RaceProfession profession)
    {
        // Localized profession names; values not listed give an empty string.
        switch (profession)
        {
            case Hero.RaceProfession.Aviator: return LTLocalization.Get(928020048);
            case Hero.RaceProfession.Chaldean: return LTLocalization.Get(928020053);
            case Hero.RaceProfession.Fighter: return LTLocalization.Get(928020045);
            case Hero.RaceProfession.Illusionist: return LTLocalization.Get(928020047);
            case Hero.RaceProfession.Knight: return LTLocalization.Get(928020044);
            case Hero.RaceProfession.Marksman: return LTLocalization.Get(928020049);
            case Hero.RaceProfession.Pastor: return LTLocalization.Get(928020050);
            case Hero.RaceProfession.Summoner: return LTLocalization.Get(928020051);
            case Hero.RaceProfession.Swordman: return LTLocalization.Get(928020046);
            case Hero.RaceProfession.Troubadour: return LTLocalization.Get(928020052);
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取英雄团 Icon
    /// </summary>
    public static string GetHeroSeriesIcon(Hero.Series heroSeries)
    {
        // Sprite names follow a "ZZ_" + series pattern; unlisted series return an empty string.
        switch (heroSeries)
        {
            case Hero.Series.Adventure: return "ZZ_Adventure";
            case Hero.Series.Barbacan: return "ZZ_Barbacan";
            case Hero.Series.Desert: return "ZZ_Desert";
            case Hero.Series.Dungeon: return "ZZ_Dungeon";
            case Hero.Series.Jungle: return "ZZ_Jungle";
            case Hero.Series.Ocean: return "ZZ_Ocean";
            case Hero.Series.Snowfield: return "ZZ_Snowfield";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 获取英雄团
    /// </summary>
    public static string GetHeroSeriesName(Hero.Series heroSeries)
    {
        // Localized series names; values not listed give an empty string.
        switch (heroSeries)
        {
            case Hero.Series.Adventure: return LTLocalization.Get(928020054);
            case Hero.Series.Barbacan: return LTLocalization.Get(928020059);
            case Hero.Series.Desert: return LTLocalization.Get(928020058);
            case Hero.Series.Dungeon: return LTLocalization.Get(928020060);
            case Hero.Series.Jungle: return LTLocalization.Get(928020055);
            case Hero.Series.Ocean: return LTLocalization.Get(928020057);
            case Hero.Series.Snowfield: return LTLocalization.Get(928020056);
            default: return string.Empty;
        }
    }

    /// <summary>
    /// 数字转换成SABC
    /// </summary>
    public static string ConverToSABC(int levelNum)
    {
        // Levels 1 to 11 map to localization ids that count down as the level rises, 1 → 928020029
        // and 11 → 928020019; any other value returns an empty string.
        string ConvertedLevel = string.Empty;
        switch (levelNum)
        {
            case 11:
                ConvertedLevel = LTLocalization.Get(928020019);
                break;
            case 10:
                ConvertedLevel = LTLocalization.Get(928020020);
                break;
            case 9:
                ConvertedLevel = LTLocalization.Get(928020021);
                break;
            case 8:
                ConvertedLevel = LTLocalization.Get(928020022);
                break;
            case 7:
                ConvertedLevel = LTLocalization.Get(928020023);
                break;
            case 6:
                ConvertedLevel = LTLocalization.Get(928020024);
                break;
            case 5:
                ConvertedLevel = LTLocalization.Get(928020025);
                break;
            case 4:
                ConvertedLevel = LTLocalization.Get(928020026);
                break;
            case 3:
                ConvertedLevel = LTLocalization.Get(928020027);
                break;
            case 2:
                ConvertedLevel = LTLocalization.Get(928020028);
                break;
            case 1:
                ConvertedLevel = LTLocalization.Get(928020029);
                break;
            default:
                break;
        }

        return ConvertedLevel;
    }

    /// <summary>
    /// 获取英雄职业的图片名称
    /// </summary>
    public string GetHeorTypeIconName(Hero.Profession type)
    {
        // Instance-method version of the same profession-to-sprite table as GetHeroProfIcon;
        // unlisted values give an empty string.
        string typeName = string.Empty;
        switch (type)
        {
            case Hero.Profession.Shoot:
                typeName = "shuchu0";
                break;
            case Hero.Profession.Attack:
                typeName = "mogong0";
                break;
            case Hero.Profession.Tank:
                typeName = "fangyu0";
                break;
            case Hero.Profession.Settlement:
                typeName = "fangyu1";
                break;
            case Hero.Profession.Magic:
                typeName = "fuzhu0";
                break;
            case Hero.Profession.Assist:
                typeName = "fuzhu1";
                break;
        }

        return typeName;
    }

    /// <summary>
    /// 清理 Children
    /// </summary>
    public static void ClearChildren(Transform parent, List<Transform> expectObj)
    {
        // Children are gathered first and destroyed afterwards because DestroyImmediate detaches
        // them at once, which would shift childCount and the indices during a single loop. Only
        // direct children are checked, and expectObj must not be null.
        List<GameObject> clearObjs = new List<GameObject>();
        for (int i = 0; i < parent.childCount; ++i)
        {
            if (!expectObj.Contains(parent.GetChild(i)))
            {
                clearObjs.Add(parent.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < clearObjs.Count; ++i)
        {
            GameObject.DestroyImmediate(clearObjs[i]);
        }

        clearObjs.Clear();
    }

    /// <summary>
    /// Keeps text up to a budget of 28 width units: characters above 127 count 2 and others count
    /// 1. NGUI markup is copied whole without counting.
    /// </summary>
    public static string SimplifyChatContent(string chatContent)
    {
        string simpleStr = string.Empty;
        int length = chatContent.Length;
        int totalNum = 28;
        int wordsNum = 0;
        for (int i = 0; i < length; i++)
        {
            if (chatContent[i] == '[')
            {
                int size = 0;
                bool bold, italic, underline, strike, ignoreColor;
                bold = italic = underline = strike = ignoreColor = false;
                int index = i;
                // When ParseSymbol recognises a tag starting here, index lands just past it; the
                // whole tag is copied and i is set to index − 1 because the loop's i++ moves it
                // onto the next character.
                if (NGUIText.ParseSymbol(chatContent, ref index, null, false, ref size, ref bold, ref italic, ref underline, ref strike, ref ignoreColor))
                {
                    simpleStr += chatContent.Substring(i, index - i);
                    i = index - 1;
                    continue;
                }
            }

            simpleStr += chatContent[i];
            // Any character outside ASCII counts double: 14 such characters, or 28 ASCII ones, use
            // up the whole budget.
            if (chatContent[i] > 127)
            {
                wordsNum += 2;
            }
            else
            {
                wordsNum++;
            }

            // The ellipsis is added as soon as the budget is reached, even when that character was
            // the last one, so a text of exactly 14 wide characters still ends in "...".
            if (wordsNum >= totalNum)
            {
                simpleStr += "...";
                break;
            }
        }

        return simpleStr;
    }

    /// <summary>
    /// Shifts the depth of every active UIWidget on widgetParent and its descendants; inactive ones
    /// are skipped by this GetComponentsInChildren overload.
    /// </summary>
    public static void ChangeWidgetDepth(GameObject widgetParent, int deltaDepth)
    {
        UIWidget[] widgets = widgetParent.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i)
        {
            widgets[i].depth += deltaDepth;
        }
    }

    /// <summary>
    /// One entry per hero for the chest screen's experience display, filled by GetHeroExpData;
    /// AddExp comes from GameUtils.GetHeroAddExp.
    /// </summary>
    public struct ShowAddExpData
    {
        public int HeroId;
        public int OriLv;
        public int OriExp;
        public int NewLv;
        public int NewExp;
        public int AddExp;

    }

    /// <summary>
    /// Costs are compared by magnitude, so −300 and 300 both need 300 gold; Math.Abs throws
    /// OverflowException for int.MinValue. When gold is short, the shared warning dialog opens with
    /// gotoUI on confirm and a plain close on cancel, and false is returned.
    /// </summary>
    public static bool CheckIfGoldFit(int targetGold, UIEventListener.VoidDelegate gotoUI)
    {
        targetGold = System.Math.Abs(targetGold);
        bool fit = PlayerPrefsBridge.Instance.Gold >= targetGold;
        if (!fit)
        {
            Instance.ShowWarningTips(LTLocalization.Get(928010128), 
                                     LTLocalization.Get(928010129),
                                     LTLocalization.Get(928010130),
                                     LTLocalization.Get(928010015),
                                    gotoUI, Instance._OnCloseWarningTipsDelegate);
        }

        return fit;
    }

    /// <summary>
    /// Same check against PlayerPrefsBridge.Vigor with its own dialog texts.
    /// </summary>
    public static bool CheckIfVigorFit(int targetVigor, UIEventListener.VoidDelegate gotoUI)
    {
        targetVigor = System.Math.Abs(targetVigor);
        bool fit = PlayerPrefsBridge.Instance.Vigor >= targetVigor;
        if (!fit)
        {
            Instance.ShowWarningTips(LTLocalization.Get(928010132),
                                     LTLocalization.Get(928010133),
                                     LTLocalization.Get(928010134),
                                     LTLocalization.Get(928010015),
                                    gotoUI, Instance._OnCloseWarningTipsDelegate);
        }

        return fit;
    }

    /// <summary>
    /// Same check against TotalDiamond with its own dialog texts.
    /// </summary>
    public static bool CheckIfDiamondFit(int targetDiamond, UIEventListener.VoidDelegate gotoUI)
    {
        targetDiamond = System.Math.Abs(targetDiamond);
        bool fit = PlayerPrefsBridge.Instance.TotalDiamond >= targetDiamond;
        if (!fit)
        {
            Instance.ShowWarningTips(LTLocalization.Get(928020064), 
                                        LTLocalization.Get(928020065),
                                        LTLocalization.Get(928020066),
                                        LTLocalization.Get(928020063),
                                        gotoUI, Instance._OnCloseWarningTipsDelegate);
        }

        return fit;
    }

    /// <summary>
    /// Merges newly unlocked slots into the list stored for this position. A slot already there is
    /// logged and skipped, so each slot appears once. A new position stores the list from
    /// CheckIfLvUnlockSkillCard itself, a fresh list built on each call.
    /// </summary>
    public void AddLvUpHero(Hero hero, int heroPos, int oldLv, int newLv)
    {
        List<ReleaseCardType> lockList = CheckIfLvUnlockSkillCard(hero, oldLv, newLv);
        if (lockList != null)
        {
            if (mWaitFreeHeroDic == null)
            {
                mWaitFreeHeroDic = new Dictionary<int, List<ReleaseCardType>>();
            }
            if (mWaitFreeHeroDic.ContainsKey(heroPos))
            {
                List<ReleaseCardType> legacy = mWaitFreeHeroDic[heroPos];
                for (int i = 0; i < lockList.Count; i++)
                {
                    if (legacy.Contains(lockList[i]))
                    {
                        LogListener.LogError("要解锁的英雄解锁卡槽位置重复！");
                        continue;
                    }
                    legacy.Add(lockList[i]);
                }
                mWaitFreeHeroDic[heroPos] = legacy;
            }
            else
            {
                mWaitFreeHeroDic.Add(heroPos, lockList);
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes by the caller change the pending
    /// state.
    /// </summary>
    public List<ReleaseCardType> GetLvUpHero(int heroPos)
    {
        if (mWaitFreeHeroDic != null && mWaitFreeHeroDic.ContainsKey(heroPos))
        {
            return mWaitFreeHeroDic[heroPos];
        }
        return null;
    }

    /// <summary>
    /// Drops the position's pending slots; unknown positions are ignored.
    /// </summary>
    public void RemovedLvUpHero(int heroPos)
    {
        if (mWaitFreeHeroDic != null && mWaitFreeHeroDic.ContainsKey(heroPos))
        {
            mWaitFreeHeroDic.Remove(heroPos);
        }
    }

    public bool CheckIfLvFreeCard(Hero hero, string heroIcon, int lv, bool isShow = true)
    {
        // Scans Hero.SkillCardPoolLimit for an entry equal to lv and converts its position with
        // the same id formula as ReleaseCardType. The break leaves only the inner loop, so a later
        // match in another row overwrites an earlier one.
        int[][] freeArr = hero.SkillCardPoolLimit;
        ReleaseCardType releaseType = ReleaseCardType.None;
        for (int i = 0; i < freeArr.Length; i++)
        {
            for (int j = 0; j < freeArr[i].Length; j++)
            {
                if (freeArr[i][j] == lv)
                {
                    int index = 0;
                    if (i != 0)
                    {
                        index = i * 2 + 3 + j;
                    }
                    else
                    {
                        index = j;
                    }
                    releaseType = (ReleaseCardType)index;
                    break;
                }
            }
        }

        if (releaseType == ReleaseCardType.None)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Closes the unlock tips view and drops the reference so it is built fresh next time.
    /// </summary>
    private void _CloseUnlockSkillCardTips(GameObject obj)
    {
        if (mUnlockSkillCardTips != null)
        {
            mUnlockSkillCardTips.ClosedUI(0);
            mUnlockSkillCardTips = null;
        }
    }

    /// <summary>
    /// Finds slots whose unlock level lies in (oldlv, newlv]. With SkillCardPoolLimit
    /// {{1,3},{10,20},{30,40}}, oldlv 8 and newlv 25: the first pass keeps 10, 20, 30 and 40; the
    /// second drops 30 and 40; the result is [Pos1_0, Pos1_1]. When no slot qualifies the result is
    /// null, never an empty list.
    /// </summary>
    public List<ReleaseCardType> CheckIfLvUnlockSkillCard(Hero hero, int oldlv, int newlv)
    {
        List<Vector2> lockIndex = new List<Vector2>();
        int[][] lockArr = hero.SkillCardPoolLimit;
        for (int i = 0; i < lockArr.Length; i++)
        {
            for (int j = 0; j < lockArr[i].Length; j++)
            {
                if (oldlv < lockArr[i][j])
                {
                    lockIndex.Add(new Vector2(i, j));
                }
            }
        }

        if (lockIndex.Count > 0)
        {
            int x, y;
            // i only advances when nothing was removed, because RemoveAt shifts the next element
            // into the current index.
            for (int i = 0; i < lockIndex.Count; )
            {
                x = (int)lockIndex[i].x;
                y = (int)lockIndex[i].y;
                if (lockArr[x][y] > newlv)
                {
                    lockIndex.RemoveAt(i);
                    continue;
                }
                else
                {
                    ++i;
                }
            }

            if (lockIndex.Count <= 0)
            {
                return null;
            }
            else
            {
                int index = 0;
                List<ReleaseCardType> lockList = new List<ReleaseCardType>();
                for (int i = 0; i < lockIndex.Count; i++)
                {
                    x = (int)lockIndex[i].x;
                    y = (int)lockIndex[i].y;
                    if (x != 0)
                    {
                        // Row x and column y turn into an id: (2,1) gives 2*2+3+1 = 8, Pos2_1.
                        index = x * 2 + 3 + y;
                    }
                    else
                    {
                        index = y;
                    }
                    lockList.Add((ReleaseCardType)index);
                }
                return lockList;
            }
        }

        return null;
    }

    /// <summary>
    /// The view is spawned once and reused; OpenUI runs on every call with the new title and quit
    /// delegate.
    /// </summary>
    public UI_ChangeTeam_Logic OpenChangeTeamUI(string title, UIEventListener.VoidDelegate quitDelegate)
    {
        if (mChangeTeamLogic == null)
        {
            GameObject go = OpenUISync(UI_ChangeTeam, UI_Root);
            mChangeTeamLogic = go.AddComponent<UI_ChangeTeam_Logic>();
        }

        mChangeTeamLogic.OpenUI(title, quitDelegate);

        return mChangeTeamLogic;
    }

    /// <summary>
    /// With isId the team comes back as hero indices, otherwise as positions; null when the team
    /// screen is not open.
    /// </summary>
    public int[] GetTeam(bool isId)
    {
        if (mChangeTeamLogic != null)
        {
            return isId ? mChangeTeamLogic.GetTeamByIdx() : mChangeTeamLogic.GetTeamByPos();
        }
        return null;
    }

    /// <summary>
    /// Closes through CloseUI and drops the reference so the next OpenChangeTeamUI spawns a new
    /// view.
    /// </summary>
    public void CloseChangeTeamUI(GameObject btn)
    {
        if (mChangeTeamLogic != null)
        {
            mChangeTeamLogic.CloseUI();
            mChangeTeamLogic = null;
        }
    }

    /// <summary>
    /// Cached logic components for the team, hero detail and heirloom screens; each is null while
    /// the screen is closed.
    /// </summary>
    private UI_ChangeTeam_Logic mChangeTeamLogic;

    private UI_FightHeroDetail_Logic mFightHeroLogic;

    /// <summary>
    /// The model is refreshed before opening because OpenUI needs the sprite taken from it. If no
    /// sprite comes back, the view is returned without being opened.
    /// </summary>
    public UI_FightHeroDetail_Logic OpenFightHeroDetailUI(Hero mHero, UIEventListener.VoidDelegate quitDelegate)
    {
        if (mFightHeroLogic == null)
        {
            GameObject go = OpenUISync(UI_FightHeroDetail, UI_Root);
            mFightHeroLogic = go.AddComponent<UI_FightHeroDetail_Logic>();
        }
        if (mFightHeroLogic == null)
        {
            LogListener.LogError("go.AddComponent<UI_FightHeroDetail_Logic>()失败");
            return null;
        }
        mFightHeroLogic.RefeshHeroModel(mHero);
        TSprite hero = mFightHeroLogic.GetHeroTSprit();
        if (hero != null)
        {
            mFightHeroLogic.OpenUI(hero, quitDelegate);
        }

        return mFightHeroLogic;
    }

    /// <summary>
    /// Opens straight from an existing sprite, with no model refresh.
    /// </summary>
    public UI_FightHeroDetail_Logic OpenFightHeroDetailUI(TSprite mHero, UIEventListener.VoidDelegate quitDelegate)
    {
        if (mFightHeroLogic == null)
        {
            GameObject go = OpenUISync(UI_FightHeroDetail, UI_Root);
            mFightHeroLogic = go.AddComponent<UI_FightHeroDetail_Logic>();
        }

        mFightHeroLogic.OpenUI(mHero, quitDelegate);

        return mFightHeroLogic;
    }

    private UI_ChangeHeirloom_Logic mChangeHeirloom;

    /// <summary>
    /// Each call passes the current heirloom queue, slot lock states and the slot-unlock handler
    /// from PlayerPrefsBridge, so the screen shows live values even when reused.
    /// </summary>
    public UI_ChangeHeirloom_Logic OpenChooseHeirloomUI(UIEventListener.VoidDelegate onEnsureHeirloom, UIEventListener.VoidDelegate onCloseHeirloom)
    {
        if (mChangeHeirloom == null)
        {
            GameObject go = Instance.OpenUISync(UI_ChangeHeirloom, UI_Root);
            if (go != null)
            {
                mChangeHeirloom = go.AddComponent<UI_ChangeHeirloom_Logic>();
            }
        }

        mChangeHeirloom.OpenUI(PlayerPrefsBridge.Instance.HeirloomSkillQueue, PlayerPrefsBridge.Instance.HeirloomPosLockState, onCloseHeirloom, onEnsureHeirloom, _FreeHeirloomPos);

        return mChangeHeirloom;
    }

    public int[] GetHeirloomIdx()
    {
        if (mChangeHeirloom != null)
        {
            return mChangeHeirloom.SelectedIdx;
        }
        return null;
    }

    public void CloseChangeHeirloomUI(GameObject btn)
    {
        if (mChangeHeirloom != null)
        {
            mChangeHeirloom.CloseUI();
            mChangeHeirloom = null;
        }
    }

    /// <summary>
    /// Unlocking is allowed once the main chapter reaches the configured chapter. The cost index is
    /// the current queue count, clamped to the last entry: with costs {100,200,500}, a queue count
    /// of 1 costs 200 and a count of 5 costs 500. Below that chapter only a system tip is shown.
    /// </summary>
    private void _FreeHeirloomPos(GameObject btn)
    {
        if (PlayerPrefsBridge.Instance.MainChapterIdx >= GameSetting.Instance.HeirloomUnlockChapter)
        {
            int cost = 0;
            if (GameSetting.Instance.HeirloomUnlockCost.Length > 0)
            {
                int index = Math.Min(GameSetting.Instance.HeirloomUnlockCost.Length - 1, PlayerPrefsBridge.Instance.HeirloomQueueCount);
                cost = Mathf.Abs(GameSetting.Instance.HeirloomUnlockCost[index]);
            }
            else
            {
                LogListener.LogError("GameSetting.Instance.HeirloomUnlockCost.Length = 0");
            }

            string confirmTitle = LTLocalization.Get(928090019);
            string warningInfo = LTLocalization.Get(928090020, cost);
            string confirm = LTLocalization.Get(928010033);
            string cancel = LTLocalization.Get(928010015);
            // Uses the tips overload with an empty tips line, so the dialog text ends in "\r\n".
            Instance.ShowWarningTips(
                confirmTitle,
                warningInfo,
                string.Empty,
                confirm,
                cancel,
                C2S_FreeHeirloomPos,
                Instance._OnCloseWarningTipsDelegate);
        }
        else       // 未解锁
        {
            string tip = LTLocalization.Get(928010021);
            Instance.ShowSystemTips(Vector3.zero, tip, null, false);
        }
    }

    /// <summary>
    /// Recomputes the cost with the same clamp at confirm time, from the queue count at that
    /// moment.
    /// </summary>
    private void C2S_FreeHeirloomPos(GameObject btn)
    {
        int index = Math.Min(GameSetting.Instance.HeirloomUnlockCost.Length - 1, PlayerPrefsBridge.Instance.HeirloomQueueCount);
        int cost = Mathf.Abs(GameSetting.Instance.HeirloomUnlockCost[index]);

        // 检测金币是否充足
        UIEventListener.VoidDelegate gotoBuyGold = null;
        // The buy-gold shortcut depends on which app is running; with neither GameApp nor WorldApp
        // it stays null.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            gotoBuyGold = (SceneBridge.Instance.BaseApp as GameApp).GotoBuyGold;
        }
        else if (SceneBridge.Instance.BaseApp is WorldApp)
        {
            gotoBuyGold = (SceneBridge.Instance.BaseApp as WorldApp).GotoBuyGold;
        }
        // On success the confirm dialog is closed before sending. On failure CheckIfGoldFit reuses
        // the same dialog, replacing this prompt with the shortage warning.
        if (CheckIfGoldFit(cost, gotoBuyGold))
        {
            Instance._OnCloseWarningTipsDelegate(btn);

            // Sends the unlock request and raises the message blocker, which closes itself after
            // its default two seconds.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AddHeirloomQueue());
            Instance.SetMsgColliderState(true);
        }
    }

    /// <summary>
    /// Only acts while the heirloom picker is open. Marks slot count − 1 as unlocked in the picker
    /// and refreshes the top bar.
    /// </summary>
    public void RefreshHeirloomQueue()
    {
        if (mChangeHeirloom != null)
        {
            mChangeHeirloom.SetFightUnlock(PlayerPrefsBridge.Instance.HeirloomQueueCount - 1);
            TopController.UpdatePlayerInfo();
        }
    }

    private UI_GetTips_Logic mGetTipsView;
    private UI_GoodsTips_View mGoodsTipsView;

    /// <summary>
    /// Returns early for an element that carries no goods info; objects without UI_Goods_Element go
    /// on to the tips. Hiding closes both the system tips and this view.
    /// </summary>
    public void ShowGoodsInfo(GameObject obj, bool state)
    {
        if (state)
        {
            UI_Goods_Element goods= obj.GetComponent<UI_Goods_Element>();
            if (goods != null && goods.GoodsInfo == null)
            {  
                return;
            }

            if (mGetTipsView == null)
            {
                GameObject go = Instance.OpenUISync(UI_GetTips, UI_Root);
                if (go != null)
                {
                    mGetTipsView = go.AddComponent<UI_GetTips_Logic>();
                    mGetTipsView.OpenUI(null);
                    mGetTipsView.ShowGoodsInfoTips(obj);
                }
            }
            else
            {
                mGetTipsView.OpenUI(null);
                mGetTipsView.ShowGoodsInfoTips(obj);
            }
        }
        else
        {
            Instance.CloseSystemTips();
            CloseGetTipsUI();
        }
    }

    public void CloseGetTipsUI()
    {
        if (mGetTipsView != null)
        {
            mGetTipsView.CloseUI(0);
            mGetTipsView = null;
        }
    }

    /// <summary>
    /// Hiding only calls CloseTips and keeps the cached view, so the next show reuses it.
    /// </summary>
    public void ShowGoodsTips(GameObject btn, bool state)
    {
        if (state)
        {
            ShowGoodsTips(btn);
        }
        else
        {
            if (mGoodsTipsView != null)
            {
                mGoodsTipsView.CloseTips();
            }
        }
    }

    /// <summary>
    /// The view comes from GetComponent, not AddComponent, so the prefab must already carry
    /// UI_GoodsTips_View. Objects without goods info return null without showing anything.
    /// </summary>
    public UI_GoodsTips_View ShowGoodsTips(GameObject btn)
    {
        UI_Goods_Element goods = btn.GetComponent<UI_Goods_Element>();
        if (goods == null || goods.GoodsInfo == null)
        {
            return null;
        }

        if (mGoodsTipsView == null)
        {
            GameObject go = Instance.OpenUISync(UI_GoodsTips, UI_Root);
            if (go != null)
            {
                mGoodsTipsView = go.GetComponent<UI_GoodsTips_View>();
                mGoodsTipsView.SetValue(goods);
            }
        }
        else
        {
            mGoodsTipsView.SetValue(goods);
        }

        return mGoodsTipsView;
    }

    private UI_RewardTips_Logic mRewardTips;

    /// <summary>
    /// Without a close delegate, CloseRewardTips is used. The view is reopened with the new goods
    /// on every call, and the top bar's player info is refreshed.
    /// </summary>
    public UI_RewardTips_Logic ShowRewardTips(int[,] goods, UIEventListener.VoidDelegate closeDelegate = null)
    {
        if (closeDelegate == null)
        {
            closeDelegate = CloseRewardTips;
        }

        if (mRewardTips == null)
        {
            GameObject go = Instance.OpenUISync(UI_RewardTips, UI_Root);
            if (go != null)
            {
                mRewardTips = go.AddComponent<UI_RewardTips_Logic>();
            }
            else
            {
                LogListener.LogError("打开UI_RewardTips出错！");
                return null;
            }
        }

        mRewardTips.OpenUI(goods, closeDelegate);
        Instance.TopController.UpdatePlayerInfo();

        return mRewardTips;
    }

    /// <summary>
    /// Converts the chest's loot into [idx, amount] rows for the grid overload.
    /// </summary>
    public UI_RewardTips_Logic ShowRewardTips(Chest mChest, UIEventListener.VoidDelegate closeDelegate = null)
    {
        int[,] goods = new int[mChest.Loots.Length, 2];
        for (int i = 0; i < mChest.Loots.Length; i++)
        {
            goods[i, 0] = mChest.Loots[i].Idx;
            goods[i, 1] = mChest.Loots[i].Amount;
        }

        return ShowRewardTips(goods, closeDelegate);
    }

    /// <summary>
    /// Rows past the end of amount stay {0,0}: three ids with two amounts leave the third row as
    /// zeros.
    /// </summary>
    public UI_RewardTips_Logic ShowRewardTips(int[] idx, int[] amount, UIEventListener.VoidDelegate closeDelegate = null)
    {
        int[,] goods = new int[idx.Length, 2];
        for (int i = 0; i < idx.Length; i++)
        {
            if (i < amount.Length)
            {
                goods[i, 0] = idx[i];
                goods[i, 1] = amount[i];
            }
        }

        return ShowRewardTips(goods, closeDelegate);
    }

    /// <summary>
    /// Closes through the view's own Close and drops the reference.
    /// </summary>
    public void CloseRewardTips(GameObject btn)
    {
        if (mRewardTips != null)
        {
            mRewardTips.Close(btn);
            mRewardTips = null;
        }
    }

    /// <summary>
    /// Unlike the popups, each call spawns a new element. The component is added when the prefab
    /// lacks it, and the element is reparented with unit scale at the local origin.
    /// </summary>
    public UI_Hero_Element_Logic CreateHeroElement(Transform parent)
    {
        UI_Hero_Element_Logic go = null;
        GameObject obj = OpenUISync(UI_HeroElement, parent);
        if (obj != null)
        {
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            go = obj.GetComponent<UI_Hero_Element_Logic>();
            if (go == null)
            {
                go = obj.AddComponent<UI_Hero_Element_Logic>();
            }
        }

        return go;
    }

    /// <summary>
    /// Same pattern as CreateHeroElement for the heirloom fight element.
    /// </summary>
    public UI_heirloomFightElement_Logic CreateHeirloomFightElement(Transform parent)
    {
        UI_heirloomFightElement_Logic go = null;
        GameObject obj = OpenUISync(UI_HeirloomFightElement, parent);
        if (obj != null)
        {
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            go = obj.GetComponent<UI_heirloomFightElement_Logic>();
            if (go == null)
            {
                go = obj.AddComponent<UI_heirloomFightElement_Logic>();
            }
        }

        return go;
    }

    /// <summary>
    /// Reuses existing children for the first goodsCount slots and clones child 0 for the rest;
    /// surplus children are left in place. An empty parent first gets a spawned element, which
    /// becomes child 0 and is reused at i = 0. A parent with one child and goodsCount 3 yields that
    /// child plus two clones.
    /// </summary>
    public List<UI_Goods_Element> CreateGoodsElementList(Transform parent, int goodsCount = 3, float scale = 1.0f)
    {
        List<UI_Goods_Element> list = new List<UI_Goods_Element>();
        UI_Goods_Element origin = null;
        if (parent.childCount <= 0)
        {
            origin = CreateGoodsElement(parent, scale);
        }
        else
        {
            origin = parent.GetChild(0).GetComponent<UI_Goods_Element>();
        }

        UI_Goods_Element goods = null;
        for (int i = 0; i < goodsCount; i++)
        {
            if (parent.childCount > i)
            {
                goods = parent.GetChild(i).GetComponent<UI_Goods_Element>();
            }
            else if (origin != null)
            {
                GameObject go = GameObject.Instantiate(origin.gameObject) as GameObject;
                go.transform.parent = parent;
                go.transform.localScale = Vector3.one * scale;
                go.transform.localPosition = Vector3.zero;
                goods = go.GetComponent<UI_Goods_Element>();
            }

            if (goods != null)
            {
                list.Add(goods);
            }
        }

        return list;
    }

    /// <summary>
    /// Transform setup happens only when the component is found; otherwise null is returned and the
    /// spawned object keeps the placement OpenUISync gave it.
    /// </summary>
    public UI_Goods_Element CreateGoodsElement(Transform parent, float scale = 1.0f)
    {
        UI_Goods_Element go = null;
        GameObject obj = OpenUISync(UI_GoodsElement, parent);
        if (obj != null)
        {
            go = obj.GetComponent<UI_Goods_Element>();
            if (go != null)
            {
                go.transform.parent = parent;
                go.transform.localScale = Vector3.one * scale;
                go.transform.localPosition = Vector3.zero;
            }
        }

        return go;
    }

    /// <summary>
    /// One halo per buff id, filled from SpecialHaloSkillFetcher; only the first halo shows its
    /// background. A UIGrid on the parent is then repositioned.
    /// </summary>
    public void CreateSpecialBuff(int[] buffs, Transform parent, int scale = 1)
    {
        if (buffs == null || buffs.Length <= 0)
        {
            return;
        }

        SpecialHaloSkill sSkill;
        List<UI_SpecialHalo_Element> halos = CreateSpecialHaloElementList(parent, buffs.Length, scale);
        for (int i = 0; i < halos.Count; i++)
        {
            sSkill = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(buffs[i]);
            halos[i].SetValue(sSkill);
            if (halos[i].Bg != null)
            {
                if (i == 0)
                {
                    halos[i].Bg.gameObject.SetActive(true);
                }
                else
                {
                    halos[i].Bg.gameObject.SetActive(false);
                }
            }
        }
        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Same reuse-or-clone scheme as the goods list; scale is applied to every entry, reused ones
    /// included, while only clones get their position reset.
    /// </summary>
    private List<UI_SpecialHalo_Element> CreateSpecialHaloElementList(Transform parent, int count, float scale = 1.0f)
    {
        List<UI_SpecialHalo_Element> list = new List<UI_SpecialHalo_Element>();
        UI_SpecialHalo_Element origin = null;
        if (parent.childCount <= 0)
        {
            GameObject obj = Instance.OpenUISync(UI_SpecialHalo, parent);
            if (obj != null)
            {
                origin = obj.GetComponent<UI_SpecialHalo_Element>();
            }
        }
        else
        {
            origin = parent.GetChild(0).GetComponent<UI_SpecialHalo_Element>();
            if (origin == null)
            {
                LogListener.LogError("GetComponent<UI_SpecialHalo_Element>()错误");
                return list;
            }
        }

        UI_SpecialHalo_Element halo = null;
        for (int i = 0; i < count; i++)
        {
            GameObject go = null;
            if (parent.childCount <= i)
            {
                go = GameObject.Instantiate(origin.gameObject) as GameObject;
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
            }
            else
            {
                go = parent.GetChild(i).gameObject;
            }

            go.transform.localScale = Vector3.one * scale;
            halo = go.GetComponent<UI_SpecialHalo_Element>();
            list.Add(halo);
        }

        return list;
    }

    /// <summary>
    /// The end callback fires at once with null when a dialogue is already showing, the id is ≤ 0
    /// or the spawn fails. While DialogueUI is non-null every new request is refused this way.
    /// </summary>
    public void OpenDialogueUI(int conversationID, UIEventListener.VoidDelegate endCallBack = null, bool autoPlay = false, bool showSkip = false)
    {
        if (DialogueUI != null)
        {
            LogListener.Log("上个对话还未结束");
            if (endCallBack != null)
            {
                endCallBack(null);
            }
            return;
        }

        if (conversationID <= 0)
        {
            if (endCallBack != null)
            {
                endCallBack(null);
            }
            return;
        }

        GameObject go = OpenUISync(UI_Dialogue, UI_Root);
        if (go != null)
        {
            DialogueUI = go.AddComponent<UI_Dialogue_Logic>();
            DialogueUI.OpenUI(conversationID, endCallBack, autoPlay, showSkip);
        }
        else
        {
            if (endCallBack != null)
            {
                endCallBack(null);
            }
        }
    }

    /// <summary>
    /// Returns the prefab's own component without adding one, so null means the prefab lacks
    /// UI_HeroNameTag_Element.
    /// </summary>
    public UI_HeroNameTag_Element CreateHeroNameTagElement(Transform parent)
    {
        UI_HeroNameTag_Element go = null;
        GameObject obj = OpenUISync(UI_HeroNameTagElement, parent);
        if (obj != null)
        {
            go = obj.GetComponent<UI_HeroNameTag_Element>();
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }

        return go;
    }

    /// <summary>
    /// Same pattern for the fight-point element.
    /// </summary>
    public UI_HeroFightPoint_Element CreateHeroFightPointElement(Transform parent)
    {
        UI_HeroFightPoint_Element go = null;
        GameObject obj = OpenUISync(UI_HeroFightPointElement, parent);
        if (obj != null)
        {
            go = obj.GetComponent<UI_HeroFightPoint_Element>();
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }

        return go;
    }

    /// <summary>
    /// Same pattern for the building level info element.
    /// </summary>
    public UI_BuildingLvInfo_Element CreateBuildingLvInfoElement(Transform parent)
    {
        UI_BuildingLvInfo_Element go = null;
        GameObject obj = OpenUISync(UI_BuildingLvInfoElement, parent);
        if (obj != null)
        {
            go = obj.GetComponent<UI_BuildingLvInfo_Element>();
            obj.transform.parent = parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }

        return go;
    }

    /// <summary>
    /// The button is unlocked only when the main chapter is strictly greater than the configured
    /// value. Without a BoxCollider nothing is changed. Locked buttons are greyed and their click
    /// shows a notice instead of quitting.
    /// </summary>
    public void SetCloseQuit(GameObject quit, UIEventListener.VoidDelegate quitMap)
    {
        bool isUnlockChapterDelegate = PlayerPrefsBridge.Instance.MainChapterIdx > GameSetting.Instance.UnlockQuitBtn;
        BoxCollider collider = quit.GetComponent<BoxCollider>();
        if (collider != null)
        {
            if (isUnlockChapterDelegate)
            {
                ActiveBtn(quit, false, Color.white);
                UIEventListener.Get(quit).onClick = quitMap;
            }
            else
            {
                DeactiveBtn(quit, false, Color.white);
                UIEventListener.Get(quit).onClick = _QuitNotification;
            }
        }
    }

    private void _QuitNotification(GameObject btn)
    {
        string notification = LTLocalization.Get(928130008);
        ShowSystemTips(Vector3.zero, notification, null, false);
    }

    private UI_TokenTips_Logic mTokenTipsUI;

    /// <summary>
    /// Get mode opens the get view and tells the SDK bridge when there is one. Set mode opens the
    /// set view with _OnSetToken as its confirm step. Without a close delegate, CloseTokenTipsUI is
    /// used.
    /// </summary>
    public void OpenTokenTipsUI(bool isGetToken, UIEventListener.VoidDelegate closeDelegate)
    {
        if (closeDelegate == null)
        {
            closeDelegate = CloseTokenTipsUI;
        }
        if (mTokenTipsUI == null)
        {
            GameObject go = OpenUISync(UI_TokenTips, UI_Root);
            mTokenTipsUI = go.AddComponent<UI_TokenTips_Logic>();
        }
        if (isGetToken)
        {
            mTokenTipsUI.OpenGetUI(closeDelegate);
            if (AppBridge.Instance.SDKBridge != null)
            {
                AppBridge.Instance.SDKBridge.OnGetToken();
            }
        }
        else
        {
            mTokenTipsUI.OpenSetUI(closeDelegate, _OnSetToken);
        }
    }

    /// <summary>
    /// Uses the tips overload, so info1 and info2 are joined by "\r\n" in the dialog body.
    /// </summary>
    private void _OnSetToken(GameObject btn)
    {
        string title = LTLocalization.Get(920030039);
        string info1 = LTLocalization.Get(920030040);
        string info2 = LTLocalization.Get(920030041);
        Instance.ShowWarningTips(title, info1, info2, LTLocalization.Get(928010033), LTLocalization.Get(928020063),
            _OpenChangeAccountTips, Instance._OnCloseWarningTipsDelegate);
    }

    /// <summary>
    /// Closes the confirm dialog first, then hands the token from the tips view to the SDK bridge.
    /// </summary>
    private void _OpenChangeAccountTips(GameObject btn)
    {
        Instance._OnCloseWarningTipsDelegate(btn);

        string id = mTokenTipsUI.Token;

        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.OnChangeAccount(id);
        }
    }

    /// <summary>
    /// Stores the token only while the token view is open; otherwise it is dropped.
    /// </summary>
    public void SetTokenId(string token)
    {
        if (mTokenTipsUI != null)
        {
            mTokenTipsUI.Token = token;
        }
    }

    /// <summary>
    /// Closes through CloseUI and drops the reference.
    /// </summary>
    public void CloseTokenTipsUI(GameObject btn)
    {
        if (mTokenTipsUI != null)
        {
            mTokenTipsUI.CloseUI();
            mTokenTipsUI = null;
        }
    }

    /// <summary>
    /// Null until Awake has run.
    /// </summary>
    public static GUIBridge Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Closing the chest screen here does not go through _OnCloseChestUI, so queued chests are
    /// discarded without being opened. The hero chest callback is cleared rather than called.
    /// </summary>
    private void OnDestroy()
    {
        mWaitFreeHeroDic = null;
        mGetChestHeroCallBack = null;
        if (mChestList != null)
        {
            mChestList.Clear();
            mChestList = null;
        }

        if (mChestRewardUI != null)
        {
            mChestRewardUI.ClosedUI(0);
            mChestRewardUI = null;
        }

        if (mRollNotificationView != null)
        {
            mRollNotificationView.ClosedUI(0);
            mRollNotificationView = null;
        }

        if (mWaitChest != null)
        {
            mWaitChest.Clear();
            mWaitChest = null;
        }

        if (mOpenUIList != null)
        {
            mOpenUIList.Clear();
        }

        CloseGetTipsUI();
    }

    #region 网络状态码处理
    /// <summary>
    /// Only codes above the OK code are shown. The status code itself is the localization key,
    /// formatted with args.
    /// </summary>
    public static void ShowSystemTipsWithNetStatusCode(int statusCode, params object[] args)
    {
        if (statusCode > StatusMessageHandlerAdapter.Instance.Status_Code_OK)
        {
            string text = LTLocalization.Get(statusCode, args);
            Instance.ShowSystemTips(Vector3.zero, text, UI_Root);
        }
    }

    /// <summary>
    /// Routes unhandled server warnings and errors to the two default handlers below.
    /// </summary>
    private void RegisterStatusCodeHandlers()
    {
        StatusMessageHandlerAdapter.Instance.RegisterDefaultHandler(DefaultWarningHandler, DefaultErrorHandler);
    }

    /// <summary>
    /// The full-screen blocker is closed before the tip so the player can interact again.
    /// </summary>
    private void DefaultWarningHandler(int statusCode)
    {
        string errormsg = LTLocalization.Get(statusCode);
        Debug.Log("收到服务器提示" + statusCode + "errorText:" + errormsg);
        CloseFullScreenCollider();
        ShowSystemTips(Vector3.zero, errormsg, UI_Root);
    }

    /// <summary>
    /// 默认的错误处理
    /// </summary>
    public void DefaultErrorHandler(int statusCode)
    {
        HideWaitingBar();
        CloseFullScreenCollider();
        string errormsg = LTLocalization.Get(statusCode);
        string detailedInfo = LTLocalization.Get(920030044);
        AppBridge.Instance.OnConfirmDisconnect(errormsg, detailedInfo);
    }

    /// <summary>
    /// 打开全屏碰撞
    /// </summary>
    public void OpenFullScreenCollider()
    {
        // Unlike SetMsgColliderState(true), no close timer is scheduled here, though one still
        // pending from an earlier call will close it.
        if (mUIMsgCollider != null)
        {
            mUIMsgCollider.SetActive(true);
        }
    }

    public void CloseFullScreenCollider()
    {
        if (mUIMsgCollider != null)
        {
            mUIMsgCollider.SetActive(false);
        }
    }

    #endregion // 网络状态码处理
}
