/*
 * Holds the crack and snow textures and the click button of a snowflake trap.
 */
using UnityEngine;

public class UI_TrapSnowflake_View : MonoBehaviour
{
    public UITexture CrackIcon;
    public GameObject ClickBtn;
    public UITexture SnowIcon;
}
