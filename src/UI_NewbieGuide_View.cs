/*
 * Holds the newbie guide's references: NPC texture, talk label and background, mask sprites, a
 * target with its collider, lock textures and an icon.
 */
using UnityEngine;

public class UI_NewbieGuide_View : MonoBehaviour {

    public UITexture NPC;

    public UILabel Talk;

    public GameObject TalkBg;

    public UISprite[] Masklayers;

    public GameObject Target;

    public BoxCollider TargetCollider;

    /// <summary>
    /// This one declaration creates two UITexture fields, BigLock and SmallLock.
    /// </summary>
    public UITexture BigLock,SmallLock;

    public UITexture HeirIcon;

    public Transform[] DefaultPos;

}
