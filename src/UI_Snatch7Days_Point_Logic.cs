/*
 * Drives one point on a board: a circle background and an optional chest icon whose sprites follow
 * the point's explore state, plus a reward tip that pops up and later hides itself. OpenUI must
 * run first, because it caches the view that every other member reads through mView.
 * UpdatePointInfo and SwitchExploreState pick the sprites from the explore state together with the
 * view's PointRewardsState. GetRewardTips starts iTween animations, and the move's oncomplete
 * message calls HideGetRewardTips by name. That call arms a timer that Update polls until the tip
 * and the reward name are hidden.
 */
using System;
using System.Collections;
using Random = UnityEngine.Random;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;



public class UI_Snatch7Days_Point_Logic : MonoBehaviour
{
    #region private var

    /// <summary>
    /// Seconds counted since HideGetRewardTips armed the delayed hide, compared against mAnimLength
    /// in Update.
    /// </summary>
    private float mTimer;
    private float mAnimLength;
    /// <summary>
    /// While false, Update does nothing. HideGetRewardTips sets it and Update clears it once the
    /// timer expires.
    /// </summary>
    private bool  mDelayHideTips;

    private UI_Snatch7Days_Collection_Logic mMushroom;
    private UI_Snatch7Days_Point_View       mView;
    
    /// <summary>
    /// The "Big" background names are used when the view's PointRewardsState is WithReward, and the
    /// "Small" ones otherwise. The chest names go on ChestIcon.
    /// </summary>
    private string mExploredBigBG = "duobao6";
    private string mExploredSmallBG = "duobao4";
    private string mUnexploreBigBG = "duobao5";
    private string mUnexploreSmallBG = "duobao3";
    private string mOpenChest = "baoxiang2";
    private string mUnopenChest = "baoxiang1";

    #endregion

    #region public var or enum

    public enum ExploreState { Explored, Unexplored}
    public enum RewardsState { WithReward, WithoutReward}

    #endregion

    #region public method

    /// <summary>
    /// The press handler is attached to CircleBG, so presses anywhere on the background reach the
    /// caller.
    /// </summary>
    public void OpenUI(PointInfo info, UIEventListener.BoolDelegate pressDelegate)
    {
        mView = gameObject.GetComponent<UI_Snatch7Days_Point_View>();

        UpdatePointInfo(info);
        UIEventListener.Get(mView.CircleBG.gameObject).onPress = pressDelegate;

    }


    public void UpdatePointInfo(PointInfo info)
    {
        // Final-position points return before any sprite is touched, so their visuals stay as they
        // were.
        if(info.IsFinalPos)
        {
            return;
        }

        if(info.ExploreState == ExploreState.Explored)
        {

            // For example, Explored with WithReward gives mExploredBigBG, and Explored with
            // WithoutReward gives mExploredSmallBG.
            mView.CircleBG.spriteName = mView.PointRewardsState == RewardsState.WithReward ? mExploredBigBG : mExploredSmallBG;

            if(mView.ChestIcon != null)
            {
                mView.ChestIcon.spriteName = mOpenChest;
                // Resizes the widget to the newly assigned sprite before its x offset is adjusted.
                mView.ChestIcon.MakePixelPerfect();


                Vector3 chestLocalPos = mView.ChestIcon.transform.localPosition;
                // The open chest sits centred at x = 0 and the closed one at x = 4. The y and z
                // values are kept.
                chestLocalPos.x = 0f;
                mView.ChestIcon.transform.localPosition = chestLocalPos;
            }
        }
        else if(info.ExploreState == ExploreState.Unexplored)
        {
            mView.CircleBG.spriteName = mView.PointRewardsState == RewardsState.WithReward ? mUnexploreBigBG : mUnexploreSmallBG;

            if (mView.ChestIcon != null)
            {
                mView.ChestIcon.spriteName = mUnopenChest;
                mView.ChestIcon.MakePixelPerfect();

                Vector3 chestLocalPos = mView.ChestIcon.transform.localPosition;
                chestLocalPos.x = 4f;
                mView.ChestIcon.transform.localPosition = chestLocalPos;
            }
        }
        mView.CircleBG.MakePixelPerfect();
    }
    #endregion

    #region private method

