// Stand-in for the FingerGestures asset (William Ravaine): the finger tracker (FingerGestures),
// the gesture and recognizer bases (FingerGesture, GestureRecognizer, GestureRecognizerTS<T>,
// GestureRecognizerDelegate), the screen raycaster and the distance helpers. Each frame the
// tracker reads the touches (or the left mouse button as one finger) from Input; each recognizer
// hands the fingers down to it to its gestures, which its subclass recognizes (CanBegin, OnBegin,
// OnRecognize), and sends its events (EventMessageName) to its object by SendMessage. The
// continuous and discrete gesture kinds and the concrete recognizers (DragRecognizer ...) are
// compiled with the game, which holds ContinuousGesture, DiscreteGesture and
// ContinuousGestureRecognizer.
using System.Collections.Generic;
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Failed,
    Ended,
}

/// <summary>
/// Tracks the fingers on the screen. There is one active tracker; recognizers read its fingers.
/// </summary>
public class FingerGestures : MonoBehaviour
{
    /// <summary>One finger (touch) on the screen.</summary>
    public class Finger
    {
        bool mIsDown;
        bool mWasDown;
        Vector2 mStartPosition;
        Vector2 mPosition;
        Vector2 mPreviousPosition;

        public bool IsDown { get { return mIsDown; } }
        public Vector2 StartPosition { get { return mStartPosition; } }
        public Vector2 Position { get { return mPosition; } }
        public Vector2 PreviousPosition { get { return mPreviousPosition; } }
        public Vector2 DeltaPosition { get { return mPosition - mPreviousPosition; } }
        public bool IsMoving { get { return (mPosition - mPreviousPosition).sqrMagnitude > 0f; } }

        internal void Update(bool down, Vector2 pos)
        {
            mWasDown = mIsDown;
            mIsDown = down;
            if (down && !mWasDown)
            {
                mStartPosition = pos;
                mPreviousPosition = pos;
            }
            else mPreviousPosition = mPosition;
            if (down) mPosition = pos;
        }
    }

    /// <summary>A set of fingers.</summary>
    public interface IFingerList
    {
        int Count { get; }
        Finger this[int index] { get; }
        Vector2 GetAveragePosition();
        Vector2 GetAverageStartPosition();
        bool AllMoving();
        bool MovingInSameDirection(float tolerance);
    }

    /// <summary>A list of fingers.</summary>
    public class FingerList : IFingerList
    {
        List<Finger> mList = new List<Finger>();

        public int Count { get { return mList.Count; } }
        public Finger this[int index] { get { return mList[index]; } }
        public void Add(Finger finger) { mList.Add(finger); }
        public void Clear() { mList.Clear(); }

        public Vector2 GetAveragePosition()
        {
            Vector2 sum = Vector2.zero;
            for (int i = 0; i < mList.Count; ++i) sum += mList[i].Position;
            return mList.Count > 0 ? sum / mList.Count : sum;
        }

        public Vector2 GetAverageStartPosition()
        {
            Vector2 sum = Vector2.zero;
            for (int i = 0; i < mList.Count; ++i) sum += mList[i].StartPosition;
            return mList.Count > 0 ? sum / mList.Count : sum;
        }

        public bool AllMoving()
        {
            if (mList.Count == 0) return false;
            for (int i = 0; i < mList.Count; ++i) if (!mList[i].IsMoving) return false;
            return true;
        }

        /// <summary>Whether every finger moves within the tolerance (a dot product, -1 to 1) of the first's direction.</summary>
        public bool MovingInSameDirection(float tolerance)
        {
            if (mList.Count < 2) return true;
            Vector2 first = mList[0].DeltaPosition.normalized;
            for (int i = 1; i < mList.Count; ++i)
            {
                Vector2 dir = mList[i].DeltaPosition.normalized;
                if (first.x * dir.x + first.y * dir.y < tolerance) return false;
            }
            return true;
        }
    }

    const int MaxFingers = 5;

    static FingerGestures mInstance;

    /// <summary>Whether the tracker survives scene loads.</summary>
    public bool makePersistent = true;

    Finger[] mFingers = new Finger[MaxFingers];
    FingerList mTouches = new FingerList();
    int mUpdatedFrame = -1;

    /// <summary>The active tracker; null when there is none.</summary>
    public static FingerGestures Instance { get { return mInstance; } }

    void Awake()
    {
        mInstance = this;
        for (int i = 0; i < MaxFingers; ++i) mFingers[i] = new Finger();
    }

    void Start()
    {
        if (makePersistent) DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (mInstance == this) mInstance = null;
    }

    void Update() { UpdateFingers(); }

    /// <summary>The fingers down this frame.</summary>
    public IFingerList Touches
    {
        get
        {
            UpdateFingers();
            return mTouches;
        }
    }

