/*
 * Shows up to two rule cards for an endless-battle mode, either in battle or in the endless mode
 * screen. Each place has its own parent object and its own pair of RuleUI cards. RuleData turns a
 * RuleType into a sprite name and localized text by using the enum value as an index into two
 * parallel arrays, and RuleUI writes those values into a card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_EndlessBattleRule : MonoBehaviour
{
    public GameObject RuleInfoInBattleParent;
    public RuleUI RuleInfoInBattleRule1;
    public RuleUI RuleInfoInBattleRule2;
    public UIGrid RuleInfoInBattleSorter;
    public GameObject RuleInfoInEndlessParent;
    public RuleUI RuleInfoInEndlessRule1;
    public RuleUI RuleInfoInEndlessRule2;

    public void SetRuleInfo(RuleShowPlace showPlace, List<RuleData> ruleInfo)
    {
        // Any other show place is ignored.
        if (showPlace == RuleShowPlace.InBattle)
        {
            this.SetInfoInBattle(ruleInfo);
        }
        else if (showPlace == RuleShowPlace.InEndlessUI)
        {
            this.SetInfoInEndless(ruleInfo);
        }
    }

    private void SetInfoInBattle(List<RuleData> ruleInfo)
    {
        // A null list leaves the cards as they were. An empty list hides the whole block, and a
        // list of more than two rules shows the block without changing any card.
        if (ruleInfo == null)
        {
            return;
        }
        RuleInfoInBattleParent.SetActive(true);
        int count = ruleInfo.Count;
        if (count == 0)
        {
            RuleInfoInBattleParent.SetActive(false);
        }
        else if (count == 1)
        {
            RuleInfoInBattleRule1.Init(ruleInfo[0]);
            // Deactive hides the second card; the two-rule branch shows it again.
            RuleInfoInBattleRule2.Deactive();
        }
        else if (count == 2)
        {
            RuleInfoInBattleRule1.Init(ruleInfo[0]);
            RuleInfoInBattleRule2.RuleParent.SetActive(true);
            RuleInfoInBattleRule2.Init(ruleInfo[1]);
        }
        // The grid is repositioned so the visible cards close up after the second card is hidden
        // or shown.
        RuleInfoInBattleSorter.Reposition();
    }

    private void SetInfoInEndless(List<RuleData> ruleInfo)
    {
        if (ruleInfo == null)
        {
            return;
        }
        // Handles the same counts as the battle version, but has no grid to reposition.
        RuleInfoInEndlessParent.SetActive(true);
        int count = ruleInfo.Count;
        if (count == 0)
        {
            RuleInfoInEndlessParent.SetActive(false);
        }
        else if (count == 1)
        {
            RuleInfoInEndlessRule1.Init(ruleInfo[0]);
            RuleInfoInEndlessRule2.Deactive();
        }
        else if (count == 2)
        {
            RuleInfoInEndlessRule1.Init(ruleInfo[0]);
            RuleInfoInEndlessRule2.Init(ruleInfo[1]);
        }
    }

    /// <summary>
    /// Serializable, so its fields can be assigned in the Unity inspector as part of this
    /// component.
    /// </summary>
    [Serializable]
    public class RuleUI
    {
        public GameObject RuleParent;
        public UILabel RuleContent;
        public UISprite RuleIcon;

        public void Init(UI_EndlessBattleRule.RuleData info)
        {
            this.RuleContent.text = info.RuleInfo;
            this.RuleIcon.spriteName = info.RuleIcon;
            // Resizes the icon to the native size of the sprite just set.
            this.RuleIcon.MakePixelPerfect();
        }

        public void Deactive()
        {
            // Hides the card's parent object; Init does not show it again.
            this.RuleParent.SetActive(false);
        }
    }

    public class RuleData
    {
        private string[] icons = new string[] { "shilian-guize-0xiaohao", "shilian-guize-6nengliang", "shilian-guize-debuffshuangbei", "shilian-guize-debuffwuxiao", "shilian-guize-fangyushuangbei", "shilian-guize-fangyuwuxiao", "shilian-guize-gongjishuangbei", "shilian-guize-gongjijianban", "shilian-guize-shuangbeixiaohao", "shilian-guize-xueliangshuangbei", "shilian-guize-yibanxueliang", "shilian-guize-zhiliaoshuangbei", "shilian-guize-zhiliaowuxiao" };
        public string RuleIcon;
        public string RuleInfo;
        /// <summary>
        /// Both arrays have 13 entries, matched by index to the RuleType values 0 to 12. The int
        /// values are localization ids passed to LTLocalization.Get.
        /// </summary>
        private int[] rules = new int[] { 920050057, 920050053, 920050056, 920050060, 920050054, 920050062, 920050051, 920050061, 920050050, 920050055, 920050059, 920050052, 920050058 };

        public RuleData(RuleType rule)
        {
            // The enum value is the array index. Example: DoubleHP is 9, so it takes icons[9] and
            // rules[9]. The value none leaves RuleIcon and RuleInfo null.
            int num = (int) rule;
            if (num == -1)
            {
                return;
            }
            this.RuleIcon = this.icons[num];
            this.RuleInfo = LTLocalization.Get(this.rules[num]);
        }

        /// <summary>
        /// A new rule type needs a value equal to the index of its new entries in both arrays.
        /// </summary>
        public enum RuleType
        {
            none = -1,
            NoCost = 0,
            SixEnerge = 1,
            DoubleHP = 9,
            HalfHP = 10,
            DoubleAttack = 6,
            HalfAttack = 7,
            DoubleDefense = 4,
            NoDefense = 5,
            NoDeBuff = 3,
            DoubleDeBuff = 2,
            DoubleCure = 11,
            NoCure = 12,
            DoubleCost = 8
        }
    }

    public enum RuleShowPlace
    {
        InBattle,
        InEndlessUI
    }
}
