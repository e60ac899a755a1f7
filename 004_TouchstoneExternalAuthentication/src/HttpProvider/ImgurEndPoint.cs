using Touchstone.Infrastructure.Net.EndPoint;

namespace Touchstone.ExternalAuthentication.HttpProvider
{
    /// <summary>
    /// Base address for calls to the Imgur API.
    /// </summary>
    public  class ImgurEndPoint : IWebServiceEndPoint
    {
        /// <summary>
        /// Gets the host URL.
        /// </summary>
        /// <value>
        /// The host URL.
        /// </value>
        public string HostUrl
        {
            get { return "https://api.imgur.com"; }
        }
    }
}
