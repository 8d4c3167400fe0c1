/*
 * Fills a skill card from a Skill record and paints it for one of three states. SetValue caches
 * the view and stores the skill type for SetCardState to read. It names the GameObject after the
 * skill index, toggles the normal/unique/super frames, loads hero and skill icons asynchronously,
 * styles the skill-type label and applies the state. Each text field and the description block are
 * filled only when the view has them. SetCardState shows the lock icon and empty tips, and greys
 * the whole hierarchy through SetCarColor when the card is locked. At the end of SetValue, any
 * UITweener on the card is disabled.
 */
using UnityEngine;

using WelbeDex.Classes.DataDesc.Serialize;

public class UI_SkillCard_Logic : MonoBehaviour
{
    /// <summary>卡片状态</summary>
    public enum CardState
    {
        /// <summary>空闲</summary>
        Free = 0,
        /// <summary>锁</summary>
        Locked,
        /// <summary>空</summary>
        Empty,
    }

    /// <summary>
    /// Can be set in the inspector; if not, SetValue takes it from the same GameObject.
    /// </summary>
    public UI_SkillCard_View mView;
    private CardState mState;
    /// <summary>
    /// Set by SetValue. SetCardState reads it to choose the empty tip and the type label's outline
    /// color, so SetValue must run before SetCardState is called alone.
    /// </summary>
    private Skill.SkillType mSkillType;

    /// <summary>必杀技类名颜色</summary>
    private Color uniqueEffectColor = new Color(107f / 255, 135f / 255, 131f / 255);
    /// <summary>绝杀技类名颜色</summary>
    private Color ultimateEffectColor = new Color(218f / 255, 120f / 255, 13f / 255);

    /// <summary>必杀技能量颜色</summary>
    private Color APColor = new Color(134f / 255, 254 / 255f, 207 / 255f);
    /// <summary>必杀技能量文字颜色</summary>
    private Color APEffectColor = new Color(41f / 255, 123f / 255, 195 / 255f);

