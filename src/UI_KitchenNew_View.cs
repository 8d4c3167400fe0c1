/*
 * Holds inspector references for a screen with two listed sections. Each section is a grid plus a
 * template view of type UI_KitchenNew_Temp_View or UI_KitchenNew_CookTemp_View. The screen also
 * has a detail view in CookFood and a lock panel; the class defines no behaviour.
 */
using UnityEngine;

public class UI_KitchenNew_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UI_BuildingLvInfo_Element buildingLvInfoElement;
    public GameObject BeginBtn;
    public UILabel npcTip;
    public UILabel TitleName;

    public GameObject KitchList;
    public UIGrid KitchListPage;
    public UI_KitchenNew_Temp_View KitchenTemp;

    public GameObject KitchLock;
    public UILabel DimondNumToUnlock;


    public GameObject Cookbook;
    public GameObject CookList;
    public UI_KitchenNew_CookTemp_View CookTemp;
    public UIGrid CookPageParent;
    public UIGrid CookPage;
    public UI_KitchenNew_CookFood_View CookFood;

    public GameObject BuildingParent;
    public GameObject dian;
    public UISprite dianTemp;

    public GameObject RewardNode;
    public GameObject KitchenPan;
}
