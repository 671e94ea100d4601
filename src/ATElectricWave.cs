/*
 * An ice-king projectile that waits or homes before firing, then moves in one of many pattern
 * shapes while travelling forward. Until StartShoot sets shoot, MyAI moves the bullet toward a
 * stored target position. The target's Z follows the owning ice king when one is set. After
 * firing, MyAI sets the height, lane, tilt or bounce for the move type and drives the bullet
 * forward at the runner's speed plus its own speed. Hits and escapes past the runner are reported
 * to the task manager under the bullet's group id.
 */
using System;
using Tangent.Game;
using UnityEngine;

public class ATElectricWave : ATInGameObject
{
	public class MyAI : IGOAction
	{
		public enum MoveType
		{
			NONE,
			HOR_STATIC,
			HOR_DOUBLESTATIC,
			VERT_STATIC,
			VERT_DOUBLESTATIC,
			VERT_DOUBLESTATIC_CROSS,
			ICEBALL,
			BIGICEBALL,
			VERT_SHIFT,
			HOR_SHIFT,
			VERT_SHIFT_ICEBALL,
			ROTATION,
			ROTATION2,
			THUNDER,
			THUNDERMISSALE,
			MAX
		}

		private ATElectricWave bullet;

		private Vector3 m_vel;

		private MoveType m_moveType;

		private float m_startT;

		private float m_variation;

		/// <summary>
		/// Becomes -1 or 1 at init and picks which lane VERT_SHIFT_ICEBALL slides into.
		/// </summary>
		private int inversePos = -1;

		protected override void OnExecution()
		{
		}

		protected override void OnInit()
		{
			m_vel = Vector3.zero;
			Execute();
			// Range(0, 2) yields 0 or 1, and 0 is remapped to -1.
			inversePos = UnityEngine.Random.Range(0, 2);
			if (inversePos == 0)
			{
				inversePos = -1;
			}
			bullet = GetOwner() as ATElectricWave;
			bullet.shoot = false;
		}

		private float calcAngle(float angle)
		{
			return angle * (float)Math.PI / 180f;
		}

