/*
 * Runs a chest shop screen in two stages: a carousel of four chest categories, then a panel that
 * lists the chests you can buy in either a two-slot or a three-slot layout. OpenUI must run first.
 * It caches the view, wires the quit button and the four chest buttons, shows the first panel and
 * fills the diamond and fragment counters. OnSelectChestType maps a clicked chest button to
 * mChestType and switches panels, and SetItemValue fills the slots from a DrawCard list. The
 * carousel's depth, scale and tint are recomputed from horizontal distance while dragging and from
 * child index once an item is centered, both using the shared depth fields.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_ChestShop_Logic : BaseUIView {

    public enum ChestType{
        None,
        Hero,
        Chat,
        Food,
        Meterial,
    }

    private enum PanelType {
        First,
        TwoItem,
        ThreeItem,
    }
    private UI_ChestShop_View mView;
    private UI_ChestShop_First_View mFirstView;
    private ChestType mChestType;

    /// <summary>
    /// Depth tiers for carousel items, from farthest (mMin) to centered (mMax). Steps of 3 leave
    /// room for two child widgets, which get depth+1 and depth+2, before the next tier begins. mMax
    /// also selects the untinted colour in SetDepthAndScale.
    /// </summary>
    int mMin = 2;
    int mMiddle1 = 5;
    int mMiddle2 = 8;
    int mMax = 11;
    #region 对外接口
    /// <summary>
    /// If the view component cannot be found, nothing is wired or opened. The same selectChestType
    /// delegate is attached to all four chest buttons. Only Diamond is null-checked before Frgment
    /// and AddDiamond are used.
    /// </summary>
    public void OpenUI(int dimondNum,int fragmentNum, UIEventListener.VoidDelegate addDimondDelegate, UIEventListener.VoidDelegate selectChestType, UIEventListener.VoidDelegate closeDelegate) {
        if (mView == null) {
            mView = GetComponent<UI_ChestShop_View>();
        }
        if (mView == null) {
            return;
        }
        UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
        SetSlectDelegate(selectChestType);
        OpenPanel(PanelType.First);
        if (mView.Diamond != null) {
            mView.Diamond.text = dimondNum+string.Empty;
            mView.Frgment.text = fragmentNum + string.Empty;
            UIEventListener.Get(mView.AddDiamond).onClick = addDimondDelegate;
        }
       
        OpenUI();
    }
    /// <summary>
    /// Clearing with Hero resets the three-slot buy buttons, and clearing with Food resets the
    /// two-slot ones, since every non-Hero type uses the two-slot set. A null list leaves the slot
    /// texts and icons as they were.
    /// </summary>
    public void CloseUI() {
        SetSlectDelegate(null);
        SetItemValue(null,ChestType.Hero, null);
        SetItemValue(null, ChestType.Food, null);
        ClosedUI();
    }

    /// <summary>
    /// Relies on mView having been cached by OpenUI.
    /// </summary>
    public void UpdateTopValue(int dimondNum, int fragmentNum) {
        if (mView.Diamond != null) {
            mView.Diamond.text = dimondNum + string.Empty;
            mView.Frgment.text = fragmentNum + string.Empty;
        }
    }

    /// <summary>
    /// Looks up mFirstView again on every call, so CloseUI also refreshes it. Equal min and max
    /// indices put no range limit on UIWrapContent wrapping.
    /// </summary>
    private void SetSlectDelegate(UIEventListener.VoidDelegate slectDelegate) {
        mFirstView = mView.FirstPanel.GetComponent<UI_ChestShop_First_View>();
        if (mFirstView == null) {
            return;
        }
        mFirstView.CenterOnChild.onCenter=new UICenterOnChild.OnCenterCallback(OnCenterCallback);

        UIWrapContent ct=mFirstView.CenterOnChild.GetComponent<UIWrapContent>();
        if (ct != null) {
            ct.maxIndex = 0;
            ct.minIndex = 0;
        }

        // Each child gets a drag handler so tiers update continuously while dragging.
        // OnCenterCallback sets the final state once the carousel snaps.
        for (int i = 0; i < mFirstView.CenterOnChild.transform.childCount; ++i) {
            UIEventListener.Get(mFirstView.CenterOnChild.transform.GetChild(i).gameObject).onDrag=_OnDrag;
        }

        UIEventListener.Get(mFirstView.HeroChest).onClick = slectDelegate;
        UIEventListener.Get(mFirstView.ChatChest).onClick = slectDelegate;
        UIEventListener.Get(mFirstView.FoodChest).onClick = slectDelegate;
        UIEventListener.Get(mFirstView.MaterialChest).onClick = slectDelegate;

        mFirstView.HeroChestLabel.text=LTLocalization.Get(920970003);
        mFirstView.ChatChestLabel.text=LTLocalization.Get(920970004);
        mFirstView.FoodChestLabel.text=LTLocalization.Get(920970005);
        mFirstView.MaterialChestLabel.text=LTLocalization.Get(920970006);

        
    }

    /// <summary>
    /// If btn matches no chest button, mChestType keeps its previous value. Because the initial
    /// value is None and None is not Hero, that case opens the two-slot panel. None is returned
    /// without any panel change only when mFirstView is missing.
    /// </summary>
    public ChestType OnSelectChestType(GameObject btn) {
        if (mFirstView == null) {
            return ChestType.None;
        }

        if (btn == mFirstView.HeroChest) {
            mChestType = ChestType.Hero;
        } else if (btn == mFirstView.ChatChest) {
            mChestType = ChestType.Chat;
        } else if (btn == mFirstView.FoodChest) {
            mChestType = ChestType.Food;
        } else if (btn == mFirstView.MaterialChest) {
            mChestType = ChestType.Meterial;
        }

        if (mChestType == ChestType.Hero) {
            OpenPanel(PanelType.ThreeItem);
        } else {
            OpenPanel(PanelType.TwoItem);
        }
        return mChestType;
    }

    /// <summary>
    /// SecondPanel is the parent of both item layouts, so at most one of the three-slot and
    /// two-slot panels is active, and neither is active on the first stage. With mChestType None,
    /// the switch matches no case and the title keeps its old text.
    /// </summary>
    private void OpenPanel(PanelType pTpye) {
        mView.FirstPanel.SetActive(pTpye==PanelType.First);
        mView.SecondPanel.SetActive(pTpye != PanelType.First);
        mView.TreeItemPanel.SetActive(pTpye == PanelType.ThreeItem);
        mView.TwoItemPanel.SetActive(pTpye == PanelType.TwoItem);


        if (pTpye == PanelType.First) {
            mView.Title.text = LTLocalization.Get(920970002);
        } else {
            switch (mChestType) {
                case ChestType.Hero:
                    mView.Title.text=LTLocalization.Get(920970003);
                    break;
                case ChestType.Chat:
                    mView.Title.text = LTLocalization.Get(920970004);
                    break;
                case ChestType.Food:
                    mView.Title.text = LTLocalization.Get(920970005);
                    break;
                case ChestType.Meterial:
                    mView.Title.text = LTLocalization.Get(920970006);
                    break;
            }
        }
    }

    /// <summary>
    /// 设置item的数据
    /// </summary>
    /// <param name="dcList"></param>
    /// <param name="ctype"></param>
    public void SetItemValue(List<DrawCard> dcList, ChestType ctype ,UIEventListener.VoidDelegate buyDelegate) {
        // Hero uses the three-slot arrays and every other type uses the two-slot arrays. Every
        // button receives buyDelegate, even past the list's length. Slots beyond dcList.Count keep
        // their previous content.
        UI_ChestShop_Second_View mSecondView=mView.SecondPanel.GetComponent<UI_ChestShop_Second_View>();
        if (mSecondView == null) {
            return;
        }


        bool isHero = ctype == ChestType.Hero;

        GameObject[] Btns = isHero ? mSecondView.ThreeItemBtn : mSecondView.TwoItemBtn;
        UISprite[] Icons = isHero ? mSecondView.ThreeItemIcon : mSecondView.TwoItemIcon;
        UISprite[] DscIcons=isHero?mSecondView.ThreeItemDscIcon:mSecondView.TwoItemDscIcon;
        UISprite[] Currents = isHero ? mSecondView.ThreeItemCurrent : mSecondView.TwoItemCurrent;
        UILabel[] Names = isHero ? mSecondView.ThreeItemName : mSecondView.TwoItemName;
        UILabel[] Prices = isHero ? mSecondView.ThreeItemPrice : mSecondView.TwoItemPrice;
        UILabel[] Dscs = isHero ? mSecondView.ThreeItemDsc : mSecondView.TwoItemDsc;
        string cName="z_baoshi1.psd";
        string fName="suipian";
        for (int i = 0; i < Btns.Length; i++) {
            UIEventListener.Get(Btns[i]).onClick = buyDelegate;
            if (dcList != null && i < dcList.Count) {
                // Stores the chest quality as integer text in the button's name.
                Btns[i].name = string.Empty+(int)dcList[i].Quality;
                SetIcon(dcList[i].ChestIdx, Icons[i],1);
                // Description icons shrink slightly per slot: 0.3 for slot 0, 0.28 for slot 1 and
                // 0.26 for slot 2.
                SetIcon(dcList[i].ChestIdx, DscIcons[i], 0.3f-i*0.02f);
                Names[i].text = dcList[i].Name;
                // A positive DiamondCost shows the diamond sprite and that cost. Otherwise the
                // fragment sprite and FragmentCost are shown.
                Currents[i].spriteName = (dcList[i].DiamondCost>0)?cName:fName;
                Prices[i].text =string.Empty+( (dcList[i].DiamondCost > 0) ? dcList[i].DiamondCost : dcList[i].FragmentCost);
                Dscs[i].text=dcList[i].Description;
            }
        }
        
    }

    #endregion

    #region 内部函数
    /// <summary>
    /// Picks the chest background sprite from the goods quality. A missing goods entry, or a
    /// quality other than Black, Blue or Gold, logs an error and falls back to the Black sprite.
    /// Aspect is freed before MakePixelPerfect so both dimensions take the sprite's native size,
    /// and the scale then multiplies that size.
    /// </summary>
    private void SetIcon(int chestIdx,UISprite sprite,float scale) {

        string bgName = "xinbaoxiang-shouhui3";
        Goods g = Goods.GoodsFetcher.GetGoodsCopy(chestIdx);
        if (g!=null) {
         
            switch ((WelbeDex.Classes.DataDesc.DescObject.Quality)g.GoodsQuality) {
                case WelbeDex.Classes.DataDesc.DescObject.Quality.Black:
                 bgName= "xinbaoxiang-shouhui3";
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.Blue:
                 bgName = "xinbaoxiang-shouhui-faguang4";
                    break;
                case WelbeDex.Classes.DataDesc.DescObject.Quality.Gold:
                 bgName = "xinbaoxiang-shouhui-faguang5";
                    break;
                default:
                    LogListener.LogError("出错！宝箱ID = " + chestIdx + " 无法找到品质为" + ((WelbeDex.Classes.DataDesc.DescObject.Quality)g.GoodsQuality) +"的宝箱图标！");
                    break;
            }

        } else {
            LogListener.LogError("出错！宝箱ID = " + chestIdx + "的宝箱不存在！");
        }
        sprite.keepAspectRatio =UIWidget.AspectRatioSource.Free;
        sprite.spriteName = bgName;
        sprite.MakePixelPerfect();
        sprite.transform.localScale = Vector3.one * scale;

    }
    /// <summary>
    /// Items below mMax are greyed to 0.5*scale with alpha capped at 0.8. For example, scale 0.8
    /// gives RGB 0.4 and alpha 0.8, and scale 0.6 gives RGB 0.3 and alpha 0.6. Children get
    /// depth+i+1, which keeps them drawn above their parent.
    /// </summary>
    private void SetDepthAndScale(GameObject go, int depth, float scale) {
        go.transform.localScale = Vector3.one * scale;

        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null) {

            widget.depth = depth;
            if (depth != mMax) {
                widget.color = new Color(0.5f * scale, 0.5f * scale, 0.5f * scale, Mathf.Min(scale,0.8f));
            } else {
                widget.color = Color.white;
            }
        }
        for (int i = 0; i < go.transform.childCount; ++i) {
            widget = go.transform.GetChild(i).GetComponent<UIWidget>();
            if (widget != null) {
                widget.depth = depth + i + 1;
            }
        }

    }

    /// <summary>
    /// The index comes from the centered object's child position and defaults to 0 if no child
    /// matches. Neighbours one step away get mMiddle2 at scale 0.8, two steps away get mMiddle1 at
    /// 0.7, and anything further gets mMin at 0.6.
    /// </summary>
    void OnCenterCallback(GameObject centeredObject) {
        if (mFirstView == null) {
            return;
        }
        int index = 0;
        for (int i = 0; i < mFirstView.CenterOnChild.transform.childCount; ++i) {

            if (centeredObject == mFirstView.CenterOnChild.transform.GetChild(i).gameObject) {
                index = i;
                break;
            }
        }

        for (int i = 0; i < mFirstView.CenterOnChild.transform.childCount; ++i) {

            if (i == index) {
                SetDepthAndScale(centeredObject, mMax,1);
            } else if (Mathf.Abs(index - i) == 1) {
                SetDepthAndScale(mFirstView.CenterOnChild.transform.GetChild(i).gameObject, mMiddle2, 0.8f);
            } else if (Mathf.Abs(index - i) == 2) {
                SetDepthAndScale(mFirstView.CenterOnChild.transform.GetChild(i).gameObject, mMiddle1, 0.7f); ;
            } else {
                SetDepthAndScale(mFirstView.CenterOnChild.transform.GetChild(i).gameObject, mMin, 0.6f);
            }
        }


        // Dots are matched to carousel children by the same index. The current dot gets the active
        // sprite in white, and the others are tinted cyan.
        for (int i = 0; i < mFirstView.Dots.Length; i++) {
            if (i == index) {
                mFirstView.Dots[i].spriteName = "qiehuan2";
                mFirstView.Dots[i].color = Color.white;
            } else {
                mFirstView.Dots[i].spriteName = "qiehuan1";
                mFirstView.Dots[i].color = new Color(0,1,1,1);
            }
            mFirstView.Dots[i].MakePixelPerfect();
        }

    }

    /// <summary>
    /// Uses the cosine of each child's world-space x distance from this object as both the tier
    /// test and the scale. For example, a distance of 0.1 gives about 0.995 (mMax), 0.5 gives about
    /// 0.878 (mMiddle2), and 0.7 gives about 0.765 (mMiddle1).
    /// </summary>
    void _OnDrag(GameObject btn, Vector2 delta) {
        if (mFirstView == null) {
            return;
        }
        float center = transform.position.x;

        Transform tran=mFirstView.CenterOnChild.transform;
        for (int i = 0; i < tran.childCount; ++i) {
            float max = Mathf.Abs(tran.GetChild(i).position.x- center);
            float angle = Mathf.Cos(max);
            int depth;
            if (angle > 0.98f) {
                depth=mMax;
            
            } else if (angle > 0.8f) {
                depth = mMiddle2;
            } else if (angle > 0.7f) {
                depth = mMiddle1;
            } else {
               depth=mMin;
            }
            SetDepthAndScale(tran.GetChild(i).gameObject,depth,angle);
        }
    }

    /// <summary>
    /// Last selected chest type; None until a chest button has been matched.
    /// </summary>
    public ChestType MChestType {
        get { return mChestType; }
    }

    /// <summary>
    /// A close request on the second stage only returns to the category carousel and reports false.
    /// True is returned only when the first panel is already showing.
    /// </summary>
    public bool ChectIfCanCloseUI() {
        if (!mView.FirstPanel.activeSelf) {
            OpenPanel(PanelType.First);
            return false;
        }
        return true;
    }
    #endregion
}
