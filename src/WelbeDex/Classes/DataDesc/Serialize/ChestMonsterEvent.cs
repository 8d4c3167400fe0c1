using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class ChestMonsterEvent : BaseEvent
    {
        public int MonsterEventId;
    }
}
