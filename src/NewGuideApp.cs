/*
 * Runs the tutorial's walk-up phase and then hands over to a scripted battle. OnLevelLoaded spawns
 * the hero at the entrance and keeps it still. It builds the pathfinding graph, attaches a follow
 * camera, hides the battle scene and opens the prologue UI. From there, dialogue callbacks chain
 * the flow: the prologue leads to GreetingConversation, then the first dialogue, then GuideMove,
 * which lets the hero walk. Update turns held clicks into path requests, while the public tunnel,
 * camera and boss methods move the hero toward mBossPoint and steer the camera. The boss dialogue
 * calls EnterBattle, which flies the camera along a path, swaps the main scene for the battle root
 * and starts NewGuideBattleApp.
 */
using WelbeDex.Classes.DataDesc;
using UnityEngine;
using ElvaZoEngine.Net;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using Pathfinding;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.UI.OnFight;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Public;

public class NewGuideApp : BaseApp
{
    /// <summary>
    /// The spawned hero, parented under mResNode and destroyed in OnDestroy.
    /// </summary>
    private GameObject mPlayer;
    //摄像机
    private GameCamera mFollowCamera;
    //资源缓存
    public GameObject mResNode;

    /// <summary>
    /// Cached from Camera.main at load, and used for click raycasts and the snap in
    /// ChangeCameraRotation.
    /// </summary>
    private Camera mMainCamera;
    /// <summary>
    /// Added to mPlayer at most once; every move goes through its Seeker, Walk, StopPlayer and move
    /// lock.
    /// </summary>
    private NewGuideHeroController mHeroController;
    private Vector3 mHeroDestination;    

    /// <summary>
    /// Dialogue ids in play order: index 0 opens after the prologue and index 1 before the boss
    /// fight, so both dialogue methods need OnLevelLoaded to have run first.
    /// </summary>
    private List<int> mConversationList;

    /// <summary>
    /// Non-null only from a successful prologue open until GreetingConversation closes and clears
    /// it.
    /// </summary>
    private UI_Prologue_Logic mPrelogueView;

    //战斗场景
    private NewGuideBattleApp battleApp;
    //战斗阶段
    private bool mIsBattle = false;
    //PVE战斗场景根节点
    private GameObject mBattleRoot;

    private GameObject mMainScene;
    /// <summary>
    /// Target for the tunnel walk and the slow-down; with the hero's position it also gives the
    /// centre of the battle camera path.
    /// </summary>
    private Vector3 mBossPoint;

