using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class TrapEvent : BaseEvent
    {
        public enum TEType
        {
            FROZEN,
            Frozen,
            IFRIT,
            Lurker,
            TET_LurKerTrap,
            TET_RangeArea,
            TET_Trap,
        }

        public TEType Type;
    }
}
