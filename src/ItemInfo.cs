/*
 * Turns raw sheet rows into typed records. Each constructor copies a CSV row and parses its text
 * columns into enums, falling back to None or another default when a name does not parse. ItemInfo
 * also splits the list columns, derives the character type, gender and collider radius, and starts
 * empty lists that the item table later fills with ability, evolve, enhance and break-limit rows.
 * ItemAbilityInfo finds its value row by enhance level. Its copy constructor, and that of
 * ItemAbilityValueInfo, let callers change values without touching the table's rows.
 */
using System.Collections.Generic;
using ZenvoMex;

public class ItemInfo
{
	public int ItemId;
	public string Name;
	public string EvolveName;
	public ItemTableMgr.ItemInfo_ItemType ItemType;
	public string ItemTypeName;
	public int Grade;
	public TomInGameObject.TYPE InGameItemType;
	public TomInGameObject.ItemSubType InGameItemSubType;
	public int LevelLimit;
	public int[] QuestLimit;
	public ItemTableMgr.ItemInfo_ItemType QuestLimitItemType;
	public int QuestLimitItemCount;
	public int PriceItemId;
	public int Price;
	public long CashPrices;
	public long ExtractsPrices;
	public long SalePrices;
	public string PrefabName;
	public int ColliderSize;
	public int ScaleSize;
	public string Icon;
	public string EvloveIcon;
	public int Sort;
	public string Description;
	public int CoinPrices_EventFactor;
	public float InGamePosY;
	public List<string> CollectMethod;
	public int EventMark;
	public int NewMark;
	public ItemTableMgr.OriginalCharacter OriginalCharacterName;
	public ItemTableMgr.CharacterType characterType;
	public bool isFemale;
	public float Radius;

	/// <summary>
	/// These lists start empty so an item that was never linked still has no null lists.
	/// </summary>
	public List<ItemAbilityInfo> ListItemAbility = new List<ItemAbilityInfo>();
	public List<TreasureEvolveResultInfo> ListTreasureEvolveResult = new List<TreasureEvolveResultInfo>();
	public List<WhatNeedToEnhanceInfo> ListWhatNeedToEnhance = new List<WhatNeedToEnhanceInfo>();
	public List<WhatNeedToBreakLimitInfo> ListWhatNeedToBreakLimit = new List<WhatNeedToBreakLimitInfo>();
	public List<WhatNeedToEvolveInfo> ListWhatNeedToEvolve_Coin = new List<WhatNeedToEvolveInfo>();
	public List<WhatNeedToEvolveInfo> ListWhatNeedToEvolve_Cash = new List<WhatNeedToEvolveInfo>();

