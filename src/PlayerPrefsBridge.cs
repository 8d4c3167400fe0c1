/*
 * Keeps one shared, client-side copy of the logged-in player's state and keeps it in step with the
 * server. The state covers scalar profile and currency fields in a GamePlayer, separate
 * InventoryList stores for heroes, goods, heirlooms, figures, equipment and equipment chests,
 * daily and guide task maps, friend data, and building and botting data held by a BottingManager.
 * Init registers one handler per protocol id; each handler decodes its packet through
 * ProtocolBridge and writes the result here. "Sync" handlers clear a store and rebuild it, while
 * "Snapshot" handlers patch one entry or field. Some choices live on the device under keys that
 * include the player Idx, so they depend on the player snapshot having arrived first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using WelbeDex.Classes.Manager;
using WelbeDex.Classes.DataDesc.Enum;

using WelbeDex.Classes.DataDesc.Serialize;


public class PlayerPrefsBridge
{
    /// <summary>
    /// Built once when the type is first touched. Together with the private constructor, this makes
    /// Instance the only object, so every network handler and every UI caller reads and writes the
    /// same state.
    /// </summary>
    private static readonly PlayerPrefsBridge mInstance = new PlayerPrefsBridge();

    /// <summary>
    /// S2C_SnapshotPlayer only ever picks Always or Never. The ShowActivityState setter stores
    /// something for those two values and stores nothing for Once, so Once lasts only in memory for
    /// the current session.
    /// </summary>
    public enum ShowActivity { Always, Once, Never }

    private PlayerPrefsBridge()
    {
    }

    public static PlayerPrefsBridge Instance {
        get {
            return mInstance;
        }
    }

    /// <summary>
    /// Holds the scalar player fields that most properties below read through. Init replaces it and
    /// S2C_SnapshotPlayer fills it field by field, so it stays empty until that packet arrives.
    /// </summary>
    private GamePlayer mGamePlayer = new GamePlayer();

    private InventoryList mSpriteInventory = new InventoryList(InventoryList.InventoryType.Sprite);
    private InventoryList mGoodsInventory = new InventoryList(InventoryList.InventoryType.Goods);
    private InventoryList mHeirloomInventory = new InventoryList(InventoryList.InventoryType.Heirloom);
    /// <summary>
    /// Unlike the other inventories, this one has no initializer and is first created in Init.
    /// S2C_SyncGoods and every figure getter therefore need Init to have run first.
    /// </summary>
    private InventoryList mFigureInventory;
    private InventoryList mEquipChestInventory = new InventoryList(InventoryList.InventoryType.EquipmentChest);
    private InventoryList mEquipInventory = new InventoryList(InventoryList.InventoryType.Equipment);
    /// <summary>
    /// Also created only in Init. S2C_SyncGuide checks it for null, but S2C_SyncTaskList and the
    /// public getter do not.
    /// </summary>
    private List<int> mOffshootGuideList;

    /// <summary>
    /// Holds one int[4] per GamePlayer.PresetType value, indexed by the enum's int value. Each slot
    /// holds a hero idx, and 0 marks an empty slot. InitPresetQueue builds it from device storage,
    /// and the preset properties further down filter it.
    /// </summary>
    private int[][] mPresetQueue;
    /// <summary>
    /// The challenge chapter index is kept here rather than in mGamePlayer. Both the dungeon
    /// snapshot and the ChallengeIdx attribute snapshot set it.
    /// </summary>
    private int mChallengeIdx;

    /// <summary>
    /// Maps task idx to Task. The 18 is only the starting capacity, not a limit on the number of
    /// tasks.
    /// </summary>
    private Dictionary<int, Task> mEverydayTask = new Dictionary<int, Task>(18);
    private Dictionary<int, Task> mGuideTask = new Dictionary<int, Task>(18);

    /// <summary>
    /// Holds the building and botting data. GetBuilding, and through it MaxVigor and the Vigor
    /// property, read it, so vigor values depend on the bot sync having run.
    /// </summary>
    private BottingManager mBottingManager = new BottingManager();

    //验证
    private string mToken = string.Empty;
    /// <summary>
    /// 玩家初始化服务器的数据
    /// </summary>
    public void Init()
    {
        // Each handler is keyed by its category and id. OnDestroy passes null for the same pairs,
        // so any handler added here needs a matching line there.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0003, S2C_SyncHero);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0001, S2C_SyncBot);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0002, S2C_SyncGoods);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0004, S2C_SyncTaskList);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0000, S2C_SnapshotPlayer);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000C, S2C_SnapshotPlayerVigor);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0005, S2C_SnapshotPlayerStorage);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0007, S2C_SnapshotPlayerHero);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0016, S2C_SnapshotPlayerMailAmount);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0011, S2C_SnapshotPlayerGlory);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0006, S2C_SnapshotPlayerHeirloom);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000D, S2C_SnapshotPlayerTask);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000E, S2C_SnapshotPlayerBotting);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0017, S2C_SnapshotPlayerExpFoster);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000F, S2C_SnapshotPlayerBuilding);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000B, S2C_SnapshotPlayerAttribute);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0010, S2C_SnapshotPlayerDungeons);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0008, S2C_SnapshotFigure);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0014, S2C_SnapshotEndlessTowerActivity);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0015, S2C_SnapshotFriendsList);//好友数据同步
        // These three friend handlers and the later ones marked App are in the App category; the
        // rest are in Ext. The same id can mean different things in the two categories.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x005C, S2C_FriendInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x005D, S2C_RequestFriendsInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0060, S2C_GetFriendsGift);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0012, S2C_SnapshotNotification);//新东通知

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000A, SnapshotEquipmentChest);//装备矿石同步
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0009, S2C_SnapshotEquipment);//装备同步
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x004F, S2C_AddHeirloomQueue);//添加秘宝队列
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0057, S2C_SetPlayerInfo);//同步玩家个性签名
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0026, S2C_SyncGuide);//同步已触发引导
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0048, S2C_LogRecord);//战斗记录

        // Init recreates the friend containers and every inventory, so calling it again drops
        // everything held for the previous player. Init does not touch mPresetQueue, the endless
        // tower fields, mShowActivity, mAutoFight, mPvpTicketMaxTime or IsFirstEnterDungeons.
        mFriendList = new List<BaseFriend>();
        mRequestList = new List<BaseFriend>();
        GetGiftDic = new Dictionary<int, bool>();
        DonateList = new List<int>();
        // This is the only place the figure inventory is created.
        mFigureInventory = new InventoryList(InventoryList.InventoryType.Figure);
        mOffshootGuideList = new List<int>();
        // The heirloom queue is read from the device under the next player's idx.
        mHeirloomSkillQueue = null;
        // The token is cleared here, so the Token property returns string.Empty until it is set
        // again.
        mToken = string.Empty;
        mGamePlayer = new GamePlayer();
        mSpriteInventory = new InventoryList(InventoryList.InventoryType.Sprite);
        mGoodsInventory = new InventoryList(InventoryList.InventoryType.Goods);
        mHeirloomInventory = new InventoryList(InventoryList.InventoryType.Heirloom);
        mBottingManager = new BottingManager();
        mEverydayTask = new Dictionary<int, Task>(18);
        mGuideTask = new Dictionary<int, Task>(18);
    }

    void S2C_LogRecord(BinaryReader ios)
    {
        
    }

    private void S2C_SnapshotPlayer(BinaryReader ios)
    {
        // Fields are copied onto the existing mGamePlayer rather than replacing it. Values this
        // packet does not carry, such as LuckHeros, MainChapterIdx, TreasureIdx, DiceCount and
        // SignAmountReward, keep whatever other packets last set.
        NetPacket.SnapshotPlayer msg = ProtocolBridge.Instance.SnapshotPlayer(ios);
        mGamePlayer.Idx = msg.Player.Idx;
        mGamePlayer.Name = msg.Player.Name;
        mGamePlayer.Signed = msg.Player.Signed;
        mGamePlayer.GMLevel = msg.Player.GMLevel;
        mGamePlayer.VIP = msg.Player.VIP;
        mGamePlayer.MailAmount = msg.Player.MailAmount;
        mGamePlayer.BuyGoldAmount = msg.Player.BuyGoldAmount;
        mGamePlayer.PvpTicket = msg.Player.PvpTicket;
        mGamePlayer.BuyVigorAmount = msg.Player.BuyVigorAmount;
        mGamePlayer.MultiVigor = msg.Player.MultiVigor;
        mGamePlayer.FreeBuyGoldAmount = msg.Player.FreeBuyGoldAmount;
        // This count sets how long the heirloom skill queue is in InitHeirloomSkillQueue, how many
        // entries SaveHeirloomSkillQueue writes, and which slots HeirloomPosLockState reports as
        // locked.
        mGamePlayer.HeirloomQueueCount = msg.Player.HeirloomQueueCount;

        mGamePlayer.Vigor = msg.Player.Vigor;
        mGamePlayer.Diamond = msg.Player.Diamond;
        mGamePlayer.FreeDiamond = msg.Player.FreeDiamond;
        mGamePlayer.Fragment = msg.Player.Fragment;
        mGamePlayer.Gold = msg.Player.Gold;
        mGamePlayer.Crystal = msg.Player.Crystal;
        mGamePlayer.Luck = msg.Player.Luck;
        mGamePlayer.IconIdx = msg.Player.IconIdx;

        mGamePlayer.Glory = msg.Player.Glory;
        mGamePlayer.SectionReward = msg.Player.SectionReward;
        mGamePlayer.PVPIdx = msg.Player.PVPIdx;

        mGamePlayer.ReceiveVigorTime = msg.Player.ReceiveVigorTime;
        mGamePlayer.MultiRefreshTime = msg.Player.MultiRefreshTime;
        mGamePlayer.NextApplyGuildTime = msg.Player.NextApplyGuildTime;
        mGamePlayer.FreeFragmentChest = msg.Player.FreeFragmentChest;
        mGamePlayer.FreeDiamondChest = msg.Player.FreeDiamondChest;
        mGamePlayer.NextOnlineChestTime = msg.Player.NextOnlineChestTime;

        mGamePlayer.MoneyAmount = msg.Player.MoneyAmount;
        mGamePlayer.GuildName = msg.Player.GuildName;
        mGamePlayer.Info = msg.Player.Info;

        // ExpFoster has one row per EventFoster.EType value: column 0 is the level and column 1 is
        // the exp. S2C_SnapshotPlayerExpFoster later writes into this same array, so it must have
        // been assigned here first.
        mGamePlayer.ExpFoster = msg.Player.ExpFoster;

        // These two keys carry no player Idx, so they always hold the most recent login on the
        // device.
        PlayerPrefs.SetInt("UserIdx", mGamePlayer.Idx);
        PlayerPrefs.SetString("PlayerName", mGamePlayer.Name);

        // For Idx 1001 the key is "1001|ShowActivity". The stored value is the date string the
        // setter wrote when the state was set to Never. If that matches today's short date, the
        // popup stays off for the rest of the day; on any later day the strings differ and the
        // state returns to Always.
        string showKey = string.Format("{0}|ShowActivity", mGamePlayer.Idx);
        string lastShowTime = PlayerPrefsData.TryAndGetStringValue(showKey);
        if (System.DateTime.Today.ToShortDateString().Equals(lastShowTime)) {
            mShowActivity = ShowActivity.Never;
        } else {
            mShowActivity = ShowActivity.Always;
        }

        showKey = string.Format("{0}|AutoFight", mGamePlayer.Idx);
        // The setter stores 1 or 0. Any stored value other than 1 reads back as false.
        mAutoFight = PlayerPrefsData.TryAndGetIntValue(showKey) == 1 ? true : false;

        // This packet changes currencies, so the top bar is redrawn from the new values.
        UpdateCurrencyUI();

        // InitPresetQueue returns early once mPresetQueue exists, so later snapshots in the same
        // process do not reread the preset queues from storage.
        InitPresetQueue();
    }

    private void S2C_SetPlayerInfo(BinaryReader ios)
    {
        NetPacket.SetPlayerInfo msg = ProtocolBridge.Instance.SetPlayerInfo(ios);
        // Only the signature text is replaced; every other player field stays as it was.
        mGamePlayer.Info = msg.C_PLayerInfo;
    }

    private void S2C_SyncHero(BinaryReader ios)
    {
        NetPacket.SyncHero msg = ProtocolBridge.Instance.SyncHero(ios);
        mGamePlayer.LuckHeros = msg.LuckHeros;
        // Clearing first makes this a full replacement of the hero store. Heroes are appended in
        // packet order through AddGoods rather than placed at packet positions, and null entries
        // are skipped.
        mSpriteInventory.Clear();
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = null;
        for (int i = 0; i < msg.HeroList.Length; i++) {
            hero = msg.HeroList[i];
            if (hero != null) {
                // Derived stats are computed before the hero is stored, so callers read computed
                // values without recalculating.
                hero.CalculatedProperties();
                AddHero(hero);
            }
        }
    }

    private void S2C_SyncBot(BinaryReader ios)
    {
        NetPacket.SyncBot msg = ProtocolBridge.Instance.SyncBot(ios);
        // The whole bot packet is handed to BottingManager, which owns building and notification
        // data from here on.
        mBottingManager.Init(msg);
    }

    private void S2C_SyncGoods(BinaryReader ios)
    {
        // All five bag inventories are emptied first, and then each one is rebuilt from its own
        // table in the packet.
        mGoodsInventory.Clear();
        mHeirloomInventory.Clear();
        mFigureInventory.Clear();
        mEquipInventory.Clear();
        mEquipChestInventory.Clear();

        NetPacket.SyncGoods msg = ProtocolBridge.Instance.SyncGoods(ios);
        WelbeDex.Classes.DataDesc.Serialize.Item item = null;
        //背包物品
        for (int i = 0; i < msg.FoodsList.GetLength(0); i++) {
            int goodsIdx = msg.FoodsList[i, 0];
            // This cast to Item differs from the as casts used in the loops below. A fetched goods
            // that is not an Item raises an exception instead of yielding null.
            item = (Item)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
            if (item == null) {
                LogListener.LogWarning("初始背包数据失败 | 道具不存在:idx" + goodsIdx);
            } else {
                item.Count = msg.FoodsList[i, 1];
                AddGoods(item);
            }
        }

        //背包秘宝
        Heirloom heirloom = null;
        // Uses the same [idx, count] table layout. An idx that is unknown or not an Heirloom is
        // logged and skipped, and the loop moves on to the next row.
        for (int i = 0; i < msg.HeirloomList.GetLength(0); i++) {
            int goodsIdx = msg.HeirloomList[i, 0];
            heirloom = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx) as Heirloom;
            if (heirloom == null) {
                LogListener.LogWarning("初始背包数据失败 | 秘宝不存在:idx" + goodsIdx);
                continue;
            }
            heirloom.Count = msg.HeirloomList[i, 1];
            AddHeirloom(heirloom);
        }
        Figure figure = null;
        // Each figure is placed at its row number i rather than appended. When a row is skipped,
        // nothing is placed at that position.
        for (int i = 0; i < msg.FigureList.GetLength(0); i++) {
            int goodsIdx = msg.FigureList[i, 0];
            figure = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx) as Figure;
            if (figure == null) {
                LogListener.LogWarning("初始背包数据失败 | 手办不存在:idx" + goodsIdx);
                continue;
            }
            figure.Count = msg.FigureList[i, 1];
            AddFigure(i, figure);
        }
        //key1位置,value1数量
        Equipment equipment = null;
        // IsEquipmentUsed, EquipmentlevelList and EquipmentEidList are parallel arrays read at the
        // same row i, so they must have at least as many entries as EquipmentList has rows. Each
        // item is then placed at position i.
        for (int i = 0; i < msg.EquipmentList.GetLength(0); i++) {
            int goodsIdx = msg.EquipmentList[i, 0];
            // Equipment templates come from GameUtils.GetEquipmentByIdx rather than GoodsFetcher,
            // unlike the other goods kinds.
            equipment = GameUtils.GetEquipmentByIdx(goodsIdx);
            if (equipment == null) {
                LogListener.LogWarning("初始背包数据失败 | 装备不存在:idx" + goodsIdx);
            } else {
                equipment.Count = msg.EquipmentList[i, 1];
                equipment.IsUse = msg.IsEquipmentUsed[i];
                equipment.Level = msg.EquipmentlevelList[i];
                equipment.Eid = msg.EquipmentEidList[i];
                AddEquipByPos(i, equipment);
            }
        }
        Chest chest = null;
        // Chests are appended through AddEquipChest. Any fetched goods that is not a Chest is
        // logged and left out.
        for (int i = 0; i < msg.EquipmentChestList.GetLength(0); i++) {
            int goodsIdx = msg.EquipmentChestList[i, 0];
            Goods temp = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
            chest = temp as Chest;
            if (chest == null) {
                LogListener.LogWarning("初始背包数据失败 | 矿石不存在:idx" + goodsIdx);
            } else {
                chest.Count = msg.EquipmentChestList[i, 1];
                AddEquipChest(chest);
            }
        }
    }

    private void S2C_SyncTaskList(BinaryReader ios)
    {
        // Both task maps are rebuilt from scratch, so a task missing from this packet disappears
        // locally.
        mEverydayTask.Clear();
        mGuideTask.Clear();

        NetPacket.SyncTaskList msg = ProtocolBridge.Instance.SyncTaskList(ios);
        //每日任务
        Task task = null;
        // Each pair maps a task idx to its finish amount. An idx with no task template is skipped
        // without a log.
        foreach (var pair in msg.EveryDayTaskInfo) {
            int key = pair.Key;
            task = Task.TaskFether.GetTaskCopy(key);
            if (task != null) {
                task.FinishAmount = pair.Value;
                AddEverydayTask(key, task);
            }
        }
        //新手任务
        foreach (var pair in msg.GuideTaskList) {
            // A negative amount is not stored. This matches AddGuideTask, which removes an
            // existing guide task whose FinishAmount is negative.
            if (pair.Value < 0) {
                continue;
            }
            int key = pair.Key;
            task = Task.TaskFether.GetTaskCopy(key);
            if (task != null) {
                task.FinishAmount = pair.Value;
                AddGuideTask(key, task);
            }
        }

        // Ids are appended to the list created in Init. This method neither clears the list nor
        // checks whether an id is already present.
        for (int i = 0, imax = msg.OffShootGuideList.Count; i < imax; i++) {
            mOffshootGuideList.Add(msg.OffShootGuideList[i]);
        }
    }


    private void S2C_SyncGuide(BinaryReader ios)
    {
        NetPacket.SyncGuide msg = ProtocolBridge.Instance.SyncGuide(ios);
        TLog.Trace("同步已触发引导Idx" + msg.C_GuideIdx);

        // An id is added only once. The null check skips the update entirely if Init has not
        // created the list yet.
        if (mOffshootGuideList != null && !mOffshootGuideList.Contains(msg.C_GuideIdx)) {
            mOffshootGuideList.Add(msg.C_GuideIdx);
        }
    }

    private void InitPresetQueue()
    {
        // After the first build, the in-memory queues are the source of truth; later edits go
        // through the preset setters, which update both storage and this array.
        if (mPresetQueue != null) {
            return;
        }
        // Each enum value is cast from i, so the PresetType values must run 0..n-1 without gaps.
        // For example, an enum with 5 members gives 5 queues of 4 slots each.
        int mPresetCount = System.Enum.GetValues(typeof(GamePlayer.PresetType)).Length;
        mPresetQueue = new int[mPresetCount][];
        for (int i = 0; i < mPresetCount; i++) {
            GamePlayer.PresetType type = (GamePlayer.PresetType)i;
            int[] queue = new int[4];
            for (int j = 0; j < 4; j++) {
                // An enum concatenated with a string gives its name, so slot 2 of MultiSection
                // reads the key "MultiSection|BattleQueue|2". These keys carry no player Idx.
                string key = type + "|BattleQueue|" + j;
                int idx = PlayerPrefsData.TryAndGetIntValue(key);
                queue[j] = idx;
            }
            mPresetQueue[i] = queue;
        }
    }

    private void S2C_SnapshotPlayerGlory(BinaryReader ios)
    {
        // Guild name, glory and the next time the player may apply to a guild are updated
        // together, then the top bar is refreshed.
        NetPacket.SnapshotGuild msg = ProtocolBridge.Instance.SnapshotGuild(ios);
        int glory = msg.Glory;
        string name = msg.GuildName;
        mGamePlayer.NextApplyGuildTime = msg.NextApplyGuildTime;
        mGamePlayer.Glory = glory;
        mGamePlayer.GuildName = name;

        UpdateCurrencyUI();
    }

    private void S2C_SnapshotPlayerVigor(BinaryReader ios)
    {
        // The packet gives the vigor value and ReceiveVigorTime. The Vigor property uses both to
        // work out how much vigor has regenerated since the packet.
        NetPacket.SnapshotVigor msg = ProtocolBridge.Instance.SnapshotVigor(ios);
        int vigor = msg.Vigor;
        long time = msg.ReceiveTime;
        mGamePlayer.Vigor = vigor;
        mGamePlayer.ReceiveVigorTime = time;

        UpdateCurrencyUI();
    }

    /// <summary>
    /// 刷新右上角货币UI
    /// </summary>
    private void UpdateCurrencyUI()
    {
        // TopController is null while no top bar is shown; in that case the refresh is skipped and
        // the new values appear the next time the bar reads them.
        if (GUIBridge.Instance.TopController != null) {
            GUIBridge.Instance.TopController.UpdatePlayerInfo();
        }
    }

    /**
        <summary>更新背包中的道具数量</summary>
    */
    private void S2C_SnapshotPlayerStorage(BinaryReader ios)
    {
        // Only the idx and the new amount are sent; SetGoodsAmountById decides whether that means
        // add, update or remove.
        NetPacket.SnapshotGoods msg = ProtocolBridge.Instance.SnapshotGoods(ios);
        int idx = msg.GoodsIdx;
        int amount = msg.GoodsAmount;
        SetGoodsAmountById(idx, amount);
    }

    private void S2C_SnapshotPlayerHero(BinaryReader ios)
    {
        NetPacket.SnapshotHero msg = ProtocolBridge.Instance.SnapshotHero(ios);
        int idx = msg.Idx;
        int exp = msg.Exp;
        int lv = msg.Level;
        Hero.State state = msg.State;

        // The hero is rebuilt from a fresh template copy, so any field not in this packet takes
        // the template value rather than the value of the previous inventory entry. A failed
        // lookup is logged and the snapshot is dropped.
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = Hero.HeroFetcher.GetHeroCopy(idx) as WelbeDex.Classes.DataDesc.Serialize.Hero;
        if (hero == null) {
            LogListener.LogError("Can not fetch the hero by id: " + idx);
            return;
        }

        hero.Exp = exp;
        hero.Level = lv;
        hero.HeroState = state;

        hero.SkillCardPool = msg.SkillCard;
        hero.EquipmentList = msg.EquipList;

        // The hero is placed at the position the server gives, unlike S2C_SyncHero, which appends.
        AddHeroOnPos(hero, msg.Pos);
    }

    /// <summary>
    /// 同步手办
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_SnapshotFigure(BinaryReader ios)
    {
        NetPacket.SnapshotFigure msg = ProtocolBridge.Instance.SnapshotFigure(ios);
        // There are three outcomes. An empty position with Amount > 0 gets a new figure; an
        // occupied position with Amount == 0 is emptied; every other combination is only logged.
        // For example, Pos 3 already holding a figure with Amount 2 hits the error branch, and the
        // stored count stays the same.
        WelbeDex.Classes.DataDesc.DescObject figure = mFigureInventory.GetGoodsByPos(msg.Pos);
        if (figure == null && msg.Amount > 0) {
            figure = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(msg.FigureIdx);
            (figure as Goods).Count = msg.Amount;
            AddFigure(msg.Pos, figure as Goods);
        } else if (figure != null && msg.Amount == 0) {
            mFigureInventory.removeGoodsByPos(msg.Pos);
        } else {
            LogListener.LogError("同步手办有误！msg.Pos = " + msg.Pos + " msg.FigureIdx = " + msg.FigureIdx + " msg.Amount = " + msg.Amount);
        }

    }


    private void S2C_SnapshotPlayerMailAmount(BinaryReader ios)
    {
        // The unread mail count is overwritten outright, not incremented.
        NetPacket.SnapshotMail msg = ProtocolBridge.Instance.SnapshotMail(ios);
        int num = msg.Count;
        mGamePlayer.MailAmount = num;
    }

    private void S2C_SnapshotPlayerTask(BinaryReader ios)
    {
        NetPacket.SnapshotTask msg = ProtocolBridge.Instance.SnapshotTask(ios);

        Task.TaskType type = msg.Type;
        int idx = msg.Idx;
        int amount = msg.Amount;

        // A fresh task copy carries the new amount. An unknown idx is logged and the whole
        // snapshot is dropped.
        Task task = Task.TaskFether.GetTaskCopy(idx);
        if (task == null) {
            LogListener.LogError("查询任务失败，Idx：" + idx);
            return;
        } else {
            task.FinishAmount = amount;
        }

        // The task type chooses which map gets the task. Types other than EveryDay and Novice
        // match no case and are ignored.
        switch (type) {
            case Task.TaskType.EveryDay:
                AddEverydayTask(idx, task);
                break;
            case Task.TaskType.Novice:
                AddGuideTask(idx, task);
                break;
        }
    }

    private void S2C_SnapshotPlayerHeirloom(BinaryReader ios)
    {
        NetPacket.SnapshotHeirloom msg = ProtocolBridge.Instance.SnapshotHeirloom(ios);
        int idx = msg.Idx;
        // A known heirloom goes through AddHeirloom with the new count. This handler has no branch
        // for an amount of zero.
        Heirloom heirloom = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx) as Heirloom;
        if (heirloom == null) {
            LogListener.LogError("查询秘宝失败，Idx：" + idx);
        } else {
            heirloom.Count = msg.Count;
            AddHeirloom(heirloom);
        }
    }

    /// <summary>
    /// 玩家培养不同类型的活动数据同步
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_SnapshotPlayerExpFoster(BinaryReader ios)
    {
        NetPacket.SnapshotFosterExp msg = ProtocolBridge.Instance.SnapshotFosterExp(ios);
        EventFoster.EType type = msg.Type;
        int level = msg.Level;
        int exp = msg.Exp;

        // The enum's int value picks the row. For example, a type with value 2, level 5 and exp
        // 120 sets ExpFoster[2,0] = 5 and ExpFoster[2,1] = 120.
        mGamePlayer.ExpFoster[(int)type, 0] = level;
        mGamePlayer.ExpFoster[(int)type, 1] = exp;
    }

    private void S2C_SnapshotPlayerBotting(BinaryReader ios)
    {
        NetPacket.SnapshotBot msg = ProtocolBridge.Instance.SnapshotBot(ios);
        // Botting and building snapshots are both forwarded to BottingManager without being read
        // here.
        mBottingManager.SnapshotBotting(msg);
    }

    private void S2C_SnapshotPlayerBuilding(BinaryReader ios)
    {
        NetPacket.SnapshotBuilding msg = ProtocolBridge.Instance.SnapshotBuilding(ios);
        mBottingManager.SnapshotBuilding(msg);
    }

    private void S2C_SnapshotPlayerDungeons(BinaryReader ios)
    {
        NetPacket.SnapshotPlayerDungeons msg = ProtocolBridge.Instance.SnapshotPlayerDungeons(ios);
        // Main and treasure chapter indexes go to mGamePlayer, while the challenge index goes to
        // mChallengeIdx.
        mGamePlayer.MainChapterIdx = msg.MainChapterIdx;
        mGamePlayer.TreasureIdx = msg.TreasureIdx;
        mChallengeIdx = msg.ChallengeIdx;
    }

    private int mEndlessTowerActivityIdx;
    /// <summary>
    /// Maps hero idx to that hero's remaining hp in the endless tower. A hero with no entry is
    /// treated by GetEndlessTowerHeroHp as having full computed Hp.
    /// </summary>
    private Dictionary<int, int> mEndlessTowerHeroHp;
    private int[,] mEndlessTowerMonster;
    private int[] mEndlessTowerSpecialHaloList;
    private void S2C_SnapshotEndlessTowerActivity(BinaryReader ios)
    {
        NetPacket.SnapshotEndlessTowerActivity msg = ProtocolBridge.Instance.SnapshotEndlessTowerActivity(ios);
        mEndlessTowerActivityIdx = msg.EndlessTowerActivityId;

        // The packet is merged into the existing map rather than replacing it. For example, {101:
        // 350, 102: int.MaxValue} sets hero 101 to 350 and removes hero 102, so hero 102 falls
        // back to full Hp.
        var enumerator = msg.HeroList.GetEnumerator();
        if (mEndlessTowerHeroHp == null) {
            mEndlessTowerHeroHp = new Dictionary<int, int>();
        }
        while (enumerator.MoveNext()) {
            int key = enumerator.Current.Key;
            int value = enumerator.Current.Value;
            if (value < int.MaxValue) {
                if (mEndlessTowerHeroHp.ContainsKey(key)) {
                    mEndlessTowerHeroHp[key] = value;
                } else {
                    mEndlessTowerHeroHp.Add(key, value);
                }
            } else {
                if (mEndlessTowerHeroHp.ContainsKey(key)) {
                    mEndlessTowerHeroHp.Remove(key);
                }
            }
        }
        enumerator.Dispose();
    }

    private void S2C_SnapshotPlayerAttribute(BinaryReader ios)
    {
        // msg.Type picks which field gets updated. The values are narrowed with (int) casts except
        // for the time fields, and unknown types match no case and are ignored.
        NetPacket.SnapshotPlayerAttribute msg = ProtocolBridge.Instance.SnapshotPlayerAttribute(ios);
        switch (msg.Type) {
            case SnapGamePlayer.SGOLD: {
                    mGamePlayer.Gold = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.SDIAMOND: {
                    mGamePlayer.Diamond = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.SFRAGMENT: {
                    mGamePlayer.Fragment = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.SLUCK: {
                    mGamePlayer.Luck = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.SGOLD_AMOUNT: {
                    // Attribute[0] is the free buy count and Attribute[1] is the paid buy count,
                    // in that order.
                    mGamePlayer.FreeBuyGoldAmount = (int)msg.Attribute[0];
                    mGamePlayer.BuyGoldAmount = (int)msg.Attribute[1];
                    break;
                }
            case SnapGamePlayer.BUYVIGOR_AMOUNT: {
                    mGamePlayer.BuyVigorAmount = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.PVPTicketAmount: {
                    mGamePlayer.PvpTicket = (int)msg.Attribute[0];
                    // The ticket count and its time value arrive together. The time is also kept
                    // outside mGamePlayer so that SetPvpTicketMaxTime can change it.
                    mPvpTicketMaxTime = msg.Attribute[1];
                    break;
                }
            case SnapGamePlayer.HeirloomQueueCount: {
                    mGamePlayer.HeirloomQueueCount = (int)msg.Attribute[0];
                    // Array.Resize keeps existing entries up to the new length and creates a
                    // zeroed array when the field is null. For example, {7,9} resized to 3 becomes
                    // {7,9,0}. Once the array exists, the HeirloomSkillQueue getter no longer
                    // loads it from storage.
                    System.Array.Resize<int>(ref mHeirloomSkillQueue, mGamePlayer.HeirloomQueueCount);
                    break;
                }
            case SnapGamePlayer.MainChapterIdx: {
                    mGamePlayer.MainChapterIdx = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.ChallengeIdx: {
                    mChallengeIdx = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.TreasureIdx: {
                    mGamePlayer.TreasureIdx = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.SectionReward: {
                    mGamePlayer.SectionReward = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.FreeChest: {
                    // Both chest times come in one packet: Attribute[0] for the fragment chest and
                    // Attribute[1] for the diamond chest.
                    mGamePlayer.FreeFragmentChest = msg.Attribute[0];
                    mGamePlayer.FreeDiamondChest = msg.Attribute[1];
                    break;
                }
            case SnapGamePlayer.CRYSTAL: {
                    mGamePlayer.Crystal = (int)msg.Attribute[0];
                    break;
                }
            case SnapGamePlayer.Free_DIAMOND: {
                    mGamePlayer.FreeDiamond = (int)msg.Attribute[0];
                    break;
                }
        }
    }

    //--------------------好友-------------------------------

    private void S2C_SnapshotNotification(BinaryReader ios)
    {
        NetPacket.SnapshotNotification msg = ProtocolBridge.Instance.SnapshotNotification(ios);
        // The flag is raised before the game UI is told. It is only lowered in CheckFriendMsg.
        mIsNewFriendMsg = true;
        // The tip is pushed only when the current app is a GameApp; otherwise only the flag
        // records the news.
        if (SceneBridge.Instance.BaseApp is GameApp) {
            GameApp app = (GameApp)SceneBridge.Instance.BaseApp;
            app.SetFriendTips(mIsNewFriendMsg);
        }
    }


    private List<BaseFriend> mFriendList;
    private List<BaseFriend> mRequestList;
    private Dictionary<int, bool> GetGiftDic;
    private List<int> DonateList;

    /// <summary>
    /// Set by the notification packet and cleared only when CheckFriendMsg finds nothing pending.
    /// IsNewFriendMsg can therefore stay true until that check runs.
    /// </summary>
    private bool mIsNewFriendMsg;//好友通知
    public bool IsNewFriendMsg {
        get {
            return mIsNewFriendMsg;
        }
    }

    public bool CheckFriendMsg()
    {
        //检测是否有新的消息 

        if (mFriendList != null && mFriendList.Count > 0) {
            bool giftT = false;

            if (GetGiftDic != null && GetGiftDic.Count > 0) {
                var e = GetGiftDic.GetEnumerator();
                while (e.MoveNext()) {
                    if (e.Current.Value) {
                        giftT = true;
                        break;
                    }
                }
                e.Dispose();
            }
            if (giftT) {
                return true;
            }
        }
        // Any pending friend request is also news, even when the friend list is empty.
        if (mRequestList != null && mRequestList.Count > 0) {
            return true;
        }
        // Only this path clears the flag. The true paths above return without changing it.
        mIsNewFriendMsg = false;
        return false;

    }

    private void S2C_SnapshotFriendsList(BinaryReader ios)
    {
        NetPacket.SnapshotFriendsList msg = ProtocolBridge.Instance.SnapshotFriendsList(ios);
        // IsAdd applies to every friend in the packet. An add is skipped if the Idx already
        // exists, and a removal is skipped if it does not exist; both cases are logged.
        for (int i = 0; i < msg.FriendsList.Count; i++) {
            BaseFriend bf = GetFriendByIdx(msg.FriendsList[i].Idx);
            if (msg.IsAdd) {
                LogListener.Log("好友同步消息，增加好友");
                if (bf == null) {
                    mFriendList.Add(msg.FriendsList[i]);
                } else {
                    LogListener.LogWarning("添加好友失败！好友列表已存在好友" + msg.FriendsList[i].Name);
                }
            } else {
                LogListener.Log("好友同步消息，删除好友");
                if (bf != null) {
                    mFriendList.Remove(bf);
                } else {
                    LogListener.LogWarning("删除好友失败！好友列表不存在好友" + msg.FriendsList[i].Name);
                }
            }
        }

        if (AppBridge.Instance.FriendBridge != null) {
            // The packet's own list and flag are passed on, so the UI applies the same change to
            // its view.
            AppBridge.Instance.FriendBridge.RefreshFriendList(msg.FriendsList, msg.IsAdd);
        }
    }

    private void S2C_FriendInfo(BinaryReader ios)
    {
        NetPacket.FriendsInfo msg = ProtocolBridge.Instance.FriendsInfo(ios);
        int amount = msg.S_MaxFriendAmount;
        // The friend list is replaced in full by the packet. It is recreated only if it is null.
        if (mFriendList == null) {
            mFriendList = new List<BaseFriend>();
        } else {
            mFriendList.Clear();
        }
        for (int i = 0; i < msg.S_FriendsList.Length; i++) {
            mFriendList.Add(msg.S_FriendsList[i]);
        }
    }

    private void S2C_RequestFriendsInfo(BinaryReader ios)
    {
        NetPacket.RequestFriendsInfo msg = ProtocolBridge.Instance.RequestFriendsInfo(ios);
        // The pending request list is replaced in full, then the friend UI is rebuilt if it is
        // open.
        if (mRequestList == null) {
            mRequestList = new List<BaseFriend>();
        } else {
            mRequestList.Clear();
        }

        for (int i = 0; i < msg.S_RequestList.Length; i++) {
            mRequestList.Add(msg.S_RequestList[i]);
        }

        if (AppBridge.Instance.FriendBridge != null) {
            AppBridge.Instance.FriendBridge.InitFriendUI();
        }
    }

    private void S2C_GetFriendsGift(BinaryReader ios)
    {
        NetPacket.GetFriendsGift msg = ProtocolBridge.Instance.GetFriendsGift(ios);
        // The packet's dictionary and list are stored directly as these fields, so the fields
        // point to the same objects as the packet.
        GetGiftDic = msg.S_CollectGiftList;
        DonateList = msg.S_DonateList;

        if (AppBridge.Instance.FriendBridge != null) {
            AppBridge.Instance.FriendBridge.RefreshGiftState();
        }
    }

    public int IsGetGift(int playeridx)
    {
        // Returns one of three states: 1 when a gift from this player can be collected, 2 when the
        // entry is false, and 0 when there is no entry. For example, {5: true, 6: false} gives 1
        // for 5, 2 for 6 and 0 for 7.
        if (GetGiftDic != null && GetGiftDic.ContainsKey(playeridx)) {
            if (GetGiftDic[playeridx]) {
                //可以领取礼物
                return 1;
            } else if (!GetGiftDic[playeridx]) {
                //不可以领取礼物
                return 2;
            }
        }
        return 0;
    }

    public bool IsSendGift(int playeridx)
    {
        // A player counts as already gifted exactly when their idx is in DonateList.
        if (DonateList != null && DonateList.Contains(playeridx)) {
            return true;
        }
        return false;
    }

    public void SendAllGift()
    {
        // Every current friend is marked as donated in DonateList, with no duplicates. This method
        // updates only local state.
        if (mFriendList == null)
            return;
        if (DonateList == null)
            DonateList = new List<int>();
        for (int i = 0; i < mFriendList.Count; i++) {
            if (!DonateList.Contains(mFriendList[i].Idx)) {
                DonateList.Add(mFriendList[i].Idx);
            }
        }
    }

    public int FriendCount {
        get {
            if (mFriendList == null)
                return 0;
            return mFriendList.Count;
        }
    }

    public int RequestCount {
        get {
            if (mRequestList == null)
                return 0;
            return mRequestList.Count;
        }
    }

    public BaseFriend GetFriendByPos(int pos)
    {
        // Only the upper bound is checked, so pos must be non-negative. A pos at or beyond Count
        // returns null.
        if (mFriendList != null && pos < mFriendList.Count) {
            return mFriendList[pos];
        }
        return null;
    }

    public BaseFriend GetFriendByIdx(int idx)
    {
        // Linear search by Idx; the first match is returned.
        if (mFriendList != null) {
            for (int i = 0; i < mFriendList.Count; i++) {
                if (idx == mFriendList[i].Idx) {
                    return mFriendList[i];
                }
            }
        }
        return null;
    }

    public BaseFriend GetRequestByPos(int pos)
    {
        if (mRequestList != null && pos < mRequestList.Count) {
            return mRequestList[pos];
        }
        return null;
    }

    public BaseFriend GetRequestByIdx(int idx)
    {
        // The same linear search, over the pending request list.
        if (mRequestList != null) {
            for (int i = 0; i < mRequestList.Count; i++) {
                if (idx == mRequestList[i].Idx) {
                    return mRequestList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 如果idx为0关闭好友申请界面
    /// </summary>
    /// <param name="idx"></param>
    public void RemoveFriendRequest(int idx)
    {
        if (mRequestList == null || mRequestList.Count <= 0) {
            return;
        }
        // A positive idx removes that single request if it exists. Any idx <= 0, negative values
        // included, clears every pending request.
        if (idx > 0) {
            BaseFriend bf = PlayerPrefsBridge.Instance.GetRequestByIdx(idx);
            if (bf != null) {
                mRequestList.Remove(bf);
            }
        } else {
            mRequestList.Clear();
        }
    }

    public int PlayerIdx {
        get {
            return mGamePlayer.Idx;
        }
    }

    public string PlayerName {
        get {
            return mGamePlayer.Name;
        }
    }

    public void SetPlayerName(string playername)
    {
        mGamePlayer.Name = playername;
    }

    public string PlayerInfo {
        get {
            return mGamePlayer.Info;
        }
        set {
            mGamePlayer.Info = value;
        }
    }


    //VIP等级
    public int VIP {
        get {
            return mGamePlayer.VIP;
        }
    }

    public int Gold {
        get {
            return mGamePlayer.Gold;
        }
    }

    public int TotalDiamond {
        get {
            // TotalDiamond is derived inside GamePlayer, while PayDiamond returns the Diamond
            // field alone.
            return mGamePlayer.TotalDiamond;
        }
    }

    public int PayDiamond {
        get {
            return mGamePlayer.Diamond;
        }
    }

    public int FreeDiamond {
        get {
            return mGamePlayer.FreeDiamond;
        }
    }

    public int Luck {
        get {
            return mGamePlayer.Luck;
        }
    }

    public int Fragment {
        get {
            return mGamePlayer.Fragment;
        }
    }

    public int Glory {
        get {
            return mGamePlayer.Glory;
        }
    }

    public int Vigor {
        get {
            // Vigor regenerates toward max on the client. If stored vigor is below max and
            // ReceiveVigorTime is still ahead, each DungeonsVigorSpeed units of remaining time
            // count as one missing point. For example, max 100, stored 80, speed 300 and 1000
            // units left gives ceil(3.33) = 4 missing, so 96 is returned.
            int max = MaxVigor;
            if (mGamePlayer.Vigor < max) {
                if (ReceiveVigorTime > GameClient.ServerTime) {
                    long time = ReceiveVigorTime - GameClient.ServerTime;
                    int vigor = (int)Mathf.Ceil((float)time / GameSetting.Instance.DungeonsVigorSpeed);
                    int realVigor = max - vigor;
                    // The extrapolated value never drops below the server's stored value. If it
                    // would, the stored value is logged and returned.
                    if (realVigor < mGamePlayer.Vigor) {
                        TLog.Trace("数据有误 已恢复泉水小于当前泉水", "最终计算的泉水量:{0} 服务器同步泉水量：{1}", realVigor, mGamePlayer.Vigor);
                        return mGamePlayer.Vigor;
                    } else {
                        return Mathf.Min(realVigor, max);
                    }
                }
                // If ReceiveVigorTime has passed, the player is taken as full, at max.
                return max;
            } else {
                // Stored vigor at or above max is returned as is, so values above max stay
                // visible.
                return mGamePlayer.Vigor;
            }
        }
    }

    public int MaxVigor {
        get {
            // Max vigor is the Vigor coefficient of the Spring building. Without that building or
            // that attribute, the result is 0, and Vigor then returns the stored value.
            WelbeDex.Classes.DataDesc.Serialize.Building build = GetBuilding(Building.Type.Spring);
            if (build != null) {
                for (int i = 0; i < build.AttrType.Length; i++) {
                    if (build.AttrType[i] == Building.AttributeType.Vigor) {
                        return build.AttributeCoeff[i];
                    }
                }
            }
            return 0;
        }
    }


    public int Crystal {
        get {
            return mGamePlayer.Crystal;
        }
    }

    public int PvpTicket {
        get {
            return mGamePlayer.PvpTicket;
        }
    }

    private long mPvpTicketMaxTime;
    /// <summary>
    /// Set by the PVPTicketAmount attribute snapshot or by SetPvpTicketMaxTime, whichever runs
    /// last.
    /// </summary>
    public long PvpTicketMaxTime {
        get {
            return mPvpTicketMaxTime;
        }
    }

    public void SetPvpTicketMaxTime(long time)
    {
        mPvpTicketMaxTime = time;
    }

    public int PVPIdx {
        get {
            return mGamePlayer.PVPIdx;
        }
        set {
            mGamePlayer.PVPIdx = value;
        }
    }

    public int MultiVigor {
        get {
            return mGamePlayer.MultiVigor;
        }
    }

    public long MultiRefreshTime {
        get {
            return mGamePlayer.MultiRefreshTime;
        }
    }


    public int GMLevel {
        get {
            return mGamePlayer.GMLevel;
        }
    }


    public int MailAmount {
        get {
            return mGamePlayer.MailAmount;
        }

    }

    public long ReceiveVigorTime {
        get {
            return mGamePlayer.ReceiveVigorTime;
        }
    }

    public int IconIdx {
        get {
            return mGamePlayer.IconIdx;
        }
        set {
            mGamePlayer.IconIdx = value;
        }
    }

    public string GuildName {
        get {
            return mGamePlayer.GuildName;
        }
    }

    public List<int> OffshootGuideList {
        get {
            return mOffshootGuideList;
        }
    }


    public int MainChapterIdx {
        get {
            return mGamePlayer.MainChapterIdx;
        }
    }

    public int SectionReward {
        get {
            return mGamePlayer.SectionReward;
        }
    }

    public int ChallengeChapterIdx {
        get {
            return mChallengeIdx;
        }
    }

    public int TreasureChapterIdx {
        get {
            return mGamePlayer.TreasureIdx;
        }
    }

    public float MoneyAmount {
        get {
            return mGamePlayer.MoneyAmount;
        }
    }

    public int BuyGoldAmount {
        get {
            return mGamePlayer.BuyGoldAmount;
        }
    }

    public int FreeBuyGoldAmount {
        get {
            return mGamePlayer.FreeBuyGoldAmount;
        }
    }

    public int BuyVigorAmount {
        get {
            return mGamePlayer.BuyVigorAmount;
        }
    }

    public long RefreshCrusadeBottingTime {
        get {
            return 0L;
        }
    }

    public int DiceCount {
        get {
            return mGamePlayer.DiceCount;
        }
    }

    public long PlayerGVGCD {
        get {
            return mPlayerGVGCD;
        }
        set {
            mPlayerGVGCD = value;
        }
    }

    public int GetFosterEventLevel(EventFoster.EType type)
    {
        // The level sits in column 0 and the exp in column 1 of the row for this type's int value.
        return mGamePlayer.ExpFoster[(int)type, 0];
    }

    public int GetFosterEventExp(EventFoster.EType type)
    {
        return mGamePlayer.ExpFoster[(int)type, 1];
    }

    public int FosterEventCount {
        get {
            // The number of rows equals the number of foster types the server sent.
            return mGamePlayer.ExpFoster.GetLength(0);
        }
    }

    public long NextApplyGuildTime {
        get {
            return mGamePlayer.NextApplyGuildTime;
        }
    }

    public bool Signed {
        get {
            return mGamePlayer.Signed;
        }
        set {
            mGamePlayer.Signed = value;
        }
    }

    public int SignRewardState {
        get {
            return mGamePlayer.SignAmountReward;
        }
        set {
            mGamePlayer.SignAmountReward = value;
        }
    }

    private ShowActivity mShowActivity;

    public ShowActivity ShowActivityState {
        get {
            return mShowActivity;
        }
        set {
            // The state is stored under "<Idx>|ShowActivity", so it must be set after the player
            // snapshot gives Idx. Never writes today's date, which S2C_SnapshotPlayer compares on
            // the next login; Always writes string.Empty; Once writes nothing.
            mShowActivity = value;
            string showKey = string.Format("{0}|ShowActivity", mGamePlayer.Idx);
            if (mShowActivity == ShowActivity.Never) {
                PlayerPrefsData.TryAndSetStringValue(showKey, System.DateTime.Today.ToShortDateString());
            } else if (mShowActivity == ShowActivity.Always) {
                PlayerPrefsData.TryAndSetStringValue(showKey, string.Empty);
            }
        }
    }
    private bool mAutoFight;
    /// <summary>
    /// 是否自动战斗
    /// </summary>
    /// <value></value>
    public bool AutoFight {
        get {
            return mAutoFight;
        }
        set {
            // Persisted as 1 or 0 under "<Idx>|AutoFight" and read back by S2C_SnapshotPlayer on
            // the next login.
            mAutoFight = value;
            string showKey = string.Format("{0}|AutoFight", mGamePlayer.Idx);
            if (mAutoFight) {
                PlayerPrefsData.TryAndSetIntValue(showKey, 1);
            } else {
                PlayerPrefsData.TryAndSetIntValue(showKey, 0);
            }
        }
    }

    public long NextChestTime {
        get {
            return mGamePlayer.NextOnlineChestTime;
        }
        set {
            mGamePlayer.NextOnlineChestTime = value;
        }
    }

    //--------------------------------------英雄管理-----------------------------------------

    private int AddHero(WelbeDex.Classes.DataDesc.Serialize.Hero hero)
    {
        // A null hero is logged and gets -1; any other hero gets the index that AddGoods returns.
        if (hero == null) {
            LogListener.LogWarning("添加英雄失败,英雄为空");
            return -1;
        }
        return mSpriteInventory.AddGoods(hero);
    }

    private int AddHero(int heroIdx)
    {
        // Looks up a template copy by idx and reuses the null check above.
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
        return AddHero(hero);
    }

    private WelbeDex.Classes.DataDesc.Serialize.Hero AddHeroOnPos(WelbeDex.Classes.DataDesc.Serialize.Hero hero, int pos)
    {
        // Places the hero at pos rather than appending, and returns what the inventory reports
        // there cast to Hero.
        if (hero == null) {
            LogListener.LogWarning("添加英雄失败,英雄为空");
            return null;
        }
        return mSpriteInventory.AddGoodsOnPos(hero, pos) as WelbeDex.Classes.DataDesc.Serialize.Hero;
    }

    private WelbeDex.Classes.DataDesc.Serialize.Hero AddHeroOnPos(int heroIdx, int pos)
    {
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(heroIdx);
        return AddHeroOnPos(hero, pos);
    }

    public WelbeDex.Classes.DataDesc.Serialize.Hero GetHeroByPos(int pos)
    {
        // Returns a new Hero built from the stored one rather than the stored instance, or null if
        // the position is empty.
        DescObject hero = mSpriteInventory.GetGoodsByPos(pos);
        if (hero == null)
            return null;
        return new WelbeDex.Classes.DataDesc.Serialize.Hero(hero as WelbeDex.Classes.DataDesc.Serialize.Hero);
    }

    public WelbeDex.Classes.DataDesc.Serialize.Hero GetHeroById(int idx)
    {
        // Lookup by id, wrapped in a new Hero the same way as GetHeroByPos.
        DescObject hero = mSpriteInventory.GetGoodsById(idx);
        if (hero == null)
            return null;
        return new WelbeDex.Classes.DataDesc.Serialize.Hero((WelbeDex.Classes.DataDesc.Serialize.Hero)hero);
    }
    public WelbeDex.Classes.DataDesc.Serialize.Hero GetHeroByGId(int idx)
    {
        // Lookup uses the inventory's GId search instead of the id search, and returns a new Hero
        // in the same way.
        DescObject hero = mSpriteInventory.GetGoodsByGId(idx);
        if (hero == null)
            return null;
        return new WelbeDex.Classes.DataDesc.Serialize.Hero((WelbeDex.Classes.DataDesc.Serialize.Hero)hero);
    }

    public int IndexOfHero(int idx)
    {
        return mSpriteInventory.IndexOf(idx);
    }

    public int HerosCount {
        get {
            // Reports the inventory's used length; the loops below use it as the range of filled
            // positions.
            return mSpriteInventory.IsUsedLength();
        }
    }

    public int GetHeroCountByLv(int theLv)
    {
        int count = 0;
        // Walks positions 0..used length - 1, so it assumes those slots are filled and hold Hero
        // objects. For example, levels 5, 12 and 20 with theLv 10 give 2.
        int length = mSpriteInventory.IsUsedLength();
        for (int i = 0; i < length; i++) {
            WelbeDex.Classes.DataDesc.Serialize.Hero hero = (WelbeDex.Classes.DataDesc.Serialize.Hero)mSpriteInventory.GetGoodsByPos(i);
            if (hero.Level >= theLv) {
                count++;
            }
        }
        return count;
    }

    public int GetHeroCountByQuality(int theQuality)
    {
        int count = 0;
        // The same walk, comparing quality as an int against theQuality with >=.
        int length = mSpriteInventory.IsUsedLength();
        for (int i = 0; i < length; i++) {
            WelbeDex.Classes.DataDesc.Serialize.Hero hero = (WelbeDex.Classes.DataDesc.Serialize.Hero)mSpriteInventory.GetGoodsByPos(i);
            if ((int)hero.SpriteQuality >= theQuality) {
                count++;
            }
        }
        return count;
    }


    //---------------------------------------道具管理-----------------------------------

    private int AddGoods(WelbeDex.Classes.DataDesc.Serialize.Goods goods)
    {
        // Only Item goods may enter the bag inventory. Null or any other type returns -1, and only
        // the type mismatch is logged.
        if (goods == null) {
            return -1;
        }
        if (!(goods is WelbeDex.Classes.DataDesc.Serialize.Item)) {
            LogListener.LogWarning("添加道具失败,道具类型错误| idx=" + goods.Idx);
            return -1;
        }
        return mGoodsInventory.AddGoods(goods);
    }

    private int AddGoods(int goodsIdx)
    {
        // Looks up a template copy and applies the same checks.
        WelbeDex.Classes.DataDesc.Serialize.Goods goods = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
        return AddGoods(goods);
    }

    private WelbeDex.Classes.DataDesc.Serialize.Goods AddGoodsOnPos(WelbeDex.Classes.DataDesc.Serialize.Goods goods, int pos)
    {
        // Unlike AddGoods, this path places at pos and does not check the Item type.
        if (goods == null) {
            LogListener.LogWarning("添加道具失败,道具为空");
            return null;
        }
        return mGoodsInventory.AddGoodsOnPos(goods, pos) as WelbeDex.Classes.DataDesc.Serialize.Goods;
    }

    private WelbeDex.Classes.DataDesc.Serialize.Goods AddGoodsOnPos(int goodsIdx, int pos)
    {
        WelbeDex.Classes.DataDesc.Serialize.Goods goods = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodsIdx);
        return AddGoodsOnPos(goods, pos);
    }

    public WelbeDex.Classes.DataDesc.Serialize.Goods GetGoodsByPos(int pos)
    {
        // Unlike the id lookup below, an empty position is logged as a warning.
        DescObject goods = mGoodsInventory.GetGoodsByPos(pos);
        if (goods == null) {
            LogListener.LogWarning("获取背包中的道具失败,道具不存在 | pos=" + pos);
            return null;
        }
        return goods as WelbeDex.Classes.DataDesc.Serialize.Goods;
    }

    public WelbeDex.Classes.DataDesc.Serialize.Goods GetGoodsById(int idx)
    {
        DescObject goods = mGoodsInventory.GetGoodsById(idx);
        if (goods == null)
            return null;
        return goods as WelbeDex.Classes.DataDesc.Serialize.Goods;
    }

    public int IndexOfGoods(int idx)
    {
        return mGoodsInventory.IndexOf(idx);
    }

    public int GoodsCount {
        get {
            return mGoodsInventory.IsUsedLength();
        }
    }

    private WelbeDex.Classes.DataDesc.Serialize.Goods SetGoodsAmountById(int idx, int amount)
    {
        // The new amount decides the action. Missing with amount > 0 adds a copy; present with 0
        // removes it; present with > 0 overwrites Count; anything else returns null. The return
        // value is the object found before the change, so the add branch returns null. For
        // example, goods 2001 at count 3 set to 0 is removed and returned.
        DescObject goods = mGoodsInventory.GetGoodsById(idx);
        if (goods == null && amount > 0) {
            WelbeDex.Classes.DataDesc.Serialize.Goods goodsTemp = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
            goodsTemp.Count = amount;
            AddGoods(goodsTemp);
        } else if (goods != null && amount == 0) {
            mGoodsInventory.RemoveGoods(goods);
        } else if (goods != null && amount > 0) {
            (goods as WelbeDex.Classes.DataDesc.Serialize.Goods).Count = amount;
        } else {
            return null;
        }
        return goods as WelbeDex.Classes.DataDesc.Serialize.Goods;
    }


    //------------------------------------秘宝管理------------------------------------------



    public Heirloom GetHeirloomByPos(int pos)
    {
        DescObject heirloom = mHeirloomInventory.GetGoodsByPos(pos);
        if (heirloom == null)
            return null;
        return heirloom as Heirloom;
    }

    public Heirloom GetHeirloomById(int idx)
    {
        DescObject heirloom = mHeirloomInventory.GetGoodsById(idx);
        if (heirloom == null)
            return null;
        return heirloom as Heirloom;
    }

    public Heirloom GetHeirloomByGId(int gid)
    {
        // Tries ids gid+1 through gid+5 in order and returns the first heirloom held. For example,
        // gid 3000 checks 3001 to 3005.
        DescObject heirloom = null;
        for (int i = 1; i <= 5; i++) {
            heirloom = mHeirloomInventory.GetGoodsById(gid + i);
            if (heirloom != null) {
                break;
            }
        }
        if (heirloom == null) {
            return null;
        }

        return heirloom as Heirloom;
    }

    public int IndexOfHeirloom(int idx)
    {
        return mHeirloomInventory.IndexOf(idx);
    }

    public int HeirloomCount {
        get {
            return mHeirloomInventory.IsUsedLength();
        }
    }

    private int AddHeirloom(WelbeDex.Classes.DataDesc.Serialize.Goods heirloom)
    {
        // Only Heirloom goods enter this inventory; null or any other type returns -1 with a
        // warning.
        if (heirloom == null) {
            LogListener.LogWarning("添加秘宝失败,秘宝为空");
            return -1;
        }
        if (!(heirloom is WelbeDex.Classes.DataDesc.Serialize.Heirloom)) {
            LogListener.LogWarning("添加秘宝失败,道具类型错误| idx=" + heirloom.Idx);
            return -1;
        }
        return mHeirloomInventory.AddGoods(heirloom);
    }
    private WelbeDex.Classes.DataDesc.Serialize.Figure AddFigure(int pos, WelbeDex.Classes.DataDesc.Serialize.Goods Figure)
    {
        // Figures are placed at a given position, matching both the sync loop and the figure
        // snapshot.
        if (Figure == null) {
            LogListener.LogWarning("添加秘宝失败,秘宝为空");
            return null;
        }
        if (!(Figure is WelbeDex.Classes.DataDesc.Serialize.Figure)) {
            LogListener.LogWarning("添加手办失败,道具类型错误| idx=" + Figure.Idx);
            return null;
        }
        return mFigureInventory.AddGoodsOnPos(Figure, pos) as WelbeDex.Classes.DataDesc.Serialize.Figure;
    }
    public WelbeDex.Classes.DataDesc.Serialize.Figure GetFigureByPos(int pos)
    {
        // Positions at or above the used length return null.
        if (mFigureInventory.IsUsedLength() > pos) {
            return mFigureInventory.GetGoodsByPos(pos) as WelbeDex.Classes.DataDesc.Serialize.Figure;
        }
        return null;
    }
    public WelbeDex.Classes.DataDesc.Serialize.Figure GetFigureByIdx(int idx)
    {
        // Converts an idx to a position through IndexOf, then uses the position lookup.
        int pos = mFigureInventory.IndexOf(idx);
        return GetFigureByPos(pos);
    }
    public WelbeDex.Classes.DataDesc.Serialize.Figure GetFigureByHeroidx(int idx)
    {
        // Returns the first figure whose HeroIdx equals idx, in position order.
        WelbeDex.Classes.DataDesc.Serialize.Figure temp = null;
        for (int i = 0; i < mFigureInventory.IsUsedLength(); i++) {
            temp = mFigureInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Figure;
            if (temp != null && temp.HeroIdx == idx) {
                return temp;
            }
        }
        return null;
    }

    public int GetFigurePosByHeroIdx(int idx)
    {
        // Same search, but it returns the position, or -1 when no figure matches.
        WelbeDex.Classes.DataDesc.Serialize.Figure temp = null;
        for (int i = 0; i < mFigureInventory.IsUsedLength(); i++) {
            temp = mFigureInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Figure;
            if (temp != null && temp.HeroIdx == idx) {
                return i;
            }
        }
        return -1;
    }

    public int FigureCount {
        get {
            return mFigureInventory.IsUsedLength();
        }
    }

    private int AddHeirloom(int idx)
    {
        WelbeDex.Classes.DataDesc.Serialize.Goods heirloom = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
        return AddHeirloom(heirloom);
    }

    private void InitHeirloomSkillQueue()
    {
        // Slot i is read from "<Idx>|HeirloomSkill|<i>". A stored idx is kept only if that
        // heirloom is still in the inventory; otherwise the slot stays 0. For example, stored
        // {4001, 4002} with only 4001 held gives {4001, 0}.
        mHeirloomSkillQueue = new int[mGamePlayer.HeirloomQueueCount];
        string key = null;
        for (int i = 0; i < mGamePlayer.HeirloomQueueCount; i++) {
            key = string.Format("{0}|HeirloomSkill|{1}", mGamePlayer.Idx, i);
            int idx = PlayerPrefsData.TryAndGetIntValue(key);
            LogListener.Log("InitHeirloomQueue,key:" + key + "|idx:" + idx);
            int heirloomIndex = IndexOfHeirloom(idx);
            if (heirloomIndex >= 0) {
                mHeirloomSkillQueue[i] = idx;
            }
        }
    }

    public void SaveHeirloomSkillQueue(int[] queue)
    {
        string key = null;
        // Writes HeirloomQueueCount entries to storage and into mHeirloomSkillQueue. Both queue
        // and mHeirloomSkillQueue must have at least that many elements.
        for (int i = 0; i < mGamePlayer.HeirloomQueueCount; i++) {
            key = string.Format("{0}|HeirloomSkill|{1}", mGamePlayer.Idx, i);
            PlayerPrefsData.TryAndSetIntValue(key, queue[i]);
            LogListener.Log("SaveHeirloomQueue,key:" + key + "|idx:" + queue[i]);
            mHeirloomSkillQueue[i] = queue[i];
        }
    }

    public bool[] HeirloomPosLockState {
        get {
            // There are three fixed slots, and slot i is locked when i >= HeirloomQueueCount. For
            // example, a count of 2 gives {false, false, true}.
            bool[] lockState = new bool[3];
            for (int i = 0; i < lockState.Length; i++) {
                lockState[i] = i < mGamePlayer.HeirloomQueueCount ? false : true;
            }
            return lockState;
        }
    }

    /// <summary>
    /// 秘宝队列格子数量
    /// </summary>
    public int HeirloomQueueCount {
        get {
            return mGamePlayer.HeirloomQueueCount;
        }
    }

    //翻牌 [[1,idx],[2,idx],[3,idx],[4,idx],[5,idx]]
    public Dictionary<int, int> LuckHeros {
        get {
            return mGamePlayer.LuckHeros;
        }
    }
    /// <summary>
    /// 免费钻石宝箱时间
    /// </summary>
    /// <value></value>
    public long FreeDiamondTime {
        get {
            return mGamePlayer.FreeDiamondChest;
        }
    }
    /// <summary>
    /// 免费碎片宝箱时间
    /// </summary>
    /// <value></value>
    public long FreeFragmentTime {
        get {
            return mGamePlayer.FreeFragmentChest;
        }
    }

    /// <summary>
    /// Null until the HeirloomSkillQueue getter loads it from storage or an attribute snapshot
    /// resizes it. Init sets it back to null.
    /// </summary>
    private int[] mHeirloomSkillQueue;

    //------------------------------------------------------------------------------------

    private void SnapshotEquipmentChest(BinaryReader ios)
    {
        NetPacket.SnapshotEquipmentChest msg = ProtocolBridge.Instance.SnapshotEquipmentChest(ios);
        TLog.Trace("同步矿石", "idx:{0}, amount:{1}", msg.Idx, msg.Count);

        // The chest amount is applied with the same add, remove or update rules as bag goods.
        SetEquipChestAmountById(msg.Idx, msg.Count);
    }

    private void AddEquipChest(WelbeDex.Classes.DataDesc.Serialize.Chest equipChest)
    {
        if (equipChest == null) {
            LogListener.LogWarning("添加矿石失败,矿石为空");
            return;
        }
        mEquipChestInventory.AddGoods(equipChest);
    }

    private void SetEquipChestAmountById(int idx, int amount)
    {
        DescObject goods = mEquipChestInventory.GetGoodsById(idx);
        // Same pattern as SetGoodsAmountById, but it skips ids with no template and returns
        // nothing. The copy is cast straight to Chest.
        if (goods == null && amount > 0) {
            WelbeDex.Classes.DataDesc.Serialize.Goods goodsTemp = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
            if (goodsTemp != null) {
                goodsTemp.Count = amount;
                AddEquipChest((WelbeDex.Classes.DataDesc.Serialize.Chest)goodsTemp);
            }
        } else if (goods != null && amount == 0) {
            mEquipChestInventory.RemoveGoods(goods);
        } else if (goods != null && amount > 0) {
            (goods as WelbeDex.Classes.DataDesc.Serialize.Goods).Count = amount;
        }
    }

    public int[] GetAllGemChestIdx {
        get {
            // Lists the Idx of each chest in position order, over positions 0..used length - 1.
            List<int> temp = new List<int>();
            for (int i = 0; i < mEquipChestInventory.IsUsedLength(); i++) {
                var chest = mEquipChestInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Chest;
                temp.Add(chest.Idx);
            }
            return temp.ToArray();
        }
    }

    public WelbeDex.Classes.DataDesc.Serialize.Chest GetEquipChestByIdx(int idx)
    {
        // Returns null when no chest with this idx is held.
        WelbeDex.Classes.DataDesc.Serialize.Chest chest = mEquipChestInventory.GetGoodsById(idx) as WelbeDex.Classes.DataDesc.Serialize.Chest;
        return chest;
    }

    //---------------------------------------装备————------------------------------------
    private void S2C_SnapshotEquipment(BinaryReader ios)
    {
        NetPacket.SnapshotEquipment msg = ProtocolBridge.Instance.SnapshotEquipment(ios);
        TLog.Trace("同步装备",
                "idx:{0},amount:{1},Eid:{2},IsUse:{3},level:{4}", 
                msg.Idx,
                msg.Amount,
                msg.Eid,
                msg.IsUse,
                msg.Level
            );
        // All of the equipment state arrives in one packet and is applied by SetEquipAmountById.
        SetEquipAmountById(msg.Idx, msg.Amount, msg.Eid, msg.IsUse, msg.Level);
    }

    private void AddEquipByPos(int pos, WelbeDex.Classes.DataDesc.Serialize.Equipment eq)
    {
        if (eq == null) {
            LogListener.LogWarning("添加装备失败,装备为空");
            return;
        }
        // Places at a packet position; a null item is logged and ignored.
        mEquipInventory.AddGoodsOnPos(eq, pos);
    }

    private void AddEquipByEid(WelbeDex.Classes.DataDesc.Serialize.Equipment eq)
    {
        // Equipment is matched by Eid, not by template idx. A matching Eid is overwritten in
        // place, and otherwise the item goes at IsUsedLength, after the last used slot. For
        // example, Eid 77 already at position 4 is replaced at position 4.
        bool findEqByEid = false;
        WelbeDex.Classes.DataDesc.Serialize.Equipment tempEq = null;
        for (int i = 0; i < mEquipInventory.IsUsedLength(); i++) {
            tempEq = mEquipInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Equipment;
            if (eq.Eid == tempEq.Eid) {
                mEquipInventory.AddGoodsOnPos(eq, i);
                findEqByEid = true;
                break;
            }
        }
        if (!findEqByEid) {
            mEquipInventory.AddGoodsOnPos(eq, mEquipInventory.IsUsedLength());
        }
    }

    private void SetEquipAmountById(int idx, int amount, int eid, bool isUse, int level)
    {
        WelbeDex.Classes.DataDesc.Serialize.Equipment tempEq;
        // A positive amount builds the item from its template and upserts it by Eid. Zero or less
        // removes the item found by eid, so idx plays no part in removal.
        if (amount > 0) {
            tempEq = GameUtils.GetEquipmentByIdx(idx);// 装备
            tempEq.Count = amount;
            tempEq.IsUse = isUse;
            tempEq.Level = level;
            tempEq.Eid = eid;
            AddEquipByEid(tempEq);

        } else {
            tempEq = GetEquipmentByEid(eid);
            mEquipInventory.RemoveGoods(tempEq);
        }
        TLog.Trace("剩余装备数量：" + mEquipInventory.IsUsedLength());

    }

    public int[] UnEquipedPos {
        get {
            List<int> tempL = new List<int>();
            // Collects the position of every item with IsUse false, in position order.
            for (int i = 0; i < mEquipInventory.IsUsedLength(); i++) {
                WelbeDex.Classes.DataDesc.Serialize.Equipment temp = mEquipInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Equipment;
                if (!temp.IsUse) {
                    tempL.Add(i);
                }
            }
            return tempL.ToArray();
        }
    }

    public List<WelbeDex.Classes.DataDesc.Serialize.Equipment> GetUnEquipedListByQuality(DescObject.Quality quality)
    {
        List<WelbeDex.Classes.DataDesc.Serialize.Equipment> tempL = new List<WelbeDex.Classes.DataDesc.Serialize.Equipment>();
        // Keeps items of the given colour quality that are not in use; each call returns a new
        // list.
        for (int i = 0; i < mEquipInventory.IsUsedLength(); i++) {
            WelbeDex.Classes.DataDesc.Serialize.Equipment temp = mEquipInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Equipment;
            if (temp.ColorQuality == quality && !temp.IsUse) {
                tempL.Add(temp);
            }
        }
        return tempL;
    }

    public WelbeDex.Classes.DataDesc.Serialize.Equipment GetEquipmentByPos(int pos)
    {
        WelbeDex.Classes.DataDesc.Serialize.Equipment tempEq = mEquipInventory.GetGoodsByPos(pos) as WelbeDex.Classes.DataDesc.Serialize.Equipment;
        return tempEq;
    }

    public WelbeDex.Classes.DataDesc.Serialize.Equipment GetEquipmentByEid(int eid)
    {
        WelbeDex.Classes.DataDesc.Serialize.Equipment tempEq = null;
        // Linear search by Eid over the used positions; null if none matches.
        for (int i = 0; i < mEquipInventory.IsUsedLength(); i++) {
            tempEq = mEquipInventory.GetGoodsByPos(i) as WelbeDex.Classes.DataDesc.Serialize.Equipment;
            if (tempEq.Eid == eid) {
                return tempEq;
            }
        }
        return null;
    }

    //---------------------------------------------------------------------
    public int[] MultiPresetQueue {
        // Slots whose hero is no longer held are set to 0 in the stored array itself, then a copy
        // is returned so callers cannot change mPresetQueue. For example, {11, 12, 0, 13} with
        // hero 12 gone gives {11, 0, 0, 13}. The zeroing is not written to storage. The queue
        // needs InitPresetQueue to have run.
        get {
            int[] queue = mPresetQueue[(int)GamePlayer.PresetType.MultiSection];
            //过滤掉已经死掉的英雄
            for (int i = 0; i < queue.Length; i++) {
                if (IndexOfHero(queue[i]) < 0) {
                    queue[i] = 0;
                }
            }
            int[] newQueue = new int[queue.Length];

            queue.CopyTo(newQueue, 0);

            return newQueue;
        }
        set {
            // Each slot is written under "MultiSection|BattleQueue|<i>", and the caller's array
            // itself becomes the stored queue.
            for (int i = 0; i < value.Length; i++) {
                string key = (GamePlayer.PresetType.MultiSection) + "|BattleQueue|" + i;
                PlayerPrefsData.TryAndSetIntValue(key, value[i]);
            }
            mPresetQueue[(int)GamePlayer.PresetType.MultiSection] = value;
        }
    }




    //------------添加秘宝队列返回-------------------
    private void S2C_AddHeirloomQueue(BinaryReader ios)
    {
        NetPacket.AddHeirloomQueue msg = ProtocolBridge.Instance.AddHeirloomQueue(ios);

        // Once the server accepts the new heirloom queue, the message collider is turned off with
        // SetMsgColliderState(false, 2f) and the queue view is refreshed.
        if (GUIBridge.Instance != null) {
            GUIBridge.Instance.SetMsgColliderState(false, 2f);
            GUIBridge.Instance.RefreshHeirloomQueue();
        }
    }

    public int[] HeirloomSkillQueue {
        get {
            // Loads from storage on first use, then returns a copy. The setter stores the given
            // array without persisting it; SaveHeirloomSkillQueue does both.
            if (mHeirloomSkillQueue == null) {
                InitHeirloomSkillQueue();
            }
            int[] tempQueue = new int[mHeirloomSkillQueue.Length];
            mHeirloomSkillQueue.CopyTo(tempQueue, 0);
            return tempQueue;
        }
        set {
            mHeirloomSkillQueue = value;
        }
    }


    public int[] EndlessTowerQueue {
        get {
            // Like MultiPresetQueue, except that a held hero whose tower hp is 0 or less is also
            // zeroed. For example, hero 21 with stored hp 0 leaves an empty slot.
            int[] queue = mPresetQueue[(int)GamePlayer.PresetType.EndlessTower];
            //过滤掉已经死掉的英雄
            for (int i = 0; i < queue.Length; i++) {
                if (IndexOfHero(queue[i]) < 0) {
                    queue[i] = 0;
                } else {
                    int hp = GetEndlessTowerHeroHp(queue[i]);
                    if (hp <= 0) {
                        queue[i] = 0;
                    }
                }
            }
            int[] newQueue = new int[queue.Length];

            queue.CopyTo(newQueue, 0);

            return newQueue;
        }
        set {
            // Each slot is written under "EndlessTower|BattleQueue|<i>" and logged, and the
            // caller's array becomes the stored queue.
            for (int i = 0; i < value.Length; i++) {
                string key = (GamePlayer.PresetType.EndlessTower) + "|BattleQueue|" + i;
                PlayerPrefsData.TryAndSetIntValue(key, value[i]);
                LogListener.Log("SaveEndlessTowerQueue " + key + "," + value[i]);
            }
            mPresetQueue[(int)GamePlayer.PresetType.EndlessTower] = value;
        }
    }



    public int[] PVPPresetQueue(int index)
    {
        // The index counts from PVP1, so 0 is PVP1 and 1 is the next enum value; those PVP values
        // must be consecutive. Missing heroes are zeroed in the stored array and a copy is
        // returned.
        int[] queue = mPresetQueue[index + (int)GamePlayer.PresetType.PVP1];
        for (int i = 0; i < queue.Length; i++) {
            if (IndexOfHero(queue[i]) < 0) {
                queue[i] = 0;
            }
        }


        int[] newQueue = new int[queue.Length];
        queue.CopyTo(newQueue, 0);
        return newQueue;
    }

    private int mEnterPVPTeamIndex = 0;
    /// <summary>
    /// Only stored for other code to read; nothing in this class uses it.
    /// </summary>
    public int EnterPVPTeamIndex {
        set {
            mEnterPVPTeamIndex = value;
        }
        get {
            return mEnterPVPTeamIndex;
        }
    }

    public void SavePVPPresetQueue(int index, int[] queue)
    {
        for (int i = 0; i < queue.Length; i++) {
            // PVP1 + index is a PresetType value, so its name forms the key. The key matches what
            // InitPresetQueue reads only when that value is a named member.
            string key = (GamePlayer.PresetType.PVP1 + index) + "|BattleQueue|" + i;
            PlayerPrefsData.TryAndSetIntValue(key, queue[i]);
            LogListener.Log("SavePVPPresetQueue " + key + "," + queue[i]);
        }
        mPresetQueue[index + (int)GamePlayer.PresetType.PVP1] = queue;
    }




    //------------------任务-------------------

    private Task AddEverydayTask(int idx, Task task)
    {
        // A null task is logged and returns null. Otherwise the task is inserted or replaced under
        // idx.
        if (task == null) {
            LogListener.LogWarning("添加每日任务失败,任务类型为空 | idx=" + idx);
            return null;
        }

        if (mEverydayTask.ContainsKey(idx)) {
            mEverydayTask[idx] = task;
        } else {
            mEverydayTask.Add(idx, task);
        }
        return task;
    }

    private Task AddGuideTask(int idx, Task task)
    {
        if (task == null) {
            LogListener.LogWarning("添加新手任务失败,任务类型为空 | idx=" + idx);
            return null;
        }

        // An existing key is replaced when FinishAmount >= 0 and removed when it is negative. A
        // new key is added whatever its amount. For example, amount -1 for a held task removes it,
        // but for an unheld one adds it with -1.
        if (mGuideTask.ContainsKey(idx)) {
            if (task.FinishAmount >= 0) {
                mGuideTask[idx] = task;
            } else {
                mGuideTask.Remove(idx);
            }
        } else {
            mGuideTask.Add(idx, task);
        }
        return task;
    }

    public int EventdayTaskCount {
        get {
            return mEverydayTask.Count;
        }
    }

    public List<Task> EventdayTaskList {
        get {
            // A new list is built on each call, in dictionary order; 6 is only the starting
            // capacity.
            List<Task> taskList = new List<Task>(6);

            foreach (var task in mEverydayTask) {
                taskList.Add(task.Value);
            }
            return taskList;
        }
    }

    public Task GetEventTaskByObjectiveTaskType(Task.ObjectiveType type)
    {
        // Returns the first daily task in dictionary order whose objective type matches, or null
        // if none does.
        foreach (var item in mEverydayTask) {
            Task task = item.Value;
            if (task.ObjectiveTaskType == type) {
                return task;
            }
        }
        return null;
    }

    public int GuideTaskCount {
        get {
            return mGuideTask.Count;
        }
    }

    public List<Task> GuideTaskList {
        get {
            List<Task> taskList = new List<Task>(18);
            // Also a new list on each call, so changing it does not change mGuideTask.
            foreach (var task in mGuideTask) {
                taskList.Add(task.Value);
            }
            return taskList;
        }
    }

    public List<int> GuideTaskKeyList {
        get {
            if (mGuideTask != null) {
                // A copy of the keys, safe to keep while the map changes.
                return new List<int>(mGuideTask.Keys);
            }
            return null;
        }
    }

    public Task GetGuideTaskByIdx(int idx)
    {
        if (mGuideTask.ContainsKey(idx)) {
            return mGuideTask[idx];
        }
        return null;
    }

    //---------------------------------------------------
    public WelbeDex.Classes.DataDesc.Serialize.Building GetBuilding(Building.Type type)
    {
        // Building data belongs to BottingManager; MaxVigor reads the Spring building through
        // here.
        return mBottingManager.GetBuilding(type);
    }

    public int BuildCount {
        get {
            return mBottingManager.BuildingCount;
        }
    }
    public List<Notification> GetNotificationList(Notification.NType type)
    {
        return mBottingManager.GetNotificationList(type);
    }

    public Notification GetLastNotification(Notification.NType type)
    {
        return mBottingManager.GetLastNotification(type);
    }

    public Notification GetChapterBotByIdx(int idx)
    {
        // Searches the Chapter notification list by Idx; returns null if the list is null or has
        // no match.
        List<Notification> list = mBottingManager.GetNotificationList(Notification.NType.Chapter);
        if (list != null) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i].Idx == idx) {
                    return list[i];
                }
            }
        }

        return null;
    }
    #region 无畏神殿



    public int[,] EndlessTowerMonster {
        get {
            return mEndlessTowerMonster;
        }
        set {
            mEndlessTowerMonster = value;
        }
    }

    public int[] EndlessTowerSpecialHaloList {
        get {
            return mEndlessTowerSpecialHaloList;
        }
        set {
            mEndlessTowerSpecialHaloList = value;
        }
    }

    public int GetEndlessTowerHeroHp(int heroidx)
    {
        // A stored tower hp wins. Otherwise the hero found by GId has its properties calculated
        // and its full Hp returned. A hero that is not found is logged and gives 0, which
        // EndlessTowerQueue treats as dead.
        if (mEndlessTowerHeroHp != null && mEndlessTowerHeroHp.ContainsKey(heroidx)) {
            return mEndlessTowerHeroHp[heroidx];
        }
        Hero hero = GetHeroByGId(heroidx);
        if (hero != null) {
            GameUtils.CalculatedProperties(hero);
            return hero.Hp;
        }
        LogListener.LogWarning("传入英雄有误！背包中没有 heroidx  = " + heroidx + "对应的英雄信息");
        return 0;
    }

    public int EndlessTowerActivityIdx {
        get {
            return mEndlessTowerActivityIdx;
        }
        set {
            mEndlessTowerActivityIdx = value;
        }
    }
    #endregion


    private long mPlayerGVGCD;

    //验证token
    public string Token {
        get {
            // Callers never get null: a null or empty token is returned as string.Empty.
            if (!string.IsNullOrEmpty(mToken))
                return mToken;
            return string.Empty;
        }
        set {
            mToken = value;
        }
    }

    /// <summary>
    /// Starts true; nothing in this class sets it, and Init does not reset it.
    /// </summary>
    public bool IsFirstEnterDungeons = true;

    public void OnDestroy()
    {
        // Passes null for every category and id pair registered in Init. The player data itself is
        // left in place.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0003, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0001, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0002, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0004, null);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0000, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000C, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0005, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0007, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0016, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0011, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0006, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000D, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000E, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0017, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000F, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000B, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0010, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0008, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0014, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0015, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x005C, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x005D, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0060, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0012, null);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x000A, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Ext, 0x0009, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x004F, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0057, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0026, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.App, 0x0048, null);
    }
}
