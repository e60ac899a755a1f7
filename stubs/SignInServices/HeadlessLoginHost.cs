// Stand-in for the browser window of the caller's UI (IExternalLoginHost), which a library
// caller hands in: it shows nothing. It fetches each address through the web proxy (the
// localhost listener directly), follows redirects and raises ExternalBrowserSourceUpdated for
// every address it visits. It can be told to refuse the sign-in or to close the window instead.
using System;
using System.Net;
using System.Web;
using Touchstone.Accounts.Model;
using Yeast;

namespace SignInServices
{
    public enum SignInAnswer
    {
        SignIn,
        Refuse,
        CloseWindow
    }

    public sealed class HeadlessLoginHost : IExternalLoginHost
    {
        public SignInAnswer Answer { get; set; }

        public event EventHandler ExternalLoginViewClosed = delegate { };

        public event EventHandler<EventArgs<Uri>> ExternalBrowserSourceUpdated = delegate { };

        public void BeginExternalAuthorization(ExternalAuthenticationProviderSettings settings)
        {
            if (Answer == SignInAnswer.CloseWindow)
            {
                CloseExternalLoginWindow();
                return;
            }

            if (Answer == SignInAnswer.Refuse)
            {
                // The provider sends the user back with an error, keeping the state first.
                var query = HttpUtility.ParseQueryString(settings.LoginPath.Query);
                var state = query["state"] == null ? string.Empty : "state=" + query["state"] + "&";
                Navigate(new Uri(query["redirect_uri"] + "?" + state + "error=access_denied"));
                return;
            }

            Navigate(settings.LoginPath);
        }

        public void RequestLoginBrowserNavigate(LoginBrowserNavigationSettings settings)
        {
            Navigate(settings.Uri);
        }

        public void CloseExternalLoginWindow()
        {
            ExternalLoginViewClosed(this, EventArgs.Empty);
        }

        private void Navigate(Uri address)
        {
            while (address != null)
            {
                ExternalBrowserSourceUpdated(this, new EventArgs<Uri>(address));

                var request = (HttpWebRequest)WebRequest.Create(address);
                request.AllowAutoRedirect = false;
                // A new connection each time: the listener of one sign-in closes after its one
                // request, and a kept connection would carry the next request to it.
                request.KeepAlive = false;
                if (address.IsLoopback)
                    request.Proxy = null;

                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException exception) when (exception.Response != null)
                {
                    response = (HttpWebResponse)exception.Response;
                }

                using (response)
                {
                    var location = response.Headers[HttpResponseHeader.Location];
                    address = location == null ? null : new Uri(address, location);
                }
            }
        }
    }
}
