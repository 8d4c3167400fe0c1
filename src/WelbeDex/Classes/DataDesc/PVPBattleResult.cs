using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class PVPBattleResult
    {
        public enum FightResult
        {
            ContinueWin,
            DoubleKill,
            DoubleWin,
            Failure,
            KILL,
            Lose,
            Multi,
            Normal,
            StreakVictory,
            TWIN,
            WIN,
        }

        public string EnemyName;
        public long FightTime;
        public int PvpIdx;
        public FightResult Result;
    }
}
