/*
 * Keeps a registry of files keyed by file name, loads them from either the patch data folder or
 * StreamingAssets, and hands out bundles, audio clips, mixers, sprites and prefabs to callers.
 * Callers register names with the two Add_ methods and then run the batch StartToLoadData
 * coroutine, or load one file on demand with the single-file overload. Both fill the same dicData
 * entries and skip names already present. When UTIL.IsEditorDEVLOGIN is true, loading is replaced
 * by a one-time scan of the project's Assets/_Resources folder, and most getters read the editor
 * dictionaries instead of bundles. Mixers and sprites are cached by asset name, and ClearData or
 * ClearDataList release entries through AssetBundleData.cleanUp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenvoMex;
using UnityEngine.Audio;
using System;
using System.IO;
using System.Xml;


namespace RennoTro
{
    public class DataMgr : MonoSingleton<DataMgr>
    {
       

        /// <summary>
        /// Signature for notifyLoaded; the string is the name passed to the batch StartToLoadData,
        /// so one listener can tell several batches apart.
        /// </summary>
        public delegate void Handler(string str);
        /// <summary>
        /// Invoked once at the end of each batch StartToLoadData, including when some files failed
        /// to load.
        /// </summary>
        public Handler notifyLoaded = null;
        /// <summary>
        /// True only while the batch StartToLoadData runs; the Add_ methods refuse to register new
        /// names while it is set, so they cannot change dicData while the batch is enumerating it.
        /// </summary>
        public bool bIsLoding = false;
        // ------------------------------------------------------
        private bool isLoadPrefabListEdit = false;

        /// <summary>
        /// Every registered file, keyed by its file name; entries stay here after loading and are
        /// removed only by ClearData or ClearDataList.
        /// </summary>
        private Dictionary<string, AssetBundleData> dicData = new Dictionary<string, AssetBundleData>();

        /// <summary>
        /// Runtime sprite cache keyed by sprite name, filled by AddToDicSprite and
        /// LoadAllSpriteFromAssetbundle; the first sprite stored under a name is kept and later
        /// ones are ignored.
        /// </summary>
        private Dictionary<string, Sprite> dicSprite = new Dictionary<string, Sprite>();

        /// <summary>
        /// Mixers cached by mixer name only, not by bundle name, so the same mixer name requested
        /// from two bundles returns whichever was looked up first.
        /// </summary>
        private Dictionary<string, AudioMixer> dicMixer = new Dictionary<string, AudioMixer>();

        // editor 캐싱 오브젝트

        public Dictionary<string, GameObject> DicEditorPrefab = new Dictionary<string, GameObject>();
        /// <summary>
        /// Editor-only lookups used in place of bundles when UTIL.IsEditorDEVLOGIN is true.
        /// </summary>
        private Dictionary<string, AudioClip> dicEditorSound = new Dictionary<string, AudioClip>();
        private Dictionary<string, AudioMixer> dicEditorAudioMinxer = new Dictionary<string, AudioMixer>();
        private Dictionary<string, Sprite> dicEditorSprite = new Dictionary<string, Sprite>();

        /// <summary>
        /// Patch files listed here count as already shipped in StreamingAssets;
        /// CheckNecessity_CheckToNeedPatch reports them as not needing a download.
        /// </summary>
        public List<GameDefine.EnumPatchFile> ListPatchFileThatIsInSA_BecauseItIsBuiltInFile = new List<GameDefine.EnumPatchFile>();
        public override void Quit()
        {
            // Releases every entry through cleanUp(true) before the singleton's own teardown.
            ClearDataList(true);
            base.Quit();
        }

        /**
		 * @brief StreamingAssets에 있는 assetbundle데이터를 불러온다. 본 게임 시작시 미리 등록시켜서 등록순으로 기포장된다.
		 * @param (string)strName - 불러올 assetbundle name
		 * @param (AssetBundleData.DataType)DT - STREAMINGASSETS의 파일 타입
		 */
        public bool Add_Assetbundle_OfSA_ToLoadingDataQueue(string strName, AssetBundleData.DataType eDTType)
        {
            // Returns false without registering while a batch is running; callers must wait for
            // notifyLoaded before queueing more.
            if (bIsLoding)
                return false;
            AssetBundleData dt = new AssetBundleData();
            dt.strFileName = strName;
            dt.bIsPatchData = false;
            dt.eDTType = eDTType;
            // A name already registered keeps its first type and patch flag, yet the method still
            // returns true.
            if (!dicData.ContainsKey(strName))
                dicData.Add(strName, dt);
            return true;
        }

        /**
		 * @brief 패치서버에 있는 assetbundle데이터를 불러온다 본 게임 시작시 미리 등록시켜서 등록순으로 기포장된다.
		 * @param (string)strName - 불러올 assetbundle name
		 * @param (AssetBundleData.DataType)eDTType - 패치파일의 타입
		 */
        public bool Add_Assetbundle_OfPatchData_ToLoadingDataQueue(string strName, AssetBundleData.DataType eDTType)
        {
            // Same as the StreamingAssets variant except bIsPatchData is true, which makes
            // StartToLoadData read from GamePath.getPatchDataPath instead.
            if (bIsLoding)
                return false;
            AssetBundleData dt = new AssetBundleData();
            dt.strFileName = strName;
            dt.bIsPatchData = true;
            dt.eDTType = eDTType;
            if (!dicData.ContainsKey(strName))
                dicData.Add(strName, dt);
            return true;
        }

        /**
		 * @brief Add_Assetbundle_OfSA_ToLoadingDataQueue, Add_Assetbundle_OfPatchData_ToLoadingDataQueue via dictionary이 다 되면 일괄적으로 불러오기 시작하는 코루틴 함수. (등록순으로 기포장된다.)
		 * @param (string)notifyLoadedName - 모든 과정이 끝나고 notifyLoaded에 전달되는 이름
		 */
        public IEnumerator StartToLoadData(string notifyLoadedName)
        {
            CLog.Log("startLoadData : " + notifyLoadedName);
            // Set before the loop so the Add_ methods reject changes to dicData during the foreach
            // below.
            bIsLoding = true;
            foreach (AssetBundleData dt in dicData.Values)
            {
                // Entries already loaded, including those from earlier batches, are skipped, so a
                // batch loads only newly registered or previously failed files.
                if (dt.bLoaded)
                    continue;
                
                // In the editor dev-login mode nothing is read from disk and the entry is not
                // marked loaded; LoadDataForEditorDEVLOGIN guards itself so its scan runs once per
                // batch.
                if (UTIL.IsEditorDEVLOGIN())
                {
                    LoadDataForEditorDEVLOGIN();
                }
                else
                {
                    string path = string.Empty;
                    if (dt.bIsPatchData)
                        path = GamePath.getPatchDataPath(true) + dt.strFileName;
                    else
                        path = GamePath.GetStreamingAssetForder(true) + dt.strFileName;

                    WWW www = new WWW(path);

                    yield return www;
                    {
                        // A failed request only logs; bLoaded stays false, so the same entry is
                        // retried by the next batch.
                        if (www.error != null)
                        {
                            CLog.Log("error path = " + path + " : " + www.error);
                        }
                        else
                        {
                            // Marked loaded before the type switch, so an encrypted bundle is
                            // already flagged while its asynchronous load below is still pending.
                            dt.bLoaded = true;
                            switch (dt.eDTType)
                            {
                                case AssetBundleData.DataType.DT_ENCRYPTEDASSETBUNDLE:

                                    // 사이즈를 너무 키우게 되면 패치 사이즈가 너무 커지므로 부하가 심하지만
                                    // 에셋번들을 복호화해서 가지고 있었다.
                                    Debug.Log("DataMgr StartToLoadData : DT_ENCRYPTEDASSETBUNDLE");
                                    
                                    // The whole downloaded file is passed through
                                    // RC4Crypt.EnDeCrypt with GameDefine.SK and then loaded from
                                    // memory, so both the raw and decrypted bytes are held at
                                    // once.
                                    byte[] decryptData = RC4Crypt.EnDeCrypt(GameDefine.SK, www.bytes);
                                    
                                    AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptData);
                                    // Suspends the coroutine until Unity finishes building the
                                    // bundle, after which acr.assetBundle holds the result.
                                    yield return acr;
                                    dt.assetBundle = acr.assetBundle;
                                    break;
                                case AssetBundleData.DataType.DT_ASSETBUNDLE:
                                    dt.assetBundle = www.assetBundle;
                                    break;

                                case AssetBundleData.DataType.DT_TEXTURE:
                                    dt.assetTexture = www.texture;
                                    break;

                                case AssetBundleData.DataType.DT_BINARY:
                                    dt.assetByte = www.bytes;
                                    break;

                                case AssetBundleData.DataType.DT_TEXT:
                                    dt.assetString = www.text;
                                    break;

                                case AssetBundleData.DataType.DT_XML:
                                    dt.assetXml = new XmlDocument();
                                    // XmlDocument.Load reads from a stream here, so the raw bytes
                                    // are wrapped in a MemoryStream and closed once parsing
                                    // finishes.
                                    MemoryStream ms = new MemoryStream(www.bytes);
                                    dt.assetXml.Load(ms);
                                    ms.Close();
                                    break;
                                case AssetBundleData.DataType.DT_SCENE:
                                    dt.assetBundle = www.assetBundle;
                                    // Scene entries load every asset of the bundle immediately;
                                    // the returned array is not stored, only dt.assetBundle is
                                    // kept.
                                    dt.assetBundle.LoadAllAssets();
                                    break;
                            }
                            CLog.Log("loadingSuccess path = " + path);
                            www.Dispose();
                        }
                    }
                }
            }

            // Cleared before notifying, so a notifyLoaded listener may queue and start another
            // batch.
            bIsLoding = false;

            if (notifyLoaded != null)
                notifyLoaded(notifyLoadedName);
        }

        /**
		 * @brief 한개의 데이터만 불러오고 싶을경우 불러오는 코루틴 함수
		 * @param (string)strName - 불러올 assetbundle name
		 * @param (AssetBundleData.DataType)DT - assetbundle데이터의 파일 타입
		 * @param (bool)isPatch - 패치데이터 인지 여부
		 */
        public IEnumerator StartToLoadData(string strName, AssetBundleData.DataType eDTType, bool isPatch = false, Action callback = null)
        {
            // Builds the entry up front, but it is only registered and loaded when strName is not
            // yet in dicData; otherwise the method goes straight to the callback.
            AssetBundleData dtTemp = new AssetBundleData();

            dtTemp.strFileName = strName;
            dtTemp.bIsPatchData = isPatch;
            dtTemp.eDTType = eDTType;

            if (!dicData.ContainsKey(strName))
            {
                dicData.Add(strName, dtTemp);

                bool isLoadFromEditorForder = false;
                // The Google data table file chooses the editor path through
                // UTIL.DownloadGoogleDocsDirectly, while every other file follows
                // UTIL.IsEditorDEVLOGIN.
                if (strName == GameDefine.Name_OfPatchFile[(int)GameDefine.EnumPatchFile.GoogleDataTable])
                    isLoadFromEditorForder = UTIL.DownloadGoogleDocsDirectly();
                else
                    isLoadFromEditorForder = UTIL.IsEditorDEVLOGIN();

                if (!dtTemp.bLoaded)
                {
                    if (isLoadFromEditorForder)
                    {
                        LoadDataForEditorDEVLOGIN();
                    }
                    else
                    {
                        string path = string.Empty;
                        if (dtTemp.bIsPatchData)
                            path = GamePath.getPatchDataPath(true) + dtTemp.strFileName;
                        else
                            path = GamePath.GetStreamingAssetForder(true) + dtTemp.strFileName;

                        WWW www = new WWW(path);

                        yield return www;
                        {
                            if (www.error != null)
                            {
                                CLog.Log("error path = " + path + " : " + www.error);
                            }
                            else
                            {
                                dtTemp.bLoaded = true;
                                // Unlike the batch loader this switch has no DT_SCENE case, so a
                                // scene entry loaded here is marked loaded with no asset stored.
                                switch (dtTemp.eDTType)
                                {
                                    case AssetBundleData.DataType.DT_ENCRYPTEDASSETBUNDLE:
                                        // 사이즈를 너무 키우게 되면 패치 사이즈가 너무 커지므로 부하가 심하지만
                                        // 에셋번들을 복호화해서 가지고 있었다.
                                        byte[] decryptData = RC4Crypt.EnDeCrypt(GameDefine.SK, www.bytes);
                                        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptData);
                                        yield return acr;
                                        dtTemp.assetBundle = acr.assetBundle;
                                        break;
                                    case AssetBundleData.DataType.DT_ASSETBUNDLE:
                                        dtTemp.assetBundle = www.assetBundle;
                                        break;
                                    case AssetBundleData.DataType.DT_TEXTURE:
                                        dtTemp.assetTexture = www.texture;
                                        break;
                                    case AssetBundleData.DataType.DT_BINARY:
                                        dtTemp.assetByte = www.bytes;
                                        break;
                                    case AssetBundleData.DataType.DT_TEXT:
                                        dtTemp.assetString = www.text;
                                        break;
                                    case AssetBundleData.DataType.DT_XML:
                                        dtTemp.assetXml = new XmlDocument();
                                        MemoryStream ms = new MemoryStream(www.bytes);
                                        dtTemp.assetXml.Load(ms);
                                        ms.Close();
                                        break;
                                }
                                CLog.Log("loadingSuccess path = " + path);
                                www.Dispose();
                            }
                        }
                    }
                }
            }

            // The callback runs on every path: after success, after a logged load error, and when
            // the name was already registered.
            if (callback != null)
                callback();
        }
        /**
		 * @brief AudioClip을 Assetbundle에서 자동으로 레이트 해준 다음 불러옴
		 * @param (string)assetName(File) / (string[])
		 * @rq[0] - AssetBundle이 넣어있는 곳
		 * @rq[1] - AssetBundle 내부의 AudioClip의 이름
		 * @return List<AudioClip>을 리턴해준다.
		 */
        public List<AudioClip> GetAudioClip(string assetName, string[] audioName)
        {
            List<AudioClip> res = new List<AudioClip>();
            // In the editor dev-login mode clips come from dicEditorSound and the bundle name is
            // ignored.
            if (UTIL.IsEditorDEVLOGIN())
            {
                for (int i = 0; i < audioName.Length; ++i)
                {
                    if (dicEditorSound.ContainsKey(audioName[i]))
                        res.Add(dicEditorSound[audioName[i]]);
                }
            }
            else
            {
                AssetBundleData dt = MonoSingleton<DataMgr>.instance.GetData(assetName);
                // Returns null when the bundle was never registered, whereas the editor path
                // returns an empty list when nothing matches.
                if (dt == null)
                {
                    CLog.LogWarning("DagaMgr.cs GetAudioClip / Assetbundle is not Loaded");
                    return null;
                }

                dt.LoadAll();
                List<AudioClip> clips = dt.GetAssetbundleData<AudioClip>();
                // Indexes the bundle's clips by name, keeping the first clip when two share a
                // name, so each requested name is found without rescanning the list.
                Dictionary<string, AudioClip> dicAudioClips = new Dictionary<string, AudioClip>();
                foreach (AudioClip clip in clips)
                {
                    if (!dicAudioClips.ContainsKey(clip.name))
                        dicAudioClips.Add(clip.name, clip);
                }
                // Results follow the order of audioName, and missing names are skipped; for
                // example, requesting a and b from a bundle that holds only b returns a
                // one-element list.
                for (int i = 0; i < audioName.Length; ++i)
                {
                    if (dicAudioClips.ContainsKey(audioName[i]))
                        res.Add(dicAudioClips[audioName[i]]);
                }
            }
            return res;
        }



        /**
		 * @brief AudioMixer을 Assetbundle에서 자동으로 레이트 해준 다음 불러옴
		 * @param (string)assetName(File) / (string[])
		 * @rq[0] - AssetBundle이 넣어있는 곳
		 * @rq[1] - AssetBundle 내부의 AudioMixer의 이름
		 * @return AudioMixer을 리턴해준다.
		 */
        public AudioMixer GetAudioMixer(string assetName, string mixerName)
        {
            if (UTIL.IsEditorDEVLOGIN())
            {
                if (dicEditorAudioMinxer.ContainsKey(mixerName))
                    return dicEditorAudioMinxer[mixerName];
            }
            else
            {
                // A cached name returns immediately, even when the cached value is null.
                if (dicMixer.ContainsKey(mixerName))
                    return dicMixer[mixerName];

                // Goes through the two-argument GetData, which opens a quitting popup when the
                // bundle is not registered or has no assetBundle.
                UnityEngine.Object tmp = MonoSingleton<DataMgr>.instance.GetData(assetName, mixerName);
                if (tmp != null)
                {
                    // If the loaded object is not an AudioMixer, the cast yields null, and that
                    // null is cached under mixerName and returned on later calls as well.
                    AudioMixer mx = tmp as AudioMixer;
                    dicMixer.Add(mixerName, mx);
                    return mx;
                }
            }
            return null;
        }

        /**
		 * @brief 받은 데이터를 Dictionary에 직접 적용시킨다.
		 * @param (string)key - key
		 * @param (Sprite)spr - Sprite
		 */
        public void AddToDicSprite(string key, Sprite spr)
        {
            // An existing key is left untouched, so the first sprite registered under a key wins.
            if (!dicSprite.ContainsKey(key))
            {
                dicSprite.Add(key, spr);
            }
        }

        /**
		 * @brief GetData를 통해서 Data를 받아 Sprite 타입으로 요청한 assetbundle 내의 스프라이트를 불러온다.
		 * @param (string)strName - 불러올 Sprite name
		 */
        public Sprite GetSprite(string name)
        {
        // The editor dev-login mode checks sprites added to dicSprite first and only then falls
        // back to dicEditorSprite.
        if (UTIL.IsEditorDEVLOGIN())
            {
                if (dicSprite.ContainsKey(name))
                {
                    
                    return dicSprite[name];
                }
                    
                    if (dicEditorSprite.ContainsKey(name) == false)
                    return null;
                return dicEditorSprite[name];
            }
            else
            {
                // At runtime only dicSprite is consulted, so a sprite is found only after
                // LoadAllSpriteFromAssetbundle or AddToDicSprite has stored it.
                if (dicSprite.ContainsKey(name) == false)
                    return null;
                return dicSprite[name];
            }
        }

        /**
		 * @brief GetData를 통해서 Data를 받아 Sprite 타입으로 요청한 assetbundle 내의 스프라이트를 전부 불러온다.
		 * @param (string)assetName - Sprite가 담겨져있는 assetbundle
		 */
        public void LoadAllSpriteFromAssetbundle(string assetName)
        {
            // Nothing is loaded in the editor dev-login mode, since GetSprite reads editor sprites
            // there instead.
            if (UTIL.IsEditorDEVLOGIN())
            {
                return;
            }

            AssetBundleData dt = MonoSingleton<DataMgr>.instance.GetData(assetName);
            if (dt == null)
            {
                CLog.LogWarning("DagaMgr.cs LoadSprite / Assetbundle is not Loaded");
                return;
            }

            // Loads every asset in the bundle and then copies each sprite into dicSprite under its
            // asset name, skipping names that are already cached.
            dt.LoadAll();
            List<Sprite> sprites2 = dt.GetAssetbundleData<Sprite>();
            foreach (var sprite in sprites2)
            {
                if (!dicSprite.ContainsKey(sprite.name))
                    dicSprite.Add(sprite.name, sprite);
            }
        }

        /**
		 * @brief StreamingAssets에 있는 assetbundle데이터 데이터를 제거한다
		 * @param (string)strName - assetbundle name
		 */
        public void ClearData(string strName, bool bLoadedObject)
        {
            AssetBundleData dt = null;
            // Unknown names are ignored; a found entry is cleaned up first and then dropped, so a
            // later registration of the same name starts fresh.
            if (dicData.TryGetValue(strName, out dt))
            {
                dt.cleanUp(bLoadedObject);

                dicData.Remove(strName);
            }
        }

        /**
		 * @brief data load 했던 데이터를 제거한다
		 */
        public void ClearDataList(bool bLoadedObject)
        {
            foreach (AssetBundleData dt in dicData.Values)
            {
                dt.cleanUp(bLoadedObject);
            }
            // The dictionary is cleared after the loop, because removing entries while enumerating
            // Values would throw.
            dicData.Clear();
        }

        /**
		 * @brief 로드 되어진 Assetbundle 데이터를 가져온다.
		 * @param (string)strName - assetbundle name
		 * @return AssetBundleData 던져줌
		 */
        public AssetBundleData GetData(string strName)
        {

            AssetBundleData dt = null;
            // Returns the registered entry whether or not it has finished loading, and null when
            // the name was never registered.
            if (dicData.TryGetValue(strName, out dt))
            {
                return dt;
            }

            return dt;
        }

        /**
		 * @brief 로드 되어진 Assetbundle안의 Assetbundle 데이터를 가져온다.
		 * @param (string)strName - assetbundle name
		 * @param (string[])loadAssetName -  Assetbundle안의 Assetbundle name
		 * @return Object 던져줌
		 */
        public UnityEngine.Object GetData(string strName, string loadAssetName)
        {
            AssetBundleData dt = null;
            if (dicData.TryGetValue(strName, out dt))
            {
                // Only an entry with an assetBundle set can serve a named asset; if LoadAsset
                // finds nothing, null is returned without a popup.
                if (dt.assetBundle != null)
                    return dt.assetBundle.LoadAsset(loadAssetName);
            }

            // A missing entry or one without a bundle opens a one-button popup whose handler calls
            // Application.Quit, and the caller receives null.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextWhenFailToGetAB), (str) =>
            {
                Application.Quit();
            }, false);

            return null;
        }

        /**
		 * @brief 캐싱된 dicEditorPrefab의 데이터를 불러온다. Editor DEV Login의 경우에만 적용된다.
		 * @param (string)strName - 불러올 dicEditorPrefab의 오브젝트 이름
		 * @return GameObject 던져줌
		 */
        public GameObject GetEditorPrefab(string strName)
        {
            GameObject obj = null;
            // Returns null for an unknown name; DicEditorPrefab is public, so other code can fill
            // it directly.
            if (DicEditorPrefab.TryGetValue(strName, out obj))
            {
                return obj;
            }
            return obj;
        }

      


        /**
		 * @brief Editor DEV Login에 맞게끔 Editor에 정의되어져 있는 각각의 asset들을 미리 캐싱한다.
		 */
        private void LoadDataForEditorDEVLOGIN()
        {
            // isLoadPrefabListEdit makes the scan run only once, even though both StartToLoadData
            // overloads call it for every pending entry.
            if (isLoadPrefabListEdit)
                return;



            isLoadPrefabListEdit = true;


            // Paths are built from the process working directory, which in the Unity editor is the
            // project root, and every search below recurses into subfolders.
            string currentPath = System.IO.Directory.GetCurrentDirectory() + "/Assets/_Resources/";
            string[] files = System.IO.Directory.GetFiles(currentPath, "*.prefab", System.IO.SearchOption.AllDirectories);
            DicEditorPrefab.Clear();
            foreach (var item in files)
            {
                if (!item.Contains(".meta"))
                {
                    int folderIdx = item.IndexOf("Assets/_Resources/");
                    int prefabsIdx = item.IndexOf("Prefabs");
                    int prefabIdx = item.IndexOf(".prefab");
                    string path = item.Substring(folderIdx);
                    // The name is the text between the separator after Prefabs and the extension;
                    // for example, Assets/_Resources/Prefabs/UI/Button.prefab gives UI/Button,
                    // where 8 is the length of Prefabs plus one separator.
                    string str = item.Substring(prefabsIdx + 8, prefabIdx - prefabsIdx - 8); // "/Prefabs"
                    path = path.Replace("\\", "/");
                }
            }



            string[] files2 = System.IO.Directory.GetFiles(currentPath, "*.wav", System.IO.SearchOption.AllDirectories);
            dicEditorSound.Clear();
            foreach (var item in files2)
            {
                if (!item.Contains(".meta") && item.Contains(".wav"))
                {
                    int folderIdx = item.IndexOf("Assets/_Resources/");
                    int prefabsIdx = item.IndexOf("Sounds");
                    int prefabIdx = item.IndexOf(".wav");
                    string path = item.Substring(folderIdx);
                    // Here 7 is the length of Sounds plus one separator, so Sounds/Bgm/Title.wav
                    // gives Bgm/Title.
                    string str = item.Substring(prefabsIdx + 7, prefabIdx - prefabsIdx - 7);
                    path = path.Replace("\\", "/");
                }
            }


            string[] files3 = System.IO.Directory.GetFiles(currentPath, "*.mp3", System.IO.SearchOption.AllDirectories);

            foreach (var item in files3)
            {
                if (!item.Contains(".meta") && item.Contains(".mp3"))
                {
                    int folderIdx = item.IndexOf("Assets/_Resources/");
                    int prefabsIdx = item.IndexOf("Sounds");
                    int prefabIdx = item.IndexOf(".mp3");
                    string path = item.Substring(folderIdx);
                    string str = item.Substring(prefabsIdx + 7, prefabIdx - prefabsIdx - 7);
                    path = path.Replace("\\", "/");
                }
            }

            // The mixer dictionary is cleared just before its scan, while the wav scan above alone
            // clears the sound dictionary, so mp3 results join whatever the wav pass left.
            dicEditorAudioMinxer.Clear();
            string[] files5 = System.IO.Directory.GetFiles(currentPath, "*.mixer", System.IO.SearchOption.AllDirectories);

            foreach (var item in files5)
            {
                if (!item.Contains(".meta") && item.Contains(".mixer"))
                {
                    int folderIdx = item.IndexOf("Assets/_Resources/");
                    int prefabsIdx = item.IndexOf("Mixers");
                    int prefabIdx = item.IndexOf(".mixer");
                    string path = item.Substring(folderIdx);
                    // Here 7 is the length of Mixers plus one separator.
                    string str = item.Substring(prefabsIdx + 7, prefabIdx - prefabsIdx - 7);
                    path = path.Replace("\\", "/");
                }
            }

            string[] files4 = System.IO.Directory.GetFiles(currentPath, "*.png", System.IO.SearchOption.AllDirectories);

            foreach (var item in files4)
            {
                if (!item.Contains(".meta") && item.Contains(".png"))
                {
                    int folderIdx = item.IndexOf("Assets/_Resources/");
                    int pngsIdx = item.IndexOf("pngs");
                    int pngIdx = item.IndexOf(".png");
                    string path = item.Substring(folderIdx);
                    // Here 5 is the length of pngs plus one separator, so pngs/Icons/Star.png
                    // gives Icons/Star.
                    string str = item.Substring(pngsIdx + 5, pngIdx - pngsIdx - 5);
                    path = path.Replace("\\", "/");
                }
            }
          


        }

        /**
		 * @brief 현재 패치해야 할 파일
		 * @param (GameDefine.EnumPatchFile)_file - 패치파일 enum
		 * @return bool 반환
		 */
        public bool CheckNecessity_CheckToNeedPatch(GameDefine.EnumPatchFile _file)
        {
            // When built-in patch files are not placed in StreamingAssets, every file needs
            // patching regardless of mode.
            if (GameDefine.PlacePatchFileOnSAForOfflineMode == false)
                return true;

            // In offline mode no file needs patching, since only the built-in copies can be used.
            if (MonoSingleton<PlayerDataMgr>.instance.OnlineMode == false)
                return false;

            // Online, only files missing from the built-in list need a download.
            return !ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Contains(_file);
        }

    }
}
