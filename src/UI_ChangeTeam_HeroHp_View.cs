/*
 * Shows a hero's current hp as a bar and a percentage label. An add-hp button appears only while
 * the hero is below MaxHp. SetHeroHP computes the ratio, labels it, wires the button callback and
 * calls SetHpPos to place the bar.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using System;
using Assets.Scripts.GUIScript.Unit.Hero;
using UnityEngine;

public class UI_ChangeTeam_HeroHp_View : MonoBehaviour
{
    public UIScrollBar HpParent;
    public UILabel HpLabel;
    public GameObject HpAddBtn;

    public void SetHeroHP(Hero heroObj, int nowHP, UIEventListener.VoidDelegate addHeroHp = null)
    {
        if (heroObj != null)
        {
            //计算神秘和祝福对英雄属性的影响
            GameUtils.CalculatedProperties(heroObj, null);

            // Capped at 1 on the next line, so hp above MaxHp still shows a full bar.
            float rate = (float)nowHP / heroObj.MaxHp;
            rate = Mathf.Min(1, rate);
            HpParent.barSize = rate;

            // A zero ratio is shown as 0% in red, and every other ratio is shown in yellow.
            if (rate == 0)
            {
                HpLabel.text = 0 + "%";
                HpLabel.color = Color.red;
            }
            else
            {
                // Max(1, ...) keeps tiny nonzero ratios from showing 0%. For example, 1 of 1000
                // gives 0.001, which rounds to 0 and is shown as 1%.
                HpLabel.text = Mathf.Max(1, (float)(Math.Round(rate, 2) * 100)) + "%";
                // Rounding to two places can turn a ratio just under full into 100%. Any ratio
                // from 0.99 up to but not including 1, such as 199 of 200, is shown as 99%.
                if (rate >= 0.99f && rate != 1)
                {
                    HpLabel.text = "99%";
                }
                HpLabel.color = Color.yellow;
            }
            UIEventListener.Get(HpAddBtn).onClick = addHeroHp;
            SetHpPos(nowHP < heroObj.MaxHp);
        }
        // With a null hero only the bar is hidden. The label, button and click listener keep their
        // last state.
        HpParent.gameObject.SetActive(heroObj != null);
    }

    void SetHpPos(bool isShowAddBtn)
    {
        HpAddBtn.SetActive(isShowAddBtn);
        // Moves the bar 8 units left to make room for the button, and back to zero when the button
        // is hidden.
        HpParent.transform.localPosition = isShowAddBtn ? Vector3.left * 8 : Vector3.zero;
    }
}
