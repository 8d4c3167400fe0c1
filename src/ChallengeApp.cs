/*
 * Runs a challenge-chapter battle: OnLevelLoaded builds the defending team from the chapter table
 * and the attacking team from the player's own heroes, then starts the fight. When the battle
 * ends, the result goes to the server. While a reply is pending, Update counts down a wait with an
 * animated tip, and WaiteState tracks which reply that is. The passed-level reply shows any chest
 * and end dialogue and then requests chapter info, whose reply loads the world map. If either wait
 * runs out, the flow moves on without the reply and ends in the lobby.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using ElvaZoEngine.Net;
using UnityEngine;
using System.IO;

public class ChallengeApp : PVEApp 
{
    /// <summary>
    /// Starts at None (0). Update only reacts while it is WaitingReward, WaitingChapter or Over,
    /// and each network handler moves it along.
    /// </summary>
    private ServState WaiteState = 0;
    /// <summary>
    /// mTimer counts up for the dot animation and is only ever increased. mStateTime counts down
    /// the current wait from mWaitTime seconds.
    /// </summary>
    private float mTimer;
    private float mStateTime;

    private Chapters mCurChapter;
    private int mWaitTime = 20;

    private enum ServState
    {
        None = 0,
        WaitingReward = 1,
        WaitingChapter = 2,
        Over = 3,
    }

    /// <summary>
    /// 进入App 的时候执行。
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Message 46 is parsed as chapter info and 77 as the passed-level reply; both handlers set
        // WaiteState to Over.
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 46, (ServPacketHander)S2C_ChapterInfo);
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 77, (ServPacketHander)S2C_ChallengeLevelsPassed);
    }

    public override void OnLevelLoaded(GameObject root, IPacket iPacket)
    {
        base.OnLevelLoaded(root, iPacket);
        ChallengeLevels packet = (ChallengeLevels)iPacket;

        mCurChapter = Chapters.ChaptersFetcher.GetChaptersCopy(packet.ChapterIdx);
        if (mCurChapter == null)
        {
            LogListener.LogError("错误的挑战关卡ID：packet.ChapterIdx = " + packet.ChapterIdx);
        }
        // BattleHero is a table whose rows hold a hero id and a level. Each defender is a hero
        // copy set to that level before its properties are calculated.
        Hero[] defender = new Hero[mCurChapter.BattleHero.GetLength(0)];
        for (int i = 0; i < defender.Length; i++)
        {
            defender[i] = Hero.HeroFetcher.GetHeroCopy(mCurChapter.BattleHero[i, 0]);
            defender[i].Level = mCurChapter.BattleHero[i, 1];
            defender[i].CalculatedProperties(null);
        }

        Hero[] attacker = new Hero[packet.HerosQueue.Length];
        for (int i = 0; i < attacker.Length; i++)
        {
            // Attackers are looked up among the player's own heroes by the ids the packet lists,
            // so this team comes from the message rather than from the chapter.
            attacker[i] = PlayerPrefsBridge.Instance.GetHeroById(packet.HerosQueue[i]);
        }
        InitApp(attacker, defender, GameSetting.Instance.SuppressionFix, false, gameObject, mCurChapter.SpecialHaloList, -1);
        LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.EndlessBattleBg);
        StartBattleProcess(null);
        // OnEndlessResult becomes the base class's exit handler; it starts the reward wait with
        // the win flag it receives.
        mExitBattleApp = OnEndlessResult;
        mAppLoaded = true;

        // The entry dialogue only plays for quality-0 chapters that name a dialogue index above 0.
        // _CheckEndDialog applies the same rule to the finish dialogue.
        if ((mCurChapter.ChapterQuality == 0) && (mCurChapter.OnEnterDialogIdx > 0))
        {
            GUIBridge.Instance.OpenDialogueUI(mCurChapter.OnEnterDialogIdx, null, false, true);
        }
    }

    /// <summary>
    /// 每帧执行开始处，必须maintain
    /// </summary>
    protected override void Update()
    {
        // Nothing happens here without the after-fight view, because the wait tips are drawn on
        // it.
        if (WaiteState != ServState.None && mAfterFightView != null)
        {
            if (WaiteState == ServState.WaitingReward || WaiteState == ServState.WaitingChapter)
            {
                // On timeout without a passed-level reply, the flow still asks for chapter info
                // through Back2WorldMap, which restarts a 20-second wait. On timeout without a
                // chapter reply, LastScene is cleared and the lobby is loaded.
                if (mStateTime < 0f)
                {
                    if (WaiteState == ServState.WaitingReward)
                    {
                        Back2WorldMap(null);
                    }
                    else
                    {
                        SceneBridge.LastScene = null;
                        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp, null);
                        WaiteState = ServState.Over;
                    }
                    return;
                }
                else
                {
                    // The tip starts once mTimer passes 1 s and cycles every 3 s. For example,
                    // mTimer 4.5 gives 4.5 % 3 = 1.5, so two dots, and mStateTime 17.8 shows as
                    // (17s) because the int cast truncates.
                    if (mTimer > 1f)
                    {
                        string dots = "(" + (int)mStateTime + "s)";
                        if (mTimer % 3 > 2)
                        {
                            mAfterFightView.ShowWaitTips(LTLocalization.Get(920260005, new object[] { "..." + dots }));
                        }
                        else if (mTimer % 3 > 1)
                        {
                            mAfterFightView.ShowWaitTips(LTLocalization.Get(920260005, new object[] { ".." + dots }));
                        }
                        else
                        {
                            mAfterFightView.ShowWaitTips(LTLocalization.Get(920260005, new object[] { "." + dots }));
                        }
                    }
                    mTimer += Time.deltaTime;
                    mStateTime -= Time.deltaTime;
                }
            }
            else if (WaiteState == ServState.Over)
            {
                // Over lasts one frame: it hides the tip and returns to None.
                WaiteState = ServState.None;
                mAfterFightView.HideWaitTips();
            }
        }
        base.Update();
    }

    protected override void OnServLoaded(BinaryReader ios)
    {

    }

    /// <summary>
    /// The 20-second countdown is set before the result is sent, so it is already running if no
    /// reply comes.
    /// </summary>
    private void OnEndlessResult(bool isWin)
    {
        WaiteState = ServState.WaitingReward;
        mStateTime = mWaitTime;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChallengeLevelsPassed(isWin, mCurChapter.ChallengePid, mCurChapter.Idx));
    }

    private void S2C_ChallengeLevelsPassed(BinaryReader ios)
    {
        // Setting Over stops the countdown. If the reply holds a chest, _CheckEndDialog is passed
        // to the chest UI as its callback; otherwise it runs at once.
        WaiteState = ServState.Over;
        ChallengeLevelsPassed packet = ProtocolBridge.Instance.ChallengeLevelsPassed(ios);
        if (packet.S_Chest != null)
        {
            GUIBridge.Instance.OpenChestUI(packet.S_Chest, _CheckEndDialog, true, false, null);
        }
        else
        {
            _CheckEndDialog(null);
        }
    }

    private void _CheckEndDialog(GameObject btn)
    {
        if (mCurChapter.ChapterQuality == 0 && mCurChapter.OnFinishDialogIdx > 0)
        {
            GUIBridge.Instance.OpenDialogueUI(mCurChapter.OnFinishDialogIdx, Back2WorldMap, false, true);
        }
        else
        {
            Back2WorldMap(null);
        }
    }

    private void Back2WorldMap(GameObject btn)
    {
        // Reached from the finish dialogue, directly from _CheckEndDialog, or from the reward
        // timeout; each call restarts the wait at mWaitTime.
        WaiteState = ServState.WaitingChapter;
        mStateTime = mWaitTime;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChapterInfo());
    }

    private void S2C_ChapterInfo(BinaryReader ios)
    {
        WaiteState = ServState.Over;
        ChapterInfo packet = ProtocolBridge.Instance.ChapterInfo(ios);
        // LastScene and Paramater record this app and the chapter's ChallengePid next to the
        // world-map load.
        SceneBridge.Instance.OnLoadLevel(SceneBridge.WorldMap, LevelType.WorldApp, packet);
        SceneBridge.LastScene = "ChallengeApp";
        SceneBridge.Paramater = mCurChapter.ChallengePid.ToString();
    }
}
