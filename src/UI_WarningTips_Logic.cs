/*
 * Builds and shows a modal confirm dialog on the UI_WarningTips_View found on the same GameObject.
 * Each OpenUI overload fetches the view, binds the button click handlers through UIEventListener,
 * fills the labels and picks a layout, then opens the base view. The plain layout (ShowInfoLayout)
 * shows InfoNode with a text confirm label. The cost layouts show a cost icon and number, and the
 * copy variants also place a cloned preview under CopyNode. mView is set only by the OpenUI
 * overloads and ShowCopyTips, so ClosedUI, the properties, SetConfirmBtnName and SetBtnState need
 * one of those to run first.
 */
using UnityEngine;


public class UI_WarningTips_Logic : BaseUIView
{
    UI_WarningTips_View mView;
    /// <summary>
    /// Holds the clone from the last copy dialog, so the next copy call can destroy it before
    /// making a new one.
    /// </summary>
    GameObject mCopyPreview;

    /// <summary>
    /// 开启界面，弹出对话框
    /// </summary>
    public void OpenUI(string mainTitle, string Info_Warning, string confirmContent, string cancleContent, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate)
    {
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();

        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;
        mView.CancleBtn.SetActive(true);
        mView.ConfirmContent.text = confirmContent;
        mView.CancleContent.text = cancleContent;

        mView.MainTitle.text = mainTitle;
        mView.Info_Tips.text = Info_Warning;

        ShowInfoLayout();
        OpenUI();
    }

    /// <summary>
    /// 开启界面，弹出对话框
    /// </summary>
    public void OpenUI(string mainTitle, string Info_Warning, string confirmContent, string cancleContent, int confirmBtnName, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate)
    {
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();

        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;
        mView.CancleBtn.SetActive(true);
        mView.ConfirmContent.text = confirmContent;
        mView.CancleContent.text = cancleContent;

        mView.MainTitle.text = mainTitle;
        mView.Info_Tips.text = Info_Warning;

        //btn name
        mView.ConfirmBtn.name = confirmBtnName.ToString();

        ShowInfoLayout();
        OpenUI();
    }

    /// <summary>
    /// 只有一个确定按钮
    /// </summary>
    public void OpenUI(string mainTitle, string Info_Warning, string confirmContent, UIEventListener.VoidDelegate confirmDelegate)
    {
        // Cancel delegate is not rebound here; the cancel button is only hidden, and the
        // two-button overloads show it again with their own handler.
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();
        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        mView.ConfirmContent.text = confirmContent;

        mView.MainTitle.text = mainTitle;
        mView.Info_Tips.text = Info_Warning;

        //隐藏
        mView.CancleBtn.gameObject.SetActive(false);

        //confrimBtn左移
        Vector3 pos = mView.ConfirmBtn.transform.localPosition;
        // Only x is zeroed, which keeps the button's height. The two-button overloads do not move
        // it back, so it stays centred until ShowCopyTips sets fixed positions.
        pos.x = 0;
        mView.ConfirmBtn.transform.localPosition = pos;
        ShowInfoLayout();
        OpenUI();
    }

    /// <summary>
    /// 开启界面，弹出对话框 确认按钮增加资源
    /// </summary>
    public void OpenUI(string mainTitle, string Info_Warning, string confirmContent, string cancleContent, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate, string confirmCostResIcon, string confirmCostResValue)
    {
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();

        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;
        mView.CancleBtn.SetActive(true);
        // ConfirmContent is not filled here. The confirm text goes to CostContent, because the
        // plain confirm label is hidden below.
        mView.CancleContent.text = cancleContent;

        mView.MainTitle.text = mainTitle;
        mView.Info_Tips.text = Info_Warning;

        mView.CostIcon.spriteName = confirmCostResIcon;
        mView.CostNum.text = confirmCostResValue;
        mView.CostContent.text = confirmContent;
        //default
        mView.ConfirmContent.gameObject.SetActive(false);
        mView.CostIcon.gameObject.SetActive(true);
        mView.CostNum.gameObject.SetActive(true);

        // Free aspect lets MakePixelPerfect size the icon to its sprite's native size.
        // BasedOnWidth with width 40 then scales the height to match, so an 80x60 sprite ends up
        // 40x30.
        mView.CostIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        mView.CostIcon.MakePixelPerfect();
        mView.CostIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        mView.CostIcon.width = 40;

        // This overload never calls ShowInfoLayout or sets CopyNode or InfoNode. Whichever node an
        // earlier call left active stays shown.
        OpenUI();
    }

