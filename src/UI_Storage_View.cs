/*
 * Holds the storage screen's references: the category tabs and quality tabs, paged goods built
 * from page and storage templates, arrows and a dot bar, and the goods description tip with its
 * left and right backgrounds. The class has no logic. Other code fills the pages.
 */
using UnityEngine;

public class UI_Storage_View : MonoBehaviour
{
    public GameObject QuitBtn;

    public GameObject TotalTag;
    public GameObject FoodTag;
    public GameObject MaterialTag;
    public GameObject TreasureTag;

    /// <summary>
    /// QuilityTags is an array, so the number of quality filters is whatever the Inspector sets.
    /// </summary>
    public GameObject[] QuilityTags;

    public GameObject PageTemplate;
    public GameObject StorageTemplate;
    public GameObject PageParent;

    public GameObject LeftArrow;
    public GameObject RightArrow;

    public UIGrid PageDotBar;
    public UISprite PageDotTemplate;
    public UIScrollView PageScrollView;

    public GameObject GoodsDesc;
    public Transform TipsGoodsParent;
    public UILabel TipsGoodsDesc;
    public UILabel TipsGoodsType;
    public UILabel TipsGoodsName;
    /// <summary>
    /// The left and right backgrounds are alternatives for the description tip, one for each side.
    /// </summary>
    public UISprite LeftDescBg;
    public UISprite RightDescBg;
    public GameObject DragBg;
}
