/*
 * Stores a page-turn drag threshold and the next-page and previous-page callbacks passed to
 * SetMoveDelegate, replacing any callbacks set before.
 */
using UnityEngine;

public class UI_DragWheelTurn : MonoBehaviour
{

    /// <summary>
    /// 翻页阀值
    /// </summary>
    public float DragDistance = 2f;

    private bool mDragTouch = false;

    private Vector3 mStartDown;

    private Vector3 mEndUp;

    private UIEventListener.VoidDelegate mNextPageDelegate;

    private UIEventListener.VoidDelegate mPrePageDelegate;

    public void SetMoveDelegate(UIEventListener.VoidDelegate next,UIEventListener.VoidDelegate pre)
    {
        mNextPageDelegate = next;
        mPrePageDelegate = pre;
    }

    private void OnPress(bool press)
    {
    }

    void Update()
    {
    }
}
