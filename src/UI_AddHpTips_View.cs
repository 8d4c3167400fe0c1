/*
 * Holds widget references for the add-hp tip: a hero element, recovery time, diamond label and
 * buttons.
 */
using UnityEngine;

public class UI_AddHpTips_View : MonoBehaviour
{
    public UI_Hero_Element_View mHeroElement;
    public UILabel RecoveryTime;
    public GameObject AddHpBtn;
    public UILabel DiamondNum;
    public GameObject closeBtn;
}
