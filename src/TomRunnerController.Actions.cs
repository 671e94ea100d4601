/*
 * Wraps the runner's forward speed in a FloatInterpolator whose max mode re-reads the speed for
 * the runner's current z on every update. It also supplies a Timer that counts a set duration down
 * by frame time.
 */
using UnityEngine;

using Tangent.Game;

public partial class TomRunnerController : ATCharacter
{
	/** 보간되는 속도 */
	private class SpeedController : FloatInterpolator
	{
		private bool m_bMax;

		private TomRunnerController m_runner;

		protected override void OnInit()
		{
			base.OnInit();

			m_bMax = false;
			m_runner = (TomRunnerController)GetOwner();
		}

		public float GetMaxSpeed()
		{
			return m_runner.GetSpeedAt(m_runner.GetPosition().z);
		}

		public void SetMax(float t)
		{
			m_bMax = true;
			base.Set(GetMaxSpeed(), t);
		}

		public new void Set(float v, float t)
		{
			m_bMax = false;
			base.Set(v, t);
		}

		protected override void OnUpdate()
		{
			// 한번 MAX로 설정하면 SpeedController가 종료될때까지 속도 계속 갱신
			if (m_bMax)
			{
				m_targetValue = GetMaxSpeed();
			}

			base.OnUpdate();
		}

		public void CheckMaxSpeed()
		{
			if (m_bMax && !IsActiveNow())
			{
				// Gradually relax to the max speed.
				SetMax(0.5f);
			}
		}
	}

	public class Timer
	{
		private float remainTime = 0;

		public Timer() {}

		// Set timeout.
		public void Set(float d)
		{
			remainTime = d;
		}

		public bool isActive
		{
			get
			{
				return (remainTime > 0);
			}
		}

		public bool Update()
		{
			bool finished = false;

			if (isActive)
			{
				remainTime -= Time.deltaTime;
				// finished is true only on the update where the remaining time drops to zero or
				// below. Later calls see isActive false and return false.
				finished = (!isActive);
			}

			return finished;
		}
	}
}
