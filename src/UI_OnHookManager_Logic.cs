/*
 * Drives a tabbed window with seven sections. Each section has a header tab that shows a count and
 * a completion marker, and a panel whose item list is rebuilt from data the caller passes in.
 * OpenUI must run first: it caches the view component in mView, which every other method reads,
 * and it wires the tabs. Each Open* method then hides every panel except one and selects its tab
 * through OpenBottingWnd. It destroys the old clones next to a hidden template, clones the
 * template once per data entry, and repositions the grid. Click handling stays with the caller,
 * whose delegates are attached to the clones. A separate search cooldown is kept in mSearchEndTime
 * and mSearchCDTime and drives the team-task search button.
 */
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using System.Collections;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;
using System;

public class UI_OnHookManager_Logic : BaseUIView
{
    /// <summary>
    /// One header tab. It is serializable, so its fields are assigned on the view in the editor.
    /// The int arrays passed to it are read at indexes 0, 1 and 2, so each needs at least three
    /// entries.
    /// </summary>
    [System.Serializable]
    public class TagInfo
    {
        public UILabel[] TaskNum;        
        public GameObject Btn;
        public UISprite HasCompleteTips;
        /// <summary>
        /// Sets up a tab once, when the window opens. It writes the count text, attaches the
        /// caller's select handler, recolors the tab when its feature is closed, and shows or hides
        /// the completion marker.
        /// </summary>
        public void InitTag(int[] taskInfo, bool isFunctionOpen, UIEventListener.VoidDelegate selectDelegate)
        {
            for (int i = 0; i < TaskNum.Length; ++i)
            {
                // Every label in TaskNum receives the same text, built from taskInfo[0] and
                // taskInfo[1] through one localization key. For example, {3, 5, 0} fills both
                // values into that string.
                TaskNum[i].text = LTLocalization.Get(920000013, taskInfo[0], taskInfo[1]);
            }
            // Assigning onClick replaces any handler attached earlier, so opening the window again
            // does not stack handlers.
            UIEventListener.Get(Btn).onClick = selectDelegate;
            UIWidget[] widgets = Btn.GetComponentsInChildren<UIWidget>();
            if (widgets != null)
            {
                for (int i = 0; i < widgets.Length; ++i)
                {
                    // When the feature is closed, every widget under the button except labels is
                    // set to one fixed color, so the text keeps its own color. Open features are
                    // left as they are, so this step never undoes the color.
                    if(!isFunctionOpen && !(widgets[i] is UILabel))
                        widgets[i].color = new Color(0f, 1f, 1f, 1f);
                }
            }
            // The third entry acts as a count. Any positive value shows the marker, and zero or a
            // negative value hides it.
            if (taskInfo[2] > 0)
                HasCompleteTips.gameObject.SetActive(true);
            else
                HasCompleteTips.gameObject.SetActive(false);
        }

        /// <summary>
        /// The same text and marker update as InitTag, without rewiring the click or recoloring.
        /// Each Open* method calls it with fresh counts when its section is shown.
        /// </summary>
        public void UpdateInfo(int[] taskInfo)
        {
            for (int i = 0; i < TaskNum.Length; ++i)
            {
                TaskNum[i].text = LTLocalization.Get(920000013, taskInfo[0], taskInfo[1]);
            }
            if (taskInfo[2] > 0)
                HasCompleteTips.gameObject.SetActive(true);
            else
                HasCompleteTips.gameObject.SetActive(false);
            
        }

        //将要激活TAG标签
        public void ActiveTag()
        {
            // Switches the tab's UIToggle on. Nothing happens if the button has no toggle.
            UIToggle togl = Btn.GetComponent<UIToggle>();
            if (togl != null)
                togl.Set(true, true);
        }
    }

    /// <summary>
    /// Each value is cast to int to index mView.Templates, so the enum order must match that array.
    /// The tag list in OpenUI and the arrays passed to it follow the same order.
    /// </summary>
    public enum StayType
    {
        Kitchen,
        Smithy,
        ChapterBotting,
        Endless,
        TeamTask,
        Guild,
        QualityUpTask
    };

    /// <summary>
    /// Server time at which the search cooldown ends, compared against GameClient.ServerTime. It is
    /// set by OpenFormTeamTask and CreateFormTask.
    /// </summary>
    private long mSearchEndTime;
    /// <summary>
    /// Full length of the search cooldown, used as the divisor when the button fill is computed.
    /// Only OpenFormTeamTask sets it.
    /// </summary>
    private long mSearchCDTime;
    /// <summary>
    /// Fetched from the same GameObject in OpenUI. All other methods dereference it without a
    /// check.
    /// </summary>
    private UI_OnHookManager_View mView;

