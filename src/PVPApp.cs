/*
 * Runs a ranked PVP battle and its result screens. OnLevelLoaded builds both hero queues from the
 * EnterPvp packet and hands them to the base loader with the player as team 0. When the fight
 * ends, _OnFightOver sends the result to the server. The server's SnapshotPVPResult reply fills
 * the result fields and opens the popup. Chest buttons then run in a fixed order: the win chest,
 * then the stage-up chest, then the return to the lobby.
 */
using System;
using UnityEngine;
using WelbeDex.Classes;
using WelbeDex.Utils;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Factory;
using WelbeDex.NetWork;
using ElvaZoEngine.Core;
using ElvaZoEngine.Net;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.DataDesc.Observers;
using System.IO;
using MovementEffects;

public class PVPApp : PVP2PVEApp
{
    bool mIsWin = false;
    private UI_PVP_Popup_Logic mPopView;
    private UI_ChestRewardNew_Logic mChestUI;
    /// <summary>
    /// These are indices of PVP activity records: the rank before the fight, the rank after it, and
    /// a maximum that decides whether a stage-up chest is built.
    /// </summary>
    int LastPVPIdx = 0;
    int CurPVPIdx = 0;
    int MaxPVPIdx = 0;
    PVPBattleResult.FightResult ResultType;
    Chest BattleWinReward = null;
    Chest mStageUpChest = null;

    bool mIsFriendFight = false;

