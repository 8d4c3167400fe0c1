using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class StrongpointEvent : BaseEvent
    {
        public int[] GainScore;
        public long[] GainScoreTime;
        public int Level;
        public Hero[] OwnerHero;
        public long StartTime;
    }
}
