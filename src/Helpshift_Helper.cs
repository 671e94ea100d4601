/*
 * Sets up the Helpshift support SDK in Start and exposes methods for showing conversations and
 * FAQs, asking for a review, sending player metadata, reading notification counts and choosing the
 * SDK language. The methods taking one string argument are receivers for SDK callbacks and mostly
 * just log. Every method except SetSDKLanguage uses the SDK instance without checking it, so Start
 * must have run before any of them is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;
using UnityEngine.UI;

public class Helpshift_Helper : MonoBehaviour
{
	private const string domainName = "gamestudio.helpshift.example";
	private const string GCMSenderID = "YOUR_GCM_SENDER_ID";

	private const string appKey = "YOUR_HELPSHIFT_APP_KEY";
	private const string androidAppID = "YOUR_HELPSHIFT_ANDROID_APP_ID";
	private const string iosAppID = "YOUR_HELPSHIFT_IOS_APP_ID";

    Helpshift.HelpshiftSdk helpshift;

    /// <summary>
    /// Installs the SDK before registering for push, since registration goes through the installed
    /// instance.
    /// </summary>
    void Start()
    {
		helpshift = Helpshift.HelpshiftSdk.getInstance();

        Dictionary<string, object> config = new Dictionary<string, object>();
        // Names the GameObject the SDK sends its callbacks to, so the object carrying this
        // component must use that name to receive them.
        config.Add("unityGameObject", "HelpshiftHelper");
        config.Add("notificationIcon", "at_1_android5plus");
        config.Add("largeNotificationIcon", "at_1_large");

        helpshift.install(appKey, domainName, androidAppID, config);

        RegisterForPush();

    }

    public void OnClickShowConversation(Dictionary<string, object> config)
    {
        // The config dictionary is passed through unchanged, so the caller decides the options.
        helpshift.showConversation(config);
    }

    public void OnClickShowFAQs(Dictionary<string, object> config)
    {
        helpshift.showFAQs(config);
    }

    public void onShowReviewReminderClick()
    {
        helpshift.showAlertToRateAppWithURL("market://details?id=com.example.adventuretime");
    }

    /// <summary>
    /// Sends a snapshot of the player's current values, which are not updated until this method is
    /// called again; the string argument is ignored.
    /// </summary>
    public void updateMetaData(string nothing)
    {
        Debug.Log("Update metadata ************************************************************");

        Dictionary<string, object> config = new Dictionary<string, object>();
		config.Add("UserId", MonoSingleton<PlayerData>.instance.m_UserId);
        config.Add("NickName", MonoSingleton<PlayerData>.instance.m_NickName);
        config.Add("GeoLocation", MonoSingleton<PlayerData>.instance.m_CountryCode);
		config.Add("PlayerLevel", MonoSingleton<PlayerData>.instance.PlayerLevel);
		config.Add("ClientVersion", GameDefine.Version);
		config.Add("Cash", MonoSingleton<PlayerData>.instance.Cash);
		config.Add("Coin", MonoSingleton<PlayerData>.instance.Coin);
		config.Add("Heart", MonoSingleton<PlayerData>.instance.Stamina);
		config.Add("Medal", MonoSingleton<PlayerData>.instance.rankingReward);
		config.Add("SocialPoint", MonoSingleton<PlayerData>.instance.m_SocialPoint);

        helpshift.updateMetaData(config);
    }


    public void helpshiftSessionBegan(string message)
    {
        Debug.Log("Session Began ************************************************************");
    }

    public void helpshiftSessionEnded(string message)
    {
        Debug.Log("Session ended ************************************************************");
    }

    public void didReceiveNotificationCount(string count)
    {
        Debug.Log("Notification async count : " + count);
    }

    public void didReceiveInAppNotificationCount(string count)
    {
        Debug.Log("In-app Notification count : " + count);
    }

    public void newConversationStarted(string message)
    {
    }

    public void userRepliedToConversation(string newMessage)
    {
    }

    public void userCompletedCustomerSatisfactionSurvey(string json)
    {
        Debug.Log("Customer satisfaction information : " + json);
    }

    public void alertToRateAppAction(string message)
    {
        // Only the close and success messages are handled; any other message is ignored.
        if (message == "HS_RATE_ALERT_CLOSE")
        {
            Debug.Log("Alert was Closed");
        }
        else if (message == "HS_RATE_ALERT_SUCCESS")
        {
            Debug.Log("User reviewed my app!!");
        }
    }

	public void GetHelpShiftinAppNotification()
	{
		// Asks the SDK for the unread notification count, which is then delivered through the
		// count callback methods.
		helpshift.getNotificationCount(false);
	}

	public void RegisterForPush()
	{
		helpshift.registerForPush(GCMSenderID);
	}

	/// <summary>
	/// Maps the game language to an SDK language code; any language without its own case, and
	/// English, maps to "en". The call is skipped if Start has not yet created the SDK instance.
	/// </summary>
	public void SetSDKLanguage(LocalizationMgr.ELanguage language)
	{
		string message = string.Empty;
		switch (language)
		{
			case LocalizationMgr.ELanguage.English: message = "en"; break;
			case LocalizationMgr.ELanguage.Korean: message = "ko"; break;
			case LocalizationMgr.ELanguage.Japanese: message = "ja"; break;
			default: message = "en"; break;
		}

		if (helpshift != null)
		{
			helpshift.setSDKLanguage(message);
		}
	}
}
