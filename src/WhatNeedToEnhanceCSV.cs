/*
 * Holds coin and cash prices for each item type, grade and enhance level.
 */
using UnityEngine;

public class WhatNeedToEnhanceCSV {
	public string ItemType;
	public int Grade;
	public int EnhanceLevel;
	public int CoinPrices;
	public int CashPrices;
}
