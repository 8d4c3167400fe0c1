// Stand-in for Unity's input and immediate-mode GUI: Input (mouse, touches), Touch,
// TouchScreenKeyboard, GUILayout, TextEditor. The pointer is the mouse's left button, as the host
// reports it (EngineHost.Press: a press at a screen point, held some frames): down in the frame it
// starts, held until it ends, at its point; a phone's one-finger tap reaches the scripts the same
// way. No touch is listed, no keyboard or on-screen keyboard shows (the host clicks UI objects
// through NGUI's UICamera, the pointer moved to the touch with no press, EngineHost.PointAt, and
// types into UIInput); OnGUI is never called since nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>A finger on the screen; there are none here (Input.touchCount is 0).</summary>
    public struct Touch
    {
        public Vector2 position { get { return Vector2.zero; } }
    }

    public static class Input
    {
        static Vector3 sMousePosition;
        static bool sPending;
        static int sPendingFrames;
        static bool sHeld;
        static int sDownFrame = -1;
        static int sLastHeldFrame;

        /// <summary>Where the pointer is (or was last), in screen pixels.</summary>
        public static Vector3 mousePosition { get { return sMousePosition; } }

        public static int touchCount { get { return 0; } }

        /// <summary>Whether the (left) button is held this frame.</summary>
        public static bool GetMouseButton(int button) { return button == 0 && sHeld; }

        /// <summary>Whether the (left) button went down this frame.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sHeld && sDownFrame == Time.frameCount; }

        /// <summary>A press at the screen point, down from the next frame for that many frames
        /// (EngineHost.Press).</summary>
        internal static void Press(Vector2 screenPoint, int frames)
        {
            sMousePosition = new Vector3(screenPoint.x, screenPoint.y, 0f);
            sPending = true;
            sPendingFrames = Math.Max(1, frames);
        }

        /// <summary>The pointer at the screen point, no button pressed (EngineHost.PointAt).</summary>
        internal static void MoveTo(Vector2 screenPoint)
        {
            sMousePosition = new Vector3(screenPoint.x, screenPoint.y, 0f);
        }

        /// <summary>At the start of each frame: a press given since the last frame goes down, a
        /// held one is let go once its frames have passed.</summary>
        internal static void NextFrame()
        {
            if (sPending)
            {
                sPending = false;
                sHeld = true;
                sDownFrame = Time.frameCount;
                sLastHeldFrame = Time.frameCount + sPendingFrames - 1;
            }
            else if (sHeld && Time.frameCount > sLastHeldFrame)
            {
                sHeld = false;
            }
        }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }

        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard(); }
    }

    public class GUILayout
    {
        public static bool Button(string text) { return false; }
    }

    /// <summary>Unity's text editing helper; Copy puts the selection on the system clipboard.
    /// Here the clipboard is the engine's own (EngineHost.Clipboard).</summary>
    public class TextEditor
    {
        int mSelectStart;
        int mSelectEnd;
        public string text = string.Empty;

        public void SelectAll()
        {
            mSelectStart = 0;
            mSelectEnd = text.Length;
        }

        public void Copy()
        {
            if (mSelectEnd > mSelectStart) EngineHost.Clipboard = text.Substring(mSelectStart, mSelectEnd - mSelectStart);
        }
    }
}
