/*
 * Holds one chat row's references: the portrait, name, time and content arrays, separate
 * backgrounds for own and others' messages, and the sending and failed markers.
 */
using UnityEngine;

public class UI_SubChat_View : MonoBehaviour {

    public UITexture PlayerPortrait;
    public UILabel[] PlayerName;
    public UILabel[] ChatTime;

    public UISprite SelfBg;
    public GameObject SelfBgParent;
    public UISprite OtherBg;
    public GameObject OtherBgParent;
    public UILabel[] ChatContent;

    public GameObject SendingTips;
    /// <summary>
    /// The sending circle is a sprite array, so an animation built on it steps through these
    /// sprites.
    /// </summary>
    public UISprite[] SendingCircle;
    public GameObject SendFailTips;
    public GameObject ShowNode;
}
