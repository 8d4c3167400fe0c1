// Stand-in for the FingerGestures asset (William Ravaine): the concrete gestures and recognizers
// (drag, pinch, twist, tap) and the discrete recognizer base. They build on the game's own
// ContinuousGesture, DiscreteGesture and ContinuousGestureRecognizer and on the FingerGestures
// bases in the Plugins assembly (stubs/Plugins/FingerGestures), which track the fingers from
// Input, run the recognizers and send each event (OnDrag, OnPinch, OnTwist, OnTap, or the
// recognizer's EventMessageName) to the recognizer's object by SendMessage.
using UnityEngine;

/// <summary>Base of recognizers of one-step gestures: the event is sent once, when recognized.</summary>
public abstract class DiscreteGestureRecognizer<T> : GestureRecognizerTS<T> where T : DiscreteGesture, new()
{
    protected override void OnStateChanged(FingerGesture sender)
    {
        base.OnStateChanged(sender);
        T gesture = (T)sender;
        if (gesture.State == GestureRecognitionState.Ended) RaiseEvent(gesture);
    }
}

/// <summary>Fingers moving together: how far they moved this frame and the frame before.</summary>
public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove;
    public Vector2 LastDelta;
    public Vector2 LastPos;
}

/// <summary>
/// Recognizes a drag once the fingers have moved MoveTolerance pixels (together, with
/// ApplySameDirectionConstraint); it ends when a finger lifts.
/// </summary>
public class DragRecognizer : ContinuousGestureRecognizer<DragGesture>
{
    public float MoveTolerance = 5f;
    public bool ApplySameDirectionConstraint = false;

    public override string GetDefaultEventMessageName() { return "OnDrag"; }

    protected override bool CanBegin(DragGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != RequiredFingerCount || !touches.AllMoving()) return false;
        if (ApplySameDirectionConstraint && !touches.MovingInSameDirection(0.35f)) return false;
        return (touches.GetAveragePosition() - touches.GetAverageStartPosition()).magnitude >= MoveTolerance;
    }

    protected override void OnBegin(DragGesture gesture, FingerGestures.IFingerList touches)
    {
        gesture.Position = touches.GetAveragePosition();
        gesture.LastPos = gesture.Position;
        gesture.DeltaMove = gesture.Position - gesture.StartPosition;
        gesture.LastDelta = Vector2.zero;
    }

    protected override GestureRecognitionState OnRecognize(DragGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != RequiredFingerCount)
            return touches.Count < RequiredFingerCount ? GestureRecognitionState.Ended : GestureRecognitionState.Failed;
        if (ApplySameDirectionConstraint && touches.AllMoving() && !touches.MovingInSameDirection(0.35f))
            return GestureRecognitionState.Ended;

        gesture.Position = touches.GetAveragePosition();
        gesture.LastDelta = gesture.DeltaMove;
        gesture.DeltaMove = gesture.Position - gesture.LastPos;
        if (gesture.DeltaMove.sqrMagnitude > 0f || gesture.LastDelta.sqrMagnitude > 0f) RaiseEvent(gesture);
        gesture.LastPos = gesture.Position;
        return GestureRecognitionState.InProgress;
    }
}

/// <summary>Two fingers moving apart or together: the change of the gap between them this frame.</summary>
public class PinchGesture : ContinuousGesture
{
    public float Delta;
    public float Gap;
}

/// <summary>
/// Recognizes a pinch once two fingers move in opposite directions and their gap has changed by
/// MinDistance pixels; it ends when a finger lifts.
/// </summary>
public class PinchRecognizer : ContinuousGestureRecognizer<PinchGesture>
{
    public float MinDOT = -0.7f;
    public float MinDistance = 5f;

    public PinchRecognizer() { RequiredFingerCount = 2; }

    public override string GetDefaultEventMessageName() { return "OnPinch"; }

