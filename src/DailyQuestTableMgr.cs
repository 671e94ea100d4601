/*
 * Turns daily quest sheet rows into DailyQuestInfo objects keyed by Id. DailyQuestCSV holds the
 * raw text fields, and DailyQuestInfo converts the date and the quest id list. DailyQuestTableMgr
 * registers with LoadDataMgr and requests the sheet. Its asynchronous callback fills the table and
 * then marks the DailyQuest entry complete.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using static CustomNetwork;
using ZenvoMex;


public class DailyQuestCSV
{
    public int Id;
    public string Date;

    public string QuestIds;
}


public class DailyQuestInfo
{
    public int Id;
    public DateTime Date;
    public int[] QuestIds;

    public DailyQuestInfo(DailyQuestCSV csvinfo)
    {
        Id = csvinfo.Id;
        // Convert.ToDateTime parses with the current culture. A null string gives
        // DateTime.MinValue, and text it can't parse throws, which ends the load callback before
        // the completion flag is set.
        Date = Convert.ToDateTime(csvinfo.Date);
        QuestIds = Utils.ConvertToIntList(csvinfo.QuestIds);
    }
}



public class DailyQuestTableMgr : RennoTro.MonoSingleton<DailyQuestTableMgr>, ILoadData
{
    private Dictionary<int, DailyQuestInfo> m_dailyQuestTable = null;

    public DailyQuestTableMgr()
    { }

    public override void Init()
    { }

    public override void Quit()
    { }

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.DailyQuest, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.DailyQuest.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive(604502881, delegate (WWWData docs)
        {
            DailyQuestCSV[] infos = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<DailyQuestCSV[]>(docs.dataString) : Utils.GetInstance_Docs<DailyQuestCSV[]>(docs.Lines);
            if (infos.Length > 0)
            {
                m_dailyQuestTable = new Dictionary<int, DailyQuestInfo>();
                foreach (var info in infos)
                {
                    // Rows that share an Id keep only the last one.
                    m_dailyQuestTable[info.Id] = new DailyQuestInfo(info);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.DailyQuest.ToString()) == true)
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.DailyQuest.ToString()] = true;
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

    #region UnitTesting

    public Dictionary<int, DailyQuestInfo> GetDataForUnitTesting()
    {
        // Returns the live table itself, or null before any non-empty load.
        return m_dailyQuestTable;
    }

    #endregion

    #region ClearData

    public void ClearData()
    {
        if (m_dailyQuestTable != null)
            m_dailyQuestTable.Clear();
    }

    #endregion
}
