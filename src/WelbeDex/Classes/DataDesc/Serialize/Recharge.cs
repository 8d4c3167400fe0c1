using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Recharge
    {
        public static class RechargeFether
        {
            public static object GetAllRecharges()
            {
            }
        }

        public int Idx;
        public int StoreIdx; // GUESS
    }
}
