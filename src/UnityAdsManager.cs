/*
 * Static helper around rewarded video ads, used both for a cooldown-limited reward ad (server ad
 * type 1) and a daily-limited revival ad (type 2). A player data country check picks the FreeWheel
 * provider or Unity Ads for each show. Every show first calls AdStart on the server and plays the
 * ad only when that succeeds. The result handlers then call AdEnd and, on success, update the
 * counters and move the game on. The cooldown timestamp and both daily counters live in
 * PlayerPrefs, behind static caches loaded on first read.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using RennoTro;
using static ZenvoMex.HttpNetwork;
using Tangent.Game;
using System.Reflection;

public class UnityAdsManager
{

    #region Public Properties

    /// <summary>
    /// Placement id passed to Unity Ads for both reward and revival ads, and the one checked for
    /// readiness.
    /// </summary>
    static readonly string rewardedAdID = "rewardedVideo";

    /// <summary>
    /// Cooldown between reward ads, in seconds; it stays 300 until a confirmed reward ad reloads it
    /// from the config table.
    /// </summary>
    public static float adCooltimeInSec = 300;

    static UnityAdsManager Instance = null;

    /// <summary>
    /// Cached tick count of the last reward ad; 0 means not yet loaded, so the getter re-reads
    /// PlayerPrefs while the stored value is also 0.
    /// </summary>
    static long _adRewaredTickCache = 0;
    static long adRewardedTick
    {
        get
        {
            if (_adRewaredTickCache == 0)
            {
                // long.Parse throws if the stored string is not a number; a missing key parses the
                // default "0".
                _adRewaredTickCache = long.Parse(PlayerPrefs.GetString("__UnityAdsRewardedTime", "0"));
                // With no stored time, a positive AdOpenPrevSec below the cooldown seeds the
                // timestamp that many seconds in the past, so the cooldown resumes: 120 with a 300
                // s cooldown leaves 180 s.
                if (_adRewaredTickCache == 0 && PlayerData.instance.AdOpenPrevSec > 0 && PlayerData.instance.AdOpenPrevSec < adCooltimeInSec)
                {
                    _adRewaredTickCache = System.DateTime.Now.AddSeconds(-PlayerData.instance.AdOpenPrevSec).Ticks;
                }
                // Cleared after the first load so the seed is applied only once.
                PlayerData.instance.AdOpenPrevSec = 0;
            }
            return _adRewaredTickCache;
        }
        set
        {
            _adRewaredTickCache = value;
            // Stored as a string, since PlayerPrefs has setters only for int, float and string.
            PlayerPrefs.SetString("__UnityAdsRewardedTime", value.ToString());
        }
    }

    /// <summary>
    /// -1 marks the cache as unloaded; GetInt returns 0 when the key is missing.
    /// </summary>
    static int _receivedCounterPerDayCache = -1;
    public static int receivedCountPerDay
    {
        get
        {
            if (_receivedCounterPerDayCache < 0)
            {
                _receivedCounterPerDayCache = PlayerPrefs.GetInt("__UnityAdsReceivedCountPerDay");
            }
            return _receivedCounterPerDayCache;
        }
        set
        {
            _receivedCounterPerDayCache = value;
            PlayerPrefs.SetInt("__UnityAdsReceivedCountPerDay", value);
        }
    }

    /// <summary>
    /// Same caching scheme as the received counter, but counting revival ads; IsReviveEnabled
    /// compares it against the daily limit.
    /// </summary>
    static int _reviveCounterPerDayCache = -1;
    public static int reviveCountPerDay
    {
        get
        {
            if (_reviveCounterPerDayCache < 0)
            {
                _reviveCounterPerDayCache = PlayerPrefs.GetInt("__UnityAdsReviveCountPerDay");
            }
            return _reviveCounterPerDayCache;
        }
        set
        {
            _reviveCounterPerDayCache = value;
            PlayerPrefs.SetInt("__UnityAdsReviveCountPerDay", value);
        }
    }

    public static float adRemainingTimeInSec
    {
        get
        {
            // Cooldown minus the seconds since the last reward: 300 s with an ad 100 s ago gives
            // 200. With no ad recorded the tick is 0, so the result is hugely negative and the ad
            // counts as off cooldown.
            return adCooltimeInSec - (float)TimeSpan.FromTicks(DateTime.Now.Ticks - adRewardedTick).TotalSeconds;
        }
    }

    #endregion


    #region Public methods

    public static bool IsRewardedAdReady()
    {
        Debug.Log("adRemainingTimeInSec:" + adRemainingTimeInSec);
        // A positive remaining time means the cooldown is still running, so no provider is asked.
        if (adRemainingTimeInSec <= 0)
        {
            // The country check chooses the provider here and in every show method below.
            if (MonoSingleton<PlayerData>.instance.CheckFreeWheelCountryCode() == true)
            {
                return FreeWheel.IsReadyToPlayAds();
            }
            else
            {
                return Advertisement.IsReady(rewardedAdID);
            }
        }

        return false;
    }

    public static bool IsReviveAdReady()
    {
        // Checks Unity Ads only and ignores the reward cooldown; revival is limited by the daily
        // count instead.
        return Advertisement.IsReady(rewardedAdID);
    }

    public static bool IsReviveEnabled()
    {
        Debug.Log(string.Format("reviveCountPerDay : {0}", UnityAdsManager.reviveCountPerDay));
        int buildType = (int)GameDefine.BuildType;
        // Global builds read a separate config key for the daily revival limit.
        int adLimit = (buildType == ((int)GameDefine.eBuildType.GSP_NoSpecificPlatform_Global)) ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AdviewRelay_DailyMaxCount_Global") : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AdviewRelay_DailyMaxCount");
        Debug.Log("AdviewRelay_DailyMaxCount  " + adLimit);
        // With a limit of 3, counts 0 to 2 allow revival and 3 blocks it.
        return UnityAdsManager.reviveCountPerDay < adLimit;
    }

    public static void ShowRewardedAd()
    {
        // Ad type 1 marks a reward ad on the server. Nothing is shown unless AdStart succeeds, and
        // the start is stamped with the server time before the ad plays.
        MonoSingleton<PlayerDataMgr>.instance.AdStart(1, (Packet p, bool success) =>
        {
            if (success == true)
            {
                MonoSingleton<PlayerData>.instance.m_ServerAdStartTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
            
                if (MonoSingleton<PlayerData>.instance.CheckFreeWheelCountryCode() == true)
                {
                    // The result arrives in HandleShowResult_freewheel, which mirrors
                    // HandleShowResult.
                    FreeWheelController._instance.RequestLoadingAd(HandleShowResult_freewheel);
                }
                else
                {
                    ShowOptions option = new ShowOptions();
                    option.resultCallback = HandleShowResult;

                    Advertisement.Show(rewardedAdID, option);
                }
            }
        });
    }

    public static void ShowRevivalAd()
    {
        // The daily limit is checked before any server call; once it is reached the player gets
        // message 50106 and, when that popup closes, is sent to the result stage.
        if (IsReviveEnabled())
        {
            if (MonoSingleton<PlayerData>.instance.CheckFreeWheelCountryCode() == true)
            {
                // On the FreeWheel path AdStart is sent without a readiness check; readiness is
                // only checked on the Unity Ads path below.
                MonoSingleton<PlayerDataMgr>.instance.AdStart(2, (Packet p, bool success) =>
                {
                    if (success == true)
                    {
                        MonoSingleton<PlayerData>.instance.m_ServerAdStartTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
                        FreeWheelController._instance.RequestLoadingAd(HandleShowResultForRevival_freewheel);
                    }
                });
            }
            else
            {
                if (IsReviveAdReady())
                {
                    MonoSingleton<PlayerDataMgr>.instance.AdStart(2, (Packet p, bool success) =>
                    {
                        if (success == true)
                        {
                            MonoSingleton<PlayerData>.instance.m_ServerAdStartTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
                            ShowOptions option = new ShowOptions();
                            option.resultCallback = HandleShowResultForRevival;
                            Advertisement.Show(rewardedAdID, option);
                        }
                    });
                }
                else
                {
                    // No Unity Ads revival ad is ready, so message 50107 is shown and no server
                    // call is made.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50107)));
                }
            }
        }
        else
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50106)), (string str) =>
            {
                Debug.Log("Revive AdView Limit");
                MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_Limitted");
            });
        }
    }

    /// <summary>
    /// Result of a Unity Ads revival ad. Only a finished ad that the server confirms through AdEnd
    /// resumes play; skipped or failed ads end the run on the result stage.
    /// </summary>
    static void HandleShowResultForRevival(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    MonoSingleton<PlayerDataMgr>.instance.AdEnd(MonoSingleton<PlayerData>.instance.AdUID, 2, (Packet p, bool success) =>
                    {
                        if (success == true)
                        {
                            // The revival count is read by reflection from a public field v_cnt on
                            // the packet's runtime type; if there is no such field, the stored
                            // count is kept. The cast throws if the field holds anything other
                            // than an int.
                            FieldInfo fi_v_cnt = p.GetType().GetField("v_cnt");
                            if (fi_v_cnt != null)
                            {
                                reviveCountPerDay = (int)fi_v_cnt.GetValue(p);
                            }
                            PlayerData.instance.usedRevival = true;
                            // Pause type, stage and revival count are all set before the continue
                            // event is sent.
                            StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
                            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
                            BattleManager.Instance.SetRevivalCountByCashOrAds();
                            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameContinue_SelectContinue");
                        }
                    });
                    // Logged as soon as AdEnd is sent, before the server replies and whether or
                    // not it succeeds.
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_finished");
                }
                break;
            case ShowResult.Skipped:
                {
                    Debug.Log("The ad was skipped before reaching the end.");
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_Skipped");
                }
                break;
            case ShowResult.Failed:
                {
                    Debug.LogError("The ad failed to be shown.");
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_Failed");
                }
                break;
        }
    }

    /// <summary>
    /// Result of a Unity Ads reward ad. A finished ad confirmed by AdEnd (type 1) updates the
    /// cooldown and daily count. Skipped or failed ads hide the server loading indicator and show
    /// message 70017 or 70018.
    /// </summary>
    static void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    MonoSingleton<PlayerDataMgr>.instance.AdEnd(MonoSingleton<PlayerData>.instance.AdUID, 1, (Packet p, bool success) =>
                    {
                        if (success == true)
                        {
                            MonoSingleton<PlayerData>.instance.AdOpenPrevSec = 0;

                            Debug.Log("The ad was successfully shown.");
                            int buildType = (int)GameDefine.BuildType;
                            // The cooldown is reloaded from config on each confirmed reward, so
                            // later readiness checks use the configured value instead of 300.
                            adCooltimeInSec = (buildType == ((int)GameDefine.eBuildType.GSP_NoSpecificPlatform_Global)) ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time_Global") : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time");
                            DateTime savedTime = new DateTime(adRewardedTick);
                            // The date must be compared before the timestamp is overwritten below,
                            // or every reward would look like the same day. A tick of 0 is year 1,
                            // which always counts as a new day.
                            bool isNewDay = savedTime.Date != DateTime.Now.Date;

                            adRewardedTick = DateTime.Now.Ticks;
                            if (isNewDay == true)
                            {
                                // Reset on the first reward of a new day; the server's v_cnt, if
                                // present, then replaces it.
                                receivedCountPerDay = 0;
                            }
                            FieldInfo fi_v_cnt = p.GetType().GetField("v_cnt");
                            if (fi_v_cnt != null)
                            {
                                receivedCountPerDay = (int)fi_v_cnt.GetValue(p);
                            }

                            Debug.Log("receivedCountPerDay:" + receivedCountPerDay);
                            // The lobby ad icon is refreshed after the counters change, before the
                            // success popup (message 50028) opens.
                            StageLobby.instance.SetAdIcon();
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50028)), (string str) => { });
                        }
                    });
                }
                break;
            case ShowResult.Skipped:
                {
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70017)), (string str) => { });              
                }
                break;
            case ShowResult.Failed:
                {
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70018)), (string str) => { });    
                }
                break;
        }
    }
    /// <summary>
    /// FreeWheel counterpart of HandleShowResultForRevival, with the same steps for each result;
    /// only the result enum type differs.
    /// </summary>
    static void HandleShowResultForRevival_freewheel(global::FreeWheel.ShowResult result)
    {
        switch (result)
        {
            case global::FreeWheel.ShowResult.Finished:
                {
                    MonoSingleton<PlayerDataMgr>.instance.AdEnd(MonoSingleton<PlayerData>.instance.AdUID, 2, (Packet p, bool success) =>
                    {
                        if (success == true)
                        {
                            FieldInfo fi_v_cnt = p.GetType().GetField("v_cnt");
                            if (fi_v_cnt != null)
                            {
                                reviveCountPerDay = (int)fi_v_cnt.GetValue(p);
                            }
                            PlayerData.instance.usedRevival = true;
                            StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;
                            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
                            BattleManager.Instance.SetRevivalCountByCashOrAds();
                            MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGameContinue_SelectContinue");
                        }
                    });
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_finished");
                }
                break;
            case global::FreeWheel.ShowResult.Skipped:
                {
                    Debug.Log("The ad was skipped before reaching the end.");
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_Skipped");
                }
                break;
            case global::FreeWheel.ShowResult.Failed:
                {
                    Debug.LogError("The ad failed to be shown.");
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageResult");
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageGameResult");
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Ads, "AdRevival_Failed");
                }
                break;
        }
    }
    /// <summary>
    /// FreeWheel counterpart of HandleShowResult; in the failed case it also logs an error after
    /// the popup.
    /// </summary>
    static void HandleShowResult_freewheel(global::FreeWheel.ShowResult result)
    {
        switch (result)
        {
            case global::FreeWheel.ShowResult.Finished:
                {
                    MonoSingleton<PlayerDataMgr>.instance.AdEnd(MonoSingleton<PlayerData>.instance.AdUID, 1, (Packet p, bool success) =>
                    {
                        if (success == true)
                        {
                            MonoSingleton<PlayerData>.instance.AdOpenPrevSec = 0;

                            Debug.Log("The ad was successfully shown.");
                            int buildType = (int)GameDefine.BuildType;
                            adCooltimeInSec = (buildType == ((int)GameDefine.eBuildType.GSP_NoSpecificPlatform_Global)) ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time_Global") : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time");
                            DateTime savedTime = new DateTime(adRewardedTick);
                            // Same ordering rule as the Unity Ads handler: the dates are compared
                            // before the timestamp is replaced.
                            bool isNewDay = savedTime.Date != DateTime.Now.Date;

                            adRewardedTick = DateTime.Now.Ticks;
                            if (isNewDay == true)
                            {
                                receivedCountPerDay = 0;
                            }
                            FieldInfo fi_v_cnt = p.GetType().GetField("v_cnt");
                            if (fi_v_cnt != null)
                            {
                                receivedCountPerDay = (int)fi_v_cnt.GetValue(p);
                            }
                            Debug.Log("receivedCountPerDay:" + receivedCountPerDay);
                            StageLobby.instance.SetAdIcon();
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50028)), (string str) => { });
                        }
                    });
                }
                break;
            case global::FreeWheel.ShowResult.Skipped:
                {
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70017)), (string str) => { });
                }
                break;
            case global::FreeWheel.ShowResult.Failed:
                {
                    MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70018)), (string str) => { });

                    Debug.LogError("The ad failed to be shown.");
                }
                break;
        }
    }    
    #endregion

}
