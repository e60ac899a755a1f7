using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Touchstone.Infrastructure.Net.Response;

namespace Touchstone.Infrastructure.Net.HttpServiceProvider
{
    /// <summary>
    /// Builds, sends and reads the HTTP requests of its providers.
    /// </summary>
    public abstract class DefaultHttpServiceProviderBase
    {
        protected WebRequest BuildRequestMethod(string method, Uri uri, NameValueCollection header)
        {
            var request = WebRequest.Create(uri);
            request.Method = method;
            if (header != null)
                request.Headers.Add(header);

            return request;
        }

        /// <summary>
        /// Sends the request with the body, if any, and reads the response body. An error status
        /// gives a null body; a request that gets no answer faults the task.
        /// </summary>
        protected Task<IWebServiceResponse> SendRequestAsync(WebRequest request, string body = null)
        {
            return Task.Run<IWebServiceResponse>(() =>
            {
                if (body != null)
                {
                    var content = Encoding.UTF8.GetBytes(body);
                    request.ContentLength = content.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(content, 0, content.Length);
                }

                try
                {
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                        return new WebServiceResponse(reader.ReadToEnd());
                }
                catch (WebException exception) when (exception.Response != null)
                {
                    exception.Response.Dispose();
                    return new WebServiceResponse(null);
                }
            });
        }
    }
}
