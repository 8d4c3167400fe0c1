/*
 * Shows a sign-in chest in one of three states by setting its sprite color, tween, glow, click
 * collider and award marker.
 */
using UnityEngine;
using Device;

public class UI_DailySignin_ChestBox_View : MonoBehaviour 
{

	public enum BoxState
	{
		Signed,
		CanSign,
		NotSign,
	}

	public UITweener BoxTweener;
	
	public UISprite BoxLight;

	public UILabel BoxName;
	
	public GameObject BoxAward;

	/// <summary>
	/// 设置宝箱状态
	/// </summary>
	/// <param name="boxState"></param>
	public void SetBoxState(BoxState boxState)
	{
		// The sprite and collider sit on the tweener's object. Both the tween and the collider
		// start disabled, and only the CanSign case turns them back on, so only a signable chest
		// animates and takes clicks.
		var boxSprite = BoxTweener.transform.GetComponent<UISprite>();
		BoxTweener.enabled = false;

		var boxCollider = BoxTweener.transform.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.enabled = false;
		}

		// When that object has no sprite, none of the state changes below run.
		if (boxSprite != null)
		{
			switch (boxState)
			{
				case BoxState.Signed:
					boxSprite.color = Color.black;
					BoxLight.gameObject.SetActive(false);
					if (BoxAward != null)
					{
						BoxAward.gameObject.SetActive(false);
					}
					break;
				case BoxState.CanSign:
					boxSprite.color = Color.white;
					BoxTweener.enabled = true;
					BoxLight.gameObject.SetActive(true);
					if (boxCollider != null)
					{
						boxCollider.enabled = true;
					}

					if (BoxAward != null)
					{
						BoxAward.gameObject.SetActive(true);
					}
					break;
				case BoxState.NotSign:
					boxSprite.color = Color.white;
					BoxLight.gameObject.SetActive(false);

					if (BoxAward != null)
					{
						BoxAward.gameObject.SetActive(true);
					}
					break;
			}
		}
	}
}
