/*
 * Runs a hidden-spike trap in the multi-dungeon scene. After the trigger dialogue and the tips UI,
 * the hero gets a short window to step onto a neighbouring tile before spikes appear. Beging
 * records the trigger position and opens the dialogue, and the callbacks ActiveTrapTips,
 * StartActiveTrapAnimation and ActiveTrap then arm the trap. Doing drives TrapStart, a timer-based
 * state machine with the steps Start, SelectPos and ShowLurker. InitLukerPos marks the candidate
 * tiles and fences the area with colliders, and ShowLurker picks the spike tiles, decides win or
 * loss, reports the result to the server and plays the outcome. PreEnd is the result UI's
 * callback: it runs End to clear all objects and restore camera and UI, then opens the closing
 * dialogue.
 */
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using UnityEngine;
using WelbeDex.Classes.Public;


public class MultiLurKerEventBehaviour : EventBehaviour
{
    /// <summary>
    /// Steps of the trap sequence. End has no branch in TrapStart, so once ShowLurker finishes
    /// nothing more happens until the result UI calls PreEnd.
    /// </summary>
    private enum TrapState
    {
        None = 0,
        Start,
        SelectPos,
        ShowLurker,
        End,
    };
    /// <summary>
    /// Starts at None, which makes TrapStart do nothing until ActiveTrap sets Start.
    /// </summary>
    TrapState mState;
    /// <summary>
    /// Time spent in the current state, built from Time.deltaTime and reset to 0 on each state
    /// change.
    /// </summary>
    float mTimer;

    UI_LurkerTrapEvent_Logic mLurckerTrapEventView = null;

    /// <summary>
    /// Flashing tile effects on the hero's neighbouring tiles. Their positions are the candidate
    /// spike spots.
    /// </summary>
    List<GameObject> mTrapRangeTipsList;//前方格子
    /// <summary>
    /// Neighbouring tile positions that get no flashing effect. InitLukerPos leaves these tiles
    /// open and does not fence them.
    /// </summary>
    List<Vector3> mEventGroundList;
    /// <summary>
    /// Blocking colliders that fence the hero into the 3×3 area during the select window.
    /// ShowLurker destroys them.
    /// </summary>
    List<GameObject> mForbiddebLine;
    /// <summary>
    /// Spawned spike objects, removed in End.
    /// </summary>
    List<GameObject> mLurkerList;

    /// <summary>
    /// Length of the select window. It is replaced by the tile particle duration when any flashing
    /// tile exists.
    /// </summary>
    float mSelectPosTime = 2.8f;

    /// <summary>
    /// An event with this index always ends as a win, and the spike under the hero is dropped.
    /// </summary>
    readonly int MustSuccessIdx = 140802005;

    /// <summary>
    /// Hero position when the trap fired. ShowLurker always places a spike there.
    /// </summary>
    Vector3 TriggerPos;
    /// <summary>
    /// Saved player material settings, restored after the red hit flash.
    /// </summary>
    Shader OriShader;
    Color OriColor;

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        mState = TrapState.None;

