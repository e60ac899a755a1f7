/*
 * Manages the YouTube sign-in session on top of the Google OAuth client and the shared YouTube
 * data store. TryGetYouTubeSession and the SessionInformation getter reload a stored token and
 * fetch the caller's channel list with it. They keep the result only when the credentials carry an
 * access token. AuthorizeYoutube runs the broker's interactive sign-in, then sends the login host
 * to the channel creation page and blocks until that page reports a finished or cancelled channel,
 * or until five minutes pass. RegisterYouTubeSessionChange hooks the store's events, so later
 * refreshes and revocations reach subscribers through YouTubeSessionChanged and
 * YouTubeSessionRevoked.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using System.Reflection;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.OAuth;
using Yeast;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class YoutubeSessionProvider : IYoutubeSessionProvider
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Sign-in page address, passed as the login path in the provider settings that
        /// AuthorizeYoutube builds.
        /// </summary>
        private const string GoogleOauthLoginPath = "https://accounts.google.com/o/oauth2/auth?";

        private const string YouTubeDisplayName = "YouTube";

        /// <summary>
        /// Size of the external login content, passed as ContentWidth and ContentHeight.
        /// </summary>
        private const int YouTubeWidth = 857;
        private const int YouTubeHeight = 850;

        /// <summary>
        /// Cached session: set by a successful TryGetYouTubeSession, by a reload in the
        /// SessionInformation getter and by a store refresh, and cleared by RevokeYoutubeSession.
        /// </summary>
        private YoutubeSessionInformation _youtubeSessionInformation;

        /// <summary>
        /// Handlers are added, not replaced, so each extra call subscribes them again and a single
        /// refresh then reloads and raises YouTubeSessionChanged once per subscription.
        /// </summary>
        public void RegisterYouTubeSessionChange()
        {
            GfExperienceConstSettings.YouTubeDataStore.SessionRefreshed += YouTubeSessionRefreshed;
            GfExperienceConstSettings.YouTubeDataStore.SessionRevoked += YouTubeSessionDeleted;
        }
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event EventHandler<EventArgs<YoutubeSessionInformation>> YouTubeSessionChanged = (s, a) => { };
        public event EventHandler YouTubeSessionRevoked = (s, a) => { };

        /// <summary>
        /// The result is false when loading throws, when no token is stored or when the channel
        /// lookup returns nothing. It is true, and the session is cached, only when the loaded
        /// credentials hold an access token.
        /// </summary>
        public Task<bool> TryGetYouTubeSession(ClientSecrets clientSecrets)
        {
            var authClient = new OAuthClient(OAuthClientType.OAuthClientGoogle, clientSecrets);
            // Only LoadTokenAsync is used on this flow, so no interactive sign-in happens here.
            var authorizationFlow = new AuthorizationFlow(authClient, null, null, GfExperienceConstSettings.YouTubeDataStore);
            return authorizationFlow.LoadTokenAsync(CancellationToken.None)
                .ContinueWith<bool>(x =>
                {
                    // The continuation has no options, so it also runs after a faulted load;
                    // Exception is checked first because reading Result of a faulted task would
                    // throw an AggregateException here.
                    if (x.Exception != null)
                    {
                        _logger.Info("YouTube session loading exception");
                        return false;
                    }
                    if (x.Result == null)
                    {
                        _logger.Info("YouTube session not loaded");
                        return false;
                    }
                    var isLoginDone = false;
                    var youtubeService = new YoutubeChannelService();
                    // Runs synchronously inside the continuation; a null body gives a null
                    // session, and then there is no session.
                    var youtubeSession = youtubeService.GetChannelInformation(new ChannelList.Request
                        {
                            Token = x.Result.Token,
                            Part ="snippet",
                            Mine = "True"
                        });
                    if (youtubeSession == null)
                    {
                        _logger.Info("YouTube session not loaded");
                        return false;
                    }
                    // GetChannelInformation leaves Credentials unset, so they are filled from the
                    // flow's current session info once the load has completed.
                    youtubeSession.Credentials = authorizationFlow.CurrentUserSessionInfo;
                    // A session without an access token is logged as false and is not cached.
                    if (youtubeSession.Credentials.Token.AccessToken != null)
                    {
                        isLoginDone = true;
                        _youtubeSessionInformation = youtubeSession;
                    }
                    _logger.InfoFormat("YouTube session is {0}", isLoginDone);
                    return isLoginDone;

                });
        }
        /// <summary>
        /// The task's result is one of three things: the session with credentials but no profile
        /// information, an empty session when sign-in gave no token, or null. It is null when
        /// channel creation was cancelled (the handler clears the captured youtubeSession) or did
        /// not finish within five minutes.
        /// </summary>
        public Task<YoutubeSessionInformation> AuthorizeYoutube(ClientSecrets clientSecrets, IEnumerable<string> scopes, IExternalLoginHost externalLoginHost)
        {
            var youtubeSession = new YoutubeSessionInformation();
            var externalAuthProviderSetting = new ExternalAuthenticationProviderSettings
            {
                LoginPath = new Uri(GoogleOauthLoginPath),
                ContentHeight = YouTubeHeight,
                ContentWidth = YouTubeWidth,
                DisplayName = YouTubeDisplayName
            };
            var youtubeOauthClient = new OAuthClient(OAuthClientType.OAuthClientGoogle, clientSecrets);
            // Captured on the caller's thread because the continuations run elsewhere, and the
            // navigation task below is scheduled back onto this context;
            // FromCurrentSynchronizationContext throws if the caller has no synchronization
            // context.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var authTask = AuthorizationBrokerAsync.AuthorizeAsync(youtubeOauthClient, scopes,
                externalLoginHost, GfExperienceConstSettings.YouTubeDataStore,
                externalAuthProviderSetting)
                .ContinueWith(x =>
                {
                    // This runs only on success because of OnlyOnRanToCompletion; a result without
                    // a token leaves Credentials null, which the next continuation treats as no
                    // sign-in.
                    if (x.Result.Token != null)
                    {
                        _logger.DebugFormat("YouTube session token received");
                        youtubeSession.Credentials = new UserSessionInfo() { Token = x.Result.Token };
                    }
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
            // Runs even if sign-in failed, because no options are passed; a failed or cancelled
            // sign-in then returns at once, without credentials and without channel creation.
            return authTask.ContinueWith<YoutubeSessionInformation>(x =>
            {
                if (youtubeSession.Credentials == null)
                {
                    return youtubeSession;
                }

                // Set from the navigation handler and waited on below; the using block disposes it
                // after the handler has been removed.
                using (var channelCreationDone = new ManualResetEventSlim())
                {
                    // Declared before it is assigned so that the same delegate instance can be
                    // unsubscribed after the wait.
                    EventHandler<EventArgs<Uri>> channelPageShown = null;
                    // Posted to the captured context, so this continuation goes straight on to the
                    // five-minute Wait without waiting for the subscription and navigation to
                    // finish.
                    Task.Factory.StartNew(() =>
                    {
                        var channelCreateStarted = false;

                        // The handler is removed once the wait below ends, so later navigations of
                        // the same host do not reach it.
                        externalLoginHost.ExternalBrowserSourceUpdated += channelPageShown = (sender, args) =>
                        {
                            // The checks are ordered substring matches. The creation page must be
                            // seen first; after that a path containing /channel/ means success and
                            // a path containing auth means cancellation. Example: /create_channel
                            // sets the flag, and a later /channel/abc closes the window and
                            // signals.
                            if (args.Data.AbsolutePath.Contains("/create_channel"))
                            {
                                _logger.Debug("Channel creation page displayed");
                                channelCreateStarted = true;
                            }
                            else if (args.Data.AbsolutePath.Contains("/channel/") && channelCreateStarted)
                            {
                                externalLoginHost.CloseExternalLoginWindow();
                                _logger.Debug("Channel creation done");
                                channelCreationDone.Set();
                            }
                            else if (channelCreateStarted && args.Data.AbsolutePath.Contains("auth"))
                            {
                                externalLoginHost.CloseExternalLoginWindow();
                                // Revokes the token that was just granted and nulls the captured
                                // session, so the method's task yields null.
                                RevokeYoutubeSession(youtubeSession);
                                youtubeSession = null;
                                _logger.Debug("Channel creation cancelled");
                                channelCreationDone.Set();
                            }
                        };

                        var loginBrowserNavigationSettings = new LoginBrowserNavigationSettings
                        {
                            Uri = new Uri("https://www.youtube.com/create_channel"),
                        };

                        // Navigation is requested only after the handler is attached, so the first
                        // page change is not missed.
                        externalLoginHost.RequestLoginBrowserNavigate(loginBrowserNavigationSettings);
                    }, CancellationToken.None, TaskCreationOptions.None, scheduler);

                    // Blocks this continuation's thread for up to five minutes; the value is true
                    // only when the handler called Set.
                    var channelCreationSignalled = channelCreationDone.Wait(TimeSpan.FromMinutes(5));
                    externalLoginHost.ExternalBrowserSourceUpdated -= channelPageShown;
                    if (!channelCreationSignalled)
                    {
                        _logger.Debug("Cannot create channel on time!");
                        externalLoginHost.CloseExternalLoginWindow();
                        // A timeout yields null, like a cancelled creation, while a finished
                        // creation returns the session built from the sign-in token.
                        return null;
                    }
                }

                return youtubeSession;
            });
        }
        /// <summary>
        /// sessionInformation must not be null, since its Credentials are read; the cache is
        /// cleared whichever session was passed.
        /// </summary>
        public void RevokeYoutubeSession(YoutubeSessionInformation sessionInformation)
        {
            AuthorizationBrokerAsync.RevokeSession(sessionInformation.Credentials, GfExperienceConstSettings.YouTubeDataStore);
            SessionInformation = null;
        }

        /// <summary>
        /// The getter reloads only when a cached session has expired, blocking on the token load
        /// and the channel lookup on the calling thread. With no cached session it returns null
        /// without loading, and when no token is stored it returns the expired session.
        /// </summary>
        public YoutubeSessionInformation SessionInformation
        {
            get
            {
                if (_youtubeSessionInformation != null &&
                    (_youtubeSessionInformation.Credentials.IsSessionExpired()))
                {
                    // Uses ConnectClientSecrets from settings, not the secrets that were passed to
                    // TryGetYouTubeSession.
                    var authClient = new OAuthClient(OAuthClientType.OAuthClientGoogle, GfExperienceConstSettings.ConnectClientSecrets);
                    var authorizationFlow = new AuthorizationFlow(authClient, null, null, GfExperienceConstSettings.YouTubeDataStore);
                    var authenticatingTask = authorizationFlow.LoadTokenAsync(CancellationToken.None);
                    // Result blocks until the load ends and rethrows a load failure as an
                    // AggregateException to the caller of the getter.
                    var youtubeSessionToken = authenticatingTask.Result;
                    if (youtubeSessionToken != null)
                    {
                        var youtubeService = new YoutubeChannelService();
                        var youtubeSession = youtubeService.GetChannelInformation(new ChannelList.Request
                            {
                                Token = youtubeSessionToken.Token,
                                Part = "snippet",
                                Mine = "True"
                            });
                        // If the reload yields no channel list or no access token, the expired
                        // session is still returned.
                        if (youtubeSession == null)
                        {
                            return _youtubeSessionInformation;
                        }

                        youtubeSession.Credentials = authorizationFlow.CurrentUserSessionInfo;
                        if (youtubeSession.Credentials.Token.AccessToken != null)
                        {
                            _youtubeSessionInformation = youtubeSession;
                        }
                    }
                }

                return _youtubeSessionInformation;
            }
            // Private setter used by revocation and by store refresh handling.
            private set { _youtubeSessionInformation = value; }
        }
        /// <summary>
        /// Reacts only to the YouTube store: a sender that is not a FileDataStore becomes null and
        /// does not match a set store.
        /// </summary>
        private void YouTubeSessionRefreshed(object sender, Yeast.EventArgs<string> filePath)
        {
            var currentRefreshedDataStore = sender as FileDataStore;
            if ((currentRefreshedDataStore) == (GfExperienceConstSettings.YouTubeDataStore))
            {
                var authClient = new OAuthClient(OAuthClientType.OAuthClientGoogle, GfExperienceConstSettings.ConnectClientSecrets);
                var authorizationFlow = new AuthorizationFlow(authClient, null, null, GfExperienceConstSettings.YouTubeDataStore);
                // The task is not awaited, so the handler returns before the reload finishes and
                // the change event is raised later from the continuation.
                authorizationFlow.LoadTokenAsync(CancellationToken.None)
                    .ContinueWith(x =>
                        {
                            if (x.Result != null)
                            {
                                var youtubeService = new YoutubeChannelService();
                                var youtubeSession = youtubeService.GetChannelInformation(new ChannelList.Request
                                    {
                                        Token = x.Result.Token,
                                        Part = "snippet",
                                        Mine = "True"
                                    });
                                if (youtubeSession == null)
                                {
                                    return;
                                }

                                youtubeSession.Credentials = authorizationFlow.CurrentUserSessionInfo;
                                if (youtubeSession.Credentials.Token.AccessToken != null)
                                {
                                    // The cache is updated before the event is raised, so
                                    // subscribers that read SessionInformation see the new
                                    // session.
                                    SessionInformation = youtubeSession;
                                    YouTubeSessionChanged(this, new EventArgs<YoutubeSessionInformation>(youtubeSession));
                                }
                            }
                        });
            }
        }
        /// <summary>
        /// Raises YouTubeSessionRevoked for the YouTube store only; the cached session is left as
        /// it is.
        /// </summary>
        private void YouTubeSessionDeleted(object sender, Yeast.EventArgs<string> e)
        {
            var currentRefreshedDataStore = sender as FileDataStore;
            if ((currentRefreshedDataStore) == (GfExperienceConstSettings.YouTubeDataStore))
            {
                YouTubeSessionRevoked(this, EventArgs.Empty);
            }
        }
    }
}
