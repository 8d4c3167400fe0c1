using System.Linq;
using GameServer;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The lobby features F1-F17, each through the tap that opens it, and the
    /// GM commands (B9) that hand their players what the features need.
    /// </summary>
    [Collection(GameCollection.Name)]
    public class LobbyTests
    {
        readonly GameHarness G;

        /// <summary>
        /// xUnit passes in the collection's one shared harness, so every test in the collection
        /// drives the same game and server. A test that changes what others rely on starts a new
        /// player.
        /// </summary>
        public LobbyTests(GameHarness g)
        {
            G = g;
        }

        /// <summary>The lobby icon of a kind (the placeholder HUD holds one icon per kind).</summary>
        UI_Main_LobbyIcon_View Icon(UI_Main_LobbyIcon_View.IconType type)
        {
            // First throws when the HUD has no icon of the kind, so a missing icon fails the test
            // here.
            return Object.FindObjectOfType<UI_Main_View>().Icons.First(i => i.Type == type);
        }

        /// <summary>The shown window of a logic type, else null.</summary>
        /// <summary>Taps the shown dialogue until it ends.</summary>
        void ReadDialogue()
        {
            // At most 20 taps, so a dialogue that never ends cannot hang the test; the assert
            // below then fails it. Three steps let the next line show or the window close before
            // the next check.
            for (int i = 0; i < 20 && GUIBridge.Instance.DialogueUI != null; i++)
            {
                G.Click(GUIBridge.Instance.DialogueUI.GetComponent<UI_Dialogue_View>().Btn);
                G.Step(3);
            }
            Assert.Null(GUIBridge.Instance.DialogueUI);
        }

        /// <summary>Signs out as the game does (AppLaucher.Logout: mail cache cleared, confirm) and back in.</summary>
        void SignInAgain(bool toMainScreen = true)
        {
            string account;
            // Read before logging out, since SignIn needs it. G.State is locked on every access
            // because the server side uses the same object.
            lock (G.State) account = G.State.Account;
            Object.FindObjectOfType<AppLaucher>().Logout("bye");
            G.ConfirmWarning();
            // Both must hold before SignIn: the login screen shown and the launcher ready.
            G.RunUntil(() => G.LoginScreen != null && ElvaZoEngine.Base.Launcher.LauncherStatus == ElvaZoEngine.Base.Launcher.STATUS_READY, "the login screen after logout", 20);
            G.SignIn(account);
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            // False leaves the daily sign-in untouched, so what the lobby opens on its own arrival
            // is what the test sees.
            if (toMainScreen) G.CloseDailySignIn();
        }

        /// <summary>
        /// Children of the UI root that may be active while the lobby still counts as having no
        /// feature window open.
        /// </summary>
        static readonly string[] Hud = { "UI Camera", "BlackPanel", "UI_Waiting", "UI_Top", "UI_Main", "UI_SystemTips", "UI_RewardTips" };

        /// <summary>
        /// The lobby's main screen with no feature window open: a window another test left open
        /// starts a new player instead.
        /// </summary>
        void InLobby()
        {
            G.InLobby();
            // The current player is reused only when the main screen is up and every active child
            // of the UI root is a HUD part. Any other active child is a window left open, and that
            // starts a new player.
            if (G.Find("UI_Main") != null && G.UIRoot.Cast<Transform>().All(t => !t.gameObject.activeInHierarchy || Hud.Contains(t.name))) return;
            NewPlayerInLobby();
        }

        /// <summary>
        /// A player no other test has played (a named account the server holds from its start) in
        /// the lobby, for a test that changes what others rely on.
        /// </summary>
        void NewPlayerInLobby()
        {
            G.FreshInLobby();
        }

        [Fact]
        public void F1_TheHudShowsLockedHousesAndTheFinishedTaskDot()
        {
            NewPlayerInLobby();
            UI_Main_LobbyIcon_View tasks = Icon(UI_Main_LobbyIcon_View.IconType.DailyTask);
            Assert.False(tasks.NewMsgTips.gameObject.activeSelf, "no task finished yet");
            // The first Task row is either a daily or a guide task. Its count is set in whichever
            // map holds it, and Objective1 marks it finished.
            Task task = ConfigDatabase.Instance.GetList<Task>()[0];
            lock (G.State)
            {
                if (G.State.DailyTasks.ContainsKey(task.Idx)) G.State.DailyTasks[task.Idx] = task.Objective1;
                else G.State.GuideTasks[task.Idx] = task.Objective1;
            }
            // The server's state was edited directly; the client only learns of it at sign-in.
            SignInAgain();
            Assert.True(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask).NewMsgTips.gameObject.activeSelf, "a finished task lights the task icon");
            // Without its heirloom the card house is locked, the champions icon never is.
            UI_Main_LobbyIcon_View card = Icon(UI_Main_LobbyIcon_View.IconType.DrawCard);
            Assert.True(card.LockIcon.activeSelf);
            Assert.Contains(((Heirloom)Goods.GoodsFetcher.GetGoodsCopy((int)GameApp.LobbyFunction.DrawCard)).Description3, card.TipsLabel.text);
            Assert.False(Icon(UI_Main_LobbyIcon_View.IconType.Champions).LockIcon.activeSelf);
            // An icon the code never sets shows neither a dot nor a lock.
            Assert.False(Icon(UI_Main_LobbyIcon_View.IconType.QQCrowd).NewMsgTips.gameObject.activeSelf || Icon(UI_Main_LobbyIcon_View.IconType.QQCrowd).LockIcon.activeSelf);
            lock (G.State) Assert.Equal(G.State.Player.Name, G.Label("UI_Top/PlyerName"));
        }

        /// <summary>
        /// A new player's first lobby visit, at the end of the guide's fight (S2): the lobby asks
        /// the name, refuses an empty one and one with a '#' (a tip each, nothing sent), and sends
        /// a good one, which the top bar shows once the server has it.
        /// </summary>
        [Fact]
        public void F2_AFirstLobbyVisitAsksForTheNameAndSendsIt()
        {
            G.Register(G.NewAccount());
            UI_Login_View naming = G.ThroughGuide();
            // The lobby's own first requests (the chat history) answered: what is sent after is the taps'.
            G.Settle();
            G.NoTip();
            G.Type(naming.DispTitleInput, "");
            G.Click(naming.IntitleBtnListener);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928010131)), "the empty name tip");
            // Zero here means the tap sent no request.
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
            G.NoTip();
            G.Type(naming.DispTitleInput, "New#comer");
            G.Click(naming.IntitleBtnListener);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920020025)), "the bad name tip");
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
            Assert.True(naming.SetNameWnd.activeInHierarchy, "the naming window stays");
            G.NameNewPlayer(naming, "Newcomer");
            lock (G.State) Assert.Equal("Newcomer", G.State.Player.Name);
            Assert.Equal("Newcomer", G.Label("UI_Top/PlyerName"));
            Assert.Equal("Newcomer", PlayerPrefsBridge.Instance.PlayerName);
        }

        [Fact]
        public void F2_AMarkedNameMustBeReplacedAndHashesAreRefused()
        {
            NewPlayerInLobby();
            // A '#' in the stored name is what brings the rename notice at sign-in.
            lock (G.State) G.State.Player.Name = "Old#1";
            SignInAgain();
            G.RunUntil(() => G.Warning != null, "the rename notice");
            Assert.Contains(G.Texts(G.Warning.gameObject), t => t.Contains("Old#1"));
            // While the notice is up, the lobby's main screen is withheld.
            Assert.Null(G.Find("UI_Main"));
            G.ConfirmWarning();
            UI_Login_View naming = null;
            G.RunUntil(() => (naming = G.Shown<UI_Login_View>()) != null && naming.SetNameWnd.activeInHierarchy, "the naming window");
            // As in F2, the naming window's first requests are answered before the taps are
            // counted.
            G.Settle();
            G.NoTip();
            G.Type(naming.DispTitleInput, "Still#Bad");
            G.Click(naming.IntitleBtnListener);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920020025)), "the bad name tip");
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
            G.Type(naming.DispTitleInput, "Renamed");
            G.Click(naming.IntitleBtnListener);
            G.RunUntil(() => { lock (G.State) return G.State.Player.Name == "Renamed"; }, "the new name on the server");
        }

        [Fact]
        public void F3_AfterAFightTheLobbyOpensTheFixItNamed()
        {
            InLobby();
            // A lost fight's shortcut (WorldApp.GotoBuyGold, MultiMonsterEventBehaviour's hints)
            // names the fix and leaves for the lobby; the lobby, entered here by signing in,
            // opens that fix.
            try
            {
                // Read by the lobby when it is entered, so it is set before signing in. The
                // finally clears it even on failure, else a later test's lobby would open the fix
                // on its own.
                SceneBridge.FailedBattle = "Gold";
                SignInAgain(false);
                G.RunUntil(() => G.Shown<UI_BuyGold_View>() != null, "the gold machine");
                // The lobby clears the gold reason itself when it opens the machine.
                Assert.Equal(string.Empty, SceneBridge.FailedBattle);
                // Only the named fix opens.
                Assert.Null(G.Shown<UI_Activities_View>());

                SceneBridge.FailedBattle = "levelup";
                SignInAgain(false);
                G.RunUntil(() => G.Shown<UI_WarriorQueue_Logic>() != null, "the hero house");
                // The hero house takes the reason once it opens (HeroTrainingUIController.OpenHeroTrainingUI).
                Assert.Equal(string.Empty, SceneBridge.FailedBattle);
            }
            finally
            {
                SceneBridge.FailedBattle = string.Empty;
            }
        }

        [Fact]
        public void F4_PlayerInfoShowsThePlayerAndSavesTheIntroduction()
        {
            InLobby();
            G.Click("UI_Top/ShowPlayerInfo");
            UI_PlayerInfo_View info = null;
            G.RunUntil(() => (info = G.Shown<UI_PlayerInfo_View>()) != null, "the player info");
            Assert.Equal(PlayerPrefsBridge.Instance.PlayerName, info.PlayerName.text);
            Assert.Equal(LTLocalization.Get(920090015, PlayerPrefsBridge.Instance.PlayerIdx), info.PlayerID.text);
            G.Click(info.PlayerAbout);
            G.Type(info.PlayerAbout.GetComponent<UIInput>(), "I like cake");
            G.Click(info.sureBtn);
            G.RunUntil(() => { lock (G.State) return G.State.Player.Info == "I like cake"; }, "the introduction on the server");
            Assert.Equal("I like cake", PlayerPrefsBridge.Instance.PlayerInfo);
        }

        [Fact]
        public void F4_ThePortraitPickerSetsTheIcon()
        {
            InLobby();
            G.Click("UI_Top/ShowPlayerInfo");
            UI_PlayerInfo_View info = null;
            G.RunUntil(() => (info = G.Shown<UI_PlayerInfo_View>()) != null, "the player info");
            G.Click(info.PlayerIcon.gameObject);
            UI_PlayerIcon_View picker = null;
            G.RunUntil(() => (picker = G.Shown<UI_PlayerIcon_View>()) != null, "the portrait picker");
            int current = PlayerPrefsBridge.Instance.IconIdx;
            // Any placed hero (HeroPos >= 0) other than the current portrait, so the change is
            // visible. First throws if the player has no such hero.
            UI_Hero_Element_Logic other = picker.GetComponentsInChildren<UI_Hero_Element_Logic>().First(h => h.HeroPos >= 0 && h.hero.Idx != current);
            G.Click(other.GetComponent<UI_Hero_Element_View>().frameSprite.gameObject);
            G.Click(picker.ConfirmBtn);
            G.RunUntil(() => PlayerPrefsBridge.Instance.IconIdx == other.hero.Idx, "the new icon");
            lock (G.State) Assert.Equal(other.hero.Idx, G.State.Player.IconIdx);
            Assert.Null(G.Shown<UI_PlayerIcon_View>());
        }

        [Fact]
        public void F5_DiamondsOrAVigorBagRefillVigor()
        {
            NewPlayerInLobby();
            // The add buttons open once the player is past chapter UnlockQuitBtn (GUIBridge.SetCloseQuit).
            lock (G.State) G.State.Player.MainChapterIdx = GameSetting.Instance.UnlockQuitBtn + 1;
            SignInAgain();
            PlayerPrefsBridge model = PlayerPrefsBridge.Instance;
            int vigor = model.Vigor, diamonds = model.TotalDiamond;
            // Read before the purchase because it indexes the price tables: with 0 bought,
            // BuyVigorNum[0] is added and BuyVigorCost[0] is paid. Read after the purchase, it
            // would point at the next row.
            int bought = model.BuyVigorAmount;
            G.Click("UI_Top/AddVigorBtn");
            UI_AddVigorTips_View tips = null;
            G.RunUntil(() => (tips = G.Shown<UI_AddVigorTips_View>()) != null, "the add-vigor window");
            G.Click(tips.DiamondVigor);
            G.ConfirmWarning();
            int added = GameSetting.Instance.BuyVigorNum[bought], cost = GameSetting.Instance.BuyVigorCost[bought];
            G.RunUntil(() => model.Vigor == vigor + added, "the bought vigor");
            Assert.Equal(diamonds - cost, model.TotalDiamond);
            lock (G.State) Assert.Equal(diamonds - cost, G.State.Player.TotalDiamond);
            // The bar reads "vigor/max". For example, 30 vigor plus 60 bought under a maximum of
            // 100 reads "90/100".
            Assert.Equal((vigor + added) + "/" + model.MaxVigor, G.Label("UI_Top/VigorNum"));

            vigor = model.Vigor;
            G.Gm("goods " + GameSetting.Instance.VigorBagGoodsId + " 1");
            G.Click("UI_Top/AddVigorBtn");
            G.RunUntil(() => (tips = G.Shown<UI_AddVigorTips_View>()) != null, "the add-vigor window again");
            G.Click(tips.WaterBag);
            G.ConfirmWarning();
            G.RunUntil(() => model.Vigor == vigor + GameSetting.Instance.VigorBagRecoverAmout, "the bag's vigor");
            // The one bag given is used up, so the bag loses its row altogether.
            Assert.Null(model.GetGoodsById(GameSetting.Instance.VigorBagGoodsId));
            // The window must be gone before the next test finds the lobby.
            G.RunUntil(() => G.Shown<UI_AddVigorTips_View>() == null && G.Find("UI_Main") != null, "the lobby after drinking");
        }

        [Fact]
        public void F6_TheGoldMachineSpinsOnTheServer()
        {
            // A new player: the lobby's player may have no spins left (F6_NoSpinsLeftToday's).
            NewPlayerInLobby();
            G.Click("UI_Top/addGold");
            UI_BuyGold_View machine = null;
            G.RunUntil(() => (machine = G.Shown<UI_BuyGold_View>()) != null, "the gold machine");
            PlayerPrefsBridge model = PlayerPrefsBridge.Instance;
            // A spin may use a free or a paid turn, so only their sum is checked to rise by one.
            int spins = model.FreeBuyGoldAmount + model.BuyGoldAmount;
            G.Click(machine.BeginGameBtn);
            // The reply starts the spin, which takes the button away while it plays.
            G.RunUntil(() => !machine.BeginGameBtn.activeSelf, "the spin on the machine");
            G.RunUntil(() => model.FreeBuyGoldAmount + model.BuyGoldAmount == spins + 1, "the spin counted");
            lock (G.State)
            {
                Assert.Equal(G.State.Player.FreeBuyGoldAmount, model.FreeBuyGoldAmount);
                Assert.Equal(G.State.Player.BuyGoldAmount, model.BuyGoldAmount);
                Assert.Equal(G.State.Player.Gold, model.Gold);
                Assert.Equal(G.State.Player.TotalDiamond, model.TotalDiamond);
            }
        }

        [Fact]
        public void F6_NoSpinsLeftTodayIsRefusedBeforeSending()
        {
            NewPlayerInLobby();
            // Paid spins set to the VIP level's daily cap leave none today. The client loads that
            // at the sign-in below.
            lock (G.State) G.State.Player.BuyGoldAmount = Vip.VipFetcher.GetVipCopy(G.State.Player.VIP).BuyGoldAmount;
            SignInAgain();
            G.Click("UI_Top/addGold");
            UI_BuyGold_View machine = null;
            G.RunUntil(() => (machine = G.Shown<UI_BuyGold_View>()) != null, "the gold machine");
            G.NoTip();
            G.Click(machine.BeginGameBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928010054)), "the no-spins tip");
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
        }

        /// <summary>The card house's draw button of a quality (one per draw).</summary>
        UI_ChestJapanButton_View DrawButton(UI_ChestShopJapan_View shop, DescObject.Quality quality)
        {
            // Single throws when no button, or more than one, has the quality.
            return shop.LotteryButton.Select(b => b.GetComponent<UI_ChestJapanButton_View>()).Single(b => b.BtnQuality == quality);
        }

        /// <summary>A new player with the card house's heirloom, in the card house.</summary>
        UI_ChestShopJapan_View OpenCardHouse()
        {
            // The card house heirloom's goods id is the LobbyFunction value, and the house opens
            // only with it. A new player keeps the shared one without it.
            NewPlayerInLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.DrawCard + " 1");
            G.Click("UI_Main/Card");
            UI_ChestShopJapan_View shop = null;
            G.RunUntil(() => (shop = G.Shown<UI_ChestShopJapan_View>()) != null, "the card house");
            return shop;
        }

        [Fact]
        public void F8_TheDailyFreeDrawOpensItsChest()
        {
            UI_ChestShopJapan_View shop = OpenCardHouse();
            int diamonds = PlayerPrefsBridge.Instance.TotalDiamond;
            Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(DrawCard.DrawCardFetcher.GetDrawCardCopy(DescObject.Quality.SILVER).ChestIdx);
            GoodsToDrop fragment = chest.Loots.First(l => Goods.GoodsFetcher.GetGoodsCopy(l.Idx) is Item);
            Goods held = PlayerPrefsBridge.Instance.GetGoodsById(fragment.Idx);
            // No row in the bag counts as 0 held.
            int before = held == null ? 0 : held.Count;
            G.Click(DrawButton(shop, DescObject.Quality.SILVER).gameObject);
            G.ConfirmWarning();
            G.RunUntil(() => G.Shown<UI_ChestRewardNew_Logic>() != null, "the drawn chest");
            // Once used, the next free draw's time lies after now.
            lock (G.State) Assert.True(G.State.Player.FreeDiamondChest > PlayerState.Now, "today's free draw is used");
            // The free draw costs no diamonds.
            Assert.Equal(diamonds, PlayerPrefsBridge.Instance.TotalDiamond);
            // The chest's hero fragments go to the bag, where recruiting takes them from.
            Assert.Equal(before + fragment.Amount, PlayerPrefsBridge.Instance.GetGoodsById(fragment.Idx).Count);
        }

        [Fact]
        public void F8_OnlyTheSingleDrawIsFreeOnceADay()
        {
            UI_ChestShopJapan_View shop = OpenCardHouse();
            int diamonds = PlayerPrefsBridge.Instance.TotalDiamond;
            DrawCard eleven = DrawCard.DrawCardFetcher.GetDrawCardCopy(DescObject.Quality.RED);
            G.Click(DrawButton(shop, DescObject.Quality.RED).gameObject);
            G.ConfirmWarning();
            // This draw is paid in diamonds, though today's free draw is still unused.
            G.RunUntil(() => PlayerPrefsBridge.Instance.TotalDiamond == diamonds - eleven.DiamondCost, "the draw paid");
            lock (G.State) Assert.Equal(diamonds - eleven.DiamondCost, G.State.Player.TotalDiamond);
        }

        [Fact]
        public void F8_TheCardHouseIsLockedWithoutItsHeirloom()
        {
            InLobby();
            // The shared lobby player must never get this heirloom. The tests that give it,
            // through OpenCardHouse, start a new player.
            Assert.Null(PlayerPrefsBridge.Instance.GetHeirloomById((int)GameApp.LobbyFunction.DrawCard));
            G.NoTip();
            // A tap on the card house (FixedUpdate's raycast hands its name on).
            G.Click("Whole_Scene/DrawcardHouse");
            // The tip wraps the heirloom's Description3 in the label's red colour markup; the
            // exact string is what the wait matches.
            string tip = LTLocalization.Get(928010016, "[ff0000]" + ((Heirloom)Goods.GoodsFetcher.GetGoodsCopy((int)GameApp.LobbyFunction.DrawCard)).Description3 + "[-]");
            G.RunUntil(() => G.TipTexts.Contains(tip), "the locked house tip");
            Assert.Null(G.Shown<UI_ChestShopJapan_Logic>());
            Assert.NotNull(G.Find("UI_Main"));
        }

        /// <summary>
        /// The hero house (a tap on the house) built without a fault, then a tap on the hero's card
        /// there: the hero's page.
        /// </summary>
        UI_HeroDetail_Logic OpenHeroPage(int heroIdx)
        {
            // Faults the engine host catches do not fail a tap, so the count before and after is
            // compared instead.
            int faults = EngineHost.ExceptionCount;
            G.Click("Whole_Scene/HeroHouseOut");
            G.RunUntil(() => G.Shown<UI_WarriorQueue_Logic>() != null, "the hero house");
            // Frames for the house to finish building before its cards are searched.
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the hero house builds: " + EngineHost.LastException);
            // FirstOrDefault, so a missing hero fails with the message below rather than a bare
            // exception.
            UI_Hero_Element_Logic card = Object.FindObjectsOfType<UI_Hero_Element_Logic>().FirstOrDefault(e => e.gameObject.activeInHierarchy && e.hero != null && e.hero.Idx == heroIdx);
            Assert.True(card != null, "the hero house lists hero " + heroIdx);
            G.Click(card.GetComponent<UI_Hero_Element_View>().frameSprite.gameObject);
            UI_HeroDetail_Logic page = null;
            G.RunUntil(() => (page = G.Shown<UI_HeroDetail_Logic>()) != null, "the hero's page");
            Assert.True(faults == EngineHost.ExceptionCount, "the hero's page opens: " + EngineHost.LastException);
            return page;
        }

        /// <summary>A hero the GM gives (the challenge's third hero) is listed in the hero house.</summary>
        [Fact]
        public void F9_AHeroGivenIsListedInTheHeroHouse()
        {
            NewPlayerInLobby();
            G.Gm("hero 110003005");
            OpenHeroPage(110003005);
        }

        /// <summary>
        /// A hero of the list recruited on its page for its fragments: the recruit screen stamps
        /// the hero's stars without a fault and closes, and the hero house lists the hero as held.
        /// </summary>
        [Fact]
        public void F9_AHeroIsRecruitedForItsFragments()
        {
            NewPlayerInLobby();
            Hero roland = Hero.HeroFetcher.GetHeroCopy(110003005);
            // Exactly the hero's FragmentAmount is given.
            G.Gm("goods " + roland.FragmentIdx + " " + roland.FragmentAmount);
            UI_HeroDetail_Logic page = OpenHeroPage(roland.Idx);
            int faults = EngineHost.ExceptionCount;
            G.Click(page.GetComponent<UI_HeroDetail_View>().BasicPanel.GetComponent<UI_HeroDetail_Basic_View>().RecruitBtn);
            UI_RecruitHero_View recruit = null;
            G.RunUntil(() => (recruit = G.Shown<UI_RecruitHero_View>()) != null, "the recruit screen");
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the recruit screen runs: " + EngineHost.LastException);
            lock (G.State) Assert.NotNull(G.State.HeroByIdx(roland.Idx));
            // Its quit takes a tap once the reveal has shown.
            G.RunUntil(() =>
            {
                // Tapped on every pass until the screen is gone, since a tap before the reveal
                // does nothing.
                if (G.Shown<UI_RecruitHero_View>() == null) return true;
                G.Click(recruit.QuitBtn);
                return false;
            }, "the recruit screen closed");
            G.Click("UI_HeroDetail/QuitBtn");
            // Held on the client too, not only listed.
            G.RunUntil(() => Object.FindObjectsOfType<UI_Hero_Element_Logic>().Any(e => e.gameObject.activeInHierarchy && e.hero != null && e.hero.Idx == roland.Idx && PlayerPrefsBridge.Instance.IndexOfHero(roland.Idx) >= 0), "the hero held in the hero house");
        }

        [Fact]
        public void F9_FoodLevelsAHeroUpFromTheHeroHouse()
        {
            InLobby();
            int heroIdx, exp, level;
            lock (G.State)
            {
                // Heroes[0] of the shared player; the later reads assume it is still the same
                // hero.
                heroIdx = G.State.Heroes[0].Idx;
                exp = G.State.Heroes[0].Exp;
                level = G.State.Heroes[0].Level;
            }
            Item cake = (Item)Goods.GoodsFetcher.GetGoodsCopy(1003);
            G.Gm("goods " + cake.Idx + " 1");
            UI_HeroDetail_Logic page = OpenHeroPage(heroIdx);
            int faults = EngineHost.ExceptionCount;
            G.Click(page.GetComponent<UI_HeroDetail_View>().BasicPanel.GetComponent<UI_HeroDetail_Basic_View>().LvUpBtn);
            UI_HeroLvUp_Logic feeding = null;
            G.RunUntil(() => (feeding = G.Shown<UI_HeroLvUp_Logic>()) != null, "the feeding page");
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the feeding page runs: " + EngineHost.LastException);
            G.Click(feeding.GetComponentsInChildren<UI_Goods_Element>().First(g => g.gameObject.activeInHierarchy && g.GoodsInfo != null && g.GoodsInfo.Idx == cake.Idx).gameObject);
            G.Click(feeding.GetComponent<UI_HeroLvUp_View>().EatBtn);
            // A level-up can leave Exp at its old value, so a change in either counts.
            G.RunUntil(() => { lock (G.State) return G.State.Heroes[0].Exp != exp || G.State.Heroes[0].Level != level; }, "the hero fed on the server");
            G.RunUntil(() => { lock (G.State) return PlayerPrefsBridge.Instance.GetHeroById(heroIdx).Exp == G.State.Heroes[0].Exp; }, "the hero's new experience");
        }

        [Fact]
        public void F9_AHeroWearsAPieceFromItsEquipmentWindow()
        {
            NewPlayerInLobby();
            Equipment sword = ConfigDatabase.Instance.GetList<Equipment>()[0];
            G.Gm("goods " + sword.Idx + " 1");
            int heroIdx;
            lock (G.State) heroIdx = G.State.Heroes[0].Idx;
            UI_HeroDetail_Logic page = OpenHeroPage(heroIdx);
            int faults = EngineHost.ExceptionCount;
            G.Click(page.GetComponent<UI_HeroDetail_View>().HeroEquip.gameObject);
            UI_HeroEquip_View window = null;
            G.RunUntil(() => (window = G.Shown<UI_HeroEquip_View>()) != null, "the equipment window");
            G.Click(window.GetComponentsInChildren<UI_Equip_Element>().First(e => e.gameObject.activeInHierarchy && e.EquipData != null && e.EquipData.Idx == sword.Idx).gameObject);
            UI_HeroEquip_Detail_View detail = null;
            // The piece's own page is the detail view with its button showing that sits in no
            // equipment row.
            G.RunUntil(() => (detail = window.GetComponentsInChildren<UI_HeroEquip_Detail_View>().FirstOrDefault(d => d.FitOrOutBtn.activeInHierarchy && d.GetComponentInParent<UI_Equip_Element>() == null)) != null, "the piece's page");
            G.Click(detail.FitOrOutBtn);
            // A positive entry in EquipmentList counts as a worn piece.
            G.RunUntil(() => { lock (G.State) return G.State.Heroes[0].EquipmentList.Any(eid => eid > 0); }, "the piece worn on the server");
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the equipment window runs: " + EngineHost.LastException);
        }

        /// <summary>
        /// A hero's skill card dragged from its pool into another and back on the hero's page, each
        /// arrangement saved on the server as it ends; a drag while the cards are not being
        /// arranged moves none, nor one let go outside the pools.
        /// </summary>
        [Fact]
        public void F9_ASkillCardIsDraggedIntoAnotherPoolAndBack()
        {
            NewPlayerInLobby();
            int heroIdx;
            int[] pools;
            lock (G.State)
            {
                heroIdx = G.State.Heroes[0].Idx;
                // A copy, so the expected pools stay as they were while the server's array changes
                // under the drags.
                pools = (int[])G.State.Heroes[0].SkillCardPool.Clone();
            }
            UI_HeroDetail_Logic page = OpenHeroPage(heroIdx);
            UI_HeroDetail_Basic_View basic = page.GetComponent<UI_HeroDetail_View>().BasicPanel.GetComponent<UI_HeroDetail_Basic_View>();
            UI_SkillCardGroupManager_View cards = basic.SkillGrounp.GetComponent<UI_SkillCardGroupManager_View>();
            System.Func<Transform, GameObject> free = pool => pool.GetComponentsInChildren<UI_SkillCard_Logic>().First(c => c.State == UI_SkillCard_Logic.CardState.Free).gameObject;
            // The cards are not being arranged yet, so this drag must leave the page's pools equal
            // to the server's.
            G.Drag(free(cards.NormalSkillParent), cards.SuperSkillDropBg.gameObject);
            Assert.Equal(pools, page.HeroSkillPool);

            G.Click(basic.AllpcateCardBtn);
            // Let go outside the pools, a card goes back and the next drag still moves one.
            G.Drag(free(cards.NormalSkillParent), basic.gameObject);
            G.Drag(free(cards.NormalSkillParent), cards.SuperSkillDropBg.gameObject);
            // Ending the arrangement is what saves it, so the server is only checked after this
            // tap.
            G.Click(cards.CancelAllocBtn);
            // In SkillCardPool, index 0 is the normal pool and index 2 the super pool: one card
            // moved from normal to super turns {3, 2, 1} into {2, 2, 2}.
            int[] moved = { pools[0] - 1, pools[1], pools[2] + 1 };
            G.RunUntil(() => { lock (G.State) return G.State.Heroes[0].SkillCardPool.SequenceEqual(moved); }, "the card moved on the server");
            // The first arrangement's replies are answered before the second begins.
            G.Settle();

            G.Click(basic.AllpcateCardBtn);
            G.Drag(free(cards.SuperSkillParent), cards.NormalSkillDropBg.gameObject);
            G.Click(cards.CancelAllocBtn);
            G.RunUntil(() => { lock (G.State) return G.State.Heroes[0].SkillCardPool.SequenceEqual(pools); }, "the card moved back on the server");
        }

        [Fact]
        public void F9_TheHeroPagesDetailNamesTheHerosGrowths()
        {
            NewPlayerInLobby();
            Hero hero;
            lock (G.State) hero = Hero.HeroFetcher.GetHeroCopy(G.State.Heroes[0].Idx);
            UI_HeroDetail_Logic page = OpenHeroPage(hero.Idx);
            UI_HeroDetail_View view = page.GetComponent<UI_HeroDetail_View>();
            G.Click(view.BasicPanel.GetComponent<UI_HeroDetail_Basic_View>().CheckDetailBtn);
            UI_HeroDetail_Detail_View detail = view.DetailPanel.GetComponent<UI_HeroDetail_Detail_View>();
            Assert.True(detail.gameObject.activeInHierarchy, "the detail page shows");
            // Two decimals, so a growth of 1.5 reads "Physical Attack Growth 1.50".
            Assert.Equal("Physical Attack Growth " + hero.PhysicalAtkCoefficient[0].ToString("F2"), detail.PhysicsAtk.text);
            Assert.Equal("Magic Attack Growth " + hero.MagicAtkCoefficient[0].ToString("F2"), detail.MagicAtk.text);
            Assert.Equal("Physical Defense Growth " + hero.PhysicalDefCoefficient[0].ToString("F2"), detail.PhysicsDef.text);
            Assert.Equal("Magic Defense Growth " + hero.MagicDefCoefficient[0].ToString("F2"), detail.MagicDef.text);
            Assert.Equal("HP Growth " + hero.HpCoefficient[0].ToString("F2"), detail.HP.text);
        }

        /// <summary>
        /// A hero stars up twice in a row on its quality-up page: each trial, started, reads "in
        /// progress", and the page opened again shows it; sped up with diamonds, "done"; claimed,
        /// the hero becomes its next star, the row at Idx + 1, and the hero's page comes back for
        /// the next.
        /// </summary>
        [Fact]
        public void F10_AQualityUpTrialTurnsTheHeroIntoItsNextStar()
        {
            NewPlayerInLobby();
            Hero hero;
            lock (G.State) hero = G.State.Heroes[0];
            // Twice the trial's goods count, one lot for each of the two stars.
            G.Gm("goods " + hero.UpQualityGoods1[0] + " " + 2 * hero.UpQualityGoods1[1]);
            UI_HeroDetail_Logic page = OpenHeroPage(hero.Idx);
            // The lambda captures the variable page, not its value: the reassignments to page
            // below make qualityUp tap the hero's page that is open at that moment.
            System.Action qualityUp = () => G.Click(page.GetComponent<UI_HeroDetail_View>().BasicPanel.GetComponent<UI_HeroDetail_Basic_View>().QualityUpBtn);
            for (int star = 1; star <= 2; star++)
            {
                int gold = PlayerPrefsBridge.Instance.Gold;
                qualityUp();
                UI_HeroQualityUp_InfoPage_View info = null;
                G.RunUntil(() => (info = G.Shown<UI_HeroQualityUp_InfoPage_View>()) != null, "the quality-up page");
                G.Click(info.DoTaskBtn);
                G.ConfirmWarning();
                // HeroPos[0] == 0 picks a training of the hero at position 0.
                G.RunUntil(() => { lock (G.State) return G.State.UpHeroBots.Any(b => b.HeroPos[0] == 0); }, "the training on the server");
                // The reply turns the page to the running training.
                G.RunUntil(() => info.TaskPanel.activeInHierarchy && !info.RequirePanel.activeInHierarchy, "the training on the page");
                Assert.Equal(LTLocalization.Get(920610035), info.TaskTips.text);
                // Closed and opened again, the page finds the hero's running training.
                G.Click(info.QuitBtn);
                G.RunUntil(() => (page = G.Shown<UI_HeroDetail_Logic>()) != null, "the hero's page");
                qualityUp();
                G.RunUntil(() => (info = G.Shown<UI_HeroQualityUp_InfoPage_View>()) != null && info.TaskPanel.activeInHierarchy && !info.RequirePanel.activeInHierarchy, "the running training on the page opened again");
                Assert.Equal(gold - hero.UpQualityGold, PlayerPrefsBridge.Instance.Gold);
                // One lot of goods is spent per trial. With UpQualityGoods1[1] = 5, the bag holds
                // 5 after the first star and 0 after the second. The ?? 0 covers the row vanishing
                // once it is used up.
                Assert.Equal((2 - star) * hero.UpQualityGoods1[1], PlayerPrefsBridge.Instance.GetGoodsById(hero.UpQualityGoods1[0])?.Count ?? 0);

                UI_Expedition_QualityUp task = info.TaskPanel.GetComponentInChildren<UI_Expedition_QualityUp>();
                G.Click(task.AddSpeedBtn);
                G.ConfirmWarning();
                G.RunUntil(() => task.CompleteExpeditionTips.activeInHierarchy, "the training's end on the page");
                Assert.Equal(LTLocalization.Get(920610039), info.TaskTips.text);
                G.Click(task.CompleteExpeditionTips);
                // A star up turns the hero into the row at Idx + 1.
                G.RunUntil(() => PlayerPrefsBridge.Instance.GetHeroByPos(0).Idx == hero.Idx + 1, "star " + star);
                Assert.Equal(hero.SpriteQuality + 1, PlayerPrefsBridge.Instance.GetHeroByPos(0).SpriteQuality);
                // Taken from the client after each star, so the next round's gold, goods count and
                // Idx + 1 refer to the star just reached.
                hero = PlayerPrefsBridge.Instance.GetHeroByPos(0);
                G.Click("UI_HeroQualityUp_ResultPage/background");
                G.RunUntil(() => (page = G.Shown<UI_HeroDetail_Logic>()) != null, "the hero's page");
            }
            // The hero house lists the last star.
            G.Click("UI_HeroDetail/QuitBtn");
            G.RunUntil(() => Object.FindObjectsOfType<UI_Hero_Element_Logic>().Any(e => e.gameObject.activeInHierarchy && e.hero != null && e.hero.Idx == hero.Idx), "the last star in the hero house");
        }

        [Fact]
        public void F11_TheSmithyTakesEquipmentApartForItsGoods()
        {
            InLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.Smithy + " 1");
            Equipment sword = ConfigDatabase.Instance.GetList<Equipment>()[0];
            G.Gm("goods " + sword.Idx + " 1");
            int faults = EngineHost.ExceptionCount;
            // A tap on the smithy house (FixedUpdate's raycast hands its name on).
            G.Click("Whole_Scene/SmithyHouse");
            UI_EquipSmithing_Logic smithy = null;
            G.RunUntil(() => (smithy = G.Shown<UI_EquipSmithing_Logic>()) != null, "the smithy");
            string[] smith = { LTLocalization.Get(920510059), LTLocalization.Get(920510060) };
            G.RunUntil(() => smith.Contains(smithy.GetComponent<UI_EquipSmithing_View>().npcTip.text), "the smith's line");
            // The smith's line must be text, not digits alone.
            Assert.DoesNotMatch("^[0-9]+$", smithy.GetComponent<UI_EquipSmithing_View>().npcTip.text);
            Assert.True(faults == EngineHost.ExceptionCount, "the smithy runs: " + EngineHost.LastException);
            G.RunUntil(() => { lock (G.State) return G.State.Log.Any(l => l.Contains("OpenSmithy")); }, "the click log on the server");
            // The ore page hides the type tabs' row; the equipment button brings the pieces back.
            UI_EquipSmithing_View view = smithy.GetComponent<UI_EquipSmithing_View>();
            G.Click(view.GemBtn);
            Assert.True(view.GemPageParent.gameObject.activeInHierarchy && view.TypeTabs.All(t => !t.gameObject.activeInHierarchy), "the ore page, no tabs");
            G.Click(view.EquipBtn);
            Assert.True(view.PageParent.gameObject.activeInHierarchy && view.TypeTabs.All(t => t.gameObject.activeInHierarchy), "the pieces again, under their tabs");
            UI_Equip_Element piece = smithy.GetComponentsInChildren<UI_Equip_Element>().First(e => e.gameObject.activeInHierarchy && e.EquipData != null && e.EquipData.Idx == sword.Idx);
            // The Eid and the crystal count are read before the piece goes, since its row is gone
            // afterwards.
            int eid = piece.EquipData.Eid, crystals = PlayerPrefsBridge.Instance.Crystal;
            G.Click(piece.gameObject);
            UI_HeroEquip_Detail_View detail = null;
            G.RunUntil(() => (detail = G.Shown<UI_HeroEquip_Detail_View>()) != null, "the equipment's page");
            // The page names the piece's gain: its crystals.
            Assert.Equal("+" + sword.UnpackAmount[0], detail.OutCost.text);
            G.Click(detail.FitOrOutBtn);
            G.ConfirmWarning();
            G.RunUntil(() => { lock (G.State) return !G.State.Equipments.Any(e => e.Eid == eid); }, "the equipment taken apart on the server");
            G.RunUntil(() => PlayerPrefsBridge.Instance.Crystal == crystals + sword.UnpackAmount[0], "its crystals");
            // The reply shows what the piece gave.
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the unpacked goods");
            G.Click("UI_RewardTips/QuitBtn");
        }

        /// <summary>
        /// A piece's level-up in the smithy, its page showing the crystals it costs: tapped with
        /// too few it is refused with a tip and nothing changes; with them, the piece goes up a
        /// level for its crystals.
        /// </summary>
        [Fact]
        public void F11_AnEquipmentLevelUpCostsItsCrystalsAndIsRefusedWithoutThem()
        {
            NewPlayerInLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.Smithy + " 1");
            Equipment sword = ConfigDatabase.Instance.GetList<Equipment>()[0];
            G.Gm("goods " + sword.Idx + " 1");
            Equipment held;
            // held is the server state's own entry; its Level is read again under the lock below.
            lock (G.State) held = G.State.Equipments.Single(e => e.Idx == sword.Idx);
            G.Click("Whole_Scene/SmithyHouse");
            UI_EquipSmithing_Logic smithy = null;
            G.RunUntil(() => (smithy = G.Shown<UI_EquipSmithing_Logic>()) != null, "the smithy");
            UI_HeroEquip_Detail_View detail = null;
            G.Click(smithy.GetComponentsInChildren<UI_Equip_Element>().First(e => e.gameObject.activeInHierarchy && e.EquipData != null && e.EquipData.Eid == held.Eid).gameObject);
            G.RunUntil(() => (detail = G.Shown<UI_HeroEquip_Detail_View>()) != null, "the equipment's page");
            // With NeedCrystal = 50 the page reads "-50".
            Assert.Equal("-" + sword.NeedCrystal, detail.LvUpCost.text);
            // This precondition is what makes the first tap a refusal.
            Assert.True(PlayerPrefsBridge.Instance.Crystal < sword.NeedCrystal, "a new player has too few crystals");

            G.NoTip();
            G.Click(detail.LvUpBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(WelbeDex.Classes.Utils.LocalizeUtils.Common_Warning_WanJiaShuJuYiChang)), "the refusal's tip");
            lock (G.State) Assert.Equal(1, held.Level);

            // Single throws unless exactly one item is of type Chip.
            Item crystal = ConfigDatabase.Instance.GetList<Item>().Single(i => i.IType == Item.Type.Chip);
            G.Click(smithy.GetComponent<UI_EquipSmithing_View>().Quit);
            // Exactly the level-up's cost, so the crystals fall to 0 after it.
            G.Gm("goods " + crystal.Idx + " " + sword.NeedCrystal);
            G.Click("Whole_Scene/SmithyHouse");
            G.RunUntil(() => (smithy = G.Shown<UI_EquipSmithing_Logic>()) != null, "the smithy again");
            G.Click(smithy.GetComponentsInChildren<UI_Equip_Element>().First(e => e.gameObject.activeInHierarchy && e.EquipData != null && e.EquipData.Eid == held.Eid).gameObject);
            G.RunUntil(() => (detail = G.Shown<UI_HeroEquip_Detail_View>()) != null, "the equipment's page again");
            G.Click(detail.LvUpBtn);
            G.RunUntil(() => { lock (G.State) return held.Level == 2; }, "the piece a level up on the server");
            lock (G.State) Assert.Equal(0, G.State.Player.Crystal);
            G.RunUntil(() => PlayerPrefsBridge.Instance.Crystal == 0, "the crystals paid");
        }

        [Fact]
        public void F12_TheKitchenCooksADishSpeedsItUpAndServesIt()
        {
            InLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.Kitchen + " 1");
            // Materials for every common compound food, so whichever recipe is listed first can be
            // cooked. A material of {id, 3} with KitchenFoodAmount 5 gives 15.
            foreach (Item food in ConfigDatabase.Instance.GetList<Item>().Where(i => i.IsCompound && i.IType == Item.Type.COMMON))
            {
                foreach (int[] material in new[] { food.CompoundMaterial1, food.CompoundMaterial2, food.CompoundMaterial3 })
                {
                    // Unused material slots are null or have an id of 0.
                    if (material != null && material[0] > 0) G.Gm("goods " + material[0] + " " + material[1] * GameSetting.Instance.KitchenFoodAmount);
                }
            }
            G.Click("UI_Main/Kitchen");
            UI_KitchenNew_Logic kitchen = null;
            G.RunUntil(() => (kitchen = G.Shown<UI_KitchenNew_Logic>()) != null, "the kitchen");
            string[] cook = { LTLocalization.Get(920620026), LTLocalization.Get(920620009), LTLocalization.Get(920620044) };
            G.RunUntil(() => cook.Contains(kitchen.GetComponent<UI_KitchenNew_View>().npcTip.text), "the cook's line");
            Assert.DoesNotMatch("^[0-9]+$", kitchen.GetComponent<UI_KitchenNew_View>().npcTip.text);
            int slots;
            lock (G.State) slots = G.State.KitchenSlots;
            // One station view per slot the server holds.
            Assert.Equal(slots, kitchen.KitchensList.Count);
            UI_KitchenNew_Temp_View station = kitchen.KitchensList[0].GetComponent<UI_KitchenNew_Temp_View>();
            Assert.True(station.AddFoodBtn.activeSelf, "an idle station offers to cook");
            G.Click(station.AddFoodBtn);
            UI_KitchenNew_CookTemp_Logic dish = null;
            G.RunUntil(() => (dish = kitchen.GetComponentsInChildren<UI_KitchenNew_CookTemp_Logic>().FirstOrDefault(d => d.gameObject.activeInHierarchy)) != null, "the recipes");
            G.Click(dish.gameObject);
            int gold = PlayerPrefsBridge.Instance.Gold;
            // Read before cooking starts: 100 CompoundGold times a count of 5 costs 500 gold.
            int count = kitchen.CookFoodView.KitchenFoodNum;
            G.Click(kitchen.GetComponent<UI_KitchenNew_View>().BeginBtn);
            G.RunUntil(() => { lock (G.State) return G.State.KitchenBots[0].GoodsIdx == dish.Goods.Idx; }, "the dish cooking on the server");
            G.RunUntil(() => PlayerPrefsBridge.Instance.Gold == gold - dish.Goods.CompoundGold * count, "the cooking paid");

            // Sped up for the diamonds the station shows, then served into the bag.
            UI_KitchenNew_Temp_Logic cooking = kitchen.KitchensList[0];
            G.RunUntil(() => station.WaitFoodBtn.activeInHierarchy, "the cooking station");
            // ShortCost is read before the tap, as the station shows it.
            int diamonds = PlayerPrefsBridge.Instance.TotalDiamond, price = cooking.ShortCost;
            G.Click(station.WaitFoodBtn);
            G.ConfirmWarning();
            // An EndTime at or before now means the dish is done.
            G.RunUntil(() => { lock (G.State) return G.State.KitchenBots[0].EndTime <= PlayerState.Now; }, "the dish done on the server");
            G.RunUntil(() => PlayerPrefsBridge.Instance.TotalDiamond < diamonds, "the speed-up paid");
            // The test lets the charge fall short of the price read before the tap by up to
            // ShortenTimeGold, never exceed it.
            Assert.InRange(diamonds - PlayerPrefsBridge.Instance.TotalDiamond, price - dish.Goods.ShortenTimeGold, price);
            G.RunUntil(() => station.GetFoodBtn.activeInHierarchy, "the dish to take");
            Goods served = PlayerPrefsBridge.Instance.GetGoodsById(dish.Goods.Idx);
            int held = served == null ? 0 : served.Count;
            GameObject plate = kitchen.GetComponent<UI_KitchenNew_View>().RewardNode;
            Assert.False(plate.activeInHierarchy, "no dish served yet");
            G.Click(station.GetFoodBtn);
            // The whole count cooked reaches the bag.
            G.RunUntil(() => (served = PlayerPrefsBridge.Instance.GetGoodsById(dish.Goods.Idx)) != null && served.Count == held + count, "the dish in the bag");
            // A GoodsIdx of 0 marks the station free again.
            lock (G.State) Assert.Equal(0, G.State.KitchenBots[0].GoodsIdx);
            G.RunUntil(() => plate.activeInHierarchy, "the served dish on its plate");
        }

        /// <summary>
        /// A dish's material on the cook page: a tap shows where it is found, and that source's
        /// button leads there: the world map, the chapter that drops it marked with it.
        /// </summary>
        [Fact]
        public void F12_ACookPagesMaterialShowsWhereItIsFoundAndLeadsThere()
        {
            NewPlayerInLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.Kitchen + " 1");
            G.Click("UI_Main/Kitchen");
            UI_KitchenNew_Logic kitchen = null;
            G.RunUntil(() => (kitchen = G.Shown<UI_KitchenNew_Logic>()) != null, "the kitchen");
            G.Click(kitchen.KitchensList[0].GetComponent<UI_KitchenNew_Temp_View>().AddFoodBtn);
            UI_KitchenNew_CookTemp_Logic dish = null;
            G.RunUntil(() => (dish = kitchen.GetComponentsInChildren<UI_KitchenNew_CookTemp_Logic>().FirstOrDefault(d => d.gameObject.activeInHierarchy)) != null, "the recipes");
            G.Click(dish.gameObject);
            Item material = (Item)Goods.GoodsFetcher.GetGoodsCopy(dish.Goods.CompoundMaterial1[0]);
            // The material's row is the child named with its Idx.
            G.Click(kitchen.CookFoodView.GetComponent<UI_KitchenNew_CookFood_View>().FoodMatParent.transform.Find(material.Idx.ToString()).gameObject);
            UI_GetTips_View tips = G.Opened<UI_GetTips_View>("the material's sources");
            Assert.Equal(material.SubClassPath, tips.GuideBtnList[0].Destination[0].text);
            G.Click(tips.GuideBtnList[0].Parent[0].gameObject);
            G.RunUntil(() => G.App is WorldApp, "the world map", 20);
            // AcquirePath[0] is the level index whose marker is awaited.
            G.RunUntil(() => Object.FindObjectsOfType<LevelInfo>().Any(l => l.LevelIdx == material.AcquirePath[0] && l.LevelUI != null && l.LevelUI.GetComponent<UI_LevelUI_View>().MaterialTips.activeInHierarchy), "the chapter that drops it, marked");
        }

        [Fact]
        public void F13_ABuildingUpgradeIsPaidThenSpedUpWithDiamonds()
        {
            NewPlayerInLobby();
            G.Gm("goods " + (int)GameApp.LobbyFunction.Building + " 1");
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Building).gameObject);
            UI_BuildingDevelop_View view = null;
            G.RunUntil(() => (view = G.Shown<UI_BuildingDevelop_View>()) != null, "the building screen");
            Building tree = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.WorldTree);
            int gold = PlayerPrefsBridge.Instance.Gold;
            G.Click(view.WorldTree.ParentNode);
            G.RunUntil(() => view.BuildingDetailWnd.activeInHierarchy, "the building's page");
            G.Click(view.LvUpBtn);
            G.RunUntil(() => { lock (G.State) return G.State.BuildingOf(Building.Type.WorldTree).EndTime > 0; }, "the upgrade on the server");
            G.RunUntil(() => PlayerPrefsBridge.Instance.Gold == gold - tree.UpLevelGold, "the upgrade paid");

            PlayerPrefsBridge model = PlayerPrefsBridge.Instance;
            int diamonds = model.TotalDiamond;
            G.Click(view.AccelerateLvUpBtn);
            // Read right after the tap, before the warning shows, so the price text awaited below
            // is worked from the same time left.
            long left = model.GetBuilding(Building.Type.WorldTree).EndTime - GameClient.ServerTime;
            // Worked price for the wait below: left is in milliseconds and ShortBuildingCost[0] in
            // seconds, hence the 1000. With 125000 ms left and ShortBuildingCost {60, 2}, 125000 /
            // 60000 = 2 by long division, 2 * 2 = 4, plus 1 gives 5 diamonds. The + 1 keeps a part
            // step from costing nothing.
            int price = (int)(left / (GameSetting.Instance.ShortBuildingCost[0] * 1000) * GameSetting.Instance.ShortBuildingCost[1] + 1);
            G.RunUntil(() => G.Warning != null && G.Texts(G.Warning.gameObject).Contains(LTLocalization.Get(928010042, price)), "the speed-up's price " + price);
            G.ConfirmWarning();
            G.RunUntil(() => model.GetBuilding(Building.Type.WorldTree).Level == tree.Level + 1, "the next level");
            // The reply refreshes the building's page to its new level.
            string level = LTLocalization.Get(920430012, "B5F029", (tree.Level + 1).ToString(), tree.MaxLevel.ToString());
            G.RunUntil(() => view.LevelInfo.text == level, "the page at " + level);
            Assert.Equal(diamonds - price, model.TotalDiamond);
            lock (G.State) Assert.Equal(diamonds - price, G.State.Player.TotalDiamond);
        }

        [Fact]
        public void F14_StorageListsTheBagWithoutFood()
        {
            InLobby();
            G.Gm("goods 1004 2");
            G.Gm("goods 1003 1");
            G.Click("UI_Main/storage");
            UI_Storage_Logic storage = null;
            G.RunUntil(() => (storage = G.Shown<UI_Storage_Logic>()) != null, "the storage");
            Assert.Contains(Goods.GoodsFetcher.GetGoodsCopy(1004).Name, G.Texts(storage.gameObject));
            Assert.DoesNotContain(Goods.GoodsFetcher.GetGoodsCopy(1003).Name, G.Texts(storage.gameObject));
        }
    
        [Fact]
        public void B9_OnlyAGmHasTheCommandTabAndItsGoldCommandPays()
        {
            NewPlayerInLobby();
            G.Click("UI_Main/Chat");
            G.RunUntil(() => G.Find(GUIBridge.UI_GuildChat) != null, "the chat window");
            UI_GuildChat_View chat = G.Find(GUIBridge.UI_GuildChat).GetComponent<UI_GuildChat_View>();
            // This player is no GM; the G.Gm calls below still apply.
            Assert.False(chat.CommandTag.gameObject.activeSelf, "only a GM has the command tab");
            G.Click(chat.QuitBtn);

            int gold = PlayerPrefsBridge.Instance.Gold;
            G.Gm("gold 500");
            Assert.Equal(gold + 500, PlayerPrefsBridge.Instance.Gold);
            Assert.Equal((gold + 500).ToString(), G.Label("UI_Top/GoldNum"));
            // The command list's last entry carries the new total, not the amount asked: 1200 gold
            // plus 500 is logged as "gold 1700".
            Assert.Equal("gold " + (gold + 500), AppBridge.Instance.ChatUIBridge.CommandList.Last().Context);

            G.Gm("notice Server restarts soon");
            G.RunUntil(() => Object.FindObjectsOfType<UI_RollNotification_Logic>().Any(n => G.Texts(n.gameObject).Contains("Server restarts soon")), "the roll notice");
        }

        [Fact]
        public void F15_TheHeirloomScreenShowsOwnedHeirlooms()
        {
            InLobby();
            Heirloom banner = ConfigDatabase.Instance.GetList<Heirloom>()[0];
            G.Gm("goods " + banner.Idx + " 1");
            Assert.NotNull(PlayerPrefsBridge.Instance.GetHeirloomById(banner.Idx));
            G.Click("UI_Main/Heirloom");
            UI_Heirloom_View view = null;
            G.RunUntil(() => (view = G.Shown<UI_Heirloom_View>()) != null, "the heirloom screen");
            G.RunUntil(() => { lock (G.State) return G.State.Log.Any(l => l.Contains("OpenHeirloom")); }, "the click log on the server");
            Assert.Contains(view.GetComponentsInChildren<UI_HeirloomElement_Logic>(), e => e.gameObject.activeInHierarchy && e.heirloom != null && e.heirloom.Idx == banner.Idx);
        }

        [Fact]
        public void F16_MailCountShowsAndReceivingTakesItsRewards()
        {
            NewPlayerInLobby();
            G.Gm("mail Welcome");
            UI_Main_LobbyIcon_View mail = Icon(UI_Main_LobbyIcon_View.IconType.Mail);
            // One mail sent, so the icon counts "1".
            G.RunUntil(() => mail.Label.gameObject.activeSelf && mail.Label.text == "1", "the mail count on the icon");
            int gold = PlayerPrefsBridge.Instance.Gold;
            UI_Mail_View view;
            UI_Mail_Detail detail = OpenOnlyMail(out view);
            G.Click(detail.ReceiveBtn);
            G.RunUntil(() => { lock (G.State) return G.State.Mails.Count == 0; }, "the mail taken on the server");
            Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(ConfigDatabase.Instance.GetList<Chest>()[0].Idx);
            // The test expects the gold to grow by the summed amounts of id 1001 among the first
            // Chest row's loots.
            int loot = chest.Loots.Where(l => l.Idx == 1001).Sum(l => l.Amount);
            G.RunUntil(() => PlayerPrefsBridge.Instance.Gold == gold + loot, "the mail's gold");
            // From a mail's page the first back returns to the list and the second to the lobby,
            // unlike the single back from the list.
            G.Click(view.BackBtn);
            G.Click(view.BackBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby again");
            Assert.False(mail.Label.gameObject.activeSelf, "no mail left to count");
        }

        [Fact]
        public void F16_AnExpiredMailIsDroppedWithoutAsking()
        {
            NewPlayerInLobby();
            G.Gm("mail Old news");
            // LifeTime set 1000 before PlayerState.Now makes the mail expired.
            lock (G.State) G.State.Mails[0].LifeTime = PlayerState.Now - 1000;
            SignInAgain();
            UI_Mail_View view;
            UI_Mail_Detail detail = OpenOnlyMail(out view);
            G.NoTip();
            G.Click(detail.ReceiveBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928010044)), "the expired mail tip");
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
            // An expired mail is not counted as new.
            Assert.Equal(0, CommonMailApp.Instance.NewMailNumber);
            // The server still holds the mail; dropping it sends nothing.
            lock (G.State) Assert.Single(G.State.Mails);
        }

        [Fact]
        public void F16_TheMailListClosesWithOneBack()
        {
            InLobby();
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Mail).gameObject);
            UI_Mail_View view = null;
            G.RunUntil(() => (view = G.Shown<UI_Mail_View>()) != null, "the mail screen");
            G.Click(view.BackBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the mail");
        }

        /// <summary>The mail icon's screen, then a tap on its one mail: that mail's page.</summary>
        UI_Mail_Detail OpenOnlyMail(out UI_Mail_View view)
        {
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Mail).gameObject);
            UI_Mail_View shown = null;
            G.RunUntil(() => (shown = G.Shown<UI_Mail_View>()) != null, "the mail screen");
            view = shown;
            G.Click(view.GetComponentsInChildren<UI_Mail_Detail>().First(d => d.name.StartsWith("mail_")).gameObject);
            // The page of the tapped mail is the active one among Details.
            return view.Details.First(d => d.gameObject.activeInHierarchy);
        }

        /// <summary>The lobby's friends icon tapped: the friends screen, its first replies in.</summary>
        UI_PlayerFriend_View OpenFriends()
        {
            G.Click("UI_Main/Friend");
            UI_PlayerFriend_View friends = null;
            G.RunUntil(() => (friends = G.Shown<UI_PlayerFriend_View>()) != null, "the friends screen");
            G.Settle();
            return friends;
        }

        [Fact]
        public void F17_AFriendSearchForAnUnknownNameShowsTheHint()
        {
            InLobby();
            UI_PlayerFriend_View friends = OpenFriends();
            // Tag[2] is the search tab.
            G.Click(friends.Tag[2]);
            Assert.False(friends.S_NoSuchPlayer.activeInHierarchy, "no search answered yet");
            G.Type(friends.SearchInput, "Stranger");
            G.Click(friends.SearchBtn);
            // No player has that name: a search finds nobody (FindFriends answers an empty list).
            G.RunUntil(() => friends.S_NoSuchPlayer.activeInHierarchy, "the no-such-player hint");
        }

        [Fact]
        public void F17_WithNoFriendTheBulkGiftButtonsTakeNoTap()
        {
            NewPlayerInLobby();
            UI_PlayerFriend_View friends = OpenFriends();
            // A player no other test has played has no friend: both buttons are off, no gift
            // line comes.
            string line = friends.GetGiftState.text;
            G.Click(friends.F_SendALL);
            G.Click(friends.F_ReciveALL);
            G.Settle();
            Assert.Equal(line, friends.GetGiftState.text);
            Assert.NotEqual(LTLocalization.Get(920660034, 0), line);
        }

        [Fact]
        public void F17_SearchingOneselfIsRefusedBeforeSending()
        {
            InLobby();
            UI_PlayerFriend_View friends = OpenFriends();
            G.NoTip();
            G.Click(friends.Tag[2]);
            // Searching for one's own name is refused before anything is sent.
            G.Type(friends.SearchInput, PlayerPrefsBridge.Instance.PlayerName);
            G.Click(friends.SearchBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(930040012)), "the tip");
            Assert.Equal(0, NetworkApp.Instance.SentProtocolCode);
        }
    }
}
