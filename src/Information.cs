/// <summary>
/// Holds item-ability definitions and works out the values for an ability at a given enhance level.
/// AbilityInfo turns a CSV row into typed fields, and any enum name that fails to parse becomes
/// None. InGameAbilityValueInfo pairs an ItemAbilityInfo with an enhance level and finds the
/// matching value row. If that level has no row, it tries level 0 and then level 1, and its getters
/// return zero when nothing matches. StatInfo (a dictionary keyed by stat type) and SkillInfo (a
/// list sorted by OpenLevel) build many of these from ability lists, using the player's owned skill
/// levels where they exist. The last three classes only hold fields.
/// </summary>
public class AbilityInfo
{
	public int AbilityId ;
	public string Name ;
	public ItemTableMgr.Ability_TriggerType TriggerType ;
	public ItemTableMgr.Ability_Effect Effect ;
	public ItemTableMgr.Ability_TriggerCondition TriggerCondition ;
	public ItemTableMgr.Ability_Target Target ;
	public int SpecialTarget_ItemId ;
	public int Grade ;
	public string Icon ;

	public System.Collections.Generic.List<WhatNeedToEnhanceInfo> ListWhatNeedToEnhance;					// 어빌리티 강화 재료 목록.
	public System.Collections.Generic.List<ChanceOfGreatSuccessInfo> ListChanceOfGreatSuccess;				// 강화 성공 확률 테이블.

	/// <summary>
	/// Enum.Parse runs only after IsEnumParseName accepts the string, so a blank or unknown name in
	/// the CSV gives None instead of an exception. Both lists start empty.
	/// </summary>
	public AbilityInfo( AbilityCSV csvinfo )
	{
		AbilityId				= csvinfo.AbilityId;
		Name					= csvinfo.Name;
		if( ZenvoMex.Utils.IsEnumParseName( typeof( ItemTableMgr.Ability_TriggerType ) , csvinfo.TriggerType ) )
		{
			TriggerType			= (ItemTableMgr.Ability_TriggerType)System.Enum.Parse( typeof( ItemTableMgr.Ability_TriggerType ) , csvinfo.TriggerType );
		}
		else
		{
			TriggerType			= ( ItemTableMgr.Ability_TriggerType.None );
		}
		
		if( ZenvoMex.Utils.IsEnumParseName( typeof( ItemTableMgr.Ability_TriggerCondition ) , csvinfo.TriggerCondition ) )
		{
			TriggerCondition	= (ItemTableMgr.Ability_TriggerCondition)System.Enum.Parse( typeof( ItemTableMgr.Ability_TriggerCondition ) , csvinfo.TriggerCondition );
		}
		else
		{
			TriggerCondition	= ( ItemTableMgr.Ability_TriggerCondition.None );
		}
		
		if( ZenvoMex.Utils.IsEnumParseName( typeof( ItemTableMgr.Ability_Effect ) , csvinfo.Effect ) )
		{
			Effect				= (ItemTableMgr.Ability_Effect)System.Enum.Parse( typeof( ItemTableMgr.Ability_Effect ) , csvinfo.Effect );
		}
		else
		{
			Effect				= ( ItemTableMgr.Ability_Effect.None );
		}
		
		SpecialTarget_ItemId	= csvinfo.SpecialTarget_ItemId;
		Grade					= csvinfo.Grade;
		Icon					= csvinfo.Icon;

		ListWhatNeedToEnhance = new System.Collections.Generic.List<WhatNeedToEnhanceInfo>( );
		ListChanceOfGreatSuccess = new System.Collections.Generic.List<ChanceOfGreatSuccessInfo>( );
	}
}

public class InGameAbilityValueInfo
{
	public int ItemId;
	public int EnhanceLevel;
	public ItemTableMgr.StatType AbilityType;
	public ItemAbilityInfo ItemAbilityData;

	/// <summary>
	/// baseLevel stays 0 and is the first fallback level that GetAibilityValueInfo() tries.
	/// </summary>
	int baseLevel = 0;
	public InGameAbilityValueInfo(int itemid , int enhanceLevel, ItemAbilityInfo info)
	{
		ItemId = itemid;
		EnhanceLevel = enhanceLevel;
		ItemAbilityData = new ItemAbilityInfo(info);

		// For EnemyLevel abilities, a request above the last row's level is lowered to that level.
		// For example, if the rows end at 5, a request of 8 stores 5. This assumes the last row
		// holds the highest level. An empty table, or any other enhance type, keeps the level as
		// passed in.
		if( ItemAbilityData.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.EnemyLevel )
		{
			if( ItemAbilityData.ListItemAbilityEnhanceValue.Count == 0 )
			{
				return;
			}

			if( ItemAbilityData.ListItemAbilityEnhanceValue[ItemAbilityData.ListItemAbilityEnhanceValue.Count - 1].EnhanceLevel < EnhanceLevel )
			{
				EnhanceLevel = ItemAbilityData.ListItemAbilityEnhanceValue[ItemAbilityData.ListItemAbilityEnhanceValue.Count - 1].EnhanceLevel;
			}
		}
	}

