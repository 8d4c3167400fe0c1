/*
 * Holds the emoticon elements, their parent and their background, and has no logic.
 */
using UnityEngine;

public class UI_GifEmoticonManager_View:MonoBehaviour
{
    public UI_GifEmoticon[] EmoticonList;
    public GameObject EmoticonParent;
    public GameObject EmoticonBg;

}
