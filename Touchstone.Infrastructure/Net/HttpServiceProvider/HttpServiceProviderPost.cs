/*
 * Sends a form POST whose target is built from the endpoint host, an optional scheme override and
 * the request url; the parameter text becomes the body through SendRequestAsync.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.EndPoint;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.Infrastructure.Net.HttpServiceProvider
{
    /// <summary>
    /// POSTs the parameter as a form to the url on the endpoint; an absolute url replaces the
    /// endpoint.
    /// </summary>
    public class HttpServiceProviderPost : DefaultHttpServiceProviderBase, IHttpServiceProvider
    {
        public IWebServiceEndPoint EndPoint { get; set; }

        public int RequestTimeOut { get; set; }

        public EndpointScheme Scheme { get; set; }

        public Task<IWebServiceResponse> RequestAsync(string requestUrl, string requestParameter, NameValueCollection header)
        {
            var host = new UriBuilder(EndPoint.HostUrl);
            if (Scheme != EndpointScheme.Default)
            {
                host.Scheme = Scheme == EndpointScheme.Http ? Uri.UriSchemeHttp : Uri.UriSchemeHttps;
                host.Port = -1;
            }

            // The url resolves against the host by Uri rules: a url starting with / replaces the
            // host's path.
            var request = BuildRequestMethod("POST", new Uri(host.Uri, requestUrl), header);
            request.ContentType = "application/x-www-form-urlencoded";
            return SendRequestAsync(request, requestParameter);
        }
    }
}
