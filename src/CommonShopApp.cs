/*
 * Runs the shared shop screen as a lazily created singleton. OpenUI stores the shop type and the
 * open and close callbacks, then asks the server for the stock. S2C_ShopInfo builds the UI from
 * the first reply and refreshes it from later ones. Buying goes through a confirmation tip:
 * _OnBuyGoodsDelegate sends the slot position and S2C_BoughtProduct updates that slot. A refresh
 * is checked against mRefreshCost before another stock request is sent with the refresh flag set.
 * Quitting drops the UI so the next stock reply builds a new one.
 */
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Utils;
using ElvaZoEngine.Net;
using UnityEngine;
using ProductType = WelbeDex.Classes.DataDesc.Serialize.Product.ProductType;

public class CommonShopApp 
{
    private static CommonShopApp mInstance = null;
    private UI_CommonShop_Logic mCommonShop;

    private ProductType mShopType;

    /// <summary>
    /// Diamond price of a refresh. It is set per shop type in S2C_ShopInfo and checked in
    /// _UnpackWarningDelegate.
    /// </summary>
    private int mRefreshCost;

    /// <summary>
    /// The shop element picked in the buy confirmation; it is read again when the purchase is
    /// confirmed.
    /// </summary>
    private UI_CommonShop_Element_View goodsObj;

    private UIEventListener.VoidDelegate mOpenDelegate;
    private UIEventListener.VoidDelegate mCloseDelegate;

