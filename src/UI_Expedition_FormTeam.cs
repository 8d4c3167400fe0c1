/*
 * Drives one expedition task card in a scrolling list. It fills the card from a CrusadeBotting
 * record, then moves it through three phases based on GameClient.ServerTime: recruiting until
 * StartTime, botting until EndTime, then complete. InitTask, CreateTask and UpdateTaskInfo each
 * store the record, both end times and both completion flags, and then call RefreshLayout, which
 * picks the widgets for the current phase. Each frame, Update advances the countdown or progress
 * bar, flips a flag once its time passes and calls RefreshLayout again. While recruiting it also
 * calls UpdateMatchInfo, which fills in AI teammates whose join time (StartTime - RecruitTime +
 * AiJoinTime[i], where -1 means never) has arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Expedition_FormTeam : MonoBehaviour {
	#region Inspector
	public UILabel TaskName;

	public UITexture TaskBg;

	public UILabel Difficulty;

	public UILabel SuccessRate;

	public GameObject ParterMatchParent;
	/// <summary>
	/// Viewport y band, set in Awake to 0.3..0.7, inside which EffectCanShow lets a selectable
	/// effect be active.
	/// </summary>
	private Vector2 mShowRange;

	/// <summary>
	/// One icon per team slot. UpdateParterIcon colours an icon white for the player's slot or a
	/// joined slot and black for a pending slot, and CheckParterEnough reads those colours back, so
	/// the colour itself carries the join state.
	/// </summary>
	public UISprite[] ParterMatchIcon;

    public UI_ClipTexture PlayerPortraitIcon;

    public UISprite NoSetPortraitTips;

	public GameObject TaskRewardsParent;

	public UIGrid TaskRewardsParentGrid;

	public UISlider ProgressSlider;

	public GameObject MatchTimeParent;

	public UILabel MatchTime;

	public GameObject CompleteExpeditionTips;

	public GameObject AdventanceTaskTips;

	public UILabel BotRemainsTime;

	public UILabel LockParterTips;

	/// <summary>
	/// Slot i corresponds to row i of AiInfo and entry i of AiJoinTime. Slots beyond AiInfo's row
	/// count are hidden by the init methods.
	/// </summary>
	public ExpeditionHero[] ExpeditionTeammate;
	#endregion


	#region 成员
	/// <summary>
	/// Background sprite names for a slot: the first marks another teammate and the second the
	/// player's own slot. UpdateParterIcon and the TeammateType sprites both use them.
	/// </summary>
	public const string OtherPlayerIcon = "xuqiuyongshi1";//姓名底板灰色
	public const string PlayerSelfIcon = "xuqiuyongshi2";//姓名底板绿色
	private string ActivedParterIcon = "anniu21";
	private string InactivedParterIcon = "anniu22";

	private List<UI_Goods_Element> mTaskRewards;

    /// <summary>
    /// Selectable effects gathered from the teammate slots in InitTask. Update toggles each one by
    /// its viewport position, and RefreshLayout drops entries once it destroys them in the botting
    /// phase.
    /// </summary>
    private List<GameObject> mTaskEffect;//存储每个子项的特效

	/// <summary>
	/// Taken from EndTime; botting finishes when server time reaches it, and UpdateBottingProgress
	/// counts down to it.
	/// </summary>
	private long mBottingEndTime;

	/// <summary>
	/// Taken from StartTime; recruiting finishes when server time reaches it.
	/// </summary>
	private long mMatchEndTime;

	/// <summary>
	/// RefreshLayout chooses its branch from these two flags. Outside the init methods they only
	/// change from false to true, in Update and UpdateMatchInfo.
	/// </summary>
	private bool mCompleteMatch;

	private bool mCompleteBotting;

	private WelbeDex.Classes.DataDesc.CrusadeBotting mTaskInfo;

	/// <summary>
	/// Written to PlayerPortraitIcon.mDistance: mStayPos during recruiting and botting, mOverPos
	/// once the task is complete.
	/// </summary>
	private Vector3 mStayPos = new Vector3(0.462f, 0.055f, 0.0f);
	private Vector3 mOverPos = new Vector3(0.254f, 0.1074f, 0.0f);
	#endregion

	#region 函数

    /// <summary>
    /// The list must exist before InitTask adds effects to it and before Update reads its Count.
    /// </summary>
    void Awake()
    {
        mTaskEffect = new List<GameObject>();
		mShowRange = new Vector2(0.3f, 0.7f);
    }

	public void InitTask(WelbeDex.Classes.DataDesc.CrusadeBotting taskInfo,
	                    UIEventListener.VoidDelegate selectHeroDelegate,
					    UIEventListener.VoidDelegate receiveTaskDelegate,
					    UIEventListener.BoolDelegate showRewardsDelegate)
	{
        if (PlayerPortraitIcon != null)
        {
            // Replaces the inspector reference with the child named "noSetTips". If
            // PlayerPortraitIcon is null, the inspector value is kept and is still used a few
            // lines below.
            NoSetPortraitTips = PlayerPortraitIcon.transform.Find("noSetTips").GetComponent<UISprite>();
        }
		mTaskInfo = taskInfo;
		mMatchEndTime = taskInfo.StartTime;
		mBottingEndTime = taskInfo.EndTime;
		// Example: StartTime 1000 with server time 1200 sets mCompleteMatch, so RefreshLayout goes
		// straight to the botting layout.
		mCompleteMatch = mMatchEndTime <= GameClient.ServerTime;
		mCompleteBotting = mBottingEndTime <= GameClient.ServerTime;

		var profInfo = taskInfo.CrusadeTask.Professions;
		var attriValue = taskInfo.CrusadeTask.Parameter;
		var parterID = taskInfo.AiInfo;
		var aiJoinTime = taskInfo.CrusadeTask.AiJoinTime;
		int selfIndex = taskInfo.PlayerPos;
		// Start of recruiting. Example: StartTime 5000 and RecruitTime 600 give 4400, so a slot
		// with AiJoinTime 120 counts as joined from server time 4520 onward.
		long startime = mTaskInfo.StartTime - mTaskInfo.CrusadeTask.RecruitTime;
		
		// 设置完成远征按钮的事件
		UIEventListener.Get(CompleteExpeditionTips).onClick = receiveTaskDelegate;
		
		// 设置匹配结果显示图标
		UpdateParterIcon(selfIndex, parterID, taskInfo.CrusadeTask.AiJoinTime, startime);
		// 如果英雄信息不为空，表示玩家已经选择了英雄,设置英雄头像为还未匹配上状态,也即是半透状态
        // 将脸隐藏掉,除非匹配上
	    NoSetPortraitTips.gameObject.SetActive(true);
	    if (PlayerPortraitIcon != null && PlayerPortraitIcon.texture != null)
	    {
	        PlayerPortraitIcon.texture.mainTexture = null;
	    }
	   
	    WelbeDex.Classes.DataDesc.Serialize.Hero playerSelectHero = null;
		for (int index = 0; index < ExpeditionTeammate.Length; index++)
		{
			// Same as index >= row count. Example: 3 AiInfo rows and 5 slots hide slots 3 and 4.
			if (index > parterID.GetLength(0) - 1)
			{
				ExpeditionTeammate[index].Hide();
				continue;
			}
            playerSelectHero = null;
			// An AI slot gets a hero copy only once its join time has passed. The player's slot
			// takes the hero stored at HeroPos[0].
			if (taskInfo.PlayerPos != index)
			{
				if (taskInfo.CrusadeTask.AiJoinTime[index] != -1
				    && startime + taskInfo.CrusadeTask.AiJoinTime[index] <= GameClient.ServerTime)
				{
					playerSelectHero = Hero.HeroFetcher.GetHeroCopy(parterID[index, 0]);
				}
			}
			else
			{
				playerSelectHero = PlayerPrefsBridge.Instance.GetHeroByPos(taskInfo.HeroPos[0]);
			}
		
			if (selfIndex == index && playerSelectHero != null)
			{
				// The portrait loads asynchronously and the callback writes it only when non-null,
				// so a failed load leaves the portrait cleared. The tip, however, is hidden right
				// away, before the texture arrives.
				AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait,
				                                                playerSelectHero.Icon,
				                                                (tex =>
                {
                    if (tex != null)
                    {
                        PlayerPortraitIcon.texture.mainTexture = tex;
                    }
                    
				}));
                NoSetPortraitTips.gameObject.SetActive(false);
			}

			// Gathered here so that Update can show or hide each effect by its screen position.
			if (ExpeditionTeammate[index].SelectableEffect != null)
			{
				mTaskEffect.Add(ExpeditionTeammate[index].SelectableEffect);
			}
		}
		Goods reward = null;
		// Reward elements are created only on the first call and reused on later calls.
		// ProcessTaskRewards shrinks them once, right after creation.
		if (mTaskRewards == null)
		{
			mTaskRewards = GUIBridge.Instance.CreateGoodsElementList(TaskRewardsParentGrid.transform, 2, 1.0f);
			ProcessTaskRewards();
		}

		// Elements past the end of UIRewards are hidden. An element whose GetGoodsCopy result is
		// null keeps whatever state it had before.
		if (taskInfo.CrusadeTask.UIRewards != null)
		{
			for (int index = 0; index < mTaskRewards.Count; index++)
			{
				if (index < taskInfo.CrusadeTask.UIRewards.Length)
				{
					reward = Goods.GoodsFetcher.GetGoodsCopy(taskInfo.CrusadeTask.UIRewards[index]);
					if (reward != null)
					{
						mTaskRewards[index].gameObject.SetActive(true);
						mTaskRewards[index].CountLabel.gameObject.SetActive(false);
						mTaskRewards[index].SetValue(reward, false);

						UIEventListener.Get(mTaskRewards[index].gameObject).onPress = showRewardsDelegate;
					}
				}
				else
				{
					mTaskRewards[index].gameObject.SetActive(false);
				}
			}
		}
		
		// activeInHierarchy also requires active parents, so the localized count text is only set
		// on reward elements that are visible in the scene at this moment.
		if (taskInfo != null && taskInfo.CrusadeTask._Difficulty == CrusadeTask.Difficulty.ADVENTANCE)
		{
			AdventanceTaskTips.gameObject.SetActive(true);
			for (int index = 0; index < mTaskRewards.Count; index++)
			{
				if (mTaskRewards[index].gameObject.activeInHierarchy)
				{
					mTaskRewards[index].CountLabel.gameObject.SetActive(true);
					mTaskRewards[index].CountLabel.text = LTLocalization.Get(920720087);
				}
			}
		}
		else
		{
			AdventanceTaskTips.gameObject.SetActive(false);
		}

		TaskName.text = taskInfo.CrusadeTask.Name;
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
		                                                taskInfo.CrusadeTask.ResName,
		                                                (tex =>
                                                        {
	                                                        if (tex != null)
	                                                        {
		                                                        TaskBg.mainTexture = tex;
	                                                        }
                                                        
		}));

		// The task level passes through GUIBridge.ConverToSABC before being formatted into the
		// localized difficulty string.
		Difficulty.text = LTLocalization.Get(920720036,
		                                      GUIBridge.ConverToSABC(taskInfo.CrusadeTask.Level));
		SuccessRate.text = LTLocalization.Get(920720039, taskInfo.CrusadeTask.Probability);
		TaskName.MakePixelPerfect();

		// Runs after both flags are set above, so the widget set matches the phase of the record
		// just loaded.
		RefreshLayout();

        UIEventListener.Get(this.gameObject).onClick = _OnClick;
	}
	/// <summary>
	/// A playerPos of -1, as CreateTask passes, marks no slot as the player's, so every slot is
	/// coloured by join time. Example: startime 4400, AiJoinTime 300 and server time 4650 give 4700
	/// &gt; 4650, so the icon is black.
	/// </summary>
	public void UpdateParterIcon(int playerPos, int[,] parterID, long[] aiJoinTime, long startime)
	{
		for (int index = 0; index < ParterMatchIcon.Length; index++)
		{
			if (index >= parterID.GetLength(0))
			{
				ParterMatchIcon[index].gameObject.SetActive(false);
				continue;
			}
			
			if (playerPos == index)
			{
				ParterMatchIcon[index].spriteName = UI_Expedition_FormTeam.PlayerSelfIcon;
				ParterMatchIcon[index].color = Color.white;
			}
			else
			{
				ParterMatchIcon[index].spriteName = UI_Expedition_FormTeam.OtherPlayerIcon;
				ParterMatchIcon[index].color = aiJoinTime[index] == -1 || startime + aiJoinTime[index] > GameClient.ServerTime
					? Color.black : Color.white;
			}
		}		
	}
	/// <summary>
	/// Scales each reward element to 0.6 and hides its count and name labels. It then calls
	/// Reposition so the grid lays the children out again at the new size.
	/// </summary>
	private void ProcessTaskRewards()
    {
	    if (mTaskRewards != null)
	    {
	        for (var i = 0; i < mTaskRewards.Count; i++)
	        {
	            mTaskRewards[i].transform.localScale = Vector3.one * 0.6f;

				mTaskRewards[i].CountLabel.gameObject.SetActive(false);
				
	            mTaskRewards[i].Name.gameObject.SetActive(false);
	        }
	        TaskRewardsParentGrid.Reposition();
		}
	}

	/// <summary>
	/// Fills the card like InitTask, but with no player slot: icons are coloured with playerPos -1
	/// and no portrait is loaded. Only the first UIRewards.Length reward elements are written.
	/// </summary>
	public void CreateTask(WelbeDex.Classes.DataDesc.CrusadeBotting taskInfo,
	                     Hero.Profession[] profInfo, int[] attriValue,
						UIEventListener.VoidDelegate chooseHeroDelegate,
						UIEventListener.VoidDelegate receiveTaskDelegate,
						UIEventListener.BoolDelegate showRewardsDelegate)
	{
		mTaskInfo = taskInfo;
		mMatchEndTime = taskInfo.StartTime;
		mBottingEndTime = taskInfo.EndTime;
		mCompleteMatch = mMatchEndTime <= GameClient.ServerTime;
		mCompleteBotting = mBottingEndTime <= GameClient.ServerTime;
		long startime = mTaskInfo.StartTime - mTaskInfo.CrusadeTask.RecruitTime;
		//设置完成远征按钮的事件
		UIEventListener.Get(CompleteExpeditionTips).onClick = receiveTaskDelegate;

		// 设置匹配结果显示图标
		UpdateParterIcon(-1, taskInfo.AiInfo, taskInfo.CrusadeTask.AiJoinTime, startime);
		// 如果英雄信息不为空，表示玩家已经选择了英雄,设置英雄头像为还未匹配上状态
		// 将玩家头像置空，等待匹配上后，显示该英雄头像
	    PlayerPortraitIcon.texture.mainTexture = null;
        NoSetPortraitTips.gameObject.SetActive(true);
	    WelbeDex.Classes.DataDesc.Serialize.Hero playerSelectHero = null;
		for (int index = 0; index < ExpeditionTeammate.Length; index++)
		{
			if (index > taskInfo.AiInfo.GetLength(0) - 1)
			{
				ExpeditionTeammate[index].Hide();
				continue;
			}
			playerSelectHero = null;
			if (			taskInfo.CrusadeTask.AiJoinTime[index] != -1
			    && startime + taskInfo.CrusadeTask.AiJoinTime[index]
			    <= GameClient.ServerTime)
			{
				playerSelectHero = Hero.HeroFetcher.GetHeroCopy(taskInfo.AiInfo[index, 0]);
			}
		}

		Goods reward = null;
		if (mTaskRewards == null)
		{
			mTaskRewards = GUIBridge.Instance.CreateGoodsElementList(TaskRewardsParentGrid.transform , 2 , 1.0f);
			ProcessTaskRewards();
		}

		// Writes each reward into the element with the same index and hides nothing, so an element
		// left from earlier data stays visible.
		for (int index = 0; index < taskInfo.CrusadeTask.UIRewards.Length; index++)
		{
			reward = Goods.GoodsFetcher.GetGoodsCopy(taskInfo.CrusadeTask.UIRewards[index]);
			if (reward != null)
			{
				mTaskRewards[index].SetValue(reward, false);

				UIEventListener.Get(mTaskRewards[index].gameObject).onPress = showRewardsDelegate;
			}
		}

		TaskName.text = taskInfo.CrusadeTask.Name;

		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
		                                                taskInfo.CrusadeTask.ResName, (tex =>
		{
			if (tex != null)
			{
				TaskBg.mainTexture = tex;
			}
		}));

	    Difficulty.text = LTLocalization.Get(920720036,
		                                     GUIBridge.ConverToSABC(taskInfo.CrusadeTask.Level));
		SuccessRate.text = LTLocalization.Get(920720039, taskInfo.CrusadeTask.Probability);
		TaskName.MakePixelPerfect();
		if (taskInfo.CrusadeTask._Difficulty == CrusadeTask.Difficulty.ADVENTANCE)
		{
			AdventanceTaskTips.gameObject.SetActive(true);
		}
		else
		{
			AdventanceTaskTips.gameObject.SetActive(false);
		}
		
		RefreshLayout();
        UIEventListener.Get(this.gameObject).onClick = _OnClick;
	}

    /// <summary>
    /// Reapplies the time flags, match icons, hidden slots and player portrait from a new record.
    /// Rewards, name, background and click handlers are left as they were.
    /// </summary>
    public void UpdateTaskInfo(WelbeDex.Classes.DataDesc.CrusadeBotting taskInfo)
    {
        mTaskInfo = taskInfo;
        mMatchEndTime = taskInfo.StartTime;
        mBottingEndTime = taskInfo.EndTime;
        mCompleteMatch = mMatchEndTime <= GameClient.ServerTime;
        mCompleteBotting = mBottingEndTime <= GameClient.ServerTime;

        var profInfo = taskInfo.CrusadeTask.Professions;
        var attriValue = taskInfo.CrusadeTask.Parameter;
        var parterID = taskInfo.AiInfo;
        var aiJoinTime = taskInfo.CrusadeTask.AiJoinTime;
        int selfIndex = taskInfo.PlayerPos;
        long startime = mTaskInfo.StartTime - mTaskInfo.CrusadeTask.RecruitTime;
		
        // 设置匹配结果显示图标
        UpdateParterIcon(selfIndex, parterID, taskInfo.CrusadeTask.AiJoinTime, startime);
        // 如果英雄信息不为空，表示玩家已经选择了英雄,设置英雄头像为还未匹配上状态,也即是半透状态
        // 将脸隐藏掉,除非匹配上
	    PlayerPortraitIcon.texture.mainTexture = null;
        NoSetPortraitTips.gameObject.SetActive(true);
	    WelbeDex.Classes.DataDesc.Serialize.Hero playerSelectHero = null;
        
	    for (int index = 0; index < ExpeditionTeammate.Length; index++)
        {
            if (index > parterID.GetLength(0) - 1)
            {
                ExpeditionTeammate[index].Hide();
                continue;
            }
            playerSelectHero = null;
            if (taskInfo.PlayerPos != index)
            {
                if (taskInfo.CrusadeTask.AiJoinTime[index] != -1
                    && startime + taskInfo.CrusadeTask.AiJoinTime[index] <= GameClient.ServerTime)
                {
                    playerSelectHero = Hero.HeroFetcher.GetHeroCopy(parterID[index, 0]);
                }
            }
            else
            {
                playerSelectHero = PlayerPrefsBridge.Instance.GetHeroByPos(taskInfo.HeroPos[0]);
            }

            if (selfIndex == index && playerSelectHero != null)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait,
                                                                playerSelectHero.Icon,
                                                                (tex =>
                {
                    if (tex != null)
                    {
                        PlayerPortraitIcon.texture.mainTexture = tex;
                    }
                    
                }));
                NoSetPortraitTips.gameObject.SetActive(false);
            }

        }
        RefreshLayout();
    }

	// 设置与TweenerGroup相关的属性
	public void SetTweenerGroup(GameObject obj, int groupIdx)
    {
        UIPlayTween uiPlayTween = this.gameObject.GetComponentInChildren<UIPlayTween>();
        if (uiPlayTween != null)
        {
            uiPlayTween.tweenGroup = groupIdx;
        }
		var tweens = obj.GetComponentsInChildren<UITweener>();
		for (int index = 0; index < tweens.Length; index++)
        {
			tweens[index].tweenGroup = groupIdx;
        }
    }

    // 设置组间关系
    public void SetGroupsRelation(List<UI_Expedition_FormTeam> taskList, int selfIdx)
    {
        UIPlayTween[] uiPlayTweens = this.gameObject.GetComponentsInChildren<UIPlayTween>();
        for (int i = 0; i < uiPlayTweens.Length; i++)
        {
            if (uiPlayTweens[i].tweenGroup != selfIdx)
            {
                Destroy(uiPlayTweens[i]);
            }
        }
        uiPlayTweens = null;
        UIPlayTween u = null;
        for (int i = 0; i < taskList.Count; i++)
        {
            if (i + 1 != selfIdx)
            {
                u = this.gameObject.AddComponent<UIPlayTween>();
                u.tweenTarget = taskList[i].gameObject;
                u.tweenGroup = i + 1;
                u.playDirection = AnimationOrTween.Direction.Reverse;
                u.includeChildren = true;
                u.trigger = AnimationOrTween.Trigger.OnClick;
                u.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
                u.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
            }
        }
    }

    // 是否展开
    private bool IsSpread()
    {
        UIWidget uiWidget = this.gameObject.GetComponent<UIWidget>();
        TweenHeight tweenHeight = this.gameObject.GetComponent<TweenHeight>();
        if (uiWidget.height == tweenHeight.from)
        {
            return false;
        }
        return true;
    }
	/// <summary>
	/// A false mCompleteMatch always selects the recruiting layout, even if botting time has also
	/// passed. The last branch is reached only when both flags are true.
	/// </summary>
	private void RefreshLayout()
	{
		if (!mCompleteMatch)
		{
			MatchTimeParent.gameObject.SetActive(true);
			TaskRewardsParent.gameObject.SetActive(true);
			ParterMatchParent.SetActive(true);

			SuccessRate.gameObject.SetActive(true);
			LockParterTips.gameObject.SetActive(false);
			ProgressSlider.gameObject.SetActive(false);
			BotRemainsTime.gameObject.SetActive(false);
			CompleteExpeditionTips.gameObject.SetActive(false);
			PlayerPortraitIcon.mDistance = mStayPos;
		}
		else if (mCompleteMatch && !mCompleteBotting)
		{
			ProgressSlider.gameObject.SetActive(true);
			BotRemainsTime.gameObject.SetActive(true);
			TaskRewardsParent.gameObject.SetActive(true);
			ParterMatchParent.SetActive(false);
			SuccessRate.gameObject.SetActive(true);
			MatchTimeParent.gameObject.SetActive(false);
			CompleteExpeditionTips.gameObject.SetActive(false);
			// The lock hint shows unless every match icon is drawn as joined.
			LockParterTips.gameObject.SetActive(!CheckParterEnough());

			// Removing the TweenAlpha and forcing alpha to 1 keeps a stopped fade from leaving
			// these widgets partly transparent.
			TweenAlpha success = SuccessRate.gameObject.GetComponent<TweenAlpha>();
			if (success != null)
			{
				Destroy(success);
				SuccessRate.alpha = 1.0f;
			}

			TweenAlpha matchState = ParterMatchParent.gameObject.GetComponent<TweenAlpha>();
			if (matchState != null)
			{
				Destroy(matchState);
				UIWidget widget = ParterMatchParent.GetComponent<UIWidget>();
				widget.alpha = 1.0f;
			}

			// Only slots visible in the hierarchy switch to the botting look. Each switched slot's
			// effect is destroyed and removed from mTaskEffect, so Update no longer toggles it.
			for (int index = 0; index < ExpeditionTeammate.Length; index++)
			{
				if (ExpeditionTeammate[index].HeroInfo.gameObject.activeInHierarchy)
				{
					ExpeditionTeammate[index].HeroInfo.mHeroName.gameObject.SetActive(true);
					ExpeditionTeammate[index].EnterBottingState();
					if (ExpeditionTeammate[index].SelectableEffect != null)
					{
						Destroy(ExpeditionTeammate[index].SelectableEffect);
						if (mTaskEffect.Contains(ExpeditionTeammate[index].SelectableEffect))
						{
							mTaskEffect.Remove(ExpeditionTeammate[index].SelectableEffect);
						}
					}
				}
			}

			PlayerPortraitIcon.mDistance = mStayPos;
		}
		else if (mCompleteBotting)
		{
			CompleteExpeditionTips.gameObject.SetActive(true);
			ParterMatchParent.SetActive(false);
			SuccessRate.gameObject.SetActive(false);
			MatchTimeParent.gameObject.SetActive(false);
			LockParterTips.gameObject.SetActive(false);
			ProgressSlider.gameObject.SetActive(false);
			BotRemainsTime.gameObject.SetActive(false);
			TaskRewardsParent.gameObject.SetActive(false);
			PlayerPortraitIcon.mDistance = mOverPos;

			// A completed card that is still spread plays its first UIPlayTween with false, which
			// runs it in reverse to collapse the card.
			if (IsSpread())
			{
				UIPlayTween uiPlayTween = this.gameObject.GetComponent<UIPlayTween>();
				if (uiPlayTween != null)
				{
					uiPlayTween.Play(false);
				}
			}
			TweenAlpha success = SuccessRate.gameObject.GetComponent<TweenAlpha>();
			if (success != null)
			{
				Destroy(success);
				SuccessRate.alpha = 1.0f;
			}
			
			TweenAlpha matchState = ParterMatchParent.gameObject.GetComponent<TweenAlpha>();
			if (matchState != null)
			{
				Destroy(matchState);
				UIWidget widget = ParterMatchParent.GetComponent<UIWidget>();
				widget.alpha = 1.0f;
			}
		}
	}

	/// <summary>
	/// Counts slots that have a hero or whose join time has passed, and fills each newly joined AI
	/// slot with a hero copy and a name taken from AiInfo[index, 1]. When every row counts,
	/// recruiting ends early. Example: 3 rows where slot 0 has a hero, slot 1 has joined and slot 2
	/// has -1 give a count of 2, so the card stays in recruiting.
	/// </summary>
	private void UpdateMatchInfo()
	{
		Hero tempHero = null;
		long startime = mTaskInfo.StartTime - mTaskInfo.CrusadeTask.RecruitTime;
		int matchSuccCount = 0;
		// ExpeditionTeammate is indexed by AiInfo row, so it needs at least as many entries as
		// AiInfo has rows.
		for (int index = 0; index < mTaskInfo.AiInfo.GetLength(0); index++)
		{
			ExpeditionTeammate[index].TeammateType.gameObject.SetActive(false);
			if (ExpeditionTeammate[index].HeroInfo.Hero != null)
			{
				matchSuccCount++;
				ExpeditionTeammate[index].TeammateType.gameObject.SetActive(true);
				ExpeditionTeammate[index].TeammateType.spriteName = mTaskInfo.PlayerPos == index ? UI_Expedition_FormTeam.PlayerSelfIcon : UI_Expedition_FormTeam.OtherPlayerIcon;
			}
			else if (ExpeditionTeammate[index].HeroInfo.Hero == null
					&& mTaskInfo.CrusadeTask.AiJoinTime[index] != -1
					&& mTaskInfo.CrusadeTask.AiJoinTime[index] + startime <= GameClient.ServerTime)
			{
				matchSuccCount++;
				tempHero = Hero.HeroFetcher.GetHeroCopy(mTaskInfo.AiInfo[index, 0]);
				ExpeditionTeammate[index].HeroInfo.SetValue(tempHero, false);
				ExpeditionTeammate[index].HeroInfo.mType.gameObject.SetActive(false);
				ExpeditionTeammate[index].HeroInfo.mStar[0].transform.parent.gameObject.SetActive(false);
				ExpeditionTeammate[index].HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(false);
				ExpeditionTeammate[index].HeroInfo.DisplayAttributeIcon[0].gameObject.SetActive(false);
				ExpeditionTeammate[index].HeroInfo.mHeroName.gameObject.SetActive(true);
				UIEventListener.Get(ExpeditionTeammate[index].HeroInfo.mHeroIcon.gameObject).onClick = null;
				ExpeditionTeammate[index].TeammateType.gameObject.SetActive(true);
				if (mTaskInfo.PlayerPos == index)
				{
					ExpeditionTeammate[index].HeroInfo.SetChoose(true);
					ExpeditionTeammate[index].TeammateType.spriteName = UI_Expedition_FormTeam.PlayerSelfIcon;
				}
				else
				{
					ExpeditionTeammate[index].TeammateType.spriteName = UI_Expedition_FormTeam.OtherPlayerIcon;
					ExpeditionTeammate[index].HeroInfo.mHeroName.text = RandomName.RandomNameFetcher.GetRandomNameCopy(mTaskInfo.AiInfo[index, 1]);
					ExpeditionTeammate[index].HeroInfo.mHeroName.gameObject.SetActive(true);
				}

			}
		}

		if (matchSuccCount == mTaskInfo.AiInfo.GetLength(0))
		{
			mCompleteMatch = true;
			RefreshLayout();
		}
	}

	/// <summary>
	/// Returns true only when every icon is drawn white, as UpdateParterIcon draws a joined slot
	/// (a slot still to join is black); an empty icon array returns true.
	/// </summary>
	private bool CheckParterEnough()
	{
		for (int index = 0; index < ParterMatchIcon.Length; index++)
		{
			if (ParterMatchIcon[index].color != Color.white)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Shows the time left until mMatchEndTime, as HH:MM:SS, inside a localized string.
	/// </summary>
	public void UpdateMatchProgress()
	{
		MatchTime.text = LTLocalization.Get(920720057, GUIBridge.ConvertToTimeString(mMatchEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
	}

	public void UpdateBottingProgress()
	{
		// Fraction of BotTime already elapsed. Example: BotTime 3600 with 900 left gives 1 - 0.25
		// = 0.75. The float cast keeps the division from being done in integers.
		ProgressSlider.value = 1.0f - (float)(mBottingEndTime - GameClient.ServerTime) / mTaskInfo.CrusadeTask.BotTime;
		BotRemainsTime.text = GUIBridge.ConvertToTimeString(mBottingEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
	}

    /// <summary>
    /// Scrolls the list so this card lands at local (0, 205) in the space of slf's parent. Example:
    /// a card at local y -95 gives a delta of +300, so SpringPanel moves slf up 300 at strength 15.
    /// </summary>
    private void _OnClick(GameObject obj)
    {
        // SControler->ScrollView
        Transform slf = this.transform.parent.parent;

        //本身在父物体下的坐标
        Vector3 MovePosition = slf.parent.InverseTransformPoint(this.transform.position);
        //需要把本身移动到的坐标
        Vector3 SelfLocal = new Vector3(0, 205, 0f);
        
        Vector3 a = SelfLocal - MovePosition;

        SpringPanel.Begin(slf.gameObject, slf.localPosition + a, 15);
    }

	/// <summary>
	/// Effects are handled first on every frame. While recruiting, the method returns early, so
	/// botting progress starts the frame after the match completes. UpdateMatchInfo still runs in
	/// the frame that ends recruiting.
	/// </summary>
	public void Update()
	{
		if (mTaskEffect.Count > 0)
		{
			for (int index = 0; index < mTaskEffect.Count; index++)
			{
				// SetActive is called only when an effect's state differs from what EffectCanShow
				// wants, not on every frame.
				if (EffectCanShow(mTaskEffect[index]) && !mTaskEffect[index].activeSelf)
				{
					mTaskEffect[index].SetActive(true);
				}
				else if (!EffectCanShow(mTaskEffect[index]) && mTaskEffect[index].activeSelf)
				{
					mTaskEffect[index].SetActive(false);
				}
			}
		}

		if (!mCompleteMatch)
		{
			if (mMatchEndTime > GameClient.ServerTime)
			{
				UpdateMatchProgress();
			}
			else
			{
				mCompleteMatch = true;
				RefreshLayout();
			}
			UpdateMatchInfo();
			return;
		}

		if (!mCompleteBotting)
		{
			if (mBottingEndTime > GameClient.ServerTime)
			{
				UpdateBottingProgress();
			}
			else
			{
				mCompleteBotting = true;
				RefreshLayout();
			}
		}
	}

	// 特效是否在可显示区域内
	private bool EffectCanShow(GameObject effect)
	{
		bool canShow = false;
		Vector3 viewportPos = GUIBridge.Instance.UICamera.WorldToViewportPoint(effect.transform.position);
		if (viewportPos.y >= mShowRange.x && viewportPos.y <= mShowRange.y)
		{
			if (effect.transform.parent.parent.parent.localScale.y > 0.3f)
			{
				canShow = true;
			}
		}
		return canShow;
	}


    /// <summary>
    /// Returns the record most recently stored by InitTask, CreateTask or UpdateTaskInfo.
    /// </summary>
    public WelbeDex.Classes.DataDesc.CrusadeBotting TaskInfo
	{
	    get { return mTaskInfo; }
	}
    #endregion


	#region 帮助类
	/// <summary>
	/// Serializable so that the ExpeditionTeammate array can be filled in the inspector.
	/// </summary>
	[System.Serializable]
	public class ExpeditionHero
	{
		public UI_Hero_Element HeroInfo;
		public UISprite TeammateType;
		public GameObject SelectableEffect;

		// 初始化队友，如果是己方就给初始值	
		public void Init(Hero hero, bool isPlayer, bool playerSelected, int parterNameID, Hero.Profession prof, int attriValue,
						 UIEventListener.VoidDelegate selectHeroDelegate)
		{
			TeammateType.gameObject.SetActive(false);
			HeroInfo.mHeroName.gameObject.SetActive(true);

			HeroInfo.mHeroIcon.name = ((int)prof).ToString();
			UIEventListener.Get(HeroInfo.mHeroIcon.gameObject).onClick = null;
			if (SelectableEffect != null)
			{
				// DestroyImmediate removes the old effect now, rather than at the end of the frame
				// as Destroy would, before a new one is created under the same icon.
				GameObject.DestroyImmediate(SelectableEffect);
			}

			if (hero != null)
			{
				HeroInfo.SetValue(hero, false);
				HeroInfo.mType.gameObject.SetActive(false);
				HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(false);
				HeroInfo.DisplayAttributeIcon[0].gameObject.SetActive(false);
				TeammateType.gameObject.SetActive(true);
				if (isPlayer)
				{
					HeroInfo.SetChoose(true);
					HeroInfo.mHeroName.text = PlayerPrefsBridge.Instance.PlayerName;
					TeammateType.spriteName = UI_Expedition_FormTeam.PlayerSelfIcon;
				}
				else if (parterNameID > 0)
				{
					TeammateType.spriteName = UI_Expedition_FormTeam.OtherPlayerIcon;
					HeroInfo.mHeroName.text = RandomName.RandomNameFetcher.GetRandomNameCopy(parterNameID);
				}
			}
			else
			{
				HeroInfo.mType.spriteName = GUIBridge.GetHeroProfIcon(prof);
	
				HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(true);
				HeroInfo.SetChoose(false);

				HeroInfo.mHeroName.gameObject.SetActive(false);
				if (!playerSelected)
				{
					// Deactivated right after creation; Update turns it on once it is in view, if
					// it is listed in mTaskEffect.
					SelectableEffect = CreateEffect("Fx_ui_expedition_task_hero", HeroInfo.mHeroIcon.transform);
					SelectableEffect.SetActive(false);				
				}
				if (!playerSelected)
				{
					UIEventListener.Get(HeroInfo.mHeroIcon.gameObject).onClick = selectHeroDelegate;
				}
			}			
			HeroInfo.mStar[0].transform.parent.gameObject.SetActive(false);
		}
		/// <summary>
		/// Parents the effect while it is inactive and resets its local scale and position to fit
		/// the parent, then activates it. On failure it logs a warning and returns null.
		/// </summary>
		private GameObject CreateEffect(string effectResName, Transform parent)
		{
			var onceEffect = GUIBridge.Instance.CreatEffect(effectResName);
			if (onceEffect != null)
			{
				onceEffect.SetActive(false);
				onceEffect.transform.parent = parent;
				onceEffect.transform.localScale = Vector3.one;
				onceEffect.transform.localPosition = Vector3.zero;
				onceEffect.SetActive(true);
			}
			else
			{
				LogListener.LogWarning("生成特效[" + effectResName + "]失败！");
			}
			return onceEffect;
		}

		/// <summary>
		/// Hides only the hero element; TeammateType and the effect are left untouched.
		/// </summary>
		public void Hide()
		{
			HeroInfo.gameObject.SetActive(false);
		}
		/// <summary>
		/// Destroys the effect, shows the name, lowers every child widget's depth by 10 and removes
		/// the slot's own UIPanel, so the widgets draw in an enclosing panel. Each call lowers the
		/// depths by another 10.
		/// </summary>
		public void EnterBottingState()
		{
			if (SelectableEffect != null)
			{
				Destroy(SelectableEffect);
			}

			HeroInfo.mHeroName.gameObject.SetActive(true);
			var widgets = HeroInfo.GetComponentsInChildren<UIWidget>();
			for (int index = 0; index < widgets.Length; index++)
			{
				if (widgets[index] != null)
				{
					widgets[index].depth -= 10;
				}
			}
			var panel = HeroInfo.GetComponent<UIPanel>();
			if (panel != null)
			{
				Destroy(panel);
			}
		}
	}
	#endregion
}
