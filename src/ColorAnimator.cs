using UnityEngine;
using Tangent.Game;

// Tints a character: SetColor pulses from white to the colour and back over the duration (0 sets it at once).
public class ColorAnimator : Action
{
	Color m_target = Color.white;
	Color m_color = Color.white;

	public void SetColor(Color c, float duration)
	{
		m_target = c;
		if (duration <= 0f)
		{
			CompleteExecution(true);
			m_color = c;
			return;
		}
		SetExecutionTime(duration);
		Execute();
	}

	public Color GetColor()
	{
		return m_color;
	}

	protected override void OnUpdate()
	{
		m_color = Color.Lerp(Color.white, m_target, 1f - Mathf.Abs(2f * GetNormalizedExecutionTime() - 1f));
	}

	protected override void OnExecutionCompletion(bool canceled)
	{
		m_color = Color.white;
	}
}
