using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Sound
    {
        public static class SoundFetcher
        {
            public static object GetSoundCopy()
            {
            }
        }

        public string Bundle;
        public string ResName;
        public string Type;
    }
}
