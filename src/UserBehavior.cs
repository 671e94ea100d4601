// One quest's progress: what the player did (type, item), how often, and whether the goal is reached.
public class UserBehavior
{
    public int m_QuestId;
    public long m_Number;
    public long m_eventUID;
    public int m_ItemId;
    public QuestTableMgr.PostconditionType m_BehaviorType;
    public bool m_bSuccess;

    public UserBehavior()
    {
    }

    public UserBehavior(QuestTableMgr.PostconditionType type, int itemId, long number)
    {
        m_BehaviorType = type;
        m_ItemId = itemId;
        m_Number = number;
    }

    public UserBehavior(QuestTableMgr.PostconditionType type, int questId, int itemId, long number)
        : this(type, itemId, number)
    {
        m_QuestId = questId;
    }
}
