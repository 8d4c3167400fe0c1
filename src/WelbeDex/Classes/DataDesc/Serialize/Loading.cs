using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Loading
    {
        public static class LoadingFetcher
        {
            public static object GetLoadingCopy()
            {
            }
        }

        public string[] LoadingBarrage;
        public string[] LoadingBarrageBorder;
        public int[] LoadingBarrageSize;
        public string[] LoadingDescription;
        public string LoadingName;
    }
}
