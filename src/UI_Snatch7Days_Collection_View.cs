/*
 * Holds one mushroom's icon sprite.
 */
using UnityEngine;

public class UI_Snatch7Days_Collection_View : MonoBehaviour {

    public UISprite MushroomIcon;
}
