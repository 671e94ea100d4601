using UnityEngine;
using Tangent.Game;

// A mob's attack: it shoots its missile at the runner when in range (a rusher charges instead) and moves by its table move type.
public class ATAttackAI : AttackAI
{
	CharacterEquipmentInfoTableMgr.MoveType m_movePattern;
	bool m_rush;

	public static Vector3 GetCreatePos(Vector3 pos)
	{
		pos.x = Mathf.Clamp(Mathf.Round(pos.x / DynamicPlatform.widthPerLine) * DynamicPlatform.widthPerLine, DynamicPlatform.minX, DynamicPlatform.maxX);
		return pos;
	}

	public void SetMovePattern(CharacterEquipmentInfoTableMgr.MoveType type)
	{
		m_movePattern = type;
	}

	public void SetRush(bool rush)
	{
		m_rush = rush;
	}

	protected override void OnAttackable()
	{
		InGameObject owner = GetOwner();
		InGameObject target = GetSharedTarget();
		if (m_rush)
		{
			owner.Move(target.GetPosition(), owner.GetSpeed());
			return;
		}
		owner.Attack(target, this);
		Launch(owner.GetParameter().GetMissile(), owner.GetAttackPosition(), target.GetCenterPosition(), owner.GetSpeed());
		if (m_movePattern == CharacterEquipmentInfoTableMgr.MoveType.Shift)
		{
			Vector3 pos = owner.GetPosition();
			pos.x = DynamicPlatform.ConvertIndexToX(Random.Range(0, DynamicPlatform.lineCount));
			owner.Move(pos, owner.GetSpeed());
		}
	}

	protected override void OnNotAttackable()
	{
	}
}
