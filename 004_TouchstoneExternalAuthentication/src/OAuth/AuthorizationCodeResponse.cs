/*
 * Result of one redirect: the code, or null on failure, and the redirect URI.
 */
using System;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public class AuthorizationCodeResponse
    {
        public string Code { get; set; }
        public Uri RedirectUrl { get; set; }

    }
}