	public ItemAbilityValueInfo GetAibilityValueInfo(int enhanceLevel)
	{
		// Find returns the first row whose EnhanceLevel matches exactly. The caller gets a new
		// ItemAbilityValueInfo built from that row, or null if there is no such row.
		ItemAbilityValueInfo info = ItemAbilityData.ListItemAbilityEnhanceValue.Find(item => item.EnhanceLevel == enhanceLevel);

		if (info == null)
			return null;

		return new ItemAbilityValueInfo(info);
	}

	/// <summary>
	/// Tries the stored level, then 0, then 1. For example, level 3 with rows only at 1 and 2
	/// resolves to the level-1 row. The result is null only when none of the three levels has a
	/// row.
	/// </summary>
	public ItemAbilityValueInfo GetAibilityValueInfo()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo(EnhanceLevel);
		if(data == null)
		{
			data =GetAibilityValueInfo(baseLevel);
			if(data == null)
			{
				data =GetAibilityValueInfo(baseLevel+1);
			}
		}

		return data;
	}

	/// <summary>
	/// Returns 0 when no row resolves, which looks the same as a row whose Value2 is 0.
	/// </summary>
	public int GetAbilityValue()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo();

		if (data == null)
			return 0;
			
		return data.Value2;
	}

	/// <summary>
	/// This getter and the three below it use the same fallback lookup and return 0 when no row
	/// resolves.
	/// </summary>
	public float	GetAbilityMinCoolTime()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo();

		if (data == null)
			return 0.0f;

		return data.MinCoolTime;
	}
	
	public float	GetAbilityMaxCoolTime()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo();

		if (data == null)
			return 0.0f;

		return data.MaxCoolTime;
	}
	
	public float	GetAbilityEffectTime()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo();

		if (data == null)
			return 0.0f;

		return data.EffectiveTime;
	}

	public float	GetExecuteChange()
	{
		ItemAbilityValueInfo data = GetAibilityValueInfo();

		if (data == null)
			return 0.0f;
			
		return data.ExecuteChance;
	}
}

/// <summary>
/// Because this is a struct with a dictionary field, copies of a StatInfo share one dictionary, so
/// adding to one copy shows in every copy.
/// </summary>
public struct StatInfo
{
	public int ItemId;
	public int EnhanceLevel;
	
	public System.Collections.Generic.Dictionary<ItemTableMgr.StatType, InGameAbilityValueInfo> itemabilityInfo;
	
	public StatInfo( int itemid , int enhanceLevel , System.Collections.Generic.List<ItemAbilityInfo> infos,
					ItemTableMgr.ItemAbility_EnhanceType enhanceType = ItemTableMgr.ItemAbility_EnhanceType.CharacterLevel)
	{
		ItemId = itemid;
		EnhanceLevel = enhanceLevel;
		
		itemabilityInfo = new System.Collections.Generic.Dictionary<ItemTableMgr.StatType, InGameAbilityValueInfo>();
		
		// If the player has no entry for this character, info is null and every row uses
		// enhanceLevel.
		PlayerData.UserCharacterItem info = PlayerData.instance.GetUserCharacterInfo(itemid);
		
		foreach (var item in infos)
		{
			// Only nonzero ids up to 10 are cast to StatType. If two rows have the same id, the
			// later row overwrites the earlier one in the dictionary.
			if (item.AbilityId != 0 && item.AbilityId <= 10)
			{
				
				int statLevel = enhanceLevel;
				if (info != null)
				{
					var data = info.CharacterSkillList.Find(item1 => item1.ItemAbilityId == item.ItemAbilityId);
					// Each row starts from the level passed in, so rows that have no owned skill
					// entry keep that level.
					statLevel = data == null ? enhanceLevel : data.EnhanceLevel;
				}
				
				itemabilityInfo[((ItemTableMgr.StatType)item.AbilityId)] = new InGameAbilityValueInfo(itemid, statLevel, item);
			}
		}
	}
	
	/// <summary>
	/// Returns null for a stat type that was never added, so the callers below can return 0.
	/// </summary>
	public InGameAbilityValueInfo GetStatInfo(ItemTableMgr.StatType type)
	{
		if (itemabilityInfo.ContainsKey(type) == false)
			return null;
		
		return itemabilityInfo[type];
	}
	
	
	public ItemAbilityInfo GetStatAbilityInfo(ItemTableMgr.StatType type)
	{
		if (GetStatInfo(type) == null)
			return null;
		
		return GetStatInfo(type).ItemAbilityData;
	}
	
	/// <summary>
	/// Returns 0 both when the stat is missing and when it has no value row for its level.
	/// </summary>
	public int	GetStatAbilityValue(ItemTableMgr.StatType type)
	{
		InGameAbilityValueInfo data = GetStatInfo(type);
		if (data == null)
			return 0;
		
		return data.GetAbilityValue();
	}
	
	
	public float	GetAbilityMinCoolTime(ItemTableMgr.StatType type)
	{
		InGameAbilityValueInfo data = GetStatInfo(type);
		if (data == null)
			return 0;
		
		return data.GetAbilityMinCoolTime();
	}
	
