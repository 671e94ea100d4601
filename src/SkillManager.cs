using UnityEngine;

// Sits on the runner: the skill key launches the main character's skill.
public class SkillManager : MonoBehaviour
{
	public void Use()
	{
		InGameManager.Instance.Skill();
	}
}
