/*
 * Maps a gesture's recognition state to a coarser phase: Started stays Started, InProgress becomes
 * Updated, both Failed and Ended become Ended, and any other state gives None.
 */
using UnityEngine;

public enum ContinuousGesturePhase {
  None,
  Started,
  Updated,
  Ended
}

public abstract class ContinuousGesture : FingerGesture {
  public ContinuousGesturePhase Phase {
    get {
      switch (State) {
        case GestureRecognitionState.Started: return ContinuousGesturePhase.Started;
        case GestureRecognitionState.InProgress: return ContinuousGesturePhase.Updated;
        case GestureRecognitionState.Failed:
        case GestureRecognitionState.Ended:
          return ContinuousGesturePhase.Ended;
        default:
          return ContinuousGesturePhase.None;
      }
    }
  }
}
