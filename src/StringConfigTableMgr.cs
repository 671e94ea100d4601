/*
 * Loads a key-value string configuration table and serves lookups by key. LoadData registers with
 * LoadDataMgr, resets the load flag and requests the table. The callback fills m_stringConfigTable
 * from StringConfigInfo rows, where a repeated key keeps the last value, and then marks the flag
 * true.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class StringConfigTableMgr : MonoSingleton<StringConfigTableMgr>, ILoadData
{
    Dictionary<string, string> m_stringConfigTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.StringConfig, this);
        // Either branch leaves the flag false. Add is used only when the key is absent, because
        // Add throws on an existing key.
        if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.StringConfig.ToString()) == false)
        {
            LoadDataMgr.instance.m_DocsLoadComplete.Add(DataGID.GameDataGID.StringConfig.ToString(), false);
        }
        else
        {
            LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.StringConfig.ToString()] = false;
        }

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.StringConfig, (WWWData docs) =>
        {
            StringConfigInfo[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<StringConfigInfo[]>(docs.dataString) : Utils.GetInstance_Docs<StringConfigInfo[]>(docs.Lines);

            // An empty result leaves the previous table, or null, in place.
            if (results.Length > 0)
            {
                m_stringConfigTable = new Dictionary<string, string>();
                foreach (StringConfigInfo info in results)
                {
                    m_stringConfigTable[info.Key] = info.Value;
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.StringConfig.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.StringConfig.ToString()] = true;
            }
        });
    }

    public void BeforehandTranslate()
    {

    }

    public void SetInCludeData()
    {

    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {

    }

    public string GetStringConfigData(string key)
    {
        // A missing key is logged as an error and yields an empty string, which callers cannot
        // tell apart from a stored empty value.
        if(m_stringConfigTable.ContainsKey(key) == false)
        {
            CLog.LogError("StringConfigTableMgr, GetStringConfigData : Not Exist Key : " + key);
            return string.Empty;
        }

        return m_stringConfigTable[key];
    }

    public bool TryGetStringConfigData(string key , out string value)
    {
        // Returns false with value null for a missing key, and does not log.
        return m_stringConfigTable.TryGetValue(key, out value);
    }

    public Dictionary<string, string> GetDataForUnitTesting()
    {
        return m_stringConfigTable;
    }

    public void ClearData()
    {
        m_stringConfigTable.Clear();
    }

}

public class StringConfigInfo
{
    public string Key;
    public string Value;
}
