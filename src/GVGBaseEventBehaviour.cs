/*
 * Holds the behaviour shared by GVG dungeon events. Init keeps the GVGApp and attaches a floating
 * event UI one unit above the event. Beging locks camera taps and gestures and returns mWalkState,
 * and End unlocks them and calls CheckEnd on the app. EnterBattle starts a coroutine that builds a
 * PVE root with a PVEApp and flies the main camera along a path in two halves with motion blur. It
 * switches to the battle scene between the halves and then starts the battle. _OnReturnToDungeons
 * reports the outcome, destroys the PVE root and restores the dungeon camera and scene.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Support;
using WelbeDex.Classes.Net.Protocol;
using ElvaZoEngine.Utils;
using System.Collections;
using UnityEngine;


/// <summary>
/// 副本操作
/// </summary>
public class GVGBaseEventBehaviour : EventBehaviour
{

    /// <summary>
    /// Set by subclasses and returned from Beging.
    /// </summary>
    protected bool mWalkState = false;
    protected UI_GVGEvent_Logic mGVGEventUI;
    protected GVGApp mGVGApp;
    protected GameObject mGameRoot;
    /// <summary>
    /// Defending heroes for the fight. Null slots are allowed and are skipped wherever they are
    /// counted.
    /// </summary>
    protected Hero[] mEnemys;

    protected GameObject mModelObj;

    /// <summary>
    /// Outcome of the last battle, stored by _OnReturnToDungeons.
    /// </summary>
    public bool mBattleResult;

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);
        mGVGApp = (GVGApp)baseApp;

        // If the UI does not open, mGVGEventUI stays null.
        GameObject gameObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildGVGEvent, this.transform);
        if (gameObj != null)
        {
            gameObj.transform.position = this.transform.position + Vector3.up * 1f;
            gameObj.transform.localScale = Vector3.one;
            mGVGEventUI = gameObj.AddComponent<UI_GVGEvent_Logic>();
        }
    }

    public override void Visible()
    {

    }

    public override bool Beging()
    {

        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;

        return mWalkState;
    }


    /// <summary>
    /// 進入戰鬥
    /// </summary>
    protected void EnterBattle(GameObject btn)
    {
        mGVGApp.GVGDungeonsUI.CloseAttackTips(btn);

        // With no enemy list there is no fight. The attack tip is already closed and the dungeon
        // UI is left as it is.
        if (mEnemys == null)
        {
            TLog.Trace("进入战斗失敗");
            return;
        }

        mGVGApp.GVGDungeonsUI.HideUI(false);

        StartCoroutine(_EnterBattle());
    }

    IEnumerator _EnterBattle()
    {

        // Root for the battle objects: the PVEApp and the camera path instance are attached to it,
        // and _OnReturnToDungeons destroys it.
        mGameRoot = new GameObject("PVE Root");

        Camera mainCamera = Camera.main;
        // Saved so the camera flight starts from the dungeon view.
        Vector3 dungeonsCameraPos = mainCamera.transform.position;

        GameObject cameraPathPrefab = (GameObject)AssetsBridge.Instance.LoadLocalAsset("CameraPath/EnterBattleCameraPath", Vector3.zero, Quaternion.identity, true);

        // Without the path asset, the root is removed and the dungeon UI is shown again, so no
        // battle starts.
        if (cameraPathPrefab == null)
        {
            LogListener.LogError("EnterBattleCameraPath资源未加载到!");
            GameObject.Destroy(mGameRoot);
            mGameRoot = null;
            mGVGApp.GVGDungeonsUI.ShowUI(false);
            yield break;
        }
        CameraPathAnimator cameraPathAnimator = cameraPathPrefab.GetComponent<CameraPathAnimator>();
        CameraPath cameraPath = null;
        GameObject cameraPathInstance = null;
        float cameraPathTime = 0f;

        if (mBaseApp == null)
        {
            yield break;
        }


        ((GVGApp)mBaseApp).GVGDungeonsUI.HideUI(false);

        PVEApp pveApp = mGameRoot.AddComponent<PVEApp>();

        int[] specialHaloList = mGVGApp.GetGuildBuff(PlayerPrefsBridge.Instance.GuildName);

        // A monster event uses its own boss flag. An unowned altar counts as a boss fight when at
        // most one enemy slot is filled; for example, [hero, null, null] gives n = 1 and isboss
        // true.
        bool isboss = false;
        if (Event is MonsterEvent)
        {
            isboss = ((MonsterEvent)Event).IsBoss;
        }
        else if (Event is AltarEvent && IsEmpty)
        {
            int n = 0;
            if (mEnemys != null)
            {
                for (int i = 0; i < mEnemys.Length; i++)
                {
                    if (mEnemys[i] != null)
                    {
                        n++;
                    }
                }
            }
            isboss = n <= 1;
        }


        // Only monster events pass chat dialogs into the battle. Other events pass null.
        if (Event is MonsterEvent)
        {
            pveApp.InitApp(mEnemys, this, isboss, 0, mGameRoot, specialHaloList,
                ((MonsterEvent)mEvent).ChatDialogs, PlayerPrefsBridge.Instance.MultiPresetQueue);
        }
        else
        {
            pveApp.InitApp(mEnemys, this, isboss, 0, mGameRoot, specialHaloList, (string[,])null, PlayerPrefsBridge.Instance.MultiPresetQueue);
        }

        GameCamera.Instance.IfReleaseCameraControl = true;
        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;

        // Blur starts at 0.91 and is lowered during the second half of the flight.
        MotionBlur motionBlur = mainCamera.gameObject.GetComponent<MotionBlur>();
        motionBlur.blurAmount = 0.91f;
        motionBlur.enabled = true;



        mainCamera.transform.position = dungeonsCameraPos;


        //这个也是个动画
        cameraPathAnimator.animationObject = mainCamera.transform;

        cameraPathInstance = (GameObject)GameObject.Instantiate(cameraPathPrefab, Vector3.zero, Quaternion.identity);

        // The path is placed at the midpoint of the controller and this event: their positions are
        // added and then halved.
        cameraPathInstance.transform.position = ((MultiDungeonsController)mGVGApp.Controller).transform.position + this.transform.position;

        cameraPathInstance.transform.position /= 2f;

        cameraPathInstance.transform.parent = mGameRoot.transform;

        cameraPathAnimator = cameraPathInstance.GetComponent<CameraPathAnimator>();
        cameraPath = cameraPathAnimator.cameraPath;
        cameraPathTime = cameraPath.pathLength;
        // The first path point is pinned to the camera's current position, so the flight starts
        // without a jump.
        cameraPath[0].worldPosition = mainCamera.transform.position;
        cameraPathAnimator.orientationMode = CameraPathAnimator.orientationModes.target;
        cameraPathAnimator.orientationTarget = cameraPathInstance.transform;

        GameObject.Destroy(cameraPathPrefab);
        cameraPathPrefab = null;

        cameraPathAnimator.Play();

        // First half: play until the animator reaches 0.5 of the path or stops playing.
        while (cameraPathAnimator.isPlaying && cameraPathAnimator.percentage < 0.5f)
        {
            yield return new WaitForEndOfFrame();
        }

        // The path is moved to the origin and its two points and control points are reset for the
        // second half, which plays after the switch to the battle scene.
        cameraPathAnimator.Pause();
        cameraPathInstance.transform.position = Vector3.zero;
        cameraPath[0].localPosition = new Vector3(-31.8f, 23.4f, -13.2f);
        cameraPath[1].localPosition = new Vector3(0f, 10.4f, -15.44f);
        cameraPath[0].forwardControlPoint = new Vector3(-15f, 17.3f, -23.4f);
        cameraPath[1].forwardControlPoint = new Vector3(6.7f, 2.8f, -9f);

        ((GVGApp)mBaseApp).OnSwitchBattleScene();

        cameraPathAnimator.Play();

        // Blur drops by 0.003 each frame while the second half plays; after 100 frames it is 0.61.
        while (cameraPathAnimator.isPlaying)
        {
            motionBlur.blurAmount -= 0.003f;
            yield return new WaitForEndOfFrame();
        }

        motionBlur.enabled = false;

        // The battle starts only after the camera flight has finished.
        pveApp.StartBattleProcess(((GVGApp)mBaseApp).BattleScene);

    }

    public override void _OnReturnToDungeons(bool iswin)
    {
        // The report goes out first. Subclasses call this base method before sending their own
        // result message.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGDungeonsBattleReport(iswin));
        mBattleResult = iswin;

        GameObject.Destroy(mGameRoot);
        mGameRoot = null;

        // The camera goes back onto the temporary target at the controller's position, with the
        // dungeon distance, a 60 field of view and no pan. Input stays locked until End.
        GameCamera.Instance.IdealDistance = 13f;

        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;//禁止操作.
        GameCamera.Instance.IfReleaseCameraControl = false;
        GameCamera.Instance.MainCamera.fieldOfView = 60f;
        GameCamera.Instance.Target = GameCamera.Instance.mTempTarget.transform;
        GameCamera.Instance.mTempTarget.transform.position
            = mGVGApp.Controller.transform.position;

        GameCamera.Instance.IdealPanOffset = Vector3.zero;
        GameCamera.Instance.PanOffset = Vector3.zero;
        GameCamera.Instance.ResetCamera(false, 0f);
        ((GVGApp)mBaseApp).ShowMainScene();

        ((GVGApp)mBaseApp).GVGDungeonsUI.ShowUI(false);
    }

    public void UpdateEvent(string guildName, string playerName)
    {
        // The owner is written before RefrshEventUI, so the subclass tip and IsBlue read the new
        // owner.
        Event.OwnerGuild = guildName;
        Event.OwnerName = playerName;

        RefrshEventUI();


        if (mModelObj != null)
        {
            GVGPrefab gvg = mModelObj.GetComponent<GVGPrefab>();
            if (gvg != null)
            {
                // No owning guild gives white. Otherwise GVGApp.IsBlue for the owner chooses blue
                // or red.
                if (string.IsNullOrEmpty(Event.OwnerGuild))
                {
                    gvg.SetObj(GVGPrefab.ObjColor.White);
                }
                else
                {
                    if (IsBlue)
                    {
                        gvg.SetObj(GVGPrefab.ObjColor.Blue);
                    }
                    else
                    {
                        gvg.SetObj(GVGPrefab.ObjColor.Red);
                    }
                }
            }
        }
    }

    protected virtual void RefrshEventUI()
    {
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }


    public override void Doing()
    {
    }

    public override void End()
    {
        // Shows the dungeon UI, unlocks camera taps and gestures, then calls CheckEnd.
        mGVGApp.GVGDungeonsUI.ShowUI(false);

        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        mGVGApp.CheckEnd();
    }

    public override void Destroy()
    {
        if (mGVGEventUI != null)
        {
            GameObject.DestroyImmediate(mGVGEventUI);
            mGVGEventUI = null;
        }

        mGVGApp = null;
    }

    public bool IsBlue
    {
        get
        {
            return mGVGApp.IsBlue(Event.OwnerGuild);
        }
    }

    public bool IsEmpty
    {
        get
        {
            return string.IsNullOrEmpty(Event.OwnerGuild);
        }
    }

    public bool IsBelong(string guildName)
    {
        // Equals is called on guildName, so guildName must not be null.
        return guildName.Equals(Event.OwnerGuild);
    }

}
