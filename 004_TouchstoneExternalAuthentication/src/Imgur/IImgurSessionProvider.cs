/*
 * Declares the Imgur session operations. It can try to load an existing session, authorize through
 * an external login host, revoke a session and subscribe to store changes. It also exposes the
 * current session and events for changes and revocations.
 */
using System.Threading.Tasks;
using Touchstone.Accounts.Model;
using Touchstone.ExternalAuthentication.OAuth;
using Yeast;

namespace Touchstone.ExternalAuthentication.Imgur
{
    public interface IImgurSessionProvider
    {
        Task<bool> TryGetImgurSession(ClientSecrets clientSecrets);
        Task<ImgurSessionInformation> AuthorizeImgur(ClientSecrets clientSecrets, IExternalLoginHost externalLoginHost);
        void RevokeImgurSession(ImgurSessionInformation sessionInformation);
        void RegisterImgurSessionChange();

        ImgurSessionInformation SessionInformation { get; }

        event System.EventHandler<EventArgs<ImgurSessionInformation>> ImgurSessionChanged;
        event System.EventHandler ImgurSessionRevoked;
    }
}
