// Stand-in for the Unity engine (UnityEngine.Handheld): the headless device shows no movie.
namespace UnityEngine
{
    public enum FullScreenMovieControlMode { Hidden = 3 }

    public enum FullScreenMovieScalingMode { Fill = 3 }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
    }
}
