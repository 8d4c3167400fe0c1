/*
 * References for the record list: quit button, row grid and row template.
 */
using UnityEngine;

public class UI_GuildCombat_AllRecord_View : MonoBehaviour
{
    public GameObject Quit;
    public UIGrid TempParent;
    public UI_GuildCombat_Record_View RecordTemp;
}