    /// <summary>
    /// Taken from EnterPvp and sent back unchanged with the fight result.
    /// </summary>
    Int64 FightTime = 0;
    public PVPApp()
    {
    }
    protected override void Awake()
    {
        base.Awake();
        // Without this handler the server's result reply would never reach S2C_SnapshotPVPResult,
        // and no result popup would open.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Battle, (short)Battle.SnapshotPVPResult, S2C_SnapshotPVPResult);
    }
    public override void OnLevelLoaded(GameObject root, IPacket iPacket)
    {
        EnterPvp pvpBattle = (EnterPvp)iPacket;

        FightTime = pvpBattle.S_FightTime;
        // The player is always the attacker here, so the base loader does not rotate the battle
        // root and takes AttackerQueue as the player queue.
        mPlayerTeam = 0;
        mEnemyName = pvpBattle.S_DefenderDispTitle;
        // Each queue array has one row per slot, with the hero id in column 0 and the level in
        // column 1; GetLength(0) gives the number of slots.
        Hero[] AttackerQueue = new Hero[pvpBattle.S_AttackerQueue.GetLength(0)];
        Hero[] DefenderQueue = new Hero[pvpBattle.S_DefenderQueue.GetLength(0)];
        for (int i = 0; i < AttackerQueue.Length; i++)
        {
            AttackerQueue[i] = Hero.HeroFetcher.GetHeroCopy(pvpBattle.S_AttackerQueue[i,0]);
            if (AttackerQueue[i] != null)
            {
                // The level is set before CalculatedProperties so that the computed properties use
                // the packet's level.
                AttackerQueue[i].Level = pvpBattle.S_AttackerQueue[i, 1];
            }
            GameUtils.CalculatedProperties(AttackerQueue[i]);
        }
        for (int i = 0; i < DefenderQueue.Length; i++)
        {
            DefenderQueue[i] = Hero.HeroFetcher.GetHeroCopy(pvpBattle.S_DefenderQueue[i, 0]);
            if (DefenderQueue[i] != null)
            {
                DefenderQueue[i].Level = pvpBattle.S_DefenderQueue[i, 1];
            }
            GameUtils.CalculatedProperties(DefenderQueue[i]);
        }

        // Passes an empty uuid, no special halo list and the default isboss of false.
        OnLevelLoaded(root, iPacket, string.Empty, null, AttackerQueue, DefenderQueue);
        // Set after loading, so the end of the fight calls _OnFightOver.
        mExitBattleApp = _OnFightOver;
        LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_PVP);
    }

    void _OnFightOver(bool iswin)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PVPResult(iswin, FightTime));
        GUIBridge.Instance.SetMsgColliderState(true, 2);
    }

    public void _OnReturenLobbyDelegate(GameObject obj)
    {
        ClearApp();
        if (mPopView != null)
        {
            mPopView.ClosedUI(0f);
            mPopView = null;
        }
        SceneBridge.LastScene = SceneBridge.Pvp;
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp);
    }

    //战斗结果
    public void S2C_SnapshotPVPResult(BinaryReader ios)
    {
        PVPResult iPacket = ProtocolBridge.Instance.PVPResult(ios);

        mIsWin = iPacket.IsWin;
        mStage = BattleStage.End;

        // A reply with no chests and no positive rank indices is treated as a friend fight, and
        // _OpenPVPPopUI then goes straight back to the lobby.
        if (iPacket.S_WinChestReward == null && iPacket.S_LevelChangeChest == null && iPacket.S_LastPvpIdx <= 0 && iPacket.S_PvpIdx <= 0)//是打好友赛
        {
            mIsFriendFight = true;
        }

        //战胜宝箱
        if (iPacket.S_WinChestReward != null && iPacket.S_WinChestReward.Loots != null)
        {
            // A chest is kept only if it has a Loots array; otherwise the field keeps its earlier
            // value.
            BattleWinReward = iPacket.S_WinChestReward;
        }

        //段位等变化的宝箱
        if (iPacket.S_LevelChangeChest != null && iPacket.S_LevelChangeChest.Loots != null)
        {
            mStageUpChest = iPacket.S_LevelChangeChest;
        }

        LastPVPIdx = iPacket.S_LastPvpIdx;
        CurPVPIdx = iPacket.S_PvpIdx;
        MaxPVPIdx = iPacket.S_MaxPvpIdx;

        // A loss stays Normal. A win becomes DoubleKill when S_IsDoubleWin is set and Multi when
        // it is not.
        ResultType = PVPBattleResult.FightResult.Normal;

        if (iPacket.IsWin)
        {
            ResultType = iPacket.S_IsDoubleWin ? PVPBattleResult.FightResult.DoubleKill : PVPBattleResult.FightResult.Multi;
        }

        _OpenPVPPopUI(null);

    }

    void _OpenPVPPopUI(GameObject btn)
    {
        // Closing the earlier popup and the after-fight view first means a repeated call does not
        // leave views stacked on top of each other.
        if (mPopView != null)
        {
            mPopView.ClosedUI(0f);
            mPopView = null;
        }

        if (mAfterFightView != null)
        {
            mAfterFightView.ClosedUI(1f);
            mAfterFightView = null;
        }

        if (mIsFriendFight)//是打好友赛
        {
            _OnReturenLobbyDelegate(btn);
            return;
        }

        GameObject root = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PVPPopup, GUIBridge.UI_Root);
        mPopView = root.AddComponent<UI_PVP_Popup_Logic>();
        mPopView.OpenUI();

        // The two records are compared by PVPLevel, the major stage, and Level, the sub-level
        // inside it.
        WelbeDex.Classes.DataDesc.Serialize.PVP lastPVPData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(LastPVPIdx);
        WelbeDex.Classes.DataDesc.Serialize.PVP curPVPData = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(CurPVPIdx);

        //胜利
        if (mIsWin)
        {
            //对战结果界面
            if (lastPVPData.PVPLevel == curPVPData.PVPLevel && lastPVPData.Level == curPVPData.Level)//段位一样，也并没有升降动画
            {
                // Both values unchanged gives the plain win popup. A change in Level alone gives
                // SmallStateUp, and a change in PVPLevel gives BigStateUp.
                mPopView.ShowBattleWinPopup(CurPVPIdx, ResultType, BattleWinReward, _OpenBattleChest, _OnReturenLobbyDelegate);
            }
            else//段位变化有动画
            {
                UI_PVP_StageUpPopup.StateUpType stateType;
                if (lastPVPData.PVPLevel == curPVPData.PVPLevel)
                {
                    stateType = UI_PVP_StageUpPopup.StateUpType.SmallStateUp;
                }
                else//大段位不一样
                {
                    stateType = UI_PVP_StageUpPopup.StateUpType.BigStateUp;
                }

                // For example, with no server chest, MaxPVPIdx 5 and CurPVPIdx 5, this is true and
                // a fallback chest is built. If the server sent a chest, this is false whatever
                // the indices are.
                bool isPreviewChest = mStageUpChest == null && MaxPVPIdx >= CurPVPIdx;
                if (mStageUpChest == null)//如果发放的特殊奖励为空
                {
                    // The fallback chest is only built when MaxPVPIdx is at least CurPVPIdx; the
                    // same test, taken above before the fallback, shows it as preview only, so it
                    // cannot be claimed.
                    bool hasStageUpReward = MaxPVPIdx >= CurPVPIdx;
                    if (hasStageUpReward)
                    {
                        //如果有升级，却发放的特殊奖励为空，就用当前赛季奖励模拟一个升阶的奖励宝箱,显示全部，并且不能领取
                        int ipvpSeasonId = GetSeasonRewardIdx(curPVPData.SeasonStageId);
                        PVPSeason pvpData = WelbeDex.Classes.DataDesc.Serialize.PVPSeason.PVPSeasonFetcher.GetPVPSeasonByIdx(ipvpSeasonId);
                        mStageUpChest = new Chest();
                        mStageUpChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(pvpData.LevelRewardIdx);
                    }
                }

                // Same condition as hasStageUpReward, tested before the fallback may have
                // filled mStageUpChest.
                mPopView.ShowStageUpPopup(CurPVPIdx, LastPVPIdx, ResultType, BattleWinReward, mStageUpChest, stateType, isPreviewChest, _OpenBattleChest, _OnReturenLobbyDelegate);
                if (isPreviewChest)
                {
                    // The preview chest is only shown; _OpenStateChest does not open it.
                    mStageUpChest = null;
                }

            }
        }
        else//失败
        {
            //对战结果界面
            if (lastPVPData.PVPLevel == curPVPData.PVPLevel && lastPVPData.Level == curPVPData.Level)//段位一样，也并没有升降动画
            {
                // A loss follows the same stage comparison but offers no chests, only the return
                // to the lobby.
                mPopView.ShowBattleFailPopup(CurPVPIdx, _OnReturenLobbyDelegate);
            }
            else
            {
                UI_PVP_StageDownPopup.StateDownType stateType;
                if (lastPVPData.PVPLevel == curPVPData.PVPLevel)
                {
                    stateType = UI_PVP_StageDownPopup.StateDownType.SmallStateDown;
                }
                else//大段位不一样
                {
                    stateType = UI_PVP_StageDownPopup.StateDownType.BigStateDown;
                }

                mPopView.ShowStageDownPopup(CurPVPIdx, LastPVPIdx, stateType, _OnReturenLobbyDelegate);

            }

        }

     
        
    }

    void _OpenBattleChest(GameObject btn)
    {
        // The win chest opens first with _OpenStateChest as its close callback. It is then
        // cleared, so a second press goes straight to the stage-up chest.
        if (BattleWinReward != null)
        {
            if (mPopView != null)
            {
                mPopView.BattleWinPopup.CompleteRewardReceive();
                mPopView.StageUpPopup.CompleteRewardReceive();
            }
            GUIBridge.Instance.OpenChestUI(BattleWinReward, _OpenStateChest, true);
            BattleWinReward = null;
        }
        else
        {
            _OpenStateChest(null);
        }
    }

    void _OpenStateChest(GameObject btn)
    {
        // CloseChest ignores its argument and only closes mChestUI.
        CloseChest(gameObject);
        // The stage-up chest opens only if it has loot. It is then cleared, so the next call
        // returns to the lobby.
        if (mStageUpChest != null && mStageUpChest.Loots != null && mStageUpChest.Loots.Length > 0)
        {
            GUIBridge.Instance.OpenChestUI(mStageUpChest, CloseChest, true);
            if (mPopView != null)
            {
                mPopView.ShowStageUpReceivedTips();
            }
            mStageUpChest = null;
        }
        else
            _OnReturenLobbyDelegate(null);
    }

    void CloseChest(GameObject obj)
    {
        if (mChestUI != null)
        {
            mChestUI.ClosedUI(0f);
            mChestUI = null;
        }
    }

    /// <summary>
    /// /计算特殊奖励的索引
    /// </summary>
    /// <param name="endNum">赛季指定的段位</param>
    /// <returns></returns>
    int GetSeasonRewardIdx(int endNum)
    {
        int season = 300000000;
        DateTime time = TUtils.FormatTimeToDataTime(GameClient.ServerTime);
        // With month M and endNum 5, this gives 300000000 + year × 10000 + M × 100 + 5. An endNum
        // of 100 or more would carry into the month digits.
        season += time.Year * 10000 + time.Month * 100 + endNum;
        return season;
    }

}
