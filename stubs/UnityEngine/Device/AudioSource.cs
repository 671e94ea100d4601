// Stand-in for the Unity engine (UnityEngine.AudioSource): plain, runs the game's code headless.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        float end = -1f;

        public bool isPlaying { get { return Time.realtimeSinceStartup < end; } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            // The end time ignores pitch, unlike Unity, where pitch changes how long a clip plays.
            end = clip == null ? -1f : loop ? float.PositiveInfinity : Time.realtimeSinceStartup + delay + clip.length;
        }

        public void Stop() { end = -1f; }

        public void Pause() { end = -1f; }
    }
}
