/*
 * Controls the spinous-ball trap QTE overlay built on BaseUIView. OpenUI caches the view, records
 * the tips' rest position, and routes drag start and drag end on the operation board to the
 * caller. InitQTE shows the gesture hints. ShowQteResultTips slides a success or fail tip across
 * the screen. HideQteResultTips puts both tips back, hides every QTE element and resets the
 * camera. ClosedUI unhooks the drag handlers.
 */
using System.Collections;
using WelbeDex.Logics;
using UnityEngine;



public class UI_SpinousBallTrapEvent_Logic : BaseUIView
{

    private UI_SpinousBallTrapEvent_View mView;
    /// <summary>
    /// Read from the fail tip in OpenUI and written back to both tips in HideQteResultTips, so both
    /// tips share one rest position.
    /// </summary>
    private Vector3 mTipsOriLocalPos;

    /// <summary>
    /// The hand icon's start position, reapplied on every InitQTE.
    /// </summary>
    private Vector3 mSpinousBallTrapQTEHandIconOriLocalPos = new Vector3(136, -365, 0);





    /// <summary>
    /// Must run before any other member, because they all read mView. The call at the end is the
    /// parameterless OpenUI.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate SlideGestureStart, UIEventListener.VoidDelegate SlideGestureEnd)
    {
        mView = gameObject.GetComponent<UI_SpinousBallTrapEvent_View>();
        mTipsOriLocalPos = mView.SpinousBallTrapQTEFailTips.transform.localPosition;
        UIEventListener.Get(mView.SpinousBallTrapQTEOperationBoard).onDragStart = SlideGestureStart;
        UIEventListener.Get(mView.SpinousBallTrapQTEOperationBoard).onDragEnd = SlideGestureEnd;
        OpenUI();
    }

    /// <summary>
    /// Clears the drag handlers so that gestures stop reaching the caller once the UI closes. The
    /// base close always receives 1.0, whatever delay is passed.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        UIEventListener.Get(mView.SpinousBallTrapQTEOperationBoard).onDragStart = null;
        UIEventListener.Get(mView.SpinousBallTrapQTEOperationBoard).onDragEnd = null;
        gameObject.SetActive(false);


