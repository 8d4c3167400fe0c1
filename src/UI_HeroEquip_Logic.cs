/*
 * Drives a hero equipment screen made of three worn-equipment slots and a scrollable inventory
 * that can be filtered by tab and is laid out in rows of five. OpenUI must run first: it fetches
 * the view, stores the button delegates, builds the worn slots, records the scroll panel's
 * starting position and clip offset, and creates the shared detail panel. RefreshUI then reads the
 * hero's profession from its model, fills the worn slots, rebuilds and sorts the four inventory
 * lists, and works out the set skills. Clicking an inventory item parses the element's
 * "row-column" name to place the detail panel after its row and scroll to it. mChoosedEquip holds
 * the single current selection, whether it is an inventory item or a worn slot, and
 * SetChangeEquipEffect reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.LT;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;


public class UI_HeroEquip_Logic : BaseUIView
{
	#region 各种变量
	private UI_HeroEquip_View mView;
	private EquipTabs mTabs;

	/// <summary>
	/// Number of worn slots; the slot index equals the equipment's PartType cast to int.
	/// </summary>
	private int equipTypeNum = 3;
	/// <summary>
	/// Items per inventory row; RefeshHouse starts a new row at each index where i % maxEquipLine
	/// == 0.
	/// </summary>
	private int maxEquipLine = 5;//每行最大数量

	/// <summary>
	/// Joins a row name to a column index in element names, and _OnClickEquip splits on it to
	/// recover both numbers.
	/// </summary>
	private char nameSplit = '-';

	/// <summary>
	/// Worn-slot elements, filled once by InitEquipped in PartType order.
	/// </summary>
	private List<UI_Equip_Element> mWearEquipList = new List<UI_Equip_Element>();
	/// <summary>
	/// Pooled row grids and separators, reused across redraws and only grown, never shrunk.
	/// </summary>
	private List<UIGrid> mLineList = new List<UIGrid>();
	private List<UISprite> mSeparateLineList = new List<UISprite>();
	/// <summary>
	/// mAllEquipList holds every unequipped item; the other three hold the same items split by
	/// PartType. ChangeEquip keeps all four in step.
	/// </summary>
	private List<Equipment> mAllEquipList = new List<Equipment>();
	private List<Equipment> mWeaponEquipList = new List<Equipment>();
	private List<Equipment> mArmorEquipList = new List<Equipment>();
	private List<Equipment> mAccessoryEquipList = new List<Equipment>();

	private UIEventListener.VoidDelegate offequip;
	private UIEventListener.VoidDelegate intensify;

	private UI_Equip_Element mChoosedEquip;
	private UI_HeroEquip_Detail_View mEquipDetail;

	private string[] suitIconName = new string[] { "physicAtk1", "physicDef1", "magicAtk1", "magicDef1", "hp1" };

	private GameObject mHeoModle;
	private Hero mHeroProfession;//英雄的职业类型

	/// <summary>
	/// Scroll panel y position and clip offset captured in OpenUI; MoveLineTop offsets from these
	/// so repeated moves don't add up.
	/// </summary>
	private float mStartPanelPos;
	private Vector2 mStartPanelCO;

	#endregion

	#region 打开界面()
	/// <summary>
	/// 打开界面
	/// </summary>
	/// <param name="quitDelegate">退出</param>
	/// <param name="wearEquipDelegate">穿戴装备</param>
	/// <param name="offEquipDelegate">脱下装备</param>
	/// <param name="intensifyDelegate">强化</param>
	public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate wearEquipDelegate, UIEventListener.VoidDelegate offEquipDelegate, UIEventListener.VoidDelegate intensifyDelegate)
	{
		base.OpenUI();
		
		// Without the view nothing else can run, so setup stops here and no handlers or slots are
		// created.
		mView = GetComponent<UI_HeroEquip_View>();
		if (mView == null)
		{
			LogListener.LogError("GetComponent<UI_HeroEquip_View>()错误");
			return;
		}
		UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
		offequip = offEquipDelegate;
		intensify = intensifyDelegate;

		//-----
		//绑定button点击事件
		for (int i = 0; i < mView.TypeTabs.Length; ++i)
		{
			UIEventListener.Get(mView.TypeTabs[i].gameObject).onClick = _OnClickTabs;
		}

		// Builds the worn slots after offequip and intensify are stored, because each slot is
		// given those delegates.
		InitEquipped();

		mStartPanelPos = mView.EquipHouseScroll.transform.localPosition.y;
		mStartPanelCO = mView.EquipHouseScroll.transform.transform.GetComponent<UIPanel>().clipOffset;
		// The detail panel is created once under the scroll view and reused; later calls only
		// rebind its button delegates.
		if (mEquipDetail == null)
		{
			GameObject o = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipDetail, mView.EquipHouseScroll.transform);
			mEquipDetail = o.GetComponent<UI_HeroEquip_Detail_View>();
			mEquipDetail.SetBtnName(true);
		}
		mEquipDetail.SetBtnValue(intensifyDelegate, wearEquipDelegate);
	}
	#endregion
	#region 刷新界面
	/// <summary>
	/// 刷新界面UI
	/// </summary>
	/// <param name="chipNum">消耗材料的数量</param>
	/// <param name="unEquipedPos">背包内还未装备的装备位置</param>
	/// <param name="equipedEid">已装备的装备Id</param>
	/// <param name="setmodelDelegate">装备界面播放英雄animation获取GameObject</param>
	public void RefreshUI(int chipNum, int[] unEquipedPos, int[] equipedEid, HeroTrainingUIController.SetHeroModelPosition setmodelDelegate)
	{
		// The delegate places the hero model and returns it; the hero's profession is taken from
		// the TSprite index under it. If none is found, mHeroProfession keeps its previous value.
		mHeoModle = setmodelDelegate(new Vector3(-1.3f, 0, 0));
		TSprite tSprite = mHeoModle.GetComponentInChildren<TSprite>();
		if (tSprite != null)
		{
			int heroId = tSprite.Idx;
			mHeroProfession = PlayerPrefsBridge.Instance.GetHeroByGId(heroId);
		}

		RefeshChipNum(chipNum);

		//-----
		//已装备的装备
		for (int i = 0; i < mWearEquipList.Count; ++i)
		{
			//设置一个默认值
			mWearEquipList[i].SetNotEquip((Equipment.PartTypes)i, UI_Equip_Element.EquipPlace.Fit);

			// Each slot is first reset to empty. RefeshWearEquip then places an item by its own
			// PartType, not by i, so the order of equipedEid does not pick the slot.
			if (equipedEid != null && i < equipedEid.Length)
			{

				Equipment equip = PlayerPrefsBridge.Instance.GetEquipmentByEid(equipedEid[i]);
				RefeshWearEquip(equip, true);
			}
		}

		//-----
		if (unEquipedPos != null)
		{
			// A null array leaves the inventory lists and rows as they were.
			InitEquipHouse(unEquipedPos);
		}

		// Runs after the worn slots are filled, since set skills are read from them.
		SetSuit();
	}
	#endregion
	#region 关闭界面()
	/// <summary>
	/// 关闭界面()
	/// </summary>
	public void CloseUI()
	{
		// Detaches the quit and extend handlers before the base class closes the view.
		UIEventListener.Get(mView.QuitBtn).onClick = null;
		UIEventListener.Get(mView.ExtendBtn).onClick = null;
		ClosedUI();
	}
	#endregion
	#region 刷新装备数量()
	/// <summary>
	/// 刷新装备数量
	/// </summary>
	public void RefeshEquipNum(int equipNum, int maxEquipNum)
	{
		if (mView != null)
		{
			// Shows text such as "12/50". The guard lets it be called before OpenUI has found the
			// view.
			mView.EquipmentNum.text = equipNum + "/" + maxEquipNum;
		}
	}
	#endregion
	#region 刷新材料数量()
	/// <summary>
	/// 刷新材料数量
	/// </summary>
	public void RefeshChipNum(int chipNum)
	{
		if (mView != null)
		{

			mView.ChipNum.text = " x " + chipNum.ToString();
		}
	}
	/// <summary>
	/// 刷新装备
	/// </summary>
	/// <param name="mEquip">脱下装备替换界面中的该装备的名字</param>
	/// <param name="isFit">是穿上还是脱下</param>
	public void RefeshWearEquip(Equipment mEquip, bool isFit)
	{
		// The slot count check means this does nothing until InitEquipped has built all three
		// slots.
		if (mView == null || mWearEquipList.Count < equipTypeNum || mEquip == null)
		{
			return;
		}
		int equipType = (int)mEquip.PartType;
		for (int i = 0; i < mWearEquipList.Count; ++i)
		{
			UI_Equip_Element mEquipEle = mWearEquipList[i];
			//当穿戴类型与装备类型一致的时候，替换原来旧装备的显示名称
			if (i == equipType)
			{
				if (isFit)
				{
					//穿上装备,将原先替换下来的装备放回和添加装备到装备界面
					if (mWearEquipList[i].EquipData != null)
					{
						// When equipping over an occupied slot, the old item goes back into the
						// inventory, which is re-sorted and redrawn before the slot takes the new
						// item.
						RefeshEquipHouse(mWearEquipList[i].EquipData, true);
					}
					mWearEquipList[i].SetValue(mEquip, UI_Equip_Element.EquipPlace.Fit);
				}
				else
				{
					//断开装备，设置一个默认值
					mEquipEle.SetNotEquip((Equipment.PartTypes)i, UI_Equip_Element.EquipPlace.Fit);
				}
			}
		}
	}
	/// <summary>
	/// 添加装备到装备界面
	/// </summary>
	public void RefeshEquipHouse(Equipment equip, bool isAdd)
	{
		// Updates the lists, sorts, then redraws the current tab, in that order, so the new item
		// shows up in its sorted place.
		ChangeEquip(equip, isAdd);
		SortEquip();
		RefeshEquipHouse();
	}
	#endregion
	#region 初始化已装备的装备()
	/// <summary>
	/// 初始化已装备的装备
	/// </summary>
	void InitEquipped()
	{
		GameObject obj = null;
		UI_Equip_Element mEquip = null;
		for (int i = 0; i < equipTypeNum; ++i)
		{
			// Reuses existing child objects under EquipParent and creates only the missing ones,
			// so slot i is always child i.
			if (i < mView.EquipParent.transform.childCount)
			{
				obj = mView.EquipParent.transform.GetChild(i).gameObject;
			}
			else
			{
				obj = CreatEquipElement(mView.EquipParent.transform).gameObject;
			}

			mEquip = obj.GetComponent<UI_Equip_Element>();
			mEquip.SetBtnValue(intensify, offequip);
			mWearEquipList.Add(mEquip);
		}
	}
	#endregion
	#region 添加未装备的装备到装备界面()
	/// <summary>
	/// 添加未装备的装备到装备界面
	/// </summary>
	/// <param name="allEquip">装备</param>
	private void InitEquipHouse(int[] allEquip)
	{
		// Clears all four lists so a refresh replaces the inventory rather than appending to it;
		// items are looked up by bag position.
		if (mAllEquipList != null)
		{
			mAllEquipList.Clear();
		}
		if (mWeaponEquipList != null)
		{
			mWeaponEquipList.Clear();
		}
		if (mArmorEquipList != null)
		{
			mArmorEquipList.Clear();
		}
		if (mAccessoryEquipList != null)
		{
			mAccessoryEquipList.Clear();
		}
		for (int i = 0; i < allEquip.Length; ++i)
		{
			Equipment equip = PlayerPrefsBridge.Instance.GetEquipmentByPos(allEquip[i]);
			ChangeEquip(equip, true);
		}
		SortEquip();
		// Redraws through the tab handler so the current tab stays selected and the scrollbar is
		// reset as well.
		_OnClickTabs(mView.TypeTabs[(int)mTabs].gameObject);
	}
	#endregion

	#region 成员函数()
	/// <summary>
	/// 点击Toggle按钮
	/// </summary>
	/// <param name="btn"></param>
	private void _OnClickTabs(GameObject btn)
	{
		for (int i = 0; i < mView.TypeTabs.Length; ++i)
		{
			if (mView.TypeTabs[i].gameObject == btn)
			{
				mView.TypeTabs[i].SetSelectedState();
				// The tab index maps straight onto EquipTabs: 0 all, 1 Weapon, 2 Armor, 3
				// Accessory.
				mTabs = (EquipTabs)i;
			}
			else
			{
				mView.TypeTabs[i].SetUnselectedState();
			}
		}
		RefeshEquipHouse();
		// The scrollbar reset runs after a 0.1 s delay rather than in the same frame as the
		// redraw.
		Invoke("SetBar", 0.1f);
	}

	/// <summary>
	/// 设置滚动条
	/// </summary>
	private void SetBar()
	{

		UIScrollBar scrollBar = mView.EquipHouseScroll.verticalScrollBar as UIScrollBar;
		if (scrollBar != null)
		{
			//设置滚动条大小
			scrollBar.barSize = 1;
			//滚动条滑动值
			scrollBar.value = 0;
		}
		mView.EquipHouseScroll.UpdateScrollbars(true);

	}
	/// <summary>
	/// 将背包内容按照类型刷新
	/// </summary>
	void RefeshEquipHouse()
	{
		List<Equipment> equipList = null;
		// Picks which of the four sorted lists to draw; the choice depends only on the current
		// tab.
		switch (mTabs)
		{
			case EquipTabs.all:
				equipList = mAllEquipList;
				break;
			case EquipTabs.Weapon:
				equipList = mWeaponEquipList;
				break;
			case EquipTabs.Armor:
				equipList = mArmorEquipList;
				break;
			case EquipTabs.Accessory:
				equipList = mAccessoryEquipList;
				break;
		}
		RefeshHouse(equipList);
	}
	/// <summary>
	/// 刷新装备背包
	/// </summary>
	/// <param name="equipList"></param>
	void RefeshHouse(List<Equipment> equipList)
	{
		//隐藏所有
		for (int i = 0; i < mView.PageParent.transform.childCount; ++i)
		{
			Transform trans = mView.PageParent.transform.GetChild(i);
			trans.gameObject.SetActive(false);

			for (int j = 0; j < trans.childCount; ++j)
			{
				trans.GetChild(j).gameObject.SetActive(false);
			}
		}
		if (mChoosedEquip != null)
		{
			mChoosedEquip.SetChooseEquip(false);
			mChoosedEquip = null;
		}

		//将装备详细页脱离布局
		if (mEquipDetail != null)
		{
			// Moves the detail panel under PageParent's parent so it no longer takes a slot in the
			// row layout.
			mEquipDetail.transform.parent = mView.PageParent.transform.parent;
			mEquipDetail.gameObject.SetActive(false);//装备详细
		}
		//如果没有装备
		if (equipList == null || equipList.Count == 0)
		{
			return;
		}

		UIGrid mLine = null;
		UI_Equip_Element mEquip = null;
		for (int i = 0; i < equipList.Count; ++i)
		{
			// Row k holds items 5k to 5k+4. For example, 12 items fill rows 0, 1 and 2 with 5, 5
			// and 2 items.
			if (i % maxEquipLine == 0)
			{
				if ((i / maxEquipLine) < mLineList.Count)
				{
					mLine = mLineList[i / maxEquipLine];

					// A reused row also shows its pooled separator again, since every separator
					// was hidden above.
					if (mSeparateLineList.Count > (i / maxEquipLine))
					{
						mSeparateLineList[i / maxEquipLine].gameObject.SetActive(true);
					}

				}
				else
				{
					mLine = Instantiate(mView.RowTemp) as UIGrid;
					mLine.transform.parent = mView.PageParent.transform;
					mLine.transform.localScale = Vector3.one;
					mLine.transform.localPosition = Vector3.zero;
					// Row k is named 2k and its separator 2k+1 plus "-1", both padded to four
					// digits. Row 1 is "0002" and its separator "0003-1", which leaves the odd
					// number 0003 free for the detail panel.
					mLine.gameObject.name = ((i / maxEquipLine) * 2).ToString("d4");
					mLineList.Add(mLine);

					if (mView.SeparateLineTemp != null)
					{
						UISprite lineTemp = Instantiate(mView.SeparateLineTemp) as UISprite;
						lineTemp.transform.parent = mView.PageParent.transform;
						lineTemp.transform.localScale = Vector3.one;
						lineTemp.transform.localPosition = Vector3.zero;
						lineTemp.gameObject.name = ((i / maxEquipLine) * 2 + 1).ToString("d4") + "-1";
						lineTemp.gameObject.SetActive(true);
						mSeparateLineList.Add(lineTemp);
					}

				}
			}

			if (mLine != null)
			{
				// Reuses the row's existing element at this column or creates one. The element is
				// named, for example, "0002-2" for item 7.
				if ((i % maxEquipLine) < mLine.transform.childCount)
				{
					GameObject obj = mLine.transform.GetChild(i % maxEquipLine).gameObject;
					if (obj != null)
					{
						mEquip = obj.GetComponent<UI_Equip_Element>();
					}
				}
				else
				{
					mEquip = CreatEquipElement(mLine.transform);
				}
				mEquip.gameObject.name = mLine.gameObject.name + nameSplit + (i % maxEquipLine);
				mEquip.SetValue(equipList[i], UI_Equip_Element.EquipPlace.House);
				// An item is greyed out unless one of its professions matches the current hero's
				// profession type.
				bool isblack = true;
				for (int x = 0; x < equipList[i].Profession.Length; x++)
				{
					if (equipList[i].Profession[x] == mHeroProfession.Type)
					{
						isblack = false;
					}
				}

				mEquip.SetEquipBlack(isblack);

				mEquip.gameObject.SetActive(true);
				mLine.gameObject.SetActive(true);

				UIGrid grid = mLine.GetComponent<UIGrid>();
				if (grid != null)
				{
					grid.repositionNow = true;
				}

			}
		}

		// Both each row and the page container are asked to lay out again after the elements
		// change.
		mView.PageParent.repositionNow = true;
	}
	/// <summary>
	/// 点击装备事件
	/// </summary>
	/// <param name="btn"></param>
	public void _OnClickEquip(GameObject btn)
	{
		UI_Equip_Element mEquip = btn.GetComponent<UI_Equip_Element>();
		if (mEquip != null)
		{
			if (mEquip.MyEquipPlace == UI_Equip_Element.EquipPlace.House)
			{
				// Clicking the selected inventory item again closes the detail panel and clears
				// the selection.
				if (mChoosedEquip == mEquip)
				{
					if (mEquipDetail.gameObject.activeInHierarchy)
					{
						mEquipDetail.transform.parent = mView.PageParent.transform.parent;
						mEquipDetail.gameObject.SetActive(false);
					}
					mEquip.SetChooseEquip(false);
					mChoosedEquip = null;
					mView.PageParent.repositionNow = true;

					return;
				}

				if (mChoosedEquip != null)
				{
					mChoosedEquip.SetChooseEquip(false);
				}

				string[] nameArray = btn.name.Split(nameSplit);

				int row = -1;
				int index = -1;

				// For "0002-2" this gives row 2 and index 2. The detail panel is named "0003" and
				// sits after that row, and index is passed to SetDetailBg.
				if (int.TryParse(nameArray[0], out row) && int.TryParse(nameArray[1], out index))
				{
					mEquipDetail.name = (row + 1).ToString("d4");
					mEquipDetail.SetValue(mEquip.EquipData, mHeroProfession);
					// The detail view's extra-attribute section is shown only when the item has at
					// least one set entry.
					bool isState = (mEquipDetail.SuitList != null && mEquipDetail.SuitList.Count > 0) ? true : false;//没有额外属性
					mEquipDetail.SetEquipDetailState(isState);
					mEquipDetail.SetDetailBg(index);

					// Parenting the panel back under PageParent puts it back into the layout; its
					// children are switched on one by one.
					mEquipDetail.transform.parent = mView.PageParent.transform;
					mEquipDetail.gameObject.SetActive(true);//装备详细
					for (int k = 0; k < mEquipDetail.transform.childCount; k++)
					{
						mEquipDetail.transform.GetChild(k).gameObject.SetActive(true);
					}
				}
				mEquip.SetChooseEquip(true);

				//设置scrollview视窗的位置
				if ((row / 2) < (mLineList.Count - 1))
				{
					Bounds size = NGUIMath.CalculateRelativeWidgetBounds(mEquip.transform);
					float yPos = (row / 2) * (size.size.y + mSeparateLineList[0].height);
					Vector3 pos = new Vector3(0, yPos);

					MoveLineTop(pos);

				}
				else if (row != 0)
				{
					Invoke("SetBarDown", 0.1f);
				}
				else
				{
					Invoke("SetBar", 0.1f);
				}

				mView.EquipHouseScroll.UpdateScrollbars(false);

				mChoosedEquip = mEquip;

				mView.PageParent.repositionNow = true;//排列节点位置
			}
			// A worn slot only toggles its highlight; it does not open the detail panel.
			if (mEquip.MyEquipPlace == UI_Equip_Element.EquipPlace.Fit)
			{
				if (mChoosedEquip == mEquip)
				{
					mEquip.SetChooseEquip(false);
					mChoosedEquip = null;
					return;
				}
				if (mChoosedEquip != null)
				{
					mChoosedEquip.SetChooseEquip(false);
				}
				mEquip.SetChooseEquip(true);
				mChoosedEquip = mEquip;
			}

		}
	}

	void SetBarDown()
	{
		// A value of 1 puts the vertical scrollbar at its bottom end.
		mView.EquipHouseScroll.verticalScrollBar.value = 1;
	}
	/// <summary>
	/// 设置(穿上所有装备就生效，即使是已脱下的装备只要有属性就生效)
	/// </summary>
	void SetSuit()
	{
		if (mView.SuitIcon == null) { return; }
		UI_Equip_Element mSkillEquip;
		// The set block is shown when at least one set skill is active; otherwise the NotSuit
		// object is shown instead.
		List<Skill> mSkills = IsFullSuit(out mSkillEquip);

		bool isState = (mSkills != null && mSkills.Count > 0) ? true : false;
		mView.SuitIcon.transform.parent.gameObject.SetActive(isState);
		mView.NotSuit.SetActive(!isState);
		if (isState)
		{



			if (!string.IsNullOrEmpty(mSkillEquip.EquipData.SuitIcon))
			{


				// The icon is loaded asynchronously from the first set skill and is applied only
				// if a texture comes back.
				AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_SkillIcon, mSkills[0].Icon, delegate (Texture tex)
				{
					if (tex != null)
					{
						mView.SuitIcon.mainTexture = tex;
					}
				});
			}
			if (mView.SuitName != null)
			{
				mView.SuitName.text = mSkillEquip.EquipData.SuitName;
			}

			mView.SuitDetailOne.text = LTLocalization.Get(920510043, 2) + mSkills[0].Description;

			if (mSkills.Count > 1)
			{

				mView.SuitDetailTwo.text = LTLocalization.Get(920510043, 3) + mSkills[1].Description;
				mView.SuitDetailTwo.color = Color.white;
				mView.SuitDetailTwo.gameObject.SetActive(true);
			}
			else
			{
				// With only one active skill, the second line shows the providing item's tier-2
				// skill (Skills[2]) in grey, as a preview. An id of 0 means there is no such
				// skill.
				int mSkillid = mSkillEquip.EquipData.Skills[2];
				Skill mSillData = null;
				if (mSkillid != 0)
				{
					mSillData = Skill.SkillFetcher.GetSkillCopy(mSkillid);
				}

				if (mSillData != null)
				{
					mView.SuitDetailTwo.text = LTLocalization.Get(920510043, 3) + mSillData.Description;
				}
				mView.SuitDetailTwo.color = Color.gray;
				mView.SuitDetailTwo.gameObject.SetActive(true);
			}
		}

	}
	/// <summary>
	/// 是否穿着当前类型装备
	/// </summary>
	/// <param name="mSkillEquip">套装技能所在的装备</param>
	/// <returns>穿着状态</returns>
	private List<Skill> IsFullSuit(out UI_Equip_Element mSkillEquip)
	{
		mSkillEquip = null;
		if (mWearEquipList != null && mWearEquipList.Count > 0)
		{
			// Two tiers are checked. Tier 1 (Skills[1]) is active when any two worn items share an
			// id. Tier 2 (Skills[2]) is active only when all three match.
			int skillId = 0;
			Skill mSkillData = null;
			List<Skill> mSkillList = new List<Skill>();

			//起始值为-3，不是-1，不然穿戴一件装备也会显示特技装备
			int skillId1 = -3;
			int skillId2 = -2;
			int skillId3 = -1;

			//-----
			if (mWearEquipList[0] != null && mWearEquipList[0].EquipData != null)
			{
				skillId1 = mWearEquipList[0].EquipData.Skills[1];
			}
			if (mWearEquipList[1] != null && mWearEquipList[1].EquipData != null)
			{
				skillId2 = mWearEquipList[1].EquipData.Skills[1];
			}
			if (mWearEquipList[2] != null && mWearEquipList[2].EquipData != null)
			{
				skillId3 = mWearEquipList[2].EquipData.Skills[1];
			}

			// For example, tier-1 ids 501, 501 and 700 make slot 0 the source of skill 501. With
			// 700, 501 and 501, slot 1 is the source.
			if (skillId1 == skillId2 || skillId1 == skillId3)
			{
				skillId = skillId1;
				mSkillEquip = mWearEquipList[0];
			}
			else if (skillId2 == skillId3)
			{
				skillId = skillId2;
				mSkillEquip = mWearEquipList[1];
			}

			if (skillId != 0)
			{
				mSkillData = Skill.SkillFetcher.GetSkillCopy(skillId);
				// skillId goes back to 0 here, so the tier-2 check starts with no id chosen.
				skillId = 0;
			}
			if (mSkillData != null)
			{
				mSkillList.Add(mSkillData);
				mSkillData = null;
			}

			//-----
			if (mWearEquipList[0] != null && mWearEquipList[0].EquipData != null)
			{
				// Empty slots keep their negative default here too, so an empty slot blocks tier
				// 2.
				skillId1 = mWearEquipList[0].EquipData.Skills[2];
			}
			if (mWearEquipList[1] != null && mWearEquipList[1].EquipData != null)
			{
				skillId2 = mWearEquipList[1].EquipData.Skills[2];
			}
			if (mWearEquipList[2] != null && mWearEquipList[2].EquipData != null)
			{
				skillId3 = mWearEquipList[2].EquipData.Skills[2];
			}

			if (skillId1 == skillId2 && skillId1 == skillId3)
			{
				skillId = skillId1;
			}
			if (skillId != 0)
			{
				mSkillData = Skill.SkillFetcher.GetSkillCopy(skillId);
			}

			if (mSkillData != null)
			{
				mSkillList.Add(mSkillData);
			}
			return mSkillList;
		}
		return null;
	}
	/// <summary>
	/// 创建一个UI_Equip_Element
	/// </summary>
	/// <param name="parent">父节点</param>
	/// <returns>装备元素节点</returns>
	private UI_Equip_Element CreatEquipElement(Transform parent)
	{
		// New elements are reset to local origin and unit scale, and their click is routed to
		// _OnClickEquip.
		GameObject effNode = GUIBridge.Instance.OpenUISync(GUIBridge.UI_EquipElement, parent);

		if (effNode != null)
		{
			effNode.transform.localScale = Vector3.one;
			effNode.transform.localPosition = Vector3.zero;

			UI_Equip_Element mEquipment = effNode.GetComponent<UI_Equip_Element>();
			UIEventListener.Get(mEquipment.gameObject).onClick = this._OnClickEquip;
			mEquipment.gameObject.SetActive(true);
			return mEquipment;
		}
		return null;
	}
	/// <summary>
	/// 添加消除装备
	/// </summary>
	/// <param name="equip"></param>
	/// <param name="isAdd"></param>
	void ChangeEquip(Equipment equip, bool isAdd)
	{
		// A null item is ignored. Removal drops only the first matching entry from each list.
		if (equip == null) { return; }

		if (isAdd)
		{
			mAllEquipList.Add(equip);
		}
		else
		{
			mAllEquipList.Remove(equip);
		}
		if (equip.PartType == Equipment.PartTypes.Weapon)
		{
			if (isAdd)
			{
				mWeaponEquipList.Add(equip);

			}
			else
			{
				mWeaponEquipList.Remove(equip);
			}
		}
		else if (equip.PartType == Equipment.PartTypes.Armor)
		{
			if (isAdd)
			{
				mArmorEquipList.Add(equip);

			}
			else
			{
				mArmorEquipList.Remove(equip);
			}
		}
		else if (equip.PartType == Equipment.PartTypes.Accessory)
		{
			if (isAdd)
			{
				mAccessoryEquipList.Add(equip);

			}
			else
			{
				mAccessoryEquipList.Remove(equip);
			}
		}

	}
	/// <summary>
	/// 排序
	/// </summary>
	void SortEquip()
	{
		if (mAllEquipList != null)
		{
			// Ties return 0 in CompareEquip, and List.Sort is not stable, so tied items may change
			// order between sorts.
			mAllEquipList.Sort(CompareEquip);

		}
		if (mWeaponEquipList != null)
		{
			mWeaponEquipList.Sort(CompareEquip);
		}
		if (mArmorEquipList != null)
		{
			mArmorEquipList.Sort(CompareEquip);
		}
		if (mAccessoryEquipList != null)
		{
			mAccessoryEquipList.Sort(CompareEquip);
		}
	}
	/// <summary>
	/// 排序
	/// </summary>
	int CompareEquip(Equipment item1, Equipment item2)
	{
		int profession1 = 0;
		int profession2 = 0;
		// Each item's key is the lowest rank among its professions; an item with no professions
		// gets 0. Lower ranks sort first.
		if (item1.Profession != null && item1.Profession.Length > 0)
		{
			profession1 = TypeToRank(item1.Profession[0]);

			if (item1.Profession.Length > 1)
			{
				int tempRank = profession1;
				for (int i = 0; i < item1.Profession.Length - 1; i++)
				{
					if (tempRank > TypeToRank(item1.Profession[i + 1]))
					{
						tempRank = TypeToRank(item1.Profession[i + 1]);
					}
				}
				profession1 = tempRank;
			}
		}

		if (item2.Profession != null && item2.Profession.Length > 0)
		{
			profession2 = TypeToRank(item2.Profession[0]);

			if (item2.Profession.Length > 1)
			{
				int tempRank = profession2;
				for (int i = 0; i < item2.Profession.Length - 1; i++)
				{
					if (tempRank > TypeToRank(item2.Profession[i + 1]))
					{
						tempRank = TypeToRank(item2.Profession[i + 1]);
					}
				}
				profession2 = tempRank;
			}
		}


		if (profession1 < profession2)
		{
			return -1;
		}
		else if (profession1 > profession2)
		{
			return 1;
		}

		//------
		if (item1.NeedHeroLevel > item2.NeedHeroLevel)
		{
			return -1;
		}
		else if (item1.NeedHeroLevel < item2.NeedHeroLevel)
		{
			return 1;
		}

		//-----
		if (item1.ColorQuality > item2.ColorQuality)
		{
			return -1;
		}
		else if (item1.ColorQuality < item2.ColorQuality)
		{
			return 1;
		}

		//-----
		if (item1.Level > item2.Level)
		{
			return -1;
		}
		else if (item1.Level < item2.Level)
		{
			return 1;
		}

		return 0;
	}/// <summary>
	 /// 当前英雄的职业，当装备职业等于它的时候，倒序排第一
	 /// </summary>
	 /// <param name="type">类型</param>
	 /// <returns>返回排序值</returns>
	private int TypeToRank(Hero.Profession type)
	{
		// A profession not listed in the switch keeps rank 10, the same rank as All.
		int professionRank = 10;
		switch (type)
		{
			case Hero.Profession.All:
				professionRank = 10;
				break;
			case Hero.Profession.Warrior:
				professionRank = 0;
				break;
			case Hero.Profession.Archer:
				professionRank = 1;
				break;
			case Hero.Profession.Sorceress:
				professionRank = 2;
				break;
			case Hero.Profession.Assassin:
				professionRank = 3;
				break;
			case Hero.Profession.Monk:
				professionRank = 4;
				break;
			case Hero.Profession.Clergyman:
				professionRank = 5;
				break;

		}
		// The current hero's own profession gets -1, which puts its gear first. For example, for
		// an Archer, [Warrior, Archer] ranks -1 and [All] ranks 10.
		if (mHeroProfession != null && mHeroProfession.Type == type)
		{
			professionRank = -1;
		}

		return professionRank;
	}


	/// <summary>
	/// 设置装备穿脱特效
	/// </summary>
	public void SetChangeEquipEffect(bool isWearEquip)
	{
		Transform baseNode = null;
		List<Transform> detailNode = new List<Transform>();
		if (isWearEquip)//穿上特效
		{
			// Equipping plays effects on the worn slot that matches the chosen item's part type;
			// unequipping plays them on the detail panel's anchors and the chosen element. Both
			// need mChoosedEquip to be set.
			int partType = (int)mChoosedEquip.EquipData.PartType;

			if (mWearEquipList[partType].Effparent != null)
			{
				detailNode.Add(mWearEquipList[partType].Effparent);
			}

			baseNode = mWearEquipList[partType].BaseNode.transform;
		}
		else//脱下特效
		{

			if (mEquipDetail.DetailEffParent != null)
			{
				for (int i = 0; i < mEquipDetail.DetailEffParent.Length; i++)
				{

					detailNode.Add(mEquipDetail.DetailEffParent[i].transform);
				}
			}
			baseNode = mChoosedEquip.BaseNode.transform;
		}
		CreateEffect(detailNode.ToArray(), baseNode);
	}

	private void CreateEffect(Transform[] detailTrans, Transform iconTrans)
	{
		for (int i = 0; i < detailTrans.Length; i++)
		{
			// Each effect is kept inactive while it is reparented and reset to local origin and
			// unit scale, then shown, and Destroy removes it after 1 second.
			GameObject detailEffect = GUIBridge.Instance.CreatEffect("fx_ui_equip01");
			if (detailEffect != null)
			{
				detailEffect.SetActive(false);

				detailEffect.transform.parent = detailTrans[i];
				detailEffect.transform.localScale = Vector3.one;
				detailEffect.transform.localPosition = Vector3.zero;

				detailEffect.SetActive(true);
				Destroy(detailEffect, 1);
			}
		}
		GameObject iconEffect = GUIBridge.Instance.CreatEffect("fx_ui_equip02");
		if (iconEffect != null)
		{
			iconEffect.SetActive(false);

			iconEffect.transform.parent = iconTrans;
			iconEffect.transform.localScale = Vector3.one;
			iconEffect.transform.localPosition = Vector3.zero;

			iconEffect.SetActive(true);
			Destroy(iconEffect, 1);
		}
	}

	/// <summary>
	/// 选中装备在Scrollview的最低点
	/// </summary>
	/// <param name="relative">相对位置</param>
	public virtual void MoveLineTop(Vector3 relative)
	{
		// The panel moves up by |y| from its starting position while the clip offset moves down by
		// the same amount. This scrolls the content without changing the visible region.
		float posy = Mathf.Abs(relative.y);


		//设置scrollview视窗的位置
		mView.EquipHouseScroll.transform.localPosition = new Vector3(relative.x, posy + mStartPanelPos);

		//设置scrollview panel的clipOffset值
		Vector2 mClipOffsetValue = new Vector2(mStartPanelCO.x, mStartPanelCO.y - posy);
		UIPanel panel = mView.EquipHouseScroll.transform.transform.GetComponent<UIPanel>();

		panel.clipOffset = mClipOffsetValue;
	}
	#endregion

	#region 常量枚举结构()
	/// <summary>
	/// 装备页面枚举类型
	/// </summary>
	public enum EquipTabs
	{
		/// <summary>
		/// 全部
		/// </summary>
		all = 0,
		/// <summary>
		/// 武器
		/// </summary>
		Weapon = 1,
		/// <summary>
		/// 盔甲
		/// </summary>
		Armor = 2,
		/// <summary>
		/// 饰品
		/// </summary>
		Accessory = 3,
	}
	#endregion

	#region 获取设置每个变量()
	/// <summary>
	/// 获取设置选择装备时装备对象的变量
	/// </summary>
	public UI_Equip_Element ChooseEquip
	{
		get { return mChoosedEquip; }
	}
	#endregion
}
