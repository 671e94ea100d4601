// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, Shadow, Outline): plain, runs the game's code headless.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        /// <summary>
        /// The colour is set at once here and the duration is ignored; Unity tweens it over the
        /// duration.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var r = canvasRenderer;
            if (!useAlpha) targetColor.a = r.GetAlpha();
            r.SetColor(targetColor);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] int m_MaxSize = 40;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize => m_FontSize;
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }

        /// <summary>
        /// A rough estimate, unlike Unity, which measures font glyphs: half the font size per ASCII
        /// char and a full size otherwise, widest line wins ("ab\nxyz" at 14 gives 3 × 0.5 × 14 =
        /// 21).
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in m_Text.Split('\n'))
                {
                    float w = 0f;
                    foreach (char c in line) w += c < 0x80 ? 0.5f : 1f;
                    widest = Mathf.Max(widest, w * m_FontSize);
                }
                return widest;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Shadow : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }

    public class Outline : Shadow { }
}
