using Tangent.Game;

// Princess Bubblegum's (and the other characters') runner parameters: an active skill of the given strength and active time.
public class PBParameter : TomRunnerController.Parameter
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
