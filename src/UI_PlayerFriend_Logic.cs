/*
 * Drives the friends panel: tabs for the friend list, applications and player search, plus detail,
 * delete-confirm and gift-result popups. OpenUI must run first, since it caches the view, wires
 * the caller's delegates and hides the gift result. Each row is a cloned template carrying a
 * UI_PlayerFriendInfo_Logic and named after the friend's Idx, which is how rows are found and
 * removed. canGet and canSet gather the rows' gift flags to enable the receive-all and send-all
 * buttons, and Update hides the gift result after mStateOver seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PlayerFriend_Logic : BaseUIView {
	
	UI_PlayerFriend_View mView;
	UI_PlayerFriendInfo_Logic mFriendDetail;
	/// <summary>
	/// Member order matters: SwichTag compares the numeric value with each tab's index in
	/// mView.Tag.
	/// </summary>
	public enum PanelType{
		FriendList,	//0
		ApplyList,	//1
		SearchInfo,
	}
	UIEventListener.VoidDelegate mDelateFriend;
	
	UIGrid ActiveGrid;
	UI_PlayerFriendInfo_Logic Pressfriendview;
	
	bool canSet = false;
	bool canGet = false;

	/// <summary>
	/// Tweeners on the gift result object, filled by InitGiftState; stays null if it has none.
	/// </summary>
	List<UITweener> TweenerList;
	bool mIsShowGiftState = false;
	float mTimeTemp = 0f;
	float mStateOver = 3f;//收发赠送信息显示时间
	/// <summary>
	/// While the gift result shows, mTimeTemp grows by frame time; once it reaches mStateOver (3
	/// seconds) the tweens play in reverse and the timer resets.
	/// </summary>
	protected override void Update ()
	{
		if(mIsShowGiftState){
			if(mTimeTemp < mStateOver){
				mTimeTemp += Time.deltaTime;
			}else{
				PlayGiftTween(false);
				mIsShowGiftState = false;
				mTimeTemp = 0;
			}
		}
	}
	
	/// <summary>
	/// If the prefab lacks UI_PlayerFriend_View, closeDelegate is invoked with null and nothing is
	/// wired.
	/// </summary>
	public void OpenUI(UIEventListener.VoidDelegate openFriendList, UIEventListener.VoidDelegate openAppllyList, UIEventListener.VoidDelegate openSearch, UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate getAllGift, UIEventListener.VoidDelegate sendAllGift, UIEventListener.VoidDelegate refuseAllApplication, UIEventListener.VoidDelegate searchFriend){
		base.OpenUI();
		
		mView = base.GetComponent<UI_PlayerFriend_View>();
		if( mView == null ){
			closeDelegate(null);
			LogListener.LogError(" GetComponent<UI_PlayerFriend_View>()失败，检查prefab!");
			return;
		}
		
		UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
		UIEventListener.Get(mView.Tag[0]).onClick = openFriendList;
		UIEventListener.Get(mView.Tag[1]).onClick = openAppllyList;
		UIEventListener.Get(mView.Tag[2]).onClick = openSearch;
		UIEventListener.Get(mView.F_ReciveALL).onClick = getAllGift; 
		UIEventListener.Get(mView.F_SendALL).onClick = sendAllGift; 
		UIEventListener.Get(mView.A_RefuseAll).onClick = refuseAllApplication; 
		UIEventListener.Get(mView.SearchBtn).onClick = searchFriend; 
		UIEventListener.Get(mView.MaxFriendBg).onClick = _OnHideMaxFriendTips;
		
		ActiveGrid = mView.FriendParent;
		
		if( mView.S_PlayerID != null ){
			mView.S_PlayerID.text = PlayerPrefsBridge.Instance.PlayerIdx+"";
		}
		SetTagValue();
		InitGiftState();
	}
	
	/// <summary>
	/// Both label arrays are indexed up to FriendListLable's length, so AddFriendLable needs at
	/// least as many entries. The empty hints follow the stored counts, not the rows present.
	/// </summary>
	public void SetTagValue(){
		int frindaccount = PlayerPrefsBridge.Instance.FriendCount;
		int maxfind = GameSetting.Instance.MaxFriendAmount;
		int requestcount = PlayerPrefsBridge.Instance.RequestCount;
		int maxrequest = GameSetting.Instance.MaxFriendApplyAmount;
		
		for( int i = 0; i< mView.FriendListLable.Length; i++ ){
			mView.FriendListLable[i].text = frindaccount+"/"+maxfind;
			mView.AddFriendLable[i].text = requestcount+"/"+maxrequest;
		}
		
		if( mView.NoApply != null  ){
			mView.NoApply.SetActive(requestcount <= 0);
		}
		if( mView.NoFriend != null  ){
			mView.NoFriend.SetActive(frindaccount <= 0);
		}
		
		SetBtnState(mView.A_RefuseAll, requestcount>0);
	}
	
	/// <summary>
	/// Tabs without UI_TitleTab_View are skipped, so their panels are not switched. Only the friend
	/// list re-evaluates the bulk gift buttons; search sets ActiveGrid to null and leaves DragBg on
	/// its previous scroll view.
	/// </summary>
	public void SwichTag(PanelType type){
		if( mView == null ){
			return;
		}
		for( int i = 0; i < mView.Tag.Length; i++ ){
			UI_TitleTab_View tag = mView.Tag[i].GetComponent<UI_TitleTab_View>();
			if( tag != null ){
				if( (int)type == i ){
					tag.SetSelectedState();
					mView.FriendPanel.SetActive(type == PanelType.FriendList);
					mView.ApplyPanel.SetActive(type == PanelType.ApplyList);
					mView.SearchPanel.SetActive(type == PanelType.SearchInfo);
					
					if( type == PanelType.FriendList ){
						mView.DragBg.scrollView = mView.FriendScrollView;
						ActiveGrid = mView.FriendParent;
						mView.FriendScrollView.ResetPosition();
						RefreshAllBtnState();
					}else if( type == PanelType.ApplyList ){
						mView.DragBg.scrollView = mView.ApplyScrollView;
						ActiveGrid = mView.ApplyParent;
						mView.ApplyScrollView.ResetPosition();
					}else{
						ActiveGrid = null;
					}
				}else{
					tag.SetUnselectedState();
				}
			}
		}
	}

	/// <summary>
	/// canGet and canSet are only set to true here, never cleared, so a flag raised by any row
	/// stays up; RefreshAllBtnState resets both. Each row's Btn[1] ends up opening the detail
	/// popup, because SetPressDelegate replaces the null passed to SetClickDelegate.
	/// </summary>
	public void SetFriendListValue(List<FriendBridge.FriendInfo> friends, UIEventListener.VoidDelegate onclickbtn, UIEventListener.VoidDelegate ondelateFriend){
		if( mView == null || friends == null){
			return ;
		}
		mDelateFriend = ondelateFriend;

		for( int i = 0; i < friends.Count; i++ ){
			UI_PlayerFriendInfo_Logic friendview = AddFriend(friends[i], mView.FriendParent, mView.FriendTemp);
			if( friendview != null ){
				friendview.SetClickDelegate(onclickbtn, null);
				friendview.SetPressDelegate( new UIEventListener.VoidDelegate(_OnShowFriendDetail));
				friendview.RefreshBtnState();
				
				if( friendview.CanGetGift ){
					canGet = friendview.CanGetGift;
				}
				if( friendview.CanSetGift ){
					canSet = friendview.CanSetGift;
				}
			}
		}
		
		SetBtnState(mView.F_ReciveALL, canGet);
		SetBtnState(mView.F_SendALL, canSet);
	}

	/// <summary>
	/// Unlike SetFriendListValue, this leaves the bulk gift buttons as they are and refreshes only
	/// the counters.
	/// </summary>
	public void AddFriendList(FriendBridge.FriendInfo friend, UIEventListener.VoidDelegate onclickbtn){
		UI_PlayerFriendInfo_Logic friendview = AddFriend(friend, mView.FriendParent, mView.FriendTemp);
		if( friendview != null ){
			friendview.SetClickDelegate(onclickbtn, null);
			friendview.SetPressDelegate( new UIEventListener.VoidDelegate(_OnShowFriendDetail));
			friendview.RefreshBtnState();
		}
		SetTagValue();//刷新数量显示
	}
	
	/// <summary>
	/// Counters refresh only when a row with that Idx was found.
	/// </summary>
	public void RemoveFriendList(int friendidx){
		if( RemoveFriend(friendidx, mView.FriendParent) ){
			SetTagValue();//刷新数量显示
		}
	}

	public void SetApplyListValue(List<FriendBridge.FriendInfo> friends,  UIEventListener.VoidDelegate approve, UIEventListener.VoidDelegate refuse){
		if( mView == null || friends == null){
			return ;
		}
		for( int i = 0; i < friends.Count; i++ ){
			UI_PlayerFriendInfo_Logic friendview = AddFriend(friends[i], mView.ApplyParent, mView.ApplyTemp);
			if( friendview != null ){
				friendview.SetClickDelegate(approve, refuse);
			}
		}
		
		if( mView.NoApply != null ){
			mView.NoApply.SetActive(friends.Count <= 0);
		}
		
		SetBtnState(mView.A_RefuseAll, friends.Count>0);
	}
	
	/// <summary>
	/// The collider is switched along with the tint, so a greyed button ignores clicks.
	/// </summary>
	void SetBtnState(GameObject btn, bool isShow){
		if( isShow ){
			GUIBridge.ActiveBtn(btn,true, Color.white);
		}else{
			GUIBridge.DeactiveBtn(btn,true, Color.gray);
		}
		BoxCollider collider = btn.GetComponent<BoxCollider>();
		if( collider != null ){
			collider.enabled = isShow;
		}
	}
	
	public void RemoveApplyList(int friendidx){
		RemoveFriend(friendidx, mView.ApplyParent);
		SetTagValue();
	}
	
	public void RemoveAllApplyList(){
		RemoveAllFriend(mView.ApplyParent.transform);
		SetTagValue();
	}
	
	/// <summary>
	/// Search results reuse the children already under S_FriendInfo's parent. Each gets a
	/// UI_PlayerFriendInfo_Logic if missing and is hidden, then the first friends fill them in
	/// order. Results past the number of children are dropped: three children and five friends show
	/// three. A null or empty list hides the result area and shows the no-such-player object.
	/// </summary>
	public void RefeshSearchList(List<FriendBridge.FriendInfo> friends, UIEventListener.VoidDelegate applydelegate = null){
		if( mView == null ){
			return ;
		}
		Transform sfview = mView.S_FriendInfo.transform.parent;
		UI_PlayerFriendInfo_Logic[] data = null;
		if( sfview != null && sfview.childCount > 0 ){
			data = new UI_PlayerFriendInfo_Logic[sfview.childCount];
			for( int i = 0 ; i < sfview.childCount; i++ ){
				data[i] = sfview.GetChild(i).GetComponent<UI_PlayerFriendInfo_Logic>();
				if( data[i] == null ){
					data[i] = sfview.GetChild(i).gameObject.AddComponent<UI_PlayerFriendInfo_Logic>();
				}
				data[i].gameObject.SetActive(false);
			}
		}
		
		if( friends == null || friends.Count == 0){
			mView.S_FriendInfo.transform.parent.gameObject.SetActive(false);
			mView.S_NoSuchPlayer.SetActive(true);
		}else{
			if( data != null ){
				for( int i = 0; i < friends.Count; i++ ){
					if( i < data.Length ){
						data[i].SetValue(friends[i], true);
						data[i].SetClickDelegate(applydelegate, null);
						data[i].gameObject.SetActive(true);
					}
				}
			}
			mView.S_FriendInfo.transform.parent.gameObject.SetActive(true);
			mView.S_NoSuchPlayer.SetActive(false);
		}
		
		UIGrid slGrid = sfview.GetComponent<UIGrid>();
		if( slGrid != null ){
			slGrid.repositionNow = true;
		}
	}
	
	public void HideSearchResult(){
		mView.S_FriendInfo.gameObject.SetActive(false);
		mView.S_FriendInfo.transform.parent.gameObject.SetActive(false);
		mView.S_NoSuchPlayer.SetActive(false);
	}

	/// <summary>
	/// The detail popup is opened once and kept in mFriendDetail. A press while it is visible and a
	/// row is remembered only hides it. Otherwise the row holding the pressed button supplies the
	/// info. The popup's first button then opens the delete confirmation and its second hides the
	/// detail.
	/// </summary>
	void _OnShowFriendDetail(GameObject btn){
		if( mView == null ){
			return ;
		}
		if( mFriendDetail == null ){
			GameObject friendview = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerFriendInfo, mView.FriendDetailParent);
			if( friendview != null){
				mFriendDetail = friendview.AddComponent<UI_PlayerFriendInfo_Logic>();
			}
		}

		if( mFriendDetail != null ){
			if( mFriendDetail.gameObject.activeInHierarchy && Pressfriendview != null ){
				mView.FriendDetailParent.gameObject.SetActive(false);
				return ;
			}
			
			Pressfriendview = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);
			mFriendDetail.SetValue(Pressfriendview.Info, true);
			mFriendDetail.SetClickDelegate( new UIEventListener.VoidDelegate(_OnOpenDelateFriend), new UIEventListener.VoidDelegate(OnHideDetail));
			mFriendDetail.SetBtnType(false);
			mView.FriendDetailParent.gameObject.SetActive(true);
		}
	}
	
	public void OnHideDetail(GameObject obj){
		mView.FriendDetailParent.gameObject.SetActive(false);
		Pressfriendview = null;
	}

	public void ShowMaxFriendTips(string lin1, string lin2){
		if( mView != null ){
			mView.MaxFriendTips.SetActive(true);
			mView.MaxFriendLin1.text = lin1;
			mView.MaxFriendLin2.text = lin2;
		}
	}
	
	void _OnHideMaxFriendTips(GameObject btn){
		if( mView != null ){
			mView.MaxFriendTips.SetActive(false);
		}
	}
	
	/// <summary>
	/// btn is the detail popup's first button, so the nearest UI_PlayerFriendInfo_Logic found from
	/// it is the popup, showing the chosen friend. The confirmation's first button closes it; its
	/// second runs the delete delegate given to SetFriendListValue.
	/// </summary>
	void _OnOpenDelateFriend(GameObject btn){
		if( mView == null ){
			return ;
		}
		UI_PlayerFriendInfo_Logic delateview = mView.DelateFriendInfo.GetComponent<UI_PlayerFriendInfo_Logic>();
		if( delateview == null ){
			delateview = mView.DelateFriendInfo.gameObject.AddComponent<UI_PlayerFriendInfo_Logic>();
		}
		UI_PlayerFriendInfo_Logic info = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);
		if( info != null ){
			delateview.SetValue(info.Info, true);
			delateview.SetClickDelegate( new UIEventListener.VoidDelegate(OnCloseDelateFriend), mDelateFriend);
			
			delateview.gameObject.SetActive(true);
		}
	}
	
	public void OnCloseDelateFriend(GameObject btn){
		mView.DelateFriendInfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// After SetParent the clone is already counted, so the nth child sits n−1 cell heights down:
	/// the third is at −2 × cellHeight. The name is the friend's Idx, which RemoveFriend matches.
	/// </summary>
	UI_PlayerFriendInfo_Logic AddFriend(FriendBridge.FriendInfo friend, UIGrid parent, GameObject temp){
		if( parent == null || temp == null || friend == null ){
			LogListener.LogError("生成好友出错！parent或temp或friend数据为空");
			return null;
		}
		GameObject mTemp = Object.Instantiate(temp) as GameObject;
		mTemp.transform.SetParent(parent.transform);
		mTemp.transform.localPosition = Vector3.down*parent.cellHeight*(parent.transform.childCount-1);
		mTemp.transform.localScale = Vector3.one;
		mTemp.name = friend.Idx+"";
		mTemp.SetActive(true);
		
		UI_PlayerFriendInfo_Logic friendView = mTemp.AddComponent<UI_PlayerFriendInfo_Logic>();
		if( friendView != null ){
			friendView.SetValue(friend, false);
		}else{
			LogListener.LogError("无法赋值！friendView为空");
		}
		
		return friendView;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the row is deactivated first;
	/// RefreshAllBtnState, which skips inactive rows, then already ignores it. Only the first
	/// matching row is removed, and the grid is repositioned even when none matched.
	/// </summary>
	bool RemoveFriend(int friendIdx, UIGrid parent){
		bool result = false;
		for( int i=0; i<parent.transform.childCount; i++ ){
			if( parent.transform.GetChild(i).name.Equals(friendIdx+"") ){
				parent.transform.GetChild(i).gameObject.SetActive(false);
				Object.Destroy(parent.transform.GetChild(i).gameObject);
				result = true;
				break;
			}
		}
		
		parent.enabled = true;
		parent.Reposition();
		RefreshAllBtnState();
		return result;
	}

	/// <summary>
	/// Destroy is deferred, so childCount stays fixed during the loop and every child is reached.
	/// </summary>
	void RemoveAllFriend(Transform parent){
		for( int i=0; i<parent.childCount; i++ ){
			Object.Destroy(parent.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Matches on Info.Idx, not the GameObject name, and stops at the first hit; the bulk buttons
	/// are not re-evaluated.
	/// </summary>
	public void RefreshBtnState(int f_idx){
		if( mView == null ){
			return;
		}
		UI_PlayerFriendInfo_Logic data;
		Transform trans = mView.FriendParent.transform;
		for( int i = 0; i < trans.childCount; i++ ){
			data = trans.GetChild(i).GetComponent<UI_PlayerFriendInfo_Logic>();
			if( data != null && data.Info.Idx == f_idx ){
				data.RefreshBtnState();
				break;
			}
		}
	}
	
	/// <summary>
	/// Both flags are reset before the scan, so the bulk buttons follow active rows only: one
	/// friend with a gift waiting enables receive-all.
	/// </summary>
	public void RefreshAllBtnState(){
		if( mView == null ){
			return;
		}
		UI_PlayerFriendInfo_Logic data;
		Transform trans = mView.FriendParent.transform;
		canGet = false;
		canSet = false;
		
		for( int i = 0; i < trans.childCount; i++ ){
			data = trans.GetChild(i).GetComponent<UI_PlayerFriendInfo_Logic>();
			if( data != null && data.gameObject.activeInHierarchy ){
				data.RefreshBtnState();
				if( data.CanGetGift ){
					canGet = data.CanGetGift;
				}
				if( data.CanSetGift ){
					canSet = data.CanSetGift;
				}
			}
		}
		SetBtnState(mView.F_ReciveALL, canGet);
		SetBtnState(mView.F_SendALL, canSet);
	}

	public UIInput Inupt{
		get{ return mView.SearchInput; }
	}

	/// <summary>
	/// Clears every click handler OpenUI wired, and the stored delete delegate, before closing.
	/// </summary>
	public void CloseUI(){
		UIEventListener.Get(mView.QuitBtn).onClick = null;
		for( int i = 0; i < mView.Tag.Length; i++ ){
			UIEventListener.Get(mView.Tag[i]).onClick = null;
		}
		UIEventListener.Get(mView.F_ReciveALL).onClick = null; 
		UIEventListener.Get(mView.F_SendALL).onClick = null; 
		UIEventListener.Get(mView.A_RefuseAll).onClick = null; 
		UIEventListener.Get(mView.SearchBtn).onClick = null; 
		UIEventListener.Get(mView.MaxFriendBg).onClick = null;
		mDelateFriend = null;
		
		base.ClosedUI(0f);
	}
	#region 好友系统赠送

	/// <summary>
	/// isGet picks the received or sent wording and icon; playerCount fills the text and giftCount
	/// shows as xN. Setting mIsShowGiftState starts the Update timer that reverses the tweens;
	/// clicking the object reverses them sooner.
	/// </summary>
	public void SetGiftState(bool isGet, int playerCount, int giftCount){
		int textId = isGet?920660033:920660034;//“已收取%num%位好友的赠送”:“已赠送%num%位好友的礼物”
		if( mView.GetGiftState != null ){
			mView.GetGiftState.text = LTLocalization.Get(textId, playerCount);
		}
		string spriteName = isGet?"yijianshouli":"yijiansongli";
		if( mView.GetGiftIcon != null ){
			mView.GetGiftIcon.spriteName = spriteName;
		}
		if( mView.GiftStateCount != null ){
			mView.GiftStateCount.text = "x"+giftCount;
		}
		UIEventListener.Get(mView.GiftShwo.gameObject).onClick = _OnCloseGiftState;
		mIsShowGiftState = true;
		mView.GiftShwo.gameObject.SetActive(true);
		PlayGiftTween(true);
	}
	void _OnCloseGiftState(GameObject btn){
		PlayGiftTween(false);
	}
	/// <summary>
	/// Play(true) runs each tween forward and Play(false) in reverse; with no tweeners collected,
	/// nothing plays.
	/// </summary>
	void PlayGiftTween(bool isShow){
		if( TweenerList != null && TweenerList.Count > 0 ){
			for( int i=0; i<TweenerList.Count; i++ ){
				TweenerList[i].Play(isShow);
			}
		}
	}
	
	/// <summary>
	/// Collects the distinct UITweener components on the gift result object, then hides it until
	/// SetGiftState shows it.
	/// </summary>
	void InitGiftState(){
		UITweener[] list = null;
		if( mView.GiftShwo != null ){
			list = mView.GiftShwo.transform.GetComponents<UITweener>();
			if( list != null && list.Length > 0 ){
				TweenerList = new List<UITweener>();
				for( int i=0; i<list.Length; i++ ){
					if(! TweenerList.Contains(list[i])){
						TweenerList.Add(list[i]);
					}
				}
			}
		}
		mView.GiftShwo.gameObject.SetActive(false);
	}
	#endregion
}
