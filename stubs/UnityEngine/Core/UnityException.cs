// Stand-in for the Unity engine (UnityEngine.UnityException): plain, runs the game's code headless.
namespace UnityEngine
{
    public class UnityException : System.Exception { }
}
