/*
 * Holds a sorter's trigger, SortTemple and the parent for its options.
 */
using UnityEngine;

public class UI_Sorter_View : MonoBehaviour {

    public GameObject Trigger;
    public GameObject SortTemple;
    public Transform SortParent;
}
