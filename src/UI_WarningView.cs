/*
 * Configures and shows a two-button confirmation dialog. OpenUI fills the texts, can show an icon,
 * can switch the buttons to a cancel-style look, lays out the message relative to the tips line,
 * and wires the confirm and cancel delegates, with a background click counting as cancel. ClosedUI
 * unhooks those delegates and plays the hide animation before the base close. SetExtraTips adds an
 * extra line with up to two pictures and must run after OpenUI, whose layout step would otherwise
 * move the labels again.
 */
using UnityEngine;
using NGUIExtension;

public class UI_WarningView : BaseUIView
{
    public UILabel ConfirmContent;
    public UILabel CancleContent;
    public UILabel MainTitle;
    public UILabel WarningInfo;
    public UILabel Tips;
    public GameObject ConfirmBtn;
    public GameObject CancleBtn;
    public UISprite TipsIcon;
    public GameObject ColliderBg;
    public GameObject ExtraTips;   //额外的提示
    public UISprite[] ExtraPics;
    public UILabel[] ExtraNums;

    //取消窗口类型按钮大小
    Vector2 mLeftBtnSize = Vector2.right * 182 + Vector2.up * 104;
    /// <summary>
    /// Cancel-style sizes: 182 by 104 for the cancel button and 136 by 72 for the confirm button.
    /// </summary>
    Vector2 mRightBtnSize = Vector2.right * 136 + Vector2.up * 72;

    /// <summary>
    /// Sets a fixed effect colour on Tips and the confirm label's line spacing once, before any
    /// OpenUI call.
    /// </summary>
    protected override void Awake()
    {
        //防冻伤期间对粗字的特殊修改
        Tips.effectColor = new Color(128f / 255, 41f / 255f, 2f / 255f);
        ConfirmContent.spacingY = 5;
    }

