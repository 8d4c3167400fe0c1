using UnityEngine;

/// <summary>
/// Inspector references for the NPC system tip: the tip background, the left and right text
/// labels, and the right-hand NPC icon with its background.
/// </summary>
public class UI_SystemNPCTips_View : MonoBehaviour
{
    public UISprite NpcTips;
    public UILabel NPCTipsLeftLabel;
    public UILabel NPCTipsRightLabel;
    public GameObject RightTipsBg;
    public UISprite RightTipsNPCIcon;
}
