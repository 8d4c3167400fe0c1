/*
 * Opens the king ranking list window after caching its view, and closes it by passing a one-second
 * delay to the base close.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_PVP_KingRankingList_Logic : BaseUIView 
{
	private UI_PVP_KingRankingList_View mView;

	private List<UI_PVPRankingItem> mPVPRankingList; 

	public  void OpenUI()
	{
		mView = gameObject.GetComponent<UI_PVP_KingRankingList_View>();

		base.OpenUI();
    }

	public void ClosedUI()
	{
		ClosedUI (1f);
	}
}
