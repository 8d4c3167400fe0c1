/*
 * Holds a sort option's label, icon and selection marker.
 */
using UnityEngine;

public class UI_SortElement_View : MonoBehaviour {

    public UILabel Label;
    public UISprite Icon;
    public GameObject SelectIcon;
}
