/*
 * A guild ranking panel that shows one guild's banner, name, level, member count against capacity,
 * glory and rank above a scrollable list of guilds. RefreshRankList flips between two list modes
 * on each call, and WorldListValued and NearByListValued expose the current mode. List rows are
 * UI_Guild_Element_Logic clones reused by index. OpenUI wires the quit and mode buttons, fills the
 * guild header, then enables the grid and resets the scrollbar 0.3 s later.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GuildRanking_Logic : BaseUIView {

	private UI_GuildRanking_View mView;
	/// <summary>
	/// Exactly one of these two flags is 1 after any RefreshRankList call; both are 0 before the
	/// first.
	/// </summary>
	private int mWorldRankList = 0;
	private int mNearByList = 0;
	private GameObject mGuildElement;
	private UILabel RankingBtnLabel;
	private ArrayList<Guild> mUnions = new ArrayList<Guild>();
	private bool isWorld = false;
	
	public void OpenUI(Guild mGuild, int maxmenber, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate otherRankingDelegate)
	{
		base.OpenUI();
		
		mView = GetComponent<UI_GuildRanking_View>();

		if (mView == null) {
			LogListener.LogError ("GetComponent<UI_GuildRanking_View>()失败");
			return;
		}
		
		UIEventListener.Get(mView.Quit).onClick = quitDelegate;
		UIEventListener.Get(mView.RankingBtn).onClick = otherRankingDelegate;
		RankingBtnLabel = mView.RankingBtn.GetComponentInChildren<UILabel>();

		RefeshGuild (mGuild, maxmenber);

		Invoke("Refesh", 0.3f);
	}

	void Refesh()
	{
		if (mView.GuildParent != null) {
			mView.GuildParent.enabled = true;
		}
		mView.GuildBar.value = 0;
	}

	/// <summary>
	/// Toggles the mode on each call. The first call (mWorldRankList still 0) selects world, the
	/// second selects nearby, the third selects world again. The button label follows the selected
	/// mode.
	/// </summary>
	public void RefreshRankList(ArrayList<Guild> unions)
	{
		isWorld = mWorldRankList == 0;
		string worldBtnName = LTLocalization.Get (920370032);
		RankingBtnLabel.text = isWorld ? LTLocalization.Get (920370032) : LTLocalization.Get (920370033);
		mWorldRankList = isWorld ? 1 : 0;
		mNearByList = isWorld ? 0 : 1;
		RefeshRankUnions (unions);
	}

	public bool WorldListValued{
		get {
			return mWorldRankList == 1;
		}
	}

	public bool NearByListValued {
		get {
			return mNearByList == 1;
		}
	}

	public void CloseUI()
	{
		UIEventListener.Get(mView.Quit).onClick = null;
		UIEventListener.Get(mView.RankingBtn).onClick = null;
		
		base.ClosedUI();
	}

	public void RefeshGuild(Guild mGuild, int maxMember)
	{
		GuildFlag _flag = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy (mGuild.BannerIdx);
		RefeshBanner (_flag.ResName);
		mView.GuildName.text = mGuild.Name;
		mView.GuildLv.text = LTLocalization.Get (920000007, new object[]{mGuild.Level});

		// If GameSetting provides member settings, capacity is round(a^level) + b*level + c from
		// its first three entries, and the maxMember argument is ignored. With {2, 5, 20} at level
		// 3, that gives 8 + 15 + 20 = 43.
		int[] maxMembers = GameSetting.Instance.GuildMember;
		int _haveMember = mGuild.MemberAmount;
		if (maxMembers != null) {
			maxMember = Mathf.RoundToInt(Mathf.Pow (maxMembers[0], mGuild.Level)) + maxMembers[1] * mGuild.Level + maxMembers[2];
		}
		RefeshMember (_haveMember, maxMember);
		RefeshGlory (mGuild.Glory);
	}

	public void RefreshRank(int ranking)
	{
		// Zero or negative ranks are shown as 999.
		ranking = ranking > 0 ? ranking : 999;
		mView.RankingNum.text = LTLocalization.Get (920370108, new object[]{ranking});
	}
	
	public void RefeshMember(int haveMember, int maxMember)
	{
		mView.GuildMenber.text = haveMember + "/" + maxMember;
	}

	public void RefeshGlory(int glory)
	{
		mView.GuildHoner.text = glory + string.Empty;
	}
	
	public void RefeshBanner(string name)
	{
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, name, (Texture tex)=>{
			if(tex != null)
				mView.GuildIcon.mainTexture = tex;
		});
	}

	/// <summary>
	/// Rows are reused by index and extra children hidden. A row whose guild is the same reference
	/// as last time is skipped and keeps what it shows.
	/// </summary>
	private void RefeshRankUnions(ArrayList<Guild> unions)
	{
		UI_Guild_Element_Logic _guild = null;
		Transform _parent = mView.GuildParent.transform;
		UIGrid _grid = mView.GuildParent;
		for (int i = 0; i < unions.Count; i++) {

			if(mUnions.Count > 0 &&  i < mUnions.Count){
				if(unions[i] != null && mUnions[i] != null && mUnions[i] == unions[i]){
					continue;
				}
			}

			_guild = null;
			if(i < _parent.childCount)
				_guild = _parent.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
			
			if(_guild == null)
				_guild = CreateGuildObj(_parent);

			if (_guild != null) {
				_guild.gameObject.name = i + string.Empty;
				_guild.gameObject.SetActive(true);
				// Rank numbers are 1-based list positions.
				_guild.SetValue(unions[i], i + 1, false);
				_guild.SetBtnShow(UI_Guild_Element_Logic.BtnShow.None);
			} else {
				LogListener.LogError("创建ui_guildtemp失败");
			}
		}

		if (_parent.childCount > unions.Count) {
			for (int i = unions.Count; i < _parent.childCount; i++) {
				_parent.GetChild(i).gameObject.SetActive(false);
			}
		}

		// mUnions keeps a copy of this list for the per-index comparison on the next call.
		mUnions.Clear();
		for (int i = 0; i < unions.Count; i++) {
			mUnions.Add(unions[i]);
		}

		if (_grid != null) {
			_grid.enabled = true;
			_grid.Reposition();
		}

		mView.GuildBar.value = 0;
	}
	
	/// <summary>
	/// The template is loaded only while the list parent has no children; later calls clone the
	/// cached mGuildElement. The template is moved under this panel, deactivated and has its
	/// TweenPosition disabled, so clones start in that state.
	/// </summary>
	UI_Guild_Element_Logic CreateGuildObj(Transform trans)
	{
		if (trans.childCount <= 0) {
			mGuildElement = GUIBridge.Instance.OpenUISync("ui_guildtemp", trans);
			if (mGuildElement == null) {
				return null;
			}
			mGuildElement.transform.SetParent(transform);
			mGuildElement.SetActive(false);
			TweenPosition _position = mGuildElement.GetComponent<TweenPosition>();
			if(_position != null){
				_position.enabled = false;
			}
		}
		
		GameObject _obj = (GameObject)GameObject.Instantiate(mGuildElement);
		if (_obj != null) {
			_obj.transform.parent = trans;
			_obj.transform.localPosition = Vector3.zero;
			_obj.transform.localScale = Vector3.one;
			_obj.SetActive(true);
			UI_Guild_Element_Logic _logic = _obj.AddComponent<UI_Guild_Element_Logic>();
			return _logic;
		}
		
		return null;
	}
}
