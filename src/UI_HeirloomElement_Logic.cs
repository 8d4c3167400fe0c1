/*
 * One heirloom slot in a grid. SetValue shows the item's icon, name and quality level and attaches
 * a click handler. SetChoose toggles the selected look and can move an effect under the slot.
 * SetUnKnown shows a darkened placeholder. SetValue must run first, since it is the only place
 * mView is fetched.
 */
using UnityEngine;

using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeirloomElement_Logic : MonoBehaviour {

	private UI_HeirloomElement_View mView;
	private Heirloom mHeirloom;
	private bool isSelect = false;
	
	public void SetValue(Heirloom heirloom, UIEventListener.VoidDelegate onClick = null)
	{
		mView = GetComponent<UI_HeirloomElement_View>();
		if (mView == null) {
			return;
		}
		
		// The click handler is set before the null check, so a null heirloom still gets the
		// handler but leaves the display and mHeirloom as they were.
		UIEventListener.Get (gameObject).onClick = onClick;
		if (heirloom == null) {
			return;
		}
		mHeirloom = heirloom;
		
		mView.UnKnown.SetActive (false);
		
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, heirloom.Icon, (Texture tex)=>{
			if(tex != null)
				mView.Icon.mainTexture = tex;
		});
		mView.Icon.color = Color.white;
		mView.Name.text = heirloom.Name;
		
		SetChoose (false);
		SetNewTips (false);
		
		bool _isMaxLv = heirloom.GoodsQuality == WelbeDex.Classes.DataDesc.DescObject.Quality.BLACK;
		// The shown level is the quality's enum value plus one, so a value of 2 shows "3"; BLACK
		// shows LvMax instead.
		mView.Lv.text = string.Empty + ( (int)heirloom.GoodsQuality + 1 );
		mView.Lv.gameObject.SetActive (!_isMaxLv);
		mView.LvMax.SetActive (_isMaxLv);
	}
	
	public Heirloom heirloom{
		get{
			return mHeirloom;
		}
	}

	public bool isSelectState{
		get{
			return isSelect;
		}
	}
	
	/// <summary>
	/// Selecting scales the slot to 1.1 and, if given, moves the effect under it. Deselecting does
	/// not move the effect back.
	/// </summary>
	public void SetChoose(bool isChoosed, Transform eff = null)
	{
		mView.BlackMask.SetActive (isChoosed);
		mView.NameBg.SetActive (isChoosed);
		transform.localScale = isChoosed ? Vector3.one * 1.1f : Vector3.one;
		isSelect = isChoosed;
		if (isChoosed && eff != null) {
			eff.SetParent(transform);
			eff.localPosition = Vector3.zero;
			eff.localScale = Vector3.one;
		}
	}
	
	public void SetNewTips(bool isNew)
	{
		mView.NewTips.SetActive (isNew);
	}
	
	public void SetUnKnown()
	{
		mView.UnKnown.SetActive (true);
		mView.Icon.color = new Color(0.015f, 0, 0, 0.8f);
		mView.Name.text = "???";
		mView.Lv.text = "0";
	}
}
