/*
 * Shows a guild's pending applications as rows under a grid and keeps a count of them.
 * RefreshApplyMember fills rows in the key order of the given dictionary, reusing child rows by
 * index, creating missing ones by cloning a template that CreateGuildObj loads once, and hiding
 * any surplus. mMemberList remembers which applicant each row showed, so unchanged rows can be
 * skipped on the next refresh. RemoveApply destroys one row or all of them and keeps mMemberList
 * and the count in step.
 */
using UnityEngine;
using System;
using WelbeDex.Classes.DataDesc.Guilds;
using System.Collections.Generic;
using WelbeDex.SubSystems;
using ow.protocol.Game.Guild;
using WelbeDex.Classes.Gameplay.Guild;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.NetworkAdapter;
using WelbeDex.Classes.DataDesc.NetProto;
using ElvaZoEngine.Utils;
using WelbeDex.Services.GameNetProto;
using WelbeDex.Services;

public class UI_GuildApply_Logic : BaseUIView
{
    private UI_GuildApply_View mView;
    /// <summary>
    /// Applicants in the order last shown; index i corresponds to child row i under ListParent.
    /// </summary>
    private List<GuildMember> mMemberList = new List<GuildMember>();
    /// <summary>
    /// Template row loaded once, parented to this view and hidden; every list row is a clone of it.
    /// </summary>
    private GameObject mMemberObj;

    private int mApplyCount;

    public void OpenUI(UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate clearAllApplyDelegate)
    {
        this.OpenUI();
        mView = this.GetComponent<UI_GuildApply_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildApply_View>()失败");
            return;
        }
        UIEventListener.Get(mView.Quit).onClick = closeDelegate;
        UIEventListener.Get(mView.ClearBtn).onClick = clearAllApplyDelegate;
    }

    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.ClearBtn).onClick = null;
        this.ClosedUI();
    }

    public void RefreshApplyMember(Dictionary<int, GuildMember> applicantList, bool isMemberFull, int maxApplicantCount, UIEventListener.VoidDelegate acceptApplyDelegate, UIEventListener.VoidDelegate refuseApplyDelegate, UIEventListener.VoidDelegate showInfoDelegate)
    {
        mView.ApplyCount.text = LTLocalization.Get(920370041, new object[]{applicantList.Count, maxApplicantCount});
        mApplyCount = applicantList.Count;
        Transform memberParent = mView.ListParent.transform;
        UIGrid grid = mView.ListParent;
        UI_GuildMember_Temp_Logic member = null;

        // Rows follow the dictionary's key enumeration order; the keys are not sorted here.
        List<int> klist = new List<int>(applicantList.Keys);

        for (int i = 0; i < applicantList.Count; ++i)
        {
            // Skips a row whose applicant is the same object as before; later rows are still
            // checked and rewritten when they differ.
            if (mMemberList.Count > i && mMemberList[i] != null && applicantList[klist[i]] != null && applicantList[klist[i]] == mMemberList[i])
            {
                continue;
            }
            // A row skipped above keeps the delegates and isMemberFull state from the refresh that
            // last wrote it.
            member = null;
            if (i < memberParent.childCount)
            {
                member = memberParent.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
            }
            if (member == null)
            {
                member = CreateGuildObj(memberParent);
            }

            member.name = i + string.Empty;
            member.gameObject.SetActive(true);
            member.SetValue(applicantList[klist[i]], UI_GuildMember_Temp_Logic.CheckType.ApplyManage);
            member.SetShowInfoDelagete(showInfoDelegate);
            member.SetApplyManageDelagete(isMemberFull , acceptApplyDelegate, refuseApplyDelegate);
        }
        // Surplus rows are hidden, not destroyed, so a later, longer list can reuse them.
        if (memberParent.childCount > applicantList.Count)
        {
            for (int i = applicantList.Count; i < memberParent.childCount; ++i)
            {
                if (memberParent.childCount > i)
                {
                    memberParent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        // Rebuilt after the rows are written, so the next refresh compares against what is now
        // shown.
        mMemberList.Clear();
        for (int i = 0; i < applicantList.Count; ++i)
        {
            mMemberList.Add(applicantList[klist[i]]);
        }
        if (grid != null)
        {
            grid.enabled = true;
        }
        // Resets the scroll bar to its start after each refresh.
        mView.ListBar.value = 0;
    }

    /// <summary>
    /// A positive idx removes the first row whose member's Idx matches; zero or a negative idx
    /// destroys every row. DestroyImmediate removes children at once, so childCount and GetChild
    /// indices in a following RefreshApplyMember already exclude them.
    /// </summary>
    public void RemoveApply(int idx)
    {
        List<Transform> children = mView.ListParent.GetChildList();
        if (idx > 0)
        {
            UI_GuildMember_Temp_Logic member;
            for (int i = 0; i < children.Count; ++i)
            {
                member = children[i].GetComponent<UI_GuildMember_Temp_Logic>();
                if (member != null && member.Member.Idx == idx)
                {
                    mMemberList.Remove(member.Member);
                    GameObject.DestroyImmediate(children[i].gameObject);
                    mApplyCount--;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < children.Count; ++i)
            {
                GameObject.DestroyImmediate(children[i].gameObject);
            }
            mMemberList.Clear();
            mApplyCount = 0;
        }
    }
    
    /// <summary>
    /// Loads the template through GUIBridge only on first use and returns null if loading or
    /// cloning fails. Each clone gets a freshly added UI_GuildMember_Temp_Logic component.
    /// </summary>
    private UI_GuildMember_Temp_Logic CreateGuildObj(Transform trans)
    {
        if (mMemberObj == null)
        {
            mMemberObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildMemberTemp, trans);
            if (mMemberObj == null)
            {
                return null;
            }
            mMemberObj.transform.SetParent(this.transform);
            mMemberObj.SetActive(false);
        }
        GameObject oneObj = GameObject.Instantiate(mMemberObj) as GameObject;
        if (oneObj != null)
        {
            oneObj.transform.parent = trans;
            oneObj.transform.localPosition = Vector3.zero;
            oneObj.transform.localScale = Vector3.one;
            oneObj.SetActive(true);
            UI_GuildMember_Temp_Logic member = oneObj.AddComponent<UI_GuildMember_Temp_Logic>();
            return member;
        }
        return null;
    }

    /// <summary>
    /// Count from the last refresh, lowered by each RemoveApply that matches a row.
    /// </summary>
    public int GetApplyCount
    {
        get { return mApplyCount; }
    }
}
