#region File Description
/// <summary>
/// UI_PreEventTips
/// 
/// 访问预告界面方法
/// </summary>																								
#endregion
using System.Collections;
using UnityEngine;

/// <summary>
/// UI预告界面逻辑类.
/// </summary>
public class UI_PreEventTips_Logic : BaseUIView
{
    /// <summary>
    /// View引用.
    /// </summary>
    private UI_PreEventTips_View mView;
    /// <summary>
    /// 花火特效
    /// </summary>
    private GameObject mTipWndEffect;
    /// <summary>
    /// 弹出动画是否结束标记.
    /// </summary>
    private bool mTipsAnimationOver = false;

    /// <summary>
    /// 动画计时器.
    /// </summary>
    private float mTimer = 0;
    /// <summary>
    /// 动画激活时间--对框弹出.
    /// </summary>
    private float mActiveReadyStateTime = 0;
    /// <summary>
    /// 动画激活标记.
    /// </summary>
    private bool mIfActiveReadyState = false;

    /// <summary>
    /// 动画激活时间--UIButton激活.
    /// </summary>
    private float mActiveUIButtonTime = 0;
    /// <summary>
    /// 动画激活标记.
    /// </summary>
    private bool mIfActiveUIButton = false;

    /// <summary>
    /// 体力注指示文本--充足颜色.
    /// </summary>
    private Color mEnoughVigorColor = new Color(238 / 255f, 235 / 255f, 233 / 255f, 1);
    /// <summary>
    /// 体力指示文本--不足颜色.
    /// </summary>
    private Color mLackVigorColor = Color.red;
    /// <summary>
    /// 确认按钮文本高位坐标.
    /// </summary>
    private Vector3 mBtnLabelHighPos = Vector3.up * 8;
    /// <summary>
    /// 确认按钮文本低位坐标.
    /// </summary>
    private Vector3 mBtnLabelLowPos = Vector3.down * 4;
    /// <summary>
    /// 按钮标签文本大尺寸.
    /// </summary>
    private int mBtnLabelSizeL = 36;
    /// <summary>
    /// 按钮标签文本小尺寸.
    /// </summary>
    private int mBtnLabelSizeS = 30;

    #region Public Methods

    /// <summary>
    /// 打开UI.
    /// </summary>
    /// <param name="currentVigorValue">当前体力.</param>
    /// <param name="costVigorValue">消耗体力.</param>
    /// <param name="tipsTitle">提示标题.</param>
    /// <param name="description">内容描述.</param>
    /// <param name="confirmBtnText">确认按钮文本.</param>
    /// <param name="toggleEvent">是否添加体力改变动画.</param>
    /// <param name="secondTips">当mAssistCancleBtn为返回键时使用的提示文本</param>
    public void OpenUI(int currentVigorValue, int costVigorValue, float delayShowUI, string tipsTitle, string description, string confirmBtnText,
                        UIEventListener.VoidDelegate confirmDelegate,
                        UIEventListener.VoidDelegate cancleDelegate,
                        bool toggleEvent = false,
                        string secondTips = "")
    {
        mView = gameObject.GetComponent<UI_PreEventTips_View>();

        // Assigning onClick replaces any handler left from an earlier opening, so reopening the
        // window never stacks confirm or cancel callbacks.
        UIEventListener.Get(mView.ConfirmBtn.gameObject).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn.gameObject).onClick = cancleDelegate;
        // Arms both Update timers. mIfActiveUIButton is set true here, but DelayPopupUI clears it
        // again before this call returns, so the button timer is armed too.
        mIfActiveReadyState = false;
        mActiveReadyStateTime = 0.4f;
        mActiveUIButtonTime = 0.3f;
        mIfActiveUIButton = true;

