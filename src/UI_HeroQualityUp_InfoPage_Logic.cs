/*
 * Drives the page that previews a hero's next quality step. OpenUI checks the view and the quality
 * cap, wires the buttons, loads two hero models and then calls UpdatePage, which can also be
 * called again on its own to refresh the page. UpdatePage fills the current stats from the hero
 * and the next-step stats from a copy of the hero at Idx + 1, given the same level and equipment.
 * It then shows either the task panel or the gold and fragment requirement panel. The amounts
 * cached there are checked again by the DoTaskBtn handler, whose confirm dialog runs the delegate
 * stored by OpenUI.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Common.Client;



public class UI_HeroQualityUp_InfoPage_Logic : BaseUIView {
	public UI_HeroQualityUp_InfoPage_View mView;
	/// <summary>
	/// Looked up under TaskPanel each time a task is shown; UpdateQualityUpTaskTips reads its
	/// IsComplete flag.
	/// </summary>
	private UI_Expedition_QualityUp mTaskUI;	
	private GameObject[] mModels;
	/// <summary>
	/// Pool of passive skill elements, grown by RefreshPassiveSkill and reused on every refresh;
	/// entries past the current skill count stay hidden.
	/// </summary>
	private List<UI_PassiveElement_Logic> mPassiveSkill = new List<UI_PassiveElement_Logic>();
	private UI_HeroNameTag_Element[] mHeroNameTag;
	private UI_HeroFightPoint_Element[] mHeroFightPoint;
	
	/// <summary>
	/// Stored by OpenUI so that _OnGotoQualityUpTips can pass it as the confirm action of the
	/// warning dialog.
	/// </summary>
	private UIEventListener.VoidDelegate mConfirmGotoTaskDelegate;
	private UIEventListener.VoidDelegate mPassiveTipsDelegate;
	
	/// <summary>
	/// Set by UpdatePage's requirement branch and checked again when DoTaskBtn is clicked; while
	/// the task panel is shown they keep their earlier values.
	/// </summary>
	private int mNeedGold = 0;
	private int mNeedFrament = 0;
	private int mBagFrament = 0;
	
	
	public void OpenUI(Hero curQualityHero, UpHeroBotting taskInfo, UIEventListener.VoidDelegate quitDelegate,
	                   UIEventListener.VoidDelegate doTaskDelegate, UIEventListener.VoidDelegate fragmentGuideDelegate, UIEventListener.VoidDelegate receiveTaskDelegate, 
	                   UIEventListener.VoidDelegate addSpeedCompleteTaskDelegate, UIEventListener.VoidDelegate showPassiveTipsDelegate) {
		
		OpenUI();
	    mView = GetComponent<UI_HeroQualityUp_InfoPage_View>();
		// Stops before any wiring when the view component is missing or the hero is already at LV5
		// or above; the quit delegate is called with a null button and the page closes.
		if (mView == null || (int)curQualityHero.SpriteQuality >= (int)WelbeDex.Classes.DataDesc.DescObject.Quality.LV5) {
			if (mView == null){
				LogListener.LogError("GetComponent<UI_HeroQualityUp_InfoPage_View>()失败！");
			}else{
				LogListener.LogError("英雄已满星，无法继续升星！");
			}
			quitDelegate(null);	
			CloseUI();
			return;
		}
		
		mConfirmGotoTaskDelegate = doTaskDelegate;
		mPassiveTipsDelegate = showPassiveTipsDelegate;
		
		UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
		// DoTaskBtn goes through _OnGotoQualityUpTips, which checks the cached requirements,
		// rather than calling doTaskDelegate directly.
		UIEventListener.Get(mView.DoTaskBtn).onClick = _OnGotoQualityUpTips;
		UIEventListener.Get(mView.AddFragBtn).onClick = fragmentGuideDelegate;

		// Loads two models of the same hero under HeroModelParent, both with mask value 1: index 0
		// is offset to x 1.2, and index 1 to x -1.2 and 0.5 on z.
		mModels = new GameObject[2];
		Vector3 intervalPos = Vector3.zero;
		int curMask = 1;
		for(int i = 0; i < mModels.Length; i++){
			if(i == 1){
				intervalPos = new Vector3(-1.2f, 0f, 0.5f);
			}else{
				intervalPos = new Vector3(1.2f, 0f, 0f);
			}
			
			mModels[i] = GameUtils.LoadHero(curQualityHero, mView.HeroModelParent.transform, intervalPos, curMask);
		}
		
		
		UpdatePage(curQualityHero, taskInfo, receiveTaskDelegate, addSpeedCompleteTaskDelegate);		
	}

	public void CloseUI(float delay = 0){
		
		// Clears the click handlers before the base close so that the buttons stop calling the
		// caller's delegates.
		UIEventListener.Get(mView.QuitBtn).onClick = null;
		UIEventListener.Get(mView.DoTaskBtn).onClick = null;
		UIEventListener.Get(mView.AddFragBtn).onClick = null;
		
		ClosedUI(delay);
	}
	

	public void UpdatePage(Hero curQualityHero, UpHeroBotting taskInfo, UIEventListener.VoidDelegate receiveTaskDelegate, UIEventListener.VoidDelegate addSpeedCompleteTaskDelegate) {
		
		if ((int)curQualityHero.SpriteQuality >= (int)WelbeDex.Classes.DataDesc.DescObject.Quality.LV5) {
			LogListener.LogError("英雄已满星，无法继续升星！");
			return;
		}
		
		// Recalculates the derived stats before the labels read them.
		GameUtils.CalculatedProperties(curQualityHero);
		
		
		mView.OriHp.text = "" + curQualityHero.Hp;
		mView.OriMagicAtk.text = "" + curQualityHero.MagicAtk;
		// A value below 1 is scaled to a percentage, e.g. 0.25 * 1000 / 10 = 25 gives "25%"; a
		// value of 1 or more shows "1%".
		mView.OriMagicDef.text = (curQualityHero.MagicDef >= 1 ? 1 : (curQualityHero.MagicDef * 1000 / 10)) + "%";
		mView.OriPhysicsAtk.text = "" + curQualityHero.PhysicalAtk; ;
		mView.OriPhysicsDef.text = (curQualityHero.PhysicalDef >= 1 ? 1 : (curQualityHero.PhysicalDef * 1000 / 10)) + "%";

		// The next quality step is the entry at Idx + 1; the copy takes the current level and
		// equipment, so the new stats differ only by quality.
		Hero nexthero = Hero.HeroFetcher.GetHeroCopy(curQualityHero.Idx + 1);

		if (nexthero != null) {
			nexthero.Level = curQualityHero.Level;
			nexthero.EquipmentList = curQualityHero.EquipmentList;

			GameUtils.CalculatedProperties (nexthero);
		

			mView.NewHp.text = "" + nexthero.Hp;
			mView.NewMagicAtk.text = "" + nexthero.MagicAtk;
			mView.NewMagicDef.text = (nexthero.MagicDef >= 1 ? 1 : (nexthero.MagicDef * 1000/ 10)) + "%";
			mView.NewPhysicsAtk.text = "" + nexthero.PhysicalAtk;
			mView.NewPhysicsDef.text = (nexthero.PhysicalDef >= 1 ? 1 : (nexthero.PhysicalDef * 1000/ 10)) + "%";
		}

		

		
		// Builds the name tags on the first call only: element 0 comes from GUIBridge with its
		// description label hidden, and the others are clones of it, so they inherit the hidden
		// label. Later calls only reassign the heroes.
		if(mHeroNameTag == null){
			mHeroNameTag = new UI_HeroNameTag_Element[mView.HeroNameTagParent.Length];
			mHeroNameTag[0] = GUIBridge.Instance.CreateHeroNameTagElement(mView.HeroNameTagParent[0]);
			mHeroNameTag[0].heroDescriptionLabel.gameObject.SetActive(false);
			for(int i = 1; i < mHeroNameTag.Length; i++){
				GameObject tempObj = GameObject.Instantiate(mHeroNameTag[0].gameObject) as GameObject;
				tempObj.transform.parent = mView.HeroNameTagParent[i];
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = Vector3.zero;
				mHeroNameTag[i] = tempObj.GetComponent<UI_HeroNameTag_Element>();
			}
		}
		mHeroNameTag[0].SetNameTag(curQualityHero);
		mHeroNameTag[1].SetNameTag(nexthero);

		// Uses the same create-once pattern as the name tags, placing clones of element 0 under
		// each HeroFightPointParent entry.
		if(mHeroFightPoint == null){
			mHeroFightPoint = new UI_HeroFightPoint_Element[mView.HeroNameTagParent.Length];
			mHeroFightPoint[0] = GUIBridge.Instance.CreateHeroFightPointElement(mView.HeroFightPointParent[0]);
			for(int i = 1; i < mHeroFightPoint.Length; i++){
				if(i != 0){
					GameObject tempObj = GameObject.Instantiate(mHeroFightPoint[0].gameObject) as GameObject;
					tempObj.transform.parent = mView.HeroFightPointParent[i];
					tempObj.transform.localScale = Vector3.one;
					tempObj.transform.localPosition = Vector3.zero;
					mHeroFightPoint[i] = tempObj.GetComponent<UI_HeroFightPoint_Element>();
				}
			}
		}
		mHeroFightPoint[0].SetFightPoint(curQualityHero.FightingPoint);
		mHeroFightPoint[1].SetFightPoint(nexthero.FightingPoint);

		// In the first star group, only the child whose index equals the current quality is
		// active; in every other group, it is the child at quality + 1. For example, quality 2
		// shows child 2, then child 3.
		for(int i = 0; i < mView.HeroStarParent.Length; i++){
			for(int j = 0; j < mView.HeroStarParent[i].childCount; j++){
				if(i == 0){
					mView.HeroStarParent[i].GetChild(j).gameObject.SetActive(j == (int)curQualityHero.SpriteQuality);
				}else{
					mView.HeroStarParent[i].GetChild(j).gameObject.SetActive(j == (int)curQualityHero.SpriteQuality + 1);
				}
				
			}
		}

	
		RefreshPassiveSkill(curQualityHero);	
		
		// A non-null taskInfo shows the task panel in place of the requirement panel.
		bool showTaskPanel = (taskInfo != null);
		mView.TaskPanel.SetActive(showTaskPanel);
		mView.RequirePanel.SetActive(!showTaskPanel);
		if(showTaskPanel) {
			mTaskUI = mView.TaskPanel.GetComponentInChildren<UI_Expedition_QualityUp>();

			if(mTaskUI == null){
				LogListener.LogError(" GetComponent<UI_Expedition_QualityUp>()失败！");
			}else{

				// The second argument is true when EndTime is 0.
				mTaskUI.InitTask(taskInfo, taskInfo.EndTime == 0, taskInfo.EndTime, null,
				                 receiveTaskDelegate, addSpeedCompleteTaskDelegate);
				
				// Registers the tips refresh so the text updates when the task UI reports
				// completion, and runs it once now for the current state.
				mTaskUI.OnCompleteTaskList.Add (new UI_Expedition_QualityUp.OnCompleteTask(UpdateQualityUpTaskTips));
				UpdateQualityUpTaskTips();
			}
		} else {
			mNeedGold = curQualityHero.UpQualityGold;
			// The fragment requirement is element 1 of UpQualityGoods1; a missing bag entry counts
			// as 0.
			mNeedFrament = curQualityHero.UpQualityGoods1[1];
			Goods frament = PlayerPrefsBridge.Instance.GetGoodsById(curQualityHero.FragmentIdx);
			mBagFrament = frament == null ? 0 : frament.Count;
			
			Color greenColor = new Color(0.19f, 0.52f, 0.29f, 1f);
			mView.GoldValue.text = "" + mNeedGold;
			mView.GoldValue.color = PlayerPrefsBridge.Instance.Gold < mNeedGold ? Color.red : greenColor;
			mView.FragValue.text = mBagFrament + "/" + mNeedFrament;
			mView.FragValue.color = mBagFrament < mNeedFrament ? Color.red : Color.white;
			// The slider fill is owned over needed, e.g. 3 of 10 gives 0.3; once the requirement
			// is met, the fill turns light cyan.
			mView.FragSlider.value = ((float)mBagFrament) / mNeedFrament;
			mView.FragSlider.foregroundWidget.color = mBagFrament < mNeedFrament ? Color.white : new Color(100f / 255f, 1f, 1f);
			// DoTaskBtn is enabled only when both fragments and gold cover the requirement.
			bool active = mBagFrament >= mNeedFrament && PlayerPrefsBridge.Instance.Gold >= mNeedGold;
			if(active){
				GUIBridge.ActiveBtn(mView.DoTaskBtn);
			}else{
				GUIBridge.DeactiveBtn(mView.DoTaskBtn);
			}
		}
	}
	
	private void UpdateQualityUpTaskTips() {
		if(mTaskUI.IsComplete){
			mView.TaskTips.text = LTLocalization.Get(920610039);
		} else {
			mView.TaskTips.text = LTLocalization.Get(920610035);
		}
	}
	
	
	public void _OnGotoQualityUpTips(GameObject btn){
		// Compares the cached fragment counts and the player's current gold; if either is short, a
		// system tip is shown and no dialog opens.
		if(mBagFrament < mNeedFrament || PlayerPrefsBridge.Instance.Gold < mNeedGold){
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920610042));
			return;
		}
		// The dialog text is formatted with the fragment and gold amounts; confirm runs the
		// delegate saved in OpenUI, and cancel uses GUIBridge's own close handler.
		GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(920610043), LTLocalization.Get(920610044, mNeedFrament, mNeedGold), 
		                                   LTLocalization.Get(920610045), LTLocalization.Get(928020062), LTLocalization.Get(928020063), 
		                                   mConfirmGotoTaskDelegate , GUIBridge.Instance._OnCloseWarningTipsDelegate);
	}
	
	
	/***被动技能Label***/
	private void RefreshPassiveSkill(Hero hero){
		// Passive, GroupSkill and HeroSkill types are all listed here.
		List<Skill> PassiveSkill = new List<Skill>();
		for(int i = 0; i < hero.SkillList.Length; i++){
			if(hero.SkillList[i].Type == Skill.SkillType.Passive || hero.SkillList[i].Type == Skill.SkillType.GroupSkill || hero.SkillList[i].Type == Skill.SkillType.HeroSkill){
				PassiveSkill.Add(hero.SkillList[i]);
			}
		}
		
		// Hides every pooled element first, so leftovers from a hero with more skills stay hidden.
		for(int i = 0; i < mPassiveSkill.Count; i++){
			mPassiveSkill[i].gameObject.SetActive(false);
		}

		UI_PassiveElement_Logic del = null;
		// Reuses pooled elements by index and opens new ones only past the pool size; e.g. a pool
		// of 3 with 5 skills reuses 3 and adds 2.
		for(int i = 0; i < PassiveSkill.Count; i++){
			if (i < mPassiveSkill.Count){
				del = mPassiveSkill[i];
			}else{
				GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PassiveSkill, mView.HeroPassiveParent.transform);
				obj.transform.parent = mView.HeroPassiveParent.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				if(obj != null){
					del = obj.AddComponent<UI_PassiveElement_Logic>();
					mPassiveSkill.Add(del);
				}
			}
			del.gameObject.SetActive(true);
			del.SetValue(hero.SpriteQuality, PassiveSkill[i]);
			del.SetDelegate(mPassiveTipsDelegate);
		}
		
		// Flags the parent to lay out the shown elements again.
		mView.HeroPassiveParent.repositionNow = true;
	}
}
