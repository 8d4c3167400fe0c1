/*
 * Fills a hero name-tag panel from a Hero. SetNameTag stores the hero, then sets the profession
 * icon, the name, title and description with a rarity-dependent background and colour, and the
 * rank badge. The private setters all read the stored hero, so it must be assigned before they
 * run. Rarity picks sprite names from the string fields and turns on one effect container,
 * creating a particle effect under it the first time and keeping it in a field for reuse.
 * OnDestroy removes those effects.
 */
using System;
using WelbeDex;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_HeroNameTag_Element : MonoBehaviour {
    #region 组件相关成员属性
    public UISprite heroTypeIconSprite;

    public UILabel heroNameLabel;
    public GameObject heroNameSEffect;
    public UISprite heroNameBgSprite;

    public UILabel heroDispTitleLabel;
    public UISprite heroDispTitleBgSprite;

    public UILabel heroDescriptionLabel;

    public GameObject heroRankIconContainer;
    public UISprite heroRankIconWordSprite;
    public UISprite heroRankBgSprite;
    #endregion

    #region 设置相关素材资源的Res名字
    /// <summary>
    /// Sprite names for the rank badge: each rarity has a background image and a word image, and
    /// the SS names repeat the S ones.
    /// </summary>
    String bQualityIconBgResName = "yongshipinzhi-b";
    String bQualityIconWordResName = "yongshipinzhi-b1";
    String aQualityIconBgResName = "yongshipinzhi-a";
    String aQualityIconWordResName = "yongshipinzhi-a1";
    String sQualityIconBgResName = "yongshipinzhi-s";
    String sQualityIconWordResName = "yongshipinzhi-s1";
    String ssQualityIconBgResName = "yongshipinzhi-s";
    String ssQualityIconWordResName = "yongshipinzhi-s1";

    /// <summary>
    /// Background sprite names for the name plate, chosen by rarity in SetHeroNameAndDescription.
    /// </summary>
    String bHeroNameBgResName = "biaoti11";
    String aHeroNameBgResName = "biaoti14";
    String sHeroNameBgResName = "biaoti13";
    String ssHeroNameBgResName = "biaoti13";

    /// <summary>
    /// Profession icon sprite names, chosen in SetHeroTypeIcon.
    /// </summary>
    String physicalAtkHeroTypeIconResName = "shuchu0";
    String physicalDefHeroTypeIconResName = "fangyu0";
    String magicAtkHeroTypeIconResName = "mogong0";
    String magicDefHeroTypeIconResName = "fangyu1";
    String physicalAssistHeroTypeIconResName = "fuzhu0";
    String magicAssistHeroTypeIconResName = "fuzhu1";
    #endregion

    /// <summary>
    /// Hero shown by this tag; the three private setters read it instead of taking it as a
    /// parameter.
    /// </summary>
    Hero heroToSet;
    /// <summary>
    /// Setters run in this order on the stored hero; a null hero only logs an error and leaves
    /// whatever the tag showed before.
    /// </summary>
    public void SetNameTag(Hero hero) {
        heroToSet = hero;
        if (this.heroToSet != null) {
            this.SetHeroTypeIcon(hero.Type);
            this.SetHeroNameAndDescription();
            this.SetHeroRankIcon();

            // The title panel (the label's parent) is shown only for a real title: a DispTitle of
            // null, "" or "0" hides it.
            Boolean isNormalHero = !String.IsNullOrEmpty(this.heroToSet.DispTitle) && this.heroToSet.DispTitle != "0";
            this.heroDispTitleLabel.transform.parent.gameObject.SetActive(isNormalHero);
        } else {
            LogListener.LogError("传入英雄为空");
        }
    }

    public GameObject heroRankIconBEffect;
    public GameObject heroRankIconAEffect;
    public GameObject heroRankIconSEffect;
    public GameObject heroRankIconSSEffect;
    /// <summary>
    /// Every effect container is switched off first, so reusing the tag for a lower-rarity hero
    /// leaves only that rarity's container active.
    /// </summary>
    private void SetHeroRankIcon() {
        heroRankIconBEffect.SetActive(false);
        heroRankIconAEffect.SetActive(false);
        heroRankIconSEffect.SetActive(false);
        heroRankIconSSEffect.SetActive(false);

        String rankQualityBgSprite = String.Empty;
        String rankQualityWordSprite = String.Empty;
        Vector3 rankIconWordSpriteLocalPosition = Vector3.zero;

        // A rarity with no case here leaves both sprite names empty and the word sprite at the
        // local origin.
        switch (this.heroToSet.HeroRarity) {
            case Hero.Rarity.B:
                rankQualityBgSprite = this.bQualityIconBgResName;
                rankQualityWordSprite = this.bQualityIconWordResName;
                rankIconWordSpriteLocalPosition = new Vector3(-1.71f, 6, 0);

                heroRankIconBEffect.SetActive(true);
                // The effect is created once per component and parented under its container, so
                // later calls only reactivate the container.
                if (BEffect == null) BEffect =  GUIBridge.Instance.CreatEffect("Fx_ui_hero_b", heroRankIconBEffect.transform.position, Quaternion.identity, heroRankIconBEffect.transform);

                break;
            case Hero.Rarity.A:
                rankQualityBgSprite = this.aQualityIconBgResName;
                rankQualityWordSprite = this.aQualityIconWordResName;
                rankIconWordSpriteLocalPosition = new Vector3(3.4f, 6, 0);

                heroRankIconAEffect.SetActive(true);

                if (AEffect == null) AEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_a", heroRankIconAEffect.transform.position, Quaternion.identity, heroRankIconAEffect.transform);
                break;
            case Hero.Rarity.S:
                rankQualityBgSprite = this.sQualityIconBgResName;
                rankQualityWordSprite = this.sQualityIconWordResName;
                rankIconWordSpriteLocalPosition = new Vector3(-4.7f, 9.5f, 0);

                heroRankIconSEffect.SetActive(true);

                if (SEffect == null) SEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_s", heroRankIconSEffect.transform.position, Quaternion.identity, heroRankIconSEffect.transform);
                break;
        }
        this.heroRankBgSprite.spriteName = rankQualityBgSprite;
        this.heroRankIconWordSprite.spriteName = rankQualityWordSprite;
        // The word sprite is resized to the newly chosen image before the per-rarity offset is
        // assigned, so the offset is the last change to its position.
        this.heroRankIconWordSprite.MakePixelPerfect();
        this.heroRankIconWordSprite.gameObject.transform.localPosition = rankIconWordSpriteLocalPosition;
    }

    private void SetHeroNameAndDescription() {
        this.heroNameLabel.text = this.heroToSet.Name;
        this.heroDispTitleLabel.text = this.heroToSet.DispTitle;

        // Colours and the S name effect are reset on every call, so a tag that showed an S hero
        // does not keep yellow text or the effect.
        String bPrestigeBgSprite = String.Empty;
        heroNameLabel.color = Color.white;
        heroDispTitleLabel.color = Color.white;
        heroNameSEffect.SetActive(false);
        switch (this.heroToSet.HeroRarity) {
            case Hero.Rarity.B:
                bPrestigeBgSprite = this.bHeroNameBgResName;
                break;
            case Hero.Rarity.A:
                bPrestigeBgSprite = this.aHeroNameBgResName;
                break;
            case Hero.Rarity.S:
                bPrestigeBgSprite = this.sHeroNameBgResName;
                heroNameSEffect.SetActive(true);
                if (SNameEffect == null) SNameEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_s_name", heroNameSEffect.transform.position, Quaternion.identity, heroNameSEffect.transform);

                heroNameLabel.color = Color.yellow;
                heroDispTitleLabel.color = Color.yellow;
                break;
        }
        this.heroNameBgSprite.spriteName = bPrestigeBgSprite;
        this.heroDescriptionLabel.text = this.heroToSet.Describe;
    }

    /// <summary>
    /// Effect instances created lazily by the rank and name setters; this component owns them and
    /// destroys them in OnDestroy.
    /// </summary>
    public GameObject SEffect;
    public GameObject SNameEffect;
    public GameObject AEffect;
    public GameObject BEffect;
    /// <summary>
    /// A profession with no case here sets an empty sprite name on the icon.
    /// </summary>
    private void SetHeroTypeIcon(Hero.Profession professtion) {
        String heroTypeIconResName = String.Empty;
        switch (professtion) {
            case Hero.Profession.物理攻击:
                heroTypeIconResName = this.physicalAtkHeroTypeIconResName;
                break;
            case Hero.Profession.魔法攻击:
                heroTypeIconResName = this.magicAtkHeroTypeIconResName;
                break;
            case Hero.Profession.物理防御:
                heroTypeIconResName = this.physicalDefHeroTypeIconResName;
                break;
            case Hero.Profession.魔法防御:
                heroTypeIconResName = this.magicDefHeroTypeIconResName;
                break;
            case Hero.Profession.物理辅助:
                heroTypeIconResName = this.physicalAssistHeroTypeIconResName;
                break;
            case Hero.Profession.魔法辅助:
                heroTypeIconResName = this.magicAssistHeroTypeIconResName;
                break;
        }
        this.heroTypeIconSprite.spriteName = heroTypeIconResName;
    }

    void OnDestroy() {
        //销毁英雄个人信息面板的时候,特效应该销毁
        if (SEffect != null) {
            // Each field is nulled after destruction, so a repeated call skips effects that are
            // already gone.
            DestroyImmediate(SEffect);
            SEffect = null;
        }
        if (SNameEffect != null) {
            DestroyImmediate(SNameEffect);
            SNameEffect = null;
        }
        if (AEffect != null) {
            DestroyImmediate(AEffect);
            AEffect = null;
        }
        if (BEffect != null) {
            DestroyImmediate(BEffect);
            BEffect = null;
        }
    }
}
