/*
 * Holds the references for a multiplayer activity screen, grouped by phase: loading, ready, the
 * game with goblin and lurker trap sections, settlement, and a rank list after the Rank List
 * marker. The countdown uses five separate UISprites (tens and ones of minutes, tens and ones of
 * seconds, and a colon), so the time is drawn with digit sprites rather than a label. There are no
 * methods, so switching between phase nodes happens outside this class.
 */
using UnityEngine;


public class UI_MultiActivity_View : MonoBehaviour {

    public GameObject LoadingNode;

    public GameObject LoadingClickScreenTips;

    public GameObject ReadyNode;

    public UISprite ReadyCount;

    public GameObject GoblinReadyTips;

    public GameObject LurkerTrapTips;

    public GameObject GameNode;

    public UISprite AppraiseLevel;

    public UISprite RemainsTime_Min_Ten;

    public UISprite RemainsTime_Min_One;

    public UISprite RemainsTime_Sec_Ten;

    public UISprite RemainsTime_Sec_One;

    public UISprite RemainsTime_colon;

    public GameObject GobulinGame;

    public UILabel CurGoblinCount;

    public UILabel GainsGoldCount;

    public GameObject LurkerTrapGame;

    /// <summary>
    /// LifeGrid is an NGUI UIGrid, which lays its children out in rows or columns when
    /// repositioned. HPTemplate is a plain GameObject.
    /// </summary>
    public UIGrid LifeGrid;

    public GameObject HPTemplate;

    public GameObject SettlementNode;

    public GameObject SettlementTitle;

    public UISprite TitleLeftStar;

    public UISprite TitleRightStar;

    public GameObject FrontGroundCollider;

    public GameObject SettlementAppraise;

    public UISprite SettlementAppraiseLevel;

    public GameObject SettlementGrade;

    public UILabel SettlementGainsGrade;

    public GameObject ExitGameTips;

    public GameObject GoblinSettle;

    public GameObject SettlementGold;

    public UILabel SettlementGoldCount;

    public GameObject LurkerTrapSettle;

    public GameObject LifeCount;

    public GameObject ViewMask;

    //Rank List

    public GameObject RankList;

    /// <summary>
    /// RankeNameList, RankValueList, RankType and RankSkinList are four separate arrays whose
    /// lengths are set in the Inspector; nothing here keeps those lengths equal.
    /// </summary>
    public UILabel[] RankeNameList;

    public UILabel[] RankValueList;

    public UISprite[] RankType;

    public UISprite[] RankSkinList;

    public GameObject RankSettle;

    public UISprite RankNum;

    public GameObject CurrentPlayerSymble;
}
