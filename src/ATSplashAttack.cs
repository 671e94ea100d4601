/*
 * A bullet that attacks with its range and attack and no cool time, moves by simple locomotion,
 * and deletes itself at once when an action destroys it.
 */
using System;
using UnityEngine;
using Tangent.Game;
using ZenvoMex;

class ATSplashAttack : ATBullet
{
    protected override void SetupActionsOnce()
    {
        m_attack = new BulletAttack();
        m_attack.SetRange(GetRange());
        m_attack.SetMainValue(GetAttack());
        m_attack.SetCoolTime(0);
        AddToActionPool(m_attack);
        AddToActionPool(new SimpleLocomotion());
    }

    protected override void OnDestroyedByAction(Tangent.Game.Action cause)
    {
        DeleteMe();
    }
}
