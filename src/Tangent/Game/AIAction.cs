using System.Collections.Generic;

namespace Tangent.Game
{
    // An action that works on the owner's hostile objects within range. The shared target is the
    // owner's action target, so every AI of one object aims at the same enemy.
    public class AIAction : IGOAction
    {
        // Hostile, living objects within range, nearest first.
        protected List<InGameObject> GetTargetEnemies()
        {
            var owner = GetOwner();
            var targets = BattleManager.Instance.GetHostileObjects(owner).FindAll(o => !o.IsDead() && CheckRange(o));
            targets.Sort((a, b) => BattleField.Current.GetSqrDistance(owner, a).CompareTo(BattleField.Current.GetSqrDistance(owner, b)));
            return targets;
        }

        protected InGameObject GetSharedTarget()
        {
            return GetOwner().GetActionTarget();
        }

        protected void SetMainActionTarget(InGameObject target)
        {
            GetOwner().SetActionTarget(target);
        }

        protected bool CheckRange(InGameObject target)
        {
            return BattleField.Current.GetDistance(GetOwner(), target) <= m_range + target.GetRadius();
        }
    }
}
