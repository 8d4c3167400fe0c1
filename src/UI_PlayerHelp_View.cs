using UnityEngine;

/// <summary>
/// Inspector references for the help screen: the list of help topics with its scroll bar and the
/// content panel (title, text, picture) that fades in over it.
/// </summary>
public class UI_PlayerHelp_View : MonoBehaviour
{
    public GameObject Quit;
    public UI_Help_Element_View HelpTemp;
    public Transform HelpTempParent;
    public UIScrollBar HelpBar;
    public UIPanel ContentUpParent;
    public UITable ContentParent;
    public UILabel ContentTitle;
    public UILabel ContentLabel;
    public UITexture ContentTexture;
    public UITweener ContentBg;
}
