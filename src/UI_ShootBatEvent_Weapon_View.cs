/*
 * Holds the crossbow, the shoot button, the bolt template and the two shot counters.
 */
using UnityEngine;

public class UI_ShootBatEvent_Weapon_View : MonoBehaviour {

    public UILabel ShootTimes;
    public UILabel SuperShootTimes;

    public GameObject BoltTemplate;
    public GameObject ShootBtnListener;
    
    public GameObject Crossbow;

}
