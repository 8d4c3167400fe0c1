/*
 * One row of a guild member list, used by the member panel and possibly by HR or application
 * screens, as CheckType allows. SetValue copies a GuildMember into the row's labels and icon, then
 * shows or hides labels by check type. The Set*Delagete methods attach the given callbacks to
 * LeftBtn, RightBtn and ShowInfoBtn and set their labels and visibility. CalculateRecordTime turns
 * a timestamp into localized elapsed-time text, for this row's last-login label and for callers
 * such as the member panel. SetCloseDelegate clears the three click handlers; OnDestroy calls it
 * too.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GuildMember_Temp_Logic : MonoBehaviour
{

	/// <summary>
	/// Values run 0, 1, 2 in declaration order.
	/// </summary>
	public enum CheckType	:	int
	{
		MemberManage = 0,
		HRManage,
		ApplyManage,
	}

	private GuildMember mGuildMember;
	public GuildMember Member{
		get{
			return mGuildMember;
		}
	}

	private UI_GuildMember_Temp_View mView;

	private Color postColor = new Color(0.10980392f, 0.3764706f, 0.3882353f);

	void Awake()
	{
		mView = GetComponent<UI_GuildMember_Temp_View>();
	}

	/// <summary>
	/// Looks up mView again in case SetValue runs before Awake. It returns without storing the
	/// member if the view is still missing.
	/// </summary>
	public void SetValue(GuildMember member, CheckType checkType)
	{
		if (mView == null) {
			mView = GetComponent<UI_GuildMember_Temp_View>();
		}

		if (mView == null) {
			LogListener.LogError ("GetComponent<UI_GuildMember_Temp_View>()失败");
			return;
		}

		mGuildMember = member;

		string _iconName = null;
		// An IconIdx of zero or below falls back to a fixed hero index. If no hero or icon is
		// found, the previous texture stays, which matters when a row is reused.
		int _heroIdx = member.IconIdx > 0 ? member.IconIdx : 111056001;
		Hero _hero = Hero.HeroFetcher.GetHeroCopy(_heroIdx);
		if (_hero != null) _iconName = _hero.Icon;
		if (_iconName != null) {
			// The texture arrives asynchronously and is applied only if it is non-null.
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, _iconName, (Texture tex)=>{
				if(tex != null)
					mView.PlayerIcon.mainTexture = tex;
			});
		}

		string _playerName = member.Name;
		mView.PlayerName.text = _playerName;

		int _playerLv = member.Level;
		mView.PlayerLv.text = LTLocalization.Get (920000007, new object[]{_playerLv});
		
		mView.PlayerPost.text = GetGuildPost(member.Type);
		// The post color is reset on every call, so the black set by ApplyManage does not carry
		// over when the row is reused.
		mView.PlayerPost.color = postColor;

		long _lastTime = member.LastLoginTime;
		mView.PlayerLastLogin.text = CalculateRecordTime (_lastTime);
		
		mView.PlayerHonor.text = member.Glory + string.Empty;

		// Each branch only turns labels on, apart from ApplyManage hiding PlayerLv. Labels a
		// branch does not touch keep their earlier visibility. ApplyManage replaces the post text
		// with the level string.
		if (checkType == CheckType.MemberManage) {
			mView.PlayerLv.gameObject.SetActive (true);
			mView.PlayerPost.gameObject.SetActive (true);
			mView.PlayerLastLogin.gameObject.SetActive (true);
		} else if (checkType == CheckType.HRManage) {
			mView.PlayerLv.gameObject.SetActive(true);
			mView.PlayerHonor.gameObject.SetActive(true);
			mView.PlayerLastLogin.gameObject.SetActive(true);
		} else if (checkType == CheckType.ApplyManage) {
			mView.PlayerLv.gameObject.SetActive(false);
			mView.PlayerPost.text = LTLocalization.Get (920000007, new object[]{_playerLv});
			mView.PlayerPost.color = Color.black;
			mView.PlayerPost.gameObject.SetActive(true);
			mView.PlayerLastLogin.gameObject.SetActive(true);
		}
	}

	public void SetCloseDelegate()
	{
		UIEventListener.Get(mView.LeftBtn).onClick = null;
		UIEventListener.Get(mView.RightBtn).onClick = null;
		UIEventListener.Get (mView.ShowInfoBtn).onClick = null;
	}

	public void SetShowInfoDelagete(UIEventListener.VoidDelegate onClick)
	{
		if (mView.ShowInfoBtn != null) {
			UIEventListener.Get (mView.ShowInfoBtn).onClick = onClick;
		}
	}

	public void SetManageDelagete(UIEventListener.VoidDelegate expelDelegate)
	{
		UIEventListener.Get(mView.RightBtn).onClick = expelDelegate;
		mView.RightBtnLabel.text = LTLocalization.Get (920370026);
		mView.RightBtn.SetActive (true);
		mView.LeftBtn.SetActive (false);
	}

	/// <summary>
	/// A plain Member gets only the right button, wired to promotion with the anniu3 sprite. Any
	/// other type gets the left button for abdication and the right for demotion, with anniu4.
	/// </summary>
	public void SetPostManageDelagete(GuildMember.GuildMemberType memberPost ,UIEventListener.VoidDelegate promotionDelegate, UIEventListener.VoidDelegate demotionDelegate, UIEventListener.VoidDelegate abdicateChairmanDelegate)
	{
		UISprite _uiSprite = mView.RightBtn.GetComponent<UISprite>();
		// A missing sprite is logged, but the handlers and labels are still set.
		if (_uiSprite == null) {
			LogListener.LogError("mView.RightBtn.GetComponent<UISprite>()失败");
		}
		if (memberPost == GuildMember.GuildMemberType.Member) {
			UIEventListener.Get(mView.RightBtn).onClick = promotionDelegate;
			if (_uiSprite != null) {
				_uiSprite.spriteName = "anniu3";
			}
			mView.RightBtnLabel.text = LTLocalization.Get (920370031);
			mView.RightBtn.SetActive (true);
			mView.LeftBtn.SetActive (false);
		} else {
			UIEventListener.Get(mView.LeftBtn).onClick = abdicateChairmanDelegate;
			UIEventListener.Get(mView.RightBtn).onClick = demotionDelegate;
			if (_uiSprite != null) {
				_uiSprite.spriteName = "anniu4";
			}
			mView.RightBtnLabel.text = LTLocalization.Get (920370029);
			mView.LeftBtnLabel.text = LTLocalization.Get (920370030);
			mView.RightBtn.SetActive (true);
			mView.LeftBtn.SetActive (true);
		}
	}

	/// <summary>
	/// When the guild is full, the accept handler stays attached but the left button is deactivated
	/// through GUIBridge and shows the alternate label.
	/// </summary>
	public void SetApplyManageDelagete(bool memberIsFull, UIEventListener.VoidDelegate acceptApplyDelegate, UIEventListener.VoidDelegate refuseApplyDelegate)
	{
		UIEventListener.Get(mView.LeftBtn).onClick = acceptApplyDelegate;
		UIEventListener.Get(mView.RightBtn).onClick = refuseApplyDelegate;
		string _btnLable = LTLocalization.Get (920370044);
		string _btnLable2 = LTLocalization.Get (920370046);
		mView.LeftBtnLabel.text = memberIsFull ? _btnLable2 : _btnLable;
		mView.RightBtnLabel.text = LTLocalization.Get (920370043);
		mView.LeftBtn.SetActive (true);
		mView.RightBtn.SetActive (true);
		if (memberIsFull) {
			GUIBridge.DeactiveBtn(mView.LeftBtn);
		} else {
			GUIBridge.ActiveBtn(mView.LeftBtn);
		}
	}

	/// <summary>
	/// Any type other than the three listed returns an empty string.
	/// </summary>
	public string GetGuildPost(GuildMember.GuildMemberType guildPost)
	{
		string _guildPost = string.Empty;
		switch (guildPost) {
		case GuildMember.GuildMemberType.Chairman:
			_guildPost = LTLocalization.Get(928020030);
			break;
		case GuildMember.GuildMemberType.Officer:
			_guildPost = LTLocalization.Get(928020031);
			break;
		case GuildMember.GuildMemberType.Member:
			_guildPost = LTLocalization.Get(928020032);
			break;
		default:
			break;
		}
		return _guildPost;
	}

	/// <summary>
	/// Uses absolute values of each TimeSpan component, so a timestamp ahead of server time formats
	/// like one behind it. Only the largest nonzero unit is shown: 1 day 5 hours reads as 1 day.
	/// 365 days or more gives a fixed text; from 31 days, months are day/30 with integer division,
	/// so 95 days gives 3. The final zero case returns its text without the 920370027 wrapper.
	/// </summary>
	public string CalculateRecordTime (long recordTime)
	{
		string _timeString = string.Empty;
		TimeSpan ts = TUtils.DiffTime(recordTime, GameClient.ServerTime);
		int _day = Math.Abs(ts.Days);
		int _hour = Math.Abs(ts.Hours);
		int _minute = Math.Abs(ts.Minutes);
		int _second = Math.Abs(ts.Seconds);
		if(_day >= 365)
		{
			_timeString = LTLocalization.Get (928020033);
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else if(_day > 30)
		{
			_timeString = LTLocalization.Get (928020061, new object[]{_day/30});
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else if(_day > 0)
		{
			_timeString = LTLocalization.Get (928020034, new object[]{_day});
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else if(_hour > 0)
		{
			_timeString = LTLocalization.Get (928020035, new object[]{_hour});
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else if(_minute > 0)
		{
			_timeString = LTLocalization.Get (928020036, new object[]{_minute});
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else if(_second > 0)
		{
			_timeString = LTLocalization.Get (928020037, new object[]{_second});
			return LTLocalization.Get (920370027, new object[]{_timeString});
		}
		else
		{
			_timeString = LTLocalization.Get (928020038);
			return _timeString;
		}
	}

	/// <summary>
	/// Clears the button handlers when the row is destroyed, matching what the panel's CloseUI does
	/// for each live row.
	/// </summary>
	void OnDestroy()
	{
		SetCloseDelegate ();
	}

}
