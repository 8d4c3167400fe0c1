/*
 * Holds one mode's cost, state and cooldown labels, ticket icon and texture; no logic.
 */
using UnityEngine;

public class UI_BranchActivity_GameMode_View : MonoBehaviour
{
	public UILabel Cost;
	public UILabel ChallengeState;
	public UILabel CDTime;
	public UISprite TicketIcon;
	
	public UITexture ModeTex;
}
