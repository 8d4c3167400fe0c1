using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Skill
    {
        /// <summary>Reads the Skill table.</summary>
        public static class SkillFetcher
        {
            /// <summary>A copy of the skill idx with its states filled in, or null.</summary>
            public static Skill GetSkillCopy(int idx)
            {
                Skill row = ConfigDatabase.Instance.Get<Skill>(idx);
                if (row == null) return null;
                Skill skill = (Skill)row.MemberwiseClone();
                skill.DamageSkillState = new List<SkillState>();
                if (skill.SkillStateIdx != null)
                {
                    foreach (int stateIdx in skill.SkillStateIdx)
                    {
                        SkillState state = ConfigDatabase.Instance.Get<SkillState>(stateIdx);
                        if (state != null) skill.DamageSkillState.Add(state);
                    }
                }
                skill.FirstDamageSkillState = skill.DamageSkillState.Count > 0 ? skill.DamageSkillState[0] : null;
                return skill;
            }
        }
        public enum SkillPreCondition
        {
            BattleOpening,
            SHC_OnHeroDie,
        }
        public enum SkillType
        {
            None,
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
        public SkillState.SpecialEffect DamageEffect;
        public List<SkillState> DamageSkillState;
        public string Description;
        public SkillState FirstDamageSkillState;
        public string Icon;
        public int Idx;
        public string Name;
        public SkillPreCondition PreCodition;
        public string SceneName;
        public long SkillCD;
        public string Talk;
        public SkillType Type;
        public string UniqueSkillCamera;
        public int[] UnlockSkillType;

        /// <summary>
        /// The states of this skill that fire on the given trigger, in order; null when none does
        /// (the callers read null as "the skill has no such trigger").
        /// </summary>
        public ArrayList<SkillState> GetSkillState(SkillState.TriggerType trigger)
        {
            if (DamageSkillState == null) return null;
            ArrayList<SkillState> states = new ArrayList<SkillState>();
            foreach (SkillState state in DamageSkillState)
            {
                if (state.Trigger == trigger) states.Add(state);
            }
            return states.Count > 0 ? states : null;
        }
        public int[] SkillStateIdx;
    }
}
