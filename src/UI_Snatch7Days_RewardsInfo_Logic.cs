/*
 * Fills a rewards panel with up to two goods elements and a row of mushroom slots. The first
 * OpenUI clones two goods elements from a template, and ProcessRewardsFormat lays them out once.
 * Each call then fills the elements from rows of RewardsId. OpenUI also shows the mushroom slots
 * that have data, initialises each one with its type and state, and records them in mMushroomList.
 * UpdateState later refreshes those recorded slots and the goods without creating anything, so it
 * and SetGoodsDelegate depend on an earlier OpenUI.
 */
using UnityEngine;
using System;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;



public class UI_Snatch7Days_RewardsInfo_Logic : MonoBehaviour
{
    #region private var

    private UI_Snatch7Days_RewardsInfo_View                mView;
    private List<UI_Snatch7Days_Collection_Logic>          mMushroomList;
    private List<UI_Goods_Element>                         mRewards;

    #endregion

    #region public var or struct

    /// <summary>
    /// Each row of RewardsId is [goods id, count], and row i feeds reward element i. Mushrooms and
    /// MushroomsState are parallel arrays indexed like the view's slots.
    /// </summary>
    public struct RewardsInfo
    {
        public UI_Snatch7Days_Collection_Logic.MushroomType[] Mushrooms;
        public UI_Snatch7Days_Collection_Logic.ActiveState[] MushroomsState;
        public int[,] RewardsId;
        public bool ReceivedReward;
    }

    #endregion

    #region public method

    public void OpenUI(RewardsInfo info, GameObject goodsTemp)
    {
        mView = gameObject.GetComponent<UI_Snatch7Days_RewardsInfo_View>();

        // The clones are made only once, so goodsTemp has no effect on later calls.
        if(mRewards == null)
        {
            mRewards          = new List<UI_Goods_Element>();

            for (int i = 0; i < 2; i++)
            {
                GameObject goodsClone = UnityEngine.Object.Instantiate(goodsTemp) as GameObject;
                goodsClone.transform.SetParent(mView.RewardsParent);
                mRewards.Add(goodsClone.GetComponent<UI_Goods_Element>());
            }
            ProcessRewardsFormat();
        }

        Goods g = null;

        for(int i = 0; i < mRewards.Count; ++i)
        {
            // For example, one row in RewardsId shows element 0 and hides element 1. Rows beyond
            // the second are ignored.
            if(i >= info.RewardsId.GetLength(0))
            {
                mRewards[i].gameObject.SetActive(false);
            }
            else
            {
                mRewards[i].gameObject.SetActive(true);
                g = Goods.GoodsFetcher.GetGoodsCopy(info.RewardsId[i,0]);
                // When the lookup returns null, the count is skipped and SetValue still receives
                // null.
                if(g != null)
                    g.Count = info.RewardsId[i,1];
                mRewards[i].SetValue(g, false);
            }
        }

	    
	    // The list is rebuilt on every OpenUI, so it holds exactly the slots shown this time, in
	    // slot order.
	    if(mMushroomList == null)
	         mMushroomList = new List<UI_Snatch7Days_Collection_Logic>();
         else
	         mMushroomList.Clear();



	    UI_Snatch7Days_Collection_Logic  mushroom = null;

	    for(int i = 0, count = mView.Mushroom.Length; i < count; ++i)
         {
	        // Slots beyond info.Mushrooms are hidden. Each shown slot also reads MushroomsState at
	        // the same index.
	        if(i >= info.Mushrooms.Length)
	        {
		       mView.Mushroom[i].gameObject.SetActive(false);
	        }
	        else
	        {
		       mView.Mushroom[i].gameObject.SetActive(true);

		       mushroom = mView.Mushroom[i].GetComponent<UI_Snatch7Days_Collection_Logic>();
		       if(mushroom == null)
		       {
		            // Slots without the logic component get one added at runtime.
		            mushroom = mView.Mushroom[i].gameObject.AddComponent<UI_Snatch7Days_Collection_Logic>();
		       }
		       mushroom.Init(info.Mushrooms[i], info.MushroomsState[i]);
		       mMushroomList.Add(mushroom);
	        }
        }


        mView.ReceivedTips.SetActive(info.ReceivedReward);


    }

    /// <summary>
    /// Only elements that OpenUI has already created receive the handler, and they all share it.
    /// </summary>
    public void SetGoodsDelegate(UIEventListener.VoidDelegate onGoodsDelegate)
    {
        if(mRewards != null && mRewards.Count > 0)
        {
            for (int i = 0; i < mRewards.Count; ++i)
            {
                UIEventListener.Get(mRewards[i].gameObject).onClick = onGoodsDelegate;
            }
        }
    }



    /// <summary>
    /// Refills the goods the same way OpenUI does. For mushrooms, it only re-initialises the slots
    /// recorded by the last OpenUI, so info must have at least that many entries. No slot is shown
    /// or hidden here.
    /// </summary>
    public void UpdateState(RewardsInfo info)
    {
        Goods g = null;

        for (int i = 0; i < mRewards.Count; ++i)
        {
            if (i >= info.RewardsId.GetLength(0))
            {
                mRewards[i].gameObject.SetActive(false);
            }
            else
            {
                mRewards[i].gameObject.SetActive(true);
                g = Goods.GoodsFetcher.GetGoodsCopy(info.RewardsId[i, 0]);
                if (g != null)
                    g.Count = info.RewardsId[i, 1];
                mRewards[i].SetValue(g, false);
            }
        }

        if(mMushroomList != null && mMushroomList.Count > 0)
        {
            for (int i = 0; i < mMushroomList.Count; ++i)
            {
                mMushroomList[i].Init(info.Mushrooms[i], info.MushroomsState[i]);
            }
        }

        mView.ReceivedTips.SetActive(info.ReceivedReward);
    }

    #endregion

    #region format

    /// <summary>
    /// The two positions match the two clones. Element 0 goes to x = 60.4 and element 1 to x = 125,
    /// each shrunk to 0.64 with its name hidden and its count font set to 25.
    /// </summary>
    void ProcessRewardsFormat()
    {
        Vector3[] pos = new Vector3[2] { Vector3.right * 60.4f, Vector3.right * 125f };

        for (int i = 0; i < mRewards.Count; ++i)
        {
            // position
            mRewards[i].transform.localPosition = pos[i];

            // scale
            mRewards[i].transform.localScale = Vector3.one * 0.64f;

            mRewards[i].Name.gameObject.SetActive(false);

            mRewards[i].CountLabel.fontSize = 25;
        }
    }

    #endregion
}
