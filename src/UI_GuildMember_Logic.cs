/*
 * A guild member management panel that fills a grid under mView.TempParent with
 * UI_GuildMember_Temp_Logic rows and switches between two tabs. The member tab shows only plain
 * members, each with an expel button; the post tab also shows higher ranks, with promote, demote
 * and abdicate buttons. Rows are matched to members by Idx and are hidden, not destroyed, when a
 * member leaves. Each button click finds its row through FindInParents and passes the member to
 * GuildController. OpenUI must run before any refresh, because it sets mView; CloseUI clears every
 * row's button handlers.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Guilds;


public class UI_GuildMember_Logic : BaseUIView
{
	private UI_GuildMember_View mView;
	private GuildController mGuildController;
	private GameObject mMemberObj;
	private UIEventListener.VoidDelegate mShowInfoDelegate;
	/// <summary>
	/// Stops early, leaving everything unwired, when the view component is missing.
	/// </summary>
	public void OpenUI(ArrayList<GuildMember> members, GuildMember.GuildMemberType mType, UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate showInfoDelegate,GuildController guildController)
	{
		base.OpenUI();
		
		mView = GetComponent<UI_GuildMember_View>();
		if (mView == null) {
			LogListener.LogError ("GetComponent<UI_GuildMember_View>()失败");
			return;
		}

		mGuildController = guildController;
		mShowInfoDelegate = showInfoDelegate;

		UIEventListener.Get(mView.Quit).onClick = closeDelegate;
		UIEventListener.Get(mView.MemberTag.gameObject).onClick = _ChooseTag;
		UIEventListener.Get(mView.PostTag.gameObject).onClick = _ChooseTag;
		
		RefeshAll(members, mType);
	}
	
	
	public void CloseUI()
	{
		mGuildController = null;
		UI_GuildMember_Temp_Logic _member = null;
		for (int i = 0; i < mView.TempParent.transform.childCount; i++) {
			_member = mView.TempParent.transform.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
			if(_member != null){
				_member.SetCloseDelegate();
			}
		}
		
		base.ClosedUI();
	}

	/// <summary>
	/// Handles clicks on both tabs. Any button other than MemberTag counts as the post tab.
	/// </summary>
	void _ChooseTag(GameObject btn)
	{
		bool _isMemberTag = mView.MemberTag.gameObject == btn;
		UI_TitleTab_View _selected = _isMemberTag ? mView.MemberTag : mView.PostTag;
		UI_TitleTab_View _unselected = _isMemberTag ? mView.PostTag : mView.MemberTag;
		_selected.SetSelectedState();
		_unselected.SetUnselectedState();
		
		string _memberTips = LTLocalization.Get (920370025);
		string _postTips = LTLocalization.Get (920370028);
		mView.Tips.text = _isMemberTag ? _memberTips : _postTips;

		UI_GuildMember_Temp_Logic _member = null;
		// Rows of any type other than Member are hidden on the member tab and shown on the post
		// tab; plain member rows are always left visible here.
		for (int i = 0; i < mView.TempParent.transform.childCount; i++) {
			_member = mView.TempParent.transform.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
			if(_member != null && _member.Member.Type != GuildMember.GuildMemberType.Member){
				_member.gameObject.SetActive(!_isMemberTag);
			}
		}
		
		// Buttons are rewired on every tab switch, so a row's handlers always match the current
		// tab.
		RefeshBtnState(_isMemberTag);
		RefeshGrid();
	}
	
	/// <summary>
	/// Ends by selecting the member tab. An Officer viewer loses the post tab, a Chairman gets it,
	/// and any other type leaves its visibility as it was.
	/// </summary>
	public void RefeshAll(ArrayList<GuildMember> members, GuildMember.GuildMemberType mType){
		for(int i = 0;i < members.Count;i++){
			RefeshAddMembers(members[i]);
		}
		_ChooseTag(mView.MemberTag.gameObject);
		if (mType == GuildMember.GuildMemberType.Officer) {
			mView.PostTag.gameObject.SetActive(false);
		} else if (mType == GuildMember.GuildMemberType.Chairman){
			mView.PostTag.gameObject.SetActive(true);
		}
	}
	
	public void RefeshBtnState(bool isMember = false)
	{
		UI_GuildMember_Temp_Logic _member = null;
		for (int i = 0; i < mView.TempParent.transform.childCount; i++) {
			_member = mView.TempParent.transform.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
			if(_member != null){
				// Post tab (false, the default) gets rank buttons chosen by the row's own type;
				// the member tab gets only the expel button.
				if (!isMember) {
					_member.SetPostManageDelagete(_member.Member.Type, primotion, demotion, abdicateChairman);
				} else {
					_member.SetManageDelagete(expelDelegate);
				}
			}
		}
	}
	
	/// <summary>
	/// Updates an existing row in place, or appends a new one.
	/// </summary>
	public void RefeshAddMembers(GuildMember member)
	{
		UI_GuildMember_Temp_Logic _find = FindMember(member);
		if (_find != null) {
			_find.SetValue(member, UI_GuildMember_Temp_Logic.CheckType.MemberManage);
			// Only plain members are re-shown here. Rows of other types keep the visibility
			// _ChooseTag gave them for the current tab.
			if (member.Type == GuildMember.GuildMemberType.Member && !_find.gameObject.activeSelf) {
				_find.gameObject.SetActive(true);
				RefeshGrid();
			}
		} else {
			// Passing childCount as the index means no existing child is reused, so AddMember
			// always creates a new row here.
			AddMember(member, mView.TempParent.transform, mView.TempParent.transform.childCount);
			RefeshGrid();
		}
	}
	
	public void RefeshRemoveMember(GuildMember member)
	{
		UI_GuildMember_Temp_Logic _find = FindMember(member);
		if(_find != null)
		{
			_find.gameObject.SetActive(false);
		}
		else
		{
			LogListener.LogError ("未找到成员");
		}
		RefeshGrid();
	}
	
	/// <summary>
	/// Resets the grid's y offset to 0 before Reposition, so the list starts at the top.
	/// </summary>
	void RefeshGrid()
	{
		if (mView.TempParent != null) {
			Vector3 _cachePos = mView.TempParent.transform.localPosition;
			mView.TempParent.transform.localPosition = new Vector3(_cachePos.x, 0, _cachePos.z);
			mView.TempParent.Reposition();
		}
		
		// The scrollbar reset runs 0.03 s later through Invoke by method name, so renaming
		// RefeshBar breaks it without a compile error.
		Invoke("RefeshBar", 0.03f);
	}
	
	void RefeshBar()
	{
		mView.TempBar.value = 0;
	}
	
	/// <summary>
	/// Chairman entries get no row at all and return null. A child already at index i is reused;
	/// otherwise a new row is created. The row is renamed after its index.
	/// </summary>
	UI_GuildMember_Temp_Logic AddMember(GuildMember members, Transform mParent, int i)
	{
		if (members.Type == GuildMember.GuildMemberType.Chairman) {
			return null;
		}
		
		UI_GuildMember_Temp_Logic _person = null;
		if(i < mParent.childCount)
		    _person = mParent.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
		
		if(_person == null)
			_person = CreateGuildObj(mParent);

		_person.gameObject.name = i + string.Empty;
		_person.gameObject.SetActive(true);
		_person.SetValue(members, UI_GuildMember_Temp_Logic.CheckType.MemberManage);
		_person.SetShowInfoDelagete(mShowInfoDelegate);
		return _person;
	}
	
	void primotion(GameObject btn)
	{
		// The handlers below get only the clicked button, so the owning row and its member are
		// found by walking up the hierarchy.
		UI_GuildMember_Temp_Logic _member = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
		if (_member != null && _member.Member != null) {
			int _memberIdx = _member.Member.Idx;
			// Promotion sets the member to Officer; demotion sets the member back to Member.
			mGuildController.OnSetGuildAdmin(_memberIdx, GuildMember.GuildMemberType.Officer);
		}
	}
	
	void demotion(GameObject btn)
	{
		UI_GuildMember_Temp_Logic _member = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
		if (_member != null && _member.Member != null) {
			int _memberIdx = _member.Member.Idx;
			mGuildController.OnSetGuildAdmin(_memberIdx, GuildMember.GuildMemberType.Member);
		}
	}
	
	void abdicateChairman(GameObject btn)
	{
		UI_GuildMember_Temp_Logic _member = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
		if (_member != null && _member.Member != null) {
			string _record = _member.CalculateRecordTime(_member.Member.LastLoginTime);
			// Abdication and expulsion both go through ShowChangeMemberTips with the formatted
			// last-login text; only the third flag differs (false here, true for expel).
			mGuildController.ShowChangeMemberTips(_member.Member, _record, false , false);
		}
	}
	
	void expelDelegate(GameObject btn)
	{
		UI_GuildMember_Temp_Logic _member = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);
		if (_member != null && _member.Member != null) {
			int _memberIdx = _member.Member.Idx;
			string _record = _member.CalculateRecordTime(_member.Member.LastLoginTime);
			mGuildController.ShowChangeMemberTips(_member.Member, _record, true, false);
		}
	}
				
	/// <summary>
	/// The row template is loaded once into mMemberObj. It is parented to this panel and kept
	/// inactive, and each row is a clone with a fresh UI_GuildMember_Temp_Logic added.
	/// </summary>
	UI_GuildMember_Temp_Logic CreateGuildObj(Transform trans)
	{
		if (mMemberObj == null) {
			mMemberObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildMemberTemp, trans);
			if (mMemberObj == null) {
				return null;
			}
			mMemberObj.transform.SetParent(transform);
			mMemberObj.SetActive(false);
		}
		
		GameObject _obj = (GameObject)GameObject.Instantiate(mMemberObj);
		if (_obj != null) {
			_obj.transform.parent = trans;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localScale = Vector3.one;
			_obj.SetActive(true);
			UI_GuildMember_Temp_Logic _logic = _obj.AddComponent<UI_GuildMember_Temp_Logic>();
			return _logic;
		}
		
		return null;
	}

	/// <summary>
	/// Linear scan over the grid children that returns the first row whose member Idx matches, or
	/// null.
	/// </summary>
	UI_GuildMember_Temp_Logic FindMember(GuildMember member){
		UI_GuildMember_Temp_Logic _member = null;
		for (int i = 0; i < mView.TempParent.transform.childCount; i++) {
			_member = mView.TempParent.transform.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
			if (_member != null && _member.Member.Idx == member.Idx) {
				return _member;
			}
		}
		return null;
	}
}
