/*
 * Drives the settings screen. OpenUI binds caller-supplied click delegates to the buttons and
 * loads the three volume sliders from LocalAppSetting. It also sets the quality, screen-lock and
 * push selectors from the current state without animation. Each slider change is applied when the
 * drag ends and is also reported to the server as a log record. The logout button opens a two-step
 * warning dialog whose second step can run the rebirth delegate stored at open; CloseUI clears
 * that delegate and several handlers.
 */
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using System.IO;

public class UI_Setting_Logic : BaseUIView {
	private UI_Setting_View mView;

	/// <summary>
	/// Kept from OpenUI until CloseUI so the second warning dialog of the logout flow can pass it
	/// on.
	/// </summary>
	private UIEventListener.VoidDelegate mRebirthDelegate;
	private bool mFacebookLoginState;

	public static string GameQualityEffect = "QualityLevel";
	public static string SleepSetting = "IsNeverSleep";

	public UI_Setting_Logic() : base( UI_Type.UI_Normal , UI_CacheType.UI_NotCache ){ }

	/// <summary>
	/// Each call fetches the view again and assigns every onClick, so reopening replaces earlier
	/// delegates rather than adding to them.
	/// </summary>
	public void OpenUI( bool showLogoutBtn, bool showContactGMBtn, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate rebirthDelegate, UIEventListener.VoidDelegate pictureBtnDelegate , UIEventListener.VoidDelegate lockScreenBtnDelegate, UIEventListener.VoidDelegate contactGMDelegate, UIEventListener.VoidDelegate legalTreatyDelegate, UIEventListener.VoidDelegate helpDelegate, UIEventListener.VoidDelegate pushBtnDelegate, UIEventListener.VoidDelegate setTokenDelegate ){
		mView = gameObject.GetComponent<UI_Setting_View>();

		mRebirthDelegate = rebirthDelegate;
		
		UIEventListener.Get( mView.QuitListener ).onClick = quitDelegate;
		UIEventListener.Get( mView.PictureBtnListener ).onClick = pictureBtnDelegate;
		UIEventListener.Get( mView.LockScreenBtnListener ).onClick = lockScreenBtnDelegate;
		UIEventListener.Get( mView.LegalTreatyListener ).onClick = legalTreatyDelegate;
		UIEventListener.Get( mView.HelpListener ).onClick = helpDelegate;
		UIEventListener.Get( mView.PushBtnListener ).onClick = pushBtnDelegate;
		// The logout button starts the local confirmation flow here and does not use a caller
		// delegate.
		UIEventListener.Get( mView.ExitLoginListener ).onClick = _OnDelAccountTips;
		// SetTokenListener may be absent from the view; both binding and unbinding are guarded.
		if (mView.SetTokenListener != null) {
			UIEventListener.Get(mView.SetTokenListener ).onClick = setTokenDelegate;
		}

		if( mView.Versions != null ){
			mView.Versions.text = LTLocalization.Get(920030011,Application.version);
		}

		mView.MusicVolumeSlider.value = LocalAppSetting.Instance.CurVolume;
		// onDragFinished fires when the user releases the slider, so the setting and its log
		// record are sent once per drag, not once per value step.
		mView.MusicVolumeSlider.onDragFinished = _OnMusicVolumeChanged;

		mView.SoundVolumeSlider.value = LocalAppSetting.Instance.CurSoundVolume;
		mView.SoundVolumeSlider.onDragFinished = _OnSoundVolumeChanged;

		mView.VoiceVolumeSlider.value = LocalAppSetting.Instance.CurVoiceVolume;
		mView.VoiceVolumeSlider.onDragFinished = _OnVoiceVolumeChanged;

		mView.ExitLoginListener.SetActive( true );

		InitFacebookButton();

		SetBtnLayout( showContactGMBtn, showLogoutBtn );

		// The quality level index is cast directly to ChargeType, so the enum order must match the
		// QualitySettings levels. An index with no matching case leaves the selector and label
		// unchanged.
		LocalAppSetting.ChargeType curChargeType = (LocalAppSetting.ChargeType)QualitySettings.GetQualityLevel();

		// Screen-lock state is read from the live Screen.sleepTimeout, not from a saved setting.
		bool isNeverSleep = Screen.sleepTimeout == SleepTimeout.NeverSleep;

		// A time of 0 snaps each selector into place instead of tweening, so the screen opens
		// already showing the current state.
		OnSelectCharge( curChargeType ,0f );
		OnSelectScreenLock( isNeverSleep ,0f );
		OnSelectPush( LocalAppSetting.Instance.IsOpenNotify ,0f );

		base.OpenUI();
	}

