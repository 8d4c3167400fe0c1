/*
 * A tab view pairing a TagTitle value with two icons; SetTagActive shows exactly one of them, the
 * selected icon when passed true.
 */
using UnityEngine;

public class UI_Heirloom_Tag_View : MonoBehaviour
{
    public UI_Heirloom_Logic.TagTitle TagTitle;
    public GameObject selectedIcon;
    public GameObject unselectedIcon;

    public void SetTagActive(bool isActive)
    {
        selectedIcon.SetActive(isActive);
        unselectedIcon.SetActive(!isActive);
    }
}