	public ItemInfo(ItemCSV csv)
	{
		ItemId = csv.ItemId;
		Name = csv.Name;
		EvolveName = csv.EvolveName;
		ItemType = ItemTableMgr.ParseEnum(csv.ItemType, ItemTableMgr.ItemInfo_ItemType.None);
		ItemTypeName = csv.ItemTypeName;
		Grade = csv.Grade;
		InGameItemType = ItemTableMgr.ParseEnum(csv.InGameItemType, TomInGameObject.TYPE.None);
		// default gives the enum's 0 value, used when the sub type name does not parse.
		InGameItemSubType = ItemTableMgr.ParseEnum(csv.InGameItemSubType, default(TomInGameObject.ItemSubType));
		LevelLimit = csv.LevelLimit;
		QuestLimit = Utils.ConvertToIntList(csv.QuestLimit);
		QuestLimitItemType = ItemTableMgr.ParseEnum(csv.QuestLimitItemType, ItemTableMgr.ItemInfo_ItemType.None);
		QuestLimitItemCount = csv.QuestLimitItemCount;
		PriceItemId = csv.PriceItemId;
		Price = csv.Price;
		CashPrices = csv.CashPrices;
		ExtractsPrices = csv.ExtractsPrices;
		SalePrices = csv.SalePrices;
		PrefabName = csv.PrefabName;
		ColliderSize = csv.ColliderSize;
		ScaleSize = csv.ScaleSize;
		Icon = csv.Icon;
		EvloveIcon = csv.EvolveIcon;
		Sort = csv.Sort;
		Description = csv.Description;
		CoinPrices_EventFactor = csv.CoinPrices_EventFactor;
		InGamePosY = csv.InGamePosY;
		// An empty column gives an empty list without calling the splitter.
		CollectMethod = string.IsNullOrEmpty(csv.CollectMethod) ? new List<string>() : new List<string>(Utils.ConvertToStrList(csv.CollectMethod));
		EventMark = csv.EventMark;
		NewMark = csv.NewMark;
		OriginalCharacterName = ItemTableMgr.ParseEnum(csv.OriginalCharacterName, ItemTableMgr.OriginalCharacter.None);
		// OriginalCharacter and CharacterType list the same characters in the same order.
		characterType = (ItemTableMgr.CharacterType)((int)OriginalCharacterName + (int)ItemTableMgr.CharacterType.Finn);
		// For example, burble (2) gives 2 + 101 = 103, Bublegum, which counts as female. None (7)
		// gives 108, past Fionna (107), and matches no character.
		isFemale = characterType == ItemTableMgr.CharacterType.Bublegum || characterType == ItemTableMgr.CharacterType.Marceline
			|| characterType == ItemTableMgr.CharacterType.Flame || characterType == ItemTableMgr.CharacterType.Fionna;
		// ColliderSize is in hundredths: 50 gives a radius of 0.5.
		Radius = ColliderSize * 0.01f;
	}

	public int CoinPricesApplyEventFactor
	{
		// Factor 0 keeps Price; otherwise it is an integer percent, so 1000 at factor 70 gives 700
		// and 999 at 50 gives 499.
		get { return CoinPrices_EventFactor == 0 ? Price : Price * CoinPrices_EventFactor / 100; }
	}
}

public class ItemAbilityInfo
{
	public int ItemAbilityId;
	public int ItemId;
	public int AbilityId;
	public ItemTableMgr.ItemAbility_EnhanceType EnhanceType;
	public int OpenLevel;
	public int OpenIfEvolved;
	public string AbilitySkillDescription;
	public string AbilitySkillCaptionDescription;
	public int DefaultLevel;
	public int MaxLevel;

	public AbilityInfo Ability;
	public List<ItemAbilityValueInfo> ListItemAbilityEnhanceValue = new List<ItemAbilityValueInfo>();

	public ItemAbilityInfo(ItemAbilityCSV csv)
	{
		ItemAbilityId = csv.ItemAbilityId;
		ItemId = csv.ItemId;
		AbilityId = csv.AbilityId;
		// An unknown type name falls back to CharacterLevel, so such an ability follows the owning
		// character's level.
		EnhanceType = ItemTableMgr.ParseEnum(csv.EnhanceType, ItemTableMgr.ItemAbility_EnhanceType.CharacterLevel);
		OpenLevel = csv.OpenLevel;
		OpenIfEvolved = csv.OpenIfEvolved;
		AbilitySkillDescription = csv.AbilitySkillDescription;
		AbilitySkillCaptionDescription = csv.AbilitySkillCaptionDescription;
		DefaultLevel = csv.DefaultLevel;
		MaxLevel = csv.MaxLevel;
	}

	public ItemAbilityInfo(ItemAbilityInfo other)
	{
		ItemAbilityId = other.ItemAbilityId;
		ItemId = other.ItemId;
		AbilityId = other.AbilityId;
		EnhanceType = other.EnhanceType;
		OpenLevel = other.OpenLevel;
		OpenIfEvolved = other.OpenIfEvolved;
		AbilitySkillDescription = other.AbilitySkillDescription;
		AbilitySkillCaptionDescription = other.AbilitySkillCaptionDescription;
		DefaultLevel = other.DefaultLevel;
		MaxLevel = other.MaxLevel;
		Ability = other.Ability;
		// Each value row is copied as well, so the copy's values can change while the original's
		// stay as they were.
		ListItemAbilityEnhanceValue = other.ListItemAbilityEnhanceValue.ConvertAll(value => new ItemAbilityValueInfo(value));
	}

