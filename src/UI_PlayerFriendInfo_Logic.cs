/*
 * Fills one friend row or popup from a FriendBridge.FriendInfo and keeps its gift controls in
 * step. The view component is fetched in Awake, or in SetValue if Awake found none. SetValue must
 * run before RefreshBtnState, which returns early while the stored info is null. RefreshBtnState
 * derives CanGetGift and CanSetGift, which the friend list reads to enable its bulk gift buttons.
 * The button methods wire or toggle the view's Btn array, and those needing
 * UI_PlayerFriendInfo_View do nothing on other view types.
 */
using UnityEngine;
using System;

public class UI_PlayerFriendInfo_Logic : MonoBehaviour {
	
	UI_PlayerFriend_FriendList_View mView;
	FriendBridge.FriendInfo mInfo;
	FriendBridge.FriendInfo.GetGiftState mLastState;
	bool canGet = false;
	bool canSet = false;
	
	public bool CanGetGift{
		get{ return canGet; }
	}
	public bool CanSetGift{
		get{ return canSet; }
	}
	
	int havegift = 920660006;
	int cansend = 920920007;
	int alreadysend = 928310009;
	int bothdone = 920660007;
	string gift = "libao2";
	string arrow = "huzeng-icon";
	
	void Awake(){
		mView = this.gameObject.GetComponent<UI_PlayerFriend_FriendList_View>();
	}
	
	/// <summary>
	/// showMore true puts a localized caption and a colon before the level text; false shows the
	/// level text alone. Icon and guild flag textures load asynchronously, so they appear after
	/// this returns.
	/// </summary>
	public void SetValue(FriendBridge.FriendInfo friendinfo, bool showMore){
		if( mView == null ){
			mView = this.gameObject.GetComponent<UI_PlayerFriend_FriendList_View>();
			if( mView == null ){
				LogListener.LogError("GetComponent<UI_PlayerFriendInfo_View>()或GetComponent<UI_PlayerFriend_FriendList_View>()出错");
				return ;
			}
		}
		
		mInfo = friendinfo;
		mLastState = friendinfo.getGiftState;

		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, friendinfo.Icon, delegate(Texture tex) {
			mView.FriendIcon.mainTexture = tex;
		});

		mView.FriendName.text = friendinfo.Name;
		
		if( mView.FriendId != null ){
			mView.FriendId.text = "ID:"+friendinfo.Idx;
		}
		
		if( mView.FriendInfo != null ){
			mView.FriendInfo.text = friendinfo.Info;
		}
		
		string lvTime = LTLocalization.Get(920000007, friendinfo.Level);
		string lvInfo = LTLocalization.Get(920090005) +":"+ LTLocalization.Get(920000007, friendinfo.Level);
		if( mView.FriendBuild != null  ){
			mView.FriendBuild.text = showMore?lvInfo : lvTime;
		}