		protected override void OnUpdate()
		{
			if ((UnityEngine.Object)bullet == (UnityEngine.Object)null)
			{
				return;
			}
			InGameObject owner = GetOwner();
			Vector3 position = owner.GetPosition();
			Vector3 direction = owner.GetDirection();
			Vector3 up = Vector3.up;
			float num = 5f;
			TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;
			TomRunnerController mainCharacter = tomInGameManager.GetMainCharacter();
			if (bullet.shoot)
			{
				switch (m_moveType)
				{
				case MoveType.HOR_STATIC:
					// Variation above 0.5 keeps the main height; otherwise the bullet is raised
					// one unit. For example, a variation of 0.3 gives the main value plus 1.
					position.y = GetMainValue() + ((m_variation > 0.5f) ? 0f : 1f);
					break;
				case MoveType.HOR_DOUBLESTATIC:
					position.y = GetMainValue();
					break;
				case MoveType.VERT_STATIC:
				case MoveType.VERT_DOUBLESTATIC:
				{
					position.y = num;
					// Variation acts as a 0 to 1 fraction across the track, so 0.5 centres the
					// bullet between minX and maxX.
					float laneOffsetX = Mathf.Lerp(DynamicPlatform.minX, DynamicPlatform.maxX, m_variation);
					position.x = GetMainValue() + laneOffsetX;
					up = Vector3.right;
					break;
				}
				case MoveType.VERT_SHIFT:
				{
					float t = Mathf.PingPong(GetElapsedTime() * 1f + m_variation, 1f);
					position.y = num;
					position.x = GetMainValue() + Mathf.Lerp(DynamicPlatform.minX, DynamicPlatform.maxX, t);
					up = Vector3.right;
					break;
				}
				case MoveType.HOR_SHIFT:
				{
					float t = Mathf.PingPong(GetElapsedTime() * 1.5f + m_variation, 1f);
					// Bobs between height 0 and the main value plus 4, making a full cycle every
					// 4/3 seconds.
					position.y = Mathf.Lerp(0f, GetMainValue() + 4f, t);
					break;
				}
				case MoveType.VERT_SHIFT_ICEBALL:
				{
					// The slide lasts 2.5 seconds, after which it is clamped at its end point.
					float slideProgress = GetElapsedTime() * 0.4f;
					if (slideProgress > 1f)
					{
						slideProgress = 1f;
					}

					if (m_variation == 0f)
					{
						// A variation of 0 slides out from the centre by one lane width to the
						// side chosen at init. Otherwise the bullet slides from X equal to the
						// variation back to the centre.
						position.x = Mathf.Lerp(0f, inversePos * DynamicPlatform.widthPerLine, slideProgress);
					}
					else
					{
						position.x = Mathf.Lerp(m_variation, 0f, slideProgress);
					}

					position.y = 0f;
					break;
				}
				case MoveType.ROTATION:
				{
					float runnerDistance = mainCharacter.GetPosition().z - position.z;
					float turnsPerUnit = 0.012f;
					float turns = turnsPerUnit * runnerDistance + GetMainValue();
					position.y = 4.2f;
					up = Quaternion.Euler(0f, 0f, GetMainValue() + turns * 360f) * Vector3.up;
					break;
				}
				case MoveType.ROTATION2:
				{
					// Spins at one turn per 10 seconds, counter to ROTATION. For example, with a
					// main value and variation of 0, five seconds in the angle is -180 degrees.
					float turns = GetElapsedTime() * 0.1f + GetMainValue() * 0.1f + m_variation;
					position.y = num;
					up = Quaternion.Euler(0f, 0f, -turns * 360f) * Vector3.up;
					break;
				}
				case MoveType.THUNDERMISSALE:
				{
					float runnerDistance = mainCharacter.GetPosition().z - position.z;
					float turnsPerUnit = 0.1f;
					float turns = turnsPerUnit * runnerDistance + GetMainValue();
					// Spins ten times faster per unit of distance than ROTATION, and keeps the
					// current height.
					up = Quaternion.Euler(0f, 0f, GetMainValue() + turns * 360f) * Vector3.up;
					break;
				}
				case MoveType.ICEBALL:
				case MoveType.BIGICEBALL:
					// Gravity is tripled and the motion is stepped each frame from m_vel, which
					// OnInit zeroes.
					m_vel.y += (0f - TomInGameManager.ingameSetting.gravityScale) * 3f * TimeManager.deltaTime;
					position += m_vel * TimeManager.deltaTime;
					if (position.y < 0f)
					{
						position.y = 0f;
						// A fast landing bounces with half the speed and shakes the camera. The
						// shake grows from 0.01 to 0.1 as the squared speed nears 100. Slower
						// landings stop dead.
						if (m_vel.sqrMagnitude > 1f)
						{
							float bounceDamping = 0.5f;
							m_vel.y = (0f - m_vel.y) * bounceDamping;
							((TomInGameManager)InGameManager.Instance).ShakeCamera(0.1f, Vector3.one * Mathf.Lerp(0.01f, 0.1f, m_vel.sqrMagnitude / 100f));
						}
						else
						{
							m_vel = Vector3.zero;
						}
					}
					break;
				default:
					position.y = 0f;
					break;
				}
				// GetSpeed includes any extra from SetIncreaseSpeed.
				owner.SetMovingVector(Vector3.forward * (mainCharacter.GetCurrentSpeed() + owner.GetSpeed()));
				owner.SetPosition(position, direction, up);
			}
			else if (bullet.GettargetPosBeforeShoot() != Vector3.zero)
			{
				Vector3 vector = bullet.GettargetPosBeforeShoot();
				if ((UnityEngine.Object)bullet.GetOwnerIceKing() != (UnityEngine.Object)null)
				{
					vector.z = bullet.GetOwnerIceKing().GetPosition().z;
				}
				bullet.Move(vector, Vector3.forward, 20f);
			}
			// Escaping 5 or more units ahead of the runner counts as not hit and removes the
			// bullet.
			if (mainCharacter.GetPosition().z + 5f <= owner.GetPosition().z)
			{
				tomInGameManager.NotifyTaskManager_OnAvoid(bullet.GetGroupId(), false);
				owner.DeleteMe();
			}
		}

