/*
 * Runs a two-page settlement popup. OpenUI fills the info page and spawns one chest-item widget
 * per loot entry under the reward grid. A small state machine then handles screen clicks. Without
 * rewards, the first click calls the close callback. With rewards, the first click slides the info
 * page out and the reward page in, and the next click calls the close callback. ClosedUI destroys
 * the spawned item widgets before base closing, so a reopened window starts with an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// UI_MultiDungeonsCampsiteSettlement控制逻辑:营地结算界面逻辑
/// </summary>
public class UI_MultiDungeonsCampsiteSettlement_Logic : BaseUIView
{
    private UI_MultiDungeonsCampsiteSettlement_View mView;  //营地结算界面
    /// <summary>
    /// Set to Info by OpenUI; changes to Reward only on the first click, and only when rewards
    /// exist.
    /// </summary>
    private State mState;                                   //当前处于的狀態
    private UIEventListener.VoidDelegate mClosedDelegate;   //关闭Wnd时触发的回调
    private List<UI_ChestItemNew_Logic> mItemList = new List<UI_ChestItemNew_Logic>();   //战利品物品列表
    private bool mHasRewards = false;                       //是否有奖励

    enum State
    {
        Info,
        Reward,
    }

    void Awake()
    {
        mView = GetComponent<UI_MultiDungeonsCampsiteSettlement_View>();
    }

    public void OpenUI(int rank, int score, string icon, string name, int level, int power, int upScore, int downScore, Chest reward, UIEventListener.VoidDelegate closedDelegate)
    {
        mState = State.Info;
        mClosedDelegate = closedDelegate;

        mView.mClickListener.onClick = _OnScreenClickDelegate;
        // A negative rank shows a separate text. Otherwise the rank is shown one-based, e.g. rank
        // 0 is passed as 1.
        mView.mRank.text = rank >= 0 ? LTLocalization.Get(920950052, rank + 1) : LTLocalization.Get(920950053);
        mView.mScore.text = score.ToString();
        // The icon keeps its previous texture if the load hands back null.
        AssetsBridge.Instance.AsyncSpawnBunlde(GUIBridge.Tex_MultiGame, icon, delegate(Texture tex)
        {
            if (tex != null)
            {
                mView.mIcon.mainTexture = tex;
            }
        });
        mView.mName.text = name;
        mView.mLevel.text = LTLocalization.Get(920950054, level);
        mView.mPower.text = power.ToString();
        mView.mUpScore.text = upScore.ToString();
        mView.mDownScore.text = downScore.ToString();

        // A null reward and an empty Loots array both count as no rewards, so the first click
        // closes instead of sliding to the reward page.
        mHasRewards = reward != null && reward.Loots.Length > 0;
        if (mHasRewards)
        {
            for (int i = 0; i < reward.Loots.Length; i++)
            {
                int idx = (int)reward.Loots[i].Idx;
                int amount = reward.Loots[i].Amount;

                // If a spawn returns null, the method returns at once. The remaining loots are
                // skipped and OpenUI() at the end is not reached.
                GameObject chestItem = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestItem_New, mView.mRewardGird.transform);
                if (chestItem == null)
                {
                    LogListener.LogError("加载 [" + GUIBridge.UI_ChestItem_New + "] 失败");
                    return;
                }

                WelbeDex.Classes.DataDesc.Serialize.Goods curGoods = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
                // The fetched goods gets its Count overwritten with the loot amount before it is
                // displayed.
                curGoods.Count = amount;

                UI_ChestItemNew_Logic itemLogic = chestItem.AddComponent<UI_ChestItemNew_Logic>();
                // Tracked so that ClosedUI can destroy every spawned widget.
                mItemList.Add(itemLogic);
                itemLogic.OpenUI(curGoods, 1f);
            }

            //更新战利品的位置
            mView.mRewardGird.Reposition();
            // Centres the row on x with offset -(n-1)/2 * cellWidth. E.g. 3 loots with cellWidth
            // 100 give -100, so cells at 0, 100 and 200 end up at -100, 0 and 100; y is fixed at
            // 52.
            float posOffset = (0 - (reward.Loots.Length - 1) / 2f) * mView.mRewardGird.cellWidth;
            mView.mRewardGird.transform.localPosition = new Vector3(posOffset, 52f, 0f);
        }

        OpenUI();
    }

    public override void ClosedUI(float delayTime = 0)
    {
        for (int i = 0; i < mItemList.Count; ++i)
        {
            UI_ChestItemNew_Logic item = mItemList[i];
            Destroy(item.gameObject);
        }
        mItemList.Clear();

        base.ClosedUI(delayTime);
    }

    void _OnScreenClickDelegate(GameObject btn)
    {
        if (mState == State.Info)
        {
            if (mHasRewards == false)
            {
                if (mClosedDelegate != null)
                {
                    mClosedDelegate(btn);
                }
            }
            else
            {
                // The state changes before the tweens start, so the next click takes the Reward
                // branch and closes.
                mState = State.Reward;
                for (int i = 0; i < mItemList.Count; ++i)
                {
                    UI_ChestItemNew_Logic item = mItemList[i];
                }
                // A new TweenPosition is added on each transition. Info moves on x from 0 to -1000
                // while reward moves from 1000 to 0, both over 0.3 seconds.
                TweenPosition tpInfo = mView.mInfo.AddComponent<TweenPosition>();
                TweenPosition tpReward = mView.mReward.AddComponent<TweenPosition>();
                tpInfo.duration = 0.3f;
                tpInfo.from = new Vector3(0f, 0f, 0f);
                tpInfo.to = new Vector3(-1000f, 0f, 0f);
                tpReward.duration = 0.3f;
                tpReward.from = new Vector3(1000f, 0f, 0f);
                tpReward.to = new Vector3(0f, 0f, 0f);

                tpInfo.PlayForward();
                tpReward.PlayForward();
            }
        }
        else if (mState == State.Reward)
        {
            if (mClosedDelegate != null)
            {
                mClosedDelegate(btn);
            }
        }
    }
}
