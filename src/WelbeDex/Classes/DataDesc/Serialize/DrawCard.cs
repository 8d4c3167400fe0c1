using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class DrawCard
    {
        public static class DrawCardFetcher
        {
            public static object GetDrawCardCopy()
            {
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