        // With toggleEvent the assist button plays the background effect. Without it, the assist
        // button is bound to the same cancel callback as CancleBtn.
        if (toggleEvent)
        {
            UIEventListener.Get(mView.AssistCancleBtn).onClick = _OnShowClickTipsDelegate;
            mView.AssistCancleBtn.SetActive(true);

            // CreatEffect may return null, so the effect is optional and every later use is
            // null-checked. It is parented to this window 400 units down, the same spot the popup
            // tween moves TipsWnd to, and stays hidden until the assist button is clicked.
            mTipWndEffect = (GameObject)GUIBridge.Instance.CreatEffect("Fx_ui_background");
            if (mTipWndEffect != null)
            {
                mTipWndEffect.transform.parent = transform;
                mTipWndEffect.transform.localPosition = Vector3.down * 400;
                mTipWndEffect.transform.localRotation = Quaternion.identity;
                mTipWndEffect.transform.localScale = Vector3.one;

                mTipWndEffect.SetActive(false);
            }
        }
        else
        {
            UIEventListener.Get(mView.AssistCancleBtn).onClick = cancleDelegate;
            UISprite assistButton = mView.AssistCancleBtn.GetComponent<UISprite>();
            // Clearing the atlas leaves the assist sprite with no image to draw while its click
            // handler stays bound.
            if (assistButton != null) assistButton.atlas = null;
        }

        mView.TipsTitle.text = tipsTitle;
        mView.ConfirmBtnText.text = confirmBtnText;
        mView.EventDescription.text = description;
        if (mView.SecondTips != null)
            mView.SecondTips.text = secondTips;
        // The current value goes through a localized format string as its only argument.
        // CostVigorValue below is shown as a bare number.
        mView.CurrentVigorValue.text = LTLocalization.Get(920290001, new object[] { currentVigorValue.ToString() });
        mView.CostVigorValue.text = costVigorValue.ToString();
        // Red only when current is below cost: current 5, cost 6 gives red; 6 and 6 gives the
        // normal colour.
        mView.CurrentVigorValue.color = currentVigorValue >= costVigorValue ? mEnoughVigorColor : mLackVigorColor;
        // A positive cost shows the cost widgets, so the label moves up 8 and uses the 30 size. A
        // cost of zero or less hides them, and the label sits 4 lower at size 36.
        mView.ConfirmBtnText.transform.localPosition = costVigorValue > 0 ? mBtnLabelHighPos : mBtnLabelLowPos;
        mView.ConfirmBtnText.fontSize = costVigorValue > 0 ? mBtnLabelSizeS : mBtnLabelSizeL;
        mView.TipsTitle.MakePixelPerfect();
        mView.VigorCostTipsWnd.SetActive(costVigorValue > 0);
        mView.BtnVigorTips.SetActive(costVigorValue > 0);
        // Parks the window 1000 units down so that DelayPopupUI can slide it up to 400 down.
        mView.TipsWnd.transform.localPosition = Vector3.down * 1000;
        mView.TipsWnd.SetActive(true);
        // Blocks assist clicks until Update reports that the pop-up timing has passed.
        mTipsAnimationOver = false;

        DelayPopupUI(delayShowUI);

