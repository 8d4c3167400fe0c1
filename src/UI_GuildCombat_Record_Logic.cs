/*
 * Shows one guild-combat record. SetFightState switches between the result widgets and the "not
 * fought" placeholder, and RefeshCombat fills in the points gained, a win or loss background
 * sprite and a localized result line formatted with both names. Both methods look up and cache the
 * view on first use, so either can be called first. CombatTime is optional on the view and is
 * skipped when absent.
 */
using UnityEngine;

using WelbeDex.Classes.Ui;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.DataSet;
using WelbeDex.Classes.Manager;
using WelbeDex.Classes.Common;

public class UI_GuildCombat_Record_Logic : MonoBehaviour
{
    private UI_GuildCombat_Record_View mView;
    string AddWinBg = "gonghuizhan-shenglizhanbao";
    string AddLoseBg = "gonghuizhan-shibaizhanbao";
    public void SetFightState(bool isEverFight)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Record_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Record_View>()失败");
                return;
            }
        }
        mView.CombatAddNum.gameObject.SetActive(isEverFight);
        mView.CombatEndLabel.gameObject.SetActive(isEverFight);
        if (mView.CombatTime != null)
        mView.CombatTime.gameObject.SetActive(isEverFight);
        mView.NotCombat.SetActive(!isEverFight);
    }
    public void RefeshCombat(bool isWin, int addNum, string myName, string enemyName,string time=null)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Record_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Record_View>()失败");
                return;
            }
        }
        // The plus sign is shown for wins and losses alike, so 15 becomes "+15".
        mView.CombatAddNum.text ="+"+ addNum;
        if (isWin)
        {
            mView.AddNumBg.spriteName = AddWinBg;
            mView.CombatEndLabel.text = LTLocalization.Get(920980008,new object[]{myName,enemyName});
        }
        else
        {
            mView.AddNumBg.spriteName = AddLoseBg;
            mView.CombatEndLabel.text = LTLocalization.Get(920980009, new object[] { myName, enemyName});
        }
        if (mView.CombatTime != null)
        {
            // time defaults to null, so callers that omit it set the label text to null.
            mView.CombatTime.text = time;
        }
        
    }
}
