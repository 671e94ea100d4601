/*
 * Without a target, the owner moves by its velocity every frame. With a target, progress t is
 * speed times elapsed time over the start-to-target distance, and the action completes when t
 * reaches 1.
 */
using UnityEngine;

namespace Tangent.Game
{
    // Straight-line movement; with a parabola height the path arcs up by that much at its middle.
    public class SimpleLocomotion : Locomotion
    {
        protected override void OnUpdate()
        {
            var owner = GetOwner();
            if (!m_toTarget)
            {
                owner.SetPosition(owner.GetPosition() + m_velocity * TimeManager.deltaTime, m_direction, owner.GetUp());
                return;
            }

            float length = Vector3.Distance(m_start, m_target);
            // A zero distance or zero speed jumps straight to the end. For example, speed 2, 3 s
            // elapsed and distance 12 give t = 0.5.
            float t = length > 0 && m_speed > 0 ? Mathf.Clamp01(m_speed * GetElapsedTime() / length) : 1;
            // At t = 0.25 the lift is 0.75 of the parabola height.
            var pos = Vector3.Lerp(m_start, m_target, t) + Vector3.up * (4 * m_parabolaHeight * t * (1 - t));
            owner.SetPosition(pos, m_direction, owner.GetUp());
            if (t >= 1)
                CompleteExecution(false);
        }
    }
}
