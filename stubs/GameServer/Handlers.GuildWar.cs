// Stand-in for the game server's guild war and guild-against-guild (GVG) requests (see Program.cs).
//
// When a war runs (the plainest rule that lets one run between two guilds of this server): the
// guilds pair off in founding order, the 1st with the 2nd, the 3rd with the 4th, ... (a guild
// left over has no war). A pair's war begins when the server first looks at the pair, is fought
// for WAR_TIME and then stays settled (its result shown) for another WAR_TIME, after which the
// pair's next war begins with new scores. Both guilds are in it from its start: the client's own
// sign-up wants ten members (GuildController.RefreshBattleInfo), which a handful of players never
// make.
// The guild war: each member fights up to WAR_ROUNDS rounds, each against a member of the other
// guild defending with its defence team (PlayerState.DefenceHeroes); a won round scores
// WAR_WIN_SCORE for the guild. The GVG is fought in the same war on the GVG map (the dungeon whose
// grounds hold the start events of the two sides): each side enters beside its start event; a
// beaten monster scores its GainScore for the guild and comes back after its RebirthTime; a
// fight, won or lost, puts the player on a GVG_CD cooldown. The points a player wins for the guild
// (a round's, a monster's) are the player's glory too, the guild shop's currency. The GVG map here
// holds start events and monsters only, so the strongpoint and altar requests never come.
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    /// <summary>A war between two guilds: its time, scores, guild war rounds and the GVG map's state.</summary>
    public class GuildWar
    {
        public int Idx;
        /// <summary>The two sides as the GVG packets order them: red (0, founded first) and blue (1).</summary>
        public Guild[] Guilds;
        public long Start;
        public int[] Scores = new int[2];
        public List<GuildWarReport> Reports = new List<GuildWarReport>();
        /// <summary>Guild war rounds by player idx: won or lost, in the order fought.</summary>
        public Dictionary<int, List<bool>> Rounds = new Dictionary<int, List<bool>>();
        /// <summary>The players who entered the GVG map, by player idx, as the map shows them.</summary>
        public Dictionary<int, MultiDungeonsMSG> OnMap = new Dictionary<int, MultiDungeonsMSG>();
        /// <summary>The end of each player's cooldown after a GVG fight, by player idx.</summary>
        public Dictionary<int, long> Cooldowns = new Dictionary<int, long>();
        /// <summary>The GVG event ground each player is at, by player idx.</summary>
        public Dictionary<int, Ground> AtEvent = new Dictionary<int, Ground>();
        /// <summary>When each beaten monster comes back, by its ground's idx.</summary>
        public Dictionary<int, long> Rebirths = new Dictionary<int, long>();

        /// <summary>The end of the fighting; then the war is settled.</summary>
        public long End
        {
            get { return Start + Handlers.WAR_TIME; }
        }

        public bool Settled
        {
            get { return PlayerState.Now >= End; }
        }

        public int Side(Guild guild)
        {
            return Guilds[0] == guild ? 0 : 1;
        }

        public long Cooldown(int playerIdx)
        {
            long cd;
            return Cooldowns.TryGetValue(playerIdx, out cd) ? cd : 0;
        }
    }

    public static partial class Handlers
    {
        public const long WAR_TIME = 3600 * 1000L;
        /// <summary>Rounds a member fights in a guild war (the client's mDefaultRound).</summary>
        private const int WAR_ROUNDS = 5;
        /// <summary>The stand-in's score of a won guild war round (no table holds one).</summary>
        private const int WAR_WIN_SCORE = 10;
        /// <summary>The stand-in's cooldown after a GVG fight (no table holds one). The client shows
        /// the fight's end only while it runs by the client's own clock (GVGApp.CheckEnd), which
        /// follows the client's frames since its sign-in and may run ahead of the server's.</summary>
        private const long GVG_CD = 5 * 60 * 1000L;
        /// <summary>How near (world units) a stop must be to a GVG event ground to trigger it.</summary>
        private const float GVG_REACH = 0.5f;

        /// <summary>The guild's war now (see the top of this file), null for a guild without one.</summary>
        private static GuildWar WarOf(Session s, Guild guild)
        {
            List<Guild> guilds = s.Store.Guilds;
            int at = guild == null ? -1 : guilds.IndexOf(guild);
            if (at < 0 || (at ^ 1) >= guilds.Count)
            {
                return null;
            }
            Guild red = guilds[Math.Min(at, at ^ 1)];
            Guild blue = guilds[Math.Max(at, at ^ 1)];
            string key = red.Idx + "-" + blue.Idx;
            GuildWar war;
            s.Store.Wars.TryGetValue(key, out war);
            if (war == null || PlayerState.Now >= war.Start + 2 * WAR_TIME)
            {
                long start = war == null ? PlayerState.Now : war.Start + (PlayerState.Now - war.Start) / (2 * WAR_TIME) * 2 * WAR_TIME;
                war = new GuildWar { Idx = s.Store.NewWarIdx(), Guilds = new Guild[] { red, blue }, Start = start };
                s.Store.Wars[key] = war;
            }
            return war;
        }

        private static GuildWar MyWar(Session s)
        {
            GuildWar war = WarOf(s, MyGuild(s.State));
            if (war == null)
            {
                throw PlayerState.Refuse("no other guild to fight");
            }
            return war;
        }

        /// <summary>The guild's war as the guild screen shows it: fighting (2) or settled (3), both guilds in it; none (0) without one.</summary>
        private static void GuildWarState(Session s, Guild guild, NetPacket.EnterGuild p)
        {
            GuildWar war = WarOf(s, guild);
            p.S_GuildWarStatus = war == null ? 0 : war.Settled ? 3 : 2;
            p.S_GuildWarRegistrationTime = war == null ? 0 : war.Settled ? war.Start + 2 * WAR_TIME : war.End;
            p.S_JoinedGuildWar = war != null;
        }

        /// <summary>The sign-up: a guild with a war is in it already (see the top of this file).</summary>
        static void JoiningGuildWar(Session s, NetPacket.JoiningGuildWar p)
        {
            MyWar(s);
        }

        /// <summary>
        /// The guild war: the other guild and its members with their defence teams, the scores, the
        /// player's wins and its rounds still to fight (a set bit each, after those fought).
        /// </summary>
        static void GuildWarInfo(Session s, NetPacket.GuildWarInfo p)
        {
            PlayerState st = s.State;
            GuildWar war = WarOf(s, MyGuild(st));
            p.S_EnemyGuild = string.Empty;
            p.S_EnemyList = new List<GuildMember>();
            if (war == null)
            {
                return;
            }
            int side = war.Side(st.Guild);
            Guild enemy = war.Guilds[1 - side];
            foreach (GuildMember member in enemy.MemberList)
            {
                PlayerState other = s.Store.ByIdx(member.Idx);
                // The defence team in the queue's slots, empty ones null: the fight gives each
                // slot its fighter (PVEApp.InitApp, UI_BeforeFight_Logic.CheckFightPoint).
                Hero[] queue = new Hero[BattleData.MAX_QUEUE_NUMBER];
                Hero[] team = other != null ? other.DefenceHeroes() : new Hero[0];
                Array.Copy(team, queue, Math.Min(team.Length, queue.Length));
                p.S_EnemyList.Add(new GuildMember
                {
                    Idx = member.Idx, Name = member.Name, IconIdx = member.IconIdx, Level = member.Level, Type = member.Type,
                    Glory = member.Glory, LastLoginTime = member.LastLoginTime, HeroPresetQueue = queue,
                });
            }
            List<bool> rounds = Rounds(war, st);
            int total = Math.Min(WAR_ROUNDS, p.S_EnemyList.Count);
            p.S_EnemyGuild = enemy.Name;
            p.S_MyScore = war.Scores[side];
            p.S_EnemyScore = war.Scores[1 - side];
            p.S_TotalWinCount = rounds.FindAll(won => won).Count;
            p.S_TotalBattleResult = ((1 << total) - 1) & ~((1 << Math.Min(rounds.Count, total)) - 1);
        }

        private static List<bool> Rounds(GuildWar war, PlayerState st)
        {
            List<bool> rounds;
            if (!war.Rounds.TryGetValue(st.Player.Idx, out rounds))
            {
                rounds = new List<bool>();
                war.Rounds[st.Player.Idx] = rounds;
            }
            return rounds;
        }

        /// <summary>
        /// A guild war round against the enemy member at Pos (its place in GuildWarInfo's list):
        /// kept as a report; a win scores WAR_WIN_SCORE for the guild, and as much glory for the
        /// player. S_Score is the round's score, S_TotalScore the guild's (ui_guildcombattips).
        /// </summary>
        static void GuildWarReportInfo(Session s, NetPacket.GuildWarReportInfo p)
        {
            PlayerState st = s.State;
            GuildWar war = MyWar(s);
            int side = war.Side(st.Guild);
            List<GuildMember> enemies = war.Guilds[1 - side].MemberList;
            List<bool> rounds = Rounds(war, st);
            if (war.Settled || p.Pos < 0 || p.Pos >= enemies.Count || rounds.Count >= Math.Min(WAR_ROUNDS, enemies.Count))
            {
                throw PlayerState.Refuse("no guild war round against " + p.Pos);
            }
            rounds.Add(p.IsWin);
            p.S_Score = p.IsWin ? WAR_WIN_SCORE : 0;
            war.Scores[side] += p.S_Score;
            GiveGlory(s, st, p.S_Score);
            p.S_TotalScore = war.Scores[side];
            war.Reports.Add(new GuildWarReport { Name = st.Player.Name, EnemyName = enemies[p.Pos].Name, IsWin = p.IsWin, Time = PlayerState.Now, WarScore = p.S_Score });
        }

        /// <summary>The war's fight reports, both guilds'.</summary>
        static void GuildWarReportList(Session s, NetPacket.GuildWarReportList p)
        {
            GuildWar war = WarOf(s, MyGuild(s.State));
            p.S_ReportList = war != null ? new List<GuildWarReport>(war.Reports) : new List<GuildWarReport>();
        }

        #region guild against guild
        /// <summary>The GVG map: the dungeon whose grounds hold start events.</summary>
        private static Dungeons GvgMap()
        {
            foreach (Dungeons dungeon in ConfigDatabase.Instance.GetList<Dungeons>())
            {
                foreach (GroundGroup group in dungeon.GroundGroups.Values)
                {
                    if (group.GroundChild != null && group.GroundChild.Exists(g => BaseEvent.EventFetcher.GetEventCopy(g.EventIdx) is StartEvent))
                    {
                        return Dungeons.DungeonsFetcher.GetDungeonsCopy(dungeon.Idx);
                    }
                }
            }
            throw PlayerState.Refuse("no GVG map");
        }

        private static List<Ground> MapGrounds(Dungeons map)
        {
            List<Ground> grounds = new List<Ground>();
            foreach (GroundGroup group in map.GroundGroups.Values)
            {
                grounds.AddRange(group.GroundChild ?? new List<Ground>());
            }
            return grounds;
        }

        /// <summary>The map's event grounds as the war has them: each carries its event, a beaten monster its rebirth time.</summary>
        private static List<Ground> GvgEvents(GuildWar war, Dungeons map)
        {
            List<Ground> events = new List<Ground>();
            foreach (Ground ground in MapGrounds(map))
            {
                BaseEvent ev = BaseEvent.EventFetcher.GetEventCopy(ground.EventIdx);
                if (ev == null)
                {
                    continue;
                }
                long rebirth;
                if (ev is MonsterEvent)
                {
                    ((MonsterEvent)ev).RebirthTime = war.Rebirths.TryGetValue(ground.Idx, out rebirth) ? rebirth : 0;
                }
                events.Add(new Ground { Idx = ground.Idx, GId = ground.GId, Layer = ground.Layer, Position = ground.Position, EventIdx = ground.EventIdx, GroundEvent = ev });
            }
            return events;
        }

        /// <summary>Pushes to every other player who entered the war's map.</summary>
        private static void PushToMap(Session s, GuildWar war, WelbeDex.Classes.Net.Protocol.SendPacket packet)
        {
            foreach (int idx in war.OnMap.Keys)
            {
                PlayerState other = s.Store.ByIdx(idx);
                if (other != s.State)
                {
                    s.PushTo(other, packet);
                }
            }
        }

        /// <summary>The guild's GVG: its war, the two guilds (red, blue) and scores, the fighting's end and the player's cooldown.</summary>
        static void GVGDungeonsInfo(Session s, NetPacket.GVGDungeonsInfo p)
        {
            PlayerState st = s.State;
            GuildWar war = WarOf(s, MyGuild(st));
            p.S_GVGIdx = war != null ? war.Idx : 0;
            p.S_SettlementTime = war != null ? war.End : 0;
            p.S_PlayerCD = war != null ? war.Cooldown(st.Player.Idx) : 0;
            p.S_GuildName = war != null ? new string[] { war.Guilds[0].Name, war.Guilds[1].Name } : new string[] { string.Empty, st.Player.GuildName };
            p.S_GuildScore = war != null ? (int[])war.Scores.Clone() : new int[] { 0, 0 };
        }

        /// <summary>
        /// Enters the war's GVG map with a team of hero idxs (the player's own; none is refused),
        /// beside the start event of the player's side; the players already there see the player come.
        /// </summary>
        static void GVGDungeonsEnter(Session s, NetPacket.GVGDungeonsEnter p)
        {
            PlayerState st = s.State;
            GuildWar war = MyWar(s);
            if (war.Settled || p.GVGIdx != war.Idx)
            {
                throw PlayerState.Refuse("no guild against guild " + p.GVGIdx + " on");
            }
            int[] team = Array.FindAll(p.HeroIdxs ?? new int[0], idx => st.HeroByIdx(idx) != null);
            if (team.Length == 0)
            {
                throw PlayerState.Refuse("no team for the GVG");
            }
            Dungeons map = GvgMap();
            int side = war.Side(st.Guild);
            List<Ground> grounds = MapGrounds(map);
            Ground camp = grounds.Find(g => { StartEvent start = BaseEvent.EventFetcher.GetEventCopy(g.EventIdx) as StartEvent; return start != null && start.SpawnTeam == side; });
            Ground spawn = null;
            foreach (Ground ground in grounds)
            {
                if (ground.EventIdx <= 0 && (spawn == null || Vector3.Distance(ground.Position, camp.Position) < Vector3.Distance(spawn.Position, camp.Position)))
                {
                    spawn = ground;
                }
            }
            MultiDungeonsMSG me = new MultiDungeonsMSG();
            me.Idx = st.Player.Idx;
            me.Name = st.Player.Name;
            me.HeroIdx = team[0];
            me.Position = spawn != null ? spawn.Position : camp.Position;
            me.Status = MultiDungeonsMSG.PlayerStatus.NORMAL_JOIN;
            war.OnMap[me.Idx] = me;
            war.AtEvent.Remove(me.Idx);
            PushToMap(s, war, new NetPacket.UpdatePlayerRefresh { Player = me });

            p.S_DungeonsIdx = map.Idx;
            p.S_SettleTime = war.End;
            p.S_GuildNames = new string[] { war.Guilds[0].Name, war.Guilds[1].Name };
            p.S_GuildIdxs = new int[] { war.Guilds[0].Idx, war.Guilds[1].Idx };
            p.S_GuildIcons = new int[] { war.Guilds[0].BannerIdx, war.Guilds[1].BannerIdx };
            p.S_Scores = (int[])war.Scores.Clone();
            p.S_PlayerList = new List<MultiDungeonsMSG>(war.OnMap.Values).ToArray();
            p.S_EventGrounds = GvgEvents(war, map);
        }

        private static GuildWar OnGvgMap(Session s)
        {
            GuildWar war = MyWar(s);
            if (!war.OnMap.ContainsKey(s.State.Player.Idx))
            {
                throw PlayerState.Refuse("not on the GVG map");
            }
            return war;
        }

        static void GVGDungeonsStartMove(Session s, NetPacket.GVGDungeonsStartMove p)
        {
            GuildWar war = OnGvgMap(s);
            p.S_PlayerIdx = s.State.Player.Idx;
            PushToMap(s, war, p);
        }

        /// <summary>
        /// The player stopped at Position; a monster standing at EventPosition (not beaten) is
        /// triggered (S_EventIdx, its ground's idx). The other players see where the player stands.
        /// </summary>
        static void GVGDungeonsResetMove(Session s, NetPacket.GVGDungeonsResetMove p)
        {
            PlayerState st = s.State;
            GuildWar war = OnGvgMap(s);
            war.OnMap[st.Player.Idx].Position = p.Position;
            p.S_PlayerIdx = st.Player.Idx;
            p.S_Position = p.Position;
            p.S_EventIdx = 0;
            war.AtEvent.Remove(st.Player.Idx);
            Ground ground = GvgEvents(war, GvgMap()).Find(g => g.GroundEvent is MonsterEvent && Vector3.Distance(g.Position, p.EventPosition) < GVG_REACH);
            if (ground != null && ((MonsterEvent)ground.GroundEvent).RebirthTime <= PlayerState.Now && war.Cooldown(st.Player.Idx) <= PlayerState.Now)
            {
                war.AtEvent[st.Player.Idx] = ground;
                p.S_EventIdx = ground.Idx;
            }
            PushToMap(s, war, p);
        }

        private static MonsterEvent AtMonster(GuildWar war, PlayerState st)
        {
            Ground ground;
            if (!war.AtEvent.TryGetValue(st.Player.Idx, out ground) || !(ground.GroundEvent is MonsterEvent))
            {
                throw PlayerState.Refuse("no GVG monster here");
            }
            return (MonsterEvent)ground.GroundEvent;
        }

        /// <summary>The monster's team, as [hero idx, level, hp] rows: its MonsterGroup at its FixLevel.</summary>
        static void GVGMonsterEvent(Session s, NetPacket.GVGMonsterEvent p)
        {
            MonsterEvent monster = AtMonster(OnGvgMap(s), s.State);
            int[,] team = new int[monster.MonsterGroup.Length, 2];
            for (int i = 0; i < monster.MonsterGroup.Length; i++)
            {
                team[i, 0] = monster.MonsterGroup[i];
                team[i, 1] = monster.FixLevel != null && i < monster.FixLevel.Length ? monster.FixLevel[i] : 1;
            }
            p.S_Heros = MonsterRows(team);
        }

        /// <summary>The player is done with the monster (fought or not).</summary>
        static void GVGMonsterEventResult(Session s, NetPacket.GVGMonsterEventResult p)
        {
            OnGvgMap(s).AtEvent.Remove(s.State.Player.Idx);
        }

        /// <summary>
        /// A GVG fight's result: the player is on cooldown (ActionTime, its end); a beaten monster
        /// (IsKill) scores its GainScore for the guild (and as much glory for the player) and comes
        /// back after its RebirthTime. Every player on the map sees the scores and the monster.
        /// </summary>
        static void GVGDungeonsBattleReport(Session s, NetPacket.GVGDungeonsBattleReport p)
        {
            PlayerState st = s.State;
            GuildWar war = OnGvgMap(s);
            MonsterEvent monster = AtMonster(war, st);
            Ground ground = war.AtEvent[st.Player.Idx];
            p.ActionTime = PlayerState.Now + GVG_CD;
            war.Cooldowns[st.Player.Idx] = p.ActionTime;
            p.IsKill = p.IsWin;
            if (!p.IsWin)
            {
                return;
            }
            war.Scores[war.Side(st.Guild)] += monster.GainScore;
            GiveGlory(s, st, monster.GainScore);
            war.Rebirths[ground.Idx] = PlayerState.Now + monster.RebirthTime;
            NetPacket.UpdateGVGMonsterEvent beaten = new NetPacket.UpdateGVGMonsterEvent { GroundIdx = ground.Idx, RebirthTime = war.Rebirths[ground.Idx] };
            NetPacket.UpdateGVGScore score = new NetPacket.UpdateGVGScore
            {
                Guild1 = war.Guilds[0].Name, Score1 = war.Scores[0], Guild2 = war.Guilds[1].Name, Score2 = war.Scores[1], GroundIdx = new int[0], Level = new int[0],
            };
            s.PushAfter(beaten);
            s.PushAfter(score);
            PushToMap(s, war, beaten);
            PushToMap(s, war, score);
        }
        #endregion
    }
}
