using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    // Hits each hostile object that comes within range of the projectile once, for the owner's
    // attack less the target's defence (at least 1). Without penetration the first hit destroys
    // the projectile.
    public class BulletAttack : AIAction
    {
        private bool m_penetration;
        private readonly List<InGameObject> m_hit = new List<InGameObject>();

        public void SetPenetration(bool p)
        {
            m_penetration = p;
        }

        protected override void OnInit()
        {
            m_hit.Clear();
        }

        protected override bool CheckExecutionTrigger()
        {
            return CheckCoolTime() && !GetOwner().IsDeleting();
        }

        protected override void OnExecution()
        {
            var owner = GetOwner();
            foreach (var target in GetTargetEnemies())
            {
                if (m_hit.Contains(target))
                    continue;

                m_hit.Add(target);
                BattleManager.Instance.UpdateHP(-Mathf.Max(1, owner.GetAttack() - target.GetDefense()), target, this);
                if (!m_penetration)
                {
                    owner.DestroyByAction(this);
                    return;
                }
            }
        }
    }
}
