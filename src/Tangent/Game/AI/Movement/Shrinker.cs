using UnityEngine;

namespace Tangent.Game.AI.Movement
{
    // Scales its owner down to nothing over the execution time. Outside any owner's pool (a flying
    // item leaves it out) it has nothing to scale.
    public class Shrinker : IGOAction
    {
        private Vector3 m_scale;

        protected override void OnExecution()
        {
            if (GetOwner() != null)
                m_scale = GetOwner().transform.localScale;
        }

        protected override void OnUpdate()
        {
            GetOwner().transform.localScale = m_scale * (1 - GetNormalizedExecutionTime());
        }
    }
}
