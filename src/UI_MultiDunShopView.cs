/*
 * Runs a paged shop for a multiplayer dungeon campsite with a refresh countdown. OpenUI and both
 * StartFreshLuckShop overloads clear the goods map, seed the countdown and call
 * UpdateGoodsElements, which splits products into pages of six slots, reusing or cloning pages and
 * wiring each slot's buy delegate by stock and gold. mShopList maps goods index to its slot so
 * UpdateShopElement can update one item. Update redraws the countdown each frame and, when it
 * reaches zero, calls the zero-countdown delegate once until the next rebuild clears the waiting
 * flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

// 多人副本营地商店。
public class UI_MultiDunShopView : BaseUIView
{
    public GameObject LeftArrow;
    public GameObject RightArrow;
    private int mCurrentPageIndex = 0;
    private int mTotalPage;
    /// <summary>
    /// Countdown length in milliseconds, measured from startTime.
    /// </summary>
    private long mLuckShopRefreshTimeCount = 0;

    /// <summary>
    /// Keyed by goods index; if an index repeats in the product list, the map keeps the first slot
    /// only.
    /// </summary>
    private Dictionary<int, UI_MultiDungeonsCampsiteShop_Element_Logic> mShopList = new Dictionary<int, UI_MultiDungeonsCampsiteShop_Element_Logic>();
    public GameObject RefreshBtnListenser;
    public UILabel RefreshCost;
    public GameObject ShopPageTemplate;
    public UILabel RefreshTime;
    public GameObject QuitShopListener;
    public GameObject ShopBag;
    public Transform NpcLady;

    private UIEventListener.VoidDelegate ZeroCutdownRefreshShopListener; // 倒计时为0时，通知强刷商店。
    /// <summary>
    /// Set when the zero-countdown delegate fires, so it is not called again every frame; cleared
    /// at the end of UpdateGoodsElements.
    /// </summary>
    private bool mWatingRefreshShop = false; // 等待服务器刷新中
    /// <summary>
    /// Real-time seconds at which the countdown was last seeded; realtimeSinceStartup keeps running
    /// when timeScale is 0.
    /// </summary>
    private float startTime;

    public GameObject RefreshTips;
    public GameObject ResfreshConfirmListener;
    public GameObject ResfreshCancelListener;
    public UILabel RefreshCostDiamond;

    public void OpenUI(List<Product> productList, long refreshCD, int freshCast, UIEventListener.VoidDelegate buyGoodsDelegate,
        UIEventListener.VoidDelegate refeshShopDelegate, UIEventListener.VoidDelegate quitDelegate, UIEventListener.BoolDelegate showGoodsDelegate, UIEventListener.VoidDelegate zeroCutdownRefreshDelegate)
    {
        UIEventListener.Get(QuitShopListener).onClick = quitDelegate;
        UIEventListener.Get(RefreshBtnListenser).onClick = refeshShopDelegate;
        RefreshCostDiamond.text = "x" + freshCast;

        mShopList.Clear();
        // A negative cost hides the refresh button, while the diamond label above shows the value
        // anyway.
        if (freshCast >= 0)
        {
            RefreshCost.text = "x" + freshCast;
        } else
        {
            RefreshBtnListenser.SetActive(false);
        }
        // The cost is also stored as the confirm button's object name.
        ResfreshConfirmListener.name = freshCast.ToString();
        mLuckShopRefreshTimeCount = refreshCD;
        UpdateGoodsElements(productList, buyGoodsDelegate, showGoodsDelegate);

        startTime = Time.realtimeSinceStartup;
        ZeroCutdownRefreshShopListener = zeroCutdownRefreshDelegate;

        base.OpenUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        GUIBridge.Instance.CloseSystemTips();
        base.ClosedUI(0f);
    }

    private void UpdateGoodsElements(List<Product> productList, UIEventListener.VoidDelegate buyGoodsDelegate, UIEventListener.BoolDelegate showGoodsDelegate)
    {
        Transform productParent = ShopPageTemplate.transform.parent;

        // Page count is rounded up: 13 products give 13 / 6 = 2 full pages plus one for the
        // remainder, 3 in all.
        mTotalPage = productList.Count / 6;
        if (productList.Count % 6 != 0)
            ++mTotalPage;
        int playerGold = PlayerPrefsBridge.Instance.Gold;
        // playerLevel stays 0, so any product with Level above 0 gets no buy delegate and is
        // marked level-locked.
        int playerLevel = 0;
        for (int i = 0; i < mTotalPage; ++i)
        {
            Transform pageTrans = null;
            // Existing children of the template's parent are reused by position, the template
            // among them; only missing pages are cloned.
            if (i < productParent.childCount)
            {
                pageTrans = productParent.GetChild(i);
            }
            else
            {
                pageTrans = (Instantiate(ShopPageTemplate) as GameObject).transform;
                pageTrans.parent = productParent;
                pageTrans.localRotation = Quaternion.identity;
                pageTrans.localScale = Vector3.one;
                pageTrans.localPosition = Vector3.zero;
                pageTrans.gameObject.name = "page_" + i;
            }
            if (pageTrans == null)
                continue;

            // Each page holds slots named item_0 to item_5, and the product index is page * 6 + j,
            // so page 1 slot 2 shows product 8.
            for (int j = 0; j < 6; ++j)
            {
                int index = i * 6 + j;
                if (index < productList.Count)
                {
                    var pro = productList[index];
                    // A null product leaves its slot as it was, neither filled nor hidden.
                    if (pro == null)
                        continue;
                    var goods = Goods.GoodsFetcher.GetGoodsCopy(pro.GoodsIdx);
                    goods.Count = pro.Count;

                    // The slot's logic component is reused on a rebuild, and added only when missing.
                    var slot = pageTrans.Find("item_" + j).gameObject;
                    slot.SetActive(true);
                    var element = slot.GetComponent<UI_MultiDungeonsCampsiteShop_Element_Logic>();
                    if (element == null)
                        element = slot.AddComponent<UI_MultiDungeonsCampsiteShop_Element_Logic>();
                    bool isSellout = pro.Count <= 0;
                    // The buy delegate is set only when the item is in stock and both level and
                    // gold suffice; otherwise it is null.
                    element.SetBuyDelegate((!isSellout && playerLevel >= pro.Level && playerGold >= pro.Gold) ? buyGoodsDelegate : null);
                    element.SetValue(goods, isSellout, playerLevel < pro.Level, pro.Level, pro.Gold, playerGold >= pro.Gold);
                    if (!mShopList.ContainsKey(pro.GoodsIdx))
                        mShopList.Add(pro.GoodsIdx, element);
                }
                else
                {
                    pageTrans.Find("item_" + j).gameObject.SetActive(false);
                }
            }
        }
        // 销毁多余的page
        if (mTotalPage < productParent.childCount)
        {
            for (int i = mTotalPage; i < productParent.childCount; ++i)
            {
                Destroy(productParent.Find("page_" + i).gameObject);
            }
        }

        // Clearing here lets the countdown fire its delegate again the next time it reaches zero.
        mWatingRefreshShop = false;
    }

    /// <summary>
    /// Re-seeds the countdown and restarts it from this moment.
    /// </summary>
    public void StartFreshLuckShop(List<Product> productList, long time, UIEventListener.VoidDelegate buyGoodsDelegate, UIEventListener.BoolDelegate showGoodsDelegate)
    {
        mShopList.Clear();
        mLuckShopRefreshTimeCount = time;
        startTime = Time.realtimeSinceStartup;
        UpdateGoodsElements(productList, buyGoodsDelegate, showGoodsDelegate);
    }

    /// <summary>
    /// Same as the other overload, and also updates both cost labels, hiding the refresh button for
    /// a negative cost.
    /// </summary>
    public void StartFreshLuckShop(List<Product> productList, long time, int refreshCost, UIEventListener.VoidDelegate buyGoodsDelegate, UIEventListener.BoolDelegate showGoodsDelegate)
    {
        mShopList.Clear();
        mLuckShopRefreshTimeCount = time;
        startTime = Time.realtimeSinceStartup;
        if (refreshCost >= 0)
        {
            RefreshCost.text = "x" + refreshCost.ToString();
        } else
        {
            RefreshBtnListenser.SetActive(false);
        }
        RefreshCostDiamond.text = "x" + refreshCost.ToString();
        UpdateGoodsElements(productList, buyGoodsDelegate, showGoodsDelegate);
    }

    public void UpdateShopElement(int goodsIdx, int remainCount)
    {
        bool isSellout = remainCount <= 0;

        // Every unsold slot whose Cast exceeds current gold is flagged first; an index missing
        // from the map gets only this check.
        int gold = PlayerPrefsBridge.Instance.Gold;
        foreach (var element in mShopList.Values)
        {
            if (!element.IsSellout)
            {
                int cast = element.Cast;
                if (gold < cast)
                    element.PowerShortage();
            }
        }

        if (mShopList.ContainsKey(goodsIdx))
        {
            var goods = mShopList[goodsIdx];
            // A sold-out item switches to its sold-out state and loses its buy delegate; otherwise
            // only its count changes.
            if (isSellout)
            {
                goods.ChangeSellOut();
                mShopList[goodsIdx].SetBuyDelegate(null);
            }
            else
                goods.Count = remainCount;
        }
    }

    public void ChangePage(GameObject sliderObj)
    {
        UIProgressBar pageSlider = sliderObj.GetComponent<UIProgressBar>();
        // The 0 to 1 slider value is scaled by the page count and truncated: with 3 pages, 0.5
        // gives 1 and 1.0 gives 3.
        mCurrentPageIndex = (int)(pageSlider.value * mTotalPage);
        // 隐藏左右箭头
        if (mTotalPage == 1)
        {
            LeftArrow.SetActive(false);
            RightArrow.SetActive(false);
        } else if (mCurrentPageIndex == 0)
        {
            LeftArrow.SetActive(false);
            if (!RightArrow.activeSelf)
                RightArrow.SetActive(true);
        } else if (mCurrentPageIndex == mTotalPage)
        {
            RightArrow.SetActive(false);
            if (!LeftArrow.activeSelf)
                LeftArrow.SetActive(true);
        }
        else
        {
            if (!LeftArrow.activeSelf)
                LeftArrow.SetActive(true);
            if (!RightArrow.activeSelf)
                RightArrow.SetActive(true);
        }

        if (mCurrentPageIndex == mTotalPage)
            --mCurrentPageIndex;
    }

    void Update()
    {
        // Elapsed seconds are truncated before scaling, so passTime moves in whole seconds: 2.7 s
        // gives 2000 ms.
        var passTime = 1000L * (long)(Time.realtimeSinceStartup - startTime);
        var cutTime = mLuckShopRefreshTimeCount - passTime;
        // Clamped so the label never shows a negative time.
        if (cutTime < 0)
            cutTime = 0;
        RefreshTime.text = TUtils.FormatTime(cutTime, "HH:mm:ss");

        if (cutTime <= 0 && !mWatingRefreshShop && ZeroCutdownRefreshShopListener != null)
        {
            mWatingRefreshShop = true;
            ZeroCutdownRefreshShopListener(null);
        }
    }
}
