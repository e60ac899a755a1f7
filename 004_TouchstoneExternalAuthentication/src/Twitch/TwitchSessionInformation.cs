/*
 * Pairs a Twitch session's OAuth credentials with the user's display name and logo and the UTC
 * time the session was connected.
 */
using System;
using Touchstone.ExternalAuthentication.OAuth;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public class TwitchSessionInformation
    {
        public UserSessionInfo Credentials { get; set; }
        
        public TwitchUserProfile ProfileInformation { get; set; }

        public DateTime SessionConnectionTime { get; set; }
    }
}
