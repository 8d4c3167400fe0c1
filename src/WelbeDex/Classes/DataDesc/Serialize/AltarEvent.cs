using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class AltarEvent : BaseEvent
    {
        public Hero[] OwnerHero;
        public int SpecialHaloList;
    }
}
