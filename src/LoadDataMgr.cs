/*
 * Runs the game's start-up loads one kind at a time, driven by one state field per kind. Whenever
 * no load is running, Update starts the first kind set to LoadData_Start, in fixed order: tables,
 * sound, objects, sprites, resource scene, then UI. runStep marks that kind Loading, waits for its
 * coroutine, records the elapsed time and sets the kind back to None. Each kind first loads its
 * asset bundles through DataMgr, and loadBundles flags any bundle left unloaded in bundleFailed.
 * ShowLoadTimeLog prints the recorded times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RennoTro;

public class LoadDataMgr : MonoSingleton<LoadDataMgr>
{
	/// <summary>
	/// None means idle or finished, LoadData_Start means requested, LoadData_Loading means running.
	/// </summary>
	public enum enumLoadData
	{
		None,
		LoadData_Start,
		LoadData_Loading,
	}

	public delegate void Handler();
	/// <summary>
	/// A one-shot handler: runStep clears it when it fires, so it must be set again for a later
	/// round.
	/// </summary>
	public Handler notifyLoaded = null;

	public enumLoadData Load_GoogleDocs;
	public enumLoadData Load_Sound;
	public enumLoadData Load_Object;
	public enumLoadData Load_Sprite;
	public enumLoadData Load_ResourceScene;
	public enumLoadData Load_UI;

	/// <summary>
	/// Keyed by id, so adding the same id again replaces the earlier entry.
	/// </summary>
	public Dictionary<DataGID.GameDataGID, ILoadData> ILoadDataList = new Dictionary<DataGID.GameDataGID, ILoadData>();
	/// <summary>
	/// loadGoogleDocs clears this and then waits while any entry is false, so every entry added as
	/// false must later become true for that load to finish.
	/// </summary>
	public Dictionary<string, bool> m_DocsLoadComplete = new Dictionary<string, bool>();

	/// <summary>
	/// Keeps a single load running; Update checks it every frame before starting another.
	/// </summary>
	private bool isLoading = false;
	/// <summary>
	/// Collects failures from every step of a round and is reset only when the round's end is
	/// checked.
	/// </summary>
	private bool bundleFailed = false;
	/// <summary>
	/// Keyed by step name, so running a step again overwrites its earlier time.
	/// </summary>
	private Dictionary<string, float> loadTimes = new Dictionary<string, float>();

	public void AddToILoadDataList(DataGID.GameDataGID gid, ILoadData data)
	{
		ILoadDataList[gid] = data;
	}

	public void ShowLoadTimeLog()
	{
		foreach (KeyValuePair<string, float> time in loadTimes)
			CLog.Log(string.Format("LoadDataMgr {0} : {1:0.00}s", time.Key, time.Value));
	}

	private void Update()
	{
		// At most one step starts per frame, and none while another is running.
		if (isLoading)
			return;

		// The else-if order sets priority: if tables and sound are both requested, tables run
		// first and sound starts on the first frame after they finish.
		if (Load_GoogleDocs == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("GoogleDocs", loadGoogleDocs(), v => Load_GoogleDocs = v));
		else if (Load_Sound == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("Sound", loadSound(), v => Load_Sound = v));
		else if (Load_Object == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("Object", loadObject(), v => Load_Object = v));
		else if (Load_Sprite == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("Sprite", loadSprite(), v => Load_Sprite = v));
		else if (Load_ResourceScene == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("ResourceScene", loadResourceScene(), v => Load_ResourceScene = v));
		else if (Load_UI == enumLoadData.LoadData_Start)
			StartCoroutine(runStep("UI", loadBundles(GameDefine.EnumPatchFile.UI), v => Load_UI = v));
	}

	// notifyLoaded is sent once, and then cleared, when every load started before it has run and each bundle
	// they read has loaded; a bundle that fails to load holds it back.
	private IEnumerator runStep(string name, IEnumerator step, Action<enumLoadData> setState)
	{
		// The flag and the Loading state are set before the first yield so Update cannot start the
		// same step twice.
		isLoading = true;
		setState(enumLoadData.LoadData_Loading);
		float startTime = Time.realtimeSinceStartup;

		yield return StartCoroutine(step);

		// realtimeSinceStartup ignores timeScale; a step started at 2.0 s and ended at 5.5 s
		// records 3.5.
		loadTimes[name] = Time.realtimeSinceStartup - startTime;
		setState(enumLoadData.None);
		isLoading = false;

		// While another kind is still requested the round is not over, and the failure flag is
		// kept so the later check includes it.
		if (Load_GoogleDocs == enumLoadData.LoadData_Start || Load_Sound == enumLoadData.LoadData_Start || Load_Object == enumLoadData.LoadData_Start
			|| Load_Sprite == enumLoadData.LoadData_Start || Load_ResourceScene == enumLoadData.LoadData_Start || Load_UI == enumLoadData.LoadData_Start)
			yield break;

		// The flag is cleared before the outcome is acted on, so the next round starts clean; on
		// failure notifyLoaded stays set.
		bool loaded = !bundleFailed;
		bundleFailed = false;
		if (!loaded)
		{
			CLog.Log("LoadDataMgr : a bundle failed to load, notifyLoaded is not sent");
			yield break;
		}

		// Copied and cleared before the call, so a handler that sets a new notifyLoaded does not
		// have it erased.
		Handler notify = notifyLoaded;
		notifyLoaded = null;
		if (notify != null)
			notify();
	}

	private IEnumerator loadBundles(params GameDefine.EnumPatchFile[] files)
	{
		DataMgr dataMgr = MonoSingleton<DataMgr>.instance;
		foreach (GameDefine.EnumPatchFile file in files)
		{
			// Each file is queued from patch data when a patch is needed, and otherwise under the
			// other DataMgr queue.
			if (dataMgr.CheckNecessity_CheckToNeedPatch(file))
				dataMgr.Add_Assetbundle_OfPatchData_ToLoadingDataQueue(GameDefine.Name_OfPatchFile[(int)file], AssetBundleData.DataType.DT_ASSETBUNDLE);
			else
				dataMgr.Add_Assetbundle_OfSA_ToLoadingDataQueue(GameDefine.Name_OfPatchFile[(int)file], AssetBundleData.DataType.DT_ASSETBUNDLE);
		}
		yield return StartCoroutine(dataMgr.StartToLoadData("LoadDataMgr"));

		foreach (GameDefine.EnumPatchFile file in files)
		{
			AssetBundleData bundle = dataMgr.GetData(GameDefine.Name_OfPatchFile[(int)file]);
			// The or-assignment keeps one failure flagged even if later bundles load.
			bundleFailed |= bundle == null || !bundle.bLoaded;
		}
	}

	private IEnumerator loadGoogleDocs()
	{
		// Read straight from the Google Docs sheets, the tables need no bundle (as DataMgr.StartToLoadData skips it).
		if (!UTIL.DownloadGoogleDocsDirectly())
			yield return StartCoroutine(loadBundles(GameDefine.EnumPatchFile.GoogleDataTable));

		// Cleared before the loads start so entries from an earlier run cannot count.
		m_DocsLoadComplete.Clear();
		ILoadData[] managers =
		{
			MonoSingleton<ItemLocalizationTableMgr>.instance,
			MonoSingleton<LocalizationMgr>.instance,
			MonoSingleton<ItemTableMgr>.instance,
			MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance,
			MonoSingleton<ConfigTableMgr>.instance,
			MonoSingleton<StringConfigTableMgr>.instance,
			MonoSingleton<InGameSettingTableMgr>.instance,
			MonoSingleton<CharacterEquipmentInfoTableMgr>.instance,
			MonoSingleton<CharacterNeedExpForLevelUpTableMgr>.instance,
			MonoSingleton<CharacterSoundTableMgr>.instance,
			MonoSingleton<PlayerLevelUpInfoTableMgr>.instance,
			MonoSingleton<EpisodeTableMgr>.instance,
			MonoSingleton<PatternsTableMgr>.instance,
			MonoSingleton<PortalChangeSystemTableMgr>.instance,
			MonoSingleton<InGameDropItemTableMgr>.instance,
			MonoSingleton<InGameRandomItemTableMgr>.instance,
			MonoSingleton<ShopTableMgr>.instance,
			MonoSingleton<MedalShopTableMgr>.instance,
			MonoSingleton<GachaTableMgr>.instance,
			MonoSingleton<InAppPurchaseTableMgr>.instance,
			MonoSingleton<ExtractTableMgr>.instance,
			MonoSingleton<ExtendInvenTableMgr>.instance,
			MonoSingleton<BuddyEvolveTableMgr>.instance,
			MonoSingleton<TeamEffectTableMgr>.instance,
			MonoSingleton<QuestTableMgr>.instance,
			MonoSingleton<DailyQuestTableMgr>.instance,
			MonoSingleton<TutorialTableMgr>.instance,
			MonoSingleton<AttendanceRewardTableMgr>.instance,
			MonoSingleton<AchievementTableMgr>.instance,
			MonoSingleton<RankingTableMgr>.instance,
			MonoSingleton<InvitePlatformRewardTableMgr>.instance,
			MonoSingleton<ProhibitedNickNameTableMgr>.instance,
			MonoSingleton<SoundTableMgr>.instance,
		};
		// Every manager's LoadData starts before any waiting; each is then translated, and only
		// after that is SetInCludeData run on all of them, so this later work sees every table
		// loaded.
		foreach (ILoadData manager in managers)
			manager.LoadData();

		// Polls once per frame.
		while (m_DocsLoadComplete.ContainsValue(false))
			yield return null;

		foreach (ILoadData manager in managers)
			manager.BeforehandTranslate();
		foreach (ILoadData manager in managers)
			manager.SetInCludeData();
	}

	private IEnumerator loadSound()
	{
		yield return StartCoroutine(loadBundles(GameDefine.EnumPatchFile.Sound));

		// The clips are read from the bundle named at the EAssetbundleType.Audio index, not at the
		// Sound patch file's index.
		string bundle = GameDefine.Name_OfPatchFile[(int)EAssetbundleType.Audio];
		foreach (SoundTableMgr.Sound_Type type in Enum.GetValues(typeof(SoundTableMgr.Sound_Type)))
		{
			List<string> names = MonoSingleton<SoundTableMgr>.instance.GetSoundDataList(type);
			if (names == null)
				continue;

			List<AudioClip> clips = MonoSingleton<DataMgr>.instance.GetAudioClip(bundle, names.ToArray());
			// BGM fills the Normal theme; any other type is used only if ESOUND_TYPE has a member
			// of exactly the same name, and is otherwise skipped.
			if (type == SoundTableMgr.Sound_Type.BGM)
				MonoSingleton<SoundMgr>.instance.SetThemeBGM(EBGM_THEMA.Normal, clips);
			else if (Enum.IsDefined(typeof(ESOUND_TYPE), type.ToString()))
				MonoSingleton<SoundMgr>.instance.SetSounds((ESOUND_TYPE)Enum.Parse(typeof(ESOUND_TYPE), type.ToString()), clips);
		}
	}

	private IEnumerator loadObject()
	{
		yield return StartCoroutine(loadBundles(GameDefine.EnumPatchFile.Object));
		MonoSingleton<ObjectMgr>.instance.LoadAllObject(GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.Object]);
	}

	private IEnumerator loadSprite()
	{
		yield return StartCoroutine(loadBundles(GameDefine.EnumPatchFile.Sprite));
		MonoSingleton<DataMgr>.instance.LoadAllSpriteFromAssetbundle(GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.Sprite]);
	}

	private IEnumerator loadResourceScene()
	{
		// Loads the Object bundle again, since the three prefabs are taken from ObjectMgr.
		yield return StartCoroutine(loadBundles(GameDefine.EnumPatchFile.Object));
		foreach (string name in new[] { "ResourcePool", "InGameRoot", "PlatformPoolManager" })
		{
			GameObject prefab = MonoSingleton<ObjectMgr>.instance.GetObject(name);
			// A missing prefab is skipped; a clone is renamed to the prefab's name, which drops
			// the "(Clone)" suffix Unity adds.
			if (prefab != null)
				Instantiate(prefab).name = name;
		}
	}
}
