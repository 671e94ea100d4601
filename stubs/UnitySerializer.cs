// Stand-in for UnitySerializer (Serialization.UnitySerializer) and its companion Radical: JSON of an object's public fields, and hierarchy helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Serialization
{
    public static class UnitySerializer
    {
        public static string JSONSerialize(object item)
        {
            StringBuilder json = new StringBuilder();
            Write(json, item);
            return json.ToString();
        }

        static void Write(StringBuilder json, object value)
        {
            if (value == null) json.Append("null");
            else if (value is string || value is char || value is Enum || value is DateTime) json.Append(JsonSerializer.Serialize(value.ToString()));
            else if (value is bool flag) json.Append(flag ? "true" : "false");
            else if (value.GetType().IsPrimitive || value is decimal) json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is IDictionary dictionary)
            {
                string separator = "";
                json.Append('{');
                foreach (DictionaryEntry entry in dictionary)
                {
                    json.Append(separator).Append(JsonSerializer.Serialize(entry.Key.ToString())).Append(':');
                    Write(json, entry.Value);
                    separator = ",";
                }
                json.Append('}');
            }
            else if (value is IEnumerable list)
            {
                string separator = "";
                json.Append('[');
                foreach (object element in list)
                {
                    json.Append(separator);
                    Write(json, element);
                    separator = ",";
                }
                json.Append(']');
            }
            else
            {
                string separator = "";
                json.Append('{');
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    json.Append(separator).Append(JsonSerializer.Serialize(field.Name)).Append(':');
                    Write(json, field.GetValue(value));
                    separator = ",";
                }
                json.Append('}');
            }
        }
    }
}

public static class Radical
{
    public static Transform FindChildIncludingDeactivated(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name) return child;
            Transform found = FindChildIncludingDeactivated(child, name);
            if (found != null) return found;
        }
        return null;
    }

    public static void SetParent(GameObject child, GameObject parent) { child.transform.SetParent(parent.transform, false); }

    public static void SetParent(Transform child, GameObject parent) { child.SetParent(parent.transform, false); }

    public static int FindIndex<T>(this IEnumerable<T> items, Predicate<T> match)
    {
        int index = 0;
        foreach (T item in items)
        {
            if (match(item)) return index;
            index++;
        }
        return -1;
    }

    public static T[] GetAllComponentsInChildren<T>(this Transform parent) { return parent.GetComponentsInChildren<T>(true); }

    public static void DestroyChildren(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++) UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
    }
}
