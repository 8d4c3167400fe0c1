using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class MultiActivity
    {
        public static class MultiActivityFetcher
        {
            public static object GetMultiActivityCopy()
            {
            }
        }
        public enum Type
        {
            Goblin,
            Seal,
        }

        public int Maxmember;
    }
}
