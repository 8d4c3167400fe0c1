using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // Guild against guild (GameScene table). Guild pairs are indexed 0 (red) and 1 (blue).

    /// <summary>The guild's GVG: the two guilds and scores, its end time and the player's cooldown.</summary>
    public class GVGDungeonsInfo : SendPacket
    {
        public int S_GVGIdx;
        public long S_SettlementTime;
        public long S_PlayerCD;
        public string[] S_GuildName;
        public int[] S_GuildScore;

        public GVGDungeonsInfo() : base(ProtocolCategory.MISC, (short)MiscType.GVGDungeonsInfo) { }
    }

    /// <summary>Enters the GVG map with a team of hero idxs.</summary>
    public class GVGDungeonsEnter : SendPacket
    {
        public int GVGIdx;
        public int[] HeroIdxs;

        public int S_DungeonsIdx;
        public long S_SettleTime;
        public string[] S_GuildNames;
        public int[] S_GuildIdxs;
        public int[] S_GuildIcons;
        public int[] S_Scores;
        public MultiDungeonsMSG[] S_PlayerList;
        public List<Ground> S_EventGrounds;

        public GVGDungeonsEnter() : base(ProtocolCategory.MISC, (short)MiscType.GVGDungeonsEnter) { }
    }

    /// <summary>A player starts walking to Position.</summary>
    public class GVGDungeonsStartMove : SendPacket
    {
        public Vector3 Position;

        public int S_PlayerIdx;

        public GVGDungeonsStartMove() : base(ProtocolCategory.Multi, ProtocolType.GVGDungeonsStartMove) { }
    }

    /// <summary>A player stopped, about to trigger the event at EventPosition (S_EventIdx, 0: none).</summary>
    public class GVGDungeonsResetMove : SendPacket
    {
        public Vector3 Position;
        public Vector3 EventPosition;

        public int S_PlayerIdx;
        public Vector3 S_Position;
        public int S_EventIdx;

        public GVGDungeonsResetMove() : base(ProtocolCategory.Multi, ProtocolType.GVGDungeonsResetMove) { }
    }

    /// <summary>Reports a GVG fight; the reply gives the cooldown end and whether the defender fell.</summary>
    public class GVGDungeonsBattleReport : SendPacket
    {
        public bool IsWin;

        public long ActionTime;
        public bool IsKill;

        public GVGDungeonsBattleReport() : base(ProtocolCategory.Multi, ProtocolType.GVGDungeonsBattleReport) { }
    }

    /// <summary>A strongpoint changed.</summary>
    public class UpdateGVGStrongpointEvent : SendPacket
    {
        public int GroundIdx;
        public StrongpointEvent EventInfo;

        public UpdateGVGStrongpointEvent() : base(ProtocolCategory.MultiPlot, (short)MultiPlotProtocol.S2C_UpdateGVGStrongpointEvent) { }
    }

    /// <summary>A monster was beaten and comes back at RebirthTime.</summary>
    public class UpdateGVGMonsterEvent : SendPacket
    {
        public int GroundIdx;
        public long RebirthTime;

        public UpdateGVGMonsterEvent() : base(ProtocolCategory.MultiPlot, (short)MultiPlotProtocol.S2C_UpdateGVGMonsterEvent) { }
    }

    /// <summary>A player joined, left or came back.</summary>
    public class UpdatePlayerRefresh : SendPacket
    {
        public MultiDungeonsMSG Player;

        public UpdatePlayerRefresh() : base(ProtocolCategory.MultiPlot, (short)MultiPlotProtocol.S2C_UpdatePlayerRefresh) { }
    }

    /// <summary>Both guilds' scores and the strongpoints' levels.</summary>
    public class UpdateGVGScore : SendPacket
    {
        public string Guild1;
        public int Score1;
        public string Guild2;
        public int Score2;
        public int[] GroundIdx;
        public int[] Level;

        public UpdateGVGScore() : base(ProtocolCategory.MultiPlot, (short)MultiPlotProtocol.S2C_UpdateGVGScore) { }
    }

    /// <summary>An altar or strongpoint changed owner.</summary>
    public class UpdateGVGEventStatus : SendPacket
    {
        public int GroundIdx;
        public string OwnerGuild;
        public string OwnerName;

        public UpdateGVGEventStatus() : base(ProtocolCategory.MultiPlot, (short)MultiPlotProtocol.S2C_UpdateGVGEventStatus) { }
    }

    /// <summary>Touches a strongpoint; the reply describes it.</summary>
    public class GVGStrongPointEvent : SendPacket
    {
        public StrongpointEvent EventInfo;

        public GVGStrongPointEvent() : base(ProtocolCategory.GameScene, 133) { }
    }

    /// <summary>Defends or attacks a strongpoint with a team (empty: leaves it).</summary>
    public class GVGStrongPointEventResult : SendPacket
    {
        public int[] Team;

        public GVGStrongPointEventResult() : base(ProtocolCategory.GameScene, 134) { }
    }

    /// <summary>Touches a GVG monster; the reply has its team as [hero idx, level, hp] rows.</summary>
    public class GVGMonsterEvent : SendPacket
    {
        public int[,] S_Heros;

        public GVGMonsterEvent() : base(ProtocolCategory.SYSTEM, ProtocolID.GVGMonsterEvent) { }
    }

    /// <summary>Ends a GVG monster fight.</summary>
    public class GVGMonsterEventResult : SendPacket
    {
        public GVGMonsterEventResult() : base(ProtocolCategory.SYSTEM, ProtocolID.GVGMonsterEventResult) { }
    }

    /// <summary>Touches an altar; the reply describes it.</summary>
    public class GVGAltarEvent : SendPacket
    {
        public AltarEvent EventInfo;

        public GVGAltarEvent() : base(ProtocolCategory.SYSTEM, ProtocolID.GVGAltarEvent) { }
    }

    /// <summary>Takes an altar with a team (empty: leaves it).</summary>
    public class GVGAltarEventResult : SendPacket
    {
        public int[] Team;

        public GVGAltarEventResult() : base(ProtocolCategory.SYSTEM, ProtocolID.GVGAltarEventResult) { }
    }
}
