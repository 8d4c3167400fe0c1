using System.IO;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Net.Protocol
{
    /// <summary>
    /// Builds each request the client sends and reads each reply or push its handlers receive.
    /// A request and its reply share one packet class (NetPacket), so a method's request form and
    /// its BinaryReader form return the same type.
    /// </summary>
    public class ProtocolBridge
    {
        /// <summary>
        /// The type initializer builds this once, so every caller gets the same instance without
        /// any locking here.
        /// </summary>
        private static readonly ProtocolBridge mInstance = new ProtocolBridge();

        /// <summary>
        /// The constructor is private so that Instance is the only way in. The class has no field
        /// besides mInstance, so callers that share it share no request state.
        /// </summary>
        private ProtocolBridge()
        {
        }

        /// <summary>
        /// Each method below builds a new packet per call, so two sends made through this instance
        /// never share a request object.
        /// </summary>
        public static ProtocolBridge Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Every reader overload goes through here. The new() constraint lets the packet be created
        /// empty before its own Read fills it from the stream, and the SendPacket constraint makes
        /// that Read call available. Each call returns a fresh object, so a handler may keep the
        /// packet after later reads.
        /// </summary>
        private static T Read<T>(BinaryReader ios) where T : SendPacket, new()
        {
            T packet = new T();
            // If Read throws partway, the exception leaves this method before the return, so a
            // half-filled packet never reaches a caller.
            packet.Read(ios);
            return packet;
        }

        #region sign-in and system
        /// <summary>
        /// Overloads pair up by name. This one builds the request, and the BinaryReader overload
        /// below reads the reply into the same type.
        /// </summary>
        public NetPacket.VerifyToken VerifyToken(int playerIdx, string token)
        {
            return new NetPacket.VerifyToken { PlayerIdx = playerIdx, Token = token };
        }

        public NetPacket.VerifyToken VerifyToken(BinaryReader ios)
        {
            return Read<NetPacket.VerifyToken>(ios);
        }

        public NetPacket.VerifyAccount VerifyAccount(string thirdUname)
        {
            return new NetPacket.VerifyAccount { ThirdUname = thirdUname };
        }

        public NetPacket.VerifyAccount VerifyAccount(BinaryReader ios)
        {
            return Read<NetPacket.VerifyAccount>(ios);
        }

        /// <summary>
        /// Nine of the ten parameters are strings, so two swapped arguments still compile and land
        /// in the wrong fields. Named arguments at the call site keep each value on its own field.
        /// No value is checked here for null or empty; each is assigned as passed.
        /// </summary>
        public NetPacket.LoginPlatform LoginPlatform(int thirdIdx, string thirdUname, string platform, string osVersion, string uidfv,
            string idfa, string deviceId, string channel, string macAddress, string telephone)
        {
            return new NetPacket.LoginPlatform
            {
                ThirdIdx = thirdIdx, ThirdUname = thirdUname, Platform = platform, OsVersion = osVersion, Uidfv = uidfv,
                Idfa = idfa, DeviceId = deviceId, Channel = channel, MacAddress = macAddress, Telephone = telephone
            };
        }

        public NetPacket.LoginPlatform LoginPlatform(BinaryReader ios)
        {
            return Read<NetPacket.LoginPlatform>(ios);
        }

        /// <summary>
        /// Logout is send-only here; this class has no reader that returns it.
        /// </summary>
        public NetPacket.Logout Logout()
        {
            return new NetPacket.Logout();
        }

        /// <summary>
        /// All three parameters are strings, so passing the password and username in the wrong
        /// order compiles and sends them in the wrong fields.
        /// </summary>
        public NetPacket.Login Login(string username, string password, string ip)
        {
            return new NetPacket.Login { Username = username, Password = password, Ip = ip };
        }

        public NetPacket.Login Login(BinaryReader ios)
        {
            return Read<NetPacket.Login>(ios);
        }

        /// <summary>
        /// username, password and channel are all strings, so a swapped pair compiles. type is an
        /// int that is sent without a range check here.
        /// </summary>
        public NetPacket.RegistUser RegistUser(string username, string password, string channel, int type)
        {
            return new NetPacket.RegistUser { Username = username, Password = password, Channel = channel, Type = type };
        }

        public NetPacket.RegistUser RegistUser(BinaryReader ios)
        {
            return Read<NetPacket.RegistUser>(ios);
        }

        /// <summary>
        /// All three parameters are strings, so a swapped pair compiles. thirdIdx is a string here,
        /// while LoginPlatform and ChangAccount take their third index as an int, so a caller
        /// holding the int form must convert it first.
        /// </summary>
        public NetPacket.SetToken SetToken(string token, string uname, string thirdIdx)
        {
            return new NetPacket.SetToken { Token = token, Uname = uname, ThirdIdx = thirdIdx };
        }

        public NetPacket.SetToken SetToken(BinaryReader ios)
        {
            return Read<NetPacket.SetToken>(ios);
        }

        /// <summary>
        /// The token comes first and the name last, with two ints between them. Because the
        /// parameter types alternate, a swap of token and uname compiles, but a swap of a string
        /// with an int does not.
        /// </summary>
        public NetPacket.ChangAccount ChangAccount(string token, int playerIdx, int thirdIdx, string uname)
        {
            return new NetPacket.ChangAccount { Token = token, PlayerIdx = playerIdx, ThirdIdx = thirdIdx, Uname = uname };
        }

        public NetPacket.ChangAccount ChangAccount(BinaryReader ios)
        {
            return Read<NetPacket.ChangAccount>(ios);
        }

        /// <summary>
        /// A ping is answered with the server clock.
        /// </summary>
        public NetPacket.SnapshotTime Ping()
        {
            // The request carries no fields. Its answer arrives as the same type through
            // SnapshotTime(BinaryReader), so the request and the reply differ only in which side
            // filled them.
            return new NetPacket.SnapshotTime();
        }

        /// <summary>
        /// This reader is the one that reads the ping reply, since Ping has no reader overload of
        /// its own.
        /// </summary>
        public NetPacket.SnapshotTime SnapshotTime(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotTime>(ios);
        }

        /// <summary>
        /// Notices is read-only here: the class never builds this packet and only reads it.
        /// </summary>
        public NetPacket.Notices Notices(BinaryReader ios)
        {
            return Read<NetPacket.Notices>(ios);
        }

        /// <summary>
        /// Rebirth is send-only in this class, like Logout.
        /// </summary>
        public NetPacket.Rebirth Rebirth()
        {
            return new NetPacket.Rebirth();
        }

        /// <summary>
        /// LogRecord is send-only here. value is optional, so a call that passes only a name sets
        /// Value to the default given in the signature.
        /// </summary>
        public NetPacket.LogRecord LogRecord(string name, string value = "")
        {
            return new NetPacket.LogRecord { Name = name, Value = value };
        }

        public NetPacket.CreatePayOrder CreatePayOrder(int channel, int idx)
        {
            return new NetPacket.CreatePayOrder { Channel = channel, Idx = idx };
        }

        public NetPacket.CreatePayOrder CreatePayOrder(BinaryReader ios)
        {
            return Read<NetPacket.CreatePayOrder>(ios);
        }

        /// <summary>
        /// All four parameters are strings, so a mix-up between the product and transaction
        /// identifiers compiles without an error.
        /// </summary>
        public NetPacket.VerifyPayOrder VerifyPayOrder(string productID, string transactionID, string store, string receipt)
        {
            return new NetPacket.VerifyPayOrder { ProductID = productID, TransactionID = transactionID, Store = store, Receipt = receipt };
        }

        public NetPacket.VerifyPayOrder VerifyPayOrder(BinaryReader ios)
        {
            return Read<NetPacket.VerifyPayOrder>(ios);
        }
        #endregion

        #region player state pushes
        /// <summary>
        /// Every packet in this region is read-only here. The class never builds any of them; each
        /// method only hands the stream to Read.
        /// </summary>
        public NetPacket.SnapshotPlayer SnapshotPlayer(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotPlayer>(ios);
        }

        public NetPacket.SyncBot SyncBot(BinaryReader ios)
        {
            return Read<NetPacket.SyncBot>(ios);
        }

        public NetPacket.SyncGoods SyncGoods(BinaryReader ios)
        {
            return Read<NetPacket.SyncGoods>(ios);
        }

        public NetPacket.SyncHero SyncHero(BinaryReader ios)
        {
            return Read<NetPacket.SyncHero>(ios);
        }

        public NetPacket.SyncTaskList SyncTaskList(BinaryReader ios)
        {
            return Read<NetPacket.SyncTaskList>(ios);
        }

        public NetPacket.SnapshotGoods SnapshotGoods(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotGoods>(ios);
        }

        public NetPacket.SnapshotHeirloom SnapshotHeirloom(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotHeirloom>(ios);
        }

        public NetPacket.SnapshotHero SnapshotHero(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotHero>(ios);
        }

        public NetPacket.SnapshotFigure SnapshotFigure(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotFigure>(ios);
        }

        public NetPacket.SnapshotEquipment SnapshotEquipment(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotEquipment>(ios);
        }

        public NetPacket.SnapshotEquipmentChest SnapshotEquipmentChest(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotEquipmentChest>(ios);
        }

        public NetPacket.SnapshotPlayerAttribute SnapshotPlayerAttribute(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotPlayerAttribute>(ios);
        }

        public NetPacket.SnapshotVigor SnapshotVigor(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotVigor>(ios);
        }

        public NetPacket.SnapshotTask SnapshotTask(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotTask>(ios);
        }

        public NetPacket.SnapshotBot SnapshotBot(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotBot>(ios);
        }

        public NetPacket.SnapshotBuilding SnapshotBuilding(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotBuilding>(ios);
        }

        public NetPacket.SnapshotPlayerDungeons SnapshotPlayerDungeons(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotPlayerDungeons>(ios);
        }

        public NetPacket.SnapshotGuild SnapshotGuild(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotGuild>(ios);
        }

        public NetPacket.SnapshotNotification SnapshotNotification(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotNotification>(ios);
        }

        public NetPacket.SnapshotEndlessTowerActivity SnapshotEndlessTowerActivity(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotEndlessTowerActivity>(ios);
        }

        public NetPacket.SnapshotFriendsList SnapshotFriendsList(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotFriendsList>(ios);
        }

        public NetPacket.SnapshotMail SnapshotMail(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotMail>(ios);
        }

        public NetPacket.SnapshotFosterExp SnapshotFosterExp(BinaryReader ios)
        {
            return Read<NetPacket.SnapshotFosterExp>(ios);
        }
        #endregion

        #region lobby
        public NetPacket.SetDispTitle SetDispTitle(string dispTitle)
        {
            return new NetPacket.SetDispTitle { DispTitle = dispTitle };
        }

        public NetPacket.SetDispTitle SetDispTitle(BinaryReader ios)
        {
            return Read<NetPacket.SetDispTitle>(ios);
        }

        public NetPacket.SetPlayerIcon SetPlayerIcon(int iconIdx)
        {
            return new NetPacket.SetPlayerIcon { IconIdx = iconIdx };
        }

        public NetPacket.SetPlayerIcon SetPlayerIcon(BinaryReader ios)
        {
            return Read<NetPacket.SetPlayerIcon>(ios);
        }

        /// <summary>
        /// The string goes into C_PLayerInfo with exactly that casing. C# names are case-sensitive,
        /// so renaming the property to any other casing breaks this initializer at compile time.
        /// </summary>
        public NetPacket.SetPlayerInfo SetPlayerInfo(string info)
        {
            return new NetPacket.SetPlayerInfo { C_PLayerInfo = info };
        }

        public NetPacket.SetPlayerInfo SetPlayerInfo(BinaryReader ios)
        {
            return Read<NetPacket.SetPlayerInfo>(ios);
        }

        /// <summary>
        /// The index goes into C_GuideIdx. Like C_MailIdx in ReceiveMail, this field carries the C_
        /// prefix rather than the plain naming used elsewhere.
        /// </summary>
        public NetPacket.SyncGuide SyncGuide(int guideIdx)
        {
            return new NetPacket.SyncGuide { C_GuideIdx = guideIdx };
        }

        public NetPacket.SyncGuide SyncGuide(BinaryReader ios)
        {
            return Read<NetPacket.SyncGuide>(ios);
        }

        public NetPacket.AddHeirloomQueue AddHeirloomQueue()
        {
            return new NetPacket.AddHeirloomQueue();
        }

        public NetPacket.AddHeirloomQueue AddHeirloomQueue(BinaryReader ios)
        {
            return Read<NetPacket.AddHeirloomQueue>(ios);
        }

        public NetPacket.DayliTaskInfo DayliTaskInfo()
        {
            return new NetPacket.DayliTaskInfo();
        }

        public NetPacket.DayliTaskInfo DayliTaskInfo(BinaryReader ios)
        {
            return Read<NetPacket.DayliTaskInfo>(ios);
        }

        public NetPacket.EveryDayTaskReward EveryDayTaskReward(int taskIdx)
        {
            return new NetPacket.EveryDayTaskReward { TaskIdx = taskIdx };
        }

        public NetPacket.EveryDayTaskReward EveryDayTaskReward(BinaryReader ios)
        {
            return Read<NetPacket.EveryDayTaskReward>(ios);
        }

        public NetPacket.ReceiveGuideTask ReceiveGuideTask(int taskIdx)
        {
            return new NetPacket.ReceiveGuideTask { TaskIdx = taskIdx };
        }

        public NetPacket.ReceiveGuideTask ReceiveGuideTask(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveGuideTask>(ios);
        }

        public NetPacket.ReceiveOnlineChest ReceiveOnlineChest()
        {
            return new NetPacket.ReceiveOnlineChest();
        }

        public NetPacket.ReceiveOnlineChest ReceiveOnlineChest(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveOnlineChest>(ios);
        }

        public NetPacket.ReceiveWorldVigor ReceiveWorldVigor()
        {
            return new NetPacket.ReceiveWorldVigor();
        }

        public NetPacket.ReceiveWorldVigor ReceiveWorldVigor(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveWorldVigor>(ios);
        }

        public NetPacket.BuyVigor BuyVigor()
        {
            return new NetPacket.BuyVigor();
        }

        public NetPacket.BuyVigor BuyVigor(BinaryReader ios)
        {
            return Read<NetPacket.BuyVigor>(ios);
        }

        public NetPacket.VigorBag VigorBag()
        {
            return new NetPacket.VigorBag();
        }

        public NetPacket.VigorBag VigorBag(BinaryReader ios)
        {
            return Read<NetPacket.VigorBag>(ios);
        }

        public NetPacket.BuyGoldInfo BuyGoldInfo()
        {
            return new NetPacket.BuyGoldInfo();
        }

        public NetPacket.BuyGoldInfo BuyGoldInfo(BinaryReader ios)
        {
            return Read<NetPacket.BuyGoldInfo>(ios);
        }

        public NetPacket.BuyGold BuyGold()
        {
            return new NetPacket.BuyGold();
        }

        public NetPacket.BuyGold BuyGold(BinaryReader ios)
        {
            return Read<NetPacket.BuyGold>(ios);
        }

        public NetPacket.BuyChest BuyChest(int chestIdx)
        {
            return new NetPacket.BuyChest { ChestIdx = chestIdx };
        }

        public NetPacket.BuyChest BuyChest(BinaryReader ios)
        {
            return Read<NetPacket.BuyChest>(ios);
        }

        /// <summary>
        /// IsRefresh is sent as given. ShopInfo carries a flag of the same name.
        /// </summary>
        public NetPacket.BoxCardInfo BoxCardInfo(bool isRefresh)
        {
            return new NetPacket.BoxCardInfo { IsRefresh = isRefresh };
        }

        public NetPacket.BoxCardInfo BoxCardInfo(BinaryReader ios)
        {
            return Read<NetPacket.BoxCardInfo>(ios);
        }

        public NetPacket.BuyBoxCard BuyBoxCard(int pos)
        {
            return new NetPacket.BuyBoxCard { Pos = pos };
        }

        public NetPacket.BuyBoxCard BuyBoxCard(BinaryReader ios)
        {
            return Read<NetPacket.BuyBoxCard>(ios);
        }

        public NetPacket.RechargeShopInfo RechargeShopInfo()
        {
            return new NetPacket.RechargeShopInfo();
        }

        public NetPacket.RechargeShopInfo RechargeShopInfo(BinaryReader ios)
        {
            return Read<NetPacket.RechargeShopInfo>(ios);
        }

        /// <summary>
        /// ShopInfo and BuyProduct both take Type as a Product.ProductType, whereas ChatHistory and
        /// GetGuildRank take their Type as an int.
        /// </summary>
        public NetPacket.ShopInfo ShopInfo(Product.ProductType type, bool isRefresh)
        {
            return new NetPacket.ShopInfo { Type = type, IsRefresh = isRefresh };
        }

        public NetPacket.ShopInfo ShopInfo(BinaryReader ios)
        {
            return Read<NetPacket.ShopInfo>(ios);
        }

        /// <summary>
        /// idx and pos are both ints, so swapping them compiles. Neither value is range-checked
        /// here.
        /// </summary>
        public NetPacket.BuyProduct BuyProduct(Product.ProductType type, int idx, int pos)
        {
            return new NetPacket.BuyProduct { Type = type, Idx = idx, Pos = pos };
        }

        public NetPacket.BuyProduct BuyProduct(BinaryReader ios)
        {
            return Read<NetPacket.BuyProduct>(ios);
        }

        /// <summary>
        /// page and count are both ints, so a swap compiles. Zero or negative values are sent as
        /// given.
        /// </summary>
        public NetPacket.GetMailList GetMailList(int page, int count)
        {
            return new NetPacket.GetMailList { Page = page, Count = count };
        }

        public NetPacket.GetMailList GetMailList(BinaryReader ios)
        {
            return Read<NetPacket.GetMailList>(ios);
        }

        public NetPacket.ReceiveMail ReceiveMail(int mailIdx)
        {
            return new NetPacket.ReceiveMail { C_MailIdx = mailIdx };
        }

        public NetPacket.ReceiveMail ReceiveMail(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveMail>(ios);
        }

        public NetPacket.EveryDaySignInfo EveryDaySignInfo()
        {
            return new NetPacket.EveryDaySignInfo();
        }

        public NetPacket.EveryDaySignInfo EveryDaySignInfo(BinaryReader ios)
        {
            return Read<NetPacket.EveryDaySignInfo>(ios);
        }

        public NetPacket.EveryDaySignReward EveryDaySignReward()
        {
            return new NetPacket.EveryDaySignReward();
        }

        public NetPacket.EveryDaySignReward EveryDaySignReward(BinaryReader ios)
        {
            return Read<NetPacket.EveryDaySignReward>(ios);
        }

        public NetPacket.SignAmountReward SignAmountReward(int boxPos)
        {
            return new NetPacket.SignAmountReward { BoxPos = boxPos };
        }

        public NetPacket.SignAmountReward SignAmountReward(BinaryReader ios)
        {
            return Read<NetPacket.SignAmountReward>(ios);
        }

        public NetPacket.SevenDaySignInfo SevenDaySignInfo()
        {
            return new NetPacket.SevenDaySignInfo();
        }

        public NetPacket.SevenDaySignInfo SevenDaySignInfo(BinaryReader ios)
        {
            return Read<NetPacket.SevenDaySignInfo>(ios);
        }

        public NetPacket.SevenDaySignReward SevenDaySignReward()
        {
            return new NetPacket.SevenDaySignReward();
        }

        public NetPacket.SevenDaySignReward SevenDaySignReward(BinaryReader ios)
        {
            return Read<NetPacket.SevenDaySignReward>(ios);
        }
        #endregion

        #region heroes, equipment, buildings, kitchen, chapter bots
        /// <summary>
        /// foods is a rectangular int[,]. No null or size check happens here; whatever array is
        /// passed is assigned to Foods.
        /// </summary>
        public NetPacket.IncreaseHeroExp IncreaseHeroExp(int heroIdx, int[,] foods)
        {
            return new NetPacket.IncreaseHeroExp { HeroIdx = heroIdx, Foods = foods };
        }

        public NetPacket.IncreaseHeroExp IncreaseHeroExp(BinaryReader ios)
        {
            return Read<NetPacket.IncreaseHeroExp>(ios);
        }

        /// <summary>
        /// skillCard is assigned with no null or length check. pos is sent as given.
        /// </summary>
        public NetPacket.SetSkillCard SetSkillCard(int pos, int[] skillCard)
        {
            return new NetPacket.SetSkillCard { Pos = pos, SkillCard = skillCard };
        }

        public NetPacket.SetSkillCard SetSkillCard(BinaryReader ios)
        {
            return Read<NetPacket.SetSkillCard>(ios);
        }

        public NetPacket.CompoundHero CompoundHero(int heroIdx)
        {
            return new NetPacket.CompoundHero { HeroIdx = heroIdx };
        }

        public NetPacket.CompoundHero CompoundHero(BinaryReader ios)
        {
            return Read<NetPacket.CompoundHero>(ios);
        }

        /// <summary>
        /// figureIdx is assigned with no check, so an empty array is assigned to FigureIdx just the
        /// same.
        /// </summary>
        public NetPacket.ConsumeFigure ConsumeFigure(int[] figureIdx, bool isMelt)
        {
            return new NetPacket.ConsumeFigure { FigureIdx = figureIdx, IsMelt = isMelt };
        }

        public NetPacket.ConsumeFigure ConsumeFigure(BinaryReader ios)
        {
            return Read<NetPacket.ConsumeFigure>(ios);
        }

        public NetPacket.HeroChatResult HeroChatResult(int heroIdx, int stateIdx)
        {
            return new NetPacket.HeroChatResult { HeroIdx = heroIdx, StateIdx = stateIdx };
        }

        public NetPacket.HeroChatResult HeroChatResult(BinaryReader ios)
        {
            return Read<NetPacket.HeroChatResult>(ios);
        }

        public NetPacket.OpenEquipmentChest OpenEquipmentChest(int idx)
        {
            return new NetPacket.OpenEquipmentChest { Idx = idx };
        }

        public NetPacket.OpenEquipmentChest OpenEquipmentChest(BinaryReader ios)
        {
            return Read<NetPacket.OpenEquipmentChest>(ios);
        }

        /// <summary>
        /// equipEid is assigned unchecked. action and heroPos are bare ints with no range check
        /// here, and swapping them compiles.
        /// </summary>
        public NetPacket.UpdateEquipmentMessage UpdateEquipmentMessage(int[] equipEid, int action, int heroPos)
        {
            return new NetPacket.UpdateEquipmentMessage { EquipEid = equipEid, Action = action, HeroPos = heroPos };
        }

        public NetPacket.UpdateEquipmentMessage UpdateEquipmentMessage(BinaryReader ios)
        {
            return Read<NetPacket.UpdateEquipmentMessage>(ios);
        }

        public NetPacket.UpgradeHeroQuality UpgradeHeroQuality(int heroPos)
        {
            return new NetPacket.UpgradeHeroQuality { HeroPos = heroPos };
        }

        public NetPacket.UpgradeHeroQuality UpgradeHeroQuality(BinaryReader ios)
        {
            return Read<NetPacket.UpgradeHeroQuality>(ios);
        }

        public NetPacket.ShortenUpHeroCD ShortenUpHeroCD(int idx)
        {
            return new NetPacket.ShortenUpHeroCD { Idx = idx };
        }

        public NetPacket.ShortenUpHeroCD ShortenUpHeroCD(BinaryReader ios)
        {
            return Read<NetPacket.ShortenUpHeroCD>(ios);
        }

        public NetPacket.ReceiveUpHeroBot ReceiveUpHeroBot(int idx)
        {
            return new NetPacket.ReceiveUpHeroBot { Idx = idx };
        }

        public NetPacket.ReceiveUpHeroBot ReceiveUpHeroBot(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveUpHeroBot>(ios);
        }

        public NetPacket.UpgradeBuild UpgradeBuild(int buildIdx)
        {
            return new NetPacket.UpgradeBuild { BuildIdx = buildIdx };
        }

        public NetPacket.UpgradeBuild UpgradeBuild(BinaryReader ios)
        {
            return Read<NetPacket.UpgradeBuild>(ios);
        }

        /// <summary>
        /// UpgradeBuild sends a BuildIdx, but this request sends a BuildType. The two fields are
        /// separate, so the caller must supply the value that this field takes.
        /// </summary>
        public NetPacket.ConfirmUpgradeBuild ConfirmUpgradeBuild(int buildType, bool isSpeedUp)
        {
            return new NetPacket.ConfirmUpgradeBuild { BuildType = buildType, IsSpeedUp = isSpeedUp };
        }

        public NetPacket.ConfirmUpgradeBuild ConfirmUpgradeBuild(BinaryReader ios)
        {
            return Read<NetPacket.ConfirmUpgradeBuild>(ios);
        }

        /// <summary>
        /// All three parameters are ints, so passing pos, foodIdx and foodNum in the wrong order
        /// compiles. foodNum is sent even when zero.
        /// </summary>
        public NetPacket.AddCompoundGoods AddCompoundGoods(int pos, int foodIdx, int foodNum)
        {
            return new NetPacket.AddCompoundGoods { Pos = pos, FoodIdx = foodIdx, FoodNum = foodNum };
        }

        public NetPacket.AddCompoundGoods AddCompoundGoods(BinaryReader ios)
        {
            return Read<NetPacket.AddCompoundGoods>(ios);
        }

        public NetPacket.ExpandCompoundQueue ExpandCompoundQueue()
        {
            return new NetPacket.ExpandCompoundQueue();
        }

        public NetPacket.ExpandCompoundQueue ExpandCompoundQueue(BinaryReader ios)
        {
            return Read<NetPacket.ExpandCompoundQueue>(ios);
        }

        /// <summary>
        /// The pos parameter is stored in CompoundPos, while AddCompoundGoods stores its pos in
        /// Pos.
        /// </summary>
        public NetPacket.ShortenCompoundGoods ShortenCompoundGoods(int pos)
        {
            return new NetPacket.ShortenCompoundGoods { CompoundPos = pos };
        }

        public NetPacket.ShortenCompoundGoods ShortenCompoundGoods(BinaryReader ios)
        {
            return Read<NetPacket.ShortenCompoundGoods>(ios);
        }

        /// <summary>
        /// The mapping is the same as in ShortenCompoundGoods: pos goes into CompoundPos.
        /// </summary>
        public NetPacket.ReceiveCompoundGoods ReceiveCompoundGoods(int pos)
        {
            return new NetPacket.ReceiveCompoundGoods { CompoundPos = pos };
        }

        public NetPacket.ReceiveCompoundGoods ReceiveCompoundGoods(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveCompoundGoods>(ios);
        }

        /// <summary>
        /// heroPos is assigned to HeroPos with no null or length check.
        /// </summary>
        public NetPacket.AddChapterBot AddChapterBot(int chapterIdx, int[] heroPos)
        {
            return new NetPacket.AddChapterBot { ChapterIdx = chapterIdx, HeroPos = heroPos };
        }

        public NetPacket.AddChapterBot AddChapterBot(BinaryReader ios)
        {
            return Read<NetPacket.AddChapterBot>(ios);
        }

        /// <summary>
        /// isSpeedUp is sent as given, like the flag of the same name in ConfirmUpgradeBuild.
        /// </summary>
        public NetPacket.ReceiveChapterBot ReceiveChapterBot(int chapterIdx, bool isSpeedUp)
        {
            return new NetPacket.ReceiveChapterBot { ChapterIdx = chapterIdx, IsSpeedUp = isSpeedUp };
        }

        public NetPacket.ReceiveChapterBot ReceiveChapterBot(BinaryReader ios)
        {
            return Read<NetPacket.ReceiveChapterBot>(ios);
        }

        public NetPacket.CancelChapterBot CancelChapterBot(int chapterIdx)
        {
            return new NetPacket.CancelChapterBot { ChapterIdx = chapterIdx };
        }

        public NetPacket.CancelChapterBot CancelChapterBot(BinaryReader ios)
        {
            return Read<NetPacket.CancelChapterBot>(ios);
        }
        #endregion

        #region chat, friends, guild
        /// <summary>
        /// context is assigned unchecked, so a null or empty string is assigned as is.
        /// </summary>
        public NetPacket.PublicChat PublicChat(string context)
        {
            return new NetPacket.PublicChat { Context = context };
        }

        public NetPacket.PublicChat PublicChat(BinaryReader ios)
        {
            return Read<NetPacket.PublicChat>(ios);
        }

        /// <summary>
        /// The shape is the same as PublicChat: one Context string, assigned unchecked.
        /// </summary>
        public NetPacket.GuildChat_UDP GuildChat_UDP(string context)
        {
            return new NetPacket.GuildChat_UDP { Context = context };
        }

        public NetPacket.GuildChat_UDP GuildChat_UDP(BinaryReader ios)
        {
            return Read<NetPacket.GuildChat_UDP>(ios);
        }

        /// <summary>
        /// GMCommand uses the same Context field as the chat packets, and the text is assigned
        /// unchanged.
        /// </summary>
        public NetPacket.GMCommand GMCommand(string context)
        {
            return new NetPacket.GMCommand { Context = context };
        }

        public NetPacket.GMCommand GMCommand(BinaryReader ios)
        {
            return Read<NetPacket.GMCommand>(ios);
        }

        public NetPacket.ChatHistory ChatHistory(int type)
        {
            return new NetPacket.ChatHistory { Type = type };
        }

        public NetPacket.ChatHistory ChatHistory(BinaryReader ios)
        {
            return Read<NetPacket.ChatHistory>(ios);
        }

        public NetPacket.FriendsInfo FriendsInfo()
        {
            return new NetPacket.FriendsInfo();
        }

        public NetPacket.FriendsInfo FriendsInfo(BinaryReader ios)
        {
            return Read<NetPacket.FriendsInfo>(ios);
        }

        public NetPacket.RequestFriendsInfo RequestFriendsInfo()
        {
            return new NetPacket.RequestFriendsInfo();
        }

        public NetPacket.RequestFriendsInfo RequestFriendsInfo(BinaryReader ios)
        {
            return Read<NetPacket.RequestFriendsInfo>(ios);
        }

        public NetPacket.GetFriendsGift GetFriendsGift()
        {
            return new NetPacket.GetFriendsGift();
        }

        public NetPacket.GetFriendsGift GetFriendsGift(BinaryReader ios)
        {
            return Read<NetPacket.GetFriendsGift>(ios);
        }

        public NetPacket.FindFriends FindFriends(string name)
        {
            return new NetPacket.FindFriends { Name = name };
        }

        public NetPacket.FindFriends FindFriends(BinaryReader ios)
        {
            return Read<NetPacket.FindFriends>(ios);
        }

        public NetPacket.RequestAddFriends RequestAddFriends(string name)
        {
            return new NetPacket.RequestAddFriends { Name = name };
        }

        public NetPacket.RequestAddFriends RequestAddFriends(BinaryReader ios)
        {
            return Read<NetPacket.RequestAddFriends>(ios);
        }

        /// <summary>
        /// idx is sent together with the decision; no check ties idx to a pending request here.
        /// </summary>
        public NetPacket.ResponseAddFriends ResponseAddFriends(int idx, bool isAccept)
        {
            return new NetPacket.ResponseAddFriends { Idx = idx, IsAccept = isAccept };
        }

        public NetPacket.ResponseAddFriends ResponseAddFriends(BinaryReader ios)
        {
            return Read<NetPacket.ResponseAddFriends>(ios);
        }

        /// <summary>
        /// DeleteFriends is send-only here. Unlike DonateFriendGift below, this class has no reader
        /// for it.
        /// </summary>
        public NetPacket.DeleteFriends DeleteFriends(int idx)
        {
            return new NetPacket.DeleteFriends { Idx = idx };
        }

        public NetPacket.DonateFriendGift DonateFriendGift(int idx)
        {
            return new NetPacket.DonateFriendGift { Idx = idx };
        }

        public NetPacket.DonateFriendGift DonateFriendGift(BinaryReader ios)
        {
            return Read<NetPacket.DonateFriendGift>(ios);
        }

        public NetPacket.CollectFriendGift CollectFriendGift()
        {
            return new NetPacket.CollectFriendGift();
        }

        public NetPacket.CollectFriendGift CollectFriendGift(BinaryReader ios)
        {
            return Read<NetPacket.CollectFriendGift>(ios);
        }

        public NetPacket.GetNewGuild GetNewGuild()
        {
            return new NetPacket.GetNewGuild();
        }

        public NetPacket.GetNewGuild GetNewGuild(BinaryReader ios)
        {
            return Read<NetPacket.GetNewGuild>(ios);
        }

        public NetPacket.SearchGuild SearchGuild(string name)
        {
            return new NetPacket.SearchGuild { Name = name };
        }

        public NetPacket.SearchGuild SearchGuild(BinaryReader ios)
        {
            return Read<NetPacket.SearchGuild>(ios);
        }

        public NetPacket.GetGuildRank GetGuildRank(int type)
        {
            return new NetPacket.GetGuildRank { Type = type };
        }

        public NetPacket.GetGuildRank GetGuildRank(BinaryReader ios)
        {
            return Read<NetPacket.GetGuildRank>(ios);
        }

        /// <summary>
        /// idx and count are both ints, so swapping them compiles. count is not checked for zero
        /// here.
        /// </summary>
        public NetPacket.BuyGuildGoods BuyGuildGoods(int idx, int count)
        {
            return new NetPacket.BuyGuildGoods { Idx = idx, Count = count };
        }

        public NetPacket.BuyGuildGoods BuyGuildGoods(BinaryReader ios)
        {
            return Read<NetPacket.BuyGuildGoods>(ios);
        }

        /// <summary>
        /// CreateGuild is send-only here, as is PublishGuildNotice.
        /// </summary>
        public NetPacket.CreateGuild CreateGuild(string name, int bannerIdx)
        {
            return new NetPacket.CreateGuild { Name = name, BannerIdx = bannerIdx };
        }

        public NetPacket.ApplyJoinGuild ApplyJoinGuild(string name)
        {
            return new NetPacket.ApplyJoinGuild { Name = name };
        }

        public NetPacket.ApplyJoinGuild ApplyJoinGuild(BinaryReader ios)
        {
            return Read<NetPacket.ApplyJoinGuild>(ios);
        }

        public NetPacket.CancelGuildApply CancelGuildApply(string name)
        {
            return new NetPacket.CancelGuildApply { Name = name };
        }

        public NetPacket.CancelGuildApply CancelGuildApply(BinaryReader ios)
        {
            return Read<NetPacket.CancelGuildApply>(ios);
        }

        public NetPacket.EnterGuild EnterGuild()
        {
            return new NetPacket.EnterGuild();
        }

        public NetPacket.EnterGuild EnterGuild(BinaryReader ios)
        {
            return Read<NetPacket.EnterGuild>(ios);
        }

        /// <summary>
        /// page is sent without a range check, the same as in GetGuildApply and PVPRank.
        /// </summary>
        public NetPacket.GetGuildMembers GetGuildMembers(int page)
        {
            return new NetPacket.GetGuildMembers { Page = page };
        }

        public NetPacket.GetGuildMembers GetGuildMembers(BinaryReader ios)
        {
            return Read<NetPacket.GetGuildMembers>(ios);
        }

        /// <summary>
        /// targetIdx and targetType are both ints, so a swap compiles.
        /// </summary>
        public NetPacket.SetGuildAdmin SetGuildAdmin(int targetIdx, int targetType)
        {
            return new NetPacket.SetGuildAdmin { TargetIdx = targetIdx, TargetType = targetType };
        }

        public NetPacket.SetGuildAdmin SetGuildAdmin(BinaryReader ios)
        {
            return Read<NetPacket.SetGuildAdmin>(ios);
        }

        public NetPacket.SetGuildBanner SetGuildBanner(int flagIdx)
        {
            return new NetPacket.SetGuildBanner { FlagIdx = flagIdx };
        }

        public NetPacket.SetGuildBanner SetGuildBanner(BinaryReader ios)
        {
            return Read<NetPacket.SetGuildBanner>(ios);
        }

        public NetPacket.RemoveGuildMember RemoveGuildMember(int targetIdx)
        {
            return new NetPacket.RemoveGuildMember { TargetIdx = targetIdx };
        }

        public NetPacket.RemoveGuildMember RemoveGuildMember(BinaryReader ios)
        {
            return Read<NetPacket.RemoveGuildMember>(ios);
        }

        public NetPacket.ExitGuild ExitGuild()
        {
            return new NetPacket.ExitGuild();
        }

        public NetPacket.ExitGuild ExitGuild(BinaryReader ios)
        {
            return Read<NetPacket.ExitGuild>(ios);
        }

        /// <summary>
        /// PublishGuildNotice is send-only here. The notice string is assigned without a check.
        /// </summary>
        public NetPacket.PublishGuildNotice PublishGuildNotice(string notice)
        {
            return new NetPacket.PublishGuildNotice { Notice = notice };
        }

        public NetPacket.GetGuildApply GetGuildApply(int page)
        {
            return new NetPacket.GetGuildApply { Page = page };
        }

        public NetPacket.GetGuildApply GetGuildApply(BinaryReader ios)
        {
            return Read<NetPacket.GetGuildApply>(ios);
        }

        /// <summary>
        /// isAccept and isAll are both bool, so swapping them compiles. idx is set even when isAll
        /// is true, because this method always sets all three fields.
        /// </summary>
        public NetPacket.AcceptGuildApply AcceptGuildApply(bool isAccept, bool isAll, int idx)
        {
            return new NetPacket.AcceptGuildApply { IsAccept = isAccept, IsAll = isAll, Idx = idx };
        }

        public NetPacket.AcceptGuildApply AcceptGuildApply(BinaryReader ios)
        {
            return Read<NetPacket.AcceptGuildApply>(ios);
        }

        public NetPacket.JoiningGuildWar JoiningGuildWar()
        {
            return new NetPacket.JoiningGuildWar();
        }

        public NetPacket.JoiningGuildWar JoiningGuildWar(BinaryReader ios)
        {
            return Read<NetPacket.JoiningGuildWar>(ios);
        }

        public NetPacket.GuildWarInfo GuildWarInfo()
        {
            return new NetPacket.GuildWarInfo();
        }

        public NetPacket.GuildWarInfo GuildWarInfo(BinaryReader ios)
        {
            return Read<NetPacket.GuildWarInfo>(ios);
        }

        /// <summary>
        /// isWin and pos are set as passed; pos is not range-checked here.
        /// </summary>
        public NetPacket.GuildWarReportInfo GuildWarReportInfo(bool isWin, int pos)
        {
            return new NetPacket.GuildWarReportInfo { IsWin = isWin, Pos = pos };
        }

        public NetPacket.GuildWarReportInfo GuildWarReportInfo(BinaryReader ios)
        {
            return Read<NetPacket.GuildWarReportInfo>(ios);
        }

        public NetPacket.GuildWarReportList GuildWarReportList()
        {
            return new NetPacket.GuildWarReportList();
        }

        public NetPacket.GuildWarReportList GuildWarReportList(BinaryReader ios)
        {
            return Read<NetPacket.GuildWarReportList>(ios);
        }
        #endregion

        #region world map, challenges, arena, endless tower, boss
        public NetPacket.ChapterInfo ChapterInfo()
        {
            return new NetPacket.ChapterInfo();
        }

        public NetPacket.ChapterInfo ChapterInfo(BinaryReader ios)
        {
            return Read<NetPacket.ChapterInfo>(ios);
        }

        public NetPacket.SectionReward SectionReward(int section)
        {
            return new NetPacket.SectionReward { Section = section };
        }

        public NetPacket.SectionReward SectionReward(BinaryReader ios)
        {
            return Read<NetPacket.SectionReward>(ios);
        }

        /// <summary>
        /// pid and isBuy are sent together. pid is the same field name that ChallengeLevels and
        /// ChallengeLevelsPassed set.
        /// </summary>
        public NetPacket.ChallengeInfo ChallengeInfo(int pid, bool isBuy)
        {
            return new NetPacket.ChallengeInfo { Pid = pid, IsBuy = isBuy };
        }

        public NetPacket.ChallengeInfo ChallengeInfo(BinaryReader ios)
        {
            return Read<NetPacket.ChallengeInfo>(ios);
        }

        /// <summary>
        /// herosQueue is assigned to HerosQueue with no null or length check. Note the order
        /// chapterIdx, then pid, which ChallengeLevelsPassed reverses.
        /// </summary>
        public NetPacket.ChallengeLevels ChallengeLevels(int[] herosQueue, int chapterIdx, int pid)
        {
            return new NetPacket.ChallengeLevels { HerosQueue = herosQueue, ChapterIdx = chapterIdx, Pid = pid };
        }

        public NetPacket.ChallengeLevels ChallengeLevels(BinaryReader ios)
        {
            return Read<NetPacket.ChallengeLevels>(ios);
        }

        /// <summary>
        /// The argument order differs from ChallengeLevels: pid comes before chapterIdx here, after
        /// it there. Both are ints, so a swap compiles without an error and sends the values in the
        /// wrong fields.
        /// </summary>
        public NetPacket.ChallengeLevelsPassed ChallengeLevelsPassed(bool isWin, int pid, int chapterIdx)
        {
            return new NetPacket.ChallengeLevelsPassed { IsWin = isWin, Pid = pid, ChapterIdx = chapterIdx };
        }

        public NetPacket.ChallengeLevelsPassed ChallengeLevelsPassed(BinaryReader ios)
        {
            return Read<NetPacket.ChallengeLevelsPassed>(ios);
        }

        public NetPacket.PVPInfo PVPInfo()
        {
            return new NetPacket.PVPInfo();
        }

        public NetPacket.PVPInfo PVPInfo(BinaryReader ios)
        {
            return Read<NetPacket.PVPInfo>(ios);
        }

        /// <summary>
        /// team is assigned to Team with no null or length check.
        /// </summary>
        public NetPacket.EnterPvp EnterPvp(int[] team)
        {
            return new NetPacket.EnterPvp { Team = team };
        }

        public NetPacket.EnterPvp EnterPvp(BinaryReader ios)
        {
            return Read<NetPacket.EnterPvp>(ios);
        }

        /// <summary>
        /// PvpCancel is send-only here; this class has no reader that returns it.
        /// </summary>
        public NetPacket.PvpCancel PvpCancel()
        {
            return new NetPacket.PvpCancel();
        }

        /// <summary>
        /// fightTime is a long. An int value widens on assignment, but an int product that already
        /// overflowed stays wrong: for example, 3,000,000 × 1,000 computed in int wraps before it
        /// reaches this parameter.
        /// </summary>
        public NetPacket.PVPResult PVPResult(bool isWin, long fightTime)
        {
            return new NetPacket.PVPResult { IsWin = isWin, FightTime = fightTime };
        }

        public NetPacket.PVPResult PVPResult(BinaryReader ios)
        {
            return Read<NetPacket.PVPResult>(ios);
        }

        /// <summary>
        /// type and page are both ints, so swapping them compiles.
        /// </summary>
        public NetPacket.PVPBattleHistory PVPBattleHistory(int type, int page)
        {
            return new NetPacket.PVPBattleHistory { Type = type, Page = page };
        }

        public NetPacket.PVPBattleHistory PVPBattleHistory(BinaryReader ios)
        {
            return Read<NetPacket.PVPBattleHistory>(ios);
        }

        public NetPacket.PVPRank PVPRank(int page)
        {
            return new NetPacket.PVPRank { Page = page };
        }

        public NetPacket.PVPRank PVPRank(BinaryReader ios)
        {
            return Read<NetPacket.PVPRank>(ios);
        }

        public NetPacket.PVPSeasonReward PVPSeasonReward()
        {
            return new NetPacket.PVPSeasonReward();
        }

        public NetPacket.PVPSeasonReward PVPSeasonReward(BinaryReader ios)
        {
            return Read<NetPacket.PVPSeasonReward>(ios);
        }

        public NetPacket.BuyPVPTicket BuyPVPTicket()
        {
            return new NetPacket.BuyPVPTicket();
        }

        public NetPacket.BuyPVPTicket BuyPVPTicket(BinaryReader ios)
        {
            return Read<NetPacket.BuyPVPTicket>(ios);
        }

        public NetPacket.EndlessTowerMemberInfo EndlessTowerMemberInfo()
        {
            return new NetPacket.EndlessTowerMemberInfo();
        }

        public NetPacket.EndlessTowerMemberInfo EndlessTowerMemberInfo(BinaryReader ios)
        {
            return Read<NetPacket.EndlessTowerMemberInfo>(ios);
        }

        public NetPacket.EndlessTowerSignUp EndlessTowerSignUp()
        {
            return new NetPacket.EndlessTowerSignUp();
        }

        public NetPacket.EndlessTowerSignUp EndlessTowerSignUp(BinaryReader ios)
        {
            return Read<NetPacket.EndlessTowerSignUp>(ios);
        }

        public NetPacket.EndlessTowerRankInfo EndlessTowerRankInfo()
        {
            return new NetPacket.EndlessTowerRankInfo();
        }

        public NetPacket.EndlessTowerRankInfo EndlessTowerRankInfo(BinaryReader ios)
        {
            return Read<NetPacket.EndlessTowerRankInfo>(ios);
        }

        /// <summary>
        /// heroIdx is sent without a range check.
        /// </summary>
        public NetPacket.RecoverEndlessTowerHeroHp RecoverEndlessTowerHeroHp(int heroIdx)
        {
            return new NetPacket.RecoverEndlessTowerHeroHp { HeroIdx = heroIdx };
        }

        public NetPacket.RecoverEndlessTowerHeroHp RecoverEndlessTowerHeroHp(BinaryReader ios)
        {
            return Read<NetPacket.RecoverEndlessTowerHeroHp>(ios);
        }

        /// <summary>
        /// heros is a rectangular int[,] and monsters is a plain int[]. Neither is checked here for
        /// null or length.
        /// </summary>
        public NetPacket.EndlessTowerResult EndlessTowerResult(bool isWin, int towerIdx, int[,] heros, int[] monsters)
        {
            return new NetPacket.EndlessTowerResult { IsWin = isWin, TowerIdx = towerIdx, Heros = heros, Monsters = monsters };
        }

        public NetPacket.EndlessTowerResult EndlessTowerResult(BinaryReader ios)
        {
            return Read<NetPacket.EndlessTowerResult>(ios);
        }

        /// <summary>
        /// pos is sent without a range check.
        /// </summary>
        public NetPacket.ChooseEndlessHeirloom ChooseEndlessHeirloom(int pos)
        {
            return new NetPacket.ChooseEndlessHeirloom { Pos = pos };
        }

        public NetPacket.ChooseEndlessHeirloom ChooseEndlessHeirloom(BinaryReader ios)
        {
            return Read<NetPacket.ChooseEndlessHeirloom>(ios);
        }

        public NetPacket.BossActivityInfo BossActivityInfo()
        {
            return new NetPacket.BossActivityInfo();
        }

        public NetPacket.BossActivityInfo BossActivityInfo(BinaryReader ios)
        {
            return Read<NetPacket.BossActivityInfo>(ios);
        }

        public NetPacket.BossActivityRanks BossActivityRanks(int activityIdx)
        {
            return new NetPacket.BossActivityRanks { ActivityIdx = activityIdx };
        }

        public NetPacket.BossActivityRanks BossActivityRanks(BinaryReader ios)
        {
            return Read<NetPacket.BossActivityRanks>(ios);
        }

        /// <summary>
        /// The boss activity is entered like an endless tower floor: its reply is read by
        /// EnterEndlessTower.
        /// </summary>
        public NetPacket.EnterEndlessTower EnterBossActivity(int[] team, int activityIdx)
        {
            // This request is built as an EnterEndlessTower, and this is the only place in the
            // class that builds that type. Its reply is therefore read by the EnterEndlessTower
            // reader below. Giving the boss activity a packet type of its own would also need a
            // new reader and a handler for it.
            return new NetPacket.EnterEndlessTower { Team = team, ActivityIdx = activityIdx };
        }

        /// <summary>
        /// This reader serves both the endless tower and the boss activity, because
        /// EnterBossActivity sends this same packet type. A handler cannot tell the two apart by
        /// the packet type alone.
        /// </summary>
        public NetPacket.EnterEndlessTower EnterEndlessTower(BinaryReader ios)
        {
            return Read<NetPacket.EnterEndlessTower>(ios);
        }
        #endregion

        #region co-op dungeon
        /// <summary>
        /// members is assigned to Members with no null or length check.
        /// </summary>
        public NetPacket.MultiDungeonsEnter MultiDungeonsEnter(int chapterIdx, int[] members)
        {
            return new NetPacket.MultiDungeonsEnter { ChapterIdx = chapterIdx, Members = members };
        }

        public NetPacket.MultiDungeonsEnter MultiDungeonsEnter(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsEnter>(ios);
        }

        /// <summary>
        /// Vector3 is a Unity struct, so the packet holds its own copy of the position. Moving the
        /// caller's vector afterwards does not change this request.
        /// </summary>
        public NetPacket.MultiDungeonsStartMove MultiDungeonsStartMove(Vector3 position)
        {
            return new NetPacket.MultiDungeonsStartMove { Position = position };
        }

        public NetPacket.MultiDungeonsStartMove MultiDungeonsStartMove(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsStartMove>(ios);
        }

        /// <summary>
        /// Both parameters are Vector3, so swapping position and eventPosition compiles. Each is
        /// copied by value into the packet.
        /// </summary>
        public NetPacket.MultiDungeonsResetMove MultiDungeonsResetMove(Vector3 position, Vector3 eventPosition)
        {
            return new NetPacket.MultiDungeonsResetMove { Position = position, EventPosition = eventPosition };
        }

        public NetPacket.MultiDungeonsResetMove MultiDungeonsResetMove(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsResetMove>(ios);
        }

        /// <summary>
        /// This event is read-only here, like the other methods in this region that take only a
        /// reader.
        /// </summary>
        public NetPacket.MultiDungeonsTriggerEvent MultiDungeonsTriggerEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsTriggerEvent>(ios);
        }

        public NetPacket.MultiDungeonsLogout MultiDungeonsLogout()
        {
            return new NetPacket.MultiDungeonsLogout();
        }

        public NetPacket.MultiDungeonsLogout MultiDungeonsLogout(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsLogout>(ios);
        }

        /// <summary>
        /// MultiDungeonsChat is read-only here; no method in this class builds it.
        /// </summary>
        public NetPacket.MultiDungeonsChat MultiDungeonsChat(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsChat>(ios);
        }

        public NetPacket.MultiDungeonsAreaInfo MultiDungeonsAreaInfo(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsAreaInfo>(ios);
        }

        public NetPacket.MultiDungeonsSyncAreaState MultiDungeonsSyncAreaState(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsSyncAreaState>(ios);
        }

        /// <summary>
        /// face is a bare int that is sent as given.
        /// </summary>
        public NetPacket.MultiDungeonsFace MultiDungeonsFace(int face)
        {
            return new NetPacket.MultiDungeonsFace { Face = face };
        }

        public NetPacket.MultiDungeonsFace MultiDungeonsFace(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsFace>(ios);
        }

        public NetPacket.MultiDungeonsPlayerRefresh MultiDungeonsPlayerRefresh(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsPlayerRefresh>(ios);
        }

        public NetPacket.MultiDungeonsChestEvent MultiDungeonsChestEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsChestEvent>(ios);
        }

        public NetPacket.MultiDungeonsChestMonsterEvent MultiDungeonsChestMonsterEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsChestMonsterEvent>(ios);
        }

        public NetPacket.MultiDungeonsSmallEvent MultiDungeonsSmallEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsSmallEvent>(ios);
        }

        public NetPacket.MultiDungeonsToggleEvent MultiDungeonsToggleEvent()
        {
            return new NetPacket.MultiDungeonsToggleEvent();
        }

        public NetPacket.MultiDungeonsToggleEvent MultiDungeonsToggleEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsToggleEvent>(ios);
        }

        /// <summary>
        /// As in the move requests, the Vector3 is copied by value into the packet.
        /// </summary>
        public NetPacket.MultiDungeonsCancelEvent MultiDungeonsCancelEvent(Vector3 position)
        {
            return new NetPacket.MultiDungeonsCancelEvent { Position = position };
        }

        public NetPacket.MultiDungeonsCancelEvent MultiDungeonsCancelEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsCancelEvent>(ios);
        }

        /// <summary>
        /// passed and isDiamond are both bool, so a swap compiles without an error.
        /// MultiDungeonsCardEvent takes the same pair in the same order.
        /// </summary>
        public NetPacket.MultiDungeonsShootBatEvent MultiDungeonsShootBatEvent(bool passed, bool isDiamond)
        {
            return new NetPacket.MultiDungeonsShootBatEvent { Passed = passed, IsDiamond = isDiamond };
        }

        public NetPacket.MultiDungeonsShootBatEvent MultiDungeonsShootBatEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsShootBatEvent>(ios);
        }

        /// <summary>
        /// result is sent as given. MultiDungeonsCardEventReward has the same shape.
        /// </summary>
        public NetPacket.MultiDungeonsShootBatEventReward MultiDungeonsShootBatEventReward(bool result)
        {
            return new NetPacket.MultiDungeonsShootBatEventReward { Result = result };
        }

        public NetPacket.MultiDungeonsShootBatEventReward MultiDungeonsShootBatEventReward(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsShootBatEventReward>(ios);
        }

        /// <summary>
        /// The parameter order matches MultiDungeonsShootBatEvent: passed, then isDiamond.
        /// </summary>
        public NetPacket.MultiDungeonsCardEvent MultiDungeonsCardEvent(bool passed, bool isDiamond)
        {
            return new NetPacket.MultiDungeonsCardEvent { Passed = passed, IsDiamond = isDiamond };
        }

        public NetPacket.MultiDungeonsCardEvent MultiDungeonsCardEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsCardEvent>(ios);
        }

        public NetPacket.MultiDungeonsCardEventReward MultiDungeonsCardEventReward(bool result)
        {
            return new NetPacket.MultiDungeonsCardEventReward { Result = result };
        }

        public NetPacket.MultiDungeonsCardEventReward MultiDungeonsCardEventReward(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsCardEventReward>(ios);
        }

        public NetPacket.MultiDungeonsTrapEvent MultiDungeonsTrapEvent(bool isWin)
        {
            return new NetPacket.MultiDungeonsTrapEvent { IsWin = isWin };
        }

        public NetPacket.MultiDungeonsTrapEvent MultiDungeonsTrapEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsTrapEvent>(ios);
        }

        public NetPacket.MultiDungeonsHeirloomEvent MultiDungeonsHeirloomEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsHeirloomEvent>(ios);
        }

        public NetPacket.MultiDungeonsMonsterEvent MultiDungeonsMonsterEvent(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsMonsterEvent>(ios);
        }

        /// <summary>
        /// report is a bare int that is sent as given.
        /// </summary>
        public NetPacket.MultiDungeonsMonsterBattleReport MultiDungeonsMonsterBattleReport(int report)
        {
            return new NetPacket.MultiDungeonsMonsterBattleReport { Report = report };
        }

        public NetPacket.MultiDungeonsMonsterBattleReport MultiDungeonsMonsterBattleReport(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsMonsterBattleReport>(ios);
        }

        public NetPacket.MultiDungeonsBattleRebirth MultiDungeonsBattleRebirth()
        {
            return new NetPacket.MultiDungeonsBattleRebirth();
        }

        public NetPacket.MultiDungeonsBattleRebirth MultiDungeonsBattleRebirth(BinaryReader ios)
        {
            return Read<NetPacket.MultiDungeonsBattleRebirth>(ios);
        }
        #endregion

        #region guild against guild
        public NetPacket.GVGDungeonsInfo GVGDungeonsInfo()
        {
            return new NetPacket.GVGDungeonsInfo();
        }

        public NetPacket.GVGDungeonsInfo GVGDungeonsInfo(BinaryReader ios)
        {
            return Read<NetPacket.GVGDungeonsInfo>(ios);
        }

        /// <summary>
        /// gvgIdx goes into GVGIdx with that casing. heroIdxs is assigned with no check.
        /// </summary>
        public NetPacket.GVGDungeonsEnter GVGDungeonsEnter(int gvgIdx, int[] heroIdxs)
        {
            return new NetPacket.GVGDungeonsEnter { GVGIdx = gvgIdx, HeroIdxs = heroIdxs };
        }

        public NetPacket.GVGDungeonsEnter GVGDungeonsEnter(BinaryReader ios)
        {
            return Read<NetPacket.GVGDungeonsEnter>(ios);
        }

        /// <summary>
        /// Vector3 is a struct, so the packet holds its own copy of the position.
        /// </summary>
        public NetPacket.GVGDungeonsStartMove GVGDungeonsStartMove(Vector3 position)
        {
            return new NetPacket.GVGDungeonsStartMove { Position = position };
        }

        public NetPacket.GVGDungeonsStartMove GVGDungeonsStartMove(BinaryReader ios)
        {
            return Read<NetPacket.GVGDungeonsStartMove>(ios);
        }

        /// <summary>
        /// Both parameters are Vector3, so a swap compiles. This builder matches
        /// MultiDungeonsResetMove field for field.
        /// </summary>
        public NetPacket.GVGDungeonsResetMove GVGDungeonsResetMove(Vector3 position, Vector3 eventPosition)
        {
            return new NetPacket.GVGDungeonsResetMove { Position = position, EventPosition = eventPosition };
        }

        public NetPacket.GVGDungeonsResetMove GVGDungeonsResetMove(BinaryReader ios)
        {
            return Read<NetPacket.GVGDungeonsResetMove>(ios);
        }

        public NetPacket.GVGDungeonsBattleReport GVGDungeonsBattleReport(bool isWin)
        {
            return new NetPacket.GVGDungeonsBattleReport { IsWin = isWin };
        }

        public NetPacket.GVGDungeonsBattleReport GVGDungeonsBattleReport(BinaryReader ios)
        {
            return Read<NetPacket.GVGDungeonsBattleReport>(ios);
        }

        /// <summary>
        /// The GVG update methods from here through UpdateGVGEventStatus are read-only; the class
        /// builds none of them.
        /// </summary>
        public NetPacket.UpdateGVGStrongpointEvent UpdateGVGStrongpointEvent(BinaryReader ios)
        {
            return Read<NetPacket.UpdateGVGStrongpointEvent>(ios);
        }

        public NetPacket.UpdateGVGMonsterEvent UpdateGVGMonsterEvent(BinaryReader ios)
        {
            return Read<NetPacket.UpdateGVGMonsterEvent>(ios);
        }

        public NetPacket.UpdatePlayerRefresh UpdatePlayerRefresh(BinaryReader ios)
        {
            return Read<NetPacket.UpdatePlayerRefresh>(ios);
        }

        public NetPacket.UpdateGVGScore UpdateGVGScore(BinaryReader ios)
        {
            return Read<NetPacket.UpdateGVGScore>(ios);
        }

        public NetPacket.UpdateGVGEventStatus UpdateGVGEventStatus(BinaryReader ios)
        {
            return Read<NetPacket.UpdateGVGEventStatus>(ios);
        }

        public NetPacket.GVGStrongPointEvent GVGStrongPointEvent()
        {
            return new NetPacket.GVGStrongPointEvent();
        }

        public NetPacket.GVGStrongPointEvent GVGStrongPointEvent(BinaryReader ios)
        {
            return Read<NetPacket.GVGStrongPointEvent>(ios);
        }

        /// <summary>
        /// team is assigned with no check, the same as in GVGAltarEventResult.
        /// </summary>
        public NetPacket.GVGStrongPointEventResult GVGStrongPointEventResult(int[] team)
        {
            return new NetPacket.GVGStrongPointEventResult { Team = team };
        }

        public NetPacket.GVGStrongPointEventResult GVGStrongPointEventResult(BinaryReader ios)
        {
            return Read<NetPacket.GVGStrongPointEventResult>(ios);
        }

        public NetPacket.GVGMonsterEvent GVGMonsterEvent()
        {
            return new NetPacket.GVGMonsterEvent();
        }

        public NetPacket.GVGMonsterEvent GVGMonsterEvent(BinaryReader ios)
        {
            return Read<NetPacket.GVGMonsterEvent>(ios);
        }

        public NetPacket.GVGMonsterEventResult GVGMonsterEventResult()
        {
            return new NetPacket.GVGMonsterEventResult();
        }

        public NetPacket.GVGMonsterEventResult GVGMonsterEventResult(BinaryReader ios)
        {
            return Read<NetPacket.GVGMonsterEventResult>(ios);
        }

        public NetPacket.GVGAltarEvent GVGAltarEvent()
        {
            return new NetPacket.GVGAltarEvent();
        }

        public NetPacket.GVGAltarEvent GVGAltarEvent(BinaryReader ios)
        {
            return Read<NetPacket.GVGAltarEvent>(ios);
        }

        /// <summary>
        /// team is assigned with no check, the same as in GVGStrongPointEventResult.
        /// </summary>
        public NetPacket.GVGAltarEventResult GVGAltarEventResult(int[] team)
        {
            return new NetPacket.GVGAltarEventResult { Team = team };
        }

        public NetPacket.GVGAltarEventResult GVGAltarEventResult(BinaryReader ios)
        {
            return Read<NetPacket.GVGAltarEventResult>(ios);
        }
        #endregion
    }
}
