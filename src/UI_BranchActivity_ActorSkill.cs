/*
 * Fills one support-skill panel and its pop-up tip. SetSkillInfo binds clicks on the skill icon
 * (opens the tip), the close button (closes the tip) and the hero slot (the caller's delegate). It
 * also sets the name and description texts and loads the icon texture asynchronously into both the
 * panel and the tip. SetLogistics shows or clears the assigned hero and colours its attribute
 * value. RefreshSkillActiveState switches the active, lock and hint markers and greys the icon.
 * Optional widgets are null-checked, but the state refresh uses ActorSkillIcon, ActivedIcon and
 * HeroInfo without checks, so those three must be assigned.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BranchActivity_ActorSkill : MonoBehaviour {

    /// <summary>
    /// 辅助角色信息
    /// </summary>
    public UI_Hero_Element HeroInfo;
    /// <summary>
    /// 技能图标
    /// </summary>
    public UITexture ActorSkillIcon;
    /// <summary>
    /// 技能名字
    /// </summary>
    public UILabel ActorSkillName;
    /// <summary>
    /// 技能说明
    /// </summary>
    public UILabel ActorSkillDesc;
    /// <summary>
    /// 技能激活标志
    /// </summary>
    public UISprite ActivedIcon;
    /// <summary>
    /// 技能锁定标志
    /// </summary>
    public UISprite LockIcon;
    /// <summary>
    /// 辅助职业图标
    /// </summary>
    public UISprite RequestProfIcon;
    /// <summary>
    /// 辅助职业信息
    /// </summary>
    public UILabel RequestProfInfo;
    /// <summary>
    /// 辅助属性图标
    /// </summary>
    public UISprite RequestAttriIcon;
    public UILabel RequestAttriInfo;
    /// <summary>
    /// 请驻如辅助角色Tips
    /// </summary>
    public UILabel SetLogisticsTips;
    /// <summary>
    /// 技能显示Tips，角色图标
    /// </summary>
    public GameObject SkillTips;
    public UILabel TipsSkillName;
    public UITexture TipsSkillIcon;
    public UILabel TipsSkillContent;
    /// <summary>
    /// 技能显示Tips，关闭按钮
    /// </summary>
    public GameObject TipsSkillCloseBtn;
    /// <summary>
    /// 技能显示，描述提示
    /// </summary>
    /// <param name="skillActor"></param>
    /// <param name="actorProf"></param>
    /// <param name="skillName"></param>
    /// <param name="skillIcon"></param>
    /// <param name="skillInfo"></param>
    /// <param name="requestValue"></param>
    /// <param name="setLogisticsDelegate"></param>
    public void SetSkillInfo(Hero skillActor, Hero.Profession actorProf, string skillName,
        string skillIcon, string skillInfo, int requestValue, UIEventListener.VoidDelegate setLogisticsDelegate = null )
    {
        if (ActorSkillIcon != null)
        {
            UIEventListener.Get(ActorSkillIcon.gameObject).onClick =
                new UIEventListener.VoidDelegate(_OnShowTip);
        }
        if (TipsSkillCloseBtn != null)
        {
            UIEventListener.Get(TipsSkillCloseBtn).onClick = new UIEventListener.VoidDelegate(_OnCloseTip);
        }
        if (HeroInfo != null)
        {//显示辅助角色，可以为选择的角色，如下：
            UIEventListener.Get(HeroInfo.gameObject).onClick = setLogisticsDelegate;
        }
        // curValue is fixed at 0 here, so the panel starts active only when requestValue is 0 or
        // less; a requirement of 5, for example, shows it grey and locked.
        int curValue = 0;
        //根据技能条件刷新界面
        RefreshSkillActiveState(requestValue, curValue);

        //显示技能名称
        ActorSkillName.text = skillName;
        if (TipsSkillName != null)
        {
            TipsSkillName.text = skillName;

        }
        if (TipsSkillContent != null)
        {
            TipsSkillContent.text = skillInfo;
        }
        //显示技能Icon
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_BranchActivity, skillIcon,
            tex =>
            {
                ActorSkillIcon.mainTexture = tex;
            });
        if (TipsSkillIcon != null)
        {
            //显示技能Icon
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_BranchActivity, skillIcon,
                tex =>
                {
                    TipsSkillIcon.mainTexture = tex;
                });
        }
        if (ActorSkillDesc != null)
        {
            ActorSkillDesc.text = skillInfo;
        }
        

    }

    /// <summary>
    /// 辅助角色的信息
    /// </summary>
    /// <param name="hero">指定角色</param>
    ///  <param name="requestAttriValue">技能对指定属性要求的值</param>
    public void SetLogistics(Hero hero, int requestAttriValue)
    {
        // curAttri stays 0 in both branches, so the skill shows as active only when
        // requestAttriValue is 0 or less.
        int curAttri = 0;
        if (hero != null)
        {//有角色需要驻留
            curAttri = 0;
            HeroInfo.SetValue(hero, false);
            HeroInfo.mType.gameObject.SetActive(true);
        }
        else
        {//没有角色
            // With no hero, the type marker, portrait and attribute value are hidden, but the
            // value text below is still rewritten.
            HeroInfo.mType.gameObject.SetActive(false);
            HeroInfo.mHeroIcon.mainTexture = null;
            HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(false);
        }
        bool isActived = curAttri >= requestAttriValue;
        if (SetLogisticsTips != null)
        {
            SetLogisticsTips.gameObject.SetActive(false);
        }
        ActivedIcon.gameObject.SetActive(isActived);
        // Uses NGUI colour markup. When active, the current value is shown in yellow; otherwise
        // the requested value is shown in GUIBridge.DissatisfyColorH, so a request of 50 shows 50
        // in that colour.
        HeroInfo.DisplayAttributeValue[0].text = isActived ?
            "[ffff00]" + curAttri + "[-]" : "[" + GUIBridge.DissatisfyColorH + "]"
            + requestAttriValue + "[-]";


    }
    /// <summary>
    /// 根据技能条件刷新界面
    /// </summary>
    /// <param name="requestValue"></param>
    /// <param name="curValue"></param>
    public void RefreshSkillActiveState(int requestValue, int curValue)
    {
        // The skill is active once the current value reaches the requirement: 30 against 30 is
        // active, 29 is not. Inactive greys the icon, shows the lock and the hint, and hides the
        // attribute value.
        bool isActived = curValue >= requestValue;
        Color activeColor = isActived ? Color.white : Color.gray;
        //技能图标显示自设置
        ActorSkillIcon.color = activeColor;
        ActivedIcon.gameObject.SetActive(isActived);
        if (LockIcon != null)
        {
            LockIcon.gameObject.SetActive(!isActived);
        }
        HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(isActived);
        if (SetLogisticsTips != null)
        {
            SetLogisticsTips.gameObject.SetActive(!isActived);
        }
    }

    /// <summary>
    /// 弹出说明信息
    /// </summary>
    /// <param name="btn"></param>
    public void _OnShowTip(GameObject btn)
    {
        // The tip is only opened and closed here; SetSkillInfo fills its texts.
        SkillTips.SetActive(true);
    }
    /// <summary>
    /// 关闭说明信息
    /// </summary>
    /// <param name="btn"></param>
    public void _OnCloseTip(GameObject btn)
    {
        SkillTips.SetActive(false);
    }
}
