/*
 * Fills the enemy-detail panel from one UI_GuildCombat_Logic.EnemyPepole: the name, the fighting
 * power, one hero element per array slot and one heirloom element per lock flag. The view
 * component is looked up only in InitDelegate, so refreshes depend on that call having run first.
 * Both element lists reuse the existing children of their parent transform by index and ask
 * GUIBridge for a new element only when the index passes the child count. Every name label is then
 * restyled through UI_GuildCombat_Logic.SetNameLable.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc;

public class UI_GuildCombat_Enemy_Logic : MonoBehaviour
{
    private UI_GuildCombat_Enemy_View mView;

    /// <summary>
    /// Caches the view on the first call only. If the component is missing it logs and returns, and
    /// the quit button stays unwired. The handler is assigned, not added, so it replaces any
    /// earlier one.
    /// </summary>
    public void InitDelegate(UIEventListener.VoidDelegate quitDelegate)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Enemy_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Enemy_View>()失败");
                return;
            }
        }

        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
    }

    /// <summary>
    /// mEnemy must not be null, because its fields are read directly. The name, power and heroes
    /// are drawn first and the heirloom slots after them.
    /// </summary>
    public void RefreshEnemyState(UI_GuildCombat_Logic.EnemyPepole mEnemy)
    {
        RefeshEnemy(mEnemy);
        RefeshHeirloom(mEnemy.IsLock, mEnemy.EnemyHeirlooms);
    }

    public void RefeshEnemy(UI_GuildCombat_Logic.EnemyPepole mEnemy)
    {
        if (mView == null)
            return;

        // Concatenating with string.Empty turns the int into its decimal text, e.g. 12345 becomes
        // "12345".
        mView.EnemyFight.text = mEnemy.EnemyFight + string.Empty;
        mView.EnemyName.text = mEnemy.EnemyName;

        RefeshHeros(mEnemy.EnemyHeros);
    }

    private void RefeshHeros(WelbeDex.Classes.DataDesc.Serialize.Hero[] mHeros)
    {
        Transform heroParent = mView.heroParent.transform;
        UI_Hero_Element_Logic mHero = null;
        // Example: 3 heroes under 5 existing children reactivates and fills children 0–2, and the
        // block below hides 3–4. 5 heroes under 3 children reuses 0–2 and creates two new
        // elements.
        for (int i = 0; i < mHeros.Length; i++)
        {
            if (i < heroParent.childCount)
            {
                mHero = heroParent.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
                mHero.gameObject.SetActive(true);
            }
            else
            {
                mHero = GUIBridge.Instance.CreateHeroElement(heroParent);
            }
            // A null hero slot still occupies an element and is passed to SetValue as null. Only
            // the renaming is skipped, so the element keeps whatever name it had.
            if (mHeros[i] != null)
            {
                mHero.gameObject.name = mHeros[i].Idx + string.Empty;
            }
            mHero.SetValue(mHeros[i], false, false, null);

            UI_GuildCombat_Logic.SetNameLable(mHero.HeroName);
        }
        // Surplus children are hidden rather than destroyed so a later, larger team can reuse
        // them. Reused children are reactivated in the loop above.
        if (mHeros.Length < heroParent.childCount)
        {
            for (int i = 0; i < heroParent.childCount; i++)
            {
                if (i >= mHeros.Length)
                {
                    heroParent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    private void RefeshHeirloom(bool[] isLock, List<WelbeDex.Classes.DataDesc.Serialize.Heirloom> heirloomIdx)
    {
        {
            UI_heirloomFightElement_Logic mHeirloom;
            // The number of slots comes from the lock array, not from the heirloom list. With 3
            // lock flags and a one-item list, slot 0 gets that heirloom's Idx and slots 1–2 get 0
            // with the flag false. Surplus children from an earlier, longer refresh are not
            // touched here.
            for (int i = 0; i < isLock.Length; i++)
            {
                if (mView.HeirloomParent.transform.childCount > i)
                {
                    mHeirloom = mView.HeirloomParent.transform.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
                }
                else
                {
                    mHeirloom = GUIBridge.Instance.CreateHeirloomFightElement(mView.HeirloomParent.transform);
                }
                // Slots are named by index, e.g. "0", "1", "2".
                mHeirloom.name = i + string.Empty;
                if (heirloomIdx != null && i < heirloomIdx.Count)
                {
                    mHeirloom.SetHeirloomValue(isLock[i], heirloomIdx[i].Idx, true, false, false);
                }
                else
                {
                    mHeirloom.SetHeirloomValue(isLock[i], 0, false, false, false);
                }

                UI_GuildCombat_Logic.SetNameLable(mHeirloom.HeirloomName);
            }
        }

        mView.HeirloomParent.enabled = true;
    }
}