	public ItemAbilityValueInfo GetAbilityValueInfo(int enhanceLevel)
	{
		// Returns null when no row has that level.
		return ListItemAbilityEnhanceValue.Find(value => value.EnhanceLevel == enhanceLevel);
	}

	public ItemAbilityValueInfo GetAbilityValueInfo()
	{
		// Falls back to the first row, which is the lowest level because the table sorts each list
		// by level; returns null when there are no rows.
		return GetAbilityValueInfo(DefaultLevel) ?? (ListItemAbilityEnhanceValue.Count > 0 ? ListItemAbilityEnhanceValue[0] : null);
	}

	public int GetAbilityValue()
	{
		ItemAbilityValueInfo value = GetAbilityValueInfo();
		// Returns Value2 of that row, or 0 when the ability has no value rows.
		return value == null ? 0 : value.Value2;
	}
}

// A sheet row of ItemAbilityValue, with the item it belongs to and, for an owned treasure, its UID.
public class ItemAbilityValueInfo : ItemAbilityValueCSV
{
	public int itemid;
	public long UID;

	public ItemAbilityValueInfo(ItemAbilityValueCSV csv)
	{
		ItemAbilityId = csv.ItemAbilityId;
		EnhanceLevel = csv.EnhanceLevel;
		TriggerConditionValue1 = csv.TriggerConditionValue1;
		TriggerConditionValue2 = csv.TriggerConditionValue2;
		Value1 = csv.Value1;
		Value2 = csv.Value2;
		UseAblePercent = csv.UseAblePercent;
		AvailableNumber = csv.AvailableNumber;
		ExecuteChance = csv.ExecuteChance;
		MinCoolTime = csv.MinCoolTime;
		MaxCoolTime = csv.MaxCoolTime;
		EffectiveTime = csv.EffectiveTime;
		AbilityMaxTime = csv.AbilityMaxTime;
	}

	/// <summary>
	/// Copies the sheet columns through the CSV constructor, then copies the owning item id and the
	/// UID.
	/// </summary>
	public ItemAbilityValueInfo(ItemAbilityValueInfo other) : this((ItemAbilityValueCSV)other)
	{
		itemid = other.itemid;
		UID = other.UID;
	}
}

public class TreasureEvolveResultInfo
{
	public int ItemAbilityId;
	public ItemTableMgr.TreasureEvolveResult_ValueType ValueType;
	public int Value;

	public TreasureEvolveResultInfo(TreasureEvolveResultCSV csv)
	{
		ItemAbilityId = csv.ItemAbilityId;
		// An unknown name counts as Value.
		ValueType = ItemTableMgr.ParseEnum(csv.ValueType, ItemTableMgr.TreasureEvolveResult_ValueType.Value);
		Value = csv.Value;
	}
}

public class WhatNeedToEnhanceInfo
{
	public ItemTableMgr.ItemInfo_ItemType ItemType;
	public int Grade;
	public int EnhanceLevel;
	public int CoinPrices;
	public int CashPrices;

	public WhatNeedToEnhanceInfo(WhatNeedToEnhanceCSV csv)
	{
		// Type and grade together make the key the item table files this row under, shared by
		// every item of that type and grade.
		ItemType = ItemTableMgr.ParseEnum(csv.ItemType, ItemTableMgr.ItemInfo_ItemType.None);
		Grade = csv.Grade;
		EnhanceLevel = csv.EnhanceLevel;
		CoinPrices = csv.CoinPrices;
		CashPrices = csv.CashPrices;
	}
}

public class ChanceOfGreatSuccessInfo
{
	public ItemTableMgr.ItemInfo_ItemType ItemType;
	public int Grade;

	public ChanceOfGreatSuccessInfo(ChanceOfGreatSuccessCSV csv)
	{
		// Only type and grade are kept; they form the table key, as for the enhance rows.
		ItemType = ItemTableMgr.ParseEnum(csv.ItemType, ItemTableMgr.ItemInfo_ItemType.None);
		Grade = csv.Grade;
	}
}
