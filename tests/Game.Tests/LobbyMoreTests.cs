// Tests of the lobby features F18-F34 and the newbie guide overlay (B11),
// and the rules they rest on.
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using Xunit;

namespace Game.Tests
{
    [Collection(GameCollection.Name)]
    public class LobbyMoreTests
    {
        readonly GameHarness G;

        public LobbyMoreTests(GameHarness g)
        {
            G = g;
        }

        static ConfigDatabase Data
        {
            get { return ConfigDatabase.Instance; }
        }

        UI_Main_View Main
        {
            get { return G.Find("UI_Main").GetComponent<UI_Main_View>(); }
        }

        /// <summary>The lobby icon of this kind (UI_Main_View.Icons, one per kind).</summary>
        GameObject Icon(UI_Main_LobbyIcon_View.IconType type)
        {
            return Main.Icons.First(i => i.Type == type).gameObject;
        }

        // ------------------------------------------------------------ F18 chat

        UI_GuildChat_View OpenChat()
        {
            G.InLobby();
            G.Click("UI_Main/Chat");
            UI_GuildChat_View chat = G.Opened<UI_GuildChat_View>("the chat window");
            Assert.Null(G.Find("UI_Main"));
            // The chat opens on the channel used last: the world page chosen.
            G.Click(chat.WorldChatTag.NotChooseState.activeInHierarchy ? chat.WorldChatTag.NotChooseState : chat.WorldChatTag.ChooseState);
            return chat;
        }

        static void Send(GameHarness g, UI_GuildChat_View chat, string text)
        {
            g.Type(chat.ChatContent, text);
            g.Click(chat.SendContentBtn);
        }

