using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Hero : DescObject
    {
        public enum AnimationName
        {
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
            Idle,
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
        }
        public enum BodyMask
        {
            BODY,
            BODY_MASK_HEART,
            Body,
            Foot,
            Head,
            None,
            Origin,
            ROLE_HEAD,
            Waist,
            eBoneHead,
            head,
        }
        public static class HeroFetcher
        {
            public static object GetHeroCopy()
            {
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
            A,
            B,
            Epic,
            Excellent,
            N,
            Normal,
            R,
            Rare,
            S,
            SR,
            SS,
            SSR,
            Senior_Epic,
            Senior_Legend_Epic,
            UR,
            nh,
            nha,
            ssr,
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
        public enum State
        {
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
            Idel,
            Idle,
            MakingLib,
            None,
            Normal,
            PVE,
            Potency,
            Recruit,
            Replaything,
            Research,
            SendToArena,
            SendToEscort,
            Smithing,
            Training,
        }

        public int[] AIBehaviour;
        public string BackgroundInfo;
        public string Describe;
        public int[] DialogueIdx;
        public string DispTitle;
        public int[] EquipmentList; // members: CopyTo
        public int EventTipIdx;
        public float Exp;
        public float[] ExpCoefficient;
        public int FightingPoint;
        public int FragmentAmount; // members: CompareTo
        public int FragmentIdx;
        public Race HRace;
        public RaceProfession HRaceProfession;
        public Series HSeries;
        public Rarity HeroRarity;
        public State HeroState;
        public int Hp;
        public float[] HpCoefficient;
        public string Icon;
        public int Level; // members: CompareTo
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
        public int _Idx;

        public void CalculatedProperties(int p0)
        {
            // TODO sigs: ?null /  / Equipment[]
        }

        public void Init()
        {
            // TODO sigs: 
        }
    }
}
