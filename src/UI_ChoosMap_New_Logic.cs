/*
 * Runs a map-selection screen. OpenUI binds the caller's delegates to view buttons, and later
 * Refresh* calls redraw the title, stamina count, chapter reward chest, chapter dropdown,
 * level-selection panel and difficulty popup. Every method reads mView, which only OpenUI assigns,
 * so OpenUI must run before any other call. RefreshTitle switches the header between three
 * TitleState layouts. The chapter dropdown's open and close handlers move between the Open and
 * Close layouts, and the close path restores the cached map strings. Update refreshes the elite
 * countdown on every second frame. The boss panel methods swap the quit button's handler and
 * toggle the level and activity parts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// Inherits BaseUIView, calls its OpenUI, ShowUI and ClosedUI, and overrides its Update.
/// </summary>
public class UI_ChoosMap_New_Logic : BaseUIView
{
    /// <summary>
    /// RefreshTitle maps these states to visibility. None shows only MapChangeName, with a
    /// localized text, and hides the chapter button and both arrows. Open shows MapChangeName, the
    /// chapter button and the arrows. Close shows MapName, the chapter button and the arrows, and
    /// hides MapChangeName.
    /// </summary>
    public enum TitleState
    {
        None,     // 老GM的话       ->  第14簇灵植-黄金羊蹄甲
        Open,     // MapChangeName  ->  章节选择
        Close     // MapName        ->  第14章-黄金羊蹄甲         
    }

    /// <summary>
    /// The ordinal is used as an index into the three-entry LvAwardBgs and LvAwardNames arrays, so
    /// the order of these members must match the order of those arrays.
    /// </summary>
    public enum AwardState
    {
        CannotGet,      // 无法领取
        CanGet,         // 可以领取
        AlreadyGet      // 已经领取
    }

    /// <summary>
    /// RefreshTreasureLVState reads this. Expect locks the fourth level button and hides the timer.
    /// Wait locks it and shows the countdown. start unlocks it and shows the countdown.
    /// </summary>
    public enum TreasureLVType
    {
        Expect,     // 敬请期待
        Wait,       // 距下次开始时间
        start       // 距离结束时间
    }

    #region Private property...

    // 视图组件
    private UI_ChooseMap_New_View mView;

    // 精英副本剩余时间
    private long mTreasureTime;
    // 领取奖品列表
    private List<UI_Goods_Element> mAwards;
    // 当前奖品状态
    private UI_Goods_Element mAwardState;


    // 点击关卡的回调方法
    private UIEventListener.VoidDelegate mOnClickLevel;
    // 点击章节的回调方法
    private UIEventListener.VoidDelegate mOnClickChapter;

    // 章节数据列表
    private List<Chapters> mChaptersList;

    /// <summary>
    /// Cached by RefreshMapUI so that closing the chapter dropdown can restore the Close title.
    /// Until then both are null, and RefreshTitle then leaves the labels untouched.
    /// </summary>
    private string mChapterName;
    private string mChapterLv;

    /// <summary>
    /// Pool of difficulty rows, created lazily by CreatDifficelList. It grows when more rows are
    /// needed, and surplus rows are hidden rather than destroyed.
    /// </summary>
    private List<UI_ChooseMap_Difficulty_View> mDifficuList;

    #endregion

    #region Interface...

    /// <summary>
    /// Entry point that must run first. Quit and add-stamina go through GUIBridge.SetCloseQuit,
    /// while the other buttons get their delegates directly. clickLevel and clickChapter are only
    /// stored here, because the level buttons and chapter rows receive them later, when
    /// _OnSelectLevel and RefeshChapter run.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate quitMap,      // 退出地图事件
                       UIEventListener.VoidDelegate leftMapBtn,   // 上一张地图
                       UIEventListener.VoidDelegate rightMapBtn,  // 下一张地图
                       UIEventListener.VoidDelegate addvigor,     // 补充体力事件
                       UIEventListener.VoidDelegate getReward,    // 领取宝箱
                       UIEventListener.VoidDelegate openLevel,    // 打开选关 
                       UIEventListener.VoidDelegate clickLevel,   // 点击选关
                       UIEventListener.BoolDelegate pressGoods,   // 点击礼物宝箱
                       UIEventListener.VoidDelegate clickChapter, // 点击章节
                       List<Chapters> chaptersList)               // 章节列表
    {
        // The base view is opened before the view component is looked up.
        base.OpenUI();

        // 获取视图
        mView = base.GetComponent<UI_ChooseMap_New_View>();
        if (mView == null)
        {
            // When the view component is missing, the method logs and returns before any handler,
            // chapter list or award slot is set up.
            LogListener.LogError("GetComponent<UI_ChooseMap_View>()失败！");
            return;
        }

        // 设置退出界面事件
        GUIBridge.Instance.SetCloseQuit(mView.QuitBtn, quitMap);
        // 补充体力按钮事件
        GUIBridge.Instance.SetCloseQuit(mView.AddVigorBtn, addvigor);
        // 点击上一张按钮事件
        UIEventListener.Get(mView.LeftButton).onClick = leftMapBtn;
        // 点击下一张按键事件
        UIEventListener.Get(mView.RigthButton).onClick = rightMapBtn;
        // 打开选关界面事件
        UIEventListener.Get(mView.MapGuideBtn).onClick = openLevel;
        // 点击奖品宝箱详细事件
        UIEventListener.Get(mView.HintButton).onPress = _OnAwardHint;
        // 领取宝箱事件
        UIEventListener.Get(mView.LvAwardBg.gameObject).onClick = getReward;
        // 点击关卡事件
        mOnClickLevel = clickLevel;
        // 章节选择按钮事件
        mOnClickChapter = clickChapter;
        // Tapping the chapter button opens the dropdown. MapChapterBlur is active only while the
        // dropdown is open, so a tap or a drag start anywhere on it closes the dropdown.
        UIEventListener.Get(mView.MapChapterBg).onClick = _OnOpenChapter;
        UIEventListener.Get(mView.MapChapterBlur).onClick = _OnCloseChapter;
        UIEventListener.Get(mView.MapChapterBlur).onDragStart = _OnCloseChapter;


        // 章节信息
        mChaptersList = chaptersList;

        // 创建宝箱
        mAwards = CreatAwardList(null, mView.AwardParent.transform, 5, pressGoods);

        // 关闭章节按钮(没有checkbox)
        CloseChapterState();
    }

    /// <summary>
    /// Clears the listeners that OpenUI bound to the quit, stamina, arrow, guide, hint and chest
    /// buttons. It then closes the difficulty popup and the level-selection panel before the base
    /// close runs.
    /// </summary>
    public void CloseUI()
    {
        // 取消退出界面事件
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        // 取消补充体力按钮事件
        UIEventListener.Get(mView.AddVigorBtn).onClick = null;
        // 取消点击上一张按钮事件
        UIEventListener.Get(mView.LeftButton).onClick = null;
        // 取消点击下一张按键事件
        UIEventListener.Get(mView.RigthButton).onClick = null;
        // 取消打开选关界面事件
        UIEventListener.Get(mView.MapGuideBtn).onClick = null;
        // 取消点击奖品宝箱详细事件
        UIEventListener.Get(mView.HintButton).onPress = null;
        // 领取宝箱事件
        UIEventListener.Get(mView.LvAwardBg.gameObject).onClick = null;
        // 点击关卡事件
        mOnClickLevel = null;

        // CloseDifficulty also clears the click handler of every pooled difficulty row.
        // CloseSelectLV also unbinds the level buttons and puts the title back to the Close
        // layout.
        CloseDifficulty(mView.Difficulty.gameObject);
        CloseSelectLV(mView.SelectLevel);

        base.ClosedUI(1f);
    }
    #endregion

    #region 各功能接口
    // 选关
    public void _OnSelectLevel(GameObject go)
    {
        // 关闭难度选择界面
        mView.Difficulty.gameObject.SetActive(false);
        // 打开选关界面
        if (mView.SelectLevel != null)
        {
            // The difficulty popup is hidden first so it does not stay over the level panel. The
            // level buttons then get the stored mOnClickLevel, and QuitBtn stays hidden until
            // CloseSelectLV shows it again.
            mView.SelectLevel.SetActive(true);
        }
        else
        {
            // When there is no level panel, the method still binds the buttons, hides QuitBtn and
            // registers the close handler after logging.
            LogListener.LogError("未找到导航地图UI");
        }

        // 关卡按钮点击事件
        for (int i = 0; i < mView.SelectLVBtn.Length; i++)
        {
            // 每一关卡添加点击事件
            UIEventListener.Get(mView.SelectLVBtn[i]).onClick = mOnClickLevel;
        }

        // 关闭左上角返回大地图按钮
        mView.QuitBtn.SetActive(false);
        // 注册退出选择关卡界面的事件
        UIEventListener.Get(mView.SelectLevelQuit).onClick = CloseSelectLV;

        // 关闭宝箱说明界面
        CloseAwardHint(mView.HintSprite.gameObject);
    }



    // 关闭选择关卡界面
    private void CloseSelectLV(GameObject go)
    {
        // 取消关卡按钮点击事件
        for (int i = 0; i < mView.SelectLVBtn.Length; i++)
        {
            // Unbinding keeps hidden level buttons from firing mOnClickLevel while the panel is
            // closed.
            UIEventListener.Get(mView.SelectLVBtn[i]).onClick = null;
        }

        // 关闭界面
        mView.SelectLevel.SetActive(false);
        // 打开左上角返回大地图按钮
        mView.QuitBtn.SetActive(true);

        // Because RefreshTitle skips empty strings, this only switches visibility back to the
        // Close layout. The map labels keep the text last set by RefreshMapUI.
        RefreshTitle(TitleState.Close, string.Empty, string.Empty);
    }

    // 关闭选择难度界面
    public void CloseDifficulty(GameObject go = null)
    {
        // The GameObject parameter lets this method serve directly as the popup's click handler.
        // Every child under DifficultyParent, hidden pooled rows included, loses its handler, and
        // the popup is hidden only when DifficultyParent exists.
        if (mView.DifficultyParent != null)
        {
            for (int i = 0; i < mView.DifficultyParent.transform.childCount; i++)
            {
                Transform child = mView.DifficultyParent.transform.GetChild(i);
                UIEventListener.Get(child.gameObject).onClick = null;
            }
            mView.Difficulty.gameObject.SetActive(false);
        }
    }

    // 刷新地图界面（关闭难度、选关和章节选择界面，刷新标题、体力、宝箱和章节）
    public void RefreshMapUI(string mapLv,      // 标题
                             string mapName,    // 标题
                             bool isUnlocking,  // true_表示解锁地图;反之未解锁
                             int vigorCount,    // 当前体力值
                             int rewardChest,   // 宝箱值   
                             AwardState state,  // 宝箱状态
                             int chapterIdx     // 章节ID索引
                             )
    {
        // 关闭难度界面
        CloseDifficulty(null);
        // 关闭选择关卡界面
        CloseSelectLV(mView.SelectLevel);
        // 关闭章节选择界面
        _OnCloseChapter(null);

        // Stored before the title refresh so _OnCloseChapter can later restore these strings after
        // the dropdown replaces the title.
        mChapterName = mapName;
        mChapterLv = mapLv;

        // 当前地图标题
        RefreshTitle(TitleState.Close, mapLv, mapName);

        // 刷新体力补充按钮的数量
        RefreshVigor(vigorCount);
        // 刷新宝箱领取显示
        RefreshAward(state, rewardChest);
        // 刷新章节标题按钮
        RefeshChapter(chapterIdx);


        // 设置标题是否可以操作
        if (isUnlocking)
        {
            // For an unlocked map, the level label and every title background go through
            // GUIBridge.ActiveBtn, and the label gets a fixed outline colour with its gradient on.
            // The else branch uses DeactiveBtn, a grey outline and no gradient.
            GUIBridge.ActiveBtn(mView.MapLV.gameObject, false, Color.white);
            mView.MapLV.effectColor = new Color(0.34f, 0.2f, 0.06f);
            mView.MapLV.applyGradient = true;
            for (int i = 0; i < mView.TitleBg.Length; i++)
            {
                GUIBridge.ActiveBtn(mView.TitleBg[i].gameObject, false, Color.white);
            }
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.MapLV.gameObject, false, Color.white);
            mView.MapLV.effectColor = new Color(0.27f, 0.27f, 0.27f);
            mView.MapLV.applyGradient = false;
            for (int i = 0; i < mView.TitleBg.Length; i++)
            {
                GUIBridge.DeactiveBtn(mView.TitleBg[i].gameObject, false, Color.white);
            }
        }
    }
    // 刷新选择关卡界面
    public void RefreshSelectLv(string[] selectLVBtnName,          // 关卡名
                                TreasureLVType mTreasureLv,        // 精英副本状态 
                                long time,                         // 精英副本时间
                                bool[] isUnlockLV                  // 解锁关卡         
                                )
    {
        // The None layout hides the chapter button and both arrows while the level panel is up.
        RefreshTitle(TitleState.None, string.Empty, string.Empty);
        // 改变标题和关卡名字
        RefreshLVName(isUnlockLV, selectLVBtnName);

        // 精英本关卡的状态显示
        RefreshTreasureLVState(mTreasureLv, time);

    }

    // 刷新选择难度界面
    public void RefreshDifficulState(bool[] isUnlockLV,        // 解锁难度     
                                     string[] DiffLockState,   // 解锁难度的状态文字（为空则显示默认的状态文字）
                                     string title,             // 难度名
                                     Vector3 postion,          // 难度界面的位置
                                     UIEventListener.VoidDelegate clickDiffBtn   // 点击难度按钮
                                     )
    {
        // 创建难度界面
        CreatDifficelList(isUnlockLV.Length);
        // The popup is sized by CreatDifficelList before the title is written, so its height
        // already matches the row count when it is positioned below.
        mView.DifficultyTitle.text = title;

        // Builds each row's label. An unlocked row shows DifficultyName[i], or the last of the
        // five names when i is 5 or more. A locked row shows DiffLockState[i] when that entry
        // exists, otherwise the literal "Lock". For example, {true,true,false} with a null
        // DiffLockState gives name0, name1, "Lock".
        for (int i = 0; i < isUnlockLV.Length; i++)
        {
            // CreatDifficelList has just made sure the pool holds at least isUnlockLV.Length rows,
            // so index i exists.
            UI_ChooseMap_Difficulty_View mDifficultyLV = mDifficuList[i];

            if (isUnlockLV != null)
            {
                string NotUnlock;
                if (DiffLockState != null && i < DiffLockState.Length)
                {
                    NotUnlock = DiffLockState[i];
                }
                else
                {
                    NotUnlock = "Lock";
                }

                string mKind = string.Empty;
                if (i < DifficultyName.Length)
                {
                    mKind = (isUnlockLV[i]) ? DifficultyName[i] : NotUnlock;
                }
                else
                {
                    mKind = (isUnlockLV[i]) ? DifficultyName[DifficultyName.Length - 1] : NotUnlock;
                }

                // The second argument is the locked flag, the inverse of isUnlockLV[i]. The row
                // index is cast straight to DifficultyLv, so row i takes the i-th member of that
                // enum.
                mDifficultyLV.SetValue(mKind, !isUnlockLV[i], (UI_ChooseMap_Difficulty_View.DifficultyLv)i);

                //按钮点击事件
                UIEventListener.Get(mDifficultyLV.gameObject).onClick = clickDiffBtn;
            }
        }

        // 获取点击按钮的物体坐标
        mView.Difficulty.transform.position = postion;


        // 背景居下
        Vector3 mLocalPos = mView.Difficulty.transform.localPosition;
        // The popup is first placed at the tapped button's world position, then raised in local
        // space by half its own height. For a height of 192 (three rows of 60 plus 12), it rises
        // by 96. Integer division truncates an odd height.
        int mDivide = mView.Difficulty.height / 2;
        mView.Difficulty.transform.localPosition = new Vector3(mLocalPos.x, mLocalPos.y + mDivide, mLocalPos.z);

        // 注册关闭难度选择界面事件
        UIEventListener.Get(mView.Difficulty.gameObject).onClick = CloseDifficulty;

        // Activated last, after the rows, title, position and the background close handler are all
        // set.
        mView.Difficulty.gameObject.SetActive(true);

    }
    #endregion



    #region 难度选择

    // 制作难度等级列表
    private void CreatDifficelList(int Count)
    {
        // 添加难度控件
        if (mDifficuList == null)
        {
            // On the first call the pool is empty, so Count rows are created and none need hiding.
            mDifficuList = new List<UI_ChooseMap_Difficulty_View>();
            CreatDifficel(Count);
        }
        else
        {
            // 全部物体显示
            for (int i = 0; i < mDifficuList.Count; i++)
            {
                mDifficuList[i].gameObject.SetActive(true);
            }

            // Later calls first reactivate every row, then either create the missing ones or hide
            // the surplus from the end. With 5 pooled rows and Count 3, rows 4 and 3 are hidden.
            // With Count 7, two new rows are made.
            if (mDifficuList.Count < Count)
            {
                // 创建不够的难度
                CreatDifficel(Count - mDifficuList.Count);
            }
            else
            {
                // 隐藏多出来的难度
                for (int i = mDifficuList.Count - 1; i > Count - 1; i--)
                {
                    mDifficuList[i].gameObject.SetActive(false);
                }
            }
        }

        // 改变难度背景框大小
        ChangeDifficeBg(Count);
    }

    // 创建难度
    private void CreatDifficel(int Count)
    {
        // Each new row's name is the list count before Add, which equals its index, so a name such
        // as "2" identifies the row to the click handler.
        for (int i = 0; i < Count; i++)
        {
            UI_ChooseMap_Difficulty_View mNew;
            // The first row in the list reuses the scene template itself instead of cloning it.
            // Later calls clone the template and name the new rows after their list index.
            if (mDifficuList.Count == 0)
            {
                mNew = mView.DifficultyTemp;
            }
            else
            {
                // A clone that fails the cast becomes null and is skipped by the check below, so
                // fewer rows than requested can be added.
                mNew = GameObject.Instantiate(mView.DifficultyTemp) as UI_ChooseMap_Difficulty_View;
            }

            // 将难度添加到表格里
            if (mNew != null)
            {
                // Rows are re-parented under DifficultyParent with unit scale and zero local
                // position.
                mNew.transform.parent = mView.DifficultyParent.transform;
                mNew.transform.localScale = Vector3.one;
                mNew.transform.localPosition = Vector3.zero;
                mNew.gameObject.name = mDifficuList.Count.ToString();

                mDifficuList.Add(mNew);
            }
        }
    }

    // 重新设置难度等级背景框大小
    private void ChangeDifficeBg(int Count)
    {
        // Height is the parent's cellHeight times the row count plus a 12-unit margin. For
        // example, cellHeight 50 and 4 rows give 212. A Count of 0 leaves the height unchanged.
        if (mView.Difficulty != null && Count > 0)
        {
            int mChangHeight = 12;
            mView.Difficulty.height = (int)mView.DifficultyParent.cellHeight * Count + mChangHeight;
        }
    }


    #endregion

    #region 地图标题

    // 更新标题
    private void RefreshTitle(TitleState type, string mapLv, string mapName)
    {
        // If either title label is missing, nothing is changed, not even the arrow visibility.
        if (mView.MapChangeName == null || mView.MapName == null)
        {
            return;
        }
        // The arrows and the chapter button show in both Open and Close. Only the None layout
        // hides them.
        mView.MapChangeName.gameObject.SetActive(type != TitleState.Close);
        mView.MapChapterBg.SetActive(type != TitleState.None);

        mView.MapName.gameObject.SetActive(type == TitleState.Close);

        mView.LeftButton.gameObject.SetActive(type != TitleState.None);
        mView.RigthButton.gameObject.SetActive(type != TitleState.None);

        if (type != TitleState.Close)
        {
            // The localized header is written into base.name, which on a Unity component is the
            // GameObject's name, and then copied into MapChangeName.
            if (type == TitleState.None)
                base.name = LTLocalization.Get(920380062);
            if (type == TitleState.Open)
                base.name = LTLocalization.Get(920380061);

            mView.MapChangeName.text = base.name;
        }
        else
        {
            // Only non-empty strings overwrite the labels, so callers pass string.Empty to switch
            // to the Close layout without clearing the existing text.
            if (!string.IsNullOrEmpty(mapLv))
                mView.MapLV.text = mapLv;      // 地图关卡

            if (!string.IsNullOrEmpty(mapName))
                mView.MapName.text = mapName;  // 地图名称
        }
    }

    // 更新体力文本数
    public void RefreshVigor(int vigorCount)
    {
        // Concatenating with an empty string turns the int into its decimal text.
        mView.VigorNum.text = vigorCount + "";
    }

    #endregion

    #region 界面打开、关闭

    // 打开界面
    public void ShowUI()
    {
        // 每次打开界面更新体力
        base.ShowUI(false);

        // The stamina count is re-read from PlayerPrefsBridge on every show, because it can change
        // while the screen is hidden.
        RefreshVigor(PlayerPrefsBridge.Instance.Vigor);
    }

    #endregion

    #region 宝箱到达时间

    // 刷新宝箱领取状态
    private void RefreshAward(AwardState mAwardState, int rewardChest)
    {
        // Reads the chest's contents by id. Slot i shows item AppearanceIdx[i] with amount
        // AppearanceAmount[i]. When an item id yields no goods, or the chest is not found, the
        // affected slots keep whatever they showed before.
        Chest mChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(rewardChest);
        if (mChest != null)
        {
            for (int i = 0; i < mChest.AppearanceIdx.Length; i++)
            {
                Goods mNewGood = Goods.GoodsFetcher.GetGoodsCopy(mChest.AppearanceIdx[i]);
                if (mNewGood != null)
                {
                    mNewGood.Count = mChest.AppearanceAmount[i];
                    // 设置奖品信息
                    mAwards[i].SetValue(mNewGood, false);
                    // Enlarges the count text of filled slots to 1.6 times.
                    mAwards[i].CountLabel.transform.localScale = Vector3.one * 1.6f;
                }
            }
        }

        for (int i = 0; i < mAwards.Count; i++)
        {
            // Runs over all award slots, including ones the chest did not fill. AlreadyGet shows
            // the tick and tints both the slot background and the icon with (0,1,1). Any other
            // state hides the tick and resets both to white.
            if (mAwardState == AwardState.AlreadyGet)
            {
                mAwards[i].TickIcon.gameObject.SetActive(true);
                mAwards[i].GetComponent<UISprite>().color = new Color(0, 1, 1);
                mAwards[i].Icon.color = new Color(0, 1, 1);
            }
            else
            {
                mAwards[i].TickIcon.gameObject.SetActive(false);
                mAwards[i].GetComponent<UISprite>().color = new Color(1, 1, 1);
                mAwards[i].Icon.color = new Color(1, 1, 1);
            }
        }


        // 宝箱背景
        mView.LvAwardBg.spriteName = LvAwardBgs[(int)mAwardState];

        // 宝箱文字
        mView.LvAwardText.text = LvAwardNames[(int)mAwardState];

        // The text background is shown only in the CanGet state.
        if (mAwardState == AwardState.CanGet)
        {
            mView.TextBg.SetActive(true);
        }
        else
        {
            mView.TextBg.SetActive(false);
        }
    }

    // 显示领取的宝箱所有详细
    private void _OnAwardHint(GameObject go, bool state)
    {
        // Bound as onPress, so the hint shows while the button is held and hides on release. A tap
        // on the hint itself also closes it.
        if (state)
        {
            mView.HintLabel.text = LTLocalization.Get(920380048);
            mView.HintSprite.SetActive(true);

            UIEventListener.Get(mView.HintSprite.gameObject).onClick = CloseAwardHint;
        }
        else
        {
            CloseAwardHint(mView.HintSprite.gameObject);
        }
    }
    // 关闭领取物品提示界面
    private void CloseAwardHint(GameObject go)
    {
        // Also called when the level panel opens, so the hint never stays over it.
        mView.HintSprite.SetActive(false);
    }



    // 背景颜色
    private string[] LvAwardBgs =
    {
       "daditu-zhangjiejiangli",
       "daditu-zhangjiejiangli2",
       "daditu-zhangjiejiangli"
    };
    // 奖励文字显示
    private string[] LvAwardNames = {
                                        LTLocalization.Get(920380045),
                                        LTLocalization.Get(920380046),
                                        LTLocalization.Get(920380047)};

    #endregion

    #region 选关处章节名称 其他章节状态

    // 刷新关卡名
    private void RefreshLVName(bool[] isUnlockLV, string[] selectLVBtnName)
    {
        // Walks every supplied name, so SelectLVBtn must have at least as many entries. The lock
        // state is skipped for the last name. With four names, index 3 is left for
        // RefreshTreasureLVState, which always sets button 3.
        for (int i = 0; i < selectLVBtnName.Length; i++)
        {
            UI_ChooseMap_Other_View LVNameObj = mView.SelectLVBtn[i].GetComponent<UI_ChooseMap_Other_View>();
            // 关卡名
            LVNameObj.LVName.text = selectLVBtnName[i];

            // 关卡解锁状态
            if (isUnlockLV != null && i < isUnlockLV.Length && selectLVBtnName.Length - 1 != i)
            {
                // isUnlockLV holds unlocked flags, so it is negated into ChangeLvState's locked
                // flag.
                ChangeLvState(!isUnlockLV[i], LVNameObj);
            }
        }
    }


    // 刷新精英本状态
    private void RefreshTreasureLVState(TreasureLVType mTreasureLv, long time)
    {
        // Stored for UpdateTreasureTime and Update, which keep redrawing the countdown while this
        // time is ahead of the server time.
        mTreasureTime = time;

        // Index 3 of SelectLVBtn is fixed as the elite level button, so the array needs at least
        // four entries.
        UI_ChooseMap_Other_View mChangeLV = mView.SelectLVBtn[3].GetComponent<UI_ChooseMap_Other_View>();

        switch (mTreasureLv)
        {
            // 精英本关卡未解锁
            case TreasureLVType.Expect:
                // Expect hides the countdown, so UpdateTreasureTime is not called here. Update
                // will still redraw the hidden timer if the stored time is ahead of the server
                // time.
                ChangeLvState(true, mChangeLV);
                mView.Expect.gameObject.SetActive(true);
                mView.Timelimit.gameObject.SetActive(false);
                // TreasureTitle and TreasureTime are sprite base names. ChangeTreasureBg adds "2"
                // or "1" to them.
                ChangeTreasureBg(TreasureTitle);
                break;
            // 精英本关卡等待开始
            case TreasureLVType.Wait:
                ChangeLvState(true, mChangeLV);
                mView.Expect.gameObject.SetActive(false);
                mView.Timelimit.gameObject.SetActive(true);
                // Wait and start differ only in this localized caption and in whether the button
                // is locked.
                mView.TimeLabel.text = LTLocalization.Get(920380050);
                // 刷新底部剩余时间
                UpdateTreasureTime();
                ChangeTreasureBg(TreasureTime);
                break;
            // 精英本关卡正在开展中
            case TreasureLVType.start:
                ChangeLvState(false, mChangeLV);
                mView.Expect.gameObject.SetActive(false);
                mView.Timelimit.gameObject.SetActive(true);
                mView.TimeLabel.text = LTLocalization.Get(920380051);
                // 刷新底部剩余时间
                UpdateTreasureTime();
                ChangeTreasureBg(TreasureTime);
                break;
        }
    }


    // 更改关卡状态
    void ChangeLvState(bool isLocking, UI_ChooseMap_Other_View mChangeLV)
    {
        // Locks or unlocks three objects together: the button root, its name label and its
        // treasure background.
        if (isLocking)
        {
            GUIBridge.DeactiveBtn(mChangeLV.gameObject, false, Color.white);

            GUIBridge.DeactiveBtn(mChangeLV.LVName.gameObject, false, Color.white);

            GUIBridge.DeactiveBtn(mChangeLV.TreasureLVBg, false, Color.white);
        }
        else
        {
            GUIBridge.ActiveBtn(mChangeLV.gameObject, false, Color.white);

            GUIBridge.ActiveBtn(mChangeLV.LVName.gameObject, false, Color.white);

            GUIBridge.ActiveBtn(mChangeLV.TreasureLVBg, false, Color.white);
        }
    }

    // 更新开始时间
    public void UpdateTreasureTime()
    {
        // Formats mTreasureTime against GameClient.ServerTime as HHMMSS. It is called once when
        // the state is set, then from Update.
        mView.Timelimit.text = GUIBridge.ConvertToTimeString(mTreasureTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
    }
    // 改变光环样式（距离开始还有/距离结束还有 优先显示/优先不显示）
    private void ChangeTreasureBg(string spriteName)
    {
        // The first background gets the base name plus "2", and every other one gets "1". For
        // example, "qipao-lan" gives "qipao-lan2" for element 0 and "qipao-lan1" for the rest.
        for (int i = 0; i < mView.TreasureTitleBg.Length; i++)
        {
            if (i == 0)
            {
                mView.TreasureTitleBg[i].spriteName = spriteName + "2";
            }
            else
            {
                mView.TreasureTitleBg[i].spriteName = spriteName + "1";
            }
        }
    }

    // 箭头和气泡的图片名
    private string unlocking = "jiantou12";
    /// <summary>
    /// Sprite names for a locked arrow and the elite bubbles, used by RefreshChangeMapBtn and
    /// RefreshTreasureLVState.
    /// </summary>
    private string locking = "jiantou13";
    private string TreasureTitle = "qipao-lan";
    private string TreasureTime = "qipao-cheng";

    #endregion

    #region Private method...

    // update...
    protected override void Update()
    {
        // Skips odd frames, so the countdown is redrawn on every second frame only.
        if (UnityEngine.Time.frameCount % 2 != 0)
            return;

        // 正在计时
        if (mTreasureTime > GameClient.ServerTime)
        {
            // Once the server time reaches mTreasureTime, redrawing stops and the label keeps its
            // last text.
            UpdateTreasureTime();
        }

    }

    #endregion

    // 章节背景框最大高度
    int mChapterBgMaxHeight = 540;

    #region  物品制作

    // 创建奖励列表
    private List<UI_Goods_Element> CreatAwardList(List<Goods> mAwardGoods, Transform mTransform, int awardNum, UIEventListener.BoolDelegate clickGoodBtn)
    {
        // Loads one goods element under the parent. Slot 0 reuses it, and every further slot is a
        // clone. If the load fails, this returns null, and OpenUI stores null as the award list.
        GameObject sample = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, mTransform);
        if (sample == null)
        {
            LogListener.LogError("未加载到UI_GoodsElement！");
            return null;
        }

        GameObject go;
        List<UI_Goods_Element> list = new List<UI_Goods_Element>();
        for (int i = 0; i < awardNum; i++)
        {
            // The loaded sample counts as the first slot, so awardNum 5 produces the sample plus
            // four clones.
            if (i == 0)
            {
                go = sample;
            }
            else
            {
                go = GameObject.Instantiate(sample) as GameObject;
            }
            go.transform.parent = mTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Slots are named "Award_0" to "Award_4" for awardNum 5.
            go.name = "Award_" + i;

            // The component is added when missing, so every slot can take SetValue.
            UI_Goods_Element logic = go.GetComponent<UI_Goods_Element>();
            if (logic == null)
                logic = go.AddComponent<UI_Goods_Element>();

            // OpenUI passes null here, so every slot starts empty until RefreshAward fills it. A
            // non-null list must hold at least awardNum entries.
            if (mAwardGoods != null && mAwardGoods[i] != null)
                logic.SetValue(mAwardGoods[i], false);
            else
                logic.SetValue(null, false);

            //不显示礼包名
            logic.Name.gameObject.SetActive(false);
            // 点击查看物品按钮
            UIEventListener.Get(logic.gameObject).onPress = clickGoodBtn;

            // Each slot has its name label hidden and the caller's press handler bound before it
            // is added.
            list.Add(logic);
        }

        return list;
    }

    #endregion

    /// <summary>
    /// Field initializers run when the component is created, so these five localized names are
    /// looked up once per instance.
    /// </summary>
    private string[] DifficultyName = { LTLocalization.Get(920380002),
                                        LTLocalization.Get(920380003),
                                        LTLocalization.Get(920380004),
                                        LTLocalization.Get(920380005),
                                        LTLocalization.Get(920380006)};

    // 改变地图切换button
    public void RefreshChangeMapBtn(bool[] isUnlocking)
    {

        // Index 0 styles the left arrow, and any other index styles the right one. An unlocked
        // arrow uses the unlocking sprite, with left unflipped and right flipped horizontally. A
        // locked arrow uses the locking sprite with the flips reversed. For example, {true,false}
        // leaves both arrows unflipped.
        for (int i = 0; i < isUnlocking.Length; i++)
        {
            // 解锁体力显示
            UISprite btnSprite;
            if (i == 0)
            {
                btnSprite = mView.LeftButton.GetComponent<UISprite>();
            }
            else
            {
                btnSprite = mView.RigthButton.GetComponent<UISprite>();
            }

            if (btnSprite != null)
            {
                if (isUnlocking[i])
                {
                    btnSprite.spriteName = unlocking;
                    if (i == 0)
                    {
                        btnSprite.flip = UIBasicSprite.Flip.Nothing;
                    }
                    else
                    {
                        btnSprite.flip = UIBasicSprite.Flip.Horizontally;
                    }

                }
                else
                {
                    btnSprite.spriteName = locking;
                    if (i == 0)
                    {
                        btnSprite.flip = UIBasicSprite.Flip.Horizontally;
                    }
                    else
                    {
                        btnSprite.flip = UIBasicSprite.Flip.Nothing;
                    }
                }
            }
        }

        // 关闭章节按钮
        CloseChapterState();
    }

    #region 章节选择相关

    /// <summary>
    /// Rows are filled in list order up to the furthest chapter reached, read from MainChapterIdx.
    /// For example, with sections 1 to 5 and chapter 3 reached, rows for 1, 2 and 3 are set and the
    /// loop stops. The row whose SectionIdx equals chapterIdx is marked selected.
    /// </summary>
    public void RefeshChapter(int chapterIdx)
    {
        // 通关到达的章节
        Chapters mPassedChapters = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
        // mChaptersList is the list OpenUI received.
        for (int i = 0; i < mChaptersList.Count; i++)
        {
            UI_ChooseMap_Chapter_View mMapChapter = null;
            if (i < mView.MapChapterParent.transform.childCount)
            {
                mMapChapter = mView.MapChapterParent.transform.GetChild(i).GetComponent<UI_ChooseMap_Chapter_View>();
            }
            // A new row is made when there is no child at this index or the child lacks the
            // chapter component.
            if (mMapChapter == null)
            {
                //添加一个
                mMapChapter = GameObject.Instantiate(mView.MapChapterTemp) as UI_ChooseMap_Chapter_View;
                mMapChapter.transform.parent = mView.MapChapterParent.transform;
                mMapChapter.transform.localScale = Vector3.one;
                mMapChapter.transform.localPosition = Vector3.zero;
                // Only new rows are named after their SectionIdx. Reused children keep their
                // existing names.
                mMapChapter.gameObject.name = mChaptersList[i].SectionIdx.ToString();
            }
            mMapChapter.SetVelue(mChaptersList[i].SectionName, mChaptersList[i].SectionIdx == chapterIdx); // 当前章节为选中状态
            mMapChapter.gameObject.SetActive(true);
            // Each shown row gets the chapter delegate stored by OpenUI.
            UIEventListener.Get(mMapChapter.gameObject).onClick = mOnClickChapter;
            // 已开启状态的按钮已添加
            if (mChaptersList[i].SectionIdx == mPassedChapters.SectionIdx)
                break;
        }

        // 动态调整背景框的大小
        UIGrid mMapChapterGrid = mView.MapChapterParent.GetComponent<UIGrid>();
        TweenHeight mMapChapterHeight = mView.MapChapterBg.GetComponent<TweenHeight>();
        if (mMapChapterHeight != null && mMapChapterGrid != null)
        {
            // The target height counts every child row, at cellHeight each, plus 140, and is
            // capped at 540. For example, 3 rows of 80 give 380, and 6 rows give 620, which is
            // capped to 540. Only the tween's end value is set here. It takes effect when
            // SetChapterState plays the tween.
            int mChapterHeight = mView.MapChapterParent.transform.childCount * (int)mMapChapterGrid.cellHeight + 140;
            mMapChapterHeight.to = mChapterHeight > mChapterBgMaxHeight ? mChapterBgMaxHeight : mChapterHeight;
        }
    }


    /// <summary>
    /// Switches the header to the Open layout and plays the dropdown tweens forward.
    /// </summary>
    void _OnOpenChapter(GameObject btn)
    {
        RefreshTitle(TitleState.Open, string.Empty, string.Empty);
        SetChapterState(true);
    }

    /// <summary>
    /// Restores the Close title from the cached map strings and plays the tweens in reverse.
    /// </summary>
    void _OnCloseChapter(GameObject btn)
    {
        RefreshTitle(TitleState.Close, mChapterLv, mChapterName);
        SetChapterState(false);
    }


    // 设置章节按钮状态
    private void SetChapterState(bool isShow)
    {
        // 开启（关闭）章节按钮
        UITweener[] TweenChilds = mView.MapChapterBg.GetComponentsInChildren<UITweener>();
        // Each tween under the chapter button is reset, then played forward to open or in reverse
        // to close.
        if (TweenChilds != null)
        {
            for (int i = 0; i < TweenChilds.Length; i++)
            {
                TweenChilds[i].ResetToBeginning();
                TweenChilds[i].Play(isShow);
            }
        }

        // 开启（关闭）章节选择界面
        UITweener TweenParent = mView.MapChapterParent.GetComponent<UITweener>();
        if (TweenParent != null)
        {
            TweenParent.ResetToBeginning();
            TweenParent.Play(isShow);
        }

        // The row parent and the blur catcher are toggled at once, so closing taps are only caught
        // while the dropdown is shown.
        mView.MapChapterParent.SetActive(isShow);
        mView.MapChapterBlur.SetActive(isShow);
    }

    // 关闭章节选择按钮
    private void CloseChapterState()
    {
        // 停止章节按钮动画
        UITweener[] TweenChilds = mView.MapChapterBg.GetComponentsInChildren<UITweener>();
        // Disabling the tweens stops them where they are. They are then overridden by the fixed
        // height and arrow pose below.
        if (TweenChilds != null)
        {
            for (int i = 0; i < TweenChilds.Length; i++)
            {
                TweenChilds[i].enabled = false;
            }
        }

        // 背景变为扁平的
        UISprite mBg = mView.MapChapterBg.GetComponent<UISprite>();
        if (mBg != null)
        {
            // Sets the collapsed background height of 110.
            mBg.height = 110;
        }

        // The first child of MapChapterBg is taken as the arrow. GetChild(0) throws when the
        // button has no children.
        Transform mArrow = mView.MapChapterBg.transform.GetChild(0);
        if (mBg != null)
        {
            // Turns the arrow 180 degrees about Z and scales it to 0.8.
            Vector3 mEuler = new Vector3(0, 0, 180);
            mArrow.localRotation = Quaternion.Euler(mEuler);
            mArrow.localScale = Vector3.one * 0.8f;
        }
    }
    #endregion

    #region 精英副本博主BOSS

    // 关闭演出魔神的界面
    public void HideBossLevelTips()
    {
        // Hides the list of boss entries shown by ShowBossLevelOpenTips.
        mView.ActivityParent.gameObject.SetActive(false);
    }

    // 显示刑罚魔神入口
    public void ShowBossLevelOpenTips(int[,] sectionidx, UIEventListener.VoidDelegate openBosslevel)
    {
        // 创造UI
        for (int i = 0; i < sectionidx.GetLength(0); i++)
        {
            // Each row of sectionidx reuses the child at that index when there is one, otherwise a
            // clone of ActivityTemp. Children beyond the row count are left as they were.
            UI_BossLevel_Element mBossLevel;
            // 使用存在的Element;
            if (i < mView.ActivityParent.childCount)
            {
                mBossLevel = mView.ActivityParent.GetChild(i).GetComponent<UI_BossLevel_Element>();
            }
            else // 创建新的Element
            {
                GameObject mBoss = GameObject.Instantiate(mView.ActivityTemp) as GameObject;
                // SetParent keeps the world position, and only the scale is reset afterwards.
                mBoss.transform.SetParent(mView.ActivityParent);
                mBoss.transform.localScale = Vector3.one;
                mBossLevel = mBoss.GetComponent<UI_BossLevel_Element>();
            }

            if (mBossLevel != null)
            {
                // 将章节的索引号放在名字中
                mBossLevel.gameObject.name = sectionidx[i, 0] + "";
                UIEventListener.Get(mBossLevel.gameObject).onClick = openBosslevel;  // 点击打开博主界面

                List<Chapters> mBossChapters = Chapters.ChaptersFetcher.GetChaptersBySection(sectionidx[i, 0]);
                if (mBossChapters != null && mBossChapters.Count > 0)
                {
                    // The boss shown is BattleHero[0,0] of the first chapter in that section.
                    mBossLevel.SetBoss(mBossChapters[0].BattleHero[0, 0]);
                }
                else
                {
                    LogListener.LogError("GetChaptersBySection 数据为空  sectionidx  = " + sectionidx[i, 0]);
                }
            }
        }

        // 显示演出魔神列表
        mView.ActivityParent.gameObject.SetActive(true);
        UIGrid mGrid = mView.ActivityParent.GetComponent<UIGrid>();
        if (mGrid != null)
        {
            // Repositioned after activation so that reused and new elements are laid out in the
            // grid.
            mGrid.Reposition();
        }
    }

    // 打开演出魔神的界面
    public void OpenBossLevel(int bossidx, UIEventListener.VoidDelegate closeBosslevel)
    {
        // 点击关闭按钮关闭博主关卡界面
        UIEventListener.Get(mView.QuitBtn).onClick = closeBosslevel;

        Hero mBlossHero = Hero.HeroFetcher.GetHeroCopy(bossidx);
        if (mBlossHero != null)
        {
            mView.ActivityTitle.text = LTLocalization.Get(920990008);    // 博主关卡

            mView.HeroName.text = mBlossHero.Name;
            // 英雄职业图片	
            mView.HeroType.spriteName = GUIBridge.GetHeroProfIcon(mBlossHero.Type);

            // Star i shows when i is at most the quality value. A quality of 2 shows stars 0, 1
            // and 2.
            for (int i = 0; i < mView.StarParent.childCount; i++)
            {
                mView.StarParent.GetChild(i).gameObject.SetActive(i <= (int)mBlossHero.SpriteQuality);
            }
            // 英雄头像
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, mBlossHero.Icon,
                delegate(Texture tex)
                {
                    // The portrait loads asynchronously, so the callback checks that HeroIcon
                    // still exists before assigning the texture.
                    if (mView.HeroIcon != null)
                    {
                        mView.HeroIcon.mainTexture = tex;
                    }
                });
        }
        // The panels are swapped even when no hero is found for bossidx, in which case the header
        // keeps its previous content.
        mView.LevelPart.SetActive(false);
        mView.LevelDown.SetActive(false);
        mView.ActivityPart.SetActive(true);
    }

    // 关闭演出魔神界面
    public void CloseBossLevel(UIEventListener.VoidDelegate quitMap)
    {
        mView.LevelPart.SetActive(true);
        mView.LevelDown.SetActive(true);
        mView.ActivityPart.SetActive(false);
        // Assigned straight to onClick rather than through SetCloseQuit as in OpenUI. To restore
        // the original behaviour, pass the same quitMap delegate that was given to OpenUI.
        UIEventListener.Get(mView.QuitBtn).onClick = quitMap;
    }
    #endregion

}
