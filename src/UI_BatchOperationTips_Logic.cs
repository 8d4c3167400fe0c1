/*
 * Shows a confirmation dialog for a batch melt, split or sell of heroes, with the selected heroes
 * in the top grid and what the batch yields in the bottom grid. RefeshContent casts the dispose
 * mode to an index into three parallel text arrays. It fills the hero grid, then the reward grid,
 * then resizes the background, which needs the reward count that SetGetGoods leaves in bottomNum.
 * Both grids reuse existing child slots by position and create new ones only past the current
 * child count. Leftover slots are deactivated. Selling shows a silver total instead of reward
 * icons.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System;

public class UI_BatchOperationTips_Logic : BaseUIView
{

    #region 变量

    private List<int> mHerosIdx = new List<int>();
    private UI_BatchOperationTips_View mView;
    private GameObject mIdleElement;
    /// <summary>
    /// These three arrays are indexed by the dispose mode cast to int, so they must keep the same
    /// order as that enum's values. The texts are fetched once, when the component is created.
    /// </summary>
    private string[] IdleBtnsName = new string[] { LTLocalization.Get(920840031), LTLocalization.Get(920840032), LTLocalization.Get(920840033) };
    private string[] TitleNames = new string[] { LTLocalization.Get(920840028) ,LTLocalization.Get(920840029) ,LTLocalization.Get(920840030) };
    private string[] GetNames = new string[] { LTLocalization.Get(920610050), LTLocalization.Get(920390015), string.Empty };
    /// <summary>
    /// Number of reward slots used for the background height; SetGetGoods sets it to the distinct
    /// hero count, or to 0 when selling.
    /// </summary>
    private int bottomNum;
    /// <summary>
    /// Scale applied to newly created hero and goods slots.
    /// </summary>
    private float shrink = 0.8f;

    /// <summary>
    /// Background height before extra rows are added; SetBgHeight adds the top and bottom grid rows
    /// to this.
    /// </summary>
    private int minBgHeight = 360;
    private int goodsRankNum = 6;
    private int bottomHeight = -130;
 

    
    #endregion

    #region  开关
    public void OpenUI(UI_HeroQueue_Logic.IdleDispose disposeIdel, List<int> herosIdx, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate)
    {
        // The window is opened before the view lookup, so a missing view logs an error and leaves
        // the window open with no buttons bound and no content.
        OpenUI();
        mView = GetComponent<UI_BatchOperationTips_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_BatchOperationTips_View>()错误");
            return;
        }
        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;

       
        RefeshContent(disposeIdel , herosIdx);
    }
    
    public void CloseUI() 
    {
        UIEventListener.Get(mView.ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.CancleBtn).onClick = null;
        mHerosIdx.Clear();
        mHerosIdx = null;
        ClosedUI(1);
    }
    
    public void RefeshContent(UI_HeroQueue_Logic.IdleDispose disposeIdel, List<int> herosIdx)
    {
        int index = (int)disposeIdel;
        string btnName = IdleBtnsName[index];
        string getNames = GetNames[index];
        mView.Title.text = TitleNames[index];
        mView.TopContentTitle.text = LTLocalization.Get(920840036, new object[] { btnName });
        mView.ConfirmBtnLable.text = btnName;
        SetLostIdle(herosIdx);
        // Sell skips this step because SetGetGoods later writes the silver total into the same
        // label.
        if (disposeIdel != UI_HeroQueue_Logic.IdleDispose.Sell)
        {
            mView.BottomContentTitle.text = LTLocalization.Get(920840037, new object[] { getNames });
        }       
        SetGetGoods(herosIdx, disposeIdel);
        // Mode index 2 swaps the favor icon for the gold icon.
        bool GoldSprite = (index == 2);
        if (mView.GoodFeelSprit != null)
        {
            mView.GoodFeelSprit.gameObject.SetActive(!GoldSprite);
        }
        if (mView.GoldSprit != null)
        {
            mView.GoldSprit.gameObject.SetActive(GoldSprite);
        }
        // The top part is sized by the total number of heroes, duplicates included, while the
        // bottom part uses the distinct count stored in bottomNum.
        SetBgHeight(herosIdx.Count);
    }
    #endregion

    #region 功能函数

    //创建英雄
    private void SetLostIdle(List<int> herosIdx)
    {
        for (int i = 0; i < herosIdx.Count; i++)
        {
            // Reuses the child at position i, or creates a new one.
            GameObject element = CreateGameObj(mView.TopParent.transform, i);
            UI_HeroIdle_Logic idleElment = element.GetComponent<UI_HeroIdle_Logic>();
            if (idleElment != null)
            {
                Hero hero = Hero.HeroFetcher.GetHeroCopy(herosIdx[i]);              
                idleElment.SetValue(hero);
                idleElment.SetShowName(false);
                idleElment.gameObject.SetActive(true);
            }
        }
        // Slots left over from a larger earlier selection are hidden rather than destroyed.
        if (herosIdx.Count < mView.TopParent.transform.childCount)
        {
            for (int j = herosIdx.Count; j < mView.TopParent.transform.childCount; j++)
            {
                mView.TopParent.transform.GetChild(j).gameObject.SetActive(false);
            }

        }       
        mView.TopParent.repositionNow = true;
    }

    //创建物品
    private void SetGetGoods(List<int> herosIdx, UI_HeroQueue_Logic.IdleDispose disposeIdel)
    {
        // Duplicate heroes collapse into one reward slot with a multiplied count, e.g. heroes [5,
        // 5, 7] give {5: 2, 7: 1} and two slots.
        Dictionary<int, int> idxCounts = SetHerosIdxsDistinct(herosIdx);
        bottomNum = idxCounts.Keys.Count;
        int[,] idxs = new int[1, 2];
        int sellSilver = 0;
        Goods goods;
        int[] heroIdxs = idxCounts.Keys.ToArray();
        int index = heroIdxs.GetLength(0);
        for (int j = 0; j < index; j++)
        {
            // A hero without figure data stops the method here, leaving later slots untouched and
            // skipping the hide and reposition steps below.
            idxs = GetGoods(disposeIdel, heroIdxs[j]);
            if (idxs == null)
            {
                return;
            }
            if (disposeIdel == UI_HeroQueue_Logic.IdleDispose.Sell)
            {
                // Selling only sums silver, as amount times copies; e.g. an amount of 40 for two
                // copies adds 80.
                sellSilver += idxs[0, 1] * idxCounts[heroIdxs[j]];
                continue;
            }           
            goods = Goods.GoodsFetcher.GetGoodsCopy(idxs[0, 0]);
            if (goods != null)
            {                
                // e.g. if a figure yields 3 of an item and two copies are selected, the slot shows
                // 6.
                goods.Count = idxs[0, 1] * idxCounts[heroIdxs[j]];
                CreatGoods(goods, mView.BottomParent.transform, j);
            }           
        }
        int childCount = mView.BottomParent.transform.childCount;
        if (index < childCount)
        {
            for (int j = index; j < childCount; j++)
            {
                mView.BottomParent.transform.GetChild(j).gameObject.SetActive(false);
            }
        }
        // When selling, every reward slot is hidden and bottomNum is reset to 0, so SetBgHeight
        // adds no bottom rows.
        if (disposeIdel == UI_HeroQueue_Logic.IdleDispose.Sell)
        {
            mView.BottomContentTitle.text = "+" + sellSilver;
            bottomNum = 0;
            for (int j = 0; j < childCount; j++)
            {
                mView.BottomParent.transform.GetChild(j).gameObject.SetActive(false);
            }
        }
        mView.BottomParent.repositionNow = true;
    }

    //创建物品
    private void CreatGoods(Goods goods,Transform parent,int index) 
    {        
        UI_Goods_Element goodsOne;
        // Reuses the existing slot at this index, or creates one at the shrink scale.
        if (index < parent.childCount)
        {
            goodsOne = parent.GetChild(index).GetComponent<UI_Goods_Element>();
        }
        else 
        {
            goodsOne = GUIBridge.Instance.CreateGoodsElement(parent, shrink);
        }       
        if (goodsOne == null)
        {
            LogListener.LogError("获取UI_Goods_Element脚本失败！");
            return;
        }
        goodsOne.SetValue(goods, false);
        goodsOne.SetNameActive(false);
        // The count label is enlarged to stay readable at the shrunken slot size.
        goodsOne.CountLabel.transform.localScale = Vector3.one* 1.5f;
        goodsOne.gameObject.SetActive(true);       
    }
    
    private GameObject CreateGameObj(Transform parent , int pos) 
    {        
        GameObject element;
        if (pos < parent.childCount)
        {
            element = parent.GetChild(pos).gameObject;
        }
        else
        {
            // New slots get the hero idle view, the shrink scale, a zero position, the logic
            // component and a name equal to their position. Reused slots keep what they already
            // had.
            element = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, parent);
            element.transform.localScale = Vector3.one * shrink;
            element.transform.localPosition = Vector3.zero;
            element.AddComponent<UI_HeroIdle_Logic>();
            element.name = string.Empty + pos;
        }
        return element;
    }
    
    //分解，分割，出售返回的道具  【物品ID，数量】
    public int[,] GetGoods(UI_HeroQueue_Logic.IdleDispose disposeIdel, int heroIdx)
    {
        Figure figure = PlayerPrefsBridge.Instance.GetFigureByHeroidx(heroIdx);
        if (figure == null)
        {
            LogListener.LogError("获取手办错误！");
            return null;
        }
        int[,] goodsIdxAndCount = new int[1, 2];
        switch (disposeIdel)
        {
            case UI_HeroQueue_Logic.IdleDispose.Melt:
                goodsIdxAndCount[0, 0] = figure.MixIdx;
                goodsIdxAndCount[0, 1] = figure.MixAmount;
                break;
            case UI_HeroQueue_Logic.IdleDispose.Split:
                goodsIdxAndCount[0, 0] = figure.UnpackIdx;
                goodsIdxAndCount[0, 1] = figure.UnpackAmount;
                break;
            case UI_HeroQueue_Logic.IdleDispose.Sell:             
                goodsIdxAndCount[0, 0] = figure.UnpackIdx;
                goodsIdxAndCount[0, 1] = figure.UnpackAmount;
                break;
        }
        return goodsIdxAndCount;
    }

    //获取不重复的自己 [主键，数量]
    private Dictionary<int, int> SetHerosIdxsDistinct(List<int> herosIdx)
    {
        if (herosIdx == null || herosIdx.Count <= 0)
        {
            return null;
        }
        Dictionary<int, int> idxCounts = new Dictionary<int, int>();
        for (int i = 0; i < herosIdx.Count; i++)
        {
            if (idxCounts.ContainsKey((herosIdx[i])))
            {
                idxCounts[herosIdx[i]] = idxCounts[herosIdx[i]] + 1;
            }
            else
            {
                idxCounts.Add(herosIdx[i], 1);
            }
        }
        return idxCounts;
    }
    #endregion
   
    
    #region 页面适配

    private void SetBgHeight(int topNum)
    {
        Transform titleTr = mView.BottomContentTitle.transform.parent;
        // This uses integer division with 6 per row, so 5 heroes add no height and 7 heroes add
        // one cell height. The bottom title then moves down from -130 by that amount.
        float topHeight =  mView.TopParent.cellHeight * ((topNum / goodsRankNum));
        float titleLocalY = bottomHeight - topHeight;
        titleTr.localPosition = new Vector3(0, titleLocalY, 0);
        float bottomPartHeight = 0f;
        if (bottomNum != 0)
        {
             // Bottom rows are bottomNum / 6 + 1, so 2 rewards give one row and 6 give two. The
             // background height is 360 plus the top and bottom heights.
             bottomPartHeight = mView.BottomParent.cellHeight * ((bottomNum / goodsRankNum) + 1);           
        }
        mView.Bg.height = (int)(minBgHeight + topHeight + bottomPartHeight);
       
    }

    #endregion

}
