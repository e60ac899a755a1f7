/*
 * Keeps the current Twitch session for the application. It loads the stored OAuth token through
 * AuthorizationFlow, which refreshes the token when it has expired, and fetches the user's profile
 * and ingest servers with TwitchChannelService. It caches both results in two fields that
 * TryGetTwitchSession, the SessionInformation and IngestList getters and the refresh handler all
 * read and overwrite. AuthorizeTwitch runs the interactive login, and RevokeTwitchSession revokes
 * the session and clears the caches. RegisterTwitchSessionChange must be called before the shared
 * store's SessionRefreshed and SessionRevoked events become TwitchSessionChanged and
 * TwitchSessionRevoked.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.OAuth;
using Yeast;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public class TwitchSessionProvider : ITwitchSessionProvider
    {
        #region Ctor
        
        /// <summary>
        /// Subscribes again on every call, so calling it twice makes each store event raise this
        /// provider's events twice.
        /// </summary>
        public void RegisterTwitchSessionChange()
        {
            TwitchAuthConstSettings.TwitchDataStore.SessionRefreshed += new EventHandler<EventArgs<string>>(TwitchSessionRefreshed);
            TwitchAuthConstSettings.TwitchDataStore.SessionRevoked += new EventHandler<EventArgs<string>>(TwitchSessionDeleted);
        }

        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion 

        #region Constants

        private const string TwitchOauthLoginPath = "https://api.twitch.tv/kraken/oauth2/authorize?";

        private const string TwitchDisplayName = "Twitch";

        private const int TwitchWidth = 857;

        private const int TwitchHeight = 850;
        #endregion
 
        #region Fields
        /// <summary>
        /// Cached session; TryGetTwitchSession clears it before each load and refills it only when
        /// the loaded credentials have an access token.
        /// </summary>
        private TwitchSessionInformation _twitchSessionInformation;

        /// <summary>
        /// Cached ingest list; it is set together with the session in TryGetTwitchSession and
        /// refetched by IngestList when no unexpired session is cached.
        /// </summary>
        private TwitchIngestsList _twitchIngestServerList;
        #endregion

        #region Events

        /// <summary>
        /// Both events start with an empty delegate, so they can be raised without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs<TwitchSessionInformation>> TwitchSessionChanged = delegate { };

        public event EventHandler TwitchSessionRevoked = delegate { };

        /// <summary>
        /// Completes with true only when a stored token loads (refreshed first if expired), the
        /// user request returns a body, and the credentials carry an access token. Scopes and the
        /// login host are passed as null because loading and refreshing the token do not use them.
        /// </summary>
        public Task<bool> TryGetTwitchSession(ClientSecrets clientSecrets)
        {
            var oauthClient = new OAuthClient(OAuthClientType.OAuthClientTwitch, clientSecrets);
            var authFlow = new AuthorizationFlow(oauthClient, null, 
                                                 null,
                                                 TwitchAuthConstSettings.TwitchDataStore);

            // x.Exception is checked before x.Result because reading Result on a faulted task
            // rethrows the fault.
            var result = authFlow.LoadTokenAsync(CancellationToken.None).ContinueWith(x =>
            {                
                // all is well let's get the session            
                if (x.Exception != null || x.Result == null)
                {
                    _logger.Info("Twitch session not loaded");
                    // indicate false as we couldnt get the user session information
                    return false;
                }

                var twitchChannelService = new TwitchChannelService();
                var sessionInformation = twitchChannelService.GetUserInformation(new TwitchUserInfo.Request
                {
                    Token = x.Result.Token
                });
                
                // The profile and the ingest list are both fetched before the cache is touched,
                // and each call blocks this continuation until its request finishes.
                var ingestList = twitchChannelService.GetIngestServerList(new TwitchUserInfo.Request
                {
                    Token = x.Result.Token
                });

                bool isTwitchSessionActive = false;

                // Cleared, not emptied, so a read meanwhile or after a failed load reloads from the
                // store.
                _twitchSessionInformation = null;
                _twitchIngestServerList = null;

                // sessionInformation is null when the user request returned an empty body, and
                // then there is no session.
                if (sessionInformation == null)
                {
                    _logger.Info("Twitch session not loaded");
                    return false;
                }

                // CurrentUserSessionInfo is the session LoadTokenAsync settled on, which after a
                // refresh is the new token rather than the stored one.
                sessionInformation.Credentials = authFlow.CurrentUserSessionInfo;

                if (sessionInformation.Credentials.Token.AccessToken != null)
                {
                    isTwitchSessionActive = true;
                    _twitchSessionInformation = sessionInformation;
                    // Overrides the connection time that GetUserInformation set when the profile
                    // request began, so it records when both requests had returned.
                    _twitchSessionInformation.SessionConnectionTime = DateTime.UtcNow;
                    _twitchIngestServerList = ingestList;
                }
                _logger.InfoFormat("Twitch session is {0}", isTwitchSessionActive);
                return isTwitchSessionActive;

            });

            return result;
        }

        /// <summary>
        /// Runs the interactive login through the broker with the Twitch login page, window size
        /// and display name. It sets Credentials only if the broker returned a token, and never
        /// fills in ProfileInformation.
        /// </summary>
        public Task<TwitchSessionInformation> AuthorizeTwitch(ClientSecrets clientSecrets, IEnumerable<string> scopes, IExternalLoginHost externalLoginHost)
        {
            var twitchSession = new TwitchSessionInformation();

            var twitchWebSettings = new ExternalAuthenticationProviderSettings
            {
                LoginPath = new Uri(TwitchOauthLoginPath),
                ContentHeight = TwitchHeight,
                ContentWidth = TwitchWidth,
                DisplayName = TwitchDisplayName
            };

            var oAuthClient = new OAuthClient(OAuthClientType.OAuthClientTwitch, clientSecrets);            
                         
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var externalAuthTask = AuthorizationBrokerAsync.AuthorizeAsync(oAuthClient, scopes, externalLoginHost, TwitchAuthConstSettings.TwitchDataStore, twitchWebSettings)
                                                           .ContinueWith(x =>
                                                            {
                                                                if (x.Result.Token != null)
                                                                {
                                                                    twitchSession.Credentials = new UserSessionInfo { Token = x.Result.Token };
                                                                }
                                                            }, TaskContinuationOptions.OnlyOnRanToCompletion);

            // This last continuation runs however the login task ended, so a faulted or cancelled
            // login still completes with the session object, with Credentials left null.
            return externalAuthTask.ContinueWith(x => twitchSession);

        }

        /// <summary>
        /// Revokes the credentials with the shared store through the broker, then clears both
        /// caches so the next read of SessionInformation or IngestList goes back to the store.
        /// </summary>
        public void RevokeTwitchSession(TwitchSessionInformation sessionInformation)
        {
            AuthorizationBrokerAsync.RevokeSession(sessionInformation.Credentials, TwitchAuthConstSettings.TwitchDataStore);
            SessionInformation = null;
            IngestList = null;
        }

        /// <summary>
        /// Returns the cached session while its credentials are unexpired. Otherwise it blocks to
        /// reload the token (refreshing it if expired), requests the profile, and replaces the
        /// cache only when the reloaded credentials have an access token. If nothing is stored, or
        /// the user request has an empty body, the previous cache is returned even if it is expired
        /// or null.
        /// </summary>
        public TwitchSessionInformation SessionInformation
        {
            get
            {
                // checks wether the session is expired or not and uses the refresh token to acquire a new access token
                if (_twitchSessionInformation != null && !_twitchSessionInformation.Credentials.IsSessionExpired())
                    return _twitchSessionInformation;

                var oauthClient = new OAuthClient(OAuthClientType.OAuthClientTwitch, TwitchAuthConstSettings.ConnectClientSecrets);

                var authFlow = new AuthorizationFlow(oauthClient, null,
                                                     null,
                                                     TwitchAuthConstSettings.TwitchDataStore);

                // Blocks the calling thread on the load and on any token refresh it triggers.
                var result = authFlow.LoadTokenAsync(CancellationToken.None).Result;

                if (result != null)
                {
                    var twitchChannelService = new TwitchChannelService();
                    var sessionInformation = twitchChannelService.GetUserInformation(new TwitchUserInfo.Request
                    {
                        Token = result.Token
                    });

                    // A user request with an empty body gives no session information.
                    if (sessionInformation == null)
                    {
                        return _twitchSessionInformation;
                    }

                    sessionInformation.Credentials = authFlow.CurrentUserSessionInfo;

                    if (sessionInformation.Credentials.Token.AccessToken != null)
                    {
                        _twitchSessionInformation = sessionInformation;
                    }
                }

                return _twitchSessionInformation;
            }
            private set
            {
                _twitchSessionInformation = value;
            }
        }
        
        /// <summary>
        /// Returns the cached list only while an unexpired session is also cached. Otherwise it
        /// reloads the token and refetches the list, and keeps the old list when nothing is stored
        /// or the body is empty. This getter never updates the cached session, so after the session
        /// expires every read refetches the list.
        /// </summary>
        public TwitchIngestsList IngestList
        {
            get
            {
                if (_twitchSessionInformation != null && _twitchIngestServerList != null && 
                    !_twitchSessionInformation.Credentials.IsSessionExpired())
                {
                    return _twitchIngestServerList;
                }

                var oauthClient = new OAuthClient(OAuthClientType.OAuthClientTwitch, TwitchAuthConstSettings.ConnectClientSecrets);

                var authFlow = new AuthorizationFlow(oauthClient, null,
                                                     null,
                                                     TwitchAuthConstSettings.TwitchDataStore);

                var result = authFlow.LoadTokenAsync(CancellationToken.None).Result;

                if (result != null)
                {
                    var twitchChannelService = new TwitchChannelService();
                    var ingestList = twitchChannelService.GetIngestServerList(new TwitchUserInfo.Request
                    {
                        Token = result.Token
                    });

                    if (ingestList != null)
                    {
                        _twitchIngestServerList = ingestList;
                    }
                }

                return _twitchIngestServerList;
            }
            private set
            {
                _twitchIngestServerList = value;
            }
        }


        #endregion

        #region Event Handlers

        /// <summary>
        /// Reloads the stored token, requests the profile, and drops the cached ingest list so that
        /// IngestList refetches it. It replaces the cached session and raises TwitchSessionChanged
        /// only when the reloaded credentials carry an access token.
        /// </summary>
        private void TwitchSessionRefreshed(object sender, EventArgs<String> filePath)
        {
            // The sender is compared by reference with the shared store, so events from any other
            // FileDataStore instance are ignored.
            var fileSender = sender as FileDataStore;

            // notify any subscribers that the Twitch session has been refreshed with new session information
            if (fileSender == TwitchAuthConstSettings.TwitchDataStore)
            {
                var oauthClient = new OAuthClient(OAuthClientType.OAuthClientTwitch, TwitchAuthConstSettings.ConnectClientSecrets);

                var authFlow = new AuthorizationFlow(oauthClient, null,
                                                     null,
                                                     TwitchAuthConstSettings.TwitchDataStore);                                                    

                authFlow.LoadTokenAsync(CancellationToken.None).ContinueWith(x =>
                {
                    // all is well let's get the session            
                    if (x.Result != null)
                    {
                        var twitchChannelService = new TwitchChannelService();
                        var sessionInformation = twitchChannelService.GetUserInformation(new TwitchUserInfo.Request
                        {
                            Token = x.Result.Token
                        });

                        _twitchIngestServerList = null;

                        // A user request with an empty body gives no session to report.
                        if (sessionInformation == null)
                        {
                            return;
                        }

                        sessionInformation.Credentials = authFlow.CurrentUserSessionInfo;

                        if (sessionInformation.Credentials.Token.AccessToken != null)
                        {
                            SessionInformation = sessionInformation;
                            TwitchSessionChanged(this, new EventArgs<TwitchSessionInformation>(sessionInformation));
                            
                        }
                    }
                });      
            }
        }

        /// <summary>
        /// Only turns a deletion in the shared store into TwitchSessionRevoked; the cached session
        /// and ingest list are left as they are.
        /// </summary>
        private void TwitchSessionDeleted(object sender, EventArgs<String> e)
        {
            var fileSender = sender as FileDataStore;

            // notify any subscribers that the Twitch session has been revoked
            if (fileSender == TwitchAuthConstSettings.TwitchDataStore)
            {
                TwitchSessionRevoked(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
