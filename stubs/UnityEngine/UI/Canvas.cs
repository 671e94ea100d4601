// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasRenderer, RenderMode, RectTransformUtility): plain, runs the game's code headless.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public float scaleFactor = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;

        public void SetColor(Color c) { color = c; }
        public float GetAlpha() { return color.a; }
        public void SetAlpha(float alpha) { color.a = alpha; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                float depth = Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward);
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            }
            localPoint = rect.InverseTransformPoint(world);
            // This stub always returns true; Unity returns false when the ray from the screen
            // point misses the rectangle's plane.
            return true;
        }
    }
}
