using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class RandomName
    {
        public static class RandomNameFetcher
        {
            public static object GetLength()
            {
            }
            public static object GetRandomNameCopy()
            {
            }
        }
    }
}
