/*
 * Fills the challenge-level detail screen on top of the inherited world-map logic. OpenUI first
 * sets the shared parts through SetBasicUIValue. It then shows the enemy line-up with their total
 * fighting points, the possible drops, the special rules, the vigor cost and the remaining
 * attempts. All of the level-specific parts are skipped when the inherited view is not a challenge
 * view. Drop elements are pooled as children of the drop parent and cloned from one template made
 * on first use.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_ChanllengeLevel_Logic : UI_WorldMap_Logic 
{
    private UI_ChanllengeLevel_View mView;
    /// <summary>
    /// Made on the first SetGoodsElementValue call under the drop parent; when that parent starts
    /// empty, it also serves as element 0.
    /// </summary>
    private GameObject goodsTemple;
    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="lvInfo"></param>
    public void OpenUI(string title, string lvInfo, int rFightpoint, int[] heros, bool[] isForceHero, int[,] enenmyheros, int[,] maydrops, int vigor, int [] ruleData, int residuCount,
        UIEventListener.VoidDelegate changeHeirloom, UIEventListener.VoidDelegate freeHeirloom, UIEventListener.VoidDelegate quiteDelegate, UIEventListener.VoidDelegate enterDelegate, UIEventListener.VoidDelegate chooseDelegate)
    {
        base.OpenUI();
        //设置公用界面内容
        SetBasicUIValue(title,rFightpoint, heros, isForceHero, changeHeirloom, freeHeirloom, quiteDelegate, enterDelegate,chooseDelegate, lvInfo);

        //获取界面脚本
        if (mBasicView != null)
        {
            // The as-cast yields null for any other view type, which skips all of the
            // level-specific setup below.
            mView = mBasicView as UI_ChanllengeLevel_View;
        }

         //设置怪物信息
        if (mView != null)
        {
            int totalEnenmyFiVal = 0;
            // Length counts every cell of the 2D array, so 3 rows of 2 give 6. Indices from the
            // row count up to column are still visited and receive null.
            int column = Mathf.Min(BattleData.MAX_QUEUE_NUMBER,enenmyheros.Length);
            for (int i = 0; i < column; i++)
            {
                Hero enenmy = null;
                if (enenmyheros.GetLength(0) > i)
                {
                    // In each row, column 0 is the hero id and column 1 the level; the level is
                    // applied before the properties are calculated, so the summed fighting point
                    // reflects it.
                    enenmy = Hero.HeroFetcher.GetHeroCopy(enenmyheros[i, 0]);
                    if (enenmy != null)
                    {
                        enenmy.Level = enenmyheros[i, 1];
                        enenmy.CalculatedProperties();
                        totalEnenmyFiVal += enenmy.FightingPoint;
                    }
                    // Called even when the hero lookup fails, so the slot at this index is still
                    // set with a null hero.
                    SetHeroElementValue(enenmy, i, mView.EnenmyParent);
                }
                else
                {
                    SetHeroElementValue(null, i, mView.EnenmyParent);
                }
            }

            UIGrid grid = mView.EnenmyParent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.repositionNow = true;
            }

            // The enemy total is only used as the required fighting point when the inherited value
            // is not positive, and only then are the heroes refreshed.
            if (mNeedFightpoint <= 0)
            {
                mNeedFightpoint = totalEnenmyFiVal;
                mView.EnenmyFightPoint.text = LTLocalization.Get(928090018) + " " + totalEnenmyFiVal;
                ReFreshHero(heros, isForceHero,isForceHero.Length);
            }

            //设置掉落信息
            Goods heroTemple;
            // In each drop row, column 0 is the goods id and column 1 the count; a failed lookup
            // still passes null for that index.
            for (int i = 0; i < maydrops.GetLength(0); i++)
            {      
                heroTemple = Goods.GoodsFetcher.GetGoodsCopy(maydrops[i, 0]);
                if (heroTemple != null)
                {
                    heroTemple.Count = maydrops[i, 1];
                }

                SetGoodsElementValue(heroTemple, i, mView.DropParent);
            }

            grid = mView.DropParent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.enabled = true;
                grid.Reposition();
            }

            //设置规则信息
            if (ruleData != null && ruleData.Length > 0)
            {
                // Rule buffs are created only for a non-empty ruleData; otherwise the optional
                // NoSpecial marker is shown instead.
                GUIBridge.Instance.CreateSpecialBuff(ruleData, mView.SpecialParent.transform,1);
                mView.SpecialParent.gameObject.SetActive(true);
                if (mView.NoSpecial != null)
                {
                    mView.NoSpecial.SetActive(false);
                }
            }
            else
            {
                mView.SpecialParent.gameObject.SetActive(false);
                if (mView.NoSpecial != null)
                {
                    mView.NoSpecial.SetActive(true);
                }
            }


            //体力值显示
            if (mView.VigorNum != null)
            {
                // A vigor of 0 or less hides the count's parent and shows the optional NotVigor
                // marker.
                if (vigor > 0)
                {
                    mView.VigorNum.text ="x" + vigor;
                    mView.VigorNum.transform.parent.gameObject.SetActive(true);
                    if (mView.NotVigor != null)
                    {
                        mView.NotVigor.SetActive(false);
                    }
                }
                else
                {
                    mView.VigorNum.transform.parent.gameObject.SetActive(false);
                    if (mView.NotVigor != null)
                    {
                        mView.NotVigor.SetActive(true);
                    }
                }
            }

            //显示挑战剩余次数
            RefreshResiduCount(residuCount);
        }

    }

    /// <summary>
    /// Any value of -1 or less hides the counter, while 0 is still shown. For 3, the string
    /// "[00ff00]3" (an NGUI color tag) is passed into the localized text as its argument.
    /// </summary>
    public void RefreshResiduCount(int residuCount)
    {
        if (mView.ResiduCount != null)
        {
            if (residuCount > -1)
            {
                string str = "[00ff00]"+ residuCount;
                mView.ResiduCount.text = LTLocalization.Get(920380052,new object[]{str});
                mView.ResiduCount.gameObject.SetActive(true);
            }
            else
            {
                mView.ResiduCount.gameObject.SetActive(false);  
            }
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI()
    {
        CloseBasicUI();
        base.ClosedUI(0f);
    }

    private void SetGoodsElementValue(Goods goods, int index, Transform parent)
    {
        if (mView == null)
        {
            return;
        }

        // The template is created lazily, once, and then kept for later calls.
        if (goodsTemple == null)
        {
            goodsTemple = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, parent) as GameObject;
            goodsTemple.transform.transform.localPosition = Vector3.zero;
            goodsTemple.transform.transform.localScale = Vector3.one;
            goodsTemple.name = "Goods_" + 0;
        }

        GameObject goodsObj; 
        // An existing child at this index is reused; otherwise a clone of the template is added
        // and named after the index.
        if (parent.childCount > index)
        {
            //利用现有池
            goodsObj = parent.GetChild(index).gameObject;
        }
        else
        {
            //没有新建
            goodsObj = GameObject.Instantiate<GameObject>(goodsTemple);
            goodsObj.transform.SetParent(parent);
            goodsObj.transform.transform.localPosition = Vector3.zero;
            goodsObj.transform.transform.localScale = Vector3.one;
            goodsObj.name = "Goods_" + index;
        }

        UI_Goods_Element goodsElement = null;

        // An element that lacks UI_Goods_Element is left unchanged.
        goodsElement = goodsObj.GetComponent<UI_Goods_Element>();
        if (goodsElement != null)
        {
            goodsElement.SetValue(goods, false);
        }
    }
}
