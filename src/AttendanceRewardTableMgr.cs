/*
 * Loads attendance reward rows and groups them into one list per AttendanceRewawrd_Type. Its
 * queries filter a type's list by AttendanceId and then by Step. LoadData registers with
 * LoadDataMgr and fills the table in the request callback; every getter reads that table, so each
 * depends on the callback having run. GetAttendanceRewardTotalStep returns a step count only when
 * enough rows exist to cover it.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using RennoTro;

public class AttendanceRewardTableMgr : MonoSingleton<AttendanceRewardTableMgr>, ILoadData
{
    public enum AttendanceRewawrd_Type
    {
        /// <summary>
        /// Members count up from 1: Day25 is 1, Day7 2, Day28 3, None 4 and MAX 5.
        /// GetAttendanceRewardInfo casts a plain int to these values.
        /// </summary>
        Day25 = 0x00000001,
        Day7,
        Day28,
        None,
        MAX,
    }

    /// <summary>
    /// Each list holds one consecutive run of rows that share the same Type, in sheet order.
    /// </summary>
    Dictionary<AttendanceRewardTableMgr.AttendanceRewawrd_Type, List<AttendanceRewardInfo>> m_attendanceRewardTable;

    //###.................init
    public override void Init()
    {
    }

    public override void Quit()
    {
    }

    //###.................override
    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.AttendanceReward, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.AttendanceReward.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(112512573, (docs) =>
        {
            AttendanceRewardCSV[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<AttendanceRewardCSV[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<AttendanceRewardCSV[]>(docs.dataString); 
            // An empty result keeps the previous table and still sets the completion flag below.
            if (retInstances.Length > 0)
            {
                m_attendanceRewardTable = SetAttendanceRewardData(retInstances);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.AttendanceReward.ToString()))
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.AttendanceReward.ToString()] = true;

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

    private Dictionary<AttendanceRewawrd_Type, List<AttendanceRewardInfo>> SetAttendanceRewardData(AttendanceRewardCSV[] infos)
    {
        List<AttendanceRewardInfo> item = new List<AttendanceRewardInfo>();
        Dictionary<AttendanceRewawrd_Type, List<AttendanceRewardInfo>> dict = new Dictionary<AttendanceRewawrd_Type, List<AttendanceRewardInfo>>();
        // Reads the first row, so infos must be non-empty; LoadData calls this only when rows
        // exist.
        string cur_Id = infos[0].Type;
        for (int count = 0; count < infos.Length; count++)
        {
            AttendanceRewardInfo info = new AttendanceRewardInfo(infos[count]);
            item.Add(info);
            // A run ends at the last row or where the next row's Type string differs. For example,
            // Day7, Day7, Day28 gives Day7 with two rows and Day28 with one.
            if ((infos.Length - 1 == count) || (infos[count + 1].Type != cur_Id))
            {
                // Keyed by the parsed type of the run's last row. A type that reappears later in a
                // separate run replaces the earlier list, and names that fail to parse land under
                // None.
                dict[info.Type] = item;
                if (infos.Length > count + 1)
                {
                    item = new List<AttendanceRewardInfo>();
                    cur_Id = infos[count + 1].Type;
                }
            }
        }
        return dict;
    }

    public List<AttendanceRewardInfo> GetAttendanceRewardList(AttendanceRewardTableMgr.AttendanceRewawrd_Type type)
    {
        List<AttendanceRewardInfo> ret = new List<AttendanceRewardInfo>();
        // Returns the stored list itself when present, otherwise a new empty list, so callers
        // never get null for a missing type.
        if (m_attendanceRewardTable.ContainsKey(type))
            ret = m_attendanceRewardTable[type];
        return ret;
    }

    public AttendanceRewardInfo GetAttendanceRewardInfo(int id, int step, int attendanceId = 1)
    {
        List<AttendanceRewardInfo> info = GetAttendanceRewardInfoList((AttendanceRewardTableMgr.AttendanceRewawrd_Type)id, attendanceId);
        // Gives null when no row in the filtered list has that step.
        return info.Find(item => item.Step == step);
    }

    public List<AttendanceRewardInfo> GetAttendanceRewardInfoList(AttendanceRewardTableMgr.AttendanceRewawrd_Type type, int attendanceId)
    {
        List<AttendanceRewardInfo> info = GetAttendanceRewardList(type);
        return info.FindAll(item => item.AttendanceId == attendanceId);
    }

    public int GetAttendanceRewardTotalStep(AttendanceRewawrd_Type type, int attendanceId = 1)
    {
        List<AttendanceRewardInfo> info = GetAttendanceRewardInfoList(type, attendanceId);
        if (info.Count > 0) {
            // Uses the first row's TotalStep. For example, TotalStep 7 with only 5 rows logs a
            // message and returns 0, while 7 or more rows returns 7. No rows at all also returns
            // 0.
            if (info.Count < info[0].TotalStep) {
                CLog.Log(string.Format("not enough AttendanceReward ItemCount TotalStep {0}, ItemCount {1}", info[0].TotalStep, info.Count));
            } else {
                return info[0].TotalStep;
            }
        }
        return 0;
    }

    public Dictionary<AttendanceRewardTableMgr.AttendanceRewawrd_Type, List<AttendanceRewardInfo>> GetDataForUnitTesting()
    {
        return m_attendanceRewardTable;
    }

    public void ClearData()
    {
        // Skips the clear when the table was never built.
        if (m_attendanceRewardTable != null)
            m_attendanceRewardTable.Clear();
    }
}
