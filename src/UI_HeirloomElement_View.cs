/*
 * Widget references for one item cell: an icon texture, labels, and GameObjects that can be
 * switched on or off; no behaviour.
 */
using UnityEngine;

public class UI_HeirloomElement_View : MonoBehaviour
{
    public UITexture Icon;
    public GameObject UnKnown;
    public UILabel Name;
    public GameObject NameBg;
    public GameObject NewTips;
    public UILabel Lv;
    public GameObject LvMax;
    public GameObject BlackMask;
}
