/*
 * Shows a system tips panel with either a two-button or a one-button confirm dialog. OpenUI stores
 * a close listener, and Update fires it once when an idle countdown runs out. Showing a dialog
 * switches the state to Confirm, which stops that countdown.
 */
using UnityEngine;

public class UI_SystemTips_Logic : BaseUIView 
{
	private UI_SystemTips_View mView;

	private State mTipsState;

	private float mCurrentIdleTime;

	private float mNpcTipsBgWidth;

	private TypewriterEffect mTypeWriteEffect;

	private string mTipsContent;

	private UIEventListener.VoidDelegate mCloseTipsListener;

	private Vector3 mConfirmBtnPos;

	/// <summary>
	/// The listener is stored before the base open runs.
	/// </summary>
	public void OpenUI(UIEventListener.VoidDelegate tipsCloseDelegate)
	{
		mCloseTipsListener = tipsCloseDelegate;

		OpenUI();
	}

	/// <summary>
	/// The typewriter is stopped and removed, and both button handlers are cleared, so a later
	/// dialog starts without earlier delegates.
	/// </summary>
	public override void ClosedUI(float delay = 0)
	{
		gameObject.SetActive(false);
		base.ClosedUI(1.0f);

		mCloseTipsListener = null;
		if(mTypeWriteEffect != null)
		{	
			mTypeWriteEffect.StopAllCoroutines();
			Destroy(mTypeWriteEffect);
			mTypeWriteEffect = null; 
		}
		
		
		
		UIEventListener.Get(mView.ConfirmBtnListener).onClick = null;
		UIEventListener.Get(mView.CancelBtnListener).onClick = null;
		
		GUIBridge.Instance.SetMsgColliderState(false , 2f);;
	}

	protected override void Awake()
	{
		mView = (UI_SystemTips_View)gameObject.GetComponent<UI_SystemTips_View>();
		// This saved position is restored by the two-button dialog, because the one-button dialog
		// moves the confirm button.
		mConfirmBtnPos = mView.ConfirmBtnListener.transform.localPosition;

		mTipsState = State.Idle;
	}

	public void ShowConfirmTips(string content , string otherContent , UIEventListener.VoidDelegate confirmDelegate , UIEventListener.VoidDelegate cancelDelegate)
	{
		mTipsState = State.Confirm;
		
		mView.ConfirmDialog.SetActive(true);
		
		mView.ConfirmContent.text = content;
		mView.OtherConfirmContent.text = otherContent;

		mView.ConfirmBtnListener.transform.localPosition = mConfirmBtnPos;
		mView.CancelBtnListener.SetActive(true);
		
		UIEventListener.Get(mView.ConfirmBtnListener).onClick = confirmDelegate;
		UIEventListener.Get(mView.CancelBtnListener).onClick = cancelDelegate;
	}


	/// <summary>
	/// The confirm button is centred at x 0 and the cancel button is hidden.
	/// </summary>
	public void ShowConfirmTips(string content , UIEventListener.VoidDelegate confirmDelegate)
	{
		mTipsState = State.Confirm;
		
		mView.ConfirmDialog.SetActive(true);
		
		mView.ConfirmContent.text = content;
		
		UIEventListener.Get(mView.ConfirmBtnListener).onClick = confirmDelegate;

		Vector3 pos = mView.ConfirmBtnListener.transform.localPosition;
		pos.x = 0;
		mView.ConfirmBtnListener.transform.localPosition = pos;

		mView.CancelBtnListener.SetActive(false);
	}

	protected override void Update()
	{
		// The countdown runs only in Idle and only while mCurrentIdleTime is not negative.
		if(mTipsState == State.Idle && mCurrentIdleTime >= 0)
		{
			mCurrentIdleTime -= Time.deltaTime;
			
			if(mCurrentIdleTime < 0)
			{
				if(mCloseTipsListener != null)
				{
					mCloseTipsListener(null);
				}
				
				// Moving to Die ends the countdown, so the listener is called only once.
				mTipsState = State.Die;
			}
		}
	}

	private enum State
	{
		Idle,
		Scale,
		TypeWrite,
		Die,
		Confirm
	}
}
