/*
 * Holds one texture reference named HitWarning; no logic.
 */
using UnityEngine;

public class UI_ChestMonsterEvent_View : MonoBehaviour
{
	public UITexture HitWarning;
}
