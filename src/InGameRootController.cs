using UnityEngine;

// Sits on the InGameRoot object of the resource scene and hides it at load; the run's objects are shown only in game.
public class InGameRootController : MonoBehaviour
{
    private static InGameRootController root;

    private void Awake()
    {
        root = this;
        gameObject.SetActive(false);
    }

    public static void SetActiveRoot(bool active)
    {
        if (root != null)
        {
            root.gameObject.SetActive(active);
        }
    }
}
