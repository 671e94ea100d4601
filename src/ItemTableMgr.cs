/*
 * Loads the item sheets into lookup tables and answers item, ability and stat queries from them.
 * LoadData requests each sheet and rebuilds one table in each reply callback. BeforehandTranslate
 * swaps the texts for their translations. SetInCludeData then links abilities to their values and
 * items to their rows, so it has to run after every sheet has arrived. The ability queries gather
 * value rows at the levels the player's characters, skills and treasures have reached, copy them
 * so the tables stay unchanged, and sum them into bonuses, either flat or as a percent of a base
 * value.
 */
using System;
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;
using DataGID;

public class ItemTableMgr : MonoSingleton<ItemTableMgr>, ILoadData
{
	// Coin and Cash come first: the screens name a price's currency by the item id (int)type + 1 and send (int)type as
	// the price type, 0 for coins and 1 for cash.
	public enum ItemInfo_ItemType
	{
		Coin,
		Cash,
		Medal,
		Stamina,
		StaminaPoint,
		Character,
		Treasure,
		Buddy,
		Material,
		Resource,
		ConsumableItem,
		ExpPotion,
		Enemy,
		Object,
		InGame,
		InGameCoin,
		InGameScore,
		InGameRandomBox,
		OnlyGacha,
		TiketGacha,
		/// <summary>
		/// None is the fallback whenever a sheet's type text does not parse.
		/// </summary>
		None,
	}

	public enum ItemInfo_ItemID
	{
		Coin1 = 200001,
		Coin2 = 200002,
		Score = 200003,
		Spring5 = 200004,
		Signboard2 = 200101,
		BusStop_InGame = 200102,
		Feedback_Sign_InGame = 200103,
		Curtain = 200104,
		Tent = 200105,
		Bomb = 200106,
	}

	public enum Ability_TriggerType
	{
		None,
		EffectiveWhileHave,
	}

	public enum Ability_Target
	{
	}

	public enum Ability_Effect
	{
		None,
		AddArmor, AddAttackRange, AddCoinItemYieldDuringIngame, AddCoinYield, AddCoinYieldDuringIngame, AddCriticalChance,
		AddDamage, AddDropCoin, AddDuration, AddFoodHp, AddHp, AddHpShield, AddHpTagFriend, AddInvincible, AddItemTimeIncrease,
		AddMagnet, AddMagnetShield, AddMaxHp, AddPogoDistance, AddReduceCrushDamage, AddReduceHPSpeed, AddReducePoisonDamage,
		AddRush, AddRushFinn, AddScoreItemYieldDuringIngame, AddScoreYield, AddScoreYieldDuringIngame, AddSpeed,
		AddTagHPRecovery, AddTeamExp, AddTime, AddrandItemBooster, ArriveDelaytime, BuffCoolTime, ChangeAllBaddge,
		ChangeAllObject, ChangeHp, ChangeMoney, ChangeObject, ChangeScore, CreateObject1, CrushObj, DelayFinish, DoubleCoin,
		DoubleJump, DoubleScore, GainCoin, GainScore, GainScoreCrush, GetShieldPoint, Invincible, Magnet, Revival, Rush,
		RushMagnet, RushMagnetCharacter, ScoreMagnet, SpeedUp, TagBooster, TransferHpScore, TransferScoreHp,
		WheatherEffectDeffence,
	}

	public enum Ability_TriggerCondition
	{
		None,
		BehaviorCount_Jump, BehaviorCount_Roll, Behavior_BattleMode, Behavior_BattleMode_KillMonster, Behavior_BigScoreGet,
		Behavior_ChaseMode_Avoid, Behavior_Click, Behavior_CoolTime, Behavior_Crash, Behavior_Day, Behavior_DayCoolTime,
		Behavior_FoodGet, Behavior_GainItem, Behavior_Girl, Behavior_Jump, Behavior_JumpOver, Behavior_Jumping,
		Behavior_LowHp, Behavior_Night, Behavior_NightCoolTime, Behavior_Pogo, Behavior_Press, Behavior_Rolling,
		Behavior_RushMode, Behavior_SlideAvoid, Behavior_SpeedUp, Behavior_SpeedUpCrash, Behavior_Tag, Behavior_TagAction, Behavior_WaterMode,
		KillCount_Monsters,
		MAX,
	}

