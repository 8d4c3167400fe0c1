/*
 * Shows a win or loss summary with win and guild numbers and their gains, and lets the player
 * dismiss it only after a delay.
 */
using UnityEngine;

public class UI_GuildCombatTips_Logic : BaseUIView
{
    private UI_GuildCombatTips_View mView;

    private UIEventListener.VoidDelegate mQuitDelegate;

    public void OpenUI(bool isWin, int winNum, int winAddNum, int guildNum, int guildAddNum, UIEventListener.VoidDelegate quitDelegate)
    {
        this.OpenUI();
        mView = this.GetComponent<UI_GuildCombatTips_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildCombatTips_View>()失败");
            return;
        }
        mQuitDelegate = quitDelegate;
        if (mView.ClickTips != null)
	    {
	        mView.ClickTips.alpha = 0f;
	    }
        // The quit click is bound and the hint shown only after 2 seconds, so an early tap cannot
        // dismiss the summary.
        Invoke("OpenCollider", 2f);

        mView.WinTitle.SetActive(isWin);
        mView.LoseTitle.SetActive(!isWin);
        mView.WinNum.text = winNum + string.Empty;
        // A gain of zero or less shows no text; a gain of 3 shows "+3".
        if (winAddNum > 0)
        {
            mView.WinAddNum.text = "+" + winAddNum;
        }
        else
        {
            mView.WinAddNum.text = string.Empty;
        }
        mView.GuildNum.text = guildNum + string.Empty;
        if (guildAddNum > 0)
        {
            mView.GuildAddNum.text = "+" + guildAddNum;
        }
        else
        {
            mView.GuildAddNum.text = string.Empty;
        }
    }

    private void OpenCollider()
    {
        UIEventListener.Get(mView.Quit).onClick = mQuitDelegate;
        if (mView.ClickTips != null)
        {
            mView.ClickTips.alpha = 1f;
        }
    }

    /// <summary>
    /// Unbinds the quit click, then closes after delay seconds, 1 by default.
    /// </summary>
    public void CloseUI(float delay = 1f)
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        this.ClosedUI(delay);
    }

}
