/*
 * Holds the Twitch user types: Request carries the OAuth token for API calls, TwitchUserResponse
 * maps the user JSON, and TwitchUserProfile keeps only the display name and logo copied out of it.
 */
using Newtonsoft.Json;
using Touchstone.ExternalAuthentication.OAuth;

namespace Touchstone.ExternalAuthentication.Twitch
{
    /// <summary>
    /// Twitch user information
    /// In this implementation we don't use a user name so the username has to be retrieved by calling GetUser
    /// </summary>
    public class TwitchUserInfo
    {
        /// <summary>
        /// Passed to each channel service call, which uses only the token's access token and sends
        /// it as an OAuth authorization header.
        /// </summary>
        public class Request
        {
            public TokenResponse Token { get; set; }
        }
    }

    public class TwitchUserProfile
    {
        [JsonProperty("logo")]
        public string Logo { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

    }

    public class TwitchNotifications
    {
        [JsonProperty("email")]
        public bool Email { get; set; }

        [JsonProperty("push")]
        public bool Push { get; set; }
    }
    
    public class TwitchUserResponse
    {
        [JsonProperty("logo")]
        public string Logo { get; set; }

        [JsonProperty("_id")]
        public int Id { get; set; }

        /// <summary>
        /// The channel service treats a null display name as meaning that no channel exists.
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("partnered")]
        public bool partnered { get; set; }

        [JsonProperty("bio")]
        public string bio { get; set; }

        [JsonProperty("notifications")]
        public TwitchNotifications TwitchNotifications { get; set; }
    }
    
}
