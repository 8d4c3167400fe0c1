using UnityEngine;
using System;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;

public class Purchaser : UnityEngine.MonoBehaviour, IStoreListener
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    public enum PurchaserChannel
    {
        None = 0,
        AppleAppStore = 1,
        Googleplay = 2
    }
    
    private static PurchaseEventArgs mCurBuyPurchase = null;
    
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public void InitPurchaser()
    {
        TLog.Trace("初始化支付代码");
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ST_CityApp, 140, S2C_CreatePayOrder);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.ST_CityApp, 141, S2C_VerifyPayOrder);

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
        TLog.Trace("支付代码初始化成功");
    }
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        bool isForbidSales = builder.Configure<IAppleConfiguration>().canMakePayments;
        if (!isForbidSales){
            TLog.Trace("当前支付状态不可用！");
        }
        //如果这里用ConsumableP产品ID要写产品，普通商品需要写AppStore，要不然iteums会找不到产品
        List<Recharge> recharges = Recharge.RechargeFether.GetAllRecharges();
        for(int i = 0 ; i < recharges.Count ;i++) {
            TLog.Trace("StoreIdx = " + recharges[i].StoreIdx);
            builder.AddProduct(recharges[i].StoreIdx, ProductType.Consumable);
        }
        
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="productId"></param>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // buy the product with the general product identifier for the general purchase scenario.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                TLog.Trace("Purchasing product asychronously: '{0}'", product.definition.id);
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                TLog.Trace("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            TLog.Trace("BuyProductID FAIL. Not initialized.");
            GUIBridge.Instance.HidePayWaiting();
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920110008));
        }
    }

    /// <summary>
    /// 还原商品
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            TLog.Trace("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            TLog.Trace("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                if(result){
                    TLog.Trace("RestorePurchases: restoration process succeeded");
                }else{
                    TLog.Trace("RestorePurchases: Restoration failed");
                }
                    
            });
        }
        else
        {
            TLog.Trace("RestorePurchases FAIL.Not supported on this platform.","  Current ={0} ",Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //
    // 获取商店信息
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        
        TLog.Trace("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        var apple = extensions.GetExtension<IAppleExtensions>();
        // On initialization, register to be notified of any pending transactions from the previous session.
        if (apple != null)
        {
            // Provide a function that will allow us to inspect and act on any product reported by the store as "deferred".
            apple.RegisterPurchaseDeferredListener(OnDeferred);
        }
    }
    /// <summary>
    /// IAP 在现代应用程序中越来越重要，应用程序具有某种联网功能的情况下尤其如此。
    /// 但是，并不总是能够保证稳定的 Internet 连接。
    /// 这时应用程序必须以某种方式处理对某些事务的服务器端验证。
    /// Apple 已经提供了一种机制，通过这种机制，可以将交易标记为 STORE3 中记录的延迟购买。
    /// 之后，App Store 在完成事务之前询问应用程序。监听这些推迟需要在购买时间提供回叫函数。
    /// 需要特别注意的是，在网速慢的情况下，可能会出现购买推迟。因此，推荐自动订阅的方式让用户在无悬念的情况下进行试用。
    /// </summary>
    /// <param name="item"></param>
    private void OnDeferred(Product item)
    {
        TLog.Trace("购买延迟，网速慢","Purchase deferred: {0}", item.definition.id);
    }


    /// <summary>
    /// 当Purchaser IAP失败的时候弹出的方法
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing initialization has failed.
        TLog.Trace("OnInitializeFailed ","InitializationFailureReason:{0}",error);
    }

    /// <summary>
    /// 客户端成功购买通知
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        mCurBuyPurchase = args;
        //根据不同的平台判断输出渠道
        
        string productID = args.purchasedProduct.definition.id;
        string transActionID = args.purchasedProduct.transactionID;
        string store = "PC";
#if UNITY_IOS
        store = "APPLE";
#elif UNITY_ANDROID
        store = "ANDROID";
#endif
        string receipt  = args.purchasedProduct.receipt;

        TLog.Trace("ProcessPurchase","productID:{0},transActionID:{1},store{2},Receipt:{3} ",productID,transActionID,store,receipt);
        //向服务器发送收据验证
        NetPacket.VerifyPayOrder ctlV = ProtocolBridge.Instance.VerifyPayOrder(productID, transActionID, store, receipt);
        NetworkApp.Instance.SendMessage(ctlV);
        GUIBridge.Instance.HidePayWaiting();
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// 客户端购买失败通知
    /// </summary>
    /// <param name="product"></param>
    /// <param name="failureReason"></param>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        // Consider sharing this reason with the user.
        TLog.Trace("OnPurchaseFailed: FAIL. ","Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason);
        GUIBridge.Instance.HidePayWaiting();
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920110008));
    }

    /// <summary>
    /// 创建购买订单
    /// </summary>
    /// <param name="idx"></param>
    public void CreatPayOrder(int idx)
    {
        NetPacket.CreatePayOrder msg = ProtocolBridge.Instance.CreatePayOrder((int)PurchaserChannel.Googleplay,idx);
        NetworkApp.Instance.SendMessage(msg);
        GUIBridge.Instance.ShowPayWaiting(string.Empty);
    }

    /// <summary>
    /// 服务器创建订单返回
    /// </summary>
    /// <param name="ios"></param>
    public void S2C_CreatePayOrder(System.IO.BinaryReader ios)
    {
        NetPacket.CreatePayOrder msg = ProtocolBridge.Instance.CreatePayOrder(ios);
        TLog.Trace("CreatePayOrder"," S_Channel:{0}  S_OrderIdx :{1}",msg.S_Channel,msg.S_OrderIdx);
        //查询Recharge表格订单ID来获取StoreIdx来获取真实的ProductID付款链接
        Recharge recharge = Recharge.RechargeFether.GetRechargeCopy(msg.S_OrderIdx);
        if (recharge != null) {
            string productID = recharge.StoreIdx;
            TLog.Trace("查询产品ID成功","productID:{0}",productID);
            BuyProductID(productID);
            if (AppBridge.Instance.SDKBridge != null) {
                AppBridge.Instance.SDKBridge.adevent_Charge(productID);
            }
        } else {
            TLog.Trace("查询产品ID失败","msg.S_OrderIdx:{0}",msg.S_OrderIdx);
            GUIBridge.Instance.HidePayWaiting();
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920110008));
        }
        
    }

    /// <summary>
    /// 接受服务器发送的订单验证信息
    /// 这里的验证信息是服务器验证商店返回收据的结果
    /// </summary>
    /// <param name="ios"></param>
    public void S2C_VerifyPayOrder(System.IO.BinaryReader ios)
    {
        NetPacket.VerifyPayOrder msg = ProtocolBridge.Instance.VerifyPayOrder(ios);
        GUIBridge.Instance.HidePayWaiting();
        TLog.Trace("VerifyPayOrder"," msg.ProductID:{0}",msg.ProductID);
        if (msg.ProductID.Equals(mCurBuyPurchase.purchasedProduct.definition.id)) {
            //成功购买
            m_StoreController.ConfirmPendingPurchase(mCurBuyPurchase.purchasedProduct);
            TLog.Trace("Confirming purchase ","ProductID = {0}",mCurBuyPurchase.purchasedProduct.definition.id);

            // 提示用户成功
            if (msg.S_IsShowTips) {
                string strTipsContent = LTLocalization.Get(920110010);
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, strTipsContent);
            }

            // 计费点标准
            if (AppBridge.Instance.SDKBridge != null) {
                string price = mCurBuyPurchase.purchasedProduct.metadata.localizedPriceString;
                AppBridge.Instance.SDKBridge.adevent_TotalCharge(price, msg.ProductID);
            }

            if (SceneBridge.Instance.BaseApp is GameApp) {
                ((GameApp)SceneBridge.Instance.BaseApp).RefreshRecharge(msg.ProductID);
            }
        } else {
            TLog.Trace("Confirming purchase fail","ProductID = {0}",mCurBuyPurchase.purchasedProduct.definition.id);
        }
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
}
