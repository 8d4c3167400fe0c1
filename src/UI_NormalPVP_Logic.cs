/*
 * Runs the normal PvP screen. OpenUI wires the view's buttons either to the caller's delegates or
 * to the page-toggling handlers here. It then builds the team previews, the stage and medal panel,
 * the background effect and the season countdown labels. Update runs every frame and refreshes the
 * season countdown, the match timer, the record page arrows and the ticket recovery text. Each
 * sub-page hides the main page and the back button, and its quit handler restores them: battle
 * records, rules, season rewards with a rotatable hero model, and the king ranking list. mView
 * must be set by Awake or OpenUI before any other method runs, and Destroy must be called
 * explicitly to release the effects and models.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_NormalPVP_Logic : MonoBehaviour 
{
	/// <summary>
	/// Supplies the ticket recovery countdown text. Update calls the instance stored by OpenUI
	/// every frame while any ticket slot is dark, so OpenUI must have run before UpdatePVPKeys can
	/// set isTime.
	/// </summary>
	public delegate string RefeshKeyTime();

	/// <summary>
	/// Holds every widget this class touches. Almost every method dereferences it without a null
	/// check, so it must be fetched before any other call.
	/// </summary>
	private UI_NormalPVP_View mView = null;

	private GameObject mUIEffect = null;
	private long mRecoverTime = 0;


	/// <summary>
	/// The season hero's 3D model. It is loaded once by UpdateSeasonHeroModel, turned by dragging,
	/// and released and set to null in Destroy.
	/// </summary>
	private GameObject mSeasonHeroModel = null;
	private GameObject mSeasonHeroModelEffect = null;
	private GameObject mSeasonHeroSmallModel = null;

	private UI_SkillCard_Logic mNormalSkillCard = null;
	private UI_SkillCard_Logic mUniqueSkillCard = null;
	private UI_SkillCard_Logic mUlmateSkillCard = null;

	private Vector3[,] mRecordPageItemLocation = null;
	private bool mCanGetRecord = false;
	private int mTotalBattleRecordNum = 0;
	private int mCurrentRecordPage = 0;
	private int mChangeToPage = 0;
	/// <summary>
	/// Index of the team shown in the preview scroller, from 0 to 4. It is derived from the
	/// progress bar and drives the team title, the arrow visibility and which team
	/// UpdateCurrentTeam rewrites.
	/// </summary>
	private int mCurrentPreViewTeam = 0;

	private int mTotalPage = 0;
	/// <summary>
	/// Resting local position of the right title, captured in OpenUI. The rewards page tween starts
	/// 300 units to its right and ends here.
	/// </summary>
	private Vector3 mRightTipsLocation = Vector3.zero;

	private GameObject mRewardTitleEffect = null;

	public float MoveSpeed = 0.3f;

	/// <summary>
	/// Season end time in server-time units. A negative value leaves every countdown label on the
	/// zero text set in OpenUI, because UpdateSeasonCountTime skips negatives.
	/// </summary>
	private long mSessionTime = 0;

	/// <summary>
	/// Fixed pool of ranking rows. It is built with 11 entries the first time the ranking page
	/// opens and is recycled afterwards by the wrap content.
	/// </summary>
	private List<UI_PVPRankingItem> mPVPRankingList = null;

	/// <summary>
	/// Page transforms of the battle record list in display order. UpdateBattleRecord rebuilds it,
	/// and the page arrows use it to pick the page to center on.
	/// </summary>
	private List<Transform> mBattleRecordPages = new List<Transform>();

	/// <summary>
	/// Effect resource per stage, indexed by the integer value of PVP.PvpLevel. The empty entries
	/// at indexes 0 to 3 make SetStageInfo skip creating an effect for those stages.
	/// </summary>
	private string[] mStageEffectResName = 
	{
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		"Fx_ui_pvp_zhuanshi",
		"Fx_ui_pvp_dashi",
		"Fx_ui_pvp_zuiqiangwangzhe",
	};
	private GameObject mStageEffect = null;


	/// <summary>
	/// Zero time shown on every countdown label when there is no season or its end has passed.
	/// </summary>
	private string mRemainNoTime = "00:00:00";

	/// <summary>
	/// Stage display names indexed by the PvpLevel value. With seven entries, the level must cast
	/// to 0 through 6 or indexing throws. The strings are fetched when the component instance is
	/// constructed.
	/// </summary>
	private string[] StageNames = 
	{
		LTLocalization.Get(920150058),
		LTLocalization.Get(920150059),
		LTLocalization.Get(920150060),
		LTLocalization.Get(920150061),
		LTLocalization.Get(920150063),
		LTLocalization.Get(920150062),
		LTLocalization.Get(920150064),
	};

	/// <summary>
	/// Sprite names for the current stage icon, indexed the same way as StageNames.
	/// </summary>
	private string[] mStageSymbol = 
	{
		"huangtong3",
		"baiyin3",
		"huangjin3",
		"bojin3",
		"zuanshi3",
		"dashi3",
		"zuiqiangwangzhe3",
	};

	/// <summary>
	/// Server time when the current search began. While the search panel is active, Update formats
	/// the gap between it and the live server time as the elapsed match time.
	/// </summary>
	private long mStartMatchTime = 0;
	/// <summary>
	/// Value saved to player prefs by ReadyToStartPVP.
	/// </summary>
	private int mCurrentPvpId = 40001;
	private bool mGetUpgradeReward = false;
	/// <summary>
	/// Next-stage reward icon. It is created and formatted once, then only refreshed by later
	/// SetStageInfo calls.
	/// </summary>
	private UI_Goods_Element mNextStageReward = null;

	/// <summary>
	/// Medal sprites cloned from the template and reused. UpdateMedalInfo grows the list when
	/// needed and hides surplus entries instead of removing them.
	/// </summary>
	private List<UISprite> mMedalList = null;

	private UI_HeroNameTag_Element mNameTag = null;

	private Hero nowHero = null;

	private UI_FightHeroDetail_Logic mFightHeroLogic = null;

	/// <summary>
	/// True when the last UpdatePVPKeys run found at least one dark ticket slot. It gates the
	/// per-frame recovery text and ticket polling in Update.
	/// </summary>
	private bool isTime = false;
	
	/// <summary>
	/// Last ticket count drawn. It starts at -1 so the first poll in Update always differs from a
	/// real count and redraws.
	/// </summary>
	private int mKeyCount = -1;

	/// <summary>
	/// Titles for the five preview teams, indexed by mCurrentPreViewTeam, so the index must stay
	/// within 0 to 4.
	/// </summary>
	private string[] nums = new string[]
	{
		LTLocalization.Get(920150027),
		LTLocalization.Get(920150028),
		LTLocalization.Get(920150029),
		LTLocalization.Get(920150030),
		LTLocalization.Get(920150031),
	};

	/// <summary>
	/// Set by a record page arrow click so Update resyncs the arrow visibility every frame. Hiding
	/// the record list clears it.
	/// </summary>
	private bool isChangeBattleArrow = false;
	/// <summary>
	/// Records per battle-record page. ShowBattleRecord's threshold of more than 4 results for
	/// showing the page arrows matches this value.
	/// </summary>
	private int perPageRecord = 4;
	private int totalPageCount = 0;
	/// <summary>
	/// Labels that all receive the same season countdown text: the main page, the rewards page, the
	/// ranking page and the date line.
	/// </summary>
	private List<UILabel> mSeasonCoundDownList = new List<UILabel>();

	private UI_NormalPVP_Logic.RefeshKeyTime mTicketMaxTime;

	protected void Awake()
	{
		// OpenUI repeats this lookup because Unity does not call Awake on a component whose
		// GameObject has never been active, so OpenUI can run first.
		if (mView == null)
		{
			mView = this.gameObject.GetComponent<UI_NormalPVP_View>();
		}
	}
	
	/// <summary>
	/// 打开界面
	/// </summary>
	public void OpenUI(
		int[][] battleTeamInfo,
		int pvpID,
		long seasonEndTime,
        RefeshKeyTime ticketMaxTime,
		Goods nextStageReward,
		bool receivedNextStageReward,
		int kingRanking,
		UIEventListener.VoidDelegate showChooseHeroDelegate,
		UIEventListener.VoidDelegate showSearchDelegate,
		UIEventListener.VoidDelegate showBattleRecordDelegate,
		UIEventListener.VoidDelegate showSeasonRewardsDelegate,
		UIEventListener.VoidDelegate stopSearchDelegate,
		UIEventListener.VoidDelegate openKingRankingListDelegate,
		UIEventListener.VoidDelegate quitDelegate,
		UIEventListener.BoolDelegate pressGoodsDelegate)
	{
		if (mView == null)
		{
			mView = this.gameObject.GetComponent<UI_NormalPVP_View>();
		}

		// The first group of buttons hands control back to the caller's delegates. The group after
		// it goes to handlers in this class that only switch pages.
		UIEventListener.Get(mView.StartSearchBtnListener).onClick = showSearchDelegate;
		UIEventListener.Get(mView.ChooseHeroBtnListener).onClick = showChooseHeroDelegate;
		UIEventListener.Get(mView.SearchCancelBtnListener).onClick = stopSearchDelegate;
		UIEventListener.Get(mView.RecordBtnListener).onClick = showBattleRecordDelegate;
		UIEventListener.Get(mView.BackBtnListener).onClick = quitDelegate;
		UIEventListener.Get(mView.CheckKingRankingListBtn).onClick = openKingRankingListDelegate;
		UIEventListener.Get(mView.RewardListBtnListener).onClick = showSeasonRewardsDelegate;

		UIEventListener.Get(mView.RecordCancelBtnListener).onClick = _OnHideBattleRecordDelegate;
		UIEventListener.Get(mView.RuleCancelBtnListener).onClick = _HidePVPRuleDelegate;
		UIEventListener.Get(mView.RuleBtnListener).onClick = _ShowPVPRuleDelegate;
		UIEventListener.Get(mView.RewardListCancelBtnListener).onClick = _OnQuitSeasonRewardsPageDelegate;
		UIEventListener.Get(mView.LeftArrow).onClick = _OnClickArrow;
		UIEventListener.Get(mView.RightArrow).onClick = _OnClickArrow;

		// Each opening resets the preview to team 0 with its title, and the record page to 0.
		mView.TeamTitle.text = nums[0];
		mTicketMaxTime = ticketMaxTime;

		mCanGetRecord = true;
		mCurrentRecordPage = 0;
		mCurrentPreViewTeam = 0;

		MoveSpeed = 0.3f;

        mRecordPageItemLocation = new Vector3[perPageRecord, 2];
		mRightTipsLocation = mView.TitleRight.transform.localPosition;

		mSessionTime = seasonEndTime;

		int tipCount = WelbeDex.Classes.DataDesc.Serialize.Setting.PvpSetting.Instance.MaxTicket;

		mBattleRecordPages = new List<Transform>();

		if (mMedalList == null)
		{
			mMedalList = new List<UISprite>();
		}

		// Builds every preview team. It also schedules the scroll jump to the last used team 0.2
		// seconds later.
		InitBattleTeams(battleTeamInfo);

		// 段位信息
		SetStageInfo(pvpID, nextStageReward, receivedNextStageReward, kingRanking, pressGoodsDelegate);

		// The background light is parented under PVPMain with an identity local transform, so it
		// shows and hides with the main page.
		mUIEffect = GUIBridge.Instance.CreatEffect("Fx_ui_background_light");
		if (mUIEffect != null)
		{
			mUIEffect.transform.parent = mView.PVPMain.transform;
			
			mUIEffect.transform.localPosition = Vector3.zero;
			mUIEffect.transform.localRotation = Quaternion.identity;
			mUIEffect.transform.localScale = Vector3.one;
		}

		// 赛季相关

		mSeasonCoundDownList = new List<UILabel>();
		mSeasonCoundDownList.Add(mView.SessionRemainderTime);
		mSeasonCoundDownList.Add(mView.DanGradingRewards_SeasonCountDownTime);
		mSeasonCoundDownList.Add(mView.KingRaningListPage_SeasonCountDown);
		mSeasonCoundDownList.Add(mView.DateLine);

		// With no season time, the countdowns are set to zero here once. UpdateSeasonCountTime
		// never overwrites them, because it ignores negative times.
		if (mSessionTime < 0)
		{
			for (int i = 0; i < mSeasonCoundDownList.Count; i++)
			{
				mSeasonCoundDownList[i].text = LTLocalization.Get(920150002, mRemainNoTime);
			}
		}

		// Initial recovery text. Update replaces it with the delegate's text only after
		// UpdatePVPKeys sets isTime.
		mView.RecoverCountDown.text = LTLocalization.Get(920530004);

		// 预览队伍
		UIProgressBar previewUIProgress = mView.PVPPreviewBar.GetComponent<UIProgressBar>();
		// NGUI resolves this EventDelegate by method name through reflection. Renaming
		// _OnChangeTeamDelegate breaks the link without a compile error.
		EventDelegate tempDelegate = new EventDelegate();
		tempDelegate.methodName = "_OnChangeTeamDelegate";
		tempDelegate.target = this;
		previewUIProgress.onChange.Add(tempDelegate);
	}

	public void HideUI()
	{
		gameObject.SetActive(false);
	}

	protected void Update()
	{
		// Countdown texts refresh only on even frames, halving the formatting work. At 60 frames
		// per second they still update 30 times a second.
		if (Time.frameCount % 2 == 0)
		{
			UpdateSeasonCountTime();
			if (mView.Search.activeSelf)
			{
				mView.CurMatchTime.text = LTLocalization.Get(920150089, GUIBridge.ConvertToTimeString(GameClient.ServerTime, mStartMatchTime, false, GUIBridge.TimeFormat.HHMMSS));
			}
		}

		// Active only between a record arrow click and hiding the record list, so the arrows
		// follow page changes made by swiping as well.
		if (isChangeBattleArrow)
		{
			SetBattleArrowState();
		}
		
		// While a slot is dark, this pulls the recovery text every frame and redraws the keys when
		// the stored ticket count changes. Once all slots are full, UpdatePVPKeys clears isTime
		// and this branch stops.
		if (isTime) 
		{
			if (mView.RecoverCountDown != null)
			{
				mView.RecoverCountDown.text = mTicketMaxTime();
			}
			
			if (mKeyCount != PlayerPrefsBridge.Instance.PvpTicket)
			{
				UpdatePVPKeys(PlayerPrefsBridge.Instance.PvpTicket);
				mKeyCount = PlayerPrefsBridge.Instance.PvpTicket;
			}
		}
	}
	
	/// <summary>
	/// Picks one of three texts for every countdown label: the zero text once the end is reached, a
	/// day count when at least one full day remains, and otherwise an HH:MM:SS clock. For example,
	/// 30 hours left gives Days 1 and the day text with 1, while 5 hours left gives Days 0 and the
	/// clock text.
	/// </summary>
	private void UpdateSeasonCountTime()
	{
		if (mSessionTime >= 0)
		{
			if (mSessionTime <= GameClient.ServerTime)
			{
				for (int i = 0; i < mSeasonCoundDownList.Count; i++)
				{
					mSeasonCoundDownList[i].text = LTLocalization.Get(920150002, mRemainNoTime);
				}
			}
			else
			{
				TimeSpan diffTime = TUtils.DiffTime(mSessionTime, GameClient.ServerTime);
				int diffDays = diffTime.Days;

				if (diffDays > 0)
				{
					for (int i = 0; i < mSeasonCoundDownList.Count; i++)
					{
						mSeasonCoundDownList[i].text = LTLocalization.Get(920150001, diffDays.ToString());
					}
				}
				else
				{
					string remainTime = GUIBridge.ConvertToTimeString(mSessionTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);

					for (int i = 0; i < mSeasonCoundDownList.Count; i++)
					{
						mSeasonCoundDownList[i].text = LTLocalization.Get(920150002, remainTime);
					}
				}
			}
		}
	}

	/// <summary>
	/// 更新key
	/// </summary>
	public void UpdatePVPKeys(int currentKey)
        {
			// Slot i is lit when i is less than currentKey. With five slots and currentKey 3,
			// slots 0 to 2 turn white, 3 and 4 turn black, isTime becomes true and the label reads
			// x3. With currentKey 7, all five are white, isTime ends false and Math.Min makes the
			// label read x5. With no slots, nothing changes, including isTime.
			if (mView.PvpKeys.Length > 0)	
			{
                isTime = false;
				for (int i = 0; i < mView.PvpKeys.Length; i++)
				{
					if (currentKey - 1 >= i)
					{
						mView.PvpKeys[i].color = Color.white;
					}
					else
					{
						mView.PvpKeys[i].color = Color.black;
						isTime = true;
					}
				}

				mView.RemainsKeyNum.text = "x" + Math.Min(currentKey, mView.PvpKeys.Length);				
			}
		}

	/// <summary>
	/// 设置段位信息
	/// </summary>
	public void SetStageInfo(
		int currentSatgeInfo,
		Goods nextStageReward,
		bool receivedNextStageReward,
		int kingRanking,
		UIEventListener.BoolDelegate pressGooodsDelegate)
	{
		// 当前段位信息
		PVP pvpData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(currentSatgeInfo);
		// Inclusive width of the Quality range, so Quality {1, 3} gives 3. It is also the number
		// of WindIdx steps taken below to find the promotion target.
		int totalMedal = pvpData.Quality[1] - pvpData.Quality[0] + 1;
		
		// The PvpLevel value indexes the seven-entry stage arrays, so it must be 0 to 6.
		mView.CurStageIcon.spriteName = mStageSymbol[(int)pvpData.PVPLevel];
		// Below the max level, the label shows the stage name plus its sub-level, the medals show
		// progress and the king rank is hidden. At max level, the label shows the name alone, the
		// medals are hidden and the king rank is shown.
		if (pvpData.PVPLevel != PVP.PvpLevel.MAX_LEVEL)
		{
			mView.NextStageInfo.gameObject.SetActive(true);
			mView.PromotionTips.gameObject.SetActive(true);	
            mView.NextStageInfoParent.SetActive(true);
			mView.CurStageInfo.text = StageNames[(int)pvpData.PVPLevel] + pvpData.Level;

			// Quality[0] is passed as the lit count and Quality[1] as the medal total. Quality {1,
			// 3} shows three medals with the first one lit.
			UpdateMedalInfo(pvpData.Quality[0], pvpData.Quality[1]);

			mView.KingRankingInfoParent.SetActive(false);
		}
		else
		{
			mView.PromotionTips.gameObject.SetActive(false);
			mView.NextStageInfo.gameObject.SetActive(false); 
			mView.NextStageInfoParent.SetActive(false);
			mView.CurStageInfo.text = StageNames[(int)pvpData.PVPLevel];

			mView.MedalsParent.gameObject.SetActive(false);

			mView.KingRankingInfoParent.SetActive(true);
			mView.KingRankingInfo.text = kingRanking.ToString();
		}

		// 特效
		if (mStageEffect == null && mStageEffectResName[(int)pvpData.PVPLevel] != string.Empty)
		{
			mStageEffect = GUIBridge.Instance.CreatEffect(mStageEffectResName[(int)pvpData.PVPLevel]);
			if (mStageEffect != null)
			{
				mStageEffect.transform.parent = mView.PromotionTips.transform;
				
				mStageEffect.transform.localScale = Vector3.one;
				// Places the effect 20 units inside the right edge of the promotion tip. A tip 300
				// wide puts it at x = 130.
				mStageEffect.transform.localPosition = Vector3.right * (mView.PromotionTips.width/2 - 20);
			}
		}
		
		// 下一段位信息
		if (pvpData.PVPLevel != PVP.PvpLevel.MAX_LEVEL)
		{
			PVP nextPvpData = pvpData;
			// Follows the WindIdx chain once per medal in the current range. With Quality {1, 3},
			// it takes three steps from the current entry, and the entry reached names the stage
			// in the promotion tip.
			for (; totalMedal > 0; totalMedal--)
			{
				nextPvpData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(nextPvpData.WindIdx);
			}

			string[] args = null;
			// A max-level target is written by stage name alone, matching how the current stage
			// label treats the max level.
			if (nextPvpData.PVPLevel != PVP.PvpLevel.MAX_LEVEL)
			{
				args = new string[]{
					(pvpData.Quality[1] - pvpData.Quality[0] + 1).ToString(),
					StageNames[(int)nextPvpData.PVPLevel] + nextPvpData.Level,
				};
			}
			else
			{
				args = new string[]{
					(pvpData.Quality[1] - pvpData.Quality[0] + 1).ToString(),
					StageNames[(int)nextPvpData.PVPLevel]
				};
			}
			mView.PromotionTips.text = LTLocalization.Get(920150003, args);
			PVP pvp = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpData.WindIdx);

			if (pvp.PVPLevel == pvpData.PVPLevel)
			{
				mView.NextStageRewardsParent.text =LTLocalization.Get(920150132);
				mView.NextStageInfo.text = args[1];
			}
			else
			{
				mView.NextStageRewardsParent.text = LTLocalization.Get(920150132);
				mView.NextStageInfo.text = args[1];
			}
	
			// 下一段位
			if (mNextStageReward == null)
			{
				mNextStageReward = GUIBridge.Instance.CreateGoodsElement(mView.NextStageRewardsParent.transform, 1.0f);
				mNextStageReward.transform.localPosition = Vector3.down * 81.9f;
				ProcessNextStageRewardFormat();
			}
			
			// 段位奖励
			mNextStageReward.SetValue(nextStageReward, false);
			UIEventListener.Get(mNextStageReward.gameObject).onPress = pressGooodsDelegate;
			mView.ReceivedNextStageRewardTips.SetActive(receivedNextStageReward);
			mView.NextStageRewardsParent.gameObject.SetActive(true);
		}
		else
		{
			mView.ReceivedNextStageRewardTips.SetActive(false);
			mView.NextStageRewardsParent.gameObject.SetActive(false);
		}
	}

	private void ProcessNextStageRewardFormat()
	{
		if (mNextStageReward != null)
		{
			// Shrinks the icon to 80 percent and hides its name and count labels, so only the item
			// image shows under the next-stage text.
			mNextStageReward.transform.localScale = Vector3.one * 0.8f;
			mNextStageReward.Name.gameObject.SetActive(false);
			mNextStageReward.CountLabel.gameObject.SetActive(false);
		}
	}

	public void UpdateMedalInfo(int curMedal, int totalMedal)
	{
		// 计算有没有生成足够的奖章
		int medalCount = mMedalList.Count;
		// The template is switched on while cloning so the clones start active, then switched off
		// again so it never shows among the medals.
		if (medalCount < totalMedal)
		{
			UISprite currMedal = null;

			mView.MedalTemplate.gameObject.SetActive(true);
			for (int i = medalCount; i < totalMedal; i++)
			{
				currMedal = UnityEngine.Object.Instantiate(mView.MedalTemplate) as UISprite;
				currMedal.transform.parent = mView.MedalsParent.transform;
				currMedal.transform.localScale = Vector3.one;
				currMedal.transform.localPosition = Vector3.zero;

				mMedalList.Add(currMedal);
			}

			mView.MedalTemplate.gameObject.SetActive(false);
		}
		else if (medalCount > totalMedal)
		{
			for (int i = totalMedal; i < medalCount; i++)
			{
				mMedalList[i].gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < totalMedal; i++)
		{
			mMedalList[i].gameObject.SetActive(true);
		}

		// 重新精化位置
		mView.MedalsParent.repositionNow = true;
		mView.MedalsParent.Reposition();

		// Medals below curMedal get the active look and the rest the deactivated look. curMedal 1
		// with 3 medals lights medal 0 and dims 1 and 2.
		for (int i = 0; i < totalMedal; i++)
		{
			if (i >= curMedal)
			{
				GUIBridge.DeactiveBtn(mMedalList[i].gameObject, true, Color.white);
			}
			else
			{
				GUIBridge.ActiveBtn(mMedalList[i].gameObject, true, Color.white);
			}
		}
	}

	/// <summary>
	/// 显示英雄信息
	/// </summary>
	public void InitBattleTeams(int[][] battleTeamInfo)
	{
		GameObject heroPrefab = null;
		Transform leaderIcon = null;
		// The first child of team 0 is the template for every slot. If team 0 is empty, a hero
		// element is loaded into it and given a hidden copy of the leader icon 70 units above, so
		// later clones carry the icon too.
		if (mView.BattleTeam[0].childCount > 0)
		{
			heroPrefab = mView.BattleTeam[0].GetChild(0).gameObject;
		}
		else
		{
			heroPrefab = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroElement, mView.BattleTeam[0]);

			if (mView.LeaderIcon != null)
			{
				leaderIcon = UnityEngine.Object.Instantiate(mView.LeaderIcon).transform;
			}

			if (leaderIcon != null)
			{
				leaderIcon.name = "LeaderIcon";
				leaderIcon.SetParent(heroPrefab.transform);
				leaderIcon.localScale = Vector3.one;
				leaderIcon.localPosition = Vector3.up * 70.0f;
				leaderIcon.gameObject.SetActive(false);
			}
		}

		GameObject tempHero = null;
		UI_Hero_Element_Logic heroElementLogic = null;
		UIGrid gridComponent = null;
		Hero tempHeroInfo = null;
		// Every team gets BattleData.MAX_QUEUE_NUMBER slots, reusing existing children by position
		// and cloning the template for the rest. battleTeamInfo therefore needs a row per view
		// team, each holding at least that many hero ids.
		for (int i = 0; i < mView.BattleTeam.Length; i++)
		{
			for (int j = 0; j < BattleData.MAX_QUEUE_NUMBER; j++)
			{
				if (mView.BattleTeam[i].childCount <= j)
				{
					tempHero = UnityEngine.Object.Instantiate(heroPrefab) as GameObject;
					tempHero.transform.SetParent(mView.BattleTeam[i]);
					tempHero.transform.localScale = Vector3.one;
					tempHero.transform.localPosition = Vector3.zero;
				}
				else
				{
					tempHero = mView.BattleTeam[i].GetChild(j).gameObject;
				}

				// Renaming by slot keeps children named hero_0, hero_1 and so on whether they were
				// reused or cloned.
				tempHero.name = "hero_" + j;

				heroElementLogic = tempHero.GetComponent<UI_Hero_Element_Logic>();
				if (heroElementLogic == null)
				{
					heroElementLogic = tempHero.AddComponent<UI_Hero_Element_Logic>();
				}

				tempHeroInfo = (Hero) PlayerPrefsBridge.Instance.GetHeroById(battleTeamInfo[i][j]);
                heroElementLogic.SetValue(tempHeroInfo, false, false, null);
				heroElementLogic.ResetNameColor(Color.white);

				// Slot 0 is the leader and turns on its LeaderIcon child when the element has one.
				if (j == 0)
				{
					leaderIcon = tempHero.transform.Find("LeaderIcon");
					if (leaderIcon != null)
					{
						leaderIcon.gameObject.SetActive(true);
					}
				}
			}

			// Re-lays out each team's grid after its children change. Teams without a UIGrid keep
			// whatever positions their slots have.
			gridComponent = mView.BattleTeam[i].GetComponent<UIGrid>();
			if (gridComponent != null)
			{
				gridComponent.repositionNow = true;
				gridComponent.Reposition();
			}
		}
		// After the arrows are set for the current team, spring is scheduled by name 0.2 seconds
		// later. Renaming spring breaks that call without a compile error.
		UpdateTeamArrowState();
		
		//手动跳转到上次玩过的阵形
		this.Invoke("spring", 0.2f);
	}

	private void spring()
	{
		// Scrolls the preview list to the team in EnterPVPTeamIndex by setting the spring target
		// to minus the index times the cell width. A cell width of 600 and index 2 give x = -1200.
		// Nothing happens unless the nearest SpringPanel is on an object named list.
		SpringPanel springpanel = NGUITools.FindInParents<SpringPanel>(mView.BattleTeam[0].gameObject);
		if (springpanel != null && springpanel.name == "list")
		{
			UIGrid gridcomponent = springpanel.gameObject.GetComponentInChildren<UIGrid>();
			if (gridcomponent != null)
			{
				springpanel.target = Vector3.left * gridcomponent.cellWidth * PlayerPrefsBridge.Instance.EnterPVPTeamIndex;
				springpanel.enabled = true;
			}
		}
	}
    /// <summary>
    /// 更新当前队伍
    /// </summary>
	public void UpdateCurrentTeam(int[] battleTeam)
	{
		UI_Hero_Element_Logic heroElementLogic = null;
		Hero tempHeroInfo = null;

		// Rewrites only the previewed team, slot by slot. Children beyond the length of battleTeam
		// keep the hero they showed before.
		for (int i = 0; i < mView.BattleTeam[mCurrentPreViewTeam].childCount; i++)
		{
			if (i < battleTeam.Length)
			{
				heroElementLogic = mView.BattleTeam[mCurrentPreViewTeam].GetChild(i).GetComponent<UI_Hero_Element_Logic>();
				if(heroElementLogic != null)
				{
					tempHeroInfo = (Hero)PlayerPrefsBridge.Instance.GetHeroById(battleTeam[i]);
					heroElementLogic.SetValue(tempHeroInfo, false, false, null);
				}
				else
				{
					LogListener.LogError("GetComponent<UI_Hero_Element_Logic>()失败！");

				}
			}
		}
	}

    private void UpdateTeamArrowState()
    {
        // Hides the left arrow on team 0 and the right arrow on team 4, the last of the five
        // titles in nums.
        bool activeLeftTeamArrow = !(mCurrentPreViewTeam == 0);
        bool activeRightTeamArrow = !(mCurrentPreViewTeam == 4);

        mView.LeftArrow.SetActive(activeLeftTeamArrow);
        mView.RightArrow.SetActive(activeRightTeamArrow);
    }

	/// <summary>
	/// 链接左或右箭头，切换阵容信息
	/// </summary>
	private void _OnClickArrow(GameObject btn)
	{
		// The clicked object picks the direction, and the scroller is centered on the neighbouring
		// team. _OnChangeTeamDelegate then rereads the index from the progress bar instead of
		// using targetIndex.
		bool turnToLeft = btn == mView.LeftArrow;
		int targetIndex = turnToLeft ? mCurrentPreViewTeam - 1 : mCurrentPreViewTeam + 1;

        UICenterOnChild teamCenterOnChild = null;
        if (targetIndex >= 0 && targetIndex <= mView.BattleTeam.Length)
        {
            teamCenterOnChild = mView.BattleTeam[targetIndex].transform.parent.GetComponent<UICenterOnChild>();
        }

        if (teamCenterOnChild != null)
        {
            teamCenterOnChild.CenterOn(mView.BattleTeam[targetIndex].transform);
        }

        _OnChangeTeamDelegate();
    }

	public void _OnChangeTeamDelegate()
	{
		UIProgressBar tempPreViewUIProgress = mView.PVPPreviewBar.GetComponent<UIProgressBar>();

        // Maps the bar value to a team by truncation. A value of 0.5 gives 2.08, so team 2, and
        // 1.0 gives 4.16, so team 4.
        mCurrentPreViewTeam = (int)(tempPreViewUIProgress.value / 0.24f);

		mView.TeamTitle.text = nums[mCurrentPreViewTeam];
		UpdateTeamArrowState();
	}

	/// <summary>
	/// 显示匹配信息
	/// </summary>
	public void ShowSearchDelegate(long predictMatchEndTime, UIEventListener.VoidDelegate cancelSearchDelegate)
	{
        // Hides the team arrows' parent and the back button while searching. HideSearch brings
        // both back.
        mView.LeftArrow.transform.parent.gameObject.SetActive(false);

		mView.Search.SetActive(true);
		mView.BackBtnListener.gameObject.SetActive(false);

		mView.SearchWheels.gameObject.SetActive(true);
		mView.SearchWheels.StartRecycle(true);
		mView.SearchedWheels.gameObject.SetActive(false);

		UIEventListener.Get(mView.CancleSearchBtn).onClick = cancelSearchDelegate;

		// The start time equals now, so the elapsed text begins at zero. predictMatchEndTime
		// arrives relative and becomes absolute by adding the server time, so its remaining text
		// shows that same relative span.
		mStartMatchTime = GameClient.ServerTime;
		string remainTime1 = GUIBridge.ConvertToTimeString(GameClient.ServerTime, mStartMatchTime, false, GUIBridge.TimeFormat.HHMMSS);

		predictMatchEndTime +=  GameClient.ServerTime;
		string remainTime2 = GUIBridge.ConvertToTimeString(predictMatchEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);

		mView.CurMatchTime.text = LTLocalization.Get(920150089, remainTime1);
		mView.PredictMatchTime.text = LTLocalization.Get(920150088, remainTime2);
	}

	/// <summary>
	/// 停止转圈圈效果
	/// </summary>
	public void _StopSreachingDelegate()
	{
		// Swaps the searching spinner for the found spinner and hides the cancel button.
		// HideSearch shows the cancel button again.
		mView.SearchWheels.gameObject.SetActive(false);
		mView.SearchWheels.StopRecycle(true);
		mView.SearchedWheels.gameObject.SetActive(true);
		mView.SearchedWheels.StartRecycle(false);
		mView.SearchCancleBtnListener.SetActive(false);
	}
	
	public void StopSreached()
	{
		mView.SearchedWheels.StopRecycle(false);
	}
	
	public void StopSearch()
	{
		if (mView != null && mView.SearchCancleBtnListener != null)
		{
			mView.SearchCancleBtnListener.SetActive(false);
		}
	}
	
	public void HideSearch()
	{
		// Returns the screen to idle: the cancel and back buttons are shown, the spinners stopped
		// and the team arrows restored. The searching spinner is stopped only while active,
		// because _StopSreachingDelegate may already have hidden and stopped it.
		if (!mView.SearchCancleBtnListener.activeSelf)
		{
			mView.SearchCancleBtnListener.SetActive(true);
		}
		mView.Search.SetActive(false);
		mView.BackBtnListener.SetActive(true);
		
		if (mView.SearchWheels.gameObject.activeSelf)
		{
			mView.SearchWheels.StopRecycle(true);
		}
		mView.SearchedWheels.StopRecycle(false);
		
		if (!mView.SearchCancleBtnListener.activeSelf)
		{
			mView.SearchCancleBtnListener.SetActive(true);
		}
        mView.LeftArrow.transform.parent.gameObject.SetActive(true);
	}

	public void ReadyToStartPVP()
	{
		// The key includes the player index, so each local player keeps a separate saved value.
		PlayerPrefsData.TryAndSetStringValue("PVPID"+PlayerPrefsBridge.Instance.PlayerIdx,mCurrentPvpId.ToString());
	}

    /// <summary>
    /// 显示战斗记录
    /// </summary>
    public void ShowBattleRecord(List<PVPBattleResult> resultList)
    {
		UIEventListener.Get(mView.RecordCancelBtnListener).onClick = _OnHideBattleRecordDelegate;

        mView.LeftArrow.transform.parent.gameObject.SetActive(false);

		mView.BattleRecordList.SetActive(true);
		mView.BackBtnListener.gameObject.SetActive(false);

        // More than four results need a second page, so the page arrows appear only then.
        mView.BattleListArrow.SetActive(resultList.Count > 4);
        UIEventListener.Get(mView.BattleListTopArrow).onClick = _OnClickBattleArrow;
        UIEventListener.Get(mView.BattleListBottomArrow).onClick = _OnClickBattleArrow;

		UpdateBattleRecord(resultList);
    }

	private void UpdateBattleRecord(List<PVPBattleResult> resultList)
	{
		int totalRecord = resultList.Count;
		// Trims earlier output. The template page is cleared except its first record row, and the
		// page parent except the template page. Existing children are then reused by position
		// before any new ones are cloned.
		mBattleRecordPages.Clear();
		Transform resultPageParent = mView.RecordPageTemplate.transform;
		List<Transform> transformList = new List<Transform>();
		transformList.Add(resultPageParent.GetChild(0));
		GUIBridge.ClearChildren(resultPageParent, transformList); 
		transformList.Clear();

		resultPageParent = mView.RecordPageParent.transform;
		transformList.Add(mView.RecordPageTemplate.transform);
		GUIBridge.ClearChildren(resultPageParent, transformList);

		int typeIndex = 0;
		int currPageRecordNum = 0;
		Transform currResultPage = null;
		GameObject currRecord = null;
		UI_PVPRecordItem_Logic recordItemLogic = null;
		PVPBattleResult pvpBattleInfo = null;
		Vector3 currItemGridLocation = Vector3.zero;
    
		if (totalRecord > 0)
		{
			// Ceiling division: 10 records give 2 full pages plus 1 for the remainder, so 3 pages,
			// while 8 records give exactly 2.
			totalPageCount = (totalRecord % perPageRecord) > 0 ? (totalRecord / perPageRecord + 1) : (totalRecord / perPageRecord);
			for (int i = 0; i < totalPageCount; i++)
			{
				// 为战斗编辑创建一个页面
				currResultPage = resultPageParent.childCount > i ? (resultPageParent.GetChild(i)) : (UnityEngine.Object.Instantiate(mView.RecordPageTemplate.gameObject) as GameObject).transform;
				currResultPage.parent =	resultPageParent;
				currResultPage.localScale = Vector3.one;
				currResultPage.localRotation = Quaternion.identity;
				currResultPage.transform.localPosition = Vector3.zero;
				currResultPage.gameObject.SetActive(true);
				currResultPage.gameObject.name = "page" + i;

				mBattleRecordPages.Add(currResultPage);

				// 添加各个战斗记录
				currPageRecordNum = Mathf.Min(perPageRecord, totalRecord - i * perPageRecord);
				currItemGridLocation = Vector3.zero;
				for (int j = 0; j < currPageRecordNum; j++)
				{
					if (j < currResultPage.transform.childCount)
					{
						currRecord = currResultPage.transform.GetChild(j).gameObject;
					}
					else
					{
						// Extra rows are cloned from the page's first row, so every row shares the
						// layout of the template row.
						currRecord = UnityEngine.Object.Instantiate(currResultPage.GetChild(0).gameObject) as GameObject;
						currRecord.transform.parent = currResultPage;
						currRecord.transform.localScale = Vector3.one;
					}
					currRecord.SetActive(true);
					currRecord.transform.localPosition = currItemGridLocation;
					
					// 更新信息
					pvpBattleInfo = resultList[i*perPageRecord + j];
					recordItemLogic = currRecord.GetComponent<UI_PVPRecordItem_Logic>();
					if (recordItemLogic == null)
					{
						recordItemLogic = currRecord.AddComponent<UI_PVPRecordItem_Logic>();
					}
					PVP pvpData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpBattleInfo.PvpIdx);
					PVP pvpAwardData = null;

					// 因为有连胜连杀，所以需要作以下判断，获取不同的奖励数量
					if (pvpBattleInfo.Result == PVPBattleResult.FightResult.WIN || pvpBattleInfo.Result == PVPBattleResult.FightResult.KILL)
					{
						if (pvpBattleInfo.Result == PVPBattleResult.FightResult.WIN)
						{
							pvpAwardData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpData.WindIdx);
						}
						else
						{
							pvpAwardData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpData.DoubleKillIdx);
						}
					}
					else
					{
						pvpAwardData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpData.LoseIdx);
					}

					recordItemLogic.SetValue(typeIndex == 0, pvpBattleInfo, pvpAwardData);

					// Rows stack downward by the height of their style. typeIndex alternates
					// between 0 and 1 across all records without restarting per page.
					currItemGridLocation += Vector3.down * recordItemLogic.GetRecordHeight(typeIndex);

					typeIndex = (++typeIndex) % 2;
				}
			}

			// The last page can keep rows from a longer earlier list, so rows from the remainder
			// onward are hidden. With 10 records the remainder is 2 and rows 2 and up on the last
			// page go inactive. A remainder of 0 means the last page is full.
			if (totalRecord % perPageRecord < currResultPage.childCount && totalRecord % perPageRecord != 0)
			{
				for (int i = totalRecord % perPageRecord; i < currResultPage.childCount; i++)
				{
					currResultPage.GetChild(i).gameObject.SetActive(false);
				}
			}

            mView.RecordPageParent.enabled = true;
			mView.RecordPageParent.Reposition();
        }
        mView.PageDotController.InitPagePot(totalPageCount, mBattleRecordPages);
    }

    private void _OnClickBattleArrow(GameObject btn)
    {
        // The bottom arrow steps to the previous page and the top arrow to the next. An
        // out-of-range target skips the centering, but the dots still refresh and the per-frame
        // arrow sync still starts.
        bool turnToBottom = btn == mView.BattleListBottomArrow;
        int targetIndex = turnToBottom ? mView.PageDotController.CurPage - 1 : mView.PageDotController.CurPage + 1;

        UICenterOnChild teamCenterOnChild = null;
        if (targetIndex >= 0 && targetIndex < mBattleRecordPages.Count)
        {
            teamCenterOnChild = mView.RecordPageParent.GetComponent<UICenterOnChild>();
        }

        if (teamCenterOnChild != null)
        {
            teamCenterOnChild.CenterOn(mBattleRecordPages[targetIndex]);
        }

        mView.PageDotController.UpdatePageDot();
        isChangeBattleArrow = true;
    }

    private void SetBattleArrowState()
    {
        int page = mView.PageDotController.CurPage;
        // Page 0 hides the bottom arrow and the last page hides the top one. With a single page,
        // both are hidden.
        bool activeBottomArrow = !(page == 0);
        bool activeTopArrow = !(page == totalPageCount - 1);

        mView.BattleListBottomArrow.SetActive(activeBottomArrow);
        mView.BattleListTopArrow.SetActive(activeTopArrow);
    }

    public void _OnHideBattleRecordDelegate(GameObject obj)
    {
        mView.LeftArrow.transform.parent.gameObject.SetActive(true);

		mView.BattleRecordList.SetActive(false);
        // Clearing the flag stops Update from resyncing the page arrows while the list is closed.
        isChangeBattleArrow = false;
		mView.BackBtnListener.gameObject.SetActive(true);
    }

    public void _ShowPVPRuleDelegate(GameObject obj)
    {
        // Sends a log record of the rules being opened before showing them.
        NetworkApp.Instance.SendMessage(WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.LogRecord("OpenPVPRules", string.Empty));

        mView.LeftArrow.transform.parent.gameObject.SetActive(false);
        mView.PVPRule.SetActive(true);
        mView.BackBtnListener.gameObject.SetActive(false);
    }

    public void _HidePVPRuleDelegate(GameObject obj)
    {
        mView.LeftArrow.transform.parent.gameObject.SetActive(true);
        mView.PVPRule.SetActive(false);
        mView.BackBtnListener.gameObject.SetActive(true);
    }

	#region 赛季奖励
	/// <summary>
	/// Switches to the season rewards page by hiding the main page, the team and the back button.
	/// Each reward row is filled by index, so danGradingRewards needs at least as many rows as the
	/// view has. The hero is kept in nowHero for the detail button.
	/// </summary>
	public void OpenDanGradingRewardsPage(Goods[][] danGradingRewards, PVP.PvpLevel curPVPLevel, Hero seasonHero, UIEventListener.BoolDelegate pressGoodsDelegate)
	{
		nowHero = seasonHero;
		UIEventListener.Get(mView.DanGradingRewards_CheckHeroDetailBtn).onClick = _OnCheckSeasonHeroDetailPageDelegate;
		UIEventListener.Get(mView.QuitSeasonRewardsPageBtn).onClick = _OnQuitSeasonRewardsPageDelegate;

		mView.SeasonRewardsPage.SetActive(true);
		mView.DanGradingRewards_HeroModelPage.SetActive(true);
		mView.DanGradingRewards_HeroDetailPage.SetActive(false);

		mView.BackBtnListener.SetActive(false);
		mView.PVPMain.SetActive(false);
		mView.TeamParent.SetActive(false);

		for (int i = 0; i < mView.DanGradingRewards.Length; i++)
		{
			mView.DanGradingRewards[i].Init(danGradingRewards[i], curPVPLevel, pressGoodsDelegate);
		}

		TimeSpan diffTime = TUtils.DiffTime(mSessionTime, GameClient.ServerTime);
		// Math.Abs makes the day count non-negative whatever the sign of the span. A span under
		// one day shows the HH:MM:SS clock instead.
		int diffDays = Math.Abs(diffTime.Days);
		if (diffDays >= 1)
		{
			mView.DanGradingRewards_SeasonCountDownTime.text = LTLocalization.Get(920150001, diffDays);
		}
		else
		{
			string remainTime = GUIBridge.ConvertToTimeString(mSessionTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
			mView.DanGradingRewards_SeasonCountDownTime.text = LTLocalization.Get(920150002, remainTime);
		}

		mView.DanGradingRewards_HeroName.text = seasonHero.Name;
		mView.DanGradingRewards_HeroNickName.text = seasonHero.DispTitle;
        mView.DanGradingRewards_HeroType.spriteName = GUIBridge.GetHeroProfIcon(seasonHero.Type);
		// The name tag is created and filled only on the first opening of this page.
		if (mNameTag == null)
		{
			mNameTag = GUIBridge.Instance.CreateHeroNameTagElement(mView.DanGradingRewards_HeroName.transform.parent);
			mNameTag.SetNameTag(seasonHero);
		}
		UpdateSeasonHeroModel(seasonHero);

		mView.TitleRight.SetActive(true);
		mView.TitleMid.SetActive(true);
		// The right title slides in from 300 units right of its rest position, and the middle
		// title scales down from four times its size, both over 0.2 seconds. When the scale ends,
		// iTween calls PVPRewardTitleAniComplete by name on this object.
		iTween.MoveFrom(
			mView.TitleRight,
			iTween.Hash
			(
				"time", 0.2f,
				"position", mRightTipsLocation + Vector3.right * 300,
				"islocal", true,
				"easetype",  iTween.EaseType.easeOutBack
		));

		iTween.ScaleFrom(
			mView.TitleMid,
			iTween.Hash
			(
				"time", 0.2f,
				"scale", Vector3.one * 4,
				"easetype",  iTween.EaseType.easeOutBack,
				"oncomplete", "PVPRewardTitleAniComplete",
				"oncompletetarget", gameObject
		));
	}

	private void _OnQuitSeasonRewardsPageDelegate(GameObject btn)
	{
		// Restores the main page, the team and the back button, and hides the reward list.
		mView.BackBtnListener.SetActive(true);

		mView.SeasonRewardsPage.SetActive(false);
		mView.PVPMain.SetActive(true);
		mView.TeamParent.SetActive(true);
        mView.LeftArrow.transform.parent.gameObject.SetActive(true);

		mView.RewardList.SetActive(false);
	}

	private void PVPRewardTitleAniComplete()
	{
		// The trophy light is created once and then kept on the middle title across later
		// openings.
		if (mRewardTitleEffect == null)
		{
			mRewardTitleEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trophy_light");
			if (mRewardTitleEffect != null)
			{
				mRewardTitleEffect.transform.SetParent(mView.TitleMid.transform);
				mRewardTitleEffect.transform.localScale = Vector3.one;
				mRewardTitleEffect.transform.localPosition = Vector3.zero;
				mRewardTitleEffect.transform.localRotation = Quaternion.identity;
			}
		}
	}

	private void _OnCheckSeasonHeroDetailPageDelegate(GameObject btn)
	{
		// Hides this screen's parent while the hero detail UI is open. The detail UI is opened
		// once with _OnHideFightHero as its close callback, and is only reactivated afterwards.
		transform.parent.gameObject.SetActive(false);
        if(mFightHeroLogic == null)
        {
            mFightHeroLogic = GUIBridge.Instance.OpenFightHeroDetailUI(nowHero, _OnHideFightHero);
        }
        else
        {
            mFightHeroLogic.gameObject.SetActive(true);
        }
	}

	private void _OnHideFightHero(GameObject btn)
	{
		transform.parent.gameObject.SetActive(true);
		if (mFightHeroLogic != null)
		{
			mFightHeroLogic.gameObject.SetActive(false);
		}
	}

    public void _OnCloseFightHero(GameObject btn)
    {
        // Unlike _OnHideFightHero, this calls CloseUI on the detail screen instead of only hiding
        // it.
        if (mFightHeroLogic != null)
        {
            mFightHeroLogic.CloseUI();
        }
    }

	#region 英雄模型
	private void UpdateSeasonHeroModel(Hero seasonHero)
	{
		// A null hero changes nothing. A failed load logs the resource name and returns before the
		// camera, the glow and the drag handler are set up.
		if (seasonHero == null)
		{
			return;
		}

		if (mSeasonHeroModel == null)
		{
			mSeasonHeroModel = GameUtils.LoadHero(seasonHero, mView.DanGradingRewards_HeroModelParent, Vector3.zero, 10);
			if (mSeasonHeroModel == null)
			{
				LogListener.LogError("勇士资源有错！" + seasonHero.ResName);
				return;
			}

			// update camera
			Camera tempCamera = mView.DanGradingRewards_HeroModelParent.GetComponentInChildren<Camera>();
			if (tempCamera != null)
			{
				tempCamera.transform.localEulerAngles = new Vector3(-16, -1.1f, 0);
			}
		}

		if (mSeasonHeroModelEffect == null)
		{
			mSeasonHeroModelEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_mc");

			if (mSeasonHeroModelEffect != null)
			{
				mSeasonHeroModelEffect.transform.parent = mView.DanGradingRewards_HeroModelParent;
				// Dividing by the parent's x scale cancels that scale. A parent scale of 200 gives
				// 0.005, so the glow appears at unit size, assuming the parent scale is uniform.
				mSeasonHeroModelEffect.transform.localScale = Vector3.one / mView.DanGradingRewards_HeroModelParent.transform.localScale.x;
				mSeasonHeroModelEffect.transform.localPosition = Vector3.back * 2.0f;
				mSeasonHeroModelEffect.transform.localEulerAngles = Vector3.zero;
			}
		}

		// Enables drag rotation only after a model exists. The drag handler checks again in case
		// Destroy ran since.
		UIEventListener.Get(mView.DanGradingRewards_RotateHeroBtn).onDrag = _OnDragHeroToRotateDelegate;
	}
	#endregion

	#region 英雄属性
	private void UpdateSeasonHeroGrowthValue(Hero seasonHero)
	{
		// Each label gets a localized caption, a space and the first coefficient to two decimals,
		// so 1.234 shows as 1.23. The agility label is blanked.
		int tempTextId = 920590082;
		string tempText = LTLocalization.Get(tempTextId) + " " + seasonHero.PhysicalAtkCoefficient[0].ToString("F2");
		mView.DanGradingRewards_HPGrowthValue.text = tempText;

		tempTextId = 920590084;
		tempText = LTLocalization.Get(tempTextId) + " " + seasonHero.PhysicalDefCoefficient[0].ToString("F2");
		mView.DanGradingRewards_PowerGrowthValue.text = tempText;

		tempTextId = 920590083;
		tempText = LTLocalization.Get(tempTextId) + " " +  seasonHero.MagicAtkCoefficient[0].ToString("F2");
		mView.DanGradingRewards_IQGrowthValue.text = tempText;

		tempTextId = 920590085;
		tempText = LTLocalization.Get(tempTextId) + " " +  seasonHero.MagicDefCoefficient[0].ToString("F2");
		mView.DanGradingRewards_TechniqueGrowthValue.text = tempText;

		tempTextId = 920590086;
		tempText = LTLocalization.Get(tempTextId) + " " +  seasonHero.HpCoefficient[0].ToString("F2");
		mView.DanGradingRewards_LuckGrowthValue.text = tempText;

		mView.DanGradingRewards_AgilityGrowthValue.text = string.Empty;
	}

	private void MarkBestAttribute(int[] attributeValue, UILabel[] attributeLabel, Color defaultColor, bool activeOutLine = false)
	{
		// Stores each value in its label's name and sorts a copy in descending order, then
		// compares each label's parsed name with the maximum. attributeValue must be at least as
		// long as attributeLabel, and the label names are overwritten.
		List<int> tempSortingList = new List<int>();
		for (int i = 0; i < attributeLabel.Length; i++)
		{
			tempSortingList.Add(attributeValue[i]);
			attributeLabel[i].name = attributeValue[i].ToString();
		}
		tempSortingList.Sort();
		tempSortingList.Reverse();

		Color greenColor = new Color(183f/255f, 244f/255f, 3f/255f);
		int tempBaseAttribute = 0;
		for (int i = 0; i < attributeLabel.Length; i++)
		{
			tempBaseAttribute = int.Parse(attributeLabel[i].name);
			// Labels equal to the maximum turn green with no effect, and the rest get an outline
			// and defaultColor. Ties all count, so values {5, 9, 9} mark two labels.
			if (tempBaseAttribute == tempSortingList[0])
			{
				attributeLabel[i].effectStyle = UILabel.Effect.None;
				MarkItem(attributeLabel[i].transform.parent, activeOutLine, greenColor);
			}
			else
			{
				attributeLabel[i].effectStyle = UILabel.Effect.Outline8;
				MarkItem(attributeLabel[i].transform.parent, activeOutLine, defaultColor);
			}
		}
	}

	private void MarkItem(Transform item, bool activeOutLine, Color markColor)
	{
		UILabel tempLabel = null;
		// Colors every UILabel directly under the item, and adds an outline when activeOutLine is
		// set. Children without a UILabel are skipped.
		for (int j = 0; j < item.childCount; j++)
		{
			tempLabel = item.GetChild(j).GetComponent<UILabel>();
			if (tempLabel != null)
			{
				tempLabel.color = markColor;
				if (activeOutLine)
				{
					tempLabel.effectStyle = UILabel.Effect.Outline8;
				}
			}
		}
	}
	#endregion
    
	private void UpdaeteSkillCardInfo (Hero seasonHero)
    {
        // 常规
		GameObject skillCard = null;
        // The normal and unique cards use SkillList entries 1 and 2 with the hero icon. Each is
        // built once and refreshed on later calls, and its info text is written only when the card
        // is built.
        if (mNormalSkillCard != null)
        {
            mNormalSkillCard.SetValue(seasonHero.SkillList[1], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
        }
        else
        {
            skillCard = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, this.transform);
            if (skillCard != null)
            {
                skillCard.transform.parent =  mView.DanGradingRewards_NormalSkillCardParent;
                skillCard.transform.localScale = Vector3.one;
                skillCard.transform.localPosition = Vector3.zero;
            
                mNormalSkillCard = skillCard.AddComponent<UI_SkillCard_Logic>();
                mNormalSkillCard.SetValue(seasonHero.SkillList[1], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
            }
            mView.DanGradingRewards_NormalSkillCardInfo.text = LTLocalization.Get(920220002);
        }

        // 独有
		if (mUniqueSkillCard != null)
        {
            mUniqueSkillCard.SetValue(seasonHero.SkillList[2], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
        }
        else
        {
            skillCard = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, this.transform);
            if (skillCard != null)
            {
                skillCard.transform.parent =  mView.DanGradingRewards_UniqueSkillCardParent;
                skillCard.transform.localScale = Vector3.one;
                skillCard.transform.localPosition = Vector3.zero;
            
                mUniqueSkillCard = skillCard.AddComponent<UI_SkillCard_Logic>();
                mUniqueSkillCard.SetValue(seasonHero.SkillList[2], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
            }
            // The unique card's info shows the level from UnlockUniqueSkillLv, the first value of
            // row 1 of SkillCardPoolLimit.
            mView.DanGradingRewards_UniqueSkillCardInfo.text = LTLocalization.Get(920150105, UnlockUniqueSkillLv(seasonHero));
        }

        // 终极
		if (mUlmateSkillCard != null)
        {
            mUlmateSkillCard.SetValue(seasonHero.SkillList[3], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
        }

		// The ultimate card uses SkillList entry 3. Its info shows the first value of row 2 of
		// SkillCardPoolLimit.
		skillCard = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, this.transform);
        if (skillCard != null)
        {
            skillCard.transform.parent = mView.DanGradingRewards_UltimateSkillCardParent;
            skillCard.transform.localScale = Vector3.one;
            skillCard.transform.localPosition = Vector3.zero;
        
            mUlmateSkillCard = skillCard.AddComponent<UI_SkillCard_Logic>();
            mUlmateSkillCard.SetValue(seasonHero.SkillList[3], UI_SkillCard_Logic.CardState.Free, seasonHero.Icon);
        }
        mView.DanGradingRewards_UltimateSkillCardInfo.text = LTLocalization.Get(920150105, UnlockUltimateSkillLv(seasonHero));
    }

	private int UnlockUniqueSkillLv(Hero hero)
	{
		int lv = 0;
		// Row 1 of SkillCardPoolLimit holds the unique skill's limits, and its first value is
		// returned as the unlock level.
		lv = hero.SkillCardPoolLimit[1][0];
        return lv;
	}
	
	private int UnlockUltimateSkillLv(Hero hero)
	{
		int lv = 0;
        // Row 2 of SkillCardPoolLimit holds the ultimate skill's limits, and its first value is
        // returned as the unlock level.
        lv = hero.SkillCardPoolLimit[2][0];
        return lv;
	}

	private void _OnDragHeroToRotateDelegate(GameObject btn, Vector2 drag)
	{
		if (mSeasonHeroModel == null)
		{
			return;
		}

		float dragCoefficient = 1.0f;
		// Each unit of horizontal drag turns the model one degree about Y, against the drag
		// direction. Dragging 15 to the right lowers its yaw by 15.
		mSeasonHeroModel.transform.localEulerAngles -= (Vector3.up * drag.x * dragCoefficient);
	}
	#endregion

	#region 王者榜
	public void OpenKingRankingList(List<PVPUIController.PVPRankInfo> rankingList, UIEventListener.VoidDelegate checkTopPlayerInfoDelegate, UIEventListener.VoidDelegate checkPlayerselfInfoDelegate, UIWrapContent.OnInitializeItem updateInfoDelegate)
	{
		// Hides the main page, the team and the back button, and binds the quit button and the two
		// view toggles before the list is filled.
		mView.PVPMain.SetActive(false);
		mView.TeamParent.SetActive(false);

		mView.KingRaningListPage.SetActive(true);
		mView.BackBtnListener.SetActive(false);

		UIEventListener.Get(mView.KingRaningListPage_QuiBtn).onClick = _OnQuitKingRankingListDelegate;
		UIEventListener.Get(mView.KingRaningListPage_CheckTopPlayerInfoBtn).onClick = checkTopPlayerInfoDelegate;
		UIEventListener.Get(mView.KingRaningListPage_CheckMyselfInfoBtn).onClick = checkPlayerselfInfoDelegate;

		int rankingNum = 11;

		GameObject tempRankItem = null;
		UI_PVPRankingItem rankItemLogic = null;
		Vector3 nextStart = Vector3.zero;
		if (mPVPRankingList == null)
		{
			mPVPRankingList = new List<UI_PVPRankingItem>();
			// The template is switched on while cloning so the rows start active. The rows are
			// named by index and spaced by itemSize, so an itemSize of 100 places them from y 0
			// down to y -1000.
			mView.KingRaningListPage_RankingItemTemplate.gameObject.SetActive(true);
			for (int i = 0; i < rankingNum; i++)
			{
				tempRankItem = UnityEngine.Object.Instantiate(mView.KingRaningListPage_RankingItemTemplate.gameObject) as GameObject;
				tempRankItem.transform.parent = mView.KingRaningListPage_RankingItemParent.transform;
				tempRankItem.transform.localScale = Vector3.one;
				tempRankItem.transform.localPosition = nextStart;
				tempRankItem.name = i.ToString();

				nextStart += Vector3.down * mView.KingRaningListPage_RankingItemParent.itemSize;

				rankItemLogic = tempRankItem.GetComponent<UI_PVPRankingItem>();
				mPVPRankingList.Add(rankItemLogic);
			}
			mView.KingRaningListPage_RankingItemTemplate.gameObject.SetActive(false);
		}

		// 查看全服数据
		CheckTopPlayerRankingInfo(rankingList, updateInfoDelegate);
	}

	private void _OnQuitKingRankingListDelegate(GameObject btn)
	{
		mView.KingRaningListPage.SetActive(false);
		mView.PVPMain.SetActive(true);
		mView.TeamParent.SetActive(true);
		mView.BackBtnListener.SetActive(true);
	}

	public void CheckTopPlayerRankingInfo(List<PVPUIController.PVPRankInfo> rankingList, UIWrapContent.OnInitializeItem updateInfoDelegate)
	{
		mView.KingRaningListPage_RankingItemParent.onInitializeItem = updateInfoDelegate;
		// With minIndex set to -(count - 1), the wrap content scrolls through count rows downward
		// from index 0. Thirty entries give -29.
		mView.KingRaningListPage_RankingItemParent.minIndex = -1 * (rankingList.Count - 1);
        mView.KingRaningListPage_RankingItemParent.enabled = true;


		mView.KingRaningListPage_CheckTopPlayerInfoBtn.SetActive(false);
		mView.KingRaningListPage_CheckMyselfInfoBtn.SetActive(true);
		mView.KingRaningListPage_NoYourRankingInfoTips.SetActive(false);

		// Sorting, repositioning and showing the last row reset the pool before the rows are
		// filled, undoing any reordering from earlier scrolling. The scroll bar then returns to 0.
		mView.KingRaningListPage_RankingItemParent.SortBasedOnScrollMovement();
		RepositionChildren();
		ActiveLastChild();

		UpdateKingRankingList(rankingList);

		if (rankingList == null || rankingList.Count == 0)
		{
			mView.KingRaningListPage_NoRankingInfoTips.SetActive(true);
		}
		else
		{
			mView.KingRaningListPage_NoRankingInfoTips.SetActive(false);
		}
		mView.KingRaningListPage_ScrollBar.value = 0f;
	}

	public void CheckPlayerselfRankingInfo(List<PVPUIController.PVPRankInfo> rankingList)
	{
		// Works like the top list but passes no per-item callback, shrinks the last pool row to
		// zero scale and sets the bar size to 1.
		mView.KingRaningListPage_RankingItemParent.onInitializeItem = null;
		mView.KingRaningListPage_RankingItemParent.minIndex = -1 * (rankingList.Count - 1);
        mView.KingRaningListPage_RankingItemParent.enabled = true;

		mView.KingRaningListPage_CheckTopPlayerInfoBtn.SetActive(true);
		mView.KingRaningListPage_CheckMyselfInfoBtn.SetActive(false);
		mView.KingRaningListPage_NoRankingInfoTips.SetActive(false);

		mView.KingRaningListPage_RankingItemParent.SortBasedOnScrollMovement();
		RepositionChildren();
		DeactiveLastChild();

		UpdateKingRankingList(rankingList);

		if (rankingList == null || rankingList.Count == 0)
		{
			mView.KingRaningListPage_NoYourRankingInfoTips.SetActive(true);
		}
		else
		{
			mView.KingRaningListPage_NoYourRankingInfoTips.SetActive(false);
		}
		mView.KingRaningListPage_ScrollBar.value = 0f;
		mView.KingRaningListPage_ScrollBar.barSize = 1.0f;
	}

	private void UpdateKingRankingList(List<PVPUIController.PVPRankInfo> rankingList)
	{
		if (rankingList == null || rankingList.Count == 0)
		{
			// An empty or null list hides the whole list parent, and the caller shows the matching
			// no-data tip.
			mView.KingRaningListPage_RankingListParent.gameObject.SetActive(false);
			return;
		}

		Hero hero;
		string icon = string.Empty;
		mView.KingRaningListPage_RankingListParent.gameObject.SetActive(true);
		for (int i = 0; i < mPVPRankingList.Count; i++)
		{
			// Pool rows beyond the list length are hidden. Each shown row gets the icon of the
			// hero whose id is PlayerIcon, or an empty icon when no such hero exists.
			if (i >= rankingList.Count)
			{
				mPVPRankingList[i].gameObject.SetActive(false);
				continue;
			}

			hero = Hero.HeroFetcher.GetHeroCopy(rankingList[i].PlayerIcon);
			if (hero != null)
			{
				icon = hero.Icon;
			}
			else
			{
				icon = string.Empty;
			}
			mPVPRankingList[i].gameObject.SetActive(true);
			mPVPRankingList[i].Init(rankingList[i].Rank, icon, rankingList[i].PlayerName, rankingList[i].GuildName, rankingList[i].PlayerIdx);
		}
	}

	private void RepositionChildren()
	{
		Vector3 nextStart = Vector3.zero;
		for (int i = 0; i < mPVPRankingList.Count; i++)
		{
			// Restores the sibling order and the evenly spaced positions that wrap-content
			// scrolling changes as it recycles rows.
			mPVPRankingList[i].transform.SetSiblingIndex(i);
			mPVPRankingList[i].transform.localPosition = nextStart;
			nextStart -= Vector3.up * mView.KingRaningListPage_RankingItemParent.itemSize;
		}
	}

	private void DeactiveLastChild()
	{
		if (mPVPRankingList != null && mPVPRankingList.Count > 0)
		{
			// Zero scale hides the last row while leaving it active. ActiveLastChild reverses
			// this.
			mPVPRankingList[mPVPRankingList.Count - 1].transform.localScale = Vector3.zero;
		}
	}

	private void ActiveLastChild()
	{
		if (mPVPRankingList != null && mPVPRankingList.Count > 0)
		{
			mPVPRankingList[mPVPRankingList.Count - 1].transform.localScale = Vector3.one;
		}
	}
	#endregion

	public bool GetSearChActiveState()
	{
		if (mView != null && mView.Search != null)
		{
			// activeInHierarchy also turns false when any parent of the search panel is inactive.
			// A missing view or panel gives false.
			return mView.Search.activeInHierarchy;
		}
		return false;
	}

	public void Destroy()
	{
		// This is an ordinary method, not Unity's OnDestroy, so it runs only when called. Each
		// released object is set to null so a later opening creates it again.
		if (mStageEffect != null)
		{
			UnityEngine.Object.Destroy(mStageEffect);
			mStageEffect = null;
		}

		if (mSeasonHeroModelEffect != null)
		{
			UnityEngine.Object.Destroy(mSeasonHeroModelEffect);
			mSeasonHeroModelEffect = null;
		}

		if (mSeasonHeroModel != null)
		{
			UnityEngine.Object.Destroy(mSeasonHeroModel);
			mSeasonHeroModel = null;
		}

		if (mSeasonHeroSmallModel != null)
		{
			UnityEngine.Object.Destroy(mSeasonHeroSmallModel);
			mSeasonHeroSmallModel = null;
		}

		if (mRewardTitleEffect != null)
		{
			UnityEngine.Object.Destroy(mRewardTitleEffect);
			mRewardTitleEffect = null;
		}
	}

	public int CurrentPreViewTeam
	{
		// Read-only index of the previewed team, from 0 to 4.
		get { return mCurrentPreViewTeam; }
	}
}
