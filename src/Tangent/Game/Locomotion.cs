/*
 * MoveTo and MoveAlong only record the goal and start the action with unlimited execution time;
 * the per-frame motion is left to subclasses, which read the protected fields. m_toTarget tells
 * the two modes apart, and IsMovingToTarget reports the target only while the action is active in
 * MoveTo mode.
 */
using UnityEngine;

namespace Tangent.Game
{
    // Moves its owner either to a target at a speed or along a fixed velocity. Reaching the target
    // completes it; Stop cancels it. Either way the owner hears OnMoveCompletion.
    public abstract class Locomotion : IGOAction
    {
        protected Vector3 m_start;
        protected Vector3 m_target;
        protected Vector3 m_direction;
        protected Vector3 m_velocity;
        protected float m_speed;
        protected float m_parabolaHeight;
        protected bool m_toTarget;
        private bool m_autoDestruction;

        public void SetParabolaHeight(float h)
        {
            m_parabolaHeight = h;
        }

        public void SetAutoDestructionOnExecutionComplete()
        {
            m_autoDestruction = true;
        }

        public void Stop()
        {
            Cancel();
        }

        internal bool IsMovingToTarget(out Vector3 target)
        {
            target = m_target;
            return IsActiveNow() && m_toTarget;
        }

        internal void MoveTo(Vector3 target, Vector3 dir, float speed)
        {
            m_toTarget = true;
            m_start = GetOwner().GetPosition();
            m_target = target;
            m_direction = dir;
            m_speed = speed;
            SetExecutionTimeAsUnlimited();
            Execute();
        }

        internal void MoveAlong(Vector3 velocity)
        {
            m_toTarget = false;
            m_velocity = velocity;
            // The velocity doubles as the facing direction.
            m_direction = velocity;
            SetExecutionTimeAsUnlimited();
            Execute();
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
            GetOwner().OnMoveCompletion(canceled);
            // With auto destruction the owner is deleted at once after a completed move but not
            // after a canceled one, so stopping leaves it in place.
            if (m_autoDestruction && !canceled)
                GetOwner().DeleteMe();
        }
    }
}
