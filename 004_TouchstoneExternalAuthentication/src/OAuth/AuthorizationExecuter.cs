/*
 * Runs the sign-in. A stored session is returned when one loads; otherwise the flow builds a code
 * request, AuthorizationCodeReceiver gets the code through the login window, and the flow
 * exchanges the code for a token. The whole chain runs in one continuation that blocks on the
 * receive and exchange steps.
 */
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;


namespace Touchstone.ExternalAuthentication.OAuth
{
    internal class AuthorizationExecuter
    {
        private readonly IExternalLoginHost _externalLoginHost;
        private readonly ExternalAuthenticationProviderSettings _externalAuthenticationProviderSetting;
        private readonly IAuthorizationFlow _authorizationFlow;

        public AuthorizationExecuter(IAuthorizationFlow authorizationFlow, IExternalLoginHost externalLoginHost, ExternalAuthenticationProviderSettings externalAuthenticationProviderSetting)
        {
            _authorizationFlow = authorizationFlow;
            _externalLoginHost = externalLoginHost;
            _externalAuthenticationProviderSetting = externalAuthenticationProviderSetting;

        }

        /// <summary>
        /// Must be called on a thread with a synchronization context: the UI scheduler for the
        /// login window is captured here, and FromCurrentSynchronizationContext throws without one.
        /// </summary>
        public Task<UserSessionInfo> AuthorizeAsync()
        {
            var session = new UserSessionInfo();
              var apiConnectionTask = _authorizationFlow.LoadTokenAsync(CancellationToken.None);
         
                var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext( );
                var newConnectionTask = apiConnectionTask.ContinueWith(x =>
                {
                    // If the load faulted, reading x.Result rethrows and the returned task faults.
                    if (x.Result != null)
                    {
                        session = x.Result;
                        return session;
                    }
                    else
                    {
                        AuthorizationCodeRequest codeRequest = _authorizationFlow.CreateAuthorizationCodeRequestUrl();
                        var codeReceiver = new AuthorizationCodeReceiver(_authorizationFlow.AuthClient, _externalLoginHost, uiScheduler,
                            _externalAuthenticationProviderSetting);
                        var authorizationTask = codeReceiver.ReceiveCodeAsync(codeRequest,
                            CancellationToken.None);
                        // The receiver is disposed before the code is used, so the listener and
                        // the window subscription are released on both success and failure.
                        var response = authorizationTask.ContinueWith((authorizationCode) =>
                        {
                            codeReceiver.Dispose();
                            // A null code (window closed, wrong state or listener error) or the
                            // value access_denied skips the exchange and returns the session with
                            // no token.
                            if ((authorizationCode.Result.Code != null) && (authorizationCode.Result.Code != "access_denied"))
                            {
                                var tokenResponse = _authorizationFlow.ExchangeCodeForTokenAsync(authorizationCode.Result,
                                    CancellationToken.None);
                                tokenResponse.ContinueWith(token =>
                                {
                                    // An exchange that faults or returns null leaves the session's
                                    // Token null; the session object itself is still returned.
                                    if ((tokenResponse.Exception != null) || tokenResponse.IsFaulted ||
                                        (tokenResponse.Result == null))
                                    {
                                        session.Token = null;
                                        return;
                                    }

                                    session.Token = token.Result.Token;
                                    session.ConnectedAt = token.Result.ConnectedAt;

                                }).Wait();
                            }

                            return session;
                        });

                        // Blocks this continuation until the receive and exchange finish, so
                        // newConnectionTask completes only with the final session.
                        return response.Result;
                    }
                });

            return newConnectionTask;
        }
    }
}
