/*
 * Links this screen's two tab views and two panel views with shared widgets such as the tag grid,
 * bag and blur; it has no logic.
 */
using UnityEngine;

public class UI_Activities_View : MonoBehaviour {
	public GameObject QuitBtn;
	public UI_Activities_Tag_View DailySignTag;
	public UI_Activities_Tag_View FBShareTag;
	
	public UIGrid TagListParent;
	public UISprite TagBg;
	
	public GameObject AnimPart;
	
	public UI_Activities_Daily_View DailySignManager;
	public UI_Activities_FBShare_View FBShareView;
	
	public GameObject Bag;
	
	public Transform Blur;
}
