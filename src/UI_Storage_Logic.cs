/*
 * Drives a paged storage screen that sorts a list of items, splits it into type groups and filters
 * the chosen group by quality. OpenUI splits and sorts the items, then selects the total tab. Each
 * type or quality pick funnels into _OnChangeQuility, which sets mQualityList; InitPage and
 * SetPageValue then lay that list out as pages of fixed-size grids with one page dot each. Update
 * keeps the lit dot in step with the scrolled page every frame. A preloaded goods element serves
 * as the clone source for every grid cell. Clicks on a cell open a tip, and clicks or drags
 * elsewhere close it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using WelbeDex.Classes.Mgr;
using WelbeDex.Classes.Configs;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;

public class UI_Storage_Logic : BaseUIView {
    UI_Storage_View mView;
    List<Item> mAllItemList;
    List<Item> mFoodList;
    List<Item> mMaterialList;
    List<Item> mOtherList;

    List<Item> mShowList;
    List<Item> mQualityList;

    UI_Goods_Element mCurrentShowDescObject;

    List<UISprite> mPageDotList = null;
    
    /// <summary>
    /// Number of slots on every page, and also the stride used to map a page and slot to a list
    /// index.
    /// </summary>
    private const int mMaxPerPage = 20;

    /// <summary>
    /// Built once in Awake from localized text looked up by id, with an empty string at the last
    /// position.
    /// </summary>
    string[] mQualityStr = null;
    string[] mGoodsTypeStr = null;

    int mTotalPage;  //总页数
    float mCurrentPage;  //当前页码

    UI_Goods_Element mGoodsInfoInTips;

    UI_GoodsTips_View mGoodsTips;

    /// <summary>
    /// Sprite names swapped onto the page dots by UpdatePageDot: the first marks the page in view,
    /// the second marks all others.
    /// </summary>
    string mLightDot = "qiehuan2";
    string mGrayDot = "qieye4";

    protected override void Awake(){
        base.Awake();
        mQualityStr = new string[]{LTLocalization.Get(920810007),LTLocalization.Get(920810008),LTLocalization.Get(920810009),LTLocalization.Get(920810010),string.Empty};
        mGoodsTypeStr = new string[]{LTLocalization.Get(920810006),LTLocalization.Get(920810004),string.Empty,string.Empty,string.Empty,LTLocalization.Get(920810005)};
    }

    public void OpenUI(List<Item> allItem,UIEventListener.VoidDelegate closeDelegate){

        // The view must be fetched first, because every binding and refresh below reads from it.
        mView = GetComponent<UI_Storage_View>();

        // Must exist before the first InitPage, because InitPagePot adds to it; a fresh list also
        // means the first InitPagePot has no old dots to destroy.
        mPageDotList = new List<UISprite>();

        //绑定按钮
        UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
        UIEventListener.Get(mView.TotalTag).onClick = _OnChangeType;
        UIEventListener.Get(mView.FoodTag).onClick = _OnChangeType;
        UIEventListener.Get(mView.MaterialTag).onClick = _OnChangeType;
        UIEventListener.Get(mView.TreasureTag).onClick = _OnChangeType;

        for(int i = 0;i < mView.QuilityTags.Length;i ++){
            UIEventListener.Get(mView.QuilityTags[i]).onClick = _OnChangeQuility;
        }

        UIEventListener.Get(mView.DragBg).onClick = _OnClickDragBg;
        UIEventListener.Get(mView.DragBg).onDrag = _OnDrag;

        //预加载个物品来备用
        mGoodsInfoInTips = GUIBridge.Instance.CreateGoodsElement(mView.TipsGoodsParent,1f);
        if(mGoodsInfoInTips != null){
            mGoodsInfoInTips.transform.localPosition += Vector3.up * 10;
            mGoodsInfoInTips.Name.enabled = false;
            mGoodsInfoInTips.CountLabel.enabled = false;
        }

        //初始化数组
        InitList(allItem);

        //更新界面
        _OnChangeType(mView.TotalTag);

        mView.PageScrollView.gameObject.SetActive(true);

        base.OpenUI();

        ShowAnim();
    }

    public override void ClosedUI(float delay = 0f){
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.TotalTag).onClick = null;
        UIEventListener.Get(mView.FoodTag).onClick = null;
        UIEventListener.Get(mView.MaterialTag).onClick = null;
        UIEventListener.Get(mView.TreasureTag).onClick = null;
        
        for(int i = 0;i < mView.QuilityTags.Length;i ++){
            UIEventListener.Get(mView.QuilityTags[i]).onClick = null;
        }

        HideAnim();

        // Nulling mShowList and mQualityList makes the reference checks in _OnChangeType and
        // _OnChangeQuility see a change on the next OpenUI, so the pages are rebuilt.
        mAllItemList = null;
        mFoodList = null;
        mMaterialList = null;
        mOtherList = null;
        mShowList = null;
        mQualityList = null;

        if(mGoodsTips != null){
            mGoodsTips.CloseTips();
        }

        base.ClosedUI();
    }

    /// <summary>
    /// Clears the selected look on all four type tabs and then selects the clicked one; an unknown
    /// button logs an error and leaves every tab unselected.
    /// </summary>
    void SlecetType(GameObject btn){
        
        UI_TitleTab_View titleTab = null;

        titleTab = mView.TotalTag.GetComponent<UI_TitleTab_View>();
        if(titleTab != null){
            titleTab.SetUnselectedState();
        }
        
        titleTab = mView.FoodTag.GetComponent<UI_TitleTab_View>();
        if(titleTab != null){
            titleTab.SetUnselectedState();
        }
        
        titleTab = mView.MaterialTag.GetComponent<UI_TitleTab_View>();
        if(titleTab != null){
            titleTab.SetUnselectedState();
        }
        
        titleTab = mView.TreasureTag.GetComponent<UI_TitleTab_View>();
        if(titleTab != null){
            titleTab.SetUnselectedState();
        }

        if(btn == mView.TotalTag){
            titleTab = mView.TotalTag.GetComponent<UI_TitleTab_View>();
        }
        else if(btn == mView.FoodTag){
            titleTab = mView.FoodTag.GetComponent<UI_TitleTab_View>();
        }
        else if(btn == mView.MaterialTag){
            titleTab = mView.MaterialTag.GetComponent<UI_TitleTab_View>();
        }
        else if(btn == mView.TreasureTag){
            titleTab = mView.TreasureTag.GetComponent<UI_TitleTab_View>();
        }
        else{
            LogListener.LogError("点击按钮赋值出错 btn.name = " + btn.name);
            return;
        }

        if(titleTab != null){
            titleTab.SetSelectedState();
        }
    }

    /// <summary>
    /// A single pass sets the clicked quality tab to selected and every other tab to unselected;
    /// tabs without a UI_TitleTab_View are skipped.
    /// </summary>
    void SlecetQuility(GameObject btn){
        UI_TitleTab_View titleTab = null;
        for(int i = 0;i < mView.QuilityTags.Length;i ++){
            titleTab = mView.QuilityTags[i].GetComponent<UI_TitleTab_View>();
            if(titleTab != null){
                if(mView.QuilityTags[i] == btn){
                    titleTab.SetSelectedState();
                }
                else{
                    titleTab.SetUnselectedState();
                }
            }
        }
    }

    /// <summary>
    /// 初始化所有列表
    /// </summary>
    /// <param name="allItem">所有道具的列表</param>
    void InitList(List<Item> allItem){

        // This stores a reference, not a copy, so the Sort below reorders the caller's list in
        // place.
        mAllItemList = allItem;

        mFoodList = new List<Item>();
        mMaterialList = new List<Item>();
        mOtherList = new List<Item>();

        // Medicament and Food go to the food list, Material to the material list, and every other
        // type (Props, Scroll and any unlisted type) to the other list shown under the treasure
        // tab.
        for (int i = 0; i < mAllItemList.Count; i++)
        {
            if (mAllItemList[i].IType == Item.Type.Medicament || mAllItemList[i].IType == Item.Type.Food)
            {
                mFoodList.Add(mAllItemList[i]);
            }
            else if (mAllItemList[i].IType == Item.Type.Material)
            {
                mMaterialList.Add(mAllItemList[i]);
            }
            else
            {
                mOtherList.Add(mAllItemList[i]);
            }
        }

        if (mAllItemList != null){
            // All four lists use the same order, so each tab shows its items in the same relative
            // order as the total tab.
            mAllItemList.Sort(CompareItem);
        }

        if (mFoodList != null){
            mFoodList.Sort(CompareItem);
        }

        if (mMaterialList != null){
            mMaterialList.Sort(CompareItem);
        }

        if (mOtherList != null){
            mOtherList.Sort(CompareItem);
        }
    }

    //根据物品类型切换
    void _OnChangeType(GameObject btn){
        List<Item> newShowList = null;

        // A null button counts as the total tab; a button that matches no tab leaves newShowList
        // null, and nothing changes.
        if(btn == null || btn == mView.TotalTag){
            newShowList = mAllItemList;
        }
        else if(btn == mView.FoodTag){
            newShowList = mFoodList;
        }
        else if(btn == mView.MaterialTag){
            newShowList = mMaterialList;
        }
        else if(btn == mView.TreasureTag){
            newShowList = mOtherList;
        }

        // This is a reference comparison, so clicking the tab that is already active does nothing.
        // Any real switch resets the quality filter to tab 4, "all".
        if(newShowList != null && mShowList != newShowList){
            SlecetType(btn);

            mShowList = newShowList;

            _OnChangeQuility(mView.QuilityTags[4]);
        }
    }

    //根据品质切换物品，btn 为 mView.QuilityTags[index]
    void _OnChangeQuility(GameObject btn){
        // Closes any open tip first, because the cell it points to may leave the page.
        _OnClickDragBg(null);

        if(mShowList != null){

            List<Item> newShowList = null;

            // If btn is not one of the quality tabs, index stays 0, and the filter becomes quality
            // 0.
            int index = 0;
            for(int i = 0;i < mView.QuilityTags.Length;i ++){
                if(btn == mView.QuilityTags[i]){
                    index = i;
                    break;
                }
            }

            if(index == 4){
                //最后一个为全部
                newShowList = mShowList;
            }
            else{
                // Quality tab i keeps items whose GoodsQuality cast to int equals i; for example,
                // tab 2 keeps only quality-2 items of the current type list.
                newShowList = new List<Item>();
                for(int i = 0;i < mShowList.Count;i ++){
                    if((int)mShowList[i].GoodsQuality == index){
                        newShowList.Add(mShowList[i]);
                    }
                }
            }

            if(newShowList != null){

                // List.Equals is reference equality, so a filtered pick (always a new list) always
                // refreshes. "All" refreshes only when mQualityList is not already this same
                // mShowList.
                if(mQualityList == null || !mQualityList.Equals(newShowList)){
                    SlecetQuility(btn);

                    mQualityList = newShowList;
                    //刷新列表
                    InitPage();
                }
            }
        }
    }

    void InitPage(){

        if(mQualityList != null){
            //刷新页数
            int totalPage = Mathf.CeilToInt(mQualityList.Count*1.0f/mMaxPerPage);
            if(totalPage == 0){
                totalPage = 1;
            }

            GameObject pageObj;

            // Looping to the larger of the existing and needed counts lets one pass reuse existing
            // page objects, create missing ones and hide extras; for example, 5 existing pages
            // with 3 needed leaves pages 3 and 4 inactive.
            int count = Mathf.Max(mView.PageParent.transform.childCount,totalPage);
            for(int i = 0; i < count; i ++){
                if(mView.PageTemplate == null){
                    LogListener.LogError("mView.PageTemplate没有赋值");
                    break;
                }

                if(i < totalPage){
                    if(mView.PageParent.transform.childCount <= i){
                        pageObj = Instantiate(mView.PageTemplate) as GameObject;
                        pageObj.transform.SetParent(mView.PageParent.transform);
                        pageObj.transform.localScale = Vector3.one;
                        pageObj.transform.localPosition = Vector3.zero;
                    }
                    else{
                        pageObj = mView.PageParent.transform.GetChild(i).gameObject;
                    }

                    pageObj.SetActive(true);

                    SetPageValue(pageObj,i);
                }
                else{
                    if(mView.PageParent.transform.childCount > i){
                        mView.PageParent.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }

            }

            UIGrid grid = mView.PageParent.GetComponent<UIGrid>();
            if(grid != null){
                grid.repositionNow = true;
            }

            // Springs the scroll container back to a fixed position after each rebuild, adding the
            // SpringPanel the first time.
            SpringPanel springPanel = mView.PageParent.transform.parent.GetComponent<SpringPanel>();
            if(springPanel == null){
                springPanel = mView.PageParent.transform.parent.gameObject.AddComponent<SpringPanel>();
            }
            springPanel.target = new Vector3(-6,-53,0);
            springPanel.enabled = true;

            // Dots are rebuilt to totalPage, not to the child count, so hidden surplus pages get
            // no dot.
            InitPagePot(totalPage);

        }
    }

    /// <summary>
    /// Fills one page with mMaxPerPage slots, reusing existing slot objects by index. Slot i on
    /// page p shows mQualityList[p * 20 + i]; with 22 items, page 1 shows slots 0 and 1 (items 20
    /// and 21) and hides slots 2 to 19.
    /// </summary>
    private void SetPageValue(GameObject pageObj,int page){
        pageObj.name = "Page_" + page;

        UI_Goods_Element element = null;
        GameObject gridUnit;

        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(pageObj);
        UIDragScrollView dragScroll;

        if(mQualityList != null){

            for(int i = 0;i < mMaxPerPage;i ++){

                if(pageObj.transform.childCount <= i){

                    gridUnit = Instantiate(mView.StorageTemplate) as GameObject;
                    gridUnit.transform.SetParent(pageObj.transform);
                    gridUnit.transform.localScale = Vector3.one;
                    gridUnit.transform.localPosition = Vector3.zero;

                    // Clicks and drags on the empty slot and its first child close the tip, just
                    // like the background.
                    UIEventListener.Get(gridUnit).onClick = _OnClickDragBg;
                    UIEventListener.Get(gridUnit).onDrag = _OnDrag;

                    if(gridUnit.transform.childCount >= 1){
                        UIEventListener.Get(gridUnit.transform.GetChild(0).gameObject).onClick = _OnClickDragBg;
                        UIEventListener.Get(gridUnit.transform.GetChild(0).gameObject).onDrag = _OnDrag;
                    }
                }
                else{
                    gridUnit = pageObj.transform.GetChild(i).gameObject;
                }


                gridUnit.name = "item_" + i;
                gridUnit.SetActive(true);

                element = null;
                for(int j = 0;j < gridUnit.transform.childCount;j ++){
                    element = gridUnit.transform.GetChild(j).GetComponent<UI_Goods_Element>();

                    if(element != null){
                        break;
                    }
                }

                
                // A new goods element is cloned only when the slot holds none, so reused slots
                // keep their element and its handlers.
                if(element == null && mGoodsInfoInTips != null){

                    element = CreateGoodsElement(gridUnit.transform,0.95f);

                    UIEventListener.Get(element.gameObject).onClick = ShowGoodsDesc;
                    UIEventListener.Get(element.gameObject).onDrag = _OnDrag;

                    element.transform.localPosition = new Vector3(1f,-10f,0f);

                    // Lets drags that start on an item still move the page scroll view found above
                    // this page.
                    dragScroll = element.gameObject.AddComponent<UIDragScrollView>();
                    dragScroll.scrollView = scroll;
                }

                if(element == null){
                    continue;
                }

                // Slots past the end of the list keep their element but hide it, so a later,
                // longer list can reuse it.
                if(page >= 0 && mQualityList.Count > page * mMaxPerPage + i){
                    element.SetValue(mQualityList[page * mMaxPerPage + i],false);
                    element.gameObject.SetActive(true);
                }
                else{
                    //隐藏
                    element.gameObject.SetActive(false);
                }
            }

            UIGrid grid = pageObj.GetComponent<UIGrid>();
            if(grid != null){
                grid.repositionNow = true;
            }
        }

    }

    /// <summary>
    /// Clones the preloaded tip element and re-enables the Name and CountLabel that OpenUI disabled
    /// on the source, so grid cells show both. The caller must ensure mGoodsInfoInTips is not null.
    /// </summary>
    private UI_Goods_Element CreateGoodsElement(Transform parent,float scale = 1f){
        UI_Goods_Element newObject = null;

        GameObject clone = GameObject.Instantiate(mGoodsInfoInTips.gameObject) as GameObject;

        if(clone != null){
            newObject = clone.GetComponent<UI_Goods_Element>();

            if(newObject != null){
                newObject.transform.parent = parent;
                newObject.transform.localScale = Vector3.one * scale;
                newObject.transform.localPosition = Vector3.zero;
                newObject.Name.enabled = true;
                newObject.CountLabel.enabled = true;
            }
        }

        return newObject;
    }

    //显示物品内容
    void ShowGoodsDesc(GameObject btn){

        if(mGoodsInfoInTips == null){return;}

        UI_Goods_Element nowBg = btn.GetComponent<UI_Goods_Element>();

        if(nowBg == null){return;}

        // Clicking the item whose tip is already open works as a toggle and closes it.
        if(mCurrentShowDescObject == nowBg && mGoodsTips != null){
            _OnClickDragBg(btn);
            return;
        }

        // Moves the Choosed highlight from the old item to the new one, so only one item is marked
        // at a time.
        if(mCurrentShowDescObject != null){
            mCurrentShowDescObject.Choosed.gameObject.SetActive(false);
        }

        mCurrentShowDescObject = nowBg;

        mGoodsTips = GUIBridge.Instance.ShowGoodsTips(btn);

        nowBg.Choosed.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides both arrows when there is at most one page. On the first page it only hides the left
    /// arrow, and on the last page only the right one. Between them it shows both, and it never
    /// hides an arrow that is already hidden.
    /// </summary>
    private void UpdateArrowState(){
        if(mTotalPage <= 1){
            if(mView.LeftArrow.activeSelf){
                mView.LeftArrow.SetActive(false);
            }

            if(mView.RightArrow.activeSelf){
                mView.RightArrow.SetActive(false);
            }

        }
        else{
            if(mCurrentPage == 0){
                if(mView.LeftArrow.activeSelf){
                    mView.LeftArrow.SetActive(false);
                }
            }
            else if(mCurrentPage >= mTotalPage - 1){

                if(mView.RightArrow.activeSelf){
                    mView.RightArrow.SetActive(false);
                }

            }
            else{
                if(!mView.LeftArrow.activeSelf){
                    mView.LeftArrow.SetActive(true);
                }

                if(!mView.RightArrow.activeSelf){
                    mView.RightArrow.SetActive(true);
                }
            }
        }
    }

    //创建多个点点
    private void InitPagePot(int pageCount){

        // Destroys every old dot except the shared template, which is kept and reused as dot 0.
        // DestroyImmediate removes them from the hierarchy at once, before the bar is repositioned
        // below.
        if(mPageDotList != null && mPageDotList.Count > 0){
            //销毁之前的点点
            for(int i = 0;i < mPageDotList.Count;i ++){
                if(mPageDotList[i] != mView.PageDotTemplate){
                    DestroyImmediate(mPageDotList[i].gameObject);
                }
            }
            mPageDotList.Clear();
        }

        mPageDotList.Add(mView.PageDotTemplate);
        mView.PageDotTemplate.transform.localPosition = Vector3.zero;
        
        // Adds one clone per extra page under the template's parent; 3 pages give the template
        // plus 2 clones.
        for(int i = 1;i < pageCount;i ++){
            GameObject pot = Instantiate(mView.PageDotTemplate.gameObject) as GameObject;
            pot.transform.parent = mView.PageDotTemplate.transform.parent;
            pot.transform.localScale = Vector3.one;
            pot.transform.localPosition = Vector3.zero;

            UISprite sp = pot.GetComponent<UISprite>();
            mPageDotList.Add(sp);
        }

        mView.PageDotBar.Reposition();

        //刷新点点
        UpdatePageDot();
    }

    /// <summary>
    /// Refreshes the lit dot every frame while dots exist, so it follows scrolling and drags as
    /// they happen.
    /// </summary>
    protected override void Update(){

        if(mView.PageScrollView != null && mPageDotList != null && mPageDotList.Count > 0){
            //刷新页码
            UpdatePageDot();
        }

        base.Update();
    }

    public void UpdatePageDot(){
            //判断当前位置
            int pageIndex = 0;

            // The current page is the first page child whose world x lies within 1 unit of this
            // view's x. While scrolling between pages none matches, and the index falls back to 0.
            for(int i = 0;i < mView.PageParent.transform.childCount;i ++){
                if(Mathf.Abs(mView.PageParent.transform.GetChild(i).position.x - this.transform.position.x) < 1f){
                    //查找区域
                    pageIndex = i;
                    break;
                }
            }


            // Dot i is lit only when i equals the page index. MakePixelPerfect resizes each dot to
            // its new sprite.
            for(int i = 0;i < mPageDotList.Count;i ++){
                mPageDotList[i].spriteName = pageIndex == i ? mLightDot : mGrayDot;

                mPageDotList[i].MakePixelPerfect();
            }
    }

    //点击鼠标左键时隐藏详细描述信息
    void _OnClickDragBg(GameObject btn){
        // Clears the description panel and the selection highlight only when an item is selected,
        // then hides the goods tip if one was opened. Quality changes and every drag call this
        // too.
        if(mCurrentShowDescObject != null){
            mView.GoodsDesc.SetActive(false);

            if(mCurrentShowDescObject.Choosed != null){
                mCurrentShowDescObject.Choosed.gameObject.SetActive(false);
            }
            mCurrentShowDescObject = null;
        }

        if(mGoodsTips != null)
        {
            mGoodsTips._OnHideTips(null);
        }
    }

    //拖动容器
    void _OnDrag(GameObject btn,Vector2 v2){
        _OnClickDragBg(null);
    }

    /****** 物品排序 *********/

    //比较规则：道具（类型）> 品质 > 道具Idx
    int CompareItem(Item item1, Item item2)
    {
        int item1Rank = TypeToRank(item1.IType);
        int item2Rank = TypeToRank(item2.IType);
        if (item1Rank < item2Rank)
        {
            return -1;
        }
        else if (item1Rank > item2Rank)
        {
            return 1;
        }
        else
        {
            if (item1.GoodsQuality > item2.GoodsQuality)
            {
                return -1;
            }
            else if (item1.GoodsQuality < item2.GoodsQuality)
            {
                return 1;
            }
            else
            {
                if (item1.Idx > item2.Idx)
                {
                    return -1;
                }
                else if (item1.Idx < item2.Idx)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    int TypeToRank(Item.Type type)
    {
        // Types not listed in the switch keep rank 10, so they sort after every listed type.
        int rank = 10;
        switch (type)
        {
            case Item.Type.Props:
                rank = 0;
                break;
            case Item.Type.Scroll:
                rank = 1;
                break;
            case Item.Type.Material:
                rank = 2;
                break;
            case Item.Type.Food:
                rank = 3;
                break;
            case Item.Type.Medicament:
                rank = 4;
                break;
        }
        return rank;
    }


    #region -----*** 背景动画 ***-----

    /// <summary>
    /// Delegates to the base class's ShowUI; OpenUI calls this after base.OpenUI.
    /// </summary>
    public void ShowAnim()
    {
        ShowUI();
    }

    /// <summary>
    /// Delegates to the base class's HideUI; ClosedUI calls this before clearing its lists.
    /// </summary>
    public void HideAnim()
    {
        HideUI();
    }

    #endregion
}
