/*
 * Holds episodes and their stages from two sheets, and derives map name lists and stage change
 * points from them. LoadData marks both the Episode and EpisodeStage entries incomplete and
 * requests both sheets. Each callback fills only its own table and marks only its own entry
 * complete, so either may finish first. EpisodeInfo lists stage ids in play order, and the lookups
 * resolve those ids through the stage table, skipping ids it lacks. BeforehandTranslate and the
 * map queries assume both tables are filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using static CustomNetwork;
using ZenvoMex;


public class EpisodeCSV
{
	public int						Id;
	public string					Name;
	public string					StageIds;
	public string					OpenCondition;
	public string					BestRewardItem;
	public string					DropItem_Json;
    public int						AchievementMaxCount;
    public int						DayReduceHpSpeed;
    public int						NightReduceHpSpeed;
    public string					Description1;
	public string					Description2;

}

public class EpisodeStageCSV
{
	public int						StageId;
	public string					Name;
	public int						PatternId;
	public string					MapList;
	public int						Hpr;
	public int						GraphicEffectId;
	public string					EffectItemIds;
	public int						CalcRandInterval;
	public int						CalcRandPercent;
	public int						DurationDistance;
	public int						OccurrenceMin;
	public int						OccurrenceMax;
	public string					StageSound;
	public int						SpeedVariation;
	public int						BattlePorterMobLvDefaultValue;
	public int						ChasePortalCoolTimeFactor;
	public int						RushHurdleSpeedFactor;
	public string					ImageArrow;
}

public class EpisodeInfo
{
	public int						Id;
	public string					Name;
	/// <summary>
	/// Stage ids in the order that GetEpisodeMapNames and GetChangeMapPoint walk them.
	/// </summary>
	public int[]					StageIds;
	public int[]					OpenCondition;
	public int[]					BestRewardItem;
	/// <summary>
	/// Starts empty, so an episode without drop data still has a usable list.
	/// </summary>
	public List<int>				DropItemList = new List<int>();
	public int						AchievementMaxCount;
	public int						DayReduceHpSpeed;
	public int						NightReduceHpSpeed;
	public string					Description1;
	public string					Description2;

	public EpisodeInfo(EpisodeCSV csvinfo)
	{
		Id = csvinfo.Id;
		Name = csvinfo.Name;
		StageIds = Utils.ConvertToIntList(csvinfo.StageIds);
		BestRewardItem = Utils.ConvertToIntList(csvinfo.BestRewardItem);
		OpenCondition = Utils.ConvertToIntList(csvinfo.OpenCondition);
		if (csvinfo.DropItem_Json != null)
		{
			// Each entry of the "Items" array is read as a string array whose first element is the
			// item id. Empty entries and ids that don't parse as int are skipped.
			List<string[]> temp = Utils.ConvertJsonToStringList("Items", csvinfo.DropItem_Json);
			foreach(string[] strings in temp)
			{
				if (strings.Length > 0)
				{
					int id = 0;
					if(int.TryParse(strings[0], out id))
					{
						DropItemList.Add(id);
					}
				}
			}
		}

		AchievementMaxCount = csvinfo.AchievementMaxCount;
        DayReduceHpSpeed = csvinfo.DayReduceHpSpeed;
        NightReduceHpSpeed = csvinfo.NightReduceHpSpeed;
        Description1 = csvinfo.Description1;
        Description2 = csvinfo.Description2;

	}
}

public class EpisodeStageInfo
{
	public int						StageId;
	public string					Name;
	public int						PatternId;
	public string[]					MapList;
	public int						Hpr;
	public string					EpisodeEffectId;
	public int						GraphicEffectId;
	public int[]					EffectItemIds;
	public int						CalcRandInterval;
	public float					CalcRandPercent;
	public int						DurationDistance;
	public int						OccurrenceMin;
	public int						OccurrenceMax;
	public string					StageSound;
	public float					SpeedVariation;
	public int						BattlePorterMobLvDefaultValue;
	public float					ChasePortalCoolTimeFactor;
	public float					RushHurdleSpeedFactor;
	public string					ImageArrow;

	public EpisodeStageInfo(EpisodeStageCSV csvinfo)
	{
		StageId = csvinfo.StageId;
		Name = csvinfo.Name;
		PatternId = csvinfo.PatternId;
		// A null or empty MapList leaves MapList null.
		if (!string.IsNullOrEmpty(csvinfo.MapList))
			MapList = csvinfo.MapList.Split(new char[]{',','"'}, StringSplitOptions.RemoveEmptyEntries);
		Hpr = csvinfo.Hpr;
		GraphicEffectId = csvinfo.GraphicEffectId;
		EffectItemIds = Utils.ConvertToIntList(csvinfo.EffectItemIds);
		CalcRandInterval = csvinfo.CalcRandInterval;
		// Integer percentages from the sheet become fractions, so 35 becomes 0.35 before
		// Utils.RoundValue with 2. SpeedVariation, ChasePortalCoolTimeFactor and
		// RushHurdleSpeedFactor get the same scaling.
		CalcRandPercent = Utils.RoundValue(csvinfo.CalcRandPercent * 0.01f, 2);
		DurationDistance = csvinfo.DurationDistance;
		OccurrenceMin = csvinfo.OccurrenceMin;
		OccurrenceMax = csvinfo.OccurrenceMax;
		StageSound = csvinfo.StageSound;
		SpeedVariation = Utils.RoundValue(csvinfo.SpeedVariation * 0.01f, 2);
		BattlePorterMobLvDefaultValue = csvinfo.BattlePorterMobLvDefaultValue;
		ChasePortalCoolTimeFactor = Utils.RoundValue(csvinfo.ChasePortalCoolTimeFactor * 0.01f, 2);
		RushHurdleSpeedFactor = Utils.RoundValue(csvinfo.RushHurdleSpeedFactor * 0.01f, 2);
		ImageArrow = csvinfo.ImageArrow;
	}
}

public class EpisodeTableMgr : RennoTro.MonoSingleton<EpisodeTableMgr>, ILoadData
{
	private Dictionary<int, EpisodeInfo> m_episodeTable = null;
	/// <summary>
	/// Stage table keyed by StageId; a repeated StageId keeps its last row.
	/// </summary>
	private Dictionary<int, EpisodeStageInfo> m_episodeEffectTable = null;
    int GoldMapStartID = 10001;
    /// <summary>
    /// Cache for GetCurEpisodeLastMapName, keyed by episode id. ClearData does not empty it.
    /// </summary>
    private Dictionary<int, string> m_episodelastMapname = new Dictionary<int, string>();
	

    public EpisodeTableMgr() { }

	public override void Init()
    { }

    public override void Quit()
    { }

    public void LoadData()
	{
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Episode, this);
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Episode.ToString()] = false;
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.EpisodeStage, this);
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.EpisodeStage.ToString()] = false;

		WWWData.RequestReadFromGoogleDrive( 173680412 , delegate (WWWData docs)
		{
			EpisodeCSV[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<EpisodeCSV[]>(docs.dataString) : Utils.GetInstance_Docs<EpisodeCSV[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_episodeTable = new Dictionary<int, EpisodeInfo>();
				foreach (var info in infos)
				{
					m_episodeTable[info.Id] = new EpisodeInfo(info);
				}
			}

			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Episode.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Episode.ToString()] = true;
		});

		WWWData.RequestReadFromGoogleDrive( 2053436621 , delegate (WWWData docs)
		{
			EpisodeStageCSV[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<EpisodeStageCSV[]>(docs.dataString) : Utils.GetInstance_Docs<EpisodeStageCSV[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_episodeEffectTable = new Dictionary<int, EpisodeStageInfo>();
				foreach (var info in infos)
				{
					m_episodeEffectTable[info.StageId] = new EpisodeStageInfo(info);
				}
			}

			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.EpisodeStage.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.EpisodeStage.ToString()] = true;
		});
	}

	#region Translate

	/// <summary>
	/// Replaces episode names, both descriptions and stage names with translations wherever
	/// ItemLocalizationTableMgr returns a non-empty string; otherwise the sheet text stays. Both
	/// tables must be loaded first.
	/// </summary>
	public void BeforehandTranslate()
	{
		foreach(EpisodeInfo info in m_episodeTable.Values)
		{
			string strTranslate = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.Episode, info.Id);
			string strTranslate1 = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.EpisodeDesc1, info.Id);
			string strTranslate2 = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.EpisodeDesc2, info.Id);

			if (strTranslate != string.Empty) info.Name = strTranslate;
			if (strTranslate1 != string.Empty) info.Description1 = strTranslate1;
			if (strTranslate2 != string.Empty) info.Description2 = strTranslate2;
		}

		foreach(EpisodeStageInfo info in m_episodeEffectTable.Values)
		{
			string strTranslate = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.EpisodeStageName, info.StageId);

			if (strTranslate != string.Empty)	info.Name = strTranslate;
		}
	}

	#endregion

	public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }


    #region Close Table Data

	public bool CheckGoldMap( int id)
	{
		// With the start id 10001, ids 10001 and above return true and 10000 returns false.
		if( GoldMapStartID <= id) return true;
		return false;
	}

	public int GetGoldMapStartID()
	{
		return GoldMapStartID;
	}

	public Dictionary<int, EpisodeInfo> GetEpisodeList()
	{
		return m_episodeTable;
	}

	public EpisodeInfo GetEpisodeInfo( int episodeid)
	{
        // Unknown ids return null instead of throwing.
        if (m_episodeTable.ContainsKey(episodeid) == false)
            return null;

        return m_episodeTable[episodeid];
    }

	public EpisodeInfo GetCurEpisodeInfo()
	{
		return GetEpisodeInfo(PlayerData.instance.CurEpisodeID);
	}

	/// <summary>
	/// Concatenates the map lists of the episode's stages in stage order. With ingame set, each
	/// stage's maps are wrapped in markers, so stage 3 with maps A and B yields "EpisodeStage3",
	/// "A", "B", "EpisodeStageEnd". An unknown episode gives an empty array.
	/// </summary>
	public string[] GetEpisodeMapNames( int episodeid, bool ingame = false)
	{
		EpisodeInfo info = GetEpisodeInfo(episodeid);
		List<string> mapNames = new List<string>();

		if (info != null)
		{
			for (int i = 0 ; i < info.StageIds.Length ; ++i)
			{
				if (m_episodeEffectTable.ContainsKey(info.StageIds[i]) == false)
					continue;

				if (ingame == true) mapNames.Add(string.Format("EpisodeStage{0}", info.StageIds[i]));
				mapNames.AddRange(m_episodeEffectTable[info.StageIds[i]].MapList);
				if (ingame == true) mapNames.Add("EpisodeStageEnd");
			}
		}

		return mapNames.ToArray();
	}

	/// <summary>
	/// Finds the first stage whose Name differs from the first known stage's Name. It writes that
	/// stage's Name and ImageArrow into mapchangeinfo and returns the map count of the first known
	/// stage. For example, stages X (3 maps), X (2 maps) and Y give 3, with Y written out. With no
	/// name change, or an unknown episode, it returns 0 and leaves mapchangeinfo untouched.
	/// </summary>
	public int GetChangeMapPoint( int episodeid, PlatformBuilder.MapChangeInfo mapchangeinfo, bool ingame= false )
	{
		EpisodeInfo info = GetEpisodeInfo(episodeid);
		string backupStageName = null;
		int sameMapNumber = 0;

		if (info != null)
		{
			for (int i = 0 ; i < info.StageIds.Length ; ++i)
			{
				if (m_episodeEffectTable.ContainsKey(info.StageIds[i]) == false)
					continue;

				EpisodeStageInfo effectinfo = m_episodeEffectTable[info.StageIds[i]];

				// The first known stage only records the baseline name and its map count. Later
				// stages with the same name don't add to the count.
				if (backupStageName == null)
				{
					backupStageName = effectinfo.Name;
					sameMapNumber = effectinfo.MapList.Length;
					continue;
				}

				// Compares the current Name, which BeforehandTranslate may already have replaced
				// with a translation.
				if(backupStageName != effectinfo.Name)
				{
					mapchangeinfo.MapName = effectinfo.Name;
					mapchangeinfo.IconName = effectinfo.ImageArrow;
					return sameMapNumber;
				}
			}
		}

		return 0;
	}

	#endregion

	#region UnitTesting

	/// <summary>
	/// UnitTest 전용.
	/// </summary>
	public Dictionary<int, EpisodeInfo> GetDataForUnitTesting()
	{
		return m_episodeTable;
	}

	#endregion

	#region ClearData

	public void ClearData()
	{
		m_episodeTable.Clear();
	}

    #endregion

    public string GetCurEpisodeLastMapName()
    {
		// Computed once per episode as the last entry of the non-ingame map list, so maps A, B and
		// C give "C". Later calls return the cached name.
		if (m_episodelastMapname.ContainsKey(PlayerData.instance.CurEpisodeID) != true)
		{
			EpisodeInfo episodeInfo = GetCurEpisodeInfo();
			string[] mapNames = GetEpisodeMapNames(episodeInfo.Id);
			m_episodelastMapname[PlayerData.instance.CurEpisodeID] = mapNames[mapNames.Length - 1];
		}
		return m_episodelastMapname[PlayerData.instance.CurEpisodeID];
    }

	public EpisodeStageInfo GetEpisodeStageInfo( int id)
	{
		// Returns null for an unknown stage id.
		if(m_episodeEffectTable.ContainsKey(id))
		{
			return m_episodeEffectTable[id];
		}
		return null;
	}
}
