using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class ToggleEvent : BaseEvent
    {
        public int Layer;
    }
}
