/*
 * A container of serialized widget references with no logic: a UIGrid and a UITable for laying out
 * rows, a scroll view, row and separator templates, labels, and the tab views in TypeTabs.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;
public class UI_HeroEquip_View : MonoBehaviour
{
    #region 属性字段
    public GameObject QuitBtn;

    public GameObject ExtendBtn;
    public UIGrid EquipParent;
    public UITexture SuitIcon;
    public UILabel SuitName;
    public UILabel SuitDetailOne;
    public UILabel SuitDetailTwo;
    public GameObject NotSuit;
    public UILabel ChipNum;
    public UILabel EquipmentNum;

    public UI_TitleTab_View[] TypeTabs;

    public UITable PageParent;
    public UIGrid RowTemp;
    public UIScrollView EquipHouseScroll;
    public UISprite SeparateLineTemp;
    #endregion
}
