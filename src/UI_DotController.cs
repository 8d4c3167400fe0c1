/*
 * Keeps a row of page-indicator dots in step with a paged view. Init builds one dot per page and
 * subscribes UpdateDotState to the center-on-child callback. Whenever a page is centered, its dot
 * gets the active sprite and every other dot the inactive one. The left and right arrows are
 * hidden at the first and last page.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_DotController : MonoBehaviour
{
	public UIGrid PageSort;

    public UISprite[] DotIcon;

    public UIGrid DotSort;

	public UICenterOnChild CenterOnChild;

	public GameObject LeftArrow;

	public GameObject RightArrow;

	private int mTotalDotCount;

	private List<GameObject> mPageList;
    private List<UISprite> mDotList = new List<UISprite>();

    private string mActiveDot = "zhengbasai-jindu3";
    private string mDeactiveDot = "zhengbasai-jindu2";

    public void Init(List<GameObject> pageList)
    {
        InitDot(pageList);
        // Each Init call adds another subscription to onCenter.
        CenterOnChild.onCenter += new UICenterOnChild.OnCenterCallback(UpdateDotState);
    }

    private void InitDot(List<GameObject> pageList)
    {
        mPageList = pageList;
        mTotalDotCount = pageList.Count;
		CreatDotObj(mTotalDotCount);
        if (DotSort != null)
        {
            DotSort.enabled = true;
            DotSort.Reposition();
        }
        if (PageSort != null)
        {
            PageSort.enabled = true;
            PageSort.Reposition();
        }
    }
    /// <summary>
    /// 更新状态
    /// </summary>
    /// <param name="page">当前的游戏对象</param>
    public void UpdateDotState(GameObject page)
    {
        int l_activeState = 0;
        // A page not found in the list falls back to index 0, which lights the first dot.
        for (int i = 0; i < mTotalDotCount; ++i)
        {

            if (page == mPageList[i])
            {
                l_activeState = i;
                break;
            }
        }
        for (int i = 0; i < mTotalDotCount; ++i)
        {
            if (i == l_activeState)
            {
                mDotList[i].spriteName = mActiveDot;
            }
            else
            {
                mDotList[i].spriteName = mDeactiveDot;
            }
        }
        //箭头状态也
        if(LeftArrow != null )
        {
            // Example: with 4 pages, page 0 hides only the left arrow and page 3 only the right;
            // with a single page both arrows are hidden.
            LeftArrow.SetActive(l_activeState != 0);
        }
        if (RightArrow != null)
        {
            RightArrow.SetActive(l_activeState != mTotalDotCount - 1);
        }
    }
    /// <summary>
    /// 预设小点贴图
    /// </summary>
    /// <param name="count"></param>
    private void CreatDotObj(int count)
    {
        // All preset dots are hidden first, so presets beyond the page count stay hidden.
        for(int i = 0; i < DotIcon.Length; ++i)
        {
            DotIcon[i].gameObject.SetActive(false);
        }
        UISprite l_obj;
        for (int i = 0; i < count; ++i)
        {
            // Pages beyond the presets get clones of the first preset under the same parent, named
            // by index. Example: 3 presets and 5 pages show presets 0 to 2 and add clones named 3
            // and 4.
            if (i >= DotIcon.Length)
            {
                l_obj = Instantiate(DotIcon[0]);
                l_obj.transform.parent = DotIcon[0].transform.parent;
                l_obj.transform.localScale = Vector3.one;
                l_obj.gameObject.name = i.ToString();
                l_obj.gameObject.SetActive(true);
            }
            else
            {
                DotIcon[i].gameObject.SetActive(true);
                l_obj = DotIcon[i];
            }
            // Dots are appended in page order, so mDotList[i] belongs to mPageList[i].
            mDotList.Add(l_obj);
        }
    }
}
