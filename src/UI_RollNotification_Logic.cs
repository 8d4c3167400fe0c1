/*
 * Runs a scrolling marquee of text notifications. AddNotification clones a template label, places
 * it after the last queued one, and records where it must stop and when it may start moving.
 * Update then slides the labels toward their end positions and destroys each one on arrival. When
 * the list is empty the view closes itself. Pause and RecoverPlay hide or show the display node
 * and freeze or resume movement without changing the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RollNotification_Logic : BaseUIView {
	/// <summary>
	/// EndPos is in the parent's local space. Delay is an absolute time in milliseconds on the
	/// TUtils.CurrentTimeMillis clock, and the label does not move before it.
	/// </summary>
	public struct NotificationInfo{
		public UILabel Notification;
		public Vector3 EndPos;
		public long Delay;
	}

	private UI_RollNotification_View mView;
	private List< NotificationInfo > mNotificationList;
	private bool mPause;

	public UI_RollNotification_Logic() : base( UI_Type.UI_CanNotBeCovered , UI_CacheType.UI_Cache ){}

	protected override void Awake(){
		mPause = false;
		mNotificationList = new List< NotificationInfo >();
		base.Awake();
	}

	protected override void Update(){
		if( mView == null || mPause ){
			return;
		}

		if( mNotificationList.Count > 0 ){
			Vector3 curPos = Vector3.zero;
			Vector3 endPos = Vector3.zero;
			for( int i = 0; i < mNotificationList.Count; i++ ) {
				curPos = mNotificationList[i].Notification.transform.localPosition;
				endPos = mNotificationList[i].EndPos;

				// A label whose delay has not passed ends processing for this frame, so later
				// labels wait too, even if their own delay is over.
				if( TUtils.CurrentTimeMillis <= mNotificationList[i].Delay ){
					return;
				}
				
				// MoveSpeed is applied as a fixed distance per frame, not scaled by frame time.
				mNotificationList[i].Notification.transform.localPosition = Vector3.MoveTowards( curPos, endPos, mView.MoveSpeed );

				curPos = mNotificationList[i].Notification.transform.localPosition;
				if( Vector3.Distance( curPos, endPos ) < 0.001f ){
					Destroy( mNotificationList[i].Notification.gameObject );

					// At most one label is removed per frame, and returning right after the
					// removal stops the loop from indexing into the shifted list.
					mNotificationList.Remove( mNotificationList[i] );
					return;
				}
			}
		}else{
			// With mView set and not paused, an empty list closes the UI on the next Update.
			ClosedUI( 0f );
		}

		base.Update();
	}

	public void OpenUI(){
		mView = gameObject.GetComponent<UI_RollNotification_View>();
		base.OpenUI();
	}

	public override void ClosedUI ( float delay = 0f ){
		gameObject.SetActive(false);
		base.ClosedUI ( delay );
	}

	/// <summary>
	/// delay is in seconds; it is converted to milliseconds and added to the current time.
	/// </summary>
	public void AddNotification( string newNotification , int delay ) {
		if( mView == null ){
			mView = gameObject.GetComponent<UI_RollNotification_View>();
			if( mView == null ){
				return;
			}
		}

		NotificationInfo mInfo = new NotificationInfo();
		mInfo.Notification = Instantiate( mView.NotificationTemple ) as UILabel;
		mInfo.Notification.gameObject.SetActive(true);
		mInfo.Notification.transform.parent = mView.NotificationTemple.transform.parent;
		mInfo.Notification.transform.localScale = Vector3.one;
		mInfo.Notification.text = newNotification;
		mInfo.Notification.MakePixelPerfect();
		// If the tail marker has moved more than Distance to the left of CreatePos, the label
		// starts at CreatePos; otherwise it is placed Distance to the right of the tail. Example:
		// CreatePos.x 600 and Distance 100: a tail at 450 is below 500, so the label starts at
		// 600; a tail at 550 places it at 650.
		if( mView.InfoTail.transform.localPosition.x < (mView.CreatePos.x - mView.Distance ) ){
			mInfo.Notification.transform.localPosition = mView.CreatePos;
		}else{
			mInfo.Notification.transform.localPosition = mView.InfoTail.transform.localPosition + mView.Distance * Vector3.right;
		}
		// InfoTail.SetAnchor is given the new label and its width, and the next AddNotification
		// reads InfoTail's position as the end of the queue.
		mView.InfoTail.SetAnchor( mInfo.Notification.gameObject , mInfo.Notification.width );

		// EndPos.x is -CreatePos.x minus the tail's offset from the label's start. With
		// CreatePos.x 600 and offset 300, the label stops at -900.
		var offset = mView.InfoTail.transform.localPosition.x - mInfo.Notification.transform.localPosition.x;
		mInfo.EndPos = ( -mView.CreatePos.x - offset ) * Vector3.right; 

		mInfo.Delay = delay * 1000L + TUtils.CurrentTimeMillis;

		mNotificationList.Add(mInfo);
	}

	public void Pause(){
		mView.DisplayNode.SetActive( false );
		mPause = true;
	}

	public void RecoverPlay(){
		mView.DisplayNode.SetActive( true );
		mPause = false;
	}
}
