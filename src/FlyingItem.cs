/*
 * An item that hovers ahead of the main character. On its first update it places its AI center
 * behind its spawn point. The AI then moves the center forward at the item's speed whenever the
 * character is within range, and adds an up-down or circular offset.
 */
using UnityEngine;

using Tangent.Game;

public class FlyingItem : TomInGameItem
{
	override protected void SetupActionsOnce()
	{
		AddToActionPool(m_ai);
		AddToActionPool(new ShadowCaster(GetRadius()));
	}

	protected override void OnFirstUpdate()
	{
		m_ai.SetCenter(GetPosition(), m_moveType);
	}

	AI.MoveType m_moveType = AI.MoveType.Updown;

	/// <summary>
	/// The nested AI keeps its own center, separate from the owner's transform, and rewrites the
	/// owner's position every update.
	/// </summary>
	private AI m_ai = new AI();

	private class AI : AIAction
	{
		Vector3 m_curCenter;

		MoveType m_moveType = MoveType.Updown;

		private TomRunnerController m_target
		{
			get
			{
				return ((TomInGameManager)InGameManager.Instance).GetMainCharacter();
			}
		}

		override protected void OnExecution()
		{}

		override protected void OnUpdate()
		{
			float elapsedTime = GetElapsedTime();

			var range = GetOwner().GetRange();
			// The center advances only while the character's z is past center.z − range.
			if (m_curCenter.z - range < m_target.GetPosition().z)
			{
				var speed = GetOwner().GetSpeed();
				m_curCenter.z += speed * TimeManager.deltaTime;
			}

			Vector3 pos = m_curCenter;
			Vector3 diff = Vector3.zero;

			if(m_moveType == MoveType.Updown)
			{
				// PingPong over 1 s feeds SmoothStep, so y eases between -1 and 3 and back every 2
				// seconds.
				diff.y = Mathf.SmoothStep(-1, 3, Mathf.PingPong(elapsedTime, 1));
			}
			else if(m_moveType == MoveType.Circulation)
			{
				// The right vector turns 90° per second about z, and x is stretched by
				// widthPerLine. This traces a loop 3.3 wide and 1 high every 4 seconds.
				diff = Quaternion.AngleAxis(elapsedTime * 90, Vector3.forward) * Vector3.right;
				diff.x *= DynamicPlatform.widthPerLine;
			}
			pos += diff;
			GetOwner().SetPosition(pos);
		}
		
		public void SetCenter(Vector3 c, MoveType moveType)
		{
			m_moveType = moveType;
			
			var range = GetOwner().GetRange();
			var speed = GetOwner().GetSpeed();

			var targetSpeed = m_target.GetSpeedAt(c.z);
			// Example: range 20, character speed 20 at c.z, item speed 10. Duration is 1 s, so the
			// center starts 10 units behind c.
			var duration = range / targetSpeed;

			m_curCenter = c - Vector3.forward * speed * duration;
			GetOwner().SetPosition(m_curCenter);

			Execute();
		}

		public enum MoveType
		{
			Circulation,
			Updown,
			Linear
		}
	}


}
