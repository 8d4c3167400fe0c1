/*
 * Serialized references to the labels and GameObjects of one button entry; the class contains no
 * behaviour.
 */
using UnityEngine;

public class UI_GuildHall_ChampionBtn_View : MonoBehaviour
{
    public UILabel BtnName;
    public UILabel ApplyName;
	public GameObject CanApply;
	public GameObject Applied;
    public GameObject NextApply;
    public UILabel InCombatLabel;
	public GameObject GvGAward;
}
