using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class ShootBatEventFoster : EventFoster
    {
        public int[] ArrowCount;
        public int[][] BatAmount;
        public int[] BatApear; // GUESS
        public int[] BatEffect;
        public int[] BatLife;
        public int[] BatProportion; // GUESS
        public int[][] BatSpeed;
        public int[] Cost;
        public int[] EscapeLife;
        public float NextExp;
    }
}
