// Stand-in for the Unity engine (UnityEngine.HideFlags, SendMessageOptions, LayerMask): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName) && names.Count < 32) names.Add(layerName);
            return names.IndexOf(layerName);
        }
    }
}
