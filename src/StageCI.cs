/*
 * Runs the startup logo stage: it shows two logo objects in timed order and moves to "StageBI"
 * only after the logo time has passed and the application hash work is done. init wires the
 * reporter into the out-game UI builder, registers as a listener and starts two checks. One is a
 * native check for cheat apps and a connected debugger. The other is a coroutine that collects the
 * APK path and native library directory, combines per-file results from ZenvoMex.RC4Crypt into one
 * string, and stores it on the UI builder. loop reads m_bFinishGetHash, which that coroutine owns,
 * to hold the stage change.
 */
using UnityEngine;
using System.Collections;
using RennoTro;

public class StageCI : Stage , IListener
{
	private const string STR_GET_PACKAGE_CODE_PATH    = "GetPackageCodePath";
	private const string STR_GET_NATIVE_LIBRARY_DIR   = "GetNativeLibraryDir";
	private const string STR_ALL_FILES                = "*.*";

	/// <summary>
	/// Logo durations in seconds. The first one is zeroed in init for any build type other than
	/// Korea_Kakao, so the total wait is 2 seconds there and 3 seconds for that build.
	/// </summary>
	private float timeOfLogo1 = 1.0f;
	private float timeOfLogo2 = 1.0f;
	private float timeOfLogo3 = 1.0f;
	private GameObject m_reporter;
	/// <summary>
	/// Part of the stage-change condition in loop. In the shown code only init sets it, to true.
	/// </summary>
	private bool isFinishConnectInit = false;
	private UIBuilderOutGame uiBuilderOutGame = null;
	private bool isStart = false;
    private float elapseTime = 0;


    /// <summary>
    /// Every event is accepted and ignored; init registers this stage with ListenerManager.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }
    /// <summary>
    /// Starts true, but the coroutine started in init sets it false before its first yield, so loop
    /// cannot leave the stage until the hash step finishes.
    /// </summary>
    bool m_bFinishGetHash = true;

    public GameObject sp_obj_tangent_logo { get; set; }
    public GameObject sp_obj_CN_logo { get; set; }




    /// <summary>
    /// Expects setVariable to have filled m_reporter first. The reporter is hidden here and handed
    /// to the UI builder.
    /// </summary>
    public override void init ()
	{
        isFinishConnectInit = true;

		if(m_reporter != null){
			m_reporter.SetActive(false);
		}
		uiBuilderOutGame = UIBuilderMgr.GetUIBuilder< UIBuilderOutGame >( "UIBuilderOutGame" );
		if( uiBuilderOutGame != null ){
			uiBuilderOutGame.m_reporter = m_reporter;
		}

		MonoSingleton<ListenerManager>.instance.AddListener(this);

		// With the first logo time at 0, the tangent logo switches to the CN logo after 1 second
		// instead of 2.
		if( GameDefine.BuildType != GameDefine.eBuildType.Korea_Kakao ){
			timeOfLogo1 = 0;
		}

        // loop does nothing until this is set, so the logo timing starts from the first loop after
        // init.
        isStart = true;

        // Both checks start in the same call: the native check reports back through callbacks, and
        // the hash coroutine runs its work one frame later.
        CheckAndroidHacking();
        StartCoroutine(GetApplicationHashCoroutine());
    }

    public override void OnStageActivated()
    {

    }

