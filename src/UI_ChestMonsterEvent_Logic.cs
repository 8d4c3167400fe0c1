/*
 * Keeps the view found by OpenUI and toggles its hit warning; the warning methods do nothing
 * before OpenUI runs. ClosedUI hides the object, then destroys it after delay seconds.
 */
using UnityEngine;


public class UI_ChestMonsterEvent_Logic : MonoBehaviour
{
	private UI_ChestMonsterEvent_View mView;

	/// <summary>
	/// 開啟UI
	/// </summary>
	public void OpenUI()
	{
		mView = gameObject.GetComponent<UI_ChestMonsterEvent_View>();
	}

	public void ClosedUI(float delay = 0f)
	{
		gameObject.SetActive(false);
		Destroy(gameObject,delay);
	}

	public void ShowHitWarning()
	{
		if (mView != null)
		{
			mView.HitWarning.gameObject.SetActive(true);
		}
	}

	public void HideHitWarning()
	{
		if (mView != null)
		{
			mView.HitWarning.gameObject.SetActive(false);
		}
	}
}
