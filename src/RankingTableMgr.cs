/*
 * Loads ranking definitions and ranking rewards as two documents and links rewards to rankings.
 * RankingInfo turns text columns into enums, with None for unknown names. When a value's calc
 * method is Relative, it scales MinValue and MaxValue by 0.01. LoadData marks both tables pending
 * and sends both requests; each callback fills its own dictionary and sets its own flag.
 * SetInCludeData, which needs both loaded, attaches reward lists by RankingId.
 * GetRankingInfoByType filters rankings by ranking type and reward type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ZenvoMex;
using RennoTro;

/// <summary>
/// Raw ranking row; the enum columns come as text and MinValue and MaxValue as integers.
/// </summary>
public class RankingCSV
{
    public int RankingId;          
    public string Type;
    public string RankType;        
    public string RankMethod;      
    public string MinValueCalcMethod;
    public string MaxValueCalcMethod;
    public int MinValue;
    public int MaxValue;    
}

public class RankingInfo
{
    public int RankingId;
    public RankingTableMgr.RankingType Type;
    public RankingTableMgr.RankingRewardType RankType;
    public RankingTableMgr.RankMethod RankMethod;
    public RankingTableMgr.RankMethod MinValueCalcMethod;
    public RankingTableMgr.RankMethod MaxValueCalcMethod;
    /// <summary>
    /// Float because a Relative value is scaled to a fraction.
    /// </summary>
    public float MinValue;
    public float MaxValue;
    public List<RankingRewawrdInfo> ListRankingReward = new List<RankingRewawrdInfo>();

    public RankingInfo(RankingCSV csvinfo)
    {
        RankingId = csvinfo.RankingId;

        if(Utils.IsEnumParseName(typeof(RankingTableMgr.RankingType), csvinfo.Type))
        {
            Type = (RankingTableMgr.RankingType)System.Enum.Parse(typeof(RankingTableMgr.RankingType), csvinfo.Type);
        }
        else
        {
            Type = RankingTableMgr.RankingType.None;
        }

        if (Utils.IsEnumParseName(typeof(RankingTableMgr.RankingRewardType), csvinfo.RankType))
        {
            RankType = (RankingTableMgr.RankingRewardType)System.Enum.Parse(typeof(RankingTableMgr.RankingRewardType), csvinfo.RankType);
        }
        else
        {
            RankType = RankingTableMgr.RankingRewardType.None;
        }

        if (Utils.IsEnumParseName(typeof(RankingTableMgr.RankMethod), csvinfo.RankMethod))
        {
            RankMethod = (RankingTableMgr.RankMethod)System.Enum.Parse(typeof(RankingTableMgr.RankMethod), csvinfo.RankMethod);
        }
        else
        {
            RankMethod = RankingTableMgr.RankMethod.None;
        }

        if (Utils.IsEnumParseName(typeof(RankingTableMgr.RankMethod), csvinfo.MinValueCalcMethod))
        {
            MinValueCalcMethod = (RankingTableMgr.RankMethod)System.Enum.Parse(typeof(RankingTableMgr.RankMethod), csvinfo.MinValueCalcMethod);
        }
        else
        {
            MinValueCalcMethod = RankingTableMgr.RankMethod.None;
        }

        if (Utils.IsEnumParseName(typeof(RankingTableMgr.RankMethod), csvinfo.MaxValueCalcMethod))
        {
            MaxValueCalcMethod = (RankingTableMgr.RankMethod)System.Enum.Parse(typeof(RankingTableMgr.RankMethod), csvinfo.MaxValueCalcMethod);
        }
        else
        {
            MaxValueCalcMethod = RankingTableMgr.RankMethod.None;
        }
        
        // Relative scales by 0.01, so 25 becomes 0.25; Absolute or None keep the integer, so 25
        // stays 25.0. Each bound uses its own calc method.
        MinValue = MinValueCalcMethod == RankingTableMgr.RankMethod.Relative ? ((float)csvinfo.MinValue * 0.01f) : csvinfo.MinValue;
        MaxValue = MaxValueCalcMethod == RankingTableMgr.RankMethod.Relative ? ((float)csvinfo.MaxValue * 0.01f) : csvinfo.MaxValue;
    }
}

public class RankingRewawrdInfo
{
    public int RankingId;        
    public int ItemId;
    public int Number;
}

public class RankingTableMgr : MonoSingleton<RankingTableMgr>, ILoadData
{
    public enum RankingRewardType
    {
        Daily,
        Weekly,

        None
    }
    public enum RankingType
    {
        Total,
        Friend,

        None
    }

    public enum RankMethod
    {
        Absolute,
        Relative,
        None
    }

    /// <summary>
    /// RankingId to that ranking's reward rows, built by SetRankingRewardData.
    /// </summary>
    Dictionary<int, List<RankingRewawrdInfo>> m_rankingRewardTable;
    Dictionary<int, RankingInfo> m_rankingTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Ranking, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Ranking.ToString()] = false;
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.RankingReward.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.Ranking, (WWWData docs) =>
        {
            RankingCSV[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<RankingCSV[]>(docs.dataString) : Utils.GetInstance_Docs<RankingCSV[]>(docs.Lines);

            // An empty document keeps the previous dictionary, or null.
            if (results.Length > 0)
            {
                m_rankingTable = new Dictionary<int, RankingInfo>();
                foreach (RankingCSV info in results)
                {
                    // A later row with the same RankingId replaces the earlier one.
                    m_rankingTable[info.RankingId] = new RankingInfo(info);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Ranking.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Ranking.ToString()] = true;
            }
        });

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.RankingReward, (WWWData docs) =>
        {
            RankingRewawrdInfo[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<RankingRewawrdInfo[]>(docs.dataString) : Utils.GetInstance_Docs<RankingRewawrdInfo[]>(docs.Lines);

            // SetRankingRewardData reads infos[0], so an empty array is kept from it.
            if (results.Length > 0)
            {
                m_rankingRewardTable = SetRankingRewardData(results);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.RankingReward.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.RankingReward.ToString()] = true;
            }
        });
    }

    /// <summary>
    /// RankingId 별로 정렬되어 있다는 전제하에 동작
    /// </summary>
    Dictionary<int, List<RankingRewawrdInfo>> SetRankingRewardData(RankingRewawrdInfo[] infos)
    {
        // RankingIds 1,1,2 give {1:[r0,r1], 2:[r2]}. If 1 came back after 2, a new group 1 would
        // replace the first. The array must not be empty.
        List<RankingRewawrdInfo> rewardData = new List<RankingRewawrdInfo>();
        Dictionary<int, List<RankingRewawrdInfo>> data = new Dictionary<int, List<RankingRewawrdInfo>>();

        int key = infos[0].RankingId;

        for (int i = 0; i < infos.Length; i++)
        {
            RankingRewawrdInfo info = infos[i];
            rewardData.Add(info);

            // The first test short-circuits, so infos[i + 1] is never read past the end.
            if (infos.Length - 1 == i || infos[i + 1].RankingId != key)
            {
                //해당랭킹 정보 set
                data[key] = rewardData;
                //다음 랭킹 정보 set
                if (infos.Length > i + 1)
                {
                    rewardData = new List<RankingRewawrdInfo>();
                    key = infos[i + 1].RankingId;
                }
            }
        }

        return data;
    }

    public void BeforehandTranslate()
    {

    }

    public void SetInCludeData()
    {
        // Rankings with no reward rows keep the empty list they were built with.
        foreach (int rankingId in m_rankingRewardTable.Keys)
        {
            if (m_rankingTable.ContainsKey(rankingId) == true)
            {
                // Shares the reward table's list object instead of copying it.
                m_rankingTable[rankingId].ListRankingReward = m_rankingRewardTable[rankingId];
            }
            else
            {
                // Only logs; the unmatched group stays in m_rankingRewardTable.
                CLog.Log("Not Exist RankingId : " + rankingId);
            }
        }
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {

    }

    /// <summary>
    /// Both values must match, so rankings whose text didn't parse are only found by passing None.
    /// </summary>
    public List<RankingInfo> GetRankingInfoByType(RankingType type, RankingRewardType RewardType)
    {
        List<RankingInfo> result = new List<RankingInfo>();

        foreach (RankingInfo info in m_rankingTable.Values)
        {
            if (info.Type == type && info.RankType == RewardType)
            {
                result.Add(info);
            }
        }
        return result;
    }

    //For Unit Testing
    public Dictionary<int, List<RankingRewawrdInfo>> GetRankingRewardTable()
    {
        return m_rankingRewardTable;
    }
    public Dictionary<int, RankingInfo> GetRankingTable()
    {
        return m_rankingTable;
    }

    public void ClearData()
    {
        // Empties both dictionaries in place, so references returned by the getters see them empty
        // as well.
        m_rankingRewardTable.Clear();
        m_rankingTable.Clear();
    }

}
