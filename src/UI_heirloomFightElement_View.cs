/*
 * Holds widgets for one heirloom slot in a fight view: icon, background sprites, question sprite,
 * and name and type labels. It also has a level label with separate level and max-level objects,
 * and a lock object.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Utils.TipsTransfer;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System;
using Object = UnityEngine.Object;

public class UI_heirloomFightElement_View : MonoBehaviour
{
    public UITexture heirloomIcon;
    public UISprite[] heirloomBg;
    public UISprite  heirloomQuestion;
    public UILabel heirloomName;
    public UILabel heirloomType;
    public GameObject LVMaxObj;
    public GameObject LVObj;
    public UILabel heirloomLv;
    public GameObject heirloomLock;
}
