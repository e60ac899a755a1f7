// Stand-in for the browser window of the caller's UI (IExternalLoginHost), which a library
// caller hands in: it shows nothing. It fetches each address through the web proxy (the
// localhost listener directly, once), follows redirects and raises ExternalBrowserSourceUpdated for
// every address it visits. It can be told to refuse the sign-in or to close the window instead.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
                if (address.IsLoopback)
                {
                    SendToListener(address);
                    return;
                }

                var request = (HttpWebRequest)WebRequest.Create(address);
                request.AllowAutoRedirect = false;
                request.KeepAlive = false;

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

        /// <summary>
        /// Sends the redirect to the local listener once, directly: the listener closes as soon as
        /// it has answered, and a request that retried on a reset connection would reach the
        /// listener of the next sign-in.
        /// </summary>
        private static void SendToListener(Uri address)
        {
            using (var client = new TcpClient(address.Host, address.Port))
            using (var stream = client.GetStream())
            {
                var request = Encoding.ASCII.GetBytes("GET " + address.PathAndQuery + " HTTP/1.1\r\nHost: " + address.Authority + "\r\nConnection: close\r\n\r\n");
                stream.Write(request, 0, request.Length);
                try
                {
                    new StreamReader(stream).ReadToEnd();
                }
                catch (IOException)
                {
                    // The page may be cut off when the listener closes; it is not read.
                }
            }
        }
    }
}