        base.OpenUI();
    }

    /// <summary>
    /// 提示界面移入.
    /// </summary>
    /// <param name="delay">动画等待时间.</param>
    public void DelayPopupUI(float delay)
    {

        // Sets up an iTween move of TipsWnd to local (0, -400, 0) over 0.35 s with cubic ease-out,
        // starting after the given delay. When the move starts, iTween calls SetStarSize by name
        // on this object, so renaming that method breaks the call.
        Hashtable ht = new Hashtable();
        ht.Add("position", Vector3.down * 400);
        ht.Add("islocal", true);
        ht.Add("time", 0.35f);
        ht.Add("delay", delay);
        ht.Add("easetype", iTween.EaseType.easeOutCubic);
        ht.Add("onstart", "SetStarSize");
        ht.Add("onstarttarget", gameObject);

        iTween.MoveTo(mView.TipsWnd, ht);

        // Restarts the shared timer. It counts from this call, not from the end of the delay.
        // Update activates the assist button when mTimer reaches 0.3 s and resets the timer, then
        // finishes the ready state 0.4 s after that (about 0.7 s in all).
        mIfActiveUIButton = false;
        mTimer = 0;
    }

    /// <summary>
    /// 关闭UI.
    /// </summary>
    /// <param name="delay">关闭延时时间.</param>
    public override void ClosedUI(float delay = 0)
    {

        // Drops the caller's delegates so a hidden window cannot fire them or keep them alive.
        UIEventListener.Get(mView.ConfirmBtn.gameObject).onClick = null;
        UIEventListener.Get(mView.CancleBtn.gameObject).onClick = null;
        UIEventListener.Get(mView.AssistCancleBtn).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI(delay);
    }

    /// <summary>
    /// 显示体力提示窗口.
    /// </summary>
    /// <param name="currentVigorValue">当前体力.</param>
    /// <param name="costVigorCount">消耗体力.</param>
    /// <remarks>没有体力时的再次进入调用.</remarks>
    public void ShowTipsWnd(int currentVigorValue, int costVigorCount)
    {
        // Unlike OpenUI, this shows a plain number, and turns red only at exactly 0: current 3,
        // cost 5 keeps the normal colour here.
        mView.CurrentVigorValue.text = currentVigorValue.ToString();
        mView.CurrentVigorValue.color = (currentVigorValue == 0) ? mLackVigorColor : mEnoughVigorColor;
        mView.CostVigorValue.text = costVigorCount.ToString();
        mView.TipsWnd.SetActive(true);
    }

    public void HideTipsWnd()
    {
        ClosedUI();
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// Both checks read one shared mTimer, and each one resets it when it fires, so the later check
    /// measures from the earlier one. mTimer is not reset otherwise and keeps growing after both
    /// have fired.
    /// </summary>
    protected override void Update()
    {
        mTimer += Time.deltaTime;

        //控制对话框移动动画特效
        if (mTimer >= mActiveReadyStateTime && !mIfActiveReadyState)
        {
            mIfActiveReadyState = true;
            mTimer = 0;
            mTipsAnimationOver = true;

            if (mTipWndEffect != null) mTipWndEffect.SetActive(false);
        }

        //控制按钮动画 使按钮的移动动画完成后再激活
        if (mTimer >= mActiveUIButtonTime && !mIfActiveUIButton)
        {
            mIfActiveUIButton = true;
            mTimer = 0;
            mView.AssistCancleBtn.SetActive(true);
            mTipsAnimationOver = true;
        }
        base.Update();
    }
    #endregion

    #region Delegate Method
    /// <summary>
    /// Works only after Update has set mTimer's ready flag. Clearing mIfActiveReadyState re-arms
    /// the first check in Update, which hides the effect again and re-enables clicks once mTimer is
    /// at least 0.4.
    /// </summary>
    private void _OnShowClickTipsDelegate(GameObject btn)
    {
        if (mTipsAnimationOver)
        {
            if (mTipWndEffect != null) mTipWndEffect.SetActive(true);
            mTipsAnimationOver = false;
            mIfActiveReadyState = false;
        }
    }
    #endregion

    //================================新手引导用=====================================
    void SetStarSize()
    {
        // Runs through iTween's onstart message when the popup move begins, so the title stars are
        // resized as the window appears.
        mView.TitleStarL.MakePixelPerfect();
        mView.TitleStarR.MakePixelPerfect();
    }

    /// <summary>
    /// Tints the confirm button. The button keeps its click handler.
    /// </summary>
    public void SetConfirmBtnColor(Color color)
    {
        mView.ConfirmBtn.color = color;
    }

    public void ActiveConfirmBtnCollider()
    {
        GUIBridge.ActiveBtn(mView.ConfirmBtn.gameObject, false, Color.white);
    }

    public void DeactiveConfirmBtnCollider()
    {
        GUIBridge.DeactiveBtn(mView.ConfirmBtn.gameObject, false, Color.white);
    }

    public void DeactiveCancleBtnCollider()
    {
        // Greys the cancel button out, as the other Deactive*BtnCollider methods do.
        GUIBridge.DeactiveBtn(mView.CancleBtn.gameObject, false, Color.white);
    }

    public void DeactiveAssistCancleBtnCollider()
    {
        GUIBridge.DeactiveBtn(mView.AssistCancleBtn.gameObject, false, Color.white);
    }
}
