/*
 * Holds the unlock skill card tip widgets: blur, title, info labels, background and hero portrait.
 */
using UnityEngine;

public class UI_UnlockSkillCardTips_View : MonoBehaviour
{

    public GameObject Blur;

    public UILabel Title;

    public UILabel TipsInfo;

    public UILabel UnlockInfo;

    public GameObject TipsBg;

    public UITexture HeroPortrait;
}
