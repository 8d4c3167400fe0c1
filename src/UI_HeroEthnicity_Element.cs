/*
 * Shows one attribute of a Hero, chosen by the Type field, as an icon, a name and a description.
 * The element is greyed out when the hero's SpriteQuality is below the value stored for that
 * attribute. SetValue is the only method, and it gets names and icon names from GUIBridge helpers.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeroEthnicity_Element : MonoBehaviour
{
    /// <summary>
    /// The enum values double as indexes into hero.RaceDesc and hero.RaceStatus, so renumbering
    /// them changes which entries are read.
    /// </summary>
    public enum Ethnicity
    {
        Race = 0,
        RaceProfession = 1,
        Serize = 2,
    }

    public Ethnicity Type;
    public UITexture Icon;
    public UILabel Name;
    public UILabel Dsc;
    public UILabel FreeDsc;

    public void SetValue(Hero hero)
    {
        string iconName = string.Empty;
        switch (Type)
        {
            case Ethnicity.Race:
                iconName = GUIBridge.GetHeroRaceIcon(hero.HRace);
                Name.text = GUIBridge.GetHeroRaceName(hero.HRace);
                break;
            case Ethnicity.RaceProfession:
                iconName = GUIBridge.GetHeroProfessionIcon(hero.HRaceProfession);
                Name.text = GUIBridge.GetHeroProfessionName(hero.HRaceProfession);
                break;
            case Ethnicity.Serize:
                iconName = GUIBridge.GetHeroSeriesIcon(hero.HSeries);
                Name.text = GUIBridge.GetHeroSeriesName(hero.HSeries);
                break;
        }

        // The icon changes only when the asynchronous load calls back.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeroEthnicity,
            iconName, (tex) =>
            {
                Icon.mainTexture = tex;
            });

        int index = (int)Type;
        // If the hero has no entry at this index, the description keeps its previous text and
        // needQuality stays 0.
        if (index < hero.RaceDesc.Length)
        {
            Dsc.text = hero.RaceDesc[index];
        }

        int needQuality = 0;
        if (index < hero.RaceStatus.Length)
        {
            needQuality = hero.RaceStatus[index];
        }

        if (FreeDsc != null)
        {
            // Passes needQuality + 1, so a stored 2 is shown as 3.
            FreeDsc.text = LTLocalization.Get(920590021, needQuality + 1);
        }

        // Example: a needQuality of 2 is active when SpriteQuality casts to 3 and inactive when it
        // casts to 1. A missing RaceStatus entry gives 0, so the element is active for any
        // non-negative quality.
        bool isActive = needQuality <= (int)hero.SpriteQuality;
        if (isActive)
        {
            GUIBridge.ActiveBtn(gameObject, true, Color.white);
            if (FreeDsc != null)
            {
                FreeDsc.gameObject.SetActive(false);
            }
            Name.applyGradient = true;
            // Active names get a gradient and a brown effect colour of (120, 78, 22) out of 255.
            // Inactive names drop the gradient and use grey.
            Name.effectColor = new Color(120f / 255f, 78f / 255f, 22f / 255f);
        }
        else
        {
            GUIBridge.DeactiveBtn(gameObject, false, Color.white);
            if (FreeDsc != null)
            {
                FreeDsc.gameObject.SetActive(true);
                FreeDsc.color = new Color(1f, 118f / 255f, 126f / 255f);
            }
            Name.applyGradient = false;
            Name.effectColor = Color.gray;
        }
    }
}
