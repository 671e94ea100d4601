using System;
using UnityEngine;

public static class GamePath
{
	public enum EnumServerType
	{
		Dev,
		Release,
	}

	public const string _gamebasedataFileName = "_patchFileVersion.xml";
	public const string BuildNumberFileName = "BuildNumber";

	public static string MarketURL_AOS = "market://details?id=com.example.atrglobal";
	public const string FacebookURL = "https://www.facebook.com/";
	public const string KakaoAccessTermURL = "http://policy-host.example/adv_management/policy.php";
	public const string KakaoInformationAgreementURL = "http://policy-host.example/adv_management/policy_privacy.php";
	public const string KakaoCustomerCenterURL = "http://policy-host.example/customer";

	// The setting GAME_SERVER_URL (e.g. http://127.0.0.1:5000/) holds the game server's address.
	public static string ServerBaseUrl
	{
		// ?? takes the default only when the variable is unset; an empty value stays empty and
		// becomes "/".
		get { return AppendSuffix(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/", '/'); }
	}

	public static string getFileServer(bool isDirect)
	{
		return ServerBaseUrl + "patch/";
	}

	public static string getPatchDataPath(bool url)
	{
		return (url ? "file://" : string.Empty) + Application.persistentDataPath + "/Patch/";
	}

	public static string GetStreamingAssetForder(bool url)
	{
		return (url ? "file://" : string.Empty) + Application.streamingAssetsPath + "/";
	}

	public static string AppendSuffix(string path, char suffix)
	{
		// The character is added only when missing, so "a/b" and "a/b/" both give "a/b/".
		return path.EndsWith(suffix.ToString()) ? path : path + suffix;
	}
}
