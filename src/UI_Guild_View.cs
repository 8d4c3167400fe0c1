/*
 * Holds the scene references for a guild screen made of several windows: guide, guild creation,
 * flag changing, flag setup, home, member management, ranking, lobby, guild management, apply
 * list, tasks and tips. Every member is a public field, which Unity serializes so it can be set in
 * the Inspector. The class declares no methods, so it never reads or changes these objects itself.
 * Each region opens with a GameObject field, followed by that region's buttons, labels, inputs and
 * list containers.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Guild_View : MonoBehaviour
{
    /// <summary>
    /// SubPageParent is declared outside every region, so it is not grouped with any single window.
    /// </summary>
    public GameObject SubPageParent;

    #region GuidePageWnd
    public GameObject GuidePageParent;

    public GameObject QuitGuidePageBtn;
    public GameObject GuidePage_CreateGuildBtn;

    public UILabel WorldTreeLv;

    /// <summary>
    /// SearchGuildName is a display label, while SearchGuildNameInput is the NGUI input whose value
    /// holds the typed text. The two are separate, so changing one does not update the other.
    /// </summary>
    public UILabel SearchGuildName;
    public UIInput SearchGuildNameInput;
    public GameObject SearchGuildBtn;
    /// <summary>
    /// The templates are typed as UI_Guild_Element_View, so the component is reachable directly
    /// without a GetComponent call.
    /// </summary>
    public UI_Guild_Element_View GuidePage_GuildSearchTemplate;
    public UI_Guild_Element_View GuidePage_GuildRankingTemplate;

    public GameObject GuidePage_RankingInfo;
    public GameObject GuidePage_SearchInfo;
    /// <summary>
    /// The search and ranking tags each have a button, a Choose object and an Unchoose object.
    /// Nothing in this class keeps the two states of a pair exclusive, so both must be switched
    /// together.
    /// </summary>
    public GameObject GuidePage_SearchTagBtn;
    public GameObject GuidePage_SearchTag_Choose;
    public GameObject GuidePage_SearchTag_Unchoose;
    public GameObject GuidePage_RankingTagBtn;
    public GameObject GuidePage_RankingTag_Choose;
    public GameObject GuidePage_RankingTag_Unchoose;

    /// <summary>
    /// UIGrid is NGUI's grid layout. It places its child transforms in rows or columns, and it lays
    /// them out again only when a reposition is requested after children change.
    /// </summary>
    public UIGrid GuidePage_ApplyedGuildParent;
    public UIGrid GuidePage_RecommendGuildParent;

    public UIGrid GuidePage_RankingGuildParent;

    public GameObject GuidePage_ApplyGuildInfo;
    public GameObject GuidePage_RecommondGuildInfo;

    public UITexture GuidePage_RecommondGuildBoard;
    public GameObject GuidePage_RecommondGuildDragBar;
    /// <summary>
    /// UIPanel is the NGUI component that draws, and can clip, the widgets beneath it.
    /// </summary>
    public UIPanel GuidePage_RecommondGuildPanel;

    /// <summary>
    /// The search-result set has its own count label, grid, quit button and template, apart from
    /// the guide page's search template.
    /// </summary>
    public GameObject SearchGuildResultParent;
    public UILabel SearchedGuildCount;
    public UIGrid SearchedGuildParent;
    public GameObject QuitSearchResultPageBtn;
    public UI_Guild_Element_View SearchedGuild_GuildTemplate;

    #endregion

    #region CreateGuildPageWnd
    public GameObject CreateGuildParent;

    public GameObject CreateGuild_QuitBtn;

    /// <summary>
    /// CreateGuildNameInput is an NGUI UIInput, whose value property holds the entered text.
    /// </summary>
    public UIInput CreateGuildNameInput;
    public UITexture CreateGuild_GuildFlag;
    public GameObject CreateGuild_AddGuildFlagBtn;

    public UILabel CreateGuild_NeedGold;
    /// <summary>
    /// Unlike the list containers typed as UIGrid, the material container is a plain Transform.
    /// </summary>
    public Transform CreateGuild_NeedMateriaParent;
    public GameObject CreateGuild_CreateGuildBtn;
    public GameObject CreateGuild_AddMaterialBtn;
    public UILabel CreateGuild_CreateFailTips;

    #endregion

    #region ChangeFlagPageWnd
    public GameObject ChangeFlagParent;

    public GameObject QuitChangeFlagBtn;
    public GameObject ChangeFlag_ConfirmBtn;

    public UILabel ChangeFlagCost;
    /// <summary>
    /// ChangeFlag and InitFlag each have their own selected-flag sprite and their own grid.
    /// FlagTemplate is declared only in the ChangeFlag region.
    /// </summary>
    public UISprite ChangeFlag_SelectedFlagTips;
    public UIGrid ChangeFlag_ListParent;
    public GameObject FlagTemplate;
    #endregion

    #region InitFlagPageWnd
    public GameObject InitFlagParent;

    public GameObject QuitInitFlagBtn;
    public GameObject InitFlagBtn;

    public UISprite InitFlag_SelectedFlagTips;
    public UIGrid InitFlag_ListParent;
    #endregion

    #region HomePageWnd
    public GameObject HomePageWnd;
    public GameObject HomePage_QuitBtn;

    public UILabel HomePage_GuildName;
    public UILabel HomePage_GuildLv;

    public GameObject HomePage_TaskEntryBtn;

    public GameObject HomePage_AdminiLobbyBtn;
    public GameObject HomePage_ChampionshipBtn;
    public GameObject HomePage_DonateBtn;
    public GameObject HomePage_ShopBtn;

    public GameObject HomePage_HeirloomBtn;

    /// <summary>
    /// HomePage_ChatParent groups the chat content label and chat button that follow it.
    /// </summary>
    public GameObject HomePage_ChatParent;
    public UILabel HomePage_ChatContent;
    public GameObject HomePage_ChatBtn;

    public GameObject HomePage_DailyTaskBtn;
    public UILabel HomePage_DailyTaskTime;

    public GameObject HomePage_GiftBtn;
    public UILabel HomePage_GiftCount;

    #endregion

    #region MemberManageWnd
    public GameObject MemberManageParent;
    public GameObject QuitMemberManageBtn;

    /// <summary>
    /// Member management has two tabs. Each tab has an info object, a button, Choose and Unchoose
    /// tags, a grid, a scroll bar and a UI_GuildMember_Temp_View template.
    /// </summary>
    public GameObject MemberManage_MemberManageInfo;
    public GameObject MemberManage_MemberManageBtn;
    public GameObject MemberManage_MemberManageChooseTag;
    public GameObject MemberManage_MemberManageUnchooseTag;

    public GameObject MemberManage_PostManageInfo;
    public GameObject MemberManage_PostManageBtn;
    public GameObject MemberManage_PostManageChooseTag;
    public GameObject MemberManage_PostManageUnchooseTag;

    public UIGrid MemberManage_MemberManage_ListParent;
    /// <summary>
    /// NGUI progress bar values run from 0 to 1, so a scroll position must be normalized before it
    /// is assigned.
    /// </summary>
    public UIProgressBar MemberManage_MemberManage_ScrollBar;

    public UIGrid MemberManage_PostManage_ListParent;
    public UIProgressBar MemberManage_PostManage_ScrollBar;

    public UI_GuildMember_Temp_View MemberManage_MemberManage_Template;
    public UI_GuildMember_Temp_View MemberManage_PostManage_Template;

    #endregion

    #region GuildRankingPageWnd
    public GameObject GuildRankingPageParent;

    public GameObject QuitGuildRankingBtn;

    public UILabel GuildRankingGrade;
    /// <summary>
    /// GuildRanking_MineGuild and the ranking template share the UI_Guild_Element_View type, so the
    /// player's own entry can be filled the same way as a list row.
    /// </summary>
    public UI_Guild_Element_View GuildRanking_MineGuild;
    public GameObject BorderGuildCheckBtn;

    public UI_Guild_Element_View GuildRanking_GuildTemplate;
    public UIGrid GuildRanking_ListParent;
    #endregion

    #region AdminiLobbyPageWnd
    public GameObject AdminiLobbyPageParent;

    public GameObject QuitAdminiLobbyBtn;

    public UI_Guild_Element_View AdminiLobby_MineGuild;
    /// <summary>
    /// MineHonerSlider takes a value from 0 to 1, and MineHonerProgress shows the matching text.
    /// The two are independent and must be set separately.
    /// </summary>
    public UISlider MineHonerSlider;
    public UILabel MineHonerProgress;
    public UILabel AdminiLobby_Notice;

    public UILabel AdminiLobby_MemberInfo;

    public UI_GuildMember_Temp_View AdminiLobby_MemberTemplate;
    public UIGrid AdminiLobby_ListParent;
    public UIProgressBar AdminiLobby_ScrollBar;

    public GameObject AdminiLobby_ExitGuildBtn;
    public GameObject AdminiLobby_GuildManageBtn;
    public GameObject AdminiLobby_GuildRankingBtn;

    #endregion

    #region GuildManagePage
    public GameObject GuildManagePageParent;

    public GameObject QuitGuildManageBtn;

    public UITexture GuildManage_GuildIcon;
    public UILabel GuildManage_GuildChairmanName;
    public UILabel GuildManage_GuildOfficerInfo;
    public UILabel GuildManage_GuildMemberInfo;

    /// <summary>
    /// GuildManage_NoticeInput and PublishNotice_Content are two separate UIInput fields, so text
    /// typed into one does not appear in the other.
    /// </summary>
    public UIInput GuildManage_NoticeInput;

    public UILabel GuildManage_ApplyMemberInfo;

    public GameObject GuildManage_ChangeFlagBtn;
    public GameObject GuildManage_ManageMemberBtn;
    public GameObject GuildManage_PublishNoticeBtn;
    public GameObject GuildManage_ManageApplyInfoBtn;
    #endregion

    #region ApplyListPageWnd
    public GameObject ApplyListPageParent;

    public GameObject QuitApplyListPageBtn;

    public UILabel ApplyList_ApplyMemberInfo;
    public UI_GuildMember_Temp_View ApplyList_MemberTemplate;

    public GameObject ClearApplyListBtn;

    public UIGrid ApplyList_ListParent;
    public UIProgressBar ApplyList_ScrollBar;

    #endregion

    #region GuildTaskWnd
    public GameObject GuildTaskWnd;
    public GameObject GuildTask_QuitBtn;

    public GameObject GuildTask_GiveUpTaskBtn;
    public GameObject GuildTask_ChangeTaskBtn;
    public GameObject GuildTask_TaskUnderWayTips;
    public GameObject GuildTask_TaskNotstartedTips;
    public GameObject GuildTask_WaitOfficerSelectTaskTips;
    public UI_GuildTaskRules GuildTask_TaskRuleTips;

    /// <summary>
    /// The task list is an NGUI UITable rather than a UIGrid, so entries are placed by their own
    /// sizes, and rows of different heights stack without overlap.
    /// </summary>
    public UITable GuildTask_TaskListParent;
    public UIScrollView GuildTask_TaskListScrollView;
    /// <summary>
    /// The plain task template and the theme task template are both UI_GuildTask_View components.
    /// </summary>
    public UI_GuildTask_View GuildTask_TaskTemplate;
    public UI_GuildTask_View GuildTask_ThemeTaskTemplate;
    #endregion

    #region TipsPanel
    /// <summary>
    /// The tips region holds several confirmation dialogs. Each dialog has its own root object,
    /// guild icon and name labels, and confirm and cancel buttons.
    /// </summary>
    public GameObject TipsPanel;

    public GameObject ApplyGuildInCDTips;
    public UILabel ApplyInCD_RemainTime;

    public GameObject ApplyGuildTips;
    public UITexture ApplyGuild_GuildIcon;
    public UILabel ApplyGuild_GuildName;
    public UILabel ApplyGuild_GuildLv;
    public GameObject ApplyGuild_ConfirmBtn;
    public GameObject ApplyGuild_CancleBtn;

    public GameObject CreateGuildTips;
    public UITexture CreateGuild_GuildIcon;
    public UILabel CreateGuild_GuildName;
    public UILabel CreateGuild_CostGold;
    public GameObject CreateGuild_ConfirmBtn;
    public GameObject CreateGuild_CancleBtn;

    public GameObject ExitGuildTips;

    public UITexture ExitGuild_GuildIcon;
    public UILabel ExitGuild_GuildName;
    public UILabel ExitGuild_GuildLv;
    public UILabel ExitGuild_NormalTips;
    public UILabel ExitGuild_StressTips;
    public GameObject ExitGuild_ConfirmBtn;
    public GameObject ExitGuild_CancleBtn;

    public GameObject SetUpTips;
    public UILabel SetUp_NewGuildName;
    public GameObject SetUp_ConfirmBtn;

    public GameObject BuyCreateGuildMaterialTips;
    public UILabel BuyMatTips_CostDiamond;
    public GameObject BuyMatTips_ConfirmBtn;
    public GameObject BuyMatTips_CancleBtn;

    public GameObject PublishNoticeWnd;
    public GameObject PublishNotice_ConfirmBtn;
    public GameObject PublishNotice_CancleBtn;
    public UIInput PublishNotice_Content;

    #endregion
}
