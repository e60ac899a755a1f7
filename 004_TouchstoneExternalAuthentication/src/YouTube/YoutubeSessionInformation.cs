/*
 * Holds a connected YouTube session: its OAuth credentials, the channel profile and the UTC time
 * at which the channel lookup began.
 */
using System;
using Touchstone.ExternalAuthentication.OAuth;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public class YoutubeSessionInformation
    {
        public UserSessionInfo Credentials { get; set; }
        public ChannelProfile ProfileInformation { get; set; }
        public DateTime SessionConnectionTime { get; set; }
    }
}
