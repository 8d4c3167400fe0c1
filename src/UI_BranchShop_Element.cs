/*
 * Renders one shop slot. SetValue loads the icon from the hero portrait bundle for hero items and
 * from the goods icon bundle otherwise, keeping the old texture if none loads. It then fills the
 * name, count and price and tints the slot to match its state. ChangeSellOut switches an existing
 * slot to the sold-out look, and PowerShortage tints the buy button and removes its click handler.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BranchShop_Element : MonoBehaviour
{

    /// <summary>
    /// 物品图标
    /// </summary> 
    public UITexture Icon;

    /// <summary>
    /// 物品名称
    /// </summary>
    public UILabel Name;

    public UILabel Cast;

    public UILabel GetTips;

    public GameObject SellOut;

    public GameObject BuyBtnListener;

    /// <summary>
    /// 数量
    /// </summary>
    public UILabel Count;
    


    public void SetValue(Goods goods,bool sellOut,bool needTips,int needLevel,int cast,bool powerEnough)
    {
        if (goods is Item)
        {
            Item item = ((Item)goods);
            if (item.IType == Item.Type.Hero)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, item.Icon,
                tex=>{
                    if(tex!=null)
                        Icon.mainTexture = tex;
                });
            }
            else
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, item.Icon,
                tex =>{
                    if(tex!=null)
                        Icon.mainTexture = tex;
                });
            }
        }
        else
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon,
                tex =>
                {
                    if(tex!=null)
                        Icon.mainTexture = tex;
                });
        }
        Icon.name = goods.Idx + "";
        Count.text = goods.Count + "";
        Name.text = goods.Name;



        Cast.text = cast + "";
        // Tinting zeroes only the red channel, which gives cyan. A sold-out slot tints the icon,
        // frame, name badge and buy button.
        Color col = new Color(1, 1, 1, 1);
        if(sellOut)
        {
            col.r = 0;
        }
        SellOut.SetActive(sellOut);
        Icon.color = col;
        this.gameObject.GetComponent<UISprite>().color = col;
        Name.transform.GetChild(0).GetComponent<UISprite>().color = col;

        if (!sellOut)
        {
            // col was already applied to the icon and frame, so a required-level tip tints only
            // the buy button.
            if (needTips)
            {
                col.r = 0;
            }
            GetTips.gameObject.SetActive(needTips);
            // The text is set even when the tip is hidden; it formats needLevel into the localized
            // string.
            GetTips.text = LTLocalization.Get(920420006, needLevel);//超越
        }
        else
        {
            GetTips.gameObject.SetActive(false);
        }
        BuyBtnListener.GetComponent<UISprite>().color = col;
        BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = col;

        // Insufficient power matters only for a slot that is neither sold out nor level-locked.
        if (!sellOut && !needTips&&!powerEnough)
        {
            PowerShortage();
        }
    }

    public void ChangeSellOut()
    {
        Color col = new Color(0, 1, 1, 1);
        Icon.color = col;
        this.gameObject.GetComponent<UISprite>().color = col;
        Name.transform.GetChild(0).GetComponent<UISprite>().color = col;
        BuyBtnListener.GetComponent<UISprite>().color = col;
        BuyBtnListener.transform.GetChild(0).GetComponent<UISprite>().color = col;
        SellOut.SetActive(true);
    }

    public void PowerShortage()
    {
        BuyBtnListener.GetComponent<UISprite>().color = new Color(0, 1, 1, 1);
        // Nothing in this class assigns onClick again, so the button stays inert after this call.
        UIEventListener.Get(BuyBtnListener).onClick = null;
    }
}
