using System.IO;
using System.Linq;
using ElvaZoEngine.Net;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using Xunit;

namespace Game.Tests
{
    /// <summary>The background jobs B1-B12 that hang off the launcher.</summary>
    [Collection(GameCollection.Name)]
    public class SystemTests
    {
        /// <summary>A request no server handler knows.</summary>
        class Unknown : IPacket
        {
            public ProtocolCategory Category { get { return ProtocolCategory.Operation; } }
            public short Code { get { return 32000; } }
            public void Write(BinaryWriter writer) { }
        }

        readonly GameHarness G;

        public SystemTests(GameHarness g)
        {
            G = g;
        }

        [Fact]
        public void B6_WarningStatusShowsATip()
        {
            G.SignedIn();
            string account;
            // G.State is shared with the server, which answers only while it holds this lock, so
            // every read of it here takes the lock.
            lock (G.State) account = G.State.Account;
            G.NoTip();
            G.SignIn(account, "wrong" + GameHarness.Password);
            string text = LTLocalization.Get(930020003);
            // Guards against the lookup giving back the id's own digits, which would let the wait
            // below look for text no tip shows.
            Assert.NotEqual("930020003", text);
            G.RunUntil(() => G.TipTexts.Contains(text), "the wrong-password tip");
            Assert.NotNull(G.LoginScreen);
        }

        [Fact]
        public void B6_ErrorStatusOpensTheDisconnectDialog()
        {
            G.SignedIn();
            // The server has no handler for this request, so its reply carries the error status
            // that must open the disconnect dialog.
            NetworkApp.Instance.SendMessage(new Unknown());
            G.RunUntil(() => G.Warning != null, "the disconnect dialog");
            string text = LTLocalization.Get(940000001);
            Assert.NotEqual("940000001", text);
            Assert.Contains(text, G.Texts(G.Warning.gameObject));
        }

        [Fact]
        public void B6_TheWaitingBarShowsWhileARequestAwaitsItsReply()
        {
            G.InLobby();
            // Lets earlier requests finish, so the bar is off before the click and any bar seen
            // later comes from that click.
            G.Settle();
            Assert.False(GUIBridge.Instance.IsShowWaitingBar);
            // The server answers once the test lets go of the player's state: the task icon's
            // request (DayliTaskInfo) awaits its reply till then.
            lock (G.State)
            {
                G.Click("UI_Main/DailyTask");
                // A few frames let the request go out and the bar show. The reply cannot arrive
                // while the lock is held.
                G.Step(3);
                Assert.True(GUIBridge.Instance.IsShowWaitingBar);
            }
            G.RunUntil(() => !GUIBridge.Instance.IsShowWaitingBar, "the waiting bar to hide after the reply");
            // The collection shares one game, so the test leaves the lobby as it found it.
            G.Click(G.Opened<UI_DailyTask_View>("the task screen").Quit);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the tasks");
        }

        [Fact]
        public void B7_SignInFillsThePlayerModel()
        {
            G.SignedIn();
            PlayerPrefsBridge model = PlayerPrefsBridge.Instance;
            lock (G.State)
            {
                Assert.Equal(G.State.Player.Idx, model.PlayerIdx);
                Assert.Equal(G.State.Player.Gold, model.Gold);
                Assert.Equal(G.State.Player.Name, model.PlayerName);
                Assert.NotEmpty(G.State.Heroes);
                Assert.All(G.State.Heroes, h => Assert.NotNull(model.GetHeroById(h.Idx)));
                Assert.NotEmpty(G.State.Buildings);
                Assert.All(G.State.Buildings, b => Assert.Equal(b.Level, model.GetBuilding(b.BType).Level));
            }
        }

        [Fact]
        public void B1_TheLobbyPlaysItsMusicAndVolumesPersist()
        {
            G.InLobby();
            G.RunUntil(() => LocalAppSetting.Instance.BGMPlayer.clip != null, "the lobby's music");
            string clip = LocalAppSetting.Instance.BGMPlayer.clip.name;
            // Either track is accepted, since the lobby plays its day or its night music.
            Assert.True(clip.Contains(LocalAppSetting.BGM_MainCity) || clip.Contains(LocalAppSetting.BGM_MainCityNight), clip);

            float volume = LocalAppSetting.Instance.CurVolume;
            G.Click("UI_Main/Setting");
            UI_Setting_View settings = null;
            G.RunUntil(() => (settings = Object.FindObjectOfType<UI_Setting_View>()) != null, "the settings");
            // The music slider dragged to a quarter, as the Player's `slide` drags it.
            settings.MusicVolumeSlider.DragTo(0.25f);
            try
            {
                Assert.Equal(0.25f, LocalAppSetting.Instance.BGMPlayer.volume);
                // The slider's click log must reach the server before the relaunch drops the
                // connection.
                G.RunUntil(() => { lock (G.State) return G.State.Log.Any(l => l.Contains("ChangeMusicVolume")); }, "the click log on the server");
                // The relaunch must read the same folder the volume was saved to.
                EngineHost.PersistentDataPath = G.DataPath;
                G.Relaunch();
                Assert.Equal(0.25f, LocalAppSetting.Instance.CurVolume);
                Assert.Equal(0.25f, LocalAppSetting.Instance.BGMPlayer.volume);
            }
            finally
            {
                // Restores the volume, because later tests in the collection run in the same game.
                LocalAppSetting.Instance.ChangeBGMVolume(volume);
            }
        }

