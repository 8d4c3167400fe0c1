/*
 * Drives the cooking panel for one chosen dish. SetValue fills in the dish's name, owned count,
 * experience, description and icon, and builds one element for each recipe material. It then
 * selects the first batch-size button. Each batch button maps by index onto foodNum, and clicking
 * one goes through _ChooseMatNum into SetFoodMatType. That rescales every material's have/need
 * label and the gold and time costs, and disables the begin button when a checked slot falls
 * short. mCompoundMaterial, mFoodMatsObj and mFoodMats are read by the same slot index, and
 * SetValue must run before any batch button is used.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using System.Collections.Generic;

//厨房制作界面
public class UI_KitchenNew_CookFood_Logic : MonoBehaviour {

    UI_KitchenNew_CookFood_View mCookFoodView;
	UI_Goods_Element foodMat;
    int mKitchenFoodNum;
    public int KitchenFoodNum
    {
        get { return mKitchenFoodNum; }
    }

    Item mGood;
    public Item ChooseFood
    {
        get { return mGood; }
    }

    int mKitchenPos;
    public int FoodKitchenPos
    {
        get { return mKitchenPos; }
    }

    /// <summary>
    /// -1 means no batch size has been applied yet. SetValue resets it so that its own call to
    /// _ChooseMatNum is never skipped by the same-size check in SetFoodMatType.
    /// </summary>
    int oldFoodNum = -1;


	List<UI_Goods_Element> mFoodMatsObj = new List<UI_Goods_Element>();
	public List<UI_Goods_Element> FoodMatsObj { get { return mFoodMatsObj;} }
	
	List<Item> mFoodMats;


	/// <summary>
	/// Batch sizes are matched to the DoFoodNum buttons by index. Buttons past the third get no
	/// label text and never change the batch size.
	/// </summary>
	int[] foodNum = new int[]{1,3,10};

	/// <summary>
	/// Holds one entry per recipe slot, read as [material id, amount per dish]. An id of 0 or less
	/// marks an empty slot.
	/// </summary>
	List<int[]> mCompoundMaterial;

    void Awake()
    {
        mCookFoodView = GetComponent<UI_KitchenNew_CookFood_View>();
    }

    public void SetValue(int kitchenPos, Item good, List<Item> foodMats)
    {
        mKitchenPos = kitchenPos;

		mGood = good;
		mFoodMats = foodMats;
		
		for(int a = 0;a < mCookFoodView.DoFoodNum.Length;a ++)
		{
            // Every batch button shares one handler, which tells the buttons apart by comparing
            // the clicked object.
            UIEventListener.Get(mCookFoodView.DoFoodNum[a].gameObject).onClick = _ChooseMatNum;
        }

        //数量文本
        for (int a = 0; a < mCookFoodView.DoFoodNum.Length; a++)
        {
            if (a < foodNum.Length)
            {
                mCookFoodView.DoFoodNum[a].text = LTLocalization.Get(920620050, foodNum[a]);
            }
        }

        //设置食物显示
        mCookFoodView.FoodName.text = good.Name;

        //食物拥有数
        Goods targetGoods = PlayerPrefsBridge.Instance.GetGoodsById(good.Idx);
        // Goods the player has never owned come back null and are shown as 0.
        int foodHaveNum = targetGoods == null ? 0 : targetGoods.Count;
        mCookFoodView.FoodHave.text = LTLocalization.Get(920620045, foodHaveNum);

        //获得经验类东东
        if (mCookFoodView.FoodExp != null)
        {
            mCookFoodView.FoodExp.text = LTLocalization.Get(920620012, good.Exp);
        }

        //食物说明
        mCookFoodView.FoodState.text = good.Description;

        //食物图片
        mCookFoodView.FoodIcon.SetValue(good, false);

        // Shows the cost of a single dish first. The batch selection below overwrites it through
        // SetFoodMatType.
        RefeshGold(good, 1);
        
        CreateFoodMat(good);

        // Without this reset, reopening the panel on the same batch size as before would skip
        // refreshing the material labels.
        oldFoodNum = -1;
        _ChooseMatNum(mCookFoodView.DoFoodNum[0].gameObject);

        // Material elements were just hidden or shown, so the grid is asked to lay them out again.
        UIGrid parent = mCookFoodView.FoodMatParent.GetComponent<UIGrid>();
        if(parent != null)
        {
            parent.repositionNow = true;
        }
	}


	void CreateFoodMat(Item good)
	{
		mCompoundMaterial = new List<int[]>();
		mCompoundMaterial.Add(good.CompoundMaterial1);
		mCompoundMaterial.Add(good.CompoundMaterial2);
		mCompoundMaterial.Add(good.CompoundMaterial3);

		// Hides every element from a previous dish. Only the slots this recipe uses are re-shown
		// by CreateGoodsObj.
		for(int a = 0;a < mFoodMatsObj.Count ;a ++)
		{
            mFoodMatsObj[a].gameObject.SetActive(false);
		}
		
		for(int a = 0;a < mCompoundMaterial.Count;a ++)
		{
			if(mCompoundMaterial[a][0] > 0)
			{
				foodMat = CreateGoodsObj(a);

                Goods mFoodMatGoods = Goods.GoodsFetcher.GetGoodsCopy(mCompoundMaterial[a][0]);
                // Returning here leaves the remaining recipe slots without elements.
                if (mFoodMatGoods == null || foodMat == null)
                {
                    LogListener.LogError("获取食材失败");
                    return;
                }
				foodMat.SetValue(mFoodMatGoods, false);
			}
		}
	}


	/// <summary>
	/// Returns the element for recipe slot pos, reusing the parent's child at that index when there
	/// is one. Otherwise it appends hidden fillers until the new element lands at index pos.
	/// Example: with no children and pos 2, fillers are made at 0 and 1 and the new element at 2.
	/// </summary>
	UI_Goods_Element CreateGoodsObj(int pos)
	{
		UI_Goods_Element popup = null;
		if (pos < mCookFoodView.FoodMatParent.transform.childCount) {
			popup = mCookFoodView.FoodMatParent.transform.GetChild(pos).GetComponent<UI_Goods_Element>();
			// When the child lacks the component, the new element is appended at the end of the
			// parent rather than at index pos.
			if(popup == null) {
                popup = GUIBridge.Instance.CreateGoodsElement(mCookFoodView.FoodMatParent.transform, 1f);
				mFoodMatsObj.Add(popup);
			}
		}
		else
		{
			// Hidden placeholders keep earlier empty slots so each element's index matches its recipe slot.
			for (int i = mCookFoodView.FoodMatParent.transform.childCount; i < pos; i++)
			{
				UI_Goods_Element filler = GUIBridge.Instance.CreateGoodsElement(mCookFoodView.FoodMatParent.transform, 1f);
				if (filler == null)
				{
					break;
				}
				filler.gameObject.SetActive(false);
				mFoodMatsObj.Add(filler);
			}
            popup = GUIBridge.Instance.CreateGoodsElement(mCookFoodView.FoodMatParent.transform, 1f);
			mFoodMatsObj.Add(popup);
		}

        if (popup == null)
        {
            LogListener.LogError("创建食材失败");
            return null;
        }
        // Names the element after the material id.
        popup.name = mCompoundMaterial[pos][0] + string.Empty;
        popup.gameObject.SetActive(true);

		return popup;
	}


	
	/// <summary>
	/// Recomputes each material's have/need for a batch of num dishes. Example: a slot needing 2
	/// per dish with num 3 needs 6, so a stock of 4 shows "4/6" in red with the add button. It
	/// returns at once when num equals the last applied size.
	/// </summary>
	public void SetFoodMatType(Item good, List<Item> foodMats, int num)
	{
        if (oldFoodNum == num)
        {
            return;
        }

        oldFoodNum = num;
        if (mCompoundMaterial != null)
        {
            // Re-enables the begin button first, so that only a shortfall found in this pass
            // disables it.
            SetBeginBtnType(false);
            for (int a = 0; a < mCompoundMaterial.Count; a++)
            {
                // foodMats is indexed per recipe slot, so it must hold at least as many entries as
                // mCompoundMaterial. A null entry counts as owning 0.
                int had = foodMats[a] == null ? 0 : foodMats[a].Count;
                int need = mCompoundMaterial[a][1] * num;
                if (mCompoundMaterial[a][0] > 0)
                {
                    if (a < mFoodMatsObj.Count)
                    {
                        this.SetFoodMatName(mFoodMatsObj[a], had < need);
                        mFoodMatsObj[a].CountLabel.text = had + "/" + need;
                        // Gold and time depend only on num, so each call inside the loop writes
                        // the same values.
                        RefeshGold(good, num);
                    }
                    else
                    {
                        LogListener.LogError("食材" + mCompoundMaterial[a][0] + "赋值失败");
                        // Stops checking later slots, so their shortfalls no longer affect the
                        // begin button.
                        break;
                    }
                }

                // Runs for empty slots as well. With a per-dish amount of 0 their need is 0, so
                // they never disable the button.
                if (had < need)
                {
                    SetBeginBtnType(true);
                }
            }
        }
	}

    /// <summary>
    /// Scales gold and time linearly by num. Example: CompoundGold 50 and CompoundTime 30 with num
    /// 10 give 500 gold and 300 × 1000 = 300000 passed to the time formatter.
    /// </summary>
    void RefeshGold(Item good, int num)
    {
        //花费金币数
        mCookFoodView.Gold.text = LTLocalization.Get(920620047, (good.CompoundGold * num));

        // CompoundTime × num is multiplied as int, and only the × 1000L step is done in long.
        string str = GUIBridge.ConvertToTimeString((good.CompoundTime * num) * 1000L, 0);
        mCookFoodView.Time.text = LTLocalization.Get(920620048, str);
    }


  
    /// <summary>
    /// Re-applies the fixed layout and outline style to the count and name labels on every refresh,
    /// then colours the element by shortfall.
    /// </summary>
    void SetFoodMatName(UI_Goods_Element mFoodMat,bool isShowAdd)
    {
		mFoodMat.CountLabel.pivot = UIWidget.Pivot.Center;
		mFoodMat.CountLabel.transform.localPosition = Vector3.down * 100;
		mFoodMat.CountLabel.alignment = NGUIText.Alignment.Automatic;
		
		mFoodMat.CountLabel.fontSize = 20;
		mFoodMat.CountLabel.effectStyle = UILabel.Effect.Outline8;
		mFoodMat.CountLabel.effectColor = new Color(127 /255f,80/255f,48/255f);
		mFoodMat.CountLabel.effectDistance = Vector2.one * 2f;
		
		mFoodMat.Name.width = 140;
		mFoodMat.Name.fontSize = 20;
		mFoodMat.Name.effectStyle = UILabel.Effect.Outline8;
		mFoodMat.Name.effectColor = new Color(127 /255f,80/255f,48/255f);
		mFoodMat.Name.effectDistance = Vector2.one * 2f;
		mFoodMat.Name.transform.localPosition = Vector3.down * 70;
		
		SetType (mFoodMat, isShowAdd);
    }

	void SetType(UI_Goods_Element mFoodMat,bool isShowAdd)
	{
		// A shortfall turns both labels red and shows the add button and the disable overlay
		// together.
		mFoodMat.Name.color = isShowAdd ? Color.red : Color.white;
		mFoodMat.CountLabel.color = isShowAdd ? Color.red : Color.white;
		
		mFoodMat.AddBtn.gameObject.SetActive(isShowAdd);
		mFoodMat.Disable.gameObject.SetActive(isShowAdd);
	}

    /// <summary>
    /// isShowAdd true means the player lacks materials. The collider is switched off so clicks
    /// stop, and the button is drawn deactivated.
    /// </summary>
    void SetBeginBtnType(bool isShowAdd)
    {
        BoxCollider mCollider = mCookFoodView.BeginBtn.GetComponent<BoxCollider>();
        if (mCollider != null)
        {
            mCollider.enabled = !isShowAdd;
        }

        if (isShowAdd)
        {
            GUIBridge.DeactiveBtn(mCookFoodView.BeginBtn, false, Color.white);
        }
        else
        {
            GUIBridge.ActiveBtn(mCookFoodView.BeginBtn, false, Color.white);
        }
    }

    /// <summary>
    /// 点击制作数量
    /// </summary>
    /// <param name="btn"></param>
	public void _ChooseMatNum(GameObject btn)
	{
        // Highlights only the clicked button's FoodNumChoose marker. Batch-size and marker arrays
        // may differ in length, so each is bounds-checked on its own.
        for (int a = 0; a < mCookFoodView.DoFoodNum.Length; a++)
		{
            if (btn == mCookFoodView.DoFoodNum[a].gameObject)
            {

                if (a < foodNum.Length)
                {
                    mKitchenFoodNum = foodNum[a];
                    SetFoodMatType(mGood, mFoodMats, mKitchenFoodNum);
                }

                if (a < mCookFoodView.FoodNumChoose.Length)
                {
                    mCookFoodView.FoodNumChoose[a].SetActive(true);
                }
            }
            else
            {
                if (a < mCookFoodView.FoodNumChoose.Length)
                {
                    mCookFoodView.FoodNumChoose[a].SetActive(false);
                }
            }
        }
	}
}
