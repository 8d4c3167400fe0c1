using System;
using System.IO;
using LitJson;

/// <summary>
/// The game's single-row settings (costs, limits, odds, backgrounds), read from
/// Data/Config/GameSetting.json (keys named as the members).
/// </summary>
public class GameSetting
{
    private static GameSetting mInstance;

    public static GameSetting Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameSetting();
                mInstance.Load();
            }
            return mInstance;
        }
    }

    public int ArticuloMortisProbability;
    public int AttackBeforeProbability;
    public int BattleStartProbability;
    public string BossBattleBg;
    public int[,] BoxCardDropGoods;
    public int BuildQueue;
    public int[] BuyGoldCost;
    public int[] BuyGoldGoods;
    public int[] BuyRockGoldGoods;
    public int[] BuyVigorCost;
    public int[] BuyVigorNum;
    public string CardEventBg;
    public int CreateGuildGold;
    public int[] CreateGuildItem;
    public int CreateGuildLevel;
    public int CrusadeEasyProbability;
    public long CrusadeRefreshTime;
    public int DeathBeforeProbability;
    public long DungeonsVigorSpeed;
    public string EndlessBattleBg;
    public float EndlessHPDiamond;
    public int[] EndlessTowerRank;
    public int[] EndlessTowerReward;
    public int EverydayTaskUnlock;
    public int ExpandCompoundQueueCost;
    public int FriendGiftChestIdx;
    public int[] GuildLevel;
    public int[] GuildMember;
    public int HeirloomUnlockChapter;
    public int[] HeirloomUnlockCost;
    public int HitDamageProbability;
    public int KitchenFoodAmount;
    public int KitchenMaxCapacity;
    public int KitchenWaitMaxCapacity;
    public int MaxCrusadeAmount;
    public int MaxFriendAmount;
    public int MaxFriendApplyAmount;
    public int MaxVigor;
    public int MultidungeonsBattleRebirthCost;
    public string OvertureBg;
    public string PvpRollingBg;
    public string QuestionURL;
    public int[] SevenDayCollectionAward;
    public int SevenDayGoodsIdx;
    public int SevenDaySameDiamondAward;
    public string ShootBatBg;
    public int[] ShortBuildingCost;
    public long[] ShortUpQualityCost;
    public int SkillBeforeProbability;
    public string StartAnimationBg;
    public float SuppressionFix;
    public float SuppressionRatio;
    public string TwitterURL;
    public int UniqueSkillProbability;
    public int UnlockAutoBtn;
    public string UnlockFallingBtn;
    public int UnlockQuickBattle;
    public int UnlockQuitBtn;
    public int VigorBagGoodsId;
    public int VigorBagRecoverAmout;

    /// <summary>Reads the settings file into this object.</summary>
    public void Load()
    {
        string file = Path.Combine(ConfigDatabase.ConfigPath, "GameSetting.json");
        if (File.Exists(file))
        {
            ConfigDatabase.Fill(JsonMapper.ToObject(File.ReadAllText(file)), this);
        }
    }
}
