using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class PVPSeason
    {
        /// <summary>Reads the PVPSeason table.</summary>
        public static class PVPSeasonFetcher
        {
            public static PVPSeason GetPVPSeasonByIdx(int idx)
            {
                PVPSeason row = ConfigDatabase.Instance.Get<PVPSeason>(idx);
                return row == null ? null : (PVPSeason)row.MemberwiseClone();
            }
        }

        /// <summary>Key of the row in the PVPSeason table.</summary>
        public int Idx;
        public int LevelRewardIdx;
        public int NextLevelRewardIdx;
        public int SeasonHeroIdx;
        public int[,] SeasonReward;
    }
}
