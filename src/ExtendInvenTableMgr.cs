/*
 * Loads inventory extension steps and groups them by extension type. The load callback turns each
 * sheet row into an ExtendInvenInfo, whose constructor maps the Type text onto Extend_Type.
 * SetExtendInvenData then cuts the rows into per-type lists, and GetExtendInvenList returns those
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using ZenvoMex;
using static CustomNetwork;

public class ExtendInvenCSV
{
	public string					Type;
	public int						Step;
	public int						PlusInvenNumberWithExtending;
	public int						LevelLimit;
	public int						CoinPrices;
	public int						CashPrices;
}

public class ExtendInvenInfo
{
	public ExtendInvenTableMgr.Extend_Type	Type;
	public int								Step;
	public int								PlusInvenNumberWithExtending;
	public int								LevelLimit;
	public int								CoinPrices;
	public int								CashPrices;

	public ExtendInvenInfo(ExtendInvenCSV csvinfo)
	{
		// Type text that Utils.IsEnumParseName rejects becomes None instead of reaching
		// Enum.Parse.
		if (Utils.IsEnumParseName(typeof(ExtendInvenTableMgr.Extend_Type), csvinfo.Type) == true)
			Type = (ExtendInvenTableMgr.Extend_Type)Enum.Parse(typeof(ExtendInvenTableMgr.Extend_Type), csvinfo.Type);
		else
			Type = ExtendInvenTableMgr.Extend_Type.None;

		Step = csvinfo.Step;
		PlusInvenNumberWithExtending = csvinfo.PlusInvenNumberWithExtending;
		LevelLimit = csvinfo.LevelLimit;
		CoinPrices = csvinfo.CoinPrices;
		CashPrices = csvinfo.CashPrices;
	}
}

public class ExtendInvenTableMgr : RennoTro.MonoSingleton<ExtendInvenTableMgr>, ILoadData
{
	public enum Extend_Type
	{
		CharacterInven,
		TreasureSlot,
		/// <summary>
		/// Catch-all for unrecognised type text.
		/// </summary>
		None,
	}

	private Dictionary<Extend_Type, List<ExtendInvenInfo>> m_extendInvenTable = null;


    public ExtendInvenTableMgr() { }

	public override void Init()
    { }

    public override void Quit()
    { }

	public void LoadData()
	{
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.ExtendInven, this);
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ExtendInven.ToString()] = false;
		WWWData.RequestReadFromGoogleDrive(350562219, delegate(WWWData docs)
		{
			ExtendInvenCSV[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<ExtendInvenCSV[]>(docs.dataString) : Utils.GetInstance_Docs<ExtendInvenCSV[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_extendInvenTable = SetExtendInvenData(infos);
			}

			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.ExtendInven.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ExtendInven.ToString()] = true;
		});
	}

	#region Translate

	public void BeforehandTranslate()
	{ }

	#endregion

	public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }

	#region Close Table Data

	/// <summary>
	/// Splits the rows into runs of consecutive equal Type text, and each run becomes one list in
	/// sheet order. Rows need to be grouped by type: with types A, A, B, A, the last A run replaces
	/// the first. The key is the parsed enum of the run's last row, so unknown type texts all land
	/// under None. The method expects at least one row, which LoadData guarantees.
	/// </summary>
	private Dictionary<Extend_Type, List<ExtendInvenInfo>> SetExtendInvenData(ExtendInvenCSV[] infos)
	{
		List<ExtendInvenInfo> infoList = new List<ExtendInvenInfo>();
		Dictionary<Extend_Type, List<ExtendInvenInfo>> dicTable = new Dictionary<Extend_Type, List<ExtendInvenInfo>>();

		string currType = infos[0].Type;
		for (int i = 0 ; i < infos.Length ; i++)
		{
			ExtendInvenInfo data = new ExtendInvenInfo(infos[i]);
			infoList.Add(data);

			// A run closes at the last row or when the next row's Type text differs.
			if (infos.Length - 1 == i || infos[i + 1].Type != currType)
			{
				dicTable[data.Type] = infoList;

				// A new list starts only when a next row exists, so the final run isn't followed
				// by an empty list.
				if (infos.Length > (i + 1))
				{
					infoList = new List<ExtendInvenInfo>();
					currType = infos[i + 1].Type;
				}
			}
		}

		return dicTable;
	}

	public List<ExtendInvenInfo> GetExtendInvenList(Extend_Type type)
	{
		// Logs when the type has no list, before the lookup.
		if (m_extendInvenTable.ContainsKey(type) == false) CLog.Log("ExtendInvenTableMgr, GetExtendInvenList, Not Exist List Type : " + type);

		return m_extendInvenTable[type];
	}

	#endregion

	#region UnitTesting

	/// <summary>
	/// UnitTest 전용.
	/// </summary>
	public Dictionary<Extend_Type, List<ExtendInvenInfo>> GetDataForUnitTesting()
	{
		return m_extendInvenTable;
	}

	#endregion

	#region ClearData

	public void ClearData()
	{
		if (m_extendInvenTable != null)
			m_extendInvenTable.Clear();
	}

    #endregion
}
