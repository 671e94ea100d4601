using UnityEngine;
using Tangent.Game;

// Auto-fire of the runner (battle mode) and of pets: each cool time it shoots the owner's missile at the nearest enemy in range.
public class ShooterAI : AttackAI
{
	bool m_doubleShot;
	bool m_wideShot;

	public void SetDoubleShot(bool on)
	{
		m_doubleShot = on;
	}

	public void SetWideShot(bool on)
	{
		m_wideShot = on;
	}

	protected override void OnAttackable()
	{
		InGameObject owner = GetOwner();
		InGameObject target = GetSharedTarget();
		owner.Attack(target, this);
		string missile = owner.GetParameter().GetMissile();
		if (string.IsNullOrEmpty(missile))
			return;
		Vector3 from = owner.GetAttackPosition();
		Vector3 to = target.GetCenterPosition();
		Launch(missile, from, to, owner.GetSpeed());
		if (m_doubleShot)
			Launch(missile, from + Vector3.up * 0.5f, to + Vector3.up * 0.5f, owner.GetSpeed());
		if (m_wideShot)
		{
			Launch(missile, from, to - Vector3.right * DynamicPlatform.widthPerLine, owner.GetSpeed());
			Launch(missile, from, to + Vector3.right * DynamicPlatform.widthPerLine, owner.GetSpeed());
		}
	}

	protected override void OnNotAttackable()
	{
	}
}
