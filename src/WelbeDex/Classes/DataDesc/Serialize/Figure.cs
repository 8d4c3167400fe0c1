using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class Figure : Goods
    {
        public int HeroIdx;
        public int MixAmount;
        public int MixIdx;
        public int UnpackAmount;
        public int UnpackIdx;
    }
}
