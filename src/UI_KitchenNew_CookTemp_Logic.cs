/*
 * Fills one recipe cell of the kitchen list. SetValue compares the dish's required level with the
 * kitchen building's level to decide whether it is locked. A cookable dish shows its icon and up
 * to three material slots with their per-dish amount against the player's stock. A locked dish
 * gets a placeholder title, the icon's unknown state, three cleared slots and a black tint over
 * every sprite in the cell. SetDelegate reads the state SetValue stored, so it must be called
 * after SetValue. Material slots are reused from the container's children by index and
 * instantiated from a template when missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

//厨房背包界面
public class UI_KitchenNew_CookTemp_Logic : MonoBehaviour {

    UI_KitchenNew_CookTemp_View mCookTempView;

    Item mGood;
    public Item Goods { get { return mGood; } }

    List<Item> mFoodMat;
    public List<Item> FoodMats { get { return mFoodMat; } }

    int mKitchenPos;
    public int CookKitchenPos { get { return mKitchenPos; } }


    /// <summary>
    /// Matches the three recipe material slots and is used only to clear slots on a locked dish.
    /// </summary>
    int foodMatMaxNum = 3;



    //制作状态
	public enum CookState
	{
        //等级不够解锁
		Locked,
        //可制作
		CanCook
	}
	
	/// <summary>
	/// Defaults to Locked until SetValue computes it.
	/// </summary>
	CookState mCookState;

    void Awake()
    {
        mCookTempView = GetComponent<UI_KitchenNew_CookTemp_View> ();
    }

    /// <summary>
    /// Routes the cell's click: cookable dishes call the supplied handler and locked ones show the
    /// unlock tip. Because it depends on mCookState, calling it before SetValue always wires the
    /// tip.
    /// </summary>
    public void SetDelegate(UIEventListener.VoidDelegate addFoodDelegate)
    {
        // Fetches the view again when Awake has not assigned it yet.
        if (mCookTempView == null)
        {
            mCookTempView = GetComponent<UI_KitchenNew_CookTemp_View>();
        }

        if (mCookState == CookState.CanCook)
        {
            UIEventListener.Get(gameObject).onClick = addFoodDelegate;
        }
        else
        {
            UIEventListener.Get(gameObject).onClick = _UnlockTipsDelegate;
        }
    }

    /// <summary>
    /// Reads mGood, so it relies on SetValue having stored a dish.
    /// </summary>
    void _UnlockTipsDelegate(GameObject btn)
    {
        string mStr = LTLocalization.Get(920620052, mGood.CompoundCookLevel);
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, mStr);
    }

	
	public void SetValue (int pos, Item good, List<Item> playerMats)
	{
        if (good == null)
        {
            LogListener.LogError("食物为空");
            return;
        }

        if (mCookTempView == null)
        {
            mCookTempView = GetComponent<UI_KitchenNew_CookTemp_View>();
        }

        mKitchenPos = pos;
        mGood = good;
        mFoodMat = playerMats;

        UI_Goods_Element mGoods = null;

        // Computed before anything is drawn, because the title, the material slots and
        // SetCookState all branch on it.
        mCookState = CanCompoundFoods(good);

        //食物icon
		if (mCookTempView.CookIconParent.transform.childCount == 0) 
		{
            // The dish icon lives as the first child of CookIconParent and is created only once.
            mGoods = GUIBridge.Instance.CreateGoodsElement(mCookTempView.CookIconParent.transform, 1f);
		}
		else
		{
            mGoods = mCookTempView.CookIconParent.transform.GetChild(0).GetComponent<UI_Goods_Element>();
		}

        if (mGoods != null)
        {
            mGoods.SetValue(good, false);
            mGoods.SetNameActive(false);
            mGoods.SetNumActive(false);
            // The icon's own collider is turned off, so clicks reach the cell's handler set in
            // SetDelegate instead.
            BoxCollider mCollider = mGoods.GetComponent<BoxCollider>();
            if (mCollider != null)
            {
                mCollider.enabled = false;
            }
        }

        if (mCookState == CookState.CanCook)
        {
            mCookTempView.Title.text = good.Name;
            
            //text代表食材
            UI_KitchenNew_FoodMatTemp_View mFoodMats = CreateTemp(0);
            // Each slot stays hidden when its recipe id is 0 or less. Its contents are filled only
            // when the id is positive.
            mFoodMats.gameObject.SetActive(good.CompoundMaterial1[0] > 0);
            if (good.CompoundMaterial1[0] > 0)
            {
                Goods mGoods1 = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial1[0]);
                if (mGoods1 == null)
                {
                    LogListener.LogError("Item.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial1[0])错误");
                    // Returning here skips SetCookState and the container enable at the end of
                    // SetValue.
                    return;
                }
                // playerMats is indexed by recipe slot. A null entry counts as owning 0.
                int have1 = playerMats[0] == null ? 0 : playerMats[0].Count;
                SetFoodMatValue(mFoodMats, mGoods1.Icon, good.CompoundMaterial1[1], have1);
            }


            mFoodMats = CreateTemp(1);
            mFoodMats.gameObject.SetActive(good.CompoundMaterial2[0] > 0);
            if (good.CompoundMaterial2[0] > 0)
            {
                Goods mGoods2 = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial2[0]);
                if (mGoods2 == null)
                {
                    LogListener.LogError("Item.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial2[0])错误");
                    return;
                }

                int have2 = playerMats[1] == null ? 0 : playerMats[1].Count;
                SetFoodMatValue(mFoodMats, mGoods2.Icon, good.CompoundMaterial2[1], have2);
            }


            mFoodMats = CreateTemp(2);
            mFoodMats.gameObject.SetActive(good.CompoundMaterial3[0] > 0);
            if (good.CompoundMaterial3[0] > 0)
            {
                Goods mGoods3 = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial3[0]);
                if (mGoods3 == null)
                {
                    LogListener.LogError("Item.GoodsFetcher.GetGoodsCopy(good.CompoundMaterial3[0])错误");
                    return;
                }

                int have3 = playerMats[2] == null ? 0 : playerMats[2].Count;
                SetFoodMatValue(mFoodMats, mGoods3.Icon, good.CompoundMaterial3[1], have3);
            }
        }
        else
        {
            mCookTempView.Title.text = LTLocalization.Get(920620033);
            mGoods.SetUnknownState(false);

            //text代表食材
            UI_KitchenNew_FoodMatTemp_View mFoodMats;
            // A locked dish always clears all three slots, whatever its recipe holds.
            for (int a = 0; a < foodMatMaxNum; a++)
            {
                if (a < mCookTempView.FoodMatparent.transform.childCount)
                {
                    mFoodMats = mCookTempView.FoodMatparent.transform.GetChild(a).GetComponent<UI_KitchenNew_FoodMatTemp_View>();
                }
                else
                {
                    mFoodMats = CreateFoodMat(a);
                }

                // Passing -1 for both counts blanks the text and, since -1 is not greater than -1,
                // gives the white colour and the have-enough sprite.
                SetFoodMatValue(mFoodMats,
                    null,
                    -1, -1);
            }
        }

        SetCookState(mCookState, mGoods);

        mCookTempView.FoodMatparent.enabled = true;
	}


    /// <summary>
    /// 获取食材
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    UI_KitchenNew_FoodMatTemp_View CreateTemp(int pos)
    {
        UI_KitchenNew_FoodMatTemp_View mFoodMats;
        // Reuses the child at index pos when it exists, otherwise instantiates a new slot.
        if (mCookTempView.FoodMatparent.transform.childCount > pos
            && mCookTempView.FoodMatparent.transform.GetChild(pos) != null)
        {
            mFoodMats = mCookTempView.FoodMatparent.transform.GetChild(pos).GetComponent<UI_KitchenNew_FoodMatTemp_View>();
        }
        else
        {
            mFoodMats = CreateFoodMat(pos);
        }

        return mFoodMats;
    }


    /// <summary>
    /// 自动创建食材
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    UI_KitchenNew_FoodMatTemp_View CreateFoodMat(int pos)
    {
        // The copy is placed under the container at the origin with unit scale and named after its
        // slot index.
        UI_KitchenNew_FoodMatTemp_View mFoodMats = Instantiate(mCookTempView.FoodMatTemp) as UI_KitchenNew_FoodMatTemp_View;

        mFoodMats.transform.SetParent(mCookTempView.FoodMatparent.transform);
        mFoodMats.transform.localPosition = Vector3.zero;
        mFoodMats.transform.localScale = Vector3.one;
        mFoodMats.name = pos + string.Empty;
        return mFoodMats;
    }


    /// <summary>
    /// 设置食材类型
    /// </summary>
    /// <param name="foodMatObj"></param>
    /// <param name="icon"></param>
    /// <param name="foodMatNum"></param>
    /// <param name="playerHave"></param>
    void SetFoodMatValue(UI_KitchenNew_FoodMatTemp_View foodMatObj, string icon, int foodMatNum, int playerHave)
    {
        if (icon == null)
        {
            foodMatObj.FoodMatIcon.mainTexture = null;
        }
        else
        {
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, icon, (tex) =>
			{
				if(tex != null)
				{
					foodMatObj.FoodMatIcon.mainTexture = tex;
				}
			});
		}
        
		if (foodMatNum > 0)
		{
			foodMatObj.FoodMatNum.text = foodMatNum + string.Empty;
		}
		else
		{
			foodMatObj.FoodMatNum.text = string.Empty;
		}

		foodMatObj.FoodMatNum.color = foodMatNum > playerHave ? Color.red : Color.white;
		foodMatObj.FoodMatBg.spriteName = foodMatNum > playerHave ?  "wuziyuan1" : "youziyuan1";
    }


    //设置制作状态
    public void SetCookState(CookState cookstate, UI_Goods_Element mGoods)
    {
        switch (cookstate)
        {
            case CookState.Locked:
                {


                    ChangeBtnColor(transform, new Color(0.0f, 0.0f, 0.0f));
                    mGoods.Unknown.color = Color.white;
                    mGoods.Unknown.gameObject.SetActive(true);

                    break;
                }

            case CookState.CanCook:
                {
                    ChangeBtnColor(transform, Color.white);
                    mGoods.Unknown.gameObject.SetActive(false);
                    break;
                }
        }
    }


    /// <summary>
    /// The dish is locked only when its required level is above the kitchen's level. Example:
    /// required 5 with kitchen 4 is Locked, while required 4 with kitchen 4 is CanCook.
    /// </summary>
    CookState CanCompoundFoods(Item item)
    {
        int kitchenLevel = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Kitchen).Level;

        if (item.CompoundCookLevel > kitchenLevel)
        {
            return CookState.Locked;
        }
        else
        {
            return CookState.CanCook;
        }
    }



    /// <summary>
    /// 更改所有按钮颜色
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="mColor"></param>
    void ChangeBtnColor(Transform trans, Color mColor)
    {
        UILabel mLabel = trans.GetComponent<UILabel>();
        if (mLabel != null)
        {
            mLabel.color = Color.white;
        }

        UISprite mSprite = trans.GetComponent<UISprite>();
        if (mSprite != null)
        {
            mSprite.color = mColor;
        }

        for (int a = 0; a < trans.childCount; a++)
        {
            Transform child = trans.GetChild(a);
            ChangeBtnColor(child, mColor);
        }
    }


}
