/*
 * GachaCSV is one raw sheet row of a gacha. GachaInfo copies that row, parsing the price type text
 * into an item type (None when the text is not a valid name), and starts an empty list for the
 * gacha's items. PriceApplyEventFactor gives the price after a sale factor given in percent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using ZenvoMex;
using static CustomNetwork;

/// <summary>
/// Gacha CSV 구조.
/// </summary>
public class GachaCSV
{
	public int						GachaId;
	public string					Name;
	public string					PriceType;
	public int						Price;
	public int						Prices_SaleFactor;
	public int						FreeCoolTime;
	public string					Icon;
	public string					Description;	
}

/// <summary>
/// Gacha Info 구조.
/// </summary>
public class GachaInfo
{
	public int						GachaId;
	public string					Name;
	public ItemTableMgr.ItemInfo_ItemType		PriceType;
	public int						Price;
	public int						Prices_SaleFactor;
	public int						FreeCoolTime;
	public string					Icon;
	public string					Description;

	public List<GachaItemInfo>		ListGachaItem;

	public GachaInfo(GachaCSV csvinfo)
	{
		GachaId = csvinfo.GachaId;
		Name = csvinfo.Name;
		Prices_SaleFactor = csvinfo.Prices_SaleFactor;

		if (Utils.IsEnumParseName(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.PriceType) == true)
			PriceType = (ItemTableMgr.ItemInfo_ItemType)Enum.Parse(typeof(ItemTableMgr.ItemInfo_ItemType), csvinfo.PriceType);
		else
			PriceType = ItemTableMgr.ItemInfo_ItemType.None;

		Price = csvinfo.Price;
		FreeCoolTime = csvinfo.FreeCoolTime;
		Icon = csvinfo.Icon;
		Description = csvinfo.Description;

		ListGachaItem = new List<GachaItemInfo>();
	}

	public int	PriceApplyEventFactor
	{
		get
		{
			// A factor of 0 means no sale; otherwise the price is taken as a percent with integer
			// division. For example, 300 at factor 80 gives 240, and 333 at 50 gives 166.
			if (Prices_SaleFactor == 0)
				return Price;
			else
				return (Price * Prices_SaleFactor) / 100;
		}
	}
}
