/*
 * Battle controller for a hero, built on Controller. OnEndAttack reports whether the hero is still
 * away from its slot and sets it to idle once it is back. OnDie first clears death-cleared buffs
 * and fires death-trigger skills. It then takes one of three branches: illusions and undead stay
 * at 1 HP, a reborn hero gets a buff from a fixed skill, and otherwise the hero dies fully, which
 * in PVE also fires the killer's kill triggers. OnWin and OnRevive handle the victory animation
 * and returning to life at 1 HP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class HeroController : Controller {
	public HeroController()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Update()
	{
		base.Update();
	}

	public bool OnEndAttack()
	{
		// Returns true while the hero is still away from its slot at BattleData.SpritePos[team,
		// pos]. Only once it has arrived does it switch to idle and return false.
		if (transform.position != BattleData.SpritePos[mTeamIdx, (int)mPos])
			return true;
		
		mTSprite.AnimationPlay(Hero.AnimationName.E_Idle, Hero.AnimationName.None);
		
		return false;
	}
	
	void OnDestroy()
	{
		// Destroys the hero's own GameObject and drops the sprite reference.
		Destroy(gameObject);
		mTSprite = null;
	}
	
	public override void OnDie(Controller slayer, Skill slayerSkill)
	{
		//资源本杀死英雄
		bool isReborn = IsReborn;
		
		//死亡前移除某些buff
	 	DestroyBuff(SkillState.SpecialEffect.SE_ClearBafferOnDeath);
		// IsReborn was read before the buffs were cleared and the death triggers ran, so the
		// branch below uses its value from the moment of death.
		PopEventBubble(BattleBubbleType.DeathBeafore);
		
		//死亡触发伤害
		List<Skill> skills = mTSprite.GetSkillByTriggerType(SkillState.TriggerType.TT_DeathTrigger);
		Skill skill = null;
		for(int i=0; i<skills.Count; ++i)
		{
			skill = skills[i];
			ArrayList<SkillState> states = skill.GetSkillState(SkillState.TriggerType.TT_DeathTrigger);
			if (states != null && states.Count > 0)
			{
				// SkillTarget is set before OnSkillTrigger so the trigger can read it. The target
				// is chosen from the first death-trigger state of each skill.
				SkillTarget = GetDamageTargetDelege(this, skill.Type, states[0]);
				OnSkillTrigger(skill, SkillState.TriggerType.TT_DeathTrigger, null);
			}
		}

		if (IsIllusion || IsUndead)
		{
			// Illusions and undead are left at 1 HP and skip the death cleanup below.
			mTSprite.Hp = 1;
		}
		else if (isReborn)
		{
			Skill tonicSkill = Skill.SkillFetcher.GetSkillCopy(121028301);
			ArrayList<SkillState> stateTest = tonicSkill.GetSkillState(SkillState.TriggerType.TT_ConsumeEnergySuccess);
			// Applies the first TT_ConsumeEnergySuccess state of the fixed skill copy to this hero
			// as a buff.
			OnSelfReceiveBuff(this, tonicSkill, stateTest[0]);
			//重生巨蛋头领
		}
		else
		{
			//EPIC特效
			if (mTSprite.EpicQualityEffect != null)
			{
				for (int i = 0; i < mTSprite.EpicQualityEffect.Length; ++i)
					if(mTSprite.EpicQualityEffect[i] != null)
						mTSprite.EpicQualityEffect[i].SetActive(false);
			}
			
			OnHeroDie(this);
			
			RecoverMaterial();
			
			//佣兵包
			if (mBattleApp is PVEApp)
			{
				((PVEApp)mBattleApp).SendHeirloomCard(1 ^ mTeamIdx, Skill.SkillPreCondition.SHC_OnHeroDie);
				ArrayList<SkillState> states = slayerSkill.GetSkillState(SkillState.TriggerType.TT_OnKillHeroSucceed);
				if(states != null)
				{
					slayer.SkillTarget = slayer.GetDamageTargetDelege(slayer, slayerSkill.Type, states[0]);
					slayer.OnSkillTrigger(slayerSkill, SkillState.TriggerType.TT_OnKillHeroSucceed, null);
				}
				// The type-only overload is called even when the slayer's skill has no
				// kill-success states.
				slayer.OnSkillTrigger(SkillState.TriggerType.TT_OnKillHeroSucceed);
			}
		}
	}
	
	public void OnWin()
	{
		DestroyBuff(SkillState.SpecialEffect.SE_ClearBafferOnDeath);
		mTSprite.AnimationPlay(Hero.AnimationName.E_Wooohoo, Hero.AnimationName.E_Idle);
	}
	
	public override void OnRevive()
	{
		mIsRevivedAfter = true;
		
		GameObject effectObj = GUIBridge.Instance.CreatEffect("Fx_resurrection");
		if (effectObj != null) {
			effectObj.transform.position = transform.position;
			effectObj.transform.parent = BattleRes.transform;
			Destroy(effectObj, 5.0f);
			effectObj = null;
		}
		
		// Team 0 faces 0 degrees around Y and team 1 faces 180 degrees.
		transform.eulerAngles = mTeamIdx * Vector3.up * 180.0f;
		Hp = 1;
		
		mTSprite.ShowHerocQualityEffcet();
	}
}
