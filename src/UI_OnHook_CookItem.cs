/*
 * Shows one cooking slot's reward and progress. SetValue reads a kitchen bot, looks up its goods,
 * and stores the end time and a total duration cut by the market building's food-time percent.
 * Update then redraws the countdown and bar every third frame, and once the end time passes it
 * keeps reapplying the finished state. A bot with no goods index shows the free panel and stops
 * the polling.
 */
using UnityEngine;
using WelbeDex;
using WelbeDex.Classes.DataDesc;

public class UI_OnHook_CookItem : MonoBehaviour {

    public GameObject Free;
    public UIScrollBar BusyBar;
    public UI_Goods_Element RewardGoods;
    public UILabel RewardGoodsName;
    public UILabel RemainTime;
    public GameObject Full;

    long mItemTime;
    long mEndTime;
    bool mIsCooling;

    public void SetValue(KitchenBotting compoundBot, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        // The press handler is attached first, so it is set even when the slot is idle or the
        // goods lookup returns null.
        UIEventListener.Get(RewardGoods.gameObject).onPress = pressGoodsDelegate;

        WelbeDex.Classes.DataDesc.Serialize.Building mB = PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.Market);
        int coff = ((GameApp)SceneBridge.Instance.BaseApp).GetBuildingCoff(mB, WelbeDex.Classes.DataDesc.Serialize.Building.AttributeType.KitchenFoodTime);

        // A goods index of zero or below marks an idle slot; clearing mIsCooling stops Update from
        // touching the bar.
        if (compoundBot.GoodsIdx <= 0)
        {
            BusyBar.gameObject.SetActive(false);
            Free.SetActive(true);
            mIsCooling = false;
        }
        else
        {
            WelbeDex.Classes.DataDesc.Serialize.Item mItem = (WelbeDex.Classes.DataDesc.Serialize.Item)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(compoundBot.GoodsIdx);
            if (mItem != null)
            {
                mItem.Count = compoundBot.GoodsAmount;
                RewardGoods.SetValue(mItem);
                RewardGoodsName.text = mItem.Name;
                RewardGoods.CountLabel.text = string.Empty + compoundBot.GoodsAmount;

                mEndTime = compoundBot.EndTime;
                // In milliseconds, as the end time (CompoundTime is in seconds). Integer math: the
                // percent cut applies to the total time after multiplying, e.g. amount 3, coff 20
                // gives CompoundTime*1000*3*80/100. A coff of 100 or more makes this zero or negative.
                mItemTime = mItem.CompoundTime * 1000L * compoundBot.GoodsAmount * (100 - coff) / 100;
                mIsCooling = true;
                // At set time the foreground shows, with the finished sprite, only if the end time
                // has already passed; while cooking, Update switches it on at its next pass.
                if (BusyBar.foregroundWidget is UISprite)
                {
                    (BusyBar.foregroundWidget as UISprite).spriteName = mEndTime <= GameClient.ServerTime ? "guajijindu2" : "guajijindu1";
                    BusyBar.foregroundWidget.gameObject.SetActive(mEndTime <= GameClient.ServerTime);
                }
            }
        }
    }

    void Update()
    {
        // mIsCooling is never cleared here, so a finished slot keeps reapplying the full state
        // every third frame.
        if (mIsCooling && Time.frameCount % 3 == 0)
        {
            if (mEndTime <= GameClient.ServerTime)
            {
                RemainTime.gameObject.SetActive(false);
                Full.SetActive(true);
                BusyBar.barSize = 1.0f;
                if (BusyBar.foregroundWidget is UISprite)
                {
                    (BusyBar.foregroundWidget as UISprite).spriteName = "guajijindu2";
                }
            }
            else
            {
                string remainTimeStr = GUIBridge.ConvertToTimeString(mEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                RemainTime.text = LTLocalization.Get(920590053) + remainTimeStr;
                long remainTime = mEndTime - GameClient.ServerTime;
                // Fraction of the whole cook elapsed: with mItemTime 60000 and 15000 ms left,
                // (60000-15000)/60000 = 0.75.
                BusyBar.barSize = (float)(mItemTime - remainTime) / (float)mItemTime;
                BusyBar.foregroundWidget.gameObject.SetActive(true);
            }
        }
    }
}
