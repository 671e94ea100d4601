/*
 * Wraps a Java controller class through Unity's Java bridge. Init looks up the current Unity
 * activity and passes it to the Java class's static init, along with a GameObject name and a
 * method name that the Java side can send messages to. The other methods reuse the cached class
 * handle, so Init must run first or freeWheel is still null. Results come back later as strings
 * that match the k constants.
 */
using System;
using UnityEngine;

public static class FreeWheel
{
	/// <summary>
	/// The controller passes Finished when a show ends and Failed when a request fails or errors.
	/// </summary>
	public enum ShowResult
	{
		Finished,
		Skipped,
		Failed,
	}
	
	/// <summary>
	/// The controller switches on exact string matches, so these must match the messages the Java
	/// side sends, character for character.
	/// </summary>
	public const string kRequestStarted = "REQUEST_STARTED";
	public const string kRequestEnded   = "REQUEST_ENDED";
	public const string kRequestFailed  = "REQUEST_FAILED";
	public const string kShowStarted    = "SHOW_STARTED";
	public const string kSlotLoaded     = "SLOT_LOADED";
	public const string kShowEnded      = "SHOW_ENDED";
	public const string kError          = "ERROR";

	public static Action<ShowResult> FWResultCallback;

	static AndroidJavaClass freeWheel;   
	static AndroidJavaObject unityActivity;
	static public void Init(string freeWheelMessageObject="", string freeWheelMessageCallback="")
	{
		WWW www = new WWW("http://portal.example");

		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		unityActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		
		Debug.Log("FW: Calling Init from Unity");
		freeWheel = new AndroidJavaClass("com.tallavex.services.FreeWheelController");
		freeWheel.CallStatic("init", new object[]{unityActivity, freeWheelMessageObject, freeWheelMessageCallback});
		
		www.Dispose();
	}
	
	static public void RequestAds()
	{
		Debug.Log("FW: Calling RequestAds from Unity");
		freeWheel.CallStatic("requestAds");
	}
	
	static public void ShowAds()
	{
		Debug.Log("FW: Calling ShowAds from Unity");
		freeWheel.CallStatic("showAds");
	}

	static public bool IsReadyToPlayAds()
	{
		bool ready = freeWheel.CallStatic<bool>("isReadyToPlayAds");
		
		return ready;
	}
	
	static public void SetServerInfo(string serverURL, int networkID, string profile, string siteSection,string videoAssetID)
	{
		Debug.Log(string.Format("FW: Calling setServerInfo from Unity ({0}. {1}, {2}, {3}, {4})", serverURL, networkID, profile, siteSection, videoAssetID));
		
		// networkID is boxed as an int, so the Java method must take an int in this position.
		freeWheel.CallStatic("setServerInfo", new object[]{serverURL, networkID, profile, siteSection, videoAssetID});
	}
}