	public override void loop ()
	{
        base.loop();
		if(!isStart){
			return;
		}

        // True only on the first active frame, before any time has been added, so the tangent logo
        // is switched on once.
        if ( elapseTime == 0 ) // start
        {
            sp_obj_tangent_logo.SetActive(true);
        }

        elapseTime += Time.smoothDeltaTime;

		// This branch is tried first, so the stage change wins over the logo swap in the same
		// frame. For a non-Kakao build (0+1+1 = 2 s), the swap happens after 1 s and the stage
		// change happens after 2 s, but only if the hash coroutine has finished. Until then the CN
		// logo stays shown.
		if( elapseTime > (timeOfLogo1 + timeOfLogo2 + timeOfLogo3) && sp_obj_CN_logo.activeSelf && isFinishConnectInit && m_bFinishGetHash)
        {
            sp_obj_CN_logo.SetActive(false);
            Debug.Log(string.Format("StageCI Goto StageBI : slapseTime - {0}", elapseTime));
            MonoSingleton<StageMgr>.instance.SetCurStage("StageBI");
        }
		else if( elapseTime > (timeOfLogo1 + timeOfLogo2) && sp_obj_tangent_logo.activeSelf)
        {
            sp_obj_tangent_logo.SetActive(false);
			sp_obj_CN_logo.SetActive(true);
        }
    }

