// Stand-in for UnitySerializer (Serialization.UnitySerializer) and its companion Radical: JSON of an object's public fields, and hierarchy helpers.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Serialization
{
    public static class UnitySerializer
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string JSONSerialize(object item)
        {
            return JsonSerializer.Serialize(item, options);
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
