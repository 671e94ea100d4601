using Tangent.Game;

// Jake's runner parameters: an active skill of the given strength and active time.
public class JakeParameter : TomRunnerController.Parameter
{
	public override Skill GetSkill(float value, float time)
	{
		Skill skill = new Skill();
		skill.SetRange(5);
		skill.SetMainValue(value);
		skill.SetExecutionActiveSkillTime(time);
		return skill;
	}
}
