/*
 * Drives the branch-activity screen through its stages. OpenUI caches the view and fills the
 * mode-selection panel, and SelectMode refills that panel later. SelectGame and UpdateGameList
 * move to the game list, and PrepareForGame and the loading methods cover the lead-up to play. The
 * match, ticket and give-up methods open and close popups. Almost every member, Update included,
 * reads mView, so OpenUI must run before anything else. Button behaviour comes from the caller as
 * UIEventListener.VoidDelegate callbacks, which are swapped onto shared buttons such as QuitBtn as
 * the stage changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BranchActivity_Logic : BaseUIView
{
	#region Private Fields
	/// <summary>
	/// Assigned only in OpenUI, from a component on this same GameObject; other members dereference
	/// it without a null check.
	/// </summary>
	private UI_BranchActivity_View mView;

    private string mLightDot = "qiehuan2";
    private string mGrayDot = "qieye4";

    /// <summary>
    /// Sprite names that UpdateMatchProgress swaps between on the partner icons, for matched slots
    /// and for slots still awaited.
    /// </summary>
    private string ActiveParterIcon="pipeiduishou2";
    private string InactiveParterIcon = "pipeiduishou1";

    private Dictionary<int, UI_BranchShop_Element> mShopList = new Dictionary<int, UI_BranchShop_Element>();

    /// <summary>
    /// Stays null until PrepareForGame stores the caller's array here; SkillCoffpos returns that
    /// same reference.
    /// </summary>
    private int[] mSkillCoffpos=null;

	private LinkedList<GameObject> mEffectList = new LinkedList<GameObject>();
	
	/// <summary>
	/// Server time recorded when OpenMatchParterWnd shows the match popup.
	/// </summary>
	private long mStartMatchTime=0;

    private int mCurrentPageIndex = 0;
    private int mTotalPage = 0;
    private int mShopTotalGoodsNum = 0;

    /// <summary>
    /// Saved depth and position that ResetTopViewInfo writes back onto mTopViewPanel when the panel
    /// is set.
    /// </summary>
    private UIPanel mTopViewPanel = null;
    private int mTopViewDepth = 0;
    private Vector3 mTopViewPosition = Vector3.zero;

    private long mLuckShopRefreshTime = 0;
    private UIEventListener.VoidDelegate mLuckShopRefreshListener;
    private long mShopInfo = 0;
    private int mRefreshNum=0;
    private List<UISprite> mPageDotList = null;
	#endregion
	
	#region Inherit
	/// <summary>
	/// Entry point that must run first. It caches mView, binds the caller's callbacks, fills the
	/// labels and initialises the three mode tiles, then opens the base view and plays the show
	/// animation. The arrays are indexed by ChallengeGameMode, so unLockMode, modeCost, modeCDTime
	/// and modeEndTime each need at least three entries; for example, modeCost[1] is the
	/// NormalMultiPlayer cost.
	/// </summary>
	public void OpenUI(int curTicket,int luckValue,int[] modeCost,long[] modeCDTime,long[] modeEndTime,bool[] unLockMode,Building buildingInfo,UIEventListener.VoidDelegate buildingClickDelegate,UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate shopDelegate, UIEventListener.VoidDelegate selectModeDelage)
    {
        mView = base.gameObject.GetComponent<UI_BranchActivity_View>();

        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.LuckShopBtn).onClick = shopDelegate;
        // Holding the ticket counter shows the intro tip and releasing it hides the tip, because
        // the press flag goes straight into SetActive.
        UIEventListener.Get(mView.CurTicket.transform.parent.gameObject).onPress= _OnShowTicketIntroTips;

        // A locked mode is only recoloured here, and its click callback is still bound below. So
        // selectModeDelage also fires for locked modes and has to cope with them.
        if (!unLockMode[(int)ChallengeGameMode.SinglePlayer])
        {
            mView.SinglePlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        UIEventListener.Get(mView.SinglePlayerMode.gameObject).onClick = selectModeDelage;

        if (!unLockMode[(int)ChallengeGameMode.NormalMultiPlayer])
        {
            mView.NormalMultiPlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        UIEventListener.Get(mView.NormalMultiPlayerMode.gameObject).onClick = selectModeDelage;

        if (!unLockMode[(int)ChallengeGameMode.AdvancedMultiPlayer])
        {
            mView.AdvancedMultiPlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        UIEventListener.Get(mView.AdvancedMultiPlayerMode.gameObject).onClick = selectModeDelage;

        mPageDotList = new List<UISprite>();

        mView.CurTicket.text = "x" + curTicket;
        mView.LuckValue.text = "x" + luckValue;

        // The bracketed hex tag colours only the level part. For example, level 3 of 10 renders
        // "Lv.3" in yellow and "/10" in the label's own colour.
        mView.BuildingLvInfo.text = "[FFFF00]Lv." + buildingInfo.Level + "[-]/" + buildingInfo.MaxLevel;
        // The icon's GameObject name carries the building type as text, so a click handler that
        // receives this GameObject can read the type from its name.
        mView.BuildingIcon.name = buildingInfo.BType.ToString();

        UIEventListener.Get(mView.BuildingIcon.gameObject).onClick = buildingClickDelegate;

        mView.SinglePlayerMode.InitState(ChallengeGameMode.SinglePlayer, modeCost[(int)ChallengeGameMode.SinglePlayer], curTicket, modeCDTime[(int)ChallengeGameMode.SinglePlayer],modeEndTime[(int)ChallengeGameMode.SinglePlayer]);
        mView.NormalMultiPlayerMode.InitState(ChallengeGameMode.NormalMultiPlayer, modeCost[(int)ChallengeGameMode.NormalMultiPlayer], curTicket, modeCDTime[(int)ChallengeGameMode.NormalMultiPlayer],modeEndTime[(int)ChallengeGameMode.NormalMultiPlayer]);
        mView.AdvancedMultiPlayerMode.InitState(ChallengeGameMode.AdvancedMultiPlayer, modeCost[(int)ChallengeGameMode.AdvancedMultiPlayer], curTicket, modeCDTime[(int)ChallengeGameMode.AdvancedMultiPlayer],modeEndTime[(int)ChallengeGameMode.AdvancedMultiPlayer]);

        mView.CurTicket.transform.parent.gameObject.SetActive(true);

        base.OpenUI();
        ShowAnim();
    }

    /// <summary>
    /// Returns to the mode panel after OpenUI: it hides the game list and refreshes the same labels
    /// and tiles. Unlike OpenUI, it binds no click for a locked mode. Any callback bound to that
    /// tile earlier stays in place, because nothing here clears it.
    /// </summary>
    public void SelectMode(int curTicket, int luckValue, int[] modeCost, long[] modeCDTime, long[] modeEndTime, bool[] unLockMode, Building buildingInfo, UIEventListener.VoidDelegate buildingClickDelegate, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate shopDelegate, UIEventListener.VoidDelegate selectModeDelage)
    {
        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.LuckShopBtn).onClick = shopDelegate;
        UIEventListener.Get(mView.CurTicket.transform.parent.gameObject).onPress = _OnShowTicketIntroTips;

        mView.SelectGameWnd.SetActive(false);
        mView.SelectModeWnd.SetActive(true);

        if (!unLockMode[(int)ChallengeGameMode.SinglePlayer])
        {
            mView.SinglePlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        else
        {
            UIEventListener.Get(mView.SinglePlayerMode.gameObject).onClick = selectModeDelage;
        }
        
        if (!unLockMode[(int)ChallengeGameMode.NormalMultiPlayer])
        {
            mView.NormalMultiPlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        else
        {
            UIEventListener.Get(mView.NormalMultiPlayerMode.gameObject).onClick = selectModeDelage;
        }

        if (!unLockMode[(int)ChallengeGameMode.AdvancedMultiPlayer])
        {
            mView.AdvancedMultiPlayerMode.ModeTex.color = new Color(0, 1, 1);
        }
        else
        {
            UIEventListener.Get(mView.AdvancedMultiPlayerMode.gameObject).onClick = selectModeDelage;
        }


        mView.CurTicket.text = "x" + curTicket;
        mView.LuckValue.text = "x" + luckValue;

        mView.BuildingLvInfo.text = "[FFFF00]Lv." + buildingInfo.Level + "[-]/" + buildingInfo.MaxLevel;
        mView.BuildingIcon.name = buildingInfo.BType.ToString();

        UIEventListener.Get(mView.BuildingIcon.gameObject).onClick = buildingClickDelegate;

        mView.SinglePlayerMode.InitState(ChallengeGameMode.SinglePlayer, modeCost[(int)ChallengeGameMode.SinglePlayer], curTicket, modeCDTime[(int)ChallengeGameMode.SinglePlayer],modeEndTime[(int)ChallengeGameMode.SinglePlayer]);
        mView.NormalMultiPlayerMode.InitState(ChallengeGameMode.NormalMultiPlayer, modeCost[(int)ChallengeGameMode.NormalMultiPlayer], curTicket, modeCDTime[(int)ChallengeGameMode.NormalMultiPlayer],modeEndTime[(int)ChallengeGameMode.NormalMultiPlayer]);
        mView.AdvancedMultiPlayerMode.InitState(ChallengeGameMode.AdvancedMultiPlayer, modeCost[(int)ChallengeGameMode.AdvancedMultiPlayer], curTicket, modeCDTime[(int)ChallengeGameMode.AdvancedMultiPlayer],modeEndTime[(int)ChallengeGameMode.AdvancedMultiPlayer]);

        mView.CurTicket.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches to the game list for the chosen mode. QuitBtn is rebound to returnDelagate, the
    /// mode tips popup is closed and every game slot is masked until UpdateGameList fills it. A
    /// mode outside the three cases leaves both labels with their previous text.
    /// </summary>
    public void SelectGame(int curTicket,ChallengeGameMode mode, UIEventListener.VoidDelegate beginChallengeDelagate, UIEventListener.VoidDelegate returnDelagate)
    {
        UIEventListener.Get(mView.BeginChallengeBtn).onClick = beginChallengeDelagate;
        UIEventListener.Get(mView.QuitBtn).onClick = returnDelagate;

        mView.CurTicket.text = "x" + curTicket;
        mView.CurTicket.transform.parent.gameObject.SetActive(true);

        mView.SelectGameWnd.SetActive(true);
        mView.SelectModeWnd.SetActive(false);

        // Passing null works because the handler ignores its argument.
        _OnCloseSelectModeTips(null);

        switch (mode)
        {
            case ChallengeGameMode.SinglePlayer:
                mView.CurModeType.text = LTLocalization.Get(920420013);
                mView.CurIncome.text = LTLocalization.Get(920420014);
                break;
            case ChallengeGameMode.NormalMultiPlayer:
                mView.CurModeType.text = LTLocalization.Get(920420018);
                mView.CurIncome.text = LTLocalization.Get(920420014);
                break;
            case ChallengeGameMode.AdvancedMultiPlayer:
                mView.CurModeType.text = LTLocalization.Get(920420019);
                mView.CurIncome.text = LTLocalization.Get(920420067);
                break;
        }

        // Both labels are resized after the switch has given them new text.
        mView.CurModeType.MakePixelPerfect();
        mView.CurIncome.MakePixelPerfect();

        for (int i = 0; i < mView.GameList.Length;++i )
        {
            mView.GameList[i].GameMaskIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills game slots in order from activityList and masks the rest. With three slots and two
    /// activities, slots 0 and 1 are initialised and slot 2 stays masked. Extra activities beyond
    /// GameList.Length are not shown.
    /// </summary>
    public void UpdateGameList( int curTicket, DungeonsActivity[] activityList, UIEventListener.VoidDelegate selectGameDelagate)
    {
        mView.CurTicket.text = "x" + curTicket;
  
        for (int i = 0; i < mView.GameList.Length; ++i)
        {
            if (i < activityList.Length)
            {
                mView.GameList[i].GameMaskIcon.gameObject.SetActive(false);
                mView.GameList[i].InitGameInfo(activityList[i], selectGameDelagate);
            }
            else
            {
                mView.GameList[i].GameMaskIcon.gameObject.SetActive(true);
            }
        }

        // Hidden after every list refresh, so something else must show it again once a game is
        // chosen.
        mView.BeginChallengeBtn.SetActive(false);
    }

    /// <summary>
    /// Binds the preparation-stage buttons, keeps coffpos for SkillCoffpos, shows the activity's
    /// name and member count, and hides the ticket counter. The icon texture loads asynchronously,
    /// so CurGameIcon keeps its previous texture until the callback runs.
    /// </summary>
    public void PrepareForGame(DungeonsActivity activityInfo, int[] coffpos,  Hero[] actorInfo, UIEventListener.VoidDelegate returnLobbyDelegate, UIEventListener.VoidDelegate changeSkinDelegate, UIEventListener.VoidDelegate autoConfigDelegate, UIEventListener.VoidDelegate startGameDelegate,UIEventListener.VoidDelegate giveUpDelegate,UIEventListener.VoidDelegate setLogisticsDelegate)
    {
        UIEventListener.Get(mView.ChangeSkinBtn).onClick = changeSkinDelegate;
        UIEventListener.Get(mView.QuitBtn).onClick = returnLobbyDelegate;
        UIEventListener.Get(mView.AutoConfigBtn).onClick = autoConfigDelegate;
        UIEventListener.Get(mView.StartGameBtn).onClick = startGameDelegate;
        UIEventListener.Get(mView.GiveUpPlayBtn).onClick = giveUpDelegate;

        // The start button's name holds the activity Idx as text, which StartGameBtnName can read
        // or replace.
        mView.StartGameBtn.name = activityInfo.Idx.ToString();

        mSkillCoffpos = coffpos;

        mView.CurParterNum.text = "x" + activityInfo.Maxmember;

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_BranchActivity, activityInfo.Icon, tex =>
        {
            mView.CurGameIcon.mainTexture = tex;
        });

        mView.CurGameName.text = activityInfo.Name;

        mView.CurTicket.transform.parent.gameObject.SetActive(false);

        Hero actor = null;
        for (int i = 0; i < activityInfo.Skills.Length;++i )
        {
            if (actorInfo !=null)
            {
                actor = actorInfo[i];
            }
            else
            {
                actor = null;
            }
        }

    }

    public void UpdateActorSkill(int actorSkillIndex,int coffpos, Hero actorInfo, DungeonsActivity activityInfo, UIEventListener.VoidDelegate setLogisticsDelegate)
    {
        UI_BranchActivity_ActorSkill parter= mView.ActorSkillArray[actorSkillIndex];
    }
 
    /// <summary>
    /// Swaps the preparation window for the loading window, hides QuitBtn and any match popup, and
    /// fills one loading slot per name with a full mask. Slots beyond name.Length are hidden, and
    /// names beyond LoadingActors.Length are dropped.
    /// </summary>
    public void ShowActorLoading(string[] name)
    {
        mView.PrepareGameWnd.SetActive(false);
        mView.LoadingWnd.SetActive(true);
        mView.QuitBtn.SetActive(false);
        CloseMatchParterWnd();
        for (int i = 0; i < mView.LoadingActors.Length; ++i)
        {
            if (i < name.Length)
            {
                mView.LoadingActors[i].InitActor(name[i]);
                mView.LoadingActors[i].Icon.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                mView.LoadingActors[i].Icon.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks one slot as finished by clearing its mask completely, and pos must be a valid
    /// LoadingActors index. Only full progress is ever passed here, so a slot jumps straight from
    /// full mask to none.
    /// </summary>
    public void UpdateActorLoading(int pos)
    {
        mView.LoadingActors[pos].UpdateLoadingProgress(1.0f);
    }

    /// <summary>
    /// Uses the shared confirm and cancel buttons, so each call replaces the previous confirm
    /// callback.
    /// </summary>
    public void ShowSelectModeTips(string title, int cost, UIEventListener.VoidDelegate confirmDelegate)
    {
        UIEventListener.Get(mView.SM_ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.SM_CanclemBtn).onClick = _OnCloseSelectModeTips;
        mView.SelectModeTips.SetActive(true);

        mView.SM_Title.text = title;
        mView.SM_Cost.text = cost.ToString();
    }

    /// <summary>
    /// The signature matches VoidDelegate so it can be bound to a button; the argument is never
    /// read.
    /// </summary>
    void _OnCloseSelectModeTips(GameObject modeBtn)
    {
        mView.SelectModeTips.SetActive(false);
    }

    /// <summary>
    /// Sets the confirm button's name to btnName, which gives its click handler a value to read
    /// from the GameObject. The title and body are localized templates filled with gameName.
    /// </summary>
    public void ShowStartGameTips(string gameName,string btnName,UIEventListener.VoidDelegate confirmDelegate)
    {
        UIEventListener.Get(mView.BGTips_ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.BGTips_CanclemBtn).onClick = _OnCloseBeginGameTipsDelegate;
        mView.BeginGameTips.SetActive(true);

        mView.BGTips_Title.text = LTLocalization.Get(920420058, gameName);
        mView.BGTips_TipsInfo.text =LTLocalization.Get(920420059,gameName);
        mView.BGTips_ConfirmBtn.name = btnName;
    }

    public void _OnCloseBeginGameTipsDelegate(GameObject modeBtn)
    {
        mView.BeginGameTips.SetActive(false);
    }

    /// <summary>
    /// Hides partner icons at or above totalParter, closes the start-game tips and opens the match
    /// popup. Icons below totalParter are not re-enabled here, so slots hidden by an earlier,
    /// smaller total stay hidden.
    /// </summary>
    public void OpenMatchParterWnd(int totalParter,long costTime,long predictTime,UIEventListener.VoidDelegate cancleMatchDelegate)
    {
        for (int i = 0; i < mView.MatchParterIcon.Length;++i )
        {
            if (i>=totalParter)
            {
                mView.MatchParterIcon[i].gameObject.SetActive(false);
            }
        }

		mView.BeginGameTips.SetActive(false);
		mView.MatchParterTips.SetActive(true);
        UIEventListener.Get(mView.CancleMatchBtn).onClick = cancleMatchDelegate;
		mStartMatchTime=GameClient.ServerTime;

		// predictTime comes in as a duration and becomes an absolute server time, and predictMatch
		// is formatted from that end time and the current time.
		predictTime+=GameClient.ServerTime;

        string curMatch = GUIBridge.ConvertToTimeString(GameClient.ServerTime, costTime, false, GUIBridge.TimeFormat.HHMMSS);

		string predictMatch= GUIBridge.ConvertToTimeString(predictTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);

		mView.CurMatchTime.text = LTLocalization.Get(920150089,curMatch);
		mView.PredictMatchTime.text = LTLocalization.Get(920150088, predictMatch);
    }

    /// <summary>
    /// Restyles the first totalParter icons: matched slots get the active sprite at width 64, the
    /// rest the inactive sprite at width 47. For example, with curParter 3 and totalParter 4,
    /// indices 0 and 1 are active and 2 and 3 inactive. totalParter must not exceed
    /// MatchParterIcon.Length.
    /// </summary>
    public void UpdateMatchProgress(int curParter,int totalParter)
    {
        bool isAcitve = false;
        for (int i = 0; i < totalParter; ++i)
        {
            isAcitve = i < (curParter-1);//减1是因为自己匹配到自己
            mView.MatchParterIcon[i].spriteName = isAcitve?ActiveParterIcon:InactiveParterIcon;
            mView.MatchParterIcon[i].MakePixelPerfect();
            // Width is set after MakePixelPerfect so the fixed size replaces the sprite's native
            // width.
            mView.MatchParterIcon[i].width = isAcitve ? 64 : 47;
        }
    }

    /// <summary>
    /// Shows the cancel button again while hiding the popup, so a later OpenMatchParterWnd starts
    /// with it visible.
    /// </summary>
    public void CloseMatchParterWnd()
    {
        mView.CancleMatchBtn.SetActive(true);
        mView.MatchParterTips.SetActive(false);
    }

    /// <summary>
    /// Each button label is a localized template filled with its ticket amount. The close button is
    /// bound to CloseLockTicketTips, which undoes these bindings.
    /// </summary>
    public void OpenLockTickerTips(int vip3SendTicket,int dailyTaskSendTicket,int chapterBotSendTicket, UIEventListener.VoidDelegate vipDelegate, UIEventListener.VoidDelegate dailyTaskDelegate, UIEventListener.VoidDelegate chapterBotDelegate)
    {
        mView.LT_VIPBtnContent.text = LTLocalization.Get(920420047,vip3SendTicket);
        mView.LT_DailyTaksBtnContent.text = LTLocalization.Get(920420049,dailyTaskSendTicket);
        mView.LT_SweepLevelBtnContent.text = LTLocalization.Get(920420051,chapterBotSendTicket);

        UIEventListener.Get(mView.LT_VIPBtn).onClick = vipDelegate;
        UIEventListener.Get(mView.LT_DailyTaskBtn).onClick = dailyTaskDelegate;
        UIEventListener.Get(mView.LT_SweepLevelBtn).onClick = chapterBotDelegate;

        UIEventListener.Get(mView.LT_CloseBtn).onClick = CloseLockTicketTips;
        mView.LockTicketTips.SetActive(true);
    }

    /// <summary>
    /// Clears all four callbacks before hiding, so none of them can fire again until
    /// OpenLockTickerTips binds new ones.
    /// </summary>
    public void CloseLockTicketTips(GameObject btn)
    {
        UIEventListener.Get(mView.LT_VIPBtn).onClick = null;
        UIEventListener.Get(mView.LT_DailyTaskBtn).onClick = null;
        UIEventListener.Get(mView.LT_SweepLevelBtn).onClick = null;

        UIEventListener.Get(mView.LT_CloseBtn).onClick = null;
        mView.LockTicketTips.SetActive(false);
    }

    private void _OnShowTicketIntroTips(GameObject btn, bool press)
    {
        mView.TicketIntroTips.SetActive(press);
    }

    /// <summary>
    /// Cancel is bound to CloseGiveUpTips, which unbinds both buttons again when it closes the
    /// popup.
    /// </summary>
    public void OpenGiveUpTips(int lewestRewards,UIEventListener.VoidDelegate giveUpDelegate)
    {
        mView.GUTips_ScoreCount.text = LTLocalization.Get(920420054, lewestRewards);
        UIEventListener.Get(mView.GUTips_ConfirmBtn).onClick = giveUpDelegate;
        UIEventListener.Get(mView.GUTips_CanclemBtn).onClick = CloseGiveUpTips;
        mView.GiveUpTips.SetActive(true);
    }

    public void CloseGiveUpTips(GameObject btn)
    {
        UIEventListener.Get(mView.GUTips_ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.GUTips_CanclemBtn).onClick = null;
        mView.GiveUpTips.SetActive(false);
    }

    /// <summary>
    /// The delay argument is ignored: HideAnim starts first, and the base close always receives
    /// 0.35.
    /// </summary>
    public override void ClosedUI(float delay = 1f)
    {
        HideAnim();
        base.ClosedUI(0.35f);
    }

    /// <summary>
    /// Polls the three mode tiles every frame before the base update. Because it reads mView, it
    /// relies on OpenUI having run.
    /// </summary>
    protected override void Update()
    {
        mView.SinglePlayerMode.UpdateState();
        mView.NormalMultiPlayerMode.UpdateState();
        mView.AdvancedMultiPlayerMode.UpdateState();
        base.Update();
    }

    /// <summary>
    /// Does nothing while mTopViewPanel is null.
    /// </summary>
    private void ResetTopViewInfo()
    {
        if (mTopViewPanel != null)
        {
            mTopViewPanel.depth = mTopViewDepth;
            mTopViewPanel.transform.localPosition = mTopViewPosition;
        }
    }

    /// <summary>
    /// 展示动画效果
    /// </summary>
    public void ShowAnim()
    {
		// The shared top bar is shown with its left-top info hidden. This runs even when no
		// UIAnimator is attached.
		GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
		GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        UIAnimator anim = base.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }

        anim.ShowAnim();
    }

    /// <summary>
    /// Hides the shared top bar first, then plays this view's hide animation only if a UIAnimator
    /// is present.
    /// </summary>
    public void HideAnim()
    {
        GUIBridge.Instance.TopController.MyVeiw.HideUI();

        UIAnimator anim = base.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }

        anim.HideAnim(true);
    }

    public void ActiveSelectModeWnd()
    {
        mView.SelectModeWnd.SetActive(true);
    }

    public void DeactiveSelectModeWnd()
    {
        mView.SelectModeWnd.SetActive(false);
    }

    public void ActiveSelectGameWnd()
    {
        mView.SelectGameWnd.SetActive(true);
    }

    public void DeactiveSelectGameWnd()
    {
        mView.SelectGameWnd.SetActive(false);
    }

    public void ActivePrepareGameWnd()
    {
        mView.PrepareGameWnd.SetActive(true);
    }

    public void DeactivePrepareGameWnd()
    {
        mView.PrepareGameWnd.SetActive(false);
    }

    public void DeactiveGiveUpPlayBtn()
    {
        mView.GiveUpPlayBtn.SetActive(false);
    }
	#endregion
	
	#region Public Interface

    public long LuckShopRefreshTime
    {
        get { return mLuckShopRefreshTime; }
    }

    public int[] SkillCoffpos
    {
        get { return mSkillCoffpos; }
    }

    public long ShopInfo
    {
        get { return mShopInfo; }
        set { mShopInfo = value; }
    }

    public int RefreshNum
    {
        get { return mRefreshNum; }
        set { mRefreshNum = value; }
    }

    /// <summary>
    /// These three return the view's own tile objects, so they are valid only after OpenUI.
    /// </summary>
    public UI_BranchActivity_GameMode SinglePlayerMode
    {
        get { return mView.SinglePlayerMode; }
    }

    public UI_BranchActivity_GameMode NormalMultiPlayerMode
    {
        get { return mView.NormalMultiPlayerMode; }
    }

    public UI_BranchActivity_GameMode AdvancedMultiPlayerMode
    {
        get { return mView.AdvancedMultiPlayerMode; }
    }

    /// <summary>
    /// activeSelf reports the window's own flag, so it can read true while an inactive parent keeps
    /// the window hidden.
    /// </summary>
    public bool SelectGameWndActiveState
    {
        get { return mView.SelectGameWnd.activeSelf; }
    }

    public bool PrepareGameWndActiveState
    {
        get { return mView.PrepareGameWnd.activeSelf; }
    }

    public string StartGameBtnName
    {
        get { return mView.StartGameBtn.name; }
        set { mView.StartGameBtn.name = value; }
    }
	#endregion
	
	#region Serialize
	/// <summary>
	/// Serialized slot for one loading entry. Mask.fillAmount runs from 1 at the start down to 0
	/// when done, so a progress of 0.25 leaves a mask of 0.75.
	/// </summary>
	[Serializable]
    public class LoadingActor
    {
        public UITexture Icon;
        public UILabel Name;
        public UISprite Mask;

        public void InitActor(string name)
        {
            Name.text = name;
            Mask.fillAmount = 1.0f;
        }

        public void UpdateLoadingProgress(float progress)
        {
            Mask.fillAmount = 1.0f - progress;
        }
    }
	#endregion

    /// <summary>
    /// The values double as array indices in OpenUI and SelectMode, so the caller's arrays must
    /// follow this order.
    /// </summary>
    public enum ChallengeGameMode
    {
        SinglePlayer = 0,
        NormalMultiPlayer = 1,
        AdvancedMultiPlayer = 2,
    }
}
