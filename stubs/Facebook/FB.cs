// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in, plain; not the real SDK.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    // The account that a login signs in to; with none set, a login is cancelled.
    public static class StandInAccount
    {
        internal static string Id;
        internal static string Name;

        public static void Set(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public static void Clear()
        {
            Id = null;
            Name = null;
        }

        internal static bool IsSet
        {
            get { return !string.IsNullOrEmpty(Id); }
        }
    }

    public static class FB
    {
        private static string loggedInId;
        private static string loggedInName;
        private static int photoCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return loggedInId != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            // Completes at once, calling onInitComplete synchronously and never calling
            // onHideUnity, unlike the real SDK, which initialises asynchronously.
            IsInitialized = true;
            Debug.Log("[Facebook] initialised");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Empty here; the real SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // No dialog is shown and permissions are ignored: StandInAccount alone decides between
            // sign-in and cancel, and the callback runs before the method returns.
            StandInResult result;
            if (StandInAccount.IsSet)
            {
                loggedInId = StandInAccount.Id;
                loggedInName = StandInAccount.Name ?? string.Empty;
                Debug.Log("[Facebook] logged in as " + loggedInName + " (" + loggedInId + ")");
                var dict = new Dictionary<string, object>();
                dict["user_id"] = loggedInId;
                result = new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null);
            }
            else
            {
                Debug.Log("[Facebook] login cancelled");
                var dict = new Dictionary<string, object>();
                dict["cancelled"] = true;
                result = new StandInResult(null, "{\"cancelled\":true}", true, dict, null);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            StandInResult result;
            // Without an existing login this gives an error, where the real SDK would show a login
            // dialog; permissions are ignored.
            if (IsLoggedIn)
            {
                var dict = new Dictionary<string, object>();
                dict["user_id"] = loggedInId;
                dict["permissions"] = "publish_actions";
                result = new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null);
            }
            else
            {
                result = new StandInResult("Not logged in", "{\"error\":\"Not logged in\"}", false, null, null);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            if (IsLoggedIn)
            {
                Debug.Log("[Facebook] logged out " + loggedInName + " (" + loggedInId + ")");
            }
            else
            {
                Debug.Log("[Facebook] logged out");
            }
            loggedInId = null;
            loggedInName = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
        {
            // No request is sent, and formData and any query string are ignored; only GET of the
            // own profile, GET of a picture (a blank 50x50 texture) and POST of the own photos
            // succeed.
            StandInResult result = Graph(query ?? string.Empty, method);
            if (callback != null)
            {
                callback(result);
            }
        }

        private static StandInResult Graph(string query, HttpMethod method)
        {
            if (!IsLoggedIn)
            {
                return new StandInResult("Not logged in", "{\"error\":\"Not logged in\"}", false, null, null);
            }

            string path = query;
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                path = path.Substring(0, q);
            }
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return Failure("Unknown request: " + query);
            }

            string id = parts[0] == "me" ? loggedInId : parts[0];

            if (parts.Length == 1 && method == HttpMethod.GET && id == loggedInId)
            {
                var dict = new Dictionary<string, object>();
                dict["id"] = id;
                dict["name"] = loggedInName;
                return new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null);
            }

            if (parts.Length == 2 && parts[1] == "picture" && method == HttpMethod.GET)
            {
                var dict = new Dictionary<string, object>();
                dict["id"] = id;
                dict["width"] = 50;
                dict["height"] = 50;
                return new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, new Texture2D(50, 50));
            }

            if (parts.Length == 2 && parts[1] == "photos" && method == HttpMethod.POST && id == loggedInId)
            {
                photoCount++;
                var dict = new Dictionary<string, object>();
                dict["id"] = photoCount.ToString();
                Debug.Log("[Facebook] photo " + photoCount + " posted by " + loggedInName + " (" + loggedInId + ")");
                return new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null);
            }

            return Failure("Unsupported request: " + method + " " + query);
        }

        private static StandInResult Failure(string error)
        {
            var dict = new Dictionary<string, object>();
            dict["error"] = error;
            return new StandInResult(error, JsonSerializer.Serialize(dict), false, dict, null);
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            // Shows no dialog and reports success at once; the title, description and photoURL are
            // ignored.
            var dict = new Dictionary<string, object>();
            dict["postId"] = "share";
            dict["link"] = contentURL != null ? contentURL.ToString() : string.Empty;
            if (callback != null)
            {
                callback(new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null));
            }
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                // No invite dialog opens, and completion is always reported.
                string link = appLinkUrl != null ? appLinkUrl.ToString() : string.Empty;
                Debug.Log("[Facebook] invite sent for " + link);
                var dict = new Dictionary<string, object>();
                dict["didComplete"] = true;
                dict["appLinkUrl"] = link;
                if (callback != null)
                {
                    callback(new StandInResult(null, JsonSerializer.Serialize(dict), false, dict, null));
                }
            }
        }
    }
}
