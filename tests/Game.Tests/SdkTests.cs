using System;
using System.IO;
using System.Linq;
using ElvaZoEngine.Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeDex.Classes.DataDesc.Serialize;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The SDK build (`Player --sdk`: the launcher scene holds the ElmeroSDK object): the platform
    /// sign-in (B5, L7), the transfer code in the settings (F33), the restart after resources
    /// (L4) and billing (B4, F7). Each test starts it on a device of its own (a new install, so a
    /// new platform account) and leaves the plain build running.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class SdkTests : IDisposable
    {
        static int sDevices;

        readonly GameHarness G;

        public SdkTests(GameHarness g)
        {
            G = g;
        }

        public void Dispose()
        {
            EngineHost.PersistentDataPath = G.DataPath;
            G.Boot();
            G.RunUntil(() => G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the plain build's login screen", 30);
        }

        /// <summary>The SDK build started on a new device, up to its login screen (status 10).</summary>
        void BootSdk(int status = Launcher.STATUS_READY)
        {
            EngineHost.PersistentDataPath = Path.Combine(G.DataPath, "device" + (++sDevices));
            G.Boot(true);
            G.RunUntil(() => Launcher.LauncherStatus == status && (G.LoginScreen != null || G.Warning != null), "the SDK build's launcher status " + status, 30);
        }

        UI_LegalTreaty_View Treaty()
        {
            UI_LegalTreaty_View treaty = null;
            G.RunUntil(() => (treaty = G.Shown<UI_LegalTreaty_View>()) != null, "the legal treaty");
            return treaty;
        }

        /// <summary>
        /// The platform account, new to the server, signed in: the login screen's Enter, the
        /// treaty agreed, the new player's guide.
        /// </summary>
        void SignInNewAccount()
        {
            BootSdk();
            G.Click(G.LoginView.EnterGameObject);
            G.Click(Treaty().SureBtn);
            G.RunUntil(() => G.App is NewGuideApp, "the new player's guide", 20);
        }

        /// <summary>
        /// The account's new player through the guide to the lobby, named in its naming window,
        /// to the lobby's main screen.
        /// </summary>
        void ToLobby()
        {
            G.NameNewPlayer(G.ThroughGuide(), "Sdk" + sDevices);
        }

        [Fact]
        public void B5_TheSdkBuildSignsInWithThePlatformAccount()
        {
            BootSdk();
            Assert.True(G.LoginView.EnterGameObject.activeInHierarchy, "the SDK build's login offers Enter");
            Assert.False(G.LoginView.LoginInputBox.activeInHierarchy, "and no account fields");
            G.Click(G.LoginView.EnterGameObject);
            // A platform account new to the server agrees to the treaty (its basic-use law shown
            // in the page) before the platform sign-in.
            UI_LegalTreaty_View treaty = Treaty();
            Assert.Equal(Law.LawFetcher.GetAllLaw().OrderBy(l => l.Idx).First().Name, treaty.LegalName.text);
            G.Click(treaty.SureBtn);
            G.RunUntil(() => G.App is NewGuideApp, "the new player's guide", 20);
            SDKBridge sdk = AppBridge.Instance.SDKBridge;
            Assert.NotEqual(0, sdk.ThirdIdx);
            lock (G.State)
            {
                Assert.Equal(sdk.ThirdIdx, G.State.ThirdIdx);
                Assert.Equal(sdk.ThirdUname, G.State.ThirdUname);
                Assert.Equal(G.State.Token, PlayerPrefsBridge.Instance.Token);
            }

            // Named at the guide's end; signed in again, the account goes to its player without
            // the treaty.
            ToLobby();
            G.Relaunch();
            G.Click(G.LoginView.EnterGameObject);
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            Assert.Null(G.Shown<UI_LegalTreaty_View>());
            lock (G.State) Assert.Equal(G.State.Player.Name, PlayerPrefsBridge.Instance.PlayerName);
        }

        /// <summary>
        /// The account change (F33, SDK): the settings' token button shows the transfer code that
        /// the server keeps; typed into the code field of another device's login screen (its
        /// change-account button), it moves that device's platform account onto the player
        /// (ChangAccount), which it then signs in to.
        /// </summary>
        [Fact]
        public void F33_ATransferCodeTypedOnAnotherDeviceMovesThePlayerThere()
        {
            SignInNewAccount();
            ToLobby();
            int player;
            lock (G.State) player = G.State.Player.Idx;
            G.Click("UI_Main/Setting");
            UI_Setting_View settings = null;
            G.RunUntil(() => (settings = G.Shown<UI_Setting_View>()) != null, "the settings");
            G.NoTip();
            G.Click(settings.SetTokenListener);
            UI_TokenTips_View tips = null;
            G.RunUntil(() => (tips = G.Shown<UI_TokenTips_View>()) != null, "the transfer code window");
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920030043)), "the tip that the code is set");
            string code = tips.TokenLabel.text;
            Assert.False(string.IsNullOrEmpty(code));
            lock (G.State) Assert.Equal(G.State.TransferToken, code);
            G.Click(tips.QuiteBtn);
            G.RunUntil(() => G.Shown<UI_TokenTips_View>() == null && G.Shown<UI_Setting_View>() != null, "the settings again");

            BootSdk();
            G.Click(G.LoginView.ChangeAccount);
            G.RunUntil(() => (tips = G.Shown<UI_TokenTips_View>()) != null && tips.SureBtn.activeInHierarchy, "the code field");
            G.Click(tips.TokenLabel.gameObject);
            G.Type(tips.TokenLabel.GetComponent<UIInput>(), code);
            Assert.Equal(code, tips.TokenLabel.text);
            G.Click(tips.SureBtn);
            G.RunUntil(() => G.Warning != null, "the change's confirm");
            G.ConfirmWarning();
            G.RunUntil(() => G.Lobby != null && PlayerPrefsBridge.Instance.PlayerIdx == player, "the player's lobby on this device", 20);
            lock (G.State) Assert.Equal(AppBridge.Instance.SDKBridge.ThirdIdx, G.State.ThirdIdx);
        }

        [Fact]
        public void L4_TheSdkBuildRestartsForResourcesThatNeedIt()
        {
            byte[] bundle = new byte[5000];
            new System.Random(3).NextBytes(bundle);
            string folder = G.DataPath + "-sdk-patch";
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "sdk_patch"), bundle);
            Assert.True(G.Web.ServeResources(folder, true));
            try
            {
                BootSdk(Launcher.STATUS_UPDATE_RES);
                G.ConfirmWarning();
                G.RunUntil(() => Launcher.LauncherStatus == Launcher.STATUS_RESTART && G.Warning != null, "the restart prompt");
                G.ConfirmWarning();
                G.RunUntil(() => SceneManager.GetActiveScene().name == global::Player.Logo, "the app started again");
                G.RunUntil(() => G.LoginScreen != null && Launcher.LauncherStatus == Launcher.STATUS_READY, "the login screen after the restart", 30);
                Assert.Null(G.Warning);
                Assert.Equal(bundle, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, AssetsLoader.BUNDLE_FOLDER, "sdk_patch")));
            }
            finally
            {
                G.Web.ResourceFolder = null;
                G.Web.ResRestart = false;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>The diamond shop opened from the lobby's icon, no tip shown.</summary>
        UI_RechargeShop_New_View DiamondShop()
        {
            SignInNewAccount();
            ToLobby();
            UI_Main_View main = Object.FindObjectOfType<UI_Main_View>();
            G.Click(main.Icons.First(i => i.Type == UI_Main_LobbyIcon_View.IconType.DiamondShop).gameObject);
            UI_RechargeShop_New_View shop = null;
            G.RunUntil(() => (shop = G.Shown<UI_RechargeShop_New_View>()) != null, "the diamond shop");
            G.NoTip();
            return shop;
        }

        static UI_RechargeShop_Goods_View Pack(UI_RechargeShop_New_View shop)
        {
            return shop.GetComponentsInChildren<UI_RechargeShop_Goods_View>().First(g => g.gameObject.activeInHierarchy && g.name != "0");
        }

        [Fact]
        public void F7_TheDiamondShopOrdersAPackAndTheStoreAnswersUnpaid()
        {
            UI_RechargeShop_New_View shop = DiamondShop();
            foreach (Recharge pack in Recharge.RechargeFether.GetAllRecharges()) Assert.Contains(pack.Price.ToString(), G.Texts(shop.gameObject));
            int diamonds = PlayerPrefsBridge.Instance.TotalDiamond;
            G.Click(Pack(shop).BuyBtn);
            // The store is asked once the server has made the order (CreatePayOrder's reply).
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920110008)), "the store's refusal");
            G.Settle();
            Assert.Equal(diamonds, PlayerPrefsBridge.Instance.TotalDiamond);
            lock (G.State) Assert.Equal(diamonds, G.State.Player.TotalDiamond);
        }

        [Fact]
        public void B4_APurchaseTheTestApprovesIsVerifiedAndCredited()
        {
            UI_RechargeShop_New_View shop = DiamondShop();
            UI_RechargeShop_Goods_View pack = Pack(shop);
            Recharge recharge = Recharge.RechargeFether.GetRechargeCopy(int.Parse(pack.name));
            int credited = PlayerPrefsBridge.Instance.TotalDiamond + recharge.Diamond + recharge.BonusDiamond;
            UnityEngine.Purchasing.StandInStore.ApproveNextPurchase();
            G.Click(pack.BuyBtn);
            G.RunUntil(() => PlayerPrefsBridge.Instance.TotalDiamond == credited, "the credited diamonds");
            lock (G.State) Assert.Equal(credited, G.State.Player.TotalDiamond);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920110010)), "the purchase tip");
        }
    }
}
