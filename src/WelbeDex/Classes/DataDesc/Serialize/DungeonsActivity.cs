using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class DungeonsActivity : MultiActivity
    {
        public string Description;
        public string Icon;
        public int[] Skills;
    }
}
