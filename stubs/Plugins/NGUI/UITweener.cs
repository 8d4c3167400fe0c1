// Stand-in for NGUI's UITweener (Tasharen Entertainment's NGUI asset): the base of the Tween*
// components. A tween moves its value from "from" to "to" over its duration, one step each frame
// (Update, run by the engine's frame loop), after its delay; played once it stops at the end and
// calls its onFinished delegates, looped or ping-ponged it goes on.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>The tween whose onFinished delegates are running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;

    /// <summary>
    /// Shapes the tween's progress. None means straight (linear), as NGUI's default curve is.
    /// </summary>
    [System.NonSerialized] public AnimationCurve animationCurve;

    /// <summary>Whether the tween runs on real time rather than scaled game time.</summary>
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;

    /// <summary>Group that UIPlayTween plays together.</summary>
    public int tweenGroup = 0;

    /// <summary>Called each time a tween played once reaches its end.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted = false;
    float mStartTime = 0f;
    float mDuration = 0f;
    float mAmountPerDelta = 1000f;
    float mFactor = 0f;

    /// <summary>Progress per second, negative while playing in reverse.</summary>
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>
    /// A tween starts where its object stands: a "from" and "to" still at their defaults take the
    /// object's current value, as NGUI sets them when the tween is added to an object.
    /// </summary>
    protected virtual void Awake() { TakeCurrentValue(); }

    protected virtual void Start() { Update(); }

    void OnDisable() { mStarted = false; }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }

        if (time < mStartTime) return;

        mFactor += (duration == 0f) ? Mathf.Sign(amountPerDelta) : amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;

            if (current != this)
            {
                UITweener before = current;
                current = this;

                if (onFinished != null)
                {
                    // Delegates added while these run belong to the next play; one-shot ones go.
                    List<EventDelegate> ran = onFinished;
                    onFinished = new List<EventDelegate>();
                    EventDelegate.Execute(ran);
                    for (int i = 0; i < ran.Count; ++i)
                    {
                        EventDelegate ed = ran[i];
                        if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed);
                    }
                }
                current = before;
            }
        }
        else Sample(mFactor, false);
    }

    /// <summary>Adds a delegate called when the tween finishes.</summary>
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

    /// <summary>Applies the value at that progress, shaped by the method and the curve.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);

        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            val = val - Mathf.Sin(val * pi2) / pi2;
        }
        else if (method == Method.BounceIn)
        {
            val = BounceLogic(val);
        }
        else if (method == Method.BounceOut)
        {
            val = 1f - BounceLogic(1f - val);
        }

        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
    }

    static float BounceLogic(float val)
    {
        if (val < 0.363636f) val = 7.5685f * val * val;
        else if (val < 0.727272f) val = 7.5625f * (val -= 0.545454f) * val + 0.75f;
        else if (val < 0.909090f) val = 7.5625f * (val -= 0.818181f) * val + 0.9375f;
        else val = 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
        return val;
    }

    /// <summary>Plays forward from where the tween stands.</summary>
    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    /// <summary>Plays forward or in reverse from where the tween stands, this frame on.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    /// <summary>Goes back to the start of the current direction and applies it.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = (amountPerDelta < 0f) ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Plays the other way from where the tween stands.</summary>
    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    /// <summary>Applies the value at the shaped progress.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Sets "from" and "to" to the current value if both are still at their defaults.</summary>
    protected abstract void TakeCurrentValue();

    /// <summary>
    /// The object's tween of that kind (added if it has none), set to play once forward from the
    /// start over the duration.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}
