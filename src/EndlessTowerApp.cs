/*
 * Runs an endless-tower battle on top of PVP2PVEApp. On load it builds both teams, either from a
 * boss entry packet or from the locally stored tower queue, monster table and hero HP, and then
 * hands them to the base battle setup. When the fight ends, _OnFightOver packs hero and monster HP
 * and sends them with the tower index kept in mTowerIdx. The server's reply opens a chest, opens a
 * heirloom choice screen fed by mBuffIdx, or returns to the lobby. A chosen heirloom is sent back,
 * and its reply closes the screen and routes the exit to the lobby.
 */
using System.IO;
using System.Linq;
using ElvaZoEngine;
using WelbeDex;
using ElvaZoEngine.Net;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes;


using UnityEngine;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Data;
using WelbeDex.Classes.Net.RequestDataCache;

public class EndlessTowerApp : PVP2PVEApp {
    /// <summary>
    /// Options from the last result reply. The choice screen opens only when at least one entry is
    /// positive, and the list is cleared once a choice is confirmed.
    /// </summary>
    private int[] mBuffIdx;
    /// <summary>
    /// Logic component added to the choice screen. _ChooseOne reads the picked slot from it, and it
    /// is nulled after the screen closes.
    /// </summary>
    private UI_ChooseHeirloom_Logic mChooseheirloom;
    /// <summary>
    /// Set on both load paths and sent with the fight result.
    /// </summary>
    private int mTowerIdx;
    protected override void Awake()
    {
        base.Awake();
        // _86 answers the result sent by _OnFightOver; _85 answers the choice sent by _ChooseOne.
        NetworkApp.Instance.RegisterProtocolHandler(Protocol.ProtocolCategory._101,
            Protocol.PROTOCOL_ID._86, S2C_EndlessTowerActivityResult);
        NetworkApp.Instance.RegisterProtocolHandler(Protocol.ProtocolCategory._101,
            Protocol.PROTOCOL_ID._85, S2C_ChooseEndlessHeirloom);
    }

    public override void OnLevelLoaded(GameObject root, IPacket iPacket)
    {
        // The boss activity's fight (GameApp.S2C_EnterActivityDungeons) comes with its entry's
        // reply: the teams are the reply's, and the result is reported for its activity.
        EnterEndlessTower bossEntry = iPacket as EnterEndlessTower;
        if (bossEntry != null)
        {
            mTowerIdx = bossEntry.ActivityIdx;
            mExitBattleApp = _OnFightOver;
            mPlayerTeam = (int)PVPSection.mine;
            mEnemyName = bossEntry.S_DefenderQueue[0].Name;
            // Unlike the stored-queue path, this passes no special halo list and always marks the
            // fight as a boss fight.
            base.OnLevelLoaded(root, iPacket, string.Empty, null, bossEntry.S_AttackerQueue, bossEntry.S_DefenderQueue, true);
            LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_EndlessTower);
            return;
        }
        // Stored-queue path: each player slot is fetched by id and then given its stored tower HP
        // rather than a fresh value.
        Hero[] mCustomTeam = new Hero[BattleData.MAX_QUEUE_NUMBER];
        Hero[] enemyTeam = new Hero[BattleData.MAX_QUEUE_NUMBER];

        int[] queue = PlayerPrefsBridge.Instance.EndlessTowerQueue;

        for (int i = 0; i < mCustomTeam.Length; i++)
        {
            mCustomTeam[i] = PlayerPrefsBridge.Instance.GetHeroById(queue[i]);
            mCustomTeam[i].Hp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(queue[i]);
        }
        mTowerIdx = PlayerPrefsBridge.Instance.EndlessTowerActivityIdx;
        EndlessTowerActivity eta = (EndlessTowerActivity)(object)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(mTowerIdx);
        // Column 0 holds the monster id and column 1 its stored HP. A stored HP of 0 means full
        // health, so {id, 0} starts at MaxHp.
        int[,] eMonsters = PlayerPrefsBridge.Instance.EndlessTowerMonster;
        for (int i = 0; i < enemyTeam.Length; i++)
        {
            enemyTeam[i] = Hero.HeroFetcher.GetHeroCopy(eMonsters[i, 0]);
            if (enemyTeam[i] != null)
            {
                // The level comes from the activity for each slot, and CalculatedProperties runs
                // after the level is set and before MaxHp is read.
                enemyTeam[i].Level = eta.MonsterLevel[i];
                enemyTeam[i].CalculatedProperties();
                if (eMonsters[i, 1] != 0)
                    enemyTeam[i].Hp = eMonsters[i, 1];
                else
                    enemyTeam[i].Hp = enemyTeam[i].MaxHp;
            }
        }


        mExitBattleApp = _OnFightOver;

