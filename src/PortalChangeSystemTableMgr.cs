/*
 * Defines the raw and parsed rows of the portal change table and a manager that loads them by id.
 * PortalChangeSystemCSV holds the columns as read. PortalChangeSystemInfo turns the Type text into
 * the Type enum, with None for unknown names, and turns the integer AbleReduceValue into a bool.
 * LoadData registers, marks the table pending, requests the document and fills
 * m_PortalChangeSystemTable in its callback. GetPortalChangeSystemData reads that table once it is
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using RennoTro;
using ZenvoMex;

public class PortalChangeSystemCSV {
    public int PortalChangeSystemId;
    public string Type;
    public int Value;
    public int AbleReduceValue;
}

public class PortalChangeSystemInfo {
    public int PortalChangeSystemId;
    public PortalChangeSystemTableMgr.Type Type;
    public int Value;
    public bool AbleReduceValue;

    public PortalChangeSystemInfo(PortalChangeSystemCSV csvinfo) {
        PortalChangeSystemId = csvinfo.PortalChangeSystemId;

        // Enum.Parse throws on a name it doesn't know, so it only runs after Utils.IsEnumParseName
        // accepts the text; otherwise Type becomes None.
        if (Utils.IsEnumParseName(typeof(PortalChangeSystemTableMgr.Type), csvinfo.Type)) {
            Type = (PortalChangeSystemTableMgr.Type)System.Enum.Parse(typeof(PortalChangeSystemTableMgr.Type), csvinfo.Type);
        }
        else {
            Type = PortalChangeSystemTableMgr.Type.None;
        }

        Value = csvinfo.Value;

        // Any value above zero becomes true; zero or a negative value becomes false.
        AbleReduceValue = csvinfo.AbleReduceValue > 0 ? true : false;

    }
}

public class PortalChangeSystemTableMgr : MonoSingleton< PortalChangeSystemTableMgr >, ILoadData
{
    public enum Type
    {
        Hp = 0,     //캐릭터 HP 변화 수치
        Time,       //남은 시간 변화 수치
        Fixed,      //거리 변화 수치
        /// <summary>
        /// Fallback for Type text that matches none of the names above.
        /// </summary>
        None
    }

    private Dictionary<int, PortalChangeSystemInfo > m_PortalChangeSystemTable;

    public override void Init()
    {
    }

    public override void Quit()
    {
    }

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.PortalChangeSystem, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.PortalChangeSystem.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive((int)DataGID.GameDataGID.PortalChangeSystem, (WWWData docs) =>
        {
            PortalChangeSystemCSV[] csvarray;

            if (GameDefine.IsTableEncodedAsJson)
            {
                csvarray = Utils.GetInstance_Docs<PortalChangeSystemCSV[]>(docs.dataString);
            }
            else
            {
                csvarray = Utils.GetInstance_Docs<PortalChangeSystemCSV[]>(docs.Lines);
            }
            
            // An empty document keeps the previous dictionary, or null.
            if (csvarray.Length > 0)
            {
                m_PortalChangeSystemTable = new Dictionary<int, PortalChangeSystemInfo>();

                for (int i = 0; i < csvarray.Length; i++)
                {
                    PortalChangeSystemCSV item = csvarray[i];

                    // Indexer assignment: a later row with the same id replaces the earlier one
                    // instead of throwing.
                    m_PortalChangeSystemTable[item.PortalChangeSystemId] = new PortalChangeSystemInfo(item);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.PortalChangeSystem.ToString()))
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.PortalChangeSystem.ToString()] = true;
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
    /// Does nothing here, so the table outlives a clear.
    /// </summary>
    public void ClearData()
    {
    }

    public PortalChangeSystemInfo GetPortalChangeSystemData(int id)
    {
        // An unknown id gives null rather than a KeyNotFoundException.
        if (m_PortalChangeSystemTable.ContainsKey(id))
        {
            return m_PortalChangeSystemTable[id];
        }

        return null;
    }
}
