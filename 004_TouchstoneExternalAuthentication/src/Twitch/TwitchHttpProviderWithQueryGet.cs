/*
 * Sends GET requests to the Twitch API for the channel service. RequestAsync builds an
 * HttpWebRequest from the EndPoint host, the Scheme and a relative request URL, then adds the
 * caller's headers and the Twitch v3 Accept type. It hands the request to the base class's
 * SendRequestAsync. EndPoint must be set before the first request, because the URI is built from
 * its HostUrl.
 */
using System;
using System.Collections.Specialized;
using Touchstone.Infrastructure.Net.EndPoint;
using Touchstone.Infrastructure.Net.HttpServiceProvider;
using Touchstone.Infrastructure.Net.Response;
using Touchstone.Infrastructure.Net.Attributes;
using Newtonsoft.Json;
using log4net;
using System.Reflection;
using System.Net;
using System.Threading.Tasks;

namespace Touchstone.ExternalAuthentication.Twitch
{
    public class TwitchHttpProviderWithQueryGet : DefaultHttpServiceProviderBase, IHttpServiceProvider
    {
        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Properties

        /// <summary>
        /// Web service endpoint instance
        /// </summary>
        public IWebServiceEndPoint EndPoint { get; set; }

        /// <summary>
        /// Indicates the requests time out (milliseconds)
        /// </summary>
        public int RequestTimeOut { get; set; }

        /// <summary>
        /// Endpoint scheme
        /// </summary>
        public EndpointScheme Scheme { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sends a GET for the request url; the parameter is not sent.
        /// </summary>
        public Task<IWebServiceResponse> RequestAsync(string requestUrl, string requestParameter, NameValueCollection header)
        {
            return SendRequestAsync(BuildRequest(requestUrl, header));
        }

        #region HttpWebRequest

        /// <summary>
        /// Throws InvalidOperationException when WebRequest.Create does not return an
        /// HttpWebRequest, which happens when the built URI's scheme is neither http nor https.
        /// </summary>
        private WebRequest BuildRequest(string requestUrl, NameValueCollection header)
        {           
            var requestUri = BuildRequestUri(EndPoint, requestUrl, Scheme);
            var request = WebRequest.Create(requestUri) as HttpWebRequest;

            if (request == null)
                throw new InvalidOperationException("Failed to create request instance");

            // Header entries are copied onto the request; with a null collection the request goes
            // out with only the Accept header and method set below.
            if(header != null)
                request.Headers.Add(header);

            // this sets the Twitch content type extra property
            request.Accept = "application/vnd.twitchtv.v3+json";
            request.Method = "GET";

            _logger.InfoFormat("Request created : {0}, Type : {1}", requestUri, request.Method);

            return request;
        }
        #endregion

        /// <summary>
        /// Builds a request Url
        /// </summary>
        /// <param name="endPoint"></param>
        /// <param name="requestUrl"></param>
        /// <param name="scheme"></param>
        /// <returns></returns>
        private Uri BuildRequestUri(IWebServiceEndPoint endPoint, string requestUrl, EndpointScheme scheme)
        {
            var hostUri = new UriBuilder(endPoint.HostUrl);

            switch (scheme)
            {
                case EndpointScheme.Http:
                    hostUri.Scheme = Uri.UriSchemeHttp;
                    hostUri.Port = -1;
                    break;

                case EndpointScheme.Https:
                    hostUri.Scheme = Uri.UriSchemeHttps;
                    hostUri.Port = -1;
                    break;
            }

            var adjustedHostUri = hostUri.Uri;

            Uri fullRequestUri;
            if (Uri.TryCreate(adjustedHostUri, requestUrl, out fullRequestUri))
                return fullRequestUri;

            throw new UriFormatException(string.Format("Failed to construct request url via request {0} : {1}", endPoint.HostUrl, requestUrl));

        }

        #endregion
    }
}
