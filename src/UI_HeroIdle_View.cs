/*
 * Holds serialized references for a hero idle entry: frame sprites, normal and dark icons, a
 * profession sprite, a name label, a star grid and selection markers.
 */
using UnityEngine;

public class UI_HeroIdle_View : MonoBehaviour 
{
    #region Binding
    public   UISprite[]            Frame;
    public   UITexture        Icon;
    public   UITexture       IconBlack;
    public  UISprite        ProfessionType;
    public      UILabel        Name;
    public     UIGrid        StarGrid;
    public  GameObject       ChooseSprit;
    public  GameObject       ChooseIcon;
  

    #endregion
}
