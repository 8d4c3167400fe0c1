using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class MonsterEvent : BaseEvent
    {
        public string[,] ChatDialogs;
        public int FailDialogIdx;
        public int[] FixLevel;
        public int GainScore;
        public bool IsBoss;
        public int[] MonsterGroup;
        public long RebirthTime;
        public int SuppressionCoeff;
        public int WinDialogIdx;
    }
}