	public float	GetAbilityMaxCoolTime(ItemTableMgr.StatType type)
	{
		InGameAbilityValueInfo data = GetStatInfo(type);
		if (data == null)
			return 0;
		
		return data.GetAbilityMaxCoolTime();
	}
	
	public float	GetAbilityEffectiveTime(ItemTableMgr.StatType type)
	{
		InGameAbilityValueInfo data = GetStatInfo(type);
		if (data == null)
			return 0;
		
		return data.GetAbilityEffectTime();
	}
	
	public float	GetExecuteChange(ItemTableMgr.StatType type)
	{
		InGameAbilityValueInfo data = GetStatInfo(type);
		if (data == null)
			return 0;
		
		return data.GetExecuteChange();
	}
}

public struct SkillInfo
{
	public System.Collections.Generic.List<InGameAbilityValueInfo> SkillList;

	/// <summary>
	/// Keeps only SkillLevel abilities with a nonzero id. Owned skills use the player's level.
	/// Unowned skills are added at level 0, or left out when checkOpenLevel is true.
	/// </summary>
	public SkillInfo( PlayerData.UserCharacterItem character,  bool checkOpenLevel = false)
	{
		SkillList = new System.Collections.Generic.List<InGameAbilityValueInfo>();

		var itemabilitys = ItemTableMgr.instance.GetItemAbilityData(character.ItemId);
		
		itemabilitys = itemabilitys.FindAll(item => item.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel && item.AbilityId != 0);
		
		for (int i = 0; i < itemabilitys.Count; ++i)
		{
			ItemAbilityInfo skill = itemabilitys[i];

			var userSkill = PlayerData.instance.GetUserCharacterSkill(character.ItemId, skill.ItemAbilityId);
			
			if (userSkill != null)
			{		
				SkillList.Add(new InGameAbilityValueInfo(character.ItemId, userSkill.EnhanceLevel, skill));
			}
			else if (checkOpenLevel == false)
			{
				SkillList.Add(new InGameAbilityValueInfo(character.ItemId, 0, skill));
			}
			
		}

		// Sorts by OpenLevel from low to high. List.Sort is unstable, so skills with equal
		// OpenLevel can come out in any order.
		SkillList.Sort((x, y) => x.ItemAbilityData.OpenLevel.CompareTo(y.ItemAbilityData.OpenLevel));
	}

	/// <summary>
	/// Every ability of the given enhance type uses the same enhanceLevel. No per-player lookup is
	/// done, unlike the constructor above.
	/// </summary>
	public SkillInfo(int itemid, int enhanceLevel, System.Collections.Generic.List<ItemAbilityInfo> infos , ItemTableMgr.ItemAbility_EnhanceType enhancetype)
	{
		
		SkillList = new System.Collections.Generic.List<InGameAbilityValueInfo>();
		
		infos = infos.FindAll(item => item.EnhanceType == enhancetype && item.AbilityId != 0);
		for (int i = 0; i < infos.Count; ++i)
		{
			ItemAbilityInfo skill = infos[i];

			SkillList.Add(new InGameAbilityValueInfo(itemid, enhanceLevel, skill));
		}

		SkillList.Sort((x, y) => x.ItemAbilityData.OpenLevel.CompareTo(y.ItemAbilityData.OpenLevel));
	}

	private int Compare(InGameAbilityValueInfo v1, InGameAbilityValueInfo v2)
	{
		if (v1.ItemAbilityData.OpenLevel <= v2.ItemAbilityData.OpenLevel)
			return -1;

		return 1;
	}

	/// <summary>
	/// Both the entry's stored level and its effect must match. This compares against the level
	/// after any EnemyLevel lowering. The row returned is the one held in the table itself, not a
	/// new object, and null comes back if either lookup fails.
	/// </summary>
	public ItemAbilityValueInfo GetSkillAbilityValueInfo(ItemTableMgr.Ability_Effect effect, int level)
	{
		var ability = SkillList.Find(item => item.EnhanceLevel == level && item.ItemAbilityData.Ability.Effect == effect);
		
		if (ability == null)
			return null;
		
		return ability.ItemAbilityData.ListItemAbilityEnhanceValue.Find(item => item.EnhanceLevel == level);
	}
}

/// <summary>
/// Plain field holders with no behaviour. This one and the two classes below it are filled in field
/// by field.
/// </summary>
public class WhatNeedToEvolveInfo
{
	public int ItemId;
	public int SubType;
	public int SourceItemId;
	public int ItemValue;
	public int Chance;
}

public class WhatNeedToBreakLimitInfo
{
	public int ItemId;
	public int Step;
	public int SourceItemId;
	public int ItemValue;
}

public class TreasureEvolveSupporterInfo
{
	public int Grade;
	public int SourceItemId;
	public int BonusChance;
}
