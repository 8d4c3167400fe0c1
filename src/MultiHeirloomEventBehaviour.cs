/*
 * Runs a treasure-chest event in the multi-dungeon scene: it shows a still chest model, waits for
 * the server's reply, then animates the reward and hands over to a dialogue. Visible spawns the
 * chest with its Animator and ScrollingUV components switched off, and Beging only registers the
 * network handler. S2C_HeirloomEventMessage stores the reward, locks camera input and pans the
 * camera to the chest. After the pan, StartShowHarvestHeirloom runs the _RiseHeirloom coroutine,
 * and the reward UI's close button leads to _OnCloseTips, then HervestHeirloomOver, then the
 * dialogue, then End. Timed steps are chained with Invoke by method name, so renaming those
 * methods breaks the chain without a compile error.
 */
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using System.IO;
using UnityEngine;
using WelbeDex.Classes.Public;

public class MultiHeirloomEventBehaviour : EventBehaviour
{
    /// <summary>
    /// Chest model spawned by Visible. The reveal coroutine reads it after the camera pan, and
    /// HervestHeirloomOver destroys it.
    /// </summary>
    private GameObject mHeirloomObj = null;
    /// <summary>
    /// Filled only when the model loads. These components stay off while the chest is idle and are
    /// switched on when the rise starts.
    /// </summary>
    private ScrollingUV[] mUVAnimators;
    private UI_HeirloomEvent_Logic mHeirloomEventView = null;
    private SceneUI_Logic mSceneUI;

    /// <summary>
    /// Animator state played on the chest's first child when it rises.
    /// </summary>
    string mActiveAnimationName = "mibao_move";

    /// <summary>
    /// Camera pan duration set by the server handler. It is reused as the delay before the reveal
    /// and again when the camera is released.
    /// </summary>
    float mFocusMoveTime;
    /// <summary>
    /// Reward values from the server reply. They are passed unchanged to the reward UI.
    /// </summary>
    int mHeirloomIdx;
    int mHeirloomAddCount;

