/*
 * Holds the Inspector references for the guild combat tips panel: quit button, win and lose
 * titles, and count labels.
 */
using UnityEngine;

public class UI_GuildCombatTips_View : MonoBehaviour
{
    public GameObject Quit;
    public GameObject WinTitle;
    public GameObject LoseTitle;
    public UILabel WinNum;
    public UILabel WinAddNum;
    public UILabel GuildNum;
    public UILabel GuildAddNum;
    public UILabel ClickTips;
}
