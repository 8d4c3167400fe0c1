/*
 * Runs a chest-opening reward sequence as a frame-driven state machine. OpenUI splits the chest
 * list into groups of up to three, spawns chest prefabs into the matching container layout, and
 * plays a staggered drop. Update then moves through the stages by polling pairs of flags and
 * timers: wait for the open animation, split the loot into goods and heroes, fly item boxes out
 * one per tick, wait for a background click, collect each item into the bag icon, and finally
 * present heroes through the recruit UI. When a chest is done, ProcessNextChest opens the next
 * chest in the group, and EndOpenThisLoopChest either starts the next group or ends with an
 * optional hero-experience screen. The finish and per-chest callbacks are static, so each OpenUI
 * call replaces them for every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using Quality = WelbeDex.Classes.DataDesc.DescObject.Quality;

public class UI_ChestRewardNew_Logic : BaseUIView
{
	//宝箱掉落间隔时间
	private float dropChestGapTime = 0.2f;
	//掉落完成后震动摄像机间隔
	private readonly float shakeCameraGapTime = 0.5f;

	/// <summary>
	/// Static, so a later OpenUI on any instance replaces it; EndOpenTotalChest calls it when all
	/// groups are done, and also on the empty-list and missing-prefab paths.
	/// </summary>
	private static ChestUIOnFinishDelegate chestUIOnFinishDelegate;
	/// <summary>
	/// Called by EndOpenOneChest once per finished chest, before that chest's objects are cleared;
	/// the single-chest OpenUI overload always leaves it null.
	/// </summary>
	private static ChestUIOnOpenDelegate chestUIOnOpenDelegate;
	private UI_ChestRewardNew_View chestRewardNewView;
	
	/// <summary>
	/// Gates the async hero model spawning in Update: it is cleared while a spawn request is
	/// pending and set again by the spawn callback, so only one request is in flight at a time.
	/// </summary>
	private bool load = true;
	/// <summary>
	/// True when OpenUI was given visibility false; the drop animation is then skipped and every
	/// chest opens at once without a click.
	/// </summary>
	private bool isChestsInvisiable;
	/// <summary>
	/// Stored by ProcessHeroExpUp and read only by ProcessExp at the end of the last group.
	/// </summary>
	private GUIBridge.ShowAddExpData[] heroExpData;
	
	//宝箱资源表
	private string chestLevel1ResName = "baoxiang_new_1_prefab";
	/// <summary>
	/// Together with the name above, one chest prefab per quality, picked by GetChestPrefabResName;
	/// CreateChestObjects spawns each from the bundle key "assets_" plus the same name.
	/// </summary>
	private string chestLevel2ResName = "baoxiang_new_2_prefab";
	private string chestLevel3ResName = "baoxiang_new_3_prefab";
	private string chestLevel4ResName = "baoxiang_new_4_prefab";
	private string chestLevel5ResName = "baoxiang_new_5_prefab";
	private string chestLevel6ResName = "baoxiang_new_6_prefab";

	//goodsBox表
	private string itemLevel1ResName = "fayin_box_tong";
	/// <summary>
	/// Item box prefabs picked by GetBoxPrefabResName; all of them are spawned from the single
	/// bundle key itemBoxKey.
	/// </summary>
	private string itemLevel2ResName = "fayin_box_lan";
	private string itemLevel3ResName = "fayin_box_huang";
	private string itemLevel4ResName = "fayin_box_zi";
	private string itemBoxKey = "assets_fayin_box";
	
	//物品消失特效资源名
	private string chestItemDisappearEffectResName = "Fx_ui_rec_disappear";
	/// <summary>
	/// Trail effect that flies from each collected item to the bag icon in
	/// ProcessCollectGoodsToBag.
	/// </summary>
	private readonly string bagEffectResName = "Fx_ui_trail_yellow";
	/// <summary>
	/// Created lazily in GetHeroPresent and reset to null whenever the recruit UI is closed; Update
	/// polls it for hero changes only while it is non-null.
	/// </summary>
	private UI_RecruitHero_Logic recruitHeroLogic;

	/// <summary>
	/// Set by ProcessHeroExpUp; when true, the last group ends in ProcessExp and waits for a click
	/// instead of calling the finish callback directly.
	/// </summary>
	private bool shouldProcessHeroExpData;
	/// <summary>
	/// The caller's own list, not a copy: GetPlayerHeros appends to it and ClosedUI clears it, so
	/// both changes show up in the list that was passed in.
	/// </summary>
	private List<Hero> playerOldHeros;
	
	/// <summary>
	/// Settlement screen opened by _OpenEndUI when several heroes were shown; its close callback is
	/// _BackToChestUI.
	/// </summary>
	UI_AdventureSettlement_Logic mAdventureSettlementView;
	LobbyInfo lobbyInfo;

	/// <summary>
	/// Chooses the full lobby intro in _EnterDoor. It is set true before the first hero of a chest
	/// and cleared in ProcessGetHero once the hero index is past 0.
	/// </summary>
	bool shouldEnterGateWhenRecruitHero;

	/***********************金宝箱自动展示增加*********************************/
	List<GameObject> heroModleList = new List<GameObject>();
	/***********************金宝箱自动展示增加*********************************/

	#region ChestUI动画处理	
	public void OpenUI(Chest chestToOpen, bool visibility, ChestUIOnFinishDelegate onFinishDelegate, List<Hero> playerHeros)
	{
		// Wraps one chest in a one-element list and forwards it with no per-chest callback.
		List<Chest> ch = new List<Chest>(1);
		ch.Add(chestToOpen);
		OpenUI(ch, visibility, onFinishDelegate, null, playerHeros);
	}
	
	public void OpenUI(List<Chest> chestList, bool visibility, ChestUIOnFinishDelegate onFinishDelegate, ChestUIOnOpenDelegate onOpenDelegate = null, List<Hero> playerHeros = null)
	{
		//打开UI到开始播放各种动画
		base.OpenUI();
		
		// Kept by reference so GetPlayerHeros can match dropped heroes against the player's
		// existing heroes and append new ones.
		playerOldHeros = playerHeros;

		// LobbyInfo is looked up on the object named "Root"; when it is not found, _EnterDoor
		// skips all lobby scene, sound and effect steps.
		GameObject gm = GameObject.Find("Root");
		if (gm != null)
		{
			lobbyInfo = gm.GetComponent<LobbyInfo>();
		}
		
		// Places the view at z = -750 in its parent's space each time it opens.
		gameObject.transform.localPosition = new Vector3(0, 0, -750);
		
		chestUIOnFinishDelegate = onFinishDelegate;
		chestUIOnOpenDelegate = onOpenDelegate;
		chestRewardNewView = GetComponent<UI_ChestRewardNew_View>();
		this.chestList = chestList;

		// Reset so the recruit background stays opaque unless the lobby intro runs again in
		// GetHeroPresent.
		isBuyChest = false;

		//没给安排宝箱
		if (chestList.Count == 0)
		{
			LogListener.LogError("传入ChestDetail数量为0");
			// An empty list spawns nothing and fires the finish callback straight away.
			EndOpenTotalChest(gameObject);
			return;
		}
		
		// When hidden, the chests are still created and opened so the loot flow runs; only their
		// container is inactive.
		chestRewardNewView.chestContainersContainer.SetActive(visibility);
		isChestsInvisiable = !visibility;

		chestDataIndexPointer = 0;
		int chestContainerIndex = 0;
		totalChestNumbers = chestList.Count;
		
		// Layouts are indexed by chest count minus one, with at most three per group. Example: 5
		// chests gives a first group of 3 in chestContainers[2]; EndOpenThisLoopChest later uses
		// chestContainers[1] for the remaining 2.
		if (totalChestNumbers >= 3)
		{
			chestContainerIndex = 2;
			thisLoopChestNumbers = 3;
		}
		else
		{
			chestContainerIndex = totalChestNumbers - 1;
			thisLoopChestNumbers = totalChestNumbers;
		}
		
		// CreateChestObjects spawns one chest per child of this container and reads that many
		// entries from chestList, so layout i is expected to have i + 1 children.
		chestContainerToUse = chestRewardNewView.chestContainers[chestContainerIndex];
		nowProcessingEffects = new List<GameObject>();
		//创建宝箱预设
		CreateChestObjects();
		if (isChestsInvisiable)
		{
			// Invisible chests skip the drop coroutine and open the first chest at once.
			ProcessOpenChest(gameObject);
			return;
		}
		
		//调用coroutine播放宝箱掉落动画
		StartCoroutine(PlayChestsDropAnimation(false));
	}
	
	//播放宝箱掉落动画，结束后开始流程
	//shouldDirectOpen代表播放完动画之后直接开始播放Open动画，不等待玩家点击
	IEnumerator PlayChestsDropAnimation(bool shouldDirectOpen)
	{
		// Chests appear one after another, dropChestGapTime apart. The shake coroutine runs on its
		// own, so its shake overlaps later drops, and Immortal chests hold a further 0.8 seconds
		// before their description is hidden.
		foreach (GameObject chestObject in nowProcessingChestObjects)
		{
			chestObject.SetActive(true);
			UI_GameEvent_Chest chestEvent = chestObject.GetComponent<UI_GameEvent_Chest>();
			StartCoroutine(ShakeCamera(shakeCameraGapTime));
			
			yield return new WaitForSeconds(dropChestGapTime);
			
			if (chestEvent.ChestQuality == Quality.Immortal)
			{
				yield return new WaitForSeconds(0.8f);
				chestEvent.HideDescription();
			}
		}
		
		// The first group (called with false) waits for a background click; later groups are
		// called with true and open straight away.
		if (shouldDirectOpen == false)
		{
			UIEventListener.Get(chestRewardNewView.background).onClick = ProcessOpenChest;
		}
		else
		{
			ProcessOpenChest(this.gameObject);
		}
	}
	
	//点击开始开宝箱流程
	void ProcessOpenChest(GameObject obj)
	{
		// The click handler is removed first so further clicks cannot restart an open that is
		// already running.
		UIEventListener.Get(chestRewardNewView.background).onClick = null;

		// Immortal chests are moved to the center anchor before their open animation starts.
		if (nowProcessingChestObjects[nowProcessingChestIndex].GetComponent<UI_GameEvent_Chest>().ChestQuality == Quality.Immortal)
		{
			ProcessEpicChestMoveToCenter();	
		}

		// PlayOpenAnimation returns the animation length, and Update releases the loot 0.6 seconds
		// before it ends. Example: a 2.0 second animation releases the loot after 1.4 seconds.
		openChestAnimationTotalTime = nowProcessingChestObjects[nowProcessingChestIndex].GetComponent<UI_GameEvent_Chest>().PlayOpenAnimation();
		shouldWaitOpenChestAnimationEnd = true;
	}

	//处理史诗宝箱移动到中间
	void ProcessEpicChestMoveToCenter()
	{
		GameObject chestObj = nowProcessingChestObjects[nowProcessingChestIndex];
		Hashtable chestTable = new Hashtable();
		// World-space move to the center anchor over 0.1 seconds.
		chestTable.Add("position", chestRewardNewView.centerChestPosition.transform.position);
		chestTable.Add("islocal", false);
		chestTable.Add("time", 0.1f);
		iTween.MoveTo(chestObj, chestTable);
	}
	#endregion

	#region ItemOut处理
	//处理宝箱内物品飞出到1~5个框

	void Update()
	{
		// Each block below pairs a flag with a timer: while the timer is under its total it
		// accumulates Time.deltaTime, and then the flag is cleared, the timers are reset and the
		// next stage is called. Blocks run in written order within one frame, so a stage started
		// by an earlier block can run in the same frame.
		if (shouldWaitToProcessItemsOutComplete)
		{
			if (processItemsOutCompleteTimer < processItemsOutCompleteTotalTime)
			{
				processItemsOutCompleteTimer += Time.deltaTime;
			}
			else
			{
				shouldWaitToProcessItemsOutComplete = false;
				processItemsOutCompleteTimer = 0f;
				processItemsOutCompleteTotalTime = 0f;
				ProcessItemsOutComplete();
			}
		}

		// Runs after the last item has reached the bag and the trail time has passed. It starts
		// hero presentation at index 0 with the lobby intro enabled.
		if (shouldWaitToEndOpenChestGoods)
		{
			if (endChestOpenTimer < endChestOpenTotalTime)
			{
				endChestOpenTimer += Time.deltaTime;
			}
			else
			{
				shouldWaitToEndOpenChestGoods = false;
				endChestOpenTimer = 0f;
				endChestOpenTotalTime = 0f;
				
				nowProcessingHeroIndex = 0;
				shouldEnterGateWhenRecruitHero = true;
				ProcessGetHero();
			}
		}

		// While several heroes are being shown, polls the recruit UI's isChangeHero each frame. It
		// moves to the next hero, or opens the end UI after the last.
		if (shouldWaitHeroUIShow)
		{
			if (recruitHeroLogic != null && recruitHeroLogic.isChangeHero)
			{
				if (nowProcessingHeroIndex != heroList.Count - 1)
				{
					_ProcessNextHero(gameObject);
				}
				else
				{
					_OpenEndUI(null);
				}
			}
		}
		
		if (shouldWaitOpenChestAnimationEnd)
		{
			// Stops 0.6 seconds short of the open animation's length, so the items burst out
			// during its tail.
			if (openChestAnimationTimer < openChestAnimationTotalTime - 0.6f)
			{
				openChestAnimationTimer += Time.deltaTime;
			}
			else
			{
				shouldWaitOpenChestAnimationEnd = false;
				openChestAnimationTimer = 0f;

				Chest currentChest = nowProcessingChestDatas[nowProcessingChestIndex];
				GoodsToDrop[] loot = currentChest.Loots;
				// A chest with null Loots ends through the error path and moves on to the next
				// chest.
				if (loot == null)
				{
					ProcessItemOutNull("宝箱Loots数组为null");
					return;
				}

				// Fresh lists for every chest; ProcessRewardsLists fills them from the loot array.
				goodsList = new List<Goods>();
				heroList = new List<HeroTrainingUIController.RecruitHero>();
				
				//把列表分成物品列表和英雄列表
				ProcessRewardsLists(loot);

				// Both arrays are sized to the goods count and filled slot by slot by
				// ProcessItemBoxOut through nowDropingItemNumber.
				nowProcessingItemBoxes = new GameObject[goodsList.Count];
				nowProcessingChestItems = new GameObject[goodsList.Count];
				shouldProcessItemBoxOut = true;
			}
		}

		// collectGoodGapTime starts at 0, so the first item is collected on the first frame after
		// the click; later items follow every 0.1 seconds.
		if (shouldWaitToCollectGood)
		{
			if (collectGoodTimer < collectGoodGapTime)
			{
				collectGoodTimer += Time.deltaTime;
			}
			else
			{
				collectGoodGapTime = 0.1f;
				collectGoodTimer = 0f;
				
				//每出来一个就进背包			
				ProcessCollectGoodsToBag();	
			}	
		}

		// On the frame the open wait finishes, itemBoxOutTimer (0) is not below itemBoxOutGapTime
		// (0), so the first box leaves that same frame; later boxes are 0.1 seconds apart.
		if (shouldProcessItemBoxOut)
		{
			if (itemBoxOutTimer < itemBoxOutGapTime)
			{
				itemBoxOutTimer += Time.deltaTime;
			}
			else
			{
				itemBoxOutGapTime = 0.1f;
				itemBoxOutTimer = 0f;
				ProcessItemBoxOut();
			}
		}

		/***********************金宝箱自动展示增加*********************************/
		if (startload && heroList != null && load && pos < heroList.Count)
		{
			// Spawns the hero models one at a time, hidden, under the recruit UI's model parent.
			// pos advances only when the callback gets an object, so after a null result load
			// stays false and no later spawn is requested.
			load = false;
			AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>(heroList[pos].Current.ResName, new Vector3(0, -2, -1), recruitHeroLogic.modleParent, 
			delegate(GameObject go) 
			{
				if (go != null)
				{
					pos++;
					load = true;
					go.SetActive(false);
					heroModleList.Add(go);
				}
			});
		}
		// Applies a deferred SetIdleDontFly request once the recruit UI exists, then clears it.
		if (isDontFlyIdle)
		{
			if (recruitHeroLogic != null)
			{
				recruitHeroLogic.SetIdleDontFly();
				isDontFlyIdle = false;
			}
		}
		/***********************金宝箱自动展示增加*********************************/
	}

	/***********************金宝箱自动展示增加*********************************/
	void Load()
	{
		// Destroys the models from any earlier run and restarts spawning from index 0; only the
		// lobby-intro path of _EnterDoor calls it.
		for (int i = 0; i < heroModleList.Count; i++)
		{
			Destroy(heroModleList[i]);
		}
		heroModleList.Clear();
		pos = 0;
		load = true;
		startload = true;
	}
	/***********************金宝箱自动展示增加*********************************/

	void ProcessGetHero()
	{
		// When there are heroes, the current chest and the root container are hidden while the
		// recruit UI is shown. With no heroes, _ProcessNextHero raises the index to 1, which is
		// past an empty list, so the chest ends.
		if (heroList != null && heroList.Count > 0)
		{
			nowProcessingChestObjects[nowProcessingChestIndex].SetActive(false);
			if (chestRewardNewView.rootContainer != null)
			{
				chestRewardNewView.rootContainer.SetActive(false);
			}
			if (nowProcessingHeroIndex > 0)
			{
				shouldEnterGateWhenRecruitHero = false;
			}
		}
		else
		{
			_ProcessNextHero(gameObject);
			return;
		}
		GetHeroPresent();
	}

	void GetHeroPresent()
	{
		// Makes sure the recruit camera has an AudioSource, because _EnterDoor assigns that
		// component to NGUITools.audioSource.
		if (lobbyInfo != null)
		{
			AudioSource asd = lobbyInfo.RecruitTable.MainCamera.GetComponent<AudioSource>();
			if (asd == null)
			{
				lobbyInfo.RecruitTable.MainCamera.gameObject.AddComponent<AudioSource>();
			}
		}
		if (recruitHeroLogic == null)
		{
			// The recruit UI is opened once and kept inactive until _EnterDoor turns it on.
			var ui_go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RecruitHero, GUIBridge.UI_Root);
			recruitHeroLogic = ui_go.AddComponent<UI_RecruitHero_Logic>();
			recruitHeroLogic.gameObject.SetActive(false);
		}
		
		// With the intro flag set but no LobbyInfo, no coroutine is started here.
		if (shouldEnterGateWhenRecruitHero)
		{
			if (lobbyInfo != null)
			{
				isBuyChest = true;
				StartCoroutine(_EnterDoor(true, heroList[nowProcessingHeroIndex].Current));
			}
		}
		else
		{
			StartCoroutine(_EnterDoor(false, heroList[nowProcessingHeroIndex].Current));
		}
	}

	IEnumerator _EnterDoor(bool isTrue, Hero newHero)
	{
		// The intro path restarts the lobby animation, switches to the recruit scene and waits 4
		// seconds in total (3.5 plus 0.5) before the hero effect plays, then 1.5 seconds before
		// shaking the recruit camera.
		if (lobbyInfo != null)
		{
			if (isTrue)
			{
				Load();
				NGUITools.audioSource = lobbyInfo.RecruitTable.MainCamera.GetComponent<AudioSource>();
				lobbyInfo.mRecruitCPA.Stop();
				lobbyInfo.mRecruitCPA.playOnStart = true;
				lobbyInfo.mRecruitCPA.Play();
				lobbyInfo.SetEffects(herosEndRarity);
				lobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Recruit);
				lobbyInfo.mEffect.gameObject.SetActive(false);
				SetEffectActive(-1);
				yield return new WaitForSeconds(3.5f);
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				SetEffectActive(-1);
			}

			if (heroList.Count > 1)
			{
				// The per-frame isChangeHero polling in Update is turned on only when more than
				// one hero is shown.
				shouldWaitHeroUIShow = true;
			}
			SetHeroEffect(newHero);
			yield return new WaitForSeconds(1.5f);
			//摄像机震动：向下震动幅度为0.5f
			iTween.ShakePosition(lobbyInfo.RecruitTable.MainCamera.gameObject, new Vector3(0, 0.5f, 0), 0.3f);
		}

		if (recruitHeroLogic == null)
		{
			yield break;
		}
		recruitHeroLogic.gameObject.SetActive(true);
		// Models from Load are handed over only for the first hero of a chest.
		if (nowProcessingHeroIndex == 0)
		{
			recruitHeroLogic.SetHeroModles(heroModleList);
		}
		// Callback choice: a hero that is not last advances through _ProcessNextHero, the last of
		// several opens the settlement UI through _OpenEndUI, and a single hero returns through
		// _BackToChestUI with no second callback.
		if ((heroList.Count - 1) != nowProcessingHeroIndex)
		{
			recruitHeroLogic.OpenUI(newHero, heroList[nowProcessingHeroIndex].IsRecruit, _ProcessNextHero, _OpenEndUI, (heroList.Count > 1), nowProcessingHeroIndex);
		}
		else if (heroList.Count > 1)
		{
			recruitHeroLogic.OpenUI(newHero, heroList[nowProcessingHeroIndex].IsRecruit, _OpenEndUI, _OpenEndUI, (heroList.Count > 1), nowProcessingHeroIndex);
		}
		else
		{
			recruitHeroLogic.OpenUI(newHero, heroList[nowProcessingHeroIndex].IsRecruit, _BackToChestUI, null, false, 0);
		}	
		// The background becomes transparent only after GetHeroPresent took the lobby-intro path.
		recruitHeroLogic.SetBackgroundTransparent(isBuyChest);
	}

	void _BackToChestUI(GameObject go)
	{
		// Closes the recruit UI, returns the lobby to its main scene and audio source, then
		// advances. With an exhausted or cleared hero list, that ends the current chest.
		if (recruitHeroLogic != null)
		{
			recruitHeroLogic.CloseUI(0f);
			recruitHeroLogic = null;
		}
		if (lobbyInfo != null)
		{
			lobbyInfo.mRecruitCPA.Stop();
			lobbyInfo.mRecruitCPA.playOnStart = true;
			lobbyInfo.mRecruitCPA.Play();
			lobbyInfo.ChangeScene(LobbyInfo.LobbyTable.Main);
			NGUITools.audioSource = lobbyInfo.MainTable.MainCamera.GetComponent<AudioSource>();
		}
		_ProcessNextHero(null);
	}
	
	void _ProcessNextHero(GameObject go)
	{
		if (recruitHeroLogic != null)
		{
			recruitHeroLogic.HideUI();
		}
		// When a settlement view exists, the recruit reference is dropped after hiding, so the
		// close further down is skipped.
		if (mAdventureSettlementView != null)
		{
			mAdventureSettlementView.CloseUI();
			recruitHeroLogic = null;
		}

		nowProcessingHeroIndex++;
		// Past the last hero, the root container comes back and the chest is finished; otherwise
		// the next hero is presented.
		if (heroList.Count <= nowProcessingHeroIndex)
		{
			if (chestRewardNewView.rootContainer != null)
			{
				chestRewardNewView.rootContainer.SetActive(true);
			}
			EndOpenOneChest();
			
			if (recruitHeroLogic != null)
			{
				recruitHeroLogic.CloseUI(0f);
				recruitHeroLogic = null;
			}
		}
		else
		{
			ProcessGetHero();
		}
	}

	void _OpenEndUI(GameObject go)
	{
		shouldWaitHeroUIShow = false;
		// StopAllCoroutines stops every coroutine on this component, including a pending
		// _EnterDoor or camera shake.
		StopAllCoroutines();
		if (recruitHeroLogic != null)
		{
			recruitHeroLogic.CloseUI(0f);
			recruitHeroLogic = null;
			SetEffectActive(-1);
		}
		
		// With no heroes left it returns without opening the settlement UI or ending the chest.
		if (heroList == null || heroList.Count == 0)
		{
			return;
		}
		GameObject gm = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureSettlement, GUIBridge.UI_Root);
		if (gm != null)
		{
			mAdventureSettlementView = gm.AddComponent<UI_AdventureSettlement_Logic>();
			mAdventureSettlementView.OpenLotteryEndUI(heroList, _BackToChestUI);
		}
		// Clearing the list means _ProcessNextHero, reached through _BackToChestUI when the
		// settlement closes, sees an empty list and ends the chest.
		heroList.Clear();
	}
	
	void ProcessRewardsLists(GoodsToDrop[] loots)
	{
		// Each non-null loot either becomes a goods entry with its Amount, or, when it is a
		// fragment or unknown as goods, is resolved as a hero. Heroes already in playerOldHeros
		// are added as Idle recruits; new ones are added as Hero recruits with IsRecruit false.
		// herosEndRarity tracks the highest rarity found.
		for (int i = 0; i < loots.Length; ++i)
		{
			if (loots[i] != null)
			{
				HeroTrainingUIController.RecruitHero tempRecruitHeroWithFragment = new HeroTrainingUIController.RecruitHero();
				Goods tempGood = Goods.GoodsFetcher.GetGoodsCopy(loots[i].Idx);
				//将goods放入goods列表 除碎片物品
				if (tempGood != null && tempGood.GType != Goods.GoodsType.Fragment)
				{
					tempGood.Count = loots[i].Amount;
					goodsList.Add(tempGood);
				}
				//将hero放入hero列表
				else
				{
					Hero tempHero = GetPlayerHeros(loots[i].Idx);
					if (tempHero != null)
					{
						tempRecruitHeroWithFragment = GameUtils.GetRecruitHero(tempHero.Idx, HeroTrainingUIController.WarriorQueueType.Idle, -1);
						if (tempRecruitHeroWithFragment != null)
						{
							if (tempRecruitHeroWithFragment.Current.HeroRarity > herosEndRarity)
							{
								herosEndRarity = tempRecruitHeroWithFragment.Current.HeroRarity;
							}
							heroList.Add(tempRecruitHeroWithFragment);
							continue;
						}
					} 
					tempRecruitHeroWithFragment = GameUtils.GetRecruitHero(loots[i].Idx, HeroTrainingUIController.WarriorQueueType.Hero, -1);
					if (tempRecruitHeroWithFragment != null)
					{
						if (tempRecruitHeroWithFragment.Current.HeroRarity > herosEndRarity)
						{
							herosEndRarity = tempRecruitHeroWithFragment.Current.HeroRarity;
						}
						tempRecruitHeroWithFragment.IsRecruit = false;
						heroList.Add(tempRecruitHeroWithFragment);
					}
					else
					{
						// Reached when the index resolves neither as goods nor as a hero; i + 1
						// counts the loots processed so far.
						LogListener.LogWarning("物品未查出，idx = " + loots[i].Idx + ".已查出 " + (i + 1) + " 个物品");
					}
				}
			}
		}
	}

	Hero GetPlayerHeros(int idx)
	{
		// Returns the copy only when playerOldHeros already holds a hero with the same
		// FragmentIdx. Otherwise it appends the copy and returns null. Example: the first drop of
		// a hero gives null and adds it; a second drop of that hero in the same run then returns
		// the copy.
		Hero copyValue = Hero.HeroFetcher.GetHeroCopy(idx);
		if (playerOldHeros != null && copyValue != null)
		{
			for (int i = 0; i < playerOldHeros.Count; i++)
			{
				if (playerOldHeros[i].FragmentIdx == copyValue.FragmentIdx)
				{
					return copyValue;
				}
			}
			playerOldHeros.Add(copyValue);
		}
		return null;
	}
