/*
 * Holds widget references for the activity list screen: quit control, table parent with its entry
 * template, background and scroll bar.
 */
using UnityEngine;

public class UI_ActivitiesList_View : MonoBehaviour
{
    public GameObject Quit;
    public GameObject ChooseSprit;
    public UITexture Bg;
    public GameObject ContentParent;
    public UITable ActivitiesParent;
    public UI_ActivitiesElement_View ActivElement;
    public GameObject IsShowSprit;
    public UIScrollBar ActivBar;
}
