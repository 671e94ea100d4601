using UnityEngine;

namespace Tangent.Game
{
    // A buff armed for the tag action: each tag outside its cool time hands its value to the callback and rolls a new cool time.
    public class TagBuff : Buff
    {
        private readonly ATInGameObjectAbility.CallbackCondition m_callback;
        private readonly float m_minCoolTime;
        private readonly float m_maxCoolTime;

        public TagBuff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.CallbackCondition callback, float value, float execuetetime, float mincooltime, float maxcooltime, float chance, int triggerId, int triggervalue, int percent)
            : base(id, index, type, null, value, execuetetime, chance, ItemTableMgr.Ability_TriggerCondition.Behavior_TagAction, triggerId, triggervalue, percent)
        {
            m_callback = callback;
            m_minCoolTime = mincooltime;
            m_maxCoolTime = maxcooltime;
            SetExecute(true);
        }

        public override void ExecuteBuff(int targetId = 0)
        {
            if (!CheckCoolTime())
                return;
            SetCoolTime(Random.Range(m_minCoolTime, m_maxCoolTime));
            Execute();
            m_callback(GetMainValue(), 0);
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
        }
    }
}
