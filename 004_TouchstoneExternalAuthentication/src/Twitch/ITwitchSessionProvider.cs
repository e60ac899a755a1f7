/*
 * Declares the Twitch session operations: loading an existing session, authorizing with scopes
 * through an external login host, revoking and subscribing to store changes. It also exposes the
 * current session, the ingest server list, and change and revocation events.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Touchstone.Accounts.Model;
using Yeast;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public interface ITwitchSessionProvider
    {
        Task<bool> TryGetTwitchSession(ClientSecrets clientSecrets);
        Task<TwitchSessionInformation> AuthorizeTwitch(ClientSecrets clientSecrets, IEnumerable<string> scopes,
            IExternalLoginHost externalLoginHost);

        void RevokeTwitchSession(TwitchSessionInformation sessionInformation);
        void RegisterTwitchSessionChange();

        TwitchSessionInformation SessionInformation { get; }
        TwitchIngestsList IngestList { get; }
        event System.EventHandler<EventArgs<TwitchSessionInformation>> TwitchSessionChanged;
        event System.EventHandler TwitchSessionRevoked;
    }
}
