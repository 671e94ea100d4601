using UnityEngine;
using Tangent.Game;

// The rush mode's crusher: once engaged it keeps pace with its target at a fixed offset.
public class RushNCrusherAI : AIAction
{
	Vector3 m_offset;
	InGameObject m_engaged;

	public void SetOffset(Vector3 offset)
	{
		m_offset = offset;
	}

	public Vector3 GetOffset()
	{
		return m_offset;
	}

	public void SetEngaged(InGameObject target)
	{
		m_engaged = target;
		SetExecutionTimeAsUnlimited();
		Execute();
	}

	public new void SetMainActionTarget(InGameObject target)
	{
		base.SetMainActionTarget(target);
	}

	protected override void OnUpdate()
	{
		if (m_engaged == null || m_engaged.IsDead())
		{
			CompleteExecution(false);
			return;
		}
		GetOwner().SetPosition(m_engaged.GetPosition() + m_offset, m_engaged.GetDirection(), Vector3.up);
	}
}
