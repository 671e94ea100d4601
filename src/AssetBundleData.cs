/*
 * Holds one loaded patch file in the field that matches its DataType and, for an asset bundle, the
 * array of its assets once LoadAll has read them. GetAssetbundleData filters that array by type
 * and returns an empty list before LoadAll has run. cleanUp unloads the bundle and marks the data
 * as not loaded.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class AssetBundleData
{
	public enum DataType
	{
		DT_ENCRYPTEDASSETBUNDLE,
		DT_ASSETBUNDLE,
		DT_TEXTURE,
		DT_BINARY,
		DT_TEXT,
		DT_XML,
		DT_SCENE,
	}

	public string strFileName;
	public bool bIsPatchData;
	public DataType eDTType;
	public bool bLoaded;

	public AssetBundle assetBundle;
	public Texture2D assetTexture;
	public byte[] assetByte;
	public string assetString;
	public XmlDocument assetXml;

	private Object[] loadedAssets;

	public void LoadAll()
	{
		// The bundle is read only once; later calls keep the first array until cleanUp clears it.
		if (loadedAssets == null && assetBundle != null)
			loadedAssets = assetBundle.LoadAllAssets();
	}

	public List<T> GetAssetbundleData<T>() where T : Object
	{
		List<T> result = new List<T>();
		if (loadedAssets == null)
			return result;
		foreach (Object asset in loadedAssets)
		{
			T typed = asset as T;
			if (typed != null)
				result.Add(typed);
		}
		return result;
	}

	public void cleanUp(bool unloadAllLoadedObjects)
	{
		if (assetBundle != null)
			assetBundle.Unload(unloadAllLoadedObjects);
		assetBundle = null;
		loadedAssets = null;
		bLoaded = false;
	}
}
