/*
 * Base component for UI panels that opens, shows, hides and closes its game object, optionally
 * through a UI_PlayTween found on the same object, and sends button clicks through one shared
 * dispatcher. PlayeAnimation starts the tween and records its direction in mState. AniCallBack,
 * the callback handed to the tween, hides the panel after a reverse run and resets mState to None.
 * Clicks are refused while mState is not None, so input is blocked while a tween runs. Opening and
 * closing also report the panel name to GUIBridge and, for most panels, to the guide system.
 */
using UnityEngine;
using System.Collections.Generic;
using static WelbeDex.Classes.DataDesc.Serialize.Guide;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.RoomBuild;
using System;
using WelbeDex.Classes.DataDesc.Serialize.Torchlights;
namespace UIBase;

public class BaseUIView : MonoBehaviour {

    /// <summary>
    /// Direction of the tween now running; None means no tween is in progress and clicks are
    /// accepted.
    /// </summary>
    public enum MoveState
    {
        None,
        Forward,
        Reverse
    }

    public enum UI_Type
    {
        UI_Normal,
        UI_CanNotBeCovered
    }

    public enum UI_CacheType
    {
        UI_Cache,
        UI_NotCache
    }

    private MoveState mState=MoveState.None;
    protected UI_PlayTween mPlayTween=null;
    /// <summary>
    /// Maps each registered button to its handler; created lazily by RegistClickDelegate and
    /// dropped on close or destroy.
    /// </summary>
    private Dictionary<GameObject, UIEventListener.VoidDelegate> mClickEventDic=null;

    public BaseUIView() { }

    public BaseUIView(UI_Type uiType, UI_CacheType cacheType) { }

	/// <summary>
	/// When no tween component exists, every open, show and hide happens instantly and
	/// PlayeAnimation reports false.
	/// </summary>
	protected virtual void Awake(){
        mPlayTween = gameObject.GetComponent<UI_PlayTween>();
        if (mPlayTween != null)
        {
            mPlayTween.Init(new EventDelegate.Callback(AniCallBack));
        }
    }

    protected virtual void Start(){

    }
	protected virtual void Update(){

    }

    /// <summary>
    /// The panel is registered with GUIBridge before the type check, so the four panel types below
    /// are registered but never raise the open-UI guide trigger.
    /// </summary>
    protected virtual void OpenUI()
    {
        gameObject.SetActive(true);
        PlayeAnimation(true);
        GUIBridge.Instance.AddUI(gameObject.name);
        if ((object)this is UI_Main_Logic ||
            (object)this is UI_ChoosMap_New_Logic || 
            (object)this is UI_MultiDungeons_Logic ||
            (object)this is UI_RollNotification_Logic)
        {
            return;
        }
        AppBridge.Instance.GuideBridge.SetCurGuide(TriggerType.TRIGGER_OPENUI, 0, gameObject.name);
    }

    /// <summary>
    /// Destroys the object after delayTime seconds so that a reverse tween can play first.
    /// </summary>
    public virtual void ClosedUI(float delayTime = 1)
    {
        if (AppBridge.Instance != null && AppBridge.Instance.GuideBridge != null)
        {
            AppBridge.Instance.GuideBridge.OnCloseFunction(TriggerType.TRIGGER_OPENUI, 0, gameObject.name);
        }
        // Without a tween there is nothing to wait for, so destruction is immediate: the default
        // delay of 1 stays 1 with a tween and becomes 0 without one. A delayTime of 0 or less
        // skips the tween entirely.
        if (delayTime > 0 && !PlayeAnimation(false))
        {
            delayTime = 0;
        }
        if (mClickEventDic != null && mClickEventDic.Count > 0)
        {
            mClickEventDic.Clear();
            mClickEventDic = null;
        }
        //播放完动画隐藏
        Destroy(gameObject, delayTime);
        // The name is removed from GUIBridge at once, even though the object may live for
        // delayTime more seconds.
        GUIBridge.Instance.RemoveUI(gameObject.name);
    }


    /// <summary>
    /// With stopAnimation, or when no tween exists, the panel is deactivated at once; otherwise the
    /// reverse tween plays and AniCallBack deactivates it.
    /// </summary>
    public virtual void HideUI(bool stopAnimation=false)
    {
        //返回动画
        if (stopAnimation)
        {
            // Resolves to the parameterless private overload, because C# prefers the candidate
            // that needs no default argument, so this does not recurse.
            HideUI();
            return;
        }
        if (!PlayeAnimation(false))
        {
            HideUI();
        }
    }


    private void HideUI()
    {
        gameObject.SetActive(false);
    }
    public virtual void ShowUI(bool stopAnimation = false)
    {
        gameObject.SetActive(true);
        if (stopAnimation)
        {
            return;
        }
        PlayeAnimation(true);
    }

    /// <summary>
    /// Returns true only when a tween exists; the tween then plays and mState is set, which blocks
    /// clicks until AniCallBack resets it.
    /// </summary>
    private bool PlayeAnimation(bool isForward)
    {
        if (mPlayTween != null)
        {
            mPlayTween.Play(isForward);
            mState = isForward ? MoveState.Forward : MoveState.Reverse;
            return true;
        }

        return false;
    }



    /// <summary>
    /// 注册按钮点击事件(所有按钮事件要在UIEventListener.cs中增加点击类型)
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="clickDelegate"></param>
    public void RegistClickDelegate(GameObject btn, UIEventListener.VoidDelegate clickDelegate)
    {
        if (btn == null)
        {
            return;
        }

        if (mClickEventDic == null)
        {
            mClickEventDic = new Dictionary<GameObject, UIEventListener.VoidDelegate>();
        }

        // Registering the same button again replaces its handler instead of adding a second one.
        if (mClickEventDic.ContainsKey(btn))
        {
            mClickEventDic[btn] = clickDelegate;
        }
        else
        {
            mClickEventDic.Add(btn, clickDelegate);
        }
        // Every listener points at the shared OnClickBtn, which finds the handler by button;
        // assigning onClick replaces whatever handler that listener had before.
        UIEventListener.Get(btn).onClick = OnClickBtn;
    }

    private void OnClickBtn(GameObject btn)
    {
        // Clicks during a tween in either direction are logged and dropped.
        if (!IsClickable)
        {
            LogListener.Log(gameObject.name + " UI is Moving Cannot Click!");
            return;
        }
        // Falls through to the log when ClosedUI has already cleared the map or the button was
        // never registered.
        if (mClickEventDic != null && mClickEventDic.ContainsKey(btn))
        {
            mClickEventDic[btn](btn);
        }
        else
        {
            LogListener.Log(btn.name + " No Such Event On This GameObject!");
        }
    }

    /// <summary>
    /// Only a finished reverse run has a visible effect. Every run returns mState to None, which
    /// makes the panel clickable again.
    /// </summary>
    private void AniCallBack()
    {
        
        if (mState == MoveState.Forward)
        {

        }
        else if (mState == MoveState.Reverse)
        {
            //播放移动画隐藏UI
            HideUI();
        }
        else
        {

        }

        mState = MoveState.None;
    }


    protected bool IsClickable { get { return mState == MoveState.None; } }

    /// <summary>
    /// Runs on every destruction, including the delayed one from ClosedUI.
    /// </summary>
    private void OnDestroy()
    {
        mClickEventDic = null;
        GUIBridge.Instance.SetAniColliderState(false);
    }
}
