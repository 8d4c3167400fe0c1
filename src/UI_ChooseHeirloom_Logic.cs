/*
 * Shows two heirloom offers side by side and records which one the player taps. OpenUI fetches the
 * view and wires the two offer textures to the selection handler. It also wires both OK buttons to
 * the caller's delegate. It then fills slot 0 on the left and every later index on the right
 * through SetValue. The caller reads ChoosedPos, which stays -1 until the first tap.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_ChooseHeirloom_Logic : BaseUIView
{
	UI_ChooseHeirloom_View mView = null;
	private int mChoosedPos = -1;
	public void OpenUI(int[] chooseHeirloom, UIEventListener.VoidDelegate OKDelegate)
	{
		base.OpenUI();
		this.mView = base.GetComponent<UI_ChooseHeirloom_View>();
		if (mView == null)
		{
			return;
		}

		// Only the first texture on each side is clickable, and _OnClickChooseHeirloom compares
		// against that texture's GameObject.
		UIEventListener.Get(mView.LeftHeirlooms[0].gameObject).onClick = _OnClickChooseHeirloom;
		UIEventListener.Get(mView.RightHeirlooms[0].gameObject).onClick = _OnClickChooseHeirloom;
		UIEventListener.Get(mView.OKChooseHeirloomBtn[0]).onClick = OKDelegate;
		UIEventListener.Get(mView.OKChooseHeirloomBtn[1]).onClick = OKDelegate;
		UIEventListener.Get(mView.closeChooseHeirloomBtn[0]).onClick = _OnClickCloseChooseHeirloom;
		UIEventListener.Get(mView.closeChooseHeirloomBtn[1]).onClick = _OnClickCloseChooseHeirloom;

		for (int i = 0; i < chooseHeirloom.Length; i++)
		{
			Heirloom heirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(chooseHeirloom[i]);
			SetValue(heirloom, i);
		}
	}

	public void CloseUI()
	{
		// Only the OK handlers are cleared here; the selection and close handlers stay attached.
		UIEventListener.Get(mView.OKChooseHeirloomBtn[0]).onClick = null;
		UIEventListener.Get(mView.OKChooseHeirloomBtn[1]).onClick = null;
		ClosedUI();
	}

	private void _OnClickChooseHeirloom(GameObject btn)
	{
		int pos = 0;
		// Any button other than the left one counts as the right slot, so pos is only ever 0 or 1.
		if (mView.LeftHeirlooms[0].gameObject == btn)
		{
			pos = 0;
		}
		else
		{
			pos = 1;
		}

		mView.HeirloomState[0].SetActive((pos == 0) ? true : false);
		mView.HeirloomState[1].SetActive((pos == 1) ? true : false);
		mChoosedPos = pos;
	}

	private void _OnClickCloseChooseHeirloom(GameObject btn)
	{
		// Only the selection markers are hidden; mChoosedPos keeps the last tap.
		for (int i = 0; i < mView.HeirloomState.Length; i++)
		{
			mView.HeirloomState[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 设置需要数值
	/// </summary>
	#region
	private void SetValue(Heirloom heirloom, int index)
	{
		// Index 0 fills the left side, and any other index fills the right.
		UITexture[] mHeirloomTex = (index == 0 ? mView.LeftHeirlooms : mView.RightHeirlooms);
		if (heirloom != null)
		{
			// The icon loads asynchronously, so the textures stay as they are until the callback
			// runs. Then every texture on that side gets the icon and is enabled.
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, heirloom.Icon, delegate (Texture tex)
			{
				for (int i = 0; i < mHeirloomTex.Length; i++)
				{
					mHeirloomTex[i].mainTexture = tex;
					mHeirloomTex[i].enabled = true;
				}
			});

			UILabel heirloomName = index == 0 ? mView.LeftHeirloomName : mView.RightHeirloomName;
			heirloomName.text = heirloom.Name;

			UILabel heirloomState = index == 0 ? mView.LeftHeirloomState : mView.RightHeirloomState;
			heirloomState.text = heirloom.Description;
		}
		else
		{
			// A missing heirloom hides its slot, and the enclosing UIGrid, if one exists, is
			// repositioned to close the gap.
			mHeirloomTex[0].gameObject.SetActive(false);
			UIGrid grid = NGUITools.FindInParents<UIGrid>(mHeirloomTex[0].gameObject);
			if (grid != null)
			{
				grid.Reposition();
			}
		}
	}

	#endregion

	/// <summary>
	/// 获得选中的传家宝索引
	/// </summary>
	#region
	public int ChoosedPos
	{
		get { return mChoosedPos; }
	}

	#endregion
}
