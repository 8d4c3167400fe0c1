/*
 * Switches a tab between its selected and unselected look by toggling two child objects, and hides
 * its new-item marker when the tab is reset.
 */
using UnityEngine;

public class UI_TitleTab_View : MonoBehaviour {

    public GameObject Selected;
    public GameObject UnSelected;
    public GameObject NewTips;


    /// <summary>
    /// This resets the tab to unselected and hides NewTips. Call it first, because the two state
    /// methods below never touch NewTips.
    /// </summary>
    public void InitTabPage(){
        Selected.SetActive(false);
        UnSelected.SetActive(true);
        NewTips.SetActive(false);

    }

    /// <summary>
    /// Selected and UnSelected are always set opposite each other, so exactly one of them shows
    /// after this call.
    /// </summary>
    public void SetSelectedState(){
        Selected.SetActive(true);
        UnSelected.SetActive(false);
    }

    public void SetUnselectedState(){
        Selected.SetActive(false);
        UnSelected.SetActive(true);
    }




}