    #region --------事先初始化-----------------
    /// <summary>
    /// taskInfo and isFunctionOpen must have at least seven entries each, indexed in StayType
    /// order. Every tab receives the same selectTagDelegate, which gets the clicked button.
    /// </summary>
    public void OpenUI(int[][] taskInfo, bool[] isFunctionOpen,
                        UIEventListener.VoidDelegate selectTagDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        mView = gameObject.GetComponent<UI_OnHookManager_View>();

        UIEventListener.Get(mView.QuitBtnListener).onClick = closeDelegate;

        // The order of the list matters: item i is initialised from taskInfo[i] and
        // isFunctionOpen[i], matching the StayType order.
        List<TagInfo> taskNum = new List<TagInfo>();
        taskNum.Add(mView.KitchenTag);
        taskNum.Add(mView.SmithyTag);
        taskNum.Add(mView.ChapterBottingTag);
        taskNum.Add(mView.EndlessTowerTag);
        taskNum.Add(mView.FormTeamTag);
        taskNum.Add(mView.UnionTag);
        taskNum.Add(mView.QualityUpTag);

        for (int i = 0; i < taskNum.Count; i++)
        {
            taskNum[i].InitTag(taskInfo[i], isFunctionOpen[i],selectTagDelegate);
        }

        // The base open runs only after all tabs are filled, and the show animation runs last.
        base.OpenUI();

        ShowAnim();
    } 