    /// <summary>Reads the touches (or the left mouse button) once per frame.</summary>
    void UpdateFingers()
    {
        if (mUpdatedFrame == Time.frameCount) return;
        mUpdatedFrame = Time.frameCount;

        int touchCount = Input.touchCount;
        for (int i = 0; i < MaxFingers; ++i)
        {
            bool down;
            Vector2 pos = Vector2.zero;
            if (touchCount > 0)
            {
                down = i < touchCount;
                if (down) pos = Input.GetTouch(i).position;
            }
            else
            {
                down = i == 0 && Input.GetMouseButton(0);
                if (down) pos = Input.mousePosition;
            }
            mFingers[i].Update(down, pos);
        }

        mTouches.Clear();
        for (int i = 0; i < MaxFingers; ++i)
            if (mFingers[i].IsDown) mTouches.Add(mFingers[i]);
    }
}

/// <summary>
/// One gesture being recognized: its state, fingers, positions and what is under it.
/// </summary>
public abstract class FingerGesture
{
    public delegate void StateChangedHandler(FingerGesture gesture);

    GestureRecognitionState mState = GestureRecognitionState.Ready;
    GestureRecognitionState mPrevState = GestureRecognitionState.Ready;

    /// <summary>Called each time the state changes.</summary>
    public event StateChangedHandler OnStateChanged;

    /// <summary>Fingers taking part.</summary>
    public FingerGestures.FingerList Fingers = new FingerGestures.FingerList();

    /// <summary>Where the gesture started and where it is, in screen pixels.</summary>
    public Vector2 StartPosition;
    public Vector2 Position;

    /// <summary>What was under the gesture when it was last picked.</summary>
    public ScreenRaycastData Raycast;

    /// <summary>The object under the gesture when it started.</summary>
    public GameObject StartSelection;

    /// <summary>The object under the gesture now.</summary>
    public GameObject Selection;

    /// <summary>The recognizer the gesture belongs to.</summary>
    public GestureRecognizer Recognizer;

    /// <summary>Time the gesture started.</summary>
    public float StartTime;

    public GestureRecognitionState State
    {
        get { return mState; }
        set
        {
            if (mState == value) return;
            mPrevState = mState;
            mState = value;
            if (OnStateChanged != null) OnStateChanged(this);
        }
    }

    public GestureRecognitionState PreviousState { get { return mPrevState; } }

    /// <summary>Finds what is under the gesture's position.</summary>
    internal void PickSelection(ScreenRaycaster raycaster)
    {
        ScreenRaycastData hit;
        if (raycaster != null && raycaster.Raycast(Position, out hit))
        {
            Raycast = hit;
            Selection = hit.GameObject;
        }
        else
        {
            Raycast = new ScreenRaycastData();
            Selection = null;
        }
    }
}

/// <summary>What a screen ray hit.</summary>
public struct ScreenRaycastData
{
    public RaycastHit Hit3D;

    public GameObject GameObject { get { return Hit3D.collider != null ? Hit3D.collider.gameObject : null; } }
}

/// <summary>
/// Casts rays from screen positions through its object's cameras (or the main one) into the
/// scene, skipping the layers of IgnoreLayerMask.
/// </summary>
public class ScreenRaycaster : MonoBehaviour
{
    public LayerMask IgnoreLayerMask;

    /// <summary>The first thing hit through any camera; false when nothing is.</summary>
    public bool Raycast(Vector2 screenPos, out ScreenRaycastData hitData)
    {
        hitData = new ScreenRaycastData();
        Camera[] cameras = GetComponents<Camera>();
        if (cameras.Length == 0) cameras = Camera.main != null ? new Camera[] { Camera.main } : new Camera[0];

        for (int i = 0; i < cameras.Length; ++i)
        {
            Camera cam = cameras[i];
            if (cam == null || !cam.enabled) continue;
            Ray ray = cam.ScreenPointToRay(screenPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, ~(int)IgnoreLayerMask))
            {
                hitData.Hit3D = hit;
                return true;
            }
        }
        return false;
    }
}

/// <summary>Lets an object decide whether a recognizer's gesture may begin.</summary>
public abstract class GestureRecognizerDelegate : MonoBehaviour
{
    public abstract bool CanBegin(FingerGesture gesture, FingerGestures.IFingerList touches);
}

/// <summary>Settings shared by every recognizer.</summary>
public abstract class GestureRecognizer : MonoBehaviour
{
    public enum SelectionType
    {
        Default,
        StartSelection,
        CurrentSelection,
        None,
    }

    /// <summary>Fingers the gesture takes.</summary>
    public int RequiredFingerCount = 1;

    /// <summary>Whether the gesture only begins when exactly its fingers are down.</summary>
    public bool IsExclusive = false;

    /// <summary>How many of the gestures may run at once.</summary>
    public int MaxSimultaneousGestures = 1;

    /// <summary>Whether the object under the gesture also gets the event message.</summary>
    public SelectionType SendMessageToSelection = SelectionType.Default;

    /// <summary>Asked before each gesture begins.</summary>
    [System.NonSerialized] public GestureRecognizerDelegate Delegate;

    /// <summary>Finds what is under each gesture; unset, the one on the recognizer's object.</summary>
    [System.NonSerialized] public ScreenRaycaster Raycaster;

    string mEventMessageName;

