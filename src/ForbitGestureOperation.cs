/// <summary>
/// The dungeon camera's gesture gate (GameCamera sets it as the drag recognizer's delegate): a
/// gesture may not begin while the touch is over the UI or while the camera's gesture control is
/// forbidden (events and dialogues take it over).
/// </summary>
public class ForbitGestureOperation : GestureRecognizerDelegate
{
    public override bool CanBegin(FingerGesture gesture, FingerGestures.IFingerList touches)
    {
        if (UICamera.isOverUI)
        {
            return false;
        }
        if (GameCamera.Instance != null && GameCamera.Instance.IfForbitGestureControl)
        {
            return false;
        }
        return true;
    }
}
