// Stand-in for the game server's chat, friend and guild requests (see Program.cs). This server
// holds one player, so there is nobody else to befriend, apply to or fight: those requests find
// no one; the player's own guild works.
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
        private const int GUILD_PAGE = 20;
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

        /// <summary>A world chat line, sent back with the sender's name and portrait.</summary>
        static void PublicChat(Session s, NetPacket.PublicChat p)
        {
            PlayerState st = s.State;
            AddChat(st.WorldChat, st, p.Context);
            p.Type = 0;
            p.S_DispTitle = st.Player.Name;
            p.S_Head = st.Player.IconIdx;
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
            p.S_MaxFriendAmount = GameSetting.Instance.MaxFriendAmount;
            p.S_FriendsList = new BaseFriend[0];
        }

        static void RequestFriendsInfo(Session s, NetPacket.RequestFriendsInfo p)
        {
            p.S_RequestList = new BaseFriend[0];
        }

        static void GetFriendsGift(Session s, NetPacket.GetFriendsGift p)
        {
            p.S_CollectGiftList = new Dictionary<int, bool>();
            p.S_DonateList = new List<int>();
        }

        /// <summary>Other players by name: there are none here (the player cannot befriend themselves).</summary>
        static void FindFriends(Session s, NetPacket.FindFriends p)
        {
            p.S_FriendInfo = new BaseFriend[0];
        }

        static void RequestAddFriends(Session s, NetPacket.RequestAddFriends p)
        {
            throw new Refusal(LocalizeUtils.LoginUI_Warning_YongHuBuCunZai, "no player " + p.Name);
        }

        static void ResponseAddFriends(Session s, NetPacket.ResponseAddFriends p)
        {
            if (p.Idx != 0)
            {
                throw PlayerState.Refuse("no friend request from " + p.Idx);
            }
        }

        /// <summary>Gives gifts to friends (Idx 0: all); S_Count counts them.</summary>
        static void DonateFriendGift(Session s, NetPacket.DonateFriendGift p)
        {
            if (p.Idx != 0)
            {
                throw PlayerState.Refuse("no friend " + p.Idx);
            }
            p.S_Count = 0;
        }

        static void CollectFriendGift(Session s, NetPacket.CollectFriendGift p)
        {
            p.S_Count = 0;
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

        private static void PushGuild(Session s)
        {
            GamePlayer player = s.State.Player;
            s.Push(new NetPacket.SnapshotGuild { Glory = player.Glory, GuildName = player.GuildName, NextApplyGuildTime = player.NextApplyGuildTime });
        }

        /// <summary>Guilds to join: every guild but the player's own, so none here.</summary>
        static void GetNewGuild(Session s, NetPacket.GetNewGuild p)
        {
            p.S_NewGuildList = new ArrayList<Guild>();
            p.S_ApplyGuildList = new ArrayList<Guild>();
        }

        static void SearchGuild(Session s, NetPacket.SearchGuild p)
        {
            p.S_GuildList = new ArrayList<Guild>();
            Guild guild = s.State.Guild;
            if (guild != null && !string.IsNullOrEmpty(p.Name) && guild.Name.Contains(p.Name))
            {
                p.S_GuildList.Add(guild);
            }
        }

        /// <summary>The ranking holds every guild: the player's, if any.</summary>
        static void GetGuildRank(Session s, NetPacket.GetGuildRank p)
        {
            p.S_GuildList = new ArrayList<Guild>();
            if (s.State.Guild != null)
            {
                p.S_GuildList.Add(s.State.Guild);
            }
            p.S_MyRank = s.State.Guild != null ? 1 : 0;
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
        /// Founds a guild for CreateGuildGold and the CreateGuildItem goods, with the player as its
        /// leader. The client reads the reply as BuyGuildGoods does: the goods spent.
        /// </summary>
        static NetPacket.BuyGuildGoods CreateGuild(Session s, NetPacket.CreateGuild p)
        {
            PlayerState st = s.State;
            string name = p.Name == null ? string.Empty : p.Name.Trim();
            if (st.Guild != null || name.Length == 0 || PlayerState.Now < st.Player.NextApplyGuildTime)
            {
                throw PlayerState.Refuse("cannot found guild '" + p.Name + "'");
            }
            int[] item = GameSetting.Instance.CreateGuildItem;
            st.PayGoods(s, item[0], item[1]);
            st.Pay(s, GameSetting.Instance.CreateGuildGold, 0);

            GuildMember leader = new GuildMember();
            leader.Idx = st.Player.Idx;
            leader.Name = st.Player.Name;
            leader.IconIdx = st.Player.IconIdx;
            leader.Level = st.Heroes.Count > 0 ? st.Heroes[0].Level : 1;
            leader.LastLoginTime = PlayerState.Now;
            leader.Type = GuildMember.GuildMemberType.Leader;
            Guild guild = new Guild();
            guild.Idx = 1;
            guild.Name = name;
            guild.BannerIdx = p.BannerIdx;
            guild.Level = 1;
            guild.Notice = string.Empty;
            guild.MemberList = new ArrayList<GuildMember>();
            guild.MemberList.Add(leader);
            guild.MemberAmount = 1;
            st.Guild = guild;
            st.GuildChat.Clear();
            st.Player.GuildName = name;
            PushGuild(s);
            return new NetPacket.BuyGuildGoods { Idx = item[0], Count = item[1] };
        }

        static void ApplyJoinGuild(Session s, NetPacket.ApplyJoinGuild p)
        {
            throw PlayerState.Refuse("no guild " + p.Name);
        }

        static void EnterGuild(Session s, NetPacket.EnterGuild p)
        {
            PlayerState st = s.State;
            p.S_GuildInfo = MyGuild(st);
            p.S_SelfInfo = Self(st);
            p.S_GuildWarStatus = 0;
            p.S_GuildWarRegistrationTime = 0;
            p.S_JoinedGuildWar = false;
        }

        static void GetGuildMembers(Session s, NetPacket.GetGuildMembers p)
        {
            List<GuildMember> members = MyGuild(s.State).MemberList;
            int first = Math.Max(0, p.Page) * GUILD_PAGE;
            p.S_MemberList = first < members.Count ? members.GetRange(first, Math.Min(GUILD_PAGE, members.Count - first)) : new List<GuildMember>();
        }

        static void SetGuildAdmin(Session s, NetPacket.SetGuildAdmin p)
        {
            PlayerState st = s.State;
            if (p.TargetIdx == st.Player.Idx || !MyGuild(st).MemberList.Exists(m => m.Idx == p.TargetIdx))
            {
                throw PlayerState.Refuse("no other member " + p.TargetIdx);
            }
        }

        static void SetGuildBanner(Session s, NetPacket.SetGuildBanner p)
        {
            MyGuild(s.State).BannerIdx = p.FlagIdx;
        }

        static void RemoveGuildMember(Session s, NetPacket.RemoveGuildMember p)
        {
            PlayerState st = s.State;
            if (p.TargetIdx == st.Player.Idx || !MyGuild(st).MemberList.Exists(m => m.Idx == p.TargetIdx))
            {
                throw PlayerState.Refuse("no other member " + p.TargetIdx);
            }
        }

        /// <summary>Leaves the guild; its last member leaving ends it. A new guild may follow after a day.</summary>
        static void ExitGuild(Session s, NetPacket.ExitGuild p)
        {
            PlayerState st = s.State;
            Guild guild = MyGuild(st);
            guild.MemberList.RemoveAll(m => m.Idx == st.Player.Idx);
            guild.MemberAmount = guild.MemberList.Count;
            st.Guild = null;
            st.Player.GuildName = string.Empty;
            st.Player.NextApplyGuildTime = PlayerState.Now + PlayerState.DAY;
            p.S_NextApplyGuildTime = st.Player.NextApplyGuildTime;
            PushGuild(s);
        }

        static void PublishGuildNotice(Session s, NetPacket.PublishGuildNotice p)
        {
            MyGuild(s.State).Notice = p.Notice ?? string.Empty;
        }

        static void GetGuildApply(Session s, NetPacket.GetGuildApply p)
        {
            MyGuild(s.State);
            p.S_ApplyAmount = 0;
            p.S_ApplyList = new List<NetPacket.GuildApply>();
        }

        static void AcceptGuildApply(Session s, NetPacket.AcceptGuildApply p)
        {
            MyGuild(s.State);
            if (!p.IsAll)
            {
                throw PlayerState.Refuse("no application " + p.Idx);
            }
            p.S_Member = Self(s.State);
        }

        static void JoiningGuildWar(Session s, NetPacket.JoiningGuildWar p)
        {
            MyGuild(s.State);
            throw PlayerState.Refuse("no other guild to fight");
        }

        /// <summary>The guild war: there is no other guild, so no enemy and no score.</summary>
        static void GuildWarInfo(Session s, NetPacket.GuildWarInfo p)
        {
            MyGuild(s.State);
            p.S_EnemyGuild = string.Empty;
            p.S_EnemyList = new List<GuildMember>();
        }

        /// <summary>No war has been fought (there is no other guild), so there are no reports to list or open.</summary>
        static void GuildWarReportList(Session s, NetPacket.GuildWarReportList p)
        {
            p.S_ReportList = new List<GuildWarReport>();
        }
        #endregion
    }
}
