/*
 * Drives the guild-joining screen: it binds the view's buttons to delegates from the caller, fills
 * four guild lists (applied, recommended, ranking, search results) into their grid containers, and
 * keeps each row's apply/cancel button in step with the applied list. Each Refresh method first
 * records the guild shown in each existing row in a shared list, then calls CreateUnions.
 * CreateUnions reuses or clones row objects, skips rows whose guild is unchanged, and hides
 * leftover rows. Buttons in recommended, ranking and search rows are chosen by checking
 * mAppliedGuilds, so the applied list must be refreshed before the others for those buttons to be
 * right. Update counts down a cooldown tip and closes it after a few seconds.
 */
using System;
using System.Collections;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;

public class UI_GuildJoin_Logic : BaseUIView
{
    private UI_GuildJoin_View mView;
    /// <summary>
    /// Hidden template row, loaded once by CreateGuildObj and cloned for every new row.
    /// </summary>
    private UnityEngine.GameObject mGuildElement;
    /// <summary>
    /// Apply and cancel handlers handed to every row that CreateUnions creates or refills.
    /// </summary>
    private UIEventListener.VoidDelegate mApplydDelegate;
    private UIEventListener.VoidDelegate mCancleApplyDelegate;
    /// <summary>
    /// Pixels the recommended panel moves down and shrinks by while the applied list is visible;
    /// see SetRecomendState.
    /// </summary>
    private int changeNum = 158;
    /// <summary>
    /// Last applied list received; isAddApplyList checks rows in the other lists against it by Idx
    /// to choose between the apply and cancel buttons.
    /// </summary>
    private ArrayList<Guild> mAppliedGuilds;
    private ArrayList<Guild> mRecommendGuilds;
    private ArrayList<Guild> mRankGuilds;
    private ArrayList<Guild> mSearchGuilds;
    /// <summary>
    /// Guilds shown in a container's rows before a refresh, in child order; CreateUnions skips
    /// index i when the new guild at i is == to the entry stored here. All four lists share it, and
    /// each refresh that finds existing rows overwrites it.
    /// </summary>
    private ArrayList<Guild> mDifferentList = new ArrayList<Guild>();
    /// <summary>
    /// Seconds the cannot-apply tip stays open before Update closes it.
    /// </summary>
    private float tipsCloseTime = 3f;
    /// <summary>
    /// Cooldown end time passed to ShowCanotTips; Update formats it against the server time every
    /// frame.
    /// </summary>
    private long waitTime;
    /// <summary>
    /// Seconds the tip has been open; ShowCanotTips resets it to zero.
    /// </summary>
    private float timer;
    /// <summary>
    /// True while the cannot-apply tip is open; it gates the countdown in Update.
    /// </summary>
    private bool isChangeTime;
    private UnityEngine.Transform RemoveParent;

    /// <summary>
    /// Layout of the recommended panel while the applied list is hidden; SetRecomendState shifts
    /// these by changeNum while that list is shown.
    /// </summary>
    Vector3 RecommendStartPos = new Vector3(0f, -74f, 0f);

    int RecommendHeight = 446;
    int ListHeight = -385;

    public Transform ApplyGuildParent
    {
        get
        {
            return mView.ApplyUnionParent.transform;
        }
    }

    public Transform RecommendGuildParent
    {
        get
        {
            return mView.RecommendUnionParent.transform;
        }
    }

    /// <summary>
    /// True only after RefreshRankList has stored a non-null, non-empty ranking list.
    /// </summary>
    public bool IsRanked {
        get 
        {
            return mRankGuilds != null && mRankGuilds.Count > 0;
        }
    }

