/*
 * Builds the shadow once on init and then starts the action, so that each update moves the shadow
 * to the ground point the owner reports.
 */
using UnityEngine;

namespace Tangent.Game
{
    // Keeps a "Shadow" child, sized by the radius, on the ground under its owner.
    public class ShadowCaster : IGOAction
    {
        private readonly float m_radius;
        private Transform m_shadow;

        public ShadowCaster(float radius)
        {
            m_radius = radius;
        }

        protected override void OnInit()
        {
            // The null check keeps a second init from adding another child.
            if (m_shadow == null)
            {
                m_shadow = new GameObject("Shadow").transform;
                m_shadow.SetParent(GetOwner().transform, false);
                // The scale is the diameter, so a radius of 0.5 gives a shadow of unit size.
                m_shadow.localScale = Vector3.one * (m_radius * 2);
            }
            Execute();
        }

        protected override void OnUpdate()
        {
            m_shadow.position = GetOwner().GetGroundWorldPos();
        }
    }
}
