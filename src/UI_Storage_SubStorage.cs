/*
 * Builds and drives one storage screen split into quality tabs. InitSubStorage destroys the
 * previous item widgets, then InitSubTabPage clones the template once per matching goods into each
 * of five tab nodes, the Unknown quality tab taking every goods and the others only their own
 * quality. Clicking a tab maps its object name to an index and shows only that node, while
 * clicking an item selects it and fills the exhibition panel with its icon, name and description.
 * The selected item is held in mCurrentSelectedElement, and the panel tweens are replayed only
 * when a selection appears or goes away.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 子仓库的类
/// </summary>
public class UI_Storage_SubStorage : MonoBehaviour
{
    public Serialize.Goods.GoodsType     SubStorageType;              //子仓库的类型，这是个枚举

    public UI_Storage_Logic              StorageHeadManager;          //仓库主控制器

    public GameObject                    ElementTemplate;             //物品模板
    public UIPlayTween                   ExhibitionShowTrigger;       //收纳展板展开的插入点
    public UIPlayTween                   GoodsPanelMoveTrigger;       //盛放物品的盘子向上移动展板出现时的动画插入点

    public UITexture                     ExhibitionIcon;              //收纳展板的物品图标
    public UILabel                       ExhibitionName;              //收纳展板的物品名称
    public UILabel                       ExhibitionDesc;              //收纳展板的物品描述

    public TweenScale                    ExhibitionTweenScale;        //收纳展板展开的缩放插值
    public TweenColor                    ExhibitionTweenColor;        //收纳展板展开的色相插值
    public TweenPosition                 GoodsPanelTweenPos;          //盛放物品的盘子向上偏移的插值

    public UITexture[]                   SubStoragePageDotIcon;       //圆点标签页的图标

    public UI_Storage_TabPageManager[]   StorageTabPageManager;      //管理标签页的管理类
    public GameObject[]                  SubStorageNode;             //子仓库节点
    public UIGrid[]                      SubStorageSortManager;       //子仓库里面的物品排序

    public GameObject LeftwardsArrow;     //向左的箭头
    public GameObject RightwardsArrow;    //向右的箭头


    /// <summary>
    /// Null means no item is selected and the exhibition panel is closed; SelectStorageElement and
    /// CancleElementSelectedState keep this pairing.
    /// </summary>
    private UI_Goods_Element mCurrentSelectedElement = null;         //这是当前被选中的物品，用于做收纳展板弹出时的缩放和色相插值

    private string mOriSelectedElementName = string.Empty; //原始选中的物品的名称

    /// <summary>
    /// Holds the caller's list itself, not a copy, so later changes to that list show up the next
    /// time tabs are rebuilt.
    /// </summary>
    private List<Serialize.Goods> mSubStorageElementList = new List<Serialize.Goods>(); //这个是格式化的物品的列表

    //这个是所有UI物品伙伴的集合吧
    public List<UI_Goods_Element> mBagList = new List<UI_Goods_Element>();

    /// <summary>
    /// 绘制子仓库的内容，也就是合成界面、魔魂界面、符文界面中的某个部分的物品的内容
    /// </summary>
    public void InitSubStorage(List<Serialize.Goods> elementList)
    {
        // Destroy is deferred to the end of the frame, so old clones still exist while new ones
        // are created; clearing the list keeps them out of later loops.
        for (int i = 0; i < mBagList.Count; i++)
        {
            Destroy(mBagList[i].gameObject);
        }
        mBagList.Clear();

        DescObject.Quality subTabPageQuality = DescObject.Quality.Normal;

        //新建一个列表，用于接收传入的List,List是个指针
        UI_Storage_TabPageManager TabPageManager = null;

        GameObject[] Node = null;
        // The Unknown quality entry is the default tab, selected once all tabs are built.
        TabPageManager = StorageTabPageManager[(int)DescObject.Quality.Unknown];
        Node = SubStorageNode;

        mSubStorageElementList = elementList;

        //这里应该传入Node子仓库的节点，TabPageManager标签页的管理器节点
        //初始化每一个标签页的内容，标签页也就是上面的"一星",等等的按钮就是的

        /*------------------------把左上角的标签初始化-----------*/
        //这里是把左上角的标签页按钮全部绘制
        int TabPageAmount = 5;//标签页的个数
        // Needs at least five entries in StorageTabPageManager, SubStorageNode and
        // SubStorageSortManager, one for each quality index 0 to 4.
        for (int i = 0; i < TabPageAmount; i++)
        {
            subTabPageQuality = (DescObject.Quality)i;
            InitSubTabPage(subTabPageQuality);
            UIEventListener.Get(StorageTabPageManager[i].gameObject).onClick = ClickQualityTabPage;
        }

        //切换到默认界面
        for (int i = 0; i < Node.Length; i++)
        {
            // Node and StorageTabPageManager are indexed together, so the tab array must be at
            // least as long as the node array.
            StorageTabPageManager[i].SetUnselectedState();
            bool temp = (i == (int)DescObject.Quality.Unknown) ? true : false;
            Node[i].SetActive(temp);
        }
        TabPageManager.SetSelectedState();

        // Rebuilding drops any earlier selection, closing the exhibition panel if it was open.
        CancleElementSelectedState();
        /*-------------------以上已经全部完成-------------------------*/
    }

    //这里根据该星级获取该背包中的物品，并且绘制到该界面
    private void InitSubTabPage(DescObject.Quality subTabPageQuality)
    {

        // The quality's numeric value picks both the parent node and the grid for this tab.
        int curColumn = (int)subTabPageQuality;

        int elementCount = 0;

        string initialItemName = string.Empty;

        GameObject clone = null;

        UI_Goods_Element bagElement = null;

        GameObject template = null;
        Transform initialParent = null;
        int initialColumn = 0;
        List<Serialize.Goods> currentElementList = null;
        UIGrid uiSortManager = null;

        initialItemName = SubStorageType.ToString();
        template = ElementTemplate;

        elementCount = mSubStorageElementList.Count;
        currentElementList = mSubStorageElementList;

        initialParent = SubStorageNode[curColumn].transform;
        initialColumn = (int)subTabPageQuality;

        uiSortManager = SubStorageSortManager[initialColumn];

        for (int i = 0; i < elementCount; i++)
        {
            // The Unknown quality tab skips the filter and lists every goods, so one goods gets a
            // clone both there and in its own quality tab.
            if (subTabPageQuality != DescObject.Quality.Unknown)
            {
                if (currentElementList[i].GoodsQuality != subTabPageQuality)
                {
                    continue;
                }
            }

            //实例化图标预制体
            clone = Instantiate(template) as GameObject;
            //设置父级
            clone.transform.parent = initialParent;
            //置零
            clone.transform.localPosition = Vector3.zero;
            //设成一倍
            clone.transform.localScale = Vector3.one;

            // Names use the index in the full list, e.g. the goods at index 3 gets the type name
            // followed by 3 in every tab it appears in.
            clone.name = initialItemName + i;
            clone.SetActive(true);
            bagElement = clone.GetComponent<UI_Goods_Element>();
            mBagList.Add(bagElement);

            //获取物品图标
            UI_Goods_Element iconElement = bagElement;
            // iconElement is declared inside the loop, so each async callback sets the texture on
            // its own clone rather than on the last one built.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, currentElementList[i].Icon, (Texture tex) =>
            {
                if (tex != null)
                {
                    iconElement.Icon.mainTexture = tex;
                }
            });

            bagElement.Count = currentElementList[i].Count;
            bagElement.CountLabel.text = currentElementList[i].Count.ToString();
            bagElement.Id = currentElementList[i].Idx;
            // Only goods whose Item type is Item carry experience; the rest get 0.
            bagElement.GoodsExpValue = (currentElementList[i] as Item).IType == Serialize.Item.Type.Item ? (currentElementList[i] as Item).Exp : 0; // 经验 物品
            bagElement.Description = currentElementList[i].Description;
            bagElement.GoodsName = currentElementList[i].Name;
            // BagPos is the goods' index in the player's stored bag, looked up by Idx.
            bagElement.BagPos = PlayerPrefsBridge.Instance.IndexOfGoods(currentElementList[i].Idx);
            bagElement.New.gameObject.SetActive(false);
            bagElement.Choosed.gameObject.SetActive(false);
            UIEventListener.Get(clone).onClick = SelectStorageElement;
        }
        // The grid lays out the new clones on its next update rather than at once.
        uiSortManager.enabled = true;
        uiSortManager.repositionNow = true;

        // Both page arrows are hidden after every tab is built.
        LeftwardsArrow.SetActive(false);
        RightwardsArrow.SetActive(false);
    }

    /// <summary>
    /// 这个是触发当某个物品被点击的时候的逻辑
    /// </summary>
    /// <param name="obj"></param>
    private void SelectStorageElement(GameObject obj)
    {
        UI_Goods_Element element = obj.GetComponent<UI_Goods_Element>();

        // Three cases: nothing selected opens the panel for the clicked item; a different item
        // moves the highlight and refreshes the panel without replaying the tween; the same item
        // deselects and replays the tween to close the panel.
        if (mCurrentSelectedElement == null)
        {
            mCurrentSelectedElement = element;
            mCurrentSelectedElement.Choosed.gameObject.SetActive(true);
            SetExhibitionElementInfo(element);
            TriggerExhibitionTween();
        }
        else
        {
            if (mCurrentSelectedElement != element)
            {
                //当前点击的物品不是以前点击的物品时

                mCurrentSelectedElement.Choosed.gameObject.SetActive(false);
                mCurrentSelectedElement = element;
                mCurrentSelectedElement.Choosed.gameObject.SetActive(true);
                SetExhibitionElementInfo(element);
            }
            else
            {
                //如果点击的是同一个，也就是取消选中，那么就隐藏，设置成空的
                mCurrentSelectedElement.Choosed.gameObject.SetActive(false);
                mCurrentSelectedElement = null;
                TriggerExhibitionTween();
            }
        }

    }

    /// <summary>
    /// 点击标签(不同仓库)界面的入口0
    /// </summary>
    /// <param name="pageObj"></param>
    public void ClickQualityTabPage(GameObject pageObj)
    {
        string clickObjName = pageObj.name;

        int index = 0;
        // Object names map to tab indices 0 to 4; any other name is logged and falls back to index
        // 0.
        switch (clickObjName)
        {
            case "qualityOne":
                index = 0;
                break;
            case "qualityTwo":
                index = 1;
                break;
            case "qualityThree":
                index = 2;
                break;
            case "qualityFour":
                index = 3;
                break;
            case "qualityFive":
                index = 4;
                break;
            default:
                LogListener.LogError("错误的标签页！");
                break;
        }

        SwichQualityStorage(index);
    }

    private void SwichQualityStorage(int pageIdx)
    {
        GameObject[] Node = null;
        UI_Storage_TabPageManager[] TabPageManager = null;

        Node = SubStorageNode;
        TabPageManager = StorageTabPageManager;

        //这是在切换界面之前把已经选中的物品取消了，让那个详细展示的展板收缩起来
        CancleElementSelectedState();

        //重点看下面的代码，开始进行切换界面的逻辑 ---------
        for (int i = 0; i < StorageTabPageManager.Length; i++)
        {
            // Only the chosen node stays active and is reset to the origin; Node must have at
            // least as many entries as StorageTabPageManager.
            if (i == pageIdx)
            {
                TabPageManager[i].SelectedStateTitleIcon.gameObject.SetActive(true);
                TabPageManager[i].UnSelectedStateTitleIcon.gameObject.SetActive(false);
                Node[i].SetActive(true);
                Node[i].transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                TabPageManager[i].SelectedStateTitleIcon.gameObject.SetActive(false);
                TabPageManager[i].UnSelectedStateTitleIcon.gameObject.SetActive(true);
                Node[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置那个收纳展板的信息、图片、描述等
    /// </summary>
    /// <param name="bagElement"></param>
    private void SetExhibitionElementInfo(UI_Goods_Element bagElement)
    {
        //设置图片
        ExhibitionIcon.mainTexture = bagElement.Icon.mainTexture;
        //设置名称
        ExhibitionName.text = bagElement.GoodsName;
        //设置描述
        ExhibitionDesc.text = bagElement.Description;
    }

    /// <summary>
    /// 这个是收起展板(并且设置没有物品被选中了)
    /// </summary>
    public void CancleElementSelectedState()
    {
        // Does nothing when no item is selected, so the panel tween is not replayed on an already
        // closed panel.
        if (mCurrentSelectedElement != null)
        {
            mCurrentSelectedElement.Choosed.gameObject.SetActive(false);
            mCurrentSelectedElement = null;
            TriggerExhibitionTween();
        }
    }

    /// <summary>
    /// 触发那个展板展开的插值
    /// </summary>
    private void TriggerExhibitionTween()
    {
        //只要当前没有选中物品；或者是改变选中物品的时候就播放动画
        //这里播放动画的时候是不频闭UI的
        ExhibitionShowTrigger.Play(true);
        GoodsPanelMoveTrigger.Play(true);
    }
}
