/*
 * Declares YouTube channel list lookups: the raw asynchronous response, the response parsed into
 * session information, and a channel existence check.
 */
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.ExternalAuthentication.YouTube
{
    // ReSharper disable UnusedAutoPropertyAccessor.Local
    internal interface IYoutubeChannelService
    {
        Task<IWebServiceResponse> GetChannelList(ChannelList.Request request);
        YoutubeSessionInformation GetChannelInformation(ChannelList.Request request);
        bool DoesChannelExist(ChannelList.Request request);
    }
}
