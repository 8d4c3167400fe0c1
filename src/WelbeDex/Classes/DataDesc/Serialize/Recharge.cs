using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Recharge
    {
        /// <summary>Reads the Recharge table.</summary>
        public static class RechargeFether
        {
            public static List<Recharge> GetAllRecharges()
            {
                return new List<Recharge>(ConfigDatabase.Instance.GetList<Recharge>());
            }

            public static Recharge GetRechargeCopy(int idx)
            {
                Recharge row = ConfigDatabase.Instance.Get<Recharge>(idx);
                return row == null ? null : (Recharge)row.MemberwiseClone();
            }
        }

        public int Idx;
        public int StoreIdx;
    }
}