#endregion
	#region ItemCollect处理
	//处理所有物品搜集到背包
	
	void ProcessCollectGoodsToBag()
	{
		// Does nothing once every item slot has been collected or when no items were created.
		if (nowProcessingChestItems == null || nowProcessingChestItems.Length <= nowCollectedGoodsNumber)
		{
			return;
		}
		
		//直接去掉盒子，创建一个新的BagIcon到盒子位置，然后播放从那里走到箱子UI上，
		//然后在箱子UI处实现放大效果,然后再直接将新的BagIcon destroy掉
		GameObject nowProcessingEquiment = nowProcessingChestItems[nowCollectedGoodsNumber];
		if (nowProcessingEquiment == null)
		{
			return;	
		}

		//销毁盒子
		Destroy(nowProcessingItemBoxes[nowCollectedGoodsNumber]);

		GameObject disappearEffect = GUIBridge.Instance.CreatEffect(chestItemDisappearEffectResName);
		if (disappearEffect != null)
		{
			nowProcessingEffects.Add(disappearEffect);
			disappearEffect.transform.SetParent(nowProcessingEquiment.transform.parent);
			disappearEffect.transform.position = nowProcessingEquiment.transform.position;
			disappearEffect.transform.localScale = Vector3.one;
		}
		else
		{
			LogListener.LogError("宝箱物品消失特效丢失");
		}
		
		//新建拖尾的Trial
		float tempCollectAnimationTime = 0.2f;
		float tempRandomRangeX = 0, tempRandomRangeY = 0;
		float tempRange = 0.3f;
		Vector3 observerPoint = Vector3.zero;
		chestRewardNewView.bagIconSprite.gameObject.SetActive(true);
		
		GameObject tempTrial = GUIBridge.Instance.CreatEffect(bagEffectResName);
		if (tempTrial != null)
		{
			tempTrial.transform.parent = chestRewardNewView.bagIconSprite.transform;
			tempTrial.transform.localPosition = Vector3.zero;
		}
		else
		{
			tempTrial = new GameObject("ERROR_Fx_ui_trail");
		}
		
		tempTrial.SetActive(false);
		tempTrial.transform.parent = nowProcessingEquiment.transform.parent;
		tempTrial.transform.localScale = Vector3.one;
		tempTrial.transform.position = nowProcessingEquiment.transform.position;
		tempTrial.SetActive(true);

		// The trail's middle path point is the midpoint between item and bag, shifted by up to
		// ±0.3 on x and y. Example: item at (0,0) and bag at (2,0) give a control point in
		// [0.7,1.3] by [-0.3,0.3].
		tempRandomRangeX = Random.Range(-tempRange, tempRange);
		tempRandomRangeY = Random.Range(-tempRange, tempRange);
		
		observerPoint = (tempTrial.transform.position + chestRewardNewView.bagIconSprite.transform.position) * 0.5f;
		observerPoint += Vector3.right * tempRandomRangeX + Vector3.up * tempRandomRangeY;
		
		Vector3[] functionIterationCallPoints = new Vector3[3];
		functionIterationCallPoints[0] = tempTrial.transform.position;
		functionIterationCallPoints[1] = observerPoint;
		functionIterationCallPoints[2] = chestRewardNewView.bagIconSprite.transform.position;
		
		Hashtable arg = new Hashtable();
		
		arg.Add("path", functionIterationCallPoints);
		arg.Add("time", tempCollectAnimationTime);
		arg.Add("easetype", iTween.EaseType.easeOutQuad);
		
		nowCollectedGoodsNumber++;
		
		//重置所有变量
		if (nowCollectedGoodsNumber == nowProcessingChestItems.Length)
		{
			nowCollectedGoodsNumber = 0;
			shouldWaitToCollectGood = false;
			collectGoodGapTime = 0;
			endChestOpenTotalTime = tempCollectAnimationTime;
			shouldWaitToEndOpenChestGoods = true;
		}
		
		iTween.MoveTo(tempTrial.gameObject, arg);
		tempTrial.gameObject.SetActive(true);
		nowProcessingEquiment.SetActive(false);

		Hashtable tempArgs = new Hashtable();
		tempArgs.Add("amount", Vector3.one * 1.2f);
		tempArgs.Add("time", 0.1f);
		// iTween calls DestroyTrial on this object with the trail as argument when the 0.1 second
		// bag punch ends, so each trail is removed right after its punch.
		tempArgs.Add("onComplete", "DestroyTrial");
		tempArgs.Add("onCompleteparams", tempTrial);
		tempArgs.Add("oncompletetarget", gameObject);
		iTween.PunchScale(chestRewardNewView.bagIconSprite.gameObject, tempArgs);
	}
