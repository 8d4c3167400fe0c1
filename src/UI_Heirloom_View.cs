/*
 * Serialized references for a paged screen: tab views in Tags, plus parents and the PageElement
 * and PointElement templates; no logic.
 */
using UnityEngine;

public class UI_Heirloom_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UI_Heirloom_Tag_View[] Tags;
    public GameObject HeirloomParent;
    public GameObject PageElement;
    public GameObject PointParent;
    public UISprite PointElement;
    public Transform Npc;
}
