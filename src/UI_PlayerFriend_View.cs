using UnityEngine;

/// <summary>
/// Inspector references for the friends screen: the three tabs (friend list, applications,
/// search), their lists and templates, the batch gift and refuse buttons, the gift banner and the
/// full-list tips.
/// </summary>
public class UI_PlayerFriend_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public GameObject[] Tag;

    public GameObject FriendPanel;
    public UIScrollView FriendScrollView;
    public UIGrid FriendParent;
    public GameObject FriendTemp;
    public UILabel[] FriendListLable;
    public GameObject NoFriend;
    public GameObject F_ReciveALL;
    public GameObject F_SendALL;
    public Transform FriendDetailParent;
    public Transform DelateFriendInfo;

    public GameObject ApplyPanel;
    public UIScrollView ApplyScrollView;
    public UIGrid ApplyParent;
    public GameObject ApplyTemp;
    public UILabel[] AddFriendLable;
    public GameObject NoApply;
    public GameObject A_RefuseAll;

    public GameObject SearchPanel;
    public UIInput SearchInput;
    public GameObject SearchBtn;
    public UILabel S_PlayerID;
    public Transform S_FriendInfo;
    public GameObject S_NoSuchPlayer;

    public UIDragScrollView DragBg;

    public Transform GiftShwo;
    public UISprite GetGiftIcon;
    public UILabel GetGiftState;
    public UILabel GiftStateCount;

    public GameObject MaxFriendTips;
    public GameObject MaxFriendBg;
    public UILabel MaxFriendLin1;
    public UILabel MaxFriendLin2;
}
