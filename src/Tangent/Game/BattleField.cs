using UnityEngine;

namespace Tangent.Game
{
    // The space the battle happens in: it measures distances between objects.
    public abstract class BattleField : MonoBehaviour
    {
        public static BattleField Current { get; private set; }

        private void Awake()
        {
            Current = this;
        }

        public abstract float GetDistance(InGameObject a, InGameObject b);
        public abstract float GetSqrDistance(InGameObject a, InGameObject b);
        public abstract Vector3 GetSpawnPoint(int teamID);
    }
}
