/*
 * Three example menus each draw buttons in GetGui and, when one is pressed, send the matching
 * Facebook SDK call. The results go to the inherited HandleResult.
 */
namespace Facebook.Unity.Example
{
    using Facebook.Unity;
    using System.Collections.Generic;

    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(new FacebookDelegate<IAccessTokenRefreshResult>(this.HandleResult));
            }
        }
    }

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";
                string logEvent = "fb_mobile_achievement_unlocked";
                // A null value means the event is logged without a number to sum; only the
                // description parameter is sent.
                float? valueToSum = null;
                Dictionary<string, object> parameters = new Dictionary<string, object> {
                    { 
                        "fb_description",
                        "Clicked 'Log AppEvent' button"
                    }
                };
                FB.LogAppEvent(logEvent, valueToSum, parameters);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }

    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(new FacebookDelegate<IAppLinkResult>(this.HandleResult));
            }
            // The && short-circuits, so the deferred link button is drawn only on mobile.
            if (Constants.IsMobile && this.Button("Fetch Deferred App Link"))
            {
                FB.Mobile.FetchDeferredAppLinkData(new FacebookDelegate<IAppLinkResult>(this.HandleResult));
            }
        }
    }
}
