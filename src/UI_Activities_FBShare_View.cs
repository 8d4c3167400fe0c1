/*
 * Groups Inspector-assigned NGUI references for two panels, a normal one and a detail one, plus
 * the buttons around them. It has no logic, so every state change happens in other code.
 */
using UnityEngine;

public class UI_Activities_FBShare_View : MonoBehaviour {
	
	public GameObject[] StageBtn;
	
	public GameObject ShareBtn;
	public GameObject CheckDetailBtn;
	public GameObject ReturenNomalBtn;
	
	public GameObject NormalPanel;
	public GameObject DetailPanel;

	//nomal mode
	public UILabel Title_Rule;
	public GameObject Title_HeroStar;
	public GameObject Title_HeroNameTagContainer;
	public UI_HeroNameTag_Element Title_HeroNameTagElement;
	
	public GameObject Normal_SlecetStage;
	public Transform Normal_ModePage;
	public Transform Normal_HeroParent;
	public GameObject Normal_RotateHeroBtn;
	public UISprite Normal_ShareIcon;
	public UILabel Normal_ShareTitle;
	public UILabel Normal_ShareBtnLabel;
	
	// Detail mode
	public Transform Detail_HeroParent;
	public UILabel Physique;
	public UILabel Power;
	public UILabel Intelligence;
	public UILabel Technique;
	public UILabel Luck;
	public UILabel Agility;
	
	/// <summary>
	/// Nothing here keeps SkillCardTypeLabel and SkillCardParent the same length; code that pairs
	/// them by index relies on how the Inspector is set up.
	/// </summary>
	public UILabel[] SkillCardTypeLabel;
	public Transform[] SkillCardParent;
	
}
