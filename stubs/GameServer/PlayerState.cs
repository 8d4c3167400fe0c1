// Stand-in for the game server's record of one account and its player, in memory only (the
// store, PlayerStore.cs, holds one per account). Also the rules shared by the handlers: paying,
// giving goods and opening chests, each queuing the pushes that tell the client what changed.
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Setting;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using WelbeDex.Classes.Utils;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    public class PlayerState
    {
        // The new player's seed: no table holds a starting purse, so the stand-in grants this.
        public const int PLAYER_IDX = 10001;
        public const int START_GOLD = 10000;
        public const int START_DIAMOND = 500;
        public const long DAY = 24L * 3600 * 1000;

        public static readonly Random Rand = new Random();

        #region account
        /// <summary>The idx the account's player gets (the store gives each account its own).</summary>
        public int Idx = PLAYER_IDX;
        public string Account;
        public string Password;
        public int ThirdIdx;
        public string ThirdUname;
        /// <summary>The platform account has agreed to the legal treaty (by signing in once).</summary>
        public bool Agreed;
        public string Token;
        public string TransferToken;
        #endregion

        #region player
        /// <summary>Null until an account or platform sign-in creates the player.</summary>
        public GamePlayer Player;
        public List<Hero> Heroes = new List<Hero>();
        /// <summary>Bag goods (food, materials, potions, dice ...) by goods idx.</summary>
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        public Dictionary<int, int> Heirlooms = new Dictionary<int, int>();
        /// <summary>Figure slots: [goods idx, amount] by position, a copy each.</summary>
        public List<int[]> Figures = new List<int[]>();
        public List<Equipment> Equipments = new List<Equipment>();
        public Dictionary<int, int> EquipChests = new Dictionary<int, int>();
        public int NextEid = 1;
        public List<Building> Buildings = new List<Building>();
        public List<ChapterBotting> ChapterBots = new List<ChapterBotting>();
        /// <summary>The cooking stations, one a slot (the client lists a station per entry).</summary>
        public List<KitchenBotting> KitchenBots = new List<KitchenBotting>();
        public List<UpHeroBotting> UpHeroBots = new List<UpHeroBotting>();
        public int KitchenSlots;
        public int NextBotIdx = 1;
        public Dictionary<int, int> DailyTasks = new Dictionary<int, int>();
        public Dictionary<int, int> GuideTasks = new Dictionary<int, int>();
        public List<int> OffShootGuides = new List<int>();
        public List<Mail> Mails = new List<Mail>();
        public int NextMailIdx = 1;
        public int ChallengeIdx;
        public HashSet<int> EnteredChapters = new HashSet<int>();
        public int[] MainMembers = new int[0];
        public int[] TreasureMembers = new int[0];
        public int[] ChallengeMembers = new int[0];
        /// <summary>Explored ground groups of the main chapter's dungeon (a set bit is unexplored).</summary>
        public int LayerState = -1;
        public int Fragment;
        /// <summary>Challenge states by challenge pid: [best difficulty beaten, tries bought, tries left].</summary>
        public Dictionary<int, int[]> Challenges = new Dictionary<int, int[]>();
        #endregion

        #region activities
        public long SignDay = -1;
        public int SignPassed;
        public int SignRewardState;
        /// <summary>The seven-day board's point reached, 1-based (0: before the first point).</summary>
        public int SevenDayPos;
        public int SevenDayMark;
        public Dictionary<int, int[]> BoxCards;
        public int BoxCardState;
        /// <summary>The gold screen's next spin is in crazy mode.</summary>
        public bool GoldCrazy;
        public Dictionary<Product.ProductType, ShopState> Shops = new Dictionary<Product.ProductType, ShopState>();
        #endregion

        #region fights
        public int MaxPvpIdx;
        /// <summary>When the arena tickets are full again, while below MaxTicket (Handlers.Tickets).</summary>
        public long PvpTicketFullTime;
        public long PvpSeasonEnd;
        public List<PVPBattleResult> PvpHistory = new List<PVPBattleResult>();
        public NetPacket.EnterPvp PvpMatch;
        public int EndlessTowerIdx;
        public int EndlessTowerBest;
        public Dictionary<int, int> EndlessTowerHeroHp = new Dictionary<int, int>();
        public int[,] EndlessTowerMonsters = new int[0, 2];
        public int[] EndlessTowerOffer = new int[0];
        /// <summary>The heirlooms picked on the tower's floors this season.</summary>
        public List<int> EndlessTowerSpells = new List<int>();
        public int BossDamage;
        #endregion

        #region social
        /// <summary>The world chat, which the store shares among its players.</summary>
        public List<string[]> WorldChat = new List<string[]>();
        /// <summary>The guild's chat, shared by its members (PlayerStore.GuildChat).</summary>
        public List<string[]> GuildChat = new List<string[]>();
        public Guild Guild;
        /// <summary>Guilds applied to: guild idx to the time of the application.</summary>
        public Dictionary<int, long> GuildApplications = new Dictionary<int, long>();
        public List<string> Log = new List<string>();
        /// <summary>Friends by player idx.</summary>
        public List<int> Friends = new List<int>();
        /// <summary>Players who asked to be friends, by idx, oldest first.</summary>
        public List<int> FriendRequests = new List<int>();
        /// <summary>Today's gifts from friends by the giver's idx: true while not yet collected.</summary>
        public Dictionary<int, bool> FriendGifts = new Dictionary<int, bool>();
        /// <summary>Friends given a gift today.</summary>
        public List<int> GiftsGiven = new List<int>();
        /// <summary>The day (PlayerState.Today) the gifts above belong to.</summary>
        public long GiftDay;
        /// <summary>Recharge entries bought: the recharge shop shows them sold out.</summary>
        public List<int> Recharged = new List<int>();
        /// <summary>
        /// The hero idxs of the team the player last fought with in the arena: the team that
        /// defends against other players (arena, guild war).
        /// </summary>
        public int[] DefenceTeam = new int[0];
        /// <summary>Server time of the last sign-in.</summary>
        public long LoginTime;
        #endregion

        /// <summary>One shop's stock: product idxs and what was bought since the last refresh.</summary>
        public class ShopState
        {
            public List<Product> Products = new List<Product>();
            public bool[] Bought;
            public long RefreshTime;
            public int RefreshAmount;
        }

        public static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        /// <summary>Days since the Unix epoch, the server's daily reset.</summary>
        public static long Today
        {
            get { return Now / DAY; }
        }

        public static Refusal Refuse(string reason)
        {
            return new Refusal(LocalizeUtils.Common_Warning_WanJiaShuJuYiChang, reason);
        }

        #region new player
        /// <summary>
        /// Starts a new player with no name (the client then runs the new-player guide): level 1
        /// of every building, every hero that can be recruited (has a recruit price) at level 1,
        /// MaxVigor vigor (or the spring's, if more), full arena tickets, the first chapter, every
        /// task of the task table.
        /// </summary>
        public void NewPlayer()
        {
            long now = Now;
            GamePlayer p = new GamePlayer();
            p.Idx = Idx;
            p.Name = string.Empty;
            p.Info = string.Empty;
            p.GuildName = string.Empty;
            p.Gold = START_GOLD;
            p.FreeDiamond = START_DIAMOND;
            p.HeirloomQueueCount = 1;
            p.PvpTicket = PvpSetting.Instance.MaxTicket;
            p.NextOnlineChestTime = now;
            p.FreeFragmentChest = now;
            p.FreeDiamondChest = now;
            p.SectionReward = -1; // every section's chest unclaimed (a set bit, see Handlers.SectionReward)
            Player = p;

            Heroes.Clear();
            Items.Clear();
            Heirlooms.Clear();
            Figures.Clear();
            Equipments.Clear();
            EquipChests.Clear();
            Buildings.Clear();
            ChapterBots.Clear();
            KitchenBots.Clear();
            UpHeroBots.Clear();
            DailyTasks.Clear();
            GuideTasks.Clear();
            OffShootGuides.Clear();
            Mails.Clear();
            Challenges.Clear();
            Shops.Clear();
            PvpHistory.Clear();
            EndlessTowerHeroHp.Clear();
            Guild = null;
            // A new player has no teams, dungeon visits, tower floor or arena record of its own yet.
            ChallengeIdx = 0;
            EnteredChapters.Clear();
            MainMembers = new int[0];
            TreasureMembers = new int[0];
            ChallengeMembers = new int[0];
            MaxPvpIdx = 0;
            PvpTicketFullTime = 0;
            PvpSeasonEnd = 0;
            PvpMatch = null;
            EndlessTowerIdx = 0;
            EndlessTowerBest = 0;
            EndlessTowerMonsters = new int[0, 2];
            EndlessTowerOffer = new int[0];
            EndlessTowerSpells.Clear();
            BossDamage = 0;
            GuildApplications.Clear();
            Friends.Clear();
            FriendRequests.Clear();
            FriendGifts.Clear();
            GiftsGiven.Clear();
            DefenceTeam = new int[0];

            foreach (Building row in ConfigDatabase.Instance.GetList<Building>())
            {
                if (row.Level == 1)
                {
                    Buildings.Add(Building.BuildingFetcher.GetBuildingByIdx(row.Idx));
                }
            }
            foreach (Hero row in ConfigDatabase.Instance.GetList<Hero>())
            {
                if (row.RecruitGold > 0)
                {
                    AddHero(row.Idx);
                }
            }
            if (Heroes.Count > 0)
            {
                p.IconIdx = Heroes[0].Idx;
            }
            List<Chapters> chapters = ConfigDatabase.Instance.GetList<Chapters>();
            p.MainChapterIdx = chapters.Count > 0 ? chapters[0].Idx : 0;
            // The treasure levels are won one after the other from the first (WorldMapUIController).
            Chapters treasure = chapters.Find(c => c.Idx >= Handlers.TREASURE_CHAPTERS && c.Idx < Handlers.BOSS_CHAPTERS);
            p.TreasureIdx = treasure != null ? treasure.Idx : 0;
            foreach (Task task in ConfigDatabase.Instance.GetList<Task>())
            {
                // The table names a daily task Day (the client claims those with
                // EveryDayTaskReward, GameApp._GetDailyTaskReward); EveryDay is the packets' name.
                if (task.Type == Task.TaskType.Day || task.Type == Task.TaskType.EveryDay)
                {
                    DailyTasks[task.Idx] = 0;
                }
                else
                {
                    GuideTasks[task.Idx] = 0;
                }
            }
            KitchenSlots = Math.Max(1, Coeff(Building.AttributeType.CookingTurnstileCount));
            for (int i = 0; i < KitchenSlots; i++)
            {
                KitchenBots.Add(IdleKitchen());
            }
            SetVigor(Math.Max(MaxVigor, GameSetting.Instance.MaxVigor));
            LayerState = -1;
            Fragment = 0;
        }

        /// <summary>A cooking station with nothing on it (GoodsIdx 0: the client shows its add button).</summary>
        public KitchenBotting IdleKitchen()
        {
            KitchenBotting bot = new KitchenBotting();
            bot.Idx = NextBotIdx++;
            bot.Type = Notification.NType.Kitchen;
            return bot;
        }

        public Hero AddHero(int heroIdx)
        {
            Hero hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
            if (hero == null)
            {
                return null;
            }
            hero.Level = Math.Max(1, hero.Level);
            hero.Exp = 0;
            hero.CalculatedProperties();
            Heroes.Add(hero);
            return hero;
        }
        #endregion

        #region lookups
        public Hero HeroByIdx(int heroIdx)
        {
            return Heroes.Find(h => h.Idx == heroIdx);
        }

        public Hero HeroAt(int pos)
        {
            if (pos < 0 || pos >= Heroes.Count)
            {
                throw Refuse("no hero at " + pos);
            }
            return Heroes[pos];
        }

        public Building BuildingOf(Building.Type type)
        {
            return Buildings.Find(b => b.BType == type);
        }

        /// <summary>An attribute of the player's buildings (the first building that has it), -1 if none.</summary>
        public int Coeff(Building.AttributeType type)
        {
            foreach (Building building in Buildings)
            {
                for (int i = 0; building.AttrType != null && i < building.AttrType.Length; i++)
                {
                    if (building.AttrType[i] == type)
                    {
                        return building.AttributeCoeff[i];
                    }
                }
            }
            return -1;
        }

        public int ItemCount(int goodsIdx)
        {
            int count;
            return Items.TryGetValue(goodsIdx, out count) ? count : 0;
        }
        #endregion

        #region vigor
        /// <summary>
        /// The spring's vigor attribute, as the client reads it (0 without a spring: vigor then
        /// does not refill and is whatever the record holds).
        /// </summary>
        public int MaxVigor
        {
            get
            {
                Building spring = BuildingOf(Building.Type.Spring);
                for (int i = 0; spring != null && i < spring.AttrType.Length; i++)
                {
                    if (spring.AttrType[i] == Building.AttributeType.Vigor)
                    {
                        return spring.AttributeCoeff[i];
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Vigor now. Below the maximum it refills one point per DungeonsVigorSpeed; the player
        /// record keeps the time it is full again (ReceiveVigorTime), as the client counts it.
        /// </summary>
        public int Vigor
        {
            get
            {
                int max = MaxVigor;
                if (Player.Vigor >= max)
                {
                    return Player.Vigor;
                }
                long left = Player.ReceiveVigorTime - Now;
                if (left <= 0)
                {
                    return max;
                }
                int missing = (int)Math.Ceiling((double)left / Math.Max(1, GameSetting.Instance.DungeonsVigorSpeed));
                return Math.Max(Player.Vigor, max - missing);
            }
        }

        public void SetVigor(int vigor)
        {
            int max = MaxVigor;
            Player.Vigor = Math.Max(0, vigor);
            Player.ReceiveVigorTime = Player.Vigor >= max ? Now : Now + (max - Player.Vigor) * Math.Max(1, GameSetting.Instance.DungeonsVigorSpeed);
        }

        public void PushVigor(Session s)
        {
            s.Push(new NetPacket.SnapshotVigor { Vigor = Player.Vigor, ReceiveTime = Player.ReceiveVigorTime });
        }
        #endregion

        #region paying and giving
        public void PushAttribute(Session s, SnapGamePlayer type, params long[] values)
        {
            s.Push(new NetPacket.SnapshotPlayerAttribute { Type = type, Attribute = values });
        }

        public void PushDiamond(Session s)
        {
            PushAttribute(s, SnapGamePlayer.SDIAMOND, Player.Diamond);
            PushAttribute(s, SnapGamePlayer.Free_DIAMOND, Player.FreeDiamond);
        }

        /// <summary>Takes gold and diamonds (free diamonds first), or refuses if either falls short.</summary>
        public void Pay(Session s, int gold, int diamond)
        {
            if (gold > Player.Gold || diamond > Player.TotalDiamond)
            {
                throw Refuse("gold " + gold + "/" + Player.Gold + ", diamonds " + diamond + "/" + Player.TotalDiamond);
            }
            if (gold > 0)
            {
                Player.Gold -= gold;
                PushAttribute(s, SnapGamePlayer.SGOLD, Player.Gold);
            }
            if (diamond > 0)
            {
                int free = Math.Min(diamond, Player.FreeDiamond);
                Player.FreeDiamond -= free;
                Player.Diamond -= diamond - free;
                PushDiamond(s);
            }
        }

        public void PayVigor(Session s, int vigor)
        {
            int now = Vigor;
            if (vigor > now)
            {
                throw Refuse("vigor " + vigor + "/" + now);
            }
            if (vigor > 0)
            {
                SetVigor(now - vigor);
                PushVigor(s);
            }
        }

        /// <summary>Takes bag goods, or refuses if there are too few.</summary>
        public void PayItem(Session s, int goodsIdx, int amount)
        {
            if (amount <= 0)
            {
                return;
            }
            int have = ItemCount(goodsIdx);
            if (have < amount)
            {
                throw Refuse("goods " + goodsIdx + " " + amount + "/" + have);
            }
            SetItem(s, goodsIdx, have - amount);
        }

        /// <summary>Takes goods of any kind that can be paid: gold and diamond goods from the purse, others from the bag.</summary>
        public void PayGoods(Session s, int goodsIdx, int amount)
        {
            Item item = Goods.GoodsFetcher.GetGoodsCopy(goodsIdx) as Item;
            if (item != null && (item.IType == Item.Type.Gold || item.IType == Item.Type.COIN || item.IType == Item.Type.Money))
            {
                Pay(s, amount, 0);
            }
            else if (item != null && item.IType == Item.Type.Diamond)
            {
                Pay(s, 0, amount);
            }
            else
            {
                PayItem(s, goodsIdx, amount);
            }
        }

        private void SetItem(Session s, int goodsIdx, int amount)
        {
            if (amount > 0)
            {
                Items[goodsIdx] = amount;
            }
            else
            {
                Items.Remove(goodsIdx);
            }
            s.Push(new NetPacket.SnapshotGoods { GoodsIdx = goodsIdx, GoodsAmount = amount });
        }

        /// <summary>
        /// Gives goods of any kind: currencies and vigor go to the player record, heroes to the
        /// hero list, heirlooms, figures, equipment and ores to their inventories, chests are
        /// opened, and anything else goes to the bag (a hero's fragments too: recruiting and
        /// quality-up take them from there).
        /// </summary>
        public void Give(Session s, int goodsIdx, int amount)
        {
            if (amount <= 0)
            {
                return;
            }
            if (Hero.HeroFetcher.GetHeroCopy(goodsIdx) != null)
            {
                for (int i = 0; i < amount; i++)
                {
                    AddHero(goodsIdx);
                }
                s.Push(SyncHero());
                return;
            }
            Goods goods = Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
            if (goods == null)
            {
                throw Refuse("no goods " + goodsIdx);
            }
            if (goods is Heirloom)
            {
                int count;
                Heirlooms.TryGetValue(goodsIdx, out count);
                Heirlooms[goodsIdx] = count + amount;
                s.Push(new NetPacket.SnapshotHeirloom { Idx = goodsIdx, Count = count + amount });
            }
            else if (goods is Figure)
            {
                // Each copy takes a position of its own: the client adds a figure only at an
                // empty position (PlayerPrefsBridge.S2C_SnapshotFigure).
                for (int i = 0; i < amount; i++)
                {
                    Figures.Add(new int[] { goodsIdx, 1 });
                    s.Push(new NetPacket.SnapshotFigure { Pos = Figures.Count - 1, FigureIdx = goodsIdx, Amount = 1 });
                }
            }
            else if (goods is Equipment)
            {
                for (int i = 0; i < amount; i++)
                {
                    Equipment piece = (Equipment)Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
                    piece.Eid = NextEid++;
                    piece.Count = 1;
                    piece.Level = Math.Max(1, piece.Level);
                    Equipments.Add(piece);
                    s.Push(new NetPacket.SnapshotEquipment { Idx = goodsIdx, Amount = 1, Eid = piece.Eid, IsUse = false, Level = piece.Level });
                }
            }
            else if (goods is Chest && goods.GType == Goods.GoodsType.GemEquipment)
            {
                int count;
                EquipChests.TryGetValue(goodsIdx, out count);
                EquipChests[goodsIdx] = count + amount;
                s.Push(new NetPacket.SnapshotEquipmentChest { Idx = goodsIdx, Count = count + amount });
            }
            else if (goods is Chest)
            {
                for (int i = 0; i < amount; i++)
                {
                    OpenChest(s, goodsIdx);
                }
            }
            else if (goods is Item && GiveCurrency(s, ((Item)goods).IType, amount))
            {
            }
            else
            {
                SetItem(s, goodsIdx, ItemCount(goodsIdx) + amount);
            }
        }

        private bool GiveCurrency(Session s, Item.Type type, int amount)
        {
            switch (type)
            {
                case Item.Type.Gold:
                case Item.Type.COIN:
                case Item.Type.Money:
                    Player.Gold += amount;
                    PushAttribute(s, SnapGamePlayer.SGOLD, Player.Gold);
                    return true;
                case Item.Type.Diamond:
                    Player.FreeDiamond += amount;
                    PushDiamond(s);
                    return true;
                case Item.Type.VIGOR:
                    SetVigor(Vigor + amount);
                    PushVigor(s);
                    return true;
                case Item.Type.Chip:
                    Player.Crystal += amount;
                    PushAttribute(s, SnapGamePlayer.CRYSTAL, Player.Crystal);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Gives a chest's loot and returns the chest, for the reply to show.</summary>
        public Chest OpenChest(Session s, int chestIdx)
        {
            Chest chest = Goods.GoodsFetcher.GetGoodsCopy(chestIdx) as Chest;
            if (chest == null)
            {
                throw Refuse("no chest " + chestIdx);
            }
            for (int i = 0; chest.Loots != null && i < chest.Loots.Length; i++)
            {
                Give(s, chest.Loots[i].Idx, chest.Loots[i].Amount);
            }
            chest.Count = 1;
            return chest;
        }

        /// <summary>
        /// Gives goods listed as [idx, amount] rows and returns them as a chest of the given
        /// chest's look (the client shows rewards as a chest).
        /// </summary>
        public Chest GiveAsChest(Session s, int lookIdx, int[,] goods)
        {
            Chest chest = Goods.GoodsFetcher.GetGoodsCopy(lookIdx) as Chest ?? new Chest();
            List<GoodsToDrop> loots = new List<GoodsToDrop>();
            for (int i = 0; goods != null && i < goods.GetLength(0); i++)
            {
                if (goods[i, 1] <= 0)
                {
                    continue;
                }
                Give(s, goods[i, 0], goods[i, 1]);
                loots.Add(new GoodsToDrop { Idx = goods[i, 0], Amount = goods[i, 1] });
            }
            chest.Loots = loots.ToArray();
            chest.Count = 1;
            return chest;
        }
        #endregion

        #region other players
        /// <summary>The player as a friend row or a search result shows it (the level is the house's, as the top bar shows it).</summary>
        public BaseFriend AsFriend()
        {
            Building house = BuildingOf(Building.Type.House);
            return new BaseFriend
            {
                Idx = Player.Idx, Name = Player.Name, Level = house != null ? house.Level : 1, Icon = Player.IconIdx,
                LoginTime = LoginTime, GuildName = Player.GuildName ?? string.Empty, Info = Player.Info ?? string.Empty,
            };
        }

        /// <summary>The rows of the players of these idxs (a deleted player is left out).</summary>
        public static BaseFriend[] FriendRows(PlayerStore store, List<int> idxs)
        {
            List<BaseFriend> rows = new List<BaseFriend>();
            foreach (int idx in idxs)
            {
                PlayerState other = store.ByIdx(idx);
                if (other != null)
                {
                    rows.Add(other.AsFriend());
                }
            }
            return rows.ToArray();
        }

        /// <summary>Gifts are a day's: on a new day those given and received are dropped.</summary>
        public void GiftDayStarts()
        {
            if (GiftDay != Today)
            {
                GiftDay = Today;
                GiftsGiven.Clear();
                FriendGifts.Clear();
            }
        }

        public NetPacket.FriendsInfo FriendsInfo(PlayerStore store)
        {
            return new NetPacket.FriendsInfo { S_MaxFriendAmount = GameSetting.Instance.MaxFriendAmount, S_FriendsList = FriendRows(store, Friends) };
        }

        public NetPacket.RequestFriendsInfo RequestFriendsInfo(PlayerStore store)
        {
            return new NetPacket.RequestFriendsInfo { S_RequestList = FriendRows(store, FriendRequests) };
        }

        public NetPacket.GetFriendsGift GetFriendsGift()
        {
            GiftDayStarts();
            return new NetPacket.GetFriendsGift { S_CollectGiftList = new Dictionary<int, bool>(FriendGifts), S_DonateList = new List<int>(GiftsGiven) };
        }

        /// <summary>
        /// The heroes that defend for the player: its last arena team, else (no arena team yet) a
        /// full team of its first heroes, as the arena asks a team with no empty place
        /// (PVPUIController._OnPvpStartSearchDelegate).
        /// </summary>
        public Hero[] DefenceHeroes()
        {
            List<Hero> team = new List<Hero>();
            foreach (int idx in DefenceTeam)
            {
                Hero hero = HeroByIdx(idx);
                if (hero != null)
                {
                    team.Add(hero);
                }
            }
            if (team.Count == 0)
            {
                team.AddRange(Heroes.GetRange(0, Math.Min(Heroes.Count, BattleData.MAX_QUEUE_NUMBER)));
            }
            return team.ToArray();
        }
        #endregion

        #region pushes
        public NetPacket.SyncHero SyncHero()
        {
            return new NetPacket.SyncHero { LuckHeros = Player.LuckHeros, HeroList = Heroes.ToArray() };
        }

        public NetPacket.SyncGoods SyncGoods()
        {
            NetPacket.SyncGoods sync = new NetPacket.SyncGoods();
            sync.FoodsList = Rows(Items);
            sync.HeirloomList = Rows(Heirlooms);
            sync.FigureList = new int[Figures.Count, 2];
            for (int i = 0; i < Figures.Count; i++)
            {
                sync.FigureList[i, 0] = Figures[i][0];
                sync.FigureList[i, 1] = Figures[i][1];
            }
            sync.EquipmentList = new int[Equipments.Count, 2];
            sync.IsEquipmentUsed = new bool[Equipments.Count];
            sync.EquipmentlevelList = new int[Equipments.Count];
            sync.EquipmentEidList = new int[Equipments.Count];
            for (int i = 0; i < Equipments.Count; i++)
            {
                sync.EquipmentList[i, 0] = Equipments[i].Idx;
                sync.EquipmentList[i, 1] = 1;
                sync.IsEquipmentUsed[i] = Equipments[i].IsUse;
                sync.EquipmentlevelList[i] = Equipments[i].Level;
                sync.EquipmentEidList[i] = Equipments[i].Eid;
            }
            sync.EquipmentChestList = Rows(EquipChests);
            return sync;
        }

        private static int[,] Rows(Dictionary<int, int> goods)
        {
            int[,] rows = new int[goods.Count, 2];
            int i = 0;
            foreach (KeyValuePair<int, int> pair in goods)
            {
                rows[i, 0] = pair.Key;
                rows[i, 1] = pair.Value;
                i++;
            }
            return rows;
        }

        public NetPacket.SyncBot SyncBot()
        {
            return new NetPacket.SyncBot
            {
                TowerList = new List<EndlessTowerBotting>(),
                ChapterList = new List<ChapterBotting>(ChapterBots),
                CrusadeList = new List<CrusadeBotting>(),
                KitchenList = new List<KitchenBotting>(KitchenBots),
                UpHeroList = new List<UpHeroBotting>(UpHeroBots),
                BuildingList = new List<Building>(Buildings),
            };
        }

        public NetPacket.SyncTaskList SyncTaskList()
        {
            return new NetPacket.SyncTaskList
            {
                EveryDayTaskInfo = new Dictionary<int, int>(DailyTasks),
                GuideTaskList = new Dictionary<int, int>(GuideTasks),
                OffShootGuideList = new List<int>(OffShootGuides),
            };
        }

        public NetPacket.SnapshotPlayerDungeons SnapshotDungeons()
        {
            return new NetPacket.SnapshotPlayerDungeons { MainChapterIdx = Player.MainChapterIdx, TreasureIdx = Player.TreasureIdx, ChallengeIdx = ChallengeIdx };
        }

        /// <summary>
        /// The tower floor and every hero's tower hp: the client merges the list into what it
        /// holds, so a hero without stored hp goes as int.MaxValue, the client's "no stored HP"
        /// (full), not left out.
        /// </summary>
        public NetPacket.SnapshotEndlessTowerActivity SnapshotEndlessTower()
        {
            Dictionary<int, int> hp = new Dictionary<int, int>();
            foreach (Hero hero in Heroes)
            {
                hp[hero.Idx] = int.MaxValue;
            }
            foreach (KeyValuePair<int, int> stored in EndlessTowerHeroHp)
            {
                hp[stored.Key] = stored.Value;
            }
            return new NetPacket.SnapshotEndlessTowerActivity { EndlessTowerActivityId = EndlessTowerIdx, HeroList = hp };
        }

        /// <summary>
        /// Everything the client keeps of the player, pushed when a connection signs in. The player
        /// record goes last, as the client names the player from it.
        /// </summary>
        public void PushAll(Session s)
        {
            s.Push(new NetPacket.SnapshotTime { ServerTime = Now });
            s.Push(SyncHero());
            s.Push(SyncGoods());
            s.Push(SyncBot());
            s.Push(SyncTaskList());
            s.Push(SnapshotDungeons());
            s.Push(SnapshotEndlessTower());
            s.Push(new NetPacket.SnapshotMail { Count = Mails.Count });
            s.Push(FriendsInfo(s.Store));
            s.Push(RequestFriendsInfo(s.Store));
            s.Push(GetFriendsGift());
            s.Push(new NetPacket.SnapshotPlayer { Player = Player });
        }
        #endregion
    }
}
