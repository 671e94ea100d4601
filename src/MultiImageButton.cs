using System;
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UI = UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif


[AddComponentMenu("UI/MultiImageButton", 30)]
[RequireComponent(typeof(RectTransform))]
public class MultiImageButton : UI.Button
{
    private UI.Text m_text;
    private UI.Graphic[] m_graphics;
    protected UI.Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null)
            {
                m_graphics = targetGraphic.transform.GetComponentsInChildren<UI.Image>();
                int length = m_graphics.Length;

                UI.Graphic[] textGraphics = targetGraphic.transform.GetComponentsInChildren<UI.Text>();
                if (textGraphics.Length > 0)
                {
                    Array.Resize(ref m_graphics, length + textGraphics.Length);
                    Array.Copy(textGraphics, 0, m_graphics, length, textGraphics.Length);
                }
            }
                

            return m_graphics;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color color;
        switch (state)
        {
            case SelectionState.Normal:
                color = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                color = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                color = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                color = colors.disabledColor;
                break;
            default:
                color = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy)
        {
            switch (transition)
            {
                case Transition.ColorTint:
                    ColorTween(color * colors.colorMultiplier, instant);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    private void ColorTween(Color targetColor, bool instant)
    {
        if (targetGraphic == null)
            return;

        foreach (var g in Graphics)
            g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
    }
}
