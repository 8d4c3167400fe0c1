using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Heirloom : Goods
    {
        public enum Type
        {
            Battle,
            Drain,
            Feats,
        }

        public string Description2;
        public string Description3;
        public Type HType;
        public int MaxCount;
        public string NextDescription;
        public int Parameter;
        public int SkillIdx;
    }
}
