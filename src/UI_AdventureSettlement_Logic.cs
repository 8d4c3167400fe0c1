/*
 * Builds two result screens on the same view. OpenUI shows an adventure settlement: a title chosen
 * by completion state, the elapsed time, and drops grouped by item type into one titled section
 * each. OpenLotteryEndUI instead splits recruited heroes into two grids and draws divider rows
 * under each. Both hide the quit button and start a timer that Update uses to reveal it after one
 * second. Timed callbacks are invoked by method name, so renaming StartAnimation or RefreshTable
 * silently stops them. The row counts and cell heights kept in fields combine across both hero
 * grids to size the container.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_AdventureSettlement_Logic : BaseUIView
{
    private UI_AdventureSettlement_View mView;
    private float mTimer;
    /// <summary>
    /// Window local positions for the incomplete and complete layouts; OpenUI picks one from its
    /// iscomplet flag.
    /// </summary>
    public Vector3 mUnCompletplace = new Vector3(0, 33, 0);
    public Vector3 mCompletplace = new Vector3(0, -33, 0);

    /// <summary>
    /// Set by both open methods; while true, Update accumulates mTimer until the quit button can be
    /// shown.
    /// </summary>
    private bool mStartTimer;
    /// <summary>
    /// Thresholds on the measured reward list height that Reposition uses to pick the container
    /// height.
    /// </summary>
    private float mMaxSpace = 570.0f;
    private float mMinSpace = 340.0f;
    public Vector3 mDown = new Vector3(0, 270, 0);
    public Vector3 mUp = new Vector3(0, 270, 0);
    /// <summary>
    /// Only the y components are read, as container heights: 700 when the list is taller than
    /// mMaxSpace, 460 as the base.
    /// </summary>
    public Vector2 mMaxScale = new Vector2(472, 700);
    public Vector2 mMinScale = new Vector2(472, 460);

    /// <summary>
    /// CreatHeroEffect compares against SHeroEffect and SIdleEffect by value to decide whether to
    /// add the stamp object.
    /// </summary>
    private string SHeroEffect = "fx_ui_hero_rec_s"; //动态招募出现S级英雄特效
    private string AHeroEffect = "fx_ui_hero_rec_a"; //动态招募出现A级英雄特效

    /// <summary>
    /// Empty, so CreatHeroEffect returns at once and N rarity heroes get no effect.
    /// </summary>
    private string BHeroEffect = string.Empty; //备用

    //英雄图标动效
    private string SIdleEffect = "fx_ui_hero_cir_s";
    private string AIdleEffect = "fx_ui_hero_cir_a";

    private string BIdleEffect = string.Empty; //备用

    /// <summary>
    /// Divider row counts per grid, and the scaled cell height of each grid; CreatXian multiplies
    /// these pairs to size the container.
    /// </summary>
    private int newHeroXian;
    private int garKitXian;
    private int newLine;
    private int garKitLine;
    public void OpenUI(bool iscomplet, long startTime, Dictionary<int, int> droplist, UIEventListener.VoidDelegate onClosedelegate)
    {
        // Resets shared UI state first, so the panel toggles below override OpenLottery's
        // defaults.
        base.OpenUI();

        mView = base.gameObject.GetComponent<UI_AdventureSettlement_View>();

        UIEventListener.Get(mView.QuitBtn).onClick = onClosedelegate;
        // Puts the view in settlement mode before the title flags are set from iscomplet.
        OpenLottery(false);
        mView.CompletTitle.SetActive(iscomplet);
        mView.UnCompletTitle.SetActive(!iscomplet);
        mView.Window.transform.localPosition = iscomplet ? mCompletplace : mUnCompletplace;
        if (iscomplet)
        {
            GameObject Effect = GUIBridge.Instance.CreatEffect("Fx_starlight");

            if (Effect != null)
            {
                Effect.transform.parent = mView.CompletTitle.transform;
                Effect.transform.localScale = Vector3.one;
                Effect.transform.localPosition = Vector3.down * 80;
            }

            mView.CompletAnimation.gameObject.SetActive(false);
            // The completion tween stays hidden here and StartAnimation enables and plays it half
            // a second later.
            base.Invoke("StartAnimation", 0.5f);
        }
		// Elapsed time from startTime to the current server time, formatted as hours, minutes and
		// seconds.
		string DrawTime = GUIBridge.ConvertToTimeString(GameClient.ServerTime, startTime, false,GUIBridge.TimeFormat.HHMMSS);
		mView.CostTime.text = LTLocalization.Get(920390011, new object[]{DrawTime});
        // Scrolling stays off unless Reposition finds the list taller than mMaxSpace.
        mView.Drag.GetComponent<Collider>().enabled = false;
        if (droplist != null && droplist.Count > 0)
        {
            // The keys are copied into an array so the loop can index them and look up each drop
            // count.
            int[] keys = new int[droplist.Count];
            droplist.Keys.CopyTo(keys, 0);

            WelbeDex.Classes.DataDesc.Serialize.Item item = null;

            List<WelbeDex.Classes.DataDesc.Serialize.Item> treasureList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//财宝
            List<WelbeDex.Classes.DataDesc.Serialize.Item> godRuneList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//神符
            List<WelbeDex.Classes.DataDesc.Serialize.Item> monsterChipList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//魔晶
            List<WelbeDex.Classes.DataDesc.Serialize.Item> blackSoulList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//暗魂
            List<WelbeDex.Classes.DataDesc.Serialize.Item> goldAndDiamondList = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//金币钻石
            List<WelbeDex.Classes.DataDesc.Serialize.Item> otherOne = new List<WelbeDex.Classes.DataDesc.Serialize.Item>();//其他

            for (int i = 0; i < droplist.Count; i++)
            {
                // A copy is fetched so that writing Count below changes only this settlement's
                // instance.
                item = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(keys[i]) as WelbeDex.Classes.DataDesc.Serialize.Item;
                if (item != null)
                {
                    ((WelbeDex.Classes.DataDesc.Serialize.Goods)item).Count = droplist[keys[i]];
                    // Gold, Diamond and Token share one bucket, which is later drawn as a money
                    // section with per-item icons.
                    switch (item.IType)
                    {
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Treasure:
                            treasureList.Add(item);
                            break;
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.GodRune:
                            godRuneList.Add(item);
                            break;
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.MonsterChip:
                            monsterChipList.Add(item);
                            break;
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.BlackSoul:
                            blackSoulList.Add(item);
                            break;
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Gold:
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Diamond:
                        case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Token:
                            goldAndDiamondList.Add(item);
                            break;
                        default:
                            otherOne.Add(item);
                            break;
                    }
                }
                else
                {
                    // An id with no goods entry is logged and left out of every section.
                    LogListener.LogError("Idx = " + keys[i] + " 物品不存在！");
                }
            }

            //子获得金币
            if (goldAndDiamondList.Count > 0) {
                // The string is the section object's name; CreatGoodsType returns early if a child
                // with that name already exists, so a repeated open does not add the section
                // twice.
                CreatGoodsType (WelbeDex.Classes.DataDesc.Serialize.Item.Type.Gold, goldAndDiamondList, "2");
            }
            //获得魔晶
            if (monsterChipList.Count > 0)
            {
                CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.MonsterChip, monsterChipList, "3");
            }
            //获得财宝
            if (treasureList.Count > 0)
            {
                CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.Treasure, treasureList, "4");
            }
            //获得神符
            if (godRuneList.Count > 0)
            {
                CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.GodRune, godRuneList, "5");
            }
            //获得暗魂
            if (blackSoulList.Count > 0)
            {
                CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.BlackSoul, blackSoulList, "6");
            }

            //获得其他
            if (otherOne.Count > 0)
            {
                // Every unmatched type is passed as Necessary, which reaches CreatGoodsType's
                // default title and background.
                CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type.Necessary, otherOne, "7");
            }
            mView.Nothing.SetActive(false);
        }
        else
        {
            mView.Nothing.SetActive(true);
            // With no drops the container starts at 340 high, but RefreshTable still runs and
            // Reposition may overwrite this.
            mView.Container.height = Mathf.RoundToInt(mMinSpace);
            mView.Container.transform.localPosition = mUp;
        }

        // Update shows the quit button once mTimer reaches one second, so closing cannot happen
        // before then.
        mView.QuitBtn.SetActive(false);
        mStartTimer = true;
        mTimer = 0;

        // Delayed so the sections built above exist before the table repositions and measures
        // them.
        base.Invoke("RefreshTable", 0.1f);
    }


    /// <summary>
    /// 刷新ReWardsList
    /// </summary>
    private void RefreshTable()
    {
        // The table calls Reposition once layout finishes, so the height is measured after the
        // children are placed.
        mView.ListParent.repositionNow = true;
        mView.ListParent.onReposition = Reposition;
    }

    private void Reposition()
    {
        // The list height is the vertical distance between two marker transforms, independent of
        // their sign.
        float childheight = Mathf.Abs(mView.LastPoint.localPosition.y - mView.FirstPoint.localPosition.y);
        // Between 340 and 570 the container grows by the list height plus 120; for example, a list
        // of 400 gives 400 + 460 - 340 = 520.
        if (childheight > mMinSpace && childheight < mMaxSpace)
        {
            mView.Container.height = (int)(childheight + mMinScale.y - mMinSpace);
        }
        else if (childheight > mMaxSpace)
        {
            // Above 570 the height is capped at 700 and the drag collider is enabled so the list
            // can scroll.
            mView.Container.height = (int)mMaxScale.y;
            mView.Drag.GetComponent<Collider>().enabled = true;
        }
        else
        {
            // At most 340, or exactly 570, the base height of 460 is used.
            mView.Container.height = (int)mMinScale.y;
        }
    }

    private void StartAnimation()
    {
        mView.CompletAnimation.gameObject.SetActive(true);
        // Rewinding before playing forward makes the tween start from its first frame each time.
        mView.CompletAnimation.ResetToBeginning();
        mView.CompletAnimation.PlayForward();
        // Either sound component may be absent, and each present one plays independently.
        UtilPlaySound audio = mView.CompletAnimation.GetComponent<UtilPlaySound>();
        if (audio != null)
        {
            audio.Play();
        }
        audio = mView.CompletTitle.GetComponent<UtilPlaySound>();
        if (audio != null)
        {
            audio.Play();
        }
    }

    private void CreatGoodsType(WelbeDex.Classes.DataDesc.Serialize.Item.Type type, List<WelbeDex.Classes.DataDesc.Serialize.Item> goodslist,string parentname)
    {
        // The section name doubles as a key, so a type already shown is not built again.
        if (mView.ListParent.transform.Find(parentname))
        {
            return;
        }
        // Sorted ascending by quality with CompareQulity, so lower quality goods come first.
        goodslist.Sort(CompareQulity);
        string GoodsType = string.Empty;
        string resName = string.Empty;
        bool isMoney = false;
        // Picks the localized title and background sprite; only Gold sets isMoney, which switches
        // to the money template inside the section.
        switch (type)
        {
            case WelbeDex.Classes.DataDesc.Serialize.Item.Type.MonsterChip:
                GoodsType = LTLocalization.Get(920390013);
                resName = "shouhuo-huitiao1";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Treasure:
                GoodsType = LTLocalization.Get(920390014);
                resName = "guajiweituo-hongtiao1";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Item.Type.GodRune:
                GoodsType = LTLocalization.Get(920390015);
                resName = "guajiweituo-lantiao1";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Item.Type.BlackSoul:
                GoodsType = LTLocalization.Get(920390016);
                resName = "guajiweituo-lvtiao1";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Item.Type.Gold:
                GoodsType = LTLocalization.Get(920390012);
                resName = "shouhuo-huitiao1";
                isMoney = true;
                break;
            default:
                GoodsType = LTLocalization.Get(920390017);
                resName = "shouhuo-huitiao1";
                break;
        }

        // Checked after sorting, so a missing template still leaves the list sorted but adds
        // nothing.
        if (mView.TypeTemple == null)
        {
            LogListener.LogError("mView.TypeTemple 没有赋值！");
            return;
        }
        GameObject obj = GameObject.Instantiate(mView.TypeTemple) as GameObject;
        obj.transform.SetParent(mView.ListParent.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        // The name is what the existence check at the top of this method looks for.
        obj.name = string.Empty + parentname;
        obj.SetActive(true);
        UI_AdventureSettlement_GoodsType_View view = obj.GetComponent<UI_AdventureSettlement_GoodsType_View>();

        view.TypeName.text = GoodsType;
        view.TypeBg.spriteName = resName;

        UIGrid _parent = null;
        GameObject temp = null;

        // Money uses the Gold object already inside the section; other goods open a goods element
        // under GoodsParent to use as the template.
        if (isMoney)
        {
            _parent = view.GoldParent;
            temp = view.Gold;
        }
        else
        {
            _parent = view.GoodsParent;
            temp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, _parent.transform);
        }
        _parent.gameObject.SetActive(true);

        if (temp == null || _parent == null)
        {
            LogListener.LogError("结算界面物品模版为空，或父物体为空");
            return;
        }
        UI_Goods_Element eleview;
        GameObject goodselement = null;
        bool isSetParentGold=false;

        // The first item reuses the template itself and each later item gets a clone under the
        // same grid.
        for (int i = 0; i < goodslist.Count; i++)
        {
            // In a money section any item that is not Gold, Diamond or Token is logged and
            // skipped.
            if (isMoney&& goodslist[i].IType != Item.Type.Gold && goodslist[i].IType != Item.Type.Diamond && goodslist[i].IType != Item.Type.Token)
            {
                LogListener.LogError("出错，地下城掉落物品 " + goodslist[i].Name + "结算时无法归类！");
                continue;
            }
            if (i == 0)
            {
                goodselement = temp;
            }
            else
            {
                goodselement = GameObject.Instantiate(temp) as GameObject;
                goodselement.transform.SetParent(_parent.transform);
                goodselement.transform.localScale = Vector3.one;
                goodselement.transform.localPosition = Vector3.zero;
            }

            if (goodselement != null)
            {
                if (isMoney)
                {
                    // Marks that at least one money entry was drawn, which decides GoldParent's
                    // final visibility.
                    isSetParentGold = true;

                    goodselement.name = goodslist[i].Idx + string.Empty;
                    goodselement.GetComponentInChildren<UILabel>().text = ((WelbeDex.Classes.DataDesc.Serialize.Goods)goodslist[i]).Count + string.Empty;
                    if (goodslist[i].IType == Item.Type.Gold)
                        goodselement.GetComponent<UISprite>().spriteName = "z_jinbi1.psd";
                    else if (goodslist[i].IType == Item.Type.Token)
                        goodselement.GetComponent<UISprite>().spriteName = "suipian";
                    else if (goodslist[i].IType == Item.Type.Diamond)
                        goodselement.GetComponent<UISprite>().spriteName = "z_baoshi1.psd";
                    // Pixel perfect sizes the sprite from its source, so the Token icon is then
                    // forced down to 40 by 40.
                    goodselement.GetComponent<UISprite>().MakePixelPerfect();
                    if (goodslist[i].IType == Item.Type.Token)
                    {
                        goodselement.GetComponent<UISprite>().width = 40;
                        goodselement.GetComponent<UISprite>().height = 40;
                    }
                }
                else
                {
                    eleview = goodselement.GetComponent<UI_Goods_Element>();
                    // Non-money goods are drawn by the element view from the item, including the
                    // Count set in OpenUI.
                    eleview.SetValue(goodslist[i],false);
                }
            }
        }
        // For goods sections this is false, so GoldParent is hidden even though only GoodsParent
        // was used.
        view.GoldParent.gameObject.SetActive (isSetParentGold);
        _parent.animateSmoothly = false;
        // Repositions at once without animation so the table measures final positions.
        _parent.Reposition();
    }

    /// <summary>
    /// 品质大小比对
    /// </summary>
    /// <param name="good1"></param>
    /// <param name="good2"></param>
    /// <returns></returns>
    private int CompareQulity(WelbeDex.Classes.DataDesc.Serialize.Item good1, WelbeDex.Classes.DataDesc.Serialize.Item good2)
    {
        // Returns 1 when the first has higher quality, giving an ascending sort; equal qualities
        // return 0 and keep no guaranteed order.
        if (((WelbeDex.Classes.DataDesc.Serialize.Goods)good1).GoodsQuality > ((WelbeDex.Classes.DataDesc.Serialize.Goods)good2).GoodsQuality)
        {
            return 1;
        }
        else if (((WelbeDex.Classes.DataDesc.Serialize.Goods)good1).GoodsQuality < ((WelbeDex.Classes.DataDesc.Serialize.Goods)good2).GoodsQuality)
        {
            return -1;
        }
        return 0;
    }
    public void CloseUI()
    {
        // The click handler is cleared before closing so the closed view does not keep calling the
        // delegate.
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        base.ClosedUI(0);
    }
    protected override void Update()
    {
        // The quit button is shown on the first frame after at least one second has built up in
        // mTimer.
        if (mStartTimer)
        {
            if (mTimer < 1)
            {
                mTimer += Time.deltaTime;
            }
            else
            {
                mStartTimer = false;
                mView.QuitBtn.SetActive(true);
            }
           
        }
        base.Update();
    }

    #region 装备开箱、神龛物语、英雄开箱结束界面
    public void OpenLotteryEndUI(List<HeroTrainingUIController.RecruitHero> allHeors, UIEventListener.VoidDelegate onClosedelegate)
    {
        base.OpenUI();

        mView = base.gameObject.GetComponent<UI_AdventureSettlement_View>();

        // Switches the shared view into lottery mode, hiding the reward list and showing the hero
        // panels.
        OpenLottery(true);

        UIEventListener.Get(mView.QuitBtn).onClick = onClosedelegate;
        mView.QuitBtn.SetActive(false);
        mStartTimer = true;

        List<Hero> haveHero = new List<Hero>();
        List<Hero> notHaveHero = new List<Hero>();

        for (int i = 0; i < allHeors.Count; i++)
        {
            // Heroes that are not recruits go to the NewHero grid and recruits go to the GarageKit
            // grid.
            if (!allHeors[i].IsRecruit)
            {
                haveHero.Add(allHeors[i].Current);
            }
            else
            {
                notHaveHero.Add(allHeors[i].Current);
            }
        }
        //已拥有英雄
        if (haveHero == null || haveHero.Count == 0)
        {
            mView.NewHero.SetActive(false);
        }
        else
        {
            mView.NewHero.SetActive(true);
            // Must run before CreatGarageKitObj, because it moves the GarageKit panel below the
            // new hero rows.
            CreatNewHeroObj(haveHero);
        }

        //未拥有英雄(车库零件)
        if (notHaveHero == null || notHaveHero.Count == 0)
        {
            mView.GarageKit.SetActive(false);
        }
        else
        {
            mView.GarageKit.SetActive(true);
            CreatGarageKitObj(notHaveHero);
        }
    }

    private void OpenLottery(bool isLottery)
    {
        mView.Window.SetActive(true);
        mView.CompletTitle.SetActive(false);
        // Settlement and lottery content are mutually exclusive; the uncompleted title is shown in
        // lottery mode and OpenUI resets it afterwards.
        mView.RewardsList.SetActive(!isLottery);
        mView.UnCompletTitle.SetActive(isLottery);
        mView.UnComplet.gameObject.SetActive(!isLottery);
        mView.LotteryEnd.gameObject.SetActive(isLottery);
        mView.LotteryHeros.SetActive(isLottery);
    }

    //创建新英雄节点
    private void CreatNewHeroObj(List<Hero> haveHero)
    {
        // The element opened here serves only as the clone source and is hidden after the loop.
        GameObject temp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroElement, mView.LotteryHeros.transform);

        if (temp == null)
        {
            return;
        }

        GameObject obj;
        UI_Hero_Element_Logic view;
        for (int i = 0; i < haveHero.Count; i++)
        {
            obj = GameObject.Instantiate(temp) as GameObject;
            obj.transform.SetParent(mView.NewHeroParent.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.name = string.Empty + haveHero[i].Idx;
            view = obj.GetComponent<UI_Hero_Element_Logic>();
            // The logic component is added when the prefab lacks it so SetValue can always be
            // called.
            if (view == null)
            {
                view = obj.AddComponent<UI_Hero_Element_Logic>();
            }
            view.SetValue(haveHero[i],false);

            string HeroEffect = string.Empty;

            // N maps to the empty effect, R to the A effect, and SR and SSR to the S effect; any
            // other rarity gets none.
            switch (haveHero[i].HeroRarity)
            {
                case Hero.Rarity.N:
                    HeroEffect = BHeroEffect;
                    break;
                case Hero.Rarity.R:
                    HeroEffect = AHeroEffect;
                    break;
                case Hero.Rarity.SR:
                case Hero.Rarity.SSR:
                    HeroEffect = SHeroEffect;
                    break;
                default:
                    break;
            }
            CreatHeroEffect(HeroEffect, view.transform ,true);
        }

        temp.SetActive(false);

        UIGrid mGrid = mView.NewHeroParent.GetComponent<UIGrid>();

        if (mGrid != null)
        {
            mGrid.repositionNow = true;
            // Three heroes per row; for example, 7 heroes give (7 - 1) / 3 + 1 = 3 rows.
            newHeroXian = ((haveHero.Count - 1) / 3) + 1;
            CreatXian(newHeroXian, true, mGrid);
        }
    }


    private void CreatHeroEffect(string mHeroEff ,Transform heroTrans,bool isHero)
    {
        if (string.IsNullOrEmpty(mHeroEff))
        {
            return;
        }

        GameObject mEffect = GUIBridge.Instance.CreatEffect(mHeroEff);

        if (mEffect != null)
        {
            // The effect is enabled only after it sits under the hero with unit scale and zero
            // offset.
            mEffect.SetActive(false);
            mEffect.transform.parent = heroTrans;
            mEffect.transform.localScale = Vector3.one;
            mEffect.transform.localPosition = Vector3.zero;
            mEffect.SetActive(true);
        }

        if (mView.Stemp != null)
        {
            // Only S level effects get the stamp copy, so SR and SSR heroes are marked in both
            // grids.
            if (mHeroEff == SHeroEffect || mHeroEff == SIdleEffect)
            {
                GameObject mStemp = GameObject.Instantiate(mView.Stemp.gameObject) as GameObject;
                if (mStemp != null)
                {
                    mStemp.transform.parent = heroTrans;
                    // New hero cells take a larger stamp further right (1.1 at 45, 35); idle cells
                    // take 0.7 at 25, 35.
                    float mScale = isHero ? 1.1f : 0.7f;
                    mStemp.transform.localScale = Vector3.one * mScale;
                    Vector3 mPos = isHero? new Vector3(45, 35, 0) : new Vector3(25, 35, 0);
                    mStemp.transform.localPosition = mPos;
                    mStemp.gameObject.SetActive(true);
                }
            }
        }
    }


    private void CreatXian(int xianNum, bool isNewHero, UIGrid mGrid)
    {
        // Cell height in the parent's units; for example, cellHeight 120 at scale 1 gives 120.
        int cellhgiht = (int)(mGrid.cellHeight * mGrid.transform.localScale.y);

        if (isNewHero)
        {
            // Places GarageKit below the new hero rows; with 2 rows of 120 its y becomes 278 -
            // (240 + 42) = -4.
            mView.GarageKit.transform.localPosition = new Vector3(mView.GarageKit.transform.localPosition.x,278 - (cellhgiht * xianNum + 42),0);
            newLine = cellhgiht;
        }
        else
        {
            garKitLine = cellhgiht;
        }

        // One divider copy per row, each one cell below the last, with a 20 or 23 unit offset for
        // the two grids.
        for (int i = 1; i <= xianNum; i++)
        {
            Vector3 mPos = new Vector3(0, -(cellhgiht * i + 20), 0);
            Vector3 mPos1 = new Vector3(0, -(cellhgiht * i + 23), 0);
            GameObject mGameObject = GameObject.Instantiate(mView.topXianAnchors.gameObject) as GameObject;
            mGameObject.transform.parent = isNewHero ? mView.newXianBg : mView.garageKitXianBg;
            mGameObject.transform.localPosition = isNewHero ? mPos : mPos1;

            mGameObject.transform.localScale = Vector3.one;
        }

        // Uses the fields from both grids, so the final height is right only after both have run;
        // for example, 2 rows of 120 and 1 row of 100 give 240 + 100 + 161 = 501.
        mView.Container.height = newLine * newHeroXian + garKitLine * garKitXian + 161;
    }
    /// <summary>
    /// 为车库零件不足英雄创建对象
    /// </summary>
    /// <param name="notHaveHero"></param>
    private void CreatGarageKitObj(List<Hero> notHaveHero)
    {
        // The idle element opened here is only a clone source and is hidden after the loop.
        GameObject temp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, mView.LotteryHeros.transform);
        if (temp == null)
        {
            return;
        }

        GameObject obj;
        UI_HeroIdle_Logic view;
        for (int i = 0; i < notHaveHero.Count; i++)
        {
            obj = GameObject.Instantiate(temp) as GameObject;
            obj.transform.SetParent(mView.GarageKitParent.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.name = string.Empty + notHaveHero[i].Idx;
            view = obj.GetComponent<UI_HeroIdle_Logic>();
            if (view == null)
            {
                view = obj.AddComponent<UI_HeroIdle_Logic>();
            }
            view.SetValue(notHaveHero[i]);

            string HeroEffect = string.Empty;

            // Rarity picks the idle effect the same way as for new heroes: N none, R the A effect,
            // SR and SSR the S effect.
            switch (notHaveHero[i].HeroRarity)
            {
                case Hero.Rarity.N:
                    HeroEffect = BIdleEffect;
                    break;
                case Hero.Rarity.R:
                    HeroEffect =  AIdleEffect;
                    break;
                case Hero.Rarity.SR:
                case Hero.Rarity.SSR:
                    HeroEffect = SIdleEffect;
                    break;
                default:
                    break;
            }
            CreatHeroEffect(HeroEffect, view.transform,false);
        }
        temp.gameObject.SetActive(false);

        UIGrid mGrid = mView.GarageKitParent.GetComponent<UIGrid>();

        if (mGrid != null)
        {
            mGrid.repositionNow = true;
            // Four heroes per row; for example, 5 heroes give (5 - 1) / 4 + 1 = 2 rows.
            garKitXian = ((notHaveHero.Count - 1) / 4) + 1;
            CreatXian(garKitXian, false, mGrid);
        }
    }


    #endregion
}
