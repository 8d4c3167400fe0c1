/*
 * Holds the top bar widgets. These are diamond, gold and vigor counters with add buttons and tips,
 * and fragment, luck and key counters with icons. It also has player name, level and portrait,
 * plus objects for the two top rows and for switching the info shown.
 */
using System;
using UnityEngine;
using SysTime = System.DateTime;

public class UI_Top_View : MonoBehaviour
{
    public UISprite DiamondIcon;
    public UILabel DiamondNum;
    public GameObject AddDiamondBtn;

    public UISprite GoldIcon;
    public UILabel GoldNum;
    public UILabel AddGoldTips;
    public GameObject AddGoldBtn;

    public UISprite VigorIcon;
    public GameObject EnergyChangeTips;
    public UILabel AddVigorTips;
    public UILabel VigorNum;
    public UILabel AddTimeTips;
    public GameObject AddVigorBtn;

    public UILabel FragmentCount;

    public GameObject TopInfo;
    public UILabel PlyerName;
    public UILabel WorldTreeLv;
    public UITexture PlayerPortrait;
    public GameObject LeftInfoParent;
    public UILabel FragmentNum;
    public GameObject FragmentIcon;

    public UILabel LuckNum;
    public GameObject LuckIcon;

    public UILabel KeyNum;
    public GameObject KeyIcon;

    public GameObject ShowPlayerInfo;
    public GameObject TopFirstRowInfo;
    public GameObject TopSecondRowInfo;
    public GameObject ChangeInfoBtn;

    public GameObject TopPart;
}
