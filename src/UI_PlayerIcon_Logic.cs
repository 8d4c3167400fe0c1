/*
 * Builds a paged grid of hero portraits for choosing the player's avatar, next to a large preview
 * of the current one and the count of heroes owned. OpenUI wires the quit and confirm callbacks
 * and starts loading the current hero's portrait. It then has InitHeroIcon fill pages of element
 * cells, InitPagePot create one dot per page, and SetLastChooseHero mark the equipped hero. Clicks
 * on cells go through _OnChoosedHeroIcon, which moves the selection kept in mChooseHero and read
 * back through ChoosedHero. While the page scroll view has momentum, Update has UpdatePageDot
 * light the dot of the page nearest viewport x = 0.
 */
using System;
using System.Collections.Generic;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

/// <summary>
/// 玩家头像选择界面
/// </summary>
public class UI_PlayerIcon_Logic : BaseUIView
{
	public void Awake ()
	{
		// mPageList is created once here, while mPageDotList is recreated on each OpenUI.
		mView = GetComponent<UI_PlayerIcon_View> ();
		
		mPageList = new List<GameObject> ();
	}

	private UI_PlayerIcon_View mView;

	/// <summary>
	/// Holds one dot sprite per page, where entry i stands for child i of PageParent; entry 0 is
	/// the dot template itself.
	/// </summary>
	private List<UISprite> mPageDotList;

	public void OpenUI (int heroIdx, 
							  List<HeroTrainingUIController.RecruitHero> herolist, 
						      int alreadGetHero, 
						      UIEventListener.VoidDelegate quitDelegate, 
						      UIEventListener.VoidDelegate confirmDelegate)
	{
		// If Awake has not run yet, the view is fetched here. Without a view there is nothing to
		// fill, so the call returns silently.
		if (mView == null) {
			mView = GetComponent<UI_PlayerIcon_View> ();
		}
		
		if (mView == null) {
			return;
		}
		
		UIEventListener.Get (mView.QuitBtn).onClick = quitDelegate;
		UIEventListener.Get (mView.ConfirmBtn).onClick = confirmDelegate;
		Hero voucher = Hero.HeroFetcher.GetHeroCopy (heroIdx);
		// The texture arrives asynchronously, and a failed load leaves the preview's previous
		// texture in place.
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_HeadPortrait, voucher.Icon, (tex) => {
			if (tex != null) {
				mView.CurPortrait.mainTexture = tex;
			}
		});

		// Concatenating with string.Empty turns the count into text.
		mView.HeroNum.text = string.Empty + alreadGetHero;
		// This must exist before InitHeroIcon, because InitPagePot appends into it.
		mPageDotList = new List<UISprite> ();
		InitHeroIcon (herolist, _OnChoosedHeroIcon);

		// This runs after the cells exist, because it searches the children of PageParent's pages.
		SetLastChooseHero (heroIdx);

