/*
 * Fields of the authorization request that OAuthQueryParameterSerializer writes into the login
 * URL's query, under the name in each attribute.
 */
using System;


namespace Touchstone.ExternalAuthentication.OAuth
{
    public class AuthorizationCodeRequest 
       
    {
        [QueryParameterProperty("client_id")]
        public string ClientId { get; set; }


        [QueryParameterProperty("redirect_uri")]
        public Uri RedirectUri { get; set;}


        [QueryParameterProperty("scope")]
        public string Scopes { get; set; }


        /// <summary>
        /// The provider echoes this back, and AuthorizationCodeReceiver accepts a code only when
        /// the returned state equals it.
        /// </summary>
        [QueryParameterProperty("state")]
        public string State { get; set; }

        [QueryParameterProperty("access_type")]
        public string AccessType { get; set; }

        [QueryParameterProperty("response_type")]
        public string ResponseType { get; set; }
    }
}
