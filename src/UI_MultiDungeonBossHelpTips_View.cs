/*
 * Holds the references for a yes/no dialog: title and text labels, plus yes and no objects, each
 * with its own label.
 */
using UnityEngine;


public class UI_MultiDungeonBossHelpTips_View : MonoBehaviour
{
	public UILabel mTitle ;

	public UILabel mText ;

	public GameObject mYes ;

	public UILabel mYesText ;

	public GameObject mNo ;

	public UILabel mNoText ;
}
