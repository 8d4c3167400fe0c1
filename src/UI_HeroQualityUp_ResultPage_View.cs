/*
 * Holds the inspector-assigned objects that the result page logic reads, including the stars
 * indexed by quality, the model parent and the before and after stat labels.
 */
using UnityEngine;

public class UI_HeroQualityUp_ResultPage_View : MonoBehaviour {

	public GameObject successContainer;
	public GameObject failContainer;
	public GameObject heroNameTagContainer;
	public GameObject[] stars;
	public Transform ModelParent;
	public HeroValueInfo before;
	public HeroValueInfo after;
	public UILabel[] infoSizes;
	public UI_PassiveElement_Logic unlockInfo;
	
	public GameObject detail;
	public GameObject background;
	public GameObject backLabel;
	
	/// <summary>
	/// Serializable so each label group can be set in the inspector.
	/// </summary>
	[System.Serializable]
	public class HeroValueInfo{
		public UILabel zhandouli;
		public UILabel PhysicsAtk;
		public UILabel PhysicsDef;
		public UILabel MagicAtk;
		public UILabel MagicDef;
		public UILabel HP;
	}
}
