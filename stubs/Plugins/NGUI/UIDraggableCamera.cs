// Stand-in for NGUI's UIDraggableCamera and UIDragCamera (Tasharen Entertainment's NGUI asset):
// a camera that drags over a map. UIDragCamera on a map piece hands the drags it receives
// (OnDrag from UICamera) to the draggable camera, which moves against the drag and is kept over
// the widgets of rootForBounds.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
    /// <summary>Content the camera is kept over.</summary>
    [System.NonSerialized] public Transform rootForBounds;

    /// <summary>Moves the camera against the drag and keeps it over rootForBounds.</summary>
    public void Drag(Vector2 delta)
    {
        Transform trans = transform;
        Vector3 offset = new Vector3(-delta.x, -delta.y, 0f);
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (root != null && Screen.height > 0) offset *= (float)root.activeHeight / Screen.height;
        trans.localPosition += offset;

        if (rootForBounds == null) return;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(rootForBounds);
        if (b.size.x <= 0f && b.size.y <= 0f) return;

        Vector3 wMin = rootForBounds.TransformPoint(b.min);
        Vector3 wMax = rootForBounds.TransformPoint(b.max);
        Vector3 pos = trans.position;
        pos.x = Mathf.Clamp(pos.x, Mathf.Min(wMin.x, wMax.x), Mathf.Max(wMin.x, wMax.x));
        pos.y = Mathf.Clamp(pos.y, Mathf.Min(wMin.y, wMax.y), Mathf.Max(wMin.y, wMax.y));
        trans.position = pos;
    }
}

/// <summary>Hands the drags its object receives to a draggable camera.</summary>
public class UIDragCamera : MonoBehaviour
{
    /// <summary>The camera dragged.</summary>
    [System.NonSerialized] public UIDraggableCamera draggableCamera;

    void OnDrag(Vector2 delta)
    {
        if (enabled && gameObject.activeInHierarchy && draggableCamera != null) draggableCamera.Drag(delta);
    }
}
