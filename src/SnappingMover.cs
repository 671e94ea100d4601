using UnityEngine;
using Tangent.Game;

// Moves a value (the runner's lane offset) toward a target at a given speed; snapping rounds it to the nearest lane.
public class SnappingMover : Action
{
	float m_value;
	float m_target;
	float m_speed;

	public void Init(float v)
	{
		m_value = m_target = v;
	}

	public float Get()
	{
		return m_value;
	}

	public float GetTarget()
	{
		return m_target;
	}

	public float GetSnappingValue()
	{
		return Mathf.Round(m_value / DynamicPlatform.widthPerLine) * DynamicPlatform.widthPerLine;
	}

	public void Move(float target, float speed)
	{
		m_target = target;
		m_speed = speed;
		SetExecutionTimeAsUnlimited();
		Execute();
	}

	protected override void OnUpdate()
	{
		m_value = Mathf.MoveTowards(m_value, m_target, m_speed * TimeManager.deltaTime);
		if (m_value == m_target)
			CompleteExecution(false);
	}
}
