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
            TET_RangeArea,
            // Other spellings of the same values: the dungeon loader names the snowflake trap
            // FROZEN and the spike trap IFRIT (MultiDungeonsApp.LoadEvent), the dungeon's tips
            // Frozen and Lurker (UI_MultiDungeons_Logic), the adventure tips TET_Trap and
            // TET_LurKerTrap (UI_AdventureTips_Logic).
            Frozen = FROZEN,
            TET_Trap = FROZEN,
            Lurker = IFRIT,
            TET_LurKerTrap = IFRIT,
        }

        public TEType Type;
    }
}
