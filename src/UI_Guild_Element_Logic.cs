/*
 * Fills one row of a guild list from a Guild: rank icon or number, flag texture loaded
 * asynchronously, name, level, and either the leader's name or glory plus member count. SetValue
 * must run first, because it fetches the view that SetDelegate, SetBtnShow and SetCanotBtn use.
 * The buttons then switch between apply, cancel-apply and none.
 */
using Role;
using UnityEngine;
using WelbeDex.Mode;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Guilds;

public class UI_Guild_Element_Logic : MonoBehaviour
{
    public enum RankingType
    {
        None,
        ForEnter,
        ForCheckInfo,
    }

    public enum BtnShow
    {
        None,    //两个按钮都不显示
        Apply,  //申请加入
        CancleApple,    //取消申请
    }

    private UI_Guild_Element_View mView;

    private Guild mGuild;
    public Guild GuildInfo
    {
        get
        {
            return mGuild;
        }
    }

    // 显示前三名图片的名次
    private int rankIconMax = 3;

    public void SetValue(Guild info
        , int guildRank = -1
        , bool isChairman = true)
    {
        mView = base.gameObject.GetComponent<UI_Guild_Element_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_Guild_Element_View>()出错!");
            return;
        }
        mGuild = info;

        // 显示公会旗帜
        GuildFlag flag = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(info.BannerIdx);
        GuildMember leader = info.GetLeader();
        int[] GuildMemberMaxArr = GameSetting.Instance.GuildMember;
        // 显示排名
        mView.Ranking.gameObject.SetActive(false);
        // Ranks 1 to rankIconMax turn on only the matching icon; higher ranks show the number
        // label instead. A rank of 0 or below, the default, leaves the label hidden and the icons
        // as they were.
        if (guildRank > 0)
        {
            if (guildRank <= rankIconMax)
            {
                for(int i=0;i<mView.RankingIcon.Length;i++)
                {
                    if ((guildRank - 1) == i)
                    {
                        mView.RankingIcon[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        mView.RankingIcon[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                mView.Ranking.gameObject.SetActive(true);
                mView.Ranking.text =guildRank + string.Empty;
            }
        }

        if (flag != null)
        {
            if (!string.IsNullOrEmpty(flag.ResName))
            {
                // The texture is set in a callback that can run after SetValue returns; a null
                // texture keeps the current one.
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, flag.ResName,
                    (Texture tex) =>
                    {
                        if (tex != null)
                        {
                            mView.UnionIcon.mainTexture = tex;
                        }
                    }
                );
            }
            else
            {
                LogListener.LogError("flag.ResName出错!");
            }
        }
        else
        {
            LogListener.LogError("GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(info.BannerIdx)出错!");
        }
        // 显示公会名字
        mView.UnionName.text = info.Name;
        mView.UnionLv.text = LTLocalization.Get(920000007, new object[]
		    {
			    info.Level
		    });

        // 显示公会当前人数和上限
        int memberAmount = info.MemberAmount;
        // The cap of 100 applies only when GameSetting has no array. Otherwise cap =
        // round(a^level) + b*level + c from its first three entries; for example, 1, 5 and 10 at
        // level 3 give 1 + 15 + 10 = 26.
        int memberMaxAmount = 100;
        if (GuildMemberMaxArr != null)
        {
            memberMaxAmount = Mathf.RoundToInt(Mathf.Pow(GuildMemberMaxArr[0], info.Level)) + (int)GuildMemberMaxArr[1] * info.Level + (int)GuildMemberMaxArr[2];
        }
        
        mView.MemberInfo.text = memberAmount + "/" + memberMaxAmount;

        // Chairman mode shows the leader's name and keeps the previous text when there is no
        // leader; it hides glory and member count, while the other mode shows them and hides the
        // name.
        if (isChairman)
        {
            // 显示会长名字
            if (leader != null)
            {
                mView.ChairmanName.text = leader.Name;
            }
            mView.ChairmanName.gameObject.SetActive(true);
            // 不显示荣誉值
            mView.HonourValue.gameObject.SetActive(false);
            mView.MemberInfo.gameObject.SetActive(false);
        }
        else
        {
            // 显示荣誉值
            mView.HonourValue.text = info.Glory +string.Empty;
            // 不显示会长名字
            mView.ChairmanName.gameObject.SetActive(false);
            mView.HonourValue.gameObject.SetActive(true);
            mView.MemberInfo.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Relies on mView set by SetValue.
    /// </summary>
    public void SetDelegate(UIEventListener.VoidDelegate applyDelegate,UIEventListener.VoidDelegate cancleApplyDelegate)
    {
        UIEventListener.Get(mView.ApplyBtn).onClick = applyDelegate;
        UIEventListener.Get(mView.CancleApplyBtn).onClick = cancleApplyDelegate;
    }
    // 设置按钮显示
    public void SetBtnShow(BtnShow btn)
    {
        switch (btn)
        {
            case BtnShow.None:
                mView.ApplyBtn.SetActive(false);
                mView.CancleApplyBtn.SetActive(false);
                break;
            case BtnShow.Apply:
                mView.ApplyBtn.SetActive(true);
                mView.CancleApplyBtn.SetActive(false);
                break;
            case BtnShow.CancleApple:
                mView.ApplyBtn.SetActive(false);
                mView.CancleApplyBtn.SetActive(true);
                break;
            // An unknown value logs an error and leaves both buttons as they were.
            default:
                LogListener.LogError("按钮类型出错出错!");
                return;
        }
    }

    // 当玩家申请数满时，申请按钮变灰
    public void SetCanotBtn(bool isActive)
    {
        // Acts only while the apply button is shown; true passes it to DeactiveBtn, false to
        // ActiveBtn.
        if (mView.ApplyBtn != null && mView.ApplyBtn.activeInHierarchy == true)
        {
            if (isActive)
            {
                GUIBridge.DeactiveBtn(mView.ApplyBtn, false, UnityEngine.Color.white);
            }
            else
            {
                GUIBridge.ActiveBtn(mView.ApplyBtn, false, UnityEngine.Color.white);
            }
        }
    }
}
