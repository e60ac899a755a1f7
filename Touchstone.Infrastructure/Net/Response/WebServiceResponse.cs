/*
 * Holds the response body given at construction; it does not change afterwards.
 */
namespace Touchstone.Infrastructure.Net.Response
{
    public class WebServiceResponse : IWebServiceResponse
    {
        public WebServiceResponse(string rawResponse)
        {
            RawResponse = rawResponse;
        }

        public string RawResponse { get; private set; }
    }
}
