/*
 * Shows a list of notices in a panel. OpenUI must run first because it caches the view, wires the
 * confirm and show-once buttons and activates the content panel. InitNotice then clones one
 * element per notice under the list sortor and lays them out. The show-once button toggles a check
 * sprite, and CheckSpriteState reports whether it is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Notice_Logic : BaseUIView 
{
	public struct Notice
	{
		public string	title;
		public string	content;
	}

	private UI_Notice_View mView;

	private List<GameObject>	mNotices;

	private float				mSpaceHeight;
	private float				mTitleHalfHeight;

	private List<UI_Notice_Element_Logic> mNoticeList;

	public UI_Notice_Logic()
	{
		
	}

	public void OpenUI(UIEventListener.VoidDelegate closeDelegate)
	{
		mView = gameObject.GetComponent<UI_Notice_View>();
		
		UIEventListener.Get(mView.ConfirmBtn).onClick = closeDelegate;
		UIEventListener.Get(mView.ShowOnceBtn).onClick = _OnSelectShowOnceDelegate;
		
		mView.NoticeContentPanel.gameObject.SetActive(true);

		mNotices = new List<GameObject>();

		base.OpenUI();
	}	

	public void InitNotice(List<Notice> noticeList)
	{
		if(noticeList == null)
		{
			return;
		}

		mNoticeList = new List<UI_Notice_Element_Logic>();

		// The template is switched on for cloning so each clone starts active, then switched off
		// after the loop so only the clones show.
		mView.NoticeTemplate.gameObject.SetActive(true);

		UI_Notice_Element_View newNotice = null;
		UI_Notice_Element_Logic newNoticeEle = null;

		for(int i = 0; i < noticeList.Count; ++ i)
		{
			newNotice = Object.Instantiate(mView.NoticeTemplate) as UI_Notice_Element_View;
			newNoticeEle = newNotice.gameObject.AddComponent<UI_Notice_Element_Logic>();
			newNotice.transform.parent = mView.NoticeListSortor.transform;
			newNotice.transform.localScale = Vector3.one;
			newNotice.transform.localPosition = Vector3.zero;

			newNoticeEle.Init(noticeList[i]);
			// Groups start at 1, so the first notice gets group 1 and the third gets group 3. This
			// keeps each entry's tweens apart from the others.
			newNoticeEle.SetTweenerGroup(newNoticeEle.gameObject, i + 1);
			mNoticeList.Add(newNoticeEle);

		}
		mView.NoticeTemplate.gameObject.SetActive(false);

		// Reposition runs after every clone is parented, because each clone is placed at local
		// position zero until then.
		mView.NoticeListSortor.Reposition();
	}

	public override void ClosedUI(float delay = 0)
	{
		// The object is hidden at once, and the base close gets a fixed 1.0 delay whatever delay
		// the caller passed. The confirm handler is cleared afterward.
		this.gameObject.SetActive(false);
		
		base.ClosedUI(1.0f);	
		UIEventListener.Get(mView.ConfirmBtn).onClick = null;
	}

	public bool CheckSpriteState
	{
		get{return mView.CheckSprite.gameObject.activeSelf;}
	}

	private void _OnSelectShowOnceDelegate(GameObject btn)
	{
		if(mView.CheckSprite.activeSelf)
		{
			mView.CheckSprite.SetActive(false);
		}
		else
		{
			mView.CheckSprite.SetActive(true);
		}
	}
}
