// Stand-in for the Facebook SDK for Unity (Facebook.Unity): logs in the local user RUNNER_FACEBOOK_USER_ID; no friends, no recipients.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Imitates the Facebook SDK without a network or dialog, unlike the SDK: Init completes at
    /// once, login takes its user id from RUNNER_FACEBOOK_USER_ID (or local-user), app requests and
    /// Graph calls answer at once with empty lists, and results never report an error or
    /// cancellation.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public Result(string rawResult) { RawResult = rawResult; }
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
        public string RawResult { get; private set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        readonly string userId;

        internal AccessToken(string userId) { this.userId = userId; }

        public override string ToString() { return "AccessToken for user " + userId; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string id = Environment.GetEnvironmentVariable("RUNNER_FACEBOOK_USER_ID");
            if (string.IsNullOrEmpty(id)) id = "local-user";
            AccessToken.CurrentAccessToken = new AccessToken(id);
            if (callback != null) callback(new Result("{\"user_id\":\"" + id + "\"}"));
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            if (callback != null) callback(new Result("{\"to\":[]}"));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (callback != null) callback(new Result("{\"data\":[]}"));
        }
    }
}
