using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Loading
    {
        /// <summary>Reads the Loading table.</summary>
        public static class LoadingFetcher
        {
            /// <summary>The loading screen of a map, or null.</summary>
            public static Loading GetLoadingCopy(string mapName)
            {
                Loading row = ConfigDatabase.Instance.GetList<Loading>().Find(l => l.LoadingName == mapName);
                return row == null ? null : (Loading)row.MemberwiseClone();
            }
        }

        public string[] LoadingBarrage;
        public string[] LoadingBarrageBorder;
        public int[] LoadingBarrageSize;
        public string[] LoadingDescription;
        public string LoadingName;
    }
}
