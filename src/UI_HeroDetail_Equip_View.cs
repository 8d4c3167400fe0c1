/*
 * Fills a hero's equipment slots and its suit display. SetValue first makes sure three slot
 * elements exist under EquipParent, reusing existing children and creating any that are missing.
 * It resets each slot to empty with its collider turned off, then fills the slot whose index
 * matches each worn item's PartType. It then asks IsFullSuit, which compares items pairwise
 * through IsSameEquip, for a matching item. It shows that item's suit icon and name, or a
 * localized text and the noSuit object when there is no match.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

/**
 * 英雄装备列表
 */

public class UI_HeroDetail_Equip_View : MonoBehaviour
{
    public UIGrid EquipParent;
    public UITexture SuitIcon;
    public UILabel SuitLabel;
    public GameObject noSuit;
    /// <summary>
    /// Sets the slot count. Slot i is cast to Equipment.PartTypes, so part types 0 to 2 each get
    /// one slot.
    /// </summary>
    private int equipTypeNum = 3;
    //套装图片名称
    private string[] suitIconName = new string[] { "physicAtk1", "physicDef1", "magicAtk1", "magicDef1", "hp1" };

    /// <summary>
    /// Items are looked up here by PartType value, which relies on slots being appended in index
    /// order.
    /// </summary>
    private List<UI_Equip_Element> mEquipList = new List<UI_Equip_Element>();

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="equipList">英雄已拥有装备列表</param>
    public void SetValue(List<Equipment> equipList)
    {
        GameObject subObj = null;
        UI_Equip_Element temp = null;
        Collider collider = null;
        for (int i = 0; i < equipTypeNum; i++)
        {
            // Existing children are reused by position, so the i-th child of EquipParent serves as
            // slot i.
            if (i < EquipParent.transform.childCount)
            {
                subObj = EquipParent.transform.GetChild(i).gameObject;
            }
            else
            {
                subObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipElement, EquipParent.transform);
                if (subObj != null)
                {
                    // A newly opened element is reset to unit scale and zero local position under
                    // EquipParent.
                    subObj.transform.localScale = Vector3.one;
                    subObj.transform.localPosition = Vector3.zero;
                }
            }

            if (subObj != null)
            {
                temp = subObj.GetComponent<UI_Equip_Element>();
                collider = subObj.GetComponent<BoxCollider>();
            }

            if (temp != null)
            {
                // Every slot starts in the not-equipped state for its part type before worn items
                // are applied.
                temp.SetNotEquip((Equipment.PartTypes)i, UI_Equip_Element.EquipPlace.HeroDetal);
                mEquipList.Add(temp);
            }

            if (collider != null)
            {
                // NGUI delivers touches through colliders, so disabling the BoxCollider makes the
                // slot ignore taps in this view.
                collider.enabled = false;
            }
        }
        for (int i = 0; i < equipList.Count; i++)
        {
            // For example, an item whose PartType is 1 fills mEquipList[1]. A type at or beyond
            // the slot count is skipped.
            if (equipList != null && (int)equipList[i].PartType < mEquipList.Count)
            {
                mEquipList[(int)equipList[i].PartType].SetValue(equipList[i], UI_Equip_Element.EquipPlace.HeroDetal);
            }
        }
        // Without SuitIcon, the slots are still filled but the suit section is left as it was.
        if(SuitIcon == null)
        {
            return;
        }
        Equipment temp1 = IsFullSuit(equipList);
        if(temp1 != null)
        {
            noSuit.SetActive(false);
            SuitIcon.gameObject.SetActive(true);
            // With an empty icon name, no load starts and the previous texture stays. Otherwise
            // the texture is replaced only when the asynchronous load returns a non-null texture.
            if(!string.IsNullOrEmpty(temp1.SuitIcon))
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_SkillIcon,
                    temp1.SuitIcon, (tex) =>
                    {
                        if (tex != null)
                        {
                            SuitIcon.mainTexture = tex;
                        }
                    });
            }
            SuitLabel.text = temp1.SuitName;
        }
        else
        {
            noSuit.SetActive(true);
            SuitIcon.gameObject.SetActive(false);
            SuitLabel.text = LTLocalization.Get(920510032);
        }
    }

    /// <summary>
    /// 是否是套装
    /// </summary>
    /// <param name="wearEquipList"></param>
    /// <returns></returns>
    private Equipment IsFullSuit(List<Equipment> wearEquipList)
    {
        // Checks each pair once, with i counting up from the start and j counting down from the
        // end to i+1. For [A, B, C] the order is (A, C), (A, B), (B, C), and the first matching
        // pair returns its earlier item. A null, empty or one-item list returns null.
        if(wearEquipList != null && wearEquipList.Count >0)
        {
            for (int i = 0; i < wearEquipList.Count - 1; i++)
            {
                for (int j = wearEquipList.Count - 1; j > i; j--)
                {
                    if (IsSameEquip(wearEquipList[i], wearEquipList[j]))
                    {
                        return wearEquipList[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 判断装备是否是相同套装
    /// </summary>
    /// <param name="temp1"></param>
    /// <param name="temp2"></param>
    /// <returns></returns>
    private bool IsSameEquip(Equipment temp1,Equipment temp2)
    {
        // Only the shared leading skills are compared, so skills [5, 7] and [5] count as the same,
        // while [5] and [6] do not. An empty Skills array on either side gives false.
        if(temp1 != null && temp2 != null && temp1.Skills.Length > 0 && temp2.Skills.Length > 0)
        {
            for (int i = 0; i < temp1.Skills.Length; i++)
            {
                if(i < temp2.Skills.Length)
                {
                    if (temp1.Skills[i] != temp2.Skills[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }
}
