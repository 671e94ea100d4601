// Stand-in for the Time of Day asset (TOD_Sky, with the game's SetLatitude/GetLatitude): holds the sky's settings and draws nothing.
using UnityEngine;

public class TOD_DayParameters
{
    public Gradient SkyColor = new Gradient();
    public Gradient AmbientColor = new Gradient();
}

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get; private set; }

    public TOD_DayParameters Day = new TOD_DayParameters();

    float latitude;

    public void SetLatitude(float value) { latitude = value; }

    public float GetLatitude() { return latitude; }

    void OnEnable() { Instance = this; }

    void OnDisable()
    {
        if (Instance == this) Instance = null;
    }
}
