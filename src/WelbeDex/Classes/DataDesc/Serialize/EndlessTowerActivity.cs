using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class EndlessTowerActivity : MultiActivity
    {
        public int ChestIdx;
        public int FightPoint;
        public bool IsBoss;
        public int Level;
        public int[] MonsterLevel;
    }
}
