// Stand-in for the game server's co-op dungeon and guild-against-guild requests (see Program.cs).
// The player explores a chapter's dungeon alone: the dungeon table's ground groups are its rooms,
// their grounds with an event are what the player meets. Guild against guild is in
// Handlers.GuildWar.cs.
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Game.Net;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    /// <summary>The dungeon the player is in: its rooms in order, what is explored and what is done.</summary>
    public class DungeonRun
    {
        public Chapters Chapter;
        public Dungeons Dungeon;
        /// <summary>The dungeon's rooms by number: LAYER1 is room 0, as the client orders them.</summary>
        public SortedDictionary<int, Ground.GroundLayer> Rooms = new SortedDictionary<int, Ground.GroundLayer>();
        /// <summary>A bit per room, set while it is not explored (the client's layout).</summary>
        public int LayerState = -1;
        /// <summary>
        /// A bit per room, set while its toggles (the ways into other rooms) are locked: none is,
        /// a toggle is opened for its vigor as soon as it is seen.
        /// </summary>
        public int ToggleState = 0;
        public HashSet<int> DoneEvents = new HashSet<int>();
        public Vector3 Position;
        public int TreasureNum;
        public Ground Current;
        public List<Chest> Rewards = new List<Chest>();
        /// <summary>The level (from 0) the current mini-game is at.</summary>
        public int GameLevel;
        public bool Settled;
    }

    public static partial class Handlers
    {
        /// <summary>How near (world units) a stop must be to an event ground to trigger it.</summary>
        private const float EVENT_REACH = 0.5f;
        /// <summary>The stand-in's exp for a won dungeon fight, per chapter level (no table holds it).</summary>
        private const int FIGHT_EXP = 10;

        private static DungeonRun Run(Session s)
        {
            if (s.Dungeon == null)
            {
                throw PlayerState.Refuse("not in a dungeon");
            }
            return s.Dungeon;
        }

        private static int Room(Ground.GroundLayer layer)
        {
            int number;
            string name = layer.ToString();
            return name.StartsWith("LAYER") && int.TryParse(name.Substring(5), out number) ? number - 1 : -1;
        }

        private static MultiDungeonsMSG Me(Session s, DungeonRun run, MultiDungeonsMSG.PlayerStatus status)
        {
            PlayerState st = s.State;
            MultiDungeonsMSG me = new MultiDungeonsMSG();
            me.Idx = st.Player.Idx;
            me.Name = st.Player.Name;
            me.HeroIdx = st.MainMembers.Length > 0 ? st.MainMembers[0] : st.Player.IconIdx;
            me.Position = run.Position;
            me.Status = status;
            return me;
        }

        private static List<Ground> RoomGrounds(DungeonRun run, int room)
        {
            GroundGroup group;
            Ground.GroundLayer layer;
            if (!run.Rooms.TryGetValue(room, out layer) || !run.Dungeon.GroundGroups.TryGetValue(layer, out group) || group.GroundChild == null)
            {
                return new List<Ground>();
            }
            return group.GroundChild;
        }

        /// <summary>The grounds of explored rooms whose event is not done yet.</summary>
        private static List<Ground> OpenEvents(DungeonRun run, int onlyRoom = -1)
        {
            List<Ground> grounds = new List<Ground>();
            foreach (int room in run.Rooms.Keys)
            {
                if ((run.LayerState & (1 << room)) != 0 || (onlyRoom >= 0 && room != onlyRoom))
                {
                    continue;
                }
                foreach (Ground ground in RoomGrounds(run, room))
                {
                    if (ground.EventIdx > 0 && !run.DoneEvents.Contains(ground.Idx))
                    {
                        grounds.Add(ground);
                    }
                }
            }
            return grounds;
        }

        /// <summary>
        /// The event a ground holds, an end event's by the event it turns into
        /// (MultiDungeonsApp.CreateEndEvent): null for none.
        /// </summary>
        private static BaseEvent GroundEvent(Ground ground)
        {
            BaseEvent ev = BaseEvent.EventFetcher.GetEventCopy(ground.EventIdx);
            EndEvent end = ev as EndEvent;
            return end != null ? BaseEvent.EventFetcher.GetEventCopy(end.TriggerEventIdx) : ev;
        }

        /// <summary>
        /// Whether the dungeon waits on the ground's event to settle: not on a toggle (a way into
        /// more rooms, opened or not), a tent (it stays until its time runs out,
        /// MultiTentEventBehaviour) or a portal (the way out), which the client never reports done.
        /// </summary>
        private static bool Awaited(Ground ground)
        {
            BaseEvent ev = GroundEvent(ground);
            return ev == null || (ev.EventType != BaseEvent.EType.TOGGLE && ev.EventType != BaseEvent.EType.TENT && ev.EventType != BaseEvent.EType.TRANSMITPORTAL);
        }

        /// <summary>Marks the current event done; with no awaited one left, the dungeon is settled.</summary>
        private static void EndEvent(Session s, DungeonRun run)
        {
            if (run.Current != null)
            {
                run.DoneEvents.Add(run.Current.Idx);
                run.Current = null;
            }
            if (!run.Settled && !OpenEvents(run).Exists(Awaited))
            {
                run.Settled = true;
                s.PushAfter(new Settlement());
            }
        }

        /// <summary>The settlement push (no payload): the client stops sending moves and sums up.</summary>
        private class Settlement : WelbeDex.Classes.Net.Protocol.SendPacket
        {
            public Settlement() : base(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)ProtocolCode.S2C_MULTIDUNGEONS_SETTLEMENT) { }
        }

        #region co-op dungeon
        /// <summary>
        /// Enters a chapter's dungeon (its first DungeonsIdx) for the chapter's vigor, with the
        /// team of hero idxs: the first room explored, the player on its first ground.
        /// </summary>
        static void MultiDungeonsEnter(Session s, NetPacket.MultiDungeonsEnter p)
        {
            PlayerState st = s.State;
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(p.ChapterIdx);
            Dungeons dungeon = chapter != null && chapter.DungeonsIdx != null && chapter.DungeonsIdx.Length > 0
                ? Dungeons.DungeonsFetcher.GetDungeonsCopy(chapter.DungeonsIdx[0]) : null;
            if (dungeon == null)
            {
                throw PlayerState.Refuse("chapter " + p.ChapterIdx + " has no dungeon");
            }
            st.PayVigor(s, chapter.Vigor);

            DungeonRun run = new DungeonRun();
            run.Chapter = chapter;
            run.Dungeon = dungeon;
            foreach (Ground.GroundLayer layer in dungeon.GroundGroups.Keys)
            {
                if (Room(layer) >= 0)
                {
                    run.Rooms[Room(layer)] = layer;
                }
            }
            int firstRoom = -1;
            foreach (int room in run.Rooms.Keys)
            {
                firstRoom = room;
                break;
            }
            run.LayerState = firstRoom >= 0 ? ~(1 << firstRoom) : -1;
            List<Ground> first = RoomGrounds(run, firstRoom);
            run.Position = first.Count > 0 ? first[0].Position : Vector3.zero;
            p.S_IsFirst = !st.EnteredChapters.Contains(chapter.Idx);
            st.EnteredChapters.Add(chapter.Idx);
            // The client clears the slots the chapter locks (WorldApp.CheckIfShortHero): their
            // heroes are the chapter's LockHero.
            int[] members = p.Members ?? new int[0];
            for (int i = 0; chapter.LockHero != null && i < members.Length && i < chapter.LockHero.GetLength(0); i++)
            {
                if (chapter.LockHero[i, 0] > 0)
                {
                    members[i] = chapter.LockHero[i, 0];
                }
            }
            if (chapter.Idx == st.Player.MainChapterIdx)
            {
                st.MainMembers = members;
            }
            else
            {
                st.TreasureMembers = members;
            }
            s.Dungeon = run;

            p.S_DungeonsIdx = dungeon.Idx;
            p.S_GIdx = firstRoom >= 0 ? (int)run.Rooms[firstRoom] : 0;
            p.S_LayerState = run.LayerState;
            p.S_EventGrounds = OpenEvents(run);
            p.S_ToggleState = run.ToggleState;
            p.S_PlayerList = new MultiDungeonsMSG[] { Me(s, run, MultiDungeonsMSG.PlayerStatus.NORMAL_JOIN) };
            p.S_TreasureNum = run.TreasureNum;
            if (!p.S_EventGrounds.Exists(Awaited))
            {
                EndEvent(s, run);
            }
        }

        static void MultiDungeonsStartMove(Session s, NetPacket.MultiDungeonsStartMove p)
        {
            DungeonRun run = Run(s);
            run.Position = p.Position;
            p.S_PlayerIdx = s.State.Player.Idx;
        }

        /// <summary>
        /// The player stopped at Position. If EventPosition holds an open event, it is triggered:
        /// the trigger, then what the event holds (a chest's loot, a jar's, the monsters of a
        /// fight, the heirloom at the end) follow the reply.
        /// </summary>
        static void MultiDungeonsResetMove(Session s, NetPacket.MultiDungeonsResetMove p)
        {
            PlayerState st = s.State;
            DungeonRun run = Run(s);
            run.Position = p.Position;
            p.S_PlayerIdx = st.Player.Idx;
            p.S_Position = p.Position;
            Ground ground = OpenEvents(run).Find(g => Vector3.Distance(g.Position, p.EventPosition) < EVENT_REACH);
            if (ground == null)
            {
                return;
            }
            BaseEvent ev = GroundEvent(ground);
            run.Current = ground;
            run.GameLevel = 0;
            run.Rewards.Clear();
            s.PushAfter(new NetPacket.MultiDungeonsTriggerEvent { Idx = ground.Idx, PlayerIdx = st.Player.Idx });
            if (ev == null)
            {
                return;
            }
            switch (ev.EventType)
            {
                case BaseEvent.EType.CHEST:
                    {
                        Chest chest = GiveDrop(s, run);
                        run.TreasureNum += ground.HasFragment ? 1 : 0;
                        s.PushAfter(new NetPacket.MultiDungeonsChestEvent { S_PlayerIdx = st.Player.Idx, S_GId = ground.GId, S_Idx = ground.Idx, S_TreasureNum = run.TreasureNum, S_Chest = chest });
                        EndEvent(s, run);
                        break;
                    }
                case BaseEvent.EType.SMALL:
                    {
                        Chest chest = GiveDrop(s, run);
                        run.TreasureNum += ground.HasFragment ? 1 : 0;
                        // The jar's reply checks for the settlement at once (MultiSmallEventBehaviour
                        // → CheckSettlementState): a last jar's settlement goes before it.
                        EndEvent(s, run);
                        s.PushAfter(new NetPacket.MultiDungeonsSmallEvent { S_PlayerIdx = st.Player.Idx, S_Chest = chest, S_TreasureNum = run.TreasureNum });
                        break;
                    }
                case BaseEvent.EType.MONSTER:
                    s.PushAfter(new NetPacket.MultiDungeonsMonsterEvent { S_Heros = MonsterRows(run.Chapter.BattleHero) });
                    break;
                case BaseEvent.EType.CHESTMONSTER:
                    {
                        // The monster's ambush costs the chapter's vigor, which the client shows as lost.
                        int vigor = Math.Min(run.Chapter.Vigor, st.Vigor);
                        st.PayVigor(s, vigor);
                        s.PushAfter(new NetPacket.MultiDungeonsChestMonsterEvent { S_Heros = MonsterRows(run.Chapter.BattleHero), S_Vigor = vigor });
                        break;
                    }
                case BaseEvent.EType.WARRIOR:
                case BaseEvent.EType.BOSS:
                    // The figure talks and the client ends it (MultiWarriorEventBehaviour): nothing follows.
                    EndEvent(s, run);
                    break;
                case BaseEvent.EType.HEIRLOOM:
                    {
                        List<Heirloom> heirlooms = Goods.GoodsFetcher.GetAllHeirloom();
                        if (heirlooms.Count > 0)
                        {
                            Heirloom heirloom = heirlooms[PlayerState.Rand.Next(heirlooms.Count)];
                            st.Give(s, heirloom.Idx, 1);
                            s.PushAfter(new NetPacket.MultiDungeonsHeirloomEvent { HeirloomIdx = heirloom.Idx, Add = 1 });
                        }
                        EndEvent(s, run);
                        break;
                    }
            }
        }

        /// <summary>
        /// A fight event's monsters as the client reads them (GUIBridge.MultiDungeonsCaculateHeroProperties):
        /// [hero idx, level, hp] rows, from the chapter's [hero idx, level] team at full hp.
        /// </summary>
        private static int[,] MonsterRows(int[,] team)
        {
            int[,] rows = new int[team.GetLength(0), 3];
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                rows[i, 0] = team[i, 0];
                rows[i, 1] = team[i, 1];
                Hero monster = Hero.HeroFetcher.GetHeroCopy(team[i, 0]);
                if (monster != null)
                {
                    monster.Level = team[i, 1];
                    monster.CalculatedProperties();
                    rows[i, 2] = monster.Hp;
                }
            }
            return rows;
        }

        /// <summary>A dungeon event's loot: the chapter's UiDropIdx goods, shown as the chapter's section chest.</summary>
        private static Chest GiveDrop(Session s, DungeonRun run)
        {
            Chest chest = s.State.GiveAsChest(s, run.Chapter.SectionChestIdx, run.Chapter.UiDropIdx);
            run.Rewards.Add(chest);
            return chest;
        }

        /// <summary>
        /// The first chapter id past the main chapters: the client bands chapter ids as main,
        /// challenge, multi, treasure and boss (WorldMapUIController.MinChanllengeIdx).
        /// </summary>
        private const int MAIN_CHAPTERS_END = 152000000;
        /// <summary>The first treasure and the first boss chapter id (WorldMapUIController.MinTreasureIdx, BossIdx).</summary>
        public const int TREASURE_CHAPTERS = 154000000;
        public const int BOSS_CHAPTERS = 155000000;

        /// <summary>
        /// Leaves the dungeon. A settled main-chapter dungeon counts as passed: the main chapter
        /// moves on to the next main chapter (the last one stays: the map needs a main chapter).
        /// A settled treasure level is passed: the next treasure level opens (after the last, all
        /// are passed).
        /// </summary>
        static void MultiDungeonsLogout(Session s, NetPacket.MultiDungeonsLogout p)
        {
            PlayerState st = s.State;
            DungeonRun run = Run(s);
            s.Dungeon = null;
            if (run.Settled && run.Chapter.Idx == st.Player.MainChapterIdx)
            {
                Chapters next = null;
                foreach (Chapters chapter in ConfigDatabase.Instance.GetList<Chapters>())
                {
                    if (chapter.Idx > run.Chapter.Idx && chapter.Idx < MAIN_CHAPTERS_END && (next == null || chapter.Idx < next.Idx))
                    {
                        next = chapter;
                    }
                }
                if (next != null)
                {
                    st.Player.MainChapterIdx = next.Idx;
                    st.LayerState = -1;
                    st.Fragment = 0;
                    s.Push(st.SnapshotDungeons());
                }
            }
            else if (run.Chapter.Idx == st.Player.MainChapterIdx)
            {
                st.LayerState = run.LayerState;
                st.Fragment = run.TreasureNum;
            }
            if (run.Settled && run.Chapter.Idx == st.Player.TreasureIdx)
            {
                Chapters next = ConfigDatabase.Instance.GetList<Chapters>().Find(c => c.Idx > run.Chapter.Idx && c.Idx < BOSS_CHAPTERS);
                st.Player.TreasureIdx = next != null ? next.Idx : run.Chapter.Idx + 1;
                s.Push(st.SnapshotDungeons());
            }
        }

        /// <summary>An emoticon, shown over the player.</summary>
        static void MultiDungeonsFace(Session s, NetPacket.MultiDungeonsFace p)
        {
            Run(s);
            p.S_PlayerIdx = s.State.Player.Idx;
        }

        /// <summary>
        /// Opens the toggle of the current event for the vigor of its Coefficient, as the client
        /// checks it (MultiToggleEventBehaviour): the room of its Layer, which the client's reply
        /// handler raises (MultiDungeonsApp.ActiveGroundGroup), is explored; its grounds follow as
        /// the area's info and its own toggles are open (SyncAreaState). The toggle is done once
        /// the room's events are open, so the dungeon waits on them to settle.
        /// </summary>
        static void MultiDungeonsToggleEvent(Session s, NetPacket.MultiDungeonsToggleEvent p)
        {
            PlayerState st = s.State;
            DungeonRun run = Run(s);
            ToggleEvent toggle = run.Current != null ? BaseEvent.EventFetcher.GetEventCopy(run.Current.EventIdx) as ToggleEvent : null;
            if (toggle == null)
            {
                throw PlayerState.Refuse("no toggle here");
            }
            st.PayVigor(s, Math.Abs(toggle.Coefficient));
            int room = Room((Ground.GroundLayer)toggle.Layer);
            if (run.Rooms.ContainsKey(room) && (run.LayerState & (1 << room)) != 0)
            {
                run.LayerState &= ~(1 << room);
                s.PushAfter(new NetPacket.MultiDungeonsAreaInfo
                {
                    GIdx = toggle.Layer,
                    PlayerList = new MultiDungeonsMSG[] { Me(s, run, MultiDungeonsMSG.PlayerStatus.RECONNECT) },
                    EventGrounds = OpenEvents(run, room),
                });
                s.PushAfter(new NetPacket.MultiDungeonsSyncAreaState { Gid = toggle.Layer, State = true });
            }
            EndEvent(s, run);
        }

        /// <summary>Steps back from a toggle: the event stays open; the player goes to Position.</summary>
        static void MultiDungeonsCancelEvent(Session s, NetPacket.MultiDungeonsCancelEvent p)
        {
            DungeonRun run = Run(s);
            run.Current = null;
            run.Position = p.Position;
        }

        /// <summary>
        /// The player's foster row of a mini-game (its levels' costs: Cost) at the level the
        /// client plays it: the cards at the player's level (MultiCardEventBehaviour.Beging), the
        /// crossbow from level 1 (MultiShootBatEventBehaviour.OnGameReady).
        /// </summary>
        private static int[] GameCosts(PlayerState st, EventFoster.EType type)
        {
            int level = st.Player.ExpFoster[(int)type, 0];
            EventFoster foster = EventFoster.EventFosterFetcher.GetEventFosterByLevel(type, type == EventFoster.EType.ShootBat ? Math.Max(1, level) : level);
            CardEventFoster cards = foster as CardEventFoster;
            ShootBatEventFoster bats = foster as ShootBatEventFoster;
            int[] costs = cards != null ? cards.Cost : bats != null ? bats.Cost : null;
            if (costs == null || costs.Length == 0)
            {
                throw PlayerState.Refuse("no " + type + " foster at level " + level);
            }
            return costs;
        }

        /// <summary>
        /// The chest of a mini-game's level: the chapter's chests (UIChestIdx, the level screen's
        /// drop icons, UI_MultiLevel_Logic) one a level in order; a level past them, the section's.
        /// </summary>
        private static int LevelChest(DungeonRun run, int level)
        {
            int[] chests = run.Chapter.UIChestIdx ?? new int[0];
            return level < chests.Length ? chests[level] : run.Chapter.SectionChestIdx;
        }

        /// <summary>
        /// One level of a mini-game (crossbow or cards): a passed level wins its chest and names
        /// the next level's (none past the foster's last level); a lost one played again
        /// (IsDiamond) costs the diamonds of its level (Cost), as the client shows them.
        /// </summary>
        private static void MiniGameLevel(Session s, EventFoster.EType type, bool passed, bool isDiamond, out int chestIdx, out int nextChestIdx)
        {
            DungeonRun run = Run(s);
            if (run.Current == null)
            {
                throw PlayerState.Refuse("no game here");
            }
            int[] costs = GameCosts(s.State, type);
            if (isDiamond)
            {
                s.State.Pay(s, 0, costs[Math.Min(run.GameLevel, costs.Length - 1)]);
            }
            chestIdx = 0;
            nextChestIdx = 0;
            if (passed)
            {
                chestIdx = LevelChest(run, run.GameLevel);
                run.GameLevel++;
                nextChestIdx = run.GameLevel < costs.Length ? LevelChest(run, run.GameLevel) : 0;
                Chest chest = Goods.GoodsFetcher.GetGoodsCopy(chestIdx) as Chest;
                if (chest != null)
                {
                    run.Rewards.Add(chest);
                }
            }
        }

        /// <summary>
        /// Ends a mini-game: taken (Result) the chests won are opened; the event is done either
        /// way and gives its foster the exp of the event's Coefficient, which the client's
        /// summary shows (SettlementExp); enough exp for a next level's row moves it on.
        /// </summary>
        private static Chest[] MiniGameEnd(Session s, EventFoster.EType type, bool take, out int gid, out int idx)
        {
            PlayerState st = s.State;
            DungeonRun run = Run(s);
            if (run.Current == null)
            {
                throw PlayerState.Refuse("no game here");
            }
            gid = run.Current.GId;
            idx = run.Current.Idx;
            List<Chest> opened = new List<Chest>();
            if (take)
            {
                foreach (Chest chest in run.Rewards)
                {
                    opened.Add(st.OpenChest(s, chest.Idx));
                }
            }
            run.Rewards.Clear();
            BaseEvent game = BaseEvent.EventFetcher.GetEventCopy(run.Current.EventIdx);
            int level = st.Player.ExpFoster[(int)type, 0];
            int exp = st.Player.ExpFoster[(int)type, 1] + (game != null ? Math.Abs(game.Coefficient) : 0);
            level = type == EventFoster.EType.ShootBat ? Math.Max(1, level) : level;
            EventFoster row = EventFoster.EventFosterFetcher.GetEventFosterByLevel(type, level);
            while (row != null && row.NextExp > 0 && exp >= row.NextExp && EventFoster.EventFosterFetcher.GetEventFosterByLevel(type, level + 1) != null)
            {
                exp -= row.NextExp;
                level++;
                row = EventFoster.EventFosterFetcher.GetEventFosterByLevel(type, level);
            }
            st.Player.ExpFoster[(int)type, 0] = level;
            st.Player.ExpFoster[(int)type, 1] = exp;
            s.Push(new NetPacket.SnapshotFosterExp { Type = type, Level = level, Exp = exp });
            EndEvent(s, run);
            return opened.ToArray();
        }

        static void MultiDungeonsShootBatEvent(Session s, NetPacket.MultiDungeonsShootBatEvent p)
        {
            MiniGameLevel(s, EventFoster.EType.ShootBat, p.Passed, p.IsDiamond, out p.S_ChestIdx, out p.S_NextChestIdx);
        }

        static void MultiDungeonsShootBatEventReward(Session s, NetPacket.MultiDungeonsShootBatEventReward p)
        {
            p.S_Rewards = MiniGameEnd(s, EventFoster.EType.ShootBat, p.Result, out p.S_Gid, out p.S_Idx);
        }

        static void MultiDungeonsCardEvent(Session s, NetPacket.MultiDungeonsCardEvent p)
        {
            MiniGameLevel(s, EventFoster.EType.CardEvent, p.Passed, p.IsDiamond, out p.S_ChestIdx, out p.S_NextChestIdx);
        }

        static void MultiDungeonsCardEventReward(Session s, NetPacket.MultiDungeonsCardEventReward p)
        {
            p.S_Rewards = MiniGameEnd(s, EventFoster.EType.CardEvent, p.Result, out p.S_Gid, out p.S_Idx);
        }

        /// <summary>
        /// A trap game's result: won, the trap is cleared; lost, it costs the vigor of the event's
        /// Coefficient, as the client shows the loss (MultiFrozenEventBehaviour).
        /// </summary>
        static void MultiDungeonsTrapEvent(Session s, NetPacket.MultiDungeonsTrapEvent p)
        {
            DungeonRun run = Run(s);
            BaseEvent trap = run.Current != null ? BaseEvent.EventFetcher.GetEventCopy(run.Current.EventIdx) : null;
            if (!p.IsWin && trap != null)
            {
                s.State.PayVigor(s, Math.Min(Math.Abs(trap.Coefficient), s.State.Vigor));
            }
            EndEvent(s, run);
        }

        /// <summary>
        /// A dungeon fight's result (Report 1: won): a win gives the chapter's drop, exp per the
        /// chapter's level, and the ground's treasure piece.
        /// </summary>
        static void MultiDungeonsMonsterBattleReport(Session s, NetPacket.MultiDungeonsMonsterBattleReport p)
        {
            DungeonRun run = Run(s);
            if (p.Report == 1)
            {
                p.S_Chest = GiveDrop(s, run);
                p.S_Exp = Math.Max(1, run.Chapter.FixLevel) * FIGHT_EXP;
                run.TreasureNum += run.Current != null && run.Current.HasFragment ? 1 : 0;
                p.S_TreasureNum = run.TreasureNum;
                EndEvent(s, run);
            }
            else
            {
                p.S_TreasureNum = run.TreasureNum;
            }
        }

        /// <summary>Revives the team in a lost dungeon fight for MultidungeonsBattleRebirthCost diamonds.</summary>
        static void MultiDungeonsBattleRebirth(Session s, NetPacket.MultiDungeonsBattleRebirth p)
        {
            Run(s);
            s.State.Pay(s, 0, GameSetting.Instance.MultidungeonsBattleRebirthCost);
            p.S_SkillIdx = 0;
        }
        #endregion
    }
}
