/*
 * Builds and refreshes a paged recharge shop. OpenUI wires the quit button and currency, then
 * RefeshGoods splits the packs into time-limited ones (non-zero Time) and regular ones and lays
 * each group out as pages under the view's PageParent. Time-limited packs go three to a page, and
 * each page has its own countdown label that Update rewrites every frame until the end time
 * passes. Regular packs go six to a page, in rows of three. SetValue fills every tile, and its buy
 * button sends the tile's numeric name to the purchaser as a goods id. Page dots are rebuilt after
 * each layout and relit as the scroll view moves. OpenUI must run before the layout, dot and close
 * methods, since it assigns mView.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


using WelbeDex.Classes.DataDesc;

using ElvaZoEngine.Utils;
using WelbeDex.Classes.PacketCmd;



/// <summary>
/// Its fields hold the pages, tiles, dots and countdown labels it creates, so each rebuild can tear
/// down the previous ones first.
/// </summary>
public class UI_RechargeShop_Logic : BaseUIView
{


    /// <summary>
    /// Found on this object by OpenUI; layout, dot and close code read templates and parents from
    /// it, so they hit a null reference if OpenUI has not run.
    /// </summary>
    private UI_RechargeShop_New_View mView = null;

    /// <summary>
    /// Pairs one recharge pack's data with whether its buy button is enabled; when false the tile
    /// is shown as sold out.
    /// </summary>
    public class RechargeInfo
    {
        public Recharge GoodsInfo;
        public bool isCanBuy;
    };

    /// <summary>
    /// Pages for time-limited and for regular packs; each list is created on first use and its
    /// pages are destroyed at the start of that group's next rebuild.
    /// </summary>
    private List<GameObject> mActivPageList;
    private List<GameObject> mShopPageList;
    /// <summary>
    /// Every tile returned by CreateGoods across both groups, searched by RefeshOneGoods; destroyed
    /// tiles are pruned at each rebuild.
    /// </summary>
    private List<UI_RechargeShop_Goods_View> mGoodsList;
    private List<UISprite> mPageDotList;
    private string mLightDot = "qiehuan2";
    private string mGrayDot = "qieye4";
    /// <summary>
    /// Regular packs per page, while mOneBgPageCount is both the tiles per row and the tiles per
    /// time-limited page.
    /// </summary>
    private int mOnePageGoodsCount = 6;
    private int mOneBgPageCount = 3;
    /// <summary>
    /// End of the time-limited offer, compared against GameClient.ServerTime; Update counts down to
    /// it while mIsTiming is set.
    /// </summary>
    private long mActiveTime = 0;
    private bool mIsTiming = false;
    List<RechargeInfo> mActivGoods = new List<RechargeInfo>();
    List<RechargeInfo> mShopGoods = new List<RechargeInfo>();
    /// <summary>
    /// Prefix for tile icon names; a number from 1 to 6 is appended when tiles are laid out.
    /// </summary>
    private string GoodsIconTip = "zuanshibao";
    /// <summary>
    /// Default symbol, replaced by OpenUI when a non-empty one is passed.
    /// </summary>
    private string mCurrency = "¥";
    /// <summary>
    /// One countdown label per time-limited page, filled by InitActivPage and cleared when those
    /// pages are rebuilt.
    /// </summary>
    private List<UILabel> mActiveTimesLabel = new List<UILabel>();

    /// <summary>
    /// While the timer runs, writes the remaining time into every countdown label each frame
    /// through a localized format string.
    /// </summary>
    private void Update()
    {
        if(mIsTiming&&mActiveTimesLabel!=null)
        {
            for (int i = 0; i < mActiveTimesLabel.Count;i++ )
            {
                string timerString = GetTimeString(mActiveTime, GameClient.ServerTime);
                mActiveTimesLabel[i].text = LTLocalization.Get(920980007, new object[] { timerString });
            }

            // 如果本应该关闭的定时器
            // 延后关闭逻辑到下一帧
            if (mActiveTime < GameClient.ServerTime)
            {
                mIsTiming = false;
            }
        }
    }
    /// <summary>
    /// Formats the span as hours and minutes, folding whole days into hours and dropping seconds,
    /// e.g. 1 day 3 h 5 min gives 27:05.
    /// </summary>
    private string GetTimeString(long time1,long time2)
    {            
        TimeSpan _span = TUtils.DiffTime(time1, time2);

        int dd = _span.Days;
        int hh = _span.Hours;
        int mm = _span.Minutes;
        if (dd > 0)
        {
            // 算入小时
            hh = hh + dd * 24;
        }

        // d2 pads to at least two digits, so 5 h 7 min gives 05:07, while 100 or more hours give
        // three digits.
        string str = hh.ToString("d2") + ":" + mm.ToString("d2");
        return str;
    }

    //打开
    public void OpenUI(string currency, long activeTime, List<RechargeInfo> shopElementList, 
        UIEventListener.VoidDelegate quitBtnDelegate, UIEventListener.VoidDelegate gotoVipBtnDelegate, UIEventListener.VoidDelegate buyDelegate)
    {
        // The base OpenUI runs first, and mView is looked up before anything uses it.
        OpenUI();      
        mView = gameObject.GetComponent<UI_RechargeShop_New_View>();
        UIEventListener.Get(mView.QuitBtn).onClick = quitBtnDelegate;
        // A null or empty currency keeps the current symbol.
        if (!string.IsNullOrEmpty(currency))
        {
            mCurrency = currency;
        }
        
        RefeshGoods(shopElementList, activeTime);
        // Shows the shared top bar but hides its upper-left info while the shop is open.
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();

    }

    //关闭
    public void CloseUI(float delay = 0)
    {
        // The quit handler is removed before the object is deactivated and passed to the base
        // close with the same delay.
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI(delay);
     
    }

    // 刷新单个商品
    public void RefeshOneGoods(RechargeInfo shopElement)
    {
        // Only time-limited packs are refreshed; a pack with no data or a zero Time is ignored.
        if (shopElement.GoodsInfo == null || shopElement.GoodsInfo.Time == 0)
        {
            return;
        }
        // Tiles are matched by name, which SetValue sets to the pack id.
        for (int i = 0; i < mGoodsList.Count; i++)
        {
            int id = 0;
            int.TryParse(mGoodsList[i].name, out id);
            // A tile whose name does not parse to a non-zero id ends the whole search, so later
            // tiles are not checked.
            if (id == 0)
            {
                return;
            }
            if (id == shopElement.GoodsInfo.Idx)
            {
                // 替换icon
                var iconName = mGoodsList[i].GoodsIcon.mainTexture.name;
                // The icon is reloaded under the current texture's name so the tile keeps its
                // picture; everything from the last (Clone) on is cut, e.g. zuanshibao2(Clone)
                // becomes zuanshibao2.
                var iconNameNum = iconName.LastIndexOf("(Clone)");
                if (iconNameNum != -1)
                {
                    iconName = iconName.Substring(0, iconNameNum);
                }

                // 设置数据
                SetValue(mGoodsList[i], shopElement.isCanBuy, shopElement.GoodsInfo.Idx, shopElement.GoodsInfo.Diamond, shopElement.GoodsInfo.Price, iconName,
                    shopElement.GoodsInfo.BonusDiamond > 0, shopElement.GoodsInfo.BonusDiamond, mCurrency, 
                    new UIEventListener.VoidDelegate(_OnBuyDelegate));
            }
        }
    }
    // 刷新所有商品
    public void RefeshGoods(List<RechargeInfo> shopElementList,long activeTime)
    {
        // The packs are sorted into mActivGoods and mShopGoods, which are cleared first.
        mActivGoods.Clear();
        mShopGoods.Clear();
        for (int i = 0; i < shopElementList.Count; i++)
        {
            // A non-zero Time marks a pack as time-limited; each group keeps the input order.
            if (shopElementList[i].GoodsInfo.Time != 0)//限时商品
            {
                mActivGoods.Add(shopElementList[i]);
            }
            else                                   //商店商品
            {
                mShopGoods.Add(shopElementList[i]);
            }
        }

        // Time-limited pages are rebuilt only while the offer end lies ahead; otherwise
        // InitActivPage is skipped, so pages from an earlier call stay and the countdown is not
        // restarted.
        if (activeTime > GameClient.ServerTime)
        {
            InitActivPage(mActivGoods);
            mActiveTime = activeTime;
            mIsTiming = true;
        }

        // Regular pages are always rebuilt, and this layout's InitPagePot call comes last, so its
        // dots are the ones that remain.
        InitShopPageInfo(mShopGoods);
        
    }

    //实时活动钻石信息
    public void InitActivPage(List<RechargeInfo> shopElementList)
    {
        // Lays out time-limited packs three to a page, each page holding one countdown label and
        // one row of tiles, then rebuilds the dots.
        if (mActivPageList == null)
        {
            mActivPageList = new List<GameObject>();
        }
        else
        {
            // DestroyImmediate removes old pages from PageParent at once, so the child count used
            // for the dots excludes them; destroyed tiles then compare equal to null in Unity and
            // are pruned from mGoodsList.
            for (int j = 0; j < mActivPageList.Count; j++)
            {
                GameObject.DestroyImmediate(mActivPageList[j]);
            }
            mActivPageList.Clear();
            // The labels belonged to the destroyed pages, so they are dropped too.
            mActiveTimesLabel.Clear();
            if (mGoodsList != null)
            {
                mGoodsList.RemoveAll(g => g == null);
            }
        }
   

        GameObject page = null;
        UI_RechargeShop_Goods_View goods = null;
        GameObject bgPage = null;
        for (int i = 0; i < shopElementList.Count; i++)
        {
            //一页  
            if (i % mOneBgPageCount == 0)
            {
                // A new page starts at every third pack (i = 0, 3, 6...).
                if (i / mOneBgPageCount < mActivPageList.Count)
                {
                    page = mActivPageList[i];
                }
                else
                {
                    page = CreatePage(i);
                }
                if (page != null)
                {
                    mActivPageList.Add(page);

                    // Each page gets its own copy of the countdown template, named by the index of
                    // its first pack and left empty until Update fills it.
                    GameObject timer = GameObject.Instantiate(mView.DiamondActive) as GameObject;
                    timer.transform.parent = page.transform;
                    timer.transform.localPosition = Vector3.zero;
                    timer.transform.localScale = Vector3.one;
                    timer.name = i + string.Empty;

                    UILabel label = timer.transform.GetComponentInChildren<UILabel>();
                    label.text = string.Empty;

                    if(label != null)
                    {
                        mActiveTimesLabel.Add(label);
                    }
                    timer.gameObject.SetActive(true);
                }
              
   
            }
            //一行
            if (i % mOneBgPageCount == 0)
            {
                // Here i % mOneBgPageCount is 0, so an existing child at index 1 is reused as the
                // row, otherwise a new row is created under the page.
                if (i / mOneBgPageCount + 1 < page.transform.childCount)
                {
                    bgPage = page.transform.GetChild(i % mOneBgPageCount + 1).gameObject;
                }
                else
                {
                    bgPage = CreateBgPage(page, i);
                }


            }
            // A missing row stops the layout of the remaining packs after logging.
            if (bgPage == null)
            {
                LogListener.LogError("生成行出错");
                break;
            }
            //单个商品
            goods = CreateGoods(bgPage, i);
            // The tile name is the pack id, which RefeshOneGoods and the buy handler read back.
            goods.name = shopElementList[i].GoodsInfo.Idx.ToString();

            // The first three packs get icons 2, 4 and 6 and every later pack uses 6, e.g. i = 1
            // gives zuanshibao4.
            string title = i < 3 ? ((i + 1) * 2).ToString() : 6.ToString();

            string icon = GoodsIconTip + title.ToString(); //icon规律为：名字+编号

            //刷新单个商品属性
            if (goods != null)
            {
                SetValue(goods, shopElementList[i].isCanBuy, shopElementList[i].GoodsInfo.Idx, shopElementList[i].GoodsInfo.Diamond, shopElementList[i].GoodsInfo.Price, icon,
                    shopElementList[i].GoodsInfo.BonusDiamond > 0, shopElementList[i].GoodsInfo.BonusDiamond, mCurrency, new UIEventListener.VoidDelegate(_OnBuyDelegate));
            }
        }
        //生成点
        InitPagePot();
    }

    //商店商品信息
    public void InitShopPageInfo(List<RechargeInfo> shopElementList)
    {

        // Lays out regular packs six to a page in rows of three, with the same teardown as the
        // time-limited pages, then rebuilds the dots.
        if (mShopPageList == null)
        {
            mShopPageList = new List<GameObject>();
        }
        else
        {
            for (int j = 0; j < mShopPageList.Count; j++)
            {
                GameObject.DestroyImmediate(mShopPageList[j]);
            }
            mShopPageList.Clear();
            if (mGoodsList != null)
            {
                mGoodsList.RemoveAll(g => g == null);
            }
        }
   

        GameObject page = null;
        UI_RechargeShop_Goods_View goods = null;
        GameObject bgPage = null;
        for (int i = 0; i < shopElementList.Count; i++)
        {
            //一页  
            if (i % mOnePageGoodsCount== 0)
            {
                // A new page starts at every sixth pack and is named after that index, e.g. page_6
                // for the second page.
                if (i / mOnePageGoodsCount < mShopPageList.Count)
                {
                    page = mShopPageList[i];
                }
                else
                {
                    page = CreatePage(i);
                }
                if (page != null)
                {
                    mShopPageList.Add(page);
                }
            }
            // Without a page no row can be placed, so the layout stops after logging.
            if (page == null)
            {
                LogListener.LogError("生成页出错");
                break;
            }
            //一行
            if (i % mOneBgPageCount == 0)
            {
                // Rows start at packs 0, 3, 6...; the page's child at index 0 is reused when the
                // row number i / mOneBgPageCount is below the page's child count, otherwise a new
                // row is created.
                if (i / mOneBgPageCount < page.transform.childCount)
                {
                    bgPage = page.transform.GetChild(i % mOneBgPageCount).gameObject;
                }
                else
                {
                    bgPage = CreateBgPage(page, i);
                }


            }
            if (bgPage == null)
            {
                LogListener.LogError("生成行出错");
                break;
            }
            //单个商品
            goods = CreateGoods(bgPage, i);
            goods.name = shopElementList[i].GoodsInfo.Idx.ToString();

            // Icons follow position, 1 to 6 for the first six packs and 6 for every later one,
            // e.g. i = 7 gives zuanshibao6.
            string title = i < 6 ? (i + 1).ToString() : 6.ToString();

            string icon = GoodsIconTip + title.ToString(); //icon规律为：名字+编号

            //刷新单个商品属性
            if (goods != null)
            {
                SetValue(goods, shopElementList[i].isCanBuy, shopElementList[i].GoodsInfo.Idx, shopElementList[i].GoodsInfo.Diamond, shopElementList[i].GoodsInfo.Price, icon,
                    shopElementList[i].GoodsInfo.BonusDiamond>0, shopElementList[i].GoodsInfo.BonusDiamond, mCurrency, new UIEventListener.VoidDelegate(_OnBuyDelegate));
            }
        }
        //生成点
        InitPagePot();

    }
    /// <summary>
    /// Builds a row: a background copy under the given page and inside it a copy of the goods
    /// container, which is returned so tiles sit under the inner object.
    /// </summary>
    private GameObject CreateBgPage(GameObject bgPage, int i)
    {
        GameObject lineGoodsGameObj = GameObject.Instantiate(mView.BgParent.gameObject) as GameObject;
        lineGoodsGameObj.transform.parent = bgPage.transform;
        lineGoodsGameObj.transform.localPosition = Vector3.zero;
        lineGoodsGameObj.transform.localScale = Vector3.one;
        lineGoodsGameObj.name = "BgPage_" + i;
        lineGoodsGameObj.SetActive(true);

        GameObject lineGoodsObj = GameObject.Instantiate(mView.GoodsParent.gameObject) as GameObject;
        lineGoodsObj.transform.parent = lineGoodsGameObj.transform;
        lineGoodsObj.transform.localPosition = Vector3.zero;
        lineGoodsObj.transform.localScale = Vector3.one;
        lineGoodsObj.name = "GoodsPage" + i;
        lineGoodsObj.SetActive(true);
        return lineGoodsObj;
    }
    // 生成一个商品
    private UI_RechargeShop_Goods_View CreateGoods(GameObject goodsPage, int i)
    {
        // Reuses the row's child at i % mOneBgPageCount if it has a tile component, otherwise
        // instantiates the tile template; either way it is reparented, reset and activated.
        UI_RechargeShop_Goods_View goodsTemp = null;
        if (i % mOneBgPageCount < goodsPage.transform.childCount)
        {
            GameObject go = goodsPage.transform.GetChild(i % mOneBgPageCount).gameObject;
            goodsTemp = go.GetComponent<UI_RechargeShop_Goods_View>();
        }
        if (goodsTemp == null)
        {
            goodsTemp = GameObject.Instantiate(mView.GoodsTemple) as UI_RechargeShop_Goods_View;
        }
        goodsTemp.transform.parent = goodsPage.transform;
        goodsTemp.transform.localPosition = Vector3.zero;
        goodsTemp.transform.localScale = Vector3.one;
        goodsTemp.gameObject.SetActive(true);

        // mGoodsList is created on first use, and each returned tile is appended to it.
        if (mGoodsList==null)
        {
            mGoodsList = new List<UI_RechargeShop_Goods_View>();
        }
        mGoodsList.Add(goodsTemp);
        return goodsTemp;
    }
    // 生成一页
    private GameObject CreatePage(int i)
    {
        // Pages of both groups go under the same PageParent, which the dots count and the scroll
        // view moves; the name holds the index of the page's first pack.
        GameObject page = GameObject.Instantiate(mView.PageTemple.gameObject) as GameObject;
        page.transform.parent = mView.PageParent.transform;
        page.transform.localPosition = Vector3.zero;
        page.transform.localScale = Vector3.one;
        page.name = "page_" + i;
        page.SetActive(true);
        return page;
    }
    //继续填充商品信息
    public void SetValue(UI_RechargeShop_Goods_View goodsTemp, bool isCanBuy, int goodsID, int diamondCount,
        double rmb, string iconRes, bool firstRechage, int firstRechargeReward, string currencySymbol, UIEventListener.VoidDelegate buyDelegate)
    {
        // The buy handler reads this id back from the button's parent.
        goodsTemp.name = goodsID.ToString();

        // The icon loads asynchronously from the goods icon bundle and appears when the callback
        // runs; MakePixelPerfect then sizes the widget to the texture.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, iconRes, (tex)=>{
            goodsTemp.GoodsIcon.mainTexture = tex;
            goodsTemp.GoodsIcon.MakePixelPerfect();
        });

        // The amount shown includes the bonus, e.g. 60 diamonds with a 6 bonus shows 66; a
        // non-positive amount hides the tile and returns before price, badge, state and buy
        // handler are set.
        if (diamondCount > 0)
        {
            goodsTemp.DiamondReward.text = (diamondCount + firstRechargeReward).ToString();
        }
        else
        {
            LogListener.LogError("钻石数量错误");
            goodsTemp.gameObject.SetActive(false);
            return;
        }
        // The price uses the default double-to-string conversion, e.g. 6 shows as 6 and 6.5 as
        // 6.5; a non-positive price hides the tile the same way.
        if (rmb > 0)
        {
            goodsTemp.CurrencySymbol.text = currencySymbol;
            goodsTemp.CurrencyValue.text = string.Empty + rmb;
        }
        else
        {
            LogListener.LogError("rmb数量错误");
            goodsTemp.gameObject.SetActive(false);
            return;
        }

        // The badge text is built from the base amount and the bonus; it is set before
        // RefeshActiveState, which hides the badge again for packs that cannot be bought.
        if (firstRechage)
        {
            string str = LTLocalization.Get(920110012, new object[] { diamondCount, firstRechargeReward });
            goodsTemp.AwardDiamondNum.text = str;
            goodsTemp.FirstAward.SetActive(true);
        }
        else
        {
            goodsTemp.FirstAward.SetActive(false);
        }

        RefeshActiveState(goodsTemp, isCanBuy);

        // The handler is assigned, not added, so a later SetValue on the same tile replaces it.
        UIEventListener.Get(goodsTemp.BuyBtn).onClick = buyDelegate;
    }

    /// <summary>
    /// Switches a tile between buyable and sold out: the button's collider is toggled so a sold-out
    /// button takes no clicks, and the colours and sold-out icon change to match.
    /// </summary>
    private void RefeshActiveState(UI_RechargeShop_Goods_View goodsTemp, bool isCanBuy)
    {
        BoxCollider boxCollider = goodsTemp.BuyBtn.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = isCanBuy;
        }
        // This branch does not re-show the bonus badge; SetValue has already set it.
        if (isCanBuy)
        {
            GUIBridge.ActiveBtn(goodsTemp.gameObject, true, Color.white);
            goodsTemp.CurrencyValue.color = new Color(1f, 0.84313726f, 0.5411765f);
            goodsTemp.CurrencySymbol.color = new Color(1f, 0.9607843f, 0.88235295f);
            goodsTemp.AwardDiamondNum.effectStyle = UILabel.Effect.None;
            goodsTemp.AwardDiamondNum.color = new Color(0.46666667f,0.21568628f,0.101960786f);
            goodsTemp.SoldOutIcon.gameObject.SetActive(false);

        }
        else
        {
            // A sold-out tile is greyed, shows the sold-out icon and hides the bonus badge
            // whatever SetValue chose.
            GUIBridge.DeactiveBtn(goodsTemp.gameObject, true, new Color(0.8156863f, 0.8156863f, 0.8156863f));
            goodsTemp.SoldOutIcon.gameObject.SetActive(true);
            goodsTemp.SoldOutIcon.color = Color.white;
            goodsTemp.FirstAward.SetActive(false);
        }
        
    }
	//滑动页面下方的点
	private void InitPagePot()
    {
        // Runs after each group's layout, so a refresh with both groups runs it twice and the
        // second call's dots replace the first.
        if (mPageDotList == null)
        {
            mPageDotList = new List<UISprite>();
        }
        else
        {
            for (int j = 0; j < mPageDotList.Count; j++)
            {
                // The template is kept because it returns to the list as the first dot.
                if (mPageDotList[j] != mView.PageDotTemplate)
                {
                    GameObject.DestroyImmediate(mPageDotList[j].gameObject);
                }
            }
            mPageDotList.Clear();
        }

        // The template serves as the first dot, and one extra dot is cloned for each additional
        // page under PageParent, time-limited and shop pages together. The clones from earlier
        // calls are destroyed before the list is cleared.
        mPageDotList.Add(mView.PageDotTemplate);
        mView.PageDotTemplate.transform.localPosition = Vector3.zero;
        // Starting at 1 gives one dot per page, e.g. four pages give the template plus three
        // clones.
        for (int i = 1; i < mView.PageParent.transform.childCount; i++)
        {
            UISprite pageDot = GameObject.Instantiate(mView.PageDotTemplate) as UISprite;
            pageDot.transform.parent = mView.PageDotTemplate.transform.parent;
            pageDot.transform.localScale = Vector3.one;
            pageDot.transform.localPosition = Vector3.zero;
            mPageDotList.Add(pageDot);
        }
        // The dot parent lays the dots out once all clones are added.
        mView.DotParent.Reposition();
        UpdatePageDot();

        // Dots are relit whenever the scroll view moves by momentum.
        mView.PageScrollView.onMomentumMove = UpdatePageDot;
    }

    //切换点
    public void UpdatePageDot()
    {
        // The current page is the first whose world x lies within 1 unit of this object's x; if
        // none does, page 0 stays selected.
        int curPage = 0;
        for (int i = 0; i < mView.PageParent.transform.childCount; i++)
        {
            if (Mathf.Abs(mView.PageParent.transform.GetChild(i).position.x - transform.position.x) < 1.0f)
            {
                curPage = i;
                break;
            }
        }
        // Only the dot whose index matches the current page gets the light sprite, e.g. page 2
        // lights dot 2; MakePixelPerfect resizes each dot to its sprite.
        for (int i = 0; i < mPageDotList.Count; i++)
        {
            mPageDotList[i].spriteName = curPage == i ? mLightDot : mGrayDot;
            mPageDotList[i].MakePixelPerfect();
        }
    }

    //购买的点击事件
    public void _OnBuyDelegate(GameObject obj)
    {
        // obj is the buy button, whose parent is the tile SetValue named with the pack id; a
        // non-numeric name makes int.Parse throw.
        int goodsId = int.Parse(obj.transform.parent.gameObject.name);

        TLog.Trace("Buy production", "  id :{0} ",
                                    goodsId);

        // Without a purchaser the click does nothing beyond the trace.
        if (AppBridge.Instance.Purchaser != null)
        {
            AppBridge.Instance.Purchaser.CreatPayOrder(goodsId);
        }

    }

    /// <summary>
    /// Wires the legal link button and sets its label; mView must already be set by OpenUI.
    /// </summary>
    public void SetLegalBtn(string name,UIEventListener.VoidDelegate LegalBtnDelegate)
    {
        UIEventListener.Get(mView.LegalTreaty).onClick = LegalBtnDelegate;   
        mView.LegalLable.text = name;
    }
}
