using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class GoodsToDrop
    {
        public int Amount;
        public int Idx;
    }
}
