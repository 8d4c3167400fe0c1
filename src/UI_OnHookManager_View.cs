/*
 * Holds the references for the idle-task manager: one tab record per activity, the info window for
 * each activity, and the lists and prompts for team tasks, quality-up tasks and guild tasks. The
 * class has no logic. It only exposes the nested StayType enum and the fields that other code
 * fills in and toggles.
 */
using UnityEngine;

public class UI_OnHookManager_View : MonoBehaviour {

    /// <summary>
    /// Each member has an explicit number, so reordering or inserting members does not shift the
    /// existing values. Unity stores a serialized enum field as its number, so changing a value
    /// here changes the meaning of any saved field of this type.
    /// </summary>
    public enum StayType{
        Kitchen = 0,
        Smithy = 1,
        ChapterBotting = 2,
        Endless = 3,
        TeamTask = 4,
        Guild = 5,
        QualityUpTask = 6,
    }

    /// <summary>
    /// These tab records use a nested type of UI_OnHookManager_Logic, so this view cannot compile
    /// without that class.
    /// </summary>
    public UI_OnHookManager_Logic.TagInfo KitchenTag;
    public UI_OnHookManager_Logic.TagInfo SmithyTag;
    public UI_OnHookManager_Logic.TagInfo ChapterBottingTag;
    public UI_OnHookManager_Logic.TagInfo EndlessTowerTag;
    public UI_OnHookManager_Logic.TagInfo FormTeamTag;
    public UI_OnHookManager_Logic.TagInfo UnionTag;
    public UI_OnHookManager_Logic.TagInfo QualityUpTag;

    public GameObject HookTitle;
    public GameObject TagParent;
    public GameObject HookManager;
    public GameObject RakeMapPanel;
    public GameObject MapTemple;
    public GameObject RakeFreeBtn;
    
    public GameObject KitchenInfoWnd;
    public GameObject SmithyInfoWnd;
    public GameObject ChapterBottingInfoWnd;
    public GameObject EndlessInfoWnd;
    public GameObject TeamInfoWnd;
    public GameObject QualityUpInfoWnd;

    public GameObject[] Templates;
    public GameObject QuitBtnListener;

    //协战任务
    //====================================协战任务列表======================================//
    public UILabel FormTaskMaxNum;
    public UILabel FormTaskNumInfo;
    public UISprite SearchFormTaskBtn;
    public UILabel SearchBtnTitle;
    public UILabel SearchBtnCDTime;
    public UITable FormTaskParent;
    /// <summary>
    /// This is a typed component rather than a GameObject, so whatever copies it gets the
    /// UI_Expedition_FormTeam component directly.
    /// </summary>
    public UI_Expedition_FormTeam FormTaskTemplate;
    //====================================品质提升任务列表========================================//

    public UITable QualityUpTaskParent;
    public GameObject QualityUpPortectMask;
    public UI_Expedition_QualityUp QualityUpTaskTemplate;

    /// <summary>
    /// The QUTIPS_ fields make up one confirmation box: a success rate, the hero before and after
    /// the change, and the confirm and cancel buttons.
    /// </summary>
    public GameObject MaskSureQualityUpTaskTips;
    public UILabel QUTIPS_SuccessRate;
    public UI_Hero_Element QUTIPS_OriHero;
    public UI_Hero_Element QUTIPS_NewHero;
    public GameObject QUTIPS_ConfirmBtn;
    public GameObject QUTIPS_CancleBtn;
    //公会任务

    public GameObject GuildTaskWnd;
    
    public GameObject GuildTask_GiveUpTaskBtn;
    public GameObject GuildTask_ChangeTaskBtn;
    public GameObject GuildTask_TaskUnderWayTips;
    public GameObject GuildTask_TaskNotstartedTips;
    public GameObject GuildTask_WaitOfficerSelectTaskTips;
    public UI_GuildTaskRules GuildTask_TaskRuleTips;
    public UITable GuildTask_TaskListParent;
    public UI_GuildTask_View GuildTask_TaskTemplate;
    public UI_GuildTask_View GuildTask_TaskThemeTemplate;

    /// <summary>
    /// Blur is a Transform, unlike most of the other fields, so code can move or reparent it
    /// directly.
    /// </summary>
    public Transform Blur;








}
