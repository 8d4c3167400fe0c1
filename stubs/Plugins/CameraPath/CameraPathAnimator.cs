// Stand-in for the Camera Path Animator asset's CameraPathAnimator (Jasper Stocker): moves its
// animation object (usually the camera) along the CameraPath on the same object at pathSpeed
// world units a second through the frame loop, once, in reverse or back and forth, turning
// it as the orientation mode says and setting a camera's field of view from the path's list.
using UnityEngine;

[RequireComponent(typeof(CameraPath))]
public class CameraPathAnimator : MonoBehaviour
{
    public enum animationModes
    {
        once,
        reverse,
        pingPong,
    }

    public enum orientationModes
    {
        custom,
        target,
    }

    /// <summary>The object moved along the path.</summary>
    public Transform animationObject;

    /// <summary>What the object looks at in the target orientation mode.</summary>
    public Transform orientationTarget;

    public animationModes animationMode = animationModes.once;
    public orientationModes orientationMode = orientationModes.custom;

    /// <summary>Speed along the path, in world units a second.</summary>
    public float pathSpeed = 10f;

    /// <summary>Whether the animation starts by itself when the object starts.</summary>
    public bool playOnStart = false;

    CameraPath mPath;
    bool mPlaying = false;
    float mPercentage = 0f;
    bool mPingPongGoingForward = true;

    public CameraPath cameraPath
    {
        get
        {
            if (mPath == null) mPath = GetComponent<CameraPath>();
            return mPath;
        }
    }

    public bool isPlaying { get { return mPlaying; } }

    /// <summary>How far along the path the object is, counted per point (0 to 1).</summary>
    public float percentage { get { return mPercentage; } }

    /// <summary>Whether a ping-pong animation is on its forward leg.</summary>
    public bool pingPongGoingForward { get { return mPingPongGoingForward; } }

    bool isReversed
    {
        get
        {
            return animationMode == animationModes.reverse
                || (animationMode == animationModes.pingPong && !mPingPongGoingForward);
        }
    }

    void Start()
    {
        if (playOnStart) Play();
    }

    /// <summary>Starts or resumes the animation from where it stands.</summary>
    public void Play()
    {
        mPlaying = true;
        UpdateAnimationObject();
    }

    /// <summary>Holds the animation where it stands.</summary>
    public void Pause()
    {
        mPlaying = false;
    }

    /// <summary>Stops the animation and puts it back at the start of its direction.</summary>
    public void Stop()
    {
        mPlaying = false;
        mPingPongGoingForward = true;
        mPercentage = isReversed ? 1f : 0f;
    }

    void Update()
    {
        if (!mPlaying) return;
        CameraPath path = cameraPath;
        if (path == null || path.numberOfPoints < 2) return;

        float length = path.pathLength;
        float step = length > 0f ? pathSpeed * Time.deltaTime / length : 1f;
        float normalised = path.CalculateNormalisedPercentage(mPercentage);
        normalised += isReversed ? -step : step;

        switch (animationMode)
        {
            case animationModes.once:
            case animationModes.reverse:
                if (normalised >= 1f || normalised <= 0f)
                {
                    normalised = Mathf.Clamp01(normalised);
                    mPlaying = false;
                }
                break;
            case animationModes.pingPong:
                if (normalised >= 1f)
                {
                    normalised = 1f;
                    mPingPongGoingForward = false;
                }
                else if (normalised <= 0f)
                {
                    normalised = 0f;
                    mPingPongGoingForward = true;
                }
                break;
        }

        mPercentage = path.DeNormalisePercentage(normalised);
        UpdateAnimationObject();
    }

    /// <summary>Puts the object at the current place of the path, turned and zoomed as set.</summary>
    void UpdateAnimationObject()
    {
        CameraPath path = cameraPath;
        if (animationObject == null || path == null || path.numberOfPoints == 0) return;

        int curve = 0;
        float t = 0f;
        if (path.numberOfPoints > 1)
        {
            path.CurveAt(mPercentage, out curve, out t);
            if (curve < path.delayList.Count)
            {
                AnimationCurve ease = path.delayList[curve].outroCurve;
                if (ease != null) t = Mathf.Clamp01(ease.Evaluate(t));
            }
        }

        Vector3 pos = path.numberOfPoints > 1 ? path.GetPathPosition((curve + t) / (path.numberOfPoints - 1)) : path[0].worldPosition;
        animationObject.position = pos;

        int next = Mathf.Min(curve + 1, path.numberOfPoints - 1);
        switch (orientationMode)
        {
            case orientationModes.custom:
                if (next < path.orientationList.Count)
                {
                    CameraPathOrientation a = path.orientationList[curve];
                    CameraPathOrientation b = path.orientationList[next];
                    Quaternion ra = a.lookAt != null ? Quaternion.LookRotation(a.lookAt.position - pos) : transform.rotation * a.rotation;
                    Quaternion rb = b.lookAt != null ? Quaternion.LookRotation(b.lookAt.position - pos) : transform.rotation * b.rotation;
                    animationObject.rotation = Quaternion.Slerp(ra, rb, t);
                }
                break;
            case orientationModes.target:
                if (orientationTarget != null && (orientationTarget.position - pos).sqrMagnitude > 0f)
                    animationObject.rotation = Quaternion.LookRotation(orientationTarget.position - pos);
                break;
        }

        if (next < path.fovList.Count)
        {
            Camera[] cams = animationObject.GetComponents<Camera>();
            if (cams.Length > 0) cams[0].fieldOfView = Mathf.Lerp(path.fovList[curve].FOV, path.fovList[next].FOV, t);
        }
    }
}
