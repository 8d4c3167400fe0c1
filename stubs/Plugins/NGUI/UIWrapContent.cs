// Stand-in for NGUI's UIWrapContent (Tasharen Entertainment's NGUI asset): a few children reused
// as the rows of a long scrolled list. The children are laid out itemSize apart along the scroll
// view's axis; as the panel scrolls, a child that leaves one end moves to the other and
// onInitializeItem is called for it with its new place in the list (realIndex), within
// minIndex..maxIndex unless those are equal.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>Distance between two children along the axis.</summary>
    public int itemSize = 100;

    /// <summary>Whether children outside the panel's region are deactivated.</summary>
    public bool cullContent = true;

    /// <summary>Range of row indexes; equal values mean no limit.</summary>
    public int minIndex = 0;
    public int maxIndex = 0;

    /// <summary>Called for a child each time it is given a row.</summary>
    public OnInitializeItem onInitializeItem;

    Transform mTrans;
    UIPanel mPanel;
    UIScrollView mScroll;
    bool mHorizontal = false;
    bool mFirstTime = true;
    List<Transform> mChildren = new List<Transform>();

    void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mPanel != null) mPanel.onClipMove = OnMove;
        mFirstTime = false;
    }

    void OnMove(UIPanel panel) { WrapContent(); }

    /// <summary>Orders the children by where they stand along the axis and lays them out again.</summary>
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        CollectChildren();
        UIGrid.StableSort(mChildren, mHorizontal ? UIGrid.SortHorizontal : UIGrid.SortVertical);
        ResetChildPositions();
    }

    /// <summary>Orders the children by name and lays them out again.</summary>
    public void SortAlphabetically()
    {
        if (!CacheScrollView()) return;
        CollectChildren();
        UIGrid.StableSort(mChildren, UIGrid.SortByName);
        ResetChildPositions();
    }

    void CollectChildren()
    {
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
    }

    bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mPanel == null || mScroll == null) return false;
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    void ResetChildPositions()
    {
        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    /// <summary>
    /// Moves the children that have left the panel's region (by more than half the span of all
    /// children) to the other end, giving each its new row.
    /// </summary>
    public void WrapContent()
    {
        if (mPanel == null || mScroll == null || mChildren.Count == 0) return;

        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;
        int axis = mHorizontal ? 0 : 1;

        float min = corners[0][axis] - itemSize;
        float max = corners[2][axis] + itemSize;

        for (int i = 0; i < mChildren.Count; ++i)
        {
            Transform t = mChildren[i];
            float distance = t.localPosition[axis] - center[axis];

            if (distance < -extents || distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos[axis] += distance < -extents ? ext2 : -ext2;
                distance = pos[axis] - center[axis];
                int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);

                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    t.localPosition = pos;
                    UpdateItem(t, i);
                }
                else allWithinRange = false;
            }
            else if (mFirstTime) UpdateItem(t, i);

            if (cullContent)
            {
                Vector2 co = mPanel.clipOffset;
                distance += (mHorizontal ? co.x : co.y) - mTrans.localPosition[axis];
                bool visible = distance > min && distance < max;
                if (t.gameObject.activeSelf != visible) t.gameObject.SetActive(visible);
            }
        }
        mScroll.restrictWithinPanel = !allWithinRange;
    }

    void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = mScroll.movement == UIScrollView.Movement.Vertical
            ? Mathf.RoundToInt(item.localPosition.y / itemSize)
            : Mathf.RoundToInt(item.localPosition.x / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
