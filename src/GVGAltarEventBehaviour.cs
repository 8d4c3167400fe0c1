/*
 * Runs an altar point in the GVG dungeon. Init spawns the altar model, keeps the halo index and
 * applies the owner and defenders from the AltarEvent. Beging registers the altar event and result
 * handlers and then asks the server for the altar state. If another guild holds the altar, the
 * reply opens the enemy altar panel, where the player may fight through EnterBattle. Otherwise,
 * and after a loss or any cancel, the result is sent with an empty team. After a win the player
 * picks defenders, whose ids are sent instead. The result reply or a failure status ends the
 * event.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.NetWork;
using WelbeDex.Game.Bridge;
using WelbeDex.Game.Controller;
using ElvaZoEngine.Utils;
using System.IO;
using UnityEngine;

/// <summary>
/// 祭坛
/// </summary>
public class GVGAltarEventBehaviour : GVGBaseEventBehaviour
{


    /// <summary>
    /// Halo index from the event's SpecialHaloList, shown on the altar tip and passed to the enemy
    /// altar panel.
    /// </summary>
    private int mBuffIdx;

    public int BuffIdx
    {
        get
        {
            return mBuffIdx;
        }
    }


    public override void Init(int id, int gid, WelbeDex.Classes.DataDesc.Serialize.BaseEvent e, BaseApp baseApp)
    {

        base.Init(id, gid, e, baseApp);

        AltarEvent eve = (AltarEvent)e;

        mBuffIdx = eve.SpecialHaloList;

        // When the model loads, the event UI is lifted 5 units above the altar. Otherwise it keeps
        // the base offset of 1 unit.
        mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_bossdian_all_prefab", "bossdian_all_prefab", this.transform);

        if (mModelObj == null)
        {
            TLog.Error(Event.ResName + "资源未被加载到!");
        }
        else
        {
            mGVGEventUI.transform.position = this.transform.position + Vector3.up * 5f;
        }

        // Runs after mModelObj is set, so the base UpdateEvent can colour the model for its owner.
        UpdateEvent(eve);
    }

    public override bool Beging()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, ProtocolID.GVGAltarEvent, S2C_GVGAltarEvent);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, ProtocolID.GVGAltarEventResult, S2C_GVGAltarEventResult);
        // A failure status for the result protocol goes to End(int), so the event still closes.
        StatusMessageHandlerAdapter.Instance.RegisterHandler(ProtocolCategory.SYSTEM, (short)ProtocolID.GVGAltarEventResult, End);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGAltarEvent());
        return base.Beging();
    }

    private void S2C_GVGAltarEvent(BinaryReader ios)
    {

        NetPacket.GVGAltarEvent npkt = ProtocolBridge.Instance.GVGAltarEvent(ios);

        TLog.Trace("收到GVGAltarEvent消息", "GuildName:{0}", npkt.EventInfo.OwnerGuild);

        UpdateEvent(npkt.EventInfo);

        // An unowned altar has an empty owner, which differs from a non-empty player guild name,
        // so it also takes the enemy branch.
        bool isEnemy = npkt.EventInfo.OwnerGuild != PlayerPrefsBridge.Instance.GuildName;
        if (isEnemy)
        {
            // Sum of the defenders' FightingPoint, skipping empty slots. For example, heroes of
            // 1200 and 800 plus one null slot give 2000.
            int recommendBattleForce = 0;

            for (int i = 0; i < mEnemys.Length; i++)
            {
                if (mEnemys[i] != null)
                    recommendBattleForce += mEnemys[i].FightingPoint;
            }

            int[] guildBuff = null;
            // Guild buffs are looked up only for an owned altar. An empty owner passes null.
            if (!string.IsNullOrEmpty(Event.OwnerGuild))
            {
                guildBuff = mGVGApp.GetGuildBuff(Event.OwnerGuild);
            }

            mGVGApp.GVGDungeonsUI.OpenEnemyAltar(isEnemy, IsBlue, Event.OwnerGuild, guildBuff, BuffIdx, recommendBattleForce, mEnemys, EnterBattle, C2S_BattleResultFailed);
        }
        else
        {
            // The player's own guild holds the altar, so there is nothing to fight and an empty
            // result is sent at once.
            C2S_BattleResultFailed(null);
        }
    }

    public override void _OnReturnToDungeons(bool iswin)
    {
        base._OnReturnToDungeons(iswin);
        if (iswin)
        {
            mGVGApp.GVGDungeonsUI.SetTwoBtn(false, OnEnsureChangeTeam, C2S_BattleResult);
        }
        else
        {
            C2S_BattleResultFailed(null);
        }
    }

    private void OnEnsureChangeTeam(GameObject btn)
    {
        // A player already defending another event first sees a prompt naming both events.
        // Otherwise the team picker opens directly.
        if (mGVGApp.IsPlayerInDefended)
        {
            string targetName = Event.Name;
            string defName = mGVGApp.GetPlayerEventName;

            UIEventListener.VoidDelegate returnBtn = mGVGApp.OpenGVGMap;

            mGVGApp.GVGDungeonsUI.CloseFortBtn();
            mGVGApp.GVGDungeonsUI.SetChangeDef(defName, targetName, returnBtn, OnChooseDefendTeam, OnCloseEnsureTips);
        }
        else
        {
            OnChooseDefendTeam(btn);
        }
    }

    private void OnCloseEnsureTips(GameObject btn)
    {
        mGVGApp.GVGDungeonsUI.OnHideBottomTips(null);
        // Declining the change still reports the result, with an empty team.
        C2S_BattleResultFailed(null);
    }

    private void OnChooseDefendTeam(GameObject btn)
    {
        mGVGApp.GVGDungeonsUI.CloseFortBtn();
        mGVGApp.GVGDungeonsUI.OnHideBottomTips(btn);
        mGVGApp.GVGDungeonsUI.HideUI(false);

        // Closing the picker reports an empty team. Confirming sends the chosen team through
        // C2S_BattleResult.
        UI_ChangeTeam_Logic change = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928090009), C2S_BattleResultFailed);
        change.InitFight(PlayerPrefsBridge.Instance.MultiPresetQueue, null, C2S_BattleResult, UI_ChangeTeam_Logic.TeamType.Fight, 0, string.Empty);
    }

    private void C2S_BattleResult(GameObject btn)
    {
        // A null team becomes an empty array, so the result message is always sent.
        int[] team = GUIBridge.Instance.GetTeam(true);
        if (team == null)
        {
            team = new int[] { };
        }

        GUIBridge.Instance.CloseChangeTeamUI(btn);
        mGVGApp.GVGDungeonsUI.ShowUI(false);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGAltarEventResult(team));
    }

    private void C2S_BattleResultFailed(GameObject btn)
    {
        mGVGApp.GVGDungeonsUI.CloseAttackTips(btn);
        GUIBridge.Instance.CloseChangeTeamUI(btn);
        mGVGApp.GVGDungeonsUI.ShowUI(false);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGAltarEventResult(new int[] { }));
    }

    private void S2C_GVGAltarEventResult(BinaryReader ios)
    {
        NetPacket.GVGAltarEventResult npkt = ProtocolBridge.Instance.GVGAltarEventResult(ios);

        // Movement is restored before End closes the event.
        mGVGApp.RecoverMove();

        TLog.Trace("收到GVGAltarEventResult消息");

        End();
    }

    private void End(int statusCode)
    {
        TLog.Trace("数据有误，服务器处理失败");
        End();
    }

    public void UpdateEvent(AltarEvent eventInfo)
    {
        UpdateEvent(eventInfo.OwnerGuild, eventInfo.OwnerName);


        // A missing hero list becomes three empty slots, so later loops over mEnemys meet nulls
        // rather than a null array.
        if (eventInfo.OwnerHero != null)
        {
            mEnemys = eventInfo.OwnerHero;
        }
        else
        {
            mEnemys = new Hero[3];
        }
    }


    protected override void RefrshEventUI()
    {
        // Only the player's own guild may walk to the altar. Any other owner, or none, makes the
        // event Ineffective.
        mWalkState = Event.OwnerGuild == PlayerPrefsBridge.Instance.GuildName;
        if (mWalkState)
        {
            Event.State = BaseEvent.EState.Effective;
        }
        else
        {
            Event.State = BaseEvent.EState.Ineffective;
        }

        if (mGVGEventUI)
        {
            bool isEmpty = false;
            string ownerName = Event.OwnerName;
            // An unowned altar shows the event name in place of an owner and is flagged empty on
            // the tip.
            if (string.IsNullOrEmpty(Event.OwnerGuild))
            {
                isEmpty = true;
                ownerName = Event.Name;
            }
            mGVGEventUI.OpenAltarTips(BuffIdx, ownerName, isEmpty, IsBlue);
        }
    }

}
