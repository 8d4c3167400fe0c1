/*
 * Drives the endless-tower screen. Awake registers handlers for four server replies.
 * OpenEndlessTowerUI opens the view and requests member info, and the replies then fill the view
 * and store monster, halo, queue and level data in PlayerPrefsBridge. Each outgoing request turns
 * the message collider on, and each reply handler turns it off. mEndlessTowerView,
 * mChangeTeamLogic and mRecoverHero are shared across these callbacks, and InIt must run before
 * OpenEndlessTowerUI because opening uses mGameApp.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using WelbeDex.Protocol;
using WelbeDex.Sound;
using WelbeDex.Classes.Net.Protocol;
using System.IO;
using System.Linq;

public class EndlessTowerUIController : MonoBehaviour
{
    private GameApp mGameApp;
    private UIEventListener.VoidDelegate OnClosedDelegate;
    private UI_EndlessTower_Logic mEndlessTowerView;
    /// <summary>
    /// Hero element whose HP recovery is pending: set when the cost dialog opens, read when the
    /// request is sent and when the reply arrives, then cleared by the reply handler.
    /// </summary>
    private UI_Hero_Element_Logic mRecoverHero;
    private UI_ChangeTeam_Logic mChangeTeamLogic;
    private UI_HeirloomTips_Logic mHeirloomTips;

    /// <summary>
    /// Long-press state for heirloom tips: onPress and mPressHeirloom are set by ShowHeirloomTips,
    /// and pressTime is advanced in Update.
    /// </summary>
    private bool onPress;
    private float pressTime = 0;
    private UI_heirloomFightElement_Logic mPressHeirloom;

    /// <summary>
    /// Heirloom spell list from the member-info reply; only its length is passed to the view.
    /// </summary>
    private int[] SpellBuff;
    /// <summary>
    /// Default of 100, replaced in Awake by the activity count from MultiActivityFetcher.
    /// </summary>
    private int Maxlevel = 100;

    void Awake()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, (Int16)SystemOpcode.RecoverEndlessTowerHeroHp, S2C_RecoverEndlessTowerHeroHp);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, (Int16)SystemOpcode.EndlessTowerMemberInfo, S2C_EndlessTowerMemberInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, (Int16)SystemOpcode.EndlessTowerRankInfo, S2C_EndlessTowerRankInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, (Int16)SystemOpcode.EndlessTowerSignUp, S2C_EndlessTowerSignUp);

        //部分配置信息
        Maxlevel = MultiActivityFetcher.EndlessTowerActivityCount;
    }

    /// <summary>
    /// Once a press has lasted over 0.4 seconds, shows tips for the pressed heirloom. Clearing
    /// mPressHeirloom makes this happen once per press, even though pressTime keeps growing until
    /// release.
    /// </summary>
    void Update()
    {
        if (onPress)
        {
            pressTime += Time.deltaTime;
            if (pressTime > 0.4f)
            {
                if (mPressHeirloom != null)
                {
                    // The tips UI is created on first use and reused until CloseHeirloomTipsUI
                    // drops it.
                    if (mHeirloomTips == null)
                    {
                        var go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomTips, GUIBridge.UI_Root);
                        mHeirloomTips = go.AddComponent<UI_HeirloomTips_Logic>();
                    }
                    mHeirloomTips.OpenUI(mPressHeirloom.heirloom, mPressHeirloom.transform.position);
                    mPressHeirloom = null;
                }
            }
        }
    }

    /// <summary>
    /// Press handler: true starts timing on the pressed element. False resets the timer and closes
    /// any open tips, so the next press starts again from zero.
    /// </summary>
    public void ShowHeirloomTips(GameObject btn, bool State)
    {
        onPress = State;
        if (State)
        {
            mPressHeirloom = btn.GetComponent<UI_heirloomFightElement_Logic>();
        }
        else
        {
            pressTime = 0;
            CloseHeirloomTipsUI();
        }
    }

    public void CloseHeirloomTipsUI()
    {
        if (mHeirloomTips != null)
        {
            mHeirloomTips.CloseUI();
            mHeirloomTips = null;
        }
    }

    public void InIt(GameApp app, UIEventListener.VoidDelegate onClosedDelegate)
    {
        mGameApp = app;
        OnClosedDelegate = onClosedDelegate;
    }

    public void OpenEndlessTowerUI()
    {
        mGameApp.HideLobbyUI();
        UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EndlessTower, GUIBridge.UI_Root);
        if (go != null)
        {
            mEndlessTowerView = go.AddComponent<UI_EndlessTower_Logic>();
            // The view receives this controller's handlers for tab clicks, hero and heirloom
            // choice, and entering the tower.
            mEndlessTowerView.OpenUI(OnClosedDelegate, _OpenFight, _OpenRank, _OpenBuff, _OnChooseHero, _OnChooseHeirloom, C2S_EnterEndlessTower, mGameApp._FreeHeirloomPos);
        }
        // Member info is requested each time the screen opens; S2C_EndlessTowerMemberInfo finishes
        // the setup.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EndlessTowerMemberInfo());
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    private void S2C_EndlessTowerMemberInfo(BinaryReader ios)
    {
        NetPacket.EndlessTowerMemberInfo msg = ProtocolBridge.Instance.EndlessTowerMemberInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        // These values are stored before the view null check, so they are kept even if the view
        // has already closed.
        SpellBuff = msg.S_HeirloomSpellList;
        PlayerPrefsBridge.Instance.EndlessTowerMonster = msg.S_MonsterList;
        PlayerPrefsBridge.Instance.EndlessTowerSpecialHaloList = msg.S_SpecialHaloList;

        if (mEndlessTowerView == null) return;
        // Season is passed as a fixed 1.
        int season = 1;
        string time = GUIBridge.ConvertToTimeString(msg.S_EndTime, GameClient.ServerTime, true);
        int rank = msg.S_Rank;
        int chestIdx = GetRankChest(rank);
        mEndlessTowerView.Init(time, SpellBuff.Length, msg.S_Zone, season, rank, chestIdx);
        // Level index 0 means the player is not signed up, so the sign-up panel is shown.
        // Otherwise the challenge is built and the level index is stored for _OnChooseHero.
        if (msg.S_EndlessTowerIdx == 0)
        {
            bool enoughDiamond = false;
            mEndlessTowerView.SignUp(enoughDiamond, C2S_EndlessTowerSignUp);
        }
        else
        {
            mEndlessTowerView.InitChallenge(msg.S_EndlessTowerIdx, Maxlevel, msg.S_MonsterList, true);
            PlayerPrefsBridge.Instance.EndlessTowerActivityIdx = msg.S_EndlessTowerIdx;
        }
        mEndlessTowerView.StartSeasonClear(false);

        // Always ends on the Challenge tab.
        _OpenFight(null);
    }

    private void C2S_EndlessTowerSignUp(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EndlessTowerSignUp());
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    /// <summary>
    /// Sign-up reply: stores the new monster and halo lists, builds the challenge at the returned
    /// level and remembers that level. The loading view is shown after the chest dialog closes, or
    /// right away if there is no chest.
    /// </summary>
    private void S2C_EndlessTowerSignUp(BinaryReader ios)
    {
        NetPacket.EndlessTowerSignUp msg = ProtocolBridge.Instance.EndlessTowerSignUp(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        PlayerPrefsBridge.Instance.EndlessTowerMonster = msg.S_MonsterList;
        PlayerPrefsBridge.Instance.EndlessTowerSpecialHaloList = msg.S_SpecialHaloList;

        if (mEndlessTowerView == null) return;
        mEndlessTowerView.InitChallenge(msg.S_LevelIdx, Maxlevel, msg.S_MonsterList);
        PlayerPrefsBridge.Instance.EndlessTowerActivityIdx = msg.S_LevelIdx;

        // 奖励的展示
        if (msg.S_Chest != null)
        {
            GUIBridge.Instance.OpenChestUI(msg.S_Chest, _OnShowLoading, true);
        }
        else
        {
            _OnShowLoading(null);
        }
    }

    private void _OnShowLoading(GameObject btn)
    {
        mEndlessTowerView.ShowLoading(5);
    }

    private void _OpenFight(GameObject btn)
    {
        mEndlessTowerView.OnClickTag(UI_EndlessTower_Logic.TagType.Challenge);
    }

    private void _OpenRank(GameObject btn)
    {
        // Rank data is only requested while the Ranking tab has no data. The tab is switched at
        // once, and S2C_EndlessTowerRankInfo fills it later.
        if (!mEndlessTowerView.TagValued(UI_EndlessTower_Logic.TagType.Ranking))
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.EndlessTowerRankInfo());
            GUIBridge.Instance.SetMsgColliderState(true, 2f);
        }
        mEndlessTowerView.OnClickTag(UI_EndlessTower_Logic.TagType.Ranking);
    }

    /// <summary>
    /// Ranks are given as 1, 2, 3… in the order the dictionary enumerates, with the key as the name
    /// and the value as the floor. For example, the third entry becomes rank 3 with chest
    /// GetRankChest(3).
    /// </summary>
    private void S2C_EndlessTowerRankInfo(BinaryReader ios)
    {
        NetPacket.EndlessTowerRankInfo msg = ProtocolBridge.Instance.EndlessTowerRankInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        if (mEndlessTowerView == null) return;
        int chestIdx;
        Dictionary<string, int>.Enumerator it = msg.S_RankInfo.GetEnumerator();
        int rank = 0;
        List<RankPlayer> rankList = new List<RankPlayer>();
        while (it.MoveNext())
        {
            rank++;
            chestIdx = GetRankChest(rank);
            rankList.Add(new RankPlayer(it.Current.Key, rank, it.Current.Value, chestIdx));
        }
        it.Dispose();
        mEndlessTowerView.InitSeasonRanking(rankList);
    }

    private void _OpenBuff(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920980017));
    }

    /// <summary>
    /// Opens the team picker with the stored queue. The fight-point requirement comes from the
    /// activity at EndlessTowerActivityIdx, which is set by the member-info or sign-up reply. The
    /// tower view stays hidden until the picker closes.
    /// </summary>
    private void _OnChooseHero(GameObject btn)
    {
        int[] queue = PlayerPrefsBridge.Instance.EndlessTowerQueue;
        mChangeTeamLogic = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928010140), new UIEventListener.VoidDelegate(_OnChoiceTeamBackDelegate));
        mChangeTeamLogic.SetAddHeroHpDelegate(_OnRecoverHeroHp);
        int actId = PlayerPrefsBridge.Instance.EndlessTowerActivityIdx;
        EndlessTowerActivity act = (EndlessTowerActivity)MultiActivityFetcher.GetMultiActivityCopy(actId);
        int needFight = act.FightPoint;
        mChangeTeamLogic.InitFight(queue, null, new UIEventListener.VoidDelegate(_OnChooseHeroDelegate), UI_ChangeTeam_Logic.TeamType.Endless, needFight);
        mEndlessTowerView.HideUI(false);
    }

    private void _OnChoiceTeamBackDelegate(GameObject btn)
    {
        GUIBridge.Instance.CloseChangeTeamUI(btn);
        mChangeTeamLogic = null;
        mEndlessTowerView.ShowUI(false);
    }

    private void _OnChooseHeroDelegate(GameObject btn)
    {
        // Confirming is refused while the team picker reports its button state as false.
        if (mChangeTeamLogic != null && !mChangeTeamLogic.CheckEndlessBtnState())
        {
            LogListener.Log("队伍中有英雄血量过低，无法参加战斗！");
            return;
        }

        int[] newQueue = GUIBridge.Instance.GetTeam(true);
        int[] newIndexs = PlayerPrefsBridge.Instance.EndlessTowerQueue;
        // Copies the picked team into the stored queue, keeping the stored length. Slots past the
        // picked team are filled with slot 0, which has already been overwritten. For example,
        // stored length 3 and picked [7, 9] gives [7, 9, 7].
        for (int i = 0; i < newIndexs.Length; ++i)
        {
            if (i < newQueue.Length)
            {
                newIndexs[i] = newQueue[i];
            }
            else
            {
                newIndexs[i] = newIndexs[0];
            }
        }

        PlayerPrefsBridge.Instance.EndlessTowerQueue = newIndexs;

        _OnChoiceTeamBackDelegate(btn);
        mEndlessTowerView.InitPlayerHeros();
    }

    /// <summary>
    /// Finds the hero element from the clicked button or its parents, then shows the recovery cost
    /// dialog.
    /// </summary>
    private void _OnRecoverHeroHp(GameObject btn)
    {
        UI_Hero_Element_Logic heroElement = btn.GetComponent<UI_Hero_Element_Logic>();
        if (heroElement == null)
        {
            heroElement = NGUITools.FindInParents<UI_Hero_Element_Logic>(btn);
        }

        if (heroElement == null) return;

        mRecoverHero = heroElement;

        string title = LTLocalization.Get(920120031);
        string label1 = LTLocalization.Get(920120033, new object[] { (int)(5) });
        int recoverHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(mRecoverHero.hero.Idx);
        // Cost scales with missing HP. For example, with EndlessHPDiamond 100 and 300 of 1000 HP,
        // round(100 × 0.7) = 70. At full HP this gives 0, which the next line raises to the
        // minimum of 1.
        int wastedGold = Mathf.RoundToInt(GameSetting.Instance.EndlessHPDiamond * (1 - (float)recoverHp / mRecoverHero.hero.MaxHp));
        wastedGold = wastedGold > 0 ? wastedGold : 1;

        string Label1Right = LTLocalization.Get(920370107);
        string Label2 = LTLocalization.Get(920120032);

        GUIBridge.Instance.ShowCopyTips(heroElement.gameObject, title, label1, wastedGold, Label2, Label1Right, _OnEnsureRecover, _OnCancleRecover);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
    }

    private void _OnCancleRecover(GameObject btn)
    {
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
    }

    /// <summary>
    /// Closes the dialog first, then sends the request for the hero stored in mRecoverHero.
    /// </summary>
    private void _OnEnsureRecover(GameObject btn)
    {
        _OnCancleRecover(btn);

        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RecoverEndlessTowerHeroHp(mRecoverHero.hero.Idx));
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    private void S2C_RecoverEndlessTowerHeroHp(BinaryReader ios)
    {
        NetPacket.RecoverEndlessTowerHeroHp msg = ProtocolBridge.Instance.RecoverEndlessTowerHeroHp(ios);
        GUIBridge.Instance.SetMsgColliderState(false, 2f);

        if (mRecoverHero == null)
            return;

        // A mismatch is only logged; the rest of the handler uses the index from the reply.
        if (mRecoverHero.hero.Idx != msg.HeroIdx)
        {
            LogListener.LogError("服务器返回Idx跟客户端记录idx不一致，检查代码！msg.S_HeroIdx = " + msg.HeroIdx + "  mRecoverHero.hero.Idx = " + mRecoverHero.hero.Idx);
        }

        int heroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(msg.HeroIdx);

        UI_ChangeTeam_HeroHp_View hpView = mRecoverHero.GetComponentInChildren<UI_ChangeTeam_HeroHp_View>();
        if (hpView != null)
        {
            hpView.SetHeroHP(mRecoverHero.hero, heroHp);
            // The element is drawn darkened while the stored HP is zero or below.
            mRecoverHero.SetHeroBlackSprite(heroHp <= 0);
        }

        // 注意 HeroQueue未初始化前，mChangeTeamLogic不能为空
        if (mChangeTeamLogic != null)
        {
            // Also updates the same hero's entry in the team picker and rechecks whether the team
            // may fight.
            UI_Hero_Element_Logic heroElement = mChangeTeamLogic.HeroQueueUI.GetPoolHeroByIdx(msg.HeroIdx);
            if (heroElement != null)
            {
                heroElement.SetHeroHP(true, heroHp, 0, false);
            }
            mChangeTeamLogic.CheckEndlessBtnState();
        }

        mRecoverHero = null;
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    private void _OnChooseHeirloom(GameObject btn)
    {
        if (mEndlessTowerView != null)
        {
            mEndlessTowerView.HideUI(false);
        }
        GUIBridge.Instance.OpenChooseHeirloomUI(_OnEnsureHeirloom, _CloseChangeHeirloom);
    }

    private void _CloseChangeHeirloom(GameObject btn)
    {
        GUIBridge.Instance.CloseChangeHeirloomUI(btn);
        mEndlessTowerView.RefeshHeirloomPos();
        mEndlessTowerView.ShowUI(false);
    }

    /// <summary>
    /// Saves the chosen heirloom order before closing, so the view refreshes its heirloom positions
    /// from the saved queue.
    /// </summary>
    private void _OnEnsureHeirloom(GameObject btn)
    {
        int[] newIndexs = GUIBridge.Instance.GetHeirloomIdx();
        PlayerPrefsBridge.Instance.SaveHeirloomSkillQueue(newIndexs);
        _CloseChangeHeirloom(btn);
        mEndlessTowerView.RefeshHeirloomPos();
    }

    /// <summary>
    /// Counts the first three queue entries as alive only if the hero is found (IndexOfHero ≥ 0)
    /// and its stored HP is above 0. With fewer than three alive, the team picker opens instead of
    /// the level, which also assumes the queue holds at least three entries.
    /// </summary>
    private void C2S_EnterEndlessTower(GameObject btn)
    {
        int[] heroIndexs = new int[3];
        int aliveHeroCount = 0;
        for (int i = 0; i < heroIndexs.Length; ++i)
        {
            heroIndexs[i] = PlayerPrefsBridge.Instance.IndexOfHero(PlayerPrefsBridge.Instance.EndlessTowerQueue[i]);
            int herohp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(PlayerPrefsBridge.Instance.EndlessTowerQueue[i]);
            if (heroIndexs[i] >= 0 && herohp > 0)
            {
                aliveHeroCount += 1;
            }
        }

        if (aliveHeroCount < 3)
        {
            _OnChooseHero(btn);
        }
        else
        {
            LocalAppSetting.Instance.StopBGM();

            SceneBridge.Instance.OnLoadLevel(SceneBridge.EndLessTower1, LevelType.EndLessTower);
        }
    }

    public void ClosedEndlessTowerUI()
    {
        if (mEndlessTowerView != null)
        {
            mEndlessTowerView.CloseUI();
            mEndlessTowerView = null;
        }
    }

    public bool IsUIActive
    {
        // True only while a view exists and that view reports it can be closed.
        get { return (mEndlessTowerView != null) && mEndlessTowerView.CanCloseUI(); }
    }

    /// <summary>
    /// Closes the view and drops every held reference when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        ClosedEndlessTowerUI();
        OnClosedDelegate = null;
        mGameApp = null;
        mRecoverHero = null;
        mChangeTeamLogic = null;
    }

    /// <summary>
    /// Rank 0 returns 0 without reading the reward table. Otherwise the level is the number of
    /// thresholds the rank exceeds, clamped to the last reward index. For example, thresholds [3,
    /// 10, 50] and rank 12 give level 2, while rank 100 gives level 3, clamped down if there are
    /// only three rewards.
    /// </summary>
    private int GetRankChest(int rank)
    {
        if (rank == 0)
        {
            return 0;
        }
        int level = 0;
        for (int i = 0; i < GameSetting.Instance.EndlessTowerRank.Length; i++)
        {
            if (rank > GameSetting.Instance.EndlessTowerRank[i])
            {
                level++;
            }
        }
        level = Mathf.Min(level, GameSetting.Instance.EndlessTowerReward.Length - 1);
        return GameSetting.Instance.EndlessTowerReward[level];
    }

    /// <summary>
    /// One row of the season ranking, built from the rank-info reply.
    /// </summary>
    public class RankPlayer
    {
        public string Name;
        public int Rank;
        public int Floor;
        public int ChestIdx;

        public RankPlayer(string name, int rank, int floor, int chestIdx)
        {
            Name = name;
            Rank = rank;
            Floor = floor;
            ChestIdx = chestIdx;
        }
    }
}
