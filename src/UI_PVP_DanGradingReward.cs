/*
 * Fills one reward row for a single dan grading. A pooled set of goods elements shows the given
 * rewards, and each shown element forwards presses to the passed delegate. A marker appears when
 * this row's DanGrading equals the current grading passed in.
 */
using UnityEngine;
using System.Collections.Generic;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_PVP_DanGradingReward : MonoBehaviour {

    public PVP.PvpLevel DanGrading;
    public GameObject CurDanGradingTips = null;

    public UIGrid RewardsParent = null;
    List<UI_Goods_Element> mRewards = null;
    public void Init(Goods[] rewards, PVP.PvpLevel curDanGrading, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        int totalRewards = rewards.Length;

        // The pool is built once, with size 2 passed in, and reused on later calls. Rewards beyond
        // the pool's count are not shown, and the loop below hides surplus elements.
        if (mRewards == null)
            mRewards = GUIBridge.Instance.CreateGoodsElementList(RewardsParent.transform, 2, 1f);

        for (int i = 0; i < mRewards.Count; i++)
        {
            mRewards[i].transform.localScale = Vector3.one * 0.67f;
            mRewards[i].Name.gameObject.SetActive(false);
            mRewards[i].CountLabel.transform.localPosition = new Vector3(27.8f, -19.5f, 0);
        }
        RewardsParent.Reposition();

        for (int i = 0; i < mRewards.Count; i++)
        {
            if (i >= totalRewards)
            {
                mRewards[i].gameObject.SetActive(false);
                continue;
            }

            mRewards[i].gameObject.SetActive(true);

            mRewards[i].SetValue(rewards[i], false);

            // This replaces any press handler that an earlier Init set on the element.
            UIEventListener.Get(mRewards[i].gameObject).onPress = pressGoodsDelegate;
        }

        if (curDanGrading == DanGrading)
            CurDanGradingTips.SetActive(true);
        else
            CurDanGradingTips.SetActive(false);
    }
}
