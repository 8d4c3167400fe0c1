// Stand-in for the game server's chat, friend and guild requests (see Program.cs). What a player
// does to another reaches the other's state, and the other's client where it takes a push: world
// chat lines go to every player signed in, guild lines to the guild's members, friend requests,
// friendships and gifts to the friend, applications to the guild's officers, a membership to the
// member. The guild war and GVG are in Handlers.GuildWar.cs.
using System;
using System.Collections.Generic;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using WelbeDex.Classes.Utils;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    public static partial class Handlers
    {
        private const int CHAT_HISTORY = 50;
        /// <summary>Members and applications a page, as the client pages them (GuildController.PerPage).</summary>
        private const int GUILD_PAGE = 6;
        /// <summary>The stand-in's price of a guild shop good, in diamonds (no table holds one).</summary>
        private const int GUILD_GOODS_DIAMONDS = 1;

        #region chat
        private static void AddChat(List<string[]> channel, PlayerState st, string context)
        {
            channel.Add(new string[] { st.Player.Name, context, st.Player.IconIdx.ToString(), PlayerState.Now.ToString() });
            if (channel.Count > CHAT_HISTORY)
            {
                channel.RemoveAt(0);
            }
        }

        /// <summary>A world chat line, sent back with the sender's name and portrait, and to every other player signed in.</summary>
        static void PublicChat(Session s, NetPacket.PublicChat p)
        {
            PlayerState st = s.State;
            AddChat(st.WorldChat, st, p.Context);
            p.Type = 0;
            p.S_DispTitle = st.Player.Name;
            p.S_Head = st.Player.IconIdx;
            foreach (PlayerState other in s.Store.Players)
            {
                if (other != st)
                {
                    s.PushTo(other, p);
                }
            }
        }

        static void GuildChat_UDP(Session s, NetPacket.GuildChat_UDP p)
        {
            PlayerState st = s.State;
            if (st.Guild == null)
            {
                throw PlayerState.Refuse("not in a guild");
            }
            AddChat(st.GuildChat, st, p.Context);
            p.S_DispTitle = st.Player.Name;
            p.S_Head = st.Player.IconIdx;
            foreach (PlayerState member in s.Store.Members(st.Guild))
            {
                if (member != st)
                {
                    s.PushTo(member, p);
                }
            }
        }

        static void ChatHistory(Session s, NetPacket.ChatHistory p)
        {
            PlayerState st = s.State;
            List<string[]> lines = p.Type == (int)UI_GuildChat_Logic.ChatType.WorldChat ? st.WorldChat
                : p.Type == (int)UI_GuildChat_Logic.ChatType.GuildChat && st.Guild != null ? st.GuildChat : new List<string[]>();
            p.S_DispTitle = new string[lines.Count];
            p.S_Context = new string[lines.Count];
            p.S_Head = new int[lines.Count];
            p.S_Time = new long[lines.Count];
            for (int i = 0; i < lines.Count; i++)
            {
                p.S_DispTitle[i] = lines[i][0];
                p.S_Context[i] = lines[i][1];
                p.S_Head[i] = int.Parse(lines[i][2]);
                p.S_Time[i] = long.Parse(lines[i][3]);
            }
        }

        /// <summary>
        /// GM commands, "name args": gold N, diamond N, vigor N, goods IDX N (an heirloom too),
        /// hero IDX, task IDX N (sets a task's progress), mail TITLE (a mail with the first chest),
        /// notice TEXT (a roll notice), news TEXT (a news entry with its banner, and the push that
        /// has the client read the news again), rate (the push that asks for a rating). The reply
        /// is the outcome.
        /// </summary>
        static void GMCommand(Session s, NetPacket.GMCommand p)
        {
            PlayerState st = s.State;
            string[] words = (p.Context ?? string.Empty).Trim().Split(new char[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int a0 = 0, a1 = 0;
            if (args.Length > 0)
            {
                int.TryParse(args[0], out a0);
            }
            if (args.Length > 1)
            {
                int.TryParse(args[1], out a1);
            }
            switch (words[0].ToLowerInvariant())
            {
                case "gold":
                    st.Player.Gold = Math.Max(0, st.Player.Gold + a0);
                    st.PushAttribute(s, SnapGamePlayer.SGOLD, st.Player.Gold);
                    p.Context = "gold " + st.Player.Gold;
                    break;
                case "diamond":
                    st.Player.FreeDiamond = Math.Max(0, st.Player.FreeDiamond + a0);
                    st.PushDiamond(s);
                    p.Context = "diamonds " + st.Player.TotalDiamond;
                    break;
                case "vigor":
                    st.SetVigor(st.Vigor + a0);
                    st.PushVigor(s);
                    p.Context = "vigor " + st.Vigor;
                    break;
                case "goods":
                case "hero":
                    st.Give(s, a0, words[0] == "hero" ? 1 : Math.Max(1, a1));
                    p.Context = "gave " + a0;
                    break;
                case "task":
                    {
                        Dictionary<int, int> tasks = st.DailyTasks.ContainsKey(a0) ? st.DailyTasks : st.GuideTasks;
                        Task task = Task.TaskFether.GetTaskCopy(a0);
                        if (task == null)
                        {
                            throw PlayerState.Refuse("no task " + a0);
                        }
                        tasks[a0] = a1;
                        s.Push(new NetPacket.SnapshotTask { Type = tasks == st.DailyTasks ? Task.TaskType.EveryDay : Task.TaskType.Novice, Idx = a0, Amount = a1 });
                        p.Context = "task " + a0 + " at " + a1;
                        break;
                    }
                case "mail":
                    {
                        List<Chest> chests = ConfigDatabase.Instance.GetList<Chest>();
                        Mail mail = new Mail();
                        mail.Idx = st.NextMailIdx++;
                        mail.Title = rest;
                        mail.Content = rest;
                        mail.From = "GM";
                        mail.Time = PlayerState.Now;
                        mail.LifeTime = PlayerState.Now + 7 * PlayerState.DAY;
                        mail.Rewards = chests.Count > 0 ? new int[,] { { chests[0].Idx, 1 } } : new int[0, 2];
                        st.Mails.Add(mail);
                        s.Push(new NetPacket.SnapshotMail { Count = st.Mails.Count });
                        // The new mail itself, as a page that the client adds to its list and count.
                        s.Push(new NetPacket.GetMailList { S_Count = 1, S_MailList = new List<Mail> { mail } });
                        p.Context = "mail " + mail.Idx;
                        break;
                    }
                case "notice":
                    s.PushAfter(new NetPacket.Notices { Content = rest });
                    p.Context = "notice sent";
                    break;
                case "news":
                    p.Context = "news " + WebServer.Instance.AddNews(rest).idx;
                    s.PushAfter(new NetPacket.UpdateNews());
                    break;
                case "rate":
                    s.PushAfter(new NetPacket.EvaluateApp());
                    p.Context = "rating asked";
                    break;
                default:
                    p.Context = "unknown command: " + words[0];
                    break;
            }
        }
        #endregion

        #region friends
        static void FriendsInfo(Session s, NetPacket.FriendsInfo p)
        {
            NetPacket.FriendsInfo info = s.State.FriendsInfo(s.Store);
            p.S_MaxFriendAmount = info.S_MaxFriendAmount;
            p.S_FriendsList = info.S_FriendsList;
        }

        static void RequestFriendsInfo(Session s, NetPacket.RequestFriendsInfo p)
        {
            p.S_RequestList = s.State.RequestFriendsInfo(s.Store).S_RequestList;
        }

        static void GetFriendsGift(Session s, NetPacket.GetFriendsGift p)
        {
            NetPacket.GetFriendsGift gifts = s.State.GetFriendsGift();
            p.S_CollectGiftList = gifts.S_CollectGiftList;
            p.S_DonateList = gifts.S_DonateList;
        }

        /// <summary>
        /// Players by name or idx. The asking player's own row too: the friends screen never asks
        /// for it, but a guild member's own row in the guild asks its own name for the detail that
        /// holds the leave button (FriendBridge._OnSearchFriend).
        /// </summary>
        static void FindFriends(Session s, NetPacket.FindFriends p)
        {
            List<BaseFriend> found = new List<BaseFriend>();
            foreach (PlayerState other in s.Store.Players)
            {
                if (other.Player != null && !string.IsNullOrEmpty(other.Player.Name)
                    && (other.Player.Name == p.Name || other.Player.Idx.ToString() == p.Name))
                {
                    found.Add(other.AsFriend());
                }
            }
            p.S_FriendInfo = found.ToArray();
        }

        /// <summary>
        /// Asks the named player to be friends: the request waits in that player's list (its client
        /// is sent the friend notice; the friends screen asks for the list as it opens, and a list
        /// pushed to an open screen would add its rows a second time, InitFriendUI), unless they are
        /// friends already or either list is full.
        /// </summary>
        static void RequestAddFriends(Session s, NetPacket.RequestAddFriends p)
        {
            PlayerState st = s.State;
            PlayerState other = s.Lock(s.Store.ByName(p.Name));
            if (other == null || other == st)
            {
                throw new Refusal(LocalizeUtils.LoginUI_Warning_YongHuBuCunZai, "no other player " + p.Name);
            }
            if (st.Friends.Contains(other.Player.Idx) || st.Friends.Count >= GameSetting.Instance.MaxFriendAmount || other.Friends.Count >= GameSetting.Instance.MaxFriendAmount)
            {
                throw PlayerState.Refuse("cannot befriend " + p.Name);
            }
            if (!other.FriendRequests.Contains(st.Player.Idx))
            {
                other.FriendRequests.Add(st.Player.Idx);
            }
            s.PushTo(other, new NetPacket.SnapshotNotification());
        }

        /// <summary>
        /// Accepts or refuses the request of the player Idx (0: every request). Accepted, each is
        /// in the other's list, as both clients are told.
        /// </summary>
        static void ResponseAddFriends(Session s, NetPacket.ResponseAddFriends p)
        {
            PlayerState st = s.State;
            if (p.Idx != 0 && !st.FriendRequests.Contains(p.Idx))
            {
                throw PlayerState.Refuse("no friend request from " + p.Idx);
            }
            foreach (int idx in st.FriendRequests.ToArray())
            {
                if (p.Idx != 0 && idx != p.Idx)
                {
                    continue;
                }
                st.FriendRequests.Remove(idx);
                PlayerState other = s.Lock(s.Store.ByIdx(idx));
                if (!p.IsAccept || other == null || st.Friends.Contains(idx))
                {
                    continue;
                }
                st.Friends.Add(idx);
                other.Friends.Add(st.Player.Idx);
                other.FriendRequests.Remove(st.Player.Idx);
                s.PushAfter(new NetPacket.SnapshotFriendsList { IsAdd = true, FriendsList = new List<BaseFriend> { other.AsFriend() } });
                s.PushTo(other, new NetPacket.SnapshotFriendsList { IsAdd = true, FriendsList = new List<BaseFriend> { st.AsFriend() } });
            }
        }

        /// <summary>Ends a friendship on both sides; both clients are told.</summary>
        static void DeleteFriends(Session s, NetPacket.DeleteFriends p)
        {
            PlayerState st = s.State;
            if (!st.Friends.Remove(p.Idx))
            {
                throw PlayerState.Refuse("no friend " + p.Idx);
            }
            PlayerState other = s.Lock(s.Store.ByIdx(p.Idx));
            if (other == null)
            {
                return;
            }
            other.Friends.Remove(st.Player.Idx);
            s.PushAfter(new NetPacket.SnapshotFriendsList { IsAdd = false, FriendsList = new List<BaseFriend> { other.AsFriend() } });
            s.PushTo(other, new NetPacket.SnapshotFriendsList { IsAdd = false, FriendsList = new List<BaseFriend> { st.AsFriend() } });
        }

        /// <summary>
        /// Gives today's gift to a friend (Idx 0: to every friend not given one today); it waits
        /// in the friend's gifts (pushed to its client). S_Count counts the gifts given.
        /// </summary>
        static void DonateFriendGift(Session s, NetPacket.DonateFriendGift p)
        {
            PlayerState st = s.State;
            if (p.Idx != 0 && !st.Friends.Contains(p.Idx))
            {
                throw PlayerState.Refuse("no friend " + p.Idx);
            }
            st.GiftDayStarts();
            p.S_Count = 0;
            foreach (int idx in st.Friends)
            {
                PlayerState other = s.Lock(s.Store.ByIdx(idx));
                if ((p.Idx != 0 && idx != p.Idx) || other == null || st.GiftsGiven.Contains(idx))
                {
                    continue;
                }
                st.GiftsGiven.Add(idx);
                other.GiftDayStarts();
                if (!other.FriendGifts.ContainsKey(st.Player.Idx))
                {
                    other.FriendGifts[st.Player.Idx] = true;
                }
                s.PushTo(other, other.GetFriendsGift());
                s.PushTo(other, new NetPacket.SnapshotNotification());
                p.S_Count++;
            }
        }

        /// <summary>Collects today's gifts waiting: each opens the friend gift chest (FriendGiftChestIdx). S_Count counts them.</summary>
        static void CollectFriendGift(Session s, NetPacket.CollectFriendGift p)
        {
            PlayerState st = s.State;
            st.GiftDayStarts();
            p.S_Count = 0;
            foreach (int idx in new List<int>(st.FriendGifts.Keys))
            {
                if (st.FriendGifts[idx])
                {
                    st.FriendGifts[idx] = false;
                    st.OpenChest(s, GameSetting.Instance.FriendGiftChestIdx);
                    p.S_Count++;
                }
            }
        }
        #endregion

        #region guild
        private static Guild MyGuild(PlayerState st)
        {
            if (st.Guild == null)
            {
                throw PlayerState.Refuse("not in a guild");
            }
            return st.Guild;
        }

        private static GuildMember Self(PlayerState st)
        {
            return MyGuild(st).MemberList.Find(m => m.Idx == st.Player.Idx);
        }

        /// <summary>The player's own post in the guild, refused unless it is the leader's or a vice chairman's.</summary>
        private static GuildMember Officer(PlayerState st)
        {
            GuildMember self = Self(st);
            if (self == null || self.Type == GuildMember.GuildMemberType.Member)
            {
                throw PlayerState.Refuse("not an officer of the guild");
            }
            return self;
        }

        private static NetPacket.SnapshotGuild GuildSnapshot(PlayerState st)
        {
            GamePlayer player = st.Player;
            return new NetPacket.SnapshotGuild { Glory = player.Glory, GuildName = player.GuildName, NextApplyGuildTime = player.NextApplyGuildTime };
        }

        /// <summary>
        /// Glory earned for the guild (the guild shop's currency, UI_CommonShop_Logic): the
        /// player's, and the member's as the member list shows it; the client is told.
        /// </summary>
        private static void GiveGlory(Session s, PlayerState st, int glory)
        {
            st.Player.Glory += glory;
            GuildMember self = Self(st);
            if (self != null)
            {
                self.Glory += glory;
            }
            s.Push(GuildSnapshot(st));
        }

        /// <summary>The player joins the guild with that post; its applications end (its client is told).</summary>
        private static GuildMember Join(Session s, PlayerState st, Guild guild, GuildMember.GuildMemberType type)
        {
            GuildMember member = new GuildMember();
            member.Idx = st.Player.Idx;
            member.Name = st.Player.Name;
            member.IconIdx = st.Player.IconIdx;
            member.Level = st.Heroes.Count > 0 ? st.Heroes[0].Level : 1;
            member.LastLoginTime = st.LoginTime;
            member.Type = type;
            guild.MemberList.Add(member);
            guild.MemberAmount = guild.MemberList.Count;
            st.Guild = guild;
            st.GuildChat = s.Store.GuildChat(guild);
            st.GuildApplications.Clear();
            st.Player.GuildName = guild.Name;
            s.PushTo(st, GuildSnapshot(st));
            return member;
        }

        /// <summary>
        /// The player leaves its guild, free to join another after a day (its client is told). A
        /// leader leaving hands the guild to a vice chairman, else to the first member; the last
        /// member leaving ends it.
        /// </summary>
        private static void Leave(Session s, PlayerState st)
        {
            Guild guild = MyGuild(st);
            GuildMember self = Self(st);
            guild.MemberList.RemoveAll(m => m.Idx == st.Player.Idx);
            guild.MemberAmount = guild.MemberList.Count;
            if (self != null && self.Type == GuildMember.GuildMemberType.Leader && guild.MemberList.Count > 0)
            {
                guild.SetLeader(guild.MemberList.Find(m => m.Type == GuildMember.GuildMemberType.ViceChairman) ?? guild.MemberList[0]);
            }
            guild.ViceChairmanAmount = guild.MemberList.FindAll(m => m.Type == GuildMember.GuildMemberType.ViceChairman).Count;
            st.Guild = null;
            st.Player.GuildName = string.Empty;
            st.Player.NextApplyGuildTime = PlayerState.Now + PlayerState.DAY;
            s.PushTo(st, GuildSnapshot(st));
        }

        /// <summary>Guilds to join: every guild (the player has none), those applied to listed apart.</summary>
        static void GetNewGuild(Session s, NetPacket.GetNewGuild p)
        {
            PlayerState st = s.State;
            p.S_NewGuildList = new ArrayList<Guild>();
            p.S_ApplyGuildList = new ArrayList<Guild>();
            foreach (Guild guild in s.Store.Guilds)
            {
                if (guild != st.Guild)
                {
                    (st.GuildApplications.ContainsKey(guild.Idx) ? p.S_ApplyGuildList : p.S_NewGuildList).Add(guild);
                }
            }
        }

        static void SearchGuild(Session s, NetPacket.SearchGuild p)
        {
            p.S_GuildList = new ArrayList<Guild>();
            foreach (Guild guild in s.Store.Guilds)
            {
                if (!string.IsNullOrEmpty(p.Name) && guild.Name.Contains(p.Name))
                {
                    p.S_GuildList.Add(guild);
                }
            }
        }

        /// <summary>The ranking holds every guild, by glory; the player's guild's place (0: none).</summary>
        static void GetGuildRank(Session s, NetPacket.GetGuildRank p)
        {
            List<Guild> guilds = s.Store.Guilds;
            guilds.Sort((a, b) => b.Glory.CompareTo(a.Glory));
            p.S_GuildList = new ArrayList<Guild>();
            p.S_GuildList.AddRange(guilds);
            p.S_MyRank = guilds.IndexOf(s.State.Guild) + 1;
        }

        static void BuyGuildGoods(Session s, NetPacket.BuyGuildGoods p)
        {
            if (p.Count <= 0)
            {
                throw PlayerState.Refuse("nothing to buy");
            }
            s.State.Pay(s, 0, p.Count * GUILD_GOODS_DIAMONDS);
            s.State.Give(s, p.Idx, p.Count);
        }

        /// <summary>
        /// Founds a guild of a name no guild has, for CreateGuildGold and the CreateGuildItem goods,
        /// with the player as its leader. The client reads the reply as BuyGuildGoods does: the
        /// goods spent.
        /// </summary>
        static NetPacket.BuyGuildGoods CreateGuild(Session s, NetPacket.CreateGuild p)
        {
            PlayerState st = s.State;
            string name = p.Name == null ? string.Empty : p.Name.Trim();
            if (st.Guild != null || name.Length == 0 || PlayerState.Now < st.Player.NextApplyGuildTime || s.Store.GuildByName(name) != null)
            {
                throw PlayerState.Refuse("cannot found guild '" + p.Name + "'");
            }
            int[] item = GameSetting.Instance.CreateGuildItem;
            st.PayGoods(s, item[0], item[1]);
            st.Pay(s, GameSetting.Instance.CreateGuildGold, 0);

            Guild guild = new Guild();
            guild.Idx = s.Store.NewGuildIdx();
            guild.Name = name;
            guild.BannerIdx = p.BannerIdx;
            guild.Level = 1;
            guild.Notice = string.Empty;
            guild.MemberList = new ArrayList<GuildMember>();
            guild.SetLeader(Join(s, st, guild, GuildMember.GuildMemberType.Leader));
            return new NetPacket.BuyGuildGoods { Idx = item[0], Count = item[1] };
        }

        /// <summary>
        /// Applies to the named guild (not while in one, nor within a day of leaving one); the
        /// guild's officers signed in get the application list.
        /// </summary>
        static void ApplyJoinGuild(Session s, NetPacket.ApplyJoinGuild p)
        {
            PlayerState st = s.State;
            Guild guild = s.Store.GuildByName(p.Name);
            if (guild == null || st.Guild != null || PlayerState.Now < st.Player.NextApplyGuildTime)
            {
                throw PlayerState.Refuse("cannot apply to guild " + p.Name);
            }
            st.GuildApplications[guild.Idx] = PlayerState.Now;
            foreach (PlayerState member in s.Store.Members(guild))
            {
                GuildMember post = Self(member);
                if (post != null && post.Type != GuildMember.GuildMemberType.Member)
                {
                    NetPacket.GetGuildApply list = new NetPacket.GetGuildApply();
                    FillApplications(s, guild, list);
                    s.PushTo(member, list);
                }
            }
        }

        static void CancelGuildApply(Session s, NetPacket.CancelGuildApply p)
        {
            Guild guild = s.Store.GuildByName(p.Name);
            if (guild == null || !s.State.GuildApplications.Remove(guild.Idx))
            {
                throw PlayerState.Refuse("no application to " + p.Name);
            }
        }

        /// <summary>
        /// The player's guild and own member entry, and the guild war's state. The guild comes with
        /// its leader and no members: the client asks for them by GetGuildMembers pages as its lobby
        /// opens, and that reply shows the player's post there (the leader's management).
        /// </summary>
        static void EnterGuild(Session s, NetPacket.EnterGuild p)
        {
            PlayerState st = s.State;
            Guild guild = MyGuild(st);
            p.S_GuildInfo = new Guild
            {
                Idx = guild.Idx, Name = guild.Name, BannerIdx = guild.BannerIdx, Glory = guild.Glory, Level = guild.Level, Notice = guild.Notice,
                MemberAmount = guild.MemberAmount, ViceChairmanAmount = guild.ViceChairmanAmount, MemberList = new ArrayList<GuildMember>(),
            };
            p.S_GuildInfo.SetLeader(guild.GetLeader());
            p.S_SelfInfo = Self(st);
            GuildWarState(s, st.Guild, p);
        }

        /// <summary>
        /// A page of the guild's members, GUILD_PAGE a page: the page the client asks for (the
        /// members it holds over GUILD_PAGE, rounded up) starts at the first member it lacks.
        /// </summary>
        static void GetGuildMembers(Session s, NetPacket.GetGuildMembers p)
        {
            List<GuildMember> members = MyGuild(s.State).MemberList;
            int first = Math.Max(0, p.Page) * GUILD_PAGE;
            p.S_MemberList = first < members.Count ? members.GetRange(first, Math.Min(GUILD_PAGE, members.Count - first)) : new List<GuildMember>();
        }

        /// <summary>
        /// The leader gives another member a post (TargetType: 0 member, 1 vice chairman, 2 the
        /// leadership, the leader stepping down to vice chairman).
        /// </summary>
        static void SetGuildAdmin(Session s, NetPacket.SetGuildAdmin p)
        {
            PlayerState st = s.State;
            Guild guild = MyGuild(st);
            GuildMember target = guild.MemberList.Find(m => m.Idx == p.TargetIdx);
            if (Officer(st).Type != GuildMember.GuildMemberType.Leader || p.TargetIdx == st.Player.Idx || target == null
                || p.TargetType < (int)GuildMember.GuildMemberType.Member || p.TargetType > (int)GuildMember.GuildMemberType.Leader)
            {
                throw PlayerState.Refuse("no other member " + p.TargetIdx + " to make " + p.TargetType);
            }
            if (p.TargetType == (int)GuildMember.GuildMemberType.Leader)
            {
                guild.SetLeader(target);
            }
            else
            {
                target.Type = (GuildMember.GuildMemberType)p.TargetType;
            }
            guild.ViceChairmanAmount = guild.MemberList.FindAll(m => m.Type == GuildMember.GuildMemberType.ViceChairman).Count;
        }

        /// <summary>Changes the guild's banner for the new flag's ChangeFlagCost in gold, as the banner screen shows and checks it.</summary>
        static void SetGuildBanner(Session s, NetPacket.SetGuildBanner p)
        {
            Guild guild = MyGuild(s.State);
            GuildFlag flag = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(p.FlagIdx);
            if (flag == null)
            {
                throw PlayerState.Refuse("no banner " + p.FlagIdx);
            }
            s.State.Pay(s, flag.ChangeFlagCost, 0);
            guild.BannerIdx = p.FlagIdx;
        }

        /// <summary>An officer expels a member of a lower post.</summary>
        static void RemoveGuildMember(Session s, NetPacket.RemoveGuildMember p)
        {
            PlayerState st = s.State;
            GuildMember target = MyGuild(st).MemberList.Find(m => m.Idx == p.TargetIdx);
            PlayerState other = s.Lock(s.Store.ByIdx(p.TargetIdx));
            if (p.TargetIdx == st.Player.Idx || target == null || target.Type >= Officer(st).Type)
            {
                throw PlayerState.Refuse("cannot expel " + p.TargetIdx);
            }
            if (other != null && other.Guild == st.Guild)
            {
                Leave(s, other);
            }
            else
            {
                st.Guild.MemberList.Remove(target);
                st.Guild.MemberAmount = st.Guild.MemberList.Count;
            }
        }

        /// <summary>Leaves the guild (see Leave).</summary>
        static void ExitGuild(Session s, NetPacket.ExitGuild p)
        {
            PlayerState st = s.State;
            Leave(s, st);
            p.S_NextApplyGuildTime = st.Player.NextApplyGuildTime;
        }

        static void PublishGuildNotice(Session s, NetPacket.PublishGuildNotice p)
        {
            MyGuild(s.State).Notice = p.Notice ?? string.Empty;
        }

        /// <summary>A page of the applications to the guild: each is the applying player's, under its idx.</summary>
        private static void FillApplications(Session s, Guild guild, NetPacket.GetGuildApply p)
        {
            List<NetPacket.GuildApply> all = new List<NetPacket.GuildApply>();
            foreach (PlayerState other in s.Store.Players)
            {
                long time;
                if (other.Player != null && other.Guild == null && other.GuildApplications.TryGetValue(guild.Idx, out time))
                {
                    all.Add(new NetPacket.GuildApply
                    {
                        Idx = other.Player.Idx, PlayerIdx = other.Player.Idx, Name = other.Player.Name,
                        PlayerLevel = other.Heroes.Count > 0 ? other.Heroes[0].Level : 1, ApplyTime = time,
                    });
                }
            }
            int first = Math.Max(0, p.Page) * GUILD_PAGE;
            p.S_ApplyAmount = all.Count;
            p.S_ApplyList = first < all.Count ? all.GetRange(first, Math.Min(GUILD_PAGE, all.Count - first)) : new List<NetPacket.GuildApply>();
        }

        static void GetGuildApply(Session s, NetPacket.GetGuildApply p)
        {
            FillApplications(s, MyGuild(s.State), p);
        }

        /// <summary>
        /// An officer accepts or refuses the application of the player Idx, or refuses them all
        /// (IsAll). Accepted, the player is a member (its client is told); S_Member is the member,
        /// or for a refusal the applicant under its idx (the client drops the application by it).
        /// </summary>
        static void AcceptGuildApply(Session s, NetPacket.AcceptGuildApply p)
        {
            PlayerState st = s.State;
            Guild guild = MyGuild(st);
            Officer(st);
            if (p.IsAll)
            {
                foreach (PlayerState other in s.Store.Players)
                {
                    if (other.GuildApplications.ContainsKey(guild.Idx))
                    {
                        s.Lock(other).GuildApplications.Remove(guild.Idx);
                    }
                }
                p.S_Member = Self(st);
                return;
            }
            PlayerState applicant = s.Lock(s.Store.ByIdx(p.Idx));
            if (applicant == null || applicant.Guild != null || !applicant.GuildApplications.Remove(guild.Idx))
            {
                throw PlayerState.Refuse("no application " + p.Idx);
            }
            p.S_Member = p.IsAccept ? Join(s, applicant, guild, GuildMember.GuildMemberType.Member) : new GuildMember { Idx = p.Idx, Name = applicant.Player.Name };
        }
        #endregion
    }
}
