using UnityEngine;

/// <summary>
/// Inspector references for one player entry of the friends screen (friend row, application row,
/// search result, detail popup or delete confirmation).
/// </summary>
public class UI_PlayerFriend_FriendList_View : MonoBehaviour
{
    public UITexture FriendIcon;
    public UILabel FriendName;
    public UILabel FriendId;
    public UILabel FriendInfo;
    public UILabel FriendBuild;
    public UILabel FriendGuidName;
    public UITexture FriendGuidIcon;
    public UILabel FriendLogTime;
    public GameObject[] Btn;
    public UI_PlayerFriend_GiftSprit GiftSprit;
}
