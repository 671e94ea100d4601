/*
 * Keeps three colours (ambient, point light and skybox, in that order) and moves them from their
 * current values to new targets over a duration. SetColor takes a snapshot of the current colours
 * as the start, Update advances the time each frame, and Blend lerps each colour. A duration of 0
 * jumps straight to the targets. The instance that ran Awake last is the static Instance.
 */
using UnityEngine;

// Holds the run's lighting colours: ambient, point light and skybox (blended over a duration).
public class InGameLightManager : MonoBehaviour
{
	public static InGameLightManager Instance;
	public const float cameraFar = 150f;
	public const float cameraFogStart = 60f;

	public float normalNightLightIntensity = 0.5f;
	public bool Light;

	Color[] m_from = { Color.white, Color.white, Color.white };
	Color[] m_to = { Color.white, Color.white, Color.white };
	Color[] m_colors = { Color.white, Color.white, Color.white };
	float m_colorTime;
	float m_colorDuration;

	void Awake()
	{
		Instance = this;
	}

	public static void LightReset()
	{
		if (Instance != null)
		{
			Instance.SetColor(Color.white, Color.white, Color.white, 0f);
		}
	}

	public void SetColor(Color ambient, Color point, Color skybox, float duration)
	{
		// The fade starts from the colours reached so far, so a change in the middle of a fade
		// carries on from them rather than jumping.
		m_from = (Color[])m_colors.Clone();
		m_to = new[] { ambient, point, skybox };
		m_colorTime = 0f;
		m_colorDuration = duration;
		Blend();
	}

	public Color GetLightColor()
	{
		return m_colors[1];
	}

	public void SetFog(float start, float duration)
	{
	}

	public void Fog(bool on)
	{
	}

	public void SetLight(Vector3 pos, float range, float intensity)
	{
	}

	public float GetNormalNightLightIntensity()
	{
		return normalNightLightIntensity;
	}

	void Update()
	{
		m_colorTime += Time.deltaTime;
		Blend();
	}

	void Blend()
	{
		float t = m_colorDuration > 0f ? Mathf.Clamp01(m_colorTime / m_colorDuration) : 1f;
		for (int i = 0; i < m_colors.Length; i++)
			m_colors[i] = Color.Lerp(m_from[i], m_to[i], t);
	}
}
