/*
 * Sends HTTP POST requests one at a time and turns the replies into callbacks or error popups.
 * SendRequest clears the last-result fields and starts a coroutine, which waits until no other
 * request is running. The coroutine then builds a form holding protocol flags and a data field:
 * the parameters as a query string with a CRC32, optionally encrypted. Replies are JSON carrying
 * rcode, message and result. Success-like codes copy the decrypted result onto the packet, run its
 * callback and increment the sequence number; the listed error codes only show a popup.
 * m_CurState, m_nSeqNum and the last response, message and error fields are shared by all
 * requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RennoTro;
using System;
using System.Text;
using Tangent;
using JsonData = LitJson.JsonData;
using JsonMapper = LitJson.JsonMapper;
using UnityEngine.SceneManagement;

namespace ZenvoMex
{
    /// <summary>
    /// All requests share this one instance's state, and m_CurState keeps at most one request in
    /// flight.
    /// </summary>
    public class ServerManager : MonoSingleton<ServerManager> {

        public enum STATE { IDLE, REQUEST };

        /// <summary>
        /// JSON keys read from every reply: rcode becomes RESULT_CODE, message feeds the
        /// maintenance popup, and result holds the payload, which is encrypted when m_bEncrypted is
        /// set.
        /// </summary>
        public const string STR_RESULT_CODE = "rcode";
        public const string STR_RESULT      = "result";
        public const string STR_MESSSAGE    = "message";

        /// <summary>
        /// These three keys are injected into every request's parameter dictionary and overwrite
        /// any value the caller supplied.
        /// </summary>
        private const string STR_CLIENT_ID		= "clientid";
        private const string STR_CLIENT_VERSION = "ClientVersion";
        private const string STR_LANGUAGE = "lt";

        private const string STR_SEQ_NUM		= "seqnum";
        private const string STR_SLASH			= "/";
        private const string STR_EQUAL			= "=";
        private const string STR_AND			= "&";
        /// <summary>
        /// Appended after the query string, giving for example "a=1&amp;crc32=123456".
        /// </summary>
        private const string STR_CRC32_VALUE	= "&crc32=";
        private const string STR_DATA			= "data";
        private const string STR_ENCRYPT		= "encrypt";
        private const string STR_CRC32			= "crc32";

        private const string STR_NEW_LINE		= "\n";
        /// <summary>
        /// Verbatim string, so it matches a literal backslash followed by n; the reply text has
        /// these replaced with real newlines.
        /// </summary>
        private const string STR_NEW_LINE2     = @"\n";

        private const string STR_REQUEST_PARAM_NULL_LOG		= "MakeRequestQueryString : Request Param Null or Empty";
        private const string STR_REQUEST_LOG_FORMAT			= "ServerManager Request : {0}";
        private const string STR_ENCRYPTED_REQUEST_LOG_FORMAT = "ServerManager Encrypted Request : {0}";
        private const string STR_RECEIVE_LOG_FORMAT			= "ServerManager Url : {0}, www.text : {1}";
        private const string STR_RESPONSE_LOG_FORMAT        = "ServerManager Url : {0}, Response : {1}";
        private const string STR_WAIT_LOG_FORMAT            = "SendRequestCoroutine {0} : Awaiting State Idle, time : {1}";
        private const string STR_START_LOG_FORMAT           = "SendRequestCoroutine {0} : Send Start, time : {1}";

        #region Member Variable
        /// <summary>
        /// Sent as the seqnum parameter when checkSeqNum is on. It increments only after a reply
        /// reaches the packet's callback, so transport errors, parse failures and error popups
        /// leave it unchanged.
        /// </summary>
        private int m_nSeqNum = 0;

        /// <summary>
        /// Supplies the base URL and receives every error through OnError.
        /// </summary>
        private CustomNetwork network = new CustomNetwork();

        private string m_strClientID    = string.Empty;
        private string m_strResponse    = string.Empty;
        private string m_strErrorMsg    = string.Empty;
        private string m_strMessage     = string.Empty;

        /// <summary>
        /// Each flag is also sent to the server as a 0/1 form field; all three default to on.
        /// </summary>
        private bool m_bEncrypted   = true;
        private bool m_bCheckSeqNum = true;
        private bool m_bCheckCRC32  = true;

        /// <summary>
        /// Used only to turn the query string into bytes for the CRC32; the encryption itself does
        /// not use it.
        /// </summary>
        private Encoding m_Encoding = Encoding.UTF8;

        private STATE m_CurState        = STATE.IDLE;
        private RESULT_CODE m_ResultCode= RESULT_CODE.NONE;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// The base URL is read once, when the instance is constructed.
        /// </summary>
        private ServerManager()
        {
            network.SetBaseUrl(GamePath.ServerBaseUrl);
        }
        #endregion

        #region Property
        public static CustomNetwork Network
        {
            get
            {
                return instance.network;
            }
        }

        /// <summary>
        /// Client ID is cached here, so a request built before Awake sends an empty clientid.
        /// </summary>
        private void Awake()
        {
            m_strClientID = GetClientID();
        }

        private string GetClientID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public string clientId
        {
            get { return m_strClientID; }
        }

        public string response
        {
            get { return m_strResponse; }
        }

        public string errorMsg
        {
            get { return m_strErrorMsg; }
        }

        public string message
        {
            get{ return m_strMessage; }
        }

        public int seqNum
        {
            get{ return m_nSeqNum;}
            // The setter lets callers resynchronise the counter, for example with a value from the
            // server.
            set{ m_nSeqNum = value;}
        }

        public bool encrypted
        {
            get { return m_bEncrypted; }
            set { m_bEncrypted = value; }
        }

        public bool checkSeqNum
        {
            get { return m_bCheckSeqNum; }
            set { m_bCheckSeqNum = value; }
        }

        public bool checkCRC32
        {
            get { return m_bCheckCRC32; }
            set { m_bCheckCRC32 = value; }
        }

        public STATE curState
        {
            get { return m_CurState; }
        }

        public RESULT_CODE resultCode
        {
            get { return m_ResultCode; }
        }

        public Encoding ecoding
        {
            get{ return m_Encoding; }
            set{ m_Encoding = value; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 서버에 요청을 보낸다.
        /// </summary>
        /// <param name="packet">요청 URL, Http_Post Request Key, Value Dictionary, Response에 대한 Callback을 가진 Packet</param>
        public void SendRequest(HttpNetwork.Packet packet)
        {
            // These shared fields are cleared when the request is queued, not when it actually
            // starts.
            m_ResultCode= RESULT_CODE.NONE;

            m_strErrorMsg  = string.Empty;
            m_strMessage   = string.Empty;
            m_strResponse  = string.Empty;

            // The coroutine waits until any request already in flight has finished.
            StartCoroutine(SendRequestCoroutine(packet));
        }

        /// <summary>
        /// 설정에 따라 Data를 Decrypt 한다.
        /// </summary>
        /// <param name="data">복호화 해야 되는 데이터</param>
        /// <param name="key">암호화 Key</param>
        /// <returns>복호화된 Data</returns>
        public string GetDecryptString(string data, string key)
        {
            // Whether data is decrypted depends on m_bEncrypted, not on
            // GameDefine.isServerPacketEncrypted.
            if (m_bEncrypted)
            {
                return RC4Crypt.DecryptRC4(key, data);
            }

            return data;
        }

        /// <summary>
        /// 설정에 따라 Data를 Encrypt 한다.
        /// </summary>
        /// <param name="data">암호화 해야 되는 데이터</param>
        /// <param name="key">암호화 Key</param>
        /// <returns>암호화된 Data</returns>
        public string GetEncryptString(string data, string key)
        {
            if (m_bEncrypted)
            {
                return RC4Crypt.EncryptRC4(key, data);
            }

            return data;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 디버그 모드 체크
        /// </summary>
        private bool IsEnableDebug()
        {
            // Verbose logging is on in an editor dev login, or for users whose UserCode is at
            // least the TESTER level.
            if (UTIL.IsEditorDEVLOGIN())
            {
                return true;
            }

            if (PlayerData.instance.UserCode >= (int)NetRepo.USER_TYPE.TESTER)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 서버 Requset Packet을 생성한다.
        /// </summary>
        /// <param name="dic">Http_Post Request Key, Value Dictionary</param>
        /// <param name="encoding">CRC32 계산에 사용할 Encoding</param>
        private string MakeRequestQueryString(Dictionary<string, string> dic, Encoding encoding = null)
        {
            // Builds "k1=v1&k2=v2" in the dictionary's key order, with no URL-encoding of keys or
            // values. It then adds the CRC32 of that plain string and encrypts the result. A null
            // or empty dictionary gives an empty string, with no CRC.
            int nTotalCount = 0;

            bool bReturnEmpty = false;

            if (dic == null)
            {
                bReturnEmpty = true;
            }
            else
            {
                nTotalCount = dic.Count;

                if (nTotalCount == 0)
                    bReturnEmpty = true;
            }

            if (bReturnEmpty)
            {
                if (IsEnableDebug()) Debug.LogWarning(STR_REQUEST_PARAM_NULL_LOG);

                return string.Empty;
            }

            string strResult = null;

            StringBuilder sb = new StringBuilder();

            int nCurCount = 0;

            // Keys are copied into a list, and nCurCount is checked against the total so "&" is
            // placed only between pairs, never after the last one.
            List<string> keyList = new List<string>(dic.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                var key = keyList[i];

                sb.Append(key);
                sb.Append(STR_EQUAL);
                sb.Append(dic[key]);

                nCurCount++;

                if (nCurCount != nTotalCount)
                {
                    sb.Append(STR_AND);
                }
            }

            strResult = sb.ToString();

            if (m_bCheckCRC32)
            {
                if (encoding == null)
                    encoding = Encoding.UTF8;

                // The checksum covers only the plain key/value text, before the crc32 suffix is
                // added and before encryption. For example, {a:"1"} gives "a=1&crc32=" followed by
                // the CRC of the bytes of "a=1".
                uint crc32 = RC4Crypt.ComputeCRC32(encoding.GetBytes(strResult));
                strResult += STR_CRC32_VALUE + crc32;
            }

            if (!string.IsNullOrEmpty(strResult))
            {
                // The whole string, CRC suffix included, is encrypted with SK1 when m_bEncrypted
                // is set.
                string strEncryptResult = GetEncryptString(strResult, GameDefine.SK1);

                if (IsEnableDebug())
                {
                    Debug.Log(string.Format(STR_REQUEST_LOG_FORMAT, strResult));
                    if (m_bEncrypted)
                    {
                        Debug.Log(string.Format(STR_ENCRYPTED_REQUEST_LOG_FORMAT, strEncryptResult));
                    }
                }

                return strEncryptResult;
            }

            return string.Empty;
        }

        /// <summary>
        /// 서버 WWWForm을 생성한다.
        /// </summary>
        private WWWForm MakeRequestPostParam(Dictionary<string, string> dic, Encoding encoding = null)
        {
            // Writes the encrypt, seqnum and crc32 flags as 0/1 form fields. It adds seqnum (only
            // when checkSeqNum is on), clientid, ClientVersion and lt to the packet's own
            // dictionary, overwriting existing values, and then places everything in the single
            // data field.
            WWWForm form = new WWWForm();

            string encrypt = string.Empty;

            if (!m_bEncrypted)
            {
                form.AddField(STR_ENCRYPT, 0);
            }
            else
            {
                form.AddField(STR_ENCRYPT, 1);
            }

            if (!m_bCheckSeqNum)
            {
                form.AddField(STR_SEQ_NUM, 0);
            }
            else
            {
                form.AddField(STR_SEQ_NUM, 1);

                // A null dictionary gets no injected keys, and MakeRequestQueryString then yields
                // an empty data field.
                if (dic != null)
                {
                    if (dic.ContainsKey(STR_SEQ_NUM))
                    {
                        dic[STR_SEQ_NUM] = m_nSeqNum.ToString();
                    }
                    else
                    {
                        dic.Add(STR_SEQ_NUM, m_nSeqNum.ToString());
                    }
                }
            }

            if (!m_bCheckCRC32)
            {
                form.AddField(STR_CRC32, 0);
            }
            else
            {
                form.AddField(STR_CRC32, 1);
            }

            if (dic != null)
            {
                if (dic.ContainsKey(STR_CLIENT_ID))
                {
                    dic[STR_CLIENT_ID] = m_strClientID;
                }
                else
                {
                    dic.Add(STR_CLIENT_ID, m_strClientID);
                }
            }

            if (dic != null)
            {
                string strClientVersion = GameDefine.Version_Client.ToString();

                if (dic.ContainsKey(STR_CLIENT_VERSION))
                {
                    dic[STR_CLIENT_VERSION] = strClientVersion;
                }
                else
                {
                    dic.Add(STR_CLIENT_VERSION, strClientVersion);
                }
            }

            if (dic != null)
            {
                var str_language = LocalizationMgr.GetselectedLanguage().ToString();

                if (dic.ContainsKey(STR_LANGUAGE))
                {
                    dic[STR_LANGUAGE] = str_language;
                }
                else
                {
                    dic.Add(STR_LANGUAGE, str_language);
                }
            }

            // Must come after every key has been injected, so the added keys are covered by the
            // CRC and the encryption.
            form.AddField(STR_DATA, MakeRequestQueryString(dic, encoding));

            return form;
        }

        /// <summary>
        /// 서버 WWW을 생성한다.
        /// </summary>
        private WWW MakeWWWPostParam(string uri, Dictionary<string, string> dic, Encoding encoding = null)
        {
            // Creating a WWW with a form starts the POST straight away.
            return new WWW(uri, MakeRequestPostParam(dic, encoding));
        }

        private void ServerMaintenance()
        {
            // The server's message, if any, replaces the default text; bQuit keeps its default, so
            // closing the popup quits the app.
            string strReconnect = GameDefine.PopupErrorTextWhenCantConnectServer;

            if (!string.IsNullOrEmpty(m_strMessage))
            {
                strReconnect = m_strMessage;
            }

            ShowErrorMessageBox(strReconnect);
            
        }

        private void SeqNumError()
        {
            string seqNumError = GameDefine.PopupErrorTextSeqnum;

            // bQuit is false, so closing this popup loads ReLoginScene instead of quitting.
            ShowErrorMessageBox(seqNumError, false);
        }

        private void OverlappedUserError()
        {
            string overlappedUserError = GameDefine.PopupErrorTextOverlappedUser;

            ShowErrorMessageBox(overlappedUserError, false);
        }

        private void NeedToUpdateClient()
        {
            string needToUpClient = GameDefine.PopupErrorTextNeedToUpdateClient;

            ShowErrorMessageBox(needToUpClient, false);
        }

        private void ClientHashError()
        {
            string clientHashError = GameDefine.PopupErrorTextClientHash;

            // Uses the default bQuit, so closing the popup quits the app.
            ShowErrorMessageBox(clientHashError);
        }

        /// <summary>
        /// 공통적인 에러팝업 출력
        /// </summary>
        /// <param name="msg">출력할 메시지</param>
        /// <param name="bQuit">true = 앱 종료, false = 재로그인</param>
        private void ShowErrorMessageBox(string msg, bool bQuit = true)
        {
            // Both loading indicators are turned off before the popup opens.
            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

            // The tutorial stage is hidden when it is the current stage or popup.
            if (StageMgr.instance.CurStageOrPopup == "StageOutGameTutorial")
            {
                StageMgr.instance.GetStageObj("StageOutGameTutorial").SetActive(false);
            }

            // One-button popup whose close callback either calls Application.Quit, which has no
            // effect in the editor, or loads ReLoginScene.
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", msg),
                (str) =>
                {
                    // 종료
                    if (bQuit)
                    {
                        Debug.Log("Application Quit");
                        Application.Quit();
                    }
                    // 로그인 화면으로 이동
                    else
                    {
                        SceneManager.LoadScene("ReLoginScene");
                    }
                    
                }, false
                );
        }

        /// <summary>
        /// 응답에 대한 JSON을 파싱한다.
        /// </summary>
        /// <param name="jsonData">Json Instance</param>
        /// <param name="packet">packet</param>
        private HttpNetwork.Packet ParseReponse(JsonData jsonData, HttpNetwork.Packet packet)
        {
            try
            {
                // Maps the decrypted result onto a new instance of the packet's runtime type, then
                // copies every public field onto the existing packet, so its callback and url stay
                // in place. Properties such as text and error are not copied. On any exception it
                // records the message, calls OnError and returns null, so the caller skips both
                // the callback and the sequence increment.
                m_strResponse = GetDecryptString((string)jsonData[STR_RESULT], GameDefine.SK1);

                if (IsEnableDebug())
                {
                    Debug.Log(string.Format(STR_RESPONSE_LOG_FORMAT, packet.url, m_strResponse));
                }

                object parsed = JsonMapper.ToObject(m_strResponse, packet.GetType());
                foreach (System.Reflection.FieldInfo field in packet.GetType().GetFields()) field.SetValue(packet, field.GetValue(parsed));

                return packet;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);

                packet.error = ex.Message;

                network.OnError(packet);

                return null;
            }
        }
        #endregion

        #region Coroutine
        /// <summary>
        /// 서버에 요청을 보낸후 응답을 받는다.
        /// </summary>
        /// <param name="packet">서버 주소와 Http_Post Request Dictionary를 가진 Packet</param>
        private IEnumerator SendRequestCoroutine(HttpNetwork.Packet packet)
        {            
            // Each waiting coroutine checks once per frame; the first to see IDLE takes the
            // REQUEST state, and the others keep waiting.
            while (m_CurState != STATE.IDLE)
            {
                yield return null;
            }

            m_CurState = STATE.REQUEST;

            // The finally block below restores IDLE however the request ends, including by
            // exception, so queued requests are not blocked.
            try
            {
            using (WWW www = MakeWWWPostParam(packet.url, packet.requestParamDic, m_Encoding))
            {
                while (!www.isDone) { yield return null; }

                yield return www;

                // A null or empty error means the transport succeeded; the value is also copied
                // onto the packet for the callback and OnError.
                m_strErrorMsg = www.error;

                packet.error  = www.error;

                if (string.IsNullOrEmpty(m_strErrorMsg))
                {
                    // Escaped "\n" sequences in the reply text become real newlines before the
                    // JSON is parsed.
                    packet.text = www.text.Replace(STR_NEW_LINE2, STR_NEW_LINE);

                    if (IsEnableDebug())
                    {
                        Debug.Log(string.Format(STR_RECEIVE_LOG_FORMAT, packet.url, www.text));
                    }

                    bool bException = false;

                    JsonData jsonData = null;

                    try
                    {
                        jsonData = JsonMapper.ToObject(packet.text);
                        // A missing or non-numeric rcode throws; the catch below reports it
                        // through OnError and no callback runs.
                        m_ResultCode = (RESULT_CODE)(int)jsonData[STR_RESULT_CODE];
                        m_strMessage = (string)jsonData[STR_MESSSAGE];
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.Message);

                        packet.error = ex.Message;

                        network.OnError(packet);

                        bException = true;
                    }

                    if(!bException)
                    {
                        // SUCCESS, ERROR_ALREADY and any code not listed here all deliver to the
                        // callback and increment the sequence number. The listed error codes only
                        // show a popup and leave the sequence number unchanged.
                        switch (m_ResultCode)
                        {
                            case RESULT_CODE.SUCCESS:
                                packet = ParseReponse(jsonData, packet);

                                if (packet != null)
                                {
                                    packet.OnReceive();
                                    m_nSeqNum++;

                                    if (IsEnableDebug()) Debug.Log(string.Format("Seqnum : {0}", m_nSeqNum));
                                }
                            break;

                            case RESULT_CODE.ERROR_ALREADY:
                                packet = ParseReponse(jsonData, packet);

                                if (packet != null)
                                {
                                    packet.OnReceive();
                                    m_nSeqNum++;
                                }
                            break;

                            case RESULT_CODE.ERROR_SERVER_MAINTANANCE:
                                ServerMaintenance();
                            break;

                            // All four data-validation codes share the seqnum popup, which sends
                            // the user to ReLoginScene.
                            case RESULT_CODE.ERROR_DATA_FORMAT:
                            case RESULT_CODE.ERROR_DATA_CRC32:
                            case RESULT_CODE.ERROR_DATA_SEQNUM:
                            case RESULT_CODE.ERROR_PARAM_MISSING:
                                SeqNumError();
                            break;

                            case RESULT_CODE.ERROR_USER_OVERLAPPED:
                                OverlappedUserError();
                            break;

                            case RESULT_CODE.ERROR_NEED_CLIENT_UPDATE:
                                NeedToUpdateClient();
                            break;

                            case RESULT_CODE.ERROR_CLIENT_HASH:
                                ClientHashError();
                            break;

                            default:
                                packet = ParseReponse(jsonData, packet);

                                if (packet != null)
                                {
                                    packet.OnReceive();
                                    m_nSeqNum++;

                                    if (IsEnableDebug()) Debug.Log(string.Format("ResultCode : {0}, Seqnum : {1}, ", m_ResultCode, m_nSeqNum));
                                }
                            break;
                        }
                    }                    
                }
                else
                {
                    // On a transport failure only OnError runs: no callback, and no change to the
                    // sequence number.
                    network.OnError(packet);
                }
            }
            }
            finally
            {
                // Runs last on every path, releasing the queue for the next waiting request.
                m_CurState = STATE.IDLE;
            }
        }
        #endregion
    }
}
