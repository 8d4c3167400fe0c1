/*
 * Drives one player's avatar in a multiplayer dungeon scene: it caches the sprite's anchors, sets
 * up the trigger collider and click effects, requests A* routes through a Seeker, and walks the
 * avatar along the returned waypoints in Update. Route results arrive in OnCalcutePath. For the
 * local player that method trims the route at the first event tile, then StartMoveHero hands it to
 * ClickMoveUpdate, and BackStep returns the avatar when an event or wormhole blocks the walk.
 * Gifts fly as arcing effects between two controllers that are looked up through the app, and
 * received gifts are announced one at a time. InitPlayer must run before InitCurrentControllerData
 * and before the movement calls, since those use the app, sprite and seeker it stores.
 */
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;
using Pathfinding;

/// <summary>
/// 多人控制器
/// </summary>
public class MultiDungeonsController : MultiController
{
    //赠送的礼物列表
    private List<GiftData> mGiftList;

    //世界上玩家收到的礼物清单
    private List<GiftData> mReceivedGiftList;

    /// <summary>
    /// Flight and display duration in seconds for each gift: Update retires a gift effect once this
    /// much real time has passed, and RecieveGift spaces the received-gift tips by it.
    /// </summary>
    private float mGiftShowTime = 2f;

	//英雄身体位置
	private Transform mHeroBody;

    //礼物自己脱离身体的时间
    private const float ShowGiftTime = 2f;

    //赠送道具的出现位置
    private Transform mHeroGiftSender;

    //角色名字泡泡
    private SceneUI_Logic mHeroHeadTip;

    //boss阶段
    private bool mBossBattle;

    /// <summary>
    /// Update advances the click path only in Move; in every other state ClickMoveUpdate does not
    /// run.
    /// </summary>
    MoveState mMoveState;

    /// <summary>
    /// 正确路径复杂 之外的路线
    /// </summary>
    private List<Vector3> mTeamatesBreakPath = new List<Vector3>();

    /// <summary>
    /// The end point last passed to StartPath, before any grid adjustment; a wormhole outlet hit in
    /// OnTriggerEnter receives it as its target.
    /// </summary>
    Vector3 mFinalDestinationPos = Vector3.zero;
    private Transform mBossTransmit;

    /// <summary>
    /// Set by each StartPath call; when true, routes for the local player go through
    /// AdjustEndPosition instead of being used whole.
    /// </summary>
    private bool mAdjustPath = true;

    public MultiDungeonsController()
    {

    }

    /// <summary>
    /// Stores the app and grid graph, caches the sprite's anchors, adds a Seeker and creates the
    /// hidden head tip. It needs a TSprite in the children, because both anchor loops read it.
    /// </summary>
    public void InitPlayer(MultiBaseApp dungeonsApp, Pathfinding.GridGraph gridGraph)
    {
        mGiftList = new List<GiftData>();
        mReceivedGiftList = new List<GiftData>();
        mMoveState = MoveState.Idle;
        mDungeonsApp = dungeonsApp;
        mGamePlayer = gameObject;
        mPlayerTransform = transform;
        mLastPos = mPlayerTransform.position;
        mPlayerSprite = mGamePlayer.GetComponentInChildren<TSprite>();
        // HeadPoint takes the first Head anchor, while the later loop keeps the last Body and the
        // last Head anchors; with a single Head anchor both fields point at the same transform.
        for (int i = 0; i < mPlayerSprite.AnchorTemplate.Length; ++i)
        {
            if (mPlayerSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.Head)
            {
                HeadPoint = mPlayerSprite.AnchorTemplate[i].AnchorPoint;
                break;
            }
        }
        // Bit mask with only bit 10 set, so the raycast in GetDestination hits only colliders on
        // layer 10.
        mWalkableMaskLayer = 0x1 << 10;
        mCurrentWaypoint = 0;
        // Units per second that cover one ground width in WalkTime; with WalkTime 0.36 the avatar
        // crosses one tile in 0.36 seconds whatever the width.
        mMoveSpeed = WelbeDex.Classes.Public.Ground.GroundWidth / WalkTime;
        mSeeker = mGamePlayer.AddComponent<Seeker>();
        mGridGraph = gridGraph;
        mChanageDirInRunning = false;

        // The tip is parented under the avatar with identity rotation and unit scale so it follows
        // the hero, and it stays hidden until a name or gift tip is shown.
        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, transform);
        if (go != null)
        {
            mHeroHeadTip = go.AddComponent<SceneUI_Logic>();
            mHeroHeadTip.transform.parent = transform;
            mHeroHeadTip.transform.localRotation = Quaternion.identity;
            mHeroHeadTip.transform.localScale = Vector3.one;
            if (mDungeonsApp.Atlas != null)
            {
                mHeroHeadTip.SetTextureInfo(mDungeonsApp.Atlas, UIBasicSprite.Type.Simple);
            }
            go.SetActive(false);
        }

