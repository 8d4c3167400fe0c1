// Stand-in for NGUI's AnimatedAlpha (Tasharen Entertainment's NGUI asset): an alpha value (set by
// an animation or the game) handed to its object's widget and panel every frame.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;

    UIWidget mWidget;
    UIPanel mPanel;

    void OnEnable()
    {
        UIWidget[] widgets = GetComponents<UIWidget>();
        mWidget = widgets.Length > 0 ? widgets[0] : null;
        UIPanel[] panels = GetComponents<UIPanel>();
        mPanel = panels.Length > 0 ? panels[0] : null;
        LateUpdate();
    }

    void LateUpdate()
    {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}
