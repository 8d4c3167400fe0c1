/*
 * Drives the activities window. OpenUI fetches the view, wires the quit and tag callbacks, and
 * shows only the tags whose types are in the given list. UpdateSelectedActivity then swaps which
 * tag looks chosen and which activity page is active. The daily check-in part builds one reward
 * element per configured check-in activity, and UpdateDaily and ShowGet repaint the claimed days
 * and rebind clicks depending on whether today's sign-in is done. The share part loads a hero
 * model and skill cards from chest data and moves the stage arrow and share button state. Most
 * methods dereference mView, so the list-taking OpenUI has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ActivityType = WelbeDex.Classes.DataDesc.Serialize.Activity.ActivityType;
using GoodsFetcher = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_Activities_Logic :BaseUIView
{
	/// <summary>
	/// View component on the same GameObject, assigned in OpenUI; it holds every widget this class
	/// touches.
	/// </summary>
	private UI_Activities_View mView;
	/// <summary>
	/// Tag currently shown as chosen; null until the first UpdateSelectedActivity, which is why
	/// that method checks it before resetting.
	/// </summary>
	private UI_Activities_Tag_View mCurSelectedTag;
	/// <summary>
	/// Activity page currently active; hidden before the next page is shown.
	/// </summary>
	private GameObject mCurActivityPage;
	/// <summary>
	/// Kept so a tag that loses selection gets its selection callback back.
	/// </summary>
	private UIEventListener.VoidDelegate mSelectTagDelegate;
	/// <summary>
	/// Bound to the daily tag's click while that tag is chosen; stored by OpenDailySignActivity and
	/// cleared by ClearSignInDelegate.
	/// </summary>
	private UIEventListener.VoidDelegate mSingInDelegate;
	/// <summary>
	/// Model in the normal panel that _OnDragHeroToRotate turns; the detail panel's model is not
	/// kept.
	/// </summary>
	private GameObject mFBHeroModle;

	/// <summary>
	/// Assigned in InitDaily; ShowGet plays CollectionAnim through it, and when
	/// OpenDailySignActivity is the caller it refers to this same instance.
	/// </summary>
	private UI_Activities_Logic mActivitiesView;

	#region 开启和关闭界面
	public void OpenUI(List<ActivityType> activityList, UIEventListener.VoidDelegate quitBtnDelegate,
											UIEventListener.VoidDelegate selectTagDelegate)
	{
		// Every later call reads widgets through mView, so this lookup must happen before anything
		// else.
		mView = this.gameObject.GetComponent<UI_Activities_View>();
		// 设置界面按钮的返回事件
		UIEventListener.Get(mView.QuitBtn).onClick = quitBtnDelegate;
		// Stored so UpdateSelectedActivity can give a deselected tag this callback again.
		mSelectTagDelegate = selectTagDelegate;
		// 初始化活动的标签
		InitTag(activityList, selectTagDelegate);

		GUIBridge.Instance.CloseSystemTips();

		OpenUI();
	}

	/// <summary>
	/// 设置标签选中状态
	/// </summary>
	/// <param name="clickDelegate">设置标签上的点击回调</param>
	public void SetChoosedState(UIEventListener.VoidDelegate clickDelegate)
	{
		// This changes mCurSelectedTag and binds the click on the tag itself.
		mCurSelectedTag.ChooseState.gameObject.SetActive(true);
		// Swapping the click target means a chosen tag no longer re-runs selection; it runs
		// clickDelegate instead, or nothing when that is null.
		mCurSelectedTag.NotChooseState.gameObject.SetActive(false);
		UIEventListener.Get(mCurSelectedTag.gameObject).onClick = clickDelegate;
	}

	/// <summary>
	/// 设置标签 非选中状态
	/// </summary>
	/// <param name="clickDelegate">设置标签上用于选中状态的回调</param>
	public void SetNotChooseState(UIEventListener.VoidDelegate clickDelegate)
	{
		// Restores the unchosen look; callers pass the selection delegate so the tag can be picked
		// again.
		mCurSelectedTag.ChooseState.gameObject.SetActive(false);
		mCurSelectedTag.NotChooseState.gameObject.SetActive(true);
		UIEventListener.Get(mCurSelectedTag.gameObject).onClick = clickDelegate;
	}

	private void InitTag(List<ActivityType> activityList, UIEventListener.VoidDelegate selectTagDelegate)
	{
		// Both tags share one callback; the receiver tells them apart with GetTagActivityType.
		UIEventListener.Get(mView.DailySignTag.gameObject).onClick = selectTagDelegate;
		UIEventListener.Get(mView.FBShareTag.gameObject).onClick = selectTagDelegate;

		// A tag is visible only when its activity type is in the list; an empty list hides both.
		var isShow = activityList.Contains(ActivityType.DailyCheckIn);
		mView.DailySignTag.gameObject.SetActive(isShow);

		isShow = activityList.Contains(ActivityType.FBshare);
		mView.FBShareTag.gameObject.SetActive(isShow);

		// Re-lays out the tag list after the visibility changes.
		mView.TagListParent.Reposition();
	}
	#endregion

	#region 初始化点击标签后对应的活动
	public void UpdateSelectedActivity(ActivityType curActivityType)
	{
		// The old tag is reset before the switch overwrites mCurSelectedTag, otherwise it would
		// keep the chosen look.
		if (mCurSelectedTag != null)
		{
			SetNotChooseState(mSelectTagDelegate);
		}
		if (mCurActivityPage != null)
		{
			mCurActivityPage.SetActive(false);
		}


		// For any other type the switch changes nothing, so the previous page is turned back on at
		// the end while its tag keeps the unchosen look.
		switch (curActivityType)
		{
			// 查询选中活动的类型
			case ActivityType.DailyCheckIn:
				mCurSelectedTag = mView.DailySignTag;
				mCurActivityPage = mView.DailySignManager.gameObject;
				// While the daily tag is chosen its click goes to mSingInDelegate, which is null
				// until OpenDailySignActivity has run.
				SetChoosedState(mSingInDelegate);
				break;
			case ActivityType.FBshare:
				mCurSelectedTag = mView.FBShareTag;
				mCurActivityPage = mView.FBShareView.gameObject;
				// With null, clicking the chosen share tag does nothing.
				SetChoosedState(null);
				break;
		}
		if (mCurActivityPage != null)
		{
			mCurActivityPage.SetActive(true);
		}
	}
	#endregion

	#region 每日签到
	/// <summary>
	/// 打开每日签到的活动
	/// </summary>
	/// <param name="signInDelegate">点击签到的回调</param>
	/// <param name="pressGoodsDelegate">查看奖励物品的回调</param>
	public void OpenDailySignActivity(UIEventListener.VoidDelegate signInDelegate, UIEventListener.BoolDelegate
		pressGoodsDelegate)
	{
		// Stored before InitDaily so a later UpdateSelectedActivity can bind it to the chosen
		// daily tag.
		mSingInDelegate = signInDelegate;
		InitDaily(this, signInDelegate, pressGoodsDelegate);
	}

	public void CloseUI(float delay =0)
	{
		
		// The daily tag and sign-in button are unbound before ClosedUI, so a late click cannot
		// start the sign-in flow.
		UIEventListener.Get(mView.DailySignTag.gameObject).onClick = null;
		UIEventListener.Get(mView.DailySignManager.DailyBtn).onClick = null;
		ClosedUI(delay);
	}

	public void CollectionAnim(Vector3 curPos)
	{
		// Runs as a coroutine so the Bag can be hidden after a delay without blocking.
		StartCoroutine(_CollectionAnim(curPos));

	}

	/// <summary>
	/// 拾取奖励的移动动画改为协程
	/// </summary>
	/// <returns>The anim.</returns>
	/// <param name="curPos">Current position.</param>
	private IEnumerator _CollectionAnim(Vector3 curPos)
	{
        // Without the Bag there is no target position, so nothing animates.
        if (mView.Bag == null)
        {
        	yield break;
        }
        mView.Bag.SetActive(true);
        // Target is the Bag's world position, read after it is shown.
        Vector3 targetPos = mView.Bag.transform.position;
        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
        if (effect != null)
        {
            // Toggled off and on around the move so the effect starts again from curPos.
            effect.SetActive(false);
            effect.transform.position = curPos;
            effect.SetActive(true);
            // The trail takes 0.3 s to reach the Bag and is destroyed after 1 s. The Bag hides
            // after 0.7 s whether or not the effect was created.
            iTween.MoveTo(effect.gameObject, iTween.Hash("position",targetPos,
			"time", 0.3f, "easetype", iTween.EaseType.linear));
            GameObject.Destroy(effect,1);
        }
        yield return new WaitForSeconds(0.7f);
        mView.Bag.SetActive(false);
	}	
	/// <summary>
	/// 获取点击的Btn the idx.
	/// </summary>
	/// <returns>The activity type.</returns>
	/// <param name="btn">Button.</param>
	public ActivityType GetTagActivityType(GameObject btn)
	{
		// Any object that matches neither tag, null included, falls back to DailyCheckIn.
		ActivityType type = ActivityType.DailyCheckIn;
		if (btn == mView.DailySignTag.gameObject)
	   {
			type = ActivityType.DailyCheckIn;
	   }
		else if (btn == mView.FBShareTag.gameObject)
		{
			type = ActivityType.FBshare;
		}
		return type;
	}

	/// <summary>
	/// 取消小红点（每日签到的）
	/// </summary>
	public void DeactiveNewDailySignTips()
	{
		// Hides the red tips on the daily tag; InitDaily calls this whenever the daily page opens.
		mView.DailySignTag.RedTips.SetActive(false);
	}

	/// <summary>
	/// 清除签到的点击事件
	/// 
	/// 解决按住物体不放，然后点击UI的关闭按钮时，UI界面没有被删除（复现概率较大）
	/// </summary>
	public void ClearSignInDelegate()
	{
		// UpdateSelectedActivity reads this field, so after clearing it, choosing the daily tag
		// binds a null click.
		mSingInDelegate = null;
	}	
	#endregion

	#region FB分享
	public void OpenFBShare(List<Activity> list, int shareStage, UIEventListener.VoidDelegate
												FBshareDelegate, UIEventListener.VoidDelegate slecetStageDelegate)
	{
		//切换到常规界面
		OpenFBShareNormal(null);
		//设置 分享按钮点击的回调
		UIEventListener.Get(mView.FBShareView.ShareBtn).onClick = FBshareDelegate;
		//设置 关卡点击的回调
		for (int i = 0; i < mView.FBShareView.StageBtn.Length; ++i)
		{
			// All stage buttons share one delegate; the receiver must work out which index was
			// clicked.
			UIEventListener.Get(mView.FBShareView.StageBtn[i]).onClick = slecetStageDelegate;
		}
		//设置初始化的内容
		//根据活动描述信息，找到分享奖励英雄的idx，根据英雄的idx，找到其资源Idx，然后加载相应的模型
		int heroIdx = 0;
		// Keeps the last activity whose chest has a positive first appearance index. For example,
		// chests giving indices 0, 12, 0 yield heroIdx 12; if none is positive, heroIdx stays 0.
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].ChestIdx > 0)
			{
				// The cast assumes every ChestIdx here names a Chest.
				Chest chestCopy = (Chest)GoodsFetcher.GetGoodsCopy(list[i].ChestIdx);	
				if(chestCopy.AppearanceIdx[0] > 0)
				{
					heroIdx = chestCopy.AppearanceIdx[0];
				}				
			}
		}
		// When no hero is found, both model and skill cards are skipped; the error is logged only
		// for a non-empty list and quotes the last entry's ChestIdx.
		var hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
		// 模型加载卡死，先检查静态数据
		if (hero != null)
		{
			SetFBShareNormalValue(hero);
			SetFBShareDetaiValue(hero);
		}
		else if (list.Count > 0)// 当年其他地方回导致 list为空
		{
			LogListener.LogError("奖励英雄为空 list[i].ChestIdx = " + list[list.Count - 1].ChestIdx);
		}

		// shareStage counts from one, so it is turned into a list index and clamped at zero. For
		// example, shareStage 3 gives index 2, and SelectFBStage then sees key 2 below 3, so it
		// sets the lower-stage label and deactivates the share button.
		int i_stage = Mathf.Max(0,shareStage - 1);
		SelectFBStage(i_stage, list[i_stage], shareStage);
	}

	public void SetUnLoginFBstate(bool islogin)
	{
	// Only the not-logged-in case does anything: it overwrites the share label and activates the
	// button; true leaves both as they are.
	if(islogin == false)
	{
		mView.FBShareView.Normal_ShareBtnLabel.text = LTLocalization.Get(928310004);
		GUIBridge.ActiveBtn(mView.FBShareView.ShareBtn);
	}
	}

	/// <summary>
	/// Also the return button's handler, which is why it takes an unused GameObject.
	/// </summary>
	void OpenFBShareNormal(GameObject btn)
	{
		//设置为常规界面
		mView.FBShareView.DetailPanel.SetActive(false);
		mView.FBShareView.NormalPanel.SetActive(true);

		//设置查看详细的回调
		UIEventListener.Get(mView.FBShareView.CheckDetailBtn).onClick = OpenFBShareHeroDetail;
	}

	void SetFBShareNormalValue(Hero hero)
	{
		//设置旋转英雄的回调
		UIEventListener.Get(mView.FBShareView.Normal_RotateHeroBtn).onDrag = _OnDragHeroToRotate;
		// Stored so drag rotation can reach it; it stays null if spawning fails.
		mFBHeroModle = LoadHero(hero, mView.FBShareView.Normal_HeroParent);
		//设置mc特效
		GameObject goFx = GUIBridge.Instance.CreatEffect("Fx_ui_hero_mc");
		if (goFx != null)
		{
			goFx.transform.SetParent(mView.FBShareView.Normal_ModePage);
			// The effect sits under the mode page, 20 units above its origin.
			goFx.transform.transform.localPosition = Vector3.up * 20;
			goFx.transform.transform.localScale = Vector3.one;
		}
		// Three format arguments for the localized rule text: rarity tag, star count and hero
		// name. A rarity outside the four cases leaves the first one null.
		string[] strs = new string[3];
		switch (hero.HeroRarity)
		{
			case Hero.Rarity.B:
				strs[0] = "[ffff00]B[-]";
			break;
			case Hero.Rarity.A:
				strs[0] = "[ffff00]A[-]";
			break;
			case Hero.Rarity.S:
				strs[0] = "[ffff00]S[-]";
			break;
			case Hero.Rarity.SS:
				strs[0] = "[ffff00]SS[-]";
			break;
		}
		// SpriteQuality is offset by one, so a value of 0 shows one star.
		int qualityCount =(int)hero.SpriteQuality + 1;
		strs[1] = "" + qualityCount;
		strs[2] = "[ffff00]" + hero.Name + "[-]";
		mView.FBShareView.Title_Rule.text = LTLocalization.Get(920360056, strs);

		GameObject clone;
		Transform qualityParent = mView.FBShareView.Title_HeroStar.transform.parent;
		// The first star reuses the template already in the scene and the rest are clones. For
		// example, qualityCount 3 gives the template plus two clones.
		for (int i = 0; i < qualityCount; i++ )
		{
			if( i == 0 )
			{
				clone = mView.FBShareView.Title_HeroStar;
			}
			else
			{
				clone = GameObject.Instantiate(mView.FBShareView.Title_HeroStar) as GameObject;
				clone.transform.SetParent(qualityParent);
				clone.transform.localPosition = Vector3.zero;
				clone.transform.localScale = Vector3.one;
			}
		}

		// The grid is enabled and repositioned so the new stars line up.
		UIGrid grid = qualityParent.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.enabled = true;
			grid.Reposition();
		}


		// The name tag element is created once and cached on the view, so later calls only refresh
		// it.
		if (mView.FBShareView.Title_HeroNameTagElement == null)
		{
			UI_HeroNameTag_Element UIHeroNameTagElement =
				GUIBridge.Instance.CreateHeroNameTagElement(mView.FBShareView.Title_HeroNameTagContainer.transform);
			mView.FBShareView.Title_HeroNameTagElement = UIHeroNameTagElement;
		}

		// 设置英雄的名字和类型
		mView.FBShareView.Title_HeroNameTagElement.SetNameTag(hero);
	}

	public void SelectFBStage(int key, Activity activity, int curFBshareStage)
	{
		//设置关卡的箭头
		mView.FBShareView.Normal_SlecetStage.transform.SetParent(mView.FBShareView.StageBtn[key].transform);
		mView.FBShareView.Normal_SlecetStage.transform.localPosition = Vector3.zero;
		mView.FBShareView.Normal_SlecetStage.transform.localScale = Vector3.one;
		//设置奖励的图标和名字
		if (activity != null)
		{
			mView.FBShareView.Normal_ShareIcon.spriteName = activity.Icon;
			mView.FBShareView.Normal_ShareTitle.text = activity.Name;
		}
		//传入的Key是零开始的（序列号），而curFBshareStage（活动表）是从一开始的（实阶段）			
		if (key != curFBshareStage)
		{
			if (key < curFBshareStage)
			{
				mView.FBShareView.Normal_ShareBtnLabel.text = LTLocalization.Get(920360061);
			}
			else
			{
				mView.FBShareView.Normal_ShareBtnLabel.text = LTLocalization.Get(920360060);
			}
			GUIBridge.DeactiveBtn(mView.FBShareView.ShareBtn);
		}
	}

	public void SetStageBtnState(int key, bool canShare)
	{
		if (canShare)
		{
			GUIBridge.ActiveBtn(mView.FBShareView.StageBtn[key]);
		}
		else
		{
			GUIBridge.DeactiveBtn(mView.FBShareView.StageBtn[key]);
		}
		// The arrow is activated whatever canShare is.
		GUIBridge.ActiveBtn(mView.FBShareView.Normal_SlecetStage);
	}
	public void UpdateShareBtnLabel(bool isInCD, string ss)
	{
		// During the cooldown the button is disabled; the label is overwritten in both cases.
		if(isInCD)
			GUIBridge.DeactiveBtn(mView.FBShareView.ShareBtn);
		else
			GUIBridge.ActiveBtn(mView.FBShareView.ShareBtn);
		
		mView.FBShareView.Normal_ShareBtnLabel.text = ss;
	}


	void OpenFBShareHeroDetail(GameObject btn)
	{
		//设置为详细界面
		mView.FBShareView.DetailPanel.SetActive(true);
		mView.FBShareView.NormalPanel.SetActive(false);

		//设置返回按钮
		UIEventListener.Get(mView.FBShareView.ReturenNomalBtn).onClick = OpenFBShareNormal;
	}

	void SetFBShareDetaiValue(Hero hero)
	{
		// This model is not stored, so dragging rotates only the normal panel's model.
		LoadHero(hero, mView.FBShareView.Detail_HeroParent);

		// 加载技能卡牌
		GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, transform);
		if (obj == null)
		{
			return;
		}
		GameObject clone1 = GameObject.Instantiate(obj) as GameObject;
		GameObject clone2 = GameObject.Instantiate(obj) as GameObject;

		obj.transform.parent = mView.FBShareView.SkillCardParent[0];
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		UI_SkillCard_Logic skillCard1 = obj.AddComponent<UI_SkillCard_Logic>();
		// Cards show SkillList entries 1 to 3, so the list needs at least four entries; entry 0 is
		// not shown.
		skillCard1.SetValue(hero.SkillList[1], UI_SkillCard_Logic.CardState.Free, hero.Icon);
		mView.FBShareView.SkillCardTypeLabel[0].text = LTLocalization.Get(920220002);

		clone1.transform.parent = mView.FBShareView.SkillCardParent[1];
		clone1.transform.localScale = Vector3.one;
		clone1.transform.localPosition = Vector3.zero;
		UI_SkillCard_Logic skillCard2 = clone1.AddComponent<UI_SkillCard_Logic>();
		skillCard2.SetValue(hero.SkillList[2], UI_SkillCard_Logic.CardState.Free, hero.Icon);
		// The second and third labels show the level at which that card unlocks.
		mView.FBShareView.SkillCardTypeLabel[1].text = LTLocalization.Get(920150105, UnlockUniqueSkillLv(hero));

		clone2.transform.parent = mView.FBShareView.SkillCardParent[2];
		clone2.transform.localScale = Vector3.one;
		clone2.transform.localPosition = Vector3.zero;
		UI_SkillCard_Logic skillCard3 = clone2.AddComponent<UI_SkillCard_Logic>();
		skillCard3.SetValue(hero.SkillList[3], UI_SkillCard_Logic.CardState.Free, hero.Icon);
		mView.FBShareView.SkillCardTypeLabel[2].text = LTLocalization.Get(920150105, UnlockUltimateSkillLv(hero));
	}

	int UnlockUniqueSkillLv(Hero hero)
	{
		int lv = 0;
		// 解锁特质的等级为派对的第一个数值
		lv =hero.SkillCardPoolLimit[1][0];

		return lv;
	}
	int UnlockUltimateSkillLv(Hero hero)
	{
		int lv = 0;
		lv = hero.SkillCardPoolLimit[2][0];
		return lv;
	}
	/// <summary>
	/// 旋转英雄模型的回调
	/// </summary>
	/// <param name="btn">.</param>
	/// <param name="drag">Drag.</param>
	void _OnDragHeroToRotate(GameObject btn, Vector2 drag)
	{
		if (mFBHeroModle == null)
		{
			return;
		}
		float rotateSpeed = 1.0f;
		// Horizontal drag is subtracted: dragging right by 10 turns the model by -10 degrees
		// around Y.
		mFBHeroModle.transform.localEulerAngles -= Vector3.up * drag.x * rotateSpeed;
	}

	GameObject LoadHero(Hero hero, Transform parent)
	{
		// Returns null when spawning fails; the name and quality effect are set only on a spawned
		// model.
		GameObject heroModel = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName, parent);
		if (heroModel != null)
		{
			heroModel.name = hero.ResName;

			GameUtils.ActiveHeroQualityEffect(heroModel,hero);
			SetHeroModelLayer(heroModel, TUtils.Layer.Hero);
		}
		return heroModel;
	}

	void SetHeroModelLayer(GameObject heroModel, TUtils.Layer targetLayer)
	{
		// Looks for the sprite on the root first, then on the first child; if neither has one, the
		// layer is left unchanged.
		TSprite sprite = heroModel.GetComponent<TSprite>();
		// 因为有了英雄潘顿的UI动画，英雄潘顿可能为一个空对象
		if (sprite == null && heroModel.transform.childCount > 0)
		{
			sprite = heroModel.transform.GetChild(0).GetComponent<TSprite>();
		}
		if (sprite != null)
		{
			sprite.SetLayer((int)targetLayer);
		}
	}
	#endregion

	#region 属性
	public UI_Activities_Daily_View DailySignManager
	{
		// Reads mView directly, unlike FBShareView, which returns null before OpenUI has run.
		get{ return mView.DailySignManager;}
	}

	public GameObject Bag
	{
		get{ return mView.Bag;}
	}

	public UI_Activities_FBShare_View FBShareView
	{
		get
		{
			if(mView != null)
			{
				return mView.FBShareView;
			}
			return null;
		}
	}

	#endregion

	#region 之前Activities_Daily_Logic

	public void InitDaily(UI_Activities_Logic activitiesView, UIEventListener.VoidDelegate signInDelegate,
											UIEventListener.BoolDelegate tipsDelegate)
	{
		mView.DailySignManager.gameObject.SetActive(true);
		//绑定签到按钮的回调
		UIEventListener.Get(mView.DailySignManager.DailyBtn).onClick = signInDelegate;
		// 设置红点
		mActivitiesView = activitiesView;

		// Opening the daily page clears its red tips through the stored activities view.
		mActivitiesView.DeactiveNewDailySignTips();

		// 创建奖励物品
		var activityDesc = Activity.ActivityFetcher
															 .GetActivitysByType(ActivityType.DailyCheckIn);
		if (activityDesc == null || activityDesc.Count <= 0)
		{
			LogListener.LogError("每日签到配置有误，没有查询到每日签到的配置");
			return;
		}
		// Children under the first reward parent mean the rewards were already built; returning
		// keeps repeat opens from duplicating them and keeps the earlier DailyReward array.
		if (mView.DailySignManager.RewardParent[0].transform.childCount > 0)
		{
			return;
		}
		// One template instance is cloned per reward and destroyed after the loop.
		var goodsElement = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);

		// Sized to the activity count; entries whose chest or item is missing stay null, and
		// UpdateDaily skips them.
		mView.DailySignManager.DailyReward = new UI_Goods_Element[activityDesc.Count];

		for (int i = 0; i < activityDesc.Count; ++i)
		{
			Chest chest = (Chest)GoodsFetcher.GetGoodsCopy(activityDesc[i].ChestIdx);
			if (chest == null)
			{
				LogListener.LogError("没有查到对应的箱子，检查箱子idx = " + activityDesc[i].ChestIdx);
				continue;
			}
			Item item = (Item)GoodsFetcher.GetGoodsCopy(chest.AppearanceIdx[0]);
			if (item != null)
			{
				item.Count = chest.AppearanceAmount[0];
				var cloned = Object.Instantiate(goodsElement) as GameObject;
				// The first four days go under RewardParent[0] and the rest under [1]; for
				// example, seven days split into four and three.
				cloned.transform.parent = i < 4
																		? mView.DailySignManager.RewardParent[0].transform
																		: mView.DailySignManager.RewardParent[1].transform;
				cloned.transform.localScale = Vector3.one;
				cloned.transform.localPosition = Vector3.zero;
				mView.DailySignManager.DailyReward[i] = cloned.GetComponent<UI_Goods_Element>();
				mView.DailySignManager.DailyReward[i].SetValue(item, false);

				// 设置标签为天数
				mView.DailySignManager.DailyReward[i].Name.transform.localPosition = new Vector3(-40f, 25f, 0);
				// The name label is reused to show the day number, counting from one.
				mView.DailySignManager.DailyReward[i].Name.text = "" + (i + 1);
				mView.DailySignManager.DailyReward[i].Name.fontSize = 23;
				mView.DailySignManager.DailyReward[i].Name.color = new Color(0.61f, 0.5f, 0.35f);
				// 设置数量位置
				mView.DailySignManager.DailyReward[i].CountLabel.pivot = UIWidget.Pivot.Center;
				mView.DailySignManager.DailyReward[i].CountLabel.alignment = NGUIText.Alignment.Center;
				mView.DailySignManager.DailyReward[i].CountLabel.transform.localPosition = Vector3.down * 45f;
				mView.DailySignManager.DailyReward[i].CountLabel.fontSize = 23;
				mView.DailySignManager.DailyReward[i].CountLabel.text = "x" + item.Count;
				mView.DailySignManager.DailyReward[i].CountLabel.effectStyle = UILabel.Effect.Outline8;
				mView.DailySignManager.DailyReward[i].CountLabel.effectColor = new Color(0.28f, 0.19f, 0.08f);
				// 设置物品品质框

				mView.DailySignManager.DailyReward[i].SetGoodsFrame(10);

				mView.DailySignManager.DailyReward[i].GoodsFG.gameObject.SetActive(false);
				// 礼包得特殊设置
				if (item.GType == Goods.GoodsType.GiftBox)
				{
					mView.DailySignManager.DailyReward[i].GiftStarParent.transform.localPosition += Vector3.down * 11;
					mView.DailySignManager.DailyReward[i].Icon.transform.localPosition += Vector3.down * 11;
				}

				// Until UpdateDaily rebinds them, pressing a reward shows tips and clicking it
				// signs in.
				UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onPress = tipsDelegate;
				UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onClick = signInDelegate;
				// 调整字
				mView.DailySignManager.DailyReward[i].AdjustNameLength(4);
				// 初始化已经领取状态
				if (mView.DailySignManager.DailyReward[i].Choosed != null)
				{
					// Drops any earlier claimed marker before a new one is attached.
					Object.Destroy(mView.DailySignManager.DailyReward[i].Choosed);
				}
				// 默认激活然后克隆一个冗余对象
				mView.DailySignManager.ChoosedIcon.SetActive(true);
				GameObject choosedIcon = Object.Instantiate(mView.DailySignManager.ChoosedIcon) as GameObject;
				mView.DailySignManager.DailyReward[i].Choosed = choosedIcon.GetComponent<UIWidget>();
				choosedIcon.transform.parent = mView.DailySignManager.DailyReward[i].transform;
				choosedIcon.transform.localScale = Vector3.one * 1.25f;
				choosedIcon.transform.localPosition = new Vector3(-3f, -5f, 0);
				mView.DailySignManager.ChoosedIcon.SetActive(false);
			}
			else
			{
				LogListener.LogError("没有查到对应的Goods，检查物品idx = " + chest.AppearanceIdx[0]);
			}
		}
		// Both grids are enabled and repositioned to lay out the new rewards.
		mView.DailySignManager.RewardParent[0].enabled = true;
		mView.DailySignManager.RewardParent[0].Reposition();
		mView.DailySignManager.RewardParent[1].enabled = true;
		mView.DailySignManager.RewardParent[1].Reposition();

		GameObject.Destroy(goodsElement);
		goodsElement = null;
	}

	public void UpdateDaily(int signdays, bool isSignin, UIEventListener.BoolDelegate showTipsDelegate,
													UIEventListener.VoidDelegate signInDelegate)
	{
		for (int i = 0; i < mView.DailySignManager.DailyReward.Length; ++i)
		{
			if (mView.DailySignManager.DailyReward[i] != null)
			{
				// The first signdays rewards count as claimed. For example, signdays 3 marks
				// entries 0 to 2 with the claimed marker and a white outlined name, and hides the
				// marker on the rest.
				if (i < signdays)
				{
					mView.DailySignManager.DailyReward[i].Choosed.gameObject.SetActive(true);
					mView.DailySignManager.DailyReward[i].Name.color = Color.white;
					mView.DailySignManager.DailyReward[i].Name.effectStyle = UILabel.Effect.Outline8;
					mView.DailySignManager.DailyReward[i].Name.effectColor = Color.black;
				}
				else
				{
					mView.DailySignManager.DailyReward[i].Choosed.gameObject.SetActive(false);
				}
			}
		}
		// The quit button appears only once today's sign-in is done.
		mView.QuitBtn.SetActive(isSignin);

		// 设置点击事件
		if (isSignin)
		{
			for (int i = 0; i < mView.DailySignManager.DailyReward.Length; ++i)
			{
				if (mView.DailySignManager.DailyReward[i] != null)
				{
					UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onClick = null;
					UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onPress = showTipsDelegate;
				}
			}
			// After sign-in, clicking the blur runs the quit button's handler as bound at this
			// moment, and rewards only show tips.
			UIEventListener.Get(mView.Blur.gameObject).onClick = UIEventListener.Get(mView.QuitBtn).onClick;
		}
		else
		{
			for (int i = 0; i < mView.DailySignManager.DailyReward.Length; ++i)
			{
				if (mView.DailySignManager.DailyReward[i] != null)
				{
					UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onPress = null;
					UIEventListener.Get(mView.DailySignManager.DailyReward[i].gameObject).onClick = signInDelegate;
				}
			}
			// Before sign-in, rewards and the blur all trigger sign-in and lose the tips press.
			UIEventListener.Get(mView.Blur.gameObject).onClick = signInDelegate;
		}
		mView.DailySignManager.DailySignDayNum.text = LTLocalization.Get(920360001,signdays.ToString());
		if (isSignin)
		{
			mView.DailySignManager.SignTips.text = LTLocalization.Get(920360050);
			// Once signed in, the daily button is unbound so it cannot sign in again.
			UIEventListener.Get(mView.DailySignManager.DailyBtn).onClick = null;
		}
		else
		{
			mView.DailySignManager.SignTips.text = LTLocalization.Get(920360041);
		}
	}

	/// <summary>
	/// 领取时候的动画
	/// </summary>
	/// <param name="signdays">Signdays.</param>
	/// <param name="isSignin">If set to <c>true</c> is signin.</param>
	/// <param name="showTipsDelegate">Show tips delegate.</param>
	public void ShowGet(int signdays, bool isSignin, UIEventListener.BoolDelegate showTipsDelegate)
	{
		// A null signInDelegate matters only when isSignin is false, where rewards and the blur
		// would get no click handler.
		UpdateDaily(signdays, isSignin, showTipsDelegate, null);
		// Animates from the newest claimed day (signdays 5 uses element 4); signdays 0 falls back
		// to the last reward. It needs mActivitiesView, which InitDaily sets.
		if ((signdays - 1) >= 0)
		{
			mActivitiesView.CollectionAnim(mView.DailySignManager.DailyReward[signdays - 1].transform.position);
		}
		else
		{
			mActivitiesView.CollectionAnim(mView.DailySignManager.DailyReward[mView.DailySignManager.DailyReward.Length - 1].transform.
				position);
		}
	}
	#endregion
}
