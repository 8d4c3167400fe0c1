using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class SevenDaySign
    {
        /// <summary>Reads the SevenDaySign table, one row a day.</summary>
        public static class SevenDaySignFetcher
        {
            /// <summary>count rows from row start on, null where the table ends.</summary>
            public static List<SevenDaySign> GetSevenDaySignRange(int start, int count)
            {
                List<SevenDaySign> rows = ConfigDatabase.Instance.GetList<SevenDaySign>();
                List<SevenDaySign> list = new List<SevenDaySign>(count);
                for (int i = start; i < start + count; i++)
                {
                    list.Add(i >= 0 && i < rows.Count ? rows[i] : null);
                }
                return list;
            }
        }

        public int ChestIdx;
    }
}
