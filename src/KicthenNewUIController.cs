/*
 * Drives the kitchen cooking screen: it opens the view panel, hands it button callbacks, sends
 * cooking requests to the server and refreshes the view when the replies arrive. Awake registers
 * four response handlers. Each user action sends a request and switches the message collider state
 * on, and the matching S2C handler switches it off and rebuilds the kitchen list. The view field
 * is set by OpenKitchenUI, and the cooking-station field is set when a station button is clicked
 * and read again in the confirm and response steps, so those handlers expect that earlier step to
 * have run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Manager;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataNotifier;

public class KicthenNewUIController : MonoBehaviour {

    private GameApp mGameApp;
    private UI_KitchenNew_Logic mKitchenNewView;

    /// <summary>
    /// Found from the clicked button's grandparent in _OnAddSpeedTime and
    /// _OnReciveCompoundDelegate, so the station clicked last is the one later shortened or
    /// updated.
    /// </summary>
    private UI_KitchenNew_Temp_Logic mKitchenNewTemp;		// 引用烹饪台指针

    void Awake()
    {
        // Handlers are registered per protocol type before any request can be sent, so every reply
        // below has a receiver.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Normal, 
                                                    (short)ProtocolDataType.ReceiveCompoundGoods, 
                                                    new ServPacketHander(S2C_ReceiveCompoundGoods));
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Normal, 
                                                    (short)ProtocolDataType.AddCompoundGoods, 
                                                    new ServPacketHander(S2C_AddCompoundGoods));	
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Normal, 
                                                     (short)ProtocolDataType.ExpandCompoundQueue, 
                                                     new ServPacketHander(S2C_ExpandCompoundQueue));

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Normal, 
                                                     (short)ProtocolDataType.ShortenCompoundGoods, 
                                                     new ServPacketHander(S2C_ShortenCompoundGoods));
    }

    //主界面打开厨房界面
    public void OpenKitchenUI(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
    {
        // Kept for later callbacks: OnGotoBuyGold, the diamond checks and S2C_ReceiveCompoundGoods
        // all dereference it.
        mGameApp = app;
        mGameApp.HideLobbyUI();

        GameObject panel = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Kitchen, GUIBridge.UI_Root);
        if(null != panel)
        {
            GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
            // A new logic component is added to the panel on each successful open; from then on
            // IsUIActive reports true.
            mKitchenNewView = panel.AddComponent<UI_KitchenNew_Logic>();
            // The argument order decides which callback each view button gets: choose food, close,
            // expand queue, speed up, show goods info, receive reward.
            mKitchenNewView.OpenUI(_ChooseCookFood,                  //chenck cook food
                                   onClosedDelegate,
                                   this._OnFreeQueueDelegate,        //expand queue
                                   this._OnAddSpeedTime,
                                   this.ShowKitchenGoodsGuideDelegate,    //show goods
                                   this._OnReciveCompoundDelegate     //receive sweet
                                  );
            
            GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        }
    }

    /// <summary>
    /// The clicked object's name is read as a goods id, e.g. "1203" gives 1203; a non-numeric name
    /// or an id of zero or less does nothing.
    /// </summary>
    void ShowKitchenGoodsGuideDelegate(GameObject obj)
    {
        int goodId = 0;
        if(int.TryParse(obj.name, out goodId))
        {
            if(goodId > 0)
            {
                Goods good = PlayerPrefsBridge.Instance.GetGoodsById(goodId);
                if(null == good)
                {
                    // Goods the player does not hold are shown with a count of 0.
                    mGameApp.ShowGoodsGuideInfo(null, 0, (int)goodId);
                }
                else
                {
                    mGameApp.ShowGoodsGuideInfo(null, good.Count, (int)goodId);
                }
            }
        }
    }

    public bool IsUIActive
    {
        // Only tests that a view was ever created; ClosedKicthenUI does not clear the field, so
        // this stays true after closing.
        get { return null != mKitchenNewView; }
    }

    void OnDestroy()
    {
        // Closes the view before dropping the app reference, so CloseUI runs while the controller
        // still exists.
        ClosedKicthenUI(null);
        mGameApp = null;
    }
    
    /// <summary>
    /// 点击关闭出门界面
    /// </summary>
    public void ClosedKicthenUI(GameObject btn)
    {
        if (null != mKitchenNewView)
        {
            mKitchenNewView.CloseUI();
        }
    }

    /// <summary>
    /// Sends the C2 s_ AddCompoundGoods.
    /// </summary>
    private void _ChooseCookFood(GameObject obj)
    {
        int pos = -1;
        if(null != mKitchenNewView)
        {
            // Index of the selected cooking station in the compound notification list.
            pos = mKitchenNewView.CookFoodView.FoodKitchenPos;
            List<Notification> notifyList = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.NT_Compound);
            KitchenBotting notify = null;
            // A station index not below the list count leaves notify null, and no request is sent.
            if(notifyList.Count > pos)
            {
                notify = (KitchenBotting)notifyList[pos];
            }

            if(null != notify)
            {
                int foodIdx = mKitchenNewView.CookFoodView.ChooseFood.Idx;
                int foodNum = mKitchenNewView.CookFoodView.KitchenFoodNum;
                // Total gold is the per-item price times the amount, e.g. 50 gold × 3 items = 150.
                int cost = mKitchenNewView.CookFoodView.ChooseFood.CompoundGold * foodNum;
                // The request goes out only when the gold check passes; otherwise OnGotoBuyGold is
                // the fallback the check is given.
                if(GUIBridge.CheckIfGoldFit(cost, OnGotoBuyGold))
                {
                    NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.AddCompoundGoods(pos, foodIdx, foodNum));
                    GUIBridge.Instance.SetMsgColliderState(true);
                }
            }
        }
    }

    void OnGotoBuyGold(GameObject btn)
    {
        // The kitchen is closed before leaving for the gold purchase screen.
        this.ClosedKicthenUI(null);
        mGameApp.GotoBuyGold(btn);
    }

    void S2C_AddCompoundGoods(BinaryReader ios)
    {
        GUIBridge.Instance.SetMsgColliderState(false);
        NetPacket.AddCompoundGoods packet = ProtocolBridge.Instance.AddCompoundGoods(ios);
        // The list is rebuilt from the locally stored notifications, and the top bar is refreshed
        // because gold was spent.
        mKitchenNewView.InitKitchList();


        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    /// <summary>
    /// 钻石或者烹饪台
    /// </summary>
    /// <param name="obj">Button.</param>
    void _OnFreeQueueDelegate(GameObject obj)
    {		
        int vip = PlayerPrefsBridge.Instance.VIP;
        int queueLength = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.NT_Compound).Count;
        // When the queue already has the maximum number of stations, a tip is shown and nothing
        // else happens.
        if(queueLength == GameSetting.Instance.KitchenMaxCapacity)
        {
			GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010029));
			return;
        }

         int expandFund = GameSetting.Instance.ExpandCompoundQueueCost;
        // After the diamond check passes, a confirmation dialog opens whose confirm button calls
        // C2S_ExpandCompoundQueue.
        if(GUIBridge.CheckIfDiamondFit(expandFund, mGameApp.GotoBuyDiamond))
        {
            string tilte = LTLocalization.Get(928010030);
            string button1 = LTLocalization.Get(928010031,expandFund);
            string button2 = LTLocalization.Get(928010032);
            GUIBridge.Instance.ShowWarningTips(tilte,
                                               button1, 
                                               button2, 
                                               LTLocalization.Get(928010033), 
                                               LTLocalization.Get(928020063),
                                               this.C2S_ExpandCompoundQueue, 
                                               GUIBridge.Instance._OnCloseWarningTipsDelegate);
        }

    }

    void C2S_ExpandCompoundQueue(GameObject btn)
    {
        // Sends the expand request, then closes the confirmation dialog.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ExpandCompoundQueue());
        GUIBridge.Instance.SetMsgColliderState(true);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
    }

    void S2C_ExpandCompoundQueue(BinaryReader ios)
    {
        NetPacket.ExpandCompoundQueue packet = ProtocolBridge.Instance.ExpandCompoundQueue(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        // Rebuilding the list shows the newly added station.
        mKitchenNewView.InitKitchList();
    }

    void _OnAddSpeedTime(GameObject btn)
    {
        // The speed-up button sits two levels below the station object, which carries the
        // station's logic component.
        mKitchenNewTemp = btn.transform.parent.parent.GetComponent<UI_KitchenNew_Temp_Logic>();
        if (null == mKitchenNewTemp)
        {
            LogListener.LogError("获取烹饪台失败!!");
            return;
        }

        // The cost is only displayed here; the diamond check happens when the dialog is confirmed.
        int fund = mKitchenNewTemp.ShortCost;
        string tilte = LTLocalization.Get(928010036);
        string button1 = LTLocalization.Get(928010037,fund);
        GUIBridge.Instance.ShowWarningTips(tilte,
                                           button1, 
                                           LTLocalization.Get(928010033), 
                                           LTLocalization.Get(928020063),
                                           this.C2S_ShortenCompoundGoods, 
                                           GUIBridge.Instance._OnCloseWarningTipsDelegate);
    }

    void C2S_ShortenCompoundGoods(GameObject btn)
    {
        // The dialog is closed first, whether or not the diamond check below passes.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        int cost = 0;
        if(null != mKitchenNewTemp)
        {

            cost = mKitchenNewTemp.ShortCost;
            // The cost is read again from the station, and the request is sent only if the player
            // has enough diamonds.
            if(GUIBridge.CheckIfDiamondFit(cost, mGameApp.GotoBuyDiamond))
            {
                int pos = mKitchenNewTemp.KitchenPos;
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ShortenCompoundGoods(pos));
                GUIBridge.Instance.SetMsgColliderState(true);
            }
        }
    }

    void S2C_ShortenCompoundGoods(BinaryReader ios)
    {
        NetPacket.ShortenCompoundGoods packet = ProtocolBridge.Instance.ShortenCompoundGoods(ios);
        GUIBridge.Instance.SetMsgColliderState(false);

        KitchenBotting botting = null;
        List<Notification> bottings = PlayerPrefsBridge.Instance.GetNotificationList(Notification.NType.NT_Compound);
        // A position not below the list count leaves botting null, and the station is updated with
        // null.
        if(bottings.Count > packet.CompoundPos)
        {
            botting = (KitchenBotting)bottings[(int)packet.CompoundPos];
        }

        // Updates only the station remembered from the click rather than rebuilding the whole
        // list.
        mKitchenNewTemp.SetKitchenTemp(packet.CompoundPos, botting);
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
	}

	/// <summary>
	/// Collecting a finished dish has no cost check; the request for the clicked station is sent at
	/// once.
	/// </summary>
	void _OnReciveCompoundDelegate(GameObject btn){
		mKitchenNewTemp = btn.transform.parent.parent.GetComponent<UI_KitchenNew_Temp_Logic>();
		if (null == mKitchenNewTemp)
		{
			LogListener.LogError("获取烹饪台失败!!");
			return;
		}

		int pos = mKitchenNewTemp.KitchenPos;
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveCompoundGoods(pos));
		GUIBridge.Instance.SetMsgColliderState(true);
	}

    void S2C_ReceiveCompoundGoods(BinaryReader ios)
    {
        NetPacket.ReceiveCompoundGoods packet = ProtocolBridge.Instance.ReceiveCompoundGoods(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        mKitchenNewView.InitKitchList();
        // The reward chest is shown when present; a missing chest is only logged.
        if(null != packet.S_Chest)
        {
            mKitchenNewView.ShowKitchenReward(packet.S_Chest);
        }
        else
        {
            LogListener.LogError("出错！烹饪获得宝箱为空！");
        }



        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        ///check task state.
        mGameApp.CheckInfoTipsByType(GameApp.RedStateType.DailyTask);
        mGameApp.CheckInfoTipsByType(GameApp.RedStateType.Achievement);
    }
}
