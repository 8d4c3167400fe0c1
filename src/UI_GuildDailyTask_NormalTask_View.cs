/*
 * Holds one ordinary task item's button and caption, title, reward grid, description, count and
 * icon.
 */
using UnityEngine;

public class UI_GuildDailyTask_NormalTask_View : MonoBehaviour
{
    public GameObject Btn;
    public UILabel BtnLabel;
    public UILabel Title;
    public UIGrid RewardGrid;
    public UILabel Dsc;
    public UILabel Count;
    public UISprite Icon;
}
