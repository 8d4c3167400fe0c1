// Stand-in for NGUI's NGUIMath (Tasharen Entertainment's NGUI asset): the layout math that the
// widgets, grids, tables and springs share.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// Where the pivot sits inside a rectangle: x from 0 (left) to 1 (right), y from 0 (bottom)
    /// to 1 (top).
    /// </summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;

        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        else v.x = 0f;

        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        else v.y = 0f;

        return v;
    }

    /// <summary>
    /// Bounds of every active widget under the transform, in the transform's own space.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans, false);
    }

    /// <summary>
    /// Bounds of the widgets under content (inactive ones too if considerInactive), in the space
    /// of relativeTo. With no widget the bounds are empty, centred on content's position.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);

        bool isSet = false;
        Vector3 vMin = Vector3.zero;
        Vector3 vMax = Vector3.zero;

        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
        for (int i = 0; i < widgets.Length; ++i)
        {
            UIWidget w = widgets[i];
            if (!considerInactive && !w.enabled) continue;

            Vector2 po = w.pivotOffset;
            float x0 = -po.x * w.width;
            float y0 = -po.y * w.height;
            float x1 = x0 + w.width;
            float y1 = y0 + w.height;
            Transform wt = w.cachedTransform;

            for (int c = 0; c < 4; ++c)
            {
                Vector3 local = new Vector3(c < 2 ? x0 : x1, (c & 1) == 0 ? y0 : y1, 0f);
                Vector3 v = relativeTo.InverseTransformPoint(wt.TransformPoint(local));
                if (!isSet)
                {
                    isSet = true;
                    vMin = v;
                    vMax = v;
                }
                else
                {
                    vMin = Vector3.Min(vMin, v);
                    vMax = Vector3.Max(vMax, v);
                }
            }
        }

        if (!isSet) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);

        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    /// <summary>
    /// Frame-rate independent approach factor of a spring of the given strength over deltaTime.
    /// </summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    /// <summary>Moves from towards to by a spring of the given strength over deltaTime.</summary>
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
}
