/*
 * Holds widgets for one heirloom slot in the fight heirloom picker, along with a lock flag and the
 * Heirloom it shows.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.UI;

public class UI_ChangeHeirloom_Fight_View : MonoBehaviour
{
    public GameObject HeirloomBtn;
    public UITexture Icon;
    public UILabel Name;
    public UILabel Type;
    public UILabel Lv;
    public GameObject LvMax;

    public UISprite[] HeirloomBg;
    public GameObject Lock;

    public bool isLock;

    public Heirloom mHeirloom;
}
