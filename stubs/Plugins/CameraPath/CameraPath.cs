// Stand-in for the Camera Path Animator asset (Jasper Stocker): CameraPath, its control points
// and its orientation, field-of-view and delay lists. A path runs through its control points in
// order, straight (Linear) or curved by each point's handles (Bezier). A percentage along the path
// is counted per point (point i of n at i / (n - 1)); a "normalised" percentage is counted by
// distance. The animator (CameraPathAnimator.cs) moves an object along it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPath : MonoBehaviour
{
    public enum Interpolation
    {
        Linear,
        Bezier,
    }

    /// <summary>How the path runs between its points.</summary>
    public Interpolation interpolation = Interpolation.Bezier;

    [SerializeField] List<CameraPathControlPoint> mPoints = new List<CameraPathControlPoint>();
    [SerializeField] CameraPathOrientationList mOrientationList = new CameraPathOrientationList();
    [SerializeField] CameraPathFOVList mFOVList = new CameraPathFOVList();
    [SerializeField] CameraPathDelayList mDelayList = new CameraPathDelayList();

    const int SamplesPerCurve = 20;

    /// <summary>The control point at that index (its path is set on the way out).</summary>
    public CameraPathControlPoint this[int index]
    {
        get
        {
            CameraPathControlPoint point = mPoints[index];
            point.Attach(this, index);
            return point;
        }
    }

    /// <summary>Points of the path. The game's paths do not loop, so this is all of them.</summary>
    public int numberOfPoints { get { return mPoints.Count; } }

    /// <summary>Points stored for the path.</summary>
    public int realNumberOfPoints { get { return mPoints.Count; } }

    int numberOfCurves { get { return Mathf.Max(mPoints.Count - 1, 0); } }

    /// <summary>Rotation at each point, used when the animator's orientation is custom.</summary>
    public CameraPathOrientationList orientationList { get { return mOrientationList; } }

    /// <summary>Field of view at each point.</summary>
    public CameraPathFOVList fovList { get { return mFOVList; } }

    /// <summary>Easing of the move out of each point.</summary>
    public CameraPathDelayList delayList { get { return mDelayList; } }

    /// <summary>The point at the index, kept to the first and last point; null on an empty path.</summary>
    public CameraPathControlPoint GetPoint(int index)
    {
        if (mPoints.Count == 0) return null;
        return this[Mathf.Clamp(index, 0, mPoints.Count - 1)];
    }

    /// <summary>Takes the point at that index out of the path.</summary>
    public void RemovePoint(int index)
    {
        mPoints.RemoveAt(index);
    }

    /// <summary>The point nearest to a per-point percentage.</summary>
    public int GetNearestPointIndex(float percentage)
    {
        if (mPoints.Count == 0) return 0;
        return Mathf.Clamp(Mathf.RoundToInt(Mathf.Clamp01(percentage) * numberOfCurves), 0, mPoints.Count - 1);
    }

    /// <summary>Length of the whole path in world units.</summary>
    public float pathLength
    {
        get
        {
            float length = 0f;
            for (int i = 0; i < numberOfCurves; ++i) length += CurveLength(i);
            return length;
        }
    }

    /// <summary>The distance-based (normalised) percentage of a per-point percentage.</summary>
    public float CalculateNormalisedPercentage(float percentage)
    {
        float total = pathLength;
        if (total <= 0f || numberOfCurves == 0) return Mathf.Clamp01(percentage);
        return DistanceAt(Mathf.Clamp01(percentage)) / total;
    }

    /// <summary>The per-point percentage of a distance-based (normalised) percentage.</summary>
    public float DeNormalisePercentage(float normalised)
    {
        float total = pathLength;
        int curves = numberOfCurves;
        if (total <= 0f || curves == 0) return Mathf.Clamp01(normalised);

        float distance = Mathf.Clamp01(normalised) * total;
        for (int i = 0; i < curves; ++i)
        {
            float len = CurveLength(i);
            if (distance <= len || i == curves - 1)
            {
                float t = len > 0f ? Mathf.Clamp01(distance / len) : 0f;
                return (i + t) / curves;
            }
            distance -= len;
        }
        return 1f;
    }

    /// <summary>World position at a per-point percentage.</summary>
    public Vector3 GetPathPosition(float percentage)
    {
        if (mPoints.Count == 0) return transform.position;
        if (mPoints.Count == 1) return this[0].worldPosition;

        int curve;
        float t;
        CurveAt(percentage, out curve, out t);
        return CurvePoint(curve, t);
    }

    /// <summary>Which curve a per-point percentage falls on, and how far along it (0 to 1).</summary>
    internal void CurveAt(float percentage, out int curve, out float t)
    {
        int curves = numberOfCurves;
        float scaled = Mathf.Clamp01(percentage) * curves;
        curve = Mathf.Min(Mathf.FloorToInt(scaled), curves - 1);
        if (curve < 0) curve = 0;
        t = scaled - curve;
    }

    Vector3 CurvePoint(int curve, float t)
    {
        CameraPathControlPoint a = this[curve];
        CameraPathControlPoint b = this[curve + 1];
        if (interpolation == Interpolation.Linear) return Vector3.Lerp(a.worldPosition, b.worldPosition, t);

        Vector3 p0 = a.worldPosition;
        Vector3 p1 = a.forwardControlPoint;
        Vector3 p2 = b.backwardControlPoint;
        Vector3 p3 = b.worldPosition;
        float u = 1f - t;
        return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
    }

    float CurveLength(int curve)
    {
        if (interpolation == Interpolation.Linear) return Vector3.Distance(this[curve].worldPosition, this[curve + 1].worldPosition);
        float length = 0f;
        Vector3 prev = CurvePoint(curve, 0f);
        for (int i = 1; i <= SamplesPerCurve; ++i)
        {
            Vector3 next = CurvePoint(curve, (float)i / SamplesPerCurve);
            length += (next - prev).magnitude;
            prev = next;
        }
        return length;
    }

    float DistanceAt(float percentage)
    {
        int curve;
        float t;
        CurveAt(percentage, out curve, out t);
        float distance = 0f;
        for (int i = 0; i < curve; ++i) distance += CurveLength(i);
        return distance + CurveLength(curve) * t;
    }
}

