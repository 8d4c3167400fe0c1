/*
 * Drives a card-draw shop screen with four pages: a hall of draw buttons, a hero carousel for the
 * fragment or diamond draw, a drop-rate list, and a luck-box page that passes control to a
 * separate card-dealing screen. OpenUI must run first. It caches the view, wires the click
 * handlers, fills the draw buttons, and stores the red- and purple-quality draw cards and their
 * chests, which the later hero and odds lookups read. The PageType setter shows or hides panels
 * for each page, and FindAllHero rebuilds the shared rarity lists and odds map each time the
 * carousel or rate list is shown. Update steps the carousel, tracks the item nearest the screen
 * center, and refreshes the free-draw countdowns every fifth frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;

/// <summary>
/// Extends BaseUIView and overrides its Update, calling the base version first.
/// </summary>
public class UI_ChestShopJapan_Logic : BaseUIView
{
    private UI_ChestShopJapan_View mView;

    /// <summary>
    /// Pool of carousel items reused across ShowHerosDial calls. Unused items are hidden and moved
    /// under DrawAward rather than destroyed.
    /// </summary>
    List<LotteryHeroElement_View> herosList = new List<LotteryHeroElement_View>();
    /// <summary>
    /// Controls whether Update scrolls the carousel and tracks its center item.
    /// </summary>
    private bool isShowHeros;
    /// <summary>
    /// Seconds since the last carousel step. Update moves the scroll view once startTime exceeds
    /// endTime, then resets startTime to zero.
    /// </summary>
    private float startTime = 0f;
    private float endTime = 3f;
    /// <summary>
    /// Offset applied to the carousel scroll view on each step: 128 units along x.
    /// </summary>
    private Vector3 heroGap = new Vector3(128, 0, 0);
    /// <summary>
    /// Background sprites assigned in turn by item index modulo 3.
    /// </summary>
    private string[] herosBgName = { "choujiang-juesebeijing1", "choujiang-juesebeijing2", "choujiang-juesebeijing3" };
    /// <summary>
    /// Maps each hero in the chest being shown to its odds: either the chest's appearance amount or
    /// an activity override. FindAllHero rebuilds it from a copy sorted by descending odds.
    /// </summary>
    Dictionary<Hero, int> heroOutList = new Dictionary<Hero, int>();
    /// <summary>
    /// Button views for the single diamond draw (Blue quality) and single fragment draw (Green
    /// quality). SetLotteryBtn finds them and UpdateFreeTime reads them.
    /// </summary>
    UI_ChestJapanButton_View mDiamondView;
    UI_ChestJapanButton_View mFragmentView;
    /// <summary>
    /// Chests of the red (diamond) and purple (fragment) draw cards, fetched in OpenUI. FindAllHero
    /// reads their appearance arrays.
    /// </summary>
    Chest diamondChest = null, frgmentChest = null;
    /// <summary>
    /// GetActivityHeroOdds reads the ActivityHeroList of these cards, choosing by the current page.
    /// </summary>
    DrawCard mDiamondDrawCard = null;
    DrawCard mFragDrawCard = null;

    /// <summary>
    /// Single-draw cards paired with mDiamondView and mFragmentView. Their costs are shown while a
    /// free draw is on cooldown.
    /// </summary>
    DrawCard sigleDiamondDC = null;
    DrawCard sigleFragmentDC = null;

    /// <summary>
    /// Heroes of the current chest split by rarity (ssr, nha, nh), each list in descending odds
    /// order.
    /// </summary>
    List<Hero> SDataList = new List<Hero>();
    List<Hero> ADataList = new List<Hero>();
    List<Hero> BDataList = new List<Hero>();

    /// <summary>
    /// Luck-box products and per-product draw flags, handed to the card-dealing screen when it is
    /// created.
    /// </summary>
    List<Product> mProductList = null;
    List<bool> mCanDrawList = null;

    /// <summary>
    /// Card-dealing screen, created once by OnOpenLuckBox and toggled with this screen's own
    /// GameObject.
    /// </summary>
    UI_Drawcard_Logic mLuckCard = null;

    /// <summary>
    /// Carousel item last found near the screen center. UpdateCenterHero compares against it to
    /// detect a change.
    /// </summary>
    LotteryHeroElement_View centerItem = null;

    public enum DrawCardType
    {
        Hall,
        Frag,
        Diamond,
        LuckBox,
    }

    DrawCardType mDrawCardType = DrawCardType.Hall;
    /// <summary>
    /// Setting the page toggles panels. Hall shows ShopPanel and QuitBtn; LuckBox shows QuitBtn and
    /// the box product container; Frag and Diamond show DrawAward and LotteryQuitBtn. The setter
    /// dereferences mView, so it is used after the view is cached.
    /// </summary>
    public DrawCardType PageType
    {
        get
        {
            return mDrawCardType;
        }
        set
        {
            mDrawCardType = value;

            if (mView.ShopPanel != null)
            {
                mView.ShopPanel.SetActive(mDrawCardType == DrawCardType.Hall);
            }

            if (mView.QuitBtn != null)
            {
                mView.QuitBtn.SetActive(mDrawCardType == DrawCardType.Hall || mDrawCardType == DrawCardType.LuckBox);
            }

            if (mView.DrawAward != null)
            {
                mView.DrawAward.SetActive(mDrawCardType == DrawCardType.Frag || mDrawCardType == DrawCardType.Diamond);
            }

            if (mView.LotteryQuitBtn != null)
            {
                mView.LotteryQuitBtn.SetActive(mDrawCardType == DrawCardType.Frag || mDrawCardType == DrawCardType.Diamond);
            }
            if (mView.BoxOpenBtn != null)
            {
                mView.BoxProduct.transform.parent.gameObject.SetActive(mDrawCardType == DrawCardType.LuckBox);
            }
        }
    }

    /// <summary>
    /// Delegates kept for reuse: the buy delegate goes to the card-dealing screen, the refresh
    /// delegate also runs after that screen closes, and the close delegate is restored to QuitBtn
    /// when leaving the luck box.
    /// </summary>
    UIEventListener.VoidDelegate mBuyCardDelegate;
    UIEventListener.VoidDelegate mRefeshCardDelegate;
    UIEventListener.VoidDelegate mCloseDelegate;

    /// <summary>
    /// Entry point. It caches the view, binds every button, fills the draw buttons, and stores the
    /// red and purple draw cards and chests. The carousel and rate list cannot be shown until this
    /// has run.
    /// </summary>
    public void OpenUI(int dimondNum, int fragmentNum,List<DrawCard> dcList, UIEventListener.VoidDelegate addDimondDelegate, 
                                           UIEventListener.VoidDelegate openBoxDelegate, UIEventListener.VoidDelegate buyCardDelegate, 
                                           UIEventListener.VoidDelegate buyDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        base.OpenUI();
        // The view component is fetched once and reused on later opens.
        if (mView == null)
        {
            mView = GetComponent<UI_ChestShopJapan_View>();
        }

        // Every open starts on the hall page.
        PageType = DrawCardType.Hall;

        if (mView == null) return;

        // The close delegate is also stored, because OnOpenLuckBox rebinds QuitBtn and
        // CloseLuckBox has to restore it.
        UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
        mCloseDelegate = closeDelegate;

        //鼠标事件
        UIEventListener.Get(mView.LotteryQuitBtn).onClick = CloseLotteryUI;
        UIEventListener.Get(mView.HerosOutQuitBtn).onClick = CloseOutUI;
        // Both buttons share one handler; OpenLotteryUI tells them apart by comparing the clicked
        // object with FreeButton.
        UIEventListener.Get(mView.FreeButton).onClick = OpenLotteryUI;
        UIEventListener.Get(mView.DiamondButton).onClick = OpenLotteryUI;
        if (mView.BoxButton != null)
        {
            UIEventListener.Get(mView.BoxButton).onClick = openBoxDelegate;
        }
        if (mView.BoxOpenBtn != null)
        {
            UIEventListener.Get(mView.BoxOpenBtn).onClick = _OpenLuckBox;
        }
        // The delegate that opens the box also serves as the refresh action for the reset
        // confirmation and for HideLuckBox.
        mRefeshCardDelegate = openBoxDelegate;
        if(mView.BoxResetBtn != null)
        {
            UIEventListener.Get(mView.BoxResetBtn).onClick = _OnClickRefeshBtn;
        }
        mBuyCardDelegate = buyCardDelegate;
        if(mView.BoxAwardStateBtn != null)
        {
            //查看奖励
            List<string> mTalllist = new List<string>();
            // Collects three localized lines from consecutive ids for the reward explanation
            // popup.
            for (int i = 0; i < 3; i++)
            {
                int id = 920970032 + i;
                string KaStatement = LTLocalization.Get(id);

                mTalllist.Add(KaStatement);
            }

            mView.BoxAwardStateBtn.SetValue(mTalllist, UI_QuestionStateElement.QuestionLocation.Center);
            mView.BoxAwardStateBtn.SetDelegate();
        }
        // Both lottery entries open the same rate list, which always describes the diamond chest.
        UIEventListener.Get(mView.FreeHeroLottery).onClick = OpenOutHeroUI;
        UIEventListener.Get(mView.DiamondHeroLottery).onClick = OpenOutHeroUI;

        SetLotteryBtn(dcList,buyDelegate);

        SetRestrict(dcList);

        // Picks the diamond (red) and fragment (purple) cards. If several cards share a quality,
        // the last one in the list wins.
        for (int i = 0; i < dcList.Count; i++)
        {
            if (dcList[i].Quality == DescObject.Quality.Red)
            {
                mDiamondDrawCard = dcList[i];
                // The fetched goods copy is cast straight to Chest; the red card's ChestIdx is
                // expected to point at a chest.
                diamondChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(dcList[i].ChestIdx);
            }

            if (dcList[i].Quality == DescObject.Quality.Purple)
            {
                mFragDrawCard = dcList[i];
                frgmentChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(dcList[i].ChestIdx);
            }
        }

        // Shows the top bar with its fragment counter and hides its left info; CloseUI reverses
        // the last two.
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.SetFragmentShow(true);
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();

        // The luck-box button starts hidden, which also places the diamond button at y = -320.
        SetLuckBoxBtnShow(false);
    }

    /// <summary>
    /// Unbinds the quit and draw buttons, restores the top bar, closes the card-dealing screen if
    /// one exists, then closes this view immediately.
    /// </summary>
    public void CloseUI()
    {
        // Only the reference list is cleared; the carousel GameObjects stay under their parents.
        herosList.Clear();
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        for (int i = 0; i < mView.LotteryButton.Length; i++)
        {
            UIEventListener.Get(mView.LotteryButton[i]).onClick = null;
        }
        GUIBridge.Instance.TopController.MyVeiw.SetFragmentShow(false);
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();

        if (mLuckCard != null)
        {
            mLuckCard.CloseUI();
        }
        base.ClosedUI(0f);
    }

    /// <summary>
    /// Stops the carousel and returns to the hall.
    /// </summary>
    void CloseLotteryUI(GameObject go)
    {
        isShowHeros = false;
        PageType = DrawCardType.Hall;
    }

    /// <summary>
    /// ChangeHeroOut always clears isShowHeros, so the flag is set back to true afterwards to
    /// resume the carousel that was hidden behind the rate list.
    /// </summary>
    void CloseOutUI(GameObject go)
    {
        ChangeHeroOut(false);
        isShowHeros = true;
    }

    /// <summary>
    /// Swaps between the rate list (HerosOut and its quit button) and the carousel panel (DrawAward
    /// and LotteryQuitBtn). Each call stops the carousel.
    /// </summary>
    void ChangeHeroOut(bool isChangeHeroOut)
    {
        if (mView.HerosOut != null)
        {
            mView.HerosOut.SetActive(isChangeHeroOut);
        }
        if (mView.HerosOutQuitBtn != null)
        {
            mView.HerosOutQuitBtn.SetActive(isChangeHeroOut);
        }
        if (mView.DrawAward != null)
        {
            mView.DrawAward.SetActive(!isChangeHeroOut);
        }
        if (mView.LotteryQuitBtn != null)
        {
            mView.LotteryQuitBtn.SetActive(!isChangeHeroOut);
        }

        isShowHeros = false;
    }

    /// <summary>
    /// Opens the carousel for the clicked button: FreeButton selects the fragment page, and any
    /// other caller selects the diamond page.
    /// </summary>
    public void OpenLotteryUI(GameObject go)
    {
        ChangeHeroOut(false);

        if (go == mView.FreeButton)
        {
            PageType = DrawCardType.Frag;
        }
        else
        {
            PageType = DrawCardType.Diamond;
        }

        if (mView.FreeLottery != null)
        {
            mView.FreeLottery.SetActive(PageType == DrawCardType.Frag);
        }

        if (mView.DiamondLottery != null)
        {
            mView.DiamondLottery.SetActive(PageType == DrawCardType.Diamond);
        }

        //初始化英雄转盘
        Hero.Rarity mRarity = (PageType == DrawCardType.Frag) ? Hero.Rarity.nha : Hero.Rarity.ssr;
        ShowHerosDial(mRarity);

        // Setting startTime to endTime makes the next Update push it past endTime, so the first
        // scroll step comes on the following frame instead of after a full interval.
        startTime = endTime;
        isShowHeros = true;
    }

    /// <summary>
    /// 设置抽卡card，card上的东西
    /// </summary>
    /// <param name="dcList"></param>
    /// <param name="buyDelegate"></param>
    public void SetLotteryBtn(List<DrawCard> dcList,UIEventListener.VoidDelegate buyDelegate)
    {
        if (mView.LotteryButton != null)
        {
            for (int i = 0; i < mView.LotteryButton.Length; i++)
            {
                UI_ChestJapanButton_View mItem = mView.LotteryButton[i].GetComponent<UI_ChestJapanButton_View>();

                if (dcList != null)
                {
                    for (int j = 0; j < dcList.Count; j++ )
                    {
                        if (dcList[j].Quality == mItem.BtnQuality)
                        {
                            if (dcList[j].DiamondCost > 0)
                            {
                                // Only a Blue card with a diamond cost becomes the single diamond
                                // draw tracked by UpdateFreeTime.
                                if (dcList[j].Quality == DescObject.Quality.Blue)
                                {
                                    mDiamondView = mItem;                                   
                                    sigleDiamondDC = dcList[j];
                                }
                                mItem.Price.text = string.Empty + dcList[j].DiamondCost;
                                mItem.FreeTime.text = string.Empty;
                            }
                            else
                            {
                                // Only a Green card without a diamond cost becomes the single
                                // fragment draw tracked by UpdateFreeTime.
                                if (dcList[j].Quality == DescObject.Quality.Green)
                                {
                                    mFragmentView = mItem;  
                                    sigleFragmentDC = dcList[j];
                                }
                                mItem.Price.text = string.Empty + dcList[j].FragmentCost;
                                mItem.FreeTime.text = string.Empty;
                            }
                        }
                    }
                }
                   
                    
                UIEventListener.Get(mView.LotteryButton[i]).onClick = buyDelegate;
            }
        }
    }

    /// <summary>
    /// For each single-draw button, shows its cost and a countdown while the stored free time is in
    /// the future and not long.MaxValue; otherwise shows price 0 and no countdown.
    /// </summary>
    void UpdateFreeTime()
    {
        if (sigleFragmentDC != null && mFragmentView != null)
        {
            if ((PlayerPrefsBridge.Instance.FreeFragmentTime > GameClient.ServerTime) && (PlayerPrefsBridge.Instance.FreeFragmentTime!= long.MaxValue))
            {
 
                mFragmentView.Price.text = string.Empty + sigleFragmentDC.FragmentCost;
                    TimeSpan mTime = TUtils.DiffTime(PlayerPrefsBridge.Instance.FreeFragmentTime, GameClient.ServerTime);
                    // Days are folded into hours. For example, 1 day 2 h 5 min 9 s is formatted as
                    // "26:05:09".
                    string pTime = string.Format("{0}:{1}:{2}", (mTime.Days * 24 + mTime.Hours).ToString("D2"), mTime.Minutes.ToString("D2"), mTime.Seconds.ToString("D2"));
                    mFragmentView.FreeTime.text = LTLocalization.Get(920970024, new object[] { pTime });
                
                
            }
            else
            {
                mFragmentView.Price.text = string.Empty + 0;
                mFragmentView.FreeTime.text = string.Empty;
            }
        }

        if (sigleDiamondDC != null && mDiamondView != null)
        {
            if ((PlayerPrefsBridge.Instance.FreeDiamondTime > GameClient.ServerTime) && (PlayerPrefsBridge.Instance.FreeDiamondTime!= long.MaxValue))
            {
                
                mDiamondView.Price.text = string.Empty + sigleDiamondDC.DiamondCost;
                    TimeSpan mTime = TUtils.DiffTime(PlayerPrefsBridge.Instance.FreeDiamondTime, GameClient.ServerTime);
                    string pTime = string.Format("{0}:{1}:{2}", (mTime.Days * 24 + mTime.Hours).ToString("D2"), mTime.Minutes.ToString("D2"), mTime.Seconds.ToString("D2"));
                    mDiamondView.FreeTime.text = LTLocalization.Get(920970024, new object[] { pTime }); 
                
            }
            else
            {
                mDiamondView.Price.text = string.Empty + 0;
                mDiamondView.FreeTime.text = string.Empty;
            }
        }

    }

    /// <summary>
    /// Turns the BoxCollider of every draw button on or off, so the buttons stop or resume taking
    /// clicks.
    /// </summary>
    public void CanotBuy(bool isClick)
    {
        if (mView.LotteryButton != null)
        {
            for (int i = 0; i < mView.LotteryButton.Length; i++)
            {
                BoxCollider mColl = mView.LotteryButton[i].GetComponent<BoxCollider>();
                if (mColl != null)
                {
                    mColl.enabled = isClick;
                }
            }
        }
    }

    /// <summary>
    /// Shows the rate list. The page is set to Diamond first because GetActivityHeroOdds chooses
    /// its card by page, and InitHeroOut reads the diamond chest.
    /// </summary>
    public void OpenOutHeroUI(GameObject go)
    {
        PageType = DrawCardType.Diamond;
        ChangeHeroOut(true);

        InitHeroOut(false);

        // A SpringPanel is added on first use, then aimed at the first rarity header and the
        // scroll bar is reset, so the list opens at the top.
        SpringPanel springPanel = mView.RarityScrollView.GetComponent<SpringPanel>();
        if (springPanel == null)
        {
            springPanel = mView.RarityScrollView.gameObject.AddComponent<SpringPanel>();
        }

        springPanel.target = mView.HeroRatity[0].transform.localPosition;
        springPanel.enabled = true;
        mView.outScrollBar.value = 0;

    }

    /// <summary>
    /// Rebuilds the carousel for one rarity. Every pooled item is first hidden and moved out of
    /// HerosParent; items are then reused or created for each hero and the wrap content is
    /// re-sorted. Extra pooled items stay hidden under DrawAward.
    /// </summary>
    private void ShowHerosDial(Hero.Rarity mRarity)
    {
        List<Hero> mDataList = null;
        for (int i = 0; i < herosList.Count; i++)
        {
            herosList[i].gameObject.SetActive(false);
            herosList[i].transform.parent = mView.DrawAward.transform;
        }

        //装配petal的sprit
        SetPetalSprit(mRarity);

        // The purple chest is read only for nha; any other rarity reads the red chest.
        FindAllHero(mRarity==Hero.Rarity.nha);

        switch (mRarity)
        {
            case Hero.Rarity.nh:
                mDataList = BDataList;
                break;
            case Hero.Rarity.nha:
                mDataList = ADataList;
                break;
            case Hero.Rarity.ssr:
                mDataList = SDataList;
                break;

        }

        // With no heroes of this rarity the carousel is left empty, with all pooled items hidden.
        if (mDataList == null || mDataList.Count<=0)
        {
            return;
        }

        for (int i = 0; i < mDataList.Count; i++)
        {
            LotteryHeroElement_View mHeroItem;
            // New items are created only when the pool is shorter than the hero list. Existing
            // ones are moved back under HerosParent and refilled.
            if (i >= herosList.Count)
            {
                mHeroItem = CreateItem(i);

                SetHeroValue(mHeroItem, i, mDataList[i]);
                herosList.Add(mHeroItem);
            }
            else
            {
                herosList[i].transform.parent = mView.HerosParent.transform;
                SetHeroValue(herosList[i], i, mDataList[i]);
                herosList[i].gameObject.SetActive(true);
            }


        }
        // Items are named by their index, and the wrap content re-lays them out sorted by those
        // names.
        UIWrapContent mWarp = mView.HerosParent.GetComponent<UIWrapContent>();

        if(mWarp != null)
        {
            mWarp.SortAlphabetically();
        }
    }

    /// <summary>
    /// Rebuilds heroOutList and the three rarity lists from the chosen chest. If the amount array
    /// is shorter than the index array, all of them stay empty. Duplicate heroes and entries with a
    /// non-positive amount are skipped.
    /// </summary>
    void FindAllHero(bool isFree)
    {
        Chest mChest = isFree ? frgmentChest : diamondChest;
        heroOutList.Clear();
        SDataList.Clear();
        ADataList.Clear();
        BDataList.Clear();

        if (mChest.AppearanceAmount.Length >= mChest.AppearanceIdx.Length)
        {
            for (int i = 0; i < mChest.AppearanceIdx.Length; i++)
            {

                Hero mHero = Hero.HeroFetcher.GetHeroCopy(mChest.AppearanceIdx[i]);

                if (!heroOutList.ContainsKey(mHero) && mChest.AppearanceAmount[i] > 0)
                {
                    int heroOdds = GetActivityHeroOdds(mHero.Idx);
                    // An activity value replaces the chest amount. For example, heroes A and B
                    // with amounts 500 and 2000, where B has an activity value of 3000, give the
                    // order B(3000), A(500).
                    int Odds = heroOdds == -1 ? mChest.AppearanceAmount[i] : heroOdds;
                    heroOutList.Add(mHero, Odds);
                }
            }
        
            // The map is replaced by a copy built in descending odds order, so the rarity lists
            // below are filled strongest first.
            heroOutList= (from o in heroOutList
             orderby o.Value descending
             select o).ToDictionary(p=>p.Key,o=>o.Value);

            foreach (Hero mHero in heroOutList.Keys)
            {
                switch (mHero.HeroRarity)
                {
                    case Hero.Rarity.nh:
                        BDataList.Add(mHero);
                        break;
                    case Hero.Rarity.nha:
                        ADataList.Add(mHero);
                        break;
                    case Hero.Rarity.ssr:
                        SDataList.Add(mHero);
                        break;
                }
            }

        }


    }

    /// <summary>
    /// Instantiates the carousel template under HerosParent at unit scale and origin, named by its
    /// index.
    /// </summary>
    LotteryHeroElement_View CreateItem(int name)
    {
        GameObject vItem = GameObject.Instantiate(mView.HeroElement) as GameObject;
        vItem.transform.SetParent(mView.HerosParent.transform);
        vItem.transform.localScale = Vector3.one;
        vItem.transform.localPosition = Vector3.zero;
        vItem.name = string.Empty + name;
        vItem.SetActive(true);
        LotteryHeroElement_View mItem = vItem.GetComponent<LotteryHeroElement_View>();
        if (mItem == null)
        {
            mItem = vItem.AddComponent<LotteryHeroElement_View>();
        }
        return mItem;
    }

    /// <summary>
    /// Copies a hero's display data into a carousel item for SetCenterHeroValue to use later. The
    /// icon loads asynchronously and is applied only if a texture arrives.
    /// </summary>
    void SetHeroValue(LotteryHeroElement_View item, int dataIndex, Hero data)
    {
        item.dataIndex = dataIndex;

        if (item.Icon != null)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, data.Icon, (tex) =>
            {
                if (tex != null)
                {
                    item.Icon.mainTexture = tex;
                }
            });
        }


        // Backgrounds cycle by index, so items 0, 1, 2, 3 get sprites 0, 1, 2, 0.
        item.LotteryBg.spriteName = herosBgName[item.dataIndex % 3];

        item.mName = data.Name;
        item.mHeroType = data.Type;
        item.mDispTitle = data.DispTitle;
        item.mRarity = data.HeroRarity;
        item.heroIdx = data.Idx;
    }

    /// <summary>
    /// While the carousel runs, it steps by heroGap about every endTime seconds and checks the
    /// center item each frame. Countdowns refresh every fifth frame whatever the page.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (isShowHeros)
        {
            if (startTime <= endTime)
            {
                startTime += Time.deltaTime;
            }
            else
            {
                startTime = 0;
                mView.scrollView.MoveRelative(heroGap);
            }
            UpdateCenterHero();
        }
        if (Time.frameCount % 5 == 0)
        {
            UpdateFreeTime();
        }
    }

    /// <summary>
    /// Converts each item's position to viewport x. The last active item with x strictly between
    /// 0.45 and 0.55 becomes the center. If none qualifies, the previous center is kept.
    /// </summary>
    void UpdateCenterHero()
    {
        if (herosList==null || herosList.Count==0)
        {
            return;
        }

        LotteryHeroElement_View lastItem = centerItem;
        float[] x = new float[herosList.Count];
        for (int i = 0; i < herosList.Count; i++)
        {
            x[i] = UnityEngine.Mathf.Abs( GUIBridge.Instance.UICamera.WorldToViewportPoint(herosList[i].transform.position).x);
            if (x[i] > 0.45f && x[i] < 0.55f && herosList[i].gameObject.activeInHierarchy)
            {
                centerItem = herosList[i];
            }
        }
        // On a new center, clipping moves from the old item to the new one, the info panel is
        // refilled, and the step timer restarts so the new hero stays for a full interval.
        if (centerItem!=null && centerItem != lastItem)
        {
            if(lastItem!=null)
            lastItem.ChangePanelClipping(false);
            centerItem.ChangePanelClipping(true);
            SetCenterHeroValue(centerItem);

            startTime = 0;
        }
    }

    /// <summary>
    /// Fills the center info panel. The up badge appears only when the current page's card has an
    /// activity entry for the hero, and the rarity icon index is 0 for ssr, 1 for nha and 2 for nh.
    /// </summary>
    void SetCenterHeroValue(LotteryHeroElement_View item)
    {
        mView.HeroType.spriteName = SetTypeIcon(item.mHeroType);  
        mView.HeroName.text = item.mName;
        mView.HeroDispTitle.text = item.mDispTitle;

        if (mView.CenterRestrictUP != null)
        {
            bool isUpRestrict = GetActivityHeroOdds(item.heroIdx)==-1 ? false : true;
            if (isUpRestrict)
            {
                mView.CenterRestrictUP.SetActive(true);
            }
            else
            {
                mView.CenterRestrictUP.SetActive(false);
            }

        }
        switch (item.mRarity)
        {
            case Hero.Rarity.ssr:
                SetRarityIcon(0);
                break;
            case Hero.Rarity.nha:
                SetRarityIcon(1);
                break;
            case Hero.Rarity.nh:
                SetRarityIcon(2);
                break;
        }
    }

    /// <summary>
    /// Sets every child sprite of the petal panel to one sprite on the ssr (diamond) page and
    /// another on all other pages.
    /// </summary>
    void SetPetalSprit(Hero.Rarity mRarity)
    {
        if (mView.PetalPanel != null)
        {
            bool isShowSSR = (mRarity == Hero.Rarity.ssr);
            UISprite mSprite = null;
            for (int i = 0; i < mView.PetalPanel.childCount; i++)
            {
                mSprite = mView.PetalPanel.GetChild(i).GetComponent<UISprite>();
                if (mSprite != null)
                {
                    mSprite.spriteName = isShowSSR ? "zuanshichouka-guangdian1" : "mianfeichouka-guangdian1";
                }
            }

        }
    }


    /// <summary>
    /// Fills the rate list. Titles come from the diamond chest Description split on '|', one piece
    /// per RarityTitle label; labels without a piece keep their text. Then heroes are placed into
    /// three columns: ssr, nha, nh.
    /// </summary>
    void InitHeroOut(bool isFree)
    {
        string[] strList = diamondChest.Description.Split(new char[] { '|' });
        for (int i = 0; i < mView.RarityTitle.Length; i++)
        {
            if (strList.Length > i)
            {
                mView.RarityTitle[i].text = strList[i];
            }
        }
        FindAllHero(false);

        ShowOutHeors(SDataList,0);
        ShowOutHeors(ADataList, 1);
        ShowOutHeors(BDataList, 2);
        
    }

    /// <summary>
    /// Fills one rate-list column, reusing child i when it exists and creating one otherwise. An
    /// empty list returns early, so that column keeps its old children and the next header is not
    /// moved.
    /// </summary>
    void ShowOutHeors(List<Hero> heroDataList,int heroParentNum)
    {
        if (heroDataList.Count < 1)
        {
            return;
        }

        
        for (int i = 0; i < heroDataList.Count; i++)
        {
            UI_ChestShopJapan_HeroOut_View outHero;
            if (mView.outHerosParent[heroParentNum].transform.childCount > i)
            {
                outHero = mView.outHerosParent[heroParentNum].transform.GetChild(i).GetComponent<UI_ChestShopJapan_HeroOut_View>();
                outHero.transform.SetParent(mView.outHerosParent[heroParentNum].transform);
                outHero.transform.localScale = Vector3.one;
                outHero.transform.localPosition = Vector3.zero;
            }
            else
            {
                outHero = CheatOutHero(mView.outHerosParent[heroParentNum].transform);
            }

            outHero.gameObject.SetActive(true);
            int heroOdds = GetActivityHeroOdds(heroDataList[i].Idx);
            // Only heroes present in heroOutList get values, since their odds come from that map.
            if(heroOutList.ContainsKey(heroDataList[i]))
            {
                SetOutHeroValue(outHero, heroDataList[i], heroOutList[heroDataList[i]], heroOdds==-1 ? false:true );
            }

        }
        UIGrid mUiGrid = mView.outHerosParent[heroParentNum].GetComponent<UIGrid>();
        if (mUiGrid != null)
        {
            mUiGrid.repositionNow = true;
            // Background height is count × cellHeight + 25. For example, 4 heroes with a cell
            // height of 100 give 425.
            if(mView.outHerosBg[heroParentNum] != null)
            mView.outHerosBg[heroParentNum].height = heroDataList.Count * (int)mUiGrid.cellHeight + 25;
        }

        // Columns 0 and 1 push the next header below themselves. For example, header 0 at y = 0
        // with 3 heroes and a cell height of 100 puts header 1 at y = -390.
        if((heroParentNum + 1) <= 2)
        {
            float HeroRatityY = Mathf.Abs(mView.HeroRatity[heroParentNum].GetComponent<Transform>().localPosition.y);
         
            Vector3 v3 = new Vector3(0f, -(heroDataList.Count * (int)mUiGrid.cellHeight + 90 + HeroRatityY), 0f);
            mView.HeroRatity[heroParentNum + 1].GetComponent<Transform>().localPosition = v3;

        }
    }

    /// <summary>
    /// Instantiates the rate-list row template under the given column at unit scale and origin.
    /// </summary>
    UI_ChestShopJapan_HeroOut_View CheatOutHero(Transform heroParent)
    {
        GameObject vItem = GameObject.Instantiate(mView.outHeroElement) as GameObject;
        vItem.transform.SetParent(heroParent);
        vItem.transform.localScale = Vector3.one;
        vItem.transform.localPosition = Vector3.zero;

        UI_ChestShopJapan_HeroOut_View mItem = vItem.GetComponent<UI_ChestShopJapan_HeroOut_View>();
        if (mItem == null)
        {
            mItem = vItem.AddComponent<UI_ChestShopJapan_HeroOut_View>();
        }

        return mItem;
    }
    
    /// <summary>
    /// Fills one rate-list row. Activity heroes get the up badge and a distinct text color; ssr
    /// heroes get corner decorations; the frame sprite follows rarity.
    /// </summary>
    void SetOutHeroValue(UI_ChestShopJapan_HeroOut_View hero,Hero heroData, int heroOdds,bool isActivityHero)
    {
        hero.RestrictUP.SetActive(isActivityHero);
        hero.heroType.spriteName = SetTypeIcon(heroData.Type);
        if (hero.heroTitle != null)
        {
            hero.heroTitle.text = heroData.DispTitle;
        }
        if (hero.heroName != null)
        {
            hero.heroName.text = heroData.Name;
        }
        // Odds are divided by 100 before formatting, so a stored 250 is passed to the text as 2.5.
        hero.heroOut.text = LTLocalization.Get(920970010, new object[] { heroOdds / 100f });      
        hero.heroOut.color = isActivityHero ? new Color(0f, 0.34509805f, 0.28627452f) : new Color(0.19607843f, 0.1764706f, 0.1764706f); 
        hero.heroBg.spriteName = SetFrame(heroData.HeroRarity);
        if (heroData.HeroRarity == Hero.Rarity.ssr)
        {
            hero.qualityCorners.SetActive(true);
        }
        else
        {
            hero.qualityCorners.SetActive(false);
        }

        if (hero.heroIcon != null)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, heroData.Icon, (tex) =>
            {
                if (tex != null)
                {
                    hero.heroIcon.mainTexture = tex;
                }
            });
        }
        if (hero.heroStars != null)
        {
            // Stars are lit from the end of the array. With 5 stars and a SpriteQuality value of
            // 2, indices 4, 3 and 2 are shown and 1 and 0 are hidden.
            for (int j = 0; j < hero.heroStars.Length; j++)
            {
                if (j <= (int)heroData.SpriteQuality)
                {
                    hero.heroStars[hero.heroStars.Length - j - 1].gameObject.SetActive(true);
                }
                else
                {
                    hero.heroStars[hero.heroStars.Length - j - 1].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the hero in the activity rows ([heroId, odds]) of the card for the current page and
    /// returns the first match's odds. It returns -1 when there is no match or the page is Hall or
    /// LuckBox.
    /// </summary>
    int GetActivityHeroOdds(int heroID)
    {
        int oaddValue = -1;

        int[,] ahList = null;

        if (mDrawCardType == DrawCardType.Frag)
        {
            ahList = mFragDrawCard.ActivityHeroList;
        }
        else if (mDrawCardType == DrawCardType.Diamond)
        {
            ahList = mDiamondDrawCard.ActivityHeroList;
        }

        if (ahList != null && ahList.GetLength(0) > 0)
        {
            for (int i = 0; i < ahList.GetLength(0); i++)
            {
                if (ahList[i, 0] == heroID)
                {
                    oaddValue = ahList[i, 1];
                    return oaddValue;
                }
            }
        }
        return oaddValue;
    }

    /// <summary>
    /// Maps a profession to its type sprite name; any profession not listed gets an empty name.
    /// </summary>
    string SetTypeIcon(Hero.Profession type)
    {
        string item = string.Empty;
        switch (type)
        {
            case Hero.Profession.Dps:
                item = "shuchu0";
                break;
            case Hero.Profession.Tank:
                item = "mogong0";
                break;
            case Hero.Profession.Healer:
                item = "fangyu0";
                break;
            case Hero.Profession.Melee:
                item = "fangyu1";
                break;
            case Hero.Profession.MagicSupport:
                item = "fuzhu0";
                break;
            case Hero.Profession.PhysicalSupport:
                item = "fuzhu1";
                break;


        }
        return item;
    }

    /// <summary>
    /// Maps rarity to a frame sprite: nh, nha and ssr each have their own, and anything else gets
    /// an empty name.
    /// </summary>
    string SetFrame(Hero.Rarity heroRarity)
    {
        string item = string.Empty;
        switch (heroRarity)
        {
            case Hero.Rarity.nh:
                item = "touxiangkuang-yin";
                break;
            case Hero.Rarity.nha:
                item = "touxiangkuang-lan";
                break;
            case Hero.Rarity.ssr:
                item = "touxiangkuang-jin";
                break;
        }
        return item;
    }

    /// <summary>
    /// Activates only the icon at rarityId. Nothing changes if fewer than three icons are set.
    /// </summary>
    void SetRarityIcon(int rarityId)
    {
        if (mView.Rarity != null && mView.Rarity.Length >= 3)
        {
            for (int i = 0; i < mView.Rarity.Length; i++)
            {
                if (i == rarityId)
                {
                    mView.Rarity[i].SetActive(true);
                }
                else
                {
                    mView.Rarity[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the quality of the clicked draw button, or White when it has no button component.
    /// </summary>
    public DescObject.Quality OnSelectQuality(GameObject btn)
    {
        UI_ChestJapanButton_View button = btn.GetComponent<UI_ChestJapanButton_View>();
        if (button != null)
        {
            return button.BtnQuality;
        }

        return DescObject.Quality.White;
    }


    /// <summary>
    /// Gathers the player's heroes by position from 0 to HerosCount - 1, skipping empty slots. The
    /// local list hides the carousel field of the same name.
    /// </summary>
    public List<Hero> GetPlayerHeros()
    {
        Hero mHero;

        List<Hero> herosList = new List<Hero>();
        for (int i = 0; i < PlayerPrefsBridge.Instance.HerosCount; i++)
        {
            mHero = PlayerPrefsBridge.Instance.GetHeroByPos(i);
            if (mHero != null)
            {
                herosList.Add(mHero);
            }
        }

        return herosList;

    }


    /// <summary>
    /// Shows every up badge when any card's first activity row has a hero id above zero; otherwise
    /// hides them all.
    /// </summary>
    void SetRestrict(List<DrawCard> dcList)
    {
        bool isRestrict = false;

        for (int i = 0; i < dcList.Count; i++)
        {
            if (dcList[i].ActivityHeroList != null && dcList[i].ActivityHeroList.GetLength(0) > 0 && dcList[i].ActivityHeroList[0, 0] > 0)
            {
                isRestrict = true;
                break;
            }
        }

        if (mView.AllRestrictUP != null && mView.AllRestrictUP.Length > 0)
        {
            for (int i = 0; i < mView.AllRestrictUP.Length; i++)
            {
                mView.AllRestrictUP[i].SetActive(isRestrict);

            }
        }
    }

    /// <summary>
    /// Switches to the luck-box page and rebinds QuitBtn to CloseLuckBox. The card-dealing screen
    /// is created only on the first call, with the lists passed then, and is kept hidden; later
    /// calls only update this view's stored lists and goods display.
    /// </summary>
    public void OnOpenLuckBox(List<Product> productList,bool isRefesh, List<bool> isCanDrawList, bool showRefesh)
    {
        PageType = DrawCardType.LuckBox;
        UIEventListener.Get(mView.QuitBtn).onClick = CloseLuckBox;
        mView.BoxResetBtn.SetActive(isRefesh);
        UIGrid mUiGrid = mView.BoxResetBtn.transform.parent.GetComponent<UIGrid>();
        if (mUiGrid != null)
        {
            mUiGrid.repositionNow = true;
        }
        mProductList = productList;
        mCanDrawList = isCanDrawList;

        if(productList != null)
        {
            mView.BoxProduct.SetBoxGoods(productList);  
        }

        // The refresh effect is placed 300 units above this view and destroyed after 2 seconds.
        if (showRefesh)
        {
            GameObject effect = GUIBridge.Instance.CreatEffect("fx_ui_luckbox_refresh");
            if (effect != null)
            {
                effect.transform.parent = transform;
                effect.transform.localPosition = Vector3.up * 300;
                effect.transform.localScale = Vector3.one;
                Destroy(effect, 2f);
            }
        }

        if (mLuckCard == null)
        {
            GameObject luckCard = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Drawcard, GUIBridge.UI_Root);
            if (luckCard != null)
            {
                mLuckCard = luckCard.AddComponent<UI_Drawcard_Logic>();
                int cardDemandCount = 100;
                mLuckCard.OpenUI(HideLuckBox,mBuyCardDelegate,mProductList,mCanDrawList,cardDemandCount);
            }

            mLuckCard.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the hall and gives QuitBtn back the close delegate stored in OpenUI.
    /// </summary>
    void CloseLuckBox(GameObject btn)
    {
        PageType = DrawCardType.Hall;
        UIEventListener.Get(mView.QuitBtn).onClick = mCloseDelegate;
    }

    /// <summary>
    /// Hides this screen, shows the card-dealing screen and starts dealing. It does nothing until
    /// OnOpenLuckBox has created that screen.
    /// </summary>
    void _OpenLuckBox(GameObject btn)
    {
        if (mLuckCard != null)
        {
            gameObject.SetActive(false);
            mLuckCard.gameObject.SetActive(true);
            mLuckCard.OnPlayDealCard();
        }
    }

    /// <summary>
    /// Called back by the card-dealing screen. Shows this screen again, hides that one, and runs
    /// the refresh delegate with a null sender.
    /// </summary>
    void HideLuckBox(GameObject btn)
    {
        gameObject.SetActive(true);
        mLuckCard.gameObject.SetActive(false);
        mRefeshCardDelegate(null);

    }

    /// <summary>
    /// Passes a purchased card's position and product on to the card-dealing screen for its draw
    /// animation.
    /// </summary>
    public void OnBuyCard(int pos, Product award)
    {
        if (mLuckCard != null)
        {
            mLuckCard.OnPlayDrawCard(pos, award);
        }
    }

    /// <summary>
    /// Asks for confirmation before resetting the box; confirming runs the refresh delegate. The
    /// clicked button's name is handed to the warning dialog.
    /// </summary>
    void _OnClickRefeshBtn(GameObject btn)
    {
        string strTitle = LTLocalization.Get(920970029);
        string strTips = LTLocalization.Get(920970030);
        string yes = LTLocalization.Get(920190001);
        string no = LTLocalization.Get(928040013);
        GUIBridge.Instance.ShowWarningTips(strTitle, strTips, yes, no, mRefeshCardDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate);
        GUIBridge.Instance.SetWarningBtnName(btn.name);
    }

    /// <summary>
    /// Shows or hides the luck-box button and moves the diamond button to y = -680 or -320 to
    /// match. Without a box button, nothing moves.
    /// </summary>
    public void SetLuckBoxBtnShow(bool isShow)
    {
        if (mView.BoxButton == null)
        {
            return;
        }

        mView.BoxButton.SetActive(isShow);
        Vector3 ratio = isShow ? Vector3.down * 680f : Vector3.down * 320f;
        mView.DiamondButton.transform.localPosition = ratio;
    }


}
