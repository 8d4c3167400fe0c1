/*
 * Shows a tent for a multiplayer dungeon and removes it after a fixed real-time lifetime. It also
 * holds the battle entry and return logic for the tent. _EnterBattle builds a PVEApp, locks camera
 * input and plays a camera path in two halves with a fading blur before the battle starts.
 * _OnReturnToDungeons tears the battle down, resets the camera and scenes, then calls End to
 * release the camera locks. Most packet and button handlers only close the tip view.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Helper;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;


/// <summary>
/// 多人玩法中一起攻打野外帐篷;
/// </summary>
public class MultiTentEventBehaviour : EventBehaviour
{
    /// <summary>
    /// 60 × 10 = 600 seconds of real time.
    /// </summary>
    private const float ALIVE_TIME = 60.0f * 10f;

    private enum ChosseEventType
    {
        Fight,
        Clone,
    }

    private GameObject mTentObj;
    private float mStartTime;

    UI_MultiDunTips_Logic mTipView;

    private UI_Adventure_Logic mTreasureView;       // 恭喜获得各种奖励;

    GameObject mFightAppObj;

    PVEApp mFightApp;
    Hero[] mHeroes;

    private int mTreasurePieceCount = 0; // 碎片数量;

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        // realtimeSinceStartup ignores Time.timeScale, so pausing the game does not extend the
        // tent's life.
        mStartTime = Time.realtimeSinceStartup;
    }

    public override void Visible()
    {
        string objName = "MultiDungeonsTent";
        Vector3 eventPos = Vector3.zero;

        // 检查资源是否存在;
        mTentObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + objName, objName, transform);

        if (null == mTentObj)
        {
            LogListener.LogError("加载 [" + objName + "] 失败");
            return;
        }

        // NGUITools.SetLayer also sets every child, so the whole model is on layer 8.
        NGUITools.SetLayer(mTentObj, 8);
        mTentObj.transform.parent = transform;
        mTentObj.transform.localPosition = Vector3.zero;
        mTentObj.transform.localRotation = Quaternion.Euler(0, 180f, 0);
        mTentObj.transform.localScale = Vector3.one * 0.35f;

        // Marks the event Delay, as the jar event also does after spawning.
        mEvent.State = Serialize.BaseEvent.EState.Delay;
    }

    /// <summary>
    /// 开始;
    /// </summary>
    public override bool Beging()
    {
        LogListener.Log("MultiTentEventBehaviour 被触发");
        return true;
    }

    /// <summary>
    /// 检查范围;
    /// </summary>
    public override void CheckRange(Vector3 playerPos)
    {
    }

    /// <summary>
    /// 销毁;
    /// </summary>
    public override void Destroy()
    {
        if (null != mTentObj)
        {
            UnityEngine.Object.Destroy(mTentObj);
            mTentObj = null;
        }

        // The ground object is kept, but its collider is turned off. mEvent.Ground must not be
        // null here.
        BoxCollider col = mEvent.Ground.GetComponent<BoxCollider>();
        if (null != col)
        {
            col.enabled = false;
        }

        // With the start time at 0, Update compares against the total time since startup. Once
        // that reaches 600 s, Update calls Destroy every frame, and each later call finds mTentObj
        // already null.
        mStartTime = 0;
    }


    /// <summary>
    /// 继续;
    /// </summary>
    public override void Doing()
    {
    }


    public override void End()
    {
        // Releases the tap, gesture and camera-control locks that _EnterBattle sets.
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        GameCamera.Instance.IfReleaseCameraControl = false;
    }


    void Update()
    {
        float curTime = Time.realtimeSinceStartup;
        // Example: Init at 100 s makes the tent destroy itself once real time reaches 700 s.
        if (curTime - mStartTime >= ALIVE_TIME)
        {
            Destroy();
        }
    }

    /// <summary>
    /// 创建帐篷定时消息回包;
    /// </summary>
    private void S2C_MultiDungeonsTentEventDelegate(System.IO.BinaryReader ios)
    {
        LogListener.Log("        S2C_MultiDungeonsTentEventDelegate");
    }



    //战斗 

    void OnFightDelegate(GameObject go)
    {
    }

    void OnCloneDelegate(GameObject go)
    {
    }

    void OnQuitDelegate(GameObject go)
    {
        if (null != mTipView)
        {
            // The tip view closes after 1 s, and the reference is cleared so the close is not
            // repeated.
            mTipView.ClosedUI(1f);
            mTipView = null;
        }
    }

    void S2C_MultiDungeonsEnterOfflinePK(System.IO.BinaryReader ios)
    {
        if (null != mTipView)
        {
            mTipView.ClosedUI(1f);
            mTipView = null;
        }
    }

    IEnumerator _EnterBattle()
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;

        // Parent for the PVE app and the camera path instance, so destroying it on return removes
        // both.
        mFightAppObj = new GameObject("PVE Root");

        UnityEngine.Camera mainCamera = Camera.main;
        Vector3 dungeonsCameraPos = mainCamera.transform.position;

        //========================================
        // 动画过场
        //========================================

        GameObject cameraPathPrefab = (GameObject)(AssetsBridge.Instance.LoadLocalAsset(@"CameraPath/EnterBattleCameraPath", Vector3.zero, Quaternion.identity, true));

        // 设置动画路径;
        CameraPathAnimator cameraPathAnimator = cameraPathPrefab.GetComponent<CameraPathAnimator>();
        CameraPath cameraPath = null;
        GameObject cameraPathInstance = null;
        MotionBlur cameraBlurEffect = null;
        float cameraPathTime = 0.0f;

        app.MultiDungeonsView.HideUI(false);

        int mainChapterid = PlayerPrefsBridge.Instance.MainChapterIdx;
        Chapters curChapter = Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(mainChapterid);

        mFightApp = mFightAppObj.AddComponent<PVEApp>();
        // The battle level is the FixLevel of the player's main chapter. Heroes come from mHeroes
        // and the preset queue from the multiplayer preset.
        mFightApp.InitApp(mHeroes, this, false, curChapter.FixLevel, mFightAppObj, null, null, PlayerPrefsBridge.Instance.MultiPresetQueue);

        // 暂时停止摄像机的使用;
        GameCamera.Instance.IfReleaseCameraControl = true;
        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;

        // 镜头模糊效果的预处理;
        cameraBlurEffect = mainCamera.gameObject.GetComponent<MotionBlur>();
        // The blur starts at 0.91 and falls by 0.003 each frame during the second half of the
        // path. Example: after 100 frames it is 0.61.
        cameraBlurEffect.blurAmount = 0.91f;
        cameraBlurEffect.enabled = true;
        //==========================//
        // 动画前的准备,摄像机相关设置;
        //==========================//
        mainCamera.transform.position = dungeonsCameraPos;
        cameraPathAnimator.animationObject = mainCamera.transform;
        cameraPathInstance = UnityEngine.Object.Instantiate<GameObject>(cameraPathPrefab, Vector3.zero, Quaternion.identity);
        // The path sits halfway between the player and the tent. Example: player (0,0,0) and tent
        // (10,0,4) give (5,0,2).
        cameraPathInstance.transform.position = ((app.Controller as MultiDungeonsController).transform.position + transform.position) / 2;
        cameraPathInstance.transform.parent = mFightAppObj.transform;

        cameraPathAnimator = cameraPathInstance.GetComponent<CameraPathAnimator>();
        cameraPath = cameraPathAnimator.cameraPath;
        cameraPathTime = cameraPath.pathLength;
        // The first path point starts at the camera, so the move begins from the current view.
        cameraPath[0].worldPosition = mainCamera.transform.position;
        cameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.target;
        cameraPathAnimator.orientationTarget = cameraPathInstance.transform;

        UnityEngine.Object.Destroy(cameraPathPrefab);
        cameraPathPrefab = null;

        cameraPathAnimator.Play();
        // The first leg plays until the path is half done, then pauses while the path is reshaped.
        while (cameraPathAnimator.isPlaying && cameraPathAnimator.percentage < 0.5f)
        {
            yield return new WaitForEndOfFrame();
        }
        cameraPathAnimator.Pause();

        cameraPathInstance.transform.position = Vector3.zero;
        // The second leg uses fixed local points under a path root moved to the origin, and plays
        // after the battle scene is switched in.
        cameraPath[0].localPosition = new Vector3(-31.8f, 23.4f, -13.2f);
        cameraPath[1].localPosition = new Vector3(0.0f, 10.4f, -15.44f);
        cameraPath[0].forwardControlPoint = new Vector3(-15.0f, 17.3f, -23.4f);
        cameraPath[1].forwardControlPoint = new Vector3(6.7f, 2.8f, -9.0f);

        app.OnSwitchBattleScene(true);
        cameraPathAnimator.Play();

        while (cameraPathAnimator.isPlaying)
        {
            cameraBlurEffect.blurAmount -= 0.003f;
            yield return new WaitForEndOfFrame();
        }
        // The battle starts only after the camera path finishes, and the blur is then turned off.
        mFightApp.StartBattleProcess(null);
        cameraBlurEffect.enabled = false;

        GUIBridge.Instance.TopController.MyVeiw.HideUI();
    }

    /// <summary>
    /// 收到克隆碎片的包;
    /// </summary>
    private void S2C_MultiDungeonsCloneFragment(System.IO.BinaryReader ios)
    {
        if (null != mTipView)
        {
            mTipView.ClosedUI(1f);
            mTipView = null;
        }
    }

    /// <summary>
    /// 怪物战报回包,战报;
    /// </summary>
    public void S2C_MultiDungeonsMonsterBattleReport(System.IO.BinaryReader ios)
    {
    }

    public override void _OnReturnToDungeons(bool isWin)
    {
        // Destroying the PVE root also removes the camera path instance under it.
        mFightApp = null;
        UnityEngine.Object.Destroy(mFightAppObj);
        mFightAppObj = null;

        GameCamera.Instance.IdealDistance = 13f;
        // These locks are set here but cleared again by End at the close of this method, so all
        // three end up off.
        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfReleaseCameraControl = false;
        GameCamera.Instance.MainCamera.fieldOfView = 60f;

        GameCamera.Instance.Target = GameCamera.Instance.mTempTarget.transform;
        // The camera follows the temporary target, moved to the player's position before the
        // camera resets.
        GameCamera.Instance.mTempTarget.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position;
        GameCamera.Instance.IdealPanOffset = Vector3.zero;
        GameCamera.Instance.PanOffset = Vector3.zero;
        GameCamera.Instance.ResetCamera(false, 0);

        (mBaseApp as MultiDungeonsApp).CurrentBattleScene.SetActive(false);
        (mBaseApp as MultiDungeonsApp).ShowMainScene();

        (mBaseApp as MultiDungeonsApp).Controller.gameObject.SetActive(true);

        (mBaseApp as MultiDungeonsApp).MultiDungeonsView.gameObject.SetActive(true);
        (mBaseApp as MultiDungeonsApp).mResNode.SetActive(true);

        GUIBridge.Instance.TopController.MyVeiw.ShowUI();

        // End releases the camera locks last, after the dungeon scene and UI are back.
        End();
    }
}
