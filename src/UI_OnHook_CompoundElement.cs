/*
 * Drives one cooking station card that Type puts into either hook-screen mode or kitchen mode.
 * Init builds the goods elements, one dish on the counter and the rest in a waiting queue, plus
 * the hero element. SetValue then reads a kitchen botting record, sizes the open slots from the
 * kitchen building's coefficients, rebuilds the lock placeholders and arms the timer. SetValue
 * clears OverTimeList and FoodList but does not fill them; Update and OnStateChange read them
 * index by index, with entry i of each list describing the same dish. Update checks the server
 * clock about every 0.1 seconds and, in kitchen mode, passes the first unfinished dish to
 * PushQueue.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_OnHook_CompoundElement : MonoBehaviour 
{
    /// <summary>
    /// Hook mode switches the busy and free markers, the fill texture and the tick icons. Kitchen
    /// mode drives the queue, the locks and the state buttons.
    /// </summary>
    public enum ShowType
    {
        OnHook,
        OnKitchen
    }

    /// <summary>
    /// Update and OnStateChange move this through None, OnCompoud, CanGet and Over; SetValue sets
    /// it back to None in kitchen mode.
    /// </summary>
    public enum WorkType : int
    {
        None,
        OnCompoud,  // 制作中
        CanGet,     // 可以领取
        Over,       // 工位满了，桌上的食物也全部完成
    }

    public GameObject Free;
    public UITexture Filled;
    public GameObject Waiting;
    public GameObject CanGet;
    public GameObject AddSpeed;
    public GameObject Lock;
    public UISlider Slider;
    public GameObject Busy;
    public GameObject CompondHeroContainer;
    public UI_Hero_Element_Logic CopoundHero;

    /// <summary>
    /// Element 0 sits on the counter under CurCookingFoodParent and the others form the waiting
    /// grid; PrepareGoodsArray creates five elements or collects the ones already present.
    /// </summary>
    List<UI_Goods_Element> mGoods; // 结束时随机获得的道具
    public Transform CurCookingFoodParent; // 成品上桌的位置
    public UIGrid CookingListParent; // 等待队列的位置
    public UILabel LeftTime;
    public GameObject Full;

    public ShowType Type;
    [HideInInspector]
    public WorkType mWorkType = WorkType.None;
    private UIEventListener.VoidDelegate _OnStateChange;

    /// <summary>
    /// Finish time of each queued dish on the server clock, matched index by index with FoodList;
    /// an entry at or before GameClient.ServerTime counts as done.
    /// </summary>
    public List<long> OverTimeList;
    public List<Goods> FoodList;
    [HideInInspector]
    public int CurCapacity = 2;
    /// <summary>
    /// Total slots, locked ones included. Awake replaces this default with the game setting, and
    /// InitLockCount adds MaxCapacity - curCapacity locks.
    /// </summary>
    private int MaxCapacity = 5;

    long mOverTime;
    long mNeedTime;
    bool mStartTimer;
    int mCompoundBotIdx;
    /// <summary>
    /// Seconds since Update last ran its clock check; starting at 1 makes the first armed frame
    /// check at once.
    /// </summary>
    float mCount = 1f;
    /// <summary>
    /// Station position passed to SetValue and read back through BotPos; it stays -1 until SetValue
    /// runs.
    /// </summary>
    int mBotPos = -1;

    // 加速所需的钻石
    UILabel mSpeedNeedDiamond;

    #region MonoBehavior

    /// <summary>
    /// The speed-up price label is found by its child name beside AddSpeed, and only in kitchen
    /// mode; without it, no price is ever shown.
    /// </summary>
    void Awake()
    {
        MaxCapacity = GameSetting.Instance.KitchenWaitMaxCapacity;

        if (Type== ShowType.OnKitchen&&AddSpeed!=null)
        {
            Transform SpeedT = null;
            if ((SpeedT = AddSpeed.transform.parent.Find("speeddiamond")) != null)
            {
                mSpeedNeedDiamond=SpeedT.GetComponent<UILabel>();
            }
        }
    }

    public GameObject AddFoodBtn;
    public GameObject ReceiveFoodBtn;
    #endregion
    
    /// <summary>
    /// Prepares the goods elements. When no hero element is assigned, it opens one under
    /// CompondHeroContainer and attaches the logic component to it.
    /// </summary>
    public void Init()
    {
        PrepareGoodsArray();

        if (CopoundHero == null)
        {
                GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroElement, CompondHeroContainer.transform);
                go.transform.SetParent(CompondHeroContainer.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                CopoundHero = go.AddComponent<UI_Hero_Element_Logic>();
        }
    }

    /// <summary>
    /// pos and compoundBot.Idx are only stored for BotPos and CompoundBotIdx. pressGoodsDelegate
    /// becomes the press handler of every open slot. mGoods must be set before the slot loop,
    /// either by Init or from elements already under CookingListParent.
    /// </summary>
    public void SetValue(WelbeDex.Classes.DataDesc.KitchenBotting compoundBot, UIEventListener.BoolDelegate pressGoodsDelegate,int pos)
    {
        // Collects goods already placed in the grid once; with an empty grid, it relies on Init
        // having created them.
        if (CookingListParent.transform.childCount > 0 && mGoods == null)
            PrepareGoodsArray();

        if (CopoundHero == null)
        {
            // Falls back to a hero element already present under the container.
            CopoundHero = CompondHeroContainer.transform.GetComponentInChildren<UI_Hero_Element_Logic>();
        }

        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Kitchen);
        // Number of open slots that the kitchen building grants.
        int curCapacity = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(building, Building.AttributeType.CookingTurnstileCount);

        mBotPos = pos;
        mCompoundBotIdx = compoundBot.Idx;

        if (OverTimeList == null)
            OverTimeList = new List<long>();
        else
            OverTimeList.Clear();

        if (FoodList == null)
            FoodList = new List<Goods>();
        else
            FoodList.Clear();

        mOverTime = compoundBot.EndTime;
        // The whole cook, in milliseconds as the end time (CompoundTime is in seconds), less the
        // kitchen's percent cut, as the hook's cook item counts it. A free station has no goods.
        int coffFoodTime = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(building, Building.AttributeType.KitchenFoodTime);
        Goods food = Goods.GoodsFetcher.GetGoodsCopy(compoundBot.GoodsIdx);
        mNeedTime = food == null ? 0 : food.CompoundTime * 1000L * compoundBot.GoodsAmount * (100 - coffFoodTime) / 100;
        WelbeDex.Classes.DataDesc.Serialize.Hero h;

        // A negative first hero position marks a station with no hero; this only decides the busy
        // or free marker in hook mode.
        bool hasHero = compoundBot.HeroPos[0] >= 0;
        h = PlayerPrefsBridge.Instance.GetHeroByPos(compoundBot.HeroPos[0]);
        if (CopoundHero != null)
        {
            CopoundHero.SetValue(h, false);
            BoxCollider heroBox = CopoundHero.GetComponent<BoxCollider>();
            if (heroBox == null)
            {
                // The collider is added once, sized to the hero element, so presses on it are
                // caught.
                heroBox = CopoundHero.gameObject.AddComponent<BoxCollider>();
                heroBox.size = new Vector3(CopoundHero.GetWidth(), CopoundHero.GetHeight(), 0.0f);
            }
        }

        // 锁住多余的槽口
        int cUseTurnstileCount = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(building, Building.AttributeType.CookingWaitingTurnstileCount);
        BoxCollider goodsBox = null;
        CurCapacity = curCapacity;
        // Open slots are emptied of goods, icon and tick and get the press handler. For example,
        // curCapacity 3 with five elements keeps slots 0 to 2 and hides slots 3 and 4.
        for (int i = 0; i < mGoods.Count; ++i)
        {
            if (i < curCapacity)
            {
                mGoods[i].SetValue(null, false);
                mGoods[i].Icon.mainTexture = null;
                mGoods[i].TickIcon.gameObject.SetActive(false);
                mGoods[i].gameObject.SetActive(true);

                goodsBox = mGoods[i].GetComponent<BoxCollider>();
                if (goodsBox == null)
                {
                    goodsBox = mGoods[i].gameObject.AddComponent<BoxCollider>();
                    UISprite gd_sprite = mGoods[i].GetComponent<UISprite>();
                    if (gd_sprite != null)
                        goodsBox.size = new Vector3(gd_sprite.width, gd_sprite.height, 0.0f);
                }

                if (goodsBox != null)
                    UIEventListener.Get(goodsBox.gameObject).onPress = pressGoodsDelegate;
                
            }
            else
            {
                mGoods[i].gameObject.SetActive(false);
            }
        }
        // Parent of the queue slots, taken from mGoods[1], so at least two elements are needed
        // here.
        Transform cookingListParent = mGoods[1].transform.parent;
        // 显示是否工位上有食物的显示
        if (Type == ShowType.OnHook)
        {
            Busy.SetActive(hasHero);
            Free.SetActive(!hasHero);
        }
        else if (Type == ShowType.OnKitchen)
        {
            if (curCapacity >= MaxCapacity)
            {
                InitLockCount(curCapacity);
            }
            else
            {
                // resort lock
                InitLockCount(curCapacity);
            }
            // None shows the add-food button and hides speed-up; the first Update that finds
            // queued dishes moves the state to OnCompoud.
            mWorkType = WorkType.None;
            OnStateChange();
        }
        // Turning the grid on and asking for a reposition lays out the slots and locks on its next
        // update.
        cookingListParent.GetComponent<UIGrid>().enabled = true;
        cookingListParent.GetComponent<UIGrid>().repositionNow = true;
        mStartTimer = true;
    }

    #region MonoBehavior

    /// <summary>
    /// In kitchen mode an empty OverTimeList clears the display and stops the timer. The clock
    /// check runs only once mCount passes 0.1, and the counter then starts again from zero.
    /// </summary>
    void Update()
    {
        if (mStartTimer)
        {
            if (Type == ShowType.OnKitchen)
            {
                if (OverTimeList.Count <= 0)
                {
                    LeftTime.text = string.Empty;
                    if (Filled != null)
                        Filled.fillAmount = 0f;
                    if (Slider != null)
                        Slider.value = 0;
                    for (int i = 0; i < mGoods.Count; ++i)
                    {
                        if (mGoods[i].gameObject.activeSelf && mGoods[i].Icon.mainTexture != null)
                            mGoods[i].TickIcon.gameObject.SetActive(false);
                    }
                    AddSpeed.SetActive(false);
                    Full.SetActive(false);
                    mStartTimer = false;
                    if (mSpeedNeedDiamond != null)
                        mSpeedNeedDiamond.gameObject.SetActive(false);
                    return;
                }

                if (mWorkType == WorkType.None)
                {
                    mWorkType = WorkType.OnCompoud;
                    OnStateChange();
                }
            }
        
            if (mCount > 0.1f)
            {
                // Hook mode shows overall progress against the station's end time. The dish scan
                // covers only the first mGoods.Count entries: finished dishes set CanGet, and
                // kitchen mode stops at the first unfinished one. For example, with finish times
                // t-5, t+10 and t+20 at time t, it calls PushQueue(1).
                if (mOverTime > 0 && mOverTime - GameClient.ServerTime > 0)
                {
                    if (Type == ShowType.OnHook)
                    {
                        if (Filled != null)
                            Filled.fillAmount = 1 - (float)(mOverTime - GameClient.ServerTime) / (float)mNeedTime;

                        LeftTime.text = LTLocalization.Get(920620035, GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
                    }

                    for (int i = 0; i < mGoods.Count; ++i)
                    {
                        if (i < OverTimeList.Count)
                        {
                            if (GameClient.ServerTime - OverTimeList[i] >= 0)
                            {
                                mWorkType = WorkType.CanGet;
                                if (Type == ShowType.OnHook)
                                {
                                    mGoods[i].TickIcon.gameObject.SetActive(true);
                                }
                            }
                            else if (Type == ShowType.OnKitchen)
                            {
                                PushQueue(i);

                                break;
                            }

                        }
                    }
                }
                else
                {
                    // Reached when the station end time has passed or was never set (0 or less).
                    // The station is shown full and the state becomes Over. The timer stops, and
                    // every shown slot that has an icon gets its tick.
                    if (Filled != null)
                        Filled.fillAmount = 1f;

                    if (Slider != null)
                        Slider.value = 1f;
                    Full.SetActive(true);
                    mStartTimer = false;
                    LeftTime.text = string.Empty; 
                    mWorkType = WorkType.Over;
                    if(Type == ShowType.OnKitchen)
                        OnStateChange();
                    for (int i = 0; i < mGoods.Count; ++i)
                    {
                        if (mGoods[i].gameObject.activeSelf && mGoods[i].Icon.mainTexture != null)
                            mGoods[i].TickIcon.gameObject.SetActive(true);
                    }
                }

                mCount = 0f;
            }
            else
            {
                mCount += Time.deltaTime;
            }
        }
    }

    #endregion

    /// <summary>
    /// 排队-传进来当前区域需要制作的物品下标
    /// </summary>
    /// <param name="num"></param>
    void PushQueue(int num)
    {
        // Slot i shows FoodList[num + i], so the dish being cooked goes on the counter and later
        // dishes follow it. Past the end of the list, slots count back from the last dish and get
        // a tick. With three dishes and num 1, slots 0 to 2 show dishes 1, 2 and 0, the last one
        // ticked.
        for (int i = 0; i < FoodList.Count; i++)
        {
            if (num + i < FoodList.Count)
            {
                mGoods[i].SetValue(FoodList[num + i], false);
            }
            else if (FoodList.Count - i - 1 >= 0)
            {
                mGoods[i].SetValue(FoodList[FoodList.Count - i - 1], false);
                mGoods[i].TickIcon.gameObject.SetActive(true);
            }
        }
        // The label and slider follow dish num only; 30 s of CompoundTime gives 30000 ms, and
        // 12000 ms left puts the slider at 0.6.
        LeftTime.text = GUIBridge.ConvertToTimeString(OverTimeList[num], GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
        long needsTime = FoodList[num].CompoundTime * 1000;
        Slider.value = 1 - (float)(OverTimeList[num] - GameClient.ServerTime) / (float)needsTime;
        OnStateChange();
    }

    /// <summary>
    /// Maps mWorkType to widgets. CanGet and Over show the collect button with the count of
    /// finished dishes, unless the list is empty: then the state drops to None and the method
    /// returns before any button changes. Otherwise the waiting view shows, with the add-food
    /// button for None and the cancel child for OnCompoud.
    /// </summary>
    void OnStateChange()
    {
        // 食物做完了
        if (mWorkType == WorkType.CanGet || mWorkType == WorkType.Over)
        {
            if (OverTimeList.Count <= 0)
            {
                mWorkType = WorkType.None;
                // 关闭钻石加速展示
                if (mSpeedNeedDiamond != null && mSpeedNeedDiamond.gameObject.activeSelf)
                    mSpeedNeedDiamond.gameObject.SetActive(false);
                return;
            }

            CanGet.SetActive(true);
            ReceiveFoodBtn.SetActive(true);
            ReceiveFoodBtn.transform.localScale = Vector3.one;
            Waiting.SetActive(false);

            // 完成的数量
            int complishCount = 0;
            // Finish times t-5, t and t+10 at time t give a count of 2.
            for (int i = 0; i < OverTimeList.Count; ++i)
            {
                if (GameClient.ServerTime - OverTimeList[i] >= 0)
                {
                    ++complishCount;
                }
            }
            CanGet.GetComponentInChildren<UILabel>().text = string.Empty + complishCount;
        }
        else // 食物在做
        {
            CanGet.SetActive(false);
            Waiting.SetActive(true);
            if (mWorkType == WorkType.None)
            {
                AddFoodBtn.SetActive(true);
                AddFoodBtn.transform.localScale = Vector3.one;
                Waiting.transform.Find("cancle").gameObject.SetActive(false);
            }
            else
            {
                AddFoodBtn.SetActive(false);
                Waiting.transform.Find("cancle").gameObject.SetActive(true);
            }
        }

        // The price follows the first dish that is not yet finished, and that dish is cast to
        // Item. For example, 60000 ms left with ShortenTime 10 and ShortenTimeGold 2 gives
        // 60000/10*2/1000 = 12.
        if (mWorkType == WorkType.OnCompoud ||
            mWorkType == WorkType.CanGet)
        {
            AddSpeed.SetActive(true);
            for (int i = 0; i < OverTimeList.Count; i++)
            {
                if (GameClient.ServerTime - OverTimeList[i] <= 0)
                {
                    long overTime = OverTimeList[i] - GameClient.ServerTime;
                    if (mSpeedNeedDiamond != null)
                    {
                        if (!mSpeedNeedDiamond.gameObject.activeSelf)
                            mSpeedNeedDiamond.gameObject.SetActive(true);
                        WelbeDex.Classes.DataDesc.Serialize.Item curMyItem = (WelbeDex.Classes.DataDesc.Serialize.Item)FoodList[i];
                        mSpeedNeedDiamond.text = LTLocalization.Get(920000009, overTime / curMyItem.ShortenTime * curMyItem.ShortenTimeGold / 1000);
                        mSpeedNeedDiamond.MakePixelPerfect();
                    }
                    break;
                }
            }
        }
        else
        {
            AddSpeed.SetActive(false);
            if (mSpeedNeedDiamond != null && mSpeedNeedDiamond.gameObject.activeSelf)
                mSpeedNeedDiamond.gameObject.SetActive(false);
        }
    }

    /// <param name="curCapacity">当前区域当前已正在制作的槽口</param>
    void InitLockCount(int curCapacity)
    {
        // The template is renamed lock_0 and hidden, so the search below skips it and it only
        // serves as the source for copies. Older copies, found by the lock_ prefix, are destroyed
        // at once so the reposition at the end does not count them.
        Lock.name = "lock_0";
        Lock.SetActive(false);
        UIEventListener.Get(Lock).onClick = ShowUnLockTips;
        GameObject go;
        Transform tar = CookingListParent.transform;
        List<GameObject> lockArray = new List<GameObject>();
        for (int i = 0; i < tar.childCount; i++)
        {
            if (tar.GetChild(i).name.Contains("lock_")
                && tar.GetChild(i) != Lock.transform)
            {
                lockArray.Add(tar.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < lockArray.Count; i++)
        {
            DestroyImmediate(lockArray[i]);
        }

        lockArray.Clear();
        // One clickable lock for each slot not yet open; MaxCapacity 5 with curCapacity 2 gives
        // three locks, named lock_0 to lock_2.
        for (int i = 0; i < (MaxCapacity - curCapacity); i++)
        {
            go = Instantiate(Lock) as GameObject;
            go.transform.SetParent(tar);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = "lock_" + i;
            UIEventListener.Get(go).onClick = ShowUnLockTips;
            go.SetActive(true);
        }
        if (tar.GetComponent<UIGrid>())
        {
            tar.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Every lock shows the same localized hint when clicked.
    /// </summary>
    void ShowUnLockTips(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620036));
    }

    /// <summary>
    /// Does nothing once mGoods is set. With an empty queue grid it creates five elements: the
    /// first moves to the counter at 0.9 scale, and the others go into the grid at 0.75 scale, 70
    /// units apart. Otherwise it takes the counter element first, followed by the grid's elements
    /// in hierarchy order.
    /// </summary>
    void PrepareGoodsArray()
    {
        if (mGoods!=null)
        {
            return;
        }
        if (CookingListParent.transform.childCount <= 0)
        {
            mGoods = GUIBridge.Instance.CreateGoodsElementList(CookingListParent.transform, 5);
            int cLen = Mathf.Min(mGoods.Count, 5);
            for (int i = 0;i < cLen; ++i)
            {
                // 第一次时
                if (i == 0)
                {
                    mGoods[i].transform.SetParent(CurCookingFoodParent);
                    mGoods[i].transform.localScale = Vector3.one * 0.9f; ;
                    mGoods[i].transform.localPosition = Vector3.zero;
                }
                else
                {
                    // The queue elements are named 0 to 3 after their place in the queue.
                    mGoods[i].name = (i-1).ToString();
                    mGoods[i].transform.SetParent(CookingListParent.transform);
                    mGoods[i].transform.SetSiblingIndex(i - 1);
                    mGoods[i].transform.localScale = Vector3.one * 0.75f;
                    mGoods[i].transform.localPosition = ((i) * 70) * Vector3.right; 
                }
                mGoods[i].CountLabel.fontSize = 28;
                mGoods[i].Name.gameObject.SetActive(false);
                mGoods[i].FragmentBg.gameObject.SetActive(false);
            }
        }
        else
        {
            mGoods = new List<UI_Goods_Element>();
            UI_Goods_Element gtmp = CurCookingFoodParent.GetComponentInChildren<UI_Goods_Element>();
            if (gtmp != null)
            {
                mGoods.Add(gtmp);
            }

            UI_Goods_Element[] tmps = CookingListParent.transform.GetComponentsInChildren<UI_Goods_Element>();
            if (tmps != null)
            {
                for (int i = 0;i < tmps.Length; ++i)
                    mGoods.Add(tmps[i]);
            }
        }
    }

    /// <summary>
    /// Empties both lists and lets go of them when the card is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (OverTimeList!=null)
        {
            OverTimeList.Clear();
            OverTimeList = null;
        }
        if (FoodList!=null)
        {
            FoodList.Clear();
            FoodList = null;
        }
    }

    void SetCallBack()
    {

    }

    #region setter & getter

    public int CompoundBotIdx { get { return mCompoundBotIdx; } }
    public int BotPos { get { return mBotPos; } }
    #endregion
}
