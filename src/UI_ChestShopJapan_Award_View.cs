/*
 * Fills one chest award slot. SetValue shows a real product. It resets the slot, looks up the
 * GoodsIdx as both a hero and a goods item, builds the matching child element, then sets name,
 * count text and background. SetRandomHero instead shows a placeholder for an S or A hero. Both
 * paths show OverTips when the count is zero or less.
 */
using System;
using System.Linq;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.UI;

public class UI_ChestShopJapan_Award_View : MonoBehaviour
{
    public UISprite AwardBg;
    public Transform HeroParent;
    public Transform OtherParent;
    public UILabel Name;
    public UILabel Idle;
    public UILabel Count;
    public UILabel OverTips;

    public GameObject RandomHero;
    public UISprite RandomHeroBg;
    public UISprite RandomHeroQuality;

    public void SetValue(Product award)
    {
        RefeshBg();
        // A null award gives an empty slot: parents hidden by RefeshBg, empty name and count, and
        // the default background.
        if (award == null)
        {
            Name.text = string.Empty;
            Count.text = string.Empty;
            AwardBg.spriteName = "boxdaojubeijingkuang";
            return;
        }

        // The same GoodsIdx is tried as a hero and as goods. If both exist, both elements are
        // built and the goods name wins because it is assigned last.
        Hero hero = Hero.HeroFetcher.GetHeroCopy(award.GoodsIdx);
        Goods goods = Goods.GoodsFetcher.GetGoodsCopy(award.GoodsIdx);
        string awardName = string.Empty;

        if (hero != null)
        {
            // Heroes whose state is not None get a hero element under HeroParent. Others get the
            // idle view under OtherParent, plus the Idle label.
            bool showElement = hero.HeroState != Hero.State.None;
            if (showElement)
            {
                HeroParent.gameObject.SetActive(true);
                UI_Hero_Element_Logic heroElement = GUIBridge.Instance.CreateHeroElement(HeroParent);
                if (heroElement != null)
                {
                    heroElement.SetValue(hero, false, false, null);
                    heroElement.HideName();
                    // A slot whose Count is zero or less shows the hero blackened.
                    heroElement.SetHeroBlackSprite(award.Count <= 0);
                }
            }
            else
            {
                OtherParent.gameObject.SetActive(true);
                GameObject idleObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroIdle, OtherParent);
                if (idleObj != null)
                {
                    // Resets scale and position so the opened idle UI sits at the parent's origin.
                    idleObj.transform.localScale = Vector3.one;
                    idleObj.transform.localPosition = Vector3.zero;
                    UI_HeroIdle_Logic idleLogic = idleObj.GetComponent<UI_HeroIdle_Logic>();
                    // Adds the logic component when the opened object lacks one, so the calls
                    // below always have a target.
                    if (idleLogic == null)
                    {
                        idleLogic = idleObj.AddComponent<UI_HeroIdle_Logic>();
                    }
                    idleLogic.SetValue(hero, null);
                    idleLogic.SetShowName(false);
                    idleLogic.SetIdleBlackType(award.Count <= 0);
                }
                Idle.gameObject.SetActive(true);
            }
            awardName = ((DescObject)hero).Name;
        }

        if (goods != null)
        {
            OtherParent.gameObject.SetActive(true);
            UI_Goods_Element goodsElement = GUIBridge.Instance.CreateGoodsElement(OtherParent, 1f);
            if (goodsElement != null)
            {
                goodsElement.SetValue(goods, false);
                goodsElement.SetNameActive(false);
                goodsElement.SetNumActive(false);
                // The Disable overlay marks goods with no count left.
                goodsElement.Disable.gameObject.SetActive(award.Count <= 0);
            }
            awardName = ((DescObject)goods).Name;
        }

        Name.text = awardName;
        SetAwardBg(award.Type, award.Count);
        OverTips.gameObject.SetActive(award.Count <= 0);
    }

    public void SetRandomHero(Product.ProductType BgType, int num)
    {
        RefeshBg();
        RandomHero.SetActive(true);
        // Other types leave Name unchanged but still get the default background from SetAwardBg.
        switch (BgType)
        {
            case Product.ProductType.SHero:
                Name.text = LTLocalization.Get(920970044, new object[] { "S" });
                RandomHeroBg.spriteName = "touxiangkuang-jin";
                RandomHeroQuality.spriteName = "yongshipinzhi-s1";
                break;
            case Product.ProductType.AHero:
                Name.text = LTLocalization.Get(920970044, new object[] { "A" });
                RandomHeroBg.spriteName = "touxiangkuang-lan";
                RandomHeroQuality.spriteName = "yongshipinzhi-a1";
                break;
        }
        SetAwardBg(BgType, num);
        OverTips.gameObject.SetActive(num <= 0);
    }

    /// <summary>
    /// Builds the count text with an NGUI color tag per type, so SHero with count 3 gives
    /// "[FFFF00]3". Any count of zero or less is replaced by the grey tag, so 0 gives "[808080]0".
    /// The result fills the localized count template.
    /// </summary>
    void SetAwardBg(Product.ProductType BgType, int count)
    {
        string countText = string.Empty;
        switch (BgType)
        {
            case Product.ProductType.SHero:
                countText = "[FFFF00]" + count;
                AwardBg.spriteName = "boxyongshibeijingkuang";
                break;
            case Product.ProductType.AHero:
                countText = "[00FF00]" + count;
                AwardBg.spriteName = "boxshoubanbeijingkuang";
                break;
            default:
                countText = string.Empty + count;
                AwardBg.spriteName = "boxdaojubeijingkuang";
                break;
        }
        if (count <= 0)
        {
            countText = "[808080]" + count;
        }
        Count.text = LTLocalization.Get(920970045, new object[] { countText });
    }

    /// <summary>
    /// Hides every optional part so SetValue and SetRandomHero both start from the same base state
    /// before showing their own parts.
    /// </summary>
    void RefeshBg()
    {
        HeroParent.gameObject.SetActive(false);
        OtherParent.gameObject.SetActive(false);
        RandomHero.SetActive(false);
        OverTips.gameObject.SetActive(false);
        Idle.gameObject.SetActive(false);
    }
}
