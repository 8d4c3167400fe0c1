using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class DescObject
    {
        /// <summary>
        /// One quality scale, 0 the lowest. The game names its steps by colour (goods, chests,
        /// draw cards), by rarity, by draw tier, by star or by level; the names of one step share
        /// its value, so tables hold the number and every screen compares on the same scale.
        /// Hero stars are zero-based: Quality1 (one star) is 0, LV5 (five stars, the top) is 4.
        /// Unknown is 0, the first tab of the storage, which lists every quality.
        /// </summary>
        public enum Quality
        {
            White = 0,
            Normal = White,
            Common = White,
            COMMON = White,
            NULL = White,
            Zero = White,
            C = White,
            Quality1 = White,
            Unknown = White,
            Green = 1,
            GREEN = Green,
            BRONZE = Green,
            Rare = Green,
            Quality2 = Green,
            Blue = 2,
            BLUE = Blue,
            SILVER = Blue,
            Epic = Blue,
            SR = Blue,
            Quality3 = Blue,
            Purple = 3,
            PURPLE = Purple,
            Purpel = Purple,
            Legend = Purple,
            Quality4 = Purple,
            Gold = 4,
            GOLD = Gold,
            ORANGE = Gold,
            Yello = Gold,
            Immortal = Gold,
            LV5 = Gold,
            Red = 5,
            RED = Red,
            GoldHero = Red,
            Black = 6,
            BLACK = Black,
        }

        public int Idx;
        public string Name;
    }
}
