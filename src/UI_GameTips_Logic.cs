/*
 * Shows three kinds of tip popups on one view: a skill card tip, a recovery tip and a building
 * level tip. Each popup is placed next to the object that triggered it, using the UI camera's
 * viewport position. Side and flip depend on which half of the screen that object is in. OpenUI
 * must run first because it caches mView, which every other method reads. Clicking the recovery or
 * building backgrounds closes the whole view. The skill tip keeps one cloned card icon in
 * cardIcon, and replaces it on each call.
 */
using System;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GameTips_Logic : BaseUIView
{
    private UI_GameTips_View mView;

    private UI_SkillCard_Logic mSkillElementLogic;
    private UnityEngine.GameObject cardIcon;

    /// <summary>
    /// Local offset added after the skill element is moved onto the card's world position, before
    /// the left or right shift for the screen half.
    /// </summary>
    UnityEngine.Vector3 mSkillCardOffset = new UnityEngine.Vector3(152, 330, 0);

    /// <summary>
    /// Reads and writes the skill element's local position, so it only works after ShowSkillTips
    /// has assigned mSkillElementLogic.
    /// </summary>
    public UnityEngine.Vector3 SkillObjTransform
    {
        get
        {
            return mSkillElementLogic.transform.localPosition;
        }
        set
        {
            mSkillElementLogic.transform.localPosition = value;
        }
    }

    public void OpenUI()
    {
        mView = base.gameObject.GetComponent<UI_GameTips_View>();

        mView.CardClickTips.SetActive(false);
        // Both backgrounds route to OnClickBG, which hides the whole view rather than just one
        // tip.
        UIEventListener.Get(mView.RecoverBG.gameObject).onClick = OnClickBG;

        UIEventListener.Get(mView.BuildingLvBG.gameObject).onClick = OnClickBG;

        base.OpenUI();
    }

    public override void ClosedUI(float delay = 0f)
    {
        base.gameObject.SetActive(false);
        base.ClosedUI();
    }

    public void ShowSkillTips(UnityEngine.GameObject card, Skill skill, UIEventListener.VoidDelegate quitTipsDelagate)
    {
        // 创建技能元素
        mSkillElementLogic = mView.SkillElement.GetComponent<UI_SkillCard_Logic>();
        if (mSkillElementLogic == null)
        {
            mSkillElementLogic = mView.SkillElement.gameObject.AddComponent<UI_SkillCard_Logic>();
        }
        mSkillElementLogic.gameObject.SetActive(true);
        // Only one card clone exists at a time: the previous clone is destroyed before a new one
        // is made.
        if (cardIcon != null)
        {
            UnityEngine.GameObject.Destroy(cardIcon);
        }
        cardIcon = UnityEngine.GameObject.Instantiate(card);
        UIPanel panel = cardIcon.GetComponent<UIPanel>();
        if (panel != null)
        {
            // Removing the clone's own UIPanel lets it draw as part of the tips panel instead of
            // as a separate NGUI panel.
            UnityEngine.GameObject.Destroy(panel);
        }
        // The clone stays inactive while it is reparented and reset, then is enabled once it sits
        // at the origin of CardIconNode.
        cardIcon.SetActive(false);
        cardIcon.transform.parent = mView.CardIconNode.transform;
        cardIcon.transform.localScale = UnityEngine.Vector3.one;
        cardIcon.transform.localPosition = UnityEngine.Vector3.zero;
        cardIcon.transform.GetChild(0).transform.localPosition = UnityEngine.Vector3.zero;
        // Clicking the cloned card closes the tip through the same delegate as the close button.
        UIEventListener.Get(cardIcon).onClick = quitTipsDelagate;
        cardIcon.SetActive(true);

        if (skill != null)
        {
            if (mView.SkillElement.Ap != null)
            {
                // The AP display is turned back on first, because a previous challenge, team or
                // master skill may have hidden it.
                mView.SkillElement.Ap.transform.parent.gameObject.SetActive(true);
            }
            mSkillElementLogic.SetValue(skill, UI_SkillCard_Logic.CardState.Free, string.Empty);
            if (skill.Type == Skill.SkillType.ATTACK || skill.Type == Skill.SkillType.DEFENCE)
            {
                mView.CardIconNode.transform.localPosition = new UnityEngine.Vector3(-150, -139, 0);
            }
            else if (skill.Type == Skill.SkillType.FIND)
            {
                mView.CardIconNode.transform.localPosition = new UnityEngine.Vector3(-153, -131, 0);
                mView.CardIconNode.transform.localScale = UnityEngine.Vector3.one * 0.95f;
            }
            else if (skill.Type == Skill.SkillType.CHALLENGE || skill.Type == Skill.SkillType.TEAM || skill.Type == Skill.SkillType.Master)
            {
                if (mView.SkillElement.Ap != null)
                {
                    mView.SkillElement.Ap.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        // Worked example: for a card at viewport x 0.7, the board is mirrored and the net local x
        // shift is 152 - 260 = -108; at x 0.3 it is 152 - 40 = +112.
        mSkillElementLogic.transform.position = card.transform.position;
        mSkillElementLogic.transform.localPosition += mSkillCardOffset;

        //气泡位置
        UnityEngine.Camera cam = GUIBridge.Instance.UICamera;
        UnityEngine.Vector3 targetPos = cam.WorldToViewportPoint(card.transform.position);
        if (targetPos.x > 0.5)
        {
            mView.TipsBoard.transform.eulerAngles = new UnityEngine.Vector3(0, 180, 0);
        }
        else
        {
            mView.TipsBoard.transform.eulerAngles = new UnityEngine.Vector3(0, 0, 0);
        }
        mSkillElementLogic.transform.localPosition += targetPos.x > 0.5f ? new UnityEngine.Vector3(-260, 0, 0) : new UnityEngine.Vector3(-40, 0, 0);

        KeepTipsShow(mView.TipsBoard);
        UIEventListener.Get(mView.CloseSkillCardTipsBtn).onClick = quitTipsDelagate;
    }

    public void SetBlackMask(bool isBlackMask)
    {
        UITexture close = mView.CloseSkillCardTipsBtn.GetComponent<UITexture>();
        if (close != null)
        {
            // Only the texture's alpha changes; the close button stays active in both modes.
            close.alpha = isBlackMask ? 0.8627451f : 0.007843138f;
        }
    }

    public void SetBgVector(bool isTop)
    {
        // The board is mirrored vertically when the tip sits on top, and it sits 130 units down
        // instead of 145.
        mView.TipsBoard.flip = isTop ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
        mView.TipsBoard.transform.localPosition = isTop ? UnityEngine.Vector3.down * 130 : UnityEngine.Vector3.down * 145;
    }

    private void KeepTipsShow(UITexture obj)
    {
        // The root is found by its object name, "UI Root".
        UIRoot root = UnityEngine.GameObject.Find("UI Root").GetComponent<UIRoot>();
        UICamera cam = UnityEngine.GameObject.FindObjectOfType<UICamera>();
        if (root != null && cam != null && obj != null)
        {
            // Example: with activeHeight 720 on a 1080-pixel screen, ratio is 0.667, so a
            // 400-unit-wide board gives a half width of 300 pixels.
            float ratio = (float)root.activeHeight / UnityEngine.Screen.height;  // UI坐标和屏幕坐标的换算比例
            float width = (obj.width) / 2 / ratio;

            // The skill element is clamped in screen pixels so that half the board's width fits on
            // either side, then converted back to world space.
            UnityEngine.Vector3 pos = cam.cachedCamera.WorldToScreenPoint(mView.SkillElement.transform.position);
            if (pos.x + width > UnityEngine.Screen.width)
            {
                pos = new UnityEngine.Vector3(UnityEngine.Screen.width - width, pos.y, pos.z);
            }
            if (pos.x - width < 0)
            {
                pos = new UnityEngine.Vector3(width, pos.y, pos.z);
            }
            mView.SkillElement.transform.position = cam.cachedCamera.ScreenToWorldPoint(pos);
        }
    }

    public void ShowRecoverTips(UnityEngine.GameObject btn)
    {
        UnityEngine.Camera cam = GUIBridge.Instance.UICamera;
        UnityEngine.Vector3 targetPos = cam.WorldToViewportPoint(btn.transform.position);

        // A button in the top 20% of the viewport gets a vertically flipped bubble placed 100
        // below; otherwise the bubble sits 90 above. The right half flips it horizontally.
        float v = targetPos.y < 0.8f ? 0 : 180;
        float h = targetPos.x <= 0.5f ? 0 : 180;

        UnityEngine.Vector3 deltaPos = UnityEngine.Vector3.zero;
        deltaPos.y = targetPos.y < 0.8f ? 90 : -100;
        // Near the left or right edge (the outer 20%), the node is pushed 50 units back toward the
        // center.
        if (targetPos.x > 0.8f)
        {
            deltaPos.x = -50f;
        }
        else if (targetPos.x < 0.2f)
        {
            deltaPos.x = 50f;
        }

        mView.RecoverBG.transform.eulerAngles = new UnityEngine.Vector3(v, h, 0);
        mView.RecoverBG.transform.localPosition = targetPos.y > 0.8f ? UnityEngine.Vector3.up * 15.2f : UnityEngine.Vector3.zero;

        mView.RecoverTipsNode.transform.position = btn.transform.position;
        mView.RecoverTipsNode.transform.localPosition += deltaPos;
        mView.RecoverTipsNode.SetActive(true);
    }

    public void UpdateRecoverTips(string desc,string recoverInfo)
    {
        mView.RecoverDesc.text = desc;
        mView.RecoverInfo.text = recoverInfo;
    }

    // deltax 建筑菜单需要处理
    public void ShowBuildingTips(UnityEngine.GameObject icon,string tipsInfo, float deltax = 0)
    {
        mView.BuildingLvInfo.text = tipsInfo;
        mView.BuildingLvInfo.spacingY = 5;

        // BuildingLvBG is rotated 90 degrees on z, so its height runs horizontally and serves as
        // the tip's width.
        int width = mView.BuildingLvBG.height;
        mView.BuildingLvTipsNode.transform.position = icon.transform.position;
        UnityEngine.Vector3 pos = mView.BuildingLvTipsNode.transform.localPosition;

        int width2 = GUIBridge.UI_Root.GetComponent<UIRoot>().manualWidth;
        // 小箭头的处理
        if (UnityEngine.Mathf.Abs(pos.x - width / 2 ) > (width2 / 2) )
        {
            mView.BuildingLvBG.transform.eulerAngles = new UnityEngine.Vector3(0, 180, 90);           
            pos.x += width/2 + deltax;
        }
        else
        {
            mView.BuildingLvBG.transform.eulerAngles = new UnityEngine.Vector3(0, 0, 90);
            pos.x -= width/2 + deltax;
        }

        mView.BuildingLvTipsNode.transform.localPosition = pos;
        mView.BuildingLvTipsNode.SetActive(true);
    }

    private void OnClickBG(UnityEngine.GameObject btn)
    {
        ClosedUI();
    }
}
