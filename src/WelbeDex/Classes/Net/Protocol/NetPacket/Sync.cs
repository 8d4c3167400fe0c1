using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.HandleMessage;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // Player state the server pushes after sign-in and after each change (ProtocolCategory.Ext).

    /// <summary>The whole player record.</summary>
    public class SnapshotPlayer : SendPacket
    {
        public GamePlayer Player;

        public SnapshotPlayer() : base(ProtocolCategory.Ext, 0x0000) { }
    }

    /// <summary>All running timed tasks and the buildings.</summary>
    public class SyncBot : SendPacket
    {
        public List<EndlessTowerBotting> TowerList;
        public List<ChapterBotting> ChapterList;
        public List<CrusadeBotting> CrusadeList;
        public List<KitchenBotting> KitchenList;
        public List<UpHeroBotting> UpHeroList;
        public List<Building> BuildingList;

        public SyncBot() : base(ProtocolCategory.Ext, 0x0001) { }
    }

    /// <summary>The whole bag; each list row is [goods idx, amount].</summary>
    public class SyncGoods : SendPacket
    {
        public int[,] FoodsList;
        public int[,] HeirloomList;
        public int[,] FigureList;
        public int[,] EquipmentList;
        public bool[] IsEquipmentUsed;
        public int[] EquipmentlevelList;
        public int[] EquipmentEidList;
        public int[,] EquipmentChestList;

        public SyncGoods() : base(ProtocolCategory.Ext, 0x0002) { }
    }

    /// <summary>All heroes and the luck-hero counters.</summary>
    public class SyncHero : SendPacket
    {
        public Dictionary<int, int> LuckHeros;
        public WelbeDex.Classes.DataDesc.Serialize.Hero[] HeroList;

        public SyncHero() : base(ProtocolCategory.Ext, 0x0003) { }
    }

    /// <summary>Task progress by task idx, and the side guides already shown.</summary>
    public class SyncTaskList : SendPacket
    {
        public Dictionary<int, int> EveryDayTaskInfo;
        public Dictionary<int, int> GuideTaskList;
        public List<int> OffShootGuideList;

        public SyncTaskList() : base(ProtocolCategory.Ext, 0x0004) { }
    }

    /// <summary>New amount of one bag item.</summary>
    public class SnapshotGoods : SendPacket
    {
        public int GoodsIdx;
        public int GoodsAmount;

        public SnapshotGoods() : base(ProtocolCategory.Ext, 0x0005) { }
    }

    /// <summary>New amount of one heirloom.</summary>
    public class SnapshotHeirloom : SendPacket
    {
        public int Idx;
        public int Count;

        public SnapshotHeirloom() : base(ProtocolCategory.Ext, 0x0006) { }
    }

    /// <summary>One hero at its inventory position.</summary>
    public class SnapshotHero : SendPacket
    {
        public int Pos;
        public int Idx;
        public int Level;
        public int Exp;
        public WelbeDex.Classes.DataDesc.Serialize.Hero.State State;
        public int[] SkillCard;
        public int[] EquipList;

        public SnapshotHero() : base(ProtocolCategory.Ext, 0x0007) { }
    }

    /// <summary>One figure slot; amount 0 empties it.</summary>
    public class SnapshotFigure : SendPacket
    {
        public int Pos;
        public int FigureIdx;
        public int Amount;

        public SnapshotFigure() : base(ProtocolCategory.Ext, 0x0008) { }
    }

    /// <summary>One piece of equipment.</summary>
    public class SnapshotEquipment : SendPacket
    {
        public int Idx;
        public int Amount;
        public int Eid;
        public bool IsUse;
        public int Level;

        public SnapshotEquipment() : base(ProtocolCategory.Ext, 0x0009) { }
    }

    /// <summary>New amount of one equipment ore.</summary>
    public class SnapshotEquipmentChest : SendPacket
    {
        public int Idx;
        public int Count;

        public SnapshotEquipmentChest() : base(ProtocolCategory.Ext, 0x000A) { }
    }

    /// <summary>One player attribute (gold, diamonds, counters, ...); see SnapGamePlayer.</summary>
    public class SnapshotPlayerAttribute : SendPacket
    {
        public SnapGamePlayer Type;
        public long[] Attribute;

        public SnapshotPlayerAttribute() : base(ProtocolCategory.Ext, 0x000B) { }
    }

    /// <summary>Vigor at the time it was last counted.</summary>
    public class SnapshotVigor : SendPacket
    {
        public int Vigor;
        public long ReceiveTime;

        public SnapshotVigor() : base(ProtocolCategory.Ext, 0x000C) { }
    }

    /// <summary>Progress of one task.</summary>
    public class SnapshotTask : SendPacket
    {
        public Task.TaskType Type;
        public int Idx;
        public int Amount;

        public SnapshotTask() : base(ProtocolCategory.Ext, 0x000D) { }
    }

    /// <summary>One timed task added (Operator 0), changed (1) or removed (2) at Pos.</summary>
    public class SnapshotBot : SendPacket
    {
        public Notification.NType Type;
        public int Operator;
        public int Pos;
        public BottingDesc Botting;

        public SnapshotBot() : base(ProtocolCategory.Ext, 0x000E) { }
    }

    /// <summary>A building's new level, as the idx of that level's building row.</summary>
    public class SnapshotBuilding : SendPacket
    {
        public int BuildIdx;

        public SnapshotBuilding() : base(ProtocolCategory.Ext, 0x000F) { }
    }

    /// <summary>How far the player is on the world map.</summary>
    public class SnapshotPlayerDungeons : SendPacket
    {
        public int MainChapterIdx;
        public int TreasureIdx;
        public int ChallengeIdx;

        public SnapshotPlayerDungeons() : base(ProtocolCategory.Ext, 0x0010) { }
    }

    /// <summary>Guild glory, guild name and the next time the player may apply to a guild.</summary>
    public class SnapshotGuild : SendPacket
    {
        public int Glory;
        public string GuildName;
        public long NextApplyGuildTime;

        public SnapshotGuild() : base(ProtocolCategory.Ext, 0x0011) { }
    }

    /// <summary>Something new for the friend list.</summary>
    public class SnapshotNotification : SendPacket
    {
        public SnapshotNotification() : base(ProtocolCategory.Ext, 0x0012) { }
    }

    /// <summary>Endless tower activity and the saved hero HP (int.MaxValue: full).</summary>
    public class SnapshotEndlessTowerActivity : SendPacket
    {
        public int EndlessTowerActivityId;
        public Dictionary<int, int> HeroList;

        public SnapshotEndlessTowerActivity() : base(ProtocolCategory.Ext, 0x0014) { }
    }

    /// <summary>Friends added or removed.</summary>
    public class SnapshotFriendsList : SendPacket
    {
        public bool IsAdd;
        public List<BaseFriend> FriendsList;

        public SnapshotFriendsList() : base(ProtocolCategory.Ext, 0x0015) { }
    }

    /// <summary>Number of unread mails.</summary>
    public class SnapshotMail : SendPacket
    {
        public int Count;

        public SnapshotMail() : base(ProtocolCategory.Ext, 0x0016) { }
    }

    /// <summary>Level and exp of one training type.</summary>
    public class SnapshotFosterExp : SendPacket
    {
        public EventFoster.EType Type;
        public int Level;
        public int Exp;

        public SnapshotFosterExp() : base(ProtocolCategory.Ext, 0x0017) { }
    }
}
