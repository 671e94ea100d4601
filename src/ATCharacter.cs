/*
 * Base for characters whose attack and center points sit one radius along the up vector from their
 * position. A vulnerability flag gates damage over time. DotDamage reuses a single DotDamage
 * action per character, adding it on first use, and restarts it with the given duration, interval
 * and damage.
 */
using UnityEngine;
using Tangent.Game;

public abstract class ATCharacter : ATInGameObjectAbility
{
	protected Transform m_dummy001;
	private bool m_vulnerable = true;

	//----------------------------------------------------------------

	public override void OnModelChanged()
	{
		base.OnModelChanged();

		m_dummy001 = Radical.FindChildIncludingDeactivated(transform, "Dummy001");
	}

	public override Vector3 GetAttackPosition()
	{
		return GetPosition() + GetUp() * GetRadius();
	}

	public override Vector3 GetCenterPosition()
	{
		return GetPosition() + GetUp() * GetRadius();
	}

	//----------------------------------------------------------------

	public void SetVulnerable(bool b)
	{
		m_vulnerable = b;
	}

	public bool GetVulnerable()
	{
		return m_vulnerable;
	}

	public virtual void DotDamage(float executionTime, float repeatingTime, float damage)
	{
		if(m_vulnerable)
		{
			DotDamage dot = (DotDamage)GetAction<DotDamage>();
			if(dot == null)
			{
				dot = (DotDamage)AddToActionPool(new DotDamage());
			}

			dot.SetExecutionTime(executionTime);
			dot.SetRepeatingTimeGap(repeatingTime);
			dot.SetMainValue(damage);
			dot.Enable();
			dot.Execute();
			dot.StartDotDamage();
		}
	}
}
