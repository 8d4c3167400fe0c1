using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class EndEvent : BaseEvent
    {
        public int TriggerEventIdx;
    }
}
