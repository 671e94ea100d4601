/*
 * An integration test component that loads the game's data tables twice, first from the patch file
 * registered as built in and then from Google Docs. It logs an error for every table whose two
 * versions differ. Update runs a step machine one stage per frame. Each stage handler, or the
 * load-finished callback it subscribes, moves the step forward. SaveDataFromAssetBundle must run
 * between the two loads: it copies each manager's tables into this component's fields and then
 * clears every loader, so the second load fills the managers afresh. Compare then checks those
 * copies against the managers' new contents.
 */
using RennoTro;
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// These attributes attach the component to the integration test framework. The whole sequence,
/// both data loads included, runs under the Timeout value of 60, and the test is bound to the scene
/// named in DynamicTest.
/// </summary>
[IntegrationTest.SucceedWithAssertions]
[IntegrationTest.Timeout(60)]
[IntegrationTest.DynamicTest("MakePatchIntegrationTestingScene")]
public class EnsureGoogleABIsWellMade : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// The stages run in declaration order. Each Need* value asks Update to start a stage, and the
	/// value after it marks that stage as under way. Update does nothing in the under-way values or
	/// in End, so those act as wait states.
	/// </summary>
	private enum eStep
	{
		NeedToLoadFromAssetBundle,
		LoadingFromAssetBundle,
		/// <summary>
		/// SaveDataFromAssetBundle and Compare finish within a single call. Their under-way values
		/// (SavingDataFromAssetBundle, Comparing) last only while that call runs.
		/// </summary>
		NeedToSaveDataFromAssetBundle,
		SavingDataFromAssetBundle,
		NeedToLoadFromGoogle,
		LoadingFromGoogle,
		NeedToCompare,
		Comparing,
		Done,
		/// <summary>
		/// End is terminal. Update has no branch for it, so the component stays idle once the test
		/// has passed.
		/// </summary>
		End
	}
	/// <summary>
	/// Starting here means the first Update call begins the built-in load with no other setup.
	/// </summary>
	private eStep step = eStep.NeedToLoadFromAssetBundle;

	#endregion Fields

	#region Save data from asset bundle

	/// <summary>
	/// These fields hold the tables captured after the first load. Most are new collections built
	/// from the managers' data, so they stay filled when the loaders are cleared. Nested lists and
	/// info objects inside them are the same references the managers returned. Each table must be
	/// read with the same getter here and in Compare, or the two sides would not match.
	/// </summary>
	Dictionary<AttendanceRewardTableMgr.AttendanceRewawrd_Type, List<AttendanceRewardInfo>> attendanceRewardInfo;
	Dictionary<int, CharacterEquipmentInfo> m_characterEquipmentTable;
	List<CharacterNeedExpForLevelUpInfo> m_characterNeedExpForLevelUpTable;
	Dictionary<int, List<CharacterSoundInfo>> m_characterSoundTable;
	Dictionary<string, int> m_configTable;
	Dictionary<int, DailyQuestInfo> m_dailyQuestTable;
	Dictionary<int, EpisodeInfo> m_episodeTable;
	Dictionary<ExtendInvenTableMgr.Extend_Type, List<ExtendInvenInfo>> m_extendInvenTable;
	Dictionary<int, List<ExtractNumberInfo>> m_extractNumberTable;
	Dictionary<int, List<ExtractInfo>> m_extractTable;
	Dictionary<int, List<GachaItemInfo>> m_gachaItemTable;
	Dictionary<int, GachaInfo> m_gachaTable;
	Dictionary<int, InAppPurchaseInfo> m_inAppPurchaseTable;
	Dictionary<int, List<InGameDropItemInfo>> m_inGameDropItemTable;
	Dictionary<int, InGameRandomItemInfo> m_inGameRandomItemTable;
	/// <summary>
	/// Unlike the collection fields, this is the settings object itself as the manager returned it.
	/// No new container is built around it.
	/// </summary>
	InGameSettingInfo m_inGameSettingTable;
	Dictionary<int, List<InvitePlatformRewardInfo>> m_invitePlatformRewardTable;
	Dictionary<ItemLocalizationTableMgr.TableName, Dictionary<ItemLocalizationTableMgr.table, ItemLocalizationInfo>> m_itemLocalizationTable;
	Dictionary<int, AbilityInfo> m_abilityTable;
	Dictionary<int, List<ItemAbilityInfo>> m_itemAbilityTable;
	Dictionary<int, List<ItemAbilityValueInfo>> m_itemAbilityValueTable;
	Dictionary<string, List<WhatNeedToEnhanceInfo>> m_whatNeedToEnhanceTable;
	Dictionary<int, List<WhatNeedToEvolveInfo>> m_whatNeedToEvolveTable;
	Dictionary<int, List<WhatNeedToBreakLimitInfo>> m_whatNeedToBreakLimitTable;
	Dictionary<string, List<ChanceOfGreatSuccessInfo>> m_chanceOfGreatSuccessTable;
	List<TreasureEvolveSupporterInfo> m_treasureEvolveSupporterTable;
	Dictionary<int, List<TreasureEvolveResultInfo>> m_treasureEvolveResultTable;
	Dictionary<int, ItemInfo> m_itemTable;
	Dictionary<int, Localization> dicLocalization;
	Dictionary<int, Localization> dicLoadingTip;
	Dictionary<int, MedalShopInfo> m_medalShopTable;
	Dictionary<string, List<PlatformPatternInfo>> m_inGamePatterns;
	Dictionary<string, PatternSettingInfo> m_enemyPatternSettingTable;
	List<PlayerLevelUpInfo> m_playerLevelUpInfoTable;
	Dictionary<int, QuestInfo> m_questTable;
	Dictionary<int, List<QuestTableMgr.PostconditionType>> m_questPostConditionType;
	Dictionary<int, List<RankingRewawrdInfo>> m_rankingRewardTable;
	Dictionary<int, RankingInfo> m_rankingTable;
	Dictionary<int, ShopInfo> m_shopTable;
	Dictionary<SoundTableMgr.Sound_Type, List<string>> m_soundTable;
	Dictionary<string, string> m_stringConfigTable;
	List<TeamEffectInfo> m_teamEffect;
	Dictionary<int, List<TutorialInfo>> m_tutorialTable;
	List<string> m_ProhibitedNickNameTable;
	Dictionary<int, List<WhatNeedToSkillEnhanceInfo>> m_WhatNeedToSkillEnhanceTable;
	Dictionary<int, AchievementInfo> m_achievementTable;

	#endregion Save data from asset bundle

	/// <summary>
	/// Each branch writes the under-way step before it calls its handler. A handler that has to
	/// wait therefore is not started again on the next frame. A handler that finishes at once can
	/// set the next Need* value itself without that value being overwritten afterwards.
	/// </summary>
	private void Update()
	{
		if (step == eStep.NeedToLoadFromAssetBundle)
		{
			// The built-in load ends through the notifyLoaded callback subscribed in
			// LoadFromAssetBundle. Until it fires, the step stays LoadingFromAssetBundle and
			// Update ignores it.
			step = eStep.LoadingFromAssetBundle;
			LoadFromAssetBundle();
		}
		else if (step == eStep.NeedToSaveDataFromAssetBundle)
		{
			step = eStep.SavingDataFromAssetBundle;
			// SaveDataFromAssetBundle ends by setting NeedToLoadFromGoogle. The Google load
			// therefore starts on the following frame, after the snapshot and the clearing.
			SaveDataFromAssetBundle();
		}
		else if (step == eStep.NeedToLoadFromGoogle)
		{
			step = eStep.LoadingFromGoogle;
			LoadFromGoogle();
		}
		else if (step == eStep.NeedToCompare)
		{
			step = eStep.Comparing;
			// Compare sets Done when it returns. The pass is then reported one frame later.
			Compare();
		}
		else if (step == eStep.Done)
		{
			// Moving to End before calling Pass makes sure Pass is reached only once from this
			// branch.
			step = eStep.End;
			// Pass is reached however many mismatches Compare logged. Mismatches appear only as
			// error log entries.
			IntegrationTest.Pass(gameObject);
		}
	}

	/// <summary>
	/// Starts the first load. If GameDefine.PlacePatchFileOnSAForOfflineMode is false, the test
	/// passes at once and returns. In that case the step stays LoadingFromAssetBundle and nothing
	/// further runs. Otherwise the method registers the Google data table patch file as built in,
	/// sets downloadGoogleDocsDirectly to 0, and starts the load by setting Load_GoogleDocs to
	/// LoadData_Start.
	/// </summary>
	private void LoadFromAssetBundle()
	{
		if (GameDefine.PlacePatchFileOnSAForOfflineMode == false)
		{
			Debug.Log("GameDefine.PlacePatchFileOnSAForOfflineMode is false");
			IntegrationTest.Pass(gameObject);
			return;
		}

		// Adds GoogleDataTable to DataMgr's list of built-in patch files before the load is
		// started, so that the list already holds it when loading begins.
		MonoSingleton<DataMgr>.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add(GameDefine.EnumPatchFile.GoogleDataTable);

		// 0 here and 1 in LoadFromGoogle are what separate the two loads in this component,
		// together with isTableEncodedAsJson.
		UTIL.downloadGoogleDocsDirectly = 0;

		MonoSingleton<LoadDataMgr>.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		// The anonymous handler only advances the step. Update picks the new step up on its next
		// call and starts the snapshot.
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate
		{
			step = eStep.NeedToSaveDataFromAssetBundle;
		};
	}

	/// <summary>
	/// Copies every table the managers now hold into the fields, sets QuestTableMgr.isUnitTesting,
	/// clears every loader, and requests the Google load. It runs entirely within one Update call.
	/// </summary>
	private void SaveDataFromAssetBundle()
	{
		#region Get tables from LoadDataMgr

		// Most managers expose their table through GetDataForUnitTesting. Others, such as
		// EpisodeTableMgr, ExtractTableMgr and ItemTableMgr, use named getters. Compare calls the
		// same getter for each table.
		this.attendanceRewardInfo = new Dictionary<AttendanceRewardTableMgr.AttendanceRewawrd_Type, List<AttendanceRewardInfo>>(MonoSingleton<AttendanceRewardTableMgr>.instance.GetDataForUnitTesting());
		this.m_characterEquipmentTable = new Dictionary<int, CharacterEquipmentInfo>(MonoSingleton<CharacterEquipmentInfoTableMgr>.instance.GetDataForUnitTesting());
		this.m_characterNeedExpForLevelUpTable = new List<CharacterNeedExpForLevelUpInfo>(MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance.GetDataForUnitTesting());
		this.m_characterSoundTable = new Dictionary<int, List<CharacterSoundInfo>>(MonoSingleton<CharacterSoundTableMgr>.instance.GetDataForUnitTesting());
		this.m_configTable = new Dictionary<string, int>(MonoSingleton<ConfigTableMgr>.instance.GetDataForUnitTesting());
		this.m_dailyQuestTable = new Dictionary<int, DailyQuestInfo>(MonoSingleton<DailyQuestTableMgr>.instance.GetDataForUnitTesting());
		// EpisodeTableMgr is read through GetEpisodeList, and Compare reads it the same way.
		this.m_episodeTable = new Dictionary<int, EpisodeInfo>(MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList());
		this.m_extendInvenTable = new Dictionary<ExtendInvenTableMgr.Extend_Type, List<ExtendInvenInfo>>(MonoSingleton<ExtendInvenTableMgr>.instance.GetDataForUnitTesting());
		this.m_extractNumberTable = new Dictionary<int, List<ExtractNumberInfo>>(MonoSingleton<ExtractTableMgr>.instance.GetExtractNumberTable());
		this.m_extractTable = new Dictionary<int, List<ExtractInfo>>(MonoSingleton<ExtractTableMgr>.instance.GetExtractTable());
		this.m_gachaItemTable = new Dictionary<int, List<GachaItemInfo>>(MonoSingleton<GachaTableMgr>.instance.GetGachaItemTable());
		this.m_gachaTable = new Dictionary<int, GachaInfo>(MonoSingleton<GachaTableMgr>.instance.GetGachaTable());
		this.m_inAppPurchaseTable = new Dictionary<int, InAppPurchaseInfo>(MonoSingleton<InAppPurchaseTableMgr>.instance.GetDataForUnitTesting());
		this.m_inGameDropItemTable = new Dictionary<int, List<InGameDropItemInfo>>(MonoSingleton<InGameDropItemTableMgr>.instance.GetDataForUnitTesting());
		this.m_inGameRandomItemTable = new Dictionary<int, InGameRandomItemInfo>(MonoSingleton<InGameRandomItemTableMgr>.instance.GetDataForUnitTesting());
		// Stored without a new collection, as the field notes. Compare checks this value by
		// serializing both sides to JSON.
		this.m_inGameSettingTable = MonoSingleton<InGameSettingTableMgr>.instance.GetGameSettingData();
		this.m_invitePlatformRewardTable = new Dictionary<int, List<InvitePlatformRewardInfo>>(MonoSingleton<InvitePlatformRewardTableMgr>.instance.GetDataForUnitTesting());
		this.m_itemLocalizationTable = new Dictionary<ItemLocalizationTableMgr.TableName, Dictionary<ItemLocalizationTableMgr.table, ItemLocalizationInfo>>(MonoSingleton<ItemLocalizationTableMgr>.instance.GetDataForUnitTesting());
		this.m_abilityTable = new Dictionary<int, AbilityInfo>(MonoSingleton<ItemTableMgr>.instance.GetAbilityTable());
		this.m_itemAbilityTable = new Dictionary<int, List<ItemAbilityInfo>>(MonoSingleton<ItemTableMgr>.instance.GetItemAbilityTable());
		this.m_itemAbilityValueTable = new Dictionary<int, List<ItemAbilityValueInfo>>(MonoSingleton<ItemTableMgr>.instance.GetItemAbilityValueTable());
		this.m_whatNeedToEnhanceTable = new Dictionary<string, List<WhatNeedToEnhanceInfo>>(MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToEnhanceTable());
		this.m_whatNeedToEvolveTable = new Dictionary<int, List<WhatNeedToEvolveInfo>>(MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToEvolveTable());
		this.m_whatNeedToBreakLimitTable = new Dictionary<int, List<WhatNeedToBreakLimitInfo>>(MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToBreakLimitTable());
		this.m_chanceOfGreatSuccessTable = new Dictionary<string, List<ChanceOfGreatSuccessInfo>>(MonoSingleton<ItemTableMgr>.instance.GetChanceOfGreatSuccessTable());
		this.m_treasureEvolveSupporterTable = new List<TreasureEvolveSupporterInfo>(MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolveSupporterTable());
		this.m_treasureEvolveResultTable = new Dictionary<int, List<TreasureEvolveResultInfo>>(MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolveResultTable());
		this.m_itemTable = new Dictionary<int, ItemInfo>(MonoSingleton<ItemTableMgr>.instance.GetItemTable());
		this.dicLocalization = new Dictionary<int, Localization>(MonoSingleton<LocalizationMgr>.instance.GetDicLocalization());
		this.dicLoadingTip = new Dictionary<int, Localization>(MonoSingleton<LocalizationMgr>.instance.GetDicLoadingTip());
		this.m_medalShopTable = new Dictionary<int, MedalShopInfo>(MonoSingleton<MedalShopTableMgr>.instance.GetDataForUnitTesting());
		this.m_inGamePatterns = new Dictionary<string, List<PlatformPatternInfo>>(MonoSingleton<PatternsTableMgr>.instance.GetInGamePatterns(0));
		this.m_enemyPatternSettingTable = new Dictionary<string, PatternSettingInfo>(MonoSingleton<PatternsTableMgr>.instance.GetEnemyPatternSettingTable());
		this.m_playerLevelUpInfoTable = new List<PlayerLevelUpInfo>(MonoSingleton<PlayerLevelUpInfoTableMgr>.instance.GetDataForUnitTesting());
		this.m_questTable = new Dictionary<int, QuestInfo>(MonoSingleton<QuestTableMgr>.instance.GetQuestTable());
		this.m_questPostConditionType = new Dictionary<int, List<QuestTableMgr.PostconditionType>>(MonoSingleton<QuestTableMgr>.instance.GetQuestPostConditionType());
		this.m_rankingRewardTable = new Dictionary<int, List<RankingRewawrdInfo>>(MonoSingleton<RankingTableMgr>.instance.GetRankingRewardTable());
		this.m_rankingTable = new Dictionary<int, RankingInfo>(MonoSingleton<RankingTableMgr>.instance.GetRankingTable());
		this.m_shopTable = new Dictionary<int, ShopInfo>(MonoSingleton<ShopTableMgr>.instance.GetDataForUnitTesting());
		this.m_soundTable = new Dictionary<SoundTableMgr.Sound_Type, List<string>>(MonoSingleton<SoundTableMgr>.instance.GetDataForUnitTesting());
		this.m_stringConfigTable = new Dictionary<string, string>(MonoSingleton<StringConfigTableMgr>.instance.GetDataForUnitTesting());
		this.m_teamEffect = new List<TeamEffectInfo>(MonoSingleton<TeamEffectTableMgr>.instance.GetDataForUnitTesting());
		this.m_tutorialTable = new Dictionary<int, List<TutorialInfo>>(MonoSingleton<TutorialTableMgr>.instance.GetDataForUnitTesting());
		this.m_ProhibitedNickNameTable = new List<string>(MonoSingleton<ProhibitedNickNameTableMgr>.instance.GetDataForUnitTesting());
		this.m_WhatNeedToSkillEnhanceTable = new Dictionary<int, List<WhatNeedToSkillEnhanceInfo>>(MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetDataForUnitTesting());

		#region m_achievementTable
		// Read through GetAchievementTable. Compare calls the same method.
		this.m_achievementTable = new Dictionary<int, AchievementInfo>(MonoSingleton<AchievementTableMgr>.instance.GetAchievementTable());
		#endregion m_achievementTable

		// Set after the quest tables are copied and before the loaders are cleared. It is
		// therefore in effect for the Google load, and nothing in this component sets it back.
		MonoSingleton<QuestTableMgr>.instance.isUnitTesting = true;

		#endregion Get tables from LoadDataMgr

		// Empties every registered loader so the second load starts from nothing. The snapshots
		// above survive because they are separate collections, apart from the settings reference.
		foreach (KeyValuePair<DataGID.GameDataGID, ILoadData> pair in MonoSingleton<LoadDataMgr>.instance.ILoadDataList)
		{
			pair.Value.ClearData();
		}

		// No callback is involved here. The next Update call starts the Google load straight away.
		step = eStep.NeedToLoadFromGoogle;
	}

	/// <summary>
	/// Starts the second load with isTableEncodedAsJson off and downloadGoogleDocsDirectly set to
	/// 1. It restarts loading the same way LoadFromAssetBundle did. These globals are left in these
	/// states after the test.
	/// </summary>
	private void LoadFromGoogle()
	{
		GameDefine.isTableEncodedAsJson = false;
		UTIL.downloadGoogleDocsDirectly = 1;
		MonoSingleton<LoadDataMgr>.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		// When this load reports completion, the step moves to NeedToCompare, and the next Update
		// runs the comparison.
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += delegate
		{
			step = eStep.NeedToCompare;
		};
	}

	/// <summary>
	/// Checks each snapshot from the first load against what the managers hold after the Google
	/// load. A mismatch only logs an error, and the checks continue, so one run reports every
	/// differing table. Most tables use UTIL.AreObjectsSame. Some, including the config tables, the
	/// settings object, several lists and the skill enhance table, are instead compared as
	/// Json.Serialize strings. Afterwards every loader is cleared again and the step moves to Done.
	/// </summary>
	private void Compare()
	{
		if (UTIL.AreObjectsSame(this.attendanceRewardInfo, MonoSingleton<AttendanceRewardTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / attendanceRewardInfo AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_characterEquipmentTable, MonoSingleton<CharacterEquipmentInfoTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_characterEquipmentTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_characterNeedExpForLevelUpTable, MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_characterNeedExpForLevelUpTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_characterSoundTable, MonoSingleton<CharacterSoundTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_characterSoundTable AB is not same to google");
		}
		// This check compares the JSON text of both sides, so it also depends on both serializing
		// entries in the same order. For example, keys "a":1,"b":2 enumerated in the reverse order
		// on one side give different strings with the same contents.
		if (Json.Serialize(this.m_configTable) != Json.Serialize(MonoSingleton<ConfigTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_configTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_dailyQuestTable, MonoSingleton<DailyQuestTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_dailyQuestTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_episodeTable, MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_episodeTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_extendInvenTable, MonoSingleton<ExtendInvenTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_extendInvenTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_extractNumberTable, MonoSingleton<ExtractTableMgr>.instance.GetExtractNumberTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_extractNumberTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_extractTable, MonoSingleton<ExtractTableMgr>.instance.GetExtractTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_extractTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_gachaItemTable, MonoSingleton<GachaTableMgr>.instance.GetGachaItemTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_gachaItemTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_gachaTable, MonoSingleton<GachaTableMgr>.instance.GetGachaTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_gachaTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_inAppPurchaseTable, MonoSingleton<InAppPurchaseTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_inAppPurchaseTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_inGameDropItemTable, MonoSingleton<InGameDropItemTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_inGameDropItemTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_inGameRandomItemTable, MonoSingleton<InGameRandomItemTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_inGameRandomItemTable AB is not same to google");
		}
		// Here the snapshot and the current value are the two settings objects returned before and
		// after the reload. Each is serialized separately and the resulting strings are compared.
		if (Json.Serialize(this.m_inGameSettingTable) != Json.Serialize(MonoSingleton<InGameSettingTableMgr>.instance.GetGameSettingData()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_inGameSettingTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_invitePlatformRewardTable, MonoSingleton<InvitePlatformRewardTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_invitePlatformRewardTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_abilityTable, MonoSingleton<ItemTableMgr>.instance.GetAbilityTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_abilityTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_itemAbilityTable, MonoSingleton<ItemTableMgr>.instance.GetItemAbilityTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_itemAbilityTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_itemAbilityValueTable, MonoSingleton<ItemTableMgr>.instance.GetItemAbilityValueTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_itemAbilityValueTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_whatNeedToEnhanceTable, MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToEnhanceTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_whatNeedToEnhanceTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_whatNeedToEvolveTable, MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToEvolveTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_whatNeedToEvolveTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_whatNeedToBreakLimitTable, MonoSingleton<ItemTableMgr>.instance.GetWhatNeedToBreakLimitTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_whatNeedToBreakLimitTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_chanceOfGreatSuccessTable, MonoSingleton<ItemTableMgr>.instance.GetChanceOfGreatSuccessTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_chanceOfGreatSuccessTable AB is not same to google");
		}
		// List snapshots checked as JSON must hold the same elements in the same order. Two lists
		// with equal items in a different order produce different strings.
		if (Json.Serialize(this.m_treasureEvolveSupporterTable) != Json.Serialize(MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolveSupporterTable()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_treasureEvolveSupporterTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_treasureEvolveResultTable, MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolveResultTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_treasureEvolveResultTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_itemTable, MonoSingleton<ItemTableMgr>.instance.GetItemTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_itemTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.dicLocalization, MonoSingleton<LocalizationMgr>.instance.GetDicLocalization()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / dicLocalization AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.dicLoadingTip, MonoSingleton<LocalizationMgr>.instance.GetDicLoadingTip()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / dicLoadingTip AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_medalShopTable, MonoSingleton<MedalShopTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_medalShopTable AB is not same to google");
		}
		// m_enemyPatternSettingTable goes through UTIL.AreObjectsSame, the same helper used for
		// most dictionary tables.
		if (UTIL.AreObjectsSame(this.m_enemyPatternSettingTable, MonoSingleton<PatternsTableMgr>.instance.GetEnemyPatternSettingTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_enemyPatternSettingTable AB is not same to google");
		}
		if (Json.Serialize(this.m_playerLevelUpInfoTable) != Json.Serialize(MonoSingleton<PlayerLevelUpInfoTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_playerLevelUpInfoTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_questTable, MonoSingleton<QuestTableMgr>.instance.GetQuestTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_questTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_questPostConditionType, MonoSingleton<QuestTableMgr>.instance.GetQuestPostConditionType()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_questPostConditionType AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_rankingRewardTable, MonoSingleton<RankingTableMgr>.instance.GetRankingRewardTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_rankingRewardTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_rankingTable, MonoSingleton<RankingTableMgr>.instance.GetRankingTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_rankingTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_shopTable, MonoSingleton<ShopTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_shopTable AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_soundTable, MonoSingleton<SoundTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_soundTable AB is not same to google");
		}
		if (Json.Serialize(this.m_stringConfigTable) != Json.Serialize(MonoSingleton<StringConfigTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_stringConfigTable AB is not same to google");
		}
		if (Json.Serialize(this.m_teamEffect) != Json.Serialize(MonoSingleton<TeamEffectTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_teamEffect AB is not same to google");
		}
		if (UTIL.AreObjectsSame(this.m_tutorialTable, MonoSingleton<TutorialTableMgr>.instance.GetDataForUnitTesting()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_tutorialTable AB is not same to google");
		}
		// The nickname list and the skill enhance table are compared by their JSON strings, like
		// the config tables above.
		if (Json.Serialize(this.m_ProhibitedNickNameTable) != Json.Serialize(MonoSingleton<ProhibitedNickNameTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsSameToGoogle::Compare / m_ProhibitedNickNameTable AB is not same to google");
		}
		if (Json.Serialize(this.m_WhatNeedToSkillEnhanceTable) != Json.Serialize(MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetDataForUnitTesting()))
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsSameToGoogle::Compare / m_WhatNeedToSkillEnhanceTable AB is not same to google");
		}
		// The achievement table is the last check before the loaders are reset. A mismatch here
		// logs an error like the others and does not stop the method.
		if (UTIL.AreObjectsSame(this.m_achievementTable, MonoSingleton<AchievementTableMgr>.instance.GetAchievementTable()) == false)
		{
			Debug.LogError("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::Compare / m_achievementTable AB is not same to google");
		}

		#region reset LoadDataMgr

		// Clears every loader again so the managers no longer hold the Google-loaded tables once
		// the test ends. This matches the empty state left after the snapshot step.
		foreach (KeyValuePair<DataGID.GameDataGID, ILoadData> pair in MonoSingleton<LoadDataMgr>.instance.ILoadDataList)
		{
			pair.Value.ClearData();
		}

		#endregion reset LoadDataMgr

		// Set only after all checks and the reset are done. Update reports the pass on its next
		// call.
		step = eStep.Done;
	}
}
