/*
 * Holds references for many separate popups in the multiplayer dungeon. They cover receiving and
 * applying for PK, offline records, gifts, boss kill rewards and output ranking, handling offline
 * players, leaving or entering a boss area, moving to the next area, challenging a boss with a
 * second confirmation, settlement, and entering dungeons. Each popup has a root GameObject
 * followed by its labels and its confirm, cancel or quit buttons. There are no methods, so the
 * code that holds this component decides which popup appears.
 */
using UnityEngine;


public class UI_MultiDunTips_View : MonoBehaviour {
    /// <summary>
    /// The ReceivePK and ApplyPK groups have the same shape (hero element, info and rewards labels,
    /// confirm and cancel buttons), but each points at its own popup.
    /// </summary>
    public GameObject ReceivePKTips;

    public UI_Hero_Element ReceivePK_HeroInfo;

    public UILabel ReceivePK_Info;

    public UILabel ReceivePK_Rewards;

    public GameObject ReceivePk_ConfirmBtn;

    public GameObject ReceivePk_CancleBtn;

    public GameObject ApplyPKTips;

    public UI_Hero_Element ApplyPK_HeroInfo;

    public UILabel ApplyPK_Info;

    public UILabel ApplyPK_Rewards;

    public GameObject ApplyPk_ConfirmBtn;

    public GameObject ApplyPk_CancleBtn;

    public GameObject OfflineRecordTemplate;

    public GameObject QuitOfflineRecordBtn;

    public GameObject OfflineRecordTips;

    public GameObject ReceiveGiftTips;

    public UILabel ReceiveGiftTipsInfo;

    public UILabel ReceiveGiftCount;

    public GameObject KillBossRewardsTips;

    public UILabel KillBossOutputRanking;

    public UIGrid KillBossRewardsParent;

    public GameObject QuitKillBossTipsBtn;

    public GameObject DealOfflinePlayerTips;

    public UILabel PKWinOfflinePlayerRewards;

    public GameObject PKOfflinePlayerBtn;

    public GameObject CopyOfflinePlayerMapBtn;

    public GameObject QuitDealOfflinePlayerTipsBtn;

    public GameObject KillBossOutputRankingParent;

    public GameObject QuitOutputRankingBtn;

    public UIGrid KillBossOutputListParent;

    /// <summary>
    /// KillBossOutPutTemplate is typed UI_MultiDunTips_BossOutput, and KillBossOutputListParent is
    /// the UIGrid that arranges the rows.
    /// </summary>
    public UI_MultiDunTips_BossOutput KillBossOutPutTemplate;

    public GameObject LeaveBossAreaTips;

    public GameObject ConfirmLeaveBossAreaBtn;

    public GameObject CancleLeaveBossAreaBtn;

    public GameObject TransferNextAreaTips;

    public UILabel TranferNextAreaTipsLine1;

    public UILabel TranferNextAreaTipsLine2;

    public GameObject ConfirmTransferBtn;

    public GameObject CancleTransferBtn;

    public GameObject EnterBossAreaTips;

    public GameObject ConfirmEnterBossBtn;

    public GameObject CancelEnterBossBtn;

    public GameObject ChallengeBossTips;

    public GameObject ConfirmChallengeBossBtn;

    public UILabel ConfirmChallengeBossContent;

    public GameObject CancleChallengeBossBtn;

    public GameObject OpenOutputRankingBtn;

    /// <summary>
    /// The second confirmation for a boss challenge has its own root and two buttons, separate from
    /// ChallengeBossTips above.
    /// </summary>
    public GameObject SecondMakeSureChallengeBossTips;

    public GameObject SecondMakeSure_ConfirmBtn;

    public GameObject SecondMakeSure_CancleBtn;

    public GameObject SettlementTips ;

    public UITexture Settlement_NewCampsiteIcon ;

    public UILabel Settlement_NewCampsiteName ;

    public UILabel Settlement_NewCampsiteLv;

    public UILabel Settlement_GainScore ;

    public GameObject QuitSettlementBtn ;

    public GameObject EnterDungeons ;

    public GameObject ConfirmEnterDungeons ;

    public GameObject CancelEnterDungeons ;

}
