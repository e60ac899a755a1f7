/*
 * Static entry points that build an AuthorizationFlow over a given store, then either run the full
 * sign-in through AuthorizationExecuter or revoke a session.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;


namespace Touchstone.ExternalAuthentication.OAuth
{


    public class AuthorizationBrokerAsync
    {
        /// <summary>
        /// Returns the stored session when one loads and otherwise runs the browser sign-in; scopes
        /// may be null, as the Imgur caller passes them.
        /// </summary>
        public static Task<UserSessionInfo> AuthorizeAsync(OAuthClient oauthClient,
                                                           IEnumerable<string> scopes, IExternalLoginHost externalLoginHost, 
                                                            IDataStore dataStore, ExternalAuthenticationProviderSettings externalAuthenticationProviderSetting )
        {
           
            var authFlow = new AuthorizationFlow(oauthClient, scopes, externalLoginHost, dataStore);
            var executer = new AuthorizationExecuter(authFlow, externalLoginHost,externalAuthenticationProviderSetting);
            return executer.AuthorizeAsync();
        }

        /// <summary>
        /// The flow gets no client, scopes or host, so revoking uses only the session and the
        /// store.
        /// </summary>
        public static Task RevokeSession(UserSessionInfo userSessionInfo, IDataStore dataStore)
        {
            var authFlow = new AuthorizationFlow(null,null,null, dataStore);
            return authFlow.RevokeAsync(userSessionInfo);
        }

    }
}
