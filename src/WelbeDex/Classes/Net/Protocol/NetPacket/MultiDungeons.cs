using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Game.Net;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // The co-op dungeon (GameScene table). Moves and event results are also sent to the other
    // players in the dungeon; S_PlayerIdx names the player they come from.

    /// <summary>
    /// Enters the dungeon of a chapter with a team of hero idxs. The reply carries the dungeon,
    /// the current ground group, the groups already explored (bits), the grounds holding events,
    /// the locked toggle layers (bits), the players inside and the treasure pieces found.
    /// </summary>
    public class MultiDungeonsEnter : SendPacket
    {
        public int ChapterIdx;
        public int[] Members;

        public int S_DungeonsIdx;
        public int S_GIdx;
        public int S_LayerState;
        public List<Ground> S_EventGrounds;
        public int S_ToggleState;
        public MultiDungeonsMSG[] S_PlayerList;
        public int S_TreasureNum;
        public bool S_IsFirst;

        public MultiDungeonsEnter() : base(ProtocolCategory.Net_EventSync, (short)ProtocolEvent.MultiDungeonsEnter) { }
    }

    /// <summary>A player starts walking to Position.</summary>
    public class MultiDungeonsStartMove : SendPacket
    {
        public Vector3 Position;

        public int S_PlayerIdx;

        public MultiDungeonsStartMove() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_ENTER_MULTIREALM_AND_FORWARD) { }
    }

    /// <summary>
    /// A player stopped at Position, about to trigger the event at EventPosition; the reply puts
    /// the player where the server has them.
    /// </summary>
    public class MultiDungeonsResetMove : SendPacket
    {
        public Vector3 Position;
        public Vector3 EventPosition;

        public int S_PlayerIdx;
        public Vector3 S_Position;

        public MultiDungeonsResetMove() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_RESETMOVE) { }
    }

    /// <summary>A player triggered the event of ground Idx.</summary>
    public class MultiDungeonsTriggerEvent : SendPacket
    {
        public int Idx;
        public int PlayerIdx;

        public MultiDungeonsTriggerEvent() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_TRIGGEREVENT) { }
    }

    /// <summary>Leaves the dungeon.</summary>
    public class MultiDungeonsLogout : SendPacket
    {
        public MultiDungeonsLogout() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_LOGOUT) { }
    }

    /// <summary>A campsite chat line.</summary>
    public class MultiDungeonsChat : SendPacket
    {
        public string S_DispTitle;

        public MultiDungeonsChat() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDINGEONS_CHAT) { }
    }

    /// <summary>A ground group opened: its players and event grounds, and its end event if any.</summary>
    public class MultiDungeonsAreaInfo : SendPacket
    {
        public int GIdx;
        public MultiDungeonsMSG[] PlayerList;
        public List<Ground> EventGrounds;
        public int EndGroundIdx;
        public int EndEventIdx;

        public MultiDungeonsAreaInfo() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_AREAINFO) { }
    }

    /// <summary>A toggle layer unlocked (State), and where the end event now is.</summary>
    public class MultiDungeonsSyncAreaState : SendPacket
    {
        public int Gid;
        public bool State;
        public int EndEventGid;
        public int EndEventId;
        public int EndEventIdx;

        public MultiDungeonsSyncAreaState() : base(ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_SYNCAREASTATE) { }
    }

    /// <summary>An emoticon shown over a player.</summary>
    public class MultiDungeonsFace : SendPacket
    {
        public int Face;

        public int S_PlayerIdx;

        public MultiDungeonsFace() : base(ProtocolCategory.SERV_INNER_PROTOCOL, 121) { }
    }

    /// <summary>A player joined, left or came back.</summary>
    public class MultiDungeonsPlayerRefresh : SendPacket
    {
        public MultiDungeonsMSG Player;

        public MultiDungeonsPlayerRefresh() : base(ProtocolCategory.SERV_INNER_PROTOCOL, 126) { }
    }

    /// <summary>A chest event was opened by a player: the ground, its loot and the treasure pieces.</summary>
    public class MultiDungeonsChestEvent : SendPacket
    {
        public int S_PlayerIdx;
        public int S_GId;
        public int S_Idx;
        public int S_TreasureNum;
        public Chest S_Chest;

        public MultiDungeonsChestEvent() : base(ProtocolCategory.MULTI_MONSTER_CHEST_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHEST_SERVID) { }
    }

    /// <summary>A chest turned out a monster: its team as [hero idx, level, hp] rows and the vigor it costs.</summary>
    public class MultiDungeonsChestMonsterEvent : SendPacket
    {
        public int[,] S_Heros;
        public int S_Vigor;

        public MultiDungeonsChestMonsterEvent() : base(ProtocolCategory.MULTI_MONSTER_CHESTMONSTER_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHESTMONSTER_SERVID) { }
    }

    /// <summary>A jar was broken by a player: its loot and the treasure pieces.</summary>
    public class MultiDungeonsSmallEvent : SendPacket
    {
        public int S_PlayerIdx;
        public Chest S_Chest;
        public int S_TreasureNum;

        public MultiDungeonsSmallEvent() : base(ProtocolCategory.MULTIDUNGEONS_SERVER, (short)ProtocolMultiDungeonsInter.MULTDUNG_SMALLEVENT) { }
    }

    /// <summary>Pays vigor to unlock the ground group behind a toggle.</summary>
    public class MultiDungeonsToggleEvent : SendPacket
    {
        public MultiDungeonsToggleEvent() : base(ProtocolCategory.MULTIDUNGEON, (short)EMDError.ACTIVEGROUND) { }
    }

    /// <summary>Walks away from a toggle; the reply gives where the player stands.</summary>
    public class MultiDungeonsCancelEvent : SendPacket
    {
        public Vector3 Position;

        public MultiDungeonsCancelEvent() : base(ProtocolCategory.MULTIDUNGEON, (short)EMDError.ACTIVEGROUND_CANCEL) { }
    }

    /// <summary>One level of the crossbow game; the reply names this level's chest and the next one's.</summary>
    public class MultiDungeonsShootBatEvent : SendPacket
    {
        public bool Passed;
        public bool IsDiamond;

        public int S_ChestIdx;
        public int S_NextChestIdx;

        public MultiDungeonsShootBatEvent() : base(ProtocolCategory.GAME, (short)ProtocolGame.MULTIDUNGEONSSHOOTBATEVENT) { }
    }

    /// <summary>Ends the crossbow game, taking the chests (Result) or not.</summary>
    public class MultiDungeonsShootBatEventReward : SendPacket
    {
        public bool Result;

        public int S_Gid;
        public int S_Idx;
        public Chest[] S_Rewards;

        public MultiDungeonsShootBatEventReward() : base(ProtocolCategory.GAME, (short)ProtocolGame.MULTIDUNGEONSSHOOTBATEVENTREWARD) { }
    }

    /// <summary>One level of the card game; the reply names this level's chest and the next one's.</summary>
    public class MultiDungeonsCardEvent : SendPacket
    {
        public bool Passed;
        public bool IsDiamond;

        public int S_ChestIdx;
        public int S_NextChestIdx;

        public MultiDungeonsCardEvent() : base(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT) { }
    }

    /// <summary>Ends the card game, taking the chests (Result) or not.</summary>
    public class MultiDungeonsCardEventReward : SendPacket
    {
        public bool Result;

        public int S_Gid;
        public int S_Idx;
        public Chest[] S_Rewards;

        public MultiDungeonsCardEventReward() : base(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT_REWARD) { }
    }

    /// <summary>Result of a trap game.</summary>
    public class MultiDungeonsTrapEvent : SendPacket
    {
        public bool IsWin;

        public MultiDungeonsTrapEvent() : base(ProtocolCategory.Cli_World, (short)MultiDungeonsProtocol.TrapEvent) { }
    }

    /// <summary>The treasure at the dungeon's end: the heirloom found and how many.</summary>
    public class MultiDungeonsHeirloomEvent : SendPacket
    {
        public int HeirloomIdx;
        public int Add;

        public MultiDungeonsHeirloomEvent() : base(ProtocolCategory.Cli_World, (short)MultiDungeonsProtocol.HeirloomEvent) { }
    }

    /// <summary>A monster fight starts: the monsters as [hero idx, level, hp] rows.</summary>
    public class MultiDungeonsMonsterEvent : SendPacket
    {
        public int[,] S_Heros;

        public MultiDungeonsMonsterEvent() : base((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsMonsterEvent) { }
    }

    /// <summary>Reports a monster fight (Report 1: won); a win carries the loot, exp and treasure pieces.</summary>
    public class MultiDungeonsMonsterBattleReport : SendPacket
    {
        public int Report;

        public Chest S_Chest;
        public int S_Exp;
        public int S_TreasureNum;

        public MultiDungeonsMonsterBattleReport() : base((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsMonsterBattleReport) { }
    }

    /// <summary>Pays to revive the team in a lost fight; the reply names the revive skill.</summary>
    public class MultiDungeonsBattleRebirth : SendPacket
    {
        public int S_SkillIdx;

        public MultiDungeonsBattleRebirth() : base((ProtocolCategory)NetPacketCategory.Multi_DungeonsCategory, (short)NetPacketMulti_DungeonsID.MultiDungeonsBattleRebirth) { }
    }
}
