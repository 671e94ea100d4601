/*
 * Loads the player level-up table in the background and answers lookups by level or by experience
 * total. LoadData registers with LoadDataMgr and marks the table pending. Its callback parses the
 * document as JSON text or as lines, depending on GameDefine.IsTableEncodedAsJson, builds
 * PlayerLevelUpInfo rows and then marks the table complete. The lookups read
 * m_playerLevelUpInfoTable, which is still null until a non-empty document has arrived, so they
 * belong after loading. Level 1 has a built-in entry that needs zero experience.
 */
using System.Collections.Generic;
using UnityEngine;
using RennoTro;
using ZenvoMex;


public class PlayerLevelUpInfoTableMgr : MonoSingleton< PlayerLevelUpInfoTableMgr > , ILoadData
{
    /// <summary>
    /// Rows in document order; GetPlayerLevelInfoFromExp treats neighbouring rows as ascending Exp
    /// thresholds, so the document has to list levels that way.
    /// </summary>
    private List<PlayerLevelUpInfo> m_playerLevelUpInfoTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.PlayerLevelUpInfo, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.PlayerLevelUpInfo.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive((int)DataGID.GameDataGID.PlayerLevelUpInfo, (WWWData docs) =>
        {
            PlayerLevelUpInfoCSV[] csvarray;

            if (GameDefine.IsTableEncodedAsJson)
            {
                csvarray = Utils.GetInstance_Docs<PlayerLevelUpInfoCSV[]>(docs.dataString);
            }
            else
            {
                csvarray = Utils.GetInstance_Docs<PlayerLevelUpInfoCSV[]>(docs.Lines);
            }
            
            // An empty document keeps the previous list, or null, but the flag below is still set
            // to true.
            if (csvarray.Length > 0)
            {
                m_playerLevelUpInfoTable = new List< PlayerLevelUpInfo >();

                foreach (var item in csvarray)
                {
                    m_playerLevelUpInfoTable.Add(new PlayerLevelUpInfo(item));
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.PlayerLevelUpInfo.ToString()))
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.PlayerLevelUpInfo.ToString()] = true;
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

    // Public 퍼블릭

    // 나의 레벨 필요 경험치 대비 현재 경험치 비율
    public float GetPlayerNeedToLevelUpExpPer(int level, int exp)
    {
        float levelUpPer = 0f;

        PlayerLevelUpInfo playerLevelUpNeedInfo = GetPlayerLevelInfoFromLevel(level);

        if (playerLevelUpNeedInfo == null || playerLevelUpNeedInfo.Exp == 0)
        {
            return 0;
        }

        // The float cast avoids integer division: level row Exp 200 and exp 50 give 0.25, where 50
        // / 200 in integers would give 0.
        levelUpPer = (float)exp / playerLevelUpNeedInfo.Exp;

        return levelUpPer;
    }


    // Get 겟함수

    public PlayerLevelUpInfo GetPlayerLevelInfoFromLevel(int level)
    {
        PlayerLevelUpInfo playerLevelUpInfo = new PlayerLevelUpInfo();

        // Level 1 is answered without reading the table; with Exp 0 it makes
        // GetPlayerNeedToLevelUpExpPer return 0.
        if (level == 1)
        {
            playerLevelUpInfo.Level = 1;
            playerLevelUpInfo.Exp = 0;
            return playerLevelUpInfo;
        }        

        playerLevelUpInfo = m_playerLevelUpInfoTable.Find(item => item.Level == level);

        if (playerLevelUpInfo == null)
        {
            CLog.Log("PlayerLevelUpInfoTableMgr, GetPlayerLevelInfoFromLevel : Null PlayerNeedForLevelUpData Input Level : " + level);
        }

        return playerLevelUpInfo;
    }

    public PlayerLevelUpInfo GetPlayerLevelInfoFromExp(int exp)
    {
        PlayerLevelUpInfo playerLevelUpInfo = new PlayerLevelUpInfo();

        // Below the first row's threshold the player counts as level 1, and Exp carries the given
        // exp itself rather than a threshold.
        if (exp < m_playerLevelUpInfoTable[0].Exp)
        {
            playerLevelUpInfo.Level = 1;
            playerLevelUpInfo.Exp = exp;
            return playerLevelUpInfo;
        }

        // Returns the table's own row i when exp lies in [row i Exp, row i+1 Exp). With rows Exp
        // 100, 300, 600 for levels 2 to 4: exp 50 gives level 1, exp 150 gives the level 2 row,
        // and exp 700 falls through to the code below.
        for(int i =0;i< m_playerLevelUpInfoTable.Count-1; i++)
        {
            if (exp >= m_playerLevelUpInfoTable[i].Exp && exp < m_playerLevelUpInfoTable[i + 1].Exp)
            {
                return m_playerLevelUpInfoTable[i];
            }
        }

        // At or past the last threshold the result is a new object with the last row's Level and
        // Exp 0.
        playerLevelUpInfo.Level = m_playerLevelUpInfoTable[m_playerLevelUpInfoTable.Count-1].Level;
        playerLevelUpInfo.Exp = 0;
        return playerLevelUpInfo;
    }

    /// <summary>
    /// No level 1 special case here; returns null when no row has that level.
    /// </summary>
    public List<PlayerLevelUpRewardInfo> GetPlayerLevelUpRewardList(int level)
    {
        PlayerLevelUpInfo playerLevelUpInfo = m_playerLevelUpInfoTable.Find(item => item.Level == level);

        if (playerLevelUpInfo == null)
        {
            return null;
        }

        return playerLevelUpInfo.LevelUpReward;
    }

    // 디버그	
    public List<PlayerLevelUpInfo> GetDataForUnitTesting()
    {
        return m_playerLevelUpInfoTable;
    }

    // 클리어
    public void ClearData()
    {
        if (m_playerLevelUpInfoTable != null)
            m_playerLevelUpInfoTable.Clear();
    }

}
