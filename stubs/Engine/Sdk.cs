// Stand-ins for the outside SDKs: Unity Ads (UnityEngine.Advertisements), the Facebook SDK (Facebook.Unity) and IGAWorks LiveOps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // The ad service: every ad is reported as watched to the end.
    public static class Advertisement
    {
        public static readonly List<string> Shown = new List<string>();
        public static void Show(string placementId, ShowOptions options)
        {
            Shown.Add(placementId);
            // The callback runs before Show returns in this stub, whereas Unity Ads calls it once
            // the ad has closed.
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface IAppLinkResult : IResult { string Url { get; } }
    public interface IAccessTokenRefreshResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    // What the sign-in service answers: nobody is signed in and there is no app link.
    class Result : IAppLinkResult, IAccessTokenRefreshResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public string Url { get; set; }
    }

    public static class Constants
    {
        /// <summary>
        /// Fixed at false here, unlike the SDK, where it is true on Android and iOS.
        /// </summary>
        public static bool IsMobile = false;
    }

    public static class FB
    {
        public static readonly List<string> LoggedEvents = new List<string>();
        public static string AppId { get { return Environment.GetEnvironmentVariable("FB_APP_ID") ?? "0"; } }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // Events are only added to LoggedEvents in this stub and never reach Facebook.
            LoggedEvents.Add(logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));
        }

        public static void LogPurchase(float priceAmount, string priceCurrency = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add("purchase " + priceAmount + " " + priceCurrency + Describe(parameters));
        }

        static string Describe(Dictionary<string, object> parameters)
        {
            string s = "";
            if (parameters != null) foreach (var kv in parameters) s += " " + kv.Key + "=" + kv.Value;
            return s;
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback(new Result { RawResult = "{\"url\":\"\"}", Url = "", Error = "No app link: the app was not opened from a link." });
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                callback(new Result { Error = "No access token to refresh: no user is signed in." });
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                callback(new Result { RawResult = "{\"url\":\"\"}", Url = "", Error = "No deferred app link for this install." });
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    public static class LogView
    {
        public static readonly List<string> Lines = new List<string>();
        public static void AddLog(string log) { Lines.Add(log); Debug.Log(log); }
    }

    public abstract class MenuBase : MonoBehaviour
    {
        static readonly List<string> pressed = new List<string>();
        public string Status { get; protected set; }

        // Host helper: the player taps the button with this label (taken at the next OnGUI that draws it).
        public static void Press(string label) { pressed.Add(label); }

        protected abstract void GetGui();
        protected void OnGUI() { GetGui(); }

        protected bool Button(string label) { return pressed.Remove(label); }

        protected void HandleResult(IResult result)
        {
            Status = result == null ? "Empty Response" : !string.IsNullOrEmpty(result.Error) ? "Error: " + result.Error : result.RawResult;
            LogView.AddLog(Status);
        }
    }
}

namespace IgaworksUnityAOS
{
    public class IgaworksUnityPluginAOS
    {
        public static class LiveOps
        {
            public static readonly List<string> PopUps = new List<string>();
            /// <summary>
            /// The name is only recorded and logged here, and no popup is shown.
            /// </summary>
            public static void showPopUp(string name) { PopUps.Add(name); Debug.Log("LiveOps popup: " + name); }
        }
    }
}