	/// <summary>
	/// Clears the stored rebirth delegate, then the quit, logout, picture and set-token handlers
	/// and the slider callbacks, before the base close.
	/// </summary>
	public void CloseUI( float delay = 0f ){
		mRebirthDelegate = null;
		UIEventListener.Get( mView.QuitListener ).onClick = null;
		UIEventListener.Get( mView.ExitLoginListener ).onClick = null;
		UIEventListener.Get( mView.PictureBtnListener ).onClick = null;
		if (mView.SetTokenListener != null) {
			UIEventListener.Get(mView.SetTokenListener).onClick = null;		
		}

		mView.SoundVolumeSlider.onDragFinished = null;
		mView.VoiceVolumeSlider.onDragFinished = null;
		mView.MusicVolumeSlider.onDragFinished = null;

		base.ClosedUI( delay );
	}

	private void _OnMusicVolumeChanged(){
		float volume = mView.MusicVolumeSlider.value;
		LocalAppSetting.Instance.ChangeBGMVolume( volume );
		// The new value is also sent to the server as a log record, one message per drag release.
		NetworkApp.Instance.SendMessage( ProtocolBridge.Instance.LogRecord( "ChangeMusicVolume" , volume.ToString() ) );
	}

	private void _OnSoundVolumeChanged(){
		float volume = mView.SoundVolumeSlider.value;
		LocalAppSetting.Instance.ChangeSoundVolume( volume );
		NetworkApp.Instance.SendMessage( ProtocolBridge.Instance.LogRecord( "ChangeSoundVolume" , volume.ToString() ) );
	}

	private void _OnVoiceVolumeChanged(){
		float volume = mView.VoiceVolumeSlider.value;
		LocalAppSetting.Instance.ChangeVoiceVolume( volume );
		NetworkApp.Instance.SendMessage( ProtocolBridge.Instance.LogRecord( "ChangeVoiceVolume" , volume.ToString() ) );
	}

	/// <summary>
	/// Each quality type maps to a fixed child of ChargeQuality (fantasy 0, fluency 1, standard 2).
	/// The selector moves to that child's world position, tweened over time seconds, or set
	/// directly when time is 0.
	/// </summary>
	public void OnSelectCharge( LocalAppSetting.ChargeType type , float time = 0.3f ) {
		switch( type ) {
		case LocalAppSetting.ChargeType.fantasy:
			mView.DisplaySettingWord.text = LTLocalization.Get(920030003);
			if( time != 0 ){
				iTween.MoveTo( mView.ChargeMove.gameObject, mView.ChargeQuality.GetChild(0).position, time );
			}else{
				mView.ChargeMove.transform.position = mView.ChargeQuality.GetChild(0).position;
			}
			break;
		case LocalAppSetting.ChargeType.fluency:
			mView.DisplaySettingWord.text = LTLocalization.Get(920030004);
			if( time != 0 ){
				iTween.MoveTo( mView.ChargeMove.gameObject, mView.ChargeQuality.GetChild(1).position, time );
			}else{
				mView.ChargeMove.transform.position = mView.ChargeQuality.GetChild(1).position;
			}
			break;
		case LocalAppSetting.ChargeType.standard:
			mView.DisplaySettingWord.text = LTLocalization.Get(920030005);
			if( time != 0 ){
				iTween.MoveTo( mView.ChargeMove.gameObject, mView.ChargeQuality.GetChild(2).position, time );
			}else{
				mView.ChargeMove.transform.position = mView.ChargeQuality.GetChild(2).position;
			}
			break;
		}
	}

	public void OnSelectScreenLock( bool isOn, float time = 0.3f ) {
		SetBtnLock( isOn, mView.LockScreenMove.gameObject, mView.LockScreenQuality, mView.LockScreenSettingWord , time );
	}

	public void OnSelectPush( bool isOn, float time = 0.3f ) {
		SetBtnLock( isOn, mView.PushMove.gameObject, mView.PushQuality, mView.PushSettingWord , time );
	}

