/*
 * Loads key-to-integer settings from a sheet into a dictionary and serves lookups by key. LoadData
 * registers the manager with LoadDataMgr, marks the Config entry incomplete and requests the
 * sheet. The asynchronous callback parses the rows, as JSON or as lines depending on
 * GameDefine.IsTableEncodedAsJson, builds the table and then marks the entry complete.
 * GetConfigData reads that table and returns -1 until it exists.
 */
using UnityEngine;
using System.Collections.Generic;

using ZenvoMex;

/// <summary>
/// Config Table 관리 클래스
/// </summary>
public class ConfigTableMgr : RennoTro.MonoSingleton<ConfigTableMgr>, ILoadData	
{
	/// <summary>
	/// Stays null until a load returns at least one row; a sheet with no rows leaves it as it was.
	/// </summary>
	private Dictionary<string, int> m_configTable = null;

	public ConfigTableMgr()
    { }

	public override void Init()
    { }

    public override void Quit()
    { }

	public void LoadData()
	{
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Config, this);
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Config.ToString()] = false;
		WWWData.RequestReadFromGoogleDrive(0, delegate(WWWData docs)
		{
			ConfigInfo[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<ConfigInfo[]>(docs.dataString) : Utils.GetInstance_Docs<ConfigInfo[]>(docs.Lines);
			if (infos.Length > 0)
			{
				m_configTable = new Dictionary<string, int>();

				for (int idx = 0; idx < infos.Length; idx++)
				{
					// A repeated Key keeps the value of its last row.
					m_configTable[infos[idx].Key] = infos[idx].Value;
				}
			}

			// The flag is set again only if the entry still exists, so the callback never creates
			// an entry.
			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Config.ToString()) == true)
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Config.ToString()] = true;
		});
	}

    #region Translate

    public void BeforehandTranslate()
    { }
       
    #endregion

    public void SetInCludeData()
    {
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }

	public int GetConfigData(string key)
	{
		// Returns -1 both before loading and for unknown keys, so a stored value of -1 reads the
		// same as a missing key.
		if (m_configTable == null || m_configTable.ContainsKey(key) == false)
			return -1;

		return m_configTable[key];
	}

    #region UnitTesting
	/// <summary>
	/// UnitTest 전용.
	/// </summary>
	public Dictionary<string, int> GetDataForUnitTesting()
    {
		return m_configTable;
    }
    #endregion

    #region ClearData

    public void ClearData()
    {
		// Does nothing if no non-empty sheet was ever loaded, since the table is still null.
		if (m_configTable != null)
			m_configTable.Clear();
    }

    #endregion
}