        [Fact]
        public void F18_ChatOpensFromTheLobbyAndItsLastLineShowsThereAfterClosing()
        {
            UI_GuildChat_View chat = OpenChat();
            string line = "hi from " + G.NewAccount();
            Send(G, chat, line);
            Assert.Contains(G.Texts(chat.gameObject), t => t.Contains(line));
            G.Click(chat.QuitBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the chat");
            Assert.Contains(line, G.Label("UI_Main/ChatLabel"));
            Assert.Contains(PlayerPrefsBridge.Instance.PlayerName, G.Label("UI_Main/ChatLabel"));
        }

        [Fact]
        public void F18_LinksAreMaskedOnTheScreenButSentAsTyped()
        {
            UI_GuildChat_View chat = OpenChat();
            string line = "see http://example.com " + G.NewAccount();
            Send(G, chat, line);
            Assert.Contains("***************", G.Texts(chat.gameObject));
            Assert.DoesNotContain(G.Texts(chat.gameObject), t => t.Contains("http"));
            G.RunUntil(() => { lock (G.State) return G.State.WorldChat.Any(l => l[1] == line); }, "the raw line on the server");
            G.Click(chat.QuitBtn);
        }

        [Fact]
        public void F18_AChannelKeepsItsLastFiftyLines()
        {
            UI_GuildChat_View chat = OpenChat();
            string tag = G.NewAccount();
            for (int i = 0; i < 51; i++) Send(G, chat, tag + " " + i);
            List<ChatUIBridge.ChatInfo> lines = AppBridge.Instance.ChatUIBridge.WorldChatList;
            Assert.Equal(50, lines.Count);
            Assert.Equal(tag + " 1", lines[0].Context);
            Assert.Equal(tag + " 50", lines[49].Context);
            G.Click(chat.QuitBtn);
        }

        [Fact]
        public void F18_ABlankLineIsNotSent()
        {
            UI_GuildChat_View chat = OpenChat();
            int lines;
            lock (G.State) lines = G.State.WorldChat.Count;
            G.NoTip();
            Send(G, chat, "");
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928010063)), "the empty-line tip");
            G.Settle();
            lock (G.State) Assert.Equal(lines, G.State.WorldChat.Count);
            G.Click(chat.QuitBtn);
        }

        // ------------------------------------------------------------ F29 daily sign-in

        /// <summary>
        /// The daily sign-in opened from its lobby icon on a new day (the server's last sign-in
        /// moved back; passed: the days signed before).
        /// </summary>
        UI_DailySignin_View OpenSignIn(int passed)
        {
            G.InLobby();
            lock (G.State)
            {
                G.State.SignDay = -1;
                G.State.SignPassed = passed;
                G.State.SignRewardState = 0;
            }
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Activity));
            UI_DailySignin_View view = G.Opened<UI_DailySignin_View>("the daily sign-in");
            G.Settle();
            Assert.False(view.Quit.activeInHierarchy);
            return view;
        }

        [Fact]
        public void F29_ATapOnTheSignInSignsTodayAndGivesTheDaysChest()
        {
            UI_DailySignin_View view = OpenSignIn(0);
            Assert.Equal(LTLocalization.Get(920360041), view.WordTitle.text);
            int gold = PlayerPrefsBridge.Instance.Gold;
            G.Click(view.BlackBtn);
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the day's reward");
            lock (G.State)
            {
                Assert.Equal(GameServer.PlayerState.Today, G.State.SignDay);
                Assert.Equal(1, G.State.SignPassed);
                Assert.Equal(G.State.Player.Gold, PlayerPrefsBridge.Instance.Gold);
            }
            Assert.True(PlayerPrefsBridge.Instance.Gold > gold);
            Assert.True(PlayerPrefsBridge.Instance.Signed);
            G.Click("UI_RewardTips/QuitBtn");
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby once signed");
        }

        [Fact]
        public void F29_TheFirstCumulativeChestOpensOnItsDay()
        {
            UI_DailySignin_View view = OpenSignIn(6);
            G.Click(view.BlackBtn);
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the day's reward");
            G.Click("UI_RewardTips/QuitBtn");
            // Seven days signed: the first chest waits, so the window stays without its quit.
            Assert.NotNull(G.Shown<UI_DailySignin_View>());
            Assert.False(view.Quit.activeInHierarchy);
            G.Click(view.BlackBtn);
            G.RunUntil(() => { lock (G.State) return G.State.SignRewardState == 1; }, "the first chest claimed on the server");
            G.RunUntil(() => G.Shown<UI_ChestRewardNew_Logic>() != null, "the chest");
            G.RunUntil(() => G.Shown<UI_DailySignin_View>() == null, "the sign-in closed with no chest left");
        }

        // ------------------------------------------------------------ F32 online time chest

        [Fact]
        public void F32_TheTimeChestGivesItsChestOnceItsTimeHasCome()
        {
            G.InLobby();
            lock (G.State) G.State.Player.NextOnlineChestTime = GameServer.PlayerState.Now - 1000;
            G.Relaunch();
            G.InLobby();
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.TimeChest));
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the chest's reward");
            long next;
            lock (G.State) next = G.State.Player.NextOnlineChestTime;
            Assert.True(next > GameServer.PlayerState.Now);
            Assert.Equal(next, PlayerPrefsBridge.Instance.NextChestTime);
            G.Click("UI_RewardTips/QuitBtn");
            // The icon counts the wait down as minutes:seconds, which the whole wait fits in.
            G.Step(3);
            string[] left = Icon(UI_Main_LobbyIcon_View.IconType.TimeChest).GetComponent<UI_Main_LobbyIcon_View>().Label.text.Split(':');
            Assert.Equal(2, left.Length);
            Assert.InRange(int.Parse(left[0]) * 60 + int.Parse(left[1]), (next - GameClient.ServerTime) / 1000 - 2, (next - GameClient.ServerTime) / 1000 + 2);

            // Not yet time: a tip instead of a chest.
            G.NoTip();
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.TimeChest));
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920640033)), "the wait tip");
            G.Settle();
            Assert.Null(G.Find("UI_RewardTips"));
        }

        // ------------------------------------------------------------ F34 external links

        [Fact]
        public void F34_TheTwitterAndSurveyButtonsOpenTheirPagesAndAreLogged()
        {
            G.InLobby();
            G.Click("UI_Main/Twitter");
            Assert.Equal(GameSetting.Instance.TwitterURL, EngineHost.OpenedUrls.Last());
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Questionnaire));
            Assert.Equal(GameSetting.Instance.QuestionURL, EngineHost.OpenedUrls.Last());
            G.RunUntil(() => { lock (G.State) return G.State.Log.Any(l => l.Contains("ClickURLTwitter")) && G.State.Log.Any(l => l.Contains("ClickQuestionnaire")); }, "both clicks logged");
        }

        [Fact]
        public void F34_AnUnsetSurveyOpensNothingButIsLogged()
        {
            G.InLobby();
            string url = GameSetting.Instance.QuestionURL;
            GameSetting.Instance.QuestionURL = null;
            try
            {
                int opened = EngineHost.OpenedUrls.Count;
                int logged;
                lock (G.State) logged = G.State.Log.Count(l => l.Contains("ClickQuestionnaire"));
                G.Click(Icon(UI_Main_LobbyIcon_View.IconType.Questionnaire));
                G.RunUntil(() => { lock (G.State) return G.State.Log.Count(l => l.Contains("ClickQuestionnaire")) > logged; }, "the click logged");
                Assert.Equal(opened, EngineHost.OpenedUrls.Count);
            }
            finally
            {
                GameSetting.Instance.QuestionURL = url;
            }
        }

        // ------------------------------------------------------------ F31 activities list

        UI_ActivitiesList_View OpenActivities()
        {
            G.InLobby();
            // The list is built from the news as loaded when it opens; they load after sign-in.
            G.RunUntil(() => AppBridge.Instance.ADBridge.NewInfo != null, "the news");
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.ActivityList));
            return G.Opened<UI_ActivitiesList_View>("the activities list");
        }

        [Fact]
        public void F31_TheActivitiesListShowsTheNewsAndOpensAnEntry()
        {
            ADBridge.ADInfo news = G.Web.News[0];
            UI_ActivitiesList_View list = OpenActivities();
            Assert.Contains(news.name, G.Texts(list.gameObject));
            Assert.Contains(news.time, G.Texts(list.gameObject));
            Assert.DoesNotContain(news.content, G.Texts(list.gameObject));

            G.Click(list.ActivitiesParent.GetComponentInChildren<UI_ActivitiesElement_View>().BgTexture.gameObject);
            Assert.True(list.ContentParent.activeInHierarchy);
            Assert.Contains(news.content, G.Texts(list.ContentParent));
            Assert.False(list.ActivitiesParent.gameObject.activeInHierarchy);

            // The first close goes back to the list, the second to the lobby.
            G.Click(list.Quit);
            Assert.True(list.ActivitiesParent.gameObject.activeInHierarchy);
            G.Click(list.Quit);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the list");
        }

        [Fact]
        public void F31_TheListsMarkOpensItAtTheNextEntryThatDay()
        {
            UI_ActivitiesList_View list = OpenActivities();
            Assert.False(list.IsShowSprit.activeSelf);
            G.Click(list.ChooseSprit);
            Assert.True(list.IsShowSprit.activeSelf);
            G.Click(list.Quit);

            string account;
            lock (G.State) account = G.State.Account;
            G.Relaunch();
            G.SignIn(account);
            G.RunUntil(() => G.Lobby != null, "the lobby", 20);
            list = G.Opened<UI_ActivitiesList_View>("the list on entry");
            Assert.True(list.IsShowSprit.activeSelf);
            G.Click(list.ChooseSprit);
            Assert.Equal(PlayerPrefsBridge.ShowActivity.Always, PlayerPrefsBridge.Instance.ShowActivityState);
            G.Click(list.Quit);
        }

        // ------------------------------------------------------------ F28 daily and guide tasks

        /// <summary>The task screen from its lobby icon, run without a fault, and the row of task idx on it.</summary>
        UI_DailyTaskView_Task_View OpenTasks(int idx, out UI_DailyTask_View view)
        {
            int faults = EngineHost.ExceptionCount;
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask));
            view = G.Opened<UI_DailyTask_View>("the task screen");
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the task screen runs: " + EngineHost.LastException);
            return view.DailyTaskParent.GetComponentsInChildren<UI_DailyTaskView_Task_View>().Single(r => r.name == idx.ToString());
        }

        [Fact]
        public void F28_AFinishedGuideTaskIsClaimedFromTheTaskScreen()
        {
            G.InLobby();
            WelbeDex.Classes.DataDesc.Serialize.Task task = Data.GetList<WelbeDex.Classes.DataDesc.Serialize.Task>()
                .First(t => t.Type == WelbeDex.Classes.DataDesc.Serialize.Task.TaskType.Guide);
            lock (G.State) G.State.GuideTasks[task.Idx] = task.Objective1;
            UI_DailyTask_View view;
            UI_DailyTaskView_Task_View row = OpenTasks(task.Idx, out view);
            Assert.Contains(task.Name, G.Texts(row.gameObject));
            // The row shows its reward chest's goods.
            Assert.Contains(row.RewardsParent.GetComponentsInChildren<UI_Goods_Element>(), e => e.gameObject.activeInHierarchy);
            int gold = PlayerPrefsBridge.Instance.Gold;
            G.Click(row.ReciveBtnListener);
            G.RunUntil(() => G.Find("UI_RewardTips") != null, "the task's reward");
            lock (G.State) Assert.False(G.State.GuideTasks.ContainsKey(task.Idx));
            Assert.True(row.CompletedIcon.activeInHierarchy);
            Assert.False(row.ReciveBtnListener.activeInHierarchy);
            Assert.True(PlayerPrefsBridge.Instance.Gold > gold);
            G.Click("UI_RewardTips/QuitBtn");
            G.Click(view.Quit);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the tasks");
        }

        /// <summary>A guide task's Go shows its guide's hint, and a tap on the hint goes where it points.</summary>
        [Fact]
        public void F28_AGuideTasksGoShowsItsHintWhoseTapGoesThere()
        {
            G.InLobby();
            WelbeDex.Classes.DataDesc.Serialize.Task task = Data.GetList<WelbeDex.Classes.DataDesc.Serialize.Task>()
                .First(t => t.Type == WelbeDex.Classes.DataDesc.Serialize.Task.TaskType.Guide && t.Goto == "Mission");
            Guide hint = Data.GetList<Guide>().Single(g => g.Idx == task.GuideIdx);
            lock (G.State) G.State.GuideTasks[task.Idx] = 0;
            UI_DailyTask_View view;
            UI_DailyTaskView_Task_View row = OpenTasks(task.Idx, out view);
            G.Click(row.GotoBtnListener);
            UI_NewbieGuide_View overlay = null;
            G.RunUntil(() => (overlay = G.Shown<UI_NewbieGuide_View>()) != null && overlay.Talk.text == hint.Dialogue, "the guide's hint");
            G.Click(overlay.Target);
            G.RunUntil(() => G.App is WorldApp, "the world map", 20);
        }

        /// <summary>The player's main chapter set on the server and signed in again (the sign-in syncs it).</summary>
        void AtChapter(int chapter)
        {
            G.InLobby();
            lock (G.State) G.State.Player.MainChapterIdx = chapter;
            G.Relaunch();
            G.InLobby();
        }

        [Fact]
        public void F28_TheDailyTabOpensAtItsChapterAndADailyTasksGoLeadsToItsPlace()
        {
            WelbeDex.Classes.DataDesc.Serialize.Task task = Data.GetList<WelbeDex.Classes.DataDesc.Serialize.Task>()
                .First(t => t.Type == WelbeDex.Classes.DataDesc.Serialize.Task.TaskType.Day && t.Goto == "BuyGold");
            int unlock = GameSetting.Instance.EverydayTaskUnlock;
            try
            {
                AtChapter(unlock - 1);
                G.Click(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask));
                UI_DailyTask_View view = G.Opened<UI_DailyTask_View>("the task screen");
                Assert.False(view.TaskTag[1].gameObject.activeInHierarchy);
                G.Click(view.Quit);

                AtChapter(unlock);
                lock (G.State) G.State.DailyTasks[task.Idx] = 0;
                G.Click(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask));
                view = G.Opened<UI_DailyTask_View>("the task screen");
                G.Click(view.TaskTag[1].gameObject);
                UI_DailyTaskView_Task_View row = view.DailyTaskParent.GetComponentsInChildren<UI_DailyTaskView_Task_View>().Single(r => r.name == task.Idx.ToString());
                Assert.Contains(task.Name, G.Texts(row.gameObject));
                G.Click(row.GotoBtnListener);
                G.Opened<UI_BuyGold_View>("the gold machine");
                Assert.Null(G.Shown<UI_DailyTask_View>());
            }
            finally
            {
                lock (G.State) G.State.Player.MainChapterIdx = Data.GetList<Chapters>()[0].Idx;
            }
        }

        // ------------------------------------------------------------ F19-F23 houses behind a heirloom

        /// <summary>The house's heirloom handed out with the game's own GM command (B9), as a find would.</summary>
        void Unlock(GameApp.LobbyFunction function)
        {
            G.InLobby();
            if (GameApp.JudgeFunctionUnlock(function)) return;
            G.Gm("goods " + (int)function + " 1");
            G.RunUntil(() => GameApp.JudgeFunctionUnlock(function), "the heirloom of " + function);
        }

        // A house opens from its lobby icon as from the house itself (G.Click presses the pointer
        // at a house's screen point, for GameApp.FixedUpdate's physics ray).

        /// <summary>The player out of any guild, free to found one, signed in again.</summary>
        void OutOfGuild()
        {
            G.InLobby();
            lock (G.State)
            {
                G.State.Guild = null;
                G.State.Player.GuildName = string.Empty;
                G.State.Player.NextApplyGuildTime = 0;
            }
            G.Relaunch();
        }

        [Fact]
        public void F19_TheGuildHouseOpensTheJoinScreenForAPlayerWithoutAGuild()
        {
            OutOfGuild();
            Unlock(GameApp.LobbyFunction.Guild);
            G.Click("Whole_Scene/UnionHouse");
            UI_GuildJoin_View join = G.Opened<UI_GuildJoin_View>("the guild join screen");
            Assert.Null(G.Find("UI_Main"));
            // A new player's world tree is below the founding level: the requirement shows in red.
            Assert.Equal(LTLocalization.Get(920370051, "[FF5353]Lv." + GameSetting.Instance.CreateGuildLevel + "[-]"), join.TreeLevel.text);
            G.NoTip();
            G.Click(join.CreateUnionBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920370003)), "the founding level tip");
            Assert.Null(G.Shown<UI_GuildCreate_View>());
            G.Click(join.Quit);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the guild");
        }

        /// <summary>
        /// Founds a guild through the guild house (join screen, create, banner, name), the world
        /// tree raised to the founding level on the server for it, and returns its hall.
        /// </summary>
        UI_GuildHall_View Found(string name)
        {
            Unlock(GameApp.LobbyFunction.Guild);
            int[] charter = GameSetting.Instance.CreateGuildItem;
            G.Gm("goods " + charter[0] + " " + charter[1]);
            G.RunUntil(() => Held(charter[0]) >= charter[1], "the guild charter");
            Building tree;
            int level;
            lock (G.State)
            {
                tree = G.State.Buildings.Find(b => b.BType == Building.Type.BUILDING_HEADQUARTERS);
                level = tree.Level;
                tree.Level = GameSetting.Instance.CreateGuildLevel;
            }
            try
            {
                G.Relaunch();
                G.InLobby();
                G.Click("UI_Main/guild");
                G.Click(G.Opened<UI_GuildJoin_View>("the guild join screen").CreateUnionBtn);
                UI_GuildCreate_View create = G.Opened<UI_GuildCreate_View>("the founding screen");
                G.Click(create.ChangeIconBtn);
                UI_GuildBanner_View banner = G.Opened<UI_GuildBanner_View>("the banners");
                G.Click(banner.IconGrid.GetComponentsInChildren<UI_GuildCreate_Icon_View>().First().gameObject);
                G.Click(banner.ChooseIconBtn);
                G.Type(create.UnionName, name);
                G.Click(create.CreateUnionBtn);
                return G.Opened<UI_GuildHall_View>("the guild hall");
            }
            finally
            {
                lock (G.State) tree.Level = level;
            }
        }

        /// <summary>The player's guild hall, the guild founded first when the player has none.</summary>
        UI_GuildHall_View InGuild()
        {
            G.InLobby();
            bool member;
            lock (G.State) member = G.State.Guild != null;
            if (!member) return Found("Wolves");
            Unlock(GameApp.LobbyFunction.Guild);
            G.Click("UI_Main/guild");
            return G.Opened<UI_GuildHall_View>("the guild hall");
        }

        [Fact]
        public void F19_FoundingAGuildSpendsTheCharterAndGoldAndOpensItsHall()
        {
            OutOfGuild();
            G.InLobby();
            int[] charter = GameSetting.Instance.CreateGuildItem;
            int gold;
            lock (G.State) gold = G.State.Player.Gold;
            UI_GuildHall_View hall = Found("Otters");
            lock (G.State)
            {
                Assert.Equal("Otters", G.State.Guild.Name);
                Assert.Equal(G.State.Player.Idx, G.State.Guild.MemberList.Single().Idx);
                Assert.Equal(gold - GameSetting.Instance.CreateGuildGold, G.State.Player.Gold);
            }
            Assert.Equal("Otters", hall.GuildName.text);
            Assert.Equal("Otters", PlayerPrefsBridge.Instance.GuildName);
            G.RunUntil(() => Held(charter[0]) == 0, "the charter spent");
            G.Click(hall.Quit);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the hall");
        }

        [Fact]
        public void F20_TheGuildShopSellsItsGoodsForGlory()
        {
            Product product = Data.GetList<Product>().First(p => p.Type == Product.ProductType.Guild);
            int cost = product.Glory * product.Count;
            G.InLobby();
            // The glory (and luck) the player earned, on the server, synced by a new sign-in.
            lock (G.State)
            {
                G.State.Player.Glory = cost;
                G.State.Player.Luck = System.Math.Max(G.State.Player.Luck, product.Luck);
            }
            G.Relaunch();
            UI_GuildHall_View hall = InGuild();
            int held = Held(product.GoodsIdx);
            G.Click(hall.ShopBtn);
            UI_CommonShop_View shop = G.Opened<UI_CommonShop_View>("the guild shop");
            Assert.Equal(LTLocalization.Get(920370053), shop.Caption.text);
            UI_CommonShop_Element_View item = shop.GetComponentsInChildren<UI_CommonShop_Element_View>().First(e => e.name == "item_0");
            Assert.Equal(cost.ToString(), item.Cast.text);
            G.Click(item.BuyBtnListener);
            G.Click(WarningWith(920370098).ConfirmBtn);
            G.RunUntil(() => Held(product.GoodsIdx) == held + product.Count, "the bought goods in the bag");
            lock (G.State) Assert.Equal(0, G.State.Player.Glory);
            G.Click(shop.QuitShopListener);
            G.RunUntil(() => hall.gameObject.activeInHierarchy, "the hall after the shop");
            G.Click(hall.Quit);
        }

        /// <summary>The banner change (the management's banner, another flag, the confirm) costs the flag's ChangeFlagCost in gold.</summary>
        [Fact]
        public void F19_TheBannerChangeTakesItsCost()
        {
            UI_GuildHall_View hall = InGuild();
            G.Click(hall.HRBtn);
            UI_GuildLobby_View lobby = G.Opened<UI_GuildLobby_View>("the guild's lobby");
            G.RunUntil(() => lobby.guildManagerBtn.activeInHierarchy, "the leader's management button");
            G.Click(lobby.guildManagerBtn);
            UI_GuildManage_View manage = G.Opened<UI_GuildManage_View>("the management");
            int gold, banner;
            lock (G.State)
            {
                gold = G.State.Player.Gold;
                banner = G.State.Guild.BannerIdx;
            }
            G.Click(manage.ChangeIconBtn);
            UI_GuildBanner_View banners = G.Opened<UI_GuildBanner_View>("the banners");
            UI_GuildCreate_Icon_View other = banners.IconGrid.GetComponentsInChildren<UI_GuildCreate_Icon_View>().First(i => i.BanerData.Idx != banner);
            G.Click(other.gameObject);
            G.Click(banners.ChooseIconBtn);
            G.ConfirmWarning();
            G.RunUntil(() => { lock (G.State) return G.State.Guild.BannerIdx == other.BanerData.Idx; }, "the new banner on the server");
            lock (G.State) Assert.Equal(gold - other.BanerData.ChangeFlagCost, G.State.Player.Gold);
            G.RunUntil(() => PlayerPrefsBridge.Instance.Gold == gold - other.BanerData.ChangeFlagCost, "the gold pushed");
            G.Click(manage.Quit);
        }

        /// <summary>
        /// The guild against guild (GVG) entry of a guild that no other guild is paired with (the
        /// rule at the top of Handlers.GuildWar.cs), so no war is on (EnterGuild's war status
        /// None): the hall's war button reads "sign up next time" and taps on it show the
        /// missed-sign-up tip; GVGDungeonsInfo/Enter are never sent and GVGApp is not loaded. A
        /// war between two guilds is fought in MultiPlayerTests (F21, F22).
        /// </summary>
        [Fact]
        public void F22_TheGuildHallsWarButtonSaysNoWarIsOn()
        {
            G.FreshInLobby();
            // The only guild: no other players' guilds to pair with.
            lock (G.Store)
            {
                foreach (GameServer.PlayerState st in G.Store.Players.Where(p => p.Player != null))
                {
                    lock (st)
                    {
                        st.Guild = null;
                        st.Player.GuildName = string.Empty;
                    }
                }
            }
            UI_GuildHall_View hall = Found("Knights");
            G.RunUntil(() => G.Texts(hall.gameObject).Contains(LTLocalization.Get(920980004)), "the war button's state");
            G.NoTip();
            G.Click(hall.TaskBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920980032)), "the missed-sign-up tip");
            G.Settle();
            Assert.Null(Object.FindObjectOfType<UI_GuildGVG_Logic>());
            Assert.Same(G.Lobby, SceneBridge.Instance.BaseApp);
        }

        [Fact]
        public void F18_InTheGuildTheChatOpensOnTheGuildPageAndItsLinesGoToTheGuild()
        {
            UI_GuildHall_View hall = InGuild();
            G.Click(hall.GuildChatBtn);
            UI_GuildChat_View chat = G.Opened<UI_GuildChat_View>("the guild chat");
            Assert.True(chat.GuildChatTag.gameObject.activeInHierarchy);
            string line = "guild line " + G.NewAccount();
            Send(G, chat, line);
            G.RunUntil(() => { lock (G.State) return G.State.GuildChat.Any(l => l[1] == line); }, "the line in the guild's chat");
            lock (G.State) Assert.DoesNotContain(G.State.WorldChat, l => l[1] == line);
            G.Click(chat.QuitBtn);
            G.RunUntil(() => hall.gameObject.activeInHierarchy, "the hall after the chat");
            G.Click(hall.Quit);
        }

        /// <summary>The arena from its house (F23), on the normal arena's page.</summary>
        UI_NormalPVP_View OpenArena()
        {
            Unlock(GameApp.LobbyFunction.PVP);
            G.Click("UI_Main/JJC");
            UI_NormalPVP_View page = G.Opened<UI_NormalPVP_View>("the arena page");
            int faults = EngineHost.ExceptionCount;
            G.Step(5);
            Assert.True(faults == EngineHost.ExceptionCount, "the arena runs: " + EngineHost.LastException);
            return page;
        }

        [Fact]
        public void F23_TheArenaShowsThePlayersStageAndTickets()
        {
            UI_NormalPVP_View page = OpenArena();
            int tickets;
            lock (G.State)
            {
                Assert.Equal(G.State.Player.PVPIdx, PlayerPrefsBridge.Instance.PVPIdx);
                tickets = G.State.Player.PvpTicket;
            }
            PVP arena = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(PlayerPrefsBridge.Instance.PVPIdx);
            Assert.Equal(0, (int)arena.PVPLevel);
            Assert.Equal(LTLocalization.Get(920150058) + arena.Level, page.CurStageInfo.text);
            Assert.Equal("x" + System.Math.Min(tickets, page.PvpKeys.Length), page.RemainsKeyNum.text);
            // The season's next-stage reward (PVPSeason by the month and the stage's SeasonStageId):
            // a chest shows the first goods it holds.
            System.DateTime now = TUtils.FormatTimeToDataTime(GameClient.ServerTime);
            PVPSeason season = PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(300000000 + now.Year * 10000 + now.Month * 100 + arena.SeasonStageId);
            Chest next = (Chest)Goods.GoodsFetcher.GetGoodsCopy(season.NextLevelRewardIdx);
            Assert.Equal(next.AppearanceIdx[0], page.NextStageRewardsParent.GetComponentInChildren<UI_Goods_Element>().GoodsInfo.Idx);
            Assert.Equal(next.AppearanceAmount[0], page.NextStageRewardsParent.GetComponentInChildren<UI_Goods_Element>().GoodsInfo.Count);
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the arena");
        }

        /// <summary>
        /// An arena ranking whose first page comes empty (nobody ranked, as at a new season): the
        /// player's own ranking then tells that the player has no place.
        /// </summary>
        [Fact]
        public void F23_TheOwnRankingOfAnEmptyArenaRankingTellsThereIsNoPlace()
        {
            UI_NormalPVP_View page = OpenArena();
            Dictionary<GameServer.PlayerState, int> arenas;
            lock (G.Store) arenas = G.Store.Players.Where(p => p.Player != null).ToDictionary(p => p, p => p.Player.PVPIdx);
            foreach (GameServer.PlayerState p in arenas.Keys) lock (p) p.Player.PVPIdx = 0;
            try
            {
                G.Click(page.CheckKingRankingListBtn);
                G.Settle();
                int faults = EngineHost.ExceptionCount;
                G.Click(page.KingRaningListPage_CheckMyselfInfoBtn);
                G.Step(5);
                Assert.True(faults == EngineHost.ExceptionCount, "the own ranking opens: " + EngineHost.LastException);
                Assert.True(page.KingRaningListPage_NoYourRankingInfoTips.activeInHierarchy, "the no-place tip");
                G.Click(page.KingRaningListPage_QuiBtn);
            }
            finally
            {
                foreach (KeyValuePair<GameServer.PlayerState, int> p in arenas) lock (p.Key) p.Key.Player.PVPIdx = p.Value;
            }
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the arena");
        }

        [Fact]
        public void F23_ASearchWithAnEmptyPlaceInTheTeamOnlyTellsSo()
        {
            UI_NormalPVP_View page = OpenArena();
            int tickets;
            lock (G.State) tickets = G.State.Player.PvpTicket;
            // The lineups are kept on the device for every account: the first one emptied, then put back.
            int[] lineup = PlayerPrefsBridge.Instance.PVPPresetQueue(0);
            PlayerPrefsBridge.Instance.SavePVPPresetQueue(0, new int[lineup.Length]);
            try
            {
                G.NoTip();
                G.Click(page.StartSearchBtnListener);
                G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(928010090)), "the empty-place tip");
                G.Wait(10);
                lock (G.State) Assert.Equal(tickets, G.State.Player.PvpTicket);
                Assert.Same(G.Lobby, SceneBridge.Instance.BaseApp);
            }
            finally
            {
                PlayerPrefsBridge.Instance.SavePVPPresetQueue(0, lineup);
            }
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
        }

        /// <summary>
        /// A search cancelled by the search's cancel button sends no enter request: past the
        /// search's time no ticket is spent, no fight loads and the taps are not held off.
        /// </summary>
        [Fact]
        public void F23_ACancelledSearchEntersNoFight()
        {
            G.InLobby();
            int held;
            lock (G.State) held = G.State.Heroes.Count;
            if (held < 3) G.Gm("hero 110003005");
            UI_NormalPVP_View page = OpenArena();
            G.Click(page.ChooseHeroBtnListener);
            G.ChooseTeam(3);
            G.Settle();
            int tickets;
            lock (G.State) tickets = G.State.Player.PvpTicket;
            G.Click(page.StartSearchBtnListener);
            G.RunUntil(() => page.Search.activeInHierarchy, "the search");
            G.Click(page.SearchCancelBtnListener);
            Assert.Null(G.Find("BlackPanel/MsgCollider"));
            G.Wait(10);
            G.Settle();
            G.Wait(5);
            lock (G.State) Assert.Equal(tickets, G.State.Player.PvpTicket);
            Assert.Same(G.Lobby, SceneBridge.Instance.BaseApp);
            Assert.False(page.Search.activeInHierarchy, "the search closed");
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
        }

        /// <summary>
        /// A ticket short of the full ones comes back after its time: with the game's clock at the
        /// wall clock's pace, the open arena counts it down, asks the server again only then, and
        /// shows it.
        /// </summary>
        [Fact]
        public void F23_ATicketComesBackAfterItsTimeAndTheArenaAsksOnlyThen()
        {
            Unlock(GameApp.LobbyFunction.PVP);
            int max = WelbeDex.Classes.DataDesc.Serialize.Setting.PvpSetting.Instance.MaxTicket;
            lock (G.State) G.State.Player.PvpTicket = max - 1;
            G.Relaunch();
            G.InLobby();
            lock (G.State) G.State.PvpTicketFullTime = GameServer.PlayerState.Now + 4000;
            UI_NormalPVP_View page = OpenArena();
            Assert.Equal(max - 1, PlayerPrefsBridge.Instance.PvpTicket);
            Assert.Contains("00:0", page.RecoverCountDown.text);
            int asked = 0;
            short last = 0;
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 6)
            {
                // A frame runs once the server's clock has reached the game's: the game's clock
                // goes at the wall clock's pace, never ahead of the server's, as on a device.
                if (GameClient.ServerTime <= GameServer.PlayerState.Now) G.Step();
                short sent = NetworkApp.Instance.SentProtocolCode;
                if (sent == (short)ProtocolIndex.PVPInfo && last != sent) asked++;
                last = sent;
                System.Threading.Thread.Sleep(25);
            }
            Assert.Equal(max, PlayerPrefsBridge.Instance.PvpTicket);
            Assert.Equal(LTLocalization.Get(920530004), page.RecoverCountDown.text);
            Assert.InRange(asked, 1, 2);
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
        }

        // ------------------------------------------------------------ F27 on-hook manager

        /// <summary>The on-hook manager from its lobby icon, run without a fault.</summary>
        UI_OnHookManager_View OpenOnHook()
        {
            int faults = EngineHost.ExceptionCount;
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.OnHookManager));
            UI_OnHookManager_View view = G.Opened<UI_OnHookManager_View>("the on-hook manager");
            G.Settle();
            Assert.True(faults == EngineHost.ExceptionCount, "the on-hook manager runs: " + EngineHost.LastException);
            return view;
        }

        [Fact]
        public void F27_TheOnHookManagerOpensOnItsChapterPageWhichOffersTheClearedChapters()
        {
            try
            {
                AtChapter(2);
                Unlock(GameApp.LobbyFunction.Dungeons);
                UI_OnHookManager_View view = OpenOnHook();
                Chapters chapter = Chapters.ChaptersFetcher.GetBotChapters().First(c => c.Idx < 2);
                Assert.True(view.RakeFreeBtn.activeInHierarchy);
                G.Click(view.RakeFreeBtn);
                UI_OnHook_ChapterBottingItem item = view.MapTemple.transform.parent.GetComponentsInChildren<UI_OnHook_ChapterBottingItem>()
                    .Single(i => i.gameObject != view.MapTemple);
                Assert.Equal(chapter.Idx.ToString(), item.name);
                Assert.Equal(chapter.Name.Split(' ')[0], item.MapName.text);
            }
            finally
            {
                lock (G.State) G.State.Player.MainChapterIdx = Data.GetList<Chapters>()[0].Idx;
            }
        }

        [Fact]
        public void F27_ATabSwitchesToItsPageAndQuitClosesTheManager()
        {
            Unlock(GameApp.LobbyFunction.Dungeons);
            Unlock(GameApp.LobbyFunction.Kitchen);
            UI_OnHookManager_View view = OpenOnHook();
            int faults = EngineHost.ExceptionCount;
            // The kitchen's page lists its tasks, copies of its template (the page's other parts kept).
            G.Click(view.KitchenTag.Btn);
            Assert.True(view.KitchenInfoWnd.activeInHierarchy);
            Assert.Equal(PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.MakingMeat).Count, view.KitchenInfoWnd.GetComponentsInChildren<UI_OnHook_CookItem>().Length);
            Assert.True(faults == EngineHost.ExceptionCount, "the kitchen's page: " + EngineHost.LastException);
            G.Click(view.QualityUpTag.Btn);
            Assert.True(view.QualityUpInfoWnd.activeInHierarchy);
            Assert.False(view.KitchenInfoWnd.activeInHierarchy);
            Assert.False(view.ChapterBottingInfoWnd.activeInHierarchy);
            G.Click(view.QuitBtnListener);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the on-hook manager");
        }

        [Fact]
        public void F27_ATabNotOpenYetOnlyTellsSo()
        {
            Unlock(GameApp.LobbyFunction.Dungeons);
            UI_OnHookManager_View view = OpenOnHook();
            G.Click(view.FormTeamTag.Btn);
            G.RunUntil(() => G.Shown<UI_GameTips_Logic>() != null && G.Texts(G.Shown<UI_GameTips_Logic>().gameObject).Contains(LTLocalization.Get(928010066)), "the team tab's not-open tip");
            Assert.True(view.ChapterBottingInfoWnd.activeInHierarchy);
            Assert.False(view.TeamInfoWnd.activeInHierarchy);
        }

        [Fact]
        public void F25_TheBossIconShowsTheBossAndThePlayersRank()
        {
            G.InLobby();
            lock (G.State) G.State.BossDamage = 1234;
            // The icon sits on the lobby's dial: opened, a tap on the icon turns it closed first.
            GameObject dial = Main.CenterParent;
            G.Click("UI_Main/BottomWheel");
            Assert.True(dial.activeInHierarchy, "the dial opened");
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.BossFight));
            UI_BossFight_View view = G.Opened<UI_BossFight_View>("the boss fight screen");
            Assert.False(dial.activeSelf, "the dial closed");
            BossActivity boss = Data.GetList<BossActivity>()[0];
            Assert.Equal(Hero.HeroFetcher.GetHeroCopy(boss.BossIdx).Name, view.BossName.text);
            Assert.True(view.RankingObj.activeInHierarchy);
            // Ranked among the server's players by damage.
            int rank;
            lock (G.Store) rank = 1 + G.Store.Players.Count(p => p.BossDamage > 1234);
            Assert.Equal(rank.ToString(), view.Ranking.text);
            Assert.False(view.NoRanking.activeInHierarchy);
            G.Click(view.QuitBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the boss screen");
        }

        /// <summary>
        /// A player ranked fourth or lower opens the boss screen: its rank page shows the chest of
        /// the reward tier holding the rank (ranks 2-10 share the second), not a chest per rank.
        /// </summary>
        [Fact]
        public void F25_ARankPastTheFirstPlacesShowsItsTiersChest()
        {
            G.InLobby();
            List<GameServer.PlayerState> ahead;
            lock (G.Store) ahead = G.Store.Players.Where(p => p != G.State && p.BossDamage == 0).Take(3).ToList();
            int mine;
            lock (G.State) { mine = G.State.BossDamage; G.State.BossDamage = 1; }
            try
            {
                foreach (GameServer.PlayerState p in ahead) lock (p) p.BossDamage = 2;
                int faults = EngineHost.ExceptionCount;
                G.Click("UI_Main/BottomWheel");
                G.Click(Icon(UI_Main_LobbyIcon_View.IconType.BossFight));
                UI_BossFight_View view = G.Opened<UI_BossFight_View>("the boss fight screen");
                Assert.True(faults == EngineHost.ExceptionCount, "the boss screen opens: " + EngineHost.LastException);
                Assert.InRange(int.Parse(view.Ranking.text), 4, 10);
                Chest tier = (Chest)Goods.GoodsFetcher.GetGoodsCopy(Data.GetList<BossActivity>()[0].RankChestIdx[1]);
                UI_BossFight_Rank_View rank = view.RankPanel.GetComponent<UI_BossFight_Rank_View>();
                Assert.Equal(tier.AppearanceIdx[0], rank.RankRewardParent.GetComponentsInChildren<UI_Goods_Element>(true)[0].GoodsInfo.Idx);
                G.Click(view.QuitBtn);
                G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the boss screen");
            }
            finally
            {
                foreach (GameServer.PlayerState p in ahead) lock (p) p.BossDamage = 0;
                lock (G.State) G.State.BossDamage = mine;
            }
        }

        /// <summary>
        /// The rank page lists the players by damage: each row shows its own player's share of the
        /// boss's hp, not the signed-in player's; opened again after a third player dealt damage, it
        /// lists all three.
        /// </summary>
        [Fact]
        public void F25_EachRankRowShowsItsOwnPlayersShare()
        {
            G.InLobby();
            Hero bossHero = Hero.HeroFetcher.GetHeroCopy(Data.GetList<BossActivity>()[0].BossIdx);
            bossHero.Level = 100;
            bossHero.CalculatedProperties((Equipment[])null);
            Dictionary<GameServer.PlayerState, int> dealt;
            lock (G.Store) dealt = G.Store.Players.ToDictionary(p => p, p => p.BossDamage);
            List<GameServer.PlayerState> others = dealt.Keys.Where(p => p != G.State && p.Player != null).Take(2).ToList();
            try
            {
                foreach (GameServer.PlayerState p in dealt.Keys) lock (p) p.BossDamage = 0;
                lock (G.State) G.State.BossDamage = bossHero.MaxHp / 10;
                lock (others[0]) others[0].BossDamage = bossHero.MaxHp / 4;
                G.Click("UI_Main/BottomWheel");
                G.Click(Icon(UI_Main_LobbyIcon_View.IconType.BossFight));
                UI_BossFight_View view = G.Opened<UI_BossFight_View>("the boss fight screen");
                G.Click(view.Tags[0].gameObject);
                UI_BossFight_Rank_View rank = view.RankPanel.GetComponent<UI_BossFight_Rank_View>();
                G.RunUntil(() => rank.RankParent.GetComponentsInChildren<UI_RankingTemp>().Length == 2, "the two players' rows");
                lock (others[1]) others[1].BossDamage = bossHero.MaxHp / 2;
                G.Settle();
                G.Click(view.Tags[1].gameObject);
                G.Click(view.Tags[0].gameObject);
                G.RunUntil(() => rank.RankParent.GetComponentsInChildren<UI_RankingTemp>().Any(r => r.PlayerName.text == others[1].Player.Name), "the third player's row");
                G.Settle();
                UI_RankingTemp[] rows = rank.RankParent.GetComponentsInChildren<UI_RankingTemp>();
                Assert.Equal(3, rows.Length);
                foreach (UI_RankingTemp row in rows)
                {
                    int damage;
                    lock (G.Store) damage = G.Store.Players.First(p => p.Player != null && p.Player.Name == row.PlayerName.text).BossDamage;
                    float share = Mathf.Min(1f, (float)damage / (float)bossHero.MaxHp);
                    string shown = ((float)(System.Math.Round((double)share, 4, System.MidpointRounding.AwayFromZero) * 100.0)).ToString("0.00") + "%";
                    Assert.Equal(row.PlayerName.text + " " + shown, row.PlayerName.text + " " + row.Score.text);
                }
                G.Click(view.QuitBtn);
                G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the boss screen");
            }
            finally
            {
                foreach (KeyValuePair<GameServer.PlayerState, int> p in dealt) lock (p.Key) p.Key.BossDamage = p.Value;
            }
        }

        // ------------------------------------------------------------ F33 settings

        UI_Setting_View OpenSettings()
        {
            G.InLobby();
            G.Click("UI_Main/Setting");
            return G.Opened<UI_Setting_View>("the settings");
        }

        static string QualityWord(int level)
        {
            return LTLocalization.Get(level == (int)LocalAppSetting.ChargeType.fantasy ? 920030003
                : level == (int)LocalAppSetting.ChargeType.fluency ? 920030004 : 920030005);
        }

        [Fact]
        public void F33_TheSettingsScreenStepsTheQualityAndLogsIt()
        {
            UI_Setting_View view = OpenSettings();
            int level = QualitySettings.GetQualityLevel();
            Assert.Equal(QualityWord(level), view.DisplaySettingWord.text);
            int logged;
            lock (G.State) logged = G.State.Log.Count(l => l.Contains("ChangeQualityModle"));

            G.Click(view.PictureBtnListener);
            int next = level < (int)LocalAppSetting.ChargeType.fantasy ? level + 1 : (int)LocalAppSetting.ChargeType.fluency;
            Assert.Equal(next, QualitySettings.GetQualityLevel());
            Assert.Equal(QualityWord(next), view.DisplaySettingWord.text);
            G.RunUntil(() => { lock (G.State) return G.State.Log.Count(l => l.Contains("ChangeQualityModle")) > logged; }, "the change logged");

            for (int i = 0; i < 3 && QualitySettings.GetQualityLevel() != level; i++) G.Click(view.PictureBtnListener);
            G.Click(view.QuitListener);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the settings");
        }

        /// <summary>
        /// The shown warning dialog that holds this text, alone or as its first line (a closing
        /// one may linger beside it).
        /// </summary>
        UI_WarningTips_View WarningWith(int id)
        {
            string text = LTLocalization.Get(id);
            UI_WarningTips_View view = null;
            G.RunUntil(() => (view = Object.FindObjectsOfType<UI_WarningTips_View>().FirstOrDefault(w => w.gameObject.activeInHierarchy
                && G.Texts(w.gameObject).Any(t => t == text || t.StartsWith(text + "\r\n")))) != null, "the warning " + text);
            G.Step(2);
            return view;
        }

        [Fact]
        public void F33_DeletingTheAccountAsksTwiceThenEndsThePlayerAndLogsOut()
        {
            UI_Setting_View view = OpenSettings();
            G.Click(view.ExitLoginListener);
            G.Click(WarningWith(920000019).ConfirmBtn);
            // The second warning swaps its buttons: its confirm only closes it.
            UI_WarningTips_View again = WarningWith(920000020);
            G.Click(again.ConfirmBtn);
            G.RunUntil(() => !again || !again.gameObject.activeInHierarchy, "the second warning closed");
            G.Settle();
            lock (G.State) Assert.NotNull(G.State.Player);

            G.Click(view.ExitLoginListener);
            G.Click(WarningWith(920000019).ConfirmBtn);
            G.Click(WarningWith(920000020).CancleBtn);
            G.RunUntil(() => { lock (G.State) return G.State.Player == null; }, "the player ended on the server");
            G.Click(WarningWith(920010005).ConfirmBtn);
            G.RunUntil(() => G.LoginScreen != null, "the login screen", 20);
        }

        [Fact]
        public void F33_HelpListsItsDocumentsByTopicAndShowsOne()
        {
            UI_Setting_View settings = OpenSettings();
            G.Click(settings.HelpListener);
            UI_PlayerHelp_View help = G.Opened<UI_PlayerHelp_View>("the help");
            List<HelpDocument> documents = HelpDocument.HelpFetcher.GetHelpDocumentList();
            UI_Help_Element_View[] topics = help.HelpTempParent.GetComponentsInChildren<UI_Help_Element_View>();
            // A topic per Pid, titled, listing its documents' titles.
            Assert.Equal(documents.Select(d => d.Pid).Distinct().Count(), topics.Length);
            Assert.Equal(documents[0].Title, topics[0].HelpTitle.text);
            List<HelpDocument> first = documents.Where(d => d.Pid == documents[0].Pid).ToList();
            Assert.Equal(first.Select(d => d.Infomation), G.Texts(topics[0].ContentTempParent.gameObject));
            G.Click(topics[0].ContentTempParent.transform.Find("1").gameObject);
            Assert.Equal(first[1].Infomation, help.ContentTitle.text);
            Assert.Equal(first[1].Description.Replace("\\n", "\n"), help.ContentLabel.text);
            // Quit closes the document (its page fades out), then the help.
            G.Click(help.Quit);
            G.RunUntil(() => help.ContentUpParent.alpha == 0f && help.HelpTempParent.gameObject.activeInHierarchy, "the document closed");
            G.Click(help.Quit);
            G.RunUntil(() => !help.gameObject.activeInHierarchy, "the help closed");
            Assert.True(settings.gameObject.activeInHierarchy, "the settings are back");
            G.Click(settings.QuitListener);
        }

        [Fact]
        public void F33_TheLegalPageListsItsEntriesShowsOneAndItsContactGMMailsAnAddress()
        {
            UI_Setting_View settings = OpenSettings();
            G.Click(settings.LegalTreatyListener);
            UI_LegalTreaty_View legal = G.Opened<UI_LegalTreaty_View>("the legal page");
            // Every law by Idx but the last (the shop's, UI_RechargeShop's legal button).
            List<Law> laws = Law.LawFetcher.GetAllLaw().OrderBy(l => l.Idx).ToList();
            Assert.Equal(laws.Take(laws.Count - 1).Select(l => l.Name), G.Texts(legal.LegalBtnParent.gameObject));
            UILabel[] buttons = legal.LegalBtnParent.GetComponentsInChildren<UILabel>();
            G.Click(buttons[1].gameObject);
            Assert.True(legal.LegalContentParent.activeInHierarchy, "the law's page shows");
            Assert.Equal(laws[1].Name, legal.LegalName.text);
            Assert.Contains(laws[1].Title.Split('|')[0], G.Texts(legal.LegalTempParent));
            G.Click(legal.ContentQuitBtn);
            Assert.True(legal.LegalBtns.activeInHierarchy, "the list is back");

            // Row 100000007 is the contact-GM button: a mail to the address of text 920000017.
            G.Click(buttons[laws.FindIndex(l => l.Idx == 100000007)].gameObject);
            Assert.StartsWith("mailto:" + LTLocalization.Get(920000017) + "?subject=", EngineHost.OpenedUrls.Last());
            Assert.Matches("^mailto:[^@?]+@[^@?]+\\.[^@?]+\\?", EngineHost.OpenedUrls.Last());
            G.Click(legal.quitBtn);
            G.RunUntil(() => settings.gameObject.activeInHierarchy, "the settings after the legal page");
            G.Click(settings.QuitListener);
        }

        // ------------------------------------------------------------ F30 seven-day snatch

        /// <summary>How many of the goods the client holds.</summary>
        static int Held(int goodsIdx)
        {
            Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(goodsIdx);
            return goods == null ? 0 : goods.Count;
        }

        [Fact]
        public void F30_ADiceThrowMovesOnTheServersBoard()
        {
            G.InLobby();
            int dice = GameSetting.Instance.SevenDayGoodsIdx;
            // One dice in the bag: the server's taken, one given (the bag takes the server's count).
            lock (G.State) G.State.Items.Remove(dice);
            G.Gm("goods " + dice + " 1");
            G.RunUntil(() => Held(dice) == 1, "one dice in the bag");
            // Eight points walked on the server: the throw walks past the board's eighth point.
            int pos = 8;
            lock (G.State) G.State.SevenDayPos = pos;

            int faults = EngineHost.ExceptionCount;
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.SevenDaySnatch));
            UI_Snatch7Days_View view = G.Opened<UI_Snatch7Days_View>("the snatch board");
            G.Settle();
            Assert.Equal(LTLocalization.Get(920000009, Held(dice)), view.RemainThrowTimes.text);
            Assert.Null(G.Find("UI_Snatch7Days/dice"));
            string passed = view.PointArray[pos].CircleBG.spriteName;
            G.Click(view.ThrowDiceBtn);
            G.RunUntil(() => { lock (G.State) return G.State.SevenDayPos != pos; }, "the move on the server's board");
            G.RunUntil(() => G.Find("UI_Snatch7Days/dice") != null, "the thrown dice");
            // The reply walks the marker: the points it passes turn explored.
            G.RunUntil(() => view.PointArray[pos].CircleBG.spriteName != passed, "the ninth point passed on the board");
            // The chests of the points passed: taps open them and gather their goods, until the
            // chest screen closes.
            G.OpenChests();
            Assert.True(faults == EngineHost.ExceptionCount, "the board and its chests run: " + EngineHost.LastException);
            // The throw took the only dice and the points' chests give none back: the next throw
            // only tells so.
            G.RunUntil(() => Held(dice) == 0, "no dice left in the bag");
            int moved;
            lock (G.State) { Assert.Equal(0, G.State.ItemCount(dice)); moved = G.State.SevenDayPos; }
            G.NoTip();
            G.Click(view.ThrowDiceBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(929990091)), "the no-dice tip");
            G.Settle();
            lock (G.State) Assert.Equal(moved, G.State.SevenDayPos);
            G.Click(view.QuitBtn);
        }

        [Fact]
        public void F30_WithoutDiceTheBoardOnlyTellsSo()
        {
            G.InLobby();
            int dice = GameSetting.Instance.SevenDayGoodsIdx;
            int pos;
            lock (G.State)
            {
                G.State.Items.Remove(dice);
                pos = G.State.SevenDayPos;
            }
            G.Relaunch();
            G.InLobby();
            Assert.Equal(0, Held(dice));
            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.SevenDaySnatch));
            UI_Snatch7Days_View view = G.Opened<UI_Snatch7Days_View>("the snatch board");
            G.Settle();
            G.NoTip();
            G.Click(view.ThrowDiceBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(929990091)), "the no-dice tip");
            G.Settle();
            lock (G.State) Assert.Equal(pos, G.State.SevenDayPos);
            // The collection rewards page: a tier per mushroom count, each its chest of the settings.
            int faults = EngineHost.ExceptionCount;
            G.Click(view.CheckRewardBtn);
            Assert.True(view.RewardsPage.activeInHierarchy, "the rewards page");
            Assert.True(faults == EngineHost.ExceptionCount, "the rewards page runs: " + EngineHost.LastException);
            G.Click(view.QuitBtn);
        }

        // ------------------------------------------------------------ F9 figures

        [Fact]
        public void F9_ASecondCopyOfAFigureIsHeldBesideTheFirst()
        {
            G.InLobby();
            int figure = Data.GetList<Figure>()[0].Idx;
            System.Func<int> held = () => Enumerable.Range(0, PlayerPrefsBridge.Instance.FigureCount).Count(i => PlayerPrefsBridge.Instance.GetFigureByPos(i)?.Idx == figure);
            int before = held();
            G.Gm("goods " + figure + " 1");
            G.Gm("goods " + figure + " 1");
            G.RunUntil(() => held() == before + 2, "both copies held, a position each");
        }

        /// <summary>A figure's page (the hero house's figure tab) steps with its arrow to the next figure.</summary>
        [Fact]
        public void F9_AFiguresPageStepsToTheNextFigure()
        {
            G.InLobby();
            int figure = Data.GetList<Figure>()[0].Idx;
            G.Gm("goods " + figure + " 1");
            G.Gm("goods " + figure + " 1");
            G.RunUntil(() => PlayerPrefsBridge.Instance.FigureCount >= 2, "two figures held");
            G.Click("Whole_Scene/HeroHouseOut");
            UI_HeroQueue_View queue = G.Opened<UI_HeroQueue_View>("the hero house");
            G.Click(queue.Warrior_Tag.transform.GetChild(1).gameObject);
            UI_HeroIdle_Logic first = null;
            G.RunUntil(() => (first = Object.FindObjectsOfType<UI_HeroIdle_Logic>().FirstOrDefault(e => e.gameObject.activeInHierarchy && e.hero != null)) != null, "the figures listed");
            G.Click(first.GetComponent<UI_HeroIdle_View>().Frame[0].gameObject);
            UI_HeroDetail_View page = G.Opened<UI_HeroDetail_View>("the figure's page");
            HeroTrainingUIController house = G.Lobby.GetComponent<HeroTrainingUIController>();
            HeroTrainingUIController.RecruitHero shown = house.mRecruitHero;
            int faults = EngineHost.ExceptionCount;
            G.Click(page.RightBtn);
            Assert.True(faults == EngineHost.ExceptionCount, "the arrow steps: " + EngineHost.LastException);
            Assert.NotSame(shown, house.mRecruitHero);
        }

        // ------------------------------------------------------------ B11 newbie guide overlay

        [Fact]
        public void B11_AWindowsGuideStepsPointAtTheirTargetsAndAreSyncedWhenDone()
        {
            List<Guide> steps = Data.GetList<Guide>().Where(g => g.TType == Guide.TriggerType.TRIGGER_OPENUI && g.TriggerObj.Contains("UI_DailyTask")).OrderBy(g => g.Idx).ToList();
            Guide tap = steps.First(g => g.Duration == 0);
            Guide timed = steps.First(g => g.Idx == tap.NextIdx && g.Duration > 0);
            // A player who has not been through them: the server's record cleared and signed in again.
            lock (G.State) G.State.OffShootGuides.RemoveAll(gid => gid == tap.Gid || gid == timed.Gid);
            G.Relaunch();
            G.InLobby();

            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask));
            UI_NewbieGuide_View overlay = null;
            G.RunUntil(() => (overlay = G.Shown<UI_NewbieGuide_View>()) != null && overlay.Talk.text == tap.Dialogue, "the first step on the task screen");
            lock (G.State) Assert.DoesNotContain(tap.Gid, G.State.OffShootGuides);
            G.Click(overlay.Target);
            G.RunUntil(() => { lock (G.State) return G.State.OffShootGuides.Contains(tap.Gid); }, "the tapped step synced");
            G.RunUntil(() => G.Shown<UI_DailyTask_View>() == null, "the tap passed on to its target");

            G.Click(Icon(UI_Main_LobbyIcon_View.IconType.DailyTask));
            G.RunUntil(() => G.Shown<UI_NewbieGuide_View>() != null && overlay.Talk.text == timed.Dialogue, "the timed step");
            G.RunUntil(() => { lock (G.State) return G.State.OffShootGuides.Contains(timed.Gid); }, "the timed step over and synced");
            G.RunUntil(() => G.Shown<UI_NewbieGuide_View>() == null, "the overlay gone");
        }
    }
}
