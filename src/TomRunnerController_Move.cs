/*
 * Handles battle-mode drag input. MoveOffset keeps only the x of an offset, shifts the runner
 * within the platform's x bounds, and picks a shooting clip by direction. PlayAnimation skips
 * restarting the clip that is already playing.
 */
using UnityEngine;

using Tangent.Game;

public partial class TomRunnerController : ATCharacter
{
	private class DragMove : IGOAction
	{
		private TomRunnerController m_runner;

		private string m_currentAni;

		private float m_maginotZ;

		protected override void OnInit()
		{
			m_runner = (TomRunnerController)GetOwner();
		}

		protected override void OnExecution()
		{
		}

		protected override bool CheckExecutionTrigger()
		{
			return false;
		}

		public void SetMaginotZ(float z)
		{
			m_maginotZ = z;
		}

		public void StopMoving()
		{
			PlayAnimation("shooting_move_forward");
		}

		public void MoveOffset(Vector3 offset)
		{
			string ani = "shooting_move_forward";
			if (offset != Vector3.zero)
			{
				offset.z = 0;
				offset.y = 0;

				// With y and z zeroed, any nonzero x is 90° from forward, so the left or right
				// clip is chosen by the sign of x.
				float theta = Vector3.Angle(Vector3.forward, offset);
				if (theta < 45)
				{
					ani = "shooting_move_forward";
				}
				else if (theta < 135)
				{
					if (offset.x > 0)
					{
						ani = "shooting_move_right";
					}
					else
					{
						ani = "shooting_move_left";
					}
				}

				Execute();

				var destPos = m_runner.GetPosition() + offset;
				// margin is 0, so the clamp is exactly minX..maxX.
				float margin = 0;
				destPos.x = Mathf.Clamp(destPos.x, DynamicPlatform.minX - DynamicPlatform.widthPerLine * margin, DynamicPlatform.maxX + DynamicPlatform.widthPerLine * margin);
				m_runner.SetPosition(destPos);
			}
			else if (m_runner.isForwardMoving == false)
			{
				ani = "shooting_standing";
			}

			PlayAnimation(ani);
		}

		private void PlayAnimation(string ani)
		{
			if (m_currentAni != ani)
			{
				m_runner.PlayAnimation(ani);
				m_currentAni = ani;
			}
		}
	}
}