        [Fact]
        public void B2_PausingSchedulesTheRemindersUnlessTurnedOff()
        {
            const string helper = "com.LanmeNex.nativehelper.UnityNotificationManager";
            G.InLobby();
            // Reminders are switched on first so the pause has something to schedule. The finally
            // leaves them on.
            if (!LocalAppSetting.Instance.IsOpenNotify) LocalAppSetting.Instance.ChangeNotifyState();
            string hours = ServerSetting.Instance.NotificationTime;
            // A window of the whole day lets the pause schedule at whatever hour the test runs.
            ServerSetting.Instance.NotificationTime = "0-24";
            try
            {
                // Only native calls made after this count are checked, so calls from earlier tests
                // cannot match.
                int before = EngineHost.NativeCalls.Count;
                EngineHost.Pause(true);
                string vigor = new WelbeDex.Classes.DataDesc.VigorNotification().Message;
                Assert.Contains(EngineHost.NativeCalls.Skip(before), c => c.StartsWith(helper + ".SetNotification(") && c.Contains(vigor));
                before = EngineHost.NativeCalls.Count;
                EngineHost.Pause(false);
                Assert.Contains(helper + ".CancelAll()", EngineHost.NativeCalls.Skip(before));

                // Reminders are now off, so a pause must schedule none.
                LocalAppSetting.Instance.ChangeNotifyState();
                before = EngineHost.NativeCalls.Count;
                EngineHost.Pause(true);
                EngineHost.Pause(false);
                Assert.DoesNotContain(EngineHost.NativeCalls.Skip(before), c => c.StartsWith(helper + ".SetNotification("));
            }
            finally
            {
                ServerSetting.Instance.NotificationTime = hours;
                if (!LocalAppSetting.Instance.IsOpenNotify) LocalAppSetting.Instance.ChangeNotifyState();
            }
        }

        [Fact]
        public void B10_SettingsSurviveARestart()
        {
            G.AtLogin();
            bool notify = LocalAppSetting.Instance.IsOpenNotify;
            // The returned quality is what the relaunched game must apply to QualitySettings.
            LocalAppSetting.ChargeType quality = LocalAppSetting.Instance.ChangeChargeType();
            LocalAppSetting.Instance.ChangeNotifyState();
            try
            {
                // A new start reads the preferences file again.
                EngineHost.PersistentDataPath = G.DataPath;
                G.Relaunch();
                Assert.Equal(!notify, LocalAppSetting.Instance.IsOpenNotify);
                Assert.Equal((int)quality, QualitySettings.GetQualityLevel());
            }
            finally
            {
                if (LocalAppSetting.Instance.IsOpenNotify != notify) LocalAppSetting.Instance.ChangeNotifyState();
            }
        }

        /// <summary>Opens the chat from the lobby's chat button and sends text on the page chosen by tab.</summary>
        UI_GuildChat_View Chat()
        {
            G.InLobby();
            G.Click("UI_Main/Chat");
            UI_GuildChat_View chat = null;
            G.RunUntil(() => G.Find(GUIBridge.UI_GuildChat) != null, "the chat window");
            chat = G.Find(GUIBridge.UI_GuildChat).GetComponent<UI_GuildChat_View>();
            return chat;
        }

        void Send(UI_GuildChat_View chat, string text)
        {
            G.Type(chat.ChatContent, text);
            G.Click(chat.SendContentBtn);
        }

        [Fact]
        public void B8_WorldChatReachesTheServerAndComesBackAsHistory()
        {
            UI_GuildChat_View chat = Chat();
            // Whichever of the tab's two states is active takes the click that selects the world
            // page.
            G.Click(chat.WorldChatTag.NotChooseState.activeInHierarchy ? chat.WorldChatTag.NotChooseState : chat.WorldChatTag.ChooseState);
            // A fresh account name makes the line unique, so history from earlier runs cannot
            // match it.
            string line = "hello " + G.NewAccount();
            Send(chat, line);
            // The client lists the sent line at once, before the server has it.
            Assert.Equal(line, AppBridge.Instance.ChatUIBridge.WorldChatList.Last().Context);
            G.RunUntil(() => { lock (G.State) return G.State.WorldChat.Any(l => l[1] == line); }, "the line on the server");
            G.Click(chat.QuitBtn);

            // A new start asks for the history.
            string account;
            lock (G.State) account = G.State.Account;
            G.Relaunch();
            G.SignIn(account);
            // The longer timeout covers a full relaunch and sign-in.
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            // The list stays null until the history arrives.
            G.RunUntil(() => AppBridge.Instance.ChatUIBridge.WorldChatList != null && AppBridge.Instance.ChatUIBridge.WorldChatList.Any(c => c.Context == line), "the history");
        }

