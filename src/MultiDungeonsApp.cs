/// <summary>
/// Runs the client side of a shared dungeon scene. On level load it uses the enter packet to fetch
/// the chapter and dungeon data, load the explored ground groups and their events, open the dungeon
/// UI and record the start time. Server messages registered in Awake move other players, snap the
/// local hero back to a corrected position, trigger events and sync area state;
/// UnRegisterNetCodeDelegates clears those handlers before the app leaves for the world map.
/// LoadEvent picks a behaviour component for each event by its type and caches it under the ground
/// index, so trigger packets can find it again through QueryEventBehaviour. A settlement packet
/// sets mSettlementReady; CheckSettlementState then poses the hero and stamps mSettlementTime, and
/// Update calls Quit three seconds later, which sends the logout and opens the settlement screen. A
/// pending end event is shown first through a treasure-collect UI and then a timed coroutine that
/// focuses the camera and spawns the event.
/// </summary>
public class MultiDungeonsApp : MultiBaseApp
{
    /// <summary>
    /// Values are compared with single bits of the server's visited-layer mask: a bit equal to 1
    /// (Unexplore) makes InitGroundGroup skip that layer, and a bit equal to 0 (Explored) loads it.
    /// </summary>
    public enum GroundExploreState
    {
        Explored,
        Unexplore
    }

    /// <summary>
    /// Ground group id, ground index and event id of an end event the server has announced.
    /// UpdateEndEventInfo fills it, and ShowEndEvent reads it once and then drops it.
    /// </summary>
    private class EndEventInfo
    {
        public int gid;
        public int idx;
        public int eid;
    }

    /// <summary>
    /// Null means no end event is pending. CommitEventOver takes its branch on this field, and
    /// ShowEndEvent clears it after starting the reveal.
    /// </summary>
    private EndEventInfo mEndEventInfo;
    /// <summary>
    /// Set once CommitEventOver has opened the end-event reveal, so later commits return early
    /// instead of opening the treasure UI again. Only the chapter-quit handler resets it.
    /// </summary>
    private bool mHasEndEvent = false;

    /// <summary>
    /// Owns the loaded ground-group objects and exposes LightLayer and EventNode. Every event
    /// ground object is parented under EventNode.
    /// </summary>
    protected MultiDungeonsHelper mAppHelper;

    private UnityEngine.GameObject LightGroup;
    
    private UnityEngine.GameObject MainScene;

    private UnityEngine.GameObject BattleScene;

    private WelbeDex.Classes.DataDesc.Serialize.Chapters mCurChapter;

    private long mStartTime = 0;

    /// <summary>
    /// Maps goods index to the summed amount dropped during this visit. Logout hands it to the
    /// settlement view.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> mDropList = new System.Collections.Generic.Dictionary<int, int>();

    /// <summary>
    /// Starts at 0 and rises once for every layer marked explored at init and once for every
    /// ActiveGroundGroup call; it drives the seek-progress bar.
    /// </summary>
    private int mSeekedGroupCount = 0;
    /// <summary>
    /// Defaults to 1 and is replaced by the dungeon's ground-group count when dungeon data loads.
    /// The view uses it as the seek-progress total.
    /// </summary>
    private int mTotalGroupCount = 1;

    /// <summary>
    /// While true, PlayerArrivedTargetPos returns before it reports arrival to the server.
    /// </summary>
    public bool IsInLurkerEvent = false;

    private UI_MultiDungeonsSceneTips_Logic mSceneTips;
    /// <summary>
    /// Millisecond timestamp taken when the first-entry scene tips open. Update closes the tips
    /// once 4000 ms have passed; 0 means no tips timer is running.
    /// </summary>
    private long mSceneStartTime = 0;
    /// <summary>
    /// Server time at or after which CanSendGift becomes true. It is also the base of the remaining
    /// time shown by the gift-rate status handler.
    /// </summary>
    private long mGiftCDTime = 0;
    private bool mHasBossGroundLoaded = false;
    private UnityEngine.GameObject mBossEventGround;
    private UnityEngine.GameObject mLeaveEventGround;
    private UI_TreasureCollectAll_Logic mTreasureCollectAll;
    private int mHelpBossIdx = -1;

    public WelbeDex.Classes.DataDesc.Serialize.Chapters CurChapter
    {
        get { return mCurChapter; }
    }

    /// <summary>
    /// Registers the nine server handlers this scene reacts to. They stay bound until
    /// UnRegisterNetCodeDelegates replaces them with null.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_ENTER_MULTIREALM_AND_FORWARD, S2C_MultiDungeonsStartMove);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_RESETMOVE, S2C_MultiDungeonsResetMove);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_TRIGGEREVENT, S2C_MultiDungeonsTriggerEvent);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_LOGOUT, S2C_MultiDungeonsLogout);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDINGEONS_CHAT, S2C_MultiDungeonsChat);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_AREAINFO, S2C_MultiDungeonsAreaInfo);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_SYNCAREASTATE, S2C_MultiDungeonsSyncAreaState);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_SETTLEMENT, S2C_MultiDungeonsSettlement);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_CHAPTERINFO_QUIT, S2C_ChapterInfo_Quit);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// The UI is opened before EndInit because EndInit writes the player list, treasure progress
    /// and seek progress into mMultiDungeonsView and skips all of that while the view is null.
    /// </summary>
    public override void OnLevelLoaded(UnityEngine.GameObject root, ElvaZoEngine.Net.IPacket iPacket)
    {
        base.OnLevelLoaded(root, iPacket);
        
        OpenDungensUI();

        EndInit(iPacket);
    }

    /// <summary>
    /// The packet must be a MultiDungeonsEnter. With any other type the as-cast yields null and the
    /// first member access throws. This method fills the chapter, the dungeon data, the helper, the
    /// title and the treasure total.
    /// </summary>
    protected override void InitAppHelper(ElvaZoEngine.Net.IPacket iPacket)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter da = iPacket as WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter;

        // Chapter
        mCurChapter = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(da.ChapterIdx);

        // Dungens
        mCurrentDungeons = WelbeDex.Classes.DataDesc.Serialize.Dungeons.DungeonsFetcher.GetDungeonsCopy(da.S_DungeonsIdx);
        
        // AppHelper
        mAppHelper = new MultiDungeonsHelper();
        mAppHelper.Init(mCurrentDungeons);
        // Cached so HideMainScene and ShowMainScene can switch the light layer off and on together
        // with the scene.
        LightGroup = mAppHelper.LightLayer;

        if (mCurrentDungeons != null)
        {
            mTitle = mCurrentDungeons.Name;

            // Replaces the default of 1, so the seek bar's total is the real number of ground
            // groups.
            mTotalGroupCount = mCurrentDungeons.GroundGroups.Count;

            mTotalTreasureNum = 0;
            // Counts every ground child that carries a fragment, across all groups. For example,
            // groups with 3 and 1 fragment children give a total of 4, which is shown as the
            // denominator of the treasure progress.
            foreach (var kvp in mCurrentDungeons.GroundGroups)
            {
                WelbeDex.Classes.DataDesc.Serialize.GroundGroup gg = kvp.Value;

                for (int j = 0; j < gg.GroundChild.Count; j++)
                {
                    if (gg.GroundChild[j].HasFragment)
                    {
                        mTotalTreasureNum++;
                    }
                }
            }
        }
        else
        {
            // Without dungeon data the title is empty and the total is 0, so OpenDungensUI hides
            // the treasure map.
            mTitle = string.Empty;
            mTotalTreasureNum = 0;
        }

