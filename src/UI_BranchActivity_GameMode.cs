/*
 * Shows the state of one challenge mode entry. InitState stores the ticket check, the cooldown end
 * and the activity end. GetState then picks one of three states, with cooldown taking priority
 * over missing tickets, and the matching Set method greys or whitens the artwork, dims the page
 * labels and shows the right text. UpdateState refreshes only the countdown text of the current
 * state and never changes mCurState, so leaving cooldown needs another InitState call. The
 * GameMode property returns the mode passed in.
 */
using UnityEngine;

public class UI_BranchActivity_GameMode : MonoBehaviour {

    /// <summary>
    /// 挑战模式
    /// </summary>
    private ModeState mCurState = ModeState.InActivity;

    private UI_BranchActivity_Logic.ChallengeGameMode mGameMode = UI_BranchActivity_Logic.ChallengeGameMode.Single;

    public UILabel Cost;//花费门票
    public UILabel ChallengeState;//挑战模式这时间不能用
    public UILabel CDTime;//CD时间
    public UISprite TicketIcon;//花费门票需要的icol

	public UITexture ModeTex;//模式图片

    /// <summary>
    /// 副本剩余开放时间
    /// </summary>
    public UILabel RemainActivityTime;

    public UILabel[] PageLabel;


    private bool mTicketEnough = false;
    private long mRefreshTime;
    //多人活动结束时间
    private long mActivityEndTime;
    //活动剩余时间的key值
    private static int multipleActivitiesRemainTimeStringKey = 920420012;
    /// <summary>
    /// SetInCdState and UpdateState use this key for Single mode and the key above for every other
    /// mode.
    /// </summary>
    private static int singleActivitiesRemainTimeStringKey = 920420070;

    /// <summary>
    /// 初始化组队模式
    /// </summary>
    /// <param name="gameMode"></param>
    /// <param name="cost"></param>
    /// <param name="curTicket"></param>
    /// <param name="refreshTime"></param>
    public void InitState(UI_BranchActivity_Logic.ChallengeGameMode gameMode, 
        int cost,int curTicket,long refreshTime,long activityEndTime)
    {
        Cost.text = cost + "";
        mGameMode = gameMode;
        mRefreshTime = refreshTime;
        mActivityEndTime = activityEndTime;
        // The sign of cost is ignored: -30 with 20 tickets is not enough, while 20 with 20 is. The
        // label still shows the cost as given.
        mTicketEnough = Mathf.Abs(cost) <= curTicket;
        mCurState = GetState();
        // Colours are reset to white first, and the cooldown and ticket states then grey them
        // again.
        ModeTex.color = Color.white;
        TicketIcon.color = Color.white;
        Cost.color = Color.white;
        if(mCurState == ModeState.WaitForOpen)//CD中
        {
            SetInCdState();
        }
        else if(mCurState == ModeState.LackTicket)//门票不够
        {
            SetLackTicketState();
        }
        else if(mCurState == ModeState.InActivity)//开放中
        {
            SetInActivityState();
        }

    }


    /// <summary>
    /// 获取状态
    /// </summary>
    /// <returns></returns>
    private ModeState GetState()
    {
        ModeState state = ModeState.InActivity;
        // A refresh time equal to the server time still counts as cooldown. The ticket check
        // applies only after the cooldown has ended.
        if (mRefreshTime >= GameClient.ServerTime)
        {
            state = ModeState.WaitForOpen;
        }
        else if (!mTicketEnough)
        {
            state = ModeState.LackTicket;
        }
        else
        {
            state = ModeState.InActivity;
        }
        return state;
    }

