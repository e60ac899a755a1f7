/*
 * Declares a disposable receiver that takes an authorization code request and asynchronously
 * returns the code response, exposing its external login host.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;

namespace Touchstone.ExternalAuthentication.OAuth
{
    public interface IAuthorizeCodeReceiver : IDisposable
    {
        IExternalLoginHost ExternalLoginHost { get; }
        Task<AuthorizationCodeResponse> ReceiveCodeAsync(AuthorizationCodeRequest request,
            CancellationToken taskCancellationToken);
    }
}
