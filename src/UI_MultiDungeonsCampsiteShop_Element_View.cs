/*
 * Holds one campsite shop entry: a background sprite, icon, name, Cast and Count labels, a
 * sold-out marker and a buy listener.
 */
using UnityEngine;


public class UI_MultiDungeonsCampsiteShop_Element_View : MonoBehaviour
{

    public UISprite FragmentBackground;

    public UITexture Icon;

    public UILabel Name;

    public UILabel Cast;

    public GameObject SellOut ;

    public GameObject BuyBtnListener;

    public UILabel Count ;
}
