/*
 * Holds one game entry's icon, mask icon, title, description and count labels; no logic.
 */
using UnityEngine;

public class UI_BranchActivity_GameItem_View : MonoBehaviour
{
	public UITexture GameIcon;
	public UILabel Title;
	public UILabel Dsc;
	public UILabel ParterCount;
	public UITexture GameMaskIcon;
}
