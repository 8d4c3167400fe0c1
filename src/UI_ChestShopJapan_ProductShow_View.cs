/*
 * Lays out a chest's rewards in three rows of slots: one S hero slot, two A hero slots and four
 * fixed slots. The last fixed slot is moved into the second row. SetBoxGoods first calls InitAward
 * so the rows and slot lists exist, then sorts the products by type. It fills each slot, falling
 * back to placeholders or empty slots. Fixed rewards come from the game setting table via
 * GetFixedAward, and every grid is then flagged to reposition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.UI;
using WelbeDex.Classes.Utils;

public class UI_ChestShopJapan_ProductShow_View : MonoBehaviour
{
    public UIGrid BoxAwardPanel;
    public UIGrid BoxAwardRow;
    public UI_ChestShopJapan_Award_View BoxAwardTemp;

    /// <summary>
    /// Slot lists, one per row. InitAward sizes them to 1, 2 and 4 entries, and they persist across
    /// calls.
    /// </summary>
    List<UI_ChestShopJapan_Award_View> mSRow = new List<UI_ChestShopJapan_Award_View>();
    List<UI_ChestShopJapan_Award_View> mARow = new List<UI_ChestShopJapan_Award_View>();
    List<UI_ChestShopJapan_Award_View> mFixedRow = new List<UI_ChestShopJapan_Award_View>();

    public void SetBoxGoods(List<Product> elementList)
    {
        InitAward();

        // Products whose type is not SHero, AHero or Fixed are ignored.
        List<Product> sList = new List<Product>();
        List<Product> aList = new List<Product>();
        List<Product> fixedList = new List<Product>();
        for (int i = 0; i < elementList.Count; i++)
        {
            switch (elementList[i].Type)
            {
                case Product.ProductType.SHero:
                    sList.Add(elementList[i]);
                    break;
                case Product.ProductType.AHero:
                    aList.Add(elementList[i]);
                    break;
                case Product.ProductType.Fixed:
                    fixedList.Add(elementList[i]);
                    break;
            }
        }

        UI_ChestShopJapan_Award_View awardView = null;
        for (int i = 0; i < mSRow.Count; i++)
        {
            awardView = mSRow[i];
            if (awardView != null)
            {
                // If any S product exists it fills the slot. Otherwise a random S placeholder with
                // count 1 is shown.
                if (sList.Count > 0)
                {
                    awardView.SetValue(sList[i]);
                }
                else
                {
                    awardView.SetRandomHero(Product.ProductType.SHero, 1);
                }
            }
        }

        for (int i = 0; i < mARow.Count; i++)
        {
            awardView = mARow[i];
            if (awardView != null)
            {
                // A slots beyond the supplied A products show a random A placeholder. For example,
                // with one A product, slot 0 shows it and slot 1 shows the placeholder.
                if (i < aList.Count)
                {
                    awardView.SetValue(aList[i]);
                }
                else
                {
                    awardView.SetRandomHero(Product.ProductType.AHero, 1);
                }
            }
        }

        List<Product> fixedAwards = GetFixedAward(fixedList);
        for (int i = 0; i < mFixedRow.Count; i++)
        {
            awardView = mFixedRow[i];
            if (awardView != null)
            {
                if (i < fixedAwards.Count)
                {
                    awardView.SetValue(fixedAwards[i]);
                }
                else
                {
                    // Fixed slots past the end of the list are cleared to the empty look.
                    awardView.SetValue(null);
                }

                // The fourth fixed view is moved under the second row (child 1). That row ends up
                // with two A slots plus one fixed slot, and the third row keeps three.
                if (i == mFixedRow.Count - 1 && BoxAwardPanel.transform.childCount > 1)
                {
                    awardView.transform.parent = BoxAwardPanel.transform.GetChild(1);
                }
            }
        }

        for (int i = 0; i < BoxAwardPanel.transform.childCount; i++)
        {
            UIGrid rowGrid = BoxAwardPanel.transform.GetChild(i).GetComponent<UIGrid>();
            if (rowGrid != null)
            {
                // repositionNow makes NGUI lay each grid out again, which is needed after slots
                // were filled and reparented.
                rowGrid.repositionNow = true;
            }
        }
        BoxAwardPanel.repositionNow = true;
    }

    /// <summary>
    /// Each BoxCardDropGoods row holds a product index and a count. Every configured product that
    /// is found gets that count. Then any supplied fixed product with a matching GoodsIdx replaces
    /// the configured one in place, keeping the table order.
    /// </summary>
    List<Product> GetFixedAward(List<Product> haveFixedList)
    {
        int[,] dropGoods = GameSetting.Instance.BoxCardDropGoods;
        Product product = null;
        List<Product> fixedAwards = new List<Product>();
        for (int i = 0; i < dropGoods.GetLength(0); i++)
        {
            product = Product.ProductFetcher.GetProductByIdx(dropGoods[i, 0]);
            if (product != null)
            {
                product.Count = dropGoods[i, 1];
                fixedAwards.Add(product);
            }
        }

        for (int i = 0; i < haveFixedList.Count; i++)
        {
            for (int j = 0; j < fixedAwards.Count; j++)
            {
                if (haveFixedList[i].GoodsIdx == fixedAwards[j].GoodsIdx)
                {
                    fixedAwards[j] = haveFixedList[i];
                }
            }
        }

        // If more fixed products were supplied than configured, the supplied list is returned
        // instead. For example, 3 configured and 5 supplied returns the 5 supplied, and only the
        // first 4 fit the slots.
        return fixedAwards.Count < haveFixedList.Count ? haveFixedList : fixedAwards;
    }

    /// <summary>
    /// Ensures BoxAwardPanel has three rows named Row_0 to Row_2. It reuses children that carry a
    /// UIGrid and instantiates BoxAwardRow where one is missing.
    /// </summary>
    void InitAward()
    {
        UIGrid row = null;
        for (int i = 0; i < 3; i++)
        {
            if (i < BoxAwardPanel.transform.childCount)
            {
                row = BoxAwardPanel.transform.GetChild(i).GetComponent<UIGrid>();
                if (row == null)
                {
                    row = Instantiate<UIGrid>(BoxAwardRow);
                }
            }
            else
            {
                row = Instantiate<UIGrid>(BoxAwardRow);
            }

            if (row != null)
            {
                row.transform.parent = BoxAwardPanel.transform;
                row.transform.localScale = Vector3.one;
                row.transform.localPosition = Vector3.zero;
                row.name = "Row_" + i;
            }
        }

        // Slot counts per row. A list is rebuilt only when its size differs, so after the first
        // call the same views are reused and only their content changes.
        int[] rowCounts = new int[] { 1, 2, 4 };
        if (mSRow.Count != rowCounts[0])
        {
            mSRow.Clear();
            mSRow = CreatGoodsObj(BoxAwardPanel.transform.GetChild(0), rowCounts[0]);
        }
        if (mARow.Count != rowCounts[1])
        {
            mARow.Clear();
            mARow = CreatGoodsObj(BoxAwardPanel.transform.GetChild(1), rowCounts[1]);
        }
        if (mFixedRow.Count != rowCounts[2])
        {
            mFixedRow.Clear();
            mFixedRow = CreatGoodsObj(BoxAwardPanel.transform.GetChild(2), rowCounts[2]);
        }
    }

    /// <summary>
    /// Instantiates num copies of BoxAwardTemp under parent, each reset to unit scale and zero
    /// position and made active. Without a template it returns an empty list, so InitAward tries
    /// again on the next call.
    /// </summary>
    List<UI_ChestShopJapan_Award_View> CreatGoodsObj(Transform parent, int num)
    {
        UI_ChestShopJapan_Award_View awardView = null;
        List<UI_ChestShopJapan_Award_View> awardViews = new List<UI_ChestShopJapan_Award_View>();
        if (BoxAwardTemp != null)
        {
            for (int i = 0; i < num; i++)
            {
                awardView = Instantiate<UI_ChestShopJapan_Award_View>(BoxAwardTemp);
                awardView.transform.parent = parent;
                awardView.transform.localScale = Vector3.one;
                awardView.transform.localPosition = Vector3.zero;
                awardView.gameObject.SetActive(true);
                awardViews.Add(awardView);
            }
        }
        return awardViews;
    }
}