        // Points the guide system at the dungeon-entry trigger for this dungeon index.
        AppBridge.Instance.GuideBridge.SetCurGuide(WelbeDex.Classes.DataDesc.Serialize.Guide.TriggerType.TTYPE_ENTER_MULTIDUNGEONS, da.S_DungeonsIdx);
    }

    protected override void InitGroundGroup(ElvaZoEngine.Net.IPacket iPacket)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter indp = iPacket as WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter;
        
        InitGroundGroup(indp.S_GIdx, indp.S_LayerState, indp.S_EventGrounds, indp.S_ToggleState);
    }

    /// <summary>
    /// Loads the explored layers and places the server's event grounds. visitedRecord holds one bit
    /// per entry of mGroundLayers, and toggleState holds one bit per layer for toggle events. For
    /// example, if GetBit gives 0, 1, 0 for three layers, layers 0 and 2 load and mSeekedGroupCount
    /// rises by 2.
    /// </summary>
    protected void InitGroundGroup(int currentGid, int visitedRecord, System.Collections.Generic.List<WelbeDex.Classes.DataDesc.Serialize.Ground> grounds, int toggleState)
    {
        SetCurrentGid(currentGid);

        for (int i = 0; i < mGroundLayers.Length; ++i)
        {
            int flag = TUtils.GetBit(visitedRecord, i);
            if (flag == (int)GroundExploreState.Unexplore)
            {
                continue;
            }

            int gid = (int)mGroundLayers[i];
            WelbeDex.Classes.DataDesc.Serialize.GroundGroup gg = GetGroundGroup(mGroundLayers[i]);

            // Each loaded group has State set to 0 and is cached under its gid, so later lookups
            // by gid find the loaded instance.
            if (gg != null)
            {
                gg.State = 0;
                mAppHelper.Load(gg);

                CacheGroundGroup(gid, gg);
            }

            // Counted even when GetGroundGroup returns null, so the progress follows the mask and
            // not the number of groups that actually loaded.
            mSeekedGroupCount++;
        }

        for (int i = 0; i < grounds.Count; ++i)
        {
            WelbeDex.Classes.DataDesc.Serialize.Ground ground = grounds[i];
            // Stays 0 when the ground's GId matches no layer, so such a ground reads its toggle
            // bit from layer 0.
            int layerIndex = 0;
            for (int j = 0; j < mGroundLayers.Length; ++j)
            {
                if (ground.GId == (int)mGroundLayers[j])
                {
                    layerIndex = j;   
                    break;
                }
            }

            // A 0 bit in toggleState means toggles on that layer start unlocking; any other value
            // locks them.
            bool unlockToggle = TUtils.GetBit(toggleState, layerIndex) == 0;

            // playerAnimation is false here, so events already present on entry appear in place
            // without the drop-in tween.
            LoadEvent(ground, unlockToggle, false);
        }
        
        // Runs once, after every event has been placed. CreateEndEvent and the area-info handler
        // call it at the same point, after their grounds change.
        ResetGroundPenalty();
    }

    protected override void InitPlayers(ElvaZoEngine.Net.IPacket iPacket)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter indp = iPacket as WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter;
        
        InitPlayers(indp.S_PlayerList);
    }

    /// <summary>
    /// Finishes entry: it reads the treasure count, fills the view, finds the scene roots, seeds
    /// the idle-animation queue and stamps the start time.
    /// </summary>
    protected override void EndInit(ElvaZoEngine.Net.IPacket iPacket)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter indp = iPacket as WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter;
        mCurrentTreasureNum = indp.S_TreasureNum;

        if (mMultiDungeonsView != null)
        {
            mMultiDungeonsView.ShowNetPlayerList();

            mMultiDungeonsView.UpdateRoomPlayer(GetRoomOtherPlayerList());
            mMultiDungeonsView.UpdateTreasureMapProgress(mCurrentTreasureNum, mTotalTreasureNum);
            mMultiDungeonsView.ShowDungeonsQuit();

            mMultiDungeonsView.InitSeekProgress(mTotalGroupCount);
            mMultiDungeonsView.UpdateSeekProgress(mSeekedGroupCount);
        }
        ShowTopView();
        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        InitSceneData();
        InitSmallEventAnimationData();

        // Server time at entry; Logout passes it to the settlement view.
        mStartTime = GameClient.ServerTime;

        // Cleared so that Update does not start a settlement countdown left over from earlier
        // state.
        mSettlementTime = 0;

        ShowDungeonsName();
    }

    /// <summary>
    /// Shows an animated dungeon-name label, and on a first entry opens the chapter's intro
    /// dialogue.
    /// </summary>
    private void ShowDungeonsName()
    {
        if (mMultiDungeonsView != null && mMultiDungeonsView.BoldFont != null)
        {
            UnityEngine.GameObject nameGO = new UnityEngine.GameObject("DungeonsName");
            nameGO.transform.parent = GUIBridge.UI_Root;
            nameGO.transform.localScale = UnityEngine.Vector3.one;
            nameGO.transform.localPosition = new UnityEngine.Vector3(-20, 385, 0);

            AnimationLabel anim = nameGO.AddComponent<AnimationLabel>();
            string realName = mCurrentDungeons.Name;
            anim.ShowContentAnim(AnimationLabel.ContentType.DungeonsName, realName, mMultiDungeonsView.BoldFont);

            // The label's object removes itself once its animation time has passed.
            UnityEngine.Object.Destroy(anim.gameObject, anim.AnimationTime);
        }

        if (PlayerPrefsBridge.Instance.IsFirstEnterDungeons)
        {
            int cidx = PlayerPrefsBridge.Instance.MainChapterIdx;
            WelbeDex.Classes.DataDesc.Serialize.Chapters curChapters = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(cidx);
            // The dialogue opens only when the current dungeon is the first in the saved main
            // chapter's list. DungeonsIdx must have at least one entry, or the index throws.
            if (curChapters != null && curChapters.DungeonsIdx[0] == mCurrentDungeons.Idx)
            {
                GUIBridge.Instance.OpenDialogueUI(curChapters.OnEnterDialogIdx, ShowFirstEnterDungeonsTips);
            }
        }
    }

    private void ShowFirstEnterDungeonsTips(UnityEngine.GameObject btn)
    {
        // The toggle-event guide tip opens only when the saved main chapter index equals this
        // fixed value.
        if (PlayerPrefsBridge.Instance.MainChapterIdx == 151000001)
        {
            AppBridge.Instance.GuideBridge.OpenNewGuideTips(NewGuideBridge.NewGuideTipsType.ToggleEvent);
        }
    }

    /// <summary>
    /// Finds the two scene roots by name. The battle scene starts inactive until
    /// OnSwitchBattleScene turns it on.
    /// </summary>
    private void InitSceneData()
    {
        MainScene = UnityEngine.GameObject.Find("MainScene");
        BattleScene = UnityEngine.GameObject.Find("BattleScene");
        if (BattleScene != null)
        {
            BattleScene.SetActive(false);

            // Passing true lets the search include inactive children, which matters because
            // BattleScene was just deactivated. The lightmap holder is then switched on so it is
            // already active when the battle scene is shown.
            PrefabLightmapData prefabLightmapData = BattleScene.GetComponentInChildren<PrefabLightmapData>(true);
            if (prefabLightmapData != null)
            {
                prefabLightmapData.gameObject.SetActive(true);
            }
        }
        else
        {
            LogListener.LogError("查找BattleScene失败！BattleScene为空！");
        }
    }

    /// <summary>
    /// Queue of idle animation names handed out to small events. Each Get removes one name and
    /// AddSmallEventAnimation returns it.
    /// </summary>
    private System.Collections.Generic.Queue<string> mSmallEventAnimationQueue = new System.Collections.Generic.Queue<string>();
    /// <summary>
    /// Entry 0 is the default name and is never queued by InitSmallEventAnimationData.
    /// </summary>
    private string[] mSmallEventAniNameList = new string[] { "idle_f", "idle_f01", "idle_f02", "idle_f03", "idle_f04", "idle_f05", "idle_f06" };

    /// <summary>
    /// Queues entries 1 to 6, so after init the queue holds idle_f01 to idle_f06 in that order.
    /// </summary>
    private void InitSmallEventAnimationData()
    {
        for (int i = 1; i < mSmallEventAniNameList.Length; i++)
        {
            mSmallEventAnimationQueue.Enqueue(mSmallEventAniNameList[i]);
        }
    }

    /// <summary>
    /// On a first entry it opens the scene tips and stamps mSceneStartTime, and Update closes the
    /// tips four seconds later. If the tips UI fails to load, it returns before mSettlementTime is
    /// cleared.
    /// </summary>
    private void S2C_MultiDungeonsEnter(System.IO.BinaryReader ios)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsEnter da = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsEnter(ios);
        Init(da);
        if (da.S_IsFirst)
        {
            UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync("UI_MultiDungeonsSceneTips", GUIBridge.UI_Root);
            if (go == null)
            {
                LogListener.LogError("加载 [UI_MultiDungeonsSceneTips] 失败");
                return;
            }

            mSceneTips = go.AddComponent<UI_MultiDungeonsSceneTips_Logic>();

            if (mSceneTips != null)
            {
                mSceneTips.ShowSeekStartUI();
                mSceneTips.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 280, 0);
            }

            mSceneStartTime = TUtils.CurrentTimeMillis;
        }

        mSettlementTime = 0;
    }

    /// <summary>
    /// After an entry error it shows the status tip and requests chapter info. The reply is handled
    /// by S2C_ChapterInfo_Quit, which returns to the world map.
    /// </summary>
    private void S2C_MultiDungeons_FuWuQiChuLiShiBai(int statusCode)
    {
        GUIBridge.ShowSystemTipsWithNetStatusCode(statusCode);

        NetworkApp.Instance.SendMessage(WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.ChapterInfo());
        LogListener.LogError("Enter MultiDungeons Error Code = " + statusCode);
    }

    /// <summary>
    /// Leaves the dungeon. The handlers are cleared before the world map starts loading, so later
    /// dungeon packets are not delivered to this app. LastScene tells the world map where the
    /// player came from.
    /// </summary>
    private void S2C_ChapterInfo_Quit(System.IO.BinaryReader ios)
    {
        var packet = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.ChapterInfo(ios);
        mHasEndEvent = false;
        UnRegisterNetCodeDelegates();
        SceneBridge.LastScene = SceneBridge.MultiDungeons;
        SceneBridge.Instance.OnLoadLevel(SceneBridge.WorldMap, LevelType.WorldApp, packet);
        LocalAppSetting.Instance.StopBGM();
    }

    /// <summary>
    /// Replaces each dungeon handler with null and also drops the two status-code handlers.
    /// </summary>
    protected override void UnRegisterNetCodeDelegates()
    {
        base.UnRegisterNetCodeDelegates();

        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_ENTER_MULTIREALM_AND_FORWARD, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_RESETMOVE, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_SHOWTOGGLE, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_LOGOUT, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDINGEONS_CHAT, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_ENTER, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_AREAINFO, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_SYNCAREASTATE, null);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.REQUEST, (short)WelbeDex.Game.Net.ProtocolCode.S2C_MULTIDUNGEONS_SETTLEMENT, null);
        WelbeDex.Game.Bridge.StatusMessageHandlerAdapter.Instance.UnRegisterHandler((int)WelbeDex.Game.Net.GameStatusCode.MESSAGE_STATUS_NET_LIWUTAIPINKUAI);
        WelbeDex.Game.Bridge.StatusMessageHandlerAdapter.Instance.UnRegisterHandler((int)WelbeDex.Game.Net.GameStatusCode.MESSAGE_BOSS_NOTNEEDHELP);
    }

    private void S2C_MultiDungeonsToggleState(System.IO.BinaryReader ios)
    {
    }

    /// <summary>
    /// Re-syncs after an area change: it refreshes each listed player and places the area's events.
    /// </summary>
    private void S2C_MultiDungeonsAreaInfo(System.IO.BinaryReader ios)
    {
        LogListener.Log("服务器消息 S2C_MultiDungeonsAreaInfo");
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsAreaInfo da = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsAreaInfo(ios);

        SetCurrentGid(da.GIdx);

        for (int i = 0; i < da.PlayerList.Length; ++i)
        {
            RefreshPlayerList(da.PlayerList[i]);
        }

        for (int i = 0; i < da.EventGrounds.Count; ++i)
        {
            WelbeDex.Classes.DataDesc.Serialize.Ground ground = da.EventGrounds[i];
            // unlockToggle is false, so toggle events in the new area start locked. The drop-in
            // animation plays because playerAnimation keeps its default of true.
            LoadEvent(ground, false);
        }

        ResetGroundPenalty();

        // An end event index above 0 is recorded and committed at once, so the reveal starts
        // immediately. Otherwise any stale record is cleared.
        if (da.EndEventIdx > 0)
        {
            UpdateEndEventInfo(da.GIdx, da.EndGroundIdx, da.EndEventIdx);
            CommitEventOver(da.EndEventIdx);
        }
        else
        {
            mEndEventInfo = null;
        }
    }

    /// <summary>
    /// When State is true, every locked toggle in the group starts unlocking.
    /// </summary>
    private void S2C_MultiDungeonsSyncAreaState(System.IO.BinaryReader ios)
    {
        LogListener.Log("服务器消息 S2C_MultiDungeonsSyncAreaState");
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsSyncAreaState da = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsSyncAreaState(ios);

        if (da.State)
        {
            StartUnlockToggleEvent(da.Gid);
        }

        if (da.EndEventIdx > 0)
        {
            // The end event is only recorded here; it is revealed the next time CommitEventOver
            // runs.
            UpdateEndEventInfo(da.EndEventGid, da.EndEventId, da.EndEventIdx);
        }
        else
        {
            mEndEventInfo = null;
        }
    }

    /// <summary>
    /// Set by the settlement packet. While it is true, ground clicks move the hero locally without
    /// telling the server and arrivals are not reported. CheckSettlementState consumes it.
    /// </summary>
    private bool mSettlementReady = false;
    /// <summary>
    /// Millisecond timestamp when the settlement pose began. Update calls Quit 3000 ms later; 0
    /// means no countdown.
    /// </summary>
    private long mSettlementTime = 0;

    private UI_AdventureSettlement_Logic mAdventureSettlementView;

    private void S2C_MultiDungeonsSettlement(System.IO.BinaryReader ios)
    {
        mSettlementReady = true;
    }

    /// <summary>
    /// Reveals an end event on a timeline. It focuses the camera on the ground and blocks input,
    /// waits 1 s, plays an effect that lasts 3 s, waits 1 s, spawns the event, waits 1 s, opens the
    /// dialogue, waits 0.2 s, then restores the camera and input. That makes about 4 s in all.
    /// </summary>
    private System.Collections.IEnumerator CreateEndEvent(int gid, int idx, WelbeDex.Classes.DataDesc.Serialize.EndEvent e)
    {
        WelbeDex.Classes.DataDesc.Serialize.BaseEvent ev = WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EventFetcher.GetEventCopy(e.TriggerEventIdx);
        // If the follow-up event is missing, only the dialogue opens and the camera is never
        // locked.
        if (ev == null)
        {
            LogListener.LogError("EndEvent的后续事件不存在，ID = " + e.TriggerEventIdx);
            GUIBridge.Instance.OpenDialogueUI(e.TriggerDialogIdx, null);
            yield break;
        }

        // Looks up the scene ground for this group and index. It exits before any camera lock if
        // the lookup fails.
        WelbeDex.Classes.DataDesc.Serialize.Ground ground = GetGround(gid, idx);
        if (ground == null)
        {
            LogListener.LogError("查找 Ground 失败， gid = " + gid + ", idx = " + idx);
            yield break;
        }

        GameCamera.Instance.FocusOnTarget(ground.Position);
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;

        yield return new UnityEngine.WaitForSeconds(1f);

        UnityEngine.GameObject endEventEffect = GUIBridge.Instance.CreatEffect("Fx_treasurepoint_start");
        if (endEventEffect != null)
        {
            endEventEffect.transform.position = ground.Position;
            UnityEngine.Object.Destroy(endEventEffect, 3);
        }

        yield return new UnityEngine.WaitForSeconds(1f);

        // Calls the overload that builds the event's ground object and behaviour at the ground
        // position.
        CreateEndEvent(gid, idx, ground.Position, ev);
        // Stored on the ground so later code sees the new event there.
        ground.GroundEvent = ev;

        yield return new UnityEngine.WaitForSeconds(1f);

        GUIBridge.Instance.OpenDialogueUI(e.TriggerDialogIdx, null);
        yield return new UnityEngine.WaitForSeconds(0.2f);

        GameCamera.Instance.ResetCamera(false, 0);
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        ResetGroundPenalty();

        yield return new UnityEngine.WaitForSeconds(0.8f);
    }

    /// <summary>
    /// Only portal, warrior, chest, heirloom and monster events receive a behaviour, which is
    /// initialised and cached under idx. Any other type gets just its ground object.
    /// </summary>
    private void CreateEndEvent(int gid, int idx, UnityEngine.Vector3 pos, WelbeDex.Classes.DataDesc.Serialize.BaseEvent ev)
    {
        switch(ev.EventType)
        {
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TRANSMITPORTAL:
            {
                ev.InitGround(gid, idx, pos);

                MultiTransmitPortalEventBehaviour eb = ev.Ground.AddComponent<MultiTransmitPortalEventBehaviour>() as MultiTransmitPortalEventBehaviour;
                eb.Init(idx, gid, ev, this);
                // Portals show the boss tips instead of calling Visible.
                eb.ActiveBossTips();
                
                ev.EventBehaviour = eb;
                CacheEventBehaviour (idx, eb);
            }
            break;

            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.WARRIOR:
            {
                ev.InitGround (gid, idx, pos);

                MultiWarriorEventBehaviour eb = ev.Ground.AddComponent<MultiWarriorEventBehaviour>() as MultiWarriorEventBehaviour;
                eb.Init (idx, gid, ev, this);
                eb.Visible ();

                ev.EventBehaviour = eb;
                CacheEventBehaviour (idx, eb);
            }
        	break;

            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.CHEST:
            {
                ev.InitGround(gid, idx, pos);

                MultiChestEventBehaviour eb = ev.Ground.AddComponent<MultiChestEventBehaviour>() as MultiChestEventBehaviour;
                eb.Init(idx, gid, ev, this);
                eb.Visible();

                ev.EventBehaviour = eb;
                CacheEventBehaviour(idx, eb);
            }
            break;

            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.HEIRLOOM:
            {
                ev.InitGround(gid, idx, pos);

                MultiHeirloomEventBehaviour eb = ev.Ground.AddComponent<MultiHeirloomEventBehaviour>() as MultiHeirloomEventBehaviour;
                eb.Init(idx, gid, ev, this);
                eb.Visible();

                ev.EventBehaviour = eb;
                CacheEventBehaviour(idx, eb);
            }
            break;

            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.MONSTER:
            {
                ev.InitGround(gid, idx, pos);

                MultiMonsterEventBehaviour eb = ev.Ground.AddComponent<MultiMonsterEventBehaviour>() as MultiMonsterEventBehaviour;
                eb.Init(idx, gid, ev, this);
                eb.Visible();

                ev.EventBehaviour = eb;
                CacheEventBehaviour(idx, eb);
            }
            break;

            default: ev.InitGround(gid, idx, pos); break;
        }

        // In every case the new ground object is moved under the helper's event node.
        ev.Ground.transform.SetParent(mAppHelper.EventNode);
    }

    /// <summary>
    /// Closes every view this app opened before base.OnDestroy runs, then notifies the guide. The
    /// guide step is skipped when the bridge or its guide is already gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mAdventureSettlementView != null)
        {
            mAdventureSettlementView.ClosedUI(1);
            mAdventureSettlementView = null;
        }

        if (mMultiDungeonsView != null)
        {
            mMultiDungeonsView.ClosedUI(1.0f);
            mMultiDungeonsView = null;
        }

        if (mSceneTips != null)
        {
            mSceneTips.ClosedUI(0);
            mSceneTips = null;
        }

        if (mTreasureCollectAll != null)
        {
            mTreasureCollectAll.ClosedUI(1);
            mTreasureCollectAll = null;
        }

        LightGroup = null;
        MainScene = null;
        BattleScene = null;

        base.OnDestroy();

        if (AppBridge.Instance != null && AppBridge.Instance.GuideBridge != null)
        {
            AppBridge.Instance.GuideBridge.OnCloseApp();
        }
    }

    /// <summary>
    /// Calls StartUnlock on every locked toggle in the group.
    /// </summary>
    private void StartUnlockToggleEvent(int gid)
    {
        System.Collections.Generic.List<MultiToggleEventBehaviour> lockedToggles = GetLockedToggleEvents(gid);
        for (int i = 0; i < lockedToggles.Count; i++)
        {
            lockedToggles[i].StartUnlock();
        }
    }

    /// <summary>
    /// Runs when the settlement screen is confirmed, or directly when that screen fails to load.
    /// The message collider is enabled for 2 s while chapter info is requested, and the reply takes
    /// the player to the world map.
    /// </summary>
    private void _OnConfirmExitDelegate(UnityEngine.GameObject btn)
    {
        SceneBridge.LastScene = SceneBridge.MultiDungeons;

        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);

        NetworkApp.Instance.SendMessage(
            WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.ChapterInfo());
    }

    /// <summary>
    /// Adds every loot entry of the chest through the index and amount overload.
    /// </summary>
    public void AddDropList(WelbeDex.Classes.DataDesc.Serialize.Chest drops)
    {
        for (int i = 0; i < drops.Loots.Length; ++i)
        {
            AddDropList(drops.Loots[i].Idx, drops.Loots[i].Amount);
        }
    }

    /// <summary>
    /// Only item goods count, and soulstone items are left out. Repeated indices add up; for
    /// example, amount 2 and then 3 for the same index store 5.
    /// </summary>
    public void AddDropList(int idx, int amount)
    {
        WelbeDex.Classes.DataDesc.Serialize.Goods rg = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(idx);
        if (rg != null && rg is WelbeDex.Classes.DataDesc.Serialize.Item && ((WelbeDex.Classes.DataDesc.Serialize.Item)rg).IType != WelbeDex.Classes.DataDesc.Serialize.Item.Type.SOULSTONE)
        {
            // The amount is written onto the fetched goods object before being read back as the
            // value to add.
            rg.Count = amount;
            if (mDropList.ContainsKey(rg.Idx))
            {
                mDropList[rg.Idx] += rg.Count;
            }
            else
            {
                mDropList.Add(rg.Idx, rg.Count);
            }
        }
    }

    /// <summary>
    /// True once server time reaches the gift cooldown stamp.
    /// </summary>
    public bool CanSendGift
    {
        get { return GameClient.ServerTime >= mGiftCDTime; }
    }
    
    private void S2C_MultiDungeons_LiWuTaiPinFan(int statusCode)
    {
        // Server time minus the cooldown stamp, formatted as mm:ss and inserted into the status
        // tip.
        long diffTimeValue = GameClient.ServerTime - this.mGiftCDTime;
        string diffTime = TUtils.FormatTime(diffTimeValue, "mm:ss");
        GUIBridge.ShowSystemTipsWithNetStatusCode(statusCode, diffTime);
    }

    private void S2C_MultiDungeonsLogout(System.IO.BinaryReader ios)
    {
        var logout = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsLogout(ios);
    }

    /// <summary>
    /// Ends the local session: it closes the dungeon UI, hides the top bar, stops the hero and
    /// blocks gestures, then opens the settlement view with the start time and drops. If that view
    /// cannot load, it goes straight to the exit confirm.
    /// </summary>
    private void Logout()
    {
        if (mMultiDungeonsView != null)
        {
            mMultiDungeonsView.ClosedUI(1.0f);
            mMultiDungeonsView = null;
        }

        if (mSceneTips != null)
        {
            mSceneTips.ClosedUI(0);
            mSceneTips = null;
        }

        if (mTreasureCollectAll != null)
        {
            mTreasureCollectAll.ClosedUI(1);
            mTreasureCollectAll = null;
        }

        GUIBridge.Instance.TopController.MyVeiw.HideUI();

        (mHeroController as MultiDungeonsController).ForbitMove();

        GameCamera.Instance.IfForbitGestureControl = true;

        UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureSettlement, GUIBridge.UI_Root);
        if (go != null)
        {
            mAdventureSettlementView = go.AddComponent<UI_AdventureSettlement_Logic>();

            mAdventureSettlementView.OpenUI(true, mStartTime, mDropList, _OnConfirmExitDelegate);
        }
        else
        {
            _OnConfirmExitDelegate(null);
        }
    }

    /// <summary>
    /// Clicks closer than 0.1 units to the hero are ignored. Otherwise the hero starts moving
    /// locally at once, and the server is told only while no settlement is pending.
    /// </summary>
    protected override void OnClickGround(UnityEngine.Vector3 targetPos)
    {
        if (UnityEngine.Vector3.Distance(targetPos, mHeroController.transform.position) < 0.1f)
        {
            return;
        }

        GameCamera.Instance.FollowMode = true;

        OnStartMove(PlayerPrefsBridge.Instance.PlayerIdx, targetPos, true);

        if (mSettlementReady)
        {
            return;
        }

        NetworkApp.Instance.SendMessage(
            WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsStartMove(targetPos));
    }

    /// <summary>
    /// Reports arrival together with the position of the event the hero was heading for. The order
    /// of the return checks means neither the settlement state nor a lurker event sends anything.
    /// </summary>
    public override void PlayerArrivedTargetPos(UnityEngine.Vector3 targetPos)
    {
        ElvaZoEngine.Utils.TLog.Trace("到达指定位置", "targetPos = {0} | eventPos = {1}",
            targetPos.ToString(), mWillTriggerEventPosition.ToString());

        (mHeroController as MultiDungeonsController).RecoverMove(false);

        // 结算场景不进入地块
        if (mSettlementReady)
        {
            return;
        }

        // 库洛魔事件
        if (IsInLurkerEvent)
        {
            return;
        }

        NetworkApp.Instance.SendMessage(
        WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsResetMove(targetPos, mWillTriggerEventPosition));

        // Reset to (-2000, 0, -2000) after sending, so the same event position is not reported
        // again on a later arrival.
        mWillTriggerEventPosition = new UnityEngine.Vector3(-2000, 0, -2000);
    }

    /// <summary>
    /// Moves another player's avatar. Echoes of the local player's own move are ignored, as are
    /// unknown player indices.
    /// </summary>
    private void S2C_MultiDungeonsStartMove(System.IO.BinaryReader ios)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsStartMove indp = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsStartMove(ios);

        if (indp.S_PlayerIdx == PlayerPrefsBridge.Instance.PlayerIdx || !mPlayerList.ContainsKey(indp.S_PlayerIdx))
        {
            return;
        }
        OnStartMove(indp.S_PlayerIdx, indp.Position, false);
    }

    /// <summary>
    /// A server correction for the local hero only. The path is stopped first so the controller
    /// does not keep walking from the old route after the position is set.
    /// </summary>
    private void S2C_MultiDungeonsResetMove(System.IO.BinaryReader ios)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsResetMove indp = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsResetMove(ios);

        if (indp.S_PlayerIdx == PlayerPrefsBridge.Instance.PlayerIdx)
        {
            MultiDungeonsController noc = mHeroController as MultiDungeonsController;

            noc.StopPath();

            noc.transform.position = indp.S_Position;

            GameCamera.Instance.FocusOnTarget(indp.S_Position);
        }
    }

    /// <summary>
    /// Looks up the cached behaviour by ground index. For the local player's own trigger, the event
    /// begins only in the NOT_TRIGGER or FREQUENCY state, while the attack animation plays in every
    /// case. For other players, small and chest events register the event message.
    /// </summary>
    private void S2C_MultiDungeonsTriggerEvent(System.IO.BinaryReader ios)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsTriggerEvent indp = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsTriggerEvent(ios);

        EventBehaviour eb = QueryEventBehaviour(indp.Idx);

        // Nothing happens without both the behaviour and the view; the log says which one was
        // missing.
        if (eb == null || mMultiDungeonsView == null)
        {
            if (eb == null)
                LogListener.LogError("没有找到 behaviour，idx = " + indp.Idx);
            else
                LogListener.LogError("mMultiDungeonsView = null");
            return;
        }

        int playerIdx = indp.PlayerIdx;

        LogListener.Log("S2C_MultiDungeonsTriggerEvent 被调用，initiatorId = " + playerIdx + ", playerIdx = " + mHeroController.PlayerIdx);
        if (mHeroController.PlayerIdx == playerIdx)
        {
            LogListener.Log("这是我自己触发的事件");

            if (eb.Event.State == WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EState.NOT_TRIGGER
                || eb.Event.State == WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EState.FREQUENCY)
            {
                mMultiDungeonsView.CloseInteracationManagerView();
                mMultiDungeonsView.CloseEmoctionManagerView();

                mHeroController.transform.LookAt(eb.Event.Position);
                (mHeroController as MultiDungeonsController).TriggerEvent(eb.Beging(), eb);

                mMultiDungeonsView.ShowDialogue(mHeroController, eb.Event, true);

                // Advances the guide for the event that has just begun.
                AppBridge.Instance.GuideBridge.SetCurGuide(WelbeDex.Classes.DataDesc.Serialize.Guide.TriggerType.TTYPE_MULTIDUNGEONS_BEGINGEVENT, eb.Event.Idx);
            }
            mHeroController.PlayerSprite.AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.CLOSE_ATTACK);
        }
        else
        {
            switch (eb.Event.EventType)
            {
                case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.SMALL:
                    {
                        LogListener.Log("这是其它玩家触发的 MultiSmallEventBehaviour 事件");
                        MultiSmallEventBehaviour msmallEb = eb as MultiSmallEventBehaviour;
                        msmallEb.RegisterEventMessage();
                    }
                    break;

                case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.CHEST:
                    {
                        LogListener.Log("这是其它玩家触发的 MultiChestEventBehaviour 事件");
                        MultiChestEventBehaviour mclEb = eb as MultiChestEventBehaviour;
                        mclEb.RegisterEventMessage();
                    }
                    break;
                default:
                    break;
            }
        }

        // Any trigger that gets this far closes the first-entry tips early.
        if (mSceneTips != null)
        {
            mSceneTips.ClosedUI(0);
            mSceneTips = null;
        }
    }

    private void S2C_MultiDungeonsBossWarning(System.IO.BinaryReader ios)
    {
    }

    public void AddSmallEventAnimation(string name)
    {
        mSmallEventAnimationQueue.Enqueue(name);
    }

    /// <summary>
    /// Hands out the next queued idle name and falls back to the default once the queue is empty.
    /// For example, after six calls following init, the seventh returns idle_f.
    /// </summary>
    public string GetSmallEventAnimation()
    {
        if (mSmallEventAnimationQueue.Count > 0)
        {
            return mSmallEventAnimationQueue.Dequeue();
        }
        else
        {
            return mSmallEventAniNameList[0];
        }
    }

    public string GetDefaultAnimationName()
    {
        return mSmallEventAniNameList[0];
    }

    public int GetSmallEventCount()
    {
        return mSmallEventAnimationQueue.Count;
    }

    private int mCurrentTreasureNum = 0;

    /// <summary>
    /// Stores the count and refreshes the progress display. mMultiDungeonsView must already exist.
    /// </summary>
    public void UpdateTreasureNum(int num)
    {
        mCurrentTreasureNum = num;
        mMultiDungeonsView.UpdateTreasureMapProgress(mCurrentTreasureNum, mTotalTreasureNum);
    }

    /// <summary>
    /// Switches to the battle scene: the main scene is moved away, the battle scene is shown, and
    /// the hero, UI root and resource node are hidden. Boss fights use the fixed boss music; other
    /// fights pick a random entry of DungeonsBattleBgs, which must not be empty.
    /// </summary>
    public void OnSwitchBattleScene(bool isBossBattle = false)
    {
        HideMainScene();

        BattleScene.SetActive(true);
        mHeroController.gameObject.SetActive(false);

        mUIRoot.SetActive(false);
        mResNode.SetActive(false);
        if (isBossBattle)
        {
            LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.BossBattleBg);
        }
        else
        {
            // 普通战斗的BGM随机
            LocalAppSetting.Instance.ChangeBGM(mCurrentDungeons.DungeonsBattleBgs[UnityEngine.Random.Range(0, mCurrentDungeons.DungeonsBattleBgs.Length)]);
        }
    }

    /// <summary>
    /// The main scene stays active but is moved 1000 units up, and the light layer is switched off.
    /// ShowMainScene moves it back to the origin.
    /// </summary>
    public void HideMainScene()
    {
        if (LightGroup != null)
        {
            LightGroup.SetActive(false);
        }

        MainScene.transform.position = UnityEngine.Vector3.up * 1000f;
    }

    public void ShowMainScene()
    {
        if (LightGroup != null)
        {
            LightGroup.SetActive(true);
        }
           
        MainScene.transform.position = UnityEngine.Vector3.zero;

        // Restores the dungeon's own background music after a battle.
        LocalAppSetting.Instance.ChangeBGM(DungeonsBGM);
    }

    private void _OnReqireHelpHandler(UnityEngine.GameObject go)
    {
        LogListener.Log("请求帮助");
    }

    private void _OnCancelHelpHandler(UnityEngine.GameObject go)
    {
        LogListener.Log("无需帮助");
    }

    private void S2C_MultiDungeonsPK(System.IO.BinaryReader ios)
    {
        int idx = 0;
        MultiDungeonsController cloneController = GetPlayerController(idx);
        if (cloneController != null)
        {
            cloneController.ShowPKWaitingBar();
        }
    }

    private void S2C_MultiDungeonsPKAnswer(System.IO.BinaryReader ios)
    {
        bool isAgree = false;
        int idx = 0;
        MultiDungeonsController cloneController = GetPlayerController(idx);
        if (cloneController == null)
        {
            return;
        }
        if (isAgree)
        {
            LogListener.Log("玩家" + cloneController.PlayerName + "同意了你的PK请求");
        }
        else
        {
            LogListener.Log("玩家" + cloneController.PlayerName + "拒绝了你的PK请求");
            string sysTip = "玩家" + cloneController.PlayerName + "拒绝了你的PK请求";
            GUIBridge.Instance.ShowSystemTips(UnityEngine.Vector3.zero,
                sysTip, GUIBridge.UI_Root);
        }
        cloneController.HidePKWaitingBar();
    }

    private void S2C_MultiDungeonsPKCancel(System.IO.BinaryReader ios)
    {
        int idx = 0;
        MultiDungeonsController cloneController = GetPlayerController(idx);
        if (cloneController != null)
        {
            cloneController.HidePKWaitingBar();
        }
    }

    private void S2C_MultiDungeonsPKRequire(System.IO.BinaryReader ios)
    {
        int idx = 0;
        MultiDungeonsController cloneController = GetPlayerController(idx);
        if (cloneController != null)
        {
            LogListener.Log("玩家" + cloneController.PlayerName + "向你发起了PK挑战");
        }
    }

    /// <summary>
    /// The battle root found by name in InitSceneData, or null if it was not found.
    /// </summary>
    public UnityEngine.GameObject CurrentBattleScene
    {
        get { return BattleScene; }
    }

    public string DungeonsBGM
    {
        get { return mCurrentDungeons.DungeonsBg; }
    }

    private void S2C_MultiDungeonsBossHelpMessage(System.IO.BinaryReader ios)
    {

    }

    private void S2C_MultiDungeonsRespondBossHelp(System.IO.BinaryReader ios)
    {
    }

    /// <summary>
    /// Chat lines whose display title equals the local player's name are ignored.
    /// </summary>
    private void S2C_MultiDungeonsChat(System.IO.BinaryReader ios)
    {
        WelbeDex.Classes.Net.Protocol.NetPacket.MultiDungeonsChat indp = WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsChat(ios);

        if (indp.S_DispTitle.Equals(PlayerPrefsBridge.Instance.PlayerName))
        {
            return;
        }
    }

    /// <summary>
    /// Opens the boss-help invitation panel at a fixed offset, with localised texts and accept and
    /// refuse callbacks.
    /// </summary>
    private void _OnInvitationIconClickedHandler(UnityEngine.GameObject btn)
    {
        UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_MultiDungeonsBossHelpTips, GUIBridge.UI_Root);
        if (go == null)
        {
            LogListener.LogError("加载 [" + GUIBridge.UI_MultiDungeonsBossHelpTips + "] 失败");
            return;
        }

        go.transform.localPosition = new UnityEngine.Vector3(0, -394, 0);

        UI_MultiDungeonsBossHelpTips_Logic mVew = go.AddComponent<UI_MultiDungeonsBossHelpTips_Logic>();
        if (mVew != null)
        {
            mVew.OpenUI(LTLocalization.Get(920940005), LTLocalization.Get(920940006), LTLocalization.Get(920940007), _OnAcceptBossInvitationHandler, LTLocalization.Get(920940008), _OnRefuseBossInvitationHandler);
        }
    }

    private void _OnAcceptBossInvitationHandler(UnityEngine.GameObject go)
    {
        LogListener.Log("接受帮助其它玩家");
    }

    private void _OnRefuseBossInvitationHandler(UnityEngine.GameObject go)
    {
        LogListener.Log("拒绝帮助其它玩家");
    }

    public void HideBossMissingTimeWhenBossKilled()
    {
        if (mMultiDungeonsView != null)
        {
            mMultiDungeonsView.HideBossMissingTime();
        }
    }

    /// <summary>
    /// Builds the boss area's events. For each listed entry it looks up the scene ground by gid and
    /// the entry's Idx and fetches the entry's event. Only transmit portals are created: their
    /// ground becomes mLeaveEventGround and their behaviour is cached under the area index. Entries
    /// with no ground or no event are logged and skipped.
    /// </summary>
    public WelbeDex.Classes.DataDesc.Serialize.BaseEvent InitBossAreaEvents(int gid, System.Collections.Generic.List<WelbeDex.Classes.DataDesc.Serialize.Ground> groundList)
    {
        WelbeDex.Classes.DataDesc.Serialize.BaseEvent eventBoss = null;
        for (int i = 0; i < groundList.Count; ++i)
        {
            WelbeDex.Classes.DataDesc.Serialize.Ground ground = groundList[i];
            int areaGid = ground.Idx;
            int eventIdx = ground.EventIdx;
            ground = GetGround(gid, areaGid);
            if (ground == null)
            {
                LogListener.LogError("无法获取Ground，gid = " + gid + ", idx = " + areaGid);
                continue;
            }

            WelbeDex.Classes.DataDesc.Serialize.BaseEvent be = WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EventFetcher.GetEventCopy(eventIdx);
            if (be == null)
            {
                LogListener.LogError("无法获取BaseEvent，EventIdx = " + eventIdx);
                continue;
            }

            if (be.EventType == WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TRANSMITPORTAL)
            {
                be.InitGround(gid, areaGid, ground.Position);

                mLeaveEventGround = be.Ground;

                MultiTransmitPortalEventBehaviour eb = be.Ground.AddComponent<MultiTransmitPortalEventBehaviour>() as MultiTransmitPortalEventBehaviour;
                eb.Init(areaGid, gid, be, this);
                eb.Visible();
                eb.ActiveBossLeaveTranmitPortal();

                CacheEventBehaviour(areaGid, eb);
            }
        }

        return eventBoss;
    }

    private void S2C_MultiDungeonsBossMissing(System.IO.BinaryReader ios)
    {
        GUIBridge.Instance.ShowSystemTips(UnityEngine.Vector3.zero, LTLocalization.Get(920940011),
            null, false);
    }

    private void S2C_MultiDungeonsHelpMessageCount(System.IO.BinaryReader ios)
    {
    }

    public override void SendChatMessage(string text)
    {
    }
    
    /// <summary>
    /// Sends logout to the server first, then runs the local Logout, which opens the settlement
    /// screen, and finally base.Quit. mMultiDungeonsView must be non-null here.
    /// </summary>
    public override void Quit()
    {
        mHasBossGroundLoaded = false;
        mMultiDungeonsView.HideBossMissingTime();

        NetworkApp.Instance.SendMessage(
            WelbeDex.Classes.Net.Protocol.ProtocolBridge.Instance.MultiDungeonsLogout());

        Logout();

        base.Quit();
    }

    /// <summary>
    /// Loads a newly explored group through the helper with its second flag set, caches it by
    /// layer, refreshes the map and advances the seek progress by one.
    /// </summary>
    public void ActiveGroundGroup(int groundGroupLayer, WelbeDex.Classes.DataDesc.MultiDungeonsMSG[] heroList, System.Collections.Generic.List<WelbeDex.Classes.DataDesc.Serialize.Ground> EventGrounds)
    {
        WelbeDex.Classes.DataDesc.Serialize.GroundGroup gg = GetGroundGroup(groundGroupLayer);
        if (gg != null)
        {
            mAppHelper.Load(gg, true);
            CacheGroundGroup(groundGroupLayer, gg);
        }

        RefreshMap();

        mSeekedGroupCount++;
        mMultiDungeonsView.UpdateSeekProgress(mSeekedGroupCount);
    }
    
    /// <summary>
    /// Creates the scene object for a ground's event and adds the matching behaviour. Warrior and
    /// boss share one behaviour; traps split into frozen and ifrit. An unknown type or trap subtype
    /// logs an error and returns, leaving the ground object without a behaviour.
    /// </summary>
    private void LoadEvent(WelbeDex.Classes.DataDesc.Serialize.Ground ground, bool unlockToggle, bool playerAnimation = true)
    {
        WelbeDex.Classes.DataDesc.Serialize.BaseEvent ev = WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EventFetcher.GetEventCopy(ground.EventIdx);
        if(ev == null)
        {
            LogListener.LogError("EventIdx = " + ground.EventIdx + " GroundEvent 为空，非法！！");
            return;
        }

        // The ground object is created and parented before the switch, so every case can attach
        // components to ev.Ground.
        ev.InitGround(ground.GId, ground.Idx, ground.Position);
        ev.Ground.transform.SetParent(mAppHelper.EventNode);

        switch(ev.EventType)
        {
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.CHEST: ev.EventBehaviour = ev.Ground.AddComponent<MultiChestEventBehaviour>() as MultiChestEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.MONSTER: ev.EventBehaviour = ev.Ground.AddComponent<MultiMonsterEventBehaviour>() as MultiMonsterEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.SMALL: ev.EventBehaviour = ev.Ground.AddComponent<MultiSmallEventBehaviour>() as MultiSmallEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TOGGLE: ev.EventBehaviour = ev.Ground.AddComponent<MultiToggleEventBehaviour>() as MultiToggleEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TRANSMITPORTAL: ev.EventBehaviour = ev.Ground.AddComponent<MultiTransmitPortalEventBehaviour>() as MultiTransmitPortalEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.WARRIOR:
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.BOSS: ev.EventBehaviour = ev.Ground.AddComponent<MultiWarriorEventBehaviour>() as MultiWarriorEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TENT: ev.EventBehaviour = ev.Ground.AddComponent<MultiTentEventBehaviour>() as MultiTentEventBehaviour; break;
            // No behaviour is attached here. The coroutine later builds the real follow-up event
            // with its own behaviour.
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.END:
                {
                    WelbeDex.Classes.DataDesc.Serialize.EndEvent endEvent = ev as WelbeDex.Classes.DataDesc.Serialize.EndEvent;
                    if (endEvent != null)
                    {
                        StartCoroutine(CreateEndEvent(ground.GId, ground.Idx, endEvent));
                    }
                }
                break;

            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.CARD: ev.EventBehaviour = ev.Ground.AddComponent<MultiCardEventBehaviour>() as MultiCardEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.BAT: ev.EventBehaviour = ev.Ground.AddComponent<MultiShootBatEventBehaviour>() as MultiShootBatEventBehaviour; break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TRAP:
                {
                    WelbeDex.Classes.DataDesc.Serialize.TrapEvent trapEvent = ev as WelbeDex.Classes.DataDesc.Serialize.TrapEvent;
                    if (trapEvent.Type == WelbeDex.Classes.DataDesc.Serialize.TrapEvent.TEType.FROZEN)
                    {
                        ev.EventBehaviour = ev.Ground.AddComponent<MultiFrozenEventBehaviour>() as MultiFrozenEventBehaviour; 
                    }
                    else if (trapEvent.Type == WelbeDex.Classes.DataDesc.Serialize.TrapEvent.TEType.IFRIT)
                    {
                        ev.EventBehaviour = ev.Ground.AddComponent<MultiLurKerEventBehaviour>() as MultiLurKerEventBehaviour;
                    }
                    else
                    {
                        LogListener.LogError("Trap 事件类型错误：" + trapEvent.Type);
                        return;
                    }
                }
                break;
            case WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.CHESTMONSTER: ev.EventBehaviour = ev.Ground.AddComponent<MultiChestMonsterEventBehaviour>() as MultiChestMonsterEventBehaviour; break;
            default:
                {
                    ElvaZoEngine.Utils.TLog.Error("未找到事件:{0}", ev.EventType);
                }
                return;
        }

        // END events are skipped because their EventBehaviour was never set in the switch.
        if (ev.EventType != WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.END)
        {
            ev.EventBehaviour.Init(ground.Idx, ground.GId, ev, this);
            ev.EventBehaviour.Visible();

            ground.GroundEvent = ev;

            CacheEventBehaviour(ground.Idx, ev.EventBehaviour);
        }

        // Toggles either begin unlocking or are locked, according to the flag from the caller;
        // small events start their cover animation.
        if (ev.EventType == WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.TOGGLE)
        {
            MultiToggleEventBehaviour tebh = ev.EventBehaviour as MultiToggleEventBehaviour;
            if (unlockToggle)
            {
                tebh.StartUnlock();
            }
            else
            {
                tebh.Lock();
            }
        }
        else if (ev.EventType == WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EType.SMALL)
        {
            MultiSmallEventBehaviour sebh = ev.EventBehaviour as MultiSmallEventBehaviour;
            sebh.StartCoverAnimation();
        }

        // Drops the event into place: it starts 12.5 units above and tweens down over 1 s with a
        // bounce ease, after a random delay of 0.5 to 0.8 s so several events do not land
        // together.
        if (playerAnimation)
        {
            UnityEngine.Vector3 formPosition = ev.Ground.transform.position + UnityEngine.Vector3.up * 12.5f;
            UnityEngine.GameObject createItemObj = ev.Ground;
            float random = UnityEngine.Random.Range(0.5f, 0.8f);
            System.Collections.Hashtable arg = new System.Collections.Hashtable();
            arg.Add("position", formPosition);
            arg.Add("time", 1f);
            arg.Add("delay", random);
            arg.Add("easetype", iTween.EaseType.easeOutBounce);
            iTween.MoveFrom(createItemObj, arg);
        }
    }

    
    public int CurrentTreasureNum
    {
        get { return mCurrentTreasureNum; }
        set { mCurrentTreasureNum = value; }
    }

    /// <summary>
    /// A new record replaces any earlier one, so only the last announced end event is kept.
    /// </summary>
    private void UpdateEndEventInfo(int gid, int idx, int eid)
    {
        mEndEventInfo = new EndEventInfo();
        mEndEventInfo.gid = gid;
        mEndEventInfo.idx = idx;
        mEndEventInfo.eid = eid;
    }

    /// <summary>
    /// Closes the begin-event guide step. With a pending end event not yet shown, it blocks taps
    /// and opens the treasure-collect UI, whose callback is ShowEndEvent; if the UI cannot be made,
    /// it calls ShowEndEvent directly. With nothing pending it checks for a pending settlement
    /// instead.
    /// </summary>
    public void CommitEventOver(int eid)
    {
        AppBridge.Instance.GuideBridge.OnCloseFunction(WelbeDex.Classes.DataDesc.Serialize.Guide.TriggerType.TTYPE_MULTIDUNGEONS_BEGINGEVENT, eid);

        if (mEndEventInfo != null)
        {
            if (mHasEndEvent)
                return;

            GameCamera.Instance.ForbitTap = true;

            UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync("UI_TreasureCollectAll", GUIBridge.UI_Root);
            if (go == null)
            {
                ShowEndEvent(null);
                LogListener.LogError("生成EndEvent失败，没有UI!");
                return;
            }

            mTreasureCollectAll = go.AddComponent<UI_TreasureCollectAll_Logic>();
            if (mTreasureCollectAll != null)
            {
                mTreasureCollectAll.OpenUI(ShowEndEvent);
            }
            else
            {
                ShowEndEvent(null);
            }

            mHasEndEvent = true;
        }
        else
        {
            CheckSettlementState();
            
        }
    }

    /// <summary>
    /// One-shot: it clears the ready flag and stamps mSettlementTime, which starts Update's 3 s
    /// quit countdown. If a controller exists it turns the hero to face 180°, plays the two
    /// animations, moves the camera in to 70% of the initial distance (for example 20 becomes 14)
    /// and hides the UI.
    /// </summary>
    public void CheckSettlementState()
    {
        if (mSettlementReady)
        {
            GameCamera.Instance.ForbitTap = true;

            GameCamera.Instance.IfForbitGestureControl = true;

            mSettlementReady = false;
            mSettlementTime = TUtils.CurrentTimeMillis;

            if (this.Controller != null)
            {
                this.Controller.transform.rotation = UnityEngine.Quaternion.Euler(0, 180, 0);

                MultiDungeonsController mdg = this.Controller as MultiDungeonsController;
                mdg.PlayerSprite.AnimationPlay(WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.IDLE, WelbeDex.Classes.DataDesc.Serialize.Hero.AnimationName.CLOSE_ATTACK);

                float distance = GameCamera.Instance.InitialDistance * 0.7f;

                GameCamera.Instance.FocusObject(this.Controller.transform.position, distance);

                mMultiDungeonsView.HideUI(false);
            }
        }
    }

    /// <summary>
    /// Starts the end-event reveal coroutine from the stored record, with the event's position
    /// zeroed first. The record is cleared either way, so a second call only logs an error. If the
    /// event cannot be fetched, taps are unblocked again.
    /// </summary>
    private void ShowEndEvent(UnityEngine.GameObject btn)
    {
        if (mEndEventInfo == null)
        {
            ElvaZoEngine.Utils.TLog.Error("end事件为空或已触发！无法继续触发！");
            return;
        }

        WelbeDex.Classes.DataDesc.Serialize.EndEvent endEvent = WelbeDex.Classes.DataDesc.Serialize.BaseEvent.EventFetcher.GetEventCopy(mEndEventInfo.eid) as WelbeDex.Classes.DataDesc.Serialize.EndEvent;
        if (endEvent != null)
        {
            endEvent.Position = UnityEngine.Vector3.zero;
            StartCoroutine(CreateEndEvent(mEndEventInfo.gid, mEndEventInfo.idx, endEvent));
        }
        else
        {
            GameCamera.Instance.ForbitTap = false;
        }
        mEndEventInfo = null;

        if (mTreasureCollectAll != null)
        {
            mTreasureCollectAll.ClosedUI(0);
            mTreasureCollectAll = null;
        }
    }

    /// <summary>
    /// Runs two millisecond timers. Because of the else-if, the settlement countdown is checked
    /// only when no tips timer is active. For example, a settlement stamped at t and no tips gives
    /// Quit at t + 3000.
    /// </summary>
    private void Update()
    {
        if (mSceneStartTime > 0)
        {
            if (TUtils.CurrentTimeMillis - mSceneStartTime >= 4000)
            {
                if (mSceneTips != null)
                {
                    mSceneTips.ClosedUI(0);
                    mSceneTips = null;
                }
                mSceneStartTime = 0;
            }
        }
        else if (mSettlementTime > 0)
        {
            if (TUtils.CurrentTimeMillis - mSettlementTime >= 3000)
            {
                mSettlementTime = 0;

                // The camera returns to the distance it had before the settlement zoom, before
                // Quit runs.
                GameCamera.Instance.ResetCamera(false, GameCamera.Instance.PreDistance);

                this.Quit();
            }
        }
    }

    public bool HasBossGroupLoaded
    {
        get { return mHasBossGroundLoaded; }
        set
        {
            mHasBossGroundLoaded = value;
        }
    }

    /// <summary>
    /// Destroys the boss ground object if one is held and clears the reference.
    /// </summary>
    public void DestroyBossEvent()
    {
        if (mBossEventGround != null)
        {
            UnityEngine.Object.Destroy(mBossEventGround);
            mBossEventGround = null;
        }
    }

    public void SendLogoutBossAreanMessage()
    {
    }

    public void SetCurrentGid(int gid)
    {
    }

    /// <summary>
    /// The view is created only once, and its object becomes mUIRoot, which OnSwitchBattleScene
    /// hides. The treasure map is shown only when the dungeon has fragments, and the top bar is
    /// refreshed on every call.
    /// </summary>
    public void OpenDungensUI()
    {
        if (mMultiDungeonsView == null)
        {
            UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_MultiDungeons, GUIBridge.UI_Root);
            if (go == null)
            {
                LogListener.LogError("加载 [" + GUIBridge.UI_MultiDungeons + "] 失败");
                return;
            }
            mUIRoot = go;
            mMultiDungeonsView = go.AddComponent<UI_MultiDungeons_Logic>();
            mMultiDungeonsView.OpenUI(mTitle,
                new int[] { mCurrentTreasureNum, mTotalTreasureNum }, 0, 0,
                null,
                null,
                mHeroController,
                mPlayerList,
                mCurrentPlayerData,
                mNetPlayerDatas,
                _OnOpenMailUIDelegate);
        }

        mMultiDungeonsView.ShowTreasureMap(mTotalTreasureNum > 0);

        ShowTopView();

        GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }

    /// <summary>
    /// Shows a floating experience popup over the hero's anchor point and a level-up effect. The
    /// first two entries from GetHeroOriLvAndExp are passed alongside the hero's current Level and
    /// Exp. It returns early when the hero or the popup cannot be found. The popup is destroyed
    /// after 3 s and the effect after 4 s.
    /// </summary>
    public void ShowExpAni(int addExp)
    {
        WelbeDex.Classes.DataDesc.Serialize.Hero h = PlayerPrefsBridge.Instance.GetHeroById(this.Controller.PlayerSprite.Idx);
        if (h == null)
        {
            return;
        }

        UnityEngine.GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, Controller.PlayerSprite.transform.parent);
        if (go == null)
        {
            return;
        }

        go.transform.position = this.Controller.PlayerSprite.AnchorTemplate[1].AnchorPoint.position;

        SceneUI_Logic sceneUI = go.AddComponent<SceneUI_Logic>();
        int[] heroLvAndExp = WelbeDex.Classes.Utils.GameUtils.GetHeroOriLvAndExp(h,addExp);       
        sceneUI.AddHeroExp(h.Idx, heroLvAndExp[0], h.Level, heroLvAndExp[1], h.Exp, addExp, null);
        UnityEngine.GameObject FxGo = GUIBridge.Instance.CreatEffect("Fx_scene_levelup", this.Controller.transform.position, UnityEngine.Quaternion.identity, Controller.transform);
        if (FxGo != null)
        {
            UnityEngine.Object.Destroy(FxGo, 4);
        }

        FxGo = null;

        UnityEngine.Object.Destroy(go, 3.0f);
    }
}
