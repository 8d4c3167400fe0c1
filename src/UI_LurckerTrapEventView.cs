/*
 * Shows the outcome of a lurker-trap quick-time event, plus a few on/off hints. ShowQteResultTips
 * picks the success or failure texture and flies it in from the left along a line tilted 14
 * degrees. It holds the texture briefly, flies it out to the right, and schedules
 * HideQteResultTips after 1.5 seconds. HideQteResultTips puts both textures back, hides them and
 * runs the stored callback.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 潜行诱捕机关界面
/// </summary>
public class UI_LurckerTrapEventView : BaseUIView
{
    public GameObject SelectPosTips;
    public GameObject LurkerTrap;
    public UITexture LurkerTrapQTESucessTips;
    public UITexture LurkerTrapQTEFailTips;
    private Vector3 mTipsOriLocalPos;
    public GameObject TrapTitle;
    private Vector3 mQteBtnPointLeftBorder = Vector3.left * 200f;
    private Vector3 mQteBtnPointRightBorder = Vector3.right * 200f;
    private Vector3 mQteBtnPointUpBorder = Vector3.up * 200f;
    private Vector3 mQteBtnPointDowmBorder = Vector3.down * 200f;
    private CallBackDelegate CallBack;

    public void OpenUI()
    {
        base.OpenUI();
    }

    public override void ClosedUI(float delay = 0f)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1f);
    }

    public void ShowQteResultTips(bool gameWin, CallBackDelegate endGameCallback)
    {
        // Callers must pass a non-null callback, since HideQteResultTips invokes it directly.
        CallBack = endGameCallback;

        float showTipTimeSpace = 1.5f;
        GameObject mTipsGameObj = null;

        if (gameWin == true)
        {
            mTipsGameObj = LurkerTrapQTESucessTips.gameObject;
        }
        else
        {
            mTipsGameObj = LurkerTrapQTEFailTips.gameObject;
        }

        mTipsGameObj.SetActive(true);


        float flyTipAnimTiltAngle = 14.0f;
        float flyTipAnimTimeFromLeftToRight = 0.25f;
        float flyTipAnimDelayTime = 0.5f;

        Quaternion tiltRot = Quaternion.Euler(Vector3.forward * flyTipAnimTiltAngle);
        // Offsets are 750 units along the tilted axis. Rotating Vector3.left by 14 degrees about z
        // gives about (-0.970, -0.242), so the start is roughly 728 left and 181 below the current
        // position. The end is the mirror image, up and to the right.
        Vector3 flyTipBeginPos = mTipsGameObj.transform.localPosition + tiltRot * Vector3.left * 750;
        Vector3 flyTipEndPos = mTipsGameObj.transform.localPosition + tiltRot * Vector3.right * 750;

        Hashtable ht1 = new Hashtable();
        ht1.Add("position", flyTipBeginPos);
        ht1.Add("islocal", true);
        ht1.Add("time", flyTipAnimTimeFromLeftToRight);
        ht1.Add("easetype", iTween.EaseType.easeOutQuart);
        // MoveFrom jumps to the begin position and tweens back to the current one in 0.25 s. The
        // MoveTo below starts after 0.5 s, so the tip rests for 0.25 s, leaves by 0.75 s, and is
        // hidden at 1.5 s.
        iTween.MoveFrom(mTipsGameObj, ht1);

        Hashtable ht2 = new Hashtable();
        ht2.Add("position", flyTipEndPos);
        ht2.Add("islocal", true);
        ht2.Add("delay", flyTipAnimDelayTime);
        ht2.Add("time", flyTipAnimTimeFromLeftToRight);
        ht2.Add("easetype", iTween.EaseType.easeOutQuart);
        iTween.MoveTo(mTipsGameObj, ht2);

        // Invoke takes the method name as a string, so renaming HideQteResultTips breaks this call
        // without a compile error.
        Invoke("HideQteResultTips", showTipTimeSpace);
    }

    public void HideQteResultTips()
    {
        // Both textures are reset and hidden whichever one was shown, so the next call starts from
        // the same state.
        LurkerTrapQTESucessTips.transform.localPosition = mTipsOriLocalPos;
        LurkerTrapQTEFailTips.transform.localPosition = mTipsOriLocalPos;
        LurkerTrapQTESucessTips.gameObject.SetActive(false);
        LurkerTrapQTEFailTips.gameObject.SetActive(false);

        CallBack();
    }

    public void ShowSelectPosTips()
    {
        SelectPosTips.SetActive(true);
    }

    public void HideSelectPosTips()
    {
        SelectPosTips.SetActive(false);
    }

    public void HideTitle()
    {
        TrapTitle.SetActive(false);
    }

    public delegate void CallBackDelegate();
}
