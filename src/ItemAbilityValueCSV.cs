/*
 * Holds one row of ability values for an ItemAbilityId at one EnhanceLevel: trigger thresholds,
 * values, chances, cooldown bounds and durations.
 */
using UnityEngine;

public class ItemAbilityValueCSV 
{
	public int ItemAbilityId;
	public int EnhanceLevel;
	public int TriggerConditionValue1;
	public int TriggerConditionValue2;
	public int Value1;
	public int Value2;
	public int UseAblePercent;
	public int AvailableNumber;
	public int ExecuteChance;
	public int MinCoolTime;
	public int MaxCoolTime;
	public int EffectiveTime;
	public int AbilityMaxTime;//어빌리티 오르비드 능력의 지속시간..
}
