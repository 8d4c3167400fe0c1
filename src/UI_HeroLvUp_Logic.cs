/*
 * Drives a hero level-up screen in which the player picks food items from the bag to feed a hero.
 * OpenUI wires the buttons, builds the paged food list, fills the current and projected stat
 * columns and builds the skill card unlock panel. Each tap on a bag item moves one unit to the
 * "table" row and calls ReFreshTabelFood, which sums the food experience, projects the resulting
 * level and refreshes labels and the level cap flag. After the level-up is confirmed elsewhere,
 * _LvUpAnimation replays the gain level by level and refreshes the skill card panel. The food
 * dictionaries, mLastLevel and mIsExpFull are shared state read and written by these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using WelbeDex.Classes.DataDesc;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;

public class UI_HeroLvUp_Logic : BaseUIView {
	
	/// <summary>
	/// Taken from this GameObject in OpenUI; every other method reads it, so OpenUI must run first.
	/// </summary>
	private UI_HeroLvUp_View mView;
	
	private int mHeroID;
	
	/// <summary>
	/// Starts as the hero passed to OpenUI and is replaced by the bag copy in _LvUpAnimation once
	/// the level-up has been applied.
	/// </summary>
	private Hero mDevelopHero;
	
	/// <summary>
	/// Sprite of the displayed hero model; stays null when the model delegate returns nothing, and
	/// every use checks for that.
	/// </summary>
	private TSprite mHeroTSprite;
	
	/// <summary>
	/// Level the hero would reach with the food currently on the table; ReFreshTabelFood overwrites
	/// it with the projected level, and the max level check on food selection reads it.
	/// </summary>
	private int mLastLevel;

	/// <summary>
	/// Created lazily by the first UpdateUnlockSkillCardInfo call; later calls only update progress
	/// on the existing entries.
	/// </summary>
	private UI_HeroLvUp_SkillCard_Logic[] mSkillCardUnlockInfo;

	private UI_SkillCardGroupManager_Logic mSkillCardGroupManager;

	//选择的食物
	#region 食物列表翻页
	private List<UISprite> mPageDotList;
	/// <summary>
	/// One entry per ten bag foods; UpdatePageDot indexes mPageDotList in step with this list.
	/// </summary>
	private List<GameObject> mPageList;
	private int mChoosedGoods;

	private string mSilverQualityIconWord = "yongshipinzhi-b1";
	private string mSilverQualityIconBg = "yongshipinzhi-b";

	private string mGoldQualityIconBg = "yongshipinzhi-s";
	private string mBlueQualityIconBg = "yongshipinzhi-a";

	private string mGoldQualityIconWord = "yongshipinzhi-s1";
	private string mBlueQualityIconWord = "yongshipinzhi-a1";

	private string mLightDot = "qiehuan2";
	private string mGrayDot = "qieye4";
	#endregion
	/// <summary>
	/// Destroyed and cleared in ClosedUI.
	/// </summary>
	ArrayList<GameObject> mEffectList = new ArrayList<GameObject>();

	/// <summary>
	/// True when the projected level is above the cap, or is at the cap with its experience bar
	/// full; food selection then refuses new items.
	/// </summary>
	private bool mIsExpFull;
	//背包中的食物
	private Dictionary<int, UI_Goods_Element> mBagFoodDic = new Dictionary<int, UI_Goods_Element>();
	//已选中食物
	private Dictionary<int, int> mEatFoodData = new Dictionary<int, int>();
	//已选中食物 showUI 物体
	private Dictionary<int, UI_Goods_Element> mTableFoodDic = new Dictionary<int, UI_Goods_Element>();
	#region 解锁卡牌

	enum SkillCardBg
	{
		LeftBg,
		CenterBg,
		RightBg
	}

	#endregion
	/// <summary>
	/// Order matters here: mView and hero fields must be set before the attribute and list
	/// refreshes, and both page lists must exist before RefreshFoodList uses them. The skill card
	/// group manager is added after RefreshCardInfo and is later used by the unlock tips.
	/// </summary>
	public void OpenUI(Hero hero, UIEventListener.VoidDelegate onConfirmLevelUpDelegate, UIEventListener.VoidDelegate onClosedHeroLvUpDelegate, HeroTrainingUIController.SetHeroModelPosition setmodelDelegate) {
		mView = gameObject.GetComponent<UI_HeroLvUp_View>();
		mHeroID = hero.Idx;
		mDevelopHero = hero;
		mLastLevel = hero.Level;
		// Full only if the current experience meets the requirement for the current level and the
		// level is not below the cap; a hero below the cap never starts full.
		mIsExpFull = (GetHeroMaxExpByLv(hero, hero.Level) <= hero.Exp) && !(hero.Level < GameApp.GetHeroMaxLv(hero));
		UIEventListener.Get(mView.EatBtn).onClick = onConfirmLevelUpDelegate;

		UIEventListener.Get(mView.QuitBtn).onClick = onClosedHeroLvUpDelegate;
 
		UI_HeroNameTag_Element hnte = GUIBridge.Instance.CreateHeroNameTagElement(mView.HeroNamePaernt);
		hnte.SetNameTag(hero);
		hnte.heroDescriptionLabel.gameObject.SetActive(false);

		// The delegate places the model at the given offset and returns its instance; its first
		// child holds the TSprite that plays the win animation.
		GameObject heroInstance = setmodelDelegate.Invoke(new Vector3(1.3f, 0, 0));
		if (heroInstance != null) {
			mHeroTSprite = heroInstance.transform.GetChild(0).GetComponent<TSprite>();
		}

		// Both columns start at the current level, so the projected column matches the current one
		// until food is chosen.
		CalculateHeroAttribute(mDevelopHero, hero.Level, true);
		CalculateHeroAttribute(mDevelopHero, hero.Level, false);

		mView.HeroLv.text = LTLocalization.Get(920000011, hero.Level, "[FFFF00]"+GameApp.GetHeroMaxLv(hero)+"[-]"); 

		mPageList = new List<GameObject>();
		mPageDotList = new List<UISprite>();
		mView.NoFoodTips.SetActive(true);
		RefreshFoodList();
		RefreshCardInfo(false);
		mSkillCardGroupManager = mView.SkillCardGroupManager.gameObject.AddComponent<UI_SkillCardGroupManager_Logic>(); 

		// Any drag on the bag scroll view hides the food description tip.
		UIScrollView scrollView = mView.PageParent.parent.GetComponent<UIScrollView>();
		if (scrollView != null) {
			scrollView.onDragStarted = HideFoodTips;
		}
		base.OpenUI();
	}

	void HideFoodTips(){
		mView.FoodTips.SetActive(false);
	}

	/// <summary>
	/// Unhooks the three button listeners so a closed view does not call old delegates. Stops
	/// coroutines and CancelInvoke drops the pending delayed skill card refresh.
	/// </summary>
	public override void ClosedUI (float delay = 0) {
		UIEventListener.Get(mView.EatBtn).onClick = null;

		UIEventListener.Get(mView.QuitBtn).onClick = null;

		UIEventListener.Get(mView.KitchenBtn.gameObject).onClick = null;

		for (int i = 0; i < mEffectList.Count; i ++) {
			GameObject.Destroy(mEffectList[i]);
			mEffectList.RemoveAt(i);
		}

		// Ends running fly, experience and level-up animations before the view is hidden.
		StopAllCoroutines();

		CancelInvoke();
		gameObject.SetActive(false);
		base.ClosedUI(1f);
	}

	/// <summary>
	/// Page dots are recomputed only while the page scroll view is still moving, which avoids the
	/// camera projection work on idle frames.
	/// </summary>
	protected override void Update() {
		if (mView.PageScrollView != null && mPageDotList.Count > 0 && mView.PageScrollView.momentumAmount != 0) {
			UpdatePageDot();
		}
	}

	/// <summary>
	/// Handler for bag food icons. Ignored while the hero plays its win animation. Otherwise it
	/// shows the selection frame and a description tip beside the icon, then moves one unit from
	/// the bag count to the table row, cloning the icon the first time a food Idx is picked.
	/// </summary>
	void _OnSelectFoodDelegate(GameObject btn) {
		Animator anim = mHeroTSprite != null ? mHeroTSprite.GetComponent<Animator>() : null;
		if(mHeroTSprite != null && anim != null){
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("win")){
				return;      
			}
		}
		mView.SelectSprite.SetActive(true);
		mView.SelectSprite.transform.position = btn.transform.position;
		UI_Goods_Element goodsElement = btn.GetComponent<UI_Goods_Element>();
		mView.ExpPreFill.gameObject.SetActive(false);
		mView.FoodTips.SetActive(true);
		mView.FoodTips.transform.position = btn.transform.position;
		mView.FoodTipsLeftBg.SetActive(true);
		mView.FoodTipsRightBg.SetActive(false);
		mView.SelectedFoodDescript.pivot = UIWidget.Pivot.Left;
		mView.SelectedFoodDescript.alignment = NGUIText.Alignment.Left;
		// Default layout puts the tip to the right of the icon, with text anchored on its left.
		mView.SelectedFoodDescript.transform.localPosition = Vector3.left * 118 + Vector3.down * 16;
		Vector3 tipsPos = mView.FoodTips.transform.localPosition;
		tipsPos += Vector3.up * 86 + Vector3.right*90;
		// Icons with a local x past 110 flip the tip to the left side, with right-anchored text
		// and the right background, so it stays on screen.
		if (mView.FoodTips.transform.localPosition.x > 110) {
			tipsPos += Vector3.left * 85;
			mView.SelectedFoodDescript.pivot = UIWidget.Pivot.Right;
			mView.SelectedFoodDescript.alignment = NGUIText.Alignment.Right;
			mView.SelectedFoodDescript.transform.localPosition = Vector3.right * 27 + Vector3.down * 16;
			mView.FoodTipsLeftBg.SetActive(false);
			mView.FoodTipsRightBg.SetActive(true);
		}
		mView.FoodTips.transform.localPosition = tipsPos;
		if (goodsElement != null) {
			mView.SelectedFoodDescript.text = goodsElement.GoodsInfo.Description;
			mView.SelectedFoodExp.text = LTLocalization.Get(920600008, goodsElement.GoodsInfo.Exp);
		}
		// mLastLevel is the projected level, so this blocks adding food once the table already
		// reaches the cap: with a message when it equals the hero's MaxLevel, or when experience
		// is already full below that.
		if (mLastLevel >= GameApp.GetHeroMaxLv(mDevelopHero)) {
			
			if (mLastLevel == mDevelopHero.MaxLevel) {
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920600014),null , false);
				return;
			} else if (mIsExpFull) {
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920600015), null, false);
				return;
			}
		}
		if (goodsElement != null && goodsElement.GoodsInfo != null) {
			int count = goodsElement.Count;
			// A bag item at zero count cannot be picked again; the bag element's Count is the live
			// remaining amount.
			if(count > 0){
				count -= 1;
				goodsElement.Count -= 1;
				goodsElement.CountLabel.text = count+"";
				
				if (mEatFoodData.ContainsKey(goodsElement.GoodsInfo.Idx)) {
					mEatFoodData[goodsElement.GoodsInfo.Idx]++;
					mTableFoodDic[goodsElement.GoodsInfo.Idx].CountLabel.text = "" + mEatFoodData[goodsElement.GoodsInfo.Idx];
				} else {
					mEatFoodData.Add(goodsElement.GoodsInfo.Idx, 1);
					// The table entry is a clone of the tapped bag icon, switched to a minus badge
					// and rebound to the cancel handler, and keyed by goods Idx in mTableFoodDic.
					GameObject newFood = GameObject.Instantiate(btn) as GameObject;
					newFood.transform.SetParent(mView.TableFoodParent.transform);
					UI_Goods_Element foodInfo = newFood.GetComponent<UI_Goods_Element>();
					foodInfo.ActiveMinusTips();
                    foodInfo.transform.localPosition = Vector3.zero;
                    UIEventListener.Get(foodInfo.gameObject).onClick = _OnCancelFoodDelegate;
					foodInfo.name = "table_" + goodsElement.GoodsInfo.Idx;
					foodInfo.SetValue(goodsElement.GoodsInfo);
					foodInfo.CountLabel.text = "1";
					foodInfo.Name.gameObject.SetActive(false);
					mTableFoodDic.Add(goodsElement.GoodsInfo.Idx, foodInfo);
					// Held at zero scale so it only appears when _SelectFoodMoveAnim's flying copy
					// arrives and sets its scale to 0.8.
					foodInfo.transform.localScale = Vector3.zero;
					StartCoroutine(_SelectFoodMoveAnim(btn, foodInfo.gameObject));
				}
				ReFreshTabelFood();

			}
		}

	}

	/// <summary>
	/// Flies a temporary copy of the bag icon to the table entry over about 0.2 seconds. The per
	/// step distance comes from the frame time at the start: a distance of 1.0 with a 0.02 s frame
	/// gives 10 steps of 0.1. Exits early if the target is destroyed or hidden, for example when
	/// the food is cancelled mid flight.
	/// </summary>
	IEnumerator _SelectFoodMoveAnim(GameObject oriFood, GameObject targetFood) {
		GameObject moveFood = GameObject.Instantiate(oriFood) as GameObject;
		moveFood.transform.parent = this.transform;
		moveFood.transform.localScale = Vector3.one * 0.8f;
		moveFood.transform.position = oriFood.transform.position;
		UI_Goods_Element foodInfo = moveFood.GetComponent<UI_Goods_Element>();
		if (foodInfo != null) {
			// Raises the copy's draw depth so it renders above the panels it crosses.
			foodInfo.SetTopDepth();
            foodInfo.CountLabel.gameObject.SetActive(false);
            foodInfo.Name.gameObject.SetActive(false);
        }
        float moveTime = 0f;
		float moveTotalTime = 0.2f;
		float speed = Vector3.Distance(moveFood.transform.position, targetFood.transform.position) / (moveTotalTime / Time.deltaTime);
		while (moveTime < moveTotalTime) {
			if (targetFood == null || !targetFood.activeSelf) {
				yield break;
			}
			moveFood.transform.position = Vector3.MoveTowards(moveFood.transform.position, targetFood.transform.position, speed);
			moveTime += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		if (foodInfo != null) {
			foodInfo.CancleTopDepth();
		}
		GameObject.Destroy(moveFood);
		targetFood.transform.localScale = Vector3.one * 0.8f;
	}

	/// <summary>
	/// Handler for table food icons. Returns one unit to the matching bag icon, looked up by goods
	/// Idx, and lowers the table count; at one unit the table entry is destroyed and both
	/// dictionaries drop the key. A table icon always has a bag entry with the same Idx, since
	/// table entries are only created from bag icons.
	/// </summary>
	void _OnCancelFoodDelegate(GameObject btn) {
		UI_Goods_Element goodsElement = btn.GetComponent<UI_Goods_Element>();
		if (goodsElement != null && goodsElement.GoodsInfo != null) {
			if (mEatFoodData.ContainsKey(goodsElement.GoodsInfo.Idx)) {
				int count = mBagFoodDic[goodsElement.GoodsInfo.Idx].Count;
				count += 1;
				mBagFoodDic[goodsElement.GoodsInfo.Idx].CountLabel.text = count+"";
				mBagFoodDic[goodsElement.GoodsInfo.Idx].Count = count;
				if (mEatFoodData[goodsElement.GoodsInfo.Idx] > 1) {
					// 如果数量>1减1不面板里删除
					mEatFoodData[goodsElement.GoodsInfo.Idx]--;
					goodsElement.CountLabel.text = "" + mEatFoodData[goodsElement.GoodsInfo.Idx];
					
				} else {
					// 1清空删除
					mEatFoodData.Remove(goodsElement.GoodsInfo.Idx);
					mTableFoodDic.Remove(goodsElement.GoodsInfo.Idx);
					Destroy(btn);
					mChoosedGoods = 0;
					// Removing a child leaves a gap, so the grid is re-enabled and told to lay out
					// again.
					mView.TableFoodParent.enabled = true;
					mView.TableFoodParent.repositionNow = true;
					mView.FoodTips.SetActive(false);
					mView.SelectSprite.SetActive(false);
				}
				ReFreshTabelFood();
			} else {
				LogListener.LogError("当前食物不在已选食物表中,检查mEatFoodData");
			}
		}
	}
	/// <summary>
	/// Recomputes everything that depends on the chosen food: table layout, the projected
	/// experience and level, the cap flag, the experience label, the projected stat column and the
	/// level label. It runs after every add or remove.
	/// </summary>
	private void ReFreshTabelFood() {
		// With exactly two table items the second one's SpringPosition is switched on so it glides
		// into its grid slot.
		if (mTableFoodDic.Count == 2 && mView.TableFoodParent.transform.childCount > 1) {
			SpringPosition spring = mView.TableFoodParent.transform.GetChild(1).GetComponent<SpringPosition>();
			if (spring != null) {
				spring.enabled = true;
			}
		}

		int count = mEatFoodData.Count;
		UIGrid grid = mView.TableFoodParent.transform.GetComponent<UIGrid>();
		// Up to six items use 105 wide cells; more are squeezed into 630 units, so 7 items give
		// 630 / 7 = 90.
		if(count > 6){
			grid.cellWidth = 630 / count;
		}else{
			grid.cellWidth = 105;
		}
		grid.enabled = true;
		grid.repositionNow = true;
		grid.Reposition();


		if (mEatFoodData.Count <= 0) {
			mView.NoFoodTips.SetActive(true);
		} else {
			mView.NoFoodTips.SetActive(false);
		}
		float foodExp = 0;
		List<int> keyList = new List<int>(mEatFoodData.Keys);
		// Sums Exp times count for each chosen goods Idx; the loop assumes each key maps to an
		// Item copy.
		for (int i = 0; i < mEatFoodData.Count; i ++) {
			Item temp = GoodsFetcher.GetGoodsCopy(keyList[i]) as Item;
			foodExp += (temp.Exp * mEatFoodData[keyList[i]]);
		}
		float heroExp = mDevelopHero.Exp + foodExp;
		int maxLv = GameApp.GetHeroMaxLv(mDevelopHero);
		int lv = mDevelopHero.Level;
		float perLvExp = GetHeroMaxExpByLv(mDevelopHero, lv);
		// Spends food experience level by level. Example: Exp 30, food 100, needs 50 then 60 then
		// 70. First pass: 100+30-50=80, level +1, food 50. Second: 50+30-60=20, level +2, food
		// -10. Third: -10+30-70 < 0, so it stops with 20 left of 70. The test is strictly greater
		// than zero, so an exact fill stays on the level with a full bar.
		while (foodExp + mDevelopHero.Exp - perLvExp > 0) {
			lv += 1;
			foodExp -= perLvExp;
			perLvExp = GetHeroMaxExpByLv(mDevelopHero, lv);
		}
		// With no food chosen the current experience is shown unchanged; otherwise the leftover
		// after the loop is used (20 in the example above).
		float heroRemainExp = (heroExp == mDevelopHero.Exp ? heroExp : foodExp + mDevelopHero.Exp);
		mIsExpFull = (lv > maxLv || (lv == maxLv && heroRemainExp >= perLvExp));
		// Past the cap the bar is shown full at the cap level's requirement instead of the
		// overflow.
		if (lv > maxLv) {
			perLvExp = GetHeroMaxExpByLv(mDevelopHero, maxLv);
			mView.ExpLabel.text = "[00ff00]" + perLvExp + "[-][FFFF00]/" + perLvExp + "[-]";
		} else {
			// Green marks a value raised by food; yellow marks the unchanged current experience.
			mView.ExpLabel.text = (heroExp == mDevelopHero.Exp ? "[FFFF00]" : "[00FF00]") + heroRemainExp + "[-][FFFF00]/" + perLvExp + "[-]";
		}

		// Stats and labels never show a level above the cap, even when the food would overshoot
		// it.
		int displayLv = Mathf.Min(lv, maxLv);
		CalculateHeroAttribute(mDevelopHero, displayLv, true);
		
		// Started before mLastLevel is updated, so the animation measures the change from the
		// previous projection.
		StartCoroutine(_ExpValueAnimation(heroExp, heroRemainExp, displayLv));
		if (displayLv > mDevelopHero.Level) {
			mView.HeroLv.text = LTLocalization.Get(920000011, "[00FF00]" + displayLv + "[-]", "[FFFF00]" + GameApp.GetHeroMaxLv(mDevelopHero) + "[-]");
		} else {
			mView.HeroLv.text = LTLocalization.Get(920000011, displayLv, "[FFFF00]" + GameApp.GetHeroMaxLv(mDevelopHero) + "[-]");
		}

		keyList.Clear();
		mLastLevel = lv;
	}

	/// <summary>
	/// Called after the level-up is applied to the saved hero. It reads the old level and
	/// experience from mDevelopHero first, then switches to the saved copy for the new values. Each
	/// gained level fills the bar in 25 steps of 0.04, spawns effects, bumps the level label and
	/// stats and resets the bar. The bar then rises to the final experience ratio, the skill card
	/// panel refreshes with its effect, and callBack runs with null.
	/// </summary>
	public IEnumerator _LvUpAnimation(int heroId, UIEventListener.VoidDelegate callBack) {
		Hero hero = Hero.HeroFetcher.GetHeroCopy(heroId);
		float oriExp = mDevelopHero.Exp;
		int oriLevel = mDevelopHero.Level;

		Hero baghero = PlayerPrefsBridge.Instance.GetHeroById(heroId);
		mDevelopHero = baghero;
		int maxLv = GameApp.GetHeroMaxLv(baghero);
		int newLv = baghero.Level;
		// A working copy at the old level steps up one level per loop pass, so the stat columns
		// show each step.
		hero.Level = oriLevel;
		GameUtils.CalculatedProperties(hero);

		int nextLv = Mathf.Min(oriLevel + 2, hero.MaxLevel);
		CalculateHeroAttribute(hero, hero.Level, false);
		CalculateHeroAttribute(hero, hero.Level + 1, true);
		mView.ExpSlider.alpha = 1;
		// Number of loop passes; zero when no level was gained, so only the final fill runs.
		int diffLv = newLv - oriLevel;
		mView.ExpSlider.value = oriExp / GetHeroMaxExpByLv(hero, oriLevel);
		
		int addTimes = 25;
		float addStep = 1f / addTimes;
		float totalTime = 0.3f;
		float gapTime = totalTime / addTimes;

		float redio = 1;

		float curMaxExp = GetHeroMaxExpByLv(hero, hero.Level);
		mView.ExpLabel.text = "[00ff00]" + Mathf.RoundToInt(mView.ExpSlider.value * curMaxExp) + "[-][FFFF00]/" + curMaxExp + "[-]";
		for (int i = 0; i < diffLv; i++) {
			redio = Mathf.Max(Mathf.Cos(0.5f * i * Mathf.PI / diffLv), 0.2f);
			addStep = 1f / addTimes;

			for (int j = 0; j < addTimes; j++) {
				mView.ExpSlider.value += Mathf.Min(1f, addStep);
				yield return new WaitForSeconds(Time.deltaTime);
			}

			GameObject lvUpEffect = GUIBridge.Instance.CreatEffect("Fx_ui_upgrade");
			if (lvUpEffect != null) {
				lvUpEffect.SetActive(false);
				// If the view is gone mid animation the loop stops, and hero.Level then falls
				// short of newLv, which skips the final fill below.
				if (mView == null || mView.HeroParent == null) {
					GameObject.Destroy(lvUpEffect);
					break;
				}
				lvUpEffect.transform.SetParent(mView.HeroParent.parent);
				lvUpEffect.transform.position = mView.HeroParent.position;
				lvUpEffect.transform.localScale = Vector3.one;
				lvUpEffect.SetActive(true);
				GameObject.Destroy(lvUpEffect, 2f);
			}

			mView.LvUpTips.gameObject.SetActive(true);
			iTween.Stop(mView.LvUpTips.gameObject);
			mView.LvUpTips.transform.localScale = Vector3.one;
			Hashtable scaleAnim = new Hashtable();
			scaleAnim.Add("scale", Vector3.one * 2);
			scaleAnim.Add("time", 0.5f);
			scaleAnim.Add("easetype", iTween.EaseType.easeOutQuad);
			// iTween calls HideLvUpTips by name on this GameObject when the scale finishes, so
			// renaming that method breaks this callback.
			scaleAnim.Add("oncomplete", "HideLvUpTips");
			scaleAnim.Add("oncompletetarget", gameObject);
			iTween.ScaleTo(mView.LvUpTips.gameObject, scaleAnim);

			GameObject barEffect = GUIBridge.Instance.CreatEffect("Fx_ui_level_bar", mView.ExpSlider.transform.position, Quaternion.identity, mView.ExpSlider.transform);
			if (barEffect != null) {
				GameObject.Destroy(barEffect, 2f);
			}
			hero.Level += 1;
			mView.HeroLv.text = LTLocalization.Get(920000011, hero.Level, "[FFFF00]" + maxLv + "[-]");

			//播放level up 动作
			if (mHeroTSprite != null && !mHeroTSprite.IsPlayingAnimation(Hero.AnimationName.Win)) {
				mHeroTSprite.AnimationPlay(Hero.AnimationName.Win, Hero.AnimationName.Normal, true);
			}

			mView.ExpSlider.value = 0f;
			CalculateHeroAttribute(hero, hero.Level, false);
			CalculateHeroAttribute(hero, hero.Level + 1, true);
		}
		float totalNewExp = GetHeroMaxExpByLv(hero, newLv);
		// Fills in 20 steps. Example: Exp 30 of 120 gives a target of 0.25 and steps of 0.0125.
		// With Exp 0 both are zero and the while loop does not run.
		if (hero.Level == newLv) {
			float delta = (((float)(baghero.Exp)) / ((float)totalNewExp)) / 20;
			while (mView.ExpSlider.value < ((float)(baghero.Exp)) / ((float)totalNewExp)) {
				mView.ExpSlider.value += delta;
				mView.ExpLabel.text = "[00ff00]" + Mathf.RoundToInt(mView.ExpSlider.value * totalNewExp) + "[-][FFFF00]/" + totalNewExp + "[-]";
				yield return new WaitForSeconds(Time.deltaTime);
			}
			mView.ExpLabel.text = LTLocalization.Get(920000013, baghero.Exp, "[FFFF00]" + totalNewExp + "[-]");
			mView.ExpSlider.value = ((float)(baghero.Exp)) / ((float)totalNewExp);
			//播放level up 动作
			if (mHeroTSprite != null && !mHeroTSprite.IsPlayingAnimation(Hero.AnimationName.Win)) {
				mHeroTSprite.AnimationPlay(Hero.AnimationName.Win, Hero.AnimationName.Normal, true);
			}
		}
		RefreshCardInfo(true);
		yield return new WaitForSeconds(0.5f);
		HideLvUpTips();

		if (callBack != null) {
			callBack(null);
		}
	}

	/// <summary>
	/// Experience needed for a level, from the hero's quadratic coefficients a*L*L + b*L + c,
	/// truncated to int. Example: coefficients 2, 3, 5 at level 4 give 32 + 12 + 5 = 49.
	/// </summary>
	int GetHeroMaxExpByLv(Hero hero, int level) {
		return (int)(hero.ExpCoefficient[0] * level * level + hero.ExpCoefficient[1] * level + hero.ExpCoefficient[2]);
	}

	void HideLvUpTips() {
		if (mView != null && mView.LvUpTips != null) {
			mView.LvUpTips.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the bag food pages from the player's goods. It keeps Food items only, sorts them
	/// with HeroTrainingUIController.CompareFood and puts ten per page. It also clears the table
	/// and the chosen food data and rebuilds one page dot per page. Any selection in progress is
	/// lost.
	/// </summary>
	public void RefreshFoodList() {
		List<Item> goodsList = new List<Item>();
		for (int i = 0; i < PlayerPrefsBridge.Instance.GoodsCount; i ++) {
			Item goods = PlayerPrefsBridge.Instance.GetGoodsByPos(i) as Item;
			if (goods != null && goods.IType == Item.Type.Food) {
				goodsList.Add(goods);
			}
		}
		goodsList.Sort(HeroTrainingUIController.CompareFood);
		// Unity's Destroy takes effect at the end of the frame, so childCount and the child
		// indexes stay stable during these loops.
		for (int i = 0; i < mView.PageParent.childCount; i ++) {
			Destroy(mView.PageParent.GetChild(i).gameObject);
		}
		mBagFoodDic.Clear();
		for (int i = 0; i < mView.TableFoodParent.transform.childCount; i ++) {
			Destroy(mView.TableFoodParent.transform.GetChild(i).gameObject);
		}
		mTableFoodDic.Clear();
        mEatFoodData.Clear();
		GameObject page = null;
		UI_Goods_Element tempIcon = null;
		UIGrid parentGrid = mView.PageParent.GetComponent<UIGrid>();
		UIGrid childGrid = null;
		int page_count = 0;
		for (int i = 0; i < mPageList.Count; i ++) {
			Destroy(mPageList[i]);
		}
		mPageList.Clear();
		// A styled template that every food icon is cloned from; it carries a drag forwarder so
		// dragging an icon scrolls the bag view. The template is destroyed once the pages are
		// built.
		UI_Goods_Element d_item = GUIBridge.Instance.CreateGoodsElement(transform);
		d_item.SetNameInfo(new Color(98f/255f,59/255f,57/255f), Vector3.down * 59 );
		d_item.ActiveAddTips();
		UIDragScrollView d_dragView = d_item.gameObject.AddComponent<UIDragScrollView>();
		d_dragView.scrollView = mView.BagFoodScrollView;
		for (int i = 0; i < goodsList.Count; i ++) {
			if (i % 10 == 0) {
				//创建一个页
				page = Instantiate(mView.PageTemple) as GameObject;
				page.transform.SetParent(mView.PageParent);
				// Integer division places pages by index: i = 0 gives (1)/10 = 0 and page 0 at x
				// 0; i = 10 gives 11/10 = 1, one cell width right.
				page.transform.localPosition = Vector3.right * (float)((i + 1) / 10) * parentGrid.cellWidth;
				page.transform.localScale = Vector3.one;
				page.name = ("page_" + i / 10);
				page.SetActive(true);
				childGrid = page.GetComponent<UIGrid>();
				page_count += 1; 
				mPageList.Add(page);
			}
			if (page != null) {
				//将物品加入对应的页中
				tempIcon = Instantiate(d_item) as UI_Goods_Element;
				tempIcon.transform.SetParent(page.transform);
				tempIcon.transform.localPosition = Vector3.right * (float)(i % 10) * childGrid.cellWidth;
				tempIcon.transform.localScale = Vector3.one * 0.85f;
				tempIcon.name = "foods_" + i;
				tempIcon.SetValue(goodsList[i]);
				UIEventListener.Get(tempIcon.gameObject).onClick = _OnSelectFoodDelegate;

                // Keyed by goods Idx; Dictionary.Add throws if two bag slots hold the same Idx.
                mBagFoodDic.Add(goodsList[i].Idx, tempIcon);
			}
		}
		d_item.gameObject.SetActive(false);
		DestroyImmediate(d_item.gameObject);
		//清空
		page = null;
		tempIcon = null;
		parentGrid = null;
		childGrid = null;

		mView.SelectSprite.SetActive(false);
		mView.FoodTips.SetActive(false);
		mView.NoFoodTips.SetActive(true);
		// The view's own PageDot is reused as the first dot and kept; only the clones are
		// destroyed.
		if (mPageDotList != null && mPageDotList.Count > 0) {
			
			for(int j = 0; j < mPageDotList.Count; j ++){
				if (mPageDotList[j] != mView.PageDot) {
					Destroy(mPageDotList[j].gameObject);
				}
			}
			mPageDotList.Clear();
		}
		mPageDotList.Add(mView.PageDot);
		mView.PageDot.transform.localPosition = Vector3.left * 500;
		// One dot per page, with at least the template dot. Example: 23 foods make 3 pages and 3
		// dots; no foods leave the single template dot with no pages.
		for(int j = 1; j < page_count; j ++){
			UISprite dot = GameObject.Instantiate(mView.PageDot);
			dot.transform.parent = mView.PageDot.transform.parent;
			dot.transform.localScale = Vector3.one;
			dot.transform.localPosition = Vector3.left * (500 + j * 50);
			dot.gameObject.SetActive(true);
			mPageDotList.Add(dot);
		}
		UIGrid dotGrid = mView.PageDot.transform.parent.GetComponent<UIGrid>();
		dotGrid.Reposition();
		dotGrid.enabled = true;
		UpdatePageDot();
	}

	/// <summary>
	/// Calculates the hero attribute.
	/// </summary>
	/// <param name="outhero">Hero.</param>
	/// <param name="level">Level.</param>
	/// <param name="afterLvUp">If set to <c>true</c> is after lv up.</param>
	void CalculateHeroAttribute(Hero outhero, int level, bool afterLvUp, bool showColor = false) {
		Hero calHero = new Hero(outhero);
		calHero.Level = level;
		GameUtils.CalculatedProperties(calHero);
		if (!afterLvUp) {
			mView.OriLv.text = LTLocalization.Get(920000007, level);
			mView.OriFightPoint.text = "" + calHero.FightingPoint;
			mView.OriPhysicsAtk.text = "" + calHero.PhysicalAtk;
			mView.OriMagicAtk.text = "" + calHero.MagicAtk;
			mView.OriPhysicsDef.text = (calHero.PhysicalDef * 1000f / 10f) + "%";
			mView.OriMagicDef.text = (calHero.MagicDef * 1000f / 10f) + "%";
			mView.OriHp.text = "" + calHero.Hp;
			mView.ExpSlider.value = (float)calHero.Exp / (float)GetHeroMaxExpByLv(calHero, calHero.Level);
			mView.ExpLabel.text = LTLocalization.Get(920000013, calHero.Exp, "[FFFF00]" + GetHeroMaxExpByLv(calHero, calHero.Level) + "[-]");
		} else {
			bool isShowGreen = (level > outhero.Level) || showColor;
			mView.NewLv.text = LTLocalization.Get(920000007, level);
			mView.NewLv.color = isShowGreen ? Color.green : Color.white;
			mView.NewFightPoint.text = "" + calHero.FightingPoint;
			mView.NewFightPoint.color = isShowGreen ? Color.green : Color.white;
			mView.NewPhysicsAtk.text = "" + calHero.PhysicalAtk;
			mView.NewPhysicsAtk.color = isShowGreen ? Color.green : Color.white;
			mView.NewMagicAtk.text = "" + calHero.MagicAtk;
			mView.NewMagicAtk.color = isShowGreen ? Color.green : Color.white;
			mView.NewPhysicsDef.text = (calHero.PhysicalDef * 1000f / 10f) + "%";
			mView.NewPhysicsDef.color = isShowGreen ? Color.green : Color.white;
			mView.NewMagicDef.text = (calHero.MagicDef * 1000f / 10f) + "%";
			mView.NewMagicDef.color = isShowGreen ? Color.green : Color.white;
			mView.NewHp.text = "" + calHero.Hp;
			mView.NewHp.color = isShowGreen ? Color.green : Color.white;
		}
		// Unity object truthiness: true only if the foreground is a live UISprite. The bar uses
		// one sprite when the copy's experience meets the given level's requirement and the other
		// sprite otherwise.
		if (mView.ExpSlider.foregroundWidget as UISprite) {
			(mView.ExpSlider.foregroundWidget as UISprite).spriteName = (calHero.Exp >= GetHeroMaxExpByLv(calHero, level)) ? "lvsejindutiao" : "jingyantiao1";
		}
	}

	/// <summary>
	/// 经验条动画
	/// </summary>
	/// <param name="totleExp">代表培养之后的经验值.</param>
	/// <param name="remainExp">Remain exp.</param>
	/// <param name="upLevel">Up level.</param>
	IEnumerator _ExpValueAnimation(float totleExp, float remainExp, int upLevel) {
		float curvalue = 0;
		Hero hero = PlayerPrefsBridge.Instance.GetHeroById(mHeroID);
		// Negative when food was removed and the projection dropped, which takes the downward
		// branch.
		int times = upLevel - mLastLevel;
		if (mIsExpFull) {
			remainExp = GetHeroMaxExpByLv(hero, upLevel);
		}
		float value = remainExp / GetHeroMaxExpByLv(hero,upLevel);
		mView.ExpSlider.value = value;
		for (int i = 0; i < Mathf.Abs(times); i ++) {
			if (times > 0) {
				curvalue += 0.08f + (0.1f * Mathf.Sin(0.5f * i * Mathf.PI / times));
			} else{
				curvalue += (-0.08f) + (0.1f * Mathf.Sin(0.5f * i * Mathf.PI / times));
			}
			yield return new WaitForSeconds(Time.deltaTime);
			if (curvalue >= 1.0f) {
				i ++;
				curvalue = 0f;
			} else if (curvalue <= 0) {
				i ++;
				curvalue = 1f;
			}
		}
		curvalue = times > 0 ? 0 : 1;
		if (value > curvalue) {
			while(curvalue < value){
				curvalue += 0.05f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
		} else {
			while(curvalue > value){
				curvalue -= 0.05f;
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}

	#region 技能卡
	/// <summary>
	/// true adds the ray effect and delays the panel update by three seconds; false updates at
	/// once.
	/// </summary>
	private void RefreshCardInfo(bool isShowAni) {
		if (!isShowAni) {
			UpdateUnlockSkillCardInfo();
		} else {
			UpdateUnlockSkillCardInfoWithAnim();
		}
	}


	/// <summary>
	/// Shows how close the hero is to the next skill card unlock. Each pool's limit levels are
	/// checked against the current level: reached limits count toward that card's progress, and the
	/// smallest positive gap over all pools picks the next unlock. Example: level 10 with limits
	/// [5,15] and [12]: pool 0 has 1 unlocked, gaps 5 and 2 make pool 1 index 0 (level 12) the
	/// nearest.
	/// </summary>
	private void UpdateUnlockSkillCardInfo() {
		Skill[] skillcards = new Skill[3];		//一个英雄最多3张卡
		for (int i = 0; i < skillcards.Length; i ++) {
			// The three skill card skills sit in SkillList from the SkillCard1 enum value onward.
			skillcards[i] = mDevelopHero.SkillList[i + (int)Skill.SkillType.SkillCard1];
		}
		int[][] limitLvs = mDevelopHero.SkillCardPoolLimit;
		//tha specific bg of skill card, -1 represents havn't found
		int indexOfCardPool = -1;
		//the careful postion of skill card in the corresponding skill card sequence, -1 represents havn't found
		int indexOfCardPoolLimit = -1;
		int[][] unlockStatusList = new int[limitLvs.Length][];
		//the nearest remain level length to upgrade skill card, and int.MaxValue represents havn't found
		int remainNearestLvLength = int.MaxValue;
		int curIndex = 0;
		for (int i = 0; i < limitLvs.GetLength(0); i ++) {
			unlockStatusList[i] = new int[2];
			unlockStatusList[i][0] = mDevelopHero.SkillCardPool[i];
			for (int j = 0; j < limitLvs[i].Length; j ++) {
				curIndex = limitLvs[i][j] - DevelopHero.Level;
				if (curIndex > 0) {
					if (curIndex < remainNearestLvLength) {
						remainNearestLvLength = curIndex;
						indexOfCardPool = i;
						indexOfCardPoolLimit = j;
					}
				} else {
					unlockStatusList[i][1] += 1;
				}
			}
		}
		// Index 0 means the nearest unlock is a pool's first limit and index above 0 a later one,
		// each with its own message. -1 means no limit lies ahead.
		if (indexOfCardPoolLimit == 0) {
			mView.UnlockSkillCardProgress.text = LTLocalization.Get(920600016, limitLvs[indexOfCardPool][indexOfCardPoolLimit]);
		}
		else if(indexOfCardPoolLimit > 0){
			mView.UnlockSkillCardProgress.text = LTLocalization.Get(920600017, limitLvs[indexOfCardPool][indexOfCardPoolLimit]);
		}else{
			mView.UnlockSkillCardProgress.text = LTLocalization.Get(920600018);
		}
		
		// Highlights only the background of the pool holding the next unlock; all are hidden when
		// none is ahead.
		for (int i = 0; i < mView.UnlockSkillCardBg.Length; i ++) {
			mView.UnlockSkillCardBg[i].gameObject.SetActive(i == indexOfCardPool);
		}
		if (mSkillCardUnlockInfo == null || mSkillCardUnlockInfo.Length == 0) {
			// The first card reuses the synchronously opened card UI and later cards clone it.
			// Each is handed to a component added on its card slot.
			GameObject skillcardInstance = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard,this.transform);
			GameObject skillcardTempInstance = null;
			mSkillCardUnlockInfo = new UI_HeroLvUp_SkillCard_Logic[mView.SkillCardsInfo.Length];
			for (int i = 0; i < mView.SkillCardsInfo.Length; i ++) {
				//每张卡牌
				if (i == 0) {
					skillcardTempInstance = skillcardInstance;
				} else {
					skillcardTempInstance = GameObject.Instantiate(skillcardInstance);
				}
				mSkillCardUnlockInfo[i] = mView.SkillCardsInfo[i].gameObject.AddComponent<UI_HeroLvUp_SkillCard_Logic>();
				mSkillCardUnlockInfo[i].OpenUI(mDevelopHero.Icon, skillcards[i], unlockStatusList[i][1], mDevelopHero.SkillCardPoolLimit[i].Length, skillcardTempInstance);
				WelbeDex.Classes.Utils.GameUtils.NormalizeChildrenDepth(skillcardTempInstance.transform, 2);
			}
		} else {
			for (int i = 0; i < mView.SkillCardsInfo.Length; i ++) {
				//每张卡牌
				mSkillCardUnlockInfo[i].UpdateUnlockProgress(unlockStatusList[i][1], mDevelopHero.SkillCardPoolLimit[i].Length);
			}
		}
	}
	public void UpdateUnlockSkillCardInfoWithAnim() {
		_UpdateUnlockSkillCardInfo();
	}

	/// <summary>
	/// Plays the ray effect under the unlock progress label for three seconds. The list refresh is
	/// delayed by the same time, with a by-name Invoke that ClosedUI's CancelInvoke can cancel.
	/// </summary>
	private void _UpdateUnlockSkillCardInfo() {
		GameObject effect = GUIBridge.Instance.CreatEffect("Fx_levelup_ray");
		if (effect != null) {
			effect.SetActive(false);
			if (mView == null || mView.UnlockSkillCardProgress == null) {
				Destroy(effect);
				return;
			}
			effect.transform.parent = mView.UnlockSkillCardProgress.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.localPosition = Vector3.down * 67;
			effect.SetActive(true);
            Destroy(effect, 3f);
			effect = null;
		}
		Invoke("UpdateUnlockSkillCardInfo", 3f);
	}

	/// <summary>
	/// Hides the close button now; the coroutine shows it again only after all card swaps and a
	/// final wait.
	/// </summary>
	public void ShowUnlockSkillCardTips(string heroLvInfo, List<GUIBridge.ReleaseCardType> releaseList) {
		UIEventListener.Get(mView.QuitUnlockSkillTipsBtn).onClick = _OnHideUnlockSkillCardTipsDelegate;
		mView.UnlockSkillTipsHeroLv.text = heroLvInfo;
		StartCoroutine(_ShowUnlockSkillCardTips(releaseList));
		mView.QuitUnlockSkillTipsBtn.SetActive(false);
	}

	/// <summary>
	/// Drops the tips panel in from 1000 units above over 0.5 seconds, then plays one card swap per
	/// release entry with 0.5 s gaps. Pos1 values swap slot 1 with slot 2, Pos2 values swap slot 1
	/// with slot 3, and other values do nothing.
	/// </summary>
	IEnumerator _ShowUnlockSkillCardTips(List<GUIBridge.ReleaseCardType> releaseList) {
		mView.UnlockSkillTips.transform.localPosition = Vector3.up * 1000;
		mView.UnlockSkillTips.SetActive(true);
		mSkillCardGroupManager.SetHeroCard(mDevelopHero, null);
		
		Hashtable showParam = new Hashtable();
		showParam.Add("position", Vector3.zero);
		showParam.Add("islocal", true);
		showParam.Add("time", 0.5f);
		showParam.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(mView.UnlockSkillTips, showParam);
		yield return new WaitForSeconds(1.5f);
		for (int i = 0; i < releaseList.Count; i ++) {
			switch (releaseList[i]) {
			case GUIBridge.ReleaseCardType.Pos1_0:
			case GUIBridge.ReleaseCardType.Pos1_1:
				mSkillCardGroupManager.AutoExchangCard(Skill.SkillType.SkillCard1, Skill.SkillType.SkillCard2);
				break;
			case GUIBridge.ReleaseCardType.Pos2_0:
			case GUIBridge.ReleaseCardType.Pos2_1:
				mSkillCardGroupManager.AutoExchangCard(Skill.SkillType.SkillCard1, Skill.SkillType.SkillCard3);
				break;
			}
			if (i != releaseList.Count - 1) {
				yield return new WaitForSeconds(0.5f);
			}
		}
		yield return new WaitForSeconds(3.0f);
		mView.QuitUnlockSkillTipsBtn.SetActive(true);
	}

	/// <summary>
	/// Unhooks itself so a second click does nothing until ShowUnlockSkillCardTips rebinds it.
	/// </summary>
	void _OnHideUnlockSkillCardTipsDelegate(GameObject btn) {
		UIEventListener.Get(mView.QuitUnlockSkillTipsBtn).onClick = null;
		mView.UnlockSkillTips.SetActive(false);
	}

	#endregion 
	
	
	#region 食物左右滑动

	/// <summary>
	/// Lights the dot of the page whose viewport x is nearest zero and greys the rest. Relies on
	/// mPageDotList having at least one entry per page, which RefreshFoodList guarantees.
	/// </summary>
	public void UpdatePageDot() {
		float[] delta = new float[mPageList.Count];
		int indexOfPage = 0;
		float minDeltaX = 0;
		for (int i = 0; i < mPageList.Count; i ++) {
			delta[i] = Mathf.Abs(GUIBridge.Instance.UICamera.WorldToViewportPoint(mPageList[i].transform.position).x);
			if (i == 0) {
				minDeltaX = delta[0];
				indexOfPage = 0;
			} else if(delta[i] < minDeltaX){
				minDeltaX = delta[i];
				indexOfPage = i;
			}
		}
		for (int i = 0; i < delta.Length; i ++) {
			mPageDotList[i].spriteName = (indexOfPage == i ? mLightDot : mGrayDot);
			mPageDotList[i].MakePixelPerfect();
		}
	}
	#endregion
	/// <summary>
	/// A locked (not free) kitchen shows the lock icon and a black tinted main icon; isShow toggles
	/// the new message badge.
	/// </summary>
	public void SetKitchenBtn(bool isFree, bool isShow, UIEventListener.VoidDelegate openKitchenDelegate) {
		UIEventListener.Get(mView.KitchenBtn.gameObject).onClick = openKitchenDelegate;
		mView.KitchenBtn.LockIcon.SetActive(!isFree);
		if (!isFree) {
			mView.KitchenBtn.MainIcon.color = Color.black;
		} else {
			mView.KitchenBtn.MainIcon.color = Color.white;
		}
		mView.KitchenBtn.NewMsgTips.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Returns the live dictionary of chosen goods Idx to count, so callers see later selection
	/// changes.
	/// </summary>
	public Dictionary<int, int> EatFoodData {
		get {
			return mEatFoodData;
		}
	}
	/// <summary>
	/// The hero after _LvUpAnimation has swapped in the saved copy.
	/// </summary>
	public Hero DevelopHero {
		get {
			return mDevelopHero;
		}
	}
}
