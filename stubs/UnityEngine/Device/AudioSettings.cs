// Stand-in for the Unity engine (UnityEngine.AudioSettings): the audio clock runs with the frame clock.
namespace UnityEngine
{
    public static class AudioSettings
    {
        public static double dspTime { get { return Time.unscaledNow; } }
    }
}
