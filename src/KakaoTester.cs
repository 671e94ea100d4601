using UnityEngine;

public class KakaoTester : MonoBehaviour
{
    bool isBtnSelected = false;

    // Use this for initialization
    void Start()
    {
        // Initializes the native helpers once when this object starts.
        NativeHelperContainer.Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
    }
}
