using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

namespace WelbeDex.Classes.Utils
{
    /// <summary>
    /// Game rules shared by the screens: hero stats and experience, hero lists, costs, and the
    /// loading of hero models.
    /// </summary>
    public static class GameUtils
    {
        // Neither the code nor the data tells how these two costs grow (the shop's Tower and
        // Normal refreshes are a flat 50, CommonShopApp); they rise by a fixed step a purchase.

        /// <summary>Diamonds for one more challenge refresh after buyAmount refreshes today.</summary>
        public static int GetChallengeRefreshDiamond(int buyAmount)
        {
            return 10 * (Math.Max(0, buyAmount) + 1);
        }

        /// <summary>Diamonds for one more guild shop refresh after refreshAmount refreshes today.</summary>
        public static int GetGuildShopRefreshDiamond(int refreshAmount)
        {
            return 20 * (Math.Max(0, refreshAmount) + 1);
        }

        /// <summary>Works out the hero's stats for its level and the given equipment.</summary>
        public static void CalculatedProperties(Hero hero, Equipment[] equips = null)
        {
            if (hero == null) return;
            hero.CalculatedProperties(equips);
        }

        /// <summary>A copy of the equipment config row idx, or null.</summary>
        public static Equipment GetEquipmentByIdx(int idx)
        {
            return Goods.GoodsFetcher.GetGoodsCopy(idx) as Equipment;
        }

        /// <summary>
        /// The suit skills of the worn equipment (by eid). Two worn pieces form a suit when both
        /// have skills and their skill lists agree (the rule of UI_HeroDetail_Equip_View.IsFullSuit);
        /// the skills of every piece that forms a suit with another count, each skill once.
        /// </summary>
        public static List<Skill> GetEquipSuitSkill(int[] equipmentList)
        {
            List<Skill> skills = new List<Skill>();
            if (equipmentList == null) return skills;
            List<Equipment> worn = new List<Equipment>();
            foreach (int eid in equipmentList)
            {
                if (eid <= 0) continue;
                Equipment equip = PlayerPrefsBridge.Instance.GetEquipmentByEid(eid);
                if (equip != null && equip.Skills != null && equip.Skills.Length > 0) worn.Add(equip);
            }
            HashSet<int> added = new HashSet<int>();
            for (int i = 0; i < worn.Count; i++)
            {
                bool inSuit = false;
                for (int j = 0; j < worn.Count && !inSuit; j++)
                {
                    inSuit = j != i && IsSameSuit(worn[i], worn[j]);
                }
                if (!inSuit) continue;
                foreach (int skillIdx in worn[i].Skills)
                {
                    if (!added.Add(skillIdx)) continue;
                    Skill skill = Skill.SkillFetcher.GetSkillCopy(skillIdx);
                    if (skill != null) skills.Add(skill);
                }
            }
            return skills;
        }

        private static bool IsSameSuit(Equipment a, Equipment b)
        {
            for (int i = 0; i < a.Skills.Length && i < b.Skills.Length; i++)
            {
                if (a.Skills[i] != b.Skills[i]) return false;
            }
            return true;
        }

        /// <summary>Experience that fills the given level: c0*L*L + c1*L + c2 of the hero's coefficients.</summary>
        public static float GetHeroMaxExp(int level, Hero hero)
        {
            if (hero == null || hero.ExpCoefficient == null || hero.ExpCoefficient.Length < 3) return 0f;
            return (int)(hero.ExpCoefficient[0] * level * level + hero.ExpCoefficient[1] * level + hero.ExpCoefficient[2]);
        }

        /// <summary>Experience that fills the given level of the hero heroIdx.</summary>
        public static float GetHeroMaxExp(int level, int heroIdx)
        {
            return GetHeroMaxExp(level, Hero.HeroFetcher.GetHeroCopy(heroIdx));
        }

