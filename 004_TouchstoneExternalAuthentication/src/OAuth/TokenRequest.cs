/*
 * Carries token request fields; each QueryParameterProperty name becomes a query key when
 * OAuthQueryParameterSerializer builds the parameter string, and properties left null are omitted.
 */
using System;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public class TokenRequest
    {
        [QueryParameterProperty("client_id")]
        public string ClientId { get; set; }

        [QueryParameterProperty("client_secret")]
        public string ClientSecret { get; set; }
        
        [QueryParameterProperty("grant_type")]
        public string GrantType { get; set; }

        [QueryParameterProperty("redirect_uri")]
        public Uri RedirectUri { get; set; }

        [QueryParameterProperty("code")]
        public string Code { get; set; }

        [QueryParameterProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
