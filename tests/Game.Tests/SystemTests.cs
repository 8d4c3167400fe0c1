using System.IO;
using System.Linq;
using ElvaZoEngine.Net;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using Xunit;

namespace Game.Tests
{
    /// <summary>The background jobs B1-B12 (JOBS.md) that hang off the launcher.</summary>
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
            lock (G.State) account = G.State.Account;
            G.SignIn(account, "wrong" + GameHarness.Password);
            string text = LTLocalization.Get(930020003);
            Assert.NotEqual("930020003", text);
            G.RunUntil(() => G.TipTexts.Contains(text), "the wrong-password tip");
            Assert.NotNull(G.LoginScreen);
        }

        [Fact]
        public void B6_ErrorStatusOpensTheDisconnectDialog()
        {
            G.SignedIn();
            NetworkApp.Instance.SendMessage(new Unknown());
            G.RunUntil(() => G.Warning != null, "the disconnect dialog");
            string text = LTLocalization.Get(940000001);
            Assert.NotEqual("940000001", text);
            Assert.Contains(text, G.Texts(G.Warning.gameObject));
            Assert.False(GUIBridge.Instance.IsShowWaitingBar);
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
        public void B3_EnteringTheGameLoadsTheNewsBanners()
        {
            G.SignedIn();
            ADBridge.ADInfo news = G.Web.News[0];
            G.RunUntil(() => AppBridge.Instance.ADBridge.NewInfo != null && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName) != null
                && AppBridge.Instance.ADBridge.GetTextureByResName(news.resName).texture != null, "the news banner texture");
            Assert.Equal(news.idx, AppBridge.Instance.ADBridge.NewInfo.infoList.Single().idx);
            Assert.Equal(256, AppBridge.Instance.ADBridge.GetTextureByResName(news.resName).texture.width);
        }

        [Fact]
        public void B12_ClickLogsReachTheServerAndTheClockFollowsIt()
        {
            G.SignedIn();
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("TestClick"));
            G.RunUntil(() => { lock (G.State) return G.State.Log.Any(l => l.Contains("TestClick")); }, "the log record on the server");

            // Frames run faster than the wall clock: the game's clock runs ahead until the next
            // ping's answer sets it back to the server's.
            G.Wait(120);
            Assert.True(GameClient.ServerTime - GameServer.PlayerState.Now > 60000);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.Ping());
            G.RunUntil(() => System.Math.Abs(GameClient.ServerTime - GameServer.PlayerState.Now) < 10000, "the server's clock");
        }
    }
}
