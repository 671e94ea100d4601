using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoMex;
using UnityEngine;

namespace RennoTro
{
    public class PatchMgr : MonoSingleton<PatchMgr>
    {
        public delegate void Handler();
        /// <summary>
        /// Called once when StartPatch ends, on both success and failure, so listeners must read
        /// GetErrorCode to tell them apart.
        /// </summary>
        public Handler notifyComplete = null;
        /// <summary>
        /// Negative values mark failures in fetching the version file or patch files, zero means no
        /// error, and positive values mark a client update requirement or a connection timeout.
        /// </summary>
        public enum enumError
        {
            PatchFileDownLoadError = -101,
            OldFileIsExist = -100,
            FailLoad_PatchFileVersionXML = -3,
            LoadError_PatchFileVersionXML = -2,
            FailDownlad_PatchFileVersionXML = -1,
            None = 0,
            NeedToInstallNewVersionClient = 1,
            IsNotAbleToConnectServer = 2,
        }

        /// <summary>
        /// Only the first error normally sticks, because later steps run only while errorCode is
        /// still None.
        /// </summary>
        private enumError errorCode = enumError.None;

        private string curDownFile = string.Empty;

        private float curFileProgress = 0f;

        private float allFileProgress = 0f;

        public string GetCurDownloadFile()
        {
            return curDownFile;
        }
        public float GetCurFileProgress()
        {
            return curFileProgress;
        }
        public float GetAllFileProgress()
        {
            return allFileProgress;
        }
        /// <summary>
        /// Callers read this after notifyComplete, or while polling, to decide whether patching
        /// succeeded.
        /// </summary>
        public enumError GetErrorCode()
        {
            return errorCode;
        }
        /// <summary>
        /// Called at the start of StartPatch so a retry begins with cleared progress, error and
        /// timeout state; isDownloadingPatchfileNow is not reset here.
        /// </summary>
        public void Reset()
        {
            curDownFile = string.Empty;
            errorCode = enumError.None;
            curFileProgress = 0f;
            allFileProgress = 0f;
            elapseTimeFromConnectPatchServer = 0;
            openedPopupForFailConnectPatchServer = false;
            startConnectPatchServer = false;
            finishConnectPatchServer = false;
        }

        private float elapseTimeFromConnectPatchServer = 0;
        private bool openedPopupForFailConnectPatchServer = false;
        private bool startConnectPatchServer = false;
        private bool finishConnectPatchServer = false;
        private bool isDownloadingPatchfileNow = false;
        /// <summary>
        /// The timer runs only after the version request starts and before it finishes, and stops
        /// once the timeout has been reported.
        /// </summary>
        private void Update()
        {
            //  패치 서버에 접속 시도를 했고 끝나지 않고 혹시 연결이 계속 안되는지 체크 할 수 있도록.
            if (startConnectPatchServer
                && finishConnectPatchServer == false
                && openedPopupForFailConnectPatchServer == false)
            {
                // smoothDeltaTime is summed each frame, so the total approximates the seconds
                // spent waiting on the version request.
                elapseTimeFromConnectPatchServer += Time.smoothDeltaTime;
            }

            //  패치 서버가 계속 연결 시도 중이지만 MaxWaitingTime_ConnectPatchServer 시간내에 연결이 안됨
            if (elapseTimeFromConnectPatchServer > GameDefine.MaxWaitingTime_ConnectPatchServer
                && openedPopupForFailConnectPatchServer == false)
            {
                openedPopupForFailConnectPatchServer = true;      // 문구를 출력한 후 다시는 체크하지 않는다.

                // The timeout is recorded while the request is still pending; when the request
                // later succeeds, the parse step sees a non-None errorCode and skips loading the
                // version data.
                errorCode = enumError.IsNotAbleToConnectServer;
            }
        }

        const string STR_START = "Start";
        const string STR_END = "End";

        const string STR_DELETE_INTERNET_HISTORY_LOG_FORMAT = "{0} DeleteInternetHistory, time - {1}";
        const string STR_DOWNLOAD_PATCH_FILE_VERSION_XML_LOG_FORMAT = "{0} Download _patchFileVersion.xml, time - {1}";
        const string STR_LOAD_PATCH_FILE_VERSION_DATA_LOG_FORMAT = "{0} Load _patchFileVersion.xml Data, time - {1}";
        
