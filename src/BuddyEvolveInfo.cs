/*
 * Builds a buddy evolve record from a raw row. The step and price fields are copied, and the Items
 * and Chances JSON columns are expanded into ItemInfoList entries of BuddyItemInfo. Each item
 * entry either names a buddy and an item together, or names only an item, which takes its chance
 * from the Chances list at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuddyEvolveInfo
{
    public int BuddyEvolveStep;
    public int EvolvePriceItemId;
    public int EvolvePriceValue;
    public int EvolveTime;
    public int TimePrice;

    /// <summary>
    /// Starts empty and stays empty when the Items column is null or empty.
    /// </summary>
    public List<BuddyItemInfo> ItemInfoList = new List<BuddyItemInfo>();

    public BuddyEvolveInfo(BuddyEvolveCSV csvinfo)
    {
        BuddyEvolveStep = csvinfo.BuddyEvolveStep;
        SetBuddyItemInfo(csvinfo.GainAbilityItemId, csvinfo.Chance);
        EvolvePriceItemId = csvinfo.EvolvePriceItemId;
        EvolvePriceValue = csvinfo.EvolvePriceValue;
        EvolveTime = csvinfo.EvolveTime;
        TimePrice = csvinfo.TimePrice;
    }

    void SetBuddyItemInfo(string itemid, string chance)
    {
        if (!string.IsNullOrEmpty(itemid))
        {
            List<string[]> strings = ZenvoMex.Utils.ConvertJsonToStringList("Items", itemid);
            List<string[]> chances;
            if (!string.IsNullOrEmpty(chance))
            {
                chances = ZenvoMex.Utils.ConvertJsonToStringList("Chances", chance);
            }
            else
            {
                chances = new List<string[]>();
            }

            if (strings.Count > 0)
            {
                for (int i = 0; i < strings.Count; i++)
                {
                    if (strings[i] != null && strings[i].Length > 0)
                    {
                        // With two or more values, the first is the buddy id, the second is the
                        // item id, and the chance is 0. For example, ["12","345"] gives BuddyId 12
                        // and ItemId 345.
                        if (strings[i].Length > 1)
                            ItemInfoList.Add(new BuddyItemInfo(strings[i][1], "0", strings[i][0]));
                        else
                        {
                            // A single value pairs with chances[i][0], and the entry is dropped
                            // when that chance is missing. For example, ["345"] with chance ["30"]
                            // gives ItemId 345 and Chance 30.
                            if (!string.IsNullOrEmpty(chance))
                            {
                                if (chances.Count > i && chances[i] != null && chances[i].Length > 0)
                                {
                                    ItemInfoList.Add(new BuddyItemInfo(strings[i][0], chances[i][0]));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

public struct BuddyItemInfo
{
    public int ItemId;
    public int BuddyId;
    public int Chance;

    public BuddyItemInfo(string id, string chance, string buddyid = "0")
    {
        // TryParse leaves a field at 0 when its string does not parse.
        int.TryParse(buddyid, out BuddyId);
        int.TryParse(id, out ItemId);
        int.TryParse(chance, out Chance);
    }
}