        /// <summary>Experience gained from (oriLv, oriExp) to (newLv, newExp) by the hero heroIdx.</summary>
        public static int GetHeroAddExp(int oriLv, int oriExp, int newLv, int newExp, int heroIdx)
        {
            Hero hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
            if (hero == null || newLv <= oriLv) return newExp - oriExp;
            int add = (int)GetHeroMaxExp(oriLv, hero) - oriExp;
            for (int lv = oriLv + 1; lv < newLv; lv++)
            {
                add += (int)GetHeroMaxExp(lv, hero);
            }
            return add + newExp;
        }

        /// <summary>
        /// Level and experience the hero had before it gained addExp: {level, exp}. Walks back
        /// from its current level, taking each level's full experience off.
        /// </summary>
        public static int[] GetHeroOriLvAndExp(Hero hero, int addExp)
        {
            int level = hero.Level;
            int exp = hero.Exp - addExp;
            while (exp < 0 && level > 1)
            {
                level--;
                exp += (int)GetHeroMaxExp(level, hero);
            }
            return new int[] { level, Math.Max(0, exp) };
        }

        /// <summary>GetHeroOriLvAndExp for the heroes at the given team positions; null for an empty slot.</summary>
        public static int[][] GetHerosOriLvAndExp(int[] heroPos, int[] addExps)
        {
            int[][] result = new int[heroPos.Length][];
            for (int i = 0; i < heroPos.Length; i++)
            {
                Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(heroPos[i]);
                int add = addExps != null && i < addExps.Length ? addExps[i] : 0;
                result[i] = hero == null ? null : GetHeroOriLvAndExp(hero, add);
            }
            return result;
        }

        /// <summary>
        /// The recruit entry of hero idx: the player's hero of its group (a quality-up turns it
        /// into the next row, Idx + 1) if recruited, else the config hero with
        /// the count of its fragments the player holds. A recruited hero of the hero tab takes its
        /// slot in the player's hero list as Pos (what the equipment and skill-card replies match);
        /// other entries keep the pos given (a figure's slot, or -1).
        /// </summary>
        public static HeroTrainingUIController.RecruitHero GetRecruitHero(int idx, HeroTrainingUIController.WarriorQueueType type, int pos)
        {
            HeroTrainingUIController.RecruitHero recruit = new HeroTrainingUIController.RecruitHero();
            recruit.type = type;
            recruit.Pos = pos;
            Hero owned = PlayerPrefsBridge.Instance.GetHeroByGId(idx);
            if (owned != null)
            {
                recruit.IsRecruit = true;
                recruit.Current = owned;
                recruit.NeedNum = owned.FragmentAmount;
                if (type == HeroTrainingUIController.WarriorQueueType.Hero) recruit.Pos = PlayerPrefsBridge.Instance.IndexOfHero(owned.Idx);
            }
            else
            {
                recruit.IsRecruit = false;
                recruit.Current = Hero.HeroFetcher.GetHeroCopy(idx);
                recruit.NeedNum = recruit.Current != null ? recruit.Current.FragmentAmount : 0;
            }
            Goods fragment = recruit.Current != null ? PlayerPrefsBridge.Instance.GetGoodsById(recruit.Current.FragmentIdx) : null;
            recruit.SuipainNum = fragment != null ? fragment.Count : 0;
            return recruit;
        }

