using System;
using System.Collections;
using UnityEngine;
using RennoTro;

// Reads a sheet, named like its DataGID.GameDataGID member, from the googledatatable bundle.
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

		AssetBundleData bundle = MonoSingleton<DataMgr>.instance.GetData(GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.GoogleDataTable]);
		TextAsset sheet = (bundle != null && bundle.assetBundle != null) ? bundle.assetBundle.LoadAsset<TextAsset>(gid.ToString()) : null;
		if (sheet == null)
			CLog.LogError("WWWData : no sheet " + gid);

		WWWData docs = new WWWData();
		docs.dataString = sheet != null ? sheet.text : "[]";
		docs.Lines = docs.dataString.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
		callback(docs);
	}
}
