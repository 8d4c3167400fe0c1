using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class HeroGuide
    {
        /// <summary>Reads the HeroGuide table.</summary>
        public static class HeroGuidFetcher
        {
            public static List<HeroGuide> GetAllHeroGuid()
            {
                return new List<HeroGuide>(ConfigDatabase.Instance.GetList<HeroGuide>());
            }
        }

        public int RecruitHeroIdx;
    }
}
