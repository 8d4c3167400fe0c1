/*
 * Drives an endless-tower screen with three tabs: a floor-challenge list, a season ranking and a
 * season heirloom list, plus a team-selection panel and a timed sign-up bar. OpenUI must run
 * first, because it caches the view components, binds the caller's delegates and fills the help
 * texts that every later call uses. The caller then pushes data in through Init, InitChallenge,
 * InitSeasonRanking and InitSeasonHeirloom; each of the last three marks its tab as loaded for
 * TagValued. Clicking a floor opens the team panel, which reads hero and heirloom state from
 * PlayerPrefsBridge. Update animates the sign-up bar that ShowLoading starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Attribute;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;

/// <summary>
/// Keeps view references, the caller's delegates and per-tab loaded flags between calls, so methods
/// depend on OpenUI having set mView and mSeasonView.
/// </summary>
public class UI_EndlessTower_Logic : BaseUIView
{
    /// <summary>
    /// 难易度区域图标集
    /// </summary>
    string[] mZoneSprite = { "xuexingzhanchang-icon", "jiurishenyuan-icon", "wuxianweidu-icon" };
    /// <summary>
    /// 难易度区域名字集
    /// </summary>
    int[] mZoneName = { 920050077, 920050078, 920050079 };

    /// <summary>
    /// Starts at the enum default, Challenge, and is changed only by OnClickTag.
    /// </summary>
    private TagType mCurrentTag;
    private UI_EndlessTower_View mView;
    private UI_EndlessTower_Season_View mSeasonView;
    private UI_EndlessTower_FightPanel mChoosePanel;

    /// <summary>
    /// One flag per TagType, indexed by the enum value: InitChallenge sets 0, InitSeasonRanking
    /// sets 1 and InitSeasonHeirloom sets 2.
    /// </summary>
    private bool[] mIsValued = new bool[3];
    /// <summary>
    /// Cached by InitChallenge and passed again to the team panel when a floor is clicked, so both
    /// views show the same rule data.
    /// </summary>
    private int[] mSpecialRuleData;
    private int[] chooseHeirlooms;

    /// <summary>
    /// Tower index of the current floor, stored by InitChallenge and reused by
    /// _OnEnterSelectHeroPanel to fetch the same activity.
    /// </summary>
    private int mCurTowerIdx = 0;
    /// <summary>
    /// Holds the three floor entries built on the first InitChallenge; while it is non-null, later
    /// InitChallenge calls skip the rebuild, and CloseUI nulls it so the next open builds it again.
    /// </summary>
    private List<GameObject> ChanllengeList;

    // 委托事件
    private UIEventListener.VoidDelegate mChooseheroDelegate;
    /// <summary>
    /// The stored delegates are bound only later, when the team panel is built, because those
    /// buttons and slots are created after OpenUI.
    /// </summary>
    private UIEventListener.VoidDelegate mChooseheirloomDelegate;
    private UIEventListener.VoidDelegate mClearLockDelegate;
    private UIEventListener.BoolDelegate mHeirloomTipsDelegate;

    #region  开始报名读条
    /// <summary>
    /// Set by ShowLoading and cleared by Update once the timer reaches mEndTime.
    /// </summary>
    bool mStartLoading = false;
    /// <summary>
    /// Duration of the sign-up bar in seconds, compared against mTimer, which adds Time.deltaTime
    /// each frame.
    /// </summary>
    int mEndTime;
    /// <summary>
    /// 时间进度条
    /// </summary>
    UIProgressBar mProgress;
    /// <summary>
    /// 时间计时器
    /// </summary>
    float mTimer = 0;
    #endregion

    /// <summary>
    /// 过关状态
    /// </summary>
    public enum LevelState
    {
        /// <summary> 过关了 </summary>
        Pass,

        /// <summary> 闯关中</summary>
        OnChallenge,

        /// <summary> 未开启 </summary>
        Lock,

        /// <summary> 没有上阵卡牌 </summary>
        NoHero,

        /// <summary> 领取次数不足 </summary>
        UnderProduction,

        /// <summary> 领取宝箱 </summary>
        CanGetProduction,
    }

    /// <summary>
    /// The enum values double as indexes into mView.Tags and mIsValued, so the tab objects must be
    /// in this order.
    /// </summary>
    public enum TagType
    {
        /// <summary> 挑战界面 </summary>
        Challenge,

        /// <summary> 无限渡界面 </summary>
        Ranking,

        /// <summary> 传承神器界面 </summary>
        Heirloom,
    }

    /// <summary>
    /// Binds the three tabs in TagType order to the fight, rank and buff delegates. The
    /// season-clear button reuses the quit delegate. The other delegates are only stored for the
    /// team panel.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate openFightDelegate, UIEventListener.VoidDelegate openRankDelegate,
                        UIEventListener.VoidDelegate openBuffDelegate, UIEventListener.VoidDelegate chooseheroDelegate, UIEventListener.VoidDelegate chooseheirloomDelegate,
                        UIEventListener.VoidDelegate enterFightDelegate, UIEventListener.VoidDelegate clearLock = null, UIEventListener.BoolDelegate heirloomTipsDelegate = null)
    {
        //开启基类
        base.OpenUI();

        //组件初始化
        mView = GetComponent<UI_EndlessTower_View>();
        // Without the view component nothing below can run, so the method leaves before any
        // binding.
        if (mView == null)
        {
            return;
        }

        mSeasonView = mView.EndlessTowerSeason;
        mChoosePanel = mView.Teampanel.GetComponent<UI_EndlessTower_FightPanel>();

        if (mView == null)
        {
            this.CloseUI();
            LogListener.LogError("GetComponent<UI_EndlessTower_View>()失败！");
            return;
        }

        //页签----------
        UIEventListener.Get(mView.Tags[0].gameObject).onClick = openFightDelegate;
        UIEventListener.Get(mView.Tags[1].gameObject).onClick = openRankDelegate;
        UIEventListener.Get(mView.Tags[2].gameObject).onClick = openBuffDelegate;

        UIEventListener.Get(mView.QuitBtnListener).onClick = quitDelegate;
        // Both the quit button and the season-clear overlay leave through the same quit delegate.
        UIEventListener.Get(mSeasonView.SeasonClear).onClick = quitDelegate;
        UIEventListener.Get(mView.EnterFightBtn).onClick = enterFightDelegate;
        mChooseheroDelegate = chooseheroDelegate;
        mChooseheirloomDelegate = chooseheirloomDelegate;
        mClearLockDelegate = clearLock;
        mHeirloomTipsDelegate = heirloomTipsDelegate;

        //对战报名按钮与进度条关闭
        mView.StartEndless.gameObject.SetActive(false);
        // The sign-up button and the start animation begin hidden; SignUp, Update or InitChallenge
        // turn them on later.
        mView.AnimPart.SetActive(false);

        //问号
        SetQuestion();
    }

    /// <summary>
    /// Relies on OpenUI having run, since both steps write into mView and mSeasonView.
    /// </summary>
    public void Init(string remainTime, int playerHeirloomNum, int zoneNum, int sction, int playerRanking, int chestIdx)
    {
        //无限渡、传承神器精通处更改赛季截止时间
        this.SetTagValue(remainTime, playerHeirloomNum);
        //赛季角色数据
        this.InitPlayerSeason(zoneNum, sction, playerRanking, chestIdx);
    }

    //页签界面须知文本,界面须知值调用
    void SetQuestion()
    {
        // Reads consecutive localization ids: five for the challenge help, five more plus one
        // separate id for the ranking help, and three for the heirloom help.
        List<String> challenegeInfo = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            string txt = LTLocalization.Get(920050085 + i);
            challenegeInfo.Add(txt);
        }

        List<String> challengeInfoList = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            string txt = LTLocalization.Get(920050090 + i);
            challengeInfoList.Add(txt);
        }
        string endInfo = LTLocalization.Get(920050098);
        challengeInfoList.Add(endInfo);

        List<String> heriloomInfoList = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            string txt = LTLocalization.Get(920050095 + i);
            heriloomInfoList.Add(txt);
        }

        // The challenge help is anchored at the top, while the two season helps are centred.
        mView.FightQuestion.SetValue(challenegeInfo, UI_QuestionStateElement.QuestionLocation.Top);
        mSeasonView.RankingQuestion.SetValue(challengeInfoList, UI_QuestionStateElement.QuestionLocation.Center);
        mSeasonView.HeriloomQuestion.SetValue(heriloomInfoList, UI_QuestionStateElement.QuestionLocation.Center);

        mView.FightQuestion.SetDelegate();
        mSeasonView.HeriloomQuestion.SetDelegate();
        mSeasonView.RankingQuestion.SetDelegate();
    }

    /// <summary>
    /// Clears the click handlers bound during use, including every heirloom slot. Nulling
    /// ChanllengeList makes the next InitChallenge rebuild the floor entries.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(mView.QuitBtnListener).onClick = null;

        ChanllengeList = null;

        UIEventListener.Get(mView.EnterFightBtn).onClick = null;

        UIEventListener.Get(mChoosePanel.ChangePlayerBtn).onClick = null;
        UIEventListener.Get(mChoosePanel.ChangeHeirloomBtn).onClick = null;
        UIEventListener.Get(mView.GoToBtn).onClick = null;

        for (int i = 0; i < mChoosePanel.heirloomParent.transform.childCount; i++)
        {
            UIEventListener.Get(mChoosePanel.heirloomParent.transform.GetChild(i).gameObject).onClick = null;
        }

        base.ClosedUI(0.0f);
    }

    /// <summary>
    /// 玩家报名
    /// </summary>
    public void SignUp(bool hasReward, UIEventListener.VoidDelegate signUpDelegat)
    {
        // Resets the sign-up area to its first state: the no-award marker is shown, the award
        // marker and bar are hidden, and only the go-to button is available to sign up.
        mView.NoAward.gameObject.SetActive(true);
        mView.HaveAward.gameObject.SetActive(false);
        mView.Loading.gameObject.SetActive(false);
        mView.StartEndless.gameObject.SetActive(true);
        mView.GoToBtn.gameObject.SetActive(true);
        mView.AnimPart.SetActive(false);
        UIEventListener.Get(mView.GoToBtn).onClick = signUpDelegat;
    }
    /// <summary>
    /// 进度条
    /// </summary>
    /// <param name="second"></param>
    public void ShowLoading(int second)
    {
        // Swaps the go-to button for the progress bar and arms Update, which fills the bar over
        // the given number of seconds.
        mEndTime = second;
        mView.Loading.gameObject.SetActive(true);
        mView.GoToBtn.gameObject.SetActive(false);

        mProgress = mView.Loading.GetComponent<UIProgressBar>();

        mProgress.value = 0;

        mStartLoading = true;
    }

    protected override void Update()
    {
        if (mStartLoading && mProgress != null)
        {
            // Fills the bar with the elapsed share rounded to two decimals. For example, mTimer
            // 1.237 with mEndTime 5 gives 0.2474, shown as 0.25. With mEndTime 0 the else branch
            // runs on the first frame.
            if (mEndTime > mTimer)
            {
                mTimer += Time.deltaTime;
                mProgress.value = (float)Math.Round(mTimer / mEndTime, 2);
            }
            else
            {
                // When time is up, the sign-up area is replaced by the start animation, the same
                // state InitChallenge shows for an already signed-up player.
                mStartLoading = false;
                mView.StartEndless.gameObject.SetActive(false);
                mView.AnimPart.SetActive(true);
            }
        }
    }

    #region 杂七杂八
    /// <summary>
    /// 更改赛季信息
    /// </summary>
    private void SetTagValue(string remainTime, int playerHeirloomNum)
    {
        // Writes the remaining-time text into every ranking label. It writes the heirloom count
        // only where a heirloom label with the same index exists, so the heirloom array may be
        // shorter.
        for (int i = 0; i < mView.RankingState.Length; i++)
        {
            mView.RankingState[i].text = LTLocalization.Get(920050064, remainTime);
            if (mView.HeirloomState.Length > i)
            {
                mView.HeirloomState[i].text = LTLocalization.Get(920050065, playerHeirloomNum);
            }
        }
    }

    /// <summary>
    /// 切换页签
    /// </summary>
    public void OnClickTag(TagType tag)
    {
        // Repeated clicks on the open tab do nothing. Because mCurrentTag starts as Challenge, a
        // call with Challenge before any other tag also returns here.
        if (mCurrentTag == tag)
        {
            return;
        }

        mCurrentTag = tag;

        for (int i = 0; i < mView.Tags.Length; i++)
        {
            // Only the tab whose index equals the enum value is drawn as selected.
            if ((int)tag == i)
            {
                mView.Tags[i].SetSelectedState();
            }
            else
            {
                mView.Tags[i].SetUnselectedState();
            }
        }
        switch (mCurrentTag)
        {
            case TagType.Challenge:
                {
                    mView.ChallengePanel.gameObject.SetActive(true);
                    mView.ChallengeScorollBar.gameObject.SetActive(true);
                    // Every branch hides the team panel, so switching tabs always leaves the
                    // floor-selection state.
                    mView.Teampanel.gameObject.SetActive(false);
                    mSeasonView.gameObject.SetActive(false);
                }
                break;
            case TagType.Ranking:
                {
                    mView.ChallengePanel.gameObject.SetActive(false);
                    mView.ChallengeScorollBar.gameObject.SetActive(false);
                    mView.Teampanel.gameObject.SetActive(false);
                    mSeasonView.gameObject.SetActive(true);
                    mSeasonView.SeasonRanking.SetActive(true);
                    mSeasonView.SeasonHeirloom.SetActive(false);
                }
                break;
            case TagType.Heirloom:
                {
                    mView.ChallengePanel.gameObject.SetActive(false);
                    mView.ChallengeScorollBar.gameObject.SetActive(false);
                    mView.Teampanel.gameObject.SetActive(false);
                    mSeasonView.gameObject.SetActive(true);
                    mSeasonView.SeasonRanking.SetActive(false);
                    mSeasonView.SeasonHeirloom.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Updates the floor counters each time, but builds the three floor entries only while
    /// ChanllengeList is null. With isSignUp set, the start animation replaces the sign-up button
    /// at once.
    /// </summary>
    public void InitChallenge(int idx, int maxLevel, int[,] monsterinfo, bool isSignUp = false)
    {
        if (isSignUp)
        {
            mView.AnimPart.SetActive(true);
            mView.StartEndless.gameObject.SetActive(false);
        }
        
        mCurTowerIdx = idx;

        // The challenge tab is marked loaded before the data is read, and the team panel is closed
        // so the floor list is visible.
        mIsValued[0] = true;
        this.SetFightPanelState(false);
        EndlessTowerActivity firstChallenge;

        firstChallenge = (EndlessTowerActivity)MultiActivityFetcher.GetMultiActivityCopy(idx);
        mSpecialRuleData = PlayerPrefsBridge.Instance.EndlessTowerSpecialHaloList;

        for (int i = 0; i < mView.ChallengeState.Length; i++)
        {
            // Shows "current/max" with both numbers passed through the same localization id.
            mView.ChallengeState[i].text = LTLocalization.Get(920050063, firstChallenge.Level) + "/" + LTLocalization.Get(920050063, maxLevel);
        }
        if (mSeasonView != null)
        {
            mSeasonView.BossFloor.text = LTLocalization.Get(920050063, firstChallenge.Level);
        }

        if (ChanllengeList == null)
        {
            ChanllengeList = new List<GameObject>();

            // The entries cover the floor before, the current floor and the floor after: with idx
            // 10 they are towers 9, 10 and 11.
            idx = idx - 1;

            for (int i = 0; i < 3; i++)
            {
                //获取对应图层tower
                firstChallenge = (EndlessTowerActivity)MultiActivityFetcher.GetMultiActivityCopy(idx + i);
                // A floor with no activity data, such as a missing previous floor, gets no entry.
                if (firstChallenge != null)
                {
                    GameObject obj;
                    // The first entry reuses the template in place, and the others are clones
                    // parented under the same grid.
                    if (i == 0)
                    {
                        obj = mView.FightTemple.gameObject;
                    }
                    else
                    {
                        //模板不够重新创造
                        obj = GameObject.Instantiate(mView.FightTemple.gameObject);
                        obj.transform.SetParent(mView.FightTempleParent.transform);
                        obj.transform.localScale = Vector3.one;
                    }
                    obj.SetActive(true);
                    ChanllengeList.Add(obj);

                    UI_EndlessTower_FightPanel script = obj.GetComponent<UI_EndlessTower_FightPanel>();

                    // With monster rows present, entry i gets LevelState i, so previous, current
                    // and next show Pass, OnChallenge and Lock. With zero rows, every entry gets
                    // Pass.
                    int levelInthree = monsterinfo.GetLength(0) == 0 ? 0 : i;
                    script.SetValue((LevelState)levelInthree, firstChallenge, monsterinfo, mSpecialRuleData);
                    if (script.Btn != null)
                    {
                        UIEventListener.Get(script.Btn).onClick = _OnEnterSelectHeroPanel;
                    }
                }
            }
            // Re-lays out the grid after the clones are added.
            mView.FightTempleParent.Reposition();
        }
    }

    //赛季第一次显示
    void InitPlayerSeason(int zoneNum, int sction, int playerRanking, int chestIdx)
    {
        //难易度
        if (zoneNum < 0 || zoneNum >= mZoneSprite.Length)
        {
            LogListener.LogError("zoneNum超出mZoneSprite长度 zoneNum = " + zoneNum);
            zoneNum = 0;
        }
        mSeasonView.zoneIcon.spriteName = mZoneSprite[zoneNum];
        //赛季
        mSeasonView.zoneName.text = LTLocalization.Get(mZoneName[zoneNum], sction);
        //玩家排名
        mSeasonView.playerRanking.text = playerRanking + string.Empty;
        //赛季奖励
        Chest chestInfo = (Chest)Goods.GoodsFetcher.GetGoodsCopy(chestIdx);
        if (chestInfo != null)
        {
            List<UI_Goods_Element> goodsElement;
            // Creates one goods element per reward entry up front. Entries whose goods lookup
            // fails are left as created and unfilled.
            goodsElement = GUIBridge.Instance.CreateGoodsElementList(mSeasonView.AwardParent.transform, chestInfo.AppearanceIdx.Length, 1f);
            for (int i = 0; i < chestInfo.AppearanceIdx.Length; i++)
            {
                Goods goodInfo = Goods.GoodsFetcher.GetGoodsCopy(chestInfo.AppearanceIdx[i]);
                if (goodInfo != null)
                {
                    this.ChangeSeasonStyle(goodsElement[i]);
                    // AppearanceAmount is read in parallel with AppearanceIdx, so the amount for
                    // reward i must sit at index i.
                    goodInfo.Count = chestInfo.AppearanceAmount[i];
                    goodsElement[i].SetValue(goodInfo, false);

                    goodsElement[i].CountLabel.transform.localScale = Vector3.one * 1.5f;
                }
            }
        }
    }

    /// <summary>
    /// Child 0 of the ranking grid acts as the template. On the first call it is loaded and hidden,
    /// and row 0 then reuses and shows it; later rows are cloned from it.
    /// </summary>
    public void InitSeasonRanking(List<EndlessTowerUIController.RankPlayer> playelist)
    {
        mIsValued[1] = true;
        //获得排行模板。若物品数量不足，则需要模板生成物品
        GameObject templateObj = null;
        //如果Template数量大于0则为该界面第二次或之后打开，不能再生成新的模板
        if (mSeasonView.RankingParent.transform.childCount <= 0)
        {
            templateObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RankingTemp, mSeasonView.RankingParent.transform);
            if (templateObj == null)
            {
                return;
            }
            templateObj.SetActive(false);
        }
        else
        {
            templateObj = mSeasonView.RankingParent.transform.GetChild(0).gameObject;
        }

        for (int i = 0; i < playelist.Count; i++)
        {
            UI_RankingTemp rankingTemplate;
            //判断是否用已有模板
            if (mSeasonView.RankingParent.transform.childCount > i)
            {
                rankingTemplate = mSeasonView.RankingParent.transform.GetChild(i).GetComponent<UI_RankingTemp>();
            }
            else
            {
                GameObject obj = GameObject.Instantiate(templateObj);
                obj.transform.SetParent(mSeasonView.RankingParent.transform);
                obj.transform.localPosition = Vector3.one;
                obj.transform.localScale = Vector3.one;
                rankingTemplate = obj.GetComponent<UI_RankingTemp>();
            }
            // A null player keeps whatever the row showed before, but the row is still renamed and
            // shown.
            if (playelist[i] != null)
            {
                // Rank is the list position plus one, so the list must already be in ranking
                // order.
                rankingTemplate.SetValue(true, i + 1, playelist[i].Name, playelist[i].Floor, playelist[i].ChestIdx, string.Empty);
            }
            rankingTemplate.name = string.Empty + i;
            rankingTemplate.gameObject.SetActive(true);
        }
        UIGrid mGrid = mSeasonView.RankingParent.GetComponent<UIGrid>();
        if (mGrid != null)
        {
            mGrid.enabled = true;
        }
    }

    /// <summary>
    /// Hides every existing entry first, so only the entries written by this call stay visible.
    /// </summary>
    public void InitSeasonHeirloom(int[] endlessHeirloom)
    {
        mIsValued[2] = true;
        for (int i = 0; i < mSeasonView.HeirloomParent.transform.childCount; i++)
        {
            mSeasonView.HeirloomParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        mSeasonView.HeirloomTemp.gameObject.SetActive(false);

        if (mSeasonView.NoHeirloom != null)
        {
            // The no-heirloom marker shows exactly when the list is null or empty, and in that
            // case nothing else is built.
            mSeasonView.NoHeirloom.SetActive(endlessHeirloom == null || endlessHeirloom.Length <= 0);
        }

        if (endlessHeirloom == null ||
            endlessHeirloom.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < endlessHeirloom.Length; i++)
        {
            UI_EndlessTower_Heirloom_View t_View;
            //判断是否用已有模板
            if (i >= mSeasonView.HeirloomParent.transform.childCount)
            {
                t_View = GameObject.Instantiate(mSeasonView.HeirloomTemp);
                t_View.transform.SetParent(mSeasonView.HeirloomParent.transform);
                t_View.transform.localPosition = Vector3.one;
                t_View.transform.localScale = Vector3.one;
            }
            else
            {
                t_View = mSeasonView.HeirloomParent.transform.GetChild(i).GetComponent<UI_EndlessTower_Heirloom_View>();
            }
            t_View.SetValue(endlessHeirloom[i]);

            t_View.gameObject.SetActive(true);
        }
        UIGrid mGrid = mSeasonView.HeirloomParent.GetComponent<UIGrid>();
        if (mGrid != null)
        {
            mGrid.enabled = true;
        }
    }
    /// <summary>
    /// 单击每一关开始选择阵容
    /// </summary>
    /// <param name="btn"></param>
    private void _OnEnterSelectHeroPanel(GameObject btn)
    {
        SetFightPanelState(true);

        //阵容装备信息
        int[] heirloomIds = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        bool[] heirloomStates = PlayerPrefsBridge.Instance.HeirloomPosLockState;

        EndlessTowerActivity firstChallenge;
        firstChallenge = (EndlessTowerActivity)MultiActivityFetcher.GetMultiActivityCopy(mCurTowerIdx);
        mChoosePanel.SetValue(LevelState.OnChallenge, firstChallenge, PlayerPrefsBridge.Instance.EndlessTowerMonster, mSpecialRuleData);
        // The change-hero and change-heirloom buttons exist only in the team panel, so the
        // delegates stored by OpenUI are bound here.
        UIEventListener.Get(mChoosePanel.ChangePlayerBtn).onClick = mChooseheroDelegate;
        UIEventListener.Get(mChoosePanel.ChangeHeirloomBtn).onClick = mChooseheirloomDelegate;

        this.InitPlayerHeros();
        this.InitHeirloom(mClearLockDelegate, mHeirloomTipsDelegate);
    }

    /// <summary>
    /// Switches between the floor list and the team panel; exactly one of the two is visible after
    /// each call.
    /// </summary>
    void SetFightPanelState(bool isEnter)
    {
        mView.ChallengePanel.gameObject.SetActive(!isEnter);
        mView.ChallengeScorollBar.gameObject.SetActive(!isEnter);
        mView.Teampanel.gameObject.SetActive(isEnter);

        if (!isEnter)
        {
            // The scroll bar is reset to a fixed position each time the floor list is shown again.
            this.mView.ChallengeScorollBar.value = 0.9f;
        }
    }
    /// <summary>
    /// 单击每一关状态按钮，显示该状态图示
    /// </summary>
    /// <param name="btn"></param>
    private void _OnClickState(GameObject btn)
    {
    }

    /// <summary>
    /// 玩家自己是否能滑动列表
    /// </summary>
    void CannotSlip(UIScrollView mScrollView, UIGrid mGrid)
    {
        if (mScrollView == null)
        {
            return;
        }
        UIPanel tmp_selfPanel = mScrollView.GetComponent<UIPanel>();
        if (tmp_selfPanel == null)
        {
            return;
        }
        //物品列表显示区域的高度，列表的剪切区域
        float PanelHight = tmp_selfPanel.baseClipRegion.w;
        //物品列表中一件物品的高度
        float IconHight = mGrid.cellHeight;
        //如果物品列表里的物品总高度小于列表区域高度，玩家就不能滑动物品列表
        if (mGrid.transform.childCount * IconHight < PanelHight)
        {
            mScrollView.enabled = false;
        }
        else
        {
            mScrollView.enabled = true;
        }
    }
    //改变赛季奖励载体
    private void ChangeSeasonStyle(UI_Goods_Element goods)
    {
        // Restyles a season reward label: the name is white with an effect colour, maxLineCount 0
        // lifts the line limit, and it sits 70 units lower with a 40-unit height.
        goods.SetNameInfo(Color.white, goods.Name.transform.localPosition);
        goods.SetNameEffect(new Color(0.4392157f, 0.24705882f, 0.1254902f));
        goods.Name.maxLineCount = 0;
        goods.Name.height = 40;
        goods.Name.transform.localPosition = Vector3.down * 70;
    }

    /// <summary>
    /// Lets back navigation step out of the team panel first: with the team panel open, the call
    /// returns to the floor list and reports false, so only a second call allows closing.
    /// </summary>
    public bool CanCloseUI()
    {
        if (mView.Teampanel.gameObject.activeSelf)
        {
            SetFightPanelState(false);
            return false;
        }
        return true;
    }

    public void StartSeasonClear(bool isShowSeasonClear)
    {
        mSeasonView.SeasonClear.SetActive(isShowSeasonClear);
    }

    /// <summary>
    /// 刷新选择阵容面板 玩家英雄
    /// </summary>
    public void InitPlayerHeros()
    {
        // Fills at most BattleData.MAX_QUEUE_NUMBER hero slots from the queue, reusing children by
        // index and creating a slot when none exists or the child has no hero component.
        int[] heroIds = PlayerPrefsBridge.Instance.EndlessTowerQueue;
        if (heroIds != null)
        {
            int playerFight = 0;
            Hero heroProperty = null;
            UI_Hero_Element_Logic heroObject = null;
            int maxHeroNum = Mathf.Min(heroIds.Length,BattleData.MAX_QUEUE_NUMBER);
            for (int i = 0; i < maxHeroNum; i++)
            {
                if (mChoosePanel.playerParent.transform.childCount>i)
                {
                    heroObject = mChoosePanel.playerParent.transform.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
                    if (heroObject==null)
                    {
                        heroObject = GUIBridge.Instance.CreateHeroElement(mChoosePanel.playerParent.transform);
                    }
                }
                else
                {
                    heroObject = GUIBridge.Instance.CreateHeroElement(mChoosePanel.playerParent.transform);
                }
                heroObject.name = i+string.Empty;
                if (heroObject==null)
                {
                    continue;
                }
                
                int remainHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(heroIds[i]);
                heroObject.SetChooseDelegate(mChooseheroDelegate);
                // A hero with no HP left is shown as an empty slot and adds nothing to the team's
                // fighting points.
                if (remainHp <=0)
                {
                    //无血量
                    heroObject.SetValue(null,false,false, mChooseheroDelegate);
                    heroObject.SetHeroHP(false,0,0,false,null);
                }
                else
                {
                    heroProperty = PlayerPrefsBridge.Instance.GetHeroById(heroIds[i]);
                    if (heroProperty==null)
                    {
                        // A queued id with no matching hero is logged and shown as an empty slot.
                        LogListener.LogError("英雄ID错误,ID=" + heroIds[i]);
                        heroObject.SetValue(null, false, false, mChooseheroDelegate);
                        heroObject.SetHeroHP(false, 0, 0, false, null);
                    }
                    else
                    {
                        heroObject.SetValue(heroProperty, false, false, mChooseheroDelegate);
                        // Properties are recalculated before FightingPoint is read, so the total
                        // uses current values. For example, heroes with 100, 0 and 50 HP and 1000,
                        // 900 and 800 points give a total of 1800.
                        GameUtils.CalculatedProperties(heroProperty, null);
                        playerFight += heroProperty.FightingPoint;
                        heroObject.SetHeroHP(true, remainHp, 0, false, null);
                    }
                }
            }
            mChoosePanel.playerFight.text = string.Empty + playerFight;  
            mChoosePanel.playerParent.enabled = true;
        }
    }

    public void InitHeirloom(UIEventListener.VoidDelegate mClearLock,
                            UIEventListener.BoolDelegate mHeirloomTips)
    {
        //加载神器插槽
        bool[] tmp_HeirloomState = PlayerPrefsBridge.Instance.HeirloomPosLockState;
        // Makes sure MAX_QUEUE_NUMBER slots exist, creating any that are missing, and binds input
        // only for indexes covered by the state array.
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            UI_heirloomFightElement_Logic tmp_HeirloomStateView;
            //判断是否用已有模板
            if (mChoosePanel.heirloomParent.transform.childCount > i)
            {
                tmp_HeirloomStateView = mChoosePanel.heirloomParent.transform.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
            }
            else
            {
                tmp_HeirloomStateView = GUIBridge.Instance.CreateHeirloomFightElement(mChoosePanel.heirloomParent.transform);
                tmp_HeirloomStateView.name = i + string.Empty;
            }
            if (i < tmp_HeirloomState.Length)
            {
                // Slots whose state is true react to a click with the clear delegate, and the
                // others react to a press with the tips delegate.
                if (tmp_HeirloomState[i])
                {
                    UIEventListener.Get(tmp_HeirloomStateView.gameObject).onClick = mClearLock;
                }
                else
                {
                    UIEventListener.Get(tmp_HeirloomStateView.gameObject).onPress = mHeirloomTips;
                }
            }
        }
        // Slot contents are filled after the slots exist, and then the grid is laid out again.
        this.RefeshHeirloomPos();
        mChoosePanel.heirloomParent.Reposition();
    }

    /// <summary>
    /// Can be called on its own to refresh slot contents without recreating the slots or rebinding
    /// their click and press handlers.
    /// </summary>
    public void RefeshHeirloomPos()
    {
        //加载神器信息
        int[] tmp_HeirloomIds = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        bool[] tmp_HeirloomState = PlayerPrefsBridge.Instance.HeirloomPosLockState;

        Transform tmp_ActiveHeirloomList = mChoosePanel.heirloomParent.transform;

        for (int i = 0; i < tmp_ActiveHeirloomList.childCount; i++)
        {
            UI_heirloomFightElement_Logic tmp_HeirloomStateView = tmp_ActiveHeirloomList.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
            if (tmp_HeirloomStateView != null)
            {
                //更新插槽事件&状态
                tmp_HeirloomStateView.SetChooseHeirloom(mChooseheirloomDelegate, mChooseheirloomDelegate);
                if (i < tmp_HeirloomState.Length)
                {
                    // Slots within the id array show their heirloom. Slots past it get id 0 and a
                    // false flag, and slots past the state array are left as they were.
                    if (i < tmp_HeirloomIds.Length)
                    {
                        tmp_HeirloomStateView.SetHeirloomValue(tmp_HeirloomState[i], tmp_HeirloomIds[i],
                                                               true, false, false);
                    }
                    else
                    {
                        tmp_HeirloomStateView.SetHeirloomValue(tmp_HeirloomState[i], 0, false, false, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports whether the matching Init method has loaded that tab's data. An enum value outside
    /// mIsValued is logged and treated as not loaded.
    /// </summary>
    public bool TagValued(TagType tag)
    {
        if ((int)tag < 0 || (int)tag >= mIsValued.Length)
        {
            LogListener.LogError("tag长度与mIsValued长度不匹配！检查代码!");
            return false;
        }
        return mIsValued[(int)tag];
    }
    /// <summary>
    /// Read from the team panel that _OnEnterSelectHeroPanel fills, so it is meaningful only after
    /// a floor has been clicked.
    /// </summary>
    public int EnemyFightPoint
    {
        get
        {
            return mChoosePanel.EnemyFightPoint;
        }
    }
    #endregion
}
