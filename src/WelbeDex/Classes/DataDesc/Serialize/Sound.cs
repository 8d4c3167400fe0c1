using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Sound
    {
        /// <summary>Reads the Sound table.</summary>
        public static class SoundFetcher
        {
            public static Sound GetSoundCopy(int idx)
            {
                Sound row = ConfigDatabase.Instance.Get<Sound>(idx);
                return row == null ? null : (Sound)row.MemberwiseClone();
            }
        }

        /// <summary>Key of the row in the Sound table.</summary>
        public int Idx;
        public string Bundle;
        public string ResName;
        public string Type;
    }
}
