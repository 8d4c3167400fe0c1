using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class TrapEvent : BaseEvent
    {
        public enum TEType
        {
            FROZEN,
            IFRIT,
            Lurker,
            TET_LurKerTrap,
            TET_RangeArea,
            TET_Trap,
            // Other spellings of the same values.
            Frozen = FROZEN,
        }

        public TEType Type;
    }
}
