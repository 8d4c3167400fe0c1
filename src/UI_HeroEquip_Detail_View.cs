/*
 * Fills an equipment detail panel from an Equipment record. SetValue writes the colored name, the
 * required level, two base attribute lines and one affix line (both built by GetEquipAttrType), up
 * to three suit lines, the level-up cost and the first UnpackAmount value, and sets button states
 * through SetFitOrOutBtn and SetLvUpBtn. SetBtnValue wires the two click handlers, and SetBtnName
 * swaps which caption child of the fit button is visible. SetDetailBg and SetEquipDetailState
 * switch the backgrounds and the suit labels. Skills fetched for the suit lines remain in
 * mSuitList, exposed through SuitList.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UI_HeroEquip_Detail_View : MonoBehaviour
{  
    #region 属性字段

    public UILabel EquipName;
    public UILabel EquipLv;
    public UILabel[] EquipAttributes;
    public UILabel EquipAddAttributes;
    public UISprite EquipAddIcon;
    
    public UILabel[] EquipSuits;

    public GameObject LvUpBtn;
    public UILabel LvUpCost;
    public GameObject MaxLv;

    public GameObject FitOrOutBtn;
    public UILabel OutCost;

    public GameObject[] Detailbgs;
    public GameObject[] DetailEffParent;
    //处理按钮显示
    private GameObject mResolveLabel;
    /// <summary>
    /// mResolveLabel and mEquipOnLabel cache the first two children of FitOrOutBtn; SetBtnName
    /// assigns them.
    /// </summary>
    private GameObject mEquipOnLabel;

    /// <summary>
    /// NGUI color-markup prefixes indexed by ColorQuality; with six entries, ColorQuality must be 0
    /// to 5.
    /// </summary>
    private string[] equipNameColor = new string[]{"[F2EEEB]","[7ee2ff]","[f0ff4e]","[ee7eff]","[ee7eff]","[ee7eff]"};
    /// <summary>
    /// Effect colors for the name label, parallel to equipNameColor by index.
    /// </summary>
    private Color[] equipNameEffColor = new Color[]{new Color(120f/255f, 74f/255f, 44f/255f),new Color(62f/255f, 66f/255f, 72f/255f),new Color(150f/255f, 78f/255f, 0f), new Color(84f/255f, 32f/255f, 99f/255f), new Color(84f/255f, 32f/255f, 99f/255f), new Color(84f/255f, 32f/255f, 99f/255f)};
    /// <summary>
    /// Sprite names indexed by the affix ColorQuality; SetValue sets the icon only for values 0 to
    /// 3.
    /// </summary>
    private string[] addIconName = new string[] { "zhuangbeiB", "zhuangbeiA", "zhuangbeiS", "zhuangbeiSS" };
    /// <summary>
    /// Reused list: SetValue clears and refills it, and SuitList returns it.
    /// </summary>
    private List<Skill> mSuitList = new List<Skill>();
    
    #endregion
    #region 公共方法
    
    public void SetValue(Equipment mEquip,Hero fitHero=null)
    {
        if (mEquip == null)
        {
            return;
        }
        SetFitOrOutBtn(mEquip, fitHero);

        if (EquipName != null)
        {
            // ColorQuality picks both the markup prefix and the effect color; for example, quality
            // 1 gives the second entry of each array.
            int _type = (int)mEquip.ColorQuality;
            string equipColor = equipNameColor[_type];
            EquipName.text = equipColor + ((WelbeDex.Classes.DataDesc.DescObject)mEquip).Name;
            EquipName.effectColor = equipNameEffColor[_type];
        }

        if (EquipLv != null)
        {
            // "[-]" closes the NGUI color tag, so only the level number is tinted after the
            // localized label and colon.
            string equipNumColor = "[FFE953]" + mEquip.NeedHeroLevel + "[-]";
            EquipLv.text = LTLocalization.Get(920510044)+":"+equipNumColor;
        }

        string[] _attr = GetEquipAttrType(false,mEquip);
        // Needs at least two labels; index 0 and index 1 receive the first and second base
        // attribute strings, which are empty when absent.
        if (EquipAttributes != null && EquipAttributes.Length > 1)
        {
            EquipAttributes[0].text = _attr[0];
            EquipAttributes[1].text = _attr[1];
        }
        // Only the first affix string is shown.
        if(EquipAddAttributes != null)
            EquipAddAttributes.text = GetEquipAttrType(true,mEquip)[0];
        // The length check keeps the affix quality inside addIconName; for other values the sprite
        // keeps whatever it had.
        if (EquipAddIcon != null && (int)mEquip.Affix.ColorQuality < addIconName.Length)
        {
            EquipAddIcon.spriteName = addIconName[(int)mEquip.Affix.ColorQuality];
            EquipAddIcon.MakePixelPerfect();
        } 
        if (EquipSuits != null)
        {
            // All suit labels are blanked first so that text from a previously shown item does not
            // remain.
            for (int i = 0; i < EquipSuits.Length; i++)
            {
                EquipSuits[i].text = string.Empty;
            }
            if (mEquip.Skills != null && mEquip.Skills.Length > 0)
            {
                Skill _sk = null;
                mSuitList.Clear();
                for (int i = 0; i < mEquip.Skills.Length; i++)
                {
                    // Skills that cannot be fetched are skipped, so mSuitList can be shorter than
                    // Skills.
                    _sk = Skill.SkillFetcher.GetSkillCopy(mEquip.Skills[i]);
                    if (_sk != null)
                        mSuitList.Add(_sk);
                }
                string _sname = mEquip.SuitName;
                // The denominator is the list size plus one: two fetched skills give
                // "Name(2/3):..." and "Name(3/3):...".
                string _slvCount = (mSuitList.Count+1).ToString();
                if (EquipSuits.Length > 0 && !string.IsNullOrEmpty(mEquip.SuitName))
                {
                    EquipSuits[0].text = LTLocalization.Get(920510055, new object[] { mEquip.SuitName });
                }
                if (EquipSuits.Length > 1 && mSuitList.Count > 0)
                {
                    EquipSuits[1].text = _sname+"(" + 2 + "/" + _slvCount + "):" + mSuitList[0].Description;
                }
                if (EquipSuits.Length > 2 && mSuitList.Count > 1)
                {
                    EquipSuits[2].text = _sname + "(" + 3 + "/" + _slvCount + "):" + mSuitList[1].Description;
                }
            }
        }
        if (MaxLv != null && LvUpCost != null)
        {
            // At max level the cost row's parent is hidden and level-up is disabled; otherwise the
            // cost shows as "-" plus NeedCrystal and SetLvUpBtn checks whether it is affordable.
            if (mEquip.Level == mEquip.MaxLevel)
            {
                MaxLv.SetActive(true);
                LvUpCost.transform.parent.gameObject.SetActive(false);
                GUIBridge.DeactiveBtn(LvUpBtn, false, Color.white);
            }
            else
            {
                MaxLv.SetActive(false);
                LvUpCost.transform.parent.gameObject.SetActive(true);
                LvUpCost.text = "-"+mEquip.NeedCrystal;
                SetLvUpBtn(mEquip);
            }
        }
        if (OutCost != null)
        {
            OutCost.gameObject.SetActive(true);
            OutCost.text ="+"+mEquip.UnpackAmount[0];
        }
    }

    /// <summary>
    /// Activates only the background at index key and hides the rest; a key outside 0..Length-1
    /// hides all of them.
    /// </summary>
    public void SetDetailBg(int key)
    {
        if (Detailbgs != null)
        {
            for (int i = 0; i < Detailbgs.Length; i++)
            {
                if (key == i)
                {
                    Detailbgs[i].SetActive(true);
                }
                else
                {
                    Detailbgs[i].SetActive(false);
                }
            }
        }
    }
    private string[] GetEquipAttrType(bool isAffix,Equipment mEquip)
    {
        //数据转型
        Equipment.AttrTypes[] AttrType = isAffix ? mEquip.Affix.AttrType : mEquip.AttrType;
        
        #region 处理装备默认数据

        // Base amounts are floats rounded with Mathf.RoundToInt, which sends halves to the even
        // integer (2.5 gives 2, 3.5 gives 4); affix amounts are already ints.
        float[] DefaultAmount = mEquip.AttrAmount;
        int[] DefaultAmounts = new int[DefaultAmount.Length];
        for (int i = 0; i < DefaultAmounts.Length; i++)
        {
            DefaultAmounts[i] = Mathf.RoundToInt(DefaultAmount[i]);
        }

        #endregion
        #region 附加属性处理

        int[] AffAmount = mEquip.Affix.AttrAmount;

        #endregion

        //当前属性赋值
        int[] LastAmounts = isAffix ? AffAmount : DefaultAmounts;

        List<string> mAttrs = new List<string>();
        // Types with no matching amount, or outside the five handled cases, add no line, so later
        // attributes move up. For example, types [Atk, HP] with amounts [12.6, 30.2] give the Atk
        // text "+13" and the HP text "+30".
        for (int i = 0; i < AttrType.Length; i++)
        {
            if (i < LastAmounts.Length)
            {
                switch (AttrType[i])
                {
                    case Equipment.AttrTypes.Atk:
                        mAttrs.Add(LTLocalization.Get(920590076) + " +" + LastAmounts[i]);
                        break;
                    case Equipment.AttrTypes.Atk_p:
                        // Percentage types append "%" after the same integer amount.
                        mAttrs.Add(LTLocalization.Get(920590078) + " +" + LastAmounts[i] + "%");
                        break;
                    case Equipment.AttrTypes.Def:
                        mAttrs.Add(LTLocalization.Get(920590077) + " +" + LastAmounts[i]);
                        break;
                    case Equipment.AttrTypes.Def_p:
                        mAttrs.Add(LTLocalization.Get(920590079) + " +" + LastAmounts[i] + "%");
                        break;
                    case Equipment.AttrTypes.HP:
                        mAttrs.Add(LTLocalization.Get(920590080) + " +" + LastAmounts[i]);
                        break;
                }
            }
        }
        // Always returns exactly two strings, padding with string.Empty and dropping anything past
        // the second.
        string[] outString = new string[2];
        for (int i = 0; i < outString.Length; i++)
        {
            if (i < mAttrs.Count)
            {
                outString[i] = mAttrs[i];
            }
            else
            {
                outString[i] = string.Empty;
            }
        }
        return outString;
    }
    
    public void SetBtnValue(UIEventListener.VoidDelegate lvupDelegate, UIEventListener.VoidDelegate fitOrOutDelegate)
    {
        if (LvUpBtn != null)
        {
            // Assigning onClick replaces any handler set earlier instead of adding another one.
            UIEventListener.Get(LvUpBtn).onClick = lvupDelegate;
        }
        if (FitOrOutBtn != null)
        {
            UIEventListener.Get(FitOrOutBtn).onClick = fitOrOutDelegate;
        }
    }

    private void SetLvUpBtn(Equipment mEquip)
    {
        if (mEquip == null)
        {
            return;
        }
        int playerCrystal = PlayerPrefsBridge.Instance.Crystal;
        // A cost equal to the balance still counts as affordable; only a higher cost disables the
        // button and turns the cost red.
        if (mEquip.NeedCrystal > playerCrystal)
        {
            GUIBridge.DeactiveBtn(LvUpBtn, false, Color.white);
            if (LvUpCost != null)
            {
                LvUpCost.color = new Color(1, 0, 0); 
            }
            return;
        }
        GUIBridge.ActiveBtn(LvUpBtn, false, Color.white);
        if (LvUpCost != null)
        {
            // Sets the cost back to yellow, undoing the red an earlier call may have applied.
            LvUpCost.color = new Color(1, 253 / 255f, 52 / 255f);
        }
    }

    /// <summary>
    /// With no hero the button keeps its previous state. With a hero it is enabled first, then
    /// disabled if the hero's Level is below NeedHeroLevel or the hero's Type matches no Profession
    /// entry; for example, NeedHeroLevel 20 against a level 18 hero disables it.
    /// </summary>
    private void SetFitOrOutBtn(Equipment mEquip,Hero fitHero)
    {
        if (mEquip == null || FitOrOutBtn == null)
        {
            return;
        }
        if (fitHero != null)
        {
            GUIBridge.ActiveBtn(FitOrOutBtn, false, Color.white);
            int playerLv = fitHero.Level;
            if (mEquip.NeedHeroLevel > playerLv)
            {
                GUIBridge.DeactiveBtn(FitOrOutBtn, false, Color.white);
                return;
            }
            bool isActive = false;
            for (int i = 0; i < mEquip.Profession.Length; i++)
            {
                if (fitHero.Type == mEquip.Profession[i])
                {
                    isActive = true;
                }
            }
            if (!isActive)
            {
                GUIBridge.DeactiveBtn(FitOrOutBtn, false, Color.white);
            }
        }
    }

    /// <summary>
    /// Shows or hides every suit label together, whether or not it has text.
    /// </summary>
    public void SetEquipDetailState(bool isShow)
    {
        for (int i = 0; i < EquipSuits.Length; i++)
        {
            EquipSuits[i].gameObject.SetActive(isShow);
        }
    }

    public void SetBtnName(bool isInHero)
    {
        if (FitOrOutBtn != null)
        {
            // Child 0 and child 1 are re-read on each call; with fewer than two children the
            // fields keep their earlier values or stay null. Passing isInHero as true shows child
            // 1 and hides child 0.
            if (FitOrOutBtn.transform.childCount >= 2)
            {
                mResolveLabel = FitOrOutBtn.transform.GetChild(0).gameObject;
                mEquipOnLabel = FitOrOutBtn.transform.GetChild(1).gameObject;
            }
            if (mResolveLabel != null)
            {
                mResolveLabel.SetActive(!isInHero);
            }
            if (mEquipOnLabel != null)
            {
                mEquipOnLabel.SetActive(isInHero);
            }
        }
    }

    /// <summary>
    /// Returns the list itself, so callers see it change on the next SetValue.
    /// </summary>
    public List<Skill> SuitList
    {
        get { return mSuitList; }
    }

    /// <summary>
    /// Five positions with implicit values First = 0 through Fifth = 4.
    /// </summary>
    public enum EquipInLocation
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth,
    }
}
#endregion
