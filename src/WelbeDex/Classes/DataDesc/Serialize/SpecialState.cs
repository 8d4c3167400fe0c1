using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SpecialState
    {
        public SkillState Attribute;
        public int LifeTime;
        public Skill Skill;
        public UnityEngine.GameObject SkillObject;
        public Controller SpellCaster;
        public SkillState.SpecialEffect Type;

        public SpecialState(Controller spellCaster, Skill skill, SkillState attribute, SkillState.SpecialEffect type, int lifeTime)
        {
            SpellCaster = spellCaster;
            Skill = skill;
            Attribute = attribute;
            Type = type;
            LifeTime = lifeTime;
        }

        /// <summary>Ends the state: its effect object, if any, is removed.</summary>
        public void Destroy()
        {
            if (SkillObject != null)
            {
                UnityEngine.Object.Destroy(SkillObject);
                SkillObject = null;
            }
            LifeTime = 0;
        }
    }
}
