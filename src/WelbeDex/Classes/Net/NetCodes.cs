namespace WelbeDex.Classes.Net
{
    /// <summary>
    /// Chat codes of the GameScene table.
    /// </summary>
    public static class NetID
    {
        public enum ChatApp : short
        {
            s2cGuildChat_UDP = 22,
            s2cPublicChat = 23,
            s2cCommand = 24,
            s2cChatHistory = 25,
        }
    }

    /// <summary>
    /// Codes of the System and Operation tables.
    /// </summary>
    public static class NetProtocol
    {
        public static class C_S
        {
            /// <summary>Server clock (ProtocolCategory.System); also the answer to a ping.</summary>
            public const short SnapshotTime = 19;
            /// <summary>Rating prompt push (ProtocolCategory.Operation).</summary>
            public const short EvaluateApp = 1;
        }
    }

    /// <summary>
    /// GVG map pushes of the GameScene table.
    /// </summary>
    public enum MultiPlotProtocol : short
    {
        S2C_UpdateGVGStrongpointEvent = 105,
        S2C_UpdateGVGMonsterEvent = 106,
        S2C_UpdatePlayerRefresh = 107,
        S2C_UpdateGVGScore = 108,
        S2C_UpdateGVGEventStatus = 109,
    }
}

namespace WelbeDex.Protocol
{
    /// <summary>
    /// Endless tower codes of the GameScene table.
    /// </summary>
    public enum SystemOpcode : short
    {
        EndlessTowerMemberInfo = 81,
        EndlessTowerSignUp = 82,
        EndlessTowerRankInfo = 83,
        RecoverEndlessTowerHeroHp = 84,
    }
}

namespace WelbeDex.NetWork
{
    /// <summary>
    /// Arena fight codes of the GameScene table.
    /// </summary>
    public enum Battle : short
    {
        SnapshotPVPResult = 10,
    }
}

namespace WelbeDex.Game.Net
{
    /// <summary>
    /// Co-op dungeon codes of the GameScene table.
    /// </summary>
    public enum ProtocolCode : short
    {
        S2C_MULTIDUNGEONS_ENTER = WelbeDex.Classes.Net.Protocol.ProtocolEvent.MultiDungeonsEnter,
        S2C_CHAPTERINFO_QUIT = 46,
        S2C_ENTER_MULTIREALM_AND_FORWARD = 110,
        S2C_MULTIDUNGEONS_RESETMOVE = 111,
        S2C_MULTIDUNGEONS_TRIGGEREVENT = 112,
        S2C_MULTIDUNGEONS_LOGOUT = 113,
        S2C_MULTIDINGEONS_CHAT = 114,
        S2C_MULTIDUNGEONS_AREAINFO = 115,
        S2C_MULTIDUNGEONS_SYNCAREASTATE = 116,
        S2C_MULTIDUNGEONS_SETTLEMENT = 117,
        S2C_MULTIDUNGEONS_SHOWTOGGLE = 118,
    }

    /// <summary>
    /// Status codes (warning range) the server answers co-op dungeon requests with.
    /// </summary>
    public enum GameStatusCode
    {
        /// <summary>Emoticons sent too often.</summary>
        MESSAGE_STATUS_NET_LIWUTAIPINKUAI = 930000001,
        /// <summary>The boss needs no more help.</summary>
        MESSAGE_BOSS_NOTNEEDHELP = 930000002,
    }
}
