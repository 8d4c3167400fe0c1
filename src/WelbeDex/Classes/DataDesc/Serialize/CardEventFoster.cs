using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class CardEventFoster : EventFoster
    {
        public int[] Cost;
        public int[] CrowCount;
        public int[] FunctionCard;
        public int[][] FunctionCardProportion;
        public int[] JokerCard;
        public int[][] ShuffleCount;
        public int[][] ShuffleRate;
        public int[][] WinLosePoint;
    }
}
