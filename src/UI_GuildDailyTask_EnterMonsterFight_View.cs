/*
 * Holds the monster fight entry screen's buttons, round and description labels, the enemy's name,
 * icon and fight point, and the player's side.
 */
using UnityEngine;

public class UI_GuildDailyTask_EnterMonsterFight_View : MonoBehaviour
{
    public GameObject EnterFightBtn;
    public GameObject ChooseTeamBtn;
    public UILabel FightRound;
    public UILabel EnenmyName;
    public UILabel FightDsc;
    public UILabel EnenmyFightPoint;
    public UITexture EnenmyIcon;
    public UILabel MyFightPoint;
    public Transform HeroParent;
}
