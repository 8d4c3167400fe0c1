/*
 * Controls a drop-down sort selector. Init binds the trigger's click to the caller and starts
 * hidden. ShowList fills rows under SortParent from a template, marks the current type, sizes the
 * background and enlarges the trigger's collider. OnSelectType shows the chosen type on the
 * trigger itself, and HideList shrinks the collider back and hides the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Sorter_Logic : MonoBehaviour
{
	/// <summary>脚本挂载者的View</summary>
	private UI_Sorter_View mView;
	/// <summary>
	/// Grid cell height, saved by ShowList to size the background.
	/// </summary>
	private float mSpace;

	#region 全局方法
	public void Init(UIEventListener.VoidDelegate onClick)
	{
		mView = GetComponent<UI_Sorter_View>();
		if (mView == null)
		{
			LogListener.LogError("获取组件UI_Sorter_View失败！");
			return;
		}

		UIEventListener.Get(mView.Trigger).onClick = onClick;

		HideList();
	}

	public void ShowList(List<UI_SortElement_Logic.SortType> sortlist, UI_SortElement_Logic.SortType seletType, UIEventListener.VoidDelegate onSelect)
	{
		if (mView == null)
		{
			return;
		}

		var uiGrid = mView.SortParent.GetComponent<UIGrid>();
		var sorBg=mView.SortParent.GetComponent<UISprite>();

		if (mView.SortTemple != null)
		{
			// The first two children of SortParent are not rows and stay untouched; rows begin at
			// child index 2.
			for (int i=2; i < mView.SortParent.childCount; i++)
			{
				mView.SortParent.GetChild(i).gameObject.SetActive(false);
			}
			for (int i = 0; i < sortlist.Count; i++)
			{
				GameObject ele;
				// Existing rows are reused in order; a new one is cloned from SortTemple only when
				// the list is longer than any shown before.
				if (mView.SortParent.childCount-2 > i)
				{
					ele = mView.SortParent.GetChild(i+2).gameObject;
				}
				else
				{
					ele = GameObject.Instantiate(mView.SortTemple) as GameObject;
					ele.transform.parent = mView.SortParent;
					ele.transform.localScale = Vector3.one;
					ele.transform.localPosition = Vector3.zero;
				}
				UIEventListener.Get(ele).onClick = onSelect;
				ele.SetActive(true);
				// Rows are named after their list position: 0, 1, 2 and so on.
				ele.name = i + string.Empty;

				UI_SortElement_Logic eleLogic = ele.GetComponent<UI_SortElement_Logic>();
				if (eleLogic == null)
				{
					eleLogic = ele.AddComponent<UI_SortElement_Logic>();
				}
				eleLogic.SetValue(sortlist[i]);
				eleLogic.SetSelectState(seletType == sortlist[i]);
			}
		}
		
		if (uiGrid != null)
		{
			uiGrid.Reposition();
			mSpace = uiGrid.cellHeight;
		}
		else
		{
			LogListener.LogError("UIGrid组件丢失!");
		}

		if (sorBg != null)
		{
			// The background spans the two fixed children plus one cell per row; for example, 5
			// types with 40-high cells give 280.
			sorBg.height = Mathf.RoundToInt((2 + sortlist.Count) * mSpace);
		}
		
		mView.SortParent.gameObject.SetActive(true);
		var boxCollider = mView.Trigger.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			// While the list is open, a click anywhere in this large area reaches the trigger's
			// onClick.
			boxCollider.size = new Vector3(2000,3000,0);
		}
	}

	public void OnSelectType(UI_SortElement_Logic.SortType type)
	{
		// The trigger carries its own UI_SortElement_Logic, added on first use, so it can show the
		// chosen type's label and icon.
		UI_SortElement_Logic eleLogic = mView.Trigger.GetComponent<UI_SortElement_Logic>();
		if (eleLogic == null)
		{
			eleLogic = mView.Trigger.AddComponent<UI_SortElement_Logic>();
		}
		eleLogic.SetValue(type);	

		HideList();
	}

	public void HideList()
	{
		var boxCollider = mView.Trigger.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			var sptite = mView.Trigger.GetComponent<UISprite>();
			if (sptite != null)
			{
				// The collider goes back to the sprite's size, or to 100×100 if there is no
				// sprite.
				boxCollider.size = new Vector3(sptite.width,sptite.height, 0);
			}
			else
			{
				boxCollider.size = new Vector3(100, 100, 0);
			}
		}
		if (mView != null)
		{
			mView.SortParent.gameObject.SetActive(false);
		}
	}

	public bool IsSortListActive
	{
		get
		{
			// Uses activeSelf, so this reports the list's own flag even when a parent is hidden.
			return mView.SortParent.gameObject.activeSelf;
		}
	}

	#endregion

}
