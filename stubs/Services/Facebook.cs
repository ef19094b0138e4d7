// Stand-in for the Facebook SDK (Facebook.Unity): init, log-in, feed share and app events print what they do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    class Result : IResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            Debug.Log("FB: initialised");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<IResult> callback)
        {
            // This stub always logs in and answers at once with a fixed token. The real SDK's
            // result arrives after the login dialog and may be an error or a cancel.
            IsLoggedIn = true;
            Debug.Log("FB: logged in with " + string.Join(", ", permissions));
            callback(new Result { RawResult = "{\"access_token\":\"stand-in\"}" });
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, Action<IResult> callback)
        {
            Debug.Log("FB: feed share \"" + linkName + "\" " + link + " - " + linkCaption + " - " + linkDescription + " (" + picture + ")");
            callback(new Result { RawResult = "{\"id\":\"stand-in\"}" });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB: app event " + logEvent + " = " + valueToSum + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
