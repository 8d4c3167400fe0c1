/*
 * Runs the world-map scene. When the level finishes loading, it reads the chapter-exploration
 * packet and works out room, fragment, reward and recruit figures for the current main chapter. It
 * then builds the map controller and the chapter-choice panel and picks which chapter the camera
 * opens on. Clicks on map nodes go, by level state and type, to one of four preparation panels
 * (main, challenge, multi/treasure, boss); all four share one team flow and one heirloom flow
 * built on PlayerPrefsBridge.Instance.MultiPresetQueue. Every battle entry sends a request; the
 * matching handler registered in Awake closes the map UI and loads the battle scene. HideLevelAnim
 * and ShowLevelAnim bracket each panel being opened and closed.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaZoEngine.Net;
using ElvaZoEngine.Notification;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using WelbeDex.Timer;


/// <summary>
/// App component for the world scene. Its panel fields stay null until a panel is opened and are
/// set back to null when it closes, so a null check is how the other methods tell which panel is
/// showing.
/// </summary>
public class WorldApp : BaseApp
{
	//关卡信息View界面
	UI_ChoosMap_New_Logic mChooseMapLogic = null;
	/// <summary>
	/// Preparation panels, each created on first use through GUIBridge.OpenUISync plus
	/// AddComponent. Several show/hide chains test them in a fixed order and act only on the first
	/// one that is non-null.
	/// </summary>
	UI_MainLevel_Logic mMainLevelUI = null;
	UI_ChanllengeLevel_Logic mChanllengeUI = null;
	UI_MultiLevel_Logic mMultiUI = null;
	UI_RakeLevel_Logic mRakeLevelUI = null;
	UI_BossLevel_Logic mBossLevel = null;

	//玩家信息界面
	UI_PlayerInfo_Logic mPlayerInfoView = null;

	//WorldMap 控制器
	WorldMapUIController mWorldMapUIController = null;
	/// <summary>
	/// Added lazily to this app's own GameObject by _HookRakeDelegate, reused on later opens and
	/// destroyed in OnDestroy.
	/// </summary>
	RakeMapUIController mRakeMapUIController = null;
	
	//选择中的Chapters
	Chapters mChooselevel = null;
	//BOSS活动信息
	int[,] mBossActivityInfo = null;

	/// <summary>
	/// Team arrays from the ChapterInfo packet, copied in InitMainLevelInfo. The panel openers use
	/// these same array objects as their working team, so forced-hero swaps made there also change
	/// these fields.
	/// </summary>
	public int[] MainChapterMembers = null;
	public int[] TreasureMembers = null;
	public int[] ChallengMembers = null;

	//挑战难度信息
	int mMaxQuality = 0;
	/// <summary>
	/// Filled by S2C_ChallengeInfo. mMaxQuality below zero means no challenge level has been
	/// cleared yet; mBuyAmount feeds the diamond price for buying more tries; mLeftAmount is the
	/// number of tries left.
	/// </summary>
	int mBuyAmount = 0;
	int mLeftAmount = 0;

	//当前章节信息[0]room总数 [1]探索度
	int[] mRoomInfo = new int[2];
	//场景信息 [0]掉落碎片 [1]进度碎片
	int[] mMapInfo = new int[2];
	//当期章节秘宝信息 [0]秘宝id [1]类型(0.物品 1.秘宝)
	int[] mHeirloomInfo = new int[2];
	//当前章节武将信息
	int[] mRecruitHero = new int[2];
	
	/// <summary>
	/// All setup waits for Awake and OnLevelLoaded; the constructor only chains to BaseApp.
	/// </summary>
	public WorldApp() : base()
	{
	}

	/// <summary>
	/// Registers the five server responses this app handles; each S2C_ method below is the second
	/// half of a request sent elsewhere in this class.
	/// </summary>
	override protected void Awake()
	{
		// Runs before the handler registration so the base app setup is finished first.
		base.Awake();
		
		// The handlers are kept by NetworkApp.Instance, so responses reach this instance no matter
		// which panel is open.
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.Net_EventSync, (short)ProtocolEvent.MultiDungeonsEnter, S2C_MultiDungeonsEnter);
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.Net_EventSync, (short)ProtocolEvent.ReceiveWorldVigor, S2C_ReceiveWorldVigor);
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.Net_EventSync, (short)ProtocolEvent.SectionReward, S2C_SectionReward);
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.Net_EventSync, (short)ProtocolEvent.ChallengeInfo, S2C_ChallengeInfo);
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.Net_EventSync, (short)ProtocolEvent.ChallengeLevels, S2C_ChallengeLevels);
		
		//此处设置TopView 的delegate
		GUIBridge.Instance.TopController.MyVeiw.SetTopViewBtnsDelegate(null, new UIEventListener.VoidDelegate(GotoBuyVigor), null, null, null, null, null);
	}

	/// <summary>
	/// Builds the scene from the ChapterInfo packet. Exit checks come first, then the derived
	/// chapter figures, map controller, camera target, choice panel, boss tips, and finally
	/// mAppLoaded plus the guide trigger.
	/// </summary>
	override public void OnLevelLoaded(GameObject root, IPacket packet)
	{
		// The base app handles the loaded root and packet before any early exit below.
		base.OnLevelLoaded(root, packet);
		
		// A non-empty FailedBattle marker, set by GotoBuyGold or GotoBuilding, makes this app
		// leave for the lobby at once without building any UI.
		if(SceneBridge.FailedBattle != string.Empty)
		{
			_QuitAppDelegate(null);
			return;
		}

		//如果是从秘宝战斗返回 而且是视频引导(cg_fresh)。。直接退出
		if(SceneBridge.NewGetHeirloomIdx != 0)
		{
			// The heirloom just won is looked up in the goods table. Only a Parameter of 1 sends
			// the player straight back to the lobby.
			Heirloom _tmpHeirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(SceneBridge.NewGetHeirloomIdx);
			if(_tmpHeirloom != null && _tmpHeirloom.Parameter == 1)
			{
				_QuitAppDelegate(null);
				return;
			}

			// Any other result is logged and the index is cleared, so the check does not run again
			// on the next load.
			LogListener.LogError("秘宝查询失败 SceneBridge.NewGetHeirloomIdx = "+SceneBridge.NewGetHeirloomIdx);
			SceneBridge.NewGetHeirloomIdx = 0;
		}

		// This cast assumes the loader always passes a ChapterInfo packet to this app; the
		// boss-activity block further down reads from it as well.
		WelbeDex.Classes.Net.Protocol.NetPacket.ChapterInfo chapterExplore = (WelbeDex.Classes.Net.Protocol.NetPacket.ChapterInfo)packet;

		// Must run before the map controller Init below, which takes mRoomInfo.
		InitMainLevelInfo(chapterExplore);



		//初始化内容
		List<Chapters> mExploredChapter = new List<Chapters>();


		// The player's current main chapter. It is the default camera target and the fallback for
		// each special case below.
		Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
		if(chapter == null)
		{
			LogListener.LogError("主线关卡有误，查询Chapters失败 MainChapterIdx = "+(PlayerPrefsBridge.Instance.MainChapterIdx));
		}
		

		// The map controller is added to the "WorldMapRoot" object in the loaded scene; the null
		// check below guards the rest of the camera logic.
		mWorldMapUIController = GameObject.Find("WorldMapRoot").AddComponent<WorldMapUIController>();

		// Chapter the camera and choice panel open on; the branches below may replace it.
		Chapters _tmpChapter = chapter;

		if(mWorldMapUIController != null)
		{
			// 判断是否从视频关卡返回，如果是则查询最近一次挡板前置关卡，否则默认定位挡板后开始关卡
			// 视频结尾的挡板理论上奖励至少有一个是背包里没有的物品，挡板后第一个关卡就是引导关卡
			if(SceneBridge.LastScene == SceneBridge.Dungeons)
			{
				// Clearing LastScene stops a later load from treating this one as a return from a
				// dungeon.
				SceneBridge.LastScene = string.Empty;

				// The chapter just before the current one is used only when it has a positive
				// SectionChestIdx; otherwise the current chapter stays.
				_tmpChapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx - 1);
				if(_tmpChapter == null || _tmpChapter.SectionChestIdx <= 0)
				{
					_tmpChapter = chapter;
				}
			}
			else if(SceneBridge.MaterialGuideIdx != null && SceneBridge.MaterialGuideIdx.Length > 0)
			{
				// 取已解锁的最挡板的配置索引
				int _tmpMaxIdx = 0;
				// Example: MainChapterIdx 20 and guide chapters whose FrontIdxIdx are 5, 18 and
				// 25; only the first two count, and the larger of their Idx values wins.
				for(int i = 0; i < SceneBridge.MaterialGuideIdx.Length; ++i)
				{
					Chapters _chapter = Chapters.ChaptersFetcher.GetChaptersCopy(SceneBridge.MaterialGuideIdx[i]);

					// A guide chapter counts only when its FrontIdxIdx is below the main progress.
					if(_chapter != null && _chapter.FrontIdxIdx < PlayerPrefsBridge.Instance.MainChapterIdx)
					{
						_tmpMaxIdx = Mathf.Max(_tmpMaxIdx, _chapter.Idx);
					}
				}

				// If no guide chapter qualified, the lookup is done with 0, and a null result
				// keeps the current chapter.
				Chapters _idxChapter = Chapters.ChaptersFetcher.GetChaptersCopy(_tmpMaxIdx);
				if(_idxChapter != null)
				{
					_tmpChapter = _idxChapter;
				}
			}
			// 如果从闯天塔回来就默认聚焦的闯天塔上此
			else if(SceneBridge.LastScene == "ChallengeApp")
			{
				// On return from ChallengeApp, SceneBridge.Paramater holds the chapter index to
				// focus; text that fails to parse leaves 0.
				int chapteridx = 0;
				int.TryParse(SceneBridge.Paramater, out chapteridx);

				Chapters _chapter = Chapters.ChaptersFetcher.GetChaptersCopy(chapteridx);
				if(_chapter != null)
					_tmpChapter = _chapter;

				// Both bridge values are cleared so the next load does not repeat this focus.
				SceneBridge.LastScene = string.Empty;
				SceneBridge.Paramater = string.Empty;
			}


			// mRoomInfo must already be filled by InitMainLevelInfo; _OnClickMap becomes the click
			// handler for every level node.
			mWorldMapUIController.Init(mRoomInfo, new UIEventListener.VoidDelegate(_OnClickMap));
			mWorldMapUIController.SetCameraFocus(_tmpChapter.SectionIdx, _tmpChapter.Idx, true);

			// Collects each section's main-level chapter once; the Contains check skips
			// duplicates. The list fills the chapter list of the choice panel.
			for(int i = 0; i < mWorldMapUIController.SectionLength; ++i)
			{
				LevelInfo info = mWorldMapUIController.GetLevelByPos(i, (int)LevelInfo.LevelType.MainLevel);
				if(info != null && !mExploredChapter.Contains(info.Chapter))
					mExploredChapter.Add(info.Chapter);
			}
		}

		// The choice panel is opened synchronously under the UI root; if it fails to open,
		// mChooseMapLogic stays null and the null checks in later methods skip it.
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChooseMap, GUIBridge.UI_Root);
		if(go != null)
		{
			mChooseMapLogic = go.AddComponent<UI_ChoosMap_New_Logic>();
			// Wires the panel buttons to this app: quit, left/right section paging, vigor
			// purchase, section reward, level selection, difficulty, goods tips and chapter jump.
			mChooseMapLogic.OpenUI(	new UIEventListener.VoidDelegate(_QuitAppDelegate),
			                       	new UIEventListener.VoidDelegate(_OnClickLeft),
									new UIEventListener.VoidDelegate(_OnClickRight),
			                       	new UIEventListener.VoidDelegate(GotoBuyVigor),
									new UIEventListener.VoidDelegate(_OnGetSectionReward),
									new UIEventListener.VoidDelegate(_OnOpenLevel),
									new UIEventListener.VoidDelegate(_OnClickLevel),
			                       	new UIEventListener.BoolDelegate(GUIBridge.Instance.ShowGoodsTips),
			                        new UIEventListener.VoidDelegate(_OnClickChapter),
			                       	mExploredChapter);

			// Fills the panel for the chosen chapter's section so the panel matches where the
			// camera was focused.
			RefeshChooseMapUI(_tmpChapter);
		}

		//显示角色（立绘，红点）
		ShowLevelAnim();
		//设置BGM
		LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_World);

		// S_FallingActiveList rows are [section index, activity state]; OpenBossLevel reads them
		// later from mBossActivityInfo.
		if(chapterExplore.S_FallingActiveList != null && chapterExplore.S_FallingActiveList.GetLength(0) > 0)
		{
			int bossChapterIdx = -1;
			// UnlockFallingBtn is a chapter index stored as text in GameSetting.
			int.TryParse(GameSetting.Instance.UnlockFallingBtn, out bossChapterIdx);

			// Boss tips appear only once main progress is past that chapter index; otherwise the
			// panel hides them.
			bool _tmpIfUnLock = PlayerPrefsBridge.Instance.MainChapterIdx > bossChapterIdx ;
			
			if(_tmpIfUnLock)
			{
				// Stored only on this branch; OpenBossLevel runs from the tips opened just after,
				// so it only sees a filled array.
				mBossActivityInfo = chapterExplore.S_FallingActiveList;
				ShowBossLevelOpenTips(chapterExplore.S_FallingActiveList);
			}
			else
			{
				mChooseMapLogic.HideBossLevelTips();
			}

			if(bossChapterIdx == -1)
			{
				LogListener.LogError("GameSetting.Instance.UnlockFallingBtn错误");
			}
		}
		
		// mAppLoaded is set only after the UI is built, so the early-exit paths above never mark
		// the app as loaded.
		mAppLoaded = true;

		//调用事件系统引导检测
		AppBridge.Instance.GuideBridge.SetCurGuide(Guide.TriggerType.EnterApp, 0, string.Empty);

	}

	/// <summary>
	/// Refreshes the choice panel for the given chapter's section: title, progress flag, vigor,
	/// section chest, reward state, and whether the left/right paging buttons are enabled. Calls
	/// with a null chapter are ignored.
	/// </summary>
	void RefeshChooseMapUI(Chapters chapter)
	{
		if(mChooseMapLogic != null && chapter != null)
		{
			// Progress is always compared with the player's current main chapter, not with the
			// chapter being shown.
			Chapters _tmpNowChapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
			int _tmpChestIdx = mWorldMapUIController.GetSectionChestIdx(chapter.SectionIdx);
			// A section counts as reached when it is at or before the current section.
			bool _tmpIfProgress = chapter.SectionIdx <= _tmpNowChapter.SectionIdx;
			//获取奖励状态
			UI_ChoosMap_New_Logic.AwardState _tmpState = UI_ChoosMap_New_Logic.AwardState.CannotGet;
			
			// A reward can be claimed only for sections strictly before the current one; the
			// current section stays CannotGet.
			if(_tmpNowChapter.SectionIdx > chapter.SectionIdx)
			{
				// True here means the reward was already taken; see GetSectionRewardState.
				if(GetSectionRewardState(chapter.SectionIdx))
				{
					_tmpState = UI_ChoosMap_New_Logic.AwardState.AlreadyGet;
				}
				else
				{
					_tmpState = UI_ChoosMap_New_Logic.AwardState.CanGet;
				}
			}
			
			mChooseMapLogic.RefreshMapUI(chapter.SectionName, chapter.SectionDescription, _tmpIfProgress, PlayerPrefsBridge.Instance.Vigor, _tmpChestIdx, _tmpState, chapter.SectionIdx);
			
			// Index 0 enables the left button and index 1 the right one; each neighbour must be at
			// or before the current section.
			bool[] _tmpChangeMapState = new bool[2];
			
			//建立左右章节名称与状态
			int _tmpSectionLeft = chapter.SectionIdx - 1;
			// Paging wraps around. Example: with 5 sections and section 0 shown, left is section 4
			// and right is section 1; if the current section is 2, left is disabled and right
			// enabled.
			if(_tmpSectionLeft < 0)
				_tmpSectionLeft = mWorldMapUIController.SectionLength - 1;
			
			_tmpChangeMapState[0] = _tmpSectionLeft <= _tmpNowChapter.SectionIdx;
			
			int _tmpSectionRight = chapter.SectionIdx + 1;
			if(_tmpSectionRight > mWorldMapUIController.SectionLength - 1)
				_tmpSectionRight = 0;
			
			_tmpChangeMapState[1] = _tmpSectionRight <= _tmpNowChapter.SectionIdx;
			
			mChooseMapLogic.RefreshChangeMapBtn(_tmpChangeMapState);
		}
	}

	//点击左按钮
	void _OnClickLeft(GameObject btn)
	{
		// The map controller moves its selected section and returns the chapter now in view; the
		// panel is then refreshed to match.
		Chapters _tmpChapter = mWorldMapUIController.OnClickLeft();
		RefeshChooseMapUI(_tmpChapter);
	}
	//点击右按钮
	void _OnClickRight(GameObject btn)
	{
		Chapters _tmpChapter = mWorldMapUIController.OnClickRight();
		RefeshChooseMapUI(_tmpChapter);
	}

	/// <summary>
	/// The clicked button's name is the section index to jump to.
	/// </summary>
	void _OnClickChapter(GameObject btn)
	{
		// 当前章节 是第二个参数设置为true, 反之给出一个初始定位，占据摄像机1/3
		// 当然摄像机不能移动 并未实际取消 居中显示 功能
		
		int _tmpClickChapterIdx = 0;
		int.TryParse(btn.name, out _tmpClickChapterIdx);

		// Passed as the second SetCameraFocus argument, together with false, when the clicked
		// section is not the current one.
		int _tmpChoosQuality = 6;
		
		Chapters _tmpNowChapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
		
		LevelInfo _tmpChapterInfo = null;
		
		//居中
		if(_tmpClickChapterIdx == _tmpNowChapter.SectionIdx)
		{
			_tmpChapterInfo = mWorldMapUIController.SetCameraFocus(_tmpClickChapterIdx, PlayerPrefsBridge.Instance.MainChapterIdx, true);
		}
		else
		{
			_tmpChapterInfo = mWorldMapUIController.SetCameraFocus(_tmpClickChapterIdx, _tmpChoosQuality, false);
		}
		

		// Only refreshes the panel when the controller returned a level to focus.
		if(_tmpChapterInfo != null)
		{
			RefeshChooseMapUI(_tmpChapterInfo.Chapter);
		}
	}

	/// <summary>
	/// Opens the special-level picker. It gathers the UiLevel label of four chapters whose ids are
	/// 100000 apart; any chapter that is missing leaves a null entry in the array.
	/// </summary>
	void _OnOpenLevel(GameObject btn)
	{
		// Lets the panel mark the selected button before its list is rebuilt.
		mChooseMapLogic._OnSelectLevel(btn);

		string[] _tmpFnameList = new string[4];
		
		Chapters _tmpChapter;
		int _tmpLVChapterIdx = 153100001;
		
		for(int i = 0; i < _tmpFnameList.Length; ++i)
		{
			_tmpChapter = Chapters.ChaptersFetcher.GetChaptersCopy( _tmpLVChapterIdx + i * 100000);
			if(_tmpChapter != null)
			{
				_tmpFnameList[i] = _tmpChapter.UiLevel;
			}
		}
		
		
		
		// Unlock state for every multi level; the panel pairs it with the four labels.
		bool[] _tmpProgress = mWorldMapUIController.GetAllMultiLevelState();

		mChooseMapLogic.RefreshSelectLv(_tmpFnameList,UI_ChoosMap_New_Logic.TreasureLVType.Expect, 0, _tmpProgress);
	}
	
	//点击自选等级
	void _OnClickLevel(GameObject btn)
	{
		// Maps the button name to a chapter type; unknown names keep Normal.
		Chapters.ChaptersType _tmpLVStateType = Chapters.ChaptersType.Normal;
		switch(btn.name)
		{
		case "FoodLV":
			_tmpLVStateType = Chapters.ChaptersType.Flower;
			break;
		case "PostcardLV":
			_tmpLVStateType = Chapters.ChaptersType.Calendar;
			break;
		case "ElementLV":
			_tmpLVStateType = Chapters.ChaptersType.Element;
			break;
		case "TreasureLV":
			_tmpLVStateType = Chapters.ChaptersType.Treasure;
			return;
		}

		// Unlock flags and lock messages for each difficulty of the chosen type; _OnClickDiff
		// handles the pick.
		bool[] _tmpQStates = mWorldMapUIController.GetMultiLevelState(_tmpLVStateType);
		string[] _tmpLockStrings = mWorldMapUIController.GetMultiLevelLockInfo(_tmpLVStateType);
		
		//显示难度
		UI_ChooseMap_Other_View _tmpTarView = btn.GetComponent<UI_ChooseMap_Other_View>();
		
		Transform _tmpLVTransform = null;
		if(_tmpTarView != null)
			_tmpLVTransform = _tmpTarView.transform;
		
		// The difficulty popup is placed at the clicked button's position and titled with its
		// level name.
		mChooseMapLogic.RefreshDifficulState(_tmpQStates, _tmpLockStrings, _tmpTarView.LVName.text, _tmpLVTransform.position, new UIEventListener.VoidDelegate(_OnClickDiff));
	}

	/// <summary>
	/// The difficulty button's name is the quality value; names that fail to parse leave 0 (-1 is
	/// only the starting value).
	/// </summary>
	void _OnClickDiff(GameObject btn)
	{
		int _tmpKey = -1;
		int.TryParse(btn.name, out _tmpKey);
		
		DescObject.Quality _tmpIQuality = (DescObject.Quality)_tmpKey;
		
		//取得满足需求的Chapter信息
		Chapters _tmpChapter = mWorldMapUIController.GetMultiLevelStateByQuality(_tmpIQuality);
		
		if(_tmpChapter != null)
		{
			// Focuses the chapter only when its FrontIdxIdx is below main progress; otherwise the
			// pick is only logged.
			if(_tmpChapter.FrontIdxIdx < PlayerPrefsBridge.Instance.MainChapterIdx)
			{
				mWorldMapUIController.SetCameraFocus(_tmpChapter.SectionIdx, _tmpChapter.Idx, true);
				RefeshChooseMapUI(_tmpChapter);
			}
			else
			{
				LogListener.Log("Chapter未解锁");
			}	
		}
		else
		{
			LogListener.Log("当前类型多人副本没有难度为"+_tmpIQuality+"的Chapter");
		}
	}

	/// <summary>
	/// Public helper that centres the camera on a chapter id, looking up its section first.
	/// CloseBossLevel uses it to return to main progress.
	/// </summary>
	public void SetCameraProGress(int idx)
	{
		Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(idx);
		
		if(chapter != null)
		{
			mWorldMapUIController.SetCameraFocus(chapter.SectionIdx,idx, true);
		}
		else
		{
			LogListener.LogError("章节ID有误,无法居中摄像机! idx = "+idx);
		}
	}
	#region 章节奖励
	//领取奖励
	void _OnGetSectionReward(GameObject btn)
	{
		// Claims the reward of the section selected on the map. The request goes out only for a
		// section strictly before the current one whose reward bit says it is unclaimed.
		Chapters _tmpNowChapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
		
		int selectSection = mWorldMapUIController.SelectSection;
		
		//检查是否过关
		if(_tmpNowChapter.SectionIdx > selectSection)
		{
			//检查是否领取过
			if(!GetSectionRewardState(selectSection))
			{
				// The result arrives in S2C_SectionReward, which refreshes the panel.
				NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SectionReward(selectSection));
				
				// Turns the message-collider state on while the request is pending, as every
				// request sent by this class does.
				GUIBridge.Instance.SetMsgColliderState(true, 2f);
			}
			else
			{
				LogListener.Log("当前章节不可领奖");
			}
		}
		else
		{
			LogListener.Log("当前章节不可领奖");
		}
	}

	/// <summary>
	/// Shows the chest contents when the packet has any, then refreshes the choice panel for the
	/// selected section.
	/// </summary>
	void S2C_SectionReward(System.IO.BinaryReader ios)
	{
		WelbeDex.Classes.Net.Protocol.NetPacket.SectionReward _tmpSectionReward = ProtocolBridge.Instance.SectionReward(ios);
		
		if(_tmpSectionReward.S_Chest != null)
		{
			GUIBridge.Instance.ShowRewardTips(_tmpSectionReward.S_Chest);
		}

		// Looks up the main-level node of the selected section so the refresh uses that section's
		// chapter.
		LevelInfo _tmpLevelInfo = mWorldMapUIController.GetLevelByPos(mWorldMapUIController.SelectSection, (int)LevelInfo.LevelType.MainLevel);
		RefeshChooseMapUI(_tmpLevelInfo.Chapter);	//如果不领取奖励 则不显示宝箱 区域按钮无法点击
	}

	/// <summary>
	/// Returns true when bit sectionpos of the player's SectionReward mask is 0; callers treat true
	/// as "already claimed".
	/// </summary>
	bool GetSectionRewardState(int sectionpos)
	{
		return TUtils.GetBit(PlayerPrefsBridge.Instance.SectionReward,sectionpos) == 0 ;
	}
	#endregion

	/// <summary>
	/// Derives the main-chapter figures that the main panel and map controller show: total rooms,
	/// opened rooms, fragment rooms, progress fragments, and the featured heirloom and recruitable
	/// hero among the chapter rewards. If the chapter or its first dungeon is missing, the method
	/// logs and stops, leaving those arrays as they were.
	/// </summary>
	void InitMainLevelInfo(WelbeDex.Classes.Net.Protocol.NetPacket.ChapterInfo chapterExplore)
	{
		MainChapterMembers = chapterExplore.S_MainChapterMembers;
		TreasureMembers = chapterExplore.S_TreasureMembers;
		ChallengMembers = chapterExplore.S_ChallengMembers;

		//初始化内容
		WelbeDex.Classes.DataDesc.Serialize.Chapters _tmpChapter = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);

		if(_tmpChapter == null)
		{
			LogListener.LogError("主线信息有误！无法找到对应的chapter信息 idx = "+PlayerPrefsBridge.Instance.MainChapterIdx);
			return;
		}

		// Only the chapter's first dungeon is used for the room counts.
		WelbeDex.Classes.DataDesc.Serialize.Dungeons nDungeons = WelbeDex.Classes.DataDesc.Serialize.Dungeons.DungeonsFetcher.GetDungeonsCopy(_tmpChapter.DungeonsIdx[0]);

		if(nDungeons == null)
		{
			LogListener.LogError("主线信息有误！无法找到对应的Dungeons信息 DungeonsIdx = "+_tmpChapter.DungeonsIdx[0]);
			return;
		}

		//当前关卡等级分房间（一个MapBox就是一个房间）
		
		List<WelbeDex.Classes.DataDesc.Serialize.Ground.GroundLayer> _tmpRoomKeyList = new List<WelbeDex.Classes.DataDesc.Serialize.Ground.GroundLayer>(nDungeons.GroundGroups.Keys);

		int _tmpOpenRoomNum = 0;
		int _tmpHasFragmentRoom = 0;

		// Bits 0 to 30 of S_LayerState are scanned, and each 0 bit counts as an opened room, so at
		// most 31 rooms are counted.
		for(int i = 0; i < 31; ++i)
		{
			if(TUtils.GetBit(chapterExplore.S_LayerState, i) == 0)
			{
				_tmpOpenRoomNum++;
			}
		}

		WelbeDex.Classes.DataDesc.Serialize.GroundGroup _tmpRoomGround = null;
		// Counts every ground child marked HasFragment across all room groups of the dungeon.
		for(int i = 0; i < _tmpRoomKeyList.Count; ++i)
		{
			_tmpRoomGround = nDungeons.GroundGroups[ _tmpRoomKeyList[i] ];
			
			for(int j = 0; j < _tmpRoomGround.GroundChild.Count; ++j)
			{
				//记录标志是否有碎片
				if(_tmpRoomGround.GroundChild[j].HasFragment)
				{
					_tmpHasFragmentRoom++;
				}
			}
		}
		
		// Each positive reward id is sorted into heirloom or hero. A later match overwrites an
		// earlier one, so the last matching reward wins.
		for(int i = 0; i < _tmpChapter.RewardsIdx.Length; ++i)
		{
			if(_tmpChapter.RewardsIdx[i] <= 0)
				continue;

			//先在玩家身上查找，如果找到则下一次
			WelbeDex.Classes.DataDesc.Serialize.Heirloom _myHeirHeirloom = PlayerPrefsBridge.Instance.GetHeirloomById(_tmpChapter.RewardsIdx[i]);
			
			// [1] = 1 marks an heirloom the player already owns.
			if(_myHeirHeirloom != null)
			{
				mHeirloomInfo[0] = _tmpChapter.RewardsIdx[i];
				mHeirloomInfo[1] = 1;
				continue;
			}
			
			WelbeDex.Classes.DataDesc.Serialize.Goods _tmpGoods = Goods.GoodsFetcher.GetGoodsCopy(_tmpChapter.RewardsIdx[i]);
			
			if(_tmpGoods != null)
			{
				//检查是否是秘宝
				if(_tmpGoods.GType == Goods.GoodsType.Heirloom)
				{
					mHeirloomInfo[0] = _tmpChapter.RewardsIdx[i];
					// [1] = 0 marks an heirloom found only in the goods table, not yet owned.
					mHeirloomInfo[1] = 0;
					continue;
				}
			}
			
			//检查是否是武将
			Hero _tmpHero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(_tmpChapter.RewardsIdx[i]);
			
			if(_tmpHero == null)
			{
				continue;
			}
			
			//如果是活跃武将则显示
			
			//检查背包里是否有该武将碎片
			Goods _irHeroSoul = PlayerPrefsBridge.Instance.GetGoodsById(_tmpHero.FragmentIdx);
			
			// [1] = 1 means the player already holds this hero's fragment as a HeroSoul item.
			if(_irHeroSoul != null && _irHeroSoul is Item && ( (Item)_irHeroSoul ).IType == Item.Type.HeroSoul)
			{
				mRecruitHero[0] = _tmpChapter.RewardsIdx[i];
				mRecruitHero[1] = 1;
				continue;
			}

			//检查是不是需要招募
			_irHeroSoul = Goods.GoodsFetcher.GetGoodsCopy(_tmpHero.FragmentIdx);
			
			if(_irHeroSoul != null && _irHeroSoul is Item && ( (Item)_irHeroSoul ).IType == Item.Type.HeroElementSoul)
			{
				mRecruitHero[0] = _tmpChapter.RewardsIdx[i];
				mRecruitHero[1] = 0;
			}
			
		}
		
		
		mMapInfo[0] = _tmpHasFragmentRoom;					//场景内基础碎片个数
		mMapInfo[1] = chapterExplore.S_Fragment;			//场景内进度碎片个数
		mRoomInfo[0] = _tmpRoomKeyList.Count;				//当前Chapter 中对应的Dungeons房间总数
		mRoomInfo[1] = _tmpOpenRoomNum;						//当前探索度
	}
	/// <summary>
	/// Closes the choice panel and tips and loads the lobby. It is used by the quit button, by the
	/// early exits in OnLevelLoaded, and by the purchase redirects.
	/// </summary>
	public void _QuitAppDelegate(GameObject obj)
	{
		if(mChooseMapLogic != null)
		{
			mChooseMapLogic.ClosedUI();
			mChooseMapLogic = null;
		}
		
		GUIBridge.Instance.CloseSystemTips();

		// The message-collider state is turned on while the lobby scene loads.
		GUIBridge.Instance.SetMsgColliderState(true, 2f);

		SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp, null);
	}
	
	/// <summary>
	/// Click handler for every map node. It records the node's chapter in mChooselevel, which the
	/// panel and enter methods read later, then acts on the node's state and type.
	/// </summary>
	void _OnClickMap(GameObject btn)
	{
		LevelInfo info = btn.GetComponent<LevelInfo>();
		if(info == null)
			return;

		mChooselevel = info.Chapter;
		switch(info.State)
		{
			case LevelInfo.LevelState.CanBot:
				// The bot/rake map opens only when the player owns this heirloom; otherwise its
				// Description3 is shown in a tip and nothing opens.
				int carollake = 130130081;
				Heirloom atk = PlayerPrefsBridge.Instance.GetHeirloomById(carollake);
				if(atk == null)
				{
					atk = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(carollake);
					if(atk != null)
						GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928090004, atk.Description3));
					return;
				}

				_HookRakeDelegate(info.LevelIdx);
			break;

			case LevelInfo.LevelState.Explore:
				switch(info.Type)
				{
					case LevelInfo.LevelType.MainLevel:
						_OpenMainUI(info);
					break;

					case LevelInfo.LevelType.ChanllegenLevel:
						// Challenge levels first ask the server for difficulty info; the panel
						// opens from S2C_ChallengeInfo.
						GetChallengeInfo();
					break;

					case LevelInfo.LevelType.MultiLevel:
					case LevelInfo.LevelType.TreasureLevel:
						ShowMultiUI(info.Chapter);
					break;

					case LevelInfo.LevelType.BossLevel:
						ShowBossLevelUI(info.Chapter);
					break;
				}
			break;

			case LevelInfo.LevelState.Passed:
				if(info.Type == LevelInfo.LevelType.ChanllegenLevel || info.Type == LevelInfo.LevelType.TreasureLevel)
				{
					GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928090016));
				}
				else
				{
					GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928090006));
				}
			break;

			case LevelInfo.LevelState.Locked:
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928090008));
			break;

			case LevelInfo.LevelState.NoFree:
				// For a NoFree node the tip names the chapter one index earlier, wrapped in red
				// colour markup.
				Chapters _tmpFreeLevel = Chapters.ChaptersFetcher.GetChaptersCopy(info.Chapter.Idx - 1);
				if(_tmpFreeLevel != null)
				{
					GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928090022 ,"[ff0000]"+_tmpFreeLevel.UiLevel+_tmpFreeLevel.Name+"[-]") );
				}
			break;
		}
	}
	
	#region 挑战
	//获取挑战难度信息
	void GetChallengeInfo()
	{
		//请求服务器数据
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChallengeInfo(mChooselevel.ChallengePid, false));
		// Turned off again when S2C_ChallengeInfo arrives.
		GUIBridge.Instance.SetMsgColliderState(true, 20f);
	}

	/// <summary>
	/// Stores the challenge counts. If a preparation panel is already open, it only updates the
	/// challenge tries. Otherwise it shows a difficulty popup when something was cleared, or opens
	/// the challenge panel directly.
	/// </summary>
	void S2C_ChallengeInfo(System.IO.BinaryReader ios)
	{
		WelbeDex.Classes.Net.Protocol.NetPacket.ChallengeInfo _tmpPacket = ProtocolBridge.Instance.ChallengeInfo(ios);

		GUIBridge.Instance.SetMsgColliderState(false, 2f);

		mMaxQuality = _tmpPacket.S_MaxIdx;
		mBuyAmount = _tmpPacket.S_BuyAmount;
		mLeftAmount = _tmpPacket.S_LeftAmount;

		//是否刷新
		if(mChanllengeUI != null || mMainLevelUI != null || mMultiUI  != null || mRakeLevelUI != null || mBossLevel != null)
		{
			if(mChanllengeUI != null)
			{
				mChanllengeUI.RefreshResiduCount(mLeftAmount);
			}

			return;
		}

		// 如果打过
		if(mMaxQuality >= 0)
		{
			// The first chapter of the group gets no difficulty button, so both arrays are one
			// shorter than the list. Example: 5 chapters and mMaxQuality 1 make 4 entries; an
			// entry is open when its chapter's quality is at most 2.
			List<Chapters> _tmpChapterList = Chapters.ChaptersFetcher.GetChaptersByPid(_tmpPacket.Pid);
			
			bool[] _tmpQStates = new bool[_tmpChapterList.Count - 1];
			string[] _tmpLockStrings = new string[_tmpChapterList.Count - 1];
			
			for(int i = 0; i < _tmpQStates.Length; ++i)
			{
				_tmpQStates[i] = (int)_tmpChapterList[i+1].ChapterQuality <= mMaxQuality + 1 ;
				_tmpLockStrings[i] = LTLocalization.Get(920380056, i);
			}

			// Position and title come from the selected challenge node on the map.
			LevelInfo _tmpLevelInfo = mWorldMapUIController.GetLevelByIdx(mWorldMapUIController.SelectSection, mChooselevel.Idx);
			Vector3 _tmpV = (_tmpLevelInfo == null) ? Vector3.zero : _tmpLevelInfo.LevelUI.transform.position;
			//显示难度
			mChooseMapLogic.RefreshDifficulState(_tmpQStates, _tmpLockStrings, _tmpLevelInfo.Chapter.UiLevel, _tmpV, new UIEventListener.VoidDelegate(_OnClickChallengeDiff));
		}
		else
		{
			//如果没打过 则进入
			ShowChallengeUI(mChooselevel);
		}
	}

	void _OnClickChallengeDiff(GameObject btn)
	{
		int _tmpKey = -1;
		int.TryParse(btn.name, out _tmpKey);
		
		// Difficulty buttons are named from 0 while the selectable qualities start at 1, matching
		// the skipped first chapter above. Example: button "0" picks quality 1.
		DescObject.Quality quality = (DescObject.Quality)(_tmpKey + 1);

		int _tmpPid = mChooselevel.ChallengePid;
		
		List<Chapters> _tmpChapterList = Chapters.ChaptersFetcher.GetChaptersByPid(_tmpPid);
		
		Chapters _tmpChapter = null;

		for(int i = 0; i < _tmpChapterList.Count; ++i)
		{
			if(_tmpChapterList[i].ChapterQuality == quality)
			{
				_tmpChapter = _tmpChapterList[i];
				break;
			}
		}

		if(_tmpChapter != null)
		{
			// Same unlock rule as the popup: one quality above the best cleared is the limit.
			if((int)_tmpChapter.ChapterQuality <= mMaxQuality + 1)
			{
				ShowChallengeUI(_tmpChapter);
			}
			else
			{
				TLog.Error("前置难度未挑战，关卡无法进入！");
			}
		}
		else
		{
			TLog.Error("当前选择难度有误，没有对应难度的关卡!", "key:{0}", _tmpKey + 1);
		}
	}

	/// <summary>
	/// Opens or reuses the challenge panel for the given chapter. It first puts the chapter's
	/// forced heroes into their slots in the challenge team, then passes the team and slot flags to
	/// the panel.
	/// </summary>
	public void ShowChallengeUI(Chapters chapters)
	{
		// Set before the null check, so a null argument also clears the selected chapter.
		mChooselevel = chapters;
		
		mChooseMapLogic.CloseDifficulty();

		if(chapters == null)
		{
			TLog.Error("无法打开mChanllengeUI，章节数据有错");
			return;
		}
		
		//打开界面
		if(mChanllengeUI == null)
		{
			GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChanllengeLevel, GUIBridge.UI_Root);
			// If the panel cannot be created, the method returns before hiding the map.
			if(go != null)
				mChanllengeUI = go.AddComponent<UI_ChanllengeLevel_Logic>();
			else
				return;
		}


		HideLevelAnim();

		int[] members = ChallengMembers;
		
		//如果有强制上阵或是锁死上阵的人，则替换member
		PlayerPrefsBridge.Instance.MultiPresetQueue = ChallengMembers;
		
		// heroStates[i] is true for each slot the chapter fixes with a forced hero.
		bool[] heroStates = new bool[chapters.HeroCount];
		
		if(chapters.ForceHero != null && chapters.ForceHero.Length > 0)
		{
			for(int i = 0; i < heroStates.Length; ++i)
			{
				heroStates[i] = false;
				
				if(chapters.ForceHero.Length > i && chapters.ForceHero[i] > 0)
				{
					heroStates[i] = true;
					
					for(int j = 0;j<BattleData.MAX_QUEUE_NUMBER; ++j)
					{
						// Hero ids that differ by less than 10 count as a match. The matching slot
						// j takes slot i's old member before slot i gets the forced hero, so the
						// two heroes swap places.
						if(Mathf.Abs(members[j] - chapters.ForceHero[i]) < 10)
						{
							members[j] = members[i];
							break;
						}
					}
					
					members[i] = chapters.ForceHero[i];
				}
			}

			PlayerPrefsBridge.Instance.MultiPresetQueue = members;
		}
		
		
		mChanllengeUI.OpenUI( 	chapters.Name,
		                       	chapters.UiLevel,
		                       	chapters.BottingFightPoint,
		                       	members,
		                       	heroStates,
		                       	chapters.BattleHero,
		                        chapters.UiDropIdx,
		                       	chapters.Vigor,
		                       	chapters.SpecialHaloList,
		                       	mLeftAmount,
		                       	new UIEventListener.VoidDelegate(_SelectHeirloom),
		                       	new UIEventListener.VoidDelegate(_FreeHeirloomPos),
		                       	new UIEventListener.VoidDelegate(_QuitChallengeUI),
		                       	new UIEventListener.VoidDelegate(_EnterChallenge),
		                       	new UIEventListener.VoidDelegate(_ChooseChallengeTeam));
	}

	/// <summary>
	/// Closes the challenge panel and shows the map and choice panel again.
	/// </summary>
	void _QuitChallengeUI(GameObject btn)
	{
		if(mChanllengeUI != null)
		{
			mChanllengeUI.CloseUI();
			mChanllengeUI = null;
		}

		ShowLevelAnim();
	}
	
	//进入挑战关卡
	void _EnterChallenge(GameObject btn)
	{
		// Once any difficulty has been cleared, the Zero-quality chapter can no longer be entered.
		if(mMaxQuality >= 0 && mChooselevel.ChapterQuality == DescObject.Quality.Zero)
		{
			TLog.Trace("第一关只能打一次！");
			return;
		}
		
		// An incomplete team opens the team editor instead of entering.
		if(CheckIfShortHero(true))
		{
			_ChooseChallengeTeam(null);
			return;
		}
		
		//如果次数不足
		if(mChooselevel.ChapterQuality != DescObject.Quality.Zero && mLeftAmount <= 0)
		{
			int _tmpBuyDiamond = GameUtils.GetChallengeRefreshDiamond(mBuyAmount);
			string _tmpExtMsg = LTLocalization.Get(920380057 ,_tmpBuyDiamond);
			string _tmpTopMsg = LTLocalization.Get(920380058);
			GUIBridge.Instance.ShowWarningTips(_tmpTopMsg, 
			                                   _tmpExtMsg, 
			                                   LTLocalization.Get(928020062),
			                                   LTLocalization.Get(928020063),
			                                   _onBuyChanllengeTimes, 
			                                   GUIBridge.Instance._OnCloseWarningTipsDelegate);
			return;
		}
		
		
		
		//检查体力
		if(!GUIBridge.CheckIfVigorFit(mChooselevel.Vigor, new UIEventListener.VoidDelegate(GotoBuyVigor)))
			return;
		
		// Stops a second send while a ChallengeLevels request is still marked as sent.
		if(NetworkApp.Instance.SentProtocolCode == (short)ProtocolEvent.ChallengeLevels)
			return;
		
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChallengeLevels( PlayerPrefsBridge.Instance.MultiPresetQueue ,mChooselevel.Idx, mChooselevel.ChallengePid));
		
		GUIBridge.Instance.SetMsgColliderState(true, 20f);
	}

	/// <summary>
	/// Confirms a try purchase. If the player has enough diamonds, it sends ChallengeInfo with the
	/// buy flag, and the reply refreshes the count through S2C_ChallengeInfo.
	/// </summary>
	void _onBuyChanllengeTimes(GameObject btn)
	{
		int _tmpBuyDiamond = GameUtils.GetChallengeRefreshDiamond(mBuyAmount);

		if(!GUIBridge.CheckIfDiamondFit(_tmpBuyDiamond, new UIEventListener.VoidDelegate(GotoBuyDiamond)))
			return;

		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChallengeInfo(mChooselevel.ChallengePid, true));
		GUIBridge.Instance.SetMsgColliderState(true, 20f);
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
	}

	//请求挑战
	void S2C_ChallengeLevels(System.IO.BinaryReader ios)
	{
		WelbeDex.Classes.Net.Protocol.NetPacket.ChallengeLevels packet = ProtocolBridge.Instance.ChallengeLevels(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false, 2f);
		
		if(mChooseMapLogic != null)
		{
			mChooseMapLogic.ClosedUI();
			mChooseMapLogic = null;
		}
		
		GUIBridge.Instance.CloseSystemTips();
		
		// Random.Range with ints excludes the upper bound, so the result is 0 or 1 and each scene
		// has an even chance.
		string _tmpLevelName = UnityEngine.Random.Range(0,2)>0 ? SceneBridge.EndLessTower1 : SceneBridge.EndLessTower2 ;
		SceneBridge.Instance.OnLoadLevel( _tmpLevelName, LevelType.ChallengeApp, packet);
	}
	#endregion

	/// <summary>
	/// Puts the chapter's locked and forced heroes into the stored team and reports whether the
	/// team cannot be fielded. checkAll also requires every slot without a lock to hold a hero the
	/// player owns.
	/// </summary>
	bool CheckIfShortHero(bool checkAll)
	{
		Chapters mChapter = mChooselevel;

		bool _tmpShortHero = false;
		// mTeam is the array returned by MultiPresetQueue, and the slot changes below are made on
		// it directly before it is assigned back.
		int[] mTeam = PlayerPrefsBridge.Instance.MultiPresetQueue;
		
		if(mChapter != null && mChapter.ForceHero != null)
		{
			//固定强制上阵的英雄
			for(int i = 0; i < mChapter.ForceHero.Length ;++i)
			{
				//如果lockidx存在则优先替换
				if(mChapter.LockHero[i,0] != 0)
				{
					mTeam[i] = 0;
				}
				//如果无idx有id
				else if(mChapter.ForceHero[i] > 0)
				{
					// Forced heroes are looked up by GId, and the hero's Idx is what goes into the
					// team.
					Hero _tmpHero = PlayerPrefsBridge.Instance.GetHeroByGId(mChapter.ForceHero[i]);
					
					//如果玩家身上没有则无法进行关卡
					if(_tmpHero == null)
					{
						// Missing a forced hero stops the loop at once and skips the checkAll pass
						// below.
						_tmpShortHero = true;
						break;
					}
					else
					{
						//检查是否已上阵
						for(int j = 0; j < BattleData.MAX_QUEUE_NUMBER; ++j)
						{
							// If the forced hero already sits in another slot, that slot takes
							// slot i's old member, so no hero appears twice.
							if(mTeam[j] == _tmpHero.Idx)
							{
								mTeam[j] = mTeam[i];
								break;
							}
						}
						mTeam[i] = _tmpHero.Idx;
					}
				}
			}
			
			PlayerPrefsBridge.Instance.MultiPresetQueue = mTeam;
		}

		
		// 检查是否锁死强制上阵则提示你兵不足
		if(_tmpShortHero)
		{
			LogListener.Log("强制英雄不足！");
		}
		else if(checkAll)
		{
			for(int i = 0; i < mTeam.Length; ++i)
			{
				// Locked slots are skipped because they were emptied above and are filled by the
				// chapter.
				if(mChapter.LockHero.GetLength(0) > i && mChapter.LockHero[i,0] != 0)
				{
					continue;
				}

				if(PlayerPrefsBridge.Instance.GetHeroById(mTeam[i]) == null)
				{
					LogListener.Log("参战英雄不足！");
					_tmpShortHero = true;
					break;
				}

			}
		}



		return _tmpShortHero;
	}

	//选择战斗队伍
	void _ChooseChallengeTeam(GameObject btn)
	{
		// Returns without opening anything when a forced hero is missing.
		if(CheckIfShortHero(false))
		{
			return;
		}

		//如果不是强制上阵
		int[,] _tmpUnChangeId = null;

		Chapters _tmpLevel = mChooselevel;

		bool _tmpIfExit = false;

		if(_tmpLevel != null && _tmpLevel.LockHero != null)
		{
			for(int i = 0 ; i < _tmpLevel.LockHero.GetLength(0) ; ++ i)
			{
				// One positive row is enough to pass the whole LockHero table.
				if(_tmpLevel.LockHero[i,0] > 0)
				{
					_tmpUnChangeId = _tmpLevel.LockHero;
					_tmpIfExit = true;
					break;
				}
			}
		}

		if(!_tmpIfExit && _tmpLevel != null && _tmpLevel.ForceHero != null)
		{
			//不是锁死则选取强制武将
			_tmpUnChangeId = new int[_tmpLevel.ForceHero.Length,2];
			for(int i = 0 ; i < _tmpLevel.ForceHero.Length ; ++ i)
			{
				_tmpUnChangeId[i,0] = _tmpLevel.ForceHero[i];
				Hero _tmpForceHero = PlayerPrefsBridge.Instance.GetHeroByGId(_tmpUnChangeId[i,0]);
				if(_tmpForceHero != null)
				{
					_tmpUnChangeId[i,1] = _tmpForceHero.Level;
				}
				else
				{
					_tmpUnChangeId[i,1] = 1;
				}
			}
		}


		// Back restores the hidden panel; Sure also saves the picked team.
		UI_ChangeTeam_Logic _tmpChangeTeamLogic = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928090009), new UIEventListener.VoidDelegate(_OnChooseChanllengeUIBack));
		_tmpChangeTeamLogic.InitFight(PlayerPrefsBridge.Instance.MultiPresetQueue ,_tmpUnChangeId, new UIEventListener.VoidDelegate(_OnChooseChanllengeUISure), UI_ChangeTeam_Logic.TeamType.Fight, 0, string.Empty);

		// Hides only the first open panel, checked in the order main, challenge, multi, boss.
		if(mMainLevelUI != null)
		{
			mMainLevelUI.HideUI();
		}
		else if(mChanllengeUI != null)
		{
			mChanllengeUI.HideUI();
		}
		else if(mMultiUI != null)
		{
			mMultiUI.HideUI();
		}
		else if(mBossLevel != null)
		{
			mBossLevel.HideUI();
		}
	}
	
	//回退
	void _OnChooseChanllengeUIBack(GameObject btn)
	{
		if(mMainLevelUI != null)
		{
			mMainLevelUI.ShowUI();
		}
		else if(mChanllengeUI != null)
		{
			mChanllengeUI.ShowUI();
		}
		else if(mMultiUI != null)
		{
			mMultiUI.ShowUI();
		}
		else if(mBossLevel != null)
		{
			mBossLevel.ShowUI();
		}
		GUIBridge.Instance.CloseChangeTeamUI(btn);
	}
	
	//确定
	void _OnChooseChanllengeUISure(GameObject btn)
	{
		int[] _tmpTeam = GUIBridge.Instance.GetTeam(true);
		int[] _tmpPlayerPrefsTeam = PlayerPrefsBridge.Instance.MultiPresetQueue;
		// Called before the copy so the editor is closed whatever happens below.
		_OnChooseChanllengeUIBack(btn);
		
		if(_tmpPlayerPrefsTeam == null)
		{
			LogListener.LogError("无法选择英雄！PlayerPrefsBridge.Instance.MultiPresetQueue为空！");
			return;
		}
		
		// A picked team shorter than the stored one fills the remaining slots with its first
		// entry. Example: stored length 3, picked [a, b] gives [a, b, a].
		for(int i = 0; i < _tmpPlayerPrefsTeam.Length; ++i)
		{
			if(_tmpTeam.Length > i)
			{
				_tmpPlayerPrefsTeam[i] = _tmpTeam[i];
			}
			else
			{
				_tmpPlayerPrefsTeam[i] = _tmpTeam[0];
			}
		}
		
		PlayerPrefsBridge.Instance.MultiPresetQueue = _tmpPlayerPrefsTeam;
		
		Chapters _tmpChapter = mChooselevel;
		
		bool[]  mHeroStates;
		
		if(_tmpChapter != null)
		{
			mHeroStates = new bool[_tmpChapter.HeroCount];

			// Locked slots take priority over forced ones when the flags are built; with neither,
			// all flags stay false.
			if(_tmpChapter.LockHero != null && _tmpChapter.LockHero.Length > 0)
			{
				for(int i = 0; i < mHeroStates.Length; ++i)
				{
					mHeroStates[i] = false;
					
					if(_tmpChapter.LockHero.GetLength(0) > i && _tmpChapter.LockHero[i , 0] > 0)
					{
						mHeroStates[i] = true;
					}
				}
			}
			else if(_tmpChapter.ForceHero != null && _tmpChapter.ForceHero.Length > 0)
			{
				for(int i = 0; i < mHeroStates.Length; ++i)
				{
					mHeroStates[i] = false;
					
					if(_tmpChapter.ForceHero.Length > i && _tmpChapter.ForceHero[i] > 0)
					{
						mHeroStates[i] = true;
					}
				}
			}
		}
		else
		{
			// With no selected chapter, three unflagged slots are used.
			mHeroStates = new bool[3];
		}
		
		
		// The main panel is refreshed on its own, then the first open one of challenge, multi or
		// boss.
		if(mMainLevelUI != null)
		{
			 mMainLevelUI.ReFreshHero(_tmpPlayerPrefsTeam, mHeroStates, _tmpChapter.HeroCount);
		}
		
		if(mChanllengeUI != null)
		{
			mChanllengeUI.ReFreshHero(_tmpPlayerPrefsTeam, mHeroStates, _tmpChapter.HeroCount);
		}
		else if(mMultiUI != null)
		{
			mMultiUI.ReFreshHero(_tmpPlayerPrefsTeam, mHeroStates, _tmpChapter.HeroCount);
		}
		else if(mBossLevel != null)
		{
			mBossLevel.ReFreshHero(_tmpPlayerPrefsTeam, mHeroStates, _tmpChapter.HeroCount);
		}
	}

	//多选界面
	void ShowMultiUI(Chapters chapters)
	{
		if(chapters == null)
		{
			LogListener.LogError("无法打开mMultiUI，章节数据有错");
			return;
		}

		if(mMultiUI == null)
		{
			GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_MultiLevel, GUIBridge.UI_Root);
			if(go != null)
				mMultiUI = go.AddComponent<UI_MultiLevel_Logic>();
		}

		//场景动画渐隐
		HideLevelAnim();
		
		// Same array object as TreasureMembers, so the swaps below also change that field.
		int[] members = TreasureMembers;
		//如果有强制上阵或是锁死按顺序应诏，则替换member
		PlayerPrefsBridge.Instance.MultiPresetQueue = TreasureMembers;
		
		bool[] heroStates = new bool[chapters.HeroCount];
		
		if(chapters.ForceHero != null && chapters.ForceHero.Length > 0)
		{
			for(int i = 0; i < heroStates.Length; ++i)
			{
				heroStates[i] = false;
				
				if(chapters.ForceHero.Length > i && chapters.ForceHero[i] > 0)
				{
					heroStates[i] = true;
					
					for(int j = 0;j<BattleData.MAX_QUEUE_NUMBER; ++j)
					{
						if(Mathf.Abs(members[j] - chapters.ForceHero[i]) < 10)
						{
							members[j] = members[i];
							break;
						}
					}
					
					members[i] = chapters.ForceHero[i];
				}
			}
			
			PlayerPrefsBridge.Instance.MultiPresetQueue = members;
		}

		int[] squence = PlayerPrefsBridge.Instance.HeirloomSkillQueue;

		bool[] lockedge = PlayerPrefsBridge.Instance.HeirloomPosLockState;

		mMultiUI.OpenUI(chapters.UiLevel,
		                members,
		                 heroStates,
		                chapters.BottingFightPoint,
		                chapters.Describtion,
		                chapters.UIChestIdx,
		                chapters.Vigor,
		                lockedge, squence,
		                new UIEventListener.VoidDelegate(_SelectHeirloom),
		                new UIEventListener.VoidDelegate(_FreeHeirloomPos),
		                new UIEventListener.VoidDelegate(_QuitMultiUI),
		                new UIEventListener.VoidDelegate(_EnterMulti),
						new UIEventListener.VoidDelegate(_ChooseChallengeTeam),chapters.Name);
	}

	//退出多人选关
	void _QuitMultiUI(GameObject btn)
	{
		// Uses Unity's object truth test, which is false both for null and for a destroyed
		// component.
		if(mMultiUI)
		{
			mMultiUI.CloseUI();
			mMultiUI = null;
		}

		ShowLevelAnim();
	}
	//进入多人关卡
	void _EnterMulti(GameObject btn)
	{
		if(!GUIBridge.CheckIfVigorFit(mChooselevel.Vigor, new UIEventListener.VoidDelegate(GotoBuyVigor)))
			return;

		_BeginAdventureDelegate(btn);
	}

	//主线条
	//打开主线界面并显示内容
	void _OpenMainUI(LevelInfo info)
	{
		if(info == null || info.Chapter == null)
			return;
		
		Chapters nChapter = info.Chapter;
		
		HideLevelAnim();
		
		if(mMainLevelUI == null)
		{
			GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_MainLevel, GUIBridge.UI_Root);
			// Unlike the other panels, there is no null check on the opened object here.
			mMainLevelUI = go.AddComponent<UI_MainLevel_Logic>();
		}
		else
		{
			mMainLevelUI.ShowUI();
		}
		
		int[] members = MainChapterMembers;
		//如果有强制上阵或是锁死上阵的人，则替换member
		PlayerPrefsBridge.Instance.MultiPresetQueue = MainChapterMembers;
		
		bool[] heroStates = new bool[3];
		int[] heroLv = new int[3];
		
		bool _tmpHaveHeroLock = false;
		
		if(nChapter.LockHero != null && nChapter.LockHero.Length > 0)
		{
			for(int i = 0; i < heroStates.Length; ++i)
			{
				heroStates[i] = false;
				
				if(nChapter.LockHero.GetLength(0) > i && nChapter.LockHero[i , 0] > 0)
				{
					heroStates[i] = true;
					_tmpHaveHeroLock = true;
					
					// A locked slot takes the chapter's hero id and level directly; these are not
					// looked up in the player's roster.
					members[i] = nChapter.LockHero[i , 0];
					heroLv[i] = nChapter.LockHero[i , 1];
				}
			}
		}
		
		//如果没有锁定武将 则检查是否有强制武将
		if(_tmpHaveHeroLock == false)
		{
			if(nChapter.ForceHero != null && nChapter.ForceHero.Length > 0)
			{
				for(int i = 0; i < heroStates.Length; ++i)
				{
					heroStates[i] = false;
					
					if(nChapter.ForceHero.Length > i && nChapter.ForceHero[i] > 0)
					{
						heroStates[i] = true;
						
						for(int j = 0;j<BattleData.MAX_QUEUE_NUMBER; ++j)
						{
							if(Mathf.Abs(members[j] - nChapter.ForceHero[i]) < 10)
							{
								members[j] = members[i];
								break;
							}
						}
						
						members[i] = nChapter.ForceHero[i];
					}
				}
			}
			
			// With no lock, no level override is sent and the team with forced heroes is saved.
			mMainLevelUI.LockHeroLv = null;
			PlayerPrefsBridge.Instance.MultiPresetQueue = members;
		}
		else
		{
			mMainLevelUI.LockHeroLv = heroLv;
		}



		// Level label from the last three digits of the chapter id. Example: Idx 1005 gives "5".
		string _tmplvstring = nChapter.Idx % 1000 + string.Empty;

		// Heroes must come from the player's bag only when no slot is locked.
		mMainLevelUI.IsMustFindInBag = !_tmpHaveHeroLock;

		int[] mSquence = PlayerPrefsBridge.Instance.HeirloomSkillQueue;

		bool[] mLocked = PlayerPrefsBridge.Instance.HeirloomPosLockState;
		
		mMainLevelUI.OpenUI(	nChapter.Name,
		                    members,
		                    heroStates,
		                    nChapter.BottingFightPoint,
		                    nChapter.Describtion,
		                    nChapter.UIChestIdx,
		                    nChapter.Vigor,
		                    mLocked, mSquence,
		                    new UIEventListener.VoidDelegate(_SelectHeirloom),
		                    new UIEventListener.VoidDelegate(_FreeHeirloomPos),
		                    new UIEventListener.VoidDelegate(_QuitExploreDelegate),
		                    new UIEventListener.VoidDelegate(_BeginAdventureDelegate),
		                    new UIEventListener.VoidDelegate(_ChooseChallengeTeam),
		                    _tmplvstring);
		
		// Passes the InitMainLevelInfo results: room total, opened rooms, recruit hero with its
		// owned flag, and heirloom with its type.
		mMainLevelUI.OpenMainUI(0, mRoomInfo[0], mRoomInfo[1], mRecruitHero[0], mRecruitHero[1] == 1, mHeirloomInfo[0] ,mHeirloomInfo[1]);
	}
	
	// 退出spre界面
	public void _QuitExploreDelegate(GameObject obj)
	{
		if(mMainLevelUI != null)
		{
			mMainLevelUI.ClosedUI();
			mMainLevelUI = null;
		}

		ShowLevelAnim();
	}
	
	//进入探险主目录 - 开始副本
	public void _BeginAdventureDelegate(GameObject obj)
	{
		if(NetworkApp.Instance.SentProtocolCode == (short)ProtocolEvent.MultiDungeonsEnter)
			return;
		
		if(CheckIfShortHero(true))
		{
			_ChooseChallengeTeam(null);
			return;
		}

		int[] members = PlayerPrefsBridge.Instance.MultiPresetQueue;
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsEnter(mChooselevel.Idx, members));
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	/// <summary>
	/// Entry accepted: closes the map UI, notes whether no room had been opened yet, and loads the
	/// dungeon's scene named in the packet.
	/// </summary>
	void S2C_MultiDungeonsEnter(System.IO.BinaryReader ios)
	{
		GUIBridge.Instance.SetMsgColliderState(false, 2f);
		
		if(mChooseMapLogic != null)
		{
			mChooseMapLogic.ClosedUI();
			mChooseMapLogic = null;
		}
		
		GUIBridge.Instance.CloseSystemTips();
		
		WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter packet = ProtocolBridge.Instance.MultiDungeonsEnter(ios);
		
		// True when InitMainLevelInfo counted no opened rooms for the current chapter.
		PlayerPrefsBridge.Instance.IsFirstEnterDungeons = mRoomInfo[1] <= 0 ;
		
		WelbeDex.Classes.DataDesc.Serialize.Dungeons mDungeons = WelbeDex.Classes.DataDesc.Serialize.Dungeons.DungeonsFetcher.GetDungeonsCopy(packet.S_DungeonsIdx);

		SceneBridge.Instance.OnLoadLevel(mDungeons.LevelName, LevelType.MultiDungeonsApp, packet);
	}
	
	//显示角色信息界面
	private void _OnShowPlayerInfoDelegate(GameObject btn)
	{
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerInfo, GUIBridge.UI_Root);
		if(go != null)
		{
			int _tmpEventCount = PlayerPrefsBridge.Instance.FosterEventCount;
			int[] _tmpLevels = new int[_tmpEventCount];
			int[] _tmpExps = new int[_tmpEventCount];
			float[] _tmpProgress = new float[_tmpEventCount];
			
			EventFoster _tmpEventFoster = null;
			
			for(int i = 0; i < _tmpEventCount; ++i)
			{
				//因为VIP Level为与等级ng的列表一样
				if(i == (int)EventFoster.EType.VipLevel)
					continue;

				_tmpLevels[i]= PlayerPrefsBridge.Instance.GetFosterEventLevel((EventFoster.EType)i);
				_tmpExps[i]= PlayerPrefsBridge.Instance.GetFosterEventExp((EventFoster.EType)i);
				_tmpEventFoster = EventFoster.EventFosterFetcher.GetEventFosterByLevel((EventFoster.EType)i, _tmpLevels[i]);
				
				if(_tmpEventFoster != null)
				{
					//计算进度条
					_tmpProgress[i] = (float)_tmpExps[i]/(float)_tmpEventFoster.NextExp;
				}
			}
			
			int[] _tmpWorldBuild = new int[2];
			
			Building _tmpWBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.World);
			
			if(_tmpWBuilding != null)
			{
				_tmpWorldBuild[0] = _tmpWBuilding.Level;
				_tmpWorldBuild[1] = _tmpWBuilding.MaxLevel;
			}
			else
			{
				LogListener.LogError("building数据为空Building.Type.World!");
			}
			
			
			int _tmpIconIdx = PlayerPrefsBridge.Instance.IconIdx;
			
			// A non-positive icon id falls back to a fixed default hero.
			if(_tmpIconIdx <= 0)
				_tmpIconIdx = 111056001;
			
			int _tmpPlayerIdx = PlayerPrefsBridge.Instance.PlayerIdx;
			
			Hero _tmpHiro = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(_tmpIconIdx);
			
			mPlayerInfoView = go.AddComponent<UI_PlayerInfo_Logic>();
			
			mPlayerInfoView.OpenUI(PlayerPrefsBridge.Instance.PlayerName, _tmpHiro.Icon,
			                       PlayerPrefsBridge.Instance.VIP, 
			                       _tmpWorldBuild, _tmpLevels[0], _tmpProgress[0], _tmpLevels[1], _tmpProgress[1], _tmpLevels[3], _tmpProgress[3], 
			                       _tmpPlayerIdx, 0, PlayerPrefsBridge.Instance.PlayerInfo, null, new UIEventListener.VoidDelegate(_OnClosePlayerInfoUI));
		}
	}
	
	void _OnClosePlayerInfoUI(GameObject btn)
	{
		if(mPlayerInfoView != null)
		{
			mPlayerInfoView.OnCloseUIDelegate(btn);
			mPlayerInfoView = null;
		}
	}
	
	/// <summary>
	/// Called whenever a preparation panel closes: turns the map level animation on and shows the
	/// choice panel.
	/// </summary>
	public void ShowLevelAnim()
	{
		if(mWorldMapUIController != null)
			mWorldMapUIController.SetLevelUIAnim(true);
		
		if(mChooseMapLogic != null)
			mChooseMapLogic.ShowUI();
	}
	
	/// <summary>
	/// Counterpart called whenever a preparation panel opens.
	/// </summary>
	public void HideLevelAnim()
	{
		if(mWorldMapUIController != null)
			mWorldMapUIController.SetLevelUIAnim(false);
		
		if(mChooseMapLogic != null)
			mChooseMapLogic.HideUI();
	}

	#region 购买
	/// <summary>
	/// Sets the "Gold" marker and leaves for the lobby; a later OnLevelLoaded exits at once while
	/// the marker is non-empty.
	/// </summary>
	public void GotoBuyGold(GameObject btn)
	{
		SceneBridge.FailedBattle = "Gold";
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
		_QuitAppDelegate(null);
	}
	
	public void GotoBuyDiamond(GameObject btn)
	{
		GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021));
	}
	
	/// <summary>
	/// Same redirect with the "Building_Dungeons" marker, allowed only when the player owns this
	/// heirloom; otherwise a tip with its Description3 is shown.
	/// </summary>
	public void GotoBuilding(Building.Type type)
	{
		//检查秘宝是否解锁
		int hand = 130130151;
		Heirloom atk = PlayerPrefsBridge.Instance.GetHeirloomById(hand);
		if(atk == null)
		{
			atk = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(hand);
			string _tmpTips = LTLocalization.Get(928010038, "[ff0000]"+atk.Description3+"[-]");
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, _tmpTips);
			return;
		}
		
		SceneBridge.FailedBattle = "Building_Dungeons";
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
		_QuitAppDelegate(null);
	}
	
	//体力购买处理
	public void GotoBuyVigor(GameObject btn)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);

		//如果正在打开存储界面
		if(!GUIBridge.Instance.TopController.IsCanBuy())
			return;

		int nowWaitVigorTime = 0;

		int vigorAmount = 0;

		// vigorAmount is the coefficient paired with handVigor in the storage building's
		// attributes; it stays 0 if there is none.
		Building mVigorBuilding = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Storage);
		
		Building.AttributeType _tmpAddType = Building.AttributeType.handVigor;
		
		for(int i = 0; i < mVigorBuilding.AttrType.Length; ++i)
		{
			if(mVigorBuilding.AttrType[i] == _tmpAddType)
			{
				vigorAmount = mVigorBuilding.AttributeCoeff[i];
				break;
			}
		}
		
		// Once the receive time has passed, the full amount is available.
		if(PlayerPrefsBridge.Instance.ReceiveVigorTime <= GameClient.ServerTime)
		{
			nowWaitVigorTime = vigorAmount;
		}
		else
		{
			// Otherwise the time left is turned into vigor units and taken from the full amount.
			// Example: 300 time units left at speed 100 gives 3, with no remainder, so
			// nowWaitVigorTime is vigorAmount minus 3.
			float _tmpDiff =  ((PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime)) / GameSetting.Instance.DungeonsVigorSpeed;
			
			// A remainder adds one unit before rounding up.
			float _tmpRealDiff = ((PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime)) % GameSetting.Instance.DungeonsVigorSpeed != 0 ? _tmpDiff + 1.0f : _tmpDiff ;
			
			nowWaitVigorTime = vigorAmount - Mathf.CeilToInt(_tmpRealDiff);
		}
		
		GUIBridge.Instance.TopController.ShowAddVigorTips(this, new UIEventListener.VoidDelegate(_OnCloseAddVigorDelegate), new UIEventListener.VoidDelegate(C2S_ReceiveWorldVigor), nowWaitVigorTime);
		
		GUIBridge.Instance.TopController.SetAfterDelegate(new UIEventListener.VoidDelegate(_OnCloseAddVigorDelegate), new UIEventListener.VoidDelegate(_OnCloseAddVigorDelegate));
	}
	
	//领取世界体力
	void C2S_ReceiveWorldVigor(GameObject btn)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveWorldVigor());
		
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	
	/// <summary>
	/// 
	/// 领取增加体力
	/// 收到请求
	/// 
	/// </summary>
	/// <param name="ios">Ios.</param>
	void S2C_ReceiveWorldVigor(System.IO.BinaryReader ios)
	{
		// The packet is read only to move the stream past it; the vigor shown comes from
		// PlayerPrefsBridge when the tip closes.
		NetPacket.ReceiveWorldVigor packet = ProtocolBridge.Instance.ReceiveWorldVigor(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false, 2f);
		
		_OnCloseAddVigorDelegate(null);
	}
	
	/// <summary>
	/// Closes the storage bag and top view, then shows the current vigor on the choice panel.
	/// </summary>
	public void _OnCloseAddVigorDelegate(GameObject btn)
	{
		GUIBridge.Instance.TopController._OnCloseStorageBagDelegate(btn);
		GUIBridge.Instance.TopController.MyVeiw.HideUI();
		
		if(mChooseMapLogic != null)
		{
			mChooseMapLogic.RefreshVigor(PlayerPrefsBridge.Instance.Vigor);
		}
	}
	#endregion
	
	#region Rake函数
	/// <summary>
	/// Opens the rake map for a chapter id, adding its controller only once and hiding the world
	/// map behind it.
	/// </summary>
	void _HookRakeDelegate(int levelidx)
	{
		Chapters _tmpLevelIdx = Chapters.ChaptersFetcher.GetChaptersCopy(levelidx);

 		if(mRakeMapUIController == null)
		{
			mRakeMapUIController = gameObject.AddComponent<RakeMapUIController>();
		}

		mRakeMapUIController.OpenRakeMapUI(null, new UIEventListener.VoidDelegate(_OnCloseRakeMapUI), _tmpLevelIdx);
		HideLevelAnim();
	}

	/// <summary>
	/// Closes the rake map only if its UI is still active, then restores the world map.
	/// </summary>
	void _OnCloseRakeMapUI(GameObject btn)
	{
		if(mRakeMapUIController != null && mRakeMapUIController.IsUIActive)
		{
			mRakeMapUIController.ClosedRakeMapUI();
		}

		ShowLevelAnim();
	}
	#endregion
	
	#region 秘宝
	///////////// 秘宝相关
	private void _SelectHeirloom(GameObject btn)
	{
		//隐藏其它UI ， 打开秘宝UI
		if(mMainLevelUI != null)
		{
			mMainLevelUI.HideUI();
		}
		if(mMultiUI != null)
		{
			mMultiUI.HideUI();
		}
		if(mChanllengeUI != null)
		{
			mChanllengeUI.HideUI();
		}

		if(mBossLevel != null)
		{
			mBossLevel.HideUI();
		}

		GUIBridge.Instance.OpenChooseHeirloomUI(new UIEventListener.VoidDelegate(_OnEnsureHeirloom), new UIEventListener.VoidDelegate(_CloseChangeHeirloom)); // 秘宝

	}

	/// <summary>
	/// Saves the chosen heirloom order before closing, so the panel refreshed in
	/// _CloseChangeHeirloom shows the new choice.
	/// </summary>
	private void _OnEnsureHeirloom(GameObject btn)
	{
		int[] _tmpHeirloom = GUIBridge.Instance.GetHeirloomIdx();
		PlayerPrefsBridge.Instance.SaveHeirloomSkillQueue(_tmpHeirloom);
		_CloseChangeHeirloom(btn);
	}

	private void _FreeHeirloomPos(GameObject btn)
	{
		string _tmpTips = LTLocalization.Get(928090024);
		GUIBridge.Instance.ShowSystemTips(Vector3.zero, _tmpTips);
	}

	/// <summary>
	/// Closes the chooser and refreshes and shows only the first open panel, in the order main,
	/// multi, challenge, boss.
	/// </summary>
	private void _CloseChangeHeirloom(GameObject btn)
	{
		//关闭秘宝选中界面
		GUIBridge.Instance.CloseChangeHeirloomUI(btn);
		//返回其它UI

		if(mMainLevelUI != null)
		{
			mMainLevelUI.SetHeirloomValue(new UIEventListener.VoidDelegate(_FreeHeirloomPos));
			mMainLevelUI.ShowUI();
		}
		else if(mMultiUI != null)
		{
			mMultiUI.SetHeirloomValue(new UIEventListener.VoidDelegate(_FreeHeirloomPos));
			mMultiUI.ShowUI();
		}
		else if(mChanllengeUI != null)
		{
			mChanllengeUI.SetHeirloomValue(new UIEventListener.VoidDelegate(_FreeHeirloomPos));
			mChanllengeUI.ShowUI();
		}
		else if(mBossLevel != null)
		{
			mBossLevel.SetHeirloomValue(new UIEventListener.VoidDelegate(_FreeHeirloomPos));
			mBossLevel.ShowUI();
		}
	}

	#endregion

	#region Boss地泄
	/// <summary>
	/// 显示Boss活动提示
	/// </summary>
	/// <param name="sectionidx">Sectionidx.</param>
	void ShowBossLevelOpenTips(int[,]  sectionidx)
	{
		mChooseMapLogic.ShowBossLevelOpenTips(sectionidx, new UIEventListener.VoidDelegate(OpenBossLevel));
	}

	/// <summary>
	/// 点击章节时触发
	/// 1.根据章节显示对应的BOSS
	/// 2.显示Boss图标
	/// 3.允许关闭Boss区域，退回选图区域
	/// </summary>
	/// <param name="btn">Btn.</param>
	void OpenBossLevel(GameObject btn)
	{
		// The tip button's name is the section index of the activity.
		int sectionidx = 0;
		int.TryParse(btn.name, out sectionidx);

		List<Chapters> bosslist = Chapters.ChaptersFetcher.GetChaptersBySection(sectionidx);
		if(bosslist != null && bosslist.Count > 0)
		{
			//切换到BOSS活动
			mChooseMapLogic.OpenBossLevel(bosslist[0].BattleHero[0,0], new UIEventListener.VoidDelegate(CloseBossLevel));

			//聚焦当前活动
			int nowbossstate = 0;
			// Finds the activity state for this section in column 1 of the rows stored in
			// OnLevelLoaded; 0 if there is no row.
			for(int i = 0; i < mBossActivityInfo.GetLength(0); ++i)
			{
				if(mBossActivityInfo[i,0] == sectionidx)
				{
					nowbossstate = mBossActivityInfo[i,1];
					break;
				}
			}

			// Focuses the map on the section's boss chapters; their nodes also use _OnClickMap.
			mWorldMapUIController.FocusOnActivity(bosslist, nowbossstate, new UIEventListener.VoidDelegate(_OnClickMap));

		}
		else
		{
			LogListener.LogError("GetChaptersBySection 数据为空  sectionidx  = "+sectionidx);
		}
	}

	/// <summary>
	/// Leaves boss mode on the panel, rewires its quit to the lobby, and recentres on main
	/// progress.
	/// </summary>
	void CloseBossLevel(GameObject btn)
	{
		mChooseMapLogic.CloseBossLevel(new UIEventListener.VoidDelegate(_QuitAppDelegate));
		//聚焦主线
		SetCameraProGress(PlayerPrefsBridge.Instance.MainChapterIdx);
	}

	/// <summary>
	/// Creates the boss panel on first use with the chapter's data; later calls only show it again
	/// and keep the data from the first opening.
	/// </summary>
	void ShowBossLevelUI(Chapters chapter)
	{
		HideLevelAnim();

		if(mBossLevel == null)
		{
			GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BossLevel, GUIBridge.UI_Root);
			if(go != null)
			{
				mBossLevel = go.AddComponent<UI_BossLevel_Logic>();

				string _tmpName = LTLocalization.Get(920990001);
				int bottingPoint = chapter.BottingFightPoint;
				int[] members = TreasureMembers;
				
				bool[] heroStates = new bool[3];
				
				int[] heirloomLock = new int[1];

				// The first column of UiDropIdx rows 0 and 1 fills the heirloom and item slots;
				// missing rows leave 0.
				if(chapter.UiDropIdx.GetLength(0) > 0)
				{
					heirloomLock[0] = chapter.UiDropIdx[0,0];
				}

				int[] itemLock = new int[1];

				if(chapter.UiDropIdx.GetLength(0) > 1)
				{
					itemLock[0] = chapter.UiDropIdx[1,0];
				}

				mBossLevel.OpenUI( chapter.UiLevel,
				                  chapter.Name,
				                  bottingPoint,
				                  members,
								  heroStates, 
				                 chapter.BattleHero[0,0],
				                  chapter.SpecialHaloList,
				                  chapter.Vigor, 
				                 heirloomLock, itemLock,
				                  new UIEventListener.VoidDelegate(_SelectHeirloom),
				                  new UIEventListener.VoidDelegate(_FreeHeirloomPos),
				                  new UIEventListener.VoidDelegate(CloseBossLevelUI),
				                  new UIEventListener.VoidDelegate(_EnterBossLevel),
				                  new UIEventListener.VoidDelegate(_ChooseChallengeTeam));
				           
			}
		}
		else
		{
			mBossLevel.ShowUI();
		}
	}

	/// <summary>
	/// Closes the boss panel and restores the world map.
	/// </summary>
	void CloseBossLevelUI(GameObject btn)
	{
		if(mBossLevel != null)
		{
			mBossLevel.CloseUI();
			mBossLevel = null;
		}
		
		ShowLevelAnim();
	}
	
	//进入boss关卡
	void _EnterBossLevel(GameObject btn)
	{
		if(!GUIBridge.CheckIfVigorFit(mChooselevel.Vigor, new UIEventListener.VoidDelegate(GotoBuyVigor)))
			return;

		_BeginAdventureDelegate(btn);
	}
	#endregion

	//应用销毁处理
	protected override void OnDestroy()
	{
		base.OnDestroy();

		GUIBridge.Instance.CloseSystemTips();

		//关系地图菜单
		if(mChooseMapLogic != null)
		{
			mChooseMapLogic.ClosedUI();
			mChooseMapLogic = null;
		}

		//关闭挑战难度
		if(mChanllengeUI != null)
		{
			mChanllengeUI.ClosedUI();
			mChanllengeUI = null;
		}
		//关闭多人关卡
		if(mMultiUI != null)
		{
			mMultiUI.ClosedUI();
			mMultiUI = null;
		}

		if(mBossLevel != null)
		{
			mBossLevel.CloseUI();
			mBossLevel = null;
		}
		//关闭选择战斗队伍
		GUIBridge.Instance.CloseChangeTeamUI(null);
		GUIBridge.Instance.CloseChangeHeirloomUI(null);

		//关闭等级界面
		if(mMainLevelUI != null)
		{
			mMainLevelUI.ClosedUI();
			mMainLevelUI = null;
		}
		if(mRakeLevelUI != null)
		{
			mRakeLevelUI.ClosedUI();
			mRakeLevelUI = null;
		}
		//关闭RakeMapUI
		if(mRakeMapUIController != null)
		{
			GameObject.Destroy(mRakeMapUIController);
			mRakeMapUIController = null;
		}

		//关闭玩家信息界面
		if(mPlayerInfoView != null)
		{
			mPlayerInfoView.ClosedUI(0);
			mPlayerInfoView = null;
		}

		//关闭奖励界面
		GUIBridge.Instance.CloseGetTipsUI();

		mWorldMapUIController = null;
		// MaterialGuideIdx drives the camera-focus branch in OnLevelLoaded.
		SceneBridge.MaterialGuideIdx = null;
		SceneBridge.MaterialIdx = 0;

		if((AppBridge.Instance != null) && (AppBridge.Instance.GuideBridge) != null)
		{
			AppBridge.Instance.GuideBridge.OnCloseApp();
		}
	}

}
