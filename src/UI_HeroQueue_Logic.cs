/*
 * Drives a paged, horizontally scrolling hero list that shows either the full hero roster or the
 * idle heroes, and lets the player pick idle heroes for one of three disposal actions. InitWidget
 * must run first: it fetches the view, lays out the panel from tables indexed by UIType, wires the
 * buttons and keeps the two page-centering components, and several methods return early without
 * that view. SlecetSortType is the entry point for filling the list: it sorts, rebuilds pages
 * through RefreshPage, switches tabs through SwichTag when the queue type changes, then rebuilds
 * the page lists so Update can scroll to the remembered page. Update, the drag-end handler and the
 * arrow buttons share pagePos, isMove and the per-tab saved page indexes to keep the centered
 * page, the dot row and the arrows in step. The chosen disposal and the chosen idle hero Idx list
 * persist across rebuilds and are re-applied to the cards after each one.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using EndlessTower.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Framework.Networking;
using WelbeDex.Classes.DataDesc.Serialize.DataBridge;
using WelbeDex.Classes.User.PlayerAttribute.Attribute;
using System.Security.Permissions;
using System.Security.Policy;
using System;
using WelbeDex.Classes.DataDesc.Result;
using WelbeDex.Classes.User.PlayerAttribute;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize.Effort;
using WelbeDex.Classes.Framework.Audio;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Framework.Message;
using DevilMessageCore.Messages;
using WelbeDex.Classes.DataDesc.RefreshMsg;
using WelbeDex.Classes.DataDesc.Serialize.Setting;
using WelbeDex.Classes.Setting.TechSetting.Normal2903;
using WelbeDex.Classes.Setting.TechSetting.Original2902;
using WelbeDex.Classes.Framework;
using WelbeDex.Classes.User.TuJian;
using WelbeDex.Classes.Framework.Event;
using WelbeDex.Classes.Framework.Scent;
using WelbeDex.Classes.User.PlayerAttribute.Guide;
using WelbeDex.Classes.Data.Sorting;
using WelbeDex.GUI;
using WelbeDex.Classes.Framework.Scene.Zoom;
using XMaskingMath;

public class UI_HeroQueue_Logic : BaseUIWidget
{
    /// <summary>
    /// Values are used as indexes into SorterPos, BaiDiPos, BaiDiSize, HuiDiSize, HeroPos and
    /// MaxPerPage, so InitWidget needs WarriorQueue or ChooseHero; None would give index -1.
    /// </summary>
    public enum UIType
    {
        None = -1,
        WarriorQueue = 0,//武将队列
        ChooseHero = 1 //选择英雄
    }
    /// <summary>
    /// Decides what an idle card click does: HeroIdle forwards it to OnClickItem, ChooseIdle
    /// toggles the card's selection through _OnChooseIdle.
    /// </summary>
    public enum IdleType
    {
        HeroIdle = 0,//英雄队列空闲
        ChooseIdle = 1//选择空闲
    }
    /// <summary>
    /// 空闲武将处理
    /// </summary>
    public enum IdleDispose
    {
        None = -1,
        /// <summary>
        /// Values 0 to 2 line up with the order of mView.IdleBtns and IdleBtnsName, because
        /// _OnClickIdleBtns casts the matched button index straight to this enum; no match leaves
        /// -1, which is None.
        /// </summary>
        Melt = 0,//熔化回收
        Split = 1,//拆分回收
        Sell = 2,//贩卖回收
    }
    /// <summary>
    /// Read by RefreshPage to pick the click handler for idle cards, so a rebuild during choose
    /// mode keeps cards selectable.
    /// </summary>
    private IdleType idleType = IdleType.HeroIdle;
    /// <summary>
    /// 操作空闲武将
    /// 不清空选择按钮为了下次进来是选着上次的选择
    /// </summary>
    public IdleDispose ChooseIdleDispose
    {
        get { return mIdleEnum; }
    }
    /// <summary>
    /// Set only by _OnClickIdleBtns; neither the close button nor Close resets it.
    /// </summary>
    IdleDispose mIdleEnum = IdleDispose.None;
    /// <summary>
    /// 选择武将
    /// 不清空选择武将为了下次进来是选中的武将
    /// </summary>
    private List<int> chooseIdleIdx = new List<int>();
    /// <summary>
    /// Returns the live selection list itself, holding hero Idx values capped at idleMaxNum; after
    /// Close it returns null.
    /// </summary>
    public List<int> ChooseIdleIdxs
    {
        get { return this.chooseIdleIdx; }
    }
    /// <summary>
    /// Cap on selected idle heroes and the denominator of the selection count label, e.g. "3/10".
    /// </summary>
    int idleMaxNum = 10;
    private UI_HeroQueue_View mView;
    private UIType mType = UIType.WarriorQueue;
    private UI_Hero_Element_Logic mHeroTemple;
    private GameObject mIdleTemple;
    private UI_Sorter_Logic mSoterUI;
    private GameObject mBuildUI;
    private UI_TitleTab_View[] mTags;

    /// <summary>
    /// Kept between sorts so a re-sort without a new list reorders the last one.
    /// </summary>
    private List<HeroTrainingUIController.RecruitHero> mHeroList;
    /// <summary>
    /// Starts as None, so the first SlecetSortType call for Hero or Idle always runs SwichTag.
    /// </summary>
    private HeroTrainingUIController.WarriorQueueType mQueueType = HeroTrainingUIController.WarriorQueueType.None;
    private UI_SortElement_Logic.SortType mLastSortType = UI_SortElement_Logic.SortType.None;
    /// <summary>
    /// Assigned by the owner before SlecetSortType, because RefreshPage reads it at that moment for
    /// hero cards and for idle cards in HeroIdle mode.
    /// </summary>
    public UIEventListener.VoidDelegate OnClickItem;
    private UIEventListener.VoidDelegate mOnClickSort;
    /// <summary>
    /// Labels are resolved once when the widget is constructed, one per disposal button in button
    /// order.
    /// </summary>
    private string[] IdleBtnsName = new string[] { LTLocalization.Get(920840031), LTLocalization.Get(920840032), LTLocalization.Get(920840033) };

    /// <summary>
    /// Layout tables indexed by (int)UIType; BaiDiSize has a third entry that only ChangeTag uses
    /// for the idle tab.
    /// </summary>
    private Vector3[] BaiDiPos = new Vector3[] { new Vector3(0f, 307f, 0f), new Vector3(0f, 347f, 0f) };
    private Vector2[] BaiDiSize = new Vector2[] { new Vector2(630, 820), new Vector2(630, 495), new Vector2(630, 660) };
    private Vector3[] SorterPos = new Vector3[] { new Vector3(-215f, 340f, 0f), new Vector3(-215f, 375f, 0f) };
    private Vector2[] HuiDiSize = new Vector2[] { new Vector2(672, 1000), new Vector2(672, 640) };
    /// <summary>
    /// Index of the highlighted page dot; -1 forces UpdateDotAndArrow to repaint, and arrow clicks
    /// step from this value.
    /// </summary>
    private int NowDot = -1;
    /// <summary>
    /// Page n is placed at x = 600 * n, e.g. page 2 at x = 1200.
    /// </summary>
    private int PageSpace = 600;
    /// <summary>
    /// Cards per page: index 0 WarriorQueue, 1 ChooseHero, 2 the idle tab whatever the UIType.
    /// </summary>
    private int[] MaxPerPage = new int[] { 20, 12, 16 };
    /// <summary>
    /// Target that ResetPanelPos springs the scroll view back to.
    /// </summary>
    private Vector3 OrigHeroPanelPos = new Vector3(0f, -87f, 0f);
    private bool IsShowHp = false;
    private Vector3[] HeroPos = new Vector3[] { new Vector3(0f, 322f, 0f), new Vector3(0f, 356f, 0f) };
    /// <summary>
    /// Idle count from the last switch to the idle tab, shown again when leaving choose mode.
    /// </summary>
    int idleNum = 0;
    int mAllHeroNum = 0;
    /// <summary>
    /// Idle cards filled during the current RefreshPage; cleared at the start of each rebuild and
    /// walked by SetIdleType and RefeshIdleType.
    /// </summary>
    List<UI_HeroIdle_Logic> mIdleList = new List<UI_HeroIdle_Logic>();
    /// <summary>
    /// Cached by SetIdleType; until then _OnChooseIdle cannot toggle the confirm collider.
    /// </summary>
    BoxCollider sureCollider = null;
    /// <summary>
    /// Page count from the last rebuild; Update only tracks dots when there is more than one page.
    /// </summary>
    int pageNum = -1;
    /// <summary>
    /// True while Update keeps steering the scroll view toward pagePos; cleared once within 80
    /// units of that page.
    /// </summary>
    bool isMove = false;
    /// <summary>
    /// pagePos is the page being moved to; pageHeroPos and pageIdlePos remember the last page of
    /// each tab so GetPageList can return to it.
    /// </summary>
    int pagePos = 0;
    int pageHeroPos = 0;
    int pageIdlePos = 0;
    /// <summary>
    /// Slot 0 centers hero pages, slot 1 idle pages; a slot stays null if its parent has no
    /// centering component.
    /// </summary>
    UICenterOnChild[] mCenterOnChild = null;
    /// <summary>
    /// Layout comes first from the UIType tables; button wiring, the sorter and the building panel
    /// follow, and the sorter and building panel are created only once across repeated calls.
    /// </summary>
    public void InitWidget(UIType type, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate chooseIdleDelegate, UIEventListener.VoidDelegate clickSort)
    {
        mView = GetComponent<UI_HeroQueue_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_HeroQueue_View>()失败!");
            return;
        }
        mType = type;
        int index = (int)type;

        mView.SorterParent.localPosition = SorterPos[index];
        mView.Bai_Di.transform.localPosition = BaiDiPos[index];
        mView.Bai_Di.width = (int)BaiDiSize[index].x;
        mView.Bai_Di.height = (int)BaiDiSize[index].y;
        mView.Hui_Di.width = (int)HuiDiSize[index].x;
        mView.Hui_Di.height = (int)HuiDiSize[index].y;
        mView.HeroParent.localPosition = HeroPos[index];
        mView.Warrior_Tag.SetActive(type == UIType.WarriorQueue);
        mView.Warrior_Xian.SetActive(type == UIType.WarriorQueue);
        // Badges 2 and 3 are toggled only when the array has at least four entries.
        if (mView.Badges.Length >= 4)
        {
            mView.Badges[2].SetActive(type == UIType.WarriorQueue);
            mView.Badges[3].SetActive(type == UIType.WarriorQueue);
        }
        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
        // The disposal buttons, confirm and close are wired only when IdleBtns exist;
        // chooseIdleDelegate is the confirm action, which can read ChooseIdleDispose and
        // ChooseIdleIdxs.
        if (mView.IdleBtns != null && mView.IdleBtns.Length > 0)
        {
            for (int i = 0; i < mView.IdleBtns.Length; i++)
            {
                //设置武将操作按钮
                UIEventListener.Get(mView.IdleBtns[i]).onClick = _OnClickIdleBtns;
            }
            UIEventListener.Get(mView.sureChooseBtn).onClick = chooseIdleDelegate;
            UIEventListener.Get(mView.closeChooseBtn).onClick = _OnClickCloseBtn;
        }
        // A null clickSort keeps any earlier sort callback.
        if (clickSort != null)
        {
            mOnClickSort = clickSort;
        }
        // Wires drag-end on every drag-scroll child already under the widget, inactive ones
        // included; cards cloned later are wired in RefreshPage.
        SetDragOverDelegate(transform);
        if (mSoterUI == null)
        {
            InitSorter();
        }

        // The level panel is shown only when the player has the Tavern building and it has not
        // already been opened.
        Building mBuildingInfo = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Tavern);
        if (mBuildingInfo != null && mBuildUI == null)
        {
            mBuildUI = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BuildingLvInfoElement, mView.BuildingParent);
            UI_BuildingLvInfo_Element mTemple = mBuildUI.GetComponent<UI_BuildingLvInfo_Element>();
            if (mTemple != null)
            {
                mTemple.SetValue(mBuildingInfo);
            }
        }
        if (type == UIType.WarriorQueue)
        {
            mView.Title.text = LTLocalization.Get(920840001);
        }
        else
        {
            // Choose mode uses another title and moves the quit button down 40 units from wherever
            // it currently is.
            mView.Title.text = LTLocalization.Get(928010076);
            Vector3 temPos = mView.QuitBtn.transform.localPosition;
            temPos.y -= 40f;
            mView.QuitBtn.transform.localPosition = temPos;
        }

        for (int i = 0; i < mView.Arrow.Length; i++)
        {
            UIEventListener.Get(mView.Arrow[i]).onClick = _OnClickArrow;
        }
        // Indexed by queue tab: 0 for hero pages, 1 for idle pages, matching Update and
        // _OnDragOver.
        mCenterOnChild = new UICenterOnChild[2];
        UICenterOnChild mCenter = mView.HeroParent.GetComponent<UICenterOnChild>();
        if (mCenter != null)
        {
            mCenterOnChild[0] = mCenter;
        }
        UICenterOnChild mCenterIdle = mView.IdleParent.GetComponent<UICenterOnChild>();
        if (mCenterIdle != null)
        {
            mCenterOnChild[1] = mCenterIdle;
        }
    }

    public void ShowHp(bool show)
    {
        IsShowHp = show;
    }
    /// <summary>
    /// The tab array is built lazily from Warrior_Tag's children; child 0 takes the hero handler
    /// and child 1 the idle handler, so at least two children are required. Close passes nulls to
    /// detach both.
    /// </summary>
    public void SetTagDelegate(UIEventListener.VoidDelegate clickHero, UIEventListener.VoidDelegate clickIdle)
    {
        if (mView == null) { return; }
        if (mTags == null || mTags.Length <= 0)
        {
            mTags = new UI_TitleTab_View[mView.Warrior_Tag.transform.childCount];
            for (int i = 0; i < mView.Warrior_Tag.transform.childCount; i++)
            {
                mTags[i] = mView.Warrior_Tag.transform.GetChild(i).GetComponent<UI_TitleTab_View>();
            }
        }

        UIEventListener.Get(mTags[0].gameObject).onClick = clickHero;
        UIEventListener.Get(mTags[1].gameObject).onClick = clickIdle;
    }
    /// <summary>
    /// Updates the count title, shows one page parent, centers page 0, resizes the backing for the
    /// tab in WarriorQueue mode, springs the panel back and highlights the tab whose index equals
    /// the type's integer value.
    /// </summary>
    private void SwichTag(int count, HeroTrainingUIController.WarriorQueueType type)
    {
        if (mView == null) { return; }
        mQueueType = type;
        if (type == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            // mAllHeroNum is current here because SlecetSortType runs RefreshPage before SwichTag.
            RefeshTitleLabel(LTLocalization.Get(920840002, new object[] { count, mAllHeroNum }));
        }
        else if (type == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            RefeshTitleLabel(LTLocalization.Get(920840025, new object[] { count }));
            // The only place idleNum is updated.
            idleNum = count;
        }
        if (type == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            mView.IdleParent.gameObject.SetActive(false);
            mView.HeroParent.gameObject.SetActive(true);
            // Centering on page 0 is immediate; GetPageList afterwards sets isMove so Update moves
            // on to the remembered page.
            PageUpDowm(0, mView.HeroParent);
        }
        else
        {
            mView.HeroParent.gameObject.SetActive(false);
            mView.IdleParent.gameObject.SetActive(true);
            PageUpDowm(0, mView.IdleParent);
        }
        if (mType == UIType.WarriorQueue)
        {
            ChangeTag(type);
        }
        ResetPanelPos();
        if (mTags != null && mTags.Length > 0)
        {
            for (int i = 0; i < mTags.Length; i++)
            {
                if (i == (int)type)
                {
                    mTags[i].SetSelectedState();
                }
                else
                {
                    mTags[i].SetUnselectedState();
                }
            }
        }
    }
    /// <summary>
    /// Hero tab uses backing size 0 and idle tab size 2; the disposal button row is shown only on
    /// the idle tab.
    /// </summary>
    private void ChangeTag(HeroTrainingUIController.WarriorQueueType type)
    {
        int index = (type == HeroTrainingUIController.WarriorQueueType.Hero ? 0 : 2);
        mView.Bai_Di.width = (int)BaiDiSize[index].x;
        mView.Bai_Di.height = (int)BaiDiSize[index].y;
        if (mView.IdleBtns != null && mView.IdleBtns.Length > 0)
        {
            mView.IdleBtns[0].transform.parent.gameObject.SetActive(type == HeroTrainingUIController.WarriorQueueType.Idle);
        }
    }
    //设置 武将头顶总数 相关
    public void RefeshTitleLabel(string titleLabel)
    {
        mView.HeroCount.text = titleLabel;
    }
    /// <summary>
    /// Has effect only if the scroll view already carries a SpringPanel; otherwise nothing moves.
    /// </summary>
    private void ResetPanelPos()
    {
        SpringPanel panelTemp = mView.ScrollView.GetComponent<SpringPanel>();
        if (panelTemp != null)
        {
            panelTemp.target = OrigHeroPanelPos;
            panelTemp.enabled = true;
        }
    }
    #region 排序
    /// <summary>
    /// Default sort is Rarity, so the first re-select of Rarity from the list is ignored by
    /// _OnSlecetSortType.
    /// </summary>
    private void InitSorter()
    {
        if (mSoterUI == null)
        {
            GameObject sorter = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Sorter, mView.SorterParent);
            mSoterUI = sorter.AddComponent<UI_Sorter_Logic>();
        }
        mSoterUI.Init(_OnClickSorter);
        mLastSortType = UI_SortElement_Logic.SortType.Rarity;
    }
    /// <summary>
    /// The sorter button toggles the list: opens it with the current sort and tab, or hides it.
    /// </summary>
    private void _OnClickSorter(GameObject btn)
    {
        if (!mSoterUI.IsSortListActive)
        {
            ShowSorterList(mLastSortType, mQueueType);
        }
        else
        {
            mSoterUI.HideList();
        }
    }
    /// <summary>
    /// The hero tab offers the first 17 SortType values by integer cast 0 to 16; the idle tab
    /// offers a fixed set of ten.
    /// </summary>
    private void ShowSorterList(UI_SortElement_Logic.SortType stype, HeroTrainingUIController.WarriorQueueType qtype)
    {
        if (mView == null) { return; }
        List<UI_SortElement_Logic.SortType> mSortTypeList = new List<UI_SortElement_Logic.SortType>();
        if (qtype == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            for (int i = 0; i < 17; i++)
            {
                mSortTypeList.Add((UI_SortElement_Logic.SortType)i);
            }
        }
        else
        {
            mSortTypeList.Add(UI_SortElement_Logic.SortType.Rarity);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.Char);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.Time);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.Quility);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.PhysicsAtkProfession);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.MagicAtkProfession);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.PhysicsDefProfession);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.MagicDefProfession);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.PhysicsSupProfession);
            mSortTypeList.Add(UI_SortElement_Logic.SortType.MagicSupProfession);
        }
        mSoterUI.ShowList(mSortTypeList, stype, _OnSlecetSortType);
    }
    /// <summary>
    /// Picking the current sort does nothing; otherwise the list is resorted for the current tab
    /// and the owner is told with a null argument.
    /// </summary>
    private void _OnSlecetSortType(GameObject btn)
    {
        UI_SortElement_Logic temp = btn.GetComponent<UI_SortElement_Logic>();
        if (temp == null)
        {
            LogListener.LogError("GetComponent<UI_SortElement_Logic>()失败!");
            return;
        }
        if (mLastSortType == temp.SType) { return; }
        SlecetSortType(temp.SType, mQueueType);
        if (mOnClickSort != null)
        {
            mOnClickSort(null);
        }
    }

    /// <summary>
    /// 重新排列
    /// </summary>
    /// <param name="type"></param>
    /// <param name="qType"></param>
    /// <param name="count"></param>
    /// <param name="herolist"></param>
    /// <param name="mTeamType"></param>
    public void SlecetSortType(UI_SortElement_Logic.SortType type, HeroTrainingUIController.WarriorQueueType qType, int count = 0, List<HeroTrainingUIController.RecruitHero> herolist = null, UI_ChangeTeam_Logic.TeamType mTeamType = UI_ChangeTeam_Logic.TeamType.Fight)
    {
        if (herolist != null)
        {
            mHeroList = herolist;
        }
        mSoterUI.OnSelectType(type);
        mLastSortType = type;
        mHeroList = GameUtils.ComepareHero(mHeroList, type);
        RefreshPage(qType, mHeroList, OnClickItem, IsShowHp, mTeamType);
        ResetPanelPos();
        if (mQueueType != qType)
        {
            SwichTag(count, qType);
        }
        GetPageList();
    }
    #endregion
    /// <summary>
    /// Hides all pages of the target parent, then walks a slot count rounded up to a multiple of
    /// four, reusing or creating pages and cards, filling real heroes and hiding the padding slots.
    /// The idle tab then re-applies selections and trims extra pages; dots are rebuilt from the
    /// pages used.
    /// </summary>
    void RefreshPage(HeroTrainingUIController.WarriorQueueType qType, List<HeroTrainingUIController.RecruitHero> herolist, UIEventListener.VoidDelegate onclickDelegate, bool showHp, UI_ChangeTeam_Logic.TeamType mTeamType)
    {
        if (mView == null) { return; }
        Transform mParent = qType == HeroTrainingUIController.WarriorQueueType.Hero ? mView.HeroParent : mView.IdleParent;
        HideAllPages(mParent);
        // Per-page size comes from UIType, except that the idle tab always uses index 2, giving
        // 16.
        int perPageCount = MaxPerPage[(int)mType];
        if (qType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            perPageCount = MaxPerPage[2];
        }
        GameObject pageObj = null;
        int childIdx = 0;
        int pageCount = 0;
        mIdleList.Clear();
        // Rounds up to whole rows of four, e.g. 10 heroes give 12 slots and 12 stay 12; with 45
        // heroes and 20 per page, 48 slots make pages at slots 0, 20 and 40, and the last page
        // shows 5 of its 8 cards.
        int curPageCount = herolist.Count % 4 == 0 ? herolist.Count : (herolist.Count + (4 - herolist.Count % 4));
        mAllHeroNum = herolist.Count;
        Transform heroTrans;
        for (int i = 0; i < curPageCount; i++)
        {
            // A new page starts every perPageCount slots, reusing an existing child page when
            // there is one.
            if (i % perPageCount == 0)
            {
                if (mParent.childCount > pageCount)
                {
                    pageObj = mParent.GetChild(pageCount).gameObject;
                }
                else
                {
                    pageObj = CreatObj(mView.PageTemple, mParent);
                }
                UIGrid gridTemp = pageObj.GetComponent<UIGrid>();
                if (gridTemp != null)
                {
                    // Hidden padding cards keep their grid cells, so rows stay aligned.
                    gridTemp.hideInactive = false;
                }
                pageObj.name = "page_" + pageCount;
                // Names of the form page_N are parsed back by UpdateDotAndArrow to find the
                // centered page.
                pageObj.transform.localPosition = Vector3.right * PageSpace * pageCount;
                pageObj.SetActive(true);
                pageCount++;
            }
            if (pageObj == null)
            {
                LogListener.LogError("生成英雄失败！英雄父不能为空！");
                return;
            }
            // Slot position on its page, e.g. slot 23 with 20 per page is on page 2 (pageCount 2)
            // at 23 - 20 = 3.
            childIdx = i - (pageCount - 1) * perPageCount;
            if (pageObj.transform.childCount > childIdx)
            {
                heroTrans = pageObj.transform.GetChild(childIdx);
            }
            else if (qType == HeroTrainingUIController.WarriorQueueType.Hero)
            {
                // The first hero card ever made becomes the template and is itself used as a card;
                // later cards are clones of it and get drag-end wiring.
                if (mHeroTemple == null)
                {
                    mHeroTemple = GUIBridge.Instance.CreateHeroElement(pageObj.transform);
                    heroTrans = mHeroTemple.transform;
                }
                else
                {
                    heroTrans = CreatObj(mHeroTemple.gameObject, pageObj.transform).transform;
                    SetDragOverDelegate(heroTrans);
                }
            }
            else if (qType == HeroTrainingUIController.WarriorQueueType.Idle)
            {
                // Same template scheme for idle cards.
                if (mIdleTemple == null)
                {
                    mIdleTemple = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, pageObj.transform);
                    heroTrans = mIdleTemple.transform;
                }
                else
                {
                    heroTrans = CreatObj(mIdleTemple, pageObj.transform).transform;
                    SetDragOverDelegate(heroTrans);
                }
            }
            else
            {
                // A queue type other than Hero or Idle skips the slot after logging.
                LogListener.LogError("生成英雄失败！英雄类型不能指定为None!");
                continue;
            }
            if (i < herolist.Count)
            {
                if (qType == HeroTrainingUIController.WarriorQueueType.Hero)
                {
                    SetHeroValue(heroTrans, herolist[i], onclickDelegate, showHp, mTeamType);
                    // Hero cards are named by integer Idx / 10, e.g. Idx 1053 gives hero_105; idle
                    // cards use the full Idx.
                    heroTrans.name = "hero_" + herolist[i].Current.Idx / 10;
                }
                else
                {
                    // In choose mode idle cards toggle selection instead of calling the owner.
                    UIEventListener.VoidDelegate _OnCickTemp = (idleType == IdleType.HeroIdle ? onclickDelegate : _OnChooseIdle);
                    SetIdleValue(heroTrans, herolist[i], _OnCickTemp);
                    heroTrans.name = "Idle_" + herolist[i].Current.Idx;
                }
                heroTrans.gameObject.SetActive(true);
            }
            else
            {
                heroTrans.gameObject.SetActive(false);
            }
        }
        // Only the idle tab trims pages: with 12 slots and 16 per page curTotal is 1, and pages
        // from index 1 up are destroyed; pageIdlePos then moves to the last kept page.
        if (qType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            RefeshIdleType();
            int curTotal = curPageCount % perPageCount == 0 ? curPageCount / perPageCount : (curPageCount / perPageCount + 1);
            if (curTotal < mParent.childCount)//删除多余页面
            {
                for (int i = curTotal; i < mParent.childCount; i++)
                {
                    Transform pageTemp = mParent.GetChild(i);
                    DestroyImmediate(pageTemp.gameObject);
                }
                pageIdlePos = curTotal - 1;
            }
        }
        // Pages under whichever parent is currently hidden get their grids laid out here.
        if (!mView.HeroParent.gameObject.activeSelf)
        {
            for (int i = 0; i < mView.HeroParent.childCount; i++)
            {
                Reposition(mView.HeroParent.GetChild(i));
            }
        }
        if (!mView.IdleParent.gameObject.activeSelf)
        {
            for (int i = 0; i < mView.IdleParent.childCount; i++)
            {
                Reposition(mView.IdleParent.GetChild(i));
            }
        }
        // One dot per page built in this pass.
        SetDotAndArrow(pageCount);
    }
    /// <summary>
    /// Hides every page and card so RefreshPage only reactivates what it fills; unused hero pages
    /// stay hidden rather than destroyed.
    /// </summary>
    private void HideAllPages(Transform parent)
    {
        Transform pageTemp;
        for (int i = 0; i < parent.childCount; i++)
        {
            pageTemp = parent.GetChild(i);
            for (int j = 0; j < pageTemp.childCount; j++)
            {
                pageTemp.GetChild(j).gameObject.SetActive(false);
            }
            pageTemp.gameObject.SetActive(false);
        }

    }
    private void Reposition(Transform tran)
    {
        UIGrid mGrid = tran.GetComponent<UIGrid>();
        if (mGrid != null)
        {
            mGrid.Reposition();
        }
    }
    /// <summary>
    /// Clones the template under parent with unit scale and zero local position; a grid places it
    /// later.
    /// </summary>
    public GameObject CreatObj(GameObject temple, Transform parent)
    {
        GameObject mObj = Instantiate(temple) as GameObject;
        mObj.transform.SetParent(parent);
        mObj.transform.localScale = Vector3.one;
        mObj.transform.localPosition = Vector3.zero;
        return mObj;
    }
    /// <summary>
    /// Reuses or adds the card component. WarriorQueue cards get recruit progress and no press; in
    /// choose mode the team type picks the display: PVP caps the level, Fight and Endless use
    /// (false, false), others (true, false). HP comes from the endless tower store by Idx when
    /// shown, else 0.
    /// </summary>
    private void SetHeroValue(Transform trans, HeroTrainingUIController.RecruitHero recruitHero, UIEventListener.VoidDelegate onclick, bool showHp, UI_ChangeTeam_Logic.TeamType mTeamType)
    {
        UI_Hero_Element_Logic tempHero = trans.GetComponent<UI_Hero_Element_Logic>();
        if (tempHero == null)
        {
            tempHero = trans.gameObject.AddComponent<UI_Hero_Element_Logic>();
        }
        if (mType == UIType.WarriorQueue)
        {
            tempHero.SetValue(recruitHero.Current, true, true, onclick);
            tempHero.CannotPress();
        }
        else
        {
            if (mTeamType == UI_ChangeTeam_Logic.TeamType.PVP)//竞技场等级超过上限时按上限显示
            {
                SetPageWithHeroLv(recruitHero.Current, tempHero, onclick);
            }
            else if (mTeamType == UI_ChangeTeam_Logic.TeamType.Fight || mTeamType == UI_ChangeTeam_Logic.TeamType.Endless)
            {
                tempHero.SetValue(recruitHero.Current, false, false, onclick);
            }
            else
            {
                tempHero.SetValue(recruitHero.Current, true, false, onclick);
            }
        }

        if (mType == UIType.WarriorQueue)
        {
            tempHero.ShowRecruitProgress(recruitHero);
        }
        if (showHp)
        {
            int hpTemp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(recruitHero.Current.Idx);
            tempHero.SetHeroHP(showHp, hpTemp);
        }
        else
        {
            tempHero.SetHeroHP(showHp, 0);
        }
        tempHero.SetHeroNameState();
    }
    /// <summary>
    /// At or above the PVP limit the hero's Level is overwritten with the limit and the card gets
    /// the click callback; below it SetValue is called without the callback and a red hint with the
    /// limit is shown. With limit 60, level 75 shows 60 and is clickable; level 40 shows 40 with
    /// the hint.
    /// </summary>
    private void SetPageWithHeroLv(Hero hero, UI_Hero_Element_Logic heroObj, UIEventListener.VoidDelegate _OnClickPoolHero)
    {
        if (hero != null && heroObj != null)
        {
            if (hero.Level >= PvpSetting.Instance.LevelLimit)//超过等级限制则设为限制等级
            {
                hero.Level = PvpSetting.Instance.LevelLimit;
                heroObj.SetValue(hero, false, true, _OnClickPoolHero);
            }
            else
            {//没超过限制则是原本等级
                heroObj.SetValue(hero, false, true);
                string UpLevelStr = LTLocalization.Get(920120029, new object[] { PvpSetting.Instance.LevelLimit });
                heroObj.SetCenterHintLabel(UpLevelStr, Color.red, false);
            }
        }
    }
    /// <summary>
    /// Adding to mIdleList lets SetIdleType and RefeshIdleType reach every idle card built in this
    /// pass.
    /// </summary>
    private void SetIdleValue(Transform trans, HeroTrainingUIController.RecruitHero recruitHero, UIEventListener.VoidDelegate onclick)
    {
        UI_HeroIdle_Logic tempHero = trans.GetComponent<UI_HeroIdle_Logic>();
        if (tempHero == null)
        {
            tempHero = trans.gameObject.AddComponent<UI_HeroIdle_Logic>();
        }
        tempHero.SetValue(recruitHero.Current, onclick);
        mIdleList.Add(tempHero);
    }
    /// <summary>
    /// Hides all dots, then reuses or clones one per page with the unselected sprite and lays out
    /// the row. NowDot is reset so the next Update repaints the highlight; arrows are set by
    /// SetPageArrow instead.
    /// </summary>
    private void SetDotAndArrow(int pageCount)
    {
        if (mView == null) { return; }
        for (int i = 0; i < mView.Dot.transform.parent.childCount; i++)
        {
            mView.Dot.transform.parent.GetChild(i).gameObject.SetActive(false);
        }
        UISprite uiSpriteTemp;
        for (int i = 0; i < pageCount; i++)
        {
            GameObject dotTemp;
            if (mView.Dot.transform.parent.childCount > i)
            {
                dotTemp = mView.Dot.transform.parent.GetChild(i).gameObject;
            }
            else
            {
                dotTemp = CreatObj(mView.Dot, mView.Dot.transform.parent);
            }
            uiSpriteTemp = dotTemp.GetComponent<UISprite>();
            if (uiSpriteTemp != null)
            {
                uiSpriteTemp.spriteName = "qieye4";
                uiSpriteTemp.MakePixelPerfect();
            }
            dotTemp.SetActive(true);
        }
        UIGrid tempGrid;
        tempGrid = mView.Dot.transform.parent.GetComponent<UIGrid>();
        if (tempGrid != null)
        {
            tempGrid.Reposition();
        }

        NowDot = -1;
        pageNum = pageCount;
    }


    /// <summary>
    /// Each frame: repaints dots when there are several pages, steers toward pagePos while isMove
    /// is set, and refreshes the HP timer text every 3000th frame when HP is shown.
    /// </summary>
    private void Update()
    {
        if (mView != null && pageNum > 1 && mView.ScrollView.centerOnChild != null && mView.ScrollView.centerOnChild.centeredObject != null)
        {
            UpdateDotAndArrow();
        }
        if (isMove)
        {
            // CenterOn is repeated every frame until the scroll view's negated x is within 80
            // units of the page, e.g. page 2 at 1200 with the view at -1150 is 50 away, so the
            // move ends and arrows update.
            if (mQueueType == HeroTrainingUIController.WarriorQueueType.Hero && mHeroPageList.Count > pagePos)
            {
                mCenterOnChild[0].CenterOn(mHeroPageList[pagePos]);
                if (Mathf.Abs(-mView.ScrollView.transform.localPosition.x - mHeroPageList[pagePos].localPosition.x) < 80f)
                {
                    isMove = false;
                    SetPageArrow(pagePos, mView.HeroParent);
                }
            }
            else if (mQueueType == HeroTrainingUIController.WarriorQueueType.Idle && mIdlePageList.Count > pagePos)
            {
                mCenterOnChild[1].CenterOn(mIdlePageList[pagePos]);
                if (Mathf.Abs(-mView.ScrollView.transform.localPosition.x - mIdlePageList[pagePos].localPosition.x) < 80f)
                {
                    isMove = false;
                    SetPageArrow(pagePos, mView.IdleParent);
                }
            }
        }
        if (IsShowHp && Time.frameCount % 3000 == 0)
        {
            SetAddHpTime();
        }
    }
    /// <summary>
    /// On drag end, if the view sits more than 100 units from the centered page and no move is
    /// running, pagePos steps one page against the sign of the x momentum, positive meaning the
    /// previous page, clamped to the list; the page is then saved and Update finishes the move.
    /// </summary>
    private void _OnDragOver(GameObject btn)
    {
        List<Transform> pageList = null;
        int index = -1;
        if (mQueueType == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            pageList = mHeroPageList;
            index = 0;
        }
        else if (mQueueType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            pageList = mIdlePageList;
            index = 1;
        }
        // Nothing happens until the centering component has a centered page.
        if (mCenterOnChild[index].centeredObject == null) { return; }
        float centerPosX = mCenterOnChild[index].centeredObject.transform.localPosition.x;
        if (pageList != null && pageList.Count > 0 && !isMove)
        {
            if (Mathf.Abs(-mView.ScrollView.transform.localPosition.x - centerPosX) > 100f)
            {
                bool isUp = mView.ScrollView.currentMomentum.x > 0f;
                pagePos = isUp ? pagePos - 1 : pagePos + 1;
                if (pagePos < 0) { pagePos = 0; }
                if (pagePos >= pageList.Count)
                {
                    pagePos = pageList.Count - 1;
                }
                mView.ScrollView.Press(true);
                mCenterOnChild[index].CenterOn(pageList[pagePos]);
                SetSavePage();
                isMove = true;
            }
        }
    }
    /// <summary>
    /// Stores pagePos as the remembered page of the current tab.
    /// </summary>
    private void SetSavePage()
    {
        if (mQueueType == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            pageHeroPos = pagePos;
        }
        else if (mQueueType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            pageIdlePos = pagePos;
        }
    }
    /// <summary>
    /// Replaces any existing drag-end handler on each drag-scroll component under dragBtn, inactive
    /// children included.
    /// </summary>
    public void SetDragOverDelegate(Transform dragBtn)
    {
        UIDragScrollView[] mUI = dragBtn.GetComponentsInChildren<UIDragScrollView>(true);
        for (int i = 0; i < mUI.Length; i++)
        {
            UIEventListener.Get(mUI[i].gameObject).onDragEnd = _OnDragOver;
        }
    }
    /// <summary>
    /// Rebuilt by GetPageList from children that have a grid; isMove is set only after these lists
    /// exist, which Update relies on.
    /// </summary>
    List<Transform> mHeroPageList;
    List<Transform> mIdlePageList;
    /// <summary>
    /// Rebuilds both page lists, then restores the active tab's remembered page if it is still in
    /// range, else page 0, and sets isMove so Update scrolls there.
    /// </summary>
    private void GetPageList()
    {
        if (mHeroPageList == null)
        {
            mHeroPageList = new List<Transform>();
        }
        else
        {
            mHeroPageList.Clear();
        }
        for (int i = 0; i < mView.HeroParent.childCount; i++)
        {
            UIGrid pageTemp = mView.HeroParent.GetChild(i).GetComponent<UIGrid>();
            if (pageTemp != null)
                mHeroPageList.Add(pageTemp.transform);
        }
        if (mIdlePageList == null)
        {
            mIdlePageList = new List<Transform>();
        }
        else
        {
            mIdlePageList.Clear();
        }
        for (int i = 0; i < mView.IdleParent.childCount; i++)
        {
            UIGrid pageTemp = mView.IdleParent.GetChild(i).GetComponent<UIGrid>();
            if (pageTemp != null)
                mIdlePageList.Add(pageTemp.transform);
        }
        int childCount = 0;
        int pageTemp1 = 0;
        if (mQueueType == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            childCount = mView.HeroParent.childCount;
            pageTemp1 = pageHeroPos;
        }
        else if (mQueueType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            childCount = mView.IdleParent.childCount;
            pageTemp1 = pageIdlePos;
        }
        // E.g. a remembered page 3 with only 2 pages falls back to page 0.
        pagePos = pageTemp1 < childCount ? pageTemp1 : 0;
        isMove = true;
    }
    /// <summary>
    /// Reads N from the centered page's page_N name; a failed parse gives 0. Dots are repainted
    /// only when N changes, stopping at the first inactive dot because active dots are the first
    /// pageNum children.
    /// </summary>
    private void UpdateDotAndArrow()
    {
        string[] pageName = mView.ScrollView.centerOnChild.centeredObject.name.Split('_');
        int pageIndex = 0;
        int.TryParse(pageName[1], out pageIndex);

        if (NowDot != pageIndex)
        {
            UISprite mImage;
            for (int i = 0; i < mView.Dot.transform.parent.childCount; i++)
            {
                if (!mView.Dot.transform.parent.GetChild(i).gameObject.activeInHierarchy) { break; }
                mImage = mView.Dot.transform.parent.GetChild(i).GetComponent<UISprite>();
                if (i == pageIndex)
                {
                    mImage.spriteName = "qiehuan2";
                    NowDot = pageIndex;
                }
                else
                {
                    mImage.spriteName = "qieye4";
                }
                mImage.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Detaches quit and tab clicks and drops the list and item callback; the selection list is
    /// emptied and set to null.
    /// </summary>
    public void Close()
    {
        if (mView != null)
        {
            UIEventListener.Get(mView.QuitBtn).onClick = null;
        }
        SetTagDelegate(null, null);
        mHeroList = null;
        OnClickItem = null;
        chooseIdleIdx.Clear();
        chooseIdleIdx = null;
    }
    /// <summary>
    /// Finds the visible card for the hero by Idx, marks it chosen, optionally darkens it, and for
    /// a forced hero optionally swaps its click handler and locks it with 10.
    /// </summary>
    public void SelectPoolHero(Hero hero, bool isUp, bool isforce = false, UIEventListener.VoidDelegate _OnForceHero = null, bool isBlack = false)
    {
        UI_Hero_Element_Logic tempHeroObj = GetPoolHeroByIdx(hero.Idx);
        if (tempHeroObj == null)
        {
            return;
        }
        tempHeroObj.SetChoose(isUp);
        if (isBlack)
        {
            tempHeroObj.SetHeroBlackSprite(true);
        }
        if (isforce)
        {//设置强制装备
            if (_OnForceHero != null)
            {//若有则换强制装备点击回调函数
                tempHeroObj.SetChooseDelegate(_OnForceHero);
            }
            tempHeroObj.SetForceLock(true, 10);
        }
    }
    /// <summary>
    /// Scans pages in order and stops at the first inactive page or card, since active cards fill
    /// each page from the front and padding cards are hidden at the end.
    /// </summary>
    public UI_Hero_Element_Logic GetPoolHeroByIdx(int heroidx)
    {
        UIGrid[] pageList = mView.HeroParent.GetComponentsInChildren<UIGrid>();
        for (int i = 0; i < pageList.Length; i++)
        {
            if (pageList[i].gameObject.activeSelf)
            {
                for (int j = 0; j < pageList[i].transform.childCount; j++)
                {
                    if (pageList[i].transform.GetChild(j).gameObject.activeSelf)
                    {
                        UI_Hero_Element_Logic heroObj = pageList[i].transform.GetChild(j).GetComponent<UI_Hero_Element_Logic>();
                        if (heroObj != null && heroObj.hero != null && heroObj.hero.Idx == heroidx)
                        {
                            return heroObj;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                break;
            }
        }
        return null;
    }
    /// <summary>
    /// Swaps the count label for the HP recovery timer and fills it at once; Update refreshes it
    /// later when HP is shown.
    /// </summary>
    public void EndlessTowerTile(string times)
    {
        mView.HeroCount.gameObject.SetActive(false);
        mView.HeroAddHPTime.gameObject.SetActive(true);
        SetAddHpTime();
    }
    /// <summary>
    /// Null until the hero tab builds its first card.
    /// </summary>
    public UI_Hero_Element_Logic HeroTemple
    {
        get
        {
            return mHeroTemple;
        }
    }
    public UI_SortElement_Logic.SortType LastSortType
    {
        get
        {
            return mLastSortType;
        }
    }
    #region 空闲武将处理
    /// <summary>
    /// 设置空闲武将处理
    /// </summary>
    /// <param name="btn"></param>
    private void _OnClickIdleBtns(GameObject btn)
    {
        // The pressed button is matched by reference to pick its label and index; no match gives
        // -1, i.e. None.
        int idx = -1;
        for (int i = 0; i < mView.IdleBtns.Length; i++)
        {
            if (btn == mView.IdleBtns[i])
            {
                mView.sureChooseName.text = IdleBtnsName[i];
                idx = i;
            }
        }
        mIdleEnum = (IdleDispose)idx;
        //显示
        idleType = IdleType.ChooseIdle;
        SetIdleType(idleType);
    }
    /// <summary>
    /// Returns to normal mode and empties the selection, but the chosen disposal is kept.
    /// </summary>
    public void _OnClickCloseBtn(GameObject btn)
    {
        //选择武将
        idleType = IdleType.HeroIdle;
        SetIdleType(idleType);
        //选择了空闲武将
       chooseIdleIdx.Clear();
    }
    /// <summary>
    /// The parameter named mType hides the UIType field here. Clears every card's selection mark
    /// without touching chooseIdleIdx, swaps the disposal row for confirm and cancel, and always
    /// starts with confirm disabled.
    /// </summary>
    private void SetIdleType(IdleType mType)
    {
        bool tempTrue = (mType == IdleType.HeroIdle);
        //设置武将操作按钮
        mView.IdleBtns[0].transform.parent.gameObject.SetActive(tempTrue);

        //选择空闲确定取消按钮
        mView.sureChooseBtn.transform.parent.gameObject.SetActive(!tempTrue);
        //可否选择空闲武将卡片
        if (mIdleList != null && mIdleList.Count > 0)
        {
            for (int i = 0; i < mIdleList.Count; i++)
            {
                mIdleList[i].SetIdleChooseSprit(!tempTrue);
                mIdleList[i].SetIdleChooseType(false);
                if (tempTrue)
                {//武将队列 则设置为点击选择空闲队列
                    mIdleList[i].SetDelegate(OnClickItem);
                }
                else
                {//选择空闲队列 则设置为选中与反选
                    mIdleList[i].SetDelegate(_OnChooseIdle);
                }
            }
        }
        // Tabs are hidden while choosing so the player cannot switch tab mid-selection.
        mView.Warrior_Tag.gameObject.SetActive(tempTrue);
        if (tempTrue)
        {
            RefeshTitleLabel(LTLocalization.Get(920840025, new object[] { idleNum }));
        }
        else
        {
            SetIdleNumShow(0);
        }
        GUIBridge.DeactiveBtn(mView.sureChooseBtn, false, Color.white);
        sureCollider = mView.sureChooseBtn.GetComponent<BoxCollider>();
        if (sureCollider != null)
        {
            sureCollider.enabled = false;
        }
    }
    /// <summary>
    /// 选择空闲武将
    /// </summary>
    /// <param name="btn"></param>
    private void _OnChooseIdle(GameObject btn)
    {
        // The click may come from a child of the card, so the component is looked up through the
        // parents.
        UI_HeroIdle_Logic temp = btn.transform.GetComponentInParent<UI_HeroIdle_Logic>();
        if (temp == null)
        {
            LogListener.LogError("btn.transform.GetComponent<UI_HeroIdle_Logic>()错误");
            return;
        }
        bool isChooseIdle = temp.ISChooseIdle;
        if (isChooseIdle)
        {
            if (chooseIdleIdx != null && chooseIdleIdx.Count > 0)
            {
                for (int i = 0; i < chooseIdleIdx.Count; i++)
                {
                    if (chooseIdleIdx[i] == temp.hero.Idx)
                    {
                        chooseIdleIdx.Remove(chooseIdleIdx[i]);
                        break;
                    }
                }
                this.SetIdleNumShow(chooseIdleIdx.Count);
                
            }
        }
        else
        {
            // E.g. with 10 already chosen, the 11th pick is refused.
            if (chooseIdleIdx.Count >= idleMaxNum)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920840035));
                return;
            }
            chooseIdleIdx.Add(temp.hero.Idx);
            SetIdleNumShow(chooseIdleIdx.Count);
        }

        SetChooseIdleType(temp, !isChooseIdle);
        if (chooseIdleIdx.Count > 0)
        {
            GUIBridge.ActiveBtn(mView.sureChooseBtn, false, Color.white);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.sureChooseBtn, false, Color.white);
        }
        if (sureCollider != null)
        {
            sureCollider.enabled = (chooseIdleIdx.Count > 0);
        }
    }
    /// <summary>
    /// After a rebuild, clears every mark and then marks, for each chosen Idx, the first unmarked
    /// card with that Idx; chosen Idx values with no card stay in the list. With nothing chosen,
    /// marks are left as they are.
    /// </summary>
    public void RefeshIdleType()
    {
        if (mIdleList.Count > 0)
        {
            if (chooseIdleIdx.Count > 0)
            {
                for (int i = 0; i < mIdleList.Count; i++)
                {
                    SetChooseIdleType(mIdleList[i], false);
                }
                for (int i = 0; i < chooseIdleIdx.Count; i++)
                {
                    for (int j = 0; j < mIdleList.Count; j++)
                    {
                        if (mIdleList[j].hero.Idx == chooseIdleIdx[i] && !mIdleList[j].ISChooseIdle)
                        {
                            SetChooseIdleType(mIdleList[j], true);
                            break;
                        }
                    }
                }
            }
        }
    }
    private void SetChooseIdleType(UI_HeroIdle_Logic temp, bool isChoose)
    {
        temp.SetIdleChooseType(isChoose);
    }
    /// <summary>
    /// E.g. 3 gives "3/10"; 10 gives the count wrapped in the label's red color markup, "10/10".
    /// </summary>
    private void SetIdleNumShow(int idleNum)
    {
        string idleNumStr = string.Empty;
        if (idleNum < idleMaxNum)
        {
            idleNumStr = idleNum + "/" + idleMaxNum;
        }
        else
        {
            idleNumStr = "[FF0000]" + idleNum + "[-]" + "/" + idleMaxNum;
        }
        RefeshTitleLabel(LTLocalization.Get(920840025, new object[] { idleNumStr }));
    }
    /// <summary>
    /// Arrow[0] is left. The target is NowDot plus or minus one, so with NowDot still -1 the right
    /// arrow goes to page 0 and the left gives -2.
    /// </summary>
    private void _OnClickArrow(GameObject btn)
    {
        bool isLeft = (btn == mView.Arrow[0]);
        pagePos = isLeft ? NowDot - 1 : NowDot + 1;
        if (mQueueType == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            PageUpDowm(pagePos, mView.HeroParent.transform);
        }
        else if (mQueueType == HeroTrainingUIController.WarriorQueueType.Idle)
        {
            PageUpDowm(pagePos, mView.IdleParent.transform);
        }
        SetSavePage();
    }
    /// <summary>
    /// 点击左右箭头切换页数
    /// </summary>
    /// <param name="nextTeam"></param>
    /// <param name="mTrans"></param>
    private void PageUpDowm(int nextTeam, Transform mTrans)
    {
        // An out-of-range page skips centering but still updates the arrows.
        UICenterOnChild pageParent = null;
        if (nextTeam >= 0 && nextTeam < mTrans.childCount)
        {
            pageParent = mTrans.GetComponent<UICenterOnChild>();
        }
        if (pageParent != null)
        {
            pageParent.CenterOn(mTrans.GetChild(nextTeam));
        }
        SetPageArrow(nextTeam, mTrans);
    }
    /// <summary>
    /// 设置两侧左右箭头状态
    /// </summary>
    /// <param name="nextTeam"></param>
    /// <param name="mTrans"></param>
    private void SetPageArrow(int nextTeam, Transform mTrans)
    {
        // With 3 pages, page 0 shows only the right arrow and page 2 only the left.
        mView.Arrow[0].SetActive((nextTeam > 0));
        mView.Arrow[1].SetActive((nextTeam < mTrans.childCount - 1));
    }
    #endregion

    /// <summary>
    /// Counts down to the next 05:00 local time: today if before 05:00, otherwise tomorrow. The
    /// tick difference, under a day, is wrapped in a DateTime only to read hours and minutes, e.g.
    /// at 22:30 it shows 06:30; seconds are dropped.
    /// </summary>
    private void SetAddHpTime()
    {
        DateTime startTime;
        string timeAddhp; 
        if (DateTime.Now.Hour < 5)
        {
            startTime =new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 5, 0, 0);
        }
        else
        {
            startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 5, 0, 0).AddDays(1);
        }
        DateTime finishTime = new DateTime(startTime.Ticks - DateTime.Now.Ticks);
       string finishTimeStr=finishTime.Hour.ToString("d2")+":"+ finishTime.Minute.ToString("d2");
       
        timeAddhp = LTLocalization.Get(920840026, new object[] { finishTimeStr }); //恢复时间 + finishTimeStr;
        mView.HeroAddHPTime.text = timeAddhp;
    }
}
