/*
 * Turns one raw attendance reward row into a typed record. The Type string becomes an
 * AttendanceRewawrd_Type member, falling back to None when it names no member, and IsGacha becomes
 * a bool.
 */
using UnityEngine;

public class AttendanceRewardInfo
{
    public AttendanceRewardTableMgr.AttendanceRewawrd_Type Type;
    public int AttendanceId = 0;
    public int TotalStep = 0;
    public int Step = 0;
    public int ItemId = 0;
    public int Value = 0;
    public bool IsGacha = false;
    public AttendanceRewardInfo(AttendanceRewardCSV csvinfo)
    {
        if (ZenvoMex.Utils.IsEnumParseName(typeof(AttendanceRewardTableMgr.AttendanceRewawrd_Type), csvinfo.Type))
            Type = (AttendanceRewardTableMgr.AttendanceRewawrd_Type)System.Enum.Parse(typeof(AttendanceRewardTableMgr.AttendanceRewawrd_Type), csvinfo.Type);
        else
            Type = AttendanceRewardTableMgr.AttendanceRewawrd_Type.None;
        AttendanceId = csvinfo.AttendanceId;
        TotalStep = csvinfo.TotalStep;
        Step = csvinfo.Step;
        ItemId = csvinfo.ItemId;
        Value = csvinfo.Value;
        // Only the value 1 gives true; 0, 2 or any other value gives false.
        IsGacha = csvinfo.IsGacha == 1 ? true : false;
    }
}