    /// <summary>
    /// The resource node must exist before OnLevelLoaded spawns the hero under it. The SDK calls
    /// are skipped when no SDK bridge is set.
    /// </summary>
    protected override void Awake()
    {
        mResNode = new GameObject("ResNode");
        // 发送新手引导开始消息
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("EnterNewGuide");
            // CROSS PLATFORM get player idx
            AppBridge.Instance.SDKBridge.UserGuide(PlayerPrefsBridge.Instance.PlayerIdx, false);
        }
    }

    public override void OnLevelLoaded(GameObject root, IPacket msg)
    {
        base.OnLevelLoaded(root, msg);
        // 第二次进入新手关卡的时候不进入,bbloadlevel,所以在此stop
        LocalAppSetting.Instance.StopBGM();

        // Set before any walk or the battle camera path reads it.
        mBossPoint = new Vector3(70.0f, 0.0f, 0.0f);
        mMainScene = GameObject.Find("MainScene");

        Transform heroPos = mMainScene.transform.Find("GroundLayer").Find("XZ_KD_gezi_rukou");
        // Copies the hero template by id; its ResName picks the prefab spawned under mResNode.
        Hero hero = Hero.HeroFetcher.GetHeroCopy(110003005);
        mPlayer = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.ResName, mResNode.transform);

        mPlayer.transform.localScale = Vector3.one;
        mPlayer.transform.position = heroPos.position;
        // Turns the hero 90 degrees about Y so it faces along +X.
        mPlayer.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
        GameUtils.ActiveHeroQualityEffect(mPlayer, hero);

        //创建一个zhizhudingwei,播放蜘蛛动作
        GameObject zhizhu = GameObject.Find("zhizhudingwei");
        // The spider is spawned only when the scene has its placeholder object.
        if (zhizhu != null)
        {
            GameObject zhizhuRes = AssetsBridge.Instance.ImmediateSpawn<GameObject>("arachne", zhizhu.transform);
        }

        if (mHeroController == null)
        {
            mHeroController = mPlayer.AddComponent<NewGuideHeroController>();
        }

        mHeroController.InitPlayer(this);
        // 由于奇怪的剧情顺序我们先不初始化然后播剧情顺序，这样剧情播前英雄是停留在原地了
        // 在剧情结束的时候 我们调用 英雄的移动代码开始移动
        mHeroController.ForbitMove();

        // Builds the A* graph before Update can turn any click into a path request.
        mHeroController.Astar.Scan();

        mConversationList = new List<int>();
        mConversationList.Add(210000001);
        mConversationList.Add(210000002);

        mMainCamera = Camera.main;

        mFollowCamera = mMainCamera.gameObject.AddComponent<GameCamera>();

        Vector3 followOffset1 = new Vector3(0.21f, 18.0f, -7.5f);
        // Passes the offset relative to the hero, so the hero's position is subtracted. For
        // example, a hero at (2,0,5) gives (-1.79,18,-12.5).
        mFollowCamera.InitFollowCamera(mMainCamera, mMainCamera.fieldOfView, mPlayer, followOffset1 - mPlayer.transform.position, new Vector3(60.0f, 45.0f, 0.0f));

        mBattleRoot = GameObject.Find("BattleScene");
        if (null != mBattleRoot)
        {
            // The battle root stays hidden until _EnterBattle activates it. Its lightmap child is
            // switched on now but only shows once the root is active.
            mBattleRoot.SetActive(false);

            // 主动加载战斗场景的光照贴图.
            PrefabLightmapData plm = mBattleRoot.GetComponentInChildren<PrefabLightmapData>(true);
            if (null != plm)
            {
                plm.gameObject.SetActive(true);
            }
        }
        else
        {
            LogListener.LogError("查找BattleScene失败！BattleScene为空！");
        }

        // The prologue opens only once. mAppLoaded is set only when the UI actually opened, and
        // the prologue button is wired to GreetingConversation.
        if (null == mPrelogueView)
        {
            GameObject UIProlongue = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Prologue, GUIBridge.UI_Root);
            if (null != UIProlongue)
            {
                LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.StartAnimationBg);
                mPrelogueView = UIProlongue.AddComponent<UI_Prologue_Logic>();
                mPrelogueView.OpenUI(GreetingConversation);
                mAppLoaded = true;
            }
        }
    }

    // 角色到位开始移动
    private void ShowHeroAndStartMove()
    {
        StartCoroutine(ShowAndStartMoveAnimation());
    }

    // 动画播放完开始移动
    System.Collections.IEnumerator ShowAndStartMoveAnimation()
    {
        // The hero plays its entrance while moves stay forbidden for the 3-second wait, then
        // RecoverMove unlocks them.
        mPlayer.SetActive(true);
        mHeroController.PlayerEntrance();
        yield return new WaitForSeconds(3.0f);
        mHeroController.RecoverMove();
    }

    protected override void Update()
    {
        // GetMouseButton is true on every frame the button is held, so a held press re-requests a
        // path each frame. Presses over the UI are ignored.
        if (Input.GetMouseButton(0) && !UICamera.isOverUI)
        {
            RaycastHit rayInfo;
            // Only hits within 200 units that pass layer mask 1024 count.
            if (Physics.Raycast(mMainCamera.ScreenPointToRay(Input.mousePosition), out rayInfo, 200.0f,
                                1024))
            {
                OnHeroMove(rayInfo);
            }
        }
    }

    /// <summary>
    /// Aims at the centre of the clicked collider's object, not the hit point. The object named
    /// HS_pingtai is replaced by a fixed point.
    /// </summary>
    public void OnHeroMove(RaycastHit hit)
    {
        Vector3 pos = hit.collider.transform.position;

        if (hit.collider.gameObject.name == "HS_pingtai")
        {
            pos = new Vector3(8.0f, 0.0f, 38.0f);
        }

        // The Seeker computes the path and delivers it to the controller's OnCalcutePath callback,
        // which does the actual moving.
        mHeroController.Seeker.StartPath(mHeroController.transform.position, pos,
                                                     mHeroController.OnCalcutePath);
        mHeroDestination = pos;
    }

    /// <summary>
    /// Called when the boss dialogue closes. The SDK message is optional, but the log record is
    /// always sent before the camera flight starts.
    /// </summary>
    public void EnterBattle(GameObject btn)
    {
        // 发送新手引导移动结束
        if (AppBridge.Instance.SDKBridge != null)
        {
            AppBridge.Instance.SDKBridge.SendCyvaRixMessgae("MoveGuideOver");
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("EnterNewGuideBoss",string.Empty));
        StartCoroutine(_EnterBattle());
    }

    System.Collections.IEnumerator _EnterBattle()
    {
        if (null != mFollowCamera)
        {
            // Stops iTween first so no running tween drives the camera after the follow camera is
            // removed.
            iTween.Stop(mFollowCamera.gameObject);
            mFollowCamera.enabled = false;
            Destroy(mFollowCamera);
        }

        Camera mainCamera = Camera.main;
        Vector3 dungeonsCameraPos = mainCamera.transform.position;
        GameObject cameraPathPrefab =
        (GameObject)AssetsBridge.Instance.LoadLocalAsset(
        "CameraPath/EnterBattleCameraPath", Vector3.zero, Quaternion.identity, true);
        if (null == cameraPathPrefab)
        {
            LogListener.LogError("EnterBattleCameraPath资源未加载到!");
        }
        CameraPathAnimator cameraPathAnimator =
        cameraPathPrefab.GetComponent<CameraPathAnimator>();
        CameraPath cameraPath = null;
        GameObject cameraPathInstance = null;

        float cameraPathTime = 0.0f;

        MotionBlur motionBlur =
        mainCamera.gameObject.GetComponent<MotionBlur>();
        motionBlur.blurAmount = 0.91f;
        motionBlur.enabled = true;

        mainCamera.transform.position = dungeonsCameraPos;
        // This is set on the prefab before it is instantiated, so the clone is created pointing at
        // the main camera.
        cameraPathAnimator.animationObject = mainCamera.transform;
        cameraPathInstance = Instantiate(cameraPathPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // Centres the path halfway between hero and boss point. For example, a hero at (10,0,0)
        // and a boss point at (70,0,0) give (40,0,0).
        cameraPathInstance.transform.position = (mPlayer.transform.position + mBossPoint) / 2;
        cameraPathInstance.transform.parent = GameRoot.transform;
        cameraPathAnimator = cameraPathInstance.GetComponent<CameraPathAnimator>();
        cameraPath = cameraPathAnimator.cameraPath;
        cameraPathTime = cameraPath.pathLength;
        // Pins the first path point to the camera's current spot so the flight starts without a
        // jump.
        cameraPath[0].worldPosition = mainCamera.transform.position;
        cameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.target;
        cameraPathAnimator.orientationTarget = cameraPathInstance.transform;

        cameraPathAnimator.Play();

        // WaitForEndOfFrame yields once per frame until the animator passes the path's halfway
        // mark.
        while (cameraPathAnimator.isPlaying &&
        cameraPathAnimator.percentage < 0.50f)
        {
            yield return new WaitForEndOfFrame();
        }

        // At halfway the path is paused, moved back to the origin and its first two points and
        // their controls are rewritten. The second half then follows the new shape around the
        // battle area.
        cameraPathAnimator.Pause();
        cameraPathInstance.transform.position = Vector3.zero;
        cameraPath[0].localPosition = new Vector3(-31.8f, 23.4f, -13.2f);
        cameraPath[1].localPosition = new Vector3(0.0f, 10.4f, -15.44f);
        cameraPath[0].forwardControlPoint = new Vector3(-15.0f, 17.3f, -23.4f);
        cameraPath[1].forwardControlPoint = new Vector3(6.7f, 2.8f, -9.0f);
        cameraPathAnimator.Play();

        // The scenes swap while the second half of the flight is playing.
        mMainScene.SetActive(false);
        mBattleRoot.SetActive(true);

        GameObject root = new GameObject("PVE Root");

        // The battle app is added to GameRoot only once, while InitApp runs on every entry.
        if (null == battleApp)
        {
            battleApp = GameRoot.AddComponent<NewGuideBattleApp>();
        }
        battleApp.InitApp(GameRoot);
        mIsBattle = true;

        while (cameraPathAnimator.isPlaying)
        {
            // Blur fades by 0.003 per frame, so 0.91 falls to 0.61 after 100 frames. It is
            // switched off when the path ends.
            motionBlur.blurAmount -= 0.003f;
            yield return new WaitForEndOfFrame();
        }

        motionBlur.enabled = false;
    }

    //开场对话
    public void GreetingConversation(GameObject btn)
    {
        //去掉启动动画界面
        if (null != mPrelogueView)
        {
            mPrelogueView.ClosedUI(0f);
            mPrelogueView = null;
        }
        LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.OvertureBg);
        StartCoroutine(_GreetingConversation());
    }

    System.Collections.IEnumerator _GreetingConversation()
    {
        yield return new WaitForSeconds(1.0f);
        GUIBridge.Instance.OpenDialogueUI(mConversationList[0], GuideMove);
    }

    private void GuideMove(GameObject btn)
    {
        AppBridge.Instance.GuideBridge.ChangeGuide(221500101);
        // Sets a target three ground widths ahead. For example, facing +X with a GroundWidth of 2
        // puts the target 6 units further along X.
        mHeroController.SetDestinationPos(mHeroController.transform.position + mHeroController.transform.forward * Ground.GroundWidth * 3.0f);
        // 非战斗状态下除了上面的遥感和技能按钮之外都是不存在的
        // 当隐藏遥感和技能之后所有界面事件都不再走进UI，所以我们需
        // 在需要hero移动的再次打开它的移动操作
        mHeroController.RecoverMove();
    }

    /// <summary>
    /// Walks the hero to the boss point and eases the follow camera to a fixed spot, passing 2.0 to
    /// both calls.
    /// </summary>
    public void PlayerEnterTunnel()
    {
        mHeroController.Walk(mBossPoint, 2.0f);
        mFollowCamera.MoveTo(new Vector3(65.35f, 18.0f, -7.5f), 2.0f);
    }

    //切换摄像机位置
    public void ChangeCameraRotation()
    {
        // The camera is disabled while its iTween is removed and its transform is snapped, so no
        // tween overrides the new pose. The follow camera then eases to the same spot used by
        // PlayerEnterTunnel.
        mMainCamera.enabled = false;
        
        iTween tween = mMainCamera.GetComponent<iTween>();
        if (null != tween)
        {
            Destroy(tween);
        }
        mMainCamera.transform.rotation = Quaternion.Euler(new Vector3(60.0f, -45.0f, 0.0f));
        mMainCamera.transform.position = new Vector3(51.0f, 14.0f, -6.2f);
        mMainCamera.enabled = true;

        mFollowCamera.MoveTo(new Vector3(65.35f, 18.0f, -7.5f), 0.6f);
    }

    //退出隧道
    public void PlayerExitTunnel()
    {
	    // Leaving the tunnel does the same as PlayerRunToBoss; null stands in for the button
	    // argument.
	    PlayerRunToBoss(null);
    }

    //玩家开始奔跑到怪物处
    public void PlayerRunToBoss(GameObject btn)
    {
        // (70,0,0) equals mBossPoint. The camera turns back to the (60,45,0) rotation given at
        // load.
        mHeroController.Walk(new Vector3(70.0f, 0.0f, 0.0f), 4.0f);
        mFollowCamera.RotateTo(new Vector3(60.0f, 45.0f, 0.0f), 1.8f);
    }

    //减速
    public void SlowDownSpeed()
    {
        // Stopping first lets the new walk, passed 3.0, replace the current one.
        mHeroController.StopPlayer();
        mHeroController.Walk(mBossPoint, 3.0f);
    }

    public void ConversateWithBoss()
    {
        // Stops the hero, then opens the second dialogue; its close calls EnterBattle.
        mHeroController.StopPlayer();
        GUIBridge.Instance.OpenDialogueUI(mConversationList[1], EnterBattle);
    }

    protected override void OnDestroy()
    {
        // Destroys the hero, the follow camera component and the resource node, then drops the
        // references.
        base.OnDestroy();
        Destroy(mPlayer);
        Destroy(mFollowCamera);
        Destroy(mResNode);

        mResNode = null;
        mPlayer = null;
        mFollowCamera = null;
        mResNode = null;
    }

    // 是否处于战斗
    public bool IsBattle
    {
        // Set true once _EnterBattle starts the battle app; nothing in this class sets it back.
        get { return mIsBattle; }
    }

    public NewGuideBattleApp BattleApp
    {
        // Null until the first battle entry adds the component.
        get { return battleApp; }
    }
}
