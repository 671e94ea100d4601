/*
 * Loads extraction rows and their number-chance rows from two sheets and links them. Each callback
 * groups its rows by id into lists. SetInCludeData must run after both tables exist; it copies
 * each id's number list into every extraction row with the same id. The query methods then search
 * the extraction groups by group id or by source item.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoMex;
using static CustomNetwork;

/// <summary>
/// Extract csv.
/// </summary>
public class ExtractInfo
{
	/// <summary>
	/// Group key; consecutive rows with the same Id form one list.
	/// </summary>
	public int						Id;
	public int						SourceItemId;
	public int						OutputItemId;
	public int						Chance;

	/// <summary>
	/// Filled by SetInCludeData.
	/// </summary>
	public List<ExtractNumberInfo>	ListExtractNumber;
}

public class ExtractNumberInfo
{
	/// <summary>
	/// Matches the Id of the ExtractInfo group it is copied into.
	/// </summary>
	public int						ExtractId;
	public int						Number;
	public int						Chance;
}

public class ExtractTableMgr : RennoTro.MonoSingleton<ExtractTableMgr>, ILoadData
{ 
	private Dictionary<int, List<ExtractNumberInfo>>	m_extractNumberTable = null;
	private Dictionary<int, List<ExtractInfo>>			m_extractTable = null;

	public ExtractTableMgr()
    { }

	public override void Init()
    { }

    public override void Quit()
    { }
    
	public void LoadData()
	{
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Extract, this);
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Extract.ToString()] = false;
		// Only Extract is registered, but both sheets get a completion flag.
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ExtractNumber.ToString()] = false;

		WWWData.RequestReadFromGoogleDrive(1833858157, delegate(WWWData docs)
		{
			ExtractInfo[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<ExtractInfo[]>(docs.dataString) : Utils.GetInstance_Docs<ExtractInfo[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_extractTable = SetExtractData(infos);
			}

			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Extract.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Extract.ToString()] = true;
		});

		WWWData.RequestReadFromGoogleDrive(482002499, delegate(WWWData docs)
		{
			ExtractNumberInfo[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<ExtractNumberInfo[]>(docs.dataString) : Utils.GetInstance_Docs<ExtractNumberInfo[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_extractNumberTable = SetExtractNumberData(infos);
			}

			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.ExtractNumber.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ExtractNumber.ToString()] = true;
		});
	}

	#region Translate

	public void BeforehandTranslate()
	{ }

	#endregion

	public void SetInCludeData()
    {
		// Each extraction row gets its own copy of the list, though the ExtractNumberInfo objects
		// in it are shared. Number ids that have no extraction group are logged and skipped.
		foreach (int itemId in m_extractNumberTable.Keys)
		{
			if (m_extractTable.ContainsKey(itemId) == true)
			{
				List<ExtractInfo> temp = m_extractTable[itemId];
				foreach(ExtractInfo tempInfo in temp)
				{
					tempInfo.ListExtractNumber = new List<ExtractNumberInfo>(m_extractNumberTable[itemId]);
				}
			}
			else
			{
				CLog.LogError("ExtractTableMgr, SetInClude : Not Exist ItemID(ItemAbility) : " + itemId);
			}
		}
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }

	#region Close Table Data

	/// <summary>
	/// Groups consecutive rows with equal Id, so ids 5, 5, 7 give 5 with two rows and 7 with one.
	/// An Id that reappears after another id replaces its earlier list. Expects a non-empty array,
	/// which LoadData ensures.
	/// </summary>
	private Dictionary<int, List<ExtractInfo>> SetExtractData(ExtractInfo[] infos)
	{
		List<ExtractInfo> extractList = new List<ExtractInfo>();
		Dictionary<int, List<ExtractInfo>> dicExtractTable = new Dictionary<int, List<ExtractInfo>>();

		int currItemID = infos[0].Id;
		for (int i = 0 ; i < infos.Length ; ++i)
		{
			ExtractInfo data = infos[i];
			extractList.Add(data);

			if (infos.Length - 1 == i || infos[i + 1].Id != currItemID)
			{
				dicExtractTable[currItemID] = extractList;

				if (infos.Length > (i + 1))
				{
					extractList = new List<ExtractInfo>();
					currItemID = infos[i + 1].Id;
				}
			}
		}
		return dicExtractTable;
	}

	/// <summary>
	/// Same run grouping, keyed by ExtractId.
	/// </summary>
	private Dictionary<int, List<ExtractNumberInfo>> SetExtractNumberData(ExtractNumberInfo[] infos)
	{
		List<ExtractNumberInfo> extractNumberList = new List<ExtractNumberInfo>();
		Dictionary<int, List<ExtractNumberInfo>> dicExtractNumberTable = new Dictionary<int, List<ExtractNumberInfo>>();

		int currItemID = infos[0].ExtractId;
		for (int i = 0 ; i < infos.Length ; ++i)
		{
			ExtractNumberInfo data = infos[i];
			extractNumberList.Add(data);

			if (infos.Length - 1 == i || infos[i + 1].ExtractId != currItemID)
			{
				dicExtractNumberTable[currItemID] = extractNumberList;

				if (infos.Length > (i + 1))
				{
					extractNumberList = new List<ExtractNumberInfo>();
					currItemID = infos[i + 1].ExtractId;
				}
			}
		}

		return dicExtractNumberTable;
	}

	public bool IsExtract(int itemid)
	{
		// Scans every row of every group, so the cost grows with the whole table.
		foreach(List<ExtractInfo> infoList in m_extractTable.Values)
		{
			int tempIdx = infoList.FindIndex((ExtractInfo item) =>
			{
				return item.SourceItemId == itemid;
			});
			if (tempIdx != -1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, or null.
	/// </summary>
	public ExtractInfo GetExtractInfo_SourceId(int sourceId)
	{
		foreach(List<ExtractInfo> infoList in m_extractTable.Values)
		{
			ExtractInfo temp = infoList.Find((ExtractInfo item) =>
			{
				return item.SourceItemId == sourceId;
			});
			if (temp != null)
			{
				return temp;
			}
		}
		return null;
	}

	public ExtractInfo GetExtractInfo(int id)
	{
		if (m_extractTable.ContainsKey(id) == false)
			return null;

		// Only the first row of the group is returned.
		return m_extractTable[id][0];
	}

	/// <summary>
	/// Collects at most one row per group, the first row in that group whose SourceItemId matches.
	/// An empty list means no group matches.
	/// </summary>
	public List<ExtractInfo> GetExtractList(int sourceId)
	{
		List<ExtractInfo> extractList = new List<ExtractInfo>();
		foreach(List<ExtractInfo> infoList in m_extractTable.Values)
		{
			ExtractInfo temp = infoList.Find((ExtractInfo item) =>
			{
				return item.SourceItemId == sourceId;
			});
			if (temp != null)
			{
				extractList.Add(temp);
			}
		}
		return extractList;
	}

	#endregion

	#region UnitTesting

	/// <summary>
	/// UnitTest 전용.
	/// </summary>
	public Dictionary<int, List<ExtractNumberInfo>> GetExtractNumberTable()
	{
		return m_extractNumberTable;
	}

	/// <summary>
	/// UnitTest 전용.
	/// </summary>
	public Dictionary<int, List<ExtractInfo>> GetExtractTable()
	{
		return m_extractTable;
	}

	#endregion

	#region ClearData

	public void ClearData()
    {
		m_extractNumberTable.Clear();
		m_extractTable.Clear();
    }

    #endregion
}
