/*
 * Lists guild war reports as rows under a grid. RefreshAllRecord writes report i into child i,
 * cloning the hidden RecordTemp when there are too few children, and adds each row's
 * UI_GuildCombat_Record_Logic on first use. InitDelegate must run first, since it fetches the view
 * the other methods use.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;
using System.Collections.Generic;
using ElvaZoEngine.Utils;

public class UI_GuildCombat_AllRecord_Logic : MonoBehaviour
{
    private UI_GuildCombat_AllRecord_View mView;

    public void InitDelegate(UIEventListener.VoidDelegate quit)
    {
        if (mView == null)
        {
            mView = this.GetComponent<UI_GuildCombat_AllRecord_View>();

            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_AllRecord_View>()失败");
                return;
            }
        }

        UIEventListener.Get(mView.Quit).onClick = quit;
        mView.RecordTemp.gameObject.SetActive(false);
    }

    public void RefreshAllRecord(List<GuildWarReport> mReports)
    {
        // A null or empty list changes nothing, so rows from an earlier call stay as they were.
        if (mReports != null && mReports.Count > 0)
        {
            for (int i = 0;i <mReports.Count; ++i)
            {
                RefeshRecord(i, mReports[i]);
            }
            mView.TempParent.repositionNow = true;
        }
    }

    public void RefeshRecord(int RecordCount, GuildWarReport mReport)
    {
        GameObject oneObj = null;
        if (mView.TempParent.transform.childCount > RecordCount)
        {
            oneObj = mView.TempParent.transform.GetChild(RecordCount).gameObject;
        }
        else
        {
            oneObj = CreateRecord();
        }
        
        // Formats as month/day hour:minute, padding only the minute: 14:05 on 7 March gives "3/7
        // 14:05", and 9:30 on the same day gives "3/7 9:30".
        System.DateTime dt = TUtils.FormatTimeToDataTime(mReport.Time);
        string timeS = dt.Month + "/" + dt.Day + " " + dt.Hour + ":";
        if (dt.Minute < 10)
        {
            timeS += ("0" + dt.Minute);
        }
        else
        {
            timeS += (dt.Minute);
        }

        // The logic component is added on first use, so clones of a template without it still
        // work.
        UI_GuildCombat_Record_Logic logic = oneObj.GetComponent<UI_GuildCombat_Record_Logic>();
        if (logic == null)
        {
            logic = oneObj.AddComponent<UI_GuildCombat_Record_Logic>();
        }
        if (logic != null)
        {
            logic.RefeshCombat(mReport.IsWin, mReport.WarScore, mReport.Name, mReport.EnemyName, timeS);
            logic.gameObject.SetActive(true);
        }
    }
    public GameObject CreateRecord()
    {
        GameObject oneObj = GameObject.Instantiate(mView.RecordTemp.gameObject, mView.TempParent.transform) as GameObject;
        return oneObj;
    }
}
