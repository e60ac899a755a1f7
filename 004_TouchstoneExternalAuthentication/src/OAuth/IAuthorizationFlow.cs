/*
 * Declares the steps of an OAuth authorization flow: loading a stored token, building the
 * authorization code request, exchanging a received code for a token, refreshing a token and
 * revoking it. The login host, scope and client are settable, and the current user session info is
 * readable.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public interface IAuthorizationFlow
    {
        IExternalLoginHost ExternalLoginHost { get; set; }
        IEnumerable<string> Scope { get; set; }
        OAuthClient AuthClient { get; set; }
        UserSessionInfo CurrentUserSessionInfo { get; }

        Task<UserSessionInfo> LoadTokenAsync(CancellationToken cancellationToken);
        AuthorizationCodeRequest CreateAuthorizationCodeRequestUrl();

        Task<UserSessionInfo> ExchangeCodeForTokenAsync(AuthorizationCodeResponse authorizationCodeResponse,
            CancellationToken cancellationToken);

        Task<UserSessionInfo> RefreshTokenAsync(UserSessionInfo userSessionInfo, CancellationToken taskCancellationToken);
        Task RevokeAsync(UserSessionInfo userSessionInfo);
    }
}
