/*
 * Moves one hero over a 2-unit pathfinding grid and plays its hit and death reactions. The seeker
 * sends each computed path to OnCalcutePath. That method checks that every waypoint lies on the
 * grid, stores the list and starts the run animation. Each Update then calls ClickMoveUpdate,
 * which walks the hero to the current waypoint and advances the index. A new path that arrives
 * mid-run is held back: only its endpoint is kept, and the path is recomputed once the hero lands
 * on its current waypoint. BeAttacked halts movement and bounces the hero, and BackToSpine lands
 * it. Init must run first, because later code uses the app, sprite and seeker it sets up.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class LurKerTrapController : MultiController
{
    /// <summary>
    /// Hit particle object, created on each accepted hit and destroyed in BackToSpine.
    /// </summary>
    GameObject mBeAttackedEffect;

    /// <summary>
    /// True from an accepted path until its last waypoint is reached or a hit lands. When it is
    /// false, OnCalcutePath may snap an off-grid hero or play the stop animation instead of
    /// running.
    /// </summary>
    bool mIsMoving = false;

    /// <summary>
    /// The shader and color captured in Init, which BackToGroundOver puts back after the red hit
    /// tint.
    /// </summary>
    Shader mHeroShader;
    Color mHeroColor;

    public override void Init(MultiActivityApp multiActivityApp, float moveSpeed)
    {
        base.Init(multiActivityApp, moveSpeed);

        // Reading material gives this renderer its own material instance, so the later tint
        // affects only this hero.
        Renderer render = mPlayerSprite.SpriteBody.GetComponent<Renderer>();
        mHeroShader = render.material.shader;
        mHeroColor = render.material.color;

        mCurrentWaypoint = 0;

        // The seeker is added at runtime, and every StartPath call below routes its result to
        // OnCalcutePath.
        mSeeker = mGamePlayer.AddComponent<Pathfinding.Seeker>();
    }

    GameObject mDestinationEffect;
    UtilPlaySound mDestinationSound;
    /// <summary>
    /// The current waypoint with its y removed, so the hero moves on the y = 0 plane toward it.
    /// </summary>
    Vector3 mDestinationPos;
    /// <summary>
    /// Set when a path arrives while the hero is running. On the next waypoint arrival
    /// ClickMoveUpdate requests a fresh path to mMoveLastPos.
    /// </summary>
    bool mChanageDirInRunning = false;
    /// <summary>
    /// Once a stunning hit sets this, later hits are ignored and IsMove stays false. Nothing shown
    /// here clears it.
    /// </summary>
    bool mHeroStun = false;

    GameObject mObstaclesEffect;
    UtilPlaySound mObstaclesSound;

    /// <summary>
    /// Endpoint of the latest path, used as the target whenever the route is recomputed.
    /// </summary>
    Vector3 mMoveLastPos;
    /// <summary>
    /// After a waypoint arrival mAlreadyUpdateLocation stays true for this many seconds, until
    /// ResetUpdateState clears it.
    /// </summary>
    float mDelayUpdateLocationTime = 0.1f;
    bool mAlreadyUpdateLocation = false;
    /// <summary>
    /// True from an accepted hit until BackToSpine runs; it blocks further hits and makes IsMove
    /// false.
    /// </summary>
    bool mBeAttacking = false;
    /// <summary>
    /// Set by RefreshPath and consumed at the next waypoint that is not the last.
    /// </summary>
    bool mRefreshPath = false;

    public void InitClickEffect()
    {
        // The trigger sphere and gravity-free Rigidbody let this object take part in Unity trigger
        // events, which need a Rigidbody on one side.
        SphereCollider area = gameObject.AddComponent<SphereCollider>();
        area.center = Vector3.zero;
        area.radius = 0.9f;
        area.isTrigger = true;
        Rigidbody body = gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;

        // If the effect cannot be created, an empty GameObject is made, so later parenting,
        // SetActive and position calls still have a target.
        mDestinationEffect = GUIBridge.Instance.CreatEffect("Fx_click_01_small");
        if (mDestinationEffect == null)
        {
            mDestinationEffect = new GameObject("mDestinationEffect");
        }
        mDestinationEffect.transform.parent = mMultiGameApp.mResNode.transform;

        mDestinationSound = mDestinationEffect.GetComponent<UtilPlaySound>();
        if (mDestinationSound != null)
        {
            mDestinationSound.trigger = UtilPlaySound.Trigger.Custom;
            mDestinationEffect.SetActive(false);
        }

        mObstaclesEffect = GUIBridge.Instance.CreatEffect("Fx_click_r_no");
        if (mObstaclesEffect == null)
        {
            mObstaclesEffect = new GameObject("ERROR__DestinationEffect");
        }
        mObstaclesEffect.transform.parent = mMultiGameApp.mResNode.transform;
        mObstaclesEffect.SetActive(false);

        mObstaclesSound = mObstaclesEffect.GetComponent<UtilPlaySound>();
        if (mObstaclesSound != null)
        {
            mObstaclesSound.trigger = UtilPlaySound.Trigger.Custom;
        }
    }

    /// <summary>
    /// The new keyword hides the base Update. Unity calls this one on the component, so base.Update
    /// must be called explicitly.
    /// </summary>
    protected new void Update()
    {
        base.Update();

        ClickMoveUpdate();
    }

    /// <summary>
    /// A path with its error flag set is ignored, and all state stays as it was.
    /// </summary>
    public void OnCalcutePath(Pathfinding.Path p)
    {
        if (!p.error)
        {
            // While already running and not yet on the current waypoint, only the endpoint and
            // marker are updated. The old waypoint list keeps driving the hero until
            // ClickMoveUpdate re-paths at the next arrival.
            if (mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.eRun) && Vector3.Distance(mPlayerTransform.position, mDestinationPos) > 0.01f)
            {
                mMoveLastPos = p.vectorPath[p.vectorPath.Count - 1];
                if (mDestinationEffect != null)
                {
                    mDestinationEffect.transform.position = mMoveLastPos;
                }
                if (mDestinationSound != null)
                {
                    mDestinationSound.Play();
                }

                mChanageDirInRunning = true;

                return;
            }

            for (int i = 0; i < p.vectorPath.Count; i++ )
            {
                // Each waypoint must lie on a multiple of 2 in x and z, matching the grid's node
                // size. For example, x = 4.0 gives 0 and passes, while x = 5.0 gives 1 and rejects
                // the whole path.
                if (p.vectorPath[i].x % 2f > 0.1f || p.vectorPath[i].z % 2f > 0.1f)
                {
                    LogListener.Log("存在非法坐标，无法行走" + "    " + p.vectorPath[i]);
                    if (!mIsMoving)
                    {
                        mPlayerSprite.AnimationPlay(Hero.AnimationName.eStand.ToString(), true);
                        if (mGamePlayer.transform.position.x % 2f > 0.1f || mGamePlayer.transform.position.z % 2f > 0.1f)
                        {
                            LogListener.Log("============角色坐标不规整，调整角色坐标==============" + mGamePlayer.transform.position);
                            // Snaps the hero to the 2-unit grid and sets y to 0. For example, x =
                            // 5.3 becomes (int)2.65 = 2, times 2 = 4.
                            mGamePlayer.transform.position = new Vector3((int)(mGamePlayer.transform.position.x / 2) * 2, 0, (int)(mGamePlayer.transform.position.z / 2) * 2);
                        }
                    }
                    return;
                }
            }

            mPathNode = p.vectorPath;

            mCurrentWaypoint = 0;

            // The endpoint minus the first waypoint's height. For example, a last point of (6,
            // 0.2, 8) with a first y of 0.2 puts the marker at (6, 0, 8).
            mMoveLastPos = p.vectorPath[p.vectorPath.Count - 1] - p.vectorPath[mCurrentWaypoint].y * Vector3.up;
            if (mDestinationEffect != null)
            {
                mDestinationEffect.transform.position = mMoveLastPos;
                mDestinationEffect.SetActive(true);
            }

            if (mDestinationSound != null)
            {
                mDestinationSound.Play();
            }

            if (mObstaclesEffect != null)
            {
                mObstaclesEffect.SetActive(false);
            }

            mDestinationPos = mPathNode[mCurrentWaypoint] - mPathNode[mCurrentWaypoint].y * Vector3.up;
            // A path that ends where an idle hero already stands only plays stop then stand, and
            // mIsMoving stays false.
            if (!mIsMoving && Vector3.Distance(transform.position, mPathNode[mPathNode.Count - 1]) < 0.1f)
            {
                mPlayerSprite.AnimationPlay(Hero.AnimationName.eStop, Hero.AnimationName.eStand, true);

                return;
            }

            mIsMoving = true;
            mGamePlayer.transform.LookAt(mDestinationPos);
            if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.eRun))
            {
                mPlayerSprite.AnimationPlay(Hero.AnimationName.eRun, true);
            }
        }
    }

    /// <summary>
    /// A waypoint counts as reached only at distance exactly 0. MoveTowards lands on the target
    /// once the remaining gap is within one frame's step, for example speed 5 times 0.02 s, or 0.1
    /// units.
    /// </summary>
    void ClickMoveUpdate()
    {
        // Idle when there is no path or when the index has been pushed past the end, as BeAttacked
        // does.
        if (mPathNode == null || mCurrentWaypoint >= mPathNode.Count)
        {
            return;
        }

        mPlayerTransform.position = Vector3.MoveTowards(mPlayerTransform.position, mDestinationPos, mMoveSpeed * Time.deltaTime);

        if (Vector3.Distance(mPlayerTransform.position, mDestinationPos) == 0)
        {
            if (mChanageDirInRunning)
            {
                mChanageDirInRunning = false;

                // The return skips advancing the index, because the callback will replace
                // mPathNode and reset the index to 0.
                mSeeker.StartPath(mPlayerTransform.position, mMoveLastPos, this.OnCalcutePath);

                return;
            }
            else
            {
                if (!mAlreadyUpdateLocation && mDestinationEffect != null)
                {
                    mAlreadyUpdateLocation = true;

                    Invoke("ResetUpdateState", mDelayUpdateLocationTime);
                }
            }

            mCurrentWaypoint++;
            if (mCurrentWaypoint < mPathNode.Count)
            {
                if (mRefreshPath)
                {
                    // Re-paths from the waypoint just reached. Meanwhile the current list keeps
                    // being followed until the callback replaces it.
                    mSeeker.StartPath(mDestinationPos, mMoveLastPos, this.OnCalcutePath);
                    mRefreshPath = false;
                }
                mDestinationPos = mPathNode[mCurrentWaypoint] - mPathNode[mCurrentWaypoint].y * Vector3.up;
                mGamePlayer.transform.LookAt(mDestinationPos);
            }
            else
            {
                // End of path: clearing the list makes later frames return early. The
                // stop-then-stand sequence from OnCalcutePath is left to finish.
                mPathNode = null;
                mIsMoving = false;
                iTween.Stop(mGamePlayer);

                if (mDestinationEffect != null)
                {
                    mDestinationEffect.SetActive(false);
                }

                if (!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.eStop))
                {
                    mPlayerSprite.AnimationPlay(Hero.AnimationName.eStand.ToString(), true);
                }
            }
        }
    }

    void ResetUpdateState()
    {
        mAlreadyUpdateLocation = false;
    }

    public void ClickOnObsticale(Vector3 pos)
    {
        // Turning the effect off first means a repeated click re-enables it even when it is still
        // active.
        mObstaclesEffect.SetActive(false);
        mObstaclesEffect.SetActive(true);

        mObstaclesEffect.transform.position = pos;

        if (mObstaclesSound != null)
        {
            mObstaclesSound.Play();
        }
    }

    public void BeAttacked(Vector3 stop, bool isStun)
    {
        // Hits are ignored while one is in progress or after a stunning hit.
        if(mHeroStun || mBeAttacking)
        {
            return ;
        }
        mHeroStun = isStun;
        mIsMoving = false;
        mBeAttacking = true;

        if (mDestinationEffect != null)
        {
            mDestinationEffect.SetActive(false);
        }

        if (mPathNode != null)
        {
            // Count + 1 trips the guard in ClickMoveUpdate, so movement stops while the path list
            // itself is kept.
            mCurrentWaypoint = mPathNode.Count + 1;
        }
        if(!mPlayerSprite.IsPlayingAnimation(Hero.AnimationName.eBeAttack))
        {
            mPlayerSprite.AnimationPlay(Hero.AnimationName.eBeAttack, true);
        }

        // Rises 1 unit over 0.2 s. iTween then calls BackToSpine on this object with stop as its
        // argument.
        iTween.MoveTo(mGamePlayer, iTween.Hash("time", 0.2f, "position", mPlayerTransform.position + Vector3.up * 1f, "islocal", false, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "BackToSpine", "oncompletetarget", gameObject, "oncompleteparams", stop));

        mBeAttackedEffect = GUIBridge.Instance.CreatEffect("Fx_hit_particle_under_small");
        if (mBeAttackedEffect == null)
        {
            mBeAttackedEffect = new GameObject("BeAttackedEffect");
        }

        mBeAttackedEffect.transform.parent = mGamePlayer.transform.parent;
        mBeAttackedEffect.transform.position = mPlayerTransform.position;
        mBeAttackedEffect.transform.localRotation = Quaternion.identity;
        mBeAttackedEffect.transform.localScale = Vector3.one;

        Renderer render = mPlayerSprite.SpriteBody.GetComponent<Renderer>();
        render.material.shader = Shader.Find("MatCap/Vertex/Plain Additive");
        render.material.color = new Color(38 / 255f, 0f, 0f);

        // The tint is removed after 0.1 s, before the 0.2 s rise finishes.
        Invoke("BackToGroundOver", 0.1f);

        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Character, "Battle_vol_033", false, 1f);
    }

    /// <summary>
    /// Drops the hero to stop over 0.2 s and frees the hit effect so the next hit can be accepted.
    /// A stunning hit ends in ControllerDie.
    /// </summary>
    void BackToSpine(Vector3 stop)
    {
        iTween.MoveTo(mGamePlayer, iTween.Hash("time", 0.2f, "position", stop, "islocal", false, "easetype", iTween.EaseType.easeInExpo));

        GameObject.Destroy(mBeAttackedEffect);
        mBeAttackedEffect = null;

        mBeAttacking = false;
        if(mHeroStun)
        {
            ControllerDie();
        }
    }

    void BackToGroundOver()
    {
        Renderer render = mPlayerSprite.SpriteBody.GetComponent<Renderer>();
        render.material.shader = mHeroShader;
        render.material.color = mHeroColor;
    }

    /// <summary>
    /// Plays the die animation and hangs the dizziness effect 0.55 units below the first head
    /// anchor that has a point. The loop stops at that anchor even if creating the effect fails.
    /// </summary>
    public void ControllerDie()
    {
        if (mDestinationEffect != null)
        {
            mDestinationEffect.SetActive(false);
        }

        mPlayerSprite.AnimationPlay(Hero.AnimationName.eDie.ToString(), true);

        for (int i = 0; i < mPlayerSprite.AnchorTemplate.Length; i++)
        {
            if (mPlayerSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.eBoneHead && mPlayerSprite.AnchorTemplate[i].AnchorPoint != null)
            {
                GameObject effect = GUIBridge.Instance.CreatEffect("Fx_dizziness");
                if (effect != null)
                {
                    effect.transform.parent = mPlayerSprite.AnchorTemplate[i].AnchorPoint;
                    effect.transform.localPosition = Vector3.down * 0.55f;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.transform.localScale = Vector3.one;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Uses the same anchor search as ControllerDie, but parents the effect to this object at the
    /// anchor's world position, so it does not follow the head bone.
    /// </summary>
    void ShowStunEffect()
    {
        for (int i = 0; i < mPlayerSprite.AnchorTemplate.Length; i++)
        {
            if (mPlayerSprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.eBoneHead && mPlayerSprite.AnchorTemplate[i].AnchorPoint != null)
            {
                GameObject effect = GUIBridge.Instance.CreatEffect("Fx_dizziness");
                if (effect != null)
                {
                    effect.transform.parent = transform;
                    effect.transform.position = mPlayerSprite.AnchorTemplate[i].AnchorPoint.position;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.transform.localScale = Vector3.one;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Only raises a flag. The path is recomputed at the next waypoint arrival, and only if that
    /// waypoint is not the last one.
    /// </summary>
    public void RefreshPath()
    {
        if (mPathNode != null && this.IsMove)
        {
            mRefreshPath = true;
        }
    }

    public override bool IsMove
    {
        // False from the first accepted hit until landing, and for good after a stunning hit.
        get { return !mHeroStun && !mBeAttacking; }
    }
}
