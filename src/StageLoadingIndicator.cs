/*
 * Shows or hides one of two loading overlays and keeps the indicator's own GameObject active only
 * while either overlay is showing. init hides both overlays and resets the shared timer.
 */
using UnityEngine;

using RennoTro;
using Tangent;


public class StageLoadingIndicator : Stage {
    public enum LoadingType { None = 0, BMO, Blank }
    public GameObject objBMOLoading;
    public GameObject objBlankLoading;

    public override void init()
    {
        if (objBMOLoading != null && objBlankLoading != null)
        {
            objBlankLoading.SetActive(false);
            objBMOLoading.SetActive(false);
        }

        MonoSingleton<RennoTro.Timer>.instance.Reset();
    }

    /// <summary>
    /// Logs an error and does nothing if either overlay reference is unset, so BuildImage can use
    /// both without checks.
    /// </summary>
    public void SetLoadingImage(bool bActive, LoadingType type)
    {
        if (objBlankLoading == null || objBMOLoading == null)
        {
            Debug.LogError("Null Reference Exception : Loading Indicator GameObject");
            return;
        }

        BuildImage(bActive, type);
    }

    void BuildImage(bool bActive, LoadingType type)
    {
        if (type == LoadingType.Blank)
        {
            objBlankLoading.SetActive(bActive);
        }
        else if (type == LoadingType.BMO)
        {
            objBMOLoading.SetActive(bActive);
        }
        else
        {
            Debug.LogWarning("Setting Loading Indicator Type");

            objBlankLoading.SetActive(bActive);
            objBMOLoading.SetActive(bActive);
        }

        // The root follows its children. Turning BMO on activates it, and turning the last visible
        // overlay off deactivates it.
        if (!objBlankLoading.activeSelf && !objBMOLoading.activeSelf)
            gameObject.SetActive(false);
        else
            gameObject.SetActive(true);
    }
}
