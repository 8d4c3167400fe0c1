/*
 * Drives a multiplayer dungeon scene: it spawns and tracks player heroes, relays server packets
 * about players, emotes and vigor, and answers camera clicks. Level loading calls Init once, which
 * builds the follow camera, players and ground groups in an order that lets the camera limits come
 * from the local hero and the loaded ground. Ground groups and event behaviours are cached in two
 * dictionaries. Ground lookups, map borders and pathfinding penalties all read those dictionaries.
 * Subclasses fill in the protocol-specific virtual hooks (InitPlayers, InitGroundGroup,
 * OnClickGround, OnPlayerRefresh and others), while this class keeps the shared state and the UI
 * wiring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using ElvaZoEngine.Net;
using Pathfinding;
using UnityEngine;

public class MultiBaseApp : MultiApp {

	protected UI_MultiDungeons_Logic mMultiDungeonsView;
	protected Dungeons mCurrentDungeons;
	protected string mTitle;
	protected UI_MultiDungeons_Logic.MultiDunPlayerUIData[] mNetPlayerDatas;
	protected UI_MultiDungeons_Logic.MultiDunPlayerUIData mCurrentPlayerData = new UI_MultiDungeons_Logic.MultiDunPlayerUIData();
	/// <summary>
	/// Objects that CheckShelter has hidden because they stood between the camera and the local
	/// hero; each is shown again once it no longer blocks the view.
	/// </summary>
	protected List<GameObject> mShelterList = new List<GameObject>();
	private int mAddTaskSlotCost = 50;
	private int mCreateTaskCost = 50;

	protected UI_GameTips_Logic mPressTips;
	protected UI_PlayerInfo_Logic mPlayerInfoView;

	private bool isInit = false;

	protected int mTotalTreasureNum = 0;

	/// <summary>
	/// Exposed through ActiveGroundTime.
	/// </summary>
	protected const float mRefreshGroundNeedTime = 1.4f;
	private long mRefreshTime;
	/// <summary>
	/// Ground groups keyed by group id, filled through CacheGroundGroup. GetGround, GetMapBorder
	/// and ResetGroundPenalty only see groups stored here.
	/// </summary>
	private Dictionary<int, GroundGroup> mLoadedGroundGroupDic = new Dictionary<int, GroundGroup>();
	/// <summary>
	/// Event behaviours keyed by the index of the ground they stand on, which is how
	/// ResetGroundPenalty looks them up.
	/// </summary>
	private Dictionary<int, EventBehaviour> mLoadedEventBehaviourDic = new Dictionary<int, EventBehaviour>();
	protected Vector3 mWillTriggerEventPosition = Vector3.zero;

	/// <summary>
	/// Binds the player-refresh, emote and world-vigor packets to their handlers and creates the
	/// parent node under which SpawnHero places new hero models.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.SERV_INNER_PROTOCOL, 126, S2C_MultiDungeonsPlayerRefresh );
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.SERV_INNER_PROTOCOL, 121, S2C_MultiDungeonsEmoji );
		NetworkApp.Instance.RegisterProtocolHandler( ProtocolCategory.SERV_INNER_PROTOCOL, 41, S2C_ReceiveWorldVigor );
		mResNode = new GameObject("Dungenon_Res");
	}
	
	protected override void Start () {
		base.Start();
	}

	protected virtual void UnRegisterNetCodeDelegates() {
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SERV_INNER_PROTOCOL, 121, null);
		NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SERV_INNER_PROTOCOL, 41, null);
	}

	/// <summary>
	/// Init runs before the music change so that a subclass's InitAppHelper or InitGroundGroup can
	/// set mCurrentDungeons first. Without a dungeon the music is left unchanged.
	/// </summary>
	public override void OnLevelLoaded(GameObject root, IPacket iPacket) {
		base.OnLevelLoaded(root, iPacket);
		Init(iPacket);
		if(null != mCurrentDungeons) {
			LocalAppSetting.Instance.ChangeBGM(mCurrentDungeons.DungeonsBg);
		}
	}

	protected virtual void SendEnterMessage() {}

	/// <summary>
	/// The isInit guard makes repeat calls no-ops until Quit clears it. The order matters: the
	/// gesture callbacks use mHeroController, which InitPlayers sets. The camera move limits come
	/// from GetMapBorder, which needs both the hero and the ground groups cached by
	/// InitGroundGroup.
	/// </summary>
	protected void Init(IPacket iPacket) {
		if(isInit) {
			return;
		}
		mFollowCamera = (Camera.main.gameObject.AddComponent<GameCamera>());
		InitAppHelper(iPacket);
		InitPlayers(iPacket);
		mFollowCamera.InitFingerGesture(this, CheckShelter);
		mFollowCamera.OnClick = OnClickEvent;
		InitGroundGroup(iPacket);
		mFollowCamera.UpdateMoveLimmit(GetMapBorder());
		mAppLoaded = true;
		isInit = true;
	}

	protected void _OnOpenMailUIDelegate(GameObject go) {
		CommonMailApp.Instance.OpenMailUI(mMultiDungeonsView.CloseMailUI);
	}

	protected virtual void EndInit(IPacket iPacket) {
		
	}

	protected virtual void InitAppHelper(IPacket iPacket) { }
	protected void InitAppHelper(int idx) { }

	/// <summary>
	/// A ground that is still inactive gets the drop-in animation. One that is already active only
	/// replays the cover animation of its small event, if it has one.
	/// </summary>
	protected void ShowEventBehaviour(Transform ground) {
		if(null == ground) { return; }
		if(!ground.gameObject.activeSelf) {
			StartCoroutine(ShowDropAnimation(ground));
		} else {
			MultiSmallEventBehaviour smallEvent = ground.GetComponent<MultiSmallEventBehaviour>();
			if(null != smallEvent) {
				smallEvent.StartCoverAnimation();
			}
		}
	}

	/// <summary>
	/// iTween.MoveFrom makes the ground fall from 12.5 units above its parent to its current place
	/// with a bounce ease, after a random delay of up to 0.3 s. When the ground carries a small
	/// event, iTween sends StartEventBehaviour to this object by name on completion, passing the
	/// ground. A smoke effect also appears 0.23 s after the delay starts and is destroyed after 1
	/// s.
	/// </summary>
	private IEnumerator ShowDropAnimation(Transform ground) {
		ground.gameObject.SetActive(true);
		MultiSmallEventBehaviour smallEvent = ground.GetComponent<MultiSmallEventBehaviour>();
		Vector3 activePos = ground.transform.parent.position + Vector3.up * 12.5f;
		float delayTime = UnityEngine.Random.Range(0f, 0.3f);
		Hashtable moveParam = new Hashtable();
		moveParam.Add("position", activePos);
		moveParam.Add("time", 1f);
		moveParam.Add("delay", delayTime);
		moveParam.Add("easetype", iTween.EaseType.easeOutBounce);
		if(null != smallEvent) {
			moveParam.Add("oncomplete", "StartEventBehaviour");
			moveParam.Add("oncompletetarget", gameObject);
			moveParam.Add("oncompleteparams", ground);
		}
		iTween.MoveFrom(ground.gameObject, moveParam);
		bool showSmoke = null != smallEvent;
		if(showSmoke) {
			yield return new WaitForSeconds(delayTime + 0.23f);
			GameObject smokeEffect = GUIBridge.Instance.CreatEffect("Fx_boom_smoke");
			if(null != smokeEffect) {
				smokeEffect.transform.parent = ground.transform.parent;
				smokeEffect.transform.localPosition = Vector3.zero;
				smokeEffect.transform.localRotation = Quaternion.identity;
				smokeEffect.transform.localScale = Vector3.one;
				GameObject.Destroy(smokeEffect, 1f);
			}
		}
	}

	/// <summary>
	/// Reached from iTween's completion message rather than a direct call, so renaming it breaks
	/// the drop animation silently.
	/// </summary>
	private void StartEventBehaviour(Transform ground) {
		MultiSmallEventBehaviour smallEvent = ground.GetComponent<MultiSmallEventBehaviour>();
		if(null != smallEvent) {
			smallEvent.StartCoverAnimation();
		}
	}

	protected virtual void InitGroundGroup(IPacket iPacket) {}

	protected virtual void InitPlayers(IPacket iPacket)  { }

	/// <summary>
	/// Spawns every listed player. The entry whose index matches the local player index becomes
	/// mHeroController and fills mCurrentPlayerData. If no entry matches, mHeroController stays
	/// unset, and CheckShelter, OnClickEvent and GetMapBorder depend on it.
	/// </summary>
	protected void InitPlayers(MultiDungeonsMSG[] playerList) {
		for (int i = 0; i < playerList.Length; i++) {
			MultiDungeonsMSG info = playerList[i];
			Hero hero;
			GameObject go = SpawnHero(info, out hero);
			if (PlayerPrefsBridge.Instance.PlayerIdx == info.Idx) {
				MultiDungeonsController controller = go.GetComponent<MultiDungeonsController>();
				controller.InitCurrentControllerData();
				mHeroController = controller;
				mCurrentPlayerData.mPlayerId = info.Idx;
				mCurrentPlayerData.mPlayerName = info.Name;
				mCurrentPlayerData.mPlayerIcon = hero.Icon;
				mCurrentPlayerData.mIsPlayer = true;
			}
		}
	}

	/// <summary>
	/// Pathing starts from the controller's current transform position, not from a server-given
	/// start. Unknown player indices are ignored. The controller must be a MultiDungeonsController
	/// or the cast throws.
	/// </summary>
	protected void OnStartMove(int playerIdx, Vector3 position, bool adjustPath = true) {
		if(null != mPlayerList) {
			MultiController controller = null;
			if(mPlayerList.TryGetValue(playerIdx, out controller)) {
				MultiDungeonsController multiDungeonsController = ((MultiDungeonsController)controller);
				Vector3 currentPos = controller.transform.position;
				multiDungeonsController.StartPath(currentPos, position, adjustPath);
			}
		}
	}

	protected void OnResetMove(int playerIdx, Vector3 position) { }

	/// <summary>
	/// Player-list bookkeeping runs before the subclass hook, so OnPlayerRefresh already sees the
	/// updated mPlayerList.
	/// </summary>
	private void S2C_MultiDungeonsPlayerRefresh(System.IO.BinaryReader ios) {
		MultiDungeonsPlayerRefresh value = ProtocolBridge.Instance.MultiDungeonsPlayerRefresh(ios);
		RefreshPlayerList(value.Player);
		OnPlayerRefresh(value);
	}

	protected virtual void OnPlayerRefresh(MultiDungeonsPlayerRefresh msg) {}

	/// <summary>
	/// The local player is skipped because it is spawned through InitPlayers. A normal join spawns
	/// only if the player's position matches a loaded ground. A quit removes the player. A
	/// reconnect reconciles: the hero is removed if present but its ground is not loaded, and
	/// spawned if absent but its ground is loaded. A forced join spawns with no ground check. Every
	/// spawn here plays the entrance animation.
	/// </summary>
	protected void RefreshPlayerList(MultiDungeonsMSG player) {
		if(PlayerPrefsBridge.Instance.PlayerIdx == player.Idx) {
			return;
		}
		if(player.Status == MultiDungeonsMSG.PlayerStatus.NORMAL_JOIN) {
			Ground ground = GetGround(player.Position);
			if(null != ground) {
				SpawnHero(player);
			}
		} else if(player.Status == MultiDungeonsMSG.PlayerStatus.NORMAL_QUIT) {
			RemoveHero(player);
		} else if(player.Status == MultiDungeonsMSG.PlayerStatus.RECONNECT) {
			MultiController playerController;
			mPlayerList.TryGetValue(player.Idx, out playerController);
			Ground ground = GetGround(player.Position);
			if(null != playerController && null == ground) {
				RemoveHero(player);
			} else if(null == playerController && null != ground) {
				SpawnHero(player);
			}
		} else if(player.Status == MultiDungeonsMSG.PlayerStatus.FORCE_JOIN) {
			SpawnHero(player);
		}
	}

	protected GameObject SpawnHero(MultiDungeonsMSG player) {
		return SpawnHero(player, true);
	}

	/// <summary>
	/// The leave animation starts before the dictionary entry is dropped, so later lookups for this
	/// index fail. Unknown indices do nothing.
	/// </summary>
	protected void RemoveHero(MultiDungeonsMSG player) {
		MultiController controller;
		if(mPlayerList.TryGetValue(player.Idx, out controller)) {
			MultiDungeonsController multiDungeonsController = ((MultiDungeonsController)controller);
			multiDungeonsController.PlayerLeave(true);
			mPlayerList.Remove(player.Idx);
		}
	}

	/// <summary>
	/// isSelf is true when the sender is the local hero. The emote id is passed to the view as its
	/// decimal string. Senders not in mPlayerList are only logged, and OnEmoji is not called for
	/// them.
	/// </summary>
	private void S2C_MultiDungeonsEmoji(System.IO.BinaryReader ios) {
		MultiDungeonsFace msg = ProtocolBridge.Instance.MultiDungeonsFace(ios);
		MultiController controller;
		if(mPlayerList.TryGetValue(msg.S_PlayerIdx, out controller)) {
			bool isSelf = controller.PlayerIdx == mHeroController.PlayerIdx;
			mMultiDungeonsView.SendEmoticon(msg.Face.ToString(), controller.transform, isSelf);
			OnEmoji(msg);
		} else {
			LogListener.LogError("没找到发表情的哥们!");
		}
	}

	protected virtual void OnEmoji(MultiDungeonsFace msg) {}

	/// <summary>
	/// The packet is read to advance the stream, then the vigor dialog is closed the same way as
	/// pressing its close button.
	/// </summary>
	private void S2C_ReceiveWorldVigor(System.IO.BinaryReader ios) {
		ReceiveWorldVigor value = ProtocolBridge.Instance.ReceiveWorldVigor(ios);
		OnCloseAddVigorDelegate(null);
	}

	/// <summary>
	/// Closes the top bar's storage-bag panel, shows the dungeon view again and hides the top-left
	/// info. It is shared by the close button and the server's vigor reply.
	/// </summary>
	public void OnCloseAddVigorDelegate(GameObject btn) {
		GUIBridge.Instance.TopController._OnCloseStorageBagDelegate(btn);
		if(null != mMultiDungeonsView) {
			mMultiDungeonsView.ShowUI(false);
		}
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
	}

	//公会聊天
	public void UpdateOtherChatUI(string text, UI_GuildChat_Logic.ChatType type) {
		if (null != mMultiDungeonsView) {
			mMultiDungeonsView.UpdateChatContent(text, type);
		}
	}

	protected virtual void OnWorldChat(PublicChat msg) { }
	protected virtual void OnGuildChat(GuildChat_UDP msg) { }

	public virtual void Quit() {
		isInit = false;
	}

	/// <summary>
	/// Rescanning rebuilds the grid graph nodes and clears their penalties, so penalties are
	/// reapplied right after.
	/// </summary>
	public void ScanPath() {
		mAStarPath.Scan();
		ResetGroundPenalty();
	}

	public GameCamera DungeonsCamera { get { return mFollowCamera; } }

	public MultiDungeonsController GetPlayerController(int playerIdx) {
		if(mPlayerList.ContainsKey(playerIdx)) {
			return mPlayerList[playerIdx] as MultiDungeonsController;
		}
		return null;
	}

	/// <summary>
	/// Casts a ray from the camera to the local hero against layer mask 1 only. It first re-shows
	/// and forgets objects that are no longer hit, then hides and records newly hit ones. An object
	/// hit on consecutive calls stays hidden without being toggled again.
	/// </summary>
	public void CheckShelter() {
		List<GameObject> tempShelterList = new List<GameObject>();
		Vector3 dir = mHeroController.transform.position - mFollowCamera.transform.position;
		float distance = Vector3.Distance(mHeroController.transform.position, mFollowCamera.transform.position);
		RaycastHit[] hitArray = Physics.RaycastAll(mFollowCamera.transform.position, dir, distance, 1);
		for(int i = 0; i < hitArray.Length; i++) {
			tempShelterList.Add(hitArray[i].collider.gameObject);
		}
		for(int i = mShelterList.Count - 1; i >= 0; i--) {
			if(!tempShelterList.Contains(mShelterList[i])) {
				mShelterList[i].SetActive(true);
				mShelterList.RemoveAt(i);
			}
		}
		for(int i = 0; i < tempShelterList.Count; i++) {
			if(!mShelterList.Contains(tempShelterList[i])) {
				tempShelterList[i].SetActive(false);
				mShelterList.Add(tempShelterList[i]);
			}
		}
	}

	/// <summary>
	/// Transparent events never move the camera. Otherwise, if the hero is within 10% of any
	/// viewport edge (x or y below 0.1 or above 0.9), the current distance is stored as PreDistance
	/// and the camera is reset.
	/// </summary>
	public void AdjustCameraPreEvent(BaseEvent e) {
		if(e.EventType == BaseEvent.EType.TRANSPARENT) {
			return;
		}
		if(mFollowCamera.MainCamera.WorldToViewportPoint(mHeroController.transform.position).x < 0.1f ||
		   mFollowCamera.MainCamera.WorldToViewportPoint(mHeroController.transform.position).x > 0.9f ||
		   mFollowCamera.MainCamera.WorldToViewportPoint(mHeroController.transform.position).y < 0.1f ||
		   mFollowCamera.MainCamera.WorldToViewportPoint(mHeroController.transform.position).y > 0.9f) {
			mFollowCamera.PreDistance = mFollowCamera.Distance;
			mFollowCamera.ResetCamera(false);
		}
	}

	/// <summary>
	/// The vigor gain shown in the top bar is senderNum minus the player's current vigor. For
	/// example, a sender number of 80 with current vigor 50 shows +30.
	/// </summary>
	public void ShowGiftTips(string senderName, int senderNum) {
		GameObject goTip = GUIBridge.Instance.OpenUISync(GUIBridge.UI_MultiDunTip, GUIBridge.UI_Root);
		if (null == goTip) {
			LogListener.LogError("加载 [" + GUIBridge.UI_MultiDunTip + "] 失败");
			return;
		}
		UI_MultiDunTips_Logic view = goTip.AddComponent<UI_MultiDunTips_Logic>();
		view.OpenUI();
		int addVigor = (senderNum - PlayerPrefsBridge.Instance.Vigor);
		view.ReciveGiftTips(senderName, senderNum);
		GUIBridge.Instance.TopController.MyVeiw.ShowAddTips(UI_Top_Logic.TipsType.Vigor, Mathf.RoundToInt(addVigor));
	}

	public void ShowTopView() {
		InitTopView();
		GUIBridge.Instance.TopController.MyVeiw.ShowUI();
	}

	public virtual void SendChatMessage(string text) {
	}

	public MultiController Controller { get { return mHeroController; } }

	public UIAtlas Atlas {
		get {
			if(null == mMultiDungeonsView) { return null; }
			return mMultiDungeonsView.Atlas;
		}
	}

	public UI_MultiDungeons_Logic MultiDungeonsView {
		get { return mMultiDungeonsView; }
	}

	public float ActiveGroundTime { get { return mRefreshGroundNeedTime; } }

	/// <summary>
	/// Closes open tip and player-info UI and tears down the camera component added in Init before
	/// the base class cleans up.
	/// </summary>
	protected override void OnDestroy () {
		if(null != mPressTips) {
			mPressTips.ClosedUI();
			mPressTips = null;
		}
		if(null != mFollowCamera) {
			mFollowCamera.OnDestroy();
			GameObject.Destroy(mFollowCamera);
			mFollowCamera = null;
		}
		if(null != mHeroController) {
			mHeroController = null;
		}
		if(null != mPlayerInfoView) {
			mPlayerInfoView.ClosedUI();
			mPlayerInfoView = null;
		}
		base.OnDestroy ();
	}

	public GameObject SpawnHero(MultiDungeonsMSG player, bool isEnter) {
		Hero tempHero;
		return SpawnHero(player, out tempHero, isEnter);
	}

	/// <summary>
	/// If the player index is already tracked, the existing object is reused and only given a
	/// controller if it lacks one; it is not re-initialised, moved or given an entrance. A new
	/// player needs hero data and a model. Either missing logs an error and returns null. New
	/// models are parented under mResNode, turned 180° about Y and placed at the server position.
	/// Name tips appear only for other players. The entry is added to mPlayerList before the
	/// entrance animation starts.
	/// </summary>
	protected GameObject SpawnHero(MultiDungeonsMSG player, out Hero hero, bool isEnter = true) {
		GameObject goHero = null;
		MultiDungeonsController controller = null;
		int heroIdx = player.HeroIdx;
		hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
		if(mPlayerList.ContainsKey(player.Idx)) {
			goHero = mPlayerList[player.Idx].gameObject;
			controller = goHero.GetComponent<MultiDungeonsController>();
			if(null == controller) {
				controller = goHero.AddComponent<MultiDungeonsController>();
			}
		} else {
			if(null == hero) {
				LogListener.LogError("查询Hero数据失败 | Hero Idx = " + heroIdx);
				return null;
			}
			goHero = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName);
			if (goHero == null)
			{
				LogListener.LogError("创建Hero模型失败 | ResName = " + hero.ResName);
				return null;
			}
			goHero.transform.parent = mResNode.transform;
			goHero.transform.rotation = Quaternion.Euler(Vector3.up * 180.0f);
			goHero.transform.position = player.Position;
			controller = goHero.AddComponent<MultiDungeonsController>();
			if(null != controller) {
				controller.PlayerName = player.Name;
				controller.PlayerIdx = player.Idx;
				controller.SkinName = hero.Icon;
				controller.HeroIdx = player.HeroIdx;
				controller.InitPlayer(this, mGridGraph);

				if(((MultiDungeonsMSG)player).Idx != PlayerPrefsBridge.Instance.PlayerIdx) {
					controller.ShowNameTips();
				}
				mPlayerList.Add(((MultiDungeonsMSG)player).Idx, controller);
				if(isEnter) {
					controller.PlayerEntrance(true);
				}
				controller.PlayerSprite.Init(hero, 1f, 1f);
			}
		}
		return goHero;
	}

	/// <summary>
	/// Hits on layers 10 or 11 go to OnClickGround unless movement is forbidden or the target is
	/// under 1 unit from the hero. Hits on layer 9 go to the controller's obstacle handling. Other
	/// layers are ignored.
	/// </summary>
	private void OnClickEvent(RaycastHit hit) {
		if(null != hit.collider) {
			int hitLayer = hit.collider.gameObject.layer;
			Transform tf = hit.collider.transform;
			Vector3 playerPos = mHeroController.transform.position;
			Vector3 pos = tf.position;
			MultiDungeonsController controller = mHeroController as MultiDungeonsController;
			if(hitLayer == 10 || hitLayer == 11) {
				if(!controller.IsForbidenMove) {
					float distance = Vector3.Distance(playerPos, pos);
					if(distance < 1f)
						return;
					OnClickGround(pos);}
			} else if(hitLayer == 9) {
				if(!controller.IsForbidenMove) {
					controller.ClickObstacles(pos);
				}
			}
		}
	}

	protected virtual void OnClickGround(Vector3 targetPos) { }

	public virtual void PlayerArrivedTargetPos(Vector3 pos) {}

	/// <summary>
	/// Returns (min x, max x, max z, min z) over every cached ground, seeded with the hero position
	/// so the hero is always inside. For example, a hero at (0,0,0) with grounds spanning x −3..5
	/// and z −2..4 gives (−3, 5, 4, −2). With no hero it returns zero.
	/// </summary>
	protected virtual Vector4 GetMapBorder() {
		if(null == mHeroController) {
			return Vector4.zero;
		}
		Vector4 border = new Vector4(mHeroController.transform.position.x, mHeroController.transform.position.x,
				                     mHeroController.transform.position.z, mHeroController.transform.position.z);
		Dictionary<int, GroundGroup>.Enumerator it = mLoadedGroundGroupDic.GetEnumerator();
		while(it.MoveNext()) {
			GroundGroup group = it.Current.Value;
			for(int i = 0; i < group.GroundChild.Count; i++) {
				Ground ground = group.GroundChild[i];
				border.x = Mathf.Min(border.x, ground.Position.x);
				border.y = Mathf.Max(border.y, ground.Position.x);
				border.z = Mathf.Max(border.z, ground.Position.z);
				border.w = Mathf.Min(border.w, ground.Position.z);
			}
		}
		it.Dispose();
		return border;
	}

	/// <summary>
	/// Penalties and camera limits are refreshed after the base map refresh so they reflect any
	/// grounds it changed.
	/// </summary>
	public override void RefreshMap() {
		base.RefreshMap();
		ResetGroundPenalty();
		RecalcMapBorder();
	}

	public void RecalcMapBorder() {
		if(null != mFollowCamera) {
			mFollowCamera.UpdateMoveLimmit(GetMapBorder());
		}
	}

	/// <summary>
	/// On press, any open tip is closed first so only one exists, and the new one is handed to the
	/// top view. On release, the top view's reference is cleared before the tip closes.
	/// </summary>
	public void OnPressKeyInfo(GameObject btn, bool press) {

		if(press) {
			// 显示提示信息
			if(null != mPressTips) {
				mPressTips.ClosedUI();
				mPressTips = null;
			}
			GameObject goTips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
			if(null != goTips) {
				mPressTips = goTips.AddComponent<UI_GameTips_Logic>();
				mPressTips.OpenUI();
				mPressTips.ShowRecoverTips(btn);
				GUIBridge.Instance.TopController.MyVeiw.SetTowerKeyTips(mPressTips);
			}
		} else {
			// 隐藏提示信息
			if(null != mPressTips) {
				GUIBridge.Instance.TopController.MyVeiw.SetTowerKeyTips(null);
				mPressTips.ClosedUI();
				mPressTips = null;
			}
		}
	}

	// 打开玩家信息
	public void OnCheckPlayerInfoDelegate(GameObject btn) {
		GameObject goPI = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerInfo, GUIBridge.UI_Root);
		if(null != goPI) {
			int fosterEventCount = PlayerPrefsBridge.Instance.FosterEventCount;
			int[] fosterLevels = new int[fosterEventCount];
			int[] fosterExps = new int[fosterEventCount];
			float[] fosterPercents = new float[fosterEventCount];
			for(int i = 0; i < fosterEventCount; i++) {
				if(i == 2) {
					continue;
				}
				fosterLevels[i] = PlayerPrefsBridge.Instance.GetFosterEventLevel((EventFoster.EType)i);
				fosterExps[i] = PlayerPrefsBridge.Instance.GetFosterEventExp((EventFoster.EType)i);
				EventFoster curEvent = EventFoster.EventFosterFetcher.GetEventFosterByLevel((EventFoster.EType)i, fosterLevels[i]);
				fosterPercents[i] = (float)fosterExps[i] / (float)curEvent.NextExp;
			}
			int[] buildingLevels = new int[2];
			Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.World);
			if(null != building) {
				buildingLevels[0] = building.Level;
				buildingLevels[1] = building.MaxLevel;
			} else {
				LogListener.LogError("building数据为空Building.Type.World!");
			}
			int heroIdx = PlayerPrefsBridge.Instance.IconIdx;
			if(heroIdx <= 0) {
				heroIdx = 111056001;
			}
			int playerIdx = PlayerPrefsBridge.Instance.PlayerIdx;
			Hero hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
			mPlayerInfoView = goPI.AddComponent<UI_PlayerInfo_Logic>();
			mPlayerInfoView.OpenUI(PlayerPrefsBridge.Instance.PlayerName, hero.Icon, PlayerPrefsBridge.Instance.VIP, buildingLevels, fosterLevels[(int)EventFoster.EType.WULI], fosterPercents[(int)EventFoster.EType.WULI],
				fosterLevels[(int)EventFoster.EType.ZHIXIN],fosterPercents[(int)EventFoster.EType.ZHIXIN], fosterLevels[(int)EventFoster.EType.JINJI], fosterPercents[(int)EventFoster.EType.JINJI], playerIdx, PlayerPrefsBridge.Instance.PVPIdx, PlayerPrefsBridge.Instance.PlayerInfo, null,
				_OnClosePlayerInfoUI);
		}
	}
	/// <summary>
	/// Clearing mPlayerInfoView lets OnDestroy skip closing it again.
	/// </summary>
	private void _OnClosePlayerInfoUI(GameObject btn) {
		if(null != mPlayerInfoView) {
			mPlayerInfoView.OnCloseUIDelegate(btn);
			mPlayerInfoView = null;
		}
	}

	/// <summary>
	/// Reads the island building's max-receive-vigor coefficient. If the receive time has passed,
	/// the full amount is offered. Otherwise the remaining time is divided into vigor intervals,
	/// rounded up, and subtracted. For example, 300 remaining with a speed of 100 gives 3, so the
	/// offer is max − 3. The dungeon view is hidden while the dialog is open.
	/// </summary>
	public void OnAddVigorDelegate(GameObject btn) {
		if(!GUIBridge.Instance.TopController.IsCanBuy()) return;

		int receiveVigorCount = 0;
		int maxReceiveVigorCount = 0;
		Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Island);
		Building.AttributeType attrType = Building.AttributeType.MAX_RECEIVE_VIGOR;
		for(int i = 0; i < building.AttrType.Length; i++) {
			if(building.AttrType[i] == attrType) {
				maxReceiveVigorCount = building.AttributeCoeff[i];
				break;
			}
		}
		if(PlayerPrefsBridge.Instance.ReceiveVigorTime <= GameClient.ServerTime) {
			receiveVigorCount = maxReceiveVigorCount;
		} else {
			double tempNum = (PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime) / GameSetting.Instance.DungeonsVigorSpeed;
			double remain = (PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime) % GameSetting.Instance.DungeonsVigorSpeed == 0 ? tempNum : tempNum + 1;
			receiveVigorCount = maxReceiveVigorCount - (int)Math.Ceiling(remain);
		}
		GUIBridge.Instance.TopController.ShowAddVigorTips(this, OnCloseAddVigorDelegate, OnReceiveWorldVigorDelegate, receiveVigorCount);
		if(null != mMultiDungeonsView) {
			mMultiDungeonsView.HideUI(false);
		}
	}
	/// <summary>
	/// Only sends the request. The reply arrives through S2C_ReceiveWorldVigor, which closes the
	/// dialog.
	/// </summary>
	private void OnReceiveWorldVigorDelegate(GameObject btn) {
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveWorldVigor());
	}

	/// <summary>
	/// Builds UI entries for every tracked player except the local hero, in dictionary order.
	/// </summary>
	protected UI_MultiDungeons_Logic.MultiDunPlayerUIData[] GetRoomOtherPlayerList() {
		List<UI_MultiDungeons_Logic.MultiDunPlayerUIData> roomPlayerList = new List<UI_MultiDungeons_Logic.MultiDunPlayerUIData>();
		foreach (MultiController controller in mPlayerList.Values) {
			MultiDungeonsController multiDungeonsController = ((MultiDungeonsController)controller);
			if (multiDungeonsController.PlayerIdx == ((MultiDungeonsController)mHeroController).PlayerIdx) {
				// 自己不用添加
				continue;
			}
			UI_MultiDungeons_Logic.MultiDunPlayerUIData data = new UI_MultiDungeons_Logic.MultiDunPlayerUIData();
			data.mIsPlayer = false;
			data.mPlayerName = controller.PlayerName;
			data.mPlayerId = controller.PlayerIdx;
			data.mPlayerIcon = controller.SkinName;
			roomPlayerList.Add(data);
		}
		return roomPlayerList.ToArray();
	}

	/// <summary>
	/// Wires the player-info, add-vigor and key-tip buttons. It then removes any UIPanel component
	/// on the top controller's object.
	/// </summary>
	protected void InitTopView() {
		GUIBridge.Instance.TopController.MyVeiw.SetTopViewBtnsDelegate(OnCheckPlayerInfoDelegate,
		                                                               OnAddVigorDelegate, null, null, null, null, OnPressKeyInfo);
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
    	GUIBridge.Instance.TopController.MyVeiw.HideUI();
		UIPanel p = GUIBridge.Instance.TopController.gameObject.GetComponent<UIPanel>();
		if (p != null)
		{
			GameObject.Destroy(p);
			p = null;
		}
	}

	public void OpenCampsiteTask() {

	}

	// 获取指定层的地表列表
	public GroundGroup GetGroundGroup(Ground.GroundLayer layer) {
		if(null != mCurrentDungeons) {
			return mCurrentDungeons.GetGroundGroupsByIdx(layer);
		}
		return null;
	}

	/// <summary>
	/// The integer is cast straight to the layer enum, so it must be a valid layer value.
	/// </summary>
	public GroundGroup GetGroundGroup(int gid) {
		return GetGroundGroup((Ground.GroundLayer)gid);
	}

	/// <summary>
	/// The first group cached for an id wins; later calls with the same id are ignored.
	/// </summary>
	public void CacheGroundGroup(int gid, GroundGroup group) {
		if(!mLoadedGroundGroupDic.ContainsKey(gid)) {
			mLoadedGroundGroupDic.Add(gid, group);
		}
	}

	public GroundGroup QueryGroundGroup(Ground.GroundLayer layer) {
		return QueryGroundGroup((int)layer);
	}

	public GroundGroup QueryGroundGroup(int gid) {
		if(mLoadedGroundGroupDic.ContainsKey(gid)) {
			return mLoadedGroundGroupDic[gid];
		}
		return null;
	}

	/// <summary>
	/// Unlike ground groups, a later behaviour for the same index replaces the earlier one.
	/// </summary>
	public void CacheEventBehaviour(int idx, EventBehaviour behaviour) {
		if(!mLoadedEventBehaviourDic.ContainsKey(idx)) {
			mLoadedEventBehaviourDic.Add(idx, behaviour);
		} else {
			mLoadedEventBehaviourDic[idx] = behaviour;
		}
	}

	public EventBehaviour QueryEventBehaviour(int idx) {
		if(mLoadedEventBehaviourDic.ContainsKey(idx)) {
			return mLoadedEventBehaviourDic[idx];
		}
		return null;
	}

	/// <summary>
	/// Lists the ground indices that currently have an event behaviour, in dictionary order.
	/// </summary>
	protected int[] EventGroundList {
		get {
			int[] list = null;
			if(null != mLoadedEventBehaviourDic) {
				list = new int[mLoadedEventBehaviourDic.Count];
				mLoadedEventBehaviourDic.Keys.CopyTo(list, 0);
			}
			return list;
		}
	}

	/// <summary>
	/// Collects toggle events in the given group whose behaviour is a MultiToggleEventBehaviour
	/// reporting IsLocked. Behaviours with no event are skipped.
	/// </summary>
	public List<MultiToggleEventBehaviour> GetLockedToggleEvents(int gid) {
		List<MultiToggleEventBehaviour> res = new List<MultiToggleEventBehaviour>();
		Dictionary<int, EventBehaviour>.Enumerator it = mLoadedEventBehaviourDic.GetEnumerator();
		while(it.MoveNext()) {
			EventBehaviour eb = it.Current.Value;
			if(eb.Gid == gid && null != eb.Event && eb.Event.EventType == BaseEvent.EType.TOGGLE) {
				MultiToggleEventBehaviour toggleEb = eb as MultiToggleEventBehaviour;
				if(null != toggleEb && toggleEb.IsLocked) {
					res.Add(toggleEb);
				}
			}
		}
		it.Dispose();
		return res;
	}

	/// <summary>
	/// Penalties are recomputed even when the index was not cached, so the pathfinder no longer
	/// weights a removed event's ground.
	/// </summary>
	public void RemoveEventBehaviour(int idx) {
		if(mLoadedEventBehaviourDic.ContainsKey(idx)) {
			mLoadedEventBehaviourDic.Remove(idx);
		}
		ResetGroundPenalty();
	}

	/// <summary>
	/// Searches the cached groups in dictionary order and returns the first ground with this index,
	/// or null.
	/// </summary>
	public Ground GetGround(int idx) {
		Dictionary<int, GroundGroup>.Enumerator it = mLoadedGroundGroupDic.GetEnumerator();
		while(it.MoveNext()) {
			KeyValuePair<int, GroundGroup> pair = it.Current;
			GroundGroup group = pair.Value;
			Ground ground = GetGroundByIdx(group, idx);
			if(null != ground) {
				return ground;
			}
		}
		it.Dispose();
		return null;
	}

	public Ground GetGround(int gid, int idx) {
		GroundGroup group;
		if(mLoadedGroundGroupDic.TryGetValue(gid, out group)) {
			return GetGroundByIdx(group, idx);
		}
		return null;
	}

	private Ground GetGroundByIdx(GroundGroup group, int idx) {
		for(int i = 0; i < group.GroundChild.Count; i++) {
			Ground ground = group.GroundChild[i];
			if(ground.Idx == idx) {
				return ground;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on x and z within 0.001 and ignores y, so a position at any height finds the ground
	/// beneath it.
	/// </summary>
	public Ground GetGround(Vector3 pos) {
		Dictionary<int, GroundGroup>.Enumerator it = mLoadedGroundGroupDic.GetEnumerator();
		while(it.MoveNext()) {
			KeyValuePair<int, GroundGroup> pair = it.Current;
			GroundGroup group = pair.Value;
			for(int i = 0; i < group.GroundChild.Count; i++) {
				Ground ground = group.GroundChild[i];
				if(Mathf.Abs(ground.Position.x-pos.x) < 0.001f && Mathf.Abs(ground.Position.z-pos.z) < 0.001f) {
					return ground;
				}
			}
		}
		it.Dispose();
		return null;
	}

	public Ground GetGround(int gid, Vector3 pos) {
		GroundGroup group;
		if(mLoadedGroundGroupDic.TryGetValue(gid, out group)) {
			return GetGroundByPosition(group, pos);
		}
		return null;
	}

	private Ground GetGroundByPosition(GroundGroup group, Vector3 pos) {
		for(int i = 0; i < group.GroundChild.Count; i++) {
			Ground ground = group.GroundChild[i];
			if(Mathf.Abs(ground.Position.x-pos.x) < 0.001f && Mathf.Abs(ground.Position.z-pos.z) < 0.001f) {
				return ground;
			}
		}
		return null;
	}

	/// <summary>
	/// Anyone may set the position, but only this class and its subclasses can read it.
	/// </summary>
	public Vector3 WillTriggerEventPosition {
		protected get { return mWillTriggerEventPosition; }
		set { mWillTriggerEventPosition = value; }
	}

	/// <summary>
	/// For each cached ground, finds the first walkable grid node within 0.1 on x and z and sets
	/// its penalty. Node positions are stored in thousandths of a unit, hence the 0.001 scale.
	/// Plain, toggle and invisible grounds cost 0. Event grounds cost from 5000 up to 40000 for
	/// boxes, so paths prefer going around them. Only one node per ground is set.
	/// </summary>
	protected void ResetGroundPenalty() {
		Dictionary<int, GroundGroup>.Enumerator git = mLoadedGroundGroupDic.GetEnumerator();
		while(git.MoveNext()) {
			var pair = git.Current;
			GroundGroup group = pair.Value;
			for(int j = 0; j < group.GroundChild.Count; j++) {
				Ground ground = group.GroundChild[j];
				Vector3 pos = ground.Position;
				for(int i = 0; i < mGridGraph.nodes.Length; i++) {
					GraphNode node = mGridGraph.nodes[i];
					if(!node.Walkable) {
						continue;
					}
					Vector3 curGroundPos = new Vector3(node.position.x*0.001f, pos.y, node.position.z*0.001f);
					if(Mathf.Abs(curGroundPos.x-pos.x) < 0.1f && Mathf.Abs(curGroundPos.z-pos.z) < 0.1f) {
						EventBehaviour eb = QueryEventBehaviour(ground.Idx);
						if(null == eb || eb.Event.EventType == BaseEvent.EType.TOGGLE || eb.Event.EventType == BaseEvent.EType.INVISIABLE) {
							node.Penalty = 0;
						} else {
							switch(eb.Event.EventType) {
							    case BaseEvent.EType.TRANSPARENT : node.Penalty = 20000; break;
							    case BaseEvent.EType.ARTIFACT_SAVE : node.Penalty = 25000; break;
							    case BaseEvent.EType.ACTIVE_GROUND : 
							    case BaseEvent.EType.RECOVERY : 
							    case BaseEvent.EType.M_ATTR : 
							    case BaseEvent.EType.ELITE_MONSTER : node.Penalty = 30000; break;
							    case BaseEvent.EType.PORTAL : node.Penalty = 35000; break;
							    case BaseEvent.EType.BOX : node.Penalty = 40000; break;
							    default: node.Penalty = 5000; break;
							}
						}
						break;
					}
				}
			}
		}
		git.Dispose();
	}

	/// <summary>
	/// Every ground layer from LAYER1 to LAYER28, in order.
	/// </summary>
	protected static readonly Ground.GroundLayer[] mGroundLayers = {
		Ground.GroundLayer.LAYER1,
		Ground.GroundLayer.LAYER2,
		Ground.GroundLayer.LAYER3,
		Ground.GroundLayer.LAYER4,
		Ground.GroundLayer.LAYER5,
		Ground.GroundLayer.LAYER6,
		Ground.GroundLayer.LAYER7,
		Ground.GroundLayer.LAYER8,
		Ground.GroundLayer.LAYER9,
		Ground.GroundLayer.LAYER10,
		Ground.GroundLayer.LAYER11,
		Ground.GroundLayer.LAYER12,
		Ground.GroundLayer.LAYER13,
		Ground.GroundLayer.LAYER14,
		Ground.GroundLayer.LAYER15,
		Ground.GroundLayer.LAYER16,
		Ground.GroundLayer.LAYER17,
		Ground.GroundLayer.LAYER18,
		Ground.GroundLayer.LAYER19,
		Ground.GroundLayer.LAYER20,
		Ground.GroundLayer.LAYER21,
		Ground.GroundLayer.LAYER22,
		Ground.GroundLayer.LAYER23,
		Ground.GroundLayer.LAYER24,
		Ground.GroundLayer.LAYER25,
		Ground.GroundLayer.LAYER26,
		Ground.GroundLayer.LAYER27, 
		Ground.GroundLayer.LAYER28
	};
}
