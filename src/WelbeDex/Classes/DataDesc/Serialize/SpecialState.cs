using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SpecialState
    {
        public SkillState Attribute; // members: AssetName Coefficient TriggerProbality
        public int LifeTime;
        public Skill Skill;
        public int SkillObject; // GUESS
        public Controller SpellCaster; // members: Sprite
        public SkillState.SpecialEffect Type;

        public void Destroy()
        {
            // TODO sigs: 
        }
    }
}