    public CommonShopApp()
    {
        // Handlers for messages 47 and 48 are registered only when AppBridge exists; otherwise
        // shop replies wait for OpenUI, which registers them again on each open.
        if (AppBridge.Instance != null)
        {
            NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 47, S2C_ShopInfo);
            NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 48, S2C_BoughtProduct);
        }
    }

    public static CommonShopApp Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new CommonShopApp();
            }
            return mInstance;
        }
    }

    public void OpenUI(ProductType shopType, UIEventListener.VoidDelegate openDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        mOpenDelegate = openDelegate;
        mCloseDelegate = closeDelegate;
        mShopType = shopType;
        // Registered on each open (as CommonMailApp.Init): a logout replaces NetworkApp.
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 47, S2C_ShopInfo);
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 48, S2C_BoughtProduct);
        // false asks for the current stock; _OnRefreshShopDelegate sends the same request with
        // true.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ShopInfo(mShopType, false));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    public void OnPlayerCurrencyChanged()
    {
        if (mCommonShop != null)
        {
            mCommonShop.OnPlayerCurrencyChanged();
        }
    }

    /// <summary>
    /// Handles the reply both to opening and to refreshing. The collider state set by those
    /// requests is turned off here.
    /// </summary>
    private void S2C_ShopInfo(BinaryReader ios)
    {
        ShopInfo packet = ProtocolBridge.Instance.ShopInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        
        List<bool> sellouts;
        List<Product> productShow = CreateProductList(packet.S_ProductList, packet.S_IsBuy, out sellouts);
        long refreshTime = packet.S_RefreshTime;
        mShopType = packet.Type;
        // The Guild price comes from GameUtils using the reply's S_RefreshAmount, and Tower and
        // Normal cost 50. Any other type keeps whatever mRefreshCost held before.
        switch (mShopType)
        {
            case ProductType.Guild:
                mRefreshCost = GameUtils.GetGuildShopRefreshDiamond(packet.S_RefreshAmount);
                break;
            case ProductType.Tower:
                mRefreshCost = 50;
                break;
            case ProductType.Normal:
                mRefreshCost = 50;
                break;
            default:
                break;
        }
        int refreshCost = mRefreshCost;

        // The shop UI exists only between the first reply and _OnQuitShopDelegate, so
        // mOpenDelegate runs once per opening.
        if (mCommonShop == null)
        {
            GameObject shopUI = GUIBridge.Instance.OpenUISync(GUIBridge.UI_CommonShop, GUIBridge.UI_Root);
            if (shopUI == null)
            {
                LogListener.LogError("加载 [" + GUIBridge.UI_MultiDunShop + "] 失败！");
                return;
            }

            mCommonShop = shopUI.AddComponent<UI_CommonShop_Logic>();
            mCommonShop.OpenUI(productShow, sellouts, refreshTime, refreshCost, mShopType, _BuyGoodsWarningDelegate,
                               _UnpackWarningDelegate, _OnQuitShopDelegate, _OnRefreshShopDelegate);

            GUIBridge.Instance.TopController.MyVeiw.SetAssetBarTopMost(49);
            if (mOpenDelegate != null)
            {
                mOpenDelegate(null);
            }
        }
        else
        {
            if (packet.Type == mShopType)
            {
                mCommonShop.RefreshShop(productShow, sellouts, refreshTime, refreshCost, _BuyGoodsWarningDelegate);
            }
        }
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    private void S2C_BoughtProduct(BinaryReader ios)
    {
        // Replies that arrive after the shop is closed are ignored.
        if (mCommonShop == null)
        {
            return;
        }
        BuyProduct packet = ProtocolBridge.Instance.BuyProduct(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);

        int idx = packet.Idx;
        int goodsCount = packet.S_GoodsCount;
        int remain = packet.S_Remain;
        int pos = packet.Pos;
        bool isBuy = packet.S_IsBuy;
        LogListener.Log(string.Format("bought product idx = {0}, count = {1}, remain = {2}", idx, goodsCount, remain));

        // Only the slot at pos is updated, using the reply's remaining count and bought flag.
        mCommonShop.UpdateShopElement(pos, remain, isBuy);
    }

    private void _BuyGoodsWarningDelegate(GameObject btn)
    {
        // Kept in goodsObj so the confirm callback knows which element was chosen.
        goodsObj = NGUITools.FindInParents<UI_CommonShop_Element_View>(btn);
        if (goodsObj != null)
        {
            GameObject goods = goodsObj.Icon.gameObject;
            string name = "[F3DD02]" + goodsObj.Name.text + "[-]";
            string cast = "[F3DD02]" + goodsObj.Cast.text + "[-]";
            // Cost text that isn't a number is parsed as 0, so the tip shows -0.
            int castValue = 0;int.TryParse(goodsObj.Cast.text, out castValue);
            string titleName = LTLocalization.Get(920970007, new object[] { name });
            string detail = LTLocalization.Get(920370089, new object[] { cast });
            string confirmString = LTLocalization.Get(920370098);
            string cancelString = LTLocalization.Get(920370107);
            GUIBridge.Instance.ShowWarningTips(goods, titleName, detail, confirmString, cancelString
                                               , _OnBuyGoodsDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate
                                               , "gonghuigongxian1", "-" + castValue);
        }
    }

    private void _OnBuyGoodsDelegate(GameObject btn)
    {
        if (goodsObj == null)
        {
            return;
        }
        UI_CommonShop_Element_Logic element = goodsObj.GetComponent<UI_CommonShop_Element_Logic>();
        Transform fatherTransform = element.transform.parent;
        // The slot position comes from object names. The element's name and its parent row's name
        // must each have a number after the first '_', and rows hold 6 slots. For example, element
        // Item_2 under Row_1 gives 1 * 6 + 2 = 8. A name without that part makes the split index
        // or int.Parse throw.
        int indexInRow = int.Parse(element.name.Split('_')[1]);
        int lineIndex = int.Parse(fatherTransform.name.Split('_')[1]);
        int indexPos = lineIndex * 6 + indexInRow;
        int idx = -1;
        if (element != null)
        {
            idx = element.GoodsIdx;
        }
        LogListener.Log("buy product pos = " + indexPos);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyProduct(mShopType, idx, indexPos));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    private void _UnpackWarningDelegate(GameObject btn)
    {
        UIEventListener.VoidDelegate gotoBuyDiamondDelegate = null;
        // The go-buy-diamonds callback comes from the current app when it is a GameApp or
        // WorldApp, and stays null otherwise.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            gotoBuyDiamondDelegate = (SceneBridge.Instance.BaseApp as GameApp).GotoBuyDiamond;
        }
        else if (SceneBridge.Instance.BaseApp is WorldApp)
        {
            gotoBuyDiamondDelegate = (SceneBridge.Instance.BaseApp as WorldApp).GotoBuyDiamond;
        }

        // The refresh confirmation only appears when CheckIfDiamondFit passes for mRefreshCost.
        if (GUIBridge.CheckIfDiamondFit(mRefreshCost, gotoBuyDiamondDelegate))
        {
            string titleName = LTLocalization.Get(928280008);
            string detail = LTLocalization.Get(928280019) + "\r\n" +
                            LTLocalization.Get(928280020);
            string confirmString = LTLocalization.Get(920420003);
            string cancelString = LTLocalization.Get(920370107);
            GUIBridge.Instance.ShowWarningTips(titleName, detail, confirmString, cancelString,
                            _OnRefreshShopDelegate, GUIBridge.Instance._OnCloseWarningTipsDelegate,
                            "z_baoshi1.psd", "-" + mRefreshCost);
        }
    }

    private void _OnRefreshShopDelegate(GameObject btn)
    {
        // Closes the warning first, then requests the stock with refresh set; the reply comes back
        // through S2C_ShopInfo.
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ShopInfo(mShopType, true));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    public void _OnQuitShopDelegate(GameObject btn)
    {
        // Nulling mCommonShop makes the next stock reply build a new UI, and buy replies are
        // ignored until then.
        if (mCloseDelegate != null)
        {
            mCloseDelegate(null);
        }
        if (mCommonShop != null)
        {
            mCommonShop.ClosedUI(0f);
            mCommonShop = null;
        }
    }

    /// <summary>
    /// Each row of productInfos holds a product idx and then a count. Sold-out flags are taken only
    /// as far as isBuys reaches. A row whose idx has no product is left out of the list, but its
    /// flag is still added.
    /// </summary>
    private List<Product> CreateProductList(int[,] productInfos, bool[] isBuys, out List<bool> sellouts)
    {
        sellouts = new List<bool>();
        List<Product> list = new List<Product>();
        int length = productInfos.GetLength(0);
        for (int i = 0; i < length; i++)
        {
            int idx = productInfos[i, 0];
            int count = productInfos[i, 1];
            if (isBuys.Length > i)
            {
                sellouts.Add(isBuys[i]);
            }
            Product product = Product.ProductFetcher.GetProductByIdx(idx);
            if (product != null)
            {
                product.Count = count;
                list.Add(product);
            }
        }
        return list;
    }
}
