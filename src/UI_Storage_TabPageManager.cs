/*
 * Switches one tab header between its selected and unselected title sprites; InitTabPage also
 * hides the new-item tip, which the two state setters leave unchanged.
 */
using UnityEngine;

public class UI_Storage_TabPageManager : MonoBehaviour
{
    public UISprite   SelectedStateTitleIcon;       //选中状态下标签页的标题
    public UISprite   UnSelectedStateTitleIcon;     //未选中的状态下标签页的标题
    public UISprite   HasNewObjectTips;             //是否有新的物体出现的提示

    public void InitTabPage()
    {
        SelectedStateTitleIcon.gameObject.SetActive(false);
        UnSelectedStateTitleIcon.gameObject.SetActive(true);
        HasNewObjectTips.gameObject.SetActive(false);
    }

    public void SetSelectedState()
    {
        SelectedStateTitleIcon.gameObject.SetActive(true);
        UnSelectedStateTitleIcon.gameObject.SetActive(false);
    }

    public void SetUnselectedState()
    {
        SelectedStateTitleIcon.gameObject.SetActive(false);
        UnSelectedStateTitleIcon.gameObject.SetActive(true);
    }
}
