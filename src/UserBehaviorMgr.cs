/*
 * Progress is one record per quest id. Count and the completion helpers change a record through
 * Reach, which recomputes success and queues the record at most once. SendPending gives a copy of
 * the queue to PlayerDataMgr.UpdateQuest and clears the queue. Records come from the quest table
 * with a count of 0, or from saved quests, and saved quests overwrite any existing entry.
 */
using System;
using System.Collections.Generic;
using RennoTro;

// Counts what the player does against every quest's postcondition and reports the progress to the server.
public class UserBehaviorMgr : MonoSingleton<UserBehaviorMgr>
{
    public enum ProgressType
    {
        FirstRunGame = 1,
    }

    /// <summary>
    /// Keyed by quest id.
    /// </summary>
    private Dictionary<int, UserBehavior> m_Behaviors = new Dictionary<int, UserBehavior>();
    /// <summary>
    /// Records changed since the last send.
    /// </summary>
    private List<UserBehavior> m_Pending = new List<UserBehavior>();

    public void SetUserBehaviorData(QuestInfo info)
    {
        // An existing record is left alone, so saved progress is not reset to 0.
        if (!m_Behaviors.ContainsKey(info.Id))
        {
            m_Behaviors[info.Id] = new UserBehavior(info.Postcondition.Type, info.Id, info.Postcondition.Id, 0);
        }
    }

    public void SetUserBehaviorData(PlayerData.UserQuest quest)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(quest.QuestId);
        if (info == null)
        {
            return;
        }
        UserBehavior behavior = new UserBehavior(info.Postcondition.Type, info.Id, info.Postcondition.Id, quest.Value);
        // The record is successful only while the reward is untaken and the saved value meets the
        // target. For example, value 5 against target 5 counts.
        behavior.m_bSuccess = quest.IsTakeReward == 0 && quest.Value >= info.Postcondition.Value;
        m_Behaviors[info.Id] = behavior;
    }

    public UserBehavior GetUserBehaviorData(int questId)
    {
        UserBehavior behavior;
        // Returns null for an unknown quest id.
        m_Behaviors.TryGetValue(questId, out behavior);
        return behavior;
    }

    public List<UserBehavior> GetListUserBehaviorByType(QuestTableMgr.PostconditionType type, int itemId)
    {
        List<UserBehavior> list = new List<UserBehavior>();
        foreach (UserBehavior behavior in m_Behaviors.Values)
        {
            // A record with item id 0 matches any item; otherwise the ids must be equal.
            if (behavior.m_BehaviorType == type && (behavior.m_ItemId == 0 || behavior.m_ItemId == itemId))
            {
                list.Add(behavior);
            }
        }
        return list;
    }

    public void OnOutGameUserBehavior(QuestTableMgr.PostconditionType type, long number, int itemId = 0, string name = "", bool sendImmediately = false)
    {
        Count(type, number, itemId, false);
        if (sendImmediately)
        {
            // Otherwise the change waits in the queue until the next send.
            SendPending(null);
        }
    }

    public void OnInGameUserBehavior(List<UserBehavior> behaviors)
    {
        foreach (UserBehavior behavior in behaviors)
        {
            Count(behavior.m_BehaviorType, behavior.m_Number, behavior.m_ItemId, true);
        }
        SendPending(null);
    }

    public void ImmediatelyCompleteUserBehavior(int questId, Action<bool> callback = null)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        if (info == null)
        {
            if (callback != null) callback(false);
            return;
        }
        SetUserBehaviorData(info);
        // Sets the record straight to the target value, so it is marked successful.
        Reach(m_Behaviors[questId], info.Postcondition.Value);
        // The quest is completed only after the server accepts the update. A failed send reports
        // false and skips completion.
        SendPending(success =>
        {
            if (!success)
            {
                if (callback != null) callback(false);
                return;
            }
            MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(info.Type.ToString(), questId, (p, completed) =>
            {
                if (callback != null) callback(completed);
            });
        });
    }

    public void AdminHelperQuestUpdate()
    {
        foreach (PlayerData.UserQuest quest in MonoSingleton<PlayerData>.instance.GetUserEpisodeQuestList(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(quest.QuestId);
            UserBehavior behavior = GetUserBehaviorData(quest.QuestId);
            // Only quests that have a record and an untaken reward are pushed to their target.
            if (info != null && behavior != null && quest.IsTakeReward == 0)
            {
                Reach(behavior, info.Postcondition.Value);
            }
        }
        SendPending(null);
    }

    // A cumulative quest adds each count; any other keeps the best single count.
    private void Count(QuestTableMgr.PostconditionType type, long number, int itemId, bool inGame)
    {
        foreach (UserBehavior behavior in GetListUserBehaviorByType(type, itemId))
        {
            QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId);
            // Quests unknown to the table, or rejected by CheckUpdateQuest, keep their count.
            if (info == null || !MonoSingleton<PlayerData>.instance.CheckUpdateQuest(behavior, itemId, number, inGame))
            {
                continue;
            }
            // For example, with 3 stored and a number of 4, a cumulative quest gives 7 and any
            // other gives 4. Any other quest given 2 keeps 3 and queues nothing.
            long value = info.Postcondition.IsCumulative != 0 ? behavior.m_Number + number : Math.Max(behavior.m_Number, number);
            if (value != behavior.m_Number)
            {
                Reach(behavior, value);
            }
        }
    }

    private void Reach(UserBehavior behavior, long value)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId);
        behavior.m_Number = value;
        // Success is recomputed on every change rather than kept once set.
        behavior.m_bSuccess = value >= info.Postcondition.Value;
        if (!m_Pending.Contains(behavior))
        {
            m_Pending.Add(behavior);
        }
    }

    private void SendPending(Action<bool> callback)
    {
        // An empty queue reports success at once, so ImmediatelyCompleteUserBehavior still goes on
        // to completion.
        if (m_Pending.Count == 0)
        {
            if (callback != null) callback(true);
            return;
        }
        // The queue is copied and cleared before the reply arrives. Changes made in the meantime
        // form the next batch, and a failed send does not put the copied records back.
        List<UserBehavior> sending = new List<UserBehavior>(m_Pending);
        m_Pending.Clear();
        // The final argument is true only when a caller is waiting for the result.
        MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(sending, (p, success) =>
        {
            if (callback != null) callback(success);
        }, callback != null);
    }
}
