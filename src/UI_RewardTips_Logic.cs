/*
 * Shows a reward pop-up in one of two forms: a grid of goods built from id/count rows, or a single
 * gold amount. Both OpenUI overloads fetch the view, bind the quit button to the caller's callback
 * and scale the panel in from zero over 0.5 seconds. Grid slots are reused from existing children;
 * new ones are created and surplus ones destroyed. Close unbinds the quit button, flies a trail
 * effect from each grid child toward the bag via GetRewardDelegate, and delays the base close
 * until the last flight ends.
 */
using UnityEngine;
using System.Collections;
using System;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_RewardTips_Logic : BaseUIView
{

	private UI_RewardTips_View mView;
	/// <summary>
	/// Delay of the last flight scheduled; GetRewardDelegate leaves it at 0.1 × (child count − 1),
	/// and Close uses it to time the close.
	/// </summary>
	private float flyNextTime;
	private float flyPathTime = 0.3f;

	public void OpenUI (int [,] goodsInfo, UIEventListener.VoidDelegate closeui)
	{
		base.OpenUI ();
		mView = base.GetComponent<UI_RewardTips_View> ();
		if (mView == null) {
			LogListener.LogError ("获取脚本UI_RewardTips_View失败");
			Close (null);
			return;
		}
		if (mView.GoldWard != null) {
			mView.GoldWard.gameObject.SetActive (false);
		}
		UIEventListener.Get (mView.QuitBtn).onClick = closeui;

		if (goodsInfo != null) {
			// Each row of goodsInfo is [goods id, count]. A row whose id gives no goods copy is
			// skipped, and the slot at that index is left as it was.
			for (int i = 0, size = goodsInfo.GetLength (0); i < size; i++) {
				var hgood = Goods.GoodsFetcher.GetGoodsCopy (goodsInfo [i, 0]);
				if (hgood != null) {
					hgood.Count = goodsInfo [i, 1];
					CreatGoods (hgood, mView.GoodsParent, i);
				}
			}
			// Children beyond the row count are detached before Destroy. Destroy only takes effect
			// at the end of the frame, and detaching keeps the Reposition call below from counting
			// them.
			for (int i = mView.GoodsParent.childCount - 1; i >= goodsInfo.GetLength (0); i--) {
				Transform extra = mView.GoodsParent.GetChild (i);
				extra.parent = null;
				UnityEngine.Object.Destroy (extra.gameObject);
			}
			UIGrid grid = mView.GoodsParent.GetComponent<UIGrid> ();
			grid.Reposition ();
		} else {
			LogListener.LogError ("传进来的物品goodsInfo = null");
		}


        iTween.ScaleFrom(base.gameObject, Vector3.zero, 0.5f);
	}

	///<summary>材料界面点击领取材料后调用的方法</summary>
	private void GetRewardDelegate (GameObject btn)
	{
		mView.Bag.SetActive (true);
		for (int i = 0; i < mView.GoodsParent.childCount; i++) {
			// Flights are staggered 0.1 s apart, so child 3 starts after 0.3 s.
			flyNextTime = 0.1f * i;
			float upRandom = 0;
			float downRandom = 0;
			float waveTime = 0.3f;
			Vector3 midper = Vector3.zero;

			GameObject smoke = GUIBridge.Instance.CreatEffect ("Fx_ui_trail");

			if (smoke != null) {
				smoke.SetActive (false);
				smoke.transform.parent = mView.GoodsParent.GetChild (i);
				smoke.transform.localScale = Vector3.one;
				smoke.transform.localPosition = Vector3.zero;

				smoke.SetActive (true);
				// The midpoint between the child and the bag is shifted by up to ±0.3 on x and y,
				// so each path bends differently.
				upRandom = UnityEngine.Random.Range (-waveTime, waveTime);
				downRandom = UnityEngine.Random.Range (-waveTime, waveTime);

				midper = (smoke.transform.position + mView.Bag.transform.position) * 0.5f;
				midper = midper + (Vector3.right * upRandom) + (Vector3.up * downRandom);

				// Three-point path from the child's position through the shifted midpoint to the
				// bag, flown in flyPathTime 0.3 s with easeOutQuad.
				Vector3[] path = new Vector3[3];
    			path[0] = smoke.transform.position;
    			path[1] = midper;
    			path[2] = mView.Bag.transform.position;

				Hashtable ha = new Hashtable ();
				ha.Add ("path", path);
				ha.Add ("time", flyPathTime);
				ha.Add ("delay", flyNextTime);
				ha.Add ("easetype", iTween.EaseType.easeOutQuad);

				iTween.MoveTo (smoke.gameObject, ha);
			}
		}

	}
	public void OpenUI (int goldCount, UIEventListener.VoidDelegate closeui)
	{
		base.OpenUI ();

		mView = base.GetComponent<UI_RewardTips_View> ();
		if (mView == null) {
			LogListener.LogError ("获取脚本UI_RewardTips_View失败");
			Close (null);
			return;
		}

		UIEventListener.Get (mView.QuitBtn).onClick = closeui;


		mView.GoldWard.text = "+" + goldCount;
		mView.GoldWard.gameObject.SetActive (true);

        iTween.ScaleFrom(base.gameObject, Vector3.zero, 0.5f);
	}



	#region 创建show
	private void CreatGoods (Goods goods, Transform parent, int index)
	{
		UI_Goods_Element element;

		// The child at the same index is reused if there is one; otherwise a new element is
		// created under parent.
		if (index < parent.childCount) {
			element = parent.GetChild (index).GetComponent<UI_Goods_Element> ();
		} else {
			element = GUIBridge.Instance.CreateGoodsElement (parent);
		}

		if (element == null) {
			LogListener.LogError ("获取UI_Goods_Element脚本失败！");
			return;
		}


		element.SetValue (goods);


		if (goods.GType == Goods.GoodsType.ITEM) {
			Item item = (Item)goods;
			if (item.IType == Item.Type.PET) {
				element.Name.text = LTLocalization.Get (920610050);
				element.Name.gameObject.SetActive (true);
			}
			if (item.IType == Item.Type.SOULSTONE) {
				element.Name.text = LTLocalization.Get (920390015);
				element.Name.gameObject.SetActive (true);
			}
		}
	}



	#endregion
	///<summary>关闭详细界面</summary>
	public void Close (GameObject btn)
	{
		UIEventListener.Get (mView.QuitBtn).onClick = null;
		// The argument is not read, so null is passed.
		GetRewardDelegate (null);

		UITweener titleTemp = mView.GoodsParent.GetComponentInParent<UITweener> ();
		if (titleTemp != null) {
			// Example: with 4 goods the last flight starts at 0.3 s and lasts 0.3 s, so both the
			// tweener delay and the close delay are 0.3 + 0.3 + 0.2 = 0.8 s.
			titleTemp.delay = flyPathTime + flyNextTime + 0.2f;
		}
		base.ClosedUI (flyPathTime + flyNextTime + 0.2f);
	}




}
