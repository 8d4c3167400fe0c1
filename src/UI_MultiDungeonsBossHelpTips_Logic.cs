/*
 * Shows a one-shot yes/no dialog. OpenUI fills the title, body and button texts and routes both
 * buttons through handlers that call the caller's callback, when one is given, and then destroy
 * the dialog's GameObject.
 */
using UnityEngine;
using WelbeDex.Logic;
using WelbeDex.Bridge;

public class UI_MultiDungeonsBossHelpTips_Logic : MonoBehaviour
{
 
    public void OpenUI(string title, string text, string yesText, UIEventListener.VoidDelegate yesCallback, string noText, UIEventListener.VoidDelegate noCallback)
    {
        mYesCallback = yesCallback;
        mNoCallback = noCallback;

        // The callbacks are stored before this lookup, so a missing view logs an error and leaves
        // both buttons unbound.
        mView = gameObject.GetComponent<UI_MultiDungeonBossHelpTips_View>();
        if (null == mView)
        {
            LogListener.LogError("The view is null");
            return;
        }

        mView.mTitle.text = title;
        mView.mText.text = text;
        mView.mYesText.text = yesText;
        mView.mNoText.text = noText;

        UIEventListener.Get(mView.mYes).onClick = _OnYesButtonClickedHandler;
        UIEventListener.Get(mView.mNo).onClick = _OnNoButtonClickedHandler;
    }

    private void _OnYesButtonClickedHandler(GameObject go)
    {
        if (mYesCallback != null)
        {
            mYesCallback(go);
        }
        // Destroying the whole object makes the dialog single-use, so each prompt needs a new
        // instance.
        GameObject.Destroy(gameObject);
    }

    private void _OnNoButtonClickedHandler(GameObject go)
    {
        if (mNoCallback != null)
        {
            mNoCallback(go);
        }
        GameObject.Destroy(gameObject);
    }

    private UI_MultiDungeonBossHelpTips_View mView;
    private UIEventListener.VoidDelegate        mYesCallback;
    private UIEventListener.VoidDelegate        mNoCallback;
}
