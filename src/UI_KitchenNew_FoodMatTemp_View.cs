/*
 * References for one material cell: an icon texture, a count label and a background sprite.
 */
using UnityEngine;

public class UI_KitchenNew_FoodMatTemp_View : MonoBehaviour
{
    public UITexture FoodMatIcon;

    public UILabel FoodMatNum;

    public UISprite FoodMatBg;
}