    protected override bool CanBegin(PinchGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != 2 || !touches.AllMoving()) return false;
        if (touches.MovingInSameDirection(MinDOT)) return false;
        float startGap = (touches[0].StartPosition - touches[1].StartPosition).magnitude;
        float gap = (touches[0].Position - touches[1].Position).magnitude;
        return Mathf.Abs(gap - startGap) >= MinDistance;
    }

    protected override void OnBegin(PinchGesture gesture, FingerGestures.IFingerList touches)
    {
        gesture.Gap = (touches[0].Position - touches[1].Position).magnitude;
        gesture.Delta = 0f;
    }

    protected override GestureRecognitionState OnRecognize(PinchGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != 2)
        {
            gesture.Delta = 0f;
            return touches.Count < 2 ? GestureRecognitionState.Ended : GestureRecognitionState.Failed;
        }
        float gap = (touches[0].Position - touches[1].Position).magnitude;
        gesture.Delta = gap - gesture.Gap;
        gesture.Gap = gap;
        if (gesture.Delta != 0f) RaiseEvent(gesture);
        return GestureRecognitionState.InProgress;
    }
}

/// <summary>Two fingers turning around each other: the angle turned this frame, in degrees.</summary>
public class TwistGesture : ContinuousGesture
{
    public float DeltaRotation;
    public float TotalRotation;
}

/// <summary>
/// Recognizes a twist once two fingers have turned MinRotation degrees around each other; it ends
/// when a finger lifts.
/// </summary>
public class TwistRecognizer : ContinuousGestureRecognizer<TwistGesture>
{
    public float MinRotation = 1f;

    public TwistRecognizer() { RequiredFingerCount = 2; }

    public override string GetDefaultEventMessageName() { return "OnTwist"; }

    static float SignedAngle(Vector2 from, Vector2 to)
    {
        double angle = System.Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y);
        return (float)(angle * 180.0 / System.Math.PI);
    }

    protected override bool CanBegin(TwistGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != 2 || !touches.AllMoving()) return false;
        Vector2 start = touches[1].StartPosition - touches[0].StartPosition;
        Vector2 now = touches[1].Position - touches[0].Position;
        return Mathf.Abs(SignedAngle(start, now)) >= MinRotation;
    }

    protected override void OnBegin(TwistGesture gesture, FingerGestures.IFingerList touches)
    {
        gesture.DeltaRotation = 0f;
        gesture.TotalRotation = 0f;
    }

    protected override GestureRecognitionState OnRecognize(TwistGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count != 2)
        {
            gesture.DeltaRotation = 0f;
            return touches.Count < 2 ? GestureRecognitionState.Ended : GestureRecognitionState.Failed;
        }
        Vector2 before = touches[1].PreviousPosition - touches[0].PreviousPosition;
        Vector2 now = touches[1].Position - touches[0].Position;
        gesture.DeltaRotation = SignedAngle(before, now);
        gesture.TotalRotation += gesture.DeltaRotation;
        if (gesture.DeltaRotation != 0f) RaiseEvent(gesture);
        return GestureRecognitionState.InProgress;
    }
}

/// <summary>Fingers put down and lifted in place, RequiredTaps times.</summary>
public class TapGesture : DiscreteGesture
{
    public int Taps;
}

/// <summary>
/// Recognizes a tap when the fingers lift RequiredTaps times without moving more than
/// MoveTolerance centimetres; it fails when they move further.
/// </summary>
public class TapRecognizer : DiscreteGestureRecognizer<TapGesture>
{
    public int RequiredTaps = 1;
    public float MoveTolerance = 0.5f;

    public override string GetDefaultEventMessageName() { return "OnTap"; }

    protected override bool CanBegin(TapGesture gesture, FingerGestures.IFingerList touches)
    {
        return touches.Count == RequiredFingerCount;
    }

    protected override void OnBegin(TapGesture gesture, FingerGestures.IFingerList touches)
    {
        gesture.Taps = 0;
    }

    protected override GestureRecognitionState OnRecognize(TapGesture gesture, FingerGestures.IFingerList touches)
    {
        if (touches.Count > 0)
        {
            float moved = (touches.GetAveragePosition() - gesture.StartPosition).magnitude;
            return moved.Centimeters() > MoveTolerance ? GestureRecognitionState.Failed : GestureRecognitionState.InProgress;
        }
        gesture.Taps++;
        return gesture.Taps >= RequiredTaps ? GestureRecognitionState.Ended : GestureRecognitionState.InProgress;
    }
}
