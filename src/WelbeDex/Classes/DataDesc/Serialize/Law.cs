using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Law
    {
        /// <summary>Reads the Law table.</summary>
        public static class LawFetcher
        {
            public static List<Law> GetAllLaw()
            {
                return new List<Law>(ConfigDatabase.Instance.GetList<Law>());
            }
        }
        public enum Type
        {
            PT_BasicU,
        }

        public string Description;
        public int Idx;
        public string Name;
        public string Title;
        public string Url;
    }
}
