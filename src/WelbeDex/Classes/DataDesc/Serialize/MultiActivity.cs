using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class MultiActivity
    {
        /// <summary>Reads the activity tables (PVP, EndlessTowerActivity, BossActivity).</summary>
        public static class MultiActivityFetcher
        {
            /// <summary>A copy of the activity idx (arena level, tower floor or boss), or null.</summary>
            public static MultiActivity GetMultiActivityCopy(int idx)
            {
                MultiActivity row = (MultiActivity)ConfigDatabase.Instance.Get<PVP>(idx)
                    ?? (MultiActivity)ConfigDatabase.Instance.Get<EndlessTowerActivity>(idx)
                    ?? ConfigDatabase.Instance.Get<BossActivity>(idx);
                return row == null ? null : (MultiActivity)row.MemberwiseClone();
            }

            /// <summary>A copy of the activity idx as T (PVP, EndlessTowerActivity, BossActivity), or null if it is none or not a T.</summary>
            public static T GetMultiActivityCopy<T>(int idx) where T : MultiActivity
            {
                return GetMultiActivityCopy(idx) as T;
            }

            /// <summary>A copy of the arena row of the given level, or null.</summary>
            public static PVP GetPVPCopyByLevel(PVP.PvpLevel level)
            {
                foreach (PVP pvp in ConfigDatabase.Instance.GetList<PVP>())
                {
                    if (pvp.PVPLevel == level) return (PVP)pvp.MemberwiseClone();
                }
                return null;
            }

            /// <summary>Number of floors of the endless tower.</summary>
            public static int EndlessTowerActivityCount
            {
                get { return ConfigDatabase.Instance.GetList<EndlessTowerActivity>().Count; }
            }
        }
        public enum Type
        {
            Goblin,
            Seal,
        }

        public int Maxmember;
        public string Name;
        public int Idx;
    }
}
