/*
 * Loads, obtains, caches and revokes the Imgur OAuth session, and tells listeners when it changes.
 * TryGetImgurSession and the SessionInformation getter read the stored token through an
 * AuthorizationFlow on the shared ImgurConstSettings store. AuthorizeImgur runs the browser
 * sign-in through AuthorizationBrokerAsync. After RegisterImgurSessionChange, file changes
 * reported by that store reload the token and raise ImgurSessionChanged, and deletion of the file
 * raises ImgurSessionRevoked. All these paths share the cached _imgurSessionInformation.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.OAuth;
using Yeast;

namespace Touchstone.ExternalAuthentication.Imgur
{
    public class ImgurSessionProvider : IImgurSessionProvider
    {
        /// <summary>
        /// Base authorize URL; the code receiver replaces its query with the serialized request.
        /// </summary>
        private const string ImgurOauthLoginPath = "https://api.imgur.com/oauth2/authorize?";
        private const string ImgurDisplayName = "Imgur";
        /// <summary>
        /// Size given to the login window.
        /// </summary>
        private const int ImgurWidth = 857;
        private const int ImgurHeight = 850;

        /// <summary>
        /// Cache returned by SessionInformation; it is set by a successful load or refresh, or by
        /// the private setter.
        /// </summary>
        private ImgurSessionInformation _imgurSessionInformation;

        /// <summary>
        /// Must be called for the two events below to fire; calling it twice subscribes twice, so
        /// each event is raised twice.
        /// </summary>
        public void RegisterImgurSessionChange()
        {
            ImgurConstSettings.ImgurDataStore.SessionRefreshed += ImgurSessionRefreshed;
            ImgurConstSettings.ImgurDataStore.SessionRevoked += ImgurSessionDeleted;
        }

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check.
        /// </summary>
        public event EventHandler<EventArgs<ImgurSessionInformation>> ImgurSessionChanged = delegate { };
        public event EventHandler ImgurSessionRevoked = delegate { };

        /// <summary>
        /// Resolves to true only when a stored session with an access token loads, and then caches
        /// that session for SessionInformation. A faulted load or a null result gives false and
        /// leaves the cache as it was.
        /// </summary>
        public Task<bool> TryGetImgurSession(ClientSecrets clientSecrets)
        {
            // A fresh client and flow are built on each call; no login host is given, so this path
            // only reads the stored token and never prompts.
            var oAuthClient = new OAuthClient(OAuthClientType.OAuthClientImgur, clientSecrets);
            var authorizationFlow = new AuthorizationFlow(oAuthClient, null, null, ImgurConstSettings.ImgurDataStore);

            var loadTokenTask = authorizationFlow.LoadTokenAsync(CancellationToken.None)
                                                 .ContinueWith(x =>
                                                               {
                                                                   if ((x.Exception != null))
                                                                   {
                                                                       _logger.Info(
                                                                                    "Imgur session loading exception");
                                                                       return false;
                                                                   }
                                                                   if ((x.Result == null))
                                                                   {
                                                                       _logger.Info(
                                                                                    "Imgur session loading exception");
                                                                       return false;
                                                                   }
                                                                   bool isImgurSessionAlreadyPresent = false;
                                                                   var imgurSession = new ImgurSessionInformation();
                                                                   // The flow's CurrentUserSessionInfo is stored here;
                                                                   // x.Result only decides whether a session was found.
                                                                   imgurSession.Session = authorizationFlow.CurrentUserSessionInfo;
                                                                   if (imgurSession.Session.Token.AccessToken != null)
                                                                   {
                                                                       isImgurSessionAlreadyPresent = true;
                                                                       _imgurSessionInformation = imgurSession;
                                                                   }
                                                                   
                                                                   _logger.InfoFormat("Imgur session is {0}",
                                                                                    isImgurSessionAlreadyPresent);
                                                                   return isImgurSessionAlreadyPresent;
                                                               });

            return loadTokenTask;
        }

        /// <summary>
        /// The returned task always completes with an ImgurSessionInformation. Its Session is set
        /// only when the broker finishes with a token, and it stays null if the broker faults, is
        /// cancelled or returns no token.
        /// </summary>
        public Task<ImgurSessionInformation> AuthorizeImgur(ClientSecrets clientSecrets, IExternalLoginHost externalLoginHost)
        {
            var imgurSession = new ImgurSessionInformation();

            // LoginPath carries only the base URL here; AuthorizationCodeReceiver appends the
            // request's query before the window opens.
            var externalAuthenticationProviderSettings = new ExternalAuthenticationProviderSettings
                                                         {
                                                             LoginPath = new Uri(ImgurOauthLoginPath),
                                                             ContentHeight = ImgurHeight,
                                                             ContentWidth = ImgurWidth,
                                                             DisplayName = ImgurDisplayName
                                                         };

            var client = new OAuthClient(OAuthClientType.OAuthClientImgur, clientSecrets);

            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            var sessionTask =
                AuthorizationBrokerAsync.AuthorizeAsync(client,
                                                        null,
                                                        externalLoginHost,
                                                        ImgurConstSettings.ImgurDataStore,
                                                        externalAuthenticationProviderSettings)
                                        .ContinueWith(x =>
                                                      {
                                                          if ((x.Result.Token != null))
                                                          {
                                                              _logger.DebugFormat("Imgur session token received");
                                                              // Copies only the token and the connection time from
                                                              // the broker's result into a new UserSessionInfo.
                                                              imgurSession.Session = new UserSessionInfo
                                                                                     {
                                                                                         Token = x.Result.Token,
                                                                                         ConnectedAt = x.Result.ConnectedAt
                                                                                     };
                                                          }
                                                      },
                                                      TaskContinuationOptions.OnlyOnRanToCompletion);
            // With no options, this continuation runs whether the token step completed, faulted or
            // was cancelled, so no error reaches the caller.
            return sessionTask.ContinueWith((task) => imgurSession);
        }

        /// <summary>
        /// The revoke task is started and not waited for; the cache is cleared at once, so
        /// SessionInformation returns null straight away.
        /// </summary>
        public void RevokeImgurSession(ImgurSessionInformation sessionInformation)
        {
            AuthorizationBrokerAsync.RevokeSession(sessionInformation.Session, ImgurConstSettings.ImgurDataStore);
            SessionInformation = null;
        }

        /// <summary>
        /// Null before any session has been cached and after a revoke.
        /// </summary>
        public ImgurSessionInformation SessionInformation
        {
            // An expired cached session is reloaded from the store by blocking on LoadTokenAsync,
            // and a failed load leaves the getter as an AggregateException. If the reload gives no
            // access token, the expired session is still returned.
            get
            {
                if ((_imgurSessionInformation != null && _imgurSessionInformation.Session.IsSessionExpired()))
                {
                    var client = new OAuthClient(OAuthClientType.OAuthClientImgur,
                                                 ImgurConstSettings.ConnectClientSecrets);
                    var authorizationFlow = new AuthorizationFlow(client,
                                                                  null,
                                                                  null,
                                                                  ImgurConstSettings.ImgurDataStore);
                    var sessionInformation =
                        authorizationFlow.LoadTokenAsync(CancellationToken.None)
                                         .Result;
                    if ((sessionInformation != null && sessionInformation.Token.AccessToken != null))
                    {
                        _imgurSessionInformation = new ImgurSessionInformation();
                        _imgurSessionInformation.Session = authorizationFlow.CurrentUserSessionInfo;
                    }

                }
                return _imgurSessionInformation;
            }
            private set { _imgurSessionInformation = value; }
        }

        /// <summary>
        /// Runs on a thread-pool thread for any change in the store's folder; the sender check
        /// drops events from other stores. A reload that yields an access token replaces the cache
        /// and raises ImgurSessionChanged; a null result or a missing token does nothing.
        /// </summary>
        private void ImgurSessionRefreshed(object sender, EventArgs<string> filePath)
        {
            var sessionRefreshFile = sender as FileDataStore;
            if ((sessionRefreshFile == ImgurConstSettings.ImgurDataStore))
            {
                var client = new OAuthClient(OAuthClientType.OAuthClientImgur,
                                             ImgurConstSettings.ConnectClientSecrets);
                var authorizationFlow = new AuthorizationFlow(client,
                                                              null,
                                                              null,
                                                              ImgurConstSettings.ImgurDataStore);
                authorizationFlow.LoadTokenAsync(CancellationToken.None)
                                 .ContinueWith((x) =>
                                               {
                                                   // If the load faulted, reading x.Result throws
                                                   // inside this continuation, so the fault stays in
                                                   // the continuation task and no event is raised.
                                                   if ((x.Result != null))
                                                   {
                                                       var imgurSession =
                                                           new ImgurSessionInformation();
                                                       imgurSession.Session = authorizationFlow.CurrentUserSessionInfo;
                                                       if ((imgurSession.Session.Token.AccessToken != null))
                                                       {
                                                           SessionInformation = imgurSession;
                                                           ImgurSessionChanged(this,
                                                                               new EventArgs
                                                                                   <ImgurSessionInformation>(
                                                                                                   imgurSession));
                                                       }
                                                   }
                                               });
            }
        }

        /// <summary>
        /// Forwards the store's deletion event without touching the cache.
        /// </summary>
        private void ImgurSessionDeleted(object sender, EventArgs<string> e)
        {
            ImgurSessionRevoked(this, EventArgs.Empty);
        }


        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
