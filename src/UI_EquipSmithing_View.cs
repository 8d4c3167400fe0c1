/*
 * Holds the references for the equipment and gem screen in the house: the quit and one-key
 * buttons, counters, type tabs, the scrolling equipment list with its row and separator templates,
 * and the disassembly panel DisTips.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 屋子里面。装备宝石界面
/// </summary>
public class UI_EquipSmithing_View : MonoBehaviour
{
    public GameObject Quit;

    public UILabel npcTip;

    public GameObject OneKeyBtn;

    public GameObject EquipBtn;

    public GameObject GemBtn;

    public UILabel ChipNum;

    public UILabel EquipmentNum;

    public UI_TitleTab_View[] TypeTabs;

    public UITable PageParent;

    public UITable GemPageParent;

    public UIGrid RowTemp;

    public UIScrollBar EquipHouseBar;

    public UIScrollView EquipHouseScroll;

    public UITexture EquipScrollBg;

    public UISprite SeparateLineTemp;

    public UI_EquipSmithing_Disassembled_View DisTips;
}
