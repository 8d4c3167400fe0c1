/*
 * Inspector references for a list, made of a grid and a scroll bar, and for one entry's icon and
 * labels; it contains no methods.
 */
using UnityEngine;

public class UI_GuildRanking_View : MonoBehaviour
{
    public GameObject Quit;

    public GameObject RankingBtn;

    public UILabel RankingNum;

    public UITexture GuildIcon;
    public UILabel GuildName;
    public UILabel GuildLv;
    public UILabel GuildHoner;
    public UILabel GuildMenber;

    public UIGrid GuildParent;
    public UIScrollBar GuildBar;
}
