/*
 * Resets the client for a fresh login. When enabled, it clears UI builders and cached data,
 * removes two ad-related PlayerPrefs keys, destroys the object named Singleton and loads
 * SplashScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using RennoTro;

public class ReLogin : MonoBehaviour
{
    GameObject m_SingletonParant;
    // Use this for initialization
    void Awake()
    {
        m_SingletonParant = GameObject.Find("Singleton");
    }

    void OnEnable()
    {
        StartCoroutine(ReLoginCoroutine());
    }

    IEnumerator ReLoginCoroutine()
    {
        BuildUI.Instance = null;
        UIBuilderMgr.DicUIBuilders.Clear();
        MonoSingleton<DataMgr>.instance.ClearDataList(true);
        PlayerPrefs.DeleteKey("__UnityAdsRewardedTime");
        PlayerPrefs.DeleteKey("__UnityAdsReceivedCountPerDay");
        Destroy(m_SingletonParant);
        // Waiting one frame lets the Destroy above take effect before the splash scene loads.
        yield return null;
        SceneManager.LoadScene("SplashScene");
    }
}
