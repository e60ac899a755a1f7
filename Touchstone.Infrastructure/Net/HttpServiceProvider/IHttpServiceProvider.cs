using System.Collections.Specialized;
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.EndPoint;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.Infrastructure.Net.HttpServiceProvider
{
    /// <summary>
    /// Sends one kind of HTTP request to an endpoint.
    /// </summary>
    public interface IHttpServiceProvider
    {
        IWebServiceEndPoint EndPoint { get; set; }

        /// <summary>
        /// Request time out in milliseconds.
        /// </summary>
        int RequestTimeOut { get; set; }

        EndpointScheme Scheme { get; set; }

        /// <summary>
        /// Sends the request for url on the endpoint, with the serialized parameter and the
        /// headers.
        /// </summary>
        Task<IWebServiceResponse> RequestAsync(string requestUrl, string requestParameter, NameValueCollection header);
    }
}