        mTrapRangeTipsList = new List<GameObject>();
        mEventGroundList = new List<Vector3>();
        mForbiddebLine = new List<GameObject>();
        mLurkerList = new List<GameObject>();
    }

    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Opened;
    }

    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Doing;

        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Cli_World, (short)MultiDungeonsProtocol.TrapEvent, S2C_TrapEvent);
        // Stored before the hero can move, so standing still on the start tile means being hit.
        TriggerPos = app.Controller.transform.position;
        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;
        // The behaviour removes itself from the app's event list as soon as the trap starts.
        app.RemoveEventBehaviour(Id);

        // The trap really starts when this dialogue closes and calls ActiveTrapTips.
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ActiveTrapTips);
        return true;
    }

    public override void Doing()
    {
        // Each Doing call moves the state machine forward using Time.deltaTime.
        TrapStart();
    }

    public override void End()
    {

        for (int i = 0; i < mLurkerList.Count; i++)
        {
            Destroy(mLurkerList[i]);
        }
        mLurkerList.Clear();
        for (int i = 0; i < mTrapRangeTipsList.Count; i++)
        {
            Destroy(mTrapRangeTipsList[i]);
        }
        mTrapRangeTipsList.Clear();
        for (int i = 0; i < mForbiddebLine.Count; i++)
        {
            Destroy(mForbiddebLine[i]);
        }
        mForbiddebLine.Clear();

        if (mLurckerTrapEventView != null)
        {

            mLurckerTrapEventView.ClosedUI();
            mLurckerTrapEventView = null;
        }


        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        app.MultiDungeonsView.ShowUI();
        // Rescans the path, presumably because the temporary colliders are gone.
        app.ScanPath();

        var collider = app.Controller.GetComponent<Collider>();
        // Re-enables the hero's collider.
        collider.enabled = true;
        GameCamera.Instance.IfForbitGestureControl = false;
        GameCamera.Instance.ForbitTap = false;
        // Resets the camera to the distance saved before the trap zoom.
        GameCamera.Instance.ResetCamera(false, ((MultiDungeonsApp)mBaseApp).DungeonsCamera.PreDistance);

        app.CommitEventOver(Event.Idx);

        Destroy();

    }

    public override void Destroy()
    {
        // Marks the event invalid, then disables and destroys the trap's ground object.
        mEvent.State = BaseEvent.EState.Invalid;

        if (mLurckerTrapEventView != null)
        {
            mLurckerTrapEventView.ClosedUI();
            mLurckerTrapEventView = null;
        }

        BoxCollider collider = mEvent.Ground.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
        OriShader = null;
        Destroy(mEvent.Ground);
    }

    void OnDestroy()
    {
        Destroy();
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }

    void ActiveTrapTips(GameObject btn)
    {
        // Waits 0.48 s after the dialogue closes before showing the pre-event tips.
        Invoke("StartActiveTrapAnimation", 0.48f);
    }

    void StartActiveTrapAnimation()
    {
        var obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);
        if (obj != null)
        {
            ((MultiDungeonsApp)mBaseApp).MultiDungeonsView.HideUI();
            UI_AdventureTips_Logic view = obj.AddComponent<UI_AdventureTips_Logic>();
            view.OpenUI();
            // The tips UI calls ActiveTrap when the player confirms.
            view.ShowPreEventTips(mEvent, ActiveTrap);
        }
    }

    void ActiveTrap(GameObject btn)
    {

        MultiDungeonsApp App = mBaseApp as MultiDungeonsApp;

        // Saves the current zoom, then focuses on the hero at 90% of the initial camera distance.
        GameCamera.Instance.PreDistance = GameCamera.Instance.Distance;
        var distance = GameCamera.Instance.InitialDistance * 0.9f;
        GameCamera.Instance.FocusObject(App.Controller.transform.position, distance);

        var effect = GUIBridge.Instance.CreatEffect("Fx_exclamation_small");
        if (effect != null)
        {
            effect.transform.parent = mEvent.Ground.transform;
            effect.transform.position = App.Controller.transform.position + Vector3.up * 3;
            Destroy(effect, 0.5f);
        }

        mTimer = 0;
        // Arms the state machine, and taps on the dungeon camera stay blocked.
        mState = TrapState.Start;

        ((MultiDungeonsApp)mBaseApp).DungeonsCamera.ForbitTap = true;
    }

    void TrapStart()
    {
        if (mState == TrapState.None)
            return;

        if (mState == TrapState.Start)
        {
            // Waits 0.5 s before opening the trap UI and marking the tiles.
            if (mTimer < 0.5f)
                mTimer += Time.deltaTime;
            else
            {
                GameObject mLurckerTrapEventObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LurkerTrapEvent, GUIBridge.UI_Root);
                if (mLurckerTrapEventObj != null)
                {
                    mLurckerTrapEventView = mLurckerTrapEventObj.AddComponent<UI_LurkerTrapEvent_Logic>();
                    mLurckerTrapEventView.OpenUI();
                    mLurckerTrapEventView.ShowSelectPosTips();
                    InitLukerPos();
                }

                mTimer = 0;
                mState = TrapState.SelectPos;
            }
        }
        else if (mState == TrapState.SelectPos)
        {
            // After 0.2 s the hero may move and every flashing tile plays its particle effect.
            if (mTimer < 0.2f)
                mTimer += Time.deltaTime;
            else
            {
                StartMoveHero();
                ParticleSystem particle = null;
                for (int i = 0; i < mTrapRangeTipsList.Count; i++)
                {
                    // Assumes each tile effect has a ParticleSystem on its first child.
                    particle = mTrapRangeTipsList[i].transform.GetChild(0).GetComponent<ParticleSystem>();
                    particle.playOnAwake = true;
                    particle.Play();
                }
                ((MultiDungeonsApp)mBaseApp).DungeonsCamera.IfReleaseCameraControl = true;
                // The select window lasts as long as the last tile's particle effect.
                if (particle != null)
                    mSelectPosTime = particle.duration;

                mLurckerTrapEventView.HideTitle();
                mTimer = 0;
                mState = TrapState.ShowLurker;
            }
        }
        else if (mState == TrapState.ShowLurker)
        {
            // When the window ends, the camera target snaps to the hero, camera control is taken
            // back, the tiles are hidden and the spikes appear.
            if (mTimer < mSelectPosTime)
                mTimer += Time.deltaTime;
            else
            {
                ((MultiDungeonsApp)mBaseApp).DungeonsCamera.mTempTarget.transform.position = ((MultiDungeonsApp)mBaseApp).Controller.transform.position;
                ((MultiDungeonsApp)mBaseApp).DungeonsCamera.ForbitTap = true;
                ((MultiDungeonsApp)mBaseApp).DungeonsCamera.IfReleaseCameraControl = false;
                for (int i = 0; i < mTrapRangeTipsList.Count; i++)
                {
                    mTrapRangeTipsList[i].SetActive(false);
                }
                mLurckerTrapEventView.HideSelectPosTips();
                ShowLurker();
                mTimer = 0;
                mState = TrapState.End;
            }
        }
    }

    private void InitLukerPos()
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        // Only x and z are set, so each sampled point sits at height 0 before the rays are cast.
        Vector3 tempPos = Vector3.zero;
        const int UISIZE = 3;
        float groundWidth = Ground.GroundWidth;
        // Samples the 3×3 tiles centred on the hero, offset by -1, 0 and +1 tile widths on x and
        // z.
        for (int i = 0; i < UISIZE; i++)
        {
            Vector3 tempVolume = app.Controller.transform.position;
            for (int j = 0; j < UISIZE; j++)
            {
                tempPos.x = tempVolume.x + (i - 1) * groundWidth;
                tempPos.z = tempVolume.z + (j - 1) * groundWidth;
                //如果不是方格子
                if (Physics.Raycast(tempPos + Vector3.up, Vector3.down, 5f, 1 << 10))
                {
                    //如果既是路又在事件格子内
                    if (Physics.Raycast(tempPos + Vector3.up, Vector3.down, 5f, 1 << 11) && Mathf.Abs(Vector3.Distance(tempPos, this.mEvent.Position)) > 0.5f * groundWidth)
                    {
                        this.mEventGroundList.Add(tempPos);
                    }
                    else
                    {
                        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_box_flashing");
                        if (effect != null)
                        {
                            effect.transform.SetParent(transform);
                            effect.transform.position = tempPos;
                            mTrapRangeTipsList.Add(effect);
                        }
                    }
                }
            }
        }
        if (mTrapRangeTipsList != null && mTrapRangeTipsList.Count > 0)
        {
            // Only the first tile's audio plays, so the cue sounds once.
            DIYAudioPlay audio = mTrapRangeTipsList[0].GetComponent<DIYAudioPlay>();
            if (audio != null)
            {
                audio.Play();
                audio = null;
            }
        }

        // Walks a 5×5 grid of offsets from -2 to +2 tiles around the hero.
        for (int i = -2, iLen = 3; i < iLen; i++)
        {
            for (int j = -2; j < iLen; j++)
            {
                Vector3 tempVec = app.Controller.transform.position + Vector3.right * i * groundWidth + Vector3.forward * j * groundWidth;
                // Unmarked path tiles are matched on x and z within half a tile, so the height
                // and small rounding differences from the first loop do not matter.
                if (i == -2 || i == 2 || j == -2 || j == 2 || mEventGroundList.Exists(p => Mathf.Abs(p.x - tempVec.x) < 0.5f * groundWidth && Mathf.Abs(p.z - tempVec.z) < 0.5f * groundWidth))
                {
                    // Named after its grid offset. Layer 9 and a 2 × 0.5 × 2 box make it a
                    // blocking tile.
                    GameObject obj = new GameObject(i + "|" + j);
                    obj.transform.parent = this.transform;
                    obj.transform.position = tempVec;
                    obj.transform.localScale = Vector3.one;
                    obj.layer = 9;
                    BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
                    boxCollider.size = new Vector3(2, 0.5f, 2);
                    mForbiddebLine.Add(obj);
                }
            }
        }
    }

    private void StartMoveHero()
    {
        MultiDungeonsApp app = ((MultiDungeonsApp)mBaseApp);

        app.ScanPath();
        app.DungeonsCamera.ForbitTap = false;
        // Flags the app as being in the trap, so the hero can move during the select window.
        app.IsInLurkerEvent = true;

    }

    private void ShowLurker()
    {
        // About half the flashing tiles become spikes. For example, 6 tiles give count 3: the
        // trigger tile plus 2 random tiles.
        int count = Mathf.RoundToInt(mTrapRangeTipsList.Count / 2f);

        List<Vector3> tempOptionalPoints = new List<Vector3>();//可选择点
        List<Vector3> tempEventPoints = new List<Vector3>();
        for (int i = 0; i < mTrapRangeTipsList.Count; i++)
        {
            tempOptionalPoints.Add(mTrapRangeTipsList[i].transform.position);
        }
        tempEventPoints.Add(TriggerPos);
        // The trigger tile is always a spike, so it is removed from the random pool to avoid being
        // picked twice.
        tempOptionalPoints.Remove(TriggerPos);
        for (int i = 0; i < count - 1; i++)
        {
            Vector3 tempPos = tempOptionalPoints[Random.Range(0, tempOptionalPoints.Count)];
            tempEventPoints.Add(tempPos);
            tempOptionalPoints.Remove(tempPos);
        }

        bool isGameWin = true;
        Vector3 tempVec = ((MultiDungeonsApp)mBaseApp).Controller.transform.position + Vector3.down * 0.1f;
        //冲突验证
        Vector3 tempHeroPos = ((MultiDungeonsApp)mBaseApp).Controller.transform.position;
        for (int i = 0; i < tempEventPoints.Count; i++)
        {
            // A spike within one unit of the hero, checked 0.1 below the hero's position, counts
            // as a hit. Only the first such spike is checked.
            if (Vector3.Distance(tempEventPoints[i], tempVec) < 1)
            {
                if (this.mEvent.Idx == MustSuccessIdx)
                {
                    // For the always-win event, the spike under the hero is dropped instead of
                    // hitting.
                    tempEventPoints.RemoveAt(i);
                }
                isGameWin = this.mEvent.Idx == MustSuccessIdx;
                if (!isGameWin)
                {
                    // On a loss, the hero is later placed on the spike that hit.
                    tempHeroPos = tempEventPoints[i];
                }
                break;
            }
        }

        //显示其余的lurker
        for (int i = 0; i < tempEventPoints.Count; i++)
        {
            tempVec = tempEventPoints[i];

            string spikesName = "floor_spikes";

            GameObject trapRes = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + spikesName, spikesName, this.transform);
            // An empty object is still added to mLurkerList, so End clears it with the rest.
            if(trapRes == null)
            {
                trapRes = new GameObject("ERROR_trapRes");
            }
            else if (trapRes != null)
            {
                trapRes.transform.position = tempVec;
                UtilPlaySound audio = trapRes.GetComponentInChildren<UtilPlaySound>();

                if (audio != null)
                {
                    audio.Play();
                    audio = null;
                }
            }

            mLurkerList.Add(trapRes);
        }
        // Sends the win or loss to the server and shows the result. The result UI calls PreEnd.
        mLurckerTrapEventView.ShowQteResultTips(isGameWin, PreEnd);


        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsTrapEvent(isGameWin));

        for (int i = 0; i < mTrapRangeTipsList.Count; i++)
        {
            // Snaps the hero to the centre of the flashing tile within one unit of its target
            // position.
            if (Vector3.Distance(mTrapRangeTipsList[i].transform.position, tempHeroPos) < 1)
            {
                tempHeroPos = mTrapRangeTipsList[i].transform.position;
                break;
            }
        }
        MultiDungeonsController character = ((MultiDungeonsApp)mBaseApp).Controller as MultiDungeonsController;
        // StopAt halts the hero on that position.
        character.StopAt(tempHeroPos);

        //清除暂停物块
        for (int i = 0; i < mForbiddebLine.Count; i++)
        {
            Destroy(mForbiddebLine[i]);
        }
        mForbiddebLine.Clear();

        ShowControllerState(isGameWin);
    }

    private void ShowControllerState(bool isGameWin)
    {
        ((MultiDungeonsApp)mBaseApp).IsInLurkerEvent = false;

        if (isGameWin)
        {
            ((MultiDungeonsApp)mBaseApp).Controller.PlayerSprite.AnimationPlay(Hero.AnimationName.Idle, Hero.AnimationName.Stand);
            Vector3 controllerPos = ((MultiDungeonsApp)mBaseApp).Controller.transform.position;
            // Height is flattened to 0 so the spike distance compares ground positions only.
            controllerPos.y = 0f;
            for (int i = 0; i < mLurkerList.Count; i++)
            {
                // On a win, spikes within one tile width of the hero are hidden.
                if (Vector3.Distance(mLurkerList[i].transform.position, controllerPos) < Ground.GroundWidth)
                {
                    mLurkerList[i].SetActive(false);
                }
            }
        }
        else
        {
            GameObject effect = GUIBridge.Instance.CreatEffect("Fx_hit_particle_under_small");
            if (effect != null)
            {
                effect.transform.parent = mEvent.Ground.transform;
                effect.transform.position = ((MultiDungeonsApp)mBaseApp).Controller.transform.position;
                Destroy(effect, 0.3f);
            }

            ((MultiDungeonsApp)mBaseApp).Controller.PlayerSprite.AnimationPlay(Hero.AnimationName.IdleHit, Hero.AnimationName.Stand, true);
            Renderer render = ((MultiDungeonsApp)mBaseApp).Controller.PlayerSprite.SpriteBody.GetComponent<Renderer>();

            OriShader = render.material.shader;
            OriColor = render.material.color;
            // Temporarily swaps the player shader and tints it red for the hit flash.
            render.material.shader = Shader.Find("MatCap/Vertex/Plain Additive");
            render.material.color = new Color(38f / 255f, 0f, 0f);

            ((MultiDungeonsApp)mBaseApp).DungeonsCamera.ShakeCamera(Vector3.up * 1, 0.3f, false);

            // The vigor loss is the event coefficient truncated and negated. For example, a
            // coefficient of 5.7 shows -5.
            var val = -(int)mEvent.Coefficient;
            GUIBridge.Instance.TopController.MyVeiw.RefreshVigorValue(val, ((MultiDungeonsApp)mBaseApp).Controller.transform.position, false);
            // Restores the saved shader and colour after 0.3 s.
            Invoke("RestControllermaterial", 0.3f);
        }

    }

    private void RestControllermaterial()
    {
        Renderer render = ((MultiDungeonsApp)mBaseApp).Controller.PlayerSprite.SpriteBody.GetComponent<Renderer>();
        render.material.color = OriColor;
        render.material.shader = OriShader;
    }

    private void PreEnd()
    {
        End();
        // The closing dialogue opens after End has cleaned up.
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx);
    }

    public void S2C_TrapEvent(BinaryReader ios)
    {
        // Reads the server's trap reply, but nothing else is done with it.
        NetPacket.MultiDungeonsTrapEvent message = ProtocolBridge.Instance.MultiDungeonsTrapEvent(ios);
    }
     

}
