/*
 * Drives the player's top bar and the flow for adding vigor. It opens a tips panel that offers
 * either a diamond purchase or the use of a vigor bag item, asks for confirmation through warning
 * dialogs, and sends the request packet. The server replies go to the handlers registered in
 * Awake. The player's purchase count, read from PlayerPrefsBridge, is the index into two parallel
 * GameSetting tables, one for cost and one for amount, and IsCanBuy guards that index. Each reply
 * handler refreshes the vigor display, closes the panel held in mAddVigorTipsView, restores the
 * top bar and then runs the callback set through SetAfterDelegate.
 */
using UnityEngine;

public class UI_TopController : MonoBehaviour
{

    /// <summary>
    /// Top bar view that every method here drives; only UpdatePlayerInfo checks it for null.
    /// </summary>
    public UI_Top_Logic MyVeiw;
    /// <summary>
    /// Panel opened by ShowAddVigorTips; each path here that calls ClosedUI on it sets it back to
    /// null afterwards, so later closes skip it.
    /// </summary>
    private UI_AddVigorTips_Logic mAddVigorTipsView = null;
    public UI_AddVigorTips_Logic AddVigorTipsView { get { return mAddVigorTipsView; } }
    protected void Awake()
    {
        // Both handlers are bound to this instance: the buy reply goes to S2C_BuyVigor and the bag
        // reply goes to S2C_UseVigorBag.
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.SPC_VIGOR_SUB, (short)WelbeDex.Classes.Net.Protocol.SubProtocol.VIGOR.BUY_VIGOR, S2C_BuyVigor);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.SPC_VIGOR_SUB, (short)WelbeDex.Classes.Net.Protocol.SubProtocol.VIGOR.GET_BAG_VIGOR, S2C_UseVigorBag);
    }

    /// <summary>
    /// 检查是否还可购买体力
    /// </summary>
    public bool IsCanBuy()
    {
        // 已达最大限制
        if (PlayerPrefsBridge.Instance.BuyVigorAmount >= GameSetting.Instance.BuyVigorCost.Length
            || (PlayerPrefsBridge.Instance.BuyVigorAmount >= GameSetting.Instance.BuyVigorNum.Length))
        {
            // BuyVigorAmount is the next index into both BuyVigorCost and BuyVigorNum, so it must
            // be below the shorter length. For example, with 5 costs and 4 amounts, a count of 4
            // already ends here.
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(LocalizationIndex.VigorIsLimited));
            return false;
        }

        return true;
    }

    /// <summary>
    /// 显示确认增加体力页面
    /// </summary>
    public void ShowAddVigorTips(BaseApp baseApp, UIEventListener.VoidDelegate onCloseDelegate, UIEventListener.VoidDelegate reciveLobbyVigorDelegate = null, int lobbyVigor = 0)
    {
        // Shows the top bar through the shared controller on GUIBridge before the panel is opened.
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        // The panel is opened synchronously under the UI root; if this yields null, nothing else
        // happens and mAddVigorTipsView keeps its earlier value.
        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AddVigorTips, GUIBridge.UI_Root);
        if (go != null)
        {
            // A new logic component is added to each opened panel object.
            mAddVigorTipsView = go.AddComponent<UI_AddVigorTips_Logic>();

            // Despite its name, this holds the Vip record for the player's current VIP level; its
            // BuyVigorAmount is passed next to the player's used purchase count.
            WelbeDex.Classes.DataDesc.Serialize.Vip nextLevelVip = WelbeDex.Classes.DataDesc.Serialize.Vip.VipFetcher.GetVipCopy(PlayerPrefsBridge.Instance.VIP);

            // The top-left info and the add button stay hidden while the panel is open;
            // _OnCloseStorageBagDelegate and the reply handlers bring them back.
            MyVeiw.HideLeftTopInfo();
            MyVeiw.HideAddValueBtn();

            WelbeDex.Classes.DataDesc.Serialize.Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(GameSetting.Instance.VigorBagGoodsId);
            // A missing goods entry and a non-positive count both give 0 bags.
            int vigorbagCount = goods != null && goods.Count > 0 ? goods.Count : 0;

            // Indexing by BuyVigorAmount requires it to be within both tables, which IsCanBuy
            // checks. The panel receives _OnBuyVigor and _OnUseVigorBag as its button callbacks,
            // together with the caller's close and lobby-vigor delegates.
            mAddVigorTipsView.OpenUI(PlayerPrefsBridge.Instance.Vigor, lobbyVigor,
                GameSetting.Instance.BuyVigorCost[PlayerPrefsBridge.Instance.BuyVigorAmount], GameSetting.Instance.BuyVigorNum[PlayerPrefsBridge.Instance.BuyVigorAmount],
                PlayerPrefsBridge.Instance.TotalDiamond, PlayerPrefsBridge.Instance.BuyVigorAmount, nextLevelVip.BuyVigorAmount, vigorbagCount, GameSetting.Instance.VigorBagRecoverAmout,
                reciveLobbyVigorDelegate,
                _OnBuyVigor, onCloseDelegate, _OnUseVigorBag);
        }
    }

    /// <summary>
    /// Close path for the tips panel: restores the top bar and the add button, and closes the panel
    /// only if one is open, since it is null-checked.
    /// </summary>
    public void _OnCloseStorageBagDelegate(GameObject btn)
    {
        MyVeiw.ShowLeftTopInfo();

        MyVeiw.ActiveAddValueBtn();

        if (mAddVigorTipsView != null)
        {
            mAddVigorTipsView.ClosedUI();
            mAddVigorTipsView = null;
        }

        MyVeiw.ShowUI();
        MyVeiw.ShowLeftTopInfo();
    }

    /// <summary>
    /// 买体力
    /// </summary>
    private void _OnBuyVigor(GameObject btn)
    {
        // Only asks for confirmation. The dialog's buy button calls _OnCostDiamondAddVigor, and
        // the message shows the amount and diamond cost at the current purchase index.
        GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(LocalizationIndex.AddVigorConfirmTitle),
                                           LTLocalization.Get(LocalizationIndex.AddVigorConfirmMsg, GameSetting.Instance.BuyVigorNum[PlayerPrefsBridge.Instance.BuyVigorAmount], GameSetting.Instance.BuyVigorCost[PlayerPrefsBridge.Instance.BuyVigorAmount]),
                                           LTLocalization.Get(LocalizationIndex.MoreVigorVipTips),
                                           LTLocalization.Get(LocalizationIndex.BuyButtonTitle),
                                           LTLocalization.Get(LocalizationIndex.CloseButtonTitle),
                                           _OnCostDiamondAddVigor, GUIBridge.Instance._OnCloseWarningTipsDelegate);
    }

    /// <summary>
    /// 用体力包
    /// </summary>
    private void _OnUseVigorBag(GameObject btn)
    {
        // The bag count is read again at click time instead of using the value given to the panel
        // when it opened.
        WelbeDex.Classes.DataDesc.Serialize.Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(GameSetting.Instance.VigorBagGoodsId);
        int vigorbagCount = goods != null && goods.Count > 0 ? goods.Count : 0;

        // With at least one bag, a dialog confirms use through _OnUseVigorBagAddVigor; with none,
        // only a system tip is shown and nothing is sent.
        if (vigorbagCount > 0)
        {
            GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(LocalizationIndex.UsedVigorBagTitle),
                                               LTLocalization.Get(LocalizationIndex.UsedVigor, GameSetting.Instance.VigorBagRecoverAmout),
                                               LTLocalization.Get(LocalizationIndex.UsedVigorNotEnoughTips),
                                               LTLocalization.Get(LocalizationIndex.BuyButtonTitle),
                                               LTLocalization.Get(LocalizationIndex.CloseButtonTitle),
                                               _OnUseVigorBagAddVigor, GUIBridge.Instance._OnCloseWarningTipsDelegate);
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(LocalizationIndex.GetVigorBagTips));
        }
    }

    /// <summary>
    /// 花费钻石增加体力
    /// </summary>
    private void _OnCostDiamondAddVigor(GameObject btn)
    {
        // Closes the confirmation dialog first, whatever the diamond check decides.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        int diamond = GameSetting.Instance.BuyVigorCost[PlayerPrefsBridge.Instance.BuyVigorAmount];
        int vigor = GameSetting.Instance.BuyVigorNum[PlayerPrefsBridge.Instance.BuyVigorAmount];
        GameApp gameApp = null;
        UIEventListener.VoidDelegate GotoBuyDiamond = null;
        // The buy-diamond shortcut comes from the current scene app: GameApp and WorldApp each
        // supply one, and any other app leaves it null. gameApp stays null unless the scene app is
        // a GameApp.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            gameApp = (GameApp)SceneBridge.Instance.BaseApp;
            GotoBuyDiamond = gameApp.GotoBuyDiamond;
        }
        else if (SceneBridge.Instance.BaseApp is WorldApp)
        {
            GotoBuyDiamond = ((WorldApp)SceneBridge.Instance.BaseApp).GotoBuyDiamond;
        }
        // The buy packet is sent only when CheckIfDiamondFit returns true for the cost at the
        // current index. The packet is built without arguments, and its reply arrives in
        // S2C_BuyVigor.
        if (GUIBridge.CheckIfDiamondFit(diamond, GotoBuyDiamond))
        {
            WelbeDex.Classes.Net.Protocol.SendPacket packet = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.BuyVigor();
            NetworkApp.Instance.SendMessage(packet);

            if (gameApp != null)
            {
                // In a GameApp, its own buy-vigor UI is closed right after sending, before the
                // reply arrives.
                gameApp._OnCloseBuyVigor(null);
            }
        }
    }

    /// <summary>
    /// 用背包的体力药物
    /// </summary>
    private void _OnUseVigorBagAddVigor(GameObject btn)
    {
        // No local check is made here; _OnUseVigorBag already required at least one bag before
        // showing the dialog that leads here.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        WelbeDex.Classes.Net.Protocol.SendPacket packet = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.VigorBag();
        NetworkApp.Instance.SendMessage(packet);

        // Turns the message collider state on before the reply; S2C_UseVigorBag turns it off again
        // once the reply is parsed.
        GUIBridge.Instance.SetMsgColliderState(true, 20.0f);
    }
    /// <summary>
    /// 花钻石获得体力后的回应
    /// </summary>
    public void S2C_BuyVigor(System.IO.BinaryReader ios)
    {
        // Parses the reply before any UI work; the added vigor it carries is the value the top bar
        // refreshes with.
        WelbeDex.Classes.Net.Protocol.NetPacket.BuyVigor packet = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.BuyVigor(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);

        MyVeiw.RefreshVigorValue(packet.S_AddVigor, Vector2.zero);

        // A GameApp gets its top-left info back; a MultiBaseApp runs its own add-vigor close
        // delegate instead; any other app gets neither.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            MyVeiw.ShowLeftTopInfo();
        }
        else if (SceneBridge.Instance.BaseApp is MultiBaseApp)
        {
            ((MultiBaseApp)SceneBridge.Instance.BaseApp).OnCloseAddVigorDelegate(null);
        }
        if (mAddVigorTipsView != null)
        {
            mAddVigorTipsView.ClosedUI();
            mAddVigorTipsView = null;
        }

        // Re-enables the add button, then refreshes every player stat from PlayerPrefsBridge
        // through the shared controller.
        MyVeiw.ActiveAddValueBtn();
        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        // The after-buy callback is not cleared after running, so it fires on every later buy
        // reply until SetAfterDelegate replaces it.
        if (onAfterBuyDelegate != null)
            onAfterBuyDelegate(null);
    }

    /// <summary>
    /// 用背包的体力药物获得体力后的回应
    /// </summary>
    public void S2C_UseVigorBag(System.IO.BinaryReader ios)
    {
        // Follows the same flow as S2C_BuyVigor, except that the panel is closed before the vigor
        // refresh and a GameApp also has _OnCloseBuyVigor run here.
        WelbeDex.Classes.Net.Protocol.NetPacket.VigorBag packet = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.VigorBag(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        if (mAddVigorTipsView != null)
        {
            mAddVigorTipsView.ClosedUI();
            mAddVigorTipsView = null;
        }
        MyVeiw.RefreshVigorValue(packet.S_AddVigor, Vector2.zero);
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp)._OnCloseBuyVigor(null);
            MyVeiw.ShowLeftTopInfo();
        }
        else if (SceneBridge.Instance.BaseApp is MultiBaseApp)
        {
            ((MultiBaseApp)SceneBridge.Instance.BaseApp).OnCloseAddVigorDelegate(null);
        }

        MyVeiw.ActiveAddValueBtn();
        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        // Like the after-buy callback, this one stays set and runs on every later bag reply.
        if (onAfterUseDelegate != null)
            onAfterUseDelegate(null);
    }

    /// <summary>
    /// Needs both the view and the House building; if either is null, the top bar is left
    /// unchanged.
    /// </summary>
    public void UpdatePlayerInfo()
    {
        WelbeDex.Classes.DataDesc.Serialize.Building building = PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.House);
        if (MyVeiw != null && building != null)
            MyVeiw.UpdatePlayerInfo(building.Level,
                PlayerPrefsBridge.Instance.VIP, PlayerPrefsBridge.Instance.Gold, 
                PlayerPrefsBridge.Instance.TotalDiamond, PlayerPrefsBridge.Instance.Vigor, PlayerPrefsBridge.Instance.MaxVigor,
                PlayerPrefsBridge.Instance.Fragment, PlayerPrefsBridge.Instance.Luck, PlayerPrefsBridge.Instance.PvpTicket);
    }

    /// <summary>
    /// Refreshes only the diamond figure, without the building lookup that UpdatePlayerInfo needs.
    /// </summary>
    public void UpdateDiamond()
    {
        MyVeiw.UpdateDiamond(PlayerPrefsBridge.Instance.TotalDiamond);
    }

    /// <summary>
    /// Callbacks run at the end of S2C_BuyVigor and S2C_UseVigorBag; a null value means nothing
    /// extra runs.
    /// </summary>
    UIEventListener.VoidDelegate onAfterBuyDelegate = null;
    UIEventListener.VoidDelegate onAfterUseDelegate = null;
    /// <summary>
    /// Replaces both callbacks at once; passing null for one clears it.
    /// </summary>
    public void SetAfterDelegate(UIEventListener.VoidDelegate AfterBuyDelegate, UIEventListener.VoidDelegate AfterUseDelegate)
    {
        onAfterBuyDelegate = AfterBuyDelegate;
        onAfterUseDelegate = AfterUseDelegate;
    }
}
