using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SmallEvent : BaseEvent
    {
        public enum SEvent
        {
            COIN,
            Gold,
            Vit,
            GOLD_DROP,
            // Other spellings of the same values.
            GOLD = Gold,
        }

        public SEvent Type;
    }
}