		SetTime(friendinfo.Time);
		if( mView.FriendGuidName != null ){
			string unionname = string.IsNullOrEmpty(friendinfo.GuildName) ? LTLocalization.Get(928010062)/*无帮会*/ : friendinfo.GuildName;
			mView.FriendGuidName.text = unionname;
		}
		if( mView.FriendGuidIcon != null ){
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, friendinfo.GuildIcon, delegate(Texture tex) {
				mView.FriendGuidIcon.mainTexture = tex;
			});
		}
	}
	
	/// <summary>
	/// Uses the span from TUtils.DiffTime between server time and the given time, in the coarsest
	/// unit. 5 days gives the days text with 5, and 20 days gives 20/7 = 2 weeks. Over two weeks
	/// (25 days gives 3) uses a separate text with the count fixed at 2. With no whole day, whole
	/// hours are used; under an hour a text with no count is shown.
	/// </summary>
	void SetTime(long time){
		if( mView.FriendLogTime == null ){
			return ;
		}

		TimeSpan span = TUtils.DiffTime(GameClient.ServerTime, time);
		if( span.Days > 0 ){
			if( span.Days/7 >= 1 ){
				int week = span.Days/7;
				if( week > 2 ){
					mView.FriendLogTime.text = LTLocalization.Get(920660012, 2 );
				}else{
					mView.FriendLogTime.text = LTLocalization.Get(920660011, week );//{1}周前
				}
			}else{
				mView.FriendLogTime.text = LTLocalization.Get(920660010, span.Days );//{1}天前
			}
		}else if( span.Hours > 0 ){
			mView.FriendLogTime.text = LTLocalization.Get(920660005, span.Hours );//{1}小时前
		}else{//920660036 刚刚
			mView.FriendLogTime.text = LTLocalization.Get(920660036);
		}
	}

	/// <summary>
	/// canSet is the negation of Info.IsSendGift, and SetSpritGrey gets its negation again, so the
	/// send part greys once a gift was sent. Only Canget sets canGet; None hides the gift sprite
	/// and AlreadyGet shows it greyed.
	/// </summary>
	public void RefreshBtnState(){
		if( Info == null || mView == null || mView.GiftSprit == null){
			return ;
		}
		
		canSet = !Info.IsSendGift;
		switch( Info.getGiftState ){
			case FriendBridge.FriendInfo.GetGiftState.None:
				mView.GiftSprit.SetSpritShow(false);
				mView.GiftSprit.SetSpritGrey(false, !canSet);
				canGet = false;
				break;
			case FriendBridge.FriendInfo.GetGiftState.Canget:
				mView.GiftSprit.SetSpritShow(true);
				mView.GiftSprit.SetSpritGrey(false, !canSet);
				canGet = true;
				break;
			case FriendBridge.FriendInfo.GetGiftState.AlreadyGet:
				mView.GiftSprit.SetSpritShow(true);
				mView.GiftSprit.SetSpritGrey(true, !canSet);
				canGet = false;
				break;
		}
		if( mLastState != Info.getGiftState ){
			mLastState = Info.getGiftState;
		}
	}
	
	/// <summary>
	/// A null delegate clears that button's click handler; buttons missing from Btn are skipped.
	/// </summary>
	public void SetClickDelegate(UIEventListener.VoidDelegate delegate1, UIEventListener.VoidDelegate delegate2){
		if( mView == null ){
			return ;
		}
		if( mView.Btn.Length>0 && mView.Btn[0] != null  ){
			UIEventListener.Get(mView.Btn[0]).onClick = delegate1;
		}
		if( mView.Btn.Length>1 && mView.Btn[1] != null ){
			UIEventListener.Get(mView.Btn[1]).onClick = delegate2;
		}
	}
	
	/// <summary>
	/// Overwrites Btn[1]'s click handler, so calling this after SetClickDelegate replaces whatever
	/// delegate2 put there.
	/// </summary>
	public void SetPressDelegate(UIEventListener.VoidDelegate pressdelegate){
		if( mView == null ){
			return ;
		}
		if( mView.Btn.Length>1 && mView.Btn[1] != null ){
			UIEventListener.Get(mView.Btn[1]).onClick = pressdelegate;
		}
		mView.GiftSprit.SetSpritDelegate();
	}
	
	public FriendBridge.FriendInfo Info{
		get{ return mInfo; }
	}
	public void SetBtnShow(int pos, bool isShow){
		mView.Btn[pos].SetActive(isShow);
	}
	
	public void SetBlackMask(bool isOpen){
		mView.Btn[1].SetActive(isOpen);
	}

	/// <summary>
	/// When adding a player, the ID row is hidden and the level row's parent moves up 10 units;
	/// otherwise it returns to the origin.
	/// </summary>
	public void SetAddPlayer(bool isAddPlayer){
		if( mView == null ){
			return ;
		}
		SetBtnType(isAddPlayer);
		mView.FriendId.transform.parent.gameObject.SetActive(!isAddPlayer);
		mView.FriendBuild.transform.parent.localPosition = isAddPlayer ? Vector3.up*10 : Vector3.zero;
	}

	/// <summary>
	/// The add and non-add choices swap both the sprite name and the label text id.
	/// </summary>
	public void SetBtnType(bool isAddFriend){
		if( mView is UI_PlayerFriendInfo_View ){
			UI_PlayerFriendInfo_View view = mView as UI_PlayerFriendInfo_View;
			if( view.btnSprite == null || view.btnLabel == null ){
				return ;
			}
			view.btnSprite.spriteName = isAddFriend ? "anniu6" : "anniu5";
			int id = isAddFriend ? 920660018 : 920660015;
			view.btnLabel.text = LTLocalization.Get(id);
		}
	}
	
	public void SetBtnLabel(string label){
		if( mView is UI_PlayerFriendInfo_View ){
			UI_PlayerFriendInfo_View view = mView as UI_PlayerFriendInfo_View;
			if( view.btnSprite == null || view.btnLabel == null ){
				return ;
			}
			view.btnLabel.text = label;
		}
	}
	
	/// <summary>
	/// Btn[1] is activated before any other check, so it shows even when btnSprite or btnLabel is
	/// missing. The BoxCollider is toggled along with the colour, so a disabled button also stops
	/// taking clicks.
	/// </summary>
	public void SetBtnActive(bool isActive){
		if( mView is UI_PlayerFriendInfo_View ){
			mView.Btn[1].SetActive(true);
			UI_PlayerFriendInfo_View view = mView as UI_PlayerFriendInfo_View;
			if( view.btnSprite == null || view.btnLabel == null ){
				return ;
			}
			if( isActive ){
				GUIBridge.ActiveBtn(view.btnSprite.gameObject, false, Color.white);
			}else{
				GUIBridge.DeactiveBtn(view.btnSprite.gameObject, false, Color.gray);
			}
			BoxCollider collider = view.btnSprite.GetComponent<BoxCollider>();
			if( collider != null ){
				collider.enabled = isActive;
			}
		}
	}
	
	public void ShowPlayer(bool isShow){
		if(mView != null && mView.FriendIcon != null){
			mView.FriendIcon.enabled = isShow;
		}
	}
}