    protected override void Awake()
    {
    }

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);
    }

    public override void Visible()
    {
        // Removes any earlier model, so repeated Visible calls leave a single chest.
        if (mHeirloomObj != null)
            Destroy(mHeirloomObj);

        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_smoke_small", mEvent.Position, Quaternion.identity, transform);
        if (effect != null)
            Destroy(effect, 3);

        // An empty ResName falls back to a default model. The bundle name is always the model name
        // with an "assets_" prefix.
        string name = string.IsNullOrEmpty(mEvent.ResName) ? "mibao_UI" : mEvent.ResName;
        mHeirloomObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + name, name, transform);
        if (mHeirloomObj == null)
            LogListener.LogWarning("秘宝bundle资源[ " + name + " ]加载失败");
        else
        {
            mHeirloomObj.transform.localScale = Vector3.one;
            // Keeps the chest still until the server reply starts the reveal.
            Animator anim = mHeirloomObj.GetComponentInChildren<Animator>();
            if (anim != null)
                anim.enabled = false;

            mUVAnimators = mHeirloomObj.GetComponentsInChildren<ScrollingUV>();
            foreach (var m in mUVAnimators)
                m.enabled = false;
        }

        // The state becomes Opened even when the model failed to load.
        mEvent.State = BaseEvent.EState.Opened;

        var obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, transform);
        if (obj != null)
        {
            obj.transform.localPosition = Vector3.up * 2;
            mSceneUI = obj.AddComponent<SceneUI_Logic>();

            // 查看宝物内容
            mSceneUI.ShowWordTitle(LTLocalization.Get(920870005), false);
        }
    }

    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Doing;
        // Beging starts nothing visible. Everything after this waits for the server's
        // HeirloomEvent reply.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Cli_World, (short)MultiDungeonsProtocol.HeirloomEvent, S2C_HeirloomEventMessage);
        return false;
    }

    /// <summary>
    /// Runs after the camera move, delayed by mFocusMoveTime. With no Animator under the chest no
    /// coroutine runs and the reward UI is skipped, so the camera returns and the dialogue opens.
    /// </summary>
    void StartShowHarvestHeirloom()
    {
        Animator anim = mHeirloomObj != null ? mHeirloomObj.GetComponentInChildren<Animator>() : null;
        ((MultiDungeonsApp)mBaseApp).MultiDungeonsView.HideUI();
        if (anim != null)
        {
            StartCoroutine(_RiseHeirloom());
        }
        else
        {
            _OnCloseTips(null);
        }
    }

    private IEnumerator _RiseHeirloom()
    {
        foreach (var m in mUVAnimators)
        {
            m.enabled = true;
        }

        // The rise expects the animated part to be the model's first child.
        Transform heirloomChild = mHeirloomObj.transform.GetChild(0);
        Animator heirloomAnimation = heirloomChild.gameObject.GetComponent<Animator>();

        if (heirloomAnimation != null)
        {
            heirloomAnimation.enabled = true;
            heirloomAnimation.Play(mActiveAnimationName);
        }

        yield return new WaitForSeconds(2.5f);

        // The light is parented under the first grandchild so it moves with the rising part.
        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_mibao_light", heirloomChild.position, Quaternion.identity, heirloomChild);
        // An empty object is created instead, so the parenting and Destroy calls below still have
        // an object to act on.
        if (effect == null)
            effect = new GameObject("Error_Fx_mibao_light");

        effect.transform.parent = heirloomChild.GetChild(0);

        yield return new WaitForSeconds(2.5f);
        // The light is moved to the chest root before the child is deactivated. Deactivating a
        // parent also hides its children, so without this the light would disappear early.
        effect.transform.parent = mHeirloomObj.transform;
        heirloomChild.gameObject.SetActive(false);
        Destroy(effect, 1.5f);
        effect = null;

        // Opens the reward UI only once, with _OnCloseTips as its close callback. If the UI fails
        // to open, the close path runs at once so the flow still reaches the dialogue.
        if (mHeirloomEventView == null)
        {
            var obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomEvent, GUIBridge.UI_Root);
            if (obj != null)
            {
                mHeirloomEventView = obj.AddComponent<UI_HeirloomEvent_Logic>();
                mHeirloomEventView.OpenUI(mHeirloomIdx, mHeirloomAddCount, _OnCloseTips);
            }
            else
            {
                _OnCloseTips(null);
            }
        }
    }

    private void S2C_HeirloomEventMessage(BinaryReader ios)
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;

        NetPacket.MultiDungeonsHeirloomEvent result = ProtocolBridge.Instance.MultiDungeonsHeirloomEvent(ios);

        // The new index is also stored on the shared SceneBridge, where other code can read it.
        SceneBridge.NewGetHeirloomIdx = result.HeirloomIdx;
        mHeirloomIdx = result.HeirloomIdx;
        mHeirloomAddCount = result.Add;

        // Camera tap and gesture input stay locked until End.
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;

        if (mSceneUI != null)
        {
            Destroy(mSceneUI.gameObject);
            mSceneUI = null;
        }

        // The camera target keeps the same offset from the chest that the camera currently has
        // from the hero.
        Vector3 tempVec = Camera.main.transform.position - app.Controller.transform.position;
        Vector3 curhero_pos = Camera.main.WorldToScreenPoint(app.Controller.transform.position);
        curhero_pos.z = 0;
        Vector3 curhero_pos_2 = GUIBridge.Instance.UICamera.ScreenToWorldPoint(curhero_pos);

        Vector3 target_pos = (mHeirloomObj != null ? mHeirloomObj.transform.position : mEvent.Position) + tempVec;
        Vector3 targetpos = Camera.main.WorldToScreenPoint(target_pos);
        targetpos.z = 0;
        Vector3 targetpos_2 = GUIBridge.Instance.UICamera.ScreenToWorldPoint(targetpos);
        // Distance between the hero and the target after both are projected into UI-camera space.
        float distance = Vector3.Distance(curhero_pos_2, targetpos_2);
        const float Distance_For_MoveTime_Proportion = 100f;
        const float Max_Move_Time = 0.3f;
        // The pan time grows with distance up to a cap. For example, a distance of 50 gives 50/100
        // × 0.3 = 0.15 s, and a distance of 250 gives 0.3 s.
        if (distance <= Distance_For_MoveTime_Proportion)
            mFocusMoveTime = (distance / (float)Distance_For_MoveTime_Proportion) * Max_Move_Time; //如果距离小于我格子的系数的时候，时间缩短，否则时间就是0.3f
        else
            mFocusMoveTime = Max_Move_Time;

        //镜头跟踪目标
        GameCamera.Instance.MoveToTargetPos(target_pos, mFocusMoveTime);
        Invoke("StartShowHarvestHeirloom", mFocusMoveTime);
    }

    void _OnCloseTips(GameObject btn)
    {
        // The camera returns over the same duration as the pan, and cleanup is scheduled to run
        // when that return finishes.
        GameCamera.Instance.ReleaseCustomMove(mFocusMoveTime);
        Invoke("HervestHeirloomOver", mFocusMoveTime);
    }

    void HervestHeirloomOver()
    {
        if (mHeirloomObj != null)
        {
            Destroy(mHeirloomObj);
            mHeirloomObj = null;
        }
        if (mSceneUI != null)
        {
            Destroy(mSceneUI.gameObject);
            mSceneUI = null;
        }
        if (mHeirloomEventView != null)
        {
            mHeirloomEventView.ClosedUI();
            mHeirloomEventView = null;
        }

        // Closing the dialogue calls the End(GameObject) overload, which finishes the event.
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx, End);
    }

    public override void Doing()
    {
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }

    private void End(GameObject btn)
    {
        End();
    }

    public override void End()
    {
        // Unlocks the camera input that was locked when the server reply arrived.
        GameCamera.Instance.IfForbitGestureControl = false;
        GameCamera.Instance.ForbitTap = false;
        ((MultiDungeonsApp)mBaseApp).MultiDungeonsView.ShowUI();
        Destroy();
    }

    public override void Destroy()
    {
        if (mHeirloomEventView != null)
        {
            mHeirloomEventView.ClosedUI();
            mHeirloomEventView = null;
        }
        if (mBaseApp != null && mBaseApp is MultiDungeonsApp)
        {
            MultiDungeonsApp temp = mBaseApp as MultiDungeonsApp;
            // Reports the finished event to the dungeon app by its index.
            temp.CommitEventOver(Event.Idx);
        }
        if (mEvent.Ground != null)
        {
            Destroy(mEvent.Ground);
        }
    }

    private void OnDestroy()
    {
        // Unity calls OnDestroy when this component's object is destroyed, so the cleanup also
        // runs then.
        Destroy();
    }
}
