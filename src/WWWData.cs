/*
 * Requests start a coroutine on LoadDataMgr. The coroutine waits one frame, fills dataString and
 * Lines, and calls back once, even when the sheet is missing.
 */
using System;
using System.Collections;
using UnityEngine;
using RennoTro;

// Reads a sheet, named like its DataGID.GameDataGID member, from the googledatatable bundle, or as CSV from
// Google Docs (the setting GOOGLE_DOCS_URL) when the tables are downloaded directly.
public class WWWData
{
	public delegate void Callback(WWWData docs);

	public string dataString;
	public string[] Lines;

	public static void RequestReadFromGoogleDrive(int gid, Callback callback)
	{
		RequestReadFromGoogleDrive((DataGID.GameDataGID)gid, callback);
	}

	public static void RequestReadFromGoogleDrive(DataGID.GameDataGID gid, Callback callback)
	{
		MonoSingleton<LoadDataMgr>.instance.StartCoroutine(read(gid, callback));
	}

	private static IEnumerator read(DataGID.GameDataGID gid, Callback callback)
	{
		yield return null;

		WWWData docs = new WWWData();
		if (UTIL.DownloadGoogleDocsDirectly())
		{
			// A fixed base is used when the environment variable is unset, and the sheet parameter
			// is the enum member's name.
			WWW www = new WWW(GamePath.AppendSuffix(Environment.GetEnvironmentVariable("GOOGLE_DOCS_URL") ?? "http://127.0.0.1:8081/", '/') + "gviz/tq?tqx=out:csv&sheet=" + gid);
			yield return www;
			if (www.error != null)
				CLog.LogError("WWWData : no sheet " + gid + " from Google Docs, " + www.error);
			// A failed download gives an empty string.
			docs.dataString = www.error == null ? www.text : "";
		}
		else
		{
			AssetBundleData bundle = MonoSingleton<DataMgr>.instance.GetData(GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.GoogleDataTable]);
			TextAsset sheet = (bundle != null && bundle.assetBundle != null) ? bundle.assetBundle.LoadAsset<TextAsset>(gid.ToString()) : null;
			if (sheet == null)
				CLog.LogError("WWWData : no sheet " + gid);
			// A missing sheet gives the text of an empty JSON array.
			docs.dataString = sheet != null ? sheet.text : "[]";
		}
		// Splits on CRLF or LF and keeps empty entries, so text that ends with a newline gives a
		// final empty line.
		docs.Lines = docs.dataString.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
		callback(docs);
	}
}
