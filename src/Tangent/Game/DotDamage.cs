namespace Tangent.Game
{
    // Damage over time: the main value is taken from the owner at once and then every gap
    // seconds until the execution time runs out. Restarting a running one keeps its rhythm.
    public class DotDamage : IGOAction
    {
        private float m_gap;
        private float m_wait;
        private bool m_ticking;

        public void SetRepeatingTimeGap(float t)
        {
            m_gap = t;
        }

        public void StartDotDamage()
        {
            if (!m_ticking)
            {
                m_ticking = true;
                m_wait = 0;
            }
        }

        protected override void OnUpdate()
        {
            m_wait -= TimeManager.deltaTime;
            if (!m_ticking || m_wait > 0)
                return;

            m_wait = m_gap;
            BattleManager.Instance.UpdateHP(-GetMainValue(), GetOwner(), this);
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
            m_ticking = false;
        }
    }
}
