/*
 * Loads the achievement table and answers lookups by the row index. Only rows whose buildtype is 1
 * are kept. Progress goes out through NativeHelperContainer.achievementHelper:
 * UpdateAchieveProgress sends one achievement, and CheckAchieveMentComplete replays every
 * already-satisfied achievement once, guarded by a stored flag. Every lookup needs LoadData's
 * callback to have run first, because the table is created only there.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Linq;
using RennoTro;

public class AchievementTableMgr : MonoSingleton<AchievementTableMgr>, ILoadData {
    /// <summary>
    /// Keyed by the row's index column. CheckAchieveMentComplete also treats these keys as quest
    /// ids.
    /// </summary>
    Dictionary<int, AchievementInfo> m_achievementTable;

    public bool isUnitTesting = false;

    //###.................init
    public override void Init() {
    }

    public override void Quit() {
    }

    //###.................override
    public void LoadData() {
        // Registers with LoadDataMgr and marks this document not complete before the request, so
        // the flag stays false while the callback is pending.
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Achievement, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Achievement.ToString ()] = false;

        // The callback parses the rows from text lines or from a JSON string, depending on
        // GameDefine.IsTableEncodedAsJson.
        WWWData.RequestReadFromGoogleDrive(1548510638, (docs) => {
            AchievementCSV[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<AchievementCSV[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<AchievementCSV[]>(docs.dataString);
            // When no rows come back, the table is not rebuilt and stays null on a first load, yet
            // the completion flag below is still set.
            if (retInstances.Length > 0) {
                // A fresh dictionary is built on each load. Rows sharing an index overwrite
                // earlier ones, so the last one wins.
                m_achievementTable = new Dictionary<int, AchievementInfo>();
                foreach (AchievementCSV ca in retInstances) {
                    //업적 csv 타입
                    if(ca.buildtype == 1)
                        m_achievementTable[ca.index] = new AchievementInfo(ca);
                }
            }

            // The flag is set to true only if its key is still present in m_DocsLoadComplete.
            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey (DataGID.GameDataGID.Achievement.ToString ()))
                    LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Achievement.ToString ()] = true;
            }
        );
    }

    public void ClearData() {
        m_achievementTable.Clear ();
    }
    public Dictionary<int, AchievementInfo> GetAchievementTable()
    {
        return m_achievementTable;
    }
    public AchievementInfo GetAchievementInfo(int id)
    {
        // An unknown id gives null rather than an exception.
        if (m_achievementTable.ContainsKey(id)) {
            return m_achievementTable[id];
        }

        return null;
    }

    public void BeforehandTranslate() {
    }

    public void SetInCludeData()
    {

    }

	public void SetGameEvent(CustomNetwork.GameEventInfo info) { }

    public void UpdateAchieveProgress(int questId)
    {
        // Looks up the row by table index and sends its AchievementId with its GpgsXp value.
        AchievementInfo info = AchievementTableMgr.instance.GetAchievementInfo(questId);
        if (info != null) {
           NativeHelperContainer.achievementHelper.SendAchieveProgress(info.AchievementId, info.GpgsXp);
        }
    }


    public void CheckAchieveMentComplete()
    {
        // The stored flag reads -1 until this method has run once. It is set to 1 after the loop,
        // so later calls do nothing.
        if (UTIL.PreGetIntWithDecrypt("LoadGoogleAchieve", -1) == -1) {
            // The keys are copied to a list and each one is used as a quest id. Keys with no quest
            // row are skipped.
            List<int> keys = m_achievementTable.Keys.ToList();
            for (int i = 0; i < keys.Count; i++) {
                QuestInfo info = QuestTableMgr.instance.GetQuestInfo(keys[i]);
                if (info != null) {
                    // Episode-type achievements count as done when the stored quest progress
                    // reaches the postcondition value. For example, progress 5 against a value of
                    // 5 sends; progress 4 does not.
                    if (info.Postcondition.Type == QuestTableMgr.PostconditionType.Achieve_Episode) {
                        PlayerData.UserQuest data = PlayerData.instance.GetQuestData(info.Id);
                        if (data != null && data.Value >= info.Postcondition.Value) {
                            UpdateAchieveProgress(keys[i]);
                        }
                    } else {
                        // Every other quest type counts as done only once the quest is cleared.
                        if (PlayerData.instance.IsClearQuest(keys[i])) {
                            UpdateAchieveProgress(keys[i]);
                        }
                    }
                }
            }
            UTIL.PreSetIntWithEncrypt("LoadGoogleAchieve", 1);
        }
    }
}
