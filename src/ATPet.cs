/*
 * A pet that follows the main runner and shoots, with two buffs that drive its AI's double-shot
 * and wide-shot setters. Initialization makes the main runner its action target. SetupActionsOnce
 * creates the locomotion, the shooter AI with range 30 and the two buffs whose callbacks are that
 * AI's setters, so it must run before SetDoubleShot or SetWideShot use the buffs.
 */
using UnityEngine;
using Tangent.Game;

public class ATPet : ATInGameObject
{
    private Buff m_doubleShot;
    private Buff m_wideShot;
    private PetAI m_ai;

    protected override void OnInitialization()
    {
        SetActionTarget(((ATBattleManager)ATBattleManager.Instance).GetMain());
    }

    protected override void SetupActionsOnce()
    {
        AddToActionPool(new SimpleLocomotion());
        m_ai = new PetAI();
        m_ai.SetRange(30);
        AddToActionPool(m_ai);

        // Both buffs are built with identical settings and differ only in the callback they
        // invoke.
        m_doubleShot = new Buff(0, -1, ItemTableMgr.Ability_Effect.None, m_ai.SetDoubleShot, 0, 0, 0, ItemTableMgr.Ability_TriggerCondition.None, 0, 0, 0, false);
        m_wideShot = new Buff(0, -1, ItemTableMgr.Ability_Effect.None, m_ai.SetWideShot, 0, 0, 0, ItemTableMgr.Ability_TriggerCondition.None, 0, 0, 0, false);
		
        AddToActionPool(m_doubleShot);
        AddToActionPool(m_wideShot);
    }

    public void SetDoubleShot(float d)
    {
        m_doubleShot.Execute(d);
    }

    public void SetWideShot(float d)
    {
        m_wideShot.Execute(d);
    }

    private class PetAI : ShooterAI
    {
        protected override bool CheckExecutionTrigger()
        {
            // Each trigger check moves the pet to 2 units above and 0.3 to the right of the main
            // runner, at speed 100.
            this.GetOwner().Move(((ATBattleManager)ATBattleManager.Instance).GetMain().GetPosition() + Vector3.up * 2.0f + Vector3.right * 0.3f, 100.0f);

            return base.CheckExecutionTrigger();
        }
    }
}
