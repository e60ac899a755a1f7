using System;

namespace Touchstone.ExternalAuthentication.OAuth
{
    /// <summary>
    /// Token and sign-in time used to decide whether the session has to be refreshed.
    /// </summary>
    public class UserSessionInfo
    {
        public TokenResponse Token { get; set; }

        /// <summary>
        /// Compared with UtcNow, so it must be stored in UTC.
        /// </summary>
        public DateTime ConnectedAt { get; set; }

        // google tokens can expire, so you have to refresh it after a while
        public bool IsSessionExpired()
        {
            // Expired when there is no refresh token, or when ConnectedAt plus ExpiresInSeconds
            // has passed; e.g. connected at 10:00 with 3600 seconds, it is expired after 11:00.
            // Throws if Token is null.
            return Token.RefreshToken == null || Token.ExpiresInSeconds != null &&
                   ConnectedAt.AddSeconds(Token.ExpiresInSeconds.Value) < DateTime.UtcNow;
        }
    }
}
