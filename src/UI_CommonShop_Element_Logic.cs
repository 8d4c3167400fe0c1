/*
 * Shows one shop or bag entry: the goods' icon, name and count, the price with its currency icon,
 * a sold-out tint, and a buy button. Awake caches the view, loads the mask material and hooks the
 * cell into the parent scroll view. SetBuyDelegate stores the buy callback, and
 * OnPlayerCurrencyChanged later attaches or removes it depending on the price in mCast and the
 * sold-out flag. PowerShortage removes the handler as well, so a later SetBuyDelegate attaches it
 * again.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
/// <summary>
/// 普通的UI_Element_Logic 物品出售，物品背包可复用，显示物品信息和进行交易 
/// </summary>
[RequireComponent(typeof(UI_CommonShop_Element_View))]
public class UI_CommonShop_Element_Logic : MonoBehaviour
{
    UI_CommonShop_Element_View mView;
    Material mIconMaterial;
    UIDragScrollView mDragScroll;
    /// <summary>
    /// Price from the last SetValue; it is compared with the player's currency to gate buying.
    /// </summary>
    int mCast;
    /// <summary>
    /// Kept so OnPlayerCurrencyChanged can reattach the handler after it was cleared.
    /// </summary>
    UIEventListener.VoidDelegate mBuyCallback;
    /// <summary>
    /// Holds the product's Idx, not product.GoodsIdx.
    /// </summary>
    public int GoodsIdx { private set; get; }
    /// <summary>
    /// 可做为内部数据初始化
    /// </summary>
    void Awake()
    {
        mView = GetComponent<UI_CommonShop_Element_View>();
        mIconMaterial = AssetsBridge.Instance.LoadLocalAsset("SuipianMask", false) as Material;
        if (mDragScroll == null)
        {
            mDragScroll = gameObject.AddComponent<UIDragScrollView>();
        }
        // Attaches drag scrolling to the nearest UIScrollView above this cell, so dragging the
        // cell scrolls the list.
        mDragScroll.scrollView = NGUITools.FindInParents<UIScrollView>(transform);
    }
    /// <summary>
    /// 显示物品信息和购买价格
    /// </summary>
    /// <param name="product"> 商品数据，当前物品出售，当前为商品名称</param>
    /// <param name="sellOut">是否售罄</param>
    /// <param name="needLevel">解锁所需等级</param>
    /// <param name="castIcon">交易所必需的货币图标</param>
    /// <param name="cast">交易所需货币数量</param>
    /// <param name="powerEnough">玩家筹码是否足够，决定是否可购买</param>
    public void SetValue(Product product, bool sellOut, int needLevel, string castIcon, int cast, bool powerEnough)
    {
        int size = 103;
        mCast = cast;
        GoodsIdx = product.Idx;
        // A copy is fetched, so setting Count for display does not touch the shared goods data.
        var data = Goods.GoodsFetcher.GetGoodsCopy(product.GoodsIdx);
        data.Count = product.Count;
        
        //设置图标
        if (data is Item)
        {
            var item = (Item)data;
            // Seal-stone items take their icon from the head-portrait bundle, drawn with the mask
            // material over the fragment background; other goods use the plain goods-icon bundle.
            if (item.IType== Item.Type.封印石)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, item.Icon, (tex) =>
                {
                // The texture arrives asynchronously; a null result leaves the previous texture in
                // place.
                if (tex != null)
                {
                    mView.Icon.mainTexture = tex;
                }
                });
                mView.Icon.material = mIconMaterial;
                mView.FragmentBackground.gameObject.SetActive(true);
            }
            else
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, item.Icon, (tex) =>
                {
                if (tex != null)
                {
                    mView.Icon.mainTexture = tex;
                }
                });
                mView.Icon.material = null;
                mView.FragmentBackground.gameObject.SetActive(false);
            }
        }
        else
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, data.Icon, (tex) =>
            {
            if (tex != null)
            {
                mView.Icon.mainTexture = tex;
            }
            }); ;

            mView.Icon.material = null;
            mView.FragmentBackground.gameObject.SetActive(false);
        }

        mView.Icon.width = size;
        mView.Icon.height = size;
        // Sold-out entries tint the icon, frame, name backing and buy button black.
        Color tinyEffect = sellOut ? Color.black : Color.white;
        mView.Icon.name = data.Idx+string.Empty;
        mView.Count.text = data.Count.ToString();
        mView.Name.text = data.Name;

        mView.CastIcon.spriteName = castIcon;
        mView.Cast.text = cast.ToString();
        mView.Icon.color = tinyEffect;
        mView.Count.gameObject.SetActive(data.Count > 1);

        mView.SellOut.SetActive(sellOut);

        gameObject.GetComponent<UISprite>().color = tinyEffect;
        mView.Name.transform.GetChild(0).GetComponent<UISprite>().color = tinyEffect;
        mView.BuyBtnListener.GetComponent<UISprite>().color = tinyEffect;
        mView.BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = tinyEffect;

        // Only entries that are still on sale are checked for affordability; sold-out ones keep
        // their listener untouched.
        if (!sellOut && powerEnough == false)
        {
            PowerShortage();
        }
    }

    /// <summary>
    /// 修改物品为售罄状态
    /// </summary>
    public void ChangeSellOut()
    {
        // Applies one fixed tint to the same widgets as SetValue and shows the sold-out marker;
        // the buy listener is left as it is.
        Color sellOutColor = new Color(0, 1, 1, 1);
        mView.Icon.color = sellOutColor;
        gameObject.GetComponent<UISprite>().color = sellOutColor;
        mView.Name.transform.GetChild(0).GetComponent<UISprite>().color = sellOutColor;
        mView.BuyBtnListener.GetComponent<UISprite>().color = sellOutColor;
        mView.BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = sellOutColor;
        mView.SellOut.SetActive(true);
    }

    /// <summary>
    /// 设置购买的回调函数
    /// </summary>
    /// <param name="callback"></param>
    public void SetBuyDelegate(UIEventListener.VoidDelegate callback)
    {
        mBuyCallback = callback;
        UIEventListener.Get(mView.BuyBtnListener).onClick = callback;
    }
    /// <summary>
    /// For UI_CommonShop_Logic
    /// </summary>
    public int Cast
    {
        get { return mCast; }
    }

    /// <summary>
    /// Write-only count display: values above 1 are shown, and 1 or less hides the label.
    /// </summary>
    public int Count
    {
        set
        {
            if (value > 1)
            {
                mView.Count.text = value.ToString();
                mView.Count.gameObject.SetActive(true);
            }
            else
            {
                mView.Count.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For UI_CommonShop_Logic
    /// </summary>
    public bool IsSellout
    {
        // Reads the sold-out marker's active state, so SetValue, ChangeSellOut and this setter all
        // drive it.
        get { return mView.SellOut.activeSelf; }
        set { mView.SellOut.SetActive(value); }
    }
    /// <summary>
    /// 资金不足
    /// </summary>
    public void PowerShortage()
    {
        Color noPowerColor = Color.black;
        mView.BuyBtnListener.GetComponent<UISprite>().color = noPowerColor;
        UIEventListener.Get(mView.BuyBtnListener).onClick = null;
    }
    /// <summary>
    /// 接受玩家的状态，如果货币不足则无法购买
    /// </summary>
    public void OnPlayerCurrencyChanged(int currency)
    {
        //筹码足够才可以购买
        if (mCast <= currency && !IsSellout)
        {
            mView.BuyBtnListener.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
            UIEventListener.Get(mView.BuyBtnListener).onClick = mBuyCallback;
        }
        else
        {
            mView.BuyBtnListener.GetComponent<UISprite>().color = new Color(0, 1, 1, 1);
            UIEventListener.Get(mView.BuyBtnListener).onClick = null;
        }

    }
}
