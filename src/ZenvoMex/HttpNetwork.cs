/*
 * Packs request parameters into a Packet and sends it either to ServerManager or, in offline mode,
 * to a local handler that plays the part of the server. On the live path, ServerManager fills the
 * Packet's response fields and calls Packet.OnReceive, which runs the stored callback. The static
 * helpers convert strings to bytes with optional RC4 encryption. ZipCompress writes and reads a
 * 4-byte length prefix plus a deflate stream.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace ZenvoMex
{
    /// <summary>
    /// OnError and DefaultOfflineFunc are virtual, so a derived class can replace the error logging
    /// and the offline response.
    /// </summary>
    public class HttpNetwork
    {
        private const string STR_SEND_LOG_FORMAT         = "Sendurl: {0}\nQuery:{1}";
        private const string STR_ON_ERROR_LOG_FORMAT     = "Server update error / url = {0} / text = {1}";

        /// <summary>
        /// Static, so one switch covers every HttpNetwork instance; while it is true,
        /// SendWithParams never reaches ServerManager.
        /// </summary>
        public static bool offlineMode = false;

        /// <summary>
        /// Receives the same Packet object that was sent, after its public fields have been filled
        /// from the response.
        /// </summary>
        public delegate void Callback(Packet p);

        /// <summary>
        /// Derived packet types declare their response data as public fields, because ServerManager
        /// copies parsed JSON onto the packet by reflecting over public fields only.
        /// </summary>
        public class Packet
        {
            /// <summary>
            /// Public field, so the reflection copy in ServerManager.ParseReponse overwrites it
            /// with the value mapped from the response.
            /// </summary>
            public int                  ERROR;
        private Callback                callback;
        private Dictionary<string, string> m_RequestParamDic = new Dictionary<string, string>();
        private string m_error = string.Empty;
        private string m_text  = string.Empty;
        private string m_url   = string.Empty;

            #region Constructor and Destructor
            public Packet()
            {

            }

            /// <summary>
            /// Runs at garbage collection and empties the parameter dictionary before dropping it.
            /// </summary>
            ~Packet()
            {
                ClearRequestParamDic();
                m_RequestParamDic = null;
            }
            #endregion

            #region Property
            /// <summary>
            /// Returns the live dictionary, not a copy; ServerManager adds seqnum, clientid,
            /// ClientVersion and lt entries to it while building the request.
            /// </summary>
            public Dictionary<string, string> requestParamDic
            {
                get { return m_RequestParamDic;}
            }

            public string error
            {
                get { return m_error; }
                set { m_error = value; }
            }

            public string text
            {
                get { return m_text; }
                set { m_text = value; }
            }

            public string url
            {
                get { return m_url; }
                set { m_url = value; }
            }
            #endregion

            #region Public Method
            /// <summary>
            /// With no callback set, the parsed response is dropped silently.
            /// </summary>
            public void OnReceive()
            {
                if(callback != null)
                {
                    callback(this);
                }
            }
            #endregion

            #region Private Method
            /// <summary>
            /// args are read as alternating key/value pairs and must have even length, or args[i +
            /// 1] throws. For example, ("a", 1, "b", null) gives {a:"1", b:""}, and a repeated key
            /// keeps its last value.
            /// </summary>
            public void SetData(string strUrl ,Callback callBack, params object[] args)
            {
                // Clearing first stops a reused Packet from sending parameters left over from an
                // earlier request.
                ClearRequestParamDic();

                m_url = strUrl;

                for (int i = 0; i < args.Length; i += 2)
                {
                    var key = args[i].ToString();
                    var val = args[i + 1] == null ? string.Empty : args[i + 1].ToString();

                    if (m_RequestParamDic.ContainsKey(key))
                    {
                        m_RequestParamDic[key] = val;
                    }
                    else
                    {
                        m_RequestParamDic.Add(key, val);
                    }    
                }
                callback = callBack;
            }

            private void ClearRequestParamDic()
            {
                if (m_RequestParamDic.Count > 0)
                {
                    m_RequestParamDic.Clear();
                }
            }
            #endregion
        }

        /// <summary>
        /// Stays null until the first offline send, which installs DefaultOfflineFunc.
        /// </summary>
        private Callback m_OfflineFunc = null;
        public void SetOfflineFunc(Callback func)
        {
            m_OfflineFunc = func;
        }

        /// <summary>
        /// When encryption is on, the text is RC4-encrypted with SK1 and then URL-escaped, so the
        /// cipher text can travel inside a URL or form.
        /// </summary>
        protected static byte[] Serialize(string t)
        {
            if(GameDefine.isServerPacketEncrypted)
            {
                string encodedString = WWW.EscapeURL(RC4Crypt.EncryptRC4(GameDefine.SK1, t));
                return Encoding.Default.GetBytes(encodedString); 
            }
            else
            {
                return Encoding.Default.GetBytes(t);
            }    
        }

        /// <summary>
        /// Reverses only the RC4 step and does no URL-unescaping, so the input must already be
        /// unescaped.
        /// </summary>
        protected static string Deserialize(string t)
        {
            if(GameDefine.isServerPacketEncrypted)
            {
                return RC4Crypt.DecryptRC4(GameDefine.SK1, t);
            }
            else
            {
                return t;
            }
        }

        private string m_baseUrl;

        public void SetBaseUrl(string url)
        {
            m_baseUrl = url;
        }

        public void SendWithParams(string url, Callback cb, Packet p, params object[] args)
        {
            // url is relative to m_baseUrl; if SetBaseUrl was never called, the null base
            // concatenates as empty and the url is unchanged.
            url = m_baseUrl + url;
            
            if (offlineMode)
            {
                p.SetData(url, cb, args);

                if (m_OfflineFunc == null)
                    SetOfflineFunc(DefaultOfflineFunc);
                
                // The handler is reset to DefaultOfflineFunc right after it runs, so a handler set
                // through SetOfflineFunc applies only to the next offline send.
                m_OfflineFunc(p);
                SetOfflineFunc(DefaultOfflineFunc);
            }
            else
            {
                p.SetData(url, cb, args);
                
                // Returns at once; the callback runs later from ServerManager's coroutine, never
                // before this method returns.
                ServerManager.instance.SendRequest(p);
            }
        }

        public virtual void OnError(Packet p)
        {
            CLog.LogError(string.Format(STR_ON_ERROR_LOG_FORMAT, p.url, p.text));

            if(p.error != null)
            {
                CLog.LogError(p.error);
            }
        }

        // [ALL] default func
        protected virtual void DefaultOfflineFunc(Packet p)
        {
          
        }
    }
}

namespace ZenvoMex
{
    public static class ZipCompress
    {
        /// <summary>
        /// Output is the 4-byte little-endian length of the raw bytes followed by the deflate
        /// stream. For example, "abc" encodes to 3 bytes, so the prefix is 03 00 00 00.
        /// </summary>
        public static byte[] Compress(string d)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                byte[] bytes = Encoding.Default.GetBytes(d);

                BinaryWriter nonZipWriter = new BinaryWriter(outStream);

                DeflaterOutputStream zipWriter = new DeflaterOutputStream(outStream);
                // The uncompressed length goes first, so a reader can size its buffer before
                // inflating.
                nonZipWriter.Write(bytes.Length);

                zipWriter.Write(bytes, 0, bytes.Length);
                zipWriter.Flush();

                // Close finishes the deflate stream; ToArray still works after the MemoryStream is
                // closed.
                zipWriter.Close();

                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Expects Base64 text; it reads the 4-byte length prefix, then inflates up to that many
        /// bytes into a buffer of exactly that size.
        /// </summary>
        public static string Decompress(string data)
        {
            byte[] decompressed = null;

            MemoryStream instream = new MemoryStream(Convert.FromBase64String(data));
            InflaterInputStream zipReader = new InflaterInputStream(instream);

            BinaryReader br = new BinaryReader(instream);
            int bufferSize = br.ReadInt32();
            decompressed = new byte[bufferSize];
            // Requests the whole buffer in a single Read call.
            zipReader.Read(decompressed, 0, bufferSize);

            zipReader.Close();

            instream.Close();

            return System.Text.Encoding.Default.GetString(decompressed);
        }
    }
}
