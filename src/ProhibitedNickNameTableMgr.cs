/*
 * Loads a list of banned words, one per row of the document. GetStringContains checks whether a
 * given string contains any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using RennoTro;
using ZenvoMex;

public class ProhibitedNickNameCSV
{   
    public string words;
}

public class ProhibitedNickNameTableMgr : MonoSingleton<ProhibitedNickNameTableMgr>, ILoadData
{
    /// <summary>
    /// One entry per row, in document order; duplicates are kept.
    /// </summary>
    private List<string> m_ProhibitedNickNameTable;

    public override void Init()
    {

    }

    public override void Quit()
    {

    }

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.ProhibitedNickName, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ProhibitedNickName.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive((int)DataGID.GameDataGID.ProhibitedNickName, (WWWData docs) =>
        {
            ProhibitedNickNameCSV[] csvarray;

            if (GameDefine.IsTableEncodedAsJson)
            {
                csvarray = Utils.GetInstance_Docs<ProhibitedNickNameCSV[]>(docs.dataString);
            }
            else
            {
                csvarray = Utils.GetInstance_Docs<ProhibitedNickNameCSV[]>(docs.Lines);
            }
            
            // An empty document keeps the previous list, or null.
            if (csvarray.Length > 0)
            {
                m_ProhibitedNickNameTable = new List<string>();

                foreach (var item in csvarray)
                {                    
                    m_ProhibitedNickNameTable.Add(item.words);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.ProhibitedNickName.ToString()))
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.ProhibitedNickName.ToString()] = true;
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

    /// <summary>
    /// Uses string.Contains, an ordinal, case-sensitive substring test, and stops at the first
    /// match. The entry "abc" matches "xabcx" but not "ABC". An empty list returns false.
    /// </summary>
    public bool GetStringContains(string _str)
    {
        bool result = false;

        foreach(var item in m_ProhibitedNickNameTable)
        {
            result = _str.Contains(item);

            if(result)
            {
                break;
            }
        }

        return result;
    }

    public List<string> GetDataForUnitTesting()
    {
        return m_ProhibitedNickNameTable;
    }

    public void ClearData()
    {
        // Empties the list in place, so references from GetDataForUnitTesting see it empty too.
        m_ProhibitedNickNameTable.Clear();
    }
}
