/*
 * Battle controller that takes health as final values through NetOnHitDamage and NetOnHeal and
 * applies buffs in CalculateBuff. CalculateBuff switches on the buff's special effect. Four
 * effects are refused when a matching immunity or SE_WUDI is already in mSpecialBuffList. A few
 * effects change the body, health or animation, and most only ask mOnFightView to show the effect.
 * OnDie and OnRevive handle the death and resurrection side.
 */
using UnityEngine;
using System;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Level;
using WelbeDex.Classes.DataDesc.Serialize.RoomBuild;
using WelbeDex.Classes.DataDesc.Serialize.Rune;
using WelbeDex.Classes.DataDesc.Serialize.Torchlights;
using static WelbeDex.Classes.DataDesc.Serialize.Item;

public class PVPController : Controller
{

    /// <summary>
    /// On death only the SE_TIANUO buff is removed.
    /// </summary>
    public override void OnDie(Controller slayer, Skill slayerSkill)
    {
        DestroyBuff(SkillState.SpecialEffect.SE_TIANUO, true);
    }

    public override void OnRevive()
    {
        GameObject gameObject = GUIBridge.Instance.CreatEffect("Fx_resurrection");
        // Faces the hero by team: team index 0 keeps a yaw of 0, and index 1 turns it 180 degrees.
        transform.eulerAngles = mTeamIdx * Vector3.up * 180;
        if (gameObject != null)
        {
            gameObject.transform.parent = BattleRes.transform;
            gameObject.transform.position = transform.position;
            Destroy(gameObject, 5);
            gameObject = null;
        }
        // A revived hero always starts again at 1 health.
        Hp = 1;
    }

    public void NetOnHitDamage(int damage, int hp, int damageType)
    {
        // The hurt animation, followed by idle, plays only when the hero is idle and alive before
        // this hit, so it never interrupts another animation.
        if (mTSprite.IsPlayingAnimation(Hero.AnimationName.AN_IDLE) && Hp > 0)
        {
            mTSprite.AnimationPlay(Hero.AnimationName.AN_HURT, Hero.AnimationName.AN_IDLE, true);
        }
        // Hp is replaced by the given hp rather than reduced; damage is used only for the display.
        Hp = hp;
        mBattleApp.mOnFightView.ShowDamage(this, damage, damageType);
    }

    /// <summary>
    /// Works like a hit but without the hurt animation; damageType is passed to the display
    /// unchanged.
    /// </summary>
    public void NetOnHeal(int damage, int hp, int damageType)
    {
        Hp = hp;
        mBattleApp.mOnFightView.ShowDamage(this, damage, damageType);
    }

