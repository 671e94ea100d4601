// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect, GridLayoutGroup, LayoutElement, CanvasScaler, UnityEngine.RectOffset): plain, runs the game's code headless.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        /// <summary>
        /// A plain stored value here; Unity computes it from the content and viewport bounds and
        /// moves the content when it is set.
        /// </summary>
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => m_NormalizedPosition.x = value; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding => m_Padding;
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }

        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] Constraint m_Constraint;

        public Vector2 cellSize => m_CellSize;
        public Vector2 spacing => m_Spacing;
        public Constraint constraint => m_Constraint;
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_PreferredWidth = -1f;

        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        protected override void OnEnable() { Update(); }

        void Update()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            // ConstantPixelSize gives a fixed 1 here; Unity uses the scaler's own scaleFactor
            // setting, which defaults to 1.
            float f = 1f;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
                if (m_ScreenMatchMode == ScreenMatchMode.Expand) f = Mathf.Min(w, h);
                else if (m_ScreenMatchMode == ScreenMatchMode.Shrink) f = Mathf.Max(w, h);
                else f = Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), m_MatchWidthOrHeight));
            }
            canvas.scaleFactor = f;
        }
    }
}
