/*
 * Sends GET requests whose query string is built from a relative path and a preformatted parameter
 * string. RequestAsync builds the URI from EndPoint, Scheme and the two strings, wraps it in a GET
 * request with the given headers, and hands it to the base class to send. EndPoint must be set
 * before the first request, since the URI starts from its host.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Touchstone.Infrastructure.Net.Attributes;
using Touchstone.Infrastructure.Net.EndPoint;
using Touchstone.Infrastructure.Net.HttpServiceProvider;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.ExternalAuthentication.HttpProvider
{
    public class HttpProviderWithQueryGet : DefaultHttpServiceProviderBase, IHttpServiceProvider
    {
        public IWebServiceEndPoint EndPoint { get; set; }

        public int RequestTimeOut { get; set; }

        public EndpointScheme Scheme { get; set; }

        public Task<IWebServiceResponse> RequestAsync(string requestUrl, string requestParameter, NameValueCollection header)
        {
            return SendRequestAsync(BuildRequest(requestUrl, requestParameter, header));
        }

        private WebRequest BuildRequest(string requestUrl, string requestParameter, NameValueCollection header)
        {
            var uri = BuildRequestUri(EndPoint, new List<string> {requestUrl,requestParameter}, Scheme);

            return BuildRequestMethod("GET", uri, header);
        }

        private Uri BuildRequestUri(IWebServiceEndPoint endPoint, IEnumerable<string> relativeUri, EndpointScheme scheme)
        {
            var uriBuilder = new UriBuilder(endPoint.HostUrl);
            // A Scheme of Http or Https overrides the host's scheme and resets Port to -1, the
            // scheme's default port; any other value keeps the host URL's own scheme and port.
            switch (scheme)
            {
                case EndpointScheme.Http:
                    uriBuilder.Scheme = Uri.UriSchemeHttp;
                    uriBuilder.Port = -1;
                    break;
                case EndpointScheme.Https:
                    uriBuilder.Scheme = Uri.UriSchemeHttps;
                    uriBuilder.Port = -1;
                    break;
            }

            var relativeStartUrl = uriBuilder.Uri;
            var relativeUrlString = new StringBuilder();
            foreach (var relative in relativeUri)
            {
                relativeUrlString.Append(relative.Trim('/'));

                if (relativeUri.First() == relative)
                {
                    relativeUrlString.Append("?");
                }
            }

            var relativeUrl = relativeUrlString.ToString();
            Uri fullUri;
            // If resolution fails, the host and the relative string are reported in a
            // UriFormatException rather than a null being returned.
            if (Uri.TryCreate(relativeStartUrl, relativeUrl, out fullUri))
            {
                return fullUri;
            }

            throw new UriFormatException($"Failed to construct request url via request {endPoint.HostUrl} : {relativeUrl}");
        }
    }
}
