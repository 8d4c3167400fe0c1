/*
 * Follows a CameraPathAnimator as it moves the lobby camera between numbered path points, and
 * shows or hides building title scrolls and colliders for each point. FixedUpdate notices when a
 * move starts, reverses or passes its target point. It then picks the next point with
 * GetNextPoint, calls LeaveBuilding on the point being left and CloseToBuilding on the target, and
 * reports the crossing to LobbyHide when one exists. When the animator stops, Refesh settles on
 * the point nearest the camera and starts a 0.2-second timer; when it runs out, OnCameraStop shows
 * that point's scrolls, updates LobbyHide and fires the one-shot CameraMoveNewGuide callback.
 * Buildings are looked up by TitleType in BuildingTitle, and InitAllCollider can replace their
 * Colliders with components taken from WorldTreeInfo houses.
 */
using UnityEngine;
using WelbeDex;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;

using WelbeDex.GUI;
using UnityEngine.SceneManagement;

public class LobbyCameraPathEventListener : MonoBehaviour
{
    /// <summary>
    /// SetJJCEffect does nothing unless all three of these objects are non-null.
    /// </summary>
    private GameObject JJCEffect;
    private GameObject JJCOpenEffect;
    private GameObject JJCCloseEffect;

    /// <summary>
    /// Its isPlaying, percentage and animationMode drive FixedUpdate; cameraPath point indices are
    /// the pathPoint values the switch statements below handle, 0 to 6.
    /// </summary>
    public CameraPathAnimator Monitored;

    /// <summary>
    /// True from the frame a move is detected until Refesh runs after the animator stops;
    /// CheckCallBack only fires while this is false.
    /// </summary>
    private bool mMonitoredInMoving;
    /// <summary>
    /// Set by ChangeDirection when the animator's mode differs from mMoveModes; while true,
    /// FixedUpdate treats mTargetPoint as the point being left instead of measuring the camera
    /// position.
    /// </summary>
    private bool mChangeState;
    private int mTargetPoint;
    /// <summary>
    /// The point last passed to OnCameraStop; Refesh hands it to LobbyHide.ScanPoint as the point
    /// the camera came from.
    /// </summary>
    private int mLeavePoint;
    /// <summary>
    /// The animation mode recorded when the last move was detected, compared with the animator's
    /// current mode to spot a reversal.
    /// </summary>
    private CameraPathAnimator.animationModes mMoveModes;

    /// <summary>
    /// When set, FixedUpdate counts up timer and calls OnCameraStop once 0.2 seconds have passed.
    /// </summary>
    private bool StartTimer = false;
    private float timer = 0.0f;

    public GameObject TitleParent;

    public LobbyBuilding[] BuildingTitle;

    private enum ScrollAnimation
    {
        Appear,
        Disappear
    }

    private enum BuildingBehavior
    {
        CloseTo,
        Leave
    }

    private string mScrollIdleAnim = "run";
    private string mScrollOpenAnim = "idle_f";
    public LobbyManager Lobbymanager;

    /// <summary>
    /// One-shot callback: CheckCallBack invokes it with null once the camera is not moving, then
    /// clears it.
    /// </summary>
    public UIEventListener.VoidDelegate CameraMoveNewGuide;

    private Camera mMainCamera;

    private void Awake()
    {
        // Starts in forward mode, so a reverse animation counts as a direction change on the first
        // detection.
        mMoveModes = CameraPathAnimator.animationModes.once;
        mChangeState = false;
        // FixedUpdate and Refesh measure path points against this camera's position.
        mMainCamera = Camera.main;
    }

    public void InitJJCEff(WorldTreeInfo info)
    {
    }

    /// <summary>
    /// Hides scrolls and disables colliders at every path point, then settles on point 2 as if the
    /// camera had just stopped there, which may also fire CameraMoveNewGuide.
    /// </summary>
    public void InitCamera()
    {
        int i = 0;
        for (i = 0; i < Monitored.cameraPath.numberOfPoints; i++)
        {
            LeaveBuilding(i);
        }
       mTargetPoint = 2;
        CloseToBuilding(2);
        OnCameraStop(2);
    }

