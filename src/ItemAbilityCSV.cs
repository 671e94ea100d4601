/*
 * Links an item to an ability, with unlock conditions, level bounds and description keys.
 */
using UnityEngine;

public class ItemAbilityCSV {
	public int ItemAbilityId;
	public int ItemId;
	public int AbilityId;
	public string EnhanceType;
	public int OpenLevel;
	public int OpenIfEvolved;
	public string AbilitySkillDescription;
	public string AbilitySkillCaptionDescription;
	public int DefaultLevel;
	public int MaxLevel;
}