		base.OpenUI ();
	}

	public override void ClosedUI (float delay = 0)
	{
		UIEventListener.Get (mView.QuitBtn).onClick = null;
		gameObject.SetActive (false);
		base.ClosedUI (0);
	}

	/// <summary>
	/// The handler walks up from the clicked button to its cell. A negative HeroPos marks a hero
	/// not yet owned, so it shows a tip and leaves the selection as it was. Otherwise it unmarks
	/// the old cell, marks the new one and copies its icon into the preview.
	/// </summary>
	private void _OnChoosedHeroIcon (GameObject btn)
	{
		UI_Hero_Element_Logic item_logic = NGUITools.FindInParents<UI_Hero_Element_Logic> (btn);
		if (item_logic != null ) {
			if (item_logic.HeroPos < 0) {
				GUIBridge.Instance.ShowSystemTips (Vector3.zero, LTLocalization.Get(920350005), null, false);	//"你还没有获得此头像"
				return;
			}
			if (mChooseHero != null) {
				mChooseHero.SetChoose (false);
			}
			item_logic.SetChoose (true);
			mView.CurPortrait.mainTexture = item_logic.HeroIcon;
			mChooseHero = item_logic;
		}
	}

	private UI_Hero_Element_Logic mChooseHero;

	/// <summary>
	/// 初始化英雄头像
	/// </summary>
	/// <param name="heroList">玩家已获得的英雄头像</param> 
	private void InitHeroIcon (List<HeroTrainingUIController.RecruitHero> heroList, UIEventListener.VoidDelegate itemClickDetegate)
	{
		// An empty list builds no pages and no dots.
		if (heroList.Count <= 0) {
			return;
		}

		// One element is loaded synchronously, used as the first cell and cloned for the rest. If
		// it fails to load, nothing is built.
		GameObject heroElement = GUIBridge.Instance.OpenUISync (GUIBridge.UI_HeroElement, transform);
		if (heroElement == null) {
			LogListener.LogError ("未加载到UI_HeroElement！");
			return;
		}
		UI_Hero_Element_Logic element_logic = null;
		GameObject perModel;

		//定义记录英雄头像页
		GameObject page = null;
		for (int i = 0; i < heroList.Count; i++) {
			// A new page starts every OnePageHeroCount entries. With 12 per page and 25 heroes,
			// pages start at i = 0, 12 and 24, giving 3 pages holding 12, 12 and 1 cells.
			if (i % OnePageHeroCount == 0) {
				page = UnityEngine.Object.Instantiate (mView.PageTemplate) as GameObject;
				// Names use the running page count, so they keep counting from any pages already
				// in the list.
				page.name = "page_" + mPageList.Count;
				page.transform.parent = mView.PageParent.gameObject.transform;
				page.transform.localScale = Vector3.one;
				page.transform.localPosition = Vector3.zero;
				mPageList.Add (page);
			}
			if (page == null) {
				LogListener.LogError ("生成页出错");
				break;
			}

			// The first cell reuses the loaded element instead of making a clone of it.
			if (i == 0) {
				perModel = heroElement;
			} else {
				perModel = GameObject.Instantiate (heroElement) as GameObject;
			}

			perModel.transform.SetParent (page.transform);
			perModel.transform.localScale = Vector3.one;
			perModel.transform.localPosition = Vector3.zero;
			perModel.name = "hero_" + heroList [i].Current.Idx;

			// A UI_Hero_Element_Logic component is added if the element lacks one, so SetValue
			// always has a target.
			element_logic = perModel.GetComponent<UI_Hero_Element_Logic> ();
			if (element_logic == null) {
				element_logic = perModel.AddComponent<UI_Hero_Element_Logic> ();
			}
			element_logic.SetValue (heroList [i].Current, false, true, itemClickDetegate);
			element_logic.SetPlayerIcon (heroList [i]);
		}
		// Cells are laid out inside their pages first, and then the pages inside PageParent. The
		// template is hidden only after every page has been cloned from it.
		Reposition ();
		mView.PageTemplate.gameObject.SetActive (false);

		InitPagePot (mPageList.Count);
	}

	/// <summary>
	/// 刷新
	/// </summary>
	private void Reposition ()
	{
		UIGrid grid; 
		for (int i = 0; i < mPageList.Count; i++) {
			grid = mPageList [i].GetComponent<UIGrid> ();
			if (grid != null) {
				// Each grid is enabled before Reposition so it takes part in layout.
				grid.enabled = true;
				grid.Reposition ();
			} 
		}


		grid = mView.PageParent.GetComponent<UIGrid> ();
		if (grid != null) {
			grid.enabled = true;
			grid.Reposition ();
		}
	}


	private void InitPagePot (int pageCount)
	{
		// With zero pages, no dots are made and the template is left as it is.
		if (pageCount <= 0) {
			return;
		}

		// The template serves as the dot for page 0. Clones for pages 1 to n-1 share its parent,
		// so 3 pages give the template plus 2 clones.
		mPageDotList.Add (mView.PagePotTemplate);
		mView.PagePotTemplate.transform.localPosition = Vector3.zero;

		for (int i = 1; i < pageCount; i++) {
			GameObject perDot = UnityEngine.Object.Instantiate (mView.PagePotTemplate.gameObject) as GameObject;
			perDot.transform.parent = mView.PagePotTemplate.transform.parent;
			perDot.transform.localScale = Vector3.one;
			perDot.transform.localPosition = Vector3.zero;
			UISprite e = perDot.GetComponent<UISprite> ();
			mPageDotList.Add (e);
		}

		// The dots are laid out in their shared parent grid, and then the first page's dot is lit.
		UIGrid grid = mView.PagePotTemplate.transform.parent.GetComponent<UIGrid> ();
		grid.Reposition ();

		UpdatePageDot (); 
	}


	protected override void Update ()
	{ 
		// Dots refresh only while the scroll view is still moving, not when it is idle.
		if (mView.PageScrollView != null && mPageDotList.Count > 0 && mView.PageScrollView.momentumAmount != 0) { 
			UpdatePageDot (); 
		}
		base.Update ();
	}

	public void UpdatePageDot ()
	{
		// Each page's world position is converted to viewport coordinates, and the index with the
		// smallest |x| wins. For x = 0.6, -0.1 and -0.9 the distances are 0.6, 0.1 and 0.9, so dot
		// 1 is lit. If there are fewer pages than dots, the previous point is reused for that dot.
		float[] dist = new float [mPageDotList.Count]; 
		int idx = 0;
		float tempdist = 0;
		Vector3 viewPort = Vector3.zero; 
		for (int i = 0; i < mPageDotList.Count; i++) {
			if (mView.PageParent.childCount > i) {
				viewPort = GUIBridge.Instance.UICamera.WorldToViewportPoint (mView.PageParent.GetChild (i).position);
			} else {
				LogListener.LogError ("mView.PageParent.childCount数量小于 mPageDotList.Count");
			}
			dist [i] = Mathf.Abs (viewPort.x); 
			if (i == 0) {
				tempdist = dist [0];
				idx = 0;
			} else { 
				if (dist [i] < tempdist) {
					tempdist = dist [i];
					idx = i;
				}
			}
		} 
		for (int i = 0; i < dist.Length; i++) {
			// MakePixelPerfect resizes each dot to its newly assigned sprite.
			mPageDotList [i].spriteName = idx == i ? mLightDot : mGrayDot;
			mPageDotList [i].MakePixelPerfect ();
		}
	}


	private string mLightDot = "qiehuan2";
	private string mGrayDot = "qieye4";

	/// <summary>
	/// This is the number of cells per page, used by InitHeroIcon's modulo.
	/// </summary>
	private int OnePageHeroCount = 12;
	private List<GameObject> mPageList;


	//让当前已装备的头像处于选选中状态
	private void SetLastChooseHero (int heroIdx)
	{
		// An index of zero or below leaves every cell unmarked.
		if (heroIdx <= 0) {
			return;
		} 
		Transform trans;
		UI_Hero_Element_Logic logic;
		// Pages and their cells are scanned in order, and the first match becomes mChooseHero.
		for (int i = 0; i < mView.PageParent.childCount; i++) {
			trans = mView.PageParent.GetChild (i);
			if (trans != null && trans.childCount > 0) {
				for (int k = 0; k < trans.childCount; k++) {
					logic = trans.GetChild (k).GetComponent<UI_Hero_Element_Logic> ();
					// This matches the hero whose Idx is within 9 of heroIdx, the same hero at another
					// quality (a quality-up moves a hero to the next Idx), and stops searching all
					// pages once it is found.
					if (logic != null && logic.hero != null && Mathf.Abs (logic.hero.Idx - heroIdx) < 10) { 
						logic.SetChoose (true);
						mChooseHero = logic;
						return;
					}
				}
			}
		}
	}


	/// <summary>
	/// This returns the hero of the cell marked last, whether by SetLastChooseHero or by a click.
	/// </summary>
	public Hero ChoosedHero {
		get {
			return mChooseHero.hero;
		}
	}


}
