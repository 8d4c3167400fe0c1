using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class GroundGroup
    {
        public List<Ground> GroundChild;
        public int State;
    }
}
