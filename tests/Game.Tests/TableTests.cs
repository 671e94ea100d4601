/*
 * Checks the game's data sheets after the loader has read them. LoadedTables is an xUnit class
 * fixture, built once for the whole TableTests class. It resets the engine, marks each patch
 * bundle as built in and starts the Google Docs load step. It then steps the engine until the
 * loader notifies, collecting every Error or Exception log text along the way. TableTests queries
 * the table managers for known rows and compares episode map names and translated texts with the
 * shipped JSON sheets. All the tests read the same loaded managers; only the last one runs a load
 * step again, the UI step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using RennoTro;
using UnityEngine;
using Xunit;

// Loads every sheet once, through the loader, from the files the game ships.
public class LoadedTables
{
	/// <summary>
	/// Holds only Error and Exception texts logged while the sheets load; other log types are
	/// dropped. EveryManagerLoadsItsSheetWithoutAnError checks that it stays empty.
	/// </summary>
	public readonly List<string> Errors = new List<string>();

	public LoadedTables()
	{
		// Resetting first makes the load start from fresh engine state and a fresh saved-data
		// folder, not from whatever an earlier test class left.
		TestEnv.Reset();
		Application.LogCallback collect = (text, trace, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				Errors.Add(text);
			}
		};
		// Subscribed before the load starts and removed once it ends, so only messages raised by
		// this load are kept.
		Application.logMessageReceived += collect;
		// As the patch list marks them: every bundle ships in StreamingAssets.
		foreach (GameDefine.EnumPatchFile file in Enum.GetValues(typeof(GameDefine.EnumPatchFile)))
		{
			// A bundle left off this list is read from the patch folder, which is empty in a fresh
			// test environment (see ABundleThatFailsToLoadHoldsBackTheLoadersNotice).
			DataMgr.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add(file);
		}
		bool done = false;
		// Setting the Google Docs step to LoadData_Start begins the load; the managers read their
		// sheets as the engine loop is stepped.
		LoadDataMgr.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		LoadDataMgr.instance.notifyLoaded += () => done = true;
		// RunUntil stops when notifyLoaded has set done, or after 10 seconds of unscaled engine
		// time. In the second case the Assert below fails the fixture, and so every test in the
		// class.
		TestEnv.RunUntil(() => done, 10f);
		Application.logMessageReceived -= collect;
		Assert.True(done);
	}
}

public class TableTests : IClassFixture<LoadedTables>
{
	readonly LoadedTables tables;

	public TableTests(LoadedTables tables)
	{
		this.tables = tables;
	}

	[Fact]
	public void EveryManagerLoadsItsSheetWithoutAnError()
	{
		Assert.Empty(tables.Errors);
		// Every entry of m_DocsLoadComplete must be true, so no manager may still be marked as not
		// loaded.
		Assert.DoesNotContain(false, LoadDataMgr.instance.m_DocsLoadComplete.Values);
	}

	[Fact]
	public void AnItemsAbilitiesCarryTheirValuesAtALevel()
	{
		// Item 101 at level 2, enhanced by character level, must give 120 HP through ability 1.
		// These numbers come from the shipped sheet, so editing that sheet changes what this test
		// expects.
		StatInfo stat = ItemTableMgr.instance.GetItemStat(101, 2, ItemTableMgr.ItemAbility_EnhanceType.CharacterLevel);
		Assert.Equal(120, stat.GetStatAbilityValue(ItemTableMgr.StatType.HP));
		Assert.Equal(1, stat.GetStatAbilityInfo(ItemTableMgr.StatType.HP).Ability.AbilityId);
	}

	[Fact]
	public void AShopRowGivesItsPrice()
	{
		// Shop row 1 must be priced in the Cash item type with an event factor of 10.
		ShopInfo shop = ShopTableMgr.instance.GetShopInfo(1);
		Assert.Equal(ItemTableMgr.ItemInfo_ItemType.Cash, shop.PriceType);
		Assert.Equal(10, shop.PriceApplyEventFactor);
	}

	[Fact]
	public void AGachaHoldsItsOwnItems()
	{
		List<GachaItemInfo> items = GachaTableMgr.instance.GetGachaInfo(1).ListGachaItem;
		// ConvertAll maps each GachaItemInfo to its ItemId, so the ids are compared as a whole
		// sequence, order included.
		Assert.Equal(new[] { 500001, 12, 150101 }, items.ConvertAll(item => item.ItemId));
	}

	[Fact]
	public void AnEpisodeListsTheMapsOfItsStages()
	{
		// Reads the first row of the shipped EpisodeStage sheet straight from disk, apart from the
		// loader, and splits its comma-separated MapList into the expected names.
		string sheet = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "googledatatable.unity3d", "EpisodeStage.json"));
		List<string> maps = new List<string>(JsonDocument.Parse(sheet).RootElement[0].GetProperty("MapList").GetString().Split(','));
		Assert.Equal(maps, EpisodeTableMgr.instance.GetEpisodeMapNames(1));
		// With true as the second argument, the manager must also add EpisodeStage1 at the front
		// and EpisodeStageEnd at the end. A MapList of A,B becomes EpisodeStage1, A, B,
		// EpisodeStageEnd.
		maps.Insert(0, "EpisodeStage1");
		maps.Add("EpisodeStageEnd");
		Assert.Equal(maps, EpisodeTableMgr.instance.GetEpisodeMapNames(1, true));
	}

	// Each sheet whose texts a manager's BeforehandTranslate replaces: its id and step columns,
	// and each translated column with the ItemLocalization table it is looked up in.
	static readonly (string sheet, string id, string step, (string column, ItemLocalizationTableMgr.TableName table)[] texts)[] translatedSheets =
	{
		("Item", "ItemId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.ItemName), ("Description", ItemLocalizationTableMgr.TableName.ItemDescription) }),
		("Ability", "AbilityId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.AbilityName) }),
		("ItemAbility", "ItemAbilityId", null, new[] { ("AbilitySkillDescription", ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription), ("AbilitySkillCaptionDescription", ItemLocalizationTableMgr.TableName.AbilitySkillCaptionDescription) }),
		("Quest", "Id", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.QuestName), ("Description", ItemLocalizationTableMgr.TableName.QuestDescription) }),
		("Gacha", "GachaId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.GachaName), ("Description", ItemLocalizationTableMgr.TableName.GachaDescription) }),
		("Shop", "ShopId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.ShopName), ("Description", ItemLocalizationTableMgr.TableName.ShopDescription) }),
		("MedalShop", "MedalShopId", null, new[] { ("Description", ItemLocalizationTableMgr.TableName.MedalShopDescription) }),
		("TeamEffect", "TeamEffectId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.TeamEffectName), ("Description", ItemLocalizationTableMgr.TableName.TeamEffectDescription) }),
		("Episode", "Id", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.Episode), ("Description1", ItemLocalizationTableMgr.TableName.EpisodeDesc1), ("Description2", ItemLocalizationTableMgr.TableName.EpisodeDesc2) }),
		("EpisodeStage", "StageId", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.EpisodeStageName) }),
		("Tutorial", "QuestId", "Step", new[] { ("Text", ItemLocalizationTableMgr.TableName.TutorialText) }),
		("InAppPurchase", "Id", null, new[] { ("Name", ItemLocalizationTableMgr.TableName.InAppName), ("Description", ItemLocalizationTableMgr.TableName.InAppDescription) }),
	};

	[Fact]
	public void EveryOfferedLanguageNamesItselfAndHasItsOwnLobbyTextAndEveryTranslatedTableText()
	{
		// Key for every row whose translated column exists and is not empty: the localization
		// table, the row id, and the step. Rows with an empty source text need no translation and
		// are left out.
		var texts = new List<(ItemLocalizationTableMgr.TableName table, int id, int step)>();
		foreach (var sheet in translatedSheets)
		{
			string file = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "googledatatable.unity3d", sheet.sheet + ".json"));
			foreach (JsonElement row in JsonDocument.Parse(file).RootElement.EnumerateArray())
			{
				foreach (var text in sheet.texts)
				{
					if (row.TryGetProperty(text.column, out JsonElement value) && value.GetString() != "")
					{
						// The step is 0 unless the sheet names a step column. Only Tutorial does,
						// and there one quest has several texts told apart by Step.
						texts.Add((text.table, row.GetProperty(sheet.id).GetInt32(), sheet.step == null ? 0 : row.GetProperty(sheet.step).GetInt32()));
					}
				}
			}
		}
		// Message 10103 in the language selected when the test starts. Each listed language must
		// give a different text from this one.
		string invite = LocalizationMgr.GetMessage(10103);
		try
		{
			// Each name must match an ELanguage member exactly, since Enum.Parse throws otherwise.
			// The same name also builds the LanguageNew_ config key.
			foreach (string name in new[] { "Korean", "Japanese", "Spanish", "Portuguese", "French", "Russian", "Italian", "Turkey", "Taiwan" })
			{
				GameDefine.SelectedLanguage = Enum.Parse<LocalizationMgr.ELanguage>(name);
				Assert.NotEmpty(StringConfigTableMgr.instance.GetStringConfigData("LanguageNew_" + name));
				Assert.NotEmpty(LocalizationMgr.GetMessage(10103));
				Assert.NotEqual(invite, LocalizationMgr.GetMessage(10103));
				foreach (var text in texts)
				{
					// The failure message names the language and the (table, id, step) tuple whose
					// translation came back empty.
					Assert.True(ItemLocalizationTableMgr.instance.GetTranslateString(text.table, text.id, text.step) != "", name + " has no " + text);
				}
			}
		}
		finally
		{
			// Restored in finally so a failed assertion does not leave another language selected
			// for the tests that share this static state.
			GameDefine.SelectedLanguage = LocalizationMgr.ELanguage.English;
		}
	}

	[Fact]
	public void EachStepNotifiesOnlyItsOwnListeners()
	{
		int first = 0, second = 0;
		// Runs the UI step twice and adds a fresh listener before each run. Both counters must end
		// at exactly 1, so the first listener is not called again by the second run.
		LoadDataMgr.instance.Load_UI = LoadDataMgr.enumLoadData.LoadData_Start;
		LoadDataMgr.instance.notifyLoaded += () => first++;
		TestEnv.RunUntil(() => first > 0, 5f);
		// Restarted only after the first notice has arrived, so the two runs never overlap.
		LoadDataMgr.instance.Load_UI = LoadDataMgr.enumLoadData.LoadData_Start;
		LoadDataMgr.instance.notifyLoaded += () => second++;
		TestEnv.RunUntil(() => second > 0, 5f);
		Assert.Equal(1, first);
		Assert.Equal(1, second);
	}
}
