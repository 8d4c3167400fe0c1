/*
 * Fills the multi-level entry panel with a description, chest drop icons and a vigor cost. Shared
 * fields and handlers are set through the base world-map logic first, and the panel opens only
 * after everything is filled. Chest sprites are chosen from a fixed set of event icon names.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_MultiLevel_Logic : UI_WorldMap_Logic
{
	private UI_MultiLevel_View mMultiView;

	private string[] mChestEventIcon = new string[]
	{
		"suiji",
		"shicai",
		"yuansu",
		"liaotian"
	};

	public void OpenUI(string title, int[] heros, bool[] isForceHero, int rFightpoint, string dsc, int[] chests, int vigor, bool[] islock, int[] heirlooms, UIEventListener.VoidDelegate changeHeirloom, UIEventListener.VoidDelegate freeHeirloom, UIEventListener.VoidDelegate quiteDelegate, UIEventListener.VoidDelegate enterDelegate, UIEventListener.VoidDelegate chooseDelegate, string lv = null)
	{
		// Runs before mBasicView is read, and base.OpenUI runs last, once every field is filled.
		base.SetBasicUIValue(title, rFightpoint, heros, isForceHero, changeHeirloom, freeHeirloom, quiteDelegate, enterDelegate, chooseDelegate, lv);
		if (this.mBasicView != null)
		{
			this.mMultiView = (this.mBasicView as UI_MultiLevel_View);
		}
		if (this.mMultiView != null)
		{
			this.mMultiView.Describtion.text = dsc;
			string text = "baoxiang0";
			for (int i = 0; i < this.mMultiView.DropIocns.Length; i++)
			{
				// Slots beyond chests.Length are hidden; a slot whose goods is not a Chest stays
				// visible with its old texture.
				this.mMultiView.DropIocns[i].gameObject.SetActive(i < chests.Length);
				if (i < chests.Length)
				{
					Goods goodsCopy = Goods.GoodsFetcher.GetGoodsCopy(chests[i]);
					if (goodsCopy != null && goodsCopy is Chest)
					{
						// Declared inside the loop so each async callback writes to its own slot,
						// not the last one.
						UITexture texture = this.mMultiView.DropIocns[i];
						// Texture name is the prefix plus the quality number, e.g. quality 3 gives
						// "baoxiang03".
						AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, text + (int)goodsCopy.GoodsQuality, delegate(Texture tex)
						{
							if (tex != null && texture != null)
							{
								texture.mainTexture = tex;
							}
						});
						this.mMultiView.DropIocns[i].MakePixelPerfect();
						this.SetChestIcon(i, goodsCopy);
					}
				}
			}
			if (this.mMultiView.VigorNum != null)
			{
				// Displayed as "x" plus the number, e.g. vigor 5 shows "x5".
				this.mMultiView.VigorNum.text = "x" + vigor;
			}
		}
		base.OpenUI();
	}

	public void CloseUI()
	{
		this.CloseBasicUI();
		base.ClosedUI(0f);
	}

	/// <summary>
	/// Sets the slot's child sprite to the chest's icon when that icon is one of mChestEventIcon's
	/// names. Every non-matching pass resets it to the first name, so any other icon ends as the
	/// first entry.
	/// </summary>
	private void SetChestIcon(int pos, Goods iconChest)
	{
		if (iconChest is Chest)
		{
			UISprite componentInChildren = this.mMultiView.DropIocns[pos].GetComponentInChildren<UISprite>();
			if (componentInChildren != null)
			{
				for (int i = 0; i < this.mChestEventIcon.Length; i++)
				{
					if (iconChest.Icon == this.mChestEventIcon[i])
					{
						componentInChildren.spriteName = iconChest.Icon;
						break;
					}
					componentInChildren.spriteName = this.mChestEventIcon[0];
				}
			}
		}
	}
}
