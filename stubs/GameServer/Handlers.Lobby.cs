// Stand-in for the game server's lobby requests: player info, tasks, gold, vigor, shops, mail and
// the daily activities (see Program.cs).
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    public static partial class Handlers
    {
        private const int NAME_LENGTH = 12;
        private const int BOX_CARD_SLOTS = 20;
        /// <summary>A lucky box card's price in diamonds, as the card screen asks it (UI_ChestShopJapan_Logic.OnOpenLuckBox).</summary>
        private const int BOX_CARD_DIAMONDS = 100;
        private const int SEVEN_DAY_POINTS = 25;
        private const int MUSHROOMS = 5;
        /// <summary>
        /// The online-time chest's wait (no table holds one): under an hour, as the lobby shows
        /// what is left of it as minutes:seconds (UI_Main_Logic.FixedUpdate).
        /// </summary>
        private const long ONLINE_CHEST_WAIT = 30L * 60 * 1000;

        #region player
        /// <summary>Names the player (a new player has no name until the guide asks for one).</summary>
        static void SetDispTitle(Session s, NetPacket.SetDispTitle p)
        {
            string name = p.DispTitle == null ? string.Empty : p.DispTitle.Trim();
            if (name.Length == 0 || name.Length > NAME_LENGTH || name.Contains("#"))
            {
                throw PlayerState.Refuse("bad name '" + p.DispTitle + "'");
            }
            s.State.Player.Name = name;
            p.DispTitle = name;
        }

        /// <summary>The icon is the portrait of one of the player's heroes.</summary>
        static void SetPlayerIcon(Session s, NetPacket.SetPlayerIcon p)
        {
            if (s.State.HeroByIdx(p.IconIdx) == null)
            {
                throw PlayerState.Refuse("no hero " + p.IconIdx);
            }
            s.State.Player.IconIdx = p.IconIdx;
        }

        static void SetPlayerInfo(Session s, NetPacket.SetPlayerInfo p)
        {
            s.State.Player.Info = p.C_PLayerInfo ?? string.Empty;
        }

        static void SyncGuide(Session s, NetPacket.SyncGuide p)
        {
            if (!s.State.OffShootGuides.Contains(p.C_GuideIdx))
            {
                s.State.OffShootGuides.Add(p.C_GuideIdx);
            }
        }

        /// <summary>
        /// Opens one more heirloom slot for the gold of HeirloomUnlockCost at the slot count, the
        /// last entry past the table's end (as GUIBridge.C2S_FreeHeirloomPos shows and checks it).
        /// </summary>
        static void AddHeirloomQueue(Session s, NetPacket.AddHeirloomQueue p)
        {
            PlayerState st = s.State;
            int[] costs = GameSetting.Instance.HeirloomUnlockCost;
            if (costs == null || costs.Length == 0)
            {
                throw PlayerState.Refuse("no heirloom slot prices");
            }
            st.Pay(s, Math.Abs(costs[Math.Min(costs.Length - 1, st.Player.HeirloomQueueCount)]), 0);
            st.Player.HeirloomQueueCount++;
            st.PushAttribute(s, SnapGamePlayer.HeirloomQueueCount, st.Player.HeirloomQueueCount);
        }
        #endregion

        #region tasks
        /// <summary>The task screen reads the task lists, which go out first.</summary>
        static void DayliTaskInfo(Session s, NetPacket.DayliTaskInfo p)
        {
            s.Push(s.State.SyncTaskList());
        }

        /// <summary>Claims a finished daily task's chest; a claimed task stays at -1 until the next day.</summary>
        static void EveryDayTaskReward(Session s, NetPacket.EveryDayTaskReward p)
        {
            p.S_Chest = ClaimTask(s, s.State.DailyTasks, p.TaskIdx, Task.TaskType.EveryDay);
        }

        /// <summary>Claims a finished guide task's chest; the task then leaves the list.</summary>
        static void ReceiveGuideTask(Session s, NetPacket.ReceiveGuideTask p)
        {
            p.S_Chest = ClaimTask(s, s.State.GuideTasks, p.TaskIdx, Task.TaskType.Novice);
        }

        private static Chest ClaimTask(Session s, Dictionary<int, int> tasks, int taskIdx, Task.TaskType type)
        {
            Task task = Task.TaskFether.GetTaskCopy(taskIdx);
            int progress;
            if (task == null || !tasks.TryGetValue(taskIdx, out progress) || progress < task.FinishAmount)
            {
                throw PlayerState.Refuse("task " + taskIdx + " not finished");
            }
            tasks[taskIdx] = -1;
            if (type == Task.TaskType.Novice)
            {
                tasks.Remove(taskIdx);
            }
            s.Push(new NetPacket.SnapshotTask { Type = type, Idx = taskIdx, Amount = -1 });
            return s.State.OpenChest(s, task.RewardChestIdx);
        }
        #endregion

        #region gold and vigor
        /// <summary>
        /// The online-time chest: ONLINE_CHEST_WAIT after the last one was taken; it holds the
        /// first chest of the chest table.
        /// </summary>
        static void ReceiveOnlineChest(Session s, NetPacket.ReceiveOnlineChest p)
        {
            PlayerState st = s.State;
            if (PlayerState.Now < st.Player.NextOnlineChestTime)
            {
                throw PlayerState.Refuse("online chest not ready");
            }
            List<Chest> chests = ConfigDatabase.Instance.GetList<Chest>();
            if (chests.Count == 0)
            {
                throw PlayerState.Refuse("no chest table");
            }
            p.S_Chest = st.OpenChest(s, chests[0].Idx);
            st.Player.NextOnlineChestTime = PlayerState.Now + ONLINE_CHEST_WAIT;
            p.S_NextChestTime = st.Player.NextOnlineChestTime;
        }

        /// <summary>
        /// Takes the vigor the vigor building holds: its Vigour attribute less a point per
        /// DungeonsVigorSpeed still to go to ReceiveVigorTime, as the lobby's claim window counts
        /// it (GameApp._OnBuyVigorDelegate).
        /// </summary>
        static void ReceiveWorldVigor(Session s, NetPacket.ReceiveWorldVigor p)
        {
            PlayerState st = s.State;
            long left = st.Player.ReceiveVigorTime - PlayerState.Now;
            int missing = left > 0 ? (int)Math.Ceiling((double)left / Math.Max(1, GameSetting.Instance.DungeonsVigorSpeed)) : 0;
            int add = Math.Max(0, st.Coeff(Building.AttributeType.Vigour) - missing);
            st.SetVigor(st.Vigor + add);
            st.PushVigor(s);
            p.S_AddVigor = add;
        }

        /// <summary>Buys BuyVigorNum vigor for BuyVigorCost diamonds, as often a day as the VIP level allows.</summary>
        static void BuyVigor(Session s, NetPacket.BuyVigor p)
        {
            PlayerState st = s.State;
            int times = st.Player.BuyVigorAmount;
            Vip vip = Vip.VipFetcher.GetVipCopy(st.Player.VIP);
            int[] costs = GameSetting.Instance.BuyVigorCost;
            int[] amounts = GameSetting.Instance.BuyVigorNum;
            if ((vip != null && times >= vip.BuyVigorAmount) || costs == null || costs.Length == 0)
            {
                throw PlayerState.Refuse("no vigor purchase left today");
            }
            int step = Math.Min(times, costs.Length - 1);
            st.Pay(s, 0, costs[step]);
            p.S_AddVigor = amounts[Math.Min(step, amounts.Length - 1)];
            st.SetVigor(st.Vigor + p.S_AddVigor);
            st.PushVigor(s);
            st.Player.BuyVigorAmount++;
            st.PushAttribute(s, SnapGamePlayer.BUYVIGOR_AMOUNT, st.Player.BuyVigorAmount);
        }

        /// <summary>Drinks one vigor potion (VigorBagGoodsId) from the bag.</summary>
        static void VigorBag(Session s, NetPacket.VigorBag p)
        {
            PlayerState st = s.State;
            st.PayItem(s, GameSetting.Instance.VigorBagGoodsId, 1);
            p.S_AddVigor = GameSetting.Instance.VigorBagRecoverAmout;
            st.SetVigor(st.Vigor + p.S_AddVigor);
            st.PushVigor(s);
        }

        /// <summary>The gold screen opens in normal mode (UI_BuyGold_Logic).</summary>
        static void BuyGoldInfo(Session s, NetPacket.BuyGoldInfo p)
        {
            s.State.GoldCrazy = false;
        }

        /// <summary>
        /// One spin of the gold machine: free while the gold building's free spins last, then
        /// BuyGoldCost diamonds. Three slots stop on a random goods of BuyGoldGoods (of
        /// BuyRockGoldGoods in crazy mode); every BuyGold row whose goods came up often enough pays
        /// its gold, raised by the building's BuyGoldAdd percent. One spin in ten rocks: the next
        /// spin is in crazy mode, entered or kept; a spin without a rock leaves it
        /// (GameApp.S2C_BuyGold, UI_BuyGold_Logic.BeginGame).
        /// </summary>
        static void BuyGold(Session s, NetPacket.BuyGold p)
        {
            PlayerState st = s.State;
            int[] slots = st.GoldCrazy ? GameSetting.Instance.BuyRockGoldGoods : GameSetting.Instance.BuyGoldGoods;
            if (slots == null || slots.Length == 0)
            {
                throw PlayerState.Refuse("no gold machine goods");
            }
            int free = Math.Max(0, st.Coeff(Building.AttributeType.AddGold_Free));
            if (st.Player.FreeBuyGoldAmount < free)
            {
                st.Player.FreeBuyGoldAmount++;
            }
            else
            {
                int[] costs = GameSetting.Instance.BuyGoldCost;
                st.Pay(s, 0, costs[Math.Min(st.Player.BuyGoldAmount, costs.Length - 1)]);
                st.Player.BuyGoldAmount++;
            }
            st.PushAttribute(s, SnapGamePlayer.SGOLD_AMOUNT, st.Player.FreeBuyGoldAmount, st.Player.BuyGoldAmount);

            p.S_IsRock = PlayerState.Rand.Next(10) == 0;
            st.GoldCrazy = p.S_IsRock;
            p.S_DropPos = new int[3];
            Dictionary<int, int> drops = new Dictionary<int, int>();
            for (int i = 0; i < p.S_DropPos.Length; i++)
            {
                p.S_DropPos[i] = PlayerState.Rand.Next(slots.Length);
                int goods = slots[p.S_DropPos[i]];
                int count;
                drops.TryGetValue(goods, out count);
                drops[goods] = count + 1;
            }
            int gold = 0;
            foreach (BuyGold row in ConfigDatabase.Instance.GetList<BuyGold>())
            {
                int count;
                if (row.NeedGoods != null && row.NeedGoods.Length > 1 && drops.TryGetValue(row.NeedGoods[0], out count) && count >= row.NeedGoods[1])
                {
                    gold += row.RewardGold;
                }
            }
            int rate = Math.Max(0, st.Coeff(Building.AttributeType.BuyGoldAdd));
            p.S_AddGold = gold + gold * rate / 100;
            st.Player.Gold += p.S_AddGold;
            st.PushAttribute(s, SnapGamePlayer.SGOLD, st.Player.Gold);
        }
        #endregion

        #region chests and lucky box
        /// <summary>
        /// Draws the chest of a draw-card row (ChestIdx carries the row's Idx, the name of the
        /// client's confirm button): for its fragments or diamonds, or free once a day for the
        /// single draws the client offers free (BRONZE fragment, SILVER diamond; the free-chest
        /// times of the player record).
        /// </summary>
        static void BuyChest(Session s, NetPacket.BuyChest p)
        {
            PlayerState st = s.State;
            DrawCard draw = ConfigDatabase.Instance.GetList<DrawCard>().Find(d => d.Idx == p.ChestIdx);
            if (draw == null)
            {
                throw PlayerState.Refuse("no draw " + p.ChestIdx);
            }
            long now = PlayerState.Now;
            if (draw.FragmentCost > 0 && draw.Quality == DescObject.Quality.BRONZE && now >= st.Player.FreeFragmentChest)
            {
                st.Player.FreeFragmentChest = now + PlayerState.DAY;
            }
            else if (draw.FragmentCost == 0 && draw.DiamondCost > 0 && draw.Quality == DescObject.Quality.SILVER && now >= st.Player.FreeDiamondChest)
            {
                st.Player.FreeDiamondChest = now + PlayerState.DAY;
            }
            else
            {
                if (draw.FragmentCost > st.Player.Fragment)
                {
                    throw PlayerState.Refuse("fragments " + draw.FragmentCost + "/" + st.Player.Fragment);
                }
                st.Player.Fragment -= draw.FragmentCost;
                st.PushAttribute(s, SnapGamePlayer.SFRAGMENT, st.Player.Fragment);
                st.Pay(s, 0, draw.DiamondCost);
            }
            st.PushAttribute(s, SnapGamePlayer.FreeChest, st.Player.FreeFragmentChest, st.Player.FreeDiamondChest);
            p.S_Chest = st.OpenChest(s, draw.ChestIdx);
        }

        /// <summary>
        /// The lucky box board: BOX_CARD_SLOTS products drawn from BoxCardDropGoods, dealt anew on
        /// a refresh (or when all are open); S_State has a bit per slot still closed (the client
        /// shows those cards to draw: GameApp.S2C_BoxCardInfo, UI_Drawcard_Logic.InitCards).
        /// </summary>
        static void BoxCardInfo(Session s, NetPacket.BoxCardInfo p)
        {
            PlayerState st = s.State;
            if (st.BoxCards == null || p.IsRefresh || st.BoxCardState == (1 << BOX_CARD_SLOTS) - 1)
            {
                int[,] drops = GameSetting.Instance.BoxCardDropGoods;
                if (drops == null || drops.GetLength(0) == 0)
                {
                    throw PlayerState.Refuse("no lucky box goods");
                }
                st.BoxCards = new Dictionary<int, int[]>();
                for (int i = 0; i < BOX_CARD_SLOTS; i++)
                {
                    int row = PlayerState.Rand.Next(drops.GetLength(0));
                    st.BoxCards[i] = new int[] { drops[row, 0], drops[row, 1] };
                }
                st.BoxCardState = 0;
            }
            p.S_Rewards = new Product[BOX_CARD_SLOTS];
            for (int i = 0; i < BOX_CARD_SLOTS; i++)
            {
                p.S_Rewards[i] = new Product { Idx = i, GoodsIdx = st.BoxCards[i][0], Count = st.BoxCards[i][1] };
            }
            p.S_State = ~st.BoxCardState & ((1 << BOX_CARD_SLOTS) - 1);
        }

        /// <summary>Opens one closed slot of the board for BOX_CARD_DIAMONDS and gives its goods.</summary>
        static void BuyBoxCard(Session s, NetPacket.BuyBoxCard p)
        {
            PlayerState st = s.State;
            if (st.BoxCards == null || !st.BoxCards.ContainsKey(p.Pos) || (st.BoxCardState & (1 << p.Pos)) != 0)
            {
                throw PlayerState.Refuse("box card " + p.Pos + " not closed");
            }
            st.Pay(s, 0, BOX_CARD_DIAMONDS);
            int[] goods = st.BoxCards[p.Pos];
            st.Give(s, goods[0], goods[1]);
            st.BoxCardState |= 1 << p.Pos;
            p.S_Reward = new Product { Idx = p.Pos, GoodsIdx = goods[0], Count = goods[1] };
        }
        #endregion

        #region shops
        /// <summary>
        /// The recharge entries already bought (GameApp._OnOpenShop shows them sold out); the
        /// offer runs to the end of the day.
        /// </summary>
        static void RechargeShopInfo(Session s, NetPacket.RechargeShopInfo p)
        {
            p.RechargeIdx = s.State.Recharged.ToArray();
            p.EndTime = (PlayerState.Today + 1) * PlayerState.DAY;
        }

        /// <summary>
        /// A shop's stock is every product of its type; it restocks each day, or now for the
        /// diamonds the client shows (CommonShopApp.S2C_ShopInfo: the guild shop's price grows
        /// with the refreshes made, GetGuildShopRefreshDiamond; the others cost 50).
        /// </summary>
        static void ShopInfo(Session s, NetPacket.ShopInfo p)
        {
            PlayerState.ShopState shop = Shop(s.State, p.Type);
            if (p.IsRefresh)
            {
                s.State.Pay(s, 0, p.Type == Product.ProductType.Guild ? WelbeDex.Classes.Utils.GameUtils.GetGuildShopRefreshDiamond(shop.RefreshAmount) : 50);
                shop.Bought = new bool[shop.Products.Count];
                shop.RefreshAmount++;
            }
            p.S_ProductList = new int[shop.Products.Count, 2];
            for (int i = 0; i < shop.Products.Count; i++)
            {
                p.S_ProductList[i, 0] = shop.Products[i].Idx;
                p.S_ProductList[i, 1] = shop.Products[i].Count;
            }
            p.S_IsBuy = (bool[])shop.Bought.Clone();
            p.S_RefreshTime = shop.RefreshTime;
            p.S_RefreshAmount = shop.RefreshAmount;
        }

        private static PlayerState.ShopState Shop(PlayerState st, Product.ProductType type)
        {
            PlayerState.ShopState shop;
            if (!st.Shops.TryGetValue(type, out shop) || PlayerState.Now >= shop.RefreshTime)
            {
                shop = new PlayerState.ShopState();
                shop.Products = ConfigDatabase.Instance.GetList<Product>().FindAll(x => x.Type == type);
                shop.Bought = new bool[shop.Products.Count];
                shop.RefreshTime = (PlayerState.Today + 1) * PlayerState.DAY;
                st.Shops[type] = shop;
            }
            return shop;
        }

        /// <summary>
        /// Buys the product at Pos for its price in its shop's currency (gold, glory or luck), unit
        /// price times count, as the shop screen shows and checks it (UI_CommonShop_Logic).
        /// </summary>
        static void BuyProduct(Session s, NetPacket.BuyProduct p)
        {
            PlayerState st = s.State;
            PlayerState.ShopState shop = Shop(st, p.Type);
            if (p.Pos < 0 || p.Pos >= shop.Products.Count || shop.Products[p.Pos].Idx != p.Idx || shop.Bought[p.Pos])
            {
                throw PlayerState.Refuse("product " + p.Idx + " not on sale at " + p.Pos);
            }
            Product product = shop.Products[p.Pos];
            int gold = product.Type == Product.ProductType.Mine ? product.Gold * product.Count : 0;
            int glory = product.Type == Product.ProductType.LimitedCurrency ? product.Glory * product.Count : 0;
            int luck = product.Type == Product.ProductType.Luck ? product.Luck * product.Count : 0;
            if (glory > st.Player.Glory || luck > st.Player.Luck)
            {
                throw PlayerState.Refuse("glory or luck short for " + p.Idx);
            }
            st.Pay(s, gold, 0);
            if (glory > 0)
            {
                st.Player.Glory -= glory;
                s.Push(new NetPacket.SnapshotGuild { Glory = st.Player.Glory, GuildName = st.Player.GuildName, NextApplyGuildTime = st.Player.NextApplyGuildTime });
            }
            if (luck > 0)
            {
                st.Player.Luck -= luck;
                st.PushAttribute(s, SnapGamePlayer.SLUCK, st.Player.Luck);
            }
            st.Give(s, product.GoodsIdx, Math.Max(1, product.Count));
            shop.Bought[p.Pos] = true;
            p.S_GoodsCount = Math.Max(1, product.Count);
            p.S_Remain = 0;
            p.S_IsBuy = true;
        }
        #endregion

        #region mail
        /// <summary>A page of mails, newest first; S_Count counts the mails not yet taken.</summary>
        static void GetMailList(Session s, NetPacket.GetMailList p)
        {
            List<Mail> mails = s.State.Mails;
            int size = p.Count > 0 ? p.Count : mails.Count;
            int first = Math.Max(0, p.Page) * size;
            p.S_MailList = new List<Mail>();
            for (int i = mails.Count - 1 - first; i >= 0 && p.S_MailList.Count < size; i--)
            {
                p.S_MailList.Add(mails[i]);
            }
            p.S_Count = mails.Count;
        }

        /// <summary>Takes a mail's rewards and hero (C_MailIdx 0: every mail) and deletes it.</summary>
        static void ReceiveMail(Session s, NetPacket.ReceiveMail p)
        {
            PlayerState st = s.State;
            List<Mail> taken = p.C_MailIdx == 0 ? new List<Mail>(st.Mails) : st.Mails.FindAll(m => m.Idx == p.C_MailIdx);
            if (taken.Count == 0)
            {
                throw PlayerState.Refuse("no mail " + p.C_MailIdx);
            }
            foreach (Mail mail in taken)
            {
                st.Player.Gold += mail.Gold;
                st.Player.FreeDiamond += mail.Diamond;
                st.Player.Fragment += mail.Fragment;
                for (int i = 0; mail.Rewards != null && i < mail.Rewards.GetLength(0); i++)
                {
                    st.Give(s, mail.Rewards[i, 0], mail.Rewards[i, 1]);
                }
                if (mail.HeroId > 0 && st.AddHero(mail.HeroId) != null)
                {
                    p.S_HeroIdx = mail.HeroId;
                    s.Push(st.SyncHero());
                }
                st.Mails.Remove(mail);
            }
            st.PushAttribute(s, SnapGamePlayer.SGOLD, st.Player.Gold);
            st.PushAttribute(s, SnapGamePlayer.SFRAGMENT, st.Player.Fragment);
            st.PushDiamond(s);
            s.Push(new NetPacket.SnapshotMail { Count = st.Mails.Count });
        }
        #endregion

        #region sign-in and seven days
        static void EveryDaySignInfo(Session s, NetPacket.EveryDaySignInfo p)
        {
            PlayerState st = s.State;
            p.S_Sigened = st.SignDay == PlayerState.Today;
            p.S_Passed = st.SignPassed;
            p.S_RewardState = st.SignRewardState;
        }

        /// <summary>The sign-in rows of an Activity type, by Step (as the sign-in screen shows them).</summary>
        private static List<Activity> SignRows(Activity.ActivityType type)
        {
            List<Activity> rows = Activity.ActivityFetcher.GetActivitysByType(type);
            rows.Sort((x, y) => x.Step.CompareTo(y.Step));
            return rows;
        }

        /// <summary>Signs today in; the day's chest is the AT_Per_Period row of the day in the seven-day cycle.</summary>
        static void EveryDaySignReward(Session s, NetPacket.EveryDaySignReward p)
        {
            PlayerState st = s.State;
            if (st.SignDay == PlayerState.Today)
            {
                throw PlayerState.Refuse("signed in today already");
            }
            List<Activity> days = SignRows(Activity.ActivityType.AT_Per_Period);
            if (days.Count == 0)
            {
                throw PlayerState.Refuse("no sign-in days");
            }
            p.S_Chest = st.OpenChest(s, days[st.SignPassed % days.Count].ChestIdx);
            st.SignDay = PlayerState.Today;
            st.SignPassed++;
            st.Player.Signed = true;
            p.S_Signed = true;
            p.S_Passed = st.SignPassed;
        }

        /// <summary>
        /// Claims the cumulative chest whose Step is BoxPos (the client sends the chest's day
        /// count, UI_DailySignin_Logic.BoxPos): the AT_Add_Period row open once the player has
        /// signed in its Step days; its place in the Step order is its reward-state bit.
        /// </summary>
        static void SignAmountReward(Session s, NetPacket.SignAmountReward p)
        {
            PlayerState st = s.State;
            List<Activity> boxes = SignRows(Activity.ActivityType.AT_Add_Period);
            int pos = boxes.FindIndex(b => b.Step == p.BoxPos);
            int bit = 1 << pos;
            if (pos < 0 || (st.SignRewardState & bit) != 0 || st.SignPassed < boxes[pos].Step)
            {
                throw PlayerState.Refuse("sign chest " + p.BoxPos + " not open");
            }
            st.SignRewardState |= bit;
            p.S_Chest = st.OpenChest(s, boxes[pos].ChestIdx);
            p.S_RewardState = st.SignRewardState;
        }

        static void SevenDaySignInfo(Session s, NetPacket.SevenDaySignInfo p)
        {
            p.S_Pos = s.State.SevenDayPos;
            p.S_RewardMark = s.State.SevenDayMark;
        }

        /// <summary>
        /// Throws the die (one SevenDayGoodsIdx from the bag): 1 to 6 points on; the chests of the
        /// SevenDaySign rows passed. The last point ends the lap: the board starts over before
        /// its first point and a mushroom of the five is found (DuobaoUIController: the lap's
        /// final mushroom); a new one gives the SevenDayCollectionAward chest of the mushrooms
        /// collected (all five start the collection over), one already held
        /// SevenDaySameDiamondAward diamonds.
        /// </summary>
        static void SevenDaySignReward(Session s, NetPacket.SevenDaySignReward p)
        {
            PlayerState st = s.State;
            st.PayItem(s, GameSetting.Instance.SevenDayGoodsIdx, 1);
            int roll = PlayerState.Rand.Next(1, 7);
            int from = st.SevenDayPos;
            int to = Math.Min(from + roll, SEVEN_DAY_POINTS);
            List<SevenDaySign> points = ConfigDatabase.Instance.GetList<SevenDaySign>();
            p.S_Rewards = new Chest[to - from];
            for (int i = 0; i < p.S_Rewards.Length; i++)
            {
                int point = from + i;
                if (point < points.Count && points[point].ChestIdx > 0)
                {
                    p.S_Rewards[i] = st.OpenChest(s, points[point].ChestIdx);
                }
            }
            p.S_Mark = -1;
            if (to >= SEVEN_DAY_POINTS)
            {
                p.S_Mark = PlayerState.Rand.Next(MUSHROOMS);
                if ((st.SevenDayMark & (1 << p.S_Mark)) != 0)
                {
                    st.Player.FreeDiamond += GameSetting.Instance.SevenDaySameDiamondAward;
                    st.PushDiamond(s);
                }
                else
                {
                    st.SevenDayMark |= 1 << p.S_Mark;
                    int collected = 0;
                    for (int i = 0; i < MUSHROOMS; i++)
                    {
                        collected += (st.SevenDayMark >> i) & 1;
                    }
                    int[] awards = GameSetting.Instance.SevenDayCollectionAward;
                    if (awards != null && collected <= awards.Length)
                    {
                        p.S_BigReward = st.OpenChest(s, awards[collected - 1]);
                    }
                    if (collected == MUSHROOMS)
                    {
                        st.SevenDayMark = 0;
                    }
                }
                st.SevenDayPos = 0;
                p.S_SignIdx = 0;
            }
            else
            {
                st.SevenDayPos = to;
                p.S_SignIdx = to;
            }
        }
        #endregion
    }
}
