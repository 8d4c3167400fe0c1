/*
 * Runs a kitchen screen with three panels: the cooking-queue slots, a paged recipe list, and one
 * recipe's detail view. OpenUI stores the caller's delegates and builds one slot per queue
 * notification. A slot's add button builds the recipe pages for that slot's position, and a recipe
 * cell opens its detail view. The quit button's handler is swapped between the caller's close
 * delegate and BackUI so that quit steps back one panel at a time. Each frame, Update cycles NPC
 * tip text, repaints page dots for the centred page, and keeps the pan-opening effect's render
 * queue tied to the pan widget.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_KitchenNew_Logic : BaseUIView {
    /// <summary>
    /// Fetched in OpenUI; almost every other method dereferences it, so OpenUI must run before
    /// anything else on this class.
    /// </summary>
    private UI_KitchenNew_View mView;
    /// <summary>
    /// Filled by AddKitchenQueue in call order; InitKitchList calls it with ascending positions, so
    /// list index equals queue position, which UpdateKitchenQueue relies on.
    /// </summary>
    private List<UI_KitchenNew_Temp_Logic> mKitchenList = new List<UI_KitchenNew_Temp_Logic>(); //烹饪台队列
    /// <summary>
    /// Only newly instantiated recipe cells are appended; cells reused on later rebuilds are not
    /// added again.
    /// </summary>
    private List<UI_KitchenNew_CookTemp_Logic> mCookList = new List<UI_KitchenNew_CookTemp_Logic>(); //食谱单元队列
    private UI_KitchenNew_CookFood_Logic mCookFoodView;
    /// <summary>
    /// Rebuilt on every InitCookbookList call and sorted by CompareFoods; entry i goes to page i /
    /// pageMaxCood, cell i % pageMaxCood.
    /// </summary>
    private List<Item> mAllFoods = new List<Item>(); //所有食谱
    /// <summary>
    /// Copies of the player's cuisine materials carrying bag counts, built by PrepareMaterialList
    /// and searched by GetGoodsInMaterialList.
    /// </summary>
    private List<Item> mAllMaterialsList; //玩家拥有的食材

    /// <summary>
    /// Upper bound of the quality loop in InitCookbookList, so qualities 0 to 4 are queried.
    /// </summary>
    private int mFoodsMaxQuality = 5;

    private int pageMaxKitch = 4; //烹饪台页最大数量
    private int pageMaxCood = 9; //食谱页最大数量
    /// <summary>
    /// Index of the dot last painted as current; starting at -1 means the first UpdateDotAndArrow
    /// call always repaints.
    /// </summary>
    private int NowDot = -1; //目前的点
    /// <summary>
    /// Only written by InitPageNumber when there is more than one page; Update tests it before
    /// touching mUIScrollView.
    /// </summary>
    private int pageCount = -1;//目前的页数

    //烹饪奖励显示用
    private GameObject mEnterBagEffect; //进入背包的effect
    private UtilPlaySound mEnterBagSoundPlayer; //进入背包的声音
    private GameObject mPanShowEffect; //玉盘开启effect
    private GameObject mPanBodyEffect; //玉盘开启effect

    //NPC说话
    private float npcTalkMaxTime = 3f;
    /// <summary>
    /// Starts equal to the max, and the test is strictly greater, so the first frame adds deltaTime
    /// and the first tip appears on the next frame.
    /// </summary>
    private float npcTalkTime = 3f;
    private int npcTalkNum = 0;
    private bool npcStartTalk = false;
    /// <summary>
    /// Localization keys passed to LTLocalization.Get in rotation.
    /// </summary>
    private int[] npcTips = new int[] { 920620026, 920620009, 920620044 };

    //显示和关闭
    private bool isShowGuo;
    /// <summary>
    /// Stored because the quit button is reassigned to BackUI in sub-panels and must get this back
    /// whenever the queue panel is shown.
    /// </summary>
    private UIEventListener.VoidDelegate mCloseDelegate;
    private UIScrollView mUIScrollView;

    //代理监听用
    private UIEventListener.VoidDelegate speedUpDelegate;
    /// <summary>
    /// Kept so slots created later in AddKitchenQueue receive the same speed-up and collect
    /// delegates.
    /// </summary>
    private UIEventListener.VoidDelegate getFoodDelegate;
    /// <summary>
    /// Attached to each material cell in InitCookFood.
    /// </summary>
    private UIEventListener.VoidDelegate goodsGuideDelegate;

    #region 系统自带
    public List<UI_KitchenNew_Temp_Logic> KitchensList { get { return mKitchenList; } }

    public UI_KitchenNew_CookFood_Logic CookFoodView { get { return mCookFoodView; } }
    protected override void Update() {
        if (npcStartTalk) {
            if (npcTalkTime > npcTalkMaxTime) {
                // With three tips, npcTalkNum 0, 1, 2 shows tips 0, 1, 2; after the third the
                // counter reaches 3 and is reset below, so the sequence repeats.
                mView.npcTip.text = LTLocalization.Get(npcTips[(npcTalkNum) % npcTips.Length]);
                npcTalkNum++;
                npcTalkTime = 0f;

                // The modulo already wraps the index; the reset only keeps the counter small.
                if (npcTalkNum % npcTips.Length == 0)
                {
                    npcTalkNum = 0;
                }
            } else {
                npcTalkTime += Time.deltaTime;
            }
        }
        if (mView != null) {
            //原来的烹饪页判断
            if (pageCount > 1) {
                if (mUIScrollView.centerOnChild != null) {
                    if (mUIScrollView.centerOnChild.centeredObject != null) {
                        // The dots are repainted only once the scroll view has a centred page,
                        // because UpdateDotAndArrow reads that page's name.
                        UpdateDotAndArrow(mUIScrollView);
                    }
                }
            }
        }
        //玉盘开启中特效改队尾
        if(isShowGuo){
            // The pan widget's drawCall is only non-null after NGUI has batched it, so nothing is
            // applied until the widget is actually drawn.
            UIWidget mWidget = mView.KitchenPan.GetComponent<UIWidget>();
            if(mWidget!=null){
                if(mWidget.drawCall!=null){
                    if(mPanShowEffect!=null){
                        // Applied every frame while the flag is set, so the effect follows
                        // whatever render queue the pan's draw call currently has.
                        SetEffectQueue(mPanShowEffect,mWidget);
                    }

                    // Once the pan is hidden the effect no longer needs ordering and per-frame
                    // work stops.
                    if(!mWidget.gameObject.activeInHierarchy){
                        isShowGuo = false;
                    }
                }
            }
        }

        base.Update();
    }
    #endregion
    #region 初始化和显示
    /// <summary>
    /// 打开UI的方法
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate beginDelegate,UIEventListener.VoidDelegate closeDelegate,
                            UIEventListener.VoidDelegate kitchUnlockDelegate,UIEventListener.VoidDelegate addSpeedDelegate,
                            UIEventListener.VoidDelegate showGoodsGuideDelegate,UIEventListener.VoidDelegate reciveFoodDelegate) {

        // Base opening runs first; the view component is read after it.
        this.OpenUI();
        mView = base.GetComponent<UI_KitchenNew_View>();
        if (mView == null) {
            LogListener.LogError("GetComponent<UI_KitchenNew_View>()失败");
            return;
        }
        // The detail logic is added at runtime if the CookFood object lacks it, so mCookFoodView
        // is never null past this point.
        mCookFoodView = mView.CookFood.GetComponent<UI_KitchenNew_CookFood_Logic>();
        if (mCookFoodView == null) {
            mCookFoodView = mView.CookFood.gameObject.AddComponent<UI_KitchenNew_CookFood_Logic>();
        }
        this.mCloseDelegate = closeDelegate;
        // Begin and unlock buttons get the caller's delegates directly; the remaining three are
        // stored and handed to slots and material cells later.
        UIEventListener.Get(mView.BeginBtn).onClick = beginDelegate;
        UIEventListener.Get(mView.KitchLock).onClick = kitchUnlockDelegate;
        speedUpDelegate = addSpeedDelegate;
        getFoodDelegate = reciveFoodDelegate;
        goodsGuideDelegate = showGoodsGuideDelegate;

        // Must follow the delegate assignments above, because AddKitchenQueue passes the stored
        // delegates to each slot.
        InitKitchList();
        
        this.npcStartTalk = true;

        // Unlock cost is shown as plain text from game settings.
        mView.DimondNumToUnlock.text = GameSetting.Instance.ExpandCompoundQueueCost+"";
        SetBuildingInfo();
    }


    /// <summary>
    /// Quit handler while a sub-panel is open: from the recipe list it returns to the queue panel
    /// and restores the close delegate; from the detail view it returns to the recipe list.
    /// </summary>
    private void BackUI(GameObject btn) {
        if (mView.CookList.gameObject.activeInHierarchy) {
            UIEventListener.Get(mView.QuitBtn).onClick = mCloseDelegate;
            mView.CookList.gameObject.SetActive(false);
            mView.KitchList.gameObject.SetActive(true);

            mView.TitleName.text = LTLocalization.Get(920640015);
            mView.dian.gameObject.SetActive(false);
        } else if (mView.CookFood.gameObject.activeInHierarchy) {
            mView.CookFood.gameObject.SetActive(false);
            mView.CookList.gameObject.SetActive(true);

            // Dots are redrawn because InitCookFood hid them; with 20 recipes this requests 20 / 9
            // + 1 = 3 dots.
            InitPageNumber(mAllFoods.Count / pageMaxCood + 1);
        }

    }

    /// <summary>
    /// UI的关闭方法
    /// </summary>
    public void CloseUI() {

        // Slot delegates are cleared so pooled slot objects hold no handlers into this screen
        // after it closes.
        for (int i=0;i< this.mView.KitchListPage.transform.childCount;i++) {
            UI_KitchenNew_Temp_Logic mComp = this.mView.KitchListPage.transform.GetChild(i).GetComponent<UI_KitchenNew_Temp_Logic>();
            if (mComp != null) {
                mComp.SetDelegate(null, null, null);
            }
        }

        // Material add buttons are cleared for the same reason.
        for (int i = 0; i < mCookFoodView.FoodMatsObj.Count; i++) {
            if (mCookFoodView.FoodMatsObj[i] != null) {
                UIEventListener.Get(mCookFoodView.FoodMatsObj[i].AddBtn.gameObject).onClick = null;
            }
        }

        mView.KitchList.transform.parent.gameObject.SetActive(false);
        this.ClosedUI(0f);
    }

    /// <summary>
    /// 初始化烹饪队列
    /// </summary>
    public void InitKitchList() {
        // Maximum number of queue slots that may be shown.
        int KitchenMax = GameSetting.Instance.KitchenMaxCapacity;
        // One notification per active cooking queue; each becomes a slot.
        List<WelbeDex.Classes.DataDesc.Notification> KitchenBotting = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.COMPOUND_BOTTING);
      
        // All slot objects are hidden first; AddKitchenQueue reactivates the ones it reuses, so
        // leftovers stay hidden.
        for (int i = 0; i < this.mView.KitchListPage.transform.childCount; i++) {
            this.mView.KitchListPage.transform.GetChild(i).gameObject.SetActive(false);
        }
        if (mKitchenList != null) {
            mKitchenList.Clear();
        }
        // Notifications beyond KitchenMax are skipped, so at most KitchenMax slots appear.
        for (int i = 0; i < KitchenBotting.Count; i++) {
            if (i < KitchenMax) {
                AddKitchenQueue(i, KitchenBotting[i]);
            }
        }
        mView.TitleName.text = LTLocalization.Get(920640015);
        // The lock entry appears only while queues are below the cap, e.g. 2 queues with a cap of
        // 3 shows it, 3 of 3 hides it.
        RefreshKitchen(KitchenBotting.Count<KitchenMax);
        UIEventListener.Get(mView.QuitBtn).onClick = mCloseDelegate;
        mView.KitchList.gameObject.SetActive(true);
        mView.CookList.gameObject.SetActive(false);
        mView.CookFood.gameObject.SetActive(false);
    }

    /// <summary>
    /// pos is the queue position of the slot that was clicked; it is passed into every recipe cell
    /// so the detail view knows which queue it cooks for.
    /// </summary>
    public void InitCookbookList(int pos) {
        for (int i = 0; i < this.mView.CookPageParent.transform.childCount; i++) {
            UIGrid g = this.mView.CookPageParent.transform.GetChild(i).GetComponent<UIGrid>();
            if (g != null) {
                g.gameObject.SetActive(false);
            }
        }
        mAllFoods.Clear();
        mView.TitleName.text = LTLocalization.Get(920620010);

        mAllMaterialsList = PrepareMaterialList();

        // Collects foods over qualities 0 to 4, keeping only compound items of COMMON type and
        // skipping duplicates.
        for (int i = 0; i <mFoodsMaxQuality; i++) {
            List<Item> thisQualityEquips = Goods.GoodsFetcher.GetAllItemByQuality(Goods.GoodsType.FOOD, (DescObject.Quality)i);
            for (int j = 0; j < thisQualityEquips.Count; j++) {
                if (thisQualityEquips[j].IsCompound && thisQualityEquips[j].IType == Item.Type.COMMON && !mAllFoods.Contains(thisQualityEquips[j])) {
                    mAllFoods.Add(thisQualityEquips[j]);
                }
                
            }
            thisQualityEquips.Clear();
        }
        SortEquip();

        GameObject mPageChild1;
        Transform mPageParent1 = this.mView.CookPage.transform;
        // Paging trace with 9 per page: i = 0 starts page 0, i = 9 starts page 1 as cell 0, i = 13
        // is page 1 cell 4.
        for (int i = 0; i < mAllFoods.Count; i++) {
            // At each page start, an existing page object is reused by index or a new one is
            // instantiated, then renamed to its index and its cells hidden.
            if (i % pageMaxCood == 0) {

                if (i / pageMaxCood < this.mView.CookPageParent.transform.childCount) {
                    mPageChild1 = this.mView.CookPageParent.transform.GetChild(i / pageMaxCood).gameObject;
                } else {
                    mPageChild1 = CreateObj(this.mView.CookPage.gameObject, this.mView.CookPageParent.transform);
                }
                if (mPageChild1 == null) {
                    LogListener.LogError("生成食谱页失败");
                    return;
                }
                // The page name is its index as text; UpdateDotAndArrow parses this name to find
                // the current page.
                mPageChild1.name = ((int)(i / pageMaxCood))+"";
                mPageChild1.SetActive(true);
                mPageParent1 = mPageChild1.transform;
                for (int j = 0; j < mPageParent1.childCount; j++) {
                    mPageParent1.GetChild(j).gameObject.SetActive(false);
                }
            }
            
            UI_KitchenNew_CookTemp_Logic mCookComp = null;
            // A cell is reused if the page already has one at this slot; otherwise one is created
            // from the template and gets its logic component.
            if ((i % pageMaxCood) < mPageParent1.childCount) {
                mCookComp = mPageParent1.GetChild(i % pageMaxCood).GetComponent<UI_KitchenNew_CookTemp_Logic>();
            } else {
                GameObject temp = CreateObj(this.mView.CookTemp.gameObject, mPageParent1);
                    if (temp == null) {
                        LogListener.LogError("生成食谱失败");
                        return;
                    }
                temp.name = i+"";
                mCookComp = temp.GetComponent<UI_KitchenNew_CookTemp_Logic>();
                if (mCookComp == null) {
                    mCookComp = temp.AddComponent<UI_KitchenNew_CookTemp_Logic>();
                }
                mCookList.Add(mCookComp);
            }
            


            mCookComp.gameObject.SetActive(true);
            List<Item> FoodMats = new List<Item>();
            // Only the first entry of each material array is used as the material id; the lookup
            // yields null when the player has none of it.
            FoodMats.Add(GetGoodsInMaterialList(mAllFoods[i].CompoundMaterial1[0]));
            FoodMats.Add(GetGoodsInMaterialList(mAllFoods[i].CompoundMaterial2[0]));
            FoodMats.Add(GetGoodsInMaterialList(mAllFoods[i].CompoundMaterial3[0]));
            
            mCookComp.SetValue(pos, mAllFoods[i], FoodMats);
            
            // Clicking a cell opens its detail view through _OnCookFoodDelegate.
            mCookComp.SetDelegate(new UIEventListener.VoidDelegate(_OnCookFoodDelegate));

        }

        // Dot count uses the same count / per-page + 1 formula as BackUI.
        InitPageNumber((mAllFoods.Count / pageMaxCood) + 1);
        // The scroll view sits on the parent of the page container; it becomes mUIScrollView for
        // Update.
        ChangePageNumber(this.mView.CookPageParent.transform.parent.gameObject);

        // Every page grid and the container grid are enabled again after their children changed.
        for (int i = 0; i < this.mView.CookPageParent.transform.childCount; i++) {
            UIGrid g = this.mView.CookPageParent.transform.GetChild(i).GetComponent<UIGrid>();
            if (g != null) {
                g.enabled = true;
            }
        }
        UIGrid g1 = this.mView.CookPageParent.GetComponent<UIGrid>();
        if (g1 != null) {
            g1.enabled = true;
        }
    }

    public void InitCookFood(int pos, Item good, List<Item> playerMats) {
        // Dots belong to the recipe list and are hidden in the detail view.
        mView.dian.gameObject.SetActive(false);
        mCookFoodView.SetValue(pos, good, playerMats);
        //缺材料指引按钮事件
        for (int i = 0; i < mCookFoodView.FoodMatsObj.Count; i++) {
            if (mCookFoodView.FoodMatsObj[i] != null) {
                // Each material cell's click opens the goods guide delegate given to OpenUI.
                UIEventListener.Get(mCookFoodView.FoodMatsObj[i].gameObject).onClick = goodsGuideDelegate;
            }
        }
    }
    #endregion
    #region 按钮的响应
    private void _OnAddFoodDelegate(GameObject btn) {
        // The slot is found by walking up from the clicked button, so the button may sit anywhere
        // inside the slot object.
        UI_KitchenNew_Temp_Logic mKitchComp = NGUITools.FindInParents<UI_KitchenNew_Temp_Logic>(btn);
        if (mKitchComp != null) {
            InitCookbookList(mKitchComp.KitchenPos);
        }
        // From here on, quit steps back through BackUI instead of closing the screen.
        UIEventListener.Get(mView.QuitBtn).onClick = new UIEventListener.VoidDelegate(BackUI);
        mView.KitchList.gameObject.SetActive(false);
        mView.CookList.gameObject.SetActive(true);
    }

    private void _OnCookFoodDelegate(GameObject btn) {
        mView.KitchList.gameObject.SetActive(false);
        mView.CookList.gameObject.SetActive(false);
        mView.CookFood.gameObject.SetActive(true);
        // The recipe cell logic sits on the clicked object itself, and its stored position, item
        // and materials are passed straight into the detail view.
        UI_KitchenNew_CookTemp_Logic mCookFoodComp = btn.GetComponent<UI_KitchenNew_CookTemp_Logic>();
        if (mCookFoodComp != null) {
           InitCookFood(mCookFoodComp.CookKitchenPos, mCookFoodComp.Goods, mCookFoodComp.FoodMats);
        }
    }
    #endregion

    #region 换页相关
    private void InitPageNumber(int pageNum) {
        // A single page gets no dots and leaves pageCount and the dot panel as they were.
        if (pageNum == 1) {
            return;
        }
        mView.dian.gameObject.SetActive(true);
        pageCount = pageNum;
        // Existing dots are hidden, then the first pageNum are reused or created from the dot
        // template, so extra old dots stay hidden.
        for (int i = 0; i < mView.dian.transform.childCount; i++) {
            mView.dian.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < pageNum; i++) {
            GameObject mChild;
            if (i < mView.dian.transform.childCount) {
                mChild = mView.dian.transform.GetChild(i).gameObject;
            } else {
                GameObject Temp = CreateObj(this.mView.dianTemp.gameObject, mView.dian.transform);
                    if (Temp == null) {
                        LogListener.LogError("生成页码点失败");
                        return;
                    }
                mChild = Temp;
            }

            // Dots are named by index to match page names.
            mChild.name = i+"";
            
            mChild.SetActive(true);
            UISprite mSprite = mChild.GetComponent<UISprite>();

        }
        UIGrid GridTable = mView.dian.transform.GetComponent<UIGrid>();
        if (GridTable != null) {
            // Lays the active dots out after their count changed.
            GridTable.Reposition();
        }
    }


    private  void UpdateDotAndArrow(UIScrollView mScrollView) {
        // The centred page's name is its index; TryParse leaves 0 if the name is not a number.
        string mIndexStr = mScrollView.centerOnChild.centeredObject.name;
        int mCurIdx = 0;
        int.TryParse(mIndexStr, out mCurIdx);
        // Repainting is skipped while the same page stays centred.
        if (NowDot == mCurIdx) {
            return;
        }
        for (int i = 0; i <mView.dian.transform.childCount; i++) {
            // The loop stops at the first inactive dot, so only the leading active dots are
            // painted.
            if (!mView.dian.transform.GetChild(i).gameObject.activeInHierarchy) {
                return;
            }
            UISprite mSprite = mView.dian.transform.GetChild(i).GetComponent<UISprite>();
            // The dot matching the centred page gets one sprite and all others the other; NowDot
            // is only updated when a match is found.
            if (i == mCurIdx) {
                mSprite.spriteName = "qiehuan2";
                NowDot = mCurIdx;
            } else {
                mSprite.spriteName = "qieye4";
            }
            mSprite.MakePixelPerfect();
        }
    }

    #endregion

    /// <summary>
    /// 添加烹饪队列
    /// </summary>
    public void AddKitchenQueue(int i, WelbeDex.Classes.DataDesc.Notification bot) {

        GameObject KitchenTemp;
        // The child at position i is reused, unless that child is the lock entry, which
        // RefreshKitchen parents into the same page; then a fresh slot is created so the lock is
        // never turned into a slot.
        if (i < this.mView.KitchListPage.transform.childCount) {
            KitchenTemp = this.mView.KitchListPage.transform.GetChild(i).gameObject;
            if (KitchenTemp == this.mView.KitchLock) {
                KitchenTemp = CreateObj(this.mView.KitchenTemp.gameObject, this.mView.KitchListPage.transform);
                
            }
        } else {
            KitchenTemp = CreateObj(this.mView.KitchenTemp.gameObject, this.mView.KitchListPage.transform);
            
        }
        if (KitchenTemp == null) {
            LogListener.LogError("生成烹饪台失败");
            return;
        }
        // Named by position like the other pooled objects.
        KitchenTemp.name = (i)+"";
        KitchenTemp.SetActive(true);
        UI_KitchenNew_Temp_Logic mKitchen = KitchenTemp.GetComponent<UI_KitchenNew_Temp_Logic>();
        if (mKitchen == null) {
            mKitchen = KitchenTemp.AddComponent<UI_KitchenNew_Temp_Logic>();
           
        }
        // The notification is cast to KitchenBotting before being handed to the slot.
        mKitchen.SetKitchenTemp(i, (KitchenBotting)bot);
        mKitchen.SetDelegate(new UIEventListener.VoidDelegate(_OnAddFoodDelegate), speedUpDelegate, getFoodDelegate);
        // Appended, so the list index matches i only when positions are added in ascending order.
        mKitchenList.Add(mKitchen);
    }

    /// <summary>
    /// 更新队列状态
    /// </summary>
    public void UpdateKitchenQueue(int pos, WelbeDex.Classes.DataDesc.Notification compoundBot) {

        UI_KitchenNew_Temp_Logic mKitchenObj = null;
        // An out-of-range position is ignored and no slot is updated.
        if (pos < mKitchenList.Count) {
            mKitchenObj = mKitchenList[pos];
        }

        if (mKitchenObj != null) {
            mKitchenObj.SetKitchenTemp(pos, (KitchenBotting)compoundBot);
            
        }
    }

    /// <summary>
    /// 刷新烹饪队列
    /// </summary>
    public void RefreshKitchen(bool showLock) {
        // The lock entry's visibility follows showLock.
        mView.KitchLock.gameObject.SetActive(showLock);
        if (showLock) {
            // Moved into the slot page so the page grid lays it out together with the slots.
            mView.KitchLock.transform.SetParent(this.mView.KitchListPage.transform);
        }
        // Enabling the page grid lets it arrange the slots and the lock entry.
        UIGrid g1 = this.mView.KitchListPage.GetComponent<UIGrid>();
        if (g1 != null) {
            g1.enabled = true;
        }
    }



    #region 本类功能
    private GameObject CreateObj(GameObject temp,Transform tempParent) {
        // Copies the template, parents it, and resets local position and scale so it sits at the
        // parent's origin at unit scale.
        GameObject obj = (GameObject)GameObject.Instantiate(temp);
        obj.transform.SetParent(tempParent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    private List<Item> PrepareMaterialList() {
        List<Item> mListGoods = new List<Item>();
        // Walks the bag by position and keeps only cuisine materials, each as a fresh copy from
        // the goods fetcher with the bag's count copied onto it.
        for (int i = 0; i < PlayerPrefsBridge.Instance.GoodsCount; i++) {
            Item goods = (Item)PlayerPrefsBridge.Instance.GetGoodsByPos(i);
            if (goods.IType == Item.Type.CUISINE_MATERIAL) {
                Item goodsDetail = Goods.GoodsFetcher.GetGoodsCopy(goods.Idx) as Item;
				goodsDetail.Count = goods.Count;
                mListGoods.Add(goodsDetail);
            }
        }
        return mListGoods;
    }
    #endregion
    #region 功能方法，获得对应的信息
    
    /// <summary>
    /// Returns the first material with a matching Idx, or null when there is no list or no match.
    /// </summary>
    private Item GetGoodsInMaterialList(int idx) {
        if (mAllMaterialsList != null) {
            for (int i = 0; i < mAllMaterialsList.Count; i++) {
                if (mAllMaterialsList[i].Idx == idx) {
                    return mAllMaterialsList[i];
                }
            }
        }
        return null;
    }
    #endregion


    private void ChangePageNumber(GameObject showPage) {
        // The scroll view found here is what Update later uses to read the centred page.
        UIScrollView ScrollView = showPage.GetComponent<UIScrollView>();
        if (ScrollView != null) {
            this.mUIScrollView = ScrollView; 
        }
        else {
            LogListener.LogError("更换显示页失败");
        }
    }


    #region 牌子显示
    //食谱排序依据
    void SortEquip() {
        if(mAllFoods != null){
            mAllFoods.Sort(CompareFoods);
        }
    }
    //食谱的比较方法
    int CompareFoods(Item item1,Item item2) {
        int mResult = 0;
        if (item1.CompoundCookLevel > item2.CompoundCookLevel) {
            mResult = 1;
        } else if (item1.CompoundCookLevel < item2.CompoundCookLevel) {
            mResult = -1;
        } else if (item1.GoodsQuality > item2.GoodsQuality) {
            mResult = 1;
        } else if (item1.GoodsQuality < item2.GoodsQuality) {
            mResult = -1;
        } else if (item1.Exp > item2.Exp) {
            mResult = 1;
        } else if (item1.Exp < item2.Exp) {
            mResult = -1;
        }
        return mResult;
    }
    #endregion

    #region 烹饪奖励显示
    public void ShowKitchenReward(Chest chestDetail) 
    {
        // Runs as a coroutine on this behaviour so the reward sequence can wait between steps.
        base.StartCoroutine(_ShowKitchenReward(chestDetail));
    }
    //玉盘相关流程
    IEnumerator _ShowKitchenReward(Chest chestDetail) 
    {
        mView.RewardNode.SetActive(true);
        //玉盘开启泡泡特效
        mPanShowEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_upstar_flare_b");
        if (mPanShowEffect != null) {
            mPanShowEffect.transform.parent = mView.RewardNode.transform;
            mPanShowEffect.transform.position = mView.KitchenPan.transform.position;
            mPanShowEffect.transform.localRotation = Quaternion.identity;
            mPanShowEffect.transform.localScale = Vector3.one;
        } else {

            // With no effect, the sequence pauses one frame and then continues.
            yield return null;
        }
        mView.KitchenPan.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        //玉盘开启烟雾特效
        mPanBodyEffect = GUIBridge.Instance.CreatEffect("Fx_ui_firecook_b");
        if (mPanBodyEffect != null) {
            mPanBodyEffect.transform.parent = mView.KitchenPan.transform;
            // The second effect is placed 100 units below the pan's local origin.
            mPanBodyEffect.transform.localPosition = Vector3.down * 100;
            mPanBodyEffect.transform.localRotation = Quaternion.identity;
            mPanBodyEffect.transform.localScale = Vector3.one;
        } else {

            if (mPanShowEffect != null) {
                GameObject.Destroy(mPanShowEffect);
                mPanShowEffect = null;
            }
            yield return null;
        }


        //玉盘出漩涡文字，则出奖励界面
        GUIBridge.Instance.OpenChestUI(chestDetail, new UIEventListener.VoidDelegate(SetExitRewardUI),false,false);
        mView.KitchenPan.SetActive(true);

        //玉盘关闭室修改队列
        isShowGuo = true;
    }

    private void QuitReward(GameObject obj) 
    {
        if (mView != null) {
            mView.RewardNode.SetActive(false);
        }

        // Each effect is destroyed and its field cleared, so calling this again does nothing
        // further.
        if (mPanShowEffect != null) {
            GameObject.Destroy(mPanShowEffect);
            mPanShowEffect = null;
        }
        if (mPanBodyEffect != null) {
            GameObject.Destroy(mPanBodyEffect);
            mPanBodyEffect = null;
        }

    }

    private void SetExitRewardUI(GameObject btn) 
    {
        QuitReward(btn);
    }
    #endregion
    #region Effect层级修改
    public void SetEffectQueue(GameObject effect,UIWidget target) 
    {
        // The true argument also collects modifiers on inactive children.
        RenderQueueModifier[] mQuenes = effect.GetComponentsInChildren<RenderQueueModifier>(true);
        if(mQuenes!=null){
            for (int i = 0; i < mQuenes.Length; i++) 
            {
                if(target.drawCall!=null){
                    // One less than the pan's draw call queue, so the effect renders just before
                    // the pan widget.
                    mQuenes[i].SetRenderQueue(target.drawCall.renderQueue-1);
                }
            }
        }
        
    }
    #endregion

    #region 设置建筑数据
    /// <summary>
    /// 设置建筑数据
    /// </summary>
    private void SetBuildingInfo() {
        // Building info is shown only if the view has that element; the food building is fetched
        // from player data.
        if (mView.buildingLvInfoElement != null) {
            Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.FOOD);
            mView.buildingLvInfoElement.SetValue(building);
        }
    }
    #endregion
}
