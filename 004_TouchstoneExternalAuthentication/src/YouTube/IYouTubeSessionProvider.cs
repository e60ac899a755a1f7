/*
 * Declares the YouTube session operations: loading an existing session, authorizing with scopes
 * through an external login host, revoking and subscribing to store changes. In
 * YoutubeSessionProvider the change and revoked events fire only after
 * RegisterYouTubeSessionChange has been called.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;
using Yeast;

namespace Touchstone.ExternalAuthentication.YouTube
{
    public interface IYoutubeSessionProvider
    {
        Task<bool> TryGetYouTubeSession(ClientSecrets clientSecrets);
        Task<YoutubeSessionInformation> AuthorizeYoutube(ClientSecrets clientSecrets, IEnumerable<string> scopes,
            IExternalLoginHost externalLoginHost);

        void RevokeYoutubeSession(YoutubeSessionInformation sessionInformation);
        void RegisterYouTubeSessionChange();

        YoutubeSessionInformation SessionInformation { get; }
        event System.EventHandler<EventArgs<YoutubeSessionInformation>> YouTubeSessionChanged;
        event System.EventHandler YouTubeSessionRevoked;
    }
}
