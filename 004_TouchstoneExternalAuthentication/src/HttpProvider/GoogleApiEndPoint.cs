/*
 * Supplies the Google API host that request URIs are built against.
 */
using Touchstone.Infrastructure.Net.EndPoint;

namespace Touchstone.ExternalAuthentication.HttpProvider
{
    public class GoogleApiEndPoint : IWebServiceEndPoint
    {
        public string HostUrl => "https://www.googleapis.com";
    }
}
