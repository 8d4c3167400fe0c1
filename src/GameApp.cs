/*
 * Runs the lobby (main city) scene: it turns scene clicks, lobby icons and top-bar buttons into
 * the opening and closing of feature views, and handles the server replies those views wait for.
 * Awake registers a handler per module message number and builds a tip text per LobbyFunction.
 * OnLevelLoaded binds scene objects, creates the feature controllers, opens the main view and then
 * routes the player through CheckPlayerState. Most features follow one cycle: CloseActiveUI and
 * HideLobbyUI, open a view and keep its logic in a field; the close callback closes it, nulls the
 * field and calls ShowLobbyUI. A request sets GUIBridge.SetMsgColliderState(true) to block input,
 * and the matching S2C handler clears it after parsing the reply.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using ElvaZoEngine.Net;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using Heirloom = WelbeDex.Classes.DataDesc.Serialize.Heirloom;
using Goods = WelbeDex.Classes.DataDesc.Serialize.Goods;
using Hero = WelbeDex.Classes.DataDesc.Serialize.Hero;
using Task = WelbeDex.Classes.DataDesc.Serialize.Task;
using WelbeDex.Classes.Utils;

/// <summary>
/// Lobby controller component; it holds one field per open view or controller, and every open/close
/// pair below keeps that field in step with what is on screen.
/// </summary>
public class GameApp : BaseApp
{
	/// <summary>
	/// Each value is also the goods id of an heirloom: Awake looks the same number up with
	/// GetGoodsCopy and JudgeFunctionUnlock tests ownership with GetHeirloomById, so a function
	/// counts as unlocked exactly when that heirloom is owned (three members are exempt). A new
	/// member gets a tip entry and appears in GetUnlockFuncList automatically.
	/// </summary>
	public enum LobbyFunction
	{
		Conversine = 130130011,
		DrawCard = 130130021,
		HeroLvUp = 130130003,
		HeroQualityUp = 130130005,
		Kitchen = 130130061,
		KitchenList = 130130007,
		Dungeons = 130130081,
		EquipLvUp = 130130009,
		EndlessTowar = 130130111,
		Smithy = 130130121,
		PVP = 130130131,
		Champions = 130130014,
		Building = 130130151,
		Guild = 130130181
    }
	
	/// <summary>
	/// CheckInfoTips walks these values by incrementing from DailyTask up to Mail, so declaration
	/// order matters and a member added after Mail would never be checked.
	/// </summary>
	public enum RedStateType
	{
		DailyTask,
		Activity,
		SevenDay,
		Bot,
		Hero,
		DrawCard,
		Kitchen,
		EndlessTower,
		Offshoot,
		Achievement,
		Building,
        Mail,
	}
	
	public WelbeDex.Classes.DataDesc.Guilds.GuildMember.GuildMemberType PlayerPost;

	/// <summary>
	/// Millisecond time of the last scene click whose ray hit a collider; FixedUpdate ignores
	/// clicks until 500 ms after it.
	/// </summary>
	private long mLastClickTime = 0;
	/// <summary>
	/// Set only when the loaded scene has a "Whole_Scene" object; it supplies the building objects
	/// and the camera anchors, and SwichCamera does nothing while it is null.
	/// </summary>
	private WorldTreeInfo mWorldTreeInfo;
	private Camera mMainCamera;
	private UI_Main_Logic mMainView;
	/// <summary>
	/// Delegate chosen by FocusOnBuilding for the clicked building; it is overwritten at the start
	/// of each call and invoked at once at the end.
	/// </summary>
	private UIEventListener.VoidDelegate mMoveCallBack;
	private UI_PlayerIcon_Logic mPlayerIconLogic;
	private UI_Storage_Logic mStorageView;
	private UI_Heirloom_Logic mHeirloomView;
	private UI_PlayerInfo_Logic mPlayerInfoView;
	private UI_Mail_Logic mMailLogic;
	private UI_ChangeHeirloom_Logic mChangeHeirloom;
	private UI_BuyGold_Logic mBuyGoldView;
	private UI_VIPView mVIPView;
	private UI_RechargeShop_Logic mRechargeShopView;
	private UI_ChestShop_Logic mChestShop;
	private UI_ChestShopJapan_Logic mChestShopJapan;
	private List<Hero> playerHeros;
	private UI_GetTips_Logic mGetTipsView;
	private UI_ChooseEvent_Logic mChooseEventView;
	private UI_Setting_Logic mSettingView;
	private UI_LegalTreaty_Logic mLegalTreatyView;
	private UI_PlayerHelp_Logic mHelpView;
	private UI_DailyTask_Logic mDailyTaskView;
	private UI_GameTips_Logic mPressTips;
	private UI_Login_Logic mLoginView;
	private UI_HeirloomEvent_Logic mHeirloomEventView;
	private UI_RecruitHero_Logic mGetHeroView;
	private UI_GuildChat_Logic mGuildChat;
	private UI_ActivitiesList_Logic mActivListUI;
	private LobbyInfo mLobbyInfo;
	public bool IsOpenTaskUI = false;
	/// <summary>
	/// Chat channel used for the last-chat line on the main view; taken from ChatUIBridge on load
	/// and forced to GuildChat when chat is opened from inside the guild UI.
	/// </summary>
	private UI_GuildChat_Logic.ChatType mChatType;
	private PVPUIController mPVPUIController;
	private GuildController mGuildController;
	private BuildingUIController mBuildingUIController;
	private AcyivityUIController mAcyivityUIController;
	private KicthenNewUIController mKicthenUIController;
	private EndlessTowerUIController mEndlessTowerUIController;
	private HeroQualityUpUIController mHeroQualityUpUIController;
	private OnHookUIController mOnHookUIController;
	private HeroTrainingUIController mHeroTrainingUIController;
	private DuobaoUIController mDuobaoUIController;
	private FriendUIController mFriendUIController;
	private UI_BossFight_Logic mBossFightUI;
	/// <summary>
	/// Highest boss HP seen in any BossActivityInfo reply while this component lives; it is passed
	/// as the bar maximum, so later, lower HP values show as a partly emptied bar.
	/// </summary>
	private int bossMaxHp = 0;
	

	/// <summary>
	/// Starts at 1 and nothing in this class assigns it; only the GuildLevel property reads it.
	/// </summary>
	private int mGuildLevel = 1;
	/// <summary>
	/// Whether the last BoxCardInfo request came from the button named "RefeshBox"; a request with
	/// a null button keeps the previous value, and the reply passes it back to the shop view.
	/// </summary>
	private bool mBoxIsRefesh = false;
	public bool GuildRedState = true;

	/// <summary>
	/// Names of the scene building objects, copied from WorldTreeInfo in OnLevelLoaded;
	/// FocusOnBuilding compares clicked object names against them alongside fixed aliases such as
	/// "Card" or "Kitchen".
	/// </summary>
	private string DrawcardHouseName = string.Empty;
	private string KitchenHouseName = string.Empty;
	private string SmithyHouseName = string.Empty;
	private string PVPHouseName = string.Empty;
	private string HeroBagHouseName = string.Empty;
	private string UnionHouseName = string.Empty;
	private string AdventureHouseName = string.Empty;
	/// <summary>
	/// One tip text per LobbyFunction, wrapped in an NGUI color tag and filled once in Awake; the
	/// locked-feature warnings index it directly, which works because Awake adds a key for every
	/// member.
	/// </summary>
	public Dictionary<LobbyFunction, string> HeirloomTipList = new Dictionary<LobbyFunction, string> ();
	public int GuildLevel{get{return mGuildLevel;}}
	
	/// <summary>
	/// Ids of BuyGold config rows; their order sets both the list order shown in the buy-gold UI
	/// and the priority in which S2C_BuyGold picks matching results.
	/// </summary>
	private int[] mBuyGoldResultIdx = new int[]{221900001,221900002,221900003,221900004,221900005,221900006,221900007,221900008,221900009,221900010,221900011,221900012,221900013,221900014,221900015,221900016,221900017,221900018};
	
    /// <summary>
    /// Runs once when the component starts, before any request is sent, so every reply handler
    /// below is already registered when the first C2S call goes out.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Each call binds one module message number to the method that parses that reply; the
        // request methods rely on the pairing (for example message 42 is read by S2C_BuyGold).
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 9, SC_SetDispTitleMessage);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 71, S2C_SetPlayerIcon);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 154, S2C_DayliTaskInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 30, S2C_EveryDayTaskReward);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 39, S2C_ReceiveGuideTask);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 46, S2C_ChapterInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 41, S2C_ReceiveWorldVigor);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 42, S2C_BuyGold);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 153, S2C_BuyGoldInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 74, S2C_BuyChest);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 151, S2C_BoxCardInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 152, S2C_BuyBoxCard);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 149, S2C_EnterActivityDungeons);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 147, S2C_BossActivityInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 148, S2C_BossActivityRanks);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 8, S2C_Rebirth);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 97, S2C_ReceiveOnlineChest);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Module, 155, S2C_RechargeShopInfo);

        // Builds the tip for every lobby function from the matching heirloom's Description3; when
        // the goods lookup returns null a fixed fallback text is stored, so the dictionary never
        // lacks a key.
        foreach (LobbyFunction item in Enum.GetValues(typeof(LobbyFunction)))
        {
            Heirloom heirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy((int)item);
            if(heirloom != null)
                HeirloomTipList.Add(item, "[ff0000]" + heirloom.Description3 + "[-]");
            else
                HeirloomTipList.Add(item, "[ff0000]未找到对应秘宝！[-]");
        }

        // Mail count changes reach _OnChangeMailNumberDelegate, which refreshes the mail badge;
        // the delegate is set before the mail app is initialised.
        CommonMailApp.Instance.SetMailIconDelegates(_OnChangeMailNumberDelegate);
        CommonMailApp.Instance.Init();

        // Opens the shared top bar with callbacks for player info, buying vigor, icon clicks, the
        // shop and key-info presses; the two nulls leave those slots without a handler.
        GUIBridge.Instance.OpenTopView(_OnShowPlayerInfoDelegate, _OnBuyVigorDelegate, MainIconDelegate, _OnOpenShopDelegate, null, null, OnPressKeyInfo);
    }
	
	/// <summary>
	/// Called after the lobby scene loads; the order matters: scene names and camera first, then
	/// controllers, then the main view and red dots, and routing last.
	/// </summary>
	public override void OnLevelLoaded(GameObject root, IPacket packet)
	{
		mMainCamera = Camera.main;

		// The scene object is optional; without it the house names keep their start values and
		// camera switching stays inert.
		GameObject wholeScene = GameObject.Find("Whole_Scene");
		//WorldTreeInfo信息  只在Lobby中使用
		if(wholeScene != null)
		{
			mWorldTreeInfo = wholeScene.GetComponent<WorldTreeInfo>();
			
			// Every house reference on WorldTreeInfo must be assigned, because each name is read
			// without a null check.
			DrawcardHouseName = mWorldTreeInfo.DrawcardHouse.name;
			KitchenHouseName = mWorldTreeInfo.KitchenHouse.name;
			SmithyHouseName = mWorldTreeInfo.SmithyHouse.name;
			PVPHouseName = mWorldTreeInfo.PVPHouse.name;
			UnionHouseName = mWorldTreeInfo.UnionHouse.name;
			AdventureHouseName = mWorldTreeInfo.AdventureHouse.name;
			HeroBagHouseName = mWorldTreeInfo.HeroHouseOut.name;
			// Puts the main camera on the lobby anchor pose, including its bloom and glow
			// settings.
			SwichCamera(false);
			InitAdTexture();
		}

		GameObject rootObj = GameObject.Find("Root");
		//LobbyInfo信息
		if(rootObj != null)
		{
			// The LobbyInfo found here is used without a check just below and in the shop, vigor
			// and gold flows, so the Root object must carry it.
			mLobbyInfo = rootObj.GetComponent<LobbyInfo>();
		}

		LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
		// Controllers are added as components once and reused when the level loads again; training
		// and quality-up are given references to each other, so both must exist before either InIt
		// call.
		if(mHeroQualityUpUIController == null)
		{
			mHeroQualityUpUIController = this.gameObject.AddComponent<HeroQualityUpUIController>();
		}
		if(mHeroTrainingUIController == null)
		{
			mHeroTrainingUIController = this.gameObject.AddComponent<HeroTrainingUIController>();
		}
		mHeroTrainingUIController.InitHeroTrainingUI(this, mHeroQualityUpUIController, _OnCloseHeroTrainingUI);
		mHeroQualityUpUIController.InIt(this, mHeroTrainingUIController);
		
		if(mEndlessTowerUIController == null)
		{
			mEndlessTowerUIController = this.gameObject.AddComponent<EndlessTowerUIController>();
		}
		mEndlessTowerUIController.InIt(this, _OnCloseEndlessTowerUI);

		// Red-dot updates depend on this view: CheckInfoTipsByType returns early while mMainView
		// is null, so the tips pass only runs when the view opened.
		GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Main, GUIBridge.UI_Root);
		if(obj != null)
		{
			mMainView = obj.AddComponent<UI_Main_Logic>();
			mMainView.OpenUI(MainIconDelegate, _OnSettingDelegate, _OpenFriendUI, _OnOpenChatDelegate);

			mMainView.UpdateFuncUnlockState(GetUnlockFuncList());
            mMainView.HideAchievementTaskIcon();

            // The last-chat line is the newest ChatList entry as "sender：content" with a
            // full-width colon, or empty text when there is no chat bridge or no message.
            string text = string.Empty;
            if(AppBridge.Instance.ChatUIBridge != null)
            {
                if(AppBridge.Instance.ChatUIBridge.ChatList != null)
                {
                    int size = AppBridge.Instance.ChatUIBridge.ChatList.Count;
                    if(size > 0)
                    {
                        text = AppBridge.Instance.ChatUIBridge.ChatList[size - 1].SenderName + "：" + AppBridge.Instance.ChatUIBridge.ChatList[size - 1].Context;
                    }
                }
                mChatType = AppBridge.Instance.ChatUIBridge.ChatType;
            }
            mMainView.UpdateLastChatTips(text, mChatType);
			SetFriendTips(PlayerPrefsBridge.Instance.IsNewFriendMsg);

            // Set before the first red-dot pass so the app counts as loaded once the main view is
            // up.
            mAppLoaded = true;
            // Runs every red-dot check once, with the hero state from CheckWarriorRecruitState.
            CheckInfoTips(CheckWarriorRecruitState());
		}
		// Switches the lobby scene to its Main table before routing starts.
		mLobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
        
		// Runs last because routing may open views that need the main view, controllers and house
		// names set above.
		CheckPlayerState();
	}
	
	/// <summary>
	/// Starts the ad player under the banner object; it reads mWorldTreeInfo without a check and is
	/// only called from the branch that has just set it.
	/// </summary>
	public void InitAdTexture()
	{
		PlayAd temp = mWorldTreeInfo.Banner.GetComponentInChildren<PlayAd>();
		if(temp != null)
		{
			temp.Init();
		}
	}
	
	/// <summary>
	/// Opens the portrait picker from the player info view; heroes offered are those returned by
	/// GetHeroListByProfession that are recruited or have a SuipainNum of zero or more.
	/// </summary>
	private void _OnChoosePlayerIcon(GameObject btn)
	{
		CloseActiveUI();
		GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerIcon, GUIBridge.UI_Root);
		if(obj != null)
		{
			HideLobbyUI();
			mPlayerIconLogic = obj.AddComponent<UI_PlayerIcon_Logic>();
			GUIBridge.Instance.TopController.MyVeiw.ShowUI();
			GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();

			List<HeroGuide> tempGuide = HeroGuide.HeroGuidFetcher.GetAllHeroGuid();
       		List<HeroTrainingUIController.RecruitHero> recruitHero = new List<HeroTrainingUIController.RecruitHero>();
        	int heroCount = PlayerPrefsBridge.Instance.HerosCount;
        	
			// All six professions are passed, and GetHeroListByProfession returns its full sorted
			// list whenever six or more are given, so no hero is filtered out by type.
			List<Hero.Profession> professions = new List<Hero.Profession>();
			professions.Add(Hero.Profession.战士);
			professions.Add(Hero.Profession.弓手);
			professions.Add(Hero.Profession.学者);
			professions.Add (Hero.Profession.刺客);
			professions.Add (Hero.Profession.游侠);
			professions.Add (Hero.Profession.药师);
			
			List<HeroTrainingUIController.RecruitHero> heroList = GetHeroListByProfession(professions, HeroTrainingUIController.WarriorQueueType.Hero);
			int HeroIconIdx = PlayerPrefsBridge.Instance.IconIdx;
			// A player with no stored icon (zero or negative) is shown with this fixed default
			// hero icon; _OnShowPlayerInfoDelegate uses the same fallback.
			if(HeroIconIdx <= 0)
				HeroIconIdx = 111056001;
			for(int i = 0; i < heroList.Count; i ++)
			{
				if(heroList[i].IsRecruit || heroList[i].SuipainNum >= 0)
					recruitHero.Add(heroList[i]);
			}
			// The picker gets the current icon, the eligible heroes, the owned hero count and the
			// close and confirm callbacks.
			mPlayerIconLogic.OpenUI(HeroIconIdx, recruitHero, heroCount, _OnClosePlayerHeroIcon, _OnEnSurePlayerHeroIcon);
		}


	}
	
	/// <summary>
	/// Guarded by the null check, so S2C_SetPlayerIcon can call it even when the picker is already
	/// closed.
	/// </summary>
	private void _OnClosePlayerHeroIcon(GameObject btn)
	{
		if(mPlayerIconLogic != null)
		{
			mPlayerIconLogic.ClosedUI(0f);
			mPlayerIconLogic = null;
			ShowLobbyUI(null);
		}
	}
	
	/// <summary>
	/// Sends the picked hero idx and blocks input until S2C_SetPlayerIcon arrives; it reads
	/// mPlayerIconLogic without a check, so it must only be wired to the open picker.
	/// </summary>
	private void _OnEnSurePlayerHeroIcon(GameObject btn)
	{
		int heroIdx = mPlayerIconLogic.ChoosedHero.Idx;
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetPlayerIcon(heroIdx));
		GUIBridge.Instance.SetMsgColliderState(true);
	}
	
	/// <summary>
	/// Stores the confirmed icon, closes the picker and then refreshes either the open player info
	/// view (portrait updated when the hero config exists) or, when that view is closed, the top
	/// bar portrait.
	/// </summary>
	private void S2C_SetPlayerIcon(BinaryReader ios)
	{
		NetPacket.SetPlayerIcon packet = ProtocolBridge.Instance.SetPlayerIcon(ios);
		GUIBridge.Instance.SetMsgColliderState(false);
		PlayerPrefsBridge.Instance.IconIdx = packet.IconIdx;
		
		_OnClosePlayerHeroIcon(null);
		if(mPlayerInfoView != null)
		{
			Hero hero = Hero.HeroFetcher.GetHeroCopy(packet.IconIdx);
			if(hero != null)
			{
				mPlayerInfoView.RefeshPlayerIcon(hero.Icon);
			}
			
			mPlayerInfoView.ShowUI(false);
		}
		else
		{
			GUIBridge.Instance.TopController.MyVeiw.ChangePlayerPortrait();
		}
	}

	/// <summary>
	/// Forwards the new-friend badge to the main view; does nothing before the main view exists.
	/// </summary>
	public void SetFriendTips(bool show)
	{
		if(mMainView != null)
		{
			mMainView.SetFriendTips(show);
		}
	}

	public void _OnShowJoinQQGroupTips(GameObject btn)
	{
		// Shows a four-text warning box with localized strings; the confirm button calls
		// _OnJoinQQGroupDelegate and the cancel button closes the box.
		GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(928010011),
			LTLocalization.Get(928010012), 
			LTLocalization.Get(928010013), 
			LTLocalization.Get(928010014), 
			LTLocalization.Get(928010015),
			_OnJoinQQGroupDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate);
	}
	
	public void _OnJoinQQGroupDelegate(GameObject btn)
	{
		
	}

	/// <summary>
	/// Decides whether a guide takes over on entering the lobby; a true result makes
	/// CheckPlayerState skip its focus routing and just show the lobby.
	/// </summary>
	private bool IsTriggerGuide()
	{
		bool isTrigger = false;
		bool hasNewHeirloom = false;
		bool isKitchenHeirloom = false;
		// SceneBridge.NewGetHeirloomIdx holds an heirloom just earned elsewhere; zero means none.
		if(SceneBridge.NewGetHeirloomIdx > 0)
		{
			switch(SceneBridge.NewGetHeirloomIdx)
			{
			// Five heirlooms call OnFreeLock with true and two with false. Example:
			// NewGetHeirloomIdx equal to LobbyFunction.Kitchen sets both flags, calls
			// OnFreeLock(true, Kitchen), returns true and clears the idx.
			case (int) LobbyFunction.DrawCard:
			case (int) LobbyFunction.Kitchen:
			case (int) LobbyFunction.Smithy:
			case (int) LobbyFunction.PVP:
			case (int) LobbyFunction.Guild:
				hasNewHeirloom = true;
				isKitchenHeirloom = true;
				break;
			case (int) LobbyFunction.EndlessTowar:            
			case (int) LobbyFunction.Building:
				hasNewHeirloom = true;
				isKitchenHeirloom = false;
				break;
			// Any other heirloom unlocks no building: it is logged, handed to the FirstHeirloom
			// guide and cleared, and the owned-heirloom check below then decides the result.
			default:
				LogListener.Log("该秘宝未能解锁建筑，释放引用 HeirloomIdx = " + SceneBridge.NewGetHeirloomIdx);
				AppBridge.Instance.GuideBridge.SetCurGuide(Guide.TriggerType.FirstHeirloom, SceneBridge.NewGetHeirloomIdx);
                SceneBridge.NewGetHeirloomIdx = 0;
                hasNewHeirloom = false;
                isKitchenHeirloom = false;
	    		break;
			}
		}
		
		if(hasNewHeirloom)
		{
			AppBridge.Instance.GuideBridge.OnFreeLock(isKitchenHeirloom, (LobbyFunction)SceneBridge.NewGetHeirloomIdx);
			isTrigger = true;
		}
		else
		{
			// Without a new heirloom, each owned heirloom from this list is handed to the
			// FirstHeirloom guide in list order, and IsInAppGuide decides whether a guide is now
			// running.
			List<int> oldHeirloomList = new List<int>();
			oldHeirloomList.Add((int) LobbyFunction.DrawCard);
			oldHeirloomList.Add((int) LobbyFunction.Kitchen);
			oldHeirloomList.Add((int) LobbyFunction.PVP);
			oldHeirloomList.Add((int) LobbyFunction.Conversine);
			oldHeirloomList.Add((int) LobbyFunction.Building);
			oldHeirloomList.Add((int) LobbyFunction.Smithy);
			oldHeirloomList.Add((int) LobbyFunction.EndlessTowar);
			Heirloom oldHeirloom = null;
			for(int i = 0; i < oldHeirloomList.Count; i ++)
			{
				oldHeirloom = PlayerPrefsBridge.Instance.GetHeirloomById(oldHeirloomList[i]);
				if(oldHeirloom != null)
				{
					AppBridge.Instance.GuideBridge.SetCurGuide(Guide.TriggerType.FirstHeirloom, oldHeirloomList[i]);
				}
			}
			isTrigger = AppBridge.Instance.GuideBridge.IsInAppGuide();
		}
		// Once a guide triggers, both the failed-battle route and the new heirloom are cleared so
		// the next lobby entry does not repeat them.
		if(isTrigger)
		{
			SceneBridge.FailedBattle = string.Empty;
			SceneBridge.NewGetHeirloomIdx = 0;
		}
		return isTrigger;
	}

    /// <summary>
    /// Recomputes unlocked icons and red dots; nothing happens before the main view exists.
    /// </summary>
    private void UpdateMainUI()
    {
        if(mMainView != null)
        {
            mMainView.UpdateFuncUnlockState(GetUnlockFuncList());
            CheckInfoTips(CheckWarriorRecruitState());
        }
    }
    
    /// <summary>
    /// Copies position, rotation, field of view and far clip from the hero or lobby anchor camera
    /// onto the main camera; returns at once outside the lobby scene where either reference is
    /// null.
    /// </summary>
    private void SwichCamera(bool isInHero)
    {
        if ((mMainCamera == null) || (mWorldTreeInfo == null))
        {
            return;
        }
        Camera cameraPos = isInHero ? mWorldTreeInfo.HeroCameraPos.GetComponent<Camera>() : mWorldTreeInfo.LobbyCameraPos.GetComponent<Camera>();
        if (cameraPos != null)
        {
            mMainCamera.transform.position = cameraPos.transform.position;
            mMainCamera.transform.rotation = cameraPos.transform.rotation;
            mMainCamera.fieldOfView = cameraPos.fieldOfView;
            mMainCamera.farClipPlane = cameraPos.farClipPlane;
            // Bloom settings are copied only when the anchor has a FastBloom; the component is
            // added to the main camera on first use and re-enabled, since OnDestroy disables it.
            FastBloom posFastBloom = cameraPos.gameObject.GetComponent<FastBloom>();
            if (posFastBloom != null)
            {
                FastBloom fastBloom = mMainCamera.gameObject.GetComponent<FastBloom>();
                if (fastBloom == null) {
                    fastBloom = mMainCamera.gameObject.AddComponent<FastBloom>();
                }
                if (fastBloom != null)
                {
                    fastBloom.enabled = true;
                    fastBloom.threshhold = posFastBloom.threshhold;
                    fastBloom.intensity = posFastBloom.intensity;
                    fastBloom.blurSize = posFastBloom.blurSize;
                    fastBloom.resolution = posFastBloom.resolution;
                    fastBloom.blurIterations = posFastBloom.blurIterations;
                    fastBloom.blurType = posFastBloom.blurType;
                    fastBloom.fastBloomShader = posFastBloom.fastBloomShader;
                }
            }
            // Glow follows the same rule as bloom; an anchor without GlowEffect leaves the main
            // camera's existing glow untouched.
            GlowEffect posGlowEffect = cameraPos.gameObject.GetComponent<GlowEffect>();
            if (posGlowEffect != null)
            {
                GlowEffect glowEffect = mMainCamera.gameObject.GetComponent<GlowEffect>();
                if (glowEffect == null) {
                    glowEffect = mMainCamera.gameObject.AddComponent<GlowEffect>();
                }
                if (glowEffect != null)
                {
                    glowEffect.enabled = true;
                    glowEffect.glowIntensity = posGlowEffect.glowIntensity;
                    glowEffect.blurIterations = posGlowEffect.blurIterations;
                    glowEffect.blurSpread = posGlowEffect.blurSpread;
                    glowEffect.glowTint = posGlowEffect.glowTint;
                    glowEffect.compositeShader = posGlowEffect.compositeShader;
                    glowEffect.blurShader = posGlowEffect.blurShader;
                    glowEffect.downsampleShader = posGlowEffect.downsampleShader;
                }
            }
        }
    }

    /// <summary>
    /// Checks every red-dot type in declaration order; only Hero receives warriorStage, every other
    /// type is checked as active.
    /// </summary>
    public void CheckInfoTips(bool warriorStage)
    {
        for (RedStateType State = RedStateType.DailyTask; State <= RedStateType.Mail; State++)
        {
            if (State == RedStateType.Hero)
                CheckInfoTipsByType(State, warriorStage);
            else
                CheckInfoTipsByType(State, true);
        }
    }
    
    /// <summary>
    /// Sets one lobby icon's red dot; passing isActiveTips false forces the dot off, used while the
    /// player is inside that feature. Nothing happens without the main view.
    /// </summary>
    public void CheckInfoTipsByType(RedStateType type, bool isActiveTips = true)
    {
        if(mMainView == null)
            return;
        switch (type)
        {
            case RedStateType.Activity:
                bool isActivityTips = false;
                if (isActiveTips)
                    isActivityTips = !PlayerPrefsBridge.Instance.Signed;
                UI_Main_LobbyIcon_View.IconType iconType = UI_Main_LobbyIcon_View.IconType.Activity;
                mMainView.UpdateIconMsgState(isActivityTips, iconType);
                break;
            case RedStateType.Bot:
                bool isBotTips = false;
                if (isActiveTips)
                {
                    // A finished botting job is a BottingDesc with a set EndTime (above 0) already
                    // behind server time. Example: EndTime 1000 and ServerTime 1200 light the dot;
                    // EndTime 0 is skipped.
                    foreach (Notification.NType notifyType in Enum.GetValues(typeof(Notification.NType)))
                    {
                        List<Notification> list = PlayerPrefsBridge.Instance.GetNotificationList(notifyType);
                        if (list != null && list.Count > 0)
                        {
                            for (int i = 0; i < list.Count; i ++)
                            {
                                if (list[i] is BottingDesc)
                                {
                                    BottingDesc botting = (BottingDesc)list[i];
                                    if (botting.EndTime > 0 && botting.EndTime < GameClient.ServerTime)
                                    {
                                        isBotTips = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // The inner break only leaves one list; this second break stops the
                            // scan over the remaining notification types.
                            if(isBotTips)
                                break;
                        }
                    }
                }
                iconType = UI_Main_LobbyIcon_View.IconType.OnHookManager;
                mMainView.UpdateIconMsgState(isBotTips, iconType);
                break;
            case RedStateType.Building:
                // A locked Building function returns before touching the icon, so its dot keeps
                // whatever state it had.
                if(!JudgeFunctionUnlock(LobbyFunction.Building))
                    return;
                bool isBuildingUpgradeTips = false;
                if(isActiveTips)
                {
                    Building building = null;
                    // Building types are assumed to be numbered 0 to BuildCount-1; a building
                    // shows the dot when its level is above the level stored under its Name in
                    // PlayerPrefsData, i.e. it rose since that value was saved.
                    int buildCount = (int)PlayerPrefsBridge.Instance.BuildCount;
                    for(int i = 0; i < buildCount; i ++)
                    {
                        building = PlayerPrefsBridge.Instance.GetBuilding((Building.Type) i);
                        if(building != null && PlayerPrefsData.TryAndGetIntValue(building.Name) < building.Level)
                        {
                            isBuildingUpgradeTips = true;
                            break;
                        }
                    }
                }
                iconType = UI_Main_LobbyIcon_View.IconType.Building;
                mMainView.UpdateIconMsgState(isBuildingUpgradeTips, iconType);
                break;
            case RedStateType.DailyTask:
                // Counts at most one finished task per list because of the breaks, so the value is
                // 0, 1 or 2; a task is finished when FinishAmount reaches Objective1 (for example
                // 5 of 5).
                int finishedTask = 0;
                if (isActiveTips)
                {
                    if (PlayerPrefsBridge.Instance.EventdayTaskCount > 0)
                    {
                        List<Task> taskList = PlayerPrefsBridge.Instance.EventdayTaskList;
                        for (int i = 0; i < taskList.Count; i++)
                        {
                            if (taskList[i].FinishAmount >= taskList[i].Objective1)
                            {
                                ++finishedTask;
                                break;
                            }
                        }
                    }
                    if (PlayerPrefsBridge.Instance.GuideTaskCount > 0)
                    {
                        List<Task> taskList = PlayerPrefsBridge.Instance.GuideTaskList;
                        for (int i = 0; i < taskList.Count; i++)
                        {
                            if (taskList[i].FinishAmount >= taskList[i].Objective1)
                            {
                                ++finishedTask;
                                break;
                            }
                        }
                    }
                }
                iconType = UI_Main_LobbyIcon_View.IconType.DailyTask;
                if (finishedTask > 0)
                    mMainView.UpdateIconMsgState(true, iconType);
                else
                    mMainView.UpdateIconMsgState(false, iconType);
                break;
            case RedStateType.Hero:
                break;
            case RedStateType.Kitchen:
                // A locked kitchen returns early, leaving the kitchen dot unchanged.
                if(!JudgeFunctionUnlock(LobbyFunction.Kitchen))
                    return;
                //默认厨房无更新
                bool foodUpgradle = false;
                if(isActiveTips)
                {
                    //有食物
                    List<Notification> list = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.KITCHEN);
                    if (list != null && list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i ++)
                        {
                            if (((KitchenBotting)list[i]).EndTime > 0 && ((KitchenBotting)list[i]).EndTime < GameClient.ServerTime)
                            {
                                foodUpgradle = true;
                                break;
                            }
                        }
                    }
                }
                iconType = UI_Main_LobbyIcon_View.IconType.Kitchen;
                mMainView.UpdateIconMsgState(foodUpgradle, iconType);
                break;
            case RedStateType.SevenDay:
                bool isSnatchTips = false;
                if (isActiveTips)
                {
                    // The dot shows while the player holds at least one of the goods whose id is
                    // GameSetting.SevenDayGoodsIdx.
                    int duobaoId = GameSetting.Instance.SevenDayGoodsIdx;
                    Goods dubaoticket = PlayerPrefsBridge.Instance.GetGoodsById(duobaoId);
                    if(dubaoticket != null && dubaoticket.Count > 0)
                    {
                        isSnatchTips = true;
                    }
                }
                iconType = UI_Main_LobbyIcon_View.IconType.SevenDaySnatch;
                mMainView.UpdateIconMsgState(isSnatchTips, iconType);
                break;
            case RedStateType.Mail:
                bool isMailTips = false;
                if (isActiveTips)
                {
                    // With isActiveTips false the mail icon always falls back to the empty state,
                    // whatever the count.
                    isMailTips = CommonMailApp.Instance.NewMailNumber > 0;
                }
                if(isMailTips)
                {
                    mMainView.ShowNewMailTips(CommonMailApp.Instance.NewMailNumber);
                }
                else
                {
                    mMainView.ShowEmptyMailTips();
                }
                break;
            case RedStateType.DrawCard:
                break;
            case RedStateType.Offshoot:
                break;
        }
    }
    
    /// <summary>
    /// Routes the player after the lobby loads: no name starts the first-entry dialogue, a name
    /// containing '#' forces a rename, and otherwise either a guide runs or the last scene or
    /// failed battle picks a destination.
    /// </summary>
    private void CheckPlayerState()
    {
        if (string.IsNullOrEmpty(PlayerPrefsBridge.Instance.PlayerName))
        {
            HideLobbyUI();
            FirstEnterLobby();
        }
        else
        {
            // A stored name containing '#' opens a confirm box that leads into RegisterPlayerName
            // and hides the lobby; routing stops here.
            if (PlayerPrefsBridge.Instance.PlayerName.Contains("#"))
            {
                string tips = "“" + PlayerPrefsBridge.Instance.PlayerName + "”\n" + LTLocalization.Get(928010148);
                string jumpStr = LTLocalization.Get(920190003);
                GUIBridge.Instance.ShowConfirmTips(tips, jumpStr, RegisterPlayerName);
                HideLobbyUI();
                return;
            }
            if (!IsTriggerGuide())
            {
                // Marks that a destination was opened; when nothing was opened the activity list
                // or daily sign-in is shown instead.
                bool tempForCheck = false;
                // Returning from the endless tower clears LastScene before focusing the tower.
                if (SceneBridge.LastScene == SceneBridge.EndLessTower1)
                {
					tempForCheck = true;
					SceneBridge.LastScene = string.Empty;
                    FocusOnBuilding("EndLessTower");
                }
                else if (SceneBridge.LastScene == SceneBridge.Pvp)
                {
					tempForCheck = true;
                    FocusOnBuilding(PVPHouseName);
                }
				else if(SceneBridge.LastScene == SceneBridge.BranchActivity)
				{
					SceneBridge.LastScene = string.Empty;
				}
                else if (SceneBridge.LastScene == SceneBridge.GuildFight || SceneBridge.LastScene == "GVG")
                {
                    tempForCheck = true;
                    FocusOnBuilding(UnionHouseName);
                }
                else if (!string.IsNullOrEmpty(SceneBridge.FailedBattle))
                {
                    // A failed battle names what the player lacked; the three hero-upgrade values
                    // lead to the hero house, and every other branch clears FailedBattle after
                    // routing. Example: "Gold" runs GotoBuyGold, which focuses "addGold" and opens
                    // the buy-gold flow.
                    switch(SceneBridge.FailedBattle)
                    {
                    case "levelup":
                    case "qualityup":
                    case "upgrade":
                        FocusOnBuilding(HeroBagHouseName);
                        tempForCheck = true;
                        break;
                    case "recruit":
                        FocusOnBuilding(DrawcardHouseName);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    case "Gold":
                        GotoBuyGold(null);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    case "Diamond":
                        GotoBuyDiamond(null);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    case "Vigor":
                        GotoBuyVigor(null);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    case "Building_Dungeons":
                        GotoBuilding(Building.Type.Dungeons);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    case "Equip":
                        FocusOnBuilding(SmithyHouseName);
                        tempForCheck = true;
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    // Unknown values are cleared without routing, so tempForCheck stays false and
                    // the activity or sign-in step follows.
                    default:
                        SceneBridge.FailedBattle = string.Empty;
                        break;
                    }
                }
                if(!tempForCheck)
                {
                    // A ShowActivityState of Never opens the activity list; any other state goes
                    // on to ShowDaySign.
                    if(PlayerPrefsBridge.Instance.ShowActivityState == PlayerPrefsBridge.ShowActivity.Never)
                    {
                        _OnActivListDelegate(null);
                    }
                    else
                    {
                        ShowDaySign();
                    }
                }
            }
            else
            {
                ShowLobbyUI(null);
            }
        }
    }

    /// <summary>
    /// Opens the activity UI when today's sign-in is not done, otherwise just shows the lobby.
    /// </summary>
    private void ShowDaySign()
    {
        if (!PlayerPrefsBridge.Instance.Signed)
        {
            _OnActivityDelegate(null);
        }
        else
        {
            ShowLobbyUI(null);
        }
    }
    
    /// <summary>
    /// Dispatches a main-view icon by its IconType; some types are handed with the button to
    /// mMainView.HideCircleAni, and a button without the icon component is routed by its object
    /// name through FocusOnBuilding.
    /// </summary>
    private void MainIconDelegate(GameObject btn)
    {
        UI_Main_LobbyIcon_View iconView = btn.GetComponent<UI_Main_LobbyIcon_View>();
        if (iconView != null)
        {
            switch (iconView.Type)
            {
                case UI_Main_LobbyIcon_View.IconType.DailyTask:
                    _OnDailyTaskDelegate(null);
                	break;
                case UI_Main_LobbyIcon_View.IconType.Activs:
                    _OnOpenActivs(null);
                    break;
    			case UI_Main_LobbyIcon_View.IconType.Activity:
                    _OnActivityDelegate(null);
    				break;
                case UI_Main_LobbyIcon_View.IconType.ActivityList:
                    _OnActivListDelegate(null);
                    break;
                case UI_Main_LobbyIcon_View.IconType.SevenDaySnatch:
                    _OnDuobaoDelegate(null);
                    break;
                case UI_Main_LobbyIcon_View.IconType.OnHookManager:
                    _OnHookManagerDelegate(null);
                    break;
                case UI_Main_LobbyIcon_View.IconType.Building:
    				mMainView.HideCircleAni(_OnBuildingDevelopDelegate, btn);
                	break;
                case UI_Main_LobbyIcon_View.IconType.LuckHero:
                    mMainView.HideCircleAni(_OnHeroDestinyDelegate, btn);
                	break;
                case UI_Main_LobbyIcon_View.IconType.Questionnaire:
                    mMainView.HideCircleAni(_OnQuestionnaireDelegate, btn);
					break;
				case UI_Main_LobbyIcon_View.IconType.BossFight:
					mMainView.HideCircleAni(_OnBossFightDelegate, btn);
					break;
                case UI_Main_LobbyIcon_View.IconType.TimeChest:
                    // NextChestTime 0 means no timed chest is pending; a positive time already
                    // reached sends the claim and blocks input (20f is given as the second
                    // argument), while a future time only shows a tip.
                    if (PlayerPrefsBridge.Instance.NextChestTime > 0)
                    {
                        if (PlayerPrefsBridge.Instance.NextChestTime <= GameClient.ServerTime)
                        {
                            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveOnlineChest());
                            GUIBridge.Instance.SetMsgColliderState(true, 20f);
                        }
                        else
                        {
                            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920640033), null, false);
                        }
                    }
                    else
                    {
                        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920640034), null, false);
                    }
                    break;
                case UI_Main_LobbyIcon_View.IconType.DiamondShop:
                    mMainView.HideCircleAni(GotoBuyDiamond, btn);
                    break;
                case UI_Main_LobbyIcon_View.IconType.Mail:
                    _OnMailDelegate(null);
                	break;
                default:
                    mMainView.HideCircleAni(FocusOnBuilding, btn);
                    break;
            }
        }
        else
        {
            FocusOnBuilding(btn.name, null);
        }

    }
    
    /// <summary>
    /// Stores the next chest time from the reply and shows the rewards only when the packet carries
    /// a chest.
    /// </summary>
    private void S2C_ReceiveOnlineChest(BinaryReader ios)
    {
        NetPacket.ReceiveOnlineChest packet = ProtocolBridge.Instance.ReceiveOnlineChest(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        PlayerPrefsBridge.Instance.NextChestTime = packet.S_NextChestTime;
        if (packet.S_Chest != null)
        {
            GUIBridge.Instance.ShowRewardTips(packet.S_Chest, CloseOnlineChest);
        }
    }

    private void CloseOnlineChest(GameObject btn)
    {
        GUIBridge.Instance.CloseRewardTips(btn);
    }

    /// <summary>
    /// Opens the configured questionnaire address when one is set and logs the click to the server
    /// either way.
    /// </summary>
    private void _OnQuestionnaireDelegate(string str, UIEventListener.VoidDelegate callback)
    {
        string url = GameSetting.Instance.QuestionURL;
        if (url != null)
        {
            Application.OpenURL(url);
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickQuestionnaire"));
    }

    /// <summary>
    /// Opens the choose-event view on the warrior event row for the player's warrior level.
    /// </summary>
    private void _ShowQuestionnaire(GameObject gameObject)
    {
        CloseActiveUI();
        GUIBridge.Instance._OnCloseWarningTipsDelegate(gameObject);
        GameObject chooseEventUI = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChooseEvent, GUIBridge.UI_Root);
        if (chooseEventUI != null)
        {
            HideLobbyUI();
            mChooseEventView = chooseEventUI.AddComponent<UI_ChooseEvent_Logic>();

            int warriorEventLevel = PlayerPrefsBridge.Instance.GetFosterEventLevel(EventFoster.EType.WARRIOR);
            // A level of 0 becomes 1 so a player who has not levelled the warrior event still gets
            // the first row.
            warriorEventLevel = Mathf.Max(1, warriorEventLevel);
            WarriorEventFoster eventFoster = (WarriorEventFoster)EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.WARRIOR, warriorEventLevel);

            mChooseEventView.OpenUI(null, eventFoster, _CloseQuestionnaireUI, SendQuestionnaireMsg);
        }
    }

    /// <summary>
    /// Closes the choose-event view if open and always restores the lobby.
    /// </summary>
    private void _CloseQuestionnaireUI(GameObject obj)
    {
        if (mChooseEventView != null)
        {
            mChooseEventView.ClosedUI(0f);
            mChooseEventView = null;
        }
        ShowLobbyUI(null);
    }
    
    private void SendQuestionnaireMsg(int idx)
    {
        
    }

    /// <summary>
    /// Central router from a building or alias name to a feature: a caller-given callback wins,
    /// otherwise the building's default opener is chosen. A locked feature shows its heirloom tip,
    /// restores the lobby and returns without calling anything; an unknown name only restores the
    /// lobby.
    /// </summary>
    public void FocusOnBuilding(string objname, UIEventListener.VoidDelegate callback = null)
    {
        mMoveCallBack = callback;
        // Names are checked in this order, so a house name equal to an alias matches the first
        // branch listed.
        if(objname == "storage")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnStorageDelegate;
        }
        else if(objname == DrawcardHouseName || objname == "Card")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.DrawCard))
            {
                // The warning text is the localized line with this function's heirloom tip
                // inserted.
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010016, new object[]{HeirloomTipList[LobbyFunction.DrawCard]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = _OpenChestShop;
        }
        else if(objname == KitchenHouseName || objname == "Kitchen")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.Kitchen))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010017, new object[]{HeirloomTipList[LobbyFunction.Kitchen]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = OnKitchenDelegate;
    		// Entering the kitchen clears its red dot; the hero branch below does the same for the
    		// hero icon.
    		CheckInfoTipsByType(RedStateType.Kitchen, false);
        }
        else if(objname == SmithyHouseName || objname == "Smithy")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.Smithy))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010018, new object[]{HeirloomTipList[LobbyFunction.Smithy]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = _OnSmithyDelegate;
        }
        else if(objname == "EndLessTower")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.EndlessTowar))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010019, new object[]{HeirloomTipList[LobbyFunction.EndlessTowar]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = _OnEndlessTowerDelegate;
        }
        else if(objname == PVPHouseName || objname == "JJC")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.PVP))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010020, new object[]{HeirloomTipList[LobbyFunction.PVP]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = _OnPVPDelegate;
        }
        else if(objname == HeroBagHouseName || objname == "Warrior")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnWarriorDelegate;
    		CheckInfoTipsByType(RedStateType.Hero, false);
        }
        else if(objname == "email")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnMailDelegate;
        }

        else if(objname == AdventureHouseName || objname == "Dungeons")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnDungeonsDelegate;
        }
        else if(objname == "addGold")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnGetBuyGoldInfo;
        }
        else if(objname == "Heirloom")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnHeirloomDelegate;
        }
        else if(objname == "multiDun")
        {
            // These names only show a tip and restore the lobby; nothing opens.
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
            ShowLobbyUI(null);
            return;
        }

        else if(objname == "Branch")
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
            ShowLobbyUI(null);
            return;
        }

        else if(objname == UnionHouseName || objname == "guild")
        {
            if(!JudgeFunctionUnlock(LobbyFunction.Guild))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010023, new object[]{HeirloomTipList[LobbyFunction.Guild]}), null, false);
                ShowLobbyUI(null);
                return;
            }
            if(mMoveCallBack == null)
                mMoveCallBack = _OnOpenGuild;
        }
        else if(objname == "championship")
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010024), null, false);
            ShowLobbyUI(null);
            return;
        }
        else if(objname == "Banner")
        {
            if(mMoveCallBack == null)
                mMoveCallBack = _OnActivListDelegate;
        }
        else
        {
            ShowLobbyUI(null);
            return;
        }
        // The chosen opener runs at once with a null button, and the newcomer guide overlay is
        // hidden afterwards.
        if(mMoveCallBack != null)
        {
            mMoveCallBack(null);
        }
        AppBridge.Instance.GuideBridge.HideNewGuideUI();
    }
    
    /// <summary>
    /// Polls scene clicks; a press is ignored when there is no main camera or it comes within 500
    /// ms of the last click that hit something.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    	// Example: last hit at 10000 ms; a press at 10400 is ignored, one at 10501 is processed.
    	if (Camera.main == null || TUtils.CurrentTimeMillis <= (mLastClickTime + 500))
			return;
		if (Input.GetMouseButtonDown (0)) 
		{
			Vector3 v3 = Input.mousePosition;
			// A press over any UI collider is left to the UI; only presses not over UI cast a ray
			// into the scene.
			if (!this.isOverUI (v3))
			{
				Ray ray = Camera.main.ScreenPointToRay (v3);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit))
				{
					// The debounce time is updated only when the scene ray hits, so misses never
					// delay the next click.
					mLastClickTime = TUtils.CurrentTimeMillis;
					// The hit object's name selects the feature in FocusOnBuilding.
					FocusOnBuilding (hit.transform.name);
				}
			}
    	}
    }
    
    /// <summary>
    /// True when a ray from the UI camera through the screen point hits any collider.
    /// </summary>
    private bool isOverUI(Vector3 v3)
    {
        Ray ray = GUIBridge.Instance.UICamera.ScreenPointToRay (v3);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Opens player info once; the early return keeps a second tap from opening a duplicate view.
    /// </summary>
    private void _OnShowPlayerInfoDelegate(GameObject btn)
    {
        if (mPlayerInfoView != null)
        {
            return;
        }
        CloseActiveUI();
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerInfo, GUIBridge.UI_Root);
        if (content != null)
        {
            // Three arrays are indexed by event type (EventFoster.EType cast from the index); each
            // keeps level, experience and the fraction of experience toward the next level.
            int evengtCount = PlayerPrefsBridge.Instance.FosterEventCount;
            int[] warriorLevels = new int[evengtCount];
            int[] warriorExps = new int[evengtCount];
            float[] warriorPercentage = new float[evengtCount];
            for (int i = 0; i < evengtCount; i++)
            {
                //城建事件应从这里排除
                if (i == 2)
                    continue;
                warriorLevels[i] = PlayerPrefsBridge.Instance.GetFosterEventLevel((EventFoster.EType)i);
                warriorExps[i] = PlayerPrefsBridge.Instance.GetFosterEventExp((EventFoster.EType)i);
                EventFoster tempEvent = EventFoster.EventFosterFetcher.GetEventFosterByLevel((EventFoster.EType)i, warriorLevels[i]);
                if (tempEvent != null)
                {
                    // Example: experience 30 with NextExp 120 gives 0.25; when no event row exists
                    // the fraction stays 0.
                    warriorPercentage[i] = (1.0f * warriorExps[i]) / tempEvent.NextExp;
                }
            }

            // Holds the World building's level and max level; both stay 0 and an error is logged
            // when the building is missing.
            int[] buildingLvs = new int[2];
            Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.World);
            if (building != null)
            {
                buildingLvs[0] = building.Level;
                buildingLvs[1] = building.MaxLevel;
            }
            else
            {
                LogListener.LogError("building数据为空Building.Type.World!");
            }

            int HeroIconIdx = PlayerPrefsBridge.Instance.IconIdx;
			if(HeroIconIdx <= 0)
				HeroIconIdx = 111056001;
            int playId = PlayerPrefsBridge.Instance.PlayerIdx;
            int pvpId = PlayerPrefsBridge.Instance.PVPIdx;

            // The view receives only event slot 0, COOKER and ADVENTURE from the arrays, plus the
            // portrait, VIP, ids and info text.
            Hero hero = Hero.HeroFetcher.GetHeroCopy(HeroIconIdx);
            mPlayerInfoView = content.AddComponent<UI_PlayerInfo_Logic>();
            mPlayerInfoView.OpenUI(PlayerPrefsBridge.Instance.PlayerName, hero.Icon,
                                                PlayerPrefsBridge.Instance.VIP, buildingLvs,
                                                warriorLevels[0], warriorPercentage[0],
                                                warriorLevels[(int)EventFoster.EType.COOKER], warriorPercentage[(int)EventFoster.EType.COOKER],
                                                warriorLevels[(int)EventFoster.EType.ADVENTURE], warriorPercentage[(int)EventFoster.EType.ADVENTURE],
                                                playId, pvpId, PlayerPrefsBridge.Instance.PlayerInfo,
                                                _OnChoosePlayerIcon, _OnClosePlayerInfoUI);
        }
    }

    /// <summary>
    /// Closes player info through its own close handler, then restores the lobby.
    /// </summary>
    private void _OnClosePlayerInfoUI(GameObject btn)
    {
        if (mPlayerInfoView != null)
        {
            mPlayerInfoView.OnCloseUIDelegate(btn);
            mPlayerInfoView = null;
        }
        ShowLobbyUI(null);
    }

    /// <summary>
    /// Asks for chapter data; the reply loads the world map scene, so music stops here before the
    /// load.
    /// </summary>
    private void _OnDungeonsDelegate(GameObject btn)
    {
        CloseActiveUI();
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChapterInfo());
        GUIBridge.Instance.SetMsgColliderState(true);
        LocalAppSetting.Instance.StopBGM();
    }
 
    /// <summary>
    /// Hides the top bar and loads the world map level, handing the reply packet to the next app.
    /// </summary>
    private void S2C_ChapterInfo(BinaryReader ios)
    {
        NetPacket.ChapterInfo packet = ProtocolBridge.Instance.ChapterInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        if (GUIBridge.Instance.TopController != null)
        {
            GUIBridge.Instance.TopController.MyVeiw.HideUI();
        }
        GUIBridge.Instance.CloseSystemTips();
        SceneBridge.Instance.OnLoadLevel(SceneBridge.WorldMap, LevelType.WorldApp, packet);
    }

    /// <summary>
    /// Returns true when any guide hero has an action available in the hero house, used to light
    /// the hero entry.
    /// </summary>
    private bool CheckWarriorRecruitState()
    {
        int heroCount = PlayerPrefsBridge.Instance.HerosCount;
        List<HeroGuide> tempGuide = HeroGuide.HeroGuidFetcher.GetAllHeroGuid();

        for(int i = 0; i < tempGuide.Count; i ++)
        {
            Hero hero = PlayerPrefsBridge.Instance.GetHeroByGId(tempGuide[i].RecruitHeroIdx);
            
            //为了战士招募而设计，当升级和突破的红点消除后，招募的红点还要存在，实例化固定
            HeroTrainingUIController.RecruitHero recruitHero = new HeroTrainingUIController.RecruitHero();
            // An owned hero qualifies when its fragments reach UpQualityGoods1[1] and gold covers
            // UpQualityGold, or when it is below its level cap and any ITEM-type item is held.
            if(hero != null)
            {
                recruitHero.Current = hero;
                recruitHero.IsRecruit = true;
                Goods tempFrag = PlayerPrefsBridge.Instance.GetGoodsById(hero.FragmentIdx);
                if (tempFrag != null && tempFrag.Count >= recruitHero.Current.UpQualityGoods1[1]
                    && PlayerPrefsBridge.Instance.Gold >= recruitHero.Current.UpQualityGold)
                    return true;
                if (recruitHero.Current.Level < GetHeroMaxLv(hero)
                    && PlayerPrefsBridge.Instance.GoodsCount > 0)
                {
                    //战士等级提升升级需要秘药，目前由商店购买，当升级按钮点击后还没有秘药公式
                    //获取秘药按钮没有亮
                    for(int j = PlayerPrefsBridge.Instance.GoodsCount, k = 0; k < j; ++k)
                    {
                        Goods item = PlayerPrefsBridge.Instance.GetGoodsByPos(k);
                        if(item is Item && (item as Item).IType == Item.Type.ITEM)
                            return true;
                    }
                }
            }
            else
            {
                hero = Hero.HeroFetcher.GetHeroCopy(tempGuide[i].RecruitHeroIdx);
                // A guide entry whose hero config is missing logs an error and ends the whole
                // check with false.
                if (hero == null)
                {
                    LogListener.LogError("配置表出错idx = " + tempGuide[i].RecruitHeroIdx + "的英雄不存在");
                    return false;
                }

                recruitHero.Current = hero;
                Goods fragment = PlayerPrefsBridge.Instance.GetGoodsById(recruitHero.Current.FragmentIdx);
                // A hero not yet owned qualifies when fragments reach FragmentAmount. Example:
                // FragmentAmount 30 with 30 fragments held returns true.
                if (fragment != null && fragment.Count >= recruitHero.Current.FragmentAmount)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Opens smithing through the training controller and turns off the main camera while the
    /// full-screen view is up.
    /// </summary>
    public void _OnSmithyDelegate(GameObject btn)
    {
        CloseActiveUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		if(mHeroTrainingUIController == null)
		{
			mHeroTrainingUIController = this.gameObject.AddComponent<HeroTrainingUIController>();
		}
        mHeroTrainingUIController.OpenEquipSmithing(this, _OnCloseSmithyUI);
        mMainCamera.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Acts only while smithing is shown, so CloseActiveUI can call it every time; it turns the
    /// camera back on and restores the lobby.
    /// </summary>
    private void _OnCloseSmithyUI(GameObject btn)
    {
        if (mHeroTrainingUIController != null && mHeroTrainingUIController.IsSmityUI)
        {
            mHeroTrainingUIController._OnClosedSmithingDelegate(btn);
            mMainCamera.gameObject.SetActive(true);
            ShowLobbyUI(null);
            GUIBridge.Instance.CloseSystemTips();
        }
    }
    
    /// <summary>
    /// Clears the hero dot, moves the camera to the hero anchor and opens hero training; the
    /// controller was created in OnLevelLoaded.
    /// </summary>
    public void _OnWarriorDelegate(GameObject btn)
    {
        CheckInfoTipsByType(RedStateType.Hero, false);
        CloseActiveUI();
        HideLobbyUI();

        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        SwichCamera(true);
        
        mHeroTrainingUIController.OpenHeroTrainingUI();
    }
    
    /// <summary>
    /// Acts only when a training view is active, then returns the camera to the lobby anchor.
    /// </summary>
    private void _OnCloseHeroTrainingUI(GameObject btn)
    {
        if(mHeroTrainingUIController != null && mHeroTrainingUIController.IsAnyUIActive)
        {
            mHeroTrainingUIController.OnCloseHeroTrainingUI();
            SwichCamera(false);
			ShowLobbyUI(null);
        }
    }
    
    /// <summary>
    /// Shows a tip and restores the lobby; no view opens.
    /// </summary>
    public void _OnHeroDestinyDelegate(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
        ShowLobbyUI(null);
    }
    
    public void OnQuitHeroDestiny()
    {
        ShowLobbyUI(null);
    }

    /// <summary>
    /// Forwards to the training controller; used as a "where to get" action.
    /// </summary>
    private void _OnHeroConversineDelegate(GameObject btn)
    {
        mHeroTrainingUIController.OnHeroConversineDelegate(btn);
    }
    
    /// <summary>
    /// Closes the get-tips view if open and clears system tips either way.
    /// </summary>
    public void OnCloseGetTips(GameObject btn)
    {
        if (mGetTipsView != null)
        {
			mGetTipsView.CloseUI(0f);
            mGetTipsView = null;
        }
        GUIBridge.Instance.CloseSystemTips();
    }
    
    /// <summary>
    /// Checks kitchen ownership directly rather than through JudgeFunctionUnlock; the top bar is
    /// shown before the check, so a locked kitchen leaves it visible with the warning.
    /// </summary>
    public void OnKitchenDelegate(GameObject btn)
    {
        Heirloom kicthenDes = PlayerPrefsBridge.Instance.GetHeirloomById((int)LobbyFunction.Kitchen);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        
        if (kicthenDes == null)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010017, new object[]{HeirloomTipList[LobbyFunction.Kitchen]}), null, false);
            return;
        }
        CloseActiveUI();
		if(mKicthenUIController == null)
		{
			mKicthenUIController = this.gameObject.AddComponent<KicthenNewUIController>();
		}
		mKicthenUIController.OpenKitchenUI(this, _OnCloseKitchenUI);
        mMainCamera.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Acts only while the kitchen is open; both the botting and kitchen dots are refreshed because
    /// kitchen jobs feed both checks.
    /// </summary>
    private void _OnCloseKitchenUI(GameObject btn)
    {
        if (mKicthenUIController != null && mKicthenUIController.IsUIActive)
        {
			mKicthenUIController.ClosedKicthenUI(null);
            mMainCamera.gameObject.SetActive(true);
            CheckInfoTipsByType(RedStateType.Bot, true);
            CheckInfoTipsByType(RedStateType.Kitchen, true);
            ShowLobbyUI(null);
            GUIBridge.Instance.CloseSystemTips();
        }
    }
    
    /// <summary>
    /// Locked building development shows the heirloom tip; otherwise opens the building view and
    /// clears its dot. GotoBuilding calls this right after choosing a building.
    /// </summary>
    private void _OnBuildingDevelopDelegate(GameObject btn)
    {
        if(!JudgeFunctionUnlock(LobbyFunction.Building))
        {
        	string warning = LTLocalization.Get(928010038, new object[]{HeirloomTipList[LobbyFunction.Building]});
        	
        	GUIBridge.Instance.ShowSystemTips(Vector3.zero, warning, null, false);
            ShowLobbyUI(null);
            return;
        }
        
        CloseActiveUI();
        if(mBuildingUIController == null)
        {
			mBuildingUIController = this.gameObject.AddComponent<BuildingUIController>();
        }
        mBuildingUIController.OpenBuildingUI(this, _OnCloseBuildingUI);
    	CheckInfoTipsByType(RedStateType.Building, false);
    }
    
    /// <summary>
    /// Acts only while the building view is active, then re-checks the building dot against the
    /// stored levels.
    /// </summary>
    private void _OnCloseBuildingUI(GameObject btn)
    {
        if (mBuildingUIController != null && mBuildingUIController.IsUIActive)
        {
        	mBuildingUIController.ClosedBuildingUI();
            CheckInfoTipsByType(RedStateType.Building, true);
            ShowLobbyUI(null);
        }
    }
    
    /// <summary>
    /// Searches the building's AttrType for aType and returns the coefficient at the same index of
    /// AttributeCoeff, or -1 when absent or when the building is null. Example: AttrType [Vigour,
    /// AddGold] with coefficients [5, 200] gives 200 for AddGold.
    /// </summary>
    public int GetBuildingCoff(Building building, Building.AttributeType aType)
    {
        int Coff = -1;
        if (building != null)
        {
            for (int i = 0; i < building.AttrType.Length; ++i)
            {
                if (building.AttrType[i] == aType)
                {
                    Coff = building.AttributeCoeff[i];
                    break;
                }
            }
        }
        else
        {
            LogListener.LogError("GetBuildingCoff失败building为null");
        }
        return Coff;
    }
    
    /// <summary>
    /// Shows a tip with a building's first description lines; button names with no building
    /// (EndlessTower, Activity, Forge or unknown) return without a tip.
    /// </summary>
    public void OnBuildingTips(GameObject btn)
    {
        Building building = null;
        switch (btn.name)
        {
            case "World":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.World);
                break;
            case "Kitchen":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Kitchen);
                break;
            case "EndlessTower":
                break;
            case "Barracks":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Barracks);
                break;
            case "Vigor":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Vigour);
                break;
            case "Dungeons":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Dungeons);
                break;
            case "Activity":
                break;
            case "Forge":
                break;
            case "Gold":
                building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
                break;
        }
        if (building == null)
        {
            return;
        }
        GameObject gameTips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
        if (gameTips != null)
        {
            UI_GameTips_Logic gameTipsLogic = gameTips.AddComponent<UI_GameTips_Logic>();
            gameTipsLogic.OpenUI();
            string details = string.Empty;
            // The first entry of each description array is joined with newlines, and empty or
            // missing arrays are skipped.
            if (building.AttributeDesc1 != null && building.AttributeDesc1.Length > 0)
            {
                details += building.AttributeDesc1[0];
            }
            if (building.AttributeDesc2 != null && building.AttributeDesc2.Length > 0)
            {
                details += "\n" + building.AttributeDesc2[0];
            }
            if (building.AttributeDesc3 != null && building.AttributeDesc3.Length > 0)
            {
                details += "\n" + building.AttributeDesc3[0];
            }
            gameTipsLogic.ShowBuildingTips(btn, details, 50f);
        }
    }
    #region 邮箱信息
    /// <summary>
    /// Mail count callback given to CommonMailApp in Awake.
    /// </summary>
    public void _OnChangeMailNumberDelegate()
    {
    	CheckInfoTipsByType(RedStateType.Mail, true);
    }

	public void _OnMailDelegate(GameObject btn)
	{
		CloseActiveUI();
		HideLobbyUI();
        CommonMailApp.Instance.OpenMailUI(_OnMailBackDelegate);
	}

	/// <summary>
	/// Back from a mail detail returns to the list at the page holding that mail; back from the
	/// list closes mail. Example: detail 7 with MaxPerPage 5 gives (7-1)/5 = 1, the second page.
	/// </summary>
	public void _OnMailBackDelegate(GameObject btn)
	{
		UI_Mail_View uiView = CommonMailApp.Instance.MailUIView;
        mMailLogic = CommonMailApp.Instance.MailUILogic;
		if(uiView.MailDetailPanel.activeInHierarchy)
        {
			int idx = (mMailLogic.CurDetailPage - 1) / mMailLogic.MaxPerPage;
			uiView.MailWrap.SetOriIdx(idx);
			uiView.MailDetailPanel.transform.parent.gameObject.SetActive(false);

			uiView.MailListPanel.SetActive(true);
			// Page arrows show only when the mail count exceeds one page.
			uiView.LeftArrows.SetActive(mMailLogic.TotalMailCout > mMailLogic.MaxPerPage);
			uiView.RightArrows.SetActive(mMailLogic.TotalMailCout > mMailLogic.MaxPerPage);
		}
        else
        {
            CloseMailUI();
		}
	
	}
    
    /// <summary>
    /// Closes mail only when the mail app has a live view, so the unconditional call in
    /// CloseActiveUI is harmless.
    /// </summary>
    private void CloseMailUI()
    {
        if (CommonMailApp.Instance.MailUILogic != null)
        {
            mMailLogic = null;
            CheckInfoTipsByType(RedStateType.Mail, true);
            CommonMailApp.Instance.CloseUI();
            ShowLobbyUI(null);
            GUIBridge.Instance.CloseSystemTips();
        }
    }
    #endregion
    
    /// <summary>
    /// Opens storage with every Item that is not food, and turns the main camera off while it
    /// shows.
    /// </summary>
    public void _OnStorageDelegate(GameObject btn)
    {
        CloseActiveUI();
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Storage, GUIBridge.UI_Root);
        if (content != null)
        {
            HideLobbyUI();
            mStorageView = content.AddComponent<UI_Storage_Logic>();
            List<Item> itemList = new List<Item>();
            for (int i = 0; i < PlayerPrefsBridge.Instance.GoodsCount; i++)
            {
                Goods goods = PlayerPrefsBridge.Instance.GetGoodsByPos(i);
                if (goods is Item && ((Item)goods).IType != Item.Type.FOOD)
                {
                    itemList.Add((Item)goods);
                }
            }
            mStorageView.OpenUI(itemList, _OnClosedStorageDelegate);
            GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
            mMainCamera.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Closes storage, turns the camera back on and restores the lobby.
    /// </summary>
    public void _OnClosedStorageDelegate(GameObject btn)
    {
        mStorageView.ClosedUI(0f);
        mMainCamera.gameObject.SetActive(true);
        GUIBridge.Instance.CloseSystemTips();
        ShowLobbyUI(null);
    }

	/// <summary>
	/// Requests boss activity data; S2C_BossActivityInfo opens the view.
	/// </summary>
	private void _OnBossFightDelegate(GameObject btn)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BossActivityInfo());
        GUIBridge.Instance.SetMsgColliderState(true);
	}
	
	private void S2C_BossActivityInfo(BinaryReader ios)
	{
		NetPacket.BossActivityInfo packet = ProtocolBridge.Instance.BossActivityInfo(ios);
		GUIBridge.Instance.SetMsgColliderState(false);
		CloseActiveUI();
		
		GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BossFight, GUIBridge.UI_Root);
		if(content != null)
		{
			HideLobbyUI();
			GUIBridge.Instance.TopController.MyVeiw.HideUI();
			// Example: a first reply with 5000 HP sets the maximum to 5000; a later reply with
			// 3000 shows 3000 out of 5000.
			if(packet.S_BossHp > bossMaxHp)
			{
				bossMaxHp = packet.S_BossHp;
			}
			mBossFightUI = content.AddComponent<UI_BossFight_Logic>();
			mBossFightUI.OpenUI(packet.S_ActivityIdx, packet.S_Rank, packet.S_Damage, packet.S_BossHp, bossMaxHp, 0, PlayerPrefsBridge.Instance.PlayerName, 
			                    PlayerPrefsBridge.Instance.GuildName, _CloseBossFightUI, _ChooseBossFightHero, _ChooseBossFightHeirloom, _EnterBossFight, _FreeHeirloomPos);
		}
	}

	/// <summary>
	/// Refreshes the boss ranking; the activity config is cast to BossActivity.
	/// </summary>
	private void S2C_BossActivityRanks(BinaryReader ios)
	{
		NetPacket.BossActivityRanks packet = ProtocolBridge.Instance.BossActivityRanks(ios);
		GUIBridge.Instance.SetMsgColliderState(false);
		if(mBossFightUI != null)
		{
			MultiActivity temp = MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(packet.ActivityIdx);
			mBossFightUI.RefreshRank((BossActivity)temp, packet.S_Ranks);
		}
	}
	
	/// <summary>
	/// The boss team is stored in EndlessTowerQueue, shared with the endless tower, and the boss
	/// view is hidden while the team picker shows.
	/// </summary>
	private void _ChooseBossFightHero(GameObject btn)
	{
		int[] teamQueue = PlayerPrefsBridge.Instance.EndlessTowerQueue;
		UI_ChangeTeam_Logic teamLogic = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928010140), _OnChoiceTeamBackDelegate);
		teamLogic.InitFight(teamQueue, null, _OnChooseHeroDelegate, UI_ChangeTeam_Logic.TeamType.Fight, 0);
		mBossFightUI.HideUI(false);
	}
	
	private void _OnChoiceTeamBackDelegate(GameObject btn)
	{
		GUIBridge.Instance.CloseChangeTeamUI(btn);
		mBossFightUI.ShowUI(false);
	}
	
	/// <summary>
	/// Copies the picked heroes into the saved team; slots past the picked count repeat slot 0,
	/// already overwritten. Example: saved length 3 and picked [a, b] give [a, b, a].
	/// </summary>
	private void _OnChooseHeroDelegate(GameObject btn)
	{
		int[] teamQueue = GUIBridge.Instance.GetTeam(true);
		int[] saveTeamQueue = PlayerPrefsBridge.Instance.EndlessTowerQueue;
		for(int i = 0; i < saveTeamQueue.Length; i ++)
		{
			if(i < teamQueue.Length)
				saveTeamQueue[i] = teamQueue[i];
			else
				saveTeamQueue[i] = saveTeamQueue[0];
		}
		PlayerPrefsBridge.Instance.EndlessTowerQueue = saveTeamQueue;
		_OnChoiceTeamBackDelegate(btn);
		mBossFightUI.RefreshHero(saveTeamQueue);
	}
	
	/// <summary>
	/// Hides the boss view and opens the heirloom chooser with confirm and close callbacks.
	/// </summary>
	private void _ChooseBossFightHeirloom(GameObject btn)
	{
		if(mBossFightUI != null)
		{
			mBossFightUI.HideUI(false);
		}
		GUIBridge.Instance.OpenChooseHeirloomUI(_OnEnsureHeirloom, _CloseChangeHeirloom);
	}
	
	/// <summary>
	/// Closing the chooser refreshes the boss view's heirlooms and shows it again.
	/// </summary>
	private void _CloseChangeHeirloom(GameObject btn)
	{
		if(mChangeHeirloom != null)
		{
			mChangeHeirloom.CloseUI();
			mChangeHeirloom = null;
		}

		mBossFightUI.RefreshHeirloom();
		mBossFightUI.ShowUI(false);
	}

	/// <summary>
	/// Saves the selected heirloom skill order before closing the chooser.
	/// </summary>
	private void _OnEnsureHeirloom(GameObject btn)
	{
		if(mChangeHeirloom != null)
		{
			int[] teamQueue = mChangeHeirloom.SelectedIdx;
			PlayerPrefsBridge.Instance.SaveHeirloomSkillQueue(teamQueue);

			_CloseChangeHeirloom(btn);
		}
	}
    
	/// <summary>
	/// Only shows a localized tip.
	/// </summary>
	public void _FreeHeirloomPos(GameObject btn)
	{
		string content = LTLocalization.Get(928090024);
		GUIBridge.Instance.ShowSystemTips(Vector3.zero, content, null, false);
	}
	
	private void C2S_FreeHeirloomPos(GameObject btn)
	{
		// The cost index is the owned slot count clamped to the last table entry. Example: a
		// four-entry table with six slots uses index 3; Abs makes the cost positive.
		int posHaveCount = Mathf.Min(GameSetting.Instance.HeirloomUnlockCost.Length - 1, PlayerPrefsBridge.Instance.HeirloomQueueCount);
		int posCost = Mathf.Abs(GameSetting.Instance.HeirloomUnlockCost[posHaveCount]);
		
		// With too little gold CheckIfGoldFit takes the GotoBuyGold route instead of sending.
		if(GUIBridge.CheckIfGoldFit(posCost, GotoBuyGold))
		{
			GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
			NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AddHeirloomQueue());
			GUIBridge.Instance.SetMsgColliderState(true);
		}
	}

	private void _EnterBossFight(GameObject btn)
	{
		LogListener.Log("进入战斗");
		
		// The boss fight reuses the endless tower's activity idx and team.
		int branchActivityIdx = PlayerPrefsBridge.Instance.EndlessTowerActivityIdx;
		int[] teamIdx = new int[3];
		// The first three saved hero ids are turned into hero positions with IndexOfHero before
		// sending.
		for(int i = 0; i < teamIdx.Length; i++)
		{
			teamIdx[i] = PlayerPrefsBridge.Instance.IndexOfHero(PlayerPrefsBridge.Instance.EndlessTowerQueue[i]);
		}
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EnterBossActivity(teamIdx, branchActivityIdx));
		GUIBridge.Instance.SetMsgColliderState(true);
	}
	
	/// <summary>
	/// Loads the endless-tower level with the reply and overlays the ready screen; the boss name is
	/// the first defender's name.
	/// </summary>
	private void S2C_EnterActivityDungeons(BinaryReader ios)
	{
		NetPacket.EnterEndlessTower packet = ProtocolBridge.Instance.EnterEndlessTower(ios);
		GUIBridge.Instance.SetMsgColliderState(false, 2f);
		LocalAppSetting.Instance.StopBGM();
		SceneBridge.Instance.OnLoadLevel(SceneBridge.EndLessTower1, LevelType.EndLessTower, packet);
		GameObject pvpReadyObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PVPReady, GUIBridge.UI_Root);
		if (pvpReadyObj != null)
		{
			UI_PVPReady_Logic pvpReadyLogic = pvpReadyObj.AddComponent<UI_PVPReady_Logic>();
            bool isPlayerFirst = false;
            string playerName = PlayerPrefsBridge.Instance.PlayerName;
			string bossName = packet.S_DefenderQueue[0].Name;
        	pvpReadyLogic.OpenUI(false, isPlayerFirst, packet.S_MaxWaitTime, bossName, 0, packet.S_DefenderQueue, playerName, 0, packet.S_AttackerQueue);
		}
	}

	/// <summary>
	/// Closes the boss view if open and restores the lobby.
	/// </summary>
	private void _CloseBossFightUI(GameObject btn)
	{
		if(mBossFightUI != null)
		{
			mBossFightUI.CloseUI();
			mBossFightUI = null;
		}
		ShowLobbyUI(null);
	}
    
    private void _OnVipDelegate(GameObject btn)
    {
        GUIBridge.Instance.SetMsgColliderState(true);
    }
    
    public void S2C_Pay(BinaryReader ios)
    {
        GUIBridge.Instance.SetMsgColliderState(false);
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    
    /// <summary>
    /// Closes the recharge shop too, then the VIP view, and re-shows the main view and top bar.
    /// </summary>
    public void _OnClosedVipDelegate(GameObject obj)
    {
        if (mRechargeShopView != null) {
            mRechargeShopView.CloseUI(0f);
            mRechargeShopView = null;
        }
        GUIBridge.Instance.CloseSystemTips();
        mVIPView.ClosedUI(1f);
        mVIPView = null;
        mMainView.ShowUI(false);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
    }
    
    /// <summary>
    /// Opens the recruit shop with draw options listed from RED quality down to NULL by walking the
    /// enum values downward; qualities without a DrawCard row are skipped.
    /// </summary>
    private void _OpenChestShop(GameObject btn)
    {
        CloseActiveUI();
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestShop, GUIBridge.UI_Root);
        if(content != null)
        {
            HideLobbyUI();
            GUIBridge.Instance.TopController.MyVeiw.HideUI();
            
            List<DrawCard> NoviceList = new List<DrawCard>();
            for(int i = (int)DescObject.Quality.RED; i >= (int)DescObject.Quality.NULL; -- i)
            {
                DrawCard drawCard = DrawCard.DrawCardFetcher.GetDrawCardCopy((DescObject.Quality)i);
                if(drawCard != null)
                {
                    NoviceList.Add(drawCard);
                }
            }
            mChestShopJapan = content.AddComponent<UI_ChestShopJapan_Logic>();
            mChestShopJapan.OpenUI(PlayerPrefsBridge.Instance.TotalDiamond, PlayerPrefsBridge.Instance.Fragment, NoviceList,
                GotoBuyDiamond, C2S_BoxCardInfo, C2S_BuyBoxCard, 
                _OnBuyChest, _CloseChestShop);
            // The main camera is off and the recruit music plays until _CloseChestShop reverses
            // both.
            mMainCamera.gameObject.SetActive(false);
            LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_Recruit);
        }
    }
    
    /// <summary>
    /// Builds the confirm box for a draw; the quality comes from the clicked button's view.
    /// </summary>
    private void _OnBuyChest(GameObject btn)
    {
        UI_ChestJapanButton_View view = btn.GetComponent<UI_ChestJapanButton_View>();
        DrawCard drawCard = DrawCard.DrawCardFetcher.GetDrawCardCopy(view.BtnQuality);
        if (drawCard == null)
        {
            LogListener.LogError("未找到对应DrawCard配置 qulity = " + view.BtnQuality);
            return;
        }
        if (mChestShopJapan != null)
        {
            // The hero list is captured before buying so the reveal in S2C_BuyChest can compare
            // against it.
            playerHeros = mChestShopJapan.GetPlayerHeros();
        }
        // A positive diamond cost makes the draw a diamond draw; otherwise it costs fragments.
        bool isDiamond = drawCard.DiamondCost > 0;
        int cost = isDiamond ? drawCard.DiamondCost : drawCard.FragmentCost;
        if (isDiamond)
        {
            // SILVER diamond draws are free once FreeDiamondTime has passed; BRONZE fragment draws
            // follow the same rule with FreeFragmentTime.
            if (PlayerPrefsBridge.Instance.FreeDiamondTime <= GameClient.ServerTime 
                && view.BtnQuality == DescObject.Quality.SILVER)
            {
                cost = 0;
            }
            // Too few diamonds routes to the diamond shop; too few fragments only shows a tip.
            if (!GUIBridge.CheckIfDiamondFit(cost, GotoBuyDiamond))
            {
                return;
            }
        }
        else 
        {
            if (PlayerPrefsBridge.Instance.FreeFragmentTime <= GameClient.ServerTime 
                && view.BtnQuality == DescObject.Quality.BRONZE)
            {
                cost = 0;
            }
            if (cost > PlayerPrefsBridge.Instance.Fragment)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920970009), null, false);
                return;
            }
        }
        // CanSummonHeroNum
        int heroCount = 0;
        // Heroes promised per draw by quality. Example: GOLD with DiamondCost 280 stays at 280
        // diamonds and promises 10 heroes.
        switch (view.BtnQuality)
        {
            case DescObject.Quality.NULL:
                break;
            case DescObject.Quality.BRONZE:
                heroCount = 1;
                break;
            case DescObject.Quality.SILVER:
                heroCount = 1;
                break;
            case DescObject.Quality.GOLD:
                heroCount = 10;
                break;
            case DescObject.Quality.RED:
                heroCount = 11;
                break;
            case DescObject.Quality.PURPLE:
                break;
        }
        string title = isDiamond ? LTLocalization.Get(920970012) : LTLocalization.Get(920970011);
        int languageId = isDiamond ? 920970018 : 920970008;
        string costString = "[f9f900]" + cost + "[-]";
        int idx = drawCard.Idx;
        string ensureDes = title;
        string description = LTLocalization.Get(languageId, new object[] { heroCount, costString });
        string time = string.Empty;
        string jumpStr = LTLocalization.Get(920370099);
        string Ok = LTLocalization.Get(920970017);
        // idx goes to the warning tip; C2S_BuyChest reads the chest index back from the clicked
        // button's name.
        GUIBridge.Instance.ShowWarningTips(ensureDes, description, time, Ok, jumpStr, idx, C2S_BuyChest, GUIBridge.Instance._OnCloseWarningTipsDelegate);
    }

    /// <summary>
    /// Parses the chest index from the button name, closes the confirm box and disables buying
    /// until the reveal ends.
    /// </summary>
    private void C2S_BuyChest(GameObject btn)
    {
        int ChestIdx = 0;
        int.TryParse(btn.name, out ChestIdx);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        mChestShopJapan.CanotBuy(false);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyChest((int)ChestIdx));
        GUIBridge.Instance.SetMsgColliderState(true);
    }
    
    /// <summary>
    /// Hides the shop and opens the chest reveal with the drawn chest and the hero list captured
    /// earlier.
    /// </summary>
    private void S2C_BuyChest(BinaryReader ios)
    {
        NetPacket.BuyChest packet = ProtocolBridge.Instance.BuyChest(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        mChestShopJapan.gameObject.SetActive(false);
        GUIBridge.Instance.OpenChestUI(packet.S_Chest, _OnFinfishChestUI, true, true, playerHeros);
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    
    /// <summary>
    /// After the reveal the shop returns, buying is re-enabled and the native evaluation prompt is
    /// shown when a native bridge exists.
    /// </summary>
    private void _OnFinfishChestUI(GameObject btn)
    {
        mChestShopJapan.gameObject.SetActive(true);
        mChestShopJapan.CanotBuy(true);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.SetFragmentShow(true);
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        if (AppBridge.Instance.NativeBridge != null)
        {
            AppBridge.Instance.NativeBridge.ShowEvaluate();
        }
    }
    
    /// <summary>
    /// Closes whichever shop variant is open and always turns the main camera and city music back
    /// on.
    /// </summary>
    private void _CloseChestShop(GameObject btn)
    {
        if (mChestShop != null && mChestShop.ChectIfCanCloseUI())
        {
            mChestShop.CloseUI();
            mChestShop = null;
            ShowLobbyUI(null);
        }
        if (mChestShopJapan != null)
        {
            mChestShopJapan.CloseUI();
            mChestShopJapan = null;
            ShowLobbyUI(null);
        }
        mMainCamera.gameObject.SetActive(true);
        LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
    }

    /// <summary>
    /// A null button keeps the previous refresh flag, so only real button presses change it.
    /// </summary>
    private void C2S_BoxCardInfo(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        if(btn != null)
        {
            mBoxIsRefesh = btn.name == "RefeshBox";
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BoxCardInfo(mBoxIsRefesh));
        GUIBridge.Instance.SetMsgColliderState(true);
    }

    private void S2C_BoxCardInfo(BinaryReader ios)
    {
        NetPacket.BoxCardInfo packet = ProtocolBridge.Instance.BoxCardInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        if(mChestShopJapan != null)
        {
            List<Product> list = new List<Product>();
			for(int i = 0; i < packet.S_Rewards.Length; i ++)
				list.Add(packet.S_Rewards[i]);
			
			List<bool> isOpenedIdx = new List<bool>();
			// The low 20 bits of S_State mark opened slots. Example: S_State 5 sets bits 0 and 2,
			// giving [true, false, true, false, ...].
			for(int i = 0; i < 20; i ++)
			{
				int idx = TUtils.GetBit(packet.S_State, i);
				if(idx == 0)
					isOpenedIdx.Add(false);
				if(idx == 1)
					isOpenedIdx.Add(true);
			}
			mChestShopJapan.OnOpenLuckBox(list, packet.IsRefresh, isOpenedIdx, mBoxIsRefesh);
        }
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    /// <summary>
    /// The card position is parsed from the button name; a request is sent only for a position of 0
    /// or more.
    /// </summary>
    private void C2S_BuyBoxCard(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        int idx = -1;
        int.TryParse(btn.name, out idx);
        if(idx > -1)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyBoxCard(idx));
            GUIBridge.Instance.SetMsgColliderState(true);
        }
    }

    /// <summary>
    /// Passes the bought card's position and reward to the shop and refreshes the top bar.
    /// </summary>
    private void S2C_BuyBoxCard(BinaryReader ios)
    {
        NetPacket.BuyBoxCard packet = ProtocolBridge.Instance.BuyBoxCard(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        GUIBridge.Instance.HideWaitingBar(false);
        mChestShopJapan.OnBuyCard(packet.Pos, packet.S_Reward);
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    #region Shop
    /// <summary>
    /// Asks for shop data the first time; an open shop is just shown again.
    /// </summary>
    private void _OnOpenShopDelegate(GameObject btn)
    {
		if (mRechargeShopView == null)
		{
			NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RechargeShopInfo());
			GUIBridge.Instance.SetMsgColliderState(true);
		}
		else
		{
			mRechargeShopView.ShowUI(false);
		}

    }

	private void S2C_RechargeShopInfo(BinaryReader ios)
	{
		NetPacket.RechargeShopInfo packet = ProtocolBridge.Instance.RechargeShopInfo(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false);
		_OnOpenShop(packet.EndTime, packet.RechargeIdx);
	}

    /// <summary>
    /// Rebuilds the recharge shop: every product starts buyable, and one whose Idx appears in
    /// rechargeIdx is marked not buyable.
    /// </summary>
    private void _OnOpenShop(long activeTime, int[] rechargeIdx)
    {
        // Returns the lobby to its Main table and closes the vigor panel before opening.
        mLobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
		_OnCloseBuyVigor(null);
        CloseActiveUI();
        if (mRechargeShopView == null)
        {
            GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RechargeShop, GUIBridge.UI_Root);
            if (content != null)
            {
                HideLobbyUI();
                GUIBridge.Instance.CloseSystemTips();
                GUIBridge.Instance.TopController.MyVeiw.ShowUI();
                GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
                
                List<Recharge> tempGoods = Recharge.RechargeFether.GetAllRecharges();
                List<UI_RechargeShop_Logic.RechargeInfo> goodsList = new List<UI_RechargeShop_Logic.RechargeInfo>();
                
                for(int i = 0; i < tempGoods.Count; i ++)
                {
                    UI_RechargeShop_Logic.RechargeInfo tempInfo = new UI_RechargeShop_Logic.RechargeInfo();
                    tempInfo.GoodsInfo = tempGoods[i];
                    tempInfo.isCanBuy = true;
                    for(int j = 0; j < rechargeIdx.Length; j ++)
                    {
                        if(tempGoods[i].Idx == rechargeIdx[j])
                        {
                            tempInfo.isCanBuy = false;
                            break;
                        }
                    }
                    goodsList.Add(tempInfo);
                }
                string shopTitleName = LTLocalization.Get(920110011);
                mRechargeShopView = content.AddComponent<UI_RechargeShop_Logic>();
                mRechargeShopView.OpenUI(shopTitleName, activeTime, goodsList, _QuitShopDelegate, _OnShopGotoVipDelegate, _OnBuyCommodityDelegate);
                List<Law> legalList = Law.LawFetcher.GetAllLaw();
                int idx = legalList.Count;
                // The legal button shows the name of the last Law entry, so at least one Law row
                // must exist.
                mRechargeShopView.SetLegalBtn(legalList[idx - 1].Name, _OnClickLegalDelegate);
            }
        }
        else
        {
            LogListener.LogError("上一个" + GUIBridge.UI_RechargeShop + "还未销毁");
        }
    }

	/// <summary>
	/// Hides the shop, opens the last legal text and hides the top bar; both close callbacks return
	/// to the shop.
	/// </summary>
	private void _OnClickLegalDelegate(GameObject btn)
	{
		if (mRechargeShopView != null)
		{
			mRechargeShopView.HideUI(false);
		}
		GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LegalTreaty, GUIBridge.UI_Root);
		if (obj != null)
		{
			mLegalTreatyView = obj.AddComponent<UI_LegalTreaty_Logic>();
			mLegalTreatyView.OpenUI(_OnShowShop, _OnShowShop);
			
			List<Law> legalList = Law.LawFetcher.GetAllLaw();
			mLegalTreatyView.SetOneLegal(legalList.Count - 1, false, null, null);
			GUIBridge.Instance.TopController.MyVeiw.HideUI();
		}
	}

	private void _OnShowShop(GameObject btn)
	{
		if (mLegalTreatyView != null)
		{
			mLegalTreatyView.CloseUI();
			mLegalTreatyView = null;
		}

		if (mRechargeShopView != null)
		{
			mRechargeShopView.ShowUI(false);
			GUIBridge.Instance.TopController.MyVeiw.ShowUI();
			GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		}
	}

	/// <summary>
	/// Marks the product whose StoreIdx equals the purchased product id as no longer buyable, only
	/// while the shop is open.
	/// </summary>
	public void RefreshRecharge(string productID)
	{
		if (mRechargeShopView != null)
		{
			List<Recharge> temp = Recharge.RechargeFether.GetAllRecharges();
			Recharge tempRecharge = null;
			for (int i = 0; i < temp.Count; i++)
			{
				if (temp[i].StoreIdx.Equals(productID))
				{
					tempRecharge = temp[i];
					break;
				}
			}
			if (tempRecharge != null)
			{
				UI_RechargeShop_Logic.RechargeInfo info = new UI_RechargeShop_Logic.RechargeInfo();
				info.GoodsInfo = tempRecharge;
				info.isCanBuy = false;
				mRechargeShopView.RefeshOneGoods(info);
			}
		}
	}
    
    /// <summary>
    /// Closes and forgets the shop view, then restores the lobby.
    /// </summary>
    private void _QuitShopDelegate(GameObject btn)
    {
        GUIBridge.Instance.CloseSystemTips();
        mRechargeShopView.CloseUI(0f);
        mRechargeShopView = null;
        ShowLobbyUI(null);
    }
    
    private void _OnShopGotoVipDelegate(GameObject btn)
    {
		_QuitShopDelegate(null);
		_OnVipDelegate(null);
    }
    
    private void _OnBuyCommodityDelegate(GameObject btn)
    {
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    #endregion

    /// <summary>
    /// Opens the "where to get" panel; the shown item is the hero's quality material when the hero
    /// is owned, its fragment when not, or goods idx with the held count (0 if none).
    /// </summary>
    public void ShowGoodsGuideInfo(Hero hero, int num, int idx = 0, UIEventListener.VoidDelegate goToDelegate = null)
    {
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GetTips, GUIBridge.UI_Root);
        if (content != null)
        {
            mGetTipsView = content.AddComponent<UI_GetTips_Logic>();
            mGetTipsView.OpenUI(null);
            WelbeDex.Classes.DataDesc.Serialize.Item item = null;
            if (hero != null)
            {
                Hero tempHero = PlayerPrefsBridge.Instance.GetHeroById(hero.Idx);
                if (tempHero != null)
                {
                    item = (WelbeDex.Classes.DataDesc.Serialize.Item)Goods.GoodsFetcher.GetGoodsCopy(hero.UpQualityGoods1[0]);
                }
                else
                {
                    item = (WelbeDex.Classes.DataDesc.Serialize.Item)Goods.GoodsFetcher.GetGoodsCopy(hero.FragmentIdx);
                }
            }
            else
            {
                Goods tempItem = PlayerPrefsBridge.Instance.GetGoodsById(idx);
                if (tempItem != null)
                {
                    item = (WelbeDex.Classes.DataDesc.Serialize.Item)tempItem;
                    num = tempItem.Count;
                }
                else
                {
                    item = (WelbeDex.Classes.DataDesc.Serialize.Item)Goods.GoodsFetcher.GetGoodsCopy(idx);
                    num = 0;
                }
            }
            
            ArrayList<UIEventListener.VoidDelegate> actions = new ArrayList<UIEventListener.VoidDelegate>();
            ArrayList<bool> actionCouldDo = new ArrayList<bool>();
            // AcquireUiPath lists sources split by '|'; each token adds one action and one enabled
            // flag at the same index. Example: "Mission|DrawCard" gives two entries.
            string[] getPath = item.AcquireUiPath.Split(new char[]{'|'});
            bool unlock = false;
            for(int i = 0; i < getPath.Length; i ++)
            {
                switch(getPath[i])
                {
                case "Mission":
                    int nowChapterIdx = PlayerPrefsBridge.Instance.MainChapterIdx;
                    Chapters temChapter = null;
                    // A mission source is enabled when any chapter in AcquirePath has a
                    // FrontIdxIdx below the player's current chapter; it also stores the material
                    // target for the dungeon flow.
                    for(int j = 0; j < item.AcquirePath.Length; j ++)
                    {
                        temChapter = Chapters.ChaptersFetcher.GetChaptersCopy(item.AcquirePath[j]);
                        if(temChapter != null && temChapter.FrontIdxIdx < nowChapterIdx)
                        {
                            unlock = true;
                            break;
                        }
                    }
                    actionCouldDo.Add(unlock);
                    if(unlock)
                    {
                        actions.Add(_OnDungeonsDelegate);
						SceneBridge.MaterialGuideIdx = item.AcquirePath;
						SceneBridge.MaterialIdx = item.Idx;
                    }
                    else
                        actions.Add(ShowGudeWarningDelegate);
                    break;
                case "CombainFood":
                    unlock = JudgeFunctionUnlock(LobbyFunction.Kitchen);
                    actionCouldDo.Add(unlock);
                    if(unlock)
                        actions.Add(OnKitchenDelegate);
                    else
                        actions.Add(ShowGudeWarningDelegate);
                    break;
                case "DrawCard":
                    unlock = JudgeFunctionUnlock(LobbyFunction.DrawCard);
                    actionCouldDo.Add(unlock);
                    if(unlock)
                        actions.Add(_OpenChestShop);
                    else
                        actions.Add(ShowGudeWarningDelegate);
                    break;
                case "EndLessTower":
                    unlock = JudgeFunctionUnlock(LobbyFunction.EndlessTowar);
                    actionCouldDo.Add(unlock);
                    if(unlock)
                        actions.Add(_OnEndlessTowerDelegate);
                    else
                        actions.Add(ShowGudeWarningDelegate);
                    break;
                case "PVP":
                    actionCouldDo.Add(true);
                    actions.Add(_OnPVPDelegate);
                    break;
                case "WarriorInfo":
                    unlock = JudgeFunctionUnlock(LobbyFunction.Conversine);
                    actionCouldDo.Add(unlock);
                    if(unlock)
                        actions.Add(_OnHeroConversineDelegate);
                    else
                        actions.Add(ShowGudeWarningDelegate);
                    break;
                case "CrusadeTask":
                	actionCouldDo.Add(true);
                    actions.Add(_OnOpenCrusadeTask);
                    break;
                case "BUY":
                	actionCouldDo.Add(true);
                    actions.Add(goToDelegate);
                    break;
                case "Dice":
                	actionCouldDo.Add(true);
					actions.Add(_OnDuobaoDelegate);
					break;
                // Unknown tokens log an error and fall back to an enabled dungeon action.
                default:
                    LogListener.LogError(getPath[i] + "配置指引字段有问题!");
                    actionCouldDo.Add(true);
                    actions.Add(_OnDungeonsDelegate);
                    break;
                }
            }
            // Negative counts are shown as 0.
            if (num <= 0)
                num = 0;
            mGetTipsView.ShowNeedGoodsDetail(item, num, actions, actionCouldDo, null);
        }
    }

    private void ShowGudeWarningDelegate(GameObject obj)
    {
        LogListener.Log("对应功能未开放");
    }
 
    /// <summary>
    /// Opens settings with notice off and music on, and a callback for each settings button.
    /// </summary>
    private void _OnSettingDelegate(GameObject btn)
    {
        CloseActiveUI();
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Setting, GUIBridge.UI_Root);
        if (content != null) {
            HideLobbyUI();
            GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
            mSettingView = content.AddComponent<UI_Setting_Logic>();
            int local = PlayerPrefsData.TryAndGetIntValue("QualityLevel");
            bool isScreenNULL = PlayerPrefsData.TryAndGetIntValue("IsNeverSleep") == -1;
            bool isNoticeON = false;
            bool isMusicON = true;

            mSettingView.OpenUI(isNoticeON, isMusicON, _OnSettingQuitDelegate, C2S_Rebirth, _OnSettingPictureBtnDelegate,
                                                    _OnSettingLockScreen, _OnShowHelpShiftDelegate,
                                                    _OnLegalTreatyDelegate, _OnHelpDelegate, _OnSettingPush, _OnSetToken);
        }
    }

    private void _OnShowHelpShiftDelegate(GameObject btn)
    {
        AppBridge.Instance.SendEmail();
    }
    
    /// <summary>
    /// Logs the click, then opens legal texts over settings; a second open is ignored while one
    /// exists.
    /// </summary>
    public void _OnLegalTreatyDelegate(GameObject btn)
    {
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickLegalTreaty"));
		if (mLegalTreatyView != null)
		    return;

        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LegalTreaty, GUIBridge.UI_Root);
        if (content != null)
        {
			if (mSettingView != null)
			{
				mSettingView.HideUI(false);
			}
            mLegalTreatyView = content.AddComponent<UI_LegalTreaty_Logic>();
            mLegalTreatyView.OpenUI(_OnShowSetting, mLegalTreatyView._OnClickContentQuit);
			mLegalTreatyView.SetLegalBtn();
        }
    }

    /// <summary>
    /// Shared return for legal and help: closes whichever is open and shows settings again.
    /// </summary>
    private void _OnShowSetting(GameObject btn)
    {
        if (mLegalTreatyView != null)
        {
            mLegalTreatyView.CloseUI();
            mLegalTreatyView = null;
        }

        if (mHelpView != null)
        {
            mHelpView.CloseUI();
            mHelpView = null;
        }
        if (mSettingView != null)
        {
            mSettingView.ShowUI(false);
        }
    }

    /// <summary>
    /// Logs the click and opens help once, hiding settings.
    /// </summary>
    public void _OnHelpDelegate(GameObject btn)
    {
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickPlayerHelp"));
		if (mHelpView != null)
		    return;

        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerHelp, GUIBridge.UI_Root);
        if (content != null)
        {
			if (mSettingView != null)
			{
				mSettingView.HideUI(false);
			}
            mHelpView = content.AddComponent<UI_PlayerHelp_Logic>();
            mHelpView.OpenUI(_OnShowSetting);
        }
    }

    /// <summary>
    /// Closes settings if open and restores the lobby.
    /// </summary>
    public void _OnSettingQuitDelegate(GameObject btn)
    {
        GUIBridge.Instance.CloseSystemTips();
        if (mSettingView != null)
        {
            mSettingView.CloseUI(0f);
            mSettingView = null;
        }
        ShowLobbyUI(null);
    }

    /// <summary>
    /// Moves to the next picture quality, shows it and logs the new value.
    /// </summary>
    public void _OnSettingPictureBtnDelegate(GameObject btn)
    {
        LocalAppSetting.ChargeType qualityType = LocalAppSetting.Instance.ChangeChargeType();
        mSettingView.OnSelectCharge(qualityType, 0.3f);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ChangeQualityModle",qualityType.ToString()));
    }

    /// <summary>
    /// Toggles the never-sleep screen setting and logs the change.
    /// </summary>
    public void _OnSettingLockScreen(GameObject btn)
    {
        bool neverSleep = LocalAppSetting.Instance.ChangeLockScreenState();
        mSettingView.OnSelectScreenLock(neverSleep, 0.3f);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ChangeScreenLockModle", ""));
    }

    public void _OnSettingPush(GameObject btn)
    {
        bool notifyOn = LocalAppSetting.Instance.ChangeNotifyState();
        mSettingView.OnSelectPush(notifyOn, 0.3f);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ChangePushModle", notifyOn.ToString()));
    }

    /// <summary>
    /// Sends the rebirth request; the reply shows the disconnect confirmation, so the player
    /// reconnects afterwards.
    /// </summary>
    private void C2S_Rebirth(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        GUIBridge.Instance.SetMsgColliderState(true, 60f);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.Rebirth());
    }

    private void S2C_Rebirth(BinaryReader ios)
    {
        GUIBridge.Instance.SetMsgColliderState(false);
        string content = LTLocalization.Get(920010005);
        AppBridge.Instance.OnConfirmDisconnect(content, string.Empty);
    }

    /// <summary>
    /// Hides settings while the token tips UI is open; _OnCloseSetTokenTips shows it again.
    /// </summary>
    public void _OnSetToken(GameObject btn)
    {
        GUIBridge.Instance.OpenTokenTipsUI(true, _OnCloseSetTokenTips);
        if(mSettingView != null)
        {
            mSettingView.HideUI(false);
        }
    }

    public void _OnCloseSetTokenTips(GameObject btn)
    {
        if(mSettingView != null)
        {
            mSettingView.ShowUI(false);
        }
        GUIBridge.Instance.CloseTokenTipsUI(btn);
    }

    /// <summary>
    /// Opens the vigor panel; returns at once when the top bar refuses purchase.
    /// </summary>
    public void _OnBuyVigorDelegate(GameObject btn)
    {
        if (!GUIBridge.Instance.TopController.IsCanBuy())
        {
            return;
        }
		CloseActiveUI();
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        mLobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
        HideLobbyUI();
        
        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Vigour);
        int energyCount = GetBuildingCoff(building, Building.AttributeType.Vigour);
        long energyTime = PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime;
        // Vigor still pending is the remaining time divided by the speed, rounded up; the needed
        // count is the building coefficient minus that, floored at 0. Example: coefficient 5, 250
        // left, speed 100 gives ceil(2.5)=3 and 2 needed.
        int currentEnergyCount = Mathf.CeilToInt((float)energyTime / GameSetting.Instance.DungeonsVigorSpeed);
        int neededEnergyCount = Mathf.Max(energyCount - currentEnergyCount, 0);
        GUIBridge.Instance.TopController.ShowAddVigorTips(this, _OnCloseBuyVigor, _OnReceiveWorldVigor, neededEnergyCount);
    }

    public void _OnCloseBuyVigor(GameObject btn)
    {
        GUIBridge.Instance.TopController._OnCloseStorageBagDelegate(btn);
        ShowLobbyUI(null);
    }

    /// <summary>
    /// Claims vigor when at least one unit can be taken (same formula as above) and current vigor
    /// is below MaxVigor.
    /// </summary>
    private void _OnReceiveWorldVigor(GameObject btn)
    {
        long energyTime = PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime;
        float currentTime = (float)energyTime / (float)GameSetting.Instance.DungeonsVigorSpeed;
        int currentEnergyCount = Mathf.CeilToInt(currentTime);
        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Vigour);
        int energyCount = GetBuildingCoff(building, Building.AttributeType.Vigour);
        if (energyCount - currentEnergyCount >= 1)
        {
        	if(PlayerPrefsBridge.Instance.Vigor >= GameSetting.Instance.MaxVigor)
        	{
        	 	string fulled = LTLocalization.Get(928010127);
        	 	GUIBridge.Instance.ShowSystemTips(Vector3.zero, fulled, null, false);
        	 	return;
        	}
            if((GUIBridge.Instance.TopController.AddVigorTipsView) != null)
            {
                _OnCloseBuyVigor(null);
            }
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveWorldVigor());
            GUIBridge.Instance.SetMsgColliderState(true);
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010126), null, false);
        }
    }

    /// <summary>
    /// Shows the vigor added by the reply on the top bar.
    /// </summary>
    public void S2C_ReceiveWorldVigor(BinaryReader ios)
    {
        NetPacket.ReceiveWorldVigor packet = ProtocolBridge.Instance.ReceiveWorldVigor(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Vigour);
        int energyCount = GetBuildingCoff(building, Building.AttributeType.Vigour);
        GUIBridge.Instance.TopController.MyVeiw.ShowAddTips(UI_Top_Logic.TipsType.Vigor, packet.S_AddVigor, 0f);
    }
    
    public void UpdateVigorInfo(int maxVigor)
    {
    	GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    
    /// <summary>
    /// The first call asks for buy-gold data; while the view is open it recomputes free uses, cost
    /// and limits and restarts it with Rebegin.
    /// </summary>
    public void _OnGetBuyGoldInfo(GameObject btn)
    {
        if (mBuyGoldView == null)
        {
            CloseActiveUI();
            mLobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyGoldInfo());
        }
        else 
        {
            GUIBridge.Instance.TopController.UpdatePlayerInfo();
            Building goldBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
            int energyCount = GetBuildingCoff(goldBuilding, Building.AttributeType.AddGold_Free);
			// A missing free-use attribute (-1) becomes 0 after logging.
			if (energyCount < 0)
			{
				energyCount = 0;
                LogListener.LogError("配置出错，没有取到金币建筑的FreeAmount数据");
			}
            int playerFreeBuyGoldTimes = PlayerPrefsBridge.Instance.FreeBuyGoldAmount;
            int palyerVipLevel = PlayerPrefsBridge.Instance.VIP;
            Vip palyerVip = Vip.VipFetcher.GetVipCopy(palyerVipLevel);        
            int buyAmount = palyerVip.BuyGoldAmount;
            int todayBuyTimes = PlayerPrefsBridge.Instance.BuyGoldAmount;
            int buyGoldCost = 0;
            // The cost follows today's purchase count, clamped to the last table entry. Example:
            // costs [10, 20, 40] give 20 after one purchase and 40 after five.
            if(todayBuyTimes >= GameSetting.Instance.BuyGoldCost.Length)
            {
                LogListener.Log("金币可购买次数已达上限，buyGoldTimes = " + todayBuyTimes);
                buyGoldCost = GameSetting.Instance.BuyGoldCost[GameSetting.Instance.BuyGoldCost.Length - 1];
            }
            else
            {   
                buyGoldCost = GameSetting.Instance.BuyGoldCost[todayBuyTimes];
            }
            mBuyGoldView.Rebegin(playerFreeBuyGoldTimes, energyCount, buyGoldCost, todayBuyTimes, buyAmount, _OnBeginBuyGold);
        }
    }
    
    /// <summary>
    /// Opens the buy-gold view; apart from reading the packet, every value comes from local config
    /// and player state.
    /// </summary>
    private void S2C_BuyGoldInfo(BinaryReader ios)
    {
        NetPacket.BuyGoldInfo packet = ProtocolBridge.Instance.BuyGoldInfo(ios);
        HideLobbyUI();
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BuyGold, GUIBridge.UI_Root);
        if (content != null)
        {
            mBuyGoldView = content.AddComponent<UI_BuyGold_Logic>();
            List<BuyGold> tempBuyGold = new List<BuyGold>();
            BuyGold tempGold = null;
            List<int> tips1List = new List<int>();
            for(int i = 0; i < GameSetting.Instance.BuyGoldGoods.Length; i ++)
            {
                tips1List.Add(GameSetting.Instance.BuyGoldGoods[i]);
            }
            for(int i = 0; i < mBuyGoldResultIdx.Length; i ++)
            {
                tempGold = BuyGold.BuyGoldFetcher.GetBuyGoldCopy(mBuyGoldResultIdx[i]);
                // Normal mode lists only result rows whose first required goods is in
                // BuyGoldGoods, in mBuyGoldResultIdx order.
                if(tempGold != null && tips1List.Contains(tempGold.NeedGoods[0]))
                    tempBuyGold.Add(tempGold);
            }
            Building goldBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
            // The AddGold coefficient is the gold rate and AddGold_Free the free-use count (0 when
            // missing).
            int energyCount = GetBuildingCoff(goldBuilding, Building.AttributeType.AddGold);
            int buyGoldCost = 0;
            
            int freeBuyGoldCount = GetBuildingCoff(goldBuilding, Building.AttributeType.AddGold_Free);
            if(freeBuyGoldCount < 0)
            {
            	freeBuyGoldCount = 0;
            	LogListener.LogError("配置出错，没有取到金币建筑的FreeAmount数据");
            }
            int playerFreeBuyGoldTimes = PlayerPrefsBridge.Instance.FreeBuyGoldAmount;
            int palyerVipLevel = PlayerPrefsBridge.Instance.VIP;
            Vip palyerVip = Vip.VipFetcher.GetVipCopy(palyerVipLevel);        
            int buyAmount = palyerVip.BuyGoldAmount;
            int todayBuyTimes = PlayerPrefsBridge.Instance.BuyGoldAmount;
            if(todayBuyTimes >= GameSetting.Instance.BuyGoldCost.Length)
            {
                LogListener.Log("金币可购买次数已达上限，buyGoldTimes = " + todayBuyTimes);
                buyGoldCost = GameSetting.Instance.BuyGoldCost[GameSetting.Instance.BuyGoldCost.Length - 1];
            }
            else
            {
                buyGoldCost = GameSetting.Instance.BuyGoldCost[todayBuyTimes];
            }
            mBuyGoldView.OpenUI(tempBuyGold.ToArray(), buyGoldCost, playerFreeBuyGoldTimes, freeBuyGoldCount, todayBuyTimes, buyAmount,
				goldBuilding, energyCount,
                                _OnBeginBuyGold, _OnGetBuyGoldInfo, OnBuildingTips, _OnQuitBuyGold, RefreshBuyGoldList);
            LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_CrazyGold);
            GUIBridge.Instance.TopController.MyVeiw.HideUI(true);
            GUIBridge.Instance.TopController.MyVeiw.ShowUI();
            GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        }
    }
    
    /// <summary>
    /// Rebuilds the result list for the current mode: crazy mode keeps rows whose first goods is
    /// not in BuyGoldGoods, normal mode keeps those that are.
    /// </summary>
    private void RefreshBuyGoldList(GameObject btn, bool isInCrazyMode)
    {
    	List<BuyGold> tempBuyGold = new List<BuyGold>();
        BuyGold tempGold = null;
        List<int> tips1List = new List<int>();
        for(int i = 0; i < GameSetting.Instance.BuyGoldGoods.Length; i ++)
        {
            tips1List.Add(GameSetting.Instance.BuyGoldGoods[i]);
        }
        for(int i = 0; i < mBuyGoldResultIdx.Length; i ++)
        {
            tempGold = BuyGold.BuyGoldFetcher.GetBuyGoldCopy(mBuyGoldResultIdx[i]);
            if(tempGold != null)
            {
            	if(isInCrazyMode && (!tips1List.Contains(tempGold.NeedGoods[0])))
            		tempBuyGold.Add(tempGold);
            	else if(!isInCrazyMode && tips1List.Contains(tempGold.NeedGoods[0]))
            		tempBuyGold.Add(tempGold);
            }
        }
    	Building goldBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
        int addGoldRate = GetBuildingCoff(goldBuilding, Building.AttributeType.AddGold);
        mBuyGoldView.SetResultListCache(tempBuyGold.ToArray(), addGoldRate);
    }
    
    /// <summary>
    /// In NormalMode or KeepCreazyMode quitting asks for confirmation; in any other mode, or with
    /// no view, it quits at once.
    /// </summary>
    public void _OnQuitBuyGold(GameObject btn)
    {
		if (mBuyGoldView != null)
		{
			if(mBuyGoldView.CurModeState == UI_BuyGold_Logic.ModeState.NormalMode
			   || mBuyGoldView.CurModeState == UI_BuyGold_Logic.ModeState.KeepCreazyMode)
			{
				string titile = LTLocalization.Get(920440022);
				string content = LTLocalization.Get(920440023);
				string time = string.Empty;
				string jumpStr = LTLocalization.Get(920440025);
				string Ok = LTLocalization.Get(920440024);
				GUIBridge.Instance.ShowWarningTips(titile, content, time, jumpStr, Ok, 0, GUIBridge.Instance._OnCloseWarningTipsDelegate, EnsureQuitBuyGold);
			}
			else
			{
				EnsureQuitBuyGold(btn);
			}
		}
		else
		{
			EnsureQuitBuyGold(btn);
		}
    }

	/// <summary>
	/// Closes the warning, restores the lobby, closes the view and switches back to city music.
	/// </summary>
	private void EnsureQuitBuyGold(GameObject btn)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
		ShowLobbyUI(null);
		if (mBuyGoldView != null)
		{
			mBuyGoldView.CloseUI(0f);
			mBuyGoldView = null;
		}
		LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
	}
    
    /// <summary>
    /// A purchase is free while used free buys are below the building's free count. Example: free
    /// count 3 with 2 used sends at once.
    /// </summary>
    public void _OnBeginBuyGold(GameObject beginBtn)
    {
        Building goldBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
        int energyCount = GetBuildingCoff(goldBuilding, Building.AttributeType.AddGold_Free);
		if (energyCount < 0)
		{
			energyCount = 0;
            LogListener.LogError("配置出错，没有取到金币建筑的FreeAmount数据");
		}
        int playerFreeBuyGoldTimes = PlayerPrefsBridge.Instance.FreeBuyGoldAmount;
        if (playerFreeBuyGoldTimes < energyCount)
        {
            C2S_BuyGold(null);
        }
        else
        {
            int palyerVipLevel = PlayerPrefsBridge.Instance.VIP;
            Vip palyerVip = Vip.VipFetcher.GetVipCopy(palyerVipLevel);           
            int buyAmount = palyerVip.BuyGoldAmount;
            int todayBuyTimes = PlayerPrefsBridge.Instance.BuyGoldAmount;
            // Paid buys stop at the VIP daily amount; otherwise the diamond check decides, falling
            // back to GotoBuyDiamond.
            if (todayBuyTimes >= buyAmount)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010054), null, false);
            }
            else
            {
                if (GUIBridge.CheckIfDiamondFit(GameSetting.Instance.BuyGoldCost[0], GotoBuyDiamond))
                {
                    C2S_BuyGold(null);
                }
            }
        }
    }

    /// <summary>
    /// Sends the buy, blocks input and closes any warning box.
    /// </summary>
    private void C2S_BuyGold(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyGold());
        GUIBridge.Instance.SetMsgColliderState(true);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    /// <summary>
    /// Applies a gold purchase: counts the dropped goods, moves the buy-gold mode on and picks the
    /// matching result rows to play.
    /// </summary>
    public void S2C_BuyGold(BinaryReader ios)
    {
        NetPacket.BuyGold packet = ProtocolBridge.Instance.BuyGold(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        GUIBridge.Instance.TopController.UpdateDiamond();
        if (mBuyGoldView != null) 
        {
            int[] teamAIdx = packet.S_DropPos;
            bool isRock = packet.S_IsRock;
            int[] currentQueue = GameSetting.Instance.BuyGoldGoods;
            int[] queueNext = GameSetting.Instance.BuyRockGoldGoods;
            Dictionary<int, int> hashResult = new Dictionary<int, int>();
            UI_BuyGold_Logic.ModeState curModeState = mBuyGoldView.CurModeState;
            // From NormalMode or KeepCreazyMode, drop positions index BuyRockGoldGoods; from other
            // modes they index BuyGoldGoods.
            if(curModeState == UI_BuyGold_Logic.ModeState.NormalMode
               || curModeState == UI_BuyGold_Logic.ModeState.KeepCreazyMode)
            {
            	// hashResult counts each goods id. Example: drop positions [0, 0, 2] over [g1, g2,
            	// g3] give {g1: 2, g3: 1}.
            	for(int i = 0; i < teamAIdx.Length; i ++)
				{
					if(!hashResult.ContainsKey(queueNext[teamAIdx[i]]))
					{
						hashResult.Add(queueNext[teamAIdx[i]], 1);
					}   
					else
					{
						hashResult[queueNext[teamAIdx[i]]] ++;
					}
				}
				// From NormalMode or KeepCreazyMode a rock result keeps crazy mode and otherwise
				// exits it; from other modes a rock enters crazy mode and otherwise stays normal.
				if(isRock)
				{
					curModeState = UI_BuyGold_Logic.ModeState.KeepCreazyMode;
				}
				else
				{
					curModeState = UI_BuyGold_Logic.ModeState.ExitCreazyMode;
				}
            }
            else
           	{
           	   for(int i = 0; i < teamAIdx.Length; i ++)
				{
					if(!hashResult.ContainsKey(currentQueue[teamAIdx[i]]))
					{
						hashResult.Add(currentQueue[teamAIdx[i]], 1);
					}   
					else
					{
						hashResult[currentQueue[teamAIdx[i]]] ++;
					}
				}
				if(isRock)
				{
					curModeState = UI_BuyGold_Logic.ModeState.EnterCreazyMode;
				}
				else
				{
					curModeState = UI_BuyGold_Logic.ModeState.KeepNormalMode;
				}
           	}
			int[] resultIdx = new int[teamAIdx.Length];
			BuyGold tempGold = null;
			string[] resultName = new string[teamAIdx.Length];
			int resultCount = 0;
			int rusultNameCount = 0;
			// Rows are taken in mBuyGoldResultIdx order while fewer than the drop count are taken;
			// a row matches when its goods appeared at least NeedGoods[1] times. Example: a row
			// needing (g1, 2) matches {g1: 2}; one needing (g1, 3) does not.
			for(int i = 0; i < mBuyGoldResultIdx.Length; i ++)
	        {
	            tempGold = BuyGold.BuyGoldFetcher.GetBuyGoldCopy(mBuyGoldResultIdx[i]);
	            if(tempGold != null && hashResult.ContainsKey(tempGold.NeedGoods[0]) && resultCount < resultIdx.Length)
	            {
	                if(tempGold.NeedGoods[1] <= hashResult[tempGold.NeedGoods[0]])
					{
                        resultIdx[resultCount] = mBuyGoldResultIdx[i];
						resultCount ++;
						resultName[rusultNameCount] = tempGold.Name;
						if(curModeState == UI_BuyGold_Logic.ModeState.NormalMode && resultName.Length - 1 == rusultNameCount)
						{
							for(int j = 0; j < teamAIdx.Length; j++)
							{
								if(tempGold.NeedGoods[0] == currentQueue[teamAIdx[j]])
								{
									for(int k = 0; k < mBuyGoldResultIdx.Length; k ++)
							        {
							            tempGold = BuyGold.BuyGoldFetcher.GetBuyGoldCopy(mBuyGoldResultIdx[k]);
							            if(tempGold.NeedGoods[0] == queueNext[teamAIdx[j]])
							            {
							            	resultName[rusultNameCount] = tempGold.Name;
							            	break;
							            }
							        }
									break;
								}
							}
						}
						rusultNameCount ++;
					}
						
	            }
	        } 
	        Building buliding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.AddGold);
			// A missing BuyGoldAdd attribute counts as 0.
			int addGoldRate = GetBuildingCoff(buliding, Building.AttributeType.BuyGoldAdd);
			addGoldRate = (addGoldRate == -1) ? 0 : addGoldRate;
			mBuyGoldView.BeginGame(resultIdx, resultName, packet.S_AddGold, addGoldRate, curModeState);
			hashResult.Clear();
        }
        // Refreshes the daily task dot after a gold purchase.
        CheckInfoTipsByType(RedStateType.DailyTask, true);
    }

    /// <summary>
    /// Refreshes the task dots before closing the task view and restoring the lobby.
    /// </summary>
    public void _OnClosedDailyTaskDelegate(GameObject btn)
    {
		CheckInfoTipsByType(RedStateType.Achievement, true);
        CheckInfoTipsByType(RedStateType.DailyTask, true);
		mDailyTaskView.CloseUI(0f);
		ShowLobbyUI(null);
        GUIBridge.Instance.CloseSystemTips();
    }
    
    /// <summary>
    /// Finds the task row above the clicked object, sends a day or guide claim by task type, and
    /// stores the row so the reply knows which one to update.
    /// </summary>
    public void _GetDailyTaskReward(GameObject obj)
    {
        UI_DailyTaskView_Task_Logic taskView = NGUITools.FindInParents<UI_DailyTaskView_Task_Logic>(obj);
        int taskIdx = taskView.task.Idx;
        if (taskView.task.Type == Task.TaskType.Day)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EveryDayTaskReward(taskIdx));
            GUIBridge.Instance.SetMsgColliderState(true);
        }
        if (taskView.task.Type == Task.TaskType.Guide)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveGuideTask(taskIdx));
            GUIBridge.Instance.SetMsgColliderState(true);
        }

        mDailyTaskView.LastClickTask = taskView;
    }
    
    /// <summary>
    /// The reply's TaskIdx is the next task for the row; the row plays its received state, rewards
    /// show, and unlock icons are recomputed.
    /// </summary>
    public void S2C_EveryDayTaskReward(BinaryReader ios)
    {
        NetPacket.EveryDayTaskReward packet = ProtocolBridge.Instance.EveryDayTaskReward(ios);
        GUIBridge.Instance.SetMsgColliderState(false);

        UI_DailyTaskView_Task_Logic taskView = mDailyTaskView.LastClickTask;
		Task newTask = Task.TaskFether.GetTaskCopy(packet.TaskIdx);
		mDailyTaskView.RefeshTaskData(newTask);
		taskView.ReciveRewards();
		GUIBridge.Instance.ShowRewardTips(packet.S_Chest, (UIEventListener.VoidDelegate)null);
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
        if(mMainView != null)
        {
            mMainView.UpdateFuncUnlockState(GetUnlockFuncList());
        }
    }
    
    /// <summary>
    /// When the next task has a dialogue, its idx is stored on the row and closing the reward opens
    /// that dialogue.
    /// </summary>
    private void S2C_ReceiveGuideTask(BinaryReader ios)
    {
        NetPacket.ReceiveGuideTask packet = ProtocolBridge.Instance.ReceiveGuideTask(ios);
        UI_DailyTaskView_Task_Logic taskView = mDailyTaskView.LastClickTask;
		Task newTask = Task.TaskFether.GetTaskCopy(packet.TaskIdx);
        if(newTask != null && newTask.TaskDialogueIdx != 0)
        {
            taskView.mDialogueIdx = newTask.TaskDialogueIdx;
            GUIBridge.Instance.ShowRewardTips(packet.S_Chest, OnShowDialogue);
        }
        else
        {
            GUIBridge.Instance.ShowRewardTips(packet.S_Chest, (UIEventListener.VoidDelegate)null);
        }
		taskView.ReciveRewards();
		mDailyTaskView.RefeshTaskData(newTask);
    }

    /// <summary>
    /// Clears the stored dialogue after opening it so a later reward does not repeat it.
    /// </summary>
    public void OnShowDialogue(GameObject btn)
    {
        UI_DailyTaskView_Task_Logic taskView = mDailyTaskView.LastClickTask;
        GUIBridge.Instance.CloseRewardTips(null);
        GUIBridge.Instance.OpenDialogueUI(taskView.mDialogueIdx, null, false, false);
        taskView.mDialogueIdx = 0;
    }

    /// <summary>
    /// Leaves the task view to do a task: guide tasks switch the running guide, other tasks go
    /// through GotoTaskGuide.
    /// </summary>
    private void _OnGetTaskGuideDelegate(GameObject obj)
    {
        UI_DailyTaskView_Task_Logic taskView = NGUITools.FindInParents<UI_DailyTaskView_Task_Logic>(obj);
        if (mDailyTaskView != null)
        {
			mDailyTaskView.CloseUI(0f);
            mDailyTaskView = null;
        }
        ShowLobbyUI(null);
        int taskIdx = taskView.task.Idx;
        Task newTask = Task.TaskFether.GetTaskCopy(taskIdx);
        if(newTask.Type == Task.TaskType.Guide)
        {
            AppBridge.Instance.GuideBridge.ChangeGuide(newTask.GuideIdx);
        }
        else
        {
            GotoTaskGuide(newTask);
        }
    }

    /// <summary>
    /// Maps a task's Goto name to a building or flow; "CombainBook", "mushroom" and unknown names
    /// do nothing, and "Lobby" and "BuyVigor" both open vigor.
    /// </summary>
    private void GotoTaskGuide(Task task)
    {
        switch(task.Goto)
        {
        case "CardRecruitment":
            FocusOnBuilding(DrawcardHouseName);
            break;
        case "Mission":
            FocusOnBuilding(AdventureHouseName);
            break;
        case "CombainFood":
            FocusOnBuilding(KitchenHouseName);
            break;
        case "EndLessTower":
            FocusOnBuilding("EndLessTower");
            break;
        case "PVP":
            FocusOnBuilding(PVPHouseName);
            break;
        case "CombainBook":
            break;
        case "CombainBadge":
            FocusOnBuilding(SmithyHouseName);
            break;
        case "Lobby":
            _OnBuyVigorDelegate(null);
            break;
        case "GetSignReward":
            _OnDuobaoDelegate(null);
            break;
        case "WarriorInfo":
            FocusOnBuilding(HeroBagHouseName);
            break;
        case "Heirloom":
            FocusOnBuilding("Heirloom");
            break;
        case "DrawCard":
            FocusOnBuilding(DrawcardHouseName);
            break;
        case "CrusadeTask":
            _OnOpenCrusadeTask(null);
            break;
        case "Building":
            _OnBuildingDevelopDelegate(null);
            break;
        case "mushroom":
            break;
        case "BuyVigor":
            _OnBuyVigorDelegate(null);
            break;
        case "BuyGold":
            FocusOnBuilding("addGold");
            break;
        case "Smithy":
            FocusOnBuilding("Smithy");
            break;
        default:
            break;
        }
    }
    
    /// <summary>
    /// Requests task data; S2C_DayliTaskInfo opens the view with the current lists.
    /// </summary>
    public void _OnDailyTaskDelegate(GameObject btn)
    {
        CloseActiveUI();
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.DayliTaskInfo());
    }

    /// <summary>
    /// Opens the task view with the unlocked functions and the stored daily and guide task lists.
    /// </summary>
    public void S2C_DayliTaskInfo(BinaryReader ios)
    {
        NetPacket.DayliTaskInfo packet = ProtocolBridge.Instance.DayliTaskInfo(ios);
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_DailyTask, GUIBridge.UI_Root);
        if (obj != null)
        {
            HideLobbyUI();
            List<LobbyFunction> tempFunList = GetUnlockFuncList();
			mDailyTaskView = obj.AddComponent<UI_DailyTask_Logic>();
            mDailyTaskView.OpenUI(_OnClosedDailyTaskDelegate, _GetDailyTaskReward, _OnGetTaskGuideDelegate,
                                    GUIBridge.Instance.ShowGoodsInfo, tempFunList, PlayerPrefsBridge.Instance.EventdayTaskList, PlayerPrefsBridge.Instance.GuideTaskList);
        }
    }
    #region Friend
    /// <summary>
    /// Opens the friend UI with the top bar shown but its left info hidden.
    /// </summary>
    private void _OpenFriendUI(GameObject btn)
    {
		CloseActiveUI();
		AppBridge.Instance.FriendBridge.OpenUI(_OnCloseFriendUI);
		HideLobbyUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
    }
    
    /// <summary>
    /// Restores the lobby and recomputes the new-friend badge.
    /// </summary>
    private void _OnCloseFriendUI(GameObject btn)
	{
		AppBridge.Instance.FriendBridge.CloseFriendUI(btn);
        ShowLobbyUI(null);
        SetFriendTips(PlayerPrefsBridge.Instance.CheckFriendMsg());
	}
    #endregion
    
    #region 公会入口

    /// <summary>
    /// Opens the guild; returning from a guild fight opens its fight view. Only
    /// SceneBridge.GuildFight sets that flag, but both that value and "GVG" clear LastScene.
    /// </summary>
    private void _OnOpenGuild(GameObject btn)
    {
		if(mGuildController == null)
		{
			mGuildController = this.gameObject.AddComponent<GuildController>();
		}
        bool guildFight = false;
        if(SceneBridge.LastScene == SceneBridge.GuildFight || SceneBridge.LastScene == "GVG")
        {
            if(SceneBridge.LastScene == SceneBridge.GuildFight)
                guildFight = true;
            SceneBridge.LastScene = string.Empty;
        }
        CloseActiveUI();
		mGuildController.OpenGuild(_OnCloseGuild, OnOpenGUild, this, guildFight);
    }

	/// <summary>
	/// Called once the guild has opened; hides the lobby.
	/// </summary>
	private void OnOpenGUild(GameObject btn)
	{
        HideLobbyUI();
	}

    /// <summary>
    /// Closes the guild through its controller and restores the lobby; does nothing when no
    /// controller was ever added.
    /// </summary>
    private void _OnCloseGuild(GameObject btn)
    {
        if (mGuildController != null)
        {
            mGuildController.CloseGuild(btn);
            ShowLobbyUI(null);
        }
    }
    #endregion

    #region Chat
    public void UpdateOtherChatUI(string text, UI_GuildChat_Logic.ChatType type)
    {
        if (mMainView != null)
        {
            mMainView.UpdateLastChatTips(text, type);
        }
    }

    /// <summary>
    /// Chat opened inside the guild uses the guild channel and hides the guild's last-chat line;
    /// otherwise the chat bridge's current channel is used.
    /// </summary>
    public void _OnOpenChatDelegate(GameObject btn)
    {
        if (mGuildController != null && mGuildController.IsUIActive)
        {
            mChatType = UI_GuildChat_Logic.ChatType.GuildChat;
            mGuildController.HideLastChat();
        }
        else
        {
            mChatType = AppBridge.Instance.ChatUIBridge.ChatType;
        }
        AppBridge.Instance.ChatUIBridge.OpenUI(mChatType, _OnClosedGuildChatDelegate);
        HideLobbyUI();
    }

    /// <summary>
    /// Updates the last-chat line in the lobby and guild, then returns to the guild when it is
    /// still active, otherwise to the lobby.
    /// </summary>
    private void _OnClosedGuildChatDelegate(GameObject btn)
    {
        AppBridge.Instance.ChatUIBridge.CloseUI(0f);
        UI_GuildChat_Logic.ChatType tempType = AppBridge.Instance.ChatUIBridge.ChatType;
        List<ChatUIBridge.ChatInfo> mChatList = AppBridge.Instance.ChatUIBridge.ChatList;
        if(mChatList != null && mChatList.Count > 0)
        {
            ChatUIBridge.ChatInfo info = mChatList[mChatList.Count - 1];
            string text = info.SenderName + "：" + info.Context;
            mMainView.UpdateLastChatTips(text, tempType);
            if(mGuildController != null)
            {
                mGuildController.UpdateLastChatTips(text, tempType);
            }
        }
        if (mGuildController != null && mGuildController.IsUIActive)
        {
            mGuildController.ShowLastChat();
        } 
        else 
        {
            ShowLobbyUI(null);
        }
    }
    #endregion
    
    private void _OnHookManagerDelegate(GameObject btn)
    {
        OpenHookManagerByType(UI_OnHookManager_Logic.StayType.ChapterBotting);
    }
    
    private void _OnOpenCrusadeTask(GameObject btn)
    {
        OpenHookManagerByType(UI_OnHookManager_Logic.StayType.TeamTask);
    }

    /// <summary>
    /// Opens the hook manager on the given tab; hook, bot and crusade entry points all come here.
    /// </summary>
    public void OpenHookManagerByType(UI_OnHookManager_Logic.StayType openType = UI_OnHookManager_Logic.StayType.ChapterBotting)
    {
        CloseActiveUI();
        HideLobbyUI();
		if(mOnHookUIController == null)
		{
			mOnHookUIController = this.gameObject.AddComponent<OnHookUIController>();
		}
		mOnHookUIController.OpenOnHookManager(this, mHeroQualityUpUIController, OnCloseHookManager, openType);
    }
    
    /// <summary>
    /// Acts only while the hook manager is open, then refreshes the botting dot.
    /// </summary>
    public void OnCloseHookManager(GameObject btn)
    {
        if (mOnHookUIController != null && mOnHookUIController.IsUIActive)
        {
			mOnHookUIController.CloseOnHookUI();
            CheckInfoTipsByType(RedStateType.Bot, true);
            ShowLobbyUI(null);
        }
    }
    
    /// <summary>
    /// Checks PVP ownership directly; a locked PVP shows the top bar with its left info plus a
    /// warning.
    /// </summary>
    private void _OnPVPDelegate(GameObject btn)//PvP入口
    {
        Heirloom pvpKey = PlayerPrefsBridge.Instance.GetHeirloomById((int)LobbyFunction.PVP);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        if(pvpKey == null)
        {
            GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
            string warning = LTLocalization.Get(928010020, new object[]{HeirloomTipList[LobbyFunction.PVP]});
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, warning, null, false);
            return;
        }
        CloseActiveUI();
		if(mPVPUIController == null)
		{
			mPVPUIController = this.gameObject.AddComponent<PVPUIController>();
		}
		mPVPUIController.OpenPVPUI(this, _OnClosedPVPDelegate);
    }
    
    /// <summary>
    /// Acts only while PVP is open, so CloseActiveUI can call it every time.
    /// </summary>
    private void _OnClosedPVPDelegate(GameObject btn)
    {
        if (mPVPUIController != null && mPVPUIController.IsUIActive)
        {
            ShowLobbyUI(null);
            GUIBridge.Instance.CloseSystemTips();
			mPVPUIController.ClosedPVP();
        }
    }

    
    private void _BranchActivityDelegate(GameObject obj)
    {
    }
    
    public void _QuitBranchDelegate(GameObject btn)
    {
    }

    /// <summary>
    /// Opens the snatch view and turns off the main camera until it closes.
    /// </summary>
    public void _OnDuobaoDelegate(GameObject btn)
    {
        CloseActiveUI();
        HideLobbyUI();
		if(mDuobaoUIController == null)
		{
			mDuobaoUIController = this.gameObject.AddComponent<DuobaoUIController>();
		}
		mDuobaoUIController.OpenDuobaoUI(_OnQuitDuobao);
        mMainCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only while the view is open; the seven-day, task and achievement dots are refreshed on
    /// exit.
    /// </summary>
    private void _OnQuitDuobao(GameObject btn)
    {
        if (mDuobaoUIController != null && mDuobaoUIController.IsUIActive)
        {
            mDuobaoUIController.ClosedDuobaoUI();
            mMainCamera.gameObject.SetActive(true);
            CheckInfoTipsByType(RedStateType.SevenDay, true);
            CheckInfoTipsByType(RedStateType.DailyTask, true);
            CheckInfoTipsByType(RedStateType.Achievement, true);
            GUIBridge.Instance.CloseSystemTips();
            ShowLobbyUI(null);
        }
    }
    
    /// <summary>
    /// Opens the endless tower, whose controller was created in OnLevelLoaded, with the main camera
    /// off.
    /// </summary>
    public void _OnEndlessTowerDelegate(GameObject btn)
    {
        CloseActiveUI();
		mEndlessTowerUIController.OpenEndlessTowerUI();
        mMainCamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the lobby only for a real button press; a null button, as from CloseActiveUI,
    /// leaves the lobby hidden.
    /// </summary>
    private void _OnCloseEndlessTowerUI(GameObject btn)
    {
        if (mEndlessTowerUIController != null && mEndlessTowerUIController.IsUIActive)
        {
			mEndlessTowerUIController.ClosedEndlessTowerUI();
            mMainCamera.gameObject.SetActive(true);
            GUIBridge.Instance.CloseSystemTips();
            if(btn != null)
                ShowLobbyUI(null);
        }
    }

	/// <summary>
	/// Toggles the activities panel on the main view.
	/// </summary>
	private void _OnOpenActivs(GameObject btn)
	{
		if(mMainView != null)
			mMainView.ShowActivs(!mMainView.IsActivsShow);
	}

	/// <summary>
	/// Opens the activity (sign-in) UI without closing other views, and hides the multi-activity
	/// tip.
	/// </summary>
	private void _OnActivityDelegate(GameObject btn)
    {
		if(mAcyivityUIController == null)
		{
			mAcyivityUIController = this.gameObject.AddComponent<AcyivityUIController>();
		}
		mAcyivityUIController.OpenActivityUI(this, _OnCloseActivityUI);

		if(mMainView != null)
		{
			mMainView.HideMultiActivityOpenTips();
		}
    }

	/// <summary>
	/// Acts only while activities are open, then refreshes the activity dot.
	/// </summary>
	private void _OnCloseActivityUI(GameObject btn)
	{
		if(mAcyivityUIController != null && mAcyivityUIController.IsUIActive)
		{
			mAcyivityUIController._CloseDailySigninView(btn);
			GUIBridge.Instance.CloseSystemTips();
			ShowLobbyUI(null);
			CheckInfoTipsByType(RedStateType.Activity, true);
		}
	}

    /// <summary>
    /// Only a real button press is logged, so the automatic open from CheckPlayerState is not
    /// recorded.
    /// </summary>
    private void _OnActivListDelegate(GameObject btn)
    {
        if(btn != null)
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickOperatingActivities", string.Empty));
        CloseActiveUI();
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ActivityList, GUIBridge.UI_Root);
        if(obj != null)
        {
            HideLobbyUI();
            GUIBridge.Instance.TopController.MyVeiw.HideUI();
            mActivListUI = obj.AddComponent<UI_ActivitiesList_Logic>();
            if(AppBridge.Instance.ADBridge.NewInfo != null)
            {
                mActivListUI.OpenUI(AppBridge.Instance.ADBridge.NewInfo.infoList, _CloseActivListUI, _ClickDayState);
            }
            else
            {
                mActivListUI.OpenUI(null, _CloseActivListUI, _ClickDayState);
            }
        }
    }
    
	/// <summary>
	/// A back press first closes any open activity content; only a second press closes the list and
	/// then goes on to sign-in through ShowDaySign.
	/// </summary>
	private void _CloseActivListUI(GameObject btn)
	{
		if(mActivListUI != null)
		{
			if(mActivListUI.IsContentOpen)
			{
				mActivListUI.CloseContentActiv(null);
				return;
			}

			mActivListUI.CloseUI();
			mActivListUI = null;
		}
        ShowDaySign();
	}

    /// <summary>
    /// Toggles the auto-show setting: Never or Once becomes Always with the checkbox off; any other
    /// state becomes Never with it on.
    /// </summary>
    private void _ClickDayState(GameObject btn)
    {
        if(mActivListUI != null)
        {
            if(PlayerPrefsBridge.Instance.ShowActivityState == PlayerPrefsBridge.ShowActivity.Never
                || PlayerPrefsBridge.Instance.ShowActivityState == PlayerPrefsBridge.ShowActivity.Once)
            {
                mActivListUI.ChangeShowActivState(false);
                PlayerPrefsBridge.Instance.ShowActivityState = PlayerPrefsBridge.ShowActivity.Always;
            }
            else
            {
                mActivListUI.ChangeShowActivState(true);
                PlayerPrefsBridge.Instance.ShowActivityState = PlayerPrefsBridge.ShowActivity.Never;
            }
        }
    }

    /// <summary>
    /// Opens the heirloom view over a hidden lobby.
    /// </summary>
    private void _OnHeirloomDelegate(GameObject btn)
    {
        CloseActiveUI();
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Heirloom, GUIBridge.UI_Root);
        if(obj != null)
        {
            HideLobbyUI();
            mHeirloomView = obj.AddComponent<UI_Heirloom_Logic>();
            mHeirloomView.OpenUI(_OnQuitHeirloomDelegate);
        }
    }
    
    private void _OnQuitHeirloomDelegate(GameObject btn)
    {
        ShowLobbyUI(null);
        if(mHeirloomView != null)
        {
            mHeirloomView.CloseUI();
            mHeirloomView = null;
        }
        GUIBridge.Instance.CloseSystemTips();
    }
    
    /// <summary>
    /// A press reopens the recovery tip for the button, replacing any old tip; release closes it.
    /// </summary>
    public void _OnPressVigorInfo(GameObject btn, bool press)
    {
        if (press)
        {
			if (mPressTips != null)
			{
				mPressTips.ClosedUI(0f);
				mPressTips = null;
			}
			GameObject gameTips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
			if (gameTips != null)
			{
				mPressTips = gameTips.AddComponent<UI_GameTips_Logic>();
				mPressTips.OpenUI();
                mPressTips.ShowRecoverTips(btn);
			}
        }
        else
        {
            if (mPressTips != null)
            {
				mPressTips.ClosedUI(0f);
				mPressTips = null;
            }
        }
    }
    
    /// <summary>
    /// Same as the vigor tip, but the tip is also registered with the top view while held and
    /// unregistered on release.
    /// </summary>
    public void OnPressKeyInfo(GameObject btn, bool press)
    {
        if (press)
        {
            if (mPressTips != null)
            {
				mPressTips.ClosedUI(0f);
				mPressTips = null;
            }
            GameObject gameTips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
            if (gameTips != null)
            {
                mPressTips = gameTips.AddComponent<UI_GameTips_Logic>();
                mPressTips.OpenUI();
				mPressTips.ShowRecoverTips(btn);
                GUIBridge.Instance.TopController.MyVeiw.SetTowerKeyTips(mPressTips);
			}
        }
        else
        {
            if (mPressTips != null)
            {
                GUIBridge.Instance.TopController.MyVeiw.SetTowerKeyTips(null);
                mPressTips.ClosedUI(0f);
                mPressTips = null;
            }
        }
    }

    /// <summary>
    /// Three functions are always unlocked; every other one needs the heirloom whose id equals its
    /// value.
    /// </summary>
    public static bool JudgeFunctionUnlock(LobbyFunction function)
    {
        if(function == LobbyFunction.HeroLvUp ||
            function == LobbyFunction.HeroQualityUp ||
            function == LobbyFunction.Conversine)
        {
            return true;
        }
        Heirloom key = PlayerPrefsBridge.Instance.GetHeirloomById((int)function);
        return key != null;
    }
    
    /// <summary>
    /// Builds one entry per hero guide, sorts with CompareHero, and keeps only heroes whose Type is
    /// in the list unless six or more professions were given.
    /// </summary>
    public List<HeroTrainingUIController.RecruitHero> GetHeroListByProfession(List<Hero.Profession> profession, HeroTrainingUIController.WarriorQueueType type)
    {
        List<HeroTrainingUIController.RecruitHero> HeroList = new List<HeroTrainingUIController.RecruitHero>();
        List<HeroGuide> tempGuide = HeroGuide.HeroGuidFetcher.GetAllHeroGuid();

        for(int i = 0; i < tempGuide.Count; i ++)
        {
			HeroList.Add(GameUtils.GetRecruitHero(tempGuide[i].RecruitHeroIdx, type, -1));
        }
        HeroList.Sort(CompareHero);
        
        if(profession.Count >= 6)
            return HeroList;
        
        Hero tempHero;
        List<HeroTrainingUIController.RecruitHero> continueList = new List<HeroTrainingUIController.RecruitHero>();
        if(profession != null)
        {
            for(int i = 0; i < HeroList.Count; i ++)
            {
                tempHero = HeroList[i].Current;
                if(profession.Contains(tempHero.Type))
                {
                    continueList.Add(HeroList[i]);
                }
            }
        }
        return continueList;
    }
    
    /// <summary>
    /// Order: recruited first, by rarity, quality and level, all descending; then positive
    /// SuipainNum by rarity and count; then heroes with fragment goods by rarity, then smaller
    /// FragmentAmount; then the rest by rarity.
    /// </summary>
    private int CompareHero(HeroTrainingUIController.RecruitHero hero1, HeroTrainingUIController.RecruitHero hero2)
    {
        if(hero1.IsRecruit != hero2.IsRecruit)
        {
            if(hero1.IsRecruit)
                return -1;
            return 1;
        }
        else
        {
            if(hero1.IsRecruit)
            {
                if(hero1.Current.HeroRarity != hero2.Current.HeroRarity)
                {
                    return hero2.Current.HeroRarity.CompareTo(hero1.Current.HeroRarity);
                }
                if(hero1.Current.SpriteQuality != hero2.Current.SpriteQuality)
                {
                    return hero2.Current.SpriteQuality.CompareTo(hero1.Current.SpriteQuality);
                }
                return hero2.Current.Level.CompareTo(hero1.Current.Level);
            }
        }
        //shatter
        if(hero1.SuipainNum > 0 && hero2.SuipainNum > 0)
        {
            if(hero1.Current.HeroRarity != hero2.Current.HeroRarity)
            {
                return hero2.Current.HeroRarity.CompareTo(hero1.Current.HeroRarity);
            }
            return hero2.SuipainNum.CompareTo(hero1.SuipainNum);
        }
        if(hero1.SuipainNum > 0)
        {
            return -1;
        }
        if(hero2.SuipainNum > 0)
        {
            return 1;
        }
        Goods goods1 = PlayerPrefsBridge.Instance.GetGoodsById(hero1.Current.FragmentIdx);
        Goods goods2 = PlayerPrefsBridge.Instance.GetGoodsById(hero2.Current.FragmentIdx);
        if(goods1 != null && goods2 != null)
        {
            if(hero1.Current.HeroRarity != hero2.Current.HeroRarity)
            {
                return hero2.Current.HeroRarity.CompareTo(hero1.Current.HeroRarity);
            }
            return hero1.Current.FragmentAmount.CompareTo(hero2.Current.FragmentAmount);
        }
        if(goods1 != null)
        {
            return -1;
        }
        if(goods2 != null)
        {
            return 1;
        }
        if(hero1.Current.HeroRarity != hero2.Current.HeroRarity)
        {
            return hero2.Current.HeroRarity.CompareTo(hero1.Current.HeroRarity);
        }
        return 0;
    }
    
    /// <summary>
    /// Returns a task's progress value for hero level or quality tasks, or -1 for any other type.
    /// </summary>
    public int GetTaskParameter2(Task task)
    {
        int ret = -1;
        switch (task.ObjectiveTaskType)
        {
            case Task.ObjectiveType.WarriorLevelUp:
                ret = GetHeroCountByLv(task.Objective2);
                break;
            case Task.ObjectiveType.WarriorQualityUp:
                ret = GetHeroCountByQuality(task.Objective2);
                break;
        }
        return ret;
    }

    /// <summary>
    /// Counts owned heroes at or above the given level.
    /// </summary>
    private int GetHeroCountByLv(int theLv)
    {
        int HeroCount = PlayerPrefsBridge.Instance.HerosCount;
        int resultCount = 0;
        for (int i = 0; i < HeroCount; i++)
        {
            Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(i);
            if (hero.Level >= theLv)
            {
                ++resultCount;
            }
        }
        return resultCount;
    }

    private int GetHeroCountByQuality(int theQuality)
    {
        int HeroCount = PlayerPrefsBridge.Instance.HerosCount;
        int resultCount = 0;
        for (int i = 0; i < HeroCount; i++)
        {
            Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(i);
            // SpriteQuality is compared after adding 1. Example: SpriteQuality 2 against a target
            // of 3 is counted.
            if ((int)hero.SpriteQuality + 1 >= theQuality)
            {
                ++resultCount;
            }
        }
        return resultCount;
    }
    
    /// <summary>
    /// The cap is the Barracks WarriorLevelUp coefficient, or 100 without it, then the hero's own
    /// MaxLevel if lower; a missing Barracks returns 100 at once. Example: coefficient 40 and
    /// MaxLevel 60 give 40.
    /// </summary>
    public static int GetHeroMaxLv(Hero hero)//获取武将最大等级
    {
        int maxLv = 100;
        //士官学校
        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Barracks);
        if (building == null)
        {
            LogListener.LogError("城建查询失败 Building.Type.Barracks");
            return maxLv;
        }
		Building.AttributeType[] attribtype = building.AttrType;
		for (int i = 0; i < attribtype.Length; ++i)
		{
        		if (attribtype[i] == Building.AttributeType.WarriorLevelUp)
				{
                    maxLv = building.AttributeCoeff[i];
					break;
				}
		}
        return Mathf.Min(maxLv, hero.MaxLevel);
    }

    /// <summary>
    /// Shows the recruit result; a hero already owned plays its idle state without flying in.
    /// </summary>
    public void OnGetHero(Hero newHero, bool isPlayerHaveHero)
    {
        GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RecruitHero, GUIBridge.UI_Root);
        if(content != null)
        {
            mGetHeroView = content.AddComponent<UI_RecruitHero_Logic>();
            mGetHeroView.OpenUI(newHero, isPlayerHaveHero, _OnCloseGetHeroUI, null, false, 0);
            if(isPlayerHaveHero)
            {
                mGetHeroView.SetIdleDontFly();
            }
        }
    }
    
	/// <summary>
	/// When IsStopHeroBotting is set, closing opens the hook manager on the quality-up tab, whose
	/// CloseActiveUI also closes this view.
	/// </summary>
	private void _OnCloseGetHeroUI(GameObject btn)
	{
		if(mGetHeroView != null)
        {
            if(mGetHeroView.IsStopHeroBotting)
            {
                OpenHookManagerByType(UI_OnHookManager_Logic.StayType.QualityUpTask);
            }
            else
            {
                mGetHeroView.CloseUI(0f);
                mGetHeroView = null;
            }
        }
	}
    
    /// <summary>
    /// Lists unlocked functions in enum declaration order, used for icons and task filters.
    /// </summary>
    public List<LobbyFunction> GetUnlockFuncList()
    {
        List<LobbyFunction> temp = new List<LobbyFunction>();
        foreach (LobbyFunction item in Enum.GetValues(typeof(LobbyFunction)))
        {
            if (JudgeFunctionUnlock(item))
            {
                temp.Add(item);
            }
        }
        return temp;
    }
    
    /// <summary>
    /// Closes any warning and routes to the buy-gold flow through FocusOnBuilding.
    /// </summary>
    public void GotoBuyGold(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        FocusOnBuilding("addGold");
    }
    
    public void GotoBuyVigor(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        _OnBuyVigorDelegate(btn);
    }
    
    /// <summary>
    /// Closes the recruit shop first so the recharge shop opens in its place.
    /// </summary>
    public void GotoBuyDiamond(GameObject btn)
    {
        if (mChestShopJapan != null)
        { 
            mChestShopJapan.CloseUI();
        }
        _OnOpenShopDelegate(btn);
    }
    
    /// <summary>
    /// Opens one building directly: the controller is told which building, then the normal open
    /// path runs with its own lock check.
    /// </summary>
    public void GotoBuilding(Building.Type type)
    {
        if(!JudgeFunctionUnlock(LobbyFunction.Building))
        {
        	string warning = LTLocalization.Get(928010038, new object[]{HeirloomTipList[LobbyFunction.Building]});
        	GUIBridge.Instance.ShowSystemTips(Vector3.zero, warning, null, false);
            return;
        }
        if(mBuildingUIController == null)
        {
			mBuildingUIController = this.gameObject.AddComponent<BuildingUIController>();
        }
        mBuildingUIController.OpenBuildingDirectly(type);
        _OnBuildingDevelopDelegate(null);
    }

    /// <summary>
    /// Shows the top bar in full and the main view with its animation; nothing happens before the
    /// top controller exists.
    /// </summary>
    public void ShowLobbyUI(GameObject btn)
    {
        if (GUIBridge.Instance.TopController == null)
        {
            return;
        }
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowRechargeBtn();

        if (mMainView != null)
        {
            mMainView.ShowUI(false);
            mMainView.ShowAnim();
			mMainView.CloseActivsTween();
        }
    }
    
    /// <summary>
    /// Hides the top bar and main view and the newcomer guide overlay.
    /// </summary>
    public void HideLobbyUI()
    {
        if (GUIBridge.Instance.TopController.MyVeiw != null)
        {
            GUIBridge.Instance.TopController.MyVeiw.HideUI();
        }
        if (mMainView != null)
        {
            mMainView.HideAnim();
			mMainView.HideMultiActivityOpenTips();
        }
        AppBridge.Instance.GuideBridge.HideNewGuideUI();
    }
    
    /// <summary>
    /// Plays the first-entry dialogue, whose end opens name registration.
    /// </summary>
    public void FirstEnterLobby()
    {
        HideLobbyUI();
        GUIBridge.Instance.OpenDialogueUI(210000010, RegisterPlayerName, false, false);
    }
    
    /// <summary>
    /// Button form of RegisterPlayerName that first closes the warning box.
    /// </summary>
    private void RegisterPlayerName(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        RegisterPlayerName();
    }

    /// <summary>
    /// Opens the naming view once and re-shows it on later calls.
    /// </summary>
    public void RegisterPlayerName()
    {
        if (mLoginView == null)
        {
            GameObject content = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Login, GUIBridge.UI_Root);
            if (content != null)
            {
                mLoginView = content.AddComponent<UI_Login_Logic>();
                mLoginView.SetDispTitle(_OnRegisterPlayerDelegate);
            }
        }
        else
        {
            mLoginView.ShowUI(false);
            mLoginView.ShowIntitleUI();
        }
    }
    
    /// <summary>
    /// Rejects an empty name, one containing '#' or one holding a banned word with a tip; otherwise
    /// sends it and blocks input.
    /// </summary>
    private void _OnRegisterPlayerDelegate(GameObject btn)
    {
		if (AppBridge.Instance.SDKBridge != null)
			AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("NameOver");
        string playerName = mLoginView.GetUserName();
        if (string.IsNullOrEmpty(playerName))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010131), null, false);
            return;
        }
        if(playerName.Contains("#") || AppBridge.Instance.ChatUIBridge.IsContainsNGworld(playerName))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920020025), null, false);
            return;
        }
        
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetDispTitle(playerName));
        GUIBridge.Instance.SetMsgColliderState(true, 20f);
    }
    
    /// <summary>
    /// Stores the returned name in every case; only a name without '#' updates the top bar, closes
    /// the login view and plays the follow-up dialogue.
    /// </summary>
    public void SC_SetDispTitleMessage(BinaryReader ios)
    {
        NetPacket.SetDispTitle packet = ProtocolBridge.Instance.SetDispTitle(ios);
        string playerName = packet.DispTitle;
        GUIBridge.Instance.SetMsgColliderState(false);
        PlayerPrefsBridge.Instance.SetPlayerName(playerName);
        if (!playerName.Contains("#"))
        {
            GUIBridge.Instance.TopController.MyVeiw.SetPlayerName(playerName);
            mLoginView.ClosedUI(0f);
            mLoginView = null;
            
            GUIBridge.Instance.OpenDialogueUI(210000011, RegistNameCallBack, false, false);
        }
		// Account and role creation are reported to the SDK bridge with the local time as the join
		// time.
		if (AppBridge.Instance.SDKBridge != null)
		{
			int id = PlayerPrefsBridge.Instance.PlayerIdx;
			string joinTime = DateTime.Now.ToString();
			AppBridge.Instance.SDKBridge.CreateAccount(id, joinTime);
			AppBridge.Instance.SDKBridge.CreateRole(id, id, 0, joinTime);
			AppBridge.Instance.SDKBridge.adevent_CreateCharacter();
			AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("NamedSuccess");
		}
    }

    
    /// <summary>
    /// Restores the lobby and starts the FirstHeirloom guide for the current main chapter.
    /// </summary>
    private void RegistNameCallBack(GameObject btn)
    {
        ShowLobbyUI(btn);
        AppBridge.Instance.GuideBridge.SetCurGuide(Guide.TriggerType.FirstHeirloom, PlayerPrefsBridge.Instance.MainChapterIdx);
    }
    
    /// <summary>
    /// 关闭大部分Popup类型的UI
    /// </summary>
    public void CloseActiveUI()
    {
        // Closes every popup and feature view; each step is guarded, so it can run with nothing
        // open and runs before nearly every open. Some close handlers restore the lobby, which is
        // why openers call HideLobbyUI afterwards.
        CommonShopApp.Instance._OnQuitShopDelegate(null);
        GUIBridge.Instance.CloseSystemTips();
        
        if (mPlayerIconLogic != null)
        {
            mPlayerIconLogic.ClosedUI(0f);
            mPlayerIconLogic = null;
        }
        GUIBridge.Instance.CloseGetTipsUI();
        GUIBridge.Instance.CloseRewardTips(null);
        if (mGetTipsView != null)
        {
            mGetTipsView.CloseUI(0f);
            mGetTipsView = null;
        }
        if (mPlayerInfoView != null)
        {
            mPlayerInfoView.ClosedUI(0f);
            mPlayerInfoView = null;
        }
        if (mHeirloomEventView != null)
        {
            mHeirloomEventView.ClosedUI(0f);
            mHeirloomEventView = null;
        }
        // Closing the recruit shop also hides the fragment count on the top bar.
        if (mChestShopJapan != null)
        {
            GUIBridge.Instance.TopController.MyVeiw.SetFragmentShow(false);
            mChestShopJapan.ClosedUI(1f);
            mChestShopJapan = null;
        }
        if (mStorageView != null)
        {
            mStorageView.ClosedUI(0f);
            mStorageView = null;
        }
        if(mVIPView != null)
        {
            mVIPView.ClosedUI(1f);
            mVIPView = null;
        }
        if(mHeirloomView != null)
        {
            mHeirloomView.ClosedUI(1f);
            mHeirloomView = null;
        }
        if (mDailyTaskView != null)
        {
            mDailyTaskView.CloseUI(0f);
            mDailyTaskView = null;
        }
        if(mGetHeroView != null)
        {
            mGetHeroView.CloseUI(0f);
            mGetHeroView = null;
        }
        // Leaving buy-gold switches back to the city music.
        if(mBuyGoldView != null)
        {
            mBuyGoldView.CloseUI(0f);
            mBuyGoldView = null;
            LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
        }
        if (mRechargeShopView != null)
        {
            mRechargeShopView.CloseUI(0f);
            mRechargeShopView = null;
        }
        if (mSettingView != null)
        {
            mSettingView.CloseUI(0f);
            mSettingView = null;
        }
        if (mLegalTreatyView != null)
        {
            mLegalTreatyView.CloseUI();
            mLegalTreatyView = null;
        }
        if(mMailLogic != null)
        {
            mMailLogic.CloseUI(0f);
            mMailLogic = null;
        }
        if(mGuildChat != null)
        {
            mGuildChat.ClosedUI(0f);
            mGuildChat = null;
        }
        if (mChestShop != null)
        {
            mChestShop.CloseUI();
            mChestShop = null;
        }
        if(mBossFightUI != null)
        {
            mBossFightUI.CloseUI();
            mBossFightUI = null;
        }
        if(mActivListUI != null)
        {
            mActivListUI.CloseUI();
            mActivListUI = null;
        }
		// Controller close handlers check IsUIActive themselves, so calling them for inactive
		// controllers does nothing.
		if (mDuobaoUIController != null)
		{
			_OnQuitDuobao(null);
		}
        if(mGuildController != null && mGuildController.IsUIActive)
		{
			_OnCloseGuild(null);
		}
        if(mPVPUIController != null)
		{
			_OnClosedPVPDelegate(null);
		}

		if(mBuildingUIController != null)
		{
			_OnCloseBuildingUI(null);
		}

		if(mAcyivityUIController != null)
		{
			_OnCloseActivityUI(null);
		}

		if(mKicthenUIController != null)
		{
			_OnCloseKitchenUI(null);
		}

		if(mEndlessTowerUIController != null)
		{
			_OnCloseEndlessTowerUI(null);
		}

	    if(mHeroQualityUpUIController != null)
		{
			mHeroQualityUpUIController.CloseHeroQualityUp();
		}

		if(mOnHookUIController != null)
        {
			OnCloseHookManager(null);
        }

		// Training and smithing share one controller; each close checks its own state, so at most
		// the open one closes.
		if(mHeroTrainingUIController != null)
        {
            _OnCloseHeroTrainingUI(null);
            _OnCloseSmithyUI(null);
        }

		if(mFriendUIController != null)
        {
            _OnCloseFriendUI(null);
        }

		if(mMainView != null)
		{
			mMainView.CloseActivsTween();
		}

        // Guarded inside, so calling it with no mail open is harmless.
        CloseMailUI();

        if (AppBridge.Instance != null && AppBridge.Instance.FriendBridge != null)
        {
            AppBridge.Instance.FriendBridge.CloseFriendUI(null);
        }
        
        GUIBridge.Instance.CloseChangeHeirloomUI(null);
        GUIBridge.Instance.CloseChangeTeamUI(null);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }
    
    /// <summary>
    /// Tears the lobby down: closes popups and the main view, destroys the added controller
    /// components and notifies the guide.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GUIBridge.Instance.CloseSystemTips();
        CloseActiveUI();
        if (mMainView != null)
        {
            mMainView.ClosedUI(0f);
            mMainView = null;
        }
        if (mLobbyInfo != null)
        {
            mLobbyInfo = null;
        }
        if (mPressTips != null)
        {
			mPressTips.ClosedUI(0f);
			mPressTips = null;
        }
        if(mGuildController != null)
        {
			Destroy(mGuildController);
            mGuildController = null;
        }
        if(mPVPUIController != null)
        {
            Destroy(mPVPUIController);
            mPVPUIController = null;
        }

        if(mChooseEventView != null)
        {
            mChooseEventView.ClosedUI(0f);
            mChooseEventView = null;
        }

        if(mBuildingUIController != null)
        {
            Destroy(mBuildingUIController);
            mBuildingUIController = null;
        }

        if(mKicthenUIController != null)
        {
            Destroy(mKicthenUIController);
            mKicthenUIController = null;
        }

        if(mEndlessTowerUIController != null)
        {
            Destroy(mEndlessTowerUIController);
            mEndlessTowerUIController = null;
        }
        
        if(mHeroQualityUpUIController != null)
        {
			Destroy(mHeroQualityUpUIController);
			mHeroQualityUpUIController = null;
        }
        if(mOnHookUIController != null)
        {
            Destroy(mOnHookUIController);
            mOnHookUIController = null;
        }

        if(mHeroTrainingUIController != null)
        {
            Destroy(mHeroTrainingUIController);
            mHeroTrainingUIController = null;
        }
        
        if(mDuobaoUIController != null)
        {
            Destroy(mDuobaoUIController);
            mDuobaoUIController = null;
        }

        if(mFriendUIController != null)
		{
			Destroy(mFriendUIController);
			mFriendUIController = null;
		}

        if (GUIBridge.Instance.TopController != null)
        {
            GUIBridge.Instance.TopController.MyVeiw.HideUI();
        }
        // Re-enables the main camera and switches off bloom and glow so the next scene does not
        // inherit the lobby effects.
        if (mMainCamera != null)
        {
            mMainCamera.gameObject.SetActive(true);
            FastBloom posFastBloom = mMainCamera.gameObject.GetComponent<FastBloom>();
            if (posFastBloom != null)
            {
                posFastBloom.enabled = false;
            }
            GlowEffect posGlowEffect = mMainCamera.gameObject.GetComponent<GlowEffect>();
            if (posGlowEffect != null)
            {
                posGlowEffect.enabled = false;
            }
        }
        Destroy(this.gameObject);
        if (AppBridge.Instance != null && AppBridge.Instance.GuideBridge != null)
        {
            AppBridge.Instance.GuideBridge.OnCloseApp();
        }
    }
    
    /// <summary>
    /// True while the hook manager or the guild UI is open.
    /// </summary>
    public bool IsSendGuildTaskMsg()
    {
		if ((mOnHookUIController != null && mOnHookUIController.IsUIActive) ||
		    (mGuildController != null && mGuildController.IsUIActive))
			return true;
		return false;
    }

    /// <summary>
    /// Read-only access to the lobby scene info and the main view for other code.
    /// </summary>
    public LobbyInfo LobbyInfo { get { return mLobbyInfo; } }
    public UI_Main_Logic MainLogic { get { return mMainView; } }
}
