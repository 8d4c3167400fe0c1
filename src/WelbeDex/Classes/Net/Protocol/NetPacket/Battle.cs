using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.NetWork;
using WelbeDex.Protocol;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // World map, challenges, arena, endless tower and boss fights (GameScene and _101 tables).

    /// <summary>
    /// Opens the world map: the teams last taken into the main, treasure and challenge levels,
    /// the explored ground groups of the main chapter (a clear bit is explored), its treasure
    /// pieces found, and the falling-boss levels open now.
    /// </summary>
    public class ChapterInfo : SendPacket
    {
        public int[] S_MainChapterMembers;
        public int[] S_TreasureMembers;
        public int[] S_ChallengMembers;
        public int S_LayerState;
        public int S_Fragment;
        public int[,] S_FallingActiveList;

        public ChapterInfo() : base(ProtocolCategory.Module, 46) { }
    }

    /// <summary>Claims the chest of a finished map section.</summary>
    public class SectionReward : SendPacket
    {
        public int Section;

        public Chest S_Chest;

        public SectionReward() : base(ProtocolCategory.Net_EventSync, (short)ProtocolEvent.SectionReward) { }
    }

    /// <summary>
    /// A challenge's state: best difficulty beaten (-1: none), tries bought and tries left. With
    /// IsBuy one more try is bought first.
    /// </summary>
    public class ChallengeInfo : SendPacket
    {
        public int Pid;
        public bool IsBuy;

        public int S_MaxIdx;
        public int S_BuyAmount;
        public int S_LeftAmount;

        public ChallengeInfo() : base(ProtocolCategory.Net_EventSync, (short)ProtocolEvent.ChallengeInfo) { }
    }

    /// <summary>Enters a challenge level with a team of hero idxs.</summary>
    public class ChallengeLevels : SendPacket
    {
        public int[] HerosQueue;
        public int ChapterIdx;
        public int Pid;

        public ChallengeLevels() : base(ProtocolCategory.Net_EventSync, (short)ProtocolEvent.ChallengeLevels) { }
    }

    /// <summary>Reports a challenge fight; a win carries the chest.</summary>
    public class ChallengeLevelsPassed : SendPacket
    {
        public bool IsWin;
        public int Pid;
        public int ChapterIdx;

        public Chest S_Chest;

        public ChallengeLevelsPassed() : base(ProtocolCategory.GameScene, 77) { }
    }

    /// <summary>Arena state: rank, season end, the player's arena and best arena, ticket time.</summary>
    public class PVPInfo : SendPacket
    {
        public int S_Rank;
        public long S_RemainTime;
        public int S_PvpIdx;
        public int S_MaxPvpLevelIdx;
        public long S_TicketMaxTime;

        public PVPInfo() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPInfo) { }
    }

    /// <summary>
    /// Looks for an arena match with a team of hero idxs. Queues are rows of [hero idx, level].
    /// </summary>
    public class EnterPvp : SendPacket
    {
        public int[] Team;

        public string S_AttackerDispTitle;
        public int S_AttackerPvpIdx;
        public int[,] S_AttackerQueue;
        public string S_DefenderDispTitle;
        public int S_DefenderPvpIdx;
        public int[,] S_DefenderQueue;
        public long S_FightTime;

        public EnterPvp() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.EnterPvp) { }
    }

    /// <summary>Stops looking for an arena match.</summary>
    public class PvpCancel : SendPacket
    {
        public PvpCancel() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.PvpCancel) { }
    }

    /// <summary>Reports an arena fight; the reply carries the chests and the arena moves.</summary>
    public class PVPResult : SendPacket
    {
        public bool IsWin;
        public long FightTime;

        public Chest S_WinChestReward;
        public Chest S_LevelChangeChest;
        public int S_LastPvpIdx;
        public int S_PvpIdx;
        public int S_MaxPvpIdx;
        public bool S_IsDoubleWin;

        public PVPResult() : base(ProtocolCategory.Battle, (short)Battle.SnapshotPVPResult) { }
    }

    /// <summary>The player's arena fights, latest first.</summary>
    public class PVPBattleHistory : SendPacket
    {
        public int Type;
        public int Page;

        public List<PVPBattleResult> S_HistoryList;

        public PVPBattleHistory() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPBattleHistory) { }
    }

    /// <summary>A page of the arena ranking, its rows as the server describes them (PVPUIController.AddRankPlayer).</summary>
    public class PVPRank : SendPacket
    {
        public int Page;

        public int S_Index;
        public List<PVPRankDesc> S_RankList;

        public PVPRank() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPRank) { }
    }

    /// <summary>Last season's rewards, rows of [goods idx, amount].</summary>
    public class PVPSeasonReward : SendPacket
    {
        public int S_LastPVPIdx;
        public int[,] S_Rewards;

        public PVPSeasonReward() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPSeasonReward) { }
    }

    /// <summary>Buys an arena ticket.</summary>
    public class BuyPVPTicket : SendPacket
    {
        public BuyPVPTicket() : base(ProtocolCategory.GameMsg, (short)ProtocolIndex.BuyPVPTicket) { }
    }

    /// <summary>The endless tower season: ranks, zone, floor reached, monsters, relic spells.</summary>
    public class EndlessTowerMemberInfo : SendPacket
    {
        public long S_EndTime;
        public int S_Rank;
        public int S_Zone;
        public int S_EndlessTowerIdx;
        public int[,] S_MonsterList;
        public int[] S_HeirloomSpellList;
        public int[] S_SpecialHaloList;

        public EndlessTowerMemberInfo() : base(ProtocolCategory.SYSTEM, (short)SystemOpcode.EndlessTowerMemberInfo) { }
    }

    /// <summary>Signs up for the endless tower season.</summary>
    public class EndlessTowerSignUp : SendPacket
    {
        public int S_LevelIdx;
        public int[,] S_MonsterList;
        public int[] S_SpecialHaloList;
        public Chest S_Chest;

        public EndlessTowerSignUp() : base(ProtocolCategory.SYSTEM, (short)SystemOpcode.EndlessTowerSignUp) { }
    }

    /// <summary>Endless tower ranking, player name to floor, best first.</summary>
    public class EndlessTowerRankInfo : SendPacket
    {
        public Dictionary<string, int> S_RankInfo;

        public EndlessTowerRankInfo() : base(ProtocolCategory.SYSTEM, (short)SystemOpcode.EndlessTowerRankInfo) { }
    }

    /// <summary>Pays to heal an endless tower hero.</summary>
    public class RecoverEndlessTowerHeroHp : SendPacket
    {
        public int HeroIdx;

        public int S_HeroIdx;

        public RecoverEndlessTowerHeroHp() : base(ProtocolCategory.SYSTEM, (short)SystemOpcode.RecoverEndlessTowerHeroHp) { }
    }

    /// <summary>Reports an endless tower floor: heroes as [hero idx, hp] rows, monsters' hp.</summary>
    public class EndlessTowerResult : SendPacket
    {
        public bool IsWin;
        public int TowerIdx;
        public int[,] Heros;
        public int[] Monsters;

        public Chest S_Chest;
        public int[] S_Range;

        public EndlessTowerResult() : base(ProtocolCategory._101, PROTOCOL_ID._86) { }
    }

    /// <summary>Picks one of the offered heirloom buffs after a floor.</summary>
    public class ChooseEndlessHeirloom : SendPacket
    {
        public int Pos;

        public ChooseEndlessHeirloom() : base(ProtocolCategory._101, PROTOCOL_ID._85) { }
    }

    /// <summary>The boss activity: its idx, the player's rank and damage, the boss's hp.</summary>
    public class BossActivityInfo : SendPacket
    {
        public int S_ActivityIdx;
        public int S_Rank;
        public int S_Damage;
        public int S_BossHp;

        public BossActivityInfo() : base(ProtocolCategory.Module, 147) { }
    }

    /// <summary>The boss activity ranking, player name to damage.</summary>
    public class BossActivityRanks : SendPacket
    {
        public int ActivityIdx;

        public Dictionary<string, int> S_Ranks;

        public BossActivityRanks() : base(ProtocolCategory.Module, 148) { }
    }

    /// <summary>
    /// Enters an activity fight (the boss activity) with a team of hero idxs; the reply carries
    /// both teams and how long the ready screen waits.
    /// </summary>
    public class EnterEndlessTower : SendPacket
    {
        public int[] Team;
        public int ActivityIdx;

        public Hero[] S_AttackerQueue;
        public Hero[] S_DefenderQueue;
        public long S_MaxWaitTime;

        public EnterEndlessTower() : base(ProtocolCategory.Module, 149) { }
    }
}
