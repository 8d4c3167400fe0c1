namespace WelbeDex.Classes.Net.Protocol
{
    /// <summary>
    /// The category half of a frame's key (category, code). The game server keeps one message
    /// table for everything played in a scene (GameScene: every code in it is distinct, so the
    /// status handler registry can look a code up on its own); the names below GameScene are the
    /// module names the features register that table under. Sign-in, the periodic snapshots and a
    /// few system pushes have their own tables, whose codes overlap GameScene's.
    /// </summary>
    public enum ProtocolCategory : short
    {
        GameScene = 0,

        Module = GameScene,
        REQUEST = GameScene,
        SERV_INNER_PROTOCOL = GameScene,
        Net_EventSync = GameScene,
        App = GameScene,
        Battle = GameScene,
        Cli_World = GameScene,
        GameMsg = GameScene,
        PTCG_GAME = GameScene,
        Common = GameScene,
        ST_CityApp = GameScene,
        INFO = GameScene,
        sGame = GameScene,
        User = GameScene,
        MISC = GameScene,
        SYSTEM = GameScene,
        GAME = GameScene,
        ECMD_HERO = GameScene,
        Normal = GameScene,
        Chapter = GameScene,
        Multi = GameScene,
        MultiPlot = GameScene,
        MULTIDUNGEON = GameScene,
        MULTIDUNGEONS = GameScene,
        MULTIDUNGEONS_SERVER = GameScene,
        MULTI_MONSTER_CHEST_EVENT = GameScene,
        MULTI_MONSTER_CHESTMONSTER_EVENT = GameScene,
        SPC_VIGOR_SUB = GameScene,

        /// <summary>Player state snapshots and syncs pushed by the server (codes 0x00..0x17).</summary>
        Ext = 1,
        /// <summary>Account sign-in with user name and password (Login 4, RegistUser 7).</summary>
        Login = 2,
        /// <summary>Token and platform sign-in (EventWeb).</summary>
        Web = 3,
        /// <summary>Account pushes (news list 8).</summary>
        Account = 4,
        /// <summary>Server-wide chat pushes (EventChat).</summary>
        Chat = 5,
        /// <summary>Server clock and ping (NetProtocol.C_S).</summary>
        System = 6,
        /// <summary>Operation pushes such as the rating prompt (NetProtocol.C_S).</summary>
        Operation = 7,
        /// <summary>Endless tower fights (PROTOCOL_ID).</summary>
        _101 = 101,
    }
}
