using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Law
    {
        public static class LawFetcher
        {
            public static object GetAllLaw()
            {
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
