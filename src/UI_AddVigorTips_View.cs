/*
 * Holds widget references for the add-vigor tip. There are three sources, each with a root object
 * and a label for the amount added, plus the current count and remaining buys.
 */
using UnityEngine;

 public class UI_AddVigorTips_View : MonoBehaviour
{
    public GameObject   BlockScene;
    public UILabel      CurrentVigorCount;

    public GameObject   LobbyVigor;
    public UILabel      LobbyVigorAddVigorNum;

    public GameObject   DiamondVigor;
    public UILabel      DiamondVigorAddVigorNum;
    public UILabel      DiamondVigorCostValue;

    public GameObject   WaterBag;
    public UILabel      WaterBagNum;
    public UILabel      WaterBagAddVigorNum;

    public UILabel      RemainsBuyNum;
}
