// Stand-in for UnitySerializer (Serialization.UnitySerializer) and its companion Radical: JSON of an object's public fields, and hierarchy helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace Serialization
{
    public static class UnitySerializer
    {
        // Like the library, each value is written by its runtime type: a class's subclasses in its assembly are written with their own fields.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { ByRuntimeType } } };

        static void ByRuntimeType(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object || info.Type.IsSealed) return;
            Type[] derived = info.Type.Assembly.GetTypes().Where(t => t.IsSubclassOf(info.Type) && !t.IsAbstract && !t.ContainsGenericParameters).ToArray();
            if (derived.Length == 0) return;
            info.PolymorphismOptions = new JsonPolymorphismOptions { UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToNearestAncestor };
            foreach (Type type in derived) info.PolymorphismOptions.DerivedTypes.Add(new JsonDerivedType(type));
        }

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
