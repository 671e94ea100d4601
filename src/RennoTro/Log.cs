/*
 * Captures every Unity log message once Init subscribes it. Errors and exceptions are reported to
 * the server under a small rate limit, and messages are appended to a per-day text file with a
 * size cap. remainingLogNumber is shared by both paths: sending spends it, Update refills it, and
 * file writes happen only while it is positive. RemoveListener unsubscribes and also halts the
 * refill and the file writes, and getDirectory picks the log location by platform.
 */
using System;
using System.IO;
using UnityEngine;


namespace RennoTro
{
    public class Log : MonoSingleton<Log>
    {
        /// <summary>
        /// Fields are timestamp, Unity log type, message and stack trace.
        /// </summary>
        const string STR_LOG_FORMAT = "{0} / [{1}] {2} / stack = {3}";
        const string STR_DATE_TIME_FORMAT = "yyyyMMdd hh:mm:ss";
        const string STR_LOG_PATH_FORMAT = "/{0}.txt";
        const string STR_DATE_FORMAT = "yyyyMMdd";
        const string STR_SLASH = "/";
        const string STR_LOG = "Log";
        const string STR_ASSETS = "Assets";
        const char CH_SLASH = '/';
        /// <summary>
        /// 2 MiB (2 × 1024 × 1024 bytes); once the day's file is larger, further entries are
        /// dropped.
        /// </summary>
        const int MAX_LOG_FILE_SIZE = 2097152;

        public enum LogType
        {
            Normal,
            Warning,
            Error
        }
        /// <summary>
        /// Send budget: starts at 3 and regains one every three seconds, up to 3.
        /// </summary>
        int remainingLogNumber = 3;
        /// <summary>
        /// preLog holds the last message sent to the server; pastLog holds PlayerData's
        /// ServerSendLog as taken at send time.
        /// </summary>
        string preLog = string.Empty;
        string pastLog = string.Empty;
        bool m_bRemoveListener;
        float lastChargingTime_remainingLogNumber;

        public override void Init()
        {
            Application.logMessageReceived += HandleLog;
            m_bRemoveListener = false;
        }

        public void RemoveListener()
        {
            Application.logMessageReceived -= HandleLog;
            m_bRemoveListener = true;
        }
        /// <summary>
        /// Three errors in a row spend the budget from 3 to 0; a fourth still sends, because only a
        /// negative value blocks, and leaves -1. About three seconds later it is back at 0, and
        /// file writes resume once it reaches 1.
        /// </summary>
        void Update()
        {
            if (!m_bRemoveListener &&
                remainingLogNumber < 3)
            {
                lastChargingTime_remainingLogNumber += Time.smoothDeltaTime;
                if (lastChargingTime_remainingLogNumber > 3.0f)
                {
                    lastChargingTime_remainingLogNumber = 0.0f;
                    ++remainingLogNumber;
                }
            }
        }

        void HandleLog(string logString, string stackTrace, UnityEngine.LogType type)
        {
            // Drops a message identical to the last one sent, and everything while the budget is
            // negative; preLog changes only on a send, so repeated non-error messages are not
            // filtered against each other.
            if (preLog == logString ||
                remainingLogNumber < 0)
            {
                return;
            }

            if (type == UnityEngine.LogType.Exception ||
                type == UnityEngine.LogType.Error)
            {
                // Sending needs network reachability and PlayerData.availableSendErrorLog; the
                // server gets 1 for errors and 2 for exceptions, along with the current stage or
                // popup.
                if (Application.internetReachability != NetworkReachability.NotReachable &&
                    MonoSingleton<PlayerData>.instance.availableSendErrorLog)
                {
                    pastLog = MonoSingleton<PlayerData>.instance.ServerSendLog;
                    preLog = logString;
                    --remainingLogNumber;

                    int logType = type == UnityEngine.LogType.Error ? 1 : 2;

                    ZenvoMex.ServerManager.Network.SendErrorLog(pastLog, logString, stackTrace, logType, MonoSingleton<StageMgr>.instance.CurStageOrPopup, null);
                }
            }

            // Applies to every log type, not only errors, and needs a positive budget.
            if (m_bRemoveListener == false &&
                remainingLogNumber > 0)
            {
                CLog.Log("Erorr Log Send");
                var path = getDirectory(true);
                // Creates the file empty if missing, disposing the handle so the append below can
                // open it.
                if (File.Exists(path) == false)
                {
                    File.Create(path).Dispose();
                }
                var fileInfo = new FileInfo(path);
                if (fileInfo.Exists == false ||
                    fileInfo.Length > MAX_LOG_FILE_SIZE)
                {
                    return;
                }

                // Append mode writes at the end of the file; disposing the writer flushes its
                // buffered text.
                var fs = new FileStream(path, FileMode.Append);
                if (fs.CanSeek == false ||
                    fs.CanWrite == false)
                {
                    fs.Dispose();
                    return;
                }
                var sw = new StreamWriter(fs);

                var log = string.Format(STR_LOG_FORMAT, DateTime.Now.ToString(STR_DATE_TIME_FORMAT), type, logString, stackTrace);
                sw.WriteLine(log);
                sw.Dispose();
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Android uses persistentDataPath, the editors use a Log folder beside the project's
        /// Assets folder, and other platforms use dataPath. The file name is the current date as
        /// yyyyMMdd plus .txt; with includeFileName false only the folder with a trailing slash is
        /// returned.
        /// </summary>
        static string getDirectory(bool includeFileName)
        {
            string denyExternalPath = string.Empty;
            var logName = string.Format(STR_LOG_PATH_FORMAT, DateTime.Now.ToString(STR_DATE_FORMAT));
            if (Application.platform == RuntimePlatform.Android)
            {
                denyExternalPath = Application.persistentDataPath + STR_SLASH;
                logName = Application.persistentDataPath + logName;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor)
            {
                string logPath = string.Empty;
                logPath = Application.dataPath;
                // A dataPath such as "/proj/Assets" is cut to "/proj/" before
                // GamePath.AppendSuffix and "Log" are applied; a match at index 0 is not cut.
                var assetsIndex = logPath.LastIndexOf(STR_ASSETS);
                if (assetsIndex > 0)
                {
                    logPath = logPath.Substring(0, assetsIndex);
                }
                logPath = GamePath.AppendSuffix(logPath, CH_SLASH);
                logPath += STR_LOG;
                denyExternalPath = logPath + STR_SLASH;
                logName = logPath + logName;
            }
            else
            {
                denyExternalPath = Application.dataPath + STR_SLASH;

                logName = Application.dataPath + logName;
            }

            if (includeFileName)
            {
                return logName;
            }
            return denyExternalPath;
        }
    }
}
