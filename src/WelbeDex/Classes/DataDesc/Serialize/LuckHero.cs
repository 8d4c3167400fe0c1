using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class LuckHero
    {
        public static class LuckHeroFetcher
        {
            public static object GetAllLuckHero()
            {
            }
            public static object GetLuckHeroCopy()
            {
            }
        }

        public string Description;
        public int[] Heros;
        public int Hp;
        public string Icon;
        public int Idx;
        public int MagicAtk;
        public int MagicDef;
        public string Name;
        public int PhysicalAtk;
        public int PhysicalDef;
    }
}