    /// <summary>
    /// Plays the hide animation and asks the base class to close after 0.35 seconds.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        // The quit listener is cleared first, so a click during the hide animation cannot call
        // closeDelegate again.
        UIEventListener.Get(mView.QuitBtnListener).onClick = null;
        HideAnim();
        base.ClosedUI(0.35f);
    }
    #endregion

    #region -------------餐厅-------------------
    /// <summary>
    /// Shows the kitchen panel and rebuilds its list, one clone per entry. Clicking a clone calls
    /// guideDelegate, and pressing goods inside it goes to pressGoodsDelegate.
    /// </summary>
    public void OpenKitchenWnd(List<Notification> bottingList,int[] taskNum,
                                UIEventListener.VoidDelegate guideDelegate,
                                UIEventListener.BoolDelegate pressGoodsDelegate)
    { 
        OpenBottingWnd(StayType.Kitchen);

        mView.KitchenTag.UpdateInfo(taskNum);

        //刷新
        for (int i = 0; i < mView.Templates[(int)StayType.Kitchen].transform.parent.childCount; i++)
        {
            if (mView.Templates[(int)StayType.Kitchen].transform.parent.GetChild(i) != mView.Templates[(int)StayType.Kitchen].transform)
                Destroy(mView.Templates[(int)StayType.Kitchen].transform.parent.GetChild(i).gameObject);
        }

        GameObject lab = null;
        UI_OnHook_CookItem kitchenElement = null;
        for (int i = 0; i < bottingList.Count; ++i)
        {
            // Clones are named by list index, and the grid below sorts them by that name.
            lab = CreatInstance(StayType.Kitchen);
            lab.name = i.ToString();
            kitchenElement = lab.GetComponent<UI_OnHook_CookItem>();
            // Every entry must really be a KitchenBotting, or the cast throws.
            kitchenElement.SetValue((KitchenBotting)bottingList[i], pressGoodsDelegate);
            UIEventListener.Get(lab).onClick = guideDelegate;
        }
        // lab stays null only when bottingList is empty, and then the grid is not repositioned.
        if (lab != null)
        {
            UIGrid uiG = lab.GetComponentInParent<UIGrid>();
            // Alphabetic sorting compares the names as text, so with ten or more items "10" sorts
            // before "2".
            uiG.sorting = UIGrid.Sorting.Alphabetic;
            uiG.repositionNow = true;
            uiG.enabled = true;
        }
    }
    #endregion

    #region --------铸造---------------
    /// <summary>
    /// Same rebuild as the kitchen panel, using the smithy template. Here the index is also passed
    /// to each element, and the grid keeps its own sorting setting.
    /// </summary>
    public void OpenSmithy(List<Notification> bottingList, int[] taskNum, 
                            UIEventListener.VoidDelegate guideDelegate,
                            UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        OpenBottingWnd(StayType.Smithy);
        mView.SmithyTag.UpdateInfo(taskNum);

        for (int i = 0; i < mView.Templates[(int)StayType.Smithy].transform.parent.childCount; i++)
        {
            if (mView.Templates[(int)StayType.Smithy].transform.parent.GetChild(i) != mView.Templates[(int)StayType.Smithy].transform)
                Destroy(mView.Templates[(int)StayType.Smithy].transform.parent.GetChild(i).gameObject);
        }

        GameObject lab = null;
        UI_OnHook_CompoundElement compoundElement = null;
        for (int i = 0; i < bottingList.Count; ++i)
        {
            lab = CreatInstance(StayType.Smithy);
            lab.name = i +"";
            compoundElement = lab.GetComponent<UI_OnHook_CompoundElement>();
            // Smithy entries are cast to KitchenBotting as well, so they must be of that type.
            compoundElement.SetValue((KitchenBotting)bottingList[i], pressGoodsDelegate, i);
            UIEventListener.Get(lab).onClick = guideDelegate;
        }
        if (lab != null)
        {
            var parent = lab.GetComponentInParent<UIGrid>();
            parent.repositionNow = true;
            parent.enabled = true;
        }
    }
    #endregion

    #region -------章节挂机-------
    /// <summary>
    /// Shows the chapter panel, rebuilds one button per entry, and shows the add button only while
    /// fewer entries exist than maxBotting allows.
    /// </summary>
    public void OpenChapterBotting(List<Notification> bottingList, int[] taskNum, int maxBotting, 
                                    UIEventListener.VoidDelegate rakeDelegate, UIEventListener.VoidDelegate createGuideDelegate)
    {
        OpenBottingWnd(StayType.ChapterBotting);

        mView.ChapterBottingTag.UpdateInfo(taskNum);

        UIEventListener.Get(mView.RakeFreeBtn).onClick = createGuideDelegate;

        // With maxBotting 3: a count of 2 shows the add button; a count of 3 hides it with no tip;
        // a count of 4 hides it and shows a system tip.
        if (maxBotting > bottingList.Count)
            mView.RakeFreeBtn.gameObject.SetActive(true);
        else
        {
            mView.RakeFreeBtn.gameObject.SetActive(false);
            if(maxBotting < bottingList.Count)
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920720082), null, false);
        }

        //刷新
        for (int i = 0; i < mView.Templates[(int)StayType.ChapterBotting].transform.parent.childCount; i++)
        {
            // The add button lives under the same parent as the clones, so it is excluded from the
            // cleanup along with the template.
            if (mView.Templates[(int)StayType.ChapterBotting].transform.parent.GetChild(i) != mView.Templates[(int)StayType.ChapterBotting].transform
                && mView.Templates[(int)StayType.ChapterBotting].transform.parent.GetChild(i) != mView.RakeFreeBtn.transform)
                Destroy(mView.Templates[(int)StayType.ChapterBotting].transform.parent.GetChild(i).gameObject);
        }

        GameObject btn = null;
        UI_OnHook_ChapterBottingItem bottingBtn = null;

        for (int i = 0; i < bottingList.Count; ++i)
        {
            btn = CreatInstance(StayType.ChapterBotting);
            // Here the clones are named by entry Idx, not by index, so the alphabetic sort below
            // orders them by Idx as text.
            btn.name = bottingList[i].Idx.ToString();
            bottingBtn = btn.GetComponent<UI_OnHook_ChapterBottingItem>();
            if (bottingBtn != null)
            {
                // Entries must be ChapterBotting for this cast. The item's AddSpeed child and the
                // whole button share rakeDelegate, which tells them apart by the GameObject it
                // receives.
                bottingBtn.SetRakeValue((ChapterBotting)bottingList[i]);
                if (bottingBtn.AddSpeed != null)
                    UIEventListener.Get(bottingBtn.AddSpeed).onClick = rakeDelegate;
            }
            UIEventListener.Get(btn).onClick = rakeDelegate;
        }
        if (btn != null)
        {
            var grid = btn.transform.parent.GetComponent<UIGrid>();
            grid.sorting = UIGrid.Sorting.Alphabetic;
            grid.repositionNow = true;
            grid.enabled = true;
        }
    } 

    /// <summary>
    /// Switches from the tab view to a map of chapters that can still be added. If the player has
    /// no heirloom with limitID, it only shows a tip and returns.
    /// </summary>
    public void CreateChapterBotting(int mainChapterId, int limitID, List<int> chapterBottingList,
                                     List<Chapters> allChapterBotting, UIEventListener.VoidDelegate chapterBottingDelegate)
    {
        Heirloom heir = PlayerPrefsBridge.Instance.GetHeirloomById(limitID);
        // When the player lacks the heirloom, a copy of the goods is fetched just to read its
        // Description3 for the tip. Nothing in the window changes.
        if (heir == null)
        {
            heir = (Heirloom)GoodsFetcher.GetGoodsCopy(limitID);
            if (heir != null)
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920720083, heir.Description3), null, false);
            return;
        }

        // All section panels are hidden, because the map panel replaces them.
        mView.KitchenInfoWnd.SetActive(false);
        mView.SmithyInfoWnd.SetActive(false);
        mView.ChapterBottingInfoWnd.SetActive(false);
        mView.EndlessInfoWnd.SetActive(false);
        mView.TeamInfoWnd.SetActive(false);
        mView.GuildTaskWnd.SetActive(false);
        mView.QualityUpInfoWnd.SetActive(false);

        UI_OnHook_ChapterBottingItem chapter = mView.MapTemple.GetComponent<UI_OnHook_ChapterBottingItem>();
        if (chapter != null)
            chapter.Init();

        Transform parent = mView.MapTemple.transform.parent;
        List<GameObject> lis = new List<GameObject>();
        // Children are collected first and destroyed in a second loop. DestroyImmediate removes
        // each child at once, so destroying inside the index loop would shift the indexes.
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) != mView.MapTemple.transform)
                lis.Add(parent.GetChild(i).gameObject);
        }
        for (int i = 0; i < lis.Count; i++)
        {
            DestroyImmediate(lis[i]);
        }
        lis.Clear();

        Chapters chapterGoods = null;
        GameObject obj = null;
        // After the immediate destruction above, only the template is left, so the count is 1 and
        // the list is built.
        if (parent.childCount <= 1)
        {
            for (int i = 0; i < allChapterBotting.Count; ++i)
            {
                // A chapter is listed when its Idx is below mainChapterId, it is not in
                // chapterBottingList, and IsBotting is true. For example, with mainChapterId 5 and
                // list {2}, chapters 1, 3 and 4 qualify if they allow it.
                if (allChapterBotting[i].Idx < mainChapterId)
                {
                    chapterGoods = allChapterBotting[i];
                    if (chapterGoods != null && !chapterBottingList.Contains(chapterGoods.Idx) && chapterGoods.IsBotting)
                    { 
                        obj = GameObject.Instantiate(mView.MapTemple) as GameObject;
                        obj.name = chapterGoods.Idx.ToString();
                        obj.transform.SetParent(parent);
                        obj.transform.localScale = Vector3.one;
                        obj.transform.localPosition = Vector3.zero;
                        obj.SetActive(true);
                        chapter = obj.GetComponent<UI_OnHook_ChapterBottingItem>();    
                        chapter.SetMapValue(chapterGoods);
                        UIEventListener.Get(obj).onClick = chapterBottingDelegate;
                    }
                }
            }  
        }
       
        // The tab view, tags and title are hidden and the map panel is shown. IsRakeMapPanelActive
        // reverses this.
        mView.HookManager.SetActive(false);
        mView.TagParent.SetActive(false);
        mView.HookTitle.SetActive(false);
        mView.RakeMapPanel.SetActive(true);

        // The grid is searched from the template upward, so a missing grid only skips the
        // reposition.
        UIGrid grid = NGUITools.FindInParents<UIGrid>(mView.MapTemple);
        if (grid != null)
        { 
            grid.repositionNow = true;
            grid.enabled = true;
        }
    }

    //检查章节挂机块是否正处于激活状态,并返回之前的状态
    public bool IsRakeMapPanelActive()
    {
        // Returns whether the chapter map was open. If it was, it closes the map and restores the
        // chapter panel, tabs and title, so a true result means this call consumed the back step.
        bool returnValue = mView.RakeMapPanel.activeSelf;
        if (returnValue)
        {
            mView.RakeMapPanel.SetActive(false);
            mView.HookManager.SetActive(true);
            mView.ChapterBottingInfoWnd.SetActive(true);
            mView.TagParent.SetActive(true);
            mView.HookTitle.SetActive(true);
        }
        return returnValue;
    }

    #endregion

    #region -------------组队任务-------------------

    /// <summary>
    /// Shows the team panel, stores the search cooldown, and rebuilds one card per task. Each card
    /// gets a portrait that is created separately and set to follow it.
    /// </summary>
    public void OpenFormTeamTask(List<Notification> taskInfoList, int[] taskNum, 
                                 long searchEndTime, long searchCDTime,
                                 UIEventListener.VoidDelegate searchTaskDelegate, 
                                 UIEventListener.VoidDelegate selectHeroDelegate, 
                                 UIEventListener.VoidDelegate receiveTaskDelegate,
                                 UIEventListener.BoolDelegate showRewardDelegate)
    {
        OpenBottingWnd(StayType.TeamTask);

        mView.FormTeamTag.UpdateInfo(taskNum);

        UIEventListener.Get(mView.SearchFormTaskBtn.gameObject).onClick = searchTaskDelegate;
        // taskNum[0] is the current count and taskNum[1] the maximum. For example, {2, 5} shows
        // "2/5" and passes 5 into the max text.
        mView.FormTaskMaxNum.text = LTLocalization.Get(920720084, taskNum[1]);
        mView.FormTaskNumInfo.text = taskNum[0] + "/" + taskNum[1];
        mSearchEndTime = searchEndTime;
        mSearchCDTime = searchCDTime;

        mView.FormTaskMaxNum.MakePixelPerfect();

        // This must come after the two fields are set, because it reads them.
        UpdateSearchBtnState();

        //初始化组队UI
        Transform parentWidgets = mView.FormTaskParent.transform;
        List<GameObject> taskBtnToDestroy = new List<GameObject>();

        // Old cards are collected under the card parent. Old portraits live under the template
        // portrait's parent and are found by "_Portrait" in their names, which covers both naming
        // schemes used in this class.
        for (int i = 0; i < parentWidgets.childCount; ++i)
        {
            if (parentWidgets.GetChild(i) != mView.FormTaskTemplate.transform)
                taskBtnToDestroy.Add(parentWidgets.GetChild(i).gameObject);                
        }
        parentWidgets = mView.FormTaskTemplate.PlayerPortraitIcon.transform.parent;
        for (int i = 0; i < parentWidgets.childCount; ++i)
        {
            if (parentWidgets.GetChild(i).name.Contains("_Portrait"))
                taskBtnToDestroy.Add(parentWidgets.GetChild(i).gameObject);
        }

        for (int i = 0; i < taskBtnToDestroy.Count; i++)
        {           
            // Immediate destruction leaves only the template before the new cards are added and
            // repositioned.
            DestroyImmediate(taskBtnToDestroy[i]);
        }

        taskBtnToDestroy.Clear();

        if (taskInfoList != null && taskInfoList.Count > 0)
        {         
            UI_Expedition_FormTeam formTeam = null;
            UI_ClipTexture clipTexture = null;
            GameObject obj = null;
            List<UI_Expedition_FormTeam> formTeamList = new List<UI_Expedition_FormTeam>();
            for (int i = 0; i < taskInfoList.Count; ++i)
            {
                // Instantiating the component clones its whole GameObject. The clone is named by
                // task Idx, so UpdateFormTaskInfo can find it later.
                formTeam = Instantiate(mView.FormTaskTemplate) as UI_Expedition_FormTeam;
                formTeam.transform.parent = mView.FormTaskParent.transform;
                formTeam.transform.localScale = Vector3.one;
                formTeam.transform.localPosition = Vector3.zero;
                // Cards here are named by task id.
                formTeam.name = taskInfoList[i].Idx + "";
                formTeam.gameObject.SetActive(true);

                //初始化人物头像
                obj = Instantiate(mView.FormTaskTemplate.PlayerPortraitIcon.gameObject) as GameObject;
                clipTexture = obj.GetComponent<UI_ClipTexture>();
                clipTexture.transform.parent = mView.FormTaskTemplate.PlayerPortraitIcon.transform.parent;
                clipTexture.transform.localScale = Vector3.one;
                clipTexture.transform.localPosition = Vector3.zero;
                clipTexture.name = i + "_Portrait";
                clipTexture.FollowParent = formTeam.transform;
                clipTexture.gameObject.SetActive(true);

                formTeam.PlayerPortraitIcon = clipTexture;

                formTeam.InitTask((CrusadeBotting)taskInfoList[i], selectHeroDelegate, receiveTaskDelegate, showRewardDelegate);
                // Group numbers start at 1, in list order.
                formTeam.SetTweenerGroup(formTeam.gameObject, i + 1);
                formTeamList.Add(formTeam);
            }

            // Relations are set in a second pass, because SetGroupsRelation needs the complete
            // list of cards.
            for (int i = 0; i < formTeamList.Count; ++i)
            {
                formTeamList[i].SetGroupsRelation(formTeamList, i + 1); //编号从1开始
            }
        }
        mView.FormTaskParent.repositionNow = true;
        mView.FormTaskParent.Reposition();
    }

    /// <summary>
    /// Finds the card whose name equals the task Idx and refreshes it. Nothing happens if no such
    /// card exists.
    /// </summary>
    public void UpdateFormTaskInfo(CrusadeBotting taskInfo)
    {
        Transform parentTransform = mView.FormTaskParent.transform.Find(taskInfo.Idx + "");
        if (parentTransform != null)
        {
            UI_Expedition_FormTeam formTeam = parentTransform.GetComponent<UI_Expedition_FormTeam>();
            if (formTeam != null)
                formTeam.UpdateTaskInfo(taskInfo);
        }
    }

    private void UpdateSearchCD()
    {
        // The fill grows as the cooldown runs out. For example, with a cooldown of 600 and 150
        // left, the fill is 1 - 150/600 = 0.75.
        mView.SearchFormTaskBtn.fillAmount = 1 - (float)(mSearchEndTime - GameClient.ServerTime) / mSearchCDTime;
        mView.SearchBtnCDTime.text = LTLocalization.Get(920720051, GUIBridge.ConvertToTimeString(mSearchEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
        // Once time is up, control returns to UpdateSearchBtnState, which takes its ready branch.
        // That branch does not call back here, so the two methods do not loop.
        if (mSearchEndTime <= GameClient.ServerTime)
        { 
            UpdateSearchBtnState();
        }
    }

    /// <summary>
    /// Ready: full fill, clickable, countdown hidden, title centred. Cooling down: collider off,
    /// countdown shown, title moved up 13 units, and the fill set at once by UpdateSearchCD.
    /// </summary>
    private void UpdateSearchBtnState()
    {
        Collider collider = mView.SearchFormTaskBtn.GetComponent<Collider>();
        if (mSearchEndTime <= GameClient.ServerTime)
        {
            mView.SearchFormTaskBtn.fillAmount = 1;
            collider.enabled = true;
            mView.SearchBtnCDTime.gameObject.SetActive(false);
            mView.SearchBtnTitle.transform.localPosition = Vector3.zero;
        }
        else
        {
            mView.SearchBtnTitle.transform.localPosition = Vector3.up * 13;
            mView.SearchBtnCDTime.gameObject.SetActive(true);
            mView.SearchFormTaskBtn.fillAmount = 0;
            collider.enabled = false;
            UpdateSearchCD();
        }

    }

    /// <summary>
    /// Adds one card without clearing the others, then renumbers every card's group. mSearchCDTime
    /// keeps the value from the last OpenFormTeamTask.
    /// </summary>
    public void CreateFormTask(int[] taskNum, long searchEndTime, Notification taskInfo,
                                UIEventListener.VoidDelegate chooseHeroDelegate, UIEventListener.VoidDelegate receiveTaskDelegate, UIEventListener.BoolDelegate showRewardDelegate)
    {
        // Unlike OpenFormTeamTask, the count text here is built through a localization key from
        // the same two numbers.
        mView.FormTaskNumInfo.text = LTLocalization.Get(920000013, taskNum[0], taskNum[1]);
        mSearchEndTime = searchEndTime;

        UI_Expedition_FormTeam formTeam = null;
        formTeam = Instantiate(mView.FormTaskTemplate) as UI_Expedition_FormTeam;
        formTeam.transform.parent = mView.FormTaskParent.transform;
        formTeam.transform.localScale = Vector3.one;
        formTeam.transform.localPosition = Vector3.zero;
        formTeam.name = taskInfo.Idx + "";
        formTeam.gameObject.SetActive(true);
        GameObject obj = Instantiate(mView.FormTaskTemplate.PlayerPortraitIcon.gameObject);
        UI_ClipTexture clipTexture = obj.GetComponent<UI_ClipTexture>();
        clipTexture.transform.parent = mView.FormTaskTemplate.PlayerPortraitIcon.transform.parent;
        clipTexture.transform.localScale = Vector3.one;
        clipTexture.transform.localPosition = Vector3.zero;
        // The portrait is named by Idx rather than by index, and still contains "_Portrait" for
        // the cleanup.
        clipTexture.name = taskInfo.Idx + "_Portrait";
        clipTexture.FollowParent = formTeam.transform;
        clipTexture.gameObject.SetActive(true);
        formTeam.PlayerPortraitIcon = clipTexture;
        formTeam.InitTask((CrusadeBotting)taskInfo, chooseHeroDelegate, receiveTaskDelegate, showRewardDelegate);

        int count = mView.FormTaskParent.transform.childCount;
        int groupNum = 1;
        Transform item = null;
        UI_Expedition_FormTeam tween = null;
        List<UI_Expedition_FormTeam> tweenList = new List<UI_Expedition_FormTeam>();
        // Groups are renumbered in child order, skipping the template and any child without a card
        // component. With the template, two old cards and the new one, they become 1, 2 and 3.
        for (int i = 0; i < count; ++i)
        {
            item = mView.FormTaskParent.transform.GetChild(i);
            if (item == mView.FormTaskTemplate.transform)
                continue;
            tween = item.GetComponent<UI_Expedition_FormTeam>();
            if (tween == null)
                continue;
            tween.SetTweenerGroup(item.gameObject, groupNum);
            tweenList.Add(tween);
            groupNum++;
        }

        for (int i = 0; i < tweenList.Count; ++i)
        {
            tweenList[i].SetGroupsRelation(tweenList,i + 1); //编号从1开始
        }
    
        mView.FormTaskParent.Reposition();

        // The button state is refreshed last, using the new end time.
        UpdateSearchBtnState();
    }

    #endregion

    #region-------------同盟任务-----------

    /// <summary>
    /// Shows the guild panel and refreshes its tab. The task list itself is filled by
    /// OpenGuildTaskPage.
    /// </summary>
    public void InitGuild(int[] taskNum)
    {
        OpenBottingWnd(StayType.Guild);
        mView.UnionTag.UpdateInfo(taskNum);
    }

    /// <summary>
    /// Resets the guild task panel: it sets the tips by role, hides the action buttons, and clears
    /// old entries and portraits.
    /// </summary>
    public void OpenGuildTaskPage(List<GuildTask> themeTaskList, int guildLv, GuildMember.GuildMemberType playerPost, UIEventListener.VoidDelegate selectTaskDelegate)
    {
        mView.GuildTaskWnd.SetActive(true);
        // Only the two member types named here get the not-started tip; every other member sees
        // the waiting tip.
        bool allowTaskChange = playerPost == GuildMember.GuildMemberType.TuanZhang || playerPost == GuildMember.GuildMemberType.FuTuanZhang;
        mView.GuildTask_WaitOfficerSelectTaskTips.SetActive(!allowTaskChange);
        mView.GuildTask_TaskNotstartedTips.SetActive(allowTaskChange);
        // These tips and buttons are hidden for every role.
        mView.GuildTask_TaskUnderWayTips.SetActive(false);
        mView.GuildTask_ChangeTaskBtn.SetActive(false);
        mView.GuildTask_GiveUpTaskBtn.SetActive(false);
        mView.GuildTask_TaskRuleTips.gameObject.SetActive(false);

        Transform parent = mView.GuildTask_TaskListParent.transform;

        List<Transform> removeInstances = new List<Transform>();
        removeInstances.Add(mView.GuildTask_TaskTemplate.transform);
        removeInstances.Add(mView.GuildTask_TaskThemeTemplate.transform);
        // The list parent is passed to GUIBridge.ClearChildren together with the two templates.
        GUIBridge.ClearChildren(parent, removeInstances);

        List<GameObject> removes = new List<GameObject>();

        // Portraits are siblings of the template portrait and are removed by name, as in the team
        // panel.
        parent = mView.GuildTask_TaskTemplate.PlayerPortraitIcon.transform.parent;
        for (int i = 0; i < parent.childCount; ++i)
        {
            if (parent.GetChild(i).name.Contains("_Portrait"))
                removes.Add(parent.GetChild(i).gameObject);
        }

        for (int i = 0; i < removes.Count; i++)
        {
            DestroyImmediate(removes[i]);
        }

        removes.Clear();
        mView.GuildTask_TaskThemeTemplate.gameObject.SetActive(false);

        mView.GuildTask_TaskListParent.Reposition();
    }

    /// <summary>
    /// Hides the guild panel and clears the give-up button listener.
    /// </summary>
    public void QuitGuildTask()
    {
        mView.GuildTaskWnd.SetActive(false);
        UIEventListener.Get(mView.GuildTask_GiveUpTaskBtn).onClick = null;
    }

    public void _OnShowRuleDelegate(GameObject btn, bool pressState)
    {
    }
    #endregion

    #region-------------上品任务-----------
    /// <summary>
    /// Rebuilds the quality-up list. One item plus a following portrait is created per task, named
    /// by index.
    /// </summary>
    public void OpenQualityUpTask(List<Notification> takeList, int[] taskNum, UIEventListener.VoidDelegate startTaskDelegate, UIEventListener.VoidDelegate receiveTaskDelegate, UIEventListener.VoidDelegate addSpeedCompleteTaskDelegate)
    {
        OpenBottingWnd(StayType.QualityUpTask);

        mView.QualityUpTag.UpdateInfo(taskNum);

        List<GameObject> lis = new List<GameObject>();
        Transform parent = mView.QualityUpTaskParent.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i) != mView.QualityUpTaskTemplate.transform)
                lis.Add(parent.GetChild(i).gameObject);
        }
        parent = mView.QualityUpTaskTemplate.HeroIcon.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name.Contains("_Portrait"))
                lis.Add(parent.GetChild(i).gameObject);
        }

        for (int i = 0; i < lis.Count; i++)
        {
            DestroyImmediate(lis[i]);
        }
        lis.Clear();

        if (takeList != null && takeList.Count > 0)
        {
            UpHeroBotting ti = null;
            UI_Expedition_QualityUp itemInstantiate = null;
            GameObject obj = null;
            UI_ClipTexture clip = null;
            for (int i = 0; i < takeList.Count; i++)
            {
                // Every entry must be an UpHeroBotting for this cast.
                ti = (UpHeroBotting)takeList[i];
                itemInstantiate = Instantiate(mView.QualityUpTaskTemplate) as UI_Expedition_QualityUp;
                itemInstantiate.transform.parent = mView.QualityUpTaskParent.transform;
                itemInstantiate.transform.localScale = Vector3.one;
                itemInstantiate.transform.localPosition = Vector3.zero;
                itemInstantiate.name = i + "";
                itemInstantiate.gameObject.SetActive(true);

                //初始化人物头像
                obj = Instantiate(mView.QualityUpTaskTemplate.HeroIcon.gameObject) as GameObject;
                clip = obj.GetComponent<UI_ClipTexture>();
                clip.transform.parent = mView.QualityUpTaskTemplate.HeroIcon.transform.parent;
                clip.transform.localScale = Vector3.one;
                clip.transform.localPosition = Vector3.zero;
                clip.name = i + "_Portrait";
                clip.FollowParent = itemInstantiate.transform;
                clip.gameObject.SetActive(true);

                itemInstantiate.HeroIcon = clip;
                // ti.EndTime == 0 is passed as its own flag, next to the end time itself.
                itemInstantiate.InitTask(ti, ti.EndTime == 0, ti.EndTime, startTaskDelegate, receiveTaskDelegate, addSpeedCompleteTaskDelegate);
            }    
        }
        mView.QualityUpTaskParent.Reposition();
    }

    /// <summary>
    /// Shows the confirmation popup. The confirm button is renamed to botID, so confirmDelegate can
    /// read the task id from the clicked button's name.
    /// </summary>
    public void OpenQualityTaskBeginTips(Hero oriHero, Hero newHero, int successRate, int botID, UIEventListener.VoidDelegate confirmDelegate)
    {
        mView.MaskSureQualityUpTaskTips.SetActive(true);
        mView.QUTIPS_ConfirmBtn.name = botID + "";
        mView.QUTIPS_OriHero.SetValue(oriHero, false);
        mView.QUTIPS_NewHero.SetValue(newHero, false);
        mView.QUTIPS_SuccessRate.text = LTLocalization.Get(920720039, successRate);

        UIEventListener.Get(mView.QUTIPS_ConfirmBtn).onClick = confirmDelegate;
        // Cancel closes the popup through the handler below.
        UIEventListener.Get(mView.QUTIPS_CancleBtn).onClick = _OnCloseQualityTaskBeginTips;
    }

    /// <summary>
    /// Clears both popup listeners before hiding it, so stale handlers do not fire when it is shown
    /// again.
    /// </summary>
    public void _OnCloseQualityTaskBeginTips(GameObject btn)
    {
        UIEventListener.Get(mView.QUTIPS_ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.QUTIPS_CancleBtn).onClick = null;
        mView.MaskSureQualityUpTaskTips.SetActive(false);
    }

    /// <summary>
    /// Finds the item whose BotInfo.Idx equals id and animates it out. If no item matches, a system
    /// tip is shown instead.
    /// </summary>
    public void RemoveQualityUpTask(int id, UIEventListener.VoidDelegate completeRemoveDelegate)
    {
        GameObject move = null;
        Transform parent = mView.QualityUpTaskParent.transform;
        UI_Expedition_QualityUp up = null;
        for (int i = 0; i < parent.childCount; i++)
        {
            up = parent.GetChild(i).GetComponent<UI_Expedition_QualityUp>();
            // The checks skip the template and any child without the component or without BotInfo,
            // and stop at the first match.
            if (up != null && up.BotInfo != null && up.BotInfo.Idx == id)
            {
                move = parent.GetChild(i).gameObject;
                break;
            }
        }
        if (move != null)
        {
            StartCoroutine(_RemoveQualityUpTask(move, completeRemoveDelegate));
        }
        else
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920720085), null, false);

    }

    /// <summary>
    /// Slides the item out, destroys it and repositions the list. The protect mask stays up
    /// throughout, and the caller is notified with the quality-up tab button.
    /// </summary>
    IEnumerator _RemoveQualityUpTask(GameObject task, UIEventListener.VoidDelegate completeRemoveDelegate)
    {
        mView.QualityUpPortectMask.SetActive(true);
        // WaitForSeconds(0) still yields, so the move starts on a later frame.
        yield return new WaitForSeconds(0);
        Hashtable moveParam = new Hashtable();
        // Local target at x 1050, keeping the item's current y.
        moveParam.Add("position", new Vector3(1050, task.transform.localPosition.y));
        moveParam.Add("time", 0.3f);
        moveParam.Add("islocal", true);
        moveParam.Add("easetype", iTween.EaseType.easeOutCirc);
       
        iTween.MoveTo(task, moveParam);

        // Waits 0.31 seconds, just past the 0.3-second move, so the item is destroyed only after
        // the move has finished.
        yield return new WaitForSeconds(0.31f);

        task.SetActive(false);
        DestroyImmediate(task);
       
        mView.QualityUpTaskParent.Reposition();
        mView.QualityUpPortectMask.SetActive(false);
        // completeRemoveDelegate may be null. When given, it receives the quality-up tab button
        // rather than the removed item.
        if (completeRemoveDelegate != null)
            completeRemoveDelegate(mView.QualityUpTag.Btn);
    }
    #endregion

    /// <summary>
    /// Clones the template for the section under the template's parent, resets scale and position,
    /// and activates the clone, since templates may be inactive.
    /// </summary>
    private GameObject CreatInstance(StayType type)
    {
        GameObject lab = mView.Templates[(int)type];
        GameObject tempLab = GameObject.Instantiate(lab) as GameObject;
        tempLab.transform.SetParent(lab.transform.parent);
        tempLab.transform.localScale = Vector3.one;
        tempLab.transform.localPosition = Vector3.zero;
        tempLab.SetActive(true);
        return tempLab;
    }

    //type模块类型
    private void OpenBottingWnd(StayType type)
    {
        // Every panel is hidden first, so exactly one panel ends up active. Endless is reachable
        // only through this switch.
        mView.KitchenInfoWnd.SetActive(false);
        mView.SmithyInfoWnd.SetActive(false);
        mView.ChapterBottingInfoWnd.SetActive(false);
        mView.EndlessInfoWnd.SetActive(false);
        mView.TeamInfoWnd.SetActive(false);
        mView.GuildTaskWnd.SetActive(false);
        mView.QualityUpInfoWnd.SetActive(false);

        switch (type)
        {
            case StayType.Kitchen:
                mView.KitchenInfoWnd.SetActive(true);
                mView.KitchenTag.ActiveTag();
            break;
            case StayType.Smithy:
                mView.SmithyInfoWnd.SetActive(true);
                mView.SmithyTag.ActiveTag();
            break;
            case StayType.ChapterBotting:
                mView.ChapterBottingInfoWnd.SetActive(true);
                mView.ChapterBottingTag.ActiveTag();
            break;
            case StayType.Endless:
                mView.EndlessInfoWnd.SetActive(true);
                mView.EndlessTowerTag.ActiveTag();
            break;
            case StayType.TeamTask:
                mView.TeamInfoWnd.SetActive(true);
                mView.FormTeamTag.ActiveTag();
            break;
            case StayType.Guild:
                mView.GuildTaskWnd.SetActive(true);
                mView.UnionTag.ActiveTag();
            break;
            case StayType.QualityUpTask:
                mView.QualityUpInfoWnd.SetActive(true);
                mView.QualityUpTag.ActiveTag();
            break;
        }
            
    }

    /// <summary>
    /// Returns the parent of the section's template, which holds that section's clones.
    /// </summary>
    public Transform GetTemplateParent(StayType type)
    {
        Transform parent = null;
        parent = mView.Templates[(int)type].transform.parent;
        return parent;
    }

    public void ShowAnim()
    {
        // The top controller changes run even when no UIAnimator is present.
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        UIAnimator animator = gameObject.GetComponent<UIAnimator>();
        if(animator == null)
            return;
        animator.ShowAnim();
    }

    /// <summary>
    /// Does nothing when the GameObject has no UIAnimator.
    /// </summary>
    public void HideAnim()
    {
        UIAnimator animator = gameObject.GetComponent<UIAnimator>();
        if (animator == null)
            return;
        animator.HideAnim(true);
    }

    #region -----------------------挂机TAG获取-------------------
    /// <summary>
    /// 厨房标签
    /// </summary>
    public TagInfo KitchenTag
    {
        // Each tag property passes straight through to the view, so it needs mView set by OpenUI.
        get
        {
            return mView.KitchenTag;
        }
    }

    /// <summary>
    /// 铸造标签 
    /// </summary>
    public TagInfo SmithyTag
    {
        get
        {
            return mView.SmithyTag;
        }
    }

    /// <summary>
    /// 章节标签
    /// </summary>
    public TagInfo ChapterBottingTag
    {
        get
        {
            return mView.ChapterBottingTag;
        }
    }

    /// <summary>
    /// 无尽之塔标签
    /// </summary>
    public TagInfo EndlessTowerTag
    {
        get
        {
            return mView.EndlessTowerTag;
        }
    }

    /// <summary>
    /// 组队活动标签
    /// </summary>
    public TagInfo FormTeamTag
    {
        get
        {
            return mView.FormTeamTag;
        }
    }

    /// <summary>
    /// 同盟任务
    /// </summary>
    public TagInfo UnionTag
    {
        get
        {
            return mView.UnionTag;
        }
    }
    
    /// <summary>
    /// 上品任务
    /// </summary>
    public TagInfo QualityUpTag
    {
        get
        {
            return mView.QualityUpTag;
        }
    }
    #endregion
    /// <summary>
    /// Reads activeSelf, so it reports the panel's own flag, not whether it is visible in the
    /// hierarchy.
    /// </summary>
    public bool KitchenInfoWndActiveState
    {
        get
        {
            return mView.KitchenInfoWnd.activeSelf;
        }
    }
}
