/*
 * References to NGUI widgets set in the inspector. They include two UIInput fields for editable
 * text and two parent GameObjects that can be shown or hidden as groups; the class defines no
 * behaviour.
 */
using UnityEngine;

public class UI_GuildManage_View : MonoBehaviour
{
    public GameObject Quit;
    public GameObject ChangeIconBtn;
    public UITexture GuildIcon;
    public UILabel ChairmanName;
    public UILabel OfficerCount;
    public UILabel MemberCount;

    public GameObject ManageBtn;
    public GameObject EditeBtn;
    public GameObject PublishNoticeBtn;
    public GameObject ClosePublishBtn;
    public GameObject ApplyBtn;

    public UIInput NoticeInput;
    public UILabel ApplyCount;

    public UIInput NoticeContent;

    public GameObject ManageParent;
    public GameObject NoticeParent;
}
