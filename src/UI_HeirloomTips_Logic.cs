/*
 * Builds and places a tooltip for one heirloom, in either a left-side or a downward layout. OpenUI
 * shows the matching background, offsets the tip from the given anchor, clamps it horizontally to
 * the screen with KeepTipsShow, and then fills the icon (loaded asynchronously), name, level,
 * slider and description texts. The RefeshTipState coroutine then repositions the nested tables
 * over several frames and sizes both backgrounds to the content height. In the left layout,
 * heirlooms the player does not own are masked with a placeholder name. CloseUI detaches the blur
 * click handler before closing.
 */
using System.Collections;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeirloomTips_Logic : UIBase.BaseUIView
{
	private UI_HeirloomTips_View mView;
	/// <summary>
	/// Margins in UI units between the tip and its anchor; KeepTipsShow also uses fixpos_x as the
	/// screen-edge margin.
	/// </summary>
	private float fixpos_y = 30.0f;
	private float fixpos_x = 30.0f;

	public void OpenUI(Heirloom heirloom, Vector3 postion, bool isleft = false)
	{
		base.OpenUI ();
		mView = GetComponent<UI_HeirloomTips_View> ();
		if (mView == null) 
		{
			CloseUI ();
			LogListener.LogError("GetComponent<UI_HeirloomTips_View>()失败");
			return;
		}
		// Only one background is visible at a time, and that one is the sprite KeepTipsShow
		// measures.
		mView.LeftBg.gameObject.SetActive (isleft);
		mView.DownBg.gameObject.SetActive (!isleft);
		transform.position = postion;
		if (isleft)
		{
			UISprite spLeft = mView.LeftBg.GetComponent<UISprite>();
			if(spLeft != null)
			{
				transform.localPosition+=new Vector3(spLeft.width/2,fixpos_y,0);
			}
		}
		else
		{
			UISprite spDown = mView.DownBg.GetComponent<UISprite>();
			if(spDown != null)
			{
				float xpos=0;
				// In the downward layout the tip shifts by half the sprite's inner width (width
				// minus left and right borders), less the margin. Example: width 300 with borders
				// 20 and 20 gives 130; an anchor right of centre gives xpos -160, otherwise 100.
				if (transform.localPosition.x>0)
				{
					spDown.flip = UIBasicSprite.Flip.Both;
					xpos = -((spDown.width-spDown.border.x-spDown.border.z)/2)-fixpos_x;
				}
				else
				{
					spDown.flip = UIBasicSprite.Flip.Vertically;
					xpos = (spDown.width-spDown.border.x-spDown.border.z)/2-fixpos_x;
				}
				transform.localPosition+=new Vector3(xpos,spDown.height/2+fixpos_y,0);
			}
		}
		UISprite bg = isleft ? mView.LeftBg : mView.DownBg;
		KeepTipsShow (bg);
		if (heirloom == null)
			return;
		// A MaxCount of 0 counts as fully upgraded. It switches the name colour, swaps the level
		// label for MaxLv and, in the left layout, hides the next-level text.
		bool IsMax = 0 == heirloom.MaxCount;
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_GoodsIcon, heirloom.Icon, (tex) => 
		{
			if(tex!=null)
			{
				mView.Icon.mainTexture = tex;
			}
		});
		string color = IsMax ? "[77D6B7]" : "[CFF873]";
		mView.Name.text = color+heirloom.Name;
		// The level shown is the GoodsQuality value plus one, so quality 0 displays "1".
		mView.Lv.text = "" +((int)heirloom.GoodsQuality+1);
		mView.Lv.gameObject.SetActive (!IsMax);
		mView.MaxLv.SetActive (IsMax);
		int heirloomCount = 0;
		// The owned count comes from player data and stays 0 when the heirloom is not owned.
		Heirloom GetHeirloom = PlayerPrefsBridge.Instance.GetHeirloomById (heirloom.Idx);
		if (GetHeirloom != null)
		{
			heirloomCount = GetHeirloom.Count;
		}
		ShowClipSlider (heirloom.MaxCount, heirloomCount);
		if (isleft)
		{
			mView.CurProperty.text = "[ECD69A]"+LTLocalization.Get(920060011)+"[-]  "+heirloom.Description;
			mView.NextProperty.text = "[ECD69A]"+LTLocalization.Get(920060012)+"[-]  "+heirloom.NextDescription;
			mView.NextProperty.gameObject.SetActive (!IsMax);
		}
		else
		{
			mView.CurProperty.text = "[F3CB30]"+heirloom.Description;
			Skill skill =Skill.SkillFetcher.GetSkillCopy(heirloom.SkillIdx);
			// If no skill is found, NextProperty keeps whatever text it had from earlier, but it
			// is still shown.
			if(skill != null)
			{
				mView.NextProperty.text = "[F3CB30]"+skill.Talk;
			}
			mView.NextProperty.gameObject.SetActive (true);
		}
		mView.CurProperty.MakePixelPerfect ();
		mView.NextProperty.MakePixelPerfect ();
		mView.Dsc.text = heirloom.Description2;
		// Started only after every text is set, so the tables measure the new content.
		StartCoroutine (RefeshTipState ());
		if (!isleft)
			return;
		// The masking below runs only in the left layout and overrides the values filled in above.
		bool IsGet = (PlayerPrefsBridge.Instance.GetHeirloomById (heirloom.Idx) != null);
		if (!IsGet) 
		{
			mView.Name.text = "???"; 
			mView.Icon.color = new Color(0.015f,0.00f,0.00f,0.8f);
			mView.Lv.gameObject.SetActive (IsGet);
			mView.MaxLv.SetActive (IsGet);
			mView.CurProperty.text = heirloom.Description;
			mView.NextProperty.gameObject.SetActive(false);
			mView.Dsc.text = heirloom.Description3;
		}
		else
		{
			mView.Icon.color = Color.white;
		}
	}

	public void SetBlurShow(UIEventListener.VoidDelegate closeDelegate)
	{
		if (mView.Blur != null)
		{
			mView.Blur.gameObject.SetActive(true);
			UIEventListener.Get(mView.Blur.gameObject).onClick = closeDelegate;
			mView.Blur.alpha = 2f;
		}
	}

	public void CloseUI()
	{
		if(mView != null && mView.Blur != null)
		{
			UIEventListener.Get (mView.Blur.gameObject).onClick =null;
		}
		base.ClosedUI (0.0f);
	}

	private void ShowClipSlider(int clipMaxCount,int clipCount)
	{
		// Each slider sprite gets 17 units per piece, and the value is the owned share. Example: 3
		// of 5 gives width 85 and value 0.6.
		if (clipMaxCount >= 0) 
		{
			UISprite [] bgs = mView.Silder.transform.GetComponentsInChildren<UISprite>();
			for(int i=0;i<bgs.Length;i++)
			{
				bgs[i].width = 17*clipMaxCount;
			}
			float value = (float)clipCount/(float)clipMaxCount;
			mView.Silder.value = value;
		}
	}

	private void KeepTipsShow(UISprite obj)
	{
		UIRoot root = FindObjectOfType<UIRoot>();
		UICamera cam = FindObjectOfType<UICamera>();
		if (root != null && cam != null && obj != null) 
		{
			// Converts UI units to screen pixels. With activeHeight 720 on a 1440-pixel screen the
			// factor is 0.5, so the 30 margin becomes 60 pixels. The right clamp keeps half the
			// width plus the margin on screen; the left clamp keeps half the width minus the
			// margin.
			float pixelSizeAdjustment = (float)root.activeHeight/(float)Screen.height;
			float width = fixpos_x/pixelSizeAdjustment;
			float width1 = obj.width/2/pixelSizeAdjustment+width;
			Vector3 pos = cam.cachedCamera.WorldToScreenPoint(transform.position);
			if (pos.x + width1 > Screen.width) 
			{
				pos = new Vector3(Screen.width-width1,pos.y,pos.z);
			}
			if (pos.x - (width1-width*2) < 0) 
			{
				pos = new Vector3(width1-width*2,pos.y,pos.z);
			}
			transform.position = cam.cachedCamera.ScreenToWorldPoint(pos);
		}
	}

	private IEnumerator RefeshTipState()
	{
		// Each yield waits one frame so that inner tables settle before the outer tables
		// reposition, working from the innermost outwards.
		yield return null;
		UITable titleTable = mView.Name.GetComponentInParent<UITable> ();
		if (titleTable != null)
		{
			titleTable.Reposition();
		}
		UITable propertyTable = mView.CurProperty.GetComponentInParent<UITable> ();
		if (propertyTable != null)
		{
			propertyTable.Reposition();
		}
		yield return null;
		UITable contentTable = mView.Icon.GetComponentInParent<UITable> ();
		if (contentTable != null)
		{
			contentTable.Reposition();
		}
		yield return null;
		UITable parentTable = mView.HeirloomDetail.GetComponent<UITable> ();
		if (parentTable != null)
		{
			parentTable.Reposition();
		}
		// Both backgrounds take the content height from the detail bounds, plus 30 for the
		// downward layout or 15 for the left one.
		Bounds parent = NGUIMath.CalculateRelativeWidgetBounds (mView.HeirloomDetail.transform);
		mView.DownBg.height = (int)parent.size.y+30;
		mView.LeftBg.height = (int)parent.size.y+15;
	}
}
