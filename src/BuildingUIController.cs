/*
 * Drives the building-upgrade screen: it opens the develop view, works out each building's upgrade
 * state, checks requirements, sends upgrade and speed-up requests, and applies the server's
 * replies. OpenBuildingUI creates the view and SetBuildingValue fills the overview. Clicking an
 * icon goes through _OnSelectIconDelegate to SetBuildingDetail, which records the chosen building
 * in mCurBuildIdx. The level-up button runs InitBuildingQueue and _CheckIfCanBuildingUP before it
 * sends UpgradeBuild. Update polls every frame for upgrades whose end time has passed and sends a
 * confirm, guarded by mIsBuildLevelUp. Each building's last-viewed level is stored in
 * PlayerPrefsData under its name and drives the "levelled since last seen" flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using Operation = WelbeDex.Classes.Net.Protocol.Operation;
using DevilSquare.GUI;

public class BuildingUIController : MonoBehaviour {
	private GameApp mGameApp;
	private UIEventListener.VoidDelegate OnClosedDelegate;

	private UI_BuildingDevelop_Logic mBuildingDevelopView;

	/// <summary>
	/// Set by OnAutoLevelUpBuilding when it sends a confirm and cleared at the end of
	/// S2C_ConfirmUpgradeBuild, so at most one automatic confirm is waiting for a reply.
	/// </summary>
	private bool mIsBuildLevelUp = false;		//是否正在升级
	/// <summary>
	/// Holds the Idx of the building shown in the detail panel. _OnCloseBuildingDevelop resets it
	/// to 0, and S2C_ConfirmUpgradeBuild treats 0 as "overview shown".
	/// </summary>
	private int mCurBuildIdx = 0;	//当前升级的建筑id
	/// <summary>
	/// Filled by _CheckIfCanBuildingUP with the localized text for the first requirement that
	/// fails, then shown by _OnLvUpBuilding.
	/// </summary>
	private string buildHint;
	/// <summary>
	/// Set by OpenBuildingDirectly. SetBuildingValue reads it once, selects mDirectlyType's icon,
	/// then clears it.
	/// </summary>
	private bool mOpenDirectly = false;
	private Building.Type mDirectlyType;

	void Awake()
	{
		// These handlers also receive replies to the automatic confirms sent from Update, which
		// can arrive while the screen is closed.
		NetworkApp.Instance.RegisterProtocolHandler(Operation.Command.Mission, Operation.Mission.UpgradeBuild, S2C_UpgradeBuild);
		NetworkApp.Instance.RegisterProtocolHandler(Operation.Command.Mission, Operation.Mission.ConfirmUpgradeBuild, S2C_ConfirmUpgradeBuild);
	}

	/// <summary>
	/// mGameApp and OnClosedDelegate are replaced even when a view already exists; in that case the
	/// call only logs an error and creates nothing.
	/// </summary>
	public void OpenBuildingUI(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("OpenBuilding", string.Empty));

		mGameApp = app;
		OnClosedDelegate = onClosedDelegate;

		mGameApp.HideLobbyUI();

		if (mBuildingDevelopView == null)
		{
			GameObject go = null;
			go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BuildingDevelop, GUIBridge.UI_Root);
			
			if (go != null)
			{
				GUIBridge.Instance.TopController.MyVeiw.HideUI();
				mBuildingDevelopView = go.AddComponent<UI_BuildingDevelop_Logic>();
				// The view's close button routes to _OnCloseBuildingDevelop, and its queue button
				// routes to OpenTips.
				mBuildingDevelopView.OpenUI(new UIEventListener.VoidDelegate(_OnCloseBuildingDevelop), app, OpenTips);
				
				// If OpenUISync returns null, nothing is filled and mBuildingDevelopView stays
				// null, so a later call tries again.
				SetBuildingValue();
			}
		}
		else
			LogListener.LogError("上一个" + GUIBridge.UI_BuildingDevelop + "还未销毁");
	}

	void SetBuildingValue()
	{
		// Slot i of every array here belongs to the building whose Building.Type has integer value
		// i.
		UI_BuildingDevelop_Logic.BuildingState[] buildingState = new UI_BuildingDevelop_Logic.BuildingState[PlayerPrefsBridge.Instance.BuildCount];

		Building building = null;
		bool[] isLvUp = new bool[PlayerPrefsBridge.Instance.BuildCount];
		// buildNum[0] counts buildings still upgrading (end time in the future); buildNum[1] is
		// the queue limit.
		int[] buildNum = new int[2];
		buildNum[1] = GameSetting.Instance.BuildQueue;

		Dictionary<Building.Type, Building> dict = new Dictionary<Building.Type, Building>();
		for (int i = 0; i < PlayerPrefsBridge.Instance.BuildCount; i++)
		{
			building = PlayerPrefsBridge.Instance.GetBuilding((Building.Type)i);
			if (building != null)
			{
				buildingState[i] = GetBuildingState(building);

				int lvUpFinished = PlayerPrefsData.TryAndGetIntValue(building.Name);
				// Flags a building whose level differs from the level stored when it was last
				// viewed. The stored value must be above 0 and the level above 1. Example: stored
				// 3, level 4 gives true; stored 0 gives false.
				isLvUp[i] = (lvUpFinished != building.Level && lvUpFinished > 0 && building.Level > 1) ? true : false;

				// A building whose end time has passed but is not yet confirmed is not counted
				// here, while GetBuildingState still reports it as InLvUp because EndTime > 0.
				if (building.EndTime > GameClient.ServerTime)
					buildNum[0]++;
				dict.Add((Building.Type)i, building);
			}
			else
				LogListener.LogError("没有类型为 " + (Building.Type)i + " 的建筑数据");
		}

		// The view sends icon clicks back through _OnSelectIconDelegate.
		mBuildingDevelopView.Refresh(dict, buildingState, isLvUp, buildNum, _OnSelectIconDelegate);
	
		if (mOpenDirectly) {
			mOpenDirectly = false;

			// Runs after Refresh so the view's buttons reflect the new data; it acts as a click on
			// the requested building's icon.
			_OnSelectIconDelegate(mBuildingDevelopView.GetBuildingBtn(mDirectlyType));
		}
	}

	public void OpenBuildingDirectly(Building.Type type) {
		mOpenDirectly = true;
		mDirectlyType = type;
	}

	/// <summary>
	/// 获得建筑当前的状态
	/// </summary>
	/// <returns>The building state.</returns>
	/// <param name="building">Building.</param>
	UI_BuildingDevelop_Logic.BuildingState GetBuildingState(Building building)
	{
		// The checks run in priority order: a missing heirloom gives Locked, max level gives
		// MaxLv, any nonzero end time gives InLvUp, and only then are building and goods shortages
		// combined. Example: a level-5 building with max level 5 is MaxLv even if gold is short.
		if (building.UpLevelHeirloom > 0)
		{
			Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(building.UpLevelHeirloom);
			if (heirloom == null)
				return UI_BuildingDevelop_Logic.BuildingState.Locked;
		}

		if (building.Level >= building.MaxLevel)
			return UI_BuildingDevelop_Logic.BuildingState.MaxLv;

		if (building.EndTime > 0)
			return UI_BuildingDevelop_Logic.BuildingState.InLvUp;

		bool isLackingBuilding = false;
		if (building.UpLevelBuilds.Length > 0)
		{
			Building bd;
			for (int i = 0; i < building.UpLevelBuilds.Length; i++)
			{
				bd = Building.BuildingFetcher.GetBuildingByIdx(building.UpLevelBuilds[i]);
				// Each prerequisite id names a building config whose Level is the required level.
				// The player's building of the same type must reach that level. Example: the
				// config requires level 3 and the player's building is level 2, so it is lacking.
				if (bd != null && bd.Level > PlayerPrefsBridge.Instance.GetBuilding(bd.BType).Level)
				{
					isLackingBuilding = true;
					break;
				}
			}
		}

		// A gold shortage alone marks goods as lacking and skips the material loop.
		// UpLevelGoodsAmount lines up with UpLevelGoods by index.
		bool isLackingGoods = (building.UpLevelGold > PlayerPrefsBridge.Instance.Gold);
		if (!isLackingGoods && building.UpLevelGoods.Length > 0)
		{
			Goods goods;
			for (int i = 0; i < building.UpLevelGoods.Length; i++)
			{
				goods = PlayerPrefsBridge.Instance.GetGoodsById(building.UpLevelGoods[i]);
				if (goods == null || goods.Count < building.UpLevelGoodsAmount[i])
				{
					isLackingGoods = true;
					break;
				}
			}
		}

		// Both shortages give LackGoodsAndLv; one gives its own state; none gives CanLvUp.
		if (isLackingGoods && isLackingBuilding)
			return UI_BuildingDevelop_Logic.BuildingState.LackGoodsAndLv;
		if (isLackingGoods)
			return UI_BuildingDevelop_Logic.BuildingState.LackGoods;
		if (isLackingBuilding)
			return UI_BuildingDevelop_Logic.BuildingState.LackLv;

		return UI_BuildingDevelop_Logic.BuildingState.CanLvUp;
	}

	void SetBuildingDetail(Building building, bool islevelup = false, bool isEnter = false)
	{
		// If a required heirloom is not owned, a tip naming the building and the heirloom is
		// shown. The method then returns before mCurBuildIdx changes, so the detail panel does not
		// open.
		if (building.UpLevelHeirloom > 0)
		{
			Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(building.UpLevelHeirloom);
			if (heirloom == null)
			{
				// GetGoodsCopy is used only to get the heirloom's name; a config that is not a
				// Heirloom becomes null through "as" and is logged.
				heirloom = Goods.GoodsFetcher.GetGoodsCopy(building.UpLevelHeirloom) as Heirloom;
				if (heirloom != null)
				{
					GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010039, building.Name, heirloom.Name), null);
				}
				else
					LogListener.LogError("查找秘宝失败，没有找到id = " + building.UpLevelHeirloom + "相关配置");
				return;
			}
			else
				LogListener.Log("已获得 " + building.Name +" 的解锁秘宝" + heirloom.Name);
		}
		else
			LogListener.Log(building.Name + "解锁不需要秘宝");

		mCurBuildIdx = building.Idx;

		// Storing the current level marks it as seen, so the isLvUp flag in SetBuildingValue
		// clears on the next refresh. _OnSelectIconDelegate reads the old value before this call.
		PlayerPrefsData.TryAndSetIntValue(building.Name, building.Level);
		
		// Holds one flag per prerequisite, in the same order as UpLevelBuilds, for the detail
		// panel to show.
		bool[] isSatisfy = new bool[building.UpLevelBuilds.Length];
		
		for (int i = 0; i < isSatisfy.Length; i++)
			isSatisfy[i] = IsBuildingSatisfy(building.UpLevelBuilds[i]);

		mBuildingDevelopView.ShowBuildingDetailInfo(building, isSatisfy, islevelup, _OnCloseBuildingDevelop, _OnLvUpBuilding, _OnGoodsGuide, _OnAddSpeed);
	}

	bool IsBuildingSatisfy(int requestId)
	{
		Building requestBuilding = Building.BuildingFetcher.GetBuildingByIdx(requestId);
		// Unlike GetBuildingState, a requirement id with no config counts as unmet here.
		if (requestBuilding == null || PlayerPrefsBridge.Instance.GetBuilding(requestBuilding.BType).Level < requestBuilding.Level)
			return false;
		else
			return true;
	}

	void OpenBuldingDetail(GameObject btn)
	{
		mBuildingDevelopView.OpenBuldingDetail();
	}
	/// <summary>
	/// 选择不同建筑图标时
	/// </summary>
	/// <param name="btn">Btn.</param>
	void _OnSelectIconDelegate(GameObject btn)
	{
		Building building = null;

		// The switch keys on the clicked button's GameObject name, so button names must match
		// these strings exactly.
		switch(btn.name)
		{
			case "World":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.EmpirerHall);
				break;
			case "Kitchen":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.GrainGranary);
				break;
			case "EndlessTower":
				break;
			case "Barracks":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Barracks);
				break;
			case "Vigor":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.FitnessBureau);
				break;
			case "Dungeons":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.TheDungeon);
				break;
			case "Activity":
				break;
			case "Forge":
				break;
			case "Gold":
				building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Gold);
				break;
		} 

		mBuildingDevelopView._OnQuitBuildQueueFullTips(btn);
		int lvUpFinished = PlayerPrefsData.TryAndGetIntValue(building.Name);
		// The levelup flag is true when the stored level is above 0 and differs from the current
		// one. Example: stored 2, now 3 opens the detail highlighted. There is no Level > 1 check
		// here, unlike SetBuildingValue.
		SetBuildingDetail(building, (lvUpFinished != building.Level && lvUpFinished > 0), true);
	}

	/// <summary>
	/// Checks prerequisites, then gold, then each material, and stops at the first failure.
	/// Example: with both gold and a material short, the hint is the gold one.
	/// </summary>
	bool _CheckIfCanBuildingUP(Building building)
	{
		for (int i = 0; i < building.UpLevelBuilds.Length; i++)
		{
			if (!IsBuildingSatisfy(building.UpLevelBuilds[i]))
			{
				LogListener.Log("建筑升级条件不满足:前置建筑等级不足");
				buildHint = LTLocalization.Get(929990115);
				return false;
			}
		}

		if (building.UpLevelGold > PlayerPrefsBridge.Instance.Gold)
		{
			LogListener.Log("建筑升级条件不满足:金币不足！");
			buildHint = LTLocalization.Get(928010128);
			return false;
		}

		for (int i = 0; i < building.UpLevelGoods.Length; i++)
		{
			Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(building.UpLevelGoods[i]);
			if (goods == null)
			{
				LogListener.Log("建筑升级条件不满足:材料在背包中没有");
				// The item is not in the bag, so its config copy is fetched only to get a name for
				// the hint.
				goods = Goods.GoodsFetcher.GetGoodsCopy(building.UpLevelGoods[i]);
				buildHint = LTLocalization.Get(920430030, goods.Name);
				return false;
			}
			else if (goods.Count < building.UpLevelGoodsAmount[i])
			{
				LogListener.Log("建筑升级条件不满足:材料在数量不足");
				buildHint = LTLocalization.Get(920430030, goods.Name);
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Same layout as buildNum in SetBuildingValue; InitBuildingQueue rewrites it.
	/// </summary>
	int[] mBuildNum; // 0 正在建造，1 总可以建造数量
	/// <summary>
	/// Set by InitBuildingQueue to the player's building whose Idx equals mCurBuildIdx. It keeps
	/// its old value if no building matches.
	/// </summary>
	Building mCurBuild;
	
	/// <summary>
	/// Buildings still upgrading, rebuilt on each InitBuildingQueue call for the queue-full tips.
	/// </summary>
	List<UI_BuildingDevelop_Logic.BuildQueue> mBuildList;
	static Dictionary<string, int> nw;

	/// <summary>
	/// InitBuildingQueue must run first because both checks below read the mCurBuild and mBuildNum
	/// values it refreshes.
	/// </summary>
	void _OnLvUpBuilding(GameObject btn)
	{
		// 1 初始化建造队列
		InitBuildingQueue();
		// 2 升级前检查
		if (mCurBuild == null || !_CheckIfCanBuildingUP(mCurBuild))		
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, buildHint, null);			
			return;
		}
		// 如果建造中的数量超过上限
		if (mBuildNum[0] >= mBuildNum[1])	
		{
			mBuildingDevelopView.ShowBuildQueueFullTips(mBuildNum, mBuildList, _OnSelectIconDelegate);			
			return;
		}

		// 3 发送升级消息
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.UpgradeBuild(mCurBuildIdx));		
		// Turned on here and turned off in S2C_UpgradeBuild when the reply arrives.
		GUIBridge.Instance.SetMsgColliderState(true);
	}
	
	void InitBuildingQueue()
	{
		if (mBuildList == null)
			mBuildList = new List<UI_BuildingDevelop_Logic.BuildQueue>();
		else
			mBuildList.Clear();
		
		int maxNumber = GameSetting.Instance.BuildQueue; // 建造队列数量上限
		
		int lvUp_Num = 0; // 当前正在升级的建筑数量
		long endTime = 0;
		
		for (int i = 0; i < PlayerPrefsBridge.Instance.BuildCount; i++)
		{
			Building b = PlayerPrefsBridge.Instance.GetBuilding((Building.Type)i);
			endTime = b.EndTime;
			if (endTime > GameClient.ServerTime)	// 如果建筑 正在升级 则将其加入到队列中
			{
				lvUp_Num++;
				UI_BuildingDevelop_Logic.BuildQueue bq = new UI_BuildingDevelop_Logic.BuildQueue();
				bq.Icon = b.Icon;
				// Entries are numbered from 1 in type order.
				bq.Index = lvUp_Num;
				bq.Name = b.Name;
				bq.type = (Building.Type)i;
				// Slot 0 is the start time (end time minus upgrade duration), slot 1 the duration.
				// Example: end 100000 with duration 30000 gives start 70000.
				bq.BuildTimeInfo[0] = endTime - b.UpLevelTime;
				bq.BuildTimeInfo[1] = b.UpLevelTime;
				
				mBuildList.Add(bq);
			}
			
			// 如果是当前选中的建筑 则将建筑赋值给mCurBuild
			if (mCurBuildIdx == b.Idx)
				mCurBuild = b;
		}
		
		// An existing array with at least two slots is reused; otherwise a new one is allocated.
		if (mBuildNum != null && mBuildNum.Length > 1)
		{
			mBuildNum[0] = lvUp_Num;
			mBuildNum[1] = maxNumber;
		}
		else
			mBuildNum = new int[2]{ lvUp_Num, maxNumber }; // 0 正在建造，1 总可以建造数量
	}
	
	/// <summary>
	/// The view calls this as its queue-tips callback; rebuilding the queue first keeps the tips
	/// current.
	/// </summary>
	void OpenTips(GameObject btn)
	{
		InitBuildingQueue();
		mBuildingDevelopView.ShowBuildQueueFullTips(mBuildNum, mBuildList, _OnSelectIconDelegate);
	}

	/// <summary>
	/// 服务器响应，触发建筑升级
	/// </summary>
	/// <param name="ios">Ios.</param>
	void S2C_UpgradeBuild(BinaryReader ios)
	{
		// The packet's BuildIdx points to a config entry; its type is used to reach the player's
		// own building.
		NetPacket.UpgradeBuild packet = ProtocolBridge.Instance.UpgradeBuild(ios);

		GUIBridge.Instance.SetMsgColliderState(false);

		Building building = Building.BuildingFetcher.GetBuildingByIdx(packet.BuildIdx);
		building = PlayerPrefsBridge.Instance.GetBuilding(building.BType);

		// With a nonzero EndTime, GetBuildingState reports InLvUp, and the Update poll sends a
		// confirm once ServerTime reaches this value.
		building.EndTime = packet.S_EndTime;
		
		SetBuildingDetail(building);
	}
	
	void _OnAddSpeed(GameObject btn)	// 使用钻石加速建造
	{
		Building building = Building.BuildingFetcher.GetBuildingByIdx(mCurBuildIdx);
		building = PlayerPrefsBridge.Instance.GetBuilding(building.BType);
		
		if (building == null)
			return;
		
		// While the upgrade is still running, diamonds are offered; once its time has passed, a
		// plain confirm is sent instead.
		if (building.EndTime > GameClient.ServerTime)
		{
			// Remaining time is divided by ShortBuildingCost[0]*1000, multiplied by
			// ShortBuildingCost[1], and 1 is added. Example: 120000 remaining with costs 60 and 2
			// gives 120000/60000=2, 2*2=4, +1=5 diamonds.
			int needDiamond = (int)((building.EndTime - GameClient.ServerTime) / (GameSetting.Instance.ShortBuildingCost[0] * 1000) * GameSetting.Instance.ShortBuildingCost[1] + 1);
			if (PlayerPrefsBridge.Instance.TotalDiamond < needDiamond)
			{
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010040), null);
				return;
			}
			// The dialog's confirm button calls C2S_ConfirmUpgradeBuild, which sends the confirm
			// with its flag set to true.
			GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(928010041), LTLocalization.Get(928010042, needDiamond), LTLocalization.Get(928010043), LTLocalization.Get(928020063), C2S_ConfirmUpgradeBuild, GUIBridge.Instance._OnCloseWarningTipsDelegate);
		}
		else
		{
			// Sends the flag as false, unlike the true sent after the diamond dialog.
			NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConfirmUpgradeBuild((int)building.BType, false));
			GUIBridge.Instance.SetMsgColliderState(true);
		}
	}
	
	void C2S_ConfirmUpgradeBuild(GameObject btn)		
	{
		Building building = Building.BuildingFetcher.GetBuildingByIdx(mCurBuildIdx);
		building = PlayerPrefsBridge.Instance.GetBuilding(building.BType);
		
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConfirmUpgradeBuild((int)building.BType, true));
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
	}
	
	void S2C_ConfirmUpgradeBuild(BinaryReader ios)		// 服务器返回 升级已完成
	{
		NetPacket.ConfirmUpgradeBuild packet = ProtocolBridge.Instance.ConfirmUpgradeBuild(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false);
		
		Building building = Building.BuildingFetcher.GetBuildingByIdx(packet.S_BuildIdx);
		building = PlayerPrefsBridge.Instance.GetBuilding(building.BType);
		
		if (building == null)
		{
			LogListener.LogError("找不到Building信息");
			return;
		}
		
		// An end time of 0 in the reply means the upgrade is finished. The local end time is
		// cleared and the UI is chosen. With nothing selected, the overview is refreshed and a
		// popup shown. If the finished building is the one selected, its detail is redrawn
		// highlighted and the follow-up checks run without a popup. Any other case shows the
		// popup.
		if (packet.S_EndTime == 0)
		{
			building.EndTime = 0;
			
			if (mBuildingDevelopView != null)
			{
				if (mCurBuildIdx == 0)
				{
					SetBuildingValue();
					OnBuildingLevelUpTips(building);
				}
				else if (Building.BuildingFetcher.GetBuildingByIdx(mCurBuildIdx).BType == building.BType)
				{
					SetBuildingDetail(building, true);
					_AfterBuildingUpTips(null);
				}
				else
					OnBuildingLevelUpTips(building);
			}
			else
				OnBuildingLevelUpTips(building);
			
			// Applies the new level's effect after the UI has been updated.
			OnBuildingLevelUp(building);
		}
		else
		{
			LogListener.LogError(building.Name + "城建升级时间未到");
		
			// When the server reports a time that has already passed, the local end time is pushed
			// 10000 past ServerTime, so the Update poll does not resend at once.
			if (packet.S_EndTime < GameClient.ServerTime)
			{
				PlayerPrefsBridge.Instance.GetBuilding(building.BType).EndTime = GameClient.ServerTime + 10000;
			}
			else
				PlayerPrefsBridge.Instance.GetBuilding(building.BType).EndTime = packet.S_EndTime;
		}
		
		// Cleared on both outcomes, so the Update poll can send the next confirm.
		mIsBuildLevelUp = false;
		
		mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Building, true);
	}
	
	void OnBuildingLevelUp(Building building)	// 提示 建筑升级 的影响力
	{
		// GetBuildingCoff returning -1 stops the method. Only the granary and fitness branches use
		// the value: the granary writes it as Capacity on every Bottings notification, and fitness
		// passes it to UpdateVigorInfo.
		int addon = -1;
		Building.AttributeType attrType = 0;
		switch (building.BType)
		{
			case Building.Type.Barracks:		// 兵营
				attrType = Building.AttributeType.BarracksCapacity;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;
				break;
			case Building.Type.TheDungeon:		// 英雄殿堂
				attrType = Building.AttributeType.DungeonCapacity;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;
				break;
			case Building.Type.Gold:			// 战宋库
				attrType = Building.AttributeType.MoneyModulus;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;
				break;
			case Building.Type.GrainGranary:	// 膳食库
				attrType = Building.AttributeType.FoodCollect;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;

				var bottings = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Bottings);
				for (var i = 0; i < bottings.Count; i++)
					(bottings[i] as KitchenBotting).Capacity = addon;
				
				break;
			case Building.Type.FitnessBureau:	// 健身房
				attrType = Building.AttributeType.Vigor;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;

				mGameApp.UpdateVigorInfo(addon);
				break;
			case Building.Type.EmpirerHall:		// 中执建造
				attrType = Building.AttributeType.MaxDisciple;
				addon = mGameApp.GetBuildingCoff(building, attrType);
				if (addon == -1) return;
				break;
		}
	}
	
	void OnBuildingLevelUpTips(Building building)
	{
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BuildingLvUpTips, GUIBridge.UI_Root);
		if (go != null)
		{
			UI_BuildingLvUpTips_Logic tips = go.AddComponent<UI_BuildingLvUpTips_Logic>();
			// Shows the step from Level - 1 to Level; for a level-4 building that is 3 to 4.
			tips.OpenUI(building.Icon, building.Name, building.Level - 1, building.Level, _AfterBuildingUpTips);
		}
	}

	void _AfterBuildingUpTips(GameObject btn) // 建筑升级之后进行的检查
	{
		// Runs when the level-up popup closes, and directly when the finished building is the one
		// in the detail panel.
		mGameApp.CheckInfoTipsByType(GameApp.RedStateType.DailyTask, true);
		mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Achievement, true);
	}
	
	void _OnGoodsGuide(GameObject btn)	// 物品补足引导
	{
		UI_Goods_Element element = btn.GetComponent<UI_Goods_Element>();
		mGameApp.ShowGoodsGuideInfo(null, element.Count, element.Id);
	}
	
	void OnAutoLevelUpBuilding()	// 自动升级建筑
	{
		// Called every frame from Update; it returns early while either singleton is missing.
		if (AppBridge.Instance == null || PlayerPrefsBridge.Instance == null) return;

		if (!mIsBuildLevelUp && PlayerPrefsBridge.Instance.BuildCount > 0)
		{
			long endTime = 0;
			
			for (int i = 0; i < PlayerPrefsBridge.Instance.BuildCount; i++)
			{
				endTime = PlayerPrefsBridge.Instance.GetBuilding((Building.Type)i).EndTime;
				// Takes the first building in type order whose end time has passed and sends one
				// confirm for it. It then stops until the reply clears mIsBuildLevelUp.
				if (endTime > 0 && endTime <= GameClient.ServerTime)
				{
					mIsBuildLevelUp = true;
					NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConfirmUpgradeBuild(i, false));
					break;
				}
			}
		}
	}
	
	void _OnCloseBuildingDevelop(GameObject btn)
	{
		Building building = null;
		
		// Closing has two levels. With the detail panel open, the selected building is marked seen
		// and the overview is refreshed, so the screen stays open. Otherwise every building is
		// marked seen and the outer close callback runs.
		if (mBuildingDevelopView.BuildingDetailWndActiveState)
		{
			building = Building.BuildingFetcher.GetBuildingByIdx(mCurBuildIdx);		
			if (building != null)
				PlayerPrefsData.TryAndSetIntValue(building.Name, building.Level);
			SetBuildingValue();
		}
		else
		{
			for (int i = 0; i < PlayerPrefsBridge.Instance.BuildCount; i++)
			{
				building = PlayerPrefsBridge.Instance.GetBuilding((Building.Type)i);		
				if (building != null)
					PlayerPrefsData.TryAndSetIntValue(building.Name, building.Level);
			}
			
			OnClosedDelegate(btn);
		}

		// Cleared on both paths, so the confirm handler treats later replies as arriving on the
		// overview.
		mCurBuildIdx = 0;
	}
	
	public void ClosedBuildingUI()
	{
		// 已经实例化建筑UI 关闭界面释放资源 否则只需要释放事件
		if (mBuildingDevelopView != null)
		{
			// Clearing the reference lets the next OpenBuildingUI call create a fresh view.
			mBuildingDevelopView.ClosedUI(0);
			mBuildingDevelopView = null;
		}
		
		OnClosedDelegate = null;
	}
	
	public bool IsUIActive { get { return mBuildingDevelopView != null; } }
	
	void Update()
	{
		// Runs the automatic confirm poll on every frame, whether or not the screen is open.
		OnAutoLevelUpBuilding();
	}
	
	void OnDestroy()
	{
		// Releases the view and the close callback before the component goes away.
		ClosedBuildingUI();
		mGameApp = null;
	}
}
