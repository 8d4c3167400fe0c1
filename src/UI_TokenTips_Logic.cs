/// <summary>
/// CDk界面的逻辑处理，该界面为用户自己的界面，用于显示自己的CDk值，玩家只能复制
/// </summary>
using UnityEngine;

/// <summary>
/// One view serves two modes: OpenGetUI shows the token with copy and quit buttons, and OpenSetUI
/// shows cancel and confirm buttons. Each open sets which buttons are active and which handlers
/// they call.
/// </summary>
public class UI_TokenTips_Logic : BaseUIView
{
    private UI_TokenTips_View mView;

    /// <summary>
    /// 打开获取对话框
    /// </summary>
    public void OpenGetUI(UIEventListener.VoidDelegate closeDelegate)
    {
        base.OpenUI();
        // The view is fetched on the first open and reused; Token and CloseUI depend on it.
        if (mView == null)
        {
            mView = base.GetComponent<UI_TokenTips_View>();
        }
        UIEventListener.Get(mView.QuiteBtn).onClick = closeDelegate;
        UIEventListener.Get(mView.CopyBtn).onClick = _Copy;
        mView.QuiteBtn.SetActive(true);
        mView.CopyBtn.SetActive(true);
        mView.CancleBtn.SetActive(false);
        mView.SureBtn.SetActive(false);

        // In get mode the token label's collider is off, so it takes no clicks; set mode turns it
        // back on.
        BoxCollider bc = mView.TokenLabel.gameObject.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.enabled = false;
        }

        mView.TitleLabel.text = LTLocalization.Get(LocalizationGeneralType.TokenTip_Get_Title);
        string get_explain0 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Get_Explain0);
        string get_explain1 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Get_Explain1);
        string get_explain2 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Get_Explain2);
        string get_explain3 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Get_Explain3);
        // The four explanation strings are joined with line breaks.
        mView.ExplainLabel.text = get_explain0 + "\n" + get_explain1 + "\n" + get_explain2 + "\n" + get_explain3;

    }
    /// <summary>
    /// 打开设置对话框
    /// </summary>
    /// <param name="closeDelegate"></param>
    public void OpenSetUI(UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate sureDelegate)
    {
        base.OpenUI();
        if (mView == null)
        {
            mView = base.GetComponent<UI_TokenTips_View>();
        }
        UIEventListener.Get(mView.CancleBtn).onClick = closeDelegate;
        UIEventListener.Get(mView.SureBtn).onClick = sureDelegate;
        mView.QuiteBtn.SetActive(false);
        mView.CopyBtn.SetActive(false);
        mView.CancleBtn.SetActive(true);
        mView.SureBtn.SetActive(true);

        BoxCollider bc = mView.TokenLabel.gameObject.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.enabled = true;
        }

        mView.TitleLabel.text = LTLocalization.Get(LocalizationGeneralType.TokenTip_Set_Title);
        string set_explain0 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Set_Explain0);
        string set_explain1 = LTLocalization.Get(LocalizationGeneralType.TokenTip_Set_Explain1);
        mView.ExplainLabel.text = set_explain0 + "\n" + set_explain1;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI()
    {
        // All four handlers are cleared whichever mode was open; mView must already be set by one
        // of the open calls.
        UIEventListener.Get(mView.QuiteBtn).onClick = null;
        UIEventListener.Get(mView.CopyBtn).onClick = null;
        UIEventListener.Get(mView.CancleBtn).onClick = null;
        UIEventListener.Get(mView.SureBtn).onClick = null;
        base.ClosedUI(0f);
    }

    void _Copy(GameObject btn)
    {
        string copyStr = mView.TokenLabel.text;

        // Copies through the SDK bridge when there is one, else through a TextEditor select-all
        // and copy, then shows a confirmation tip.
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.CopyToClipboard(copyStr);
        }
        else
        {
            var te = new UnityEngine.TextEditor();
            te.text = copyStr;
            te.SelectAll();
            te.Copy();
        }
        GUIBridge.Instance.ShowSystemTips(UnityEngine.Vector3.zero, LTLocalization.Get(LocalizationGeneralType.TokenTip_Copy),
            null, false);
    }

    /// <summary>
    /// Reads as empty and ignores writes until an open call has fetched the view, so set it after
    /// opening.
    /// </summary>
    public string Token
    {
        get
        {
            if (mView != null)
            {
                return mView.TokenLabel.text;
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            if (mView != null)
            {
                mView.TokenLabel.text = value;
            }
        }
    }
}
