/*
 * Drives ads from the Unity side and keeps a single instance. Awake initializes the native layer
 * with this GameObject's name as the message target and sets the server info. A request method
 * stores the caller's callback and pauses the game by muting music, setting the time scale to zero
 * and lowering the frame rate. It then shows ads that are already loaded, or sets the server info
 * again and requests new ones. The native side reports back through OnFreeWheelMessage, and native
 * calls run one frame later through coroutines started by name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using RennoTro;

public class FreeWheelController : MonoBehaviour
{
	
	const string FW_PROD_URL   = "bea4.v.fwmrm.net";
	const int    FW_PROD_NETWORK_ID = 0;
	const string FW_PROD_PROFILE = "YOUR_FREEWHEEL_PROFILE";
	const string FW_PROD_ASSET_ID = "YOUR_FREEWHEEL_ASSET_ID";
	const string FW_DEMO_URL = "http://demo.v.fwmrm.net";
	const int FW_DEMO_NETWORK_ID = 42015;
	const string FW_DEMO_PROFILE = "fw_tutorial_android";
	const string FW_DEMO_SITE_SECTION_PREROLL = "fw_tutorial_android";
	const string FW_DEMO_SITE_SECTION_LOADING = "fw_tutorial_android";
	const string FW_DEMO_ASSET_ID = "fw_simple_tutorial_asset";

	/// <summary>
	/// StopCoroutine with a string only stops coroutines that were started with a string, so both
	/// calls must stay string-based and these names must match the method names.
	/// </summary>
	const string STR_REQUEST_ADS_COROUTINE = "RequestAdsCoroutine";
	const string STR_SHOW_ADS_COROUTINE    = "ShowAdsCoroutine";

	/// <summary>
	/// ReadyToShowAds saves the music volume here and ResumeToUnity restores it; a second pause
	/// before a resume saves whatever volume is current at that time.
	/// </summary>
	float m_fBGMVolume = 0.0f;

	private enum FreeWheelAdType{
		PREROLL,		
		LOADING,
	}
	
	public enum FreeWheelServer{
		DEMO,
		PRODUCTION,		
	}
	
	private string fw_preroll;
	private string fw_loading;

	private System.Action<FreeWheel.ShowResult> EndCallBack;
	
	public FreeWheelServer server = FreeWheelServer.PRODUCTION;
	
	public static FreeWheelController _instance = null;
	
	private Stopwatch watch = new Stopwatch();

	private static Dictionary<string, int> anz;

	/// <summary>
	/// The first instance is kept; a later duplicate destroys its whole GameObject and returns
	/// before any native init. Init's second argument names OnFreeWheelMessage, so that method must
	/// keep its name and its public string signature.
	/// </summary>
	void Awake()
	{	
		if( _instance == null )	
			_instance = this;
		else if( _instance != this )
		{
			Destroy( this.gameObject );
			return;
		}
		
		FreeWheel.Init(this.gameObject.name, "OnFreeWheelMessage");
		if(server==FreeWheelServer.DEMO)
		{
			FreeWheel.SetServerInfo(FW_DEMO_URL,FW_DEMO_NETWORK_ID, FW_DEMO_SITE_SECTION_PREROLL,FW_DEMO_SITE_SECTION_PREROLL, FW_DEMO_ASSET_ID);
		}else if(server==FreeWheelServer.PRODUCTION){

			fw_loading = "YOUR_FREEWHEEL_SITE_SECTION";
			fw_preroll = "YOUR_FREEWHEEL_SITE_SECTION";

			FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_preroll ,FW_PROD_ASSET_ID);
		}
	}

    public void OnFreeWheelMessage(string msg)
    {
		UnityEngine.Debug.Log("FW: callback: " + msg);

		switch(msg)
		{
			case FreeWheel.kShowStarted:
				// RequestLoadingAd starts this watch, so the log shows the time from the request
				// to the show start; preroll requests do not restart it.
				watch.Stop();
				TimeSpan time = watch.Elapsed;
				UnityEngine.Debug.Log ("FreeWheel Time"+time.ToString());
				break;
			// The game is resumed before the callback runs, so the callback sees normal time scale
			// and volume.
			case FreeWheel.kShowEnded:
				// do the resuming stuff before executing the callback
				ResumeToUnity();
				
				if(EndCallBack!=null)
					EndCallBack(FreeWheel.ShowResult.Finished);
				break;
			case FreeWheel.kRequestStarted:
				break;
			case FreeWheel.kRequestEnded:
				break;
			case FreeWheel.kRequestFailed:
				ResumeToUnity(true);
				
				if(EndCallBack!=null)
					EndCallBack(FreeWheel.ShowResult.Failed);
				break;
			// Restarting the show coroutine leaves only one pending ShowAds call.
			case FreeWheel.kSlotLoaded:
				StopCoroutine(STR_SHOW_ADS_COROUTINE);
				StartCoroutine(STR_SHOW_ADS_COROUTINE);
				break;
			case FreeWheel.kError:
				ResumeToUnity(true);
				
				if(EndCallBack!=null)
					EndCallBack(FreeWheel.ShowResult.Failed);
				break;
			// Unknown messages restore the game but never call the callback.
			default:
				ResumeToUnity(true);
				// error!! undfined messages came from freeWheel
				UnityEngine.Debug.LogError("Unknown FreeWheel callback: " + msg);
				break;
		}
    }

	/// <summary>
	/// The game is paused before readiness is checked, and only OnFreeWheelMessage resumes it, so
	/// recovery depends on a native message arriving later.
	/// </summary>
	public void RequestLoadingAd(Action<FreeWheel.ShowResult> callback)
	{
		watch.Reset();
		watch.Start();
		EndCallBack = callback;
		
		// 최초 실행시 삽입
		ReadyToShowAds ();

		// 최초 실행 이후
		if(FreeWheel.IsReadyToPlayAds())
		{
			StopCoroutine(STR_SHOW_ADS_COROUTINE);
			StartCoroutine(STR_SHOW_ADS_COROUTINE);
		}
		else
		{
			// request using another server
			if(server.Equals(FreeWheelServer.DEMO))
			{
				FreeWheel.SetServerInfo(FW_DEMO_URL,FW_DEMO_NETWORK_ID, FW_DEMO_SITE_SECTION_PREROLL,FW_DEMO_SITE_SECTION_PREROLL, FW_DEMO_ASSET_ID);
			}
			else if(server.Equals(FreeWheelServer.PRODUCTION))
			{
				// The loading request uses fw_loading, which Awake sets only for the production
				// server.
				FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_loading ,FW_PROD_ASSET_ID);
			}
			
			StopCoroutine(STR_REQUEST_ADS_COROUTINE);
			StartCoroutine(STR_REQUEST_ADS_COROUTINE);
		}
	}

	public void RequestPrerollAd(Action<FreeWheel.ShowResult> callback)
	{
		EndCallBack = callback;
		
		// 최초 실행시 삽입
		ReadyToShowAds ();
		


		// This works the same way as RequestLoadingAd but uses the preroll site section and does
		// not touch the stopwatch.
		if(FreeWheel.IsReadyToPlayAds())
		{
			StopCoroutine(STR_SHOW_ADS_COROUTINE);
			StartCoroutine(STR_SHOW_ADS_COROUTINE);
		}
		else
		{
			// request using another server
			if(server.Equals(FreeWheelServer.DEMO))
			{
				FreeWheel.SetServerInfo(FW_DEMO_URL,FW_DEMO_NETWORK_ID, FW_DEMO_SITE_SECTION_PREROLL,FW_DEMO_SITE_SECTION_PREROLL, FW_DEMO_ASSET_ID);
			}
			else if(server.Equals(FreeWheelServer.PRODUCTION))
			{
				FreeWheel.SetServerInfo(FW_PROD_URL, FW_PROD_NETWORK_ID, FW_PROD_PROFILE, fw_preroll ,FW_PROD_ASSET_ID);
			}
			
			StopCoroutine(STR_REQUEST_ADS_COROUTINE);
			StartCoroutine(STR_REQUEST_ADS_COROUTINE);
		}
	}
	
	/// <summary>
	/// Waits one frame before the native call; restarting it by name drops a call that is still
	/// waiting.
	/// </summary>
	private IEnumerator RequestAdsCoroutine()
	{
		yield return null;
		FreeWheel.RequestAds();
		yield return null;
	}
	
	private IEnumerator ShowAdsCoroutine()
	{
		yield return null;
		FreeWheel.ShowAds();
		yield return null;
	}
	
	/// <summary>
	/// ResumeToUnity undoes each of these steps: volume, time scale and frame rate.
	/// </summary>
	private void ReadyToShowAds()
	{
		m_fBGMVolume = SoundMgr.GetBGM_Volume ();
		SoundMgr.SetBGM_Volume(0.0f );
		Time.timeScale = 0.0f;
		SetFrameRate(true);
	}
	
	private void ResumeToUnity(bool bSetLoadingIndicatorfalse = false)
	{
		SoundMgr.SetBGM_Volume( m_fBGMVolume );
		Time.timeScale = 1.0f;
		SetFrameRate(false);

		// Only the failure paths also clear the server loading indicator.
		if (bSetLoadingIndicatorfalse)
			MonoSingleton< StageMgr >.instance.SetLoadingIndicator( false, StageMgr.LoadingIndicatorLayer.Server );
	}
	
	private void SetFrameRate(bool bShowAds)
	{
		if(bShowAds)
		{
			// With LocalOptimization on, frame settings are left alone in both directions;
			// otherwise ads run at 30 fps without vsync and the game returns to 60 fps with vsync
			// count 1.
			if (!MonoSingleton<PlayerData>.instance.LocalOptimization)
			{
				QualitySettings.vSyncCount = 0;
				Application.targetFrameRate = 30;
			}
		}
		else
		{
			if (!MonoSingleton<PlayerData>.instance.LocalOptimization)
			{
				QualitySettings.vSyncCount = 1;
				Application.targetFrameRate = 60;
			}
		}
	}
}
