using UnityEngine;

// Sits on the camera that draws the run's skybox; rendering only, nothing to do headless.
public class SkyboxCamera : MonoBehaviour
{
}
