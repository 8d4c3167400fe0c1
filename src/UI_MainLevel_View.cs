using UnityEngine;

/// <summary>
/// Main level panel built on the multi-level view: difficulty name, sprite and mushroom marks, and
/// the room list.
/// </summary>
public class UI_MainLevel_View : UI_MultiLevel_View
{
    public UILabel DiffculityName;
    public UISprite DiffculitySprite;
    public GameObject[] Diffculity_Mogu;
    public Transform RoomParent;
    public GameObject RoomTemple;
}
