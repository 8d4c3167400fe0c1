using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Skill
    {
        public static class SkillFetcher
        {
            public static object GetSkillCopy()
            {
            }
        }
        public enum SkillPreCondition
        {
            BattleOpening,
            SHC_OnHeroDie,
        }
        public enum SkillType
        {
            ATTACK,
            Active1,
            Active2,
            Awakened,
            Base,
            Buff,
            CHALLENGE,
            CampPassiveSkill,
            Coat,
            DEFENCE,
            Debuff,
            Die,
            Enter,
            FIND,
            Finally,
            GroupSkill,
            HeroSkill,
            Magic,
            Master,
            Normal,
            Passive,
            PassiveAtk,
            PassiveDef,
            PassiveHp,
            ProfessionPassiveSkill,
            ReceivePassiveSkill,
            SkillCard1,
            SkillCard2,
            SkillCard3,
            Super,
            TEAM,
            Ultimate,
            Unique,
        }
        public enum UnlockType
        {
            Advance,
        }

        public int Ap;
        public float AttackRange;
        public long CastCDTime;
        public float[] Combo;
        public string DamageEffect;
        public List<SkillState[]> DamageSkillState;
        public string Description;
        public SkillState FirstDamageSkillState; // members: OType Team
        public string Icon;
        public int Idx;
        public string Name;
        public SkillPreCondition PreCodition;
        public int SceneName;
        public long SkillCD;
        public string Talk;
        public SkillType Type;
        public string UniqueSkillCamera;
        public int[] UnlockSkillType;

        public ArrayList GetSkillState(int p0)
        {
            // TODO sigs: ?SkillState.TriggerType.BeforeStartCombat / ?SkillTriggerType.USER_INITIATIVE_USE / ?DataDesc.Serialize.SkillState.TriggerType.Passive / ?type / ?SkillState.TriggerType.TT_DeathTrigger / ?SkillState.T
        }
    }
}
