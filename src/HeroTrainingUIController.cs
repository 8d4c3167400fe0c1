/*
 * Drives the hero roster screen and the screens opened from it: hero and figure lists, hero
 * details, levelling, equipment, smithing, conversation, quality-up and full-screen view. Awake
 * registers the server reply handlers and creates a hidden parent object for the 3D hero model.
 * InitHeroTrainingUI and then OpenHeroTrainingUI must run before the list is used. Click handlers
 * send a request and switch the message collider on, and the matching S2C handler switches it off
 * and redraws the open views. Most handlers share three fields: mRecruitHero (the selected hero),
 * mRankedHeroList (the ordered list used for paging) and mLastType (the active tab).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Sound;
using WelbeDex.Classes;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Net;

public class HeroTrainingUIController : MonoBehaviour
{
	/// <summary>
	/// Handed to the detail view so it can ask this controller to load or reposition the hero
	/// model. RefeshHeroModel is the implementation.
	/// </summary>
	public delegate GameObject RefeshModel(Hero hero,Vector3 pixVector,bool isIdle);
	/// <summary>
	/// Handed to the equipment and level-up views so they can move the model and its light group.
	/// SetModlePosition is the implementation.
	/// </summary>
	public delegate GameObject SetHeroModelPosition(Vector3 postion);
	
	private GameApp mGameApp = null;
	private HeroQualityUpUIController mHeroQualityUpUIController = null;
	/// <summary>
	/// Stored by InitHeroTrainingUI and passed to the roster view in OpenHeroTrainingUI as that
	/// view's close callback.
	/// </summary>
	private UIEventListener.VoidDelegate OnClosedDelegate = null;
	
	
	/// <summary>
	/// Handles to opened screens. A null field means that screen is not open or has been released,
	/// and several handlers branch on exactly that.
	/// </summary>
	private UI_WarriorQueue_Logic mWarriorView       = null;
	private UI_BatchOperationTips_Logic mBatchView   = null;
	private UI_HeroDetail_Logic mHeroDetailView      = null;
	private UI_HeroEquip_Logic mEquipView            = null;
	private UI_EquipSmithing_Logic mEquipSmithingView = null;
	private UI_HeroLvUp_Logic mHeroLvUpView          = null;
	/// <summary>
	/// Public so InitHeroTrainingUI can hand it to the quality-up controller. That handoff copies
	/// the reference held at that moment. A view opened later in _OnHeroQualityUpDelegate is stored
	/// only here.
	/// </summary>
	public UI_HeroQualityUp_InfoPage_Logic mHeroQualityUpView = null;
	private UI_HeroDetail_FullScreenView mFullScreenHeroView = null;
	private UI_HeroConversine_Logic mHeroConversineView = null;
	private UI_HeroDestiny_Logic mHeroDestinyView    = null;
	
	private UI_RewardTips_Logic mRewardTips = null;
	private UI_RecruitHero_Logic mRecruitHeroUI = null;
	
	/// <summary>
	/// The hero shown in the detail view. Most handlers below dereference it without a null check,
	/// so they may only run while a hero is selected.
	/// </summary>
	public RecruitHero mRecruitHero                  = null;
	/// <summary>
	/// Rebuilt by SwichTagModel for the active tab. Its order drives previous/next paging and
	/// IndexOfRecruitHero.
	/// </summary>
	private List<RecruitHero> mRankedHeroList        = null;
	
	/// <summary>
	/// None is set in OpenHeroTrainingUI so the first OnSelectHero call is not skipped by its
	/// "already on this tab" guard.
	/// </summary>
	private WarriorQueueType mLastType = WarriorQueueType.None;
	/// <summary>
	/// Created inactive in Awake. It is shown while a hero is on screen and destroyed only in
	/// OnDestroy.
	/// </summary>
	private GameObject mHeroModelParent = null;
	/// <summary>
	/// Its name is set to the hero's ResName after loading. RefeshHeroModel compares that name to
	/// decide whether to reload or only move the model.
	/// </summary>
	private GameObject mHeroModel    = null;
	private Camera mHeroCamera          = null;
	private GameObject mLightGroup   = null;
	

	/// <summary>
	/// Remembered by _EquipLevelUpDelegate so S2C_UpdateEquipmentMessage can select the same
	/// element again after an upgrade reply.
	/// </summary>
	private UI_Equip_Element mChooseEquip;
	
	
//每个界面的实例化通常有两个作用：1：用来显示UI界面 2：用来（灵活）处理通信消息结果

	private void Awake()
	{
		// These handlers stay registered for the life of the component and route server replies to
		// the S2C methods below.
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECmdHero.IncreaseHeroExp, new ServPacketHander(SC_IncreaseHeroExp));
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECmdHero.SetSkillCard, new ServPacketHander(S2C_SetSkillCard));
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECmdHero.CompoundHero, new ServPacketHander(S2C_CompoundHero));
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECmdHero.ConsumeFigure, new ServPacketHander(S2C_ConsumeFigure));
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECmdHero.HeroChatResult, new ServPacketHander(S2C_HeroChatResult));
		
		// The equipment chest and equipment update replies are registered under the hero category,
		// with item command codes cast to short.
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECMDItem.OpenEquipmentChest, new ServPacketHander(S2C_OpenEquipmentChest));
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ECMD_HERO, (short)ECMDItem.UpdateEquipmentMessage, new ServPacketHander(S2C_UpdateEquipmentMessage));
		
		// The model parent sits under the UI root with identity local transform, so model
		// positions passed later are local to the UI root.
		mHeroModelParent = new GameObject("HeroModelParent");
		mHeroModelParent.transform.SetParent(GUIBridge.UI_Root);
		mHeroModelParent.transform.localPosition = Vector3.zero;
		mHeroModelParent.transform.localScale    = Vector3.one;
		mHeroModelParent.SetActive(false);
	}
	
	/// <summary>
	/// Must run before the detail and training handlers, which use mGameApp and
	/// mHeroQualityUpUIController directly.
	/// </summary>
	public void InitHeroTrainingUI(GameApp app, HeroQualityUpUIController heroQualityUpUIController, UIEventListener.VoidDelegate onClosedDelegate)
	{
		mGameApp = app;
		mHeroQualityUpUIController = heroQualityUpUIController;
		heroQualityUpUIController.mHeroQualityUpView = mHeroQualityUpView;
		OnClosedDelegate = onClosedDelegate;
	}
	
	/// <summary>
	/// Keeps at most one model. If a model exists with a different ResName, it is destroyed and a
	/// new one is loaded. If the name matches, the model is only moved. Example: showing hero A and
	/// paging to hero B finds a name mismatch, destroys A and loads B. In normal mode
	/// GameUtils.LoadHero places the model under the parent, then the camera and light group are
	/// looked up on that parent. In idle mode the model is spawned at the lobby idle place with its
	/// animator frozen.
	/// </summary>
	private GameObject RefeshHeroModel(Hero hero, Vector3 pixVector, bool isIdle)
	{
		if(mHeroModel != null)
		{
			if(mHeroModel.name != hero.ResName)
			{
				// DestroyImmediate removes the old model within this call, before the replacement
				// is created below.
				UnityEngine.Object.DestroyImmediate(mHeroModel);
				mHeroModel = null;
			}
			else
			{
				// Same hero: only the position changes, and the light group moves with it.
				SetModlePosition(pixVector);
			}
		}
		
		if (mHeroModel == null)
		{
			if(!isIdle)
			{
				mHeroModel = GameUtils.LoadHero(hero, mHeroModelParent.transform, pixVector ,1);
				mHeroCamera = mHeroModelParent.transform.GetComponent<Camera>();
				// Cached so SetModlePosition can move the lights together with the model.
				mLightGroup = mHeroModelParent.transform.Find("UI_LightGroup").gameObject;
			}
			else
			{
				//记录Idle抽到的英雄别飞掉
				
				mHeroModel           = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName, mGameApp.LobbyInfo.IdlePlace);
				// Speed 0 holds the spawned figure model still in its first pose.
				mHeroModel.GetComponentInChildren<Animator> ().speed=0;
			}
			
			if (mHeroModel != null)
			{
				// Renaming to ResName is what lets the next call recognise this model and reuse
				// it.
				mHeroModel.name =hero.ResName;
			}
		}
		return mHeroModel;
	}
	
	/// <summary>
	/// Moves the model and light group to the same local position, skipping whichever is null. It
	/// returns the model so it fits the SetHeroModelPosition delegate.
	/// </summary>
	private GameObject SetModlePosition(Vector3 pixVector)
	{
		if (mHeroModel != null)
		{
			mHeroModel.transform.localPosition = pixVector;
		}
		if(mLightGroup != null)
		{
			mLightGroup.transform.localPosition = pixVector;
		}
		return mHeroModel;
	}
	/// <summary>
	/// Finds the list position of the selected hero, or returns -1 when the list or argument is
	/// null or nothing matches. Idle entries return Pos directly, because
	/// _OnWarriorChoiceHeroDelegate rewrites Pos to the list index. Hero entries are matched by
	/// FragmentIdx, not by reference. Example: fragment ids [11, 12, 13] and a selected hero with
	/// 12 gives 1.
	/// </summary>
	private int IndexOfRecruitHero(RecruitHero recruitHero)
	{
		if (mRankedHeroList != null && recruitHero != null)
		{
    		if(recruitHero.type == WarriorQueueType.Idle)
    		{
    			return recruitHero.Pos;
    		}
    		
    		for (int i = 0; i < mRankedHeroList.Count;i++)
    		{
    			if (mRankedHeroList[i].Current.FragmentIdx == recruitHero.Current.FragmentIdx)
    			{
    				return i;
    			}
    		}
		    
		}
		return -1;
	}
	
	/// <summary>
	/// Opens the roster, wires its tab and batch callbacks, and builds the hero tab. If OpenUISync
	/// returns null, nothing else happens.
	/// </summary>
	public void OpenHeroTrainingUI()
	{
		// Equivalent to a not-null-or-empty test. Any recorded failed battle is cleared when the
		// roster opens.
		if( SceneBridge.FailedBattle != null && SceneBridge.FailedBattle != string.Empty	 )
		{
			SceneBridge.FailedBattle = string.Empty;
		}
		
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Warrior, GUIBridge.UI_Root);
		if (go != null)
		{
			mWarriorView = go.AddComponent<UI_WarriorQueue_Logic>();
			mWarriorView.OpenUI(OnClosedDelegate,new UIEventListener.VoidDelegate(OnSelectHero),new UIEventListener.VoidDelegate(OnSelectIdle),new UIEventListener.VoidDelegate(ShowBatchIdleTips));
			
			
			// Reset so the following OnSelectHero(null) is not skipped by its same-tab guard.
			mLastType = WarriorQueueType.None;
			OnSelectHero(null);
		}
	}
	
	// 选择英雄标签触发
	public void OnSelectHero(GameObject btn)
	{
		// Clicking the tab already shown does not rebuild the list.
		if(mLastType == WarriorQueueType.Hero)
		{
			return;
		}
		SwichTagModel(WarriorQueueType.Hero);
	}
	
	// 选择手办标签触发
	public void OnSelectIdle(GameObject btn)
	{		
		if(mLastType == WarriorQueueType.Idle)
		{
			return;
		}		
		SwichTagModel(WarriorQueueType.Idle);
	}
	
	// 转换标签模式
	private void SwichTagModel(WarriorQueueType type)
	{
		// Switching tabs needs the roster view, since the rebuilt list is pushed into it at the
		// end.
		if (mWarriorView == null)
		{
			TLog.Error("mWarriorView == null");
			return;
		}
		
		// Set before the list is built, so later click handlers read the tab that matches the
		// list.
		mLastType = type;
		
		int itemCount = 0;
		// A new list is created on every switch. Older RecruitHero objects drop out of it, which
		// is why hero lookups match by FragmentIdx.
		mRankedHeroList = new List<RecruitHero>();
		if (type == WarriorQueueType.Hero)
		{	
			// 排列英雄队列
			itemCount = PlayerPrefsBridge.Instance.HerosCount;
			
			List<HeroGuide> allHeroGuid = HeroGuide.HeroGuidFetcher.GetAllHeroGuid();
			
			for (int i = 0; i < allHeroGuid.Count; i++)
			{
				// Hero entries get position -1 here.
				mRankedHeroList.Add(GameUtils.GetRecruitHero(allHeroGuid[i].RecruitHeroIdx, type, -1));
			}			
		}
		else
		{	// 排列手办队列
			itemCount = PlayerPrefsBridge.Instance.FigureCount;
			// Figures are listed by inventory position, and each entry's Pos is that position i.
			for (int i=0;i < PlayerPrefsBridge.Instance.FigureCount;i++)
			{
    			Figure fig = PlayerPrefsBridge.Instance.GetFigureByPos(i);
    			mRankedHeroList.Add(GameUtils.GetRecruitHero(fig.HeroIdx, type, i));
			}
		}

		// The view's click callback is _OnWarriorChoiceHeroDelegate, which opens the detail view
		// for the clicked entry.
		mWarriorView.SwichTag(itemCount, type, mRankedHeroList, new UIEventListener.VoidDelegate(_OnWarriorChoiceHeroDelegate));
	}
	/// <summary>
	/// Replaces Current on every entry whose hero Idx matches, not only the first. This keeps list
	/// data in step after levelling or equipment changes.
	/// </summary>
	private void RefeshRankedHeroList(Hero refeshHero)
	{
		if(mRankedHeroList == null)
		{
			return;
		}
		for(int i=0;i < mRankedHeroList.Count;i++)
		{
			if(mRankedHeroList[i].Current.Idx == refeshHero.Idx)
			{
				mRankedHeroList[i].Current = refeshHero;
			}	
		}	
	}
	
	/// <summary>
	/// Consumes the figure of the selected hero as materials: a single-element id array with the
	/// flag false. The collider switched on here is switched off in S2C_ConsumeFigure.
	/// </summary>
	private void _OnConsumeFigureToMat(GameObject btn)
	{
		Figure fig = PlayerPrefsBridge.Instance.GetFigureByHeroidx(mRecruitHero.Current.Idx);
		if (fig != null)
		{
    		int[] idx = new int[1]{fig.Idx};
    		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConsumeFigure(idx,false));
    		GUIBridge.Instance.SetMsgColliderState(true, 2f);
		}
		else
		{
			TLog.Error("背包中没有改手办！");
		}
	}
	/// <summary>
	/// Same request as _OnConsumeFigureToMat but with the flag true, so the figure becomes
	/// fragments.
	/// </summary>
	private void _OnConsumeFigureToFrag(GameObject btn)
	{
		Figure fig = PlayerPrefsBridge.Instance.GetFigureByHeroidx(mRecruitHero.Current.Idx);
		if (fig != null)
		{
    		int[] idx = new int[1]{fig.Idx};
    		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConsumeFigure(idx,true));
    		GUIBridge.Instance.SetMsgColliderState(true, 2f);
		}
		else
		{
			TLog.Error("背包中没有改手办！");
		}
	}
	
	/// <summary>
	/// Parses the reply, switches the collider off and refreshes the top bar. Reward tips, closing
	/// the figure chooser and hiding batch tips happen only while the roster view exists. Closing
	/// those tips runs _OnCloseRewardTips, which returns to the roster.
	/// </summary>
	private void S2C_ConsumeFigure(BinaryReader ios)
	{
		NetPacket.ConsumeFigure msg = ProtocolBridge.Instance.ConsumeFigure(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false, 2f);
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
		if(mWarriorView!=null)
		{
			mRewardTips = GUIBridge.Instance.ShowRewardTips(msg.S_GoodsIdx, msg.S_Amount, new UIEventListener.VoidDelegate(_OnCloseRewardTips));

			mWarriorView.CloseChooseIdleUI();
			CloseBatchIdleTips(null);	
		}
	}
	
	
	/// <summary>
	/// The batch view is created and wired only once. Later calls reshow it and refresh it with the
	/// current disposal mode and chosen ids.
	/// </summary>
	private void ShowBatchIdleTips(GameObject btn)
	{
    	if (mBatchView == null)
    	{
    		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BatchOperationTips, GUIBridge.UI_Root);
    		if (go != null)
    		{
    			mBatchView = go.AddComponent<UI_BatchOperationTips_Logic>();
    		}
    		mBatchView.OpenUI(mWarriorView.ChooseIdleDispose,mWarriorView.chooseIdleIdxs,new UIEventListener.VoidDelegate(_OnShowChangeIdle),new UIEventListener.VoidDelegate(CloseBatchIdleTips));
    	}
    	else
    	{
    		mBatchView.ShowUI(false);
    		mBatchView.RefeshContent(mWarriorView.ChooseIdleDispose,mWarriorView.chooseIdleIdxs);
    	}
	}
	/// <summary>
	/// Hides rather than destroys, so ShowBatchIdleTips can reuse the view.
	/// </summary>
	private void CloseBatchIdleTips(GameObject btn)
	{
		if(mBatchView != null)
		{
			mBatchView.HideUI(false);
		}
	}
	
	/// <summary>
	/// Hides the batch tips before asking for confirmation. Confirm leads to _BatchConsumeFigure,
	/// and cancel only closes the warning.
	/// </summary>
	private void _OnShowChangeIdle(GameObject btn)
	{
		CloseBatchIdleTips(null);
		GUIBridge.Instance.ShowWarningTips(LTLocalization.Get (920840038),
		                                   LTLocalization.Get (920840039),
		                                   LTLocalization.Get (920190001),
		                                   LTLocalization.Get (920190002),
		                                   new UIEventListener.VoidDelegate(_BatchConsumeFigure),
		                                   new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate));
	}
	
	
	/// <summary>
	/// Sends one request for all chosen figures. Split mode returns without sending. chooseIdleIdxs
	/// holds hero ids, and each is mapped to its figure id. Example: chosen [5, 9] becomes [figure
	/// of hero 5, figure of hero 9]. The collider value here is 20, against 2 in the single-figure
	/// handlers.
	/// </summary>
	private void _BatchConsumeFigure(GameObject btn)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
		
		TLog.Trace("手办处理方式：{0}",mWarriorView.ChooseIdleDispose);
		if(mWarriorView.ChooseIdleDispose == UI_HeroQueue_Logic.IdleDispose.Split)
		{
			return;
		}
		
		// When the mode is Melt, the figures are turned into fragments. The flag has the same
		// meaning as in the single-figure handlers: false for materials and true for fragments.
		bool isMelt = mWarriorView.ChooseIdleDispose == UI_HeroQueue_Logic.IdleDispose.Melt;
		int[] idx   = new int[mWarriorView.chooseIdleIdxs.Count];
		
		Figure fig = null;
		for (int i = 0;i < mWarriorView.chooseIdleIdxs.Count;i++)
		{
			fig = PlayerPrefsBridge.Instance.GetFigureByHeroidx(mWarriorView.chooseIdleIdxs[i]);
			idx[i] = fig.Idx;
		}
		
		// 发送消息
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ConsumeFigure(idx,isMelt));
		GUIBridge.Instance.SetMsgColliderState(true, 20f);
	}
	
	/// <summary>
	/// After the reward tips close, the detail view is left the same way as its close button leaves
	/// it. _OnClosedHeroDetialDelegate tolerates a detail view that is already null.
	/// </summary>
	private void _OnCloseRewardTips(GameObject btn)
	{
		if(mRewardTips != null)
		{
			mRewardTips.Close(btn);
			mRewardTips = null;
		}
		_OnClosedHeroDetialDelegate(null);
	}
	
	// 喂食培养升级
	public void _OnConfirmLevelUpDelegate(GameObject btn)
	{
		Hero hero = mHeroLvUpView.DevelopHero;
		float maxExp = hero.ExpCoefficient[0] * hero.Level * hero.Level + hero.ExpCoefficient[1] * hero.Level + hero.ExpCoefficient[2];
		int tempMaxLv = GameApp.GetHeroMaxLv(hero);

		if (hero.Level >= tempMaxLv && hero.Exp == maxExp)
		{
			if (hero.Level == hero.MaxLevel)
			{
				GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get (928010045),null,false);
			}
			else
			{
				GUIBridge.Instance.ShowSystemTips(Vector3.zero,LTLocalization.Get (928010046), null, false);
			}
			return;
		}
		else if(mHeroLvUpView.EatFoodData.Count == 0)
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010047), null, false);
			return;
		}

		// 发送消息
    		int heroidx = mHeroLvUpView.DevelopHero.Idx;
    		int idcount = mHeroLvUpView.EatFoodData.Keys.Count;
    		int[,] foodData = new int[idcount,2];
    
    		// Copying the keys gives a stable index order for filling foodData row by row.
    		List<int> keyList = new List<int>(mHeroLvUpView.EatFoodData.Keys);
    		for (int i = 0; i < idcount; i++)
    		{
    			int foodid = keyList[i];
    			int count  = mHeroLvUpView.EatFoodData[foodid];
    
    			Item item = (Item)PlayerPrefsBridge.Instance.GetGoodsById(foodid);
    			if (item.Count >= count)
    			{
    			        foodData[i, 0] = foodid;
    			        foodData[i, 1] = count;
    			
    			}
    		
    		}
    		
    		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.IncreaseHeroExp(heroidx, foodData));
    		GUIBridge.Instance.SetMsgColliderState(true, 2f);				
	}
	
	
	/// <summary>
	/// Runs when a roster entry is clicked. The clicked object or one of its parents must carry the
	/// element component; otherwise the hero id stays 0. On the Idle tab, Pos is rewritten to list
	/// indices and the list position is found by hero Idx. On the Hero tab, an unrecruited hero
	/// with negative SuipainNum is refused with a tip. The detail view is created on the first
	/// click only; later clicks just redraw it.
	/// </summary>
	private void _OnWarriorChoiceHeroDelegate(GameObject obj)
	{
		if(mLastType == WarriorQueueType.Idle)
		{
			for (int i = 0; i < mRankedHeroList.Count; i++)
			{
				mRankedHeroList[i].Pos = i;
			}
		}
		
		int heroidx = 0;
		if (mLastType == WarriorQueueType.Hero)
		{
			UI_Hero_Element_Logic heroElement = obj.GetComponent<UI_Hero_Element_Logic>() as UI_Hero_Element_Logic;
			if (heroElement == null)
			{
				heroElement = NGUITools.FindInParents<UI_Hero_Element_Logic>(obj);
			}
			if (heroElement != null)
			{
				heroidx   = heroElement.hero.Idx;
			}
		}
		else
		{
			UI_HeroIdle_Logic heroElement = obj.GetComponent<UI_HeroIdle_Logic>() as UI_HeroIdle_Logic;
			if (heroElement == null)
			{
				heroElement = NGUITools.FindInParents<UI_HeroIdle_Logic>(obj);
			}
			if (heroElement != null)
			{
				heroidx   = heroElement.hero.Idx;
			}
		}
		int listPos = -1;
		if (mLastType == WarriorQueueType.Idle)
		{
			for (int i = 0; i < mRankedHeroList.Count; i++)
			{
				if (mRankedHeroList[i].Current.Idx == heroidx)
				{
					listPos = i;
					break;
				}
			}
		}
		// This is a new object from GameUtils, not the list entry. Paging therefore goes through
		// IndexOfRecruitHero rather than list references.
		mRecruitHero = GameUtils.GetRecruitHero(heroidx, mLastType, listPos);
		
		if(mLastType == WarriorQueueType.Hero)
		{						
			if(!mRecruitHero.IsRecruit)
			{			
				if(mRecruitHero.SuipainNum < 0)
				{
					GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010102), null, false);
					return;
				}		
			}
		}
		
		// The detail view is opened and wired only when none is open.
		if (mHeroDetailView == null)
        {
			// 解决包裹反复点击的问题
			if (mWarriorView != null)
			{
				mWarriorView.HideUI(false);
				GUIBridge.Instance.CloseSystemTips();
			}
        	
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroDetail, GUIBridge.UI_Root);
            if (go == null)
            {
                // If the detail prefab fails to open, the roster is restored.
                _OnClosedHeroDetialDelegate(null);
                return;
            }
            
            mHeroDetailView = go.AddComponent<UI_HeroDetail_Logic>();
            mHeroDetailView.OpenUI(
            new UIEventListener.VoidDelegate(OnHeroConversineDelegate), 
            new UIEventListener.VoidDelegate(OnHeroDestinyDelegate), 
            new UIEventListener.VoidDelegate(_OnHeroFullScreenDisplayDelegate), 
            new UIEventListener.VoidDelegate(ShowPreHeroDelegate), 
            new UIEventListener.VoidDelegate(ShowNextHeroDelegate),
            new UIEventListener.VoidDelegate(_OnDragStartHero),
           	new UIEventListener.VoidDelegate(_OnDragOutHero),
            new UIEventListener.VoidDelegate(_OnClosedHeroDetialDelegate),
            new UIEventListener.VoidDelegate(_OnHeroEquipDelegate));
            mHeroDetailView.SetShowHeroState(true, true);

			// Figure mode wires the consume buttons and switches the lobby scene to Gambling.
			// _OnClosedHeroDetialDelegate switches it back to Main.
			if(mLastType == WarriorQueueType.Idle)
			{				
				mHeroDetailView.ShowIdle(null,
				                         new UIEventListener.VoidDelegate(_OnConsumeFigureToFrag),
				                         new UIEventListener.VoidDelegate(_OnConsumeFigureToMat),mGameApp.LobbyInfo.IdlePlace
				                          ,false);
				mGameApp.LobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Gambling);
			}
			else
			{
				// Hero mode wires the training buttons: quality-up, level-up, compound, card
				// allocation and recruit guide.
				mHeroDetailView.ShowHero(
				                         new UIEventListener.VoidDelegate(_OnHeroQualityUpDelegate), 
                                         new UIEventListener.VoidDelegate(_OnHeroLvUpDelegate),
                                         new UIEventListener.VoidDelegate(_OnCompoundHeroClickDelegate),
                                         new UIEventListener.VoidDelegate(_OnConfirmCardAllocationDelegate),
                                         new UIEventListener.VoidDelegate(RecruitGuideDelegate)
                                         );
			}
			
			
		}
		
		// Runs on every pick, including reopened views. The view decides through RefeshHeroModel
		// when the model must be reloaded.
		mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));
		mHeroModelParent.SetActive(true);
	}
	
	// 返回手办页面
	private void _OnClosedHeroDetialDelegate(GameObject btn)
	{
		mRecruitHero = null;
		if (mHeroDetailView != null)
		{
			mHeroDetailView.CloseUI();
			mHeroDetailView = null;
		}
		if(mLastType == WarriorQueueType.Idle)
		{
			mGameApp.LobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
		}
		
		if (mWarriorView != null)
		{
    		if(mLastType == WarriorQueueType.Idle)
    		{
    			mLastType = WarriorQueueType.Hero;
    			mWarriorView.RefeshIdleCount(PlayerPrefsBridge.Instance.FigureCount);
    			OnSelectIdle(null);
    		}
    		else
    		{
    			mLastType = WarriorQueueType.Idle;
    			OnSelectHero(null);
    		}
    		mWarriorView.ShowUI(false);
    		mHeroModelParent.SetActive(false);
		}
		else
		{
			TLog.Error ("操作不合法，mWarriorView为空");
		}
			
		GUIBridge.Instance.CloseSystemTips();
		SoundBridge.Instance.Stop();
	}
	
	/// <summary>
	/// Gives the detail view its neighbours for a drag preview. Nothing happens if a neighbour
	/// lookup fails, or if both neighbours carry the current hero's name (for example when paging
	/// lands back on the same hero).
	/// </summary>
	private void _OnDragStartHero(GameObject btn)
	{
		RecruitHero preHero  = GetPreHero();
		RecruitHero nextHero = GetNextHero();
		if (preHero == null || nextHero == null)
		{
			return;
		}
		
		if(preHero.Current.Name == mRecruitHero.Current.Name && nextHero.Current.Name == mRecruitHero.Current.Name)
		{
			return;
		}
		
		mHeroDetailView.OnDragStart (preHero, nextHero);
	}

	/// <summary>
	/// Dragging left pages forward and dragging right pages back. The view's hero position is reset
	/// afterwards in both cases.
	/// </summary>
	private void _OnDragOutHero(GameObject btn)
	{
		if(mHeroDetailView.IsDragLeft)
		{
			ShowNextHeroDelegate(null);
		}
		else
		{
			ShowPreHeroDelegate(null);
		}
			
		mHeroDetailView.RestHeroPosition();
	}
	
	/// <summary>
	/// Steps one entry forward and wraps from the last entry to 0. If the next entry is
	/// unrecruited, it scans forward for the first entry that is recruited or has fragments in
	/// inventory. If none is found, it falls back to 0. Example: [R, U no frags, U with frags] from
	/// 0: index 1 fails, index 2 has fragments, so the result is 2.
	/// </summary>
	private RecruitHero GetNextHero()
	{
		int indx = IndexOfRecruitHero(mRecruitHero);
		if (indx < 0)
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010103, mRecruitHero.Current.Name), null, false);
			return null;
		}
		
		indx += 1;
		if (indx >= mRankedHeroList.Count)
		{ // 最后一个被选中，跳到头部
			// After wrapping, entry 0 is returned without checking its recruit or fragment state.
			indx = 0;
		}
		else
		{
			if (!mRankedHeroList[indx].IsRecruit)
			{ // 未解锁
				Goods goods = null;
				for (int i = indx; i < mRankedHeroList.Count; i++)
				{ // 搜索从第indx+1个开始后面的未解锁英雄是否有碎片，有则停留在该碎片英雄
					goods = PlayerPrefsBridge.Instance.GetGoodsById(mRankedHeroList[i].Current.FragmentIdx);
					if (mRankedHeroList[i].IsRecruit || goods != null)
					{
						indx = i;
						break;
					}
					else
					{ // 后面的未解锁英雄都没有，则停回头部
						indx = 0;
					}
				}
			}
		}
		
		return mRankedHeroList[indx];
	}
	
	// 获取前一个碎片
	private RecruitHero GetPreHero()
	{
		int indx = IndexOfRecruitHero(mRecruitHero);
		if (indx < 0)
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010103, mRecruitHero.Current.Name), null, false);
			return null;
		}

		indx -= 1;
		if (indx < 0 || !mRecruitHero.IsRecruit)
		{ // 第一个被选中或者当前是未解锁状态，则往前查找
			WelbeDex.Classes.DataDesc.DescObject goods = null;
			
			int endIndx = indx < 0 ? mRankedHeroList.Count - 1 : indx;
			for (int i = endIndx; i >= 0; i--)
			{ // 从尾部往前找第一个有碎片的停留在该英雄上
				goods = PlayerPrefsBridge.Instance.GetGoodsById(mRankedHeroList[i].Current.FragmentIdx);
				if (mRankedHeroList[i].IsRecruit || goods != null)
				{
					indx = i;
					break;
				}
			}
		}
		
		return mRankedHeroList[indx];
	}
	
	// 碎片详细页下一个
	private void ShowNextHeroDelegate(GameObject btn)
	{
		OnChangeHero(GetNextHero());
	}
	
	// 碎片详细页上一个
	private void ShowPreHeroDelegate(GameObject btn)
	{
		OnChangeHero(GetPreHero());
	}
	
	/// <summary>
	/// Compares by reference and ignores null, so a failed lookup leaves the current hero and
	/// panels unchanged.
	/// </summary>
	private void OnChangeHero(RecruitHero hero)
	{
		if (hero != null && mRecruitHero != hero)
		{
			mRecruitHero = hero;
			mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));			
		}
	}
	
	/// <summary>
	/// Uses the first quality-up goods of the hero and splits its AcquireUiPath on '|'. One segment
	/// opens the conversation screen; more segments move the model to the origin and open the goods
	/// guide with the fragment count. Example: "A" gives length 1 and the conversation; "A|B" gives
	/// the guide.
	/// </summary>
	public void RecruitGuideDelegate(GameObject btn)
	{	
		string[] pathString = null;
		WelbeDex.Classes.DataDesc.Serialize.Item item = (WelbeDex.Classes.DataDesc.Serialize.Item)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(mRecruitHero.Current.UpQualityGoods1[0]);
		
		if (item == null)
		{
			TLog.Error ("未找到英雄{0}的好感度", mRecruitHero.Current.Idx);
			return;
		}
		pathString = item.AcquireUiPath.Split(new char[] { '|' });
		if(pathString!=null && pathString.Length<=1)
		{
			OnHeroConversineDelegate(btn);
		}
		else
		{
			SetModlePosition(Vector3.zero);
			mGameApp.ShowGoodsGuideInfo (mRecruitHero.Current, mRecruitHero.SuipainNum, 0, null);
		}
	}
	/// <summary>
	/// The three card slots must total exactly 5. Example: [3, 1, 1] is sent, [3, 1, 2] is logged
	/// and dropped. The position sent is the hero's index among owned heroes. The buttons are shown
	/// again before validation, in either case.
	/// </summary>
	private void _OnConfirmCardAllocationDelegate(GameObject btn)
	{
		mHeroDetailView.ShowAllBtn(); 
		
		int[] newCardNum = mHeroDetailView.HeroSkillPool;
		if ((newCardNum[0] + newCardNum[1] + newCardNum[2]) != 5)
		{
			TLog.Error("卡牌总数不对，调整无效 newCardNum[0] = {0} newCardNum[1] = {1} newCardNum[2] = {2}",newCardNum);
			return;
		}
		else
		{
    		int pos = PlayerPrefsBridge.Instance.IndexOfHero(mRecruitHero.Current.Idx);
    		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetSkillCard(pos,newCardNum));
		}
	}
	
	/// <summary>
	/// Re-reads the hero at mRecruitHero.Pos from local player data and redraws every detail panel
	/// with it.
	/// </summary>
	private void S2C_SetSkillCard(BinaryReader ios)
	{
			NetPacket.SetSkillCard msg = ProtocolBridge.Instance.SetSkillCard(ios);
			
			mRecruitHero.Current = PlayerPrefsBridge.Instance.GetHeroByPos(mRecruitHero.Pos);
			mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));
	}
	
	
	/// <summary>
	/// Sends the selected hero's Idx as the compound target. The collider is switched off in
	/// S2C_CompoundHero.
	/// </summary>
	private void _OnCompoundHeroClickDelegate(GameObject btn)
	{
		int figureIdx = mRecruitHero.Current.Idx;

    	NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.CompoundHero(figureIdx));
    	GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	// 解锁成功
	public void S2C_CompoundHero(BinaryReader ios)
	{
			NetPacket.CompoundHero msg = ProtocolBridge.Instance.CompoundHero(ios);
			
			GUIBridge.Instance.SetMsgColliderState(false, 2f);
			Hero hero = PlayerPrefsBridge.Instance.GetHeroById(msg.HeroIdx);
    		mRecruitHero.Current = hero;
    		mRecruitHero.IsRecruit = true;
			
			if ((int)hero.HeroRarity >= 1)
			{
				hero.Init();
			}
			
			if (mHeroModelParent != null)
			{
				mHeroModelParent.SetActive(false);
			}
			mHeroDetailView.ShowRecruit(mRecruitHero.Current, new UIEventListener.VoidDelegate( _RecruitHeroUI));
			
			mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Achievement, true);
	}
	/// <summary>
	/// Closes the recruit screen, redraws details with the recruited flag forced true and shows the
	/// model again. OnSelectHero does nothing if the Hero tab is already active.
	/// </summary>
	private void _OnCompleteRecruitHero(GameObject btn)
	{
			
			if (mRecruitHeroUI != null)
			{
				mRecruitHeroUI.CloseUI(0);
				mRecruitHeroUI = null;
			}
			mHeroDetailView.SetShowHeroState(true, true);

			mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, true, new RefeshModel(RefeshHeroModel));
			mHeroDetailView.SetAttributPanelState(true);
			//解锁完成后跳转界面到英雄页面
			OnSelectHero(null);
			if (mHeroModelParent != null)
			{
				mHeroModelParent.SetActive(true);
			}
	}

	/// <summary>
	/// The recruit screen's completion callback is _OnCompleteRecruitHero, which restores the
	/// detail view.
	/// </summary>
	private void _RecruitHeroUI(GameObject btn)
	{
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RecruitHero, GUIBridge.UI_Root);
		if (go != null)
		{
			mRecruitHeroUI = go.AddComponent<UI_RecruitHero_Logic>();
			mRecruitHeroUI.OpenUI(mRecruitHero.Current, false, new UIEventListener.VoidDelegate(_OnCompleteRecruitHero), null, false, 0);
		}
	}

	// 喂食培养消息回馈
	public void SC_IncreaseHeroExp(BinaryReader ios)
	{
			NetPacket.IncreaseHeroExp msg = ProtocolBridge.Instance.IncreaseHeroExp(ios);
			
			GUIBridge.Instance.SetMsgColliderState(false, 2f);
			
			Hero mLvUpHero = PlayerPrefsBridge.Instance.GetHeroById(msg.HeroIdx);
			mRecruitHero.Current = mLvUpHero;
			
			Hero oldHero = mHeroLvUpView.DevelopHero;
			int lastLevel= oldHero.Level;
			
			// 记录
			int heroPos = PlayerPrefsBridge.Instance.IndexOfHero(mLvUpHero.Idx);
			GUIBridge.Instance.AddLvUpHero(mLvUpHero, heroPos, lastLevel, mLvUpHero.Level);
			
			// 升级动效
			StartCoroutine(mHeroLvUpView._LvUpAnimation(msg.HeroIdx, new UIEventListener.VoidDelegate(_OnShowFreeCard)));
			mHeroLvUpView.RefreshFoodList();
			mGameApp.CheckInfoTipsByType(GameApp.RedStateType.DailyTask, true);
			mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Achievement, true);
	}
	// 放开卡牌使用配置权限
	private void _OnShowFreeCard(GameObject btn)
	{	
		if (mHeroLvUpView == null)
		{
			return;
		}

		int heroPos = PlayerPrefsBridge.Instance.IndexOfHero(mRecruitHero.Current.Idx);
		List<GUIBridge.ReleaseCardType> unlockCard = GUIBridge.Instance.GetLvUpHero(heroPos);
		if (unlockCard != null && unlockCard.Count > 0)
		{
			String lvUpDes = LTLocalization.Get (920600020, mRecruitHero.Current.Level);
			mHeroLvUpView.ShowUnlockSkillCardTips(lvUpDes, unlockCard);
			GUIBridge.Instance.RemovedLvUpHero(heroPos);
			
			// 记录解锁卡牌
			int[] newCardNum = mRecruitHero.Current.SkillCardPool;
			for (int i = 0; i < unlockCard.Count; i++)
			{
				if (unlockCard[i] == GUIBridge.ReleaseCardType.Pos1_0 || unlockCard[i] == GUIBridge.ReleaseCardType.Pos1_1)
				{
					newCardNum[1]++;
					newCardNum[0]--;
				}
				else if (unlockCard[i] == GUIBridge.ReleaseCardType.Pos2_0 || unlockCard[i] == GUIBridge.ReleaseCardType.Pos2_1)
				{
					newCardNum[2]++;
					newCardNum[0]--;
				}
			}
			if ((newCardNum[0] + newCardNum[1] + newCardNum[2]) != 5)
			{
				TLog.Error("卡牌总数不对，调整无效 newCardNum[0] = {0} newCardNum[1] = {1} newCardNum[2] = {2}",newCardNum);
				return;
			}
			NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetSkillCard(heroPos,newCardNum));
		}
	}
	
	// 进入装备界面
	private void _OnHeroEquipDelegate(GameObject obj)
	{
		mHeroDetailView.HideUI();
		
		if (mEquipView == null)
		{
			GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Equipment, GUIBridge.UI_Root);
			if (go != null)
			{
				mEquipView = go.AddComponent<UI_HeroEquip_Logic>();
				mEquipView.OpenUI(new UIEventListener.VoidDelegate(_OnClosedEquipDelegate), new UIEventListener.VoidDelegate(_OnEquipToHeroDelegate), new UIEventListener.VoidDelegate(_OnTakeOffEquipment), new UIEventListener.VoidDelegate(_EquipLevelUpDelegate));
			}
		}
		else
		{
			mEquipView.ShowUI(false);
		}
		
		int crystalNum  = PlayerPrefsBridge.Instance.Crystal;
		int[] unequipped = PlayerPrefsBridge.Instance.UnEquipedPos;
		int[] equipped   = mRecruitHero.Current.EquipmentList;
		mEquipView.RefreshUI(crystalNum, unequipped, equipped,new SetHeroModelPosition(SetModlePosition));

		GUIBridge.Instance.TopController.MyVeiw.ShowUI ();
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		
	}

	// 关闭装备界面
	public void _OnClosedEquipDelegate(GameObject obj)
	{
		if (mEquipView != null)
		{
			mEquipView.HideUI(false);
		}
		if (mHeroDetailView != null)
		{
			mHeroDetailView.ShowUI();
			
			RefeshRankedHeroList(mRecruitHero.Current);
			mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));
		}
		
		GUIBridge.Instance.TopController.MyVeiw.HideUI ();
		
	}
	// 穿戴装备
	private void _OnEquipToHeroDelegate(GameObject btn)
	{
		WelbeDex.Classes.DataDesc.Serialize.Equipment UpEquipment = mEquipView.ChooseEquip.EquipData;
		
		int hPos     = mRecruitHero.Pos;
		int[] equipEid = new int[mRecruitHero.Current.EquipmentList.Length];
		mRecruitHero.Current.EquipmentList.CopyTo(equipEid, 0);
		equipEid[(int)UpEquipment.PartType] = UpEquipment.Eid;
		


		C2S_UpdateEquipmentMessage(UpdateEquipmentType.EquipmentOnOrOff,hPos,equipEid);
		
	}
	
	// 脱下装备
	private void _OnTakeOffEquipment(GameObject btn)
	{
		
		WelbeDex.Classes.DataDesc.Serialize.Equipment DownEquipment = mEquipView.ChooseEquip.EquipData;
		
		int hPos     = mRecruitHero.Pos;
		int[] equipEid = new int[mRecruitHero.Current.EquipmentList.Length];
		mRecruitHero.Current.EquipmentList.CopyTo(equipEid, 0);
		equipEid[(int)DownEquipment.PartType] = -1;

		
		C2S_UpdateEquipmentMessage(UpdateEquipmentType.EquipmentOnOrOff,hPos,equipEid);
	}
	
	/// <summary>
	/// Remembers the chosen element for the reply. If both views are open, the smithing view's
	/// equipment is used, since it is assigned last. The hero position is sent only when the item
	/// is in use; otherwise -1 makes the reply skip the hero refresh.
	/// </summary>
	private void _EquipLevelUpDelegate(GameObject obj)
	{
		
		if(mEquipView != null)
		{
			mChooseEquip = mEquipView.ChooseEquip;
		}
		else if(mEquipSmithingView != null)
		{
			mChooseEquip = mEquipSmithingView.ChooseEquip;
		}
		
		Equipment UpEquipment = null;
		if(mEquipView != null)
		{
			UpEquipment = mEquipView.ChooseEquip.EquipData;
		}
				
		if(mEquipSmithingView != null)
		{
			UpEquipment = mEquipSmithingView.ChooseEquip.EquipData;
		}
		if(UpEquipment != null)
		{
			
			int heroPos     = -1;
			if(UpEquipment.IsUse)
			{
				heroPos     = mRecruitHero.Pos;
			}

			int[] equipEid = new int[1];
			equipEid[0] = UpEquipment.Eid;

			C2S_UpdateEquipmentMessage(UpdateEquipmentType.UpEquipment,heroPos,equipEid);
		}
			
	}

	/// <summary>
	/// Reads the fragment count shown by whichever view is an ancestor of the button, with smithing
	/// winning if both are. A label that fails to parse leaves 0. The count is shown as "+n" on the
	/// warning, and confirming runs _UnpackEquipmentDelegate.
	/// </summary>
	private void _UnpackWarningDelegate(GameObject btn)
	{
		int resonanceFragment = 0;
		UI_HeroEquip_Detail_View heroEquipDetail = NGUITools.FindInParents<UI_HeroEquip_Detail_View>(btn);
		UI_EquipSmithing_Disassembled_View equipSmithing = NGUITools.FindInParents<UI_EquipSmithing_Disassembled_View>(btn);

		if(heroEquipDetail != null)
		{
			int.TryParse(heroEquipDetail.OutCost.text,out resonanceFragment);
		}
		if(equipSmithing != null)
		{
			int.TryParse(equipSmithing.ConfirmNum.text, out resonanceFragment);
		}
		string title = LTLocalization.Get(920510052);
		// The middle line is wrapped in a colour tag and its closing [-].
		string content = LTLocalization.Get(920510053) + "\r\n[F3DD02]" + LTLocalization.Get(920510054) + "[-]";
		string confirmText = LTLocalization.Get(920510046);
		string cancelText = LTLocalization.Get (920370107);

		GUIBridge.Instance.ShowWarningTips(
			title,content,confirmText ,cancelText,
			new UIEventListener.VoidDelegate(_UnpackEquipmentDelegate),
			new UIEventListener.VoidDelegate(GUIBridge.Instance._OnCloseWarningTipsDelegate),
		                                  "zhuangbeisuipian","+" + resonanceFragment);
	}

	/// <summary>
	/// Unpacking only works from the smithing view and always sends hero position -1.
	/// </summary>
	private void _UnpackEquipmentDelegate(GameObject obj)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
		if(mEquipSmithingView != null)
		{
			int[] unpackEid = mEquipSmithingView.ChooseEquips;
			if(unpackEid != null)
			{
				C2S_UpdateEquipmentMessage(UpdateEquipmentType.UnpackEquipment,-1,unpackEid);
			}
			else
			{
				TLog.Trace("未选择任何装备！");
			}
			
		}

	}
	
	
	//装备相关操作
	public enum UpdateEquipmentType{
		EquipmentOnOrOff,//装备上和拖下
		UpEquipment,//装备升级
		UnpackEquipment,//解包


	}
	
	
	/// <summary>
	/// Every equipment request goes through here and switches the collider on.
	/// S2C_UpdateEquipmentMessage switches it off.
	/// </summary>
	private void C2S_UpdateEquipmentMessage(UpdateEquipmentType type,int heropos,int[] equipEid)
	{
		TLog.Trace("发送装备更新消息","UpdateEquipmentType:{0}",type);
		int mType = (int)type;
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.UpdateEquipmentMessage(equipEid,mType,heropos));
		GUIBridge.Instance.SetMsgColliderState(true, 2f);				
	}
	
	/// <summary>
	/// Plays the effect for the action, then reloads the selected hero when the reply's position
	/// matches it; a mismatch is only logged. The equipment view is redrawn, and after an upgrade
	/// it and the smithing view click the remembered element again. Redrawing the equipment view
	/// reads mRecruitHero.Current.
	/// </summary>
	private void S2C_UpdateEquipmentMessage(BinaryReader ios)
	{
			NetPacket.UpdateEquipmentMessage msg = ProtocolBridge.Instance.UpdateEquipmentMessage(ios);
			
			GUIBridge.Instance.SetMsgColliderState(false, 2f);
			
			UpdateEquipmentType type = (UpdateEquipmentType)msg.Action;
			
			switch(type)
			{
				case UpdateEquipmentType.EquipmentOnOrOff:
					if(mEquipView != null)
					{
						mEquipView.SetChangeEquipEffect(true);
					}
					
					break;
				case UpdateEquipmentType.UpEquipment:
					if(mEquipView != null)
					{
						mEquipView.SetChangeEquipEffect(false);
					}		
					if(mEquipSmithingView != null)
					{
						mEquipSmithingView.SetEquipEffect();
						
					}
					
					break;
			    case UpdateEquipmentType.UnpackEquipment:
					GUIBridge.Instance.ShowRewardTips(msg.S_GoodsInfo,null);

					break;
			

			}
			
			
			
			if(msg.HeroPos >= 0)
			{
				if(mRecruitHero != null)
				{
					if(msg.HeroPos == mRecruitHero.Pos)
					{
						mRecruitHero.Current = PlayerPrefsBridge.Instance.GetHeroByPos(msg.HeroPos);
					}
					else
					{
						TLog.Error("当前操作英雄pos与服务器不符！","pos:{0},msg.HeroPos:{1}",mRecruitHero.Pos,msg.HeroPos);
					}
				}
			}
		
			if (mEquipView != null)
			{
				mEquipView.RefreshUI(PlayerPrefsBridge.Instance.Crystal, PlayerPrefsBridge.Instance.UnEquipedPos, mRecruitHero.Current.EquipmentList,new SetHeroModelPosition( SetModlePosition));
				if (type == UpdateEquipmentType.UpEquipment)
				{
					mEquipView._OnClickEquip(mChooseEquip.gameObject);
				}
			}
			if (mEquipSmithingView != null)
			{
				mEquipSmithingView._OnClickGemQuit(null);
				if (type == UpdateEquipmentType.UpEquipment)
				{
					mEquipSmithingView._OnClickEquip(mChooseEquip.gameObject);
				}
			}
			GUIBridge.Instance.TopController.UpdatePlayerInfo();
	}
	
	
	/// <summary>
	/// The collider switched on here is switched off in S2C_OpenEquipmentChest.
	/// </summary>
	private void C2S_OpenEquipmentChest(int idx)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.OpenEquipmentChest(idx));
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
		TLog.Trace ("发送鉴定矿石消息");
	}
	
	/// <summary>
	/// Hands the chest from the reply to the smithing view, which must still be open.
	/// </summary>
	private void S2C_OpenEquipmentChest(BinaryReader ios)
	{
			NetPacket.OpenEquipmentChest msg = ProtocolBridge.Instance.OpenEquipmentChest(ios);

			GUIBridge.Instance.SetMsgColliderState(false, 2f);

			TLog.Trace ("鉴定矿石返回消息");
			mEquipSmithingView._OnClickGem(msg.S_Chest);
	}
	
	/// <summary>
	/// Opens smithing without the roster. mGameApp is set only if InitHeroTrainingUI has not
	/// already set it. The lobby UI is hidden and the view is filled with crystals, unequipped
	/// positions and gem chest ids.
	/// </summary>
	public void OpenEquipSmithing(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("OpenSmithy", string.Empty));

		if (mGameApp == null)
		{
			mGameApp = app;
		}
		mGameApp.HideLobbyUI();
		
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipSmithing, GUIBridge.UI_Root);
		if (go != null)
		{
			mEquipSmithingView = go.AddComponent<UI_EquipSmithing_Logic>();
			
			//刷新UI
			mEquipSmithingView.OpenUI(onClosedDelegate,new UIEventListener.VoidDelegate(this._UnpackWarningDelegate), new UIEventListener.VoidDelegate(_EquipLevelUpDelegate), new UIEventListener.VoidDelegate(_OnAuthenticateGem),null);
		}
		int crystalNum  = PlayerPrefsBridge.Instance.Crystal;
		int[] unequipped = PlayerPrefsBridge.Instance.UnEquipedPos;
		int[] gemChestIdxs = PlayerPrefsBridge.Instance.GetAllGemChestIdx;
		mEquipSmithingView.RefreshUI(crystalNum, unequipped, gemChestIdxs);
		
	}
	
	public void _OnClosedSmithingDelegate(GameObject obj)
	{
		if (mEquipSmithingView != null)
		{
			mEquipSmithingView.CloseUI();
			mEquipSmithingView = null;
		}
	}

	/// <summary>
	/// The gem is taken from the equipment element that is an ancestor of the clicked button.
	/// </summary>
	private void _OnAuthenticateGem(GameObject btn)
	{
		
		UI_Equip_Element equipElement = NGUITools.FindInParents<UI_Equip_Element>(btn);
		if(equipElement != null && equipElement.GemData != null)
		{
			C2S_OpenEquipmentChest(equipElement.GemData.Idx);
		}
		else
		{
			TLog.Trace("鉴定宝石失败，没有找到对应的宝石数据");
		}
	}
	
	#region 英雄隐私界面
	
	/// <summary>
	/// Refused with a tip until the conversation feature is unlocked. If a quality-up view is open,
	/// it is closed and the model shown; otherwise details are hidden. The conversation view gets
	/// SendConversineResult for reporting results.
	/// </summary>
	public void OnHeroConversineDelegate(GameObject btn)
	{
		if(!GameApp.JudgeFunctionUnlock(GameApp.LobbyFunction.Conversine))
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010121, mGameApp.HeirloomTipList[GameApp.LobbyFunction.Conversine]), null, false);
			return;
		}

		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroConversine, GUIBridge.UI_Root);
		if (go != null)
		{
			mHeroConversineView = go.AddComponent<UI_HeroConversine_Logic>();

			mGameApp.OnCloseGetTips(null);
			if (mHeroQualityUpView != null)
			{
				mHeroQualityUpView.CloseUI(0);
				mHeroQualityUpView = null;
				if (mHeroModelParent != null)
				{
					mHeroModelParent.SetActive(true);
				}
			}
			else if (mHeroDetailView != null)
			{
				mHeroDetailView.HideUI();
			}
			mHeroConversineView.OpenUI(mRecruitHero.Current,
			                           new UIEventListener.VoidDelegate(_OnQuitHeroConversineDelegate),
			                  new UIEventListener.VoidDelegate(_OnReplayDelegate),
			                  new UIEventListener.VoidDelegate(_OnClidkBegine),
			                  new SendConversineResultDelegate(SendConversineResult),
			                  new UIEventListener.VoidDelegate(_OnShowNeed),
			                  mGameApp);
			
			GUIBridge.Instance.CloseSystemTips();
		}
		
	}
	
	//继续交谈
	private void _OnReplayDelegate(GameObject go)
	{
		mHeroConversineView.BackToReadyConversineView();
	}	
	
	/// <summary>
	/// Opens the goods guide for the clicked goods, with owned count 0 when it is not in inventory.
	/// </summary>
	private void _OnShowNeed(GameObject btn)
	{
		UI_Goods_Element element = btn.GetComponent<UI_Goods_Element>();
		if(element != null)
		{
		Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(element.GoodsInfo.Idx);				
			mGameApp.ShowGoodsGuideInfo(null, goods == null ? 0 : goods.Count, element.GoodsInfo.Idx, null);
		}
	}

	/// <summary>
	/// Recomputes the fragment count from inventory (0 when absent) and redraws details, then
	/// closes the conversation view.
	/// </summary>
	private void _OnQuitHeroConversineDelegate(GameObject btn)
	{
		if (mHeroDetailView != null)
		{
			GUIBridge.Instance.CloseSystemTips();
			mHeroDetailView.ShowUI();
			if (mRecruitHero != null)
			{
				Goods tempGoods = PlayerPrefsBridge.Instance.GetGoodsById(mRecruitHero.Current.FragmentIdx);
				if (tempGoods != null)
				{
					mRecruitHero.SuipainNum = tempGoods.Count;
				}
				else
				{
					mRecruitHero.SuipainNum = 0;
				}
				
				mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));
			}
		}
		else
		{
			TLog.Error ("出錯！UI_HeroDetailView已经被销毁");
		}
		if (mHeroConversineView != null)
		{
			mHeroConversineView.ClosedUI(0);
			mHeroConversineView = null;
		}
	}
	
	// 开始
	private void _OnClidkBegine(GameObject btn)
	{
		Goods goods = null;
		
		goods = PlayerPrefsBridge.Instance.GetGoodsById(mRecruitHero.Current.TalkGoods[0]);
		
		if(goods == null||goods.Count<mRecruitHero.Current.TalkGoods[1])
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (920620030), null, false);
			return;
		}
		
		mHeroConversineView.OnClickBegin();
	}
	
	public void SendConversineResult(int heroid,int stateid)
	{
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.HeroChatResult(heroid, stateid));
    	GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	
	/// <summary>
	/// The favor change and end sequence run only while the conversation view is still open.
	/// </summary>
	private void S2C_HeroChatResult(BinaryReader ios)
	{
			GUIBridge.Instance.SetMsgColliderState(false, 2f);
			NetPacket.HeroChatResult msg = ProtocolBridge.Instance.HeroChatResult(ios);

			if(mHeroConversineView != null)
			{
				mHeroConversineView.FavorDegreeChange(true, msg.S_AddAmount);
				StartCoroutine(mHeroConversineView.ProcessEnd());
			}
			mGameApp.CheckInfoTipsByType(GameApp.RedStateType.DailyTask, true);
	}
	
	#endregion
	
	
	#region 英雄星运界面
	
	// 进入英雄星运界面
	public void OnHeroDestinyDelegate(GameObject btn)
	{
		if (mHeroDestinyView != null)
		{
			TLog.Error ("新的请求，上个mHeroDestinyView还未销毁");
			return;
		}
		
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	
	private void S2C_LuckHeroInfo(BinaryReader ios)
	{
			

	}
	
	// 关闭英雄星运界面
	private void _OnQuitHeroDestinyDelegate(GameObject btn)
	{
		if (mHeroDetailView != null)
		{
			if (mHeroDestinyView.DestinyPanelActiveState)
			{
				mHeroDestinyView.ActiveHeroPanel();
				mHeroDestinyView.DeactiveDestinyPanel();
				mHeroDestinyView.HideChangePageBg();
				GUIBridge.Instance.TopController.MyVeiw.HideUI();
			}
			else
			{
				// 销毁界面
				mHeroDestinyView.ClosedUI(0);
				mHeroDestinyView = null;
				GUIBridge.Instance.CloseSystemTips();
				// 显示英雄详细
				mHeroDetailView.ShowUI();
				mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit,new RefeshModel( RefeshHeroModel));
				GUIBridge.Instance.TopController.MyVeiw.ShowUI ();
			}
		}
		else
		{
			mHeroDestinyView.ClosedUI(0);
			mHeroDestinyView = null;
			mGameApp.OnQuitHeroDestiny();
		}
	}
	
	// 进入星盘界面
	private void _OnInStarPanlDelegate(GameObject btn)
	{
		mHeroDestinyView.DeactiveHeroPanel();
		mHeroDestinyView.ActiveDestinyPanel();
		
		mHeroDestinyView.SetStarPanelValue();
		
		GUIBridge.Instance.TopController.MyVeiw.ShowUI ();
		
		Transform tempParent = null;
		tempParent = mHeroDestinyView.DestinyPanelTransform.Find ("Fx_ui_hex_meteor");
		if (tempParent == null)
		{
			tempParent = GUIBridge.Instance.CreatEffect("Fx_ui_hex_meteor").transform;
			if (tempParent != null)
			{
				tempParent.SetParent (mHeroDestinyView.DestinyPanelTransform);
				tempParent.localPosition = Vector3.zero;
				tempParent.localScale = Vector3.one;
				tempParent.name = "Fx_ui_hex_meteor";
			}
		}
		
		UI_HeroDestiny_Element temp = null;
		for (int i=0;i < mHeroDestinyView.AllStarPanel.Length;i++)
		{
			temp = mHeroDestinyView.AllStarPanel[i].GetComponent<UI_HeroDestiny_Element>();
			tempParent = mHeroDestinyView.DestinyPanelTransform.Find ("Fx_"+temp.Pos.x+"_"+temp.Pos.y);
			if (tempParent == null)
			{
				tempParent = GUIBridge.Instance.CreatEffect("Fx_ui_hex_glow").transform;
				if (tempParent != null)
				{
					tempParent.gameObject.SetActive (false);
					tempParent.SetParent (mHeroDestinyView.DestinyPanelTransform);
					tempParent.localScale = Vector3.one;
					tempParent.name = "Fx_"+temp.Pos.x+"_"+temp.Pos.y;
					StartCoroutine(StartShine(tempParent.gameObject,mHeroDestinyView.AllStarPanel[i]));
				}
			}
		}
		
	}
	
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so the delay is 0 to 19 seconds. The glow is
	/// shown only if the destiny view and the object still exist.
	/// </summary>
	private IEnumerator StartShine(GameObject obj,UISprite target)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0,20));
		if (mHeroDestinyView != null && obj != null)
		{
			obj.SetActive (true);
			if (target != null)
			{
				obj.transform.position = target.transform.position;
			}
		}
	}
	
	// 拖动星运到星盘上
	public void _OnDragOver(int pos, int luckidx)
	{
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	private void S2C_AddLuckHero(BinaryReader ios)
	{
	}
	
	// 拖动离开星盘
	public void _OnDrapOut(int pos)
	{
		GUIBridge.Instance.SetMsgColliderState(true, 2f);
	}
	
	private void S2C_RemoveLuckHero(BinaryReader ios)
	{

	}
	
	/// <summary>
	/// The button's object name must be a numeric goods id, because int.Parse throws otherwise.
	/// </summary>
	public void _OnGuideToPathDelegate(GameObject obj)
	{
		int goodsIdx = int.Parse (obj.name);
		mGameApp.ShowGoodsGuideInfo(null, 0, goodsIdx, null);
	}
	
	#endregion

	//培养英雄
	private void _OnHeroLvUpDelegate(GameObject btn)
	{
		if (!GameApp.JudgeFunctionUnlock(GameApp.LobbyFunction.HeroLvUp))
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010135, mGameApp.HeirloomTipList[GameApp.LobbyFunction.HeroLvUp]), null, false);
			return;
		}
		else
		{
			if (mRecruitHero.Current.Level >= mRecruitHero.Current.MaxLevel)
			{
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010136), null, false);
				return;
			}
			else
			{
				GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroLvUp, GUIBridge.UI_Root);
				if (go != null)
				{
					mHeroDetailView.HideUI();
					mHeroLvUpView = go.AddComponent<UI_HeroLvUp_Logic>();
					mHeroLvUpView.OpenUI(mRecruitHero.Current,
					                     new UIEventListener.VoidDelegate(_OnConfirmLevelUpDelegate),
					                     new UIEventListener.VoidDelegate(_OnClosedHeroLvUpDelegate), new SetHeroModelPosition(SetModlePosition));
				bool kitchenFree = isKitchenFree();
				bool kitchenNews = isKitchenNews(kitchenFree);

				mHeroLvUpView.SetKitchenBtn(kitchenFree,kitchenNews, new UIEventListener.VoidDelegate(mGameApp.OnKitchenDelegate));
					GUIBridge.Instance.CloseSystemTips();
				}
			}
		}
	}
	
	/// <summary>
	/// The kitchen counts as free when it appears in the unlocked function list.
	/// </summary>
	private bool isKitchenFree()
	{
		List<GameApp.LobbyFunction> freeFunc = mGameApp.GetUnlockFuncList();
		if (freeFunc != null && freeFunc.Count > 0)
		{
			for (int i = 0; i < freeFunc.Count; i++)
			{
				if (freeFunc[i] == GameApp.LobbyFunction.Kitchen)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True when the kitchen is free and a kitchen notification has a positive end time earlier
	/// than server time.
	/// </summary>
	private bool isKitchenNews(bool isFree)
	{
		if (!isFree)
		{
			return false;
		}
		
		List<WelbeDex.Classes.DataDesc.Notification> nList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Kitchen);
		if (nList != null && nList.Count > 0)
		{
			for (int i = 0; i < nList.Count; i++)
			{	
				KitchenBotting kitchen = (KitchenBotting)nList[i];
				if (kitchen.EndTime > 0 && kitchen.EndTime < GameClient.ServerTime)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Closes level-up and pushes the levelled hero into the list and panels.
	/// </summary>
	private void _OnClosedHeroLvUpDelegate(GameObject btn)
	{
		mHeroLvUpView.ClosedUI (0);
		mHeroLvUpView = null;
		
		RefeshRankedHeroList(mRecruitHero.Current);
		mHeroDetailView.ShowUI ();
		mHeroDetailView.RefeshAllPanel (mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));

		GUIBridge.Instance.CloseSystemTips();
	}
	
	/// <summary>
	/// Orders foods by ascending Exp. Equal Exp returns 1, so 0 is never returned. Example: Exp 50
	/// against 80 gives -1.
	/// </summary>
	public static int CompareFood(Item food1, Item food2)
	{
		if (food1.Exp >= food2.Exp)
		{
			return 1;
		}
		
		return -1;
	}
	
	#region 英雄进阶
	
	/// <summary>
	/// SpriteQuality 4 or above is refused. The model is hidden before opening. A pending
	/// quality-up task for this hero is passed if one exists, and null otherwise.
	/// </summary>
	public void _OnHeroQualityUpDelegate(GameObject btn)
	{
		//如果该英雄不能升品质
		if ((int)mRecruitHero.Current.SpriteQuality >= 4)
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get (928010027), null, false);
			return;
		}
		
		mHeroModelParent.SetActive(false);
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroQualityUp, GUIBridge.UI_Root);
		if (go != null)
		{
			if (mHeroDetailView != null)
			{
				mHeroDetailView.HideUI();
			}
			mHeroQualityUpView = go.AddComponent<UI_HeroQualityUp_InfoPage_Logic>();

			List<Notification> heroTask = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.HeroQualityUp);
			Notification task = null;
			for (int i = 0; i < heroTask.Count; i++)
			{
				if (((UpHeroBotting)heroTask[i]).CrusadeTask.HeroId == mRecruitHero.Current.Idx)
				{
					task = heroTask[i];
					break;
				}
			}
			
			mHeroQualityUpView.OpenUI(
                mRecruitHero.Current,
			    (UpHeroBotting)task,
                new UIEventListener.VoidDelegate(OnClosedHeroQualityUpDelegate),
                new UIEventListener.VoidDelegate(mHeroQualityUpUIController.OnUpgradeHeroQuality),
				new UIEventListener.VoidDelegate(RecruitGuideDelegate),
				new UIEventListener.VoidDelegate(mHeroQualityUpUIController.OnUpgradeTimeOver),
			    new UIEventListener.VoidDelegate(mHeroQualityUpUIController.OnShortenUpHeroCD),
				new UIEventListener.VoidDelegate(mHeroDetailView._OnClickSkillCardDelegate));
			GUIBridge.Instance.CloseSystemTips();
		}
	}
	
	/// <summary>
	/// Redraws details and shows the model again. The quality-up controller is told to close in
	/// every case.
	/// </summary>
	public void OnClosedHeroQualityUpDelegate(GameObject btn)
	{
		if (mHeroDetailView != null)
		{
			if (mHeroQualityUpView != null)
			{
				mHeroQualityUpView.CloseUI(0);
				mHeroQualityUpView = null;
			}
			mHeroDetailView.ShowUI();
			mHeroDetailView.RefeshAllPanel(mRecruitHero.Current, mRecruitHero.IsRecruit, new RefeshModel(RefeshHeroModel));
			mHeroModelParent.SetActive(true);
		}
		else
		{
			TLog.Error ("出错！mHeroDetailView != null");
		}
		mHeroQualityUpUIController.CloseHeroQualityUp();
	}
	/// <summary>
	/// Uses GetComponent, not AddComponent, so the full-screen logic is expected on the prefab
	/// itself.
	/// </summary>
	private void _OnHeroFullScreenDisplayDelegate(GameObject btn)
	{
		GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroFullScreenDisplay, GUIBridge.UI_Root);
		if (go != null)
		{
    		mFullScreenHeroView = go.GetComponent<UI_HeroDetail_FullScreenView>();
    		mFullScreenHeroView.OpenUI(mRecruitHero.Current, 
    			                          new UIEventListener.VoidDelegate(_OnClosedHeroFullScreenDisplayDelegate));

		}
	}
	private void _OnClosedHeroFullScreenDisplayDelegate(GameObject btn)
	{
		mFullScreenHeroView.ClosedUI(0);
		mFullScreenHeroView = null;
		mHeroDetailView.ShowUI();
		GUIBridge.Instance.CloseSystemTips();
	}
	#endregion
	
	/// <summary>
	/// Covers eight views. The smithing, batch and reward views are not counted.
	/// </summary>
	public bool IsAnyUIActive
	{
		get
		{
			return mWarriorView != null || mHeroDetailView != null || mEquipView != null || mHeroQualityUpView != null || mHeroLvUpView != null ||
				   mFullScreenHeroView != null || mHeroConversineView != null || mHeroDestinyView != null;
		}
	}

	public bool IsUIActive
	{
		get
		{
			return mWarriorView != null;
		}
	}
	
	public bool IsSmityUI
	{
		get
		{
			return mEquipSmithingView != null;
		}
	}
	
	public UI_HeroQualityUp_InfoPage_Logic HeroQualityUpView
	{
		get
		{
			return mHeroQualityUpView;
		}
	}
	
	/// <summary>
	/// Closes every roster-related view and clears the list, reward tips and batch view. The model
	/// parent is only hidden so it can be reused, while the model itself is destroyed.
	/// </summary>
	public void OnCloseHeroTrainingUI()
	{
		if (mWarriorView != null)
        {
        	mWarriorView.CloseUI();
        	mWarriorView = null;
        }
        if (mHeroDetailView != null)
        {
            mHeroDetailView.CloseUI();
			mHeroDetailView = null;
        }

		if (mEquipView != null)
		{
			mEquipView.ClosedUI (1);
			mEquipView = null;
		}
	
		if (mHeroQualityUpView != null)
		{
			mHeroQualityUpView.CloseUI(0);
			mHeroQualityUpView = null;
		}
		
		if (mHeroLvUpView != null)
		{
			mHeroLvUpView.ClosedUI(0);
			mHeroLvUpView = null;
		}

		if (mFullScreenHeroView != null)
		{
			mFullScreenHeroView.ClosedUI(0);
			mFullScreenHeroView = null;
		}

		if (mHeroConversineView != null)
		{
			mHeroConversineView.ClosedUI(0);
			mHeroConversineView = null;
		}
		
		if (mHeroDestinyView != null)
		{
			mHeroDestinyView.ClosedUI(0);
			mHeroDestinyView = null;
		}

		if (mRankedHeroList != null)
		{
			mRankedHeroList.Clear();
			mRankedHeroList = null;
		}
		
		if (mRewardTips != null)
		{
			mRewardTips.Close(null);
			mRewardTips = null;
		}
		
		if (mBatchView != null)
		{
			mBatchView.CloseUI();
			mBatchView = null;
		}       
		
		////销毁模型必须加到这里
		if (mHeroModelParent != null)
		{
			mHeroModelParent.SetActive(false);
		}
		
		if (mHeroModel != null)
		{
			Destroy(mHeroModel);
			mHeroModel = null;
		}
        
        mRecruitHero = null;
	}

	/// <summary>
	/// Also destroys the model parent, which takes its child model and lights with it.
	/// </summary>
	private void OnDestroy()
    {
		OnCloseHeroTrainingUI();
		mHeroQualityUpUIController = null;
		OnClosedDelegate = null;
		mGameApp = null;

		if (mHeroModelParent != null)
		{
			UnityEngine.Object.Destroy(mHeroModelParent);
			mHeroCamera = null;
			mLightGroup = null;
			mHeroModel = null;
			mHeroModelParent = null;
		}

	}
	
	public enum WarriorQueueType
	{
		/// <summary>
		/// Used only as the "no tab yet" value for mLastType.
		/// </summary>
		None = -1,
		Hero 	= 0,
		Idle 	= 1,
	}

	/// <summary>
	/// One roster entry: recruit state, fragment counts, source tab, position and hero data. For
	/// figures, Pos is the list index.
	/// </summary>
	public class RecruitHero
	{
		public bool IsRecruit;
		public int SuipainNum; // 拥有该英雄的碎片数量
		public int NeedNum;    // 招募需要的碎片数量
		public WarriorQueueType type;
		public int Pos; 
		public Hero Current;
	}
}