    /// <summary>
    /// 开启界面，弹出对话框--复制品
    /// </summary>
    public void OpenUI(GameObject copyObj, string mainTitle, string Info_Warning, string confirmContent, string cancleContent, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate, string confirmCostResIcon, string confirmCostResValue)
    {
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();

        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;
        mView.CancleBtn.SetActive(true);
        mView.MainTitle.text = mainTitle;
        mView.Copy_Tips.text = Info_Warning;

        mView.CostIcon.spriteName = confirmCostResIcon;
        mView.CostNum.text = confirmCostResValue;
        mView.CostContent.text = confirmContent;
        mView.CancleContent.text = cancleContent;
        //default
        mView.ConfirmContent.gameObject.SetActive(false);
        mView.CostIcon.gameObject.SetActive(true);
        mView.CostNum.gameObject.SetActive(true);

        mView.CostIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        mView.CostIcon.MakePixelPerfect();
        mView.CostIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        mView.CostIcon.width = 40;


        // The preview is a fresh Instantiate on each call and the previous one is destroyed first,
        // so only one copy sits under Copy_Parent. Zero position and unit scale undo the offset and
        // scale picked up on reparenting.
        if (mCopyPreview != null)
            GameObject.Destroy(mCopyPreview);
        GameObject parentObj = GameObject.Instantiate(copyObj) as GameObject;
        mCopyPreview = parentObj;
        parentObj.transform.SetParent(mView.Copy_Parent);
        parentObj.transform.localPosition = Vector3.zero;
        parentObj.transform.localScale = Vector3.one;

        mView.CopyNode.SetActive(true);
        mView.InfoNode.SetActive(false);

        OpenUI();
    }

    /// <summary>
    /// Its signature matches UIEventListener.VoidDelegate, so it can be passed straight in as a
    /// button handler that closes the dialog.
    /// </summary>
    public void _OnCloseUIDelegate(GameObject go)
    {
        ClosedUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        // Clearing the handlers keeps a stale delegate from firing on a later open that does not
        // rebind a button. It throws if no open call has set mView yet.
        UIEventListener.Get(mView.ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.CancleBtn).onClick = null;
        UIEventListener.Get(mView.ColliderBg).onClick = null;

        base.ClosedUI();
    }