    /// <summary>
    /// Polls the delayed hide once per frame. At 0.02 s per frame, the 1.5 s hold ends after about
    /// 75 frames.
    /// </summary>
    protected void Update()
    {
        if(mDelayHideTips)
        {
            mTimer += Time.deltaTime;

            if(mTimer >= mAnimLength)
            {
                mDelayHideTips = false;
                mView.GetRewardTips.SetActive(false);

                // The name label is hidden only for points that carry a reward.
                if (mView.PointRewardsState == RewardsState.WithReward)
                {
                    mView.RewardsName.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion

    #region public method extend
    /// <summary>
    /// Uses the same sprite choice as UpdatePointInfo, but it ignores IsFinalPos and leaves the
    /// chest's x offset wherever it was last set.
    /// </summary>
    public void SwitchExploreState(ExploreState newState)
    {
        if(newState == ExploreState.Explored)
        {
            mView.CircleBG.spriteName = mView.PointRewardsState == RewardsState.WithReward ? mExploredBigBG : mExploredSmallBG;

            if (mView.ChestIcon != null)
            {
                mView.ChestIcon.spriteName = mOpenChest;
                mView.ChestIcon.MakePixelPerfect();
            }
        }
        else if(newState == ExploreState.Unexplored)
        {
            mView.CircleBG.spriteName = mView.PointRewardsState == RewardsState.WithReward ? mUnexploreBigBG : mUnexploreSmallBG;

            if (mView.ChestIcon != null)
            {
                mView.ChestIcon.spriteName = mUnopenChest;
                mView.ChestIcon.MakePixelPerfect();
            }
        }

        mView.CircleBG.MakePixelPerfect();
    }

    /// <summary>
    /// Acts only when goods is non-null and the view has a reward icon. The tip's scale is zeroed
    /// so it stays invisible until GetRewardTips animates it. The texture arrives later in the
    /// callback, and a null texture leaves the previous one in place.
    /// </summary>
    public void InitRewards(Goods goods)
    {
        if(goods != null && mView.GetRewardIcon != null)
        {
            mView.GetRewardTips.transform.localScale = Vector3.zero;

            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, (tex) =>
            {
                if (tex != null)
                {
                    mView.GetRewardIcon.mainTexture = tex;
                }
            });

            mView.RewardsName.text = goods.Name;
            mView.RewardsName.gameObject.SetActive(true);
        }
    }

    public void GetRewardTips()
    {
        if(mView.GetRewardTips == null)
        {
            return;
        }

        // Resetting position and scale first makes each call animate from the origin, even if an
        // earlier animation moved the tip.
        mView.GetRewardTips.transform.localScale    = Vector3.zero;
        mView.GetRewardTips.transform.localPosition = Vector3.zero;

        mView.GetRewardTips.SetActive(true);

        Hashtable hashtable = new Hashtable();

        // The tip rises 75 local units over 0.5 s while it scales to 1.5 over 0.4 s. The two
        // tweens run together.
        hashtable.Add("position", Vector3.up * 75f);
        hashtable.Add("islocal", true);
        hashtable.Add("time", 0.5f);
        hashtable.Add("easetype", iTween.EaseType.easeOutCubic);
        // iTween calls this method by its name on gameObject, so renaming HideGetRewardTips breaks
        // the hide chain.
        hashtable.Add("oncomplete", "HideGetRewardTips");
        hashtable.Add("oncompletetarget", gameObject);
        iTween.MoveTo(mView.GetRewardTips, hashtable);

        Hashtable hashtableScale = new Hashtable();
        hashtableScale.Add("scale", Vector3.one * 1.5f);
        hashtableScale.Add("time", 0.4f);
        hashtableScale.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(mView.GetRewardTips, hashtableScale);
    }

    /// <summary>
    /// Arms the 1.5 s hold. Added to the 0.5 s move, the tip stays visible for about 2 s in total.
    /// </summary>
    private void HideGetRewardTips()
    {
        mDelayHideTips = true;
        mTimer = 0f;
        mAnimLength = 1.5f;
    }

    #region final point

    public void SimplifyFinalPoint()
    {
        mView.FinalPointInfo.SetActive(false);
    }

    /// <summary>
    /// Also resets the point's own scale to one before the final-point info is shown again.
    /// </summary>
    public void RecoverFinalPoint()
    {
        transform.localScale = Vector3.one;

        mView.FinalPointInfo.SetActive(true);
    }

    #endregion

    #endregion

    /// <summary>
    /// Input for OpenUI and UpdatePointInfo. Only ExploreState and IsFinalPos are read in this
    /// class.
    /// </summary>
    public class PointInfo
    {
        public int Index;
        public int RewardId;
        public ExploreState ExploreState;
        public bool IsFinalPos;
    }
}
