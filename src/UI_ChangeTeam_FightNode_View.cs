/*
 * Holds the fight node team widgets: team grid, leader indicator, fight point label and confirm
 * button.
 */
using UnityEngine;

public class UI_ChangeTeam_FightNode_View : MonoBehaviour {

	public UIGrid fightTeamContainer;

	public UISprite leaderIndicatorSprite;

	public UILabel fightPointValueLabel;

	public GameObject confirmTeamButtonSprite;
}
