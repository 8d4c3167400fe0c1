/*
 * Shows a trap-event result banner. ShowQteResultTips activates the success or failure tip and
 * slides it in from lower left along a 14-degree line, then out to upper right, and arms a timer.
 * Update adds each frame's time; 1.5 seconds after the show it resets and hides both tips and
 * calls the stored callback. OpenUI must run first to cache the view and set the timings.
 */
using System.Collections;
using TCom;
using Framework;
using System.Security.Cryptography;
using Framework.ExpressionParse;
using Framework.LogicExpression;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Net.Protocol.ServPacket;
using WelbeDex.Game.MessageCenter;
using com.u2d;
using UnityEngine;

/// <summary>
/// 陷阱事件窗口逻辑
/// </summary>
public class UI_LurkerTrapEvent_Logic : BaseUIView
{
    public delegate void CallBackDelegate();

    private Vector3 mQteBtnPointLeftBorder = Vector3.left * 200;
    private Vector3 mQteBtnPointRightBorder = Vector3.right * 200;
    private Vector3 mQteBtnPointUpBorder = Vector3.up * 200;
    private Vector3 mQteBtnPointDowmBorder = Vector3.down * 200;

    private UI_LurkerTrapEvent_View mView;
    /// <summary>
    /// Both tips are moved back to this position before they are hidden.
    /// </summary>
    private Vector3 mTipsOriLocalPos;

    #region 判断有没有QTE事件的发生;
    /// <summary>
    /// 判断结果
    /// </summary>
    private bool mHideQteResult;
    /// <summary>
    /// 显示结果Timer
    /// </summary>
    private float mTimer;
    /// <summary>
    /// 判断停留时间
    /// </summary>
    private float mHideQteResultTime;

    #endregion

    private CallBackDelegate mCallBack;

    public void OpenUI()
    {
        mHideQteResult = false;
        mTimer = 0.0f;
        mHideQteResultTime = 1.5f;

        mView = gameObject.GetComponent<UI_LurkerTrapEvent_View>();

        base.OpenUI();
    }


    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1);

    }

    protected override void Update()
    {

        // The timer runs every frame; ShowQteResultTips zeroes it, and clearing the flag before
        // hiding makes the callback fire once per show.
        mTimer += Time.deltaTime;
        if (mHideQteResult == true && mTimer >= mHideQteResultTime)
        {
            mHideQteResult = false;
            HideQteResultTips();
        }

        base.Update();
        
    }

    /// <summary>
    /// 显示结果
    /// </summary>
    /// <param name="gameWin"></param>
    /// <param name="endGameCallback"></param>
    public void ShowQteResultTips( bool gameWin, CallBackDelegate endGameCallback )
    {
        //添加回掉注册;
        mCallBack = endGameCallback;

        #region 判断动画;

        GameObject targetTips = null;
        if (gameWin == true)
        {
            targetTips = mView.LurkerTrapQTESucessTips.gameObject;
        }
        else
        {
            targetTips = mView.LurkerTrapQTEFailTips.gameObject;
        }
        targetTips.SetActive(true);

        float iTweenAngle = 14.0f;

        float tweenInDuration = 0.25f;
        float tweenOutDelay = 0.5f;

        Quaternion facing = Quaternion.Euler(Vector3.forward * iTweenAngle);
        // Rotating 14 degrees about z turns left*750 into about (-727.7,-181.4,0) and right*750
        // into about (727.7,181.4,0).
        Vector3 startPos = targetTips.transform.localPosition + facing * Vector3.left * 750;
        Vector3 endPos = targetTips.transform.localPosition + facing * Vector3.right * 750;

        Hashtable targetAtt = new Hashtable();
        targetAtt.Add("position", startPos);
        targetAtt.Add("islocal", true);
        targetAtt.Add("time", tweenInDuration);
        targetAtt.Add("easetype", iTween.EaseType.easeOutQuart);
        // Slides in from startPos over 0.25 s. The move out starts at 0.5 s and ends at 0.75 s,
        // and the tips are hidden at 1.5 s.
        iTween.MoveFrom(targetTips, targetAtt);

        Hashtable targetAttOut = new Hashtable();
        targetAttOut.Add("position", endPos);
        targetAttOut.Add("islocal", true);
        targetAttOut.Add("delay", tweenOutDelay);
        targetAttOut.Add("time", tweenInDuration);
        targetAttOut.Add("easetype", iTween.EaseType.easeOutQuart);
        iTween.MoveTo(targetTips, targetAttOut);

        #endregion

        mHideQteResult = true;
        mTimer = 0.0f;
    }

    private void HideQteResultTips()
    {
        // Resets positions before deactivating, so the next show starts from the same point.
        mView.LurkerTrapQTESucessTips.transform.localPosition = mTipsOriLocalPos;
        mView.LurkerTrapQTEFailTips.transform.localPosition = mTipsOriLocalPos;

        mView.LurkerTrapQTESucessTips.gameObject.SetActive(false);
        mView.LurkerTrapQTEFailTips.gameObject.SetActive(false);

        // Runs after both tips are hidden.
        mCallBack();
    }

    public void ShowSelectPosTips()
    {
        mView.SelectPosTips.SetActive(true);
    }

    public void HideSelectPosTips()
    {
        mView.SelectPosTips.SetActive(false);
    }

    public void HideTitle()
    {
        mView.TrapTitle.SetActive(false);
    }
}