		public void SetMoveType(MoveType t, float pos, float variation)
		{
			m_variation = variation;
			m_moveType = t;
			SetMainValue(pos);
		}

		/// <summary>
		/// Changes only the type, keeping the earlier main value and variation.
		/// </summary>
		public void SetMoveType(MoveType t)
		{
			m_moveType = t;
		}

		public MoveType GetMoveType()
		{
			return m_moveType;
		}

		public void OnTriggerEnter(Collider other)
		{
			InGameObject componentInParent = other.GetComponentInParent<InGameObject>();
			if ((UnityEngine.Object)componentInParent != (UnityEngine.Object)null && BattleManager.Instance.IsHostile(GetOwner(), componentInParent))
			{
				TomRunnerController tomRunnerController = componentInParent as TomRunnerController;
				if ((UnityEngine.Object)tomRunnerController != (UnityEngine.Object)null)
				{
					// Only hostile runners are hit. The roll check result, inverted, goes to the
					// avoid notice, and damage is dealt either way.
					bool chaseRollCheck = tomRunnerController.GetChaseRollCheck(bullet);
					((TomInGameManager)InGameManager.Instance).NotifyTaskManager_OnAvoid(bullet.GetGroupId(), !chaseRollCheck);
					tomRunnerController.GetDamagedBy(GetOwner());
				}
			}
		}
	}

	public bool shoot;

	private Vector3 targetPosBeforeShoot = Vector3.zero;

	private GameObject Fx_Warhead;

	private ATElectricWave.MyAI m_ai = new ATElectricWave.MyAI();

	private ATIceKing OwnerIceKing;

	private float increaseSpeed;

	private bool setEffect;

	private int groupId;

	public void SetMoveType(ATElectricWave.MyAI.MoveType t, float p, float variation)
	{
		m_ai.SetMoveType(t, p, variation);
		SetEffect(t);
	}

	public void SetMoveType(ATElectricWave.MyAI.MoveType t)
	{
		m_ai.SetMoveType(t);
		SetEffect(t);
	}

	private void SetEffect(ATElectricWave.MyAI.MoveType t)
	{
		// The smoke effect is attached at most once per object, because setEffect is only ever set
		// to true.
		if (!setEffect && (t == ATElectricWave.MyAI.MoveType.BIGICEBALL || t == ATElectricWave.MyAI.MoveType.ICEBALL))
		{
			setEffect = true;
			AttachEffect("FX_iceston_smoke", 0f, Vector3.zero);
		}
	}

	public ATElectricWave.MyAI.MoveType GetMoveType()
	{
		return m_ai.GetMoveType();
	}

	protected override void SetupActionsOnce()
	{
		AddToActionPool(new SimpleLocomotion());
		AddToActionPool(m_ai);
		// The warhead effect is optional; without that child, ActiveWarheadEffect does nothing.
		Transform transform = base.transform.FindChild("FX_Warhead");
		if ((UnityEngine.Object)transform != (UnityEngine.Object)null)
		{
			Fx_Warhead = transform.gameObject;
		}
	}

	protected override void OnInitialization()
	{
		// Clears the homing target so a reused bullet waits at rest until given a new one.
		targetPosBeforeShoot = Vector3.zero;
		ActiveWarheadEffect(active: false);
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

	public void StartShoot()
	{
		shoot = true;
	}

	public void SetTargetPosBeforShoot(Vector3 v)
	{
		targetPosBeforeShoot = v;
	}

	public Vector3 GettargetPosBeforeShoot()
	{
		return targetPosBeforeShoot;
	}

	public void ActiveWarheadEffect(bool active)
	{
		if ((UnityEngine.Object)Fx_Warhead != (UnityEngine.Object)null)
		{
			Fx_Warhead.SetActive(active);
		}
	}

	public void SetOwnerIceKing(ATIceKing iceking)
	{
		OwnerIceKing = iceking;
	}

	public ATIceKing GetOwnerIceKing()
	{
		return OwnerIceKing;
	}

	public void SetIncreaseSpeed(float s)
	{
		increaseSpeed = s;
	}

	public override float GetSpeed()
	{
		return base.GetSpeed() + increaseSpeed;
	}
}
