using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class DescObject
    {
        public enum Quality
        {
            White,
            Green,
            Blue,
            Purple,
            Gold,
            Red,
            Black,
            BLACK,
            BLUE,
            BRONZE,
            COMMON,
            GOLD,
            GREEN,
            LV5,
            NULL,
            Normal,
            ORANGE,
            PURPLE,
            Purpel,
            Quality1,
            Quality2,
            Quality3,
            Quality4,
            RED,
            SILVER,
            Unknown,
            Yello,
            Common,
            Epic,
            GoldHero,
            Immortal,
            Legend,
            Rare,
        }

        public int Idx;
        public string Name;
    }
}
