/*
 * Holds the choice event widgets: buttons and panels, a progress slider, win and fail panels,
 * gold, experience and level display, a reward grid and blur. It has no logic.
 */
using UnityEngine;

public class UI_ChooseEvent_View : MonoBehaviour
{	
	public GameObject AnimPart;
	/// <summary>
	/// ChooseBtn and ChoosePanel are sized separately; nothing here pairs them by index.
	/// </summary>
	public GameObject[] ChooseBtn;
	public GameObject Collider;
	public GameObject QuitBtn;
	public GameObject WarriorTemple;
	public GameObject PlayerTemple;
	public UISlider ConversineProgress;
	public GameObject[] ChoosePanel;
	public GameObject ResultObj;
	public GameObject WinPanel;
	public GameObject FailPanel;
	public UILabel Goldnum;
	public UILabel AddExp;
	public GameObject AddSprite;
	public UISlider LvProgress;
	public UILabel LvLabel;
	public GameObject LvUpTex;
	public UIGrid RewardsParent;
	public UILabel Vigor;
	public GameObject ResultCollider;
	public Transform Blur;
}
