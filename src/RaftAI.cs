using UnityEngine;
using Tangent.Game;

// A raft of the waterline mode: after its arrive delay it drifts ahead along its lane at its speed to its destination.
public class RaftAI : IGOAction
{
	const float DriftTime = 2f;
	bool m_drifting;

	protected override void OnInit()
	{
		m_drifting = false;
		SetExecutionTimeAsUnlimited();
		Execute();
	}

	protected override void OnUpdate()
	{
		ATRaft raft = (ATRaft)GetOwner();
		if (!m_drifting)
		{
			raft.SetDestPos(raft.GetPosition() + Vector3.forward * raft.GetSpeed() * DriftTime);
			m_drifting = GetElapsedTime() >= raft.GetArriveDelayTime();
			return;
		}
		Vector3 pos = Vector3.MoveTowards(raft.GetPosition(), raft.GetDestPos(), raft.GetSpeed() * TimeManager.deltaTime);
		raft.SetPosition(pos, raft.GetDirection(), raft.GetUp());
		if (pos == raft.GetDestPos())
			CompleteExecution(false);
	}
}
