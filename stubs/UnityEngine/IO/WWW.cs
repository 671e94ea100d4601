// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm): file:// from disk, http(s):// to loopback only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string path;
        readonly string failure;

        public string url { get; }
        public byte[] bytes { get; }
        public string error => failure;
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => false;

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, null) { }

        /// <summary>
        /// The whole request finishes inside the constructor, so isDone is already true, while
        /// Unity's WWW downloads in the background over later frames.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try
            {
                // Only file and loopback addresses are served, and any other host fails at once
                // with an error, while Unity makes a real network request.
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    path = uri.LocalPath;
                    bytes = Directory.Exists(path) ? new byte[0] : File.ReadAllBytes(path);
                }
                else if (!uri.IsLoopback)
                    failure = "Cannot resolve destination host";
                else
                    bytes = Send(uri, postData, headers, out failure);
            }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is UriFormatException || e is UnauthorizedAccessException || e is OperationCanceledException)
            {
                failure = e.Message;
            }
        }

        static byte[] Send(Uri uri, byte[] postData, Dictionary<string, string> headers, out string error)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var header in headers)
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(header.Key);
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
            using (HttpResponseMessage response = client.Send(request))
            {
                var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                return body.ToArray();
            }
        }

        public string text => bytes == null ? "" : new StreamReader(new MemoryStream(bytes)).ReadToEnd();

        public Texture2D texture => error == null ? Texture2D.FromImage(bytes) : null;

        public AssetBundle assetBundle => path != null ? AssetBundle.LoadFromFile(path) : AssetBundle.LoadFromMemoryAsync(bytes).assetBundle;

        public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);

        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
                fields.Append('&');
            fields.Append(HttpUtility.UrlEncode(fieldName)).Append('=').Append(HttpUtility.UrlEncode(value));
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
    }
}
