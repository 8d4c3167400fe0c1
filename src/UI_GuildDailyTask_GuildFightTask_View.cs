/*
 * Holds a guild fight task item's button, title, reward grid, description, and a guild's flag,
 * name and leader.
 */
using UnityEngine;

public class UI_GuildDailyTask_GuildFightTask_View : MonoBehaviour
{
    public GameObject Btn;
    public UILabel Title;
    public UIGrid RewardGrid;
    public UILabel Dsc;
    public UITexture GuildFlag;
    public UILabel GuildName;
    public UILabel GuildLeader;
}
