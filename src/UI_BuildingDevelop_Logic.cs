/*
 * Drives the building-upgrade screen, which has a main menu of building icons and a detail window
 * for one building's requirements, upgrade timer and attribute changes. The caller opens it with
 * OpenUI and fills the menu through Refresh. ExitMainMenu then runs the zoom transition into the
 * detail window, ShowBuildingDetailInfo fills that window, and ExitBuildingDetail returns to the
 * menu. EndTime and TotalTime are set by ShowBuildingDetailInfo and read by Update, which redraws
 * the progress bar and speed-up cost every frame while EndTime is positive. Fades swap NGUI
 * TweenAlpha components on widgets, and moves and scales go through iTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_BuildingDevelop_Logic : BaseUIView
{
	/// <summary>
	/// Fetched in OpenUI, and every other method dereferences it, so OpenUI must run before any of
	/// them.
	/// </summary>
	UI_BuildingDevelop_View mView;
	/// <summary>
	/// Created on the first ShowBuildQueueFullTips call with one component per queue view slot,
	/// then reused by later calls.
	/// </summary>
	UI_BuildingQueue_Logic[] mBuildQueueLogic;

	/// <summary>
	/// Refresh passes one of these per building to the icon's SetValue, and SetLock always passes
	/// Locked.
	/// </summary>
	public enum BuildingState
	{
		Locked,								//未解锁
		LackGoods,							//缺少材料
		LackLv,								//等级不足
		LackGoodsAndLv,						//材料、等级都不满足
		CanLvUp,							//可升级
		InLvUp,								//正在升级
		MaxLv,								//已达到满级
	}
	
	/// <summary>
	/// Copied from building.EndTime by ShowBuildingDetailInfo. A positive value makes Update poll
	/// the timer, and the value is compared directly with GameClient.ServerTime.
	/// </summary>
	long EndTime;
	/// <summary>
	/// The upgrade's full duration (UpLevelTime), used as the denominator of the progress bar.
	/// </summary>
	long TotalTime;

	/// <summary>
	/// Stored by OpenUI and used only to enable the guide button on each material element. That
	/// step is skipped while it is null.
	/// </summary>
	GameApp mGameapp;

	/// <summary>
	/// Target local positions for the menu window during the zoom. They are indexed by the same
	/// integer as Building.Type, in the nine-entry order CutInDetailWndAnim builds its list.
	/// </summary>
	Vector3[] MainMenuPos = new Vector3[]{	new Vector3(650f, -966f, 0)
	,										new Vector3(647f, 1125f, 0)
	,										new Vector3(-15f, 1259f,0)
	,										new Vector3(-713, -995, 0)
	,										new Vector3(708, -42, 0)
	,										new Vector3(-632, 1125,0)
	,										new Vector3(708, 520, 0)
	,										new Vector3(-702, 273, 0)
	,										new Vector3(-702, -322, 0),};

	/// <summary>
	/// PrepareRequireMaterial fills this once with up to three element instances.
	/// ShowBuildingDetailInfo then fills or hides each slot for every upgrade.
	/// </summary>
	List<UI_Goods_Element> mRequireMaterial = new List<UI_Goods_Element>();

	/// <summary>
	/// 0 世界之枢
	/// 1 永恒之塔
	/// 2 生命泉
	/// 3 疯狂金币
	/// 4 魔菇竞技场
	/// 5 美味厨房
	/// 6 千层石脸
	/// 7 锻造工坊
	/// 8 大冒险
	/// </summary>
	string[] mBuildingCircleFx = new string[]{   "Fx_ui_build_shijiezhishu"
											  ,  "Fx_ui_build_yongshita"
											  ,	 "Fx_ui_build_shengmingquan"
											  ,	 "Fx_ui_build_fengkuangjinbi"
											  ,	 "Fx_ui_build_mogujingjichang"
											  ,  "Fx_ui_build_meiweichufang"
											  ,	 "Fx_ui_build_qiancengshilian"
											  ,	 "Fx_ui_build_duanzaogongfang"
											  ,	 "Fx_ui_build_damaoxian",};

	/// <summary>
	/// Plain record that the caller hands to ShowBuildQueueFullTips in a list. Each field is
	/// forwarded unchanged to UI_BuildingQueue_Logic.SetValue.
	/// </summary>
	public class BuildQueue
	{
		public int Index;							//当前下标（0开始）
		public string Icon;							//Icon Name
		public string Name;							//建筑名
		public WelbeDex.Classes.DataDesc.Serialize.Building.Type type;
		/// <summary>
		/// Allocated with two slots up front so callers can write both times directly.
		/// </summary>
		public long[] BuildTimeInfo = new long[2];	//[0] endTime [1] totalTime
	}

	#region Pulbic

	/// <summary>
	/// 打开升级界面 or 返回主菜单.
	/// </summary>
	/// <param name="quitDelegate">Quit delegate.</param>
	public void OpenUI(UIEventListener.VoidDelegate quitDelegate, GameApp mgame, UIEventListener.VoidDelegate openTipsDelegate)
	{
		mView = gameObject.GetComponent<UI_BuildingDevelop_View>();

		// Later replaced by returenMainMenuDelegate in ShowBuildingDetailInfo and cleared in
		// ClosedUI. Only another OpenUI call puts quitDelegate back.
		UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
		UIEventListener.Get(mView.CurBuildQueue.gameObject).onClick = openTipsDelegate;

		mGameapp = mgame;
				
		// Does nothing when the menu window has no UIAnimator.
		ShowMainUIAnim();

		base.OpenUI();
	}

	/// <summary>
	/// Reads mView, so it is only valid after OpenUI.
	/// </summary>
	public bool BuildingDetailWndActiveState
	{
		get 
		{
			return mView.BuildingDetailWnd.activeSelf;
		}
	}

	/// <summary>
	/// 刷新（首次显示时调用，或左上角信息、时；升级成功后）
	/// </summary>
	/// <param name="buildingDataList">Building data list.</param>
	/// <param name="stateList">State list.</param>
	/// <param name="curBuildQueue">Current build queue [curAmount, maxAmount].</param>
	public void Refresh(Dictionary<WelbeDex.Classes.DataDesc.Serialize.Building.Type, WelbeDex.Classes.DataDesc.Serialize.Building> buildingDataList, BuildingState[] stateList, bool[] justLvUp, int[] curBuildQueue, UIEventListener.VoidDelegate onSelectIconDelegate)
	{
		// NGUI color markup. For curBuildQueue = {3, 5} the label is "3[CBFF26]/5[-]", so only the
		// "/5" part is tinted.
		mView.CurBuildQueue.text = curBuildQueue[0] + "[" + "CBFF26" + "]" + "/" + curBuildQueue[1] + "[-]";
		// The list position doubles as the Building.Type value. stateList and justLvUp need at
		// least six entries, and buildingDataList needs keys for types 0 to 5, or the indexer
		// throws.
		List<UI_BuildingDevelop_BuildingInfo> buildingInfoList = new List<UI_BuildingDevelop_BuildingInfo>();

		buildingInfoList.Add(mView.WorldTree);
		buildingInfoList.Add(mView.WarroirTower);
		buildingInfoList.Add(mView.VigorSpring);
		buildingInfoList.Add(mView.BuyGold);
		buildingInfoList.Add(mView.Kitchen);
		buildingInfoList.Add(mView.Adventure);

		for(int i = 0; i < buildingInfoList.Count; i++)
		{
			// Casting i to Type assumes enum values 0 to 5 map to these six views in this order.
			// GetBuildingBtn lists the same pairing by name.
			buildingInfoList[i].SetValue(stateList[i], buildingDataList[(WelbeDex.Classes.DataDesc.Serialize.Building.Type)i], justLvUp[i]);
			UIEventListener.Get(buildingInfoList[i].ParentNode).onClick = onSelectIconDelegate;
		}

		// Refresh always lands on the menu, even if the detail window was open.
		mView.MainMenuWnd.SetActive(true);
		mView.BuildingDetailWnd.SetActive(false);

		// Called on every refresh but builds the material elements only once.
		PrepareRequireMaterial();

		// These three buildings are forced to Locked and given the lock-tip handler, then hidden,
		// so the handler only matters if something shows them again.
		SetLock(mView.MushroomArena);
		SetLock(mView.EndlessTower);
		SetLock(mView.Smithy);
	}

	/// <summary>
	/// Returns the clickable ParentNode for the six menu buildings, and null for any other type.
	/// </summary>
	public GameObject GetBuildingBtn(WelbeDex.Classes.DataDesc.Serialize.Building.Type type)
	{
		GameObject btn = null;

		switch(type)
		{
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.WorldTree:			btn = mView.WorldTree.ParentNode;				break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.WarriorTower:		btn = mView.WarroirTower.ParentNode;			break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.VigorSpring:			btn = mView.VigorSpring.ParentNode;				break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.GoldSource:			btn = mView.BuyGold.ParentNode;					break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.Kitchen:				btn = mView.Kitchen.ParentNode;					break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.MarvelousAdventure:	btn = mView.Adventure.ParentNode;				break;
		}

		return btn;
	}

	void SetLock(UI_BuildingDevelop_BuildingInfo buildingInfo)
	{
		buildingInfo.SetValue(BuildingState.Locked, null, false);
		// Replaces any select handler Refresh may have set with the lock tip.
		UIEventListener.Get(buildingInfo.ParentNode).onClick = ShowLockTips;

		buildingInfo.gameObject.SetActive(false);
	}

	void ShowLockTips(GameObject btn)
	{
		// Shows a localized system tip at the origin, with no callback.
		GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010021), null, false);
	}

	/// <summary>
	/// 更新升级进度（游戏时间更新，用于右上角升级块显示）
	/// </summary>
	/// <param name="building">Building.</param>
	/// <param name="remainsTime">Remains time.</param>
	/// <param name="totalTime">Total time.</param>
	public void UpdateLvUpProgress(UI_BuildingDevelop_BuildingInfo building, long remainsTime, long totalTime)
	{
		// Fill is the remaining fraction, so the mask shrinks toward 0. For example, 300 remaining
		// of 1200 gives 0.25. UpdateLvUpTime instead shows the elapsed fraction.
		float percent = (float)remainsTime / (float)totalTime;
		building.MaskIcon.fillAmount = percent;
		building.TimeLabel.text = GUIBridge.ConvertToTimeString(remainsTime, 0, false, GUIBridge.TimeFormat.HHMMSS);
	}

	/// <summary>
	/// 恢复菜单界面成升级之前的样子.
	/// </summary>
	void RecoverMenuBuilding(UI_BuildingDevelop_BuildingInfo building)
	{
		GameObject go = null;
		// Destroy is deferred to the end of the frame, so child indices stay valid while this loop
		// removes children. If ParentNode has no children, the body never runs, and neither
		// Lv_Effect nor the click handler is cleared.
		for(int i = 0; i < building.ParentNode.transform.childCount; i++)
		{
			Destroy(building.Lv_Effect);

			go = building.ParentNode.transform.GetChild(i).gameObject;
			// Only children whose name contains "Fx_" are removed. The icon itself and other
			// children stay.
			if(go.name.Contains("Fx_"))
			{
				Destroy(go);			//主菜单的各种分支建筑图标特效
			}

			UIEventListener.Get(building.ParentNode).onClick = null;
		}
	}

	/// <summary>
	/// 退出主菜单动画
	/// </summary>
	/// <param name="buildingType">Building type.</param>
	public void ExitMainMenu(WelbeDex.Classes.DataDesc.Serialize.Building.Type buildingType, bool lvUpEffect)
	{
		// Runs the transition as a coroutine on this component, so disabling the object stops it
		// midway.
		StartCoroutine(CutInDetailWndAnim(buildingType, lvUpEffect));
	}

	IEnumerator CutInDetailWndAnim(WelbeDex.Classes.DataDesc.Serialize.Building.Type buildingType, bool lvUpEffect)
	{
		// Parented to this UI and destroyed after 5 s, however the coroutine ends.
		GameObject cutSceneEffect = GUIBridge.Instance.CreatEffect("Fx_ui_build_into_leaf");		//转场特效
		cutSceneEffect.transform.parent = transform;
		cutSceneEffect.transform.localScale = Vector3.one;
		cutSceneEffect.transform.localPosition = Vector3.zero;
		Destroy(cutSceneEffect, 5.0f);

		// Activated at zero scale so it is in the hierarchy but invisible until it is scaled to
		// one near the end.
		mView.BuildingDetailWnd.SetActive(true);
		mView.BuildingDetailWnd.transform.localScale = Vector3.zero;

		// Nine entries whose index order matches MainMenuPos and is compared against
		// (int)buildingType below.
		List<UI_BuildingDevelop_BuildingInfo> buildingInfoList = new List<UI_BuildingDevelop_BuildingInfo>();

		buildingInfoList.Add(mView.WorldTree);
		buildingInfoList.Add(mView.WarroirTower);
		buildingInfoList.Add(mView.VigorSpring);
		buildingInfoList.Add(mView.BuyGold);
		buildingInfoList.Add(mView.Kitchen);
		buildingInfoList.Add(mView.Adventure);

		buildingInfoList.Add(mView.EndlessTower);
		buildingInfoList.Add(mView.MushroomArena);
		buildingInfoList.Add(mView.Smithy);

		UI_BuildingDevelop_BuildingInfo targetBuilding = null;

		Vector3 bgPos = Vector3.zero;
		for(int i = 0; i < buildingInfoList.Count; i++)
		{
			RecoverMenuBuilding(buildingInfoList[i]);
			// Every other building fades out entirely. The chosen one fades only its guide lines,
			// so its icon stays visible during the zoom.
			if(i != (int)buildingType)
			{
				FadeOut(buildingInfoList[i].ParentNode, 0.3f);
			}
			else												//选择目标建筑升级
			{
				targetBuilding = buildingInfoList[i];
				bgPos = MainMenuPos[i];
				FadeOut(buildingInfoList[i].GuideLineParent, 0.3f);
			}
		}

		// If the type value is above 8, nothing matches: the other buildings have already faded
		// and lost their handlers, and the detail window stays at zero scale.
		if(targetBuilding == null) yield break;

		FadeOut(mView.QuitBtn, 0.3f);

		// Timeline from here is 0.2 + 0.1 + 0.1 + 0.2 + 0.2 s, about 0.8 s until the final alpha
		// reset.
		yield return new WaitForSeconds(0.2f);


		// Scale and move run together over 0.3 s with linear easing, each snapping to its start
		// value first.
		UIAnimScale(mView.MainMenuWnd, Vector3.one, Vector3.one * 3.2f, 0.3f);			//主菜单放大镜头
		UIAnimMove(mView.MainMenuWnd, Vector3.zero, bgPos, 0.3f);						//建筑位置移动到中心点

		yield return new WaitForSeconds(0.1f);

		// Picked by type index from mBuildingCircleFx and removed after 1 s.
		GameObject buildingEffect = GetBuildingEnterFx(buildingType);					//各种建筑式样的漩涡
		if(buildingEffect != null)
		{
			buildingEffect.transform.parent = transform;
			buildingEffect.transform.localScale = Vector3.one;
			buildingEffect.transform.localPosition = Vector3.zero;
			Destroy(buildingEffect, 1.0f);
		}

		yield return new WaitForSeconds(0.1f);

		// The window is deactivated 0.2 s later, before these 0.5 s fades finish.
		FadeOut(mView.MenuBG.gameObject, 0.5f);										//菜单背景淡出消失
		FadeOut(targetBuilding.ParentNode, 0.5f);										//Active菜单建筑图标淡出消失

		yield return new WaitForSeconds(0.2f);

		mView.MainMenuWnd.SetActive(false);												//停止菜单建筑图标动画 || 隐藏菜单
		// Stopping the tweens before resetting scale and position keeps an unfinished iTween from
		// overwriting the reset, so the menu reappears unzoomed later.
		iTween.Stop(mView.MainMenuWnd);

		mView.MainMenuWnd.transform.localScale = Vector3.one;							//菜单回归原样
		mView.MainMenuWnd.transform.localPosition = Vector3.zero;
		mView.BuildingDetailWnd.transform.localScale = Vector3.one;						//进入升级面板UI											
		// FadeIn starts each widget at alpha 0, so the panel appears after the window is restored
		// to full scale.
		FadeIn(mView.BuildingDetailWnd, 0.15f);
		FadeIn(mView.QuitBtn, 0.15f);													//退出按钮淡入

		yield return new WaitForSeconds(0.2f);

		//UI回归原样（当快速切换时可能遇到问题，不过马上切换回来又会调用FadeIn，效果上不影响）
		mView.MenuBG.alpha = 1.0f;
		// The 0.15 s fades have ended by now. This removes leftover tweens and pins alpha at 1 on
		// the detail panel and the quit button.
		SetUIAlpha(mView.BuildingDetailWnd, 1.0f);
		SetUIAlpha(mView.QuitBtn, 1.0f);
	}

	/// <summary>
	/// (int)type must be 0 to 8 to index mBuildingCircleFx, or the lookup throws.
	/// </summary>
	GameObject GetBuildingEnterFx(WelbeDex.Classes.DataDesc.Serialize.Building.Type type)
	{
		GameObject entryFx = null;

		entryFx = GUIBridge.Instance.CreatEffect(mBuildingCircleFx[(int)type]);
		
		return entryFx;
	}

	/// <summary>
	/// 显示详细升级界面
	/// </summary>
	/// <param name="building">Building.</param>
	/// <param name="satisfyRequest">如果建筑可升级状态，必须传, boolean[0] == 第一个， boolean[1] == 第二个，如此类推</param>
	public void ShowBuildingDetailInfo(	WelbeDex.Classes.DataDesc.Serialize.Building building, 
										bool[] satisfyRequest, 
										bool justLvUp,
										UIEventListener.VoidDelegate returenMainMenuDelegate, 
										UIEventListener.VoidDelegate lvUpDelegate, 
										UIEventListener.VoidDelegate goodsGuideDelegate, 
										UIEventListener.VoidDelegate accelerateDelegate)
	{
		// Rebuilds the whole panel from building in three cases: an upgrade in progress (EndTime >
		// 0), requirements while Level < MaxLevel, and the max-level layout.
		mView.BuildingDetailWnd.SetActive(true);

		//更新材料表
		WelbeDex.Classes.DataDesc.Serialize.Goods[] goods = new WelbeDex.Classes.DataDesc.Serialize.Goods[building.UpLevelGoods.Length];
		// Each good is looked up first in the player's inventory. If it is missing, a template
		// copy with Count 0 is used so the row reads "0/needed". If both lookups fail, the entry
		// stays null after the error is logged.
		for(int i = 0; i < goods.Length; i++)
		{
			goods[i] = PlayerPrefsBridge.Instance.GetGoodsById(building.UpLevelGoods[i]);
			if(goods[i] == null)
			{
				goods[i] = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(building.UpLevelGoods[i]);
				if(goods[i] != null)
				{
					goods[i].Count = 0;
				}
				else
				{
					LogListener.LogError("错误的Id = " + building.UpLevelGoods[i] + " 没有这种材料");
				}
			}
		}
		
		#region 初始化页面
		// All three sub-windows are hidden first, so only the branch taken below re-enables its
		// own.
		mView.LvUpWnd.SetActive(false);
		mView.MaxLvWnd.SetActive(false);
		mView.RequestWnd.SetActive(false);

		// From here on, the quit button returns to the menu instead of closing the screen.
		UIEventListener.Get(mView.QuitBtn).onClick = returenMainMenuDelegate;
		UIEventListener.Get(mView.LvUpBtn).onClick = lvUpDelegate;
		#endregion			
		
		mView.Icon.spriteName = building.Icon;
		mView.Name.text = building.Name;

		// Passes a color code plus the current and maximum level into a localized format string.
		mView.LevelInfo.text = LTLocalization.Get(920430012, "B5F029", building.Level.ToString(), building.MaxLevel.ToString());		//Lv.X / Y
		mView.MainFunction.text = building.Description;
		
		//显示大卡片
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_Building, building.Icon, delegate(Texture tex) {
			mView.ThemeFigure.mainTexture = tex;
		});
			
		mView.ThemeFigure.MakePixelPerfect();
		// Set after MakePixelPerfect so sizing does not move it. The max-level block overrides
		// this position.
		mView.ThemeFigure.transform.localPosition = new Vector3(148f, -215f, 0f);				//调整大卡片到正确位置			
		
		string[][] attributesDesc = new string[3][];		
		// Cloned so the Replace calls below leave the building's own arrays untouched. A null
		// array becomes empty, which hides that attribute row. A non-empty array must hold at
		// least two entries, [0] current and [1] next.
		attributesDesc[0] = building.AttributeDesc1 != null ? (string[])building.AttributeDesc1.Clone() : new string[0];
		attributesDesc[1] = building.AttributeDesc2 != null ? (string[])building.AttributeDesc2.Clone() : new string[0];
		attributesDesc[2] = building.AttributeDesc3 != null ? (string[])building.AttributeDesc3.Clone() : new string[0];
		
		int cur = 0;
		int next = 0;
		
		Color greenLvUpColor = new Color(18f / 255f, 126 / 255f, 90 / 255f);
		Color orangeLvUpColor = new Color(148 / 255f, 79 / 255f, 28 / 255f);

		// Shown here and hidden again in the max-level block.
		mView.Attributes[0].CurFunction.transform.parent.parent.gameObject.SetActive(true);

		for(int i = 0; i < 3; i++)
		{			
			if(attributesDesc[i].Length > 0)
			{					
				mView.Attributes[i].CurFunction.transform.parent.gameObject.SetActive(true);
				// RemoveInvalidInfo turns each bracket into a space, so "a[1]b" is shown as "a 1
				// b".
				mView.Attributes[i].CurFunction.text = RemoveInvalidInfo(attributesDesc[i][0]);
				mView.Attributes[i].UpTips.gameObject.SetActive(false);
				
				mView.Attributes[i].FuncUpInfo.text = RemoveInvalidInfo(attributesDesc[i][1]);
				
				// Percent signs are removed before GetDescNum parses the bracketed part.
				attributesDesc[i][0] = attributesDesc[i][0].Replace("%", string.Empty);
				attributesDesc[i][1] = attributesDesc[i][1].Replace("%", string.Empty);
				
				cur = GetDescNum(attributesDesc[i][0]);
				next = GetDescNum(attributesDesc[i][1]);

				mView.Attributes[i].FuncUpInfo.color = greenLvUpColor;
			}
			else
			{
				mView.Attributes[i].CurFunction.transform.parent.gameObject.SetActive(false);
			}
		}

		#region 升级 || 升级中
		EndTime = building.EndTime;
		TotalTime = building.UpLevelTime;

		// A positive EndTime is the only test for the upgrading layout. A Level below MaxLevel is
		// checked only when EndTime is not positive.
		bool isLvUp = EndTime > 0;
		if(isLvUp)
		{
			mView.LvUpTime.effectStyle = UILabel.Effect.Outline8;
			mView.LvUpTime.transform.localPosition = new Vector3(101, 85, 0);
			mView.CurLv.text = LTLocalization.Get(920430013, building.Level);	//Lv.X
			// Clamped so a building one step from max never shows a level past MaxLevel.
			mView.NextLv.text = LTLocalization.Get(920430013, Mathf.Min(building.Level + 1, building.MaxLevel));
			mView.LvUpWnd.SetActive(true);

			for(int i = 0; i < mView.Attributes.Length; i++)	//刷新升级界面时，让不存在的菜单不显示
			{
				// An upgrade tip shows only for rows whose text is in the active hierarchy, that
				// is, rows that had attribute data above.
				mView.Attributes[i].UpTips.gameObject.SetActive(mView.Attributes[i].CurFunction.gameObject.activeInHierarchy);
			}
			UIEventListener.Get(mView.AccelerateLvUpBtn).onClick = accelerateDelegate;
		}
		#endregion

		#region 升级条件
		else
		{
			if(building.Level < building.MaxLevel)														//不是加速界面 && 又不是已经满级
			{
				bool canLvUp = true;
				
				mView.LvUpTime.effectStyle = UILabel.Effect.Outline8;
				// Passing (now + UpLevelTime, now) as the (end, now) pair formats the full upgrade
				// duration, the same convention UpdateLvUpTime uses.
				mView.LvUpTime.text = LTLocalization.Get(920430014, GUIBridge.ConvertToTimeString(GameClient.ServerTime + building.UpLevelTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
				mView.LvUpTime.transform.localPosition = new Vector3(180, 85, 0);
				mView.RequestWnd.SetActive(true);

				WelbeDex.Classes.DataDesc.Serialize.Building needBuilding = null;
				string satisfyColor = "127E5A";
				string lackColor = "FF1E1E";
				// Each prerequisite building fills one slot, and the extra slots are hidden.
				// satisfyRequest needs at least UpLevelBuilds.Length entries. The last slot is
				// also used for gold below and overwrites whatever a prerequisite put there.
				for(int i = 0; i < mView.RequestIcon.Length; i++)
				{
					mView.RequestDesc[i].gameObject.SetActive(true);
					if(i < building.UpLevelBuilds.Length)
					{
						needBuilding = WelbeDex.Classes.DataDesc.Serialize.Building.BuildingFetcher.GetBuildingByIdx(building.UpLevelBuilds[i]);
						mView.RequestIcon[i].spriteName = needBuilding.Icon;						
						canLvUp = canLvUp && satisfyRequest[i];
						
						string currentLevelColor = satisfyRequest[i] ? satisfyColor : lackColor;	//颜色不同
						string currentLevelDesc = LTLocalization.Get(920430013, needBuilding.Level);//Lv.X
						
						// The outer tag colors the name and the inner tag colors the level by
						// status. The two [-] close them in reverse order.
						mView.RequestDesc[i].text = "[954F1C]" + needBuilding.Name + "[" + currentLevelColor + "]" + currentLevelDesc + "[-][-]";

					}
					else
					{
						mView.RequestDesc[i].gameObject.SetActive(false);
					}
				}
				
				//金币升级条件
				if(building.UpLevelGold > 0)
				{
					// Gold always uses the last request slot. For example, with 500 gold and a
					// cost of 800, the row reads "-800" in the lack color and canLvUp becomes
					// false.
					mView.RequestIcon[mView.RequestIcon.Length - 1].spriteName = "jinbi.psd";
					bool goldEnough = PlayerPrefsBridge.Instance.Gold >= building.UpLevelGold;
					canLvUp = canLvUp && goldEnough;
					string currentLevelColor = goldEnough ? satisfyColor : lackColor;
					mView.RequestDesc[mView.RequestIcon.Length - 1].text = "[" + currentLevelColor + "]" + "-" + building.UpLevelGold;
					mView.RequestDesc[mView.RequestIcon.Length - 1].gameObject.SetActive(true);
				}
				else
				{
					mView.RequestDesc[mView.RequestIcon.Length - 1].gameObject.SetActive(false);
				}

				string currentColor = string.Empty;
				// Only goods that have a slot are shown and count toward canLvUp. Slots beyond the
				// goods count are hidden.
				for(int i = 0; i < mRequireMaterial.Count; i++)
				{	
					if(mGameapp != null)
					{
						mRequireMaterial[i].ActiveGuideInfoBtn(mGameapp);
					}

					if(i < goods.Length)
					{
						mRequireMaterial[i].SetValue(goods[i], false);
						// For example, owning 3 of 5 needed gives a count label "3/5" with the 3
						// in the lack color and makes canLvUp false.
						currentColor = goods[i].Count >= building.UpLevelGoodsAmount[i] ? "127E5A" : "EB4733";
						mRequireMaterial[i].Name.text = "[9B5220]" + goods[i].Name + "[-]";
						mRequireMaterial[i].CountLabel.text = "[" + currentColor + "]" + goods[i].Count + "[-]" + "[9B5220]" + "/" + building.UpLevelGoodsAmount[i] + "[-]";

						canLvUp = canLvUp && !(goods[i].Count < building.UpLevelGoodsAmount[i]);
						UIEventListener.Get(mRequireMaterial[i].gameObject).onClick = goodsGuideDelegate;
						mRequireMaterial[i].gameObject.SetActive(true);
					}
					else
					{
						mRequireMaterial[i].gameObject.SetActive(false);
					}
				}

				// The materials row moves down when a building or gold row sits above it.
				mView.RequestGoodsParent.localPosition = building.UpLevelBuilds.Length > 0 || building.UpLevelGold > 0 ? new Vector3(-135f, -113.3f, 0f) : new Vector3(-135f, -80f, 0f);

				if(canLvUp)
				{
					// The button is enabled only when every prerequisite, gold and material check
					// passed.
					GUIBridge.ActiveBtn(mView.LvUpBtn, true, Color.white);
				}
				else if(!canLvUp)
				{
					GUIBridge.DeactiveBtn(mView.LvUpBtn, true, Color.white);
				}
			}
		}
		#endregion

		UIGrid grid = mView.RequestDesc[0].transform.parent.GetComponent<UIGrid>();
		// Asks the grid holding the request rows to re-lay them out after their visibility
		// changed.
		if(grid != null)  grid.repositionNow = true;

		#region 已经满级
		// Checked after the branches above, so at max level this overrides the time label,
		// attribute block and card position they set.
		if(building.Level == building.MaxLevel)
		{
			mView.LvUpTime.text = LTLocalization.Get(920430015);		// 当前已满级
			mView.LvUpTime.effectStyle = UILabel.Effect.None;
			mView.LvUpTime.fontSize = 21;
			mView.Attributes[0].CurFunction.transform.parent.parent.gameObject.SetActive(false);
			mView.LvUpTime.transform.localPosition = new Vector3(308, 85, 0);
			mView.ThemeFigure.transform.localPosition = new Vector3(148f, -58f, 0f);
			
			mView.MaxLvWnd.SetActive(true);
		}
		#endregion

		//Show升级后的特效
		if(justLvUp)
		{
			// Success flash parented to this UI and removed after 5 s.
			GameObject lvUpSucEffect = GUIBridge.Instance.CreatEffect("Fx_ui_worldmap_open_new_flash");
			lvUpSucEffect.transform.parent = transform;
			lvUpSucEffect.transform.localScale = Vector3.one;
			lvUpSucEffect.transform.localPosition = Vector3.zero;
			Destroy(lvUpSucEffect, 5.0f);
		}
	}

	/// <summary>
	/// 升级时间更新
	/// </summary>
	void UpdateLvUpTime()
	{
		// Remaining time is clamped at zero. For example, 300 remaining of TotalTime 1200 sets the
		// bar to 0.75, and at or after EndTime the bar reads 1.
		long remainsTime = (long)Mathf.Max((float)(EndTime - GameClient.ServerTime), 0);
		mView.LvUpProgress.value = 1.0f - ((float)remainsTime / (float)TotalTime);

		// The bar turns cyan once the remaining time reaches zero.
		mView.LvUpProgress.foregroundWidget.color = remainsTime > 0 ? Color.white : new Color(100 / 255f, 1.0f, 1.0f);	//变色进度条

		mView.LvUpTime.text = GUIBridge.ConvertToTimeString(EndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
		// Recomputed every frame, so the diamond cost drops as time passes.
		int timeCost = GetClearWaitTimeCost(EndTime);
		mView.DiamondCost.text = "-" + timeCost;
	}

	/// <summary>
	/// 退出升级面板.
	/// </summary>
	public void ExitBuildingDetail()
	{
		// Switches back to the menu immediately, with only the 0.3 s menu fade.
		mView.BuildingDetailWnd.SetActive(false);
		mView.MainMenuWnd.SetActive(true);
		FadeIn(mView.MainMenuWnd, 0.3f);
	}

	/// <summary>
	/// Timed return: fades the detail panel and button over 0.4 s, then swaps windows and fades the
	/// menu in.
	/// </summary>
	IEnumerator _CutInMenuWndAnim()
	{		
		FadeOut(mView.BuildingDetailWnd, 0.4f);
		FadeOut(mView.QuitBtn, 0.4f);
		
		yield return new WaitForSeconds(0.4f);
		
		mView.BuildingDetailWnd.SetActive(false);
		mView.MainMenuWnd.SetActive(true);		
		
		FadeIn(mView.MainMenuWnd, 0.3f);
		FadeIn(mView.QuitBtn, 0.3f);
	}

	public int GetClearWaitTimeCost(long endTime)
	{
		// Integer division truncates, then one is added. With ShortBuildingCost[0] = 60 and 125000
		// remaining: 125000 / 60000 = 2, plus 1 gives 3. Zero remaining still costs 1, and the Max
		// below only matters once the time is past by a full unit. ShortBuildingCost[0] must be
		// nonzero.
		int timeCost = (int)((endTime - GameClient.ServerTime) / (1000 * GameSetting.Instance.ShortBuildingCost[0])) + 1;		//秒为单位
		timeCost = Mathf.Max(timeCost, 0);
		return timeCost;
	}
	#endregion

	#region Private
	/// <summary>
	/// Same type-to-view pairing as GetBuildingBtn, but returns the info component. Other types log
	/// and return null.
	/// </summary>
	UI_BuildingDevelop_BuildingInfo GetBuildingInfo(WelbeDex.Classes.DataDesc.Serialize.Building.Type buildingType)
	{
		UI_BuildingDevelop_BuildingInfo buildingInfo = null;
		
		switch(buildingType)
		{
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.WorldTree:			buildingInfo = mView.WorldTree;					break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.Kitchen:				buildingInfo = mView.Kitchen;					break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.WarriorTower:		buildingInfo = mView.WarroirTower;				break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.VigorSpring:			buildingInfo = mView.VigorSpring;				break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.MarvelousAdventure:	buildingInfo = mView.Adventure;					break;
		case WelbeDex.Classes.DataDesc.Serialize.Building.Type.GoldSource:			buildingInfo = mView.BuyGold;					break;

		default:																	
			LogListener.Log("无效建筑类型");																		break;
		}

		return buildingInfo;
	}

	/// <summary>
	/// Collects characters from each '[' (the bracket itself included) up to the next ']',
	/// concatenating all such segments. It then parses the result and returns 0 when parsing fails.
	/// </summary>
	int GetDescNum(string oriDesc)
	{
		string result = string.Empty;

		char head = '[';
		char tail = ']';

		bool canWrite = false;
		for(int i = 0; i < oriDesc.Length; i++)
		{
			if(oriDesc[i] == head)
			{
				canWrite = true;
			}
			else if(oriDesc[i] == tail)
			{
				canWrite = false;
			}

			if(canWrite)
			{
				result += oriDesc[i];
			}
		}

		int desInt = 0;
		int.TryParse(result, out desInt);
		return desInt;
	}

	/// <summary>
	/// Replaces each '[' and ']' with a space and copies every other character unchanged.
	/// </summary>
	string RemoveInvalidInfo(string oriDesc)
	{
		string result = string.Empty;
		
		char head = '[';
		char tail = ']';
		
		for(int i = 0; i < oriDesc.Length; i++)
		{
			if(oriDesc[i] == head || oriDesc[i] == tail)
			{
				result += " ";
			}
			else
			{
				result += oriDesc[i];
			}
		}
		
		return result;
	}
	#endregion

	#region  显示 隐藏 动画（通用）

	/// <summary>
	/// Plays the menu animator, clears the quit handler, then always passes a fixed 0.3 s delay to
	/// the base, regardless of delayTime.
	/// </summary>
	public override void ClosedUI(float delayTime = 0f)
	{
		HideMainUIAnim();

		UIEventListener.Get(mView.QuitBtn).onClick = null;

		base.ClosedUI(0.3f);
	}

	public void ShowMainUIAnim()
	{
		UIAnimator animator = mView.MainMenuWnd.GetComponent<UIAnimator>();

		if(animator == null)
			return;

		animator.ShowAnim();
	}

	public void HideMainUIAnim()
	{
		UIAnimator animator = mView.MainMenuWnd.GetComponent<UIAnimator>();
		
		if(animator == null)
			return;

		animator.ShowAnim();
	}

	public void ShowDetailUIAnim()
	{
		// The top bar is shown with its left-top info hidden before the detail animator plays.
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		GUIBridge.Instance.TopController.MyVeiw.ShowUI();

		UIAnimator animator = mView.BuildingDetailWnd.GetComponent<UIAnimator>();
		if(animator == null) return;
		
		animator.ShowAnim();
	}

	public void HideDetailUIAnim()
	{
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		GUIBridge.Instance.TopController.MyVeiw.HideUI();

		UIAnimator animator = mView.BuildingDetailWnd.GetComponent<UIAnimator>();
		if(animator == null) return;

		animator.ShowAnim();
	}

	/// <summary>
	/// Polls only while EndTime is positive. EndTime keeps its last value until the next
	/// ShowBuildingDetailInfo, so polling continues after the detail window closes.
	/// </summary>
	protected override void Update()
	{
		//升级条
		if(EndTime > 0)
		{
			UpdateLvUpTime();
		}

		base.Update();
	}

	/// <summary>
	/// Only activates the window and does not refresh its contents.
	/// </summary>
	public void OpenBuldingDetail()
	{
		mView.BuildingDetailWnd.SetActive(true);
	}
	#endregion

	#region 满等级弹出菜单

	/// <summary>
	/// 显示和刷新恢复成允许建造的个数队列列表.
	/// </summary>
	/// <param name="buildQueueInfo">Build queue info.</param>
	/// <param name="queueListInfo">Queue list info.</param>
	public void ShowBuildQueueFullTips(int[] buildQueueInfo, List<BuildQueue> queueListInfo, UIEventListener.VoidDelegate checkDetailDelegate)
	{
		mView.BuildQueueFullTips.SetActive(true);
		
		UIEventListener.Get(mView.BuildQueueFullTips_QuitBtn).onClick = _OnQuitBuildQueueFullTips;
		// Same "cur/max" color markup as the counter in Refresh.
		mView.BuildQueueFullTips_CurBuildQueue.text = buildQueueInfo[0] + "[" + "CBFF26" + "]" + "/" + buildQueueInfo[1] + "[-]";

		// The queue components are added once. Later calls reuse them, so the number of slots is
		// fixed at the first call.
		if(mBuildQueueLogic == null)
		{
			mBuildQueueLogic = new UI_BuildingQueue_Logic[mView.BuildQueueFullTips_BuildQueueView.Length];			//满队列弹出框一次最多给5个队列
			for(int i = 0; i<mView.BuildQueueFullTips_BuildQueueView.Length; i++)
			{
				mBuildQueueLogic[i] = mView.BuildQueueFullTips_BuildQueueView[i].gameObject.AddComponent<UI_BuildingQueue_Logic>();
			}
		}

		for(int i = 0; i < mBuildQueueLogic.Length; i++)
		{
			// List entries beyond the available slots are ignored, and unused slots are hidden.
			if(i < queueListInfo.Count)
			{
				mView.BuildQueueFullTips_BuildQueueView[i].Parent.SetActive(true);
				mBuildQueueLogic[i].SetValue(queueListInfo[i].Index, queueListInfo[i].Icon, queueListInfo[i].Name, queueListInfo[i].type, queueListInfo[i].BuildTimeInfo, checkDetailDelegate);
			}
			else
			{
				mView.BuildQueueFullTips_BuildQueueView[i].Parent.SetActive(false);
			}
		}

		UpdateQueueFullTipsLayout(queueListInfo.Count);
	}

	/// <summary>
	/// The count is clamped to 0..4 because the size and position tables hold five entries. Counts
	/// of 0 and 1 share the smallest window.
	/// </summary>
	void UpdateQueueFullTipsLayout(int queueCount)
	{
		if(queueCount > 4)
		{
			queueCount = 4;
		}

		if(queueCount < 0)
		{
			queueCount = 0;
		}

		// For example, a count of 3 gives a background height of 458 and a list position with y =
		// 90. Counts 0 and 1 both give 208 and y = -10.
		int[] winSize = new int[]{208 ,258, 358, 458, 558 };
		Vector3[] winPos = new Vector3[]{new Vector3(-61.4f, -10, 0), 
										 new Vector3(-61.4f, -10, 0), 
										 new Vector3(-61.4f, 40, 0), 
										 new Vector3(-61.4f, 90, 0), 
										 new Vector3(-61.4f, 140, 0), };

		mView.BuildQueueTips_Bg.height =  winSize[queueCount];
		mView.BuildQueueFullTips_QueueListParent.localPosition = winPos[queueCount];
	}

	public void _OnQuitBuildQueueFullTips(GameObject btn)
	{
		mView.BuildQueueFullTips.SetActive(false);
	}
		
	#endregion

	#region UI动画 Itween
	public void UIAnimMove(GameObject animPart, Vector3 oriPos, Vector3 targetPos, float time)
	{
		// Snaps to the start position first so each call animates from a known point.
		animPart.transform.localPosition = oriPos;
		
		Hashtable table = new Hashtable();
		table.Add("position", targetPos);
		table.Add("time", time);
		table.Add("islocal", true);
		table.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(animPart, table);
	}

	public void UIAnimScale(GameObject animPart, Vector3 oriScale, Vector3 targetScale, float time)
	{
		animPart.transform.localScale = oriScale;
		
		Hashtable table = new Hashtable();
		table.Add("scale", targetScale);
		table.Add("time", time);
		table.Add("easetype", iTween.EaseType.linear);
		iTween.ScaleTo(animPart, table);
	}

	public void FadeOut(GameObject ui, float animTime)
	{
		// GetComponentsInChildren skips inactive objects, so hidden widgets are not faded.
		UIWidget[] widgets = ui.GetComponentsInChildren<UIWidget>();
		TweenAlpha[] tweenAlpha = null;
		for(int i = 0; i < widgets.Length; i++)
		{
			// Existing tweens on this widget and its children are destroyed first so they cannot
			// fight the new fade. A nested widget's own new tween is added when its turn comes.
			tweenAlpha= widgets[i].gameObject.GetComponentsInChildren<TweenAlpha>();
			for(int j = 0; j < tweenAlpha.Length; j++)
			{
				if(tweenAlpha != null)
				{
					Destroy(tweenAlpha[j]);
				}
			}
			tweenAlpha = null;
			widgets[i].alpha = 1;
			
			TweenAlpha component = widgets[i].gameObject.AddComponent<TweenAlpha>();
			component.from = 1;
			component.to = 0;
			component.duration = animTime;
			component.style = UITweener.Style.Once;
			component.PlayForward();
			// The tween is removed 0.1 s after finishing, and the widget keeps alpha 0.
			Destroy(component, animTime + 0.1f);
			component = null;
		}
	}

	public void FadeIn(GameObject ui, float animTime)
	{
		UIWidget[] widgets = ui.GetComponentsInChildren<UIWidget>();
		TweenAlpha[] tweenAlpha = null;
		
		for(int i = 0; i < widgets.Length; i++)
		{
			tweenAlpha= widgets[i].gameObject.GetComponentsInChildren<TweenAlpha>();
			for(int j = 0; j < tweenAlpha.Length; j++)
			{
				if(tweenAlpha != null)
				{
					Destroy(tweenAlpha[j]);
				}
			}
			tweenAlpha = null;
			// Starts from fully transparent, so the widget stays transparent until the tween
			// begins updating.
			widgets[i].alpha = 0;
			TweenAlpha component = widgets[i].gameObject.AddComponent<TweenAlpha>();
			component.from = 0;
			component.to = 1;
			component.duration = animTime;
			component.style = UITweener.Style.Once;
			component.PlayForward();
			Destroy(component, animTime + 0.1f);
			component = null;
		}
	}

	/// <summary>
	/// Stops tweens like the fades but sets the alpha instantly.
	/// </summary>
	public void SetUIAlpha(GameObject ui, float alpha)
	{
		UIWidget[] widgets = ui.GetComponentsInChildren<UIWidget>();
		TweenAlpha[] tweenAlpha = null;
		for(int i = 0; i < widgets.Length; i++)
		{
			tweenAlpha= widgets[i].gameObject.GetComponentsInChildren<TweenAlpha>();
			for(int j = 0; j < tweenAlpha.Length; j++)
			{
				if(tweenAlpha != null)
				{
					Destroy(tweenAlpha[j]);
				}
			}

			widgets[i].alpha = alpha;
		}
	}
	#endregion
	
	void PrepareRequireMaterial()
	{
		// Builds the elements once. If no element could be created, the next call tries again.
		if(mRequireMaterial != null && mRequireMaterial.Count > 0) return;			//已经初始化

		// Horizontal slots for the three elements under RequestGoodsParent.
		Vector3[] offset = new Vector3[]{Vector3.right * - 84.0f, Vector3.right * 14.8f, Vector3.right * 113.6f};

		// One template is opened and cloned three times, then discarded.
		GameObject temp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);
		GameObject goodsElement = null;
		UI_Goods_Element goodsElementUI = null;
		for(int i = 0; i < 3; i++)
		{
			goodsElement = Instantiate(temp) as GameObject;
			if(goodsElement != null)
			{
				goodsElement.transform.parent = mView.RequestGoodsParent;
				goodsElement.transform.localScale = Vector3.one;
				goodsElement.transform.localPosition = offset[i];

				goodsElementUI = goodsElement.GetComponent<UI_Goods_Element>();
				// Clones without UI_Goods_Element are left in place but not tracked, so the list
				// may hold fewer than three.
				if(goodsElementUI != null)
				{
					ProcessGoodsElementFormat(goodsElementUI);
					mRequireMaterial.Add(goodsElementUI);
				}
			}
		}

		temp.SetActive(false);
		// Destroyed immediately rather than at the end of the frame, so the template does not
		// persist alongside its clones.
		DestroyImmediate(temp);
	}

	void ProcessGoodsElementFormat(UI_Goods_Element goodsElementUI)
	{
		// Shrinks the element and places the name and count labels below the icon.
		goodsElementUI.transform.localScale = Vector3.one * 0.8f;
		goodsElementUI.Name.color = Color.white;
		goodsElementUI.Name.transform.localPosition = Vector3.down * 64f;
		goodsElementUI.CountLabel.color = Color.white;
		goodsElementUI.CountLabel.alignment = NGUIText.Alignment.Center;
		goodsElementUI.CountLabel.pivot = UIWidget.Pivot.Center;
		goodsElementUI.CountLabel.transform.localPosition = Vector3.down * 90.0f;
		goodsElementUI.CountLabel.effectStyle = UILabel.Effect.None;
		
		BoxCollider addBtnBox = goodsElementUI.AddBtn.GetComponent<BoxCollider>();
		if(addBtnBox != null)
		{
			// Disabling the add button's collider stops it from taking clicks inside the
			// requirement list.
			addBtnBox.enabled = false;
		}
	}
}
