// Stand-in for Unity's input and immediate-mode GUI: Input (mouse, touches), Touch,
// TouchScreenKeyboard, GUILayout, TextEditor. There is no pointer or keyboard here: no button is
// down, no touch is active and no on-screen keyboard shows (the host clicks through NGUI's
// UICamera instead); OnGUI is never called since nothing is drawn.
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
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonDown(int button) { return false; }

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
