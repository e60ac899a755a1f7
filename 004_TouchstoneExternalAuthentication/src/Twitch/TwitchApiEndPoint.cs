using Touchstone.Infrastructure.Net.EndPoint;

namespace Touchstone.ExternalAuthentication.Twitch
{
    /// <summary>
    /// Twitch TV web service end point information
    /// </summary>
    public class TwitchApiEndPoint : IWebServiceEndPoint
    {
        /// <summary>
        /// HTTPS host. The provider's Scheme may still rewrite it per request.
        /// </summary>
        public string HostUrl { get { return "https://api.twitch.tv"; } }
    }
}
