using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class DungeonsActivity
    {
        public string Description;
        public string Icon;
        public int Idx; // GUESS
        public int Maxmember; // GUESS
        public string Name;
        public int[] Skills;
    }
}
