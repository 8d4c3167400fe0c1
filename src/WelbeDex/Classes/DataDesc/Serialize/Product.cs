using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Product
    {
        public static class ProductFetcher
        {
            public static object GetProductByIdx()
            {
            }
        }
        public enum ProductType
        {
            AHero,
            Fixed,
            LimitedCurrency,
            Luck,
            Mine,
            SHero,
        }

        public int Count;
        public int Glory; // GUESS
        public int Gold;
        public int GoodsIdx;
        public int Idx;
        public int Level;
        public int Luck; // GUESS
        public ProductType Type;
    }
}
