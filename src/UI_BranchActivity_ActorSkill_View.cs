/*
 * Holds one skill slot: hero info, skill icon and text, lock and active markers, requirement icons
 * and labels, and a tips popup with its close button; no logic.
 */
using UnityEngine;

public class UI_BranchActivity_ActorSkill_View : MonoBehaviour
{
	public UI_Hero_Element HeroInfo;
	public UITexture ActorSkillIcon;
	public UILabel ActorSkillName;
	public UILabel ActorSkillDesc;
	
	public UISprite ActivedIcon;
	public UISprite LockIcon;
	public UISprite RequestProfIcon;
	public UILabel RequestProfInfo;
	public UISprite RequestAttriIcon;
	public UILabel RequestAttriInfo;
	public UILabel SetLogisticsTips;
	
	public GameObject SkillTips;
	public UILabel TipsSkillName;
	public UITexture TipsSkillIcon;
	public UILabel TipsSkillContent;
	public GameObject TipsSkillCloseBtn;
}
