using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class LuckHero
    {
        /// <summary>Reads the LuckHero table.</summary>
        public static class LuckHeroFetcher
        {
            public static LuckHero GetLuckHeroCopy(int idx)
            {
                LuckHero row = ConfigDatabase.Instance.Get<LuckHero>(idx);
                return row == null ? null : (LuckHero)row.MemberwiseClone();
            }

            public static List<LuckHero> GetAllLuckHero()
            {
                return new List<LuckHero>(ConfigDatabase.Instance.GetList<LuckHero>());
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
