// Stand-in for Unity Logs Viewer (Reporter, with the game's ReporterDisable): there is no on-screen log viewer here.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void ReporterDisable() { enabled = false; }
}
