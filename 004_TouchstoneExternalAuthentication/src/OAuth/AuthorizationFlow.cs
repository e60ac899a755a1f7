using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;
using Touchstone.Infrastructure.Net.Response;
using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.OAuth
{
    /// <summary>
    /// Wraps one OAuth client and one data store. The current session lives on the client, so every
    /// flow built on the same client sees the same session.
    /// </summary>
    internal class AuthorizationFlow : IAuthorizationFlow
    {
        #region Fields

        private const string _fileStoreKey = "2EDD4315-93F2-484E-949A-89A9BDBE8546";
        private const string _authorizationResponseType = "code";
        
        #endregion

        #region Ctor

        /// <summary>
        /// Constructs the authorization flow using the specified information
        /// </summary>
        /// <param name="oauthClient"></param>
        /// <param name="scopes"></param>
        /// <param name="externalLoginHost"></param>
        /// <param name="dataStore"></param>
        public AuthorizationFlow(OAuthClient oauthClient, IEnumerable<string> scopes, IExternalLoginHost externalLoginHost, IDataStore dataStore)
        {                        
            // parse parameters
            AuthClient = oauthClient;
            Scope = scopes;
            ExternalLoginHost = externalLoginHost;
            DataStore = dataStore;
        }
        
        #endregion

        #region Properties

        /// <summary>
        /// External login host instance
        /// </summary>
        public IExternalLoginHost ExternalLoginHost { get; set; }

        /// <summary>
        /// The scope to request
        /// </summary>
        public IEnumerable<string> Scope { get; set; }

        /// <summary>
        /// The OAuth client
        /// </summary>
        public OAuthClient AuthClient { get; set; }

        /// <summary>
        /// Current user session information
        /// </summary>
        public UserSessionInfo CurrentUserSessionInfo
        {
            // Without a client there is no session to report, so this reads as null.
            get
            {
                if (AuthClient != null)
                    return AuthClient.SessionInfo;
                
                return null;
            }
            // Setting a session with no client attached is silently dropped.
            set
            {
                if (AuthClient != null)
                    AuthClient.SessionInfo = value;
            }
        }

        /// <summary>
        /// Data store
        /// </summary>
        public IDataStore DataStore { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the existing user credentials
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<UserSessionInfo> LoadTokenAsync(CancellationToken cancellationToken)
        {
            // Runs on the continuation of the store read. A fault there surfaces when x.Result is
            // read.
            return DataStore.GetAsync<UserSessionInfo>().ContinueWith(x =>
            {
                var userToken = x.Result;
                // A stored entry without an access token counts as no session, the same as an
                // empty store.
                if (userToken == null || userToken.Token.AccessToken == null)
                    return null;

                if (userToken.IsSessionExpired())
                {
                    // The expired session is installed before refreshing because the refresh
                    // request is built from the client's current session, not from the argument.
                    CurrentUserSessionInfo = userToken;

                    // Blocks this continuation until the refresh finishes. Callers get either the
                    // renewed session or null if the server returned nothing.
                    var refreshedUserInfo = RefreshTokenAsync(userToken, cancellationToken).Result;
                    // A failed refresh leaves no session behind, not the expired one.
                    CurrentUserSessionInfo = refreshedUserInfo;
                    return refreshedUserInfo;
                }

                CurrentUserSessionInfo = userToken;
                return userToken;
            });
        }

        /// <summary>
        /// Creates an authorization code request to send to the authorization end-point
        /// </summary>
        /// <returns></returns>
        public AuthorizationCodeRequest CreateAuthorizationCodeRequestUrl()
        {
            return AuthClient.CreateAuthorizationCodeRequest(Scope);
        }

        /// <summary>
        /// Exchanges the authorization code it received from the desktop for a valid token
        /// </summary>
        /// <param name="authorizationCodeResponse"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task<UserSessionInfo> ExchangeCodeForTokenAsync(AuthorizationCodeResponse authorizationCodeResponse, CancellationToken cancellationToken)
        {
            // A fresh provider per call. The only state shared between calls is AuthClient.
            var provider = new OAuth(AuthClient);            

            var request = AuthClient.CreateTokenRequest(authorizationCodeResponse);            
            return provider.AuthToken(request).ContinueWith(x =>
            {
                // A faulted request or an empty body yields null instead of an exception, so
                // callers must check for null.
                if (!x.IsFaulted && x.Result != null && x.Result.RawResponse != null)
                {                    
                    var token = AuthClient.ParseTokenFromResponse(x.Result.RawResponse);                    
                    // ConnectedAt is stamped locally in UTC at exchange time, not taken from the
                    // server response.
                    CurrentUserSessionInfo = new UserSessionInfo { Token = token, ConnectedAt = DateTime.UtcNow };

                    // The store write is not awaited, so the session is returned before it is
                    // persisted.
                    StoreNewSession(CurrentUserSessionInfo);
                    return CurrentUserSessionInfo;
                }                

                return null;
            }, cancellationToken);
        }

        /// <summary>
        /// Refreshes a token if it is expired
        /// </summary>
        /// <param name="userCredentials"></param>
        /// <param name="taskCancellationToken"></param>
        /// <returns></returns>
        public Task<UserSessionInfo> RefreshTokenAsync(UserSessionInfo userCredentials, CancellationToken taskCancellationToken)
        {
            // The refresh request comes from AuthClient's current session. The userCredentials
            // argument is not read here.
            var provider = new OAuth(AuthClient);
            var tokenRequest = AuthClient.CreateRefreshTokenRequest();

            return provider.AuthToken(tokenRequest).ContinueWith(x =>
            {
                // Reading x.Result rethrows a network fault, unlike the exchange path, which
                // checks IsFaulted first.
                if (x.Result.RawResponse != null)
                {                    
                    var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(x.Result.RawResponse);
                    // The refresh response is assumed not to carry a refresh token, so the one
                    // that was sent is carried over. Without it the next refresh would have
                    // nothing to send.
                    tokenResponse.RefreshToken = tokenRequest.RefreshToken;

                    CurrentUserSessionInfo = new UserSessionInfo { Token = tokenResponse, ConnectedAt = DateTime.UtcNow };

                    StoreNewSession(CurrentUserSessionInfo);
                    return CurrentUserSessionInfo;
                }                

                return null;
            }, taskCancellationToken);
        }

        /// <summary>
        /// Revokes the current session
        /// </summary>
        /// <param name="userSessionInfo"></param>
        /// <returns></returns>
        public Task RevokeAsync(UserSessionInfo userSessionInfo)
        {
            // The in-memory session is cleared at once. The store delete runs later on a worker
            // thread and is not awaited.
            CurrentUserSessionInfo = null;

            // delete from store
            return Task.Factory.StartNew(() => { DataStore.DeleteAsync(); });
        }

        private void StoreNewSession(UserSessionInfo userSessionInfo)
        {
            // stores user session information
            DataStore.StoreAsync(userSessionInfo);
        }

        #endregion
    }
}