    protected override void Update()
    {
        base.Update();

        // The label is rewritten every frame so the countdown ticks. The tip closes once timer
        // reaches tipsCloseTime (3 s), whether or not the cooldown has ended.
        if (isChangeTime)
        {
            mView.WaitTime.text = GUIBridge.ConvertToTimeString(waitTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
            if (timer < tipsCloseTime)
                timer += Time.deltaTime;
            else
                CloseTips(null);
        }
    }


    /// <summary>
    /// 打开加入公会界面
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate createGuildDelegate, UIEventListener.VoidDelegate searchGuildDelegate, 
        UIEventListener.VoidDelegate guildRankDelegate, UIEventListener.VoidDelegate applyDelegate, UIEventListener.VoidDelegate cancleApplyDelegate)
    {
        base.OpenUI();
        mView = base.GetComponent<UI_GuildJoin_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildCreate_View>()失败");
            return;
        }
        // The apply and cancel delegates are stored rather than bound here, because rows are built
        // later and receive them in CreateUnions.
        mApplydDelegate = applyDelegate;
        mCancleApplyDelegate = cancleApplyDelegate;
        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.CreateUnionBtn).onClick = createGuildDelegate;
        UIEventListener.Get(mView.SearchBtn).onClick = searchGuildDelegate;
        // Tapping the background dismisses the cannot-apply tip.
        UIEventListener.Get(mView.BgBtn).onClick = CloseTips;
        UIEventListener.Get(mView.SearchQuitBtn).onClick = CloseSearch;
        UIEventListener.Get(mView.TagBtn[0].gameObject).onClick = ChooseTag;
        // Tab 1's click goes straight to the caller's rank delegate instead of ChooseTag, so
        // switching to the ranking panel is left to that delegate.
        UIEventListener.Get(mView.TagBtn[1].gameObject).onClick = guildRankDelegate;

        // Creating a guild needs the headquarters at CreateGuildLevel or higher. With a required
        // level of 5 and headquarters at 3, the button is deactivated and the requirement shows in
        // red as Lv.5. At level 5 or above the button is active and the localized level text shows
        // in cyan.
        int level = PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.BUILDING_HEADQUARTERS).Level;
        int createLv = GameSetting.Instance.CreateGuildLevel;
        string lv = LTLocalization.Get(920430013, createLv);
        if (level >= createLv)
        {
            GUIBridge.ActiveBtn(mView.CreateUnionBtn, false, Color.white);
            mView.TreeLevel.text = LTLocalization.Get(920370051, "[39FDFF]" + lv + "[-]");
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.CreateUnionBtn, false, Color.white);
            mView.TreeLevel.text = LTLocalization.Get(920370051, "[FF5353]Lv."+ createLv + "[-]");
        }

        // Start on tab 0, which shows the search/recommended panel and hides the ranking panel.
        ChooseTag(mView.TagBtn[0].gameObject);
    }

    /// <summary>
    /// 刷新推荐公会
    /// </summary>
    public void RefreshRecommendList(ArrayList<Guild> recommendGuilds)
    {
        // Record which guild each existing row shows, in child order, so CreateUnions can leave
        // alone rows that already display the same guild.
        if (mView.RecommendUnionParent.transform.childCount > 0)
        {
            mDifferentList.Clear();
            UI_Guild_Element_Logic ele = null;
            Guild guild = null;
            for (int i = 0; i < mView.RecommendUnionParent.transform.childCount; i++)
            {
                ele = mView.RecommendUnionParent.transform.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
                guild = ele.GuildInfo;
                if (guild != null)
                {
                    mDifferentList.Add(guild);
                }
            }
        }

        mRecommendGuilds = recommendGuilds;
        // A null or empty list leaves the existing rows as they are; nothing is hidden.
        if (mRecommendGuilds != null && mRecommendGuilds.Count > 0)
        {
            CreateUnions(mRecommendGuilds, mView.RecommendUnionParent.transform, mView.ApplyUnionForeground, false, false, false);
        }
    }

    /// <summary>
    /// 刷新申请列表
    /// </summary>
    public void RefreshApplyList(ArrayList<Guild> appliedGuilds)
    {
        if (mView.ApplyUnionParent.transform.childCount > 0)
        {
            mDifferentList.Clear();
            UI_Guild_Element_Logic ele = null;
            Guild guild = null;
            for (int i = 0; i < mView.ApplyUnionParent.transform.childCount; i++)
            {
                ele = mView.ApplyUnionParent.transform.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
                guild = ele.GuildInfo;
                if (guild != null)
                {
                    mDifferentList.Add(guild);
                }
            }
        }

        mAppliedGuilds = appliedGuilds;
        // Showing the applied section pushes the recommended panel down. With no applications the
        // section is hidden and the recommended panel returns to full height. Passing isApply as
        // true makes every row here show the cancel button.
        if (mAppliedGuilds != null && mAppliedGuilds.Count > 0)
        {
            SetApplyGuildState(true);
            CreateUnions(appliedGuilds, mView.ApplyUnionParent.transform, mView.ApplyUnionForeground, true, false, false);
        }
        else
        {
            SetApplyGuildState(false);        
        }
    }

    /// <summary>
    /// 刷新排行榜列表
    /// </summary>
    public void RefreshRankList(ArrayList<Guild> rankGuilds)
    {
        if (mView.RankGridParent.transform.childCount > 0)
        {
            mDifferentList.Clear();
            UI_Guild_Element_Logic ele = null;
            Guild guild = null;
            for (int i = 0; i < mView.RankGridParent.transform.childCount; i++)
            {
                ele = mView.RankGridParent.transform.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
                guild = ele.GuildInfo;
                if (guild != null)
                {
                    mDifferentList.Add(guild);
                }
            }
        }

        mRankGuilds = rankGuilds;
        // An empty or null ranking hides the whole grid instead of clearing its rows.
        if (mRankGuilds != null && mRankGuilds.Count > 0)
        {
            mView.RankGridParent.gameObject.SetActive(true);
            CreateUnions(rankGuilds, mView.RankGridParent.transform, mView.RankScrollBar, false, true, false);
        }
        else
        {
            mView.RankGridParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新搜索界面的列表
    /// </summary>
    public void RefreshSearchList(ArrayList<Guild> searchGuilds)
    {
        if (mView.SearchGrid.transform.childCount > 0)
        {
            mDifferentList.Clear();
            UI_Guild_Element_Logic ele = null;
            Guild guild = null;
            for (int i = 0; i < mView.SearchGrid.transform.childCount; i++)
            {
                ele = mView.SearchGrid.transform.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
                guild = ele.GuildInfo;
                if (guild != null)
                {
                    mDifferentList.Add(guild);
                }
            }
        }

        mSearchGuilds = searchGuilds;
        // The title shows the result count even when it is zero; a null list changes nothing,
        // title included.
        if (mSearchGuilds != null)
        {
            mView.SearchTitle.text = LTLocalization.Get(920370013, mSearchGuilds.Count);
            if (mSearchGuilds.Count > 0)
            {
                mView.SearchGrid.gameObject.SetActive(true);
                CreateUnions(mSearchGuilds, mView.SearchGrid.transform, mView.SearchScrollBar, false, false, true);
            }
            else
            {
                mView.SearchGrid.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 申请联盟
    /// </summary>
    public void ApplyGuild(int guildIdx)
    {
        // The same guild can appear in several lists, so the matching row in each container
        // switches to the cancel button. The applied list itself is not rebuilt here.
        RefeshBtnState(mView.SearchGrid.transform, guildIdx, true);
        RefeshBtnState(mView.RecommendUnionParent.transform, guildIdx, true);
        RefeshBtnState(mView.RankGridParent.transform, guildIdx, true);
    }

    /// <summary>
    /// 取消申请联盟
    /// </summary>
    public void CancleApplyGuild(int guildIdx)
    {
        RefeshBtnState(mView.SearchGrid.transform, guildIdx, false);
        RefeshBtnState(mView.RecommendUnionParent.transform, guildIdx, false);
        RefeshBtnState(mView.RankGridParent.transform, guildIdx, false);
    }

    /// <summary>
    /// Scans the children in order and updates only the first row whose guild Idx matches; a
    /// container with no match is left unchanged. isApplied true shows the cancel button, false the
    /// apply button.
    /// </summary>
    private void RefeshBtnState(Transform parent, int guildIdx, bool isApplied)
    {
        if (parent.childCount <= 0)
            return;
        UI_Guild_Element_Logic ele = null;
        for (int i = 0; i < parent.childCount; i++)
        {
            ele = parent.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
            if (ele != null && ele.GuildInfo.Idx == guildIdx)
            {
                if (!isApplied)
                {
                    ele.SetBtnShow(UI_Guild_Element_Logic.BtnShow.Apply);
                }
                else
                    ele.SetBtnShow(UI_Guild_Element_Logic.BtnShow.CancleApple);
                break;
            }
        }
    }


    /// <summary>
    /// Only the quit, create and search listeners are cleared before closing.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.CreateUnionBtn).onClick = null;
        UIEventListener.Get(mView.SearchBtn).onClick = null;
        base.ClosedUI(0f);
    }

    /// <summary>
    /// Marks the clicked tab selected and the others unselected, shows the search panel for tab 0
    /// or the rank panel for tab 1, and scrolls both lists back to the top. A button that matches
    /// no tab unselects every tab and leaves the panels as they were.
    /// </summary>
    public void ChooseTag(UnityEngine.GameObject btn)
    {
        for (int i = 0; i < mView.TagBtn.Length; i++)
        {
            if (mView.TagBtn[i].gameObject == btn)
            {
                mView.TagBtn[i].SetSelectedState();
                mView.SearchParent.SetActive( i == 0);
                mView.Rank.SetActive(i == 1);
            }
            else
            {
                mView.TagBtn[i].SetUnselectedState();
            }
        }
        mView.RankScrollBar.value = 0;
        mView.SearchScrollBar.value = 0;
    }

    private void CloseTips(GameObject btn)
    {
        mView.CanotApplyTips.SetActive(false);
        isChangeTime = false;
    }

    /// <summary>
    /// The search results tip and the panel holding SearchParent are shown one at a time;
    /// ShowSearch does the reverse.
    /// </summary>
    private void CloseSearch(GameObject btn)
    {
        mView.SearchUnionTips.SetActive(false);
        mView.SearchParent.transform.parent.gameObject.SetActive(true);
    }

    public void ShowSearch()
    {
        mView.SearchUnionTips.SetActive(true);
        mView.SearchParent.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the tip to the clicked button's world position and restarts the 3-second auto-close
    /// timer; cdEndTime is the moment the countdown counts toward.
    /// </summary>
    public void ShowCanotTips(long cdEndTime, GameObject btn)
    {
        mView.CanotApplyTips.transform.position = btn.transform.position;
        isChangeTime = true;
        waitTime = cdEndTime;
        timer = 0f;
        mView.CanotApplyTips.SetActive(true);
    }

    private void RefeshParent()
    {
        UIGrid gird = RemoveParent.GetComponent<UIGrid>();
        if (gird != null)
        {
            gird.repositionNow = true;
        }
    }

    /// <summary>
    /// Fills parent's children with one row per guild, index for index. Row i is skipped when the
    /// stored snapshot holds the same guild at i. Otherwise an existing child is reused, or a clone
    /// is made if there is none, and the row is filled, given the apply/cancel delegates and
    /// animated. Rank rows get their 1-based position (i + 1); search and other rows get -1.
    /// Children past the end of the list are hidden, not destroyed, so later refreshes can reuse
    /// them.
    /// </summary>
    public void CreateUnions(ArrayList<Guild> unions, Transform parent, UIScrollBar mScrollbar ,bool isApply, bool isRank = false, bool isSearch = false)
    {
        UIGrid gird = parent.GetComponent<UIGrid>();

        for (int i = 0; i < unions.Count; i++)
        {
            if (mDifferentList.Count > i && mDifferentList[i] == unions[i])
            {
                continue;
            }
            
            UI_Guild_Element_Logic ele = null;
            if (i < parent.childCount)
            {
                ele = parent.GetChild(i).GetComponent<UI_Guild_Element_Logic>();
            }
            if (ele == null)
            {
                ele = CreateGuildObj(parent);
            }
            if (ele != null)
            {
                ele.gameObject.name = i + string.Empty;
                ele.gameObject.SetActive(true);
                if (isRank)
                {
                    ele.SetValue(unions[i], i+1, false);
                }
                else if (isSearch)
                {
                    ele.SetValue(unions[i], -1, false);
                }
                else
                {
                    ele.SetValue(unions[i], -1, true);
                }
                
                ele.SetDelegate(mApplydDelegate, mCancleApplyDelegate);
                // Rows in the applied list always offer cancel; rows elsewhere offer it only when
                // their guild Idx appears in mAppliedGuilds.
                if (isApply || isAddApplyList(unions[i]))
                {
                    ele.SetBtnShow(UI_Guild_Element_Logic.BtnShow.CancleApple);
                }
                else
                {
                    ele.SetBtnShow(UI_Guild_Element_Logic.BtnShow.Apply);
                }

                // Each row slides in from 660 units to the left into its grid slot, staggered by
                // 0.05 s per index. With a cell height of 100, row 2 moves from (-660, -200) to
                // (0, -200) after a 0.1 s delay.
                TweenPosition posit = ele.GetComponent<TweenPosition>();
                if (posit != null && gird != null)
                {
                    posit.from = new Vector3(-660, -i * gird.cellHeight, 0);
                    posit.to = new Vector3(0, -i * gird.cellHeight, 0);
                    posit.delay = i * 0.05f;
                    posit.PlayForward();
                }
            }
            else
            {
                LogListener.LogError("创建ui_guildtemp失败");
            }
        }
        if (parent.childCount > unions.Count)
        {
            for (int i = unions.Count; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }
        }
        // The grid is re-enabled once the rows have changed, and the scroll bar is reset to the
        // top.
        if (gird != null)
            gird.enabled = true;
        mScrollbar.value = 0;
    }

    /// <summary>
    /// Loads the row prefab once into mGuildElement, parents it under this view and hides it so it
    /// never sits inside a grid, then clones it for each new row. Returns null if loading or
    /// cloning fails, which CreateUnions logs.
    /// </summary>
    private UI_Guild_Element_Logic CreateGuildObj(UnityEngine.Transform trans)
    {
        if (mGuildElement == null)
        {
            mGuildElement = GUIBridge.Instance.OpenUISync("ui_guildtemp", trans);
            if (mGuildElement == null)
            {
                return null;
            }
            mGuildElement.transform.SetParent(transform);
            mGuildElement.SetActive(false);
        }
        UnityEngine.GameObject guild = UnityEngine.Object.Instantiate(mGuildElement) as GameObject;
        if (guild != null)
        {
            guild.transform.parent = trans;
            guild.transform.localPosition = Vector3.zero;
            guild.transform.localScale = Vector3.one;
            guild.SetActive(true);
            // Each clone gets a new UI_Guild_Element_Logic, which is returned for CreateUnions to
            // fill.
            UI_Guild_Element_Logic ele = guild.AddComponent<UI_Guild_Element_Logic>();
            return ele;
        }
        return null;
    }

    /// <summary>
    /// The applied section and the full-height recommended layout are never shown together.
    /// </summary>
    private void SetApplyGuildState(bool isHave)
    {
        if (isHave)
        {
            mView.ApplyGuildParent.SetActive(true);
            SetRecomendState(false);
        }
        else
        {
            mView.ApplyGuildParent.SetActive(false);
            SetRecomendState(true);
        }
    }

    /// <summary>
    /// isUp restores the base layout; otherwise every measurement moves by changeNum (158). In the
    /// shrunk layout the position y is -74 - 158 = -232, the background height is 446 - 158 = 288,
    /// the list's bottom anchor is -385 + 158 = -227, and the foreground height is 385 - 158 = 227.
    /// </summary>
    private void SetRecomendState(bool isUp)
    {
        Vector3 pos = isUp ? RecommendStartPos : new Vector3(RecommendStartPos.x, RecommendStartPos.y - changeNum, RecommendStartPos.z);
        mView.RecommendGuildParent.transform.localPosition = pos;
        mView.RecommendBg.height = isUp ? RecommendHeight : RecommendHeight - changeNum;
        mView.RecommendList.bottomAnchor.absolute = isUp ? ListHeight : ListHeight + changeNum;
        mView.RecommendForeground.foregroundWidget.height = isUp ? -ListHeight : -ListHeight - changeNum;
    }

    /// <summary>
    /// 联盟搜索器的字段
    /// </summary>
    public string SeachWords
    {
        get
        {
            return mView.UnionNameInput.value;
        }
    }

    /// <summary>
    /// 是否是已申请列表元素
    /// </summary>
    private bool isAddApplyList(Guild other)
    {
        // Matches by Idx rather than by reference; returns false until an applied list has been
        // received.
        if (mAppliedGuilds == null)
            return false;
        for (int i = 0; i < mAppliedGuilds.Count; i++)
        {
            if (other.Idx == mAppliedGuilds[i].Idx)
            {
                return true;
            }
        }
        return false;
    }
    
}
