/*
 * Switches one hero icon and its background between a bright centre look and a dimmed off-centre
 * look. Depth moves by one on each call, so centre and off-centre calls must alternate for it to
 * return to where it started.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Services;

public class LotteryHeroElement_View : MonoBehaviour {
	
	public int dataIndex = -1;
	public UITexture Icon;
	public UISprite LotteryBg;
	
	[HideInInspector]
	public Hero.Rarity mRarity;
	[HideInInspector]
	public string mName;
	[HideInInspector]
	public string mDispTitle;
	[HideInInspector]
	public Hero.Profession mHeroType;
	[HideInInspector]
	public int heroIdx;
	
	private int bigWidth = 400;
	private int smallWidth = 480;
	
	private Vector3 bigIconPosition = new Vector3(-30, 24, 0);
	private Vector3 smallIconPosition = new Vector3(-17, 0, 0);
		
	private Vector4 size = new Vector4(0, 0, 120, 400);
	
	public void ChangePanelClipping(bool isCenter)
	{
		if(isCenter && Icon!=null && LotteryBg!=null)
		{
			Icon.depth+=1;
			Icon.transform.localScale = new Vector3(0.85f,0.85f,0);
			Icon.type = UIBasicSprite.Type.Simple;
			// Scale and width work together: 400 × 0.85 = 340 here, against 480 × 0.7 = 336
			// off-centre, so the drawn width stays nearly the same while the scale changes.
			Icon.width = bigWidth;
			Icon.transform.localPosition = bigIconPosition;
			Icon.alpha = 1.0f;
            LotteryBg.alpha = 1.0f;
		}
		else
		{
			Icon.depth-=1;
			Icon.transform.localScale = new Vector3(0.7f,0.7f,0);
			Icon.type = UIBasicSprite.Type.Advanced;
			Icon.width = smallWidth;
			Icon.transform.localPosition = smallIconPosition;
			// 100/255 ≈ 0.39 and 80/255 ≈ 0.31, so the off-centre icon stays a little more opaque
			// than its background.
			Icon.alpha = 100/255.0f;
            LotteryBg.alpha = 80 / 255.0f;
		}
	}
}
