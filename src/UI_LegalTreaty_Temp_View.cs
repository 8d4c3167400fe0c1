/*
 * References for one content block: a title label, a content label with its parent, and a line
 * object.
 */
using UnityEngine;

public class UI_LegalTreaty_Temp_View : MonoBehaviour
{
    public UILabel ContentTitle;
    public GameObject ContentParent; 
    public UILabel Content;
    public GameObject Line;
}
