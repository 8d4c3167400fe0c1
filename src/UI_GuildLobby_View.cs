/*
 * Serialized widget references with no behaviour: labels, an icon texture, a UISlider whose value
 * runs from 0 to 1, and a UIGrid with a scroll bar for the listed entries.
 */
using UnityEngine;

public class UI_GuildLobby_View : MonoBehaviour
{
    public GameObject Quit;
    public UILabel GuildName;
    public GameObject ExitGuildBtn;
    public GameObject guildManagerBtn;
    public GameObject guildRankingBtn;

    public UITexture GuildIcon;
    public UILabel GuildLv;
    public UILabel GuildHonor;
    public UISlider HonorSlider;
    public UILabel GuildChairman;
    public UILabel GuildNotice;
    public UILabel MemberNum;
    public UIGrid MemberParent;
    public UIScrollBar MemberBar;
}
