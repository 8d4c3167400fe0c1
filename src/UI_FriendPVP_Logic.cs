/*
 * Drives a friend-versus-friend battle screen. It binds caller-supplied delegates to view buttons,
 * moves two buttons between an original, an apply and a join layout with tweens, and tracks a
 * cipher that is either shown or typed in. It also builds paged battle-record lists and runs a
 * timed exchange of chat messages after a battle. OpenUI must run before Update, because it
 * fetches the view and creates the three layout controllers that Update uses. Choosing apply or
 * join only sets mCurFPVPState and mInSwitchState, and the next Update starts the tweens whose
 * finish callback enters the new state by method name.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_FriendPVP_Logic:MonoBehaviour
{
	/// <summary>
	/// None is the original side-by-side layout, while ApplyPk and JoinPk are the layouts the tween
	/// transition can target. CurCipher and CipherValue also read this value to decide which widget
	/// holds the cipher.
	/// </summary>
	public enum FriendPVPState
	{
		None,
		ApplyPk,
		JoinPk
	}

	/// <summary>
	/// Records who has spoken after a battle: PSend after only our own message, FSend after only
	/// the opponent's, and BSend once both have spoken. Reaching BSend starts the two-second
	/// auto-close of the battle record.
	/// </summary>
	private enum MsgState
	{
		None,
		PSend,
		FSend,
		BSend
	}

	/// <summary>
	/// Holds one target layout, meaning local position, scale and alpha, for each of the apply and
	/// join buttons. SetStateDisplay applies the layout at once, and the two Switch methods tween
	/// each button from its current values to the stored ones.
	/// </summary>
	private class FPVPStateController
	{
		private Vector3 mApplyPkBtnPos;
		private Vector3 mApplyPkBtnScale;
		private float mApplyPkBtnAlpha;

		private Vector3 mJoinPkBtnPos;
		private Vector3 mJoinPkBtnScale;
		private float mJoinPkBtnAlpha;

		public FPVPStateController()
		{
		}

		public void Init(Vector3 applyPkBtnPos,Vector3 applyPkBtnScale,float applyPkBtnAlpha,
		                 Vector3 joinPkBtnPos,Vector3 joinPkBtnScale,float joinPkBtnAlpha)
		{
			mApplyPkBtnPos = applyPkBtnPos;
			mApplyPkBtnScale = applyPkBtnScale;
			mApplyPkBtnAlpha = applyPkBtnAlpha;

			mJoinPkBtnPos = joinPkBtnPos;
			mJoinPkBtnScale = joinPkBtnScale;
			mJoinPkBtnAlpha = joinPkBtnAlpha;
		}


		/// <summary>
		/// Snaps both buttons straight to the stored layout with no animation; OpenUI uses it for
		/// the original layout.
		/// </summary>
		public void SetStateDisplay(UIWidget applyPkBtn,UIWidget joinPkBtn)
		{
			applyPkBtn.transform.localPosition = mApplyPkBtnPos;
			applyPkBtn.transform.localScale = mApplyPkBtnScale;
			applyPkBtn.alpha = mApplyPkBtnAlpha;

			joinPkBtn.transform.localPosition = mJoinPkBtnPos;
			joinPkBtn.transform.localScale = mJoinPkBtnScale;
			joinPkBtn.alpha = mJoinPkBtnAlpha;
		}

		/// <summary>
		/// Each tween present on the widget is disabled, retargeted from the button's current
		/// value, reset and replayed, so a transition that interrupts another starts from wherever
		/// the button is. Only the position tween carries finishCallBak, and onFinished is cleared
		/// first so callbacks from earlier transitions do not fire. If the button has no
		/// TweenPosition, the callback never runs and the target state's Enter method is not
		/// reached.
		/// </summary>
		public void SwitchApplyBtnStage(UIWidget applyPkBtn,EventDelegate finishCallBak)
		{
			TweenPosition applyBtnTP = applyPkBtn.GetComponent<TweenPosition>();
			if(applyBtnTP != null)
			{
				applyBtnTP.enabled = false;
				applyBtnTP.from = applyPkBtn.transform.localPosition;
				applyBtnTP.to = mApplyPkBtnPos;
				applyBtnTP.ResetToBeginning();
				applyBtnTP.enabled = true;
				applyBtnTP.PlayForward();
				applyBtnTP.onFinished.Clear();
				applyBtnTP.onFinished.Add(finishCallBak);
			}

			TweenScale applyBtnTS = applyPkBtn.GetComponent<TweenScale>();
			if(applyBtnTS != null)
			{
				applyBtnTS.enabled = false;
				applyBtnTS.from = applyPkBtn.transform.localScale;
				applyBtnTS.to = mApplyPkBtnScale;
				applyBtnTS.enabled = true;
				applyBtnTS.ResetToBeginning();
				applyBtnTS.PlayForward();
			}

			TweenAlpha applyBtnTA = applyPkBtn.GetComponent<TweenAlpha>();
			if(applyBtnTA != null)
			{
				applyBtnTA.enabled = false;
				applyBtnTA.from = applyPkBtn.alpha;
				applyBtnTA.to = mApplyPkBtnAlpha;
				applyBtnTA.enabled = true;
				applyBtnTA.ResetToBeginning();
				applyBtnTA.PlayForward();
			}
		}

		/// <summary>
		/// Does the same as SwitchApplyBtnStage for the join button, but attaches no finish
		/// callback, so the apply button's position tween alone decides when the state is entered.
		/// </summary>
		public void SwitchJoinBtnStage(UIWidget joinPkBtn)
		{
			TweenPosition joinPkTP = joinPkBtn.GetComponent<TweenPosition>();
			if(joinPkTP != null)
			{
				joinPkTP.enabled = false;
				joinPkTP.from = joinPkBtn.transform.localPosition;
				joinPkTP.to = mJoinPkBtnPos;
				joinPkTP.enabled = true;
				joinPkTP.ResetToBeginning();
				joinPkTP.PlayForward();
			}
			
			TweenScale joinPkTS = joinPkBtn.GetComponent<TweenScale>();
			if(joinPkTS != null)
			{
				joinPkTS.enabled = false;
				joinPkTS.from = joinPkBtn.transform.localScale;
				joinPkTS.to = mJoinPkBtnScale;
				joinPkTS.enabled = true;
				joinPkTS.ResetToBeginning();
				joinPkTS.PlayForward();
			}

			TweenAlpha joinPkTA = joinPkBtn.GetComponent<TweenAlpha>();
			if(joinPkTA != null)
			{
				joinPkTA.enabled = false;
				joinPkTA.from = joinPkBtn.alpha;
				joinPkTA.to = mJoinPkBtnAlpha;
				joinPkTA.enabled = true;
				joinPkTA.ResetToBeginning();
				joinPkTA.PlayForward();
			}
		}
	}


	private UI_FriendPVP_View mView;

	/// <summary>
	/// Kept separate from the layout on screen: EnterApplyPKState and _OnSelectJoinPKStateDelegate
	/// change it as soon as they are called, before the tween has finished.
	/// </summary>
	private FriendPVPState mCurFPVPState;
	/// <summary>
	/// A one-shot request that Update clears as it starts the tweens, so each state change animates
	/// once.
	/// </summary>
	private bool mInSwitchState;

	private FPVPStateController mOriStageController;
	private FPVPStateController mApplyPKStageController;
	private FPVPStateController mJoinPKStageController;

	/// <summary>
	/// Holds the pages built by the latest UpdateBattleRecord, in page order, for the page-dot
	/// controller.
	/// </summary>
	private List<Transform> mBattleRecordPageList = new List<Transform>();

	/// <summary>
	/// Seconds left for the post-battle choice. It is shown as (int)value + 1, so 4.3 seconds reads
	/// as 5.
	/// </summary>
	private float mWaitSelectTime;
	private bool mStartimer;

	/// <summary>
	/// Seconds left before the battle record closes itself once both sides have spoken.
	/// </summary>
	private float mCloseTime;

	private MsgState mState;

	/// <summary>
	/// Index into mView.BattleTeam and into the five team titles. UpdateTeamArrowState treats 0 and
	/// 4 as its ends.
	/// </summary>
	public int CurrentPreViewTeam = 0;

	/// <summary>
	/// Resets the screen to the pre-battle view with the original layout. The apply button goes to
	/// the caller's delegate, which can call EnterApplyPKState with a cipher, while the join button
	/// switches state locally.
	/// </summary>
	public void OpenUI(int[,] battleTeamInfo,
	                   UIEventListener.VoidDelegate checkBattleRecordDelegate,
	                   UIEventListener.VoidDelegate selectApplyPkStateDelegate,
	                   UIEventListener.VoidDelegate changeTeamDelegate,
	                   UIEventListener.VoidDelegate beginBattleDelegate,
	                   UIEventListener.VoidDelegate quitDelegate)
	{
		// The view is fetched lazily so that OpenUI and ShowBattleRecord both work whichever runs
		// first.
		if(mView == null)
		{
			mView = gameObject.GetComponent<UI_FriendPVP_View>();
		}
		mView.FrientPvpNode.SetActive(true);
		mView.PreBattleNode.SetActive(true);
		mView.BattleRecordNode.SetActive(false);


		UIEventListener.Get(mView.CheckBattleRecordBtn).onClick = checkBattleRecordDelegate;
		UIEventListener.Get(mView.ChangeTeamBtn).onClick = changeTeamDelegate;
		UIEventListener.Get(mView.StartBattleBtn).onClick = beginBattleDelegate;
		UIEventListener.Get(mView.ApplyPkBtn.gameObject).onClick = selectApplyPkStateDelegate;
		UIEventListener.Get(mView.QuitPreBattleBtn).onClick = quitDelegate;
		UIEventListener.Get (mView.JoinPkBtn.gameObject).onClick = _OnSelectJoinPKStateDelegate;

		InitBattleTeams(battleTeamInfo);


		mCurFPVPState = FriendPVPState.None;
		mState = MsgState.None;
		mStartimer = false;

		mBattleRecordPageList = new List<Transform>();
		// Runs before the controllers are built; it only toggles parents and the start button, so
		// it does not need them.
		EnterFPVPOriState();
		mOriStageController = new FPVPStateController();
		// In the original layout both buttons sit side by side at 0.9 scale. The apply layout
		// centres the apply button at full scale and shrinks the join button to 0.7 at 0.65 alpha,
		// and the join layout mirrors this.
		mOriStageController.Init(new Vector3(-131.7f,286.0f,0.0f),Vector3.one*0.9f,1.0f,
		                         new Vector3(133.2f,286.0f,0.0f),Vector3.one*0.9f,1.0f);
		mOriStageController.SetStateDisplay(mView.ApplyPkBtn,mView.JoinPkBtn);

		mApplyPKStageController = new FPVPStateController();
		mApplyPKStageController.Init(new Vector3(0.0f,304.0f,0.0f),Vector3.one*1.0f,1.0f,
		                             new Vector3(175.7f,266.0f,0.0f),Vector3.one*0.7f,0.65f);

		mJoinPKStageController = new FPVPStateController();
		mJoinPKStageController.Init(new Vector3(-176.6f,272.9f,0.0f),Vector3.one*0.7f,0.65f,
		                            new Vector3(0.0f,307.0f,0.0f),Vector3.one*1.0f,1.0f);

		// The team-selection progress bar is looked up under the start button's parent. Its
		// onChange calls _OnChangeTeamDelegate by method name.
		UIProgressBar switchTeamPB = mView.StartBattleBtn.transform.parent.GetComponentInChildren<UIProgressBar>();
		EventDelegate switchTeamDealy = new EventDelegate ();
		switchTeamDealy.methodName = "_OnChangeTeamDelegate";
		switchTeamDealy.target = this;
		switchTeamPB.onChange.Add(switchTeamDealy);
	}

	/// <summary>
	/// Hides both content nodes as well as the whole object.
	/// </summary>
	public void QuitFriendPVP()
	{
		mView.PreBattleNode.SetActive(false);
		mView.BattleRecordNode.SetActive(false);
		gameObject.SetActive(false);
	}

	protected void Update()
	{
		if(mWaitSelectTime > 0.0f)
		{
			mWaitSelectTime -= Time.deltaTime;
		}
		// The close timer runs only while both sides have spoken, the record is visible and time
		// remains.
		if(mState == MsgState.BSend && mView.BattleRecordNode.activeInHierarchy && mCloseTime >= 0.0f)
		{
			mCloseTime -= Time.deltaTime;
		}
		// The countdown labels and the close timer are only checked every 20th frame, while
		// mWaitSelectTime and mCloseTime themselves count down every frame above.
		if( Time.frameCount % 20 == 0)
		{
			if(mStartimer)
			{
				// The countdown advances only while one of its two labels is visible.
				if( mView.ContinueBattleTips.activeInHierarchy ||
				    mView.WaitOppsiteSelectTime.gameObject.activeInHierarchy)
				{
					if(mWaitSelectTime > 0.0f)
					{
						mView.ContinueBattleTips_WaitSelectTime.text = LTLocalization.Get(920150052,new object[]{((int)mWaitSelectTime+1).ToString()});
						mView.WaitOppsiteSelectTime.text = LTLocalization.Get(920150053,new object[]{((int)mWaitSelectTime+1).ToString()});
					}
					else
					{
						// On expiry both countdown labels are hidden. If we have not spoken yet
						// and are not in PSend or BSend, the handler currently bound to the
						// continue-tips cancel button is invoked with a null sender, as if the
						// player had given up.
						mStartimer = false;
						mView.ContinueBattleTips.SetActive(false);
						mView.WaitOppsiteSelectTime.gameObject.SetActive(false);
						if(!mView.SelfSpeakInfo.InfoParent.gameObject.activeInHierarchy &&
						   mState != MsgState.PSend && mState != MsgState.BSend)
						{
							UIEventListener.Get(mView.ContinueBattleTips_CancleBtn).onClick(null);
						}
					}
				}
			}

			// Closing here sets mState back to None, so a later ShowAfterBattlePage starts a fresh
			// exchange.
			if( mState == MsgState.BSend &&  mView.BattleRecordNode.activeInHierarchy)
			{
				if(mCloseTime < 0.0f)
				{
					mState = MsgState.None;
					mView.BattleRecordNode.SetActive(false);
				}
				// mCloseTime is counted down every frame at the top of Update, so the 2 seconds
				// set in ShowSpeakInfo last 2 real seconds.
			}
		}

		// A requested transition waits while the pre-battle node is inactive, because
		// mInSwitchState stays set until this branch runs.
		if(mView.PreBattleNode.activeInHierarchy)
		{
			if(mInSwitchState)
			{
				mInSwitchState = false;
				EventDelegate finishCallBak = new EventDelegate();
				finishCallBak.target = this;
				// With the state None the delegate is built but no tween starts.
				if(mCurFPVPState == FriendPVPState.ApplyPk)
				{
					finishCallBak.methodName = "EnterFPVPApplyPKState";
					mApplyPKStageController.SwitchApplyBtnStage(mView.ApplyPkBtn,finishCallBak);
					mApplyPKStageController.SwitchJoinBtnStage(mView.JoinPkBtn);
				}
				else if(mCurFPVPState == FriendPVPState.JoinPk)
				{
					finishCallBak.methodName = "EnterFPVPJoinPKState";
					mJoinPKStageController.SwitchApplyBtnStage(mView.ApplyPkBtn,finishCallBak);
					mJoinPKStageController.SwitchJoinBtnStage(mView.JoinPkBtn);
				}
			}
		}
	}


	/// <summary>
	/// In the original layout the start button is disabled until apply or join is chosen.
	/// </summary>
	public void EnterFPVPOriState()
	{
		mView.OriStateParent.SetActive(true);
		mView.ApplyPKStateParent.SetActive(false);
		mView.JoinPKStateParent.SetActive(false);

		GUIBridge.DeactiveBtn(mView.StartBattleBtn,true,Color.white);
	}

	/// <summary>
	/// The start button is enabled at once, because in apply mode the cipher has already been
	/// supplied through EnterApplyPKState.
	/// </summary>
	public void EnterFPVPApplyPKState()
	{
		mView.OriStateParent.SetActive(false);
		mView.ApplyPKStateParent.SetActive(true);
		mView.JoinPKStateParent.SetActive(false);

		GUIBridge.ActiveBtn(mView.StartBattleBtn,true,Color.white);
	}

	/// <summary>
	/// Clears any earlier entry and leaves the start button disabled until CheckInputCipher sees a
	/// full cipher. Clearing onChange before adding stops repeated entries from stacking duplicate
	/// handlers.
	/// </summary>
	public void EnterFPVPJoinPKState()
	{
		mView.OriStateParent.SetActive(false);
		mView.ApplyPKStateParent.SetActive(false);
		mView.JoinPKStateParent.SetActive(true);
		mView.CipherInput.value = string.Empty;
		mView.CipherInput.label.text = string.Empty;

		EventDelegate cod = new EventDelegate();
		cod.target = this;
		cod.methodName = "CheckInputCipher";
		mView.CipherInput.onChange.Clear();
		mView.CipherInput.onChange.Add(cod);
		GUIBridge.DeactiveBtn(mView.StartBattleBtn,true,Color.white);
	}

	/// <summary>
	/// Only the character count is checked: "123" keeps the start button disabled and "1234"
	/// enables it, whatever the characters are.
	/// </summary>
	public void CheckInputCipher()
	{
		if(mView.CipherInput.value.Length == 4)
		{
			GUIBridge.ActiveBtn(mView.StartBattleBtn,true,Color.white);
		}
		else
		{
			GUIBridge.DeactiveBtn(mView.StartBattleBtn,true,Color.white);
		}
	}

	/// <summary>
	/// The cipher label is updated even when the state is already ApplyPk, so a repeated call
	/// refreshes the number without starting the tween again.
	/// </summary>
	public void EnterApplyPKState(int cipherValue)
	{
		if(mCurFPVPState != FriendPVPState.ApplyPk)
		{
			mInSwitchState = true;
			mCurFPVPState = FriendPVPState.ApplyPk;
		}
		mView.CurCipher.text = cipherValue.ToString();
	}

	public void _OnSelectJoinPKStateDelegate(GameObject btn)
	{
		if(mCurFPVPState != FriendPVPState.JoinPk)
		{
			mInSwitchState = true;
			mCurFPVPState = FriendPVPState.JoinPk;
		}
	}

	/// <summary>
	/// Replaces only the team currently selected by the progress bar.
	/// </summary>
	public void UpdateCurrentTeam(int[] battleTeam)
	{
		mView.BattleTeam[CurrentPreViewTeam].Init(battleTeam);
	}

	public void _OnChangeTeamDelegate()
	{
		UIProgressBar pb = mView.StartBattleBtn.transform.parent.GetComponentInChildren<UIProgressBar>();
		// Maps the 0–1 bar value to a team index by truncating: 0.5 / 0.24 = 2.08 gives team 2,
		// and 1.0 / 0.24 = 4.17 gives team 4.
		CurrentPreViewTeam = (int)(pb.value / 0.24f);
		System.String[] comTitle = new System.String[]{LTLocalization.Get(920150027),LTLocalization.Get(920150028),
			LTLocalization.Get(920150029),LTLocalization.Get(920150030),LTLocalization.Get(920150031)};
		mView.TeamTitle.text = comTitle[CurrentPreViewTeam];

		UpdateTeamArrowState();
	}

	/// <summary>
	/// battleTeamInfo must have at least mView.BattleTeam.Length rows and four columns; a smaller
	/// array throws an index exception.
	/// </summary>
	public void InitBattleTeams(int[,] battleTeamInfo)
	{
		int[] battleTeam = null;
		for(int i = 0;i < mView.BattleTeam.Length;i++)
		{
			// Each team gets its own four-element array, so no two teams share one buffer.
			battleTeam = new int[4];
			for(int j = 0;j < 4;j++)
			{
				battleTeam[j] = battleTeamInfo[i,j];
			}
			mView.BattleTeam[i].Init(battleTeam);
		}

		UpdateTeamArrowState();
	}

	/// <summary>
	/// The left arrow is hidden on team 0 and the right arrow on team 4.
	/// </summary>
	private void UpdateTeamArrowState()
	{
		bool leftState = CurrentPreViewTeam != 0;
		bool rightState = CurrentPreViewTeam != 4;
		mView.LeftArrow.SetActive(leftState);
		mView.RightArrow.SetActive(rightState);
	}

	/// <summary>
	/// The two-button form of the dialog; the other overload shows the single-button dialog.
	/// </summary>
	public void ShowFriendPvpTips(string title,string tipsInfo,string confirmBtnContent,string cancleBtnContent,UIEventListener.VoidDelegate confirmDelegate,UIEventListener.VoidDelegate cancleDelegate)
	{
		mView.DoubleSelectionTips.SetActive(true);
		mView.DoubleSelectionTips_Title.text = title;
		mView.DoubleSelectionTips_Info.text = tipsInfo;
		mView.DoubleSelectionTips_ConfirmBtnContent.text = confirmBtnContent;
		mView.DoubleSelectionTips_CancleBtnContent.text = cancleBtnContent;
		UIEventListener.Get(mView.DoubleSelectionTips_ConfirmBtn).onClick = confirmDelegate;
		UIEventListener.Get(mView.DoubleSelectionTips_CancleBtn).onClick = cancleDelegate;
	}

	public void ShowFriendPvpTips(string title,string tipsInfo,string confirmBtnContent,UIEventListener.VoidDelegate confirmDelegate)
	{
		mView.SingelSelectionTips.SetActive(true);
		mView.SingelSelectionTips_Title.text = title;
		mView.SingelSelectionTips_Info.text = tipsInfo;
		mView.SingelSelectionTips_ConfirmBtnContent.text = confirmBtnContent;
		UIEventListener.Get(mView.SingelSelectionTips_ConfirmBtn).onClick = confirmDelegate;
	}

	public void CloseFriendPvpTips()
	{
		mView.SingelSelectionTips.SetActive(false);
		mView.DoubleSelectionTips.SetActive(false);
	}

	/// <summary>
	/// The continue and cancel buttons are bound here but hidden. Update's countdown, started from
	/// countDown seconds, can later invoke the cancel handler if it expires.
	/// </summary>
	public void ShowAfterBattlePage(int countDown,List<PVPBattleResult> resultList,
	                                UIEventListener.VoidDelegate continueBattleDelegate,
	                                UIEventListener.VoidDelegate giveUpBattleDelegate)
	{
		UIEventListener.Get(mView.QuitBattleRecordBtn).onClick = _OnQuitBattleRecord;
		UIEventListener.Get(mView.ContinueBattleTips_ConfirmBtn).onClick = continueBattleDelegate;
		UIEventListener.Get(mView.ContinueBattleTips_CancleBtn).onClick = giveUpBattleDelegate;
		mView.FrientPvpNode.SetActive(true);
		mView.ContinueBattleTips_ConfirmBtn.SetActive(false);
		mView.ContinueBattleTips_CancleBtn.SetActive(false);
		mView.BattleRecordNode.SetActive(true);
		mView.CheckResultTitle.SetActive(false);

		mView.SelfSpeakInfo.HideSelf();
		mView.OppsiteSpeakInfo.HideSelf();
		mView.ContinueBattleTips.SetActive(true);

		mWaitSelectTime = countDown;
		mStartimer = true;
		UpdateBattleRecord(resultList);
	}

	/// <summary>
	/// Advances the message state: our own message moves FSend to BSend and any other state to
	/// PSend, and the opponent's moves PSend to BSend and any other state to FSend. For example,
	/// self then opponent goes None, PSend, BSend. Reaching BSend hides all waiting text and sets a
	/// two-second close timer that Update counts down.
	/// </summary>
	public void ShowSpeakInfo(string speakerPortrait,string speakerName,string speakInfo,bool isSelf)
	{
		mView.SpeakNode.SetActive(true);
		if(isSelf)
		{
			if( mState != MsgState.FSend )
			{
				mState = MsgState.PSend;
			}
			else
			{
				mState = MsgState.BSend;
			}
			mView.SelfSpeakInfo.SetValue(speakerName,speakerPortrait,speakInfo);
			mView.ContinueBattleTips.SetActive(false);
			// The wait-for-opponent countdown appears only if the opponent has not spoken yet.
			if(!mView.OppsiteSpeakInfo.InfoParent.activeInHierarchy)
			{
				mView.WaitOppsiteSelectTime.gameObject.SetActive(true);
			}
		}
		else
		{
			if( mState != MsgState.PSend )
			{
				mState = MsgState.FSend;
			}
			else
			{
				mState = MsgState.BSend;
			}
			mView.OppsiteSpeakInfo.SetValue(speakerName,speakerPortrait,speakInfo);
			mView.WaitOppsiteSelectTime.gameObject.SetActive(false);
		}

		if( mState == MsgState.BSend)
		{
			mView.ContinueBattleTips.SetActive(false);
			mView.WaitOppsiteSelectTime.gameObject.SetActive(false);
			mView.ContinueBattleTips_WaitSelectTime.gameObject.SetActive(false);
			mCloseTime = 2.0f;
		}
	}

	/// <summary>
	/// Shows the record without the post-battle countdown or chat, hiding the speak node.
	/// </summary>
	public void ShowBattleRecord(List<PVPBattleResult> resultList)
	{
		if(mView == null)
		{
			mView = gameObject.GetComponent<UI_FriendPVP_View>();
		}
		mView.SpeakNode.SetActive(false);
		UIEventListener.Get(mView.QuitBattleRecordBtn).onClick = _OnQuitBattleRecord;

		mView.BattleRecordNode.SetActive(true);
		mView.SpeakNode.SetActive(false);
		UpdateBattleRecord(resultList);
	}

	/// <summary>
	/// Rebuilds the record pages four items per page. It first trims the page template to its item
	/// template and the page parent to the page template, then reuses or clones pages and clones
	/// items into them.
	/// </summary>
	private void UpdateBattleRecord(List<PVPBattleResult> resultList)
	{
		int totalCount = resultList.Count;
		Transform copyTarget = mView.RecordPageTemplate.transform;
		List<Transform> recordItemTempList = new List<Transform>();
		recordItemTempList.Add(copyTarget.GetChild(0));
		GUIBridge.ClearChildren(copyTarget,recordItemTempList);
		
		recordItemTempList.Clear();
		copyTarget = mView.RecordPageParent.transform;
		recordItemTempList.Add(mView.RecordPageTemplate.transform);
		GUIBridge.ClearChildren(copyTarget,recordItemTempList);
		
		int itemIdx = 0;
		int pageCount = 0;
		int itemCountPerPage = 0;
		int itemCountForReuse = 4;
		Transform recordPageP = null;
		GameObject recordItemG = null;
		UI_PVPRecordItem_Logic recordItem = null;
		PVPBattleResult battleResult = null;

		Vector3 itemLocalPos = Vector3.zero;

		mBattleRecordPageList.Clear ();
		if(totalCount > 0)
		{
			// This is ceiling division: 9 results give 9 / 4 + 1 = 3 pages, and 8 results give
			// exactly 2.
			pageCount = totalCount % itemCountForReuse > 0 ? totalCount / itemCountForReuse + 1: totalCount / itemCountForReuse;
			for(int i = 0 ; i < pageCount ; i ++)
			{
				// An existing child at this index is reused; otherwise the page template is
				// cloned.
				recordPageP = copyTarget.childCount > i ? copyTarget.GetChild(i):GameObject.Instantiate<GameObject>(mView.RecordPageTemplate.gameObject).transform;
				recordItemTempList.Clear();
				recordItemTempList.Add(recordPageP.GetChild(0));
				GUIBridge.ClearChildren(recordPageP,recordItemTempList);
				recordPageP.parent = copyTarget;
				recordPageP.localScale = Vector3.one;
				recordPageP.localRotation = Quaternion.identity;
				recordPageP.transform.localPosition = Vector3.zero;
				recordPageP.name = i.ToString();
				recordPageP.gameObject.SetActive(true);

				mBattleRecordPageList.Add (recordPageP);

				// Only the last page can be partial: with 9 results, page 2 holds min(4, 9 - 8) =
				// 1 item.
				itemCountPerPage  = Mathf.Min(itemCountForReuse,totalCount - i*itemCountForReuse);

				itemLocalPos = Vector3.zero;
				for(int j = 0 ; j < itemCountPerPage ; j++)
				{
					// Each item is cloned from the page's first child, which serves as the item
					// template.
					recordItemG = GameObject.Instantiate(recordPageP.GetChild(0).gameObject) as GameObject;
					recordItemG.transform.parent = recordPageP;
					recordItemG.transform.localScale = Vector3.one;
					recordItemG.transform.localPosition = itemLocalPos;
					battleResult = resultList[i*itemCountForReuse+j];
					recordItem = recordItemG.AddComponent<UI_PVPRecordItem_Logic>();

					// The art shown depends on the result: WIN uses the battle entry's WindIdx,
					// TWIN its DoubleKillIdx, and anything else its LoseIdx.
					PVP battleRecord = MultiActivity.MultiActivityFetcher.GetMultiActivityCopy (battleResult.PvpIdx) as PVP;
					PVP successAni = null;
					if(battleResult.Result == PVPBattleResult.FightResult.WIN || battleResult.Result == PVPBattleResult.FightResult.TWIN)
					{
						if(battleResult.Result == PVPBattleResult.FightResult.WIN)
						{
							successAni = MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(battleRecord.WindIdx) as PVP;
						}
						else
						{
							successAni = MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(battleRecord.DoubleKillIdx) as PVP;
						}
					}
					else
					{
						successAni = MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(battleRecord.LoseIdx) as PVP;
					}
					
					// itemIdx alternates 0 and 1 and carries across pages. With four items per
					// page every page starts at 0, and each item is placed below the previous one
					// by that item's height.
					recordItem.SetValue(itemIdx == 0,battleResult,successAni);
					itemLocalPos += Vector3.down*recordItem.GetRecordHeight(itemIdx);
					itemIdx = (itemIdx + 1)%2;
					recordItemG.SetActive(true);
				}
			}

			// Pages left over from a longer earlier list are hidden, not destroyed, so later calls
			// can reuse them.
			if(pageCount < copyTarget.childCount)
			{
				for(int k = pageCount;k < copyTarget.childCount;k++)
				{
					copyTarget.GetChild(k).gameObject.SetActive(false);
				}
			}


			mView.RecordPageParent.enabled = true;
			mView.RecordPageParent.Reposition();
		}

		// Runs even with no results, when it receives zero pages and an empty list.
		mView.PageDotController.InitPagePot(pageCount,mBattleRecordPageList);
	}

	/// <summary>
	/// Returns to the pre-battle view and resets SceneBridge.LastFriendPvpCipher to 0.
	/// </summary>
	public void _OnQuitBattleRecord(GameObject btn)
	{
		mView.PreBattleNode.SetActive(true);
		mView.BattleRecordNode.SetActive(false);
		SceneBridge.LastFriendPvpCipher = 0;
	}

	public void SetCurCipher(string curCipher)
	{
		mView.CurCipher.text = curCipher;
	}

	public void ActiveBattleRecordQuitBtn()
	{
		mView.QuitBattleRecordBtn.SetActive(true);
	}

	public void DeactiveSingelSelectionConfirmBtn()
	{
		mView.SingelSelectionTips_ConfirmBtn.SetActive(false);
	}

	public FriendPVPState CurFPVPState
	{
		get
		{
			return mCurFPVPState;
		}
	}

	/// <summary>
	/// Reads the shown cipher in apply mode and the typed input in join mode, returning 0 for empty
	/// text or state None; "0042" gives 42. Because int.Parse is used, non-numeric text throws a
	/// FormatException.
	/// </summary>
	public int CurCipher
	{
		get
		{
			int data = 0;
			if(mCurFPVPState == FriendPVPState.ApplyPk)
			{
				data = mView.CurCipher.text != string.Empty ? int.Parse(mView.CurCipher.text) : 0;
			}
			else if(mCurFPVPState == FriendPVPState.JoinPk)
			{
				data = mView.CipherInput.value != string.Empty ? int.Parse(mView.CipherInput.value) : 0;
			}
			return data;
		}
	}

	/// <summary>
	/// Reads the same source as CurCipher, but TryParse turns empty, non-numeric or overflowing
	/// text into 0 instead of throwing.
	/// </summary>
	public int CipherValue
	{
		get
		{
			int cv = 0;
			if(mCurFPVPState == FriendPVPState.ApplyPk)
			{
				int.TryParse(mView.CurCipher.text,out cv);
			}
			else if(mCurFPVPState == FriendPVPState.JoinPk)
			{
				int.TryParse(mView.CipherInput.value,out cv);
			}
			return cv;
		}
	}
}
