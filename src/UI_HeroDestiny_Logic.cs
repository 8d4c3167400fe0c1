/*
 * Runs a hero-destiny screen that shows one hero set at a time and a grid board where set shapes
 * are dragged onto cells. OpenUI must run first, because it fetches mView and mAllLuckHero and
 * hooks every button and element callback, and nearly every other method reads those fields. A
 * drag goes through _OnDragStartQueueDelegate, then Update, which highlights the cells under the
 * carried object, then _OnDropQueueDelegate and _OnDragEndQueueDelegate. Which cells are taken is
 * kept in each cell element's IsTriggered flag, and placements are reported outward as cell
 * indices through the two drop delegates. SetStarPanelValue rebuilds the board from the saved
 * placements, and OnDragUp adjusts five shared attribute totals that are shown as percentages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using TUtility;
using BeModules.ContextUI;
using WelbeDex.Classes.Utils;

/// <summary>
/// 命运界面逻辑类.
/// </summary>
public class UI_HeroDestiny_Logic : BaseUIView
{
    /// <summary>
    /// Mouse x recorded when a background drag starts; _OnChangePageBgEnd compares the release x
    /// with it to pick the paging direction.
    /// </summary>
    private float mDaltaX;

    /// <summary>
    /// Fetched from this same GameObject in OpenUI; nearly every method dereferences it, so none of
    /// them may run before OpenUI.
    /// </summary>
    private UI_HeroDestiny_View mView;
    /// <summary>
    /// The five totals hold fractions such as 0.25 and are printed times 100 as "25%";
    /// SetStarPanelValue zeroes and rebuilds them, while OnDragUp adds or subtracts one set's value
    /// at a time.
    /// </summary>
    private float mHP;     //当前HP总和
    private float mAtk;     //当前Atk总和
    private float mMagic;    //当前MAtk总和
    private float mWDef;    //当前WDef总和
    private float mMDef;    //当前MDef总和

    /// <summary>
    /// Set only by SetHeroPanelValue; ChangeHeroPage looks up its index in mAllLuckHero to step
    /// pages, and OnDragUp compares its Idx to refresh the hero page's activation tips.
    /// </summary>
    private LuckHero mCurLuckHero;   //当前缘分
    private List<LuckHero> mAllLuckHero; //全部缘分列表

    /// <summary>
    /// The Panel cell of the last successful drop target; OnDragUp reads its first child's children
    /// to place the floating buff text, so that path needs a drop to have happened first.
    /// </summary>
    private GameObject mDragDestiny;        // 拖拽到的命运
    /// <summary>
    /// Both delegates receive board cell indices as given by SwichToPos, so outside code can map
    /// them to the AllStarPanel array.
    /// </summary>
    public DropOutGroupDelegate mDropOutGroupDelegate;   // 拖出缘分Icon托放回调
    public DropOverGroupDelegate mDropOverGroupDelegate; // 创建缘分Icon托放回调

    /// <summary>
    /// Update keeps the element hit by the previous frame's raycast here and skips all work while
    /// the same element stays under the carried object.
    /// </summary>
    private UI_HeroDestiny_Element mLastHitElement;
    /// <summary>
    /// Counts grid scroll steps; the arrows hide at 0 and at 2, which is the only thing that keeps
    /// it inside that range.
    /// </summary>
    private int mPage = 0;     // 缘分界面页数

    public UI_HeroDestiny_Logic()
    {
    }

    /// <summary>
    /// 加载界面.
    /// </summary>
    public void OpenUI(Hero hero, UIEventListener.VoidDelegate quitBtnDelegate, UIEventListener.VoidDelegate inStarPanlBtnDelegate, DropOutGroupDelegate dropOutGroupDelegate, DropOverGroupDelegate dropOverGroupDelegate)
    {
        // The view component must sit on this same GameObject; every line below reads it.
        mView = gameObject.GetComponent<UI_HeroDestiny_View>();
        UIEventListener.Get(mView.QuitBtn).onClick = quitBtnDelegate;
        UIEventListener.Get(mView.InStarBtn).onClick = inStarPanlBtnDelegate;
        // Both arrows share one handler, which tells them apart by comparing the sender with
        // ChangePage_left.
        UIEventListener.Get(mView.ChangePage_left).onClick = _OnChangePageDelegate;
        UIEventListener.Get(mView.ChangePage_right).onClick = _OnChangePageDelegate;
        // A click on the background or the blur layer closes any open tip.
        UIEventListener.Get(mView.BgBtn).onClick = _OnClickBgDelegate;
        UIEventListener.Get(mView.Blur).onClick = _OnClickBgDelegate;

        // ChangePage entries may be empty in the scene, so only the present ones get the
        // set-paging handler, which picks the direction from the button's name.
        for (int i = 0; i < mView.ChangePage.Length; ++i)
        {
            if (mView.ChangePage[i] != null)
            {
                UIEventListener.Get(mView.ChangePage[i]).onClick = _OnTurnPageDelegate;
            }
        }

        mDropOutGroupDelegate = dropOutGroupDelegate;
        mDropOverGroupDelegate = dropOverGroupDelegate;

        // The fetcher's list replaces the new list, and its order decides which set ChangeHeroPage
        // shows on each step.
        mAllLuckHero = new List<LuckHero>();
        mAllLuckHero = LuckHero.LuckHeroFetcher.GetAllLuckHero();
        // Starting state: hero page shown, board hidden, paging background transparent, and the
        // left arrow hidden because mPage starts at 0.
        mView.DestinyPanel.SetActive(false);
        mView.HeroPanel.SetActive(true);
        mView.ChangePageBg.alpha = 0;
        mView.ChangePage_left.SetActive(false);
        mView.ChangePage_right.SetActive(true);
        mView.TipsCurse.isTips = true;
        // SetAllShape needs mAllLuckHero filled, because it addresses PageElement and CurseElement
        // by each set's Icon number.
        SetAllShape();

        // With a null hero no set page is filled and mCurLuckHero stays unset, which OnDragUp
        // allows for with its null check.
        if (hero != null)
        {
            bool isContains = false;
            for (int i = 0; i < mAllLuckHero.Count; ++i)
            {
                // Matches the hero's LuckHeros against each set's Idx; at index 0 of 5 sets the
                // previous-set button hides and the next-set button shows.
                if (mAllLuckHero[i].Idx == hero.LuckHeros)
                {
                    SetHeroPanelValue(mAllLuckHero[i]);
                    mView.ChangePage[0].SetActive(i > 0);
                    mView.ChangePage[1].SetActive(i < mAllLuckHero.Count - 1);
                    isContains = true;
                    break;
                }
            }


            // Errors are logged only after the search, separating an empty set list from an id
            // that matched nothing.
            if (mAllLuckHero.Count <= 0)
            {
                LogListener.LogError("缘分勇士数据为空，AllLuckHero.Count = " + mAllLuckHero.Count);
            }
            else if (!isContains)
            {
                LogListener.LogError("ID不正确，英雄" + hero.Name + "缘分Id = " + hero.LuckHeros);
            }
        }

        // Page, board-template and top-queue elements all get the same four callbacks, so every
        // drag, drop and click lands in this class and is sorted by the element's Type.
        for (int i = 0; i < mView.PageElement.Length; ++i)
        {
            mView.PageElement[i].Init(_OnDropQueueDelegate, _OnDragStartQueueDelegate, _OnDragEndQueueDelegate, _OnClickDestinyItemDelegate);
        }

        for (int i = 0; i < mView.CurseElement.Length; ++i)
        {
            mView.CurseElement[i].Init(_OnDropQueueDelegate, _OnDragStartQueueDelegate, _OnDragEndQueueDelegate, _OnClickDestinyItemDelegate);
        }

        for (int i = 0; i < mView.TopPanelItems.Length; ++i)
        {
            mView.TopPanelItems[i].Init(_OnDropQueueDelegate, _OnDragStartQueueDelegate, _OnDragEndQueueDelegate, _OnClickDestinyItemDelegate);
        }


        // The base open runs after all wiring, and the show animation runs last.
        base.OpenUI();
        ShowAnim();
    }
    /// <summary>
    /// 关闭界面.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        // Clearing the callbacks stops view objects from calling into this instance once it
        // closes.
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.InStarBtn).onClick = null;
        UIEventListener.Get(mView.ChangePage_right).onClick = null;
        UIEventListener.Get(mView.ChangePage_left).onClick = null;

        UIEventListener.Get(mView.BgBtn).onClick = null;
        UIEventListener.Get(mView.Blur).onClick = null;

        for (int i = 0; i < mView.ChangePage.Length; ++i)
        {
            if (mView.ChangePage[i] != null)
            {
                UIEventListener.Get(mView.ChangePage[i]).onClick = null;
            }
        }

        // ChangePageBg is null-checked here, so a view without it still closes.
        if (mView.ChangePageBg != null)
        {
            UIEventListener.Get(mView.ChangePageBg.gameObject).onDragStart = null;
            UIEventListener.Get(mView.ChangePageBg.gameObject).onDragEnd = null;
        }

        for (int i = 0; i < mView.AllStarPanel.Length; ++i)
        {
            UIEventListener.Get(mView.AllStarPanel[i].gameObject).onClick = null;
        }

        // The set list is emptied here, so a later OpenUI must fetch it again.
        mAllLuckHero.Clear();
        mView.QuitBtn.SetActive(false);
        mView.PagePanelNode.SetActive(false);

        HideAnim();

        // The base close always receives 0.35 seconds, whatever delay the caller passes.
        base.ClosedUI(0.35f);
    }

    /// <summary>
    /// 转到行列.
    /// </summary>
    private int SwichToPos(Transform trans)
    {
        // Linear search for the board cell whose transform is trans; returns -1 when trans is not
        // a board cell, for example an element parented in the top queue.
        int ret = -1;
        for (int i = 0; i < mView.AllStarPanel.Length; ++i)
        {
            if (trans == mView.AllStarPanel[i].transform)
            {
                ret = i;
                break;
            }
        }

        return ret;
    }
    /// <summary>
    /// 显示命运Tips.
    /// </summary>
    public void ShowTips(GameObject obj, bool beShow)
    {
        // A true request only acts while the tip panel is hidden; a false request closes it and
        // never reads obj, which lets the background handler pass null.
        if (beShow)
        {
            if (!mView.TipsPanel.activeSelf)
            {
                // An object without an element opens nothing.
                UI_HeroDestiny_Element ele = obj.GetComponent<UI_HeroDestiny_Element>();
                if (ele == null)
                    return;

                float bufCoefficient = 0;  // 缘分系数
                string icon = string.Empty;        //增益图标
                string bufStr = string.Empty;   // 增益语句

                // With the multiplier fixed at 1 the shown value is the rounded percentage, e.g. a
                // value of 0.2 shows as 20%.
                int coefficient = 1; // 属性数
                // The element's MyIdx, set by SetAllShape or CreatGroup, selects the set whose
                // data fills the tip.
                LuckHero luckHero = LuckHero.LuckHeroFetcher.GetLuckHeroCopy(ele.MyIdx);

                if (luckHero == null) return;

                // Only the first positive attribute, checked in the order PhysicalAtk, MagicAtk,
                // PhysicalDef, MagicDef, Hp, is shown; for NoHero elements the value is replaced
                // with "?".
                if (luckHero.PhysicalAtk > 0)
                {
                    icon = "gongjili1";
                    bufCoefficient = luckHero.PhysicalAtk;
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        bufStr = LTLocalization.Get(920580009, "[00FF00]" + Mathf.RoundToInt(bufCoefficient * coefficient * 100) + "%[-]");
                    }
                    else
                    {
                        bufStr = LTLocalization.Get(920580009, "?");
                    }
                }
                else if (luckHero.MagicAtk > 0)
                {
                    icon = "mofagongji1";
                    bufCoefficient = luckHero.MagicAtk;
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        bufStr = LTLocalization.Get(920580010, "[00FF00]" + Mathf.RoundToInt(bufCoefficient * coefficient * 100) + "%[-]");
                    }
                    else
                    {
                        bufStr = LTLocalization.Get(920580010, "?");
                    }
                }
                else if (luckHero.PhysicalDef > 0)
                {
                    icon = "wulifangyu1";
                    bufCoefficient = luckHero.PhysicalDef;
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        bufStr = LTLocalization.Get(920580011, "[00FF00]" + Mathf.RoundToInt(bufCoefficient * coefficient * 100) + "%[-]");
                    }
                    else
                    {
                        bufStr = LTLocalization.Get(920580011, "?");
                    }
                }
                else if (luckHero.MagicDef > 0)
                {
                    icon = "mofafangyu1";
                    bufCoefficient = luckHero.MagicDef;
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        bufStr = LTLocalization.Get(920580012, "[00FF00]" + Mathf.RoundToInt(bufCoefficient * coefficient * 100) + "%[-]");
                    }
                    else
                    {
                        bufStr = LTLocalization.Get(920580012, "?");
                    }
                }
                else if (luckHero.Hp > 0)
                {
                    icon = "xueliang1";
                    bufCoefficient = luckHero.Hp;
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        bufStr = LTLocalization.Get(920580003, "[00FF00]" + Mathf.RoundToInt(bufCoefficient * coefficient * 100) + "%[-]");
                    }
                    else
                    {
                        bufStr = LTLocalization.Get(920580003, "?");
                    }
                }
                else
                {
                    // When no attribute is positive the icon and text stay empty, and the tip
                    // still opens below.
                    LogListener.LogError("配置表出错,所有系数都小于等于0");
                }

                // TipsTitle, TipsName, TipsIcon and TipsDsc are indexed with the same i, so each
                // must be at least as long as CanActive.
                for (int i = 0; i < mView.CanActive.Length; ++i)
                {
                    if (ele.Type != UI_HeroDestiny_Element.ClickType.NoHero)
                    {
                        mView.CanActive[i].gameObject.SetActive(true);
                        // Group and Triggered elements get one activation label, None elements the
                        // other, and NoHero elements hide the label.
                        if (ele.Type == UI_HeroDestiny_Element.ClickType.Group || ele.Type == UI_HeroDestiny_Element.ClickType.Triggered)
                        {
                            mView.CanActive[i].text = LTLocalization.Get(920580001);
                        }
                        else
                        {
                            mView.CanActive[i].text = LTLocalization.Get(920580002);
                        }
                    }
                    else
                    {
                        mView.CanActive[i].gameObject.SetActive(false);
                    }

                    mView.TipsTitle[i].text = luckHero.Name;
                    mView.TipsName[i].text = bufStr;
                    mView.TipsIcon[i].spriteName = icon;
                    mView.TipsDsc[i].text = luckHero.Description;
                }
                mView.TipsPanel.SetActive(true);
                UITexture tiipTexture = mView.TipsLeftBG;
                // The element's world position goes to screen space through MyCurse's camera and
                // back through TipsCurse's camera, so the tip lands on the clicked element even
                // when the two cameras differ.
                Vector3 tipsPos = mView.MyCurse.uiCamera.WorldToScreenPoint(obj.transform.position);
                mView.TipsCurse.transform.position = mView.TipsCurse.uiCamera.ScreenToWorldPoint(tipsPos);
    
                UIRoot root = GUIBridge.UI_Root.GetComponent<UIRoot>();

                // Chooses the left or right tip variant by the room left on the right side; with
                // manualWidth 1280, a tip x of 400 and a texture width of 300, 640 - 400 - 300 =
                // -60 selects the left variant.
                if (root.manualWidth / 2 - mView.TipsCurse.transform.localPosition.x - tiipTexture.width < 0)
                {
                    mView.TipsLeft.SetActive(true);
                    mView.TipsRight.SetActive(false);
                }
                else
                {
                    mView.TipsLeft.SetActive(false);
                    mView.TipsRight.SetActive(true);
                }

                // Despite its name this measures vertical room; when half the root height minus
                // the tip's y and the texture height is negative, the tip moves down 50 units.
                float disX = root.manualHeight / 2 - mView.TipsCurse.transform.localPosition.y - tiipTexture.height;

                if (disX < 0)
                {
                    mView.TipsCurse.transform.localPosition += Vector3.down * 50;
                }
            }
        }
        else
        {
            mView.TipsPanel.SetActive(false);
        }
    }
    /// <summary>
    /// 翻页按键Delegate.
    /// </summary>
    private void _OnChangePageDelegate(GameObject obj)
    {
        // The grid is looked up under the arrow's parent, so the arrows must share a parent with
        // the grid they scroll.
        UIGrid grid = obj.transform.parent.GetComponentInChildren<UIGrid>();
        if (obj == mView.ChangePage_left)
        {
            // mPage is not clamped here; hiding the left arrow at 0 is what stops it going
            // negative.
            mPage--;
            mView.ChangePage_right.SetActive(true);

            if (mPage <= 0)
            {
                mView.ChangePage_left.SetActive(false);
            }
            else
            {
                mView.ChangePage_left.SetActive(true);
            }

            // Subtracting Vector3.left moves the grid right by one cell; with a cell width of 300
            // its x goes from -300 back to 0.
            grid.transform.localPosition -= Vector3.left * grid.cellWidth;
        }
        else
        {
            mPage++;
            mView.ChangePage_left.SetActive(true);

            if (mPage >= 2)
            {
                mView.ChangePage_right.SetActive(false);
            }
            else
            {
                mView.ChangePage_right.SetActive(true);
            }

            // Moves the grid left by one cell; two steps from 0 with a cell width of 300 end at x
            // = -600, where the right arrow hides.
            grid.transform.localPosition -= Vector3.right * grid.cellWidth;
        }
    }

    /// <summary>
    /// 点击Bg.
    /// </summary>
    public void _OnClickBgDelegate(GameObject go)
    {
        // Passing null is fine here because the closing branch of ShowTips never touches the
        // object.
        ShowTips(null, false);
    }
    /// <summary>
    /// 开始拖拽Dragdestiny.
    /// </summary>
    public void _OnDragStartQueueDelegate(GameObject go)
    {
        // A drag that starts while a tip is open only closes the tip and carries nothing.
        if (mView.TipsPanel.activeSelf)
        {
            ShowTips(null, false);
            return;
        }

        UI_HeroDestiny_Element view = go.GetComponent<UI_HeroDestiny_Element>();
        // Nothing is picked up while MyCurse already carries an object; in that case, or with no
        // element, MyCurse is cleared instead.
        if (view != null && mView.MyCurse.Curseobj == null)
        {
            switch (view.Type)
            {
                // Lifting a placed group: its parent is the board cell, so parent Pos plus each
                // shape offset names the cells it covered, and they are freed for reuse.
                case UI_HeroDestiny_Element.ClickType.Group:
                    if (mView.MyCurse.Lastobj != null)
                    {
                        mView.MyCurse.Lastobj = go.GetComponent<UI_HeroDestiny_Element>().Sourceobj;
                    }
                    UI_HeroDestiny_Element originalEle = go.transform.parent.GetComponent<UI_HeroDestiny_Element>();
                    for (int i = 0; i < view.Shape.Length; ++i)
                    {
                        FindTarget(originalEle.Pos + view.Shape[i]).IsTriggered = false;
                    }
                    // The placed copy is made invisible rather than moved, while MyCurse carries
                    // it.
                    go.GetComponent<UIWidget>().alpha = 0f;
                    mView.MyCurse.Set(go);
                    break;
                case UI_HeroDestiny_Element.ClickType.Panel://空行星
                    break;
                // A set icon from the page list: it is carried, recorded as Lastobj so a failed
                // drop can put it back, and its hero slots are blanked.
                case UI_HeroDestiny_Element.ClickType.None://英雄组合图
                    mView.MyCurse.Set(go);
                    mView.MyCurse.Lastobj = go;
                    for (int i = 0; i < view.HeroIcon.Length; ++i)
                    {
                        view.HeroIcon[i].color = new Color(1f, 1f, 1f, 0f);
                        view.transform.GetChild(i).GetComponent<UISprite>().spriteName = "yingxiongzuhe1";
                    }
                    break;
                case UI_HeroDestiny_Element.ClickType.Triggered:
                    break;
            }
        }
        else
        {
            mView.MyCurse.Set(null);
        }

        // The pickup sound plays only when something is actually carried.
        if(mView.MyCurse.Curseobj != null)
        {
            SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_heromoving2", false, 1);
        }
    }
    /// <summary>
    /// 结束拖拽Dragdestiny.
    /// </summary>
    public void _OnDragEndQueueDelegate(GameObject go)
    {
        // Every cell goes back to the base sprite, clearing the fit highlight drawn by Update.
        for (int i = 0; i < mView.AllStarPanel.Length; ++i)
        {
            mView.AllStarPanel[i].spriteName = "xingpan01";
        }

        UI_HeroDestiny_Element myEle = go.GetComponent<UI_HeroDestiny_Element>();
        // UICamera.lastHit is the hit under the pointer at release, and its collider is assumed to
        // exist.
        UI_HeroDestiny_Element hitElement = UICamera.lastHit.collider.GetComponent<UI_HeroDestiny_Element>();

        if (myEle != null)
        {
            // Released off the board: a group goes back to its source, the source's hero slots are
            // restored, and if the group sat on a board cell that cell's index is reported as
            // dropped out.
            if (hitElement == null || hitElement.Type != UI_HeroDestiny_Element.ClickType.Panel)
            {
                if (myEle.Type == UI_HeroDestiny_Element.ClickType.Group)
                {
                    mView.MyCurse.Revert(myEle.Sourceobj);
                    UI_HeroDestiny_Element sourceEle = myEle.Sourceobj.GetComponent<UI_HeroDestiny_Element>();
                    for (int i = 0; i < sourceEle.HeroIcon.Length; ++i)
                    {
                        sourceEle.HeroIcon[i].color = Color.white;
                        sourceEle.transform.GetChild(i).GetComponent<UISprite>().spriteName = "yingxiongzuhe0";
                    }

                    int dropOutIdx = SwichToPos(go.transform.parent);
                    if (dropOutIdx != -1)//不在最顶端队列中
                    {
                        mDropOutGroupDelegate(dropOutIdx);
                    }
                }
                else if (myEle.Type == UI_HeroDestiny_Element.ClickType.None)
                {
                    // An unplaced set icon only gets its hero slots restored.
                    for (int i = 0; i < myEle.HeroIcon.Length; ++i)
                    {
                        myEle.HeroIcon[i].color = Color.white;
                        myEle.transform.GetChild(i).GetComponent<UISprite>().spriteName = "yingxiongzuhe0";
                    }
                }
            }
            else
            {
                // Released over a Panel cell: when the dragged group's parent is a board cell,
                // that old cell index is reported as dropped out.
                int dropOutIdx = SwichToPos(go.transform.parent);
                if (dropOutIdx != -1)//不在最顶端队列中
                {
                    mDropOutGroupDelegate(dropOutIdx);
                }
            }
        }

        // Over a Panel cell MyCurse is kept, since CreatGroup uses MyCurse.Curseobj as its default
        // template and clears MyCurse itself once the copy exists.
        if (hitElement != null && hitElement.Type == UI_HeroDestiny_Element.ClickType.Panel)
        {
            return;
        }
        mView.MyCurse.Set(null);

        if (mView.MyCurse.Curseobj == null)
        {
            SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_heromoving3", false, 1);
        }
    }
    /// <summary>
    /// 放开Dragdestiny.
    /// </summary>
    public void _OnDropQueueDelegate(GameObject go, GameObject obj)
    {
        // go is the element under the release point.
        UI_HeroDestiny_Element ele = go.GetComponent<UI_HeroDestiny_Element>();
        // Placement is tried only when something is carried and the target is a Panel cell; any
        // other drop puts the carried object back at Lastobj.
        if (mView.MyCurse.Curseobj != null && ele != null && ele.Type == UI_HeroDestiny_Element.ClickType.Panel)
        {
            bool canCreatedGroup = true;
            // Kept for OnDragUp, which positions the floating buff text from this cell.
            mDragDestiny = go;
            UI_HeroDestiny_Element myCurse = mView.MyCurse.Curseobj.GetComponent<UI_HeroDestiny_Element>();

            // Every shape offset is added to the target's Pos, and a missing or occupied cell
            // fails the drop; a shape {(0,0),(1,0),(0,1)} dropped at (2,3) needs (2,3), (3,3) and
            // (2,4) free.
            UI_HeroDestiny_Element[] hitColliders = new UI_HeroDestiny_Element[myCurse.Shape.Length];
            for (int i = 0; i < myCurse.Shape.Length; ++i)
            {
                hitColliders[i] = FindTarget(ele.Pos + myCurse.Shape[i]);
                if (hitColliders[i] == null || hitColliders[i].IsTriggered)
                {
                    canCreatedGroup = false;
                    break;
                }
            }
            if (canCreatedGroup)
            {
                // All covered cells are marked occupied before the delegate is told the target
                // cell index and the set's MyIdx.
                for (int i = 0; i < hitColliders.Length; ++i)
                {
                    hitColliders[i].IsTriggered = true;
                }
                mDropOverGroupDelegate(SwichToPos(go.transform), myCurse.MyIdx);
            }
            else
            {
                //刷新组合来源属性
                UI_HeroDestiny_Element thisGroupSource = mView.MyCurse.Curseobj.GetComponent<UI_HeroDestiny_Element>();
                // On a failed fit the carried object's source gets its hero slots restored and the
                // carried object returns there.
                UI_HeroDestiny_Element resoure = thisGroupSource.Sourceobj.GetComponent<UI_HeroDestiny_Element>();
                for (int i = 0; i < resoure.HeroIcon.Length; ++i)
                {
                    resoure.HeroIcon[i].color = Color.white;
                    resoure.transform.GetChild(i).GetComponent<UISprite>().spriteName = "yingxiongzuhe0";
                }
                mView.MyCurse.Revert(resoure.gameObject);
            }
        }
        else
        {
            mView.MyCurse.Revert(mView.MyCurse.Lastobj);
        }
    }

    /// <summary>
    /// 创建Group.
    /// </summary>
    public void CreatGroup(Transform parent, GameObject instansobj = null)
    {
        // With no template given, the object MyCurse carries is copied.
        instansobj = instansobj == null ? mView.MyCurse.Curseobj : instansobj;

        // The copy is parented under the given cell and its local position and scale are reset, so
        // it sits centred on that cell at unit scale.
        GameObject tempObj = GameObject.Instantiate(instansobj) as GameObject;

        tempObj.transform.SetParent(parent);
        tempObj.transform.localPosition = Vector3.zero;
        tempObj.transform.localScale = Vector3.one;

        // The copy must have a Collider; it is enabled so the placed group can be clicked and
        // dragged again.
        Collider tempCollier = tempObj.GetComponent<Collider>();
        tempCollier.enabled = true;	

        // Copying the template's name drops the "(Clone)" suffix Unity adds to instantiated
        // objects.
        tempObj.name = instansobj.name;
        tempObj.SetActive(true);

        UI_HeroDestiny_Element myEle = tempObj.GetComponent<UI_HeroDestiny_Element>();
        UI_HeroDestiny_Element thisGroupSource = instansobj.GetComponent<UI_HeroDestiny_Element>();

        if (myEle != null)
        {
            // The copy becomes a Group with the same four callbacks, and its MyIdx comes from the
            // template, or 0 when the template has no element.
            myEle.Type = UI_HeroDestiny_Element.ClickType.Group;
            myEle.Init(_OnDropQueueDelegate, _OnDragStartQueueDelegate, _OnDragEndQueueDelegate, _OnClickDestinyItemDelegate);
            myEle.MyIdx = thisGroupSource != null ? thisGroupSource.MyIdx : 0;
            if (myEle.ColorLine != null)
            {
                // One random MyColor entry tints all colour lines; Random.Range with ints excludes
                // the upper bound, so with 4 colours it picks 0 to 3, and MyColor must not be
                // empty.
                int idx = UnityEngine.Random.Range(0, mView.MyColor.Length);
                for (int i = 0; i < myEle.ColorLine.Length; ++i)
                {
                    if (myEle.ColorLine[i] != null)
                    {
                        myEle.ColorLine[i].color = mView.MyColor[idx];
                    }
                }
            }
            // One glow effect is attached to each child of the copy and destroyed after 2 seconds.
            GameObject[] glow = new GameObject[myEle.transform.childCount];
            for (int i = 0; i < myEle.transform.childCount; ++i)
            {
                glow[i] = GUIBridge.Instance.CreatEffect("Fx_ui_hexgroup_glow");
                if (glow[i] != null)
                {
                    glow[i].transform.SetParent(myEle.transform.GetChild(i));
                    glow[i].transform.localPosition = Vector3.zero;
                    glow[i].transform.localScale = Vector3.one;
                    Destroy(glow[i], 2f);
                }
            }
            // Clearing MyCurse here ends the carry for both the drop path and SetStarPanelValue's
            // rebuild.
            mView.MyCurse.Set(null);
            //修改行星状态
            UI_HeroDestiny_Element sourceEle = myEle.Sourceobj.GetComponent<UI_HeroDestiny_Element>();
            // The copy's source element becomes Triggered, and OnTypeChanged is flagged so that
            // element can react to the new type.
            sourceEle.Type = UI_HeroDestiny_Element.ClickType.Triggered;
            sourceEle.OnTypeChanged = true;
        }

        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_heroinlay", false, 1);
    }


    protected override void Update()
    {
        // While something is carried, a ray cast from 1 unit in front of it along +z finds the
        // element beneath it.
        RaycastHit hit;
        if (mView.MyCurse.Curseobj != null)
        {
            if (Physics.Raycast(mView.MyCurse.Curseobj.transform.position + Vector3.back * 1, Vector3.forward, out hit))
            {
                UI_HeroDestiny_Element ele = hit.collider.GetComponent<UI_HeroDestiny_Element>();
                // When the element under the carried object is the same as last frame, Update
                // returns early, so highlighting and the sound happen once per new element.
                if (mLastHitElement == null || mLastHitElement != ele)
                {
                    mLastHitElement = ele;
                }
                else
                {
                    return;
                }

                // All cells are reset before the new highlight so an old fit does not linger.
                for (int i = 0; i < mView.AllStarPanel.Length; ++i)
                {
                    mView.AllStarPanel[i].GetComponent<UISprite>().spriteName = "xingpan01";
                }

                if (ele == null)
                    return;

                // Uses the same fit test as _OnDropQueueDelegate, so a highlighted spot is one
                // where a drop succeeds in the same state.
                if (ele.Type == UI_HeroDestiny_Element.ClickType.Panel)
                {
                    bool canCreatedGroup = true;

                    UI_HeroDestiny_Element myCurse = mView.MyCurse.Curseobj.GetComponent<UI_HeroDestiny_Element>();
                    UI_HeroDestiny_Element[] hitColliders = new UI_HeroDestiny_Element[myCurse.Shape.Length];
                    for (int i = 0; i < myCurse.Shape.Length; ++i)
                    {
                        hitColliders[i] = FindTarget(ele.Pos + myCurse.Shape[i]);
                        if (hitColliders[i] == null || hitColliders[i].IsTriggered)
                        {
                            canCreatedGroup = false;
                            break;
                        }
                    }

                    if (canCreatedGroup)
                    {
                        for (int i = 0; i < hitColliders.Length; ++i)
                        {
                            hitColliders[i].GetComponent<UISprite>().spriteName = "yingxiongzuhe2";
                        }
                        // The hover sound plays once per new fitting position because of the early
                        // return above.
                        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_heromoving", false, 1);
                    }
                }

            }
        }
    }


    /// <summary>
    /// 寻找行列.
    /// </summary>
    private UI_HeroDestiny_Element FindTarget(Vector2 v2)
    {
        // Linear search for the board cell whose Pos equals v2; returns null for a spot off the
        // board, and Unity's Vector2 equality allows a tiny tolerance.
        UI_HeroDestiny_Element ret = null;
        for (int i = 0; i < mView.AllStarPanel.Length; ++i)
        {
            if (mView.AllStarPanel[i].GetComponent<UI_HeroDestiny_Element>().Pos == v2)
            {
                ret = mView.AllStarPanel[i].GetComponent<UI_HeroDestiny_Element>();
                break;
            }
        }

        return ret;
    }



    /// <summary>
    /// 设置Hero界面的值. 设置命运对应的伙伴的界面，显示更改页数后的缘分伙伴。
    /// </summary>
    private void SetHeroPanelValue(LuckHero luckHero)
    {
        // Stored so that paging and OnDragUp know which set the hero page shows.
        mCurLuckHero = luckHero;
        int idx = 0;

        // One recruit record and one Hero per member id, kept in the same order.
        HeroTrainingUIController.RecruitHero[] Herodatas = new HeroTrainingUIController.RecruitHero[luckHero.Heros.Length];
        Hero[] heros = new Hero[luckHero.Heros.Length];
        for (int i = 0; i < Herodatas.Length; ++i)
        {
            idx = luckHero.Heros[i];

            Herodatas[i] = new HeroTrainingUIController.RecruitHero();
            // An owned hero is used when found; otherwise a template copy stands in and is marked
            // not recruited, and the fragment count is 0 when the player holds no fragments.
            heros[i] = FindHeroInBag(idx);
            if (heros[i] == null)
            {
                heros[i] = Hero.HeroFetcher.GetHeroCopy(idx);
                Herodatas[i].IsRecruit = false;
            }
            else
            {
                Herodatas[i].IsRecruit = true;
            }
            Herodatas[i].Current = heros[i];
            Herodatas[i].NeedNum = heros[i].FragmentAmount;
            Goods good = PlayerPrefsBridge.Instance.GetGoodsById(heros[i].FragmentIdx);
            Herodatas[i].SuipainNum = good != null ? good.Count : 0;
        }

        // The set's Icon must parse as an integer; Icon "3" selects the node "Destiny_2", which
        // must exist under AllDestiny.
        Transform curDestiny = mView.AllDestiny.Find("Destiny_" + (int.Parse(luckHero.Icon) - 1));
        curDestiny.gameObject.SetActive(true);

        // True only when every member is owned; the loop stops at the first missing one.
        bool isCollectFinish = true;
        float myValue = 0;
        for (int i = 0; i < Herodatas.Length; ++i)
        {
            if (!Herodatas[i].IsRecruit)
            {
                isCollectFinish = false;
                break;
            }
            else
            {
                myValue += Herodatas[i].Current.Level;
            }
        }
        myValue = 1;

        string icon = string.Empty;
        float bufCoefficient = 0;

        // The shown value is the attribute times 100 without rounding, e.g. 0.25 shows as "25%",
        // and an incomplete set shows a "?".
        if (luckHero.PhysicalAtk > 0)
        {
            icon = "gongjili1";
            bufCoefficient = luckHero.PhysicalAtk * 100;
            if (isCollectFinish)
            {
                mView.AttributeName.text = LTLocalization.Get(920580009, "[00FF00]" + bufCoefficient * myValue + "%[-]");
            }
            else
            {
                mView.AttributeName.text = LTLocalization.Get(920580009, "[FFF07A]?[-]");
            }
        }
        else if (luckHero.MagicAtk > 0)
        {
            icon = "mofagongji1";
            bufCoefficient = luckHero.MagicAtk * 100;
            if (isCollectFinish)
            {
                mView.AttributeName.text = LTLocalization.Get(920580010, "[00FF00]" + bufCoefficient * myValue + "%[-]");
            }
            else
            {
                mView.AttributeName.text = LTLocalization.Get(920580010, "[FFF07A]?[-]");
            }
        }
        else if (luckHero.PhysicalDef > 0)
        {
            icon = "wulifangyu1";
            bufCoefficient = luckHero.PhysicalDef * 100;
            if (isCollectFinish)
            {
                mView.AttributeName.text = LTLocalization.Get(920580011, "[00FF00]" + bufCoefficient * myValue + "%[-]");
            }
            else
            {
                mView.AttributeName.text = LTLocalization.Get(920580011, "[FFF07A]?[-]");
            }
        }
        else if (luckHero.MagicDef > 0)
        {
            icon = "mofafangyu1";
            bufCoefficient = luckHero.MagicDef * 100;
            if (isCollectFinish)
            {
                mView.AttributeName.text = LTLocalization.Get(920580012, "[00FF00]" + bufCoefficient * myValue + "%[-]");
            }
            else
            {
                mView.AttributeName.text = LTLocalization.Get(920580012, "[FFF07A]?[-]");
            }
        }
        else if (luckHero.Hp > 0)
        {
            icon = "xueliang1";
            bufCoefficient = luckHero.Hp * 100;
            if (isCollectFinish)
            {
                mView.AttributeName.text = LTLocalization.Get(920580003, "[00FF00]" + bufCoefficient * myValue + "%[-]");
            }
            else
            {
                mView.AttributeName.text = LTLocalization.Get(920580003, "[FFF07A]?[-]");
            }
        }
        else
        {
            LogListener.LogError("配置表出错,所有系数都小于等于0");
        }

        mView.AttributeIcon.spriteName = icon;

        // An incomplete set shows a placeholder name from localization and an empty description.
        if (isCollectFinish)
        {
            mView.DestinyName.text = luckHero.Name;
            mView.DestinyName.MakePixelPerfect();
            mView.DestinyDsc.text = luckHero.Description;
        }
        else
        {
            mView.DestinyName.text = LTLocalization.Get(920580024);
            mView.DestinyName.MakePixelPerfect();
            mView.DestinyDsc.text = string.Empty;
        }

        // All tips are reset first, then one is chosen: already active when the player's LuckHeros
        // values contain this set's Idx, ready to activate when fully owned, otherwise the collect
        // tip.
        mView.CollectTips.SetActive(false);
        mView.ActivetTips.SetActive(false);
        mView.AlreadyActiveTips.SetActive(false);
        mView.UnactiveTips.SetActive(true);

        if (PlayerPrefsBridge.Instance.LuckHeros.ContainsValue(luckHero.Idx))
        {
            mView.AlreadyActiveTips.SetActive(true);
            mView.UnactiveTips.SetActive(false);
        }
        else if(isCollectFinish)
        {
            mView.ActivetTips.SetActive(true);
            mView.ActivetTips.GetComponent<UILabel>().MakePixelPerfect();
        }
        else
        {
            mView.CollectTips.SetActive(true);
        }

        // Three-member sets use the Hero3 slots at x -1.5, 0 and 1.5; other sizes use Hero2 at
        // -0.8 and 0.8.
        UI_Hero_Element[] hero_ele = Herodatas.Length == 3 ? mView.Hero3 : mView.Hero2;
        Vector3 herodPos = Herodatas.Length == 3 ? Vector3.zero : new Vector3(0.8f, 0, 0);

        for (int i = 0; i < Herodatas.Length; ++i)
        {
            hero_ele[i].SetQueueValue(Herodatas[i], true, true);

            // The head texture lives in the i-th child of the destiny node, so that node needs one
            // child per member.
            UITexture herohead = curDestiny.GetChild(i).GetComponentInChildren<UITexture>();

            if (Herodatas.Length == 3)
            {
                if (i == 0)
                {
                    herodPos = new Vector3(-1.5f, 0, 0);
                }
                else if (i == 1)
                {
                    herodPos = Vector3.zero;
                }
                else if (i == 2)
                {
                    herodPos = new Vector3(1.5f, 0, 0);
                }
            }
            else
            {
                if (i == 1)
                {
                    herodPos = new Vector3(0.8f, 0, 0);
                }
                else
                {
                    herodPos = new Vector3(-0.8f, 0, 0);
                }
            }
            // Every member's model loads under HeroParent3[0] whatever the set size, which is
            // where ChangeHeroPage deletes them.
            GameObject hero = GameUtils.LoadHero(heros[i], mView.HeroParent3[0], herodPos, 1);

            if (Herodatas[i].IsRecruit)
            {
                // An owned member's head is white only when the whole set is owned, and gray
                // otherwise.
                herohead.color = isCollectFinish ? Color.white : Color.gray;
                herohead.mainTexture = hero_ele[i].mHeroIcon.mainTexture;
            }
            else
            {
                // An unowned member with fragments takes its head texture and tint from its slot's
                // icon; without fragments the head stays white.
                if (PlayerPrefsBridge.Instance.GetGoodsById(Herodatas[i].Current.FragmentIdx) != null)
                {
                    herohead.color = Color.gray;
                    herohead.mainTexture = hero_ele[i].mHeroIcon.mainTexture;
                    herohead.color = hero_ele[i].mHeroIcon.color;
                }
                else
                {
                    herohead.color = Color.white;
                }

                // Each material of an unowned member's model is passed through the sprite effect
                // to gray it, adding the effect component when it is missing.
                TSprite sprite = hero.transform.GetChild(0).GetComponent<TSprite>();
                SpriteEffectRenderer sFilter = sprite.GetComponent<SpriteEffectRenderer>();
                if (sFilter == null)
                {
                    sFilter = sprite.gameObject.AddComponent<SpriteEffectRenderer>();
                }

                Renderer render = sprite.SpriteBody.GetComponent<Renderer>();

                if (render != null)
                {
                    //伙伴身体置灰
                    foreach (Material m in render.materials)
                    {
                        sFilter.GhostBlurrrrEfflect(m);
                    }
                }
            }
        }

        //3人缘分伙伴部队 2人缘分伙伴部队
        if (Herodatas.Length <= 2)
        {
            mView.Hero3[0].transform.parent.gameObject.SetActive(false);

            mView.Hero2[0].transform.parent.gameObject.SetActive(true);
        }
        else
        {
            mView.Hero3[0].transform.parent.gameObject.SetActive(true);

            mView.Hero2[0].transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 改变命运Page.
    /// </summary>
    private void ChangeHeroPage(bool isLeft)
    {
        // IndexOf returns -1 when the current set is not in the list, so a next step then lands on
        // index 0.
        int idx = mAllLuckHero.IndexOf(mCurLuckHero);

        idx = isLeft ? idx - 1 : idx + 1;

        // The arrows are updated before the range check, so at either end they hide even though
        // the step fails.
        mView.ChangePage[0].SetActive(idx > 0 );
        mView.ChangePage[1].SetActive(idx < mAllLuckHero.Count - 1);
        if (idx >= 0 && idx < mAllLuckHero.Count)
        {
            // The current destiny node hides, and every child of HeroParent3[0] except cameras and
            // light groups is destroyed before the new set's models load; Destroy is deferred, so
            // indexing children while destroying stays valid.
            Transform curDestiny = mView.AllDestiny.Find("Destiny_" + (int.Parse(mCurLuckHero.Icon) - 1));
            curDestiny.gameObject.SetActive(false);

            //删除伙伴
            for (int i = 0; i < mView.HeroParent3[0].transform.childCount; ++i)
            {
                if (!mView.HeroParent3[0].transform.GetChild(i).GetComponent<Camera>() && !mView.HeroParent3[0].transform.GetChild(i).name.Contains("UI_LightGroup"))
                {
                    Destroy(mView.HeroParent3[0].GetChild(i).gameObject);
                }
            }

            SetHeroPanelValue(mAllLuckHero[idx]);
        }
        else
        {
            // A step past either end shows a system tip, with different text for each direction.
            if (isLeft)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920580014), null, false);
            }
            else
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920580015), null, false);
            }
        }
    }
    // 命运界面翻页.
    private void _OnTurnPageDelegate(GameObject btn)
    {
        // Only a button named exactly "left" goes back; any other name goes forward.
        if (btn.name == "left")
        {
            ChangeHeroPage(true);
        }
        else
        {
            ChangeHeroPage(false);
        }
    }
    /// <summary>
    /// Bg图片开始拖拽.
    /// </summary>
    private void _OnChangePageBgStart(GameObject btn)
    {
        // Captures the pointer x so the release handler can measure the swipe.
        mDaltaX = Input.mousePosition.x;
    }
    /// <summary>
    /// Bg图片拖拽结束.
    /// </summary>
    private void _OnChangePageBgEnd(GameObject btn)
    {
        // A swipe to the right goes to the previous set and anything else goes to the next; a
        // start of 400 and a release of 520 gives +120, so the previous set.
        if (Input.mousePosition.x - mDaltaX > 0f)
        {
            ChangeHeroPage(true);
        }
        else
        {
            ChangeHeroPage(false);
        }
    }

    /// <summary>
    /// 设置星盘界面的值.
    /// </summary>
    public void SetStarPanelValue()
    {

        // The paging background becomes visible while the board is shown.
        mView.ChangePageBg.GetComponent<UIWidget>().alpha = 1;
        // LuckHeros keys are board cell indices and its values are set ids; the loop uses each key
        // both to index AllStarPanel and to fetch that cell's set.
        List<int> list = new List<int>(PlayerPrefsBridge.Instance.LuckHeros.Keys);

        float value = 0;
        int myValue = 0;
        bool isCollected = true;
        // Totals are rebuilt from scratch, so repeated calls do not count placements twice.
        mHP = 0; mAtk = 0; mMagic = 0; mWDef = 0; mMDef = 0;

        for (int i = 0; i < list.Count; ++i)
        {
            value = 0; myValue = 0; isCollected = true;
            LuckHero luckHero = LuckHero.LuckHeroFetcher.GetLuckHeroCopy(PlayerPrefsBridge.Instance.LuckHeros[list[i]]);
            Texture[] tex = new Texture[luckHero.Heros.Length];
            for (int j = 0; j < luckHero.Heros.Length; ++j)
            {
                // A per-iteration copy of j, so each async callback writes its own slot of tex.
                int k = j;
                Hero hero = FindHeroInBag(luckHero.Heros[j]);
                  //----屏幕上显示的头像 //---伙伴头像收集---
                if (hero == null)
                {
                    hero = Hero.HeroFetcher.GetHeroCopy(luckHero.Heros[j]);
                    isCollected = false;
                }
                else
                {
                    myValue += hero.Level;
                }
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, (Texture textrue) => { if (textrue != null) { tex[k] = textrue; } });
            }

            // Icon minus 1 picks the board template matching this set, the same indexing
            // SetAllShape uses.
            int destinyIdx = int.Parse(luckHero.Icon) - 1;

            Transform trans = mView.CurseElement[destinyIdx].transform;

            UI_HeroDestiny_Element curse = trans.GetComponent<UI_HeroDestiny_Element>();
            // Old children of the cell are destroyed before a fresh group copy is created on it.
            for(int c = 0;  c < mView.AllStarPanel[list[i]].transform.childCount; ++c)
            {
                Destroy(mView.AllStarPanel[list[i]].transform.GetChild(c).gameObject);
            }
            CreatGroup(mView.AllStarPanel[list[i]].transform, trans.gameObject);

            // The template's source gets its hero slots blanked, matching the look of a set picked
            // up by a drag.
            UI_HeroDestiny_Element curSource = curse.Sourceobj.GetComponent<UI_HeroDestiny_Element>();
            for (int j = 0; j < curSource.HeroIcon.Length; ++j)
            {
                curSource.HeroIcon[j].color = new Color(1f, 1f, 1f, 0f);
                curSource.transform.GetChild(j).GetComponent<UISprite>().spriteName = "yingxiongzuhe1"; 
            }
            //---所有收集
            Vector2[] shapes = curse.Shape;

            // Cells under the shape are marked occupied, and offsets that fall off the board are
            // skipped.
            for (int j = 0; j < shapes.Length; ++j)
            {
                if (FindTarget(mView.AllStarPanel[list[i]].GetComponent<UI_HeroDestiny_Element>().Pos + shapes[j]) != null)
                {
                    FindTarget(mView.AllStarPanel[list[i]].GetComponent<UI_HeroDestiny_Element>().Pos + shapes[j]).IsTriggered = true;
                }
            }

            // Only fully owned sets add to a total, and only to their first positive attribute.
            myValue = 1;
            if (luckHero.PhysicalAtk > 0)
            {
                value = luckHero.PhysicalAtk;
                mAtk += isCollected ? (value * myValue) : 0;
            }
            else if (luckHero.MagicAtk > 0)
            {
                value = luckHero.MagicAtk;
                mMagic += isCollected ? (value * myValue) : 0;
            }
            else if (luckHero.PhysicalDef > 0)
            {
                value = luckHero.PhysicalDef;
                mWDef += isCollected ? (value * myValue) : 0;
            }
            else if (luckHero.MagicDef > 0)
            {
                value = luckHero.MagicDef;
                mMDef += isCollected ? (value * myValue) : 0;
            }
            else if (luckHero.Hp > 0)
            {
                value = luckHero.Hp;
                mHP += isCollected ? (value * myValue) : 0;
            }
            else
            {
                LogListener.LogError("配置表出错,所有系数都小于等于0");
            }
        }
        // A zero total shows "?", and others show the rounded percentage; 0.25 plus 0.1 gives 35%.
        string noActive = "[FFF07A]?[-]";
        mView.Hpnum.text = mHP == 0 ? LTLocalization.Get(920580026, noActive) : LTLocalization.Get(920580026, "[2BFF7D]" + Mathf.RoundToInt(100 * mHP) + "%[-]");
        mView.Atknum.text = mAtk == 0 ? LTLocalization.Get(920580020, noActive) : LTLocalization.Get(920580020, "[2BFF7D]" + Mathf.RoundToInt(100 * mAtk) + "%[-]");
        mView.Magicnum.text = mMagic == 0 ? LTLocalization.Get(920580021, noActive) : LTLocalization.Get(920580021, "[2BFF7D]" + Mathf.RoundToInt(100 * mMagic) + "%[-]");
        mView.wDefnum.text = mWDef == 0 ? LTLocalization.Get(920580022, noActive) : LTLocalization.Get(920580022, "[2BFF7D]" + Mathf.RoundToInt(100 * mWDef) + "%[-]");
        mView.mDefnum.text = mMDef == 0 ? LTLocalization.Get(920580023, noActive) : LTLocalization.Get(920580023, "[2BFF7D]" + Mathf.RoundToInt(100 * mMDef) + "%[-]");
    }


    /// <summary>
    /// 命运星盘拖拽时.
    /// </summary>
    public void OnDragUp(int luckId, bool isUp, int pos)
    {
        // isUp adds this set's value to its attribute total and false removes it.
        LuckHero luckHero = LuckHero.LuckHeroFetcher.GetLuckHeroCopy(luckId);
        Hero hero;
        float value = 0;
        int myValue = 0;
        bool isCollected = true;
        // The search stops at the first unowned member, and an incomplete set then changes no
        // total.
        for (int i = 0; i < luckHero.Heros.Length; ++i)
        {
            hero = FindHeroInBag(luckHero.Heros[i]);
            if (hero == null)
            {
                hero = Hero.HeroFetcher.GetHeroCopy(luckHero.Heros[i]);
                isCollected = false;
                break;
            }
            else
            {
                myValue += hero.Level;
            }
        }
        myValue = 1;
        // The localization id is set only in the adding branches, which are the only branches that
        // use it.
        int langNum = 0;//语言包
        if (luckHero.PhysicalAtk > 0)
        {
            value = luckHero.PhysicalAtk;
            if (isUp)
            {
                mAtk += isCollected ? (value * myValue) : 0;
                langNum = 920580009;
            }
            else
            {
                mAtk -= isCollected ? (value * myValue) : 0;
            }
        }
        else if (luckHero.MagicAtk > 0)
        {
            value = luckHero.MagicAtk;
            if (isUp)
            {
                langNum = 920580010;
                mMagic += isCollected ? (value * myValue) : 0;
            }
            else
            {
                mMagic -= isCollected ? (value * myValue) : 0;
            }
        }
        else if (luckHero.PhysicalDef > 0)
        {
            value = luckHero.PhysicalDef;
            if (isUp)
            {
                langNum = 920580011;
                mWDef += isCollected ? (value * myValue) : 0;
            }
            else
            {
                mWDef -= isCollected ? (value * myValue) : 0;
            }
        }
        else if (luckHero.MagicDef > 0)
        {
            value = luckHero.MagicDef;
            if (isUp)
            {
                langNum = 920580012;
                mMDef += isCollected ? (value * myValue) : 0;
            }
            else
            {
                mMDef -= isCollected ? (value * myValue) : 0;
            }
        }
        else if (luckHero.Hp > 0)
        {
            value = luckHero.Hp;
            if (isUp)
            {
                langNum = 920580003;
                mHP += isCollected ? (value * myValue) : 0;
            }
            else
            {
                mHP -= isCollected ? (value * myValue) : 0;
            }
        }
        else
        {
            LogListener.LogError("配置表出错,所有系数都小于等于0");
        }
        // The floating buff text appears only when a fully owned set is added.
        if (isUp && isCollected)
        {
            // Unlike the totals below, this text is not rounded; a value of 0.25 shows "25%".
            string buffStr = LTLocalization.Get(langNum, value * myValue * 100 + "%");

            GameObject clone = null;
            // y starts at float.MinValue so the first child always raises it; the loop keeps the
            // highest child y and sums x to average it.
            Vector3 pSrc = new Vector3(0, float.MinValue, 0);
            Transform thisTrans = mDragDestiny.transform.GetChild(0);
            float offsetHeight = 0;
            float partWilget = 0;
            Vector3 thisPos;
            UISprite thisSprite;
            for (int i = thisTrans.childCount - 1; i >= 0; --i)
            {
                thisSprite = thisTrans.GetChild(i).GetComponent<UISprite>();
                // The loop runs backwards, so offsetHeight ends as half the height of child 0.
                offsetHeight = thisSprite.height / 2;
                thisPos = thisSprite.transform.position;
                partWilget += thisPos.x;
                if (pSrc.y < thisPos.y)
                {
                    pSrc.y = thisPos.y;
                }
            }
            pSrc.x = partWilget / thisTrans.childCount;

            // The clone shares the template's parent, and its world position is set before the
            // local position is read back.
            clone = GameObject.Instantiate(mView.BufTip) as GameObject;
            if (clone)
            {
                clone.transform.parent = mView.BufTip.transform.parent;
                clone.transform.position = pSrc;
                clone.transform.localRotation = Quaternion.identity;
                clone.transform.localScale = Vector3.one;

                // The tween starts 30 units above the shape's top plus half a cell and rises
                // another 50; with a local y of 100 and an offsetHeight of 20 it goes from 150 to
                // 200.
                pSrc = clone.transform.localPosition;
                pSrc.y += offsetHeight + 30f;
                UILabel label = clone.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = buffStr;
                }

                TweenPosition tweenPos = clone.GetComponent<TweenPosition>();

                if (tweenPos != null)
                {
                    tweenPos.from = pSrc;
                    pSrc.y += 50;
                    tweenPos.to = pSrc;
                    // The callback is found by method name with the clone as its parameter, so
                    // renaming TipAnimationOver breaks the cleanup.
                    EventDelegate del = new EventDelegate(this, "TipAnimationOver");
                    del.parameters[0].obj = clone;

                    List<EventDelegate> dellist = new List<EventDelegate>();
                    dellist.Add(del);
                    tweenPos.onFinished = dellist;
                }

                clone.SetActive(true);
            }
        }
        string noActive = "[FFF07A]?[-]";
        mView.Hpnum.text = mHP == 0 ? LTLocalization.Get(920580026, noActive) : LTLocalization.Get(920580026, "[2BFF7D]" + Mathf.RoundToInt(100 * mHP) + "%[-]");
        mView.Atknum.text = mAtk == 0 ? LTLocalization.Get(920580020, noActive) : LTLocalization.Get(920580020, "[2BFF7D]" + Mathf.RoundToInt(100 * mAtk) + "%[-]");
        mView.Magicnum.text = mMagic == 0 ? LTLocalization.Get(920580021, noActive) : LTLocalization.Get(920580021, "[2BFF7D]" + Mathf.RoundToInt(100 * mMagic) + "%[-]");
        mView.wDefnum.text = mWDef == 0 ? LTLocalization.Get(920580022, noActive) : LTLocalization.Get(920580022, "[2BFF7D]" + Mathf.RoundToInt(100 * mWDef) + "%[-]");
        mView.mDefnum.text = mMDef == 0 ? LTLocalization.Get(920580023, noActive) : LTLocalization.Get(920580023, "[2BFF7D]" + Mathf.RoundToInt(100 * mMDef) + "%[-]");

        // When the changed set is the one on the hero page, its activation tips switch to match.
        if (mCurLuckHero != null)
        {
            if (isUp)
            {
                if (mCurLuckHero.Idx == luckId)
                {
                    mView.AlreadyActiveTips.SetActive(true);
                    mView.UnactiveTips.SetActive(false);
                    mView.ActivetTips.SetActive(false);
                }
            }
            else
            {
                if (mCurLuckHero.Idx == luckId)
                {
                    mView.AlreadyActiveTips.SetActive(false);
                    mView.UnactiveTips.SetActive(true);
                    mView.ActivetTips.SetActive(true);
                    mView.ActivetTips.GetComponent<UILabel>().MakePixelPerfect();
                }
            }
        }
    }

    /// <summary>
    /// Tip动一下就销毁.
    /// </summary>
    private void TipAnimationOver(GameObject obj)
    {
        // Destroys the finished floating text; clearing obj only affects the local parameter.
        Destroy(obj);
        obj = null;
    }




    /// <summary>
    /// 设置星盘界面的Icon.
    /// </summary>
    private void SetAllShape()
    {
        // Each set's Icon minus 1 addresses both PageElement and CurseElement, so the two arrays
        // share slot order, and the type starts as None.
        int ePos = -1;
        for (int i = 0; i < mAllLuckHero.Count; ++i)
        {
            ePos = int.Parse(mAllLuckHero[i].Icon) - 1;
            mView.PageElement[ePos].Type = UI_HeroDestiny_Element.ClickType.None;
            for (int j = 0; j < mAllLuckHero[i].Heros.Length; ++j)
            {
                // Per-iteration copies captured by the async texture callbacks, so each callback
                // fills its own slot.
                int elePos = ePos;
                int iconIdx = j;
                Hero h = FindHeroInBag(mAllLuckHero[i].Heros[j]);
                if (h != null)
                {
                    AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, h.Icon,
                        (Texture tex) =>
                        {
                            if (tex != null)
                            {
                                mView.PageElement[elePos].HeroIcon[iconIdx].mainTexture = tex;
                                mView.CurseElement[elePos].HeroIcon[iconIdx].mainTexture = tex;
                            }
                        });
                }
                else
                {
                    h = Hero.HeroFetcher.GetHeroCopy(mAllLuckHero[i].Heros[j]);
                    // An unowned member with fragments still loads its head and is tinted gray;
                    // one without fragments gets no texture, and any unowned member makes the set
                    // NoHero.
                    if (PlayerPrefsBridge.Instance.GetGoodsById(h.FragmentIdx) != null)
                    {
                        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, h.Icon,
                            (Texture tex) =>
                            {
                                if (tex != null)
                                {
                                    mView.PageElement[elePos].HeroIcon[iconIdx].mainTexture = tex;
                                    mView.CurseElement[elePos].HeroIcon[iconIdx].mainTexture = tex;
                                }
                            });

                        mView.PageElement[ePos].HeroIcon[j].color = Color.gray;
                        mView.CurseElement[ePos].HeroIcon[j].color = Color.gray;
                    }
                    mView.PageElement[ePos].Type = UI_HeroDestiny_Element.ClickType.NoHero;
                }
            }
            // MyIdx lets ShowTips and CreatGroup find this set from either element.
            mView.PageElement[ePos].MyIdx = mAllLuckHero[i].Idx;
            mView.CurseElement[ePos].MyIdx = mAllLuckHero[i].Idx;
            mView.PageElement[ePos].OnTypeChanged = true;
        }
    }


    /// <summary>
    /// 在背包中寻找英雄（只寻找该英雄贵族1-5）.
    /// </summary>
    Hero FindHeroInBag(int idx)
    {
        // Tries ids idx through idx + 4 and returns the first owned hero; for idx 1000 it checks
        // 1000 to 1004, and returns null when none is owned.
        int val = 5;
        Hero hero = null;
        for (int i = 0; i < val; ++i)
        {
            hero = PlayerPrefsBridge.Instance.GetHeroById(idx + i);
            if (hero != null)
            {
                break;
            }
        }

        return hero;
    }
    /// <summary>
    /// 单元格点击时启用Tips.
    /// </summary>
    private void _OnClickDestinyItemDelegate(GameObject btn)
    {
        UI_HeroDestiny_Element ele = btn.GetComponent<UI_HeroDestiny_Element>();
        if (ele != null)
        {
            // Clicks toggle the tip for None, Group and NoHero elements; Panel and Triggered cells
            // ignore clicks.
            if (ele.Type == UI_HeroDestiny_Element.ClickType.None || ele.Type == UI_HeroDestiny_Element.ClickType.Group || ele.Type == UI_HeroDestiny_Element.ClickType.NoHero)
            {
                ShowTips(btn, !TipsPanelActiveState);
            }
        }
    }
    /// <summary>
    /// 展示动画
    /// </summary>
    public void ShowAnim()
    {
        // The top bar is shown without its left info, and the animation runs only when a
        // UIAnimator is present.
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        UIAnimator animator = gameObject.GetComponent<UIAnimator>();
        if (animator == null)
            return;
        animator.ShowAnim();
    }

    /// <summary>
    /// 隐藏动画
    /// </summary>
    public void HideAnim()
    {
        // The model container is hidden only when an animator exists; without one the method
        // returns after hiding the top bar.
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        UIAnimator animator = gameObject.GetComponent<UIAnimator>();

        if (animator == null)
            return;

        mView.HeroParent3[0].gameObject.SetActive(false);
        animator.HideAnim(true);
    }

    /// <summary>
    /// 激活伙伴信息界面
    /// </summary>
    public void ActiveHeroPanel()
    {
        mView.HeroPanel.SetActive(true);
    }

    /// <summary>
    /// 隐藏伙伴信息界面
    /// </summary>
    public void DeactiveHeroPanel()
    {
        mView.HeroPanel.SetActive(false);
    }

    /// <summary>
    /// 激活命运星盘界面
    /// </summary>
    public void ActiveDestinyPanel()
    {
        mView.DestinyPanel.SetActive(true);
    }

    /// <summary>
    /// 隐藏命运星盘界面
    /// </summary>
    public void DeactiveDestinyPanel()
    {
        mView.DestinyPanel.SetActive(false);
    }

    /// <summary>
    /// 隐藏界面上的Bg图片
    /// </summary>
    public void HideChangePageBg()
    {
        mView.ChangePageBg.alpha = 0f;
    }


    /// <summary>
    /// 命运Panel激活状态.
    /// </summary>
    public bool DestinyPanelActiveState
    {
        get
        {
            return mView.DestinyPanel.activeSelf;
        }
    }
    /// <summary>
    /// 命运Panel节点.
    /// </summary>
    public Transform DestinyPanelTransform
    {
        get
        {
            return mView.DestinyPanel.transform;
        }
    }
    /// <summary>
    /// 所有Panel.
    /// </summary>
    public UISprite[] AllStarPanel
    {
        get
        {
            // Exposes the view's cell array in the same order SwichToPos uses, so outside indices
            // match the delegate values.
            return mView.AllStarPanel;
        }
    }
    public bool TipsPanelActiveState
    {
        get
        {
            // Read by the click handler to toggle the tip open or closed.
            return mView.TipsPanel.activeSelf;
        }
    }
}
