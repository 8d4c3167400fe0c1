/*
 * Runs one jar in a multiplayer dungeon, from spawning through the break and any reward to
 * cleanup. Visible spawns the jar, and StartCoverAnimation puts it in Cover. In Cover, Doing
 * switches between an animation taken from the MultiDungeonsApp pool and the default one, and
 * hands each taken name back to the pool. Beging registers the small-event packet handler and
 * starts the break effect. When the packet names another player, only the break plays. When it
 * names the local player, the loot is split, the treasure count is updated and a chain runs:
 * optional dialogue, then reward UI, extra item, treasure pieces and End.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Helper;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;

/// <summary>
/// 多人玩法中的小事件(罐子);
/// </summary>
public class MultiSmallEventBehaviour : EventBehaviour
{
    public float IdleTime = 10f;

    private UnityEngine.GameObject mSmallEventObj; // 小事件模型;
    private UI_SmallEvent_Logic mSmallEventView;

    private bool mIsTogatherEvent;   // 采集事件;
    /// <summary>
    /// Starts as the event's Coefficient. The server packet overwrites it with the coin or vigor
    /// count, and RewardsEnterUI rounds it for the tip.
    /// </summary>
    private float mTogatherNum;      // 采集事件 - 掉落物的数量;

    private bool mHasExtraReward;       // 是否有额外奖励;
    private UnityEngine.GameObject mExtraRewardEffect;  //额外奖励后带出的宝箱

    private GameObject mEventJarObj;    // 罐子模型;
    private TSprite mSprite;

    private Goods mExtraGoods;           // 额外的掉落信息;
    private enum State
    {
        Init,
        Cover,
        Discover,
        Broken,
    };
    /// <summary>
    /// Moves from Init to Cover in StartCoverAnimation, then to Discover or Broken when the server
    /// packet arrives. Doing only works in Cover.
    /// </summary>
    private State mBehaviourState = State.Init;
    private enum CoverAniState
    {
        Idle,
        Playing,

    };
    private GameObject mJarBreakAnimation;
    private bool mHasTreasurePiece = false;
    /// <summary>
    /// Playing while an animation taken from the pool loops; Idle while the default animation
    /// loops.
    /// </summary>
    private CoverAniState mCoverState = CoverAniState.Idle;

    /// <summary>
    /// When this differs from the default animation, it was taken from the app pool and must be
    /// handed back through AddSmallEventAnimation. Doing and the break coroutine both do this.
    /// </summary>
    private string mPlayingName;
    /// <summary>
    /// Seconds left in the current cover phase: a random 5 to 10 after taking a pooled name or
    /// after handing one back, or RequestTime when the pool was empty.
    /// </summary>
    private float mWaitTime;
    private float RequestTime = 10;
    private bool mStartPlayAnimUpdate = false;

    private GameObject mBrokenEffect;
    /// <summary>
    /// Holds the server's treasure count only when it is higher than the app's.
    /// PickUpDropFinishDelegate pushes it to the app.
    /// </summary>
    private int mCurrentTreasureNum = 0; //跟随服务器的提示

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        // Seeds the gathered amount before any server packet; a coin or vigor loot entry later
        // replaces it.
        mTogatherNum = e.Coefficient;
    }

    protected override void Awake()
    {
        mBehaviourState = State.Init;
        mCoverState = CoverAniState.Idle;
    }

    public void StartCoverAnimation()
    {
        // mStartPlayAnimUpdate is set only here, so the jar takes pooled animations only after
        // this call. Visible must have spawned the jar first, or UpdateCoverAnimtion returns
        // without playing anything.
        mBehaviourState = State.Cover;
        mStartPlayAnimUpdate = true;
        UpdateCoverAnimtion();
    }

    public override void Visible()
    {
        // The guard stops a second spawn while the jar exists.
        if (null != mEventJarObj) { return; }

        // Smoke plays only while the event is not yet Delay. The event is marked Delay at the end
        // of this method, so a later respawn skips the smoke. The effect is destroyed after 3
        // seconds.
        if (Serialize.BaseEvent.EState.Delay != mEvent.State)
        {
            GameObject objEffect = GUIBridge.Instance.CreatEffect("Fx_smoke_small");
            if (null != objEffect)
            {
                objEffect.transform.parent = transform;
                objEffect.transform.position = mEvent.Position;
                Destroy(objEffect, 3);
            }
        }

        // The jar model is the asset in the jar bundle named after the event's DescObject Name,
        // parented to this behaviour.
        mEventJarObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_jar", (mEvent as DescObject).Name, transform);

        if (null != mEventJarObj)
        {
            mEventJarObj.transform.localScale = Vector3.one;

            mSprite = mEventJarObj.GetComponentInChildren<TSprite>();
        }

        mEvent.State = Serialize.BaseEvent.EState.Delay;
    }
    private void UpdateCoverAnimtion()
    {
        if (null == mEventJarObj) { return; }
        // With a non-empty pool, the jar takes a name, loops it for 5 to 10 random seconds and
        // enters Playing. Otherwise it loops the default animation, keeps its cover state and asks
        // again after RequestTime seconds.
        if (mStartPlayAnimUpdate && (mBaseApp as MultiDungeonsApp).GetSmallEventCount() > 0)
        {
            mPlayingName = (mBaseApp as MultiDungeonsApp).GetSmallEventAnimation();
            mSprite.AnimationPlay(mPlayingName, true);
            mWaitTime = UnityEngine.Random.Range(5f, 10f);
            mCoverState = MultiSmallEventBehaviour.CoverAniState.Playing;
        }
        else
        {
            mWaitTime = RequestTime;
            mPlayingName = (mBaseApp as MultiDungeonsApp).GetDefaultAnimationName();
            mSprite.AnimationPlay(mPlayingName, true);
        }
    }

    public override void Doing()
    {
        if (mBehaviourState != State.Cover || null == mEventJarObj) return;
        // Example: in Playing with 0.02 s left and a 0.033 s frame, the timer drops to -0.013. The
        // name goes back to the pool and the default animation loops for a new 5 to 10 seconds in
        // Idle.
        if (mCoverState == MultiSmallEventBehaviour.CoverAniState.Playing)
        {
            mWaitTime -= Time.deltaTime;
            if (mWaitTime > 0) return;
            mCoverState = MultiSmallEventBehaviour.CoverAniState.Idle;
            mWaitTime = UnityEngine.Random.Range(5f, 10f);
            (mBaseApp as MultiDungeonsApp).AddSmallEventAnimation(mPlayingName);
            mPlayingName = (mBaseApp as MultiDungeonsApp).GetDefaultAnimationName();
            mSprite.AnimationPlay(mPlayingName, true);

        }
        else if (mCoverState == MultiSmallEventBehaviour.CoverAniState.Idle)
        {
            // Counts down in Idle; when it reaches zero the pool is asked again.
            mWaitTime -= Time.deltaTime;
            if (mWaitTime <= 0)
            {
                UpdateCoverAnimtion();
            }
        }
    }

    public override void CheckRange(UnityEngine.Vector3 playerPos)
    {
    }

    public override bool Beging()
    {
        RegisterEventMessage();
        // The break starts locally with bySelf true, so it does not wait for the server packet.
        StartCoroutine(StartJarBreakAnimation(true));
        return true;
    }

    public void RegisterEventMessage()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTIDUNGEONS_SERVER, (short)ProtocolMultiDungeonsInter.MULTDUNG_SMALLEVENT, S2C_MultiDungeonsSmallEvent);
    }

    /// <summary>
    /// Unless the jar is already Broken, spawns the effect named "Fx_" plus the event name at the
    /// jar and waits 0.1 s. It then hands back any pooled name and destroys the jar. With bySelf,
    /// it waits 0.9 s, sinks the effect for 0.5 s, waits 0.6 s and destroys it, about 1.6 s in all.
    /// </summary>
    private IEnumerator StartJarBreakAnimation(bool bySelf)
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;

        // 如果别人破坏了罐子，则需要发一个摧毁特效;
        if (mBehaviourState != State.Broken)
        {
            if (null != mEventJarObj)
            {
                mJarBreakAnimation = GUIBridge.Instance.CreatEffect("Fx_" + (mEvent as DescObject).Name, mEventJarObj.transform.position, UnityEngine.Quaternion.identity, transform);
                if (null != mJarBreakAnimation)
                {
                    mJarBreakAnimation.transform.localScale = UnityEngine.Vector3.one;
                }
            }
            yield return new UnityEngine.WaitForSeconds(0.1f);
            if (null != mEventJarObj)
            {
                // The default animation did not come from the pool, so only a taken name is handed
                // back.
                if (mPlayingName != app.GetDefaultAnimationName())
                {
                    app.AddSmallEventAnimation(mPlayingName);
                }
                mEventJarObj.SetActive(false);
                UnityEngine.Object.Destroy(mEventJarObj);
                mEventJarObj = null;



            }
        }

        if (bySelf && null != mJarBreakAnimation)
        {
            yield return new WaitForSeconds(0.9f);
            // The target is the effect's current local position plus Vector3.down, one unit lower.
            // The 0.6 s wait that follows covers the 0.5 s tween before the effect is destroyed.
            var tweenHash = iTween.Hash("time", 0.5f, "islocal", true, "position", mJarBreakAnimation.transform.localPosition + Vector3.down
                , "easetype", iTween.EaseType.linear);

            iTween.MoveTo(mJarBreakAnimation, tweenHash);
            yield return new WaitForSeconds(0.6f);
            Destroy(mJarBreakAnimation);
            mJarBreakAnimation = null;

        }

    }

    public void S2C_MultiDungeonsSmallEvent(System.IO.BinaryReader ios)
    {
        NetPacket.MultiDungeonsSmallEvent lol_packet_mds = ProtocolBridge.Instance.MultiDungeonsSmallEvent(ios);
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        // The packet's player index is compared with the local controller's to decide whether this
        // client found the jar.
        int idx = lol_packet_mds.S_PlayerIdx;
        int playerIdx = app.Controller.PlayerIdx;
        // Cleared so that only this packet decides whether the treasure-piece UI shows.
        mHasTreasurePiece = false;

        mBehaviourState = State.Discover;
        if (idx != playerIdx)
        {
            if (mBehaviourState == State.Broken) { return; }
            // Another player's discovery uses bySelf false: the jar breaks, but the effect is not
            // sunk or destroyed by the coroutine.
            StartCoroutine(StartJarBreakAnimation(false));
            mBehaviourState = State.Broken;
        }
        else //是自己发现;
        {
            SmallEvent smallEvent = mEvent as SmallEvent;
            //============
            //加载宝箱中的物品
            //========================================

            if (null != lol_packet_mds.S_Chest)
            {
                //不可重叠的物品，在这里强行切割;
                List<Serialize.Goods> newGoods = new List<Serialize.Goods>();

                for (int i = 0; i < lol_packet_mds.S_Chest.Loots.Length; i++)
                {
                    // Each loot becomes a fresh goods copy looked up by its Idx, with the packet's
                    // Amount as its count. Loots with no matching goods are skipped.
                    Serialize.Goods it = Serialize.Goods.GoodsFetcher.GetGoodsCopy((lol_packet_mds.S_Chest.Loots[i] as DescObject).Idx);

                    if (null != it)
                    {
                        int count = lol_packet_mds.S_Chest.Loots[i].Amount;
                        it.Count = count;

                        newGoods.Add(it);
                    }
                }

                //目前掉落箱里的东西是采集的金币或者体力，和额外物品的掺和;
                for (int i = 0; i < newGoods.Count; i++)
                {
                    Serialize.Item it = newGoods[i] as Serialize.Item;
                    // Any item that is not coin or vigor becomes the extra reward, and the last
                    // one wins. A coin or vigor entry sets the gathered amount. Example: coin 50
                    // and one other item give mTogatherNum 50 and that item as mExtraGoods.
                    if (it.IType != Serialize.Item.Type.COIN && it.IType != Serialize.Item.Type.VIGOR)
                    {
                        mExtraGoods = newGoods[i];
                        mHasExtraReward = true;
                    }
                    else
                    {
                        mTogatherNum = newGoods[i].Count;
                    }
                }
                //=================
                // 掉落箱中的物品;
                //=================
                app.AddDropList(lol_packet_mds.S_Chest);
            }

            // Example: app count 2 and packet 3 gives 3 and the piece UI. Packet 2 changes nothing
            // and leaves mHasTreasurePiece false.
            if (lol_packet_mds.S_TreasureNum > app.CurrentTreasureNum)
            {

                mCurrentTreasureNum = lol_packet_mds.S_TreasureNum;
                app.CurrentTreasureNum = (mCurrentTreasureNum);

                mHasTreasurePiece = true;
            }

            // The app drops this behaviour and checks settlement before any reward UI opens.
            app.RemoveEventBehaviour(Id);
            app.CheckSettlementState();
            //遵循小事件对话框优先原则
            if (mEvent.TriggerDialogIdx > 0)
                GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, PickUpDrop, false, false);
            else
                PickUpDrop(null);



        }

    }

    /// <summary>
    /// Builds one line: the player's gold, vigor and fragment totals, then "idx:amount | " for each
    /// drop, in order.
    /// </summary>
    void PrintRewardLog(GoodsToDrop[] drops)
    {
        //奖励log;
        string rewardLog = "Gold:" + PlayerPrefsBridge.Instance.Gold + ", Vigor:" + PlayerPrefsBridge.Instance.Vigor + ", Fragment:" + PlayerPrefsBridge.Instance.Fragment + " | ";

        for (int i = 0; i < drops.Length; i++)
        {
            rewardLog += (drops[i] as DescObject).Idx + ":" + drops[i].Amount + " | ";
        }
        LogListener.Log("掉落奖励  " + rewardLog);
    }

    void PickUpDrop(GameObject btn)
    {
        // The button argument is ignored. The method only matches the callback signature used by
        // the dialogue and UI.
        StartCoroutine(PickUpDropCoroutine());
    }

    IEnumerator PickUpDropCoroutine()
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        // 基础奖励是什么呢,银币，体力，碎片;
        GameObject uiSmallEvent = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
        if (null != uiSmallEvent)
        {
            mSmallEventView = uiSmallEvent.AddComponent<UI_SmallEvent_Logic>();
            mSmallEventView.OpenUI();
            mSmallEventView.GetRewrds((mEvent as SmallEvent).Type, transform.position, 0.0f, RewardsEnterUI);
            yield return new WaitForSeconds(2.8f);

            if (mHasExtraReward)
            {
                GameObject uiEmblemBosh = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
                if (null != uiEmblemBosh)
                {
                    mSmallEventView = uiEmblemBosh.AddComponent<UI_SmallEvent_Logic>();
                    mSmallEventView.OpenUI();
                    mSmallEventView.GetReward(app.Controller.transform, mExtraGoods, ShowTreasurePiecesUI);
                }
            }
            else if (mHasTreasurePiece)
            {
                ShowTreasurePiecesUI(null);
            }
            else
            {
                End();
            }
        }
        else
        {
            // When the view cannot open, the tip and sound still play. Extra-item and
            // treasure-piece UI are skipped and the jar ends at once.
            RewardsEnterUI();

            End();
        }
        yield return null;
    }

    void ShowTreasurePiecesUI(GameObject btn)
    {
        // This is also the extra-item view's callback, so it must check for a piece itself. It
        // ends directly when there is none.
        if (mHasTreasurePiece)
        {
            GameObject uiEmblemBosh = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
            if (null != uiEmblemBosh)
            {
                MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;

                mSmallEventView = uiEmblemBosh.AddComponent<UI_SmallEvent_Logic>();
                mSmallEventView.OpenUI();
                mSmallEventView.GetMapTreasurePieces(app.Controller.transform, Vector3.zero, PickUpDropFinishDelegate);
            }
            else
            {
                // When the piece view cannot open, the count is still pushed to the app before
                // ending.
                PickUpDropFinishDelegate(null);
            }
        }
        else
        {
            End();
        }
    }

    void PickUpDropFinishDelegate(GameObject btn)
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        app.UpdateTreasureNum(mCurrentTreasureNum);
        End();
    }

    /// <summary>
    /// 展示奖励UI,加载相关的video,dialog之类的东东;
    /// </summary>
    public void RewardsEnterUI()
    {
        string music = string.Empty;

        // COIN events show a gold tip with the coin sound. Every other type shows a vigor tip with
        // the water sound. Example: mTogatherNum 12.6 shows 13.
        if ((mEvent as SmallEvent).Type == SmallEvent.SEvent.COIN)
        {
            music = "D_getcoin";
            GUIBridge.Instance.TopController.MyVeiw.ShowAddTips(UI_Top_Logic.TipsType.Gold, Mathf.RoundToInt(mTogatherNum), 0);
        }
        else
        {
            music = "D_getwater";
            GUIBridge.Instance.TopController.MyVeiw.ShowAddTips(UI_Top_Logic.TipsType.Vigor, Mathf.RoundToInt(mTogatherNum), 0);
        }
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, music, false, 1f);
    }

    public override void End()
    {
        // End has no work beyond Destroy.
        Destroy();
    }

    // 强制销毁(防止GC警告);
    public override void Destroy()
    {
        // Each reference is cleared after use, so calling Destroy again from OnDestroy skips what
        // is already gone. Only the view held last is closed.
        if (null != mSmallEventView)
        {
            mSmallEventView.ClosedUI(0f);
            mSmallEventView = null;
        }

        if (null != mSmallEventObj)
        {
            UnityEngine.Object.Destroy(mSmallEventObj);
            mSmallEventObj = null;
        }

        if (null != mEventJarObj)
        {
            UnityEngine.Object.Destroy(mEventJarObj);
            mEventJarObj = null;
        }

        if (null != mExtraRewardEffect)
        {
            UnityEngine.Object.Destroy(mExtraRewardEffect);
            mExtraRewardEffect = null;
        }

        // The event's ground object is destroyed too, but mEvent keeps its reference.
        if (null != mEvent.Ground)
        {
            UnityEngine.Object.Destroy(mEvent.Ground);
        }
    }

    void OnDestroy()
    {
        // Runs the same cleanup when Unity destroys the GameObject by some other path.
        Destroy();
    }

    public bool GetSmallEventHasExtraReward()
    {
        return mHasExtraReward;
    }
}
