using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class PVPSeason
    {
        public static class PVPSeasonFetcher
        {
            public static object GetPVPSeasonByIdx()
            {
            }
        }

        public int LevelRewardIdx;
        public int NextLevelRewardIdx;
        public int SeasonHeroIdx;
        public int[,] SeasonReward;
    }
}
