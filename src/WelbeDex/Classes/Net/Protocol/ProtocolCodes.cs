namespace WelbeDex.Classes.Net.Protocol
{
    // Codes of the GameScene table, grouped by the feature that names them. A request and its
    // reply share one code; two names of the same exchange share one value.

    public enum ProtocolIndex : short
    {
        /// <summary>
        /// Every member here is a short, so a code must lie between -32768 and 32767. Within the
        /// GameScene table, two names may share a value only when both mean one exchange.
        /// </summary>
        PVPInfo = 1,
        EnterPvp = 2,
        PVPBattleHistory = 3,
        PVPRank = 4,
        PVPSeasonReward = 5,
        BuyPVPTicket = 6,
        PvpCancel = 7,
    }

    public enum ProtocolIDGame : short
    {
        SC_SEVEN_DAY_INFO = 14,
        SC_SEVEN_DAY_REWARD = 15,
    }

    public enum MultiDungeonsProtocol : short
    {
        HeirloomEvent = 16,
        /// <summary>Trap game result; the frozen trap registers it as 0x77.</summary>
        TrapEvent = 0x77,
    }

    public enum ServerProtocol : short
    {
        ResEveryDaySignInfoId = 17,
        ResEveryDaySignReward = 18,
        ResSignAmountRewardId = 21,
    }

    public enum ProtocolDefineServ : short
    {
        EVENT_MULTI_MONSTER_CHEST_SERVID = 26,
        EVENT_MULTI_MONSTER_CHESTMONSTER_SERVID = 27,
    }

    /// <summary>
    /// Building upgrades: Command holds the category, Mission the codes.
    /// </summary>
    public static class Operation
    {
        public static class Command
        {
            /// <summary>
            /// This is a constant, not the nested class Mission below. The two share a name only
            /// because they are members of different classes, so Operation.Mission means the class
            /// and Operation.Command.Mission the category.
            /// </summary>
            public const ProtocolCategory Mission = ProtocolCategory.GameScene;
        }

        public static class Mission
        {
            public const short UpgradeBuild = 28;
            public const short ConfirmUpgradeBuild = 29;
        }
    }

    public enum EMDError : short
    {
        ACTIVEGROUND = 31,
        ACTIVEGROUND_CANCEL = 32,
    }

    public enum ProtocolGame : short
    {
        MULTIDUNGEONSSHOOTBATEVENT = 33,
        MULTIDUNGEONSSHOOTBATEVENTREWARD = 34,
    }

    public enum ECmdHero : short
    {
        IncreaseHeroExp = 35,
        SetSkillCard = 36,
        CompoundHero = 37,
        ConsumeFigure = 40,
        HeroChatResult = 43,
    }

    public enum ECMDItem : short
    {
        OpenEquipmentChest = 44,
        UpdateEquipmentMessage = 45,
    }

    public enum ProtocolEvent : short
    {
        ReceiveWorldVigor = 41,
        MultiDungeonsEnter = 49,
        SectionReward = 50,
        ChallengeInfo = 51,
        ChallengeLevels = 52,
    }

    public enum ProtocolMultiDungeonsInter : short
    {
        MULTDUNG_SMALLEVENT = 80,
    }

    public static class ProtocolID
    {
        public const short GVGMonsterEvent = 85;
        public const short GVGMonsterEventResult = 86;
        public const short GVGAltarEvent = 88;
        public const short GVGAltarEventResult = 89;
    }

    public enum PT_PLAYERFRIEND : short
    {
        S2C_FINDFRIENDS = 90,
        S2C_REQUESTADDFRIENDS = 91,
        S2C_RESPONSEADDFRIENDS = 94,
        S2C_DELETEFRIENDS = 95,
        S2C_DONATEFRIENDGIFT = 98,
        S2C_COLLECTFRIENDGIFT = 99,
    }

    public enum ProtocolMultiDungeons : short
    {
        CLI_CARDEVENT = 100,
        CLI_CARDEVENT_REWARD = 101,
    }

    public static class ProtocolType
    {
        public const short GVGDungeonsStartMove = 102;
        public const short GVGDungeonsResetMove = 103;
        public const short GVGDungeonsBattleReport = 104;
    }

    public static class SubProtocol
    {
        public enum VIGOR : short
        {
            BUY_VIGOR = 120,
            GET_BAG_VIGOR = 122,
        }
    }

    public enum ProtocolDataType : short
    {
        AddCompoundGoods = 123,
        ExpandCompoundQueue = 124,
        ShortenCompoundGoods = 125,
        ReceiveCompoundGoods = 127,
    }

    public enum ECSType : short
    {
        S2C_AddChapterBot = 128,
        S2C_ReceiveChapterBot = 129,
        S2C_CancelChapterBot = 130,
    }

    public enum NetPacketCategory : short
    {
        /// <summary>
        /// This takes its value from the GameScene category, so the NetPacketMulti_DungeonsID codes
        /// below are read against the same table as the codes above.
        /// </summary>
        Multi_DungeonsCategory = ProtocolCategory.GameScene,
    }

    public enum NetPacketMulti_DungeonsID : short
    {
        MultiDungeonsMonsterEvent = 131,
        MultiDungeonsMonsterBattleReport = 132,
        MultiDungeonsBattleRebirth = 135,
    }

    /// <summary>
    /// Endless tower fight codes of the ProtocolCategory._101 table.
    /// </summary>
    public static class PROTOCOL_ID
    {
        /// <summary>
        /// These 85 and 86 repeat GVGMonsterEvent and GVGMonsterEventResult. The repeat is allowed
        /// only because these codes belong to the ProtocolCategory._101 table, not GameScene.
        /// </summary>
        public const short _85 = 85;
        public const short _86 = 86;
    }
}

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    /// <summary>
    /// Guild codes of the GameScene table.
    /// </summary>
    public enum MiscType : short
    {
        EnterGuild = 53,
        GetNewGuild = 54,
        SearchGuild = 55,
        BuyGuildGoods = 56,
        CreateGuild = 57,
        ApplyJoinGuild = 58,
        CancelApply = 59,
        GetGuildApply = 60,
        AcceptGuildApply = 61,
        GetGuildRank = 62,
        GetGuildBaseMemberLIst = 63,
        SetGuildAdmin = 64,
        SetGuildBanner = 65,
        RemoveGuildMember = 66,
        ExitGuild = 67,
        PublishGuildNotice = 68,
        JoiningGuildWar = 69,
        GuildWarInfo = 70,
        GuildWarReportInfo = 73,
        GuildWarReportList = 75,
        GVGDungeonsInfo = 76,
        GVGDungeonsEnter = 78,
    }
}

namespace WelbeDex.Classes.Net.Protocol.HandleMessage
{
    /// <summary>
    /// Which player attribute a SnapshotPlayerAttribute push carries.
    /// </summary>
    public enum SnapGamePlayer
    {
        /// <summary>
        /// No value is given explicitly, so SGOLD is 0 and each later member is one more, up to
        /// Free_DIAMOND at 14. Inserting or reordering a member changes every value after it.
        /// </summary>
        SGOLD,
        SDIAMOND,
        SFRAGMENT,
        SLUCK,
        SGOLD_AMOUNT,
        BUYVIGOR_AMOUNT,
        PVPTicketAmount,
        HeirloomQueueCount,
        MainChapterIdx,
        ChallengeIdx,
        TreasureIdx,
        SectionReward,
        FreeChest,
        CRYSTAL,
        Free_DIAMOND,
    }
}