    /// <summary>Name of the message sent for each event.</summary>
    public string EventMessageName
    {
        get
        {
            if (string.IsNullOrEmpty(mEventMessageName)) mEventMessageName = GetDefaultEventMessageName();
            return mEventMessageName;
        }
        set { mEventMessageName = value; }
    }

    public abstract string GetDefaultEventMessageName();

    protected virtual void Start()
    {
        if (Raycaster == null)
        {
            ScreenRaycaster[] raycasters = GetComponents<ScreenRaycaster>();
            if (raycasters.Length > 0) Raycaster = raycasters[0];
        }
    }
}

/// <summary>
/// A recognizer of gestures of type T: it keeps MaxSimultaneousGestures of them, starts one when
/// its fingers come down and its subclass agrees, and lets its subclass follow it each frame.
/// </summary>
public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : FingerGesture, new()
{
    List<T> mGestures;

    /// <summary>The recognizer's gestures.</summary>
    public List<T> Gestures
    {
        get
        {
            if (mGestures == null)
            {
                mGestures = new List<T>();
                int count = Mathf.Max(1, MaxSimultaneousGestures);
                for (int i = 0; i < count; ++i)
                {
                    T gesture = new T();
                    gesture.Recognizer = this;
                    gesture.OnStateChanged += OnStateChanged;
                    mGestures.Add(gesture);
                }
            }
            return mGestures;
        }
    }

    /// <summary>Whether a gesture may begin with these fingers.</summary>
    protected abstract bool CanBegin(T gesture, FingerGestures.IFingerList touches);

    /// <summary>Sets a gesture up as it begins.</summary>
    protected abstract void OnBegin(T gesture, FingerGestures.IFingerList touches);

    /// <summary>Follows a running gesture; returns its new state.</summary>
    protected abstract GestureRecognitionState OnRecognize(T gesture, FingerGestures.IFingerList touches);

    /// <summary>Puts a gesture back to Ready with no fingers.</summary>
    protected virtual void Reset(T gesture)
    {
        gesture.Fingers.Clear();
        gesture.State = GestureRecognitionState.Ready;
    }

    /// <summary>Called when a gesture's state changes.</summary>
    protected virtual void OnStateChanged(FingerGesture sender)
    {
    }

    /// <summary>
    /// Sends the gesture's event: the EventMessageName message to this object and, as
    /// SendMessageToSelection says, to the object under the gesture.
    /// </summary>
    protected void RaiseEvent(T gesture)
    {
        gameObject.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);

        GameObject selection = null;
        switch (SendMessageToSelection)
        {
            case SelectionType.Default:
            case SelectionType.CurrentSelection:
                selection = gesture.Selection;
                break;
            case SelectionType.StartSelection:
                selection = gesture.StartSelection;
                break;
        }
        if (selection != null && selection != gameObject)
            selection.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void Update()
    {
        FingerGestures tracker = FingerGestures.Instance;
        if (tracker == null) return;
        FingerGestures.IFingerList touches = tracker.Touches;

        List<T> gestures = Gestures;
        for (int i = 0; i < gestures.Count; ++i)
        {
            T gesture = gestures[i];
            switch (gesture.State)
            {
                case GestureRecognitionState.Ready:
                    TryBegin(gesture, touches);
                    break;
                case GestureRecognitionState.Started:
                case GestureRecognitionState.InProgress:
                    gesture.Position = touches.Count > 0 ? touches.GetAveragePosition() : gesture.Position;
                    GestureRecognitionState next = OnRecognize(gesture, touches);
                    if (next == GestureRecognitionState.InProgress) gesture.PickSelection(Raycaster);
                    gesture.State = next;
                    break;
                case GestureRecognitionState.Ended:
                case GestureRecognitionState.Failed:
                    if (touches.Count == 0) Reset(gesture);
                    break;
            }
        }
    }

    void TryBegin(T gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count == 0) return;
        if (IsExclusive ? touches.Count != RequiredFingerCount : touches.Count < RequiredFingerCount) return;
        if (!CanBegin(gesture, touches)) return;
        if (Delegate != null && !Delegate.CanBegin(gesture, touches)) return;

        gesture.Fingers.Clear();
        for (int i = 0; i < touches.Count && i < RequiredFingerCount; ++i) gesture.Fingers.Add(touches[i]);
        gesture.StartTime = Time.time;
        gesture.StartPosition = gesture.Fingers.GetAverageStartPosition();
        gesture.Position = gesture.Fingers.GetAveragePosition();
        gesture.PickSelection(Raycaster);
        gesture.StartSelection = gesture.Selection;

        OnBegin(gesture, touches);
        gesture.State = GestureRecognitionState.Started;
    }
}

/// <summary>
/// Distances in screen pixels expressed in real units. The screen here has no physical size, so
/// FingerGestures' fallback density of 160 pixels an inch is used.
/// </summary>
public static class FingerGesturesExtensions
{
    const float DefaultDpi = 160f;
    const float CentimetersPerInch = 2.54f;

    /// <summary>The pixel distance in centimetres.</summary>
    public static float Centimeters(this float pixels)
    {
        return pixels / DefaultDpi * CentimetersPerInch;
    }
}
