/*
 * Parses the patch-list XML into myData; LoadData_Synchronization then publishes it. Each listed
 * file's version goes into StreamObjectDB.DicPatchFile, version-0 files that
 * GameDefine.Name_OfPatchFile names are recorded in DataMgr as built in, and the rest are queued
 * for download when forced or when the stored version differs. Only the download list is cleared
 * first.
 */
using System.Collections.Generic;
using System.Xml;
using RennoTro;

// The patch list: <GameBaseData DBBaseVersion="12" UpdateURL=""><PatchFile Name="ui.unity3d" Version="3"/>...</GameBaseData>.
// Version 0 means the copy built into StreamingAssets is current.
public class _GameBaseData
{
	public class Data
	{
		public int intDBBaseVersion;
		public string uptadeURL;
		public Dictionary<string, int> patchFiles = new Dictionary<string, int>();
	}

	public Data myData = new Data();

	public bool LoadData(string xml)
	{
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(xml);
		}
		catch (XmlException e)
		{
			CLog.LogError("_GameBaseData LoadData : " + e.Message);
			return false;
		}

		XmlElement root = doc.DocumentElement;
		if (int.TryParse(root.GetAttribute("DBBaseVersion"), out myData.intDBBaseVersion) == false)
			return false;
		myData.uptadeURL = root.GetAttribute("UpdateURL");

		foreach (XmlElement file in root.GetElementsByTagName("PatchFile"))
		{
			int version;
			// A missing or non-numeric Version ends the load with false and keeps the entries
			// added so far; a repeated Name keeps its last Version.
			if (int.TryParse(file.GetAttribute("Version"), out version) == false)
				return false;
			myData.patchFiles[file.GetAttribute("Name")] = version;
		}
		return true;
	}

	public void LoadData_Synchronization()
	{
		StreamObjectDB.ListDownloadPatchFile.Clear();
		foreach (KeyValuePair<string, int> file in myData.patchFiles)
		{
			StreamObjectDB.DicPatchFile[file.Key] = file.Value;

			// The position in Name_OfPatchFile is cast to EnumPatchFile, so both must list the
			// files in the same order.
			int index = System.Array.IndexOf(GameDefine.Name_OfPatchFile, file.Key);
			if (file.Value == 0)
			{
				if (index >= 0)
					MonoSingleton<DataMgr>.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add((GameDefine.EnumPatchFile)index);
			}
			else if (GameDefine.AlwaysDownloadPatchFile || UTIL.PreGetInt(file.Key, 0) != file.Value)
			{
				StreamObjectDB.ListDownloadPatchFile.Add(file.Key);
			}
		}
	}
}
