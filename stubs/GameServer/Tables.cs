// Stand-in for the game's server: the data tables the game ships, read directly as JSON.
using System.Collections.Generic;
using System.IO;
using LitJson;

public class Tables
{
	readonly string dir;
	readonly Dictionary<string, List<JsonData>> sheets = new Dictionary<string, List<JsonData>>();

	public Tables(string dir)
	{
		this.dir = dir;
	}

	public List<JsonData> Rows(string sheet)
	{
		lock (sheets)
		{
			List<JsonData> rows;
			if (!sheets.TryGetValue(sheet, out rows))
			{
				rows = new List<JsonData>();
				JsonData all = JsonMapper.ToObject(File.ReadAllText(Path.Combine(dir, sheet + ".json")));
				for (int i = 0; all.IsArray && i < all.Count; i++)
					rows.Add(all[i]);
				sheets[sheet] = rows;
			}
			return rows;
		}
	}

	public List<JsonData> Where(string sheet, string key, long value)
	{
		return Rows(sheet).FindAll(r => I(r, key) == value);
	}

	public JsonData Row(string sheet, string key, long value)
	{
		return Rows(sheet).Find(r => I(r, key) == value);
	}

	public int Config(string key)
	{
		JsonData row = Rows("Config").Find(r => S(r, "Key") == key);
		return row == null ? 0 : (int)I(row, "Value");
	}

	public string ItemType(int itemId)
	{
		JsonData row = Row("Item", "ItemId", itemId);
		return row == null ? "" : S(row, "ItemType");
	}

	public static long I(JsonData row, string key)
	{
		if (row == null || !row.ContainsKey(key))
			return 0;
		JsonData v = row[key];
		long n;
		return v.IsInt ? (int)v : v.IsLong ? (long)v : v.IsDouble ? (long)(double)v : v.IsString && long.TryParse((string)v, out n) ? n : 0;
	}

	public static string S(JsonData row, string key)
	{
		return row == null || !row.ContainsKey(key) || row[key] == null ? "" : row[key].ToString();
	}

	// Cells like {"Reward": [["1", "100"]]} hold a JSON list of string rows.
	public static List<string[]> Nested(JsonData row, string key)
	{
		List<string[]> result = new List<string[]>();
		string text = S(row, key);
		if (text.Length == 0)
			return result;
		JsonData all = JsonMapper.ToObject(text);
		foreach (string name in all.Keys)
		{
			JsonData list = all[name];
			for (int i = 0; i < list.Count; i++)
			{
				string[] cells = new string[list[i].Count];
				for (int j = 0; j < cells.Length; j++)
					cells[j] = list[i][j].ToString();
				result.Add(cells);
			}
		}
		return result;
	}
}
