// Stand-in for the Google Analytics Plugin for Unity (GoogleAnalyticsV4): this host sends no hits.
using UnityEngine;

public class AppViewHitBuilder
{
    /// <summary>
    /// Unlike the plugin's builder, which keeps the screen name and metric for the hit, this one
    /// drops both and only returns itself.
    /// </summary>
    public AppViewHitBuilder SetScreenName(string screenName) { return this; }

    public AppViewHitBuilder SetCustomMetric(int metricNumber, string value) { return this; }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string androidTrackingCode;
    public string IOSTrackingCode;
    public string productName;
    public string bundleIdentifier;
    public string bundleVersion;

    public void DispatchHits() { }

    public void StartSession() { }

    public void SetUserIDOverride(string userID) { }

    public void LogScreen(AppViewHitBuilder builder) { }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) { }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity) { }
}
