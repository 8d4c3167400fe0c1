using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class HeroGuide
    {
        public static class HeroGuidFetcher
        {
            public static object GetAllHeroGuid()
            {
            }
        }

        public int RecruitHeroIdx;
    }
}