        /// <summary>Sorts the list by the given key, best first; recruited heroes before the others.</summary>
        public static List<HeroTrainingUIController.RecruitHero> ComepareHero(List<HeroTrainingUIController.RecruitHero> list, UI_SortElement_Logic.SortType type)
        {
            List<HeroTrainingUIController.RecruitHero> sorted = new List<HeroTrainingUIController.RecruitHero>(list);
            sorted.Sort((a, b) =>
            {
                if (a.IsRecruit != b.IsRecruit) return a.IsRecruit ? -1 : 1;
                if (a.Current == null || b.Current == null) return a.Current == null ? (b.Current == null ? 0 : 1) : -1;
                Hero x = a.Current, y = b.Current;
                switch (type)
                {
                    case UI_SortElement_Logic.SortType.Rarity: return y.HeroRarity.CompareTo(x.HeroRarity);
                    case UI_SortElement_Logic.SortType.Char: return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
                    case UI_SortElement_Logic.SortType.Level: return y.Level.CompareTo(x.Level);
                    case UI_SortElement_Logic.SortType.Quility: return y.SpriteQuality.CompareTo(x.SpriteQuality);
                    case UI_SortElement_Logic.SortType.FightPoint: return y.FightingPoint.CompareTo(x.FightingPoint);
                    case UI_SortElement_Logic.SortType.PhysicsAtkValue: return y.PhysicalAtk.CompareTo(x.PhysicalAtk);
                    case UI_SortElement_Logic.SortType.PhysicsDefValue: return y.PhysicalDef.CompareTo(x.PhysicalDef);
                    case UI_SortElement_Logic.SortType.MagicAtkValue: return y.MagicAtk.CompareTo(x.MagicAtk);
                    case UI_SortElement_Logic.SortType.MagicDefValue: return y.MagicDef.CompareTo(x.MagicDef);
                    case UI_SortElement_Logic.SortType.LifeValue: return y.Hp.CompareTo(x.Hp);
                }
                return a.Pos.CompareTo(b.Pos);
            });
            return sorted;
        }

        /// <summary>
        /// Spawns the hero's model under parent at localPosition, named after its resource, with
        /// its quality effect on and its widgets' depths starting at depth. A parent without its
        /// light gets the shared day light as "UI_LightGroup", as UI_RecruitHero_Logic's model
        /// stage does: the hero page (HeroTrainingUIController.RefeshHeroModel) finds it there.
        /// </summary>
        public static GameObject LoadHero(Hero hero, Transform parent, Vector3 localPosition, int depth)
        {
            GameObject model = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName, parent);
            if (model == null) return null;
            if (parent != null && parent.Find("UI_LightGroup") == null)
            {
                GameObject light = GUIBridge.Instance.SharedAssetsLoadUI("UI/UI_Day_light", parent);
                if (light != null) light.name = "UI_LightGroup";
            }
            model.name = hero.ResName;
            model.transform.localPosition = localPosition;
            ActiveHeroQualityEffect(model, hero);
            NormalizeChildrenDepth(model.transform, depth);
            return model;
        }

        /// <summary>
        /// Shows the quality effect of the hero on its model as the battle does: the model's
        /// TSprite (on the model or, for a model that is an empty holder, under it) takes the
        /// hero's quality and turns on its epic effects from quality 3 up.
        /// </summary>
        public static void ActiveHeroQualityEffect(GameObject model, Hero hero)
        {
            if (model == null || hero == null) return;
            TSprite sprite = model.GetComponent<TSprite>();
            if (sprite == null) sprite = model.GetComponentInChildren<TSprite>(true);
            if (sprite == null) return;
            sprite.Quality = hero.SpriteQuality;
            sprite.ShowHerocQualityEffcet();
        }

        /// <summary>
        /// The depth layers that the widgets under root take (highest depth less lowest, plus one),
        /// counted with the two roots above them, the object's own and the UI root, as the skill
        /// card rack counts them: it takes 2 off to get the depth step between two cards.
        /// </summary>
        public static int GetRootDifferenceDepth(this Transform root)
        {
            if (root == null) return 2;
            UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(true);
            if (widgets.Length == 0) return 2;
            int min = int.MaxValue;
            int max = int.MinValue;
            foreach (UIWidget widget in widgets)
            {
                min = Math.Min(min, widget.depth);
                max = Math.Max(max, widget.depth);
            }
            return max - min + 1 + 2;
        }

        /// <summary>
        /// Renumbers the depths of the widgets under root so the lowest is depth, keeping their
        /// order.
        /// </summary>
        public static void NormalizeChildrenDepth(this Transform root, int depth)
        {
            if (root == null) return;
            UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(true);
            if (widgets.Length == 0) return;
            int min = int.MaxValue;
            foreach (UIWidget widget in widgets) min = Math.Min(min, widget.depth);
            foreach (UIWidget widget in widgets) widget.depth = widget.depth - min + depth;
        }
    }
}
