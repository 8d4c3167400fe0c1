/*
 * Shows the post-battle result panel. OpenUI binds the quit handler, opens the base view, plays
 * the entry tween, shows either the win panel or the fail panel, stops the BGM and hides every
 * non-null skill mark of the BattleApp. The quit collider stays off for the first second and is
 * switched back on by OpenCollider through Invoke. ClosedUI hides the object and unbinds the quit
 * handler.
 */
using UnityEngine;

public class UI_AfterFightView : BaseUIView
{

    /// <summary>
    /// 返回按钮监听对象
    /// </summary>
    public GameObject QuitBtnListener;
    /// <summary>
    /// 胜利的UI面板
    /// </summary>
    public GameObject WinUI;
    /// <summary>
    /// 失败的UI面板
    /// </summary>
    public GameObject FailedUI;

    public TweenScale BattleTween;

    //打开UI
    public void OpenUI(bool iswin,BattleApp mBattleApp, UIEventListener.VoidDelegate quitDelegate)
    {
        //初始化返回按钮事件
        UIEventListener.Get(QuitBtnListener).onClick = quitDelegate;
        base.OpenUI();

        this.QuitBtnListener.GetComponent<BoxCollider>().enabled = false;
        this.BattleTween.enabled = true;
        ShowBattleResult(iswin);
        // Invoke finds the method by its name, so OpenCollider must keep this name.
        Invoke("OpenCollider", 1);

        //2013/8/13  结算面板中的BGM效果
        LocalAppSetting.Instance.StopBGM();

        //2013/10/19 取消技能提示
        for (int i = 0; i < mBattleApp.SkillMark.Length; i++)
        {
            if (mBattleApp.SkillMark[i] != null)
            {
                mBattleApp.SkillMark[i].SetActive(false);
            }
        }
    }

    void OpenCollider()
    {
        QuitBtnListener.GetComponent<BoxCollider>().enabled = true;
    }
    //关闭UI
    public override void ClosedUI(float delay = 1f)
    {
        gameObject.SetActive(false);
        // The delay argument is not used; the base is always called with 1.
        base.ClosedUI(1f);
        UIEventListener.Get(QuitBtnListener).onClick = null;
    }

    /// <summary>
    /// 2013-06-26 描述：显示胜利或者失败的UI面板
    /// </summary>
    /// <param name="isWin">true是胜利，false是失败</param>
    public void ShowBattleResult(bool isWin)
    {
        if (isWin)
        {
            WinUI.SetActive(true);
            FailedUI.SetActive(false);
        }
        else
        {
            WinUI.SetActive(false);
            FailedUI.SetActive(true);
        }
    }
}
