/*
 * Sends Google Analytics events, screen views, purchases and the user id through a
 * GoogleAnalyticsV4 component on the same object. Awake configures the component, starts the
 * session and stores it in a static field, so every static method is a no-op until that has run.
 * Stage changes are counted and sent as screen views carrying the running count.
 */
using System;
using UnityEngine;
using RennoTro;
using UnityEngine.UI;

public class GAHelper : MonoBehaviour {
    /// <summary>
    /// The object survives scene loads, so the static reference set here stays valid for the rest
    /// of the session.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ga = GetComponent<GoogleAnalyticsV4>();

        ga.bundleVersion = GameDefine.Version;
        ga.androidTrackingCode = "UA-XXXXXXXX-X";
        ga.IOSTrackingCode = "UA-XXXXXXXX-X";

        ga.productName = "AT_Global";
        ga.bundleIdentifier = "com.example.atrglobal";

        ga.DispatchHits();
        ga.StartSession();
    }

    /// <summary>
    /// Counts every StageIsChanged call since startup and is sent as custom metric 1 of each screen
    /// view.
    /// </summary>
    static int _changedCount = 0;
    static GoogleAnalyticsV4 ga = null;

    //google analytics에서 지원되는 category
    //https://developers.google.com/analytics/devguides/collection/protocol/v1/reference
    public enum GAEventCategory
    {
        None,
        Connect,
        InGame,
        Tutorial,
        Quest,
        Character,
        Treasure,
        Shop,
        Friend,
        Portal,
        Ads,
    }

    public static void GABusinessEvent(string transID, string productID, string currency, float amount)
    {
        if (ga != null)
        {
            // Logs the purchase as a transaction with zero tax and shipping, then as a single item
            // of quantity 1 under the CashShop category.
            ga.LogTransaction(transID, "Google", amount, 0, 0);
            ga.LogItem(transID, productID, productID, "CashShop", amount, 1);
        }
    }

    public static void GASetUserID(string userId)
    {
        if (ga != null)
        {
			// Prefixes the id with the server type, so server type X and user 42 give "X_42".
			string serverType = string.Format("{0}_{1}",MonoSingleton<PlayerData>.instance.ServerType.ToString(),userId.ToString());
			ga.SetUserIDOverride(serverType);
        }
    }

    // label이 없는  design 이벤트 선언
    public static void GADesignEvent(string action, long value = 0)
    {
        GADesignEvent(action, string.Empty, value);
    }

    // design 이벤트 선언
    public static void GADesignEvent(string action, string label, long value)
    {
        if (ga != null)
        {
            ga.LogEvent("Design", action, label, value);
        }
    }

    // GAEventCategory category 종류에 따른 ga 이벤트 선언
    public static void GALogEvent(GAEventCategory eventCategory, string action, string label = "", long value = 0)
    {
        if (ga != null)
        {
            ga.LogEvent(eventCategory.ToString(), action, label, value);
        }
    }

    // stage 변경 로직이 일어났다면..
    public static void StageIsChanged(string name)
    {
        ++_changedCount;
		// In-game screens are split by episode, so episode 3 is reported as StageInGame_3.
		if(name =="StageInGame")
		{
			name = name + "_" + MonoSingleton<PlayerData>.instance.CurEpisodeID;
		}
        GAScreen(name, _changedCount);
    }

    // stage 즉, screen 이벤트 선언
    static public void GAScreen(string name, int value = 0)
    {
        if (ga != null)
        {
            // Screen hits are sent only once Awake has set ga; the value goes as custom metric 1.
            ga.LogScreen(new AppViewHitBuilder().SetScreenName(name).SetCustomMetric(1, value.ToString()));

        }
    }
}
