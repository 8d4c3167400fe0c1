/*
 * Runs the client side of the PVP screens. Awake registers the server reply handlers, and
 * OpenPVPUI opens the main view and asks for PVP info; most requests raise the message blocker
 * that the matching reply lowers. The info reply fills the normal tab with preset teams, a season
 * reward preview and the player's rank, and sets mTicketRecoveTime, which Update polls so it can
 * ask again once a ticket recovers. Starting a search checks tickets and the team, then sends the
 * enter request after a random delay through Invoke. That reply runs a coroutine that paces the
 * search panel, loads the PVP scene and opens the ready screen. Rankings arrive page by page into
 * mRankList, which starts as placeholder slots that SwichPage reads as rows scroll into view, and
 * a changed season stage brings up the settlement reward popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using makeGUI;
using WelbeDex;
using System.IO;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using WelbeDex.Classes.DataDesc.Serialize.Setting;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
/// <summary>
/// Being a MonoBehaviour lets Update poll the ticket timer, lets Invoke delay the enter request by
/// name, and lets StartCoroutine pace the ready screen.
/// </summary>
public class PVPUIController : MonoBehaviour
{

    /// <summary>
    /// One row of the ranking list. Rank is 1-based, and PlayerIdx -1 marks a placeholder slot made
    /// by InitRankList that a real player's row may later replace.
    /// </summary>
    public class PVPRankInfo
    {
        public int  Rank;
        public int  PlayerIdx;
        public int  PlayerIcon;
        public string  PlayerName;
        public string  GuildName;
        
    }
    
    /// <summary>
    /// Set by OpenPVPUI and cleared in OnDestroy.
    /// </summary>
    private GameApp mGameApp;
    /// <summary>
    /// Handed to the main view so its close button can reach the caller; ClosedPVP drops it.
    /// </summary>
    private UIEventListener.VoidDelegate    OnClosedDelegate;
    /// <summary>
    /// Set when the main UI opens and nulled in ClosedPVP. Many handlers dereference it, and
    /// IsUIActive, and so Update, depends on it.
    /// </summary>
    private UI_PVP_Logic                mPVPView;
    private UI_PVPReady_Logic           mPVPReadyView;
    private UI_PVP_Popup_Logic          mPopView;
    /// <summary>
    /// Copied from the info reply and passed to the view as the season countdown.
    /// </summary>
    private long                        SeasonEndTime = 0L;
    /// <summary>
    /// Compared with the current activity's WindIdx to decide whether the view shows the unlock
    /// mark.
    /// </summary>
    private int                         MaxPVPIdx = 0;
    /// <summary>
    /// Number of placeholder slots InitRankList creates, and the bound past which SwichPage fills
    /// no rows.
    /// </summary>
    private int                         MaxRankNum = 100;
    /// <summary>
    /// Rows per page. It sets both when SwichPage asks for the next page and how many rows the
    /// self-rank view shows.
    /// </summary>
    private int                         MaxPerPage = 10;
    /// <summary>
    /// Running count of rank rows received since _OnClickRank last reset it. A value of zero tells
    /// S2C_PVPRank to open the list, and SwichPage compares it with the scrolled row to decide when
    /// to fetch more.
    /// </summary>
    private int                         AlreadyGetNum = 0;
    
    //等级xp
    private int[ , ]    mHeroExp;
    /// <summary>
    /// Set from the first entry of each battle history reply.
    /// </summary>
    private bool        IsRankPVPWin;
    

    // 世界排名结构
    private List<PVPRankInfo>          mRankList         = null;
    /// <summary>
    /// Built once from the local profile on the first info reply; each later reply updates only
    /// Rank.
    /// </summary>
    private PVPRankInfo                mPlayerRank       = null;
    /// <summary>
    /// -1 means no rank page has arrived since the UI opened, so a click on the ranking fetches
    /// page 0 rather than showing the cached list.
    /// </summary>
    private int                 CurPage = -1;
    /// <summary>
    /// Server time at which the next ticket is due. Zero means no countdown, either because tickets
    /// are full or because the refresh has already been sent.
    /// </summary>
    private long                mTicketRecoveTime        = 0;
    /// <summary>
    /// Registers each PVP reply handler once for this component; every handler parses its
    /// BinaryReader through ProtocolBridge.
    /// </summary>
    void Awake()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPInfo, S2C_PVPInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.EnterPvp, S2C_EnterPvp);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPBattleHistory, S2C_PVPBattleHistory);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPRank, S2C_PVPRank);

        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.PVPSeasonReward, S2C_PVPSeasonReward);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.GameMsg, (short)ProtocolIndex.BuyPVPTicket, S2C_BuyPVPTicket);
    }


    /// <summary>
    /// Entry point from the lobby. It must run before any PVP reply arrives, because the handlers
    /// write into mPVPView.
    /// </summary>
    public void OpenPVPUI(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
    {
        // Forces the next ranking click to request page 0 again instead of reusing stale pages.
        CurPage = -1;
        this.mGameApp = app;
        this.OnClosedDelegate = onClosedDelegate;
        mGameApp.HideLobbyUI(   );
        var guiObj  = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PVP_Main, GUIBridge.UI_Root);
        if (guiObj != null)
        {
            mPVPView = guiObj.AddComponent<UI_PVP_Logic>();
            mPVPView.OpenUI(OnClosedDelegate, _OnOpenNormalPVP, _OnOpenFriendPVP);
            // Only sends the info request; the normal tab is filled when S2C_PVPInfo answers.
            _OnOpenNormalPVP(null);
			GUIBridge.Instance.TopController.MyVeiw.HideUI();
        }
    }
    
   
    
    #region 普通pvp
    /// <summary>
    /// Reply to the info request. It stores season, tier and ticket data, rebuilds the player's own
    /// rank row, previews the next reward and may trigger a season settlement.
    /// </summary>
    private void S2C_PVPInfo(BinaryReader ios)
    {
        var result       = ProtocolBridge.Instance.PVPInfo(ios);
        // Lowers the blocker raised by _OnOpenNormalPVP; the same (state, 2) pair is used on both
        // sides throughout this class.
        GUIBridge.Instance.SetMsgColliderState(   false,2);

        //封锁时间
        SeasonEndTime    = result.S_RemainTime;
        //当前玩家pvpidx
        PlayerPrefsBridge.Instance.PVPIdx = result.S_PvpIdx;
        //最大诡域idx
        MaxPVPIdx        = result.S_MaxPvpLevelIdx;

        //体力相关
        PlayerPrefsBridge.Instance.SetPvpTicketMaxTime(result.S_TicketMaxTime);
        // The countdown runs only below the ticket cap; at the cap the zero makes Update skip its
        // check.
        if(PlayerPrefsBridge.Instance.PvpTicket < PvpSetting.Instance.MaxTicket)
        {
            // The next ticket is ready in the time until full, taken modulo the per-ticket time.
            // Example: full 250 s from now with a 100 s speed means the next ticket is ready in 50 s.
            long leftovers    = (PlayerPrefsBridge.Instance.PvpTicketMaxTime - GameClient.ServerTime) % PvpSetting.Instance.TicketRecoverSpeed;
            mTicketRecoveTime = GameClient.ServerTime + leftovers;
        }
        else
        {
            mTicketRecoveTime = 0;
        }

        // Created only once, so name, icon and guild keep the values read at first open until the
        // object is rebuilt.
        if( mPlayerRank == null)
        {
            mPlayerRank = new PVPRankInfo();
            mPlayerRank.PlayerIdx = PlayerPrefsBridge.Instance.PlayerIdx;
            mPlayerRank.PlayerName = PlayerPrefsBridge.Instance.PlayerName;
            mPlayerRank.PlayerIcon = PlayerPrefsBridge.Instance.IconIdx;
            mPlayerRank.GuildName = PlayerPrefsBridge.Instance.GuildName;
            
        }
        // The server value is shifted by one, so 0 becomes rank 1, which matches the 1-based
        // placeholder ranks.
        mPlayerRank.Rank = result.S_Rank + 1;

        //加载完直接打比赛
        if (SceneBridge.LastScene == SceneBridge.Pvp)
        {
            // Clearing LastScene makes the history request happen only on the first info reply
            // after coming back from a PVP scene, not on later timer refreshes.
            SceneBridge.LastScene = string.Empty;
            _OnCheckPVPBattleRecord(null);
        }

        //pvp阵容
        int[][] pvpPresetQueue = new int[5][];
        // Reads the five stored preset teams, one array per team, for the view.
        for (int index = 0; index < 5; index++)
        {
            pvpPresetQueue[index] = PlayerPrefsBridge.Instance.PVPPresetQueue(index);
        }

        //活动奖励

        Goods seasonReward = null;
        PVPSeason season = null;
        int stageIdx = 0;
        // Looks up the current PVP activity by the stored tier. If nothing is found, stageIdx
        // stays 0, and that 0 then feeds the season check below.
        PVP pvpData = (PVP)MultiActivityFetcher.GetMultiActivityCopy(PlayerPrefsBridge.Instance.PVPIdx);
        if (pvpData != null)
        {
            // stageIdx depends on the current server year and month as well as the stage id, so
            // the same stage gives a new index in a new month.
            stageIdx = GetSeasonRewardIdx(pvpData.SeasonStageId);
            season = PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(stageIdx);
        }
        else
        {
            LogListener.LogError("PVPIdx有错！PVPIdx = " + PlayerPrefsBridge.Instance.PVPIdx);
        }

        if (season != null)
        {
            seasonReward = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(season.NextLevelRewardIdx);
            // For a chest, the preview shows the first item the chest displays, with the chest's
            // first display amount, which is carried onto the new item.
            if (seasonReward is Chest)
            {
                Chest seasonChest = seasonReward as Chest;
                seasonReward = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(seasonChest.AppearanceIdx[0]);
                seasonReward.Count = seasonChest.AppearanceAmount[0];
            }
        }
        else
        {
            LogListener.LogError("stageIdx有错,没有找到对应的PVPSeason！stageIdx = " + stageIdx);
        }

        //是不是显示解锁_诡域新生
        bool isUnLockWind = (pvpData != null && MaxPVPIdx > pvpData.WindIdx);

        // PVPKeyRecoverTime is passed as a method, so the view can ask for fresh countdown text
        // whenever it redraws.
        mPVPView.OpenNormalPVP(pvpPresetQueue, PlayerPrefsBridge.Instance.PVPIdx, SeasonEndTime, PVPKeyRecoverTime, seasonReward, isUnLockWind, mPlayerRank.Rank, _OnPvpShowChooseHeroDelegate, _OnPvpStartSearchDelegate, _OnCheckPVPBattleRecord, _OnOpenDanGradingRewardsPageDelegate, _OnPvpCancelSearchDelegate, _OnClickRank, GUIBridge.Instance.ShowGoodsInfo);
        mPVPView.NormalPVPLogic.UpdatePVPKeys(PlayerPrefsBridge.Instance.PvpTicket);

        //检测pvp活动结束第二天。
        int tempPVPSeasonIdx = PlayerPrefsData.TryAndGetIntValue("PVPSeason");
        // The stored "PVPSeason" value differs when the stage index changes. It is stored before
        // branching, so the popup or settlement below happens once per change.
        if (tempPVPSeasonIdx != stageIdx)
        {
            PlayerPrefsData.TryAndSetIntValue("PVPSeason", stageIdx);
            if (tempPVPSeasonIdx == 0)
            {
                // 本地没有存储，不弹
                _OnOpenDanGradingRewardsPageDelegate(null);
            }
            else
            {
                // 存了活动信息，弹
                C2S_SeasonSettlted();
            }
        }
    }

    /// <summary>
    /// 打开普通PVP界面
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnOpenNormalPVP(GameObject btn)
    {
        //msg send
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPInfo());
        // Raises the blocker until S2C_PVPInfo lowers it. Update also calls this method to refresh
        // after a ticket recovers.
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    /// <summary>
    /// 显示PVP钥匙恢复时间
    /// </summary>
    /// <returns>字符串</returns>
    public string PVPKeyRecoverTime()
    {
        // Once the full-refill time has passed the tickets are full, and a fixed localized text is
        // shown instead of a countdown.
        if (PlayerPrefsBridge.Instance.PvpTicketMaxTime < GameClient.ServerTime)
        {
            return LTLocalization.Get(920530004);
        }

        long speed = PvpSetting.Instance.TicketRecoverSpeed;
        long ticketRecoveTime = PlayerPrefsBridge.Instance.PvpTicketMaxTime - GameClient.ServerTime;
        // Uses the same modulo as the info reply. With 130 s left until full and a speed of 60,
        // 130 % 60 = 10, shown as 00:10; with exactly 120 s left the result is 0 and 00:00 is
        // shown.
        ticketRecoveTime %= speed;

        string keyRecoverTime = GUIBridge.ConvertToTimeString(ticketRecoveTime, 0, false, GUIBridge.TimeFormat.MMSS);
        // The time is joined with a line break and a color tag before it goes into the localized
        // template.
        return LTLocalization.Get(920530003, ("\r\n[FFFF00]" + keyRecoverTime));
    }

    /// <summary>
    /// 倒计时，刷新获取体力条件
    /// </summary>
    private void Update()
    {
        // Runs only while the main view exists, and only on odd frame counts, which halves the
        // polling.
        if (IsUIActive)
        {
            if ((Time.frameCount % 2) == 1)
            {
                if ((mTicketRecoveTime > 0) &&
                    (PlayerPrefsBridge.Instance.PvpTicket < PvpSetting.Instance.MaxTicket))
                {
                    // Once server time passes the due time, the timer is zeroed first, so only one
                    // refresh goes out before the next info reply sets a new due time.
                    if (mTicketRecoveTime < GameClient.ServerTime)
                    {
                        //恢复时间到了，通知服务器体力恢复了
                        mTicketRecoveTime   = 0;
                        _OnOpenNormalPVP(null);
                    }
                }
            }
        }

    }

    /// <summary>
    /// 打开段位奖励界面
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnOpenDanGradingRewardsPageDelegate(GameObject btn)
    {
        // Reports the page open to the server before the rewards page is built.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("OpenPVPRewards", string.Empty));
        if (mPVPView != null)
        {
            // Levels 1 to 6 of PVP.PvpLevel are read; a level with no data or no season leaves its
            // row of goods null.
            int pvpLevelAmount = 6;
            int rowColumnAmount = 0;
            Goods[][] goods = new Goods[pvpLevelAmount][];
            PVP pvpData;
            PVPSeason season = null;
            for (int i = 0; i < pvpLevelAmount; i++)
            {
                pvpData = (PVP)MultiActivityFetcher.GetPVPCopyByLevel((PVP.PvpLevel)(i + 1));
                if (pvpData != null)
                {
                    int stageIdx = GetSeasonRewardIdx(pvpData.SeasonStageId);
                    season = PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(stageIdx);
                    if (season != null)
                    {
                        // SeasonReward rows hold a goods id in column 0 and a count in column 1;
                        // each row becomes a goods copy with that count.
                        rowColumnAmount = season.SeasonReward.GetLength(0);
                        goods[i] = new Goods[rowColumnAmount];
                        for (int j = 0; j < rowColumnAmount; j++)
                        {
                            goods[i][j] = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(season.SeasonReward[j, 0]);
                            if (goods[i][j] != null)
                            {
                                goods[i][j].Count = season.SeasonReward[j, 1];
                            }
                            else
                            {
                                LogListener.LogError("Goods id错误 Idx = " + season.SeasonReward[j, 0]);
                            }
                        }
                    }
                }
                else
                {
                    LogListener.LogError("没有查到 level = " + (PVP.PvpLevel)(i + 1) + "对应的PVP信息");
                }
            }

            // season keeps the value from the last level whose PVP data was found in the loop, so
            // the season hero comes from that level's season.
            Hero hero = null;
            if (season == null)
            {
                LogListener.LogError("出错！赛季英雄为空！没有查到有效的PVPSeason信息");
            }
            else
            {
                int heroIdx = season.SeasonHeroIdx;
                hero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(heroIdx);
            }
            //当前所在排名
            pvpData = (PVP)MultiActivityFetcher.GetMultiActivityCopy(PlayerPrefsBridge.Instance.PVPIdx);
            // The player's current PVP entry supplies the level that the page marks as the
            // player's own.
            mPVPView.NormalPVPLogic.OpenDanGradingRewardsPage(goods, pvpData.PVPLevel, hero, GUIBridge.Instance.ShowGoodsInfo);
        }
    }

    /// <summary>
    /// 查看战斗记录
    /// </summary>
    private void _OnCheckPVPBattleRecord(GameObject btn)
    {
        // get PVP battle record list
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPBattleHistory(4, 0));
        // Differs from the friend history request only in its first argument, 4 here and 5 there;
        // S2C_PVPBattleHistory handles both replies.
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    private void _OnCheckFrienPVPBattleRecord(GameObject btn)
    {
        // get PVP battle record list
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPBattleHistory(5, 0));
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    /// <summary>
    /// 请求pvp战斗纪录
    /// </summary>
    /// <param name="ios">二进制数据流</param>
    private void S2C_PVPBattleHistory(System.IO.BinaryReader ios)
    {
        // Copies the history into a new list and routes it to whichever tab is visible.
        var result  = ProtocolBridge.Instance.PVPBattleHistory(ios);
        GUIBridge.Instance.SetMsgColliderState(false,2);
        var list = new List<PVPBattleResult>();
        for (int i = 0; i < result.S_HistoryList.Count; i++)
        {
            list.Add(result.S_HistoryList[i]);

            if (i == 0)
            {
                // Only the first entry decides IsRankPVPWin, and any result other than Lose counts
                // as a win.
                IsRankPVPWin = (result.S_HistoryList[i].Result != PVPBattleResult.FightResult.Lose);
            }
        }

        // The normal tab gets the records when its object is active; otherwise they go to the
        // friend tab.
        if (mPVPView.NormalPVPLogic.gameObject.activeSelf)
        {
            mPVPView.NormalPVPLogic.ShowBattleRecord(list);
        }
        else
        {
            mPVPView.FriendPVPLogic.ShowBattleRecord(list);
        }
    }

    /// <summary>
    /// 有阵容重排
    /// </summary>
    /// <param name="obj">按钮</param>
    private void _OnPvpShowChooseHeroDelegate(GameObject obj)
    {
        // Edits the team currently previewed in whichever tab is visible, the friend tab being
        // used when the normal tab is inactive.
        var teamIdx = mPVPView.NormalPVPLogic.CurrentPreViewTeam;
        if (!mPVPView.NormalPVPLogic.gameObject.activeSelf)
        {
            teamIdx = mPVPView.FriendPVPLogic.CurrentPreViewTeam;
        }
        int[] team = PlayerPrefsBridge.Instance.PVPPresetQueue(teamIdx);
        
        // Opens the team picker with a back callback; the PVP view is hidden until
        // _OnPvpChoiceTeamBackDelegate shows it again.
        UI_ChangeTeam_Logic logic  = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928010140), this._OnPvpChoiceTeamBackDelegate);
        logic.InitFight( team, null, _OnPvpChooseHeroDelegate, UI_ChangeTeam_Logic.TeamType.Fight, 0, string.Empty);
        mPVPView.HideUI(true);
    }


    /// <summary>
    /// 返回pvpLogic
    /// </summary>
    /// <param name="btn">btn.</param>
    private void _OnPvpChoiceTeamBackDelegate(GameObject btn)
    {
        // Serves both as the picker's back button and as the last step after a team is chosen.
        GUIBridge.Instance.CloseSystemTips();
        GUIBridge.Instance.CloseChangeTeamUI(btn);
        mPVPView.ShowUI(false);
    }



    /// <summary>
    /// 选择完英雄，更新pvp界面上的英雄
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnPvpChooseHeroDelegate(GameObject btn)
    {
        var teamIdx = mPVPView.NormalPVPLogic.CurrentPreViewTeam;
        if (!mPVPView.NormalPVPLogic.gameObject.activeSelf)
        {
            teamIdx = mPVPView.FriendPVPLogic.CurrentPreViewTeam;
        }
        int[] team = PlayerPrefsBridge.Instance.PVPPresetQueue(teamIdx);
        // The picked team comes from the picker's state in GUIBridge.
        int[] newTeam = GUIBridge.Instance.GetTeam(true);

        // The stored team keeps its length. Slots past the picked team repeat slot 0, so a pick of
        // {7,8,9} into four slots is saved as {7,8,9,7}.
        for (int i = 0; i < team.Length; i++)
        {
            if (i < newTeam.Length)
            {
                team[i] = newTeam[i];
            }
            else
            {
                team[i] = team[0];
            }
        }
        // The team is saved before the view is refreshed, so both tabs read the new team on their
        // next lookup.
        PlayerPrefsBridge.Instance.SavePVPPresetQueue(teamIdx, team);

        GUIBridge.Instance.CloseSystemTips();
        _OnPvpChoiceTeamBackDelegate(btn);
        if (mPVPView.NormalPVPLogic.gameObject.activeInHierarchy)
        {
            mPVPView.NormalPVPLogic.UpdateCurrentTeam(team);
        }
        else
        {
            mPVPView.FriendPVPLogic.UpdateCurrentTeam(team);
        }
    }


    /// <summary>
    /// pvp开始搜索
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnPvpStartSearchDelegate(GameObject btn)
    {
        // log
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickPVPStartBtn", string.Empty));

        // 检测体力是否充足
        if (CheckPVPViger() == false)
        {
            // CheckPVPViger has already shown the buy prompt; the player must press start again
            // after buying.
            LogListener.LogWarning("PVP钥匙不足");
            return;
        }

        // 检测整体阵容中是否有空位
        int teamIdx = mPVPView.NormalPVPLogic.CurrentPreViewTeam;
        int[] team = PlayerPrefsBridge.Instance.PVPPresetQueue(teamIdx);
        // Any id of zero or below counts as an empty slot, and the search stops with a tip.
        for (int index = 0; index < team.Length; index++)
        {
            if (team[index] <= 0)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010090), null, false);
                return;
            }
        }

        // The shown search time (5 to 29 s, because the integer Random.Range excludes its upper
        // bound) is separate from the real request delay below, which is 5 to 9 s.
        int time = Random.Range(5, 30);
        mPVPView.NormalPVPLogic.ShowSearchDelegate(time * 1000L, this.CancelSearch);

        //更换背景音乐
        LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.PvpRollingBg);

        // send msg
        Invoke("C2S_EnterPvp", Random.Range(5, 10));
    }
    
    /// <summary>
    /// 当搜索中点击取消会执行
    /// </summary>
    /// <param name="btn">btn.</param>
    private void CancelSearch(GameObject btn)
    {
        // Stops only an enter request that has not been sent yet. The string must match the method
        // name C2S_EnterPvp, as must the Invoke call in the start handler.
        CancelInvoke("C2S_EnterPvp");
        mPVPView.NormalPVPLogic.StopSearch();
        mPVPView.NormalPVPLogic.HideSearch();
        LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
        
    }
    
    /// <summary>
    /// Called by name through Invoke. It turns the stored hero ids into hero indexes with
    /// IndexOfHero before sending.
    /// </summary>
    private void C2S_EnterPvp()
    {
        int teamIdx = mPVPView.NormalPVPLogic.CurrentPreViewTeam;
        int[] teams = PlayerPrefsBridge.Instance.PVPPresetQueue(teamIdx);
        int[] team = new int[teams.Length];
        for (int index = 0; index < teams.Length; index++)
        {
            team[index] = PlayerPrefsBridge.Instance.IndexOfHero(teams[index]);
        }

        // Remembers which preset was used, so the battle side can find the team that was sent.
        PlayerPrefsBridge.Instance.EnterPVPTeamIndex = teamIdx;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EnterPvp(team));
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    /// <summary>
    /// 检测钥匙是否足够
    /// </summary>
    /// <returns>true 钥匙 足够</returns>
    private bool CheckPVPViger()
    {
        // Any ticket above zero is enough; with none, the player gets a purchase prompt whose
        // confirm button calls C2S_BuyPVPViger.
        bool isViger = PlayerPrefsBridge.Instance.PvpTicket > 0;
        if (!isViger)
        {
            int cost = PvpSetting.Instance.BuyTicketCost;
            int vigorNum = PvpSetting.Instance.BuyTicketAmount;
            GUIBridge.Instance.ShowWarningTips(LTLocalization.Get(920150134), LTLocalization.Get(920150135, cost, vigorNum),
                                               LTLocalization.Get(920000002), LTLocalization.Get(928010015), C2S_BuyPVPViger, GUIBridge.Instance._OnCloseWarningTipsDelegate);
        }

        return isViger;
    }

    /// <summary>
    /// 购买体力
    /// </summary>
    private void C2S_BuyPVPViger(GameObject btn)
    {
        // Sends the purchase and closes the prompt; S2C_BuyPVPTicket lowers the blocker.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BuyPVPTicket());
        GUIBridge.Instance.SetMsgColliderState(true, 2);
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
    }

    /// <summary>
    /// 购买pvp钥匙有回调
    /// </summary>
    private void S2C_BuyPVPTicket(BinaryReader ios)
    {
        var result  = ProtocolBridge.Instance.BuyPVPTicket(ios);
        GUIBridge.Instance.SetMsgColliderState(   false,2);
        //更新我的信息上面的钥匙显示
        if(   mPVPView != null &&   mPVPView.NormalPVPLogic != null)
        {
            // The key display reads the count from PlayerPrefsBridge after the reply has been
            // parsed.
            mPVPView.NormalPVPLogic.UpdatePVPKeys(PlayerPrefsBridge.Instance.PvpTicket);
        }
    }

    private void S2C_EnterPvpQueue(BinaryReader ios)
    {

    }

    /// <summary>
    /// 取消搜索
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnPvpCancelSearchDelegate(GameObject btn)
    {
        CancelSearch(btn);
        
        // Also lowers the blocker, in case the enter request had already gone out.
        GUIBridge.Instance.SetMsgColliderState(false, 2);
    }

 
    #endregion

    #region 好友pvp

    /// <summary>
    /// 打开好友pvp界面
    /// </summary>
    /// <param name="btn">按钮</param>
    private void _OnOpenFriendPVP(GameObject btn)
    {
        // Copies the first four slots of each of the five presets into a grid for the friend tab;
        // each preset must have at least four entries.
        int[ , ] pvpPresetQueue = new int[5, 4];
        for (int index = 0; index < 5; index++)
        {
            for (int j = 0; j < 4; j++)
            {
                pvpPresetQueue[index, j] = PlayerPrefsBridge.Instance.PVPPresetQueue(index)[j];
            }
        }

        string cipherStr = string.Empty;
        if (SceneBridge.LastFriendPvpCipher != 0)
        {
            cipherStr = string.Empty + SceneBridge.LastFriendPvpCipher;
        }
        // Opens the friend tab with its history, cipher, team-change and battle callbacks.
        mPVPView.OpenFriendPVP(pvpPresetQueue, this._OnCheckFrienPVPBattleRecord, this._OnCreateCipherDelegate, this._OnPvpShowChooseHeroDelegate, this._OnEnterFriendBattle);
    }

    /// <summary>
    /// 点击生成秘钥回调
    /// </summary>
    private void _OnCreateCipherDelegate(GameObject btn)
    {
        GUIBridge.Instance.SetMsgColliderState(true, 2);
        
    }

    /// <summary>
    /// 服务器返回生成好友pvp
    /// </summary>
    /// <param name="ios">二进制数据流</param>
    private void S2C_CreateFriendsPVP(BinaryReader ios)
    {

    }

    /// <summary>
    /// 取消好友PVP回调
    /// </summary>
    private void _OnCancelFriendPVPDelegate(GameObject btn)
    {
        int chipher = mPVPView.FriendPVPLogic.CipherValue;
        GUIBridge.Instance.SetMsgColliderState(   true,2);
    }

    /// <summary>
    /// 服务器返回
    /// </summary>
    /// <param name="ios">二进制数据流</param>
    private void S2C_CancelFriendsPVP(BinaryReader ios)
    {

    }

    /// <summary>
    /// 确认 好友PVP回调
    /// </summary>
    private void _OnConfirmFriendsPVPDelegate(GameObject btn)
    {
        int chipher = mPVPView.FriendPVPLogic.CipherValue;
        GUIBridge.Instance.SetMsgColliderState(true, 2);
        mPVPView.FriendPVPLogic.CloseFriendPvpTips();
        mPVPView.FriendPVPLogic.ShowFriendPvpTips(LTLocalization.Get(928010093), LTLocalization.Get(928010093), LTLocalization.Get(928020063), this._OnCancelFriendPVPDelegate);
        // The continue and give-up handlers act only while this stored cipher is non-zero, and
        // they set it back to 0.
        SceneBridge.LastFriendPvpCipher = mPVPView.FriendPVPLogic.CipherValue;
    }

    /// <summary>
    /// 服务器返回
    /// </summary>
    /// <param name="ios">二进制数据流</param>
    private void S2C_ConfirmFriendsPVP(BinaryReader ios)
    {

    }

    /// <summary>
    /// 进入 好友 战斗回调
    /// </summary>
    private void _OnEnterFriendBattle(GameObject btn)
    {
        int chipher = mPVPView.FriendPVPLogic.CipherValue;
        int teamIdx = mPVPView.FriendPVPLogic.CurrentPreViewTeam;
        int[] team = PlayerPrefsBridge.Instance.PVPPresetQueue(teamIdx);
        for (int index = 0; index < team.Length; index++)
        {
            // Same empty-slot check as the normal search: an id of zero or below stops the action
            // with a tip.
            if (team[index] <= 0)
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010090), null, false);
                return;
            }
        }

        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    /// <summary>
    /// 服务器返回
    /// </summary>
    private void S2C_EnterFriendsPVP(BinaryReader ios)
    {

    }
    #endregion

    #region 战斗

    /// <summary>
    /// 服务器返回进入pvp战斗结果
    /// </summary>
    private void S2C_EnterPvp(BinaryReader ios)
    {
        // Lowers the blocker raised by C2S_EnterPvp and hands the parsed reply to ShowPVPReady.
        var result      = ProtocolBridge.Instance.EnterPvp(ios);
        GUIBridge.Instance.SetMsgColliderState(   false,2);
        StartCoroutine(ShowPVPReady(result));

        mPVPView.NormalPVPLogic.StopSearch();
    }

    /// <summary>
    /// Paces the switch into battle. It waits 3 s, and if the search panel is still shown, 1 + 1 +
    /// 3 more seconds for its closing steps, so 3 s or 8 s pass before ReadyToStartPVP.
    /// </summary>
    private IEnumerator ShowPVPReady(EnterPvp msg)
    {
        yield return new WaitForSeconds(3);

        if (mPVPView != null && mPVPView.NormalPVPLogic != null)
        {
            //关闭搜索界面
            if (mPVPView.NormalPVPLogic.GetSearChActiveState())
            {
                yield return new WaitForSeconds(1);
                mPVPView.NormalPVPLogic._StopSreachingDelegate();
                yield return new WaitForSeconds(1);
                mPVPView.NormalPVPLogic.StopSreached();
                yield return new WaitForSeconds(3);
            }

            mPVPView.NormalPVPLogic.ReadyToStartPVP();
        }

        //停止背景音乐
        LocalAppSetting.Instance.StopBGM();

        // The scene load starts with the reply before the ready screen is opened on top.
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Pvp, LevelType.PVPApp, msg);

        var go  = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PVPReady, GUIBridge.UI_Root);
        if (go != null)
        {
            mPVPReadyView = go.AddComponent<UI_PVPReady_Logic>();
            bool         isRankPVP      = false;
            long         effectDelayTime = 0;

            // Each queue row holds a hero id in column 0 and a level in column 1; a hero that
            // cannot be found stays null and gets no level.
            Hero[] attackerQueue    = new Hero[msg.S_AttackerQueue.GetLength(0)];
            Hero[] defenderQueue    = new Hero[msg.S_DefenderQueue.GetLength(0)];
            for(int index = 0; index < attackerQueue.Length; index++)
            {
                attackerQueue[index] = Hero.HeroFetcher.GetHeroCopy(msg.S_AttackerQueue[index, 0]);
                if (attackerQueue[index] != null)
                {
                    attackerQueue[index].Level = msg.S_AttackerQueue[index, 1];
                }
            }

            for(int i = 0; i < defenderQueue.Length; i++)
            {
                defenderQueue[i] = Hero.HeroFetcher.GetHeroCopy(msg.S_DefenderQueue[i, 0]);
                if (defenderQueue[i] != null)
                {
                    defenderQueue[i].Level = msg.S_DefenderQueue[i, 1];
                }
            }
            mPVPReadyView.OpenUI(true, isRankPVP, effectDelayTime, msg.S_DefenderDispTitle,msg.S_DefenderPvpIdx, defenderQueue,msg.S_AttackerDispTitle,msg.S_AttackerPvpIdx,attackerQueue);
        }
    }

    /// <summary>
    /// 显示好友pvp结果
    /// </summary>
    /// <param name="list">战斗数据</param>
    private void ShowFriendPVPResult(List<PVPBattleResult> list)
    {
        int enterCost    = 20;
        mPVPView.FriendPVPLogic.ShowAfterBattlePage(enterCost, list, this._OnSelectContinueDelegate, this._OnSelectGiveUpDelegate);
    }

    /// <summary>
    /// 继续按钮回调
    /// </summary>
    private void _OnSelectContinueDelegate(GameObject btn)
    {
        // Without a stored cipher there is no friend match to act on, so the tap is ignored.
        if (SceneBridge.LastFriendPvpCipher == 0)
        {
            return;
        }

        if (mPVPView != null)
        {
            mPVPView.FriendPVPLogic.ActiveBattleRecordQuitBtn();
        }
        GUIBridge.Instance.SetMsgColliderState(true, 2);

        SceneBridge.LastFriendPvpCipher = 0;
    }

    /// <summary>
    /// 点击放弃按钮回调
    /// </summary>
    private void _OnSelectGiveUpDelegate(GameObject btn)
    {
        if (SceneBridge.LastFriendPvpCipher == 0)
        {
            return;
        }

        if (mPVPView != null)
        {
            mPVPView.FriendPVPLogic.ActiveBattleRecordQuitBtn();
        }
        GUIBridge.Instance.SetMsgColliderState(true, 2);

        SceneBridge.LastFriendPvpCipher = 0;
    }

    /// <summary>
    /// 服务器返回放弃或组队
    /// </summary>
    private void S2C_ChooseResultFriendPVP(BinaryReader ios)
    {
    }

    /// <summary>
    /// 退出好友pvp服务器返回
    /// </summary>
    private void S2C_LogoutFriendPVP(BinaryReader ios)
    {
    }

    /// <summary>
    /// 普通PVP的PVE挑战 退出PVE只有普通pvp可见
    /// </summary>
    private void S2C_LogoutPvp(BinaryReader ios)
    {
        // Lowers the blocker, then hides the search and restores the city music, but only when the
        // normal tab is visible.
        GUIBridge.Instance.SetMsgColliderState(   false,2);
        if (mPVPView.NormalPVPLogic.gameObject.activeInHierarchy)
        {
            mPVPView.NormalPVPLogic.HideSearch();
            LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_MainCity);
        }
    }

    #endregion

    /// <summary>
    /// 添加数据
    /// </summary>
    /// <param name="pvpdesc"></param>
    private void AddRankPlayer( PVPRankDesc pvpdesc)
    {
        // Icons of zero or below are replaced by the same default hero id that InitRankList gives
        // its placeholders.
        int              pvpDefaultHeroIdx  = 111056001;
        var rankinfo = new PVPRankInfo();
        rankinfo.PlayerIdx = pvpdesc.Idx;
        rankinfo.PlayerName = pvpdesc.Name;
        rankinfo.PlayerIcon =  pvpdesc.Icon <= 0 ? pvpDefaultHeroIdx : pvpdesc.Icon;
        rankinfo.GuildName = pvpdesc.GuildName;
        // The same shift by one as the player's own rank, so server rank 0 is stored as 1.
        rankinfo.Rank      = pvpdesc.Rank + 1;
        AddRankPlayer(rankinfo);
    }

    /// <summary>
    /// Merges a row into mRankList by scanning it in order. For a real player, the first row with
    /// the same PlayerIdx is replaced; failing that, the first row with the same Rank is replaced
    /// if it is a placeholder, or an error is logged and the new row dropped. A placeholder is
    /// dropped when any row already has its rank.
    /// </summary>
    private void AddRankPlayer(PVPRankInfo p)
    {
        //创建表
        if (   mRankList         == null)
        {
            mRankList         = new List<PVPRankInfo>();
        }

        if( mRankList.Count > 0)
        {
            for (int i = 0; i < mRankList.Count; i++)
            {
                //针对真实玩家数据
                if (p.PlayerIdx != -1)
                {
                    if (mRankList[i].PlayerIdx == p.PlayerIdx)
                    {
                        mRankList[i] = p;
                        return;
                    }
                    else if (p.Rank == mRankList[i].Rank)
                    {
                        if (mRankList[i].PlayerIdx == -1)
                        {//比赛还没定，不知道对手是谁Idx=-1
                            mRankList[i] = p;
                        }
                        else
                        {
                            LogListener.LogError("出错了玩家 PlayerIdx = " + p.PlayerIdx + "  和玩家  PlayerIdx = " + mRankList[i].PlayerIdx +"排名是相同的") ;
                        }
                        return;
                    }
                }
                // 针对 空位数据
                else if(p.PlayerIdx == -1 && mRankList[i].Rank == p.Rank)
                {
                    return;
                }
                
            }
        }
        // Reached only when no row matched, so rows keep the order in which they arrived.
        mRankList.Add(p);
    }
    /// <summary>
    /// 打开王者排名
    /// </summary>
    /// <param name="btn">游戏物体</param>
    private void _OnClickRank(GameObject btn)
    {
        // On a fresh open the counter is reset and page 0 is requested, and S2C_PVPRank opens the
        // list; otherwise the cached list opens at once.
        if( CurPage <  0)
        {
            AlreadyGetNum = 0;
            C2S_PVPRank(0);
        }
        else
        {
            mPVPView.NormalPVPLogic.OpenKingRankingList(mRankList, this._OnCheckTopRank, this._OnCheckPlayerRank, SwichPage);
        }
    }

    /// <summary>
    /// 请求pvp排名
    /// </summary>
    /// <param name="page">页数</param>
    private void C2S_PVPRank(int page)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPRank(page));
        // S2C_PVPRank lowers this blocker.
        GUIBridge.Instance.SetMsgColliderState(true,2);
    }

    /// <summary>
    /// 请求PVP排名有回调 将服务器的数据初始化到表当中
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_PVPRank( BinaryReader ios)
    {
        var result       = ProtocolBridge.Instance.PVPRank(ios);
        GUIBridge.Instance.SetMsgColliderState(   false, 2);

        // CurPage changes only when a reply arrives, so SwichPage can ask for the same page again
        // until that page comes back.
        CurPage     = result.S_Index;
        
        //第一页是空的
        if (result.S_Index == 0 && result.S_RankList.Count == 0)
        {
            // An empty first page leaves an empty list, without placeholders, so
            // _OnCheckPlayerRank builds nothing.
            if (mRankList == null)
            {
                mRankList = new List<PVPRankInfo>(); 
            }
            else
            {
                mRankList.Clear();
            }
        }
        else
        {
            //初始化 前n个空位
            if (result.S_Index == 0)
            {
                // A non-empty first page first seeds placeholder ranks 1 to MaxRankNum, which the
                // server rows then overwrite by rank.
                InitRankList();
            }
            //加进去插入表当中
            for (int i = 0; i < result.S_RankList.Count; i++)
            {
                AddRankPlayer(result.S_RankList[i]);
            }
        }

        //防止第二页数据还没请求回来又只用之前int值进行打开界面，导致排名打乱
        if (AlreadyGetNum <= 0)
        {
            // Only the first reply since _OnClickRank opens the list; later pages only grow
            // mRankList, which the open list reads through SwichPage.
            mPVPView.NormalPVPLogic.OpenKingRankingList(mRankList, this._OnCheckTopRank, this._OnCheckPlayerRank, SwichPage);
        }

        // After a first page of 10 rows the count is 10, which moves the next-page trigger in
        // SwichPage to row 5.
        AlreadyGetNum += result.S_RankList.Count;
    }
    /// <summary>
    /// 添加排名
    /// </summary>
    private void InitRankList()
    {
        // Skipped when the list already holds MaxRankNum rows. The placeholders go through
        // AddRankPlayer, so a rank that is already present is not added twice.
        if( mRankList == null || mRankList.Count < MaxRankNum)
        {
            for (int i = 0; i < MaxRankNum; i++)
            {
                var tempInt   = i + 1;
                var rankinfo = new PVPRankInfo();
                rankinfo.PlayerIdx = -1;
                rankinfo.PlayerName = "第" + tempInt + "个玩家";
                rankinfo.PlayerIcon = 111056001;
                rankinfo.GuildName = string.Empty;
                rankinfo.Rank = tempInt;
                AddRankPlayer(rankinfo);
            }
        }
    }

    /// <summary>
    /// 查看自己的排名按钮回调
    /// </summary>
    /// <param name="btn">游戏物体</param>
    private void _OnCheckPlayerRank( GameObject btn)
    {
        var list = new List<PVPRankInfo>();
        // The self-rank list is built only when the player has a positive rank and the ranking
        // holds its places (an empty first page leaves it empty). Otherwise an empty list is shown.
        if (mPlayerRank != null && mPlayerRank.Rank > 0 && mRankList.Count > 0)
        {
            // Fills MaxPerPage rows: rows 0 to 8 of mRankList, then row 9 if the player ranks
            // below 10, otherwise the player's own row. Rank 37 shows ranks 1 to 9 and then 37;
            // rank 10 also takes the player's row. mRankList needs at least MaxPerPage rows.
            for (int i = 0; i < MaxPerPage; i++)
            {
                if (i != MaxPerPage - 1)
                {
                    list.Add(mRankList[i]);
                }
                else
                {
                        if( mPlayerRank.Rank < MaxPerPage)
                        {
                            list.Add(mRankList[i]);
                        }
                        else
                        {
                            list.Add(mPlayerRank);
                        }
                }
            }
        }
        mPVPView.NormalPVPLogic.CheckPlayerselfRankingInfo(list);
                
    }

    /// <summary>
    /// 查看前10
    /// </summary>
    /// <param name="btn">游戏物体</param>
    private void _OnCheckTopRank( GameObject btn)
    {
        // SwichPage is handed over as the row filler, so this list pages in the same way as the
        // one opened by _OnClickRank.
        mPVPView.NormalPVPLogic.CheckTopPlayerRankingInfo(mRankList, SwichPage);
    }

    /// <summary>
    /// 界面更新
    /// </summary>
    /// <param name="go">going</param>
    /// <param name="wrapIndex">位置</param>
    /// <param name="realIndex">相对位置</param>
    private void SwichPage(GameObject go, int wrapIndex, int realIndex)
    {
        // The sign of realIndex is dropped, so only its magnitude is used as the list position.
        var realIdx  = Mathf.Abs(realIndex);
        if ( realIdx < MaxRankNum)
        {
            // The next page is fetched when the row being shown is half a page short of the rows
            // loaded. With 10 rows loaded the trigger is row 5, and (5 + 5) / 10 = 1 in integer
            // division, so page 1 is requested when CurPage is 0.
            if ( realIdx + MaxPerPage/2 == AlreadyGetNum)
            {
                //发送翻页请求
                int page = Mathf.RoundToInt((realIdx + MaxPerPage/2)/MaxPerPage);
                if (page > CurPage)
                {
                    C2S_PVPRank(page);
                    LogListener.Log("翻页 page = " + page);
                }
            }
        
            //表里读取数据 给 ugui赋值
            PVPRankInfo p;
            // A row past the loaded data is logged and left unfilled.
            if( realIdx < mRankList.Count)
            {
                p   = mRankList[realIdx];
            }
            else
            {
                LogListener.LogWarning("出错 mRankList.Count = " + mRankList.Count + " realIndex = " + realIdx);
                return;
            }

            Hero hero;
            var oneItem   = go.GetComponent<UI_PVPRankingItem>();
            // PlayerIcon is a hero id; the row shows that hero's icon, or an empty string when the
            // hero is not found.
            hero = Hero.HeroFetcher.GetHeroCopy(p.PlayerIcon);
            var icon = hero == null ? string.Empty : hero.Icon;

            if( oneItem != null)
            {
                oneItem.Init(p.Rank, icon, p.PlayerName, p.GuildName, p.PlayerIdx);
            }
		
            
            
        }
    }
    
    /// <summary>
    /// 赛季结算
    /// </summary>
    private void C2S_SeasonSettlted()
    {
        // Called from S2C_PVPInfo when the stored season stage changes; S2C_PVPSeasonReward
        // handles the answer.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPSeasonReward());
    }

    /// <summary>
    /// 赛季结算回调 服务器告诉客户端本赛季结算
    /// </summary>
    private void S2C_PVPSeasonReward(BinaryReader ios)
    {
        var result   = ProtocolBridge.Instance.PVPSeasonReward(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2);
        // The popup opens only when the reply carries at least one reward row.
        if(result.S_Rewards != null  && result.S_Rewards.GetLength(0) > 0)
        {
            var pro = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PVPPopup, GUIBridge.UI_Root);
            mPopView = pro.AddComponent<UI_PVP_Popup_Logic>();
            mPopView.OpenUI();

            List<Goods> list =  GetRewardsGoods(result.S_Rewards);
            // Refreshes the top bar so it shows the balances after the rewards.
            GUIBridge.Instance.TopController.UpdatePlayerInfo( );
            // ClosePopUI is the close callback, so closing the popup goes on to the tier rewards
            // page.
            mPopView.ShowSeasonRewardsPopup(result.S_LastPVPIdx, list, ClosePopUI);
            list.Clear();
            list = null;
        }
    }

    /// <summary>
    /// Turns rows of a goods id in column 0 and an amount in column 1 into goods copies. Ids of
    /// zero or below are skipped, and only Item-type goods are returned.
    /// </summary>
    public List<Goods> GetRewardsGoods(int[,] rewardsData)
    {
        List<Goods> list = new List<Goods>();

        Goods goods = null;
        Goods goodBag = null;

        for (int i = 0; i < rewardsData.GetLength(0); i++)
        {
            if (rewardsData[i, 0] <= 0)
            {
                continue;
            }

            goods = Goods.GoodsFetcher.GetGoodsCopy(rewardsData[i, 0]);
            goodBag = PlayerPrefsBridge.Instance.GetGoodsById(rewardsData[i, 0]);
            if (goods != null)
            {
                if (goods.GType == Goods.GoodsType.Item)
                {
                    // When the bag already holds the item, the amount is reduced by the bag count:
                    // a reward value of 50 with 30 in the bag gives a count of 20.
                    goods.Count = (goodBag == null) ? rewardsData[i, 1] : (rewardsData[i, 1] - goodBag.Count);
                    list.Add(goods);
                }
                else if (goods.GType == Goods.GoodsType.Hero)
                {
                }
            }
        }

        return list;
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    /// <param name="btn">按钮</param>
    private void ClosePopUI(GameObject btn)
    {
        // Also called from ClosedPVP with a null button.
        if(   mPopView != null)
        {
            mPopView.ClosedUI(0);
            mPopView = null;
        }
        // ClosedPVP nulls mPVPView before calling this method, so on close this step only sends
        // the page-open log record.
        _OnOpenDanGradingRewardsPageDelegate(null);
    }

    /// <summary>
    /// 返回当前赛季
    /// </summary>
    /// <returns>当前赛季idx</returns>
    /// <param name="endNum">赛季结束那天</param>
    private int GetSeasonRewardIdx(int endNum)
    {
        // Builds the index as the base plus Year * 10000 plus Month * 100 plus endNum. The month
        // and endNum share the low four digits, so endNum 105 in month 3 gives the same value as
        // endNum 5 in month 4 (300 + 105 = 400 + 5).
        int   seasonHead = 300000000;
        var timeData  = TUtils.FormatTimeToDataTime(GameClient.ServerTime);

        seasonHead = seasonHead + timeData.Year * 10000 + timeData.Month * 100 + endNum;
        

        return seasonHead;
    }

    /// <summary>
    /// pvp关闭销毁
    /// </summary>
    public void ClosedPVP()
    {
        if( mPVPView != null)
        {
            // Stops an enter request still waiting on Invoke, so none goes out after the view is
            // gone.
            CancelInvoke("C2S_EnterPvp");
            mPVPView.ClosedUI();
            mPVPView = null;
        }

        //赛季通知
        ClosePopUI(null);

        this.OnClosedDelegate = null;
        // Dropping the cached ranking means the next open fetches it from page 0 again.
        if( mRankList != null)
        {
            mRankList.Clear();
            mRankList = null;
        }

        mHeroExp              = null;
        mTicketRecoveTime     = 0;
        // Resetting the cipher turns off the continue and give-up handlers until a new friend
        // match is confirmed.
        SceneBridge.LastFriendPvpCipher = 0;
    }


    /// <summary>
    /// True while the main view exists; Update uses it to decide whether to poll the ticket timer.
    /// </summary>
    public bool IsUIActive
    {
        get
        {
            return mPVPView != null;
        }
    }



    void OnDestroy()
    {
        // ClosedPVP also runs here, so destroying the object tears down the UI and stops a pending
        // enter request; CancelInvoke stops any other.
        ClosedPVP();
        CancelInvoke();
        mGameApp = null;
    }
}
