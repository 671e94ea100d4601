using UnityEngine;

namespace Tangent.Game
{
    // Marks where its owner is moving to with a "TargetBeacon" child sized by the radius; the
    // mark is shown only while the owner is on its way.
    public class TargetBeacon : IGOAction
    {
        private readonly float m_radius;
        private GameObject m_beacon;

        public TargetBeacon(float radius)
        {
            m_radius = radius;
        }

        protected override void OnInit()
        {
            if (m_beacon == null)
            {
                m_beacon = new GameObject("TargetBeacon");
                m_beacon.transform.SetParent(GetOwner().transform, false);
                m_beacon.transform.localScale = Vector3.one * (m_radius * 2);
            }
            Execute();
        }

        protected override void OnUpdate()
        {
            Vector3 target = Vector3.zero;
            var locomotion = GetOwner().m_locomotion;
            bool moving = locomotion != null && locomotion.IsMovingToTarget(out target);
            m_beacon.SetActive(moving);
            if (moving)
                m_beacon.transform.position = GetOwner().ConvertToWorld(target);
        }
    }
}