    /// <summary>
    /// Returns false only when one of the four guarded effects is blocked by an existing immunity;
    /// every other path, including an unknown effect, returns true.
    /// </summary>
    public override bool CalculateBuff(Controller spellCaster, Skill skill, SkillState buff)
    {
        SkillState.SpecialEffect buffSpecialEffect = buff.SkillSpecialEffect;
        switch (buffSpecialEffect)
        {
            case SkillState.SpecialEffect.SE_DAISHUYUAN:
                // Refused when SE_WUFG or SE_WUDI is already active; the effect is still shown
                // before false is returned.
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WUFG) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WUDI))
                {
                    //免疫减速，冰冻不叠加
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                    }
                    return false;
                }

                // Swaps the body for a spawned mushroom_baby model. The old body is kept in
                // mOriginBody and only deactivated, and the new model's first child becomes mBody.
                mOriginBody = mBody;

                // The old sprite is captured before mTSprite is reassigned, because its icon,
                // skills and health are copied onto the new sprite below.
                TSprite mOverrideBodySprite = mTSprite;
                GameObject newBody = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", transform);
                newBody.transform.GetChild(0).gameObject.SetActive(true);
                mBody = null;
                mBody = newBody.transform.GetChild(0).gameObject;
                newBody.transform.parent = base.gameObject.transform;

                mTSprite = mBody.GetComponent<TSprite>();
                mTSprite.Icon = mOverrideBodySprite.Icon;
                mTSprite.SkillList = mOverrideBodySprite.SkillList;
                mTSprite.NorlmalSkill = mOverrideBodySprite.NorlmalSkill;
                mTSprite.BaseSkill = mOverrideBodySprite.BaseSkill;
                mTSprite.UniqueSkill = mOverrideBodySprite.UniqueSkill;
                mTSprite.UltimateSkill = mOverrideBodySprite.UltimateSkill;
                mTSprite.CampPassiveSkill = mOverrideBodySprite.CampPassiveSkill;
                mTSprite.ProfessionPassiveSkill = mOverrideBodySprite.ProfessionPassiveSkill;
                mTSprite.RecePassiveSkill = mOverrideBodySprite.RecePassiveSkill;
                mTSprite.Hp = mOverrideBodySprite.Hp;
                mTSprite.MaxHp = mOverrideBodySprite.MaxHp;
                mTSprite.HeroController = this;

                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }

                mOriginBody.SetActive(false);

                break;
            case SkillState.SpecialEffect.SE_FENGXIAO:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_HUOYAN:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            // Sets health to 1 and forces the idle animation with no follow-up.
            case SkillState.SpecialEffect.SE_HUFU:
                Hp = 1;
                mTSprite.AnimationPlay(Hero.AnimationName.AN_IDLE, Hero.AnimationName.AN_NONE, true);
                //恢复
                break;
            // SE_WUDI_HU, SE_WUDI_HAOHUA and SE_TIANUO change nothing here and return true.
            case SkillState.SpecialEffect.SE_WUDI_HU:
                //无敌盾
                break;
            case SkillState.SpecialEffect.SE_WUDI_HAOHUA:
                //跳过
                break;
            case SkillState.SpecialEffect.SE_TIANUO:
                //跳过
                break;
            // Refused under SE_JJMY or SE_WUDI; otherwise mHpScript is told about the debuff
            // before the effect is shown.
            case SkillState.SpecialEffect.SE_CHANBING:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_JJMY)
                    || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WUDI))
                {
                    //免疫减速，冰冻不叠加
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                    }
                    return false;
                }

                mHpScript.OnDebuff();

                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }

                break;
            // Refused under SE_BINGZHEN or SE_WUDI; otherwise the effect is shown and the die
            // animation plays with no follow-up.
            case SkillState.SpecialEffect.SE_BINGDONG:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_BINGZHEN)
                    || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WUDI))
                {
                    //免疫减速，冰冻不叠加
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                    }
                    return false;
                }

                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }

                mTSprite.AnimationPlay(Hero.AnimationName.AN_DIE, Hero.AnimationName.AN_NONE, true);
                break;
            // Refused under SE_WEIYAN or SE_WUDI; otherwise the effect is only shown.
            case SkillState.SpecialEffect.SE_XUANYUN:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WEIYAN)
                    || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.SE_WUDI))
                {
                    //免疫减速，冰冻不叠加
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                    }
                    return false;
                }

                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }

                break;
            // SE_WUDI, SE_WEIYAN, SE_JJMY, SE_WUFG and SE_BINGZHEN are the keys that the refusal
            // checks above look up in mSpecialBuffList; here they only trigger the display.
            case SkillState.SpecialEffect.SE_WUDI:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_WEIYAN:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_JJMY:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_WUFG:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_XIURUO:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_FIRE_RESISTANCE:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_BINGZHEN:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_ZENGSHANG:
                // Hp is overwritten, not added to. It becomes the caster's magic attack times
                // MagicCoefficient when that coefficient is non-zero, and otherwise physical
                // attack times PhysicalCoefficient. For example, MagicAtk 200 with a coefficient
                // of 1.5 gives Hp 300, and Convert.ToInt32 rounds a fractional product to the
                // nearest integer.
                if (buff.MagicCoefficient != 0)
                {
                    Hp = Convert.ToInt32(spellCaster.Sprite.MagicAtk * buff.MagicCoefficient);
                }
                else
                {
                    Hp = Convert.ToInt32(spellCaster.Sprite.PhysicalAtk * buff.PhysicalCoefficient);
                }

                if (mBattleApp.mOnFightView != null)
                {
                    // The new Hp value itself is shown as the damage number, with type 0.
                    mBattleApp.mOnFightView.ShowDamage(this, Hp, 0);
                }

                mTSprite.AnimationPlay(Hero.AnimationName.AN_HOLD, Hero.AnimationName.AN_IDLE, true);
                //特殊显示
                mTSprite.ShowHerocQualityEffcet();

                //都需要显示提示
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_YINSHEN:       //被动技能隐身
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_YUANLIHUFU:    //源力护盾
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            case SkillState.SpecialEffect.SE_CHANGEHERO:
                // The current sprite object is destroyed before the replacement is looked up. The
                // hero id is buff.Coefficient cast to int, so any fraction is dropped; for
                // example, 1203.7 looks up 1203.
                if (this.mTSprite != null)
                {
                    GameObject.Destroy(this.mTSprite.gameObject);
                }

                Hero changeHero = Hero.HeroFetcher.GetHeroCopy((int)buff.Coefficient);
                if (changeHero != null)
                {
                    LoadHero(changeHero, 1f);
                }
                break;
            case SkillState.SpecialEffect.SE_FAILEDSKILL:
                if (mBattleApp.mOnFightView != null)
                {
                    mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, 0, false);
                }
                break;
            default:
                // Unknown effects are only logged and still count as applied.
                LogListener.LogError(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>未知的技能效果" + buffSpecialEffect);
                break;
        }
        return true;
    }
}
