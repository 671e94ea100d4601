/*
 * Holds one raw localization row: a table name as text, an Id and SubId key, a Formats string and
 * one text column per language.
 */
using UnityEngine;

public class ItemLocalizationCSV {
	public string TableName;
	public int Id;
	public int SubId;
	public string Korean;
	public string Formats;
	public string English;
	public string Japanese;
	public string Chinese;
	public string Spanish;
	public string Portuguese;
	public string French;
	public string Russian;
	public string German;
	public string Italian;
	public string Taiwan;
	public string Turkey;
}
