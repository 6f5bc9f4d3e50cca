// Stand-in for the Facebook SDK for Unity (sign-in and the Graph API), which can't be had here.
// The login dialog takes its user from the environment variables FB_FIRST_NAME, FB_LAST_NAME and
// FB_USER_ID; with no FB_USER_ID the person cancels it.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void FacebookDelegate<T>(T result);

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        static string userId;
        static List<string> permissions = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return userId != null; }
        }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp()
        {
            // App activation only feeds Facebook's analytics; nothing to record here.
        }

        /// <summary>
        /// The login dialog: signs in the user named by the environment, with the permissions
        /// asked for.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> perms, FacebookDelegate<ILoginResult> callback)
        {
            string id = Environment.GetEnvironmentVariable("FB_USER_ID");
            if (string.IsNullOrEmpty(id))
            {
                callback(new Result { Cancelled = true });
                return;
            }

            userId = id;
            permissions = new List<string>(perms);
            var raw = new Dictionary<string, object>
            {
                { "user_id", userId },
                { "granted_permissions", permissions }
            };
            callback(new Result { RawResult = JsonSerializer.Serialize(raw), ResultDictionary = raw });
        }

        public static void LogOut()
        {
            userId = null;
            permissions.Clear();
        }

        /// <summary>
        /// Answers a query on the signed-in user with the fields that its "fields=" names, plus
        /// the id.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "An active access token must be used to query information about the current user." });
                return;
            }

            string first = Environment.GetEnvironmentVariable("FB_FIRST_NAME") ?? string.Empty;
            string last = Environment.GetEnvironmentVariable("FB_LAST_NAME") ?? string.Empty;
            var fields = new Dictionary<string, object>();
            int start = query.IndexOf("fields=", StringComparison.Ordinal);
            if (start >= 0)
            {
                foreach (string field in query.Substring(start + 7).Split('&')[0].Split(','))
                {
                    if (field == "first_name")
                    {
                        fields[field] = first;
                    }
                    else if (field == "last_name")
                    {
                        fields[field] = last;
                    }
                    else if (field == "name")
                    {
                        fields[field] = (first + " " + last).Trim();
                    }
                }
            }
            fields["id"] = userId;
            callback(new Result { RawResult = JsonSerializer.Serialize(fields), ResultDictionary = fields });
        }
    }
}
