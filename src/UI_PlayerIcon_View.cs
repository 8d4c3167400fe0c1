/*
 * Holds the portrait picker's references: a paged scroll view built from page and dot templates,
 * the current portrait, and the quit and confirm buttons.
 */
using UnityEngine;

public class UI_PlayerIcon_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UILabel HeroNum;
    public Transform PageParent;
    public GameObject PageTemplate;
    public UISprite PagePotTemplate;
    public UIScrollView PageScrollView;
    public GameObject ConfirmBtn;
    public UITexture CurPortrait;
}