    public void OpenUI(string mainTitle, string warningInfo, string tips, string confirmContent, string cancleContent, UIEventListener.VoidDelegate confirmDelegate, UIEventListener.VoidDelegate cancelDelegate, string icon = "", string num = "", int iconWidth = 0, int pos = 0, int idx = 0, bool cancelDialog = false)
    {
        ConfirmContent.text = confirmContent;
        CancleContent.text = cancleContent;
        MainTitle.text = mainTitle;
        WarningInfo.text = warningInfo;
        Tips.text = tips;
        // The icon is hidden first so that an icon from a previous call does not remain; it
        // reappears only for a non-empty icon name.
        if (TipsIcon != null)
        {
            TipsIcon.gameObject.SetActive(false);
        }
        if (icon != string.Empty && TipsIcon != null)
        {
            TipsIcon.spriteName = icon;
            if (iconWidth > 0)
            {
                TipsIcon.width = iconWidth;
            }
            TipsIcon.gameObject.SetActive(true);
            // The number label is expected to be the icon's first child.
            TipsIcon.transform.GetChild(0).GetComponent<UILabel>().text = num;
        }
        else if (warningInfo != string.Empty)
        {
            // Without an icon, a non-empty message is centred at x = 0; this position stays for
            // later calls.
            Vector3 pos2 = WarningInfo.transform.localPosition;
            pos2.x = 0;
            WarningInfo.transform.localPosition = pos2;
            WarningInfo.alignment = NGUIText.Alignment.Center;
        }

        //取消类型窗口按钮大小调整：
        if (cancelDialog)
        {
            // The confirm label takes the cancel label's width, height and font size and the
            // cancel button's y position, and the cancel label and button take the confirm side's
            // former values.
            UISprite sp = CancleBtn.GetComponent<UISprite>();
            sp.width = (int)mLeftBtnSize.x;
            sp.height = (int)mLeftBtnSize.y;
            sp = ConfirmBtn.GetComponent<UISprite>();
            sp.width = (int)mRightBtnSize.x;
            sp.height = (int)mRightBtnSize.y;

            int width = ConfirmContent.width;
            int height = ConfirmContent.height;
            int size = ConfirmContent.fontSize;
            Vector3 confirmPos = ConfirmBtn.transform.localPosition;
            ConfirmContent.width = CancleContent.width;
            ConfirmContent.height = CancleContent.height;
            ConfirmContent.fontSize = CancleContent.fontSize;

            Vector3 p1 = ConfirmBtn.transform.localPosition;
            Vector3 p2 = CancleBtn.transform.localPosition;
            p1.y = p2.y;
            ConfirmBtn.transform.localPosition = p1;

            CancleContent.width = width;
            CancleContent.height = height;
            CancleContent.fontSize = size;
            p2.y = confirmPos.y;
            CancleBtn.transform.localPosition = p2;
        }

        // An empty tips string selects the no-tips layout.
        SetLayout(tips == string.Empty);

        // The confirm delegate receives ConfirmBtn, so idx can be read from its name; for example,
        // 3 becomes "3".
        ConfirmBtn.name = idx + string.Empty;

        UIEventListener.Get(ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(CancleBtn).onClick = cancelDelegate;
        UIEventListener.Get(ColliderBg).onClick = cancelDelegate;

        // With no cancel text, the cancel button is hidden and the confirm button is centred at x
        // = 0.
        if (string.IsNullOrEmpty(cancleContent))
        {
            CancleBtn.SetActive(false);

            Vector3 btnPos = ConfirmBtn.transform.localPosition;
            btnPos.x = 0;
            ConfirmBtn.transform.localPosition = btnPos;
        }
        else
        {
            CancleBtn.SetActive(true);
        }

        base.OpenUI();
        ShowAnim();
    }

    public void CloseUI(GameObject go)
    {
        this.ClosedUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        // Delegates are cleared first, so clicks during the 0.35 s hide have no handler; the delay
        // argument is replaced by 0.35.
        UIEventListener.Get(ConfirmBtn).onClick = null;
        UIEventListener.Get(CancleBtn).onClick = null;
        UIEventListener.Get(ColliderBg).onClick = null;
        HideAnim();
        base.ClosedUI(0.35f);
    }

    void SetLayout(bool noTips)
    {
        // Only the y positions change: WarningInfo moves to 30 without tips, or to 41.5 with tips,
        // in which case Tips is placed at (0, -2, 0).
        if (noTips)
        {
            Vector3 pos = WarningInfo.transform.localPosition;
            pos.y = 0;
            WarningInfo.transform.localPosition = pos + Vector3.up * 30;
        }
        else
        {
            Vector3 pos = WarningInfo.transform.localPosition;
            pos.y = 0;
            WarningInfo.transform.localPosition = pos + Vector3.up * 41.5f;
            Tips.transform.localPosition = Vector3.down * 2f;
        }
    }

    /// <summary>
    /// 设置额外显示的信息
    /// </summary>
    /// <param name="extraTips">额外信息</param>
    /// <param name="leftPic">左图片名字</param>
    /// <param name="leftNum">左侧图片对应数值</param>
    /// <param name="rightPic">右侧图片名字</param>
    /// <param name="rightNum">右侧图片对应数值</param>
    public void SetExtraTips(string extraTips, string leftPic, string leftNum, string rightPic, string rightNum)
    {
        // Moves WarningInfo to y = 55 and Tips to (0, -18, 0) to make room; OpenUI's layout would
        // overwrite these, so this must be called after it.
        Vector3 pos = WarningInfo.transform.localPosition;
        pos.y = 0;
        WarningInfo.transform.localPosition = pos + Vector3.up * 55f;
        Tips.transform.localPosition = Vector3.down * 18f;
        ExtraTips.GetComponent<UILabel>().text = extraTips;
        // Slot 0 is the left picture and slot 1 the right. An empty name leaves its slot
        // unchanged, and nothing here hides a slot shown earlier.
        if (leftPic != string.Empty)
        {
            ExtraPics[0].spriteName = leftPic;
            ExtraNums[0].text = leftNum;
            ExtraPics[0].gameObject.SetActive(true);
        }
        if (rightPic != string.Empty)
        {
            ExtraPics[1].spriteName = rightPic;
            ExtraNums[1].text = rightNum;
            ExtraPics[1].gameObject.SetActive(true);
        }
        ExtraTips.SetActive(true);
    }

    public void ShowAnim()
    {
        // Without a UIAnimator on this object, showing and hiding happen with no animation.
        UIAnimator anim = this.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }
        anim.ShowAnim();
    }

    public void HideAnim()
    {
        UIAnimator anim = this.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }
        anim.HideAnim(true);
    }
}
