using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;

/// <summary>
/// One bag of the player (heroes, items, heirlooms, figures, ore chests, equipment): a row of
/// positions, each holding one object or nothing. AddGoods keeps one entry per idx; AddGoodsOnPos
/// places an object at a given position, as the server's position-based snapshots do.
/// </summary>
public class InventoryList
{
    public enum InventoryType
    {
        Sprite,
        Goods,
        Heirloom,
        Figure,
        EquipmentChest,
        Equipment
    }

    private List<DescObject> mGoods = new List<DescObject>();

    /// <summary>
    /// A bag of the given kind; every kind keeps its objects alike, so the kind only names it.
    /// </summary>
    public InventoryList(InventoryType type)
    {
    }

    /// <summary>
    /// Puts goods into the bag and returns its position: an entry with the same idx is replaced
    /// where it is, otherwise goods is appended.
    /// </summary>
    public int AddGoods(DescObject goods)
    {
        int pos = IndexOf(goods.Idx);
        if (pos >= 0)
        {
            mGoods[pos] = goods;
            return pos;
        }
        mGoods.Add(goods);
        return mGoods.Count - 1;
    }

    /// <summary>
    /// Puts goods at pos, replacing what was there; positions up to pos that were never used stay
    /// empty. Returns goods.
    /// </summary>
    public DescObject AddGoodsOnPos(DescObject goods, int pos)
    {
        while (mGoods.Count <= pos)
        {
            mGoods.Add(null);
        }
        mGoods[pos] = goods;
        return goods;
    }

    /// <summary>
    /// The object at pos, null for an empty or unused position.
    /// </summary>
    public DescObject GetGoodsByPos(int pos)
    {
        if (pos < 0 || pos >= mGoods.Count)
        {
            return null;
        }
        return mGoods[pos];
    }

    public DescObject GetGoodsById(int idx)
    {
        int pos = IndexOf(idx);
        return pos >= 0 ? mGoods[pos] : null;
    }

    /// <summary>
    /// The first object of the same group as idx: ids that differ only in their last digit (the
    /// quality step) belong to one group.
    /// </summary>
    public DescObject GetGoodsByGId(int idx)
    {
        for (int i = 0; i < mGoods.Count; i++)
        {
            if (mGoods[i] != null && mGoods[i].Idx / 10 == idx / 10)
            {
                return mGoods[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Position of the first object with this idx, -1 when there is none.
    /// </summary>
    public int IndexOf(int idx)
    {
        for (int i = 0; i < mGoods.Count; i++)
        {
            if (mGoods[i] != null && mGoods[i].Idx == idx)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Number of positions in use: one past the last position that holds an object.
    /// </summary>
    public int IsUsedLength()
    {
        return mGoods.Count;
    }

    /// <summary>
    /// Takes goods out of the bag; the objects behind it move up one position.
    /// </summary>
    public void RemoveGoods(DescObject goods)
    {
        mGoods.Remove(goods);
        TrimEnd();
    }

    /// <summary>
    /// Empties the position pos; the other objects keep their positions.
    /// </summary>
    public void removeGoodsByPos(int pos)
    {
        if (pos < 0 || pos >= mGoods.Count)
        {
            return;
        }
        mGoods[pos] = null;
        TrimEnd();
    }

    public void Clear()
    {
        mGoods.Clear();
    }

    private void TrimEnd()
    {
        while (mGoods.Count > 0 && mGoods[mGoods.Count - 1] == null)
        {
            mGoods.RemoveAt(mGoods.Count - 1);
        }
    }
}
