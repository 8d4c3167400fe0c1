/*
 * References for the guild application list: quit, clear, count, grid and scroll bar.
 */
using UnityEngine;

public class UI_GuildApply_View : MonoBehaviour
{

    public GameObject Quit;

    public GameObject ClearBtn;

    public UILabel ApplyCount;

    public UIGrid ListParent;

    public UIScrollBar ListBar;

}