        string enemyName = enemyTeam[0].Name;
        string playerName = PlayerPrefsBridge.Instance.PlayerName;
        // _OnFightOver indexes mSpriteTeam with this value, and 1 ^ mPlayerTeam picks the enemy
        // side.
        mPlayerTeam = (int)PVPSection.mine;
        mEnemyName = enemyName;
        string st = string.Empty;
        bool isboss = eta.IsBoss;
        int[] special = PlayerPrefsBridge.Instance.EndlessTowerSpecialHaloList;
        base.OnLevelLoaded(root, iPacket, st, special, mCustomTeam, enemyTeam, isboss);
        LocalAppSetting.Instance.ChangeBGM(LocalAppSetting.BGM_EndlessTower);
    }

    private void _OnFightOver(bool iswin)
    {
        int[,] heros = new int[BattleData.MAX_QUEUE_NUMBER, 2];
        int[] monsters = new int[BattleData.MAX_QUEUE_NUMBER];

        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            if (!iswin)
            {
                // On a loss each monster regains 10% of its MaxHp, capped at MaxHp. With MaxHp
                // 1000, Hp 300 becomes 400, while Hp 950 becomes 1000 rather than 1050.
                monsters[i] = mSpriteTeam[1 ^ mPlayerTeam, i].Hp + (int)(mSpriteTeam[1 ^ mPlayerTeam, i].MaxHp * 0.1f);
                monsters[i] = Mathf.Min(monsters[i], mSpriteTeam[1 ^ mPlayerTeam, i].MaxHp);
            }
            else
                monsters[i] = mSpriteTeam[1 ^ mPlayerTeam, i].Hp;
            // A zero HP is sent as -1, whereas OnLevelLoaded reads a stored 0 as full health.
            if (monsters[i] == 0)
                monsters[i] = -1;
            heros[i, 0] = mSpriteTeam[mPlayerTeam, i].Idx;
            // Hero HP is kept only after a win, and only for heroes not revived during the fight;
            // all others report 0.
            if (iswin && !mSpriteTeam[mPlayerTeam, i].IsRevivedAfter)
                heros[i, 1] = mSpriteTeam[mPlayerTeam, i].Hp;
            else
                heros[i, 1] = 0;
        }

        NetworkApp.Instance.SendMessage(Protocol.ProtocolBridge.Instance.EndlessTowerResult(iswin, mTowerIdx, heros, monsters));
    }

    private void S2C_EndlessTowerActivityResult(BinaryReader ios)
    {
        EndlessTowerResult m = Protocol.ProtocolBridge.Instance.EndlessTowerResult(ios);
        // A chest in the reply takes priority over heirloom options, and closing it returns to the
        // lobby.
        if (m.S_Chest != null)
        {
            // 打开宝箱界面
            GUIBridge.Instance.OpenChestUI(m.S_Chest, _ReturnLobby);
        }
        else
        {
            mBuffIdx = m.S_Range; // 选择天赋界面
            if (mBuffIdx == null || mBuffIdx.Length <= 0)
            {
                _ReturnLobby(null);
            }
            else
            {
                //判断是否需要弹出天赋选择界面
                bool result = false;
                for (int i = 0; i < mBuffIdx.Length; i++)
                {
                    if (mBuffIdx[i] > 0)
                    {
                        result = true;
                        break;
                    }
                }
                //判断是否需要弹出天赋选择界面
                if (result)
                {
                    _SelectBuff(null);
                }
                else
                {
                    _ReturnLobby(null);
                }
            }
        }
    }

    private void _SelectBuff(GameObject btn)
    {
        // 选择天赋界面
        GameObject choose = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChooseHeirloom, GUIBridge.UI_Root);
        if (choose != null)
        {
            // The picked slot is later read from this component by _ChooseOne.
            mChooseheirloom = choose.AddComponent<UI_ChooseHeirloom_Logic>();
            mChooseheirloom.OpenUI(mBuffIdx, _ChooseOne);
        }
    }

    private void _ChooseOne(GameObject btn)
    {
        int posIdx = mChooseheirloom.ChoosedPos;
        NetworkApp.Instance.SendMessage(Protocol.ProtocolBridge.Instance.ChooseEndlessHeirloom(posIdx));
        // The message collider is switched on here and switched off when the choice reply arrives.
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    private void S2C_ChooseEndlessHeirloom(BinaryReader ios)
    {
        ChooseEndlessHeirloom msg = Protocol.ProtocolBridge.Instance.ChooseEndlessHeirloom(ios);

        GUIBridge.Instance.SetMsgColliderState(false, 2f);
        mBuffIdx = null;

        if (mChooseheirloom != null)
        {
            mChooseheirloom.CloseUI();
            mChooseheirloom = null;
        }
        // If the after-fight view exists, its quit action is redirected to the lobby instead of
        // leaving at once.
        if (mAfterFightView != null)
        {
            mAfterFightView.ResetQuitDelegate(_ReturnLobby);
        }
        else
        {
            _ReturnLobby(null);
        }
    }

    private void _ReturnLobby(GameObject btn)
    {
        // The chest, no-choice and post-choice paths all end here, recording the tower scene as
        // LastScene before the lobby loads.
        SceneBridge.LastScene = SceneBridge.EndLessTower1;
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp);
    }

    private void S2C_BossActiviResult(BinaryReader ios)
    {
    }
}
