/*
 * Projectile that, on setup, adds a bullet attack using its own range and attack value with no
 * cooldown, plus simple movement and, when enabled with a positive radius, a shadow.
 */
using System;
using UnityEngine;
using Tangent.Game;

class ATBullet : ATInGameObject
{
    protected BulletAttack m_attack;
    public bool m_shadow = true;
    
    //----------------------------------------------------------------

    protected override void SetupActionsOnce()
    {
        m_attack = new BulletAttack();
        m_attack.SetRange(GetRange());
        m_attack.SetMainValue(GetAttack());
        m_attack.SetCoolTime(0);
        AddToActionPool(m_attack);
		AddToActionPool(new SimpleLocomotion());

		if(m_shadow && GetRadius() > 0f)
			AddToActionPool(new ShadowCaster(GetRadius()));
    }

	protected override void OnDestroyedByAction(Tangent.Game.Action cause)
	{
		// The bullet is removed 0.3 seconds after an action destroys it.
		Delete(0.3f);
	}

	public void SetPenetration(bool p)
	{
		m_attack.SetPenetration(p);
	}
}