	public enum ItemAbility_EnhanceType
	{
		CharacterLevel,
		SkillLevel,
		EnemyLevel,
	}

	// Values are the AbilityIds of the stat abilities.
	public enum StatType
	{
		HP = 1,
		Speed,
		Damage,
		Armor,
		AttackRange,
		CriticalChance,
		ReduceHPSpeed,
		Score,
	}

	// Each character's item id (OngoingGameDataMgr compares them with owned items' ids).
	public enum CharacterType
	{
		Finn = 101,
		Jake,
		Bublegum,
		Marceline,
		Flame,
		LemonGrab,
		Fionna,
	}

	public enum OriginalCharacter
	{
		Finn,
		Jake,
		burble,
		Marceline,
		flameprincess,
		lemongrab,
		Fionna,
		None,
	}

	public enum TreasureEvolveResult_ValueType
	{
		Value,
		ExecuteChance,
	}

	/// <summary>
	/// Keyed by ItemId. Each table here is replaced as a whole when its sheet arrives, so
	/// references taken earlier keep the old data.
	/// </summary>
	Dictionary<int, ItemInfo> m_itemTable = new Dictionary<int, ItemInfo>();
	Dictionary<int, AbilityInfo> m_abilityTable = new Dictionary<int, AbilityInfo>();
	/// <summary>
	/// Keyed by ItemId and holding every ability row of that item.
	/// </summary>
	Dictionary<int, List<ItemAbilityInfo>> m_itemAbilityTable = new Dictionary<int, List<ItemAbilityInfo>>();
	/// <summary>
	/// Keyed by ItemAbilityId; each list is sorted by EnhanceLevel once loaded.
	/// </summary>
	Dictionary<int, List<ItemAbilityValueInfo>> m_itemAbilityValueTable = new Dictionary<int, List<ItemAbilityValueInfo>>();
	/// <summary>
	/// Keyed by item type name and grade, for example Treasure_3, as built by typeGradeKey.
	/// </summary>
	Dictionary<string, List<WhatNeedToEnhanceInfo>> m_whatNeedToEnhanceTable = new Dictionary<string, List<WhatNeedToEnhanceInfo>>();
	Dictionary<int, List<WhatNeedToEvolveInfo>> m_whatNeedToEvolveTable = new Dictionary<int, List<WhatNeedToEvolveInfo>>();
	Dictionary<int, List<WhatNeedToBreakLimitInfo>> m_whatNeedToBreakLimitTable = new Dictionary<int, List<WhatNeedToBreakLimitInfo>>();
	Dictionary<string, List<ChanceOfGreatSuccessInfo>> m_chanceOfGreatSuccessTable = new Dictionary<string, List<ChanceOfGreatSuccessInfo>>();
	List<TreasureEvolveSupporterInfo> m_treasureEvolveSupporterTable = new List<TreasureEvolveSupporterInfo>();
	Dictionary<int, List<TreasureEvolveResultInfo>> m_treasureEvolveResultTable = new Dictionary<int, List<TreasureEvolveResultInfo>>();

	internal static T ParseEnum<T>(string name, T fallback) where T : struct
	{
		// A name that IsEnumParseName rejects returns the fallback, so Enum.Parse only ever sees
		// names the check accepted.
		return Utils.IsEnumParseName(typeof(T), name) ? (T)Enum.Parse(typeof(T), name) : fallback;
	}

	static string typeGradeKey(ItemInfo_ItemType type, int grade)
	{
		// The enum's name is used, so Treasure with grade 3 gives Treasure_3.
		return type + "_" + grade;
	}

	/// <summary>
	/// The list is created with the first value for a key, so every stored list holds at least one
	/// entry.
	/// </summary>
	static void addTo<TKey, TValue>(Dictionary<TKey, List<TValue>> table, TKey key, TValue value)
	{
		if (table.ContainsKey(key) == false)
			table[key] = new List<TValue>();
		table[key].Add(value);
	}

