/*
 * Turns one ranking table row into a typed RankingInfo. The constructor copies ids, names and
 * per-user board limits directly, converts the start and end time columns to long values, and maps
 * three text columns onto RankingTableMgr enums, using None for any text that is not a defined
 * member name.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class RankingInfo
{
    public int RankingId;
    public string Name;
    public RankingTableMgr.RankingType Type;
    public RankingTableMgr.RankingRewardType RankType;
    public long StartTime;
    public long EndTime;
    public int KeyId;
    public RankingTableMgr.RankMethod RankMethod;
    public int MaxBoardCountPerDailyUser;
    public int MaxBoardCountPerUser;
    public int TargetId;
    public string PopupUI;
    public string ViewPrefab;
    /// <summary>
    /// The constructor does not set this list, so it stays null until other code assigns it.
    /// </summary>
    public List<RankingRewawrdInfo> ListRankingReward;

    public RankingInfo(RankingCSV csvinfo)
    {
        CLog.Assert(csvinfo != null);

        RankingId = csvinfo.RankingId;
        Name = csvinfo.Name;
        KeyId = csvinfo.KeyId;
        ViewPrefab = csvinfo.ViewPrefab;
        PopupUI = csvinfo.PopupUI;

        StartTime = csvinfo.StartTime.ConvertToLong();
        EndTime = csvinfo.EndTime.ConvertToLong();

        // With a string argument Enum.IsDefined matches member names exactly and case-sensitively,
        // so a numeric string or different casing falls to None instead of being parsed.
        if (System.Enum.IsDefined(typeof(RankingTableMgr.RankingType), csvinfo.Type) == true)
        {
            Type = (RankingTableMgr.RankingType)System.Enum.Parse(typeof(RankingTableMgr.RankingType), csvinfo.Type);
        }
        else
        {
            Type = RankingTableMgr.RankingType.None;
        }

        if (System.Enum.IsDefined(typeof(RankingTableMgr.RankMethod), csvinfo.RankMethod) == true)
        {
            RankMethod = (RankingTableMgr.RankMethod)System.Enum.Parse(typeof(RankingTableMgr.RankMethod), csvinfo.RankMethod);
        }
        else
        {
            RankMethod = RankingTableMgr.RankMethod.None;
        }

        if (System.Enum.IsDefined(typeof(RankingTableMgr.RankingRewardType), csvinfo.RankType) == true)
        {
            RankType = (RankingTableMgr.RankingRewardType)System.Enum.Parse(typeof(RankingTableMgr.RankingRewardType), csvinfo.RankType);
        }
        else
        {
            RankType = RankingTableMgr.RankingRewardType.None;
        }

        MaxBoardCountPerDailyUser = csvinfo.MaxBoardCountPerDailyUser;
        MaxBoardCountPerUser = csvinfo.MaxBoardCountPerUser;
        TargetId = csvinfo.TargetId;
    }
}
