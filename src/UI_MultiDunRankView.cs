/*
 * Shows a two-tab ranking panel for a multiplayer dungeon: a per-player score list and a
 * per-campsite list, each built by cloning a template row under an NGUI grid. OpenUI wires the tab
 * and close buttons and plays the show animation. OpenScoreRank or OpenCampsiteRank then makes one
 * list visible, clears its old rows and fills it from the given array. Each template stays as a
 * child of its grid and is skipped whenever rows are cleared, so it can be cloned again. ClosedUI
 * destroys the cloned rows in both grids, unhooks the close button and hides with a 0.35 second
 * delay.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_MultiDunRankView : BaseUIView
{
    /// <summary>
    /// Serializable so the tab button can be assigned in the Inspector as part of the view.
    /// </summary>
    [System.Serializable()]
    public class TagInfo
    {
        public GameObject Btn;

        /// <summary>
        /// Assigning onClick replaces any handler set before, so calling this again does not stack
        /// handlers.
        /// </summary>
        public void InitTag( UIEventListener.VoidDelegate selectDelegate)
        {
            UIEventListener.Get(Btn).onClick = selectDelegate;
        }

        /// <summary>
        /// Turns the tab's toggle on; if the button has no UIToggle, nothing happens.
        /// </summary>
        public void ActiveTag()
        {
            var ui_toggle = Btn.GetComponent<UIToggle>();
            if (ui_toggle != null)
            {
                ui_toggle.Set(true, true);
            }
        }
    }

    /// <summary>
    /// Carries one campsite row; OpenCampsiteRank shows Score in the row's level label.
    /// </summary>
    public struct CampsiteRankData
    {
        public string CampsiteName;
        public string CampsiteIcon;
        public int Score;
        public bool IsCurCampsite;
    }

    /// <summary>
    /// Carries one player row; a null RewardsList leaves every reward slot of the row hidden.
    /// </summary>
    public struct ScoreRankData
    {
        public int RankIdx;
        public string PlayerName;
        public string PlayerIcon;
        public string CampsiteName;
        public int Score;
        public bool IsPlayer;
        public Goods[] RewardsList;
    }

    public TagInfo ScroeRankTag;
    public TagInfo CampsiteRankTag;

    public GameObject QuitBtnListener;

    public GameObject ScoreRankParent;
    public UIGrid ScoreRankListParent;
    public UI_MultiDunRank_ScoreTemplate ScoreTemplate;

    public GameObject CampsiteRankParent;
    public UIGrid CampsiteRankListParent;
    public UI_MultiDunRank_CampsiteTemplate CampsiteTemplate;

    /// <summary>
    /// Both tabs get the same select delegate, so the handler tells them apart by the GameObject
    /// NGUI passes to it.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate selectTagDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        UIEventListener.Get(QuitBtnListener).onClick = closeDelegate;
        var tagList = new List<TagInfo>() {ScroeRankTag, CampsiteRankTag};
        for (int i = 0; i < tagList.Count; i++)
        {
            tagList[i].InitTag(selectTagDelegate);
        }
        base.OpenUI();
        ShowAnim();
    }

    public override void ClosedUI(float delay = 0)
    {
        // Destroy is deferred to the end of the frame, so childCount and the GetChild indices stay
        // stable while this loop runs.
        var tran = ScoreRankListParent.transform;
        for (int i = 0; i < tran.childCount; i++)
        {
            var itemTran = tran.GetChild(i);
            if (itemTran == ScoreTemplate.transform)
                continue;
            Destroy(itemTran.gameObject);
        }
        var campTran = CampsiteRankListParent.transform;
        for (int i = 0; i < campTran.childCount; i++)
        {
            var itemTran = campTran.GetChild(i);
            if (itemTran == CampsiteTemplate.transform)
                continue;
            Destroy(itemTran.gameObject);
        }

        UIEventListener.Get(QuitBtnListener).onClick = null;
        HideAnim();
        // The base close runs 0.35 seconds later, after HideAnim has started the hide animation.
        base.ClosedUI(.35f);
    }

    /// <summary>
    /// 显示积分排行信息
    /// </summary>
    /// <param name="scoreRankInfo">排行数据</param>
    public void OpenScoreRank(ScoreRankData[] scoreRankInfo)
    {
        // A null array leaves whichever list was shown before unchanged; an empty array shows the
        // score tab with no rows.
        if (scoreRankInfo == null)
            return;
        ScoreRankParent.SetActive(true);
        CampsiteRankParent.SetActive(false);
        var tran = ScoreRankListParent.transform;
        for (int i = 0; i < tran.childCount; i++)
        {
            var itemTran = tran.GetChild(i);
            if (itemTran == ScoreTemplate.transform)
                continue;
            itemTran.gameObject.SetActive(false);
            Destroy(itemTran.gameObject);
        }
        for (int i = 0; i < scoreRankInfo.Length; i++)
        {
            // Each clone is reparented under the grid and reset to unit scale and zero position,
            // and Reposition below places it.
            var newItem = Instantiate(ScoreTemplate) as UI_MultiDunRank_ScoreTemplate;
            if (newItem == null)
                continue;
            newItem.transform.parent = tran;
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localPosition = Vector3.zero;
            newItem.gameObject.SetActive(true);
            newItem.Init(scoreRankInfo[i].RankIdx, scoreRankInfo[i].PlayerName, scoreRankInfo[i].PlayerIcon,
                scoreRankInfo[i].CampsiteName, scoreRankInfo[i].Score, scoreRankInfo[i].IsPlayer, scoreRankInfo[i].RewardsList);
        }
        // Reposition lays out only the rows; the old ones are still children until the frame ends,
        // so they are switched off first and the grid skips them as inactive.
        ScoreRankListParent.Reposition();
    }

    public void OpenCampsiteRank(CampsiteRankData[] campsiteRankInfo)
    {
        // As with the score list, null changes nothing and an empty array shows an empty campsite
        // tab.
        if (campsiteRankInfo == null)
            return;
        ScoreRankParent.SetActive(false);
        CampsiteRankParent.SetActive(true);
        var tran = CampsiteRankListParent.transform;
        for (int i = 0; i < tran.childCount; i++)
        {
            var itemTran = tran.GetChild(i);
            if (itemTran == CampsiteTemplate.transform)
                continue;
            itemTran.gameObject.SetActive(false);
            Destroy(itemTran.gameObject);
        }
        for (int i = 0; i < campsiteRankInfo.Length; i++)
        {
            var newItem = Instantiate(CampsiteTemplate) as UI_MultiDunRank_CampsiteTemplate;
            if (newItem == null)
                continue;
            newItem.transform.parent = tran;
            newItem.transform.localScale = Vector3.one;
            newItem.transform.localPosition = Vector3.zero;
            newItem.gameObject.SetActive(true);
            // The row's level label gets Score, and boss power, up score and down score are always
            // shown as 0.
            newItem.Init(campsiteRankInfo[i].CampsiteName, campsiteRankInfo[i].CampsiteIcon,
                campsiteRankInfo[i].Score, 0, 0, 0, campsiteRankInfo[i].IsCurCampsite);
        }
        CampsiteRankListParent.Reposition();
    }

    public void ShowAnim()
    {
        // Before the animation, the top bar hides its left-top info and is shown.
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        // Without a UIAnimator on this object the view opens with no animation.
        UIAnimator ua = this.gameObject.GetComponent<UIAnimator>();
        if (ua == null)
        {
            return;
        }
        ua.ShowAnim();
    }

    public void HideAnim()
    {
        UIAnimator ua = this.gameObject.GetComponent<UIAnimator>();
        if (ua == null)
        {
            return;
        }
        ua.HideAnim(true);
    }
}
