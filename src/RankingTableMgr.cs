using System.Collections.Generic;
using UnityEngine;
using System;
using ZenvoMex;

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

/// <summary>
/// Parsed ranking row. Each bound has its own calc method, so one bound can be relative while the
/// other is absolute.
/// </summary>
public class RankingInfo
{
    public int RankingId;
    public RankingTableMgr.RankingType Type;
    public RankingTableMgr.RankingRewardType RankType;
    public RankingTableMgr.RankMethod RankMethod;
    public RankingTableMgr.RankMethod MinValueCalcMethod;
    public RankingTableMgr.RankMethod MaxValueCalcMethod;
    public float MinValue;
    public float MaxValue;
    public List<RankingRewawrdInfo> ListRankingReward = new List<RankingRewawrdInfo>();

    public RankingInfo(RankingCSV csvinfo)
    {
        RankingId = csvinfo.RankingId;

        // Every enum text that fails to parse becomes that enum's None instead of throwing.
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
        
        // A relative bound is stored as a fraction, so 25 becomes about 0.25 as a float. Any other
        // method keeps the number unchanged.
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
