using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class DrawCard
    {
        /// <summary>Reads the DrawCard table.</summary>
        public static class DrawCardFetcher
        {
            /// <summary>A copy of the draw of the given quality, or null.</summary>
            public static DrawCard GetDrawCardCopy(DescObject.Quality quality)
            {
                DrawCard row = ConfigDatabase.Instance.GetList<DrawCard>().Find(d => d.Quality == quality);
                return row == null ? null : (DrawCard)row.MemberwiseClone();
            }
        }

        public int[,] ActivityHeroList;
        public int ChestIdx;
        public string Description;
        public int DiamondCost;
        public int FragmentCost;
        public int Idx;
        public string Name;
        public DescObject.Quality Quality;
    }
}
