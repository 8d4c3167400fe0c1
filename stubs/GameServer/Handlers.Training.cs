// Stand-in for the game server's hero, equipment, building, kitchen and chapter-bot requests (see
// Program.cs).
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using WelbeDex.Classes.Utils;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    public static partial class Handlers
    {
        // Timed tasks are sped up for diamonds at the price the client shows: whole steps of
        // the time left times the diamonds a step, plus one (BuildingUIController._OnAddSpeed:
        // ShortBuildingCost [seconds, diamonds]; HeroQualityUpUIController.OnShortenUpHeroCD:
        // ShortUpQualityCost [milliseconds, diamonds]; UI_KitchenNew_Temp_Logic.ShortCost: the
        // dish's ShortenTime (milliseconds) and ShortenTimeGold).

        private static int SpeedUpCost(long stepMs, long diamonds, long leftMs)
        {
            if (leftMs <= 0 || stepMs <= 0)
            {
                return 0;
            }
            return (int)(leftMs / stepMs * diamonds + 1);
        }

        private static void PushHero(Session s, int pos)
        {
            Hero hero = s.State.Heroes[pos];
            s.Push(new NetPacket.SnapshotHero
            {
                Pos = pos, Idx = hero.Idx, Level = hero.Level, Exp = hero.Exp, State = hero.HeroState,
                SkillCard = hero.SkillCardPool, EquipList = hero.EquipmentList
            });
        }

        #region heroes
        /// <summary>Feeds bag food to a hero: the food's exp, levelling up as GetHeroMaxExp counts.</summary>
        static void IncreaseHeroExp(Session s, NetPacket.IncreaseHeroExp p)
        {
            PlayerState st = s.State;
            Hero hero = st.HeroByIdx(p.HeroIdx);
            if (hero == null || p.Foods == null)
            {
                throw PlayerState.Refuse("no hero " + p.HeroIdx);
            }
            int exp = 0;
            for (int i = 0; i < p.Foods.GetLength(0); i++)
            {
                Goods food = Goods.GoodsFetcher.GetGoodsCopy(p.Foods[i, 0]);
                if (food == null)
                {
                    throw PlayerState.Refuse("no food " + p.Foods[i, 0]);
                }
                st.PayItem(s, food.Idx, p.Foods[i, 1]);
                exp += food.Exp * p.Foods[i, 1];
            }
            hero.Exp += exp;
            float need = GameUtils.GetHeroMaxExp(hero.Level, hero);
            while (need > 0 && hero.Exp >= need && hero.Level < hero.MaxLevel)
            {
                hero.Exp -= (int)need;
                hero.Level++;
                need = GameUtils.GetHeroMaxExp(hero.Level, hero);
            }
            hero.CalculatedProperties();
            PushHero(s, st.Heroes.IndexOf(hero));
        }

        /// <summary>Sets the skill cards of the hero at Pos.</summary>
        static void SetSkillCard(Session s, NetPacket.SetSkillCard p)
        {
            Hero hero = s.State.HeroAt(p.Pos);
            hero.SkillCardPool = p.SkillCard;
            PushHero(s, p.Pos);
        }

        /// <summary>Recruits a hero for its fragments (FragmentIdx x FragmentAmount) and RecruitGold.</summary>
        static void CompoundHero(Session s, NetPacket.CompoundHero p)
        {
            PlayerState st = s.State;
            Hero row = Hero.HeroFetcher.GetHeroCopy(p.HeroIdx);
            if (row == null || st.HeroByIdx(p.HeroIdx) != null)
            {
                throw PlayerState.Refuse("hero " + p.HeroIdx + " not recruitable");
            }
            st.PayItem(s, row.FragmentIdx, row.FragmentAmount);
            st.Pay(s, row.RecruitGold, 0);
            st.AddHero(p.HeroIdx);
            s.Push(st.SyncHero());
        }

        /// <summary>
        /// Sells figures for their hero's fragments (UnpackIdx x UnpackAmount) or melts them into
        /// mix material (MixIdx x MixAmount); the reply lists what was got.
        /// </summary>
        static void ConsumeFigure(Session s, NetPacket.ConsumeFigure p)
        {
            PlayerState st = s.State;
            Dictionary<int, int> got = new Dictionary<int, int>();
            foreach (int figureIdx in p.FigureIdx ?? new int[0])
            {
                int pos = st.Figures.FindIndex(f => f[0] == figureIdx);
                Figure figure = Goods.GoodsFetcher.GetGoodsCopy(figureIdx) as Figure;
                if (pos < 0 || figure == null)
                {
                    throw PlayerState.Refuse("no figure " + figureIdx);
                }
                int amount = st.Figures[pos][1];
                st.Figures[pos][1] = 0;
                s.Push(new NetPacket.SnapshotFigure { Pos = pos, FigureIdx = figureIdx, Amount = 0 });
                int goods = p.IsMelt ? figure.MixIdx : figure.UnpackIdx;
                int each = p.IsMelt ? figure.MixAmount : figure.UnpackAmount;
                int count;
                got.TryGetValue(goods, out count);
                got[goods] = count + each * amount;
            }
            st.Figures.RemoveAll(f => f[1] <= 0);
            p.S_GoodsIdx = new int[got.Count];
            p.S_Amount = new int[got.Count];
            int i = 0;
            foreach (KeyValuePair<int, int> pair in got)
            {
                st.Give(s, pair.Key, pair.Value);
                p.S_GoodsIdx[i] = pair.Key;
                p.S_Amount[i] = pair.Value;
                i++;
            }
            s.Push(st.SyncGoods());
        }

        /// <summary>
        /// A talk with a hero costs its TalkGoods; a good outcome (StateIdx > 0) wins that many of
        /// the hero's fragments (the "+N" the talk screen shows by its fragment count). HeroIdx is
        /// the hero's idx if the player has the hero, else its FragmentIdx
        /// (UI_HeroConversine_Logic.GetMsgIdx).
        /// </summary>
        static void HeroChatResult(Session s, NetPacket.HeroChatResult p)
        {
            PlayerState st = s.State;
            Hero hero = st.HeroByIdx(p.HeroIdx) ?? ConfigDatabase.Instance.GetList<Hero>().Find(h => h.FragmentIdx == p.HeroIdx);
            if (hero == null)
            {
                throw PlayerState.Refuse("no hero " + p.HeroIdx);
            }
            if (hero.TalkGoods != null && hero.TalkGoods.Length > 1)
            {
                st.PayItem(s, hero.TalkGoods[0], hero.TalkGoods[1]);
            }
            p.S_AddAmount = Math.Max(0, p.StateIdx);
            if (p.S_AddAmount > 0)
            {
                st.Give(s, hero.FragmentIdx, p.S_AddAmount);
            }
        }

        /// <summary>
        /// Starts a hero's quality-up for UpQualityGold and UpQualityGoods1: the trial of the
        /// CrusadeTask row whose HeroId is the hero (HeroTrainingUIController finds a hero's running
        /// trial so; the quality-up page shows that task's name, time, difficulty, success rate and
        /// hero), running for its BotTime; a hero with no next star (the row at Idx + 1) has none.
        /// </summary>
        static void UpgradeHeroQuality(Session s, NetPacket.UpgradeHeroQuality p)
        {
            PlayerState st = s.State;
            Hero hero = st.HeroAt(p.HeroPos);
            if (st.UpHeroBots.Exists(b => b.HeroPos != null && b.HeroPos.Length > 0 && b.HeroPos[0] == p.HeroPos))
            {
                throw PlayerState.Refuse("hero at " + p.HeroPos + " is already training");
            }
            CrusadeTask trial = ConfigDatabase.Instance.GetList<CrusadeTask>().Find(t => t.HeroId == hero.Idx);
            if (trial == null)
            {
                throw PlayerState.Refuse("hero " + hero.Idx + " has no next star");
            }
            if (hero.UpQualityGoods1 != null && hero.UpQualityGoods1.Length > 1)
            {
                st.PayItem(s, hero.UpQualityGoods1[0], hero.UpQualityGoods1[1]);
            }
            st.Pay(s, hero.UpQualityGold, 0);
            UpHeroBotting bot = new UpHeroBotting();
            bot.Idx = st.NextBotIdx++;
            bot.Type = Notification.NType.UpgradeHero;
            bot.HeroPos = new int[] { p.HeroPos };
            bot.CrusadeTask = trial;
            bot.EndTime = PlayerState.Now + trial.BotTime;
            bot.AlarmTime = bot.EndTime;
            st.UpHeroBots.Add(bot);
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.UpgradeHero, Operator = 0, Pos = st.UpHeroBots.Count - 1, Botting = bot });
        }

        static void ShortenUpHeroCD(Session s, NetPacket.ShortenUpHeroCD p)
        {
            PlayerState st = s.State;
            // The client sends the task's place in its quality-up list (C2S_ShortenUpHeroCD).
            int pos = p.Idx;
            if (pos < 0 || pos >= st.UpHeroBots.Count)
            {
                throw PlayerState.Refuse("no quality-up " + p.Idx);
            }
            UpHeroBotting bot = st.UpHeroBots[pos];
            long[] rate = GameSetting.Instance.ShortUpQualityCost;
            st.Pay(s, 0, SpeedUpCost(rate[0], rate[1], bot.EndTime - PlayerState.Now));
            bot.EndTime = PlayerState.Now;
            bot.AlarmTime = bot.EndTime;
            p.S_NewTime = bot.EndTime;
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.UpgradeHero, Operator = 1, Pos = pos, Botting = bot });
        }

        /// <summary>
        /// Ends a finished quality-up, found by its place in the quality-up list as the client
        /// sends it (HeroQualityUpUIController.OnUpgradeTimeOver): at the trial's success rate the
        /// hero becomes its next star, the hero row at Idx + 1 (as the quality-up page shows it),
        /// with its level, exp, state, cards and equipment; a failed trial leaves it as it is.
        /// </summary>
        static void ReceiveUpHeroBot(Session s, NetPacket.ReceiveUpHeroBot p)
        {
            PlayerState st = s.State;
            int pos = p.Idx;
            if (pos < 0 || pos >= st.UpHeroBots.Count || st.UpHeroBots[pos].EndTime > PlayerState.Now)
            {
                throw PlayerState.Refuse("quality-up " + p.Idx + " not done");
            }
            UpHeroBotting bot = st.UpHeroBots[pos];
            st.UpHeroBots.RemoveAt(pos);
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.UpgradeHero, Operator = 2, Pos = pos, Botting = bot });
            Hero hero = st.HeroAt(bot.HeroPos[0]);
            Hero next = Hero.HeroFetcher.GetHeroCopy(bot.CrusadeTask.HeroId + 1);
            p.S_Success = next != null && PlayerState.Rand.Next(100) < bot.CrusadeTask.Probability;
            if (p.S_Success)
            {
                next.Level = hero.Level;
                next.Exp = hero.Exp;
                next.HeroState = hero.HeroState;
                next.SkillCardPool = hero.SkillCardPool;
                next.EquipmentList = hero.EquipmentList;
                next.CalculatedProperties();
                st.Heroes[bot.HeroPos[0]] = next;
                s.Push(st.SyncHero());
            }
            p.S_HeroPos = bot.HeroPos[0];
        }
        #endregion

        #region equipment
        /// <summary>Identifies an ore: it is opened as the chest it is.</summary>
        static void OpenEquipmentChest(Session s, NetPacket.OpenEquipmentChest p)
        {
            PlayerState st = s.State;
            int count;
            if (!st.EquipChests.TryGetValue(p.Idx, out count) || count <= 0)
            {
                throw PlayerState.Refuse("no ore " + p.Idx);
            }
            st.EquipChests[p.Idx] = count - 1;
            s.Push(new NetPacket.SnapshotEquipmentChest { Idx = p.Idx, Count = count - 1 });
            p.S_Chest = st.OpenChest(s, p.Idx);
        }

        /// <summary>
        /// Action 0: EquipEid is the hero's new equipment list (an eid per part, -1 empty); 1: the
        /// piece EquipEid[0] goes up a level for its NeedCrystal crystals; 2: the pieces of EquipEid
        /// are taken apart into their UnpackAmount[0] crystals (what the smithy and the piece's page
        /// show as its gain and the crystal count), the Chip item.
        /// </summary>
        static void UpdateEquipmentMessage(Session s, NetPacket.UpdateEquipmentMessage p)
        {
            PlayerState st = s.State;
            int[] eids = p.EquipEid ?? new int[0];
            switch (p.Action)
            {
                case 0:
                    {
                        Hero hero = st.HeroAt(p.HeroPos);
                        foreach (int old in hero.EquipmentList ?? new int[0])
                        {
                            SetEquipUse(s, old, false);
                        }
                        hero.EquipmentList = new int[eids.Length];
                        for (int i = 0; i < eids.Length; i++)
                        {
                            hero.EquipmentList[i] = eids[i] > 0 ? eids[i] : 0;
                            SetEquipUse(s, eids[i], true);
                        }
                        hero.CalculatedProperties();
                        PushHero(s, p.HeroPos);
                        break;
                    }
                case 1:
                    {
                        Equipment piece = st.Equipments.Find(e => eids.Length > 0 && e.Eid == eids[0]);
                        if (piece == null || piece.Level >= piece.MaxLevel)
                        {
                            throw PlayerState.Refuse("equipment cannot level up");
                        }
                        if (piece.NeedCrystal > st.Player.Crystal)
                        {
                            throw PlayerState.Refuse("crystals " + piece.NeedCrystal + "/" + st.Player.Crystal);
                        }
                        st.Player.Crystal -= piece.NeedCrystal;
                        st.PushAttribute(s, SnapGamePlayer.CRYSTAL, st.Player.Crystal);
                        piece.Level++;
                        s.Push(new NetPacket.SnapshotEquipment { Idx = piece.Idx, Amount = 1, Eid = piece.Eid, IsUse = piece.IsUse, Level = piece.Level });
                        break;
                    }
                case 2:
                    {
                        Dictionary<int, int> got = new Dictionary<int, int>();
                        Item crystal = ConfigDatabase.Instance.GetList<Item>().Find(i => i.IType == Item.Type.Chip);
                        foreach (int eid in eids)
                        {
                            Equipment piece = st.Equipments.Find(e => e.Eid == eid);
                            if (piece == null || piece.IsUse)
                            {
                                throw PlayerState.Refuse("equipment " + eid + " cannot be taken apart");
                            }
                            st.Equipments.Remove(piece);
                            s.Push(new NetPacket.SnapshotEquipment { Idx = piece.Idx, Amount = 0, Eid = piece.Eid, IsUse = false, Level = piece.Level });
                            if (piece.UnpackAmount != null && piece.UnpackAmount.Length > 0)
                            {
                                int count;
                                got.TryGetValue(crystal.Idx, out count);
                                got[crystal.Idx] = count + piece.UnpackAmount[0];
                            }
                        }
                        p.S_GoodsInfo = new int[got.Count, 2];
                        int row = 0;
                        foreach (KeyValuePair<int, int> pair in got)
                        {
                            st.Give(s, pair.Key, pair.Value);
                            p.S_GoodsInfo[row, 0] = pair.Key;
                            p.S_GoodsInfo[row, 1] = pair.Value;
                            row++;
                        }
                        break;
                    }
                default:
                    throw PlayerState.Refuse("unknown equipment action " + p.Action);
            }
        }

        private static void SetEquipUse(Session s, int eid, bool use)
        {
            Equipment piece = s.State.Equipments.Find(e => e.Eid == eid);
            if (piece != null && piece.IsUse != use)
            {
                piece.IsUse = use;
                s.Push(new NetPacket.SnapshotEquipment { Idx = piece.Idx, Amount = 1, Eid = piece.Eid, IsUse = use, Level = piece.Level });
            }
        }
        #endregion

        #region buildings
        /// <summary>The Building row one level above the given one, or null at the top.</summary>
        private static Building NextLevel(Building building)
        {
            Building next = ConfigDatabase.Instance.GetList<Building>().Find(b => b.BType == building.BType && b.Level == building.Level + 1);
            return next == null ? null : Building.BuildingFetcher.GetBuildingByIdx(next.Idx);
        }

        /// <summary>Starts upgrading a building for its UpLevelGold; it takes UpLevelTime milliseconds.</summary>
        static void UpgradeBuild(Session s, NetPacket.UpgradeBuild p)
        {
            PlayerState st = s.State;
            Building row = Building.BuildingFetcher.GetBuildingByIdx(p.BuildIdx);
            Building building = row == null ? null : st.BuildingOf(row.BType);
            if (building == null || building.EndTime > 0 || NextLevel(building) == null)
            {
                throw PlayerState.Refuse("building " + p.BuildIdx + " cannot be upgraded");
            }
            st.Pay(s, building.UpLevelGold, 0);
            building.EndTime = PlayerState.Now + building.UpLevelTime;
            p.S_EndTime = building.EndTime;
        }

        /// <summary>
        /// Finishes an upgrade whose time is up (or pays ShortBuildingCost to end it now): the
        /// building becomes its next level's row. S_EndTime 0 means done.
        /// </summary>
        static void ConfirmUpgradeBuild(Session s, NetPacket.ConfirmUpgradeBuild p)
        {
            PlayerState st = s.State;
            Building building = st.BuildingOf((Building.Type)p.BuildType);
            if (building == null || building.EndTime == 0)
            {
                throw PlayerState.Refuse("building " + p.BuildType + " is not upgrading");
            }
            if (p.IsSpeedUp)
            {
                int[] rate = GameSetting.Instance.ShortBuildingCost;
                st.Pay(s, 0, SpeedUpCost(rate[0] * 1000L, rate[1], building.EndTime - PlayerState.Now));
                building.EndTime = PlayerState.Now;
            }
            if (building.EndTime > PlayerState.Now)
            {
                p.S_BuildIdx = building.Idx;
                p.S_EndTime = building.EndTime;
                return;
            }
            Building next = NextLevel(building);
            next.EndTime = 0;
            st.Buildings[st.Buildings.IndexOf(building)] = next;
            p.S_BuildIdx = next.Idx;
            p.S_EndTime = 0;
            s.Push(new NetPacket.SnapshotBuilding { BuildIdx = next.Idx });
        }
        #endregion

        #region kitchen
        /// <summary>Cooks FoodNum of a food at an idle kitchen station: its CompoundGold and materials per piece, CompoundTime seconds each.</summary>
        static void AddCompoundGoods(Session s, NetPacket.AddCompoundGoods p)
        {
            PlayerState st = s.State;
            Item food = Goods.GoodsFetcher.GetGoodsCopy(p.FoodIdx) as Item;
            if (food == null || !food.IsCompound || p.FoodNum <= 0 || p.Pos < 0 || p.Pos >= st.KitchenBots.Count || st.KitchenBots[p.Pos].GoodsIdx > 0)
            {
                throw PlayerState.Refuse("cannot cook " + p.FoodIdx);
            }
            foreach (int[] material in new int[][] { food.CompoundMaterial1, food.CompoundMaterial2, food.CompoundMaterial3 })
            {
                if (material != null && material.Length > 1)
                {
                    st.PayGoods(s, material[0], material[1] * p.FoodNum);
                }
            }
            st.Pay(s, food.CompoundGold * p.FoodNum, 0);
            KitchenBotting bot = st.KitchenBots[p.Pos];
            bot.GoodsIdx = p.FoodIdx;
            bot.GoodsAmount = p.FoodNum;
            bot.Capacity = p.Pos;
            bot.EndTime = PlayerState.Now + food.CompoundTime * 1000L * p.FoodNum;
            bot.AlarmTime = bot.EndTime;
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Kitchen, Operator = 1, Pos = p.Pos, Botting = bot });
        }

        /// <summary>One more kitchen slot for ExpandCompoundQueueCost diamonds, up to KitchenMaxCapacity.</summary>
        static void ExpandCompoundQueue(Session s, NetPacket.ExpandCompoundQueue p)
        {
            PlayerState st = s.State;
            if (st.KitchenSlots >= GameSetting.Instance.KitchenMaxCapacity)
            {
                throw PlayerState.Refuse("kitchen is full size");
            }
            st.Pay(s, 0, GameSetting.Instance.ExpandCompoundQueueCost);
            st.KitchenSlots++;
            st.KitchenBots.Add(st.IdleKitchen());
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Kitchen, Operator = 0, Pos = st.KitchenBots.Count - 1, Botting = st.KitchenBots[st.KitchenBots.Count - 1] });
        }

        static void ShortenCompoundGoods(Session s, NetPacket.ShortenCompoundGoods p)
        {
            PlayerState st = s.State;
            if (p.CompoundPos < 0 || p.CompoundPos >= st.KitchenBots.Count || st.KitchenBots[p.CompoundPos].GoodsIdx <= 0)
            {
                throw PlayerState.Refuse("nothing cooking at " + p.CompoundPos);
            }
            KitchenBotting bot = st.KitchenBots[p.CompoundPos];
            Item food = Goods.GoodsFetcher.GetGoodsCopy(bot.GoodsIdx) as Item;
            st.Pay(s, 0, food == null ? 0 : SpeedUpCost(food.ShortenTime, food.ShortenTimeGold, bot.EndTime - PlayerState.Now));
            bot.EndTime = PlayerState.Now;
            bot.AlarmTime = bot.EndTime;
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Kitchen, Operator = 1, Pos = p.CompoundPos, Botting = bot });
        }

        static void ReceiveCompoundGoods(Session s, NetPacket.ReceiveCompoundGoods p)
        {
            PlayerState st = s.State;
            if (p.CompoundPos < 0 || p.CompoundPos >= st.KitchenBots.Count || st.KitchenBots[p.CompoundPos].GoodsIdx <= 0 || st.KitchenBots[p.CompoundPos].EndTime > PlayerState.Now)
            {
                throw PlayerState.Refuse("nothing cooked at " + p.CompoundPos);
            }
            KitchenBotting bot = st.KitchenBots[p.CompoundPos];
            st.KitchenBots[p.CompoundPos] = st.IdleKitchen();
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Kitchen, Operator = 1, Pos = p.CompoundPos, Botting = st.KitchenBots[p.CompoundPos] });
            p.S_Chest = st.GiveAsChest(s, 0, new int[,] { { bot.GoodsIdx, bot.GoodsAmount } });
        }
        #endregion

        #region chapter bots
        /// <summary>Sends heroes to farm a chapter for its BottingCostVigor; it takes BottingTime seconds.</summary>
        static void AddChapterBot(Session s, NetPacket.AddChapterBot p)
        {
            PlayerState st = s.State;
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(p.ChapterIdx);
            if (chapter == null || !chapter.IsBotting || st.ChapterBots.Exists(b => b.Idx == p.ChapterIdx) || p.HeroPos == null || p.HeroPos.Length == 0)
            {
                throw PlayerState.Refuse("chapter " + p.ChapterIdx + " cannot be farmed");
            }
            foreach (int pos in p.HeroPos)
            {
                st.HeroAt(pos);
            }
            st.PayVigor(s, chapter.BottingCostVigor);
            ChapterBotting bot = new ChapterBotting();
            bot.Idx = p.ChapterIdx;
            bot.Type = Notification.NType.Chapter;
            bot.HeroPos = p.HeroPos;
            bot.EndTime = PlayerState.Now + chapter.BottingTime * 1000L;
            bot.AlarmTime = bot.EndTime;
            st.ChapterBots.Add(bot);
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Chapter, Operator = 0, Pos = st.ChapterBots.Count - 1, Botting = bot });
        }

        /// <summary>
        /// Ends a chapter farm (if sped up, paying ChangeTimeCost [seconds, diamonds] per whole
        /// step left, plus one, as RakeMapUIController shows it): its UiDropIdx goods, and the
        /// chapter's FixLevel times 10 exp for each hero.
        /// </summary>
        static void ReceiveChapterBot(Session s, NetPacket.ReceiveChapterBot p)
        {
            PlayerState st = s.State;
            int pos = st.ChapterBots.FindIndex(b => b.Idx == p.ChapterIdx);
            Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(p.ChapterIdx);
            if (pos < 0 || chapter == null)
            {
                throw PlayerState.Refuse("chapter " + p.ChapterIdx + " is not farmed");
            }
            ChapterBotting bot = st.ChapterBots[pos];
            long left = bot.EndTime - PlayerState.Now;
            if (left > 0)
            {
                if (!p.IsSpeedUp)
                {
                    throw PlayerState.Refuse("chapter farm not done");
                }
                long[] rate = chapter.ChangeTimeCost;
                st.Pay(s, 0, rate != null && rate.Length > 1 ? SpeedUpCost(rate[0] * 1000L, rate[1], left) : 0);
            }
            st.ChapterBots.RemoveAt(pos);
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Chapter, Operator = 2, Pos = pos, Botting = bot });
            p.S_Chest = st.GiveAsChest(s, chapter.SectionChestIdx, chapter.UiDropIdx);
            p.S_AddExps = new int[bot.HeroPos.Length];
            for (int i = 0; i < bot.HeroPos.Length; i++)
            {
                Hero hero = st.HeroAt(bot.HeroPos[i]);
                p.S_AddExps[i] = Math.Max(1, chapter.FixLevel) * 10;
                hero.Exp += p.S_AddExps[i];
                float need = GameUtils.GetHeroMaxExp(hero.Level, hero);
                while (need > 0 && hero.Exp >= need && hero.Level < hero.MaxLevel)
                {
                    hero.Exp -= (int)need;
                    hero.Level++;
                    need = GameUtils.GetHeroMaxExp(hero.Level, hero);
                }
                hero.CalculatedProperties();
            }
            // The client works out the heroes' new levels from their old ones and S_AddExps, so
            // the heroes follow the reply.
            s.PushAfter(st.SyncHero());
        }

        static void CancelChapterBot(Session s, NetPacket.CancelChapterBot p)
        {
            PlayerState st = s.State;
            int pos = st.ChapterBots.FindIndex(b => b.Idx == p.ChapterIdx);
            if (pos < 0)
            {
                throw PlayerState.Refuse("chapter " + p.ChapterIdx + " is not farmed");
            }
            ChapterBotting bot = st.ChapterBots[pos];
            st.ChapterBots.RemoveAt(pos);
            s.Push(new NetPacket.SnapshotBot { Type = Notification.NType.Chapter, Operator = 2, Pos = pos, Botting = bot });
        }
        #endregion
    }
}
