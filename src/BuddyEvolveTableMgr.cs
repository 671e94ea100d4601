/*
 * Loads buddy evolve rows into a table keyed by BuddyEvolveStep and returns a row by its step. For
 * client versions below 4, loading is skipped entirely: the manager never registers with
 * LoadDataMgr and its table stays null.
 */
using System.Collections.Generic;
using UnityEngine;

using RennoTro;

public class BuddyEvolveTableMgr : MonoSingleton<BuddyEvolveTableMgr>, ILoadData
{
    Dictionary<int, BuddyEvolveInfo> m_buddyevolveTable;

    //###.................override
    public void LoadData()
    {
        // Returning early here also means no completion flag is created for this table.
        if (GameDefine.Version_Client < 4) {
            return;
        }
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.BuddyEvolve, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.BuddyEvolve.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1665297370, (docs) =>
        {
            BuddyEvolveCSV[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<BuddyEvolveCSV[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<BuddyEvolveCSV[]>(docs.dataString); 
            if (retInstances.Length > 0)
            {
                // Rows with the same step overwrite earlier ones, so the last one wins.
                m_buddyevolveTable = new Dictionary<int, BuddyEvolveInfo>();
                for (int count = 0; count < retInstances.Length; count++)
                {
                        m_buddyevolveTable[retInstances[count].BuddyEvolveStep] = new BuddyEvolveInfo(retInstances[count]);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.BuddyEvolve.ToString()))
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.BuddyEvolve.ToString()] = true;

        }
        );
    }

    public void BeforehandTranslate()
    {

    }

    public void SetInCludeData()
    {
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info) { }

    public void ClearData()
    {
        if (m_buddyevolveTable != null)
            m_buddyevolveTable.Clear();
    }

    public BuddyEvolveInfo GetEvolveInfobyEvolveStep(int evolveStep)
    {
        // Gives null for a step that has no row.
        if (m_buddyevolveTable.ContainsKey(evolveStep))
        {
            return m_buddyevolveTable[evolveStep];
        }
        return null;
    }
}
