/*
 * Declares Twitch lookups driven by a user request: raw asynchronous responses for the user and
 * the ingests, their parsed session and ingest list forms, and a channel existence check.
 */
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.ExternalAuthentication.Twitch
{
    // ReSharper disable UnusedAutoPropertyAccessor.Local
    internal interface ITwitchChannelService
    {
        Task<IWebServiceResponse> GetUser(TwitchUserInfo.Request request);
        TwitchSessionInformation GetUserInformation(TwitchUserInfo.Request request);
        Task<IWebServiceResponse> GetIngests(TwitchUserInfo.Request request);
        TwitchIngestsList GetIngestServerList(TwitchUserInfo.Request request);
        bool DoesChannelExist(TwitchUserInfo.Request request);
    }
}
