/*
 * Runs a guild-war strong point event on the client. It spawns the point's model, registers
 * handlers for two server packets and one status code, and then asks the server for the point's
 * current state. The reply picks the prompt: an unowned point offers to defend it (or to confirm
 * moving an existing defence), an enemy-held point opens the attack panel with its heroes and
 * score rates, and the player's own point is closed at once. Declining or closing a prompt sends a
 * result packet with an empty team. The server's result reply or a failure status then ends the
 * event.
 */
using System.IO;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.UI;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.NetWork;
using WelbeDex.Classes.Session;
using WelbeDex.Game.Bridge;
using WelbeDex.Game.Commands.Mt;
using WelbeDex.UI;
using LTLanguage;
using UnityEngine;
using UnityEngine.Serialization;

public class GVGStrongPointEventBehaviour : GVGBaseEventBehaviour
{
	/// <summary>
	/// Point level, counted from 1. GainScoreTime and GainScore are read at mLevel - 1, so level 1
	/// uses their first entries.
	/// </summary>
	private int mLevel;
	private long mNextTime;
	public GVGStrongPointEventBehaviour() : base()
	{
	}

	public override void Init(int id, int gid, WelbeDex.Classes.DataDesc.Serialize.BaseEvent e, BaseApp baseApp)
	{
		base.Init(id, gid, e, baseApp);
		this.mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_jifendian_all_prefab", "jifendian_all_prefab", base.transform);
		// The event UI is lifted 3 units above the point only when the model spawned. On failure
		// an error is logged and the UI keeps its position.
		if (null == this.mModelObj)
		{
			ElvaZoEngine.Utils.TLog.Error(base.Event.ResName + "资源未被加载到!");
		}
		else
		{
			this.mGVGEventUI.transform.position = base.transform.position + Vector3.up * 3f;
		}
		// Init needs a StrongpointEvent here; any other event subtype makes this cast throw
		// InvalidCastException.
		StrongpointEvent strongpointEvent = (StrongpointEvent)e;
		this.mLevel = strongpointEvent.Level;
		this.UpdateEvent(strongpointEvent);
	}

