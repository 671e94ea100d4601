/*
 * Builds Finn's skill with start execute time 2, end time 0, range 5, and the given main value and
 * active time. The skill never triggers itself. Starting it turns on radial blur, attaches the
 * weapon to Dummy001 and overrides the camera with Dummy_cam. Execution in the ActiveSkill state
 * restarts normal running, restores the camera over 0.5, plays ActiveSkill and moves to
 * ActiveSkillEnd. Completion, cancelled or not, finishes the skill, which turns off blur and
 * detaches the weapon.
 */
using UnityEngine;
using Tangent.Game;

public class FinnParameter : TomRunnerController.Parameter
{
    public override Skill GetSkill(float value, float time)
    {
        Skill skill = new FinnSkill();
        skill.SetStartExecuteTime(2);
        skill.SetEndExecuteTime(0);
        skill.SetRange(5);
        skill.SetMainValue(value);
        skill.SetExecutionActiveSkillTime(time);

        return skill;
    }

    private class FinnSkill : Skill
    {
        protected override bool CheckExecutionTrigger()
        {
            return false;
        }

        public override void StartSkill()
        {
            base.StartSkill();

            ATEffectAnimator.RadialBlur(true);
            this.OwnerCharacter.Attach(this.OwnerCharacter.GetWeapon(), "Dummy001", false);              
            TomInGameCamera.Instance.SetCameraTransformOverride(Radical.FindChildIncludingDeactivated(OwnerCharacter.transform, "Dummy_cam"), false, 1f, false);
        }

        public override void FinishSkill()
        {
            base.FinishSkill();

            ATEffectAnimator.RadialBlur(false);
            this.OwnerCharacter.Detach(this.OwnerCharacter.GetWeapon());
        }

        protected override void OnExecution()
        {
            if (skillState != SkillState.ActiveSkill) return;

            base.OnExecution();

            ATEffectAnimator.RadialBlur(true);

            this.OwnerCharacter.StartNormalRunning();
            TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
            this.OwnerCharacter.PlayAnimation("ActiveSkill", 0.2f, float.NegativeInfinity, -1);
            skillState = SkillState.ActiveSkillEnd;
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
            FinishSkill();
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Normal damage is applied on every update after the base update, whatever the skill
            // state.
            ApplyNormalDamage();
        }
    }
}
