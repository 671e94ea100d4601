using UnityEngine;
using Tangent.Game;

// A bus of a linked line of buses: it drives along its direction at its speed (static buses have none).
public class BusAI : IGOAction
{
	Bus m_next;

	protected override void OnInit()
	{
		SetExecutionTimeAsUnlimited();
		Execute();
	}

	public Vector3 GetTargetPos()
	{
		InGameObject owner = GetOwner();
		return owner.GetPosition() + owner.GetDirection() * owner.GetSpeed() * TimeManager.deltaTime;
	}

	public Bus GetTheLast()
	{
		Bus last = (Bus)GetOwner();
		while (last.GetNext() != null)
			last = last.GetNext();
		return last;
	}

	public Bus GetNext()
	{
		return m_next;
	}

	public void SetNext(Bus b)
	{
		m_next = b;
	}

	public void SetPrev(Bus b)
	{
	}

	public void Link(Bus prev)
	{
		prev.SetNext((Bus)GetOwner());
	}

	protected override void OnUpdate()
	{
		InGameObject owner = GetOwner();
		if (owner.GetSpeed() != 0f)
			owner.SetPosition(GetTargetPos(), owner.GetDirection(), owner.GetUp());
	}
}
