/*
 * Holds great-success chances from coin and from cash for each item type, grade and level.
 */
using UnityEngine;

public class ChanceOfGreatSuccessCSV {
	public string ItemType;
	public int Grade;
	public int Level;
	public int ChanceFromCoin;
	public int ChanceFromCash;
}
