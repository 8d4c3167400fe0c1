/*
 * Holds one rule entry's bat parent, name, description, effect labels and divider.
 */
using UnityEngine;

public class UI_ShootBatEvent_Rule_View : MonoBehaviour {

    public Transform BatParent;
    public UILabel BatName;
    public UILabel BatDesc;
    public UILabel BatEffect;
    public UITexture DivisionLine;

}
