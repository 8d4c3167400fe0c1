/*
 * Serialized references: two tab views, a tips label, and a grid with a scroll bar; no logic.
 */
using UnityEngine;

public class UI_GuildMember_View : MonoBehaviour
{ 

    public GameObject Quit;

    public UI_TitleTab_View MemberTag;
    public UI_TitleTab_View PostTag;

    public UILabel Tips;

    public UIGrid TempParent;
    public UIScrollBar TempBar;
}
