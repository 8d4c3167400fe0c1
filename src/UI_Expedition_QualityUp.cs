/*
 * Fills one expedition task card from an UpHeroBotting record and keeps its countdown running.
 * InitTask binds the three button callbacks, finds the star sprites under the hero icon and fills
 * the labels. It loads the background and hero portrait asynchronously, then classifies the task
 * as not started (end time zero), running or finished and passes that to RefreshLayout, which
 * picks the visible widgets. Each frame, Update advances the progress bar and remaining-time label
 * from the shared mEndTime. Once server time reaches it, Update marks the task complete, shows the
 * completion tips and runs the callbacks in OnCompleteTaskList. That list is null until InitTask
 * runs, and each InitTask replaces it, so callbacks must be added after every InitTask call.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using System;
using System.Collections.Generic;

public class UI_Expedition_QualityUp : MonoBehaviour
{
    /// <summary>
    /// Callbacks that Update runs when the countdown finishes; every InitTask call recreates this
    /// list empty.
    /// </summary>
    private List<OnCompleteTask> mOnCompleteTask;
    public delegate void OnCompleteTask();

    public List<OnCompleteTask> OnCompleteTaskList
    {
        get
        {
            return this.mOnCompleteTask;
        }
    }
    public UI_ClipTexture HeroIcon;
    public UITexture BackGround;
    public UISprite[] QualityStars;
    public UILabel TaskName;
    public UILabel Difficulty;
    public UILabel SuccessRate;
    public GameObject StartTaskBtn;
    public UISlider ProgressSlider;
    public UILabel RemainsTime;
    public GameObject CompleteExpeditionTips;
    public UILabel TotalTime;
    public GameObject AddSpeedBtn;
    /// <summary>
    /// First entry of the task's HeroPos list, stored by InitTask.
    /// </summary>
    public int heroPos;
    /// <summary>
    /// Server-time instant at which the task ends; zero means not started, which both InitTask and
    /// Update rely on to skip the countdown.
    /// </summary>
    private long mEndTime;
    private UpHeroBotting mTaskData;
    /// <summary>
    /// Set once the end time has passed, by InitTask or Update; once true, Update stops ticking, so
    /// the completion callbacks fire at most once per InitTask.
    /// </summary>
    private bool mCompletedTask = false;
    /// <summary>
    /// Offset handed to HeroIcon.mDistance in InitTask.
    /// </summary>
    Vector3 mClipPos = new Vector3(0.4f, -0.0049f, 0f);

    public UpHeroBotting BotInfo
    {
        get
        {
            return this.mTaskData;
        }
    }

    public bool IsComplete
    {
        get
        {
            return this.mCompletedTask;
        }
    }

    /// <summary>
    /// canStart only matters when taskEndTime is zero, where it decides whether the start button is
    /// drawn enabled or deactivated; taskEndTime is compared directly with GameClient.ServerTime,
    /// so it must use the same unit.
    /// </summary>
    public void InitTask(UpHeroBotting taskInfo,bool canStart,long taskEndTime, UIEventListener.VoidDelegate startTaskDelegate, UIEventListener.VoidDelegate receiveTaskDelegate, UIEventListener.VoidDelegate addSpeedDelegate)
    {
        this.mOnCompleteTask = new List<OnCompleteTask>();
        UIEventListener.Get(this.StartTaskBtn).onClick = startTaskDelegate;
        UIEventListener.Get(this.CompleteExpeditionTips).onClick = receiveTaskDelegate;
        UIEventListener.Get(this.AddSpeedBtn).onClick = addSpeedDelegate;

        // Rebuilds QualityStars from the QualityStar children: slot i gets the first child whose
        // name contains the number i + 1, so slot 0 takes the first child whose name contains "1".
        // A slot with no matching child stays null, and if the QualityStar node is absent the
        // inspector-assigned array is kept.
        Transform star = HeroIcon.transform.Find("QualityStar");
        if (star != null)
        {
            this.QualityStars = new UISprite[star.childCount];
            for (int i = 0; i < QualityStars.Length; i++)
            {
                for (int j = 0; j < star.childCount; j++)
                {
                    if (star.GetChild(j).name.Contains(i + 1 + string.Empty))
                    {
                        QualityStars[i] = star.GetChild(j).GetComponent<UISprite>();
                        break;
                    }
                }
            }
        }
        HeroIcon.mDistance = mClipPos;
        this.TaskName.text = taskInfo.CrusadeTask.Name;
        
        this.mTaskData = taskInfo;
        // Requires HeroPos to hold at least one entry.
        heroPos = taskInfo.HeroPos[0];
        this.mEndTime = taskEndTime;
        this.TotalTime.text = GUIBridge.ConvertToTimeString(taskInfo.CrusadeTask.BotTime,0,false, GUIBridge.TimeFormat.HHMMSS);

        if (Difficulty != null)
        {
            Difficulty.text = LTLocalization.Get(920720036, GUIBridge.ConverToSABC(taskInfo.CrusadeTask.Level));
        }
        this.SuccessRate.text = LTLocalization.Get(920720039, taskInfo.CrusadeTask.Probability);
        // The background keeps its previous texture until the callback delivers a non-null one.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter, taskInfo.CrusadeTask.ResName, delegate(UnityEngine.Texture tex)
        {
            if (tex != null)
            {
                BackGround.mainTexture = tex;
            }
        });
        TaskName.MakePixelPerfect();
        // Stars are only laid out when the hero lookup succeeds; otherwise they keep whatever
        // state they already had.
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(taskInfo.CrusadeTask.HeroId);
        if (hero != null)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate(UnityEngine.Texture tex)
            {
                if (tex != null)
                {
                    HeroIcon.texture.mainTexture = tex;
                }
            });
           SetQualityStar(hero.SpriteQuality);
        }

        // A non-zero end time already reached means finished; a future end time means running,
        // with slider and label primed; zero means not started, leaving Ended false so
        // RefreshLayout shows the start button.
        this.mCompletedTask = false;
        bool Ended = false;
        if (GameClient.ServerTime >= this.mEndTime && this.mEndTime != 0f)//服务器时间大于副本开始时间+副本所花费的时间
        {
            this.mCompletedTask = true;
            Ended = true;
        }// 当前副本倒计时还未结束
        else if(this.mEndTime > GameClient.ServerTime)
        {
            this.ProgressSlider.value = (float)(this.mEndTime - GameClient.ServerTime) / (float)taskInfo.CrusadeTask.BotTime;
            this.RemainsTime.text = GUIBridge.ConvertToTimeString(GameClient.ServerTime, this.mEndTime, false, GUIBridge.TimeFormat.HHMMSS);
        }
        this.RefreshLayout(this.mEndTime != 0f, canStart, Ended);
    }

    /// <summary>
    /// The quality's integer value n selects row n of the position table and shows stars 0 through
    /// n, hiding the rest. For example n = 2 shows three stars at x = 0, -13.71 and 13.71, and n =
    /// 1 shows two at 4 and -10. Rows exist for n from 0 to 4, and every shown slot must be
    /// non-null.
    /// </summary>
    private void SetQualityStar(WelbeDex.Classes.DataDesc.DescObject.Quality heroQuality)
    {
        int starNumAndPos = (int)heroQuality;
        
        Vector3[][] positions = new Vector3[5][];
        positions[0] = new Vector3[1];
        positions[0][0] = new Vector3(0.0f, 0.0f, 0.0f);
        
        positions[1] = new Vector3[2];
        positions[1][0] = new Vector3(4.0f, 0.0f, 0.0f); 
        positions[1][1] = new Vector3(-10.0f, 0.0f, 0.0f);

        positions[2] = new Vector3[3];
        positions[2][0] = new Vector3(0.0f, 0.0f, 0.0f);
        positions[2][1] = new Vector3(-13.71f, 0.0f, 0.0f);
        positions[2][2] = new Vector3(13.71f, 0.0f, 0.0f); 

        positions[3] = new Vector3[4];
        positions[3][0] = new Vector3(4.0f, 0.0f, 0.0f);
        positions[3][1] = new Vector3(-10.0f, 0.0f, 0.0f);
        positions[3][2] = new Vector3(18.0f, 0.0f, 0.0f);
        positions[3][3] = new Vector3(-24.0f, 0.0f, 0.0f);

        positions[4] = new Vector3[5];
        positions[4][0] = new Vector3(0.0f, 0.0f, 0.0f);
        positions[4][1] = new Vector3(-13.71f, 0.0f, 0.0f);
        positions[4][2] = new Vector3(13.71f, 0.0f, 0.0f);
        positions[4][3] = new Vector3(-27.42f, 0.0f, 0.0f);
        positions[4][4] = new Vector3(27.42f, 0.0f, 0.0f); 
          
        for (int i = 0; i < this.QualityStars.Length; i++)
        {
            if (i > starNumAndPos)
            {
                this.QualityStars[i].gameObject.SetActive(false);
                continue;
            }
            else
            {
                this.QualityStars[i].gameObject.SetActive(true);
                this.QualityStars[i].transform.localPosition = positions[starNumAndPos][i];
            }
        }
    }

    /// <summary>
    /// Hides the slider, both time labels, the start button and the completion tips, then shows the
    /// set for one state: not started shows the start button (enabled or deactivated by canStart)
    /// and the total time; started and not ended shows the slider and remaining time; ended shows
    /// the tips. AddSpeedBtn is left as it is.
    /// </summary>
    public void RefreshLayout(bool started, bool canStart, bool ended)
    {
        this.ProgressSlider.gameObject.SetActive(false);
        this.RemainsTime.gameObject.SetActive(false);
        this.TotalTime.gameObject.SetActive(false);
        this.StartTaskBtn.SetActive(false);
        this.CompleteExpeditionTips.SetActive(false);
        if (!started)
        {
            if (!canStart)
            {
                GUIBridge.DeactiveBtn(this.StartTaskBtn, true, Color.white);
            }
            else
            {
                GUIBridge.ActiveBtn(this.StartTaskBtn, true, Color.white);
            }
            this.StartTaskBtn.SetActive(true);
            this.TotalTime.gameObject.SetActive(true);
        }
        else if (started && !ended)
        {
            this.ProgressSlider.gameObject.SetActive(true);
            this.RemainsTime.gameObject.SetActive(true);
        }else if (ended)
        {
            CompleteExpeditionTips.SetActive(true);
        }
    }

    /// <summary>
    /// Runs only for a started, unfinished task. The slider shows the elapsed fraction: with
    /// BotTime 3600 and 900 left, value = 1 - 900/3600 = 0.75. On reaching the end time,
    /// mCompletedTask is set before the callbacks run, so this branch executes once.
    /// </summary>
    public void Update()
    {
        if (!this.mCompletedTask && mEndTime != 0f)
        {
            if (GameClient.ServerTime < this.mEndTime)
            {
                this.ProgressSlider.value = 1f - (float)(this.mEndTime - GameClient.ServerTime) / (float)this.mTaskData.CrusadeTask.BotTime;
                this.RemainsTime.text = GUIBridge.ConvertToTimeString(this.mEndTime,GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
            }
            else {
                this.mCompletedTask = true;
                this.ProgressSlider.gameObject.SetActive(false);
                this.RemainsTime.gameObject.SetActive(false);
                this.CompleteExpeditionTips.SetActive(true);
                // Null entries in the callback list are skipped.
                for (int i = 0; i < mOnCompleteTask.Count;i++ )
                {
                    if (mOnCompleteTask[i] != null)
                    {
                        mOnCompleteTask[i]();
                    }
                }
            }
        }
    }
}
