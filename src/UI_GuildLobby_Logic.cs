/*
 * Shows the home screen of the player's own guild: name, flag, glory bar, level, leader, notice
 * and member count. The manage button is visible only to roles other than ordinary member. Member
 * rows sit under a grid and are matched by member Idx. A join reuses a hidden row or clones a
 * template row, and a departure hides the row instead of destroying it, so the row can be found
 * and reused later. maxCount is stored when the screen opens and supplies the capacity for later
 * member-count labels.
 */
using System;
using UnityEngine;

using WelbeDex.Classes.DataDesc.Guilds;
using static WelbeDex.Classes.DataDesc.Serialize.GuildFlag;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GuildLobby_Logic : BaseUIView
{
    private UI_GuildLobby_View mView;
    private GameObject mMemberObj;
    /// <summary>
    /// Member capacity from OpenUI; the add and remove refreshes use it to print count/capacity.
    /// </summary>
    int maxCount;
    private UIEventListener.VoidDelegate mShowInfoDelegate;

    /// <summary>
    /// 打开公会界面
    /// </summary>
    public void OpenUI(Guild mGuild, int  maxHoner, int maxMemberCount, GuildMember.GuildMemberType mType,
        UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate guildManageDelegate, 
        UIEventListener.VoidDelegate guildRankingDelegate, UIEventListener.VoidDelegate exitGuildDelegate, UIEventListener.VoidDelegate showInfoDelegate)
    {
        base.OpenUI();
        mView = base.GetComponent<UI_GuildLobby_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildHR_View>()失败！");
            return;
        }
        mShowInfoDelegate = showInfoDelegate;
        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.guildManagerBtn).onClick = guildManageDelegate;
        UIEventListener.Get(mView.guildRankingBtn).onClick = guildRankingDelegate;
        mView.GuildName.text = mGuild.Name;
        // The banner index is resolved to a flag, and the flag's resource name is loaded
        // asynchronously.
        GuildFlag mFlag = GuildFlagFetcher.GetGuildFlagCopy(mGuild.BannerIdx);
        RefeshIcon(mFlag.ResName);
        RefeshHRGuild(mGuild, maxHoner);
        RefeshNotice(mGuild.Notice);
        mView.MemberNum.text = mGuild.MemberAmount + "/" + maxMemberCount;
        RefeshPlayerType(mType);
        maxCount = maxMemberCount;
    }

    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.guildManagerBtn).onClick = null;
        UIEventListener.Get(mView.guildRankingBtn).onClick = null;
        base.gameObject.SetActive(false);
        base.ClosedUI(0f);
    }

   
    /// <summary>
    /// Plain members lose the manage button; every other role sees it. The parent grid is
    /// repositioned so the remaining buttons close up.
    /// </summary>
    public void RefeshPlayerType(GuildMember.GuildMemberType mType)
    {
        if (mType == GuildMember.GuildMemberType.MEMBER)
        {
            mView.guildManagerBtn.SetActive(false);
        }
        else
        {
            mView.guildManagerBtn.SetActive(true);
        }

        UIGrid grid = mView.guildManagerBtn.transform.parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    public void RefeshHRGuild(Guild mGuild, int maxHoner)
    {
        // The slider holds the ratio of glory to its cap: 300 glory of 1200 gives 0.25 and the
        // label 300/1200.
        mView.HonorSlider.value = (float)mGuild.Glory / (float)maxHoner;
        mView.GuildHonor.text = mGuild.Glory + "/" + maxHoner;
        mView.GuildLv.text = LTLocalization.Get(920000007, mGuild.Level);
        RefeshLeader(mGuild.GetLeader().Name);
    }

    public void RefeshLeader(string LeaderName)
    {
        mView.GuildChairman.text = LeaderName;
    }

    public void RefeshIcon(string iconName)
    {
        // The texture arrives later through the callback; if loading yields null, the old icon
        // stays.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, iconName, delegate(Texture tex)
        {
            if (tex != null)
            {
                mView.GuildIcon.mainTexture = tex;
            }

        });
    }

    public void RefeshNotice(string notice)
    {
        mView.GuildNotice.text = notice;
    }

    /// <summary>
    /// 更新联盟成员 （加入联盟）
    /// </summary>
    public void RefeshAddMembers(GuildMember member, int mMemberCount)
    {
        // An existing row for the member, even a hidden one, is refilled and shown again.
        // Otherwise a row is added at index mMemberCount. In both cases the grid is repositioned
        // and scrolled to the top.
        mView.MemberNum.text = mMemberCount + "/" + maxCount;
        UI_GuildMember_Temp_Logic ele = FindMember(member);
        if (ele != null)
        {
            ele.SetValue(member, UI_GuildMember_Temp_Logic.CheckType.MemberManage);
            if (!ele.gameObject.activeSelf)
            {
                ele.gameObject.SetActive(true);
                RefeshGrid();
            }
        }
        else
        {
            AddMember(member, mView.MemberParent.transform, mMemberCount);
            RefeshGrid();
        }
    }

    /// <summary>
    /// 更新联盟成员 （退出了联盟）
    /// </summary>
    public void RefeshRemoveMember(GuildMember member, int mMemberCount)
    {
        mView.MemberNum.text = mMemberCount + "/" + maxCount;
        UI_GuildMember_Temp_Logic ele = FindMember(member);
        if (ele != null)
        {
            // The row is hidden rather than destroyed, so a rejoin can find it again through
            // FindMember.
            ele.gameObject.SetActive(false);
        }
        else
        {
            LogListener.LogError("未找到成员");
        }
        RefeshGrid();
    }




    private void RefeshGrid()
    {
        if (mView.MemberParent != null)
            mView.MemberParent.Reposition();
        mView.MemberBar.value = 0;
    }

    /// <summary>
    /// Reuses the child at index i only if it is inactive; an active or missing child means a new
    /// clone is made. Rows made here use the HRManage check type, while rows refilled in
    /// RefeshAddMembers use MemberManage.
    /// </summary>
    private UI_GuildMember_Temp_Logic AddMember(GuildMember member, UnityEngine.Transform mParent, int i)
    {
        UI_GuildMember_Temp_Logic ele = null;
        if (i < mParent.childCount && !mParent.GetChild(i).gameObject.activeSelf)
        {
            ele = mParent.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
        }
        if (ele == null)
        {
            ele = CreateGuildObj(mParent);
        }
        ele.gameObject.name = i + string.Empty;
        ele.gameObject.SetActive(true);
        ele.SetValue(member, UI_GuildMember_Temp_Logic.CheckType.HRManage);
        ele.SetShowInfoDelagete(mShowInfoDelegate);
        return ele;
    }

    /// <summary>
    /// Loads the member template once, keeps it hidden under this view so it never sits in the
    /// grid, and makes each new row as an instance of it with a new UI_GuildMember_Temp_Logic.
    /// </summary>
    private UI_GuildMember_Temp_Logic CreateGuildObj(UnityEngine.Transform trans)
    {
        if (mMemberObj == null)
        {
            mMemberObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildMemberTemp, trans);
            if (mMemberObj == null)
            {
                return null;
            }
            mMemberObj.transform.SetParent(transform);
            mMemberObj.SetActive(false);
        }
        UnityEngine.GameObject guild = UnityEngine.Object.Instantiate(mMemberObj) as GameObject;
        if (guild != null)
        {
            guild.transform.parent = trans;
            guild.transform.localPosition = Vector3.zero;
            guild.transform.localScale = Vector3.one;
            guild.SetActive(true);
            UI_GuildMember_Temp_Logic ele = guild.AddComponent<UI_GuildMember_Temp_Logic>();
            return ele;
        }
        return null;
    }

    /// <summary>
    /// Linear search over every row, hidden ones included, comparing member Idx; returns null when
    /// nothing matches.
    /// </summary>
    private UI_GuildMember_Temp_Logic FindMember(GuildMember member)
    {
        UI_GuildMember_Temp_Logic findResult = null;
        for (int i = 0; i < mView.MemberParent.transform.childCount; i++)
        {
            findResult = mView.MemberParent.transform.GetChild(i).GetComponent<UI_GuildMember_Temp_Logic>();
            if (findResult != null && findResult.Member.Idx == member.Idx)
            {
                return findResult;
            }
        }
        return null;
    }
}
