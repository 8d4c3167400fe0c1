/*
 * Fills one campsite shop slot from a goods entry. It picks the icon bundle and material by
 * whether the goods is a fragment item, writes count, name and price, and tints the slot when sold
 * out. The price label doubles as storage, because Cast parses it back. A slot that is not sold
 * out, needs no tips and lacks power has its buy button tinted and its click handler cleared by
 * PowerShortage, so a later SetBuyDelegate call sets a handler again.
 */
using UObject = UnityEngine.Object;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

//营地商店单个元素逻辑
public class UI_MultiDungeonsCampsiteShop_Element_Logic : MonoBehaviour
{
    private UI_MultiDungeonsCampsiteShop_Element_View mView;
    private Material mIconMaterial;

    void Awake()
    {
        mView = GetComponent<UI_MultiDungeonsCampsiteShop_Element_View>();
        // Loaded once per widget and assigned only to fragment icons; other icons get a null
        // material.
        mIconMaterial = AssetsBridge.Instance.LoadLocalAsset("SuipianMask", false) as Material;
    }

    public void SetValue(Goods goods, bool sellOut, bool needTips, int needLevel, int cast, bool powerEnough)
    {
        // Fragments take their icon from the head portrait bundle with the mask material and show
        // the fragment background. Other items and non-item goods use the goods icon bundle.
        if ((goods as Item) != null)
        {
            Item item = (Item)goods;
            if (item.IType == Item.Type.Fragment)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde(GUIBridge.Tex_HeadPortrait, item.Icon, delegate(Texture tex)
                {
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
                AssetsBridge.Instance.AsyncSpawnBunlde(GUIBridge.Tex_GoodsIcon, item.Icon, delegate(Texture tex)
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
            AssetsBridge.Instance.AsyncSpawnBunlde(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex)
            {
                if (tex != null)
                {
                    mView.Icon.mainTexture = tex;
                }
            });
            mView.Icon.material = null;
            mView.FragmentBackground.gameObject.SetActive(false);
        }

        // The icon object is renamed to the goods Idx as text, e.g. Idx 1001 gives the name
        // "1001".
        mView.Icon.name = goods.Idx + string.Empty;

        mView.Count.text = goods.Count.ToString();
        mView.Name.text = goods.Name;
        mView.Cast.text = cast.ToString();

        // Sold-out slots get the red channel zeroed, giving (0,1,1,1), the same tint ChangeSellOut
        // applies; all others stay white.
        Color color = new Color(1, 1, 1, 1);
        if (sellOut)
        {
            color.r = 0;
        }

        mView.SellOut.SetActive(sellOut);
        mView.Icon.color = color;
        gameObject.GetComponent<UISprite>().color = color;
        // These lookups expect the name label and the buy button each to have a UISprite on their
        // first child.
        mView.Name.transform.GetChild(0).GetComponent<UISprite>().color = color;
        mView.BuyBtnListener.GetComponent<UISprite>().color = color;
        mView.BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = color;

        // Only an available slot that needs no tips and lacks power is blocked here.
        if (sellOut == false && needTips == false && powerEnough == false)
        {
            PowerShortage();
        }
    }

    /// <summary>
    /// Marks an already filled slot as sold out in place; the buy click handler is left untouched.
    /// </summary>
    public void ChangeSellOut()
    {
        Color color = new Color(0, 1, 1, 1);

        mView.Icon.color = color;
        gameObject.GetComponent<UISprite>().color = color;
        mView.Name.transform.GetChild(0).GetComponent<UISprite>().color = color;
        mView.BuyBtnListener.GetComponent<UISprite>().color = color;
        mView.BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = color;
        mView.SellOut.SetActive(true);
    }

    public void SetBuyDelegate(UIEventListener.VoidDelegate callback)
    {
        UIEventListener.Get(mView.BuyBtnListener).onClick = callback;
    }

    public int Cast
    {
        get
        {
            // Reads back the price written by SetValue; int.Parse throws if the label holds
            // non-numeric text.
            return int.Parse(mView.Cast.text);
        }
    }

    public int Count
    {
        set
        {
            // Updates only the label text; the goods data is not changed.
            mView.Count.text = value.ToString();
        }
    }

    /// <summary>
    /// Reads and toggles only the sold-out marker; unlike ChangeSellOut, setting it leaves the
    /// tints as they are.
    /// </summary>
    public bool IsSellout
    {
        get
        {
            return mView.SellOut.activeSelf;
        }
        set
        {
            mView.SellOut.SetActive(value);
        }
    }

    public void PowerShortage()
    {
        mView.BuyBtnListener.GetComponent<UISprite>().color = new Color(0, 1, 1, 1);
        // Clearing onClick blocks buying until SetBuyDelegate assigns a callback again.
        UIEventListener.Get(mView.BuyBtnListener).onClick = null;
    }
}
