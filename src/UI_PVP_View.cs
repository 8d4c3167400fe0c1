/*
 * Holds the mode-selection node and its buttons, plus the normal and friend sub-view components.
 */
using UnityEngine;

public class UI_PVP_View : MonoBehaviour
{
    public GameObject SelectTypeNode;
    public GameObject QuitPVPBtn;
    public GameObject SelectNormalPvpBtn;
    public GameObject SelectFriendPvpBtn;
    public UI_NormalPVP_View NormalPVPView;
    public UI_FriendPVP_View FriendPVPView;
}
