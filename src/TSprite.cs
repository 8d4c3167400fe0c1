/*
 * Holds one battle character's stats, skills, sounds and animation hooks on a Unity object, and
 * turns clip events into skill triggers and spawned effects. Awake must run before Init, because
 * Init writes into the sound table and the Animator that Awake sets up. Init copies a scaled Hero
 * record into the fields, sorts the skills into slots and a list, and adds timed events to the
 * attack clips. It also fills the sound table and shows quality effects. When those clip events
 * fire, they call back through the assigned controller to trigger hits and to spawn effects
 * asynchronously at anchor points. Each frame, Update plays the Dead animation once when Hp
 * reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes;
using WelbeDex.Classes.DataContainer;
using WelbeDex.Classes.Logic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Store;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Singleton;
using WelbeDex.Classes.Commponent;
using DataDesc = WelbeDex.Classes.DataDesc;

public class TSprite : MonoBehaviour
{
    public enum InfluenceType
    {
        Physical = 1,
        /// <summary>
        /// Magic is not given a value, so it takes 2 because it follows Physical = 1.
        /// </summary>
        Magic
    }

    public int Idx;//Idx
    public string Name;//角色名称
    public int PhysicalAtk;//物理攻击力
    public int MagicAtk;//魔法攻击力
    public float PhysicalDef;//物理防御力
    public float MagicDef;//魔法防御力

    public float mPhysicalStealAtkDamge;//物理吸血攻击
    private float mMagicStealAtkDamge;//魔法吸血攻击
    private float mPhysicalStealDefDamge;//物理吸血防御
    private float mMagicStealDefDamge;//魔法吸血防御

    public string Icon = "Player7";//图标
    /// <summary>
    /// Starts at 1 so that IsDie stays false and Update does not play Dead before Init sets the
    /// real Hp.
    /// </summary>
    public int mHp = 1; 
    public string BackInfo = string.Empty;//个人介绍信息
    public int Level = 1;//等级

    /// <summary>
    /// 最大血量。
    /// </summary>
    private int mMaxHp;

    /// <summary>
    /// 默认最大血量。
    /// </summary>
    private int mDefaultMaxHp;

    public Hero.Profession Profession;//英雄职责
    public DataDesc.DescObject.Quality Quality;
    /// <summary>
    /// The body part objects below are changed together by SetLayer, and SpriteBody also sizes the
    /// editor gizmos.
    /// </summary>
    public GameObject SpriteBody;//角色模型[身体]
    public GameObject HairBody;//角色模型[头发]
    public GameObject FaceBody;//角色模型[脸部]
    public GameObject WeaponLeft;//角色模型[武器左手]
    public GameObject WeaponRight;//角色模型[武器右手]
    public GameObject WeaponBody;//角色模型[武器身体]

    /// <summary>
    /// 角色品质特效IDx
    /// </summary>
    public GameObject[] EpicQualityEffect;

    ///物理攻击百分比提升
    private float mPhysicalIncrAtk;
    ///魔法攻击百分比提升
    private float mMagicIncrAtk;
    ///物理防御百分比提升
    private float mPhysicalIncrDef;
    ///魔法防御百分比提升
    private float mMagicIncrDef;

    ///物理攻击基础提升
    private float mPhysicalIncrBaseAtk;
    ///魔法攻击基础提升
    private float mMagicIncrBaseAtk;
    ///物理防御基础提升
    private float mPhysicalIncrBaseDef;
    ///魔法防御基础提升
    private float mMagicIncrBaseDef;

    /// <summary>
    /// 血量增加数值。
    /// </summary>
    public int mIncrHp;

    /// <summary>
    /// Exposed through ShieldHp. IsDie looks only at Hp, so any shield left does not keep the
    /// character alive.
    /// </summary>
    public int mCohesionHp; //盾血量
    [Serializable]
    public struct AnchorBody
    {
        public Hero.BodyMask AnchorType;
        public Transform AnchorPoint;
    }
    /// <summary>
    /// GetSpawnAnchorTransform searches these entries by BodyMask to place effects, and
    /// OnDrawGizmosSelected draws them. There are five empty entries by default.
    /// </summary>
    public AnchorBody[] AnchorTemplate = new AnchorBody[5];//技能释放锚点模板
    public int Combo;
    public Hero.Race Race;//英雄种族
    public string DispTitle;
    public string ProfessionalOrientation;//职业定位
    public string Describe;//描述

    public List<Skill> SkillList = new List<Skill>();
    /// <summary>
    /// Init copies the array reference from the Hero record, not its elements.
    /// </summary>
    public int[] SkillCardPool;//技能池
    private float mAnger;//怒气
    /// <summary>
    /// Set through the HeroController property. The animation event handlers and the Origin anchor
    /// lookup read the current skill, the targets and the team index from it.
    /// </summary>
    private Controller mHeroController;//控制器
    /// <summary>
    /// Only the two-name AnimationPlay overload sets this field.
    /// </summary>
    public Hero.AnimationName NextAnimation;//下一个动画
    /// <summary>
    /// Update uses this to avoid starting Dead again, and OnSpeedUpdateCallBack uses it as the
    /// legacy Animation state key.
    /// </summary>
    Hero.AnimationName CurrentAnimation;
    /// <summary>
    /// 播放英雄动画、易碎或者是攻击等声效。 音效表。
    /// </summary>
    Dictionary<string, List<Sound>> mAudioDictionary;//音效播放
    /// <summary>
    /// Init fills these slots by skill type. If two skills share a type, the later one in SkillId
    /// takes the slot, but both stay in SkillList.
    /// </summary>
    private Skill mBaseSkill;
    private Skill mNormalSkill;
    private Skill mUniqueSkill;
    private Skill mUltimateSkill;

    private Skill mRecePassiveSkill;
    private Skill mProfessionPassiveSkill;
    private Skill mCampPassiveSkill;
    private Animator mAnimator;

    public Animator animator
    {
        get
        {
            return mAnimator;
        }
    }

    public bool IsDie
    {
        // Reads Hp only. A value of zero or below counts as dead, whatever MaxHp or ShieldHp hold.
        get { return Hp <= 0; }
    }

    public float PhysicalStealAtkDamge
    {
        get
        {
            return mPhysicalStealAtkDamge;
        }

        set
        {
            mPhysicalStealAtkDamge = value;
        }
    }
    public float MagicStealAtkDamge
    {
        get
        {
            return mMagicStealAtkDamge;
        }

        set
        {
            mMagicStealAtkDamge = value;
        }
    }
    public float PhysicalStealDefDamge
    {
        get
        {
            return mPhysicalStealDefDamge;
        }

        set
        {
            mPhysicalStealDefDamge = value;
        }
    }
    public float MagicStealDefDamge
    {
        get
        {
            return mMagicStealDefDamge;
        }

        set
        {
            mMagicStealDefDamge = value;
        }
    }

    public float PhysicalIncrAtk
    {
        // The getter returns a multiplier, while the setter stores a raw fraction. For example,
        // setting 0.2 reads back as 1.2. Writing a value read from the getter back into the setter
        // would therefore add the 1 twice (1.2 becomes 2.2). The other three percent properties
        // below work the same way.
        get
        {
            return 1 + mPhysicalIncrAtk;
        }

        set
        {
            mPhysicalIncrAtk = value;
        }
    }
    public float MagicIncrAtk
    {
        get
        {
            return 1 + mMagicIncrAtk;
        }

        set
        {
            mMagicIncrAtk = value;
        }
    }
    public float PhysicalIncrDef
    {
        get
        {
            return 1 + mPhysicalIncrDef;
        }

        set
        {
            mPhysicalIncrDef = value;
        }
    }
    public float MagicIncrDef
    {
        get
        {
            return 1 + mMagicIncrDef;
        }

        set
        {
            mMagicIncrDef = value;
        }
    }

    /// <summary>
    /// 物理攻击基础提升
    /// </summary>
    public float PhysicalIncrBaseAtk
    {
        // Unlike the percent properties above, the base bonus properties return the stored value
        // as it is, with no added 1.
        get
        {
            return mPhysicalIncrBaseAtk;
        }

        set
        {
            mPhysicalIncrBaseAtk = value;
        }
    }
    public float MagicIncrBaseAtk
    {
        get
        {
            return mMagicIncrBaseAtk;
        }

        set
        {
            mMagicIncrBaseAtk = value;
        }
    }
    public float PhysicalIncrBaseDef
    {
        get
        {
            return mPhysicalIncrBaseDef;
        }

        set
        {
            mPhysicalIncrBaseDef = value;
        }
    }
    public float MagicIncrBaseDef
    {
        get
        {
            return mMagicIncrBaseDef;
        }

        set
        {
            mMagicIncrBaseDef = value;
        }
    }

    /// <summary>
    /// 血量的增加。
    /// </summary>
    public int IncrHp
    {
        get
        {
            return mIncrHp;
        }

        // Each set rebuilds the max from the default plus the new value and adds any positive
        // value to current Hp before clamping. Example: default 1000, Hp 800, set 200 gives max
        // 1200 and Hp 1000. Setting 200 again adds another 200, so Hp becomes 1200, still within
        // max. Setting -100 gives max 900. The negative value is not subtracted from Hp, but the
        // clamp cuts Hp to 900.
        set
        {
            mIncrHp = value;

            mMaxHp = mDefaultMaxHp + mIncrHp;

            if (mIncrHp > 0)
            {
                mHp += mIncrHp;
            }

            mHp = Mathf.Min(mMaxHp, mHp);
        }
    }

    public int Hp
    {
        get { return this.mHp; }

        // Writes the value as given. There is no clamp to MaxHp here; only the IncrHp setter
        // clamps.
        set { this.mHp = value; }
    }

    /// <summary>
    /// 默认血量。
    /// </summary>
    public int DefaultMaxHp
    {
        get
        {
            return mDefaultMaxHp;
        }

        set
        {
            mDefaultMaxHp = value;
        }
    }

    public int MaxHp
    {
        get { return this.mMaxHp; }
        // Overwrites the max directly. The next IncrHp set or Init rebuilds it from DefaultMaxHp
        // plus IncrHp.
        set { this.mMaxHp = value; }
    }

    public int ShieldHp
    {
        get
        {
            return this.mCohesionHp;
        }
        set
        {
            mCohesionHp = value;
        }
    }

    /// <summary>
    /// 获取英雄原始战力。此方法会去缓存中查找。
    /// </summary>
    public int OrignFightPoint
    {
        get
        {
            // Looks first in the PlayerPrefsBridge cache by Idx, then in a fetched copy. The level
            // of whichever record is found is overwritten with this sprite's Level before
            // recalculating. The result is 0 when neither source knows the Idx.
            DataDesc.Serialize.Hero hero = PlayerPrefsBridge.Instance.GetHeroById(this.Idx);

            if (hero == null)
            {
                hero = DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(this.Idx);
            }

            if (hero != null)
            {
                hero.Level = this.Level;
                GameUtils.CalculatedProperties(hero);

                return hero.FightingPoint;
            }

            return 0;
        }
    }
    // Use this for initialization
    void Awake()
    {
        mAudioDictionary = new Dictionary<string, List<Sound>>();
        // This is null when the object has no Animator component.
        // IsPlayingAnimation(AnimationName) checks for that case, but SetAnimationEvent and
        // AnimationPlay do not.
        mAnimator = gameObject.GetComponent<Animator>();
    }



    public void OnOpenComplete()
    {
        // Only writes a debug log line.
        Debug.Log("动态回调!!!!!!!!!!!!!!!!!!!");
    }

    /// <summary>
    /// /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Both checks stop Dead from restarting every frame. If the Animator is missing,
        // IsPlayingAnimation returns false, so the CurrentAnimation check alone stops the repeat,
        // since AnimationPlay records Dead there.
        if (IsDie
            && IsPlayingAnimation(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Dead) == false
            && CurrentAnimation != WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Dead)
        {
            AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Dead, default(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName));
        }
    }


    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="origin"></param>
    public void Init(Hero origin, float fixCoeff = 1, float fixHp = 1)
    {
        // Derived values on the record are recalculated first, so the copies below read up-to-date
        // stats.
        GameUtils.CalculatedProperties(origin);
        Idx = origin.Idx;
        Name = origin.Name;
        Icon = origin.Icon;
        // Hp and MaxHp are scaled by both factors, while attack and defence are scaled by fixCoeff
        // only. Convert.ToInt32 rounds to the nearest integer with ties going to even. Example: Hp
        // 1000, fixCoeff 1.5, fixHp 0.5 gives 750. PhysicalAtk 101 × 1.5 = 151.5 gives 152.
        this.Hp = System.Convert.ToInt32(origin.Hp * fixCoeff * fixHp);
        PhysicalAtk = System.Convert.ToInt32(origin.PhysicalAtk * fixCoeff);
        MagicAtk = System.Convert.ToInt32(origin.MagicAtk * fixCoeff);
        PhysicalDef = origin.PhysicalDef * fixCoeff;
        MagicDef = origin.MagicDef * fixCoeff;
        BackInfo = origin.BackgroundInfo;
        Profession = origin.Type;
        this.Quality = origin.SpriteQuality;
        Race = origin.HRace;
        Level = origin.Level;
        DispTitle = origin.DispTitle;
        ProfessionalOrientation = origin.ProfessionalOrientatio;
        Describe = origin.Describe;
        SkillCardPool = origin.SkillCardPool;

        mDefaultMaxHp = System.Convert.ToInt32(origin.MaxHp * fixCoeff * fixHp);
        // Any IncrHp already set before Init is kept in the new max. Hp itself is not clamped
        // here.
        mMaxHp = mDefaultMaxHp + mIncrHp;

        for (int index = 0; index < origin.SkillId.Length; index++)
        {
            int idx = origin.SkillId[index];
            // Each id gets its own copy. Ids with no config are skipped without a log.
            Skill skill = Skill.SkillFetcher.GetSkillCopy(idx);
            if (skill != null)
            {
                // Element 0 picks the unlock rule. For Advance skills, element 1 is the minimum
                // quality. Example: quality 2 and a requirement of 3 leaves the skill out of both
                // SkillList and the slots.
                Skill.UnlockType skillUnlockType = (Skill.UnlockType)skill.UnlockSkillType[0];
                if (skillUnlockType == Skill.UnlockType.Advance)
                {
                    if ((int)Quality < skill.UnlockSkillType[1])
                    {
                        continue;
                    }
                }

                // Types not listed here are still added to SkillList, but fill no slot.
                if (skill.Type == Skill.SkillType.Base)
                {
                    mBaseSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.Normal)
                {
                    mNormalSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.Unique)
                {
                    mUniqueSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.Finally)
                {
                    mUltimateSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.CampPassiveSkill)
                {
                    mCampPassiveSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.ReceivePassiveSkill)
                {
                    mRecePassiveSkill = skill;
                }
                else if (skill.Type == Skill.SkillType.ProfessionPassiveSkill)
                {
                    mProfessionPassiveSkill = skill;
                }


                SkillList.Add(skill);
            }
        }

        // Suit skills are added after the own skills, and only if List.Contains does not already
        // find them.
        AddEquipSkill(origin.EquipmentList);

        // This must run after Awake, because it reads the clips from mAnimator's runtime
        // controller.
        SetAnimationEvent(origin);
        for (int index = 0; index < origin.Sound.Length; index++)
        {
            Sound sound = Sound.SoundFetcher.GetSoundCopy(origin.Sound[index]);
            if (sound == null)
            {

                // A missing sound config is logged and skipped, so the rest of the sounds still
                // load.
                LogListener.LogError("创建人物声效出错,缺少配置相关配置文件.idx=" + origin.Sound[index]);
                continue;
            }
            // Sounds are grouped by Type. PlayAnimationSound looks groups up by animation state
            // name, so a Type plays only if it matches a state name.
            if (!mAudioDictionary.ContainsKey(sound.Type))
            {
                mAudioDictionary.Add(sound.Type, new List<Sound>());
            }

            ///如果字典中不包含，则添加音效，否则输出错误.
            if (!mAudioDictionary[sound.Type].Contains(sound))
            {
                mAudioDictionary[sound.Type].Add(sound);
            }
            else
            {
                LogListener.LogError("重复的音效 Sound.Type = " + sound.Type + "  Sound.ResName = " + sound.ResName);
            }

        }
        ShowHerocQualityEffcet();
    }



    void AddEquipSkill(int[] equipmentList)
    {
        // A null or empty result leaves SkillList unchanged.
        List<Skill> skills = GameUtils.GetEquipSuitSkill(equipmentList);
        if (skills != null && skills.Count > 0)
        {
            for (int i = 0; i < skills.Count; i++)
            {
                if (!SkillList.Contains(skills[i]))
                    SkillList.Add(skills[i]);
            }
        }
    }

    public void ShowHerocQualityEffcet()
    {
        // Quality cast to int must be 3 or more. Every non-null effect object is then switched on.
        // Nothing here ever switches them off.
        if ((int)Quality >= 3 && this.EpicQualityEffect != null)
        {
            for (int i = 0; i < EpicQualityEffect.Length; i++)
            {
                if (EpicQualityEffect[i] != null)
                {
                    EpicQualityEffect[i].SetActive(true);
                }
            }
        }
    }

    public bool IsPlayingAnimation(Hero.AnimationName curr)
    {
        // Returns false when there is no Animator, so callers can use this overload before or
        // without one.
        if (mAnimator == null)
        {
            return false;
        }
        return IsPlayingAnimation(curr.ToString());
    }

    private bool IsPlayingAnimation(string key)
    {
        // Checks the current state on layer 0 only. An Animator paused with speed 0 counts as not
        // playing, which OnSpeedUpdateCallBack can cause.
        if (mAnimator.GetCurrentAnimatorStateInfo(0).IsName(key) && mAnimator.speed != 0)
        {
            return true;
        }
        return false;
    }
    public bool IsPlayAnimation(Hero.AnimationName nextAnimation)
    {
        // Returns true only when the next state on layer 0 has the given name and that name is
        // Dead. Any other animation always gives false.
        if (mAnimator.GetNextAnimatorStateInfo(0).IsName(nextAnimation.ToString()) && nextAnimation == WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.Dead)
        {
            return true;
        }
        return false;
    }

    // Skill 
    #region NorlmalSkill

    public WelbeDex.Classes.DataDesc.Serialize.Skill NorlmalSkill
    {
        get
        {
            return mNormalSkill;
        }
        set
        {
            mNormalSkill = value;
        }
    }

    #endregion

    #region 启动技能。

    /// <summary>
    /// 基础技能。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill BaseSkill
    {
        get
        {
            return mBaseSkill;
        }
        set
        {
            mBaseSkill = value;
        }
    }

    /// <summary>
    /// 绝技。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill UniqueSkill
    {
        get { return mUniqueSkill; }
        set { mUniqueSkill = value; }
    }
    /// <summary>
    /// 突刺。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill UltimateSkill
    {
        get { return mUltimateSkill; }
        set { mUltimateSkill = value; }
    }

    /// <summary>
    /// 队长技能。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill CampPassiveSkill
    {
        get { return mCampPassiveSkill; }
        set { mCampPassiveSkill = value; }
    }

    /// <summary>
    /// 职责被动技能。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill ProfessionPassiveSkill
    {
        get { return mProfessionPassiveSkill; }
        set { mProfessionPassiveSkill = value; }
    }

    /// <summary>
    /// 技能被动技能。
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.Skill RecePassiveSkill
    {
        get { return mRecePassiveSkill; }
        set { mRecePassiveSkill = value; }
    }

    /// <summary>
    /// 获取英雄祝福技能。
    /// </summary>
    public DataDesc.Serialize.SkillState GetBlessingSkill
    {
        get
        {
            // Checked afresh on every read. It walks SkillList in order and returns the first
            // passive state whose special effect is IgnoreHit, or null if there is none.
            for (int i = 0; i < SkillList.Count; i++)
            {
                ArrayList<DataDesc.Serialize.SkillState> state = SkillList[i].GetSkillState(DataDesc.Serialize.SkillState.TriggerType.Passive);
                if (state != null)
                {
                    for (int j = 0; j < state.Count; j++)
                    {
                        if ((state[j] as DataDesc.Serialize.SkillState).SkillSpecialEffect == DataDesc.Serialize.SkillState.SpecialEffect.IgnoreHit)
                        {
                            return state[j] as DataDesc.Serialize.SkillState;
                        }
                    }
                }
            }

            return null;
        }
    }

    #endregion 启动技能

    /// <summary>
    /// 按照攻击类型获取技能。
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<DataDesc.Serialize.Skill> GetSkillByTriggerType(DataDesc.Serialize.SkillState.TriggerType type)
    {
        List<DataDesc.Serialize.Skill> skillList = new List<DataDesc.Serialize.Skill>(); ;
        for (int i = 0; i < this.SkillList.Count; i++)
        {
            // A skill is included whenever GetSkillState returns a non-null list, even an empty
            // one. The result keeps SkillList order.
            ArrayList<DataDesc.Serialize.SkillState> state = SkillList[i].GetSkillState(type);

            if (state != null)
            {
                skillList.Add(this.SkillList[i]);
            }
        }

        return skillList;
    }

    /// <summary>
    /// 按照攻击类型获取被动技能。
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<DataDesc.Serialize.Skill> GetPassiveSkillByTriggerType(DataDesc.Serialize.SkillState.TriggerType type)
    {
        List<DataDesc.Serialize.Skill> skillList = new List<DataDesc.Serialize.Skill>(); ;
        for (int i = 0; i < this.SkillList.Count; i++)
        {
            // Works like GetSkillByTriggerType, but only the three passive skill types are
            // considered.
            if (SkillList[i].Type == DataDesc.Serialize.Skill.SkillType.CampPassiveSkill || SkillList[i].Type == DataDesc.Serialize.Skill.SkillType.ProfessionPassiveSkill || SkillList[i].Type == DataDesc.Serialize.Skill.SkillType.ReceivePassiveSkill)
            {
                ArrayList<DataDesc.Serialize.SkillState> state = SkillList[i].GetSkillState(type);

                if (state != null)
                {
                    skillList.Add(this.SkillList[i]);
                }
            }
        }

        return skillList;
    }

    public void AnimationPlay(Hero.AnimationName aname, Hero.AnimationName next, bool playsound = true)
    {
        // Both names are recorded before the early return, so they change even when the call plays
        // nothing.
        NextAnimation = next;
        CurrentAnimation = aname;
        // Only Idle is skipped while it is already playing. Any other name is passed to Play
        // again.
        if (this.IsPlayingAnimation(aname) && aname == Hero.AnimationName.Idle)
        {
            return;
        }

        AnimatorStateInfo info = animator.GetNextAnimatorStateInfo(0);

        animator.Play(aname.ToString());

        if (playsound)
        {
            // The sound group is looked up by the same state name that was played.
            this.PlayAnimationSound(aname.ToString());
        }
    }

    public void AnimationPlay(Hero.AnimationName aname, bool playsound = true)
    {
        // This overload leaves NextAnimation as it was.
        this.CurrentAnimation = aname;

        if (this.IsPlayingAnimation(aname) && aname == Hero.AnimationName.Idle)
        {
            return;
        }

        AnimatorStateInfo info = this.animator.GetNextAnimatorStateInfo(0);

        this.animator.Play(aname.ToString());

        if (playsound)
        {
            this.PlayAnimationSound(aname.ToString());
        }
    }

    public void AnimationPlay(string key, bool playsound = true)
    {
        // This overload neither records CurrentAnimation nor checks for a missing Animator.
        if (this.IsPlayingAnimation(key))
        {
            if (key == Hero.AnimationName.Idle.ToString())
            {
                return;
            }
        }

        AnimatorStateInfo info = this.animator.GetNextAnimatorStateInfo(0);

        this.animator.Play(key);

        if (playsound)
        {
            this.PlayAnimationSound(key);
        }
    }

    /// <summary>
    /// 播放Hit音效。
    /// </summary>
    /// <param name="key"></param>
    private void PlayAnimationSound(string key)
    {
        List<Sound> slist = null;

        // A missing, null or empty group plays nothing.
        if (mAudioDictionary.TryGetValue(key, out slist) && slist != null && slist.Count > 0)
        {
            if (key.Equals(Hero.AnimationName.Idle.ToString()))
            {
                // Switching to Idle stops the current voice before a new Idle sound starts.
                LocalAppSetting.Instance.StopVoice();
            }

            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to Count - 1.
            Sound sound = slist[UnityEngine.Random.Range(0, slist.Count)];

            LocalAppSetting.Instance.PlayVoice(sound.Bundle, sound.ResName);
        }
    }

    #region Animation Event


    /// <summary>
    /// 进攻的时候造成伤害的事件。
    /// </summary>
    public void OnHitDamageEvent()
    {
        // Clip events added by SetAnimationEvent call this. The hit trigger fires for the
        // controller's current skill only when the controller is a HeroController.
        if (mHeroController != null && mHeroController is HeroController)
        {
            mHeroController.OnSkillTrigger(mHeroController.CurrentSkill, DataDesc.Serialize.SkillState.TriggerType.Hit, null);
        }
    }

    /// <summary>
    /// 改变动画速度的事件。
    /// </summary>
    /// <param name="value"></param>
    public void OnSpeedUpdateCallBack(float value)
    {
        // A legacy Animation component takes priority and changes only the CurrentAnimation
        // state's speed. Otherwise the whole Animator is changed, and a speed of 0 makes
        // IsPlayingAnimation report false.
        Animation legacyAnimation = GetComponent<Animation>();
        if (legacyAnimation != null)
        {
            legacyAnimation[CurrentAnimation.ToString()].speed = value;
        }
        else if (mAnimator != null)
        {
            mAnimator.speed = value;
        }
    }

    /// <summary>
    /// 激活技能特效的动画事件。
    /// </summary>
    /// <param name="name">特效名称。</param>
    public void OnSkillEffectActivation(string name)
    {
        // The name comes from the clip event's string parameter. The effect config is fetched once
        // and spawned for each current skill target. A config that cannot be found reaches
        // OnEffectActivation as null, which returns there.
        if (!string.IsNullOrEmpty(name) && mHeroController != null && mHeroController.CurrentSkill != null)
        {
            WelbeDex.Classes.DataDesc.Serialize.Effect effect = DataDesc.Serialize.Effect.EffectFetcher.GetEffectCopy(name);

            for (int i = 0; i < mHeroController.SkillTarget.Count; i++)
            {
                OnEffectActivation(this.mHeroController, this.mHeroController.SkillTarget[i], effect);
            }
        }
    }

    /// <summary>
    /// 手写技能触发函数。
    /// </summary>
    /// <param name="spellcaster">施放技能者。</param>
    /// <param name="hitController">受击者。</param>
    /// <param name="effect"></param>
    public void OnEffectActivation(Controller spellcaster, Controller hitController, DataDesc.Serialize.Effect effect, SpecialState ss = null)
    {
        if (effect == null)
        {
            return;
        }

        // Only one shield effect is kept per caster. While ShiedEffect is set, the call returns
        // before spawning or playing the effect's sound.
        if (effect.AssetsName == "fx_hpshield" && spellcaster.ShiedEffect != null)
        {
            return;
        }

        ParticleController particle = null;
        GameObject effectObj = null;
        // The spawn anchor is looked up on the caster's sprite even when SpawnAnchor is None. In
        // that case it is only used if the target branch is taken.
        TSprite.AnchorBody spawnAnchor = spellcaster.Sprite.GetSpawnAnchorTransform(effect.SpawnAnchor); //获取引用点
        // A spawn anchor places the effect on the caster. Otherwise an extinct anchor places it on
        // the target. With neither anchor, only the sound below can play.
        if (effect.SpawnAnchor != DataDesc.Serialize.Hero.BodyMask.None)
        {
            if (spawnAnchor.AnchorPoint != null)
            {
                // ParentDependencies makes the effect follow the anchor. Otherwise it is parented
                // under the caster's BattleRes.
                Transform parent = (effect.ParentDependencies) ? spawnAnchor.AnchorPoint : spellcaster.BattleRes.transform;

                // Spawning is asynchronous, so the callback may run after this method returns.
                // effectObj and particle are only assigned inside it.
                AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>(effect.BundleName, effect.AssetsName, parent, delegate (GameObject go)
                {
                    effectObj = go;
                    if (effectObj == null)
                    {
                        LogListener.LogError("创建" + this.Name + "技能特效出错,没有读取到特效Bundle[" + effect.AssetsName + "]");
                        return;
                    }
                    if (spawnAnchor.AnchorPoint != null && spellcaster != null && spellcaster.transform != null)
                    {
                        effectObj.transform.position = spawnAnchor.AnchorPoint.position;
                        effectObj.transform.rotation = spellcaster.transform.rotation;
                    }
                    particle = effectObj.AddComponent<ParticleController>();
                    // The particle controller is told to destroy the effect after its LifeTime.
                    particle.Destroy(effect.LifeTime);

                    if (ss != null)
                    {
                        // Hands the spawned object to the special state when one was passed in.
                        ss.SkillObject = go;
                    }


                    if (effect.ExtinctAnchor != DataDesc.Serialize.Hero.BodyMask.None)
                    {
                        var hitSpawnAnchor = hitController.Sprite.GetSpawnAnchorTransform(effect.ExtinctAnchor);//获取命中点
                        // With both anchors set, the particle controller is given the caster
                        // anchor, the target anchor and the lifetime.
                        particle.Attack(spawnAnchor, hitSpawnAnchor, effect.LifeTime);
                    }

                    if (effect.AssetsName == "fx_hpshield")
                    {
                        // Storing the object in ShiedEffect is what the shield check at the top of
                        // this method reads.
                        effectObj.name = spellcaster.name + "_" + "fx_hpshield";
                        spellcaster.ShiedEffect = effectObj;
                    }


                });
            }

        }
        else if (effect.ExtinctAnchor != DataDesc.Serialize.Hero.BodyMask.None && hitController.Sprite != null)
        {
            TSprite.AnchorBody extinctAnchor = hitController.Sprite.GetSpawnAnchorTransform(effect.ExtinctAnchor); //获取命中点
            if (extinctAnchor.AnchorPoint != null)
            {
                // Same parent rule as the caster branch, but using the target's anchor or
                // BattleRes.
                Transform parent = (effect.ParentDependencies) ? extinctAnchor.AnchorPoint : hitController.BattleRes.transform;

                AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>(effect.BundleName, effect.AssetsName, parent, delegate (GameObject go)
                {
                    effectObj = go;
                    if (effectObj == null || effectObj.transform == null)
                    {
                        LogListener.LogError("创建" + this.Name + "技能特效出错,没有读取到特效Bundle[" + effect.AssetsName + "]");
                        return;
                    }
                    if (extinctAnchor.AnchorPoint != null && hitController != null && hitController.transform != null)
                    {
                        effectObj.transform.position = extinctAnchor.AnchorPoint.position;
                        effectObj.transform.rotation = hitController.transform.rotation;
                    }

                    particle = effectObj.AddComponent<ParticleController>();
                    particle.Destroy(effect.LifeTime);

                    if (ss != null)
                    {
                        ss.SkillObject = go;
                    }

                    if (effect.AssetsName == "fx_hpshield")
                    {
                        effectObj.name = spellcaster.name + "_" + "fx_hpshield";
                        spellcaster.ShiedEffect = effectObj;
                    }


                });
            }
        }

        // An AudioClipIdx of zero skips the sound. Otherwise the sound starts at once, without
        // waiting for the asynchronous spawn.
        if (effect.AudioClipIdx != 0)
        {
            WelbeDex.Classes.DataDesc.Serialize.Sound config = WelbeDex.Classes.DataDesc.Serialize.Sound.SoundFetcher.GetSoundCopy(effect.AudioClipIdx);
            if (config != null)
            {
                SoundBridge.Instance.PlayAudioClip(config.Bundle, config.ResName, false);
            }
        }
    }

    #endregion



    public void SetLayer(int layer)
    {
        // Each body part object that is set gets the layer. Setting GameObject.layer does not
        // change the layer of that object's children.
        if (SpriteBody != null)
        {
            SpriteBody.layer = layer;
        }

        if (WeaponBody != null)
        {
            WeaponBody.layer = layer;
        }

        if (HairBody != null)
        {
            HairBody.layer = layer;
        }

        if (FaceBody != null)
        {
            FaceBody.layer = layer;
        }

        if (WeaponLeft != null)
        {
            WeaponLeft.layer = layer;
        }

        if (WeaponRight != null)
        {
            WeaponRight.layer = layer;
        }
    }

    void OnDestroy()
    {
        // Clears the sound table when the object is destroyed.
        if (mAudioDictionary != null)
        {
            mAudioDictionary.Clear();
            mAudioDictionary = null;
        }
    }

    /// <summary>
    /// Unity calls this in the editor only while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (SpriteBody == null)
        {
            return;
        }

        var skinMesh = SpriteBody.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        var size = skinMesh.bounds.size;
        var sc = transform.lossyScale;
        var center = new Vector3(0, size.y * sc.y * 0.5f, 0);
        var point = transform.position + center;

        for (int i = 0; i < AnchorTemplate.Length; i++)
        {
            if (AnchorTemplate[i].AnchorType != WelbeDex.Classes.DataDesc.Serialize.Hero.BodyMask.None && AnchorTemplate[i].AnchorPoint != null)
            {
                // Draws a yellow sphere of radius 0.1 at each anchor that has both a type other
                // than None and a transform.
                Gizmos.color = UnityEngine.Color.yellow;
                Gizmos.DrawSphere(AnchorTemplate[i].AnchorPoint.position, 0.1f);
            }
        }
    }

    AnchorBody GetSpawnAnchorTransform(WelbeDex.Classes.DataDesc.Serialize.Hero.BodyMask mask)
    {
        // If nothing matches, the default struct is returned with a null AnchorPoint, which
        // OnEffectActivation checks before spawning.
        AnchorBody transform = new AnchorBody();

        for (int t = 0; t < AnchorTemplate.Length; t++)
        {
            // Origin is never taken from the template. For an Origin mask this branch is always
            // false, so the else branch runs on the first entry.
            if (AnchorTemplate[t].AnchorType == mask && AnchorTemplate[t].AnchorPoint != null && AnchorTemplate[t].AnchorType != DataDesc.Serialize.Hero.BodyMask.Origin)
            {
                transform = AnchorTemplate[t];
                break;
            }
            else if (mask == DataDesc.Serialize.Hero.BodyMask.Origin)
            {
                // A temporary object is placed at this team's BattleData.TeamBuff position and
                // destroyed after 0.5 seconds. An effect parented to it is destroyed along with
                // it. An empty AnchorTemplate returns the default instead. This path needs the
                // controller to be set.
                GameObject origin = new GameObject("GetSpawnAnchorTransform");
                origin.transform.position = BattleData.TeamBuff[mHeroController.TeamIdx];
                transform.AnchorType = DataDesc.Serialize.Hero.BodyMask.Origin;
                transform.AnchorPoint = origin.transform;
                GameObject.Destroy(origin, 0.5f);
                break;
            }
        }
        return transform;
    }

    void SetAnimationEvent(Hero hero)
    {
        // Each row of OnHitDamageTimeServ maps to one clip. Row 0 goes to Attack1, 1 to Attack2, 2
        // to Attack3 and 3 to ProSkill, and later rows are ignored. Example: [[0.3, 0.6], [0.4]]
        // adds hit events at 0.3 and 0.6 to Attack1 and at 0.4 to Attack2.
        for (int key = 0; key < hero.OnHitDamageTimeServ.GetLength(0); key++)
        {
            foreach (AnimationClip clip in mAnimator.runtimeAnimatorController.animationClips)
            {

                if (key == 0 && !clip.name.Equals(Hero.AnimationName.Attack1.ToString()))
                {
                    continue;
                }

                if (key == 1 && !clip.name.Equals(Hero.AnimationName.Attack2.ToString()))
                {
                    continue;
                }

                if (key == 2 && !clip.name.Equals(Hero.AnimationName.Attack3.ToString()))
                {
                    continue;
                }
                if (key == 3 && !clip.name.Equals(Hero.AnimationName.ProSkill.ToString()))
                {
                    continue;
                }

                if (key > 3)
                {
                    continue;
                }


                //加入伤害事件
                for (int i = 0; i < hero.OnHitDamageTimeServ[key].Length; i++)
                {
                    // Clips come from the runtime controller and can be shared by other sprites,
                    // so a clip may already carry these events. The check stops a second copy from
                    // being added.
                    if (!CheckIfContainEvents(clip.events, "OnHitDamageEvent", hero.OnHitDamageTimeServ[key][i]))
                    {
                        AnimationEvent e = new AnimationEvent();
                        e.time = hero.OnHitDamageTimeServ[key][i];
                        e.functionName = "OnHitDamageEvent";
                        clip.AddEvent(e);
                    }

                }

                //加入技能事件
                if (key < hero.OnSkillEffectTimeServ.GetLength(0))
                {
                    for (int i = 0; i < hero.OnSkillEffectTimeServ[key].Length; i++)
                    {
                        if (!CheckIfContainEvents(clip.events, "OnSkillEffectActivation", hero.OnSkillEffectTimeServ[key][i]))
                        {
                            AnimationEvent e = new AnimationEvent();
                            e.time = hero.OnSkillEffectTimeServ[key][i];
                            e.functionName = "OnSkillEffectActivation";
                            // The event's effect name comes from the matching [key][i] parameter.
                            // If the parameter arrays are shorter, the mismatch is logged and the
                            // event is still added without a name, so it fires with no effect
                            // name.
                            if (key < hero.OnSkillEffectParameter.GetLength(0) && i < hero.OnSkillEffectParameter[key].Length)
                            {
                                e.stringParameter = hero.OnSkillEffectParameter[key][i];
                            }
                            else
                            {
                                LogListener.LogError(hero.Name + "  OnSkillEffectTimeServ长度和OnSkillEffectParameter长度不一致，检查配置！");
                            }
                            clip.AddEvent(e);
                        }
                    }
                }

                // Only the first clip whose name matches gets the events for this row.
                break;
            }
        }
    }

    //判断是否已经存在时间点动画事件
    bool CheckIfContainEvents(AnimationEvent[] events, string eventname, float time)
    {
        // Times must be exactly equal to count as a match. For example, 0.3 and 0.30001 count as
        // two different events.
        for (int i = 0; i < events.Length; i++)
        {
            if (events[i].functionName.Equals(eventname))
            {
                if (events[i].time.Equals(time))
                {
                    return true;
                }
            }
        }
        return false;
    }
    #region GetSkillByIdx

    public Controller HeroController
    {
        // The getter casts to HeroController. A controller of another type throws
        // InvalidCastException there, while null passes through. The setter accepts any
        // Controller.
        get { return (HeroController)mHeroController; }
        set { mHeroController = value; }
    }


    public WelbeDex.Classes.DataDesc.Serialize.Skill GetSkillByIdx(int idx)
    {
        // This is a linear search that returns the first skill with the given Idx, or null if none
        // matches.
        for (int i = 0; i < SkillList.Count; i++)
        {
            if (SkillList[i].Idx == idx)
            {
                return SkillList[i];
            }
        }
        return null;
    }
    #endregion

}
