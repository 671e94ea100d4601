/*
 * Drives the chase mode's Ice King as an attack action with no time limit. Its target is the
 * battle manager's main runner, and the king may attack while that runner lives. Each attack
 * launches an electric wave with a random move type and a random value from 0, 0.5, 1 and so on,
 * then sets the cooldown from the king's cool time times the factor. Each update places the king 5
 * units up and behind the runner, at a distance that moves from the start distance to the end
 * distance over the chase time.
 */
using UnityEngine;
using Tangent.Game;

// The Ice King of the chase mode: it flies behind the runner, closing in over the chase time, and shoots electric waves at it.
public class IceKingAI : AttackAI
{
	static readonly ATElectricWave.MyAI.MoveType[] s_waves =
	{
		ATElectricWave.MyAI.MoveType.HOR_STATIC,
		ATElectricWave.MyAI.MoveType.HOR_DOUBLESTATIC,
		ATElectricWave.MyAI.MoveType.VERT_STATIC,
		ATElectricWave.MyAI.MoveType.ICEBALL,
	};

	float m_coolTimeFactor = 1f;
	float m_chaseElapsed;
	int m_groupId;

	public void InitIceKingState()
	{
		m_chaseElapsed = 0f;
		Enable();
	}

	public void SetAttackCoolTime(float cooltimeFactor)
	{
		// The factor is given in percent: 80 gives 0.8, so a 2 second cool time becomes 1.6
		// seconds.
		m_coolTimeFactor = cooltimeFactor * 0.01f;
	}

	protected override void OnInit()
	{
		SetExecutionTimeAsUnlimited();
	}

	protected override bool FindAndCheckAttackTarget()
	{
		InGameObject runner = ((ATBattleManager)BattleManager.Instance).GetMain();
		SetMainActionTarget(runner);
		return runner != null && !runner.IsDead();
	}

	protected override void OnAttackable()
	{
		ATIceKing king = (ATIceKing)GetOwner();
		king.Attack(GetSharedTarget(), this);
		ATElectricWave wave = LaunchWithVectorbyIncreaseSpeed(king.GetParameter().GetMissile(), king.GetAttackPosition(), Vector3.forward, king.GetIncreaseATKSpeed(), ++m_groupId) as ATElectricWave;
		if (wave != null)
		{
			wave.SetOwnerIceKing(king);
			wave.SetIncreaseSpeed(king.GetIncreaseATKSpeed());
			wave.SetMoveType(s_waves[Random.Range(0, s_waves.Length)], 0f, Random.Range(0, DynamicPlatform.lineCount) * 0.5f);
			wave.StartShoot();
		}
		SetCoolTime(king.GetCoolTime() * m_coolTimeFactor);
	}

	protected override void OnNotAttackable()
	{
	}

	protected override void OnUpdate()
	{
		ATIceKing king = (ATIceKing)GetOwner();
		InGameObject runner = GetSharedTarget();
		if (runner == null)
			return;
		m_chaseElapsed += TimeManager.deltaTime;
		// A chase time of 0 or less puts the king at the end distance at once.
		float t = king.GetChaseTime() > 0f ? Mathf.Clamp01(m_chaseElapsed / king.GetChaseTime()) : 1f;
		Vector3 pos = runner.GetPosition();
		pos.z -= Mathf.Lerp(king.GetChaseStartPosition(), king.GetChaseEndPosition(), t);
		pos.y = 5f;
		king.SetPosition(pos, Vector3.forward, Vector3.up);
	}
}
