using UnityEngine;
#if UNITY_EDITOR
using RennoTro;
#endif

public class CultureLandHelper : MonoBehaviour
{
	const string appId = "YOUR_CULTURELAND_APP_ID";
	const string testPayKey = "YOUR_CULTURELAND_TEST_PAY_KEY";	
	const string livePayKey = "YOUR_CULTURELAND_LIVE_PAY_KEY";
	
	AndroidJavaObject activityInstance = null;

	string payKey = livePayKey;
	void Start()
	{   
	} 

	public void GetAuth()
	{
		if (activityInstance == null) {
			var jc = new AndroidJavaClass("unityplugin.elsarix.cultureland.CultureLandActivity");			
			jc.CallStatic ("Start");
			activityInstance = jc.GetStatic<AndroidJavaObject> ("instance");
		}   
		
 
		activityInstance.Call("GetAuth", GameDefine.isDebugMode_CultureLand, "CultureLandHelper", appId);
		if (GameDefine.isDebugMode_CultureLand)
			payKey = testPayKey;
	}

	public void OnGetAuthCallBack (string result)
	{
		CLog.Log("culture land OnGetAuthCallBack result is " + result);
	}

	public void OnGetProductsCallBack (string result)
	{
		CLog.Log("culture land OnGetProductsCallBack result is " + result);
	}

	public void OnPaymentCallBack (string result)
	{
		CLog.Log("culture land OnPaymentCallBack result is " + result);
	}
}
