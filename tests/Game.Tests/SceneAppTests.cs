using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeDex.Classes.DataDesc.Serialize;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The scene apps S1-S9 and S11, each through the entry the program loads
    /// it from. S10 (LurKerTrapApp) is never loaded by any code and has no test.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class SceneAppTests
    {
        readonly GameHarness G;

        public SceneAppTests(GameHarness g)
        {
            G = g;
        }

        /// <summary>Runs frames until cond, tapping through any dialogue that opens meanwhile.</summary>
        void ThroughDialogues(Func<bool> cond, string what)
        {
            G.RunUntil(() =>
            {
                if (GUIBridge.Instance.DialogueUI != null) G.Click(GUIBridge.Instance.DialogueUI.GetComponent<UI_Dialogue_View>().Btn);
                return cond();
            }, what);
        }

        /// <summary>A player no other test has played (a named account the server holds from its start) in the lobby.</summary>
        void NewPlayerInLobby()
        {
            G.FreshInLobby();
        }

        /// <summary>The lobby's world map: a tap on the adventure house (a scene building, FixedUpdate's raycast hands its name to FocusOnBuilding).</summary>
        WorldApp ToWorldMap()
        {
            G.InLobby();
            G.Click("Whole_Scene/AdventureHouse");
            G.RunUntil(() => G.App is WorldApp, "the world map", 20);
            return (WorldApp)G.App;
        }

        /// <summary>
        /// Clicks through the open dialogue (a click finishes the typing, the next turns the page)
        /// and returns the lines it showed.
        /// </summary>
        HashSet<string> ReadDialogue()
        {
            UI_Dialogue_Logic dialogue = GUIBridge.Instance.DialogueUI;
            Assert.True(dialogue != null, "a dialogue is open");
            HashSet<string> lines = new HashSet<string>();
            G.RunUntil(() =>
            {
                if (GUIBridge.Instance.DialogueUI != dialogue) return true;
                lines.UnionWith(G.Texts(dialogue.gameObject));
                G.Click(dialogue.GetComponent<UI_Dialogue_View>().Btn);
                return false;
            }, "the dialogue to end");
            return lines;
        }

        [Fact]
        public void S1_SignInLoadsTheLobbyWithTheClocksScenery()
        {
            List<string> loads = new List<string>();
            Action<Scene, LoadSceneMode> record = (scene, mode) => loads.Add(scene.name + " " + mode);
            SceneManager.sceneLoaded += record;
            try
            {
                G.Relaunch();
                G.InLobby();
            }
            finally
            {
                SceneManager.sceneLoaded -= record;
            }
            int hour = DateTime.Now.Hour;
            Assert.Equal(SceneBridge.Lobby + " Single", loads[loads.Count - 2]);
            Assert.Equal((hour > 7 && hour < 19 ? SceneBridge.LobbyDay : SceneBridge.LobbyNight) + " Additive", loads[loads.Count - 1]);
            Assert.Equal(SceneBridge.Lobby, SceneManager.GetActiveScene().name);
            Assert.NotNull(G.Lobby.GetComponent<HeroTrainingUIController>());
            Assert.NotNull(G.Lobby.GetComponent<EndlessTowerUIController>());
            lock (G.State) Assert.Equal(G.State.Player.Name, G.Label("UI_Top/PlyerName"));
            // Loading ends: the bar hides and the guide is unlocked.
            Assert.Null(GUIBridge.Instance.ProgressBarView);
            Assert.False(AppBridge.Instance.GuideBridge.IsLock);
        }

        /// <summary>
        /// The new player's guide: the prologue, the opening dialogue, then a walk by taps onto the
        /// tunnel's entry, whose trigger point sends the hero through the tunnel's points to the
        /// boss; the boss conversation's end flies the camera into the guide's fight, whose script
        /// (NewGuideBattleApp) runs by the user's cards: the hero's dealt card, the hero felled by
        /// the monster's ultimate, the teammates called, the hero raised by a teammate's card, the
        /// boss called; the fight's end loads the lobby, which asks the new player's name (F2).
        /// </summary>
        [Fact]
        public void S2_ANewPlayersGuideWalksThroughItsTriggerPointsIntoTheBossFightToTheLobby()
        {
            G.Register(G.NewAccount());
            G.RunUntil(() => G.App is NewGuideApp, "the tutorial", 20);
            Assert.Equal(SceneBridge.NewGuide, SceneManager.GetActiveScene().name);
            UI_Prologue_View prologue = UnityEngine.Object.FindObjectOfType<UI_Prologue_View>();
            Assert.True(prologue != null && prologue.gameObject.activeInHierarchy, "the prologue shows");

            // Each page types its text; a click then turns the page, the last one ends the prologue.
            HashSet<string> pages = new HashSet<string>();
            G.RunUntil(() =>
            {
                if (GUIBridge.Instance.DialogueUI != null) return true;
                pages.UnionWith(G.Texts(prologue.gameObject));
                if (prologue.NextBtnListener.activeInHierarchy) G.Click(prologue.NextBtnListener);
                return false;
            }, "the opening dialogue after the prologue", 30);
            for (int id = 920740001; id <= 920740005; id++) Assert.Contains(LTLocalization.Get(id), pages);

            HashSet<string> lines = ReadDialogue();
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(210000001, 1).DialogueText, lines);
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(210000001, 2).DialogueText, lines);
            // Its end lets the hero walk: a tap on a floor tile (the app's Update casts the held
            // press's ray onto the floor layer) walks the hero there.
            NewGuideApp guide = (NewGuideApp)G.App;
            NewGuideHeroController hero = UnityEngine.Object.FindObjectOfType<NewGuideHeroController>();
            Vector3 tile = hero.transform.position + new Vector3(6f, 0f, 0f);
            TapGuideFloor(tile);
            G.RunUntil(() => Vector3.Distance(hero.transform.position, tile) < 0.01f, "the hero at the tapped tile");

            // A tap on the tunnel's entry: the hero walks onto its trigger point, and the points on
            // the way (the hero's trigger sphere meets each) lead it to the boss's conversation.
            TapGuideFloor(GameObject.Find("EntryPoint").transform.position);
            G.RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the boss conversation", 30);
            foreach (string point in new[] { "EntryPoint", "RotateCameraPoint", "SlowDownPoint", "ExitPoint", "EnterBattle" })
            {
                Assert.True(GameObject.Find(point) == null, point + " was met");
            }
            Assert.True(hero.transform.position.x > GameObject.Find("MainScene").transform.position.x + 60f, "the hero stopped before the boss");
            lines = ReadDialogue();
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(210000002, 1).DialogueText, lines);
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(210000002, 2).DialogueText, lines);

            // Its end flies the camera into the guide's fight.
            G.RunUntil(() => guide.IsBattle && guide.BattleApp.PlayerController != null, "the guide's fight");
            lock (G.State) Assert.Contains(G.State.Log, l => l.Contains("EnterNewGuideBoss"));
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the fight's screen");
            Assert.False(GameObject.Find("MainScene") != null, "the guide's floor is left for the fight scene");

            // The fight button shows once the teams are ready; the user then plays the cards the
            // hand shows and taps through the script's dialogues.
            NewGuideBattleApp fight = guide.BattleApp;
            Controller roland = fight.PlayerController;
            G.RunUntil(() => G.Find("UI_BeforeFight/FightBtnListener") != null, "the fight button");
            G.Click("UI_BeforeFight/FightBtnListener");
            bool dealt = false, felled = false, raised = false, boss = false;
            HashSet<string> said = new HashSet<string>();
            G.RunUntil(() =>
            {
                if (fight == null) return G.App is GameApp;
                dealt |= G.Find("UI_OnFight/Hero_120003201") != null;
                felled |= dealt && roland.Hp == 0 && fight.GetControllerByPos(0, 1).IsEmpty;
                raised |= felled && roland.Hp > 0 && !fight.GetControllerByPos(0, 2).IsEmpty;
                boss |= raised && !fight.GetControllerByPos(1, 1).IsEmpty;
                if (GUIBridge.Instance.DialogueUI != null)
                {
                    said.UnionWith(G.Texts(GUIBridge.Instance.DialogueUI.gameObject));
                    G.Click(GUIBridge.Instance.DialogueUI.GetComponent<UI_Dialogue_View>().Btn);
                }
                else G.PlayCard();
                return false;
            }, "the lobby after the guide's fight", 60);
            Assert.True(dealt && felled && raised && boss, "the script's steps: card " + dealt + ", felled " + felled + ", raised " + raised + ", boss " + boss);
            foreach (int id in new[] { 210000003, 210000006, 210000007, 210000008, 210000009 })
            {
                Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(id, 1).DialogueText, said);
            }
            Assert.Equal(SceneBridge.Lobby, SceneManager.GetActiveScene().name);
            G.RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the lobby's first dialogue");
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(210000010, 2).DialogueText, ReadDialogue());
            UI_Login_View naming = null;
            G.RunUntil(() => (naming = UnityEngine.Object.FindObjectOfType<UI_Login_View>()) != null && naming.SetNameWnd.activeInHierarchy, "the naming window");
            lock (G.State) Assert.True(string.IsNullOrEmpty(G.State.Player.Name), "no name yet");
        }

        /// <summary>A tap on the guide's floor tile at pos, as the Player's click gives it.</summary>
        void TapGuideFloor(Vector3 pos)
        {
            RaycastHit hit;
            Assert.True(Physics.Raycast(new Ray(pos + Vector3.up * 10f, Vector3.down), out hit, 200f, 1 << 10), "a floor tile at " + pos);
            G.Click(hit.collider.gameObject);
        }

        [Fact]
        public void S3_TheAdventureHouseOpensTheWorldMapWhereALevelOpensItsScreen()
        {
            ToWorldMap();
            Assert.Equal(SceneBridge.WorldMap, SceneManager.GetActiveScene().name);
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
            G.RunUntil(() => G.Label("UI_ChooseMap/MapLV") == chapter.SectionName, "the main chapter's section on the map");
            Assert.Equal(chapter.SectionDescription, G.Label("UI_ChooseMap/MapName"));
            lock (G.State) Assert.Equal(G.State.Player.Vigor.ToString(), G.Label("UI_ChooseMap/VigorNum"));

            G.Click("WorldMapRoot/UI_WorldMap/S0/Level_" + chapter.Idx);
            G.RunUntil(() => G.Label("UI_MainLevel/Title") == chapter.Name, "the main level's screen");
        }

        /// <summary>
        /// From the world map, the main chapter's level and its screen's enter: the chapter's
        /// dungeon; its hero once free to walk (the first visit's dialogue read meanwhile).
        /// </summary>
        MultiDungeonsController EnterMainChapter(Chapters chapter)
        {
            G.Click("WorldMapRoot/UI_WorldMap/S" + chapter.SectionIdx + "/Level_" + chapter.Idx);
            G.RunUntil(() => G.Label("UI_MainLevel/Title") == chapter.Name, "the main level's screen");
            G.Click(UnityEngine.Object.FindObjectOfType<UI_WorldMap_View>().EnterBtn);
            G.RunUntil(() => G.App is MultiDungeonsApp, "the dungeon", 20);
            MultiDungeonsController hero = (MultiDungeonsController)((MultiDungeonsApp)G.App).Controller;
            ThroughDialogues(() => !hero.IsForbidenMove, "the hero free to walk");
            return hero;
        }

        /// <summary>
        /// A tap on the dungeon's event of that kind once the hero is free to walk and the ground
        /// has landed (GameCamera's tap gesture casts its ray onto the event's ground, which drops
        /// in for up to 1.3 s, a random delay each tile, the hero free after 1 s): the hero walks
        /// there and meets it.
        /// </summary>
        T WalkOnto<T>(MultiDungeonsController hero) where T : EventBehaviour
        {
            ThroughDialogues(() => !hero.IsForbidenMove && !UnityEngine.Object.FindObjectsOfType<TweenPosition>().Any(t => t.enabled && t.GetComponent<MultiDungeonsGroundDropAnimation>() != null), "the hero free to walk on the landed ground");
            T ev = UnityEngine.Object.FindObjectOfType<T>();
            Assert.True(ev != null, "a " + typeof(T).Name + " in the dungeon");
            G.Click(ev.gameObject);
            return ev;
        }

        /// <summary>The monster's fight met, won by the team and its result's quit: its loot chest opened.</summary>
        UI_AfterFight_View BeatTheMonster(MultiDungeonsController hero)
        {
            MultiDungeonsApp dungeon = (MultiDungeonsApp)G.App;
            WalkOnto<MultiMonsterEventBehaviour>(hero);
            UI_BeforeFight_Logic before = null;
            ThroughDialogues(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the monster's fight");
            G.RunUntil(() => dungeon.CurrentBattleScene.activeInHierarchy, "the battle scene after the camera's flight");
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            G.OpenChests();
            Assert.False(dungeon.CurrentBattleScene.activeInHierarchy, "the dungeon again");
            return after;
        }

        /// <summary>The dungeon's last event met: the settlement's summary, whose quit opens the world map.</summary>
        WorldApp LeaveSettledDungeon()
        {
            UI_AdventureSettlement_View summary = null;
            G.RunUntil(() => (summary = UnityEngine.Object.FindObjectOfType<UI_AdventureSettlement_View>()) != null && summary.QuitBtn.activeInHierarchy, "the dungeon's summary", 20);
            G.Click(summary.QuitBtn);
            G.RunUntil(() => G.App is WorldApp, "the world map after the dungeon", 20);
            return (WorldApp)G.App;
        }

        /// <summary>The main chapter's dungeon won from the world map: its events met one by one (chest, monster, jar), back on the map.</summary>
        void WinMainChapter()
        {
            MultiDungeonsController hero = EnterMainChapter(Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx));
            WalkOnto<MultiChestEventBehaviour>(hero);
            G.OpenChests();
            BeatTheMonster(hero);
            WalkOnto<MultiSmallEventBehaviour>(hero);
            LeaveSettledDungeon();
        }

        /// <summary>
        /// A new player's first main chapter, won through its dungeon (S4) by taps on its events,
        /// which walk the hero onto them: the first visit's dialogue; the chest, whose loot the
        /// chest screen's taps open (given on the server); the monster, whose fight a strong team
        /// wins (its result sent, MonsterBattleReport; the reply's loot chest opened back in the
        /// dungeon); the jar behind the monster, whose screen opens as the hero reaches it. That
        /// last event settles the dungeon: its summary's quit leaves for the world map, where the
        /// next chapter is open.
        /// </summary>
        [Fact]
        public void S4_AMainChapterIsWonThroughItsDungeonAndTheNextOpens()
        {
            NewPlayerInLobby();
            SignInAgain(st => TeamLevel(st, 30));
            ToWorldMap();
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
            Chapters next = Chapters.ChaptersFetcher.GetChaptersCopy(chapter.Idx + 1);
            G.Click("WorldMapRoot/UI_WorldMap/S0/Level_" + chapter.Idx);
            G.RunUntil(() => G.Label("UI_MainLevel/Title") == chapter.Name, "the main level's screen");
            G.Click(UnityEngine.Object.FindObjectOfType<UI_WorldMap_View>().EnterBtn);
            G.RunUntil(() => G.App is MultiDungeonsApp, "the dungeon", 20);
            Dungeons dungeon = Dungeons.DungeonsFetcher.GetDungeonsCopy(chapter.DungeonsIdx[0]);
            Assert.Equal(dungeon.LevelName, SceneManager.GetActiveScene().name);
            Assert.Contains(dungeon.Name, G.Texts(G.Find("UI_MultiDungeons")));
            // A first visit opens with the chapter's dialogue.
            G.RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the chapter's opening dialogue");
            Assert.Contains(Dialogue.DialogueFetcher.GetDialogueByIdx(chapter.OnEnterDialogIdx, 1).DialogueText, ReadDialogue());
            MultiDungeonsController hero = (MultiDungeonsController)((MultiDungeonsApp)G.App).Controller;

            int gold, cakes;
            lock (G.State)
            {
                gold = G.State.Player.Gold;
                cakes = G.State.ItemCount(chapter.UiDropIdx[1, 0]);
            }
            int faults = EngineHost.ExceptionCount;
            WalkOnto<MultiChestEventBehaviour>(hero);
            G.OpenChests();
            lock (G.State)
            {
                Assert.Equal(gold + chapter.UiDropIdx[0, 1], G.State.Player.Gold);
                Assert.Equal(cakes + chapter.UiDropIdx[1, 1], G.State.ItemCount(chapter.UiDropIdx[1, 0]));
            }

            BeatTheMonster(hero);
            lock (G.State) Assert.Equal(gold + 2 * chapter.UiDropIdx[0, 1], G.State.Player.Gold);

            WalkOnto<MultiSmallEventBehaviour>(hero);
            G.RunUntil(() => G.Find("UI_SmallEvent") != null, "the jar's screen");
            LeaveSettledDungeon();
            Assert.True(faults == EngineHost.ExceptionCount, "the dungeon runs through: " + EngineHost.LastException);
            lock (G.State) Assert.Equal(next.Idx, G.State.Player.MainChapterIdx);
            Assert.Equal(next.Idx, PlayerPrefsBridge.Instance.MainChapterIdx);
            // The next chapter's level opens its screen (a locked one shows its lock tip).
            G.Click("WorldMapRoot/UI_WorldMap/S" + next.SectionIdx + "/Level_" + next.Idx);
            G.RunUntil(() => G.Label("UI_MainLevel/Title") == next.Name, "the next chapter's screen");
        }

        /// <summary>
        /// A new player on the main chapter whose dungeon holds the ground events past its gate
        /// (Dungeons.json 3), its team at level 30, in the dungeon: the gate (a toggle) walked
        /// onto and explored, its vigor paid, the room behind it raised with its events, the
        /// treasure spot's relic shown first. Returns the hero.
        /// </summary>
        MultiDungeonsController ThroughTheGate()
        {
            Chapters chapter = ConfigDatabase.Instance.GetList<Chapters>().First(c => c.DungeonsIdx.Contains(3));
            NewPlayerInLobby();
            SignInAgain(st =>
            {
                st.Player.MainChapterIdx = chapter.Idx;
                TeamLevel(st, 30);
            });
            ToWorldMap();
            MultiDungeonsController hero = EnterMainChapter(chapter);
            int vigor;
            lock (G.State) vigor = G.State.Vigor;
            MultiToggleEventBehaviour gate = WalkOnto<MultiToggleEventBehaviour>(hero);
            int cost = Math.Abs(gate.Event.Coefficient);
            G.Click(G.Opened<UI_PreEventTips_View>("the gate's explore tips").ConfirmBtn.gameObject);
            // The room's treasure spot shows its relic first, the camera on it, taps shut out.
            G.RunUntil(() => UnityEngine.Object.FindObjectOfType<MultiHeirloomEventBehaviour>() != null && !GameCamera.Instance.ForbitTap, "the room behind the gate, its relic shown");
            lock (G.State) Assert.Equal(vigor - cost, G.State.Vigor);
            Assert.True(gate == null, "the gate is gone");
            return hero;
        }

        /// <summary>The summary's exit of a mini-game, once its exp is counted: the game over.</summary>
        void LeaveTheGame(UI_EventSettlement_View summary, string exp)
        {
            G.RunUntil(() => summary.ExitBtn.activeInHierarchy, "the game's exp", 20);
            Assert.Contains(exp, G.Texts(summary.gameObject));
            G.Click(summary.ExitBtn);
        }

        /// <summary>
        /// The mini-games behind the gate: the cards (the king cards picked as they were shown
        /// before the shuffle) and the crossbow (shot until its level ends) each win their first
        /// level's chest, the chapter's first (UIChestIdx), taken on leaving, and give their
        /// foster the event's exp, which their summary counts. A deal leaves the card table's
        /// function card weights as they were, so the next deal draws by the same odds.
        /// </summary>
        [Fact]
        public void S4_TheMiniGamesBehindTheGateGiveTheLevelsChestsAndExp()
        {
            MultiDungeonsController hero = ThroughTheGate();
            int faults = EngineHost.ExceptionCount;
            Func<int[][]> weights = () => ConfigDatabase.Instance.GetList<CardEventFoster>().SelectMany(f => f.FunctionCardProportion).Select(w => w.ToArray()).ToArray();
            int[][] dealtBy = weights();
            Chapters chapter = ((MultiDungeonsApp)G.App).CurChapter;
            Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(chapter.UIChestIdx[0]);
            int[] items;
            lock (G.State) items = chest.Loots.Select(l => G.State.ItemCount(l.Idx)).ToArray();

            MultiCardEventBehaviour game = WalkOnto<MultiCardEventBehaviour>(hero);
            UI_CardEvent_View cards = G.Opened<UI_CardEvent_View>("the card game", 20);
            Func<bool> over = () => cards.WCancleChallengeBtn.activeInHierarchy || cards.FCancleChallengeBtn.activeInHierarchy;
            foreach (UI_CardEvent_Card_View card in cards.CardGroup.Where(c => c.GetComponent<UI_CardEvent_Card_Logic>().Type == MultiCardEventBehaviour.CardType.WinCard))
            {
                G.RunUntil(() => over() || (cards.CardGroupParent.activeInHierarchy && !cards.FrontGroundCollider.activeInHierarchy), "the cards to pick", 20);
                if (over()) break;
                G.Click(card.CardFrame.gameObject);
                G.RunUntil(() => over() || cards.FrontGroundCollider.activeInHierarchy, "the card picked");
            }
            G.RunUntil(over, "the round's result", 20);
            Assert.True(cards.WCancleChallengeBtn.activeInHierarchy, "the king cards win the round");
            G.Click(cards.WCancleChallengeBtn);
            G.OpenChests();
            LeaveTheGame(cards.EventSettlement, LTLocalization.Get(920450018, game.Event.Coefficient));
            G.RunUntil(() => game == null, "the card game over");
            Assert.Equal(game.Event.Coefficient, PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.CardEvent));
            Assert.Equal(dealtBy, weights());

            MultiShootBatEventBehaviour bats = WalkOnto<MultiShootBatEventBehaviour>(hero);
            UI_ShootBatEvent_View crossbow = G.Opened<UI_ShootBatEvent_View>("the crossbow game", 20);
            for (int i = 0; i < 100 && !crossbow.GameResultParent.activeInHierarchy; i++)
            {
                G.Click(crossbow.Weapon.ShootBtnListener);
                G.Wait(0.3f);
            }
            G.RunUntil(() => crossbow.WinGiveUpBtn.activeInHierarchy, "the level won", 30);
            G.Click(crossbow.WinGiveUpBtn);
            G.OpenChests();
            LeaveTheGame(crossbow.SettlementView, LTLocalization.Get(920770026, bats.Event.Coefficient));
            G.RunUntil(() => bats == null, "the crossbow game over");
            Assert.Equal(bats.Event.Coefficient, PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.ShootBat));
            lock (G.State)
            {
                for (int i = 0; i < items.Length; i++) Assert.Equal(items[i] + 2 * chest.Loots[i].Amount, G.State.ItemCount(chest.Loots[i].Idx));
            }
            Assert.True(faults == EngineHost.ExceptionCount, "the games run through: " + EngineHost.LastException);
        }

        /// <summary>
        /// The traps behind the gate: the snowflakes tapped away clear the frost trap at no cost;
        /// the hero who stays where the spikes came up loses the event's vigor (Coefficient).
        /// </summary>
        [Fact]
        public void S4_TheTrapsBehindTheGateCostVigorWhenLost()
        {
            MultiDungeonsController hero = ThroughTheGate();
            int faults = EngineHost.ExceptionCount;
            int vigor;
            lock (G.State) vigor = G.State.Vigor;
            MultiFrozenEventBehaviour frost = WalkOnto<MultiFrozenEventBehaviour>(hero);
            UI_FrozenTrapEvent_View ice = G.Opened<UI_FrozenTrapEvent_View>("the snowflakes", 20);
            G.RunUntil(() =>
            {
                UI_TrapSnowflake_View flake = ice.SnowflakeParent.GetComponentsInChildren<UI_TrapSnowflake_View>().FirstOrDefault(v => v.ClickBtn.activeInHierarchy);
                if (flake != null) G.Click(flake.ClickBtn);
                return ice.FrozenTrapQTESucessTips.gameObject.activeInHierarchy || ice.FrozenTrapQTEFailTips.gameObject.activeInHierarchy;
            }, "the frost's result", 30);
            Assert.True(ice.FrozenTrapQTESucessTips.gameObject.activeInHierarchy, "the snowflakes tapped away");
            G.RunUntil(() => frost == null, "the frost cleared");
            lock (G.State) Assert.Equal(vigor, G.State.Vigor);

            MultiLurKerEventBehaviour spikes = WalkOnto<MultiLurKerEventBehaviour>(hero);
            int cost = Math.Abs(spikes.Event.Coefficient);
            UI_LurkerTrapEvent_View pit = G.Opened<UI_LurkerTrapEvent_View>("the spikes' area", 20);
            G.RunUntil(() => pit.LurkerTrapQTEFailTips.gameObject.activeInHierarchy, "the spikes hit the hero", 20);
            G.RunUntil(() => spikes == null, "the spikes gone", 20);
            lock (G.State) Assert.Equal(vigor - cost, G.State.Vigor);
            Assert.True(faults == EngineHost.ExceptionCount, "the traps run through: " + EngineHost.LastException);
        }

        /// <summary>
        /// The chest behind the gate is a mimic: its ambush costs the chapter's vigor, its
        /// monster is fought and beaten, and its loot is the chapter's drop.
        /// </summary>
        [Fact]
        public void S4_TheMimicBehindTheGateAmbushesAndIsFought()
        {
            MultiDungeonsController hero = ThroughTheGate();
            int faults = EngineHost.ExceptionCount;
            MultiDungeonsApp dungeon = (MultiDungeonsApp)G.App;
            int vigor, gold;
            lock (G.State)
            {
                vigor = G.State.Vigor;
                gold = G.State.Player.Gold;
            }
            WalkOnto<MultiChestMonsterEventBehaviour>(hero);
            UI_BeforeFight_Logic before = null;
            ThroughDialogues(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the mimic's fight");
            lock (G.State) Assert.Equal(vigor - dungeon.CurChapter.Vigor, G.State.Vigor);
            G.RunUntil(() => dungeon.CurrentBattleScene.activeInHierarchy, "the battle scene after the camera's flight");
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.WinUI.activeInHierarchy, "the mimic is beaten");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            G.OpenChests();
            G.RunUntil(() => UnityEngine.Object.FindObjectOfType<MultiChestMonsterEventBehaviour>() == null, "the mimic gone");
            lock (G.State) Assert.Equal(gold + dungeon.CurChapter.UiDropIdx[0, 1], G.State.Player.Gold);
            Assert.True(faults == EngineHost.ExceptionCount, "the mimic runs through: " + EngineHost.LastException);
        }

        /// <summary>
        /// The room's end: the treasure spot's relic (a heirloom, on the server), the warrior's
        /// and the boss's talks, the campsite walked onto, and the portal, whose transmit leaves
        /// the dungeon through its summary for the world map.
        /// </summary>
        [Fact]
        public void S4_TheRelicTheTalksAndThePortalBehindTheGate()
        {
            MultiDungeonsController hero = ThroughTheGate();
            int faults = EngineHost.ExceptionCount;
            int heirlooms;
            lock (G.State) heirlooms = G.State.Heirlooms.Values.Sum();
            MultiHeirloomEventBehaviour relic = WalkOnto<MultiHeirloomEventBehaviour>(hero);
            UI_HeirloomEvent_View found = G.Opened<UI_HeirloomEvent_View>("the relic", 20);
            G.RunUntil(() => found.Tips.activeInHierarchy, "the relic's tap tip");
            G.Wait(0.5f);
            G.Click(found.CloseBtnListener);
            G.RunUntil(() => relic == null, "the relic taken");
            lock (G.State) Assert.Equal(heirlooms + 1, G.State.Heirlooms.Values.Sum());

            for (int i = 0; i < 2; i++)
            {
                MultiWarriorEventBehaviour figure = WalkOnto<MultiWarriorEventBehaviour>(hero);
                string talk = Dialogue.DialogueFetcher.GetDialogueByIdx(figure.Event.TriggerDialogIdx, 1).DialogueText;
                G.RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the " + figure.Event.EventType + "'s talk");
                Assert.Contains(talk, ReadDialogue());
                G.RunUntil(() => figure == null, "the " + figure.Event.EventType + " gone");
            }

            MultiTentEventBehaviour tent = WalkOnto<MultiTentEventBehaviour>(hero);
            G.RunUntil(() => Vector3.Distance(hero.transform.position, tent.transform.position) < 2.1f && !hero.IsForbidenMove, "the hero at the campsite");
            WalkOnto<MultiTransmitPortalEventBehaviour>(hero);
            G.Opened<UI_WarningTips_Logic>("the portal's transmit");
            G.ConfirmWarning();
            LeaveSettledDungeon();
            Assert.True(faults == EngineHost.ExceptionCount, "the room's end runs through: " + EngineHost.LastException);
        }

        /// <summary>The player signed in again after change made its server state.</summary>
        void SignInAgain(Action<GameServer.PlayerState> change)
        {
            G.Relaunch();
            string account;
            lock (G.State)
            {
                account = G.State.Account;
                change(G.State);
            }
            G.SignIn(account);
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            G.CloseDailySignIn();
        }

        /// <summary>
        /// The main chapter at mainChapter won by a team of level 30, from the map signed in again;
        /// the count of script exceptions before the win.
        /// </summary>
        int WinMainChapterAt(int mainChapter)
        {
            SignInAgain(st =>
            {
                st.Player.MainChapterIdx = mainChapter;
                TeamLevel(st, 30);
            });
            ToWorldMap();
            int faults = EngineHost.ExceptionCount;
            WinMainChapter();
            return faults;
        }

        /// <summary>The map signed in again with the server's main chapter at mainChapter.</summary>
        void ToWorldMapAtChapter(int mainChapter)
        {
            G.InLobby();
            SignInAgain(st => st.Player.MainChapterIdx = mainChapter);
            ToWorldMap();
        }

        [Fact]
        public void S3_TheMapsLevelsAndQuitFollowTheMainChapter()
        {
            // On the first chapter the map can't be left and the next level is locked.
            ToWorldMapAtChapter(1);
            G.NoTip();
            G.Click("UI_ChooseMap/QuitBtn");
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928130008)), "the quit's lock tip");
            G.NoTip();
            G.Click("WorldMapRoot/UI_WorldMap/S0/Level_2");
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928090008)), "the locked level's tip");
            Assert.IsType<WorldApp>(G.App);

            // Past it, the passed (sweepable) first level asks for the sweep's heirloom, and the
            // quit goes back to the lobby.
            ToWorldMapAtChapter(2);
            G.NoTip();
            G.Click("WorldMapRoot/UI_WorldMap/S0/Level_1");
            Heirloom sweepKey = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy((int)GameApp.LobbyFunction.Dungeons);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928090004, sweepKey.Description3)), "the sweep's heirloom tip");
            G.Click("UI_ChooseMap/QuitBtn");
            G.RunUntil(() => G.Lobby != null, "the lobby after leaving the map", 20);
        }

        [Fact]
        public void S3_TheMapsLoadingScreenShowsItsPictureAndTips()
        {
            G.InLobby();
            Loading loading = Loading.LoadingFetcher.GetLoadingCopy(SceneBridge.WorldMap);
            G.Click("UI_Main/Dungeons");
            UI_ProgressBar_View bar = null;
            G.RunUntil(() => GUIBridge.Instance.ProgressBarView != null
                && loading.LoadingDescription.Contains((bar = GUIBridge.Instance.ProgressBarView.GetComponent<UI_ProgressBar_View>()).BigBarrage.text), "a tip of the map's loading");
            Assert.Equal(loading.LoadingBarrage, G.Texts(bar.TextParent.gameObject));
            G.RunUntil(() => bar.LoadingTexture.mainTexture != null, "the loading picture");
            Assert.Equal(loading.LoadingName, bar.LoadingTexture.mainTexture.name);
            G.RunUntil(() => G.App is WorldApp, "the world map", 20);
        }

        /// <summary>
        /// The world map's section chest: a new player's first section can't give it;
        /// once the section's last chapter is won through its dungeon, the map comes back on that
        /// section, whose chest is claimed from it, once.
        /// </summary>
        [Fact]
        public void S3_ASectionsChestIsClaimedOnceItsChaptersAreWon()
        {
            Chapters second = Chapters.ChaptersFetcher.GetChaptersBySection(1)[0];
            Chapters last = Chapters.ChaptersFetcher.GetChaptersCopy(second.Idx - 1);
            Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(last.SectionChestIdx);
            // A new player, in the first section: its chest can't be claimed yet.
            NewPlayerInLobby();
            ToWorldMap();
            Assert.Equal(LTLocalization.Get(920380045), G.Label("UI_ChooseMap/LvAwardText"));
            G.Click("UI_ChooseMap/LvAwardBg");
            G.Settle();
            Assert.Null(G.Find("UI_RewardTips"));

            // On the section's last chapter, won: the main chapter is in the next section, where
            // the map opens; the section before shows its chest to claim.
            int faults = WinMainChapterAt(last.Idx);
            Assert.Equal(second.Idx, PlayerPrefsBridge.Instance.MainChapterIdx);
            G.RunUntil(() => G.Label("UI_ChooseMap/MapLV") == second.SectionName, "the next section on the map");
            Assert.True(faults == EngineHost.ExceptionCount, "the two sections' map builds: " + EngineHost.LastException);
            G.Click("UI_ChooseMap/LeftButton");
            Assert.Equal(last.SectionName, G.Label("UI_ChooseMap/MapLV"));
            Assert.Equal(LTLocalization.Get(920380046), G.Label("UI_ChooseMap/LvAwardText"));
            int gold;
            lock (G.State) gold = G.State.Player.Gold;
            G.Click("UI_ChooseMap/LvAwardBg");
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the section chest's rewards");
            lock (G.State)
            {
                Assert.Equal(0, G.State.Player.SectionReward & (1 << last.SectionIdx));
                Assert.Equal(gold + chest.Loots.Where(l => l.Idx == 1001).Sum(l => l.Amount), G.State.Player.Gold);
            }
            G.Click("UI_RewardTips/QuitBtn");
            G.RunUntil(() => G.Label("UI_ChooseMap/LvAwardText") == LTLocalization.Get(920380047), "the chest marked claimed");
            G.Click("UI_ChooseMap/LvAwardBg");
            G.Settle();
            lock (G.State) Assert.Equal(gold + chest.Loots.Where(l => l.Idx == 1001).Sum(l => l.Amount), G.State.Player.Gold);
        }

        /// <summary>
        /// The last main chapter won: no main chapter follows (the challenge chapters after it in
        /// the table are no main chapters), so the player stays on it and the map opens on it.
        /// </summary>
        [Fact]
        public void S3_TheLastMainChapterWonKeepsTheMapOnIt()
        {
            Chapters last = ConfigDatabase.Instance.GetList<Chapters>().Where(c => c.Idx < Challenge.Idx).OrderBy(c => c.Idx).Last();
            NewPlayerInLobby();
            int faults = WinMainChapterAt(last.Idx);
            lock (G.State) Assert.Equal(last.Idx, G.State.Player.MainChapterIdx);
            G.RunUntil(() => G.Label("UI_ChooseMap/MapLV") == last.SectionName, "the last chapter's section on the map");
            Assert.True(faults == EngineHost.ExceptionCount, "the map builds: " + EngineHost.LastException);
        }

        /// <summary>The first level of the world map's band of chapter ids [from, to) (WorldMapUIController).</summary>
        static Chapters LevelOf(int from, int to)
        {
            return ConfigDatabase.Instance.GetList<Chapters>().First(c => c.Idx >= from && c.Idx < to);
        }

        /// <summary>A new player with a strong team of three, on the world map past the level's front chapter.</summary>
        void ToWorldMapPast(Chapters level)
        {
            NewPlayerInLobby();
            SignInAgain(st =>
            {
                st.AddHero(110003005);
                st.Player.MainChapterIdx = level.FrontIdxIdx + 1;
                TeamLevel(st, 30);
            });
            ToWorldMap();
        }

        /// <summary>
        /// The level's screen T, opened by a tap on the level (path): its enter takes a team of
        /// three (the team window first while the team lacks heroes) into the level's dungeon;
        /// the hero once free to walk.
        /// </summary>
        MultiDungeonsController EnterLevel<T>(Chapters level, string path) where T : UI_WorldMap_View
        {
            G.Click(path);
            T screen = G.Opened<T>("the level's screen");
            Assert.Contains(level.Name, G.Texts(screen.gameObject));
            EnterWithTeam(screen.EnterBtn);
            G.RunUntil(() => G.App is MultiDungeonsApp, "the level's dungeon", 20);
            lock (G.State) Assert.Contains(level.Idx, G.State.EnteredChapters);
            MultiDungeonsController hero = (MultiDungeonsController)((MultiDungeonsApp)G.App).Controller;
            ThroughDialogues(() => !hero.IsForbidenMove, "the hero free to walk");
            return hero;
        }

        /// <summary>
        /// A co-op (multi) level opens once its front chapter is passed, in that chapter's place
        /// on the map (the front level hidden); its screen (UI_MultiLevel) enters its dungeon.
        /// </summary>
        [Fact]
        public void S3_AMultiLevelTakesItsPassedChaptersPlaceAndEntersItsDungeon()
        {
            Chapters multi = LevelOf(153100001, GameServer.Handlers.TREASURE_CHAPTERS);
            ToWorldMapPast(multi);
            Transform front = G.Find("WorldMapRoot/UI_WorldMap/S" + multi.SectionIdx).transform.Find("Level_" + multi.FrontIdxIdx);
            Assert.False(front.gameObject.activeSelf, "the front level hidden");
            EnterLevel<UI_MultiLevel_View>(multi, "WorldMapRoot/UI_WorldMap/S" + multi.SectionIdx + "/Level_" + multi.Idx);
        }

        /// <summary>
        /// A treasure level opens once its front chapter is passed; its screen (UI_MultiLevel)
        /// enters its dungeon, won through its events; back on the map it is passed: a tap only
        /// tells so.
        /// </summary>
        [Fact]
        public void S3_ATreasureLevelIsWonOnceThroughItsDungeon()
        {
            Chapters treasure = LevelOf(GameServer.Handlers.TREASURE_CHAPTERS, GameServer.Handlers.BOSS_CHAPTERS);
            ToWorldMapPast(treasure);
            string path = "WorldMapRoot/UI_WorldMap/S" + treasure.SectionIdx + "/Level_" + treasure.Idx;
            MultiDungeonsController hero = EnterLevel<UI_MultiLevel_View>(treasure, path);
            WalkOnto<MultiChestEventBehaviour>(hero);
            G.OpenChests();
            BeatTheMonster(hero);
            WalkOnto<MultiSmallEventBehaviour>(hero);
            LeaveSettledDungeon();
            Assert.True(PlayerPrefsBridge.Instance.TreasureChapterIdx > treasure.Idx, "the treasure level passed");
            G.NoTip();
            G.Click(path);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928090016)), "the passed level's tip");
        }

        /// <summary>
        /// A boss level: past the boss activity's unlock chapter (UnlockFallingBtn) the map shows
        /// the boss event of its section; a tap on it focuses the boss levels, and a tap on the
        /// level opens its screen (UI_BossLevel) naming its boss, whose enter leads into its
        /// dungeon, where its fight is against the boss.
        /// </summary>
        [Fact]
        public void S3_ABossLevelOpensFromTheMapsBossEventAndFightsItsBoss()
        {
            Chapters boss = LevelOf(GameServer.Handlers.BOSS_CHAPTERS, int.MaxValue);
            Assert.True(boss.FrontIdxIdx >= int.Parse(GameSetting.Instance.UnlockFallingBtn));
            ToWorldMapPast(boss);
            G.Click("UI_ChooseMap/ActivityParent/" + boss.SectionIdx);
            MultiDungeonsController hero = EnterLevel<UI_BossLevel_View>(boss, "WorldMapRoot/UI_WorldMap/Boss" + boss.SectionIdx + "/Level_" + boss.Idx);
            WalkOnto<MultiChestEventBehaviour>(hero);
            G.OpenChests();
            WalkOnto<MultiMonsterEventBehaviour>(hero);
            ThroughDialogues(() => UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>() != null, "the boss's fight");
            Controller[] enemies = UnityEngine.Object.FindObjectsOfType<Controller>().Where(c => c.TeamIdx == (int)Controller.HTeam.Monster && !c.IsEmpty).ToArray();
            Assert.Equal(boss.BattleHero[0, 0], Assert.Single(enemies).Sprite.Idx);
        }

        /// <summary>
        /// Taps an enter button; where the team window opens first (the team short of heroes),
        /// deploys three heroes there and taps the button again.
        /// </summary>
        void EnterWithTeam(GameObject enter)
        {
            G.Click(enter);
            G.Settle();
            if (G.Shown<UI_ChangeTeam_Logic>() != null)
            {
                G.ChooseTeam(3);
                G.Click(enter);
            }
        }

        /// <summary>A new player with the key heirloom of a house and three heroes of that level (then change, if given).</summary>
        void KeyPlayer(GameApp.LobbyFunction house, int mainChapter, int level = 1, Action<GameServer.PlayerState> change = null)
        {
            NewPlayerInLobby();
            SignInAgain(st =>
            {
                st.Heirlooms[(int)house] = 1;
                st.AddHero(110003005);
                st.Player.MainChapterIdx = mainChapter;
                TeamLevel(st, level);
                if (change != null) change(st);
            });
        }

        /// <summary>The player's heroes at that level (30: a strong team).</summary>
        static void TeamLevel(GameServer.PlayerState st, int level)
        {
            foreach (Hero hero in st.Heroes)
            {
                hero.Level = level;
                hero.CalculatedProperties();
            }
        }

        /// <summary>
        /// Taps the fight button and lets the fight run on its own, no card played, to the game's
        /// own result screen; no script fails meanwhile.
        /// </summary>
        UI_AfterFight_View FightToTheEnd(UI_BeforeFight_Logic before)
        {
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            int exceptions = EngineHost.ExceptionCount;
            G.Click(fight);
            UI_AfterFight_View after = null;
            G.RunUntil(() => (after = UnityEngine.Object.FindObjectOfType<UI_AfterFight_View>()) != null && after.gameObject.activeInHierarchy, "the fight's result", 120);
            Assert.True(exceptions == EngineHost.ExceptionCount, "a script failed in the fight: " + EngineHost.LastException);
            return after;
        }

        /// <summary>The arena house's screen (a tap on the PVP house) with a team of three set.</summary>
        UI_NormalPVP_View ToArena()
        {
            G.Click("Whole_Scene/PVPHouse");
            UI_NormalPVP_View arena = UnityEngine.Object.FindObjectOfType<UI_PVP_View>().NormalPVPView.GetComponent<UI_NormalPVP_View>();
            G.Settle();
            G.Click(arena.ChooseHeroBtnListener);
            G.ChooseTeam(3);
            return arena;
        }

        /// <summary>
        /// A new player with the tower's key heirloom and three heroes, signed up on the tower's
        /// first floor (the tower house's screen) and entered with a team of three: the floor's
        /// fight before its first round.
        /// </summary>
        UI_BeforeFight_Logic EnterTowerFloor(int mainChapter = 1, int level = 1, Action<GameServer.PlayerState> change = null)
        {
            KeyPlayer(GameApp.LobbyFunction.EndlessTowar, mainChapter, level, change);
            G.Click("UI_Main/EndLessTower");
            G.Settle();
            UI_EndlessTower_View tower = UnityEngine.Object.FindObjectOfType<UI_EndlessTower_View>();
            G.Click(tower.GoToBtn);
            G.Settle();
            lock (G.State) Assert.Equal(ConfigDatabase.Instance.GetList<EndlessTowerActivity>()[0].Idx, G.State.EndlessTowerIdx);
            // The enter button comes with a floor's team panel only.
            Assert.False(tower.EnterFightBtn.activeInHierarchy);
            // The floor to challenge (its card's button, after the sign-up's loading) opens the team
            // panel, whose button picks the three heroes (three living ones are needed).
            string floorName = LTLocalization.Get(920050022, ConfigDatabase.Instance.GetList<EndlessTowerActivity>()[0].Level.ToString());
            UI_EndlessTower_FightPanel current = null;
            G.RunUntil(() => (current = UnityEngine.Object.FindObjectsOfType<UI_EndlessTower_FightPanel>().FirstOrDefault(f => f.Level.text == floorName && f.Btn.activeInHierarchy)) != null, "the first floor's card");
            G.Click(current.Btn);
            G.Click(tower.Teampanel.ChangePlayerBtn);
            G.ChooseTeam(3);
            G.RunUntil(() => tower.EnterFightBtn.activeInHierarchy, "the tower's challenge");
            G.Click(tower.EnterFightBtn);
            G.RunUntil(() => G.App is EndlessTowerApp, "the tower's floor", 20);
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight");
            return before;
        }

        [Fact]
        public void F24_TheTowersRankingTabNamesItsZoneAndSeason()
        {
            KeyPlayer(GameApp.LobbyFunction.EndlessTowar, 1);
            G.Click("UI_Main/EndLessTower");
            G.Settle();
            UI_EndlessTower_View tower = UnityEngine.Object.FindObjectOfType<UI_EndlessTower_View>();
            G.Click(tower.Tags[1].gameObject);
            // The server's zone 1 (the second zone's name), season 1.
            Assert.Equal(LTLocalization.Get(920050078, 1), tower.EndlessTowerSeason.zoneName.text);
            Assert.DoesNotMatch("^[0-9]+$", tower.EndlessTowerSeason.zoneName.text);
            G.Click(tower.QuitBtnListener);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby's main screen");
        }

        [Fact]
        public void S6_TheTowerSignsUpAndEntersItsFirstFloorWithTheChosenTeam()
        {
            EnterTowerFloor();
            Assert.Equal(SceneBridge.EndLessTower1, SceneManager.GetActiveScene().name);
            lock (G.State) Assert.Equal(G.State.EndlessTowerIdx, PlayerPrefsBridge.Instance.EndlessTowerActivityIdx);
        }

        /// <summary>
        /// A strong team wins the tower's first floor in a fight that runs on its own. The result
        /// goes to the server (EndlessTowerResult) with the heroes' hp left; its reply leads to the
        /// next floor and offers two heirlooms that act in a fight, and the one picked joins the
        /// tower's heirloom spells; the lobby comes back.
        /// </summary>
        [Fact]
        public void S6_AWonTowerFloorLeadsToTheNextWithAnHeirloomPicked()
        {
            UI_BeforeFight_Logic before = EnterTowerFloor(2, 30);
            List<EndlessTowerActivity> floors = ConfigDatabase.Instance.GetList<EndlessTowerActivity>();
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            UI_ChooseHeirloom_View choose = null;
            G.RunUntil(() => (choose = UnityEngine.Object.FindObjectOfType<UI_ChooseHeirloom_View>()) != null && choose.gameObject.activeInHierarchy, "the heirlooms to pick from");
            int offered;
            lock (G.State)
            {
                Assert.Equal(floors[1].Idx, G.State.EndlessTowerIdx);
                Assert.All(G.State.EndlessTowerHeroHp.Values, hp => Assert.True(hp > 0));
                offered = G.State.EndlessTowerOffer[0];
                Assert.All(G.State.EndlessTowerOffer, idx => Assert.NotEqual(Heirloom.Type.Drain, ((Heirloom)Goods.GoodsFetcher.GetGoodsCopy(idx)).HType));
            }
            G.Click(choose.LeftHeirlooms[0].gameObject);
            G.Click(choose.OKChooseHeirloomBtn[0]);
            G.RunUntil(() => !choose.gameObject.activeInHierarchy, "the pick answered");
            lock (G.State) Assert.Contains(offered, G.State.EndlessTowerSpells);
            G.Click(after.QuitBtnListener);
            G.RunUntil(() => G.Lobby != null, "the lobby after the floor", 20);
        }

        /// <summary>
        /// A new player's team of level 1 against the first floor's stronger heroes: the fight runs
        /// on its own to a defeat, reported with the team at 0 hp; the server keeps the floor.
        /// </summary>
        [Fact]
        public void S6_ATowerFloorIsLostAgainstStrongerHeroes()
        {
            UI_BeforeFight_Logic before = EnterTowerFloor(2);
            int floor;
            lock (G.State) floor = G.State.EndlessTowerIdx;
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.FailedUI.activeInHierarchy, "the result shows the defeat");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            G.RunUntil(() => G.Lobby != null, "the lobby after the floor", 20);
            lock (G.State)
            {
                Assert.Equal(floor, G.State.EndlessTowerIdx);
                Assert.Equal(3, G.State.EndlessTowerHeroHp.Count);
                Assert.All(G.State.EndlessTowerHeroHp.Values, hp => Assert.Equal(0, hp));
            }
        }

        /// <summary>
        /// The fight engine's flee (S11): leaving before the fight settles it as lost. The tower
        /// reports the loss with the team at 0 hp (only a won floor keeps their hp), the server
        /// keeps the floor, and the lobby comes back.
        /// </summary>
        [Fact]
        public void S11_FleeingSettlesTheFightAsLostAndReportsIt()
        {
            // Past the first chapter: a first-chapter player can't leave a fight (the flee button
            // only tells so, GUIBridge.SetCloseQuit).
            UI_BeforeFight_Logic before = EnterTowerFloor(2);
            int floor;
            lock (G.State) floor = G.State.EndlessTowerIdx;
            G.Click(before.GetComponent<UI_BeforeFight_View>().FleeBtnListener);
            UI_AfterFight_View after = null;
            G.RunUntil(() => (after = UnityEngine.Object.FindObjectOfType<UI_AfterFight_View>()) != null && after.gameObject.activeInHierarchy, "the fight's result");
            Assert.True(after.FailedUI.activeInHierarchy, "the result shows the defeat");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            // Back in the lobby the tower house opens again; its quit button closes it.
            UI_EndlessTower_View tower = null;
            G.RunUntil(() => G.Lobby != null && (tower = UnityEngine.Object.FindObjectOfType<UI_EndlessTower_View>()) != null && tower.QuitBtnListener.activeInHierarchy, "the tower house after the fight", 20);
            G.Settle();
            G.Click(tower.QuitBtnListener);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby's main screen");
            lock (G.State)
            {
                Assert.Equal(floor, G.State.EndlessTowerIdx);
                Assert.Equal(3, G.State.EndlessTowerHeroHp.Count);
                Assert.All(G.State.EndlessTowerHeroHp.Values, hp => Assert.Equal(0, hp));
            }
        }

        /// <summary>
        /// A new player with three heroes at mainChapter, in the challenge level's fight (the
        /// world map's challenge level, its screen, the team window a new player's empty
        /// challenge team opens, the heirlooms held picked by the screen's heirloom button,
        /// enter): the fight before its first round.
        /// </summary>
        UI_BeforeFight_Logic EnterChallenge(Chapters challenge, int mainChapter, int level, out int vigorBefore, params int[] heirlooms)
        {
            NewPlayerInLobby();
            SignInAgain(st =>
            {
                st.AddHero(110003005);
                st.Player.MainChapterIdx = mainChapter;
                TeamLevel(st, level);
                foreach (int heirloom in heirlooms) st.Heirlooms[heirloom] = 1;
                st.Player.HeirloomQueueCount = Math.Max(st.Player.HeirloomQueueCount, heirlooms.Length);
            });
            ToWorldMap();
            G.Click("WorldMapRoot/UI_WorldMap/S" + challenge.SectionIdx + "/Level_" + challenge.Idx);
            UI_WorldMap_View screen = null;
            G.RunUntil(() => (screen = UnityEngine.Object.FindObjectOfType<UI_ChanllengeLevel_View>()) != null && screen.gameObject.activeInHierarchy, "the challenge's screen");
            G.Settle();
            Assert.Contains(challenge.Name, G.Texts(screen.gameObject));
            lock (G.State) vigorBefore = G.State.Player.Vigor;
            G.Click(screen.EnterBtn);
            G.ChooseTeam(3);
            if (heirlooms.Length > 0)
            {
                // A tap on a heirloom of the window's list puts it in the next free slot.
                G.Click(screen.ChooseHeirloomBtn);
                UI_ChangeHeirloom_View change = G.Opened<UI_ChangeHeirloom_View>("the heirlooms' window");
                foreach (int heirloom in heirlooms) G.Click("UI_ChangeHeirloom/HeirloomParent/page_0/" + heirloom);
                G.Click(change.SureBtn);
                G.RunUntil(() => screen.EnterBtn.activeInHierarchy, "the challenge's screen again");
            }
            G.Click(screen.EnterBtn);
            G.RunUntil(() => G.App is ChallengeApp, "the challenge fight", 20);
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight");
            return before;
        }

        /// <summary>
        /// Before the fight (S11) a tap on one of the player's fighters picks it: the swap buttons
        /// of the team's other slots show; one of them then swaps the two fighters' places.
        /// </summary>
        [Fact]
        public void S11_ATappedFighterIsPickedAndSwapsPlacesBeforeTheFight()
        {
            int vigor;
            UI_BeforeFight_View view = EnterChallenge(Challenge, 2, 1, out vigor).GetComponent<UI_BeforeFight_View>();
            Controller[] team = UnityEngine.Object.FindObjectsOfType<Controller>().Where(c => c.TeamIdx == (int)Controller.HTeam.Player).OrderBy(c => c.Pos).ToArray();
            Controller picked = team[0], other = team[1];
            Assert.False(view.ChangPosListener[1].activeInHierarchy, "no swap button before a pick");
            G.Click(picked.gameObject);
            G.RunUntil(() => view.ChangPosListener[1].activeInHierarchy, "the picked fighter's swap buttons");
            Assert.False(view.ChangPosListener[0].activeInHierarchy, "the picked fighter's own slot offers no swap");
            Assert.Equal(team.Length - 1, view.ChangPosListener.Count(l => l.activeInHierarchy));
            G.Click(view.ChangPosListener[1]);
            Assert.Equal(1, picked.Pos);
            Assert.Equal(0, other.Pos);
            // A fighter's detail button shows its skills (those of its hero's variant 5).
            int faults = EngineHost.ExceptionCount;
            G.Click(view.DetailBtnListener[0]);
            G.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_FightHeroDetail_View>() != null, "the fighter's detail");
            Assert.True(faults == EngineHost.ExceptionCount, "the detail shows: " + EngineHost.LastException);
        }

        static Chapters Challenge
        {
            get { return ConfigDatabase.Instance.GetList<Chapters>().First(c => c.Idx >= 152000000 && c.Idx < 153100000); }
        }

        /// <summary>
        /// A challenge level is fought with the chosen team (its vigor and a try spent): the fight
        /// runs on its own, and a strong team wins it. The result goes to the server
        /// (ChallengeLevelsPassed), whose reply shows the level's chest, its loot given; the best
        /// difficulty beaten is kept. The chest opened through, the world map comes back.
        /// </summary>
        [Fact]
        public void S5_AChallengeIsWonByTheChosenTeamForItsChest()
        {
            int vigor;
            UI_BeforeFight_Logic before = EnterChallenge(Challenge, 2, 30, out vigor);
            Assert.Contains(SceneManager.GetActiveScene().name, new[] { SceneBridge.EndLessTower1, SceneBridge.EndLessTower2 });
            int gold;
            lock (G.State)
            {
                Assert.Equal(vigor - Challenge.Vigor, G.State.Player.Vigor);
                Assert.All(G.State.ChallengeMembers, idx => Assert.Contains(G.State.Heroes, h => h.Idx == idx));
                gold = G.State.Player.Gold;
            }
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            G.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_ChestRewardNew_Logic>().Any(c => c.gameObject.activeInHierarchy), "the level's chest after the server's reply");
            Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(Challenge.UIChestIdx[0]);
            lock (G.State)
            {
                int[] state = G.State.Challenges[Challenge.ChallengePid];
                Assert.Equal((int)Challenge.ChapterQuality, state[0]);
                Assert.Equal(2, state[2]);
                Assert.Equal(gold + chest.Loots.Where(l => l.Idx == 1001).Sum(l => l.Amount), G.State.Player.Gold);
            }
            // The chest opened through, the map comes back.
            G.OpenChests();
            G.RunUntil(() => G.App is WorldApp, "the world map after the challenge", 20);
        }

        /// <summary>
        /// The fight engine's speed switch (S11, AppBridge.SetGameSpeed), open from the
        /// UnlockQuickBattle chapter: it doubles the game's time scale and flips to its 2x button;
        /// the result is played at normal speed, and the device keeps the choice for the next fight.
        /// </summary>
        [Fact]
        public void S11_TheSpeedSwitchDoublesTheFightAndIsKeptForTheNext()
        {
            UI_BeforeFight_Logic before = EnterTowerFloor(GameSetting.Instance.UnlockQuickBattle);
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            G.Click(fight);
            UI_OnFight_View onFight = null;
            G.RunUntil(() => (onFight = UnityEngine.Object.FindObjectOfType<UI_OnFight_View>()) != null && onFight.SwichSpeed[0].activeInHierarchy, "the 1x speed switch");
            Assert.Equal(1f, Time.timeScale);
            G.Click(onFight.SwichSpeed[0]);
            Assert.Equal(2f, Time.timeScale);
            Assert.True(onFight.SwichSpeed[1].activeInHierarchy && !onFight.SwichSpeed[0].activeInHierarchy, "the switch shows 2x");

            G.Click(onFight.FleeBtnListener);
            Assert.Equal(1f, Time.timeScale);
            string saved = "BattleSpeed|" + PlayerPrefsBridge.Instance.PlayerIdx;
            Assert.Equal(2f, PlayerPrefsData.TryAndGetFloatValue(saved));
            // The device's choice back to normal speed, for the fights of the other tests.
            PlayerPrefsData.TryAndSetFloatValue(saved, BattleData.DEFAULT_SPEED);
        }

        /// <summary>
        /// The main chapters reach the speed switch's unlock (UnlockQuickBattle): the chapter
        /// before it won, the next chapter's dungeon fight shows the switch, whose tap doubles it.
        /// </summary>
        [Fact]
        public void S11_TheSpeedSwitchShowsOnceTheMainChaptersReachItsUnlock()
        {
            Chapters last = ConfigDatabase.Instance.GetList<Chapters>().Where(c => c.Idx < GameSetting.Instance.UnlockQuickBattle).OrderBy(c => c.Idx).Last();
            NewPlayerInLobby();
            WinMainChapterAt(last.Idx);
            Assert.Equal(GameSetting.Instance.UnlockQuickBattle, PlayerPrefsBridge.Instance.MainChapterIdx);
            MultiDungeonsController hero = EnterMainChapter(Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx));
            WalkOnto<MultiChestEventBehaviour>(hero);
            G.OpenChests();
            WalkOnto<MultiMonsterEventBehaviour>(hero);
            UI_BeforeFight_Logic before = null;
            ThroughDialogues(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the monster's fight");
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            G.Click(fight);
            UI_OnFight_View onFight = null;
            G.RunUntil(() => (onFight = UnityEngine.Object.FindObjectOfType<UI_OnFight_View>()) != null && onFight.SwichSpeed[0].activeInHierarchy, "the 1x speed switch");
            G.Click(onFight.SwichSpeed[0]);
            Assert.Equal(2f, Time.timeScale);
            G.Click(onFight.SwichSpeed[1]);
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// The boss screen (F25: the lobby's BossFight icon), opened; its go button (the team
        /// window first while the team lacks heroes) enters the fight against the activity's boss
        /// (BossIdx) alone: the teams before the fight.
        /// </summary>
        UI_BeforeFight_Logic EnterBossFight(BossActivity activity)
        {
            G.Click("UI_Main/BottomWheel");
            G.Click("UI_Main/BossFight");
            UI_BossFight_View view = G.Opened<UI_BossFight_View>("the boss screen");
            EnterWithTeam(view.GotoBtn);
            G.RunUntil(() => G.App is EndlessTowerApp, "the boss's fight", 20);
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight");
            Controller[] enemies = UnityEngine.Object.FindObjectsOfType<Controller>().Where(c => c.TeamIdx == (int)Controller.HTeam.Monster && !c.IsEmpty).ToArray();
            Assert.Equal(activity.BossIdx, Assert.Single(enemies).Sprite.Idx);
            return before;
        }

        /// <summary>
        /// The boss activity's fight (S6 from GameApp.S2C_EnterActivityDungeons): fled, a loss
        /// that dealt nothing, the player stays unranked; beaten by a strong team, its hp is the
        /// player's damage, which ranks the player among the server's players: the boss screen,
        /// opened again, shows the rank and damage, and its rank page lists the players by damage.
        /// </summary>
        [Fact]
        public void S6_TheBossActivityFightsItsBossAndRanksThePlayersByDamage()
        {
            BossActivity activity = ConfigDatabase.Instance.GetList<BossActivity>()[0];
            Hero boss = Hero.HeroFetcher.GetHeroCopy(activity.BossIdx);
            boss.Level = 100;
            boss.CalculatedProperties();
            // Another player of the server, who dealt more.
            GameServer.PlayerState ahead;
            lock (G.Store) ahead = G.Store.ByAccount("bob");
            lock (ahead) ahead.BossDamage = 2 * boss.MaxHp;
            NewPlayerInLobby();
            SignInAgain(st =>
            {
                st.AddHero(110003005);
                st.Player.MainChapterIdx = 2;
                TeamLevel(st, 30);
            });
            UI_BeforeFight_Logic before = EnterBossFight(activity);
            G.Click(before.GetComponent<UI_BeforeFight_View>().FleeBtnListener);
            UI_AfterFight_View after = null;
            G.RunUntil(() => (after = UnityEngine.Object.FindObjectOfType<UI_AfterFight_View>()) != null && after.gameObject.activeInHierarchy, "the fight's result");
            G.Wait(1.5f);
            int faults = EngineHost.ExceptionCount;
            G.Click(after.QuitBtnListener);
            G.RunUntil(() => G.Lobby != null, "the lobby after fleeing", 20);
            Assert.True(faults == EngineHost.ExceptionCount, "the loss reported: " + EngineHost.LastException);
            lock (G.State) Assert.Equal(0, G.State.BossDamage);

            G.Settle();
            after = FightToTheEnd(EnterBossFight(activity));
            Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            G.RunUntil(() => G.Lobby != null, "the lobby after the fight", 20);
            string name;
            lock (G.State)
            {
                Assert.Equal(boss.MaxHp, G.State.BossDamage);
                name = G.State.Player.Name;
            }
            G.Settle();
            G.Click("UI_Main/BottomWheel");
            G.Click("UI_Main/BossFight");
            UI_BossFight_View view = G.Opened<UI_BossFight_View>("the boss screen again");
            Assert.Equal(boss.Name, view.BossName.text);
            Assert.Equal("2", view.Ranking.text);
            Assert.Equal("100%", view.Harm.text);
            G.Click(view.Tags[0].gameObject);
            UI_RankingTemp[] rows = null;
            G.RunUntil(() => (rows = view.RankPanel.GetComponentsInChildren<UI_RankingTemp>()).Length >= 2, "the ranking's rows");
            Assert.Contains(ahead.Player.Name, G.Texts(rows.First(r => r.name == "Goods_0").gameObject));
            Assert.Contains(name, G.Texts(rows.First(r => r.name == "Goods_1").gameObject));
        }

        /// <summary>
        /// The Feats heirlooms picked before a fight (S11, F15) deal their skills as cards: the
        /// Lucky Clover's at the fight's opening, the War Drum's once a foe falls. Each is played
        /// by a tap on it and on a slot of the team: its AP is paid and it leaves the hand; the
        /// Clover's raises the team's attack.
        /// </summary>
        [Fact]
        public void S11_TheFeatsHeirloomsCardsAreDealtAtTheOpeningAndWhenAFoeFallsAndPlayed()
        {
            int vigor;
            UI_BeforeFight_Logic before = EnterChallenge(Challenge, 2, 30, out vigor, 130140001, 130140011);
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            int exceptions = EngineHost.ExceptionCount;
            G.Click(fight);
            UI_OnFight_View onFight = G.Opened<UI_OnFight_View>("the fight screen");
            System.Func<int> ap = () => int.Parse(System.Text.RegularExpressions.Regex.Match(onFight.HeroApNum.text, "[0-9]+").Value);
            System.Action<string> play = name =>
            {
                int left = ap() - 2;
                G.Click(G.Find("UI_OnFight/" + name));
                G.Click(onFight.SkillTaget.First(t => t.activeInHierarchy && t.GetComponent<BoxCollider>().enabled));
                Assert.Equal(left, ap());
                G.RunUntil(() => G.Find("UI_OnFight/" + name) == null, "the card out of the hand");
            };
            G.RunUntil(() => G.Find("UI_OnFight/Heirloom_241") != null, "the Clover's card at the opening");
            Assert.Null(G.Find("UI_OnFight/Heirloom_242"));
            play("Heirloom_241");
            Controller[] team = UnityEngine.Object.FindObjectsOfType<Controller>().Where(c => c.TeamIdx == (int)Controller.HTeam.Player && c.Hp > 0).ToArray();
            Assert.All(team, c => Assert.True(c.BuffList.ContainsKey(SkillState.SpecialEffect.PhysicalAttackUp), c.name + "'s attack raised"));
            G.RunUntil(() => G.Find("UI_OnFight/Heirloom_242") != null && ap() >= 2, "the War Drum's card once a foe falls", 60);
            play("Heirloom_242");
            Assert.True(exceptions == EngineHost.ExceptionCount, "a script failed: " + EngineHost.LastException);
            G.Click(onFight.FleeBtnListener);
        }

        /// <summary>
        /// A card played by hand (S11): a tap on a card in the hand picks it and shows the target
        /// slots of its side; a tap on a slot casts it on the fighter there: its AP is paid, the
        /// slots close and the card leaves the hand.
        /// </summary>
        [Fact]
        public void S11_ACardIsPlayedByATapOnItThenOnItsTarget()
        {
            UI_BeforeFight_Logic before = EnterTowerFloor();
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            int exceptions = EngineHost.ExceptionCount;
            G.Click(fight);
            // A card in the fight screen's hand that its AP ("AP: 2/2": what is left of the most) pays for.
            UI_OnFight_View onFight = null;
            System.Func<int> ap = () => int.Parse(System.Text.RegularExpressions.Regex.Match(onFight.HeroApNum.text, "[0-9]+").Value);
            UI_HeroDetail_SkillElement card = null;
            G.RunUntil(() => (card = UnityEngine.Object.FindObjectsOfType<UI_HeroDetail_SkillElement>().FirstOrDefault(c => c.gameObject.activeInHierarchy
                && (onFight = c.GetComponentInParent<UI_OnFight_View>()) != null && int.Parse(c.SkillAp.text) <= ap())) != null, "a card the AP pays for", 30);
            Assert.DoesNotContain(onFight.SkillTaget, t => t.activeInHierarchy);

            int left = ap() - int.Parse(card.SkillAp.text);
            G.Click(card.gameObject);
            GameObject slot = onFight.SkillTaget.First(t => t.activeInHierarchy && t.GetComponent<BoxCollider>().enabled);
            G.Click(slot);
            Assert.Equal(left, ap());
            Assert.DoesNotContain(onFight.SkillTaget, t => t.activeInHierarchy);
            G.RunUntil(() => !card.gameObject.activeInHierarchy, "the card out of the hand");
            Assert.True(exceptions == EngineHost.ExceptionCount, "a script failed: " + EngineHost.LastException);
            G.Click(onFight.FleeBtnListener);
        }

        /// <summary>
        /// A team whose heroes hold one card between them (S11): the opening hand deals that card,
        /// the pile left empty, and the fight goes on.
        /// </summary>
        [Fact]
        public void S11_AOneCardPileIsDealtAtTheOpening()
        {
            UI_BeforeFight_Logic before = EnterTowerFloor(2, 1, st =>
            {
                foreach (Hero hero in st.Heroes) hero.SkillCardPool = new int[] { 0, 0, 0 };
                st.Heroes[0].SkillCardPool = new int[] { 1, 0, 0 };
            });
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            int exceptions = EngineHost.ExceptionCount;
            G.Click(fight);
            UI_OnFight_View onFight = G.Opened<UI_OnFight_View>("the fight screen");
            G.RunUntil(() => onFight.MyNormalCardTemple.transform.parent.Cast<Transform>().Any(c => c.name.StartsWith("Hero_") && c.gameObject.activeInHierarchy), "the one card in the hand");
            Assert.Equal("x0", onFight.HeroCardNum.text);
            G.Wait(3f);
            Assert.True(exceptions == EngineHost.ExceptionCount, "a script failed: " + EngineHost.LastException);
            G.Click(onFight.FleeBtnListener);
        }

        /// <summary>
        /// A fight against fewer foes than the places (S11, a challenge of two foes): the third
        /// place stays empty, and the fight runs on its own to its result.
        /// </summary>
        [Fact]
        public void S11_AFightWithFewerFoesThanPlacesRunsToItsResult()
        {
            Chapters challenge = Challenge;
            int[,] foes = challenge.BattleHero;
            try
            {
                challenge.BattleHero = new int[,] { { foes[0, 0], foes[0, 1] }, { foes[1, 0], foes[1, 1] } };
                int vigor;
                UI_BeforeFight_Logic before = EnterChallenge(challenge, 2, 30, out vigor);
                Controller[] enemies = UnityEngine.Object.FindObjectsOfType<Controller>().Where(c => c.TeamIdx == (int)Controller.HTeam.Monster && !c.IsEmpty).ToArray();
                Assert.Equal(2, enemies.Length);
                UI_AfterFight_View after = FightToTheEnd(before);
                Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
                G.Wait(1.5f);
                G.Click(after.QuitBtnListener);
                G.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UI_ChestRewardNew_Logic>().Any(c => c.gameObject.activeInHierarchy), "the level's chest after the server's reply");
                G.OpenChests();
                G.RunUntil(() => G.App is WorldApp, "the world map after the challenge", 20);
            }
            finally
            {
                challenge.BattleHero = foes;
            }
        }

        /// <summary>
        /// A fallen hero raised (S11, in the new player's guide fight: Borin's card on the hero)
        /// gets its cards back into the pile by its pools: its normal, unique and ultimate
        /// skills' cards, which the hand is then dealt from the pile.
        /// </summary>
        [Fact]
        public void S11_ARaisedHerosCardsComeBackByItsPools()
        {
            G.Register(G.NewAccount());
            NewGuideBattleApp app = null;
            bool fallen = false;
            int pile = 0;
            List<string> hand = new List<string>();
            List<string> dealt = new List<string>();
            string[] cards = null;
            G.ThroughGuide(() =>
            {
                UI_OnFight_View onFight = UnityEngine.Object.FindObjectOfType<UI_OnFight_View>();
                app = UnityEngine.Object.FindObjectOfType<NewGuideBattleApp>() ?? app;
                if (onFight == null || app == null || app.PlayerController == null) return;
                fallen |= app.PlayerController.Hp <= 0;
                TSprite hero = app.PlayerController.Sprite;
                cards = new[] { hero.NorlmalSkill.Idx, hero.UniqueSkill.Idx, hero.UltimateSkill.Idx }.Select(idx => "Hero_" + idx).ToArray();
                int count;
                int.TryParse(onFight.HeroCardNum.text.TrimStart('x'), out count);
                List<string> now = onFight.MyNormalCardTemple.transform.parent.Cast<Transform>().Where(c => c.name.StartsWith("Hero_") && c.gameObject.activeInHierarchy).Select(c => c.name).ToList();
                if (fallen && count < pile)
                {
                    List<string> added = new List<string>(now);
                    foreach (string card in hand) added.Remove(card);
                    dealt.AddRange(added);
                }
                pile = count;
                hand = now;
            });
            Assert.True(fallen, "the hero fell in the guide's fight");
            Assert.Equal(cards.OrderBy(n => n), dealt.OrderBy(n => n));
        }

        /// <summary>
        /// An arena search (a ticket spent) finds a match and loads the arena with the chosen
        /// team; the fight runs on its own (the defender, another player's team of the server,
        /// strikes second and loses). The result goes to the server (PVPResult), whose reply moves
        /// the player up an arena and decides the popup: the climb's, with the win's chest and the
        /// new stage's chest; the server keeps the fight in the history.
        /// </summary>
        [Fact]
        public void S7_AnArenaFightIsWonForTheNextArenaAndItsChests()
        {
            KeyPlayer(GameApp.LobbyFunction.PVP, 2);
            UI_NormalPVP_View search = ToArena();
            int tickets;
            lock (G.State) tickets = G.State.Player.PvpTicket;
            Assert.Equal(string.Empty, search.CurMatchTime.text);
            G.Click(search.StartSearchBtnListener);
            // The search wheel turns while it searches.
            Transform wheel = search.SearchWheels.mSpringPanel.transform;
            Vector3 start = wheel.localPosition;
            G.Wait(1f);
            Assert.NotEqual(start, wheel.localPosition);
            // The search shows for 5-9 s before it asks the server; the arena loads with both teams.
            G.RunUntil(() => G.App is PVPApp, "the arena", 30);
            Assert.Equal(SceneBridge.Pvp, SceneManager.GetActiveScene().name);
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = UnityEngine.Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight");
            PVP arena;
            lock (G.State)
            {
                arena = ConfigDatabase.Instance.GetList<PVP>().First(a => a.Idx == G.State.Player.PVPIdx);
                Assert.Equal(tickets - 1, G.State.Player.PvpTicket);
                // The match's team is the player's chosen heroes (sent as their places in the collection).
                int[,] team = G.State.PvpMatch.S_AttackerQueue;
                for (int i = 0; i < team.GetLength(0); i++) Assert.Contains(G.State.Heroes, h => h.Idx == team[i, 0]);
            }
            UI_AfterFight_View after = FightToTheEnd(before);
            Assert.True(after.WinUI.activeInHierarchy, "the result shows the victory");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            // The climb's popup names the arena reached (the first stage's name and the arena's level).
            PVP next = ConfigDatabase.Instance.GetList<PVP>().First(a => a.Idx == arena.WindIdx);
            string reached = LTLocalization.Get(920150021, new object[] { LTLocalization.Get(920150058) + " " + next.Level });
            UI_PVP_StageUpPopup popup = null;
            G.RunUntil(() => (popup = UnityEngine.Object.FindObjectsOfType<UI_PVP_StageUpPopup>().FirstOrDefault(p => p.gameObject.activeInHierarchy && p.StageChangeInfo.text == reached)) != null, "the climb's popup after the server's reply");
            // Only the climb's popup shows.
            UI_PVP_Popup_View popups = UnityEngine.Object.FindObjectOfType<UI_PVP_Popup_View>();
            Assert.False(popups.BattleWinPopup.QuitBtn.activeInHierarchy || popups.BattleFailPopup.QuitBtn.activeInHierarchy || popups.StageDownPopup.QuitBtn.activeInHierarchy || popups.SeasonSettlementPopup.QuitBtn.activeInHierarchy, "only the climb's popup shows");
            lock (G.State)
            {
                Assert.Equal(arena.WindIdx, G.State.Player.PVPIdx);
                Assert.Equal(WelbeDex.Classes.DataDesc.PVPBattleResult.FightResult.WIN, G.State.PvpHistory[0].Result);
            }
            // Its chests are those of the arena's season row (by the month and the stage's
            // SeasonStageId): the level's for the win, the next level's for the climb.
            System.DateTime now = TUtils.FormatTimeToDataTime(GameClient.ServerTime);
            PVPSeason season = PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(300000000 + now.Year * 10000 + now.Month * 100 + arena.SeasonStageId);
            Assert.Equal(season.LevelRewardIdx, popup.RewardParent.GetComponentInChildren<UI_Goods_Element>().GoodsInfo.Idx);
            Assert.Equal(season.NextLevelRewardIdx, popup.StageUpRewardParent.GetComponentInChildren<UI_Goods_Element>().GoodsInfo.Idx);
        }
    }
}
