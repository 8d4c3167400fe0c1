/*
 * Drives one opponent slot in the lobby strip. SetValue caches the view on its first call, keeps
 * the enemy readable through EnemyPeople and writes its name and fighting power, or blanks for a
 * null enemy. It then calls RefeshEndState, which switches the slot between its pending look and
 * its finished look. RefeshEndState and SetDelegate only work once SetValue has found the view.
 */
using UnityEngine;

public class UI_GuildCombat_LobbyTemp_Logic : MonoBehaviour {
    private UI_GuildCombat_LobbyTemp_View mView;

    private UI_GuildCombat_Logic.EnemyPepole mEnemyPeople;

    public UI_GuildCombat_Logic.EnemyPepole EnemyPeople
    {
        get { return mEnemyPeople; }
    }

    public void SetValue(UI_GuildCombat_Logic.EnemyPepole enemy, bool isEnd = false, bool isWin = false)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_LobbyTemp_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_LobbyTemp_View>()失败");
                return;
            }
        }
        // Stored even when null, so EnemyPeople reports null for an empty slot.
        this.mEnemyPeople = enemy;
        if (enemy != null)
        {
            mView.playerName.text = enemy.EnemyName;

            mView.PlayerFight.text = enemy.EnemyFight + string.Empty;
          
        }
        else
        {
            // An empty slot shows no name and a power of "0".
            mView.playerName.text = string.Empty;
            mView.PlayerFight.text = "0";
        }
        RefeshEndState(isEnd, isWin);
    }

    public void RefeshEndState(bool isEnd, bool isWin)
    {
        if (mView == null)
        {
            LogListener.LogError("mView为空,未能声明委托");
            return;
        }
        // The end label and the enemy label are never visible together; isEnd picks which one
        // shows.
        mView.EndLabel.gameObject.SetActive(isEnd);
        mView.EnemyLabel.SetActive(!isEnd);
        if (isEnd)
        {
            // The result text is one of two localized strings. A win tints the end label warm and
            // keeps it active, while a loss greys it.
            mView.EndLabel.text = LTLocalization.Get(isWin ? 920450042: 920450043);
            if (isWin)
            {
                GUIBridge.ActiveBtn(mView.EndLabel.gameObject, true, new Color(1, 245 / 255f, 191 / 255f));
            }
            else
            {
                GUIBridge.DeactiveBtn(mView.EndLabel.gameObject, true, Color.gray);
            }
            // A finished slot greys out both its prepare and its details buttons.
            GUIBridge.DeactiveBtn(mView.PrepareBtn, true, Color.white);
            GUIBridge.DeactiveBtn(mView.DetailsBtn, true, Color.white);
        }
        else
        {
            // A pending slot has both buttons active, in the same warm tint used for a won result.
            GUIBridge.ActiveBtn(mView.PrepareBtn, true, new Color(1, 245 / 255f, 191 / 255f));
            GUIBridge.ActiveBtn(mView.DetailsBtn, true, new Color(1, 245 / 255f, 191 / 255f));
        }
        // The prepare button's text also follows isEnd. If the button has no child label, its text
        // is left unchanged.
        UILabel mBtnLabel = mView.PrepareBtn.GetComponentInChildren<UILabel>();
        if (mBtnLabel != null)
        {
            if (isEnd)
            {
                mBtnLabel.text = LTLocalization.Get(920950011);
            }
            else
            {
                mBtnLabel.text = LTLocalization.Get(920980014);
            }
        }
    }
    public void SetDelegate(UIEventListener.VoidDelegate detailsDelegate, UIEventListener.VoidDelegate prepareDelegate)
    {
        if (mView == null)
        {
            LogListener.LogError("mView为空,未能声明委托");
            return;
        }
        UIEventListener.Get(mView.DetailsBtn).onClick = detailsDelegate;
        UIEventListener.Get(mView.PrepareBtn).onClick = prepareDelegate;
    }
}
