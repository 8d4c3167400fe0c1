using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class RandomName
    {
        /// <summary>Reads the RandomName table.</summary>
        public static class RandomNameFetcher
        {
            /// <summary>The name at row idx, or an empty string.</summary>
            public static string GetRandomNameCopy(int idx)
            {
                List<RandomName> rows = ConfigDatabase.Instance.GetList<RandomName>();
                return idx >= 0 && idx < rows.Count ? rows[idx].Name : string.Empty;
            }

            /// <summary>Number of names.</summary>
            public static int GetLength()
            {
                return ConfigDatabase.Instance.GetList<RandomName>().Count;
            }
        }
        public string Name;
    }
}
