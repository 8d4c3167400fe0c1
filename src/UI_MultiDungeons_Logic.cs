/*
 * Drives the in-dungeon heads-up display for a multiplayer dungeon, working through a view
 * component on the same GameObject that holds the widget references. OpenUI wires the buttons,
 * fills the map name, score and offline-record badge, and builds the player icon list: the view's
 * own template icon is entry 0 and clones for other players follow, which the select and close
 * methods rely on. Update polls GameClient.ServerTime each frame to hide the invitation count and
 * to run two countdowns that share one label, with the boss countdown taking precedence over
 * settlement. ShowDialogue spawns speech bubbles named after each player index and finds them
 * again by that name.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex;
using WelbeDex.Utils;
using WelbeDex.Classes.Proto;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Play;

using Object = UnityEngine.Object;

public class UI_MultiDungeons_Logic : BaseUIView
{
	/// <summary>
	/// Fetched lazily in Awake, OpenUI and Atlas, so a call that arrives before Awake still finds
	/// the view.
	/// </summary>
	private UI_MultiDungeons_View mMultiDungeonsView = null;
	/// <summary>
	/// Entry 0 is the view's template icon, which ClosedUI keeps; later entries are clones that
	/// OpenUI creates.
	/// </summary>
	private List<UI_MultiDunPlayer> mPlayerList = new List<UI_MultiDunPlayer> ();
	/// <summary>
	/// Result of an 'as' cast, so it is null when the controller passed to OpenUI is not a
	/// MultiDungeonsController.
	/// </summary>
	private MultiDungeonsController mPlayerController;
	/// <summary>
	/// Controllers keyed by player index; _OnSendGiftDelegate sends to the first key that differs
	/// from the local PlayerIdx.
	/// </summary>
	private Dictionary<int, MultiController> mPlayerControllerList;
	private UIAtlas mAtlas;
	private const int MAX_PLAYER_ICON_COUNT = 5;
	/// <summary>
	/// Server time when the invitation count was last shown; Update hides the count once 5*1000 has
	/// elapsed since then.
	/// </summary>
	private long mShowInvitaPlayerCountTime = default(long);
	private UIEventListener.VoidDelegate mInvitationPlayerIconDelegate;
	/// <summary>
	/// Absolute server end time of the settlement countdown; 0 disables it, and Update only uses it
	/// while mBossMissingTime is 0.
	/// </summary>
	private long mSettlementTime = default(long);
	/// <summary>
	/// Absolute server end time of the boss countdown; any value above 0 keeps Update ticking it
	/// until it reaches zero.
	/// </summary>
	private long mBossMissingTime = default(long);
	
	protected override void Awake()
	{
		if (mMultiDungeonsView == null)
		{
			mMultiDungeonsView = GetComponent<UI_MultiDungeons_View>();
		}
	}

	/// <summary>
	/// Destroys only the cloned icons, matching the template by transform, then clears the list so
	/// the next OpenUI starts from an empty list; base is always closed with no delay, whatever
	/// delayTime is.
	/// </summary>
	public override void ClosedUI (float delayTime = 1f)
	{
		for (int i = 0; i < mPlayerList.Count; i++) 
		{
			UI_MultiDunPlayer tempPlayer = mPlayerList[i];
			if (mMultiDungeonsView.mPlayer != null && tempPlayer.transform == mMultiDungeonsView.mPlayer.transform)
			{
				continue;
			}
			Destroy(tempPlayer.gameObject);
		}
		mPlayerList.Clear();
		base.ClosedUI (0f);
	}
	
	/// <summary>
	/// otherPlayerInfo may be null, and then only the local icon is listed; playerInfo and
	/// playerController must not be null because their members are read.
	/// </summary>
	public void OpenUI(string mapName, int[] mapExploreProgress, int newOfflineRecordCount, int curScore, GameObject bossTarget, GameObject treasureTarget,
	                   MultiController playerController, Dictionary<int, MultiController> playerControllerList, 
	                   MultiDunPlayerUIData playerInfo, MultiDunPlayerUIData[] otherPlayerInfo, UIEventListener.VoidDelegate showMailUIDelegate)
	{
		if (mMultiDungeonsView == null)
		{
			mMultiDungeonsView = GetComponent<UI_MultiDungeons_View>();
		}
		
		GUIBridge.Instance.TopController.MyVeiw.gameObject.SetActive (true);

		mPlayerController = playerController as MultiDungeonsController;
		mPlayerControllerList = playerControllerList;

		CommonMailApp.Instance.SetMailIconDelegates(this._OpenMailButton);
		// - 退出
		GUIBridge.Instance.SetCloseQuit(mMultiDungeonsView.mQuitButton, _OnQuitDelegate);
		// - 邀请PK
		UIEventListener.Get(mMultiDungeonsView.mRequirePKButton).onClick = _OnRequirePKDelegate;
		// - 赠送
		UIEventListener.Get(mMultiDungeonsView.mSendGiftButton).onClick = _OnSendGiftDelegate;
		// - 聊天
		UIEventListener.Get(mMultiDungeonsView.mChatButton).onClick = _OnChatDelegate;
		// - 邮件
		UIEventListener.Get(mMultiDungeonsView.mMail).onClick = showMailUIDelegate;

		// 地图名字
		mMultiDungeonsView.mMapName.text = mapName;
		mMultiDungeonsView.mMapName.MakePixelPerfect();
		// 积分
		mMultiDungeonsView.mCurrentScore.text = curScore.ToString();

		// 离线战报
		mMultiDungeonsView.mOfflineRecordCount.text = newOfflineRecordCount.ToString();
		mMultiDungeonsView.mOfflineRecordCount.gameObject.SetActive(newOfflineRecordCount > 0);

		// The template icon goes in first so that it sits at index 0, which
		// CloseInteracationManagerView skips by starting at 1.
		mPlayerList.Clear();

		mPlayerList.Add (mMultiDungeonsView.mPlayer);
		mMultiDungeonsView.mPlayer.Init(playerInfo.mPlayerId, playerInfo.mPlayerName, playerInfo.mPlayerIcon, playerInfo.mIsPlayer, _OnPlayerSelectedDelegate);

		if (otherPlayerInfo != null) {
			for (int i = 0; i < otherPlayerInfo.Length; i++) {
				// Each clone is reparented under the grid with its scale reset to one and its
				// position zeroed, so Reposition can lay it out.
				UI_MultiDunPlayer tempPlayer = Object.Instantiate (mMultiDungeonsView.mPlayer);
				tempPlayer.transform.parent = mMultiDungeonsView.mNetPlayerGrid.transform;
				tempPlayer.transform.localScale = Vector3.one;
				tempPlayer.transform.localPosition = Vector3.zero;
				tempPlayer.Init (otherPlayerInfo[i].mPlayerId, otherPlayerInfo[i].mPlayerName, otherPlayerInfo[i].mPlayerIcon, 
				                 otherPlayerInfo[i].mIsPlayer, _OnPlayerSelectedDelegate);

				mPlayerList.Add (tempPlayer);
			}

			mMultiDungeonsView.mNetPlayerGrid.Reposition ();
		}

		mMultiDungeonsView.mEmoctionManagerView.InitEmoticon (_OnSendEmoticonDelegate);

		mMultiDungeonsView.Herobubble.SetActive (false);

		if (mMultiDungeonsView.HeroDirectionTipsView != null)
		{
			mMultiDungeonsView.HeroDirectionTipsView.SetPlayer(playerController.gameObject, 0f);
		}
        // Passing null closes the chat UI and fills the HUD chat line with the latest message from
        // the start.
        _OnChatQuitDelegate(null);

		base.OpenUI ();
	}


	public void UpdateRoomPlayer(MultiDunPlayerUIData[] otherPlayerInfo)
	{
	}
	
	/// <summary>
	/// Closes the mail app, hides the mail node and shows the dungeon HUD and top view again.
	/// </summary>
	public void CloseMailUI(GameObject go)
	{
		CommonMailApp.Instance.CloseUI();
		mMultiDungeonsView.mMail.SetActive(false);
		this.ShowMultiDungeonUI();
		GUIBridge.Instance.TopController.MyVeiw.ShowUI ();
	}

	public void SendEmoticon(string emoticonStr, Transform worldTarget, bool self)
	{
        mMultiDungeonsView.mEmoctionManagerView.CreateEmoticon(emoticonStr, worldTarget);
		// Only an emoticon the player sent themselves closes the picker and clears the local
		// icon's selection.
		if (self) {
			CloseEmoctionManagerView();
		}
    }

	public void CloseEmoctionManagerView()
	{
        if (mMultiDungeonsView.mPlayer != null)
        {
            mMultiDungeonsView.mPlayer.CancleSelect();

        }
		mMultiDungeonsView.mEmoctionManagerView.HideEmoticonList();
	}

	public void CloseInteracationManagerView()
	{
		// Starts at 1 so the local icon at index 0 keeps its selection.
		for (int i = 1; i < mPlayerList.Count; i++) {
			mPlayerList [i].CancleSelect ();
		}
		mMultiDungeonsView.mInteracationManagerView.SetActive (false);
		// Resetting the name to "-999" clears the toggle marker, so the next click on any icon
		// opens its panel again.
		mMultiDungeonsView.mInteracationManagerView.name = "-999";
	}

	public UIAtlas Atlas
	{
		get {
			if (mMultiDungeonsView == null)
			{
				mMultiDungeonsView = GetComponent<UI_MultiDungeons_View>();
			}
			return mMultiDungeonsView.mAtlas;
		}
	}

	public void ShowTreasureMap (bool isShow)
	{
		mMultiDungeonsView.mTreasureMapNode.SetActive (isShow);
	}

	/// <summary>
	/// Fill is 1 minus the fraction; for example, 3 of 4 gives p = 0.75, a fill of 0.25 and the
	/// text "75". The line template is then cloned until totalCount lines exist, and they are
	/// rotated evenly: 4 lines are 90 degrees apart, at 0, 90, 180 and 270.
	/// </summary>
	private void InitTreasureMapProgress (int curCount, int totalCount)
	{
		float p = (float)curCount / (float)totalCount;
		mMultiDungeonsView.mTreasureMapIcon.fillAmount = 1f - p;
		p = p * 100;
		mMultiDungeonsView.mTreasureMapProgress.text = Mathf.RoundToInt (p) + "";

		List<GameObject> lineList = new List<GameObject> ();
		lineList.Add (mMultiDungeonsView.mTreasureMapLine);
		for (int i = 1; i < totalCount; i++) {
			GameObject line = Instantiate (mMultiDungeonsView.mTreasureMapLine) as GameObject;
			line.transform.parent = mMultiDungeonsView.mTreasureMapLine.transform.parent;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			lineList.Add (line);
		}

		float angle = 360 / (float)totalCount;
		for (int i = 0; i < totalCount; i++) {
			lineList[i].transform.localEulerAngles = Vector3.forward * (i * angle);
		}
	}

	public void UpdateTreasureMapProgress (int curCount, int totalCount)
	{
		// A total of 0 counts as complete, giving p = 1, a fill of 0 and the text "100%".
		float p = totalCount == 0 ? 1 : (float)curCount / (float)totalCount;
		mMultiDungeonsView.mTreasureMapIcon.fillAmount = 1f - p;
		// Truncates instead of rounding: 2 of 3 gives 66.67, which becomes "66%".
		p = (int)(p * 100);
		mMultiDungeonsView.mTreasureMapProgress.text = p + "%";
	}

	public void _OpenMailButton()
	{
		mMultiDungeonsView.mMail.SetActive (true);
		// The notification node is only turned on here and is never turned off when there is no
		// new mail.
		if (CommonMailApp.Instance.NewMailNumber > 0)
		{
			mMultiDungeonsView.mMailNotificationNode.SetActive (true);
			mMultiDungeonsView.mMailNotificationCount.text = CommonMailApp.Instance.NewMailNumber.ToString();
		}
	}

	private void _OnQuitDelegate (GameObject go)
	{
        MultiBaseApp app = SceneBridge.Instance.BaseApp as MultiBaseApp;
        app.Quit();
	}

	private void _OnRequirePKDelegate (GameObject btn)
	{
		GUIBridge.Instance.ShowSystemTips(Vector3.zero, "此功能尚未开放！",
		                                  GUIBridge.UI_Root, false);
	}

	/// <summary>
	/// The interaction panel closes before the gift check, so it is hidden even when no gift can be
	/// sent. The recipient is the first dictionary entry that is not the local player, not
	/// necessarily the icon that was clicked.
	/// </summary>
	private void _OnSendGiftDelegate (GameObject go)
	{
		CloseInteracationManagerView ();
		MultiDungeonsApp app = SceneBridge.Instance.BaseApp as MultiDungeonsApp;
		if (!mPlayerController.CanSendGift) {
			return;
		}
		MultiDungeonsController place = null;
		foreach (KeyValuePair<int, MultiController> pair in mPlayerControllerList) {
			if (pair.Key != mPlayerController.PlayerIdx)
			{
				place = pair.Value as MultiDungeonsController;
				break;
			}
		}
		
		if (place != null)
		{
			mPlayerController.SendGiftToPlayer(place.PlayerIdx);
		}
	}
	
	private void _OnSendEmoticonDelegate (GameObject go)
	{
		int idx = 0;
		// The emoticon id comes from the clicked object's name; a non-numeric name logs an error
		// and sends nothing.
		if (int.TryParse (go.name, out idx))
		{
			NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsFace(idx));
		}
		else 
		{
			LogListener.LogError("表情发送失败!");
		}
	}

	/// <summary>
	/// Acts as a toggle. All selections and both panels are cleared first, and the interaction
	/// panel's name remembers the last clicked object. Clicking that same object again leaves
	/// everything closed and resets the marker. A different object gets selected and opens the
	/// emoticon list for the local player or the interaction panel for others. The clicked object
	/// must be a child of the UI_MultiDunPlayer icon.
	/// </summary>
	private void _OnPlayerSelectedDelegate (GameObject go)
	{
		Transform tempTransform = go.transform;
		for (int i = 0; i < mPlayerList.Count; i++) {
			mPlayerList [i].CancleSelect ();
		}
		mMultiDungeonsView.mInteracationManagerView.SetActive (false);
		mMultiDungeonsView.mEmoctionManagerView.HideEmoticonList ();
		string tgName = mMultiDungeonsView.mInteracationManagerView.name;
		UI_MultiDunPlayer tempPlayer = tempTransform.parent.GetComponent<UI_MultiDunPlayer> ();
		if (tgName != go.name) {
			tempPlayer.Select ();
			if (tempPlayer.IsPlayerSelef) {
				mMultiDungeonsView.mEmoctionManagerView.ShowEmoticonList ();	
			} else {
				mMultiDungeonsView.mInteracationManagerView.SetActive (true);
				Vector3 translate = tempTransform.position;
				// Places the panel 194 units to the left of the icon, scaled by the UI root's x
				// scale so the gap stays constant in UI space, with z flattened to 0.
				mMultiDungeonsView.mInteracationManagerView.transform.position = new Vector3 (translate.x - GUIBridge.UI_Root.localScale.x * 194 , translate.y, 0);
			}
			mMultiDungeonsView.mInteracationManagerView.name = go.name;
		} else {
			mMultiDungeonsView.mInteracationManagerView.name = "-999";
		}
	}
	
	// 邀请玩家组队UI
	public void ShowBossInvitationCount(string msg)
	{
		mShowInvitaPlayerCountTime = GameClient.ServerTime;
		mMultiDungeonsView.mInvitePlayerCount.SetActive(true);
		mMultiDungeonsView.mInvitePlayerCountText.text = msg;
	}
	
	// 发送队长ID
	public void ShowInvitationPlayerIcon(int playerIconIdx, UIEventListener.VoidDelegate callback)
	{
		mMultiDungeonsView.mInvitePlayer.gameObject.SetActive(true);
		
		string iconSprite = string.Empty;
		// A missing hero logs the index and falls back to a fixed sprite name, so an icon is still
		// requested.
		WelbeDex.Classes.DataDesc.Serialize.Hero hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(playerIconIdx);
		if (hero == null)
		{
			LogListener.LogError("无效 iconIdx = " + playerIconIdx);
			iconSprite = "tx0001";
		}
		else
		{
			iconSprite = hero.Icon;
		}
		
		UITexture playerIconTex = mMultiDungeonsView.mInvitePlayer.PlayerIcon;
		// The texture loads asynchronously and is applied only if it is not null, so the previous
		// texture stays visible until then.
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, iconSprite, delegate(Texture tex)
        {
			if (tex != null)
            {
				playerIconTex.mainTexture = tex;
			}
			
		});
		
		
		UIEventListener.Get(playerIconTex.gameObject).onClick = _OnShowInvitationPlayerIconClickedHandler;
		// Each call replaces the stored callback; the click handler hides the icon before invoking
		// it.
		mInvitationPlayerIconDelegate = callback;
	}
	
	private void _OnShowInvitationPlayerIconClickedHandler(GameObject btn)
	{
		mMultiDungeonsView.mInvitePlayer.gameObject.SetActive(false);
		if (mInvitationPlayerIconDelegate != null)
		{
			mInvitationPlayerIconDelegate(btn);
		}
	}
	
	void Update()
	{
		long curTime = GameClient.ServerTime;
		
		if (mMultiDungeonsView.mInvitePlayerCount.activeSelf && (curTime - mShowInvitaPlayerCountTime) >= 5*1000)
		{
			mMultiDungeonsView.mInvitePlayerCount.SetActive(false);
		}

		if (mBossMissingTime > 0)
		{
			// Clamps a negative remainder to 0; for example, an end time of 10000 at server time
			// 10500 gives 0, which sends the logout once and clears the field so it is not sent
			// again.
			long cutdown = (long)Mathf.Max(0f, mBossMissingTime - curTime);
			UpdateBossMissingTime(cutdown);
			if (cutdown == 0)
			{
				MultiDungeonsApp app = SceneBridge.Instance.BaseApp as MultiDungeonsApp;
				app.SendLogoutBossAreanMessage();
				mBossMissingTime = 0;
			}
		}
		else if (mSettlementTime > 0)
		{
			long cutdown = (long)Mathf.Max(0f, mSettlementTime - curTime);
			UpdateSettlementTime(cutdown);
		}
	}
	
	public void ShowMultiDungeonUI()
	{
		mMultiDungeonsView.gameObject.SetActive(true);
		MultiBaseApp multiBaseApp = SceneBridge.Instance.BaseApp as MultiBaseApp;
		multiBaseApp.ShowTopView();
	}

	// 显示玩家列表
	public void ShowNetPlayerList ()
	{
		mMultiDungeonsView.mNetPlayerGrid.gameObject.SetActive (true);
	}
	
	// 隐藏玩家列表
	public void HideNetPlayerList ()
	{
		mMultiDungeonsView.mNetPlayerGrid.gameObject.SetActive (false);
	}

	public void UpdateChatContent(string curChat, UI_GuildChat_Logic.ChatType chatType)
	{
		// An empty string clears the label and skips the prefix logic.
		if(curChat == string.Empty)
		{
			mMultiDungeonsView.mChatContent.text = curChat;
			return;
		}

		string prefix = string.Empty;

		switch (chatType)
		{
		case UI_GuildChat_Logic.ChatType.WorldChat:
			// The localized string for this chat type, built with an empty argument, acts as a
			// marker: text that already contains it is shown as it is, and any other text is
			// simplified and wrapped. Chat types not listed leave prefix empty, which clears the
			// label.
			prefix = LTLocalization.Get(920560008, prefix);
			if(curChat.Contains(prefix))
			{
				prefix = curChat;
			}else
			{
				prefix = LTLocalization.Get(920560008, GUIBridge.SimplifyChatContent(curChat));
			}
			break;
			
		case UI_GuildChat_Logic.ChatType.GuildChat:
			prefix = LTLocalization.Get(920560009, prefix);
			if(curChat.Contains(prefix))
			{
				prefix = curChat;
			}else
			{
				prefix = LTLocalization.Get(920560009, GUIBridge.SimplifyChatContent(curChat));
			}
			break;
			
		case UI_GuildChat_Logic.ChatType.CampsiteChat:
			prefix = LTLocalization.Get(920560011, prefix);
			if(curChat.Contains(prefix))
			{
				prefix = curChat;
			}else
			{
				prefix = LTLocalization.Get(920560011, GUIBridge.SimplifyChatContent(curChat));
			}
			break;
		}
		
		mMultiDungeonsView.mChatContent.text = prefix;
	}

	private void _OnChatDelegate(GameObject btn)
	{
		AppBridge.Instance.ChatUIBridge.OpenUI(UI_GuildChat_Logic.ChatType.WorldChat, this._OnChatQuitDelegate);
	}

	private void _OnChatQuitDelegate(GameObject btn)
	{
		AppBridge.Instance.ChatUIBridge.CloseUI();

		string curChat = string.Empty;

		if(AppBridge.Instance.ChatUIBridge.ChatList != null)
		{
			int count = AppBridge.Instance.ChatUIBridge.ChatList.Count;
			// Shows the newest entry as the sender name and content joined by a full-width colon;
			// a null or empty list gives the empty string, which clears the label.
			if(count > 0)
				curChat = AppBridge.Instance.ChatUIBridge.ChatList[count - 1].SenderName + "："
					+ AppBridge.Instance.ChatUIBridge.ChatList[count - 1].Context;
		}
		this.UpdateChatContent(curChat, AppBridge.Instance.ChatUIBridge.ChatType);
	}

	public void ShowDungeonsQuit()
	{
		mMultiDungeonsView.mQuitButtonIcon.spriteName = "likai2";
		mMultiDungeonsView.mQuitButtonText.text = LTLocalization.Get(920140005);
	}

	public void ShowSettlementTime(long time)
	{
		mSettlementTime = time;
		// Shows the value at once instead of waiting for the next Update.
		long cutdown = mSettlementTime - GameClient.ServerTime;
		UpdateSettlementTime(cutdown);
	}

	public void ShowBossMissingTime(long time)
	{
		mBossMissingTime = time;
		// Update ticks from here and sends the logout message when the countdown reaches zero; a
		// time of 0 or less keeps Update from counting down.
		long cutdown = mBossMissingTime - GameClient.ServerTime;
		UpdateBossMissingTime(cutdown);
	}

	public void HideBossMissingTime()
	{
		mBossMissingTime = 0;
		// Hides the shared countdown node even while a settlement countdown is set, though Update
		// shows it again on the next frame if mSettlementTime is above 0.
		mMultiDungeonsView.mSeasonCutdownNode.SetActive(false);
	}

	/// <summary>
	/// Both countdown writers share one node and label, so whichever runs last in a frame is what
	/// shows.
	/// </summary>
	private void UpdateSettlementTime(long cutdown)
	{
		mMultiDungeonsView.mSeasonCutdownNode.SetActive(true);
        mMultiDungeonsView.mSeasonCutdownValue.text = LTLocalization.Get(920950065, TUtils.FormatTime(cutdown, "mm:ss"));
    }
	
	private void UpdateBossMissingTime(long cutdown)
	{
		mMultiDungeonsView.mSeasonCutdownNode.SetActive(true);
        mMultiDungeonsView.mSeasonCutdownValue.text = LTLocalization.Get(920950069, TUtils.FormatTime(cutdown, "mm:ss"));
    }



	/// <summary>
	/// Sets the grid to 36-unit cells, ten per line, with rows running downward. At least one child
	/// must already exist to serve as the template; otherwise the method returns after the grid
	/// settings. Existing children up to total are enabled, and the rest are cloned from child 0
	/// and named by index. For example, 3 children and total = 5 enable 0 to 2 and add clones "3"
	/// and "4". Children beyond total are left untouched.
	/// </summary>
	public void InitSeekProgress (int total)
	{
		mMultiDungeonsView.mSeekProgressGrid.cellHeight = -36;
		mMultiDungeonsView.mSeekProgressGrid.cellWidth = 36;
		mMultiDungeonsView.mSeekProgressGrid.maxPerLine = 10;
		if (mMultiDungeonsView.mSeekProgressGrid.transform.childCount <= 0)
			return;
		GameObject child = mMultiDungeonsView.mSeekProgressGrid.transform.GetChild (0).gameObject;
		for (int i = 0; i < total; i ++) {
			if (mMultiDungeonsView.mSeekProgressGrid.transform.childCount > i)
			{
				mMultiDungeonsView.mSeekProgressGrid.transform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				GameObject sitem = Instantiate (child) as GameObject;
				sitem.transform.SetParent(mMultiDungeonsView.mSeekProgressGrid.transform);
				sitem.transform.localScale = Vector3.one;
				sitem.transform.localPosition = Vector3.zero;
				sitem.name = i + "";
				sitem.SetActive(true);
			}

		}
		
		mMultiDungeonsView.mSeekProgressGrid.Reposition ();
	}

	public void UpdateSeekProgress (int current)
	{
		// Loops over every child, including any left disabled, and gives the first 'current'
		// children the filled sprite and the rest the empty one.
		for (int i = 0; i < mMultiDungeonsView.mSeekProgressGrid.transform.childCount; i ++) {
			UISprite childIcon = mMultiDungeonsView.mSeekProgressGrid.transform.GetChild (i).GetComponent<UISprite> ();
			if (i < current)
				childIcon.spriteName = "fangjiantansuojindu2";
			else 
				childIcon.spriteName = "fangjiantansuojindu1";
			
			childIcon.MakePixelPerfect ();
		}
	}


	// 培育气泡
	public void ShowDialogue (MultiController target, BaseEvent e, bool isDestroyLast = true, float delayBegin = 0, bool isSkil = false)
	{
		if (target == null || e == null || mMultiDungeonsView == null || mMultiDungeonsView.Herobubble == null) {
			return;
		}
		
		// Range(int, int) excludes the upper bound, so the roll is 0 to 9 and only a 1, one time
		// in ten, shows a bubble.
		if (UnityEngine.Random.Range(0, 10) != 1) {
			return;
		}
		
		WelbeDex.Classes.DataDesc.Serialize.Hero hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy (target.PlayerSprite.Idx);
		if (hero == null) {
			LogListener.LogError("弹出气泡出错！英雄为空 heroIdx = " + target.PlayerSprite.Idx);
			return;
		}
		
		EventTip tip = WelbeDex.Classes.DataDesc.Serialize.EventTip.EventTipFetcher.GetEventTipCopy(hero.EventTipIdx);
		if (tip == null) {
			LogListener.LogError("弹出气泡出错！英雄气泡库为空 hero.EventTipIdx = " + hero.EventTipIdx);
			return;
		}
		
		string text = string.Empty;
		// Event types not listed here, and subtypes with no match, leave the text empty, and the
		// method returns without a bubble.
		switch (e.EventType) {
		case BaseEvent.EType.Card:
			text = tip.CardEventTip;
			break;
		case BaseEvent.EType.Chest:
			text = tip.ChestEventTip;
			break;
		case BaseEvent.EType.ChestMonster:
			text = tip.ChestMonsterEventTip;
			break;
		case BaseEvent.EType.Choose:
			text = tip.ChooseEventTip;
			break;
		case BaseEvent.EType.Heirloom:
			text = tip.HeirloomEventTip;
			break;
		case BaseEvent.EType.SmallEvent:
			// 金钱或体力
			if ((e as SmallEvent).Type == SmallEvent.SEvent.Gold) {
				text = tip.GoldEventTip;
			} else if ((e as SmallEvent).Type == SmallEvent.SEvent.Vit) {
				text = tip.VitTip;
			}
			break;
		case BaseEvent.EType.Trap:
			// 潜伏者陷阱或冰冻陷阱
			if ((e as TrapEvent).Type == TrapEvent.TEType.Lurker) {
				text = tip.LurKerTrapEventTip;
			} else if ((e as TrapEvent).Type == TrapEvent.TEType.Frozen) {
				text = tip.FrozenTrapEventTip;
			}
			break;
		case BaseEvent.EType.Monster:
			if ((e as MonsterEvent).IsBoss) {
				text = tip.BossEventTip;
			} else {
				text = tip.MonsterEventTip;
			}
			break;
		case BaseEvent.EType.ShootBat:
			text = tip.ShootBatEventTip;
			break;
		case BaseEvent.EType.TGTG:
			text = tip.ToggleEventTip;
			break;
		case BaseEvent.EType.TransmitPortal:
			text = tip.TransmitPortalEventTip;
			break;
		case BaseEvent.EType.Warrior:
			text = tip.WarriorEventTip;
			break;
		}

		if (string.IsNullOrEmpty(text))
			return;

		// With isDestroyLast the old bubble is closed first; otherwise an existing bubble that has
		// not finished showing blocks the new one.
		if(isDestroyLast)
			CloseDialogue (target);

		Transform tran = this.transform.Find("Herobubble_" + target.PlayerIdx);
		UI_OnFight_BubbleView oldUIView = null;
		if(tran != null)
		{
			oldUIView = tran.GetComponent<UI_OnFight_BubbleView>();

			if(!oldUIView.ShowOver)
				return;
		}

		// The clone of the hidden Herobubble template is named after the player index so that Find
		// and CloseDialogue can locate it later.
		GameObject newObj = GameObject.Instantiate(mMultiDungeonsView.Herobubble) as GameObject;
		newObj.transform.SetParent(this.transform);
		newObj.transform.localScale = Vector3.one;
		newObj.name = "Herobubble_" + target.PlayerIdx;
		newObj.SetActive(true);

		UI_OnFight_BubbleView view = newObj.GetComponent<UI_OnFight_BubbleView>();
		if (view != null)
			view.OpenUI(target.PlayerSprite, text, delayBegin, isSkil);
	}
	
	/// <summary>
	/// Looks the bubble up by the same name that ShowDialogue gives it; a missing bubble or view
	/// does nothing.
	/// </summary>
	private void CloseDialogue (MultiController target)
	{
		// 关闭气泡
		Transform tran = this.transform.Find("Herobubble_" + target.PlayerIdx);
		if (tran != null)
		{
			UI_OnFight_BubbleView view = tran.GetComponent<UI_OnFight_BubbleView>();
			if(view != null)
			{
				view.ClosedUI();
			}
		}
    }

	/// <summary>
	/// Borrows the bitmap font from the first child label of the rank button; returns null if the
	/// button or the label is missing.
	/// </summary>
	public UIFont BoldFont
	{
		get
		{
			if(mMultiDungeonsView.mRankButton != null)
			{
				UILabel lab = mMultiDungeonsView.mRankButton.transform.GetChild(0).GetComponent<UILabel>();
				if(lab != null)
				{
					return lab.bitmapFont;
				}
			}
			
			return null;
		}

	}
	
	/// <summary>
	/// 下线战场ui
	/// </summary>
	public struct MultiDunPlayerUIData
	{
		public int mPlayerId;
		public string mPlayerIcon;
		public string mPlayerName;
		public bool mIsPlayer;
	}
}
