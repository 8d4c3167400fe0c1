/*
 * Draws one gift-bag marker. An inactive bag shows the needed count on an empty frame with a
 * 2-wide icon. An activated bag shows the bag icon, 38 wide, on the bottom frame. ReciveState
 * records whether the bag was received. Receiving plays a star effect, destroyed after three
 * seconds, and disables the icon's collider.
 */
using UnityEngine;

public class UI_ChapterExplore_GiftBag : MonoBehaviour {

	public UISprite Icon;
	public UILabel Num;
	public UISprite Frame;
	public static string GiftBagIcon = "libao1";
	public int[,] RewardsInfo;
	public bool ReciveState = false;


	private string mGiftBagEmptyFrame = "ditujindu4";
	private string mGiftBagBottomFrame = "ditujindu5";
	
	public void InitGiftBag(int needNum,bool acitved)
	{
		Icon.spriteName = (acitved == false ? string.Empty : GiftBagIcon);
		Frame.spriteName = (acitved == false ? mGiftBagEmptyFrame : mGiftBagBottomFrame);
        Num.text = (acitved == false ? needNum.ToString() : string.Empty);
		Icon.MakePixelPerfect();
		// MakePixelPerfect sets the sprite's native size first, and this line then overrides only
		// the width.
		Icon.width = acitved == false ? 2 : 38;
		Collider col = Icon.GetComponent<Collider>();
		col.enabled = false;
		ReciveState = acitved;
	}
	
	public void ActiveGiftBag()
	{
		Icon.spriteName = GiftBagIcon;
		Frame.spriteName = mGiftBagBottomFrame;
		Num.text = string.Empty;
		Icon.MakePixelPerfect();
		Icon.width = 38;
	}
	
	public void RecieveGiftBag()
	{
		ReciveState = true;
		GameObject RecieveEffect = GUIBridge.Instance.CreatEffect("Fx_ui_star",Icon.transform.position,Quaternion.identity,Icon.transform);
		if(RecieveEffect != null)
		{
			Destroy(RecieveEffect,3f);
			RecieveEffect = null;
		}
		Collider col = Icon.GetComponent<Collider>();
		col.enabled = false;
	}
}
