/*
 * Drives a two-tab ranking window that holds a player score list and a campsite list, each built
 * by cloning a hidden template row into a list parent. OpenUI must run first, because it fetches
 * the view that every other method reads; it also binds the close button and both tab buttons to
 * caller delegates, then plays the show animation. The caller's tab delegate decides whether to
 * call OpenScoreRank or OpenCampsiteRank. Each of those switches the visible panel and tab
 * highlight, clears the old rows and lays out new ones from the top down. ClosedUI clears both
 * lists, keeps the templates and unbinds the close button.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_MultiDunRanking_Logic : BaseUIView
{
    /// <summary>
    /// Assigned in OpenUI and dereferenced by every other method, so none of them may run before
    /// OpenUI.
    /// </summary>
    private UI_MultiDunRanking_View mView;

    /// <summary>
    /// Serializable so the view can expose each tab's button and its two state objects in the
    /// inspector. ActiveTag and DeactiveTag always leave the two state objects with opposite
    /// visibility.
    /// </summary>
    [System.Serializable]
    public class TagInfo
    {
        public GameObject Btn;
        public GameObject ChooseState;
        public GameObject NotChooseState;

        public void InitTag(UIEventListener.VoidDelegate selectDelegate)
        {
            // Both tabs receive the same delegate, so the handler has to tell them apart by the
            // GameObject it is passed.
            UIEventListener.Get(Btn).onClick = selectDelegate;
        }

        public void ActiveTag()
        {
            ChooseState.SetActive(true);
            NotChooseState.SetActive(false);
        }

        public void DeactiveTag()
        {
            ChooseState.SetActive(false);
            NotChooseState.SetActive(true);
        }
    }

    /// <summary>
    /// One row of the score list. OpenScoreRank passes every field unchanged to the row template's
    /// Init.
    /// </summary>
    public struct ScoreRankData
    {
        public int RankIdx;
        public string PlayerName;
        public string PlayerIcon;
        public string CampsiteName;
        public int Score;
        public bool IsPlayer;
        public WelbeDex.Classes.DataDesc.Serialize.Goods[] RewardsList; 
    }

    /// <summary>
    /// One row of the campsite list. Its fields reach the row template's Init in a different order
    /// from their declaration, with IsCurCampsite passed last.
    /// </summary>
    public struct CampsiteRankData
    {
        public string CampsiteName;
        public string CampsiteIcon;
        public int Level;
        public bool IsCurCampsite;
        public int BossPower;
        public int UpScore;
        public int DownScore;
    }
    

    public void OpenUI(UIEventListener.VoidDelegate selectTagDelegate,UIEventListener.VoidDelegate closeDelegate)
    {
        mView = this.gameObject.GetComponent<UI_MultiDunRanking_View>();
        UIEventListener.Get(mView.QuitBtnListener).onClick = closeDelegate;
        List<TagInfo> tagInfoList = new List<TagInfo>();
        tagInfoList.Add(mView.ScroeRankTag);
        tagInfoList.Add(mView.CampsiteRankTag);

        for (int tagIdx = 0; tagIdx < tagInfoList.Count; tagIdx ++)
        {
            tagInfoList[tagIdx].InitTag(selectTagDelegate);
        }

        base.OpenUI();

        ShowAnim();

        // Hides the campsite tab button after it has been bound, so users cannot switch to the
        // campsite list by tab. OpenCampsiteRank still works when it is called directly.
        mView.CampsiteRankTag.Btn.SetActive(false);
    }

    /// <summary>
    /// The delay argument is not used; the base always receives 0.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        //清空
        Transform parent = mView.ScoreRankListParent.transform;

        int total = parent.childCount;
        for (int i = 0; i < total; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and the GetChild indices
            // stay valid while this loop walks forward.
            Transform trans = parent.GetChild(i);
            // The template row is kept because later opens clone it.
            if (trans == mView.ScoreTemplate.transform)
                continue;

            GameObject.Destroy(trans.gameObject);
        }

        Transform parent_C = mView.CampsiteRankListParent.transform;

        int total_C = parent_C.childCount;
        for (int i = 0; i < total_C; i++)
        {
            Transform trans = parent_C.GetChild(i);
            if (trans == mView.CampsiteTemplate.transform)
                continue;

            GameObject.Destroy(trans.gameObject);
        }

        // Unbinds only the close button; the tab buttons keep their delegate.
        UIEventListener.Get(mView.QuitBtnListener).onClick = null;

        HideAnim();

        base.ClosedUI(0f);
    }

    /// <summary>
    /// A null array returns before anything changes. An empty array clears the list and shows an
    /// empty score panel.
    /// </summary>
    public void OpenScoreRank(ScoreRankData[] scoreRankInfo)
    {
        if(scoreRankInfo == null)
        {
            return;
        }
        mView.ScoreRankParent.SetActive(true);
        mView.CampsiteRankParent.SetActive(false);
        mView.ScroeRankTag.ActiveTag();
        mView.CampsiteRankTag.DeactiveTag();

        Transform parent = mView.ScoreRankListParent.transform;

        int total = parent.childCount;
        for (int i = 0; i < total; i++)
        {
            Transform trans = parent.GetChild(i);
            if (trans == mView.ScoreTemplate.transform)
                continue;

            GameObject.Destroy(trans.gameObject);
        }

        Vector3 generatePosition = Vector3.zero;
        for(int rankIdx = 0;rankIdx < scoreRankInfo.Length; rankIdx ++)
        {
            // Cloning the template component copies its whole GameObject. A failed cast skips the
            // row without advancing the position.
            UI_MultiDunRank_ScoreTemplate scoreTemplate = GameObject.Instantiate(mView.ScoreTemplate) as UI_MultiDunRank_ScoreTemplate;
            if (scoreTemplate == null)
                continue;
            scoreTemplate.transform.parent = parent;
            scoreTemplate.transform.localScale = Vector3.one;
            // Rows step down by the list parent's cellHeight. With a cellHeight of 80, the rows
            // land at y 0, -80 and -160.
            scoreTemplate.transform.localPosition = generatePosition;
            scoreTemplate.gameObject.SetActive(true);

            scoreTemplate.Init(scoreRankInfo[rankIdx].RankIdx,
                    scoreRankInfo[rankIdx].PlayerName,
                    scoreRankInfo[rankIdx].PlayerIcon,
                    scoreRankInfo[rankIdx].CampsiteName,
                    scoreRankInfo[rankIdx].Score,
                    scoreRankInfo[rankIdx].IsPlayer, 
                    scoreRankInfo[rankIdx].RewardsList);

            generatePosition -= Vector3.up * mView.ScoreRankListParent.cellHeight;
        }
    }

    /// <summary>
    /// Same flow as OpenScoreRank, using the campsite panel, parent, template and row type.
    /// </summary>
    public void OpenCampsiteRank(CampsiteRankData[] campsiteRankInfo)
    {
        if (campsiteRankInfo == null)
        {
            return;
        }
        mView.ScoreRankParent.SetActive(false);
        mView.CampsiteRankParent.SetActive(true);
        mView.CampsiteRankTag.ActiveTag();
        mView.ScroeRankTag.DeactiveTag();

        Transform parent = mView.CampsiteRankListParent.transform;

        int total = parent.childCount;
        for (int i = 0; i < total; i++)
        {
            Transform trans = parent.GetChild(i);
            if (trans == mView.CampsiteTemplate.transform)
                continue;

            GameObject.Destroy(trans.gameObject);
        }

        Vector3 generatePosition = Vector3.zero;
        for (int rankIdx = 0; rankIdx < campsiteRankInfo.Length; rankIdx++)
        {
            UI_MultiDunRank_CampsiteTemplate scoreTemplate = GameObject.Instantiate(mView.CampsiteTemplate) as UI_MultiDunRank_CampsiteTemplate;
            if (scoreTemplate == null)
                continue;
            scoreTemplate.transform.parent = parent;
            scoreTemplate.transform.localScale = Vector3.one;
            scoreTemplate.transform.localPosition = generatePosition;
            scoreTemplate.gameObject.SetActive(true);

            scoreTemplate.Init(campsiteRankInfo[rankIdx].CampsiteName,
                    campsiteRankInfo[rankIdx].CampsiteIcon,
                    campsiteRankInfo[rankIdx].Level,
                    campsiteRankInfo[rankIdx].BossPower,
                    campsiteRankInfo[rankIdx].UpScore,
                    campsiteRankInfo[rankIdx].DownScore,
                    campsiteRankInfo[rankIdx].IsCurCampsite);

            generatePosition -= Vector3.up * mView.CampsiteRankListParent.cellHeight;
        }
    }


    public void ShowAnim()
    {
        // The animation is optional; without a UIAnimator on this object, the window shows with no
        // animation.
        UIAnimator ui_animation = this.gameObject.GetComponent<UIAnimator>();
        if (ui_animation == null)
        {
            return;
        }

        ui_animation.ShowAnim();
    }

    public void HideAnim()
    {
        UIAnimator ui_animation = this.gameObject.GetComponent<UIAnimator>();
        if (ui_animation == null)
        {
            return;
        }

        ui_animation.HideAnim(true);
    }
}
