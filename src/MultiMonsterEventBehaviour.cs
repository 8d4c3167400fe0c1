/*
 * Runs one monster encounter in a multiplayer dungeon map: it spawns the monster model and its
 * overhead UI, adds a power comparison and warning overlay for boss events, and reacts when the
 * player stands at the trigger distance. Beging registers a handler for the server's monster-event
 * packet. That packet builds the hero list and opens a pre-battle dialogue, whose EnterBattle
 * callback registers the battle-report handler and starts a two-stage camera-path move into a
 * PVEApp battle. OnBattleOver either offers a paid team revive or sends the result. The server
 * report sets mBattleResult and the reward fields, and after _OnReturnToDungeons restores the
 * scene, SettlementBattle runs the win path (chest, dialogue, treasure pieces, commit, Destroy) or
 * the loss path (guide options that set SceneBridge.FailedBattle and quit).
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 地下城怪物事件
/// </summary>
public class MultiMonsterEventBehaviour : EventBehaviour
{
	/// <summary>
	/// True while the player was at the trigger distance on the previous CheckRange pass, so
	/// entering plays the enrage animation once and leaving resets the pose once.
	/// </summary>
	private bool mInRange;					// 范围内
	/// <summary>
	/// True only when the server report value is 1; SettlementBattle reads it afterwards to choose
	/// the win or loss path.
	/// </summary>
	public bool mBattleResult;				// 战斗结果
	private TSprite mModelSprite;
	/// <summary>
	/// Created fresh by each _EnterBattle run; it holds the PVEApp and the camera path instance and
	/// is destroyed in _OnReturnToDungeons.
	/// </summary>
	public GameObject mGameRoot;			// pve根节点对象
	private GameObject mModelObj;
	public GameObject mSelectedEffect;

	/// <summary>
	/// Passed to PVEApp.InitApp; it comes from the server packet, or from the array given to
	/// EnterBattle(Hero[]).
	/// </summary>
	private Hero[] mHeroes;					// 战斗英雄列表
	private PVEApp mPveApp;

	/// <summary>
	/// Copied from the battle report and compared with the app's own count after the win dialogue
	/// to decide whether the pieces popup is needed.
	/// </summary>
	private int mCurrentTreasureNum;		// 战后寻宝碎片数
	/// <summary>
	/// Stays null when the report carries no chest, in which case ShowRewards goes directly to the
	/// win dialogue.
	/// </summary>
	private Chest mRewardChest;				// 战后奖励宝箱
	private SceneUI_Logic mSceneUI;
	private UI_SmallEvent_Logic mSmallEventView;
	private bool mIsBoss;					// boss标志
	private int mAddExp;					// 完美通关获得指挥官经验
	public GameObject mBossTipsEffect;	// boss警告效果
	private UI_AdventureTips_Logic mAdventureTipView;

	/// <summary>
	/// Red built as 216/255, 30/255, 30/255, applied as the start color of the selection effect's
	/// particles.
	/// </summary>
	public readonly Color mEventBattleColor = new Color( 216.0f / 255, 30.0f / 255, 30.0f / 255);
 
	/// <summary>
	/// Empty override, so the base Awake does not run for this behaviour; setup happens in Init.
	/// </summary>
	protected override void Awake ()
	{
	}
	
	public override void Init (int id, int gid, BaseEvent e, BaseApp baseApp)
	{
		base.Init (id, gid, e, baseApp);	
		MonsterEvent m = mEvent as MonsterEvent;
		// mEvent must be a MonsterEvent here, because the as-cast result is used without a null
		// check.
		mIsBoss = m.IsBoss; 
		// 实例化效果
		if (mIsBoss)
		{
			// Boss events start invisible with a white tint and get no selection effect;
			// CreateBoss later switches them to unopen.
			Color = Color.white;	// 不展现事件阴影	
			mEvent.State = BaseEvent.EState.invisible;
		}
		else
		{
			// Created inactive and parented to this event object; CreateMonster later moves it
			// under the spawned model.
			mSelectedEffect = GUIBridge.Instance.CreatEffect("Fx_walk_box_small");	//选择效果，进入距离内出现
			if (mSelectedEffect != null)
			{
				mSelectedEffect.transform.position = transform.position + Vector3.up * 0.01f;
				ParticleSystem p = mSelectedEffect.GetComponentInChildren<ParticleSystem>();
				p.startColor = mEventBattleColor; 
				mSelectedEffect.transform.SetParent (transform);
				mSelectedEffect.SetActive (false);
			}
		}
		mInRange = false;
	}
	
	public override void Visible()
	{	
		// The state switch and the smoke effect (destroyed after 3 seconds) happen only once, on
		// the first call that finds the event not yet unopen.
		if (mEvent.State != BaseEvent.EState.unopen)
		{
			mEvent.State = BaseEvent.EState.unopen; 
			// 烟雾动画
			GameObject effect = GUIBridge.Instance.CreatEffect("Fx_smoke_small",transform.position,Quaternion.identity, transform);
			if (effect != null)
				Destroy (effect, 3.0f);
		}
		
		// Spawning is keyed on mModelSprite, so repeat calls do not duplicate the model, and a
		// failed spawn is retried on the next call.
		if (mModelSprite == null)	// 创建对象
		{
			if (mIsBoss)
				CreateBoss();
			else
			{
				CreateMonster();
				// mSceneUI is only set when CreateMonster managed to open the scene UI, so the
				// title is skipped otherwise.
				if (mSceneUI != null)
					mSceneUI.ShowWordTitle (Event.Name, true);
			}
		}
	}
	
	private void CreateMonster()
	{
		// Spawned under this transform and turned 180 degrees about Y; the anchor search below
		// reads mModelSprite, so the prefab must carry a TSprite.
		mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject> (mEvent.ResName, transform);
		if (mModelObj == null)
		{
			LogListener.LogError(mEvent.ResName + "怪物资源未被加载到!");
			return;
		}
		mModelObj.transform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.up * 180.0f); 		// 模型保持正面朝向
		mModelSprite = mModelObj.GetComponentInChildren<TSprite>();
		if (mSelectedEffect != null)
			mSelectedEffect.transform.parent = mModelObj.transform;
		// 怪物界面
		GameObject sceneUiObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, transform);
		if (sceneUiObj != null)
		{
			sceneUiObj.transform.parent = transform;
			Vector3 aPos = transform.position;
			// Uses the first head anchor; if none is found, aPos stays at the event position, so
			// the UI sits 0.5 above the event origin instead of above the head.
			for (int i = 0; i < mModelSprite.AnchorTemplate.Length; ++ i)
			{
				if (mModelSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.head)
				{
					aPos = mModelSprite.AnchorTemplate[i].AnchorPoint.position;
					break;
				}
			}
			sceneUiObj.transform.position = aPos + Vector3.up * 0.5f;
			sceneUiObj.transform.localScale = Vector3.one;
			mSceneUI = sceneUiObj.AddComponent<SceneUI_Logic>();
		}
	}
	
	private void CreateBoss()
	{
		// Sets unopen before spawning so CheckRange's enrage condition can hold for the boss.
		mEvent.State = BaseEvent.EState.unopen;
		
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
		CreateMonster();
		// 计算玩家英雄总战力
		int[] presetQueue = PlayerPrefsBridge.Instance.MultiPresetQueue;
		Hero hero;
		int playerTotalPower = 0;
		// Adds up FightingPoint over the preset queue's first MAX_QUEUE_NUMBER slots to give the
		// player's power for the boss comparison.
		for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++ i)
		{
			// A zero id marks an empty slot, which adds no power.
			if (presetQueue[i] == 0) continue;
			hero = PlayerPrefsBridge.Instance.GetHeroById(presetQueue[i]);
			if (hero == null)
			{
				// A hero the player does not own is taken as a copy at the chapter's locked level,
				// read from column 1 of LockHero row i.
				hero = Hero.HeroFetcher.GetHeroCopy(presetQueue[i]);
				hero.Level = app.CurChapter.LockHero[i, 1];
				hero.Init(); 
			}
			if (hero != null)
			{
				hero.CalculatedProperties();
				playerTotalPower += hero.FightingPoint; 
			}
		}
		
		MonsterEvent m = (MonsterEvent)mEvent;
		if (mSceneUI != null && mModelSprite != null)
		{
			int npcLevel = 0;
			// Boss level is its own FixLevel[0] plus the chapter offset, e.g. 5 + 3 gives 8; the
			// same sum sets each monster's level below.
			npcLevel = m.FixLevel[0] + app.CurChapter.FixLevel; 
			Hero[] heros = new Hero[BattleData.MAX_QUEUE_NUMBER];
			for (int i = 0; i < heros.Length; ++ i)
			{
				if (m.MonsterGroup[i] <= 0)
				{
					heros[i] = null;
					continue;
				}
				heros[i] = Hero.HeroFetcher.GetHeroCopy(m.MonsterGroup[i]);
				if (heros[i] != null) 
				{
					heros[i].Level = m.FixLevel[i] + app.CurChapter.FixLevel; 
					heros[i].CalculatedProperties(); 
				}
			}
			// ShowBoss gets slot 0's power, or 0 when slot 0 is empty, and returns the warning
			// effect that Destroy later removes.
			if (heros[0] != null)
				mBossTipsEffect = mSceneUI.ShowBoss(npcLevel, heros[0].FightingPoint, playerTotalPower);
			else
				mBossTipsEffect = mSceneUI.ShowBoss(npcLevel, 0, playerTotalPower);
		}
		// The tips overlay locks gesture control while the camera focuses on the boss;
		// ShowBossWorning undoes both after 2 seconds.
		GameObject tipsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);
		if (tipsObj != null)
		{
			GameCamera.Instance.IfForbitGestureControl = true;
			mAdventureTipView = tipsObj.AddComponent<UI_AdventureTips_Logic>();
			mAdventureTipView.OpenUI();
			mAdventureTipView.ShowBossTips();
			
			BoxCollider c = mAdventureTipView.BossTips.GetComponent<BoxCollider>();
			if (c == null)
			{
				// Added only when the tips object has none, sized 3000 by 3000 on X and Y.
				c = mAdventureTipView.BossTips.AddComponent<BoxCollider>();
				c.size = new Vector3(3000, 3000, 0);
    		}
			if (mModelObj != null)
				GameCamera.Instance.FocusObject (mModelObj.transform.position );
   			StartCoroutine (ShowBossWorning());
		}
	}
	
	private IEnumerator ShowBossWorning()
	{
		// After the 2 second wait the camera is reset and gestures are re-enabled before the tips
		// close over 1 second.
		yield return new WaitForSeconds (2.0f);	
		GameCamera.Instance.ResetCamera ();
		GameCamera.Instance.IfForbitGestureControl = false;
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
	}
	
	public override bool Beging ()
	{
		// Only marks the event as battling and waits; the battle flow continues when the server
		// sends the monster-event packet.
		mEvent.State = BaseEvent.EState.battling; 
		NetworkApp.Instance.RegisterProtocolHandler((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsMonsterEvent, S2C_MultiDungeonsMonsterEvent);
		return true;
	}
	
	private void S2C_MultiDungeonsMonsterEvent (System.IO.BinaryReader ios)
	{
		MultiDungeonsMonsterEvent packet = ProtocolBridge.Instance.MultiDungeonsMonsterEvent(ios);
		LogListener.Log ("收到进入战斗消息MultiDungeonsMonsterEvent");
		// Hero properties come from the server's hero data, not from local player data.
		mHeroes = GUIBridge.MultiDungeonsCaculateHeroProperties(packet.S_Heros);

		// 战斗前对话
		GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, EnterBattle, false);
	}
	
	public void Enraged(Vector3 playerPos)
	{
		// Faces the dungeon controller's transform rather than the passed position, then plays
		// cheer followed by look.
		mModelObj.transform.LookAt(((MultiBaseApp)mBaseApp).Controller.transform);
		mModelSprite.AnimationPlay(Hero.AnimationName.cheer, Hero.AnimationName.look);
	}
	
	public void EnterBattle(Hero[] heros)
	{
		// Replaces the server-built hero list before continuing through the GameObject overload
		// with this object.
		mHeroes = heros;
		EnterBattle (gameObject);
	}
	
	public void EnterBattle (GameObject btn)
	{
		// The report handler is registered before the battle starts so the result sent at battle
		// end has a receiver.
		NetworkApp.Instance.RegisterProtocolHandler((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsMonsterBattleReport, S2C_MultiDungeonsMonsterBattleReport);
		GUIBridge.Instance.TopController.MyVeiw.HideUI();
		if (mBaseApp != null)
		{
			// Only runs with an app set; it turns the monster toward the player and puts the
			// controller's hero into its busy state.
			Enraged (((MultiDungeonsApp)mBaseApp).Controller.transform.position);
			((MultiDungeonsController)((MultiDungeonsApp)mBaseApp).Controller).HeroBusyState();
		}
		StartCoroutine (_EnterBattle ());
	}
	
	private IEnumerator _EnterBattle ()
	{
		// Both early exits below leave this root without a PVEApp, and the coroutine ends there.
		mGameRoot = new GameObject ("PVE Root");
		Camera mainCamera = Camera.main;
		Vector3 dungeonsCameraPos = mainCamera.transform.position;
		// The loaded template is only read for setup and is destroyed once its instance exists.
		GameObject cameraPathPrefab = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/EnterBattleCameraPath", Vector3.zero, Quaternion.identity, true); 
		if (cameraPathPrefab == null)
		{
			LogListener.LogError("EnterBattleCameraPath资源未加载到!"); 
			yield break;
		}
		
		CameraPathAnimator cameraPathAnimator = cameraPathPrefab.GetComponent<CameraPathAnimator>();
		CameraPath cameraPath = null;
		GameObject cameraPathInstance = null;
		float cameraPathTime = 0;
		// Without the app or its dungeon view the transition stops before any camera or battle
		// setup.
		if (mBaseApp == null || ((MultiDungeonsApp)mBaseApp).MultiDungeonsView == null)
			yield break;
		((MultiDungeonsApp)mBaseApp).MultiDungeonsView.HideUI (false);
		
		mPveApp = mGameRoot.AddComponent<PVEApp>();
		mPveApp.InitApp(mHeroes, this, ((MonsterEvent)mEvent).IsBoss, 0, mGameRoot, ((MultiDungeonsApp)mBaseApp).CurChapter.SpecialHaloList, 
			((MonsterEvent)mEvent).ChatDialogs, PlayerPrefsBridge.Instance.MultiPresetQueue);
		// Camera control is released and gestures and taps are locked for the whole battle; the
		// loss path or OnRewardFinishDelegate unlocks them.
		GameCamera.Instance.IfReleaseCameraControl = true;
		GameCamera.Instance.IfForbitGestureControl = true;
		GameCamera.Instance.ForbitTap = true;
		MotionBlur motionBlur = mainCamera.gameObject.GetComponent<MotionBlur>();
		motionBlur.blurAmount = 0.91f;
		motionBlur.enabled = true;
		mainCamera.transform.position = dungeonsCameraPos;
		cameraPathAnimator.animationObject = mainCamera.transform;
		
		cameraPathInstance = Instantiate(cameraPathPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// The path is centered between player and monster, e.g. controller at (0,0,0) and event at
		// (4,0,2) give (2,0,1).
		cameraPathInstance.transform.position = (((MultiDungeonsController)(((MultiDungeonsApp)mBaseApp).Controller)).transform.position + transform.position) / 2.0f;
		cameraPathInstance.transform.parent = mGameRoot.transform;
		cameraPathAnimator = cameraPathInstance.GetComponent<CameraPathAnimator>();
		cameraPath = cameraPathAnimator.cameraPath;
		cameraPathTime = cameraPath.pathLength;
		// The first path point is moved onto the camera so the move starts from the current view.
		cameraPath[0].worldPosition = mainCamera.transform.position;
		cameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.target;
		cameraPathAnimator.orientationTarget = cameraPathInstance.transform;
		Destroy(cameraPathPrefab);
		cameraPathPrefab = null;
		cameraPathAnimator.Play();
		// The first stage plays until halfway, polling once per frame end.
		while (cameraPathAnimator.isPlaying && cameraPathAnimator.percentage < 0.5f)
		{
			yield return new WaitForEndOfFrame();
		}
		cameraPathAnimator.Pause();
		cameraPathInstance.transform.position = Vector3.zero;
		// With the path at the world origin these local points are world positions for the second
		// stage.
		cameraPath[0].localPosition = new Vector3(-31.8f, 23.4f, -13.2f);
		cameraPath[1].localPosition = new Vector3(0, 10.4f, -15.44f);
		cameraPath[0].forwardControlPoint = new Vector3(-15.0f, 17.3f, -23.4f);
		cameraPath[1].forwardControlPoint = new Vector3(6.7f, 2.8f, -9.0f);
		((MultiDungeonsApp)mBaseApp).OnSwitchBattleScene(false);
		// The battle scene is switched between the two stages, then the rest of the path plays.
		cameraPathAnimator.Play();
		while (cameraPathAnimator.isPlaying)
		{
			// Blur fades by 0.003 per frame from 0.91, e.g. 0.61 after 100 frames, and can go
			// below zero on a long path.
			motionBlur.blurAmount -= 0.003f;
			yield return new WaitForEndOfFrame();
		}
		motionBlur.enabled = false;
		GUIBridge.Instance.TopController.MyVeiw.HideUI ();
		((MultiDungeonsApp)mBaseApp).HideMainScene();
		((MultiDungeonsApp)mBaseApp).CurrentBattleScene.SetActive (true);
		// Only after the path ends is the main scene hidden and the battle scene handed to PVEApp.
		mPveApp.StartBattleProcess(((MultiDungeonsApp)mBaseApp).CurrentBattleScene);
	}
	
	public void OnBattleOver(PVEApp.BattleResult result)
	{
		// A loss in a team colosseum chapter opens the paid revive prompt instead of reporting;
		// every other result is sent as its integer value.
		if (result == PVEApp.BattleResult.Lost)
		{
			MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
			if (app.CurChapter != null && app.CurChapter.Type == Chapters.ChaptersType.coloseum_team)
			{
				// 组队战斗失败时，弹出复活提示
				ShowTopController ();
				ShowReiveTips ();
				return;
			}
		}
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsMonsterBattleReport((int)result));
	}
	
	public override void _OnReturnToDungeons(bool isWin)
	{
		// Tears down the battle root first, then resets the camera to distance 13 and field of
		// view 60, targeting a helper placed at the player.
		mPveApp = null;
		Destroy(mGameRoot);
		mGameRoot = null;
		
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
		MultiDungeonsController controller = app.Controller as MultiDungeonsController;
		// 恢复相机视野
		GameCamera.Instance.IdealDistance = 13.0f;			// 摄像机距角色距离
		// Gestures and taps stay locked here; SettlementBattle's loss path or
		// OnRewardFinishDelegate on a win unlocks them.
		GameCamera.Instance.IfForbitGestureControl = true;
		GameCamera.Instance.ForbitTap = true;
		GameCamera.Instance.IfReleaseCameraControl = false;
		GameCamera.Instance.MainCamera.fieldOfView = 60.0f; 	// 摄像机视角
		GameCamera.Instance.Target = GameCamera.Instance.mTempTarget.transform;
		GameCamera.Instance.mTempTarget.transform.position = controller.transform.position;
		GameCamera.Instance.IdealPanOffset = Vector3.zero;
		GameCamera.Instance.PanOffset = Vector3.zero;

		GameCamera.Instance.ResetCamera ();
		app.CurrentBattleScene.SetActive (false);
		app.ShowMainScene ();
		controller.gameObject.SetActive (true);
		app.MultiDungeonsView.gameObject.SetActive (true);
		app.mResNode.SetActive (true);
		GUIBridge.Instance.TopController.MyVeiw.ShowUI();
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		
		// Settlement reads mBattleResult from the server report.
		SettlementBattle();
	}
	
	private void S2C_MultiDungeonsMonsterBattleReport (System.IO.BinaryReader ios)
	{
		MultiDungeonsMonsterBattleReport packet = ProtocolBridge.Instance.MultiDungeonsMonsterBattleReport(ios);
		// A report arriving with no live PVEApp is read and then ignored.
		if ( mPveApp != null )
		{
			switch (packet.Report)
			{
			// Only value 1 is a win; the reward fields are stored before BattleOver so settlement
			// can use them.
			case 1: 
				mBattleResult = true;	// 胜利
				SetBattleReward (packet);
				break;
			default:
				mBattleResult = false;
				break;
			}
			mPveApp.BattleOver(mBattleResult);
		}
	}
	
	public void ShowReiveTips ()
	{
		// The rebirth handler is registered before the prompt shows; confirm goes to C2S_Revive
		// and cancel to OnGiveUpRevive.
		NetworkApp.Instance.RegisterProtocolHandler((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsBattleRebirth, S2C_MultiDungeonsBattleRebirth);
		int cost = GameSetting.Instance.MultidungeonsBattleRebirthCost;
		GUIBridge.Instance.ShowWarningTips (LTLocalization.Get(920260002), LTLocalization.Get(920150136, new object[]{ cost}), string.Empty,
			LTLocalization.Get(920730023), LTLocalization.Get(928010015),
			C2S_Revive, OnGiveUpRevive);
	}
	
	private void OnGiveUpRevive (GameObject btn)
	{
		GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
		HideTopController (); 
		// Giving up sends report value 0 to the server.
		NetworkApp.Instance.SendMessage (ProtocolBridge.Instance.MultiDungeonsMonsterBattleReport (0));
	}
	
	private void C2S_Revive (GameObject btn)
	{
		int cost = GameSetting.Instance.MultidungeonsBattleRebirthCost;
		// Diamonds are checked locally before sending; with too few, only a system tip is shown
		// and nothing is sent.
		if (cost <= PlayerPrefsBridge.Instance.TotalDiamond)
		{
			NetworkApp.Instance.SendMessage (ProtocolBridge.Instance.MultiDungeonsBattleRebirth ());
			// Turns the message collider on while the rebirth request is pending;
			// S2C_MultiDungeonsBattleRebirth turns it off.
			GUIBridge.Instance.SetMsgColliderState(true,20);
		}
		else
		{
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010059)); 
		}
	}
	
	private void S2C_MultiDungeonsBattleRebirth(System.IO.BinaryReader ios)
	{
		MultiDungeonsBattleRebirth packet = ProtocolBridge.Instance.MultiDungeonsBattleRebirth(ios);
		
		GUIBridge.Instance.SetMsgColliderState(false,2);
		HideTopController ();
		GUIBridge.Instance._OnCloseWarningTipsDelegate (null);
		// The team revive uses the skill index chosen by the server.
		mPveApp.OnReviveTeam (packet.S_SkillIdx); 
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
	}
	
	private void ShowTopController ()
	{
		GUIBridge.Instance.TopController.MyVeiw.ShowUI();
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		GUIBridge.Instance.TopController.MyVeiw.HideAddValueBtn();
		// The asset bar is raised to 49 while the revive prompt shows; HideTopController sets it
		// back to 20.
		GUIBridge.Instance.TopController.MyVeiw.SetAssetBarTopMost(49);
	}
	
	private void HideTopController ()
	{
		GUIBridge.Instance.TopController.MyVeiw.HideUI();
		GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
		GUIBridge.Instance.TopController.MyVeiw.ActiveAddValueBtn();
		GUIBridge.Instance.TopController.MyVeiw.SetAssetBarTopMost(20);
	}

	/// <summary>
	/// 设置战斗奖励
	/// </summary>
	/// <param name="msg">战斗消息</param>
	public void SetBattleReward(MultiDungeonsMonsterBattleReport msg)
	{
		// Only copies the three reward values; they are used later by ShowRewards and
		// OnRewardFinishDelegate.
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;

		mCurrentTreasureNum = msg.S_TreasureNum;
		mRewardChest = msg.S_Chest;
		mAddExp = msg.S_Exp;
	}
	
	private void SettlementBattle ()
	{
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
		// Both paths use controller, so mBaseApp must be a MultiDungeonsApp whose Controller is a
		// MultiDungeonsController.
		MultiDungeonsController controller = app.Controller as MultiDungeonsController;
		if (mBattleResult)
		{
			if (app != null && app.MultiDungeonsView != null)
				app.MultiDungeonsView.HideUI(false);
			
			// Ghost effect on the beaten monster is destroyed after 2 seconds.
			GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ghost");
			if (effect != null)
			{
				effect.transform.parent = transform; 
				effect.transform.position = transform.position;
				Destroy(effect, 2.0f);
				effect = null;
			}
			
			mModelSprite.AnimationPlay (Hero.AnimationName.fail.ToString());
			
			// The ground shrinks to zero scale after a 1.5 second delay; ShowRewards destroys it.
			if (mEvent.Ground != null)
			{
				Hashtable ht = new Hashtable();
				ht.Add("scale", Vector3.zero);
			    ht.Add("time", 0.01f);
			    ht.Add("delay", 1.5f);
			    ht.Add("easetype", iTween.EaseType.easeOutExpo);
				iTween.ScaleTo(mEvent.Ground, ht);
			}	
			controller.PlayerSprite.AnimationPlay (Hero.AnimationName.cheer, Hero.AnimationName.look); 
			// Rewards open 0.5 seconds later, after the fail animation has started.
			Invoke("ShowRewards",0.5f);
		}
		else
		{
			mModelSprite.transform.parent.LookAt (controller.transform);
			mModelSprite.AnimationPlay (Hero.AnimationName.cheer, Hero.AnimationName.look);
			// Back to unopen so the monster can be triggered again; the camera is unlocked and the
			// player can move.
			mEvent.State = BaseEvent.EState.unopen;
			GameCamera.Instance.ForbitTap = false;
			GameCamera.Instance.IfForbitGestureControl = false;
			GameCamera.Instance.IfReleaseCameraControl = false;
			controller.RecoverMove(true);
			if (app != null && app.MultiDungeonsView != null)
				app.MultiDungeonsView.ShowUI (false);
			// The loss dialogue ends in ShowFialedTips, which offers the guide options.
			GUIBridge.Instance.OpenDialogueUI(((MonsterEvent)mEvent).FailDialogIdx, ShowFialedTips, false);
		}
	}
	
	private void ShowFialedTips (UnityEngine.GameObject btn)
	{
		// Reuses the tips view when one is still open, otherwise opens a new one.
		if (mAdventureTipView == null)
		{
			GameObject tipsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);
			if (tipsObj != null)
				mAdventureTipView = tipsObj.AddComponent<UI_AdventureTips_Logic>();
		}
		
		if (mAdventureTipView != null)
		{ 
			mAdventureTipView.OpenUI ();
			// The three searches run with store false only to get counts for the guide buttons;
			// SearchLevelUpHero still writes zeros into the guide slots.
			mAdventureTipView.OpenBattleFailedGuideUI (_LevelUpGuideDelegate, SearchLevelUpHero (false),
				_QualityUpGuideDelegate, SearchQualityUpHero (false), _UpgradeGuideDelegate, SearchUpgradeHero (false), _RecruitGuideDelegate, _OnCancelGuideDelegate);
		}
	}
	
	public void _LevelUpGuideDelegate (UnityEngine.GameObject obj)
	{
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
		
		// Writes the guide slots, records the chosen guide and leaves the dungeon.
		SearchLevelUpHero (true);
		SceneBridge.FailedBattle = "levelup";
		((MultiDungeonsApp)mBaseApp).Quit ();
	}
	
	/// <summary>
	/// 获取至少能够进行一次升品的英雄数量
	/// </summary>
	/// <returns>可升品英雄数量</returns>
	public int SearchQualityUpHero (bool store)
	{
		// Counts an owned hero when its stock of goods UpQualityGoods1[0] reaches
		// UpQualityGoods1[1], e.g. needing 5 and holding 7 counts; the loop skips the queue's last
		// slot.
		int result = 0;
		int[] presetQueue = PlayerPrefsBridge.Instance.MultiPresetQueue;
		for (int i = 0; i < presetQueue.Length - 1; ++ i)
		{
			if (presetQueue[i] == 0) continue;
			Hero hero = PlayerPrefsBridge.Instance.GetHeroById (presetQueue[i]);
			if (hero != null)
			{
				Goods g = PlayerPrefsBridge.Instance.GetGoodsById (hero.UpQualityGoods1[0]);
				if (g != null && hero.UpQualityGoods1[1] <= g.Count)
				{
					++ result;
					if (store)
					{
						// Stores the hero's Idx for that slot only; slots of other heroes keep
						// whatever was written before.
						SceneBridge.GuideHeroIdxes[i] = PlayerPrefsBridge.Instance.GetHeroById (presetQueue[i]).Idx;
					}
				}
			}
		}
		
		return result;
	}
	
	public void _QualityUpGuideDelegate (UnityEngine.GameObject obj)
	{
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
		
		SearchQualityUpHero (true);
		SceneBridge.FailedBattle = "qualityup";
		((MultiDungeonsApp)mBaseApp).Quit ();
	}
	
	/// <summary>
	/// 获取至少能够进行一次升级的英雄数量
	/// </summary>
	/// <returns>可升级英雄数量</returns>
	public int SearchUpgradeHero (bool store)
	{
		// Walks the preset queue except its last slot, skipping ids of zero or below and heroes
		// the player does not own.
		int result = 0;
		int[] Hero1 = PlayerPrefsBridge.Instance.MultiPresetQueue;
		for (int i = 0; i < Hero1.Length - 1; ++i)
		{
			if (Hero1[i] <= 0) continue;
			Hero hero = PlayerPrefsBridge.Instance.GetHeroById (Hero1[i]);
			if (hero == null) continue;
			
			bool res = false; 
			if (res)
			{
				++ result;
				if (store)
				{
					SceneBridge.GuideHeroIdxes [i] = Hero1[i];
				}
			}
		}
		return result;
	}
	
	public void _UpgradeGuideDelegate (UnityEngine.GameObject obj)
	{
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
		
		SearchUpgradeHero (true);
		// Same exit as the other guides, recording "Equip".
		SceneBridge.FailedBattle = "Equip";
		((MultiDungeonsApp)mBaseApp).Quit ();
	}
	
	public void _RecruitGuideDelegate (GameObject obj)
	{
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
		
		// Recruiting needs no hero search, so only the guide name is recorded before quitting.
		SceneBridge.FailedBattle = "recruit";
		((MultiDungeonsApp)mBaseApp).Quit ();
	}
	
	public void _OnCancelGuideDelegate (GameObject obj)
	{
		if (mAdventureTipView != null)
		{
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null;
		}
		
		// Cancel clears any recorded guide and does not quit, so the player stays in the dungeon.
		SceneBridge.FailedBattle = string.Empty;  
	}
	
	/// <summary>
	/// 获取能够提高指挥官等级的英雄数
	/// </summary>
	/// <returns>可提升等级的英雄数量</returns>
	public int SearchLevelUpHero (bool store)
	{
		int result = 0;
		int[] presetQueue = PlayerPrefsBridge.Instance.MultiPresetQueue;
		int coeff = 0; 
		// The commander building's level attribute gives the level cap; with no such attribute
		// coeff stays 0.
		Building.AttributeType[] a = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.commander).AttrType;
		for (int i = 0; i < a.Length; ++ i)
		{
			if (a[i] == Building.AttributeType.level)
			{
				coeff = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.commander).AttributeCoeff[i]; 
				break; 
			}
		}
		
		// Unlike the other searches, this one writes every slot except the last: the hero id when
		// counted and storing, otherwise 0; slots with unowned heroes are left as they were.
		for (int i = 0; i < presetQueue.Length - 1; ++ i)
		{
			if (presetQueue[i] == 0) 
			{
				SceneBridge.GuideHeroIdxes [i] = 0;
				continue;
			}
			Hero hero = PlayerPrefsBridge.Instance.GetHeroById (presetQueue[i]);
			if (hero != null)
			{
				// A hero below the cap counts, e.g. cap 30 and level 25.
				if (hero.Level < coeff)
				{
					++ result;
					if (store)
					{
						SceneBridge.GuideHeroIdxes [i] = presetQueue[i];
					}
					else 
					{
						SceneBridge.GuideHeroIdxes [i] = 0;	
					}
				}
				else 
				{
					SceneBridge.GuideHeroIdxes [i] = 0;
				}
			}
		}

		return result;
	}
	
	public override void Doing ()
	{
		MultiBaseApp app = mBaseApp as MultiBaseApp;
		MultiDungeonsController controller = app.Controller as MultiDungeonsController;
		// Runs the range test against the dungeon controller's current position.
		CheckRange (controller.transform.position);
	}
	
	public override void CheckRange(Vector3 playerPos)
	{
		if (mModelObj == null)
			return;
		// The trigger is a band, not a circle: only distances within 0.01 of 2.0 count, e.g. 2.005
		// is in range and 1.5 is out.
		float d = Vector3.Distance (transform.position, playerPos);
		if (Mathf.Abs (d - 2.0f) < 0.01f)
		{
			mModelObj.transform.LookAt(playerPos);
			// Enrage plays only on entering while the event is unopen, so a battling event just
			// turns to face the player.
			if (!mInRange && mEvent.State == BaseEvent.EState.unopen)
				Enraged (playerPos);
			mInRange = true;
		}
		else if (Mathf.Abs (d - 2.0f) > 0.01f && mInRange)
		{
			// Leaving plays look then idle and restores the 180 degree facing set at spawn; a
			// distance exactly 0.01 off matches neither branch.
			mModelSprite.AnimationPlay(Hero.AnimationName.look, Hero.AnimationName.idle);
			mModelObj.transform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.up * 180.0f);
			mInRange = false;
		}
	}
	
	private void ShowRewards ()
	{
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp; 
		// 弹出奖励界面
		if (mRewardChest != null)
		{
			// The chest UI continues to the win dialogue when closed, and its drops are added to
			// the app's list.
			GUIBridge.Instance.OpenChestUI (mRewardChest, ShowWinDialogue);
			app.AddDropList (mRewardChest);
			GUIBridge.Instance.TopController.UpdatePlayerInfo (); // 更新资源数据 
		}
		else
		{
			ShowWinDialogue (null);
		}
		
		// The chest is cleared and the behaviour is removed from the app by Id right after the UI
		// opens.
		mRewardChest = null; 
		app.RemoveEventBehaviour (base.Id);

		if (mEvent.Ground != null)
		{
 			Destroy(mEvent.Ground);
		}
		else
		{
			// Without a ground object, an enclosing chest-monster behaviour, if any, is ended
			// instead.
			MultiChestMonsterEventBehaviour behaviour = GetComponentInParent<MultiChestMonsterEventBehaviour>(); 
			if (behaviour != null)
			{
				behaviour.End (); 
			}
		}
	}

	
	private void PrintRewardLog (GoodsToDrop[] drops)
	{
		string msg = "Gold:" + PlayerPrefsBridge.Instance.Gold
			+ ", Vigor:" + PlayerPrefsBridge.Instance.Vigor
				+ ", Fragment:" + PlayerPrefsBridge.Instance.Fragment
				+ " | ";
		// Appends each drop as Idx:Amount after the current gold, vigor and fragment totals.
		for (int i = 0; i < drops.Length; ++ i)
		{
			msg += drops[i].Idx + ":" + drops[i].Amount + " | "; 
		}
		LogListener.Log("掉落奖励  " + msg);
	}
	
	public override void End ()
	{
	}
	
	
	/// <summary>
	/// 显示胜利宝箱之后的对话
	/// </summary>
	/// <param name="btn">Button.</param>
	private void ShowWinDialogue (GameObject btn)
	{
		// The win dialogue ends in OnRewardFinishDelegate.
		GUIBridge.Instance.OpenDialogueUI(((MonsterEvent)mEvent).WinDialogIdx, OnRewardFinishDelegate, false);
	}
	
	/// <summary>
	/// 奖励结束回调
	/// </summary>
	/// <param name="btn">Button.</param>
	private void OnRewardFinishDelegate (GameObject btn)
	{
		// Restores the dungeon view, checks gifts and unlocks the camera locked since
		// _EnterBattle; experience shows only when above zero.
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
		MultiDungeonsController controller = app.Controller as MultiDungeonsController;
		app.MultiDungeonsView.ShowUI(false);
		controller.CheckGiftList();
		GameCamera.Instance.ForbitTap = false;
		GameCamera.Instance.IfForbitGestureControl = false;
		GameCamera.Instance.IfReleaseCameraControl = false;
		if (mAddExp > 0) app.ShowExpAni(mAddExp);

		// 已经找到宝藏碎片足够开启热血地下城，无需再领取
		if (app.CurrentTreasureNum >= mCurrentTreasureNum)
		{
			// When the app already holds at least the reported count, e.g. 3 and 3, no popup
			// opens; with a report of 4 the pieces popup opens first.
			GetMapTreasurePiecesDelegate (null);
		}
		else 
		{
			//地下城局内领取宝藏碎片弹出框
			GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
			if (obj != null)
			{
				mSmallEventView = obj.AddComponent<UI_SmallEvent_Logic>();
				if (mSmallEventView != null)
				{
					mSmallEventView.OpenUI ();
					mSmallEventView.GetMapTreasurePieces (controller.transform, Vector3.zero, GetMapTreasurePiecesDelegate);
				}
			}
		}
	}
	
	/// <summary>
	/// 领取宝藏碎片
	/// </summary>
	/// <param name="btn">Button.</param>
	private void GetMapTreasurePiecesDelegate (GameObject btn)
	{
		MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
		
		// Updates the app's count, then tells the server this event is done, then releases
		// everything this behaviour spawned.
		app.UpdateTreasureNum (mCurrentTreasureNum); 
		// 通知服务器，事件已处理
		app.CommitEventOver ((Event as WelbeDex.Classes.DataDesc.DescObject).Idx); 
		
		Destroy ();
	}
	/// <summary>
	/// Removes this behaviour
	/// </summary>
	public override void Destroy ()
	{
		// 销毁打开的遮罩界面
		if (mAdventureTipView != null)
		{
			// Each object is null-checked and nulled after release, so a later call, such as from
			// OnDestroy, finds nothing left to release.
			mAdventureTipView.ClosedUI (1.0f);
			mAdventureTipView = null; 
		}

		// 销毁打开的遮罩界面
		if (mSmallEventView != null)
		{
			mSmallEventView.ClosedUI (0f);
			mSmallEventView = null; 
		}
		
		if (mSelectedEffect != null)
		{
			Destroy (mSelectedEffect);
			mSelectedEffect = null; 
		}

		if (mSceneUI != null)
		{
			Destroy (mSceneUI.gameObject);
			mSceneUI = null;
		}

		if (mBossTipsEffect != null)
		{
			Destroy (mBossTipsEffect);
			mBossTipsEffect = null;
		}

		if (mModelObj != null)
		{
			Destroy (mModelObj);
			mModelObj = null;
		}
	}

	void OnDestroy()
	{
		// Unity calls this when the object is destroyed, so the same cleanup runs even without an
		// explicit Destroy call.
		Destroy ();
	}
	
	public override float _GetSuppressionCoeff
	{
		// Read from the MonsterEvent, so mEvent must be one.
		get { return ((MonsterEvent)mEvent).SuppressionCoeff; } 
	}
	
	public TSprite ModelSprite
	{
		// Null until CreateMonster finds a TSprite on the spawned model.
		get { return mModelSprite; }
	}
}
