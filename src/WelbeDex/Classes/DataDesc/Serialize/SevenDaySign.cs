using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SevenDaySign
    {
        public static class SevenDaySignFetcher
        {
            public static object GetSevenDaySignRange()
            {
            }
        }

        public int ChestIdx;
    }
}
