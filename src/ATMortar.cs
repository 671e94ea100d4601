/*
 * Sets up a mortar shell that attacks with no cool time and moves on a parabola of height 5. It
 * destroys itself when that movement completes and shows a shadow and a target beacon sized by its
 * radius.
 */
using Tangent.Game;
using UnityEngine;

public class ATMortar : ATInGameObject
{
    protected override void SetupActionsOnce()
    {
        BulletAttack attackAction = new BulletAttack();
        attackAction.SetRange(GetRange());
        attackAction.SetMainValue(GetAttack());
        attackAction.SetCoolTime(0.0f);
        AddToActionPool(attackAction);

        Locomotion locomotion = new SimpleLocomotion();
        locomotion.SetParabolaHeight(5);
        AddToActionPool(locomotion);
		
        locomotion.SetAutoDestructionOnExecutionComplete();
        AddToActionPool(new ShadowCaster(GetRadius()));
		AddToActionPool(new TargetBeacon(GetRadius()));
    }
}
