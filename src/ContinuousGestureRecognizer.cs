using UnityEngine;

// Base class for all finger gestures that recognizes continuous gestures.
// Continuous gestures generate updates in between the begin and end actions
// of the gesture.
public abstract class ContinuousGestureRecognizer<T> : GestureRecognizerTS<T>
    where T : ContinuousGesture, new()
{
    protected override void Reset(T gesture)
    {
        base.Reset(gesture);
    }

    protected override void OnStateChanged(FingerGesture sender)
    {
        base.OnStateChanged(sender);

        var gesture = (T)sender;
        switch (gesture.State) {
            // Only start, end and qualifying failure raise events here; InProgress changes raise
            // none from this method.
            case GestureRecognitionState.Started:
                RaiseEvent(gesture);
                break;
            case GestureRecognitionState.Ended:
                RaiseEvent(gesture);
                break;
            case GestureRecognitionState.Failed:
                // A gesture failing straight from Ready never raised Started, so no unmatched end
                // event is sent.
                if (gesture.PreviousState != GestureRecognitionState.Ready)
                    RaiseEvent(gesture);
                break;
        }
    }
}
