// The shared harness of the game tests.
//
// How to write a job test:
//   [Collection(GameCollection.Name)]
//   public class LobbyFeatureTests
//   {
//       readonly GameHarness G;
//       public LobbyFeatureTests(GameHarness g) { G = g; }
//
//       [Fact]
//       public void F16_MailOpensFromTheLobby()
//       {
//           G.InLobby();                                   // named player, lobby's main screen shown
//           G.Click("UI_Main/Mail");                       // a path as the Player's `tree` shows it
//           G.RunUntil(() => G.Find("UI_Mail") != null, "the mail screen");
//           Assert.Equal("...", G.Label("UI_Mail/Title"));
//           G.Click("UI_Mail/QuitBtn");                    // close what the test opened
//       }
//   }
// - Every game test is in the one collection "Game": the engine and the game's singletons are
//   static, so the tests run one after another on one game, in any order. Start each test from a
//   state helper (AtLogin, SignedIn, InLobby, Relaunch, Boot), never from what another test left,
//   and close the windows the test opens.
// - Frames run only inside Step/Wait/RunUntil/Settle (fixed dt): game time runs far ahead of the
//   wall clock, except while a request awaits its reply (RunUntil keeps near the clock's pace)
//   and between taps on the scene (Click waits the half second the lobby times by the clock).
//   Wait on what the screen shows, with RunUntil(condition, what); it
//   fails with `what`, the scene, the last script exception, the shown screens and the log's
//   tail. Settle waits until no request awaits its reply; NoTip until no system tip is shown (a
//   tip asked for while another scales in is dropped by the game).
// - Find/Label/Texts never make placeholder children; Transform.Find on a placeholder would.
// - Clicks go through the Player's Click, as its `click` does (NGUI's UICamera.Click on UI
//   objects, a press of the pointer on scene objects), drags through NGUI's UICamera.Drag, as its
//   `drag` does; typed text goes into the UIInput's value (Type).
// - The server stand-in runs in-process (Server, Web, Store: its players, State: the one this
//   game is signed in as; lock a player's state to read or change it, lock Store to look players
//   up or read what they share); the named accounts of StartAccounts and FreshAccounts are held
//   from its start, as the server's start arguments give them (InLobby signs in to one,
//   FreshInLobby to one no test has played); the billing stand-in answers unpaid unless a test
//   itself makes a purchase succeed (UnityEngine.Purchasing.StandInStore.ApproveNextPurchase).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ElvaZoEngine.Base;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    [CollectionDefinition(Name)]
    public class GameCollection : ICollectionFixture<GameHarness>
    {
        public const string Name = "Game";
    }

    public sealed class GameHarness : IDisposable
    {
        /// <summary>One frame at the game's own rate (AppLaucher sets 45 fps).</summary>
        public const float Dt = 1f / 45f;

        /// <summary>Password of the accounts the harness registers.</summary>
        public const string Password = "pw1234";

        /// <summary>
        /// The accounts the server holds from its start, as its start arguments would name them
        /// (account, password, player name): the lobby's players (InLobby takes the first still
        /// named), and the player of the tests' second client (SecondPlayer), last.
        /// </summary>
        public static readonly string[] StartAccounts = { "alice", Password, "Alice", "carol", Password, "Carol", "bob", Password, "Bob" };

        /// <summary>
        /// More named accounts the server holds from its start (fresh1/Fresh1, ...), one for each
        /// test that needs a player no other test has played (FreshInLobby).
        /// </summary>
        public static readonly string[] FreshAccounts = Enumerable.Range(1, 60).SelectMany(i => new[] { "fresh" + i, Password, "Fresh" + i }).ToArray();

        public readonly string DataPath;
        public readonly PlayerStore Store = new PlayerStore();
        public readonly GateServer Server;
        public WebServer Web { get; private set; }
        public readonly List<string> Log = new List<string>();

        int mAccounts;
        string mAccount;
        PlayerState mState;
        readonly PlayerState mNobody = new PlayerState();

        public GameHarness()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(DataPath);
            EngineHost.PersistentDataPath = DataPath;
            Application.logMessageReceived += (text, stack, type) =>
            {
                lock (Log) Log.Add(type + " " + text);
            };

            Assert.True(ConfigDatabase.Instance.Init(), "config tables under " + ConfigDatabase.ConfigPath);
            // The client reads its servers from the shipped settings (127.0.0.1); the in-process
            // servers take free ports there, so that test runs don't wait on each other.
            ServerSetting setting = ServerSetting.Instance;
            string web = new Uri(setting.NoticeURL).GetLeftPart(UriPartial.Authority);
            string freeWeb = "http://" + setting.GateServHost + ":" + FreePort();
            setting.GateServPort = FreePort();
            setting.NoticeURL = setting.NoticeURL.Replace(web, freeWeb);
            setting.NewsInfo = setting.NewsInfo.Replace(web, freeWeb);
            setting.PatchURL = setting.PatchURL.Replace(web, freeWeb);
            setting.AppStoreUrl = setting.AppStoreUrl.Replace(web, freeWeb);
            setting.AppDownloadRedirect = setting.AppDownloadRedirect.Replace(web, freeWeb);
            Store.AddAccounts(StartAccounts);
            Store.AddAccounts(FreshAccounts);
            Server = new GateServer(setting.GateServPort, Store);
            Web = new WebServer(setting.NoticeURL, setting.NewsInfo, setting.PatchURL, Store);
            Server.Start();
            Web.Start();

            Boot();
            RunUntil(() => LoginScreen != null, "the login screen after the logo", 30);
        }

        static int FreePort()
        {
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            EngineHost.Quit();
            Server.Stop();
            Web.Stop();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        // ------------------------------------------------------------ frames

        /// <summary>Runs n frames of Dt.</summary>
        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) EngineHost.Step(Dt);
        }

        /// <summary>Runs frames for the given game seconds.</summary>
        public void Wait(float seconds)
        {
            Step(Mathf.CeilToInt(seconds / Dt));
        }

        /// <summary>The first component of the type on an active object, or null.</summary>
        public T Shown<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>The window once shown and its opening over (BaseUIView ignores clicks till then).</summary>
        public T Opened<T>(string what, double timeout = 10) where T : Component
        {
            T c = null;
            RunUntil(() => (c = Shown<T>()) != null, what, timeout);
            Step(2);
            return c;
        }

        /// <summary>
        /// Runs frames until condition holds; fails after timeout wall-clock seconds with what was
        /// awaited, the active scene and the last exception a script threw.
        /// </summary>
        public void RunUntil(Func<bool> condition, string what, double timeout = 10)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int exceptions = EngineHost.ExceptionCount;
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > timeout)
                {
                    Exception e = EngineHost.LastException;
                    Assert.Fail("Timed out waiting for " + what + " (scene " + SceneManager.GetActiveScene().name
                        + ", launcher status " + Launcher.LauncherStatus + ", " + (EngineHost.ExceptionCount - exceptions)
                        + " script exceptions meanwhile; last: " + (e == null ? "none" : e.ToString()) + "; shown: " + Shown() + "; log: " + string.Join(" / ", LogTail(12)) + ")");
                }
                EngineHost.Step(Dt);
                // While a request awaits its reply, frames keep near the wall clock's pace (one a
                // millisecond), so that a slow reply doesn't run the game's timers out meanwhile.
                if (NetworkApp.Instance != null && NetworkApp.Instance.SentProtocolCode != 0) System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Runs frames until no request has awaited its reply for 10 frames in a row (the screens
        /// that replies open are then shown).
        /// </summary>
        public void Settle()
        {
            int quiet = 0;
            RunUntil(() => (quiet = NetworkApp.Instance.SentProtocolCode == 0 ? quiet + 1 : 0) >= 10, "the replies to the requests sent");
        }

        // ------------------------------------------------------------ the screen

        /// <summary>The last lines the game logged.</summary>
        public string[] LogTail(int lines)
        {
            lock (Log) return Log.Skip(Math.Max(0, Log.Count - lines)).ToArray();
        }

        /// <summary>The screens shown under UI Root with their texts, for failure messages.</summary>
        public string Shown()
        {
            Transform root = UIRoot;
            if (root == null) return "no UI Root";
            List<string> screens = new List<string>();
            foreach (Transform child in root)
            {
                if (child.gameObject.activeInHierarchy) screens.Add(child.name + " [" + string.Join(" | ", Texts(child.gameObject)) + "]");
            }
            return string.Join(", ", screens);
        }

        /// <summary>
        /// The active object at this path (GameObject.Find: a path as the Player's `tree` shows it,
        /// field groups left out), or at this path under UI Root ("UI_Top/GoldNum"). Never makes
        /// placeholder children (Transform.Find on a placeholder would).
        /// </summary>
        public GameObject Find(string path)
        {
            return GameObject.Find(path) ?? GameObject.Find("UI Root/" + path);
        }

        public Transform UIRoot
        {
            get
            {
                GameObject go = GameObject.Find("UI Root");
                return go == null ? null : go.transform;
            }
        }

        /// <summary>The text of the label at path (see Find), null when it is not shown.</summary>
        public string Label(string path)
        {
            GameObject go = Find(path);
            UILabel label = go == null ? null : go.GetComponent<UILabel>();
            return label == null ? null : label.text;
        }

        /// <summary>Every label text shown under the object (the Player's `tree` view of it).</summary>
        public List<string> Texts(GameObject go)
        {
            List<string> texts = new List<string>();
            if (go == null) return texts;
            foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
            {
                if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text)) texts.Add(label.text);
            }
            return texts;
        }

        /// <summary>
        /// A touch on the object, as the Player's `click` sends it (NGUI's touch on a UI object, a
        /// press of the pointer at a scene object's screen point). Taps on the scene come at a
        /// finger's pace, half a second apart by the clock (the lobby takes no house tap sooner
        /// after the last, GameApp.FixedUpdate): no frame runs meanwhile.
        /// </summary>
        public void Click(GameObject go)
        {
            Assert.True(go != null && go.activeInHierarchy, "clicked object is not shown");
            if (global::Player.IsSceneObject(go))
            {
                double wait = 0.55 - mLastSceneTap.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                mLastSceneTap.Restart();
            }
            global::Player.Click(go);
            Step();
        }

        readonly Stopwatch mLastSceneTap = Stopwatch.StartNew();

        /// <summary>A finger's drag from one UI object onto another, as the Player's `drag` sends
        /// it (NGUI's drag events).</summary>
        public void Drag(GameObject from, GameObject to)
        {
            Assert.True(from != null && from.activeInHierarchy, "dragged object is not shown");
            UICamera.Drag(from, to);
            Step();
        }

        public void Click(string path)
        {
            GameObject go = Find(path);
            Assert.True(go != null, "no active object " + path);
            Click(go);
        }

        /// <summary>Text typed into an input field.</summary>
        public void Type(UIInput input, string text)
        {
            input.value = text;
        }

        /// <summary>
        /// Opens the reward chests that the chest screen (UI_ChestReward_New) shows as the user
        /// does, by taps on its background at a finger's pace (the drop, a chest opened, its goods
        /// gathered into the bag), until the screen closes.
        /// </summary>
        public void OpenChests()
        {
            Func<UI_ChestRewardNew_Logic> shown = () => UnityEngine.Object.FindObjectsOfType<UI_ChestRewardNew_Logic>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
            RunUntil(() => shown() != null, "the chest screen");
            RunUntil(() =>
            {
                UI_ChestRewardNew_Logic chests = shown();
                if (chests == null) return true;
                Click(chests.GetComponent<UI_ChestRewardNew_View>().background);
                Wait(0.5f);
                return false;
            }, "the chests opened and their screen closed");
        }

        /// <summary>The confirm/warning dialog, when shown.</summary>
        public UI_WarningTips_Logic Warning
        {
            get { return UnityEngine.Object.FindObjectOfType<UI_WarningTips_Logic>(); }
        }

        /// <summary>Clicks the confirm button of the shown confirm/warning dialog.</summary>
        public void ConfirmWarning()
        {
            Assert.True(Warning != null, "no confirm dialog is shown");
            Click(Warning.GetComponent<UI_WarningTips_View>().ConfirmBtn);
        }

        /// <summary>Picks the first count heroes of the team window's pool and deploys them.</summary>
        public void ChooseTeam(int count)
        {
            UI_ChangeTeam_Logic window = null;
            List<UI_Hero_Element_Logic> heroes = null;
            RunUntil(() =>
            {
                window = UnityEngine.Object.FindObjectsOfType<UI_ChangeTeam_Logic>().FirstOrDefault(w => w.gameObject.activeInHierarchy);
                heroes = window == null ? null : window.GetComponentInChildren<UI_HeroQueue_Logic>().GetComponentsInChildren<UI_Hero_Element_Logic>().Where(e => e.hero != null && e.gameObject.activeInHierarchy).ToList();
                return heroes != null && heroes.Count >= count;
            }, "the team window with " + count + " heroes");
            // Heroes the device remembers in the team come picked already (a tap would take them out).
            foreach (UI_Hero_Element_Logic hero in heroes.Where(e => !e.IsChoosing).Take(count - heroes.Count(e => e.IsChoosing)).ToList())
            {
                Click(hero.GetComponent<UI_Hero_Element_View>().frameSprite.gameObject);
            }
            Click(window.GetComponent<UI_ChangeTeam_View>().mFight.SureDeploy);
        }

        /// <summary>The texts of the shown system tip (the NPC bubble), once it has typed them.</summary>
        public List<string> TipTexts
        {
            get
            {
                return UnityEngine.Object.FindObjectsOfType<UI_SystemNPCTips_Logic>().SelectMany(t => Texts(t.gameObject)).ToList();
            }
        }

        /// <summary>
        /// Waits until no system tip is shown: a tip asked for while another one scales in is
        /// dropped (UI_SystemNPCTips_Logic.ShowNpcTips), so a test awaiting a tip starts without one.
        /// </summary>
        public void NoTip()
        {
            RunUntil(() => TipTexts.Count == 0, "the shown tip to close");
        }

        // ------------------------------------------------------------ game states

        /// <summary>The login screen's logic while its screen is shown.</summary>
        public UI_Login_Logic LoginScreen
        {
            get
            {
                UI_Login_Logic login = UnityEngine.Object.FindObjectOfType<UI_Login_Logic>();
                return login != null && login.gameObject.activeInHierarchy ? login : null;
            }
        }

        public UI_Login_View LoginView
        {
            get { return LoginScreen == null ? null : LoginScreen.GetComponent<UI_Login_View>(); }
        }

        /// <summary>The app of the loaded scene once it reports loaded, else null.</summary>
        public BaseApp App
        {
            get
            {
                BaseApp app = SceneBridge.Instance == null ? null : SceneBridge.Instance.BaseApp;
                return app != null && app.AppLoaded ? app : null;
            }
        }

        /// <summary>
        /// Starts the game as the Player does: the build's scene list, the scene builder and scene 0
        /// (the logo); sdk: the SDK build, as `--sdk` starts it. A game that runs is ended first as
        /// logging out ends it (GAME_ROOT destroyed).
        /// </summary>
        public void Boot(bool sdk = false)
        {
            if (Launcher.GAME_ROOT != null) UnityEngine.Object.DestroyImmediate(Launcher.GAME_ROOT);
            // The SDK build signs in with the platform's account, not a user name (see State).
            if (sdk) mAccount = null;
            global::Player.Boot(sdk);
        }

        /// <summary>The game on its login screen: relaunches when it is elsewhere.</summary>
        public void AtLogin()
        {
            if (LoginScreen != null && LoginView.LoginInputBox.activeInHierarchy && SceneBridge.Instance.BaseApp == null && Warning == null) return;
            Relaunch();
        }

        /// <summary>
        /// Back to the launcher as the game's own logout does it (AppLaucher.OnLogout: GameLaucher
        /// reloaded, GAME_ROOT destroyed), up to its login screen.
        /// </summary>
        public void Relaunch()
        {
            UnityEngine.Object.FindObjectOfType<AppLaucher>().OnLogout(null);
            RunUntil(() => LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the login screen after logout", 20);
        }

        /// <summary>
        /// The server's state of the account this game last registered or signed in with (a blank
        /// one before any). Lock it to read or change it.
        /// </summary>
        public PlayerState State
        {
            get
            {
                // Not under the store's lock: a request that waits for a state locked by the test
                // holds it. The store's player list only grows.
                if (mAccount == null)
                {
                    // Signed in through the platform: the player the client's session token names.
                    string token = PlayerPrefsBridge.Instance == null ? null : PlayerPrefsBridge.Instance.Token;
                    return Store.Players.Find(st => token != null && st.Token == token) ?? mNobody;
                }
                if (mState == null || mState.Account != mAccount) mState = Store.Players.Find(st => st.Account == mAccount);
                return mState ?? mNobody;
            }
        }

        /// <summary>A fresh account name.</summary>
        public string NewAccount()
        {
            return "tester" + (++mAccounts);
        }

        /// <summary>
        /// Registers the account through the login screen (register panel, legal treaty, agree);
        /// the game then signs in with it.
        /// </summary>
        public void Register(string account)
        {
            AtLogin();
            mAccount = account;
            UI_Login_View view = LoginView;
            Click(view.RegestBtnListener);
            Type(view.RegestAccountInput, account);
            Type(view.RegestPasswordInput, Password);
            Click(view.EnSureRegestBtn);
            UI_LegalTreaty_Logic treaty = null;
            RunUntil(() => (treaty = UnityEngine.Object.FindObjectOfType<UI_LegalTreaty_Logic>()) != null && treaty.gameObject.activeInHierarchy, "the legal treaty of registration");
            Click(treaty.GetComponent<UI_LegalTreaty_View>().SureBtn);
        }

        /// <summary>
        /// A signed-in player in a game scene: registers a new account unless one is signed in
        /// and connected.
        /// </summary>
        public void SignedIn()
        {
            if (SceneBridge.Instance.BaseApp != null && NetworkApp.Instance.IsNetConnected && State.Player != null
                && PlayerPrefsBridge.Instance.PlayerIdx == State.Player.Idx && PlayerPrefsBridge.Instance.Token == State.Token && Warning == null) return;
            Register(NewAccount());
            RunUntil(() => SceneBridge.Instance.BaseApp != null, "the first scene after sign-in", 20);
        }

        /// <summary>The lobby's app once loaded, else null.</summary>
        public GameApp Lobby
        {
            get { return App as GameApp; }
        }

        /// <summary>
        /// A named player in the lobby, its main screen shown (GameApp loaded, the daily sign-in
        /// done): the named player the game was signed in as, or else the first start account
        /// (StartAccounts) still named, signed in from the login screen as the README does. Tests
        /// close the windows they open.
        /// </summary>
        public void InLobby()
        {
            if (Lobby != null && NetworkApp.Instance.IsNetConnected && Warning == null && PlayerPrefsBridge.Instance.Token == State.Token)
            {
                CloseDailySignIn();
                if (Find("UI_Main") != null) return;
            }
            string account;
            bool named;
            lock (State)
            {
                account = State.Account;
                named = account != null && State.Player != null && !string.IsNullOrEmpty(State.Player.Name) && State.Password == Password;
            }
            for (int i = 0; !named && i < StartAccounts.Length - 3; i += 3)
            {
                PlayerState st = Store.Players.Find(p => p.Account == StartAccounts[i]);
                lock (st) named = st.Player != null && !string.IsNullOrEmpty(st.Player.Name) && st.Password == Password;
                account = StartAccounts[i];
            }
            Assert.True(named, "a start account with a named player");
            SignIn(account);
            RunUntil(() => Lobby != null, "the lobby", 20);
            CloseDailySignIn();
            RunUntil(() => Find("UI_Main") != null, "the lobby's main screen");
        }

        /// <summary>
        /// A named player no test has signed in with yet (the next of FreshAccounts), signed in
        /// from the login screen, its lobby's main screen shown.
        /// </summary>
        public void FreshInLobby()
        {
            Assert.True(mFresh < FreshAccounts.Length, "a fresh account left (FreshAccounts)");
            SignIn(FreshAccounts[mFresh]);
            mFresh += 3;
            RunUntil(() => Lobby != null, "the lobby", 20);
            CloseDailySignIn();
            RunUntil(() => Find("UI_Main") != null, "the lobby's main screen");
        }

        int mFresh;

        /// <summary>
        /// Gets past the daily sign-in that a lobby visit opens while today's sign-in is
        /// unclaimed: it closes only once today is signed and its chests claimed (a tap on the
        /// window does each, UI_DailySignin_Logic._OnClickBlackBulr), so it signs, closes the
        /// reward tips and quits, until the lobby's main screen shows.
        /// </summary>
        public void CloseDailySignIn()
        {
            Settle();
            for (int i = 0; i < 10 && Find("UI_Activities") != null; i++)
            {
                GameObject next = Find("UI_RewardTips/QuitBtn") ?? Find("UI_Activities/Quit") ?? Find("UI_Activities/BlackBtn");
                if (next != null) Click(next);
                Settle();
            }
        }

        /// <summary>
        /// A GM command typed into the chat's Command tab, from the lobby's main screen and back
        /// to it once answered. A player who is no GM is made one first as the server's start
        /// argument --gm does it (GameServer.Program.GmAccounts), and signs in again for the level.
        /// </summary>
        public void Gm(string command)
        {
            InLobby();
            if (PlayerPrefsBridge.Instance.GMLevel == 0)
            {
                lock (State) GameServer.Program.GmAccounts.Add(State.Account);
                Relaunch();
                InLobby();
            }
            Click("UI_Main/Chat");
            RunUntil(() => Find(GUIBridge.UI_GuildChat) != null, "the chat window");
            UI_GuildChat_View chat = Find(GUIBridge.UI_GuildChat).GetComponent<UI_GuildChat_View>();
            Click(chat.CommandTag.NotChooseState.activeInHierarchy ? chat.CommandTag.NotChooseState : chat.CommandTag.ChooseState);
            Type(chat.ChatContent, command);
            Click(chat.SendContentBtn);
            Settle();
            Click(chat.QuitBtn);
            RunUntil(() => Find("UI_Main") != null, "the lobby's main screen after the chat");
        }

        /// <summary>
        /// A new player's guide (NewGuideApp, level_000) taken as the README's user takes it, up to
        /// the naming window that the lobby opens: the prologue's pages and the dialogues tapped
        /// through, a tap on the tunnel's entry tile (its trigger points lead to the boss), the
        /// guide's fight started by its fight button and played by its hand (each card shown is
        /// tapped, then the target slot it highlights) to its end, which loads the lobby; inFight,
        /// if given, runs at each frame of the fight's loop.
        /// </summary>
        public UI_Login_View ThroughGuide(Action inFight = null)
        {
            RunUntil(() => App is NewGuideApp, "the new player's guide", 20);
            UI_Prologue_View prologue = UnityEngine.Object.FindObjectOfType<UI_Prologue_View>();
            RunUntil(() =>
            {
                if (prologue.NextBtnListener.activeInHierarchy) Click(prologue.NextBtnListener);
                return GUIBridge.Instance.DialogueUI != null;
            }, "the opening dialogue after the prologue", 30);
            ThroughDialogue();
            RaycastHit hit;
            Assert.True(Physics.Raycast(new Ray(GameObject.Find("EntryPoint").transform.position + Vector3.up * 10f, Vector3.down), out hit, 200f, 1 << 10), "the tunnel's entry tile");
            Click(hit.collider.gameObject);
            RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the boss's conversation", 30);
            ThroughDialogue();
            RunUntil(() => Find("UI_BeforeFight/FightBtnListener") != null, "the guide fight's button", 20);
            Click("UI_BeforeFight/FightBtnListener");
            UI_Login_View naming = null;
            RunUntil(() =>
            {
                if (GUIBridge.Instance.DialogueUI != null) Click(GUIBridge.Instance.DialogueUI.GetComponent<UI_Dialogue_View>().Btn);
                else PlayCard();
                if (inFight != null) inFight();
                naming = UnityEngine.Object.FindObjectOfType<UI_Login_View>();
                return Lobby != null && naming != null && naming.SetNameWnd.activeInHierarchy;
            }, "the lobby's naming window after the guide's fight", 60);
            return naming;
        }

        /// <summary>Taps the shown dialogue until it closes.</summary>
        public void ThroughDialogue()
        {
            UI_Dialogue_Logic dialogue = GUIBridge.Instance.DialogueUI;
            RunUntil(() =>
            {
                if (GUIBridge.Instance.DialogueUI != dialogue) return true;
                Click(dialogue.GetComponent<UI_Dialogue_View>().Btn);
                return false;
            }, "the dialogue to end");
        }

        /// <summary>
        /// A card of the fight's hand played as a player does: the first card the hand shows
        /// ("Hero_" and its skill) is picked, then the target slot it highlights is tapped.
        /// </summary>
        public void PlayCard()
        {
            UI_OnFight_View fight = UnityEngine.Object.FindObjectOfType<UI_OnFight_View>();
            if (fight == null || !fight.gameObject.activeInHierarchy) return;
            Transform card = fight.MyNormalCardTemple.transform.parent.Cast<Transform>().FirstOrDefault(c => c.name.StartsWith("Hero_") && c.gameObject.activeInHierarchy);
            if (card == null) return;
            Click(card.gameObject);
            for (int i = 0; i < fight.SkillTaget.Length && fight.SelectedSkillCardTips.activeInHierarchy; i++)
            {
                if (fight.TargetSlecet[i].gameObject.activeInHierarchy && fight.SkillTaget[i].activeInHierarchy)
                {
                    Click(fight.SkillTaget[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// The name typed into the lobby's naming window and confirmed; the welcome dialogue read,
        /// up to the lobby's main screen.
        /// </summary>
        public void NameNewPlayer(UI_Login_View naming, string name)
        {
            Type(naming.DispTitleInput, name);
            Click(naming.IntitleBtnListener);
            RunUntil(() => GUIBridge.Instance.DialogueUI != null, "the welcome dialogue after the name");
            ThroughDialogue();
            CloseDailySignIn();
            RunUntil(() => Find("UI_Main") != null, "the lobby's main screen");
        }

        /// <summary>Signs in with account/password from the login screen.</summary>
        public void SignIn(string account, string password = Password)
        {
            AtLogin();
            if (Store.Players.Exists(st => st.Account == account)) mAccount = account;
            UI_Login_View view = LoginView;
            Type(view.AccountInput, account);
            Type(view.PasswordInput, password);
            Click(view.LoginBtnListener);
        }
    }
}
