using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// One special battle rule (SpecialHaloSkill) shown in a rule list: its icon and its text over an
/// optional background that GUIBridge.CreateSpecialBuff shows only behind the first rule.
/// </summary>
public class UI_SpecialHalo_Element : MonoBehaviour
{
    public UISprite Bg;
    public UITexture Icon;
    public UILabel Description;

    /// <summary>
    /// A null skill (an unknown rule id) empties the element.
    /// </summary>
    public void SetValue(SpecialHaloSkill skill)
    {
        if (Description != null)
        {
            Description.text = skill == null ? string.Empty : skill.Description;
        }
        if (Icon == null)
        {
            return;
        }
        Icon.mainTexture = null;
        if (skill == null || string.IsNullOrEmpty(skill.Icon))
        {
            return;
        }
        // The element may be gone by the time the texture arrives.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_SkillIcon, skill.Icon, delegate(Texture tex)
        {
            if (Icon != null && tex != null)
            {
                Icon.mainTexture = tex;
            }
        });
    }
}
