using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class PVP : MultiActivity
    {
        public enum PvpLevel
        {
            MAX_LEVEL,
            Stage7,
        }

        public int DoubleKillIdx;
        public int Level;
        public int LoseIdx;
        public PvpLevel PVPLevel;
        public int[] Quality;
        public int SeasonStageId;
        public int WindIdx;
    }
}
