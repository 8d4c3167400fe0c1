/*
 * Serialized references for one item cell; Bgs holds several background sprites; no logic.
 */
using UnityEngine;

public class UI_HeirloomChoose_View : MonoBehaviour
{
    public UITexture Icon;
    public UILabel Name;
    public GameObject LvMax;
    public UILabel Lv;
    public UISprite[] Bgs;
    public GameObject LockIcon;
}
