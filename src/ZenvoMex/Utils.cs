/*
 * Builds arrays of row objects from exported table text by reflection, splits comma lists and
 * nested JSON arrays into values, rounds floats, strips fixed Unicode ranges from text, and keeps
 * an object's fields as encrypted JSON through UTIL. For both table formats T is the array type:
 * NewRows fills it with fresh rows, then SetField matches each column name to a public field and
 * converts the cell text. Loading expects text in the shape saving writes, which is one JSON
 * string per field holding a one-item array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using LitJson;
using RennoTro;

namespace ZenvoMex
{
    public static class Utils
    {
        public static bool IsEnumParseName(Type enumType, string name)
        {
            // Null gives false before Enum.IsDefined, which throws on null; names match exactly
            // and by case, so "success" fails.
            return name != null && Enum.IsDefined(enumType, name);
        }

        // Table rows from JSON: an array of objects whose keys are the row class's field names. As in the
        // sheet they are exported from, a column that any row holds is a cell of every row, empty where a row lacks it.
        public static T GetInstance_Docs<T>(string json)
        {
            JsonData rows = JsonMapper.ToObject(json);
            List<string> columns = new List<string>();
            for (int i = 0; i < rows.Count; i++)
            {
                foreach (string key in rows[i].Keys)
                {
                    if (!columns.Contains(key))
                    {
                        columns.Add(key);
                    }
                }
            }
            Array result = NewRows<T>(rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                foreach (string column in columns)
                {
                    // A row lacking the column gets "": a string field takes it, and other types
                    // keep their initial value. For [{"Id":1,"Name":"a"},{"Id":2}] the second
                    // row's Name becomes "".
                    SetField(result.GetValue(i), column, rows[i].ContainsKey(column) ? CellText(rows[i][column]) : "");
                }
            }
            return (T)(object)result;
        }

        // Table rows from CSV: a header row of field names, then one row a line.
        public static T GetInstance_Docs<T>(string[] lines)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in lines)
            {
                if (line.Trim().Length > 0)
                {
                    rows.Add(SplitCsvLine(line));
                }
            }
            // The first non-blank line is the header; Math.Max keeps the count at 0 for empty
            // input, where CreateInstance would throw on -1.
            Array result = NewRows<T>(Math.Max(rows.Count - 1, 0));
            for (int i = 1; i < rows.Count; i++)
            {
                // Only cells under a header are set: with header "Id,Name", a line "5" sets Id
                // alone and "5,a,x" drops x.
                for (int c = 0; c < rows[0].Length && c < rows[i].Length; c++)
                {
                    SetField(result.GetValue(i - 1), rows[0][c], rows[i][c]);
                }
            }
            return (T)(object)result;
        }

        /// <summary>
        /// T must be an array type, or GetElementType gives null and CreateInstance throws; a class
        /// element type needs a public parameterless constructor.
        /// </summary>
        private static Array NewRows<T>(int count)
        {
            Type rowType = typeof(T).GetElementType();
            Array rows = Array.CreateInstance(rowType, count);
            for (int i = 0; i < count; i++)
            {
                rows.SetValue(Activator.CreateInstance(rowType), i);
            }
            return rows;
        }

        /// <summary>
        /// Strings come back unquoted and anything else as its JSON text, so 5 gives "5"; null
        /// stays null, which SetField skips.
        /// </summary>
        private static string CellText(JsonData cell)
        {
            if (cell == null)
            {
                return null;
            }
            return cell.IsString ? (string)cell : cell.ToJson();
        }

        // Unknown columns and empty cells leave the field as the row class initializes it.
        private static void SetField(object row, string name, string text)
        {
            // Trimming lets a header " Id " match Id; GetField finds public fields only, so other
            // columns are ignored.
            FieldInfo field = row.GetType().GetField(name.Trim());
            if (field == null || text == null || (text.Length == 0 && field.FieldType != typeof(string)))
            {
                return;
            }
            Type type = field.FieldType;
            if (type == typeof(string))
            {
                field.SetValue(row, text);
            }
            else if (type.IsEnum)
            {
                // Text that is not an exact member name, such as "2", is ignored instead of making
                // Enum.Parse throw.
                if (Enum.IsDefined(type, text))
                {
                    field.SetValue(row, Enum.Parse(type, text));
                }
            }
            else if (type == typeof(bool))
            {
                // Only "1" and "true" in any letter case give true; "yes" or " true" give false.
                field.SetValue(row, text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                // The invariant culture makes "1.5" read alike on every locale; text that does not
                // parse, like "abc" for an int, throws out of GetInstance_Docs.
                field.SetValue(row, Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Commas inside double quotes stay in the cell, the quotes are dropped, a doubled quote
        /// inside them keeps one, and \r is dropped: a,"b,""c""",d gives a | b,"c" | d.
        /// </summary>
        private static string[] SplitCsvLine(string line)
        {
            List<string> cells = new List<string>();
            System.Text.StringBuilder cell = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    cell.Append(c);
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            cells.Add(cell.ToString());
            return cells.ToArray();
        }

        public static int[] ConvertToIntList(this string text)
        {
            // " 1, 2,,3" gives [1,2,3], but "1, ,2" throws FormatException, because the blank
            // piece survives the split and trims to "".
            return Array.ConvertAll(ConvertToStrList(text), int.Parse);
        }

        public static string[] ConvertToStrList(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }
            return Array.ConvertAll(text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => s.Trim());
        }

        public static byte[] ConvertToByteList(string text)
        {
            return Array.ConvertAll(ConvertToStrList(text), byte.Parse);
        }

        // {"Items":[["1","100"],["2","5"]]} with key "Items" gives two rows of two cells.
        public static List<string[]> ConvertJsonToStringList(string key, string json)
        {
            List<string[]> result = new List<string[]>();
            if (string.IsNullOrEmpty(json))
            {
                return result;
            }
            JsonData rows = JsonMapper.ToObject(json)[key];
            for (int i = 0; i < rows.Count; i++)
            {
                string[] cells = new string[rows[i].Count];
                for (int c = 0; c < cells.Length; c++)
                {
                    cells[c] = CellText(rows[i][c]);
                }
                result.Add(cells);
            }
            return result;
        }

        public static float RoundValue(this float value, int digits = 2)
        {
            // Halves go away from zero, so 0.125f to 2 digits gives 0.13 where to-even rounding
            // would give 0.12; the result is then the nearest float.
            return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        public static string RestrictEmoji(string text)
        {
            // Removes every UTF-16 surrogate, and with it every character beyond the Basic
            // Multilingual Plane, plus U+2600 to U+27BF, U+FE0F and U+200D.
            return Regex.Replace(text, "[\uD800-\uDFFF\u2600-\u27BF\uFE0F\u200D]", string.Empty);
        }

        private const BindingFlags SavedFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Saves every field, private ones included (the run's values sit in private buffers), each as the JSON text
        // of a one-value array (the reader takes no bare value); properties are not read.
        public static void SaveWithEncrypt<T>(T data, string key)
        {
            JsonWriter writer = new JsonWriter();
            writer.WriteObjectStart();
            // Fields come from typeof(T), so a subclass passed as its base type saves only that
            // type's fields, and GetFields returns no private fields declared in base classes.
            foreach (FieldInfo field in typeof(T).GetFields(SavedFields))
            {
                writer.WritePropertyName(field.Name);
                // An int field score of 5 is stored as "score":"[5]".
                writer.Write(JsonMapper.ToJson(new object[] { field.GetValue(data) }));
            }
            writer.WriteObjectEnd();
            UTIL.PreSetStringWithEncrypt(key, writer.ToString());
        }

        // Overwrites the fields of target with the saved copy; throws when none can be read.
        public static void LoadWithDecrypt<T>(string key, T target)
        {
            JsonData saved = JsonMapper.ToObject(UTIL.PreGetStringWithDecrypt(key));
            foreach (FieldInfo field in typeof(T).GetFields(SavedFields))
            {
                // Fields the saved text lacks keep the values target already holds.
                if (saved.ContainsKey(field.Name))
                    field.SetValue(target, ReadSavedValue((string)saved[field.Name], field.FieldType));
            }
        }

        // JSON keys are strings: a dictionary keyed by int is read with string keys, then parsed.
        private static object ReadSavedValue(string json, Type type)
        {
            bool intKeyed = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) && type.GetGenericArguments()[0] == typeof(int);
            Type readType = intKeyed ? typeof(Dictionary<,>).MakeGenericType(typeof(string), type.GetGenericArguments()[1]) : type;
            object value = ((Array)JsonMapper.ToObject(json, readType.MakeArrayType())).GetValue(0);
            if (!intKeyed || value == null)
                return value;

            System.Collections.IDictionary result = (System.Collections.IDictionary)Activator.CreateInstance(type);
            // Saved {"3":10} becomes key 3 with value 10; keys that parse to the same int, such as
            // "3" and "03", make Add throw.
            foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)value)
                result.Add(int.Parse((string)entry.Key, CultureInfo.InvariantCulture), entry.Value);
            return result;
        }
    }
}
