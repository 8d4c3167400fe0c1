/*
 * Drives a screen where the player moves heirlooms from a paged pool into fight slots. OpenUI
 * gathers the Feats-type heirlooms from PlayerPrefsBridge, rebuilds the pool pages and page dots
 * through RefreshHeirloom, then fills the slots through SetHeirloomValue and marks the pool
 * elements that already sit in a slot. Clicking an unchosen pool element puts it into the first
 * empty, unlocked slot, and clicking a chosen one takes it back out. Clicking a filled slot
 * empties it and unmarks its pool element. mHeirloomObjs (the pool) and mHeirlooms (the slots) are
 * the shared state, and Update keeps the page dots in step with scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 秘宝选择界面逻辑脚本
/// </summary>
public class UI_ChangeHeirloom_Logic : BaseUIView 
{
    /// <summary>
    /// Set in OpenUI; the other methods read it without checking, so they rely on OpenUI having run
    /// first.
    /// </summary>
    private UI_ChangeHeirloom_View mView;

    /// <summary>
    /// Pool entries from the latest RefreshHeirloom call are kept here, so GetPoolByIdx
    /// searches them and returns the first one whose Idx matches.
    /// </summary>
    private List < UI_HeirloomElement_Logic > mHeirloomObjs = new List<UI_HeirloomElement_Logic>();

    //页码表    
    private List<GameObject> mPageList;

    //页码指示
    private List<GameObject> mPageDotList;

    //每页数据
    private int mHeirloomPageNum = 6;

    /// <summary>
    /// Slot elements indexed by slot position, the index used by SetFightUnlock, FreelockPos and
    /// SelectedIdx; SetHeirloomValue reuses and appends to this list but never removes from it.
    /// </summary>
    private List<UI_heirloomFightElement_Logic> mHeirlooms = new List<UI_heirloomFightElement_Logic>();
        
    //高亮小点
    private string mLightDot = "qiehuan2";
    //灰色小点
    private string mGrayDot = "qieye4";

    /// <summary>
    /// One glow effect that is attached to the most recently chosen pool element through SetChoose
    /// and hidden again when that choice is undone.
    /// </summary>
    private GameObject mChoosedEffect;

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="heirlooms"></param>
    /// <param name="isFightState"></param>
    /// <param name="quitDelegate"></param>
    /// <param name="confirmDelegate"></param>
    /// <param name="clearLock"></param>
    public void OpenUI(int[] heirlooms, bool[] isFightState, 
        UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate clearLock)
    {
        base.OpenUI();
        mView = GetComponent<UI_ChangeHeirloom_View>();
        // Without the view nothing can be set up, so quitDelegate is invoked with a null sender to
        // let the caller back out.
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_ChangeHeirloom_View>()失败！");

            quitDelegate(null);
            return;
        }

        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI ();

        UIEventListener.Get(mView.QuitButton).onClick = quitDelegate;
        UIEventListener.Get(mView.SureBtn).onClick = confirmDelegate;
        // The glow starts hidden and is only shown once a pool element is picked in
        // _OnSelectPoolHeirloom.
        mChoosedEffect = GUIBridge.Instance.CreatEffect("Fx_ui_treasure_glow_01");
        if (mChoosedEffect != null)
        {
            mChoosedEffect.SetActive(false);
        }
        //打开秘宝界面后，获取并刷新所有目前已经装配的秘宝
        var pool = new List<Heirloom>();
        // Only Feats-type heirlooms enter the pool; heirlooms of any other type are skipped.
        for (int i = 0; i < PlayerPrefsBridge.Instance.HeirloomCount; i++)
        {
            Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomByPos(i);

            if (heirloom.HType == Heirloom.Type.Feats)
            {
                pool.Add(heirloom);   
            }
        }

        // Shows the empty-pool placeholder only when no Feats heirloom was found.
        NullHeirloom(pool.Count <= 0);
        // RefreshHeirloom must run before SetHeirloomValue, because SetHeirloomValue looks up pool
        // elements by Idx to mark the ones already placed in slots.
        RefreshHeirloom(pool);
        SetHeirloomValue(isFightState, heirlooms, clearLock); 

        // Replaces the zero target that RefreshHeirloom gave the spring panel with this fixed
        // position.
        SpringPanel spring = mView.HeirloomParent.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.target = new Vector3(-206f,100f);
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI()
    {
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        mView.gameObject.SetActive(false);

        // Clearing the handlers keeps the delegates passed to OpenUI from firing once the screen
        // is closed.
        UIEventListener.Get(mView.QuitButton).onClick = null;

        UIEventListener.Get(mView.SureBtn).onClick = null; 

        // Clears the click handlers of the pool elements and the slot elements so that no callback
        // reaches this closed screen.
        for (int i = 0; i < mHeirloomObjs.Count; i++)
        {
            UIEventListener once = UIEventListener.Get(mHeirloomObjs[i].gameObject);
            once.onClick = null;
        }

        for (int i = 0; i < mHeirlooms.Count; i++)
        {
            UIEventListener.Get(mHeirlooms[i].gameObject).onClick = null;
        }
       
        base.ClosedUI(1f);
    }

    /// <summary>
    /// 根据程序内容，刷新列表内DataInfo
    /// </summary>
    /// <param name="heirlooms"></param>
    private void RefreshHeirloom(List<Heirloom> heirlooms)
    {
        // Both lists are created together on the first call, so mPageDotList is never null when
        // mPageList is not.
        if (mPageList == null)
        {
            mPageList = new List<GameObject>();
            mPageDotList = new List<GameObject>();
        }
        // Pages from the previous build are destroyed; the pool elements are their children, so
        // they go with them.
        for (int i = 0; i < mPageList.Count; i++)
        {
            GameObject.Destroy(mPageList[i]);
        }
        for (int i = 0; i < mPageDotList.Count; i++)
        {
            GameObject.Destroy(mPageDotList[i]);
        }
        mPageList.Clear();
        mPageDotList.Clear();
        mHeirloomObjs.Clear();
        GameObject page = null;
        GameObject pageDot = null;
        UI_HeirloomElement_Logic goods = null;
        int pageNum = 0;

        for (int i = 0; i < heirlooms.Count; i++)
        {
            // A new page and dot start every mHeirloomPageNum items. With 6 per page and 14
            // heirlooms, pages are made at i = 0, 6 and 12, giving page_0 to page_2 holding 6, 6
            // and 2 elements.
            if (i % mHeirloomPageNum == 0)
            {
                //显示页数
                page = GameObject.Instantiate<GameObject>(mView.PageTemplate);
                page.transform.parent = mView.HeirloomParent.transform;
                page.transform.localScale = Vector3.one;
                page.transform.localPosition = Vector3.zero;
                mPageList.Add(page);

                //每页对应的位置点
                pageDot = GameObject.Instantiate<GameObject>(mView.DotTemplate);
                pageDot.transform.parent = mView.DotParent.transform;
                pageDot.transform.localScale = Vector3.one;
                pageDot.transform.localPosition = Vector3.zero;
                mPageDotList.Add(pageDot);

                page.name = "page_" + pageNum;
                pageDot.name = "point_" + pageNum;
                pageNum++;
            }
            // If no page exists, the error is logged and the remaining heirlooms are left out of
            // the pool.
            if (page == null)
            {
                LogListener.LogError("生成页出错");
                break;
            }

            page.SetActive(true);
            pageDot.SetActive(true);

            GameObject goodsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomElement, page.transform);
            goodsObj.transform.SetParent(page.transform);
            goodsObj.transform.localPosition = Vector3.zero;
            goodsObj.transform.localScale = Vector3.one;

            goodsObj.AddComponent<UIDragScrollView>();
            // Names the element after the heirloom's Idx.
            goodsObj.name = "" + heirlooms[i].Idx;
            goodsObj.gameObject.SetActive(true);
            goods = goodsObj.GetComponent<UI_HeirloomElement_Logic>();
            // Adds the logic component if the element does not already carry it, so that every
            // pool entry can be stored and searched.
            if (goods == null)
            {
                goods = goodsObj.AddComponent<UI_HeirloomElement_Logic>();
            }

            mHeirloomObjs.Add(goods);
            // The element receives _OnSelectPoolHeirloom as its selection callback.
            goods.SetValue(heirlooms[i], _OnSelectPoolHeirloom);
        }

        // Both grids lay out their newly added children when they next update.
        mView.HeirloomParent.GetComponent<UIGrid>().repositionNow = true;
        mView.DotParent.GetComponent<UIGrid>().repositionNow = true;
        // Called once here because Update refreshes the dots only when there are at least two
        // pages.
        UpdatePageDot();
 
        // Sends the scroll back toward the start; OpenUI then overrides this target.
        SpringPanel springPanel = mView.HeirloomParent.GetComponent<SpringPanel>();
        springPanel.target = Vector3.zero;
        springPanel.enabled = true;
    }

    /// <summary>
    /// 设置当前解锁内容
    /// </summary>
    /// <param name="islock"></param>
    /// <param name="heirloomIdx"></param>
    /// <param name="clearLock"></param>
    public void SetHeirloomValue(bool[] islock, int[] heirloomIdx, UIEventListener.VoidDelegate clearLock)
    {
        // Every slot is hidden first, and only indices below islock.Length are shown again below,
        // so extra slots left from a longer earlier call stay hidden.
        for (int i = 0; i < mHeirlooms.Count; i++)
        {
            mHeirlooms[i].gameObject.SetActive(false);
        }

        // A template slot used only for cloning new slots; it is hidden at the end of this method.
        UI_heirloomFightElement_Logic heirloom = GUIBridge.Instance.CreateHeirloomFightElement(mView.FightHeirlooms.transform);
        UI_heirloomFightElement_Logic goods;

        // islock.Length decides the number of active slots, and heirloomIdx may be shorter.
        for (int i = 0; i < islock.Length; i++)
        {
            // The slot list only grows when needed: with 3 existing slots and islock.Length 5,
            // indices 0 to 2 are reused and indices 3 and 4 are cloned.
            if (i >= mHeirlooms.Count)
            {
                goods = GameObject.Instantiate(heirloom) as UI_heirloomFightElement_Logic;
                goods.transform.SetParent(mView.FightHeirlooms.transform);
                goods.transform.localPosition = Vector3.zero;
                goods.transform.localScale = Vector3.one;
                mHeirlooms.Add(goods);
            }
            else
            {
                mHeirlooms[i].gameObject.SetActive(true);
                goods = mHeirlooms[i];
            }

            // Slots past the end of heirloomIdx get Idx 0 with all flags false, which leaves them
            // empty.
            if (i < heirloomIdx.Length)
            {
                goods.SetHeirloomValue(islock[i], heirloomIdx[i], true, true, true);
            }
            else
            {
               
                goods.SetHeirloomValue(islock[i], 0, false, false, false);
            }

            // Each slot reports clicks to _OnChooseTeamHeirloom and unlock requests to clearLock.
            goods.SetChooseHeirloom(_OnChooseTeamHeirloom, clearLock);
            goods.gameObject.SetActive(true);
        }
        // Marks the pool element of every filled slot as chosen, without attaching the glow
        // effect.
        for (int i = 0; i < mHeirlooms.Count; i++)
        {
            UI_HeirloomElement_Logic hero = null;
            if (mHeirlooms[i].heirloom != null)
            {
                hero = GetPoolByIdx(mHeirlooms[i].heirloom.Idx);
                hero.SetChoose(true, null);
            }
        }
        heirloom.gameObject.SetActive(false);

        UIGrid grid = mView.FightHeirlooms.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }

    /// <summary>
    /// Runs when a slot is clicked. A filled slot unmarks its pool element, hides the glow if it is
    /// attached to that element, and then clears itself. A click on an empty slot does nothing.
    /// </summary>
    private void _OnChooseTeamHeirloom(GameObject selectedHeirloom)
    {
        UI_heirloomFightElement_Logic heirloom = selectedHeirloom.GetComponent<UI_heirloomFightElement_Logic>();
        Heirloom rheirloom = heirloom.heirloom;
        if (rheirloom != null)
        {
            UI_HeirloomElement_Logic hero = null;
            hero = GetPoolByIdx(rheirloom.Idx);
            if (hero != null)
            {
                
                hero.SetChoose(false, null);
                // The glow was parented under the chosen pool element in _OnSelectPoolHeirloom, so
                // an equal parent position means it belongs to this element.
                if (mChoosedEffect != null && mChoosedEffect.transform.parent != null && mChoosedEffect.transform.parent.position == hero.transform.position)
                {
                    mChoosedEffect.SetActive(false);
                }
            }
            heirloom.SetHeirloomValue(false, 0, false, false,false);
        }
    }

    /// <summary>
    /// Runs when a pool element is clicked. It scans the slots in order and changes at most one of
    /// them, because each branch ends with break. If an unchosen element finds no empty, unlocked
    /// slot, nothing changes.
    /// </summary>
    public void _OnSelectPoolHeirloom(GameObject selectedHeirloom)
    {
        UI_HeirloomElement_Logic heirloom = selectedHeirloom.GetComponent<UI_HeirloomElement_Logic>();
        if (heirloom == null)
        {
            LogListener.LogError("选择秘宝出错");
            return;
        }

        List<UI_heirloomFightElement_Logic> teamHero = mHeirlooms;
        for (int i = 0; i < teamHero.Count; i++)
        {
            // An unchosen element takes the first slot that is empty and not locked.
            if (!heirloom.isSelectState && teamHero[i].heirloom == null && !teamHero[i].islock)
            {
                teamHero[i].SetHeirloomValue(false, heirloom.heirloom.Idx, true, true, true);
                if (mChoosedEffect != null)
                {
                    mChoosedEffect.SetActive(true);
                    // Gets every render queue modifier under the glow effect so that all of them
                    // can be reordered against the chosen element.
                    RenderQueueModifier[] mod = mChoosedEffect.GetComponentsInChildren<RenderQueueModifier>();
                    if (mod != null)
                    {
                        UIWidget widget = heirloom.GetComponent<UIWidget>();
                        if (widget != null)
                        {
                            for (int j = 0; j < mod.Length; j++)
                            {
                                // Puts the effect one queue below the element's draw call, for
                                // example 2999 for a draw call at 3000.
                                mod[j].SetRenderQueue(widget.drawCall.renderQueue - 1);
                            }
                        }
                    }
                    heirloom.SetChoose(true, mChoosedEffect.transform);
                }
                else
                {
                    heirloom.SetChoose(true, null);
                }
                break;
            }
            else if (heirloom.isSelectState && teamHero[i].heirloom != null && teamHero[i].heirloom.Idx == heirloom.heirloom.Idx)
            {
                teamHero[i].SetHeirloomValue(false, 0, false,false,false);
                if (mChoosedEffect != null)
                {
                    mChoosedEffect.SetActive(false);
                }
                heirloom.SetChoose(false, null);
                
                break;
            }
        }
    }

    /// <summary>
    /// Resets the slot at pos to the empty state; pos must be a valid index into mHeirlooms,
    /// because the list indexer throws otherwise.
    /// </summary>
    public void SetFightUnlock(int pos)
    {
        UI_heirloomFightElement_Logic data = mHeirlooms[pos];
        data.SetHeirloomValue(false, 0, false,false,false);
    }

    /// <summary>
    /// 更新点页码到正确显示状态
    /// </summary>
    protected override void Update()
    {
        // With one page or none, the dot set by RefreshHeirloom never needs to change.
        if (mPageDotList != null && mPageDotList.Count > 1)
        {
           
            UpdatePageDot();
        }
    }

    /// <summary>
    /// Lights the dot of the page whose viewport x is closest to zero. Pages at viewport x 0.4,
    /// -0.1 and 0.9 give distances 0.4, 0.1 and 0.9, so page 1 is lit. On a tie, the earlier page
    /// wins because the comparison is strict.
    /// </summary>
    public void UpdatePageDot()
    {
        //各个记录点
        float[] poss = new float[mPageList.Count];
        int pageNum = 0;
        float dis = 0f;
        for (int i = 0; i < mPageList.Count; i++)
        {
            // Taking the absolute value compares pages on either side of zero by distance alone.
            poss[i] = Mathf.Abs(GUIBridge.Instance.UICamera.WorldToViewportPoint(mPageList[i].transform.position).x);
            if (i == 0)
            {
               
                dis = poss[0];
                pageNum = 0;
            }
            else if (poss[i] < dis)
            {
                dis = poss[i];
                pageNum = i;
            }
        }

        // Relies on mPageDotList matching mPageList one to one, which holds because
        // RefreshHeirloom builds them in pairs.
        for (int i = 0; i < poss.Length; i++)
        {
            //当前最需要显示的页号对应的点设置为高亮,其余都设置为灰色
            mPageDotList[i].GetComponent<UISprite>().spriteName = pageNum == i ? mLightDot : mGrayDot;
            mPageDotList[i].GetComponent<UISprite>().MakePixelPerfect();
        }
    }
    /// <summary>
    /// Linear search over the pool; returns the first element with a matching Idx, or null when
    /// there is none.
    /// </summary>
    private UI_HeirloomElement_Logic GetPoolByIdx(int idx)
    {
        for (int i = 0; i < mHeirloomObjs.Count; i++)
        {
            if (mHeirloomObjs[i].heirloom.Idx == idx)
            {
                return mHeirloomObjs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns one entry per slot, hidden extra slots included. Empty slots keep the default 0, so
    /// slots holding 5, nothing and 9 give {5, 0, 9}.
    /// </summary>
    public int [] SelectedIdx
    {
        get
        {
            int[] heros = new int[mHeirlooms.Count];
            for (int i = 0; i < mHeirlooms.Count; i++)
            {
                if (mHeirlooms[i].heirloom != null)
                {
                    heros[i] = mHeirlooms[i].heirloom.Idx;
                }
            }
            return heros;
        }
    }

    /// <summary>
    /// 根据点击执行解锁操作的位置
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int FreelockPos(GameObject obj)
    {
        // Matches by object reference and returns -1 when obj is not a slot.
        for (int i = 0; i < mHeirlooms.Count; i++)
        {
            if (mHeirlooms[i].gameObject == obj)
            {
                return i;
            }
        }
        return -1;
    }

    private void NullHeirloom(bool v)
    {
        // The placeholder is optional in the view, so it is toggled only when present.
        if (mView.NullHeirlooms != null)
        {
            mView.NullHeirlooms.SetActive(v);
        }
    }
}
