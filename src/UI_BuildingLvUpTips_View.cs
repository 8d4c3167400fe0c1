/*
 * Holds a level-up tip's info label, icon, old and new level labels, blur and background; no
 * logic.
 */
using UnityEngine;

public class UI_BuildingLvUpTips_View : MonoBehaviour {

    public UILabel Info;
    public UISprite BuildingIcon;
    public UILabel LastLv;
    public UILabel CurLv;
	
	public GameObject Blur;
	public GameObject TipsBg;
}
