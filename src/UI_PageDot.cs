/*
 * Keeps a row of page dots in step with a scroll view of pages. InitPagePot hides the old dots,
 * then reuses or clones enough dots for pageCount and lights one of them. Update re-runs
 * UpdatePageDot while the scroll view still has momentum, and UpdatePageDot lights the dot of the
 * page whose viewport x is nearest zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_PageDot : MonoBehaviour 
{
	public UISprite PageDotTemplate;
	private List<UISprite> mPageDotList;

	public UIScrollView PageScrollView;
	public GameObject PageParent;
	public UIGrid PageDotParent;

	public int CurPage
	{
		get
		{
			return curPage;
		}
	}

	List<Transform> mPageList;
	
	int curPage;
	
	string mLightDot = "qiehuan2";
	string mGrayDot = "qieye4";
	
	/// <summary>
	/// Dots beyond pageCount stay in mPageDotList but hidden; new clones are parented next to the
	/// template under the dot grid.
	/// </summary>
	public void InitPagePot(int pageCount, List<Transform> pageList)
	{
		if (mPageDotList == null)
		{
			mPageDotList = new List<UISprite>();
		}
		else if (mPageDotList != null && mPageDotList.Count > 0)
		{
			for (int i=0; i<mPageDotList.Count; i++)
			{
				mPageDotList[i].gameObject.SetActive(false);
			}
		}
		
		mPageList = pageList;
		
		// The template is hidden before cloning, so each clone is switched on explicitly below.
		PageDotTemplate.gameObject.SetActive(false);
		for (int i=0;i<pageCount;i++)
		{
			UISprite _dot = null;
			if (i < mPageDotList.Count)
			{
				_dot = mPageDotList[i];
				
				if (_dot == null)
				{
					_dot = UnityEngine.Object.Instantiate(PageDotTemplate) as UISprite;
				}
			}
			else
			{
				_dot = UnityEngine.Object.Instantiate(PageDotTemplate) as UISprite;
				mPageDotList.Add(_dot);
			}
			
			_dot.transform.parent = PageDotTemplate.transform.parent;
			_dot.transform.localScale = Vector3.one;
			_dot.transform.localPosition = Vector3.zero;
			_dot.gameObject.SetActive(true);
		}
		
		PageDotParent.Reposition();
		
		UpdatePageDot();
	}
	
	void Update()
	{
		if (PageScrollView != null && 
			mPageDotList != null && mPageDotList.Count > 0 &&
			PageScrollView.momentumAmount != 0)
		{
			UpdatePageDot();
		}
	}
	
	public void UpdatePageDot()
	{
		float[] _pageScreenValue = new float[mPageDotList.Count];
		float _minValue = 0;
		Vector3 _screenVector = Vector3.zero;
		
		if (mPageList == null || mPageList.Count <= 0)
		{
			return;
		}
		
		for (int i=0; i<mPageDotList.Count; i++)
		{
			if (mPageList.Count <= i)
			{
				break;
			}
			
			if (mPageList[i] == null)
			{
				continue;
			}
			
			// Viewport x is 0 at the left edge of the UI camera and 1 at the right; for pages at
			// 0.6 and -0.1, the absolute values 0.6 and 0.1 make page 1 current.
			_screenVector = GUIBridge.Instance.UICamera.WorldToViewportPoint(mPageList[i].position);
			
			_pageScreenValue[i] = Mathf.Abs(_screenVector.x);
			
			if (i == 0)
			{
				_minValue = _pageScreenValue[0];
				curPage = 0;
			}
			else if (_pageScreenValue[i] < _minValue)
			{
				_minValue = _pageScreenValue[i];
				curPage = i;
			}
		}
		
		// Runs over every dot, hidden ones included, so only the chosen page's dot gets the lit
		// sprite.
		for (int i=0; i<_pageScreenValue.Length; i++)
		{
			mPageDotList[i].spriteName = curPage == i ? mLightDot : mGrayDot;
			mPageDotList[i].MakePixelPerfect();
		}
	}
}
