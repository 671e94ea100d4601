using UnityEngine;

namespace DrabeNex
{
    /// <summary>
    /// Serializable so entries can be edited in the Unity inspector. It holds data only.
    /// </summary>
    [System.Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }
}
