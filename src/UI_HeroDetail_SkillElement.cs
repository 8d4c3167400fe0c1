/// <summary>
/// One skill card: it loads the hero portrait and the skill icon asynchronously, shows the AP cost
/// and the skill text, and keeps a steady glow effect and a flash effect as named children, created
/// once and reused. SetValue must run first so that SetFlashEF and SetSkillState have effects to
/// toggle; SetSkillState switches the lit and dark visuals and the AP color by whether the skill is
/// usable, and Recycle clears the textures so the card can be reused.
/// </summary>
public class UI_HeroDetail_SkillElement:UnityEngine.MonoBehaviour
{
    public UITexture HeroIcon;
    public UITexture SkillIconTexture;
    public UILabel SkillAp;
    public UILabel SkillAtkDsc;
    public UILabel Cardpos;
    public UnityEngine.GameObject Guang;
    public UnityEngine.GameObject Hei;
    public UISprite StateIcon;
    public UILabel StateTitle;

    private UnityEngine.GameObject mGlowEF;
    private UnityEngine.GameObject mFlashEF;
    public WelbeDex.Classes.DataDesc.Serialize.Skill.SkillType skilltype
    {
        get { return mSkilltype; }
    }
    private WelbeDex.Classes.DataDesc.Serialize.Skill.SkillType mSkilltype;
    public void SetValue(string heroIconName, WelbeDex.Classes.DataDesc.Serialize.Skill skill ,int cost= -1)
    {
        mSkilltype = skill.Type;
        if (HeroIcon != null)
        {
            if (!string.IsNullOrEmpty(heroIconName))
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_HeadPortrait, heroIconName,(tex) =>
                {
                    if (tex != null)
                    {
                        HeroIcon.mainTexture = tex;
                    }
                });
            }
        }
        if (SkillIconTexture != null)
        {
            SkillIconTexture.enabled = true;
            // The branch depends on heroIconName, not on skill.Icon: with no hero icon name the
            // card shows the goods texture "heirloom001" at width 65 instead of the skill icon at
            // width 45.
            if (!string.IsNullOrEmpty(heroIconName))
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_SkillIcon, skill.Icon, (tex) =>
                {
                    if (tex != null)
                    {
                        SkillIconTexture.mainTexture = tex;
                        SkillIconTexture.width = 45;
                    }
                });
            }
            else
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<UnityEngine.Texture>(GUIBridge.Tex_GoodsIcon, "heirloom001", (tex) =>
                {
                    if (tex != null)
                    {
                        SkillIconTexture.mainTexture = tex;
                        SkillIconTexture.width = 65;
                    }
                });
            }
        }
        // -1 means no override: SetValue(name, skill, 3) shows "3", while the default shows
        // skill.Ap.
        int sp = cost != -1 ? cost : skill.Ap;
        SkillAp.text = sp.ToString();
        SkillAtkDsc.text = skill.Talk;

        //创建持续光效和闪光光效
        if (mGlowEF == null)
        {
            // An existing child named "glowEF" is reused so a recycled card does not stack
            // effects; the effect chosen at first creation stays even if a later skill has a
            // different type.
            if (transform.FindChild("glowEF"))
            {
                mGlowEF = transform.FindChild("glowEF").gameObject;
            }
            else
            {
                UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
                string strFx = "fx_ui_skill_glow";
                // Awakened skills use the unique effect centered; all others use the normal effect
                // moved 16 units down.
                if (skill.Type == WelbeDex.Classes.DataDesc.Serialize.Skill.SkillType.Awakened)
                {
                    strFx = "fx_ui_uniqueskill_glow";
                }
                else
                {
                    pos = new UnityEngine.Vector3(0f, -16f, 0f);
                }
                mGlowEF = GUIBridge.Instance.CreatEffect(strFx, pos, UnityEngine.Quaternion.identity, transform);
                if (mGlowEF != null)
                {
                    // The local position is set again after the effect is created under this
                    // transform.
                    mGlowEF.transform.localPosition = pos;
                    mGlowEF.name = "glowEF";
                }
            }
            if (mGlowEF != null)
                mGlowEF.SetActive(false);
        }
        // Same find-or-create rule as the glow, keyed on the child name "flashEF".
        if (mFlashEF == null)
        {
            if (transform.FindChild("flashEF"))
            {
                mFlashEF = transform.FindChild("flashEF").gameObject;
            }
            else
            {
                UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
                string strFx = "fx_ui_skill_flash";
                if (skill.Type == WelbeDex.Classes.DataDesc.Serialize.Skill.SkillType.Awakened)
                {
                    strFx = "fx_ui_uniqueskill_flash";
                }
                else
                {
                    pos = new UnityEngine.Vector3(0f, -16f, 0f);
                }
                mFlashEF = GUIBridge.Instance.CreatEffect(strFx, pos, UnityEngine.Quaternion.identity, transform);
                if (mFlashEF != null)
                {
                    mFlashEF.transform.localPosition = pos;
                    mFlashEF.name = "flashEF";
                }
            }
            if(mFlashEF!=null)
            mFlashEF.SetActive(false);
        }

    }
    public void SetFlashEF(bool show)
    {
        if (mFlashEF != null)
        {
            mFlashEF.SetActive(show);
        }
    }
    public void SetSkillState(bool isOK)
    {
        // While StateIcon is shown the card is forced dark with a yellow AP whatever isOK says,
        // but the glow below still follows isOK.
        if (!StateIcon.gameObject.activeSelf)
        {
            Guang.SetActive(isOK);
            Hei.SetActive(!isOK);
            TweenRotation tr = SkillAp.GetComponent<TweenRotation>();
            if (isOK)
            {
                if (tr != null) tr.enabled = true;
                SkillAp.color = new UnityEngine.Color(0.44f, 0.86f, 0.80f, 1);
            }
            else
            {
                if (tr != null) tr.enabled = false;
                SkillAp.color = UnityEngine.Color.yellow;
            }
        }
        else
        {
            Guang.SetActive(false);
            Hei.SetActive(true);
            TweenRotation tr = SkillAp.GetComponent<TweenRotation>();
            if (tr != null) tr.enabled = false;
            SkillAp.color = UnityEngine.Color.yellow;
        }
        //持续光效播放
        if (mGlowEF != null)
        {
            mGlowEF.SetActive(isOK);
        }
    }
    public void Recycle()
    {
        // Only textures are cleared; the effect children stay for the next SetValue.
        if (SkillIconTexture != null)
        {
            SkillIconTexture.mainTexture = null;
        }
        if (HeroIcon != null)
        {
            HeroIcon.mainTexture = null;
        }
    }

}
