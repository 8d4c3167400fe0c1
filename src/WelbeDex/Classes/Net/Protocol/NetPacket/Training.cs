using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    // Heroes, equipment, buildings, kitchen and chapter bots (GameScene table). The changed
    // heroes, goods and tasks come as Ext pushes before the reply.

    /// <summary>Feeds food to a hero; Foods rows are [goods idx, amount].</summary>
    public class IncreaseHeroExp : SendPacket
    {
        public int HeroIdx;
        public int[,] Foods;

        public IncreaseHeroExp() : base(ProtocolCategory.ECMD_HERO, (short)ECmdHero.IncreaseHeroExp) { }
    }

    /// <summary>Sets the skill card pool of the hero at Pos.</summary>
    public class SetSkillCard : SendPacket
    {
        public int Pos;
        public int[] SkillCard;

        public SetSkillCard() : base(ProtocolCategory.ECMD_HERO, (short)ECmdHero.SetSkillCard) { }
    }

    /// <summary>Recruits a hero from its figures.</summary>
    public class CompoundHero : SendPacket
    {
        public int HeroIdx;

        public CompoundHero() : base(ProtocolCategory.ECMD_HERO, (short)ECmdHero.CompoundHero) { }
    }

    /// <summary>Sells (IsMelt false) or melts figures by goods idx; the reply names what was got.</summary>
    public class ConsumeFigure : SendPacket
    {
        public int[] FigureIdx;
        public bool IsMelt;

        public int[] S_GoodsIdx;
        public int[] S_Amount;

        public ConsumeFigure() : base(ProtocolCategory.ECMD_HERO, (short)ECmdHero.ConsumeFigure) { }
    }

    /// <summary>The outcome of a hero conversation; the reply gives the hero fragments gained.</summary>
    public class HeroChatResult : SendPacket
    {
        public int HeroIdx;
        public int StateIdx;

        public int S_AddAmount;

        public HeroChatResult() : base(ProtocolCategory.ECMD_HERO, (short)ECmdHero.HeroChatResult) { }
    }

    /// <summary>Identifies (opens) an equipment ore.</summary>
    public class OpenEquipmentChest : SendPacket
    {
        public int Idx;

        public Chest S_Chest;

        public OpenEquipmentChest() : base(ProtocolCategory.ECMD_HERO, (short)ECMDItem.OpenEquipmentChest) { }
    }

    /// <summary>Puts on or takes off, upgrades or takes apart equipment (Action, as UpdateEquipmentType).</summary>
    public class UpdateEquipmentMessage : SendPacket
    {
        public int[] EquipEid;
        public int Action;
        public int HeroPos;

        public int[,] S_GoodsInfo;

        public UpdateEquipmentMessage() : base(ProtocolCategory.ECMD_HERO, (short)ECMDItem.UpdateEquipmentMessage) { }
    }

    /// <summary>Starts the timed quality-up of the hero at HeroPos.</summary>
    public class UpgradeHeroQuality : SendPacket
    {
        public int HeroPos;

        public UpgradeHeroQuality() : base(ProtocolCategory.GameScene, 11) { }
    }

    /// <summary>Pays diamonds to shorten a quality-up task; the reply gives its new end time.</summary>
    public class ShortenUpHeroCD : SendPacket
    {
        public int Idx;

        public long S_NewTime;

        public ShortenUpHeroCD() : base(ProtocolCategory.GameScene, 12) { }
    }

    /// <summary>Finishes a quality-up task; the reply says whether it succeeded and for which hero.</summary>
    public class ReceiveUpHeroBot : SendPacket
    {
        public int Idx;

        public bool S_Success;
        public int S_HeroPos;

        public ReceiveUpHeroBot() : base(ProtocolCategory.GameScene, 13) { }
    }

    /// <summary>Starts upgrading a building (the idx of its next level's row).</summary>
    public class UpgradeBuild : SendPacket
    {
        public int BuildIdx;

        public long S_EndTime;

        public UpgradeBuild() : base(Operation.Command.Mission, Operation.Mission.UpgradeBuild) { }
    }

    /// <summary>Finishes a building upgrade, paying diamonds if IsSpeedUp; end time 0 means done.</summary>
    public class ConfirmUpgradeBuild : SendPacket
    {
        public int BuildType;
        public bool IsSpeedUp;

        public int S_BuildIdx;
        public long S_EndTime;

        public ConfirmUpgradeBuild() : base(Operation.Command.Mission, Operation.Mission.ConfirmUpgradeBuild) { }
    }

    /// <summary>Starts cooking FoodNum of a food at a kitchen slot.</summary>
    public class AddCompoundGoods : SendPacket
    {
        public int Pos;
        public int FoodIdx;
        public int FoodNum;

        public AddCompoundGoods() : base(ProtocolCategory.Normal, (short)ProtocolDataType.AddCompoundGoods) { }
    }

    /// <summary>Buys one more kitchen slot.</summary>
    public class ExpandCompoundQueue : SendPacket
    {
        public ExpandCompoundQueue() : base(ProtocolCategory.Normal, (short)ProtocolDataType.ExpandCompoundQueue) { }
    }

    /// <summary>Pays diamonds to finish the cooking at a kitchen slot now.</summary>
    public class ShortenCompoundGoods : SendPacket
    {
        public int CompoundPos;

        public ShortenCompoundGoods() : base(ProtocolCategory.Normal, (short)ProtocolDataType.ShortenCompoundGoods) { }
    }

    /// <summary>Takes the food cooked at a kitchen slot.</summary>
    public class ReceiveCompoundGoods : SendPacket
    {
        public int CompoundPos;

        public Chest S_Chest;

        public ReceiveCompoundGoods() : base(ProtocolCategory.Normal, (short)ProtocolDataType.ReceiveCompoundGoods) { }
    }

    /// <summary>Sends heroes (inventory positions) to farm a chapter.</summary>
    public class AddChapterBot : SendPacket
    {
        public int ChapterIdx;
        public int[] HeroPos;

        public AddChapterBot() : base(ProtocolCategory.Chapter, (short)ECSType.S2C_AddChapterBot) { }
    }

    /// <summary>Ends a chapter farm, paying diamonds if IsSpeedUp; the reply carries the loot and each hero's exp.</summary>
    public class ReceiveChapterBot : SendPacket
    {
        public int ChapterIdx;
        public bool IsSpeedUp;

        public Chest S_Chest;
        public int[] S_AddExps;

        public ReceiveChapterBot() : base(ProtocolCategory.Chapter, (short)ECSType.S2C_ReceiveChapterBot) { }
    }

    /// <summary>Gives up a chapter farm.</summary>
    public class CancelChapterBot : SendPacket
    {
        public int ChapterIdx;

        public CancelChapterBot() : base(ProtocolCategory.Chapter, (short)ECSType.S2C_CancelChapterBot) { }
    }
}
