// Tests of what one player does to another (friends F17, chat F18, guild F19, guild war
// F21, GVG F22, arena F23) and of the kick of a second sign-in (L10): two clients against the one
// server, the in-process game (G, mostly as Alice) and the second Player process (B, mostly as
// Bob). Each goes the user's way: houses and icons tapped, on either client.
using System.Collections.Generic;
using System.Linq;
using ElvaZoEngine.Utils;
using GameServer;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using Xunit;

namespace Game.Tests
{
    [Collection(GameCollection.Name)]
    public class MultiPlayerTests : IClassFixture<SecondPlayer>
    {
        readonly GameHarness G;
        readonly SecondPlayer B;

        public MultiPlayerTests(GameHarness g, SecondPlayer b)
        {
            G = g;
            B = b;
        }

        PlayerState Player(string account)
        {
            return G.Store.Players.Find(st => st.Account == account);
        }

        /// <summary>The in-process game in the lobby as the start account's player, signed in again (after change made its server state).</summary>
        void AsPlayer(string account, System.Action<PlayerState> change = null)
        {
            if (change != null || G.Lobby == null || G.State.Account != account || G.Find("UI_Main") == null)
            {
                G.AtLogin();
                PlayerState st = Player(account);
                if (change != null) lock (st) change(st);
                G.SignIn(account);
                G.RunUntil(() => G.Lobby != null, "the lobby", 20);
                G.CloseDailySignIn();
            }
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby's main screen");
        }

        // ------------------------------------------------------------ F17 friends

        [Fact]
        public void F17_AFriendRequestIsAcceptedAGiftCollectedAndTheFriendDeleted()
        {
            PlayerState alice = Player("alice"), bob = Player("bob");
            foreach (PlayerState st in new[] { alice, bob })
            {
                lock (st)
                {
                    st.Friends.Clear();
                    st.FriendRequests.Clear();
                    st.FriendGifts.Clear();
                    st.GiftsGiven.Clear();
                }
            }
            B.InLobby(G, "bob", "Bob");
            AsPlayer("alice");
            int aliceIdx = alice.Player.Idx, bobGold;
            lock (bob) bobGold = bob.Player.Gold;

            // Alice finds Bob by name and asks him.
            G.Click("UI_Main/Friend");
            UI_PlayerFriend_View friends = G.Opened<UI_PlayerFriend_View>("the friends screen", 20);
            G.Settle();
            G.Click(friends.Tag[2]);
            G.Type(friends.SearchInput, "Bob");
            G.Click(friends.SearchBtn);
            UI_PlayerFriendInfo_Logic found = null;
            G.RunUntil(() => (found = friends.S_FriendInfo.GetComponent<UI_PlayerFriendInfo_Logic>()) != null && found.gameObject.activeInHierarchy && found.Info != null && found.Info.Name == "Bob", "Bob found");
            G.Click(found.GetComponent<UI_PlayerFriendInfo_View>().Btn[0]);
            G.RunUntil(() => { lock (bob) return bob.FriendRequests.Contains(aliceIdx); }, "the request on the server");

            // Bob's friends screen shows the request and he accepts it; both lists show the other.
            B.Send("click UI Root/UI_Main/Friend");
            B.WaitFor(t => SecondPlayer.Shows(t, "ui_playerfriend"), "Bob's friends screen");
            B.Send("click UI Root/ui_playerfriend/Tag1");
            B.WaitFor(t => SecondPlayer.Shows(t, aliceIdx.ToString()) && SecondPlayer.Shows(t, "FriendName", "Alice"), "Alice's request on Bob's screen");
            B.Send("click UI Root/ui_playerfriend/ApplyParent/" + aliceIdx + "/Btn0", "click UI Root/ui_playerfriend/Tag0");
            G.RunUntil(() => PlayerPrefsBridge.Instance.FriendCount == 1 && PlayerPrefsBridge.Instance.GetFriendByPos(0).Name == "Bob", "Bob in Alice's friends (pushed)");
            G.RunUntil(() => friends.FriendParent.GetComponentsInChildren<UI_PlayerFriendInfo_Logic>().Any(f => f.Info != null && f.Info.Name == "Bob"), "Bob's row on Alice's screen");
            B.WaitFor(t => t.Any(l => l.Trim() == "FriendParent") && SecondPlayer.Shows(t, aliceIdx.ToString()), "Alice's row on Bob's screen");

            // Alice's gift waits for Bob (pushed), who collects it: the friend gift chest. A pushed
            // friend's row leaves the bulk gift buttons as they were (off with no friend), so
            // Alice opens her friends screen again.
            G.Click(friends.QuitBtn);
            G.RunUntil(() => G.Shown<UI_PlayerFriend_View>() == null, "the friends screen closed");
            G.Click("UI_Main/Friend");
            friends = G.Opened<UI_PlayerFriend_View>("the friends screen", 20);
            G.Settle();
            G.Click(friends.F_SendALL);
            G.RunUntil(() => { lock (bob) return bob.FriendGifts.ContainsKey(aliceIdx) && bob.FriendGifts[aliceIdx]; }, "the gift waiting on the server");
            B.Send("click UI Root/ui_playerfriend/F_ReciveALL");
            B.WaitFor(t => SecondPlayer.Shows(t, "GiftStateCount", "x" + ((Chest)Goods.GoodsFetcher.GetGoodsCopy(GameSetting.Instance.FriendGiftChestIdx)).AppearanceAmount[0]), "the collected gift on Bob's screen");
            lock (bob)
            {
                Assert.False(bob.FriendGifts[aliceIdx]);
                Assert.True(bob.Player.Gold > bobGold, "the gift chest's gold");
            }

            // Alice deletes Bob (the row's detail, its delete, the confirm): gone from both.
            UI_PlayerFriendInfo_Logic row = friends.FriendParent.GetComponentsInChildren<UI_PlayerFriendInfo_Logic>().First(f => f.Info != null && f.Info.Name == "Bob");
            G.Click(row.GetComponent<UI_PlayerFriendInfo_View>().Btn[1]);
            UI_PlayerFriendInfo_Logic detail = friends.FriendDetailParent.GetComponentsInChildren<UI_PlayerFriendInfo_Logic>().First(d => d.gameObject.activeInHierarchy);
            G.Click(detail.GetComponent<UI_PlayerFriendInfo_View>().Btn[0]);
            G.Click(friends.DelateFriendInfo.GetComponent<UI_PlayerFriendInfo_View>().Btn[1]);
            G.RunUntil(() => PlayerPrefsBridge.Instance.FriendCount == 0, "Bob gone from Alice's friends");
            lock (bob) Assert.Empty(bob.Friends);
            B.WaitFor(t => !SecondPlayer.Shows(t, aliceIdx.ToString()), "Alice gone from Bob's screen");
            B.Send("click UI Root/ui_playerfriend/QuitBtn");
            G.Click(friends.QuitBtn);
        }

