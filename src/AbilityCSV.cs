/*
 * Holds one ability row: id, name, trigger and effect text, target, grade and icon.
 */
using UnityEngine;

public class AbilityCSV {
	public int AbilityId;
	public string Name;
	public string TriggerType;
	public string Effect;
	public string TriggerCondition;
	public string Target;
	public int SpecialTarget_ItemId;
	public int Grade;
	public string Icon;
}
