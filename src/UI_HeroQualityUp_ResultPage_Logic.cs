/*
 * Shows the outcome of a quality-up attempt for the hero passed to OpenUI. OpenUI sets the name
 * tag, loads the model, runs the success or failure branch and binds the background click to the
 * back delegate. SetModel narrows the UI camera's culling mask after saving the old value, which
 * CloseUI restores. On success, the page first shows before/after growth coefficients for the hero
 * at Idx - 1 and the given hero; after three seconds, or through ShowBaseValue, it switches once
 * to absolute stat values. On failure, the model falls down and the detail and unlock sections
 * stay hidden.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc;

public class UI_HeroQualityUp_ResultPage_Logic : BaseUIView {

	private UI_HeroQualityUp_ResultPage_View view;
	private GameObject mHeroModel;
	private Hero afterHero;
	private UIEventListener.VoidDelegate mBackDelegate;
	private UI_HeroNameTag_Element mHeroNameTag;	
	/// <summary>
	/// Saved by SetModel and restored by CloseUI.
	/// </summary>
	int oriCullingMask;
	//补充信息是否已经显示过了
	private bool mShow = false;
	public void OpenUI(Hero hero,bool isSuccess, UIEventListener.VoidDelegate backDelegate){
		view = gameObject.GetComponent<UI_HeroQualityUp_ResultPage_View>();
		mBackDelegate = backDelegate;
		afterHero = hero;
		GameUtils.CalculatedProperties(afterHero);
		SetNameTag();
		SetModel();
		if (isSuccess) {
			ProcessSuccess();
		} else {
			ProcessFail();		
		}
		// The background is bound after the branches; SetBaseValue binds it again with the same
		// delegate when it runs.
		ShowBackground();
		OpenUI();
	}

	public void CloseUI(){
		GUIBridge.Instance.UICamera.cullingMask = oriCullingMask;
		ClosedUI();
	}
	private void ProcessFail(){
		view.successContainer.SetActive(false);
		view.failContainer.SetActive(true);	
		view.detail.SetActive(false);
		view.unlockInfo.gameObject.SetActive(false);
		SetModelAnimation(false);		
		SetHeroStar(afterHero.SpriteQuality);
	}

	private void ProcessSuccess(){
		SetSuccessEffect();
		view.successContainer.SetActive(true);
		view.failContainer.SetActive(false);		
		SetHeroGrownValue();
		SetModelAnimation(true);
		view.detail.SetActive(true);
		SetHeroUnlockInfo(afterHero);
		SetHeroStar(afterHero.SpriteQuality);
	}

	private void SetSuccessEffect(){
		// The flash and flare are destroyed after 1.5 and 2 seconds; the tip effect stays under
		// successContainer with the name "effect".
		GameObject flash = GUIBridge.Instance.CreatEffect("Fx_ui_hero_upstar_flash");
		if(flash != null){
			flash.transform.parent = gameObject.transform;
			flash.transform.localPosition = new Vector3(0, 0.35f, 0f);
			flash.transform.localRotation = Quaternion.identity;
			flash.transform.localScale = Vector3.one;
			GameObject.Destroy(flash, 1.5f);
		}
		GameObject flareB = GUIBridge.Instance.CreatEffect("Fx_ui_hero_upstar_flare_b");
		if (flareB != null) {
			flareB.transform.parent = transform;
			flareB.transform.localPosition = Vector3.down * 70f;
			flareB.transform.localRotation = Quaternion.identity;
			flareB.transform.localScale = Vector3.one;
			GameObject.Destroy(flareB, 2f);
		}

		GameObject tip = GUIBridge.Instance.CreatEffect("Fx_ui_hero_upstar_tip");
		if(tip != null){
			tip.transform.parent = view.successContainer.transform;
			tip.transform.localPosition = Vector3.zero;
			tip.transform.localRotation = Quaternion.identity;
			tip.transform.localScale = Vector3.one;
			tip.name = "effect";
		}
	}
	
	private void SetModelAnimation(bool isSuccess){
		//英雄动作播放
		TSprite hero = mHeroModel.GetComponentInChildren<TSprite>();
		if (isSuccess) {
			// Success passes Fight_Stand and Fight_Rest; failure passes the Falldown name as a
			// string.
			hero.AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Fight_Stand, 
			                   WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Fight_Rest, true);
		} else {
			hero.AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Falldown.ToString(), true);
		}
	}

	private void SetHeroUnlockInfo(Hero hero){
		view.unlockInfo.gameObject.SetActive (false);
		for (int i = 0; i < hero.SkillList.Length; i++) {
			if(hero.SkillList[i].Type == Skill.SkillType.Passive || hero.SkillList[i].Type == Skill.SkillType.GroupSkill || hero.SkillList[i].Type == Skill.SkillType.HeroSkill){
				// Shows a skill whose UnlockSkillType[1] equals the new quality. When several
				// skills match, each SetValue overwrites the one before, so the last match is
				// shown; with no match, the element stays hidden.
				if(hero.SkillList[i].UnlockSkillType[1] == (int)hero.SpriteQuality){
					view.unlockInfo.gameObject.SetActive(true);
					view.unlockInfo.SetValue(hero.SpriteQuality, hero.SkillList[i]);
				}
			}
		}
	}

	private void SetModel(){		
		oriCullingMask = GUIBridge.Instance.UICamera.cullingMask;		
		// Limits the camera to the Sprite and UI layers while the page is open; the model is then
		// loaded with mask value 11.
		GUIBridge.Instance.UICamera.cullingMask = 1 << LayerMask.NameToLayer("Sprite") | 1 << LayerMask.NameToLayer("UI");
		mHeroModel = GameUtils.LoadHero(afterHero, view.ModelParent, new Vector3(0f, -1.2f, -1f), 11);		
	}

	private void SetNameTag(){
		// The tag is created once, and only when the container is assigned; its description label
		// is hidden.
		if(mHeroNameTag == null && view.heroNameTagContainer != null){
			UI_HeroNameTag_Element tempPrefab = GUIBridge.Instance.CreateHeroNameTagElement(view.heroNameTagContainer.transform);
			tempPrefab.heroDescriptionLabel.gameObject.SetActive(false);
			mHeroNameTag = tempPrefab;
		}
		if(mHeroNameTag != null){
			mHeroNameTag.SetNameTag(afterHero);
		}
	}

	public void SetHeroGrownValue(){
		// The previous quality is the entry at Idx - 1, given the new hero's level and equipment
		// so the two columns differ only by quality. If it is missing, a tip is shown and the
		// delayed switch is never scheduled.
		Hero before = Hero.HeroFetcher.GetHeroCopy (afterHero.Idx - 1);
		if (before == null) {
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920610041));
			return;
		}
	
		before.Level = afterHero.Level;
		before.EquipmentList = afterHero.EquipmentList;

		GameUtils.CalculatedProperties (before);
		InitHeroInfo(before, view.before, true, false);
		InitHeroInfo(afterHero, view.after, false, false);

		// Invoke by method name runs SetBaseValue three seconds later.
		Invoke ("SetBaseValue", 3f);
	}
	/// <summary>
	/// Wrapper with a button signature that triggers the same one-time switch early.
	/// </summary>
	private void ShowBaseValue(GameObject btn)
	{
		SetBaseValue ();
	}
	private void SetBaseValue(){
		// mShow makes the switch happen once, whichever of the timer and the button comes first.
		if (!mShow) {
			mShow=true;
			ShowBackground();
			Hero before = Hero.HeroFetcher.GetHeroCopy (afterHero.Idx - 1);
			if (before == null) {
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920610041));
				return;
			}
			before.Level = afterHero.Level;
			before.EquipmentList = afterHero.EquipmentList;
			
			GameUtils.CalculatedProperties (before);
			InitHeroInfo(before, view.before, true, true);
			InitHeroInfo(afterHero, view.after, false, true);
		}
	}

	private void InitHeroInfo(Hero hero, UI_HeroQualityUp_ResultPage_View.HeroValueInfo heroUI, bool shouldShowTitle, bool isBase){
		GameUtils.CalculatedProperties(hero);
		// Coefficients are rounded to one decimal: 1.26 * 10 = 12.6 rounds to 13, giving 1.3,
		// which F2 shows as "1.30".
		float tempPhysicsAtM = Mathf.RoundToInt(hero.PhysicalAtkCoefficient[0] * 10) / 10f;
		float tempPhysicsDefM = Mathf.RoundToInt(hero.PhysicalDefCoefficient[0] * 10) / 10f;
		float tempMagicAtkM = Mathf.RoundToInt(hero.MagicAtkCoefficient[0] * 10) / 10f;
		float tempMagicDefM = Mathf.RoundToInt(hero.MagicDefCoefficient[0] * 10) / 10f;
		float tempHpM = Mathf.RoundToInt(hero.HpCoefficient[0] * 10) / 10f;

		// In title mode, each value gets a localized label prefix chosen by isBase, and the
		// fighting point is formatted through a localized string; otherwise the values get only a
		// leading space.
		if(shouldShowTitle){
			heroUI.zhandouli.text = LTLocalization.Get(920610001, hero.FightingPoint);
			
			int titleID = isBase ? 920590076 : 920590082;
			string title = LTLocalization.Get(titleID) + " ";
			title += isBase ? hero.PhysicalAtk.ToString() : tempPhysicsAtM.ToString("F2");			
			heroUI.PhysicsAtk.text = title;

			titleID = isBase ? 920590078 : 920590084;
			title = LTLocalization.Get(titleID) + " ";
			// Defenses are shown as percentages: a base 0.25 gives "25%", and a rounded
			// coefficient of 0.3 gives "30%".
			title += isBase ? (hero.PhysicalDef * 100) + "%" : (tempPhysicsDefM * 100) + "%";
			heroUI.PhysicsDef.text = title;

			titleID = isBase ? 920590077 : 920590083;
			title = LTLocalization.Get(titleID) + " ";
			title += isBase ? hero.MagicAtk.ToString() : tempMagicAtkM.ToString("F2");
			heroUI.MagicAtk.text = title;

			titleID = isBase ? 920590079 : 920590085;
			title = LTLocalization.Get(titleID) + " ";
			title += isBase ? (hero.MagicDef * 100) + "%" : (tempMagicDefM * 100) + "%";
			heroUI.MagicDef.text = title;

			titleID = isBase ? 920590080 : 920590086;
			title = LTLocalization.Get(titleID) + " ";
			title += isBase ? hero.Hp.ToString() : tempHpM.ToString("F2");
			heroUI.HP.text = title;
		}else{
			heroUI.zhandouli.text = "" + hero.FightingPoint;
			heroUI.PhysicsAtk.text = " " + (isBase ? hero.PhysicalAtk : tempPhysicsAtM);
			heroUI.PhysicsDef.text = " " + (isBase ? (hero.PhysicalDef * 100) + "%" : (tempPhysicsDefM * 100) + "%");
			heroUI.MagicAtk.text = " " + (isBase ? hero.MagicAtk : tempMagicAtkM);
			heroUI.MagicDef.text = " " + (isBase ? (hero.MagicDef * 100) + "%" : (tempMagicDefM * 100) + "%");
			heroUI.HP.text = " " + (isBase ? hero.Hp : tempHpM);
		}

		SetLabelWidth ();
	}
	private void SetHeroStar(DescObject.Quality spriteQuality){
		for(int i = 0; i < view.stars.Length; i++){
			// Only the star whose index equals the quality is active.
			if(i == (int)spriteQuality){
				view.stars[i].SetActive(true);
			}else{
				view.stars[i].SetActive(false);
			}
		}
	}
	
	private void ShowBackground(){
		view.backLabel.SetActive (true);
		UIEventListener.Get (view.background).onClick = mBackDelegate;				
	}
	private void SetLabelWidth(){
		float mVal = 0;
		// Runs only with two or more labels. Each label is first allowed to resize freely, the
		// widest localSize.x is taken, and then all labels shrink to that width; e.g. widths 80,
		// 120 and 95 all become 120.
		if (view.infoSizes!=null&&view.infoSizes.Length>1) {
			for(int i=0;i<view.infoSizes.Length;i++)
				view.infoSizes[i].overflowMethod=UILabel.Overflow.ResizeFreely;
			for(int i=0;i<view.infoSizes.Length;i++)
				if(mVal<view.infoSizes[i].localSize.x)
					mVal=view.infoSizes[i].localSize.x;
			for(int i=0;i<view.infoSizes.Length;i++)
				if(view.infoSizes[i]!=null){
					view.infoSizes[i].overflowMethod=UILabel.Overflow.ShrinkContent;
					view.infoSizes[i].width=(int)mVal;
				}
		}
	}
}
