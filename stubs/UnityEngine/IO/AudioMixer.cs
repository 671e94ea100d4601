// Stand-in for the Unity engine (UnityEngine.Audio.AudioMixer): plain, runs the game's code headless.
using System;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly AudioMixerGroup[] groups;

        public AudioMixer() { groups = new[] { new AudioMixerGroup { name = "Master" } }; }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            Array.FindAll(groups, g => g.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    public class AudioMixerGroup : Object { }
}
