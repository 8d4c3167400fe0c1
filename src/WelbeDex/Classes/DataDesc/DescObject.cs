using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class DescObject
    {
        public enum Quality
        {
            BLACK,
            BLUE,
            BRONZE,
            Black,
            Blue,
            COMMON,
            GOLD,
            GREEN,
            Gold,
            Green,
            LV5,
            NULL,
            Normal,
            ORANGE,
            PURPLE,
            Purpel,
            Purple,
            Quality1,
            Quality2,
            Quality3,
            Quality4,
            RED,
            Red,
            SILVER,
            Unknown,
            White,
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