        base.ClosedUI(1.0f);
    }

    /// <summary>
    /// Putting the tips back matters because ShowQteResultTips computes its path from each tip's
    /// current local position.
    /// </summary>
    public void HideQteResultTips()
    {
        mView.SpinousBallTrapQTESucessTips.transform.localPosition = mTipsOriLocalPos;
        mView.SpinousBallTrapQTEFailTips.transform.localPosition   = mTipsOriLocalPos;

        mView.SpinousBallTrapQTESucessTips.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEFailTips.gameObject.SetActive(false);

        mView.SpinousBallTrapUI.SetActive(false);
        mView.SpinousBallTrapQTESlideMoveTips.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEHandIcon.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEOperationBoard.SetActive(false);
        mView.SpinousBallTrapQTEDropTipsIcon.gameObject.SetActive(false);

        // 回复相机大小
        DungeonsCamera.Instance.IfReleaseCameraControl = false;
        DungeonsCamera.Instance.ResetCamera(false, DungeonsCamera.Instance.PreDistance);
    }



    /// <summary>
    /// When showing, alpha is set to 1 only if an AnimatedAlpha component is present. When hiding,
    /// alpha is set to 0 before the UI is deactivated.
    /// </summary>
    public void ShowSpinousBallTrapUI(bool show)
    {
        if (show == true)
        {
            AnimatedAlpha alphaAnim = mView.SpinousBallTrapUI.GetComponent<AnimatedAlpha>();
            if (alphaAnim != null)
            {
                alphaAnim.alpha = 1;
            }

            mView.SpinousBallTrapUI.SetActive(true);
        }
        else
        {
            AnimatedAlpha alphaAnim = mView.SpinousBallTrapUI.GetComponent<AnimatedAlpha>();
            alphaAnim.alpha = 0;
            mView.SpinousBallTrapUI.SetActive(false);
        }


    }

    /// <summary>
    /// The tip flies in along a line tilted 14° about z. Rotated, Vector3.left is about (-0.970,
    /// -0.242), so it starts about (-728, -181) from its rest position. It arrives in 0.25 s, then
    /// after a 0.5 s delay it leaves over 0.25 s to about (+728, +181).
    /// </summary>
    public void ShowQteResultTips(UI_FrozenTrapEvent_Logic.QTEGameResule qteGameResult)
    {
        GameObject endMoveGO = null;

        float tipsRotateAngle = 14.0f;
        float tipsMoveToScreenDuration = 0.25f;
        float tipsMoveAppearDelay = 0.5f;


        Quaternion tipsTranslationRotation = Quaternion.Euler(Vector3.forward * tipsRotateAngle);

        Vector3 startMovePos = Vector3.zero, endMovePos = Vector3.zero;

        mView.SpinousBallTrapQTESlideMoveTips.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEHandIcon.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEDropTipsIcon.gameObject.SetActive(false);

        if (qteGameResult == UI_FrozenTrapEvent_Logic.QTEGameResule.Sucess)
        {
            endMoveGO = mView.SpinousBallTrapQTESucessTips.gameObject;
        }
        else
        {
            endMoveGO = mView.SpinousBallTrapQTEFailTips.gameObject;
        }


        // Both ends are measured from the tip's current position, so a tip that is not reset
        // drifts further on each call.
        startMovePos = endMoveGO.transform.localPosition + tipsTranslationRotation * Vector3.left * 750;
        endMovePos   = endMoveGO.transform.localPosition + tipsTranslationRotation * Vector3.right * 750;

        endMoveGO.SetActive(true);

        Hashtable cutTipsShowHashtable = new Hashtable();
        cutTipsShowHashtable.Add("position", startMovePos);
        cutTipsShowHashtable.Add("islocal", true);
        cutTipsShowHashtable.Add("time", tipsMoveToScreenDuration);
        cutTipsShowHashtable.Add("easetype", iTween.EaseType.easeOutQuart);

        // MoveFrom places the tip at the start position and animates it back to where it was.
        iTween.MoveFrom(endMoveGO, cutTipsShowHashtable);


        Hashtable cutTipsDisappearHashtable = new Hashtable();
        cutTipsDisappearHashtable.Add("position", endMovePos);
        cutTipsDisappearHashtable.Add("islocal", true);
        cutTipsDisappearHashtable.Add("delay", tipsMoveAppearDelay);
        cutTipsDisappearHashtable.Add("time", tipsMoveToScreenDuration);
        cutTipsDisappearHashtable.Add("easetype", iTween.EaseType.easeOutQuart);

        iTween.MoveTo(endMoveGO, cutTipsDisappearHashtable);

        DungeonsCamera.Instance.ResetCamera(false, DungeonsCamera.Instance.PreDistance);
    }


    /// <summary>
    /// Exposes the hand icon so callers can move it during the gesture.
    /// </summary>
    public GameObject QTEHandIcon
    {
        get
        {
            return mView.SpinousBallTrapQTEHandIcon.gameObject;
        }
    }

    /// <summary>
    /// The slide hint takes the given world euler angles. The drop icon is placed 100 units to the
    /// right of the hand, at (236, -365, 0).
    /// </summary>
    public void InitQTE(Vector3 moveTipsEulerAngle)
    {

        mView.SpinousBallTrapQTESlideMoveTips.transform.eulerAngles = moveTipsEulerAngle;
        mView.SpinousBallTrapQTEHandIcon.transform.localPosition   = mSpinousBallTrapQTEHandIconOriLocalPos;

        mView.SpinousBallTrapQTEDropTipsIcon.transform.localPosition =
            mView.SpinousBallTrapQTEHandIcon.transform.localPosition + Vector3.right * 100;

        mView.SpinousBallTrapQTESlideMoveTips.gameObject.SetActive(true);
        mView.SpinousBallTrapQTEHandIcon.gameObject.SetActive(true);
        mView.SpinousBallTrapQTEOperationBoard.SetActive(true);
        mView.SpinousBallTrapQTEDropTipsIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike HideQteResultTips, this leaves the operation board active and the camera unchanged.
    /// </summary>
    public void HideQTE()
    {
        mView.SpinousBallTrapQTESlideMoveTips.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEHandIcon.gameObject.SetActive(false);
        mView.SpinousBallTrapQTEDropTipsIcon.gameObject.SetActive(false);

    }
}
