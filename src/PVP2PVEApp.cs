/*
 * Sets up a battle whose two hero queues come from a PVP match and then runs it through the PVE
 * battle flow. OnLevelLoaded turns the battle scene to face the player's team and picks which
 * queue belongs to the player. It copies skill cards and equipment from the player's stored heroes
 * into the player's queue, then initialises and starts the battle. ClearApp closes the
 * before-fight, in-fight and after-fight views and clears their fields.
 */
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
using Pathfinding.Serialization.JsonFx;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Configs;
using WelbeDex.Classes.DataDesc.Observers;
using MovementEffects;
using WelbeDex.Classes.User;

public class PVP2PVEApp : PVEApp {

    protected string mEnemyName = null;

    public PVP2PVEApp()
    {
    }

    protected override void Awake()
    {
        base.Awake();

    }

    protected void OnLevelLoaded(GameObject root, IPacket iPacket, string uuid, int[] specialHaloList,Hero[] AttackerQueue,Hero[] DefenderQueue,bool isboss = false)
    {
        base.OnLevelLoaded(root, iPacket);
        GameObject battleRoot = GameObject.Find("Battle");
        // Team 0 leaves the battle root at 0 degrees; team 1 turns it 180 degrees about the
        // vertical axis.
        if(battleRoot != null)
        battleRoot.transform.eulerAngles = (int)mPlayerTeam * Vector3.up * 180;

        // With team 0 the player's heroes are the attackers; with any other team they are the
        // defenders.
        Hero[] playerQueue = mPlayerTeam == 0 ? AttackerQueue : DefenderQueue;
        Hero[] enemyQueue = mPlayerTeam == 0 ? DefenderQueue : AttackerQueue;

        for (int i = 0; i < playerQueue.Length; i++)
        {
            if (playerQueue[i] != null)
            {
                // Only the skill card pool and equipment come from the stored hero with the same
                // Idx; the queued hero keeps its other values. If no stored hero is found, the
                // queued hero is left as it is, and the enemy queue is never changed.
                Hero h = PlayerPrefsBridge.Instance.GetHeroById(playerQueue[i].Idx);
                if(h != null)
                {
                    playerQueue[i].SkillCardPool = h.SkillCardPool;
                    playerQueue[i].EquipmentList = h.EquipmentList;
                }
            }
        }

        InitApp(playerQueue, enemyQueue, GameSetting.Instance.SuppressionFix, isboss, root, specialHaloList, -1);
        mAppLoaded = true;
        // The PVP ready view is destroyed once the app is loaded, just before the battle process
        // starts.
        UI_PVPReady_Logic ui = GUIBridge.UI_Root.GetComponentInChildren<UI_PVPReady_Logic>();
        if (ui != null)
        {
            Destroy(ui.gameObject);
        }
        StartBattleProcess();
    }

  

    protected void ClearApp()
    {
        if (mBeforeFightView != null)
        {
            mBeforeFightView.ClosedUI(0f);
            mBeforeFightView = null;
        }
        if (mOnFightView != null)
        {
            mOnFightView.ClosedUI(0f);
            mOnFightView = null;
        }
        if (mAfterFightView != null)
        {
            mAfterFightView.ClosedUI(1f);
            mAfterFightView = null;
        }
    }
}
