/*
 * Shows the end-of-map settlement panel. OpenUI formats the elapsed time, lays out the reward grid
 * four slots per row, wires the close button to the caller's delegate and then opens the view.
 * Rows are cloned from the template row that holds RewardTemple, found by name again on later
 * calls, and rows past the needed count are destroyed. ClosedUI hides the panel and clears the
 * close handler that OpenUI set. StartGetReward runs a callback after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_ChooseMap_SettlementPanel:BaseUIView
{
    public GameObject CloseBtn;
    public UI_Goods_Element RewardTemple;
    public UILabel SpendTime;
    public UILabel GoldLabel;
    public UILabel ExpLabel;

    /// <summary>
    /// rewards holds one row per reward: column 0 is the goods id looked up through GoodsFetcher,
    /// and column 1 is the count shown. A null array hides the whole reward area.
    /// </summary>
    public void OpenUI(int[,] rewards, float time, UIEventListener.VoidDelegate getRewardsDelegate)
    {
        UIEventListener.Get(CloseBtn).onClick = getRewardsDelegate;

        // time is taken as milliseconds; the cast to long drops any fraction before the value is
        // scaled to ticks.
        TimeSpan timeSpan = new TimeSpan((long)time * TimeSpan.TicksPerMillisecond);
        string strTimer = string.Empty;
        int days = timeSpan.Days;
        int hours = timeSpan.Hours;
        int minutes = timeSpan.Minutes;
        int seconds = timeSpan.Seconds;
        // Each unit is written only when it is non-zero or a larger unit was written, and the day
        // slot always starts the text. Numbers are not zero-padded. Example: 3723000 ms is 1 h 2 m
        // 3 s and gives 00:1:2:3, while 45000 ms gives 00:45.
        if (days > 0)
        {
            strTimer += days + ":";
        }
        else
        {
            strTimer += "00:";
        }
        if (hours > 0)
        {
            strTimer += hours + ":";
        }
        else if (days > 0)
        {
            strTimer += "00:";
        }
        if (minutes > 0)
        {
            strTimer += minutes + ":";
        }
        else if ((days > 0) || (hours > 0))
        {
            strTimer += "00:";
        }
        if (seconds > 0)
        {
            strTimer += seconds;
        }
        else if ((days > 0) || (hours > 0) || (minutes > 0))
        {
            strTimer += "00:";
        }
        SpendTime.text = strTimer;

        if (rewards != null)
        {
            //实时设置模板
            Transform sample = RewardTemple.transform.parent;
            sample.parent.gameObject.SetActive(true);
            Transform l_grid = sample.parent;

            // Slots are grouped four to a row, rounded up. Example: 9 rewards give 2 rows plus 1,
            // so 3 rows, and slots 1 to 3 of the last row are hidden.
            int rewardsCount = rewards.GetLength(0);
            int rowCount = rewardsCount/4;
            if (rewards.GetLength(0)%4>0)
            {
                rowCount += 1;
            }

            for (int i = 0; i < rowCount; i++)
            {
                // Existing rows are found by the name "row_i"; a cloned row is given that name so
                // later calls can find it.
                Transform l_row = l_grid.Find("row_" + i);
                if (l_row == null)
                {
                    l_row = GameObject.Instantiate(sample) as Transform;
                    l_row.name = "row_" + i;
                    l_row.parent = l_grid;
                    l_row.localPosition = Vector3.zero;
                    l_row.localScale = Vector3.one;
                }
                for (int j = 0; j < 4; j++)
                {
                    int itemIdx = 4*i + j;
                    // Each row must have children named item0 to item3 that carry a
                    // UI_Goods_Element component.
                    UI_Goods_Element item = l_row.Find("item" + j).GetComponent<UI_Goods_Element>();
                    if (itemIdx < rewardsCount)
                    {
                        item.gameObject.SetActive(true);
                        Goods goods = Goods.GoodsFetcher.GetGoodsCopy(rewards[itemIdx, 0]);
                        if (goods is Item)
                        {
                            Item i1 = (Item)goods;
                            if (i1.IType==Item.Type.headIcon)
                            {
                                // Head-icon items load from the head-portrait texture set; all
                                // other goods load from the goods-icon set. The load is
                                // asynchronous, and item is a fresh local for each slot, so each
                                // callback writes to its own slot. A null texture keeps whatever
                                // icon the slot already showed.
                                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, i1.Icon, delegate(Texture tex) {
                                                                    
                                    if(tex != null)
                                    {
                                        item.Icon.mainTexture = tex;
                                    }
                                });
                            }
                            else
                            {
                                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, i1.Icon, delegate(Texture tex) {
                                    
                                    if(tex != null)
                                    {
                                        item.Icon.mainTexture = tex;
                                    }
                                });
                            }
                        }
                        else
                        {
                            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex) {
                                
                                if(tex != null)
                                {
                                    item.Icon.mainTexture = tex;
                                }
                            });
                        }

                        // Name and count are set at once, before the icon finishes loading.
                        item.Name.text = goods.Name;
                        item.CountLabel.text = rewards[itemIdx, 1].ToString();
                    }
                    else
                    {
                        // Unused slots in the last row are hidden; a later call shows them again
                        // when they hold a reward.
                        item.gameObject.SetActive(false);
                    }
                }
            }

            // Rows indexed at or after rowCount are left over from a longer earlier reward list.
            // Destroy takes effect at the end of the frame, so childCount does not shrink while
            // this loop runs.
            for (int i = rowCount; i < l_grid.childCount; i++)
            {
                Transform l_row = l_grid.Find("row_" + i);
                GameObject.Destroy(l_row.gameObject);
            }
            
            var _grid = l_grid.GetComponent<UIGrid>();
            // UIGrid lays out its children on its next update, which picks up cloned and destroyed
            // rows.
            _grid.repositionNow = true;
            
            var scrollView = l_grid.parent.GetComponent<UIScrollView>();
            scrollView.showScrollBars = UIScrollView.ShowCondition.Always;

            var slider = transform.Find("slider");
            // The UISlider on the child named slider is set back to 0 on every open that has
            // rewards.
            slider.GetComponent<UISlider>().value = 0;
        }
        else
        {
            RewardTemple.transform.parent.parent.gameObject.SetActive(false);
        }
        // Base OpenUI is called last, after the time and rewards are filled in.
        OpenUI();
    }


    public override void ClosedUI(float delay = 0f)
    {
        gameObject.SetActive(false);
        // The caller's delay is not passed on; the base class always receives 1 second.
        base.ClosedUI(1f);
        UIEventListener.Get(CloseBtn).onClick = null;
    }

    public void StartGetReward(int[,] goods, UIEventListener.VoidDelegate over)
    {
        // If the panel is deactivated before the 0.5 s wait ends, for example by ClosedUI, Unity
        // stops the coroutine and over is never called.
        StartCoroutine(GetRewardAnimation(goods, over));
    }
    
    IEnumerator GetRewardAnimation(int[,] goods, UIEventListener.VoidDelegate over)
    {
        yield return new WaitForSeconds(0.5f);
        if (over!=null)
        {
            // over receives null rather than a GameObject.
            over(null);
        }
    }
}
