/*
 * Shows a ready-check countdown toward an absolute end time on the server clock. OpenUI resets the
 * view to the not-ready state, hooks up the ready button and calls StartCountDown. Update then
 * refreshes the label every frame until the end time passes, and after that it hides the object.
 * ChangeReadyState and MyOwnStartReady switch the view to the self-ready and all-ready states.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;

public class UI_Countdown_Logic : BaseUIView
{
	private UI_Countdown_view mCountdown;
	private bool mCounting = false;
	private long mTotalTime = 0;
	private long mEndTime = 0;
	private float sliderEndTime;

	private void Update()
	{
		if (mCounting)
		{
			// This is the remaining time. The label shows it divided by 1000 with integer
			// division, so 2500 shows "2".
			long _time = mEndTime - GameClient.ServerTime;

			if (_time >= 0)
			{
				mCountdown.ReadyTime.text = _time / 1000 + "";
			}
			else
			{
				// Once the end time has passed, the countdown stops and the whole object is
				// hidden.
				mCounting = false;
				this.gameObject.SetActive(false);
			}
		}
	}

	public void OpenUI(long time, UIEventListener.VoidDelegate readyDelegate )
	{
		this.mCountdown = base.GetComponent<UI_Countdown_view>();
		this.mCountdown.gameObject.SetActive(true);
		this.mCountdown.Readying.SetActive(true);
		this.mCountdown.Already.SetActive(false);
		this.mCountdown.ReadyBtnListener.gameObject.SetActive(true);
		this.mCountdown.mAllReady.gameObject.SetActive(false);

		UIEventListener.Get(this.mCountdown.ReadyBtnListener.gameObject).onClick = readyDelegate;

		StartCountDown(time);
		base.OpenUI();
	}

	public override void ClosedUI(float delay=0)
	{
		gameObject.SetActive(false);
		UIEventListener.Get(mCountdown.ReadyBtnListener.gameObject).onClick = null;
		// The base close is given a delay of 1 instead of the default 0.
		base.ClosedUI(1);
	}

    public void StartCountDown(long time) {
        // If time is not positive, or the end time has already been reached, mCounting stays as it
        // was and no new countdown starts.
        if (time > 0) {
            mEndTime = time;
            mTotalTime = mEndTime - GameClient.ServerTime;
            if (mTotalTime <= 0) {
                return;
            }
            mCounting = true;
            mCountdown.ReadyTime.text = mTotalTime / 1000 + "";
        }
    }
	/// <summary>
	/// 改变自己的状态为已准备
	/// </summary>
	public void ChangeReadyState()
	{
		if (mCountdown.Already != null)
		{
			mCountdown.Readying.SetActive(false);
			mCountdown.Already.SetActive(true);
		}
	}
	/// <summary>
	/// 改变全部队员都已准备时的提示
	/// </summary>
	public void MyOwnStartReady()
	{
		if (mCountdown.mAllReady != null)
		{
			mCountdown.ReadyBtnListener.gameObject.SetActive(false);
			mCountdown.mAllReady.gameObject.SetActive(true);

		}
		mCountdown.buttonSliderForeground.gameObject.SetActive(true);
	}
}
