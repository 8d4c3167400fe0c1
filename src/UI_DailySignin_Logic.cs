/*
 * Drives the daily sign-in panel: a seven-day cycle of rewards plus chests unlocked by the
 * accumulated number of sign-ins. OpenUI wires the buttons and builds the reward elements from the
 * activity tables, sorted by Step. RefeshSevenSign must then be called with the server state to
 * set the day marks, chest states, progress bar and titles. Clicks on the background or on any
 * chest go through _OnClickBlackBulr. It signs in if today is not yet signed, and otherwise claims
 * a chest when one is claimable.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_DailySignin_Logic : BaseUIView
{
	UI_DailySignin_View mView = null;
	UI_GoodsTips_View mGoodsTips = null;

	List<Activity> mSevenDaysList;
	private List<Activity> mAddDaysList;
	private List<UI_Goods_Element> mFirstObj;
	private List<UI_Goods_Element> mOtherObj;
	UIEventListener.VoidDelegate mSignInDelegate = null;
	private UIEventListener.VoidDelegate mChestBoxDelegate;

	/// <summary>
	/// Holds one marker per seven-day reward, added by ChangeGoodsState in build order;
	/// RefeshSevenSign shows or hides them by index.
	/// </summary>
	List<GameObject> mChooseList = new List<GameObject>();
	/// <summary>
	/// These are the accumulated-day thresholds of the chests, taken from the sorted Step values;
	/// SetBoxBar reads indexes 1 to 3.
	/// </summary>
	private int[] mBoxSignDays;
	private bool mIsTodaySign = true; //是否已经签到
	private int mAllPassed = 0; //累积签到天数
	private bool[] mGetState; //累积签到宝箱领取数组
	private bool mHaveGetBox = false;//是否有可领取的累积签到宝箱
	private int mBoxPos;//可领取的累积签到宝箱下标

	public int	AllPassed{get { return mAllPassed; }}
	public bool IsSignde{get { return mIsTodaySign; }}
	public bool[] GetState{get { return mGetState; }}
	public bool IsHaveBox { get { return mHaveGetBox; }}
	public int BoxPos { get { return mBoxPos; }}

	public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate signInDelegate, UIEventListener.VoidDelegate chestBoxDelegate)
	{
		base.OpenUI();
		this.mView = base.GetComponent<UI_DailySignin_View>();
		if (mView == null)
		{
			LogListener.LogError("GetComponent<UI_DailySignin_View>()错误");
			return;
		}

		mSignInDelegate = signInDelegate;

		//注册监听
		UIEventListener.Get(mView.Quit).onClick = quitDelegate;
		// The background and every chest share one handler, and what a click does depends on the
		// state last set by RefeshSevenSign.
		UIEventListener.Get(mView.BlackBtn).onClick = _OnClickBlackBulr;
		for (int i = 0; i < mView.ChestBox.Length; i++)
		{
			UIEventListener.Get(mView.ChestBox[i].BoxTweener.gameObject).onClick = _OnClickBlackBulr;
		}

		mChestBoxDelegate = chestBoxDelegate;

		InitSignin();
	}

	public void CloseUI()
	{
		//撤销监听
		UIEventListener.Get(mView.Quit).onClick = null;
		UIEventListener.Get(mView.BlackBtn).onClick = null;
		for (int i = 0; i < mView.ChestBox.Length; i++)
		{
			UIEventListener.Get(mView.ChestBox[i].BoxTweener.gameObject).onClick = null;
		}
		if (mGoodsTips != null)
		{
			mGoodsTips.CloseTips();
		}

		this.ClosedUI();
	}

	/// <summary>
	/// 刷新界面
	/// </summary>
	/// <param name="signdays">7天循环签到天数</param>
	/// <param name="isSignin">是否已签到</param>
	/// <param name="addSignDays">累积签到天数</param>
	/// <param name="isAddSigns">累积签到奖励领取状态</param>
	#region 刷新界面
	public void RefeshSevenSign(int signdays, bool isSignin, int addSignDays, bool[] isAddSigns)
	{
		mIsTodaySign = isSignin;
		mGetState = isAddSigns;
		mAllPassed = addSignDays;

		mView.CanSignSprit.gameObject.SetActive(!isSignin);
		for (int index = 0; index < mSevenDaysList.Count; index++)
		{
			if (index < mChooseList.Count)
			{
				// Days before signdays are marked done, and the day equal to signdays is today's.
				// For example, signdays 2 marks indexes 0 and 1, and index 2 gets the can-sign
				// sprite if today is not signed yet.
				if (index < signdays)
				{
					mChooseList[index].SetActive(true);
				}
				else if (index > signdays)
				{
					mChooseList[index].SetActive(false);
				}
				else//当前可签到
				{
					mChooseList[index].SetActive(false);
					if (!isSignin)
					{
						// The sprite is reparented next to today's marker so it sits on that day's
						// reward.
						mView.CanSignSprit.transform.parent = mChooseList[index].transform.parent;
						mView.CanSignSprit.transform.localPosition = Vector3.down * 1;
					}
				}
			}
		}

		SetBoxBar(addSignDays);

		mHaveGetBox = false;
		for (int i = 0; i < mView.ChestBox.Length; i++)
		{
			if (i < mBoxSignDays.Length && i < isAddSigns.Length)
			{
				// A claimed chest is checked first; otherwise a chest whose threshold is reached
				// is claimable. Because the thresholds ascend, mBoxPos ends up as the threshold of
				// the last claimable chest.
				if (isAddSigns[i])
				{
					mView.ChestBox[i].SetBoxState(UI_DailySignin_ChestBox_View.BoxState.Signed);
				}
				else if (addSignDays >= mBoxSignDays[i])
				{
					mView.ChestBox[i].SetBoxState(UI_DailySignin_ChestBox_View.BoxState.CanSign);
					mHaveGetBox = true;
					mBoxPos = mBoxSignDays[i];
				}
				else if (addSignDays < mBoxSignDays[i])
				{
					mView.ChestBox[i].SetBoxState(UI_DailySignin_ChestBox_View.BoxState.NotSign);
				}
			}
		}

		string sessionTitle = LTLocalization.Get(920360041);
		string afterSignTitle = LTLocalization.Get(920360050);
		if (mView.WordTitle != null)
		{
			mView.WordTitle.text = (isSignin ? afterSignTitle : sessionTitle);
		}

		if (mView.SignNumTitle != null)
		{
			mView.SignNumTitle.text = LTLocalization.Get(920360004, addSignDays);
		}

		// Quit appears only after today's sign-in, and only when no chest remains claimable.
		mView.Quit.SetActive((isSignin && !mHaveGetBox) ? true : false);
	}

	#endregion

	/// <summary>
	/// 初始化界面权值
	/// </summary>
	#region	初始化界面权值
	void InitSignin()
	{
		if (mView.FirstRow != null && mView.OtherRow != null)
		{
			mFirstObj = GUIBridge.Instance.CreateGoodsElementList(mView.FirstRow.transform, 3, 1);
			mOtherObj = GUIBridge.Instance.CreateGoodsElementList(mView.OtherRow.transform, 4, 1);
			for (int i = 0; i < mFirstObj.Count; i++)
			{
				// NGUI clicks need a collider, so with these disabled the reward elements do not
				// respond to taps.
				BoxCollider collider = mFirstObj[i].GetComponent<BoxCollider>();
				if (collider != null)
				{
					collider.enabled = false;
				}
			}
			for (int i = 0; i < mOtherObj.Count; i++)
			{
				BoxCollider collider = mOtherObj[i].GetComponent<BoxCollider>();
				if (collider != null)
				{
					collider.enabled = false;
				}
			}
			mView.FirstRow.repositionNow = true;
			mView.OtherRow.repositionNow = true;
		}
		InitSigninGoods();
	}

	/// <summary>
	/// 初始化7天循环和累积签到的物品
	/// </summary>
	void InitSigninGoods()
	{
		if (mSevenDaysList == null)
		{
			mSevenDaysList = Activity.ActivityFetcher.GetActivitysByType(Activity.ActivityType.AT_Per_Period);
		}
		if (mAddDaysList == null)
		{
			mAddDaysList = Activity.ActivityFetcher.GetActivitysByType(Activity.ActivityType.AT_Add_Period);
		}
		// Sorting by ascending Step puts day 1 first and orders the chest thresholds.
		mSevenDaysList.Sort(CompareSign);
		mAddDaysList.Sort(CompareSign);

		// Thresholds are built only once per instance.
		if (mBoxSignDays == null)
		{
			mBoxSignDays = new int[mAddDaysList.Count];
			for (int i = 0; i < mAddDaysList.Count; i++)
			{
				mBoxSignDays[i] = mAddDaysList[i].Step;
			}
		}

		//初始化
		Item item;
		Chest chest;
		for (int i = 0; i < mSevenDaysList.Count; i++)
		{
			chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(mSevenDaysList[i].ChestIdx);
			if (chest == null)
			{
				LogListener.LogError("没有查到对应的箱子，检查箱子idx = " + mSevenDaysList[i].ChestIdx);
				continue;
			}
			// Only the chest's first appearance item and its first amount are shown.
			item = (Item)Goods.GoodsFetcher.GetGoodsCopy(chest.AppearanceIdx[0]);
			if (item != null)
			{
				// Days fill the first row and then continue in the other row. If the first row
				// holds three elements, index 3 goes to mOtherObj[0]. Days beyond both rows are
				// not shown.
				if (i < mFirstObj.Count)
				{
					mFirstObj[i].SetValue(item, false);
					ChangeGoodsState(mFirstObj[i], i, chest.AppearanceAmount[0]);
				}
				else if (i >= mFirstObj.Count && i < (mOtherObj.Count + mFirstObj.Count))
				{
					int otherPost = i - mFirstObj.Count;
					mOtherObj[otherPost].SetValue(item, false);
					ChangeGoodsState(mOtherObj[otherPost], i, chest.AppearanceAmount[0]);
				}
			}
		}

		//初始化宝箱
		Chest addChest = null;
		for (int i = 0; i < mView.ChestBox.Length; i++)
		{
			// Chest 0 keeps the label set in the view, and the other chests show their threshold.
			if (i != 0 && i < mBoxSignDays.Length)
			{
				mView.ChestBox[i].BoxName.text = LTLocalization.Get(920360003, mBoxSignDays[i]);
			}
			if (i < mAddDaysList.Count)
			{
				mView.ChestBox[i].gameObject.name = "" + mAddDaysList[i].Step;
			}
			if (i < mAddDaysList.Count)
			{
				addChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(mAddDaysList[i].ChestIdx);
			}
			if (addChest == null)
			{
				LogListener.LogError("检查箱子idx = " + mAddDaysList[i].ChestIdx);
			}
			else
			{
				var ite = Goods.GoodsFetcher.GetGoodsCopy(addChest.AppearanceIdx[0]);
				if (ite != null)
				{
					if (mView.ChestBox[i].BoxAward != null)
					{
						// The chest's award is drawn at 0.85 scale, with an enlarged count label
						// and an empty name.
						UI_Goods_Element go = GUIBridge.Instance.CreateGoodsElement(mView.ChestBox[i].BoxAward.transform, 0.85f);
						go.transform.localPosition = Vector3.up * 10;
						go.CountLabel.fontSize = 24;
						go.SetValue(ite, false);
						go.CountLabel.text = "" + addChest.AppearanceAmount[0];
						go.Name.text = "";
					}
				}
			}
		}
	}

	//修改物品的状态
	void ChangeGoodsState(UI_Goods_Element changeElement, int day, int Count)
	{
		//修改物品名
		changeElement.Name.fontSize = 20;
		changeElement.Name.effectStyle = UILabel.Effect.Outline8;
		changeElement.Name.effectColor = new Color(0.61f, 0.5f, 0.35f);
		changeElement.Name.effectDistance = Vector2.one * 2;
		changeElement.Name.color = Color.white;
		changeElement.Name.transform.localPosition = Vector3.down * 60;

		//修改物品计数
		changeElement.CountLabel.fontSize = 18;
		changeElement.CountLabel.effectStyle = UILabel.Effect.Outline8;
		changeElement.CountLabel.effectColor = new Color(0.28f, 0.19f, 0.08f);

        //修改品质框
        changeElement.SetGoodsFrame(10);

		// day is zero-based, so the labels show day + 1.
		changeElement.Name.text = LTLocalization.Get(920360043, day + 1);
		changeElement.CountLabel.text = "x" + Count;
		//添加签到日期数
		GameObject iconObj = GameObject.Instantiate(mView.ChooseIcon.gameObject) as GameObject;
		iconObj.transform.parent = changeElement.transform;
		iconObj.transform.localScale = Vector3.one;
		iconObj.transform.localPosition = Vector3.zero;
		mChooseList.Add(iconObj);
		//添加天数标签
		UILabel posLabel = GameObject.Instantiate(mView.PosLabel);
		posLabel.transform.parent = changeElement.transform;
		posLabel.transform.localScale = Vector3.one;
		posLabel.transform.localPosition = new Vector3(-28, 21, 0);
		posLabel.text = (day + 1) + "";
		posLabel.gameObject.SetActive(true);
	}

	/// <summary>
	/// 打开箱子详情
	/// </summary>
	/// <param name="btn"></param>
	void OpenGoodsTips(GameObject btn)
	{
		mGoodsTips = GUIBridge.Instance.ShowGoodsTips(btn);
	}

	private void _OnClickBlackBulr(GameObject btn)
	{
		if (!mIsTodaySign)
		{
			mSignInDelegate(btn);
		}
		else if (this.mHaveGetBox)
		{
			mChestBoxDelegate(btn);
		}
	}

	void SetBoxBar(int addSignDays)
	{
		int middle = mBoxSignDays[1];
		int big = mBoxSignDays[2];
		int bigger = mBoxSignDays[3];

		if (addSignDays <= middle)
		{
			// The bar has three segments: up to middle it runs from 0 to 0.24, and up to big it
			// runs from 0.37 to 0.61. For example, with middle 7 and 3 days the value is 0.24 / 7
			// * 3 ≈ 0.103.
			mView.ChestBoxSlider.value = 0.24f / middle * addSignDays;
		}
		else if (addSignDays > middle && addSignDays <= big)
		{
			mView.ChestBoxSlider.value = 0.37f + 0.24f / (big - middle) * (addSignDays - middle);
		}
		else if (addSignDays > big && addSignDays <= bigger)
		{
			// Between big and bigger the bar runs from 0.76 to 1.
			mView.ChestBoxSlider.value = 0.76f + 0.24f / (bigger - big) * (addSignDays - big);
		}
		else
		{
			mView.ChestBoxSlider.value = 0;
		}
	}

	private int CompareSign(Activity item1, Activity item2)
	{
		// Sorts in ascending order by Step, and equal steps compare as 0.
		if (item1.Step < item2.Step)
		{
			return -1;
		}
		else if (item1.Step > item2.Step)
		{
			return 1;
		}
		else
		{
			return 0;
		}

	}
	#endregion
}
