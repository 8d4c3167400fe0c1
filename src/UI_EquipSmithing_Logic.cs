/*
 * Drives the equipment smithing screen, where unequipped gear and gem chests are shown in pooled
 * rows of five, an item can be picked, and gear is taken apart singly or in bulk by quality.
 * RefreshUI fills the per-category lists from PlayerPrefsBridge and sorts them. The tab and mode
 * handlers then pick a list, lay it out through RefeshHouse and restore the scroll position. A
 * picked house item opens a shared detail panel placed between grid rows. Gem clicks go through
 * the authenticate delegate given to OpenUI, then a fly animation and a timed coroutine update the
 * dismantle popup. OpenUI must run first, since nearly every other method dereferences mView.
 */
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Managers;
using WelbeDex.Classes.Utils;
using ElvaZoEngine.Utils;
using UnityEngine;

/// <summary>
///  装备锻造
/// </summary>
public class UI_EquipSmithing_Logic : BaseUIView
{
    /// <summary>
    /// Set in OpenUI from a component on the same object; every handler below assumes it is
    /// non-null.
    /// </summary>
    private UI_EquipSmithing_View mView;

    /// <summary>
    /// The member order must match the order of mView.TypeTabs, because _OnClickTabs casts a tab's
    /// array index straight to this enum. Gem is index 4 and has no tab of its own when TypeTabs
    /// has fewer than five entries.
    /// </summary>
    public enum EquipSmithingTabs
    {
        All,
        Weapon,
        Armor,
        Accessory,
        Gem,
    }

    /// <summary>
    /// The current category. It also selects equip mode or gem mode when RefreshUI redraws, so it
    /// persists across refreshes.
    /// </summary>
    private EquipSmithingTabs mTabs;
    /// <summary>
    /// Rebuilt in InitEquipHouse and sorted by SortEquip; RefeshEquipHouse only reads these lists.
    /// </summary>
    private List<Equipment> mWeaponEquipList = new List<Equipment>();
    private List<Equipment> mArmorEquipList = new List<Equipment>();
    private List<Equipment> mAccessoryEquipList = new List<Equipment>();
    /// <summary>
    /// Holds each gem chest once per unit of its Count, so a stack of three takes three slots.
    /// </summary>
    private List<Chest> mGemEquipList = new List<Chest>();

    //可以拆卸的精华数量
    private int mDisEquipChip;
    //拆卸时选择的装备列表
    private List<int> mChooseEquipList;

    /// <summary>
    /// Items per grid row; row and column indexes in RefeshHouse are i / 5 and i % 5.
    /// </summary>
    private int mMaxEquipLine = 5;

    /// <summary>
    /// Pooled row grids for equip mode, reused across refreshes and only grown, never shrunk.
    /// </summary>
    private List<UIGrid> mLineList = new List<UIGrid>();

    private List<UISprite> mSeparateLineList = new List<UISprite>();

    /// <summary>
    /// Separates row name and column in element names ("0002-3"); _OnClickEquip splits on it to
    /// recover both numbers.
    /// </summary>
    private char mNameSplit = '-';

    //选中的装备
    private UI_Equip_Element mChoosedEquip;
    /// <summary>
    /// One detail panel created on the first OpenUI and reused; it is moved under PageParent when
    /// shown and parked under PageParent's parent when hidden.
    /// </summary>
    private UI_HeroEquip_Detail_View mEquipDetail;

    //宝石滚动条高度
    private float mGemSlider;

    //拆卸宝石时需要的特效，图标和途径
    private BoxCollider flyIconCollider;
    /// <summary>
    /// Seconds for the gem icon's scale and move tween; GetEffectDelegate waits flyTime + 0.1 so
    /// the flash lines up with the tween's 0.1 s delay plus its run.
    /// </summary>
    private float flyTime = 0.5f;
    /// <summary>
    /// The last gem element clicked, kept by _GetClickGem for _OnClickGem to animate from.
    /// </summary>
    private UI_Equip_Element mGemEquip;
    /// <summary>
    /// The delegate given to OpenUI as authenticateDelegate; every gem element click is forwarded
    /// to it.
    /// </summary>
    private UIEventListener.VoidDelegate mAuthenticate;
    
    //宝石途径栏目
    private List<UIGrid> mGemLineList = new List<UIGrid>();
    /// <summary>
    /// Separator sprites for gem mode, indexed in step with mGemLineList.
    /// </summary>
    private List<UISprite> mGemSepLineList = new List<UISprite>();

    //npc话语提示
    private int npcTalkNum;
    /// <summary>
    /// Seconds a tip stays before the next one; npcTalkTime starts equal to it, and the test is
    /// strictly greater, so the first tip appears after one more tick of accumulation.
    /// </summary>
    private float npcTalkMaxTime = 3f;
    private float npcTalkTime = 3f;
    /// <summary>
    /// Localization keys shown in turn by Update.
    /// </summary>
    private int[] npcTips=new int[]{920510059,920510060};

    /// <summary>
    /// Rotates the NPC tip text. Work runs only every 20th frame, so elapsed time is estimated as
    /// the current frame's deltaTime times 20. At 60 fps that adds about 0.33 s per tick, giving a
    /// new tip roughly every 3 s.
    /// </summary>
    protected override void Update()
    {
        if (Time.frameCount % 20 == 0)
        {
            // On change, the tip index is taken modulo the array length and the time is reset to
            // zero.
            if (npcTalkTime > npcTalkMaxTime)
            {
                if (mView.npcTip != null)
                {
                    mView.npcTip.text = LTLocalization.Get(npcTips[npcTalkNum%npcTips.Length]);
                }
                npcTalkNum++;
                npcTalkTime = 0;
                // Wraps the counter back to 0 once it passes the last tip, which keeps it small;
                // with two tips it runs 0, 1, 0.
                if (npcTalkNum%npcTips.Length==0)
                {
                    npcTalkNum = 0;
                }
            }
            else
            {
                npcTalkTime += Time.deltaTime * 20;
            }
        }
    }
    
