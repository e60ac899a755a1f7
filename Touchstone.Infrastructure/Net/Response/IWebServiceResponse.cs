namespace Touchstone.Infrastructure.Net.Response
{
    public interface IWebServiceResponse
    {
        /// <summary>
        /// The response body; null when the server answered with an error status.
        /// </summary>
        string RawResponse { get; }
    }
}
