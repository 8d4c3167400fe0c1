/*
 * Base for timed multiplayer activities. It holds the game stage, deadlines compared with server
 * time, and a player ranking shown by the activity view. Each GameCunntDown call during the ready
 * phase sends the remaining seconds to the view on every third frame. Once mReadyOverTime has
 * passed, the call switches to Playing instead. Ranking uses RankData.CompareTo for order and
 * GetAppraiseLv to map a score onto the thresholds in mAppraiseRequest.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public abstract class MultiActivityApp : MultiApp
{
    public enum MultiGameStage
    {
        PreGame,
        Ready,
        CountDown,
        Playing,
        Settlement
    }

    protected MultiActivity mActivityConf;

    protected long mGameTime;//游戏时间
    protected long mGameOverTime;
    protected long mReadyOverTime;

    protected float mAssistCount;

    protected UI_MultiActivity_Logic mMultiActivityView;

    /// <summary>
    /// Score thresholds, searched from index 0; GetAppraiseLv returns the first index the score
    /// meets.
    /// </summary>
    protected int[] mAppraiseRequest;

    protected MultiActivityApp.MultiGameStage mGameStage;
    protected MultiActivityApp.RankData mPlayerRankData;
    protected List<MultiActivityApp.RankData> mPlayerRankList = new List<MultiActivityApp.RankData>();

    protected int mControllerPlayerIndex = 0;

    public class RankData : System.IComparable
    {
        public int value;
        public int level;
        public MultiController PlayerController;

        public long ChangeTime;

        public bool IsDecreBlood;

        public RankData() { }

        #region IComparable 成员

        /// <summary>
        /// Orders by value, highest first. On equal values, this entry's IsDecreBlood decides the
        /// tiebreak: set means a later ChangeTime comes first, unset means an earlier one does. For
        /// example, A (10, time 5) and B (10, time 3) with the flag unset sort B before A. The cast
        /// throws for any object that is not a RankData.
        /// </summary>
        public int CompareTo(object obj)
        {
            int code = 0;
            MultiActivityApp.RankData rData = (MultiActivityApp.RankData)obj;
            if (this.value > rData.value)
            {
                code = -1;
            }
            else if (this.value < rData.value)
            {
                code = 1;
            }
            else if (IsDecreBlood)
            {
                //这里是ChangeTime倒序排列所以大的在前
                if (this.ChangeTime < rData.ChangeTime)
                {
                    code = 1;
                }
                else if (this.ChangeTime > rData.ChangeTime)
                {
                    code = -1;
                }
            }
            else
            {
                if (this.ChangeTime < rData.ChangeTime)
                {
                    code = -1;
                }
                else if (this.ChangeTime > rData.ChangeTime)
                {
                    code = 1;
                }
            }

            return code;
        }

        #endregion
    }

    protected override void Awake()
    {
        base.Awake();

        mResNode = new GameObject("ResNode");

        mGameStage = MultiGameStage.PreGame;
    }

    public override void OnLevelLoaded(GameObject root, ElvaZoEngine.Net.IPacket iPacket)
    {
        base.OnLevelLoaded(root, iPacket);
    }

    UI_BranchActivity_Logic mBranchActivityView;


    public virtual void StartGame()
    {
        if (mBranchActivityView != null)
        {
            mBranchActivityView.gameObject.SetActive(false);
            mBranchActivityView.ClosedUI();
            mBranchActivityView = null;
        }
     }

    /// <summary>
    /// Counts loading updates sent to the branch view, capped at the activity's Maxmember.
    /// </summary>
    int key = 0;
    protected void GameCunntDown()
    {
        // Milliseconds left until the ready phase ends, measured on the server clock.
        long time = mReadyOverTime - GameClient.ServerTime;
        
        if (time / 1000f >= 0)
        {
            if (Time.frameCount % 3 == 0)
            {
                float temp = time / 1000f;
                // Shows values between 0.3 and 1 s as 1 and values under 0.3 s as 0; other values
                // are truncated, so 2.7 s shows 2.
                if (temp < 1 && temp > 0.3f)
                {
                    temp = 1f;
                }
                else if (temp < 0.3f)
                {
                    temp = 0;
                }
                mMultiActivityView.ReadyCountDown((int)temp);
            }
        }
        else
        {
            // Entering Playing ends the ready phase, so any later call to this method runs this
            // branch again.
            mGameStage = MultiGameStage.Playing;
            mMultiActivityView.CloseReadyNode();

            mAssistCount = 0;
            mMultiActivityView.GameCountDown((int)mGameTime);
        }
    }

    public void S2C_MultiReady(int playerid,bool isdone)
    {
        if (mBranchActivityView != null && key < mActivityConf.Maxmember)
        {
            mBranchActivityView.UpdateActorLoading(key);
            key++;
        }

        if (isdone)
        {
            StartGame();
        }
    }

    protected void OnPlayerJoinActivity()
    {
    }

    protected RankData GetRankData(int index)
    {
        // Throws KeyNotFoundException if index is not a key in mPlayerList, and returns null if
        // the controller has no rank entry.
        MultiController player = mPlayerList[index];
        RankData data = null;
        for (int i = 0; i < this.mPlayerRankList.Count; i++)
        {
            data = mPlayerRankList[i];
            if (data.PlayerController == player)
            {
                return data;
            }
        }

        return null;
    }

    protected int GetRankLevel(int index, bool getRankNum=false)
    {
        MultiController player = mPlayerList[index];
        RankData data = null;
        int i = 0;
        for ( ; i < this.mPlayerRankList.Count; i++)
        {
            data = mPlayerRankList[i];
            if (data.PlayerController == player)
            {
                break;
            }
        }
        // If the player has no rank entry, i equals the list count.
        if (getRankNum)
        {
            return i;
        }
        return mMultiActivityView.GetRankLevel(i);
    }

    //本地玩家得分更新
    public void UpdateRakeList()
    {
        mPlayerRankData.level = GetAppraiseLv(mPlayerRankData.value);

        // Sorting uses RankData.CompareTo, so the local player's updated level is set before the
        // list is passed on.
        mPlayerRankList.Sort();
        mMultiActivityView.UpdateRankList(mPlayerRankList, mPlayerRankData);
    }

    /// <summary>
    /// 评价
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int GetAppraiseLv(int value)
    {
        int result = 0;

        // Example with thresholds {100, 60, 30}: a score of 70 gives 1. A score of 10 meets none
        // and gives the default 0.
        for (int i = 0; i < mAppraiseRequest.Length; i++)
        {
            if (value >= mAppraiseRequest[i])
            {
                result = i;
                break;
            }
        }


        return result;
    }

    /// <summary>
    /// Tears down the pathfinding object, resource node and follow camera, then runs the base
    /// cleanup.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mGridGraph != null)
        {
            mGridGraph = null;
        }
        if (mAStarPath != null)
        {
            GameObject.Destroy(mAStarPath.gameObject);
            mAStarPath = null;
        }
        if (mResNode != null)
        {
            Destroy(mResNode);
            this.mResNode = null;
        }

        if (mFollowCamera != null)
        {
            mFollowCamera.mFollowState = false;
            mFollowCamera.StopAllCoroutines();
            GameObject.Destroy(mFollowCamera);
            mFollowCamera = null;
        }

        base.OnDestroy();

    }
}