        // ------------------------------------------------------------ F18 chat

        [Fact]
        public void F18_AWorldChatLineShowsInTheOtherPlayersLobby()
        {
            B.InLobby(G, "bob", "Bob");
            AsPlayer("alice");
            G.Click("UI_Main/Chat");
            UI_GuildChat_View chat = G.Opened<UI_GuildChat_View>("the chat window", 20);
            G.Click(chat.WorldChatTag.NotChooseState.activeInHierarchy ? chat.WorldChatTag.NotChooseState : chat.WorldChatTag.ChooseState);
            string line = "hello Bob " + G.NewAccount();
            G.Type(chat.ChatContent, line);
            G.Click(chat.SendContentBtn);
            B.WaitFor(t => t.Any(l => l.Contains("ChatLabel") && l.Contains("Alice:" + line)), "Alice's line in Bob's lobby");
            G.Click(chat.QuitBtn);
        }

        // ------------------------------------------------------------ L10 kick

        [Fact]
        public void L10_ASignInOnAnotherDeviceKicksTheFirstToTheLoginScreen()
        {
            AsPlayer("alice");
            B.InLobby(G, "alice", "Alice");
            G.RunUntil(() => G.Warning != null, "the disconnect dialog");
            Assert.Contains(LTLocalization.Get(Session.KICKED), G.Texts(G.Warning.gameObject));
            G.ConfirmWarning();
            G.RunUntil(() => G.LoginScreen != null, "the login screen after the kick", 20);
            Assert.Equal(SceneBridge.AppLaucher, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        // ------------------------------------------------------------ F19 guild

        /// <summary>
        /// The player out of any guild, free to found or apply (no wait after leaving one), with
        /// the guild's key heirloom.
        /// </summary>
        static void NoGuild(PlayerState st)
        {
            if (st.Guild != null)
            {
                st.Guild.MemberList.RemoveAll(m => m.Idx == st.Player.Idx);
                st.Guild.MemberAmount = st.Guild.MemberList.Count;
            }
            st.Guild = null;
            st.GuildApplications.Clear();
            st.Player.GuildName = string.Empty;
            st.Player.NextApplyGuildTime = 0;
            st.Heirlooms[(int)GameApp.LobbyFunction.Guild] = 1;
        }

        /// <summary>The guild house's screen, as a tap on the house opens it (GetNewGuild or EnterGuild answered).</summary>
        void OpenGuild()
        {
            G.Click("Whole_Scene/UnionHouse");
            G.Settle();
        }

        [Fact]
        public void F19_AFoundersGuildAcceptsAnApplicantWhoIsMadeAnOfficerAndChatsToTheGuild()
        {
            int[] charter = GameSetting.Instance.CreateGuildItem;
            PlayerState bob = Player("bob"), alice = Player("alice");
            lock (bob) NoGuild(bob);
            Building tree = alice.BuildingOf(Building.Type.WorldTree);
            int level = tree.Level;
            try
            {
                AsPlayer("alice", st =>
                {
                    NoGuild(st);
                    st.Items[charter[0]] = charter[1];
                    st.Player.Gold = System.Math.Max(st.Player.Gold, GameSetting.Instance.CreateGuildGold);
                    tree.Level = GameSetting.Instance.CreateGuildLevel;
                });
                GuildStory("Wolf" + G.NewAccount().Substring(6), bob);
            }
            finally
            {
                // The world tree back below the founding level, as the other tests find it.
                lock (alice) tree.Level = level;
            }
        }

        /// <summary>
        /// F19 from Alice's founding on: she founds the guild (the name asked for first), Bob
        /// applies, she accepts and makes him an officer, and Bob's guild line on the second
        /// client reaches her.
        /// </summary>
        void GuildStory(string name, PlayerState bob)
        {

            // Alice founds the guild; the name is asked for first.
            OpenGuild();
            G.Click(G.Opened<UI_GuildJoin_View>("the join screen", 20).CreateUnionBtn);
            UI_GuildCreate_View create = G.Opened<UI_GuildCreate_View>("the founding screen", 20);
            G.Click(create.ChangeIconBtn);
            UI_GuildBanner_View banner = G.Opened<UI_GuildBanner_View>("the banners", 20);
            G.Click(banner.IconGrid.GetComponentsInChildren<UI_GuildCreate_Icon_View>().First().gameObject);
            G.Click(banner.ChooseIconBtn);
            G.NoTip();
            G.Click(create.CreateUnionBtn);
            G.RunUntil(() => G.TipTexts.Contains(LTLocalization.Get(920370002)), "the empty name refused");
            G.Type(create.UnionName, name);
            G.Click(create.CreateUnionBtn);
            G.Click(G.Opened<UI_GuildHall_View>("the new guild's hall", 20).Quit);

            // Bob, signed in on the second client (afresh: out of any guild), applies from the
            // join screen that his guild icon opens, which lists Alice's guild.
            B.Dispose();
            B.InLobby(G, "bob", "Bob");
            B.Send("click UI Root/UI_Main/guild");
            List<string> screen = B.WaitFor(t => SecondPlayer.Shows(t, "ui_guildjoin") && t.Any(l => l.Contains("\"" + name + "\"")), "Alice's guild on Bob's join screen");
            // The list's rows are named by their place (UI_GuildJoin_Logic.CreateUnions): the one
            // above the guild's name.
            string rowName = screen.Take(screen.FindIndex(l => l.Contains("\"" + name + "\""))).Last(l => l.Trim().All(char.IsDigit)).Trim();
            B.Send("click UI Root/ui_guildjoin/RecommendUnionParent/" + rowName + "/ApplyBtn");
            G.RunUntil(() => { lock (bob) return bob.GuildApplications.Count == 1; }, "the application on the server");
            B.WaitFor(t => SecondPlayer.Shows(t, "CancleApplyBtn"), "the application's cancel button on Bob's screen");
            // The guild's own row turns to cancelling: its tap withdraws the application; Bob applies again.
            B.Send("click UI Root/ui_guildjoin/RecommendUnionParent/" + rowName + "/CancleApplyBtn");
            G.RunUntil(() => { lock (bob) return bob.GuildApplications.Count == 0; }, "the application withdrawn from its row");
            B.Send("click UI Root/ui_guildjoin/RecommendUnionParent/" + rowName + "/ApplyBtn");
            G.RunUntil(() => { lock (bob) return bob.GuildApplications.Count == 1; }, "the application on the server again");
            B.Send("click UI Root/ui_guildjoin/Quit");

            // Alice accepts it from the guild's management, then makes Bob a vice chairman.
            AsPlayer("alice");
            OpenGuild();
            G.Click(G.Opened<UI_GuildHall_View>("the hall", 20).HRBtn);
            // The lobby shows the leader's management once the member list's reply has come.
            UI_GuildLobby_View lobby = G.Opened<UI_GuildLobby_View>("the guild's lobby", 20);
            G.RunUntil(() => lobby.guildManagerBtn.activeInHierarchy, "the leader's management button", 20);
            G.Click(lobby.guildManagerBtn);
            UI_GuildManage_View manage = G.Opened<UI_GuildManage_View>("the management", 20);
            G.Settle();
            G.Click(manage.ApplyBtn);
            UI_GuildApply_View applications = G.Opened<UI_GuildApply_View>("the applications", 20);
            UI_GuildMember_Temp_Logic applicant = null;
            G.RunUntil(() => (applicant = applications.ListParent.GetComponentsInChildren<UI_GuildMember_Temp_Logic>().FirstOrDefault(a => a.Member != null && a.Member.Name == "Bob")) != null, "Bob's application");
            G.Click(applicant.GetComponent<UI_GuildMember_Temp_View>().LeftBtn);
            G.RunUntil(() => { lock (bob) return bob.Guild != null && bob.Guild.Name == name; }, "Bob in the guild on the server");
            // The reply adds him to Alice's member list (the game blocks taps till then).
            G.Settle();
            G.Click(applications.Quit);
            G.Click(manage.ManageBtn);
            UI_GuildMember_View members = G.Opened<UI_GuildMember_View>("the members", 20);
            G.Click(members.PostTag.gameObject);
            UI_GuildMember_Temp_Logic member = null;
            G.RunUntil(() => (member = members.TempParent.GetComponentsInChildren<UI_GuildMember_Temp_Logic>().FirstOrDefault(m => m.Member != null && m.Member.Name == "Bob")) != null, "Bob in the member list");
            G.Settle();
            G.Click(member.GetComponent<UI_GuildMember_Temp_View>().RightBtn);
            G.RunUntil(() => { lock (bob) return bob.Guild.MemberList.Single(m => m.Idx == bob.Player.Idx).Type == GuildMember.GuildMemberType.ViceChairman; }, "Bob made vice chairman");

            // Bob, on the second client, is in the guild there: his guild line reaches Alice.
            B.InLobby(G, "bob", "Bob");
            B.Send("click UI Root/UI_Main/Chat");
            B.WaitFor(t => SecondPlayer.Shows(t, "GuildChatTag"), "Bob's chat");
            string line = "guild hello " + G.NewAccount();
            B.Send("click UI Root/UI_GuildChat/GuildChatTag/NotChooseState", "click UI Root/UI_GuildChat/ChatContent", "type " + line, "click UI Root/UI_GuildChat/SendContentBtn");
            G.RunUntil(() => AppBridge.Instance.ChatUIBridge.GuildChatList != null && AppBridge.Instance.ChatUIBridge.GuildChatList.Any(c => c.SenderName == "Bob" && c.Context == line), "Bob's guild line on Alice's client");
            B.Send("click UI Root/UI_GuildChat/QuitBtn");
            G.Click(members.Quit);
        }

        /// <summary>
        /// A member's own row in the guild's lobby asks the server for the member's own name; its
        /// detail holds the leave button, whose confirm leaves the guild.
        /// </summary>
        [Fact]
        public void F19_AMemberLeavesTheGuildFromTheirOwnRow()
        {
            PlayerState bob = Player("bob");
            lock (bob) LeadGuild(G.Store, bob, "Herons");
            AsPlayer("alice", st =>
            {
                NoGuild(st);
                st.Guild = bob.Guild;
                st.Guild.MemberList.Add(new GuildMember { Idx = st.Player.Idx, Name = st.Player.Name, IconIdx = st.Player.IconIdx, Level = 1, Type = GuildMember.GuildMemberType.Member });
                st.Guild.MemberAmount = st.Guild.MemberList.Count;
                st.GuildChat = G.Store.GuildChat(st.Guild);
                st.Player.GuildName = st.Guild.Name;
            });
            OpenGuild();
            G.Click(G.Opened<UI_GuildHall_View>("the hall", 20).HRBtn);
            UI_GuildLobby_View lobby = G.Opened<UI_GuildLobby_View>("the guild's lobby", 20);
            UI_GuildMember_Temp_Logic own = null;
            G.RunUntil(() => (own = lobby.MemberParent.GetComponentsInChildren<UI_GuildMember_Temp_Logic>().FirstOrDefault(m => m.Member != null && m.Member.Name == "Alice")) != null, "Alice's own row");
            G.Click(own.GetComponent<UI_GuildMember_Temp_View>().ShowInfoBtn);
            UI_PlayerFriendInfo_Logic detail = null;
            G.RunUntil(() => (detail = G.Shown<UI_PlayerFriendInfo_Logic>()) != null && detail.Info != null && detail.Info.Name == "Alice", "the own row's detail");
            G.Click(detail.GetComponent<UI_PlayerFriendInfo_View>().Btn[0]);
            G.ConfirmWarning();
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after leaving", 20);
            lock (G.State) Assert.Null(G.State.Guild);
            lock (bob) Assert.DoesNotContain(bob.Guild.MemberList, m => m.Name == "Alice");
            // The player's guild snapshot is pushed after the exit's reply, which closes the guild.
            G.RunUntil(() => PlayerPrefsBridge.Instance.GuildName == string.Empty, "the guild name cleared by the snapshot");
            Assert.Equal(string.Empty, PlayerPrefsBridge.Instance.GuildName);
        }

        // ------------------------------------------------------------ F21 guild war, F22 GVG

        /// <summary>The player leads a guild of that name (its only member), as founding it gives.</summary>
        static void LeadGuild(PlayerStore store, PlayerState st, string name)
        {
            NoGuild(st);
            Guild guild = new Guild { Idx = store.NewGuildIdx(), Name = name, Level = 1, BannerIdx = 2, Notice = string.Empty, MemberList = new ArrayList<GuildMember>() };
            guild.MemberList.Add(new GuildMember { Idx = st.Player.Idx, Name = st.Player.Name, IconIdx = st.Player.IconIdx, Level = 1 });
            guild.SetLeader(guild.MemberList[0]);
            guild.MemberAmount = 1;
            st.Guild = guild;
            st.GuildChat = store.GuildChat(guild);
            st.Player.GuildName = name;
        }

        /// <summary>Alice's and Bob's guilds, the only two: at war with each other (Handlers.GuildWar.cs).</summary>
        void TwoGuilds()
        {
            lock (G.Store)
            {
                foreach (PlayerState st in G.Store.Players)
                {
                    lock (st) NoGuild(st);
                }
                PlayerState bob = Player("bob");
                lock (bob) LeadGuild(G.Store, bob, "Bears");
            }
            AsPlayer("alice", st =>
            {
                LeadGuild(G.Store, st, "Wolves");
                // A full team of three, past the first chapter (whose fights can't be left).
                if (st.Heroes.Count < 3) st.AddHero(110003005);
                st.Player.MainChapterIdx = System.Math.Max(st.Player.MainChapterIdx, 2);
            });
        }

        /// <summary>
        /// The hall's war button (the championship button) opens the guild war against the other
        /// guild: its name, the scores, and its member Bob with his defence team's fight power.
        /// Bob's card prepares the round (a team picked), whose fight (GuildFightApp)
        /// runs to the game's own result; back in the lobby the guild reports it and the server's
        /// reply shows the round's and the guild's score. Won (Bob defends with the one hero he
        /// last fought with in the arena), the round's score is Alice's glory too, which buys the
        /// guild shop's product.
        /// </summary>
        [Fact]
        public void F21_TheGuildWarAgainstTheOtherGuildIsFoughtToItsResult()
        {
            TwoGuilds();
            PlayerState bob = Player("bob");
            lock (bob) bob.DefenceTeam = new[] { bob.Heroes.OrderBy(h => h.FightingPoint).First().Idx };
            int glory;
            lock (G.State)
            {
                G.State.Shops.Remove(Product.ProductType.Guild);
                glory = G.State.Player.Glory;
            }
            OpenGuild();
            UI_GuildHall_View hall = G.Opened<UI_GuildHall_View>("the hall", 20);
            G.Click(hall.ChampionshipBtn);
            UI_GuildCombat_View war = G.Opened<UI_GuildCombat_View>("the guild war", 20);
            G.Settle();
            List<string> texts = G.Texts(war.gameObject);
            Assert.Contains("Wolves", texts);
            Assert.Contains("Bears", texts);
            UI_GuildCombat_LobbyTemp_View enemy = war.GetComponentsInChildren<UI_GuildCombat_LobbyTemp_View>().Single(e => e.playerName.text == "Bob");
            int power;
            lock (Player("bob")) power = Player("bob").DefenceHeroes().Sum(h => h.FightingPoint);
            Assert.Equal(power.ToString(), enemy.PlayerFight.text);

            // The preparation shows Bob's team and the heirloom places; its hero button picks the team.
            G.Click(enemy.PrepareBtn);
            UI_GuildCombat_Prepare_View prepare = war.CombatPrepare.GetComponent<UI_GuildCombat_Prepare_View>();
            Assert.True(prepare.gameObject.activeInHierarchy, "the fight's preparation");
            Assert.Equal(power.ToString(), prepare.EnemyFight.text);
            Assert.Equal(PlayerPrefsBridge.Instance.HeirloomPosLockState.Length, prepare.HeirloomParent.GetComponentsInChildren<UI_heirloomFightElement_Logic>().Length);
            G.Click(prepare.ChooseHeroBtn);
            G.ChooseTeam(3);
            Assert.True(prepare.gameObject.activeInHierarchy, "the preparation again, with the team");
            G.Click(war.FightBtn);
            G.RunUntil(() => G.App is GuildFightApp, "the guild war's fight", 30);
            UI_AfterFight_View after = FightToTheEnd();
            Assert.True(after.WinUI.activeInHierarchy, "Alice's three heroes beat Bob's one");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);

            // Back in the lobby, the guild's hall reports the round; the reply's tips show it.
            UI_GuildCombatTips_View tips = G.Opened<UI_GuildCombatTips_View>("the round's result", 20);
            GuildWarReport report;
            int score;
            lock (G.Store)
            {
                GuildWar fought = G.Store.Wars.Values.Single(w => w.Guilds.Contains(G.State.Guild));
                report = fought.Reports.Last();
                score = fought.Scores[fought.Side(G.State.Guild)];
            }
            Assert.Equal(("Alice", "Bob", true), (report.Name, report.EnemyName, report.IsWin));
            Assert.True(tips.WinTitle.activeInHierarchy);
            Assert.Equal(score.ToString(), tips.WinNum.text);
            glory += report.WarScore;
            G.RunUntil(() => PlayerPrefsBridge.Instance.Glory == glory, "the round's glory pushed");
            G.Wait(2.1f);
            G.Click(tips.Quit);
            UI_GuildHall_View again = G.Opened<UI_GuildHall_View>("the hall again", 20);
            G.Click(again.ShopBtn);
            UI_CommonShop_View shop = G.Opened<UI_CommonShop_View>("the guild shop", 20);
            Product product = ConfigDatabase.Instance.GetList<Product>().First(p => p.Type == Product.ProductType.Guild);
            G.Click(shop.GetComponentsInChildren<UI_CommonShop_Element_View>().First(e => e.name == "item_0").BuyBtnListener);
            G.ConfirmWarning();
            G.RunUntil(() => PlayerPrefsBridge.Instance.Glory == glory - product.Glory * product.Count, "the glory spent on the product");
            G.Click(shop.QuitShopListener);
            G.Click(again.Quit);
        }

        /// <summary>The teams before the fight: the fight button tapped, the fight runs on its own to the game's own result screen.</summary>
        UI_AfterFight_View FightToTheEnd()
        {
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight", 20);
            GameObject fight = before.GetComponent<UI_BeforeFight_View>().FightBtnListener;
            G.RunUntil(() => fight.activeInHierarchy, "the fight button");
            int exceptions = EngineHost.ExceptionCount;
            G.Click(fight);
            UI_AfterFight_View after = null;
            G.RunUntil(() => (after = Object.FindObjectOfType<UI_AfterFight_View>()) != null && after.gameObject.activeInHierarchy, "the fight's result", 120);
            Assert.True(exceptions == EngineHost.ExceptionCount, "a script failed in the fight: " + EngineHost.LastException);
            return after;
        }

        /// <summary>
        /// The hall's GVG button opens the GVG of the two guilds; with a team chosen, entering loads
        /// the GVG map (GVGApp) with the two guilds' camps and the monster, whose fight runs to
        /// its end.
        /// </summary>
        [Fact]
        public void F22_TheGVGOfTwoGuildsEntersItsMapAndFightsItsMonster()
        {
            TwoGuilds();
            OpenGuild();
            G.Click(G.Opened<UI_GuildHall_View>("the hall", 20).TaskBtn);
            UI_GuildGVG_View gvg = G.Opened<UI_GuildGVG_View>("the GVG screen", 20);
            G.Settle();
            Assert.Contains("Bears", G.Texts(gvg.gameObject));
            G.Click(gvg.ChangeHeroBtn);
            G.ChooseTeam(3);
            G.Click(G.Opened<UI_GuildGVG_View>("the GVG screen again", 20).FightBtn);
            G.RunUntil(() => G.App is GVGApp, "the GVG map", 20);
            Assert.Single(Object.FindObjectsOfType<GVGMonsterEventBehaviour>());
            Assert.Equal(2, Object.FindObjectsOfType<GVGStartEventBehaviour>().Length);
            GuildWar war;
            lock (G.Store) war = G.Store.Wars.Values.Single(w => w.Guilds.Contains(G.State.Guild));
            lock (G.Store) Assert.Contains(G.State.Player.Idx, war.OnMap.Keys);

            // A tap on the monster walks there and opens its attack panel; its fight runs to the
            // game's own result, reported to the server: the player is on cooldown and the map
            // shows the fight's end, won or lost.
            GVGApp map = (GVGApp)G.App;
            MultiDungeonsController walker = (MultiDungeonsController)map.Controller;
            G.RunUntil(() => !walker.IsForbidenMove, "the hero free to walk");
            G.Click(Object.FindObjectOfType<GVGMonsterEventBehaviour>().gameObject);
            UI_GuildGVGCombat_View combat = map.GVGDungeonsUI.GetComponent<UI_GuildGVGCombat_View>();
            G.RunUntil(() => { lock (G.Store) return war.AtEvent.ContainsKey(G.State.Player.Idx); }, "the monster reached", 20);
            G.Settle();
            Assert.True(combat.AttackTips.gameObject.activeInHierarchy, "the monster's attack panel");
            int glory, score;
            lock (G.Store) score = war.Scores[war.Side(G.State.Guild)];
            lock (G.State) glory = G.State.Player.Glory;
            G.Click(combat.AttackTips.AtkBtn);
            UI_AfterFight_View after = FightToTheEnd();
            bool won = after.WinUI.activeInHierarchy;
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            string end = LTLocalization.Get(won ? 920980063 : 920980053);
            G.RunUntil(() => combat.BottomTips.gameObject.activeInHierarchy && combat.BottomTips.Title.text == end, "the GVG fight's end", 20);
            // The monster's score for the guild is the player's glory too.
            lock (G.Store) score = war.Scores[war.Side(G.State.Guild)] - score;
            lock (G.State) Assert.Equal(glory + score, G.State.Player.Glory);
            lock (G.Store) Assert.True(war.Cooldown(G.State.Player.Idx) > PlayerState.Now, "the player on cooldown");
            Assert.True(PlayerPrefsBridge.Instance.PlayerGVGCD > GameClient.ServerTime);
        }

        // ------------------------------------------------------------ F23 arena

        /// <summary>
        /// The player the arena matches (the first registered of those who never opened the arena,
        /// when no one has an arena team) defends with a full team of its first heroes; the fight
        /// goes into its history, whose list opens without a fault on its own client.
        /// </summary>
        [Fact]
        public void F23_AnArenaSearchFindsAnotherPlayersDefenceTeam()
        {
            PlayerState carol = Player("carol");
            int[] carolTeam;
            foreach (PlayerState st in G.Store.Players.ToArray())
            {
                lock (st)
                {
                    st.DefenceTeam = new int[0];
                    if (st.Player != null) st.Player.PVPIdx = 0;
                }
            }
            lock (carol)
            {
                if (carol.Heroes.Count < 3) carol.AddHero(110003005);
                carolTeam = carol.Heroes.Take(BattleData.MAX_QUEUE_NUMBER).Select(h => h.Idx).ToArray();
            }
            AsPlayer("alice", st =>
            {
                st.Heirlooms[(int)GameApp.LobbyFunction.PVP] = 1;
                if (st.Heroes.Count < 3) st.AddHero(110003005);
                // Past the first chapter, whose fights can't be left.
                st.Player.MainChapterIdx = System.Math.Max(st.Player.MainChapterIdx, 2);
                st.Player.PvpTicket = System.Math.Max(1, st.Player.PvpTicket);
            });
            G.Click("Whole_Scene/PVPHouse");
            UI_NormalPVP_View arena = Object.FindObjectOfType<UI_PVP_View>().NormalPVPView.GetComponent<UI_NormalPVP_View>();
            G.Settle();
            G.Click(arena.ChooseHeroBtnListener);
            G.ChooseTeam(3);
            G.Click(arena.StartSearchBtnListener);
            UI_PVPReady_Logic ready = null;
            G.RunUntil(() => (ready = Object.FindObjectOfType<UI_PVPReady_Logic>()) != null && ready.gameObject.activeInHierarchy, "the match", 30);
            Assert.Contains("Carol", G.Texts(ready.gameObject));
            lock (G.State)
            {
                int[,] defenders = G.State.PvpMatch.S_DefenderQueue;
                Assert.Equal(carolTeam, Enumerable.Range(0, defenders.GetLength(0)).Select(i => defenders[i, 0]).Where(idx => idx != 0).ToArray());
            }
            G.RunUntil(() => G.App is PVPApp, "the arena", 30);
            UI_BeforeFight_Logic before = null;
            G.RunUntil(() => (before = Object.FindObjectOfType<UI_BeforeFight_Logic>()) != null && before.gameObject.activeInHierarchy, "the teams before the fight");
            GameObject flee = before.GetComponent<UI_BeforeFight_View>().FleeBtnListener;
            G.RunUntil(() => flee.activeInHierarchy, "the flee button");
            G.Click(flee);
            UI_AfterFight_View after = null;
            G.RunUntil(() => (after = Object.FindObjectOfType<UI_AfterFight_View>()) != null && after.gameObject.activeInHierarchy, "the fight's result");
            G.Wait(1.5f);
            G.Click(after.QuitBtnListener);
            // The defender keeps the fight too, in its arena; its record list opens.
            G.RunUntil(() => { lock (carol) return carol.PvpHistory.Count > 0 && carol.PvpHistory[0].EnemyName == "Alice"; }, "the fight in Carol's history");
            AsPlayer("carol", st => st.Heirlooms[(int)GameApp.LobbyFunction.PVP] = 1);
            G.Click("Whole_Scene/PVPHouse");
            arena = Object.FindObjectOfType<UI_PVP_View>().NormalPVPView.GetComponent<UI_NormalPVP_View>();
            G.Settle();
            int faults = EngineHost.ExceptionCount;
            G.Click(arena.RecordBtnListener);
            G.RunUntil(() => arena.BattleRecordList.activeInHierarchy && G.Texts(arena.gameObject).Contains("Alice"), "Alice in Carol's records");
            Assert.True(faults == EngineHost.ExceptionCount, "the record list: " + EngineHost.LastException);
            G.Click(arena.RecordCancelBtnListener);
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
        }

        /// <summary>
        /// The arena closed by its quit button while a search runs: the enter request it had
        /// scheduled goes with it, so past the search's time nothing fails and no match is asked.
        /// </summary>
        [Fact]
        public void F23_AnArenaClosedDuringASearchAsksNoMatch()
        {
            AsPlayer("alice", st =>
            {
                st.Heirlooms[(int)GameApp.LobbyFunction.PVP] = 1;
                if (st.Heroes.Count < 3) st.AddHero(110003005);
                st.Player.PvpTicket = System.Math.Max(1, st.Player.PvpTicket);
                st.PvpMatch = null;
            });
            G.Click("Whole_Scene/PVPHouse");
            UI_NormalPVP_View arena = Object.FindObjectOfType<UI_PVP_View>().NormalPVPView.GetComponent<UI_NormalPVP_View>();
            G.Settle();
            G.Click(arena.ChooseHeroBtnListener);
            G.ChooseTeam(3);
            int faults = EngineHost.ExceptionCount;
            G.Click(arena.StartSearchBtnListener);
            Assert.True(arena.Search.activeInHierarchy, "the search");
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the arena");
            G.Wait(10);
            G.Settle();
            Assert.True(faults == EngineHost.ExceptionCount, "past the search's time: " + EngineHost.LastException);
            lock (G.State) Assert.Null(G.State.PvpMatch);
        }

        /// <summary>
        /// The arena's and the tower's rankings list the players in them in order: Bob, an arena
        /// higher and a floor further, above Alice, whose own place the tower names.
        /// </summary>
        [Fact]
        public void F23_F24_TheArenaAndTowerRankingsListThePlayersInOrder()
        {
            List<PVP> arenas = ConfigDatabase.Instance.GetList<PVP>();
            int floor = ConfigDatabase.Instance.GetList<EndlessTowerActivity>()[0].Idx;
            PlayerState bob = Player("bob");
            lock (bob)
            {
                bob.Player.PVPIdx = arenas[0].WindIdx;
                bob.EndlessTowerIdx = floor;
                bob.EndlessTowerBest = 1;
            }
            AsPlayer("alice", st =>
            {
                st.Heirlooms[(int)GameApp.LobbyFunction.PVP] = 1;
                st.Heirlooms[(int)GameApp.LobbyFunction.EndlessTowar] = 1;
                st.Player.PVPIdx = arenas[0].Idx;
                st.EndlessTowerIdx = 0;
                st.EndlessTowerBest = 0;
            });
            G.Click("Whole_Scene/PVPHouse");
            UI_NormalPVP_View arena = Object.FindObjectOfType<UI_PVP_View>().NormalPVPView.GetComponent<UI_NormalPVP_View>();
            G.Settle();
            G.Click(arena.CheckKingRankingListBtn);
            G.Settle();
            UI_PVPRankingItem[] rows = arena.KingRaningListPage_RankingItemParent.GetComponentsInChildren<UI_PVPRankingItem>();
            System.Func<string, int> arenaPlace = name => int.Parse(rows.Single(r => r.PlayerName.text == name).RankingNum.text);
            Assert.True(arenaPlace("Bob") < arenaPlace("Alice"), "Bob above Alice in the arena");
            G.Click(arena.KingRaningListPage_QuiBtn);
            G.Click(Object.FindObjectOfType<UI_PVP_View>().QuitPVPBtn);

            // Alice signs up in the tower; its ranking tab lists Bob first, and her place.
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the arena");
            G.Click("UI_Main/EndLessTower");
            G.Settle();
            UI_EndlessTower_View tower = Object.FindObjectOfType<UI_EndlessTower_View>();
            G.Click(tower.GoToBtn);
            G.Settle();
            G.Click(tower.Tags[1].gameObject);
            G.Settle();
            UI_RankingTemp[] places = tower.EndlessTowerSeason.RankingParent.GetComponentsInChildren<UI_RankingTemp>();
            System.Func<string, int> towerPlace = name => int.Parse(places.Single(r => r.PlayerName.text == name).Rank.text);
            Assert.True(towerPlace("Bob") < towerPlace("Alice"), "Bob above Alice in the tower");
            G.Click(tower.QuitBtnListener);
            G.RunUntil(() => G.Find("UI_Main") != null, "the lobby after the tower");
            G.Click("UI_Main/EndLessTower");
            G.Settle();
            tower = Object.FindObjectOfType<UI_EndlessTower_View>();
            Assert.Equal(towerPlace("Alice").ToString(), tower.EndlessTowerSeason.playerRanking.text);
            G.Click(tower.QuitBtnListener);
        }
    }
}