	/// <summary>
	/// Shared by the screen-lock and push toggles: on maps to child 0 of bg and off to child 1, and
	/// the label shows one of two localized strings. Example: isOn false with time 0.3 tweens btn
	/// to child 1 over 0.3 s.
	/// </summary>
	private void SetBtnLock( bool isOn , GameObject btn , Transform bg , UILabel title , float time = 0.3f ) {
		if( time != 0 ){
			iTween.MoveTo( btn, bg.GetChild( isOn ? 0 : 1 ).position, time );
		}else{
			btn.transform.position = bg.GetChild( isOn ? 0 : 1 ).position;
		}
		title.text = isOn ? LTLocalization.Get(920030007) : LTLocalization.Get(920030008);
	}

	/// <summary>
	/// Re-runs the button sorter so the grid lays out again.
	/// </summary>
	public void SetBtnLayout( bool showContactGMBtn, bool showLogoutBtn ){
		mView.BtnSorter.Reposition();
	}

	private void InitFacebookButton(){
		mView.FacebookBtnListener.SetActive(false);
	}

	#region Facebook
	/// <summary>
	/// 查询Facebook登录状态
	/// </summary>
	/// <param name="text">OC返回数值 1：已登录，0：未登录</param>
	private void _SDK_QueryFacebookLoginState( string text ){
		LogListener.Log( "_SDK_QueryFacebookLoginState 被调用" );
		if( mFacebookLoginState ) {
			LogListener.Log("已经登录FB账号");
			mView.FacebookStateLabel.text = LTLocalization.Get(920030016);
		} else {
			LogListener.Log("没有登录FB账号");
			mView.FacebookStateLabel.text = LTLocalization.Get(920030015);
		}
	}

	/// <summary>
	/// 设置页面中FB点击时登录和登出的方法
	/// </summary>
	private void _OnFacebookButtonDelegate( GameObject btn ) {
		if ( mFacebookLoginState ) {
			mFacebookLoginState = false;
			mView.FacebookStateLabel.text = LTLocalization.Get(920030015);
		} else {
		}
	}

	/// <summary>
	/// 在OC中从SDol返回Facebook登录状态的回调
	/// </summary>
	/// <param name="text">OC返回数值 1：成功，0：失败</param>
	private void _SDK_LoginFacebook( string text ) {
		LogListener.Log("_SDK_LoginFacebook 被调用");

		if( mFacebookLoginState ) {
			LogListener.Log("登录FB成功");
			mView.FacebookStateLabel.text = LTLocalization.Get(920030016);
		}
		else {
			LogListener.Log("登录FB失败");
			mView.FacebookStateLabel.text = LTLocalization.Get(920030015);
			GUIBridge.Instance.ShowSystemTips( Vector3.zero, LTLocalization.Get(928310016) , null, false );
		}
	}

	/// <summary>
	/// 向服务器发送FB信息的回调
	/// </summary>
	private void S2C_OnFacebookLoginDelegate( BinaryReader ios ) {
		
	}
	#endregion

	/// <summary>
	/// The click log is sent even when mView is null; the dialog opens only when mView is set.
	/// </summary>
	public void _OnDelAccountTips( GameObject btn ){
		NetworkApp.Instance.SendMessage( ProtocolBridge.Instance.LogRecord( "ClickDeleteCount" , string.Empty ) );
		if( mView != null ){
			string title = LTLocalization.Get(920000018);
			string description = LTLocalization.Get(920000019);
			string textPrompt = string.Empty;
			string textConfirm = LTLocalization.Get( 920660024 );
			string textCancel = LTLocalization.Get( 920370107 );

			GUIBridge.Instance.ShowWarningTips( title , description , textPrompt, textConfirm, textCancel, _OnDelAccountAgainTips , GUIBridge.Instance._OnCloseWarningTipsDelegate );
		}
	}

	public void _OnDelAccountAgainTips( GameObject btn ){
		// The first dialog is closed before the second one opens, so the two do not stack.
		GUIBridge.Instance._OnCloseWarningTipsDelegate( null );
		if( mView != null ){
			string title = LTLocalization.Get(920000018);
			string description = LTLocalization.Get(920000020);
			string textPrompt = string.Empty;
			string textConfirm = LTLocalization.Get( 920370107 );
			string textCancel = LTLocalization.Get( 920660024 );

			// The textConfirm label here is the one passed as textCancel in the first dialog, and
			// the other way round. The handler pair changes from (second dialog, close) to (close,
			// mRebirthDelegate). By argument position, the label that opened this dialog now
			// triggers mRebirthDelegate, and the other label still closes.
			GUIBridge.Instance.ShowWarningTips( title , description , textPrompt, textConfirm, textCancel, GUIBridge.Instance._OnCloseWarningTipsDelegate , mRebirthDelegate );
		}
	}
}
