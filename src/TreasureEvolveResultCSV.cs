/*
 * Holds one evolve result row: item and ability ids, value type, value, chance.
 */
using UnityEngine;

public class TreasureEvolveResultCSV {
	public int ItemId;
	public int ItemAbilityId;
	public string ValueType;
	public int Value;
	public int Chance;
	public string ItemEvolveDescription;
}
