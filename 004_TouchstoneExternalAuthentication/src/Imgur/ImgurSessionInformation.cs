/*
 * Wraps the user's Imgur OAuth session, or null when none is held.
 */
using Touchstone.ExternalAuthentication.OAuth;

namespace Touchstone.ExternalAuthentication.Imgur
{
    public class ImgurSessionInformation
    {
        public UserSessionInfo Session { get; set; }
    }
}
