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
            GOLD,
            GOLD_DROP,
        }

        public SEvent Type;
    }
}
