/*
 * Binds one row of a PVP ranking list: rank number and rank badge, player portrait, name and
 * guild, with a placeholder layout for rows whose player ID is -1. Init sets the row's look once,
 * and picks special colors for the top three ranks or for the local player. Update then shows or
 * hides the portrait every 20 frames, depending on where the row sits in the UI camera's viewport.
 * InDisplayRange reads mDisplayViewVerticalRange, and only Init's valid-player branch sets it.
 */
using UnityEngine;

public class UI_PVPRankingItem : MonoBehaviour 
{
	//默认玩家Id
	private const int mInvaildPlayerID = -1;
	//资源组件
	public GameObject VaildInfoParent;
	public GameObject InvaildInfoParent;
	public UILabel RankingNum;
	public UISprite RankingBgIcon;
	public UILabel PlayerName;
	public UILabel GuildName;
	public UITexture PlayerPortrait;
	public GameObject HightLightBg;
	public GameObject PlayerBg;
   

	private readonly Color mSpecialStatePlayerNameColor = new Color(0.43529412f, 0.33333334f, 0.6156863f);
	private readonly Color mNormalStatePlayerNameColor = new Color(0.9019608f, 0.8392157f, 0.58431375f);
	private readonly Color mSpecialStateGuildNameColor  = new Color(0f, 0f, 0f, 1f);
	private readonly Color mNormalStateGuildNameColor = new Color(1f, 1f, 1f, 1f);

	private Vector2 mDisplayViewVerticalRange;
	/// <summary>
	/// True while the portrait is scaled to zero; Update changes the scale only when this flag and
	/// InDisplayRange disagree.
	/// </summary>
	private bool mPortraitIsHide;

	public void Init (int rankingNum, string playerPortrait, string playerName, string guildName, int playerID)
	{
		RankingNum.text = rankingNum.ToString ();
		SetRankingBg (rankingNum);

		if (playerID == mInvaildPlayerID) {
			VaildInfoParent.SetActive (false);
			InvaildInfoParent.SetActive (true);

			//非有效玩家的信息只需处理美工表现
			HightLightBg.SetActive (rankingNum <= 3);
			PlayerBg.SetActive (false);
		} else {
			VaildInfoParent.SetActive (true);
			InvaildInfoParent.SetActive (false);

			// The portrait loads asynchronously; a null texture keeps whatever the row already
			// showed.
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerPortrait, delegate(Texture tex) 
			{
				if(tex != null)
					PlayerPortrait.mainTexture = tex;
				return;
			});

			var isSelf = playerID == PlayerPrefsBridge.Instance.PlayerIdx;
			// Example: rank 5 for the local player is special, so the name loses its outline,
			// HightLightBg stays off and PlayerBg turns on.
			var isSpecialState = rankingNum <= 3 || isSelf;
			
			PlayerName.text = playerName;
			InitPlayerNameState (isSpecialState);
			GuildName.text = guildName;
			InitGuildNameState (isSpecialState);
			InitItemBg (rankingNum, isSelf);

			// The viewport bounds are set here, so the portrait's first visibility decision is
			// made in Init rather than waiting for the next 20-frame check.
			mDisplayViewVerticalRange = new Vector2 (0.078f, 0.72f);
			if (InDisplayRange) {
				mPortraitIsHide = false;
				PlayerPortrait.transform.localScale = Vector3.one;
			} else {
				mPortraitIsHide = true;
				PlayerPortrait.transform.localScale = Vector3.zero;
			}
		}
	}

	private string mFirstBgIcon = "pvp-paiming1";
	private string mSecondBgIcon = "pvp-paiming2";
	private string mThirdBgIcon = "pvp-paiming3";

	private void SetRankingBg(int rankingNum) {
		// Re-enabled on every call because a reused row may have had its badge hidden for a rank
		// above three.
		RankingBgIcon.gameObject.SetActive (true);
		if (rankingNum == 1) {
			RankingBgIcon.spriteName = mFirstBgIcon;
		} else if (rankingNum == 2) {
			RankingBgIcon.spriteName = mSecondBgIcon;
		} else if (rankingNum == 3) {
			RankingBgIcon.spriteName = mThirdBgIcon;
		} else {
			RankingBgIcon.gameObject.SetActive(false);
		}
		// Resizes the sprite to its native size after the sprite name changes.
		RankingBgIcon.MakePixelPerfect ();
	}

	private void InitItemBg(int rankingNum, bool isPlayer)
	{
		var isSpecial = rankingNum <= 3;
		HightLightBg.SetActive (isSpecial);
		var isPlayerSelf = isPlayer;
		PlayerBg.SetActive (isPlayerSelf);
	}

	private void InitPlayerNameState(bool isSpecialState)
	{
		if (isSpecialState) {
			PlayerName.color = mSpecialStatePlayerNameColor;
			PlayerName.effectStyle = UILabel.Effect.None;
		} else {
			PlayerName.color = mNormalStatePlayerNameColor;
			PlayerName.effectStyle = UILabel.Effect.Outline8;
		}
	}

	private void InitGuildNameState(bool isSpecialState)
	{
		if (isSpecialState) {
			GuildName.color = mSpecialStateGuildNameColor;
			GuildName.effectStyle = UILabel.Effect.None;
		} else {
			GuildName.color = mNormalStateGuildNameColor;
			GuildName.effectStyle = UILabel.Effect.Outline8;
		}
	}
	
	void Update () 
	{
		//节省性能
		if (Time.frameCount % 20 == 0) {
			if (mPortraitIsHide && InDisplayRange) {
				mPortraitIsHide = false;
				PlayerPortrait.transform.localScale = Vector3.one;
			} else if (!mPortraitIsHide && !InDisplayRange) {
				mPortraitIsHide = true;
				PlayerPortrait.transform.localScale = Vector3.zero;
			}
		}
	}

	private bool InDisplayRange {
		get {
			var viewPos = GUIBridge.Instance.UICamera.WorldToViewportPoint (gameObject.transform.position);
			// Compares viewport x with the first component and viewport y with the second.
			// Example: with bounds (0.078, 0.72), a row at viewport (0.5, 0.8) fails the check and
			// its portrait is scaled to zero.
			return viewPos.x > mDisplayViewVerticalRange.x && viewPos.y < mDisplayViewVerticalRange.y;
		}
	}
}
