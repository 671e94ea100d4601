// Stand-in for the Unity engine (UnityEngine.Random): plain, runs the game's code headless.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static float value { get { return (float)rng.NextDouble(); } }

        /// <summary>
        /// NextDouble is below 1, so max never comes back here; Unity's float Range and value can
        /// both return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
        public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
