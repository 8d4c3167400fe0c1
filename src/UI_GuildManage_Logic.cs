/*
 * Runs the guild management screen: it shows the flag, leader, officer and member counts, the
 * current notice and the applicant count, and binds its buttons to delegates from the caller. An
 * edit button handled here swaps the management panel for a notice editor, prefilled with the
 * notice captured at open. Publishing is left to the caller's delegate, which can read the entered
 * text through PublishNoticeContent.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;
using static WelbeDex.Classes.DataDesc.Serialize.GuildFlag;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GuildManage_Logic : BaseUIView 
{
    private UI_GuildManage_View mView;
    /// <summary>
    /// Notice text at the time OpenUI ran; it prefills the editor each time the editor opens.
    /// </summary>
    private string oldNotice;

    public string PublishNoticeContent
    {
        get
        {
            return mView.NoticeContent.value;
        }
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void OpenUI(Guild mGuid, int maxMember, int[] officerInfo, int[] applyEnterInfo, 
        UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate changeIconDelegate, UIEventListener.VoidDelegate manageMemberDelegate,
        UIEventListener.VoidDelegate NoticeDelegate, UIEventListener.VoidDelegate ApplicantDelegate)
    {
        // officerInfo and applyEnterInfo are each read as current/maximum pairs from indices 0 and
        // 1, so each must hold at least two values.
        base.OpenUI();
        mView = base.GetComponent<UI_GuildManage_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildManage_View>()失败");
            return;
        }
        GuildFlag mFlag = GuildFlagFetcher.GetGuildFlagCopy(mGuid.BannerIdx);
        RefeshGuildIcon(mFlag.ResName);
        string LeaderName = mGuid.GetLeader().Name;
        RefeshMember(LeaderName, officerInfo[0], officerInfo[1], mGuid.MemberAmount, maxMember);
        oldNotice = mGuid.Notice;
        RefeshNotice(mGuid.Notice);
        RefeshApplyCount(applyEnterInfo[0], applyEnterInfo[1]);
        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.ChangeIconBtn).onClick = changeIconDelegate;
        UIEventListener.Get(mView.ManageBtn).onClick = manageMemberDelegate;
        // The edit button is handled by this class, not by a caller delegate; the close button
        // also uses a handler in this class.
        UIEventListener.Get(mView.EditeBtn).onClick = _OnPublishNoticeDelegate;       
        UIEventListener.Get(mView.ApplyBtn).onClick = ApplicantDelegate;
        UIEventListener.Get(mView.PublishNoticeBtn).onClick = NoticeDelegate;
        UIEventListener.Get(mView.ClosePublishBtn).onClick = _OnClosePublishNoticeDelegate;
    }

    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.ChangeIconBtn).onClick = null;       
        UIEventListener.Get(mView.ManageBtn).onClick = null;      
        UIEventListener.Get(mView.ClosePublishBtn).onClick = null;       
        UIEventListener.Get(mView.PublishNoticeBtn).onClick = null;        
        UIEventListener.Get(mView.ApplyBtn).onClick = null;
        base.ClosedUI(0f);
    }

    /// <summary>
    /// Hides the management panel while the notice editor is open; _OnClosePublishNoticeDelegate
    /// reverses both steps.
    /// </summary>
    public void _OnPublishNoticeDelegate(GameObject btn)
    {
        mView.NoticeParent.SetActive(true);
        mView.NoticeInput.value = oldNotice;
        mView.ManageParent.SetActive(false);
    }

    public void _OnClosePublishNoticeDelegate(GameObject btn)
    {
        mView.NoticeParent.SetActive(false);
        mView.ManageParent.SetActive(true);
    }

    public void RefeshGuildIcon(string iconName)
    {
        // A null or empty name skips loading and keeps the current icon; a null texture from the
        // loader also leaves it unchanged.
        if (!string.IsNullOrEmpty(iconName))
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, iconName, delegate(Texture tex)
            {
                if (tex != null)
                {
                    mView.GuildIcon.mainTexture = tex;
                }

            });

        }
    }

    public void RefeshMember(string leadername, int offCount, int maxOffCount, int memberCount, int maxMemberCount)
    {
        RefeshLeaderName(leadername);
        // Current counts are wrapped in NGUI colour tags, so only the current number is tinted: 3
        // officers of 5 becomes [AFF838]3[-]/5.
        mView.OfficerCount.text = LTLocalization.Get(920370059, "[AFF838]" + offCount + "[-]/" + maxOffCount);
        mView.MemberCount.text = LTLocalization.Get(920370060, "[AFF838]" + memberCount + "[-]/" + maxMemberCount);
    }

    public void RefeshLeaderName(string leaderName)
    {
        // An empty or null leader name leaves the previous label in place.
        if (!string.IsNullOrEmpty(leaderName))
        {
            mView.ChairmanName.text = LTLocalization.Get(920370058, leaderName);
        }
    }

    public void RefeshNotice(string notice)
    {
        // Writes the input's label text directly rather than its value.
        mView.NoticeInput.label.text = notice;
    }

    public void RefeshApplyCount(int applyCount, int maxApplyCount)
    {
        mView.ApplyCount.text = LTLocalization.Get(920370041, applyCount, maxApplyCount);
    }
}
