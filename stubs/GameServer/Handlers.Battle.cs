// Stand-in for the game server's world map, challenge, arena, endless tower and boss requests (see
// Program.cs). Fights run on the client; the server takes the result it reports. The arena's
// opponent is another player of this server, defending with its defence team (the team it last
// fought with in the arena, else its first heroes); a server with no other player matches the
// player's own team (a shadow match).
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Setting;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    public static partial class Handlers
    {
        private const int CHALLENGE_TRIES = 3;
        private const long PVP_SEASON = 7 * PlayerState.DAY;

        #region world map and challenges
        /// <summary>
        /// The world map: the teams last taken (a slot per team place, 0 while empty: the client
        /// fills and swaps them by slot), the main chapter's exploration, and a row per section of
        /// boss levels, [section, the last boss level open]: all of them (WorldApp.OpenBossLevel;
        /// a boss level has no passed state, WorldMapUIController).
        /// </summary>
        static void ChapterInfo(Session s, NetPacket.ChapterInfo p)
        {
            PlayerState st = s.State;
            p.S_MainChapterMembers = TeamSlots(st.MainMembers);
            p.S_TreasureMembers = TeamSlots(st.TreasureMembers);
            p.S_ChallengMembers = TeamSlots(st.ChallengeMembers);
            p.S_LayerState = st.LayerState;
            p.S_Fragment = st.Fragment;
            SortedDictionary<int, int> bosses = new SortedDictionary<int, int>();
            foreach (Chapters chapter in ConfigDatabase.Instance.GetList<Chapters>())
            {
                if (chapter.Idx >= BOSS_CHAPTERS)
                {
                    int last;
                    bosses.TryGetValue(chapter.SectionIdx, out last);
                    bosses[chapter.SectionIdx] = Math.Max(last, chapter.Idx);
                }
            }
            p.S_FallingActiveList = new int[bosses.Count, 2];
            int row = 0;
            foreach (KeyValuePair<int, int> boss in bosses)
            {
                p.S_FallingActiveList[row, 0] = boss.Key;
                p.S_FallingActiveList[row++, 1] = boss.Value;
            }
        }

        /// <summary>
        /// Claims a section's chest (SectionChestIdx) once the player's main chapter is in a later
        /// section, as the world map offers it; a bit per section, set while its chest is unclaimed
        /// (WorldApp.GetSectionRewardState reads a 0 bit as claimed).
        /// </summary>
        static void SectionReward(Session s, NetPacket.SectionReward p)
        {
            PlayerState st = s.State;
            List<Chapters> chapters = Chapters.ChaptersFetcher.GetChaptersBySection(p.Section);
            Chapters current = Chapters.ChaptersFetcher.GetChaptersCopy(st.Player.MainChapterIdx);
            int bit = 1 << p.Section;
            if (chapters.Count == 0 || current == null || current.SectionIdx <= p.Section || (st.Player.SectionReward & bit) == 0)
            {
                throw PlayerState.Refuse("section " + p.Section + " has no chest to claim");
            }
            st.Player.SectionReward &= ~bit;
            st.PushAttribute(s, SnapGamePlayer.SectionReward, st.Player.SectionReward);
            p.S_Chest = st.OpenChest(s, chapters[0].SectionChestIdx);
        }

        private static int[] TeamSlots(int[] team)
        {
            int[] slots = new int[Math.Max(BattleData.MAX_QUEUE_NUMBER, team.Length)];
            Array.Copy(team, slots, team.Length);
            return slots;
        }

        private static int[] Challenge(PlayerState st, int pid)
        {
            int[] state;
            if (!st.Challenges.TryGetValue(pid, out state))
            {
                state = new int[] { -1, 0, CHALLENGE_TRIES };
                st.Challenges[pid] = state;
            }
            return state;
        }

        /// <summary>
        /// A challenge's best difficulty, tries bought and left; IsBuy buys one more try first, for
        /// the diamonds the client asks (GameUtils.GetChallengeRefreshDiamond).
        /// </summary>
        static void ChallengeInfo(Session s, NetPacket.ChallengeInfo p)
        {
            PlayerState st = s.State;
            int[] state = Challenge(st, p.Pid);
            if (p.IsBuy)
            {
                st.Pay(s, 0, WelbeDex.Classes.Utils.GameUtils.GetChallengeRefreshDiamond(state[1]));
                state[1]++;
                state[2]++;
            }
            p.S_MaxIdx = state[0];
            p.S_BuyAmount = state[1];
            p.S_LeftAmount = state[2];
        }

        /// <summary>Enters a challenge level: one try and the chapter's vigor.</summary>
        static void ChallengeLevels(Session s, NetPacket.ChallengeLevels p)
        {
            PlayerState st = s.State;
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(p.ChapterIdx);
            int[] state = Challenge(st, p.Pid);
            if (chapter == null)
            {
                throw PlayerState.Refuse("no chapter " + p.ChapterIdx);
            }
            if (state[2] <= 0)
            {
                throw PlayerState.Refuse("no challenge try left");
            }
            st.PayVigor(s, chapter.Vigor);
            state[2]--;
            st.ChallengeMembers = p.HerosQueue ?? new int[0];
        }

        /// <summary>A won challenge level gives its chest and raises the best difficulty beaten.</summary>
        static void ChallengeLevelsPassed(Session s, NetPacket.ChallengeLevelsPassed p)
        {
            PlayerState st = s.State;
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(p.ChapterIdx);
            if (chapter == null || !p.IsWin)
            {
                return;
            }
            int[] state = Challenge(st, p.Pid);
            state[0] = Math.Max(state[0], (int)chapter.ChapterQuality);
            if (chapter.Idx > st.ChallengeIdx)
            {
                st.ChallengeIdx = chapter.Idx;
                st.PushAttribute(s, SnapGamePlayer.ChallengeIdx, st.ChallengeIdx);
            }
            if (chapter.UIChestIdx != null && chapter.UIChestIdx.Length > 0)
            {
                p.S_Chest = st.OpenChest(s, chapter.UIChestIdx[0]);
            }
        }
        #endregion

        #region arena
        private static List<PVP> Arenas()
        {
            return ConfigDatabase.Instance.GetList<PVP>();
        }

        /// <summary>
        /// The server time the tickets are full at, as the client reads it (PVPUIController's
        /// PVPKeyRecoverTime counts the next ticket down as its distance from now modulo
        /// TicketRecoverSpeed, and shows the tickets full once it has passed); 0 when full.
        /// </summary>
        private static long TicketFullTime(PlayerState st)
        {
            return st.Player.PvpTicket < PvpSetting.Instance.MaxTicket ? st.PvpTicketFullTime : 0;
        }

        /// <summary>
        /// The tickets now: below MaxTicket one comes back per TicketRecoverSpeed, the last at
        /// PvpTicketFullTime. The player record's count follows them (its client told) as they come.
        /// </summary>
        private static int Tickets(Session s, PlayerState st)
        {
            long speed = Math.Max(1, PvpSetting.Instance.TicketRecoverSpeed);
            int max = PvpSetting.Instance.MaxTicket;
            if (st.Player.PvpTicket < max)
            {
                long missing = (Math.Max(0, st.PvpTicketFullTime - PlayerState.Now) + speed - 1) / speed;
                int tickets = (int)Math.Max(st.Player.PvpTicket, max - missing);
                if (tickets != st.Player.PvpTicket)
                {
                    st.Player.PvpTicket = tickets;
                    st.PushAttribute(s, SnapGamePlayer.PVPTicketAmount, tickets, TicketFullTime(st));
                }
            }
            return st.Player.PvpTicket;
        }

        /// <summary>
        /// Adds tickets (a spent one is -1): each ticket below MaxTicket moves the time they are full
        /// by TicketRecoverSpeed, from now when they were full.
        /// </summary>
        private static void AddTickets(Session s, PlayerState st, int amount)
        {
            int max = PvpSetting.Instance.MaxTicket;
            int before = Tickets(s, st);
            int missing = Math.Max(0, max - (before + amount)) - Math.Max(0, max - before);
            st.PvpTicketFullTime = Math.Max(st.PvpTicketFullTime, PlayerState.Now) + missing * Math.Max(1, PvpSetting.Instance.TicketRecoverSpeed);
            st.Player.PvpTicket = before + amount;
            st.PushAttribute(s, SnapGamePlayer.PVPTicketAmount, st.Player.PvpTicket, TicketFullTime(st));
        }

        /// <summary>The player in the arena: the first arena on a first visit (or first match as its defender).</summary>
        private static void EnterArena(PlayerState st)
        {
            if (st.Player.PVPIdx == 0 && Arenas().Count > 0)
            {
                st.Player.PVPIdx = Arenas()[0].Idx;
            }
        }

        /// <summary>
        /// The arena chest the data names for the arena: its stage's row of the month's season
        /// (PVPSeason, the index PVPUIController.GetSeasonRewardIdx makes), null without one.
        /// </summary>
        private static Chest ArenaChest(Session s, PVP arena, bool stageUp)
        {
            DateTime time = TUtils.FormatTimeToDataTime(PlayerState.Now);
            PVPSeason season = arena == null ? null : PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(300000000 + time.Year * 10000 + time.Month * 100 + arena.SeasonStageId);
            int chest = season == null ? 0 : stageUp ? season.NextLevelRewardIdx : season.LevelRewardIdx;
            return chest > 0 ? s.State.OpenChest(s, chest) : null;
        }

        /// <summary>
        /// The arena: the player's arena (the first one on a first visit), the season's end (a
        /// week on, renewed when past), the player's place in the ranking (0: first) and when the
        /// tickets are full again.
        /// </summary>
        static void PVPInfo(Session s, NetPacket.PVPInfo p)
        {
            PlayerState st = s.State;
            EnterArena(st);
            Tickets(s, st);
            if (PlayerState.Now >= st.PvpSeasonEnd)
            {
                st.PvpSeasonEnd = PlayerState.Now + PVP_SEASON;
            }
            st.MaxPvpIdx = Math.Max(st.MaxPvpIdx, st.Player.PVPIdx);
            p.S_Rank = Math.Max(0, ArenaRanking(s).IndexOf(st));
            p.S_RemainTime = st.PvpSeasonEnd;
            p.S_PvpIdx = st.Player.PVPIdx;
            p.S_MaxPvpLevelIdx = st.MaxPvpIdx;
            p.S_TicketMaxTime = TicketFullTime(st);
        }

        /// <summary>
        /// How far another player is from being the player's arena opponent: one who has fought in
        /// the arena (has a defence team) comes before one who has not, then the nearer arena.
        /// </summary>
        private static int Rival(PlayerState other, PlayerState st)
        {
            return (other.DefenceTeam.Length > 0 ? 0 : 1 << 30) + Math.Abs(other.Player.PVPIdx - st.Player.PVPIdx);
        }

        /// <summary>
        /// Looks for a match for one ticket: another named player (see Rival; the first registered
        /// at a tie) defends with its defence team, or with none the player's own team does (a
        /// shadow match); both queues are [hero idx, level] rows. The team fought with becomes the
        /// player's defence team.
        /// </summary>
        static void EnterPvp(Session s, NetPacket.EnterPvp p)
        {
            PlayerState st = s.State;
            if (Tickets(s, st) <= 0)
            {
                throw PlayerState.Refuse("no arena ticket");
            }
            // The team comes as hero positions in the player's collection (PVPUIController.C2S_EnterPvp).
            List<int[]> rows = new List<int[]>();
            foreach (int pos in p.Team ?? new int[0])
            {
                Hero hero = pos >= 0 && pos < st.Heroes.Count ? st.Heroes[pos] : null;
                if (hero != null)
                {
                    rows.Add(new int[] { hero.Idx, hero.Level });
                }
            }
            if (rows.Count == 0)
            {
                throw PlayerState.Refuse("no team");
            }
            AddTickets(s, st, -1);
            int[,] queue = new int[rows.Count, 2];
            for (int i = 0; i < rows.Count; i++)
            {
                queue[i, 0] = rows[i][0];
                queue[i, 1] = rows[i][1];
            }
            st.DefenceTeam = new int[rows.Count];
            for (int i = 0; i < rows.Count; i++)
            {
                st.DefenceTeam[i] = rows[i][0];
            }
            PlayerState defender = null;
            foreach (PlayerState other in s.Store.Players)
            {
                if (other != st && other.Player != null && !string.IsNullOrEmpty(other.Player.Name) && other.Heroes.Count > 0
                    && (defender == null || Rival(other, st) < Rival(defender, st)))
                {
                    defender = other;
                }
            }
            // A defender who never opened the arena is in it from its first match.
            if (defender != null)
            {
                EnterArena(s.Lock(defender));
            }
            // A row per team place: a hero idx of 0 is an empty place, as the client reads it.
            Hero[] defence = (defender ?? st).DefenceHeroes();
            int[,] defenders = new int[Math.Max(BattleData.MAX_QUEUE_NUMBER, defence.Length), 2];
            for (int i = 0; i < defence.Length; i++)
            {
                defenders[i, 0] = defence[i].Idx;
                defenders[i, 1] = defence[i].Level;
            }
            p.S_AttackerDispTitle = st.Player.Name;
            p.S_AttackerPvpIdx = st.Player.PVPIdx;
            p.S_AttackerQueue = queue;
            p.S_DefenderDispTitle = (defender ?? st).Player.Name;
            p.S_DefenderPvpIdx = defender != null && defender.Player.PVPIdx > 0 ? defender.Player.PVPIdx : st.Player.PVPIdx;
            p.S_DefenderQueue = defenders;
            p.S_FightTime = PlayerState.Now;
            st.PvpMatch = p;
        }

        static void PvpCancel(Session s, NetPacket.PvpCancel p)
        {
            s.State.PvpMatch = null;
        }

        /// <summary>
        /// The arena result: a win moves the player to the arena's WindIdx (a loss to its LoseIdx,
        /// as the history screen shows them) and gives the arena's level chest (ArenaChest), and an
        /// arena reached for the first time its next-level chest (the stage-up chest of the climb's
        /// popup, the arena screen's next-stage reward); the fight goes into the history.
        /// </summary>
        static void PVPResult(Session s, NetPacket.PVPResult p)
        {
            PlayerState st = s.State;
            NetPacket.EnterPvp match = st.PvpMatch;
            st.PvpMatch = null;
            PVP arena = Arenas().Find(a => a.Idx == st.Player.PVPIdx);
            int best = st.MaxPvpIdx;
            p.S_LastPvpIdx = st.Player.PVPIdx;
            if (arena != null)
            {
                st.Player.PVPIdx = p.IsWin ? arena.WindIdx : arena.LoseIdx;
            }
            st.MaxPvpIdx = Math.Max(st.MaxPvpIdx, st.Player.PVPIdx);
            p.S_PvpIdx = st.Player.PVPIdx;
            p.S_MaxPvpIdx = st.MaxPvpIdx;
            p.S_IsDoubleWin = false;
            if (p.IsWin)
            {
                p.S_WinChestReward = ArenaChest(s, arena, false);
                if (st.Player.PVPIdx > best)
                {
                    p.S_LevelChangeChest = ArenaChest(s, arena, true);
                }
            }
            PVPBattleResult record = new PVPBattleResult();
            record.PvpIdx = p.S_LastPvpIdx;
            record.Result = p.IsWin ? PVPBattleResult.FightResult.WIN : PVPBattleResult.FightResult.Lose;
            record.EnemyName = match != null ? match.S_DefenderDispTitle : string.Empty;
            record.FightTime = p.FightTime;
            st.PvpHistory.Insert(0, record);
            // The defender keeps the fight too, from its side.
            PlayerState defender = match != null && match.S_DefenderDispTitle != st.Player.Name ? s.Lock(s.Store.ByName(match.S_DefenderDispTitle)) : null;
            if (defender != null)
            {
                PVPBattleResult defended = new PVPBattleResult();
                defended.PvpIdx = defender.Player.PVPIdx;
                defended.Result = p.IsWin ? PVPBattleResult.FightResult.Lose : PVPBattleResult.FightResult.WIN;
                defended.EnemyName = st.Player.Name;
                defended.FightTime = p.FightTime;
                defender.PvpHistory.Insert(0, defended);
            }
        }

        static void PVPBattleHistory(Session s, NetPacket.PVPBattleHistory p)
        {
            p.S_HistoryList = new List<PVPBattleResult>(s.State.PvpHistory);
        }

        /// <summary>
        /// The server's players that take part (takesPart), the highest score first, the first
        /// registered first at a tie.
        /// </summary>
        private static List<PlayerState> Ranking(Session s, Predicate<PlayerState> takesPart, Func<PlayerState, int> score)
        {
            List<PlayerState> ranked = s.Store.Players.FindAll(other => other.Player != null && takesPart(other));
            ranked.Sort((a, b) => score(a) != score(b) ? score(b).CompareTo(score(a)) : a.Player.Idx.CompareTo(b.Player.Idx));
            return ranked;
        }

        /// <summary>The players in the arena (an arena taken), highest arena first.</summary>
        private static List<PlayerState> ArenaRanking(Session s)
        {
            return Ranking(s, other => other.Player.PVPIdx > 0, other => other.Player.PVPIdx);
        }

        /// <summary>The arena ranking (rank 0 first), the first page holding everyone.</summary>
        static void PVPRank(Session s, NetPacket.PVPRank p)
        {
            p.S_Index = Math.Max(0, p.Page);
            p.S_RankList = new List<PVPRankDesc>();
            List<PlayerState> ranked = ArenaRanking(s);
            for (int i = 0; p.S_Index == 0 && i < ranked.Count; i++)
            {
                PVPRankDesc row = new PVPRankDesc();
                row.Idx = ranked[i].Player.Idx;
                row.Name = ranked[i].Player.Name;
                row.Icon = ranked[i].Player.IconIdx;
                row.GuildName = ranked[i].Player.GuildName;
                row.Rank = i;
                p.S_RankList.Add(row);
            }
        }

        /// <summary>Last season's rewards: none until a season has ended.</summary>
        static void PVPSeasonReward(Session s, NetPacket.PVPSeasonReward p)
        {
            p.S_LastPVPIdx = s.State.Player.PVPIdx;
            p.S_Rewards = new int[0, 2];
        }

        /// <summary>BuyTicketAmount tickets for BuyTicketCost diamonds.</summary>
        static void BuyPVPTicket(Session s, NetPacket.BuyPVPTicket p)
        {
            PlayerState st = s.State;
            st.Pay(s, 0, PvpSetting.Instance.BuyTicketCost);
            AddTickets(s, st, PvpSetting.Instance.BuyTicketAmount);
        }
        #endregion

        #region endless tower
        private static List<EndlessTowerActivity> Floors()
        {
            return ConfigDatabase.Instance.GetList<EndlessTowerActivity>();
        }

        /// <summary>
        /// A floor's monsters, one per MonsterLevel slot, as [hero idx, hp] rows (hp 0: full):
        /// the heroes no player can recruit (no recruit price), in turn.
        /// </summary>
        private static int[,] FloorMonsters(EndlessTowerActivity floor)
        {
            List<Hero> monsters = ConfigDatabase.Instance.GetList<Hero>().FindAll(h => h.RecruitGold <= 0);
            int count = floor.MonsterLevel != null ? floor.MonsterLevel.Length : 0;
            int[,] rows = new int[monsters.Count > 0 ? count : 0, 2];
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                rows[i, 0] = monsters[i % monsters.Count].Idx;
            }
            return rows;
        }

        static void EndlessTowerMemberInfo(Session s, NetPacket.EndlessTowerMemberInfo p)
        {
            PlayerState st = s.State;
            p.S_EndTime = (PlayerState.Today + 7 - PlayerState.Today % 7) * PlayerState.DAY;
            // The place in the ranking, from 1 (0: not signed up); the server's players are one zone.
            p.S_Rank = TowerRanking(s).IndexOf(st) + 1;
            p.S_Zone = 1;
            p.S_EndlessTowerIdx = st.EndlessTowerIdx;
            p.S_MonsterList = st.EndlessTowerMonsters;
            p.S_HeirloomSpellList = st.EndlessTowerSpells.ToArray();
            p.S_SpecialHaloList = new int[0];
        }

        /// <summary>Signs up on the first floor, with all heroes at full hp.</summary>
        static void EndlessTowerSignUp(Session s, NetPacket.EndlessTowerSignUp p)
        {
            PlayerState st = s.State;
            List<EndlessTowerActivity> floors = Floors();
            if (floors.Count == 0)
            {
                throw PlayerState.Refuse("no endless tower");
            }
            st.EndlessTowerIdx = floors[0].Idx;
            st.EndlessTowerMonsters = FloorMonsters(floors[0]);
            st.EndlessTowerHeroHp.Clear();
            st.EndlessTowerSpells.Clear();
            s.Push(st.SnapshotEndlessTower());
            p.S_LevelIdx = st.EndlessTowerIdx;
            p.S_MonsterList = st.EndlessTowerMonsters;
            p.S_SpecialHaloList = new int[0];
        }

        /// <summary>The players signed up in the tower, most floors won first.</summary>
        private static List<PlayerState> TowerRanking(Session s)
        {
            return Ranking(s, other => other.EndlessTowerIdx > 0, other => other.EndlessTowerBest);
        }

        /// <summary>The tower ranking, player name to floors won, in ranking order (the client ranks the rows as they come).</summary>
        static void EndlessTowerRankInfo(Session s, NetPacket.EndlessTowerRankInfo p)
        {
            p.S_RankInfo = new Dictionary<string, int>();
            foreach (PlayerState other in TowerRanking(s))
            {
                p.S_RankInfo[other.Player.Name] = other.EndlessTowerBest;
            }
        }

        /// <summary>
        /// Heals a hero to full for EndlessHPDiamond diamonds times the share of hp missing,
        /// rounded, at least one (the price EndlessTowerUIController shows).
        /// </summary>
        static void RecoverEndlessTowerHeroHp(Session s, NetPacket.RecoverEndlessTowerHeroHp p)
        {
            PlayerState st = s.State;
            Hero hero = st.HeroByIdx(p.HeroIdx);
            int hp;
            if (hero == null || !st.EndlessTowerHeroHp.TryGetValue(p.HeroIdx, out hp))
            {
                throw PlayerState.Refuse("hero " + p.HeroIdx + " needs no healing");
            }
            st.Pay(s, 0, Math.Max(1, (int)Math.Round(GameSetting.Instance.EndlessHPDiamond * (1 - (float)hp / hero.MaxHp))));
            st.EndlessTowerHeroHp.Remove(p.HeroIdx);
            s.Push(new NetPacket.SnapshotEndlessTowerActivity { EndlessTowerActivityId = st.EndlessTowerIdx, HeroList = new Dictionary<int, int> { { p.HeroIdx, int.MaxValue } } });
            p.S_HeroIdx = p.HeroIdx;
        }

        /// <summary>
        /// A floor's result: the heroes' hp ([hero idx, hp] rows, 0 down) and the monsters' (-1
        /// dead) are kept. A won floor leads to the next one and offers up to two heirlooms of
        /// the table that act in a fight (Battle, Feats) to pick from (the pick screen's two
        /// sides, UI_ChooseHeirloom_Logic);
        /// the last floor gives its chest. The boss activity's fight reports its result here too,
        /// for the activity (BossResult).
        /// </summary>
        static void EndlessTowerResult(Session s, NetPacket.EndlessTowerResult p)
        {
            PlayerState st = s.State;
            BossActivity bossActivity = ConfigDatabase.Instance.Get<BossActivity>(p.TowerIdx);
            if (bossActivity != null)
            {
                BossResult(st, p, bossActivity);
                return;
            }
            List<EndlessTowerActivity> floors = Floors();
            int at = floors.FindIndex(f => f.Idx == p.TowerIdx);
            if (at < 0 || p.TowerIdx != st.EndlessTowerIdx)
            {
                throw PlayerState.Refuse("not on floor " + p.TowerIdx);
            }
            Dictionary<int, int> hp = new Dictionary<int, int>();
            for (int i = 0; p.Heros != null && i < p.Heros.GetLength(0); i++)
            {
                st.EndlessTowerHeroHp[p.Heros[i, 0]] = p.Heros[i, 1];
                hp[p.Heros[i, 0]] = p.Heros[i, 1];
            }
            s.Push(new NetPacket.SnapshotEndlessTowerActivity { EndlessTowerActivityId = st.EndlessTowerIdx, HeroList = hp });
            if (!p.IsWin)
            {
                for (int i = 0; p.Monsters != null && i < p.Monsters.Length && i < st.EndlessTowerMonsters.GetLength(0); i++)
                {
                    st.EndlessTowerMonsters[i, 1] = p.Monsters[i];
                }
                return;
            }
            st.EndlessTowerBest = Math.Max(st.EndlessTowerBest, at + 1);
            if (at + 1 >= floors.Count)
            {
                p.S_Chest = floors[at].ChestIdx > 0 ? st.OpenChest(s, floors[at].ChestIdx) : null;
                return;
            }
            st.EndlessTowerIdx = floors[at + 1].Idx;
            st.EndlessTowerMonsters = FloorMonsters(floors[at + 1]);
            s.Push(new NetPacket.SnapshotEndlessTowerActivity { EndlessTowerActivityId = st.EndlessTowerIdx, HeroList = new Dictionary<int, int>() });
            List<int> offer = Goods.GoodsFetcher.GetAllHeirloom().FindAll(h => h.HType != Heirloom.Type.Drain).ConvertAll(h => h.Idx);
            st.EndlessTowerOffer = offer.GetRange(0, Math.Min(2, offer.Count)).ToArray();
            p.S_Range = st.EndlessTowerOffer;
        }

        /// <summary>Picks the offered heirloom at Pos: it joins the tower's heirloom spells (EndlessTowerMemberInfo).</summary>
        static void ChooseEndlessHeirloom(Session s, NetPacket.ChooseEndlessHeirloom p)
        {
            PlayerState st = s.State;
            if (p.Pos < 0 || p.Pos >= st.EndlessTowerOffer.Length)
            {
                throw PlayerState.Refuse("no heirloom offered at " + p.Pos);
            }
            st.EndlessTowerSpells.Add(st.EndlessTowerOffer[p.Pos]);
            st.EndlessTowerOffer = new int[0];
        }
        #endregion

        #region boss activity
        /// <summary>The level the boss screen shows the boss at (UI_BossFight_Logic.RefreshRankReward, SetRankValue).</summary>
        private const int BOSS_LEVEL = 100;

        private static BossActivity Boss()
        {
            List<BossActivity> bosses = ConfigDatabase.Instance.GetList<BossActivity>();
            if (bosses.Count == 0)
            {
                throw PlayerState.Refuse("no boss activity");
            }
            return bosses[0];
        }

        /// <summary>The activity's boss (BossIdx) at BOSS_LEVEL, its hp full.</summary>
        private static Hero BossHero(BossActivity boss)
        {
            Hero bossHero = Hero.HeroFetcher.GetHeroCopy(boss.BossIdx);
            if (bossHero != null)
            {
                bossHero.Level = BOSS_LEVEL;
                bossHero.CalculatedProperties();
            }
            return bossHero;
        }

        /// <summary>The boss's hp left for the player: its hp less the damage the player dealt it.</summary>
        private static int BossHpLeft(PlayerState st, Hero bossHero)
        {
            return bossHero != null ? Math.Max(0, bossHero.MaxHp - st.BossDamage) : 0;
        }

        /// <summary>The players of the server who dealt the boss damage, the most first.</summary>
        private static List<PlayerState> BossRanking(Session s)
        {
            return Ranking(s, other => other.BossDamage > 0, other => other.BossDamage);
        }

        /// <summary>
        /// The boss activity (the first of its table): the player's rank among the players by
        /// damage (0: none dealt), the damage dealt so far and the boss's hp left.
        /// </summary>
        static void BossActivityInfo(Session s, NetPacket.BossActivityInfo p)
        {
            BossActivity boss = Boss();
            p.S_ActivityIdx = boss.Idx;
            p.S_Rank = BossRanking(s).IndexOf(s.State) + 1;
            p.S_Damage = s.State.BossDamage;
            p.S_BossHp = BossHpLeft(s.State, BossHero(boss));
        }

        /// <summary>
        /// The boss ranking, player name to damage, in rank order (the client numbers the rows so):
        /// the first places, a row per rank chest (UI_BossFight_Logic.RefreshRank shows each row's).
        /// </summary>
        static void BossActivityRanks(Session s, NetPacket.BossActivityRanks p)
        {
            BossActivity boss = ConfigDatabase.Instance.Get<BossActivity>(p.ActivityIdx) ?? Boss();
            p.S_Ranks = new Dictionary<string, int>();
            foreach (PlayerState ranked in BossRanking(s))
            {
                if (p.S_Ranks.Count < boss.RankChestIdx.Length)
                {
                    p.S_Ranks[ranked.Player.Name] = ranked.BossDamage;
                }
            }
        }

        /// <summary>
        /// Enters the boss activity's fight (GameApp._EnterBossFight, whose ActivityIdx is the
        /// tower floor the client last knew: the activity is the server's) with a team of hero
        /// positions: the player's heroes against the boss, at the hp the player left it, alone in
        /// the enemy's first place. The reply names the activity, for which the fight reports its
        /// result (EndlessTowerApp).
        /// </summary>
        static void EnterEndlessTower(Session s, NetPacket.EnterEndlessTower p)
        {
            PlayerState st = s.State;
            BossActivity boss = Boss();
            // The team comes as hero positions in the player's collection (GameApp._EnterBossFight).
            List<Hero> team = new List<Hero>();
            foreach (int pos in p.Team ?? new int[0])
            {
                Hero hero = pos >= 0 && pos < st.Heroes.Count ? st.Heroes[pos] : null;
                if (hero != null)
                {
                    team.Add(hero);
                }
            }
            Hero bossHero = BossHero(boss);
            if (team.Count == 0 || BossHpLeft(st, bossHero) <= 0)
            {
                throw PlayerState.Refuse("no team or no boss to fight");
            }
            bossHero.Hp = BossHpLeft(st, bossHero);
            p.ActivityIdx = boss.Idx;
            p.S_AttackerQueue = team.ToArray();
            p.S_DefenderQueue = new Hero[BattleData.MAX_QUEUE_NUMBER];
            p.S_DefenderQueue[0] = bossHero;
            // The ready screen waits until this server time (UI_PVPReady_Logic.OpenUI).
            p.S_MaxWaitTime = PlayerState.Now + 3000;
        }

        /// <summary>
        /// The boss fight's result: Monsters[0] is the boss's hp left (-1: down; after a lost
        /// fight with the tenth of its hp back that EndlessTowerApp gives a floor's monsters); the
        /// hp it lost is the player's damage.
        /// </summary>
        private static void BossResult(PlayerState st, NetPacket.EndlessTowerResult p, BossActivity boss)
        {
            int before = BossHpLeft(st, BossHero(boss));
            int after = p.Monsters != null && p.Monsters.Length > 0 ? Math.Max(0, p.Monsters[0]) : before;
            st.BossDamage += Math.Max(0, before - after);
        }
        #endregion
    }
}
