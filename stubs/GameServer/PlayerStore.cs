// Stand-in for the game server's player store: every account that registers here, signs in
// through the platform or is named by the start arguments is its own player (a PlayerState), in
// memory only. The store also holds what players share: the world chat, each guild's chat, and
// which connection each player is signed in on, so that what one player does to another reaches
// the other's client. A guild is the one Guild object that its members' PlayerState.Guild hold;
// the wars between guilds are kept here too.
// Requests run under the store's lock (see Session).
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Guilds;

namespace GameServer
{
    public class PlayerStore
    {
        public readonly List<PlayerState> Players = new List<PlayerState>();
        public readonly List<string[]> WorldChat = new List<string[]>();
        private readonly Dictionary<int, List<string[]>> mGuildChats = new Dictionary<int, List<string[]>>();
        private readonly Dictionary<PlayerState, Session> mSessions = new Dictionary<PlayerState, Session>();
        private int mNextIdx = PlayerState.PLAYER_IDX;
        private int mNextGuildIdx = 1;
        private int mNextWarIdx = 1;

        /// <summary>The wars of the guild pairs (Handlers.GuildWar.cs), by the pair's guild idxs.</summary>
        public readonly Dictionary<string, GuildWar> Wars = new Dictionary<string, GuildWar>();

        /// <summary>A new account's state, with the next player idx; its player is made by NewPlayer.</summary>
        public PlayerState Add()
        {
            PlayerState st = new PlayerState();
            st.Idx = mNextIdx++;
            st.WorldChat = WorldChat;
            Players.Add(st);
            return st;
        }

        /// <summary>
        /// The start arguments' accounts, in groups of three: account, password, player name (the
        /// last group may leave the name out: an unnamed player, who starts with the new-player
        /// guide). Returns a line per account for the console.
        /// </summary>
        public List<string> AddAccounts(params string[] args)
        {
            List<string> lines = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 3)
            {
                PlayerState st = ByAccount(args[i]) ?? Add();
                st.NewPlayer();
                st.Account = args[i];
                st.Password = args[i + 1];
                if (i + 2 < args.Length)
                {
                    st.Player.Name = args[i + 2];
                }
                lines.Add("account " + args[i] + " registered" + (i + 2 < args.Length ? ", player " + args[i + 2] : string.Empty));
            }
            return lines;
        }

        public PlayerState ByAccount(string account)
        {
            return string.IsNullOrEmpty(account) ? null : Players.Find(st => st.Account == account);
        }

        /// <summary>The player of that idx, if the player exists.</summary>
        public PlayerState ByIdx(int idx)
        {
            return Players.Find(st => st.Player != null && st.Player.Idx == idx);
        }

        /// <summary>The named player of that name (names are the players' own, so at most one).</summary>
        public PlayerState ByName(string name)
        {
            return string.IsNullOrEmpty(name) ? null : Players.Find(st => st.Player != null && st.Player.Name == name);
        }

        /// <summary>The player the platform account is on.</summary>
        public PlayerState ByThird(int thirdIdx, string thirdUname)
        {
            return Players.Find(st => st.Player != null && (st.ThirdIdx == thirdIdx && thirdIdx != 0 || thirdUname != null && st.ThirdUname == thirdUname));
        }

        /// <summary>Every guild, in founding order: the guilds that players are in.</summary>
        public List<Guild> Guilds
        {
            get
            {
                List<Guild> guilds = new List<Guild>();
                foreach (PlayerState st in Players)
                {
                    if (st.Player != null && st.Guild != null && !guilds.Contains(st.Guild))
                    {
                        guilds.Add(st.Guild);
                    }
                }
                guilds.Sort((a, b) => a.Idx.CompareTo(b.Idx));
                return guilds;
            }
        }

        public Guild GuildByName(string name)
        {
            return Guilds.Find(g => g.Name == name);
        }

        public int NewGuildIdx()
        {
            return mNextGuildIdx++;
        }

        public int NewWarIdx()
        {
            return mNextWarIdx++;
        }

        /// <summary>The guild's chat lines, shared by its members.</summary>
        public List<string[]> GuildChat(Guild guild)
        {
            List<string[]> lines;
            if (!mGuildChats.TryGetValue(guild.Idx, out lines))
            {
                lines = new List<string[]>();
                mGuildChats[guild.Idx] = lines;
            }
            return lines;
        }

        /// <summary>The players in the guild (those whose state holds it).</summary>
        public List<PlayerState> Members(Guild guild)
        {
            return Players.FindAll(st => st.Player != null && st.Guild == guild);
        }

        /// <summary>The connection the player is signed in on, null while offline.</summary>
        public Session SessionOf(PlayerState st)
        {
            Session session;
            return st != null && mSessions.TryGetValue(st, out session) ? session : null;
        }

        internal void Bind(PlayerState st, Session session)
        {
            if (session == null)
            {
                mSessions.Remove(st);
            }
            else
            {
                mSessions[st] = session;
            }
        }
    }
}
