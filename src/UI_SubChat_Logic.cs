/*
 * Drives one chat-message row. OpenUI takes a ChatUIBridge.ChatInfo and copies the sender name,
 * HH:mm time and text into every matching label of the UI_SubChat_View on the same object. It then
 * loads the portrait asynchronously and lays out either the own-message bubble (portrait on the
 * right) or the other-player bubble (portrait on the left). The layout step sizes the bubble from
 * the measured text and stores its height in ChatUIHeight. The sending and send-failed tips read
 * which bubble is active, so they need the view that OpenUI looks up. Update hides the portrait
 * while the row sits outside a vertical viewport band.
 */
using UnityEngine;

public class UI_SubChat_Logic : MonoBehaviour
{
	private UI_SubChat_View mView;

	private ChatUIBridge.ChatInfo mChatInfo;

	public string SpeakerName
	{
		get { return mSpeakerName; }
	}

	/// <summary>
	/// Portrait local positions: the left one is used for other players' messages and the right one
	/// for the player's own.
	/// </summary>
	private Vector3 mLeftPortraitPos = Vector3.left * 25;
	private Vector3 mRightPortraitPos = Vector3.right * 490;

	private Vector2 mChatBgMaxSize = new Vector2(458, 138);
	/// <summary>
	/// Wrap width in pixels. Text measured at or above this width is wrapped, and the bubble width
	/// is capped to it.
	/// </summary>
	private int mChatContentMaxSize = 423;

	private Vector2 mChatBgMinSize = new Vector2(96 , 80);
	private Vector3 mChatBgHeightSize = new Vector3(14 , 115 ,138);

	private Vector3 mContentHeightSize = new Vector3(33 ,60 , 96);

	private Vector2 mChangeLineLimit = new Vector2(38 , 76);

	private float mChatUIHeight;

	private string mSpeakerName;

	/// <summary>
	/// Viewport y band as (lower, upper) inside which the portrait is shown.
	/// </summary>
	private Vector2 mVaildViewPort = new Vector2(0.312f , 0.85f);

	/// <summary>
	/// Other-player bubble padding: width is label width + 36, and height is 46 + 28 per text line.
	/// </summary>
	private int mOtherPlayerBgWidthAdjust = 36;
	private int mOtherPlayerBgHeightAdjust = 28;
	private int mOtherPlayerBgBaseHeight = 46;
		
	private int mPlayerselfBgWidthAdjust = 44;
	private int mPlayerselfBgBaseHeight = 50;
	private int mPlayerselfBgHeightAdjust = 26;

	protected void Update()
	{
		if(mView == null)
			return;
		
		// Viewport coordinates place the row's y from 0 at the bottom to 1 at the top of the UI
		// camera.
		Vector3 scrPos = GUIBridge.Instance.UICamera.WorldToViewportPoint(transform.position);

		// A y that lies exactly on a band edge matches neither branch, so the portrait keeps its
		// current state.
		if(scrPos.y < mVaildViewPort.x|| scrPos.y > mVaildViewPort.y)
		{
			mView.PlayerPortrait.enabled = false;
		}
		else if(scrPos.y > mVaildViewPort.x && scrPos.y < mVaildViewPort.y)
		{
			mView.PlayerPortrait.enabled = true;
		}
	}


	public void OpenUI(ChatUIBridge.ChatInfo chatInfo , UIEventListener.VoidDelegate sendAgainDelegate)
	{
		mChatInfo = chatInfo;

		bool isSelf = chatInfo.IsSelf;
		string userHead = chatInfo.Icon;
		string userName =chatInfo.SenderName;
		string chatContent = chatInfo.Context;
		ChatSendState state = chatInfo.SendState;
		long time = chatInfo.ReciveTime;

		mSpeakerName = chatInfo.SenderName;

		// The view is looked up only here, so Update does nothing until OpenUI has run.
		mView = (UI_SubChat_View)gameObject.GetComponent<UI_SubChat_View>();

		if(mView == null)
			return;

		UIEventListener.Get(mView.SendFailTips).onClick = sendAgainDelegate;

		for (int i = 0; i < mView.PlayerName.Length; i++)
		{
			mView.PlayerName[i].text = userName;
			
		}

		for (int i = 0; i < mView.ChatTime.Length; i++)
		{
			mView.ChatTime[i].text = CalculateChatTime(time);
			
		}

		for (int i = 0; i < mView.ChatContent.Length; i++)
		{
			mView.ChatContent[i].text = chatContent;
		}
		
		// The texture arrives later. A null result keeps whatever portrait is already set.
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, userHead, (Texture tex) => {
			if(tex != null)
			{
				mView.PlayerPortrait.mainTexture = tex;
			}
		});


