using System;

namespace Touchstone.ExternalAuthentication.OAuth
{
    /// <summary>
    /// Each attributed property becomes one "name=value" pair; null properties are left out by the
    /// serializer.
    /// </summary>
    public class TokenRequest
    {
        [QueryParamterProperty("client_id")]
        public string ClientId { get; set; }

        [QueryParamterProperty("client_secret")]
        public string ClientSecret { get; set; }
        
        [QueryParamterProperty("grant_type")]
        public string GrantType { get; set; }

        /// <summary>
        /// Serialized through Uri.ToString, so the value is sent as the Uri prints it.
        /// </summary>
        [QueryParamterProperty("redirect_uri")]
        public Uri RedirectUri { get; set; }

        [QueryParamterProperty("code")]
        public string Code { get; set; }

        [QueryParamterProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
