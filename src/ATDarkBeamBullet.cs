/*
 * A beam projectile that pairs simple locomotion with an ATDarkBeam.MyAI. It forwards move
 * settings and trigger hits to that AI and stores the group id the AI uses to avoid repeat damage.
 */
using Tangent.Game;
using UnityEngine;

public class ATDarkBeamBullet : ATInGameObject
{
	private int groupId;

	private ATDarkBeam.MyAI m_ai = new ATDarkBeam.MyAI();

	protected override void SetupActionsOnce()
	{
		AddToActionPool(new SimpleLocomotion());
		AddToActionPool(m_ai);
	}

	public void SetMoveType(ATDarkBeam.MyAI.MoveType t, float pos, float variation)
	{
		m_ai.SetMoveType(t, pos, variation);
	}

	private void OnTriggerEnter(Collider other)
	{
		m_ai.OnTriggerEnter(other);
	}

	public void SetGroupId(int id)
	{
		groupId = id;
	}

	public int GetGroupId()
	{
		return groupId;
	}
}
