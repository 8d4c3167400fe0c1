using System.Linq;
using ElvaZoEngine.Base;
using ElvaZoEngine.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The launcher jobs L1-L10, each through its entry as the program runs it.</summary>
    [Collection(GameCollection.Name)]
    public class LauncherTests
    {
        readonly GameHarness G;

        public LauncherTests(GameHarness g)
        {
            G = g;
        }

        [Fact]
        public void L1_LogoLoadsTheLauncherAfterItsTime()
        {
            G.Boot();
            float start = Time.time;
            // At 6.3 s the logo scene is still active. The launcher follows only after the 1 s
            // fade, so at least 7.3 s have passed.
            G.Wait(6.3f);
            Assert.Equal(global::Player.Logo, SceneManager.GetActiveScene().name);
            G.RunUntil(() => SceneManager.GetActiveScene().name == SceneBridge.AppLaucher, "GameLaucher after the logo");
            Assert.True(Time.time - start >= 7.3f, "the logo shows 6.3 s and fades 1 s");
        }

        [Fact]
        public void L2_BootSetsTheFrameRateAndKeepsTheGameRoot()
        {
            // These start from other values, so the asserts prove that the boot set them, not an
            // earlier test.
            Application.targetFrameRate = -1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            G.Boot();
            G.RunUntil(() => Object.FindObjectOfType<AppLaucher>() != null, "the launcher");
            Assert.Equal(45, Application.targetFrameRate);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Assert.True(GUIBridge.Instance.IsShowWaitingBar, "the waiting bar shows while booting");
            Assert.NotNull(Object.FindObjectOfType<UI_Patch_Logic>());
            // The root is taken before the login, so the later check proves it was neither
            // replaced nor destroyed.
            GameObject root = Launcher.GAME_ROOT;
            G.RunUntil(() => G.LoginScreen != null, "the login screen");
            Assert.True(root != null && root == Launcher.GAME_ROOT, "GAME_ROOT stays the launcher's root");
        }

        [Fact]
        public void L5_NoticeBoardShowsOncePerVersion()
        {
            // One above the stored version, so the board counts as unseen. Showing it must store
            // this version.
            int version = PlayerPrefs.GetInt("NoticeVersion") + 1;
            G.Web.NoticeVersion = version;
            G.Web.Notices.Clear();
            G.Web.Notices.Add(new[] { "Title A", "Body A" });
            G.Web.Notices.Add(new[] { "Title B", "Body B" });
            G.Relaunch();
            UI_Notice_Logic notice = null;
            G.RunUntil(() => (notice = Object.FindObjectOfType<UI_Notice_Logic>()) != null && notice.gameObject.activeInHierarchy, "the notice board");
            // Only the notice texts are kept, and they must come in order: each title, then its
            // body.
            Assert.Equal(new[] { "Title A", "Body A", "Title B", "Body B" }, G.Texts(notice.gameObject).Where(t => t.Contains(" A") || t.Contains(" B")));
            Assert.Equal(version, PlayerPrefs.GetInt("NoticeVersion"));

            G.Relaunch();
            bool answered = false;
            // The test waits for the reply to a request made after the launcher's, then 5 frames,
            // so the launcher's reply has had time to show a board.
            HttpHelper.HttpRequest.StartHttpRequest(ServerSetting.Instance.NoticeURL, w => answered = true, w => answered = true);
            G.RunUntil(() => answered, "a notice request after the launcher's");
            G.Step(5);
            notice = Object.FindObjectOfType<UI_Notice_Logic>();
            Assert.True(notice == null || !notice.gameObject.activeInHierarchy, "a seen version shows no notice");
        }

        [Fact]
        public void L5_ABoardWithATitleWithoutContentIsSkipped()
        {
            int version = PlayerPrefs.GetInt("NoticeVersion");
            G.Web.NoticeVersion = version + 1;
            G.Web.Notices.Clear();
            // The first entry's body is empty, so the board is skipped and the version must stay
            // unstored.
            G.Web.Notices.Add(new[] { "Title#Body", "Orphan title" });
            G.Relaunch();
            bool answered = false;
            HttpHelper.HttpRequest.StartHttpRequest(ServerSetting.Instance.NoticeURL, w => answered = true, w => answered = true);
            G.RunUntil(() => answered, "a notice request after the launcher's");
            G.Step(5);
            UI_Notice_Logic notice = Object.FindObjectOfType<UI_Notice_Logic>();
            Assert.True(notice == null || !notice.gameObject.activeInHierarchy, "a malformed board shows no notice");
            Assert.Equal(version, PlayerPrefs.GetInt("NoticeVersion"));
        }

        [Fact]
        public void L6_RegisteringSignsInAndRemembersTheAccount()
        {
            string account = G.NewAccount();
            G.Register(account);
            G.RunUntil(() => G.App != null || SceneBridge.Instance.BaseApp != null, "the first scene after sign-in", 20);
            Assert.Equal(account, PlayerPrefs.GetString("Username"));
            Assert.Equal(GameHarness.Password, PlayerPrefs.GetString("Password"));
            Assert.Equal(G.State.Token, PlayerPrefsBridge.Instance.Token);
            // A new account has no name yet: the tutorial, not the lobby.
            Assert.IsType<NewGuideApp>(SceneBridge.Instance.BaseApp);
            Assert.Null(G.LoginScreen);
            lock (G.State) Assert.Contains(G.State.Log, l => l.Contains("EnterNewGuideApp"));
        }

        [Fact]
        public void L9_ReconnectsAfterTheServerDropsTheConnection()
        {
            G.SignedIn();
            BaseApp app = SceneBridge.Instance.BaseApp;
            G.Server.DropConnections();
            G.RunUntil(() => G.Warning != null, "the reconnect dialog");
            Assert.Contains(LTLocalization.Get(920020032), G.Texts(G.Warning.gameObject));
            Assert.False(NetworkApp.Instance.IsNetConnected);
            G.ConfirmWarning();
            G.RunUntil(() => NetworkApp.Instance.IsNetConnected && NetworkApp.Instance.SentProtocolCode == 0, "the reconnect");
            Assert.Null(G.Warning);

            // Dropped while in the background: coming back reconnects without asking.
            G.Server.DropConnections();
            G.RunUntil(() => !NetworkApp.Instance.IsNetConnected, "the drop");
            // Pausing and resuming acts as going to the background and back.
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            G.RunUntil(() => NetworkApp.Instance.IsNetConnected && NetworkApp.Instance.SentProtocolCode == 0, "the reconnect on resume");
            G.Step(5);
            Assert.Null(G.Warning);
            // The same app object shows that the reconnect did not reload the scene.
            Assert.Same(app, SceneBridge.Instance.BaseApp);
            Assert.Equal(G.State.Token, PlayerPrefsBridge.Instance.Token);
        }

        [Fact]
        public void L10_AFailedTokenCheckLogsOutToTheLauncher()
        {
            G.SignedIn();
            GameObject root = Launcher.GAME_ROOT;
            // The server no longer holds the client's token (renewed there; a sign-in on another
            // device kicks at once, L10_ASignInOnAnotherDeviceKicks).
            lock (G.State) G.State.Token = "renewed";

            // The periodic check (every 5 minutes) finds the token refused.
            G.Wait(301);
            G.RunUntil(() => G.Warning != null, "the logout dialog");
            Assert.Contains(LTLocalization.Get(920850001), G.Texts(G.Warning.gameObject));
            G.ConfirmWarning();
            G.RunUntil(() => G.LoginScreen != null, "the login screen after logout", 20);
            Assert.Equal(SceneBridge.AppLaucher, SceneManager.GetActiveScene().name);
            // A destroyed GameObject compares equal to null through Unity's == operator.
            Assert.True(root == null, "the old GAME_ROOT is destroyed");
            Assert.NotNull(Launcher.GAME_ROOT);
        }

        [Fact]
        public void L8_ANamedPlayerEntersTheLobbyWithTheServersFigures()
        {
            G.InLobby();
            G.Relaunch();
            string account;
            lock (G.State)
            {
                account = G.State.Account;
                // The gold is changed on the server side before sign-in, so the lobby can only
                // show 12345 if it took the server's figure.
                G.State.Player.Gold = 12345;
            }
            G.SignIn(account);
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            G.CloseDailySignIn();
            Assert.Equal(SceneBridge.Lobby, SceneManager.GetActiveScene().name);
            G.RunUntil(() => G.Label("UI_Top/GoldNum") == "12345", "the gold in the lobby's top bar");
            lock (G.State) Assert.Equal(G.State.Player.Name, G.Label("UI_Top/PlyerName"));
            // The world tree level shown in the top bar is the House building's level.
            Assert.Equal(LTLocalization.Get(920000007, PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.House).Level), G.Label("UI_Top/WorldTreeLv"));
            Assert.Null(G.LoginScreen);
            Assert.Null(Object.FindObjectOfType<UI_Patch_Logic>());
        }

        [Fact]
        public void L6_AccountFieldsAreCheckedBeforeAnythingIsSent()
        {
            G.AtLogin();
            // Tips are cleared first, so each check sees only the tip from its own sign-in.
            G.NoTip();
            string token;
            lock (G.State) token = G.State.Token;
            G.SignIn("", "");
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920020023)), "the empty-fields tip");
            G.NoTip();
            // The account name holds a space, which the check refuses.
            G.SignIn("no spaces", GameHarness.Password);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920020025)), "the bad-account tip");
            G.Settle();
            // An unchanged token shows that neither attempt reached the server.
            lock (G.State) Assert.Equal(token, G.State.Token);
            Assert.NotNull(G.LoginScreen);
        }

        [Fact]
        public void L7_FirstPlatformLoginShowsTheLegalTreaty()
        {
            G.AtLogin();
            UI_Login_View login = G.LoginView;
            G.Click(login.RegestBtnListener);
            G.Type(login.RegestAccountInput, G.NewAccount());
            G.Type(login.RegestPasswordInput, GameHarness.Password);
            G.Click(login.EnSureRegestBtn);
            UI_LegalTreaty_Logic treaty = null;
            G.RunUntil(() => (treaty = Object.FindObjectOfType<UI_LegalTreaty_Logic>()) != null && treaty.gameObject.activeInHierarchy, "the legal treaty");
            UI_LegalTreaty_View view = treaty.GetComponent<UI_LegalTreaty_View>();
            Assert.True(view.SureBtn.activeInHierarchy, "the treaty asks to agree");
            // The basic-use law (the first by Idx) is shown in the page: its name, its sections'
            // titles and their paragraphs (split at the text's "\n").
            WelbeDex.Classes.DataDesc.Serialize.Law law = WelbeDex.Classes.DataDesc.Serialize.Law.LawFetcher.GetAllLaw().OrderBy(l => l.Idx).First();
            Assert.Equal(law.Name, view.LegalName.text);
            System.Collections.Generic.List<string> shown = G.Texts(view.LegalTempParent);
            // Title and Description are '|'-separated, and part 1 is checked. The description is
            // split at the two characters backslash and n, not at a newline.
            Assert.Contains(law.Title.Split('|')[1], shown);
            Assert.Contains(law.Description.Split('|')[1].Split(new[] { "\\n" }, System.StringSplitOptions.None)[1], shown);
            G.RunUntil(() => G.LoginScreen == null, "the login screen hides behind the treaty");
            G.Click(view.SureBtn);
            G.RunUntil(() => SceneBridge.Instance.BaseApp != null, "the first scene after agreeing", 20);
        }
    }
}
