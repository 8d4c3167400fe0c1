using System.Collections.Generic;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // Chat, friends and guild requests of the GameScene table.

    /// <summary>
    /// A world chat line; the server sends it to every player with the sender's name and
    /// portrait. Type 0 is a player's line; any other type is a system notice whose S_Head is a
    /// localization key and whose Context holds its '|'-separated arguments.
    /// </summary>
    public class PublicChat : SendPacket
    {
        public string Context;
        public int Type;

        public string S_DispTitle;
        public int S_Head;

        public PublicChat() : base(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cPublicChat) { }
    }

    /// <summary>A guild chat line, sent to the guild's members.</summary>
    public class GuildChat_UDP : SendPacket
    {
        public string Context;

        public string S_DispTitle;
        public int S_Head;

        public GuildChat_UDP() : base(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cGuildChat_UDP) { }
    }

    /// <summary>A GM command; the reply is the server's answer text.</summary>
    public class GMCommand : SendPacket
    {
        public string Context;

        public GMCommand() : base(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cCommand) { }
    }

    /// <summary>The latest lines of a chat channel (Type as UI_GuildChat_Logic.ChatType).</summary>
    public class ChatHistory : SendPacket
    {
        public int Type;

        public string[] S_DispTitle;
        public string[] S_Context;
        public int[] S_Head;
        public long[] S_Time;

        public ChatHistory() : base(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cChatHistory) { }
    }

    /// <summary>The friend list.</summary>
    public class FriendsInfo : SendPacket
    {
        public int S_MaxFriendAmount;
        public BaseFriend[] S_FriendsList;

        public FriendsInfo() : base(ProtocolCategory.App, 0x005C) { }
    }

    /// <summary>Pending friend requests.</summary>
    public class RequestFriendsInfo : SendPacket
    {
        public BaseFriend[] S_RequestList;

        public RequestFriendsInfo() : base(ProtocolCategory.App, 0x005D) { }
    }

    /// <summary>Gift state: friends whose gift can be collected (by idx), friends already given one.</summary>
    public class GetFriendsGift : SendPacket
    {
        public Dictionary<int, bool> S_CollectGiftList;
        public List<int> S_DonateList;

        public GetFriendsGift() : base(ProtocolCategory.App, 0x0060) { }
    }

    /// <summary>Looks a player up by name.</summary>
    public class FindFriends : SendPacket
    {
        public string Name;

        public BaseFriend[] S_FriendInfo;

        public FindFriends() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_FINDFRIENDS) { }
    }

    /// <summary>Asks a player, by name, to be friends.</summary>
    public class RequestAddFriends : SendPacket
    {
        public string Name;

        public RequestAddFriends() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_REQUESTADDFRIENDS) { }
    }

    /// <summary>Accepts or refuses a friend request (Idx 0: all of them).</summary>
    public class ResponseAddFriends : SendPacket
    {
        public int Idx;
        public bool IsAccept;

        public ResponseAddFriends() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_RESPONSEADDFRIENDS) { }
    }

    /// <summary>Removes a friend.</summary>
    public class DeleteFriends : SendPacket
    {
        public int Idx;

        public DeleteFriends() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_DELETEFRIENDS) { }
    }

    /// <summary>Gives a gift to a friend (Idx 0: to all); the reply counts the friends given one.</summary>
    public class DonateFriendGift : SendPacket
    {
        public int Idx;

        public int S_Count;

        public DonateFriendGift() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_DONATEFRIENDGIFT) { }
    }

    /// <summary>Collects every gift waiting; the reply counts them.</summary>
    public class CollectFriendGift : SendPacket
    {
        public int S_Count;

        public CollectFriendGift() : base(ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_COLLECTFRIENDGIFT) { }
    }

    /// <summary>Guilds to join, and those the player applied to.</summary>
    public class GetNewGuild : SendPacket
    {
        public ArrayList<Guild> S_NewGuildList;
        public ArrayList<Guild> S_ApplyGuildList;

        public GetNewGuild() : base(ProtocolCategory.MISC, (short)MiscType.GetNewGuild) { }
    }

    /// <summary>Guilds whose name holds Name.</summary>
    public class SearchGuild : SendPacket
    {
        public string Name;

        public ArrayList<Guild> S_GuildList;

        public SearchGuild() : base(ProtocolCategory.MISC, (short)MiscType.SearchGuild) { }
    }

    /// <summary>Guild ranking (Type 0: by glory); the reply carries the player's guild's rank.</summary>
    public class GetGuildRank : SendPacket
    {
        public int Type;

        public ArrayList<Guild> S_GuildList;
        public int S_MyRank;

        public GetGuildRank() : base(ProtocolCategory.MISC, (short)MiscType.GetGuildRank) { }
    }

    /// <summary>Buys Count of a guild shop item.</summary>
    public class BuyGuildGoods : SendPacket
    {
        public int Idx;
        public int Count;

        public BuyGuildGoods() : base(ProtocolCategory.MISC, (short)MiscType.BuyGuildGoods) { }
    }

    /// <summary>Founds a guild with a name and a banner.</summary>
    public class CreateGuild : SendPacket
    {
        public string Name;
        public int BannerIdx;

        public CreateGuild() : base(ProtocolCategory.MISC, (short)MiscType.CreateGuild) { }
    }

    /// <summary>Applies to join a guild by name.</summary>
    public class ApplyJoinGuild : SendPacket
    {
        public string Name;

        public ApplyJoinGuild() : base(ProtocolCategory.MISC, (short)MiscType.ApplyJoinGuild) { }
    }

    /// <summary>Withdraws an application to a guild.</summary>
    public class CancelGuildApply : SendPacket
    {
        public string Name;

        public CancelGuildApply() : base(ProtocolCategory.MISC, (short)MiscType.CancelApply) { }
    }

    /// <summary>The player's guild, the player's member entry and the guild war state.</summary>
    public class EnterGuild : SendPacket
    {
        public Guild S_GuildInfo;
        public GuildMember S_SelfInfo;
        public int S_GuildWarStatus;
        public long S_GuildWarRegistrationTime;
        public bool S_JoinedGuildWar;

        public EnterGuild() : base(ProtocolCategory.MISC, (short)MiscType.EnterGuild) { }
    }

    /// <summary>A page of the guild's members.</summary>
    public class GetGuildMembers : SendPacket
    {
        public int Page;

        public List<GuildMember> S_MemberList;

        public GetGuildMembers() : base(ProtocolCategory.MISC, (short)MiscType.GetGuildBaseMemberLIst) { }
    }

    /// <summary>Gives a member a role (0 member, 1 vice chairman, 2 leader).</summary>
    public class SetGuildAdmin : SendPacket
    {
        public int TargetIdx;
        public int TargetType;

        public SetGuildAdmin() : base(ProtocolCategory.MISC, (short)MiscType.SetGuildAdmin) { }
    }

    /// <summary>Changes the guild's banner.</summary>
    public class SetGuildBanner : SendPacket
    {
        public int FlagIdx;

        public SetGuildBanner() : base(ProtocolCategory.MISC, (short)MiscType.SetGuildBanner) { }
    }

    /// <summary>Expels a member.</summary>
    public class RemoveGuildMember : SendPacket
    {
        public int TargetIdx;

        public RemoveGuildMember() : base(ProtocolCategory.MISC, (short)MiscType.RemoveGuildMember) { }
    }

    /// <summary>Leaves the guild; the reply gives the next time the player may apply to one.</summary>
    public class ExitGuild : SendPacket
    {
        public long S_NextApplyGuildTime;

        public ExitGuild() : base(ProtocolCategory.MISC, (short)MiscType.ExitGuild) { }
    }

    /// <summary>Publishes the guild notice.</summary>
    public class PublishGuildNotice : SendPacket
    {
        public string Notice;

        public PublishGuildNotice() : base(ProtocolCategory.MISC, (short)MiscType.PublishGuildNotice) { }
    }

    /// <summary>A page of applications to the guild, and how many there are.</summary>
    public class GetGuildApply : SendPacket
    {
        public int Page;

        public int S_ApplyAmount;
        public List<GuildApply> S_ApplyList;

        public GetGuildApply() : base(ProtocolCategory.MISC, (short)MiscType.GetGuildApply) { }
    }

    /// <summary>Accepts or refuses an application (IsAll: refuses them all).</summary>
    public class AcceptGuildApply : SendPacket
    {
        public bool IsAccept;
        public bool IsAll;
        public int Idx;

        public GuildMember S_Member;

        public AcceptGuildApply() : base(ProtocolCategory.MISC, (short)MiscType.AcceptGuildApply) { }
    }

    /// <summary>Signs the guild up for the next guild war.</summary>
    public class JoiningGuildWar : SendPacket
    {
        public JoiningGuildWar() : base(ProtocolCategory.MISC, (short)MiscType.JoiningGuildWar) { }
    }

    /// <summary>The current guild war: the enemy guild and members, scores, round results (bits).</summary>
    public class GuildWarInfo : SendPacket
    {
        public string S_EnemyGuild;
        public List<GuildMember> S_EnemyList;
        public int S_MyScore;
        public int S_EnemyScore;
        public int S_TotalWinCount;
        public int S_TotalBattleResult;

        public GuildWarInfo() : base(ProtocolCategory.MISC, (short)MiscType.GuildWarInfo) { }
    }

    /// <summary>Reports a guild war fight against the enemy at Pos; the reply gives the scores.</summary>
    public class GuildWarReportInfo : SendPacket
    {
        public bool IsWin;
        public int Pos;

        public int S_Score;
        public int S_TotalScore;

        public GuildWarReportInfo() : base(ProtocolCategory.MISC, (short)MiscType.GuildWarReportInfo) { }
    }

    /// <summary>The guild war's fight reports.</summary>
    public class GuildWarReportList : SendPacket
    {
        public List<GuildWarReport> S_ReportList;

        public GuildWarReportList() : base(ProtocolCategory.MISC, (short)MiscType.GuildWarReportList) { }
    }
}

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    /// <summary>
    /// One application to the guild: the application's idx, the player applying and when.
    /// </summary>
    public class GuildApply
    {
        public int Idx;
        public int PlayerIdx;
        public string Name;
        public int PlayerLevel;
        public long ApplyTime;
    }
}