        [Fact]
        public void B3_EnteringTheGameLoadsTheNewsBanners()
        {
            G.SignedIn();
            ADBridge.ADInfo news = G.Web.News[0];
            G.RunUntil(() => AppBridge.Instance.ADBridge.NewInfo != null && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName) != null
                && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName).texture != null, "the news banner texture");
            Assert.Contains(AppBridge.Instance.ADBridge.NewInfo.infoList, n => n.idx == news.idx);
            Assert.Equal(256, AppBridge.Instance.ADBridge.GetTextureByResName(news.resName).texture.width);
        }

        [Fact]
        public void B3_TheNewsCommandPushesANewBanner()
        {
            G.InLobby();
            G.Gm("news Summer festival");
            ADBridge.ADInfo news;
            // G.Web.News is shared with the web server, so it is read and changed under its lock.
            // The pushed banner is taken as the first entry.
            lock (G.Web.News) news = G.Web.News[0];
            try
            {
                Assert.Equal("Summer festival", news.content);
                G.RunUntil(() => AppBridge.Instance.ADBridge.NewInfo != null && AppBridge.Instance.ADBridge.NewInfo.infoList.Any(n => n.idx == news.idx)
                    && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName) != null && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName).texture != null, "the new banner's texture");
            }
            finally
            {
                // Removes the pushed banner so later tests see the news list as before.
                lock (G.Web.News) G.Web.News.Remove(news);
            }
        }

        /// <summary>
        /// The rating prompt (B12): the GM's `rate` push (EvaluateApp) arms it and nothing shows
        /// yet; the client asks after its next chest, the card house's draw opened through
        /// (GameApp._OnFinfishChestUI), and the confirm opens the app's page in the store.
        /// </summary>
        [Fact]
        public void B12_TheRatePushAsksForARatingAfterTheNextChest()
        {
            // A player no other test has played: no draw taken, no rating asked yet.
            G.FreshInLobby();
            // The player gets one draw, so the silver lottery can be taken.
            G.Gm("goods " + (int)GameApp.LobbyFunction.DrawCard + " 1");
            G.Gm("rate");
            // The push only arms the prompt, so no dialog may show yet.
            Assert.Null(G.Warning);

            G.Click("UI_Main/Card");
            UI_ChestShopJapan_View shop = null;
            G.RunUntil(() => (shop = Object.FindObjectsOfType<UI_ChestShopJapan_View>().FirstOrDefault(v => v.gameObject.activeInHierarchy)) != null, "the card house");
            UI_ChestJapanButton_View free = shop.LotteryButton.Select(b => b.GetComponent<UI_ChestJapanButton_View>()).Single(b => b.BtnQuality == WelbeDex.Classes.DataDesc.DescObject.Quality.SILVER);
            G.Click(free.gameObject);
            G.ConfirmWarning();
            // A new exception while the chests open means the draw's chest did not open through,
            // and the prompt would never come.
            int faults = EngineHost.ExceptionCount;
            G.OpenChests();
            Assert.True(faults == EngineHost.ExceptionCount, "the draw's chest opens through: " + EngineHost.LastException);
            G.RunUntil(() => G.Warning != null && G.Texts(G.Warning.gameObject).Contains(LTLocalization.Get(920190005)), "the rating prompt");
            int calls = EngineHost.NativeCalls.Count;
            G.ConfirmWarning();
            Assert.Contains("android.net.Uri.parse(market://details?id=" + Application.bundleIdentifier + ")", EngineHost.NativeCalls.Skip(calls));
            Assert.Contains(EngineHost.NativeCalls.Skip(calls), c => c.EndsWith(".startActivity(android.content.Intent)"));
        }

        /// <summary>
        /// Frames run faster than the wall clock: the game's clock runs ahead until the server's
        /// clock comes again, as it does with a sign-in, here the reconnect of an app that comes
        /// back from the background without its connection. (A tap's click log reaching the
        /// server: B1.)
        /// </summary>
        [Fact]
        public void B12_TheClockFollowsTheServersAtTheNextSignIn()
        {
            G.SignedIn();
            // Frames run faster than the wall clock, so this puts the client's clock more than a
            // minute ahead of the server's.
            G.Wait(120);
            Assert.True(GameClient.ServerTime - GameServer.PlayerState.Now > 60000);
            G.Server.DropConnections();
            G.RunUntil(() => !NetworkApp.Instance.IsNetConnected, "the drop");
            // Coming back from the background without a connection triggers the reconnect and
            // sign-in that bring the server's clock again.
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            G.RunUntil(() => System.Math.Abs(GameClient.ServerTime - GameServer.PlayerState.Now) < 10000, "the server's clock");
        }
    }
}