        private IEnumerator StartDownload_PatchFileVersion()
        {
            // Ends at once in the editor dev-login mode or offline mode, leaving errorCode None so
            // StartPatch goes on to its download check.
            if (UTIL.IsEditorDEVLOGIN() || !MonoSingleton<PlayerDataMgr>.instance.OnlineMode)
                yield break;
           
            //  패치 서버에 연결되도록  인터넷 하려는 도메인에대한 내부 캐쉬 정보를 지워준다.
            //  이것을 지워주지 않으면 몇번의 접속시도 끝에 연결이 열려 패치 데이터 다운로드 중 오류가 발생함.
            Debug.Log(string.Format(STR_DELETE_INTERNET_HISTORY_LOG_FORMAT, STR_START, Time.time));
            // Logged before and after so the time spent clearing the cache shows up in the log.
            UTIL.DeleteInternetHistory();
            Debug.Log(string.Format(STR_DELETE_INTERNET_HISTORY_LOG_FORMAT, STR_END, Time.time));

            //매번 타이틀 진입시 마다 최신화되어진 xml을 다시 받아야하므로 WWW귀찮더라도 이걸 사용함.
            string urlGameBaseDB = GamePath.getFileServer(false) + GamePath._gamebasedataFileName;
            // A fresh WWW request is made on every call, so the version data is fetched each time
            // instead of reusing a cached copy.
            WWW wwwGameBaseDB = new WWW(urlGameBaseDB);

            //  패치 서버에 접속 시도 시작
            startConnectPatchServer = true;

            Debug.Log(string.Format(STR_DOWNLOAD_PATCH_FILE_VERSION_XML_LOG_FORMAT, STR_START, Time.time));
            // Waits for the request to finish; Update may flag a timeout during this wait.
            yield return wwwGameBaseDB;
            Debug.Log(string.Format(STR_DOWNLOAD_PATCH_FILE_VERSION_XML_LOG_FORMAT, STR_END, Time.time));

            //  패치 서버 접속 성공 하였음
            finishConnectPatchServer = true;

            // A transport error overwrites any timeout code set during the wait.
            if (!string.IsNullOrEmpty(wwwGameBaseDB.error))
            {
                errorCode = enumError.FailDownlad_PatchFileVersionXML;
                CLog.Log("PatchMgr.cs StartDownload_PatchFileVersion / " + wwwGameBaseDB.error);
            }
            else if (wwwGameBaseDB.isDone)
            {
                //이제부터 항상 최신화된 xml을 가져오므로 나중에 넣어줌.
                if (errorCode == enumError.None)
                {
                    // The parse runs only when no timeout was flagged, and an empty response body
                    // leaves isLoad false.
                    _GameBaseData gamedata = new _GameBaseData();

                    bool isLoad = false;

                    if (!string.IsNullOrEmpty(wwwGameBaseDB.text))
                    {
                        Debug.Log(string.Format(STR_LOAD_PATCH_FILE_VERSION_DATA_LOG_FORMAT, STR_START, Time.time));
                        isLoad = gamedata.LoadData(wwwGameBaseDB.text);
                        Debug.Log(string.Format(STR_LOAD_PATCH_FILE_VERSION_DATA_LOG_FORMAT, STR_END, Time.time));
                    }

                    if (!isLoad)
                    {
                        // Both an empty body and a failed parse map to
                        // LoadError_PatchFileVersionXML.
                        errorCode = enumError.LoadError_PatchFileVersionXML;
                    }

                    if (errorCode == enumError.None)
                    {
                        Debug.Log(string.Format("PatchMgr : VersionClient - {0}, intDBBaseVersion - {1}"
                            , GameDefine.Version_Client, gamedata.myData.intDBBaseVersion));

                        // A client older than the server's base version needs a new install; for
                        // example, Version_Client 3 against intDBBaseVersion 4 sets
                        // NeedToInstallNewVersionClient. LoadData_Synchronization still runs
                        // afterwards, but StartPatch skips the downloads because the error code is
                        // set.
                        if (GameDefine.Version_Client < gamedata.myData.intDBBaseVersion)
                        {
                            errorCode = enumError.NeedToInstallNewVersionClient;

                            //  앱스토어 주소 교체
                            if (!string.IsNullOrEmpty(gamedata.myData.uptadeURL)
                                && !string.IsNullOrEmpty(gamedata.myData.uptadeURL))
                            {
                                // The store URL is replaced only when the server supplies a
                                // non-empty update URL.
                                GamePath.MarketURL_AOS = gamedata.myData.uptadeURL;
                            }
                        }

                        //  패치파일 버전 정보 추가
                        gamedata.LoadData_Synchronization();                        
                    }
                }
            }
            else
            {
                // Reached when the request reports no error but is not done.
                errorCode = enumError.FailLoad_PatchFileVersionXML;
            }

        }