        // 自己的角色保存一下赠送道具的节点，双方都保存头部节点
        for (int i = 0; i < mPlayerSprite.AnchorTemplate.Length; ++i)
        {
            if (mPlayerSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.Body)
            {
                mHeroBody = mPlayerSprite.AnchorTemplate[i].AnchorPoint;
            }
            else if (mPlayerSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.Head)
            {
                mHeroGiftSender = mPlayerSprite.AnchorTemplate[i].AnchorPoint;
            }
        }

    }
    public void InitCurrentControllerData()
    {
        // The trigger sphere lets OnTriggerEnter see layer-11 objects. Unity reports trigger
        // contacts only when one side has a Rigidbody, so one is added here with gravity off so
        // the avatar does not fall.
        SphereCollider collider = gameObject.GetComponent<SphereCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<SphereCollider>();
        }
        if (collider != null)
        {
            collider.center = Vector3.zero;
            collider.radius = 0.9f;
            collider.isTrigger = true;
        }
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }
        if (rb != null)
        {
            rb.useGravity = false;
        }


        // Both click effects are created once and then reused. If a prefab can't be created, an
        // empty placeholder object takes its place so later SetActive and transform calls still
        // have a target. Their sound triggers are switched to Custom and played from StartMoveHero
        // and ClickObstacles.
        if (mDestinationEffect == null)
        {
            mDestinationEffect = GUIBridge.Instance.CreatEffect("Fx_click_01_small");
            if (mDestinationEffect == null)
            {
                mDestinationEffect = new GameObject("ERROR__DestinationEffect");
            }
            mDestinationEffect.transform.parent = mDungeonsApp.mResNode.transform;
            mDestinationSound = mDestinationEffect.GetComponent<UtilPlaySound>();
            if (mDestinationSound != null)
            {
                mDestinationSound.trigger = UtilPlaySound.Trigger.Custom;
            }
            mDestinationEffect.SetActive(false);
        }
        if (mObstaclesEffect == null)
        {
            mObstaclesEffect = GUIBridge.Instance.CreatEffect("Fx_click_r_no");
            if (mObstaclesEffect == null)
            {
                mObstaclesEffect = new GameObject("ERROR__DestinationEffect");
            }
            mObstaclesEffect.transform.parent = mDungeonsApp.mResNode.transform;
            mObstaclesEffect.SetActive(false);
            mObstaclesSound = mObstaclesEffect.GetComponent<UtilPlaySound>();
            if (mObstaclesSound != null)
            {
                mObstaclesSound.trigger = UtilPlaySound.Trigger.Custom;
            }
        }
    }
    /// <summary>
    /// Plays the entrance at the avatar's current position.
    /// </summary>
    public void PlayerEntrance(bool isDelay = true)
    {
        PlayerEntrance(isDelay, mPlayerTransform.position);
    }
    /// <summary>
    /// Spawns an effect that is destroyed after 3 seconds and scales the avatar to unit size over
    /// 0.5 s, after a further 0.5 s when isDelay is set. Movement stays forbidden until iTween
    /// calls PlayerEntranceComplete, which restores Idle and rescans the path graph.
    /// </summary>
    public void PlayerEntrance(bool isDelay, Vector3 enterPos)
    {
        GameObject fx = GUIBridge.Instance.CreatEffect("Fx_create"
            , enterPos
            , Quaternion.identity
            , mDungeonsApp.mResNode.transform);
        GameObject.Destroy(fx, 3);
        fx = null;
        ForbitMove();
        Hashtable param = new Hashtable();
        param.Add("scale", Vector3.one);
        param.Add("time", 0.5f);
        if (isDelay)
        {
            param.Add("delay", 0.5f);
        }
        param.Add("easetype", iTween.EaseType.easeInCubic);
        param.Add("oncomplete", "PlayerEntranceComplete");
        param.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(gameObject, param);
    }
    /// <summary>
    /// 玩家的离场动画 
    /// </summary>
    public void PlayerLeave(bool destroy = true)
    {
        ForbitMove();
        // Unity won't start a coroutine on an inactive GameObject, so for a hidden avatar this
        // call only forbids movement.
        if (gameObject.activeSelf)
        {
            StartCoroutine(_PlayerLeave(destroy));
        } 
    }
    /// <summary>
    /// Switches the first material to a transparent shader and fades it to zero alpha in ten steps
    /// of 0.08 s, 0.8 s in total. With destroy set it waits 0.2 s more and calls OnDestroy;
    /// otherwise it sets alpha to 1, hides the object and restores movement.
    /// </summary>
    IEnumerator _PlayerLeave(bool destroy =true)
    {
        SkinnedMeshRenderer mesh = mGamePlayer.GetComponentInChildren<SkinnedMeshRenderer>();
        string old_shader = mesh.materials[0].shader.name;
        mesh.materials[0].shader = Shader.Find("Transparent/VertexLit");
        Color mainColor = mesh.materials[0].GetColor("_Color");
        float start_a = mainColor.a;
        for(int i = 0;i < 10; i++)
        {
            // Each step lowers alpha by a tenth of its starting value: with a start of 1, step 0
            // gives 0.9 and step 9 gives 0.
            mainColor.a = start_a - (start_a / 10.0f) * (i + 1);
            mesh.materials[0].SetColor("_Color", mainColor);
            yield return new WaitForSeconds(0.08f);
        }
        if (destroy)
        {
            yield return new WaitForSeconds(0.2f);
            OnDestroy();
        }
        else
        {
            mainColor.a = 1.0f;
            mesh.materials[0].SetColor("_Color", mainColor);
            this.gameObject.SetActive(false);
            RecoverMove();
        } 
    }
    /// <summary>
    /// The iTween oncomplete target named in PlayerEntrance.
    /// </summary>
    private void PlayerEntranceComplete()
    {
        RecoverMove();
    }
    /// <summary>
    /// Each frame this walks the path, shows at most one received-gift tip, and then moves or
    /// retires the flying gift effects.
    /// </summary>
    protected override void Update()
    {
        if (mMoveState == MoveState.Move)
        {
            ClickMoveUpdate();
        }
        float currentTime = Time.realtimeSinceStartup;
        // 逐一展示被送的礼物
        if (mReceivedGiftList != null&&mReceivedGiftList.Count>0)
        {
            // Only the head of the queue is checked, so tips appear in arrival order, each once
            // real time passes its EndTime.
            GiftData gd = mReceivedGiftList[0];
            if (currentTime >= gd.EndTime)
            {
                mDungeonsApp.ShowGiftTips(gd.SendPlayerName, gd.SendNum);
                mReceivedGiftList.RemoveAt(0);
            }
        }
        // 更新礼物特效的位置
        if (mGiftList != null && mGiftList.Count > 0)
        {
            List<int> removeList = new List<int>();
            for (int i = 0; i < mGiftList.Count; ++i)
            {
                GiftData gd = mGiftList[i];
                // A gift is retired when its effect is gone, when its time is up, or when either
                // player can no longer be found through the app.
                if (gd.GiftEffect == null || currentTime - gd.StartTime >= mGiftShowTime)
                {
                    removeList.Add(i);
                    continue;
                }
                MultiDungeonsController sender = mDungeonsApp.GetPlayerController(gd.SendPlayerIdx);
                MultiDungeonsController recver = mDungeonsApp.GetPlayerController(gd.ReceivePlayerIdx);
                if (sender == null || recver == null)
                {
                    removeList.Add(i);
                    continue;
                }

                // ratio runs from 0 to 1 over mGiftShowTime. The effect moves in a straight line
                // across the ground plane while its height follows a sine arch: ratio 0.5 puts it
                // at the midpoint at height 3, and ratio 1 lands it at height 0.
                float ratio = Mathf.Min((Time.realtimeSinceStartup - gd.StartTime) / mGiftShowTime, 1.0f);
                Vector3 start = sender.transform.localPosition;
                Vector3 end = recver.transform.localPosition;
                Vector3 dir = (end - start).normalized;
                float distance = Vector3.Distance(start, end);

                float height = Mathf.Sin(ratio * Mathf.PI) * 3f;
                Vector3 tmp = start + dir * (ratio * distance);
                // The computed height replaces y outright, so the arc is measured from y = 0 and
                // not from either player's height.
                gd.GiftEffect.transform.localPosition = new Vector3(tmp.x, height, tmp.z);
            }
            // removeList holds ascending indices, so removing from the back keeps the indices
            // still to be removed valid.
            for (int i = removeList.Count - 1; i >= 0; --i)
            {
                int index = removeList[i];
                GiftData gd = mGiftList[index];
                if (gd.GiftEffect != null)
                {
                    GameObject.Destroy(gd.GiftEffect);
                    gd.GiftEffect = null;
                }
                mGiftList.RemoveAt(index);
            }
            removeList.Clear(); removeList = null;
        }
    }
    /// <summary>
    /// Moves toward mDestinationPos by mMoveSpeed each frame. On reaching it, the method either
    /// goes on to the next waypoint, re-plans if a new path arrived mid-move, or ends the walk.
    /// </summary>
    private void ClickMoveUpdate()
    {
        if (mPathNode == null || mPathNode.Count==0)
        {
            return;
        }
        // When the index has run past the list, the walk is cleared and the avatar stands, without
        // the arrival report made further down.
        if (mCurrentWaypoint >= mPathNode.Count)
        {
            if (mDestinationEffect != null)
            {
                mDestinationEffect.SetActive(false);
            }
            iTween.Stop(mGamePlayer);
            mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop.ToString(), true);
            mPathNode.Clear();
            mCurrentWaypoint = 0;
            return;
        }
        mPlayerTransform.position = Vector3.MoveTowards(mPlayerTransform.position, mDestinationPos, mMoveSpeed * Time.deltaTime);
        // A 0.01 tolerance followed by a snap keeps floating-point error from leaving the avatar
        // short of the waypoint.
        if (Vector3.Distance(mPlayerTransform.position, mDestinationPos) <= 0.01f)
        {
            mPlayerTransform.position = mDestinationPos;
            // A path that arrived mid-walk was only recorded by OnCalcutePath. Requesting it again
            // from this exact waypoint makes the new route start on the grid, and on that second
            // callback the distance check passes, so the path is applied.
            if (mChanageDirInRunning)
            {
                mChanageDirInRunning = false;
                mSeeker.StartPath(mPlayerTransform.position, mMoveFinalPos, OnCalcutePath);
            }
            else
            {
                mCurrentWaypoint++;
                if (mCurrentWaypoint < mPathNode.Count)
                {
                    // Waypoints are flattened to y = 0 before use, as in StartMoveHero and
                    // OnCalcutePath.
                    mDestinationPos = mPathNode[mCurrentWaypoint] - mPathNode[mCurrentWaypoint].y * Vector3.up;
                    mLastPos = mPlayerTransform.position;
                    mGamePlayer.transform.LookAt(mDestinationPos);
                }
                else
                {
                    mIsMoving = false;
                    GameCamera.Instance.FollowMode = false;
                    mMoveState = MoveState.Idle;
                    // Only the controller whose PlayerIdx matches the local player reports arrival
                    // to the app; remote avatars just stop.
                    if (PlayerIdx == PlayerPrefsBridge.Instance.PlayerIdx)
                    {
                        mDungeonsApp.PlayerArrivedTargetPos(mPlayerTransform.position);
                    }
                    if (mDestinationEffect != null)
                    {
                        mDestinationEffect.SetActive(false);
                    }
                    iTween.Stop(mGamePlayer);
                    mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop.ToString(), true);
                    mPathNode.Clear();
                    mCurrentWaypoint = 0;
                }
            }
        }
    }
    /// <summary>
    /// Cancels the walk and snaps the avatar to pos. The local player reports the grid-adjusted
    /// position it held before the snap, not pos.
    /// </summary>
    public void StopAt(Vector3 pos)
    {
        mPathNode.Clear();
        mCurrentWaypoint = 0;
        mIsMoving = false;
        GameCamera.Instance.FollowMode = false;
        mMoveState = MoveState.Idle;
        if (PlayerIdx == PlayerPrefsBridge.Instance.PlayerIdx)
        {
            Vector3 adjustPos = AdjustVector3(mPlayerTransform.position);
            mDungeonsApp.PlayerArrivedTargetPos(adjustPos);
        }
        iTween.Stop(mGamePlayer);
        if (mDestinationEffect != null)
        {
            mDestinationEffect.SetActive(false);
        }
        // An action_1 animation already playing is left to finish.
        if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.action_1))
        {
            mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop.ToString(), true);
        }
        transform.position = pos;
    }
    /// <summary>
    /// Sets the target and then starts the step tween toward it.
    /// </summary>
    public void MoveToDestination(Vector3 destination)
    {
        mDestinationPos = destination;
        MoveToDestination();
    }
    public void OnCompleteWalk()
    {
        mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop.ToString(), true);
    }
    
    /// <summary>
    /// 获取测试数据
    /// </summary>
    void GetDestination()
    {
        // The target is one ground width along mMoveDirection. A downward ray from one unit above
        // it, up to 200 units long and against layer 10, snaps it to the hit tile's transform.
        // With no hit, the avatar's own position is kept, so the next tween lasts only 0.01 s.
        mDestinationPos = mGamePlayer.transform.position + mMoveDirection * WelbeDex.Classes.Public.Ground.GroundWidth;
        RaycastHit hitInfo;
        if (Physics.Raycast(mDestinationPos + Vector3.up, Vector3.down, out hitInfo, 200, mWalkableMaskLayer))
        {
            mDestinationPos = hitInfo.collider.transform.position;
        }
        else
        {
            mDestinationPos = mGamePlayer.transform.position;
        }
    }
    /// <summary>
    /// 开始测试移动
    /// </summary>
    void MoveToDestination()
    {
        // Tweens to mDestinationPos over WalkTime, or over 0.01 s when already there, then calls
        // ArriveDestination, which chains the next step while the state is Move.
        Hashtable param = new Hashtable();
        float time = (mGamePlayer.transform.position == mDestinationPos) ? 0.01f : WalkTime;
        Vector3 targetPos = mGamePlayer.transform.position + mMoveDirection;
        mGamePlayer.transform.LookAt(targetPos);
        mLastPos = mGamePlayer.transform.position;
        param.Add("position", mDestinationPos);
        param.Add("time", time);
        param.Add("easetype", iTween.EaseType.linear);
        param.Add("oncomplete", "ArriveDestination");
        param.Add("oncompletetarget", gameObject);
        iTween.MoveTo(mGamePlayer, param);
        if (mGamePlayer.transform.position != mDestinationPos && !mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.walk))
        {
            mPlayerSprite.AnimationPlay(Hero.AnimationName.walk.ToString(), true);
        }
    }
    /// <summary>
    /// 到达目标点后做后续操作
    /// </summary>
    private void ArriveDestination()
    {
        // In Move, each arrival picks the next step and tweens again, so the step walk continues
        // until the state leaves Move.
        if (mMoveState == MoveState.Move)
        {
            GetDestination();
            MoveToDestination();
        }
        else
        {
            mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop, true);
            mMoveState = MoveState.Idle;
        }
    }
    /// <summary>
    /// 回退
    /// </summary>
    public void BackStep()
    {
        // StopPath clears the path, stops tweens and sets Idle before the tween back to mLastPos,
        // the start of the current segment.
        StopPath();
        mDestinationPos = mLastPos;
        // With no distance to cover there is no tween and no BackStepCb call; the avatar just
        // stands.
        if (mDestinationPos != mGamePlayer.transform.position)
        {
            Hashtable param = new Hashtable();
            param.Add("position", mDestinationPos);
            param.Add("time", 0.1f);
            param.Add("easetype", iTween.EaseType.linear);
            param.Add("oncomplete", "BackStepCb");
            param.Add("oncompletetarget", gameObject);
            iTween.MoveTo(mGamePlayer, param);
            mPlayerSprite.AnimationPlay(Hero.AnimationName.walk, true);
        }
        else
        {
            mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop, true);
        }
    }
    /// <summary>
    /// Ends a step back: the avatar stands, then ResetSepBackState clears the step-back flag and
    /// tap lock and restores Idle with a rescan.
    /// </summary>
    private void BackStepCb()
    {
        mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop, true);
        ResetSepBackState();
    }
    /// <summary>
    /// Seeker callback that drops errored paths and records the flattened end as mMoveFinalPos. If
    /// a walk is under way and the avatar is between waypoints, it only moves the marker and sets
    /// mChanageDirInRunning so ClickMoveUpdate re-plans at the next waypoint. Otherwise it builds
    /// mPathNode and starts walking.
    /// </summary>
    private void OnCalcutePath(Pathfinding.Path p)
    {
        if (!p.error)
        {
            Vector3 temp = p.vectorPath[p.vectorPath.Count - 1];
            mMoveFinalPos = temp - temp.y * Vector3.up;
            if (mMoveState == MoveState.Move && Vector3.Distance(mPlayerTransform.position, mDestinationPos) > 0.01f)
            {
                if (mDestinationEffect != null)
                {
                    mDestinationEffect.transform.position = mMoveFinalPos;
                }
                mChanageDirInRunning = true;
                return;
            }

            // Only the local player's routes are cut at events; other players' routes are used as
            // given.
            if (mAdjustPath && PlayerPrefsBridge.Instance.PlayerIdx == mPlayerIdx)
            {
                AdjustEndPosition(p.vectorPath);
            }
            else
            {
                mPathNode = p.vectorPath;
            }

            // CheckMovePath returns true for any path and copies points only when it is given a
            // second list, which is null here, so StartMoveHero always runs.
            if (CheckMovePath(mPathNode, null))
            {
                StartMoveHero(mPathNode);
            }
        }
    }

    /// <summary>
    /// 修正终点位置
    /// </summary>
    /// <param name="vectorPath"></param>
    private void AdjustEndPosition(List<Vector3> vectorPath)
    {
        // Builds mPathNode from vectorPath and cuts it at the first tile whose event stops the
        // walk. Tiles without ground are skipped, and tiles without an event are kept. Example:
        // five tiles with an event of an unlisted type on index 3 give tiles 0 to 2, plus that
        // event's position.
        mPathNode = new List<Vector3>();
        // This value stays in place when no event stops the route.
        mDungeonsApp.WillTriggerEventPosition = new Vector3(-2000, 0, -2000);
        for (int i = 0; i < vectorPath.Count; ++i)
        {
            Vector3 endTiledPos = vectorPath[i]; 
            Ground ground = mDungeonsApp.GetGround(endTiledPos);
            if (ground == null)
            {
                continue;
            }
            EventBehaviour eventBehaviour = mDungeonsApp.QueryEventBehaviour(ground.Idx);
            if (eventBehaviour != null)
            {
                BaseEvent baseEvent = eventBehaviour.Event;
                // RebornPoint and MouseTrap tiles are kept and passed unless they are last, and
                // Bridge tiles are always kept and passed. A WormHole tile is kept and then
                // handled by the checks below.
                if (baseEvent.EventType == BaseEvent.EType.RebornPoint
                    || baseEvent.EventType == BaseEvent.EType.MouseTrap
                    || baseEvent.EventType == BaseEvent.EType.WormHole
                    || baseEvent.EventType == BaseEvent.EType.Bridge)
                {
                    mPathNode.Add(endTiledPos); 
                    if ((baseEvent.EventType == BaseEvent.EType.RebornPoint
                            || baseEvent.EventType == BaseEvent.EType.MouseTrap)
                             && i < vectorPath.Count - 1)
                    {
                        continue;
                    }
                    if(baseEvent.EventType == BaseEvent.EType.Bridge)
                    {
                        continue;
                    }
                }
				// In a GVG app, a CanTrigger event that isn't the last tile does not stop the
				// route, and its tile is kept.
				if(mDungeonsApp is GVGApp && baseEvent.State == BaseEvent.EState.CanTrigger && i < vectorPath.Count -1)
				{
					mPathNode.Add(endTiledPos);
                    continue;
				}
                // Any event that reaches this line ends the route. An event of a type outside the
                // four listed is not itself added, so the avatar stops on the tile before it.
                mDungeonsApp.WillTriggerEventPosition = baseEvent.Position;
                break;
            }
            else
            {
                mPathNode.Add(endTiledPos); 
            }
        }
    }
    /// <summary>
    /// If the route ends where the avatar stands, this plays the stand loop and returns, unless
    /// action_1 is playing, in which case setup continues. Otherwise it shows the destination
    /// marker, hides any obstacle marker, and aims mDestinationPos at the first flattened waypoint
    /// for ClickMoveUpdate.
    /// </summary>
    private void StartMoveHero(List<Vector3> path)
    {
        if (mMoveFinalPos != mGamePlayer.transform.position)
        {
            if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.walk))
            {
                mPlayerSprite.AnimationPlay(Hero.AnimationName.walk.ToString(), true);
            }
        }
        else
        {
            if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.action_1))
            {
                mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop, Hero.AnimationName.stand_loop, true);
                return;
            }
        }
        if (mDestinationEffect != null)
        {
            mDestinationEffect.transform.position = mMoveFinalPos;
            mDestinationEffect.SetActive(true);
        }
        if (mDestinationSound != null)
        {
            mDestinationSound.Play();
        }
        if (mObstaclesEffect != null && mObstaclesEffect.activeSelf)
        {
            mObstaclesEffect.SetActive(false);
        }
        mMoveState = MoveState.Move;
        mCurrentWaypoint = 0;
        mLastPos = mPlayerTransform.position;
        // A null or empty path targets the current position.
        mDestinationPos = path == null || path.Count == 0 ? mLastPos : (path[mCurrentWaypoint] - (path[mCurrentWaypoint].y * Vector3.up));
        mIsMoving = true;
        mGamePlayer.transform.LookAt(mDestinationPos);
    }
    private bool CheckMovePath(List<Vector3> path, List<Vector3> pointList)
    {
        bool flag = true;
        for (int i = 0; i < path.Count; ++i)
        {
            if (pointList != null)
            {
                pointList.Add(path[i]);
            }
        }
        return flag;
    }

    public void ForbitMove()
    {
        mMoveState = MoveState.ForbidenMove;
    }
    /// <summary>
    /// Returns to Idle and, by default, calls the app's ScanPath.
    /// </summary>
    public void RecoverMove(bool scanPath = true)
    {
        mMoveState = MoveState.Idle;
        if (scanPath)
        {
            mDungeonsApp.ScanPath();
        }
    }
    public void CountinueMove()
    {
        mMoveState = MoveState.Move;
    }
    public void ClickObstacles(Vector3 pos)
    {
        // Deactivating first means each click re-enables the effect even when it is already
        // showing.
        mObstaclesEffect.SetActive(false);
        mObstaclesEffect.SetActive(true);
        mObstaclesEffect.transform.position = pos;
        if (mObstaclesSound != null)
        {
            mObstaclesSound.Play();
        }
    }
    void OnTriggerEnter(Collider collider)
    {
        // Ignored while stepping back. Only layer-11 objects whose name starts with WormHoleOutlet
        // act: the avatar steps back, and the outlet's collider is disabled so it doesn't fire
        // again. The outlet then gets the end of the last StartPath as its target before Beging
        // runs.
        if (mIsStepBack)
        {
            return;
        }
        GameObject go = collider.gameObject;
        if (go.layer == 11)
        {
            // A null mPathNode means no path has come back yet for this controller.
            if(mPathNode == null)
            {
                return;
            }
            if (go.name.StartsWith(BaseEvent.EType.WormHoleOutlet.ToString()))
            {
                LogListener.Log("房间传送事件发生了碰撞");
                MultiTransmitBridgeEventBehaviour transmitEventBehaviour = go.GetComponent<MultiTransmitBridgeEventBehaviour>();
                if(transmitEventBehaviour!=null)
                {

					BackStep();
                    Collider coll = transmitEventBehaviour.GetComponent<Collider>();
                    coll.enabled = false;
                    transmitEventBehaviour.TargetPos = mFinalDestinationPos;
                    transmitEventBehaviour.Beging();
				}
            }
        } 
    }
    private void BeginWormholeEvent()
    {

    }
    public void TriggerEvent(bool walkOn, EventBehaviour behaviour)
    {
        
        // Camera follow stops, the marker hides and the app adjusts the camera for the event. When
        // the event can't be walked onto, taps are locked and the avatar steps back with movement
        // forbidden; BackStepCb lifts both later through ResetSepBackState.
        GameCamera.Instance.FollowMode = false;
        mDestinationEffect.SetActive(false);
        mDungeonsApp.AdjustCameraPreEvent(behaviour.Event);

        if (walkOn)
        { 
        }
        else
        { 
            // 无法正常互动，退回去
            GameCamera.Instance.ForbitTap = true;
            mIsStepBack = true;
            mMoveState = MoveState.ForbidenMove;
            BackStep();
        }
    }
    private void ResetSepBackState()
    {
        // Clears the tap lock only when a step back set it, then restores Idle and rescans.
        if (mIsStepBack)
        {
            GameCamera.Instance.ForbitTap = false;
            mIsStepBack = false;
        }
        RecoverMove();
    }
    public void SendGiftToPlayer(int doneeIdx)
    {
    }
    //收下礼物
    public void RecieveGift(int senderIdx, string senderName, int sendNum, Vector3 senderPosition, int receiverIdx)
    {
        // Every gift gets an effect flying from the sender's position and an entry in mGiftList
        // for Update to animate. It is also queued for a tip when senderIdx equals this
        // controller's index. EndTime staggers the tips: with two already queued and a 2 s show
        // time, the new tip shows 4 s after arrival.
        GiftData data = new GiftData();
        data.SendPlayerIdx = senderIdx;
        data.SendPlayerName = senderName;
        data.SendNum = sendNum;
        data.ReceivePlayerIdx = receiverIdx;
        data.StartTime = Time.realtimeSinceStartup;

        data.GiftEffect = GUIBridge.Instance.CreatEffect("Fx_scene_trail", senderPosition, Quaternion.identity, mDungeonsApp.mResNode.transform);
        if (data.GiftEffect != null)
        {
            data.GiftEffect.layer = 0;
            data.GiftEffect.layer = 8;
            data.GiftEffect.transform.localScale = Vector3.one;
        }
        // 获取礼物的玩家自己的礼物，开启礼物挨个展示
        if (senderIdx == mPlayerIdx)
        {
            data.EndTime = data.StartTime + mReceivedGiftList.Count * mGiftShowTime;
            mReceivedGiftList.Add(data);
        }
        mGiftList.Add(data);
    }

    public void CheckGiftList()
	{
		// Effects are destroyed and nulled, so Update drops those entries. With the show time at
		// -1, every later gift also fails Update's time check on its first frame, and its tip
		// EndTime falls no later than its arrival.
		mMoveState = MoveState.Idle;
		for(int i = 0; i < mGiftList.Count; ++ i)
		{
			GameObject g = mGiftList[i].GiftEffect;
			if (g != null)
			{
				GameObject.Destroy(g);
				g = null;
				mGiftList[i].GiftEffect = null;
			}
		}
		mGiftShowTime = -1;
	}

    public void HeroBusyState()
    {
        // Does the same effect cleanup as CheckGiftList but keeps the show time, and sets Busy so
        // Update does not walk the path.
        mMoveState = MoveState.Busy;
        for (int i = 0; i < mGiftList.Count; ++i)
        {
            GameObject g = mGiftList[i].GiftEffect;
            if (g != null)
            {
                GameObject.Destroy(g);
                g = null;
                mGiftList[i].GiftEffect = null;
            }
        }
    }

    /// <summary>
    /// 显示赠送道具Tips
    /// </summary>
    public void SendGiftTips()
    {
        // Shows the gift texture 0.3 above the head anchor for one second; while it shows,
        // CanSendGift is false.
        mHeroHeadTip.transform.position = mHeroGiftSender.position + Vector3.up * 0.3f;
        mHeroHeadTip.ShowTexure("duorenmaoxian-zengsongliwu", true);
        mHeroHeadTip.gameObject.SetActive(true); ;
        Invoke("HideSendGiftTis", 1.0f);
    }
    /// <summary>
    /// 隐藏赠送道具Tips
    /// </summary>
    private void HideSendGiftTis()
    {
        // Called by name through Invoke from SendGiftTips.
        mHeroHeadTip.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示名字Tips
    /// </summary>
    public void ShowNameTips()
    {
        mHeroHeadTip.gameObject.SetActive(true);
        mHeroHeadTip.transform.position = mHeroGiftSender.position + Vector3.up * 0.4f;
        mHeroHeadTip.ShowLabel(mPlayerName); 
    }
    /// <summary>
    /// 隐藏名字Tips
    /// </summary>
    public void HideNameTips()
    {
        mHeroHeadTip.gameObject.SetActive(false);
    }
    public void OnDestroy()
    {
        // 刷出GameOver如果里面还有礼物光效，进行必要的清除
        if (mGiftList != null && mGiftList.Count > 0)
        {
            for (int i = 0; i < mGiftList.Count; ++i)
            {
                if (mGiftList[i].GiftEffect != null)
                {
                    GameObject.Destroy(mGiftList[i].GiftEffect);
                    mGiftList[i].GiftEffect = null;
                }
            }
            //如果退出的是自已那么显示自身效果
            if (mIsCurrentPlayer)
            {
                GiftData gift = mGiftList[mGiftList.Count - 1];
                mDungeonsApp.ShowGiftTips(gift.SendPlayerName, gift.SendNum);
            }
            mGiftList.Clear();
            mGiftList = null;
        }
        if (mReceivedGiftList != null)
        {
            mReceivedGiftList.Clear();
            mReceivedGiftList = null;
        }
        if (mGamePlayer != null)
        {
            mGamePlayer.SetActive(false);
            GameObject.Destroy(mGamePlayer);
        }
    }
    //显示等待对方回我的战役的气泡
    public void ShowPKWaitingBar()
    {
    }
    //隐藏会话框
    public void HidePKWaitingBar()
    {
    }
    public Vector3 DestinationPos
    {
        get
        {
            // The current waypoint target of ClickMoveUpdate or of the step walk.
            return mDestinationPos;
        }
    }
    public Vector3 LastPos
    {
        get
        {
            // The start of the current segment; BackStep returns here.
            return mLastPos;
        }
        set
        {
            mLastPos = value;
        }
    }
    public GameObject DestinationEffect
    {
        get
        {
            return mDestinationEffect;
        }
    }
    public bool IsForbidenMove
    {
        get
        {
            return mMoveState == MoveState.ForbidenMove;
        }
    }
    public bool IsMoving
    {
        get
        {
            // True from StartMoveHero until arrival, StopAt or StopPath.
            return mIsMoving;
        }
    }
    public Transform ControllerHeadLocation
    {
        get
        {
            return HeadPoint;
        }
    }
    public Transform ControllerPosition
    {
        get
        {
            return mPlayerTransform;
        }
    }
    public Vector3 GiftSendPosition
    {
        get
        {
            return mHeroGiftSender.position + Vector3.up * 0.3f;
        }
    }
    public bool CanSendGift
    {
        get
        {
            // False whenever the head tip is showing, whether for a gift, the name or the boss
            // room.
            return !mHeroHeadTip.gameObject.activeSelf;
        }
    }
    /// <summary>
    /// boss阶段显示自己的姓名，表明是玩家自己
    /// </summary>
    public bool InBossRoom
    {
        get
        {
            return mBossBattle;
        }
        set
        {
            // Turning this on places the player's name 0.6 above the head anchor; turning it off
            // hides the tip, including a gift tip in progress.
            mBossBattle = value;
            if (mHeroHeadTip != null)
            {
                mHeroHeadTip.gameObject.SetActive(mBossBattle);
                if (mBossBattle)
                {
                    mHeroHeadTip.ShowLabel(mPlayerName);
                    mHeroHeadTip.transform.position = mHeroGiftSender.position + Vector3.up * 0.6f;
                }
            }
        }
    }
    public void StartPath(Vector3 start, Vector3 end, bool adjustPath = true)
    {
        // Snaps the start to the grid, drops any held path and asks the Seeker for a route. The
        // result arrives later in OnCalcutePath, which reads the mAdjustPath set here, and the raw
        // end is kept for wormholes.
        mAdjustPath = adjustPath;
        start = AdjustVector3(start);
        mSeeker.ReleaseClaimedPath();
        mSeeker.StartPath(start, end, OnCalcutePath);
        mFinalDestinationPos = end;
    }
    public void StopPath()
    {
        // Cancels everything in progress (marker, path, Seeker claim, camera follow and tweens)
        // and leaves the avatar standing in Idle.
        if (mDestinationEffect != null)
        {
            mDestinationEffect.SetActive(false);
        }
        if (mPathNode != null)
        {
            mPathNode.Clear();
        }
        mSeeker.ReleaseClaimedPath();
        mIsMoving = false;
        GameCamera.Instance.FollowMode = false;
        mPlayerSprite.AnimationPlay(Hero.AnimationName.stand_loop, Hero.AnimationName.stand_loop, true);
        mMoveState = MoveState.Idle;
        iTween.Stop(mGamePlayer);
    }

    /// <summary>
    /// 点击无效，去不了，需要把终点调整到合适的位置
    /// </summary>
    private Vector3 AdjustVector3(Vector3 vec)
    {
        // Truncates toward zero and bumps odd values up to the next even one: 3.7 gives 3 and then
        // 4, while 4.2 gives 4. For negatives the C# remainder is -1, so -3.2 gives -3 and stays
        // odd. y is kept.
        int x = (int)vec.x;
        if (x % 2 == 1)
        {
            x++; 
        }

        int z = (int)vec.z;
        if (z % 2 == 1)
        {
            z++;
        }

        return new Vector3(x, vec.y, z);
    }

    //赠送的礼物类型
    public class GiftData
    {
        /// <summary>
        /// RecieveGift fills these fields; EndTime is set only for entries queued for a tip.
        /// </summary>
        public GiftData() { }

        public int SendPlayerIdx;
        public string SendPlayerName;//从网络上发过来的玩家名字                     
        public int SendNum;
        public int ReceivePlayerIdx;

        public float StartTime;
        public float EndTime;              // 展示已收到礼物的结束时间

        public GameObject GiftEffect;       // 道具特效
    }

    /// <summary>
    /// Update walks the path and ArriveDestination chains steps only in Move.
    /// </summary>
    enum MoveState
    {
        Idle,
        Move,
        ForbidenMove,
        Busy,
        Leave,
    }
    public const int SpriteHeight = 3;
    /// <summary>
    /// Sets both mMoveSpeed and the duration of each step tween.
    /// </summary>
    public const float WalkTime = 0.36f;
    public const float DelayEnterTime = 0.5f;
    public const float EnterTime = 0.5f;
    private MultiBaseApp mDungeonsApp;
    private Transform HeadPoint;
    private int mWalkableMaskLayer;
    private bool mIsStepBack;                       // 点击复杂的路径，触发部分事件，走不完，退回来(如宝箱，其他玩家堵着)
    private Vector3 mLastPos;

    private BaseEvent mCounterEvent;
    private bool mIsMoving;
    private Vector3 mMoveDirection;

    private Pathfinding.GridGraph mGridGraph;
    /// <summary>
    /// The flattened last point of the newest Seeker path; the marker sits on it and a mid-walk
    /// re-plan heads toward it.
    /// </summary>
    private Vector3 mMoveFinalPos;

    private GameObject mDestinationEffect;
    private UtilPlaySound mDestinationSound;

    private Vector3 mDestinationPos;
    /// <summary>
    /// Set when a path arrives between waypoints, and cleared when ClickMoveUpdate re-plans at the
    /// next one.
    /// </summary>
    private bool mChanageDirInRunning;
    private GameObject mObstaclesEffect;
    private UtilPlaySound mObstaclesSound;
}
