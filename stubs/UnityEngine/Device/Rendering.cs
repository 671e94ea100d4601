// Stand-in for the Unity engine (renderers, materials, shaders and other drawing types): they hold data and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This is always true, unlike Unity, where it depends on the shader and the device's
        /// graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color
        {
            get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            vectors.TryGetValue(name, out v);
            return v;
        }

        public float GetFloat(string name)
        {
            float f;
            floats.TryGetValue(name, out f);
            return f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool instanced;

        public Material material
        {
            get
            {
                if (!instanced)
                {
                    Material[] m = sharedMaterials.Length > 0 ? (Material[])sharedMaterials.Clone() : new Material[1];
                    m[0] = m[0] != null ? new Material(m[0]) : new Material((Shader)null);
                    sharedMaterials = m;
                    instanced = true;
                }
                return sharedMaterials[0];
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// The body is empty, so no particles are emitted or simulated, unlike Unity.
        /// </summary>
        public void Play() { }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