    /// <summary>
    /// 设置CD状态
    /// </summary>
    private void SetInCdState()
    {
        int timeKey = mGameMode == UI_BranchActivity_Logic.ChallengeGameMode.Single ? singleActivitiesRemainTimeStringKey :
                        multipleActivitiesRemainTimeStringKey;
        //挑战模式武器库道具CD剩余时间:
        //冷却时间剩余时间:{0}
        string remainTime = GUIBridge.ConvertToTimeString(mRefreshTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
        // The grey is 122/255 on each colour channel with full alpha, about 0.48.
        ModeTex.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        TicketIcon.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        Cost.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        CDTime.text = LTLocalization.Get(timeKey, remainTime);
        CDTime.gameObject.SetActive(true);
        RemainActivityTime.gameObject.SetActive(false);
        ChallengeState.gameObject.SetActive(false);
        mCurState = ModeState.WaitForOpen;
        // Page labels drop to 20% opacity in both unavailable states and return to full opacity in
        // SetInActivityState.
        for (int i = 0; i < PageLabel.Length; i++)
        {
            PageLabel[i].alpha = 0.2f;
        }
    }


    /// <summary>
    /// 设置没有门票状态
    /// </summary>
    private void SetLackTicketState()
    {
        CDTime.gameObject.SetActive(false);
        ChallengeState.gameObject.SetActive(true);
        ModeTex.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        TicketIcon.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        Cost.color = new Color(122 / 255.0f, 122 / 255.0f, 122 / 255.0f, 255 / 255.0f);
        ChallengeState.text = LTLocalization.Get(920420016);//挑战门票不足
        for (int i = 0; i < PageLabel.Length;i++)
        {
            PageLabel[i].alpha =0.2f;
        }
    }



    /// <summary>
    /// 设置活动中状态
    /// </summary>
    private void SetInActivityState()
    {
        
        ChallengeState.gameObject.SetActive(false);
        CDTime.gameObject.SetActive(false);

        ModeTex.color  = Color.white;
        TicketIcon.color  = Color.white;
        Cost.color = Color.white;
        for (int i = 0; i < PageLabel.Length; i++)
        {
            PageLabel[i].alpha = 1f;
        }

        // Only multiplayer modes show how long the activity stays open; single mode hides that
        // label.
        if (mGameMode == UI_BranchActivity_Logic.ChallengeGameMode.Single)//单人
        {
            RemainActivityTime.gameObject.SetActive(false);
        }
        else//多人
        {
            RemainActivityTime.gameObject.SetActive(true);
            // The remaining time is formatted from the activity end time and the server time as
            // hours, minutes and seconds.
            RemainActivityTime.text = LTLocalization.Get(920420069,
                                                GUIBridge.ConvertToTimeString(mActivityEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
        }
    }

    /// <summary>
    /// 时间刷新
    /// </summary>
    public void UpdateState()
    {
        if (mCurState == ModeState.InActivity)
        {
            // Once the end time is reached, the last text stays and the state is not changed here.
            if (mActivityEndTime > GameClient.ServerTime)
            {
                RemainActivityTime.text = LTLocalization.Get(920420069,
                                                GUIBridge.ConvertToTimeString(mActivityEndTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
            }
        }
        else if (mCurState == ModeState.WaitForOpen)
        {
            // The check is strictly greater, so the last countdown text stays once the refresh
            // time is reached.
            if (mRefreshTime > GameClient.ServerTime)
            {
                int timeKey = mGameMode == 
                    UI_BranchActivity_Logic.ChallengeGameMode.Single?singleActivitiesRemainTimeStringKey:
                    multipleActivitiesRemainTimeStringKey;
                //挑战模式武器库道具CD剩余时间:
                //冷却时间剩余时间:{0}
                string remainTime = GUIBridge.ConvertToTimeString(mRefreshTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                CDTime.text = LTLocalization.Get(timeKey, remainTime);
            }
        }
    }

    /// <summary>
    /// 这种挑战模式
    /// </summary>
    public UI_BranchActivity_Logic.ChallengeGameMode GameMode
    {
        get
        {
            return mGameMode;
        }
    }



    /// <summary>
    /// The enum is private, so callers see only the resulting visuals, not the state value.
    /// </summary>
    private enum ModeState
    {
        /// <summary>
        /// 开放中
        /// </summary>
        InActivity,
        /// <summary>
        /// CD中
        /// </summary>
        WaitForOpen,
        /// <summary>
        /// 门票不够
        /// </summary>
        LackTicket,
    }
}
