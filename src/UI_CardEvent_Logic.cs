/*
 * Drives the on-screen side of a multi-card event: dealing, revealing, swapping and selecting
 * cards, the two slot rows' scores, and the win, fail, chest and experience settlement screens.
 * OpenUI attaches the card, slot and settlement logic components to the view's objects, and
 * TryAgain later reuses them for a new round. Each animated step is a public method that stores a
 * completion callback in mCompleteAnimCb and starts a coroutine, which calls that callback once
 * its timed waits finish. Because all these coroutines share that one field, starting a new
 * animation before the previous one finishes replaces the callback the earlier coroutine will
 * call. Reward chests built for the settlement screens are kept in mAccumulativeChest, become
 * clickable in EnterSettlement and are picked by raycast in Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_CardEvent_Logic : BaseUIView
{
	/// <summary>
	/// Cached in OpenUI; every other method reads view objects through it, so OpenUI must run
	/// before anything else.
	/// </summary>
	private UI_CardEvent_View mView = null;

	private UI_EventSettlement_Logic mSettlement = null;
	/// <summary>
	/// Shared by every animation coroutine, so only the most recently started animation's callback
	/// is kept.
	/// </summary>
	private UIEventListener.VoidDelegate mCompleteAnimCb = null;
	
	private UI_CardEvent_Card_Logic[] mCardGroup = null;

	private UI_CardEvent_Solt_Logic mCrownSolts = null;
	private UI_CardEvent_Solt_Logic mCrowSolts = null;

	private string mCrownCardName = "huangguanpai1";
	private string mCrowCardName = "wuyaka1";

	/// <summary>
	/// Selects which slot method UpdateCrownScore and UpdateCrowScore call: AddScroe, DecreaseScroe
	/// or UpdateScroe.
	/// </summary>
	public enum ChangeSoltScoreType
	{
		Add = 0,
		Decrease,
		Update,
	}

	Color YellowLvLabelColor = new Color(246.0f / 255.0f, 237.0f / 255.0f, 202.0f / 255.0f);
	Color GreenLvLabelColor = new Color(0f,234f/255f,79f/255f);//新纪录颜色
	
	public void OpenUI(int gameLevel,List<MultiCardEventBehaviour.CardType> cardTypeList,int crownCardSoltCount,int crowCardSoltCount,string[] tipsArray,string[] contentArray,UIEventListener.VoidDelegate selectCardDelegate)
	{		
		// cardTypeList, tipsArray and contentArray are indexed by card position, so each needs at
		// least as many entries as mView.CardGroup has cards.
		mView = gameObject.GetComponent<UI_CardEvent_View>();
		// Components are added here on every call; TryAgain updates the existing ones instead of
		// adding new ones.
		mSettlement = mView.EventSettlement.gameObject.AddComponent<UI_EventSettlement_Logic>();

		mView.SettlementWnd.SetActive(false);
		mView.BagIcon.gameObject.SetActive(false);
		mView.SelectCardTips.gameObject.SetActive(false);
		mView.CurrentRewardWnd.SetActive(false);

		mAccumulativeChest = new List<UI_GameEvent_Chest>();

		mView.GameLevelNum.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 19, gameLevel);
		mView.GameLevelTips.SetActive(true);

		// The cards and slots stay hidden behind the level tips until DealCard shows them.
		mView.CardGroupParent.SetActive(false);
		mView.CardSoltParent.SetActive(false);

		mCardGroup = new UI_CardEvent_Card_Logic[mView.CardGroup.Length];
		for(int i = 0; i < mCardGroup.Length; i++)
		{
			mCardGroup[i] = mView.CardGroup[i].gameObject.AddComponent<UI_CardEvent_Card_Logic>();
			mCardGroup[i].OpenUI(cardTypeList[i],tipsArray[i],contentArray[i],selectCardDelegate);
		}

		mCrownSolts = mView.CrownCardSolts.gameObject.AddComponent<UI_CardEvent_Solt_Logic>();
		mCrownSolts.OpenUI(UI_CardEvent_Solt_Logic.SoltType.Crown,crownCardSoltCount);

		mCrowSolts = mView.CrowCardSolts.gameObject.AddComponent<UI_CardEvent_Solt_Logic>();
		mCrowSolts.OpenUI(UI_CardEvent_Solt_Logic.SoltType.Crow,crowCardSoltCount);

		// The light group is spawned only once, because of the null check, and is parented under
		// RewardSettlementWnd so it appears when that window is activated in the win or fail
		// animation.
		if (mLight == null)
		{
			mLight = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_bianfuxiangzi_lightgroup_prefab", "bianfuxiangzi_lightgroup_prefab", mView.RewardSettlementWnd.transform);
			if (mLight != null)
			{
				mLight.transform.localPosition = new Vector3(0, 0, -941);
			}
		}

		base.OpenUI();
	}

	public void CloseUI()
	{
		// Clears the four result-button handlers set by GameWin and GameFail before the view is
		// deactivated.
		UIEventListener.Get(mView.WCancleChallengeBtn).onClick = null;
		UIEventListener.Get(mView.WContinueChallengeBtn).onClick = null;
		UIEventListener.Get(mView.FCancleChallengeBtn).onClick = null;
		UIEventListener.Get(mView.FContinueChallengeBtn).onClick = null;

		gameObject.SetActive(false);
		base.ClosedUI(1.0f);
	}

    private bool mChestClickState = false;//宝箱响应点击状态
    /// <summary>
    /// Reused by each raycast in Update instead of a new local.
    /// </summary>
    private RaycastHit mRayHit;
    private UIEventListener.VoidDelegate mClickChestDelegate = null;

	List<UI_GameEvent_Chest> mAccumulativeChest = null;
	UI_GameEvent_Chest mNextChest = null;

	/// <summary>
	/// While mChestClickState is true, each frame the left button is held casts a ray from the UI
	/// camera up to 5 units. A hit collider whose GameObject name contains mRewardChestName is
	/// passed to mClickChestDelegate. Because GetMouseButton stays true while the button is held,
	/// the delegate can fire on several frames until OpenChest sets mChestClickState to false.
	/// </summary>
	protected override void Update()
	{
		if (mChestClickState)
		{
			if (Input.GetMouseButton(0))
			{
				if (Physics.Raycast(GUIBridge.Instance.UICamera.ScreenPointToRay(Input.mousePosition), out mRayHit, 5.0f))
				{
					if (mRayHit.collider.gameObject.name.Contains(mRewardChestName) && mClickChestDelegate != null)
					{
						mClickChestDelegate(mRayHit.collider.gameObject);
					}
				}
			}
		}

		base.Update();
	}

	private string mRewardChestName = "RewardChest";

	/// <summary>
	/// Deals the card.
	/// </summary>
	public void DealCard(UIEventListener.VoidDelegate completeAnimCb)
	{
		// Hiding the level tips and showing the card and slot parents reverses what OpenUI and
		// TryAgain set; FrontGroundCollider stays on until RecoverSelectCardRight, GameWin or
		// GameFail turns it off.
		mView.GameLevelTips.SetActive(false);
		mView.FrontGroundCollider.SetActive(true);
		mView.CardGroupParent.SetActive(true);
		mView.CardSoltParent.SetActive(true);
		
		mCompleteAnimCb = completeAnimCb;
		StartCoroutine(_DealCard());
	}

	/// <summary>
	/// Each card first returns to its start position, then the cards are dealt one by one. With 3
	/// cards the 0.2 s stagger totals 0.6 s; adding the 0.8 s tail, the callback fires about 1.4 s
	/// after the call.
	/// </summary>
	IEnumerator _DealCard()
	{
		for (int i = 0; i < mCardGroup.Length; i++) {
			mCardGroup[i].ReturnOriPos();
		}
		for (int i = 0; i < mCardGroup.Length; i++) 
		{
			mCardGroup[i].DealCard(0.5f, 0.0f);
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(0.8f);

		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
		}
	}

	/// <summary>
	/// Selects the card.
	/// </summary>
	public void SelectCard(GameObject cardObj,UIEventListener.VoidDelegate settlementDelegate)
	{
		mView.SelectCardTips.gameObject.SetActive(false);
		mView.FrontGroundCollider.SetActive(true);

		// cardObj is a child of the card; its parent holds the UI_CardEvent_Card_Logic component.
		UI_CardEvent_Card_Logic selectedCard = cardObj.transform.parent.GetComponent<UI_CardEvent_Card_Logic>();
		Vector3 dstPos = Vector3.zero;

		// A normal card flies to the next idle slot of the row matching its type; any other card
		// returns to its deal position.
		if (selectedCard.NormalCard) {
			dstPos = GetSoltPos(selectedCard.Type);
		} else {
			dstPos = selectedCard.DealCardPos;
		}

		// Every other card is put into the unselected state; only the card that matches is sent to
		// dstPos with the settlement callback.
		for(int i = 0; i < mCardGroup.Length; i++)
		{
			if(mCardGroup[i] != selectedCard)
			{
				mCardGroup[i].SetUnselectState();
				continue;
			}
			mCardGroup[i].SelectCard(dstPos,settlementDelegate);
		}
		// Depth 29 raises the background behind the selected card; RecoverSelectCardRight sets it
		// back to 0.
		mView.ShowSelectedCardBG.depth = 29;
		mView.ShowSelectedCardBG.gameObject.SetActive(true);
	}

	/// <summary>
	/// Turns FrontGroundCollider off and resets every card to selectable, undoing SelectCard and
	/// DeactiveSelectCardRight.
	/// </summary>
	public void RecoverSelectCardRight()
	{
		mView.FrontGroundCollider.SetActive(false);
		mView.ShowSelectedCardBG.depth = 0;

		for(int i = 0; i < mCardGroup.Length; i++)
		{
			mCardGroup[i].RecoverSelectableState();
		}
	}

	public void DeactiveSelectCardRight()
	{
		mView.FrontGroundCollider.SetActive(true);
	}
	
	/// <summary>
	/// LoseCard maps to the crow row and WinCard to the crown row; any other type gets
	/// Vector3.zero.
	/// </summary>
	Vector3 GetSoltPos(MultiCardEventBehaviour.CardType cardType)
	{
		Vector3 slotPos = Vector3.zero;

		if (cardType == MultiCardEventBehaviour.CardType.LoseCard) {
			slotPos = mCrowSolts.GetIdlePos();
		} else if (cardType == MultiCardEventBehaviour.CardType.WinCard) {
			slotPos = mCrownSolts.GetIdlePos();
		}

		return slotPos;
	}

	/// <summary>
	/// Both positions are read before either tween starts, so the two cards swap world positions
	/// over the same time.
	/// </summary>
	public void ChangePos(int card1Idx,int card2Idx,float time)
	{
		Vector3 oriPos = mCardGroup[card1Idx].transform.position;
		Vector3 dstPos = mCardGroup[card2Idx].transform.position;

		iTween.MoveTo(mCardGroup[card1Idx].gameObject,dstPos,time);
		iTween.MoveTo(mCardGroup[card2Idx].gameObject,oriPos,time);
	}

	public UI_CardEvent_Card_Logic[] CardGroup 
	{ 
		get 
		{
			return mCardGroup;
		}
	}

	public void ShowCardContent(UIEventListener.VoidDelegate completeAnimCb)
	{
		mCompleteAnimCb = completeAnimCb;
		StartCoroutine(_ShowCardContent());
	}

	/// <summary>
	/// All cards show their faces for 2 s, then turn face down and wait 1 s, so the callback fires
	/// about 3 s after the call.
	/// </summary>
	IEnumerator _ShowCardContent()
	{
		for (int i = 0; i < mCardGroup.Length; i++) {
			mCardGroup[i].HaveALookContent();
		}

		yield return new WaitForSeconds(2.0f);

		for (int i = 0; i < mCardGroup.Length; i++) {
			mCardGroup[i].ShowCardBack();
		}

		yield return new WaitForSeconds(1.0f);

		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
		}
	}

	public void PeepCardContent(UI_CardEvent_Card_Logic[] cardArray,UIEventListener.VoidDelegate completeAnimCb)
	{
		mCompleteAnimCb = completeAnimCb;
		StartCoroutine(_PeepCardContent(cardArray));
	}

	/// <summary>
	/// Like _ShowCardContent, but only for the given cards, and with the effect caption shown for
	/// the reveal and cleared before the callback.
	/// </summary>
	IEnumerator _PeepCardContent(UI_CardEvent_Card_Logic[] cardArray)
	{
		mView.FunctionCardEffect.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 28);

		for (int i = 0; i < cardArray.Length; i++) {
			cardArray[i].HaveALookContent();
		}

		yield return new WaitForSeconds(2.0f);

		for (int i = 0; i < cardArray.Length; i++) {
			cardArray[i].ShowCardBack();
		}

		yield return new WaitForSeconds(1.0f);

		mView.FunctionCardEffect.text = string.Empty;

		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
		}
	}

	public void ExchangeSolts(int newCrownCount,int newCrowCount,UIEventListener.VoidDelegate completeAnimCb)
	{
		mCompleteAnimCb = completeAnimCb;
		StartCoroutine(_ExchangeSolts(newCrownCount,newCrowCount));
	}

	/// <summary>
	/// Total length is 0.5 + 0.4 + 3.0 = 3.9 s before the callback, which is then cleared so a
	/// later call cannot reuse it.
	/// </summary>
	IEnumerator _ExchangeSolts(int newCrownCount,int newCrowCount)
	{
		mView.FunctionCardEffect.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 40);

		// One effect is placed under each slot row with the same local scale and offset, and each
		// is kept inactive until its transform is set.
		GameObject exchangeEffect1 = GUIBridge.Instance.CreatEffect("Fx_ui_card_rec");
		if (exchangeEffect1 != null) {
			exchangeEffect1.SetActive(false);
			exchangeEffect1.transform.parent = mView.CrownCardSolts.transform;
			exchangeEffect1.transform.localScale = new Vector3(1.2f,0.32f,0.0f);
			exchangeEffect1.transform.localPosition = Vector3.right * 13.93f;
			exchangeEffect1.SetActive(true);
		}

		GameObject exchangeEffect2 = GUIBridge.Instance.CreatEffect("Fx_ui_card_rec");
		if (exchangeEffect2 != null) {
			exchangeEffect2.SetActive(false);
			exchangeEffect2.transform.parent = mView.CrowCardSolts.transform;
			exchangeEffect2.transform.localScale = new Vector3(1.2f,0.32f,0.0f);
			exchangeEffect2.transform.localPosition = Vector3.right * 13.93f;
			exchangeEffect2.SetActive(true);
		}

		yield return new WaitForSeconds(0.5f);

		// Each row exchanges its card group with the other row before the new counts are applied.
		mCrownSolts.CardGroupExchange(mCrowSolts);
		mCrowSolts.CardGroupExchange(mCrownSolts);

		yield return new WaitForSeconds(0.4f);

		if (exchangeEffect1 != null) {
			Destroy(exchangeEffect1);
			exchangeEffect1 = null;
		}

		if (exchangeEffect2 != null) {
			Destroy(exchangeEffect2);
			exchangeEffect2 = null;
		}

		// New counts are applied only after both effects are removed.
		mCrownSolts.AfterExchangeCard(newCrownCount);
		mCrowSolts.AfterExchangeCard(newCrowCount);

		yield return new WaitForSeconds(3.0f);

		mView.FunctionCardEffect.text = string.Empty;

		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
			mCompleteAnimCb = null;
		}		
	}

	/// <summary>
	/// Triggers the random effect.
	/// </summary>
	/// <param name="newCrownCardCount">New crown card count.</param>
	/// <param name="newCrowCardCount">New crow card count.</param>
	public void TriggerGoodLuckEffect(int newCrownCardCount,int newCrowCardCount,bool canExchange, UIEventListener.VoidDelegate completeAnimCb)
	{
		mCompleteAnimCb = completeAnimCb;

		StartCoroutine(_GoodLuckAnim(newCrownCardCount,newCrowCardCount, canExchange));
	}

	/// <summary>
	/// After 1 s with the background on, a refused exchange shows the second caption and hides the
	/// background; an accepted one adds to the crown row and subtracts from the crow row, and on
	/// that branch the background stays active after the coroutine ends. The callback fires about 4
	/// s after the call and is then cleared.
	/// </summary>
	IEnumerator _GoodLuckAnim(int newCrownCardCount,int newCrowCardCount, bool canExchange)
	{
		SetBackGround(true);
		mView.FunctionCardEffect.text = LTLocalization.Get(GameConstants.MultiCardEventLanID+30);
		
		yield return new WaitForSeconds(1.0f);

		if (!canExchange) {
			mView.FunctionCardEffect.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 31);
			SetBackGround(false);
		}
		else {
			mCrownSolts.AddScroe(newCrownCardCount);
			mCrowSolts.DecreaseScroe(newCrowCardCount);
		}
		
		yield return new WaitForSeconds(3.0f);
		
		mView.FunctionCardEffect.text = string.Empty;

		if (mCompleteAnimCb != null) {
			mCompleteAnimCb(null);
			mCompleteAnimCb = null;
		}
	}

	/// <summary>
	/// Guards against a view with no BlackGround assigned.
	/// </summary>
	public void SetBackGround(bool isEnabled)
	{
		if (mView.BlackGround != null) {
			mView.BlackGround.SetActive(isEnabled);
		}
	}

	/// <summary>
	/// Only cards still in the Unselect state get the outline; CancleDoubleEffect removes it from
	/// every card.
	/// </summary>
	public void ActiveDoubleEffect()
	{
		for(int i = 0; i < mCardGroup.Length; i++)
		{
			if(mCardGroup[i].CurState == UI_CardEvent_Card_Logic.SelectState.Unselect){
				mCardGroup[i].ActiveOutlineEffect();
			}
		}
	}

	public void CancleDoubleEffect()
	{
		for(int i = 0; i < mCardGroup.Length; i++)
		{
			mCardGroup[i].DeactiveOutlineEffect();
		}
	}

	/// <summary>
	/// A changeType outside the three enum values changes nothing.
	/// </summary>
	public void UpdateCrownScore(int score, ChangeSoltScoreType changeType)
	{
		if (changeType == ChangeSoltScoreType.Add) {
			mCrownSolts.AddScroe(score);
		} else if (changeType == ChangeSoltScoreType.Decrease) {
			mCrownSolts.DecreaseScroe(score);
		} else if (changeType == ChangeSoltScoreType.Update) {
			mCrownSolts.UpdateScroe(score);
		}
	}

	public void UpdateCrowScore(int score, ChangeSoltScoreType changeType)
	{
		if (changeType == ChangeSoltScoreType.Add) {
			mCrowSolts.AddScroe(score);
		} else if (changeType == ChangeSoltScoreType.Decrease) {
			mCrowSolts.DecreaseScroe(score);
		} else if (changeType == ChangeSoltScoreType.Update) {
			mCrowSolts.UpdateScroe(score);
		}
	}

	/// <summary>
	/// Sets up the win screen: the result buttons get the caller's handlers, and the accumulated
	/// chests and, if any, the next chest are spawned. The windows are built while active and then
	/// hidden, so _GameWinAnim can scale each part in one after another.
	/// </summary>
	public void GameWin(List<Chest> accumulativeChest,Chest nextChest,bool existNextChest,UIEventListener.VoidDelegate continueChallenge,UIEventListener.VoidDelegate giveUpChallenge)
	{
		// Clears the handler on FrontGroundCollider and turns it off before the settlement window
		// takes over.
		UIEventListener.Get(mView.FrontGroundCollider).onClick = null;
		mView.FrontGroundCollider.SetActive(false);

		mView.CurrentRewardWnd.SetActive(true);
		mView.NextRewardWnd.SetActive(true);

		mView.SettlementWnd.SetActive(true);

		mView.WChallengeTips.gameObject.SetActive(false);
		mView.WChallengeResult.gameObject.SetActive(false);
		mView.FChallengeTips.gameObject.SetActive(false);
		mView.FChallengeResult.gameObject.SetActive(false);

		mView.FContinueChallengeBtn.SetActive(false);
		mView.FCancleChallengeBtn.SetActive(false);

		mView.WContinueChallengeBtn.SetActive(false);
		mView.WCancleChallengeBtn.SetActive(false);

		mView.CardSoltParent.SetActive(false);
		mView.CardGroupParent.SetActive(false);

		UIEventListener.Get(mView.WCancleChallengeBtn).onClick = giveUpChallenge;
		UIEventListener.Get(mView.WContinueChallengeBtn).onClick = continueChallenge;

		int idx = 0;
		UI_GameEvent_Chest chest = null;

		// 有宝箱之前，累积奖励界面需要显示
		mView.AccumulativeChestParent.gameObject.SetActive(true);
		// Chests are appended to mAccumulativeChest; the list is emptied only by TryAgain and
		// GiveUpRewards.
		for(int i = idx; i < accumulativeChest.Count; i++)
		{
			chest = GUIBridge.Instance.OpenChest(accumulativeChest[i],mView.AccumulativeChestParent.transform);
			if(chest != null)
			{
				// Layer 5 is Unity's default UI layer; the chest mesh is moved onto it.
				chest.MeshRenderer.gameObject.layer = 5;
				mAccumulativeChest.Add(chest);
			}
		}
		// The chests are laid out while their parent is active; _GameWinAnim repeats this when it
		// shows them again.
		mView.AccumulativeChestParent.Reposition();
		
		if(!existNextChest)
		{
			mView.NextRewardWnd.SetActive(false);
			mView.WChallengeTips.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 20);
			// Keeping only the y value moves the tips to x = 0 and z = 0.
			mView.WChallengeTips.transform.localPosition = Vector3.up * mView.WChallengeTips.transform.localPosition.y;
		}
		else
		{
			mView.NextRewardWnd.SetActive(true);
			mView.WChallengeTips.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 10);
			mView.WChallengeTips.transform.localPosition = mView.WChallengeTips.transform.localPosition;
			
			// A chest from an earlier win is destroyed first, so only one next chest exists under
			// NextRewardWnd.
			if(mNextChest != null)
			{
				mNextChest.gameObject.SetActive(false);
				Destroy(mNextChest.gameObject);
				mNextChest = null;
			}
			
			mNextChest = GUIBridge.Instance.OpenChest(nextChest,mView.NextRewardWnd.transform);
			if (mNextChest != null)
			{
				mNextChest.MeshRenderer.gameObject.layer = 5;
			}
		}

		mView.WChallengeTips.gameObject.SetActive(false);
		mView.CurrentRewardWnd.SetActive(false);
		mView.NextRewardWnd.gameObject.SetActive(false);
		mView.AccumulativeChestParent.gameObject.SetActive(false);

		StartCoroutine(_GameWinAnim(existNextChest));
	}

	/// <summary>
	/// Each part starts at 3x scale and shrinks to 1x over 0.35 s, with 0.5 s between parts:
	/// result, accumulated chests, then the next reward and continue button if there is a next
	/// level, then the give-up button and finally the tips.
	/// </summary>
	IEnumerator _GameWinAnim(bool existNextLv)
	{
		mView.WChallengeResult.SetActive(true);
		mView.WChallengeResult.transform.localScale = Vector3.one * 3.0f;

		Hashtable winScaleParam = new Hashtable();
		winScaleParam.Add("scale", Vector3.one);
		winScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.WChallengeResult.gameObject,winScaleParam);

        PlayResultSound(true);

        yield return new WaitForSeconds(0.5f);
		mView.RewardSettlementWnd.SetActive(true);//红绿光特效
		mView.CurrentRewardWnd.SetActive(true);
		mView.AccumulativeChestParent.gameObject.SetActive(true);
		mView.AccumulativeChestParent.Reposition();
		mView.AccumulativeChestParent.transform.localScale = Vector3.one * 3.0f;
		
		Hashtable accumulativeScaleParam = new Hashtable();
		accumulativeScaleParam.Add("scale", Vector3.one);
		accumulativeScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.AccumulativeChestParent.gameObject,accumulativeScaleParam);

		yield return new WaitForSeconds(0.5f);
		if(existNextLv)
		{
			mView.NextRewardWnd.SetActive(true);
			mView.NextRewardWnd.transform.localScale = Vector3.one * 3.0f;
			
			Hashtable nextLvInfoScaleParam = new Hashtable();
			nextLvInfoScaleParam.Add("scale", Vector3.one);
			nextLvInfoScaleParam.Add("time", 0.35f);
			iTween.ScaleTo(mView.NextRewardWnd,nextLvInfoScaleParam);
			
			yield return new WaitForSeconds(0.5f);
			mView.WContinueChallengeBtn.SetActive(true);
			// With a next level the two buttons sit side by side at y = -329 (continue at x =
			// -145, give up at x = 141); without one, give up is centered at x = 0.
			mView.WContinueChallengeBtn.transform.localPosition = Vector3.left * 145 + Vector3.down * 329;
			mView.WContinueChallengeBtn.transform.localScale = Vector3.one * 3.0f;
			
			Hashtable continueScaleParam = new Hashtable();
			continueScaleParam.Add("scale", Vector3.one);
			continueScaleParam.Add("time", 0.35f);
			iTween.ScaleTo(mView.WContinueChallengeBtn.gameObject,continueScaleParam);
			
			mView.WCancleChallengeBtn.transform.localPosition = Vector3.right * 141 + Vector3.down * 329;
			mView.WChallengeTips.transform.localPosition = Vector3.left * 138 + Vector3.down * 105;
		}
		else
		{
			mView.WContinueChallengeBtn.SetActive(false);
			mView.WCancleChallengeBtn.transform.localPosition = Vector3.down * 329;
			mView.WChallengeTips.transform.localPosition = Vector3.down * 105;
		}

		mView.WCancleChallengeBtn.SetActive(true);
		mView.WCancleChallengeBtn.transform.localScale = Vector3.one * 3.0f;
		
		Hashtable giveUpScaleParam = new Hashtable();
		giveUpScaleParam.Add("scale", Vector3.one);
		giveUpScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.WCancleChallengeBtn.gameObject,giveUpScaleParam);

		yield return new WaitForSeconds(0.5f);
		mView.WChallengeTips.gameObject.SetActive(true);
	}

	/// <summary>
	/// Like GameWin but with no next chest; it also fills in the retry cost text from
	/// playAgainCoust, and its result buttons use the F-prefixed objects.
	/// </summary>
	public void GameFail(List<Chest> accumulativeChest, int playAgainCoust, UIEventListener.VoidDelegate continueChallenge,UIEventListener.VoidDelegate giveUpChallenge)
	{
		UIEventListener.Get(mView.FrontGroundCollider).onClick = null;
		mView.FrontGroundCollider.SetActive(false);

		mView.NextRewardWnd.SetActive(false);

		mView.SettlementWnd.SetActive(true);

		mView.WChallengeTips.gameObject.SetActive(false);
		mView.WChallengeResult.gameObject.SetActive(false);
		mView.FChallengeTips.gameObject.SetActive(false);
		mView.FChallengeResult.gameObject.SetActive(false);

		mView.CardSoltParent.SetActive(false);
		mView.CardGroupParent.SetActive(false);

		mView.FContinueChallengeBtn.SetActive(false);
		mView.FCancleChallengeBtn.SetActive(false);

		mView.WContinueChallengeBtn.SetActive(false);
		mView.WCancleChallengeBtn.SetActive(false);

		UIEventListener.Get(mView.FCancleChallengeBtn).onClick = giveUpChallenge;
		UIEventListener.Get(mView.FContinueChallengeBtn).onClick = continueChallenge;

		int idx = 0;
		UI_GameEvent_Chest chest = null;

		for(int i = idx; i < accumulativeChest.Count; i++)
		{
			chest = GUIBridge.Instance.OpenChest(accumulativeChest[i],mView.AccumulativeChestParent.transform);
			if (chest != null)
			{
				chest.MeshRenderer.gameObject.layer = 5;
				mAccumulativeChest.Add(chest);
			}
		}

		// The cost is passed as the format argument of the localized string at StaticLanID + 9.
		mView.TryAgainCostDiamond.text = LTLocalization.Get(GameConstants.StaticLanID + 9,playAgainCoust) ;

		mView.FChallengeTips.gameObject.SetActive(false);
		mView.NextRewardWnd.gameObject.SetActive(false);
		mView.AccumulativeChestParent.gameObject.SetActive(false);

		StartCoroutine(_GameFailAnim());
	}

	/// <summary>
	/// Same pop-in sequence as the win path: result, chests, then both retry and give-up buttons
	/// together, and the tips 0.5 s later.
	/// </summary>
	IEnumerator _GameFailAnim()
	{
		mView.FChallengeResult.SetActive(true);
		mView.FChallengeResult.transform.localScale = Vector3.one * 3.0f;

		Hashtable failScaleParam = new Hashtable();
		failScaleParam.Add("scale", Vector3.one);
		failScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.FChallengeResult.gameObject,failScaleParam);

        PlayResultSound(false);

        yield return new WaitForSeconds(0.5f);
		mView.RewardSettlementWnd.SetActive(true);
		mView.CurrentRewardWnd.SetActive(true);
		mView.AccumulativeChestParent.gameObject.SetActive(true);
		mView.AccumulativeChestParent.Reposition();
		mView.AccumulativeChestParent.transform.localScale = Vector3.one * 3.0f;

		Hashtable accumulativeScaleParam = new Hashtable();
		accumulativeScaleParam.Add("scale", Vector3.one);
		accumulativeScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.AccumulativeChestParent.gameObject,accumulativeScaleParam);

		yield return new WaitForSeconds(0.5f);

		mView.FContinueChallengeBtn.SetActive(true);
		mView.FContinueChallengeBtn.transform.localScale = Vector3.one * 3.0f;

		Hashtable continueScaleParam = new Hashtable();
		continueScaleParam.Add("scale", Vector3.one);
		continueScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.FContinueChallengeBtn.gameObject,continueScaleParam);

		mView.FCancleChallengeBtn.SetActive(true);
		mView.FCancleChallengeBtn.transform.localScale = Vector3.one * 3.0f;

		Hashtable giveUpScaleParam = new Hashtable();
		giveUpScaleParam.Add("scale", Vector3.one);
		giveUpScaleParam.Add("time", 0.35f);
		iTween.ScaleTo(mView.FCancleChallengeBtn.gameObject,giveUpScaleParam);

		yield return new WaitForSeconds(0.5f);
		mView.FChallengeTips.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clearing mChestClickState stops Update from raycasting, so no more chest clicks are handled
	/// once a chest opens.
	/// </summary>
	public void OpenChest(UI_GameEvent_Chest chest, List<Goods> goods,UIEventListener.VoidDelegate completeCB)
	{
		chest.OpenChest();
		mSettlement.OpenChest(goods,completeCB);
		mChestClickState = false;
	}

	/// <summary>
	/// The reward window is hidden and the experience window shown before the settlement logic
	/// animates the gain with the MULTICARD event type.
	/// </summary>
	public void SettleGameExp(int oriLv,float oriPercent,int newLv,float newPercent,int addExp,int length,UIEventListener.VoidDelegate exitDelegate)
	{
		mView.RewardSettlementWnd.SetActive(false);
		mView.AddExpWnd.SetActive(true);

		mSettlement.SettleGameExp(oriLv,oriPercent,newLv,newPercent,addExp,length,BaseEvent.EType.MULTICARD,exitDelegate);
	}

	/// <summary>
	/// Resets the view for a new round without re-adding components: result buttons are hidden and
	/// their handlers cleared, chests are destroyed, the cards get new data and both slot rows are
	/// re-initialised.
	/// </summary>
	public void TryAgain(int gameLevel ,List<MultiCardEventBehaviour.CardType> cardTypeList, int crownCardSoltCount, int crowCardSoltCount, string[] tipsArray, string[] contentArray, UIEventListener.VoidDelegate selectCardDelegate)
	{
		mView.GameLevelNum.text = LTLocalization.Get(GameConstants.MultiCardEventLanID + 19, gameLevel);
		mView.GameLevelTips.SetActive(true);

		mView.SettlementWnd.SetActive(false);

		mView.WCancleChallengeBtn.SetActive(false);
		mView.WContinueChallengeBtn.SetActive(false);

		mView.FCancleChallengeBtn.SetActive(false);

		mView.CurrentRewardWnd.SetActive(false);

		UIEventListener.Get(mView.WCancleChallengeBtn).onClick = null;
		UIEventListener.Get(mView.WContinueChallengeBtn).onClick = null;
		UIEventListener.Get(mView.FCancleChallengeBtn).onClick = null;
		UIEventListener.Get(mView.FContinueChallengeBtn).onClick = null;

		mView.FrontGroundCollider.SetActive(true);

		// Destroying the chest objects and clearing the list keeps the next GameWin or GameFail
		// from showing the previous round's chests.
		for (int i = 0; i < mAccumulativeChest.Count; i++) 
		{
			Destroy(mAccumulativeChest[i].gameObject);
		}
		mAccumulativeChest.Clear();

		for(int i = 0; i < mCardGroup.Length; i++)
		{
			mCardGroup[i].UpdateInfo(cardTypeList[i],tipsArray[i],contentArray[i],selectCardDelegate);
		}

		mCrownSolts.InitSoltCount(crownCardSoltCount);
		mCrowSolts.InitSoltCount(crowCardSoltCount);

		// As in OpenUI, cards and slots stay hidden until DealCard.
		mView.CardSoltParent.SetActive(false);
		mView.CardGroupParent.SetActive(false);
	}

	/// <summary>
	/// Makes the accumulated chests clickable for the chest-opening step that Update and OpenChest
	/// handle.
	/// </summary>
	public void EnterSettlement(UIEventListener.VoidDelegate openChestDelegate, UIEventListener.VoidDelegate completeAnimCb)
	{
		mView.NextRewardWnd.SetActive(false);

		mView.WCancleChallengeBtn.SetActive(false);
		mView.WContinueChallengeBtn.SetActive(false);

		mClickChestDelegate = openChestDelegate;
        BoxCollider collider = null;
		for (int i = 0; i < mAccumulativeChest.Count; i++) 
		{
            // The raycast in Update needs a collider; each box is 0.6 units per side, raised 0.25
            // up and forward from the chest's origin. A hit only counts if the chest's GameObject
            // name contains mRewardChestName.
            collider = mAccumulativeChest[i].gameObject.AddComponent<BoxCollider>();
            collider.size = Vector3.one * 0.6f;
            collider.center = Vector3.up * 0.25f + Vector3.forward * 0.25f;
			mAccumulativeChest[i].ActiveClickTips();
		}

		// Set last, so Update only starts raycasting once every chest has its collider.
		mChestClickState = true;
	}

	public void GiveUpRewards(UIEventListener.VoidDelegate completeClearRewardsDelegate)
	{
		StartCoroutine(_GiveUpRewards(completeClearRewardsDelegate));
	}

	/// <summary>
	/// Each chest removes itself through SelfDestroy; the list is cleared at once and the callback
	/// waits 0.5 s.
	/// </summary>
	IEnumerator _GiveUpRewards(UIEventListener.VoidDelegate completeClearRewardsDelegate)
	{
		for (int i = 0; i < mAccumulativeChest.Count; i++) 
		{
			mAccumulativeChest[i].SelfDestroy();
		}
		mAccumulativeChest.Clear();
		yield return new WaitForSeconds(0.5f);
		if (completeClearRewardsDelegate != null) 
		{
			completeClearRewardsDelegate(null);
		}
	}


	private GameObject mLight = null;


    /// <summary>
    /// Plays the clip named by winSound or failSound through SoundBridge on its Sound_Dungeons
    /// channel.
    /// </summary>
    private void PlayResultSound(bool isWin)
    {
        string clipName = isWin ? winSound : failSound;
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, clipName, false, 1.0f);
    }

    private string winSound = "gamewin";
    private string failSound = "gamelose";
}