        private IEnumerator checkProgressFile(WWW www, string fileName, int curIdx, int allCount)
        {
            // Runs alongside the download started by downloadFiles, sampling every 0.2 seconds
            // until the request is done.
            curDownFile = fileName;
            while (!www.isDone)
            {
                yield return new WaitForSeconds(0.2f);

                curFileProgress = www.progress;
                // Overall progress counts finished files plus the current fraction; for example,
                // curIdx 2 of allCount 4 at 0.5 gives (2 + 0.5) / 4 = 0.625.
                allFileProgress = (curIdx + curFileProgress) / allCount;
            }

            curFileProgress = 1f;
            // Snaps the current file to complete, so at curIdx 3 of 4 the overall value reaches 1.
            allFileProgress = (curIdx + curFileProgress) / allCount;
        }


        /// <summary>
        /// Accepts a name only when its fully resolved path lies strictly inside the resolved patch
        /// folder; for example, a.bin under /data/patch/ passes, while ../x resolves outside and
        /// fails. Empty names and any exception from path resolution return false.
        /// </summary>
        private static bool IsInPatchFolder(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            try
            {
                string basePath = GamePath.getPatchDataPath(false) ?? string.Empty;
                // An empty patch path resolves against the current directory, and a separator is
                // appended so that a sibling folder sharing the same prefix does not match.
                string root = System.IO.Path.GetFullPath(basePath.Length == 0 ? "." : basePath);
                if (basePath.Length == 0 && !root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    root += System.IO.Path.DirectorySeparatorChar;
                string target = System.IO.Path.GetFullPath(basePath + fileName);
                // Requiring a longer target excludes a name that resolves to the folder itself.
                return target.Length > root.Length && target.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads each listed file in order with WWW, writing it to the patch folder and storing
        /// its version right after it is written; the first failure sets errorCode and stops the
        /// loop.
        /// </summary>
        public IEnumerator downloadFiles()
        {
            int nCurIdx = 0;
            foreach (string fileInfo in StreamObjectDB.ListDownloadPatchFile)
            {
                if (!IsInPatchFolder(fileInfo))
                {
                    errorCode = enumError.PatchFileDownLoadError;
                    CLog.Log("PatchMgr.cs downloadFiles / invalid file name : " + fileInfo);
                    break;
                }
                // StartPatch deletes these files beforehand, so an existing file here means the
                // deletion did not remove it, and the loop stops with OldFileIsExist.
                System.IO.FileInfo fiInfo = new System.IO.FileInfo(GamePath.getPatchDataPath(false) + fileInfo);

                if (fiInfo.Exists)
                {
                    errorCode = enumError.OldFileIsExist;
                    CLog.Log("PatchMgr.cs downloadFiles / fiInfo.Exists == true");
                    break;

                }
                WWW wwwFile = new WWW(GamePath.getFileServer(false) + fileInfo);
                // nCurIdx counts only files written so far, so the progress coroutine reports
                // overall progress against the full list length.
                StartCoroutine(checkProgressFile(wwwFile, fileInfo, nCurIdx, StreamObjectDB.ListDownloadPatchFile.Count));
                yield return wwwFile;

                // On a failed request the partial result is disposed and no file or version is
                // written for it.
                if (wwwFile.error != null)
                {
                    errorCode = enumError.PatchFileDownLoadError;
                    CLog.Log("PatchMgr.cs downloadFiles / " + wwwFile.error + ": " + wwwFile.url);
                    wwwFile.Dispose();
                    break;
                }

                System.IO.DirectoryInfo diInfo = new System.IO.DirectoryInfo(GamePath.getPatchDataPath(false));
                // The folder is created lazily before the first write.
                if (!diInfo.Exists)
                {
                    diInfo.Create();
                }

                System.IO.FileStream f = new System.IO.FileStream(GamePath.getPatchDataPath(false) + fileInfo, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(f);

                bw.Write(wwwFile.bytes);
                wwwFile.Dispose();

                bw.Close();
                f.Close();

                nCurIdx++;
                // The saved version comes from StreamObjectDB.DicPatchFile, so every listed name
                // must also be a key there or this lookup throws.
                UTIL.PreSetInt(fileInfo, StreamObjectDB.DicPatchFile[fileInfo]);
                CLog.Log($"***PatchMgr.cs downloadFiles fileInfo = {fileInfo}, version = {StreamObjectDB.DicPatchFile[fileInfo]}");
            }
        }

        /// <summary>
        /// Filled by downloadFileCompleted with the names that finished without error; their
        /// versions are saved only after the whole batch ends.
        /// </summary>
        List<string> listForSavePatchVersion = new List<string>();
        private IEnumerator downloadPatchFiles()
        {
            System.IO.DirectoryInfo diInfo = new System.IO.DirectoryInfo(GamePath.getPatchDataPath(false));
            if (!diInfo.Exists)
            {
                diInfo.Create();
            }

            listForSavePatchVersion.Clear();
            foreach (string fileInfo in StreamObjectDB.ListDownloadPatchFile)
            {
                // Waits at least one frame and then until the previous asynchronous download has
                // reported completion, so only one WebClient download runs at a time.
                do
                {
                    yield return null;
                } while (isDownloadingPatchfileNow);
                // A failure reported by the completion handler of the previous file stops the loop
                // before the next download starts.
                if (errorCode != enumError.None)
                    break;
                if (!IsInPatchFolder(fileInfo))
                {
                    errorCode = enumError.PatchFileDownLoadError;
                    CLog.Log("PatchMgr.cs downloadFiles / invalid file name : " + fileInfo);
                    break;
                }
                System.IO.FileInfo fiInfo = new System.IO.FileInfo(GamePath.getPatchDataPath(false) + fileInfo);
                if (fiInfo.Exists)
                {
                    errorCode = enumError.OldFileIsExist;
                    CLog.Log("PatchMgr.cs downloadFiles / fiInfo.Exists == true");
                    break;
                }
                // curDownFile must be set before the download starts, because
                // downloadFileCompleted uses it to know which file finished.
                curDownFile = fileInfo;
                isDownloadingPatchfileNow=true;
                System.Net.WebClient client = new System.Net.WebClient();
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(downloadFileCompleted);
                // DownloadFileAsync returns immediately; isDownloadingPatchfileNow stays true
                // until the completion handler clears it.
                client.DownloadFileAsync(new System.Uri(GamePath.getFileServer(true) + fileInfo), GamePath.getPatchDataPath(false) + fileInfo);

            }

            // Waits for the last download to finish before saving versions.
            do
            {
                yield return null;
            } while (isDownloadingPatchfileNow);
            // Versions are stored only for files that completed without error.
            foreach (string str in listForSavePatchVersion)
            {
                UTIL.PreSetInt(str, StreamObjectDB.DicPatchFile[str]);
            }
        }

        private void downloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Both branches clear isDownloadingPatchfileNow so downloadPatchFiles stops waiting;
            // only success adds the file to the version list.
            if (e.Error == null)
            {
                isDownloadingPatchfileNow = false;
                listForSavePatchVersion.Add(curDownFile);
                CLog.Log($"***PatchMgr.cs downloadFiles fileInfo = {curDownFile}, version = {StreamObjectDB.DicPatchFile[curDownFile]}");

            }
            else
            {
                // The error code is set before the flag is cleared, so the waiting loop sees the
                // failure when it resumes.
                errorCode = enumError.PatchFileDownLoadError;
                CLog.LogError($"PatchMgr.cs downloadFiles error / file name = {curDownFile} , error = {e.Error.Message}");
                isDownloadingPatchfileNow = false;
            }

        }

        public void DeletePatchFiles()
        {
            foreach (string file in StreamObjectDB.ListDownloadPatchFile)
            {
                // Names that resolve outside the patch folder are skipped, and the download loops
                // then stop on them with PatchFileDownLoadError.
                if (!IsInPatchFolder(file))
                    continue;
                System.IO.FileInfo fiInfo = new System.IO.FileInfo(GamePath.getPatchDataPath(false) + file);
                if (fiInfo.Exists)
                {
                    fiInfo.Delete();
                }
            }
        }

        public IEnumerator StartPatch()
        {
            Debug.Log("Start PatchMgr StartPatch Coroutine");
            // Clears progress, error and timeout state from any earlier run before fetching the
            // version file.
            Reset();

            //  패치 파일 버전 정보 파일 가져오기.
            yield return StartCoroutine(StartDownload_PatchFileVersion());

            CLog.Log($"*****PatchMgr.StartPatch / StreamObjectDB.ListDownloadPatchFile.Count = {StreamObjectDB.ListDownloadPatchFile.Count}");

            // Downloads start only when the version step left no error; a timeout, parse failure
            // or required client update skips them.
            if (errorCode == enumError.None)
            {
                if (StreamObjectDB.ListDownloadPatchFile.Count > 0)
                {
                    //기존파일을 삭제하고 다운로드 해준다.

                    //------------------------------------------
                    // 저장 되어진 패치파일을 제거해준다.
                    DeletePatchFiles();

                    // 패치파일을 다운한다
                    if (Application.platform == RuntimePlatform.Android)
                        yield return StartCoroutine(downloadPatchFiles());
                    else
                        yield return StartCoroutine(downloadFiles());
                }
                
                // Set once the download coroutine returns, whatever errorCode the downloads left,
                // and also when there was nothing to download.
                allFileProgress = 1f;
                

            }

            if (notifyComplete != null)
                notifyComplete();
        }
    }

}
