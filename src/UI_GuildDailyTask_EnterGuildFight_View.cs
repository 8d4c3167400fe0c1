/*
 * Holds the guild fight entry screen's buttons, a guild's name, leader and flag, both fight points
 * and both hero parents.
 */
using UnityEngine;

public class UI_GuildDailyTask_EnterGuildFight_View : MonoBehaviour
{
    public GameObject EnterFightBtn;
    public GameObject ChooseTeamBtn;
    public UILabel GuildName;
    public UILabel GuildLeader;
    public UITexture GuildFlag;
    public UILabel EnenmyFightPoint;
    public UILabel MyFightPoint;
    public Transform EnemyHeroParent;
    public Transform MyHeroParent;
}
