using System;
using System.Collections.Generic;

namespace WelbeDex.Classes.DataDesc
{
    public class PVPBattleResult
    {
        /// <summary>
        /// An arena fight's outcome: lost, won, or won twice in a row (a streak, which adds two
        /// medals). The screens name each by other names that share its value: the result
        /// popups get Normal for a loss, Multi for a win and DoubleKill for a streak (PVPApp) and
        /// test the streak as ContinueWin or DoubleWin; the history rows (the server's
        /// PVPBattleResult) are tested as Lose or Failure, WIN, and KILL, TWIN or StreakVictory.
        /// </summary>
        public enum FightResult
        {
            Lose,
            Failure = Lose,
            Normal = Lose,
            WIN,
            Multi = WIN,
            DoubleKill,
            ContinueWin = DoubleKill,
            DoubleWin = DoubleKill,
            KILL = DoubleKill,
            TWIN = DoubleKill,
            StreakVictory = DoubleKill,
        }
        public string EnemyName;
        public long FightTime;
        public int PvpIdx;
        public FightResult Result;
    }
}
