using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class WarriorEventFoster : EventFoster
    {
        public int[] DialogueIdx;
    }
}
