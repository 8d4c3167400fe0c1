/*
 * Fills the main-level panel with a difficulty label and sprite, a row of difficulty markers, and
 * a row of room markers marking how many rooms are passed. Room marker objects are pooled in
 * RoomList and reused on later calls, and a grid re-layout follows each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_MainLevel_Logic : UI_MultiLevel_Logic
{
	private UI_MainLevel_View mMainView;

	private List<GameObject> RoomList;

	private UI_Hero_Element_Logic HeroObj;

	public void OpenMainUI(int difficulty, int roomcount, int passcount, int heroIdx, bool isGetHero, int heirloomIdx, int heirloomFragCount)
	{
		// mBasicView comes from the base class; without a main-level view the call does nothing.
		if (this.mBasicView != null)
		{
			this.mMainView = (this.mBasicView as UI_MainLevel_View);
		}
		if (this.mMainView == null)
		{
			return;
		}
		// Difficulties other than 0, 1 or 2 leave the previous label and sprite unchanged.
		if (difficulty == 0)
		{
			this.mMainView.DiffculityName.text = LTLocalization.Get(920380018);
			this.mMainView.DiffculitySprite.spriteName = "jiandanmoshi1(2)";
		}
		else if (difficulty == 1)
		{
			this.mMainView.DiffculityName.text = LTLocalization.Get(920380017);
			this.mMainView.DiffculitySprite.spriteName = "kunnanmoshi1(2)";
		}
		else if (difficulty == 2)
		{
			this.mMainView.DiffculityName.text = LTLocalization.Get(920380019);
			this.mMainView.DiffculitySprite.spriteName = "diyumoshi1(2)";
		}
		for (int i = 0; i < this.mMainView.Diffculity_Mogu.Length; i++)
		{
			// Shows difficulty + 1 markers, e.g. difficulty 2 activates indices 0, 1 and 2.
			this.mMainView.Diffculity_Mogu[i].SetActive(i <= difficulty);
		}
		UIGrid uigrid = this.mMainView.Diffculity_Mogu[0].transform.parent.GetComponent<UIGrid>();
		if (uigrid != null)
		{
			uigrid.enabled = true;
			uigrid.Reposition();
		}
		if (this.RoomList == null)
		{
			this.RoomList = new List<GameObject>();
		}
		else
		{
			// Hides pooled rooms first so that rooms beyond this call's roomcount stay hidden.
			for (int i = 0; i < this.RoomList.Count; i++)
			{
				this.RoomList[i].SetActive(false);
			}
		}
		for (int i = 0; i < roomcount; i++)
		{
			GameObject gameObject;
			if (i < this.RoomList.Count)
			{
				gameObject = this.RoomList[i];
			}
			else
			{
				if (i == 0)
				{
					// The template itself becomes room 0, so a later Instantiate copies whatever
					// state it currently has.
					gameObject = this.mMainView.RoomTemple;
				}
				else
				{
					gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mMainView.RoomTemple);
					gameObject.transform.SetParent(this.mMainView.RoomParent);
					gameObject.transform.localScale = Vector3.one;
					gameObject.transform.localPosition = Vector3.zero;
				}
				if (!this.RoomList.Contains(gameObject))
				{
					this.RoomList.Add(gameObject);
				}
			}
			UISprite component = gameObject.GetComponent<UISprite>();
			if (component != null)
			{
				// Rooms with index below passcount get the passed sprite, e.g. passcount 2 marks
				// rooms 0 and 1.
				component.spriteName = ((i <= passcount - 1) ? "fangjiantansuojindu2" : "fangjiantansuojindu1");
				component.MakePixelPerfect();
			}
			gameObject.name = "r_" + i;
			gameObject.SetActive(true);
		}
		uigrid = this.mMainView.RoomParent.GetComponent<UIGrid>();
		if (uigrid != null)
		{
			uigrid.enabled = true;
			uigrid.Reposition();
		}
	}

	/// <summary>
	/// Exposes the base class's mLockHeroLv array directly, without copying it.
	/// </summary>
	public int[] LockHeroLv
	{
		get
		{
			return this.mLockHeroLv;
		}
		set
		{
			this.mLockHeroLv = value;
		}
	}
}
