/*
 * A mob whose attack AI is one RushNCrusherAI made with the object, so the offset, engaged object
 * and target set here reach the same AI that ATMob configures and pools. It skips the idle
 * animation on move completion.
 */
using UnityEngine;
using Tangent.Game;
using ZenvoMex;

public class ATRushNCrusher : ATMob
{
    private RushNCrusherAI m_rushAI = new RushNCrusherAI();

    public void SetOffset(Vector3 offset)
    {
        m_rushAI.SetOffset(offset);
    }

    public Vector3 GetOffset()
    {
        return m_rushAI.GetOffset();
    }

    public void SetEngaged(InGameObject target)
    {
        m_rushAI.SetEngaged(target);
    }

    public void SetTarget(InGameObject target)
    {
        m_rushAI.SetMainActionTarget(target);
    }

    protected override IGOAction GetAttackAIInstance()
    {
        return m_rushAI;
    }

    public override void OnMoveCompletion(bool canceled)
    {
        // Do nothing..
    }

    public void BlowUp()
    {
        DynamicPlatform.Instance.Blowup(transform.position, 10.0f, 5000.0f);
    }
}