    /// <summary>
    /// Wires every button for the screen. The quit, dismantle-confirm and authenticate actions come
    /// from the caller, while tabs, mode buttons and bulk-dismantle controls are handled here.
    /// disassembledDelegate is bound to both the popup's confirm button and the detail panel.
    /// extendBackpackDelegate is accepted but not used in this method.
    /// </summary>
    public void OpenUI(
        UIEventListener.VoidDelegate quitDelegate
        , UIEventListener.VoidDelegate disassembledDelegate
        , UIEventListener.VoidDelegate intensifyDelegate
        , UIEventListener.VoidDelegate authenticateDelegate
        , UIEventListener.VoidDelegate extendBackpackDelegate = null
    )
    {
        base.OpenUI();

        // When the view component is missing, the method logs and returns before any listener is
        // bound.
        mView = GetComponent<UI_EquipSmithing_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_HeroEquip_View>()错误");
            return;
        }

        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.OneKeyBtn).onClick = _OnClickOneKey;
        UIEventListener.Get(mView.EquipBtn).onClick = _OnClickEquipBtn;
        UIEventListener.Get(mView.GemBtn).onClick = _OnClickGemBtn;
        for (int i = 0; i < mView.TypeTabs.Length; i++)
        {
            UIEventListener.Get(mView.TypeTabs[i].gameObject).onClick = _OnClickTabs;
        }

        // Stored rather than bound, because gem elements are created later in CreatEquipElement
        // and route through _GetClickGem first.
        mAuthenticate = authenticateDelegate;
        UIEventListener.Get(mView.DisTips.DisassembledQuit).onClick = _OnClickGemQuit;
        for (int i = 0; i < mView.DisTips.ChooseTabs.Length; i++)
        {
            UIEventListener.Get(mView.DisTips.ChooseTabs[i]).onClick = _OnClickChooseQuality;
        }
        if (mView.DisTips.WithoutTab != null)
        {
            UIEventListener.Get(mView.DisTips.WithoutTab).onClick = _OnClickChooseQuality;
        }
        UIEventListener.Get(mView.DisTips.CancleBtn).onClick = _OnClickGemQuit;
        UIEventListener.Get(mView.DisTips.ConfirmBtn).onClick = disassembledDelegate;

        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();

        // The detail panel is created only once, under the scroll view. Later OpenUI calls only
        // rebind its buttons.
        if (mEquipDetail == null)
        {
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipDetail, mView.EquipHouseScroll.transform);
            mEquipDetail = go.GetComponent<UI_HeroEquip_Detail_View>();
            mEquipDetail.SetBtnName(false);
        }
        mEquipDetail.SetBtnValue(intensifyDelegate, disassembledDelegate);
    }

    /// <summary>
    /// Unbinds the caller-supplied handlers and the click handlers of every gem element under
    /// GemPageParent, then closes the view through the base ClosedUI.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.OneKeyBtn).onClick = null;
        UIEventListener.Get(mView.DisTips.ConfirmBtn).onClick = null;
        mEquipDetail.SetBtnValue(null, null);
        for (int i = 0; i < mView.GemPageParent.transform.childCount; i++)
        {
            Transform trans = mView.GemPageParent.transform.GetChild(i);
            if (trans != null)
            {
                for (int j = 0; j < trans.childCount; j++)
                {
                    UIEventListener.Get(trans.GetChild(j).gameObject).onClick = null;
                }
            }
        }
        ClosedUI();
    }

    /// <summary>
    /// Redraws the screen. When both arrays are given, the category lists are rebuilt from
    /// positions and chest indexes; when either is null, the cached lists are redrawn as they are.
    /// The chip label always updates.
    /// </summary>
    public void RefreshUI(int chipNum, int[] unEquipedPos, int[] gemChestPos)
    {
        if (mView != null)
        {
            mView.ChipNum.text = " x " + chipNum.ToString();
        }
        if (unEquipedPos != null && gemChestPos != null)
        {
            InitEquipHouse(unEquipedPos, gemChestPos);
        }

        // Re-enters whichever mode was active, so the current tab and layout survive a refresh.
        if (mTabs == EquipSmithingTabs.Gem)
        {
            _OnClickGemBtn(null);
        }
        else
        {
            _OnClickEquipBtn(null);
        }
    }

    #region 按钮动作及初始化相关的方法

    /// <summary>
    /// Switches to equip mode and reselects the remembered tab. When mTabs is Gem (4) and only four
    /// tabs exist, index 4 is out of range and the All tab (0) is chosen instead.
    /// </summary>
    private void _OnClickEquipBtn(GameObject btn)
    {
        ChangeScrollViewState(true);
        if (mView.TypeTabs.Length > (int)mTabs)
        {
            _OnClickTabs(mView.TypeTabs[(int)mTabs].gameObject);
        }
        else
        {
            _OnClickTabs(mView.TypeTabs[0].gameObject);
        }
    }

    /// <summary>
    /// Gem mode has no tab button, so mTabs is set directly before the redraw.
    /// </summary>
    private void _OnClickGemBtn(GameObject btn)
    {
        ChangeScrollViewState(false);
        mTabs = EquipSmithingTabs.Gem;
        RefeshEquipHouse();
        // SetBar is invoked by name, so renaming that method silently stops this call. The 0.1 s
        // delay leaves time for the grids flagged with repositionNow to lay out first.
        Invoke("SetBar", 0.1f);
    }

    /// <summary>
    /// Marks the clicked tab selected and the rest unselected, then takes the clicked tab's array
    /// index as the new category. If btn matches no tab, mTabs keeps its old value.
    /// </summary>
    private void _OnClickTabs(GameObject btn)
    {
        for (int i = 0; i < mView.TypeTabs.Length; i++)
        {
            if (mView.TypeTabs[i].gameObject == btn)
            {
                mView.TypeTabs[i].SetSelectedState();
                mTabs = (EquipSmithingTabs) i;
            }
            else
            {
                mView.TypeTabs[i].SetUnselectedState();
            }
        }
        RefeshEquipHouse();
        Invoke("SetBar",0.1f);
    }

    /// <summary>
    /// Restores the scroll position saved by the last item or gem click. When the vertical bar's
    /// alpha is near zero the value is forced to 0. mGemSlider is then cleared, so the next switch
    /// without a click starts at 0.
    /// </summary>
    private void SetBar()
    {
        if (mView.EquipHouseBar)
        {
            mView.EquipHouseBar.barSize = 1;
            float value = (mView.EquipHouseScroll.verticalScrollBar.alpha < 0.001f) ? 0f : mGemSlider;
            mView.EquipHouseBar.value = value;
            mView.EquipHouseScroll.UpdateScrollbars();
            mGemSlider = 0;
        }
    }

    /// <summary>
    /// House items toggle the detail panel inline: a second click on the same item closes it, and a
    /// click on another item moves the panel beneath that item's row. Fitting items only toggle the
    /// highlight. The scroll value is saved first, so SetBar can restore it after a redraw.
    /// </summary>
    public void _OnClickEquip(GameObject btn)
    {
        var equip = btn.GetComponent<UI_Equip_Element>();
        if (equip != null)
        {
            // Saved before any branch, so even a deselect click records the current scroll
            // position.
            mGemSlider = mView.EquipHouseBar.value;
            if (equip.MyEquipPlace == UI_Equip_Element.EquipPlace.House)
            {
                //背包装备选中
                //滚动条置位
                if (mChoosedEquip == equip)
                {
                    // The panel is parked outside PageParent before hiding, so the grid stops
                    // laying it out as a row.
                    if (mEquipDetail.gameObject.activeInHierarchy)
                    {
                        mEquipDetail.transform.parent = mView.PageParent.transform.parent;
                        mEquipDetail.gameObject.SetActive(false); 
                    }
                    equip.SetChooseEquip(false);
                    mChoosedEquip = null;
                    mView.PageParent.repositionNow = true;
                    return;
                }
                if (mChoosedEquip != null)
                {
                    mChoosedEquip.SetChooseEquip(false);
                }
                // The name comes from RefeshHouse as "<row name>-<column>". Example: item 7 sits
                // in row index 1, so its row is named "0002" and the element "0002-2", which
                // parses to row 2, col 2.
                string[] nameSplit = btn.name.Split(mNameSplit);
                int row = -1, col = -1;
                if (int.TryParse(nameSplit[0], out row) && int.TryParse(nameSplit[1], out col))
                {
                    //找到并且转换成功
                    mEquipDetail.name = (row + 1).ToString("d4");
                    mEquipDetail.SetValue(equip.EquipData);
                    bool isEquipedSame = mEquipDetail.SuitList != null && mEquipDetail.SuitList.Count > 0;
                    mEquipDetail.SetEquipDetailState(isEquipedSame);
                    mEquipDetail.SetDetailBg(col);
                    mEquipDetail.transform.parent = mView.PageParent.transform;
                    mEquipDetail.gameObject.SetActive(true);
                    // ConcealAllObj deactivates every grandchild under PageParent, which includes
                    // this panel's children when it was left inside, so they are switched back on
                    // here.
                    for (int i = 0; i < mEquipDetail.transform.childCount; i++)
                    {
                        mEquipDetail.transform.GetChild(i).gameObject.SetActive(true);
                    }
                }

                equip.SetChooseEquip(true);
                mChoosedEquip = equip;
                mView.PageParent.repositionNow = true;
            }
            //弹出宝石分解界面
            if (equip.MyEquipPlace == UI_Equip_Element.EquipPlace.Fitting)
            {
                // Same toggle as for house items, but no detail panel is moved or shown.
                if (mChoosedEquip == equip)
                {
                    equip.SetChooseEquip(false);
                    mChoosedEquip = null;
                    return;
                }
                if (mChoosedEquip != null)
                {
                    mChoosedEquip.SetChooseEquip(false);
                }
                equip.SetChooseEquip(true);
                mChoosedEquip = equip;
            }
        }
    }

    /// <summary>
    /// Gem elements get this handler, so the click may land on a child object; the element is found
    /// by searching upward from it. If none is found, the previous mGemEquip is kept.
    /// </summary>
    private void _GetClickGem(GameObject btn)
    {
        UI_Equip_Element tempGem = NGUITools.FindInParents<UI_Equip_Element>(btn);
        if (tempGem != null)
        {
            mGemEquip = tempGem;
        }

        mGemSlider = mView.EquipHouseBar.value;
        // The click is handed to the caller-supplied delegate instead of being handled here.
        mAuthenticate(btn);
    }

    /// <summary>
    /// Plays the pickup animation from the last clicked gem into the popup, then starts the reveal
    /// coroutine for the first loot. Does nothing when no gem has been clicked yet.
    /// </summary>
    public void _OnClickGem(Chest gemChangeGoods)
    {
        if (mGemEquip == null)
        {
            return;
        }
        Goods choosedGemGoods = mGemEquip.GemData;
        // The texture loads asynchronously, so it may arrive after the tween has started. The
        // callback checks both the icon and the texture before assigning.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, choosedGemGoods.Icon, (tex) =>
        {
            if (mView.DisTips.GemIcon != null && tex != null)
            {
                mView.DisTips.GemIcon.mainTexture = tex;
            }
        });

        // The icon starts at the gem's world position, and the scale tween grows it from zero to
        // twice size over flyTime.
        mView.DisTips.GemIcon.transform.position = mGemEquip.transform.position;
        TweenScale ts = mView.DisTips.GemIcon.GetComponent<TweenScale>();
        if (ts != null)
        {
            ts.ResetToBeginning();
            ts.duration = flyTime;
            ts.from = Vector3.zero;
            ts.to = Vector3.one * 2;
            ts.PlayForward();
        }
        // The move path runs from the gem to the change icon, with the same duration as the scale
        // tween plus a 0.1 s delay.
        Vector3[] paths = { mGemEquip.transform.position, mView.DisTips.GemChangeIcon.transform.position };
        Hashtable ht = new Hashtable();
        ht.Add("path", paths);
        ht.Add("time", flyTime);
        ht.Add("delay", 0.1f);
        ht.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(mView.DisTips.GemIcon.gameObject, ht);
        mView.DisTips.gameObject.SetActive(true);
        mView.DisTips.GemIcon.gameObject.SetActive(true);
        // The close button's collider is cached on first use and disabled, so the popup cannot be
        // closed while the animation runs. GetEffectDelegate enables it again.
        if (flyIconCollider == null)
        {
            flyIconCollider = mView.DisTips.DisassembledQuit.GetComponent<BoxCollider>();
        }
        if (flyIconCollider != null)
        {
            flyIconCollider.enabled = false;
        }
        // The popup is already shown at this point; with no loot it is hidden again and no
        // coroutine starts.
        if (gemChangeGoods == null || gemChangeGoods.Loots == null || gemChangeGoods.Loots.Length == 0)
        {
            mView.DisTips.GemIcon.gameObject.SetActive(false);
            mView.DisTips.gameObject.SetActive(false);
            return;
        }
        StartCoroutine(GetEffectDelegate(gemChangeGoods.Loots[0].Idx));
    }
    
    /// <summary>
    /// Closing the popup reloads the crystal count, unequipped positions and gem chests from
    /// PlayerPrefsBridge, rebuilding every list. Clearing the bulk selection makes ChooseEquips
    /// fall back to the single picked item.
    /// </summary>
    public void _OnClickGemQuit(GameObject btn)
    {
        mView.DisTips.CloseDIsEquip();
        RefreshUI(PlayerPrefsBridge.Instance.Crystal, PlayerPrefsBridge.Instance.UnEquipedPos,
            PlayerPrefsBridge.Instance.GetAllGemChestIdx);
        if (mChooseEquipList != null)
        {
            mChooseEquipList.Clear();
        }
    }

    /// <summary>
    /// Opens the bulk-dismantle popup with all quality checkmarks off, so GetEquipPos starts with
    /// an empty selection and "+0". The close collider is disabled here as well.
    /// </summary>
    public void _OnClickOneKey(GameObject btn)
    {
        for (int i = 0; i < mView.DisTips.ChooseState.Length; i++)
        {
            mView.DisTips.ChooseState[i].SetActive(false);
        }
        // A null button resets the tab state inside the popup.
        mView.DisTips._OnChangeTabsState(null);
        GetEquipPos();
        mView.DisTips.gameObject.SetActive(true);
        mView.DisTips.DisWarningTips.gameObject.SetActive(true);
        if (flyIconCollider == null)
        {
            flyIconCollider = mView.DisTips.DisassembledQuit.GetComponent<BoxCollider>();
        }
        if (flyIconCollider != null)
        {
            flyIconCollider.enabled = false;
        }
    }

    /// <summary>
    /// Each quality toggle recomputes the whole selection and the chip total from scratch.
    /// </summary>
    public void _OnClickChooseQuality(GameObject btn)
    {
        mView.DisTips._OnChangeTabsState(btn);
        GetEquipPos();
    }
    #endregion

    #region 装备分类存储及排序相关的方法
    /// <summary>
    /// 获取预制件，创建装备图标
    /// </summary>
    /// <param name="allEquip"></param>
    /// <param name="allGem"></param>
    private void InitEquipHouse(int[] allEquip, int[] allGem)
    {
        // The lists are cleared before filling, so repeated refreshes do not duplicate items.
        // Positions with no equipment are skipped by ChangeEquip, and so are equipment whose part
        // type is not one of the three categories.
        if (mWeaponEquipList != null)
        {
            mWeaponEquipList.Clear();
        }
        if (mArmorEquipList != null)
        {
            mArmorEquipList.Clear();
        }
        if (mAccessoryEquipList != null)
        {
            mAccessoryEquipList.Clear();
        }
        if (mGemEquipList != null)
        {
            mGemEquipList.Clear();
        }
        for (int i = 0; i < allEquip.Length; i++)
        {
            Equipment tempEquip = PlayerPrefsBridge.Instance.GetEquipmentByPos(allEquip[i]);
            ChangeEquip(tempEquip, true);
        }
        for (int i = 0; i < allGem.Length; i++)
        {
            Chest gemChest = PlayerPrefsBridge.Instance.GetEquipChestByIdx(allGem[i]);
            if (gemChest != null)
            {
                // One entry per unit, all referring to the same Chest object; RefeshHouse gives
                // each its own slot.
                for (int j = 0; j < gemChest.Count; j++)
                {
                    mGemEquipList.Add(gemChest);
                }
            }
        }
        SortEquip();
    }

    /// <summary>
    /// Collects the list for the current category and shows only the matching page parent. For All,
    /// the items are concatenated as weapons, then armor, then accessories; each group is sorted on
    /// its own and the combined list is not sorted again.
    /// </summary>
    private void RefeshEquipHouse()
    {
        List<Goods> list = new List<Goods>();
        switch (mTabs)
        {
            case EquipSmithingTabs.All:
                for (int i = 0; i < mWeaponEquipList.Count; i++)
                {
                    list.Add(mWeaponEquipList[i]);
                }
                for (int i = 0; i < mArmorEquipList.Count; i++)
                {
                    list.Add(mArmorEquipList[i]);
                }
                for (int i = 0; i < mAccessoryEquipList.Count; i++)
                {
                    list.Add(mAccessoryEquipList[i]);
                }
                break;
            case EquipSmithingTabs.Weapon:
                for (int i = 0; i < mWeaponEquipList.Count; i++)
                {
                    list.Add(mWeaponEquipList[i]);
                }
                break;
            case EquipSmithingTabs.Armor:
                for (int i = 0; i < mArmorEquipList.Count; i++)
                {
                    list.Add(mArmorEquipList[i]);
                }
                break;
            case EquipSmithingTabs.Accessory:
                for (int i = 0; i < mAccessoryEquipList.Count; i++)
                {
                    list.Add(mAccessoryEquipList[i]);
                }
                break;
            case EquipSmithingTabs.Gem:
                for (int i = 0; i < mGemEquipList.Count; i++)
                {
                    list.Add(mGemEquipList[i]);
                }
                break;
        }
        // Only the Gem tab uses the gem page and gem pools; every other tab uses the equipment
        // ones.
        bool isEquip = !(mTabs == EquipSmithingTabs.Gem);
        mView.PageParent.gameObject.SetActive(isEquip);
        mView.GemPageParent.gameObject.SetActive(!isEquip);
        RefeshHouse(list, isEquip);
    }

    /// <summary>
    /// 刷新装备列表
    /// </summary>
    /// <param name="equipList"></param>
    /// <param name="isEquip"></param>
    private void RefeshHouse(List<Goods> equipList, bool isEquip)
    {
        // Hides everything and then reactivates only what the list needs, reusing pooled rows and
        // elements. This keeps the object count at the largest list seen so far instead of
        // creating objects on every refresh.
        ConcealAllObj();
        if (equipList == null || equipList.Count == 0)
        {
            return;
        }
        // Each mode has its own parent and pools, so switching modes never reuses the other mode's
        // rows.
        Transform curParent = isEquip ? mView.PageParent.transform : mView.GemPageParent.transform;
        List<UIGrid> lines = isEquip ? mLineList : mGemLineList;
        List<UISprite> seLines = isEquip ? mSeparateLineList : mGemSepLineList;
        UIGrid line = null;
        UI_Equip_Element element = null;
        for (int i = 0; i < equipList.Count; i++)
        {
            // A new row starts at every multiple of five. Example: 12 items use rows 0, 1 and 2,
            // and the last row holds two items.
            if (i % mMaxEquipLine == 0)
            {
                // A pooled row is reused, and its separator at the same index is reactivated; the
                // two lists are filled in step below.
                if (i / mMaxEquipLine < lines.Count)
                {
                    line = lines[i / mMaxEquipLine];
                    seLines[i / mMaxEquipLine].gameObject.SetActive(true);
                }
                else
                {
                    line = Instantiate(mView.RowTemp) as UIGrid;
                    line.transform.parent = curParent;
                    line.transform.localScale = Vector3.one;
                    line.transform.localPosition = Vector3.zero;
                    // Rows take even names (0, 2, 4, … zero-padded) and separators odd names with
                    // a "-1" suffix, so ordering by name interleaves row, separator, row. Example:
                    // row index 1 is "0002" and its separator "0003-1".
                    line.gameObject.name = (i / mMaxEquipLine * 2).ToString("d4");
                    if (isEquip)
                    {
                        mLineList.Add(line);
                    }
                    else
                    {
                        mGemLineList.Add(line);
                    }
                    if (mView.SeparateLineTemp != null)
                    {
                        UISprite separateLine = Instantiate(mView.SeparateLineTemp) as UISprite;
                        separateLine.transform.parent = curParent;
                        separateLine.transform.localScale = Vector3.one;
                        separateLine.transform.localPosition = Vector3.zero;
                        separateLine.gameObject.name = ((i / mMaxEquipLine) * 2 + 1).ToString("d4") + "-1";
                        separateLine.gameObject.SetActive(true);
                        if (isEquip)
                        {
                            mSeparateLineList.Add(separateLine);
                        }
                        else
                        {
                            mGemSepLineList.Add(separateLine);
                        }
                    }
                }
            }
            if (line != null)
            {
                // The child at the column index is reused when it carries an element component;
                // otherwise a new element is created under the row.
                if (i%mMaxEquipLine < line.transform.childCount)
                {
                    GameObject obj = line.transform.GetChild(i%mMaxEquipLine).gameObject;
                    if (obj != null)
                    {
                        element = obj.GetComponent<UI_Equip_Element>();
                    }
                    if (element == null)
                    {
                        element = CreatEquipElement(line.transform, isEquip);
                    }
                }
                else
                {
                    element = CreatEquipElement(line.transform, isEquip);
                }
                if (element != null)
                {
                    if (isEquip)
                    {
                        // Equipment elements get the row-column name that _OnClickEquip parses
                        // later.
                        element.gameObject.name = line.gameObject.name + mNameSplit + (i%mMaxEquipLine).ToString();
                        element.SetValue((Equipment) equipList[i], UI_Equip_Element.EquipPlace.House);
                    }
                    else
                    {
                        // Gem elements are named by Idx, so several units of one chest share a
                        // name.
                        element.gameObject.name = equipList[i].Idx.ToString();
                        element.SetGemGoodsValue((Chest) equipList[i]);
                    }
                    element.gameObject.SetActive(true);
                }
                line.gameObject.SetActive(true);
                UIGrid component = line.GetComponent<UIGrid>();
                if (component != null)
                {
                    component.repositionNow = true;
                }
            }
        }
        // Equip-mode layout is forced to refresh; gem rows rely on their own UIGrid reposition set
        // above.
        mView.PageParent.repositionNow = true;
    }

    /// <summary>
    /// 把装备或者宝石列表禁用
    /// </summary>
    private void ConcealAllObj()
    {
        // Every row and every child of a row is hidden in both modes, including a detail panel
        // left inside PageParent together with its children.
        for (int i = 0; i < mView.PageParent.transform.childCount; i++)
        {
            Transform trans = mView.PageParent.transform.GetChild(i);
            trans.gameObject.SetActive(false);
            for (int j = 0; j < trans.childCount; j++)
            {
                trans.GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < mView.GemPageParent.transform.childCount; i++)
        {
            Transform trans = mView.GemPageParent.transform.GetChild(i);
            trans.gameObject.SetActive(false);
            for (int j = 0; j < trans.childCount; j++)
            {
                trans.GetChild(j).gameObject.SetActive(false);
            }
        }

        // Any selection is dropped, because the element it points to may be reused for another
        // item after the redraw.
        if (mChoosedEquip != null)
        {
            mChoosedEquip.SetChooseEquip(false);
            mChoosedEquip = null;
        }
        if (mEquipDetail != null)
        {
            // The panel is moved out of PageParent, so it is not counted as a row and is not left
            // under a reused grid.
            mEquipDetail.transform.parent = mView.PageParent.transform.parent;
            mEquipDetail.gameObject.SetActive(false);
        }
        if (mView.DisTips != null)
        {
            mView.DisTips.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新已存装备数据保存
    /// </summary>
    /// <param name="equip"></param>
    /// <param name="isAdd"></param>
    private void ChangeEquip(Equipment equip, bool isAdd)
    {
        // Sorts one item into its part-type list; isAdd false removes it instead. Null input and
        // other part types change nothing.
        if (equip == null)
        {
            return;
        }
        if (equip.PartType == Equipment.PartTypes.Weapon)
        {
            if (isAdd)
            {
                mWeaponEquipList.Add(equip);
            }
            else
            {
                mWeaponEquipList.Remove(equip);
            }
        }
        else if (equip.PartType == Equipment.PartTypes.Armor)
        {
            if (isAdd)
            {
                mArmorEquipList.Add(equip);
            }
            else
            {
                mArmorEquipList.Remove(equip);
            }
        }
        else if (equip.PartType == Equipment.PartTypes.Accessory)
        {
            if (isAdd)
            {
                mAccessoryEquipList.Add(equip);
            }
            else
            {
                mAccessoryEquipList.Remove(equip);
            }
        }
    }

    /// <summary>
    /// Creates an element under a row and binds its click by mode: equipment selects in place,
    /// while gems route through _GetClickGem to the authenticate delegate. Returns null when the
    /// prefab cannot be opened.
    /// </summary>
    private UI_Equip_Element CreatEquipElement(Transform parent, bool isEquip)
    {
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipElement, parent);
        if (obj != null)
        {
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            var equip = obj.GetComponent<UI_Equip_Element>();
            if (isEquip)
            {
                UIEventListener.Get(equip.gameObject).onClick = _OnClickEquip;
            }
            else
            {
                UIEventListener.Get(equip.gameObject).onClick = _GetClickGem;
            }
            equip.gameObject.SetActive(true);
            return equip;
        }
        return null;
    }

    /// <summary>
    /// 排序装备表
    /// </summary>
    private void SortEquip()
    {
        //排序
        if (mWeaponEquipList != null)
        {
            // Each category is sorted separately; the All tab inherits these per-category orders.
            mWeaponEquipList.Sort((item1, item2) => CompareEquip(item1, item2));
        }
        if (mArmorEquipList != null)
        {
            mArmorEquipList.Sort((item1, item2) => CompareEquip(item1, item2));
        }
        if (mAccessoryEquipList != null)
        {
            mAccessoryEquipList.Sort((item1, item2) => CompareEquip(item1, item2));
        }
        if (mGemEquipList != null)
        {
            mGemEquipList.Sort((item1, item2) => CompareGem(item1, item2));
        }
    }

    /// <summary>
    /// Orders equipment by profession rank ascending, then by required hero level, color quality
    /// and level, each descending. An item's rank starts at its first profession's rank and takes
    /// the right-hand rank at every neighboring pair where the rank drops. Example: Mage, Warrior
    /// gives 4 and then 0.
    /// </summary>
    private int CompareEquip(Equipment item1, Equipment item2)
    {
        //根据职业种类装备先后排序
        int tempRank = 0;
        // Both ranks start at 0, so an item with no professions ranks with Warrior-only items.
        int lastRank = 0;
        if (item1.Profession != null && item1.Profession.Length > 0)
        {
            tempRank = TypeToRank(item1.Profession[0]);
            if (item1.Profession.Length > 1)
            {
                for (int i = 0; i < item1.Profession.Length - 1; i++)
                {
                    if (TypeToRank(item1.Profession[i]) > TypeToRank(item1.Profession[i + 1]))
                    {
                        tempRank = TypeToRank(item1.Profession[i + 1]);
                    }
                }
            }
        }
        if (item2.Profession != null && item2.Profession.Length > 0)
        {
            lastRank = TypeToRank(item2.Profession[0]);
            if (item2.Profession.Length > 1)
            {
                for (int i = 0; i < item2.Profession.Length - 1; i++)
                {
                    if (TypeToRank(item2.Profession[i]) > TypeToRank(item2.Profession[i + 1]))
                    {
                        lastRank = TypeToRank(item2.Profession[i + 1]);
                    }
                }
            }
        }

        // Profession rank is the primary key; the remaining keys only break ties.
        if (tempRank < lastRank)
            return -1;
        if (tempRank > lastRank)
            return 1;

        // Higher requirements, quality and level come first, so these comparisons are reversed
        // compared with the rank test.
        if (item1.NeedHeroLevel > item2.NeedHeroLevel)
            return -1;
        if (item1.NeedHeroLevel < item2.NeedHeroLevel)
            return 1;

        if (item1.ColorQuality > item2.ColorQuality)
            return -1;
        if (item1.ColorQuality < item2.ColorQuality)
            return 1;

        if (item1.Level > item2.Level)
            return -1;
        if (item1.Level < item2.Level)
            return 1;

        return 0;
    }

    /// <summary>
    /// Orders gems, with the chest whose Idx is 241000000 placed before any chest with a larger
    /// Idx. Remaining ties go by color quality and then goods quality, both descending. Duplicate
    /// units of one chest compare equal.
    /// </summary>
    private int CompareGem(Chest item1, Chest item2)
    {
        // The constant only wins when it is also the smaller Idx; against a smaller Idx the
        // comparison falls through to quality.
        if (item1.Idx < item2.Idx && item1.Idx == 241000000)
            return -1;
        if (item1.Idx > item2.Idx && item2.Idx == 241000000)
            return 1;
        if (item1.ColorQuality > item2.ColorQuality)
            return -1;
        if (item1.ColorQuality < item2.ColorQuality)
            return 1;

        if (item1.GoodsQuality > item2.GoodsQuality)
            return -1;
        if (item1.GoodsQuality < item2.GoodsQuality)
            return 1;

        return 0;
    }

    /// <summary>
    /// Maps the six professions to ranks 0–5 in switch order; any other profession gets 10 and
    /// sorts after them.
    /// </summary>
    private int TypeToRank(Hero.Profession type)
    {
        int tempRank = 10;
        switch (type)
        {
            case Hero.Profession.Warrior:
                tempRank = 0;
                break;
            case Hero.Profession.Paladin:
                tempRank = 1;
                break;
            case Hero.Profession.Lancer:
                tempRank = 2;
                break;
            case Hero.Profession.Rogue:
                tempRank = 3;
                break;
            case Hero.Profession.Mage:
                tempRank = 4;
                break;
            case Hero.Profession.Priest:
                tempRank = 5;
                break;
        }
        return tempRank;
    }

    #endregion

    #region 特效的方法
    /// <summary>
    /// 拆取到的宝石特效
    /// </summary>
    /// <returns></returns>
    IEnumerator GetEffectDelegate(int equipIdx)
    {
        // Waits 0.6 s (flyTime plus the tween delay) so the flash appears as the flying icon
        // lands. All remaining steps, including re-enabling the close collider, run only when the
        // flash effect was created.
        yield return new WaitForSeconds(flyTime + 0.1f);
        GameObject getEffectObj = GUIBridge.Instance.CreatEffect("fx_ui_qiriduobao_flash");
        if (getEffectObj != null)
        {
            getEffectObj.transform.parent = mView.DisTips.transform;
            getEffectObj.transform.localPosition = Vector3.zero;
            getEffectObj.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(0.2f);
            
            // The last three digits are dropped to get a base id. Example: 1234567 gives subidx
            // 567 and base 1234000.
            int subidx = equipIdx % 1000;
            int idx = equipIdx - subidx;
            Goods mGemChangeGoods = Goods.GoodsFetcher.GetGoodsCopy(idx);
            // When the base id is equipment, the full id is turned into an equipment instance and
            // shown in place of the gem icon. Otherwise the full id is looked up and must be a
            // chest, whose icon is shown; any other type is only traced.
            if (mGemChangeGoods!=null&&mGemChangeGoods.GType==Goods.GoodsType.UEquipment)
            {
                Equipment equip = GameUtils.GetEquipmentByIdx(equipIdx);
                mView.DisTips.GemIcon.gameObject.SetActive(false);
                mView.DisTips.SetDisEquipValue(equip);
            }
            else
            {
                mGemChangeGoods = Goods.GoodsFetcher.GetGoodsCopy(equipIdx);
                if (mGemChangeGoods.GType == Goods.GoodsType.Chest)
                {
                    mView.DisTips.SetGemChangeIcon(mGemChangeGoods.Icon);
                }
                else
                {
                    TLog.Trace("物品Id错误，ID：{0}", equipIdx);
                }
            }
            // After one more second the popup may be closed again and the flash is destroyed.
            yield return new WaitForSeconds(1);
            if (flyIconCollider != null)
            {
                flyIconCollider.enabled = true;
            }
            Destroy(getEffectObj);
        }
    }

    /// <summary>
    /// Rebuilds the bulk-dismantle selection from the popup's quality slots and sums the first
    /// UnpackAmount of each picked item. Example: two level-0 items with amounts 5 and 8 show
    /// "+13".
    /// </summary>
    private void GetEquipPos()
    {
        mDisEquipChip = 0;
        if (mChooseEquipList == null)
        {
            mChooseEquipList = new List<int>();
        }
        else
        {
            mChooseEquipList.Clear();
        }

        // A slot value of -1 means unchecked; any other value is cast to a quality and every
        // unequipped item of that quality is considered.
        for (int i = 0; i < mView.DisTips.ChoosePos.Length; i++)
        {
            if (mView.DisTips.ChoosePos[i] != -1)
            {
                DescObject.Quality quality = (DescObject.Quality)mView.DisTips.ChoosePos[i];
                List<Equipment> equipList = PlayerPrefsBridge.Instance.GetUnEquipedListByQuality(quality);
                for (int j = 0; j < equipList.Count; j++)
                {
                    Equipment equipment = equipList[j];
                    // With the enhance filter on, only items at Level 0 are taken; otherwise every
                    // item of the quality is taken.
                    if(mView.DisTips.ChooseIntensifyBtn){
                        //选中强化的按钮时只有未强化的装备可以分解
                        if(equipment.Level==0){
                            mChooseEquipList.Add(equipment.Eid);
                            mDisEquipChip += equipment.UnpackAmount[0];
                        }
                    }else{
                        mChooseEquipList.Add(equipment.Eid);
                        mDisEquipChip += equipment.UnpackAmount[0];
                    }
                }
            }
        }
        // mChooseEquipList and mDisEquipChip are only read back through ChooseEquips and this
        // label.
        mView.DisTips.ConfirmNum.text = "+" + mDisEquipChip;
    }
    #endregion

    #region 属性
    /// <summary>
    /// Equip mode shows the tab row, the separator template's parent and the bulk-dismantle button.
    /// Gem mode hides them and makes the background, clip region and scroll bar each 100 units
    /// taller to fill the space.
    /// </summary>
    private void ChangeScrollViewState(bool isEquip)
    {
        mView.TypeTabs[0].transform.parent.gameObject.SetActive(isEquip);
        mView.SeparateLineTemp.transform.parent.gameObject.SetActive(isEquip);

        // The clip height is kept 20 below the background and the bar 30 below it in both modes
        // (600/580/570 against 700/680/670).
        mView.EquipScrollBg.height = isEquip ? 600 : 700;
        var clip = mView.EquipHouseScroll.panel.baseClipRegion;
        clip.w = isEquip ? 580 : 680;
        mView.EquipHouseScroll.panel.baseClipRegion = clip;
        mView.EquipHouseBar.foregroundWidget.height = isEquip ? 570 : 670;
        mView.OneKeyBtn.SetActive(isEquip);

        // The two buttons swap sprite names, so the active mode's button always shows the first
        // sprite.
        var equipSpr = mView.EquipBtn.GetComponent<UISprite>();
        if (equipSpr != null)
        {
            equipSpr.spriteName = isEquip ? "anniu3" : "anniu4";
        }
        var gemSpr = mView.GemBtn.GetComponent<UISprite>();
        if (gemSpr != null)
        {
            gemSpr.spriteName = isEquip ? "anniu4" : "anniu3";
        }
    }

    /// <summary>
    /// Returns the ids to dismantle. The bulk selection takes priority, then the single picked
    /// item; with neither, the result is null, which callers must handle.
    /// </summary>
    public int[] ChooseEquips
    {
        get
        {
            // An empty list counts as no bulk selection, so a single pick can still be returned.
            if (mChooseEquipList != null && mChooseEquipList.Count > 0)
            {
                return mChooseEquipList.ToArray();
            }
            if (mChoosedEquip != null)
            {
                return new int[1] { mChoosedEquip.EquipData.Eid };
            }
            return null;
        }
    }

    /// <summary>
    /// The picked element, or null when nothing is picked or after any redraw.
    /// </summary>
    public UI_Equip_Element ChooseEquip
    {
        get { return mChoosedEquip; }
    }

    #endregion

    /// <summary>
    /// Plays a one-second upgrade effect on every effect anchor of the detail panel; with no
    /// anchors nothing is created.
    /// </summary>
    public void SetEquipEffect()
    {
        List<Transform> effParents = new List<Transform>();
        if (mEquipDetail.DetailEffParent != null)
        {
            for (int i = 0; i < mEquipDetail.DetailEffParent.Length; i++)
            {
                effParents.Add(mEquipDetail.DetailEffParent[i].transform);
            }
        }
        for (int i = 0; i < effParents.Count; i++)
        {
            GameObject upgradeEffect = GUIBridge.Instance.CreatEffect("fx_ui_equip01");
            if (upgradeEffect != null)
            {
                // The effect is inactive while it is reparented and placed, and is switched on
                // only at its final parent, scale and position.
                upgradeEffect.SetActive(false);
                upgradeEffect.transform.parent = effParents[i];
                upgradeEffect.transform.localScale = Vector3.one;
                upgradeEffect.transform.localPosition = Vector3.zero;
                upgradeEffect.SetActive(true);
                Destroy(upgradeEffect, 1);
            }
        }
    }
}
