/*
 * Loads tutorial steps and groups them by quest, so a step can be found by quest id and step
 * number. The load callback passes parsed TutorialCSV rows to SetTutorialData, which turns each
 * one into a TutorialInfo and collects consecutive rows with the same QuestId into one list.
 * BeforehandTranslate swaps in localized text per quest and step, and GetInProgressTutorialId
 * finds the first tutorial quest the player has not cleared.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class TutorialCSV
{
    public int QuestId;
    public int Step;
    public string Action;
    public string UIStageName;
    public string ActivateObjectName;
    public string DeactivateObjectNameWhenStepUpToNext;
    public string TextObjectName;
    public string Text;
    public int IsInGameInputBlocked;
    public int IsButtonBlocked;
    public string AllowableButtonStage;
    public string AllowableButtonName;
    public string WaitingListenerEvent;
    public string Target;
    public string Pause;
    public string ListenerTrigger;
    public string PatternName;
    public int IsInGameLast;
    public int IsLast;
}

public class TutorialInfo
{
    public int QuestId;
    public int Step;
    public TutorialTableMgr.ActionType Action;
    public string UIStageName;
    public string ActivateObjectName;
    public string DeactivateObjectNameWhenStepUpToNext;
    public string TextObjectName;
    public string Text;
    public bool IsInGameInputBlocked;
    public bool IsButtonBlocked;
    public string AllowableButtonStage;
    public string AllowableButtonName;
    public string WaitingListenerEvent;
    public string Target;
    public TutorialTableMgr.PauseType Pause;
    public string ListenerTrigger;
    public bool IsInGameLast;
    public bool IsLast;

    public string PatternName;
    /// <summary>
    /// The constructor always sets this to false; it is not read from the sheet.
    /// </summary>
    public bool IsBeginning;

    public TutorialInfo(TutorialCSV csvinfo)
    {
        QuestId = csvinfo.QuestId;
        Step = csvinfo.Step;

        // Action and Pause fall back to None when the text is not accepted as a member name.
        if (Utils.IsEnumParseName(typeof(TutorialTableMgr.ActionType), csvinfo.Action) == true)
        {
            Action = (TutorialTableMgr.ActionType)System.Enum.Parse(typeof(TutorialTableMgr.ActionType), csvinfo.Action);
        }
        else
        {
            Action = TutorialTableMgr.ActionType.None;
        }

        if (Utils.IsEnumParseName(typeof(TutorialTableMgr.PauseType), csvinfo.Pause) == true)
        {
            Pause = (TutorialTableMgr.PauseType)System.Enum.Parse(typeof(TutorialTableMgr.PauseType), csvinfo.Pause);
        }
        else
        {
            Pause = TutorialTableMgr.PauseType.None;
        }

        UIStageName = csvinfo.UIStageName;
        ActivateObjectName = csvinfo.ActivateObjectName;
        DeactivateObjectNameWhenStepUpToNext = csvinfo.DeactivateObjectNameWhenStepUpToNext;
        TextObjectName = csvinfo.TextObjectName;
        Text = csvinfo.Text;
        // Any nonzero integer counts as true, so 2 behaves like 1.
        IsInGameInputBlocked = (csvinfo.IsInGameInputBlocked == 0) ? false : true;
        IsButtonBlocked = (csvinfo.IsButtonBlocked == 0) ? false : true;
        AllowableButtonStage = csvinfo.AllowableButtonStage;
        AllowableButtonName = csvinfo.AllowableButtonName;

        PatternName = csvinfo.PatternName;

        IsLast = (csvinfo.IsLast == 0) ? false : true;
        IsInGameLast = (csvinfo.IsInGameLast == 0) ? false : true;
        WaitingListenerEvent = csvinfo.WaitingListenerEvent;
        Target = csvinfo.Target;
        ListenerTrigger = csvinfo.ListenerTrigger;

        IsBeginning = false;
    }
}

public class TutorialTableMgr : MonoSingleton<TutorialTableMgr>, ILoadData
{
    public enum ActionType
    {
        None,
        GoToInGameTutorial,
        ClickScreen,
        WaitForListenerEvent,
        WaitForSeconds,
    }

    public enum PauseType
    {
        None,
        Pause,
        UnPause
    }



    /// <summary>
    /// Maps QuestId to that quest's steps in sheet order; it stays null until a non-empty load
    /// completes.
    /// </summary>
    Dictionary<int, List<TutorialInfo>> m_tutorialTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Tutorial, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Tutorial.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.Tutorial, (WWWData docs) =>
        {
            TutorialCSV[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<TutorialCSV[]>(docs.dataString) : Utils.GetInstance_Docs<TutorialCSV[]>(docs.Lines);

            // An empty result leaves the previous table, or null, in place; SetTutorialData needs
            // at least one row.
            if (results.Length > 0)
            {
                m_tutorialTable = SetTutorialData(results);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Tutorial.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Tutorial.ToString()] = true;
            }
        });
    }

    public void BeforehandTranslate()
    {
        foreach(List<TutorialInfo> list in m_tutorialTable.Values)
        {
            foreach(TutorialInfo info in list)
            {
                // Translations are looked up by quest id and step; an empty string keeps the sheet
                // text.
                var text = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.TutorialText, info.QuestId, info.Step);
                if (text != string.Empty)
                {
                    info.Text = text;
                }
            }
        }
    }

    public void SetInCludeData()
    {

    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {

    }

    Dictionary<int, List<TutorialInfo>> SetTutorialData(TutorialCSV[] infos)
    {
        // The current group's list and key start from the first row. A new list is created for
        // each following group, so the stored lists are not shared.
        List<TutorialInfo> tutoList = new List<TutorialInfo>();
        Dictionary<int, List<TutorialInfo>> data = new Dictionary<int, List<TutorialInfo>>();

        int key = infos[0].QuestId;

        for (int i = 0; i < infos.Length; i++)
        {
            TutorialInfo info = new TutorialInfo(infos[i]);

            tutoList.Add(info);

            // Groups end at the last row or when the next row's QuestId differs. Rows (1,1),
            // (1,2), (2,1) give 1 → [step 1, step 2] and 2 → [step 1]. A quest that appears again
            // after another quest replaces its earlier list, and steps stay in sheet order rather
            // than being sorted.
            if (infos.Length - 1 == i || infos[i + 1].QuestId != key)
            {
                //해당 튜토리얼 set
                data[key] = tutoList;
                //다음 튜토리얼 set
                if (infos.Length > i + 1)
                {
                    tutoList = new List<TutorialInfo>();
                    key = infos[i + 1].QuestId;
                }
            }
        }

        return data;
    }

    public TutorialInfo GetTutorialInfo(int questid, int step)
    {
        if (m_tutorialTable.ContainsKey(questid) == false)
        {
            return null;
        }

        // Unknown quests already returned null above. Here Find returns the first step with a
        // matching number, or null when none matches.
        List<TutorialInfo> infoList = m_tutorialTable[questid];
        return infoList.Find(item => item.Step == step);

    }

    public int GetInProgressTutorialId()
    {
        // Returns the first tutorial quest, in the order QuestTableMgr lists them, that PlayerData
        // reports as not cleared; returns 0 when all are cleared or there are none.
        List<QuestInfo> ids = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Tutorial);

        for (int i=0; i<ids.Count; ++i)
        {
            if(PlayerData.instance.IsClearQuest(ids[i].Id) == false)
            {
                return ids[i].Id;
            }
        }
        return 0;
    }

    public Dictionary<int, List<TutorialInfo>> GetDataForUnitTesting()
    {
        // Returns the live dictionary, not a copy.
        return m_tutorialTable;
    }

    public void ClearData()
    {
        m_tutorialTable.Clear();
    }

}
