/*
 * Runs the frozen-trap tap minigame screen. OpenUI caches the view, builds a pool of spawn
 * positions, clones a hidden snowflake template and starts the tutorial. After that, the caller
 * drives play through CreateSnowflake, GetRandomSnowflakePos, UpdateGameProgress, UpdateCountDown,
 * AddDoubleTimesClick and ShowQteResultTips. Update animates the progress bar toward the latest
 * target and hides timed effects. A single timer, mTimer, is shared: ShowGameCourse,
 * ShowQteResultTips and ActiveDoubleEffect each reset it, so the last of them called sets the
 * start point that both delayed hides in Update measure from. OpenUI must run first, since the
 * view and template it sets up are read by the methods that follow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_FrozenTrapEvent_Logic : BaseUIView
{
    private UI_FrozenTrapEvent_View mView = null;
    /// <summary>
    /// Where the result tips sit before ShowQteResultTips slides them away; HideQteResultTips puts
    /// both tips back here.
    /// </summary>
    private Vector3 mTipsOriLocalPos = Vector3.zero;
    /// <summary>
    /// True while no result tip is waiting to be hidden; ShowQteResultTips clears it and Update
    /// sets it again once mTimer reaches mHideQteResultTime.
    /// </summary>
    private bool mIfHideQteResult;
    //展示游戏结算结果的时间
    private float mHideQteResultTime;
    /// <summary>
    /// Seconds since the last reset; shared by the result-tip delay and the double-hit delay in
    /// Update.
    /// </summary>
    private float mTimer = 0f;

    /// <summary>
    /// Unused spawn positions; GetRandomSnowflakePos removes each one it hands out, so no two
    /// snowflakes get the same spot until the pool is rebuilt.
    /// </summary>
    private List<Vector3> mSnowflakePos = null;
    /// <summary>
    /// Inactive snowflake that CreateSnowflake copies; it stays null if opening the snowflake UI
    /// failed, and then no snowflakes can be made.
    /// </summary>
    private GameObject mSnowflakeTemplate = null;
    private UI_TrapSnowflake_Logic mDemoSnowflake = null;
    //游戏展示中的雪花
    private List<UI_TrapSnowflake_Logic> mSnowflakeList;
    //雪花回调
    private UIEventListener.VoidDelegate mClickSnowflakeDelegate = null;

    //游戏进度条状态
    private float mGameProgress;
    /// <summary>
    /// Which step of the two-step drain animation Update is running; UpdateGameProgress starts it
    /// at FirstAnim.
    /// </summary>
    private GameProgressState mGameProgressState = GameProgressState.None;
    //游戏演示动画
    private bool mGameCourceState = false;
    private float mShowClickHandTime = 0f;
    private float mClickGameCourceSnowflakeTime = 0f;
    private bool mClickedSnowflake = false;
    private float mHideHandTime = 0f;

    //展示双击命中特效
    private bool mDelayHideDoubleEffect = false;
    private float mHideDoubleEffectTime = 0f;

    //游戏小红点特效
    private GameObject mGameProgressEffect = null;

    /// <summary>
    /// The snowflake delegate is handed to every snowflake made later, and the miss delegate fires
    /// on taps that land on the bottom collider.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate clickSnowflakeDelegate, UIEventListener.VoidDelegate clickMissDelegate)
    {
        mView = base.gameObject.GetComponent<UI_FrozenTrapEvent_View>();

        mTipsOriLocalPos = mView.FrozenTrapQTEFailTips.transform.localPosition;

        mIfHideQteResult = true;
        mTimer = 0f;
        mHideQteResultTime = 1.5f;
        mSnowflakeList = new List<UI_TrapSnowflake_Logic>();
        mClickSnowflakeDelegate = clickSnowflakeDelegate;
        mGameProgress = 1f;
        mGameProgressState = GameProgressState.None;

        UIEventListener.Get(mView.BottomCollider).onClick = clickMissDelegate;
        Collider col = mView.BottomCollider.GetComponent<Collider>();
        // Misses are ignored during the tutorial; CloseGameCourse turns the collider back on.
        col.enabled = false;

        //随机关卡位置(取遍所有的坐标,从中随机抽取位置)
        CreateRandomSnowflakePos();

        //生成模板
        GameObject snowObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_TrapSnowflake, GUIBridge.UI_Root);
        // The template must exist before ShowGameCourse below, because CreateSnowflake returns
        // null without it.
        if (snowObj != null)
        {
            mSnowflakeTemplate = snowObj;
            mSnowflakeTemplate.transform.parent = mView.SnowflakeParent;
            mSnowflakeTemplate.transform.localScale = Vector3.one;
            mSnowflakeTemplate.transform.localPosition = Vector3.zero;
            // Clones copy this inactive state, which is why CreateSnowflake activates each one.
            mSnowflakeTemplate.SetActive(false);
        }

        ShowGameCourse();

        base.OpenUI();
    }

    /// <summary>
    /// Hides the object at once and passes the base class a fixed delay of 1, whatever delay was
    /// given.
    /// </summary>
    public override void ClosedUI(float delay = 0.0f)
    {
        base.gameObject.SetActive(false);
        base.ClosedUI(1f);
    }

    protected override void Update()
    {
        mTimer += Time.deltaTime;

        // Progress only drains: while the slider is above the target it drops 0.5 per second, so
        // going from 1.0 to 0.6 takes 0.8 s; a target at or above the slider snaps to it and moves
        // on to the second step.
        if (mGameProgressState == GameProgressState.FirstAnim)
        {
            if (mView.GameProgressSlider.value > mGameProgress)
            {
                mView.GameProgressSlider.value -= Time.deltaTime * 0.5f;
                // The percent text is the rounded slider value, e.g. 0.734 gives 73.
                int progress = Mathf.RoundToInt(mView.GameProgressSlider.value * 100);
                mView.GamePercent.text = LTLocalization.Get(920000010, progress);
            }
            else
            {
                mView.GameProgressSlider.value = mGameProgress;
                mGameProgressState = GameProgressState.SecondAnim;
            }
        }
        else if (mGameProgressState == GameProgressState.SecondAnim)
        {
            // The trailing fill image follows at the slower rate of 0.3 per second, so 1.0 to 0.6
            // takes about 1.33 s, and then the state returns to None.
            if (mView.ProgressSecondAnimIcon.fillAmount > mGameProgress)
            {
                mView.ProgressSecondAnimIcon.fillAmount -= Time.deltaTime * 0.3f;
            }
            else
            {
                mView.ProgressSecondAnimIcon.fillAmount = mGameProgress;
                mGameProgressState = GameProgressState.None;
            }
        }

        //双击命中延迟关闭
        if (mDelayHideDoubleEffect)
        {
            mTimer += Time.deltaTime;
            // Hides the double-hit background once mHideDoubleEffectTime, set to 0.4 s by
            // ActiveDoubleEffect, has passed on the shared timer.
            if (mTimer >= mHideDoubleEffectTime)
            {
                mDelayHideDoubleEffect = false;
                mView.DoubleHitBG.gameObject.SetActive(false);
            }
        }

        // Fires once per ShowQteResultTips call, 1.5 s after it on the shared timer, unless
        // another method resets mTimer in the meantime.
        if (!mIfHideQteResult && mTimer >= mHideQteResultTime)
        {
            mIfHideQteResult = true;
            HideQteResultTips();
        }

        base.Update();
    }

    /// <summary>
    /// 随机小游戏位置
    /// </summary>
    private void CreateRandomSnowflakePos()
    {
        // Builds the pool from the view's marker transforms, skipping repeated local positions so
        // each spot can be drawn only once.
        mSnowflakePos = new List<Vector3>();
        for (int i = 0; i < mView.SnowflakePos.Length; ++i)
        {
            if (!mSnowflakePos.Contains(mView.SnowflakePos[i].localPosition))
            {
                mSnowflakePos.Add(mView.SnowflakePos[i].localPosition);
            }
        }
    }

    /// <summary>
    /// 获取随机位置
    /// </summary>
    public Vector3 GetRandomSnowflakePos()
    {
        // Draws without replacement: Range with int bounds excludes the upper one, so index is
        // always valid; once the pool is empty it logs an error and returns Vector3.zero.
        if (mSnowflakePos.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, mSnowflakePos.Count);
            Vector3 result = mSnowflakePos[index];
            mSnowflakePos.Remove(result);
            return result;
        }
        else
        {
            LogListener.LogError("随机雪花链表数量不足！没有足够的随机位置！");
            return Vector3.zero;
        }
    }

    /// <summary>
    /// 游戏是否处于教学状态
    /// </summary>
    public bool GameCourceState
    {
        get { return mGameCourceState; }
    }

    /// <summary>
    /// Exposes the view's fail icon; reading it before OpenUI throws because mView is still null.
    /// </summary>
    public GameObject FailIcon
    {
        get
        {
            return mView.FailIcon;
        }
    }

    /// <summary>
    /// 演示界面,展示游戏玩法
    /// </summary>
    public void ShowGameCourse()
    {
        // The tutorial snowflake is made in Teach state with a life of 0, 39 units above the
        // parent's origin, and it also goes into mSnowflakeList.
        mDemoSnowflake = CreateSnowflake(UI_TrapSnowflake_Logic.GameState.Teach, 0f, Vector3.up * 39);

        mView.ClickTips.gameObject.SetActive(true);
        mView.QuickTapHand.gameObject.SetActive(true);
        mShowClickHandTime = 1f;

        // Stays true, as reported by GameCourceState, until CloseGameCourse.
        mGameCourceState = true;

        mTimer = 0f;

        mClickGameCourceSnowflakeTime = 1.42f;
        mHideHandTime = 1.72f;
        mClickedSnowflake = false;

        // The progress bar and countdown stay hidden during the tutorial; CloseGameCourse shows
        // them again.
        mView.GameProgressSlider.gameObject.SetActive(false);
        mView.CountDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the tutorial: closes the demo snowflake if one was made, enables the miss collider and
    /// background flicker, and shows the progress bar and countdown.
    /// </summary>
    public void CloseGameCourse()
    {
        if (mDemoSnowflake != null)
        {
            mDemoSnowflake.ClosedUI(0f);
        }

        mView.ClickTips.gameObject.SetActive(false);
        mView.QuickTapHand.gameObject.SetActive(false);

        Collider col = mView.BottomCollider.GetComponent<Collider>();
        col.enabled = true;

        mView.BGFlickerController.enabled = true;

        mView.GameProgressSlider.gameObject.SetActive(true);
        mView.CountDown.gameObject.SetActive(true);

        mGameCourceState = false;
    }

    /// <summary>
    /// 产生雪花
    /// </summary>
    public UI_TrapSnowflake_Logic CreateSnowflake(UI_TrapSnowflake_Logic.GameState snowOirState, float timeLife, Vector3 pos)
    {
        UI_TrapSnowflake_Logic snowScript = null;
        // Without a template nothing is made and null is returned, so callers must check the
        // result.
        if (mSnowflakeTemplate != null)
        {
            // The clone starts inactive like the template; it is reset under the snowflake parent,
            // activated, given a fresh logic component and opened with the shared click delegate
            // at pos.
            GameObject snowObj = UnityEngine.Object.Instantiate(mSnowflakeTemplate) as GameObject;
            snowObj.transform.parent = mView.SnowflakeParent;
            snowObj.transform.localScale = Vector3.one;
            snowObj.transform.localPosition = Vector3.zero;
            snowObj.SetActive(true);
            snowScript = snowObj.AddComponent<UI_TrapSnowflake_Logic>();
            snowScript.OpenUI(snowOirState, timeLife, pos, mClickSnowflakeDelegate);
            // Tracked so ShowQteResultTips can close every snowflake still on screen.
            mSnowflakeList.Add(snowScript);
        }

        return snowScript;
    }

    public enum QTEGameResule
    {
        Win,
        Fail
    }

    /// <summary>
    /// Ends a round: hides the play widgets, closes and forgets all snowflakes, then slides the
    /// chosen tip in and out and starts the 1.5 s wait after which Update hides it.
    /// </summary>
    public void ShowQteResultTips(QTEGameResule qteGameResult)
    {
        mView.TitleNode.SetActive(false);
        mView.GameBG.SetActive(false);
        mView.DoubleHitBG.gameObject.SetActive(false);
        mView.DoubleHitTimes.gameObject.SetActive(false);
        mView.GameProgressSlider.gameObject.SetActive(false);
        mView.CountDown.gameObject.SetActive(false);

        //全部雪花销毁
        for (int i = 0; i < mSnowflakeList.Count; ++i)
        {
            if (mSnowflakeList[i] != null)
            {
                mSnowflakeList[i].ClosedUI(0f);
            }
        }
        // Cleared after closing, so later rounds start from an empty list; entries already
        // destroyed fail the null check and are skipped.
        mSnowflakeList.Clear();

        GameObject qteResultTips = null;
        if (qteGameResult == QTEGameResule.Win)
        {
            qteResultTips = mView.FrozenTrapQTESucessTips.gameObject;
        }
        else
        {
            qteResultTips = mView.FrozenTrapQTEFailTips.gameObject;
        }

        qteResultTips.SetActive(true);

        //动画相关参数
        float angle = 14;
        float moveTime = 0.25f;
        float moveDelay = 0.5f;

        // The slide path is tilted 14 degrees about z; with the 750 offset, the tip enters from
        // about 728 units left and 181 below its place and leaves toward 728 right and 181 above.
        Quaternion quateranion = Quaternion.Euler(Vector3.forward * angle);
        Vector3 leftPos = qteResultTips.transform.localPosition + quateranion * Vector3.left * 750;
        Vector3 rightPos = qteResultTips.transform.localPosition + quateranion * Vector3.right * 750;

        Hashtable itWithFrom = new Hashtable();
        itWithFrom.Add("position", leftPos);
        itWithFrom.Add("islocal", true);
        itWithFrom.Add("time", moveTime);
        itWithFrom.Add("easetype", iTween.EaseType.easeOutQuart);

        //动画播放
        iTween.MoveFrom(qteResultTips, itWithFrom);

        //目标Prefab，播入场动画后，需延时播退场动画

        Hashtable itWithTo = new Hashtable();
        itWithTo.Add("position", rightPos);
        itWithTo.Add("islocal", true);
        itWithTo.Add("delay", moveDelay);
        itWithTo.Add("time", moveTime);
        itWithTo.Add("easetype", iTween.EaseType.easeOutQuart);

        //动画播放
        iTween.MoveTo(qteResultTips, itWithTo);

        mIfHideQteResult = false;
        mTimer = 0f;
    }

    /// <summary>
    /// Puts both tips back at the spot recorded in OpenUI and hides them, so the next
    /// ShowQteResultTips slides from the right start.
    /// </summary>
    public void HideQteResultTips()
    {
        mView.FrozenTrapQTESucessTips.transform.localPosition = mTipsOriLocalPos;
        mView.FrozenTrapQTEFailTips.transform.localPosition = mTipsOriLocalPos;
        mView.FrozenTrapQTESucessTips.gameObject.SetActive(false);
        mView.FrozenTrapQTEFailTips.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the combo count and replays the background pulse, a text punch and the flash for one
    /// more double hit.
    /// </summary>
    public void AddDoubleTimesClick(int doubleClickTimes)
    {
        mView.DoubleHitTimes.gameObject.SetActive(true);

        // A fresh TweenScale is built from the old one's from, to and duration so that every call
        // plays once from the start; Destroy only takes effect at the end of the frame, so the old
        // reference can still supply its gameObject below.
        float duration = mView.DoubleHitBgScale.duration;
        Vector3 fromVec = mView.DoubleHitBgScale.from;
        Vector3 toVec = mView.DoubleHitBgScale.to;
        Destroy(mView.DoubleHitBgScale);

        mView.DoubleHitBgScale = mView.DoubleHitBgScale.gameObject.AddComponent<TweenScale>() as TweenScale;
        mView.DoubleHitBgScale.from = fromVec;
        mView.DoubleHitBgScale.to = toVec;
        mView.DoubleHitBgScale.style = UITweener.Style.Once;
        mView.DoubleHitBgScale.duration = duration;
        mView.DoubleHitBgScale.PlayForward();

        mView.DoubleHitTimes.text = LTLocalization.Get(920270009, doubleClickTimes);

        // Stops any earlier punch so that rapid hits restart it from the current scale.
        iTween.Stop(mView.DoubleHitTimes.gameObject);
        Hashtable dTween = new Hashtable();
        dTween.Add("scale", Vector3.one * 1.5f);
        dTween.Add("time", 0.15f);
        dTween.Add("easetype", iTween.EaseType.easeOutCubic);
        // iTween calls ChangeDoubleTimesCount by name on this object when the scale-up ends, so
        // renaming that method stops the shrink back.
        dTween.Add("oncomplete", "ChangeDoubleTimesCount");
        dTween.Add("oncompletetarget", base.gameObject);
        iTween.ScaleTo(mView.DoubleHitTimes.gameObject, dTween);

        ActiveDoubleEffect();
    }

    /// <summary>
    /// Second half of the punch: returns the count label to normal scale over 0.03 s.
    /// </summary>
    void ChangeDoubleTimesCount()
    {
        iTween.Stop(mView.DoubleHitTimes.gameObject);

        Hashtable dTween = new Hashtable();
        dTween.Add("scale", Vector3.one);
        dTween.Add("time", 0.03f);
        dTween.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(mView.DoubleHitTimes.gameObject, dTween);
    }

    /// <summary>
    /// Shows the flash and lets Update hide it 0.4 s later, restarting the shared timer.
    /// </summary>
    private void ActiveDoubleEffect()
    {
        mView.DoubleHitBG.gameObject.SetActive(true);
        mDelayHideDoubleEffect = true;
        mHideDoubleEffectTime = 0.4f;

        mTimer = 0f;
    }

    public void HideDoubleTimesClick()
    {
        mView.DoubleHitTimes.gameObject.SetActive(false);
        mView.DoubleHitBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// remainsTime is inserted as given into the localized countdown text.
    /// </summary>
    public void UpdateCountDown(string remainsTime)
    {
        mView.CountDown.text = LTLocalization.Get(920270006, remainsTime);
    }

    /// <summary>
    /// None means idle; FirstAnim drains the slider, and SecondAnim drains the trailing fill image.
    /// </summary>
    private enum GameProgressState
    {
        None,
        FirstAnim,
        SecondAnim
    }

    /// <summary>
    /// 更新游戏进度条
    /// </summary>
    /// <param name="progress">Progress(0-1).</param>
    public void UpdateGameProgress(float progress)
    {
        mGameProgress = progress;
        mGameProgressState = GameProgressState.FirstAnim;
        if (mGameProgressEffect == null)
        {
            mGameProgressEffect = GUIBridge.Instance.CreatEffect("Fx_ui_frozen_bar");
            if (mGameProgressEffect != null)
            {
                mGameProgressEffect.transform.parent = mView.GameProgressSlider.transform;
                mGameProgressEffect.transform.localScale = Vector3.one;
                mGameProgressEffect.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            mGameProgressEffect.SetActive(false);
            mGameProgressEffect.SetActive(true);
        }
    }
}
