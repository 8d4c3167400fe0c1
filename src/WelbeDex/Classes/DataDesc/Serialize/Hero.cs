using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Hero : DescObject
    {
        public enum AnimationName
        {
            Idle,
            AN_DIE,
            AN_HOLD,
            AN_HURT,
            AN_IDLE,
            AN_NONE,
            Attack,
            Attack1,
            Attack2,
            Attack3,
            CLOSE_ATTACK,
            Change_Form_Into_2,
            Dead,
            E_Idle,
            E_Walk,
            E_Wooohoo,
            FANF,
            FEIX,
            FIGHT_MATCH_WIN,
            Falldown,
            Fight_Rest,
            Fight_Stand,
            Fly,
            Frozen,
            Hit,
            IDLE,
            IDLE1,
            IdleHit,
            None,
            Normal,
            ProSkill,
            RUN,
            STAND,
            Stand,
            UniqueSkill,
            Victory,
            WARCRY,
            WIN,
            Win,
            action_1,
            attack,
            cheer,
            cute,
            die,
            dizzy,
            eBeAttack,
            eDie,
            eRun,
            eStand,
            eStop,
            fail,
            hurt,
            idle,
            look,
            magic_attack,
            normal_attack,
            revive,
            run,
            running,
            stand_loop,
            unique_attack,
            wait,
            walk,
            Fight01,
            attack_2,
            attack_4,
        }
        public enum BodyMask
        {
            None,
            BODY,
            BODY_MASK_HEART,
            Body,
            Foot,
            Head,
            Origin,
            ROLE_HEAD,
            Waist,
            eBoneHead,
            head,
            CameraLookAt,
        }
        /// <summary>Reads the Hero table.</summary>
        public static class HeroFetcher
        {
            /// <summary>A copy of the hero row idx with its skills filled in, or null.</summary>
            public static Hero GetHeroCopy(int idx)
            {
                Hero row = ConfigDatabase.Instance.Get<Hero>(idx);
                if (row == null) return null;
                Hero hero = (Hero)row.MemberwiseClone();
                if (hero.SkillId != null)
                {
                    hero.SkillList = new Skill[hero.SkillId.Length];
                    for (int i = 0; i < hero.SkillId.Length; i++)
                    {
                        hero.SkillList[i] = Skill.SkillFetcher.GetSkillCopy(hero.SkillId[i]);
                    }
                }
                return hero;
            }
        }
        public enum Profession
        {
            All,
            Archer,
            Assassin,
            Assist,
            Assistant,
            Assistant2,
            Attack,
            Auxiliary,
            Auxiliary2,
            Clergyman,
            DamageDealer,
            Dps,
            GodMagicalDefense,
            GodPhysicalDefense,
            Healer,
            Lancer,
            Mage,
            Magic,
            MagicSupport,
            Melee,
            Monk,
            Paladin,
            PhysicalSupport,
            Priest,
            Protector,
            Protector2,
            Rogue,
            Settlement,
            Shoot,
            Shooter,
            Sorceress,
            Striker,
            Striker2,
            Swordman,
            Tank,
            Warrior,
            刺客,
            学者,
            弓手,
            战士,
            游侠,
            物理攻击,
            物理辅助,
            物理防御,
            药师,
            魔法攻击,
            魔法辅助,
            魔法防御,
            Alchemist,
            Caster,
            Chemist,
            Counselor,
            Force,
            Masic,
            Ranger,
            Runecaster,
            Warlock,
        }
        public enum Race
        {
            Dwarf,
            Halfling,
            Human,
            Orc,
            Plant,
            Undead,
        }
        public enum RaceProfession
        {
            Aviator,
            Chaldean,
            Fighter,
            Illusionist,
            Knight,
            Marksman,
            Pastor,
            Summoner,
            Swordman,
            Troubadour,
        }
        public enum Rarity
        {
            N,
            R,
            SR,
            SSR,
            UR,
            A,
            B,
            Epic,
            Excellent,
            Normal,
            Rare,
            S,
            SS,
            Senior_Epic,
            Senior_Legend_Epic,
            nh,
            nha,
            Common,
            Famous,
            Uncommon,
            // Other spellings of the same values.
            ssr = SSR,
        }
        public enum Series
        {
            Adventure,
            Barbacan,
            Desert,
            Dungeon,
            Jungle,
            Ocean,
            Snowfield,
        }
        /// <summary>
        /// What a hero is busy with; Normal is free. The screens also call a free hero Idle (the
        /// hero page hides its busy tips for it) and Idel (only such a hero joins a kitchen or
        /// chapter-bot team), so those share Normal's value.
        /// </summary>
        public enum State
        {
            Normal,
            PVE,
            ChangeHero,
            Clean,
            Dispatching,
            Encourage,
            Escort,
            Expedition,
            IN_BOTTING,
            IN_COWARD,
            IN_EXERCISE,
            IN_GUILDBOTTING,
            IN_KITCHEN,
            IN_QUALITYUP,
            IN_TEAMTASK,
            IN_WALL,
            IN_WANTED,
            MakingLib,
            None,
            Potency,
            Recruit,
            Replaything,
            Research,
            SendToArena,
            SendToEscort,
            Smithing,
            Training,
            // Other names of the same values.
            Idle = Normal,
            Idel = Normal,
        }

        public int[] AIBehaviour;
        public string BackgroundInfo;
        public string Describe;
        public int[] DialogueIdx;
        public string DispTitle;
        public int[] EquipmentList;
        public int EventTipIdx;
        public int Exp;
        public float[] ExpCoefficient;
        public int FightingPoint;
        public int FragmentAmount;
        public int FragmentIdx;
        public Race HRace;
        public RaceProfession HRaceProfession;
        public Series HSeries;
        public Rarity HeroRarity;
        public State HeroState;
        public int Hp;
        public float[] HpCoefficient;
        public string Icon;
        public int Level;
        public int LuckHeros;
        public int MagicAtk;
        public float[] MagicAtkCoefficient;
        public float MagicDef;
        public float[] MagicDefCoefficient;
        public int MaxHp;
        public int MaxLevel;
        public float[][] OnHitDamageTimeServ;
        public string[][] OnSkillEffectParameter;
        public float[][] OnSkillEffectTimeServ;
        public int PhysicalAtk;
        public float[] PhysicalAtkCoefficient;
        public float PhysicalDef;
        public float[] PhysicalDefCoefficient;
        public string ProfessionalOrientatio;
        public string[] RaceDesc;
        public int[] RaceStatus;
        public int RecruitGold;
        public string ResName;
        public int[] SkillCardPool;
        public int[][] SkillCardPoolLimit;
        public int[] SkillId;
        public Skill[] SkillList;
        public int[] Sound;
        public DescObject.Quality SpriteQuality;
        public string[] Sticker;
        public int[] TalkGoods;
        public Profession Type;
        public int UpQualityGold;
        public int[] UpQualityGoods1;
        /// <summary>The hero's id (Idx), by the name CrusadeTaskUIController reads it.</summary>
        public int _Idx
        {
            get { return Idx; }
        }

        public Hero()
        {
        }

        /// <summary>A copy of other, field by field (arrays are shared).</summary>
        public Hero(Hero other)
        {
            ConfigDatabase.CopyFields(other, this);
        }

        private bool mBaseSaved;
        private int mBaseHp;
        private int mBasePhysicalAtk;
        private int mBaseMagicAtk;
        private float mBasePhysicalDef;
        private float mBaseMagicDef;

        /// <summary>
        /// Works out the hero's stats for its level: each stat is its level-1 value (its config
        /// row's) plus its growth coefficient for every level above 1, plus what the given
        /// equipment adds. The fighting point follows from the stats. A hero at full health (Hp
        /// at MaxHp, or a config copy not worked out yet) stays at full health, so Hp is the
        /// level's health that the hero pages show and a fight starts with; a wounded hero (a
        /// tower hero, a dungeon monster, its Hp set before) keeps its Hp.
        /// </summary>
        public void CalculatedProperties(Equipment[] equips = null)
        {
            if (!mBaseSaved)
            {
                Hero row = ConfigDatabase.Instance.Get<Hero>(Idx) ?? this;
                mBaseHp = row.Hp;
                mBasePhysicalAtk = row.PhysicalAtk;
                mBaseMagicAtk = row.MagicAtk;
                mBasePhysicalDef = row.PhysicalDef;
                mBaseMagicDef = row.MagicDef;
                mBaseSaved = true;
            }
            bool full = MaxHp > 0 ? Hp >= MaxHp : Hp == mBaseHp;
            int levels = Math.Max(0, Level - 1);
            float hp = mBaseHp + Growth(HpCoefficient) * levels;
            float pAtk = mBasePhysicalAtk + Growth(PhysicalAtkCoefficient) * levels;
            float mAtk = mBaseMagicAtk + Growth(MagicAtkCoefficient) * levels;
            float pDef = mBasePhysicalDef + Growth(PhysicalDefCoefficient) * levels;
            float mDef = mBaseMagicDef + Growth(MagicDefCoefficient) * levels;
            if (equips != null)
            {
                // Each kind raises the stat the equipment view names it by (UI_HeroEquip_Detail_View:
                // Atk physical attack, Def magic attack, HP health, "+N"; Atk_p physical and Def_p
                // magic defence, "+N%", percent points of the defences, which are fractions).
                foreach (Equipment equip in equips)
                {
                    if (equip == null) continue;
                    if (equip.AttrType != null && equip.AttrAmount != null)
                    {
                        for (int i = 0; i < equip.AttrType.Length && i < equip.AttrAmount.Length; i++)
                        {
                            AddAttr(equip.AttrType[i], equip.AttrAmount[i], ref hp, ref pAtk, ref mAtk, ref pDef, ref mDef);
                        }
                    }
                    if (equip.Affix != null && equip.Affix.AttrType != null && equip.Affix.AttrAmount != null)
                    {
                        for (int i = 0; i < equip.Affix.AttrType.Length && i < equip.Affix.AttrAmount.Length; i++)
                        {
                            AddAttr(equip.Affix.AttrType[i], equip.Affix.AttrAmount[i], ref hp, ref pAtk, ref mAtk, ref pDef, ref mDef);
                        }
                    }
                }
            }
            MaxHp = (int)Math.Round(hp);
            if (full) Hp = MaxHp;
            PhysicalAtk = (int)Math.Round(pAtk);
            MagicAtk = (int)Math.Round(mAtk);
            PhysicalDef = pDef;
            MagicDef = mDef;
            // Nothing in the code or data gives the fighting-point rule: a plain sum of the stats,
            // the defences (fractions, shown as percents) counted per percent point.
            FightingPoint = (int)Math.Round(MaxHp / 10f + PhysicalAtk + MagicAtk + (PhysicalDef + MagicDef) * 100f);
        }

        /// <summary>Stats for the current level without equipment, at full health.</summary>
        public void Init()
        {
            CalculatedProperties();
            Hp = MaxHp;
        }

        private static void AddAttr(Equipment.AttrTypes type, float amount, ref float hp, ref float pAtk, ref float mAtk, ref float pDef, ref float mDef)
        {
            switch (type)
            {
                case Equipment.AttrTypes.HP: hp += amount; break;
                case Equipment.AttrTypes.Atk: pAtk += amount; break;
                case Equipment.AttrTypes.Def: mAtk += amount; break;
                case Equipment.AttrTypes.Atk_p: pDef += amount / 100f; break;
                case Equipment.AttrTypes.Def_p: mDef += amount / 100f; break;
            }
        }

        private static float Growth(float[] coefficient)
        {
            return coefficient != null && coefficient.Length > 0 ? coefficient[0] : 0f;
        }
    }
}
