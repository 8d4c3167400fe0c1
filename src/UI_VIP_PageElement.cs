/*
 * Fills one VIP level page from a Vip record. It clones a rights row template for each description
 * line and a goods template for each reward item. Rows for levels above the player's current VIP
 * level show either a new-right marker, chosen by IsNewRight, or the increase over the current
 * level, computed by GetCount and drawn as digit sprites. Goods rows load their icon
 * asynchronously and get a press listener from the caller. Each call adds new clones beside the
 * templates, and nothing here removes earlier ones.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_VIP_PageElement : MonoBehaviour
{
    public UILabel PageLevel;
    public UISprite[] CurPageViplevel;
    public UISprite[] NextViplevel;

    public UILabel NextPrice;
    public UILabel LibaoPrice;
    public UILabel CurLibaoPrice;

    public UI_VIP_VipElement RightsTemple;

    public UI_Goods_Element m_LiBaoTemple;
    public GameObject m_TipsGet;
    public GameObject m_TipsSend;
   
    void Start()
    {

    }
    void Update()
    { 
    }
    public void SetVip(Vip vip, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        
        int level = vip.Level;
        
        GameObject rightItem ;
        GameObject Bag;
        int currVipLvl = PlayerPrefsBridge.Instance.VIP;
        Vip currentVip = Vip.VipFetcher.GetVipCopy(currVipLvl);
        // One row is made for each description; DescribeTypes may be shorter, and rows past its
        // end get text only.
        for (int i = 0; i < vip.Describes.Length; i++)
        {
            rightItem = GameObject.Instantiate(RightsTemple.gameObject) as GameObject;
            // Clones sit under the template's parent, reset to the origin at unit scale, and are
            // named Right_0, Right_1 and so on.
            rightItem.transform.parent = RightsTemple.transform.parent;
            rightItem.transform.localPosition = Vector3.zero;
            rightItem.transform.localScale = Vector3.one;
            rightItem.name = "Right_" + i;
            rightItem.SetActive(true);
            UI_VIP_VipElement up= rightItem.GetComponent<UI_VIP_VipElement>();
            // The increase marker starts hidden and is shown only when a positive count is drawn.
            up.Add.gameObject.SetActive(false);
            if (i < vip.DescribeTypes.Length)
            {
                // Rights at or below the player's current level show neither a marker nor a count.
                if (level > currVipLvl)
                {
                    up.NewRight.gameObject.SetActive(IsNewRight(level, vip.DescribeTypes[i]));
                    int count = GetCount(level, vip.DescribeTypes[i]);
                    // A new right shows only its marker; otherwise a positive increase is drawn as
                    // digits.
                    if (count > 0 && !IsNewRight(level, vip.DescribeTypes[i]))
                    {
                        if (count < 10)
                        {
                            // A single digit, such as 7, sets sprite v07 in AddTime.
                            up.AddTime.spriteName = "v0" + count;
                        }
                        else if (count < 100)
                        {
                            // Two digits, such as 25, put v02 in AddTime and v05 in the gewei
                            // child.
                            up.AddTime.spriteName = "v0" + count / 10;
                            up.Add.Find("gewei").GetComponent<UISprite>().spriteName = "v0" + count % 10;
                            up.Add.Find("gewei").gameObject.SetActive(true);
                        }
                        else
                        {
                            // Three digits, such as 125, give v01 in AddTime, v02 in gewei, and
                            // v05 in a clone of gewei placed 20 units to its right.
                            up.AddTime.spriteName = "v0" + count / 100;

                            GameObject gewei = up.Add.Find("gewei").gameObject;
                            gewei.GetComponent<UISprite>().spriteName = "v0" + (count % 100 / 10);
                            gewei.SetActive(true);

                            GameObject sub = GameObject.Instantiate(gewei) as GameObject;
                            sub.transform.parent = up.Add;
                            sub.transform.localPosition = gewei.transform.localPosition + Vector3.right * 20;
                            sub.transform.localScale = Vector3.one;
                            sub.GetComponent<UISprite>().spriteName = "v0" + count % 10;
                        }
                        up.Add.gameObject.SetActive(true);
                    }
                }
                
            }
            // Every row gets its description text and an empty count label, whichever branch ran
            // above.
            up.DscLabel.text = vip.Describes[i];
            up.CountLabel.text = string.Empty;
        }

        BoxCollider goodsCollider;
        UISprite interUIsprite;
        // GoodsIdx and GoodsAmount are parallel arrays, so GoodsAmount needs at least as many
        // entries.
        for (int i = 0; i < vip.GoodsIdx.Length; i++)
        {
            Bag = GameObject.Instantiate(m_LiBaoTemple.gameObject) as GameObject;
            Bag.transform.parent = m_LiBaoTemple.gameObject.transform.parent;
            Bag.transform.localPosition = Vector3.zero;
            Bag.transform.localScale = Vector3.one;
            Bag.name = "Goods_" + i;
            Bag.SetActive(true);

            UI_Goods_Element Bagelement = Bag.GetComponent<UI_Goods_Element>();

            Goods goods = Goods.GoodsFetcher.GetGoodsCopy(vip.GoodsIdx[i]);
            // The count shown is the VIP reward amount, not the player's holding.
            goods.Count = vip.GoodsAmount[i]; 
            Bagelement.Name.text = goods.Name;
            // The icon arrives later; a null texture leaves the template's icon in place.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex)
            {
                if (tex != null)
                {
                    Bagelement.Icon.mainTexture = tex;
                }
            });
            // The icon object is renamed to the goods Idx as text.
            Bagelement.Icon.name = goods.Idx + string.Empty;
            Bagelement.CountLabel.text = goods.Count + string.Empty;
            goodsCollider = Bagelement.GetComponent<BoxCollider>();
            // A BoxCollider is added only when one is missing, sized to the element's UISprite if
            // it has one and left at the default size otherwise.
            if (goodsCollider == null)
            {
                goodsCollider = Bagelement.gameObject.AddComponent<BoxCollider>();
                interUIsprite = Bagelement.GetComponent<UISprite>();
                if (interUIsprite != null)
                {
                    goodsCollider.size = new Vector3(interUIsprite.width, interUIsprite.height);
                }
            }
            // Assigning the press delegate replaces any earlier one on that object.
            UIEventListener.Get(goodsCollider.gameObject).onPress = pressGoodsDelegate;
        }

    }
    /// <summary>
    /// True for the three quick-cost types at any level and for the two compound types only at
    /// level 2; every other type gives false.
    /// </summary>
    private bool IsNewRight(int level, Vip.DescribeType type)
    {
        bool result = false;

        switch (type)
        {
            case Vip.DescribeType.BuyCompoundQueueAmount:
                if (level == 2)
                {
                    result = true;
                }
                break;
            case Vip.DescribeType.BuyGoldAmountBase:
                {
                    
                    break;
                }
            case Vip.DescribeType.BuyHeroChatAmount:
                {
                    
                    break;
                }
            case Vip.DescribeType.BuyMaxCompoundAmount:
                if (level == 2)
                {
                    result = true;
                }
                break;
            case Vip.DescribeType.BuyPVPAmount:
                {
                    
                    break;
                }
            case Vip.DescribeType.BuyVigorAmount:
                {
                    
                    break;
                }
            case Vip.DescribeType.DiceAmountBase:
                {
                    
                    break;
                }
            case Vip.DescribeType.IncVigorMaxLimit:
                {
                    
                    break;
                }
            case Vip.DescribeType.QuickBuildCost:
                result = true;
                break;
            case Vip.DescribeType.QuickResearchCost:
                result = true;
                break;
            case Vip.DescribeType.QuickTraining:
                result = true;
                break;

        }
        return result;
    }
    private int GetCount(int level, Vip.DescribeType type)
    {
        int result = 0;
        // For counted types, returns the target level's value minus the current VIP level's. For
        // example, a BuyVigorAmount of 8 at the target and 5 now gives 3. The quick-cost types,
        // and the compound types at level 2, return 0.
        Vip nextLevelVip = Vip.VipFetcher.GetVipCopy(level);
        Vip currentVip = Vip.VipFetcher.GetVipCopy(PlayerPrefsBridge.Instance.VIP);
        switch (type)
        {
            case Vip.DescribeType.BuyCompoundQueueAmount:
                if (level != 2)
                {
                    result = nextLevelVip.BuyCompoundQueueAmount - currentVip.BuyCompoundQueueAmount;
                }
                break;
            case Vip.DescribeType.BuyGoldAmountBase:
                {
                    result = nextLevelVip.BuyGoldAmount - currentVip.BuyGoldAmount;
                    break;
                }
            case Vip.DescribeType.BuyHeroChatAmount:
                {
                    result = nextLevelVip.BuyHeroChatAmount - currentVip.BuyHeroChatAmount;
                    break;
                }
            case Vip.DescribeType.BuyMaxCompoundAmount:
                if (level != 2)
                {
                    result = nextLevelVip.BuyMaxCompoundAmount - currentVip.BuyMaxCompoundAmount;
                }
                break;
            case Vip.DescribeType.BuyPVPAmount:
                {
                    result = nextLevelVip.BuyPvpAmount - currentVip.BuyPvpAmount;
                    break;
                }
            case Vip.DescribeType.BuyVigorAmount:
                {
                    result = nextLevelVip.BuyVigorAmount - currentVip.BuyVigorAmount;
                    break;
                }
            case Vip.DescribeType.DiceAmountBase:
                {
                    result = nextLevelVip.DiceAmount - currentVip.DiceAmount;
                    break;
                }
            case Vip.DescribeType.IncVigorMaxLimit:
                {
                    result = nextLevelVip.IncVigorMaxLimit - currentVip.IncVigorMaxLimit;
                    break;
                }
            case Vip.DescribeType.QuickBuildCost:
                break;
            case Vip.DescribeType.QuickResearchCost:
                break;
            case Vip.DescribeType.QuickTraining:
                break;

        }
        return result;
    }
}
