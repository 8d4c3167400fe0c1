using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SpecialHaloSkill
    {
        public enum SpecialHalo
        {
            AttackPersent_Corps,
            AttackPersent_Week,
            DefanceAbsorb_Corps,
            DefanceAbsorb_Week,
            GuildHPSkill,
            GuildMagicAttackSkill,
            GuildMagicDefenceSkill,
            GuildPhysicsAttackSkill,
            GuildPhysicsDefenceSkill,
            ISHP,
            MagAttack,
            MagDef,
            MagiATK,
            MagiDEF,
            None,
            PhyAttack,
            PhyDef,
            PhysATK,
            PhysDEF,
            TotalHealthPersent,
            ATK,
            COST,
            DEF,
            FREQUENCY,
            HEAL,
            INIT_AP,
            INT,
            RES,
            VIT,
        }
        /// <summary>Reads the SpecialHaloSkill table.</summary>
        public static class SpecialHaloSkillFetcher
        {
            public static SpecialHaloSkill GetSpecialHaloSkillCopy(int idx)
            {
                SpecialHaloSkill row = ConfigDatabase.Instance.Get<SpecialHaloSkill>(idx);
                return row == null ? null : (SpecialHaloSkill)row.MemberwiseClone();
            }
        }

        /// <summary>Key of the row in the SpecialHaloSkill table.</summary>
        public int Idx;
        public SkillState.ObjectiveType ObjectiveType;
        public Dictionary<SpecialHalo, float> SpecialHaloList;
        public string Description;
        public string Icon;
    }
}
