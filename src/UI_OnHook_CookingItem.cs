/*
 * Drives one kitchen bot's panel in two modes chosen by Type: OnHook shows the assigned hero and
 * the progress of the whole cook, while OnKitchen shows a food queue, lock placeholders for
 * missing slots, and receive, add and speed-up controls. SetValue resets the lists and cells and
 * records the end time and total duration, then sets mStartTimer so Update polls about every tenth
 * of a second. OverTimeList and FoodList are read in parallel, entry i being the ready time of
 * food i. mWorkType carries the state from Update to OnStateChange, which shows the controls to
 * match it.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex;
using WelbeDex.Classes.DataDesc;

public class UI_OnHook_CookingItem : MonoBehaviour
{
    public GameObject Free;
    public UITexture Filled;
    public GameObject Waiting;
    public GameObject CanGet;
    public GameObject AddSpeed;
    public GameObject Lock;
    public UISlider Slider;
    public GameObject Busy;
    public UI_Hero_Element CopoundHero;

	/// <summary>
	/// Five cells, built once by PrepareGoodsArray on the first SetValue; Update reads them only
	/// after SetValue has set mStartTimer.
	/// </summary>
	private List<UI_Goods_Element> mGoods;
	
	public UIGrid CookingListParent;
    public UILabel LeftTime;
    public GameObject Full;
    public ShowType Type;
	[HideInInspector]
    public WorkType mWorkType;

    [HideInInspector]
    public int CurCapacity = 2;

    /// <summary>
    /// Total slot count; Awake replaces this default from GameSetting, and InitLockCount shows one
    /// lock per slot above the bot's capacity.
    /// </summary>
    int MaxCapacity = 5;

    private UIEventListener.VoidDelegate _OnStateChange;

    public List<long> OverTimeList;
    public List<WelbeDex.Classes.DataDesc.Serialize.Goods> FoodList;
    /// <summary>
    /// End of the whole cook in server-time milliseconds; zero or a past value sends Update to the
    /// finished branch.
    /// </summary>
    long mOverTime;
    /// <summary>
    /// Whole cook duration in milliseconds, the divisor for OnHook progress; zero when the bot has
    /// no goods.
    /// </summary>
    long mNeedTime;
    bool mStartTimer;
    int mCompoundBotIdx;

    public int CompoundBotIdx { get { return mCompoundBotIdx; } }

    UILabel mSpeedNeedDiamond;

    public GameObject AddFoodBtn;

    public GameObject ReceiveFoodBtn;

    /// <summary>
    /// Only in OnKitchen mode is a sibling of AddSpeed named speeddiamond looked up for the
    /// speed-up cost; otherwise mSpeedNeedDiamond stays null and each use checks for that.
    /// </summary>
    void Awake()
    {
        MaxCapacity = GameSetting.Instance.KitchenWaitMaxCapacity;

        if (Type == ShowType.OnKitchen && AddSpeed != null)
        {
            Transform mobject = null;
            if ((mobject = AddSpeed.transform.parent.Find("speeddiamond")) != null)
            {
                mSpeedNeedDiamond = mobject.GetComponent<UILabel>();
            }

			
        }


    }

	/// <summary>
	/// Seconds since the last poll; starting at 1 makes the first Update after SetValue poll at
	/// once, and each poll resets it to zero.
	/// </summary>
	float mCount = 1.0f;
    public void SetValue(KitchenBotting compoundBot, UIEventListener.BoolDelegate pressGoodsDelegate)
	{
        WelbeDex.Classes.DataDesc.Serialize.Building mB = PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.Market);
        int coff = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(mB, WelbeDex.Classes.DataDesc.Serialize.Building.AttributeType.OnHookRewardTime);

        PrepareGoodsArray();

        mCompoundBotIdx = compoundBot.Idx;
        // Both lists are emptied so no ready time or food from an earlier bot carries into this
        // one.
        if (OverTimeList == null)
            OverTimeList = new List<long>();
        else
            OverTimeList.Clear();

        if (FoodList == null)
            FoodList = new List<WelbeDex.Classes.DataDesc.Serialize.Goods>();
        else
            FoodList.Clear();

        mOverTime = compoundBot.EndTime;
        // IsHaveHero only picks the OnHook busy or free panel; the hero cell follows whether the
        // lookup below returns a hero.
        bool IsHaveHero = compoundBot.HeroPos[0] >= 0;
        WelbeDex.Classes.DataDesc.Serialize.Hero mHero = null;

        mHero = PlayerPrefsBridge.Instance.GetHeroByPos(compoundBot.HeroPos[0]);
        BoxCollider mCollider = CopoundHero.GetComponent<BoxCollider>();
        if (mHero != null)
        {
            // Only the icon is kept; name, level, type and star row are hidden. A collider sized
            // to the icon is added the first time so the cell takes presses, and re-enabled on
            // later calls.
            CopoundHero.SetValue(mHero, false);
            CopoundHero.mHeroName.gameObject.SetActive(false);
            CopoundHero.mLv.gameObject.SetActive(false);
            CopoundHero.mType.gameObject.SetActive(false);
            CopoundHero.mStar[0].transform.parent.gameObject.SetActive(false);
            if (mCollider == null)
            {
                mCollider = CopoundHero.gameObject.AddComponent<BoxCollider>();
                mCollider.size = new Vector3(CopoundHero.mHeroIcon.width, CopoundHero.mHeroIcon.height, 0);
            }
            mCollider.enabled = true;
            CopoundHero.SetChoose(true);
        }
        else {
            // With no hero the icon is blanked and any collider disabled, so the empty cell
            // ignores presses.
            CopoundHero.mHeroIcon.mainTexture = null;
            CopoundHero.Hero = null;
            if (mCollider != null) mCollider.enabled = false;
        }

        int coffFoodTime = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(mB, WelbeDex.Classes.DataDesc.Serialize.Building.AttributeType.KitchenFoodTime);
        // The whole cook, in milliseconds as the end time (CompoundTime is in seconds), less the
        // food-time cut, as the hook's cook item counts it. A free slot has no goods.
        WelbeDex.Classes.DataDesc.Serialize.Goods food = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(compoundBot.GoodsIdx);
        mNeedTime = food == null ? 0 : food.CompoundTime * 1000L * compoundBot.GoodsAmount * (100 - coffFoodTime) / 100;
        BoxCollider bx = null;
        // The capacity here is the bot's own capacity, which sets how many cells are shown.
        CurCapacity = compoundBot.Capacity;
		// Cells below the capacity are reset empty with no tick and wired to the press handler,
		// adding a collider sized from the cell's UISprite when missing; the rest are hidden.
		// Capacity 3 shows cells 0 to 2 and hides 3 and 4.
		for (int i = 0; i < mGoods.Count; i++)
		{
            if (i < CurCapacity)
            {
                mGoods[i].SetValue(null);
                mGoods[i].Icon.mainTexture = null;
                mGoods[i].CountLabel.text = string.Empty;
                mGoods[i].TickIcon.gameObject.SetActive(false);
                mGoods[i].gameObject.SetActive(true);
                bx = mGoods[i].GetComponent<BoxCollider>();
                if (bx == null)
                {
                    bx = mGoods[i].gameObject.AddComponent<BoxCollider>();
                    UISprite te = mGoods[i].GetComponent<UISprite>();
                    if (te != null)
                    {
                        bx.size = new Vector3(te.width, te.height, 0);
                    }
                }
                if (bx != null) UIEventListener.Get(bx.gameObject).onPress = pressGoodsDelegate;
            }
            else
            {
                mGoods[i].gameObject.SetActive(false);
            }
		}

        

        // OnHook only swaps the busy and free panels; OnKitchen rebuilds the locks and resets the
        // state to None, which OnStateChange shows as the waiting view with the add button.
        if (Type == ShowType.OnHook)
        {
            Busy.SetActive(IsHaveHero);
            Free.SetActive(!IsHaveHero);
        }
        else
        {

            // At full capacity InitLockCount removes earlier clones and adds none, and the
            // template is then hidden, leaving no locks.
            if (compoundBot.Capacity >= MaxCapacity)
            {
                InitLockCount(compoundBot.Capacity);
                Lock.SetActive(false);
            }
            else
            {
                InitLockCount(compoundBot.Capacity);
            }

            mWorkType = WorkType.None;
            OnStateChange();
        }

        // Repositions the grid after cells were shown or hidden so the visible ones close up.
        CookingListParent.enabled = true;
        CookingListParent.repositionNow = true;

        mStartTimer = true;
        
    }

    /// <summary>
    /// In OnKitchen mode an empty OverTimeList clears progress, ticks and speed-up controls and
    /// stops the timer before any polling; otherwise the first pass moves None to OnCompoud.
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
                        Filled.fillAmount = 0;

                    if (Slider != null)
                        Slider.value = 0;

                    for (int i = 0; i < mGoods.Count; i++)
                    {
                        if (mGoods[i].gameObject.activeSelf && mGoods[i].Icon.mainTexture != null)
                        {
                            mGoods[i].TickIcon.gameObject.SetActive(false);
                        }
                    }

                    AddSpeed.SetActive(false);
                    Full.SetActive(false);
                    mStartTimer = false;

                    if (mSpeedNeedDiamond != null)
                    {
                        mSpeedNeedDiamond.gameObject.SetActive(false);
                    }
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
                if (mOverTime > 0 && mOverTime - GameClient.ServerTime > 0)//未完成
                {
                    // OnHook draws progress of the whole cook: with mNeedTime 120000 and 30000 ms
                    // left, fill and slider are 1 - 30000/120000 = 0.75. The slider's right edge
                    // stays hidden until the finished branch sets it back to sliced.
                    if (Type == ShowType.OnHook)
                    {
                        if (Filled != null)
                        {
                            // mNeedTime is the whole cook's time that SetValue counts.
                            Filled.fillAmount = 1.0f - (float)(mOverTime - GameClient.ServerTime) / (float)mNeedTime;
                        }

                        if (Slider != null)
                        {
                            Slider.value = 1.0f - (float)(mOverTime - GameClient.ServerTime) / (float)mNeedTime;
                            if (Slider.foregroundWidget is UISprite)
                            {
                                (Slider.foregroundWidget as UISprite).rightType = UISprite.AdvancedType.Invisible;
                            }
                            else
                            {
                                (Slider.foregroundWidget as UITexture).rightType = UISprite.AdvancedType.Invisible;
                            }
                        }

                        LeftTime.text = LTLocalization.Get(920620035, GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
                        LeftTime.maxLineCount = 2;
                    }

                    // Each ready entry sets CanGet, ticking its cell in OnHook; in OnKitchen the
                    // first entry not yet ready goes to PushQueue and the scan stops, so at most
                    // one queue refresh runs per poll.
                    for (int i = 0; i < mGoods.Count; i++)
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
                    // Finished: progress is full, the timer stops, the state becomes Over and
                    // every cell showing an icon is ticked; only OnKitchen refreshes the controls.
                    if (Filled != null)
                    {
                        Filled.fillAmount = 1.0f;
                    }

                    if (Slider != null)
                    {
                        Slider.value = 1.0f;
                        if (Slider.foregroundWidget is UISprite)
                        {
                            (Slider.foregroundWidget as UISprite).rightType = UISprite.AdvancedType.Sliced;
                        }
                        else
                        {
                            (Slider.foregroundWidget as UITexture).rightType = UISprite.AdvancedType.Sliced;
                        }
                    }

                    Full.SetActive(true);
                    mStartTimer = false;
                    LeftTime.text = string.Empty;

                    mWorkType = WorkType.Over;
                    if (Type == ShowType.OnKitchen)
                    {
                        OnStateChange();
                    }

                    for (int i = 0; i < mGoods.Count; i++)
                    {
                        if (mGoods[i].gameObject.activeSelf && mGoods[i].Icon.mainTexture != null)
                        {
                            mGoods[i].TickIcon.gameObject.SetActive(true);
                        }
                    }
                }

                mCount = 0;
            }
            else
            {
                mCount += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Rotates the queue so the food at index num sits in the first cell; cell i shows food num+i,
    /// and past the list's end earlier foods in reverse, ticked. With four foods and num 2, cells 0
    /// to 3 show foods 2, 3, 1, 0, the last two ticked. Counts show the configured
    /// KitchenFoodAmount.
    /// </summary>
    void PushQueue(int num)
    {
        for (int i = 0; i < FoodList.Count; i++)
        {
            if (num + i < FoodList.Count)
            {
                mGoods[i].SetValue(FoodList[num + i]);
                mGoods[i].CountLabel.text = GameSetting.Instance.KitchenFoodAmount.ToString();
            }
            else
            {
                if (FoodList.Count - i - 1 >= 0)
                {
                    mGoods[i].SetValue(FoodList[FoodList.Count - i - 1]);
					mGoods[i].CountLabel.text = GameSetting.Instance.KitchenFoodAmount.ToString();
                    mGoods[i].TickIcon.gameObject.SetActive(true);
                }
            }
        }

        // Time and slider cover only the current food: sumTime is its CompoundTime in milliseconds
        // with no food-time cut, so CompoundTime 60 and 15000 ms left gives 1 - 15000/60000 =
        // 0.75.
        LeftTime.text = GUIBridge.ConvertToTimeString(OverTimeList[num], GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);

        long sumTime = (FoodList[num] as WelbeDex.Classes.DataDesc.Serialize.Item).CompoundTime * 1000;
        Slider.value = 1.0f - (float)(OverTimeList[num] - GameClient.ServerTime) / sumTime;
        if (Slider.foregroundWidget is UISprite)
        {
            (Slider.foregroundWidget as UISprite).rightType = UISprite.AdvancedType.Invisible;
        }
        else
        {
            (Slider.foregroundWidget as UITexture).rightType = UISprite.AdvancedType.Invisible;
        }

        OnStateChange();
    }

    /// <summary>
    /// CanGet and Over show the receive view with the number of entries whose ready time has
    /// passed, unless OverTimeList is empty, when the state falls back to None and returns before
    /// changing any view. None and OnCompoud show the waiting view, None with the add button,
    /// OnCompoud with the cancle child instead.
    /// </summary>
    private void OnStateChange()
    {
        if (mWorkType == WorkType.CanGet ||
              mWorkType == WorkType.Over)
        {
            if (OverTimeList.Count <= 0)
            {
                mWorkType = WorkType.None;
                if (mSpeedNeedDiamond != null)
                {
                    if (mSpeedNeedDiamond.gameObject.activeSelf)
                    {
                        mSpeedNeedDiamond.gameObject.SetActive(false);
                    }
                }
                return;
            }

            CanGet.SetActive(true);
            ReceiveFoodBtn.SetActive(true);
            ReceiveFoodBtn.transform.localScale = Vector3.one;
            Waiting.SetActive(false);
            int count = 0;
            for (int i = 0; i < OverTimeList.Count; i++)
            {
                if (GameClient.ServerTime - OverTimeList[i] >= 0)
                {
                    count++;
                }
            }
            (CanGet.GetComponentInChildren<UILabel>()).text = string.Empty + count;
        }
        else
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
        //加速，食堂有食物在做，但是不是当前工作的界面，需要提供加速的功能
        if (mWorkType == WorkType.OnCompoud || mWorkType == WorkType.CanGet)
        {
            AddSpeed.SetActive(true);

            // The cost comes from the first entry not yet ready; one due exactly now still counts.
            for (int i = 0; i < OverTimeList.Count; i++)
            {
                if (GameClient.ServerTime - OverTimeList[i] <= 0)
                {
                    long timeLeft = OverTimeList[i] - GameClient.ServerTime;
                    //显示提醒信息
                    if (mSpeedNeedDiamond != null)
                    {
                        if (!mSpeedNeedDiamond.gameObject.activeSelf)
                        {
                            mSpeedNeedDiamond.gameObject.SetActive(true);
                        }
                        //根据时间最少那项显示钻石数
                        WelbeDex.Classes.DataDesc.Serialize.Item mItem = (FoodList[i] as WelbeDex.Classes.DataDesc.Serialize.Item);
                        // Integer math left to right: timeLeft 90000, ShortenTime 30 and
                        // ShortenTimeGold 2 give 90000/30 = 3000, times 2 = 6000, over 1000 = 6,
                        // dropping any remainder at each step.
                        mSpeedNeedDiamond.text = LTLocalization.Get(920000009, timeLeft / mItem.ShortenTime * mItem.ShortenTimeGold / 1000);
                        mSpeedNeedDiamond.MakePixelPerfect();
                    }
                    break;
                }
            }
        }
        else
        {
            AddSpeed.SetActive(false);
            if (mSpeedNeedDiamond != null)
            {
                if (mSpeedNeedDiamond.gameObject.activeSelf)
                {
                    mSpeedNeedDiamond.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the template Lock as lock_0 and destroys every other sibling whose name contains
    /// lock_, so repeated calls don't pile up clones; DestroyImmediate removes them before the grid
    /// repositions.
    /// </summary>
    void InitLockCount(int curCapacity)
    {
        Lock.name = "lock_" + 0;
        UIEventListener.Get(Lock).onClick = ShowUnLockTips;

        GameObject go;
        Transform mParent = Lock.transform.parent;

        List<GameObject> mDels = new List<GameObject>();
        for (int i = 0; i < mParent.childCount; i++)
        {
            if (mParent.GetChild(i).name.Contains("lock_") && mParent.GetChild(i) != Lock.transform)
            {
                mDels.Add(mParent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < mDels.Count; i++)
            DestroyImmediate(mDels[i]);
        mDels.Clear();

        // Clones MaxCapacity - curCapacity - 1 more, so with 5 and 2 the clones lock_1 and lock_2
        // join lock_0; each shows the unlock tip when clicked.
        for (int i = 1; i < MaxCapacity - curCapacity; i++)
        {
            go = Instantiate(Lock) as GameObject;
            go.transform.parent = mParent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            go.name = "lock_" + i;
            UIEventListener.Get(go).onClick = ShowUnLockTips;
        }
        if(mParent.GetComponent<UIGrid>())
            mParent.GetComponent<UIGrid>().Reposition();
    }

    void ShowUnLockTips(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920620036));
    }

    /// <summary>
    /// Hides the name and fragment background of the first cell only.
    /// </summary>
    void ProcessCurCookingFood()
    {
        mGoods[0].Name.gameObject.SetActive(false);
        mGoods[0].FragmentBg.gameObject.SetActive(false);
    }

    void ProcessWaitToCookingFood()
    {
        for (int i = 0; i < mGoods.Count; i++)
        {
            mGoods[i].CountLabel.fontSize = 28;
            mGoods[i].Name.gameObject.SetActive(false);
            mGoods[i].FragmentBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs once per component: builds five cells under CookingListParent, named -1 to 3 from i -
    /// 1, kept in sibling order with unit scale, font size 28 and no name or fragment background.
    /// </summary>
    void PrepareGoodsArray()
    {
        if (mGoods != null)
            return;

        mGoods = GUIBridge.Instance.CreateGoodsElementList(CookingListParent.transform, 5); 
        for (int i = 0; i < 5; i++)
        {
            mGoods[i].name = (i - 1).ToString();

            mGoods[i].transform.parent = CookingListParent.transform;
            mGoods[i].transform.SetSiblingIndex(i);
            mGoods[i].transform.localScale = Vector3.one;
            mGoods[i].transform.localPosition = Vector3.zero;

            mGoods[i].CountLabel.fontSize = 28;
            mGoods[i].Name.gameObject.SetActive(false);
            mGoods[i].FragmentBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Empties and drops both lists when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (OverTimeList != null)
        {
            OverTimeList.Clear();
            OverTimeList = null;
        }
        if (FoodList != null)
        {
            FoodList.Clear();
            FoodList = null;
        }
    }

    public enum ShowType { OnHook, OnKitchen }
    /// <summary>
    /// None is idle, OnCompoud cooking, CanGet at least one entry ready, Over the whole cook
    /// finished.
    /// </summary>
    public enum WorkType { None, OnCompoud, CanGet, Over }
}
