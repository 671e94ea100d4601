/*
 * Holds one item row: identity and type names, grade, level and quest limits, several prices and
 * sale flags, prefab and asset bundle names, sizes, icons, sort order, description, collection
 * method and display marks. Price is an int, while the cash, extract and sale prices are long.
 */
using UnityEngine;

public class ItemCSV {
	public int ItemId;
	public string Name;
	public string EvolveName;
	public string ItemType;
	public string ItemTypeName;
	public int Grade;
	public string InGameItemType;
	public string InGameItemSubType;
	public int LevelLimit;
	public string QuestLimit;
	public string QuestLimitItemType;
	public int QuestLimitItemCount;
	public int AbsoluteQuestLimit;
	public int PriceItemId;
	public int Price;
	public long CashPrices;
	public long ExtractsPrices;
	public long SalePrices;
	public int Salable;
	public string PrefabName;
	public int ColliderSize;
	public int ScaleSize; 
	public string AssetBundleName;
	public string Icon;
	public string EvolveIcon;
	public int Sort;
	public string Description;
	public int CoinPrices_EventFactor;
	public float InGamePosY;
	public string CollectMethod;
	public int EventMark;
	public int NewMark;
	public string OriginalCharacterName;
}
