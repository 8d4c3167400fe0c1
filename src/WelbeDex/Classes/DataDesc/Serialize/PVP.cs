using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class PVP : MultiActivity
    {
        /// <summary>
        /// The arena stage, 0 (bronze) to 6 (strongest king): the index into the stage names and
        /// symbols of UI_NormalPVP_Logic. Stage7 is the top, MAX_LEVEL.
        /// </summary>
        public enum PvpLevel
        {
            Stage7 = 6,
            MAX_LEVEL = Stage7,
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