	protected override void setVariable ()
    {
        // Looked up by object name, so m_reporter is null when the scene has no object named
        // "Reporter"; init checks for that.
        m_reporter = GameObject.Find("Reporter");
	}

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
    }

    private void test()
    {
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("test", "test1");
    }

    /// <summary>
    /// The debugger check runs only after the cheat-app check passes. Either failure opens a
    /// one-button popup, and pressing its button quits the application; the stage keeps running
    /// while the popup is open.
    /// </summary>
    private void CheckAndroidHacking()
    {
        NativeHelperContainer.otherNativeHelper.EnsureNoCheatApp(
            (noCheatApp, packageName) =>
            {
                if (noCheatApp == false)
                {
                    // The reported package name is put in front of the configured warning text.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", packageName + " " + GameDefine.PopupTextWhenFoundCheatApp),
                        (str) =>
                        {
                            Application.Quit();
                        });
                }
                else
                {
                    NativeHelperContainer.otherNativeHelper.EnsureAppIsNotDebuggerConnected(
                        (isNotDebuggerConnected) =>
                        {
                            if (isNotDebuggerConnected == false)
                            {
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", GameDefine.PopupTextWhenAppIsDebuggerConnected),
                                (str) =>
                                {
                                    Application.Quit();
                                });
                            }
                        });
                }
            });
    }

    /// <summary>
    /// The yield lets one frame pass before the synchronous hash work, which then runs within a
    /// single later frame.
    /// </summary>
    private IEnumerator GetApplicationHashCoroutine()
    {
        m_bFinishGetHash = false;
        yield return null;
        // The result is stored on the UI builder. If init found no builder, no hash is stored and
        // the flag is still set.
        if (uiBuilderOutGame != null)
            uiBuilderOutGame.hash = GetApplicationHash(HASH_ALGORITHM.MD5, true);
        m_bFinishGetHash = true;
    }

    /// <summary>
    /// Reads the APK path and the native library directory from the Android activity through the
    /// method names held in the constants. It gets a value for the APK and one for the library
    /// folder, then merges the two with RC4Crypt.E for byte results or RC4Crypt.EE for string
    /// results. A null or empty value at any step is logged as an error and the method returns an
    /// empty string. Elapsed times of each step are logged.
    /// </summary>
    public string GetApplicationHash(HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256, bool bUseByte = true)
    {
        float startTime = Time.realtimeSinceStartup;

        string finalHashString = string.Empty;

        string apkFilePath = NativeHelperContainer.GetAndroidActivity().Call<string>(STR_GET_PACKAGE_CODE_PATH);
        string libraryDirPath = NativeHelperContainer.GetAndroidActivity().Call<string>(STR_GET_NATIVE_LIBRARY_DIR);
        
        Debug.Log(string.Format("GetApplicationHash : APK Path - {0}, Library Path - {1}, Hash Algorithm - {2}", 
            apkFilePath,
            libraryDirPath, 
            algorithm.ToString()));

        if(bUseByte)
        {
            byte[] apkHash = ZenvoMex.RC4Crypt.C(apkFilePath, algorithm);

            if(apkHash != null)
            {
                float curTime = Time.realtimeSinceStartup - startTime;
                Debug.Log(string.Format("GetApplicationHash : APK Hash - {0}, APK Hash Length - {1}, Elapsed Time - {2}",
                    ZenvoMex.RC4Crypt.F(apkHash),
                    apkHash.Length,
                    curTime));

                // The APK value alone is never returned; without a library directory the result
                // stays empty.
                if (string.IsNullOrEmpty(libraryDirPath) == true)
                {
                    Debug.LogError(string.Format("GetApplicationHash : Library Path is null or empty, Library Path - {0}", libraryDirPath));
                }
                else
                {
                    float startIterationTime = Time.realtimeSinceStartup;
                    
                    // A null here means the directory was missing or no file gave a result.
                    byte[] libraryHash = GetLibraryHash(libraryDirPath, algorithm);
                    if(libraryHash != null)
                    {
                        float limitTime = Time.realtimeSinceStartup - startIterationTime;
                        Debug.Log(string.Format("GetApplicationHash : Library Hash - {0}, Library Hash Length - {1}, Elapsed Time - {2}",
                            ZenvoMex.RC4Crypt.F(libraryHash),
                            libraryHash.Length,
                            limitTime));

                        float startXorTime = Time.realtimeSinceStartup;

                        finalHashString = ZenvoMex.RC4Crypt.E(apkHash, libraryHash, algorithm);

                        float xorTime = Time.realtimeSinceStartup - startXorTime;

                        float totalTime = Time.realtimeSinceStartup - startTime;
                        Debug.Log(string.Format("GetApplicationHash : Final Hash - {0}, Hash Length - {1}, Elapsed Time - {2}, Total Time - {3}",
                            finalHashString,
                            finalHashString.Length,
                            xorTime,
                            totalTime));
                    }
                    else
                    {
                        Debug.LogError(string.Format("GetApplicationHash : Library Hash is null, Library Path - {0}", libraryDirPath));
                    }
                }
            }
            else
            {
                Debug.LogError(string.Format("GetApplicationHash : APK Hash is null, APK Path - {0}", apkFilePath));
            }
        }
        else
        {
            // String path: the same steps as the byte path, but each result is checked with
            // IsNullOrEmpty instead of null.
            string apkHashString = ZenvoMex.RC4Crypt.CC(apkFilePath, algorithm);
            if(string.IsNullOrEmpty(apkHashString) == true)
            {
                Debug.LogError(string.Format("GetApplicationHash : APK Hash is null or empty, APK Path - {0}", apkFilePath));
            }
            else
            {       
                float curTime = Time.realtimeSinceStartup - startTime;
                Debug.Log(string.Format("GetApplicationHash : APK Hash String - {0}, APK Hash String Length - {1}, Elapsed Time - {2}",
                    apkHashString,
                    apkHashString.Length,
                    curTime));

                if (string.IsNullOrEmpty(libraryDirPath) == true)
                {
                    Debug.LogError(string.Format("GetApplicationHash : Library Path is null or empty, Library Path - {0}", libraryDirPath));
                }
                else
                {
                    float startIterationTime = Time.realtimeSinceStartup;

                    string libraryHashString = GetLibraryHashString(libraryDirPath, algorithm);
                    if (string.IsNullOrEmpty(libraryHashString) == true)
                    {
                        Debug.LogError(string.Format("GetApplicationHash : Library Hash is null, Library Path - {0}", libraryDirPath));
                    }
                    else
                    {
                        float limitTime = Time.realtimeSinceStartup - startIterationTime;
                        Debug.Log(string.Format("GetApplicationHash : Library Hash String - {0}, Library Hash String Length - {1}, Elapsed Time - {2}",
                            libraryHashString,
                            libraryHashString.Length,
                            limitTime));

                        float startXorTime = Time.realtimeSinceStartup;

                        finalHashString = ZenvoMex.RC4Crypt.EE(apkHashString, libraryHashString, algorithm);

                        float xorTime = Time.realtimeSinceStartup - startXorTime;

                        float totalTime = Time.realtimeSinceStartup - startTime;
                        Debug.Log(string.Format("GetApplicationHash : Final Hash - {0}, Hash Length - {1}, Elapsed Time - {2}, Total Time - {3}",
                            finalHashString,
                            finalHashString.Length,
                            xorTime,
                            totalTime));
                    }
                }
            }
        }

        return finalHashString;
    }

    /// <summary>
    /// Walks every file under the directory, including subfolders, in the order Directory.GetFiles
    /// returns them. It passes each file to RC4Crypt.C and keeps the non-null results. The list
    /// goes to RC4Crypt.D only when at least one result was kept. A missing directory or a
    /// directory that yields no results returns null.
    /// </summary>
    public byte[] GetLibraryHash(string path, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
    {
        if (System.IO.Directory.Exists(path) == true)
        {
            System.Collections.Generic.List<byte[]> hashList = new System.Collections.Generic.List<byte[]>();

            var files = System.IO.Directory.GetFiles(path, STR_ALL_FILES, System.IO.SearchOption.AllDirectories);
            foreach (var file in files)
            {
                // Rechecks existence because a file can disappear between the listing and the
                // read; missing files are logged and skipped.
                if (System.IO.File.Exists(file) == true)
                {
                    byte[] fileHash = ZenvoMex.RC4Crypt.C(file, algorithm);
                    if(fileHash != null)
                    {
                        Debug.Log(string.Format("GetLibraryHash : Add Hash, strFilePath - {0},  hash - {1}, hash length - {2}", 
                            file, 
                            ZenvoMex.RC4Crypt.F(fileHash),
                            fileHash.Length));
                        hashList.Add(fileHash);
                    }
                    else
                    {
                        Debug.LogError(string.Format("GetLibraryHash : strFilePath {0} hash is null", file));
                    }
                }
                else
                {
                    Debug.LogError(string.Format("GetLibraryHash : strFilePath {0} File is not Exist", file));
                }
            }

            if(hashList.Count > 0)
            {
                return ZenvoMex.RC4Crypt.D(hashList);
            }
        }
        else
        {
            Debug.LogError(string.Format("GetLibraryHash : Library Path {0} is not Exist", path));
        }

        return null;
    }

    /// <summary>
    /// Same walk as GetLibraryHash, but the string results are joined end to end in listing order.
    /// A missing directory, an empty directory or a folder where every file fails all return an
    /// empty string, which GetApplicationHash treats as failure.
    /// </summary>
    public string GetLibraryHashString(string path, HASH_ALGORITHM algorithm = HASH_ALGORITHM.SHA256)
    {
        if (System.IO.Directory.Exists(path) == true)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            var files = System.IO.Directory.GetFiles(path, STR_ALL_FILES, System.IO.SearchOption.AllDirectories);
            foreach (var file in files)
            {
                if (System.IO.File.Exists(file) == true)
                {
                    string fileHash = ZenvoMex.RC4Crypt.CC(file, HASH_ALGORITHM.SHA256);
                    if(string.IsNullOrEmpty(fileHash) == true)
                    {
                        Debug.LogError(string.Format("GetLibraryHashString : strFilePath {0} hash is null or empty", file));
                    }
                    else
                    {
                        Debug.Log(string.Format("GetLibraryHashString : Add Hash, strFilePath - {0},  Hash String - {1}, Hash String Length - {2}",
                            file,
                            fileHash,
                            fileHash.Length));
                        sb.Append(fileHash);
                    }
                }
                else
                {
                    Debug.LogError(string.Format("GetLibraryHashString : strFilePath {0} File is not Exist", file));
                }
            }

            return sb.ToString();
        }
        else
        {
            Debug.LogError(string.Format("GetLibraryHashString : Library Path {0} is not Exist", path));
        }

        return string.Empty;
    }
}
