using UnityEngine;

// Sits on the InGameRoot object of the resource scene; the run's objects are shown only in game.
public class InGameRootController : MonoBehaviour
{
    private static InGameRootController root;

    private void Awake()
    {
        root = this;
    }

    public static void SetActiveRoot(bool active)
    {
        if (root != null)
        {
            root.gameObject.SetActive(active);
        }
    }
}