    /// <summary>技能名称文字颜色</summary>
    private Color nameEffColor = new Color(71f / 255, 43f / 255, 9 / 255f);
    public void SetValue(Skill skill, CardState state, string heroIcon)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_SkillCard_View>();
        }
        if (mView == null)
        {
            return;
        }
        mSkillType = skill.Type;
        // Appending string.Empty turns the numeric index into the object's name.
        gameObject.name = skill.Idx + string.Empty;
        // NormalSkill marks the full card layout; frames, icons, type label and state are set only
        // when it is present.
        if (mView.NormalSkill != null)
        {
            mView.NormalSkill.SetActive(skill.Type == Skill.SkillType.Normal);
            mView.UniqueSkill.SetActive(skill.Type == Skill.SkillType.Unique);
            mView.SuperSkill.SetActive(skill.Type == Skill.SkillType.Super);
            // The icon callbacks assign a texture only when one arrives, so a missing asset leaves
            // the previous texture in place.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, heroIcon, (tex) =>
            {
                if (tex != null)
                {
                    mView.HeroIcon.mainTexture = tex;
                }
            });
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_SkillIcon, skill.Icon, (tex) =>
            {
                if (tex != null)
                {
                    mView.SkillIcon.mainTexture = tex;
                }
            });
            // Unique and Super each get their own text, outline color, font size 23, gradient
            // setting and fixed position; any other type just clears the text.
            if (skill.Type == Skill.SkillType.Unique)
            {
                mView.SkillType.text = LTLocalization.Get(920410019);
                mView.SkillType.effectColor = uniqueEffectColor;
            mView.SkillType.fontSize = 23;
            mView.SkillType.applyGradient = false;
                mView.SkillType.spacingX = 0;
                mView.SkillType.transform.localPosition = new Vector3(52.5f, 63.1f, 0);
            }
            else if (skill.Type == Skill.SkillType.Super)
            {
                mView.SkillType.text = LTLocalization.Get(920410020);
                mView.SkillType.effectColor = ultimateEffectColor;
            mView.SkillType.fontSize = 23;
            mView.SkillType.applyGradient = true;
                mView.SkillType.fontStyle = FontStyle.Italic;
                mView.SkillType.transform.localPosition = new Vector3(43.5f, 60.8f, 0);
            }
            else
            {
                mView.SkillType.text = string.Empty;
            }
            SetCardState(state);
        }
        if (mView.Ap != null)
        {
            mView.Ap.text = skill.Ap + string.Empty;
        }
        if (mView.SkillName != null)
        {
            mView.SkillName.text = skill.Talk;
        }
        if (mView.SkillTalk != null)
        {
            mView.SkillTalk.text = skill.Name;
        }
        if (mView.Description != null)
        {
            mView.Description.text = skill.Description;

            // When a description field exists, the type label text set above is replaced with
            // other localized strings, here also covering Buff, Coat and Debuff; any type not
            // matched keeps the earlier text.
            if (skill.Type == Skill.SkillType.Unique)
            {
                mView.SkillType.text = LTLocalization.Get(920410013);
            }
            else if (skill.Type == Skill.SkillType.Super)
            {
                mView.SkillType.text = LTLocalization.Get(920410014);
            }
            else if (skill.Type == Skill.SkillType.Normal)
            {
                mView.SkillType.text = LTLocalization.Get(920590017);
            }
            else if (skill.Type == Skill.SkillType.Buff || skill.Type == Skill.SkillType.Coat || skill.Type == Skill.SkillType.Debuff)
            {
                mView.SkillType.text = LTLocalization.Get(920050081);
            }
        }
        UITweener cat = GetComponent<UITweener>();
        if (cat != null)
            cat.enabled = false;
    }

    /// <summary>根据状态刷新显示View</summary>
    public void SetCardState(CardState state)
    {
        mState = state;
        // Locked cards drop the name outline; every other state uses Outline8.
        mView.SkillName.effectStyle = (state == CardState.Locked ? UILabel.Effect.None : UILabel.Effect.Outline8);
        mView.LockIcon.gameObject.SetActive(state == CardState.Locked);
        mView.LockIcon.color = Color.white;
        // Empty tips appear for both Locked and Empty: the super variant for Super skills and the
        // general one for all other types.
        mView.GeneralEmptyTips.gameObject.SetActive(state != CardState.Free && mSkillType != Skill.SkillType.Super);
        mView.SuperEmptyTips.gameObject.SetActive(state != CardState.Free && mSkillType == Skill.SkillType.Super);
        // Passing false restores white on every active label, sprite and texture, which undoes an
        // earlier grey pass.
        SetCarColor(state == CardState.Locked, transform);

        if (state != CardState.Locked)
        {
            // Every type other than Unique, Normal included, gets the ultimate outline color here.
            mView.SkillType.effectColor = mSkillType == Skill.SkillType.Unique ? uniqueEffectColor : ultimateEffectColor;
            if (mView.Ap != null)
            {
                mView.Ap.color = APColor;
                mView.Ap.effectColor = APEffectColor;
            }
            mView.SkillName.effectColor = nameEffColor;
        }
    }

    public CardState State { get { return mState; } }
    public Skill.SkillType SkillType { get { return mSkillType; } }

    /// <summary>
    /// Recurses over trans and all its descendants. Objects not active in the hierarchy are left
    /// alone, and so are their children, since those are inactive in the hierarchy too. In grey
    /// mode, labels turn gray (their outline too, if they have one), while sprites and textures
    /// turn black; otherwise all become white.
    /// </summary>
    public void SetCarColor(bool isGray, Transform trans)
    {
        var lab = trans.GetComponent<UILabel>();
        if (lab != null && lab.gameObject.activeInHierarchy)
        {
            lab.color = isGray ? Color.gray : Color.white;
            if (lab.effectStyle != UILabel.Effect.None)
            {
                lab.effectColor = isGray ? Color.gray : Color.white;
            }
        }
        var sp = trans.GetComponent<UISprite>();
        if (sp != null && sp.gameObject.activeInHierarchy)
        {
            sp.color = isGray ? Color.black : Color.white;
        }
        var tex = trans.GetComponent<UITexture>();
        if (tex != null && tex.gameObject.activeInHierarchy)
        {
            tex.color = isGray ? Color.black : Color.white;
        }
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform tempTrans = trans.GetChild(i);
            SetCarColor(isGray, tempTrans);
        }
    }

    /// <summary>
    /// Applies the same Unique styling that SetValue does, with the outline color written inline.
    /// </summary>
    private void SetUniqueSkill()
    {
        mView.SkillType.text = LTLocalization.Get(920410019);
        mView.SkillType.effectColor = new Color(107f / 255f, 135f / 255f, 131f / 255f);
        mView.SkillType.fontSize = 23;
        mView.SkillType.applyGradient = false;
        mView.SkillType.spacingX = 0;
        mView.SkillType.transform.localPosition = new Vector3(52.5f, 63.1f, 0);
    }

    private void SetColor()
    {
    }
}
