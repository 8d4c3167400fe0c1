/*
 * Collects inspector-assigned buttons, labels, textures, tip objects and two nested views for
 * other scripts to toggle and fill; no logic.
 */
using UnityEngine;

public class UI_GVGEvent_View : MonoBehaviour
{
    public GameObject NoDefenderBtn;
    public UILabel NoDefenderBtnLabel;
    public GameObject GuildTips;
    public UILabel GuildName;
    public UITexture GuildIcon;
    public UISprite GuildBg;
    public UI_GuildGVGCombat_FortState_View StrongPointTips;
    public UILabel MonsterTips;
    public UI_GuildGVGCombat_Monster_View MonsterTimeTips;
    public GameObject SleepTips;
    public UILabel SleepTime;
}
