/*
 * Runs a two-guild map session on top of MultiBaseApp. The entry packet sets up the combat HUD and
 * the blue and red guilds, builds the ground grid and one behaviour per event ground, and starts
 * the settle timer. Server handlers then move other players, snap the local hero, trigger events,
 * update owners, levels, scores and respawns, and record the battle cooldown. InitGroundGroup,
 * LoadEvent and the count updates read mBlueGuild and mRedGuild, and only OpenGVGDungeonsUI
 * assigns them, so OnLevelLoaded calls it before the base method. Passing the settle time, or the
 * HUD close button, returns to the lobby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ElvaZoEngine.Utils;
using ElvaZoEngine.Net;

using WelbeDex.Classes.Net;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Dungeons;
using static WelbeDex.Classes.DataDesc.Serialize.Hero;
using WelbeDex.Classes.DataDesc.Serialize.StaticTable;
using WelbeDex.Classes.DataDesc.Guilds;

/// <summary>
/// The base class supplies mHeroController, mResNode, mCurrentDungeons, EventGroundList and the
/// ground and behaviour caches used throughout.
/// </summary>
public class GVGApp : MultiBaseApp
{
    /// <summary>
    /// OnLevelLoaded finds this by name, and the two scene toggles switch it on and off.
    /// </summary>
    public GameObject MainScene;
    /// <summary>
    /// May be null when no object with that name exists, so every use except the one in
    /// OnLevelLoaded checks it first.
    /// </summary>
    public GameObject BattleScene;

    /// <summary>
    /// Created on the first OpenGVGMap call. After that it is only hidden and shown again, not
    /// rebuilt, until the HUD closes or the app is destroyed.
    /// </summary>
    UI_GVGMap_Logic mGVGMapUI;

    /// <summary>
    /// 移动速度
    /// </summary>
    private int mMoveSpeed = 60;

    /// <summary>
    /// 地图大小
    /// </summary>
    private Vector2 mMapSize = Vector2.zero;

    /// <summary>
    /// 地图格子的大小
    /// </summary>
    private Vector2 mGroundSize = new Vector2(2f, 2f);

    /// <summary>
    /// 可以通过的地图格子
    /// </summary>
    private List<Vector3> mGroundList = new List<Vector3>();

    /// <summary>
    /// Set only by OpenGVGDungeonsUI and cleared when the session closes. Several handlers skip
    /// their HUD work while it is null.
    /// </summary>
    UI_GuildGVGCombat_Logic mGVGDungeonsUI;

    //是否初始化好了
    bool mInitOk = false;
    /// <summary>
    /// InitGroundGroup overwrites this for each ground group, so it ends as the key of the last
    /// group enumerated. OpenGVGMap draws only that group.
    /// </summary>
    int mGid = 0;

    /// <summary>
    /// Built from index 1 of the entry packet's guild name, id and icon arrays. Index 1 of the
    /// score array belongs to this guild as well.
    /// </summary>
    Guild mBlueGuild;
    Guild mRedGuild;

    /// <summary>
    /// Written by each battle report and read by CheckEnd to pick the Win or Fail bottom state.
    /// </summary>
    bool mIsBattleWin = false;   //记录当前战斗是否胜利    这个是避免“小恶魔AI玩家”战斗失败，他客户端显示战斗胜利的情况

    /// <summary>
    /// Settle time from the entry packet, compared with GameClient.ServerTime in Update. It stays 0
    /// until InitPlayers runs.
    /// </summary>
    long EndTime = 0;

    /// <summary>
    /// Once true, Update no longer closes the session. CheckEnd also sets it, so after CheckEnd the
    /// player leaves through its button rather than by timer.
    /// </summary>
    bool IsSettled = false;

    /// <summary>
    /// Registers eight handlers keyed by category and protocol id. OnDestroy registers null for the
    /// same eight pairs, so any handler added here needs a matching line there.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsStartMove, S2C_GVGDungeonsStartMove);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsResetMove, S2C_GVGDungeonsResetMove);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGStrongpointEvent, S2C_UpdateGVGStrongpointEvent);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGMonsterEvent, S2C_UpdateGVGMonsterEvent);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdatePlayerRefresh, S2C_UpdatePlayerRefresh);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGScore, S2C_UpdateGVGScore);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGEventStatus, S2C_UpdateGVGEventStatus);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsBattleReport, S2C_GVGDungeonsBattleReport);
    }

    public override void OnLevelLoaded(GameObject root, IPacket iPacket)
    {
        // Repeated level-load callbacks are ignored after the first full setup.
        if (mInitOk)
        {
            return;
        }

        MainScene = GameObject.Find("MainScene");
        BattleScene = GameObject.Find("BattleScene");

        if (BattleScene != null)
        {
            // The battle scene starts hidden. Its PrefabLightmapData object is switched on, found
            // even when inactive because of the true argument, so it becomes active together with
            // the scene when OnSwitchBattleScene shows it.
            BattleScene.SetActive(false);

            PrefabLightmapData lightmapData = BattleScene.GetComponentInChildren<PrefabLightmapData>(true);
            if (lightmapData != null)
            {
                lightmapData.gameObject.SetActive(true);
            }
        }
        else
        {
            LogListener.LogError("查找BattleScene失败！BattleScene为空！");
        }
        // Must come first because it assigns the two guilds that later setup code dereferences.
        OpenGVGDungeonsUI(iPacket);
        base.OnLevelLoaded(root, iPacket);

        // Reads mCurrentDungeons, which InitGroundGroup fills, so this call needs the ground setup
        // to have happened already.
        ShowMainScene();

        mInitOk = true;
    }

    /// <summary>
    /// Swaps to the battle view. Random.Range with int bounds excludes the upper bound, so with
    /// three battle tracks the index is 0, 1 or 2.
    /// </summary>
    public void OnSwitchBattleScene()
    {
        MainScene.SetActive(false);
        // Lifts everything under mResNode, including each event ground parented there by
        // LoadEvent, 1000 units up. ShowMainScene puts it back at the origin.
        mResNode.transform.position = Vector3.up * 1000.0f;
        if (BattleScene != null)
        {
            BattleScene.SetActive(true);
        }


        LocalAppSetting.Instance.ChangeBGM(mCurrentDungeons.DungeonsBattleBgs[UnityEngine.Random.Range(0, mCurrentDungeons.DungeonsBattleBgs.Length)]);
    }

    /// <summary>
    /// Reverse of OnSwitchBattleScene: battle scene off, main scene on, resource node at the
    /// origin, map background music.
    /// </summary>
    public void ShowMainScene()
    {
        if (BattleScene != null)
        {
            BattleScene.SetActive(false);
        }

        MainScene.SetActive(true);
        mResNode.transform.position = Vector3.zero;

        LocalAppSetting.Instance.ChangeBGM(mCurrentDungeons.DungeonsBg);
    }

    protected override void InitPlayers(IPacket iPacket)
    {
        // The cast assumes the entry packet type. A different packet makes msg null and the next
        // line throws.
        NetPacket.GVGDungeonsEnter msg = iPacket as NetPacket.GVGDungeonsEnter;
        // Read here so Update can compare it with server time once the app is loaded.
        EndTime = msg.S_SettleTime;
        InitPlayers(msg.S_PlayerList);
    }

    protected override void OnClickGround(Vector3 targetPos)
    {
        // While the guild-battle cooldown lies in the future, taps on the ground do nothing.
        if (PlayerPrefsBridge.Instance.PlayerGVGCD > GameClient.ServerTime)
        {
            return;
        }
        // Taps within 0.1 units of the hero are ignored, so no zero-length move is sent.
        if (Vector3.Distance(targetPos, mHeroController.transform.position) < 0.1f)
        {
            return;
        }
        GameCamera.Instance.FollowMode = true;
        // The local hero starts moving at once, with true marking it as the local player. The
        // server is told afterwards, and its echo to other clients arrives through
        // S2C_GVGDungeonsStartMove.
        OnStartMove(PlayerPrefsBridge.Instance.PlayerIdx, targetPos, true);
        NetworkApp.Instance.SendMessage(Protocol.ProtocolBridge.Instance.GVGDungeonsStartMove(targetPos));
    }

    /// <summary>
    /// 到终点时候调用
    /// </summary>
    /// <param name="targetPos"></param>
    public override void PlayerArrivedTargetPos(Vector3 targetPos)
    {
        ((MultiDungeonsController)mHeroController).RecoverMove(false);
        // The arrival point and the pending event position go to the server together. The reply
        // comes back as S2C_GVGDungeonsResetMove with an event index when one was hit.
        TLog.Trace("targetPos:{0} | eventPos:{1}", targetPos, WillTriggerEventPosition);
        NetworkApp.Instance.SendMessage(Protocol.ProtocolBridge.Instance.GVGDungeonsResetMove(targetPos, WillTriggerEventPosition));
        // Replaced with a fixed placeholder after sending, so a later arrival does not resend the
        // same event position.
        WillTriggerEventPosition = new Vector3(-2000, 0, -2000);


    }

    /// <summary>
    /// 同步开始移动
    /// </summary>
    /// <param name="ios"></param>
    void S2C_GVGDungeonsStartMove(System.IO.BinaryReader ios)
    {
        // Applies another player's move. The local player's own echo is skipped because
        // OnClickGround already started that move, and ids missing from mPlayerList are ignored.
        var msg = Protocol.ProtocolBridge.Instance.GVGDungeonsStartMove(ios);
        if (msg.S_PlayerIdx != PlayerPrefsBridge.Instance.PlayerIdx && mPlayerList != null && mPlayerList.ContainsKey(msg.S_PlayerIdx))
        {
            OnStartMove(msg.S_PlayerIdx, msg.Position, false);
        }
    }

    void S2C_GVGDungeonsResetMove(System.IO.BinaryReader ios)
    {
        var msg = Protocol.ProtocolBridge.Instance.GVGDungeonsResetMove(ios);

        // The server's position wins for the local hero. The path is stopped, the hero is placed
        // exactly and the camera is recentred.
        if (msg.S_PlayerIdx == PlayerPrefsBridge.Instance.PlayerIdx)
        {
            TLog.Trace("GVGDungeonsResetMove 被调用， 重置玩家位置", "msg.S_Position:{0}", msg.S_Position);
            MultiDungeonsController controller = mHeroController as MultiDungeonsController;
            controller.StopPath();
            controller.transform.position = msg.S_Position;
            GameCamera.Instance.FocusOnTarget(msg.S_Position);
        }

        // A positive event index means the stop landed on an event ground. Zero or below means a
        // plain position reset.
        if (msg.S_EventIdx > 0)
        {
            var behaviour = QueryEventBehaviour(msg.S_EventIdx);
            if (behaviour == null)
            {
                LogListener.LogError("没有找到 behaviour，idx = " + msg.S_EventIdx);
                return;
            }

            TLog.Trace("GVGDungeonsResetMove 被调用，msg.S_PlayerIdx:{0} , playerIdx :{1}", msg.S_PlayerIdx, mHeroController.PlayerIdx);
            // Only the hero who triggered the event faces it, starts it with the value from
            // Beging() and loops the Fight01 animation. Other players' triggers are only logged
            // here.
            if (mHeroController.PlayerIdx == msg.S_PlayerIdx)
            {
                LogListener.Log("这是我自己触发的事件");
                mHeroController.transform.LookAt(behaviour.Event.Position);
                ((MultiDungeonsController)mHeroController).TriggerEvent(behaviour.Beging(), behaviour);
                mHeroController.PlayerSprite.AnimationPlay(AnimationName.Fight01, true);
            }
            else
            {
                TLog.Trace("这是其它玩家触发的事件", "eventType:{0}", behaviour.Event.EventType);
            }
        }
    }

    /// <summary>
    /// Loads a copy of the dungeon, caches every ground group and builds a behaviour for each event
    /// ground. The map size is counted in distinct integer coordinates. For example, grounds at x
    /// 0, 2, 4 and z 0, 2 give mMapSize (3, 2).
    /// </summary>
    protected override void InitGroundGroup(IPacket iPacket)
    {
        var msg = iPacket as NetPacket.GVGDungeonsEnter;

        // A copy is requested, so the event objects changed later by LoadEvent belong to this
        // session's data.
        mCurrentDungeons = DungeonsFetcher.GetDungeonsCopy(msg.S_DungeonsIdx);


        List<int> xList = new List<int>();
        List<int> zList = new List<int>();
        foreach (var groundGroup in mCurrentDungeons.GroundGroups)
        {
            var gg = groundGroup.Value;
            //地图大小
            for (int i = 0; i < gg.GroundChild.Count; i++)
            {
                // The casts to int truncate toward zero, so 3.7 and 3.2 both count as column 3.
                if (!xList.Contains((int)gg.GroundChild[i].Position.x))
                {
                    xList.Add((int)gg.GroundChild[i].Position.x);
                }
                if (!zList.Contains((int)gg.GroundChild[i].Position.z))
                {
                    zList.Add((int)gg.GroundChild[i].Position.z);
                }
            }

            mGid = (int)groundGroup.Key;
            CacheGroundGroup(mGid, gg);
        }
        // Runs after the group cache is filled, so LoadEvent can rely on those cached groups.
        for (int i = 0; i < msg.S_EventGrounds.Count; i++)
        {
            LoadEvent(msg.S_EventGrounds[i]);
        }

        mMapSize.x = xList.Count;
        mMapSize.y = zList.Count;

        // The passable set comes from the scene's GroundLayer children rather than from the
        // dungeon data.
        Transform groundLayerTrans = GameObject.Find("MainScene/GroundLayer").transform;

        for (int i = 0; i < groundLayerTrans.childCount; i++)
        {
            Vector3 vec = groundLayerTrans.GetChild(i).transform.position;
            // Each position is truncated to integers with y set to 0. List.Contains uses
            // Vector3.Equals, an exact match, so later lookups only succeed for positions in the
            // same integral, y = 0 form.
            vec = new Vector3((int)vec.x, 0, (int)vec.z);
            if (!mGroundList.Contains(vec))
            {
                mGroundList.Add(vec);
            }
        }

        // Fills the HUD altar and fort panels with the starting ownership once all behaviours
        // exist.
        UpdateAltarEventCount(PlayerPrefsBridge.Instance.GuildName);

        UpdateStrongPointCount(mBlueGuild.Name);
        UpdateStrongPointCount(mRedGuild.Name);
    }

    /// <summary>
    /// Turns one event ground into a scene object. The event type decides the behaviour component:
    /// strong point, altar, monster or start. Any other type is logged and left uncached, so
    /// QueryEventBehaviour returns null for it.
    /// </summary>
    void LoadEvent(Ground ground)
    {
        // The as cast yields null for events that are not BaseEvent, and those grounds are skipped
        // after logging.
        var eve = (ground.GroundEvent as BaseEvent);
        if (eve == null)
        {
            LogListener.LogError("EventIdx = " + ground.EventIdx + " GroundEvent 为空，非法！！");
            return;
        }
        // Creates eve.Ground, which the next line moves under mResNode so it follows the scene
        // swaps.
        eve.InitGround(ground.GId, ground.Idx, ground.Position, null);
        eve.Ground.transform.SetParent(mResNode.transform);

        if (eve.EventType == BaseEvent.EType.StrongPointEvent)
        {
            eve.EventBehaviour = eve.Ground.AddComponent<GVGStrongPointEventBehaviour>();
        }
        else if (eve.EventType == BaseEvent.EType.AltarEvent)
        {
            eve.EventBehaviour = eve.Ground.AddComponent<GVGAltarEventBehaviour>();
        }
        else if (eve.EventType == BaseEvent.EType.MonsterEvent)
        {
            eve.EventBehaviour = eve.Ground.AddComponent<GVGMonsterEventBehaviour>();
        }
        else if (eve.EventType == BaseEvent.EType.StartEvent)
        {
            eve.EventBehaviour = eve.Ground.AddComponent<GVGStartEventBehaviour>();
        }
        else
        {
            TLog.Error("未找到事件:{0}", eve.EventType);
            return;
        }

        if (eve.EventBehaviour != null)
        {
            eve.EventBehaviour.Init(ground.EventIdx, ground.GId, ground.GroundEvent, this);
            eve.EventBehaviour.Visible();

            // Start grounds show the owning guild's banner, and the cooldown too when the spawn
            // belongs to the player's own guild.
            if (eve.EventType == BaseEvent.EType.StartEvent)
            {
                string ownName = mBlueGuild.Name;
                int iconIdx = mBlueGuild.BannerIdx;
                bool isBlue = true;
                bool showCD= false;
                long cdTime = 0;

                // Team 0 is the red guild. Any other value keeps the blue default.
                if (((StartEvent)eve).SpawnTeam == 0)
                {
                    isBlue = false;
                    ownName = mRedGuild.Name;
                    iconIdx = mRedGuild.BannerIdx;
                }

                // Guilds are matched by name. A rival spawn never shows the local cooldown.
                if (ownName == PlayerPrefsBridge.Instance.GuildName)
                {
                    // The cooldown shows only while it lies in the future, but the raw time is
                    // passed either way.
                    showCD = PlayerPrefsBridge.Instance.PlayerGVGCD > GameClient.ServerTime;
                    cdTime = PlayerPrefsBridge.Instance.PlayerGVGCD;
                }

                ((GVGStartEventBehaviour)eve.EventBehaviour).UpdateUI(ownName, iconIdx, isBlue, showCD, cdTime);
            }

            // Writes the cast event back onto the ground before caching the behaviour under the
            // ground index. Handlers later look it up by the ground index the server sends.
            ground.GroundEvent = eve;
            CacheEventBehaviour(ground.Idx, eve.EventBehaviour);
        }
    }

    public void OpenGVGDungeonsUI(IPacket iPacket)
    {
        // The same cast as InitPlayers. Runs only while the HUD does not exist, so a second call
        // keeps the first guild assignment.
        var msg = iPacket as NetPacket.GVGDungeonsEnter;
        if (mGVGDungeonsUI == null)
        {
            GameObject tempBG = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildGVGCombat, GUIBridge.UI_Root);
            if (tempBG != null)
            {
                mGVGDungeonsUI = tempBG.AddComponent<UI_GuildGVGCombat_Logic>();
                mGVGDungeonsUI.OpenUI(Camera.main, GUIBridge.Instance.UICamera, _OnCloseGVGDungeonsUI, _OnOpenChatUI, OpenGVGMap);
                mBlueGuild = new Guild() { Name = msg.S_GuildNames[1], Idx = msg.S_GuildIdxs[1], BannerIdx = msg.S_GuildIcons[1] };
                mRedGuild = new Guild() { Name = msg.S_GuildNames[0], Idx = msg.S_GuildIdxs[0], BannerIdx = msg.S_GuildIcons[0] };
                // Scores follow the same index rule: index 1 is blue and index 0 is red.
                mGVGDungeonsUI.RefeshGVGCombat(mBlueGuild, mRedGuild, msg.S_Scores[1], msg.S_Scores[0]);
            }
            else
            {
                TLog.Error("初始化GVG地下城UI失败！");
            }
        }
    }

    /// <summary>
    /// Builds one plot entry for each ground in group mGid whose position is in the passable list,
    /// and adds event-specific data where a behaviour exists. Grounds without a behaviour still
    /// appear as plain plots.
    /// </summary>
    public void OpenGVGMap(GameObject btn)
    {
        List<UI_GVGMap_Logic.PlotData> items = new List<UI_GVGMap_Logic.PlotData>();

        GroundGroup group = QueryGroundGroup(mGid);

        for (int i = 0; i < group.GroundChild.Count; i++)
        {
            if (mGroundList.Contains(group.GroundChild[i].Position))
            {
                UI_GVGMap_Logic.PlotData temp = new UI_GVGMap_Logic.PlotData(group.GroundChild[i].Position);

                EventBehaviour eb = QueryEventBehaviour(group.GroundChild[i].Idx);
                if (eb != null)
                {
                    switch (eb.Event.EventType)
                    {
                        case BaseEvent.EType.AltarEvent:
                            int buffIdx = ((GVGAltarEventBehaviour)eb).BuffIdx;
                            bool isBlue = ((GVGBaseEventBehaviour)eb).IsBlue;
                            bool takeOn = !((GVGBaseEventBehaviour)eb).IsEmpty;
                            temp.AltarData(takeOn, isBlue, buffIdx, eb.Event.Name);
                            break;
                        case BaseEvent.EType.StrongPointEvent:
                            int level = ((GVGStrongPointEventBehaviour)eb).Level;
                            bool isBlueFort = ((GVGBaseEventBehaviour)eb).IsBlue;
                            bool takeOnFort = !((GVGBaseEventBehaviour)eb).IsEmpty;
                            temp.FortData(takeOnFort, isBlueFort, level, eb.Event.Name);
                            break;
                        case BaseEvent.EType.MonsterEvent:
                            int gainScore = ((MonsterEvent)eb.Event).GainScore;
                            long cd = ((GVGMonsterEventBehaviour)eb).RebirthTime;
                            // A monster counts as in cooldown while its rebirth time is later than
                            // server time.
                            bool isInCd = cd > GameClient.ServerTime;
                            temp.MonsterData(isInCd, gainScore, cd, eb.Event.Name);
                            break;
                        case BaseEvent.EType.StartEvent:
                            bool isBlueStart = ((GVGStartEventBehaviour)eb).IsBlue;
                            string guildIcon = ((GVGStartEventBehaviour)eb).GuildIcon;
                            string guildName = ((GVGStartEventBehaviour)eb).GuildName;
                            temp.GuildData(isBlueStart, guildIcon, guildName);
                            break;
                    }
                }
                items.Add(temp);
            }

        }

        // The first call creates the map UI with the full plot list. Later calls reshow it and
        // refresh all plots, so changes in ownership and cooldown appear.
        if (mGVGMapUI == null)
        {
            GameObject tempBG = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildGVGMap, GUIBridge.UI_Root);
            if (tempBG != null)
            {
                mGVGMapUI = tempBG.AddComponent<UI_GVGMap_Logic>();
                mGVGMapUI.OpenUI(true, mMapSize, mGroundSize, items, _OnCloseGVGMapUI);
            }
            else
            {
                TLog.Error("初始化GVGUI失败！");
            }
        }
        else
        {
            mGVGMapUI.ShowUI(false);
            mGVGMapUI.RefeshMorePlot(true, items);
        }
        // The hero position is truncated and flattened the same way as mGroundList, so it lines up
        // with the plot grid.
        Vector3 pos = new Vector3((int)mHeroController.transform.position.x, 0, (int)mHeroController.transform.position.z);
        mGVGMapUI.SetPlayerPos(pos);


    }

    /// <summary>
    /// Hides the map instead of destroying it, so OpenGVGMap can reuse it.
    /// </summary>
    void _OnCloseGVGMapUI(GameObject btn)
    {
        if (mGVGMapUI != null)
        {
            mGVGMapUI.HideUI(false);
        }
    }

    /// <summary>
    /// Ends the session. Both UIs close with a 1-second argument and their references are cleared,
    /// LastScene is marked "GVG", and the lobby loads. It is reached from the HUD close button, the
    /// CheckEnd button and the settle check in Update.
    /// </summary>
    void _OnCloseGVGDungeonsUI(GameObject btn)
    {
        if (mGVGDungeonsUI != null)
        {
            mGVGDungeonsUI.ClosedUI(1.0f);
            mGVGDungeonsUI = null;
        }
        if (mGVGMapUI != null)
        {
            mGVGMapUI.ClosedUI(1.0f);
            mGVGMapUI = null;
        }

        SceneBridge.LastScene = "GVG";
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp, null);
    }

    void S2C_GVGDungeonsLogout(System.IO.BinaryReader ios)
    {
    }

    /// <summary>
    /// Opens guild chat and passes CloseChatUI as its close callback.
    /// </summary>
    void _OnOpenChatUI(GameObject btn)
    {
        AppBridge.Instance.ChatUIBridge.OpenUI(UI_GuildChat_Logic.ChatType.GuildChat, CloseChatUI);
    }

    /// <summary>
    /// After chat closes, the newest message shows on the HUD as sender name, a full-width colon,
    /// then the content. For example, sender Li with content hi gives "Li：hi".
    /// </summary>
    void CloseChatUI(GameObject btn)
    {
        AppBridge.Instance.ChatUIBridge.CloseUI(0.0f);

        if (mGVGDungeonsUI != null)
        {
            var type = AppBridge.Instance.ChatUIBridge.ChatType;
            var list = AppBridge.Instance.ChatUIBridge.ChatList;

            if (list != null && list.Count > 0)
            {
                var item = list[list.Count - 1];
                string tips = item.SenderName + "：" + item.Context;
                mGVGDungeonsUI.UpdateLastChatTips(tips);
            }
        }
    }


    public UI_GuildGVGCombat_Logic GVGDungeonsUI
    {
        get { return mGVGDungeonsUI; }
    }

    /// <summary>
    /// 据点事件更新状态
    /// </summary>
    /// <param name="ios"></param>
    void S2C_UpdateGVGStrongpointEvent(System.IO.BinaryReader ios)
    {
        // Applies the new strong point state to its ground, then recounts forts for both guilds,
        // since ownership may have moved between them.
        var msg = Protocol.ProtocolBridge.Instance.UpdateGVGStrongpointEvent(ios);
        var behaviour = QueryEventBehaviour(msg.GroundIdx);
        if (behaviour != null)
        {
            ((GVGStrongPointEventBehaviour)behaviour).UpdateEvent(msg.EventInfo);
        }

        UpdateStrongPointCount(mBlueGuild.Name);
        UpdateStrongPointCount(mRedGuild.Name);

    }

    /// <summary>
    /// 怪物重生
    /// </summary>
    /// <param name="ios"></param>
    void S2C_UpdateGVGMonsterEvent(System.IO.BinaryReader ios)
    {
        // Only the rebirth time is stored. OpenGVGMap compares it with server time the next time
        // the map opens.
        var msg = Protocol.ProtocolBridge.Instance.UpdateGVGMonsterEvent(ios);
        var behaviour = QueryEventBehaviour(msg.GroundIdx);
        if (behaviour != null)
        {
            ((GVGMonsterEventBehaviour)behaviour).UpdateEvent(msg.RebirthTime);
        }
    }

    void S2C_UpdatePlayerRefresh(System.IO.BinaryReader ios)
    {
        var msg = Protocol.ProtocolBridge.Instance.UpdatePlayerRefresh(ios);
        // Passes the refreshed player record to the shared player-list logic.
        RefreshPlayerList(msg.Player);
    }
    void S2C_UpdateGVGScore(System.IO.BinaryReader ios)
    {
        // Scores are matched to sides by guild name, not by position in the message. With blue A
        // and red B, a message of Guild1 B 5 and Guild2 A 7 gives blue 7 and red 5. A side named
        // in neither slot shows 0.
        var msg = Protocol.ProtocolBridge.Instance.UpdateGVGScore(ios);
        // Everything here, the level updates included, is skipped while the HUD is null.
        if (mGVGDungeonsUI != null)
        {
            int blueScore = 0, redScore = 0;

            if (mBlueGuild.Name == msg.Guild1)
            {
                blueScore = msg.Score1;
            }
            else if (mBlueGuild.Name == msg.Guild2)
            {
                blueScore = msg.Score2;
            }

            if (mRedGuild.Name == msg.Guild1)
            {
                redScore = msg.Score1;
            }
            else if (mRedGuild.Name == msg.Guild2)
            {
                redScore = msg.Score2;
            }
            mGVGDungeonsUI.RefeshGVGCombat(mBlueGuild, mRedGuild, blueScore, redScore);

            // The counts are rebuilt before the level loop below, so they reflect levels as they
            // stood before this message applies its new ones.
            UpdateStrongPointCount(mBlueGuild.Name);
            UpdateStrongPointCount(mRedGuild.Name);

            // GroundIdx and Level are parallel arrays. Entry i sets the level of the strong point
            // on ground i.
            for (int i = 0; i < msg.GroundIdx.Length; i++)
            {
                var behaviour = QueryEventBehaviour(msg.GroundIdx[i]);
                if (behaviour != null)
                {
                    ((GVGStrongPointEventBehaviour)behaviour).Level = msg.Level[i];
                }
            }
        }
    }

    /// <summary>
    /// Updates the owner of any guild event. The cast assumes every looked-up behaviour derives
    /// from GVGBaseEventBehaviour, which holds for the four types LoadEvent creates.
    /// </summary>
    void S2C_UpdateGVGEventStatus(System.IO.BinaryReader ios)
    {
        var msg = Protocol.ProtocolBridge.Instance.UpdateGVGEventStatus(ios);
        var behaviour = QueryEventBehaviour(msg.GroundIdx);
        if (behaviour != null)
        {
            ((GVGBaseEventBehaviour)behaviour).UpdateEvent(msg.OwnerGuild, msg.OwnerName);
        }

        // Altars are recounted for the player's own guild, forts for both guilds.
        UpdateAltarEventCount(PlayerPrefsBridge.Instance.GuildName);
        UpdateStrongPointCount(mBlueGuild.Name);
        UpdateStrongPointCount(mRedGuild.Name);
    }


    void S2C_GVGDungeonsBattleReport(System.IO.BinaryReader ios)
    {
        var msg = Protocol.ProtocolBridge.Instance.GVGDungeonsBattleReport(ios);
        TLog.Trace("收到战斗CD消息  GVGDungeonsBattleReport", "msg.ActionTime:{0}", msg.ActionTime);
        // The action time becomes the cooldown that blocks ground taps and that CheckEnd tests.
        PlayerPrefsBridge.Instance.PlayerGVGCD = msg.ActionTime;

        mIsBattleWin = msg.IsWin;

        // 是否击杀英雄
        if (!msg.IsWin)
        {
            TLog.Trace("战斗失败");
        }
        else if (!msg.IsKill && msg.IsWin)
        {
            // A win without a kill shows a localized system tip. A loss is only traced.
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920980073), null, false);
        }
    }

    /// <summary>
    /// Acts only while the cooldown is in the future. It then shows a single-button Win or Fail
    /// state, wired to the map and to leaving, and marks the session settled.
    /// </summary>
    public void CheckEnd()
    {
        if (PlayerPrefsBridge.Instance.PlayerGVGCD > GameClient.ServerTime)
        {
            if (mIsBattleWin)
            {
                mGVGDungeonsUI.SetOneBtn(UI_GuildGVGCombat_BottomTips_View.State.Win, OpenGVGMap, _OnCloseGVGDungeonsUI);
            }
            else
            {
                mGVGDungeonsUI.SetOneBtn(UI_GuildGVGCombat_BottomTips_View.State.Fail, OpenGVGMap, _OnCloseGVGDungeonsUI);
            }
            IsSettled = true;
        }
    }

    /// <summary>
    /// 判断玩家是否有据点在保卫
    /// </summary>
    public bool IsPlayerInDefended
    {
        // True when any event ground's owner name matches the player's name. Matching is by
        // display name, not id.
        get
        {
            for (int i = 0; i < EventGroundList.Length; i++)
            {
                var behaviour = QueryEventBehaviour(EventGroundList[i]);
                if (behaviour != null && behaviour.Event.OwnerName.Equals(PlayerPrefsBridge.Instance.PlayerName))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 返回玩家站领的据点名题
    /// </summary>
    public string GetPlayerEventName
    {
        // Same scan as IsPlayerInDefended. It returns the name of the first matching event in
        // EventGroundList order, or an empty string.
        get
        {
            for (int i = 0; i < EventGroundList.Length; i++)
            {
                var behaviour = QueryEventBehaviour(EventGroundList[i]);
                if (behaviour != null && behaviour.Event.OwnerName.Equals(PlayerPrefsBridge.Instance.PlayerName))
                {
                    return behaviour.Event.Name;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Re-enables movement and camera taps, as the counterpart to an event having taken control.
    /// </summary>
    public void RecoverMove()
    {
        ((MultiDungeonsController)mHeroController).RecoverMove(false);
        GameCamera.Instance.ForbitTap = false;
    }

    /// <summary>
    /// Matches by name. With no blue guild yet, every name counts as red.
    /// </summary>
    public bool IsBlue(string guildName)
    {
        if (mBlueGuild != null && mBlueGuild.Name.Equals(guildName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新神坛状态
    /// </summary>
    /// <param name="guildName"></param>
    public void UpdateAltarEventCount(string guildName)
    {
        // Maps each altar's buff index to whether the given guild owns it, and tells the HUD which
        // side the local player is on. On a duplicate buff index the first altar's entry is kept.
        int idx = 0;
        EventBehaviour eb = null;
        Dictionary<int, bool> angerdDic = new Dictionary<int, bool>();
        for (int i = 0; i < EventGroundList.Length; i++)
        {
            eb = QueryEventBehaviour(EventGroundList[i]);
            if (eb is GVGAltarEventBehaviour)
            {
                idx = ((GVGAltarEventBehaviour)eb).BuffIdx;
                if (!angerdDic.ContainsKey(idx))
                {
                    angerdDic.Add(idx, ((GVGBaseEventBehaviour)eb).IsBelong(guildName));
                }
                else
                {
                    TLog.Error("重复的BUFFID", "idx:{0}", idx);
                }
            }
        }
        if (GVGDungeonsUI != null)
        {
            GVGDungeonsUI.RefreshAltars(IsBlue(PlayerPrefsBridge.Instance.GuildName), angerdDic);
        }
    }

    /// <summary>
    /// 获得神坛触发BUFF
    /// </summary>
    /// <param name="guildName"></param>
    /// <returns></returns>
    public int[] GetGuildBuff(string guildName)
    {
        // Collects the distinct buff indices of altars owned by the guild, in EventGroundList
        // order. Duplicates are logged and dropped.
        int idx = 0;
        EventBehaviour eb = null;
        List<int> temp = new List<int>();
        for (int i = 0; i < EventGroundList.Length; i++)
        {
            eb = QueryEventBehaviour(EventGroundList[i]);
            if (eb is GVGAltarEventBehaviour && ((GVGBaseEventBehaviour)eb).IsBelong(guildName))
            {
                idx = ((GVGAltarEventBehaviour)eb).BuffIdx;
                if (!temp.Contains(idx))
                {
                    temp.Add(idx);
                }
                else
                {
                    TLog.Error("重复的BUFFID", "idx:{0}", idx);
                }
            }
        }
        return temp.ToArray();
    }

    /// <summary>
    /// 更新据点数量
    /// </summary>
    /// <param name="guildName"></param>
    public void UpdateStrongPointCount(string guildName)
    {
        // Counts the guild's strong points by level 0 to 3, ignoring any other level, and then
        // drops level 0. The HUD receives the counts for levels 1, 2 and 3 in the order the keys
        // were added. Two level-1 forts and one level-3 fort give [2, 0, 1].
        EventBehaviour eb = null;
        int level = 0;
        Dictionary<int, int> result = new Dictionary<int, int>();
        for (int i = 0; i <= 3; i++)
        {
            result.Add(i, 0);
        }
        for (int i = 0; i < EventGroundList.Length; i++)
        {
            eb = QueryEventBehaviour(EventGroundList[i]);
            if (eb is GVGStrongPointEventBehaviour && ((GVGBaseEventBehaviour)eb).IsBelong(guildName))
            {
                level = ((GVGStrongPointEventBehaviour)eb).Level;
                if (result.ContainsKey(level))
                {
                    result[level] += 1;
                }
            }
        }
        var enumerator = result.GetEnumerator();
        List<int> temp = new List<int>();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Key > 0 && enumerator.Current.Key <= 3)
            {
                temp.Add(enumerator.Current.Value);
            }
        }

        if (GVGDungeonsUI != null)
        {
            GVGDungeonsUI.RefreshFortCount(IsBlue(guildName), temp.ToArray());
        }
    }

    /// <summary>
    /// 怪物重生 移动主角
    /// </summary>
    public void OnMonsterRelive(Vector3 v3)
    {
        // Only acts when the hero stands within 1 unit of the respawn point. The hero then moves
        // one cell away so it does not share the monster's ground.
        float dis = Vector3.Distance(mHeroController.transform.position, v3);
        if (dis < 1.0f)
        {
            // Neighbours are tried in the order left, right, forward, back, one ground size (2
            // units) apart. For a monster at (4, 0, 6), left is (2, 0, 6).
            Vector3 left = v3 + new Vector3(-mGroundSize.x, 0, 0);
            Vector3 right = v3 + new Vector3(mGroundSize.x, 0, 0);
            Vector3 forward = v3 + new Vector3(0, 0, mGroundSize.y);
            Vector3 back = v3 + new Vector3(0, 0, -mGroundSize.y);
            List<Vector3> temp = new List<Vector3>();
            temp.Add(left);
            temp.Add(right);
            temp.Add(forward);
            temp.Add(back);
            Ground ground = null;
            for (int i = 0; i < temp.Count; i++)
            {
                ground = GetGround(temp[i]);
                // The target must exist, be passable and hold no event. If none of the four
                // qualifies, the hero stays where it is.
                if (ground != null && mGroundList.Contains(ground.Position) && ground.GroundEvent == null)
                {
                    MultiDungeonsController controller = mHeroController as MultiDungeonsController;
                    controller.StopPath();
                    controller.transform.position = ground.Position;
                    GameCamera.Instance.FocusOnTarget(ground.Position);
                    mHeroController.PlayerSprite.AnimationPlay(AnimationName.Fight01, true);
                    return;
                }

            }
        }

    }

    protected override void Update()
    {
        base.Update();

        // Once loaded, and if nothing has settled yet, passing the settle time closes the session
        // exactly once.
        if (mAppLoaded && !IsSettled && EndTime < GameClient.ServerTime)
        {
            _OnCloseGVGDungeonsUI(null);
            IsSettled = true;
        }

    }


    /// <summary>
    /// Closes and drops both UIs and the cached guilds and grounds, then replaces the eight
    /// handlers registered in Awake with null before the base cleanup.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mGVGDungeonsUI != null)
        {
            mGVGDungeonsUI.ClosedUI(1.0f);
            mGVGDungeonsUI = null;
        }
        if (mGVGMapUI != null)
        {
            mGVGMapUI.ClosedUI(1.0f);
            mGVGMapUI = null;
        }


        mBlueGuild = null;
        mRedGuild = null;

        if (mGroundList != null)
        {
            mGroundList.Clear();
            mGroundList = null;
        }
        MainScene = null;
        BattleScene = null;

        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsStartMove, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsResetMove, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGStrongpointEvent, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGMonsterEvent, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdatePlayerRefresh, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGScore, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.MultiPlot, (int)MultiPlotProtocol.S2C_UpdateGVGEventStatus, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.Multi, WelbeDex.Classes.Net.Protocol.ProtocolType.GVGDungeonsBattleReport, null);
        base.OnDestroy();
    }
}
