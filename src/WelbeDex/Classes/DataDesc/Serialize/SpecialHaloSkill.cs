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
        }
        public static class SpecialHaloSkillFetcher
        {
            public static object GetSpecialHaloSkillCopy()
            {
            }
        }

        public SkillState.ObjectiveType ObjectiveType;
        public SpecialHalo[] SpecialHaloList;
    }
}
