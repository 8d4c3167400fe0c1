/*
 * Fills one result slot of a gold-buying panel from a BuyGold record, and drives its selection
 * visuals through a sibling UI_BuyGold_ResultItem_View component. SetValue fills the slot at once.
 * ChangeReward starts a coroutine that waits, spins the slot with its TweenRotation and swaps in
 * the new record's icon, reward text and background partway through the spin. Both paths store the
 * record's Idx, map its sprite name to a ResultType, and show the double-rewards marker when that
 * Idx is at most doubleId. The Active, Deactive and Recover methods toggle the selection highlight
 * separately.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BuyGold_ResultItem_Logic : MonoBehaviour {
	public enum ResultType {
		BlueSprite = 0,
		GreenSprite,
		YellowSprite,
		RockBaby1,
		RockBaby2,
		RockBaby3
	}

	public int ResultId {
		get { return mResultId; }
	}

	public ResultType CurResultType {
		get { return this.mCurResultType; }
	}

	UI_BuyGold_ResultItem_View mView;
	
	/// <summary>
	/// Set only by GetType from the sprite name. An unrecognized name logs a warning and leaves the
	/// previous value, which is BlueSprite (the enum default) if nothing was set before.
	/// </summary>
	ResultType mCurResultType;
	
	private int mResultId;
	
	/// <summary>
	/// Sprite name that GetResultIcon returns for a free-replay record. _ChangeReward compares the
	/// assigned sprite name against it to decide whether to show the PlayAgain object.
	/// </summary>
	private string mPlayAgainRes = "playAgain";

	private void Awake() {
		this.mView = gameObject.GetComponent<UI_BuyGold_ResultItem_View>();
	}

	/// <summary>
	/// Fetches the view again if it is still null, because Unity skips Awake on an inactive object,
	/// so this can run before Awake. The icon is made pixel-perfect and then forced to width 46,
	/// and the selection highlight is always cleared.
	/// </summary>
	public void SetValue(BuyGold result, int doubleId) {
		if (this.mView == null) {
			this.mView = gameObject.GetComponent<UI_BuyGold_ResultItem_View>();
		}

		this.mResultId = result.Idx;
		this.mView.TypeIcon.spriteName = result.Name;
		this.mView.TypeIcon.MakePixelPerfect();
		this.mView.TypeIcon.width = 46;

		this.mView.TypeRequest.text = LTLocalization.Get(920000009, result.NeedGoods[1]);
		this.mView.TypeRequest.MakePixelPerfect();
		this.mView.RewardValue.text = this.GetRewardCount(result);
		this.mView.RewardValue.MakePixelPerfect();
		
		this.mView.SelectedState.gameObject.SetActive(false);
		
		this.GetType(result.Name);
		// Ids at or below doubleId get the marker: with doubleId 3, Idx 2 shows it and Idx 4 hides
		// it.
		if (mResultId <= doubleId) {
			this.mView.DoubleRewardsState.gameObject.SetActive(true);
		} else {
			this.mView.DoubleRewardsState.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Maps a sprite name to ResultType by exact string match. It takes a string parameter, so it
	/// is an overload and does not replace object.GetType().
	/// </summary>
	private void GetType(string typeIcon) {
		switch (typeIcon) {
		case "jinbiguai11":
			this.mCurResultType = ResultType.BlueSprite;
			break;
		
		case "jinbiguai22":
			this.mCurResultType = ResultType.GreenSprite;
			break;
		
		case "jinbiguai33":
			this.mCurResultType = ResultType.YellowSprite;
			break;
		
		case "yaogunbaobao1":
			this.mCurResultType = ResultType.RockBaby1;
			break;
		
		case "yaogunbaobao2":
			this.mCurResultType = ResultType.RockBaby2;
			break;
		
		case "yaogunbaobao3":
			this.mCurResultType = ResultType.RockBaby3;
			break;
		
		default:
			LogListener.LogWarning("错误的结果图标: " + typeIcon);
			break;
		}
	}

	/// <summary>
	/// Uses the first nonzero amount in the order gold, vigor, diamond. If all three are zero, the
	/// text is "0".
	/// </summary>
	private string GetRewardCount(BuyGold result) {
		int resultCount = 0;

		if (result.RewardGold != 0) {
			resultCount = result.RewardGold;
			
		} else if (result.RewardVigor != 0) {
			resultCount = result.RewardVigor;
		
		} else if (result.RewardDiamond != 0) {
			resultCount = result.RewardDiamond;
		
		}

		// Values below 10000 are printed plainly, so 9999 gives "9999".
		if (resultCount < 10000) {
			return resultCount.ToString();
		} 
			
		// From 10000 up, the digits are split around one comma. For 12345: thoursand is 12,
		// hundred is 123-120=3, tens is 1234-1200-30=4 and unit is 5, giving "12,345".
		int thoursand = resultCount / 1000;
		int hundred = resultCount / 100 - thoursand * 10;
		int tens = resultCount / 10 - thoursand * 100 - hundred * 10;
		int unit = resultCount % 10;
		
		return thoursand + "," + hundred + "" + tens + "" + unit ;
	}

	/// <summary>
	/// Shows the highlight at zero scale and sets full scale after delayActive seconds. Invoke
	/// finds _ActiveState by its name string, so renaming that method means changing this string
	/// too.
	/// </summary>
	public void ActiveSelectedState(float delayActive = 0) {
		this.mView.SelectedState.gameObject.SetActive(true);
		this.mView.SelectedState.transform.localScale = Vector3.zero;
		Invoke("_ActiveState", delayActive);

	}

	private void _ActiveState() {
		this.mView.SelectedState.transform.localScale = Vector3.one;
	}

	public void DeactiveSelectedState() {
		this.mView.SelectedState.gameObject.SetActive(false);
	}

	public void RecoverState() {
		this.mView.SelectedState.gameObject.SetActive(false);
		this.mView.UnSelectTips.gameObject.SetActive(false);
	}

	/// <summary>
	/// Idx is stored at once, so ResultId already reports the new record while the visuals still
	/// show the old one until the delayed coroutine runs.
	/// </summary>
	public void ChangeReward(float delayChange, BuyGold result, int doubleId, bool enterCreazyMode) {
		this.mResultId = result.Idx;
		StartCoroutine(_ChangeReward(delayChange, result, doubleId, enterCreazyMode));
	}

	private IEnumerator _ChangeReward(float delayChange, BuyGold result, int doubleId, bool enterCreazyMode) {
		yield return new WaitForSeconds(delayChange);
		

		TweenRotation totation = gameObject.GetComponent<TweenRotation>();
		totation.ResetToBeginning();
		totation.PlayForward();
		// The visuals are swapped a quarter of the way through the rotation tween.
		yield return new WaitForSeconds(totation.duration * 0.25f);
		this.mView.TypeIcon.spriteName = result.Name;
		this.mView.TypeIcon.MakePixelPerfect();
		this.mView.TypeIcon.width = 46;
		
		this.mView.RewardsIcon.gameObject.SetActive(true);
		this.mView.PlayAgain.gameObject.SetActive(false);

		this.mView.RewardsIcon.spriteName = this.GetResultIcon(result);
		this.mView.RewardsIcon.MakePixelPerfect();
		this.mView.RewardsIcon.width = 40;
		
		// A record with only FreeAmount gets mPlayAgainRes, so the icon and number are replaced by
		// the PlayAgain object. A record with no reward at all gets an empty sprite name and takes
		// the else branch.
		if (this.mView.RewardsIcon.spriteName == this.mPlayAgainRes) {
			this.mView.RewardsIcon.gameObject.SetActive(false);
			this.mView.RewardValue.gameObject.SetActive(false);
			this.mView.PlayAgain.gameObject.SetActive(true);
		}
		else {
			this.mView.RewardsIcon.gameObject.SetActive(true);
			this.mView.RewardValue.gameObject.SetActive(true);
			this.mView.PlayAgain.gameObject.SetActive(false);
		}

	
		this.mView.TypeRequest.text = LTLocalization.Get(920000009, result.NeedGoods[1]);
		this.mView.TypeRequest.MakePixelPerfect();
		
		// Each branch sets all three properties, so every call fully resets the look, whatever
		// mode was shown before.
		if (enterCreazyMode) {
			this.mView.BottomBG.spriteName = "fengkuangyaobai-diban";
			this.mView.RewardBG.enabled = false;
			this.mView.RewardValue.color = Color.yellow;
		}
		else {
			this.mView.BottomBG.spriteName = "goumaijinbi3";
			this.mView.RewardBG.enabled = true;
			this.mView.RewardValue.color = Color.white;
		}

		this.mView.RewardValue.text = this.GetRewardCount(result);
		this.mView.RewardValue.MakePixelPerfect();

		this.mView.UnSelectTips.gameObject.SetActive(false);
	
		this.mView.SelectedState.gameObject.SetActive(false);

		this.GetType(result.Name);
		
		if (mResultId <= doubleId) {
			this.mView.DoubleRewardsState.gameObject.SetActive(true);
		} else {
			this.mView.DoubleRewardsState.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the same priority as GetRewardCount, with FreeAmount as a fourth choice. Returns an
	/// empty string when all four are zero.
	/// </summary>
	public string GetResultIcon(BuyGold result) {
		string res = string.Empty;
		
		if (result.RewardGold != 0) {
			res = "z_jinbi1.psd";
		} else if (result.RewardVigor != 0) {
			res = "quanshui5.psd";
		} else if (result.RewardDiamond != 0) {
			res = "dazuanshi";
		} else if (result.FreeAmount != 0) {
			res = this.mPlayAgainRes;
		}

		return res;
		
	}

	public void ActiveSelectState() {
		this.mView.SelectedState.gameObject.SetActive(true);
	}

	public void ActiveUnselectTips() {
		this.mView.UnSelectTips.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Also true during the zero-scale delay started by ActiveSelectedState, because the object is
	/// already active then.
	/// </summary>
	public bool SelectState {
		get { return this.mView.SelectedState.gameObject.activeSelf; }
	}
}