	// Rows of an empty sheet leave the table as it was; the flag is still set.
	void request<T>(GameDataGID gid, Action<T[]> build)
	{
		// Registers this manager for the sheet and sets its flag to false before the request goes
		// out, so the flag reads false until the reply below.
		LoadDataMgr.instance.AddToILoadDataList(gid, this);
		LoadDataMgr.instance.m_DocsLoadComplete[gid.ToString()] = false;
		WWWData.RequestReadFromGoogleDrive(gid, (WWWData docs) =>
		{
			// The reply is parsed either from its whole text as JSON or from its lines, depending
			// on the GameDefine switch.
			T[] rows = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<T[]>(docs.dataString) : Utils.GetInstance_Docs<T[]>(docs.Lines);
			if (rows.Length > 0)
				build(rows);

			// The flag is set only if its key is still present, so a flag removed while the
			// request was pending is not added back.
			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(gid.ToString()))
				LoadDataMgr.instance.m_DocsLoadComplete[gid.ToString()] = true;
		});
	}

	public void LoadData()
	{
		request<ItemCSV>(GameDataGID.Item, rows =>
		{
			// A new dictionary rather than Clear, so the reply replaces the table; a repeated
			// ItemId keeps its last row.
			m_itemTable = new Dictionary<int, ItemInfo>();
			foreach (ItemCSV row in rows)
				m_itemTable[row.ItemId] = new ItemInfo(row);
		});
		request<AbilityCSV>(GameDataGID.Ability, rows =>
		{
			m_abilityTable = new Dictionary<int, AbilityInfo>();
			foreach (AbilityCSV row in rows)
				m_abilityTable[row.AbilityId] = new AbilityInfo(row);
		});
		request<ItemAbilityCSV>(GameDataGID.ItemAbility, rows =>
		{
			m_itemAbilityTable = new Dictionary<int, List<ItemAbilityInfo>>();
			foreach (ItemAbilityCSV row in rows)
				addTo(m_itemAbilityTable, row.ItemId, new ItemAbilityInfo(row));
		});
		request<ItemAbilityValueCSV>(GameDataGID.ItemAbilityValue, rows =>
		{
			m_itemAbilityValueTable = new Dictionary<int, List<ItemAbilityValueInfo>>();
			foreach (ItemAbilityValueCSV row in rows)
				addTo(m_itemAbilityValueTable, row.ItemAbilityId, new ItemAbilityValueInfo(row));
			// Each list is sorted by EnhanceLevel so its first row is the lowest level, which
			// GetAbilityValueInfo falls back to.
			foreach (List<ItemAbilityValueInfo> values in m_itemAbilityValueTable.Values)
				values.Sort((a, b) => a.EnhanceLevel.CompareTo(b.EnhanceLevel));
		});
		request<WhatNeedToEnhanceCSV>(GameDataGID.WhatNeedToEnhance, rows =>
		{
			m_whatNeedToEnhanceTable = new Dictionary<string, List<WhatNeedToEnhanceInfo>>();
			foreach (WhatNeedToEnhanceCSV row in rows)
			{
				WhatNeedToEnhanceInfo info = new WhatNeedToEnhanceInfo(row);
				addTo(m_whatNeedToEnhanceTable, typeGradeKey(info.ItemType, info.Grade), info);
			}
		});
		// These rows are stored as they are, without a separate CSV type.
		request<WhatNeedToEvolveInfo>(GameDataGID.WhatNeedToEvolve, rows =>
		{
			m_whatNeedToEvolveTable = new Dictionary<int, List<WhatNeedToEvolveInfo>>();
			foreach (WhatNeedToEvolveInfo row in rows)
				addTo(m_whatNeedToEvolveTable, row.ItemId, row);
		});
		request<WhatNeedToBreakLimitInfo>(GameDataGID.WhatNeedToBreakLimit, rows =>
		{
			m_whatNeedToBreakLimitTable = new Dictionary<int, List<WhatNeedToBreakLimitInfo>>();
			foreach (WhatNeedToBreakLimitInfo row in rows)
				addTo(m_whatNeedToBreakLimitTable, row.ItemId, row);
		});
		request<ChanceOfGreatSuccessCSV>(GameDataGID.ChanceOfGreatSuccess, rows =>
		{
			m_chanceOfGreatSuccessTable = new Dictionary<string, List<ChanceOfGreatSuccessInfo>>();
			foreach (ChanceOfGreatSuccessCSV row in rows)
			{
				ChanceOfGreatSuccessInfo info = new ChanceOfGreatSuccessInfo(row);
				addTo(m_chanceOfGreatSuccessTable, typeGradeKey(info.ItemType, info.Grade), info);
			}
		});
		request<TreasureEvolveSupporterInfo>(GameDataGID.TreasureEvolveSupporter, rows =>
		{
			// Kept as a plain list in sheet order.
			m_treasureEvolveSupporterTable = new List<TreasureEvolveSupporterInfo>(rows);
		});
		request<TreasureEvolveResultCSV>(GameDataGID.TreasureEvolveResult, rows =>
		{
			m_treasureEvolveResultTable = new Dictionary<int, List<TreasureEvolveResultInfo>>();
			foreach (TreasureEvolveResultCSV row in rows)
				addTo(m_treasureEvolveResultTable, row.ItemId, new TreasureEvolveResultInfo(row));
		});
	}

	// An empty translation keeps the sheet's own text.
	static void translate(ref string text, ItemLocalizationTableMgr.TableName table, int id, int subId = 0)
	{
		string translated = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(table, id, subId);
		if (translated != string.Empty)
			text = translated;
	}

	public void BeforehandTranslate()
	{
		foreach (ItemInfo item in m_itemTable.Values)
		{
			translate(ref item.Name, ItemLocalizationTableMgr.TableName.ItemName, item.ItemId);
			// subId 1 selects the evolved name's entry under the same item id.
			translate(ref item.EvolveName, ItemLocalizationTableMgr.TableName.ItemName, item.ItemId, 1);
			translate(ref item.Description, ItemLocalizationTableMgr.TableName.ItemDescription, item.ItemId);
			translate(ref item.ItemTypeName, ItemLocalizationTableMgr.TableName.ItemTypeName, item.ItemId);
		}
		foreach (AbilityInfo ability in m_abilityTable.Values)
			translate(ref ability.Name, ItemLocalizationTableMgr.TableName.AbilityName, ability.AbilityId);
		foreach (List<ItemAbilityInfo> abilities in m_itemAbilityTable.Values)
		{
			foreach (ItemAbilityInfo ability in abilities)
			{
				translate(ref ability.AbilitySkillDescription, ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, ability.ItemAbilityId);
				translate(ref ability.AbilitySkillCaptionDescription, ItemLocalizationTableMgr.TableName.AbilitySkillCaptionDescription, ability.ItemAbilityId);
			}
		}
	}

	// Joins the abilities with their values and every item with its ability, evolve, enhance and
	// break-limit rows. Evolve rows of SubType 2 are paid in cash, the others in coin.
	public void SetInCludeData()
	{
		foreach (List<ItemAbilityInfo> abilities in m_itemAbilityTable.Values)
		{
			foreach (ItemAbilityInfo ability in abilities)
			{
				// An unknown AbilityId leaves Ability null; the ability queries below skip such
				// rows.
				m_abilityTable.TryGetValue(ability.AbilityId, out ability.Ability);
				List<ItemAbilityValueInfo> values;
				// The ability holds the table's own list, not a copy, so setting itemid below also
				// marks the table's rows.
				ability.ListItemAbilityEnhanceValue = m_itemAbilityValueTable.TryGetValue(ability.ItemAbilityId, out values) ? values : new List<ItemAbilityValueInfo>();
				foreach (ItemAbilityValueInfo value in ability.ListItemAbilityEnhanceValue)
					value.itemid = ability.ItemId;
			}
		}

		foreach (ItemInfo item in m_itemTable.Values)
		{
			// Missing rows give a fresh empty list, so none of these lists is null after linking.
			item.ListItemAbility = getOrEmpty(m_itemAbilityTable, item.ItemId);
			item.ListTreasureEvolveResult = getOrEmpty(m_treasureEvolveResultTable, item.ItemId);
			item.ListWhatNeedToEnhance = getOrEmpty(m_whatNeedToEnhanceTable, typeGradeKey(item.ItemType, item.Grade));
			item.ListWhatNeedToBreakLimit = getOrEmpty(m_whatNeedToBreakLimitTable, item.ItemId);
			List<WhatNeedToEvolveInfo> evolve = getOrEmpty(m_whatNeedToEvolveTable, item.ItemId);
			// Any SubType other than 2, such as 0 or 1, counts as coin.
			item.ListWhatNeedToEvolve_Coin = evolve.FindAll(row => row.SubType != 2);
			item.ListWhatNeedToEvolve_Cash = evolve.FindAll(row => row.SubType == 2);
		}
	}

	static List<TValue> getOrEmpty<TKey, TValue>(Dictionary<TKey, List<TValue>> table, TKey key)
	{
		List<TValue> list;
		return table.TryGetValue(key, out list) ? list : new List<TValue>();
	}

	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{
	}

	public void ClearData()
	{
		// Empties the current tables in place, so tables the getters handed out earlier are
		// emptied too.
		m_itemTable.Clear();
		m_abilityTable.Clear();
		m_itemAbilityTable.Clear();
		m_itemAbilityValueTable.Clear();
		m_whatNeedToEnhanceTable.Clear();
		m_whatNeedToEvolveTable.Clear();
		m_whatNeedToBreakLimitTable.Clear();
		m_chanceOfGreatSuccessTable.Clear();
		m_treasureEvolveSupporterTable.Clear();
		m_treasureEvolveResultTable.Clear();
	}

	/// <summary>
	/// The getters return the live tables, so a caller's change alters them for every other user.
	/// </summary>
	public Dictionary<int, ItemInfo> GetItemTable() { return m_itemTable; }
	public Dictionary<int, AbilityInfo> GetAbilityTable() { return m_abilityTable; }
	public Dictionary<int, List<ItemAbilityInfo>> GetItemAbilityTable() { return m_itemAbilityTable; }
	public Dictionary<int, List<ItemAbilityValueInfo>> GetItemAbilityValueTable() { return m_itemAbilityValueTable; }
	public Dictionary<string, List<WhatNeedToEnhanceInfo>> GetWhatNeedToEnhanceTable() { return m_whatNeedToEnhanceTable; }
	public Dictionary<int, List<WhatNeedToEvolveInfo>> GetWhatNeedToEvolveTable() { return m_whatNeedToEvolveTable; }
	public Dictionary<int, List<WhatNeedToBreakLimitInfo>> GetWhatNeedToBreakLimitTable() { return m_whatNeedToBreakLimitTable; }
	public Dictionary<string, List<ChanceOfGreatSuccessInfo>> GetChanceOfGreatSuccessTable() { return m_chanceOfGreatSuccessTable; }
	public List<TreasureEvolveSupporterInfo> GetTreasureEvolveSupporterTable() { return m_treasureEvolveSupporterTable; }
	public Dictionary<int, List<TreasureEvolveResultInfo>> GetTreasureEvolveResultTable() { return m_treasureEvolveResultTable; }

	public ItemInfo GetItemData(int itemId)
	{
		ItemInfo info;
		// A missing id is logged and returns null.
		if (m_itemTable.TryGetValue(itemId, out info) == false)
			CLog.Log("Not Exist ItemId : " + itemId);
		return info;
	}

	public string GetItemPrefabName(int itemId)
	{
		ItemInfo info = GetItemData(itemId);
		// An unknown item gives an empty string instead of a name.
		return info == null ? string.Empty : info.PrefabName;
	}

	/// <summary>
	/// Scans every item; results follow the dictionary's enumeration order, not the sheet's Sort
	/// column.
	/// </summary>
	public List<ItemInfo> GetItemsByType(ItemInfo_ItemType type)
	{
		List<ItemInfo> result = new List<ItemInfo>();
		foreach (ItemInfo info in m_itemTable.Values)
		{
			if (info.ItemType == type)
				result.Add(info);
		}
		return result;
	}

	public ItemInfo GetItemInfoByPrefabName(string prefabName)
	{
		foreach (ItemInfo info in m_itemTable.Values)
		{
			// Returns the first match in dictionary order, or null when none matches.
			if (info.PrefabName == prefabName)
				return info;
		}
		return null;
	}

	public List<ItemInfo> GetItemInfoListByInGameItemType(TomInGameObject.TYPE type)
	{
		List<ItemInfo> result = new List<ItemInfo>();
		foreach (ItemInfo info in m_itemTable.Values)
		{
			if (info.InGameItemType == type)
				result.Add(info);
		}
		return result;
	}

	public ItemInfo GetItemInfoByInGameItemType(TomInGameObject.TYPE type)
	{
		List<ItemInfo> list = GetItemInfoListByInGameItemType(type);
		// Returns the first such item in dictionary order, or null.
		return list.Count > 0 ? list[0] : null;
	}

	// The treasures that use this one as an evolve material.
	public List<ItemInfo> GetTreasureEvolvedListFromThis(int itemId)
	{
		List<ItemInfo> result = new List<ItemInfo>();
		foreach (KeyValuePair<int, List<WhatNeedToEvolveInfo>> evolve in m_whatNeedToEvolveTable)
		{
			ItemInfo info;
			// Each treasure is added at most once, even when several of its evolve rows use this
			// item.
			if (m_itemTable.TryGetValue(evolve.Key, out info) && info.ItemType == ItemInfo_ItemType.Treasure && evolve.Value.Exists(row => row.SourceItemId == itemId))
				result.Add(info);
		}
		return result;
	}

	// The character that needs this piece to break its limit or to evolve; 0 if none.
	public int GetCharacterIdByCharacterPieceId(int pieceId)
	{
		foreach (ItemInfo info in GetItemsByType(ItemInfo_ItemType.Character))
		{
			// Only break-limit rows and coin evolve rows are searched; the first matching
			// character in dictionary order wins.
			if (info.ListWhatNeedToBreakLimit.Exists(row => row.SourceItemId == pieceId) || info.ListWhatNeedToEvolve_Coin.Exists(row => row.SourceItemId == pieceId))
				return info.ItemId;
		}
		return 0;
	}

	public AbilityInfo GetAbilityData(int abilityId)
	{
		AbilityInfo info;
		// Returns null for an unknown id.
		m_abilityTable.TryGetValue(abilityId, out info);
		return info;
	}

	public List<ItemAbilityInfo> GetItemAbilityData(int itemId)
	{
		return getOrEmpty(m_itemAbilityTable, itemId);
	}

	public int GetItemAbilityId(int itemId, int abilityId)
	{
		// Returns 0 when the item has no ability with that AbilityId.
		ItemAbilityInfo info = GetItemAbilityData(itemId).Find(ability => ability.AbilityId == abilityId);
		return info == null ? 0 : info.ItemAbilityId;
	}

	// The item's ability with this effect; Ability_Effect.None takes its first ability.
	public ItemAbilityInfo GetAbilityValueInGameItem(int itemId, Ability_Effect effect)
	{
		// With None, the first ability in sheet order is returned even if its Ability is unlinked;
		// an unlinked ability never matches any other effect.
		return GetItemAbilityData(itemId).Find(ability => effect == Ability_Effect.None || (ability.Ability != null && ability.Ability.Effect == effect));
	}

	public float GetAbilityCoolTime(int minCoolTime, int maxCoolTime)
	{
		// Unity's float Random.Range includes both ends, so 5 and 10 can give any value from 5 to
		// 10, and equal bounds give that value.
		return UnityEngine.Random.Range((float)minCoolTime, (float)maxCoolTime);
	}

	public StatInfo GetCharacterStat(int characterId)
	{
		PlayerData.UserCharacterItem character = PlayerData.instance.GetUserCharacterInfo(characterId);
		// A character the player does not own is rated at level 1.
		return new StatInfo(characterId, character == null ? 1 : character.EnhanceLevel, GetItemAbilityData(characterId));
	}

	public StatInfo GetItemStat(int itemId, int level, ItemAbility_EnhanceType enhanceType)
	{
		return new StatInfo(itemId, level, GetItemAbilityData(itemId), enhanceType);
	}

	// Owned characters show their skills at the user's levels, others at level 0.
	public SkillInfo GetCharacterSkill(int characterId)
	{
		PlayerData.UserCharacterItem character = PlayerData.instance.GetUserCharacterInfo(characterId);
		if (character != null)
			return new SkillInfo(character);
		return new SkillInfo(characterId, 0, GetItemAbilityData(characterId), ItemAbility_EnhanceType.SkillLevel);
	}

	public SkillInfo GetCharacterSkillbyItemAbilityId(int itemAbilityId)
	{
		// Finds the item whose ability list holds this id and returns that item's skill; an
		// unknown id gives an empty skill for item 0.
		foreach (KeyValuePair<int, List<ItemAbilityInfo>> abilities in m_itemAbilityTable)
		{
			if (abilities.Value.Exists(ability => ability.ItemAbilityId == itemAbilityId))
				return GetCharacterSkill(abilities.Key);
		}
		return new SkillInfo(0, 0, new List<ItemAbilityInfo>(), ItemAbility_EnhanceType.SkillLevel);
	}

	public SkillInfo GetEnemySkill(int itemId, int level)
	{
		return new SkillInfo(itemId, level, GetItemAbilityData(itemId), ItemAbility_EnhanceType.EnemyLevel);
	}

	// The level an item's ability works at: a character's own skill or character level, a
	// treasure's enhance level, otherwise the ability's default level. -1 for a locked skill.
	int abilityLevel(ItemAbilityInfo ability, PlayerData.UserTreasureItem treasure)
	{
		// A treasure passed in takes priority over every other rule.
		if (treasure != null)
			return treasure.EnhanceLevel;

		PlayerData.UserCharacterItem character = PlayerData.instance.GetUserCharacterInfo(ability.ItemId);
		// Any item id that is not an owned character uses the ability's DefaultLevel.
		if (character == null)
			return ability.DefaultLevel;
		if (ability.EnhanceType == ItemAbility_EnhanceType.CharacterLevel)
			return character.EnhanceLevel;

		PlayerData.UserItemSkill skill = PlayerData.instance.GetUserCharacterSkill(ability.ItemId, ability.ItemAbilityId);
		// -1 finds no value row unless the sheet has one at level -1, so addAbilityValues skips a
		// skill the player has not opened.
		return skill == null ? -1 : skill.EnhanceLevel;
	}

	void addAbilityValues(List<ItemAbilityValueInfo> result, int itemId, PlayerData.UserTreasureItem treasure, Predicate<ItemAbilityInfo> match)
	{
		foreach (ItemAbilityInfo ability in GetItemAbilityData(itemId))
		{
			// Unlinked rows are skipped before match runs, so match can read ability.Ability
			// without a null check.
			if (ability.Ability == null || match(ability) == false)
				continue;

			ItemAbilityValueInfo value = ability.GetAbilityValueInfo(abilityLevel(ability, treasure));
			if (value == null)
				continue;

			// The row is copied before UID is set and before callers add bonuses, so the table's
			// shared row stays unchanged.
			value = new ItemAbilityValueInfo(value);
			// UID 0 marks a value that came from no treasure.
			value.UID = treasure == null ? 0 : treasure.UID;
			result.Add(value);
		}
	}

	static Predicate<ItemAbilityInfo> matching(Ability_Effect effect, Ability_TriggerCondition condition)
	{
		// Both the effect and the trigger condition must match; condition None matches only rows
		// whose condition is None.
		return ability => ability.Ability.Effect == effect && ability.Ability.TriggerCondition == condition;
	}

	// The equipped treasures' values, and those of every owned treasure that works while held.
	public List<ItemAbilityValueInfo> GetApplyAbilityTreasureItem(Ability_Effect effect, Ability_TriggerCondition condition)
	{
		List<ItemAbilityValueInfo> result = new List<ItemAbilityValueInfo>();
		List<PlayerData.UserTreasureItem> equipped = PlayerData.instance.GetEquipUserTreasureList();
		foreach (PlayerData.UserTreasureItem treasure in PlayerData.instance.GetUserTreasureList())
		{
			// Equipped status is decided by UID, so two copies of the same treasure are told
			// apart.
			bool isEquipped = equipped.Exists(item => item.UID == treasure.UID);
			// An unequipped treasure counts only for abilities of trigger type EffectiveWhileHave.
			addAbilityValues(result, treasure.ItemId, treasure, ability =>
				(isEquipped || ability.Ability.TriggerType == Ability_TriggerType.EffectiveWhileHave) && matching(effect, condition)(ability));
		}
		return result;
	}

	public List<ItemAbilityValueInfo> GetApplyAbilityCharacterSkillByCondition(int itemId, Ability_Effect effect, Ability_TriggerCondition condition)
	{
		List<ItemAbilityValueInfo> result = new List<ItemAbilityValueInfo>();
		addAbilityValues(result, itemId, null, matching(effect, condition));
		return result;
	}

	public List<ItemAbilityValueInfo> GetApplyActiveSkill(int characterId)
	{
		List<ItemAbilityValueInfo> result = new List<ItemAbilityValueInfo>();
		// Active skills are the skill-level abilities that have no trigger condition.
		addAbilityValues(result, characterId, null, ability => ability.EnhanceType == ItemAbility_EnhanceType.SkillLevel && ability.Ability.TriggerCondition == Ability_TriggerCondition.None);
		return result;
	}

	// The item's own values for this effect; a character (or id 0, the team) adds its treasures', a
	// character the abilities its equipped buddy has gained, as the run takes the buddy (not while evolving):
	// its base ability raised by the soulmate and master bonuses, as the item screen shows it.
	public List<ItemAbilityValueInfo> GetAdditiveAbilityList(int characterId, int targetItemId, Ability_Effect effect, long value, Ability_TriggerCondition condition = Ability_TriggerCondition.None)
	{
		// Starts from the item's own ability rows at the player's levels.
		List<ItemAbilityValueInfo> result = GetApplyAbilityCharacterSkillByCondition(characterId, effect, condition);
		ItemInfo item;
		// Treasure rows are added only for id 0 or an item of type Character.
		if (characterId == 0 || (m_itemTable.TryGetValue(characterId, out item) && item.ItemType == ItemInfo_ItemType.Character))
			result.AddRange(GetApplyAbilityTreasureItem(effect, condition));
		PlayerData.UserBuddyItem buddy = PlayerData.instance.GetEquipBuddy(characterId);
		// A buddy that is evolving adds nothing.
		if (buddy != null && !buddy.isEvolve)
		{
			// Remembers where the buddy's base rows begin, so the bonus below raises only those
			// rows.
			int start = result.Count;
			addAbilityValues(result, buddy.Level0_AbilityID, null, matching(effect, condition));
			// Adds the two config bonuses, in hundredths of a percent; only a soulmate gets the
			// first, and only a master gets the second.
			int bonus = (buddy.IsSoulMate ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SoulMateIncreaseValue") : 0)
				+ (PlayerData.instance.IsBuddyMaster(buddy.UID) ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue") : 0);
			for (int i = start; i < result.Count; i++)
				result[i].Value2 += (int)Math.Round(result[i].Value2 * Utils.RoundValue(bonus * 0.0001f, 2));
			// The buddy's higher-level ability ids add their rows without the bonus.
			foreach (int abilityItemId in new[] { buddy.Level1_AbilityID, buddy.Level2_AbilityID, buddy.Level3_AbilityID })
				addAbilityValues(result, abilityItemId, null, matching(effect, condition));
		}
		return result;
	}

	// The sum of the rows: a percent row (Value2 in hundredths of a percent) of the value, the
	// others as they are. Rows aimed at another item (Value1) add nothing.
	public float GetApplyAbilityValue(int targetItemId, List<ItemAbilityValueInfo> list, long value)
	{
		float sum = 0f;
		foreach (ItemAbilityValueInfo row in list)
		{
			// For example, a row with Value1 200004 counts only when targetItemId is 200004 or 0;
			// a Value1 of 0 or less counts for any target.
			if (row.Value1 > 0 && targetItemId != 0 && row.Value1 != targetItemId)
				continue;
			// For example, value 1000 with Value2 500 adds 1000 × 500 × 0.0001 = 50 for a percent
			// row, and 500 for any other row.
			sum += row.UseAblePercent == 1 ? value * row.Value2 * 0.0001f : row.Value2;
		}
		return sum;
	}

	public float GetAdditiveAbilityValue(int characterId, int targetItemId, Ability_Effect effect, int value, Ability_TriggerCondition condition)
	{
		// Gathers the rows and sums them; value is the base that percent rows scale.
		return GetApplyAbilityValue(targetItemId, GetAdditiveAbilityList(characterId, targetItemId, effect, value, condition), value);
	}

	// The sum of Value2 over the held random booster's abilities with this effect.
	public float GetAdditiveRandomItemAbilityValue(Ability_Effect effect, Ability_TriggerCondition condition)
	{
		InGameRandomItemInfo randomItem = MonoSingleton<InGameRandomItemTableMgr>.instance.GetInGameRandomItem(PlayerData.instance.m_RandomBooster);
		float sum = 0f;
		// When the random item table gives no item for the held booster, the sum is 0.
		if (randomItem == null)
			return sum;
		foreach (RandomAbilityInfo random in randomItem.ApplyAbility)
		{
			AbilityInfo ability = GetAbilityData(random.AbilityId);
			// Abilities missing from the ability table are skipped.
			if (ability != null && ability.Effect == effect && ability.TriggerCondition == condition)
				sum += random.Value2;
		}
		return sum;
	}
}
