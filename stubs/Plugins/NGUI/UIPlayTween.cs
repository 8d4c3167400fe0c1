// Stand-in for NGUI's UIPlayTween and its AnimationOrTween enums (Tasharen Entertainment's NGUI
// asset): plays the tweens of one group on a target object when its own object is clicked or
// pressed (or when Play is called), and calls its onFinished delegates when all of them are done.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnPress,
    }

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
    }

    public enum DisableCondition
    {
        DoNotDisable = 0,
    }
}

public class UIPlayTween : MonoBehaviour
{
    /// <summary>Object whose tweens are played; none means this object.</summary>
    [System.NonSerialized] public GameObject tweenTarget;

    /// <summary>Only the tweens of this group are played.</summary>
    public int tweenGroup = 0;

    public AnimationOrTween.Trigger trigger = AnimationOrTween.Trigger.OnClick;
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
    public bool resetOnPlay = false;
    public AnimationOrTween.EnableCondition ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

    /// <summary>Whether the tweens below the target are played too.</summary>
    public bool includeChildren = false;

    /// <summary>Called when every played tween has finished.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive = 0;
    bool mFinishing = false;

    void OnClick()
    {
        if (enabled && trigger == AnimationOrTween.Trigger.OnClick) Play(true);
    }

    void OnPress(bool isPressed)
    {
        if (enabled && trigger == AnimationOrTween.Trigger.OnPress) Play(isPressed);
    }

    GameObject Target { get { return tweenTarget == null ? gameObject : tweenTarget; } }

    /// <summary>
    /// Plays the group's tweens on the target forward (or the other way when the direction is
    /// Reverse, or each the other way from where it stands when Toggle). An inactive target is
    /// activated first if ifDisabledOnPlay asks for it, else nothing plays.
    /// </summary>
    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = Target;

        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != AnimationOrTween.EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }

        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

        if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;

        for (int i = 0; i < tweens.Length; ++i)
        {
            UITweener tw = tweens[i];
            if (tw.tweenGroup != tweenGroup) continue;

            ++mActive;
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            if (playDirection == AnimationOrTween.Direction.Toggle)
            {
                tw.Toggle();
            }
            else
            {
                if (resetOnPlay)
                {
                    tw.Play(forward);
                    tw.ResetToBeginning();
                }
                tw.Play(forward);
            }
        }
    }

    void OnFinished()
    {
        if (--mActive == 0 && !mFinishing)
        {
            mFinishing = true;
            try
            {
                EventDelegate.Execute(onFinished);
            }
            finally
            {
                mFinishing = false;
            }
        }
    }
}
