using System;
using System.Collections.Generic;

/// <summary>
/// A diamond pack of the recharge shop, read from Data/Config/Recharge.json. StoreIdx is the
/// product id of the store; Time is the end of a time-limited pack (0 for a pack always on sale).
/// </summary>
public class Recharge
{
    /// <summary>Reads the Recharge table.</summary>
    public static class RechargeFether
    {
        /// <summary>Copies of every pack, in table order.</summary>
        public static List<Recharge> GetAllRecharges()
        {
            List<Recharge> list = new List<Recharge>();
            foreach (Recharge row in ConfigDatabase.Instance.GetList<Recharge>())
            {
                list.Add((Recharge)row.MemberwiseClone());
            }
            return list;
        }

        /// <summary>A copy of the pack idx (the order idx of the server), or null.</summary>
        public static Recharge GetRechargeCopy(int idx)
        {
            Recharge row = ConfigDatabase.Instance.Get<Recharge>(idx);
            return row == null ? null : (Recharge)row.MemberwiseClone();
        }
    }

    public int Idx;
    /// <summary>Product id of the store for this pack.</summary>
    public string StoreIdx;
    /// <summary>Diamonds bought.</summary>
    public int Diamond;
    /// <summary>Diamonds given on top on the first purchase (0 for none).</summary>
    public int BonusDiamond;
    /// <summary>Price in the shop's currency.</summary>
    public double Price;
    /// <summary>End time of a time-limited pack (ms); 0 for a pack of the shop.</summary>
    public long Time;
}
