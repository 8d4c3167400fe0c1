/*
 * Runs a three-slot gold-draw panel. OpenUI lays out the result items in a three-column grid,
 * wires the buttons and spawns the ambient effects. BeginGame then starts three JumpSprite
 * highlighters hopping across the items, and Update steps a GameState machine on mAnimTime and
 * mNextStateTime: it reveals one flower per slot at fixed times, shows the rewards, may play an
 * enter or exit crazy-mode coroutine, and returns to Ready through WaitToRetry. Rebegin resets the
 * visuals for the next round. Effects the panel owns are kept in mEffecctList and destroyed on
 * close or destroy, and the mode-switch coroutines read the results stored by SetResultListCache.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BuyGold_Logic : BaseUIView
{
	#region protected var hierarchy

	/// <summary>
	/// Looked up in OpenUI; the other methods use it without a null check, so OpenUI must run
	/// before any of them.
	/// </summary>
	private UI_BuyGold_View mView;

	private GameState mCurState;

	/// <summary>
	/// Clip name looked up on each turn-light Animation in UpdateTurnLight to change its playback
	/// speed.
	/// </summary>
	private const string TurnLightAnimClip = "Fx_ui_buy_gold_turn";

	/// <summary>
	/// One highlighter per flower slot; index i matches FloorResultIcon[i] and the value of
	/// mActiveFlowerIdx during the reveal.
	/// </summary>
	private JumpSprite[] mJumpSprite;

	/// <summary>
	/// Absolute Time.time deadline that Update compares against to leave the settlement and
	/// mode-switch states.
	/// </summary>
	private float mNextStateTime;

	private System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic> mResultItemList;

	/// <summary>
	/// Effects owned by the panel for a round; they are destroyed in CloseUI, Rebegin and
	/// OnDestroy.
	/// </summary>
	private System.Collections.Generic.List<GameObject> mEffecctList;

	private GameObject mTurnLightFx;

	private ParticleSystem[] mTurnLightPS;

	private Animation[] mTurnLightAnim;

	/// <summary>
	/// Seconds since BeginGame. Update adds to it only in SelectAnim, and it drives both the reveal
	/// times and the turn-light speed-up.
	/// </summary>
	private float mAnimTime;

	/// <summary>
	/// Reveal times for the three flowers: 3.0, 3.3 and 4.0 seconds after BeginGame.
	/// </summary>
	private const float FirstFlowerStop = 3.0f;

	private const float SecondFlowerStop = 3.3f;

	/// <summary>
	/// Besides the last reveal time, UpdateTurnLight also divides by this value to normalise
	/// mAnimTime.
	/// </summary>
	private const float ThirdlowerStop = 4.0f;

	/// <summary>
	/// Set to -1 by BeginGame; each reveal increments it, so ShowFlowerResult sees 0, 1 and then 2.
	/// </summary>
	private int mActiveFlowerIdx;

	private GameObject mFirstFlowerAnim;

	private GameObject mSecondFlowerAnim;

	private GameObject mThirdFlowerAnim;

	/// <summary>
	/// The values index FlowerStateTex, so their order matters: 0 to 2 are the closed textures and
	/// 3 to 5 the open ones.
	/// </summary>
	private enum FlowerState
	{
		FirstFlowerClose,
		SecondFlowerClose,
		ThirdFlowerClose,

		FirstFlowerOpen,
		SecondFlowerOpen,
		ThirdFlowerOpen,
	}
	
	/// <summary>
	/// Stays alive across rounds while crazy mode lasts; when it exists, BeginGame downgrades
	/// EnterCreazyMode to KeepCreazyMode.
	/// </summary>
	private GameObject mShootLight;

	/// <summary>
	/// Spotlight positions, indexed by flower slot 0 to 2 in _ActiveSpotLight.
	/// </summary>
	private Vector3[] mSpotLightPos = new Vector3[] {
		new Vector3(-143, 355, 0),
		new Vector3(0, 355, 0),
		new Vector3(146, 355, 0),
	};

	#endregion


	#region enum hierarchy

	/// <summary>
	/// Normal flow is Ready, SelectAnim, SettlementAnim_FlowerPerform, SettlementAnim_ReciveReward
	/// and back to Ready. A mode switch inserts EnterCreazeModeAnim or ExitCreazeModeAnim, which
	/// return to SettlementAnim_ReciveReward.
	/// </summary>
	public enum GameState
	{
		Ready,

		SelectAnim,

		SettlementAnim_FlowerPerform,

		SettlementAnim_ReciveReward,

		EnterCreazeModeAnim,

		ExitCreazeModeAnim,
	}

	/// <summary>
	/// The caller supplies it to BeginGame for each round; it picks the turn-light level, the
	/// labels and the mode-switch animation.
	/// </summary>
	public enum ModeState
	{
		EnterCreazyMode,
		KeepCreazyMode,
		KeepNormalMode,
		ExitCreazyMode,
		// GameApp's name for the state just entered: its next spin is the crazy mode's.
		NormalMode = EnterCreazyMode,
	}

	#endregion


	#region UI Operation

	/// <summary>
	/// Builds the panel once. It binds the button callbacks, resets the round state to Ready in
	/// normal mode, fills the cost and free-play labels, clones one result item per entry and
	/// spawns the glow and shine effects before the base open.
	/// </summary>
	public void OpenUI(
		BuyGold[] resultList,
		int playCost,
		int playedfreetime,
		int totalFreeTimes,
		int playedTimes,
		int totalGameTimes,
		Building buildingInfo,
		int doubleRewardsId,
		UIEventListener.VoidDelegate beginGameDelegate,
		UIEventListener.VoidDelegate confirmRewardsDelegate,
		UIEventListener.VoidDelegate buildingClickDelegate,
		UIEventListener.VoidDelegate quitDelegate,
		UIEventListener.BoolDelegate updateResultDeleate)
	{
		mView = this.gameObject.GetComponent<UI_BuyGold_View>();
		UIEventListener.Get(mView.BeginGameBtn).onClick = beginGameDelegate;
		UIEventListener.Get(mView.ConfirmRewardsBtn).onClick = confirmRewardsDelegate;
		UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
		mUpdateResultDelegate = updateResultDeleate;
		
		mView.ShowRewardsWnd.SetActive(false);
		mView.BeginGameBtn.SetActive(true);
		mView.TipsParent.SetActive(true);

		mCurState = GameState.Ready;
		mModeState = ModeState.KeepNormalMode;
		mShowSwitchModeAnim = true;
		mTurnLightLevel = 0;
		mDoubleResultId = doubleRewardsId;

		SetBuildingInfo(buildingInfo);

		mView.PlayGameCost.text = playCost.ToString();
		mView.CreazyModeIntro.text = LTLocalization.Get(920440014);

		// Once every free play has been used, the paid button shows and the remaining-plays
		// counter is hidden.
		if (playedfreetime >= totalFreeTimes)
		{
			mView.BeginGame_Free.SetActive(false);
			mView.BeginGame_NotFree.SetActive(true);
			mView.PlayTimes.gameObject.SetActive(false);
		}
		else
		{
			mView.BeginGame_Free.SetActive(true);
			mView.BeginGame_NotFree.SetActive(false);
			mView.PlayTimes.text = LTLocalization.Get(920440021,
				totalFreeTimes - playedfreetime,
				totalFreeTimes);
		}

		// Three sprites, one per slot; BeginGame and Update assume exactly this count.
		mJumpSprite = new JumpSprite[3];
		for (int i = 0; i < mJumpSprite.Length; i++)
		{
			mJumpSprite[i] = new JumpSprite();
		}

		GameObject newResult = null;
		UI_BuyGold_ResultItem_Logic resultLogic = null;
		int resultIndexInRow = 0;
		int rowNum = 0;
		int rowItemNum = 3;

		mResultItemList = new System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic>();

		if (resultList != null
			&& resultList.Length > 0)
		{
			for (int i = 0; i < resultList.Length; i++)
			{
				// Three items per row, 212 units apart and 77 units between rows. For example,
				// item 4 gives column 1 and row 1, so it lands at (0, -77).
				resultIndexInRow = i % rowItemNum;
				rowNum = i / rowItemNum;
				newResult = GameObject.Instantiate(mView.ResultItemTemplate.gameObject) as GameObject;
				resultLogic = newResult.AddComponent<UI_BuyGold_ResultItem_Logic>();
				resultLogic.transform.parent = mView.ResultListParent.transform;
				resultLogic.transform.localScale = Vector3.one;
				resultLogic.SetValue(resultList[i], doubleRewardsId);
				resultLogic.transform.localPosition = new Vector3(-212 + resultIndexInRow * 212, rowNum * -77, 0);
				mResultItemList.Add(resultLogic);
			}
			// The template is gone after this, so items can be cloned only once per view instance.
			Object.DestroyImmediate(mView.ResultItemTemplate.gameObject);
			mView.ResultItemTemplate = null;
		}

		mEffecctList = new System.Collections.Generic.List<GameObject>();
		GameObject glow = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_glow");
		if (glow != null)
		{
			glow.SetActive(false);
			glow.transform.parent = this.transform;
			glow.transform.localScale = Vector3.one;
			// Only the opening glow is turned 180 degrees about Y; the one spawned at settlement
			// is not.
			glow.transform.eulerAngles = Vector3.up * 180f;
			glow.transform.localPosition = Vector3.zero;
			glow.SetActive(true);
			mEffecctList.Add(glow);
		}

		GameObject shine = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_shine");
		if (shine != null)
		{
			shine.SetActive(false);
			shine.transform.parent = this.transform;
			shine.transform.localScale = Vector3.one;
			shine.transform.localPosition = Vector3.zero;
			shine.SetActive(true);
			mEffecctList.Add(shine);
		}

		string title = LTLocalization.Get(920440019);
		mView.TitleWord[0].text = title;

		mView.BeginGameBtnContent.text = LTLocalization.Get(920440012);

		this.OpenUI();
	}

	private void SetBuildingInfo(Building buildingInfo)
	{
		if (mView.BuildingLvInfoContainer != null)
		{
			mView.buildingElement = GUIBridge.Instance.CreateBuildingLvInfoElement(mView.BuildingLvInfoContainer.transform);
			if (mView.buildingElement != null)
			{
				mView.buildingElement.SetValue(buildingInfo);
			}
		}
	}

	/// <summary>
	/// Unbinds the buttons and destroys every owned effect, including the turn light and shoot
	/// light, before the base close with the given delay.
	/// </summary>
	public void CloseUI(float delay = 0f)
	{
		UIEventListener.Get(mView.QuitBtn).onClick = null;
		UIEventListener.Get(mView.BeginGameBtn).onClick = null;
		UIEventListener.Get(mView.ConfirmRewardsBtn).onClick = null;

		for (int i = 0; i < mEffecctList.Count; i++)
		{
			Object.Destroy(mEffecctList[i]);
		}
		mEffecctList.Clear();

		if (mTurnLightFx != null)
		{
			Object.Destroy(mTurnLightFx);
			mTurnLightFx = null;
		}

		if (mShootLight != null)
		{
			Object.Destroy(mShootLight);
			mShootLight = null;
		}

		this.ClosedUI(delay);
	}

	/// <summary>
	/// One branch per state per frame. The settlement and mode-switch branches wait for
	/// mNextStateTime, and base.Update always runs at the end.
	/// </summary>
	protected override void Update()
	{
		if (mCurState == GameState.SelectAnim)
		{
			mAnimTime += Time.deltaTime;

			// The else-if chain allows at most one reveal per frame. If a long frame pushes
			// mAnimTime from 2.9 to 4.1, slot 0 opens this frame, slot 1 on the next and slot 2 on
			// the one after.
			if (mAnimTime > FirstFlowerStop
				&& mActiveFlowerIdx < 0)
			{
				mActiveFlowerIdx++;
				ShowFlowerResult();

				// The turn light lasts only until the first flower opens.
				if (mTurnLightFx != null)
				{
					Object.Destroy(mTurnLightFx);
					mTurnLightFx = null;
				}
			}
			else if (mAnimTime > SecondFlowerStop
				&& mActiveFlowerIdx < 1)
			{
				mActiveFlowerIdx++;
				ShowFlowerResult();
			}
			else if (mAnimTime > ThirdlowerStop
				&& mActiveFlowerIdx < 2)
			{
				mActiveFlowerIdx++;
				ShowFlowerResult();
				// Runs once all three slots are revealed, so unselected items are marked only
				// after the final picks are settled.
				RefreshResultsUnselectState();
				
				mCurState = GameState.SettlementAnim_FlowerPerform;
				mNextStateTime = Time.time + 0.5f; // after 0.5 sec , show reward
			}

			// Stopped sprites ignore Update, so only slots not yet revealed keep hopping.
			for (int i = 0; i < mJumpSprite.Length; i++)
			{
				mJumpSprite[i].Update();
			}

			UpdateTurnLight();
		}
		else if (mCurState == GameState.SettlementAnim_FlowerPerform
			&& Time.time >= mNextStateTime)
		{
			// This call moves the state to SettlementAnim_ReciveReward, so this branch runs only
			// once per round.
			SettlementReceiveResult();
			if (mModeState == ModeState.EnterCreazyMode
				|| mModeState == ModeState.ExitCreazyMode)
			{
				if (mUpdateResultDelegate != null)
				{
					// The sender is null; the flag is true when entering crazy mode and false when
					// exiting.
					mUpdateResultDelegate(null, mModeState == ModeState.EnterCreazyMode);
				}
			}
		}
		else if (mCurState == GameState.SettlementAnim_ReciveReward
			&& Time.time >= mNextStateTime)
		{
			if (mModeState == ModeState.EnterCreazyMode
				&& mShowSwitchModeAnim)
			{
				mCurState = GameState.EnterCreazeModeAnim;
				mShowSwitchModeAnim = false;
				// The hold covers the whole enter coroutine (5 s); the exit hold is 4 s.
				mNextStateTime = Time.time + 5.0f;

				EnterCreazyMode(mResultListCache, mDoubleResultId);
			}
			else if (mModeState == ModeState.ExitCreazyMode
				&& mShowSwitchModeAnim)
			{
				mCurState = GameState.ExitCreazeModeAnim;
				mShowSwitchModeAnim = false;
				mNextStateTime = Time.time + 4.0f;

				ExitCreazyMode(mResultListCache, mDoubleResultId);
			}
			else
			{
				WaitToRetry();
			}
		}
		else if ((mCurState == GameState.EnterCreazeModeAnim
			|| mCurState == GameState.ExitCreazeModeAnim))
		{
			if (Time.time >= mNextStateTime)
			{
				mCurState = GameState.SettlementAnim_ReciveReward;
			}
		}

		base.Update();
	}

	/// <summary>
	/// Starts a round. The resultId values are matched to result items as each slot's final pick,
	/// and floorIcon must hold at least three sprite names. It also sets the mode, turn-light
	/// level, labels and the turn-light and disco effects, then enters SelectAnim.
	/// </summary>
	public void BeginGame(int[] resultId, string[] floorIcon, int finalGotGold, int extraIncome, ModeState modeState)
	{
		UIEventListener.Get(mView.BeginGameBtn).onClick = null;

		mView.BeginGameBtn.SetActive(false);
		mView.TipsParent.SetActive(false);
		
		for (int ctrlIdx = 0; ctrlIdx < mView.RotationController.Length; ctrlIdx++)
		{
			mView.RotationController[ctrlIdx].enabled = false;
		}

		mAnimTime = 0f;
		mActiveFlowerIdx = -1;

		mModeState = modeState;
		// True only for EnterCreazyMode and ExitCreazyMode.
		mShowSwitchModeAnim = mModeState != ModeState.KeepCreazyMode && mModeState != ModeState.KeepNormalMode;
		if (mModeState == ModeState.EnterCreazyMode)
		{
			// The integer Range excludes its maximum: entering gives 7 to 9, keeping gives 1 to 8,
			// and exiting gives 1 to 3.
			mTurnLightLevel = UnityEngine.Random.Range(7, 10);
			mView.CreazyModeIntro.text = LTLocalization.Get(920440018);
		}
		else if (mModeState == ModeState.KeepCreazyMode
			|| mModeState == ModeState.KeepNormalMode)
		{
			mTurnLightLevel = UnityEngine.Random.Range(1, 9);
		}
		else if (mModeState == ModeState.ExitCreazyMode)
		{
			mTurnLightLevel = UnityEngine.Random.Range(1, 4);
			mView.CreazyModeIntro.text = LTLocalization.Get(920440014);
		}


		if (mModeState == ModeState.EnterCreazyMode
			&& mShootLight != null)
		{
			// A shoot light left from an earlier crazy round means crazy mode is already on. The
			// switch flag above stays true, but Update reads it only together with EnterCreazyMode
			// or ExitCreazyMode, so no enter animation plays.
			mModeState = ModeState.KeepCreazyMode;
		}
		
		// Clears both picks so CheckOutIdle sees no item held while the sprites start.
		for (int i = 0; i < mJumpSprite.Length; i++)
		{
			mJumpSprite[i].CurSelection = null;
			mJumpSprite[i].FinalSelection = null;
		}

		int jumpSpriteIdx = 0;
		// Each id takes the first item with that ResultId, filling sprites in order. An unmatched
		// id is skipped, which leaves the later sprites with a null FinalSelection.
		for (int i = 0; i < resultId.Length; i++)
		{
			for (int j = 0; j < mResultItemList.Count; j++)
			{
				if (resultId[i] == mResultItemList[j].ResultId)
				{
					mJumpSprite[jumpSpriteIdx].FinalSelection = mResultItemList[j];
					jumpSpriteIdx++;
					break;
				}
			}
		}

		for (int i = 0, count = 3; i < count; i++)
		{
			mView.FloorResultIcon[i].spriteName = floorIcon[i];
			// The first hop comes after 0.01 s, and each later interval grows by 0.008 s.
			mJumpSprite[i].StartJump(0.01f, 0.008f, CheckOutIdle);
		}

		mView.FirstFlowerIcon.gameObject.SetActive(false);
		mView.SecondFlowerIcon.gameObject.SetActive(false);
		mView.ThirdFlowerIcon.gameObject.SetActive(false);

		mView.GotGoldCount.text = LTLocalization.Get(920440010, finalGotGold.ToString());

		// Only a positive bonus uses the satisfied colour; zero and negative use the other. The
		// percentage is wrapped in NGUI colour markup.
		string colorH = extraIncome > 0 ? GUIBridge.SatisfyColorH : GUIBridge.DissatisfyColorH;
		mView.ExtraIncome.text = LTLocalization.Get(920440015,
			"[" + colorH + "]" + extraIncome + "%[-]");

		mCurState = GameState.SelectAnim;
		mView.QuitBtn.SetActive(false);

		// Rebuilt every round, so the last round's turn-light references are dropped.
		mTurnLightPS = new ParticleSystem[3];
		mTurnLightAnim = new Animation[3];

		// The turn light is destroyed at the first reveal, so it is normally created anew here.
		if (mTurnLightFx == null)
		{
			mTurnLightFx = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_light_turn");
		}
		
		if (mTurnLightFx != null)
		{
			mTurnLightFx.SetActive(false);
			mTurnLightFx.transform.parent = this.transform;
			mTurnLightFx.transform.localScale = Vector3.one;
			mTurnLightFx.transform.localPosition = Vector3.up * 21.3f;
			for (int i = 0; i < mTurnLightFx.transform.childCount; i++)
			{
				mTurnLightAnim[i] = mTurnLightFx.transform.GetChild(i).GetComponent<Animation>();
				mTurnLightPS[i] = mTurnLightFx.transform.GetComponent<ParticleSystem>();
				if (mTurnLightPS[i] != null)
				{
					// Child 0 grows 0.005 per level and the others 0.01. At level 8 that gives
					// 0.10 and 0.14.
					mTurnLightPS[i].startSize = i > 0 ? 0.06f + mTurnLightLevel * 0.01f : 0.06f + mTurnLightLevel * 0.005f;
				}
			}
			mTurnLightFx.SetActive(true);
		}

		GameObject discoFx = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_disco");
		if (discoFx != null)
		{
			discoFx.SetActive(false);
			discoFx.transform.parent = this.transform;
			discoFx.transform.localScale = Vector3.one;
			discoFx.transform.localPosition = Vector3.zero;
			discoFx.SetActive(true);
			mEffecctList.Add(discoFx);

			// Children whose names contain 1, 2 or 3 become the per-flower animations that
			// ShowFlowerResult hides. The digits are tested in that order.
			for (int i = 0; i < discoFx.transform.childCount; i++)
			{
				if (discoFx.transform.GetChild(i).name.Contains("1"))
				{
					mFirstFlowerAnim = discoFx.transform.GetChild(i).gameObject;
				}
				else if (discoFx.transform.GetChild(i).name.Contains("2"))
				{
					mSecondFlowerAnim = discoFx.transform.GetChild(i).gameObject;
				}
				else if (discoFx.transform.GetChild(i).name.Contains("3"))
				{
					mThirdFlowerAnim = discoFx.transform.GetChild(i).gameObject;
				}
			}
		}
	}

	/// <summary>
	/// Shows the reward window with glow and drop effects. It sends a trail from each
	/// still-selected slot item to the top bar's gold icon, then schedules the next state.
	/// </summary>
	private void SettlementReceiveResult()
	{ 
		mView.ShowRewardsWnd.SetActive(true);

		GameObject glow = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_glow");
		if (glow != null)
		{
			glow.SetActive(false);
			glow.transform.parent = this.transform;
			glow.transform.localScale = Vector3.one;
			glow.transform.localPosition = Vector3.zero;
			glow.SetActive(true);
			mEffecctList.Add(glow);
		}

		GameObject drop = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_drop");
		if (drop != null)
		{
			drop.SetActive(false);
			drop.transform.parent = this.transform;
			drop.transform.localScale = Vector3.one;
			drop.transform.localPosition = Vector3.zero;
			drop.SetActive(true);
			mEffecctList.Add(drop);
		}

		GameObject trail = null;
		for (int i = 0; i < mJumpSprite.Length; i++)
		{
			// Skips slots with no pick, and picks whose item is no longer in its selected state,
			// such as those dropped by UpdateReslut.
			if (mJumpSprite[i].CurSelection == null
				|| !mJumpSprite[i].CurSelection.SelectState)
			{
				continue;
			}

			trail = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
			if (trail != null)
			{
				trail.SetActive(false);
				trail.transform.parent = mJumpSprite[i].CurSelection.transform;
				trail.transform.localScale = Vector3.one;
				trail.transform.localPosition = Vector3.zero;
				trail.SetActive(true);

				Hashtable param = new Hashtable();
				param.Add("position",GUIBridge.Instance.TopController.MyVeiw.GoldIconTran.position);
				param.Add("time", 0.5f);
				// Trails start 0.1 s apart per slot, each takes 0.5 s to arrive, and each is
				// destroyed after 1 s.
				param.Add("delay", (i + 1) * 0.1f);
				param.Add("easetype", iTween.EaseType.linear);
				iTween.MoveTo(trail, param);
				Object.Destroy(trail, 1.0f);
			}
		}
		// A mode-switch round waits 3 s before moving on, a normal round 1 s.
		mNextStateTime = mModeState == ModeState.EnterCreazyMode || mModeState == ModeState.ExitCreazyMode ? Time.time + 3.0f : Time.time + 1.0f;
		mCurState = GameState.SettlementAnim_ReciveReward;
	}

	/// <summary>
	/// Ends the round. It refreshes player info, labels the confirm and begin buttons for the
	/// current mode and returns the state to Ready.
	/// </summary>
	private void WaitToRetry()
	{
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
		mView.ConfirmRewardBtnContent.text = mModeState == ModeState.ExitCreazyMode || mModeState == ModeState.EnterCreazyMode ? LTLocalization.Get(920440017) : LTLocalization.Get(920440011);
		mView.ConfirmRewardsBtn.SetActive(true);
		mView.BeginGameBtnContent.text = mModeState == ModeState.KeepCreazyMode || mModeState == ModeState.EnterCreazyMode ? LTLocalization.Get(920440016) : LTLocalization.Get(920440012);
		mCurState = GameState.Ready;
	}

	/// <summary>
	/// Resets the panel for another round. freeTimes is the count of free plays already used,
	/// compared against totalfreeTimes as in OpenUI.
	/// </summary>
	public void Rebegin(int freeTimes, int totalfreeTimes, int playCost, int playedTimes, int totalGameTimes, UIEventListener.VoidDelegate beginGameDelegate)
	{
		UIEventListener.Get(mView.BeginGameBtn).onClick = beginGameDelegate;
		mView.BeginGameBtn.SetActive(true);
		mView.TipsParent.SetActive(true);
		mView.ShowRewardsWnd.SetActive(false);
		mView.ConfirmRewardsBtn.SetActive(false);

		mView.CreazyModeIntro.gameObject.SetActive(true);

		// Reset Floor Results Data
		for (int ctrlIdx = 0; ctrlIdx < 3; ctrlIdx++)
		{
			// Revealed floor icons are shrunk to nothing; ShowFlowerResult scales each back to
			// one.
			mView.FloorResultIcon[ctrlIdx].transform.localScale = Vector3.zero;
		}

		mView.FirstFlowerIcon.gameObject.SetActive(true);
		mView.SecondFlowerIcon.gameObject.SetActive(true);
		mView.ThirdFlowerIcon.gameObject.SetActive(true);

		mView.FirstFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.FirstFlowerClose];
		mView.SecondFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.SecondFlowerClose];
		mView.ThirdFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.ThirdFlowerClose];

		for (int itemIdx = 0; itemIdx < mResultItemList.Count; itemIdx++)
		{
			mResultItemList[itemIdx].RecoverState();
		}

		for (int feIdx = 0; feIdx < mEffecctList.Count; feIdx++)
		{
			Object.Destroy(mEffecctList[feIdx]);
		}

		GameObject glow = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_glow");
		if (glow != null)
		{
			glow.SetActive(false);
			glow.transform.parent = this.transform;
			glow.transform.localScale = Vector3.one;
			glow.transform.eulerAngles = Vector3.up * 180f;
			glow.transform.localPosition = Vector3.zero;
			glow.SetActive(true);
			mEffecctList.Add(glow);
		}

		GameObject shine = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_shine");
		if (shine != null)
		{
			shine.SetActive(false);
			shine.transform.parent = this.transform;
			shine.transform.localScale = Vector3.one;
			shine.transform.localPosition = Vector3.zero;
			shine.SetActive(true);
			mEffecctList.Add(shine);
		}

		mView.QuitBtn.SetActive(true);

		mView.PlayGameCost.text = playCost.ToString();
		string playTimesText = string.Empty;
		if (freeTimes >= totalfreeTimes)
		{
			mView.BeginGame_Free.SetActive(false);
			mView.BeginGame_NotFree.SetActive(true);
			mView.PlayTimes.gameObject.SetActive(false);
		}
		else
		{
			mView.BeginGame_Free.SetActive(true);
			mView.BeginGame_NotFree.SetActive(false);
			playTimesText = LTLocalization.Get(920440021,
				totalfreeTimes - freeTimes,
				totalfreeTimes);
			mView.PlayTimes.text = playTimesText;
		}

		// The begin button is disabled only when both paid and free plays are used up.
		if (playedTimes >= totalGameTimes
			&& freeTimes >= totalfreeTimes)
		{
			GUIBridge.DeactiveBtn(this.mView.BeginGameBtn, true, Color.white);
		}

		// Restarts the rotation tweens that BeginGame disabled.
		for (int ctrlIdx = 0; ctrlIdx < mView.RotationController.Length; ctrlIdx++)
		{
			mView.RotationController[ctrlIdx].enabled = true;
			mView.RotationController[ctrlIdx].ResetToBeginning();
			mView.RotationController[ctrlIdx].PlayForward();
		}
	}

	#endregion


	#region ctrl methods

	/// <summary>
	/// Returns a random item that no sprite holds as CurSelection. An item is added only when the
	/// inner loop reaches the last sprite without a break. At least one free item is needed,
	/// because an empty list makes the index at zero throw.
	/// </summary>
	public UI_BuyGold_ResultItem_Logic CheckOutIdle()
	{
		UI_BuyGold_ResultItem_Logic idleRes = null;
		System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic> list = new System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic>();
		for (int resIdx = 0; resIdx < mResultItemList.Count; resIdx++)
		{
			for (int jumpLogicIdx = 0; jumpLogicIdx < mJumpSprite.Length; jumpLogicIdx++)
			{
				// When Jump calls this, the sprite still holds its old item, so the new pick
				// always differs from it.
				if (mJumpSprite[jumpLogicIdx].CurSelection != null
					&& mJumpSprite[jumpLogicIdx].CurSelection == mResultItemList[resIdx])
				{
					break;
				}

				if (jumpLogicIdx == mJumpSprite.Length - 1)
				{
					list.Add(mResultItemList[resIdx]);
				}
			}
		}

		idleRes = list[UnityEngine.Random.Range(0, list.Count)];

		return idleRes;
	}

	/// <summary>
	/// Marks items that are no sprite's final pick with the unselect tip, and puts final picks into
	/// the selected state if they are not already.
	/// </summary>
	private void RefreshResultsUnselectState()
	{
		System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic> list = new System.Collections.Generic.List<UI_BuyGold_ResultItem_Logic>();

		for (int jumpLogicIdx = 0; jumpLogicIdx < mJumpSprite.Length; jumpLogicIdx++)
		{
			if (mJumpSprite[jumpLogicIdx].FinalSelection != null)
			{
				list.Add(mJumpSprite[jumpLogicIdx].FinalSelection);
			}
		}

		for (int resIdx = 0; resIdx < mResultItemList.Count; resIdx++)
		{
			if (!list.Contains(mResultItemList[resIdx]))
			{
				mResultItemList[resIdx].ActiveUnselectTips();
			}
			else if (!mResultItemList[resIdx].SelectState)
			{
				mResultItemList[resIdx].ActiveSelectState();
			}
		}
	}

	/// <summary>
	/// Opens the flower for slot mActiveFlowerIdx, which must be 0 to 2. It swaps the icon to the
	/// open texture, plays the opening effects, pops the floor icon from zero to full scale and
	/// lands the slot's sprite on its final pick.
	/// </summary>
	private void ShowFlowerResult()
	{
		switch (mActiveFlowerIdx)
		{
			case 0:
				if (mFirstFlowerAnim != null)
				{ 
					mFirstFlowerAnim.SetActive(false);
				}
				mView.FirstFlowerIcon.gameObject.SetActive(true);
				mView.FirstFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.FirstFlowerOpen];
				break;
			case 1:
				if (mSecondFlowerAnim != null)
				{
					mSecondFlowerAnim.SetActive(false);
				}
				mView.SecondFlowerIcon.gameObject.SetActive(true);
				mView.SecondFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.SecondFlowerOpen];
				break;
			case 2:
				if (mThirdFlowerAnim != null)
				{
					mThirdFlowerAnim.SetActive(false);
				}
				mView.ThirdFlowerIcon.gameObject.SetActive(true);
				mView.ThirdFlowerIcon.mainTexture = mView.FlowerStateTex[(int)FlowerState.ThirdFlowerOpen];
				break;
		}

		GameObject openEff = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_open");
		if (openEff != null)
		{
			openEff.SetActive(false);
			openEff.transform.parent = mView.FloorResultIcon[mActiveFlowerIdx].transform;
			openEff.transform.localScale = Vector3.one;
			openEff.transform.localPosition = Vector3.zero;
			openEff.SetActive(true);
			Object.Destroy(openEff, 2f);
			openEff = null;
		}

		// The explosion is left in whatever active state the prefab has; unlike the other effects
		// it is not toggled.
		GameObject pingTi = GUIBridge.Instance.CreatEffect("Fx_ui_chest_open_explosion");
		if (pingTi != null)
		{
			pingTi.transform.parent = mView.FloorResultIcon[mActiveFlowerIdx].transform;
			pingTi.transform.localScale = Vector3.one;
			pingTi.transform.localPosition = Vector3.zero;
			Object.Destroy(pingTi, 2f);
			pingTi = null;
		} 

		GameObject flareEff = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_flare");
		if (flareEff != null)
		{
			flareEff.SetActive(false);
			flareEff.transform.parent = mView.FloorResultIcon[mActiveFlowerIdx].transform;
			flareEff.transform.localScale = Vector3.one;
			flareEff.transform.localPosition = Vector3.zero;
			flareEff.SetActive(true);
			mEffecctList.Add(flareEff);
		}
		// Pops the icon from zero to full scale in 0.2 s.
		GUIBridge.Instance.UIAnimScale(mView.FloorResultIcon[mActiveFlowerIdx].gameObject, 
			Vector3.zero, 
			Vector3.one, 
			0f, 
			0.2f, 
			iTween.EaseType.linear);

		mJumpSprite[mActiveFlowerIdx].StopJump();
		if (mJumpSprite[mActiveFlowerIdx].FinalSelection != null)
		{
			// Resolves duplicate result types among earlier slots before highlighting this pick.
			UpdateReslut(mJumpSprite[mActiveFlowerIdx].FinalSelection.CurResultType);
			StartCoroutine(ShowSelectEffect(mJumpSprite[mActiveFlowerIdx].FinalSelection.transform, 0.1f));
		}

		// Entering crazy mode puts a spotlight only on rock icons. Keeping crazy mode replaces the
		// icon with its rock effect: the icon's scale tween is stopped and the icon hidden, and
		// the shoot light is removed.
		if (mModeState == ModeState.EnterCreazyMode 
			&& IsRockIcon(mView.FloorResultIcon[mActiveFlowerIdx].spriteName))
		{
			ActiveSpotLight(mActiveFlowerIdx);
		}
		else if (mModeState == ModeState.KeepCreazyMode)
		{
			string rockEffect = GetCreazyFlowerEffect(mView.FloorResultIcon[mActiveFlowerIdx].spriteName);

			GameObject rockEff = GUIBridge.Instance.CreatEffect(rockEffect);
			if (rockEff != null)
			{
				rockEff.SetActive(false);
				rockEff.transform.parent = mView.FloorResultIcon[mActiveFlowerIdx].transform.parent;
				rockEff.transform.localScale = Vector3.one;
				// Offset 20 units left of the icon, under the same parent.
				rockEff.transform.localPosition = mView.FloorResultIcon[mActiveFlowerIdx].transform.localPosition + Vector3.left * 20f;
				rockEff.SetActive(true);
				mEffecctList.Add(rockEff);

				iTween.Stop(mView.FloorResultIcon[mActiveFlowerIdx].gameObject);
				mView.FloorResultIcon[mActiveFlowerIdx].transform.localScale = Vector3.zero;
			}
			if (mShootLight != null)
			{
				Object.Destroy(mShootLight);
				mShootLight = null;
			}
		}
	}

	/// <summary>
	/// Among slots already revealed (index below mActiveFlowerIdx), any final pick with the same
	/// result type is deactivated and cleared, so only the latest slot of a type keeps its pick. If
	/// slots 0 and 2 share a type, slot 0 loses it.
	/// </summary>
	private void UpdateReslut(UI_BuyGold_ResultItem_Logic.ResultType newResultType)
	{
		for (int jumpLogicIdx = 0; jumpLogicIdx < mActiveFlowerIdx; jumpLogicIdx++)
		{
			if (mJumpSprite[jumpLogicIdx].FinalSelection != null
				&& mJumpSprite[jumpLogicIdx].FinalSelection.CurResultType == newResultType)
			{
				mJumpSprite[jumpLogicIdx].FinalSelection.DeactiveSelectedState();
				mJumpSprite[jumpLogicIdx].FinalSelection = null;
			}
		}
	}

	/// <summary>
	/// Waits for the delay, then plays two highlight effects on the selection, each destroyed after
	/// 2 s.
	/// </summary>
	private IEnumerator ShowSelectEffect(Transform selection, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		GameObject recEffect1 = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_rec");
		if (recEffect1 != null)
		{
			recEffect1.SetActive(false);
			recEffect1.transform.parent = selection.transform;
			recEffect1.transform.localScale = Vector3.one;
			recEffect1.transform.localPosition = Vector3.zero;
			recEffect1.SetActive(true);
			Object.Destroy(recEffect1, 2.0f);
		}

		GameObject recEffect2 = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_rec_flare");
		if (recEffect2 != null)
		{
			recEffect2.SetActive(false);
			recEffect2.transform.parent = selection.transform;
			recEffect2.transform.localScale = Vector3.one;
			recEffect2.transform.localPosition = Vector3.zero;
			recEffect2.SetActive(true);
			Object.Destroy(recEffect2, 2.0f);
		}
	}

	/// <summary>
	/// Speed rises linearly with elapsed time: 1 at the start and 1.5 at 2 s. Start size grows
	/// every frame by 0.01 * mAnimTime / 4, so the growth accelerates and depends on the frame
	/// rate.
	/// </summary>
	private void UpdateTurnLight()
	{
		for (int i = 0; i < mTurnLightAnim.Length; i++)
		{
			if (mTurnLightAnim[i] != null)
			{
				mTurnLightAnim[i][TurnLightAnimClip].speed = 1f + mAnimTime / ThirdlowerStop;
			}
		}

		for (int i = 0; i < mTurnLightPS.Length; i++)
		{
			if (mTurnLightPS[i] != null)
			{
				mTurnLightPS[i].startSize += 0.01f * mAnimTime / ThirdlowerStop;
			}
		}
	}

	private void EnterCreazyMode(BuyGold[] resultList, int doblueRewardsId)
	{
		StartCoroutine(_EnterCreazyMode(resultList, doblueRewardsId));
	}

	/// <summary>
	/// The sequence is: tips slam in, a black mask fades, the shoot light appears, the title words
	/// pop, and the items switch to crazy rewards staggered by 0.1 s. resultList needs at least as
	/// many entries as there are result items. CenterPanel depth is raised by 2 for the sequence
	/// and lowered again at the end.
	/// </summary>
	private IEnumerator _EnterCreazyMode(BuyGold[] resultList, int doblueRewardsId)
	{
		mView.ShowRewardsWnd.SetActive(false);

		for (int i = 1; i < mView.EnterCreazyModeTips.Length; i++)
		{
			mView.EnterCreazyModeTips[i].transform.localScale = Vector3.zero;
		}
		mView.EnterCreazyModeTips[0].SetActive(true);

		mView.EnterCreazyModeTips[1].transform.localScale = Vector3.one;
		
		// Tips 1 and 3 shrink from 8x to normal in 0.15 s; tips 2 and 4 appear about 0.11 s apart.
		mView.EnterCreazyModeTips[1].transform.localScale = Vector3.one * 8f;
		Hashtable scaleParam1 = new Hashtable();
		scaleParam1.Add("scale", Vector3.one);
		scaleParam1.Add("time", 0.15f);
		scaleParam1.Add("easetype", iTween.EaseType.easeOutQuad);
		iTween.ScaleTo(mView.EnterCreazyModeTips[1].gameObject, scaleParam1);

		yield return new WaitForSeconds(0.11f);
		mView.EnterCreazyModeTips[2].transform.localScale = Vector3.one;
		
		mView.EnterCreazyModeTips[3].transform.localScale = Vector3.one * 8f;
		Hashtable scaleParam3 = new Hashtable();
		scaleParam3.Add("scale", Vector3.one);
		scaleParam3.Add("time", 0.15f);
		scaleParam3.Add("easetype", iTween.EaseType.easeOutQuad);
		iTween.ScaleTo(mView.EnterCreazyModeTips[3].gameObject, scaleParam3);

		yield return new WaitForSeconds(0.11f);
		mView.EnterCreazyModeTips[4].transform.localScale = Vector3.one;

		yield return new WaitForSeconds(1f);
		mView.EnterCreazyModeTips[0].SetActive(false);
		DeactiveSpotLight();
		
		// shoot
		mView.BlackMask.alpha = 0;
		mView.BlackMask.transform.parent.gameObject.SetActive(true);
		TweenAlpha tweenAlpha = mView.BlackMask.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		// Waits for the mask fade to finish before lighting the ground.
		yield return new WaitForSeconds(tweenAlpha.duration);

		#region light up ground
		if (mShootLight == null)
		{
			mShootLight = GUIBridge.Instance.CreatEffect("Fx_ui_buy_gold_light");
			if (mShootLight != null)
			{
				mShootLight.SetActive(false);
				mShootLight.transform.parent = this.transform;
				mShootLight.transform.localScale = Vector3.one;
				mShootLight.transform.localPosition = Vector3.down * 306f;
				mShootLight.SetActive(true);
			}
		}
		#endregion

		yield return new WaitForSeconds(0.8f);
		mView.CenterPanel.depth += 2;

		for (int i = 0; i < mView.TitleWord.Length; i++)
		{
			Hashtable scaleParam = new Hashtable();
			scaleParam.Add("scale", Vector3.one * 10f);
			scaleParam.Add("time", 0.15f);
			scaleParam.Add("easetype", iTween.EaseType.easeOutQuad);
			// iTween invokes CreazyTitleWord on this object by name as each word's tween starts,
			// passing the word index.
			scaleParam.Add("onstart", "CreazyTitleWord");
			scaleParam.Add("onstarttarget", this.gameObject);
			scaleParam.Add("onstartparams", i);
			iTween.ScaleFrom(mView.TitleWord[i].gameObject, scaleParam);
			yield return new WaitForSeconds(0.15f);
		}

		for (int resItemIdx = 0; resItemIdx < mResultItemList.Count; resItemIdx++)
		{
			mResultItemList[resItemIdx].ChangeReward(0.1f * resItemIdx, resultList[resItemIdx], doblueRewardsId, true);
		}

		yield return new WaitForSeconds(2);
		mView.BlackMask.transform.parent.gameObject.SetActive(false);
		mView.CenterPanel.depth -= 2;
	}

	/// <summary>
	/// Puts the crazy title into word 0 and hides the others. wordIdx is ignored, so repeated calls
	/// for each word give the same result.
	/// </summary>
	private void CreazyTitleWord(int wordIdx)
	{
		mView.TitleWord[0].text = LTLocalization.Get(920440020);

		for (int i = 1; i < mView.TitleWord.Length; i++)
		{
			mView.TitleWord[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Mode for the current round; BeginGame may downgrade it to KeepCreazyMode.
	/// </summary>
	private ModeState mModeState;

	/// <summary>
	/// Lets the enter or exit animation play at most once per round; Update clears it when the
	/// animation starts.
	/// </summary>
	private bool mShowSwitchModeAnim;

	/// <summary>
	/// 0 at open; set per round in BeginGame, where it scales the turn-light particle sizes.
	/// </summary>
	private int mTurnLightLevel;

	/// <summary>
	/// Results for the reward change; read only when a mode-switch animation starts.
	/// </summary>
	private BuyGold[] mResultListCache;

	private int mDoubleResultId;

	private UIEventListener.BoolDelegate mUpdateResultDelegate;

	private void ExitCreazyMode(BuyGold[] resultList, int doblueRewardsId)
	{
		StartCoroutine(_ExitCreazyMode(resultList, doblueRewardsId));
	}

	/// <summary>
	/// Removes the shoot light, fades the title out over 0.3 s, swaps the text and fades it back
	/// in, then switches every item to normal rewards staggered by 0.1 s. A new TweenAlpha is added
	/// each call and destroyed 0.1 s after its fade-in.
	/// </summary>
	private IEnumerator _ExitCreazyMode(BuyGold[] resultList, int doblueRewardsId)
	{
		mView.ShowRewardsWnd.SetActive(false);

		// delete light
		if (mShootLight != null)
		{
			Object.Destroy(mShootLight);
			mShootLight = null;
		}

		#region change title word
		string newTitle = LTLocalization.Get(920440019);
		TweenAlpha tweenAlpha = mView.TitleWord[0].gameObject.AddComponent<TweenAlpha>();
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;
		tweenAlpha.duration = 0.3f;
		tweenAlpha.style = UITweener.Style.Once;
		tweenAlpha.PlayForward();

		yield return new WaitForSeconds(tweenAlpha.duration);

		mView.TitleWord[0].text = newTitle;
		tweenAlpha.from = 0;
		tweenAlpha.to = 1;
		tweenAlpha.duration = 0.3f;
		tweenAlpha.style = UITweener.Style.Once;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		Object.Destroy(tweenAlpha, tweenAlpha.duration + 0.1f);
		#endregion

		for (int resItemIdx = 0; resItemIdx < mResultItemList.Count; resItemIdx++)
		{
			mResultItemList[resItemIdx].ChangeReward(0.1f * resItemIdx, resultList[resItemIdx], doblueRewardsId, false);
		}

		yield return new WaitForSeconds(2);
	}

	private void ActiveSpotLight(int flowerIdx)
	{
		StartCoroutine(_ActiveSpotLight(flowerIdx));
	}

	/// <summary>
	/// After 0.35 s the spotlight moves over the slot and its fill rises from 0 to 1 at ten units
	/// per second, about 0.1 s. Fill is then forced to exactly 1.
	/// </summary>
	private IEnumerator _ActiveSpotLight(int flowerIdx)
	{
		yield return new WaitForSeconds(0.35f);

		mView.SpotLight.gameObject.SetActive(true);
		mView.SpotLight.fillAmount = 0;
		mView.SpotLight.transform.localPosition = mSpotLightPos[flowerIdx];
		float time = 0;
		while (time < 1)
		{
			mView.SpotLight.fillAmount = time;
			time += Time.deltaTime * 10f;
			yield return new WaitForSeconds(Time.deltaTime);
		}

		mView.SpotLight.fillAmount = 1;
	}

	private void DeactiveSpotLight()
	{
		mView.SpotLight.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the three rock icon names to their effect names; any other icon gives an empty string.
	/// </summary>
	private string GetCreazyFlowerEffect(string flowerIcon)
	{ 
		string effect = string.Empty;
		switch (flowerIcon)
		{
			case "yaogunbaobao1":
				effect = "Fx_ui_buy_gold_rock01";
				break;
			case "yaogunbaobao2":
				effect = "Fx_ui_buy_gold_rock02";
				break;
			case "yaogunbaobao3":
				effect = "Fx_ui_buy_gold_rock03";
				break;
		} 

		return effect;
	}

	private void OnDestroy()
	{
		if (mShootLight != null)
		{
			Object.Destroy(mShootLight);
			mShootLight = null;
		}

		for (int i = 0; i < mEffecctList.Count; i++)
		{
			Object.Destroy(mEffecctList[i]);
		}
		mEffecctList.Clear();

		if (mTurnLightFx != null)
		{
			Object.Destroy(mTurnLightFx);
			mTurnLightFx = null;
		}
	}

	/// <summary>
	/// Must be set before a mode-switch round reaches SettlementAnim_ReciveReward, because the
	/// enter and exit coroutines read these values.
	/// </summary>
	public void SetResultListCache(BuyGold[] cache, int doubleRewardId)
	{
		mResultListCache = cache;
		mDoubleResultId = doubleRewardId;
	}

	/// <summary>
	/// Same three icon names that GetCreazyFlowerEffect recognises.
	/// </summary>
	private bool IsRockIcon(string icon)
	{
		if (icon == "yaogunbaobao1"
			|| icon == "yaogunbaobao2"
			|| icon == "yaogunbaobao3")
		{
			return true;
		}
		return false;
	}


	public ModeState CurModeState
	{
		get
		{
			return mModeState;
		}
	}

	#endregion


	#region Logic
    /// <summary>
    /// Hops a highlight from item to item until stopped, then settles on its final pick. Hops come
    /// at most once per frame, and the interval grows each hop. With start 0.01 and coefficient
    /// 0.008 the gaps are 0.01, 0.018, 0.026 and so on.
    /// </summary>
    public class JumpSprite
    {
		public delegate UI_BuyGold_ResultItem_Logic ChangeSelection();

		private ChangeSelection mChangeSelection;
		private UI_BuyGold_ResultItem_Logic mCurSelection;
		public UI_BuyGold_ResultItem_Logic CurSelection
		{
			get { return mCurSelection; }
			set { mCurSelection = value; }
		}
		private UI_BuyGold_ResultItem_Logic mFinalSelection;
		public UI_BuyGold_ResultItem_Logic FinalSelection
		{
			get { return mFinalSelection; }
			set { mFinalSelection = value; }
		}
		private float mJumpInterval;
		private float mIntensCoef;
		private float mOriIntensCoef;
		private float mNextJumpTime;
		private bool mCanJump;

		public void StartJump(float oriJumpInterval, float intensifyCoef, ChangeSelection changeSelection)
		{
			mChangeSelection = changeSelection;
			mJumpInterval = oriJumpInterval;
			// Picks at once without highlighting; the first visible highlight comes with the first
			// Jump.
			mCurSelection = mChangeSelection();
			mOriIntensCoef = intensifyCoef;
			mIntensCoef = intensifyCoef;
			mCanJump = true;
			mNextJumpTime = Time.time + mJumpInterval;
		}

        private void Jump()
        {
			if (!mCanJump)
			{
				return;
			}

			// Growth stops once the interval reaches 1 s.
			mJumpInterval += mJumpInterval >= 1f ? 0f : mIntensCoef;
			mNextJumpTime = Time.time + mJumpInterval;
			// Deactivated before picking, but still held as CurSelection during CheckOutIdle, so
			// the next pick differs.
			mCurSelection.DeactiveSelectedState();

			mCurSelection = mChangeSelection();
			mCurSelection.ActiveSelectedState(0f);
        }

        public void Update()
        {
			if (mCanJump && Time.time >= mNextJumpTime)
			{
				Jump();
			}
        }

        /// <summary>
        /// Needs the CurSelection set by StartJump. It shows FinalSelection with a 0.1 s delay, or
        /// nothing if the final pick is null.
        /// </summary>
        public void StopJump()
        {
			mCanJump = false;
			mCurSelection.DeactiveSelectedState();
			mCurSelection = mFinalSelection;
			if (mCurSelection != null)
			{
				mCurSelection.ActiveSelectedState(0.1f);
			}
        }
    }

    #endregion
}
