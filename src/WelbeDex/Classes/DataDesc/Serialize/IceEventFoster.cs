using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class IceEventFoster : EventFoster
    {
        public int[][] DoubleHit;
        public long DurationTime;
        public int IceCount;
        public int IceValue;
    }
}
