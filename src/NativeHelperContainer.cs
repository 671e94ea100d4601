/*
 * Creates the game's native helper components at startup and exposes them through static fields.
 * Init builds one GameObject per helper, each holding a single component, and then initializes the
 * platform helper, which must already exist by that point. The CultureLand and Facebook helpers
 * are created only under their build conditions, so those fields can stay null. GetAndroidActivity
 * fetches the current Unity Android activity once and caches it for native calls made by other
 * helpers.
 */
using UnityEngine;
using RennoTro;

public class NativeHelperContainer
{
	static public OtherNativeHelper otherNativeHelper = null;
	static public PlatformHelper platformHelper = null;
	static public IAP_Helper iapHelper = null;
	static public PushHelper pushHelper = null;
	static public CultureLandHelper _cultureLandHelper = null;
	static public FacebookHelper facebookHelper = null;
	static public AchievementHelper achievementHelper = null;
	static public FreeWheelController FreewheelHelper = null;
	static public Helpshift_Helper helpshiftHelper = null;

	//AndroidActivity
	private static AndroidJavaObject androidActivity = null;

	public static void Init()
	{
		attachHelperObjects();
	}

	//AndroidActivity
	public static AndroidJavaObject GetAndroidActivity()
	{
		// The activity is looked up only once and cached. The class wrapper is disposed, but the
		// activity object is kept.
		if (androidActivity == null)
		{
			var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jc.Dispose();
		}

		return androidActivity;
	}
	
	/// <summary>
	/// Each call creates a new set of GameObjects and replaces the static references with the new
	/// components.
	/// </summary>
	static void attachHelperObjects()
	{
		//otherNativeHelper
		GameObject otherNativeHelper_go = new GameObject("OtherNativeHelper");
		otherNativeHelper = otherNativeHelper_go.AddComponent<OtherNativeHelper>();
		
		//platformHelper
		GameObject platformHelper_go = new GameObject("PlatformHelper");
		platformHelper = platformHelper_go.AddComponent<PlatformHelper>();

		//iap_Helper
		GameObject iap_Helper_go = new GameObject("IAP_Helper");
		iapHelper = iap_Helper_go.AddComponent<IAP_Helper>();

		//push_Helper
		GameObject push_Helper_go = new GameObject("PushHelper");
		pushHelper = push_Helper_go.AddComponent<PushHelper>();

		// achievement_Helper
		GameObject achievement_Helper_go = new GameObject("AchievementHelper");
		achievementHelper = achievement_Helper_go.AddComponent<AchievementHelper>();

		//cultureLandHelper
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_CultureLand && Application.platform == RuntimePlatform.Android)
		{
			// Created only on Android in the Korea_CultureLand build type; otherwise
			// _cultureLandHelper keeps its null value.
			GameObject cultureLandHelper_go = new GameObject("CultureLandHelper");
			_cultureLandHelper = cultureLandHelper_go.AddComponent<CultureLandHelper>();
		}

		//facebook helper
		if(GameDefine.bUseFaceBook)
		{	
			// Created only when bUseFaceBook is set; otherwise facebookHelper stays null.
			GameObject facebook_helper_go = new GameObject("FaceBookHelper");
			facebookHelper = facebook_helper_go.AddComponent<FacebookHelper>();
		}

		// freewheel module
		GameObject freewheel_controller_go = new GameObject("CNModule");
		FreewheelHelper = freewheel_controller_go.AddComponent<FreeWheelController>();

		//Helpshift helper
		GameObject helpshift_helper_go = new GameObject("HelpshiftHelper");
		helpshiftHelper = helpshift_helper_go.AddComponent<Helpshift_Helper>();
		
		InitHelper();
	}

	static void InitHelper()
	{
		// Runs after all helper components exist, because the platform helper is assigned above.
		platformHelper.Init();
	}

}