/// <summary>
/// One point the path runs through, with the handle that bends a Bezier path at it (the backward
/// handle mirrors the forward one unless it is set on its own).
/// </summary>
[Serializable]
public class CameraPathControlPoint
{
    /// <summary>Position in the path's own space.</summary>
    public Vector3 localPosition;

    /// <summary>Forward handle, as an offset from the point in the path's own space.</summary>
    public Vector3 forwardControlPointLocal;

    [SerializeField] Vector3 mBackwardControlPointLocal;
    [SerializeField] bool mSplitControlPoints = false;
    [NonSerialized] CameraPath mPath;
    [NonSerialized] int mIndex;

    internal void Attach(CameraPath path, int index)
    {
        mPath = path;
        mIndex = index;
    }

    /// <summary>Place of the point in its path.</summary>
    public int index { get { return mIndex; } }

    /// <summary>Distance-based (normalised) percentage of the path at this point.</summary>
    public float percentage
    {
        get
        {
            int curves = mPath.numberOfPoints - 1;
            return curves > 0 ? mPath.CalculateNormalisedPercentage((float)mIndex / curves) : 0f;
        }
    }

    Transform PathTransform { get { return mPath != null ? mPath.transform : null; } }

    public Vector3 worldPosition
    {
        get { return PathTransform != null ? PathTransform.TransformPoint(localPosition) : localPosition; }
        set { localPosition = PathTransform != null ? PathTransform.InverseTransformPoint(value) : value; }
    }

    /// <summary>Forward handle in world space.</summary>
    public Vector3 forwardControlPoint
    {
        get { return worldPosition + Direction(forwardControlPointLocal); }
        set { forwardControlPointLocal = Local(value - worldPosition); }
    }

    /// <summary>Backward handle in world space.</summary>
    public Vector3 backwardControlPoint
    {
        get { return worldPosition + Direction(mSplitControlPoints ? mBackwardControlPointLocal : -forwardControlPointLocal); }
        set
        {
            mBackwardControlPointLocal = Local(value - worldPosition);
            mSplitControlPoints = true;
        }
    }

    Vector3 Direction(Vector3 local) { return PathTransform != null ? PathTransform.rotation * local : local; }

    Vector3 Local(Vector3 direction)
    {
        if (PathTransform == null) return direction;
        Quaternion r = PathTransform.rotation;
        return new Quaternion(-r.x, -r.y, -r.z, r.w) * direction;
    }
}

/// <summary>The rotation (or the object to look at) at one point of the path.</summary>
[Serializable]
public class CameraPathOrientation
{
    public Quaternion rotation = Quaternion.identity;
    [NonSerialized] public Transform lookAt;
}

/// <summary>The field of view at one point of the path.</summary>
[Serializable]
public class CameraPathFOV
{
    public float FOV = 60f;
}

/// <summary>The easing of the move out of one point of the path.</summary>
[Serializable]
public class CameraPathDelay
{
    [NonSerialized] public AnimationCurve outroCurve;
}

/// <summary>One entry per point of the path, by index.</summary>
[Serializable]
public class CameraPathOrientationList
{
    [SerializeField] List<CameraPathOrientation> mItems = new List<CameraPathOrientation>();

    public CameraPathOrientation this[int index] { get { return mItems[index]; } }

    internal int Count { get { return mItems.Count; } }
}

[Serializable]
public class CameraPathFOVList
{
    [SerializeField] List<CameraPathFOV> mItems = new List<CameraPathFOV>();

    public CameraPathFOV this[int index] { get { return mItems[index]; } }

    internal int Count { get { return mItems.Count; } }
}

[Serializable]
public class CameraPathDelayList
{
    [SerializeField] List<CameraPathDelay> mItems = new List<CameraPathDelay>();

    public CameraPathDelay this[int index] { get { return mItems[index]; } }

    internal int Count { get { return mItems.Count; } }
}
