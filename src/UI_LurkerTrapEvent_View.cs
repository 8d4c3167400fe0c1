/*
 * Holds the lurker trap event screen's references: position tips, the trap object, QTE success and
 * fail textures, and the title.
 */
using UnityEngine;

public class UI_LurkerTrapEvent_View : MonoBehaviour {

    public GameObject SelectPosTips;

    public GameObject LurkerTrap;

    public UITexture LurkerTrapQTESucessTips;

    public UITexture LurkerTrapQTEFailTips;

    public GameObject TrapTitle;
}
