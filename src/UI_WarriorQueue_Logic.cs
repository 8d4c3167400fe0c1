/*
 * Wraps a UI_HeroQueue_Logic that is added to the same GameObject on the first OpenUI and reused
 * afterwards. OpenUI sets it up as the warrior queue with the quit, choose-idle and tag delegates,
 * then shows the top bar and hides its left-top info. The other members forward to the queue.
 * SwichTag, chooseIdleIdxs and RefeshIdleCount do nothing or return null before OpenUI, while
 * ChooseIdleDispose, CloseUI and CloseChooseIdleUI need it to have run.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_WarriorQueue_Logic : BaseUIView
{
    UI_HeroQueue_Logic mQueueUI;

    public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate clickHeroDelegate, UIEventListener.VoidDelegate clickIdleDelegate, UIEventListener.VoidDelegate chooseIdleDelegate)
    {
        base.OpenUI();

        if (mQueueUI == null)
        {
            mQueueUI = this.gameObject.AddComponent<UI_HeroQueue_Logic>();
        }

        mQueueUI.InitWidget(UI_HeroQueue_Logic.UIType.WarriorQueue, quitDelegate, chooseIdleDelegate, null);
        mQueueUI.SetTagDelegate(clickHeroDelegate, clickIdleDelegate);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
    }

    //切换标签的时候当修改搜索结果的时候调
    public void SwichTag(int count, HeroTrainingUIController.WarriorQueueType type,
        List<HeroTrainingUIController.RecruitHero> herolist, UIEventListener.VoidDelegate onclickDelegate)
    {
        if (mQueueUI == null) return;
        mQueueUI.OnClickItem = onclickDelegate;
        // Passing LastSortType keeps the current sort order when the tag or the search results
        // change.
        mQueueUI.SlecetSortType(mQueueUI.LastSortType, type, count, herolist, UI_ChangeTeam_Logic.TeamType.Fight);
    }

    public List<int> chooseIdleIdxs
    {
        get
        {
            if (mQueueUI != null)
            {
                return mQueueUI.ChooseIdleIdxs;
            }
            return null;
        }
    }

    public UI_HeroQueue_Logic.IdleDispose ChooseIdleDispose
    {
        get
        {
            return mQueueUI.ChooseIdleDispose;
        }
    }

    public void RefeshIdleCount(int count)
    {
        if (mQueueUI != null)
        {
            string txt = LTLocalization.Get(920840025, count);
            mQueueUI.RefeshTitleLabel(txt);
        }
    }

    public void CloseUI()
    {
        mQueueUI.Close();
        ClosedUI();
    }

    /// <summary>
    /// 关闭选择闲置英雄界面,不播放动画直接关闭
    /// </summary>
    public void CloseChooseIdleUI()
    {
        // Passes null as the clicked object, going straight through the queue's own close handler.
        mQueueUI._OnClickCloseBtn(null);
    }
}
