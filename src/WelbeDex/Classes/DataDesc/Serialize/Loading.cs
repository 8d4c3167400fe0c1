using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Loading
    {
        /// <summary>Reads the Loading table.</summary>
        public static class LoadingFetcher
        {
            /// <summary>The loading screen of a map (the row whose MapName is mapName), or null.</summary>
            public static Loading GetLoadingCopy(string mapName)
            {
                Loading row = ConfigDatabase.Instance.GetList<Loading>().Find(l => l.MapName == mapName);
                return row == null ? null : (Loading)row.MemberwiseClone();
            }
        }

        public string[] LoadingBarrage;
        public string[] LoadingBarrageBorder;
        public int[] LoadingBarrageSize;
        public string[] LoadingDescription;
        /// <summary>The loading picture (a texture of the "loading" folder).</summary>
        public string LoadingName;
        /// <summary>The scene this loading screen is shown for.</summary>
        public string MapName;
    }
}