    /// <summary>
    /// 确认按钮面板Icon的显示状态
    /// </summary>
    public bool TipsIconActiveState
    {
        get
        {
            // True after the cost and copy layouts and false after ShowInfoLayout, since those are
            // the only places that toggle the icon.
            return mView.CostIcon.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 确认按钮面板显示的数量
    /// </summary>
    public UILabel TipsResNum
    {
        get
        {
            return mView.CostNum;
        }
    }

    //通用提示
    public void ShowConfirmTips(string content, string title, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancelDelegate)
    {
        string confirm = LTLocalization.Get(928020062);
        string cancel = LTLocalization.Get(928020063);
        OpenUI(title, content, confirm, cancel, confirmDelegate, cancelDelegate);
        // Font size and pivot are set after OpenUI and no other overload resets them, so they
        // carry over to later dialogs.
        mView.Info_Tips.fontSize = 23;
        mView.Info_Tips.pivot = UIWidget.Pivot.Top;
    }

    //弹窗提示
    public void ShowConfirmTips(string content, string title, UIEventListener.VoidDelegate confirmDelegate)
    {
        string confirm = LTLocalization.Get(928020062);
        OpenUI(title, content, confirm, confirmDelegate);
    }

    //通用提示
    public void ShowCopyTips(GameObject copyObj, string title, string context, int daimondNum, string confirm, string cancle, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancleDelegate)
    {
        mView = this.gameObject.GetComponent<UI_WarningTips_View>();

        UIPanel us = GetComponent<UIPanel>();
        // Putting the dialog one below the top bar's panel, for example top depth 50 gives 49,
        // keeps the top bar drawn above it. If either panel is missing, the depth is left as it
        // is.
        UIPanel top = GUIBridge.Instance.TopController.MyVeiw.GetComponent<UIPanel>();
        if (us != null && top != null)
        {
            us.depth = top.depth - 1;
        }

        UIEventListener.Get(mView.ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleBtn).onClick = cancleDelegate;
        mView.CancleBtn.SetActive(true);

        mView.MainTitle.text = title;
        mView.Copy_Tips.text = context;
        mView.CostContent.text = confirm;
        mView.CancleContent.text = cancle;

        // The cost shows as a negative number, for example 300 becomes "-300".
        mView.CostNum.text = "-" + daimondNum;

        //复制人物
        if (mCopyPreview != null)
            GameObject.Destroy(mCopyPreview);
        GameObject parentObj = GameObject.Instantiate(copyObj) as GameObject;
        mCopyPreview = parentObj;
        parentObj.transform.SetParent(mView.Copy_Parent);
        parentObj.transform.localPosition = Vector3.zero;
        parentObj.transform.localScale = Vector3.one;

        UI_Hero_Element_Logic UI_Hero_Element = parentObj.GetComponent<UI_Hero_Element_Logic>();
        if (UI_Hero_Element != null)
            UI_Hero_Element.HideName();

        // The shift is relative to the label's current position, so every call moves it down a
        // further 16 units.
        mView.Copy_Tips.transform.localPosition += Vector3.down * 16;
        mView.ConfirmBtn.transform.localPosition = new Vector3(135, -119, 0);
        mView.CancleBtn.transform.localPosition = new Vector3(-135, -128, 0);

        mView.CopyNode.SetActive(true);
        mView.InfoNode.SetActive(false);
        //default
        mView.ConfirmContent.gameObject.SetActive(false);
        // CostNum is not activated here and keeps whatever state an earlier call left. This method
        // also never calls OpenUI, so opening the view is left to the caller.
        mView.CostIcon.gameObject.SetActive(true);
    }

    private void ShowInfoLayout()
    {
        mView.CopyNode.SetActive(false);
        mView.InfoNode.SetActive(true);
        mView.ConfirmContent.gameObject.SetActive(true);
        mView.CostIcon.gameObject.SetActive(false);
        mView.CostNum.gameObject.SetActive(false);
    }

    public void SetConfirmBtnName(string btnName)
    {
        // Use after an open call, since it depends on mView.
        mView.ConfirmBtn.name = btnName;
    }

    public void SetBtnState(bool showConfirm, bool showCancle)
    {
        // Hiding one button centres the other by zeroing its x. Showing both does not restore the
        // earlier positions.
        mView.ConfirmBtn.SetActive(showConfirm);
        mView.CancleBtn.SetActive(showCancle);

        //只显示confirm时，移动到中间
        if (showConfirm && !showCancle)
        {
            Vector3 pos = mView.ConfirmBtn.transform.localPosition;
            pos.x = 0;
            mView.ConfirmBtn.transform.localPosition = pos;
        }

        //只显示cancle时，移动到中间
        if (showCancle && !showConfirm)
        {
            Vector3 pos = mView.CancleBtn.transform.localPosition;
            pos.x = 0;
            mView.CancleBtn.transform.localPosition = pos;
        }
    }
}
