// Stand-in for the Unity Standard Assets image effects (UnityStandardAssets.ImageEffects) and the game's RadialBlur: they hold their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class SepiaTone : MonoBehaviour { }

    public class Twirl : MonoBehaviour
    {
        public Vector2 radius;
        public float angle;
    }

    public class BloomOptimized : MonoBehaviour
    {
        public float threshold;
        public float intensity;
    }
}

public class RadialBlur : MonoBehaviour
{
    public Vector2 BlurRadius;
}
