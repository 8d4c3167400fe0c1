/*
 * Drives one kitchen slot widget. SetKitchenTemp loads a KitchenBotting record into shared state
 * (item, mEndTime, mItemTime), fills the food icon and shows one of three buttons. Update then
 * runs a countdown against GameClient.ServerTime while mStartTimer is set, and switches to the
 * collect button when the end time passes. SetDelegate wires caller-supplied click handlers to the
 * three buttons, and ClearDelegate removes them.
 */
using UnityEngine;

using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.View.System;


public class UI_KitchenNew_Temp_Logic:MonoBehaviour {


    /// <summary>
    /// Fetched in Awake, and fetched again by the public methods if still null, so they work even
    /// when called before Awake.
    /// </summary>
    private UI_KitchenNew_Temp_View mKitchenView;

    /// <summary>
    /// Set only while an item is cooking; Update does nothing while it is false.
    /// </summary>
    private bool mStartTimer = false;

    /// <summary>
    /// Percentage cut of cook time, read from the workshop building's WorkshopCompoundTime
    /// coefficient and used when computing mItemTime.
    /// </summary>
    private int shortPercent;
    /// <summary>
    /// Full cook duration in milliseconds; it is the denominator of the progress bar.
    /// </summary>
    private long mItemTime;
    private long mEndTime;
    private Item item;

    /// <summary>
    /// Slot index from SetKitchenTemp, exposed read-only through KitchenPos.
    /// </summary>
    private int mKitchenPos;	
    public Item Food
    {
        get { return item; }
    }
    public int KitchenPos
    {
        get { return mKitchenPos; }
    }

    void Awake()
    {
        mKitchenView = gameObject.GetComponent<UI_KitchenNew_Temp_View>();
    }
    void Update()
    {
        if (mStartTimer)
        {
            // On finishing: show the collect button, stop the timer, clear the time text and draw
            // the bar full in a cyan tint.
            if (mEndTime <= GameClient.ServerTime)
            {
                ShowKitchenBtn(KitchenBtnType.GetFoodBtn);
                mStartTimer = false;
                mKitchenView.sliderTime.text = string.Empty;
                mKitchenView.sliderBar.value = 1.0f;
                mKitchenView.sliderBar.foregroundWidget.color = new Color(0.39215687f, 1, 1);
            }
            else
            {
                mKitchenView.sliderTime.text = GUIBridge.ConvertToTimeString(mEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                // Progress is the fraction already elapsed: with mItemTime 60000 and 15000 ms
                // left, the bar shows 1 - 0.25 = 0.75.
                mKitchenView.sliderBar.value = 1 - (float)(mEndTime - GameClient.ServerTime) / mItemTime;
                // Refreshed every frame because ShortCost falls as the remaining time shrinks.
                mKitchenView.DimondNum.text = ShortCost + string.Empty;
            }
        }
    }

    /// <summary>
    /// Each assignment replaces any handler already on that button.
    /// </summary>
    public void SetDelegate(UIEventListener.VoidDelegate addFoodDelegate, UIEventListener.VoidDelegate WaitFoodDelegate, UIEventListener.VoidDelegate GetFoodDelegate)
    {
        if (mKitchenView == null)
        {
            mKitchenView = gameObject.GetComponent<UI_KitchenNew_Temp_View>();
        }
        UIEventListener.Get(mKitchenView.AddFoodBtn).onClick = addFoodDelegate;
        UIEventListener.Get(mKitchenView.WaitFoodBtn).onClick = WaitFoodDelegate;
        UIEventListener.Get(mKitchenView.GetFoodBtn).onClick = GetFoodDelegate;
    }
    public void ClearDelegate()
    {
        if (mKitchenView == null)
        {
            mKitchenView = gameObject.GetComponent<UI_KitchenNew_Temp_View>();
        }
        UIEventListener.Get(mKitchenView.AddFoodBtn).onClick = null;
        UIEventListener.Get(mKitchenView.WaitFoodBtn).onClick = null;
        UIEventListener.Get(mKitchenView.GetFoodBtn).onClick = null;
    }

    /// <summary>
    /// 设置厨台数据
    /// </summary>
    /// <param name="pos">厨台编号</param>
    /// <param name="compoundBot">厨台数据</param>
    public void SetKitchenTemp(int pos,KitchenBotting compoundBot)
    {
        if (mKitchenView == null)
        {
            mKitchenView = gameObject.GetComponent<UI_KitchenNew_Temp_View>();
        }
        Building building = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Workshop);
        mKitchenPos = pos;
       
        mEndTime = compoundBot.EndTime;
        int buildNum = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(building, Building.AttributeType.DoubleRate);
        // A coefficient of -1 is shown as 0 in the double-chance label.
        buildNum = buildNum == -1 ? 0 : buildNum;
        mKitchenView.DoubleChance.text = LTLocalization.Get(920620051, new object[] { buildNum });
        shortPercent = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(building, Building.AttributeType.WorkshopCompoundTime);
        // The food icon's collider is turned off so the icon itself does not react to clicks.
        BoxCollider box = mKitchenView.FoodGood.gameObject.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = false;
        }

        // A GoodsIdx of zero or less means an empty slot: reset the bar and offer the add button.
        if (compoundBot.GoodsIdx <=0)
        {
            mStartTimer = false;
            mKitchenView.FoodGood.SetValue(null, false);
            mKitchenView.sliderBar.value = 0;
            mKitchenView.sliderBar.foregroundWidget.color = Color.white;
            mKitchenView.sliderTime.text = string.Empty;
            ShowKitchenBtn(KitchenBtnType.AddFoodBtn); 
        }
        else
        {
            item = (Item)Goods.GoodsFetcher.GetGoodsCopy(compoundBot.GoodsIdx);
            // If no item is found for the index, the timer and buttons are left as they were.
            if (item != null)
            {
                item.Count = compoundBot.GoodsAmount;
                mKitchenView.FoodGood.SetValue(item, false);
                // In milliseconds, as the end time (CompoundTime is in seconds). The full product is
                // divided by 100 last, so the cut applies to the whole time: 3 items with a 25
                // percent cut give CompoundTime*1000*3*75/100.
                mItemTime = item.CompoundTime * 1000L * compoundBot.GoodsAmount * (100 - shortPercent) / 100;
                mStartTimer = true;
				ShowKitchenBtn(KitchenBtnType.WaitFoodBtn);
            }
        }
    }
    /// <summary>
    /// Exactly one of the three buttons ends up active.
    /// </summary>
    private void ShowKitchenBtn(KitchenBtnType mtype)
    {
        mKitchenView.AddFoodBtn.SetActive(mtype == KitchenBtnType.AddFoodBtn);
        mKitchenView.WaitFoodBtn.SetActive(mtype == KitchenBtnType.WaitFoodBtn);
        mKitchenView.GetFoodBtn.SetActive(mtype == KitchenBtnType.GetFoodBtn);
    }

    /// <summary>
    /// Cost to skip the remaining time: remaining milliseconds divided by ShortenTime, times
    /// ShortenTimeGold, plus one. The result is 0 once the end time has passed.
    /// </summary>
    public int ShortCost
    {
        get{
           int cost = 0;
           if (mEndTime > GameClient.ServerTime)
            {
                long s = mEndTime - GameClient.ServerTime;
                cost = (int)(s / item.ShortenTime * item.ShortenTimeGold) + 1;
            }
            return cost;
        }
    }
    private enum KitchenBtnType
    {
        AddFoodBtn,
        WaitFoodBtn,
        GetFoodBtn,
    }
}
