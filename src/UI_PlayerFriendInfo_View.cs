using UnityEngine;

/// <summary>
/// Inspector references for the player detail popup of the friends screen: the entry's fields
/// plus the single action button (add friend / delete friend) with its sprite and text.
/// </summary>
public class UI_PlayerFriendInfo_View : UI_PlayerFriend_FriendList_View
{
    public UISprite btnSprite;
    public UILabel btnLabel;
}
