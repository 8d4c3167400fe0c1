/*
 * Drives the kitchen screen: it lists cookable food recipes in paged tabs, shows one recipe's
 * material needs, lets the player queue recipes into a cooking plan, and plays the reward sequence
 * when a queue is collected. OpenUI wires the caller's delegates and builds reusable cells.
 * PrepareMaterialList fills a private cache of material stock, and every availability check reads
 * that cache. Queuing a recipe through ShowFoodDetail debits the cache and adds to mTotleNeedGold,
 * and cancelling one through RevertItem credits both back, so the cache holds the stock left after
 * the current plan. Recipes are sorted into can-cook, short-of-material and locked lists, which
 * are rebuilt after each plan change and redrawn into the active tab's pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.Datas;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc.Config;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Protocol;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Callers supply CurQueue, the click delegates, and the timing of PrepareMaterialList, UpDateQueue
/// and ShowKitchenReward; the methods here only react to those calls and to clicks.
/// </summary>
public class UI_Kitchen_Logic : BaseUIView
{
    UI_Kitchen_View mView;

    [HideInInspector]
    public UI_OnHook_CompoundElement CurQueue = null;
    /// <summary>
    /// Maps a plan slot index (0 up to CurQueue.CurCapacity - 1, matching the slot cell names) to
    /// the Idx of the recipe queued there. Gaps can appear after a cancel and are refilled lowest
    /// index first.
    /// </summary>
    public Dictionary<int, int> ChoosedDic;
    /// <summary>
    /// Overwritten from GameSetting.KitchenMaxCapacity in OpenUI; CreatNewQueue compares queue keys
    /// against it to show or hide the free-queue button.
    /// </summary>
    int MaxQueueCapacity = 4;   //队列上限

    // 食谱信息
    private List<CookItem> mCookList = new List<CookItem>();
    /// <summary>
    /// mCookList holds every food recipe found, and FindCompoundFoods files each entry into one of
    /// these three lists by its CookState. CaculateFoodMaterialUpdate and CheckCanCompoundList
    /// later move entries between the can-cook and short lists.
    /// </summary>
    private List<CookItem> mCanCompoundFoodList = new List<CookItem>();
    private List<CookItem> mDontCompoundFoodList = new List<CookItem>();
    private List<CookItem> mUnlockFoodList = new List<CookItem>();
    private List<GameObject> mRewards = new List<GameObject>();
    //category的3个page下的一个page列表
    private List<Transform> mFoodPageList = new List<Transform>();
    /// <summary>
    /// Starts at 0.2 but must exceed 0.2 to fire, so Update refreshes the page dots about every 0.2
    /// seconds.
    /// </summary>
    private float mRefreshPageDotTime = 0.2F;
    /// <summary>
    /// Local position of the pages' scroll content, captured in Awake. Tab changes spring back to
    /// it, and OnPageChange treats any other spring target as scrolled away from the first page.
    /// </summary>
    Vector3 mFirstPagePos;
    /// <summary>
    /// Lock covers for plan slots beyond the current capacity, created alongside mChoosedGoods with
    /// one cover per slot.
    /// </summary>
    List<UITexture> mLockGoods = new List<UITexture>();

    /// <summary>
    /// Set by ShowFoodDetail; RevertItem refreshes the needed-material labels only when the
    /// reverted recipe is this one.
    /// </summary>
    Item mLastItem = null;		//最新选择的食物
    /// <summary>
    /// Grows by CompoundGold when a recipe is queued, shrinks in RevertItem, and resets to zero in
    /// OnClearChoosedDic; exposed through TotleNeedGold.
    /// </summary>
    int mTotleNeedGold = 0;		//开启烹饪计划所需的钻石
    /// <summary>
    /// ShowFoodDetail and RevertItem change these entries' counts in place, so after each plan edit
    /// they hold the stock minus everything queued.
    /// </summary>
    List<Item> mAllMaterialsList = null;  //缓存当前拥有的纯食材
    /// <summary>
    /// Index of the tab last clicked; 0 shows every quality, and key k shows only GoodsQuality k -
    /// 1.
    /// </summary>
    int mCurrentKey = 0;
    /// <summary>
    /// Recipe cell currently highlighted through its Choosed marker.
    /// </summary>
    UI_Goods_Element mChooseGoodsElement = null;
    Building mBuildingInfo = null;
    int mRemainsRewardsCount = 0;

    GameObject mEnterBagEffect;
    UtilPlaySound mEnterBagSoundPlayer;
    GameObject mPanShowEffect;
    GameObject mPanBodyEffect;
    /// <summary>
    /// Set when the reward sequence ends; Update clears it once the pan widget has a draw call and
    /// the flare's render queue has been set.
    /// </summary>
    bool isShowGuo = false;

    /// <summary>
    /// Three cells for the selected recipe's materials; indices 0, 1 and 2 mirror
    /// CompoundMaterial1, 2 and 3.
    /// </summary>
    List<UI_Goods_Element> mNeedGoods;
    //种类选择栏的page容器
    SpringPanel mPageParentSpringPanel;
    /// <summary>
    /// Five plan slot cells named "0" to "4"; _OnCancleDelegate parses that name back into the
    /// ChoosedDic key.
    /// </summary>
    List<UI_Goods_Element> mChoosedGoods;
    /// <summary>
    /// Number of slots shown unlocked while CurQueue is null, read from the building's
    /// COMPOUND_LIMIT coefficient in OpenUI.
    /// </summary>
    int unlockGoodsNum = 0;

    /// <summary>
    /// 做菜记录
    /// </summary>
    class CookItem : IComparable
    {
        /// <summary>
        /// 做菜情况
        /// </summary>
        //烹饪状态
        public enum State
        {
            Locked = 0, //未解锁
            CanCook,	//材料、等级足
            ShortMeterail,//材料不够
        }

        /// <summary>
        /// Chosen by CanCompoundFoods when the entry is built, then changed only by the list moves
        /// in CaculateFoodMaterialUpdate and CheckCanCompoundList.
        /// </summary>
        public State CookState;
        /// <summary>
        /// Its Count doubles as scratch space for the computed batch count and is reset to
        /// KitchenFoodAmount in several places.
        /// </summary>
        public Item Item;

        /// <summary>
        /// Sorts by quality, then by Exp, both ascending. Equal quality with equal Exp returns 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            // The cast has no type check, so List.Sort must only compare CookItems. Example: with
            // equal quality, Exp 40 against 25 gives 1, which places the 25 entry first.
            CookItem other = (CookItem)obj;
            if (Item.GoodsQuality > other.Item.GoodsQuality)
            {
                result = 1;
            }
            else if (Item.GoodsQuality < other.Item.GoodsQuality)
            {
                result = -1;
            }
            else
            {
                if (Item.Exp > other.Item.Exp)
                {
                    result = 1;
                }
                else if (Item.Exp < other.Item.Exp)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
            }

            return result;
        }
    }

    UI_Goods_Element mTargetFood;
    UI_Goods_Element mFoodTemp;
    
    /// <summary>
    /// Caches the view and the first page's parent position before base.Awake; mFirstPagePos is the
    /// reset target for every later tab switch.
    /// </summary>
    protected override void Awake()
    {
        mView = gameObject.GetComponent<UI_Kitchen_View>();
        mFirstPagePos = mView.GoodsPageParent[0].transform.parent.localPosition;
        base.Awake();
    }

    public void OpenUI(Building buildingInfo, UIEventListener.VoidDelegate buildingClickDelegate, UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate freeQueueDelegate, UIEventListener.VoidDelegate freePosDelegate, UIEventListener.VoidDelegate chooseHeroDelegate, UIEventListener.VoidDelegate clickGuoDelegate, UIEventListener.VoidDelegate addSpeedDelegate, UIEventListener.VoidDelegate showGoodsGuideDelegate, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        // Order matters here. The hidden mFoodTemp template must exist before the Prepare calls
        // clone it, and those cells must exist before listeners are bound to them and before
        // HideFoodDetail touches mTargetFood. The template and cells are built on the first open
        // only; later opens reuse them and rebind the delegates.
        if (mFoodTemp == null)
        {
            mFoodTemp = GUIBridge.Instance.CreateGoodsElement(transform, 1.0f);
            mFoodTemp.gameObject.SetActive(false);
        }

        PrepareTargetFood();
        PrepareNeedGoods();
        PrepareChoosedGoods();

        //注册ui点击事件
        UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
        UIEventListener.Get(mView.FreeQueueBtn).onClick = freeQueueDelegate;
        UIEventListener.Get(mView.ChooseHeroBtn).onClick = chooseHeroDelegate;
        // Lock covers forward clicks to the caller's freePosDelegate, the same delegate each queue
        // element receives.
        if (mLockGoods != null)
        {
            for (int i = 0; i < mLockGoods.Count; i++)
            {
                UIEventListener.Get(mLockGoods[i].gameObject).onClick = freePosDelegate;
            }
        }

        UIEventListener.Get(mView.AddFoodIntoListBtn).onClick = this._OnAddFoodIntoListDelegate;
        for (int i = 0; i < mView.CancleSelectBtn.Length; i++)
        {
            UIEventListener.Get(mView.CancleSelectBtn[i]).onClick = this._OnCancleSelectRecipe;
        }
        for (int i = 0; i < mView.Tag.Length; i++)
        {
            UIEventListener.Get(mView.Tag[i].gameObject).onClick = this._OnClickTagDelegate;
        }
        for (int i = 0; i < mChoosedGoods.Count; i++)
        {
            UIEventListener.Get(mChoosedGoods[i].gameObject).onClick = this._OnCancleDelegate;
        }
        for (int i = 0; i < mNeedGoods.Count; i++)
        {
            UIEventListener.Get(mNeedGoods[i].gameObject).onClick = showGoodsGuideDelegate;
        }

        //初始化最基本信息
        MaxQueueCapacity = GameSetting.Instance.KitchenMaxCapacity;
        ChoosedDic = new Dictionary<int, int>();
        mBuildingInfo = buildingInfo;
        SetBuildingInfo();
        mView.FreeCost.text = "-" + GameSetting.Instance.ExpandCompoundQueueCost;
        // One queue element per stored compound notification, keyed 0, 1, 2 in list order, so the
        // grid's alphabetic sort keeps that order for single-digit keys.
        List<Notification> compoundBotList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.Compound);
        mView.QueuePage.gameObject.SetActive(true);
        for (int i = 0; i < compoundBotList.Count; i++)
        {
            CreatNewQueue(i, compoundBotList[i], mView.QueuePage, freePosDelegate, clickGuoDelegate, addSpeedDelegate, chooseHeroDelegate, pressGoodsDelegate);
        }

        mView.OnChoose.SetActive(false);
        HideFoodDetail();
        // The texture arrives asynchronously and the callback assigns it only when it is non-null,
        // while the sizing below runs right away.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, "npc004", delegate(Texture tex) {
            if (tex != null)
            {
                mView.NPC.mainTexture = tex;
            }
        });
        mView.NPC.MakePixelPerfect();
        mView.NPC.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        mView.NPC.width = 380;
        // Number of plan slots to unlock while no queue is selected; RefeshChooseGoods uses it
        // right after.
        unlockGoodsNum = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(mBuildingInfo, Building.AttributeType.COMPOUND_LIMIT);
        RefeshChooseGoods();

        base.OpenUI();
    }

    /// <summary>
    /// Creates a new level-info element under the container on each call and fills it from
    /// mBuildingInfo; nothing is created when the container is unset.
    /// </summary>
    void SetBuildingInfo()
    {
        if (mView.BuildingLvInfoContainer != null)
        {
            mView.buildingLvInfoElement = GUIBridge.Instance.CreateBuildingLvInfoElement(mView.BuildingLvInfoContainer.transform);
            if (mView.buildingLvInfoElement != null)
            {
                mView.buildingLvInfoElement.SetValue(mBuildingInfo); 
            }
        }
       
    }

    /// <summary>
    /// Rebuilds the material cache from the player's goods, keeping only entries whose IType is
    /// 失落材料. Each entry comes from GoodsFetcher.GetGoodsCopy by Idx and takes its Count from the
    /// held goods. Later plan edits change these cache entries. It must run before the availability
    /// checks, which otherwise find no materials.
    /// </summary>
    public void PrepareMaterialList()
    {
        if (mAllMaterialsList == null)
        {
            mAllMaterialsList = new List<Item>();
        }
        else
        {
            mAllMaterialsList.Clear();
        }
        for (int i = 0; i < PlayerPrefsBridge.Instance.GoodsCount; i++)
        {
            Item orgItem = (Item)PlayerPrefsBridge.Instance.GetGoodsByPos(i);
            if (orgItem.IType == Item.Type.失落材料)
            {
                Item copyItem = (Item)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(orgItem.Idx);
                copyItem.Count = orgItem.Count;
                mAllMaterialsList.Add(copyItem);
            }

        }
    }

    /// <summary>
    /// Linear search by Idx that returns the first match. It returns null when the cache is unbuilt
    /// or holds no such Idx, and that null is what marks a material as missing.
    /// </summary>
    Item GetGoodsInMaterialList(int idx)
    {
        if (mAllMaterialsList != null)
        {
            for (int i = 0; i < mAllMaterialsList.Count; i++)
            {
                if (mAllMaterialsList[i].Idx == idx)
                {
                    return mAllMaterialsList[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Unbinds the quit, free-queue, hero, tab and slot listeners. It then reverts the whole plan,
    /// crediting materials and gold back, before the 0.4 second close.
    /// </summary>
    public void ClosedUI()
    {
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.FreeQueueBtn).onClick = null;
        UIEventListener.Get(mView.ChooseHeroBtn).onClick = null;
        
        for (int i = 0; i < mView.Tag.Length; i++)
        {
            UIEventListener.Get(mView.Tag[i].gameObject).onClick = null;
        }
        for (int i = 0; i < mChoosedGoods.Count; i++)
        {
            UIEventListener.Get(mChoosedGoods[i].gameObject).onClick = null;
        }

        OnClearChoosedDic(true);

        base.ClosedUI(0.4f);
    }

    protected override void Update()
    {
        // Throttle: the counter grows by frame time, and once it passes 0.2 OnPageChange runs and
        // the counter resets. At 60 fps that is about every 13 frames.
        if (mRefreshPageDotTime > 0.2F)
        {
            OnPageChange();
            mRefreshPageDotTime = 0f;
        }
        else
        {
            mRefreshPageDotTime += Time.deltaTime;
        }

        // Render queues are read from the pan's draw call, which may not exist yet on the first
        // frames after the pan is reactivated, so the flag stays set until it does.
        if (isShowGuo)
        {
            UIWidget panWidget = mView.KitchenPan.GetComponent<UIWidget>();
            if (panWidget != null && panWidget.drawCall != null)
            {
                if (mPanShowEffect != null)
                {
                    SetEffectQueue(mPanShowEffect, panWidget);
                }
                isShowGuo = false;
            }
        }

        base.Update();
    }

    public void CreatNewQueue(int nameKey, Notification compoundBot, UIGrid parentGrid, UIEventListener.VoidDelegate freePosDelegate, UIEventListener.VoidDelegate clickGuoDelegate, UIEventListener.VoidDelegate addSpeedDelegate, UIEventListener.VoidDelegate chooseHeroDelegate, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        // The template is initialised and then cloned, so every new queue starts from the
        // initialised template.
        mView.QueueTemple.Init();
        UI_OnHook_CompoundElement queue = Object.Instantiate(mView.QueueTemple) as UI_OnHook_CompoundElement;
        if (queue != null)
        {
            // The name is the key, so Alphabetic sorting orders queues by index.
            queue.name = nameKey.ToString();
            SetParent(queue.gameObject, parentGrid);
            queue.SetValue((KitchenBotting)compoundBot, pressGoodsDelegate, nameKey);
            UIEventListener.Get(queue.Waiting).onClick = clickGuoDelegate;
            UIEventListener.Get(queue.CanGet).onClick = clickGuoDelegate;
            UIEventListener.Get(queue.AddSpeed).onClick = addSpeedDelegate;
            UIEventListener.Get(queue.CopoundHero.gameObject).onClick = chooseHeroDelegate;

            // The free-queue button is moved into the same grid so it is laid out together with
            // the queues when the grid repositions.
            mView.FreeQueueBtn.transform.SetParent(parentGrid.transform);
            parentGrid.sorting = UIGrid.Sorting.Alphabetic;
            parentGrid.enabled = true;
            parentGrid.repositionNow = true;
            // Shown only while another queue can still be added. With a capacity of 4, keys 0 to 2
            // leave it visible and key 3 hides it; the last call decides.
            mView.FreeQueueBtn.SetActive(nameKey + 1 < MaxQueueCapacity);
        }
    }

    public void _OnClickTagDelegate(GameObject btn)
    {
        // Tab object names are their integer indices into Tag and GoodsPageParent.
        int index = int.Parse(btn.name);

        mCurrentKey = index;
        HideFoodDetail();
        HideChoosedGoodsElement();

        // An empty page parent means this tab has never been drawn, so its pages and cells are
        // built. Later visits refill the existing cells in place.
        if (mView.GoodsPageParent[index].transform.childCount <= 0)
        {
            InitCompoundQuality(index);
        }
        else
        {
            UpdateCompoundFoodList(mCookList, index);
        }

        for (int i = 0; i < mView.Tag.Length; i++)
        {
            if (i == index)
            {
                mView.Tag[i].ActiveChooseState();
                mView.GoodsPageParent[i].gameObject.SetActive(true);
            }
            else
            {
                mView.Tag[i].ActiveNotChooseState();
                mView.GoodsPageParent[i].gameObject.SetActive(false);
            }
        }
        // The spring panel is looked up once and then retargeted to the first page, so every tab
        // switch starts at page 0.
        if (mPageParentSpringPanel == null)
        {
            mPageParentSpringPanel = mView.GoodsPageParent[0].GetComponentInParent<SpringPanel>();
        }
        if (mPageParentSpringPanel != null)
        {
            mPageParentSpringPanel.target = mFirstPagePos;
            mPageParentSpringPanel.enabled = true;
        }
    }
    /// <summary>
    /// Only tab 0 refills the recipe lists from the data tables; other tabs draw from the lists as
    /// they currently stand.
    /// </summary>
    void InitCompoundQuality(int key)
    {
        if (key == 0)
        {
            UpdateCurrentFoodList();
        }
        ShowCompoundFoodList(mCookList, key);
    }

    /// <summary>
    /// Clears all four recipe lists and rebuilds them from Food goods of Quality1 through Quality4,
    /// in that order. Each quality passes through FindCompoundFoods against the current material
    /// cache.
    /// </summary>
    public void UpdateCurrentFoodList()
    {
        Goods.GoodsType currentGoodsType = Goods.GoodsType.Food;
        mCookList.Clear();
        mCanCompoundFoodList.Clear();
        mDontCompoundFoodList.Clear();
        mUnlockFoodList.Clear();
        List<Item> mFoodList = Goods.GoodsFetcher.GetAllItemByQuality(currentGoodsType, DescObject.Quality.Quality1);
        FindCompoundFoods(mFoodList);
        mFoodList.Clear();
        mFoodList = Goods.GoodsFetcher.GetAllItemByQuality(currentGoodsType, DescObject.Quality.Quality2);
        FindCompoundFoods(mFoodList);
        mFoodList.Clear();
        mFoodList = Goods.GoodsFetcher.GetAllItemByQuality(currentGoodsType, DescObject.Quality.Quality3);
        FindCompoundFoods(mFoodList);
        mFoodList.Clear();
        mFoodList = Goods.GoodsFetcher.GetAllItemByQuality(currentGoodsType, DescObject.Quality.Quality4);
        FindCompoundFoods(mFoodList);
        mFoodList.Clear();
    }

    /// <summary>
    /// Keeps only items flagged IsCompound with IType 食物, classifies each with CanCompoundFoods,
    /// then files it under mCookList plus one state list.
    /// </summary>
    void FindCompoundFoods(List<Item> foodList)
    {
        Item food = null;
        List<CookItem> mCompoundFoodList = new List<CookItem>();
        CookItem cookInfo = null;
        for (int i = 0; i < foodList.Count; i++)
        {
            food = foodList[i];
            if (food.IsCompound && food.IType == Item.Type.食物)
            {
                cookInfo = new CookItem();
                cookInfo.CookState = CanCompoundFoods(food);
                cookInfo.Item = food;
                mCompoundFoodList.Add(cookInfo);
            }
        }
        CookItem cookItem = null;
        for (int i = 0; i < mCompoundFoodList.Count; i++)
        {
            cookItem = mCompoundFoodList[i];
            // CanCompoundFoods left the affordable batch count in Count. This line overwrites it
            // with GameSetting.KitchenFoodAmount, so the computed batch count is not kept.
            cookItem.Item.Count = GameSetting.Instance.KitchenFoodAmount;
            mCookList.Add(cookItem);
            if (cookItem.CookState == CookItem.State.CanCook)
            {
                mCanCompoundFoodList.Add(cookItem);
            }
            else if (cookItem.CookState == CookItem.State.ShortMeterail)
            {
                mDontCompoundFoodList.Add(cookItem);
            }
            else
            {
                mUnlockFoodList.Add(cookItem);
            }
        }
    }


    /// <summary>
    /// Reclassifies recipes after the plan changes. With expend true, a recipe was just queued, and
    /// each can-cook recipe is checked against the remaining stock of only the materials that
    /// recipe used. With expend false, batch counts are recomputed for can-cook recipes, and
    /// short-list recipes whose materials now all cover one batch are promoted.
    /// </summary>
    void CaculateFoodMaterialUpdate(Item item, bool expend)
    {
        CookItem cookItem = null;
        int amountTemp = 0;
        if (expend)
        {
            // Collects up to three material ids of the queued recipe; slots with id 0 or below are
            // skipped, so the table has 0 to 3 rows.
            int[] materialTypeArray = new int[3];
            int materialTypeArrayLenth = 0;
            if (item.CompoundMaterial1[0] > 0)
            {
                materialTypeArray[materialTypeArrayLenth++] = item.CompoundMaterial1[0];
            }
            if (item.CompoundMaterial2[0] > 0)
            {
                materialTypeArray[materialTypeArrayLenth++] = item.CompoundMaterial2[0];
            }
            if (item.CompoundMaterial3[0] > 0)
            {
                materialTypeArray[materialTypeArrayLenth++] = item.CompoundMaterial3[0];
            }

            // Each row is [material id, remaining cached count]; a material missing from the cache
            // keeps count 0.
            int[,] materialNumArray = new int[materialTypeArrayLenth, 2];
            for (int i = 0; i < materialTypeArrayLenth; i++)
            {
                materialNumArray[i, 0] = materialTypeArray[i]; 
            }

            Goods materialTemp = null;
            for (int i = 0; i < materialNumArray.GetLength(0); i++)
            {
                if (materialNumArray[i, 0] <= 0)
                {
                    continue;
                }
                //查询数量
                materialTemp = GetGoodsInMaterialList(materialNumArray[i, 0]);
                if (materialTemp != null)
                {
                    materialNumArray[i, 1] = materialTemp.Count;
                }
            }
            // j advances only when the recipe stays cookable, because CheckCanCompoundList removes
            // a failing recipe and shifts the next entry into slot j. Example: queuing left 2 of
            // material 7, so a recipe needing 3 of it moves to the short list with Count 0.
            int j = 0;
            while (j < mCanCompoundFoodList.Count)
            {
                cookItem = mCanCompoundFoodList[j];
                // The chain stops at the first material slot that fails. A slot that passes still
                // caps Count before the next slot is checked.
                if (CheckCanCompoundList(cookItem, cookItem.Item.CompoundMaterial1, materialNumArray))
                {
                }
                else if (CheckCanCompoundList(cookItem, cookItem.Item.CompoundMaterial2, materialNumArray))
                {
                }
                else if (CheckCanCompoundList(cookItem, cookItem.Item.CompoundMaterial3, materialNumArray))
                {
                }
                else
                {
                    j++;
                }
            }
        }
        else
        {
            bool enoughMaterial = false;
            Goods materialTemp = null;
            // The batch count for each can-cook recipe is the smallest stock / need over its
            // materials. Example: stocks 10 and 4 against needs 3 and 2 give min(3, 2) = 2.
            for (int i = 0; i < mCanCompoundFoodList.Count; i++)
            {
                item = mCanCompoundFoodList[i].Item;
                if (item.CompoundMaterial1[0] > 0 )
                {
                    materialTemp = this.GetGoodsInMaterialList(item.CompoundMaterial1[0]);
                    item.Count = materialTemp.Count/item.CompoundMaterial1[1];
                }
                if (item.CompoundMaterial2[0] > 0)
                {
                    materialTemp = GetGoodsInMaterialList(item.CompoundMaterial2[0]);
                    amountTemp = materialTemp.Count / item.CompoundMaterial2[1];
                    if (item.Count > amountTemp)
                    {
                        item.Count = amountTemp;
                    }
                }
                if (item.CompoundMaterial3[0] > 0)
                {
                    materialTemp = GetGoodsInMaterialList(item.CompoundMaterial3[0]);
                    amountTemp = materialTemp.Count / item.CompoundMaterial3[1];
                    if (item.Count > amountTemp)
                    {
                        item.Count = amountTemp;
                    }
                }
            }
            // Promotion removes the entry at j, so j advances only when the recipe stays short.
            int j = 0;
            while (j < mDontCompoundFoodList.Count)
            {
                amountTemp = 0;
                // This flag is true when every listed material covers at least
                // one batch. It becomes false as soon as one material falls short.
                enoughMaterial = true;
                cookItem = mDontCompoundFoodList[j];
                item = cookItem.Item;
                if (item.CompoundMaterial1[0] > 0)
                {
                    materialTemp = GetGoodsInMaterialList(item.CompoundMaterial1[0]);
                    if (materialTemp == null || materialTemp.Count < item.CompoundMaterial1[1])
                    {
                        item.Count = 0;
                        enoughMaterial = false;
                    }
                    else
                    {
                        item.Count = materialTemp.Count / item.CompoundMaterial1[1];
                    }
                }
                if (item.CompoundMaterial2[0] > 0)
                {
                    materialTemp = GetGoodsInMaterialList(item.CompoundMaterial2[0]);
                    if (materialTemp == null || materialTemp.Count < item.CompoundMaterial2[1])
                    {
                        item.Count = 0;
                        enoughMaterial = false;
                    }
                    else
                    {
                        amountTemp = materialTemp.Count / item.CompoundMaterial2[1];
                        if (item.Count > amountTemp)
                        {
                            item.Count = amountTemp;
                        }
                    }
                }
                if (item.CompoundMaterial3[0] > 0)
                {
                    materialTemp = GetGoodsInMaterialList(item.CompoundMaterial3[0]);
                    if (materialTemp == null || materialTemp.Count < item.CompoundMaterial3[1])
                    {
                        item.Count = 0;
                        enoughMaterial = false;
                    }
                    else
                    {
                        amountTemp = materialTemp.Count / item.CompoundMaterial3[1];
                        if (item.Count > amountTemp)
                        {
                            item.Count = amountTemp;
                        }
                    }
                }
                if (enoughMaterial)
                {
                    cookItem.CookState = CookItem.State.CanCook;
                    mCanCompoundFoodList.Add(cookItem);
                    mDontCompoundFoodList.Remove(cookItem);
                }
                else
                {
                    j++;
                }

            }
        }
       
    }

    /// <summary>
    /// material is one recipe slot as [id, amount per batch]. If its id appears in the table and
    /// the amount exceeds that row's stock, the recipe moves to the short list with Count 0 and
    /// true is returned. A matching row with enough stock only lowers Count to stock / amount; for
    /// example, 7 left at 3 per batch caps Count at 2. Rows with other ids are ignored.
    /// </summary>
    bool CheckCanCompoundList(CookItem cookItem, int[] material, int[,] changeMaterialList)
    {
        bool result = false;
        int amountTemp = 0;
        for (int i = 0; i < changeMaterialList.GetLength(0); i++)
        {
            if (changeMaterialList[i, 0] == material[0] && material[1] > changeMaterialList[i, 1])
            {
                result = true;
                break;
            }
            else if (changeMaterialList[i, 0] == material[0])
            {
                amountTemp = changeMaterialList[i, 1] / material[1];
                if (cookItem.Item.Count > amountTemp)
                {
                    cookItem.Item.Count = amountTemp;
                }
            }
            
        }
        if (result)
        {
            mDontCompoundFoodList.Add(cookItem);
            mCanCompoundFoodList.Remove(cookItem);
            cookItem.CookState = CookItem.State.ShortMeterail;
            cookItem.Item.Count = 0;
        }
        return result;
    }

    /// <summary>
    /// Builds the tab's pages from scratch: can-cook recipes first, then short ones, then locked
    /// ones, each group sorted by quality and then Exp. Cells are cloned from mFoodTemp, ten to a
    /// page, on pages named page_0, page_1 and so on. Key 0 takes every quality, and key k takes
    /// only GoodsQuality k - 1.
    /// </summary>
    void ShowCompoundFoodList(List<CookItem> compoundList, int key)
    {
        GameObject food = null;
        UIGrid foodPage = null;
        int compoudNum = 0;
        int pageSize = 10;
        Color normalColor = Color.white;
        UI_Goods_Element mGoodsElement = null;


        CookItem cookItem = null;



        // Every cell gets a UIDragScrollView bound to this scroll view, so dragging on a cell
        // still scrolls the pages.
        UIScrollView sv = mView.GoodsPageParent[0].transform.parent.parent.GetComponent<UIScrollView>();


        mCanCompoundFoodList.Sort();

        for (int i = 0; i < mCanCompoundFoodList.Count; i++)
        {
            cookItem = mCanCompoundFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (mUnlockFoodList.Contains(cookItem))
            {
                continue;
            }
            // A new page is cloned whenever the running count reaches a multiple of 10, counting
            // across all three groups. Example: 12 can-cook and 11 short recipes give full page_0
            // and page_1, plus page_2 with 3 cells.
            if (compoudNum % pageSize == 0)
            {
                foodPage = (UIGrid)Object.Instantiate(mView.GoodsPage);
                SetParent(foodPage.gameObject, mView.GoodsPageParent[key]);
                foodPage.name = "page_" + compoudNum / pageSize;
            }
            compoudNum++;


            food = (GameObject)Instantiate(mFoodTemp.gameObject);
            SetParent(food, foodPage);			
            // Cell names carry the recipe Idx.
            food.name = cookItem.Item.Idx + string.Empty;
            UIEventListener.Get(food).onClick = this._OnChooseFoodDelegate;

            mGoodsElement = food.GetComponent<UI_Goods_Element>();
            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = cookItem.CookState == CookItem.State.CanCook;
            }
            Item copyitem = (Item)mGoodsElement.GoodsInfo;
            // The look comes from a fresh CanCompoundFoods on the cell's GoodsInfo, while the
            // UIButtonColor follows the stored CookState.
            CookItem.State stateTemp = CanCompoundFoods(copyitem);
            SetRecipeState(mGoodsElement, stateTemp);

            //拖动食物条是被拖动的食物也要可以拖动
            UIDragScrollView drag = food.AddComponent<UIDragScrollView>();
            drag.scrollView = sv;
        }
        mDontCompoundFoodList.Sort();
        for (int i = 0; i < mDontCompoundFoodList.Count; i++)
        {
            cookItem = mDontCompoundFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (mUnlockFoodList.Contains(cookItem))
            {
                continue;
            }
            if (compoudNum % pageSize == 0)
            {
                foodPage = (UIGrid)Object.Instantiate(mView.GoodsPage);
                SetParent(foodPage.gameObject, mView.GoodsPageParent[key]);
                foodPage.name = "page_" + compoudNum / pageSize;
            }
            compoudNum++;


            food = (GameObject)Object.Instantiate(mFoodTemp.gameObject);
            SetParent(food, foodPage);
            food.name = mDontCompoundFoodList[i].Item.Idx + string.Empty;
            UIEventListener.Get(food).onClick = this._OnChooseFoodDelegate;
            mGoodsElement = food.GetComponent<UI_Goods_Element>();

            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = cookItem.CookState == CookItem.State.CanCook;
            }
            Item copyitem = (Item)mGoodsElement.GoodsInfo;
            CookItem.State stateTemp = CanCompoundFoods(copyitem);
            SetRecipeState(mGoodsElement, stateTemp);

            //拖动食物条是被拖动的食物也要可以拖动
            UIDragScrollView drag = food.AddComponent<UIDragScrollView>();
            drag.scrollView = sv;
        }


        mUnlockFoodList.Sort();

        // Locked entries always get the Locked look with the button colour off, whatever the
        // stock.
        for (int i = 0; i < mUnlockFoodList.Count; i++)
        {
            cookItem = mUnlockFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (compoudNum % pageSize == 0)
            {
                foodPage = (UIGrid)Object.Instantiate(mView.GoodsPage);
                SetParent(foodPage.gameObject, mView.GoodsPageParent[key]);
                foodPage.name = "page_" + compoudNum / pageSize;
            }
            compoudNum++;


            food = (GameObject)Object.Instantiate(mFoodTemp.gameObject);
            SetParent(food, foodPage);
            food.name = mUnlockFoodList[i].Item.Idx + string.Empty;
            UIEventListener.Get(food).onClick = this._OnChooseFoodDelegate;
            mGoodsElement = food.GetComponent<UI_Goods_Element>();

            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = false;
            }

            SetRecipeState(mGoodsElement, CookItem.State.Locked);

            //拖动食物条是被拖动的食物也要可以拖动
            UIDragScrollView drag = food.AddComponent<UIDragScrollView>();
            drag.scrollView = sv;
        }
    }

    /// <summary>
    /// Switches a cell between three looks. CanCook hides the Disable overlay and the lock marker
    /// and shows a white icon; Locked shows both with a black icon; ShortMeterail shows only the
    /// overlay with a white icon. The marker's sprite and size are reset on every call.
    /// </summary>
    void SetRecipeState(UI_Goods_Element element, CookItem.State state)
    {
        Color stateOk = Color.white;
        Color stateLittle = Color.white;
        Color stateLocked = Color.black;
        element.Unknown.spriteName = "suo3";
        element.Unknown.width = 30;
        element.Unknown.height = 35;
        if (state == CookItem.State.CanCook)
        {
            if (element.Disable != null) 
            {
                element.Disable.SetActive(false);
            }
            if (element.Unknown != null)
            {
                element.Unknown.gameObject.SetActive(false);
            }
            element.Icon.color = stateOk;
        }
        else if (state == CookItem.State.Locked)
        {
            if (element.Disable != null)
            {
                element.Disable.SetActive(true);
            }
            if (element.Unknown != null)
            {
                element.Unknown.gameObject.SetActive(true);
            }
            element.Icon.color = stateLocked;
        }
        else if (state == CookItem.State.ShortMeterail)
        {
            if (element.Disable != null)
            {
                element.Disable.SetActive(true);
            }
            if (element.Unknown != null)
            {
                element.Unknown.gameObject.SetActive(false);
            }
            element.Icon.color = stateLittle;
        }
    }

    /// <summary>
    /// CanCook and ShortMeterail give a material cell the same look. Only Locked hides its name,
    /// count, icon and add button and shows the unknown marker. materialIndex must be 0 to 2.
    /// </summary>
    void SetRecipeMaterialState(int materialIndex, CookItem.State state)
    {
        UI_Goods_Element element = mNeedGoods[materialIndex];
        GameObject addObj = mNeedGoods[materialIndex].AddBtn.gameObject;
        if (state == CookItem.State.CanCook)
        {
            element.CountLabel.gameObject.SetActive(true);
            element.Name.gameObject.SetActive(true);
            element.Unknown.gameObject.SetActive(false);
            element.Icon.gameObject.SetActive(true);
            addObj.SetActive(true);
        }
        else if (state == CookItem.State.Locked)
        {
            element.CountLabel.gameObject.SetActive(false);
            element.Name.gameObject.SetActive(false);
            element.Icon.gameObject.SetActive(false);
            element.Unknown.gameObject.SetActive(true);
            addObj.SetActive(false);
        }
        else if (state == CookItem.State.ShortMeterail)
        {
            element.CountLabel.gameObject.SetActive(true);
            element.Name.gameObject.SetActive(true);
            element.Unknown.gameObject.SetActive(false);
            element.Icon.gameObject.SetActive(true);
            addObj.SetActive(true);
        }
    }

    /// <summary>
    /// Refills cells that ShowCompoundFoodList built earlier instead of creating new ones. It walks
    /// the same grouping and quality filter and finds page_n and child n % 10 by position, so the
    /// tab needs at least as many cells as the current lists yield. A cell's recipe can change
    /// here, so its name is rewritten with the new Idx.
    /// </summary>
    void UpdateCompoundFoodList(List<CookItem> compoundList, int key)
    {
        GameObject food = null;
        GameObject pageTemp = null;
        int compoudNum = 0;
        int pageSize = 10;
        Color normalColor = Color.white;
        UI_Goods_Element mGoodsElement = null;
        mCanCompoundFoodList.Sort();
        CookItem cookItem = null;
        for (int i = 0; i < mCanCompoundFoodList.Count; i++)
        {
            cookItem = mCanCompoundFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (compoudNum % pageSize == 0)
            {
                pageTemp = mView.GoodsPageParent[key].transform.Find("page_" + compoudNum / pageSize).gameObject;
            }
            food = pageTemp.transform.GetChild(compoudNum % pageSize).gameObject;
            compoudNum++;
            food.name = cookItem.Item.Idx + string.Empty;

            mGoodsElement = food.GetComponent<UI_Goods_Element>();
            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = cookItem.CookState == CookItem.State.CanCook;
            }
            CookItem.State stateTemp = CanCompoundFoods(mCanCompoundFoodList[i].Item);
            SetRecipeState(mGoodsElement, stateTemp);
        }
        mDontCompoundFoodList.Sort();
        for (int i = 0; i < mDontCompoundFoodList.Count; i++)
        {
            cookItem = mDontCompoundFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (compoudNum % pageSize == 0)
            {
                pageTemp = mView.GoodsPageParent[key].transform.Find("page_" + compoudNum / pageSize).gameObject;
            }
            food = pageTemp.transform.GetChild(compoudNum % pageSize).gameObject;
            compoudNum++;
            food.name = cookItem.Item.Idx + string.Empty;

            mGoodsElement = food.GetComponent<UI_Goods_Element>();
            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = cookItem.CookState == CookItem.State.CanCook;
            }
            CookItem.State state = CanCompoundFoods(mDontCompoundFoodList[i].Item);
            SetRecipeState(mGoodsElement, state);
        }

        mUnlockFoodList.Sort();
        for (int i = 0; i < mUnlockFoodList.Count; i++)
        {
            cookItem = mUnlockFoodList[i];
            if (key != 0)
            {
                if ((int)cookItem.Item.GoodsQuality != key - 1)
                {
                    continue;
                }
            }
            if (compoudNum % pageSize == 0)
            {
                pageTemp = mView.GoodsPageParent[key].transform.Find("page_" + compoudNum / pageSize).gameObject;
            }
            food = pageTemp.transform.GetChild(compoudNum % pageSize).gameObject;
            compoudNum++;
            food.name = cookItem.Item.Idx + string.Empty;

            mGoodsElement = food.GetComponent<UI_Goods_Element>();
            mGoodsElement.SetValue(cookItem.Item, false);
            mGoodsElement.CountLabel.gameObject.SetActive(false);
            UIButtonColor btnColor = mGoodsElement.GetComponent<UIButtonColor>();
            if (btnColor != null)
            {
                btnColor.enabled = cookItem.CookState == CookItem.State.CanCook;
            }
            CookItem.State state = CanCompoundFoods(mUnlockFoodList[i].Item);
            SetRecipeState(mGoodsElement, state);
        }
    }

    /// <summary>
    /// Returns Locked when CompoundCookLevel is above the building level. Otherwise it checks
    /// material slots in order, returning ShortMeterail with Count 0 at the first slot below one
    /// batch, and CanCook once a later slot id is 0 or below. As a side effect, Count becomes the
    /// affordable batch count; for example, needs 3 and 2 against stocks 10 and 4 give 2.
    /// </summary>
    CookItem.State CanCompoundFoods(Item item)
    {
        if (item.CompoundCookLevel > mBuildingInfo.Level)
        {
            return CookItem.State.Locked; // 烹饪等级限制
        }
        else
        {
            // Count starts at int.MaxValue so that the first minimum takes slot 1's quotient.
            item.Count = int.MaxValue;//边界值测试

            int crossValue = (int)0;

            Item foodMaterial1 = GetGoodsInMaterialList(item.CompoundMaterial1[0]);
            if (foodMaterial1 == null || foodMaterial1.Count < item.CompoundMaterial1[1])
            {
                item.Count = 0;
                return CookItem.State.ShortMeterail;    // 材料不足
            }
            else if (foodMaterial1 != null)
            {
                crossValue = foodMaterial1.Count / item.CompoundMaterial1[1];
                if (item.Count > crossValue )
                {
                    item.Count = crossValue;
                }
            }
            if (item.CompoundMaterial2[0] <= 0)
            {
                return CookItem.State.CanCook;
            }
            Item foodMaterial2 = GetGoodsInMaterialList(item.CompoundMaterial2[0]);
            if (foodMaterial2 == null || foodMaterial2.Count < item.CompoundMaterial2[1])
            {
                item.Count = 0;
                return CookItem.State.ShortMeterail;    // 材料不足
            }
            else if (foodMaterial2 != null)
            {
                crossValue = foodMaterial2.Count / item.CompoundMaterial2[1];
                if (item.Count > crossValue)
                {
                    item.Count = crossValue;
                }
            }
            if (item.CompoundMaterial3[0] <= 0)
            {
                return CookItem.State.CanCook;
            }
            Item foodMaterial3 = GetGoodsInMaterialList(item.CompoundMaterial3[0]);
            if (foodMaterial3 == null || foodMaterial3.Count < item.CompoundMaterial3[1])
            {
                item.Count = 0;
                return CookItem.State.ShortMeterail;    // 材料不足
            }
            else if (foodMaterial3 != null)
            {
                crossValue = foodMaterial3.Count / item.CompoundMaterial3[1];
                if (item.Count > crossValue)
                {
                    item.Count = crossValue;
                }
            }
            return CookItem.State.CanCook;
        }
    }

    void _OnChooseFoodDelegate(GameObject btn)
    {
        // Logs the first choice once per player. The stored value is the player Idx, so a
        // different player on the same device logs again.
        if (PlayerPrefsData.TryAndGetIntValue("ChooseFirstFood") != PlayerPrefsBridge.Instance.PlayerIdx)
        {
            PlayerPrefsData.TryAndSetIntValue("ChooseFirstFood", PlayerPrefsBridge.Instance.PlayerIdx);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ChooseFirstFood", string.Empty));
        }
        // The add button is detached from any earlier cell and parked under this view before any
        // early return.
        mView.AddFoodIntoListBtn.SetActive(false);
        mView.AddFoodIntoListBtn.transform.parent = transform;

        if (ChoosedDic.Count >= CurQueue.CurCapacity)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620028));
            return;
        }

        UI_Goods_Element goodsElement = btn.GetComponent<UI_Goods_Element>();
        // justShow true fills the detail panel without debiting stock; flag reports whether every
        // material covers one batch.
        bool flag = ShowFoodDetail((Item)goodsElement.GoodsInfo, true);
        if (goodsElement != null)
        {
            // A locked recipe is highlighted and a tip is shown, but the add button stays hidden.
            for (int i = 0; i < mUnlockFoodList.Count; i++)
            {
                if (goodsElement.GoodsInfo.Idx == mUnlockFoodList[i].Item.Idx)
                {
                    if (mChooseGoodsElement != null)
                    {
                        mChooseGoodsElement.Choosed.gameObject.SetActive(false);
                    }
                    mChooseGoodsElement = goodsElement;
                    mChooseGoodsElement.Choosed.gameObject.SetActive(true);
                    GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620029));
                    return;
                }
            }

            if (mChooseGoodsElement != null)
            {
                mChooseGoodsElement.Choosed.gameObject.SetActive(false);
            }
            goodsElement.Choosed.gameObject.SetActive(true);
            mChooseGoodsElement = goodsElement;
            // With room in the plan, enough material attaches the add button at the cell's centre;
            // otherwise a tip is shown.
            if (ChoosedDic.Count < CurQueue.CurCapacity)
            {
                if (flag)
                {
                    mView.AddFoodIntoListBtn.transform.parent = goodsElement.transform;
                    mView.AddFoodIntoListBtn.transform.localScale = Vector3.one;
                    mView.AddFoodIntoListBtn.transform.localPosition = Vector3.zero;
                    mView.AddFoodIntoListBtn.SetActive(true);
                }
                else
                {
                    GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620030));
                }
            }
            else if (ChoosedDic.Count >= CurQueue.CurCapacity)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620031));
            }
        }
    }

    void _OnAddFoodIntoListDelegate(GameObject btn)
    {
        if (PlayerPrefsData.TryAndGetIntValue("AddFirstFood") != PlayerPrefsBridge.Instance.PlayerIdx)
        {
            PlayerPrefsData.TryAndSetIntValue("AddFirstFood", PlayerPrefsBridge.Instance.PlayerIdx);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("AddFirstFood", string.Empty));
        }
        // The add button is parented to the chosen cell, so the cell is found by walking up from
        // the button.
        UI_Goods_Element goodsElement = NGUITools.FindInParents<UI_Goods_Element>(btn);

        if (ChoosedDic.Count >= CurQueue.CurCapacity)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620031));
            return;
        }

        // justShow false debits the cache and adds the gold cost; when flag is false nothing has
        // been debited.
        bool flag = ShowFoodDetail((Item)goodsElement.GoodsInfo, false);
        if (!flag)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620030));
            return;
        }
        int idx = goodsElement.GoodsInfo.Idx;
        int chooseTag = 0;
        // Takes the lowest free slot index; with slots 0 and 2 taken, the recipe lands in slot 1.
        for (int i = 0; i < CurQueue.CurCapacity; i++)
        {
            if (!ChoosedDic.ContainsKey(i))
            {
                ChoosedDic.Add(i, idx);
                chooseTag = i;
                break;
            }
        }
        // The slot cell fills only after the animation, but ChoosedDic already holds the entry, so
        // a second add during the animation picks another slot.
        StartCoroutine(_FoodIntoListAnim(goodsElement.GoodsInfo, goodsElement, mChoosedGoods[chooseTag]));
    }

    IEnumerator _FoodIntoListAnim(Goods good, UI_Goods_Element resElement, UI_Goods_Element newItem)
    {
        List<Transform> flyEffect = new List<Transform>();
        // One trail per visible material cell, starting from that cell.
        for (int i = 0; i < mNeedGoods.Count; i++)
        {
            if (mNeedGoods[i].gameObject.activeSelf)
            {
                flyEffect.Add(mNeedGoods[i].transform);
            }
        }
        GameObject effect = null;
        for (int i = 0; i < flyEffect.Count; i++)
        {
            effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail_y_s");
            if (effect != null)
            {
                effect.SetActive(false);
                effect.transform.parent = flyEffect[i];
                effect.transform.localScale = Vector3.one;
                effect.transform.localPosition = Vector3.zero;
                effect.SetActive(true);
                Hashtable arg = new Hashtable();
                arg.Add("position", newItem.transform.position);
                arg.Add("time", 0.2f);
                // Trails leave 0.1 seconds apart and each travels for 0.2 seconds, so with three
                // materials the last one lands at 0.4 seconds. Each effect is destroyed after 0.5
                // seconds.
                arg.Add("delay", i * 0.1f);
                arg.Add("easetype", iTween.EaseType.easeOutCirc);
                iTween.MoveTo(effect, arg);
                Destroy(effect, 0.5f);
            }
        }
        // Waits count * 0.1 + 0.2 seconds before writing the slot, which is 0.5 seconds for three
        // materials.
        yield return new WaitForSeconds(flyEffect.Count * 0.1f + 0.2f);
        good.Count = GameSetting.Instance.KitchenFoodAmount;
        newItem.SetValue(good, false);
        UpdateTotleTime();
        // Reclassification runs first, then the lists are rebuilt from the updated cache and the
        // current tab's cells are refilled.
        CaculateFoodMaterialUpdate((Item)good, true);
        UpdateCurrentFoodList();
        UpdateCompoundFoodList(mCookList, mCurrentKey);
        // If the stock left cannot cover another batch, the add button is hidden and the target
        // cell shows the short look.
        if (CanCompoundFoods((Item)good) == CookItem.State.ShortMeterail)
        {
            mView.AddFoodIntoListBtn.SetActive(false);
            mView.AddFoodIntoListBtn.transform.parent = transform;
            SetRecipeState(mTargetFood, CookItem.State.ShortMeterail);
        }
    }

    /// <summary>
    /// The detail panel is cleared only when an add button or a highlight was actually dismissed.
    /// </summary>
    void _OnCancleSelectRecipe(GameObject btn)
    {
        bool flag = false;
        if (mView.AddFoodIntoListBtn.activeSelf)
        {
            mView.AddFoodIntoListBtn.SetActive(false);
            mView.AddFoodIntoListBtn.transform.parent = transform;
            flag = true;
        }
        if (mChooseGoodsElement != null)
        {
            mChooseGoodsElement.Choosed.gameObject.SetActive(false);
            mChooseGoodsElement = null;
            flag = true;
        }
        if (flag)
        {
            HideFoodDetail();
        }
    }

    void _OnCancleDelegate(GameObject btn)
    {
        UI_Goods_Element goodsElement = btn.GetComponent<UI_Goods_Element>();
        if (goodsElement != null && goodsElement.GoodsInfo != null)
        {
            // Slot cell names are their ChoosedDic keys.
            int index = int.Parse(btn.name);
            ChoosedDic.Remove(index);
            UpdateTotleTime();
            Item goods = (Item)goodsElement.GoodsInfo;
            // RevertItem credits the materials and gold back before reclassification reads the
            // cache.
            RevertItem(goods);
            CaculateFoodMaterialUpdate(goods, false);
            // Counts are reset to the per-cook amount before the lists are rebuilt.
            for (int i = 0; i < mCookList.Count; i++)
            {
                mCookList[i].Item.Count = GameSetting.Instance.KitchenFoodAmount;
            }
            UpdateCurrentFoodList();
            UpdateCompoundFoodList(mCookList, mCurrentKey);
            // If the cancelled recipe is still the highlighted one and is cookable again, the add
            // button is reattached to it.
            if (mChooseGoodsElement != null && mChooseGoodsElement.GoodsInfo == goodsElement.GoodsInfo)
            {
                if (CanCompoundFoods(goods) == CookItem.State.CanCook)
                {
                    mView.AddFoodIntoListBtn.transform.parent = mChooseGoodsElement.transform;
                    mView.AddFoodIntoListBtn.SetActive(true);
                }
            }
            // The slot is emptied last so that the earlier steps can still read its GoodsInfo.
            goodsElement.SetValue(null, false);
            goodsElement.Icon.mainTexture = null;
            goodsElement.CountLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Cancels every visible filled slot one by one through _OnCancleDelegate, so each one refunds
    /// and refreshes in turn. Hidden slots beyond capacity are left alone.
    /// </summary>
    public void CancleCookPlan()
    {
        for (int i = 0; i < mChoosedGoods.Count; i++)
        {
            if (mChoosedGoods[i].gameObject.activeInHierarchy)
            {
                if (mChoosedGoods[i].GoodsInfo != null)
                {
                    _OnCancleDelegate(mChoosedGoods[i].gameObject);
                }
            }
        }
        mView.AddFoodIntoListBtn.SetActive(false);
        mView.AddFoodIntoListBtn.transform.parent = transform;
    }

    /// <summary>
    /// Sums CompoundTime * 1000 over the queued recipes and formats the total as HHMMSS; recipes of
    /// 300 and 600 give 900000 before formatting. Keys are copied into a list so the dictionary can
    /// be walked by position.
    /// </summary>
    void UpdateTotleTime()
    {
        long totleSec = 0;
        Item item = null;
        List<int> keyList = new List<int>(ChoosedDic.Keys);
        for (int i = 0; i < ChoosedDic.Count; i++)
        {
            item = (Item)Goods.GoodsFetcher.GetGoodsCopy(ChoosedDic[keyList[i]]);
            totleSec += (item.CompoundTime * 1000L);
        }
        string timeString = string.Empty;
        timeString = GUIBridge.ConvertToTimeString(totleSec, 0, false, GUIBridge.TimeFormat.HHMMSS);
        mView.ToltleTime.text = LTLocalization.Get(920620020, timeString);
        keyList.Clear();
    }

    /// <summary>
    /// Resets the detail panel to placeholder texts and hides the three material cells and the
    /// target icon; it changes no stock.
    /// </summary>
    void HideFoodDetail()
    {
        //默认显示
        mView.TagetName.text = LTLocalization.Get(920620033);
        mView.TargetFoodCount.text = LTLocalization.Get(920620011, LTLocalization.Get(920620033));
        mTargetFood.Unknown.gameObject.SetActive(false);
        mTargetFood.CountLabel.gameObject.SetActive(false);
        mView.TagetExp.text = LTLocalization.Get(920620012, LTLocalization.Get(920620033));
        mView.TagetDsc.text = LTLocalization.Get(920620033);
        mView.NeedTime.text = LTLocalization.Get(920620042);
        mView.NeedGold.text = LTLocalization.Get(920620033);
        for (int i = 0; i < mNeedGoods.Count; i++)
        {
            mNeedGoods[i].gameObject.SetActive(false);
        }
        mTargetFood.Icon.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the detail panel for item and returns true only when every listed material covers one
    /// batch. When justShow is false, the plan has room and flag is true, the gold cost is added
    /// and each material's per-batch amount is subtracted from its cache entry, and the labels then
    /// show what is left. A null item shows nothing and returns true.
    /// </summary>
    bool ShowFoodDetail(Item item, bool justShow = false)
    {
        bool flag = true;
        // The state is computed before any label changes and drives the look of every material
        // cell and of the target cell.
        CookItem.State state = item != null ? CanCompoundFoods(item) : CookItem.State.Locked;

        if (item != null)
        {
            //查询背包资源
            bool fullQueue = ChoosedDic.Count < CurQueue.CurCapacity;

            mLastItem = item;

            mTargetFood.SetValue(item, false);

            //显示详细信息
            mView.TagetName.text = item.Name;
            mTargetFood.Icon.transform.parent.gameObject.SetActive(true);
            mTargetFood.CountLabel.text = GameSetting.Instance.KitchenFoodAmount.ToString();
            mTargetFood.CountLabel.gameObject.SetActive(true);
            mView.TargetFoodCount.gameObject.SetActive(true);

            Item foodMaterial1 = null;
            Item foodMaterial2 = null;
            Item foodMaterial3 = null;
            string temp = string.Empty;
            // Each material cell shows held/needed with NGUI colour tags, red when the held amount
            // is below the need and green otherwise; 2 held of 3 needed shows the 2 in red.
            if (item.CompoundMaterial1[0] > 0)
            {
                foodMaterial1 = GetGoodsInMaterialList(item.CompoundMaterial1[0]);
                if (foodMaterial1 != null)
                {
                    if (foodMaterial1.Count < item.CompoundMaterial1[1])
                    {
                        temp = "[ff0000]" + foodMaterial1.Count + "[-]/" + item.CompoundMaterial1[1];
                        flag = false;
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial1.Count + "[-]/" + item.CompoundMaterial1[1];
                    }
                }
                else
                {
                    // A material missing from the cache is shown with count 0 and marks the recipe
                    // short.
                    foodMaterial1 = (Item)Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial1[0]);
                    foodMaterial1.Count = 0;
                    temp = "[ff0000]" + foodMaterial1.Count + "[-]/" + item.CompoundMaterial1[1];
                    flag = false;
                }
                mNeedGoods[0].SetValue(foodMaterial1,false);
                mNeedGoods[0].CountLabel.text = temp;
                mNeedGoods[0].gameObject.SetActive(true);
                mNeedGoods[0].gameObject.name = string.Empty + item.CompoundMaterial1[0];
                SetRecipeMaterialState(0, state);
            }
            else
            {
                mNeedGoods[0].gameObject.SetActive(false);
            }

            if (item.CompoundMaterial2[0] > 0)
            {
                foodMaterial2 = GetGoodsInMaterialList(item.CompoundMaterial2[0]);
                if (foodMaterial2 != null)
                {
                    if (foodMaterial2.Count < item.CompoundMaterial2[1])
                    {
                        temp = "[ff0000]" + foodMaterial2.Count + "[-]/" + item.CompoundMaterial2[1];
                        flag = false;
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial2.Count + "[-]/" + item.CompoundMaterial2[1];
                    }
                }
                else
                {
                    foodMaterial2 = (Item)Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial2[0]);
                    temp = "[ff0000]" + 0 + "[-]/" + item.CompoundMaterial2[1];
                    flag = false;
                }
                mNeedGoods[1].SetValue(foodMaterial2, false);
                mNeedGoods[1].CountLabel.text = temp;
                mNeedGoods[1].gameObject.SetActive(true);
                mNeedGoods[1].gameObject.name = string.Empty + item.CompoundMaterial2[0];
                SetRecipeMaterialState(1, state);
            }
            else
            {
                mNeedGoods[1].gameObject.SetActive(false);
            }

            if (item.CompoundMaterial3[0] > 0)
            {
                foodMaterial3 = GetGoodsInMaterialList(item.CompoundMaterial3[0]);
                if (foodMaterial3 != null)
                {
                    if (foodMaterial3.Count < item.CompoundMaterial3[1])
                    {
                        temp = "[ff0000]" + foodMaterial3.Count + "[-]/" + item.CompoundMaterial3[1];
                        flag = false;
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial3.Count + "[-]/" + item.CompoundMaterial3[1];
                    }
                }
                else
                {
                    foodMaterial3 = (Item)Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial3[0]);
                    temp = "[ff0000]" + 0 + "[-]/" + item.CompoundMaterial3[1];
                    flag = false;
                }
                mNeedGoods[2].SetValue(foodMaterial3, false);
                mNeedGoods[2].CountLabel.text = temp;
                mNeedGoods[2].gameObject.SetActive(true);
                mNeedGoods[2].gameObject.name = string.Empty + item.CompoundMaterial3[0];
                SetRecipeMaterialState(2, state);
            }
            else
            {
                mNeedGoods[2].gameObject.SetActive(false);
            }

            // The owned count of the finished food comes from the player's goods and shows 0 when
            // none is held.
            Goods currentHaveGoods = PlayerPrefsBridge.Instance.GetGoodsById(item.Idx);
            mView.TargetFoodCount.text = currentHaveGoods != null ? LTLocalization.Get(920620011, currentHaveGoods.Count) : LTLocalization.Get(920620011, 0);
            mView.TagetExp.text = LTLocalization.Get(920620012, item.Exp);
            mView.TagetDsc.text = item.Description;
            // NeedTime shows CompoundTime / 60 with integer division, so 150 gives 2.
            mView.NeedTime.text = LTLocalization.Get( 920620014, item.CompoundTime / 60);
            mView.NeedGold.text = LTLocalization.Get(920000009, item.CompoundGold);
            // A missing material clears flag, so this block runs only when every listed material
            // was found in the cache.
            if (fullQueue && flag)
            {
                if (!justShow)
                {
                    mTotleNeedGold += item.CompoundGold;
                }
                if (foodMaterial1 != null)
                {
                    if (!justShow)
                    {
                        // Example: 5 held at 3 per batch leaves 2, and the label turns red because
                        // 2 < 3.
                        foodMaterial1.Count -= item.CompoundMaterial1[1];
                    }
                    if (foodMaterial1.Count < item.CompoundMaterial1[1])
                    {
                        temp = "[ff0000]" + foodMaterial1.Count + "[-]/" + item.CompoundMaterial1[1];
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial1.Count + "[-]/" + item.CompoundMaterial1[1];
                    }

                    mNeedGoods[0].CountLabel.text = temp;
                }
                if (foodMaterial2 != null)
                {
                    if (!justShow)
                    {
                        foodMaterial2.Count -= item.CompoundMaterial2[1];
                    }
                    if (foodMaterial2.Count < item.CompoundMaterial2[1])
                    {
                        temp = "[ff0000]" + foodMaterial2.Count + "[-]/" + item.CompoundMaterial2[1];
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial2.Count + "[-]/" + item.CompoundMaterial2[1];
                    }
                    mNeedGoods[1].CountLabel.text = temp;
                }
                if (foodMaterial3 != null)
                {
                    if (!justShow)
                    {
                        foodMaterial3.Count -= item.CompoundMaterial3[1];
                    }
                    if (foodMaterial3.Count < item.CompoundMaterial3[1])
                    {
                        temp = "[ff0000]" + foodMaterial3.Count + "[-]/" + item.CompoundMaterial3[1];
                    }
                    else
                    {
                        temp = "[00ff00]" + foodMaterial3.Count + "[-]/" + item.CompoundMaterial3[1];
                    }
                    mNeedGoods[2].CountLabel.text = temp;
                }
            }
            SetRecipeState(mTargetFood, state);
        }
        return flag;
    }

    /// <summary>
    /// Attaches obj under the grid with a zeroed local position and unit scale, activates it, and
    /// repositions the grid at once, so each child is laid out before the next one is added.
    /// </summary>
    void SetParent(GameObject obj, UIGrid parentGrid)
    {
        obj.transform.SetParent(parentGrid.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);

        if (parentGrid != null)
        {
            parentGrid.repositionNow = true;
            parentGrid.Reposition();
            parentGrid.enabled = true;
        }
    }

    /// <summary>
    /// Refreshes the selected queue from its notification, then re-evaluates which plan slots are
    /// unlocked.
    /// </summary>
    public void UpDateQueue(Notification compoundBot, UIEventListener.BoolDelegate pressGoodsDelegate, int pos)
    {
        CurQueue.SetValue((KitchenBotting)compoundBot, pressGoodsDelegate, pos);
        

        RefeshChooseGoods();
    }

    void RefeshChooseGoods()
    {
        // Slots below the limit are shown with their lock covers hidden, and the rest the other
        // way round; a limit of 3 shows slots 0 to 2 and locks 3 and 4. The limit is
        // CurQueue.CurCapacity, or unlockGoodsNum when no queue is selected.
        int mark = (CurQueue == null) ? unlockGoodsNum : CurQueue.CurCapacity;
        for (int i = 0; i < mChoosedGoods.Count; i++)
        {
            if (i < mark)
            {
                mChoosedGoods[i].gameObject.SetActive(true);
                mLockGoods[i].gameObject.SetActive(false);
            }
            else
            {
                mChoosedGoods[i].gameObject.SetActive(false);
                mLockGoods[i].gameObject.SetActive(true);
            }
        }

        // Slot cells and lock covers share one grid, which is repositioned after the visibility
        // change.
        Transform chooseGoodsParent =  mChoosedGoods[0].transform.parent;
        chooseGoodsParent.GetComponent<UIGrid>().repositionNow = true;
        chooseGoodsParent.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// Empties the plan. With shouldRevertItem true, each queued recipe is looked up among the
    /// player's goods by Idx and refunded through RevertItem when found. The slots are then
    /// blanked, the total time reset and the gold total zeroed either way.
    /// </summary>
    public void OnClearChoosedDic(bool shouldRevertItem)
    {
        List<int> keyList = new List<int>(ChoosedDic.Keys);
        Item item = null;
        for (int i = 0; i < ChoosedDic.Count; i++)
        {
            item = (Item)PlayerPrefsBridge.Instance.GetGoodsById(ChoosedDic[keyList[i]]);
            if (item != null && shouldRevertItem)
            {
                RevertItem(item);
            }
        }
        ChoosedDic.Clear();
        for (int i = 0; i < mChoosedGoods.Count; i++)
        {
            mChoosedGoods[i].SetValue(null, false);
            mChoosedGoods[i].Icon.mainTexture = null;
        }
        mView.ToltleTime.text = LTLocalization.Get(920620020, "00:00:00");
        mTotleNeedGold = 0;
    }

    /// <summary>
    /// Reverses ShowFoodDetail's debit: it subtracts the gold cost and adds each material's
    /// per-batch amount back to its cache entry, so those entries must exist. Labels are refreshed
    /// only when item is the recipe in the detail panel, so mLastItem must already be set.
    /// </summary>
    void RevertItem(Item item)
    {
        mTotleNeedGold -= item.CompoundGold;
        Goods materriToolGoods = null;
        string temp = string.Empty;

        if (item.CompoundMaterial1[0] > 0)
        {
            materriToolGoods = GetGoodsInMaterialList(item.CompoundMaterial1[0]);
            materriToolGoods.Count += item.CompoundMaterial1[1];
            if (mLastItem.Idx == item.Idx)
            {
                if (materriToolGoods.Count < item.CompoundMaterial1[1])
                {
                    temp = "[ff0000]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial1[1];
                }
                else
                {
                    temp = "[00ff00]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial1[1];
                }

                mNeedGoods[0].CountLabel.text = temp;
            }
        }

        if (item.CompoundMaterial2[0] > 0)
        {
            materriToolGoods = GetGoodsInMaterialList(item.CompoundMaterial2[0]);
            materriToolGoods.Count += item.CompoundMaterial2[1];
            if (mLastItem.Idx == item.Idx)
            {
                if (materriToolGoods.Count < item.CompoundMaterial2[1])
                {
                    temp = "[ff0000]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial2[1];
                }
                else
                {
                    temp = "[00ff00]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial2[1];
                }
                mNeedGoods[1].CountLabel.text = temp;
            }
        }
        if (item.CompoundMaterial3[0] > 0)
        {
            materriToolGoods = GetGoodsInMaterialList(item.CompoundMaterial3[0]);
            materriToolGoods.Count += item.CompoundMaterial3[1];
            if (mLastItem.Idx == item.Idx)
            {
                if (materriToolGoods.Count < item.CompoundMaterial3[1])
                {
                    temp = "[ff0000]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial3[1];
                }
                else
                {
                    temp = "[00ff00]" + materriToolGoods.Count + "[-]/" + item.CompoundMaterial3[1];
                }
                mNeedGoods[2].CountLabel.text = temp;
            }
        }
    }

    public void ShowKitchenReward(Chest chestDetail, int[,] lastHeroInfo, int[,] heroInfo, int[] heroPos)
    {
        // Hides the lucky text left from any previous reward before the sequence starts.
        mView.LuckyWord.SetActive(false);

        StartCoroutine(_ShowKitchenReward(chestDetail, lastHeroInfo, heroInfo, heroPos));
    }

    IEnumerator _ShowKitchenReward(Chest chestDetail, int[,] lastHeroInfo, int[,] heroInfo, int[] heroPos)
    {
        mView.RewardNode.SetActive(true);

        // The flare is placed at the pan's world position under the reward node. If the effect is
        // missing, the sequence costs one extra frame and continues.
        mPanShowEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_upstar_flare_b");
        if (mPanShowEffect != null)
        {
            mPanShowEffect.transform.parent = mView.RewardNode.transform;
            mPanShowEffect.transform.position = mView.KitchenPan.transform.position;
            mPanShowEffect.transform.localRotation = Quaternion.identity;
            mPanShowEffect.transform.localScale = Vector3.one;
        }
        else
        {
            yield return null;
        }

        mView.KitchenPan.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        // After 0.2 seconds the fire effect is placed 100 units below the pan; if it is missing,
        // the flare is destroyed as well.
        mPanBodyEffect = GUIBridge.Instance.CreatEffect("Fx_ui_firecook_b");
        if (mPanBodyEffect != null)
        {
            mPanBodyEffect.transform.parent = mView.KitchenPan.transform;
            mPanBodyEffect.transform.localPosition = Vector3.down*100F;
            mPanBodyEffect.transform.localRotation = Quaternion.identity;
            mPanBodyEffect.transform.localScale = Vector3.one;
        }
        else
        {
            if (mPanShowEffect != null)
            {
                Destroy(mPanShowEffect);
                mPanShowEffect = null;
            }
            yield return null;
        }
        // Any loot amount above 1 counts as lucky; the flag is passed to the chest UI and triggers
        // the lucky text.
        bool shouldProcessLucky = false;
        for (int i = 0; i < chestDetail.Loots.Length; i++)
        {
            if (chestDetail.Loots[i].Amount > 1)
            {
                shouldProcessLucky = true;
                break;
            }
        }
        GUIBridge.Instance.OpenChestUIWithHeroExp(chestDetail, lastHeroInfo, heroInfo, heroPos, shouldProcessLucky, false, SetExitRewardUI);
        if (shouldProcessLucky)
        {
            ProcessLucky(heroPos);
        }

        mView.KitchenPan.SetActive(true);
        // Update picks this up and sorts the flare behind the pan once the pan renders.
        isShowGuo = true;

    }

    /// <summary>
    /// Sets every RenderQueueModifier in the effect, inactive ones included, one queue below the
    /// widget's draw call, so the effect renders before the widget and therefore behind it. A draw
    /// call at 3000 gives 2999. Nothing happens while the widget has no draw call.
    /// </summary>
    public void SetEffectQueue(GameObject effect, UIWidget target)
    {
        RenderQueueModifier[] targetList = effect.GetComponentsInChildren<RenderQueueModifier>(true);
        if (targetList != null)
        {
            if (target.drawCall != null)
            {
                for (int i = 0; i < targetList.Length; i++)
                {
                    targetList[i].SetRenderQueue(target.drawCall.renderQueue - 1);
                }
            }
        }
    }

    void ProcessLucky(int[] heroPos)
    {
        // The message uses the first hero in heroPos, so heroPos must be non-empty.
        Hero[] heroList = new Hero[heroPos.Length];
        for (int i = 0; i < heroPos.Length; i++)
        {
            heroList[i] = PlayerPrefsBridge.Instance.GetHeroByPos(heroPos[i]);
        }

        string eathave = LTLocalization.Get(920120015);
        mView.LuckyWord.GetComponent<UILabel>().text = LTLocalization.Get(920620043, heroList[0].Name,eathave);
        // Subtracting (0, -500, 0) raises the label by 500 before it tweens to local y -399 over
        // 0.3 seconds with an overshooting ease.
        mView.LuckyWord.transform.localPosition -= new Vector3(0, -500f, 0);

        Hashtable ht = new Hashtable();
        ht.Add("position", new Vector3(0f, -399f, 0f));
        ht.Add("islocal", true);
        ht.Add("time", 0.3f);
        ht.Add("easetype", iTween.EaseType.easeOutBack);
        iTween.MoveTo(mView.LuckyWord, ht);

        mView.LuckyWord.SetActive(true);
    }

    /// <summary>
    /// Shuffles the reward points. Each step picks a random remaining child index, and the
    /// collected positions are written back in child order, giving a random permutation of the
    /// original positions.
    /// </summary>
    void ResetRewardPoint()
    {
        int totlePointTemp = mView.RewardsPointParent.childCount;
        int chooseTag = 0;
        Vector3[] pointPos = new Vector3[totlePointTemp];
        List<Vector3> posChooseTemp = new List<Vector3>();
        List<int> needRemove = new List<int>();
        for (int i = 0; i < totlePointTemp; i++)
        {
            needRemove.Add(i);
        }
        for (int i = 0; i < totlePointTemp; i++)
        {
            chooseTag = Random.Range(0, needRemove.Count);
            posChooseTemp.Add(mView.RewardsPointParent.GetChild(needRemove[chooseTag]).localPosition);
            needRemove.RemoveAt(chooseTag);
        }
        for (int i = 0; i < totlePointTemp; i++)
        {
            mView.RewardsPointParent.GetChild(i).localPosition = posChooseTemp[i];
        }
    }

    /// <summary>
    /// Closes the reward view and destroys both pan effects, clearing the fields so that the next
    /// sequence starts fresh.
    /// </summary>
    private void QuitReward(GameObject obj)
    {
        UIEventListener.Get(mView.RewardBg).onClick = null;
        mView.RewardNode.SetActive(false);
        mView.KitchenPan.SetActive(false);
        for (int i = 0; i < mView.HeroExpUp.Length; i++)
        {
            mView.HeroExpUp[i].gameObject.SetActive(false);
        }
        if (mPanShowEffect != null)
        {
            Destroy(mPanShowEffect);
            mPanShowEffect = null;
        }
        if (mPanBodyEffect != null)
        {
            Destroy(mPanBodyEffect);
            mPanBodyEffect = null;
        }

        mView.AddExpHeros[0].transform.parent.gameObject.SetActive(false);

    }
    /// <summary>
    /// Callback handed to OpenChestUIWithHeroExp that closes the reward view.
    /// </summary>
    private void SetExitRewardUI(GameObject btn)
    {
        QuitReward(base.gameObject);
    }


    /// <summary>
    /// Removes the highlight but keeps mChooseGoodsElement, so _OnCancleSelectRecipe still sees a
    /// selection.
    /// </summary>
    void HideChoosedGoodsElement()
    {
        if (mChooseGoodsElement != null)
        {
            mChooseGoodsElement.Choosed.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Keeps the page dots in step with the first active page parent. Dots are cloned from the
    /// first dot until there is one per page, and extra dots are hidden. A dot gets the centre
    /// sprite when its page's world x lies 0.2 to 0.8 to the left of this view's x.
    /// </summary>
    void OnPageChange()
    {
        if (mView.CompoudPanel.activeSelf)
        {
            for (int i = 0; i < mView.GoodsPageParent.Length; i++)
            {
                if (mView.GoodsPageParent[i].gameObject.activeSelf)
                {
                    int childCount = mView.GoodsPageParent[i].transform.childCount;
                    bool isInTheCenter = false;
                    UISprite dot = null;
                    int loopTime = (mView.DianParent.childCount > childCount) ? mView.DianParent.childCount : childCount;
                    for (int j = 0; j < loopTime; j++)
                    {
                        if (j < childCount)
                        {
                            if (mView.DianParent.childCount == j)
                            {
                                // New dots start at zero scale, and the grid is re-enabled to lay
                                // them out.
                                GameObject dotTemp = (GameObject)Instantiate(mView.DianParent.GetChild(0).gameObject);
                                dotTemp.transform.SetParent(mView.DianParent);
                                dotTemp.transform.localScale = Vector3.zero;
                                dotTemp.name = j + string.Empty;
                                mView.DianParent.GetComponent<UIGrid>().enabled = true;
                            }
                            mView.DianParent.GetChild(j).gameObject.SetActive(true);
                            dot = mView.DianParent.GetChild(j).GetComponent<UISprite>();
                            if (dot != null)
                            {
                                float distance = transform.position.x - mView.GoodsPageParent[i].transform.GetChild(j).position.x;
                                if (distance < 0.8f && distance > 0.2f)//中间点
                                {
                                    dot.spriteName = "qiehuan2";
                                    dot.MakePixelPerfect();
                                    isInTheCenter = true;
                                }
                                else//正常点
                                {
                                    dot.spriteName = "qieye4";
                                    dot.MakePixelPerfect();
                                }
                            }
                        }
                        else
                        {
                            mView.DianParent.GetChild(j).gameObject.SetActive(false);
                        }
                    }

                    if (childCount <= 0)
                    {
                        continue;
                    }

                    // When the panel is away from the first page and no page sits in the centre
                    // band, toggling UICenterOnChild off and on makes it re-centre.
                    SpringPanel springPanel = mView.GoodsPageParent[0].GetComponentInParent<SpringPanel>();
                    if (springPanel != null && springPanel.target.x != mFirstPagePos.x && !isInTheCenter)
                    {
                        UICenterOnChild center = mView.GoodsPageParent[i].GetComponent<UICenterOnChild>();
                        if (center)//这个可能为空
                        {
                            //临时刷新一下
                            center.enabled = false;
                            center.enabled = true;
                        }
                    }
                    // The scan stops after the first active page parent.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gold total of the current plan, maintained by ShowFoodDetail, RevertItem and
    /// OnClearChoosedDic.
    /// </summary>
    public int TotleNeedGold
    {
        get
        {
            return mTotleNeedGold;
        }
    }

    public bool ListPanelActiveState
    {
        get
        {
            return mView.ListPanel.activeSelf;
        }
    }

    /// <summary>
    /// The three material cells are cloned once and re-parented to NeedGoodsParent[0..2] on every
    /// open, with their label and add-button positions reset.
    /// </summary>
    void PrepareNeedGoods()
    {
        if (mNeedGoods == null)
        {
            mNeedGoods = new List<UI_Goods_Element>();
            for (int i = 0; i < 3; i++)
            {
                GameObject goodTemp = Instantiate(mFoodTemp.gameObject) as GameObject;
                UI_Goods_Element element = goodTemp.GetComponent<UI_Goods_Element>();
                mNeedGoods.Add(element);
            }
        }
        for (int i = 0; i < mNeedGoods.Count; i++)
        {
            mNeedGoods[i].name = "NeedGoods_" + i;
            mNeedGoods[i].transform.parent = mView.NeedGoodsParent[i];
            mNeedGoods[i].transform.localScale = Vector3.one * 0.9F;
            mNeedGoods[i].transform.localPosition = Vector3.zero;
            mNeedGoods[i].Name.transform.localPosition = Vector3.down * 61;
            mNeedGoods[i].CountLabel.transform.localPosition = new Vector3(17f, -32f, 0);
            mNeedGoods[i].AddBtn.gameObject.SetActive(true);
            mNeedGoods[i].AddBtn.transform.localPosition = new Vector3(40, -27, 0);
            mNeedGoods[i].FragmentBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates five slot cells and five lock covers on the first call only; the covers share the
    /// parent grid and are named 5 to 9. The lock template itself is hidden after cloning, and the
    /// grid repositions on every open.
    /// </summary>
    void PrepareChoosedGoods()
    {
        if (mChoosedGoods == null)
        {
            mChoosedGoods = new List<UI_Goods_Element>();
            for (int i = 0; i < 5; i++)
            {
                GameObject goodTemp = Instantiate(mFoodTemp.gameObject) as GameObject;
                goodTemp.name = i.ToString();
                goodTemp.transform.parent = mView.ChoosedGoodsParent.transform;
                goodTemp.transform.localScale = Vector3.one * 0.7F;
                goodTemp.transform.localPosition = Vector3.zero;
                UI_Goods_Element element = goodTemp.GetComponent<UI_Goods_Element>();
                element.CountLabel.text = string.Empty;
                element.CountLabel.fontSize = 28;
                element.Name.gameObject.SetActive(false);
                element.FragmentBg.gameObject.SetActive(false);
                mChoosedGoods.Add(element);
            }
            for (int i = 0; i < mChoosedGoods.Count; i++)
            {
                UITexture lockGoodsTemp = Instantiate(mView.UnlockGoodsSlot) as UITexture;
                lockGoodsTemp.name = (i + mChoosedGoods.Count).ToString();
                lockGoodsTemp.transform.parent = mView.ChoosedGoodsParent.transform;
                lockGoodsTemp.transform.localScale = Vector3.one * 0.85F;
                lockGoodsTemp.transform.localPosition = Vector3.zero;
                mLockGoods.Add(lockGoodsTemp);
            }

            mView.UnlockGoodsSlot.gameObject.SetActive(false);
        }
        mView.ChoosedGoodsParent.Reposition();
    }

    /// <summary>
    /// The detail-panel cell is cloned once and restyled on each open.
    /// </summary>
    void PrepareTargetFood()
    {
        if (mTargetFood == null)
        {
            GameObject goodTemp = Instantiate(mFoodTemp.gameObject) as GameObject;
            mTargetFood = goodTemp.GetComponent<UI_Goods_Element>();
        }
        if (mTargetFood != null)
        {
            mTargetFood.transform.SetParent(mView.TargetFoodParent);
            mTargetFood.transform.localPosition = Vector3.zero;
            mTargetFood.name = "mTargetFood";
            mTargetFood.transform.localScale = Vector3.one * 0.9F;
            mTargetFood.Unknown.spriteName = "suo";
            mTargetFood.Unknown.width = 30;
            mTargetFood.Unknown.height = 35;
            mTargetFood.CountLabel.gameObject.SetActive(false);
            mTargetFood.CountLabel.fontSize = 28;
            mTargetFood.FragmentBg.gameObject.SetActive(false);
            mTargetFood.Name.gameObject.SetActive(false);
        }
    }
    public UITexture BgTex
    {
        get { return mView.BgTex; }
    }
    /// <summary>
    /// Returns a new array on each call, so callers cannot reorder the internal list.
    /// </summary>
    public UI_Goods_Element[] ChoosedGoods
    {
        get
        {
            return mChoosedGoods.ToArray();
        }
    }

    public UI_Tag[] Tag
    {
        get
        {
            return mView.Tag;
        }
    }

    public UILabel ToltleTime
    {
        get { return mView.ToltleTime; }
    }

    public UIGrid QueuePage
    {
        get
        {
            return mView.QueuePage;
        }
    }

    /// <summary>
    /// These toggles only switch view objects on or off; OnPageChange updates the dots only while
    /// CompoudPanel is active.
    /// </summary>
    public void ActiveCompoudPanel()
    {
        mView.CompoudPanel.SetActive(true);
    }

    public void DeactiveCompoudPanel()
    {
        mView.CompoudPanel.SetActive(false);
    }

    public void ActiveKitchenTitle()
    {
        mView.KitchenTitle.gameObject.SetActive(true);
    }

    public void DeactiveKitchenTitle()
    {
        mView.KitchenTitle.gameObject.SetActive(false);
    }

    public void ActiveListPanel()
    {
        mView.ListPanel.SetActive(true);
    }

    public void DeactiveListPanel()
    {
        mView.ListPanel.SetActive(false);
    }

    public void ActiveNPCTipsContent()
    {
        mView.NPCTipsContent.gameObject.SetActive(true);
    }

    public void DeactiveNPCTipsContent()
    {
        mView.NPCTipsContent.gameObject.SetActive(false);
    }

}
