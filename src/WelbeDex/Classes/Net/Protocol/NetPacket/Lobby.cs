using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // Lobby requests of the GameScene table: player info, tasks, shops, gold, vigor, mail.

    /// <summary>Sets the player's display name; the reply carries the name taken.</summary>
    public class SetDispTitle : SendPacket
    {
        public string DispTitle;

        public SetDispTitle() : base(ProtocolCategory.Module, 9) { }
    }

    /// <summary>Sets the hero whose portrait is the player's icon.</summary>
    public class SetPlayerIcon : SendPacket
    {
        public int IconIdx;

        public SetPlayerIcon() : base(ProtocolCategory.Module, 71) { }
    }

    /// <summary>Sets the player's self-introduction.</summary>
    public class SetPlayerInfo : SendPacket
    {
        public string C_PLayerInfo;

        public SetPlayerInfo() : base(ProtocolCategory.App, 0x0057) { }
    }

    /// <summary>Records a side guide as shown.</summary>
    public class SyncGuide : SendPacket
    {
        public int C_GuideIdx;

        public SyncGuide() : base(ProtocolCategory.App, 0x0026) { }
    }

    /// <summary>Unlocks one more heirloom slot.</summary>
    public class AddHeirloomQueue : SendPacket
    {
        public AddHeirloomQueue() : base(ProtocolCategory.App, 0x004F) { }
    }

    /// <summary>Asks for the task lists before the task screen opens (they come as SyncTaskList).</summary>
    public class DayliTaskInfo : SendPacket
    {
        public DayliTaskInfo() : base(ProtocolCategory.Module, 154) { }
    }

    /// <summary>Claims a finished daily task.</summary>
    public class EveryDayTaskReward : SendPacket
    {
        public int TaskIdx;

        public Chest S_Chest;

        public EveryDayTaskReward() : base(ProtocolCategory.Module, 30) { }
    }

    /// <summary>Claims a finished guide task.</summary>
    public class ReceiveGuideTask : SendPacket
    {
        public int TaskIdx;

        public Chest S_Chest;

        public ReceiveGuideTask() : base(ProtocolCategory.Module, 39) { }
    }

    /// <summary>Claims the online-time chest; the reply names the next one's time.</summary>
    public class ReceiveOnlineChest : SendPacket
    {
        public Chest S_Chest;
        public long S_NextChestTime;

        public ReceiveOnlineChest() : base(ProtocolCategory.Module, 97) { }
    }

    /// <summary>Collects the vigor the vigor building made.</summary>
    public class ReceiveWorldVigor : SendPacket
    {
        public int S_AddVigor;

        public ReceiveWorldVigor() : base(ProtocolCategory.Module, (short)ProtocolEvent.ReceiveWorldVigor) { }
    }

    /// <summary>Buys vigor with diamonds.</summary>
    public class BuyVigor : SendPacket
    {
        public int S_AddVigor;

        public BuyVigor() : base(ProtocolCategory.SPC_VIGOR_SUB, (short)SubProtocol.VIGOR.BUY_VIGOR) { }
    }

    /// <summary>Uses a vigor potion from the bag.</summary>
    public class VigorBag : SendPacket
    {
        public int S_AddVigor;

        public VigorBag() : base(ProtocolCategory.SPC_VIGOR_SUB, (short)SubProtocol.VIGOR.GET_BAG_VIGOR) { }
    }

    /// <summary>Opens the gold spin.</summary>
    public class BuyGoldInfo : SendPacket
    {
        public BuyGoldInfo() : base(ProtocolCategory.Module, 153) { }
    }

    /// <summary>One gold spin: the slots it stopped at, whether it went crazy, and the gold won.</summary>
    public class BuyGold : SendPacket
    {
        public int[] S_DropPos;
        public bool S_IsRock;
        public int S_AddGold;

        public BuyGold() : base(ProtocolCategory.Module, 42) { }
    }

    /// <summary>Buys and opens a chest of the chest shop.</summary>
    public class BuyChest : SendPacket
    {
        public int ChestIdx;

        public Chest S_Chest;

        public BuyChest() : base(ProtocolCategory.Module, 74) { }
    }

    /// <summary>The lucky box board: its products and which are opened (bit per slot).</summary>
    public class BoxCardInfo : SendPacket
    {
        public bool IsRefresh;

        public Product[] S_Rewards;
        public int S_State;

        public BoxCardInfo() : base(ProtocolCategory.Module, 151) { }
    }

    /// <summary>Opens one slot of the lucky box board.</summary>
    public class BuyBoxCard : SendPacket
    {
        public int Pos;

        public Product S_Reward;

        public BuyBoxCard() : base(ProtocolCategory.Module, 152) { }
    }

    /// <summary>The recharge shop: its entries and when the offer ends.</summary>
    public class RechargeShopInfo : SendPacket
    {
        public long EndTime;
        public int[] RechargeIdx;

        public RechargeShopInfo() : base(ProtocolCategory.Module, 155) { }
    }

    /// <summary>A shop's products ([idx, amount] rows), what is bought, and the refresh state.</summary>
    public class ShopInfo : SendPacket
    {
        public Product.ProductType Type;
        public bool IsRefresh;

        public int[,] S_ProductList;
        public bool[] S_IsBuy;
        public long S_RefreshTime;
        public int S_RefreshAmount;

        public ShopInfo() : base(ProtocolCategory.GameScene, 47) { }
    }

    /// <summary>Buys the product at Pos of a shop.</summary>
    public class BuyProduct : SendPacket
    {
        public Product.ProductType Type;
        public int Idx;
        public int Pos;

        public int S_GoodsCount;
        public int S_Remain;
        public bool S_IsBuy;

        public BuyProduct() : base(ProtocolCategory.GameScene, 48) { }
    }

    /// <summary>A page of mails; Count is the page size asked for.</summary>
    public class GetMailList : SendPacket
    {
        public int Page;
        public int Count;

        public int S_Count;
        public List<Mail> S_MailList;

        public GetMailList() : base(ProtocolCategory.GameScene, 19) { }
    }

    /// <summary>Takes a mail's attachment (0: all mails).</summary>
    public class ReceiveMail : SendPacket
    {
        public int C_MailIdx;

        public int S_HeroIdx;

        public ReceiveMail() : base(ProtocolCategory.GameScene, 20) { }
    }

    /// <summary>Daily sign-in state: signed today, days passed, claimed cumulative chests (bits).</summary>
    public class EveryDaySignInfo : SendPacket
    {
        public bool S_Sigened;
        public int S_Passed;
        public int S_RewardState;

        public EveryDaySignInfo() : base(ProtocolCategory.Common, (short)ServerProtocol.ResEveryDaySignInfoId) { }
    }

    /// <summary>Signs in for today.</summary>
    public class EveryDaySignReward : SendPacket
    {
        public bool S_Signed;
        public int S_Passed;
        public Chest S_Chest;

        public EveryDaySignReward() : base(ProtocolCategory.Common, (short)ServerProtocol.ResEveryDaySignReward) { }
    }

    /// <summary>Claims the cumulative sign-in chest at BoxPos.</summary>
    public class SignAmountReward : SendPacket
    {
        public int BoxPos;

        public int S_RewardState;
        public Chest S_Chest;

        public SignAmountReward() : base(ProtocolCategory.Common, (short)ServerProtocol.ResSignAmountRewardId) { }
    }

    /// <summary>Seven-day board: the point reached (1-based) and the mushrooms collected (bits).</summary>
    public class SevenDaySignInfo : SendPacket
    {
        public int S_Pos;
        public int S_RewardMark;

        public SevenDaySignInfo() : base(ProtocolCategory.PTCG_GAME, (short)ProtocolIDGame.SC_SEVEN_DAY_INFO) { }
    }

    /// <summary>
    /// Throws the die: the point reached (0: the last one), the chests of the points passed, the
    /// mushroom slot found (-1: none) and the big reward of the last point.
    /// </summary>
    public class SevenDaySignReward : SendPacket
    {
        public int S_SignIdx;
        public Chest[] S_Rewards;
        public int S_Mark;
        public Chest S_BigReward;

        public SevenDaySignReward() : base(ProtocolCategory.PTCG_GAME, (short)ProtocolIDGame.SC_SEVEN_DAY_REWARD) { }
    }
}
