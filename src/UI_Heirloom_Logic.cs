/*
 * Drives the heirloom collection screen, which shows heirlooms in paged grids filtered by tab.
 * OpenUI builds mHeirloomDic with one HeirloomState per group id and then selects the first tab.
 * _OnClickTag filters the states by type, and RefreshHeirloom lays them out nine per page. It
 * reuses pages, page dots and element objects from earlier calls instead of destroying them.
 * Update highlights the dot of the page nearest the viewport centre. Clicking an element toggles a
 * glow effect and opens or hides one shared tooltip anchored at the Npc transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UIBase;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net;

public class UI_Heirloom_Logic : BaseUIView
{
	public enum TagTitle
	{
		None,		//未选择
		All,
		Fighting,	//攻防秘宝
		Grow,	//成长
	}
	
	/// <summary>
	/// HeirloomState prefers the player's owned heirloom for the group id. Failing that, it uses a
	/// config copy of gid, then of gid + 1, and isGet records ownership. If none is found, heirloom
	/// stays null and an error is logged.
	/// </summary>
	public class HeirloomState
	{
		public Heirloom heirloom;
		public bool isGet;
		public HeirloomState (int gid) 
		{
			heirloom = PlayerPrefsBridge.Instance.GetHeirloomByGId(gid);
			isGet = (heirloom != null)?true:false;
			if (!isGet)
			{
				heirloom = Goods.GoodsFetcher.GetGoodsCopy(gid) as Heirloom;
				if (heirloom == null)
				{
					heirloom = Goods.GoodsFetcher.GetGoodsCopy(gid + 1) as Heirloom;
				}
				if (heirloom == null)
				{
					LogListener.LogError("未找到匹配的秘宝配置 gid = " + gid);
				}
			}
		}		
	}
	
	private UI_Heirloom_View mView;
	private List<GameObject> mPageList;
	private Dictionary<int,HeirloomState>  mHeirloomDic;
	
	/// <summary>
	/// The number of entries per page, also used as the modulus for page starts and slot indices.
	/// </summary>
	private int mHeirloomPageNum = 9;
	private Color brightColor = new Color(1f,1f,1f);
	private Color blackColor = new Color(0.1f,0.1f,0.1f);

	public void OpenUI(UIEventListener.VoidDelegate quitDelegate)
	{
		NetworkApp.Instance.SendMessage(Protocol.ProtocolBridge.Instance.LogRecord("OpenHeirloom", string.Empty));
		base.OpenUI ();
		mView = GetComponent<UI_Heirloom_View> ();
		if (mView == null) 
		{
			LogListener.LogError("GetComponent<UI_Heirloom_New_View>()失败！");
			// When the view is missing, the quit delegate runs with a null object.
			quitDelegate(null);
			return;
		}
		for (int i=0; i<mView.Tags.Length; i++) 
		{
			UIEventListener.Get(mView.Tags[i].gameObject).onClick = _OnClickTag;
		}
		UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
		// The glow effect is created on each open and stays hidden until something is selected.
		mChoosedEffect = GUIBridge.Instance.CreatEffect ("Fx_ui_treasure_glow_01");
		if (mChoosedEffect != null) 
		{
			mChoosedEffect.SetActive (false);
		}
		var heirlooms = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetAllHeirloom();
		mHeirloomDic = new Dictionary<int, HeirloomState>();
		int idx;
		for(int i=0;i<heirlooms.Count;i++)
		{
			// Groups the heirlooms by rounding Idx down to a multiple of ten; for example, 1203
			// and 1207 both map to 1200. Only the first member of a group creates a state.
			idx = heirlooms[i].Idx-heirlooms[i].Idx%10;
			if(!mHeirloomDic.ContainsKey(idx))
			{
				mHeirloomDic.Add(idx,new HeirloomState(idx));
			}
		}
		// mCurTag starts as None, so the first tab normally passes the unchanged-tab check and
		// fills the grid.
		_OnClickTag (mView.Tags [0].gameObject);
	}

	public void CloseUI()
	{
		UIEventListener.Get (mView.QuitBtn).onClick =null;
		for (int i=0; i<mView.Tags.Length; i++) 
		{
			UIEventListener.Get(mView.Tags[i].gameObject).onClick = null;
		}
		if(mHeirloomTips != null)
		{
			mHeirloomTips.CloseUI();
			mHeirloomTips =null;
		}
		base.ClosedUI (0.0f);
	}

	/// <summary>
	/// The last applied filter; clicking the active tab again only refreshes the tab visuals and
	/// then returns.
	/// </summary>
	private TagTitle mCurTag;
	private void _OnClickTag(GameObject btn)
	{
		bool isActive= false;
		TagTitle tag = TagTitle.None;
		for (int i=0; i<mView.Tags.Length; i++) 
		{
			isActive = (mView.Tags[i].gameObject == btn);
			mView.Tags[i].SetTagActive(isActive);
			if(isActive)
			{
				tag = mView.Tags[i].TagTitle;
			}
		}
		if(tag == mCurTag)
			return;
		mCurTag = tag;
		List<Heirloom.Type> heirloomType = new List<Heirloom.Type>();
		// A None tag adds no types, so findHeirloom stays empty and every page is hidden.
		switch(mCurTag)
		{
		case TagTitle.All:
			heirloomType.Add(Heirloom.Type.Battle);
			heirloomType.Add(Heirloom.Type.Drain);
			break;
		case TagTitle.Fighting:
			heirloomType.Add(Heirloom.Type.Battle);
			break;
		case TagTitle.Grow:
			heirloomType.Add(Heirloom.Type.Drain);
			break;
		}
		List<HeirloomState> findHeirloom = new List<HeirloomState>();
		List<HeirloomState> allHeirloom = new List<HeirloomState>(mHeirloomDic.Values);
		if (heirloomType != null && heirloomType.Count>0) 
		{
			for(int i=0;i<allHeirloom.Count;i++)
			{
				if(heirloomType.Contains(allHeirloom[i].heirloom.HType))
				{
					findHeirloom.Add(allHeirloom[i]);
				}
			}
		}
		RefreshHeirloom (findHeirloom);
		// A spring target of zero scrolls the grid back to its first page.
		SpringPanel paneltran = mView.HeirloomParent.GetComponent<SpringPanel> ();
		if(paneltran != null)
		{
			paneltran.target = Vector3.zero;
			paneltran.enabled = true;
		}
		if (mChoosedEffect != null) 
		{
			mChoosedEffect.SetActive (false);
		}
		if(mHeirloomTips != null)
		{
			mHeirloomTips.HideUI(false);
		}
	}

	private void RefreshHeirloom(List<HeirloomState> heirlooms)
	{
		// The first call creates both lists. Later calls hide every page, slot and dot for reuse,
		// which keeps mPageList and mPageDotList the same length and index-aligned.
		if (mPageList == null) 
		{
			mPageList = new List<GameObject> ();
			mPageDotList = new List<UISprite>();
		}
		else
		{
			for(int i=0;i<mPageList.Count;i++)
			{
				for(int j=0;j<mPageList[i].transform.childCount;j++)
				{
					mPageList[i].transform.GetChild(j).gameObject.SetActive(false);
				}
				mPageList[i].SetActive(false);
				mPageDotList[i].gameObject.SetActive(false);
			}
		}
		GameObject page = null;
		GameObject mgPageDot = null;
		GameObject heirlooObj = null;
		UI_HeirloomElement_Logic heirloomEle = null;
		int pages = 0;
		int cursor = 0;
		for (int i=0; i< heirlooms.Count; i++) 
		{
			// Pages start at every ninth entry. For example, 20 entries start pages at 0, 9 and
			// 18, giving 3 pages with 2 slots used on the last.
			if( i % mHeirloomPageNum == 0 )
			{
				if( mPageList.Count > pages )
				{
					page = mPageList[pages];
					mgPageDot = mPageDotList[pages].gameObject;
					for(int j=0;j<page.transform.childCount;j++)
					{
						page.transform.GetChild(j).gameObject.SetActive(false);
					}
				}
				else
				{
					page = GameObject.Instantiate(mView.PageElement) as GameObject;
					page.transform.parent = mView.HeirloomParent.transform;
					page.transform.localScale = Vector3.one;
					page.transform.localPosition = Vector3.zero;
					mPageList.Add(page);

					mgPageDot = GameObject.Instantiate(mView.PointElement.gameObject) as GameObject;
					mgPageDot.transform.SetParent(mView.PointParent.transform);
					mgPageDot.transform.localScale = Vector3.one;
					mgPageDot.transform.localPosition = Vector3.zero;
					mPageDotList.Add(mgPageDot.GetComponent<UISprite>());
				}
				page.name = "page_" + pages;
				mgPageDot.name = "point_" + pages;
				pages ++;
			}
			
			if(page == null)
			{
				LogListener.LogError("生成页出错");
				break;
			}
			page.SetActive(true);
			mgPageDot.SetActive(true);
			cursor = i % mHeirloomPageNum;
			if( cursor < page.transform.childCount)
			{
				heirlooObj = page.transform.GetChild(cursor).gameObject;
			}
			else
			{
				// The first element comes from GUIBridge and acts as the template, and later
				// missing slots are cloned from it. Entry 0 uses the template object itself.
				if (mHeirloomObj == null)
				{
					mHeirloomObj	= GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomElement,page.transform);
				}
				if( i == 0 )
				{
					heirlooObj = mHeirloomObj;
				}
				else
				{
					heirlooObj = GameObject.Instantiate(mHeirloomObj) as GameObject;
				}
				heirlooObj.transform.SetParent(page.transform);
				heirlooObj.transform.localPosition = Vector3.zero;
				heirlooObj.transform.localScale = Vector3.one;
			}
			heirlooObj.name = "heirloom" +  heirlooms[i].heirloom.Idx;
			heirlooObj.SetActive(true);
			heirloomEle = heirlooObj.GetComponent<UI_HeirloomElement_Logic>();
			if(heirloomEle==null)
			{
				heirloomEle = heirlooObj.AddComponent<UI_HeirloomElement_Logic>();
			}
			heirloomEle.SetValue(heirlooms[i].heirloom,_OnClickHeirloom);
			// SetUnKnown runs after SetValue, so unowned entries override the values just set.
			if(!heirlooms[i].isGet)
			{
				heirloomEle.SetUnKnown();
			}
		}
		mView.HeirloomParent.GetComponent<UIGrid>().repositionNow = true;
		mView.PointParent.GetComponent<UIGrid>().repositionNow = true;
		UpdatePageDot();
	}

	protected override void Update()
	{
		// Runs every frame once at least one page dot exists.
		if (mView.HeirloomParent != null && mPageDotList != null && mPageDotList.Count > 0) 
		{
			UpdatePageDot();
		}
	}
	public void UpdatePageDot()
	{
		// Measures each page's horizontal distance from the viewport centre (0.5), across every
		// page in mPageList. On a tie the lower index wins, because the comparison is strict.
		float[] dis = new float[mPageList.Count];
		int closeIndex = 0;
		float minDis = 0.0f;
		for(int i =0;i< mPageList.Count;i++)
		{
			dis[i] = Mathf.Abs(GUIBridge.Instance.UICamera.WorldToViewportPoint(mPageList[i].transform.position).x-0.5f);
			if(i == 0)
			{
				minDis = dis[0];
				closeIndex = 0;
			}
			else if(dis[i] < minDis)
			{
				minDis = dis[i];
				closeIndex = i;
			}
		}

		for(int i=0,length = dis.Length;i<length;i++)
		{
			mPageDotList[i].spriteName = (closeIndex == i)?mLightDot:mGrayDot;
			mPageDotList[i].MakePixelPerfect();
		}

	}


	private UI_HeirloomElement_Logic mLastSelect = null;
	public Vector3 NpcPos
	{
		get
		{
			return mView.Npc.position;
		}
	}
	public void _OnClickHeirloom(GameObject selectedHeirloom)
	{
		UI_HeirloomElement_Logic heirloom = selectedHeirloom.GetComponent<UI_HeirloomElement_Logic>();
		if(heirloom == null)
		{
			LogListener.LogError("选择秘宝出错");
			return;
		}
		// Clicking the selected element again while its effect is visible deselects it and hides
		// the tip. Any other click deselects the previous element and moves the effect to the new
		// one.
		if (mLastSelect == heirloom && mChoosedEffect != null && mChoosedEffect.activeSelf)
		{
			mChoosedEffect.SetActive(false);
			heirloom.SetChoose(false,null);
			_OnHeirloomChoosedDelegate(null);
		}
		else
		{
			if(mLastSelect != null)
			{
				mLastSelect.SetChoose(false,null);
			}
			if(mChoosedEffect != null)
			{
				mChoosedEffect.SetActive(true);
				RenderQueueModifier[] effCom = mChoosedEffect.GetComponentsInChildren<RenderQueueModifier>();
				if(effCom != null)
				{
					UIPanel panel = mView.HeirloomParent.GetComponent<UIPanel>();
					if(panel != null)
					{
						for(int i=0;i<effCom.Length;i++)
						{
							// Sets the effect's render queue one below the panel's starting queue.
							effCom[i].SetRenderQueue(panel.startingRenderQueue-1);
						}
					}
				}
				heirloom.SetChoose(true,mChoosedEffect.transform);
			}
			mLastSelect = heirloom;
			_OnHeirloomChoosedDelegate(heirloom);
		}
	}
	private UI_HeirloomTips_Logic mHeirloomTips;
	/// <summary>
	/// A null element hides the tooltip. Otherwise the tooltip is created once under the UI root,
	/// reused on later clicks, and opened in the left layout at the Npc position.
	/// </summary>
	void _OnHeirloomChoosedDelegate (UI_HeirloomElement_Logic element)
	{
		if(element == null)
		{
			if (mHeirloomTips != null) 
			{
				mHeirloomTips.HideUI(false);
			}
			return;
		}
		if (mHeirloomTips == null)
		{
			GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomTips, GUIBridge.UI_Root);
			mHeirloomTips = obj.AddComponent<UI_HeirloomTips_Logic>();
		}
		mHeirloomTips.OpenUI (element.heirloom,NpcPos,true);
	}
	
	private GameObject mHeirloomObj;

	private List<UISprite> mPageDotList;
	/// <summary>
	/// Sprite names used for the highlighted dot and for the other dots.
	/// </summary>
	private string mLightDot = "qiehuan2";
	private string mGrayDot = "qieye4";
	private GameObject mChoosedEffect;
}