		// Both tips are reset first. Only the Sending state shows a tip; SendSuccess leaves none.
		CloseSendFailTips();
		CloseSendingTips();
		if(state == ChatSendState.Sending)
		{
			ShowSendingTips();
		}
		
		SetChatLayout(isSelf , chatContent);
		
		UIEventListener.Get(mView.PlayerPortrait.gameObject).onClick = AppBridge.Instance.FriendBridge._OnSearchFriend;
	}

	public float ChatUIHeight
	{
		get
		{
			return mChatUIHeight;
		}
	}

	public string CalculateChatTime(long chatTime)
	{
		string result = string.Empty;

		result = TUtils.FormatTimeToDataTime(chatTime).ToString("HH:mm");

		return result;
	}

	public void ClosedUI(float delayTime = 1.0f)
	{
		Destroy(gameObject , delayTime);
	}

	private void SetChatLayout(bool isPlayerself , string chatContent)
	{
		if(isPlayerself)
		{
			SetPlayerselfLayout();
		}
		else
		{
			SetOtherLayout(); 
		}
	}

	/// <summary>
	/// Own messages use ChatContent[1] and SendingCircle[0]. Other-player messages use
	/// ChatContent[0] and SendingCircle[1].
	/// </summary>
	private void SetPlayerselfLayout()
	{
		mView.PlayerPortrait.transform.localPosition =mRightPortraitPos;
		mView.SelfBgParent.SetActive(true);
		mView.SendingCircle[1].gameObject.SetActive(false);
		mView.SendingCircle[0].gameObject.SetActive(true);
		mView.SendingCircle[0].MakePixelPerfect();
		
		string content = mView.ChatContent[1].text;
		
		// This loads the label's font settings into NGUIText so that CalculatePrintedSize measures
		// with them.
		mView.ChatContent[1].UpdateNGUIText();
		
		if(NGUIText.CalculatePrintedSize(content).x >= mChatContentMaxSize)
		{	
			mView.ChatContent[1].overflowMethod = UILabel.Overflow.ResizeHeight;
			mView.ChatContent[1].alignment = NGUIText.Alignment.Left;
			// Height is set before width because GetSelfContentLabelHeight counts lines from the
			// label's width before it is capped.
			mView.ChatContent[1].height = GetSelfContentLabelHeight();
			mView.ChatContent[1].width = mChatContentMaxSize;
			
			mView.ChatContent[1].transform.localPosition += Vector3.right * 2;
		}
		
		// Example: an unwrapped label 200 wide gives a bubble 244 wide, and a wrapped one gives
		// 423 + 44 = 467.
		mView.SelfBg.width = Mathf.Min(mChatContentMaxSize , mView.ChatContent[1].width) + mPlayerselfBgWidthAdjust;
		mView.SelfBg.height = GetSelfBgHeight();
		
		mChatUIHeight = mView.SelfBg.height;
	}

	private int GetSelfContentLabelHeight()
	{
		int result = 0;
		
		UILabel label = mView.ChatContent[1];
		
		int oneLineAdjustValue = label.fontSize + label.spacingY;
		
		int lineCount = 1;
		
		// Each extra 423 pixels adds a line. Example: width 900 gives 2 at 477, then 3 at 54, so 3
		// lines.
		for(int width = label.width ; width > mChatContentMaxSize ; width -= mChatContentMaxSize)
		{
			lineCount ++;
		}
		
		// The line count is capped by the label's maxLineCount, then multiplied by one line's
		// height (font size + line spacing).
		lineCount = Mathf.Min(lineCount , mView.ChatContent[1].maxLineCount );
		
		result = oneLineAdjustValue * lineCount;
		
		return result;
	}

	private int GetSelfBgHeight()
	{
		int result = 0;
		
		
		UILabel label = mView.ChatContent[1];
		
		int oneLineAdjustValue = label.fontSize + label.spacingY;
		
		// Integer division. Example: height 60 with font 26 and spacing 4 gives 2 lines, so the
		// bubble height is 46 + 28 × 2 = 102.
		int lineCount = mView.ChatContent[1].height / oneLineAdjustValue;
		
		result = mOtherPlayerBgBaseHeight + mOtherPlayerBgHeightAdjust * lineCount;
		
		return result;
	}

	private void SetOtherLayout()
	{
		mView.PlayerPortrait.transform.localPosition =mLeftPortraitPos;
		mView.OtherBgParent.SetActive(true);
		mView.SendingCircle[0].gameObject.SetActive(false);
		mView.SendingCircle[1].gameObject.SetActive(true);
		
		mView.SendingCircle[1].MakePixelPerfect();
		
		string content = mView.ChatContent[0].text;
		
		mView.ChatContent[0].UpdateNGUIText();
		
		if(NGUIText.CalculatePrintedSize(content).x >= mChatContentMaxSize)
		{	
			mView.ChatContent[0].overflowMethod = UILabel.Overflow.ResizeHeight;
			mView.ChatContent[0].height = GetOtherContentLabelHeight();
			mView.ChatContent[0].width = mChatContentMaxSize;
		}
		
		// Same sizing rule as the own bubble, with 36 of width padding.
		mView.OtherBg.width =  Mathf.Min(mChatContentMaxSize , mView.ChatContent[0].width) + mOtherPlayerBgWidthAdjust;
		mView.OtherBg.height = GetOtherBgHeight();

		mChatUIHeight = mView.OtherBg.height;
	}

	private int GetOtherBgHeight()
	{
		int result = 0;
		
		
		UILabel label = mView.ChatContent[0];
		
		int oneLineAdjustValue = label.fontSize + label.spacingY;
		
		int lineCount = mView.ChatContent[0].height / oneLineAdjustValue;
		
		result = mOtherPlayerBgBaseHeight + mOtherPlayerBgHeightAdjust * lineCount;
		
		return result;
	}

	private int GetOtherContentLabelHeight()
	{
		int result = 0;
		
		UILabel label = mView.ChatContent[0];
		
		int oneLineAdjustValue = label.fontSize + label.spacingY;
		
		int lineCount = 1;
		
		for(int width = label.width ; width > mChatContentMaxSize ; width -= mChatContentMaxSize)
		{
			lineCount ++;
		}
		
		lineCount = Mathf.Min(lineCount , mView.ChatContent[0].maxLineCount );
		
		result = oneLineAdjustValue * lineCount;
		
		return result;
	}

	public void ShowSendingTips()
	{
		mView.SendingTips.SetActive(true);

		// The active bubble tells the side: SelfBg active means an own message.
		bool isSelf = mView.SelfBg.gameObject.activeInHierarchy ;

		mView.SendingCircle[0].gameObject.SetActive(isSelf);
		mView.SendingCircle[1].gameObject.SetActive(!isSelf);
	}

	public void CloseSendingTips()
	{
		mView.SendingTips.SetActive(false);
	}

	public void ShowSendFailTips()
	{
		mView.SendFailTips.SetActive(true);

		bool isSelf = mView.SelfBg.gameObject.activeInHierarchy ;

		UISprite bg = isSelf ? mView.SelfBg : mView.OtherBg;

		// The tip goes left of own bubbles (-1) and right of other-player bubbles (+1).
		int side = isSelf ? -1 : 1;

		Vector2 adjustSize = new Vector2(200 , 20);
		float viceSideX = 220;

		// Example: an other-player bubble at x 60 and width 236 gives 60 + 336 = 396, which is
		// kept.
		Vector3 pos = bg.transform.localPosition + side * (bg.width + adjustSize.x / 2) * Vector3.right;

		// If the side position leaves the 0 to 460 range, the tip moves to x 220, 10 units below
		// the bubble's bottom.
		if(pos.x <= 0 || pos.x >= 460)
		{
			pos = Vector3.right * viceSideX + Vector3.up * (bg.transform.localPosition.y - bg.height - adjustSize.y / 2);
		}
		mView.SendFailTips.transform.localPosition = pos;
		               
	}

	public void CloseSendFailTips()
	{
		mView.SendFailTips.SetActive(false);
	}

	public ChatUIBridge.ChatInfo MChatInfo
	{
		get
		{
			return mChatInfo;
		}
	}

	/// <summary>
	/// In OpenUI, Sending shows the sending tip, and any other state shows none.
	/// </summary>
	public enum ChatSendState
	{
		Sending,
		SendSuccess
	}
}
