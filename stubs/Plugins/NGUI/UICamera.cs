// Stand-in for NGUI's UICamera (Tasharen Entertainment's NGUI asset): the component on a UI
// camera that turns touches into NGUI's events. There is no touch screen here; the host (the
// start program) delivers each click through UICamera.Click, which sends the object OnPress(true),
// OnPress(false) and OnClick by SendMessage, as NGUI does for a tap, and each drag through
// UICamera.Drag, which sends the drag's events as NGUI does for a finger moved from one object to
// another.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// One touch (or the mouse): where it is and what it is over and pressing.
    /// </summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
    }

    /// <summary>Every enabled UI camera.</summary>
    public static List<UICamera> list = new List<UICamera>();

    /// <summary>Touches that are down.</summary>
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    /// <summary>The touch whose event is being sent; null between events.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>What the last raycast of a touch hit.</summary>
    public static RaycastHit lastHit;

    static Camera mCurrentCamera;

    /// <summary>
    /// The camera that sent the last event; before any event, the first UI camera's.
    /// </summary>
    public static Camera currentCamera
    {
        get
        {
            if (mCurrentCamera == null && list.Count > 0) mCurrentCamera = list[0].cachedCamera;
            return mCurrentCamera;
        }
        set { mCurrentCamera = value; }
    }

    /// <summary>Whether a touch that is down is over a UI object.</summary>
    public static bool isOverUI
    {
        get
        {
            for (int i = 0; i < activeTouches.Count; ++i)
                if (activeTouches[i].current != null) return true;
            return false;
        }
    }

    /// <summary>Layers whose colliders receive the events.</summary>
    public LayerMask eventReceiverMask = -1;

    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
        if (mCurrentCamera == mCam) mCurrentCamera = null;
    }

    /// <summary>
    /// Casts a ray from the screen position through each UI camera that shows that point and
    /// keeps the first collider hit in lastHit. Returns whether one was hit.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            UICamera uc = list[i];
            Camera cam = uc.cachedCamera;
            if (cam == null || !uc.enabled || !uc.gameObject.activeInHierarchy) continue;

            // The UI cameras cover the whole screen.
            if (inPos.x < 0f || inPos.x > Screen.width || inPos.y < 0f || inPos.y > Screen.height) continue;

            Ray ray = cam.ScreenPointToRay(inPos);
            int mask = cam.cullingMask & (int)uc.eventReceiverMask;
            float dist = cam.farClipPlane - cam.nearClipPlane;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, dist, mask))
            {
                lastHit = hit;
                currentCamera = cam;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clicks the object as a tap on it would. The host (the start program) calls this for each
    /// "click" it is given. The touch is placed at the object's screen position under the UI
    /// camera that shows its layer (Input's pointer there too, as a device reports a finger), with
    /// currentTouch, currentCamera and lastHit set as NGUI sets them; then the object is sent
    /// OnPress(true), OnPress(false) and OnClick by SendMessage, which reach UIEventListener and
    /// every other component that handles them.
    /// Nothing is sent to an inactive object, nor to one whose collider is disabled (NGUI's ray
    /// passes through it). currentTouch is null again afterwards.
    /// </summary>
    public static void Click(GameObject go)
    {
        if (!TakesTouch(go)) return;

        MouseOrTouch touch = new MouseOrTouch();
        touch.current = go;
        touch.pressed = go;

        Camera cam = FindCameraFor(LayerOf(go));
        if (cam != null)
        {
            currentCamera = cam;
            Vector3 sp = cam.WorldToScreenPoint(go.transform.position);
            touch.pos = new Vector2(sp.x, sp.y);
            EngineHost.PointAt(touch.pos);
            Raycast(sp);
            currentCamera = cam;
        }

        activeTouches.Add(touch);
        currentTouch = touch;
        try
        {
            Notify(go, "OnPress", true);
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        }
        finally
        {
            activeTouches.Remove(touch);
            currentTouch = null;
        }
    }

    /// <summary>
    /// Drags from one object to another (not itself) as a finger does, pressed on the first, moved
    /// onto the second and lifted there. The host (the start program) calls this for each "drag" it is
    /// given. The first is sent OnPress(true), OnDragStart and OnDrag (the move's delta, in
    /// currentTouch.delta too); the second, which the touch is then over, OnDragOver; once lifted,
    /// OnDragOut goes to the second, OnDragEnd and OnPress(false) to the first, and OnDrop (the
    /// dragged object) to the second, as NGUI sends them. The drag starts only on an object that
    /// takes a tap (see Click); the second gets its events only if it takes the touch when the
    /// finger reaches it (the dragged object's handlers may have turned colliders off or on by
    /// then: NGUI's ray passes through a disabled collider). currentTouch is null again afterwards.
    /// </summary>
    public static void Drag(GameObject from, GameObject to)
    {
        if (!TakesTouch(from)) return;

        MouseOrTouch touch = new MouseOrTouch();
        touch.current = from;
        touch.pressed = from;
        touch.dragged = from;
        touch.pos = ScreenPoint(from);
        EngineHost.PointAt(touch.pos);

        activeTouches.Add(touch);
        currentTouch = touch;
        try
        {
            Notify(from, "OnPress", true);
            Notify(from, "OnDragStart", null);
            Vector2 end = ScreenPoint(to);
            touch.delta = end - touch.pos;
            touch.pos = end;
            EngineHost.PointAt(end);
            Notify(from, "OnDrag", touch.delta);
            // The touch leaves the first object for the second.
            touch.current = TakesTouch(to) ? to : null;
            Notify(from, "OnDragOut", from);
            Notify(touch.current, "OnDragOver", from);
            // Lifted.
            Notify(touch.current, "OnDragOut", from);
            Notify(from, "OnDragEnd", null);
            Notify(from, "OnPress", false);
            Notify(touch.current, "OnDrop", from);
        }
        finally
        {
            activeTouches.Remove(touch);
            currentTouch = null;
        }
    }

    /// <summary>Whether a touch reaches the object: active, and no collider of it disabled.</summary>
    static bool TakesTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (Collider collider in go.GetComponents<Collider>())
        {
            if (!collider.enabled) return false;
        }
        return true;
    }

    /// <summary>The object's screen point under the UI camera that shows its layer (that camera
    /// made current), as a touch on it is placed.</summary>
    static Vector2 ScreenPoint(GameObject go)
    {
        Camera cam = FindCameraFor(LayerOf(go));
        if (cam == null) return Vector2.zero;
        currentCamera = cam;
        Vector3 sp = cam.WorldToScreenPoint(go.transform.position);
        return new Vector2(sp.x, sp.y);
    }

    /// <summary>The layer the object is drawn on: under a UI root, the root's (a UI prefab's
    /// objects are on the UI layer; the placeholders here keep the default one), else its own.</summary>
    static int LayerOf(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.GetComponents<UIRoot>().Length > 0) return t.gameObject.layer;
        }
        return go.layer;
    }

    /// <summary>The UI camera that shows the layer, else any camera that does.</summary>
    static Camera FindCameraFor(int layer)
    {
        int layerMask = 1 << layer;
        for (int i = 0; i < list.Count; ++i)
        {
            Camera c = list[i].cachedCamera;
            if (c != null && (c.cullingMask & layerMask) != 0) return c;
        }
        return NGUITools.FindCameraForLayer(layer);
    }

    /// <summary>Sends the message to an active object, whether or not it handles it.</summary>
    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
