/*
 * Drives the boss stage panel on top of the shared world-map stage logic. OpenUI opens the window
 * and lets the base class fill the common parts. When the base view is a boss view, it then fills
 * the boss card, the figure and item drop grids, the rule buffs, the vigor cost and the tips
 * toggles. RefeshTitle runs at the end of OpenUI and again from RefreshInfo, and marks the first
 * item drop as collected when the player already owns it. CloseUI closes the shared part before
 * the window itself.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BossLevel_Logic : UI_WorldMap_Logic {

    UI_BossLevel_View mView;

    public void OpenUI(
                        string title,
                        string lvInfo,
                        int rFightpoint,
                        int[] heros,
                        bool[] isForceHero,
                        int bossIdx,
                        int[] buffs,                       
                        int vigor,
                        int[] dropIdles,
                        int[] dropGoods,
                        UIEventListener.VoidDelegate changeHeirloom,
                        UIEventListener.VoidDelegate freeHeirloom,
                        UIEventListener.VoidDelegate quiteDelegate, 
                        UIEventListener.VoidDelegate enterDelegate,                        
                        UIEventListener.VoidDelegate chooseDelegate
                       ){

        OpenUI();    
        SetBasicUIValue(
                         title, 
                         rFightpoint,
                         heros,
                         isForceHero,
                         changeHeirloom,
                         freeHeirloom,
                         quiteDelegate, 
                         enterDelegate,                        
                         chooseDelegate,
                         lvInfo
                                    );
        // mView stays null when the base view is not a UI_BossLevel_View, and the boss-specific
        // block below is then skipped.
        if (mBasicView != null)
        {
            mView = mBasicView as UI_BossLevel_View;
        }

        if (mView != null)
        {
            SetBoss(bossIdx);
            SetGoods(mView.IdleParent, dropIdles);
            SetGoods(mView.DropParent, dropGoods);
            SetBuff(buffs);            
            mView.Vigor.text = "x" + vigor;
            // Both the button and the tips panel itself toggle the tips, so clicking the open
            // panel closes it.
            UIEventListener.Get(mView.ClickTipsBtn).onClick = _OnShowTips;
            UIEventListener.Get(mView.Tips).onClick = _OnShowTips;
        }
        RefeshTitle();
    }
    public void CloseUI()
    {
        CloseBasicUI();
        ClosedUI(0);
    }
    private void SetBoss(int bossIdx)
    {
        Hero hero = Hero.HeroFetcher.GetHeroCopy(bossIdx);
        if (hero == null) 
        {
            LogListener.LogError("英雄不存在 bossIdx = " + bossIdx);
            return;
        }
        mView.HeroName.text = hero.Name;
        mView.HeroType.spriteName = GUIBridge.GetHeroProfIcon(hero.Type);
        for (int i = 0; i < mView.StarParent.childCount; i++)
        {
            // Uses the same star rule as the boss card: quality 2 shows stars 0, 1 and 2.
            mView.StarParent.GetChild(i).gameObject.SetActive((i <= (int)hero.SpriteQuality));
        }
        // The portrait comes from the character texture bundle; the callback re-checks the view
        // because it may run after the panel has closed.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Icon, (Texture tex) =>
        {
            if (mView != null && mView.HeroIcon != null)
            {
                mView.HeroIcon.mainTexture = tex;
            }
        });
       
    }

    private void SetGoods(Transform parent, int[] idx) 
    {      
        // A missing parent skips this grid. Otherwise every child is hidden first, and only slots
        // reused for the current ids are shown again.
        if (parent == null) 
        {
            return;
        }
        //清空
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }

        UIGrid grid = parent.GetComponent<UIGrid>();

        Goods goods;       
        GameObject element;
        bool isFigure = false;
        for (int i = 0; i < idx.Length; i++)
        {
            goods = Goods.GoodsFetcher.GetGoodsCopy(idx[i]);
            // Figure drops are shown as hero cards, and all other goods as item icons.
            isFigure =goods is Figure; 
            // An existing slot is reused only if it is of the same kind as the current item.
            if (i < parent.childCount && (isFigure ? parent.GetChild(i).GetComponent<UI_HeroIdle_Logic>() != null : parent.GetChild(i).GetComponent<UI_Goods_Element>() != null)) 
            {
                element = parent.GetChild(i).gameObject;
                element.SetActive(true);
            }
            else if (isFigure)
            {
                element= GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, parent);
            }
            else
            {
                element = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, parent);
            }
            if (isFigure)
            {
                UI_HeroIdle_Logic idleTemp = element.GetComponent<UI_HeroIdle_Logic>();
                if (idleTemp == null) 
                {
                    idleTemp = element.AddComponent<UI_HeroIdle_Logic>();
                }
                Hero hero = Hero.HeroFetcher.GetHeroCopy((goods as Figure).HeroIdx);
                idleTemp.SetValue(hero);
                // Hero card children are re-layered one above the nearest parent widget, or from
                // depth 3 when none is found, so they draw over the panel.
                int depth = 3;
                UIWidget widget = NGUITools.FindInParents<UIWidget>(element);
                if (widget != null)
                {
                    depth = widget.depth + 1;
                }
                WelbeDex.Classes.Utils.GameUtils.NormalizeChildrenDepth(element.transform, depth);
            }
            else 
            {
                UI_Goods_Element goodTemp = element.GetComponent<UI_Goods_Element>();
                if (goodTemp == null) 
                {
                    goodTemp = element.AddComponent<UI_Goods_Element>();
                }
                if (grid != null) 
                {
                    // The name label width matches the grid cell, so the item name fits its
                    // column.
                    goodTemp.Name.width = (int)grid.cellWidth;
                }                
                goodTemp.SetValue(goods, false);
                // Drop icons show no count.
                goodTemp.CountLabel.text = string.Empty;
                
                // Pressing an item opens its info popup through the shared handler.
                UIEventListener.Get(element).onPress =GUIBridge.Instance.ShowGoodsInfo;
            }
        }


        if (grid != null)
        {
            // Lays out the grid again after slots have been shown, hidden or added.
            grid.Reposition();
        }

    }

    private void SetBuff(int[] buffs)
    {
        // When there are no buffs, the rule area is left as it is.
        if (buffs == null)
        {
            return;
        }
        GUIBridge.Instance.CreateSpecialBuff(buffs,mView.RuleParent ,1);
        //父对象大小固定，不用再处理

    }

    public void RefreshInfo(int probability) 
    {
        RefeshTitle();
        // Shows the given chance as a percentage, e.g. 35 becomes "35%", and reveals the label.
        if (mView.Probability != null)
        {
            mView.Probability.text = probability + "%";
            mView.Probability.gameObject.SetActive(true);
        }
        
    }
    private void RefeshTitle() 
    {
        // Only the first item-drop slot is checked. It counts as complete when the player already
        // owns that goods id, which sets its check mark and switches the title text.
        if (mView.DropParent.childCount > 0)
        {
            UI_Goods_Element elemnent2 = mView.DropParent.GetChild(0).GetComponent<UI_Goods_Element>();
            if (elemnent2 != null && elemnent2.GoodsInfo != null) 
            {
                bool complete = !(PlayerPrefsBridge.Instance.GetGoodsById(elemnent2.GoodsInfo.Idx) == null);
                elemnent2.SetCheck(complete);               
                if (mView.ExploreFoundTitle != null) 
                {
                    string title = complete ? LTLocalization.Get(920990006) : LTLocalization.Get(920990002);
                    mView.ExploreFoundTitle.text = title;
                }               
            }           
        }
    }

    private void _OnShowTips(GameObject btn) 
    {
        if (mView.Tips != null) 
        {
            mView.Tips.SetActive(!mView.Tips.activeSelf);
        }
    }

  

}