    private void FixedUpdate()
    {
        if (Monitored.isPlaying)
        {
            // ChangeDirection is called a second time only after it has returned false, so the
            // condition means: not yet moving, or direction changed, or target point passed.
            if (!mMonitoredInMoving ||
            (ChangeDirection()) || (!ChangeDirection() && ThroughTargetPoint()))
            {
                mMonitoredInMoving = true;
                // Recording the mode makes ChangeDirection return false until the animator's mode
                // changes again.
                mMoveModes = Monitored.animationMode;
                int prePoint = 0;
                if (mChangeState)
                {
                    // After a reversal, the point the camera was heading to becomes the point it
                    // is leaving.
                    prePoint = mTargetPoint;
                }
                else
                {
                    // The point nearest the animator's percentage is the default; it is replaced
                    // by any point within 0.1 units of the camera.
                    prePoint = Monitored.cameraPath.GetNearestPointIndex(Monitored.percentage);
                    float dist = 0;
                    for (int i = 0; i < Monitored.cameraPath.numberOfPoints; ++i)
                    {
                        dist = Vector3.Distance(Monitored.cameraPath.GetPoint(i).worldPosition, mMainCamera.transform.position);
                        if (Mathf.Abs(dist) < 0.1f)
                        {
                            prePoint = i;
                            break;
                        }
                    }
                }
                                  
                // With prePoint 2, forward mode gives target 3 and any other mode gives 1.
                mTargetPoint = GetNextPoint(prePoint);
                LeaveBuilding(prePoint);
                CloseToBuilding(mTargetPoint);
                if (Lobbymanager.LobbyHide != null)
                {
                    Lobbymanager.LobbyHide.CrossPoint(prePoint, mTargetPoint);
                }
                // A new leg cancels any pending stop timer, so OnCameraStop never fires in the
                // middle of a move.
                StartTimer = false;
                timer = 0;

            }
        }
        // True only on the first FixedUpdate after the animator stops, because Refesh clears
        // mMonitoredInMoving.
        if (!Monitored.isPlaying && mMonitoredInMoving)
        {
            Refesh();
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the 0.2 second delay
        // is counted in physics steps.
        if(StartTimer)
        {
            if (timer < 0.2f)
            {
                timer += Time.deltaTime;
            }
            else
            {
                if (Monitored.pathSpeed >= 5000 && SceneBridge.Instance.BaseApp is GameApp)
                {
                }
                OnCameraStop(mTargetPoint);
                StartTimer = false;
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Settles on a final point after the animator stops and returns it. A point within 50 units of
    /// the camera wins over the nearest-percentage guess, a much looser match than the 0.1 used
    /// while moving.
    /// </summary>
    public int Refesh()
    {
        mMonitoredInMoving = false;
        int reTarget = Monitored.cameraPath.GetNearestPointIndex(Monitored.percentage);
        float dist = 0;
        for (int i = 0; i < Monitored.cameraPath.numberOfPoints; ++i)
        {
            dist = Vector3.Distance(Monitored.cameraPath.GetPoint(i).worldPosition, mMainCamera.transform.position);
            if (Mathf.Abs(dist) < 50)
            {
                reTarget = i;
                break;
            }
        }
        if (Lobbymanager.LobbyHide != null)
        {
            Lobbymanager.LobbyHide.ScanPoint(mLeavePoint, reTarget);
        }
        // Runs only if the settled point differs from the target predicted during the move; it
        // then hides the predicted target and one neighbour, and enables colliders at the settled
        // point.
        if (reTarget != mTargetPoint)
        {
            int previousPoint = mTargetPoint;

            // With reTarget 3 and 7 real points, this gives 2, then the next check (3 < 5)
            // replaces it with 4; with reTarget 5 only this line applies, giving 4.
            if (reTarget > 0)
                previousPoint = reTarget - 1;

            if (reTarget < Monitored.cameraPath.realNumberOfPoints - 2)
                previousPoint = reTarget + 1;

            LeaveBuilding(previousPoint);
            LeaveBuilding(mTargetPoint);
            CloseToBuilding(reTarget);
            mTargetPoint = reTarget;
        }
        // Arms the timer even when the point is unchanged, so OnCameraStop always follows a stop.
        StartTimer = true;
        return mTargetPoint;
    }

    /// <summary>
    /// Forward ("once") mode steps +1 and any other mode steps -1, clamped to 0 through
    /// realNumberOfPoints - 1. For example, leavePoint 6 with 7 real points gives 7, which is
    /// clamped to 6.
    /// </summary>
    private int GetNextPoint(int leavePoint)
    {
        int delta = 0;
        if (Monitored.animationMode == CameraPathAnimator.animationModes.once)
        {
            delta = leavePoint + 1;
        }
        else
        {
            delta = leavePoint - 1;
        }
        if (delta < 0)
        {
            delta = 0;
        }
        else if (delta > Monitored.cameraPath.realNumberOfPoints - 1)
        {
            delta = (Monitored.cameraPath.realNumberOfPoints - 1);
        }
        return delta;
    }

    /// <summary>
    /// As a side effect it sets mChangeState, which FixedUpdate reads right after.
    /// </summary>
    private bool ChangeDirection()
    {
        if (mMoveModes != Monitored.animationMode)
        {
            mChangeState = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the animator's normalised position with the target point's percentage and needs an
    /// overshoot of more than 0.05 in the direction of travel. For example, target 0.40 in forward
    /// mode: 0.46 returns true, 0.44 returns false. Modes other than once and reverse always return
    /// false.
    /// </summary>
    private bool ThroughTargetPoint()
    {
        float targetPointPercentage = Monitored.cameraPath[mTargetPoint].percentage;
        float presentPercentage = Monitored.cameraPath.CalculateNormalisedPercentage(Monitored.percentage);

        if (Monitored.animationMode == CameraPathAnimator.animationModes.once)
        {
            if (presentPercentage > targetPointPercentage && (presentPercentage - targetPointPercentage) > 0.05f)
            {
                return true;
            }
        }
        if (Monitored.animationMode == CameraPathAnimator.animationModes.reverse)
        {
            if (presentPercentage < targetPointPercentage && (targetPointPercentage - presentPercentage) > 0.05f)
            {
                return true;
            }
        }
        return false;
    }

    #region//animation
    /// <summary>
    /// Called only after the stop delay or from InitCamera. It shows scrolls and enables colliders
    /// for the point's buildings, starts the JJC open sequence at point 5, and then notifies
    /// LobbyHide and the guide callback.
    /// </summary>
    private void OnCameraStop(int pathPoint)
    {
        mLeavePoint = pathPoint;
        switch (pathPoint)
        {
            case (0):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.EndlessTower, BuildingBehavior.CloseTo);
                break;
            case (1):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Adventure, BuildingBehavior.CloseTo);

                break;
            case (2):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Barracks, BuildingBehavior.CloseTo);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Storage, BuildingBehavior.CloseTo);

                SetBuildingBehavior(LobbyBuilding.LobbyTitle.CoinFever, BuildingBehavior.CloseTo);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Forge, BuildingBehavior.CloseTo);
                break;
            case (3):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Guild, BuildingBehavior.CloseTo);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.DrawCard, BuildingBehavior.CloseTo);
                break;
            case (4):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Kitchen, BuildingBehavior.CloseTo);
                break;
            case (5):
                SetJJCEffect(true);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.PVP, BuildingBehavior.CloseTo);
                break;
            case (6):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Heirloom, BuildingBehavior.CloseTo);
                break;
            default:
                break;
        }
        if (Lobbymanager.LobbyHide != null)
        {
            Lobbymanager.LobbyHide.SetPoint(pathPoint,false);
        }
        CheckCallBack();
    }

    /// <summary>
    /// Also callable from outside; it does nothing while a move is in progress.
    /// </summary>
    public void CheckCallBack()
    {
        if(CameraMoveNewGuide != null && !mMonitoredInMoving)
        {
            CameraMoveNewGuide(null);
            CameraMoveNewGuide = null;
        }
    }


    /// <summary>
    /// For each title at the point, disables its colliders and hides its scroll; point 5 also
    /// starts the JJC close sequence. Indices outside 0 to 6 do nothing.
    /// </summary>
    public void LeaveBuilding(int pathPoint)
    {
        switch (pathPoint)
        {
            case (0):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.EndlessTower, BuildingBehavior.Leave);

                break;
            case (1):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Adventure, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.MutiAdventure, BuildingBehavior.Leave);
                break;
            case (2):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Barracks, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Storage, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.CoinFever, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Forge, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.MushRoomArana, BuildingBehavior.Leave);
                break;
            case (3):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Guild, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.DrawCard, BuildingBehavior.Leave);
                break;
            case (4):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Kitchen, BuildingBehavior.Leave);
                break;
            case (5):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.PVP, BuildingBehavior.Leave);
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Mail, BuildingBehavior.Leave);
                SetJJCEffect(false);
                break;
            case (6):
                SetBuildingBehavior(LobbyBuilding.LobbyTitle.Heirloom, BuildingBehavior.Leave);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pending open timers are cancelled first, so a fast reversal cannot fire stale show or hide
    /// calls. On opening, the open effect is turned off and on so it re-enables even if already
    /// active; the main effect appears at 0.9s and the open effect hides at 2s. On closing, both
    /// objects hide after 0.5s.
    /// </summary>
    private void SetJJCEffect(bool bo)
    {
        if (JJCOpenEffect == null || JJCCloseEffect == null || JJCEffect == null)
            return;

        CancelInvoke("InvokJJCOpenCEffect");
        CancelInvoke("InvokShowJJCEffect");
        if (bo)
        {
            JJCOpenEffect.SetActive(false);
            JJCOpenEffect.SetActive(true);
            Invoke("InvokJJCOpenCEffect", 2f);
            Invoke("InvokShowJJCEffect", 0.9f);
        }
        else
        {
            JJCCloseEffect.SetActive(true);
            Invoke("InvokeCloseJJCEffect", 0.5f);
        }
    }
    private void InvokJJCOpenCEffect()
    {
        JJCOpenEffect.SetActive(false);
    }
    private void InvokShowJJCEffect()
    {
        JJCEffect.SetActive(true);
    }
    private void InvokeCloseJJCEffect()
    {
        JJCEffect.SetActive(false);
        JJCCloseEffect.SetActive(false);
    }
    /// <summary>
    /// Enables colliders only; scrolls stay hidden until OnCameraStop, so buildings at the target
    /// become clickable while the camera is still moving.
    /// </summary>
    public void CloseToBuilding(int pathPoint)
    {
        switch (pathPoint)
        {
            case (0):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.EndlessTower, true);
                break;
            case (1):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Adventure, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.MutiAdventure, true);
                break;
            case (2):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Barracks, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Storage, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.CoinFever, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Forge, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.MushRoomArana, true);
                break;
            case (3):

                SetBuildingCollider(LobbyBuilding.LobbyTitle.DrawCard, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Guild, true);
                break;
            case (4):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Kitchen, true);
                break;
            case (5):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.PVP, true);
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Mail, true);

                break;
            case (6):
                SetBuildingCollider(LobbyBuilding.LobbyTitle.Heirloom, true);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Entering shows the scroll before enabling colliders, and leaving disables colliders before
    /// hiding the scroll.
    /// </summary>
    private void SetBuildingBehavior(LobbyBuilding.LobbyTitle title, BuildingBehavior behavior)
    {
        switch (behavior)
        {
            case BuildingBehavior.CloseTo:
                SetScrollBehavior(title, ScrollAnimation.Appear);
                SetBuildingCollider(title, true);

                break;
            case BuildingBehavior.Leave:
                SetBuildingCollider(title, false);
                SetScrollBehavior(title, ScrollAnimation.Disappear);

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses the first BuildingTitle entry with a matching TitleType; a title with no entry is
    /// ignored. Toggles the whole GameObject holding ScrollAnimator.
    /// </summary>
    private void SetScrollBehavior(LobbyBuilding.LobbyTitle title, ScrollAnimation type)
    {
        LobbyBuilding theBuilding = null;
        for (int i = 0; i < BuildingTitle.Length; i++)
        {
            if (BuildingTitle[i].TitleType == title)
            {
                theBuilding = BuildingTitle[i];
                break;
            }
        }
        if (theBuilding == null)
            return;

        switch (type)
        {
            case ScrollAnimation.Appear:
                theBuilding.ScrollAnimator.gameObject.SetActive(true);
                break;
            case ScrollAnimation.Disappear:
                theBuilding.ScrollAnimator.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same first-match lookup as SetScrollBehavior; null entries in Colliders are skipped.
    /// </summary>
    private void SetBuildingCollider(LobbyBuilding.LobbyTitle title, bool state)
    {
        LobbyBuilding theBuilding = null;
        for (int i = 0; i < BuildingTitle.Length; i++)
        {
            if (BuildingTitle[i].TitleType == title)
            {
                theBuilding = BuildingTitle[i];
                break;
            }
        }
        if (theBuilding == null)
            return;

        if (theBuilding.Colliders.Length > 0)
        {
            for (int i = 0; i < theBuilding.Colliders.Length; i++)
            {
                if (theBuilding.Colliders[i] != null)
                    theBuilding.Colliders[i].enabled = state;
            }
        }
    }

    #endregion

    /// <summary>
    /// Plays the named state on the scroll's Animator when one is assigned.
    /// </summary>
    private void ScrollPlayAnimation(LobbyBuilding building, string animClip)
    {
        if (building.ScrollAnimator != null)
        {
            AnimatorStateInfo animStateInfo = building.ScrollAnimator.GetNextAnimatorStateInfo(0);
            building.ScrollAnimator.Play(animClip);
        }
    }

    /// <summary>
    /// Casts each integer 0 to 14 to a title. Only Adventure, Forge, Guild, DrawCard, Kitchen and
    /// PVP take colliders from the matching house in info; other titles keep their existing
    /// Colliders.
    /// </summary>
    public void InitAllCollider(WorldTreeInfo info)
    {
        Collider[] colliders;
        for(int i =0; i < 15; i++)
        {
            colliders = null;
            switch ((LobbyBuilding.LobbyTitle)i)
            {
                case LobbyBuilding.LobbyTitle.EndlessTower:
                    break;
                case LobbyBuilding.LobbyTitle.MutiAdventure:
                    break;
                case LobbyBuilding.LobbyTitle.Adventure:
                    colliders = info.AdventureHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.Barracks:
                    break;
                case LobbyBuilding.LobbyTitle.CoinFever:
                    break;
                case LobbyBuilding.LobbyTitle.Storage:
                    break;
                case LobbyBuilding.LobbyTitle.Forge:
                    colliders = info.SmithyHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.MushRoomArana:
                    break;
                case LobbyBuilding.LobbyTitle.Guild:
                    colliders = info.UnionHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.DrawCard:
                    colliders = info.DrawcardHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.Kitchen:
                    colliders = info.KitchenHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.Mail:
                    break;
                case LobbyBuilding.LobbyTitle.PVP:
                    colliders = info.PVPHouse.GetComponents<Collider>();
                    break;
                case LobbyBuilding.LobbyTitle.Heirloom:
                    break;
                case LobbyBuilding.LobbyTitle.MultiDunCampsiteShop:
                    break;
                default:
                    break;
            }
            if (colliders == null)
                continue;

            InitCollider(colliders, (LobbyBuilding.LobbyTitle)i);
        }
 
    }

    /// <summary>
    /// Assigns the array to the first building with the matching title; if no building matches,
    /// nothing changes.
    /// </summary>
    private void InitCollider(Collider[] colliders, LobbyBuilding.LobbyTitle title)
    {
        LobbyBuilding theBuilding = null;
        for (int i = 0; i < BuildingTitle.Length; i++)
        {
            if (BuildingTitle[i].TitleType == title)
            {
                theBuilding = BuildingTitle[i];
                theBuilding.Colliders = colliders;
                break;
            }
        }
    }


    /// <summary>
    /// Only drops references held by the LobbyBuilding and empties its arrays in place; no
    /// GameObject or component is destroyed.
    /// </summary>
    private void UnloadBuilding(LobbyBuilding building)
    {
        if (building == null)
            return;

        if (building.ScrollAnimator != null)
        {
            building.ScrollAnimator = null;
        }
        if (building.ScrollOpenEffect != null)
        {
            building.ScrollOpenEffect = null;
        }
        if (building.ScrollCloseEffect != null)
        {
            building.ScrollCloseEffect = null;
        }
        if (building.Colliders != null && building.Colliders.Length > 0)
        {
            for (int i = 0; i < building.Colliders.Length; i++)
            {
                building.Colliders[i] = null;
            }
        }
        if (building.ScrollMesh != null && building.ScrollMesh.Length > 0)
        {
            for (int i = 0; i < building.ScrollMesh.Length; i++)
            {
                building.ScrollMesh[i] = null;
            }
        }
    }

    private void OnDestroy()
    {
        JJCEffect = null;
        Monitored = null;
        for (int i = 0; i < BuildingTitle.Length; i++)
        {
            UnloadBuilding(BuildingTitle[i]);
        }
    }
}