#endregion

	#region 跳英雄相关
	void ProcessGetHeroEffect()
	{
		if (heroList != null && heroList.Count > 0)
		{
			string tempEffectName = string.Empty;
			// Rarity S or above, across all chests so far, picks the gold flash; the effect is
			// parented to this UI at its origin.
			if (herosEndRarity >= Hero.Rarity.S)
			{
				tempEffectName = "Fx_ui_recruit_flash_gold";
			}
			else
			{
				tempEffectName = "Fx_ui_recruit_flash";
			}
			GameObject tempEffect = GUIBridge.Instance.CreatEffect(tempEffectName);
			if (tempEffect != null)
			{
				tempEffect.transform.SetParent(gameObject.transform);
				tempEffect.transform.localPosition = Vector3.zero;
				tempEffect.transform.localScale = Vector3.one;
				nowProcessingEffects.Add(tempEffect);
			}
		}
		else
		{
			return;
		}
	}

	private GameObject SHeroEffect;
	private GameObject AHeroEffect;
	private GameObject BHeroEffect;
	//播放英雄特效
	void SetHeroEffect(Hero mHero)
	{
		// Each tier's effect is created once under the parent of lobbyInfo.mEffect and reused
		// after that; SS shares the S effect, and other rarities change nothing.
		Transform trans = lobbyInfo.mEffect.transform.parent;
		string effName = string.Empty;
		switch (mHero.HeroRarity)
		{
			case Hero.Rarity.B:
				if (BHeroEffect == null)
				{
					effName = "fx_recruit03";
					BHeroEffect = CreatEffect(effName, trans);
				}
				SetEffectActive(0);
				break;
			case Hero.Rarity.A:
				if (AHeroEffect == null)
				{
					effName = "fx_recruit02";
					AHeroEffect = CreatEffect(effName, trans);
				}
				SetEffectActive(1);
				break;
			case Hero.Rarity.S:
			case Hero.Rarity.SS:
				if (SHeroEffect == null)
				{
					effName = "fx_recruit01";
					SHeroEffect = CreatEffect(effName, trans);	
				}
				SetEffectActive(2);
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// 设置特效是否显示
	/// </summary>
	void SetEffectActive(int pos)
	{
		// pos 0 shows B, 1 shows A, anything above 1 shows S; -1 hides all three.
		if (SHeroEffect != null)
		{
			SHeroEffect.SetActive(pos > 1);
		}
		if (AHeroEffect != null)
		{
			AHeroEffect.SetActive(pos == 1);
		}
		if (BHeroEffect != null)
		{
			BHeroEffect.SetActive(pos == 0);
		}
	}
	/// <summary>
	/// 创造特效
	/// </summary>
	/// <returns>The creat effect.</returns>
	/// <param name="effName">Eff name.</param>
	/// <param name="trans">Trans.</param>
	GameObject CreatEffect(string effName, Transform trans)
	{
		if (string.IsNullOrEmpty(effName))
		{
			return null;
		}
		GameObject eff = GUIBridge.Instance.CreatEffect(effName);
		if (eff != null)
		{
			// Deactivated while it is reparented and reset, then activated again so it starts at
			// the new place.
			eff.SetActive(false);
			eff.transform.parent = trans;
			eff.transform.localScale = Vector3.one;
			eff.transform.localPosition = Vector3.zero;
			eff.SetActive(true);
		}
		return eff;
	}
	#endregion

	void DestroyTrial(GameObject obj)
	{
		// Target of the iTween completion message set in ProcessCollectGoodsToBag.
		Destroy(obj);
	}

	public override void ClosedUI(float delay = 0f)
	{
		// Hides the view, empties and drops all lists, and destroys the tier effects. The base
		// call always gets 1, whatever delay is passed in.
		gameObject.SetActive(false);
		if (chestList != null)
		{
			chestList.Clear();
			chestList = null;
		}
		if (goodsList != null)
		{
			goodsList.Clear();
			goodsList = null;
		}
		if (heroList != null)
		{
			heroList.Clear();
			heroList = null;
		}
		if (nowProcessingEffects != null)
		{
			nowProcessingEffects.Clear();
			nowProcessingEffects = null;
		}
		if (playerOldHeros != null)
		{
			playerOldHeros.Clear();
			playerOldHeros = null;
		}
		if (SHeroEffect != null)
		{
			Destroy(SHeroEffect);
			SHeroEffect = null;
		}
		if (AHeroEffect != null)
		{
			Destroy(AHeroEffect);
			AHeroEffect = null;
		}
		if (BHeroEffect != null)
		{
			Destroy(BHeroEffect);
			BHeroEffect = null;
		}
		base.ClosedUI(1);
	}

	public void SetOpenGate(bool shouldOpenGate)
	{
		// Sets the lobby-intro flag directly; ProcessItemBoxOut and the Update end-of-goods stage
		// set it to true again before heroes are shown.
		shouldEnterGateWhenRecruitHero = shouldOpenGate;
	}

	void EndOpenOneChest()
	{
		// Order matters: the per-chest callback runs before the chest's objects are destroyed and
		// before the next chest starts.
		if (chestUIOnOpenDelegate != null)
		{
			chestUIOnOpenDelegate();
		}
		ClearOpenChest();
		ProcessNextChest();
	}

	void ClearOpenChest()
	{
		// Destroys the item and box objects of the finished chest and resets the hero index for
		// the next chest.
		if (nowProcessingChestItems != null)
		{
			foreach (GameObject nowObject in nowProcessingChestItems)
			{
				Destroy(nowObject);
			}
		}
		nowProcessingChestItems = null;
	
		if (nowProcessingItemBoxes != null)
		{
			foreach (GameObject nowObject in nowProcessingItemBoxes)
			{
				Destroy(nowObject);
			}
		}
		nowProcessingItemBoxes = null;

		nowProcessingHeroIndex = 0;
		chestRewardNewView.bagIconSprite.gameObject.SetActive(false);
	}

	void ProcessNextChest()
	{
		// Moves through the current group; once past its size, the group is torn down and the next
		// group or the end follows.
		nowProcessingChestIndex++;
		
		if (nowProcessingChestIndex >= thisLoopChestNumbers)
		{
			EndOpenThisLoopChest();
		}
		else
		{
			ProcessOpenChest(this.gameObject);
		}
	}
	
	void EndOpenThisLoopChest()
	{
		ClearLoop();
		
		// chestDataIndexPointer counts the chests already spawned. Example: with 5 chests, the
		// pointer is 3 after the first group, leaving 2, so layout 1 is used for a group of 2.
		int tempResidualChestNumbers = totalChestNumbers - chestDataIndexPointer;
		if (tempResidualChestNumbers <= 0)
		{
			if (shouldProcessHeroExpData)
			{
				ProcessExp();
			}
			else
			{
				EndOpenTotalChest(gameObject);
			}
			return;
		}
		
		int chestContainerIndex = 0;
		if (tempResidualChestNumbers >= 3)
		{
			chestContainerIndex = 2;
			thisLoopChestNumbers = 3;
		}
		else
		{
			chestContainerIndex = tempResidualChestNumbers - 1;
			thisLoopChestNumbers = tempResidualChestNumbers;
		}

		chestContainerToUse = chestRewardNewView.chestContainers[chestContainerIndex];
		nowProcessingEffects = new List<GameObject>();
		//创建宝箱预设
		CreateChestObjects();
		
		if (isChestsInvisiable)
		{
			ProcessOpenChest(gameObject);
		}
		else
		{
			StartCoroutine(PlayChestsDropAnimation(true));
		}
	}

	void ClearLoop()
	{
		// Destroys every chest object of the finished group; CreateChestObjects allocates new
		// arrays for the next group.
		foreach (GameObject thisChest in nowProcessingChestObjects)
		{
			Destroy(thisChest);
		}
		nowProcessingChestObjects = null;
		nowProcessingChestDatas = null;
	}
	
	public void ProcessHeroExpUp(GUIBridge.ShowAddExpData[] heroExpData, Hero[] addExpHero)
	{
		// Fetches the view if OpenUI has not set it yet. Hero slots beyond the given heroes are
		// hidden, and extra heroes beyond the slots are not shown.
		if (chestRewardNewView == null)
		{
			chestRewardNewView = GetComponent<UI_ChestRewardNew_View>();
		}
		this.heroExpData = heroExpData;
		//显示宠物
		if (chestRewardNewView.AddExpHeros != null && addExpHero != null)
		{
			//显示图片信息， 如果没有 则放到最后有多少个显示多少个
			for (int i = 0; i < chestRewardNewView.AddExpHeros.Length; i++)
			{
				if (i >= addExpHero.Length)
				{
					chestRewardNewView.AddExpHeros[i].gameObject.SetActive(false);
				}
				else
				{
					chestRewardNewView.AddExpHeros[i].SetValue(addExpHero[i], false);
				}
			}
		}
		shouldProcessHeroExpData = true;
	}
	
	void ProcessExp()
	{
		// Each slider is first set to the original level and experience, then animated from
		// original to new values. Sliders are indexed by entry, so there must be at least as many
		// sliders as entries. Example: OriExp 50 with a maximum of 200 fills the bar to 0.25.
		if (chestRewardNewView.heroExpSlider != null && heroExpData != null)
		{
			//进度条
			for (int i = 0; i < heroExpData.Length; i++)
			{
				//宠物等级
				if (chestRewardNewView.heroExpSlider[i].CurLv != null)
				{
					chestRewardNewView.heroExpSlider[i].CurLv.text = LTLocalization.Get(920000007, new object[] { heroExpData[i].OriLv });
				}
				//经验
				if (chestRewardNewView.heroExpSlider[i].ExpProgress != null)
				{
					chestRewardNewView.heroExpSlider[i].ExpProgress.text = LTLocalization.Get(920000013, new object[] { heroExpData[i].OriExp, GameUtils.GetHeroMaxExp(heroExpData[i].OriLv, heroExpData[i].HeroId) });
				}
				//进度条
				if (chestRewardNewView.heroExpSlider[i].ExpSlider != null)
				{
					chestRewardNewView.heroExpSlider[i].ExpSlider.value = (float)heroExpData[i].OriExp / (float)GameUtils.GetHeroMaxExp(heroExpData[i].OriLv, heroExpData[i].HeroId);
				}
			}
			if (chestRewardNewView.addHeroLvContainer != null)
			{
				chestRewardNewView.addHeroLvContainer.gameObject.SetActive(true);
				for (int i = 0; i < heroExpData.Length; i++)
				{
					chestRewardNewView.heroExpSlider[i].Reset();
					chestRewardNewView.heroExpSlider[i].gameObject.SetActive(true);
					chestRewardNewView.heroExpSlider[i].PlayAddExp(heroExpData[i].HeroId, heroExpData[i].OriLv, heroExpData[i].NewLv, heroExpData[i].OriExp, heroExpData[i].NewExp, heroExpData[i].AddExp, 30, null);
				}
			}
		}
		
		if (chestRewardNewView.addHeroLvContainer != null)
		{
			chestRewardNewView.addHeroLvContainer.GetComponent<UIGrid>().Reposition();
		}
		// The final finish callback waits for one more background click.
		UIEventListener.Get(chestRewardNewView.background).onClick = EndOpenTotalChest;
	}
	
	void EndOpenTotalChest(GameObject obj)
	{
		// Fires the static finish callback if one is set; it can run more than once, since several
		// paths lead here.
		if (chestUIOnFinishDelegate != null)
		{
			chestUIOnFinishDelegate();
		}
		LogListener.Log("所有宝箱均处理完");
	}

	void ProcessItemBoxOut()
	{
		// Called once per tick from Update and emits one item per call, tracked by
		// nowDropingItemNumber.
		List<Goods> goodsList2 = goodsList;
		if (goodsList2 == null)
		{
			ProcessItemOutNull("宝箱Loots数组为null");
			return;
		}
		// Only 1 to 6 goods have box layouts. Any other count goes straight to hero presentation
		// when heroes dropped, and otherwise ends the chest as an error. Example: a chest of only
		// hero fragments has 0 goods and goes to OpenHeroUIDelay.
		if (goodsList2.Count <= 0 || goodsList2.Count > 6)
		{
			if (heroList != null && heroList.Count > 0)
			{
				nowProcessingHeroIndex = 0;
				shouldEnterGateWhenRecruitHero = true;
				StartCoroutine(OpenHeroUIDelay());
				nowCollectedGoodsNumber = 0;
				shouldWaitToCollectGood = false;
				shouldProcessItemBoxOut = false;
				collectGoodGapTime = 0;
			}
			else
			{
				ProcessItemOutNull("宝箱Loots数组长度错误，长度为" + goodsList2.Count);
			}
			return;
		}

		Transform itemOutStartPoint = nowProcessingChestObjects[nowProcessingChestIndex].transform.parent.Find("effectStartingPoint");
		
		// Layout chosen by goods count, and slot by item index, in the same way as the chest
		// containers.
		chestItemContainerToUse = chestRewardNewView.boxContainers[goodsList2.Count - 1];
		
		Goods currentItemData = goodsList2[nowDropingItemNumber];
		
		float itemMoveToTargetTime = 1.2f;
		Transform boxTransform = chestItemContainerToUse.transform.GetChild(nowDropingItemNumber).transform;
		
		GameObject newItemBox = AssetsBridge.Instance.ImmediateSpawn<GameObject>(itemBoxKey, GetBoxPrefabResName(currentItemData), boxTransform);
		if (newItemBox == null)
		{
			ProcessItemOutNull("盒子资源丢失");
			return;
		}
		newItemBox.transform.position = itemOutStartPoint.position;
		newItemBox.transform.rotation = itemOutStartPoint.rotation;
		nowProcessingItemBoxes[nowDropingItemNumber] = newItemBox;
		
		GameObject newItemContainer = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestItem_New, chestItemContainerToUse.transform);
		if (newItemContainer == null)
		{
			ProcessItemOutNull("chestItem资源丢失");
			return;
		}
		newItemContainer.transform.SetParent(chestItemContainerToUse.transform);
		newItemContainer.transform.localPosition = chestItemContainerToUse.transform.GetChild(nowDropingItemNumber).transform.localPosition;
		newItemContainer.transform.localScale = Vector3.one;
		nowProcessingChestItems[nowDropingItemNumber] = newItemContainer;

		UI_ChestItemNew_Logic chestItemLogic = newItemContainer.GetComponent<UI_ChestItemNew_Logic>();
		if (chestItemLogic == null)
		{
			chestItemLogic = newItemContainer.AddComponent<UI_ChestItemNew_Logic>();
		}	
		chestItemLogic.OpenUI(currentItemData, itemMoveToTargetTime);
		// Items whose count is larger than the kitchen food number are marked lucky, but only
		// after SetLuckyGoods was called.
		if (shouldProcessLuck && currentItemData.Count > FoodNumber())
		{
			chestItemLogic.SetLucky();
		}
		StartCoroutine(ShakeCamera(itemMoveToTargetTime));

		Vector3 observerPoint = CalculateMiddlePoint(itemOutStartPoint.position, boxTransform.position, gameObject.transform.position);

		//开始出框
		float itemMoveToTargetRestTime = 0.6f;
		
		
		Vector3[] functionIterationCallPoints = new Vector3[3];
		functionIterationCallPoints[0] = itemOutStartPoint.position;
		functionIterationCallPoints[1] = observerPoint;
		functionIterationCallPoints[2] = boxTransform.position;
		
		Hashtable tempItemOutArgs = new Hashtable();		//observerPoint指出来的时候的观察点
		tempItemOutArgs.Add("path", functionIterationCallPoints);
		tempItemOutArgs.Add("islocal", false);
		tempItemOutArgs.Add("time", itemMoveToTargetRestTime);	//itemOut的时间
		tempItemOutArgs.Add("easeType", iTween.EaseType.easeOutExpo);
		
		iTween.MoveTo(newItemBox, tempItemOutArgs);
		
		// 1800 degrees is five full turns during the 0.6 second flight.
		float eularAmount = 1800f;	//eularAmount为自身旋转角度
		Hashtable tempItemRotationArgs = new Hashtable();
		tempItemRotationArgs.Add("rotation", new Vector3(eularAmount, 180, 0));
		tempItemRotationArgs.Add("islocal", true);
		tempItemRotationArgs.Add("time", itemMoveToTargetRestTime);
		iTween.RotateTo(newItemBox, tempItemRotationArgs);
		
		Hashtable tempItemScaleArgs = new Hashtable();
		tempItemScaleArgs.Add("scale", Vector3.one);
		tempItemScaleArgs.Add("islocal", true);
		tempItemScaleArgs.Add("time", itemMoveToTargetRestTime);
		
		nowDropingItemNumber++;
		// After the last item, the chest plays its out animation and Update waits the full 1.2
		// second item time before the background click that starts collecting.
		if (nowDropingItemNumber == goodsList2.Count)
		{
			OutChest();
			shouldProcessItemBoxOut = false;
			itemBoxOutGapTime = 0;
			nowDropingItemNumber = 0;
			//吧保存ui的back按钮的事件设置为箱子出来之后，箱子出来之后之后点击返回库存界面
			processItemsOutCompleteTotalTime = itemMoveToTargetTime;
			shouldWaitToProcessItemsOutComplete = true;
		}

		// The scale tween is started only after the counters are updated, but on the same frame as
		// the move and rotate tweens.
		iTween.ScaleTo(newItemBox, tempItemScaleArgs);
	}
	
	IEnumerator OpenHeroUIDelay()
	{
		// Plays the hero flash, waits 1 second, plays the chest's out animation, then begins hero
		// presentation.
		ProcessGetHeroEffect();
		yield return new WaitForSeconds(1);
		OutChest();
		ProcessGetHero();
	}
	
	void ProcessItemOutNull(string errorMsg)
	{
		// Stops every item stage and ends the current chest, so the sequence carries on with the
		// next chest instead of stalling.
		nowCollectedGoodsNumber = 0;
		shouldWaitToCollectGood = false;
		shouldProcessItemBoxOut = false;
		collectGoodGapTime = 0;
		LogListener.LogError(errorMsg);
		EndOpenOneChest();
	}
	
	IEnumerator ShakeCamera(float animationTime)
	{
		// Waits the given time, then briefly shakes the object named "UI Camera".
		yield return new WaitForSeconds(animationTime);
		GameObject camera = GameObject.Find("UI Camera");
		iTween.ShakePosition(camera, new Vector3(0.013f, 0.013f, 0.013f), 0.1f);
	}
	
	void ProcessItemsOutComplete()
	{
		// Arms the background click that starts collecting items into the bag.
		UIEventListener.Get(chestRewardNewView.background).onClick = StartProcessCollectGoods;
	}

	void OutChest()
	{
		nowProcessingChestObjects[nowProcessingChestIndex].GetComponent<UI_GameEvent_Chest>().PlayOutAnimation();
	}

	void StartProcessCollectGoods(GameObject obj)
	{
		// Starts the collect ticks in Update; if heroes also dropped, their flash plays at the
		// same time.
		shouldWaitToCollectGood = true;
		if (heroList != null && heroList.Count > 0)
		{
			ProcessGetHeroEffect();
		}
	}
	
	Vector3 CalculateMiddlePoint(Vector3 startPoint, Vector3 endPoint, Vector3 uiPoint)
	{
		// Picks a random control point between start and end on x, shifted 0.2 toward the side of
		// the UI the end lies on, and 0.35 to 0.7 above the start on y. Example: start (0,0), end
		// (1,-1) and UI x 0 give x in [0.2,1.2] and y in [0.35,0.7].
		float randomRangeX = 0.2f;
		float randomRangeY = 0.7f;
		
		//终点在UI左侧方向，则偏移变为负数，往左边走
		if (endPoint.x - uiPoint.x <= 0){
			randomRangeX = -randomRangeX;
		}
		
		//生成随机数x的大小为(startPoint.x - randomRange) < x < (startPoint.x + randomRange)
		float randomPointX = Random.Range(Mathf.Min(startPoint.x + randomRangeX, endPoint.x + randomRangeX), Mathf.Max(startPoint.x + randomRangeX, endPoint.x + randomRangeX));
		
		//生成随机数y的大小为(startPoint.y) < y < (startPoint.y + randomRange)
		float randomPointY = Random.Range(Mathf.Min(startPoint.y + randomRangeY, startPoint.y + randomRangeY / 2), Mathf.Max(startPoint.y + randomRangeY, startPoint.y + randomRangeY / 2));
		
		return new Vector3(randomPointX, randomPointY, startPoint.z);
	}

	//尝试贝塞尔算法
	Vector3 CalculateThirdPoint(Vector3 startPoint, Vector3 endPoint, Vector3 uiPoint)
	{
		// Puts x up to 0.2 beyond the outer endpoint on the end's side of the UI, and y halfway
		// between start and end.
		float randomRangeX = 0.2f;
		float xRange = Mathf.Max(startPoint.x, endPoint.x);
		//终点在UI左侧方向，则偏移变为负数，往左边走
		if (endPoint.x - uiPoint.x <= 0)
		{
			randomRangeX = -randomRangeX;
			xRange = Mathf.Min(startPoint.x, endPoint.x);
		}
		
		//生成随机数x的大小为(startPoint.x - randomRange) < x < (startPoint.x + randomRange)
		float randomPointX = Random.Range(0, randomRangeX) + xRange;
		
		float randomPointY = startPoint.y - (startPoint.y - endPoint.y) / 2;
		
		return new Vector3(randomPointX, randomPointY, startPoint.z);
	}

	//箱子预制体创建类型各集合
	void CreateChestObjects()
	{
		//创建箱子预设
		int totalNum = chestContainerToUse.transform.childCount;
		// Each spawned chest moves chestDataIndexPointer forward, which is how later groups
		// continue in chestList. A failed spawn ends the whole run at once.
		nowProcessingChestIndex = 0;
		//创建的箱子数量
		nowProcessingChestObjects = new GameObject[totalNum];
		//创建的箱子数据
		nowProcessingChestDatas = new Chest[totalNum];
		for (int i = 0; i < totalNum; ++i)
		{
			Chest originalChestData = chestList[chestDataIndexPointer];
			//获取某一个箱子的不同品质的预设的名称
			string prefabResName = GetChestPrefabResName(originalChestData);
			
			//为子类动态生成箱子
			GameObject tempChestObject = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + prefabResName, prefabResName, chestContainerToUse.transform.GetChild(i));
			if (tempChestObject == null)
			{
				LogListener.LogError("宝箱资源丢失");
				EndOpenTotalChest(gameObject);
				return;
			}
			UI_GameEvent_Chest tempChestObjectLogic = tempChestObject.GetComponent<UI_GameEvent_Chest>();
			if (tempChestObjectLogic == null)
			{
				tempChestObjectLogic = tempChestObject.AddComponent<UI_GameEvent_Chest>();
			}
			tempChestObjectLogic.InitChestData(originalChestData);
			tempChestObjectLogic.CloseChestCollider();
			
			tempChestObject.transform.SetParent(chestContainerToUse.transform.GetChild(i));
			tempChestObject.transform.localPosition = Vector3.zero;
			tempChestObject.transform.localScale = Vector3.one;
			tempChestObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
			// Kept hidden until PlayChestsDropAnimation turns it on, or until it is opened
			// directly when invisible.
			tempChestObject.SetActive(false);
			
			nowProcessingChestDatas[i] = originalChestData;
			nowProcessingChestObjects[i] = tempChestObject;
			chestDataIndexPointer++;
		}
	}
	
	//根据宝箱品质获取对应的预制体名
	string GetChestPrefabResName(Chest chestDataToProcess)
	{
		// Any quality not listed falls back to the first prefab.
		string prefabResName = string.Empty;
		switch (chestDataToProcess.GoodsQuality)
		{
		case Quality.Common:
			prefabResName = chestLevel1ResName;
			break;
		case Quality.Rare:
			prefabResName = chestLevel2ResName;
			break;
		case Quality.Epic:
			prefabResName = chestLevel3ResName;
			break;
		case Quality.Legend:
			prefabResName = chestLevel4ResName;
			break;
		case Quality.Immortal:
			prefabResName = chestLevel5ResName;
			break;
		case Quality.GoldHero:
			prefabResName = chestLevel6ResName;
			break;
		default:
			prefabResName = chestLevel1ResName;
			break;
		}
		return prefabResName;
	}

	//根据道具的品质找出物品的预制体资源名
	string GetBoxPrefabResName(Goods good)
	{
		// Common, Rare and GoldHero share the first box, and any unlisted quality uses the fourth.
		string ResName = string.Empty;
		switch (good.GoodsQuality)
		{
		case Quality.Common:
			ResName = itemLevel1ResName;
			break;
		case Quality.Rare:
			ResName = itemLevel1ResName;
			break;
		case Quality.Epic:
			ResName = itemLevel2ResName;
			break;
		case Quality.Legend:
			ResName = itemLevel3ResName;
			break;
		case Quality.Immortal:
			ResName = itemLevel4ResName;
			break;
		case Quality.GoldHero:
			ResName = itemLevel1ResName;
			break;
		default:
			ResName = itemLevel4ResName;
			break;
		}
		return ResName;
	}
	public struct ChestHero
	{
		public Hero hero;
		public int fragmentAmount;
	}

	public delegate void ChestUIOnFinishDelegate();
	public delegate void ChestUIOnOpenDelegate();

	#region temp
	List<Chest> chestList;
	List<Goods> goodsList;
	List<HeroTrainingUIController.RecruitHero> heroList;
	
	GameObject chestContainerToUse;
	GameObject chestItemContainerToUse;
	
	int totalChestNumbers;			//总共的箱子数
	/// <summary>
	/// Number of chests in the current group, from 1 to 3; ProcessNextChest compares
	/// nowProcessingChestIndex against it.
	/// </summary>
	int thisLoopChestNumbers; 	//宝箱出现的循环数，
	//宝箱出现的循环数为：[1,2,3,0(休眠),1,2,3,0(休眠)……]
	//如3%3 = 0, 6%3 = 0, 1%3 = 1, 2%3 = 2, 4%3 = 1, 5%3 = 2
	int chestDataIndexPointer;		//记录处理到那个箱子类型
	
	bool shouldWaitBoxOutFinish;
	
	GameObject[] nowProcessingChestObjects;		//当前宝箱的预设们
	Chest[] nowProcessingChestDatas;				//当前宝箱的数据
	GameObject[] nowProcessingItemBoxes;		//创建的新盒子
	GameObject[] nowProcessingChestItems;		//创建的新设备
	List<GameObject> nowProcessingEffects;

	/// <summary>
	/// Index of the chest being opened within the current group, reset to 0 by CreateChestObjects.
	/// </summary>
	int nowProcessingChestIndex;

	bool shouldWaitToCollectGood;		//开始搜集物品的标志位
	/// <summary>
	/// Starts at 0 and is reset to 0 after each chest, so the first collect happens at once; it
	/// becomes 0.1 after each tick.
	/// </summary>
	float collectGoodGapTime = 0;
	float collectGoodTimer = 0;
	int nowCollectedGoodsNumber;

	bool shouldProcessItemBoxOut;
	float itemBoxOutGapTime = 0;
	float itemBoxOutTimer = 0;
	int nowDropingItemNumber;

	int nowProcessingHeroIndex;
	/// <summary>
	/// Raised by ProcessRewardsLists whenever a higher rarity drops; it picks the flash effect and
	/// the lobby effects.
	/// </summary>
	Hero.Rarity herosEndRarity;
	
	float endChestOpenTimer;
	float endChestOpenTotalTime;
	bool shouldWaitToEndOpenChestGoods;
	
	float openChestAnimationTimer;
	float openChestAnimationTotalTime;
	bool shouldWaitOpenChestAnimationEnd;
	
	float processItemsOutCompleteTimer;
	float processItemsOutCompleteTotalTime;
	bool shouldWaitToProcessItemsOutComplete;

	/// <summary>
	/// Turned on by SetLuckyGoods and checked for each item in ProcessItemBoxOut.
	/// </summary>
	bool shouldProcessLuck;

	bool isBuyChest = false;
	bool shouldWaitHeroUIShow;

	/***********************金宝箱自动展示增加*********************************/
	bool startload = false;
	int pos = 0;
	/***********************金宝箱自动展示增加*********************************/
	#endregion

	public void SetLuckyGoods()
	{
		shouldProcessLuck = true;
	}
	/// <summary>
	/// Defaults to 1 when no kitchen logic is found under this view's parent.
	/// </summary>
	int FoodNumber()
	{
		int count = 1;
		UI_KitchenNew_Logic gm = transform.parent.GetComponentInChildren<UI_KitchenNew_Logic>();
		if (gm != null)
		{
			count = gm.CookFoodView.KitchenFoodNum;
		}
		return count;
	}
	/// <summary>
	/// Request flag consumed in Update once the recruit UI exists.
	/// </summary>
	bool isDontFlyIdle;
	public void SetIdleDontFly()
	{
		isDontFlyIdle = true;
	}
}
