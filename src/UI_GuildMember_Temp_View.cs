/*
 * Per-row template holding an icon, text labels and two buttons, each button with its own caption
 * label; it has no logic.
 */
using UnityEngine;

public class UI_GuildMember_Temp_View : MonoBehaviour
{
    public UITexture PlayerIcon;
    public UILabel PlayerName;
    public UILabel PlayerLv;
    public UILabel PlayerPost;
    public UILabel PlayerHonor;
    public UILabel PlayerLastLogin;
    public GameObject LeftBtn;
    public UILabel LeftBtnLabel;
    public GameObject RightBtn;
    public UILabel RightBtnLabel;

    public GameObject ShowInfoBtn;
}
