/*
 * Receives the token endpoint's JSON, with JsonProperty names mapping its snake_case fields onto
 * the properties.
 */
using System;

using Newtonsoft.Json;

namespace Touchstone.ExternalAuthentication.OAuth
{
    /// <summary>
    /// In imgur and google the response to OAuth is somewhat similar.
    /// </summary>
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Seconds the token stays valid counted from UserSessionInfo.ConnectedAt; null when the
        /// response carries none.
        /// </summary>
        [JsonProperty("expires_in")]
        public long? ExpiresInSeconds { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

        [JsonProperty("account_username")]
        public string AccountUsername { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Json.NET matches it by its own name.
        /// </summary>
        public String RedirectUrl { get; set; }
    }
}
