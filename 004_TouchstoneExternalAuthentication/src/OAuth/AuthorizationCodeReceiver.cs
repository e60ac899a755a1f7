/*
 * Receives an OAuth authorization code by listening on a fixed localhost port while an external
 * login window shows the provider's sign-in page. ReceiveCodeAsync starts the HttpListener and a
 * background task that waits for the single redirect. It then rewrites the settings' LoginPath
 * with the serialized request and opens the window on the given scheduler. Closing the window
 * stops the listener, which ends the wait with no code; Dispose releases the listener and the
 * window subscription.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;
using Yeast.Extensions;


namespace Touchstone.ExternalAuthentication.OAuth
{
    internal class AuthorizationCodeReceiver : IAuthorizeCodeReceiver, IDisposable
    {
        public const string HttpUriScheme = "http";
        public const string LocalHost = "localhost";
        private readonly TaskScheduler _scheduler;
        private readonly ExternalAuthenticationProviderSettings _externalAuthenticationProviderSetting;
        private readonly OAuthClient _authClient;

        /// <summary>
        /// The subscription to the host's close event is made here, so each instance must be
        /// disposed to remove it.
        /// </summary>
        public AuthorizationCodeReceiver(OAuthClient oauthClient, IExternalLoginHost externalLoginHost,
            TaskScheduler scheduler, ExternalAuthenticationProviderSettings externalAuthenticationProviderSetting)
        {
            _authClient = oauthClient;
            ExternalLoginHost = externalLoginHost;
            _scheduler = scheduler;
            _externalAuthenticationProviderSetting = externalAuthenticationProviderSetting;
            externalLoginHost.ExternalLoginViewClosed += ExternalLoginHostOnExternalLoginViewClosed;

        }

        /// <summary>
        /// Stopping the listener makes a pending GetContext throw HttpListenerException, which the
        /// receive task turns into a null code.
        /// </summary>
        private void ExternalLoginHostOnExternalLoginViewClosed(object sender, EventArgs eventArgs)
        {
            if (Listener != null && Listener.IsListening)
            {
                Listener.Stop();
            }
        }

        public IExternalLoginHost ExternalLoginHost { get; private set; }
        public Uri CallbackUri { get; private set; }
        private HttpListener Listener { get; set; }

       

        /// <summary>
        /// The redirect URI is built from the http scheme, localhost and port 8200. It is written
        /// into the request and the response before the request is serialized, so the provider
        /// sends the browser back to this listener.
        /// </summary>
        public Task<AuthorizationCodeResponse> ReceiveCodeAsync(AuthorizationCodeRequest request,
            CancellationToken taskCancellationToken)
        {
            var authCodeResponse = new AuthorizationCodeResponse();

            var uriBuilder = new UriBuilder(HttpUriScheme, LocalHost, 8200);
            CallbackUri = uriBuilder.Uri;

            Listener = new HttpListener();
            Listener.Prefixes.Add(CallbackUri.ToString());

            request.RedirectUri = authCodeResponse.RedirectUrl = CallbackUri;

            // The listener starts before the login window opens, so the redirect cannot arrive
            // while nothing is listening.
            Listener.Start();

            // The token only stops the task from starting; once GetContext is blocking, only
            // stopping or closing the listener ends the wait.
            var task = Task.Factory.StartNew(() =>
                                             {
                try
                {
                    if (Listener.IsListening)
                    {
                        // Blocks until one request arrives; later requests are not served.
                        var context = Listener.GetContext();
                        if ((context.Request!= null))
                        {
                           var responseString = context.Request.RawUrl;

                            // Only the redirect that returns the state sent with this request carries
                            // its code.
                            if (responseString.IsNotNullOrWhiteSpace() && context.Request.QueryString["state"] == request.State)
                            {
                                authCodeResponse.Code = _authClient.ParseAuthCodeFromResponse(responseString);
                            }
                            HttpListenerResponse response = context.Response;
                            // An empty page is written back so the browser's request completes.
                            var responseBody = "<HTML><BODY></BODY></HTML>";


                            var buffer = Encoding.UTF8.GetBytes(responseBody);
                            response.ContentLength64 = buffer.Length;
                            Stream output = response.OutputStream;
                            output.Write(buffer, 0, buffer.Length);
                            output.Close();
                            //close the listener. Because it has already recived response from provider i.e. imgur.
                            Listener.Close();
                        }
                        else
                        {
                            // A context without a request has its response closed and the login
                            // window closed, with no code.
                            context.Response.Close();
                            Listener.Close();
                            ExternalLoginHost.CloseExternalLoginWindow();
                            authCodeResponse.Code = null;
                        }

                    }
                }
                catch (HttpListenerException)
                {
                    // Raised when the listener is stopped or closed while GetContext waits, and
                    // the result then has a null code.
                    authCodeResponse.Code = null;
                }
                finally
                {
                    if (Listener.IsListening)
                    {
                        Listener.Close();
                    }
                }
                return authCodeResponse;
                                             }, taskCancellationToken);


            var queryParameterSerializer = new OAuthQueryParameterSerializer();

            // The query string replaces any query that an earlier sign-in left on the shared
            // settings object.
            _externalAuthenticationProviderSetting.LoginPath = new Uri($"{_externalAuthenticationProviderSetting.LoginPath.GetLeftPart(UriPartial.Path)}?" +
                                                queryParameterSerializer.Serialize(request, typeof (AuthorizationCodeRequest)));

            // The window is opened on the scheduler passed in, which is the UI scheduler from
            // AuthorizationExecuter, since the login host is driven from there.
            Task.Factory.StartNew(() => 
            {
                ExternalLoginHost.BeginExternalAuthorization(_externalAuthenticationProviderSetting);
            }, taskCancellationToken, TaskCreationOptions.None, _scheduler);

            return task;
        }

        public void Dispose()
        {
            // Close, not Stop: a listener closed after its one request may still report
            // IsListening (Mono does), and Close, unlike Stop, accepts a closed listener.
            if (Listener != null && Listener.IsListening)
            {
                Listener.Close();
            }

            ExternalLoginHost.ExternalLoginViewClosed -= ExternalLoginHostOnExternalLoginViewClosed;
        }
    }
}
