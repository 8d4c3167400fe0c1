using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class ShootBatEventFoster : EventFoster
    {
        public int[] ArrowCount;
        public int[][] BatAmount;
        public int[][] BatApear;
        public int[] BatEffect;
        public int[] BatLife;
        public int[][] BatProportion;
        public int[][] BatSpeed;
        public int[] Cost;
        public int[] EscapeLife;
    }
}
