/*
 * Runs the patch and loading screen. Awake caches the view. OpenUI shows the panel with the
 * contact button hidden and wires that button to AppBridge's email sending. ClosedUI removes the
 * handler before the base class closes the panel. SetLoadingTips and SetProgress update the tip
 * text, the percentage label and the slider.
 */
using UnityEngine;

public class UI_Patch_Logic : BaseUIView
{

	private UI_Patch_View mPathView;
	private bool IsOutOfSeveice = false;
	protected override void Awake ()
	{
		base.Awake ();
		mPathView = this.gameObject.GetComponent<UI_Patch_View> ();
	}

	#region 重置
	public override void ClosedUI (float delayTime = 1f)
	{

		UIEventListener.Get (mPathView.ContactGMBtn).onClick = null;

		base.ClosedUI (delayTime);
	}
	#endregion

	#region 当发生错误或设备没联网的时候调用
	public void OpenUI ()
	{
		base.OpenUI ();
		mPathView.ContactGMBtn.SetActive (false);

		UIEventListener.Get (mPathView.ContactGMBtn).onClick = _OnContactGMBtnClickDelegate;
	}
	#endregion


	public void SetLoadingTips (string text)
	{
		mPathView.LoadingTips.text = text;
	}



	#region  联系作者
	private void _OnContactGMBtnClickDelegate (GameObject go)
	{
		AppBridge.Instance.SendEmail ();
	}
	#endregion


	public void SetProgress (long[] resSize)
	{
		if (resSize != null) {
			int m = 1024 * 1024;
			// resSize[0] is the amount done and resSize[1] the total. Example: 5242880 of 20971520
			// gives 0.25; the label gets the localized text with 25 plus "(5M/20M)", since 1024 ×
			// 1024 bytes count as one M.
			float tempv = (float)resSize [0] / resSize [1];
			mPathView.Slider.value = tempv;

			string healthTip = LTLocalization.Get (920880001, Mathf.RoundToInt (tempv * 100));
			healthTip += string.Format ("({0}M/{1}M)", (int)(resSize [0] / m), (int)(resSize [1] / m));
			mPathView.Label.text = healthTip;

		} else {
			// Without sizes, the label shows the same text with 1 as its argument and the slider
			// is hidden.
			mPathView.Label.text = LTLocalization.Get (920880001, 1);
			mPathView.Slider.gameObject.SetActive (false);
		}
	}
}
