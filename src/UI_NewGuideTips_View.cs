/*
 * Holds the guide tip popups: a background, a close label and one GameObject per tip, from
 * entering battle to frozen trap events. No method here picks which tip is active.
 */
using UnityEngine;

public class UI_NewGuideTips_View : MonoBehaviour {
    public GameObject BG ;

    public GameObject CloseLabel ;

    public GameObject EnterBattleTips ;

    public GameObject StartFightTips ;

    public GameObject ToggleEventTips ;

    public GameObject ChooseEventTips ;

    public GameObject GetTreasurePieceTips ;

    public GameObject ShootBatEventTips ;

    public GameObject CardEventTips ;

    public GameObject LurKerTrapEventTips ;

    public GameObject FrozenTrapEventTips ;

}
