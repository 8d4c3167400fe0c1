/*
 * Drives one battle unit in a team slot. It loads the unit's model and HP bar, moves the unit
 * through an attack cycle each frame, and resolves damage, healing, shields and timed status
 * effects against it. The battle app supplies multipliers, targets (through GetDamageTargetDelege)
 * and the fight UI. OnBeginAction starts a skill, and Update moves the unit in, plays the attack
 * animation and walks it home; hits arrive through OnHitDamage, OnHeal, OnDot and
 * OnSelfReceiveBuff. Timed effects share one dictionary keyed by effect type, which the Is
 * properties read and which CalculateAction and CalculateRound age each turn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class Controller : MonoBehaviour
{
    /// <summary>
    /// Phases of one action. OnBeginAction sets Start, or End when there is no target. Update moves
    /// Start to Doing once the attack animation begins, and Doing to End when that animation
    /// finishes.
    /// </summary>
    public enum ActionState
    {
        Idle,
        Start,
        Doing,
        End
    }

    /// <summary>
    /// Used as the integer team index. Player is 0 and Monster is 1, matching mTeamIdx and the
    /// first index of BattleData.SpritePos.
    /// </summary>
    public enum HTeam
    {
        Player,
        Monster
    }

    /// <summary>
    /// Selects which EventTip dialogue line and which GameSetting probability PopEventBubble uses.
    /// </summary>
    public enum BattleBubbleType
    {
        AttackBeffore,
        SkillBefore,
        UniqueSkill,
        DeathBeafore,
        HitDamage,
        Articulomortis,
        BattleStart
    }

    //状态buff的数组
    protected Dictionary<SkillState.SpecialEffect, SpecialState> mSpecialBuffList;
    /// <summary>
    /// Incremented on every OnSelfReceiveBuff call for the effect, whether or not it took hold.
    /// IsTrigger's TimesAction check compares it with JudgeCoefficient2.
    /// </summary>
    protected Dictionary<SkillState.SpecialEffect, int> mJudgeStateCount;//记录stateType 发生了多少次
    protected Dictionary<SkillState.SpecialEffect, SpecialState> mPassiveBuffList;//被动技效果列表
    public BattleApp mBattleApp;
    /// <summary>
    /// Slot index within the team. With mTeamIdx it indexes BattleData.SpritePos for the home
    /// position, and it gives the column of PVE ChatDialogs.
    /// </summary>
    protected int mPos;
    protected int mTeamIdx;
    protected TSprite mTSprite;//此Controller控制的精灵脚本
    protected GameObject mBody;
    protected Skill mCurrentSkill;
    protected Shader mShader;
    protected GameObject mTrail;
    protected HPSlider_Logic mHpScript;//血条上面的buff逻辑
    /// <summary>
    /// Kept while Transform is active so RecoverBuff can reactivate it and destroy the temporary
    /// body.
    /// </summary>
    protected GameObject mOriginBody;//变身前原本的 body
    protected SpriteEffectRenderer mSpriteRenderer;  
    protected ActionState mActionState;
    public GameObject BattleRes;
    /// <summary>
    /// Returns a list that replaces SkillTarget outright in OnBeginAction, and supplies per-state
    /// target lists in OnSkillTrigger.
    /// </summary>
    public GetDamageTarget GetDamageTargetDelege; //获取攻击对象 包括队友
    public OnChangeAPPoint OnChangeAPPoint;
    public OnHeroDie OnHeroDie;

    protected Controller() {
        SkillTarget = new ArrayList<Controller>(); //初始化技能目标
    }

    public ArrayList<Controller> SkillTarget;
    /// <summary>
    /// Millisecond timestamp. Update moves toward a target or starts the attack only once the
    /// current time has reached it; OnBeginAction sets it to the current time.
    /// </summary>
    public long mActionTime;
    protected CapsuleCollider mCollider;
    protected GameObject mHpSlider;
    /// <summary>
    /// Non-HeroController units copy this into Hp on every hit, heal and damage tick instead of
    /// applying the amount locally.
    /// </summary>
    protected int mServHp;//服务器上计算的血量
    protected int[] mAIBehaviour;//ai行为数组
    protected int mAICount;//执行到ai数组的第几项
    private Renderer mBodyRender;
    private Renderer mWeaponRender;
    /// <summary>
    /// Original shared materials cached by LoadHero, so RecoverMaterial can undo the petrify,
    /// illusion and dodge swaps.
    /// </summary>
    private Material mBodyMaterial;
    private Material mWeaponMaterial;
    public GameObject ShiedEffect;
    private EventTip mBubbleInfo;
    protected bool mIsRevivedAfter; // 是否在复活后

    public abstract void OnDie(Controller slayer, Skill skill);
    public abstract void OnRevive();

    public bool IsRevivedAfter
    {
        get
        {
            return mIsRevivedAfter;
        }
    }

    /// <summary>
    /// Starts a skill. It records the start time and takes the given target, or else the delegate's
    /// list for the skill's first damage state. It sets Start when any target exists and End
    /// otherwise, then shows UI tips, PVE monster dialogue and player bubbles. Normal and Magic
    /// skills show a tip and mark the bubble as a skill, while Unique plays the skill animation
    /// instead. OnHitDamage passes the hitter as the explicit target to make a counterattack.
    /// </summary>
    public virtual void OnBeginAction(Skill skill, Controller target = null)
    {
        mActionTime = TUtils.CurrentTimeMillis;
        SkillState state = skill.FirstDamageSkillState;
        // Clearing first makes an explicit target the only entry; the delegate branch replaces the
        // list object entirely.
        SkillTarget.Clear();
        if (target == null)
        {
            SkillTarget = GetDamageTargetDelege(this, skill.Type, state);
        }
        else
        {
            SkillTarget.Add(target);
        }
        // Draws an attack arrow toward the first target, only for this one PVE event id.
        if (mBattleApp is PVEApp && ((PVEApp)mBattleApp).PVEEvent == 142000010 && SkillTarget != null && SkillTarget.Count > 0)//花夜叉
        {
            ((PVEApp)mBattleApp).ShowAttackArrow(mTeamIdx, Pos, SkillTarget[0].Pos);
        }
        if (SkillTarget.Count > 0)
        {
            mCurrentSkill = skill;
            State = ActionState.Start;
        }
        else
        {
            State = ActionState.End;
        }
        if (mBattleApp != null)
        {
            bool isSkill = false;
            if (mBattleApp.mOnFightView != null)
            {
                if (skill.Type == Skill.SkillType.Normal || skill.Type == Skill.SkillType.Magic)
                {
                    isSkill = true;
                    mBattleApp.mOnFightView.ShowSkillTips(skill.Name, Sprite.Profession, this);
                }
                else if (skill.Type == Skill.SkillType.Unique)
                {
                    mBattleApp.mOnFightView.PlaySkillAnimation(TeamIdx, Sprite.Icon, skill.Name, skill.Type);
                }
            }
            if (mBattleApp is PVEApp)
            {
                PVEApp pveapp = (PVEApp)mBattleApp;
                // Dialogue rows are indexed by round minus one and columns by slot. Rounds beyond
                // the first dimension show no dialogue.
                if (TeamIdx == (int)HTeam.Monster && pveapp.ChatDialogs != null && pveapp.BattleRound - 1 < pveapp.ChatDialogs.GetLongLength(0))
                {
                    pveapp.mOnFightView.ShowDialogue(this, pveapp.ChatDialogs[pveapp.BattleRound - 1, Pos], true, isSkil: isSkill);
                }

                // PopEventBubble returns at once for units not on the player team, so these
                // bubbles only ever appear for player units.
                if (skill.Type == Skill.SkillType.Normal)
                {
                    PopEventBubble(BattleBubbleType.AttackBeffore, isSkill);
                }
                else if (skill.Type == Skill.SkillType.Magic)
                {
                    PopEventBubble(BattleBubbleType.SkillBefore, isSkill);
                }
                else if (skill.Type == Skill.SkillType.Unique)
                {
                    PopEventBubble(BattleBubbleType.UniqueSkill, isSkill);
                }
            }
        }
    }

    public virtual void OnHit()
    {
    }

    /// <summary>
    /// Capacity 1 is only the initial size; the dictionaries grow as effects are added.
    /// </summary>
    protected virtual void Awake()
    {
        mSpecialBuffList = new Dictionary<SkillState.SpecialEffect, SpecialState>(1);
        mPassiveBuffList = new Dictionary<SkillState.SpecialEffect, SpecialState>(1);
        mJudgeStateCount = new Dictionary<SkillState.SpecialEffect, int>(1);
        mActionState = ActionState.Idle;
    }

    /// <summary>
    /// Must run before LoadHero, which reads mBattleApp, mTeamIdx and mPos to name the model, pick
    /// the HP multiplier and place the HP bar.
    /// </summary>
    public void Init(GameObject resRoot, BattleApp app, int teamIdx, int pos, GetDamageTarget damageTargetFunc, OnHeroDie onHeroDie)
    {
        mBattleApp = app;
        mTeamIdx = teamIdx;
        mPos = pos;
        GetDamageTargetDelege = damageTargetFunc;
        BattleRes = resRoot;
        OnHeroDie = onHeroDie;
    }

    /// <summary>
    /// Spawns the hero model under this object and caches its TSprite, renderers and original
    /// materials. It then adds a collider and an effect renderer and places the HP bar.
    /// TransformChange calls it again, so each call adds another CapsuleCollider and
    /// SpriteEffectRenderer, while the HP bar made by the first call is reused. A null AIBehaviour
    /// keeps any earlier AI array.
    /// </summary>
    public void LoadHero(Hero hero, float fixCoeff = 1f)
    {
        if (hero.AIBehaviour != null)
        {
            mAIBehaviour = hero.AIBehaviour;
        }
        GameObject root = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName, transform);
        // Produces names such as "Monster[2] name", so units can be told apart in the scene
        // hierarchy.
        root.name = (HTeam)mTeamIdx + "[" + mPos + "] " + root.name;
        // The root was spawned under transform, so its parent is this object, which is put on
        // layer 8.
        root.transform.parent.gameObject.layer = 8;
        mBody = root.transform.GetChild(0).gameObject;
        mTSprite = mBody.GetComponent<TSprite>();
        // Body and weapon parts are optional. A missing part leaves its renderer and material
        // null, and the material swap methods skip null renderers.
        mBodyRender = mTSprite.SpriteBody != null ? mTSprite.SpriteBody.GetComponent<Renderer>() : null;
        mBodyMaterial = mTSprite.SpriteBody != null ? mBodyRender.sharedMaterial : null;
        mWeaponRender = mTSprite.WeaponBody != null ? mTSprite.WeaponBody.GetComponent<Renderer>() : null;
        mWeaponMaterial = mTSprite.WeaponBody != null ? mWeaponRender.sharedMaterial : null;
        mSpriteRenderer = gameObject.AddComponent<SpriteEffectRenderer>();
        mTSprite.HeroController = this;
        mTSprite.Init(hero, fixCoeff, mBattleApp.HPMultiplier(mTeamIdx));
        //默认使用大碰撞
        mCollider = gameObject.AddComponent<CapsuleCollider>();
        // Sizes are divided or multiplied by the body's y scale. For a scale of 2, the height is
        // 1.25, the centre sits 0.5 up and the radius is 2.2.
        mCollider.height = 2.5f / mBody.transform.localScale.y;
        mCollider.center = Vector3.up / mBody.transform.localScale.y;
        mCollider.radius = mBody.transform.localScale.y * 1.1f;
        mCollider.enabled = true;
        if (mHpSlider == null)
        {
            mHpSlider = GUIBridge.Instance.OpenUISync("HPSlider", transform.parent);
            mHpScript = mHpSlider.AddComponent<HPSlider_Logic>();
        }
        // When the player controls the Monster side, the bar is turned 180 degrees and its forward
        // offset is negated, mirroring the other case.
        if (mBattleApp.PlayerTeam == (int)HTeam.Monster)
        {
            mHpSlider.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            // The bar sits 0.06 above the unit and 0.6 along its forward axis. The sign of that
            // offset depends on whether the unit's y rotation is exactly 0.
            mHpSlider.transform.position = transform.position + (Vector3.up * 0.06f) + (transform.forward * -1f * (transform.localEulerAngles.y == 0 ? -0.6f : 0.6f));
        }
        else
        {
            mHpSlider.transform.position = transform.position + (Vector3.up * 0.06f) + (transform.forward * (transform.localEulerAngles.y == 0 ? -0.6f : 0.6f));
        }
        mHpSlider.transform.parent = transform.parent;
        mHpScript.InitHP(this);
        mHpScript.UpdateValues(this);
        // PopEventBubble reads this dialogue set without a null check, so LoadHero must run before
        // any bubble can appear.
        mBubbleInfo = EventTip.EventTipFetcher.GetEventTipCopy(hero.EventTipIdx);
    }

    /// <summary>
    /// Per-frame state machine for the Start and Doing phases; Idle and End do nothing here. In
    /// Start, the unit either steps toward the first target or, once in range, starts the attack
    /// animation and enters Doing. In Doing, it waits for that animation to finish, then sets End
    /// and returns to its home slot. InAttackRange is evaluated in both Start branches and turns
    /// the unit toward the target when in range.
    /// </summary>
    protected virtual void Update()
    {
        if (State == ActionState.Start && !InAttackRange() && mActionTime <= TUtils.CurrentTimeMillis)
        {
            Transform targetTrans = SkillTarget[0].transform;
            // The step goal is the home-to-target distance projected along the current facing.
            // MoveTowards at 6 units per second never overshoots it, and LookAt then aims the
            // facing at the target.
            float dis = Vector3.Distance(BattleData.SpritePos[mTeamIdx, mPos], targetTrans.position);
            Vector3 moveTargetPos = transform.position + (transform.forward * dis);
            float speed = Time.deltaTime * 6; //加快攻步的移动的速度
            transform.position = Vector3.MoveTowards(transform.position, moveTargetPos, speed);
            transform.LookAt(targetTrans);
            mTSprite.AnimationPlay(Hero.AnimationName.run, Hero.AnimationName.wait);
        }
        else if (State == ActionState.Start && InAttackRange() && mActionTime <= TUtils.CurrentTimeMillis)
        {
            // The generic attack animation is the fallback for skill types other than Normal,
            // Magic and Unique. IsAttacking uses the same mapping, so the two must change
            // together.
            Hero.AnimationName animateName = Hero.AnimationName.attack;
            if (mCurrentSkill.Type == Skill.SkillType.Normal)
            {
                animateName = Hero.AnimationName.normal_attack;
            }
            else if (mCurrentSkill.Type == Skill.SkillType.Magic)
            {
                animateName = Hero.AnimationName.magic_attack;
            }
            else if (mCurrentSkill.Type == Skill.SkillType.Unique)
            {
                animateName = Hero.AnimationName.unique_attack;
            }
            mTSprite.AnimationPlay(animateName, Hero.AnimationName.wait);
            State = ActionState.Doing;
        }
        else if (State == ActionState.Doing && IsAttacking)
        {
            return;
        }
        else if (State == ActionState.Doing && !IsAttacking)
        {
            State = ActionState.End;
            //回归原位
            if (transform.position != BattleData.SpritePos[mTeamIdx, mPos])
            {
                Hashtable param = new Hashtable();
                param.Add("position", BattleData.SpritePos[mTeamIdx, mPos]);
                param.Add("time", 0.15f);
                param.Add("easetype", iTween.EaseType.linear);
                param.Add("orienttopath", true);
                param.Add("oncomplete", "AfterBattleGoBack");
                iTween.MoveTo(gameObject, param);
                mTSprite.AnimationPlay(Hero.AnimationName.run, Hero.AnimationName.wait);
            }
            else
            {
                if (mTSprite.IsDie)
                {
                    mTSprite.AnimationPlay(Hero.AnimationName.die, Hero.AnimationName.wait);
                }
                else
                {
                    mTSprite.AnimationPlay(Hero.AnimationName.idle, Hero.AnimationName.wait);
                }
            }
        }
    }

    /// <summary>
    /// True while the animation matching mCurrentSkill's type is playing. Update treats the first
    /// frame it is false as the end of the attack.
    /// </summary>
    protected bool IsAttacking
    {
        get
        {
            Hero.AnimationName animateName = Hero.AnimationName.attack;
            if (mCurrentSkill.Type == Skill.SkillType.Normal)
            {
                animateName = Hero.AnimationName.normal_attack;
            }
            else if (mCurrentSkill.Type == Skill.SkillType.Magic)
            {
                animateName = Hero.AnimationName.magic_attack;
            }
            else if (mCurrentSkill.Type == Skill.SkillType.Unique)
            {
                animateName = Hero.AnimationName.unique_attack;
            }
            return mTSprite.IsPlayingAnimation(animateName);
        }
    }
 
    /// <summary>
    /// Runs through iTween's oncomplete message. It restores the idle or death pose and the team's
    /// default facing: 0 degrees for Player and 180 for others.
    /// </summary>
    private void AfterBattleGoBack()
    {
        if (mTSprite.IsDie)
        {
            mTSprite.AnimationPlay(Hero.AnimationName.die, Hero.AnimationName.wait);
        }
        else
        {
            mTSprite.AnimationPlay(Hero.AnimationName.idle, Hero.AnimationName.wait);
        }
        transform.eulerAngles = mTeamIdx == (int)HTeam.Player ? Vector3.zero : Vector3.up * 180; 
    }


    /// <summary>
    /// Only the first target counts. Returns false with no targets or when farther away than the
    /// skill's AttackRange. Teammate-targeted skills skip the facing turn; any other skill turns
    /// the unit toward the target as a side effect.
    /// </summary>
    protected bool InAttackRange()
    {
        if (SkillTarget == null || SkillTarget.Count <= 0)
        {
            return false;
        }
        float range = Vector3.Distance(transform.position, SkillTarget[0].transform.position);
        if (range > CurrentSkill.AttackRange)
        {
            return false;
        }
        if (CurrentSkill.FirstDamageSkillState.OType == SkillState.ObjectiveType.TargetTeammate)
            return true;
        //是否面朝敌人
        transform.LookAt(SkillTarget[0].transform);
        return true;
    }

    /// <summary>
    /// Computes a hit from the caster's stats and the state's coefficients, then passes it to the
    /// integer overload. Damage is negative: the sum is clamped to at most -1, so a computed 144
    /// becomes -1 while -144 stays -144. Example with a negative coefficient: PhysicalAtk 100 at
    /// PhysicalCoefficient -1.5 gives -150, and PhysicalDef 0.2 at multiplier 1 leaves -120. Combo
    /// factor 1.2 and damage multiplier 1 then give -144, doubled to -288 on a crit.
    /// </summary>
    public int OnHitDamage(Controller spellCaster, Skill skill, SkillState buff, bool beCrit = false, bool beDirectDamage = false)
    {
        // The combo factor is read at the caster's current Combo index, which ResumeHpAndApAddOne
        // and ClearComboAndComboAdd advance cyclically.
        float v1 = skill.Combo[spellCaster.Combo];
        float physicalAtk = spellCaster.PhysicalAtk * buff.PhysicalCoefficient;
        float magicAtk = spellCaster.MagicAtk * buff.MagicCoefficient;
        //英雄的防御和伤害加深减免的计算
        if (!beDirectDamage)
        {
            // Direct damage skips this whole block: no defence, no damage increase or reduction
            // and no magic base factor, only the caster-side multipliers and the combo factor.
            physicalAtk = physicalAtk * (1 - PhysicalDef * mBattleApp.PhyDefMultiplier(TeamIdx));
            physicalAtk = physicalAtk * (1 + PhysicalDamageIncreased + PhysicalDamageReduced);
            magicAtk = magicAtk * MagicIncrBaseAtk;
            magicAtk = magicAtk * (1 - MagicDef * mBattleApp.MagicDefMultiplier(TeamIdx));
            magicAtk = magicAtk * (1 + MagicDamageIncreased + MagicDamageReduced);
        }
        int finalDamage = Mathf.RoundToInt(((physicalAtk * mBattleApp.PhysicDamageMultiplier(spellCaster.TeamIdx)) + (magicAtk * mBattleApp.MagicDamageMultiplier(spellCaster.TeamIdx))) * v1);

        int value = Mathf.Min(finalDamage, -1);
        value = beCrit ? value * 2 : value;
        // Display type for ShowDamage: 1 when the physical part is larger in magnitude, otherwise
        // 2, ties included.
        int coefficient = Mathf.Abs(physicalAtk) > Math.Abs(magicAtk) ? 1 : 2;

        return OnHitDamage(spellCaster, skill, value, coefficient);
    }

    /// <summary>
    /// Applies an already computed negative amount. It zeroes the amount for immunity or petrify,
    /// lets the shield absorb it, updates Hp, and plays hurt, bubble and counter reactions. It then
    /// shows the number and either calls OnDie or fires AfterAttack skills, and finally reflects
    /// part of the damage back. Returns the damage left after the shield, which Devouring and
    /// ShieldDamageModule scale into heals and shields.
    /// </summary>
    public int OnHitDamage(Controller spellCaster, Skill skill, int finalDamage, int coefficient, bool canRefelectDamage = true)
    {
        // By operator precedence, damage is zeroed when the skill is Normal, Unique or Magic and
        // the immunity roll passes, or whenever the unit is petrified, whatever the skill type.
        // IsImmuneSkill rolls anew each time it is evaluated.
        if ((skill.Type == Skill.SkillType.Normal || skill.Type == Skill.SkillType.Unique || skill.Type == Skill.SkillType.Magic) &&
            IsImmuneSkill || IsPetrify) //免疫技能或者石化
        {
            finalDamage = 0;
        }
        if (ShieldHp > 0)
        {
            // Example: a shield of 50 against -80 gives -30, so 50 is shown absorbed, -30 passes
            // through and the shield drops to 0. Against -20 it gives 30, so 20 is shown absorbed
            // and nothing passes.
            int shield = ShieldHp + finalDamage;
            LogListener.Log("护盾减伤中 原有护盾 " + ShieldHp + " 剩余护盾 " + shield);
            if (mBattleApp.mOnFightView != null)
            {
                int shieldReduced = Math.Min(ShieldHp, ShieldHp - shield);
                mBattleApp.mOnFightView.ShowDamage(this, shieldReduced, coefficient);
            }
            if (shield <= 0)
            {
                finalDamage = shield;
            }
            else
            {
                finalDamage = 0;
            }
            // Setting 0 through the ShieldHp setter also ends the shield-related effects.
            ShieldHp = shield;
        }

        Renderer sprite = Sprite.SpriteBody.GetComponent<Renderer>();
        //英雄还是原有逻辑 怪物的血量以服务器为准
        if (this is HeroController)
        {
            //濒死期间被处决致死
            if (IsAgony && spellCaster.IsExecute)
            {
                // A HeroController at or below 30% HP, hit by a caster whose Execute roll passes,
                // takes a fixed lethal amount.
                finalDamage = -999999;
            }
            Hp += finalDamage;
        }
        else
        {
            // Other units take their HP from the server value, so ServHp must be updated before
            // this call for the shown HP to change.
            Hp = ServHp;
        }

        // Zero counts as a hit here, so fully absorbed or immune hits still play reactions and can
        // trigger a counter.
        if (finalDamage <= 0)
        {
            // Hurt and bubbles play only when the unit is idle and alive. The bubble type depends
            // on whether HP is at least 30% of max.
            if (mTSprite.IsPlayingAnimation(Hero.AnimationName.idle) && Hp > 0)
            {
                mTSprite.AnimationPlay(Hero.AnimationName.hurt, Hero.AnimationName.idle);
                if ((float)Hp / MaxHp >= 0.3f)
                {
                    PopEventBubble(BattleBubbleType.HitDamage);
                }
                else
                {
                    PopEventBubble(BattleBubbleType.Articulomortis);
                }
            }
            if (IsCounter)
            {
                // A counter restarts this unit's action with its base skill aimed at the hitter,
                // replacing its current SkillTarget.
                OnBeginAction(mTSprite.BaseSkill, spellCaster);
            }
        }
        LogListener.Log(mTSprite.Name + "受到了" + finalDamage + "点伤害,Hp值===" + Hp + "Serv Hp===" + ServHp);
        if (mBattleApp.mOnFightView != null)
        {
            mBattleApp.mOnFightView.ShowDamage(this, finalDamage, coefficient);
        }
        if (Hp <= 0)
        {
            OnDie(spellCaster, skill);
        }
        else
        {
            OnSkillTrigger(SkillState.TriggerType.AfterAttack);
        }
        //反弹机制
        if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ReflectDamage) && canRefelectDamage)
        {
            // The reflected hit is sent with canRefelectDamage false, so two units that both hold
            // ReflectDamage do not bounce damage back and forth. It uses the post-shield damage,
            // so coefficient 0.5 on -80 sends -40, and it runs even if this unit has just died.
            SpecialState specialState = mSpecialBuffList[SkillState.SpecialEffect.ReflectDamage];
            int value = Mathf.RoundToInt(specialState.Attribute.Coefficient * finalDamage);
            spellCaster.OnHitDamage(this, specialState.Skill, value, coefficient, false);
            if (!string.IsNullOrEmpty(specialState.Attribute.AssetName))
            {
                Effect effect = Effect.EffectFetcher.GetEffectCopy(specialState.Attribute.AssetName);
                Sprite.OnEffectActivation(spellCaster, this, effect, specialState);
            }
        }
        return finalDamage;
    }

    /// <summary>
    /// The heal amount is the caster's attack parts, scaled by this unit's heal increase and
    /// reduction effects and the caster team's heal multiplier. Example: MagicAtk 200 at
    /// MagicCoefficient 0.5 gives 100; IncrHealdCoeff 0.2 with no reduction gives 120, and
    /// multiplier 1 keeps 120. A unit at 0 HP is skipped unless isRevive is set, which is how
    /// EmergencyRevive and InstantSoon bring it back.
    /// </summary>
    public void OnHeal(Controller spellCaster, SkillState buff, bool isRevive = false)
    {
        if (Hp == 0 && !isRevive)
        {
            return;
        }
        float physicalAtk = spellCaster.PhysicalAtk * buff.PhysicalCoefficient;
        float magicAtk = spellCaster.MagicAtk * buff.MagicCoefficient;
        //增加治疗的部分
        float addPhysicalCoeff = physicalAtk * (1 + IncrHealdCoeff + ReducedHealdCoeff);
        float addMagicCoeff = magicAtk * (1 + IncrHealdCoeff + ReducedHealdCoeff);
        int finalHeal = Mathf.RoundToInt((addPhysicalCoeff + addMagicCoeff) * mBattleApp.HealMultiplier(spellCaster.TeamIdx));
        OnHeal(finalHeal, isRevive);
    }
    /// <summary>
    /// A positive amount raises Hp for a HeroController through the clamping setter; other units
    /// take ServHp. ShowDamage receives coefficient 0 for a heal.
    /// </summary>
    protected void OnHeal(int finalHeal, bool isRevive = false)
    {
        if (Hp == 0 && !isRevive)
        {
            return;
        }
        if (this is HeroController)
        {
            Hp += finalHeal;
        }
        else
        {
            Hp = ServHp;
        }
        if (mBattleApp.mOnFightView != null)
        {
            mBattleApp.mOnFightView.ShowDamage(this, finalHeal, 0);
        }

        LogListener.Log(mTSprite.Name + "受到了" + finalHeal + "点治疗,Hp值===" + Hp + "Serv Hp===" + ServHp);
    }

    /// <summary>
    /// Damage over time, used by CalculateRound for Poision. Unlike OnHitDamage, it has no combo
    /// factor, battle defence multipliers, magic base factor, shield, immunity, reflection or hurt
    /// reaction. The result is still clamped to at most -1.
    /// </summary>
    public void OnDot(Controller spellCaster, Skill skill, SkillState buff)
    {
        if (Hp == 0)
        {
            return;
        }
        float physicalAtk = spellCaster.PhysicalAtk * buff.PhysicalCoefficient;
        float magicAtk = spellCaster.MagicAtk * buff.MagicCoefficient;
        physicalAtk = physicalAtk * (1 - PhysicalDef);
        physicalAtk = physicalAtk * (1 + PhysicalDamageIncreased + PhysicalDamageReduced);
        magicAtk = magicAtk * (1 - MagicDef);
        magicAtk = magicAtk * (1 + MagicDamageIncreased + MagicDamageReduced);
        int finalDamage = Mathf.RoundToInt((physicalAtk * mBattleApp.PhysicDamageMultiplier(spellCaster.TeamIdx)) + (magicAtk * mBattleApp.MagicDamageMultiplier(spellCaster.TeamIdx)));
        int value = Mathf.Min(finalDamage, -1);
        if (this is HeroController)
        {
            Hp += value;
        }
        else
        {
            Hp = ServHp;
        }
        if (mBattleApp.mOnFightView != null)
        {
            mBattleApp.mOnFightView.ShowDamage(this, value, Mathf.Abs(physicalAtk) > Mathf.Abs(magicAtk) ? 1 : 2);
        }

        LogListener.Log(mTSprite.Name + "受到了" + value + "点持续,Hp值===" + Hp + "Serv Hp===" + ServHp);
        if (Hp <= 0)
        {
            OnDie(spellCaster, skill);
        }
    }
    //触发技，技能会从状态机表获取数值
    public void OnSkillTrigger(Skill skill, SkillState.TriggerType condition, ArrayList<Controller> target = null)
    {
        // Handles each state registered under the condition that still has uses left. It rolls the
        // state's chance and, on success or for InheritedBuff, spends one use and applies the
        // state to every target whose IsTrigger check passes. Targets default to SkillTarget. When
        // a state differs from the one before it in Team or OType, the delegate is asked again,
        // and the new list is kept for later states.
        LogListener.Log("触发技能 condition = " + condition + " " + skill.Name + " " + skill.Description);
        ArrayList<SkillState> states = skill.GetSkillState(condition);

        if (states != null)
        {
            if (target == null)
            {
                target = SkillTarget;
            }
            SkillState skillState;
            for (int j = 0; j < states.Count; j++)
            {
                skillState = states[j];
                if (skillState != null)
                {
                    if (skillState.MaxCount > 0)
                    {
                        float triggerProbability = skillState.TriggerProbality;
                        // Range(0, 100) with integers yields 0 to 99 and passes when the roll is
                        // not above the probability. A value of 30 therefore passes on 31 of the
                        // 100 outcomes, and 100 always passes.
                        bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                        if (isTrigger || condition == SkillState.TriggerType.InheritedBuff)
                        {
                            // MaxCount is stored on the state object taken from the skill, so the
                            // decrement limits further triggers for as long as that object is
                            // reused.
                            skillState.MaxCount--;
                            if (j > 0)
                            {
                                int preIndex = j - 1;
                                if (states[preIndex].Team != skillState.Team || states[preIndex].OType != skillState.OType)
                                {
                                    target = GetDamageTargetDelege(this, skill.Type, skillState);
                                }
                            }
                            for (int i = 0; i < target.Count; i++)
                            {
                                // IsTrigger is evaluated on the target, so HP, buff, race and
                                // profession conditions refer to the receiver, with this unit as
                                // the attacker.
                                if (!target[i].IsTrigger(skillState, this))
                                {
                                    continue;
                                }
                                // Dead targets are skipped, except for EmergencyRevive,
                                // InstantSoon, Illusion and TransformChange, which can reach a
                                // unit at 0 HP.
                                if (target[i] != null && target[i].Hp > 0 ||
                                    skillState.SkillSpecialEffect == SkillState.SpecialEffect.EmergencyRevive ||
                                    skillState.SkillSpecialEffect == SkillState.SpecialEffect.InstantSoon ||
                                    skillState.SkillSpecialEffect == SkillState.SpecialEffect.Illusion)
                                {
                                    target[i].OnSelfReceiveBuff(this, skill, skillState);
                                }
                                else if (skillState.SkillSpecialEffect == SkillState.SpecialEffect.TransformChange)
                                {
                                    target[i].OnSelfReceiveBuff(this, skill, skillState);
                                }
                            }
                            if (target.Count <= 0)
                            {
                                LogListener.Log(skill.Name + " condition = " + condition + " 技能目标为空");
                            }
                        }
                        else
                        {
                            LogListener.Log(skill.Name + " 技能触发失败");
                        }
                    }
                    else if (skillState.MaxCount <= 0)
                    {
                        LogListener.Log(skill.Name + " 技能触发失败,技能激活次数为" + skillState.MaxCount);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fires every skill the sprite registers for the trigger type; Usuality reads the passive
    /// skill list instead. Each skill gets its own target list, built from its first state, before
    /// going to the overload above.
    /// </summary>
    public void OnSkillTrigger(SkillState.TriggerType type)
    {
        List<Skill> skills = null;
        if (type != SkillState.TriggerType.Usuality)
        {
            skills = mTSprite.GetSkillByTriggerType(type);
        }
        else
        {
            skills = mTSprite.GetPassiveSkillByTriggerType(type);
        }
        if (skills == null || skills.Count == 0)
        {
            return;
        }
        Skill skill = null;
        ArrayList<Controller> targets = null;
        for (int i = 0; i < skills.Count; i++)
        {
            skill = skills[i];
            ArrayList<SkillState> skillStates = skill.GetSkillState(type);
            if (skillStates != null && skillStates.Count > 0)
            {
                targets = GetDamageTargetDelege(this, skill.Type, skillStates[0]);
                OnSkillTrigger(skill, type, targets);
            }
        }
    }

    /// <summary>
    /// Checks the state's condition against this unit and returns true when there is no condition
    /// or it holds. Conditions that name an enum value parse JudgeCoefficient1 with Enum.Parse,
    /// which throws on a name the enum lacks.
    /// </summary>
    public bool IsTrigger(SkillState skillState, Controller attacker)
    {
        if (skillState.JudgeType != SkillState.JudgeState.None)
        {
            //此技能判断是否符合条件触发
            switch (skillState.JudgeType)
            {
                case SkillState.JudgeState.HpPercentage:
                    // Passes only while HP is strictly below the percentage. "50" gives 0.5, so 40
                    // of 100 HP passes and 50 of 100 does not.
                    float precentage = float.Parse(skillState.JudgeCoefficient1) / 100;
                    float heroPrecentage = (float)Hp / MaxHp;
                    if (precentage <= heroPrecentage)
                    {
                        return false;
                    }
                    break;

                case SkillState.JudgeState.IsGetBuff:
                    SkillState.SpecialEffect buffType = (SkillState.SpecialEffect)Enum.Parse(typeof(SkillState.SpecialEffect), skillState.JudgeCoefficient1);
                    if (!mSpecialBuffList.ContainsKey(buffType))
                    {
                        return false;
                    }
                    break;

                case SkillState.JudgeState.Direction:
                    SkillState.ObjectiveType objType = (SkillState.ObjectiveType)Enum.Parse(typeof(SkillState.ObjectiveType), skillState.JudgeCoefficient1);
                    // Direction passes only for a Self objective when attacker and receiver share
                    // a slot index; every other objective fails.
                    if (objType == SkillState.ObjectiveType.Self)
                    {
                        return attacker.Pos == this.Pos;
                    }
                    return false;

                case SkillState.JudgeState.HeroRace:
                    Hero.Race race = (Hero.Race)Enum.Parse(typeof(Hero.Race), skillState.JudgeCoefficient1);
                    if (mTSprite.Race != race)
                    {
                        return false;
                    }
                    break;

                case SkillState.JudgeState.HeroProf:
                    Hero.Profession profession = (Hero.Profession)Enum.Parse(typeof(Hero.Profession), skillState.JudgeCoefficient1);
                    if (mTSprite.Profession != profession)
                    {
                        return false;
                    }
                    break;

                case SkillState.JudgeState.TimesAction:
                    int value = 0;
                    SkillState.SpecialEffect type = (SkillState.SpecialEffect)Enum.Parse(typeof(SkillState.SpecialEffect), skillState.JudgeCoefficient1);
                    // A missing count stays 0, so TimesAction fails until the effect has been
                    // received JudgeCoefficient2 times.
                    mJudgeStateCount.TryGetValue(type, out value);
                    if (value < skillState.JudgeCoefficient2)
                    {
                        return false;
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Plays the named effect asset on this unit's sprite. StealBuff calls it on the thief to show
    /// the stolen effect.
    /// </summary>
    public void OnEffectActivation(Controller spellCaster, SkillState attribute)
    {
        Effect effect = Effect.EffectFetcher.GetEffectCopy(attribute.AssetName);
        Sprite.OnEffectActivation(spellCaster, this, effect);
    }

    /// <summary>
    /// Entry point for a state landing on this unit. A new effect runs CalculateBuff; if that
    /// succeeds with a positive duration, it is stored with the duration scaled by the team
    /// multiplier, while zero-duration effects act once and are not stored. A repeat of a stored
    /// effect refreshes its duration to the unscaled value. It re-runs CalculateBuff only for
    /// AddIncrHp and the base-coefficient effects, whose values add up, so a repeat of any other
    /// effect, such as Poision, does not reapply it. Every call counts toward mJudgeStateCount.
    /// </summary>
    public void OnSelfReceiveBuff(Controller spellCaster, Skill skill, SkillState attribute)
    {
        SkillState.SpecialEffect state = attribute.SkillSpecialEffect;
        int lifeTime = attribute.AffectTime;
        float coefficient = attribute.Coefficient;
        SpecialState currentBuff;
        if (mSpecialBuffList.TryGetValue(state, out currentBuff))//已经存在这个buff
        {
            if (currentBuff != null)
            {
                //需要重新计算的属性
                if (currentBuff.Type == SkillState.SpecialEffect.AddIncrHp ||
                    currentBuff.Type == SkillState.SpecialEffect.BattlePysicalAtkCoefficientAdd ||
                    currentBuff.Type == SkillState.SpecialEffect.BattleMagicAtkCoefficientAdd ||
                    currentBuff.Type == SkillState.SpecialEffect.BattlePysicalDefCoefficientAdd ||
                    currentBuff.Type == SkillState.SpecialEffect.BattleMagicDefCoefficientAdd)
                {
                    CalculateBuff(spellCaster, skill, attribute);
                }

                currentBuff.LifeTime = lifeTime;
                if (mHpScript != null)
                {
                    mHpScript.AddBuff(state, currentBuff.LifeTime);
                }
            }
            else
            {
                RecoverBuff(currentBuff);
            }
        }
        else
        {
            if (CalculateBuff(spellCaster, skill, attribute))
            {
                if (lifeTime > 0)
                {
                    currentBuff = new SpecialState(spellCaster, skill, attribute, state, lifeTime);
                    // Example: a lifetime of 3 at a multiplier of 1.4 gives 4.2, stored as 4.
                    currentBuff.LifeTime = Mathf.RoundToInt(lifeTime * mBattleApp.DotLifeTimeMultiplier(TeamIdx));
                    currentBuff.SpellCaster = spellCaster;
                    mSpecialBuffList.Add(state, currentBuff);
                    // Marks the unit's card state while a stored effect exists; RecoverBuff clears
                    // the mark.
                    mBattleApp.SetCardState(this, true);
                    if (mHpScript != null)
                    {
                        mHpScript.AddBuff(state, currentBuff.LifeTime);
                    }
                }
                // The effect asset plays even when nothing was stored, in which case currentBuff
                // is passed as null.
                if (!string.IsNullOrEmpty(attribute.AssetName))
                {
                    Effect effect = Effect.EffectFetcher.GetEffectCopy(attribute.AssetName);

                    Sprite.OnEffectActivation(spellCaster, this, effect, currentBuff);
                }
            }
        }
        if (mJudgeStateCount.ContainsKey(state))
        {
            mJudgeStateCount[state]++;
        }
        else
        {
            mJudgeStateCount.Add(state, 1);
        }
    }


    /// <summary>
    /// Applies the immediate part of an effect and returns false when it is blocked by immunity or
    /// a dodge, in which case OnSelfReceiveBuff stores nothing. Pure state effects have empty cases
    /// and act only through the dictionary that the Is properties read. On success,
    /// ShowSpecialEffect receives addi, which the stat cases set to the physical or magic influence
    /// type; blocked effects are shown with the extra true flag instead.
    /// </summary>
    public virtual bool CalculateBuff(Controller spellCaster, Skill skill, SkillState buff)
    {
        SkillState.SpecialEffect type = buff.SkillSpecialEffect;
        int addi = 0;
        switch (type)
        {
            case SkillState.SpecialEffect.Transform:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ImmuneTransform) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Immune))
                {
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi, true);
                    }
                    return false;
                }
                // Transform hides the original body and swaps in a spawned temporary body. That
                // body copies skills and HP from the original TSprite but gets half its attack and
                // defence. RecoverBuff's Transform case reverses this.
                mOriginBody = mBody;
                TSprite ots = mTSprite;
                GameObject root = AssetsBridge.Instance.ImmediateSpawn<GameObject>("mushroom_baby", transform);
                root.transform.GetChild(0).gameObject.SetActive(true);
                mBody = null;
                mBody = root.transform.GetChild(0).gameObject;
                root.transform.parent = gameObject.transform;
                mTSprite = mBody.GetComponent<TSprite>();
                mTSprite.Icon = ots.Icon;
                mTSprite.SkillList = ots.SkillList;
                mTSprite.NorlmalSkill = ots.NorlmalSkill;
                mTSprite.BaseSkill = ots.BaseSkill;
                mTSprite.UniqueSkill = ots.UniqueSkill;
                mTSprite.UltimateSkill = ots.UltimateSkill;
                mTSprite.CampPassiveSkill = ots.CampPassiveSkill;
                mTSprite.ProfessionPassiveSkill = ots.ProfessionPassiveSkill;
                mTSprite.RecePassiveSkill = ots.RecePassiveSkill;
                mTSprite.Hp = ots.Hp;
                mTSprite.MaxHp = ots.MaxHp;
                mTSprite.DefaultMaxHp = ots.DefaultMaxHp;
                mTSprite.PhysicalAtk = ots.PhysicalAtk / 2;
                mTSprite.PhysicalDef = ots.PhysicalDef / 2f;
                mTSprite.MagicAtk = ots.MagicAtk / 2;
                mTSprite.MagicDef = ots.MagicDef / 2f;
                mTSprite.HeroController = this;
                mOriginBody.SetActive(false);
                break;

            case SkillState.SpecialEffect.ResumeHp:
                OnHeal(spellCaster, buff);
                break;

            case SkillState.SpecialEffect.ResumeHpAndApAddOne:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Immune))
                {
                    return false;
                }
                // The combo advances cyclically over the skill's combo table: with 3 entries it
                // goes 0, 1, 2, 0.
                if (spellCaster.Combo + 1 < skill.Combo.Length)
                {
                    spellCaster.Combo++;
                }
                else
                {
                    spellCaster.Combo = 0;
                }

                // If this unit holds Dance and the roll passes, the caster's own stats hit the
                // caster and the effect counts as a success. Curse passes a state from a fixed
                // skill to the caster and still lets the hit through.
                if (IsDance)
                {
                    spellCaster.OnHitDamage(spellCaster, skill, buff, false, false);
                    return true;
                }
                if (IsCurse)
                {
                    Skill newSkill = Skill.SkillFetcher.GetSkillCopy(121011201);
                    ArrayList<SkillState> states = newSkill.GetSkillState(SkillState.TriggerType.BeSkilled);
                    spellCaster.OnSelfReceiveBuff(this, newSkill, states[0]);
                }
                // A dodge shows the block, flashes the dodge material and returns false; the
                // caster's combo has already advanced.
                if (IsDodge)
                {
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi, true);
                    }
                    ChangeMaterial(SkillState.SpecialEffect.Dodged);
                    return false;
                }
                OnHitDamage(spellCaster, skill, buff, false, false);
                // A passing DoubleAttack roll on the caster lands a second full hit.
                if (spellCaster.IsDoubleAttack)
                {
                    OnHitDamage(spellCaster, skill, buff, false, false);
                }
                break;

            case SkillState.SpecialEffect.RecoverDebuffNew:
                // Keys are copied first because RecoverBuff removes entries, and changing a
                // Dictionary while enumerating it throws.
                List<SkillState.SpecialEffect> keys = new List<SkillState.SpecialEffect>(mSpecialBuffList.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if (keys[i] == SkillState.SpecialEffect.Taunt || keys[i] == SkillState.SpecialEffect.Bomb ||
                        keys[i] == SkillState.SpecialEffect.Summon || keys[i] == SkillState.SpecialEffect.Attract ||
                         keys[i] == SkillState.SpecialEffect.Immune)
                    {
                        RecoverBuff(mSpecialBuffList[keys[i]]);
                    }
                }
                break;

            case SkillState.SpecialEffect.RecoverBuffNew:
                List<SkillState.SpecialEffect> buffKeys = new List<SkillState.SpecialEffect>(mSpecialBuffList.Keys);
                for (int i = 0; i < buffKeys.Count; i++)
                {
                    if (buffKeys[i] == SkillState.SpecialEffect.Poision || buffKeys[i] == SkillState.SpecialEffect.Dizziness ||
                         buffKeys[i] == SkillState.SpecialEffect.Transform || buffKeys[i] == SkillState.SpecialEffect.Silence ||
                         buffKeys[i] == SkillState.SpecialEffect.Torpid)
                    {
                        RecoverBuff(mSpecialBuffList[buffKeys[i]]);
                    }
                }
                break;

            case SkillState.SpecialEffect.DeathRevive:
                // DeathRevive holds the unit at 1 HP. When the stored effect ends, RecoverBuff
                // sets HP to 0 and calls OnDie.
                Hp = 1;
                mTSprite.AnimationPlay(Hero.AnimationName.idle);
                break;

            case SkillState.SpecialEffect.Torpid:
                break;
            case SkillState.SpecialEffect.Attract:
                break;
            case SkillState.SpecialEffect.Summon:
                break;
            case SkillState.SpecialEffect.Poision:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ImmunePoision) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Immune))
                {
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi, true);
                    }
                    return false;
                }
                mHpScript.OnDebuff();
                break;
            case SkillState.SpecialEffect.Dizziness:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ImmuneDizziness) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Immune))
                {
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi, true);
                    }
                    return false;
                }
                //动画模块未就绪 临时使用
                mTSprite.AnimationPlay(Hero.AnimationName.cute);
                break;
            case SkillState.SpecialEffect.Silence:
                if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ImmuneSilence) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Immune))
                {
                    if (mBattleApp.mOnFightView != null)
                    {
                        mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi, true);
                    }
                    return false;
                }
                break;
            case SkillState.SpecialEffect.ImmuneTransform:
                break;
            case SkillState.SpecialEffect.ImmunePoision:
                break;
            case SkillState.SpecialEffect.ImmuneDizziness:
                break;
            case SkillState.SpecialEffect.ImmuneSilence:
                break;
            case SkillState.SpecialEffect.Taunt:
                break;
            case SkillState.SpecialEffect.Bomb:
                break;
            case SkillState.SpecialEffect.EmergencyRevive:
                // Acts only on a unit already at 0 HP; a living unit only gets the closing
                // ShowSpecialEffect.
                if (Hp > 0)
                { //之前死了，被复活了
                    break;
                }
                // isRevive lets OnHeal pass its zero-HP guard. EmergencyRevive also returns a
                // skill card for the unit; InstantSoon does not.
                OnHeal(spellCaster, buff, true);
                mTSprite.AnimationPlay(Hero.AnimationName.revive, Hero.AnimationName.idle);
                mTSprite.ShowHerocQualityEffcet();
                mBattleApp.SupplementSkillCard(this);
                break;
            case SkillState.SpecialEffect.InstantSoon:
                if (Hp > 0)
                { //之前死了，被复活了
                    break;
                }
                OnHeal(spellCaster, buff, true);
                mTSprite.AnimationPlay(Hero.AnimationName.revive, Hero.AnimationName.idle);
                mTSprite.ShowHerocQualityEffcet();
                break;
            case SkillState.SpecialEffect.ExpandAPPool:
                break;
            case SkillState.SpecialEffect.Immune:
                break;
            case SkillState.SpecialEffect.Illusion:
                ChangeMaterial(SkillState.SpecialEffect.Illusion);
                break;
            case SkillState.SpecialEffect.Petrify:
                ChangeMaterial(SkillState.SpecialEffect.Petrify);
                break;

            case SkillState.SpecialEffect.TransformChange:
                // TransformChange replaces the model with the hero at index JudgeCoefficient2
                // through LoadHero. The old TSprite's object is destroyed first, whether or not
                // the index resolves to a hero.
                if (mTSprite != null)
                {
                    Destroy(mTSprite.gameObject);
                }
                int idx = buff.JudgeCoefficient2;
                Hero hero = Hero.HeroFetcher.GetHeroCopy(idx);
                if (hero != null)
                {
                    LoadHero(hero);
                }
                break;

            case SkillState.SpecialEffect.Curse:
                break;

            case SkillState.SpecialEffect.Devouring:
                // Damage is negative, so its magnitude is used: -80 at coefficient 0.5 heals the
                // caster 40.
                int damage = OnHitDamage(spellCaster, skill, buff);
                int healValue = Math.Abs(Mathf.RoundToInt(damage * buff.Coefficient));
                spellCaster.OnHeal(healValue);
                break;

            case SkillState.SpecialEffect.RemoveRandomDebuff:
                SpecialState currentState;
                // Only Hiding is removed by this case.
                if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Hiding, out currentState))
                {
                    RecoverBuff(currentState);
                }
                break;

            case SkillState.SpecialEffect.TransformIdx:
                int transformidx = buff.JudgeCoefficient2;
                Skill tempSkill = Skill.SkillFetcher.GetSkillCopy(transformidx);
                if (tempSkill == null)
                {
                    LogListener.Log("发卡失败，没有找到技能");
                }
                else
                {
                    mBattleApp.OnGetNewCard(this, tempSkill, 0.5f);
                }
                break;

            case SkillState.SpecialEffect.DrawSkillCards:
                // The loop runs while i is below the coefficient, so 2 draws two cards and 2.5
                // draws three.
                for (int i = 0; i < buff.Coefficient; i++)
                {
                    mBattleApp.SendPlayerCard();
                }
                LogListener.Log("触发技能DrawSkillCards 发卡数量 " + buff.Coefficient);
                break;

            //属性刷新
            case SkillState.SpecialEffect.PhysicalAttackUp:
            case SkillState.SpecialEffect.PhysicalAttackDecrease:

                // These cases set the sprite's multiplier rather than adding to it, so a second
                // application replaces the first; RecoverBuff resets the field.
                Sprite.PhysicalIncrAtk = buff.Coefficient;
                addi = (int)TSprite.InfluenceType.Physical;
                break;

            case SkillState.SpecialEffect.MagicAttackUp:
            case SkillState.SpecialEffect.MagicAttackDecrease:

                Sprite.MagicIncrAtk = buff.Coefficient;
                addi = (int)TSprite.InfluenceType.Magic;
                break;

            case SkillState.SpecialEffect.PhysicalDefUp:
            case SkillState.SpecialEffect.PhysicalDefDecrease:
                //增加的物理防御效果，计算和计算方式无关，所以可以此时进行计算
                Sprite.PhysicalIncrDef = buff.Coefficient;
                addi = (int)TSprite.InfluenceType.Physical;
                break;

            case SkillState.SpecialEffect.MagicDefUp:
            case SkillState.SpecialEffect.MagicDefDecrease:
                Sprite.MagicIncrDef = buff.Coefficient;
                addi = (int)TSprite.InfluenceType.Magic;
                break;

            case SkillState.SpecialEffect.AddIncrHp://增加hp是万分比
                // Adds a share of max HP to both the bonus and current HP: MaxHp 1000 at
                // coefficient 0.1 adds 100. RecoverBuff drops the bonus and trims HP back to
                // MaxHp.
                int addHp = Mathf.RoundToInt(Sprite.MaxHp * buff.Coefficient);
                Sprite.IncrHp += addHp;
                Hp += addHp;
                break;

            case SkillState.SpecialEffect.CritAttack:
                OnHitDamage(spellCaster, skill, buff, true);
                break;
            case SkillState.SpecialEffect.ApAbsorptionBySelf: //开启护盾
                float phyAtk = spellCaster.PhysicalAtk * buff.PhysicalCoefficient;
                float magicAtk = spellCaster.MagicAtk * buff.MagicCoefficient;
                // The caster's attack parts, scaled by the state's coefficients, are added to any
                // existing shield.
                ShieldHp += Mathf.RoundToInt(phyAtk + magicAtk);
                break;
            case SkillState.SpecialEffect.ShieldDamageModule: //减伤比率
                // The caster gains a shield equal to the scaled magnitude of the damage dealt: -80
                // at 0.5 gives 40.
                int value = OnHitDamage(spellCaster, skill, buff);
                int damageValue = Math.Abs(Mathf.RoundToInt(value * buff.Coefficient));
                spellCaster.ShieldHp += damageValue;
                break;

            case SkillState.SpecialEffect.ClearHpShield:
                // Going through the setter, 0 also ends the shield-related effects and hides the
                // shield effect.
                ShieldHp = 0;
                break;
            case SkillState.SpecialEffect.StealHpShield:
                StealBuff(spellCaster, SkillState.SpecialEffect.ApAbsorptionBySelf);
                break;

            case SkillState.SpecialEffect.AddOpponentRecoverFixedValue:
            case SkillState.SpecialEffect.SubOpponentRecoverFixedValue:
                // A Player-team receiver changes the AP recovery offset, and any other team the MP
                // one. The offset is the negated fixed recovery times the coefficient: a fixed 10
                // at 0.5 gives -5.
                if (mTeamIdx == (int)HTeam.Player)
                {
                    mBattleApp.mRecoverApChangeCoff = -mBattleApp.mRecoverApFixedCoff * buff.Coefficient;
                }
                else
                {
                    mBattleApp.mRecoverMpChangeCoff = -mBattleApp.mRecoverMpFixedCoff * buff.Coefficient;
                }
                break;

            case SkillState.SpecialEffect.IncreaseMaxApFixedValue:
            case SkillState.SpecialEffect.IncreaseMaxMpFixedValue:
                // Player-team receivers raise PlayerMaxAp and others raise MonsterMaxAp, by the
                // coefficient truncated to int.
                if (mTeamIdx == (int)HTeam.Player)
                {
                    mBattleApp.PlayerMaxAp += (int)buff.Coefficient;
                }
                else
                {
                    mBattleApp.MonsterMaxAp += (int)buff.Coefficient;
                }
                break;

            case SkillState.SpecialEffect.AddOpponentApFixedValue:
            case SkillState.SpecialEffect.AddOpponentMpFixedValue:
                // Player-team receivers add the truncated coefficient to AP, others to MP.
                if (mTeamIdx == (int)HTeam.Player)
                {
                    mBattleApp.AP += (int)buff.Coefficient;
                }
                else
                {
                    mBattleApp.MP += (int)buff.Coefficient;
                }
                break;

            case SkillState.SpecialEffect.ClearComboAndComboAdd:
                // The same cyclic combo advance, followed by a direct hit that ignores this unit's
                // defence and damage modifiers.
                if (spellCaster.Combo + 1 < skill.Combo.Length)
                {
                    spellCaster.Combo++;
                }
                else
                {
                    spellCaster.Combo = 0;
                }
                OnHitDamage(spellCaster, skill, buff, false, true);
                break;
            //攻击力偷取
            case SkillState.SpecialEffect.StealPhysicalAtk:
                // Moves a share of this unit's base stat to the caster: a base of 100 at 0.2 adds
                // 20 to the caster and subtracts 20 here. RecoverBuff zeroes both sides rather
                // than subtracting.
                float physicalStealAtkDamge = mTSprite.PhysicalAtk * buff.Coefficient;
                spellCaster.Sprite.PhysicalStealAtkDamge += physicalStealAtkDamge;
                Sprite.PhysicalStealAtkDamge -= physicalStealAtkDamge;
                break;

            case SkillState.SpecialEffect.StealPhysicalDef:
                float physicalPhysicalStealDefDamge = mTSprite.PhysicalDef * buff.Coefficient;
                spellCaster.Sprite.PhysicalStealDefDamge += physicalPhysicalStealDefDamge;
                Sprite.PhysicalStealDefDamge -= physicalPhysicalStealDefDamge;
                break;

            case SkillState.SpecialEffect.StealMagicAtk:
                float magicStealAtkDamge = mTSprite.MagicAtk * buff.Coefficient;
                spellCaster.Sprite.MagicStealAtkDamge += magicStealAtkDamge;
                Sprite.MagicStealAtkDamge -= magicStealAtkDamge;
                break;

            case SkillState.SpecialEffect.StealMagicDef:
                float magicStealDefDamge = mTSprite.MagicDef * buff.Coefficient;
                spellCaster.Sprite.MagicStealDefDamge += magicStealDefDamge;
                Sprite.MagicStealDefDamge -= magicStealDefDamge;
                break;

            case SkillState.SpecialEffect.BuffAdd:
                // Extends every currently stored effect by the coefficient truncated to int.
                foreach (SpecialState state in mSpecialBuffList.Values)
                {
                    if (state != null)
                    {
                        state.LifeTime += (int)buff.Coefficient;
                    }
                }
                break;

            case SkillState.SpecialEffect.ClearPowerUp:
                mBattleApp.ShuffleCard(mTeamIdx);
                break;
            //属性加成来源 - 基础值
            case SkillState.SpecialEffect.BattlePysicalAtkCoefficientAdd:
                // Base coefficients add up, which is why OnSelfReceiveBuff re-runs these cases on
                // repeats; the IncrBase properties return 1 plus this sum.
                Sprite.PhysicalIncrBaseAtk += buff.Coefficient;
                break;

            case SkillState.SpecialEffect.BattleMagicAtkCoefficientAdd:
                Sprite.MagicIncrBaseAtk += buff.Coefficient;
                break;

            case SkillState.SpecialEffect.BattlePysicalDefCoefficientAdd:
                Sprite.PhysicalIncrBaseDef += buff.Coefficient;
                break;

            case SkillState.SpecialEffect.BattleMagicDefCoefficientAdd:
                Sprite.MagicIncrBaseDef += buff.Coefficient;
                break;

            default:
                LogListener.LogError(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>未知的技能效果" + type);
                break;
        }
        if (mBattleApp.mOnFightView != null)
        {
            mBattleApp.mOnFightView.ShowSpecialEffect(this, buff, addi);
        }
        return true;
    }

    /// <summary>
    /// Ends one stored effect. It removes the effect through DestroyBuff, clears the debuff mark
    /// and card state, then undoes the effect. Removal must come first: the Hp setter keeps HP at 1
    /// while Illusion is stored, and the ShieldHp setter recovers ApAbsorptionBySelf while it is
    /// stored. Undoing before removal would therefore keep the unit alive or re-enter this method
    /// without end.
    /// </summary>
    public void RecoverBuff(SpecialState special)
    {
        //先取出来再销毁 要不然直接检验这个buff是否还存在会变成无法走到销毁BUFF的资源释放上
        DestroyBuff(special.Type);
        mHpScript.OnClearDebuff();
        mBattleApp.SetCardState(this, false);
        SkillState.SpecialEffect type = special.Type;
        switch (type)
        {
            //还原处置
            case SkillState.SpecialEffect.Transform:
                // The current HP carries back to the original body, and the spawned root, the
                // parent of the temporary body, is destroyed.
                GameObject temp = mBody;
                mBody.SetActive(false);
                mOriginBody.SetActive(true);
                int hp1 = Hp;
                mBody = mOriginBody;
                mTSprite = mBody.GetComponent<TSprite>();
                mTSprite.SpriteBody.layer = 8;
                mTSprite.HeroController = this;
                mTSprite.Hp = hp1;
                Destroy(temp.transform.parent.gameObject);
                break;

            case SkillState.SpecialEffect.DeathRevive:
                Hp = 0;
                OnDie(special.SpellCaster, special.Skill);
                break;

            case SkillState.SpecialEffect.Summon:
                break;
            case SkillState.SpecialEffect.Attract:
            case SkillState.SpecialEffect.Torpid:
                break;

            //属性还原
            case SkillState.SpecialEffect.PhysicalAttackUp:
            case SkillState.SpecialEffect.PhysicalAttackDecrease:
                Sprite.PhysicalIncrAtk = 0f;
                break;

            case SkillState.SpecialEffect.MagicAttackUp:
            case SkillState.SpecialEffect.MagicAttackDecrease:
                Sprite.MagicIncrAtk = 0f;
                break;

            case SkillState.SpecialEffect.PhysicalDefUp:
            case SkillState.SpecialEffect.PhysicalDefDecrease:
                Sprite.PhysicalIncrDef = 0f;
                break;

            case SkillState.SpecialEffect.MagicDefUp:
            case SkillState.SpecialEffect.MagicDefDecrease:
                Sprite.MagicIncrDef = 0f;
                break;

            case SkillState.SpecialEffect.AddIncrHp://增加HP
                Sprite.IncrHp = 0;
                if (Hp > Sprite.MaxHp)
                {
                    Hp = Sprite.MaxHp;
                }
                break;

            case SkillState.SpecialEffect.Poision:
                break;
            case SkillState.SpecialEffect.Bomb:
                break;
            case SkillState.SpecialEffect.Dizziness:
                break;
            case SkillState.SpecialEffect.Silence:
                break;
            case SkillState.SpecialEffect.Illusion:
                // Illusion ending kills the unit. OnDie() then plays the death animation, recovers
                // every effect and reports the death.
                Hp = 0;
                OnDie();
                break;
            case SkillState.SpecialEffect.Petrify:
                // RecoverMaterial also cancels a pending dodge restore, and the animator speed
                // returns to 1 after the petrify freeze.
                RecoverMaterial();
                if (mTSprite != null && mTSprite.animator != null)
                {
                    mTSprite.animator.speed = 1f;
                }
                break;
            //属性偷取还原
            case SkillState.SpecialEffect.StealPhysicalAtk:
                Sprite.PhysicalStealAtkDamge = 0;
                // Both sides return to 0, which also drops any other steal of the same stat on
                // either unit.
                special.SpellCaster.Sprite.PhysicalStealAtkDamge = 0;
                break;

            case SkillState.SpecialEffect.StealPhysicalDef:
                Sprite.PhysicalStealDefDamge = 0;
                special.SpellCaster.Sprite.PhysicalStealDefDamge = 0;
                break;

            case SkillState.SpecialEffect.StealMagicAtk:
                Sprite.MagicStealAtkDamge = 0;
                special.SpellCaster.Sprite.MagicStealAtkDamge = 0;
                break;

            case SkillState.SpecialEffect.StealMagicDef:
                Sprite.MagicStealDefDamge = 0;
                special.SpellCaster.Sprite.MagicStealDefDamge = 0;
                break;
            case SkillState.SpecialEffect.ApAbsorptionBySelf:
                ShieldHp = 0;
                break;
            case SkillState.SpecialEffect.AddOpponentRecoverFixedValue:
            case SkillState.SpecialEffect.SubOpponentRecoverFixedValue:
                if (mTeamIdx == (int)HTeam.Player)
                {
                    mBattleApp.mRecoverApChangeCoff = 0f;
                }
                else
                {
                    mBattleApp.mRecoverMpChangeCoff = 0f;
                }
                break;
            case SkillState.SpecialEffect.BattlePysicalAtkCoefficientAdd:
                Sprite.PhysicalIncrBaseAtk = 0f;
                break;

            case SkillState.SpecialEffect.BattleMagicAtkCoefficientAdd:
                Sprite.MagicIncrBaseAtk = 0f;
                break;

            case SkillState.SpecialEffect.BattlePysicalDefCoefficientAdd:
                Sprite.PhysicalIncrBaseDef = 0f;
                break;

            case SkillState.SpecialEffect.BattleMagicDefCoefficientAdd:
                Sprite.MagicIncrBaseDef = 0f;
                break;

            default:
                LogListener.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>未知的技能效果" + type);
                break;
        }
    }

    public ActionState State
    {
        get
        {
            return mActionState;
        }

        set
        {
            mActionState = value;
        }
    }

    /// <summary>
    /// Moves an effect from this unit to the caster. The same SpecialState object is added to the
    /// caster's dictionary, or its remaining duration is added to the caster's entry. The effect
    /// then plays on the caster, and a shield's points go with it. Finally this unit loses the
    /// effect and its shield.
    /// </summary>
    public void StealBuff(Controller spellCaster, SkillState.SpecialEffect buff)
    {
        if (mSpecialBuffList.ContainsKey(buff))
        {
            if (!spellCaster.BuffList.ContainsKey(buff))
            {
                spellCaster.BuffList.Add(buff, mSpecialBuffList[buff]);
            }
            else
            {
                spellCaster.BuffList[buff].LifeTime += mSpecialBuffList[buff].LifeTime;
            }

            spellCaster.OnEffectActivation(spellCaster, mSpecialBuffList[buff].Attribute);
            switch (buff)
            {
                case (SkillState.SpecialEffect.ApAbsorptionBySelf): spellCaster.ShieldHp += ShieldHp; break;
            }

            RecoverBuff(mSpecialBuffList[buff]);
            ShieldHp = 0;
        }
    }

    /// <summary>
    /// With isAll false, removes one entry, calls its Destroy and drops its HP bar icon, without
    /// undoing its effect; RecoverBuff calls it this way. With isAll true, the buff argument is
    /// ignored and every stored effect is recovered. The dictionary, HP bar icons, material and
    /// shield effect are then reset.
    /// </summary>
    public void DestroyBuff(SkillState.SpecialEffect buff, bool isAll = false)
    {
        if (isAll)
        {
            // Iterates a copy because RecoverBuff removes each entry as it runs.
            List<SkillState.SpecialEffect> keys = new List<SkillState.SpecialEffect>(mSpecialBuffList.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                SpecialState currentState;
                if (mSpecialBuffList.TryGetValue(keys[i], out currentState))
                {
                    RecoverBuff(currentState);
                }
            }

            mSpecialBuffList.Clear();
            if (mHpScript != null)
            {
                mHpScript.OnClearDebuff();
                mHpScript.ClearAllBuff();
            }

            RecoverMaterial();
            if (ShiedEffect != null)
            {
                ShiedEffect.SetActive(false);
            }
        }
        else
        {
            SpecialState currentState;
            if (mSpecialBuffList.TryGetValue(buff, out currentState))
            {
                mSpecialBuffList.Remove(buff);
                if (currentState != null)
                {
                    currentState.Destroy();
                }
                if (mHpScript != null)
                {
                    mHpScript.RemoveBuff(buff);
                }
            }
        }
    }

    /// <summary>
    /// Ages stored effects before the unit acts, and returns false when the unit is dead. Each
    /// effect shows its remaining turns and loses one; Poision and Bomb are left to CalculateRound.
    /// An effect that reaches this call at 0 is recovered and the loop stops, so later effects are
    /// not aged until the next call. Example: a LifeTime of 2 shows 2, then 1 on the next call, and
    /// is removed on the third.
    /// </summary>
    public bool CalculateAction()
    {
        if (Hp <= 0)
        {
            return false;
        }
        // A copy, because RecoverBuff changes the dictionary during the loop.
        List<SpecialState> state = new List<SpecialState>(mSpecialBuffList.Values);
        for (int i = 0; i < state.Count; i++)
        {
            SpecialState buff = state[i];
            if (buff != null)
            {
                LogListener.Log(mTSprite.name + "行动前,结算BUFF[" + buff.Type + "],当前剩余回合数" + buff.LifeTime);
                if (buff.Type == SkillState.SpecialEffect.Poision || buff.Type == SkillState.SpecialEffect.Bomb)
                {
                    continue;
                }
                if (buff.LifeTime <= 0)
                {
                    RecoverBuff(buff);
                    break;
                }
                if (mHpScript != null)
                {
                    mHpScript.AddBuff(buff.Type, buff.LifeTime);
                }
                buff.LifeTime--;
            }
        }
        return true;
    }

    //行动回合检测
    public void CalculateRound()
    {
        // Ticks Poision and Bomb once per round. Each deals damage over time if its stored type is
        // Poision and heals otherwise. It then loses one turn and is recovered at 0, or else has
        // its HP bar icon refreshed.
        if (Hp <= 0)
        {
            return;
        }
        SpecialState state;
        if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Poision, out state) && state != null)
        {
            if (state.Type == SkillState.SpecialEffect.Poision)
            {
                OnDot(state.SpellCaster, state.Skill, state.Attribute);
            }
            else
            {
                OnHeal(state.SpellCaster, state.Attribute);
            }
            state.LifeTime -= 1;
            if (state.LifeTime <= 0)
            {
                RecoverBuff(state);
            }
            else if (mHpScript != null)
            {
                mHpScript.AddBuff(state.Type, state.LifeTime);
            }
        }

        if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Bomb, out state) && state != null)
        {
            if (state.Type == SkillState.SpecialEffect.Poision)
            {
                OnDot(state.SpellCaster, state.Skill, state.Attribute);
            }
            else
            {
                OnHeal(state.SpellCaster, state.Attribute);
            }
            state.LifeTime -= 1;
            if (state.LifeTime <= 0)
            {
                RecoverBuff(state);
            }
            else if (mHpScript != null)
            {
                mHpScript.AddBuff(state.Type, state.LifeTime);
            }
        }
    }

    /// <summary>
    /// Over 0.7 seconds, turns the unit away from its team's default facing and scales it to 1.25
    /// when faceBackward. Otherwise it returns to the default facing and scale 1; team 0 faces 0
    /// degrees and other teams 180.
    /// </summary>
    public void _OnTurnBack(bool faceBackward)
    {
        float time = 0.7f;
        Vector3 rotate = mTeamIdx == 0 ? Vector3.zero : Vector3.up * 180;
        Vector3 rotateBack = mTeamIdx == 0 ? Vector3.up * 180 : Vector3.zero;
        Vector3 targetRotate = faceBackward ? rotateBack : rotate;
        Vector3 targetScale = faceBackward ? Vector3.one * 1.25f : Vector3.one;
        Hashtable hashTable = new Hashtable();
        hashTable.Add("rotation", targetRotate);
        hashTable.Add("time", time);
        iTween.RotateTo(gameObject, hashTable);

        iTween.ScaleTo(gameObject, targetScale, time);
    }

    /// <summary>
    /// Coroutine that moves the unit to targetPos. It turns 25 degrees for 0.2 s, follows a
    /// three-point curved path for 0.23 s while returning scale to 1, and waits 0.43 s in all from
    /// the start of the move. It then turns back to the team facing over 0.2 s. The HP bar jumps to
    /// the destination at once, and the trail effect shows during the move.
    /// </summary>
    public IEnumerator ChangePos(Vector3 targetPos, bool clockwise = true)
    {
        //先转身
        Vector3 ownPos = transform.position;
        //行动人的轨迹
        Vector3[] path = new Vector3[3];
        float offsetZ = clockwise ? 0.8f : -0.8f;
        float rotateTime = 0.2f;
        float moveTime = 0.23f;
        float waitMoveTime = 0.43f;
        float leftRotateValue = mTeamIdx == (int)HTeam.Player ? -25 : 25;
        Vector3 rotateEuler = Vector3.zero;
        // The trail child is looked up once and cached; if it is missing, an error is logged and
        // the move runs without it.
        if (mTrail == null)
        {
            Transform t = gameObject.transform.Find("Effect/fx_change_winds");
            if (t != null)
                mTrail = t.gameObject;
            else
                LogListener.LogError("换位特效丢失..");
        }
        if (mTrail != null)
            mTrail.SetActive(true);
        mHpSlider.transform.position = targetPos + mHpSlider.transform.forward * 0.06f;
        path[0] = ownPos;
        // The midpoint is shifted along z by 0.8, or -0.8 when not clockwise: from (0,0,0) to
        // (2,0,0) clockwise, the path bends through (1,0,0.8).
        path[1] = new Vector3((ownPos.x + targetPos.x) * 0.5f, (ownPos.y + targetPos.y) * 0.5f, (ownPos.z + targetPos.z) * 0.5f + offsetZ);
        path[2] = targetPos;
        // A Player unit moving toward larger x turns to +25 degrees and toward smaller x to -25;
        // other teams get the reverse.
        rotateEuler.y = ownPos.x < targetPos.x ? rotateEuler.y - leftRotateValue : rotateEuler.y + leftRotateValue;
        Hashtable param = new Hashtable();
        param.Add("rotation", rotateEuler);
        param.Add("time", rotateTime);
        param.Add("easetype", iTween.EaseType.easeInOutQuad); //转身效果比较生硬
        iTween.RotateTo(gameObject, param);
        yield return new WaitForSeconds(rotateTime);
        //行动的移动轨迹
        Hashtable rotationMoveParam = new Hashtable();
        rotationMoveParam.Add("path", path);
        rotationMoveParam.Add("time", moveTime);
        rotationMoveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(gameObject, rotationMoveParam);
        iTween.ScaleTo(gameObject, Vector3.one, moveTime);
        yield return new WaitForSeconds(waitMoveTime);

        //让主角face back
        rotateEuler = mTeamIdx == (int)HTeam.Player ? Vector3.zero : Vector3.up * 180;
        Hashtable finalRotationParam = new Hashtable();
        finalRotationParam.Add("rotation", rotateEuler);
        finalRotationParam.Add("time", rotateTime);
        finalRotationParam.Add("easetype", iTween.EaseType.easeInOutQuad); //转身效果比较生硬
        iTween.RotateTo(gameObject, finalRotationParam);
        if (mTrail != null)
            mTrail.SetActive(false);
    }

    /// <summary>
    /// Shows a dialogue bubble for player-team units, with a chance set in GameSetting; other teams
    /// return at once. The roll is 1 to 100 and passes when it is not above the probability, so 30
    /// gives a 30% chance. Unique skill lines stay up 1.5 times as long; other lines pass a
    /// multiplier of 0.
    /// </summary>
    public void PopEventBubble(BattleBubbleType type, bool isSkill = false)
    {
        if (TeamIdx != (int)HTeam.Player)
            return;
        int randomNumber = UnityEngine.Random.Range(1, 101);
        int probability = 0;
        string content = null;
        float chatBubbleTimeMultiplier = 0f;
        switch (type)
        {
            case BattleBubbleType.AttackBeffore:
                probability = GameSetting.Instance.AttackBeforeProbability;
                content = mBubbleInfo.AttackBeforeDialogue;
                break;
            case BattleBubbleType.SkillBefore:
                probability = GameSetting.Instance.SkillBeforeProbability;
                content = mBubbleInfo.SkillBeforeDialogue;
                break;
            case BattleBubbleType.UniqueSkill:
                probability = GameSetting.Instance.UniqueSkillProbability;
                content = mBubbleInfo.UniqueSkillDialogue;
                chatBubbleTimeMultiplier = 1.5f;
                break;
            case BattleBubbleType.HitDamage:
                probability = GameSetting.Instance.HitDamageProbability;
                content = mBubbleInfo.HitDamageDialogue;
                break;
            case BattleBubbleType.Articulomortis:
                probability = GameSetting.Instance.ArticuloMortisProbability;
                content = mBubbleInfo.ArticuloMortisDialogue;
                break;
            case BattleBubbleType.DeathBeafore:
                probability = GameSetting.Instance.DeathBeforeProbability;
                content = mBubbleInfo.DeathBeforeDialogue;
                break;
            case BattleBubbleType.BattleStart:
                probability = GameSetting.Instance.BattleStartProbability;
                content = mBubbleInfo.BattleStartDialogue;
                break;
            default:
                LogListener.Log("未知气泡事件 " + type);
                return;
        }

        if (randomNumber <= probability && mBattleApp.mOnFightView != null)
        {
            mBattleApp.mOnFightView.ShowDialogue(this, content, false, chatBubbleTimeMultiplier, isSkill);
        }
    }

    /// <summary>
    /// Death without a slayer, used when Illusion ends. It plays the death animation, recovers and
    /// clears every effect (isAll ignores the Summon argument) and reports to the OnHeroDie
    /// callback.
    /// </summary>
    public void OnDie()
    {
        mTSprite.AnimationPlay(Hero.AnimationName.die, Hero.AnimationName.wait);
        DestroyBuff(SkillState.SpecialEffect.Summon, true);
        OnHeroDie(this);
    }


    //物理攻击力
    public int PhysicalAtk
    {
        // Base attack times one plus the base bonus times the sprite's attack multiplier, plus
        // stolen attack, rounded. A base of 100, bonus 0.2, multiplier 1 and no steal give 120.
        get
        {
            return Mathf.RoundToInt((mTSprite.PhysicalAtk * (PhysicalIncrBaseAtk) * mTSprite.PhysicalIncrAtk) + mTSprite.PhysicalStealAtkDamge);
        }
    }

    public int MagicAtk
    {
        // Same formula as PhysicalAtk, using the magic fields.
        get
        {
            return Mathf.RoundToInt((mTSprite.MagicAtk * (MagicIncrBaseAtk) * mTSprite.MagicIncrAtk) + mTSprite.MagicStealAtkDamge);
        }
    }

    public float MagicDef
    {
        get
        {
            // Defence acts as a fraction in the damage formulas: 0.2 at battle multiplier 1
            // removes 20% of that damage part.
            return (mTSprite.MagicDef * (MagicIncrBaseDef * mTSprite.MagicIncrDef)) + mTSprite.MagicStealDefDamge;
        }
    }

    public float PhysicalDef
    {
        get
        {
            return (mTSprite.PhysicalDef * (PhysicalIncrBaseDef * mTSprite.PhysicalIncrDef)) + mTSprite.PhysicalStealDefDamge;
        }
    }

    public float PhysicalIncrBaseAtk
    {
        get
        {
            // The stored bonus is an offset from 1, so 0 means no change and 0.2 means 120%.
            return 1 + mTSprite.PhysicalIncrBaseAtk;
        }
    }

    //物防继承的防御加成（基础加成）
    public float PhysicalIncrBaseDef
    {
        get
        {
            return 1 + mTSprite.PhysicalIncrBaseDef;
        }
    }

    public float MagicIncrBaseAtk
    {
        get
        {
            return 1 + mTSprite.MagicIncrBaseAtk;
        }
    }

    public float MagicIncrBaseDef
    {
        get
        {
            return 1 + mTSprite.MagicIncrBaseDef;
        }
    }

    /// <summary>
    /// 当前加血减免
    /// </summary>
    public float ReducedHealdCoeff
    {
        get
        {
            // 0 when no ReducedHealdCoeff effect is stored; otherwise that effect's coefficient,
            // which OnHeal adds to IncrHealdCoeff.
            float ReducedHealdCoeff = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.ReducedHealdCoeff, out v))
            {
                ReducedHealdCoeff = v.Attribute.Coefficient;
            }
            return ReducedHealdCoeff;
        }
    }

    /// <summary>
    /// 当前加血加成
    /// </summary>
    public float IncrHealdCoeff
    {
        get
        {
            float IncrHealdCoeff = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.IncrHealdCoeff, out v))
            {
                IncrHealdCoeff = v.Attribute.Coefficient;
            }
            return IncrHealdCoeff;
        }
    }

    public float PhysicalDamageIncreased
    {
        get
        {
            // Summed with PhysicalDamageReduced into one factor in OnHitDamage and OnDot: 0.1 and
            // -0.3 give 1 + 0.1 - 0.3 = 0.8.
            float physicalDamageIncreased = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.PhysicalDamageIncreased, out v))
            {
                physicalDamageIncreased = v.Attribute.Coefficient;
            }
            return physicalDamageIncreased;
        }
    }

    public float PhysicalDamageReduced
    {
        get
        {
            float physicalDamageReduced = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.PhysicalDamageReduced, out v))
            {
                physicalDamageReduced = v.Attribute.Coefficient;
            }
            return physicalDamageReduced;
        }
    }

    public float MagicDamageIncreased
    {
        get
        {
            float magicDamageIncreased = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.MagicDamageIncreased, out v))
            {
                magicDamageIncreased = v.Attribute.Coefficient;
            }
            return magicDamageIncreased;
        }
    }

    public float MagicDamageReduced
    {
        get
        {
            float magicDamageReduced = 0;
            SpecialState v;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.MagicDamageReduced, out v))
            {
                magicDamageReduced = v.Attribute.Coefficient;
            }
            return magicDamageReduced;
        }
    }

    public int Combo
    {
        get
        {
            // Read and written on the current sprite, so the value switches with Transform and
            // TransformChange.
            return mTSprite.Combo;
        }

        set
        {
            mTSprite.Combo = value;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // True before LoadHero has set a sprite, or whenever the sprite reference is null.
            if (mTSprite == null)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsAgony
    {
        get
        {
            // At or below 30%: 30 of 100 HP counts and 31 does not.
            float agonyPercentage = (float)Hp / MaxHp;
            return agonyPercentage <= 0.3f ? true : false;
        }
    }

    public int MaxHp
    {
        get
        {
            return mTSprite == null ? 0 : Mathf.RoundToInt(mTSprite.MaxHp);
        }
    }

    public Skill CurrentSkill
    {
        get
        {
            return mCurrentSkill;
        }

        set
        {
            mCurrentSkill = value;
        }
    }

    public bool IsTarget
    {
        get
        {
            // Dead or hiding units are not offered as targets.
            if (Hp <= 0 || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Hiding))
            {
                return false;
            }
            return true;
        }
    }

    public int Hp
    {
        get
        {
            return mTSprite == null ? 0 : mTSprite.Hp;
        }
        // Clamps to MaxHp and floors at 0, except that Illusion or Undead keep a lethal value at
        // 1. Checking IsIllusion here can roll its chance and shorten its lifetime, so repeated
        // lethal sets may differ. Without a sprite, the write is dropped.
        set
        {
            if (mTSprite == null)
            {
                return;
            }
            mTSprite.Hp = value;
            if (mTSprite.Hp > MaxHp)
            {
                mTSprite.Hp = MaxHp;
            }
            if (mTSprite.Hp <= 0)
            {
                //幻影术仙术士的假生命处理
                if (IsIllusion || IsUndead)
                {
                    mTSprite.Hp = 1;
                }
                else
                {
                    mTSprite.Hp = 0;
                }
            }
        }
    }

    public int ShieldHp
    {
        get
        {
            return mTSprite == null ? 0 : mTSprite.ShieldHp;
        }
        // The stored value never goes below 0. Reaching 0 ends the shield, shield-steal and
        // shield-module effects and hides ShiedEffect; a positive value shows it. RecoverBuff of
        // ApAbsorptionBySelf sets 0 again, which stops there because the entry has already been
        // removed.
        set
        {
            if (mTSprite != null)
            {
                mTSprite.ShieldHp = Mathf.Max(0, value);
                if (mTSprite.ShieldHp <= 0)
                {
                    SpecialState specialState = null;
                    if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ApAbsorptionBySelf))
                    {
                        specialState = mSpecialBuffList[SkillState.SpecialEffect.ApAbsorptionBySelf];
                        RecoverBuff(specialState);
                    }
                    //盗取盾牌
                    if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.StealHpShield))
                    {
                        specialState = mSpecialBuffList[SkillState.SpecialEffect.StealHpShield];
                        RecoverBuff(specialState);
                    }
                    if (mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ShieldDamageModule))
                    {
                        specialState = mSpecialBuffList[SkillState.SpecialEffect.ShieldDamageModule];
                        RecoverBuff(specialState);
                    }

                    if (ShiedEffect != null)
                    {
                        ShiedEffect.SetActive(false);
                    }
                }
                else
                {
                    if (ShiedEffect != null && !ShiedEffect.activeSelf)
                    { ShiedEffect.SetActive(true); }
                }
            }
        }
    }

    public bool IsAlive
    {
        get
        {
            // Differs from IsCastSpell in excluding Hiding units rather than Silence.
            return Hp > 0 && !IsDizziness && !IsPetrify && !IsHiding;
        }
    }

    /// <summary>
    /// 英雄是否能够施放技能，死亡石化眩晕状态就不能施法/修正状态判定错误
    /// </summary>
    /// <returns></returns>
    public bool IsCastSpell
    {
        get
        {
            return Hp > 0 && !IsDizziness && !IsPetrify && !IsSilence;
        }
    }

    public bool IsDizziness
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Dizziness);
        }
    }

    public bool IsSilence
    {
        get
        {
            // A transformed unit counts as silenced.
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Silence) || mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Transform);
        }
    }

    public bool IsTaunt
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Taunt) && Hp > 0;
        }
    }

    public bool IsConcentrate
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Concentrate) && Hp > 0;
        }
    }

    public bool IsDamageImmunity
    {
        get
        {
            SpecialState state;
            // While DeathRevive is stored, each read rolls again with the same 0 to 99 roll as
            // OnSkillTrigger.
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.DeathRevive, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsDoubleAttack
    {
        get
        {
            SpecialState state;
            // Like the other chance properties, each read rolls anew, so reading it twice for one
            // hit can give two different answers.
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.DoubleAttack, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsExecute
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Execute, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    /// <summary>
    /// 亡灵状态时死生变更
    /// </summary>
    public bool IsUndead
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Undead);
        }
    }

    public bool IsIllusion
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Illusion, out state))
            {
                // While the remaining lifetime exceeds the coefficient, a read rolls the chance
                // and cuts the lifetime to the coefficient; after that, every read returns true.
                // Example: with lifetime 5 and coefficient 2, the first read rolls and sets 2, and
                // later reads return true.
                if (state.LifeTime > state.Attribute.Coefficient)
                {
                    float triggerProbability = state.Attribute.TriggerProbality;
                    bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                    state.LifeTime = (int)state.Attribute.Coefficient;
                    return isTrigger;
                }
                return true;
            }
            return false;
        }
    }

    public bool IsCounter
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Counter, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsNoCost
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.NoCost, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsImmuneSkill
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.ImmuneSkill, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsHiding
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Hiding);
        }
    }

    public bool IsPetrify
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Petrify);
        }
    }

    public bool IsHpShield
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.ApAbsorptionBySelf);
        }
    }

    public bool IsBlock
    {
        get
        {
            return mSpecialBuffList.ContainsKey(SkillState.SpecialEffect.Block);
        }
    }

    public bool IsDance
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Dance, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                // Every read, pass or fail, resets the effect's lifetime to its coefficient;
                // IsDodge and IsCurse do the same.
                state.LifeTime = (int)state.Attribute.Coefficient;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsDodge
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Dodged, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                state.LifeTime = (int)state.Attribute.Coefficient;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsReborn
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Reborn, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                return isTrigger;
            }
            return false;
        }
    }

    public bool IsCurse
    {
        get
        {
            SpecialState state;
            if (mSpecialBuffList.TryGetValue(SkillState.SpecialEffect.Curse, out state))
            {
                float triggerProbability = state.Attribute.TriggerProbality;
                bool isTrigger = UnityEngine.Random.Range(0, 100) <= triggerProbability ? true : false;
                state.LifeTime = (int)state.Attribute.Coefficient;
                return isTrigger;
            }
            return false;
        }
    }

    /// <summary>
    /// The HP bar is parented outside this object, so it is destroyed here; the shield effect is
    /// destroyed only when a bar exists.
    /// </summary>
    void OnDestroy()
    {
        if (mHpSlider != null)
        {
            mHpScript = null;
            DestroyImmediate(mHpSlider);
            mHpSlider = null;
            DestroyImmediate(ShiedEffect);
            ShiedEffect = null;
        }
    }

    public int ServHp
    {
        get
        {
            return mServHp;
        }

        set
        {
            mServHp = value;
        }
    }

    public int TeamIdx
    {
        get
        {
            return mTeamIdx;
        }
    }

    public int Pos
    {
        get
        {
            return mPos;
        }
        // Changing Pos changes which home slot Update and the attack arrow use.
        set
        {
            mPos = value;
        }
    }

    public int Idx
    {
        get
        {
            return mTSprite == null ? 0 : mTSprite.Idx;
        }
    }

    public GameObject Body
    {
        get
        {
            return mBody;
        }
    }

    /// <summary>
    /// The first target, or null when there are none.
    /// </summary>
    public Controller AttackTarget
    {
        get
        {
            if (SkillTarget != null && SkillTarget.Count > 0)
                return SkillTarget[0];
            else
                return null;
        }
    }

    public TSprite Sprite
    {
        get
        {
            return mTSprite;
        }
        set
        {
            mTSprite = value;
        }
    }

    /// <summary>
    /// The live dictionary, not a copy; StealBuff writes into another unit's effects through it.
    /// </summary>
    public Dictionary<SkillState.SpecialEffect, SpecialState> BuffList
    {
        get
        {
            return mSpecialBuffList;
        }
    }

    public void _OnCameraEffectEvent(string cameraName)
    {
    }

    public GameObject HpSlider
    {
        get
        {
            return mHpSlider;
        }
    }

    #region For AI battle

    public int AiBehaviour
    {
        get
        {
            // Returns -1 when no AI array is set or its first entry is -1. Otherwise it returns
            // the next entry and wraps: for {3, 5}, successive reads give 3, 5, 3. Every read
            // advances the position.
            if (mAIBehaviour == null || mAIBehaviour[0] == -1)
            {
                return -1;
            }
            if (mAICount >= mAIBehaviour.Length)
            {
                mAICount = 0;
            }
            int behaviour = mAIBehaviour[mAICount];
            mAICount++;
            return behaviour;
        }
    }

    public bool IsAI
    {
        get
        {
            // Same test as AiBehaviour's -1 case, without advancing the position.
            if (mAIBehaviour == null || mAIBehaviour[0] == -1)
                return false;
            return true;
        }
    }

    public int AiCount
    {
        get
        {
            return mAICount;
        }
    }

    /// <summary>
    /// Swaps the body and weapon shared materials for a look the battle app provides; if that
    /// material is missing, the unit is unchanged. Petrify also stops the animator, and Dodged is
    /// restored after 0.5 s.
    /// </summary>
    private void ChangeMaterial(SkillState.SpecialEffect type)
    {
        switch (type)
        {
            case SkillState.SpecialEffect.Petrify: //石化
                Material stoneMaterial = mBattleApp.PetrifyMaterial;
                if (stoneMaterial != null)
                {
                    if (mBodyRender != null)
                    {
                        mBodyRender.sharedMaterial = stoneMaterial;
                    }
                    if (mWeaponRender != null)
                    {
                        mWeaponRender.sharedMaterial = stoneMaterial;
                    }
                    if (mTSprite != null && mTSprite.animator != null)
                    {
                        mTSprite.animator.speed = 0f;
                    }
                }
                break;
            case SkillState.SpecialEffect.Illusion: //灵魂状态
                Material ghostMaterial = mBattleApp.IllusionMaterial;
                if (ghostMaterial != null)
                {
                    if (mBodyRender != null)
                    {
                        mBodyRender.sharedMaterial = ghostMaterial;
                    }
                    if (mWeaponRender != null)
                    {
                        mWeaponRender.sharedMaterial = ghostMaterial;
                    }
                }
                break;
            case SkillState.SpecialEffect.Dodged:
                Material dodgeMaterial = mBattleApp.DodgeMaterial;
                if (dodgeMaterial != null)
                {
                    //灰度叠加
                    if (mBodyRender != null)
                    {
                        // The dodge material is shared, so its main texture is set from this
                        // unit's material before use, and the weapon step sets it again.
                        dodgeMaterial.mainTexture = mBodyRender.sharedMaterial.mainTexture;
                        mBodyRender.sharedMaterial = dodgeMaterial;
                    }
                    if (mWeaponRender != null)
                    {
                        dodgeMaterial.mainTexture = mWeaponRender.sharedMaterial.mainTexture;
                        mWeaponRender.sharedMaterial = dodgeMaterial;
                    }
                    // Invoke works by method name, so RecoverMaterial must keep that name.
                    Invoke("RecoverMaterial", 0.5f);
                }
                break;
            default: break;
        }
    }

    protected void RecoverMaterial()
    {
        // Cancels a pending dodge restore so it cannot fire after a later swap or a full reset.
        CancelInvoke("RecoverMaterial");
        if (mBodyRender != null)
        {
            mBodyRender.sharedMaterial = mBodyMaterial;
        }
        if (mWeaponRender != null)
        {
            mWeaponRender.sharedMaterial = mWeaponMaterial;
        }
    }
    #endregion
}
