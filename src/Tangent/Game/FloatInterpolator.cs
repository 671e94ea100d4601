/*
 * Set begins each ease at the value it has now, so a change made mid-run starts from there rather
 * than from the old start; Init puts both ends on v, so updates keep it still.
 */
using UnityEngine;

namespace Tangent.Game
{
    // Moves the main value from m_startValue to m_targetValue over the execution time.
    public class FloatInterpolator : Action
    {
        protected float m_startValue;
        protected float m_targetValue;

        public void Init(float v)
        {
            m_startValue = m_targetValue = v;
            SetMainValue(v);
        }

        public void Set(float v, float t)
        {
            m_startValue = Get();
            m_targetValue = v;
            SetExecutionTime(t);
            Execute();
            // With a time of zero or less the value is put at v at once rather than left to the
            // updates.
            if (t <= 0)
                SetMainValue(v);
        }

        public float Get()
        {
            return GetMainValue();
        }

        protected override void OnUpdate()
        {
            SetMainValue(Mathf.Lerp(m_startValue, m_targetValue, GetNormalizedExecutionTime()));
        }
    }
}
