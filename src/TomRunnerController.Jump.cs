/*
 * Tracks what the runner passes over during a jump so that landing can report a jumped-over
 * object. StartJump records the takeoff foothold and position. OnTheAir collects the objects seen
 * below while the lane is unchanged. OnLanding then returns the farthest collected object, but
 * only when the landing z lies beyond it and the runner didn't land on one of them. A Bus is
 * always reduced to its GetTheLast object before comparing.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoMex;
using RennoTro;

using Tangent.Game;

public partial class TomRunnerController : ATCharacter
{
	private class JUMP_DATA
	{
		private UnityEngine.Object m_startingObject;

		private bool checking;

		private HashSet<TomInGameObject> m_checkingObjects = new HashSet<TomInGameObject>();

		private Vector3 m_startingPosition;

		public void StartJump(UnityEngine.Object foothold, Vector3 pos)
		{
			checking = true;
			if (foothold is Bus)
			{
				m_startingObject = ((Bus)foothold).GetTheLast();
			}
			else
			{
				m_startingObject = foothold;
			}
			m_checkingObjects.Clear();
			m_startingPosition = pos;
		}

		public bool OnTheAir(TomInGameObject under, Vector3 pos)
		{
			if (checking)
			{
				// Any change of x from the takeoff position, such as a lane change, stops
				// collection for the rest of this jump.
				if(m_startingPosition.x != pos.x)
				{
					this.checking = false;
				}
				if (under is Bus)
				{
					var bus = (Bus)under;
					under = bus.GetTheLast();
				}
				if (under != null)
				{
					if (m_startingObject != under)
					{
						m_checkingObjects.Add((TomInGameObject)under);
					}
				}
			}

			return this.checking;
		}

		public TomInGameObject OnLanding(UnityEngine.Object foothold, Vector3 pos)
		{
			if (checking)
			{
				checking = false;

				if (foothold is Bus)
				{
					foothold = ((Bus)foothold).GetTheLast();
				}
				bool normalFoothold = true;
				TomInGameObject farestObject = null;
				foreach (TomInGameObject io in m_checkingObjects)
				{
					if (farestObject == null || farestObject.GetPosition().z < io.GetPosition().z)
					{
						farestObject = io;
					}
					// Landing on a collected object means it was landed on rather than jumped
					// over, so null is returned.
					if (foothold == io)
					{
						normalFoothold = false;
						break;
					}
				}
				if (normalFoothold)
				{
					if (farestObject != null)
					{
						if (farestObject.GetPosition().z < pos.z)
						{
							return farestObject;
						}
					}
				}
			}

			return null;
		}
	}
}
