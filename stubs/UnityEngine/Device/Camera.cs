// Stand-in for the Unity engine (UnityEngine.Camera): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float Near = 0.3f;
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in all)
                {
                    if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    // With no enabled camera tagged MainCamera, this falls back to the first
                    // active enabled one, unlike Unity, which then returns null.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// The full screen size is always used, unlike Unity, where the camera's viewport rect can
        /// narrow it.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float Aspect { get { return (float)pixelWidth / pixelHeight; } }
        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(0.5f + l.x / (h * Aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var l = new Vector3((position.x / pixelWidth - 0.5f) * 2f * h * Aspect, (position.y / pixelHeight - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, Near));
            Vector3 b = ScreenToWorldPoint(new Vector3(position.x, position.y, Near + 1f));
            return new Ray(a, b - a);
        }

        void Awake() { all.Add(this); }

        void OnDestroy() { all.Remove(this); }
    }
}
