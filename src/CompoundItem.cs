/*
 * Describes one craftable item together with its material needs and a lock flag, all worked out
 * once in the constructor from player data. ItemMaterial reads up to three material slots from the
 * item, looks up how many of each the player owns, and packs the slots that resolve into parallel
 * arrays. CompareTo orders items by quality and then by Idx, which lets a list of them be sorted
 * directly.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class CompoundItem : IComparable
{
    public class ItemMaterial
    {
        /// <summary>
        /// Parallel arrays: index k in all three refers to the same material, and their length
        /// equals the number of slots whose goods id resolved.
        /// </summary>
        private Goods[] mMaterials;
        private int[] mBagCount;
        private int[] mNeedCount;

        /// <summary>
        /// 所需的材料
        /// </summary>
        public ItemMaterial(Item item)
        {
            int materialNum = 0;
            Goods materialGoods;
            Goods[] materialArr = new Goods[3];
            int[] bagArr = new int[3];
            int[] needArr = new int[3];
            // Element 0 of each CompoundMaterial pair is the goods id and element 1 the needed
            // count; a slot counts only when GetGoodsCopy returns non-null.
            materialArr[0] = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial1[0]);
            if (materialArr[0] != null)
            {
                materialNum++;
                materialGoods = null;

                needArr[0] = item.CompoundMaterial1[1];
                // The owned count comes from the player's goods and is 0 when they hold none of
                // that id.
                materialGoods = PlayerPrefsBridge.Instance.GetGoodsById(item.CompoundMaterial1[0]);
                if (materialGoods != null)
                {
                    bagArr[0] = materialGoods.Count;
                }
                else
                {
                    bagArr[0] = 0;
                }
            }
            materialArr[1] = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial2[0]);
            if (materialArr[1] != null)
            {
                materialNum++;
                materialGoods = null;

                needArr[1] = item.CompoundMaterial2[1];
                materialGoods = PlayerPrefsBridge.Instance.GetGoodsById(item.CompoundMaterial2[0]);
                if (materialGoods != null)
                {
                    bagArr[1] = materialGoods.Count;
                }
                else
                {
                    bagArr[1] = 0;
                }
            }
            materialArr[2] = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(item.CompoundMaterial3[0]);
            if (materialArr[2] != null)
            {
                materialNum++;
                materialGoods = null;

                needArr[2] = item.CompoundMaterial3[1];
                materialGoods = PlayerPrefsBridge.Instance.GetGoodsById(item.CompoundMaterial3[0]);
                if (materialGoods != null)
                {
                    bagArr[2] = materialGoods.Count;
                }
                else
                {
                    bagArr[2] = 0;
                }
            }

            // The arrays are sized to the number of materials found and filled from the present
            // slots in order, skipping any empty slot.
            mMaterials = new Goods[materialNum];
            mBagCount = new int[materialNum];
            mNeedCount = new int[materialNum];
            int n = 0;
            for (int i = 0; i < materialArr.Length; i++)
            {
                if (materialArr[i] == null)
                {
                    continue;
                }
                // Writes through the properties, which return the arrays just allocated above.
                Materials[n] = materialArr[i];
                BagCount[n] = bagArr[i];
                NeedCount[n] = needArr[i];
                n++;
            }
        }

        public Goods[] Materials
        {
            get { return mMaterials; }
        }

        public int[] BagCount
        {
            get { return mBagCount; }
        }

        public int[] NeedCount
        {
            get { return mNeedCount; }
        }
    }

    private Item mItem;
    private ItemMaterial mNeedMaterial;
    private bool mIsLocked;

    public CompoundItem(Item item)
    {
        mItem = item;

        mNeedMaterial = new ItemMaterial(item);

        // Equipment is locked while its CompoundCookLevel exceeds the level of the player's
        // COMPOUND building.
        if (item.IType == Item.Type.Equipment)
        {
            Building.Type alchemyBuildingType = Building.Type.COMPOUND;
            mIsLocked = (item.CompoundCookLevel > PlayerPrefsBridge.Instance.GetBuilding(alchemyBuildingType).Level);
        }

        // Runs only when the level check left the item unlocked; it then locks the item if the
        // player has no goods with id 11111111.
        if (!IsLocked)
        {
            int equipmentAddID = 11111111;
            mIsLocked = (PlayerPrefsBridge.Instance.GetGoodsById(equipmentAddID) == null);
        }
    }

    public Item Item
    {
        get { return mItem; }
    }

    public ItemMaterial NeedMaterial
    {
        get { return mNeedMaterial; }
    }

    public bool IsLocked
    {
        get { return mIsLocked; }
    }

    /// <summary>
    /// Casts without a check, so a non-CompoundItem argument throws InvalidCastException. Example:
    /// quality 2 against 3 gives -1; at equal quality, Idx 5 against 4 gives 1.
    /// </summary>
    public int CompareTo(object obj)
    {
        CompoundItem other = (CompoundItem)obj;
        if (Item.GoodsQuality < other.Item.GoodsQuality)
        {
            return -1;
        }
        else if (Item.GoodsQuality > other.Item.GoodsQuality)
        {
            return 1;
        }
        else if (Item.Idx < other.Item.Idx)
        {
            return -1;
        }
        else if (Item.Idx > other.Item.Idx)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

}
