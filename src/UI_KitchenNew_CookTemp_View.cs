/*
 * Serialized references for one entry: a title, an icon parent, a material grid and its material
 * template view.
 */
using UnityEngine;

public class UI_KitchenNew_CookTemp_View : MonoBehaviour
{
    public UILabel Title;
    public GameObject CookIconParent;
    public UIGrid FoodMatparent;
    public UI_KitchenNew_FoodMatTemp_View FoodMatTemp;
}
