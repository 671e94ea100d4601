/*
 * Runs three Android-side environment checks and passes their results to C# callbacks. Each Ensure
 * method calls a method on the Android activity, which is skipped in the editor, and stores its
 * callback. The matching OnReceive method takes the native result string, converts it and invokes
 * the stored callback. Each check keeps one callback, which is replaced by the next non-null one.
 */
using System;
using UnityEngine;


public class OtherNativeHelper : MonoBehaviour
{
	private Action<bool, String> _ensureNoCheatAppCallback = null;
	private Action<bool> _ensureAppIsNotDebuggerConnectedCallback = null;
	private Action<string> _ensureGoogleAppSignatureCallback = null;

	public void EnsureNoCheatApp(Action<bool, String> callback)
	{
		if (!RennoTro.UTIL.IsEditor())
		{
			do
			{
				NativeHelperContainer.GetAndroidActivity().Call ("EnsureNoCheatApp");
			}while(false);
		}

		// The callback is stored after the native call, and a null callback leaves the earlier one
		// in place.
		if (null != callback)
		{
			_ensureNoCheatAppCallback = callback;
		}
	}
	public void EnsureAppIsNotDebuggerConnected(Action<bool> callback)
	{
		if (!RennoTro.UTIL.IsEditor())
		{
			do
			{
				NativeHelperContainer.GetAndroidActivity().Call ("EnsureAppIsNotDebuggerConnected");
			}while(false);
		}
		if(null != callback)
		{
			_ensureAppIsNotDebuggerConnectedCallback = callback;
		}
	}
	public void EnsureGoogleAppSignature(Action<string> callback)
	{
		if (!RennoTro.UTIL.IsEditor())
		{
			do
			{
				NativeHelperContainer.GetAndroidActivity().Call ("EnsureSignature");
			}while(false);
		}

		if(null != callback)
		{
			_ensureGoogleAppSignatureCallback = callback;
		}
	}

	public void OnReceivedEnsureNoCheatAppResult(string result)
	{
		// Only the exact string "no" means no cheat app was found. Any other result reports false
		// and is also passed on as text.
		bool noExistCheatApp = true;
		if(result != "no")
			noExistCheatApp = false;

		if(null != _ensureNoCheatAppCallback)
		{
			_ensureNoCheatAppCallback(noExistCheatApp, result);
		}
	}

	public void OnReceiveEnsureAppIsNotDebuggerConnected(string result)
	{
		// Only the exact string "false" reports a connected debugger. Any other result counts as
		// not connected.
		bool isNotDebuggerConnected = true;
		if(result == "false")
			isNotDebuggerConnected = false;

		if(null != _ensureAppIsNotDebuggerConnectedCallback)
		{
			_ensureAppIsNotDebuggerConnectedCallback(isNotDebuggerConnected);
		}
	}
	public void OnReceiveEnsureGoogleAppSignature(string result)
	{

		if(null != _ensureGoogleAppSignatureCallback)
		{
			// The signature result is passed on unchanged, with no conversion.
			_ensureGoogleAppSignatureCallback(result);
		}
	}
}