	public override bool Beging()
	{
		// Handlers are registered before the request is sent, so the state reply cannot arrive
		// unhandled. Message 134 is handled both as a result packet and as a status code, which
		// routes to End(int).
		NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 133, new ServPacketHander(this.S2C_GVGStrongPointEvent));
		NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 134, new ServPacketHander(this.S2C_GVGStrongPointEventResult));
		StatusMessageHandlerAdapter.Instance.RegisterHandler(default(ProtocolCategory), 134, new StatusDecoder(this.End));
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGStrongPointEvent());
		return base.Beging();
	}

	private void S2C_GVGStrongPointEvent(BinaryReader ios)
	{
		NetPacket.GVGStrongPointEvent gVGStrongPointEvent = ProtocolBridge.Instance.GVGStrongPointEvent(ios);
		this.UpdateEvent(gVGStrongPointEvent.EventInfo);
		ElvaZoEngine.Utils.TLog.Trace("收到GVGStrongPointEvent消息", "GuildName:{0}", new object[] { gVGStrongPointEvent.EventInfo.OwnerGuild });
		// An empty OwnerGuild means nobody holds the point. If the player already defends
		// elsewhere, the confirm button goes to OnEnsureChangeTeam instead of straight to team
		// choice, and SetFortBtn gets false as its first argument.
		if (string.IsNullOrEmpty(gVGStrongPointEvent.EventInfo.OwnerGuild))
		{
			UIEventListener.VoidDelegate toHandler = new UIEventListener.VoidDelegate(this.OnChooseDefendTeam);
			if (this.mGVGApp.IsPlayerInDefended)
			{
				toHandler = new UIEventListener.VoidDelegate(this.OnEnsureChangeTeam);
			}
			this.mGVGApp.GVGDungeonsUI.SetFortBtn(!this.mGVGApp.IsPlayerInDefended, base.transform, toHandler, new UIEventListener.VoidDelegate(this.C2S_BattleResultFailed));
		}
		else if (gVGStrongPointEvent.EventInfo.OwnerGuild != PlayerPrefsBridge.Instance.GuildName)
		{
			// Example: at level 2, index 1 of GainScoreTime and GainScore gives the recovery time
			// and the score shown in the panel.
			long recoverTime = ((StrongpointEvent)base.Event).GainScoreTime[this.mLevel - 1];
			int recoverNum = ((StrongpointEvent)base.Event).GainScore[this.mLevel - 1];
			int[] guildBuff = this.mGVGApp.GetGuildBuff(base.Event.OwnerGuild);
			this.mGVGApp.GVGDungeonsUI.OpenEnemyFort(this.IsBlue, gVGStrongPointEvent.EventInfo.Level, gVGStrongPointEvent.EventInfo.OwnerName, guildBuff, this.mEnemys, gVGStrongPointEvent.EventInfo.StartTime, recoverTime, recoverNum, new UIEventListener.VoidDelegate(this.EnterBattle), new UIEventListener.VoidDelegate(this.C2S_BattleResultFailed));
		}
		else
		{
			this.C2S_BattleResultFailed(null);
		}
	}

	public override void _OnReturnToDungeons(bool iswin)
	{
		base._OnReturnToDungeons(iswin);
		// After a win the player may choose to defend, through OnEnsureChangeTeam, or submit the
		// current team with C2S_BattleResult. After a loss an empty result is sent.
		if (iswin)
		{
			this.mGVGApp.GVGDungeonsUI.SetTwoBtn(true, new UIEventListener.VoidDelegate(this.OnEnsureChangeTeam), new UIEventListener.VoidDelegate(this.C2S_BattleResult));
		}
		else
		{
			this.C2S_BattleResultFailed(null);
		}
	}

	private void OnEnsureChangeTeam(GameObject btn)
	{
		// For a player already defending another point, a change-defence prompt appears. Its ok
		// button opens the guild-war map, the second choice leads to team selection, and closing
		// sends an empty result.
		if (this.mGVGApp.IsPlayerInDefended)
		{
			string defPoint = base.Event.Name;
			string player = this.mGVGApp.GetPlayerEventName;
			UIEventListener.VoidDelegate ok = new UIEventListener.VoidDelegate(this.mGVGApp.OpenGVGMap);
			this.mGVGApp.GVGDungeonsUI.CloseFortBtn();
			this.mGVGApp.GVGDungeonsUI.SetChangeDef(player, defPoint, ok, new UIEventListener.VoidDelegate(this.OnChooseDefendTeam), new UIEventListener.VoidDelegate(this.OnCloseEnsureTips));
		}
		else
		{
			this.OnChooseDefendTeam(btn);
		}
	}

	private void OnCloseEnsureTips(GameObject btn)
	{
		this.mGVGApp.GVGDungeonsUI.OnHideBottomTips(btn);
		this.C2S_BattleResultFailed(btn);
	}

	private void OnChooseDefendTeam(GameObject btn)
	{
		this.mGVGApp.GVGDungeonsUI.OnHideBottomTips(btn);
		this.mGVGApp.GVGDungeonsUI.CloseFortBtn();
		this.mGVGApp.GVGDungeonsUI.HideUI(false);
		UI_ChangeTeam_Logic uI_ChangeTeam_Logic = GUIBridge.Instance.OpenChangeTeamUI(LTLocalization.Get(928090009), new UIEventListener.VoidDelegate(this.C2S_BattleResultFailed));
		// Confirming the team sends it through C2S_BattleResult. Closing the team UI sends an
		// empty result instead.
		uI_ChangeTeam_Logic.InitFight(PlayerPrefsBridge.Instance.MultiPresetQueue, null, new UIEventListener.VoidDelegate(this.C2S_BattleResult), UI_ChangeTeam_Logic.TeamType.Fight, 0, string.Empty);
	}

	private void C2S_BattleResult(GameObject btn)
	{
		int[] team = GUIBridge.Instance.GetTeam(true);
		// A null team becomes an empty array, so the result packet is always built from an array.
		if (team == null)
		{
			team = new int[0];
		}
		GUIBridge.Instance.CloseChangeTeamUI(btn);
		this.mGVGApp.GVGDungeonsUI.ShowUI(false);
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGStrongPointEventResult(team));
	}

	public void C2S_BattleResultFailed(GameObject btn)
	{
		this.mGVGApp.GVGDungeonsUI.CloseAttackTips(btn);
		this.mGVGApp.GVGDungeonsUI.CloseFortBtn();
		GUIBridge.Instance.CloseChangeTeamUI(btn);
		this.mGVGApp.GVGDungeonsUI.ShowUI(false);
		// An empty team array tells the server that no team was committed.
		NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGStrongPointEventResult(new int[0]));
	}

	private void S2C_GVGStrongPointEventResult(BinaryReader ios)
	{
		NetPacket.GVGStrongPointEventResult packet = ProtocolBridge.Instance.GVGStrongPointEventResult(ios);
		this.mGVGApp.RecoverMove();
		ElvaZoEngine.Utils.TLog.Trace("收到GVGStrongPointEventResult消息");
		this.End();
	}

	/// <summary>
	/// Status-code handler for message 134. The code itself is not checked: any failure status ends
	/// the event, just as a result packet does.
	/// </summary>
	private void End(int statusCode)
	{
		ElvaZoEngine.Utils.TLog.Trace("数据有误，服务器处理失败");
		this.End();
	}

	public void UpdateEvent(StrongpointEvent eventInfo)
	{
		this.mNextTime = eventInfo.StartTime;
		this.mLevel = eventInfo.Level;
		this.UpdateEvent(eventInfo.OwnerGuild, eventInfo.OwnerName);
		// Enemy slots default to three default entries. Only a non-empty OwnerHero replaces them,
		// so a null or zero-length array keeps those three.
		this.mEnemys = new Hero[3];
		if (eventInfo.OwnerHero != null && eventInfo.OwnerHero.GetLength(0) > 0)
		{
			this.mEnemys = eventInfo.OwnerHero;
		}
	}

	protected override void RefrshEventUI()
	{
		// The point is walkable and marked Completed when the player's guild holds it or nobody
		// does. An enemy-held point stays Active.
		this.mWalkState = (base.Event.OwnerGuild == PlayerPrefsBridge.Instance.GuildName || string.IsNullOrEmpty(base.Event.OwnerGuild));
		if (this.mWalkState)
		{
			base.Event.State = BaseEvent.EState.Completed;
		}
		else
		{
			base.Event.State = BaseEvent.EState.Active;
		}
		if (this.mGVGEventUI != null)
		{
			this.mGVGEventUI.OpenStrongPointTips(base.Event.OwnerName, this.mLevel, this.IsBlue);
		}
	}

	public int Level
	{
		get
		{
			return this.mLevel;
		}
		set
		{
			// Setting Level re-runs the owner update with the current owner values, so that update
			// sees the new level.
			this.mLevel = value;
			this.UpdateEvent(base.Event.OwnerGuild, base.Event.OwnerName);
		}
	}
}
