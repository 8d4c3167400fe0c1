using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class GoodsToDrop : DescObject
    {
        public int Amount;
    }
}
