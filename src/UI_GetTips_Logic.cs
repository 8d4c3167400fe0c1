/*
 * Opens a goods or player info bubble next to a clicked icon, or a panel that lists where needed
 * goods can be obtained. Each bubble shows a clone of the clicked object and sits on the left or
 * right depending on where its edge falls against half of UIRoot's manualWidth. The obtain panel's
 * quit button runs an optional stored callback and then closes the view. OpenUI must come first,
 * because it caches mView and wires the quit button.
 */
using UnityEngine;
using System;
using System.Collections;
using Engine.Utility;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GetTips_Logic : BaseUIView {
    private UI_GetTips_View mView;

    /// <summary>
    /// Set by ShowNeedGoodsDetail and invoked with a null argument when GuideQuit is clicked, just
    /// before the view closes.
    /// </summary>
    private UIEventListener.VoidDelegate mCompleteAnimCb;
    public void OpenUI(string str) 
    {
        base.OpenUI();

        mView = gameObject.GetComponent<UI_GetTips_View>();
        if (mView == null)
        {
            CloseUI();
            return ;
        }

        UIEventListener.Get(mView.GuideQuit).onClick = _OnCloseNeedGoodsDetailDelegate;
    }
    public void CloseUI(float delayTime = 0)
    {
        // The quit handler is cleared so a closed view no longer responds to it.
        UIEventListener.Get(mView.GuideQuit).onClick = null; 
        base.ClosedUI(delayTime);
    }
    void _OnCloseUIDelegate(GameObject btn)
    {
        CloseUI ();
    }
    public void ShowGoodsInfoTips(GameObject target)
    {
        // The goods are resolved in this order: the goods element's own data, then the branch shop
        // icon's name as an id, then the target's name as an id. A name that isn't a number leaves
        // the id at 0, and 0 is still looked up in the branch shop case.
        int goodsId = 0;
        Goods item = null;
        UI_Goods_Element itemElement = target.GetComponent<UI_Goods_Element>();
        if(itemElement != null)
        {
            item = itemElement.GoodsInfo;
        }
        else
        {
            UI_BranchShop_Element branchShopElement = target.GetComponent<UI_BranchShop_Element>();

            if (branchShopElement != null)
            {
                int.TryParse(branchShopElement.Icon.name, out goodsId);
                item = Goods.GoodsFetcher.GetGoodsCopy(goodsId);
            }
            else if (int.TryParse(target.name, out goodsId))
            {
                item = Goods.GoodsFetcher.GetGoodsCopy(goodsId);
            }
        }

        if(item != null)
        {
            // Both name and description slots get the same text, one for each bubble side.
            mView.TipsName[0].text = item.Name;
            mView.TipsName[1].text = item.Name;
            mView.TipsDsc[0].text = item.Description;
            mView.TipsDsc[1].text = item.Description;
            mView.Tips.gameObject.SetActive(true);

            GameObject tipsObj = GameObject.Instantiate(target);
            UIDragScrollView dragScrollView = tipsObj.GetComponent<UIDragScrollView>();
            if (dragScrollView != null)
            {
                // The clone drops its drag-forwarding component so that dragging the bubble does
                // not scroll the list the target came from.
                UnityEngine.Object.Destroy(dragScrollView);
            }
            tipsObj.transform.SetParent(mView.TipsObj);
            tipsObj.transform.localPosition = Vector3.zero;
            if(target.transform.parent.localScale == Vector3.one)
            {
                tipsObj.transform.localScale = target.transform.localScale;
            }
            else
            {
                Vector3 parentScale = target.transform.parent.localScale;
                Vector3 targetScale = target.transform.localScale;
                // Only the immediate parent's scale is folded in. Example: a parent at (0.8, 0.8,
                // 1) and a target at (1, 1, 1) give a clone at (0.8, 0.8, 1), so it matches the
                // target's size on screen.
                tipsObj.transform.localScale = new Vector3(targetScale.x * parentScale.x, targetScale.y * parentScale.y, targetScale.z * parentScale.z);
            }
            
            mView.Tips.transform.position = target.transform.position;
            Vector3 pos = mView.Tips.transform.localPosition;
            // z is zeroed in local space so that the bubble stays on the UI plane even if the
            // target has depth.
            pos.z = 0;
            mView.Tips.transform.localPosition = pos;
            UIRoot uiRoot = GUIBridge.UI_Root.GetComponent<UIRoot>();
            // Example: manualWidth 1280 gives a limit of 640; pos.x 500 with width 300 and right
            // border 40 reaches 760, so the right-hand variant is shown.
            if (pos.x + mView.TipsBgTex.width - mView.TipsBgTex.border.z > uiRoot.manualWidth / 2)
            {
                mView.RightTips.SetActive(true);
            }
            else
            {
                mView.LeftTips.SetActive(true);
            }

            // 注册点击事件
            UIEventListener.Get(mView.Blur.gameObject).onClick = _OnCloseUIDelegate;
            UIEventListener.Get(tipsObj).onClick = _OnCloseUIDelegate;
        }
        else
        {
            LogListener.LogError("目标类型错误 target = " + target.name + "不存在UI_Goods_Element组件");
            // With no goods found, an error is logged and the view closes after a delay of 1.
            ClosedUI(1f);
        }
    }

    public void ShowPlayerInfo(GameObject target, string detailName, string dsc)
    {
        mView.TipsName[0].text = detailName;
        mView.TipsName[1].text = detailName;
        mView.TipsDsc[0].text = dsc;
        mView.TipsDsc[1].text = dsc;
        mView.Tips.gameObject.SetActive(true);

        GameObject tipsObj = GameObject.Instantiate(target);
        tipsObj.transform.SetParent(mView.TipsObj);
        tipsObj.transform.localPosition = Vector3.zero;
        // Unlike the goods tip, the clone is reset to unit scale whatever the target's scale was.
        tipsObj.transform.localScale = Vector3.one;

        mView.Tips.transform.position = target.transform.position;
        Vector3 pos = mView.Tips.transform.localPosition;
        pos.z = 0;
        mView.Tips.transform.localPosition = pos;
        UIRoot uiRoot = GUIBridge.UI_Root.GetComponent<UIRoot>();
        if (pos.x + mView.TipsBgTex.width - mView.TipsBgTex.border.z > uiRoot.manualWidth / 2)
        {
            // Child 0 and child 1 of Tips act as the right-hand and left-hand variants here.
            mView.Tips.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            mView.Tips.transform.GetChild(1).gameObject.SetActive(true);
        }

        // 注册点击事件
        UIEventListener.Get(mView.Blur.gameObject).onClick = _OnCloseUIDelegate;
        UIEventListener.Get(tipsObj).onClick = _OnCloseUIDelegate;
    }

    public void ShowNeedGoodsDetail(Item item, int haveNum, ArrayList<UIEventListener.VoidDelegate> methodList, ArrayList<bool> activeList, UIEventListener.VoidDelegate callback = null)
    {
        mCompleteAnimCb = callback;
        mView.SearchGuide.SetActive(true);

        // item is cast to Goods for its icon and description, so it must be a Goods. Fragments
        // load their icon from the head portrait bundle; other goods load from the goods icon
        // bundle.
        if(item.IType == Item.Type.FRAGMENT)
        {
            // The texture arrives in an async callback and may be set after this method returns. A
            // null texture leaves the old one in place.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, (item as Goods).Icon, (tex) => {
                if (tex != null)
                {
                    mView.SuipianIcon.mainTexture = tex;
                }
            });
        }
        else
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, (item as Goods).Icon, (tex) => {
                if (tex != null)
                {
                    mView.SuipianIcon.mainTexture = tex;
                }
            });
            mView.SuipianIcon.material = null;
            mView.FragmentIconBg.gameObject.SetActive(false);
        }
        
        mView.CurrentNum.text = LTLocalization.Get(920540007, new object[] { haveNum.ToString() });
        mView.SuipianDesc.text = (item as Goods).Description;

        mView.SuipianName.text = item.Name;
        float width = mView.SuipianName.width;
        Vector3 temPos = mView.LeftStar.transform.localPosition;
        // Example: a name 160 units wide puts the stars at x -100 and +100, 20 units past each end
        // of the text.
        temPos.x = -(width/2f + 20);
        mView.LeftStar.transform.localPosition = temPos;
        temPos = mView.RightStar.transform.localPosition;
        temPos.x = width/2f + 20;
        mView.RightStar.transform.localPosition = temPos;

        // The button count selects which layout is used: layout size - 1 holds exactly size
        // buttons. An empty list returns here after the texts are filled, and no guide buttons are
        // shown.
        int size = methodList.Count;
        if (size == 0)
            return;

        // The i-th entries of activeList and of both '|'-separated paths go with the i-th button,
        // so each must have at least size entries.
        string[] destinations = item.LargeClassPath.Split('|');
        string[] gotoObjs = item.SubClassPath.Split('|');
        for (int i = 0; i < size; i++)
        {
            UISprite parentBtn = mView.GuideBtnList[size - 1].Parent[i];
            UIEventListener.Get(parentBtn.gameObject).onClick = methodList[i];
            if (!activeList[i])
            {
                // Every visual property is set in both branches because the layouts are reused
                // between calls. Locked buttons go black, lose their hover colouring, show the tip
                // and lock, and move their label 10 to the right.
                parentBtn.color = Color.black;

                mView.GuideBtnList[size - 1].Destination[i].color = Color.gray;
                parentBtn.GetComponent<UIButtonColor>().enabled = false;

				mView.GuideBtnList[size-1].Tips[i].gameObject.SetActive(true);
				mView.GuideBtnList[size-1].GotoLock[i].gameObject.SetActive(true);
				mView.GuideBtnList[size-1].Goto[i].transform.localPosition = new Vector3(10, 9, 0);

            }
            else
            {
                parentBtn.color = Color.white;

				mView.GuideBtnList[size-1].Destination[i].color = new Color(255/255f,190/255f,0/255f);
                parentBtn.GetComponent<UIButtonColor>().enabled = true;

				mView.GuideBtnList[size-1].Tips[i].gameObject.SetActive(false);
				mView.GuideBtnList[size-1].GotoLock[i].gameObject.SetActive(false);
				mView.GuideBtnList[size-1].Goto[i].transform.localPosition = new Vector3(0, 9, 0);
            }
            mView.GuideBtnList[size - 1].Goto[i].text = destinations[i];
            mView.GuideBtnList[size - 1].Destination[i].text = gotoObjs[i];
            mView.GuideBtnList[size - 1].Destination[i].gameObject.SetActive(true);
        }
        mView.GuideBtnList[size - 1].gameObject.SetActive(true);
    }

    void _OnCloseNeedGoodsDetailDelegate(GameObject obj)
    {
        if(mCompleteAnimCb != null)
        {
            mCompleteAnimCb(null);
        }
        ClosedUI();
    }
}
