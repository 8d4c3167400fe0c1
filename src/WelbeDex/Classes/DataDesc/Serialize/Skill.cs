using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Skill
    {
        /// <summary>Reads the Skill table.</summary>
        public static class SkillFetcher
        {
            /// <summary>
            /// A copy of the skill idx with copies of its states filled in (a fight spends each
            /// state's own MaxCount, Controller), or null.
            /// </summary>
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
                        if (state == null) continue;
                        SkillState copy = new SkillState();
                        ConfigDatabase.CopyFields(state, copy);
                        skill.DamageSkillState.Add(copy);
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
        /// <summary>
        /// A hero's skills in SkillId order are its base attack and its three cards, and the code takes
        /// the number as the position (UI_SkillCardGroupManager_Logic: SkillList[(int)SkillType.Normal],
        /// [(int)Unique], [(int)Super]; UI_HeroLvUp_Logic: the three cards from SkillCard1; PVEApp's
        /// guide steps cast 1 to a normal card), so Base 0, Normal 1, Unique 2, Super 3. The third card
        /// also goes by Finally (TSprite files it as the ultimate) and Ultimate (PVEApp checks it so).
        /// </summary>
        public enum SkillType
        {
            Base = 0,
            Normal = 1,
            Unique = 2,
            Super = 3,
            None,
            ATTACK,
            Active1,
            Active2,
            Awakened,
            Buff,
            CHALLENGE,
            CampPassiveSkill,
            Coat,
            DEFENCE,
            Debuff,
            Die,
            Enter,
            FIND,
            GroupSkill,
            HeroSkill,
            Magic,
            Master,
            Passive,
            PassiveAtk,
            PassiveDef,
            PassiveHp,
            ProfessionPassiveSkill,
            ReceivePassiveSkill,
            TEAM,
            // Other names of the same kinds.
            Finally = Super,
            Ultimate = Super,
            SkillCard1 = Normal,
            SkillCard2 = Unique,
            SkillCard3 = Super,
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
