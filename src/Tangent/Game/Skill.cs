namespace Tangent.Game
{
    // A character's active skill. ExcuteSkill starts it: StartSkill, then an intro of the start
    // time, then the active phase (a new execution of the active time plus the end time, so
    // OnExecution runs again with skillState ActiveSkill). Completion ends it.
    public class Skill : IGOAction
    {
        public enum SkillState
        {
            None,
            StartSkill,
            ActiveSkill,
            ActiveSkillEnd
        }

        protected SkillState skillState = SkillState.None;
        private float m_startExecuteTime;
        private float m_endExecuteTime;
        private float m_activeSkillTime;

        protected TomRunnerController OwnerCharacter
        {
            get { return (TomRunnerController)GetOwner(); }
        }

        public void SetStartExecuteTime(float t)
        {
            m_startExecuteTime = t;
        }

        public void SetEndExecuteTime(float t)
        {
            m_endExecuteTime = t;
        }

        public void SetExecutionActiveSkillTime(float t)
        {
            m_activeSkillTime = t;
        }

        // True while the skill is under way.
        public bool IsExecutable()
        {
            return skillState != SkillState.None;
        }

        // True during the intro, before the active phase.
        public bool IsStartSkill()
        {
            return skillState == SkillState.StartSkill;
        }

        public void ExcuteSkill()
        {
            skillState = SkillState.StartSkill;
            StartSkill();
            SetExecutionTimeAsUnlimited();
            Execute();
        }

        public virtual void StartSkill()
        {
        }

        public virtual void FinishSkill()
        {
            skillState = SkillState.None;
        }

        protected override void OnUpdate()
        {
            if (skillState == SkillState.StartSkill && GetElapsedTime() >= m_startExecuteTime)
            {
                skillState = SkillState.ActiveSkill;
                SetExecutionTime(m_activeSkillTime + m_endExecuteTime);
                Execute();
            }
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
            FinishSkill();
        }

        // Damages every hostile object within range by the main value.
        protected void ApplyNormalDamage()
        {
            var owner = GetOwner();
            foreach (var o in BattleManager.Instance.GetHostileObjects(owner))
            {
                if (!o.IsDead() && BattleField.Current.GetDistance(owner, o) <= m_range + o.GetRadius())
                    BattleManager.Instance.UpdateHP(-GetMainValue(), o, this);
            }
        }
    }
}
