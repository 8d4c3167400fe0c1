/*
 * TaskTemple is the row object and TaskParent is the UIGrid that lays out the rows.
 */
using UnityEngine;

public class UI_NewGuidTask_View : MonoBehaviour {

    public GameObject TaskTemple;

    public UIGrid TaskParent;
}
