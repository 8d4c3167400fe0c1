using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// The local player's account data as the server last sent it (SnapshotPlayer and the smaller
/// snapshots). PlayerPrefsBridge holds the single instance and exposes it through its properties.
/// Times are server milliseconds.
/// </summary>
public class GamePlayer
{
    /// <summary>
    /// The saved four-hero lineups, one per mode; PlayerPrefsBridge keys them by these names.
    /// PVP1 to PVP5 are the five PVP teams and must stay in a row.
    /// </summary>
    public enum PresetType
    {
        MultiSection,
        EndlessTower,
        PVP1,
        PVP2,
        PVP3,
        PVP4,
        PVP5
    }

    public int Idx;
    public string Name;
    public string Info;
    public bool Signed;
    public int SignAmountReward;
    public int GMLevel;
    public int VIP;
    public int IconIdx;
    public int MailAmount;

    public int Gold;
    /// <summary>
    /// Bought diamonds.
    /// </summary>
    public int Diamond;
    /// <summary>
    /// Diamonds given for free.
    /// </summary>
    public int FreeDiamond;
    public int Fragment;
    public int Crystal;
    public int Luck;
    public int Glory;
    public float MoneyAmount;

    public int Vigor;
    public long ReceiveVigorTime;
    public int MultiVigor;
    public long MultiRefreshTime;

    public int BuyGoldAmount;
    public int FreeBuyGoldAmount;
    public int BuyVigorAmount;
    public int PvpTicket;
    public int PVPIdx;
    public int SectionReward;
    public int DiceCount;

    public int HeirloomQueueCount;
    public int MainChapterIdx;
    public int TreasureIdx;

    public string GuildName;
    public long NextApplyGuildTime;

    public long FreeFragmentChest;
    public long FreeDiamondChest;
    public long NextOnlineChestTime;

    /// <summary>
    /// Flip-card heroes: position to hero idx.
    /// </summary>
    public Dictionary<int, int> LuckHeros = new Dictionary<int, int>();

    /// <summary>
    /// One row per EventFoster.EType: [type, 0] the level, [type, 1] the exp (a kind's other
    /// spellings share its row).
    /// </summary>
    public int[,] ExpFoster = new int[new HashSet<EventFoster.EType>((EventFoster.EType[])Enum.GetValues(typeof(EventFoster.EType))).Count, 2];

    public int TotalDiamond
    {
        get
        {
            return Diamond + FreeDiamond;
        }
    }
}
